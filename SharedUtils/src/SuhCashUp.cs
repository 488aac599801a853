/*
 * Builds and drives the cash-up form. The constructors set up the designer controls, the fonts,
 * the printer list and the main screen. PrintCashUpDisplay loads the sales, returns, expense,
 * gratuity, commission and payment lists, turns them into expandable section lines with bold
 * totals, and records the totals in mReportTotals; posted sections are loaded and shown only while
 * mShowPostings is true. The user list's check handler decides which action buttons are enabled.
 * The report button either prints a cash-up at the POS terminal, holds its lines in
 * PosLocalCahsups until the form closes, or runs the regular report.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Drawing.Printing;
using BelraBex;
using JalvaVel;
using DorraVan;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// Summary description for SuhCashUp.
    /// </summary>
    public partial class SuhCashUp : JalvaVel.FormTemplate
    {
        //properties
        private bool mShowPostings
        {
            // Postings are shown when the user may run Reservations, Arrivals or EPoint; any one
            // of the three is enough.
            get { return JalvaVel.SdlDB.DBServer.MayExecuteApp(MenuItem.HKAReservations.Reservations) || JalvaVel.SdlDB.DBServer.MayExecuteApp(MenuItem.HKAReservations.Arrivals) || JalvaVel.SdlDB.DBServer.MayExecuteApp(MenuItem.HKAReservations.EPoint) ; }
        }
        private bool mShowPostingsToReservations
        {
            // Unlike mShowPostings, EPoint rights alone do not count here; a configured remote
            // reservations address on the active venue's POS does.
            get { return JalvaVel.SdlDB.DBServer.MayExecuteApp(MenuItem.HKAReservations.Reservations) || JalvaVel.SdlDB.DBServer.MayExecuteApp(MenuItem.HKAReservations.Arrivals) || !string.IsNullOrEmpty(JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.IPAddressString); }
        }
        /// <summary>
        /// Keyed by the cash-up ID the report was requested for, before any consolidated
        /// conversion. Each value holds the lines for the till printer, held until the form closes.
        /// Dictionary.Add throws on a duplicate key, so printing the same cash-up twice while the
        /// local print setting is on raises an exception.
        /// </summary>
        public Dictionary<int, List<string>> PosLocalCahsups { get; set; }

        private DorraVan.ClosedXML mExcel;
        /// <summary>
        /// The user the form was opened for. ReportButton_Click uses it for the terminal listing,
        /// while the regular report takes its user from the cash-up itself.
        /// </summary>
        private int mUserID;
        /// <summary>
        /// Set to -1 by the constructor, the value that elsewhere means no cash-up is chosen.
        /// </summary>
        private int mCashUpID;
        /// <summary>
        /// Read by cashupDetails: a line counts as a reversal only if its reversed cash-up number
        /// is in this list, so a null list means no line counts.
        /// </summary>
        private List<int> mCurrentCashUpIDs;
        /// <summary>
        /// True only when the one-argument constructor was used.
        /// </summary>
        private bool mSingleUser;
        private int mRow;
        private int mCol;
        private int mCashUpSearchID;
        private int mUserIDSearch;
        private string mUserIDSearchDesc;
        private bool mIgnore;
        /// <summary>
        /// Cleared after every report so the summarised question can be asked again.
        /// </summary>
        private bool mSummarisedAsked;
        /// <summary>
        /// Both fonts are built from TransactionListView's font in the constructor; section lines
        /// use one or the other, and total lines always use the bold one.
        /// </summary>
        Font mFontBold;
        Font mFont;
        /// <summary>
        /// The history range defaults to yesterday through today.
        /// </summary>
        DateTime mHistoryStartDate;
        DateTime mHistoryEndDate;
        /// <summary>
        /// The lines from the last PrintCashUpDisplay run, in display order.
        /// </summary>
        ListViewItem[] mItems;
        DisplayData mDisplayItems;
        /// <summary>
        /// Filled from the section totals on each PrintCashUpDisplay run; the posted totals are set
        /// only while mShowPostings is true.
        /// </summary>
        DisplayFinalTotal mReportTotals;
        List<UserCashupPayments> mUserCashOnHand;
        decimal mFloatAmount;
        /// <summary>
        /// A SQL select fragment that cashupDetails places at column 17 when it is not empty. Along
        /// with mAddChargesCategorySQL it is cleared after every successful load, so it has to be
        /// set again before each call that needs categories.
        /// </summary>
        private string mChargesCategoryString;
        bool mAddChargesCategorySQL;
        /// <summary>
        /// Filled by PrintCashUpDisplay: plain sales category names here, and "Posted "-prefixed
        /// names in the second list.
        /// </summary>
        List<string> mChargesCategoriesNames;
        List<string> mChargesPostedCategoriesNames;
        /// <summary>
        /// Used by ReportButton_Click only when nothing is selected in the history list; a value
        /// above 0 counts as set.
        /// </summary>
        private int mCashUpIDFromCashUpManagement;
        /// <summary>
        /// Null away from the POS. The terminal-print branch of the report needs it to be non-null.
        /// </summary>
        private SdhTerminal mPosTerm;
        private string mExcludeEmployeeCommissionStr;

        private System.Windows.Forms.CheckBox HistoryCheckBox;
        private System.Windows.Forms.ListView UsersListView;
        private System.Windows.Forms.Button CashUpButton;
        private System.Windows.Forms.Label UserLabel;
        private System.Windows.Forms.ColumnHeader UserNameHeader;
        private System.Windows.Forms.ColumnHeader CaptHeader;
        private System.Windows.Forms.ColumnHeader EffDate;
        private System.Windows.Forms.ColumnHeader FolioHeader;
        private System.Windows.Forms.Button ReportButton;
        private System.Windows.Forms.Button CloseButton;
        /// <summary>
        /// Column order is capture date, effective date, bank date, folio, table, invoice, name,
        /// description, amount, forex, guest, user, original user. The section and total lines
        /// count on the amount being at subitem index 8.
        /// </summary>
        private System.Windows.Forms.ListView TransactionListView;
        private System.Windows.Forms.Button BackButton;
        private System.Windows.Forms.ListView CashupListView;
        private System.Windows.Forms.ColumnHeader CashUpHeader;
        private System.Windows.Forms.ColumnHeader NameHeader;
        private System.Windows.Forms.GroupBox RepTypeGroupBox;
        private System.Windows.Forms.RadioButton BrowserRadioButton;
        private System.Windows.Forms.RadioButton ExcelRadioButton;
        private System.Windows.Forms.Button ConsolidatedButton;
        private System.Windows.Forms.RadioButton CSVRadioButton;
        private System.Windows.Forms.Label PrinterLabel;
        private System.Windows.Forms.ComboBox PrinterComboBox;
        private System.Windows.Forms.CheckBox ExcludeCheckBox;
        private System.Windows.Forms.GroupBox DisplayGroupBox;
        private System.Windows.Forms.RadioButton SummaryRadioButton;
        private System.Windows.Forms.RadioButton DetailRadioButton;
        private System.Windows.Forms.GroupBox SearchGroupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox CashUpNoTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button ClearButton;
        private System.Windows.Forms.ColumnHeader BankDate;
        private System.Windows.Forms.ComboBox UserComboBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Button CashUpManagementButton;
        private Button CloseTransButton;
        private Button BackTransButton;
        private ColumnHeader TableHeader;
        private ColumnHeader InvoiceHeader;
        private ColumnHeader NamHeader;
        private ColumnHeader DescHeader;
        private ColumnHeader AmountHeader;
        private ColumnHeader ForexAmount;
        private ColumnHeader GuestHeader;
        private ColumnHeader UserHeader;
        private ColumnHeader OUserHeader;
        private Label label3;
        private Label label4;
        private Button SearchHistoryButton;
        private DateTimePicker StartDateTimePicker;
        private DateTimePicker EndDateTimePicker;

        /// <summary>
        /// Opens the cash-up for one user (the prompt at log-out): only that user's transactions
        /// are cashed up.
        /// </summary>
        public SuhCashUp(int pUserID) : this(pUserID, null)
        {
            // The chained two-argument constructor, including doMainScreen, has already run when
            // this is set, so the main screen is first built with this flag still false.
            mSingleUser = true;
        }

        /// <summary>
        /// Opens the cash-up screen for the given user; pPosTerm is the POS terminal whose till
        /// printer takes the cash-up slips (null away from the POS).
        /// </summary>
        public SuhCashUp(int pUserID, SdhTerminal pPosTerm)
        {
            // Must run before the fonts are built, because they copy TransactionListView.Font.
            InitializeComponent();
            mUserID = pUserID;
            mCashUpID = -1;
            mPosTerm = pPosTerm;
            // Each form starts with an empty store of held terminal print lines.
            PosLocalCahsups = new Dictionary<int, List<string>>();
            mFont = new Font(TransactionListView.Font, FontStyle.Regular);
            mFontBold = new Font(TransactionListView.Font, FontStyle.Bold);
            mChargesCategoriesNames = new List<string>();
            mChargesPostedCategoriesNames = new List<string>();
            mHistoryStartDate = DateTime.Today.AddDays(-1);
            mHistoryEndDate = DateTime.Today;
            // Equal minimum and maximum sizes keep the main screen at one fixed size.
            this.MaximumSize = new Size(673, 380);
            this.MinimumSize = new Size(673, 380);
            // The printer list is filled before the main screen is shown.
            loadPrinters();
            doMainScreen();
        }

        /// <summary>
        /// Shows a user's cash-up in the transaction list: pCashUpID -1 gives the transactions
        /// not yet cashed up, a consolidated cash-up covers all its cash-ups. Each section has a
        /// "+" line (tagged with its description) that expands into its transactions, and each
        /// block ends in a bold total; the totals are kept in mReportTotals.
        /// </summary>
        private void PrintCashUpDisplay(int pUserID, int pCashUpID = -1, bool pIsConsolidated = false)
        {
            // The current cursor is saved here and put back once the list is shown.
            Cursor tmpCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // New containers on every call, so totals and category names from an earlier view
            // never mix with this one.
            mDisplayItems = new DisplayData();
            mReportTotals = new DisplayFinalTotal();
            mChargesCategoriesNames = new List<string>();
            mChargesPostedCategoriesNames = new List<string>();

            mDisplayItems.Sales = getChargeDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
            mDisplayItems.Returns = getReturnsDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
            mDisplayItems.Expenses = getExpenseDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
            mDisplayItems.Gratuities = getGratuitiesDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
            mDisplayItems.EmployeeCommissions = getEmployeeCommissionsDataForCashUpView(pUserID, pCashUpID, pIsConsolidated);
            mDisplayItems.Cash = getPaymentDataForCashUpView(pUserID, pCashUpID, false, PaymentTranType.Cash, pIsConsolidated);
            mDisplayItems.CreditCard = getPaymentDataForCashUpView(pUserID, pCashUpID, false, PaymentTranType.CreditCard, pIsConsolidated);
            mDisplayItems.Transfer = getPaymentDataForCashUpView(pUserID, pCashUpID, false, PaymentTranType.Transfer, pIsConsolidated);
            mDisplayItems.OtherTotalPayment = getPaymentDataForCashUpView(pUserID, pCashUpID, false, PaymentTranType.OtherTotalPayments, pIsConsolidated);
            mDisplayItems.Payout = getPaymentDataForCashUpView(pUserID, pCashUpID, false, PaymentTranType.PayoutPayments, pIsConsolidated);
            // The posted lists are only loaded under this check, and they are only read again
            // inside the same check further down.
            if (mShowPostings)
            {
                mDisplayItems.PostedSales = getChargeDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedReturns = getReturnsDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedExpenses = getExpenseDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedGratuities = getGratuitiesDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedPayments = getPaymentDataForCashUpView(pUserID, pCashUpID, true, PaymentTranType.AllPayments, pIsConsolidated);
            }

            List<ListViewItem> lItems = new List<ListViewItem>();
            // A section line: "+ <description>" with its total in the amount column; the
            // description in the tag is what printCashupData expands.
            Action<string, CashupTranType, DataModel, bool> addSection = (pDescription, pType, pData, pBold) =>
            {
                // Empty or null lists add no line at all, so a section without transactions does
                // not show a zero total.
                if (pData.Item == null || pData.Item.Count == 0) return;
                ListViewItem lItem = new ListViewItem("+ " + pDescription);
                // The text plus 7 blank subitems fill indexes 0 to 7, which puts the total at
                // index 8, under the amount column.
                for (int i = 0; i < 7; i++) lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(pData.TotalAmount.ToString("0.00"));
                lItem.Tag = new TagStruct { Description = pDescription, pType = pType, Amount = pData.TotalAmount };
                lItem.Font = pBold ? mFontBold : mFont;
                lItems.Add(lItem);
            };
            // A bold total line: the label in the comments column and the amount beside it, as
            // the report colours columns 8 and 9 of these lines.
            Action<string, decimal> addTotal = (pDescription, pAmount) =>
            {
                ListViewItem lItem = new ListViewItem(string.Empty);
                // The empty text plus 6 blanks fill indexes 0 to 6, which puts the label under the
                // description column (7) and the amount under the amount column (8).
                for (int i = 0; i < 6; i++) lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(pDescription);
                lItem.SubItems.Add(pAmount.ToString("0.00"));
                lItem.Tag = new TagStruct { Description = pDescription, Amount = pAmount };
                lItem.Font = mFontBold;
                lItems.Add(lItem);
            };
            // The sales of one list summed per category, in the order the categories first occur.
            Func<DataModel, string, List<string>, DataModel> byCategory = (pData, pCategory, pNames) =>
            {
                // Each call adds the category to pNames. The posted loop passes a throwaway list
                // and keeps its own "Posted "-prefixed names instead.
                pNames.Add(pCategory);
                // A null category is compared as an empty string, matching the keys that the
                // calling loops build with the same ?? fallback.
                List<CashupItem> lMatch = pData.Item.Where(i => (i.Category ?? string.Empty) == pCategory).ToList();
                return new DataModel { Item = lMatch, TotalAmount = lMatch.Sum(i => i.Amount) };
            };

            //Sales
            addSection("Sales", CashupTranType.Charge, mDisplayItems.Sales, false);
            if (mDisplayItems.Sales.Item != null)
            {
                foreach (string lCategory in mDisplayItems.Sales.Item.Select(i => i.Category ?? string.Empty).Distinct().ToList())
                {
                    addSection(lCategory, CashupTranType.Charge, byCategory(mDisplayItems.Sales, lCategory, mChargesCategoriesNames), false);
                }
            }
            addSection("Returns", CashupTranType.Return, mDisplayItems.Returns, false);
            mReportTotals.TotalSales = mDisplayItems.Sales.TotalAmount;
            mReportTotals.TotalReturns = mDisplayItems.Returns.TotalAmount;
            // For example, sales of 500 and returns of -50 give a Total Sales line of 450.
            addTotal("Total Sales", mReportTotals.TotalSales + mReportTotals.TotalReturns);

            //Postings to reservations and accounts
            if (mShowPostings)
            {
                if (mDisplayItems.PostedSales.Item != null)
                {
                    foreach (string lCategory in mDisplayItems.PostedSales.Item.Select(i => i.Category ?? string.Empty).Distinct().ToList())
                    {
                        DataModel lPosted = byCategory(mDisplayItems.PostedSales, lCategory, new List<string>());
                        mChargesPostedCategoriesNames.Add("Posted " + lCategory);
                        addSection("Posted " + lCategory, CashupTranType.Charge, lPosted, false);
                    }
                }
                mReportTotals.TotalPostedSales = mDisplayItems.PostedSales.TotalAmount;
                mReportTotals.TotalPostedReturns = mDisplayItems.PostedReturns.TotalAmount;
                // Posted returns count toward this total even though they get no section line of
                // their own.
                addTotal("Posted Sales", mReportTotals.TotalPostedSales + mReportTotals.TotalPostedReturns);
                addSection("Posted Expenses", CashupTranType.Payment, mDisplayItems.PostedExpenses, true);
                addSection("Posted Payments", CashupTranType.Receipt, mDisplayItems.PostedPayments, true);
                addSection("Posted Gratuities", CashupTranType.Payment, mDisplayItems.PostedGratuities, true);
                // These posted totals are stored but are left out of TotalRevenue and the Balance.
                mReportTotals.TotalPostedExpenses = mDisplayItems.PostedExpenses.TotalAmount;
                mReportTotals.TotalPostedPayments = mDisplayItems.PostedPayments.TotalAmount;
                mReportTotals.TotalPostedGratuities = mDisplayItems.PostedGratuities.TotalAmount;
            }

            //Expenses
            addSection("Expenses", CashupTranType.Payment, mDisplayItems.Expenses, false);
            addSection("Gratuities", CashupTranType.Payment, mDisplayItems.Gratuities, false);
            addSection("Employee Commissions", CashupTranType.Payment, mDisplayItems.EmployeeCommissions, false);
            mReportTotals.TotalExpense = mDisplayItems.Expenses.TotalAmount;
            mReportTotals.TotalGratuities = mDisplayItems.Gratuities.TotalAmount;
            mReportTotals.TotalEmployeeCommissions = mDisplayItems.EmployeeCommissions.TotalAmount;
            addTotal("Expenses Total", mReportTotals.TotalExpense + mReportTotals.TotalGratuities + mReportTotals.TotalEmployeeCommissions);

            //Payments
            addSection("Cash", CashupTranType.Receipt, mDisplayItems.Cash, false);
            addSection("Credit Card", CashupTranType.Receipt, mDisplayItems.CreditCard, false);
            addSection("Transfer", CashupTranType.Receipt, mDisplayItems.Transfer, false);
            addSection("Total Other Payments", CashupTranType.Receipt, mDisplayItems.OtherTotalPayment, false);
            addSection("Payout", CashupTranType.Receipt, mDisplayItems.Payout, false);
            mReportTotals.TotalCash = mDisplayItems.Cash.TotalAmount;
            mReportTotals.TotalCreditCard = mDisplayItems.CreditCard.TotalAmount;
            mReportTotals.TotalTransfer = mDisplayItems.Transfer.TotalAmount;
            mReportTotals.TotalOtherTotalPayment = mDisplayItems.OtherTotalPayment.TotalAmount;
            mReportTotals.TotalPayout = mDisplayItems.Payout.TotalAmount;
            // For example, cash -300, credit card -150 and the other three at 0 give a Total
            // Payments line of -450.
            mReportTotals.totalPayment = mReportTotals.TotalCash + mReportTotals.TotalCreditCard + mReportTotals.TotalTransfer + mReportTotals.TotalOtherTotalPayment + mReportTotals.TotalPayout;
            addTotal("Total Payments", mReportTotals.totalPayment);

            // Sales and expenses carry the opposite sign to the payments taken for them, so a
            // balanced cash-up totals zero.
            mReportTotals.TotalRevenue = mReportTotals.TotalSales + mReportTotals.TotalReturns + mReportTotals.TotalExpense + mReportTotals.TotalGratuities + mReportTotals.TotalEmployeeCommissions;
            // Continuing the examples, a revenue of 450 plus payments of -450 gives a Balance of
            // 0.
            mReportTotals.TotalBalance = mReportTotals.TotalRevenue + mReportTotals.totalPayment;
            addTotal("Balance", mReportTotals.TotalBalance);

            // The built lines are kept in mItems before they are handed to transactionListView for
            // display.
            mItems = lItems.ToArray();
            transactionListView(mItems);
            Cursor.Current = tmpCursor;
        }

        protected override void Dispose( bool disposing )
        {
            // components stays null unless the designer created any, so it is disposed only when
            // present.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCashUp));
            this.UsersListView = new System.Windows.Forms.ListView();
            this.UserNameHeader = new System.Windows.Forms.ColumnHeader();
            this.HistoryCheckBox = new System.Windows.Forms.CheckBox();
            this.CashUpButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.UserLabel = new System.Windows.Forms.Label();
            this.TransactionListView = new System.Windows.Forms.ListView();
            this.CaptHeader = new System.Windows.Forms.ColumnHeader();
            this.EffDate = new System.Windows.Forms.ColumnHeader();
            this.BankDate = new System.Windows.Forms.ColumnHeader();
            this.FolioHeader = new System.Windows.Forms.ColumnHeader();
            this.TableHeader = new System.Windows.Forms.ColumnHeader();
            this.InvoiceHeader = new System.Windows.Forms.ColumnHeader();
            this.NamHeader = new System.Windows.Forms.ColumnHeader();
            this.DescHeader = new System.Windows.Forms.ColumnHeader();
            this.AmountHeader = new System.Windows.Forms.ColumnHeader();
            this.ForexAmount = new System.Windows.Forms.ColumnHeader();
            this.GuestHeader = new System.Windows.Forms.ColumnHeader();
            this.UserHeader = new System.Windows.Forms.ColumnHeader();
            this.OUserHeader = new System.Windows.Forms.ColumnHeader();
            this.ReportButton = new System.Windows.Forms.Button();
            this.BackButton = new System.Windows.Forms.Button();
            this.CashupListView = new System.Windows.Forms.ListView();
            this.CashUpHeader = new System.Windows.Forms.ColumnHeader();
            this.NameHeader = new System.Windows.Forms.ColumnHeader();
            this.RepTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.CSVRadioButton = new System.Windows.Forms.RadioButton();
            this.BrowserRadioButton = new System.Windows.Forms.RadioButton();
            this.ExcelRadioButton = new System.Windows.Forms.RadioButton();
            this.ConsolidatedButton = new System.Windows.Forms.Button();
            this.PrinterLabel = new System.Windows.Forms.Label();
            this.PrinterComboBox = new System.Windows.Forms.ComboBox();
            this.ExcludeCheckBox = new System.Windows.Forms.CheckBox();
            this.DisplayGroupBox = new System.Windows.Forms.GroupBox();
            this.SummaryRadioButton = new System.Windows.Forms.RadioButton();
            this.DetailRadioButton = new System.Windows.Forms.RadioButton();
            this.SearchGroupBox = new System.Windows.Forms.GroupBox();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.SearchHistoryButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.UserComboBox = new System.Windows.Forms.ComboBox();
            this.ClearButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.CashUpNoTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.CashUpManagementButton = new System.Windows.Forms.Button();
            this.CloseTransButton = new System.Windows.Forms.Button();
            this.BackTransButton = new System.Windows.Forms.Button();
            this.RepTypeGroupBox.SuspendLayout();
            this.DisplayGroupBox.SuspendLayout();
            this.SearchGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // UsersListView
            // 
            this.UsersListView.CheckBoxes = true;
            this.UsersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.UserNameHeader});
            this.UsersListView.FullRowSelect = true;
            this.UsersListView.GridLines = true;
            this.UsersListView.HideSelection = false;
            resources.ApplyResources(this.UsersListView, "UsersListView");
            this.UsersListView.Name = "UsersListView";
            this.UsersListView.UseCompatibleStateImageBehavior = false;
            this.UsersListView.View = System.Windows.Forms.View.Details;
            this.UsersListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.UsersListView_ItemChecked);
            this.UsersListView.Click += new System.EventHandler(this.UsersListView_Click);
            // 
            // UserNameHeader
            // 
            resources.ApplyResources(this.UserNameHeader, "UserNameHeader");
            // 
            // HistoryCheckBox
            // 
            resources.ApplyResources(this.HistoryCheckBox, "HistoryCheckBox");
            this.HistoryCheckBox.Name = "HistoryCheckBox";
            this.HistoryCheckBox.CheckedChanged += new System.EventHandler(this.HistoryCheckBox_CheckedChanged);
            // 
            // CashUpButton
            // 
            resources.ApplyResources(this.CashUpButton, "CashUpButton");
            this.CashUpButton.Name = "CashUpButton";
            this.CashUpButton.Click += new System.EventHandler(this.CashUpButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // UserLabel
            // 
            resources.ApplyResources(this.UserLabel, "UserLabel");
            this.UserLabel.Name = "UserLabel";
            // 
            // TransactionListView
            // 
            this.TransactionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CaptHeader,
            this.EffDate,
            this.BankDate,
            this.FolioHeader,
            this.TableHeader,
            this.InvoiceHeader,
            this.NamHeader,
            this.DescHeader,
            this.AmountHeader,
            this.ForexAmount,
            this.GuestHeader,
            this.UserHeader,
            this.OUserHeader});
            this.TransactionListView.FullRowSelect = true;
            this.TransactionListView.GridLines = true;
            this.TransactionListView.HideSelection = false;
            resources.ApplyResources(this.TransactionListView, "TransactionListView");
            this.TransactionListView.MultiSelect = false;
            this.TransactionListView.Name = "TransactionListView";
            this.TransactionListView.UseCompatibleStateImageBehavior = false;
            this.TransactionListView.View = System.Windows.Forms.View.Details;
            this.TransactionListView.DoubleClick += new System.EventHandler(this.TransactionListView_DoubleClick);
            // 
            // CaptHeader
            // 
            resources.ApplyResources(this.CaptHeader, "CaptHeader");
            // 
            // EffDate
            // 
            resources.ApplyResources(this.EffDate, "EffDate");
            // 
            // BankDate
            // 
            resources.ApplyResources(this.BankDate, "BankDate");
            // 
            // FolioHeader
            // 
            resources.ApplyResources(this.FolioHeader, "FolioHeader");
            // 
            // TableHeader
            // 
            resources.ApplyResources(this.TableHeader, "TableHeader");
            // 
            // InvoiceHeader
            // 
            resources.ApplyResources(this.InvoiceHeader, "InvoiceHeader");
            // 
            // NamHeader
            // 
            resources.ApplyResources(this.NamHeader, "NamHeader");
            // 
            // DescHeader
            // 
            resources.ApplyResources(this.DescHeader, "DescHeader");
            // 
            // AmountHeader
            // 
            resources.ApplyResources(this.AmountHeader, "AmountHeader");
            // 
            // ForexAmount
            // 
            resources.ApplyResources(this.ForexAmount, "ForexAmount");
            // 
            // GuestHeader
            // 
            resources.ApplyResources(this.GuestHeader, "GuestHeader");
            // 
            // UserHeader
            // 
            resources.ApplyResources(this.UserHeader, "UserHeader");
            // 
            // OUserHeader
            // 
            resources.ApplyResources(this.OUserHeader, "OUserHeader");
            // 
            // ReportButton
            // 
            resources.ApplyResources(this.ReportButton, "ReportButton");
            this.ReportButton.Name = "ReportButton";
            this.ReportButton.Click += new System.EventHandler(this.ReportButton_Click);
            // 
            // BackButton
            // 
            resources.ApplyResources(this.BackButton, "BackButton");
            this.BackButton.Name = "BackButton";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // CashupListView
            // 
            this.CashupListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CashUpHeader,
            this.NameHeader});
            this.CashupListView.FullRowSelect = true;
            this.CashupListView.GridLines = true;
            this.CashupListView.HideSelection = false;
            resources.ApplyResources(this.CashupListView, "CashupListView");
            this.CashupListView.MultiSelect = false;
            this.CashupListView.Name = "CashupListView";
            this.CashupListView.UseCompatibleStateImageBehavior = false;
            this.CashupListView.View = System.Windows.Forms.View.Details;
            this.CashupListView.Click += new System.EventHandler(this.CashupListView_Click);
            // 
            // CashUpHeader
            // 
            resources.ApplyResources(this.CashUpHeader, "CashUpHeader");
            // 
            // NameHeader
            // 
            resources.ApplyResources(this.NameHeader, "NameHeader");
            // 
            // RepTypeGroupBox
            // 
            resources.ApplyResources(this.RepTypeGroupBox, "RepTypeGroupBox");
            this.RepTypeGroupBox.Controls.Add(this.CSVRadioButton);
            this.RepTypeGroupBox.Controls.Add(this.BrowserRadioButton);
            this.RepTypeGroupBox.Controls.Add(this.ExcelRadioButton);
            this.RepTypeGroupBox.Name = "RepTypeGroupBox";
            this.RepTypeGroupBox.TabStop = false;
            // 
            // CSVRadioButton
            // 
            resources.ApplyResources(this.CSVRadioButton, "CSVRadioButton");
            this.CSVRadioButton.Name = "CSVRadioButton";
            // 
            // BrowserRadioButton
            // 
            resources.ApplyResources(this.BrowserRadioButton, "BrowserRadioButton");
            this.BrowserRadioButton.Name = "BrowserRadioButton";
            // 
            // ExcelRadioButton
            // 
            this.ExcelRadioButton.Checked = true;
            resources.ApplyResources(this.ExcelRadioButton, "ExcelRadioButton");
            this.ExcelRadioButton.Name = "ExcelRadioButton";
            this.ExcelRadioButton.TabStop = true;
            // 
            // ConsolidatedButton
            // 
            resources.ApplyResources(this.ConsolidatedButton, "ConsolidatedButton");
            this.ConsolidatedButton.Name = "ConsolidatedButton";
            this.ConsolidatedButton.Click += new System.EventHandler(this.ConsolidatedButton_Click);
            // 
            // PrinterLabel
            // 
            resources.ApplyResources(this.PrinterLabel, "PrinterLabel");
            this.PrinterLabel.Name = "PrinterLabel";
            // 
            // PrinterComboBox
            // 
            resources.ApplyResources(this.PrinterComboBox, "PrinterComboBox");
            this.PrinterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PrinterComboBox.Name = "PrinterComboBox";
            // 
            // ExcludeCheckBox
            // 
            resources.ApplyResources(this.ExcludeCheckBox, "ExcludeCheckBox");
            this.ExcludeCheckBox.Name = "ExcludeCheckBox";
            this.ExcludeCheckBox.UseVisualStyleBackColor = true;
            this.ExcludeCheckBox.CheckedChanged += new System.EventHandler(this.ExcludeCheckBox_CheckedChanged);
            // 
            // DisplayGroupBox
            // 
            resources.ApplyResources(this.DisplayGroupBox, "DisplayGroupBox");
            this.DisplayGroupBox.Controls.Add(this.SummaryRadioButton);
            this.DisplayGroupBox.Controls.Add(this.DetailRadioButton);
            this.DisplayGroupBox.Name = "DisplayGroupBox";
            this.DisplayGroupBox.TabStop = false;
            // 
            // SummaryRadioButton
            // 
            this.SummaryRadioButton.Checked = true;
            resources.ApplyResources(this.SummaryRadioButton, "SummaryRadioButton");
            this.SummaryRadioButton.Name = "SummaryRadioButton";
            this.SummaryRadioButton.TabStop = true;
            this.SummaryRadioButton.CheckedChanged += new System.EventHandler(this.SummaryRadioButton_CheckedChanged);
            // 
            // DetailRadioButton
            // 
            resources.ApplyResources(this.DetailRadioButton, "DetailRadioButton");
            this.DetailRadioButton.Name = "DetailRadioButton";
            this.DetailRadioButton.CheckedChanged += new System.EventHandler(this.SummaryRadioButton_CheckedChanged);
            // 
            // SearchGroupBox
            // 
            resources.ApplyResources(this.SearchGroupBox, "SearchGroupBox");
            this.SearchGroupBox.Controls.Add(this.EndDateTimePicker);
            this.SearchGroupBox.Controls.Add(this.StartDateTimePicker);
            this.SearchGroupBox.Controls.Add(this.SearchHistoryButton);
            this.SearchGroupBox.Controls.Add(this.label4);
            this.SearchGroupBox.Controls.Add(this.label3);
            this.SearchGroupBox.Controls.Add(this.UserComboBox);
            this.SearchGroupBox.Controls.Add(this.ClearButton);
            this.SearchGroupBox.Controls.Add(this.label2);
            this.SearchGroupBox.Controls.Add(this.CashUpNoTextBox);
            this.SearchGroupBox.Controls.Add(this.label1);
            this.SearchGroupBox.Name = "SearchGroupBox";
            this.SearchGroupBox.TabStop = false;
            // 
            // EndDateTimePicker
            // 
            resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartDateTimePicker
            // 
            resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // SearchHistoryButton
            // 
            resources.ApplyResources(this.SearchHistoryButton, "SearchHistoryButton");
            this.SearchHistoryButton.Name = "SearchHistoryButton";
            this.SearchHistoryButton.UseVisualStyleBackColor = true;
            this.SearchHistoryButton.Click += new System.EventHandler(this.SearchHistoryButton_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // UserComboBox
            // 
            this.UserComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UserComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.UserComboBox, "UserComboBox");
            this.UserComboBox.Name = "UserComboBox";
            this.UserComboBox.Sorted = true;
            this.UserComboBox.SelectedIndexChanged += new System.EventHandler(this.UserComboBox_SelectedIndexChanged);
            // 
            // ClearButton
            // 
            resources.ApplyResources(this.ClearButton, "ClearButton");
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // CashUpNoTextBox
            // 
            resources.ApplyResources(this.CashUpNoTextBox, "CashUpNoTextBox");
            this.CashUpNoTextBox.Name = "CashUpNoTextBox";
            this.CashUpNoTextBox.TextChanged += new System.EventHandler(this.CashUpNoTextBox_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CashUpManagementButton
            // 
            resources.ApplyResources(this.CashUpManagementButton, "CashUpManagementButton");
            this.CashUpManagementButton.Name = "CashUpManagementButton";
            this.CashUpManagementButton.UseVisualStyleBackColor = true;
            this.CashUpManagementButton.Click += new System.EventHandler(this.CashUpManagementButton_Click);
            // 
            // CloseTransButton
            // 
            resources.ApplyResources(this.CloseTransButton, "CloseTransButton");
            this.CloseTransButton.Name = "CloseTransButton";
            this.CloseTransButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // BackTransButton
            // 
            resources.ApplyResources(this.BackTransButton, "BackTransButton");
            this.BackTransButton.Name = "BackTransButton";
            this.BackTransButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // SuhCashUp
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.BackTransButton);
            this.Controls.Add(this.CloseTransButton);
            this.Controls.Add(this.CashUpManagementButton);
            this.Controls.Add(this.SearchGroupBox);
            this.Controls.Add(this.DisplayGroupBox);
            this.Controls.Add(this.ExcludeCheckBox);
            this.Controls.Add(this.PrinterLabel);
            this.Controls.Add(this.PrinterComboBox);
            this.Controls.Add(this.CashupListView);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.HistoryCheckBox);
            this.Controls.Add(this.TransactionListView);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.UsersListView);
            this.Controls.Add(this.ConsolidatedButton);
            this.Controls.Add(this.CashUpButton);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.ReportButton);
            this.Controls.Add(this.RepTypeGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhCashUp";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SuhCashUp_Load);
            this.RepTypeGroupBox.ResumeLayout(false);
            this.DisplayGroupBox.ResumeLayout(false);
            this.SearchGroupBox.ResumeLayout(false);
            this.SearchGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout(); 
        }
        #endregion
        
        //eventhandlers
        private void UsersListView_ItemChecked(object sender, EventArgs e)
        {
            // Both buttons start disabled and are enabled only by the checks below, so unchecking
            // every user leaves both off.
            this.CashUpButton.Enabled = this.ConsolidatedButton.Enabled = false;
            // Nothing is enabled unless at least one user is checked.
            if (this.UsersListView.CheckedItems != null && this.UsersListView.CheckedItems.Count > 0)
            {
                // Without the ConsolidatedReport right the consolidated button stays disabled,
                // however many users are checked.
                if (SdlCache.ActiveUserMayExecute(MenuItem.SuhCashUp.ConsolidatedReport))
                {
                    // A consolidated report needs at least two checked users, and the user must
                    // also hold the ConsolidatedReport right.
                    this.ConsolidatedButton.Enabled = this.UsersListView.CheckedItems.Count > 1;
                }
                // The user ID comes from each checked item's Tag, and this cast needs that Tag to
                // be an int.
                for (int i = 0; i < this.UsersListView.CheckedItems.Count; i++)
                {
                    // The cash-up button is enabled as soon as any checked user has at least one
                    // matching transaction. The return skips the remaining users, so there is at
                    // most one count query per checked user.
                    if (SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", (int)this.UsersListView.CheckedItems[i].Tag, TranType.All)) > 0)
                    {
                        this.CashUpButton.Enabled = true;
                        return;
                    }
                }
            }
        }
        #region printerfunctions
        private void loadPrinters()
        {
            //load any available printers
            try
            {
                // BeginUpdate holds off redrawing while the list is rebuilt. EndUpdate has to
                // follow on both paths.
                this.PrinterComboBox.BeginUpdate();
                this.PrinterComboBox.Items.Clear();

                // Index 0 is always "<None>", so the installed printers start at index 1.
                this.PrinterComboBox.Items.Add("<None>");
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    // InstalledPrinters gives printer names as strings, so the combo box holds
                    // names, with "<None>" first.
                    this.PrinterComboBox.Items.Add(PrinterSettings.InstalledPrinters[i]);
                }
                // After Items.Clear nothing is selected, so the selection falls back to "<None>".
                if (this.PrinterComboBox.SelectedItem == null) this.PrinterComboBox.SelectedIndex = 0;
                this.PrinterComboBox.EndUpdate();
            }
            catch 
            {
                // EndUpdate runs again here so that a failure while listing printers does not
                // leave the combo box with its drawing suspended.
                this.PrinterComboBox.EndUpdate();
            }
        }
        #endregion
        /// <summary>
        /// Puts back the main screen's buttons and fixed size, then rebuilds the main screen.
        /// </summary>
        private void BackButton_Click(object sender, System.EventArgs e)
        {
            // The category name lists are recreated so that names from the last view do not carry
            // over to the main screen.
            mChargesPostedCategoriesNames = new List<string>();
            mChargesCategoriesNames = new List<string>();
            this.CloseButton.Visible = true;
            this.BackButton.Visible = true;
            // The transaction view's own Close and Back buttons are hidden again on the main
            // screen.
            this.CloseTransButton.Visible = false;
            this.BackTransButton.Visible = false;
            // Equal minimum and maximum sizes fix the main screen at 673 x 380.
            this.MaximumSize = new System.Drawing.Size(673, 380);
            this.MinimumSize = new System.Drawing.Size(673, 380);
            doMainScreen();
        }
        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Numbers start at 1 and rise in DateCashedUp order. Each distinct DateCashedUp gets one
        /// number, shared by every row with that timestamp. Running it again numbers only rows
        /// still without a number, starting from 1 again.
        /// </summary>
        private void fixCashupNumbers()
        {
            //fix up cashup numbers, must be run once only 

            int myValue = 1;
            // Holds the timestamp of the group being numbered.
            DateTime d = DateTime.Now;
            string sql = "";
            string myUpdate = "";

            // Returns without doing anything when there is no active database connection.
            if (!SdlDB.Active)
            {
                return;
            }
            try
            {
                // Rows with a CashUpNumber already set are skipped, and so are rows never cashed
                // up.
                sql = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE DateCashedUp IS NOT NULL AND CashUpNumber IS NULL ORDER BY DateCashedUp";
                // For example, cash-up times 09:00 and 17:00 with no numbers give 1 to every 09:00
                // row and 2 to every 17:00 row.
                DataTable dtTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                foreach (DataRow row in dtTable.Rows)
                {
                    d = SdlDB.SQLGetDateTime(row[0]);
                    // The number is inserted as text, but the date goes in as a typed parameter so
                    // that the comparison matches exactly.
                    myUpdate = "UPDATE SdTransactions SET CashUpNumber=" + myValue.ToString() + " WHERE DateCashedUp=@DateCashedUp";
                    List<DBParam> parameters = new List<DBParam>();
                    DBParam param = new DBParam();
                    param.Name = "@DateCashedUp";
                    param.DBType = DbType.DateTime;
                    param.Value = d;
                    parameters.Add(param);
                    // One update per distinct timestamp, each run on its own.
                    SdlDB.DBServer.SetDataSet2(myUpdate, parameters);
                    myValue = myValue + 1;

                }
            }
            catch (Exception ex)
            {
                // The original error is kept as InnerException. Updates already applied stay in
                // place, because nothing here rolls them back.
                throw new Exception("Could not set cashup numbers", ex);
            }


        }
        private void ReportButton_Click(object sender, System.EventArgs e)
        {
            
            // The terminal listing is built for this user. The regular report instead looks the
            // user up from the cash-up.
            int myUser = mUserID;
            // -1 means no cash-up is chosen. When nothing is selected and none came from the
            // management screen, nothing is reported.
            int myCashUpID = -1;
            // Stays -1 unless the terminal print is accepted. It is the key used when lines are
            // held in PosLocalCahsups.
            int myLocalCashUpNo = -1;
            // Set only when the user agrees to treat a consolidated cash-up as consolidated. It
            // changes both the listing and the ID used.
            bool myConsol = false;
            // Nothing happens here unless a history item is selected or the management screen
            // supplied an ID above 0.
            if (this.CashupListView.SelectedItems.Count > 0 || mCashUpIDFromCashUpManagement > 0)
            {
                // A selection in the history list takes priority over the ID from the management
                // screen. The tag is read from FocusedItem, not from the selected item.
                myCashUpID = CashupListView.SelectedItems.Count > 0 ? (int)this.CashupListView.FocusedItem.Tag : mCashUpIDFromCashUpManagement;  //CashupListView can either be selected from the History in cashup screen or from the CashupManagement screen

                // The default No sends the report to the regular output below. It stays No when
                // the terminal-print branch is skipped.
                DialogResult res = DialogResult.No;
                // The terminal-print choice is offered only inside the EPoint app and only when
                // the form was given a terminal.
                if ((int)SdlDB.CurrentApp == MenuItem.HKAReservations.EPoint && mPosTerm != null)
               {
                    if (SdlCache.ActiveTerminal.PrintLocalCashup)
                    {
                        // The local print setting answers Yes without asking the user, so the
                        // report goes only to the terminal and not to the regular output.
                        res = DialogResult.Yes;
                        MessageBox.Show("The Print local setting is on, printing will complete once you close the cashup form", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Answering No falls through to the regular report further down.
                        res = MessageBox.Show("Would you like to print the report at the terminal printer?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }
                 
                    if (res == DialogResult.Yes)
                    {
                        // The ID is kept before any consolidated conversion so that the held print
                        // lines are stored under the cash-up the user picked.
                        myLocalCashUpNo = myCashUpID;
                        //check if it is a consol cashup, conv and return cashupid
                        if (isConsolidatedCashup(myCashUpID))
                        {
                            // Answering No keeps the cash-up the user picked and reports it as a
                            // single cash-up.
                            if (MessageBox.Show(null, SdlResources.getValue("strConsolidateRep"), "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                myConsol = true;
                                // From this point myCashUpID is the consolidated ID, so the later
                                // activity log and report use it and not the one the user picked.
                                myCashUpID = getConsCashUpID(myCashUpID);
                            }
                         }
                        try
                        {

                            List<string> list = new List<string>();
                            ListView myr = new ListView();
                            // The per-user listing is built from the possibly converted ID and
                            // becomes the source for the terminal lines.
                            myr = loadPerUserCashUp(myCashUpID, myUser, myConsol);
                            list.AddRange(TerminalPrinterCashup(myr, myConsol));

                            // An empty listing is neither printed nor held, and no activity is
                            // logged.
                            if (list.Count > 0)
                            {
                                if (SdlCache.ActiveTerminal.PrintLocalCashup)  //Save in dictionary until the cashup has closed
                                {
                                    // Nothing is sent to the printer now; the list is printed only
                                    // when the form closes.
                                    PosLocalCahsups.Add(myLocalCashUpNo, list);
                                    
                                }
                                else if (SdlDB.DBServer.PrintPosCashUp(mPosTerm, list))
                                {
                                    // The activity is logged only when the terminal print reports
                                    // success.
                                    SdlDB.DBServer.AddActivity("User Printed POS Cash Up " + myCashUpID.ToString(), Enums.ActivityCategory.Productivity, -1, SdlCache.ActiveUserID);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Print errors are logged but not shown to the user, and no regular
                            // report follows, because res is still Yes.
                            SdlDB.WriteLog(ex, SdlDB.LogType.System);
                        }
                    }
                     
                }
                // Reached when terminal printing was not offered or was refused.
                if (res == DialogResult.No)
                {
                    // The user for the report comes from the cash-up itself, not from mUserID.
                    runReport(getUserID(myCashUpID, false), myCashUpID, true); //OUTLETS
                }
            }

            // This is reset after every report, so the summarised prompt can appear again next
            // time.
            mSummarisedAsked = false;
            

        }

        /// <summary>
        /// Opens the management screen as a modal dialog owned by this form. This handler waits
        /// until it closes and reads nothing back from it.
        /// </summary>
        private void CashUpManagementButton_Click(object sender, EventArgs e)
        {
            // The terminal is passed on so that the management screen can work with the same
            // terminal printer.
            SuhCashUpManagement myfrm = new SuhCashUpManagement(mPosTerm);
            myfrm.ShowDialog(this);
        }
    }
}
