/*
 * Shows the trial balance of one accounting close in a list view: sales, levies, expenses,
 * payments, three ledger movements and totals. Users can drill into rows and export them. Data
 * comes either from the server summary or from exported invoice, payment, allocation, credit note
 * and supplier invoice JSON, which getAccountingExportData joins into mReportData. printReport()
 * turns mReportData into tagged summary rows. The overload printReport(item, out list) rebuilds
 * the rows for one expand or collapse from mItems, the snapshot of rows on screen, and expandALL
 * repeats it until nothing is left. DoExport expands everything, writes it to a spreadsheet with
 * outline groups and leaves the screen collapsed, while invoice, reservation and debtor
 * drill-downs go out through static events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using BelraBex;
using static JalvaVel.SdlDB;
using Newtonsoft.Json.Linq;
using static BelraBex.Enums;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// Keeps one close's data in mReportData and rebuilds the whole list view from it each time.
    /// Which rows are expanded is recorded only in the rows themselves: a leading "+" or "-" in the
    /// first cell, plus their TagStruct.
    /// </summary>
    public class TrialBalance : FormTemplate
    {

        #region delegates
        /// <summary>
        /// Raised with a row's AccountID when a coloured detail row that has no positive
        /// ReservationID is double-clicked.
        /// </summary>
        public delegate void OpenDebtorDetailForm(int AccountID);
        /// <summary>
        /// Raised with a row's ReservationID when a coloured detail row with a positive reservation
        /// is double-clicked. It takes priority over the debtor handler.
        /// </summary>
        public delegate void OpenResFunc(int reservationID);
        #endregion

        #region Structs
        /// <summary>
        /// This is the per-row key stored in ListViewItem.Tag. Expand, collapse, drill-down and
        /// export all match rows through it, together with the row's text and colour.
        /// </summary>
        private struct TagStruct
        {
            /// <summary>
            /// Set only on HTML-mode detail rows that stand for a whole invoice. A positive value
            /// makes double-click raise openInvoicesFunc instead of opening a reservation or
            /// debtor.
            /// </summary>
            public int InvoiceID;
            /// <summary>
            /// True on payment summary and payment detail rows. When the clicked row has it, only
            /// rows whose IsPayment is set and whose IsDeposit matches are expanded with it.
            /// </summary>
            public bool IsPayment;
            /// <summary>
            /// Separates expense summaries from sales and levy summaries that share a GL code.
            /// Expanding requires the clicked row and the matched row to agree on this flag, and
            /// detail rows inherit it from the parent.
            /// </summary>
            public bool IsExpense;
            /// <summary>
            /// Set on sales, levy and expense summaries. In HTML mode, expand compares it between
            /// rows, and the per-invoice total uses it to filter lines on ExcludeFromOthers.
            /// </summary>
            public bool ExcludeOthers;
            /// <summary>
            /// Copied from the transaction onto per-transaction detail rows. Summary, heading and
            /// invoice rows leave it at its default.
            /// </summary>
            public int TransactionID;
            /// <summary>
            /// Positive only on detail rows whose transaction carries a reservation. Double-click
            /// then raises callerOpenResFunc with it.
            /// </summary>
            public int ReservationID;
            /// <summary>
            /// Copied from the transaction onto per-transaction detail rows. Double-click uses it
            /// to open the debtor when there is no reservation to open.
            /// </summary>
            public int AccountID;
            /// <summary>
            /// Together with TaxPercentage, this is the key that expand and collapse match on. On
            /// heading and total rows it holds a label such as "Total Sales" instead of a code, and
            /// blank separator rows hold an empty string.
            /// </summary>
            public string GLCode;
            /// <summary>
            /// The whole-number rate, for example 15. It is compared with == against transaction
            /// rates, so two rates must be exactly equal doubles to count as the same group.
            /// </summary>
            public double TaxPercentage;
            /// <summary>
            /// On payment rows, true when the effective date is after the close date. Deposit and
            /// other-payment rows for one GL code are told apart only by this flag.
            /// </summary>
            public bool IsDeposit;
            /// <summary>
            /// Set only on supplier detail rows made during an expand. Double-click opens the
            /// supplier invoice window filtered to this name, and an empty value opens it with
            /// every supplier invoice.
            /// </summary>
            public string SupplierName;
            /// <summary>
            /// This is the first-cell caption of the summary row that produced a supplier line. It
            /// is compared with "+" or "-" in front when collapsing.
            /// </summary>
            public string Parent;
        }
        #endregion

        #region delegates
        /// <summary>
        /// Signature for opening one invoice: its ID, the transactions on the clicked row's GL code
        /// and rate, and the Name of the form that raised it.
        /// </summary>
        public delegate void openInvoices(int pInvoiceID, List<AccountingTransStruct> pTrans, string pFormName);
        /// <summary>
        /// Static, so a handler subscribed once serves every TrialBalance form. With no subscriber
        /// it is null, which double-click checks before raising it.
        /// </summary>
        public static event openInvoices openInvoicesFunc;

        /// <summary>
        /// Static event for opening a reservation. Double-click raises it only when a handler is
        /// attached and the row's ReservationID is above zero.
        /// </summary>
        public static event OpenResFunc callerOpenResFunc;
        /// <summary>
        /// Static event for opening a debtor account. It is raised only when no reservation could
        /// be opened and the row's AccountID is above zero.
        /// </summary>
        public static event OpenDebtorDetailForm openDebtorDetailForm;
        #endregion

        #region Container
        /// <summary>
        /// Disposed in Dispose when it has been set.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region Members
        /// <summary>
        /// The close (recon) being reported. -1 until a constructor sets it.
        /// </summary>
        private int mReconID = -1;
        /// <summary>
        /// The loaded close: transactions, supplier invoices and Balances. printReport removes
        /// later-close transactions from this list in place, and every expand, drill-down and
        /// export reads from it.
        /// </summary>
        private AccountingExportStruct mReportData;
        /// <summary>
        /// Set only by the constructor that receives balances. getAccountingExportData copies it
        /// into the Balances of every load it builds.
        /// </summary>
        private AccountingExportBalances mBalances;
        /// <summary>
        /// Shared bold font for headings and totals. DoExport compares each row's Font to this
        /// exact instance to decide which spreadsheet rows are bold, so bold rows must use this
        /// object rather than a new bold font.
        /// </summary>
        private Font mFontBold = new Font(FontFamily.GenericMonospace, 9, FontStyle.Bold);
        /// <summary>
        /// Regular font for summary and detail rows. Rows with this font are written without bold
        /// formatting in the export.
        /// </summary>
        private Font mFont = new Font("Microsoft Sans Serif", 8, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        /// <summary>
        /// Switches HTML mode on or off. HTML mode groups drill-down lines by invoice, flips the
        /// sign of AdjustNegativeAmount rows and compares ExcludeOthers, while other modes add the
        /// separate C/N section.
        /// </summary>
        private ReportAccountingType mAccountingType;
        /// <summary>
        /// Distinct positive invoice IDs, collected by printReport in HTML mode only. An expand
        /// groups a transaction by invoice only when its InvoiceID is in this list.
        /// </summary>
        List<int> mInvoices = null;
        /// <summary>
        /// The position of the "Tax %" column among the list view columns. Rows shorter than this
        /// have no rate cell.
        /// </summary>
        int mTaxPercIndex = -1;
        /// <summary>
        /// Every distinct tax rate found in this close. Each GL code is printed once per rate that
        /// has a non-zero total.
        /// </summary>
        List<double> mTaxPercentages = null;
        /// <summary>
        /// The supplier GL code value given special handling when rows are expanded, collapsed and
        /// drilled into.
        /// </summary>
        const string mSuppliersGLCode = "Suppliers";
        /// <summary>
        /// True once the list view has at least one row. Callers can use it to decide whether to
        /// show the form.
        /// </summary>
        public bool DoDisplay;
        /// <summary>
        /// The rows the expand and collapse code works on. It is filled from the list view before
        /// each use.
        /// </summary>
        ListViewItem[] mItems;
        /// <summary>
        /// The active venue, fetched from the server on first need and kept for the life of the
        /// form. While the lookup returns null, each later deposit row asks again.
        /// </summary>
        SdlVenueInfo mActiveVenue = null;
        #endregion

        #region User Controls
        /// <summary>
        /// Rows fill their cells by position in this column order: 0 debtor, 1 GL code, 2
        /// description, 3 folio, 4 effective, 5 bank, 6 capture, 7 excl., 8 tax, 9 incl., 10 tax %,
        /// 11 DR, 12 CR.
        /// </summary>
        private ListView TrialBalanceListView;
        /// <summary>
        /// Public so that callers can reach the export button. Its click runs DoExport.
        /// </summary>
        public Button ExportButton;
        /// <summary>
        /// Starts as "Close Number : ", and each constructor appends the close ID to it.
        /// </summary>
        private Label CloseNoLabel;
        /// <summary>
        /// Starts as "Close date : ", and each constructor appends the close date in "dd MMM yyyy"
        /// form.
        /// </summary>
        private Label CloseDateLabel;
        private ColumnHeader DebtorHeader;
        private ColumnHeader SalesGLCodeHeader;
        private ColumnHeader SalesGLDescHeader;
        private ColumnHeader FolioColumnHeader;
        private ColumnHeader DateEffective;
        private ColumnHeader BankDateHeader;
        private ColumnHeader CaptureDateHeader;
        private ColumnHeader ExclTaxHeader;
        private ColumnHeader TaxHeader;
        private ColumnHeader InclTaxHeader;
        private ColumnHeader TaxPercHeader;
        private Button CloseButton;
        /// <summary>
        /// Receives the sum of negative movements. Summary rows put it one cell before CR, and
        /// detail rows with a positive amount skip it.
        /// </summary>
        private ColumnHeader DR;
        /// <summary>
        /// Receives the sum of non-negative movements, and the single amount of detail rows whose
        /// own amount is positive.
        /// </summary>
        private ColumnHeader CR;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls only. mReconID stays -1, no data is loaded and the list stays empty,
        /// so DoDisplay stays false.
        /// </summary>
        public TrialBalance()
        {
            // Creates the controls that every other member of the form reads.
            InitializeComponent();
        }

        public TrialBalance(int pReconID, ReportAccountingType pAccountingType)
        {

            // Must run first, because the list view, the column headers and the labels read below
            // are created here.
            InitializeComponent();
            // The form's minimum and maximum are both 1024 x 768, so this size is the only one it
            // can take.
            this.Size = new Size(1024, (768));
            // Sets the window title. The JSON constructor does not set it.
            Text = "Trial Balance";

            // Every transaction filter in printReport, the drill-downs and the ledger loops
            // compares against this ID.
            mReconID = pReconID;
            mAccountingType = pAccountingType;
            // Summary data comes from the server for the given accounting type. Balances must not
            // be null, since the close date is read from it just below.
            AccountingExportStruct mData = DBServer.GetAcountingSummaryData(pAccountingType, pReconID);
            // Replaces any earlier data. printReport later removes transactions from later closes
            // from this same list.
            mReportData = mData;

            // This must be set before printReport, which writes the tax rate into this column, and
            // before any expand reads it back.
            mTaxPercIndex = TrialBalanceListView.Columns.IndexOf(TaxPercHeader);

            // Appends the date to the caption text. Example: "Close date : " becomes "Close date :
            // 05 Mar 2021".
            CloseDateLabel.Text += mReportData.Balances.CloseDate.ToString("dd MMM yyyy");
            // Appends the ID to the caption. Example: close 12 gives "Close Number : 12".
            CloseNoLabel.Text += pReconID.ToString();

            // With no transactions the list stays empty and DoDisplay stays false.
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                // The balanced-or-not result is not used here. The rows are shown whether or not
                // debits and credits net to zero.
                printReport();
            }

        }
        /// <summary>
        /// Loads and prints each close in turn into the same form. Every close appends its date and
        /// number to the labels, and the list ends up showing only the last close printed. It stops
        /// at the first close whose debits and credits do not net to zero, and shows that close's
        /// ID.
        /// </summary>
        public TrialBalance(List<int> pReconIDs, ReportAccountingType pAccountingType)
        {

            // Creates the controls before the loop reads them for each close.
            InitializeComponent();
            // Fixes the form at its only allowed size.
            this.Size = new Size(1024, (768));
            Text = "Trial Balance";

            // Each close replaces mReportData and mReconID. A later close therefore overwrites the
            // rows printed for an earlier one.
            foreach (int lReconID in pReconIDs)
            {

                // Set before loading, since printReport filters on mReconID for the current close.
                mReconID = lReconID;
                mAccountingType = pAccountingType;
                // Each iteration makes a separate server request for one close.
                AccountingExportStruct mData = DBServer.GetAcountingSummaryData(pAccountingType, mReconID);
                mReportData = mData;

                // The same column index each time round, recomputed before printReport uses it.
                mTaxPercIndex = TrialBalanceListView.Columns.IndexOf(TaxPercHeader);

                // The text is appended with no separator. Example: closes of 5 and 6 March give
                // "Close date : 05 Mar 202106 Mar 2021".
                CloseDateLabel.Text += mReportData.Balances.CloseDate.ToString("dd MMM yyyy");
                // IDs run together in the same way. Example: closes 12 and 13 give "Close Number :
                // 1213".
                CloseNoLabel.Text += mReconID.ToString();

                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    // printReport returns false both on an imbalance and on an exception.
                    bool lDoPrint = printReport();
                    if (!lDoPrint)
                    {
                        // Shows "ReconID :" followed by the failing ID. The return leaves that
                        // close's rows on screen, or the previous rows when printReport threw
                        // before replacing them.
                        MessageBox.Show("ReconID :" + lReconID.ToString(), "", MessageBoxButtons.OK);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the report from exported invoice JSON instead of the server summary, always in
        /// HTML mode. pBalances supplies the close date and debtor.
        /// </summary>
        public TrialBalance(int pReconID, AccountingExportBalances pBalances)
        {
            // Creates the controls before any of them is read.
            InitializeComponent();
            // Fixes the form at its only allowed size. The window title is left unset on this
            // path.
            this.Size = new Size(1024, (768));

            mReconID = pReconID;
            // HTML mode is forced because the JSON-built transactions rely on its invoice grouping
            // and AdjustNegativeAmount sign flips.
            mAccountingType = ReportAccountingType.ACC_EXPORT_HTML;

            // Must be set before the load below, which copies it into the report's Balances.
            mBalances = pBalances;

            // getAccountingExportData returns a part-filled struct on error. Its Balances is
            // mBalances, so pBalances must not be null for the label below.
            mReportData = getAccountingExportData();

            // Must be set before printReport writes the rate cells.
            mTaxPercIndex = TrialBalanceListView.Columns.IndexOf(TaxPercHeader);

            // The date comes from the balances passed in, not from the server.
            CloseDateLabel.Text += mReportData.Balances.CloseDate.ToString("dd MMM yyyy");
            CloseNoLabel.Text += pReconID.ToString();

            // A load that failed before any invoice was read leaves Transactions null, so nothing
            // is printed.
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                // Its result is not used, so an imbalance is not reported here.
                printReport();
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Reloads from exported JSON and reprints. Supplier invoices alone are enough to trigger a
        /// reprint here.
        /// </summary>
        public void RefreshListView()
        {
            // Replaces mReportData completely with a fresh load for the same mReconID. Balances is
            // again taken from mBalances.
            mReportData = getAccountingExportData();

            if ((mReportData.Transactions != null && mReportData.Transactions.Count > 0) || (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0))
            {
                // It runs even when only supplier invoices exist. In that case the transaction
                // list is empty and every transaction section stays blank.
                printReport();
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Joins the exported invoices, debtor payments, expense allocations, credit notes and
        /// supplier invoices for mReconID into one transaction list plus supplier invoice data. Any
        /// failure is logged, and whatever was collected up to that point is returned. Balances is
        /// taken from mBalances and is not loaded here.
        /// </summary>
        private AccountingExportStruct getAccountingExportData()
        {
            // Starts empty. If the first server call or parse throws, Transactions stays null and
            // callers skip printing.
            AccountingExportStruct lReportData = new AccountingExportStruct();
            // One try covers all five sources. A failure in a later source still returns the
            // earlier ones, but GRVInvoices stays unset.
            try
            {

                //============ Invoices =========== 
                List<String> strInvs = new List<String>();
                // Parsed invoices. Each object is expected to carry a "Lines" array, and a missing
                // one throws when enumerated.
                List<JObject> lJSONInvoices = new List<JObject>();
                // The same close ID is passed as both the start and the end of the range, so only
                // this close is exported.
                DBServer.GetExportedTaxInvoices(ref strInvs, true, mReconID, mReconID, -1);
                // JObject.Parse throws on any string that is not a JSON object. That ends the
                // whole load inside the outer catch.
                lJSONInvoices.AddRange(strInvs.Select(JObject.Parse));

                // Created once. Invoices, payments, allocations and credit notes are all appended
                // to this list in that order.
                lReportData.Transactions = new List<AccountingTransStruct>();
                
                // Balances is not loaded here, so Debtor and the close dates come from the
                // caller's balances.
                lReportData.Balances = mBalances;

                // Each invoice line becomes one transaction. A three-line invoice therefore adds
                // three transactions with the same InvoiceID.
                foreach (var inv in lJSONInvoices)
                {
                    // One transaction is built per invoice line. Invoice-level fields such as the
                    // ID, due date and debtor are repeated on each line.
                    foreach (var invLine in inv["Lines"])
                    {
                        AccountingTransStruct lTrans = new AccountingTransStruct();

                        // Each field falls back when its key is absent: -1 for IDs,
                        // DateTime.MinValue for dates, 0 for amounts and an empty string for text.
                        lTrans.InvoiceID = inv["InvoiceID"] != null ? Convert.ToInt32(inv["InvoiceID"]) : -1;
                        // The invoice date on these lines is taken from the invoice's DueDate key.
                        lTrans.InvoiceDate = inv["DueDate"] != null ? Convert.ToDateTime(inv["DueDate"]) : DateTime.MinValue;
                        // Shown in the Capture Date column of detail rows.
                        lTrans.CreatedDate = invLine["Created"] != null ? Convert.ToDateTime(invLine["Created"]) : DateTime.MinValue;
                        // The line's bank date, kept for the detail rows.
                        lTrans.BankDate = invLine["BankDate"] != null ? Convert.ToDateTime(invLine["BankDate"]) : DateTime.MinValue;
                        // The effective date is what the deposit split compares with the close
                        // date.
                        lTrans.EffectiveDate = invLine["Effective"] != null ? Convert.ToDateTime(invLine["Effective"]) : DateTime.MinValue;
                        // Invoice lines put the debtor name in Description. Payment rows instead
                        // put the debtor in CompanyName and the reference in Description.
                        lTrans.Description = inv["Debtor"] != null ? inv["Debtor"].ToString() : string.Empty;

                        // The GL code is the grouping key of every section. Lines with equal codes
                        // are summed together per rate.
                        lTrans.GLCode = invLine["Code"] != null ? invLine["Code"].ToString() : string.Empty;
                        lTrans.GLDescription = invLine["Description"] != null ? invLine["Description"].ToString() : string.Empty;

                        // The tax part of the line total.
                        lTrans.TaxAmount = invLine["Tax"] != null ? Convert.ToDecimal(invLine["Tax"]) : 0;
                        // The non-divided tax percentage is stored, so the rate is a whole
                        // percentage such as 15, not 0.15.
                        lTrans.TaxPercentage = invLine["TaxPercentageNonDivided"] != null ? Convert.ToDouble(invLine["TaxPercentageNonDivided"]) : 0;

                        // Total is the tax-inclusive amount. The report shows excl. as Amount
                        // minus TaxAmount.
                        lTrans.Amount = invLine["Total"] != null ? Convert.ToDecimal(invLine["Total"]) : 0;
                        // A positive ExpenseTypeID puts the line in the expense section and the
                        // expense drill-down.
                        lTrans.ExpenseTypeID = invLine["ExpenseTypeID"] != null ? Convert.ToInt32(invLine["ExpenseTypeID"]) : -1;
                        // A positive PaymentTypeID makes the line a payment for the deposit and
                        // other-payment sections.
                        lTrans.PaymentTypeID = invLine["PaymentTypeID"] != null ? Convert.ToInt32(invLine["PaymentTypeID"]) : -1;
                        // Kept on the transaction and copied to detail row tags.
                        lTrans.TransactionID = invLine["TransactionID"] != null ? Convert.ToInt32(invLine["TransactionID"]) : -1;
                        // A positive LevyID makes getLevyTransactions pick the line up for the
                        // Levies section.
                        lTrans.LevyID = invLine["LevyID"] != null ? Convert.ToInt32(invLine["LevyID"]) : -1;
                        // Invoice lines keep their sign in HTML mode.
                        lTrans.AdjustNegativeAmount = false;
                        // ExcludeFromOthers is set only on invoice lines. Every other source sets
                        // it to false or leaves it at its default.
                        lTrans.ExcludeFromOthers = inv["ExcludeFromOthers"] != null ? Convert.ToBoolean(inv["ExcludeFromOthers"]) : false;

                        // Appended in invoice order, which decides the order of GL rows, since
                        // each code is printed where it first appears.
                        lReportData.Transactions.Add(lTrans);
                    }

                }

                //============ Deposits Received =========== 
                strInvs = new List<String>();
                // Parsed payment and expense records exported for this close.
                List<JObject> lJSONDepositsReceived = new List<JObject>();
                // Fresh buffer, so earlier invoice strings are not parsed again as payments.
                DBServer.GetExportedDebtorPayments(ref strInvs, mReconID, mReconID, -1);
                lJSONDepositsReceived.AddRange(strInvs.Select(JObject.Parse));



                // Each record becomes at most one transaction. A record with neither a positive
                // payment type nor a positive expense type is dropped.
                foreach (var dep in lJSONDepositsReceived)
                {
                    // Payment rows come first. A row with both a payment type and an expense type
                    // is treated as a payment. Missing IDs convert to 0 here and skip both
                    // branches.
                    if (Convert.ToInt32(dep["PaymentTypeID"]) > 0) //Payments/Deposits
                    {
                        // Payment or deposit transaction built from one exported record.
                        AccountingTransStruct lTrans = new AccountingTransStruct();

                        // Carries the linked invoice, if any. In HTML mode a positive InvoiceID
                        // groups the payment under that invoice when drilled into.
                        lTrans.InvoiceID = dep["InvoiceID"] != null ? Convert.ToInt32(dep["InvoiceID"]) : -1;
                        // Only the date parse is guarded here. Any other conversion error in this
                        // record ends the whole load in the outer catch.
                        try
                        {
                            if (dep["IssueDateString"] != null)
                            {
                                // IssueDateString is read as day/month/year, split on "/".
                                // Example: "05/03/2021" gives 5 March 2021.
                                string[] lDateArr = dep["IssueDateString"].ToString().Split('/');

                                // Fewer than three parts falls back. Example: "2021-03-05" splits
                                // into one part and gives MinValue.
                                if (lDateArr != null && lDateArr.Length > 2)
                                {
                                    int lYear = !string.IsNullOrEmpty(lDateArr[2]) ? Convert.ToInt32(lDateArr[2]) : 0;
                                    int lMonth = !string.IsNullOrEmpty(lDateArr[1]) ? Convert.ToInt32(lDateArr[1]) : 0;
                                    int lDay = !string.IsNullOrEmpty(lDateArr[0]) ? Convert.ToInt32(lDateArr[0]) : 0;

                                    // A zero or missing part gives MinValue instead of an
                                    // exception. A non-numeric part throws, and the catch below
                                    // sets MinValue and logs it.
                                    if (lYear > 0 && lMonth > 0 && lDay > 0)
                                    {
                                        // An impossible date such as 31/04/2021 throws in the
                                        // DateTime constructor, and the catch below stores
                                        // MinValue.
                                        lTrans.InvoiceDate = new DateTime(lYear, lMonth, lDay);
                                    }
                                    else { lTrans.InvoiceDate = DateTime.MinValue; }
                                }
                                else { lTrans.InvoiceDate = DateTime.MinValue; }
                            }
                            else { lTrans.InvoiceDate = DateTime.MinValue; }
                        }
                        catch (Exception invDateException)
                        {
                            lTrans.InvoiceDate = DateTime.MinValue;
                            DBServer.WriteLog(invDateException);
                        }

                        // Decides the deposit split: effective after the close date is a deposit,
                        // on or before it is another payment.
                        lTrans.EffectiveDate = dep["DateEffective"] != null ? Convert.ToDateTime(dep["DateEffective"]) : DateTime.MinValue;
                        // The bank date comes from the "Date" key and is shown in the Bank Date
                        // column.
                        lTrans.BankDate = dep["Date"] != null ? Convert.ToDateTime(dep["Date"]) : DateTime.MinValue;
                        // Shown in the Capture Date column of payment detail rows.
                        lTrans.CreatedDate = dep["DateCreated"] != null ? Convert.ToDateTime(dep["DateCreated"]) : DateTime.MinValue;
                        // Payment records keep the debtor here, unlike invoice lines.
                        lTrans.CompanyName = dep["Debtor"] != null ? dep["Debtor"].ToString() : string.Empty;

                        // The reference shown in the description column of payment detail rows.
                        lTrans.Description = dep["Reference"] != null ? dep["Reference"].ToString() : string.Empty;

                        // Payments are grouped per GL code like sales. A code shared with sales
                        // lines still gets separate payment rows.
                        lTrans.GLCode = dep["GLCode"] != null ? dep["GLCode"].ToString() : string.Empty;
                        lTrans.GLDescription = dep["GLDesc"] != null ? dep["GLDesc"].ToString() : string.Empty;

                        // Payments rarely carry tax, but it is kept for the ledger movement sums.
                        lTrans.TaxAmount = dep["Tax"] != null ? Convert.ToDecimal(dep["Tax"]) : 0;
                        // The payment total. Its sign decides whether the detail row's amount
                        // lands in DR or CR.
                        lTrans.Amount = dep["Total"] != null ? Convert.ToDecimal(dep["Total"]) : 0;
                        // Always positive on this branch, since the branch was chosen on it.
                        lTrans.PaymentTypeID = dep["PaymentTypeID"] != null ? Convert.ToInt32(dep["PaymentTypeID"]) : -1;
                        // A positive ResID lets double-click on the detail row open the
                        // reservation.
                        lTrans.ReservationID = dep["ResID"] != null ? Convert.ToInt32(dep["ResID"]) : -1;

                        // Copied into the detail row tag.
                        lTrans.TransactionID = dep["TransactionID"] != null ? Convert.ToInt32(dep["TransactionID"]) : -1;

                        // Marks the amount to be sign-flipped for display in HTML mode. Invoice
                        // lines and allocations leave this false.
                        lTrans.AdjustNegativeAmount = true;

                        // Added after all invoice lines.
                        lReportData.Transactions.Add(lTrans);
                    }
                    else if (Convert.ToInt32(dep["ExpenseTypeID"]) > 0)
                    {
                        // Expense record. It has no bank date, created date, reservation or
                        // company name, so those stay at their defaults.
                        AccountingTransStruct lTrans = new AccountingTransStruct();

                        // Linked invoice for HTML grouping, as for payments.
                        lTrans.InvoiceID = dep["InvoiceID"] != null ? Convert.ToInt32(dep["InvoiceID"]) : -1;
                        try
                        {
                            // Same day/month/year parse as the payment branch.
                            if (dep["IssueDateString"] != null)
                            {
                                // Split on "/", read as day, month and year.
                                string[] lDateArr = dep["IssueDateString"].ToString().Split('/');

                                if (lDateArr != null && lDateArr.Length > 2)
                                {
                                    int lYear = !string.IsNullOrEmpty(lDateArr[2]) ? Convert.ToInt32(lDateArr[2]) : 0;
                                    int lMonth = !string.IsNullOrEmpty(lDateArr[1]) ? Convert.ToInt32(lDateArr[1]) : 0;
                                    int lDay = !string.IsNullOrEmpty(lDateArr[0]) ? Convert.ToInt32(lDateArr[0]) : 0;

                                    if (lYear > 0 && lMonth > 0 && lDay > 0)
                                    {
                                        lTrans.InvoiceDate = new DateTime(lYear, lMonth, lDay);
                                    }
                                    else { lTrans.InvoiceDate = DateTime.MinValue; }
                                }
                                else { lTrans.InvoiceDate = DateTime.MinValue; }
                            }
                            else { lTrans.InvoiceDate = DateTime.MinValue; }
                        }
                        catch (Exception invDateException)
                        {
                            lTrans.InvoiceDate = DateTime.MinValue;
                            DBServer.WriteLog(invDateException);
                        }

                        // Shown in the Effective Date column of expense detail rows.
                        lTrans.EffectiveDate = dep["DateEffective"] != null ? Convert.ToDateTime(dep["DateEffective"]) : DateTime.MinValue;
                        // Expense records put the debtor name in Description.
                        lTrans.Description = dep["Debtor"] != null ? dep["Debtor"].ToString() : string.Empty;

                        // The expense GL code groups the line in the Expenses section.
                        lTrans.GLCode = dep["GLCode"] != null ? dep["GLCode"].ToString() : string.Empty;
                        lTrans.GLDescription = dep["GLDesc"] != null ? dep["GLDesc"].ToString() : string.Empty;

                        // Tax of the expense line.
                        lTrans.TaxAmount = dep["Tax"] != null ? Convert.ToDecimal(dep["Tax"]) : 0;
                        // Expense total, including tax.
                        lTrans.Amount = dep["Total"] != null ? Convert.ToDecimal(dep["Total"]) : 0;
                        // Known positive here, so the refund lookup below always runs.
                        lTrans.ExpenseTypeID = dep["ExpenseTypeID"] != null ? Convert.ToInt32(dep["ExpenseTypeID"]) : -1;
                        // The refund flag is looked up only for positive expense types. Any other
                        // value is false.
                        lTrans.IsReFund = ((lTrans.ExpenseTypeID > 0) ? SdlCache.IsRefund(lTrans.ExpenseTypeID) : false);

                        // Copied into the detail row tag.
                        lTrans.TransactionID = dep["TransactionID"] != null ? Convert.ToInt32(dep["TransactionID"]) : -1;
                        // Expense records from this source are sign-flipped in HTML mode, unlike
                        // allocations.
                        lTrans.AdjustNegativeAmount = true;
                        // Only invoice lines carry ExcludeFromOthers.
                        lTrans.ExcludeFromOthers = false;

                        // Expense records follow the payments in the list.
                        lReportData.Transactions.Add(lTrans);
                    }
                }

                //============ Allocations =========== 
                strInvs = new List<String>();
                // Parsed allocation records for this close.
                List<JObject> lJSONAllocations = new List<JObject>();
                // Fresh buffer, so payment strings are not reused.
                DBServer.GetExportedExpenseAllocations(ref strInvs, mReconID, mReconID, -1);
                lJSONAllocations.AddRange(strInvs.Select(JObject.Parse));

                // Allocations take the invoice date from "Date" and their rate from the
                // non-divided percentage, and are not sign-flipped.
                foreach (var alloc in lJSONAllocations)
                {
                    // One transaction per allocation record. Allocations have no Lines array.
                    AccountingTransStruct lTrans = new AccountingTransStruct();
                    // The effective date is shown on the expense detail row.
                    lTrans.EffectiveDate = alloc["DateEffective"] != null ? Convert.ToDateTime(alloc["DateEffective"]) : DateTime.MinValue;
                    // Linked invoice for HTML grouping.
                    lTrans.InvoiceID = alloc["InvoiceID"] != null ? Convert.ToInt32(alloc["InvoiceID"]) : -1;
                    lTrans.InvoiceDate = alloc["Date"] != null ? Convert.ToDateTime(alloc["Date"]) : DateTime.MinValue;
                    // Allocations put the debtor name in Description.
                    lTrans.Description = alloc["Debtor"] != null ? alloc["Debtor"].ToString() : string.Empty;

                    // The GL code places the allocation under its expense row.
                    lTrans.GLCode = alloc["GLCode"] != null ? alloc["GLCode"].ToString() : string.Empty;
                    lTrans.GLDescription = alloc["GLDesc"] != null ? alloc["GLDesc"].ToString() : string.Empty;

                    // Tax of the allocation.
                    lTrans.TaxAmount = alloc["Tax"] != null ? Convert.ToDecimal(alloc["Tax"]) : 0;
                    // Whole-number rate, compared exactly with the rates collected in printReport.
                    lTrans.TaxPercentage = alloc["TaxPercentageNonDivided"] != null ? Convert.ToDouble(alloc["TaxPercentageNonDivided"]) : 0;

                    // Allocation total, including tax.
                    lTrans.Amount = alloc["Total"] != null ? Convert.ToDecimal(alloc["Total"]) : 0;
                    // A positive value places the allocation in the expense section.
                    lTrans.ExpenseTypeID = alloc["ExpenseTypeID"] != null ? Convert.ToInt32(alloc["ExpenseTypeID"]) : -1;
                    // The refund flag is looked up only for positive expense types.
                    lTrans.IsReFund = ((lTrans.ExpenseTypeID > 0) ? SdlCache.IsRefund(lTrans.ExpenseTypeID) : false);
                    // Copied into the detail row tag.
                    lTrans.TransactionID = alloc["TransactionID"] != null ? Convert.ToInt32(alloc["TransactionID"]) : -1;
                    lTrans.AdjustNegativeAmount = false;
                    lTrans.ExcludeFromOthers = false;

                    // Allocations follow the payment and expense records.
                    lReportData.Transactions.Add(lTrans);
                }

                //============ Credit Notes =========== 
                List<String> lInvIDs = new List<string>();
                strInvs = new List<String>();
                // Parsed credit notes, each with a Lines array.
                List<JObject> lJSONCredits = new List<JObject>();
                List<JObject> lJSONCreditRefs = new List<JObject>();
                // The same close is passed as start and end, so only this close's credit notes
                // come back.
                DBServer.GetExportedCreditNotes(ref strInvs, ref lInvIDs, true, mReconID, mReconID, -1);
                lJSONCredits.AddRange(strInvs.Select(JObject.Parse));
                // The invoice ID strings are parsed as JSON objects too, and any other shape
                // throws. The list built from them is not read again in this method.
                lJSONCreditRefs.AddRange(lInvIDs.Select(JObject.Parse));

                // Each credit note line becomes one transaction, as with invoices.
                foreach (var credit in lJSONCredits)
                {
                    // A credit note without a Lines array throws here and ends the load.
                    foreach (var creditLine in credit["Lines"])
                    {
                        // One transaction per credit note line.
                        AccountingTransStruct lTrans = new AccountingTransStruct();

                        // The credit note's own ID groups its lines in HTML drill-down.
                        lTrans.InvoiceID = credit["InvoiceID"] != null ? Convert.ToInt32(credit["InvoiceID"]) : -1;
                        // The credit note's DueDate serves as the invoice date on its rows.
                        lTrans.InvoiceDate = credit["DueDate"] != null ? Convert.ToDateTime(credit["DueDate"]) : DateTime.MinValue;
                        lTrans.EffectiveDate = creditLine["Effective"] != null ? Convert.ToDateTime(creditLine["Effective"]) : DateTime.MinValue;
                        // The debtor name goes into Description, as for invoice lines.
                        lTrans.Description = credit["Debtor"] != null ? credit["Debtor"].ToString() : string.Empty;

                        // Credit note lines get " (Credit Note)" added to the code and
                        // description, so they never share a GL row with the original sale.
                        lTrans.GLCode = creditLine["Code"] != null ? (creditLine["Code"].ToString() + " (Credit Note)") : string.Empty;
                        lTrans.GLDescription = creditLine["Description"] != null ? (creditLine["Description"].ToString() + " (Credit Note)") : string.Empty;

                        // Tax of the credit note line.
                        lTrans.TaxAmount = creditLine["Tax"] != null ? Convert.ToDecimal(creditLine["Tax"]) : 0;
                        // Whole-number rate, matched exactly in the per-rate loops.
                        lTrans.TaxPercentage = creditLine["TaxPercentageNonDivided"] != null ? Convert.ToDouble(creditLine["TaxPercentageNonDivided"]) : 0;

                        // Line total, flipped for display in HTML mode because
                        // AdjustNegativeAmount is set below.
                        lTrans.Amount = creditLine["Total"] != null ? Convert.ToDecimal(creditLine["Total"]) : 0;
                        // A credit note line with no positive expense type is given type 24. Type
                        // 24 is the credit-note type that printReport filters on.
                        lTrans.ExpenseTypeID = ((creditLine["ExpenseTypeID"] != null && Convert.ToInt32(creditLine["ExpenseTypeID"]) > 0) ? Convert.ToInt32(creditLine["ExpenseTypeID"]) : 24);
                        // Type 24 lines also get a refund lookup, because 24 is positive.
                        lTrans.IsReFund = ((lTrans.ExpenseTypeID > 0) ? SdlCache.IsRefund(lTrans.ExpenseTypeID) : false);
                        // Taken from the credit note header, so all its lines share one
                        // TransactionID.
                        lTrans.TransactionID = credit["TransactionID"] != null ? Convert.ToInt32(credit["TransactionID"]) : -1;
                        // A positive LevyID also lets the Levies section pick the line up under
                        // its suffixed code.
                        lTrans.LevyID = creditLine["LevyID"] != null ? Convert.ToInt32(creditLine["LevyID"]) : -1;
                        // Credit notes are sign-flipped for display in HTML mode.
                        lTrans.AdjustNegativeAmount = true;
                        // Credit note lines are never ExcludeFromOthers.
                        lTrans.ExcludeFromOthers = false;

                        // Credit note lines come last in the transaction list.
                        lReportData.Transactions.Add(lTrans);
                    }

                }

                //============ Supplier Invoices =========== 
                strInvs = new List<String>();
                // Parsed supplier invoices for this close.
                List<JObject> lJSONGRVInvoices = new List<JObject>();
                // The same close is passed as both start and end.
                DBServer.GetExportedSupplierInvoices(ref strInvs, mReconID, mReconID, -1);
                lJSONGRVInvoices.AddRange(strInvs.Select(JObject.Parse));

                // Built here and copied into GRVInvoices after their details are attached.
                List<AccountingGRVInvoices> lGRVInvs = new List<AccountingGRVInvoices>();
                // Order numbers in the same order as lGRVInvs, passed to one details request.
                List<string> lOrderNum = new List<string>();
                // One AccountingGRVInvoices entry per supplier invoice, whatever its number of
                // lines.
                foreach (var inv in lJSONGRVInvoices)
                {
                    // Line totals are summed per supplier invoice. Discount and delivery fee are
                    // kept separately and are not added into the total.
                    decimal lTotal = 0, lExcl = 0, lTax = 0;
                    // A supplier invoice without a Lines array throws here and ends the load
                    // before GRVInvoices is set.
                    foreach (var lInvLine in inv["Lines"])
                    {
                        // Inclusive line totals, which become the invoice Amount.
                        lTotal += Convert.ToDecimal(lInvLine["Total"]);
                        lExcl += Convert.ToDecimal(lInvLine["Exclusive"]);
                        // Line tax, which becomes TaxAmount and feeds the rate worked out below.
                        lTax += Convert.ToDecimal(lInvLine["Tax"]);
                    }
                    {
                        // The supplier invoice summary built from the sums above.
                        AccountingGRVInvoices lGRVInv = new AccountingGRVInvoices();
                        // Read from the invoice header, not from the lines. Only the discount
                        // drill-down sums it.
                        lGRVInv.Discount = inv["Discount"] != null ? Convert.ToDecimal(inv["Discount"]) : 0;
                        // Read from the header. Only the delivery-fee drill-down sums it.
                        lGRVInv.DeliveryFee = inv["DeliveryFee"] != null ? Convert.ToDecimal(inv["DeliveryFee"]) : 0;

                        // The summed inclusive total. getGRVBalances with both flags false adds
                        // it.
                        lGRVInv.Amount = lTotal;
                        // The summed tax of all lines.
                        lGRVInv.TaxAmount = lTax;
                        // The rate is recovered from the inclusive total and the tax. Example:
                        // total 115 and tax 15 give 115/15 = 7.667, minus 1 gives 6.667, and
                        // 100/6.667 = 15. With zero tax it is 0.
                        lGRVInv.TaxPerc = lTax != 0 ? 100 / ((lTotal / lTax) - 1) : 0;
                        // Reference holds the order number and OrderNumber holds the invoice
                        // number. The details are matched on Reference below.
                        lGRVInv.Reference = inv["OrderNumber"] != null ? inv["OrderNumber"].ToString() : string.Empty;
                        // The supplier name groups supplier rows in the drill-down and filters the
                        // supplier window.
                        lGRVInv.SupplierName = inv["SupplierName"] != null ? inv["SupplierName"].ToString() : string.Empty;
                        // The invoice date comes from the "Date" key.
                        lGRVInv.InvoiceDate = inv["Date"] != null ? Convert.ToDateTime(inv["Date"]) : DateTime.MinValue;
                        lGRVInv.OrderNumber = inv["InvoiceNumber"] != null ? inv["InvoiceNumber"].ToString() : string.Empty;
                        // Order numbers are gathered so that all goods-received details load in a
                        // single call.
                        lOrderNum.Add(lGRVInv.Reference);
                        // Kept in the same order as lOrderNum.
                        lGRVInvs.Add(lGRVInv);

                    }
                }

                // Set to an empty list even when there are no supplier invoices, so later null
                // checks see an empty list.
                lReportData.GRVInvoices = new List<AccountingGRVInvoices>();
                if (lGRVInvs != null && lGRVInvs.Count > 0)
                {
                    // One request for every order number collected. A null or empty result leaves
                    // every invoice with an empty Details list.
                    List<DetailsStruct> lDetailsList = DBServer.LoadGoodsReceivedDetails(lOrderNum);

                    // Attaches details to each invoice and copies it into the result.
                    for (int ii = 0; ii < lGRVInvs.Count; ii++)
                    {
                        AccountingGRVInvoices lGRVInv = lGRVInvs[ii];
                        // Always a new list, so getGRVBalances can loop over Details of any
                        // invoice built here.
                        lGRVInv.Details = new List<DetailsStruct>();

                        // With no details returned, each invoice keeps its empty Details list.
                        if (lDetailsList != null && lDetailsList.Count > 0)
                        {
                            for (int jj = 0; jj < lDetailsList.Count; jj++)
                            {
                                // Each invoice keeps only the detail rows whose order number
                                // equals its Reference. An order number shared by two invoices
                                // attaches the same details to both.
                                if (lDetailsList[jj].OrderNumber == lGRVInvs[ii].Reference)
                                {
                                    lGRVInv.Details.Add(lDetailsList[jj]);
                                }
                            }
                        }

                        // Added even when no details matched.
                        lReportData.GRVInvoices.Add(lGRVInv);
                    }
                }
            }
            catch (Exception exc)
            {
                DBServer.WriteLog(exc);
            }

            // Whatever was gathered before any failure. The failure itself is only logged.
            return lReportData;
        }

        /// <summary>
        /// Builds the full trial balance in this order: sales, levies, expenses (plus credit notes
        /// outside HTML mode), total revenue, deposits, other payments, totals, the three ledger
        /// movements and the grand total. It then replaces the list view. It returns true only when
        /// total debits equal minus total credits. On any exception it logs, keeps the current rows
        /// and returns false.
        /// </summary>
        public bool printReport()
        {

            // A failure anywhere below skips updateListView, so the previous rows stay on screen.
            try
            {
                // The whole report is built here and shown in one updateListView call at the end.
                List<ListViewItem> lItemList = new List<ListViewItem>();

                // Running DR and CR movements of the finished sections. sGrandTotal_* holds the
                // current section's until it is folded in here.
                decimal grandTotal_Credit = 0;
                decimal grandTotal_Debit = 0;
                // Movements of the section being built. They are reset after each section and
                // reused for the ledger movements.
                decimal sGrandTotal_Credit = 0;
                decimal sGrandTotal_Debit = 0;

                // Scratch sums reused by expenses, credit notes and the three ledger movements.
                // Each user resets them first.
                decimal balance = 0;
                decimal taxBalance = 0;


                // Rebuilt on every call, so rates from an earlier load do not remain.
                mTaxPercentages = new List<double>();
                // Rebuilt on every call. Outside HTML mode it stays empty.
                mInvoices = new List<int>();

                //remove transactions that belong to later recons.
                mReportData.Transactions.RemoveAll(T => (T.ReconID > mReconID));

                // Collects the distinct tax rates, and in HTML mode the distinct invoice IDs, that
                // later sections loop over and drill down into.
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    // Collects rates over all remaining transactions, including payments and
                    // expenses.
                    for (int ii = 0; ii < mReportData.Transactions.Count; ii++)
                    {
                        // Exact double match. Example: 15 and 15.0 are one rate, but 14.99 adds a
                        // second.
                        if (!mTaxPercentages.Contains(mReportData.Transactions[ii].TaxPercentage))
                            mTaxPercentages.Add(mReportData.Transactions[ii].TaxPercentage);

                        // Invoice grouping in drill-down is an HTML-mode feature only.
                        if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                        {
                            // Only positive invoice IDs are grouped. Lines with -1 are listed one
                            // by one.
                            if (mReportData.Transactions[ii].InvoiceID > 0)
                            {
                                if (!mInvoices.Contains(mReportData.Transactions[ii].InvoiceID))
                                    mInvoices.Add(mReportData.Transactions[ii].InvoiceID);
                            }
                        }
                    }
                }


                // With no transactions there is still one rate, 0, so the per-rate loops run once
                // and print nothing.
                if (mTaxPercentages.Count <= 0)
                    mTaxPercentages.Add(0);

                // Holds the deposit or other-payment section until it is known to hold more than
                // its heading and total.
                List<ListViewItem> lPaymentList = new List<ListViewItem>();
                // Holds the C/N section until it is known to hold at least one credit line.
                List<ListViewItem> lCreditList = new List<ListViewItem>();

                // A blank separator row, cloned wherever a gap is needed. The empty GLCode makes
                // the drill-down handler ignore it.
                ListViewItem lBlankItem = new ListViewItem(string.Empty);
                // Its tag makes the row a valid TagStruct for expand and export while staying
                // inert on double-click.
                lBlankItem.Tag = new TagStruct() { GLCode = string.Empty };
                // The report always opens with a blank row.
                lItemList.Add(lBlankItem);

                #region Sales
                // Revenue totals: credit holds inclusive amounts and debit holds tax, summed from
                // the sales and levy subtotal and the expense subtotal.
                decimal creditTotal_Credit = 0;
                decimal creditTotal_Debit = 0;
                // Bold section heading. Its first cell has no "+" or "-", so it never expands.
                ListViewItem lSubItem = new ListViewItem("Sales");
                // A label rather than a code, so double-click on the heading matches none of the
                // drill-down branches.
                lSubItem.Tag = new TagStruct() { GLCode = "Sales" };
                lSubItem.Font = mFontBold;
                lItemList.Add(lSubItem);

                // GL codes already handled in this section. A new list is used for each section.
                List<string> lGLsPrinted = new List<string>();

                // Subtotal of the section: credit is the inclusive amount and debit is the tax.
                decimal subTotal_Credit = 0;
                decimal subTotal_Debit = 0;
                // With no transactions, only the heading is printed for this section.
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    // Walks transactions in list order, so GL rows appear in the order their codes
                    // first occur.
                    for (int ii = 0; ii < mReportData.Transactions.Count; ii++)
                    {

                        // Each GL code is printed once, on its first occurrence, with one row per
                        // rate. Later transactions with the same code are skipped.
                        if (!lGLsPrinted.Contains(mReportData.Transactions[ii].GLCode))
                        {
                            // Marks the code as handled for every rate at once.
                            lGLsPrinted.Add(mReportData.Transactions[ii].GLCode);

                            // One potential row per rate collected above. Most combinations give
                            // an empty list and no row.
                            for (int pp = 0; pp < mTaxPercentages.Count; pp++)
                            {
                                // Picks product lines (ProductID above zero) of this close or
                                // reversals for this code and rate.
                                List<AccountingTransStruct> lTransList = getProductTransactions(mReportData.Transactions[ii].GLCode, mTaxPercentages[pp]);

                                decimal lTaxTot, lTot, lTaxToT, lToT;
                                // In these calls the first out is the total amount and the second
                                // is the total tax, despite the local names. The sales row
                                // therefore shows amount minus tax as excl., tax, and the amount
                                // as incl. Example: amount 115 and tax 15 give 100, 15 and 115.
                                getBalances(lTransList, out lTaxTot, out lTot, out lTaxToT, out lToT);

                                // A code and rate whose amounts net to zero still prints its row
                                // when it has positive or negative lines.
                                if ((lTaxTot != 0) || (lTaxToT != 0) || (lToT != 0))
                                {
                                    // Adds the amount to the credit subtotal and the tax to the
                                    // debit subtotal.
                                    subTotal_Credit += lTaxTot;
                                    subTotal_Debit += lTot;

                                    // The "+ " prefix marks the row as expandable. Double-click
                                    // and expandALL both look for it.
                                    lSubItem = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                    // The tag holds the code and rate that expand uses to find
                                    // this row and its detail lines again.
                                    lSubItem.Tag = new TagStruct()
                                    {
                                        TaxPercentage = mTaxPercentages[pp]
                                        ,
                                        ExcludeOthers = true
                                        ,
                                        IsExpense = false //invoice is not expense, it is a product transaction.
                                        ,
                                        GLCode = mReportData.Transactions[ii].GLCode
                                    };
                                    // Regular font, so the export does not make the row bold.
                                    lSubItem.Font = mFont;
                                    // Cells follow the column order: code, description, then four
                                    // empty date and folio cells, then excl., tax, incl., rate, DR
                                    // and CR.
                                    lSubItem.SubItems.Add(mReportData.Transactions[ii].GLCode);
                                    lSubItem.SubItems.Add(mReportData.Transactions[ii].GLDescription);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add((lTaxTot - lTot).ToString("0.00"));
                                    lSubItem.SubItems.Add((lTot).ToString("0.00"));
                                    lSubItem.SubItems.Add((lTaxTot).ToString("0.00"));
                                    // Written with "0.00" so expand can read the rate back as a
                                    // double. Example: 15 becomes "15.00".
                                    lSubItem.SubItems.Add((mTaxPercentages[pp]).ToString("0.00"));
                                    // Column DR holds the sum of negative amounts and column CR
                                    // the sum of non-negative ones. They are kept as separate
                                    // movements, not netted.
                                    lSubItem.SubItems.Add((lToT).ToString("0.00"));
                                    lSubItem.SubItems.Add((lTaxToT).ToString("0.00"));

                                    // This row's movements feed the section's DR and CR totals.
                                    sGrandTotal_Debit += lToT;
                                    sGrandTotal_Credit += lTaxToT;

                                    // Added directly, since the Sales heading is already in the
                                    // list.
                                    lItemList.Add(lSubItem);
                                }
                            }
                        }
                    }
                }
                if (lCreditList.Count > 2)
                {
                    for (int ii = 0; ii < lCreditList.Count; ii++)
                    {
                        lItemList.Add((ListViewItem)lCreditList[ii].Clone());
                    }
                }
                lCreditList.Clear();
                #endregion

                #region Levies
                // Levies have no total of their own. They share the sales subtotal printed after
                // this section.
                lSubItem = new ListViewItem("Levies");
                // A label tag, so the heading never drills down.
                lSubItem.Tag = new TagStruct() { GLCode = "Levies" };
                lSubItem.Font = mFontBold;
                // The Levies heading is always printed, even when there are no levy rows.
                lItemList.Add(lSubItem);

                // New list only. The subtotals keep running from sales, so levies add into the
                // same Sales total.
                lGLsPrinted = new List<string>();

                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int ii = 0; ii < mReportData.Transactions.Count; ii++)
                    {

                        if (!lGLsPrinted.Contains(mReportData.Transactions[ii].GLCode))
                        {
                            lGLsPrinted.Add(mReportData.Transactions[ii].GLCode);

                            for (int pp = 0; pp < mTaxPercentages.Count; pp++)
                            {
                                // Picks lines with a positive LevyID for this code and rate.
                                List<AccountingTransStruct> lTransList = getLevyTransactions(mReportData.Transactions[ii].GLCode, mTaxPercentages[pp]);

                                decimal lTaxTot, lTot, lTaxToT, lToT;
                                getBalances(lTransList, out lTaxTot, out lTot, out lTaxToT, out lToT);

                                // Unlike sales, a levy row needs a non-zero net amount. Example:
                                // +50 and -50 on one code give no row, although both lines moved.
                                if (lTaxTot != 0)
                                {
                                    // Adds into the subtotal shared with sales.
                                    subTotal_Credit += lTaxTot;
                                    subTotal_Debit += lTot;

                                    // Expandable in the same way as a sales row.
                                    lSubItem = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                    // Same tag shape as a sales row, so expand treats levies as
                                    // non-expense product lines.
                                    lSubItem.Tag = new TagStruct()
                                    {
                                        TaxPercentage = mTaxPercentages[pp]
                                        ,
                                        GLCode = mReportData.Transactions[ii].GLCode
                                        ,
                                        ExcludeOthers = true
                                        ,
                                        IsExpense = false //invoice is not expense, it is a product transaction.
                                    };
                                    lSubItem.Font = mFont;
                                    lSubItem.SubItems.Add(mReportData.Transactions[ii].GLCode);
                                    lSubItem.SubItems.Add(mReportData.Transactions[ii].GLDescription);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    // Excl. is amount minus tax. Example: 23 and 3 give 20.
                                    lSubItem.SubItems.Add((lTaxTot - lTot).ToString("0.00"));
                                    lSubItem.SubItems.Add((lTot).ToString("0.00"));
                                    lSubItem.SubItems.Add((lTaxTot).ToString("0.00"));
                                    lSubItem.SubItems.Add((mTaxPercentages[pp]).ToString("0.00"));
                                    // Negative and non-negative movements in DR and CR.
                                    lSubItem.SubItems.Add((lToT).ToString("0.00"));
                                    lSubItem.SubItems.Add((lTaxToT).ToString("0.00"));

                                    // Feeds the shared sales-and-levies DR and CR totals.
                                    sGrandTotal_Debit += lToT;
                                    sGrandTotal_Credit += lTaxToT;

                                    // Levy rows follow the Levies heading.
                                    lItemList.Add(lSubItem);
                                }
                            }
                        }
                    }
                }
                #endregion


                // Sales and levies share one subtotal. It is posted to the revenue totals once,
                // after both sections.
                creditTotal_Credit += subTotal_Credit;
                creditTotal_Debit += subTotal_Debit;

                if (lCreditList.Count > 1)
                {
                    for (int qq = 0; qq < lCreditList.Count; qq++)
                    {
                        lItemList.Add((ListViewItem)lCreditList[qq].Clone());
                    }
                }
                lCreditList.Clear();

                // The sales total row is printed only when something non-zero was listed.
                if ((subTotal_Credit != 0) || (sGrandTotal_Credit != 0) || (sGrandTotal_Debit != 0))
                {
                    // The caption is "Total", while the tag label tells it apart from other total
                    // rows.
                    lSubItem = new ListViewItem("Total");
                    lSubItem.Tag = new TagStruct() { GLCode = "Total Sales" };
                    lSubItem.Font = mFontBold;
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    // Excl., tax and incl. of the combined sales and levies.
                    lSubItem.SubItems.Add((subTotal_Credit - subTotal_Debit).ToString("0.00"));
                    lSubItem.SubItems.Add((subTotal_Debit).ToString("0.00"));
                    lSubItem.SubItems.Add((subTotal_Credit).ToString("0.00"));
                    lSubItem.SubItems.Add(string.Empty);
                    // The section's DR and CR movements, not netted.
                    lSubItem.SubItems.Add(sGrandTotal_Debit.ToString("0.00"));
                    lSubItem.SubItems.Add(sGrandTotal_Credit.ToString("0.00"));
                    // Added after the last levy row.
                    lItemList.Add(lSubItem);

                }

                // The sales movements are moved into the grand totals and the section counters are
                // reset, so expenses start from zero.
                grandTotal_Debit += sGrandTotal_Debit;
                // The DR and CR grand totals now include sales and levies.
                grandTotal_Credit += sGrandTotal_Credit;

                sGrandTotal_Debit = 0;
                sGrandTotal_Credit = 0;
                // Blank separator before the Expenses heading.
                lItemList.Add((ListViewItem)lBlankItem.Clone());

                // Bold Expenses heading.
                lSubItem = new ListViewItem("Expenses");
                // A label tag, so the heading never drills down.
                lSubItem.Tag = new TagStruct() { GLCode = "Expenses" };
                lSubItem.Font = mFontBold;
                lItemList.Add(lSubItem);

                // Each expense GL code is printed once, separately from its sales use.
                lGLsPrinted = new List<string>();
                // Expenses keep their own subtotal, which starts again from zero.
                subTotal_Credit = 0;
                subTotal_Debit = 0;

                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    // Visits codes in list order, as in sales.
                    for (int jj = 0; jj < mReportData.Transactions.Count; jj++)
                    {

                        if (!lGLsPrinted.Contains(mReportData.Transactions[jj].GLCode))
                        {
                            // Marks the code as handled for all rates.
                            lGLsPrinted.Add(mReportData.Transactions[jj].GLCode);

                            for (int pp = 0; pp < mTaxPercentages.Count; pp++)
                            {
                                // Credit notes of type 24 are left out here.
                                List<AccountingTransStruct> lTransList = getExpenseTransactions(mReportData.Transactions[jj].GLCode, mTaxPercentages[pp]);
                                decimal lCR, lDR;
                                // Here the first out goes into taxBalance and the second into
                                // balance, so "taxBalance" holds the amount and "balance" holds
                                // the tax for the expense row.
                                getBalances(lTransList, out taxBalance, out balance, out lCR, out lDR);

                                // Expense rows also appear when the amount nets to zero but there
                                // was movement on either side.
                                if ((taxBalance != 0) || (lCR != 0) || (lDR != 0))
                                {
                                    // The amount goes to credit and the tax to debit, as for
                                    // sales.
                                    subTotal_Credit += taxBalance;
                                    subTotal_Debit += balance;
                                    // Expandable expense row.
                                    lSubItem = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                    lSubItem.Font = mFont;
                                    // The expense flag and the rate let expand tell this row apart
                                    // from a sales row on the same code.
                                    lSubItem.Tag = new TagStruct()
                                    {
                                        GLCode = mReportData.Transactions[jj].GLCode
                                        ,
                                        ExcludeOthers = true
                                        ,
                                        IsExpense = (mReportData.Transactions[jj].ExpenseTypeID > 0) ? true : false
                                        ,
                                        TaxPercentage = mTaxPercentages[pp]
                                    };

                                    lSubItem.SubItems.Add(mReportData.Transactions[jj].GLCode);
                                    lSubItem.SubItems.Add(mReportData.Transactions[jj].GLDescription);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    lSubItem.SubItems.Add(string.Empty);
                                    // Excl., tax, incl. and rate in column order.
                                    lSubItem.SubItems.Add((taxBalance - balance).ToString("0.00"));
                                    lSubItem.SubItems.Add((balance).ToString("0.00"));
                                    lSubItem.SubItems.Add((taxBalance).ToString("0.00"));
                                    lSubItem.SubItems.Add((mTaxPercentages[pp]).ToString("0.00"));
                                    // Negative movements in DR, non-negative in CR.
                                    lSubItem.SubItems.Add((lDR).ToString("0.00"));
                                    lSubItem.SubItems.Add((lCR).ToString("0.00"));

                                    // Feeds the expense section's DR and CR.
                                    sGrandTotal_Debit += lDR;
                                    sGrandTotal_Credit += lCR;

                                    lItemList.Add(lSubItem);
                                }
                            }
                        }
                    }
                }
                // Outside HTML mode, credit notes (expense type 24) are collected separately and
                // listed under a "C/N" heading.
                if (mAccountingType != ReportAccountingType.ACC_EXPORT_HTML)
                {
                    // Credit note heading. It is added only when at least one credit row follows.
                    lSubItem = new ListViewItem("C/N");
                    // A label tag, so the heading never drills down.
                    lSubItem.Tag = new TagStruct() { GLCode = "Credit Notes" };
                    lSubItem.Font = mFontBold;
                    // The heading goes into the holding list first.
                    lCreditList.Add(lSubItem);
                    // C/N keeps its own list of printed codes.
                    lGLsPrinted = new List<string>();

                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                    {
                        // Walks all transactions for credit note codes.
                        for (int pp = 0; pp < mReportData.Transactions.Count; pp++)
                        {
                            // Same close-or-reversal filter as the summary queries.
                            if ((mReportData.Transactions[pp].ReconID == mReconID) || (mReportData.Transactions[pp].IsReversal))
                            {
                                // Only credit-note-typed lines start a C/N row.
                                if (mReportData.Transactions[pp].ExpenseTypeID == (int)ExpenseTypeConsts.CreditNoteSales) //credit notes
                                {
                                    // Each credit note code is printed once.
                                    if (!lGLsPrinted.Contains(mReportData.Transactions[pp].GLCode))
                                    {
                                        lGLsPrinted.Add(mReportData.Transactions[pp].GLCode);

                                        // One potential row per rate.
                                        for (int qq = 0; qq < mTaxPercentages.Count; qq++)
                                        {
                                            decimal lCR, lDR;
                                            // This overload's first out is the amount and its
                                            // second is the tax. It sums non-payment lines for the
                                            // code and rate that are expense-typed.
                                            getBalances(mReportData.Transactions[pp].GLCode, mTaxPercentages[qq], out balance, out taxBalance, true, true, out lCR, out lDR);

                                            if ((balance != 0) || (lCR != 0) || (lDR != 0))
                                            {
                                                // Credit notes add into the expense subtotal: amount
                                                // to credit and tax to debit.
                                                subTotal_Credit += balance;
                                                subTotal_Debit += taxBalance;

                                                // Expandable credit note row.
                                                lSubItem = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                                lSubItem.Font = mFont;
                                                // Carries only code and rate. IsExpense and
                                                // ExcludeOthers stay false.
                                                lSubItem.Tag = new TagStruct() { GLCode = mReportData.Transactions[pp].GLCode, TaxPercentage = mTaxPercentages[qq] };

                                                lSubItem.SubItems.Add(mReportData.Transactions[pp].GLCode);
                                                lSubItem.SubItems.Add(mReportData.Transactions[pp].GLDescription);

                                                lSubItem.SubItems.Add(string.Empty);
                                                lSubItem.SubItems.Add(string.Empty);
                                                lSubItem.SubItems.Add(string.Empty);
                                                lSubItem.SubItems.Add(string.Empty);
                                                // Excl. is amount minus tax, then tax and incl.
                                                lSubItem.SubItems.Add((balance - taxBalance).ToString("0.00"));
                                                lSubItem.SubItems.Add((taxBalance).ToString("0.00"));
                                                lSubItem.SubItems.Add((balance).ToString("0.00"));
                                                lSubItem.SubItems.Add((mTaxPercentages[qq]).ToString("0.00"));
                                                // DR and CR movements of the credit lines.
                                                lSubItem.SubItems.Add((lDR).ToString("0.00"));
                                                lSubItem.SubItems.Add((lCR).ToString("0.00"));

                                                // Added to the expense section's movements, so the
                                                // expense total includes credit notes.
                                                sGrandTotal_Debit += lDR;
                                                sGrandTotal_Credit += lCR;

                                                // Held until the count check shows at least one
                                                // credit row.
                                                lCreditList.Add(lSubItem);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    // The credit list starts with its heading row, so more than one entry means at
                    // least one credit line exists.
                    if (lCreditList.Count > 1)
                    {
                        for (int ll = 0; ll < lCreditList.Count; ll++)
                        {
                            // Clones go into the report, so the held items can be cleared.
                            lItemList.Add((ListViewItem)lCreditList[ll].Clone());
                        }
                    }
                    // Emptied so later sections start without credit rows.
                    lCreditList.Clear();
                }

                // The credit list was cleared just above on this path, so this block adds nothing
                // here.
                if (lCreditList.Count > 2)
                {
                    for (int jj = 0; jj < lCreditList.Count; jj++)
                    {
                        lItemList.Add((ListViewItem)lCreditList[jj].Clone());
                    }
                }
                lCreditList.Clear();

                // Adds expenses and credit notes into the revenue totals.
                creditTotal_Credit += subTotal_Credit;
                creditTotal_Debit += subTotal_Debit;

                // The expense section subtotal includes the credit notes added above, and so does
                // the grand total below.
                if ((subTotal_Credit != 0) || (sGrandTotal_Credit != 0) || (sGrandTotal_Debit != 0))
                {
                    // The expense total row, labelled "Total".
                    lSubItem = new ListViewItem("Total");
                    // The label tells the expense total apart from the others.
                    lSubItem.Tag = new TagStruct() { GLCode = "Total Expenses" };
                    lSubItem.Font = mFontBold;
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    lSubItem.SubItems.Add(string.Empty);
                    // Excl., tax and incl. of expenses and credit notes.
                    lSubItem.SubItems.Add((subTotal_Credit - subTotal_Debit).ToString("0.00"));
                    lSubItem.SubItems.Add((subTotal_Debit).ToString("0.00"));
                    lSubItem.SubItems.Add((subTotal_Credit).ToString("0.00"));
                    lSubItem.SubItems.Add(string.Empty);
                    // Expense and credit note DR and CR movements.
                    lSubItem.SubItems.Add(sGrandTotal_Debit.ToString("0.00"));
                    lSubItem.SubItems.Add(sGrandTotal_Credit.ToString("0.00"));
                    // Added after the last expense or credit row.
                    lItemList.Add(lSubItem);
                }

                // The DR and CR grand totals now include expenses.
                grandTotal_Credit += sGrandTotal_Credit;
                grandTotal_Debit += sGrandTotal_Debit;

                // Cleared before the payment sections start.
                sGrandTotal_Credit = 0;
                sGrandTotal_Debit = 0;

                // Blank separator before Total Revenue.
                lItemList.Add((ListViewItem)lBlankItem.Clone());

                //Total Revenue
                lSubItem = new ListViewItem("Total Revenue");
                // A label tag, so the row is inert on double-click.
                lSubItem.Tag = new TagStruct() { GLCode = "Total Revenue" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Revenue excl. is incl. minus tax. Example: sales 115 with 15 tax and no expenses
                // give 100, 15 and 115.
                lSubItem.SubItems.Add((creditTotal_Credit - creditTotal_Debit).ToString("0.00"));
                lSubItem.SubItems.Add((creditTotal_Debit).ToString("0.00"));
                lSubItem.SubItems.Add((creditTotal_Credit).ToString("0.00"));
                lSubItem.SubItems.Add(string.Empty);
                // Movements of sales and expenses so far.
                lSubItem.SubItems.Add(grandTotal_Debit.ToString("0.00"));
                lSubItem.SubItems.Add(grandTotal_Credit.ToString("0.00"));
                // Total Revenue is always printed, even when zero.
                lItemList.Add(lSubItem);

                // The grand total's incl. column is the revenue total plus the payments, not the
                // sum of all movements.
                decimal extractGrandTotal = 0;
                // Starts the grand total's incl. figure from the revenue total.
                extractGrandTotal += creditTotal_Credit;

                // Blank separator before Payments.
                lItemList.Add((ListViewItem)lBlankItem.Clone());
                //Payments
                decimal payment = 0;
                // The Payments heading goes straight into the report, so it appears even when both
                // payment sections are left out.
                lSubItem = new ListViewItem("Payments");
                // A label tag, so it never drills down.
                lSubItem.Tag = new TagStruct() { GLCode = "Payments" };
                lSubItem.Font = mFontBold;
                lItemList.Add(lSubItem);

                // DR and CR across deposits and other payments, for the Total Payments row.
                decimal paymentTotal_Credit = 0;
                decimal paymentTotal_Debit = 0;

                //Deposits
                lSubItem = new ListViewItem("Deposits");
                // Label tag for the deposits heading.
                lSubItem.Tag = new TagStruct() { GLCode = "Deposits Received" };
                lSubItem.Font = mFontBold;
                // The deposits heading goes into a holding list. That list is added to the report
                // only when it holds more than the heading and total rows.
                lPaymentList.Add(lSubItem);

                balance = 0;
                // Payment codes are tracked apart from earlier sections.
                lGLsPrinted = new List<string>();
                balance = 0;
                // The deposits subtotal collects net amounts only. The debit side is not used
                // here.
                subTotal_Credit = 0;
                subTotal_Debit = 0;

                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    // Walks transactions for payment GL codes.
                    for (int kk = 0; kk < mReportData.Transactions.Count; kk++)
                    {

                        // Each code is queried once.
                        if (!lGLsPrinted.Contains(mReportData.Transactions[kk].GLCode))
                        {

                            // Deposit rows are labelled with the venue's deposit account code when
                            // one is set, and otherwise with the close's debtor.
                            string lDebtor = mReportData.Balances.Debtor;
                            // Asked only once a deposit row is being built. A null result leaves
                            // mActiveVenue null, so the next code asks again.
                            if (mActiveVenue == null)
                            {
                                mActiveVenue = DBServer.GetActiveVenue();
                            }
                            if (mActiveVenue != null && !string.IsNullOrEmpty(mActiveVenue.PastelDepositCode))
                            {
                                lDebtor = mActiveVenue.PastelDepositCode;
                            }

                            // Marks the code before the query, so a code with no deposits is not
                            // queried again.
                            lGLsPrinted.Add(mReportData.Transactions[kk].GLCode);

                            // Deposits are payments effective after the close date. Only rate 0 is
                            // queried, so payments recorded at any other rate are left out of
                            // these rows.
                            List<AccountingTransStruct> lTransList = getPaymentTransactions(mReportData.Transactions[kk].GLCode, true, 0);

                            // The first out is the amount, and the rest are tax and the CR and DR
                            // splits.
                            decimal lTaxTot, lTot, lTaxToT, lToT;
                            getBalances(lTransList, out lTaxTot, out lTot, out lTaxToT, out lToT);

                            // A code with no deposit movement prints nothing.
                            if ((lTaxTot != 0) || (lTaxToT != 0) || (lToT != 0))
                            {
                                // In HTML mode the sign of the subtotal for flipped sources is
                                // turned around, using the flag of the first transaction seen for
                                // the code. The DR and CR columns are not changed.
                                if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                {
                                    if (mReportData.Transactions[kk].AdjustNegativeAmount == true)
                                    {
                                        lTaxTot *= -1;
                                    }
                                }
                                // Net deposits for the code, already sign-adjusted in HTML mode.
                                subTotal_Credit += lTaxTot;

                                // Expandable deposit row, captioned with the deposit code or the
                                // debtor.
                                lSubItem = new ListViewItem("+ " + lDebtor);
                                lSubItem.Font = mFont;
                                // IsDeposit plus IsPayment make expand list only deposit payments
                                // on this code. The rate stays 0.
                                lSubItem.Tag = new TagStruct()
                                {
                                    GLCode = mReportData.Transactions[kk].GLCode
                                    ,
                                    IsDeposit = true
                                    ,
                                    IsPayment = true
                                };
                                // Only code, description and the DR and CR movements are filled.
                                // The eight cells between them stay empty, including the rate.
                                lSubItem.SubItems.Add(mReportData.Transactions[kk].GLCode);
                                lSubItem.SubItems.Add(mReportData.Transactions[kk].GLDescription);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add((lToT).ToString("0.00"));
                                lSubItem.SubItems.Add((lTaxToT).ToString("0.00"));

                                // Feeds the deposits DR and CR totals.
                                sGrandTotal_Debit += lToT;
                                sGrandTotal_Credit += lTaxToT;

                                // Held until the deposits section is known to have rows.
                                lPaymentList.Add(lSubItem);

                            }
                        }


                    }
                }


                // The deposits total is always built, but only shown with the section.
                lSubItem = new ListViewItem("Total");
                // Label tag for the deposits total.
                lSubItem.Tag = new TagStruct() { GLCode = "Total Deposits" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Deposit DR and CR movements.
                lSubItem.SubItems.Add(sGrandTotal_Debit.ToString("0.00"));
                lSubItem.SubItems.Add(sGrandTotal_Credit.ToString("0.00"));
                // Follows the deposit rows in the holding list.
                lPaymentList.Add(lSubItem);

                // Deposit movements count toward the grand DR and CR even when the section is not
                // shown.
                grandTotal_Debit += sGrandTotal_Debit;
                grandTotal_Credit += sGrandTotal_Credit;

                // Also feeds the Total Payments row.
                paymentTotal_Debit += sGrandTotal_Debit;
                paymentTotal_Credit += sGrandTotal_Credit;

                // Cleared before the other payments.
                sGrandTotal_Debit = 0;
                sGrandTotal_Credit = 0;

                // Net deposits go into the grand total's incl. figure.
                payment += subTotal_Credit;

                // More than two entries means at least one deposit row besides the heading and
                // total rows.
                if (lPaymentList.Count > 2)
                {
                    for (int jj = 0; jj < lPaymentList.Count; jj++)
                    {
                        // Cloned into the report, so the holding list can be cleared.
                        lItemList.Add((ListViewItem)lPaymentList[jj].Clone());
                    }
                }
                // Emptied for the other-payments section.
                lPaymentList.Clear();

                //Other Payments
                lSubItem = new ListViewItem("Other Payments");
                // Label tag for the other-payments heading.
                lSubItem.Tag = new TagStruct() { GLCode = "Other Payments Received" };
                lSubItem.Font = mFontBold;
                lPaymentList.Add(lSubItem);

                // Codes are tracked again, so a code with both deposits and other payments gets a
                // row in each section.
                lGLsPrinted = new List<string>();
                // New subtotal for other payments.
                subTotal_Credit = 0;
                subTotal_Debit = 0;
                balance = 0;
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    // Walks transactions for payment codes again.
                    for (int kk = 0; kk < mReportData.Transactions.Count; kk++)
                    {

                        if (!lGLsPrinted.Contains(mReportData.Transactions[kk].GLCode))
                        {
                            // Marks the code before the query.
                            lGLsPrinted.Add(mReportData.Transactions[kk].GLCode);


                            // Other payments are payments effective on or before the close date.
                            List<AccountingTransStruct> lTransList = getPaymentTransactions(mReportData.Transactions[kk].GLCode, false, 0);

                            // Amount, tax and the CR and DR splits.
                            decimal lTaxTot, lTot, lTaxToT, lToT;
                            getBalances(lTransList, out lTaxTot, out lTot, out lTaxToT, out lToT);

                            // A code with no other-payment movement prints nothing.
                            if ((lTaxTot != 0) || (lTaxToT != 0) || (lToT != 0))
                            {
                                // The same HTML sign flip as for deposits.
                                if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                {
                                    if (mReportData.Transactions[kk].AdjustNegativeAmount == true)
                                    {
                                        lTaxTot *= -1;
                                    }
                                }
                                // Net other payments for the code.
                                subTotal_Credit += lTaxTot;

                                // Other payments always use the close's debtor as caption, never
                                // the venue deposit code.
                                lSubItem = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                lSubItem.Font = mFont;
                                // IsDeposit false keeps deposit lines out when this row is
                                // expanded.
                                lSubItem.Tag = new TagStruct()
                                {
                                    GLCode = mReportData.Transactions[kk].GLCode
                                    ,
                                    IsDeposit = false
                                    ,
                                    IsPayment = true
                                };
                                // The same sparse layout as deposit rows: code, description, then
                                // DR and CR.
                                lSubItem.SubItems.Add(mReportData.Transactions[kk].GLCode);
                                lSubItem.SubItems.Add(mReportData.Transactions[kk].GLDescription);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add(string.Empty);
                                lSubItem.SubItems.Add((lToT).ToString("0.00"));
                                lSubItem.SubItems.Add((lTaxToT).ToString("0.00"));

                                // Feeds the other-payment DR and CR.
                                sGrandTotal_Debit += lToT;
                                sGrandTotal_Credit += lTaxToT;

                                // Held until the section is known to have rows.
                                lPaymentList.Add(lSubItem);


                            }
                        }
                    }

                }

                // Always built, shown only with the section.
                lSubItem = new ListViewItem("Total");
                // Label tag for the other-payments total.
                lSubItem.Tag = new TagStruct() { GLCode = "Total Other Payments" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Other-payment DR and CR movements.
                lSubItem.SubItems.Add(sGrandTotal_Debit.ToString("0.00"));
                lSubItem.SubItems.Add(sGrandTotal_Credit.ToString("0.00"));
                lPaymentList.Add(lSubItem);

                // Counted in the grand totals whether shown or not.
                grandTotal_Debit += sGrandTotal_Debit;
                grandTotal_Credit += sGrandTotal_Credit;

                // Completes the Total Payments figures.
                paymentTotal_Debit += sGrandTotal_Debit;
                paymentTotal_Credit += sGrandTotal_Credit;

                // Cleared before the payments total.
                sGrandTotal_Debit = 0;
                sGrandTotal_Credit = 0;

                // Net other payments go into the grand total's incl. figure.
                payment += subTotal_Credit;

                // More than heading and total means at least one other-payment row.
                if (lPaymentList.Count > 2)
                {
                    // A blank row is added only when credit rows are still pending, and at this
                    // point that list has already been cleared.
                    if (lCreditList.Count > 1)
                    {
                        lItemList.Add((ListViewItem)lBlankItem.Clone());
                    }
                    // Cloned into the report after the Payments heading.
                    for (int rr = 0; rr < lPaymentList.Count; rr++)
                    {
                        lItemList.Add((ListViewItem)lPaymentList[rr].Clone());
                    }
                }
                // Emptied after use.
                lPaymentList.Clear();

                // Always printed, even when both payment sections were left out.
                lSubItem = new ListViewItem("Total Payments");
                // Label tag for the combined payments total.
                lSubItem.Tag = new TagStruct() { GLCode = "Total Payments" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // DR and CR across both payment sections.
                lSubItem.SubItems.Add(paymentTotal_Debit.ToString("0.00"));
                lSubItem.SubItems.Add(paymentTotal_Credit.ToString("0.00"));

                // Follows the last shown payment section.
                lItemList.Add(lSubItem);

                // The grand total incl. figure is now revenue plus net payments. Example: revenue
                // 115 and payments 115 give 230.
                extractGrandTotal += payment;

                if (lCreditList.Count > 2)
                {
                    for (int rr = 0; rr < lCreditList.Count; rr++)
                    {
                        lItemList.Add((ListViewItem)lCreditList[rr].Clone());
                    }
                }
                lCreditList.Clear();


                // Blank separator before Totals.
                lItemList.Add((ListViewItem)lBlankItem.Clone());

                //Sales Totals
                lSubItem = new ListViewItem("Totals");
                // The Totals row repeats the revenue figures with all section movements so far.
                lSubItem.Tag = new TagStruct() { GLCode = "Totals" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add((creditTotal_Credit - creditTotal_Debit).ToString("0.00"));
                lSubItem.SubItems.Add((creditTotal_Debit).ToString("0.00"));
                lSubItem.SubItems.Add((creditTotal_Credit).ToString("0.00"));
                lSubItem.SubItems.Add(string.Empty);
                // Grand DR and CR of sales, expenses and payments.
                lSubItem.SubItems.Add(grandTotal_Debit.ToString("0.00"));
                lSubItem.SubItems.Add(grandTotal_Credit.ToString("0.00"));
                // Follows the payments total.
                lItemList.Add(lSubItem);

                // Blank separator before the ledger movements.
                lItemList.Add((ListViewItem)lBlankItem.Clone());

                // From here the section counters hold only the three ledger movements.
                sGrandTotal_Debit = 0;
                sGrandTotal_Credit = 0;

                //Ledger Movement
                lSubItem = new ListViewItem("Ledger Movement");
                // A label tag, so the heading never drills down.
                lSubItem.Tag = new TagStruct() { GLCode = "Ledger Movement" };
                lSubItem.Font = mFontBold;
                lItemList.Add(lSubItem);

                // Reset before the deposit ledger sum.
                balance = 0;
                taxBalance = 0;

                //Deposit Ledger
                for (int pp = 0; pp < mReportData.Transactions.Count; pp++)
                {
                    // Only transactions with a positive close ID, or with close ID -2, are
                    // considered.
                    if ((mReportData.Transactions[pp].ReconID > 0) || (mReportData.Transactions[pp].ReconID == -2))
                    {
                        // Only payment transactions move the deposit ledger.
                        if (mReportData.Transactions[pp].PaymentTypeID > 0)
                        {
                            // An applied deposit counts with its sign reversed unless it is a
                            // reversal. Example: 300 adds -300, and a reversal of 300 adds 300.
                            if (DepositLedger.TransIsDepositApplied(mReportData.Transactions[pp], mReconID, mReportData.Balances.CloseDate, mReportData.Balances.PrevCloseDate))
                            {
                                // The amount and the tax are reversed together.
                                balance += (mReportData.Transactions[pp].IsReversal == true ? 1 : -1) * mReportData.Transactions[pp].Amount;
                                taxBalance += (mReportData.Transactions[pp].IsReversal == true ? 1 : -1) * mReportData.Transactions[pp].TaxAmount;

                            }
                            else if (DepositLedger.TransIsDepositReceived(mReportData.Transactions[pp], mReconID, mReportData.Balances.CloseDate, mReportData.Balances.PrevCloseDate))
                            {
                                // A received deposit adds as it is. The else keeps one transaction
                                // from counting both ways.
                                balance += mReportData.Transactions[pp].Amount;
                                taxBalance += mReportData.Transactions[pp].TaxAmount;
                            }
                        }
                    }
                }

                // Bold row for the deposit ledger movement.
                lSubItem = new ListViewItem("Deposit Ledger");

                // Label tag, inert on double-click.
                lSubItem.Tag = new TagStruct() { GLCode = "Deposit Ledger" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Excl., tax and incl. show the raw sums before the sign change below.
                lSubItem.SubItems.Add((balance - taxBalance).ToString("0.00"));//DEBIT
                lSubItem.SubItems.Add((taxBalance).ToString("0.00"));
                lSubItem.SubItems.Add((balance).ToString("0.00"));//CREDIT
                lSubItem.SubItems.Add(string.Empty);
                // A zero or negative balance is shown as a positive credit. A positive balance is
                // negated into the debit column. Example: -200 shows 200 in CR, and 150 shows -150
                // in DR. Zero shows 0.00 in CR.
                if (balance <= 0)
                {
                    // The extra empty cell moves the value past DR into CR.
                    lSubItem.SubItems.Add(string.Empty);
                    balance *= -1;
                    // Credit movements feed the ledger total.
                    sGrandTotal_Credit += balance;
                }
                else
                {
                    balance = balance * -1;
                    // Debit movements feed the ledger total.
                    sGrandTotal_Debit += balance;
                }
                // The adjusted balance lands in DR or CR depending on the cell added above.
                lSubItem.SubItems.Add((balance).ToString("0.00"));
                // Added under the Ledger Movement heading.
                lItemList.Add(lSubItem);

                // Reset for the guest ledger sum.
                balance = 0;
                taxBalance = 0;
                // Guest ledger movement, for transactions that are not debtor transactions of this
                // close (or that come from the deposits ledger as debtor items). Transfers to
                // debtors are subtracted. In-house sales and expenses, applied deposits, payments
                // and refunds are added. The continue statements keep each transaction from being
                // counted twice.
                for (int rr = 0; rr < mReportData.Transactions.Count; rr++)
                {
                    // Debtor transactions in the sense of this call are left out of the guest
                    // ledger.
                    if (!DebtorsLedger.TransIsDebtor(mReportData.Transactions[rr], true, mReconID))
                    {
                        // A transaction passes when it is not from the deposits ledger, or when
                        // TransIsDebtor with false accepts it.
                        if (!DebtorsLedger.IsFromDepositsLedger(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate) || DebtorsLedger.TransIsDebtor(mReportData.Transactions[rr], false, mReconID))
                        {
                            // Transfers to debtors reduce the guest ledger. Example: a 200
                            // transfer adds -200.
                            if (GuestLedger.TransTransfToDebtorsAR(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate))
                            {
                                balance += -1 * mReportData.Transactions[rr].Amount;
                                taxBalance += -1 * mReportData.Transactions[rr].TaxAmount;
                            }
                            else
                            {
                                // Sales made in house add to the guest ledger. The continue stops
                                // the later checks from counting them again.
                                if (GuestLedger.TransIsSales(mReportData.Transactions[rr]))
                                {
                                    if (GuestLedger.TransIsInHouse(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate))
                                    {
                                        balance += mReportData.Transactions[rr].Amount;
                                        taxBalance += mReportData.Transactions[rr].TaxAmount;
                                        continue;
                                    }
                                }
                                // Expenses that are not refunds add only when in house. Refund
                                // expenses fall through to the refund check below.
                                if (GuestLedger.IsExpenses(mReportData.Transactions[rr]))
                                {
                                    if (!GuestLedger.TransIsRefund(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate))
                                    {
                                        if (GuestLedger.TransIsInHouse(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate))
                                        {
                                            balance += mReportData.Transactions[rr].Amount;
                                            taxBalance += mReportData.Transactions[rr].TaxAmount;
                                            continue;
                                        }
                                    }
                                }
                                // An applied deposit is counted here only when it is not a
                                // reversal, not from the deposits ledger and not a transfer to
                                // debtors, since those are handled elsewhere.
                                if (DepositLedger.TransIsDepositApplied(mReportData.Transactions[rr], mReconID, mReportData.Balances.CloseDate, mReportData.Balances.PrevCloseDate) && !DebtorsLedger.IsFromDepositsLedger(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate) && !GuestLedger.TransTransfToDebtorsAR(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate) && !mReportData.Transactions[rr].IsReversal)
                                {
                                    // Added once, and the continue skips the payment and refund
                                    // checks.
                                    balance += mReportData.Transactions[rr].Amount;
                                    taxBalance += mReportData.Transactions[rr].TaxAmount;
                                    continue;
                                }
                                // Payments accepted by CheckPayment with false add to the guest
                                // ledger.
                                if (GuestLedger.CheckPayment(mReportData.Transactions[rr], false, mReconID, mReportData.Balances.CloseDate, mReportData.Balances.PrevCloseDate))
                                {
                                    balance += mReportData.Transactions[rr].Amount;
                                    taxBalance += mReportData.Transactions[rr].TaxAmount;
                                }
                                else if (GuestLedger.TransIsRefund(mReportData.Transactions[rr], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate))
                                {
                                    balance += mReportData.Transactions[rr].Amount;
                                    taxBalance += mReportData.Transactions[rr].TaxAmount;
                                }
                            }
                        }
                    }
                }

                // Bold row for the guest ledger movement.
                lSubItem = new ListViewItem("Guest Ledger");

                // Label tag, inert on double-click.
                lSubItem.Tag = new TagStruct() { GLCode = "Guest Ledger" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Raw excl., tax and incl. before the sign change.
                lSubItem.SubItems.Add((balance - taxBalance).ToString("0.00"));//DEBIT
                lSubItem.SubItems.Add((taxBalance).ToString("0.00"));
                lSubItem.SubItems.Add((balance).ToString("0.00"));//CREDIT
                lSubItem.SubItems.Add(string.Empty);
                // The same DR and CR placement as the deposit ledger: zero or negative goes to CR
                // as a positive value, positive goes to DR negated.
                if (balance <= 0)
                {
                    lSubItem.SubItems.Add(string.Empty);
                    balance *= -1;
                    // Credit side of the guest ledger.
                    sGrandTotal_Credit += balance;
                }
                else
                {
                    balance = balance * -1;
                    // Debit side of the guest ledger.
                    sGrandTotal_Debit += balance;
                }
                // DR or CR, chosen by the cell added above.
                lSubItem.SubItems.Add((balance).ToString("0.00"));
                // Follows the deposit ledger row.
                lItemList.Add(lSubItem);

                //Main Bank Account

                balance = 0;
                // Reset for the AR ledger sum.
                taxBalance = 0;
                // AR ledger movement, for debtor transactions of this and earlier closes. Debtor
                // items that are not deposit receipts and items from the deposits ledger are
                // added. Reversed payments are added only when they are debtor items and not
                // applied deposits.
                for (int kk = 0; kk < mReportData.Transactions.Count; kk++)
                {
                    // Transactions of this close and earlier ones.
                    if (mReportData.Transactions[kk].ReconID <= mReconID)
                    {
                        // Debtor items in the sense of TransIsDebtor with false are always added.
                        if (DebtorsLedger.TransIsDebtor(mReportData.Transactions[kk], false, mReconID))
                        {
                            balance += mReportData.Transactions[kk].Amount;
                            taxBalance += mReportData.Transactions[kk].TaxAmount;
                        }
                        else
                        {
                            // Debtor items in the other sense add unless they are received
                            // deposits. The continue skips the checks below.
                            if (DebtorsLedger.TransIsDebtor(mReportData.Transactions[kk], true, mReconID))
                            {
                                if (!DepositLedger.TransIsDepositReceived(mReportData.Transactions[kk], mReconID, mReportData.Balances.CloseDate, mReportData.Balances.PrevCloseDate))
                                {
                                    balance += mReportData.Transactions[kk].Amount;
                                    taxBalance += mReportData.Transactions[kk].TaxAmount;
                                    continue;
                                }
                            }
                            // Items from the deposits ledger add to AR.
                            if (DebtorsLedger.IsFromDepositsLedger(mReportData.Transactions[kk], mReconID, mReportData.Balances.PrevCloseDate, mReportData.Balances.CloseDate))
                            {
                                balance += mReportData.Transactions[kk].Amount;
                                taxBalance += mReportData.Transactions[kk].TaxAmount;
                            }
                            else if (mReportData.Transactions[kk].PaymentTypeID > 0)
                            {
                                // Only reversed payments are considered here.
                                if (mReportData.Transactions[kk].IsReversal)
                                {
                                    if (!DepositLedger.TransIsDepositApplied(mReportData.Transactions[kk], mReconID, mReportData.Balances.CloseDate, mReportData.Balances.PrevCloseDate) && DebtorsLedger.TransIsDebtor(mReportData.Transactions[kk], false, mReconID))
                                    {
                                        balance += mReportData.Transactions[kk].Amount;
                                        taxBalance += mReportData.Transactions[kk].TaxAmount;
                                    }
                                }
                            }
                        }
                    }
                }

                // Bold row for the AR ledger movement.
                lSubItem = new ListViewItem("AR Ledger");

                // Label tag, inert on double-click.
                lSubItem.Tag = new TagStruct() { GLCode = "AR Ledger" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Raw excl., tax and incl. before the sign change.
                lSubItem.SubItems.Add((balance - taxBalance).ToString("0.00"));//DEBIT
                lSubItem.SubItems.Add((taxBalance).ToString("0.00"));
                lSubItem.SubItems.Add((balance).ToString("0.00"));//CREDIT
                lSubItem.SubItems.Add(string.Empty);
                // The same DR and CR placement as the other ledger rows.
                if (balance <= 0)
                {
                    lSubItem.SubItems.Add(string.Empty);
                    balance *= -1;
                    // Credit side of the AR ledger.
                    sGrandTotal_Credit += balance;
                }
                else
                {
                    balance = balance * -1;
                    // Debit side of the AR ledger.
                    sGrandTotal_Debit += balance;
                }
                // DR or CR, chosen by the cell added above.
                lSubItem.SubItems.Add((balance).ToString("0.00"));
                // Follows the guest ledger row.
                lItemList.Add(lSubItem);

                //Total

                lSubItem = new ListViewItem("Total");
                // Sums only the three ledger movements, not the earlier sections.
                lSubItem.Tag = new TagStruct() { GLCode = "Total" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Ledger DR and CR totals.
                lSubItem.SubItems.Add(sGrandTotal_Debit.ToString("0.00"));
                lSubItem.SubItems.Add(sGrandTotal_Credit.ToString("0.00"));
                lItemList.Add(lSubItem);

                // Blank separator before the grand total.
                lItemList.Add((ListViewItem)lBlankItem.Clone());

                lSubItem = new ListViewItem("Grand Total");
                // Label tag, inert on double-click.
                lSubItem.Tag = new TagStruct() { GLCode = "Grand Total" };
                lSubItem.Font = mFontBold;
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                lSubItem.SubItems.Add(string.Empty);
                // Placed in the incl. column: revenue plus net payments.
                lSubItem.SubItems.Add(extractGrandTotal.ToString("0.00"));
                lSubItem.SubItems.Add(string.Empty);
                // The grand totals add the ledger movements to the section movements. The return
                // value below compares these same two sums.
                lSubItem.SubItems.Add((sGrandTotal_Debit + grandTotal_Debit).ToString("0.00"));
                lSubItem.SubItems.Add((sGrandTotal_Credit + grandTotal_Credit).ToString("0.00"));
                lItemList.Add(lSubItem);

                // Replaces every row on screen with the new report, which also drops any expanded
                // detail.
                updateListView(lItemList.ToArray());
                // True once any row exists. The report always has headings, so this is true after
                // a successful build.
                DoDisplay = (TrialBalanceListView.Items.Count > 0);
                // The report balances when debits equal minus credits. Example: DR -500 and CR 500
                // return true.
                return ((sGrandTotal_Debit + grandTotal_Debit) == (-1 * (sGrandTotal_Credit + grandTotal_Credit)));
            }
            catch (Exception exc)
            {
                // Logged only. The caller sees false, which the multi-close constructor treats
                // like an imbalance.
                DBServer.WriteLog(exc);
            }

            // This is reached only after an exception. DoDisplay reflects whatever rows were
            // already on screen.
            DoDisplay = (TrialBalanceListView.Items.Count > 0);
            // Failure result, the same value as an unbalanced report.
            return false;
        }



        /// <summary>
        /// Repeatedly expands, or collapses, the first row that still shows "+" (or "-") until none
        /// is left. mItems is rebuilt after each change. Every pass restarts the scan, because row
        /// positions shift once detail rows are inserted.
        /// </summary>
        private void expandALL(bool pExpand)
        {
            // Set back to false whenever a matching row is found, so the loop runs until a full
            // scan finds none.
            bool stopLooking = false;

            // Each pass changes one row. Five "+" rows need five passes plus a final scan.
            while (!stopLooking)
            {
                stopLooking = true; //set to false if we find somthing that needs expanding

                // Scans from the top each pass.
                for (int jj = 0; jj < mItems.Length; jj++)
                {
                    //find item that needs expanding/collapsing.
                    if ((pExpand && mItems[jj].SubItems[0].Text.StartsWith("+")) ||
                        (!pExpand && mItems[jj].SubItems[0].Text.StartsWith("-")))
                    {
                        // A change is about to happen, so another pass is needed.
                        stopLooking = false;

                        // Filled by printReport with the rebuilt rows.
                        List<ListViewItem> lItems = null;
                        // A matching row is always handled by printReport, which turns its "+"
                        // into "-" (or the reverse). That is what lets the while loop end.
                        printReport(mItems[jj], out lItems);

                        // mItems becomes the rebuilt list. The list view is not touched until the
                        // caller updates it.
                        mItems = new ListViewItem[lItems.Count];

                        // Copies the rebuilt rows so that the next pass and the caller can read
                        // them.
                        lItems.CopyTo(mItems);
                        // Clears the temporary list only. mItems keeps its copies of the rows.
                        lItems.Clear();

                        // Stopping after one change keeps jj from pointing into an array that has
                        // just been replaced.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list for one expand or collapse of pItem and returns it in pItems; the list
        /// view itself is not touched here. mItems must hold the rows currently on screen. Other
        /// rows are copied through unchanged, so the parent's detail rows are the only ones added
        /// or dropped. An item whose Tag is not a TagStruct raises an exception in the cast. That
        /// exception is logged, and pItems keeps whatever was built before it.
        /// </summary>
        private void printReport(ListViewItem pItem, out List<ListViewItem> pItems)
        {
            /*Assumptions 
             * All GL codes are unique per different product. 
             * GL codes can be repeated per product, but must then be distiguished by different tax percentages. 
             * So you can not have Sales GL_0001 appear on 3 Products, All having different taxes. 
             * Because we determine wheher or not the activities products are included, by GLCode and TaxPercentage.
             * As a result of these assumptions, we can skip recoss if amounts are 0 (auto suppress 0 amount lines) 
             * 
             * */
            pItems = new List<ListViewItem>();

            // A failure below leaves pItems holding only the rows already copied, which the caller
            // then shows.
            try
            {
                // Every row this form creates carries a TagStruct, so the cast holds for its own
                // rows. A null Tag would throw here, and the catch below would swallow it.
                TagStruct pTag = (TagStruct)pItem.Tag;
                // Scratch tag, reused for every detail row built.
                TagStruct ithTag = new TagStruct();

                //Keep track of printed Invoices
                List<int> lInvoices = new List<int>();


                // Stays 0 for rows without a readable rate, which matches payment rows printed
                // with no rate.
                double lTaxPerc = 0;

                #region Grab Tax Percentages
                //selected line might have a tax percentage, other lines on the initial list view won't be. 
                try
                {
                    // Only detail and summary rows have an entry at the tax % column. Header and
                    // total rows are shorter, or hold an empty string there, so lTaxPerc stays 0
                    // for them.
                    if (pItem.SubItems.Count > mTaxPercIndex &&
                        pItem.SubItems[mTaxPercIndex] != null &&
                        !string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text)
                        )
                    {
                        // The text was written with "0.00", so it reads back as the same double
                        // for the rate list. Example: 15 becomes "15.00", which reads back as 15.
                        lTaxPerc = Convert.ToDouble(pItem.SubItems[mTaxPercIndex].Text);
                    }
                }
                catch { }
                #endregion


                // The cloned parent with its swapped caption.
                ListViewItem li = null;
                // Rows are rebuilt in on-screen order, and a parent's detail rows are inserted
                // right after it.
                foreach (ListViewItem item in mItems)
                {
                    // Rows built by this form always carry a tag.
                    if (item.Tag != null)
                    {
                        // Unboxes the row's tag for comparison.
                        TagStruct ithItemTag = (TagStruct)item.Tag;

                        // Summary rows are keyed by GL code plus tax rate. The same code at two
                        // rates gives two separate rows, and only the one matching both is
                        // expanded.
                        if (ithItemTag.GLCode == pTag.GLCode && pTag.TaxPercentage == ithItemTag.TaxPercentage)
                        {
                            //example Internal Storage (DE) is a GL with two lines. One is a payment, other its not. Only payments will be expanded. 
                            if (!pTag.IsPayment || (ithItemTag.IsPayment && ithItemTag.IsDeposit == pTag.IsDeposit))
                            {
                                // The Suppliers GL code can own several summary rows, such as cost
                                // of sales, delivery fee and discount. The row caption is
                                // therefore also compared, so only the clicked one opens.
                                if (ithItemTag.GLCode != mSuppliersGLCode || item.SubItems[0].Text == pItem.SubItems[0].Text)
                                {
                                    //were trying to isolate non-invoice transactions
                                    if (mAccountingType != ReportAccountingType.ACC_EXPORT_HTML || (((pTag.ExcludeOthers && ithItemTag.ExcludeOthers) || (!pTag.ExcludeOthers && !ithItemTag.ExcludeOthers))))
                                    {
                                        // Keeps sales and expense rows on the same code and rate
                                        // apart.
                                        if (pTag.IsExpense == ithItemTag.IsExpense)
                                        {
                                            // A leading "+" marks a collapsed summary row. It is
                                            // swapped to "-" below so the next double-click
                                            // collapses it again.
                                            if (item.SubItems[0].Text.StartsWith("+") && item.SubItems[1].Text == pItem.SubItems[1].Text)
                                            {
                                                // The clone lets the caption change without touching
                                                // the row still on screen. It keeps the same tag
                                                // object.
                                                li = (ListViewItem)item.Clone();
                                                // Example: "+ Debtor" becomes "- Debtor".
                                                li.SubItems[0].Text = li.SubItems[0].Text.Replace("+", "-");
                                                // The expanded parent goes first, and its detail
                                                // rows follow.
                                                pItems.Add(li);


                                                #region Sales, Expenses, GL Summary

                                                // Non-supplier codes list transactions, while the
                                                // supplier code lists per-supplier totals below.
                                                if (pTag.GLCode != mSuppliersGLCode)
                                                {

                                                    // With no transactions, only the parent is re-added.
                                                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                                                    {
                                                        // Walks all transactions for lines on the parent's
                                                        // code.
                                                        for (int qq = 0; qq < mReportData.Transactions.Count; qq++)
                                                        {
                                                            // The transactions for this close are included, plus
                                                            // reversals from any close. This is the same filter
                                                            // the summary totals use, so the detail lines add up
                                                            // to the summary row.
                                                            if ((mReportData.Transactions[qq].ReconID == mReconID) || (mReportData.Transactions[qq].IsReversal))
                                                            {
                                                                // Only lines on the parent's GL code are considered.
                                                                if (mReportData.Transactions[qq].GLCode == pTag.GLCode)
                                                                {
                                                                    // In HTML mode, transactions that belong to an
                                                                    // invoice are shown once per invoice rather than
                                                                    // once per line. lInvoices records which invoices
                                                                    // are already printed.
                                                                    if (mReportData.Transactions[qq].InvoiceID > 0 &&
                                                                        mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                                                    {
                                                                        // mInvoices is filled only in HTML mode, so this is
                                                                        // empty otherwise.
                                                                        if (mInvoices != null && mInvoices.Count > 0 && mInvoices.Contains(mReportData.Transactions[qq].InvoiceID))
                                                                        {
                                                                            // Payment parents keep only the lines on their side
                                                                            // of the deposit split.
                                                                            if (pTag.IsPayment)
                                                                            {
                                                                                // Deposit and non-deposit payments are split on the
                                                                                // effective date against the close date. A date
                                                                                // after the close means a deposit; a date on or
                                                                                // before it means an ordinary payment. This matches
                                                                                // getPaymentTransactions.
                                                                                if (pTag.IsDeposit && mReportData.Balances.CloseDate < mReportData.Transactions[qq].EffectiveDate.Date)
                                                                                {
                                                                                    // its a deposit
                                                                                }
                                                                                else if (pTag.IsDeposit == false && mReportData.Balances.CloseDate >= mReportData.Transactions[qq].EffectiveDate.Date)
                                                                                {
                                                                                    // Its not a deposit
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Skips lines on the other side of the close date.
                                                                                    continue;
                                                                                }
                                                                            }

                                                                            // The first line seen for an invoice produces its
                                                                            // row, and later lines are skipped.
                                                                            if (!lInvoices.Contains(mReportData.Transactions[qq].InvoiceID))
                                                                            {
                                                                                // Recorded before the total, so an invoice that nets
                                                                                // to zero is still not revisited.
                                                                                lInvoices.Add(mReportData.Transactions[qq].InvoiceID);


                                                                                // Receives the invoice's inclusive amount on the
                                                                                // code and rate.
                                                                                decimal CrAmount;
                                                                                // Receives the tax on those lines, so the row shows
                                                                                // excl. as the difference.
                                                                                decimal DrAmount;
                                                                                // Sums every line of this invoice for the GL code
                                                                                // and rate, so one invoice with three lines on the
                                                                                // same code shows as a single detail row.
                                                                                getBalances(mReportData.Transactions[qq].GLCode, mReportData.Transactions[qq].InvoiceID, pTag.IsPayment, pTag.IsDeposit, lTaxPerc, out CrAmount, out DrAmount, pTag.IsExpense, pTag.ExcludeOthers);
                                                                                // An invoice whose lines net to zero is left out, in
                                                                                // keeping with the zero-suppression rule above.
                                                                                if (CrAmount != 0)
                                                                                {
                                                                                    if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                                                                    {
                                                                                        // Amounts imported with AdjustNegativeAmount
                                                                                        // (deposits, expense payments and credit notes) are
                                                                                        // sign-flipped for display in HTML mode, so they
                                                                                        // read as the opposite side to sales.
                                                                                        if (mReportData.Transactions[qq].AdjustNegativeAmount == true)
                                                                                        {
                                                                                            CrAmount *= -1;
                                                                                            DrAmount *= -1;
                                                                                        }
                                                                                    }

                                                                                    #region Newborn
                                                                                    // No "+" or "-" in front, so invoice rows never
                                                                                    // expand. Example: "  1042 - " followed by the
                                                                                    // invoice date in short date form.
                                                                                    ListViewItem lithii = new ListViewItem("  " + mReportData.Transactions[qq].InvoiceID.ToString() + " - " + mReportData.Transactions[qq].InvoiceDate.ToShortDateString());
                                                                                    // The InvoiceID makes double-click open the invoice,
                                                                                    // and the parent's rate is carried on.
                                                                                    ithTag = new TagStruct()
                                                                                    {
                                                                                        GLCode = pTag.GLCode
                                                                                        ,
                                                                                        InvoiceID = mReportData.Transactions[qq].InvoiceID
                                                                                        ,
                                                                                        IsPayment = mReportData.Transactions[qq].PaymentTypeID > 0 ? true : false
                                                                                        ,
                                                                                        IsDeposit = mReportData.Transactions[qq].PaymentTypeID > 0 ? pTag.IsDeposit : false
                                                                                        ,
                                                                                        ExcludeOthers = pTag.ExcludeOthers
                                                                                        ,
                                                                                        IsExpense = pTag.IsExpense
                                                                                        ,
                                                                                        TaxPercentage = lTaxPerc
                                                                                    };
                                                                                    lithii.Tag = ithTag;

                                                                                    // Regular font, so the export writes it without
                                                                                    // bold.
                                                                                    lithii.Font = mFont;

                                                                                    // GL code and description of the first line.
                                                                                    lithii.SubItems.Add(mReportData.Transactions[qq].GLCode.ToString());
                                                                                    lithii.SubItems.Add(mReportData.Transactions[qq].GLDescription.ToString());

                                                                                    lithii.SubItems.Add(string.Empty);
                                                                                    lithii.SubItems.Add(string.Empty);
                                                                                    lithii.SubItems.Add(string.Empty);
                                                                                    lithii.SubItems.Add(string.Empty);

                                                                                    // Excl., tax, incl. and the parent's rate.
                                                                                    lithii.SubItems.Add((CrAmount - DrAmount).ToString("0.00"));
                                                                                    lithii.SubItems.Add(DrAmount.ToString("0.00"));
                                                                                    lithii.SubItems.Add((CrAmount).ToString("0.00"));
                                                                                    lithii.SubItems.Add((lTaxPerc).ToString("0.00"));
                                                                                    // A positive amount gets an extra blank cell, which
                                                                                    // pushes the value from the DR column into the CR
                                                                                    // column. Zero or negative amounts stay in DR.
                                                                                    if (mReportData.Transactions[qq].Amount > 0)
                                                                                    {
                                                                                        // Chosen on this line's own Amount, not on the
                                                                                        // invoice total.
                                                                                        lithii.SubItems.Add(string.Empty);
                                                                                    }
                                                                                    // The invoice total, in DR or CR.
                                                                                    lithii.SubItems.Add((CrAmount).ToString("0.00"));

                                                                                    //payment transaction? set color to blue.
                                                                                    if (mReportData.Transactions[qq].PaymentTypeID > 0)
                                                                                    {
                                                                                        // Blue, orange and dark green mark detail rows.
                                                                                        // Collapse and double-click recognise detail rows by
                                                                                        // these colours.
                                                                                        lithii.ForeColor = Color.Blue;
                                                                                    }
                                                                                    //expense, set color to orange
                                                                                    else if (mReportData.Transactions[qq].ExpenseTypeID > 0)
                                                                                    {
                                                                                        lithii.ForeColor = Color.Orange;
                                                                                    }
                                                                                    //product, set color to DarkGreen
                                                                                    else
                                                                                    {
                                                                                        lithii.ForeColor = Color.DarkGreen;
                                                                                    }
                                                                                    #endregion

                                                                                    // Added after the parent or the earlier detail rows.
                                                                                    pItems.Add(lithii);


                                                                                }

                                                                            }
                                                                        }
                                                                    }
                                                                    else if (mReportData.Transactions[qq].PaymentTypeID > 0)
                                                                    {
                                                                        // Payment lines appear only under a payment parent.
                                                                        if (pTag.IsPayment)
                                                                        {
                                                                            // The same deposit split as above. Rows that fall on
                                                                            // the other side of the close date are skipped, so
                                                                            // deposits and other payments never mix under one GL
                                                                            // code.
                                                                            if (pTag.IsDeposit && mReportData.Balances.CloseDate < mReportData.Transactions[qq].EffectiveDate.Date)
                                                                            {
                                                                                // its a deposit
                                                                            }
                                                                            else if (pTag.IsDeposit == false && mReportData.Balances.CloseDate >= mReportData.Transactions[qq].EffectiveDate.Date)
                                                                            {
                                                                                // Its not a deposit
                                                                            }
                                                                            else
                                                                            {
                                                                                // Skips lines on the other side of the close date.
                                                                                continue;
                                                                            }


                                                                            // One row per payment transaction. There is no
                                                                            // invoice grouping here.
                                                                            decimal total = mReportData.Transactions[qq].Amount;

                                                                            // Only the displayed total is flipped. The DR or CR
                                                                            // cell choice still uses the raw Amount.
                                                                            if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                                                            {
                                                                                if (mReportData.Transactions[qq].AdjustNegativeAmount == true)
                                                                                {
                                                                                    total *= -1;
                                                                                }
                                                                            }
                                                                            #region Born
                                                                            // The folio is blank when there is no reservation.
                                                                            string folioNo = string.Empty;
                                                                            if (mReportData.Transactions[qq].ReservationID > 0)
                                                                            {
                                                                                folioNo = mReportData.Transactions[qq].ReservationID.ToString();
                                                                            }

                                                                            // Deposit lines show the venue's deposit account
                                                                            // code when one is set, and otherwise the debtor
                                                                            // from the balances. The venue is looked up once and
                                                                            // then cached in mActiveVenue.
                                                                            string lDebtor = mReportData.Balances.Debtor;
                                                                            if (pTag.IsDeposit)
                                                                            {
                                                                                if (mActiveVenue == null)
                                                                                {
                                                                                    mActiveVenue = DBServer.GetActiveVenue();
                                                                                }
                                                                                if (mActiveVenue != null && !string.IsNullOrEmpty(mActiveVenue.PastelDepositCode))
                                                                                {
                                                                                    lDebtor = mActiveVenue.PastelDepositCode;
                                                                                }
                                                                            }

                                                                            // Not expandable, since it has no "+" or "-".
                                                                            ListViewItem lithii = new ListViewItem("  " + lDebtor);
                                                                            // The reservation and account IDs let double-click
                                                                            // open the folio or the debtor.
                                                                            ithTag = new TagStruct()
                                                                            {
                                                                                GLCode = pTag.GLCode
                                                                                ,
                                                                                TransactionID = mReportData.Transactions[qq].TransactionID
                                                                                ,
                                                                                ReservationID = mReportData.Transactions[qq].ReservationID
                                                                                ,
                                                                                AccountID = mReportData.Transactions[qq].AccountID
                                                                                ,
                                                                                IsPayment = true
                                                                                ,
                                                                                IsDeposit = mReportData.Balances.CloseDate < mReportData.Transactions[qq].EffectiveDate

                                                                            };
                                                                            // The tag is boxed onto the row.
                                                                            lithii.Tag = ithTag;

                                                                            // Regular font for the export.
                                                                            lithii.Font = mFont;
                                                                            // Code, reference, folio, effective, bank and
                                                                            // capture dates, then four empty value cells.
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].GLCode);
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].Description);
                                                                            lithii.SubItems.Add(folioNo);
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].EffectiveDate.ToShortDateString());
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].BankDate.ToShortDateString());
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].CreatedDate.ToShortDateString());
                                                                            lithii.SubItems.Add(string.Empty);
                                                                            lithii.SubItems.Add(string.Empty);
                                                                            lithii.SubItems.Add(string.Empty);
                                                                            lithii.SubItems.Add(string.Empty);
                                                                            // A positive Amount moves the value into CR.
                                                                            if (mReportData.Transactions[qq].Amount > 0)
                                                                            {
                                                                                lithii.SubItems.Add(string.Empty);
                                                                            }
                                                                            // The sign-adjusted payment amount.
                                                                            lithii.SubItems.Add((total).ToString("0.00"));
                                                                            // Blue marks payment detail rows.
                                                                            lithii.ForeColor = Color.Blue;
                                                                            #endregion
                                                                            // Added after the parent.
                                                                            pItems.Add(lithii);
                                                                        }
                                                                    }
                                                                    else if (mReportData.Transactions[qq].ExpenseTypeID > 0)
                                                                    {
                                                                        //isolate business expense gl codes
                                                                        if (pTag.IsExpense)
                                                                        {
                                                                            // Folio from the reservation, if any.
                                                                            string folioNo = string.Empty;
                                                                            if (mReportData.Transactions[qq].ReservationID > 0)
                                                                            {
                                                                                folioNo = mReportData.Transactions[qq].ReservationID.ToString();
                                                                            }

                                                                            // When the clicked row carries no tax rate, every
                                                                            // expense on the GL code is listed without a tax
                                                                            // split. Otherwise only lines at the clicked rate
                                                                            // are listed.
                                                                            if (pItem.SubItems.Count <= mTaxPercIndex ||
                                                                                pItem.SubItems[mTaxPercIndex] == null ||
                                                                                string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text))
                                                                            {
                                                                                // The amount alone, with no tax split.
                                                                                decimal lBalance = mReportData.Transactions[qq].Amount;
                                                                                // HTML-mode sign flip for flipped sources.
                                                                                if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                                                                {
                                                                                    if (mReportData.Transactions[qq].AdjustNegativeAmount == true)
                                                                                    {
                                                                                        lBalance *= -1;
                                                                                    }
                                                                                }

                                                                                #region Allocations Born Sales & Expenses

                                                                                // Detail row captioned with the close's debtor.
                                                                                ListViewItem lithii = new ListViewItem("  " + mReportData.Balances.Debtor);
                                                                                // Carries the parent's flags and the line's own
                                                                                // rate.
                                                                                ithTag = new TagStruct()
                                                                                {
                                                                                    GLCode = pTag.GLCode,
                                                                                    TransactionID = mReportData.Transactions[qq].TransactionID
                                                                                    ,
                                                                                    ReservationID = mReportData.Transactions[qq].ReservationID
                                                                                    ,
                                                                                    AccountID = mReportData.Transactions[qq].AccountID
                                                                                    ,
                                                                                    ExcludeOthers = pTag.ExcludeOthers
                                                                                    ,
                                                                                    IsExpense = pTag.IsExpense
                                                                                    ,
                                                                                    TaxPercentage = mReportData.Transactions[qq].TaxPercentage
                                                                                };

                                                                                // Tag boxed onto the row.
                                                                                lithii.Tag = ithTag;
                                                                                // Regular font.
                                                                                lithii.Font = mFont;
                                                                                // Code, description, folio and effective date, then
                                                                                // an empty bank date and the capture date.
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].GLCode.ToString());
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].Description);
                                                                                lithii.SubItems.Add(folioNo);
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].EffectiveDate.ToShortDateString());
                                                                                lithii.SubItems.Add(string.Empty);
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].CreatedDate.ToShortDateString());
                                                                                lithii.SubItems.Add(string.Empty);
                                                                                lithii.SubItems.Add(string.Empty);
                                                                                // The amount goes in incl., with excl., tax and rate
                                                                                // left empty.
                                                                                lithii.SubItems.Add(lBalance.ToString("0.00"));
                                                                                lithii.SubItems.Add(string.Empty);
                                                                                // A positive Amount moves the value into CR.
                                                                                if (mReportData.Transactions[qq].Amount > 0)
                                                                                {
                                                                                    lithii.SubItems.Add(string.Empty);
                                                                                }
                                                                                // The amount in DR or CR.
                                                                                lithii.SubItems.Add(lBalance.ToString("0.00"));
                                                                                // Orange marks expense detail rows.
                                                                                lithii.ForeColor = Color.Orange;
                                                                                // Added after the parent.
                                                                                pItems.Add(lithii);
                                                                                #endregion
                                                                            }
                                                                            else if (mReportData.Transactions[qq].TaxPercentage == pTag.TaxPercentage)
                                                                            {
                                                                                // Amount and tax, flipped together in HTML mode.
                                                                                decimal lBalance = mReportData.Transactions[qq].Amount;
                                                                                decimal lTaxBalance = mReportData.Transactions[qq].TaxAmount;
                                                                                if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML)
                                                                                {
                                                                                    if (mReportData.Transactions[qq].AdjustNegativeAmount == true)
                                                                                    {
                                                                                        lBalance *= -1;
                                                                                        lTaxBalance *= -1;
                                                                                    }
                                                                                }

                                                                                #region Born Sales & Expenses

                                                                                // Detail row captioned with the close's debtor.
                                                                                ListViewItem lithii = new ListViewItem("  " + mReportData.Balances.Debtor);
                                                                                // IsExpense and ExcludeOthers stay false on this
                                                                                // tag.
                                                                                ithTag = new TagStruct()
                                                                                {
                                                                                    GLCode = pTag.GLCode,
                                                                                    TransactionID = mReportData.Transactions[qq].TransactionID
                                                                                    ,
                                                                                    ReservationID = mReportData.Transactions[qq].ReservationID
                                                                                    ,
                                                                                    AccountID = mReportData.Transactions[qq].AccountID
                                                                                    ,
                                                                                    TaxPercentage = mReportData.Transactions[qq].TaxPercentage
                                                                                };

                                                                                // Tag boxed onto the row.
                                                                                lithii.Tag = ithTag;
                                                                                // Regular font.
                                                                                lithii.Font = mFont;
                                                                                // Code, description, folio, effective date, empty
                                                                                // bank date, capture date.
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].GLCode.ToString());
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].Description);
                                                                                lithii.SubItems.Add(folioNo);
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].EffectiveDate.ToShortDateString());
                                                                                lithii.SubItems.Add(string.Empty);
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].CreatedDate.ToShortDateString());
                                                                                // Excl., tax, incl. and the line's own rate.
                                                                                lithii.SubItems.Add((lBalance - lTaxBalance).ToString("0.00"));
                                                                                lithii.SubItems.Add(lTaxBalance.ToString("0.00"));
                                                                                lithii.SubItems.Add(lBalance.ToString("0.00"));
                                                                                lithii.SubItems.Add(mReportData.Transactions[qq].TaxPercentage.ToString("0.00"));
                                                                                // A positive Amount moves the value into CR.
                                                                                if (mReportData.Transactions[qq].Amount > 0)
                                                                                {
                                                                                    lithii.SubItems.Add(string.Empty);
                                                                                }
                                                                                // The amount in DR or CR.
                                                                                lithii.SubItems.Add(lBalance.ToString("0.00"));
                                                                                // Orange marks expense rows.
                                                                                lithii.ForeColor = Color.Orange;
                                                                                // Added after the parent.
                                                                                pItems.Add(lithii);
                                                                                #endregion
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Product and levy lines are listed only under a
                                                                        // non-expense parent at the same tax rate, so
                                                                        // expense lines sharing a GL code are kept out.
                                                                        if (!pTag.IsExpense && mReportData.Transactions[qq].TaxPercentage == pTag.TaxPercentage)
                                                                        {
                                                                            #region Born Sales & Expenses

                                                                            // Folio from the reservation, if any.
                                                                            string folioNo = string.Empty;
                                                                            if (mReportData.Transactions[qq].ReservationID > 0)
                                                                            {
                                                                                folioNo = mReportData.Transactions[qq].ReservationID.ToString();
                                                                            }

                                                                            // Product detail row captioned with the close's
                                                                            // debtor.
                                                                            ListViewItem lithii = new ListViewItem("  " + mReportData.Balances.Debtor);
                                                                            // Reservation and account IDs for double-click, and
                                                                            // the line's rate.
                                                                            ithTag = new TagStruct()
                                                                            {
                                                                                GLCode = pTag.GLCode,
                                                                                TransactionID = mReportData.Transactions[qq].TransactionID,
                                                                                ReservationID = mReportData.Transactions[qq].ReservationID,
                                                                                AccountID = mReportData.Transactions[qq].AccountID,
                                                                                TaxPercentage = mReportData.Transactions[qq].TaxPercentage
                                                                            };
                                                                            // Tag boxed onto the row.
                                                                            lithii.Tag = ithTag;
                                                                            // Regular font.
                                                                            lithii.Font = mFont;
                                                                            // Code, description, folio, effective date, empty
                                                                            // bank date, capture date.
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].GLCode.ToString());
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].Description);
                                                                            lithii.SubItems.Add(folioNo);
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].EffectiveDate.ToShortDateString());
                                                                            lithii.SubItems.Add(string.Empty);
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].CreatedDate.ToShortDateString());
                                                                            // Amounts come straight from the transaction. There
                                                                            // is no HTML sign flip for product lines.
                                                                            lithii.SubItems.Add((mReportData.Transactions[qq].Amount - mReportData.Transactions[qq].TaxAmount).ToString("0.00"));//DEBIT
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].TaxAmount.ToString("0.00"));
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].Amount.ToString("0.00"));//CREDIT
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].TaxPercentage.ToString("0.00"));
                                                                            // A positive Amount moves the value into CR.
                                                                            if (mReportData.Transactions[qq].Amount > 0)
                                                                            {
                                                                                lithii.SubItems.Add(string.Empty);
                                                                            }
                                                                            // The amount in DR or CR.
                                                                            lithii.SubItems.Add(mReportData.Transactions[qq].Amount.ToString("0.00"));
                                                                            // Dark green marks product and levy rows.
                                                                            lithii.ForeColor = Color.DarkGreen;
                                                                            #endregion

                                                                            // Added after the parent.
                                                                            pItems.Add(lithii);

                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                                #endregion
                                                #region GRVs
                                                else if (pTag.GLCode == mSuppliersGLCode && item.SubItems[0].Text == pItem.SubItems[0].Text)
                                                {

                                                    // Supplier lines are grouped per supplier name. Each
                                                    // name is printed at most once per expand, whichever
                                                    // invoice it first appears on.
                                                    List<string> lSuppliers = new List<string>();
                                                    // No supplier invoices means only the parent is
                                                    // re-added.
                                                    if (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0)
                                                    {
                                                        // Supplier invoices in load order.
                                                        for (int qq = 0; qq < mReportData.GRVInvoices.Count; qq++)
                                                        {

                                                            if (!lSuppliers.Contains(mReportData.GRVInvoices[qq].SupplierName))
                                                            {
                                                                // Marks the supplier before its total is known, so a
                                                                // zero-total supplier is not retried.
                                                                lSuppliers.Add(mReportData.GRVInvoices[qq].SupplierName);
                                                                // L0 receives the amount and L1 the tax, where the
                                                                // chosen branch provides it.
                                                                decimal L0, L1;

                                                                // A caption matching none of the branches leaves
                                                                // both at zero, and no rows are added.
                                                                L0 = 0;
                                                                L1 = 0;

                                                                // Which supplier total is used depends on text in
                                                                // the parent's first cell, so renaming those
                                                                // captions changes which branch runs.
                                                                if (pItem.SubItems[0].Text.Contains("General Expenses"))
                                                                {
                                                                    // General-expense products only, at inclusive values
                                                                    // with tax.
                                                                    getGRVBalances(true, false, mReportData.GRVInvoices[qq].SupplierName, out L0, out L1);
                                                                }
                                                                else if (pItem.SubItems[0].Text.Contains("C.O.S."))
                                                                {
                                                                    // When the caption contains "EXCL" (any case), only
                                                                    // zero-rated lines at their exclusive value are
                                                                    // summed. Otherwise only taxed lines at their
                                                                    // inclusive value are summed.
                                                                    getGRVBalances(false, (pItem.SubItems[0].Text.ToUpper().Contains("EXCL")), mReportData.GRVInvoices[qq].SupplierName, out L0, out L1);
                                                                }
                                                                else if (pItem.SubItems[0].Text.Contains("Delivery Fee"))
                                                                {
                                                                    // Delivery fees for this supplier. No tax is split
                                                                    // out.
                                                                    L0 = getGRVBalances(true, false, mReportData.GRVInvoices[qq].SupplierName);
                                                                }
                                                                else if (pItem.SubItems[0].Text.Contains("Discount"))
                                                                {
                                                                    // Discounts for this supplier. No tax is split out.
                                                                    L0 = getGRVBalances(false, true, mReportData.GRVInvoices[qq].SupplierName);
                                                                }
                                                                // Suppliers whose total for this caption is zero get
                                                                // no row.
                                                                if (L0 != 0)
                                                                {
                                                                    // Empty caption, so the supplier row never expands.
                                                                    ListViewItem sub = new ListViewItem(string.Empty);

                                                                    // pTag is replaced here, so later rows in this same
                                                                    // loop compare against this supplier tag rather than
                                                                    // the clicked row's tag.
                                                                    pTag = new TagStruct()
                                                                    {
                                                                        GLCode = mSuppliersGLCode,
                                                                        SupplierName = mReportData.GRVInvoices[qq].SupplierName,
                                                                        Parent = pItem.SubItems[0].Text
                                                                    };

                                                                    // The SupplierName lets double-click open that
                                                                    // supplier's invoices, and Parent lets collapse drop
                                                                    // the row.
                                                                    sub.Tag = pTag;



                                                                    // Regular font for supplier rows.
                                                                    sub.Font = mFont;
                                                                    sub.SubItems.Add(string.Empty);
                                                                    // The supplier name sits in the description column.
                                                                    sub.SubItems.Add(mReportData.GRVInvoices[qq].SupplierName);
                                                                    sub.SubItems.Add(string.Empty); //Folio No
                                                                    sub.SubItems.Add(string.Empty); //effective date
                                                                    sub.SubItems.Add(string.Empty); //Bank Date
                                                                    sub.SubItems.Add(string.Empty); //Invoice Date
                                                                    sub.SubItems.Add(string.Empty);
                                                                    // The supplier's tax total sits in the Tax column.
                                                                    sub.SubItems.Add((L1).ToString("0.00"));
                                                                    sub.SubItems.Add(string.Empty);
                                                                    sub.SubItems.Add(string.Empty);
                                                                    // The supplier total.
                                                                    sub.SubItems.Add((L0).ToString("0.00"));
                                                                    sub.SubItems.Add(string.Empty);
                                                                    // The same DR/CR shift as the transaction rows: a
                                                                    // positive total moves one column right, into CR.
                                                                    if (L0 > 0)
                                                                    {
                                                                        sub.SubItems.Add(string.Empty);
                                                                    }
                                                                    sub.SubItems.Add(L0.ToString("0.00"));
                                                                    // Added after the parent row.
                                                                    pItems.Add(sub);



                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                #endregion
                                            }
                                            #region Tag Checks
                                            else if ((ithItemTag.GLCode != mSuppliersGLCode
                                                || (ithItemTag.Parent != pItem.SubItems[0].Text.Replace("-", "+")
                                                    && ithItemTag.Parent != pItem.SubItems[0].Text.Replace("+", "-")))
                                                && (item.ForeColor != Color.DarkGreen
                                                    && item.ForeColor != Color.Blue
                                                    && item.ForeColor != Color.Orange))
                                            {
                                                // Matching rows that are not detail rows are copied
                                                // back with "-" turned into "+". That is how
                                                // collapse closes the parent.
                                                li = (ListViewItem)item.Clone();
                                                // Only captions that start with "-" are changed.
                                                if (!string.IsNullOrEmpty(li.SubItems[0].Text) && li.SubItems[0].Text.StartsWith("-"))
                                                {
                                                    li.SubItems[0].Text = li.SubItems[0].Text.Replace("-", "+");
                                                }
                                                // Re-added in place.
                                                pItems.Add(li);

                                            }
                                            #endregion
                                            // A matching row has been handled by one of the
                                            // branches above, so the generic copy below must not
                                            // add it a second time.
                                            continue;
                                        }
                                    }
                                }
                            }
                        }

                        // This handles a detail row (coloured) that shares the clicked row's GL
                        // code but did not match the tag test above. It stays only if it belongs
                        // to a different rate or to the other deposit or ExcludeOthers group.
                        // Otherwise it is dropped, which is how collapse removes the detail lines.
                        if (item != null && item.SubItems.Count > 1 && item.SubItems[1] != null &&
                            pItem.SubItems.Count > 1 && pItem.SubItems[1] != null &&
                            item.SubItems[1].Text == pItem.SubItems[1].Text &&
                            (item.ForeColor == Color.DarkGreen ||
                            item.ForeColor == Color.Blue || item.ForeColor == Color.Orange))
                        {
                            // These cases treat a missing rate cell, an empty rate and "0.00" as
                            // the same rate, so a row with no rate and a zero-rate row count as
                            // the same group.
                            if ((pItem.SubItems.Count <= mTaxPercIndex && item.SubItems.Count <= mTaxPercIndex)
                                ||
                                ((pItem.SubItems.Count <= mTaxPercIndex && item.SubItems.Count > mTaxPercIndex) && item.SubItems[mTaxPercIndex].Text == "0.00")
                                ||
                                ((pItem.SubItems.Count > mTaxPercIndex && item.SubItems.Count > mTaxPercIndex) && pItem.SubItems[mTaxPercIndex].Text == item.SubItems[10].Text)
                                ||
                                ((pItem.SubItems.Count > mTaxPercIndex && item.SubItems.Count > mTaxPercIndex) && string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text) && item.SubItems[mTaxPercIndex].Text == "0.00")
                                ||
                                ((pItem.SubItems.Count > mTaxPercIndex && item.SubItems.Count > mTaxPercIndex) && string.IsNullOrEmpty(item.SubItems[mTaxPercIndex].Text) && pItem.SubItems[mTaxPercIndex].Text == "0.00")
                                ||
                                ((pItem.SubItems.Count > mTaxPercIndex && item.SubItems.Count <= mTaxPercIndex) && string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text)))
                            {
                                if (pTag.IsPayment && ithItemTag.IsPayment &&
                                    ithItemTag.IsDeposit != pTag.IsDeposit)
                                {
                                    // Kept as the same object, not a clone, since its text does
                                    // not change.
                                    pItems.Add(item);
                                }
                                else if (mAccountingType == ReportAccountingType.ACC_EXPORT_HTML &&
                                            ((pTag.ExcludeOthers && !ithItemTag.ExcludeOthers) ||
                                            (!pTag.ExcludeOthers && ithItemTag.ExcludeOthers)))
                                {
                                    // Kept: it belongs to the other ExcludeOthers group.
                                    pItems.Add(item);
                                }
                            }
                            else
                            {
                                // Kept: its rate differs from the clicked row's rate.
                                pItems.Add(item);
                            }
                        }
                        else if (ithItemTag.GLCode != mSuppliersGLCode ||
                            (ithItemTag.Parent != pItem.SubItems[0].Text.Replace("-", "+") &&
                            ithItemTag.Parent != pItem.SubItems[0].Text.Replace("+", "-")))
                        {
                            // Rows with no Tag skip the tag checks and fall through to here, so
                            // they are always kept.
                            pItems.Add(item);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Logged only, and pItems is returned as built so far.
                DBServer.WriteLog(exc);
            }


        }

        /// <summary>
        /// For a "+" or "-" row, double-click expands or collapses it in place. On any other row it
        /// opens the supplier invoices, the invoice, the reservation or the debtor behind the row.
        /// With nothing selected, SelectedItems[0] throws, and the catch logs it.
        /// </summary>
        private void TrialBalanceListView_DoubleClick(object sender, EventArgs e)
        {
            // Any failure, including no selection, is logged and nothing changes.
            try
            {
                if (TrialBalanceListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") || TrialBalanceListView.SelectedItems[0].SubItems[0].Text.StartsWith("-"))
                {
                    // The clone shares the tag object, which is used below to find the parent
                    // again.
                    ListViewItem pItem = (ListViewItem)TrialBalanceListView.SelectedItems[0].Clone();
                    // Expand and collapse work on a snapshot of the rows on screen, taken just
                    // before the change.
                    mItems = new ListViewItem[TrialBalanceListView.Items.Count];
                    // The snapshot that printReport reads.
                    TrialBalanceListView.Items.CopyTo(mItems, 0);
                    List<ListViewItem> pItems;
                    // Returns the rebuilt rows, and the list view is replaced below.
                    printReport(pItem, out pItems);
                    // The parent to reselect after the update.
                    ListViewItem li = null;
                    // Finds the rebuilt parent among the new rows.
                    for (int ii = 0; ii < pItems.Count; ii++)
                    {
                        // Tags are boxed structs, so this is a reference comparison of the boxes.
                        // A row copied with Clone keeps the same boxed tag, which lets the
                        // re-added parent be found again for reselecting.
                        if (pItems[ii].Tag == pItem.Tag)
                        {
                            // Matches the caption with either marker, since printReport swapped
                            // it.
                            if (pItems[ii].SubItems[0].Text == pItem.SubItems[0].Text.Replace("+", "-") ||
                                pItems[ii].SubItems[0].Text == pItem.SubItems[0].Text.Replace("-", "+"))
                            {
                                // Found. The rest of the search is skipped.
                                li = pItems[ii];
                                break;
                            }
                        }
                    }

                    // Redraws the list with the expanded or collapsed rows.
                    updateListView(pItems.ToArray());
                    if (li != null)
                    {
                        // Scrolls to, selects and focuses the parent, so repeated double-clicks
                        // toggle it.
                        li.EnsureVisible();
                        li.Selected = true;
                        li.Focused = true;
                    }

                }
                else
                {
                    // Untagged rows do nothing.
                    if (TrialBalanceListView.SelectedItems[0].Tag == null)
                    {
                        return;
                    }
                    // Unboxes the tag for the drill-down checks.
                    TagStruct lSelectedItemTag = (TagStruct)TrialBalanceListView.SelectedItems[0].Tag;

                    // Blank separators end here.
                    if (string.IsNullOrEmpty(lSelectedItemTag.GLCode))
                    {
                        return;
                    }

                    // Any tag whose GL code contains "suppliers" in any case opens the supplier
                    // invoice window. An empty SupplierName means all suppliers.
                    if (lSelectedItemTag.GLCode.ToLower().Contains(mSuppliersGLCode.ToLower()))
                    {
                        // Supplier invoices to show.
                        List<AccountingGRVInvoices> lInvs = new List<AccountingGRVInvoices>();
                        if (string.IsNullOrEmpty(lSelectedItemTag.SupplierName))
                        {
                            // An empty supplier name shows all supplier invoices.
                            lInvs = mReportData.GRVInvoices;
                        }
                        else
                        {
                            if (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0)
                            {
                                // Keeps the invoices whose supplier name matches exactly.
                                for (int ii = 0; ii < mReportData.GRVInvoices.Count; ii++)
                                {
                                    if (mReportData.GRVInvoices[ii].SupplierName == lSelectedItemTag.SupplierName)
                                    {
                                        lInvs.Add(mReportData.GRVInvoices[ii]);
                                    }
                                }
                            }
                        }
                        // No matching invoices means no window.
                        if (lInvs.Count>0)
                        {
                            // The third argument is true when all suppliers are shown.
                            AccountingSummaryGRV Grv = new AccountingSummaryGRV(lInvs, mReportData.Balances.CloseDate, string.IsNullOrEmpty(lSelectedItemTag.SupplierName));
                            // Modal, so the report waits until the window closes.
                            Grv.ShowDialog();
                        }
                        // Supplier rows never open invoices or reservations.
                        return;

                    }
                    else if (lSelectedItemTag.InvoiceID > 0 && TrialBalanceListView.SelectedItems[0].SubItems.Count > 1 && TrialBalanceListView.SelectedItems[0].SubItems[1] != null && !string.IsNullOrEmpty(TrialBalanceListView.SelectedItems[0].SubItems[1].Text))
                    {
                        // Transactions to hand to the invoice window.
                        List<AccountingTransStruct> lTransLst = new List<AccountingTransStruct>();

                        if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                        {
                            for (int ii = 0; ii < mReportData.Transactions.Count; ii++)
                            {
                                // The transactions handed to the invoice window use the same
                                // close-and-reversal filter and deposit split as the list, so both
                                // show the same set.
                                if (mReportData.Transactions[ii].ReconID == mReconID || mReportData.Transactions[ii].IsReversal)
                                {
                                    // Matched on the row's GL code cell.
                                    if ((mReportData.Transactions[ii].GLCode == TrialBalanceListView.SelectedItems[0].SubItems[1].Text))
                                    {
                                        // Exact rate match with the row's tag.
                                        if (lSelectedItemTag.TaxPercentage == mReportData.Transactions[ii].TaxPercentage)
                                        {
                                            if (lSelectedItemTag.IsPayment)
                                            {
                                                // Compares the full effective date and time with the
                                                // close date.
                                                if (lSelectedItemTag.IsDeposit && mReportData.Balances.CloseDate < mReportData.Transactions[ii].EffectiveDate)
                                                {
                                                    // its a deposit
                                                }
                                                else if (lSelectedItemTag.IsDeposit == false && mReportData.Balances.CloseDate >= mReportData.Transactions[ii].EffectiveDate)
                                                {
                                                    // Its not a deposit
                                                }
                                                else
                                                {
                                                    // Skips lines on the other side of the close date.
                                                    continue;
                                                }
                                            }
                                            // Added for the invoice window.
                                            lTransLst.Add(mReportData.Transactions[ii]);
                                        }
                                    }
                                }
                            }

                        }

                        // Raised only when a handler exists.
                        if (lSelectedItemTag.InvoiceID > 0 && openInvoicesFunc != null)
                        {
                            // this.Name is "TrialBalance", set in InitializeComponent.
                            openInvoicesFunc(lSelectedItemTag.InvoiceID, lTransLst, this.Name);
                        }
                    }
                    else if (TrialBalanceListView.SelectedItems[0].ForeColor == Color.Blue ||
                        TrialBalanceListView.SelectedItems[0].ForeColor == Color.DarkGreen ||
                        TrialBalanceListView.SelectedItems[0].ForeColor == Color.Orange)
                    {

                        // A reservation takes priority over a debtor account. Nothing opens unless
                        // a handler is subscribed and the ID is above zero.
                        if (callerOpenResFunc != null && lSelectedItemTag.ReservationID > 0)
                        {
                            // Opens the folio.
                            callerOpenResFunc(lSelectedItemTag.ReservationID);
                        }
                        else if (openDebtorDetailForm != null && lSelectedItemTag.AccountID > 0)
                        {
                            // Opens the debtor account.
                            openDebtorDetailForm(lSelectedItemTag.AccountID);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Logged only.
                DBServer.WriteLog(exc);
            }
        }

        /// <summary>
        /// Payments for one GL code in this close, or reversals, split by effective date against
        /// the close date and matched exactly on the tax rate. Returns null when there are no
        /// transactions, which getBalances treats as empty.
        /// </summary>
        private List<AccountingTransStruct> getPaymentTransactions(string pSelectedGLCode, Boolean pIsDeposits, double pTaxPerc)
        {
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                // The split uses the full date and time. Example: with the close at 5 Mar 18:00, a
                // payment effective 5 Mar 20:00 is a deposit and one at 17:00 is not.
                return mReportData.Transactions.Where(T => ((T.ReconID == mReconID || T.IsReversal) && T.PaymentTypeID > 0 && pSelectedGLCode == T.GLCode && ((pIsDeposits && mReportData.Balances.CloseDate < T.EffectiveDate) || (!pIsDeposits && mReportData.Balances.CloseDate >= T.EffectiveDate)) && pTaxPerc == T.TaxPercentage)).ToList();
            }
            // No transactions gives null, which getBalances treats as empty.
            return null;
        }

        /// <summary>
        /// Expense lines of this close or reversals for one code and rate, leaving credit notes
        /// out.
        /// </summary>
        private List<AccountingTransStruct> getExpenseTransactions(string pSelectedGLCode, double pTaxPerc)
        {

            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                // Type 24 (credit notes) is excluded, so credit notes are listed only in their own
                // section.
                return mReportData.Transactions.Where(T => ((T.ReconID == mReconID || T.IsReversal) && T.ExpenseTypeID > 0 && T.ExpenseTypeID != (int)ExpenseTypeConsts.CreditNoteSales && ((pSelectedGLCode == T.GLCode)) && pTaxPerc == T.TaxPercentage)).ToList();
            }
            // No transactions gives null.
            return null;
        }

        /// <summary>
        /// Product lines (ProductID above zero) of this close or reversals for one code and rate.
        /// </summary>
        private List<AccountingTransStruct> getProductTransactions(string pSelectedGLCode, double pTaxPerc)
        {
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                return mReportData.Transactions.Where(T => ((T.ReconID == mReconID || T.IsReversal) && T.ProductID > 0 && ((pSelectedGLCode == T.GLCode)) && pTaxPerc == T.TaxPercentage)).ToList();
            }
            // No transactions gives null.
            return null;
        }

        /// <summary>
        /// Levy lines of this close or reversals for one code and rate.
        /// </summary>
        private List<AccountingTransStruct> getLevyTransactions(string pSelectedGLCode, double pTaxPerc)
        {
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                return mReportData.Transactions.Where(T => ((T.ReconID == mReconID || T.IsReversal) && T.LevyID > 0 && ((pSelectedGLCode == T.GLCode)) && pTaxPerc == T.TaxPercentage)).ToList();
            }
            // No transactions gives null.
            return null;
        }

        /// <summary>
        /// Sums amount and tax over the list. It also splits the amounts into pCR, the sum of those
        /// at or above zero, and pDR, the sum of the negatives. Example: 50 and -20 give balance
        /// 30, pCR 50 and pDR -20. A null or empty list gives zeros.
        /// </summary>
        private void getBalances(List<AccountingTransStruct> pTrans, out decimal balance, out decimal taxBalance, out decimal pCR, out decimal pDR)
        {
            // Every out value starts at zero, so an early return still leaves them set.
            pCR = 0;
            pDR = 0;
            balance = 0;
            taxBalance = 0;

            // Null or empty gives all zeros.
            if (pTrans == null || pTrans.Count <= 0)
            {
                return;
            }
            // One pass over the list sums everything.
            for (int jj = 0; jj < pTrans.Count; jj++)
            {
                balance += pTrans[jj].Amount;
                taxBalance += pTrans[jj].TaxAmount;

                // Zero amounts count on the CR side.
                if (pTrans[jj].Amount >= 0)
                {
                    pCR += pTrans[jj].Amount;
                }
                else
                {
                    pDR += pTrans[jj].Amount;
                }
            }
        }

        /// <summary>
        /// This overload sums payment amounts for one GL code, split into deposits and non-deposits
        /// in the same way as getPaymentTransactions, but without any tax rate filter.
        /// </summary>
        private void getBalances(string pSelectedGLCode, out decimal balance, bool pIsDeposit, out decimal pCR, out decimal pDR)
        {

            // Starts at zero, so a caught exception still leaves the outs set.
            pCR = 0;
            pDR = 0;

            balance = 0;
            // Failures are logged, and the sums gathered so far are kept.
            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int qq = 0; qq < mReportData.Transactions.Count; qq++)
                    {
                        // Close-or-reversal filter.
                        if ((mReportData.Transactions[qq].ReconID == mReconID) || (mReportData.Transactions[qq].IsReversal))
                        {
                            // Payments only.
                            if (mReportData.Transactions[qq].PaymentTypeID > 0)
                            {
                                if (pSelectedGLCode == mReportData.Transactions[qq].GLCode)
                                {
                                    // Full date and time comparison, as in getPaymentTransactions.
                                    if (pIsDeposit && mReportData.Balances.CloseDate < mReportData.Transactions[qq].EffectiveDate)
                                    {
                                        // its a deposit
                                    }
                                    else if (pIsDeposit == false && mReportData.Balances.CloseDate >= mReportData.Transactions[qq].EffectiveDate)
                                    {
                                        // Its not a deposit
                                    }
                                    else
                                    {
                                        continue;
                                    }

                                    // Net payment amount.
                                    balance += mReportData.Transactions[qq].Amount;

                                    // Zero or positive goes to CR.
                                    if (mReportData.Transactions[qq].Amount >= 0)
                                    {
                                        pCR += mReportData.Transactions[qq].Amount;
                                    }
                                    else
                                    {
                                        pDR += mReportData.Transactions[qq].Amount;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DBServer.WriteLog(exc);
            }
        }

        /// <summary>
        /// Sums non-payment lines of this close (or reversals) for a code and rate, keeping
        /// expense-typed lines only when pIsExpenseType is set and non-expense lines only when it
        /// is not. pExludeOthers is not used in this overload.
        /// </summary>
        private void getBalances(string pSelectedGLCode, double pTaxPerc, out decimal balance, out decimal taxBalance, bool pIsExpenseType, bool pExludeOthers, out decimal pCR, out decimal pDR)
        {

            // Starts at zero, so a caught exception still leaves the outs set.
            pCR = 0;
            pDR = 0;

            balance = 0;
            taxBalance = 0;

            // Failures are logged and the partial sums kept.
            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int qq = 0; qq < mReportData.Transactions.Count; qq++)
                    {
                        // Close-or-reversal filter.
                        if ((mReportData.Transactions[qq].ReconID == mReconID) || (mReportData.Transactions[qq].IsReversal))
                        {
                            // Non-payment lines only.
                            if (mReportData.Transactions[qq].PaymentTypeID <= 0)
                            {
                                if (pSelectedGLCode == mReportData.Transactions[qq].GLCode)
                                {
                                    // Exact rate match.
                                    if (pTaxPerc == mReportData.Transactions[qq].TaxPercentage)
                                    {
                                        if (pIsExpenseType && mReportData.Transactions[qq].ExpenseTypeID > 0)
                                        {
                                        }
                                        else if (pIsExpenseType == false && mReportData.Transactions[qq].ExpenseTypeID <= 0)
                                        { }
                                        else
                                        {
                                            // Skips lines of the other expense kind.
                                            continue;
                                        }

                                        // Amount and tax summed.
                                        balance += mReportData.Transactions[qq].Amount;
                                        taxBalance += mReportData.Transactions[qq].TaxAmount;

                                        // Zero or positive goes to CR.
                                        if (mReportData.Transactions[qq].Amount >= 0)
                                        {
                                            pCR += mReportData.Transactions[qq].Amount;
                                        }
                                        else
                                        {
                                            pDR += mReportData.Transactions[qq].Amount;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DBServer.WriteLog(exc);
            }
        }

        /// <summary>
        /// Sums one invoice's lines for a code and rate, with no close filter. The deposit split
        /// applies only for payment rows, and the ExcludeFromOthers match applies only for expense
        /// rows.
        /// </summary>
        private void getBalances(string pSelectedGLCode, int pInvoiceID, bool pIsPayment, bool pIsDeposit, double pTaxPerc, out decimal balance, out decimal taxBalance, bool pIsExpenseType, bool pExludeOthers)
        {

            // Both sums start at zero.
            balance = 0;
            taxBalance = 0;

            // Failures are logged and the partial sums kept.
            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int pp = 0; pp < mReportData.Transactions.Count; pp++)
                    {
                        // The deposit split is checked before the code, for every transaction.
                        if (pIsPayment)
                        {
                            if (pIsDeposit && mReportData.Balances.CloseDate < mReportData.Transactions[pp].EffectiveDate)
                            {
                                // its a deposit
                            }
                            else if (pIsDeposit == false && mReportData.Balances.CloseDate >= mReportData.Transactions[pp].EffectiveDate)
                            {
                                // Its not a deposit
                            }
                            else
                            {
                                // Skips the other side of the close date.
                                continue;
                            }
                        }

                        // GL code, then invoice, then rate must all match.
                        if (pSelectedGLCode == mReportData.Transactions[pp].GLCode)
                        {
                            if (pInvoiceID == mReportData.Transactions[pp].InvoiceID)
                            {
                                if (pTaxPerc == mReportData.Transactions[pp].TaxPercentage)
                                {
                                    // The ExcludeFromOthers check applies only to expense parents.
                                    if (pIsExpenseType)
                                    {
                                        if (pExludeOthers && mReportData.Transactions[pp].ExcludeFromOthers)
                                        {
                                        }
                                        else if (pExludeOthers == false && mReportData.Transactions[pp].ExcludeFromOthers == false)
                                        { }
                                        else
                                        {
                                            // Skips lines of the other ExcludeFromOthers group.
                                            continue;
                                        }
                                    }

                                    // Invoice amount and tax on this code.
                                    balance += mReportData.Transactions[pp].Amount;
                                    taxBalance += mReportData.Transactions[pp].TaxAmount;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DBServer.WriteLog(exc);
            }
        }

        /// <summary>
        /// Sums delivery fees, discounts or invoice totals across supplier invoices, with delivery
        /// fee taking priority when both flags are set. An empty supplier name means all suppliers.
        /// </summary>
        private decimal getGRVBalances(Boolean pDeliveryFee, Boolean pDiscount, string pSupplierName)
        {
            // Starts at zero.
            decimal balance = 0;
            // Failures are logged and the partial sum returned.
            try
            {
                if (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0)
                {
                    for (int ii = 0; ii < mReportData.GRVInvoices.Count; ii++)
                    {
                        // Names are matched exactly, and an empty name means every supplier.
                        if (!string.IsNullOrEmpty(pSupplierName))
                        {
                            if (!(pSupplierName == mReportData.GRVInvoices[ii].SupplierName))
                            {
                                continue;
                            }
                        }
                        // Delivery fee wins when both flags are set.
                        if (pDeliveryFee)
                        {
                            balance += mReportData.GRVInvoices[ii].DeliveryFee;
                        }
                        else if (pDiscount)
                        {
                            balance += mReportData.GRVInvoices[ii].Discount;
                        }
                        else
                        {
                            // Both flags false sums the invoice totals.
                            balance += mReportData.GRVInvoices[ii].Amount;
                        }

                    }
                }
            }
            catch (Exception exc)
            {

                DBServer.WriteLog(exc);
            }

            // The sum, or zero when there are no supplier invoices.
            return balance;
        }

        /// <summary>
        /// Rebuilds supplier amounts from goods-received details. Exclusive is unit price times
        /// units received, plus the detail discount. Inclusive scales that by the rate. Example: 10
        /// units at 10 with 15% tax give 100 exclusive and 115 inclusive, so 15 tax. An invoice
        /// with null Details throws, which ends the loop through the catch.
        /// </summary>
        private void getGRVBalances(Boolean pGeneralExpense, Boolean pExclTax, string pSupplierName, out decimal pBalance, out decimal pTaxBalance)
        {
            // Per-detail values, recomputed for each detail row.
            decimal exclTax = 0;
            decimal inclTax = 0;

            // Both outs start at zero.
            pBalance = 0;
            pTaxBalance = 0;

            // Failures are logged and the partial sums kept.
            try
            {
                if (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0)
                {
                    for (int ii = 0; ii < mReportData.GRVInvoices.Count; ii++)
                    {
                        // An empty name means every supplier.
                        if (!string.IsNullOrEmpty(pSupplierName))
                        {
                            if (!(pSupplierName == mReportData.GRVInvoices[ii].SupplierName))
                            {
                                continue;
                            }
                        }

                        // Loops over every detail row of the invoice.
                        for (int jj = 0; jj < mReportData.GRVInvoices[ii].Details.Count; jj++)
                        {
                            exclTax = (mReportData.GRVInvoices[ii].Details[jj].UnitPrice * mReportData.GRVInvoices[ii].Details[jj].UnitsReceived) + mReportData.GRVInvoices[ii].Details[jj].Discount;
                            // The rate is turned into a factor: 15 gives 1.15.
                            inclTax = exclTax * (decimal)((100 + mReportData.GRVInvoices[ii].Details[jj].TaxPercentage) / 100);

                            // Cached check of the product on this detail row.
                            Boolean lIsGeneralExpense = SdlCache.IsGeneralExpense(mReportData.GRVInvoices[ii].Details[jj].ProductID);

                            // A single "&" is used, so both flags are always evaluated. The result
                            // is the same as with "&&" because they are plain booleans.
                            if (pGeneralExpense & lIsGeneralExpense)
                            {
                                pBalance += inclTax;
                                pTaxBalance += (inclTax - exclTax);
                            }
                            else if (!pGeneralExpense && !lIsGeneralExpense)
                            {
                                // Non-general expenses are split by the caption's "EXCL" flag.
                                if (pExclTax)
                                {
                                    if (mReportData.GRVInvoices[ii].Details[jj].TaxPercentage == 0)
                                    {
                                        // Zero-rated lines at exclusive value. Example: 100 at 0%
                                        // adds 100.
                                        pBalance += exclTax;
                                    }
                                }
                                else
                                {
                                    if (mReportData.GRVInvoices[ii].Details[jj].TaxPercentage != 0)
                                    {
                                        // Taxed lines at inclusive value. Example: 100 at 15% adds
                                        // 115, with 15 tax.
                                        pBalance += inclTax;
                                        pTaxBalance += (inclTax - exclTax);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception lExc)
            {

                DBServer.WriteLog(lExc);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Closes the form.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Closes the window.
            this.Close();
        }

        /// <summary>
        /// Expands every row, copies the expanded list for export, collapses everything again and
        /// shows it, then writes the copy to a spreadsheet. Expanded parents become outline groups
        /// over their detail rows. Returns false, after logging, on any failure.
        /// </summary>
        public bool DoExport()
        {
            // Stays false unless the export finishes.
            bool returnValue = false;

            try
            {
                // A snapshot of the rows on screen, which expandALL works on.
                mItems = new ListViewItem[TrialBalanceListView.Items.Count];
                TrialBalanceListView.Items.CopyTo(mItems, 0);
                // After the full expand, mItems holds every detail row. The copy is taken before
                // the collapse replaces mItems.
                expandALL(true);

                // A copy of the fully expanded rows, kept for writing out.
                ListViewItem[] lTempTrialBlnce = new ListViewItem[mItems.Length];
                // Copied before the collapse replaces mItems.
                mItems.CopyTo(lTempTrialBlnce, 0);

                // Collapses every row again.
                expandALL(false);

                // The on-screen list ends up fully collapsed, whatever was expanded before the
                // export.
                updateListView(mItems);

                // Two-digit day and month.
                string day1 = alterDate(mReportData.Balances.CloseDate.Day);
                // Month padded to two digits.
                string month1 = alterDate(mReportData.Balances.CloseDate.Month);
                // Four-digit year.
                string year1 = mReportData.Balances.CloseDate.Year.ToString();
                // The file name is ddMMyyyy + "Sales" + HHmmss from the close date. Example: 5 Mar
                // 2021 14:07:09 gives "05032021Sales140709".
                string date = day1 + month1 + year1;

                // Two-digit hour, minute and second.
                string hrs = alterDate(mReportData.Balances.CloseDate.Hour);
                string mins = alterDate(mReportData.Balances.CloseDate.Minute);
                string secs = alterDate(mReportData.Balances.CloseDate.Second);
                string time = hrs + mins + secs;
                // The spreadsheet is named after the close date and time.
                DorraVan.ClosedXML _lExcelview = new DorraVan.ClosedXML(date.Trim() + "Sales" + time.Trim());

                int rows = 1;               // keep track of rows inserted 
                int currScreen = -1;        // keep track of active screen regions

                // Left empty, so no description rows are written.
                List<string> lDescription = new List<string>();
                // Writes the header block. Example title: "Trial Balance: Day-end 12 - 05/03/2021
                // 14:07:09". With rows starting at 1, it ends at row 5.
                printHeaderInfo(_lExcelview, "Trial Balance: Day-end " + mReconID + " - " + mReportData.Balances.CloseDate.ToString("dd/MM/yyyy HH:mm:ss"), lDescription, ref rows);


                int _lColumnCnter = 1;         // keep track of active column
                // The column header row is bold at size 10.
                _lExcelview.setRowFontBold(rows);
                _lExcelview.setRowFontSize(rows, 10);
                // The header cells take their text from the list view columns.
                _lExcelview.setCellValue(rows, _lColumnCnter, DebtorHeader.Text);
                // Pixel widths are divided by 9 using integer division to give a rough spreadsheet
                // width. Example: 84 becomes 9.
                _lExcelview.setColWidth(_lColumnCnter, (DebtorHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, DebtorHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, SalesGLCodeHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (SalesGLCodeHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, SalesGLCodeHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, SalesGLDescHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (SalesGLDescHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, SalesGLDescHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, FolioColumnHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (FolioColumnHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, FolioColumnHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, DateEffective.Text);
                _lExcelview.setColWidth(_lColumnCnter, (DateEffective.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, DateEffective.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, BankDateHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (BankDateHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, BankDateHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, CaptureDateHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (CaptureDateHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, CaptureDateHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, ExclTaxHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (ExclTaxHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, ExclTaxHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, TaxHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (TaxHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, TaxHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, InclTaxHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (InclTaxHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, InclTaxHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, TaxPercHeader.Text);
                _lExcelview.setColWidth(_lColumnCnter, (TaxPercHeader.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, TaxPercHeader.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, DR.Text);
                _lExcelview.setColWidth(_lColumnCnter, (DR.Width / 9));
                _lExcelview.setColAlignment(_lColumnCnter++, DR.TextAlign);

                _lExcelview.setCellValue(rows, _lColumnCnter, CR.Text);
                _lExcelview.setColWidth(_lColumnCnter, (CR.Width / 9));
                // The last column is written without moving the counter on.
                _lExcelview.setColAlignment(_lColumnCnter, CR.TextAlign);

                // Data starts on the next row.
                rows++;


                // The tag of the parent whose group is still open.
                TagStruct lBucket = new TagStruct();

                // iterate through all regions
                for (int ii = 0; ii < lTempTrialBlnce.Length; ii++)
                {

                    // reset column counter
                    _lColumnCnter = 1;
                    // Font is compared by reference, so only rows built with the shared bold font
                    // get bold formatting.
                    if (lTempTrialBlnce[ii].Font == mFontBold)
                    {
                        // Bold rows use the size of the shared bold font.
                        _lExcelview.setRowFontBold(rows);
                        _lExcelview.setRowFontSize(rows, (int)mFontBold.SizeInPoints);
                    }

                    // check if region is open and last line belongs to that then close
                    if ((currScreen > 0) && (!string.IsNullOrEmpty(lBucket.GLCode)) && (((TagStruct)lTempTrialBlnce[ii].Tag).GLCode != lBucket.GLCode))
                    {
                        // Groups the details when the GL code changes. Example: a parent on row 10
                        // opens a group at row 11, and row 15 with another code groups rows 11 to
                        // 14.
                        _lExcelview.group(currScreen, rows - 1);
                        // No group is open after this.
                        currScreen = -1;
                        // Cleared with the group.
                        lBucket = new TagStruct();
                    }

                    // determine if line is an expanded parent
                    if ((lTempTrialBlnce[ii].SubItems.Count > 0) && (lTempTrialBlnce[ii].SubItems[0] != null) && !string.IsNullOrEmpty(lTempTrialBlnce[ii].SubItems[0].Text) && lTempTrialBlnce[ii].SubItems[0].Text.StartsWith("-"))
                    {
                        // A new parent closes the open group first.
                        if (currScreen > 0)
                        {
                            // Groups the previous parent's rows.
                            _lExcelview.group(currScreen, rows - 1);
                        }

                        // The group starts on the row after the expanded parent, so the parent
                        // stays visible when collapsed.
                        currScreen = (rows + 1);

                        // This parent's tag decides when its group ends.
                        lBucket = (TagStruct)lTempTrialBlnce[ii].Tag;

                        // Expanded parents are bold.
                        _lExcelview.setRowFontBold(rows);
                    }

                    // First cell, the debtor or caption.
                    if ((lTempTrialBlnce[ii].SubItems.Count > 0) && (lTempTrialBlnce[ii].SubItems[0] != null))
                    {
                        string lValue = lTempTrialBlnce[ii].SubItems[0].Text;
                        if (!string.IsNullOrEmpty(lValue) && lValue.StartsWith("-"))
                        {
                            // The leading "-" expand marker is removed from expanded parents in
                            // the exported text.
                            _lExcelview.setCellValue(rows, _lColumnCnter, lValue.Substring(1).Trim());
                        }
                        else
                        {
                            // Other captions are written unchanged, including any "+" marker.
                            _lExcelview.setCellValue(rows, _lColumnCnter, lValue);
                        }
                    }
                    // Moves to the next column.
                    _lColumnCnter++;

                    // GL code cell.
                    if ((lTempTrialBlnce[ii].SubItems.Count > 1) && (lTempTrialBlnce[ii].SubItems[1] != null))
                    {
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[1].Text);
                    }
                    // Each cell is written only when the row has it, and the column still moves
                    // on.
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 2) && (lTempTrialBlnce[ii].SubItems[2] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[2].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 3) && (lTempTrialBlnce[ii].SubItems[3] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[3].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 4) && (lTempTrialBlnce[ii].SubItems[4] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[4].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 5) && (lTempTrialBlnce[ii].SubItems[5] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[5].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 6) && (lTempTrialBlnce[ii].SubItems[6] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[6].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 7) && (lTempTrialBlnce[ii].SubItems[7] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[7].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 8) && (lTempTrialBlnce[ii].SubItems[8] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[8].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 9) && (lTempTrialBlnce[ii].SubItems[9] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[9].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 10) && (lTempTrialBlnce[ii].SubItems[10] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[10].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 11) && (lTempTrialBlnce[ii].SubItems[11] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[11].Text);
                    _lColumnCnter++;

                    if ((lTempTrialBlnce[ii].SubItems.Count > 12) && (lTempTrialBlnce[ii].SubItems[12] != null))
                        _lExcelview.setCellValue(rows, _lColumnCnter, lTempTrialBlnce[ii].SubItems[12].Text);
                    _lColumnCnter++;

                    // Next spreadsheet row.
                    rows++;
                }
                // Any group still open at the last row is not closed, so its rows are not grouped.
                _lExcelview.collapseRows();
                // Shows the finished spreadsheet.
                _lExcelview.showExcel();
                // Success is set only after the spreadsheet is shown.
                returnValue = true;
            }
            catch (Exception ex)
            {
                // Logged only, and false is returned.
                DBServer.WriteLog(ex);
            }
            // The caller ignores this result.
            return returnValue;
        }

        /// <summary>
        /// Writes the venue name, the report title, the generation time and any description lines,
        /// moving pRow past each one and leaving one blank row before the descriptions.
        /// </summary>
        private void printHeaderInfo(DorraVan.ClosedXML pExcelview, string pReportString, List<string> pDescription, ref int pRow)
        {
            // All header text goes in column 1.
            int _lColumnCnter = 1;

            pExcelview.setRowFontBold(pRow);
            pExcelview.setRowFontSize(pRow, 10);
            // The venue name goes first, bold at size 10.
            pExcelview.setCellValue(pRow, _lColumnCnter, SdlCache.ActiveVenueName);
            // Next row.
            pRow++;

            /////////////////////////body///////////////////
            pExcelview.setRowFontBold(pRow);
            pExcelview.setRowFontSize(pRow, 8);
            pExcelview.setColAlignment(_lColumnCnter, HorizontalAlignment.Left);
            // The report title goes on the second row.
            pExcelview.setCellValue(pRow, _lColumnCnter, pReportString);
            pRow++;

            pExcelview.setRowFontSize(pRow, 8);
            pExcelview.setRowFontBold(pRow);
            pExcelview.setColAlignment(_lColumnCnter, HorizontalAlignment.Left);
            // Generation time in "dd/MM/yyyy  HH:mm:ss" form, with two spaces before the time.
            pExcelview.setCellValue(pRow, _lColumnCnter, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            pRow++;
            // One blank row after the header.
            pRow++;

            // Null or empty writes nothing more.
            if (pDescription != null && pDescription.Count > 0)
            {
                foreach (string lDesc in pDescription)
                {

                    // One description per row.
                    pExcelview.setCellValue(pRow, _lColumnCnter, lDesc);
                    pRow++;
                }
            }
        }

        /// <summary>
        /// Replaces every row at once. BeginUpdate and EndUpdate hold back redrawing until the new
        /// rows are all in place.
        /// </summary>
        private void updateListView(ListViewItem[] pItems)
        {
            // Drawing is suspended during the swap.
            TrialBalanceListView.BeginUpdate();
            // Removes every current row.
            TrialBalanceListView.Items.Clear();
            // Adds the new rows in order.
            TrialBalanceListView.Items.AddRange(pItems);
            // Drawing resumes once.
            TrialBalanceListView.EndUpdate();
        }
        #endregion

        /// <summary>
        /// Pads a number to two digits. Example: 7 becomes "07", 12 stays "12". Negative values
        /// also get the "0" in front.
        /// </summary>
        private String alterDate(int pDte)
        {
            // Result text.
            string lReturnStr;

            // Single-digit values get a "0" in front.
            if (pDte < 10)
            {
                lReturnStr = "0" + pDte.ToString();
            }
            else
            {
                // Values of 10 and above are unchanged.
                lReturnStr = pDte.ToString();
            }
            // Two or more characters.
            return lReturnStr;
        }

        #region Events

        /// <summary>
        /// Runs the export when the button is clicked.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            // A guard of its own, around an export that already logs its own failures.
            try
            {
                // Its result is not used.
                DoExport();
            }
            catch (Exception exc)
            {
                // Logged only.
                DBServer.WriteLog(exc);
            }


        }
        #endregion

        /// <summary>
        /// Releases the component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal and when the container exists.
            if (disposing && (components != null))
            {
                // Releases the container's components.
                components.Dispose();
            }
            // The base form releases its own resources.
            base.Dispose(disposing);
        }

        #region SDL
        /// <summary>
        /// Creates the labels, the buttons and the list view with its thirteen columns, fixes the
        /// form and list sizes, and wires the double-click, export and close handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.ExportButton = new System.Windows.Forms.Button();
            this.CloseNoLabel = new System.Windows.Forms.Label();
            this.CloseDateLabel = new System.Windows.Forms.Label();
            this.TrialBalanceListView = new System.Windows.Forms.ListView();
            this.DebtorHeader = new System.Windows.Forms.ColumnHeader();
            this.SalesGLCodeHeader = new System.Windows.Forms.ColumnHeader();
            this.SalesGLDescHeader = new System.Windows.Forms.ColumnHeader();
            this.FolioColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DateEffective = new System.Windows.Forms.ColumnHeader();
            this.BankDateHeader = new System.Windows.Forms.ColumnHeader();
            this.CaptureDateHeader = new System.Windows.Forms.ColumnHeader();
            this.ExclTaxHeader = new System.Windows.Forms.ColumnHeader();
            this.TaxHeader = new System.Windows.Forms.ColumnHeader();
            this.InclTaxHeader = new System.Windows.Forms.ColumnHeader();
            this.TaxPercHeader = new System.Windows.Forms.ColumnHeader();
            this.DR = new System.Windows.Forms.ColumnHeader();
            this.CR = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ExportButton
            // 
            this.ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ExportButton.Location = new System.Drawing.Point(843, 700);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(75, 25);
            this.ExportButton.TabIndex = 153;
            this.ExportButton.Text = "Export";
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // CloseNoLabel
            // 
            this.CloseNoLabel.AutoSize = true;
            this.CloseNoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseNoLabel.Location = new System.Drawing.Point(243, 6);
            this.CloseNoLabel.Name = "CloseNoLabel";
            this.CloseNoLabel.Size = new System.Drawing.Size(116, 18);
            this.CloseNoLabel.TabIndex = 152;
            this.CloseNoLabel.Text = "Close Number : ";
            // 
            // CloseDateLabel
            // 
            this.CloseDateLabel.AutoSize = true;
            this.CloseDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseDateLabel.Location = new System.Drawing.Point(14, 6);
            this.CloseDateLabel.Name = "CloseDateLabel";
            this.CloseDateLabel.Size = new System.Drawing.Size(91, 18);
            this.CloseDateLabel.TabIndex = 151;
            this.CloseDateLabel.Text = "Close date : ";
            // 
            // TrialBalanceListView
            // 
            this.TrialBalanceListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TrialBalanceListView.Columns.AddRange(new[] {
            this.DebtorHeader,
            this.SalesGLCodeHeader,
            this.SalesGLDescHeader,
            this.FolioColumnHeader,
            this.DateEffective,
            this.BankDateHeader,
            this.CaptureDateHeader,
            this.ExclTaxHeader,
            this.TaxHeader,
            this.InclTaxHeader,
            this.TaxPercHeader,
            this.DR,
            this.CR});
            this.TrialBalanceListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TrialBalanceListView.FullRowSelect = true;
            this.TrialBalanceListView.GridLines = true;
            this.TrialBalanceListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.TrialBalanceListView.HideSelection = false;
            this.TrialBalanceListView.Location = new System.Drawing.Point(12, 28);
            this.TrialBalanceListView.MaximumSize = new System.Drawing.Size(992, 666);
            this.TrialBalanceListView.MinimumSize = new System.Drawing.Size(992, 666);
            this.TrialBalanceListView.MultiSelect = false;
            this.TrialBalanceListView.Name = "TrialBalanceListView";
            this.TrialBalanceListView.Size = new System.Drawing.Size(992, 666);
            this.TrialBalanceListView.TabIndex = 150;
            this.TrialBalanceListView.UseCompatibleStateImageBehavior = false;
            this.TrialBalanceListView.View = System.Windows.Forms.View.Details;
            this.TrialBalanceListView.DoubleClick += new System.EventHandler(this.TrialBalanceListView_DoubleClick);
            // 
            // DebtorHeader
            // 
            this.DebtorHeader.Text = "Debtor";
            this.DebtorHeader.Width = 80;
            // 
            // SalesGLCodeHeader
            // 
            this.SalesGLCodeHeader.Text = "GL Code";
            this.SalesGLCodeHeader.Width = 67;
            // 
            // SalesGLDescHeader
            // 
            this.SalesGLDescHeader.Text = "GL Description";
            this.SalesGLDescHeader.Width = 98;
            // 
            // FolioColumnHeader
            // 
            this.FolioColumnHeader.Text = "Folio";
            this.FolioColumnHeader.Width = 44;
            // 
            // DateEffective
            // 
            this.DateEffective.Text = "Effective Date";
            this.DateEffective.Width = 58;
            // 
            // BankDateHeader
            // 
            this.BankDateHeader.Text = "Bank Date";
            this.BankDateHeader.Width = 58;
            // 
            // CaptureDateHeader
            // 
            this.CaptureDateHeader.Text = "Capture Date";
            this.CaptureDateHeader.Width = 58;
            // 
            // ExclTaxHeader
            // 
            this.ExclTaxHeader.Text = "Excl. Tax";
            this.ExclTaxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ExclTaxHeader.Width = 84;
            // 
            // TaxHeader
            // 
            this.TaxHeader.Text = "Tax";
            this.TaxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TaxHeader.Width = 84;
            // 
            // InclTaxHeader
            // 
            this.InclTaxHeader.Text = "Incl. Tax";
            this.InclTaxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.InclTaxHeader.Width = 84;
            // 
            // TaxPercHeader
            // 
            this.TaxPercHeader.Text = "Tax %";
            this.TaxPercHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TaxPercHeader.Width = 84;
            // 
            // DR
            // 
            this.DR.Text = "DR";
            this.DR.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.DR.Width = 85;
            // 
            // CR
            // 
            this.CR.Text = "CR";
            this.CR.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.CR.Width = 85;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(924, 700);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 156;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // TrialBalance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ExportButton);
            this.Controls.Add(this.CloseNoLabel);
            this.Controls.Add(this.CloseDateLabel);
            this.Controls.Add(this.TrialBalanceListView);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "TrialBalance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
