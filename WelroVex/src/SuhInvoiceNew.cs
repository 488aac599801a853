/*
 * Shows a dialog that lists uninvoiced charges and payments and turns the checked ones into a
 * saved tax invoice, or into a pro-forma document that is not saved. The caller picks the mode
 * after construction. initRes fills the list from a folio under one responsibility type, and
 * initAccounting fills it from an account's transactions that belong to no reservation. Each list
 * row keeps its transaction ID as an int in its Tag, and both button handlers read the checked
 * rows' Tags back. The mIgnore flag is shared by the check-box handlers so that bulk check changes
 * made in code skip the per-row logic. The Show Commission box reloads the list, and mAccountID
 * decides which loader runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static JalvaVel.SdlDB;
using SharedUtils;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// A form for one folio or one account. initRes or initAccounting must run after the
    /// constructor, because both write to controls that InitializeComponent creates and they set
    /// the fields that every later handler reads.
    /// </summary>
    public class SuhInvoiceNew : FormTemplate
    {
        /// <summary>
        /// Holds the folio the form was opened for. It stays null in account mode and when initRes
        /// receives null, so every folio query and the non-account invoice branch depend on initRes
        /// having been given a reservation.
        /// </summary>
        private SdhReservation mRes = null;
        /// <summary>
        /// Holds the responsibility mode. It selects the WHERE clause in loadTransactions and
        /// decides how the invoice's reservation, account, contact and comments are filled in the
        /// non-account branch.
        /// </summary>
        private InvResp mType;
        /// <summary>
        /// Set while code changes check states itself, so the ItemCheck handlers skip their own
        /// logic instead of reacting to each row.
        /// </summary>
        private bool mIgnore = false;
        /// <summary>
        /// Set to true only by initAccounting. It sends both the invoice and pro-forma handlers
        /// into their account branches.
        /// </summary>
        private bool mIsAccount = false;
        /// <summary>
        /// Read once by the field initializer, before the constructor body runs. It is used only to
        /// get the account number for the venue's own account.
        /// </summary>
        private SdlVenueInfo mActiveVenue = DBServer.GetActiveVenue();
        /// <summary>
        /// Stays -1 unless initAccounting sets it. ShowCommCheckBox_CheckedChanged treats any
        /// positive value as account mode, and the invoice handler uses it as the account when the
        /// invoice carries none.
        /// </summary>
        int mAccountID = -1;

        private Label DescriptionLabel;
        private GroupBox TransGroupBox;
        private GroupBox ContactGroupBox;
        private Button CloseButton;
        private ListView ChargePayListView;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private CheckBox SelectAllCheckBox;
        private ListView GuestListView;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private GroupBox CommentsGroupBox;
        private TextBox CommentsTextBox;
        private CheckBox ShowCommCheckBox;
        private FennolioEmailDisplayButton ProFormaFennolioEmailDisplayButton;
        private FennolioEmailDisplayButton InvoiceFennolioEmailDisplayButton;
        private ColumnHeader columnHeader12;
        private DateTimePicker dateTimePickerIssueDate;
        private Label label1;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The designer call creates and wires every control. No data is loaded here; loading waits
        /// for one of the init methods.
        /// </summary>
        public SuhInvoiceNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the form for a folio. Nothing is loaded when resObj is null. Only the Other and
        /// Group modes enable guest picking.
        /// </summary>
        public void initRes(SdhReservation resObj, InvResp pType)
        {
            // mType is set before the null check, so the mode is recorded even when no reservation
            // is given and the rest of the setup is skipped.
            mType = pType;
            if (resObj != null)
            {
                mRes = resObj;
                string desc = "";
                switch (pType)
                {
                    // Builds text such as "Folio : 1234 - <first> <last>". The contact is fetched
                    // from the cache twice, once for each name part.
                    case InvResp.Guest:
                        desc = "Folio : " + mRes.ReservationID.ToString() + " - " + SdlCache.GetContact(mRes.ContactID).Firstname + " " + SdlCache.GetContact(mRes.ContactID).Lastname;
                        DescriptionLabel.Text = desc;
                        break;
                    case InvResp.Account:
                        // In account mode the reservation's AgentID names the account. Its number
                        // and name come first, and the folio and guest follow in brackets.
                        desc = "Account Number : " + DBServer.GetAccountNumber(mRes.AgentID) + " - " + DBServer.GetAccountName(mRes.AgentID);
                        desc += "(Folio : " + mRes.ReservationID.ToString() + " - " + SdlCache.GetContact(mRes.ContactID).Firstname + " " + SdlCache.GetContact(mRes.ContactID).Lastname + ")";
                        DescriptionLabel.Text = desc;
                        break;
                    case InvResp.Other:
                        desc = "Other Guest responsible for invoice of Folio : " + mRes.ReservationID.ToString() + " - " + SdlCache.GetContact(mRes.ContactID).Firstname + " " + SdlCache.GetContact(mRes.ContactID).Lastname;
                        DescriptionLabel.Text = desc;
                        // Only these two modes enable the guest list. Passing false lists every
                        // other in-house reservation, so any checked-in guest can be chosen to
                        // take the invoice.
                        GuestListView.Enabled = true;
                        loadGuests(false);
                        break;
                    case InvResp.Group:
                        desc = "Group Name: " + mRes.GroupName;
                        DescriptionLabel.Text = desc;
                        GuestListView.Enabled = true;
                        loadGuests(true);
                        break;
                    default:
                        break;
                }
                mType = pType;
                // This must run after mRes is assigned, because every query branch in
                // loadTransactions reads mRes. It also reads the current Show Commission state.
                loadTransactions(pType);
                // The issue date defaults to the current time. The invoice handler later checks
                // the chosen value against the latest accounting close.
                dateTimePickerIssueDate.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Sets up account mode. The guest panel is hidden, and the comments box is pre-filled with
        /// the account name because an invoice needs comments.
        /// </summary>
        public void initAccounting(int accountID, bool all)
        {
            // Both fields are set before the list loads, so a later Show Commission toggle and
            // both button handlers take the account paths.
            mIsAccount = true;
            mAccountID = accountID;
            // The guest panel is hidden because an account invoice is made out with no reservation
            // and no contact.
            ContactGroupBox.Visible = false;
            CommentsGroupBox.Visible = true;
            string accNo = "";
            string accDescription = "";
            // The venue's own account is read from the cache and the active venue instead of being
            // loaded.
            if (accountID == SdlCache.ActiveVenueAccountID)
            {
                accDescription = SdlCache.ActiveVenueName;
                // Only the account number comes from the active venue. The description uses the
                // cached venue name.
                accNo = mActiveVenue.AccountNumber;
            }
            else
            {
                // Any other account is loaded from the server to get its number and name.
                SdlAccount tmpAcc = DBServer.LoadAccount(accountID);
                accNo = tmpAcc.AccountNumber;
                accDescription = tmpAcc.name;
            }
            CommentsTextBox.Text = accDescription;
            // The "Account Number" prefix is left out when the account has no number.
            DescriptionLabel.Text = (string.IsNullOrEmpty(accNo) ? "" : "Account Number : " + accNo + " - ") + accDescription;
            // The list is filled only after the description and comments are set. The Show
            // Commission handler later calls the same loader with the stored mAccountID.
            loadAccountTransactions(accountID, all);
            dateTimePickerIssueDate.Value = DateTime.Now;
        }

        /// <summary>
        /// Releases the designer's component container when disposing, then lets the base form
        /// release the controls.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates the controls, applies their layout and text from the form's resources, and wires
        /// the handlers. ShowCommCheckBox is set to checked before its CheckedChanged handler is
        /// attached, so that initial state triggers no reload. Both check lists use check boxes
        /// whose ItemCheck handlers drive the guest selection and the button state.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceNew));
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.TransGroupBox = new System.Windows.Forms.GroupBox();
            this.ShowCommCheckBox = new System.Windows.Forms.CheckBox();
            this.SelectAllCheckBox = new System.Windows.Forms.CheckBox();
            this.ChargePayListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.ContactGroupBox = new System.Windows.Forms.GroupBox();
            this.GuestListView = new System.Windows.Forms.ListView();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.CommentsGroupBox = new System.Windows.Forms.GroupBox();
            this.CommentsTextBox = new System.Windows.Forms.TextBox();
            this.ProFormaFennolioEmailDisplayButton = new WelroVex.FennolioEmailDisplayButton();
            this.InvoiceFennolioEmailDisplayButton = new WelroVex.FennolioEmailDisplayButton();
            this.dateTimePickerIssueDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.TransGroupBox.SuspendLayout();
            this.ContactGroupBox.SuspendLayout();
            this.CommentsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            resources.ApplyResources(this.DescriptionLabel, "DescriptionLabel");
            this.DescriptionLabel.Name = "DescriptionLabel";
            // 
            // TransGroupBox
            // 
            resources.ApplyResources(this.TransGroupBox, "TransGroupBox");
            this.TransGroupBox.Controls.Add(this.ShowCommCheckBox);
            this.TransGroupBox.Controls.Add(this.SelectAllCheckBox);
            this.TransGroupBox.Controls.Add(this.ChargePayListView);
            this.TransGroupBox.Name = "TransGroupBox";
            this.TransGroupBox.TabStop = false;
            // 
            // ShowCommCheckBox
            // 
            this.ShowCommCheckBox.Checked = true;
            this.ShowCommCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ShowCommCheckBox, "ShowCommCheckBox");
            this.ShowCommCheckBox.Name = "ShowCommCheckBox";
            this.ShowCommCheckBox.CheckedChanged += new System.EventHandler(this.ShowCommCheckBox_CheckedChanged);
            // 
            // SelectAllCheckBox
            // 
            resources.ApplyResources(this.SelectAllCheckBox, "SelectAllCheckBox");
            this.SelectAllCheckBox.Name = "SelectAllCheckBox";
            this.SelectAllCheckBox.CheckedChanged += new System.EventHandler(this.SelectAllCheckBox_CheckedChanged);
            // 
            // ChargePayListView
            // 
            resources.ApplyResources(this.ChargePayListView, "ChargePayListView");
            this.ChargePayListView.CheckBoxes = true;
            this.ChargePayListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.ChargePayListView.FullRowSelect = true;
            this.ChargePayListView.GridLines = true;
            this.ChargePayListView.Name = "ChargePayListView";
            this.ChargePayListView.UseCompatibleStateImageBehavior = false;
            this.ChargePayListView.View = System.Windows.Forms.View.Details;
            this.ChargePayListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ChargePayListView_ItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // ContactGroupBox
            // 
            resources.ApplyResources(this.ContactGroupBox, "ContactGroupBox");
            this.ContactGroupBox.Controls.Add(this.GuestListView);
            this.ContactGroupBox.Name = "ContactGroupBox";
            this.ContactGroupBox.TabStop = false;
            // 
            // GuestListView
            // 
            resources.ApplyResources(this.GuestListView, "GuestListView");
            this.GuestListView.CheckBoxes = true;
            this.GuestListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader11,
            this.columnHeader12});
            this.GuestListView.FullRowSelect = true;
            this.GuestListView.GridLines = true;
            this.GuestListView.Name = "GuestListView";
            this.GuestListView.UseCompatibleStateImageBehavior = false;
            this.GuestListView.View = System.Windows.Forms.View.Details;
            this.GuestListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.GuestListView_ItemCheck);
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader10
            // 
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            // 
            // columnHeader11
            // 
            resources.ApplyResources(this.columnHeader11, "columnHeader11");
            // 
            // columnHeader12
            // 
            resources.ApplyResources(this.columnHeader12, "columnHeader12");
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // CommentsGroupBox
            // 
            resources.ApplyResources(this.CommentsGroupBox, "CommentsGroupBox");
            this.CommentsGroupBox.Controls.Add(this.CommentsTextBox);
            this.CommentsGroupBox.Name = "CommentsGroupBox";
            this.CommentsGroupBox.TabStop = false;
            // 
            // CommentsTextBox
            // 
            resources.ApplyResources(this.CommentsTextBox, "CommentsTextBox");
            this.CommentsTextBox.Name = "CommentsTextBox";
            // 
            // ProFormaFennolioEmailDisplayButton
            // 
            resources.ApplyResources(this.ProFormaFennolioEmailDisplayButton, "ProFormaFennolioEmailDisplayButton");
            this.ProFormaFennolioEmailDisplayButton.ButtonEnabled = true;
            this.ProFormaFennolioEmailDisplayButton.ButtonText = "Pro-forma";
            this.ProFormaFennolioEmailDisplayButton.Name = "ProFormaFennolioEmailDisplayButton";
            this.ProFormaFennolioEmailDisplayButton.RadioButton1Text = "Email";
            this.ProFormaFennolioEmailDisplayButton.RadioButton2Text = "Display";
            this.ProFormaFennolioEmailDisplayButton.evButtonClick += new WelroVex.FennolioEmailDisplayButton.delButtonClick(this.ProFormaFennolioEmailDisplayButton_evButtonClick);
            // 
            // InvoiceFennolioEmailDisplayButton
            // 
            resources.ApplyResources(this.InvoiceFennolioEmailDisplayButton, "InvoiceFennolioEmailDisplayButton");
            this.InvoiceFennolioEmailDisplayButton.ButtonEnabled = true;
            this.InvoiceFennolioEmailDisplayButton.ButtonText = "Invoice";
            this.InvoiceFennolioEmailDisplayButton.Name = "InvoiceFennolioEmailDisplayButton";
            this.InvoiceFennolioEmailDisplayButton.RadioButton1Text = "Email";
            this.InvoiceFennolioEmailDisplayButton.RadioButton2Text = "Display";
            this.InvoiceFennolioEmailDisplayButton.evButtonClick += new WelroVex.FennolioEmailDisplayButton.delButtonClick(this.InvoiceFennolioEmailDisplayButton_evButtonClick);
            // 
            // dateTimePickerIssueDate
            // 
            resources.ApplyResources(this.dateTimePickerIssueDate, "dateTimePickerIssueDate");
            this.dateTimePickerIssueDate.Name = "dateTimePickerIssueDate";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SuhInvoiceNew
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dateTimePickerIssueDate);
            this.Controls.Add(this.InvoiceFennolioEmailDisplayButton);
            this.Controls.Add(this.ProFormaFennolioEmailDisplayButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.TransGroupBox);
            this.Controls.Add(this.ContactGroupBox);
            this.Controls.Add(this.CommentsGroupBox);
            this.Name = "SuhInvoiceNew";
            this.TransGroupBox.ResumeLayout(false);
            this.ContactGroupBox.ResumeLayout(false);
            this.CommentsGroupBox.ResumeLayout(false);
            this.CommentsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Events
        /// <summary>
        /// Closes without saving anything.
        /// </summary>
        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Loads uninvoiced, uncancelled transactions posted to the account that belong to no
        /// reservation. Floating expenses are always excluded. Commissions are excluded only when
        /// Show Commission is not ticked.
        /// </summary>
        private void loadAccountTransactions(int accountID, bool all)
        {
            // i becomes the image index of each new row and rises by one for every row returned.
            int i = 0;
            try
            {
                // Product, payment and levy descriptions are resolved in SQL. The columns are ID,
                // date, product, payment, levy, comments and amount, and the indexes below rely on
                // this order.
                string sql = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,(CASE WHEN SdTransactions.ProductID IS NOT NULL THEN (SELECT P.Description FROM SdlProducts P WHERE P.ProductID = SdTransactions.ProductID) END) AS ProductDescription,(CASE WHEN SdTransactions.PaymentTypeID IS NOT NULL THEN (SELECT PT.Description FROM SdlPaymentTypes PT WHERE PT.PaymentTypeID = SdTransactions.PaymentTypeID) END) AS PaymentDescription,(CASE WHEN SdTransactions.LevyID IS NOT NULL THEN (SELECT L.Description FROM SdlLevies L WHERE L.LevyID = SdTransactions.LevyID) END) AS LevyDescription,SdTransactions.Comments,SdTransactions.Amount FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND AccountID=" + accountID.ToString() + " AND ReservationID IS NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ") AND (SdTransactions.ExpenseTypeID IS NULL OR SdTransactions.ExpenseTypeID<>" + ((int)ExpenseTypeIds.Floating).ToString() + ")";
                // When Show Commission is ticked this filter is skipped and commission rows stay
                // in the list. Floating expenses are removed in both cases.
                if (!ShowCommCheckBox.Checked)
                {
                    sql += " AND (SdTransactions.ExpenseTypeID IS NULL OR SdTransactions.ExpenseTypeID<>" + ((int)ExpenseTypeConsts.Commissions).ToString() + ")";
                }
                // Rows are listed oldest first by effective date.
                sql += " ORDER BY SdTransactions.DateEffective";
                DataTable dt = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sql));
                i = 0;
                // BeginUpdate pauses repainting while the list is cleared and refilled, and
                // EndUpdate redraws it once at the end.
                ChargePayListView.BeginUpdate();
                ChargePayListView.Items.Clear();
                // Unlike loadTransactions, this loop adds every returned row, with no duplicate
                // check and no per-row IsInvoiced call.
                foreach (DataRow dr in dt.Rows)
                {
                    // The first column's text is empty, so that cell only holds the row's check
                    // box.
                    ListViewItem current = new ListViewItem("", i);
                    // The date shows the day, the full month name and a two-digit year.
                    current.SubItems.Add(SQLGetDateTime(dr[1]).ToString("dd MMMM yy"));
                    // These checks follow the same priority and colours as loadTransactions, but
                    // test description text instead of IDs.
                    if (!string.IsNullOrEmpty(SQLGetString(dr[2])))
                    {
                        current.SubItems.Add(SQLGetString(dr[2]) + " - " + SQLGetString(dr[5]));
                        current.ForeColor = Color.Green;
                    }
                    else if (!string.IsNullOrEmpty(SQLGetString(dr[3])))
                    {
                        current.SubItems.Add(SQLGetString(dr[3]) + " - " + SQLGetString(dr[5]));
                        current.ForeColor = Color.Blue;
                    }
                    else if (!string.IsNullOrEmpty(SQLGetString(dr[4])))
                    {
                        current.SubItems.Add(SQLGetString(dr[4]) + " - " + SQLGetString(dr[5]));
                        current.ForeColor = Color.Green;
                    }
                    else
                    {
                        current.SubItems.Add(SQLGetString(dr[5]));
                        current.ForeColor = Color.Orange;
                    }
                    // The amount is shown with two fixed decimals.
                    current.SubItems.Add(SQLGetDecimal(dr[6]).ToString("0.00"));
                    // The Tag holds the transaction ID as an int, and both button handlers cast it
                    // back.
                    current.Tag = SQLGetId(dr[0]);
                    ChargePayListView.Items.Add(current);
                    i++;
                }
                ChargePayListView.EndUpdate();
            }
            catch (Exception err)
            {
                // Any failure is rethrown with a fixed message, and the original error is kept as
                // the inner exception.
                throw new Exception("Could not load Transactions", err);
            }
        }

        /// <summary>
        /// Fills the list with uninvoiced, uncancelled transactions for the current responsibility
        /// type. A transaction counts as invoiced when it is linked to an invoice that is not
        /// cancelled.
        /// </summary>
        private void loadTransactions(InvResp pType)
        {
            int i = 0;
            string sql;
            string add = "";
            try
            {
                // An InvResp value outside the four cases leaves add empty. The query then has no
                // WHERE clause and lists every transaction.
                switch (pType)
                {
                    // Guest and Other share one query. It takes only folio transactions that are
                    // not posted to an account (AccountID IS NULL).
                    case InvResp.Guest:
                    case InvResp.Other:
                        add = " WHERE Cancel_TransactionID IS NULL AND AccountID IS NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ")";
                        // Guest and Other list the same folio's transactions. The two modes differ
                        // only in who the invoice is made out to.
                        add += " AND ReservationID=" + mRes.ReservationID.ToString();
                        break;
                    case InvResp.Account:
                        // For a group folio, every reservation in the group is included through
                        // the join on Group_ReservationID. Otherwise only this reservation is
                        // used.
                        if (mRes.GroupReservationFolio > 0)
                        {
                            // Commission rows are kept only while Show Commission is ticked. When
                            // it is not ticked they are filtered out, but rows with no expense
                            // type still appear.
                            if (ShowCommCheckBox.Checked)
                            {
                                add = " LEFT OUTER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID="
                                    + mRes.GroupReservationFolio.ToString() + " AND Cancel_TransactionID IS NULL AND AccountID="
                                    + mRes.AgentID.ToString() + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ")";
                            }
                            else
                            {
                                // This is the same query as the branch above, with the commission
                                // exclusion added at the end.
                                add = " LEFT OUTER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID="
                                    + mRes.GroupReservationFolio.ToString() + " AND Cancel_TransactionID IS NULL AND AccountID="
                                    + mRes.AgentID.ToString() + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ") AND (ExpenseTypeID<>" + ((int)ExpenseTypeConsts.Commissions).ToString() + " OR ExpenseTypeID IS NULL)";
                            }
                        }
                        else
                        {
                            if (ShowCommCheckBox.Checked)
                            {
                                add = " WHERE ReservationID=" + mRes.ReservationID.ToString() + " AND Cancel_TransactionID IS NULL AND AccountID=" + mRes.AgentID.ToString() + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ")";
                            }
                            else
                            {
                                add = " WHERE ReservationID=" + mRes.ReservationID.ToString() + " AND Cancel_TransactionID IS NULL AND AccountID=" + mRes.AgentID.ToString() + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ") AND (ExpenseTypeID<>" + ((int)ExpenseTypeConsts.Commissions).ToString() + " OR ExpenseTypeID IS NULL)";
                            }
                        }
                        break;
                    case InvResp.Group:
                        // With no group folio set (zero or negative), group mode falls back to
                        // this reservation's own unaccounted transactions.
                        if (mRes.GroupReservationFolio > 0)
                        {
                            add = " LEFT OUTER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE Group_ReservationID=" + mRes.GroupReservationFolio.ToString() + " AND Cancel_TransactionID IS NULL AND AccountID IS NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ")";
                        }
                        else
                        {
                            add = " WHERE ReservationID=" + mRes.ReservationID.ToString() + " AND Cancel_TransactionID IS NULL AND AccountID IS NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SQLBoolean(false) + ")";
                        }
                        break;
                }
                // The LEFT OUTER JOIN to SxInvoiceTransaction can return one transaction once per
                // invoice link. For example, a transaction with two cancelled invoice links comes
                // back twice, which is why the loop below drops repeated IDs.
                sql = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.LevyID,SdTransactions.Comments,SdTransactions.Amount FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID" + add + " ORDER BY SdTransactions.DateEffective";
                DataTable dt = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sql));
                i = 0;
                // HashSet.Add returns false for an ID that has already been seen, so each
                // transaction is shown at most once.
                HashSet<int> seenIds = new HashSet<int>();
                ChargePayListView.BeginUpdate();
                ChargePayListView.Items.Clear();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row is checked again against the server, so a row invoiced after the
                    // query ran is left out. The image index i counts only the rows that are
                    // shown.
                    if (seenIds.Add(SQLGetId(dr[0])) && !DBServer.IsInvoiced(SQLGetId(dr[0])))
                    {
                        ListViewItem current = new ListViewItem("", i);
                        current.SubItems.Add(SQLGetDateTime(dr[1]).ToString("dd MMMM yy"));
                        // Description priority is product, then payment type, then levy, then
                        // comments alone. Sales and levies show green, payments blue, and
                        // uncategorised rows orange.
                        if (SQLGetId(dr[2]) > 0)
                        {
                            current.SubItems.Add(SdlCache.GetProductDescription(SQLGetId(dr[2])) + " - " + SQLGetString(dr[5]));
                            current.ForeColor = Color.Green;
                        }
                        else if (SQLGetId(dr[3]) > 0)
                        {
                            current.SubItems.Add(SdlCache.GetPaymentTypeDescription(SQLGetId(dr[3])) + " - " + SQLGetString(dr[5]));
                            current.ForeColor = Color.Blue;
                        }
                        else if (SQLGetId(dr[4]) > 0)
                        {
                            current.SubItems.Add(SdlCache.GetLevyDescription(SQLGetId(dr[4])) + " - " + SQLGetString(dr[5]));
                            current.ForeColor = Color.Green;
                        }
                        else
                        {
                            current.SubItems.Add(SQLGetString(dr[5]));
                            current.ForeColor = Color.Orange;
                        }
                        // Two fixed decimals are used, so 12.5 is shown as "12.50".
                        current.SubItems.Add(SQLGetDecimal(dr[6]).ToString("0.00"));
                        // The Tag holds the transaction ID as an int. The invoice and pro-forma
                        // handlers cast it back with (int).
                        current.Tag = SQLGetId(dr[0]);
                        ChargePayListView.Items.Add(current);
                        i++;
                    }
                }
                ChargePayListView.EndUpdate();
            }
            catch (Exception err)
            {
                // Any failure is rethrown with a fixed message, and the original error is kept as
                // the inner exception.
                throw new Exception("Could not load Transactions", err);
            }
        }

        private void SelectAllCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // With an empty list nothing happens, and the buttons keep their current state.
            if (ChargePayListView.Items.Count > 0)
            {
                // Saves and restores the flag instead of resetting it to false, so a caller that
                // already set it keeps it.
                bool preIgnore = mIgnore;
                // Setting Checked on each item raises ItemCheck. With the flag set,
                // ChargePayListView_ItemCheck returns at once for every row.
                mIgnore = true;
                if (SelectAllCheckBox.Checked)
                {
                    for (int i = 0; i < ChargePayListView.Items.Count; i++)
                    {
                        ChargePayListView.Items[i].Checked = true;
                    }
                    // Enables the buttons once for the whole list; ItemCheck is muted while the
                    // loop runs.
                    checkChangedButtonsEnable(true);
                }
                else
                {
                    for (int i = 0; i < ChargePayListView.Items.Count; i++)
                    {
                        ChargePayListView.Items[i].Checked = false;
                    }
                    // This is the only call that turns the invoice and pro-forma buttons off.
                    checkChangedButtonsEnable(false);
                }
                mIgnore = preIgnore;
            }
        }

        /// <summary>
        /// Lists checked-in reservations. In group mode it lists the whole group; otherwise it
        /// lists every other reservation, so a different guest can take the invoice.
        /// </summary>
        private void loadGuests(bool isGroup)
        {
            int i = 0;
            try
            {
                // Only reservations with the InHouse status are listed, whichever mode is used.
                string sql = "SELECT ReservationID, ContactID, ProductID FROM SdReservations WHERE ReservationStatusID=" + ((int)BelraBex.Enums.ReservationStatusConsts.InHouse).ToString();
                if (isGroup)
                {
                    // Group mode filters on this folio's GroupReservationFolio. The current
                    // reservation is listed too when it is in-house and in that group.
                    sql += " AND Group_ReservationID=" + mRes.GroupReservationFolio.ToString();
                }
                else
                {
                    // Other mode leaves out the current reservation, so a different guest must be
                    // chosen.
                    sql += " AND ReservationID<>" + mRes.ReservationID.ToString();
                }
                DataTable dt = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sql));
                i = 0;
                // Rows are added to the list without clearing it first.
                foreach (DataRow dr in dt.Rows)
                {
                    ListViewItem current = new ListViewItem("", i);
                    current.SubItems.Add(SQLGetId(dr[0]).ToString());
                    // The guest name is built from the contact cache as first name, a space, then
                    // last name.
                    current.SubItems.Add(SdlCache.GetContact(SQLGetId(dr[1])).Firstname + " " + SdlCache.GetContact(SQLGetId(dr[1])).Lastname);
                    current.SubItems.Add(SdlCache.GetProductName(SQLGetId(dr[2])));
                    // The Tag holds the reservation ID. The invoice handler reads it back as the
                    // chosen guest.
                    current.Tag = SQLGetId(dr[0]);
                    GuestListView.Items.Add(current);
                    i++;
                }
            }
            catch (Exception err)
            {
                // The error is rethrown with its own message, and the original is kept as the
                // inner exception.
                throw new Exception(err.Message, err);
            }
            // The invoice button is enabled only once there is at least one guest to pick.
            if (GuestListView.Items.Count > 0)
            {
                InvoiceFennolioEmailDisplayButton.ButtonEnabled = true;
            }
        }

        /// <summary>
        /// Keeps at most one guest checked, because the invoice is made out to a single
        /// reservation. ItemCheck runs before the change, so CheckedItems does not yet hold the
        /// clicked row.
        /// </summary>
        private void GuestListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!mIgnore)
            {
                // Clearing and re-checking rows below raises ItemCheck again. The flag stops that
                // from recursing.
                mIgnore = true;
                // For example, guest A is checked and the user checks guest B. CheckedItems still
                // counts 1, so A is cleared and B is set in code. Then the pending change checks B
                // again. Unchecking a guest, or checking one when none is checked, goes straight
                // through.
                if (e.NewValue == CheckState.Checked && GuestListView.CheckedItems.Count > 0)
                {
                    // Clears every guest, then re-checks only the clicked row by index.
                    uncheckGuests();
                    GuestListView.Items[e.Index].Checked = true;
                }
                // The flag is reset to false here, not restored to an earlier value, unlike the
                // Select All handler.
                mIgnore = false;
            }
        }

        /// <summary>
        /// Every row is unchecked, but only when at least one row is checked. Each change raises
        /// ItemCheck, which the caller mutes through mIgnore.
        /// </summary>
        private void uncheckGuests()
        {
            if (GuestListView.CheckedItems.Count > 0)
            {
                for (int i = 0; i < GuestListView.Items.Count; i++)
                {
                    GuestListView.Items[i].Checked = false;
                }
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so CheckedItems still shows the old
        /// state. When the count is zero, only the new value tells us whether this click checks the
        /// first row.
        /// </summary>
        private void ChargePayListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Set while Select All or another bulk change is running, so each row does not toggle
            // the buttons again.
            if (mIgnore)
            {
                return;
            }
            // This handler only ever turns the buttons on. Only the Select All path turns them
            // off.
            if (ChargePayListView.CheckedItems.Count > 0)
            {
                checkChangedButtonsEnable(true);
            }
            else
            {
                // When no row is checked yet, only a click that checks a row enables the buttons.
                // An unchecking event in that state changes nothing.
                if (e.NewValue == CheckState.Checked)
                {
                    checkChangedButtonsEnable(true);
                }
            }
        }

        private void checkChangedButtonsEnable(bool pEnable)
        {
            // The chained assignment gives both buttons the same enabled state.
            InvoiceFennolioEmailDisplayButton.ButtonEnabled = ProFormaFennolioEmailDisplayButton.ButtonEnabled = pEnable;
        }

        /// <summary>
        /// Reloads the list with the new commission filter. A positive account ID means the form
        /// was opened through initAccounting.
        /// </summary>
        private void ShowCommCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Account mode reloads with all set to true. Folio mode reloads with the stored mode
            // and reservation.
            if (mAccountID > 0)
            {
                loadAccountTransactions(mAccountID, true);
            }
            else
            {
                loadTransactions(mType);
            }
        }

        /// <summary>
        /// Issues a tax invoice from the checked charges and payments. The order matters: the user
        /// confirms first, then the issue date is checked against the latest accounting close, and
        /// only then is anything saved. Nothing happens when no row is checked. On success the
        /// document is built on a separate thread and the form closes.
        /// </summary>
        private void InvoiceFennolioEmailDisplayButton_evButtonClick(bool email)
        {
            // The confirmation text depends on whether the ESD interface is active. Declining
            // either prompt returns before anything else happens.
            if (SdlCache.Interfaces.ESDActive)
            {
                if (MessageBox.Show(this, "This will finalize this account and activate the ESD printer." + "\n" + "Once printed the invoice cannot be altered." + "Do you wish to continue?", SdlResources.getValue("strInv"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return;
                }
            }
            else
            {
                if (MessageBox.Show("This will generate a tax invoice.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
            }

            // Stops invoices dated before the latest accounting close.
            if (!DBServer.IsValidInvoiceDate(dateTimePickerIssueDate.Value))
            {
                MessageBox.Show(this, "Date selected prior to latest accounting close", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Both prompts and the date check run before this test. With no rows checked, the
            // handler ends here and the form stays open.
            if (ChargePayListView.CheckedItems.Count > 0)
            {
                // The old cursor is kept so that the exits below can restore it.
                Cursor preCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                int invID = -1;
                // A fresh invoice object is filled below with the reservation, account, contact,
                // comments and transactions.
                SdhInvoice inv = DBServer.LoadInvoice();
                if (mIsAccount)
                {
                    // Account invoices need more than three characters of comments, which are
                    // stored on the invoice.
                    if (CommentsTextBox.Text.Length > 3)
                    {
                        inv.ReservationID = -1;
                        inv.AccountID = mAccountID;
                        inv.ContactID = -1;
                        inv.Comments = CommentsTextBox.Text;
                        // Every checked row's Tag is cast to int, and the values together give the
                        // transaction IDs for the invoice.
                        var myIdArray =
                            ChargePayListView.CheckedItems.Cast<ListViewItem>().Select(x => (int)x.Tag)
                                .ToList();
                        if (myIdArray.Count > 0)
                        {
                            // AddInvoiceTransactions fills inv.Transactions from the IDs through
                            // the ref parameter.
                            DBServer.AddInvoiceTransactions(ref inv, myIdArray);
                        }
                        if (inv.Transactions != null)
                        {
                            // Refuses an invoice made only of payments and commissions; at least
                            // one sale or expense must be present.
                            if (inv.Transactions.All(T => T.PaymentTypeID > 0 || T.ExpenseTypeID == (int)ExpenseTypeConsts.Commissions))
                            {
                                MessageBox.Show(this, "Payments (Receipts) or Commissions may not be invoiced on their own. At least one sale or expense transaction must be present !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            // Sundry product lines count as unallocated and need the user's
                            // confirmation.
                            if (inv.Transactions.Any(T => T.ProductID == (int)globalProductIds.Sundry))
                            {
                                if (MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                {
                                    return;
                                }
                            }
                            // A save happens only when at least one transaction is present.
                            if (inv.Transactions.Count > 0)
                            {
                                // The payments are passed through CheckInvoicePayments before the
                                // invoice is saved with the chosen issue date.
                                inv.Transactions = SdlCache.CheckInvoicePayments(inv.Transactions);
                                inv.IssueDate = dateTimePickerIssueDate.Value;

                                string err = null;
                                // On failure SaveInvoice returns false and puts the message in
                                // err. On success the new InvoiceID is read back from inv.
                                if (!DBServer.SaveInvoice(ref inv, ref err, SdlCache.ActiveUserID))
                                {
                                    MessageBox.Show(this, err, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return;
                                }
                                invID = inv.InvoiceID;
                            }
                        }
                    }
                    else
                    {
                        // The wait cursor is restored here because the form stays open for the
                        // user to type comments.
                        MessageBox.Show(this, SdlResources.getValue("strEnterCom"), SdlResources.getValue("strInv"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        CommentsTextBox.Focus();
                        Cursor.Current = preCursor;
                        return;
                    }
                }
                else
                {
                    // Any mode outside these cases leaves the invoice fields as LoadInvoice set
                    // them.
                    switch (mType)
                    {
                        case InvResp.Guest:
                            inv.ReservationID = mRes.ReservationID;
                            inv.AccountID = -1;
                            inv.ContactID = mRes.ContactID;
                            // The comment holds the folio ID and the guest name from the server,
                            // for example "Folio: 1234 - <guest>".
                            inv.Comments = "Folio: " + mRes.ReservationID.ToString() + " - " + DBServer.GetGuestName(mRes.ReservationID);
                            break;
                        case InvResp.Account:
                            if (mRes.GroupReservationFolio > 0)
                            {
                                // A group folio invoices under the group's master reservation, but
                                // the comment still names this folio.
                                inv.ReservationID = mRes.GroupReservationFolio;
                            }
                            else
                            {
                                inv.ReservationID = mRes.ReservationID;
                            }
                            // The reservation's AgentID becomes the invoice's account, and no
                            // contact is set.
                            inv.AccountID = mRes.AgentID;
                            inv.ContactID = -1;
                            inv.Comments = "Folio: " + mRes.ReservationID.ToString() + " - " + DBServer.GetGuestName(mRes.ReservationID);
                            break;
                        case InvResp.Other:
                            int resID = -1;
                            // Guest selection is limited to one, so the last checked tag is the
                            // only one. With no guest checked, resID stays -1.
                            if (GuestListView.CheckedItems.Count > 0)
                            {
                                for (int i = 0; i < GuestListView.CheckedItems.Count; i++)
                                {
                                    resID = (int)GuestListView.CheckedItems[i].Tag;
                                }
                            }
                            // A missing guest ends the handler before any transaction is attached
                            // or saved. The form stays open so the user can pick one.
                            if (resID <= 0)
                            {
                                Cursor.Current = preCursor;
                                MessageBox.Show(this, "Please select a guest.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            inv.ReservationID = resID;
                            inv.AccountID = -1;
                            // The contact comes from the chosen reservation, not from the current
                            // folio.
                            inv.ContactID = DBServer.GetContactID(resID);
                            inv.Comments = "Folio: " + resID.ToString() + " - " + DBServer.GetGuestName(resID);
                            break;
                        case InvResp.Group:
                            // The group invoice is made out to the group's master folio, and its
                            // comment names the group.
                            inv.ReservationID = mRes.GroupReservationFolio;
                            inv.AccountID = -1;
                            // When this reservation is the group master, its contact is used
                            // directly and no lookup is needed.
                            inv.ContactID = mRes.GroupReservationFolio == mRes.ReservationID ? mRes.ContactID : DBServer.GetContactID(mRes.GroupReservationFolio);
                            inv.Comments = "Group: " + mRes.GroupReservationFolio.ToString() + " - " + mRes.GroupName;
                            break;
                        default:
                            break;
                    }
                    // The checked rows' Tags are collected the same way as in the account branch.
                    List<int> iID = new List<int>();
                    for (int i = 0; i < ChargePayListView.CheckedItems.Count; i++)
                    {
                        iID.Add((int)ChargePayListView.CheckedItems[i].Tag);
                    }
                    if (iID.Count > 0)
                    {
                        DBServer.AddInvoiceTransactions(ref inv, iID);
                    }
                    if (inv.Transactions != null)
                    {
                        foreach (SdhTransaction tran in inv.Transactions)
                        {
                            // Asks once at the first Sundry line. If the user declines, the
                            // transactions are set to null, which skips the save below.
                            if (tran.ProductID == (int)globalProductIds.Sundry)
                            {
                                if (MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                {
                                    inv.Transactions = null;
                                }
                                break;
                            }
                        }
                        // The save is skipped when the user declined at the Sundry prompt or when
                        // no transactions were attached. invID then stays -1.
                        if (inv.Transactions != null && inv.Transactions.Count > 0)
                        {
                            inv.Transactions = SdlCache.CheckInvoicePayments(inv.Transactions);
                            inv.IssueDate = dateTimePickerIssueDate.Value;
                            string err = null;
                            if (!DBServer.SaveInvoice(ref inv, ref err, SdlCache.ActiveUserID))
                            {
                                MessageBox.Show(err, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            invID = inv.InvoiceID;
                        }
                    }
                }

                // invID stays -1 unless SaveInvoice succeeded, so any other path shows the save
                // error.
                if (invID > 0)
                {
                    // A blank reservation is the default and is replaced only when the invoice
                    // names a reservation.
                    SdhReservation res = DBServer.LoadReservation();
                    int contactID = -1;
                    // The contact comes from the invoice's reservation. Account invoices with no
                    // reservation keep -1 and a blank reservation.
                    if (inv.ReservationID > 0)
                    {
                        res = DBServer.LoadReservation1(inv.ReservationID);
                        contactID = res.ContactID;
                    }
                    if (inv.Transactions != null)
                    {
                        // The invoice's own account is used when it has one; otherwise mAccountID
                        // is passed, which is -1 outside account mode.
                        SdlAccount acc = DBServer.LoadAccount(inv.AccountID > 0 ? inv.AccountID : mAccountID);
                        // The document is built off the UI thread. Its type is Account when the
                        // invoice carries an account, otherwise Reservation.
                        Thread thread = new Thread(() => new DorraVan.FennolioWordInvoiceClass(inv.InvoiceID, false, false, res, contactID, acc, inv.Transactions, null, inv.AccountID > 0 ? InvoiceTypeConsts.Account : InvoiceTypeConsts.Reservation, email, inv.UseGroupPax)); thread.Start();
                        MessageBox.Show(this, "'Invoice Document' generating and will display shortly.", "Document Generating", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    // This is reached when no invoice was saved: the Sundry prompt was declined,
                    // no transactions were attached, or the account-mode checks found none.
                    MessageBox.Show(this, SdlResources.getValue("strErrSaveInv"), SdlResources.getValue("strErr"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                Cursor.Current = preCursor;
                // Once rows were checked and no early return was taken, the form closes after both
                // the success and the error message.
                Close();
            }
        }

        /// <summary>
        /// Builds a pro-forma from the checked transactions without saving an invoice. Only account
        /// mode is supported; other modes show an error.
        /// </summary>
        private void ProFormaFennolioEmailDisplayButton_evButtonClick(bool pEmail)
        {
            // Nothing happens when no row is checked, and no confirmation is asked.
            if (ChargePayListView.CheckedItems.Count > 0)
            {
                Cursor preCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                List<SdhTransaction> transArray = null;
                SdhTransaction tran = null;
                if (mIsAccount)
                {
                    for (int i = 0; i < ChargePayListView.CheckedItems.Count; i++)
                    {
                        // A fresh transaction object is loaded for each checked row and filled by
                        // ID before it is added to the list.
                        tran = DBServer.LoadTransaction(TransactionTypes.Sasha);
                            DBServer.LoadTransaction1(ref tran, (int)ChargePayListView.CheckedItems[i].Tag);
                            // transArray starts null and is passed by ref, so after the loop it is
                            // tested for null as well as for its count.
                            SdlCache.AddTranToTranArray(tran, ref transArray);
                    }
                    if (transArray != null && transArray.Count > 0)
                    {
                        // The account comes from mAccountID, which initAccounting set. The
                        // reservation passed on is a blank one.
                        SdlAccount acc = DBServer.LoadAccount(mAccountID);
                        SdhReservation res = DBServer.LoadReservation();
                        // An invoice ID of -1 with the Proforma type means nothing is stored. The
                        // account's default contact receives the document.
                        Thread thread = new Thread(() => new DorraVan.FennolioWordInvoiceClass(-1, true, false, res, acc.defaultContactID, acc, transArray, null, InvoiceTypeConsts.Proforma, pEmail, true)); thread.Start(); MessageBox.Show(this, "'ProForma Document' generating and will display shortly.", "Document Generating", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    // Folio modes show an error and build no document. The cursor is still
                    // restored below.
                    MessageBox.Show(this, SdlResources.getValue("strNotGenProF"), SdlResources.getValue("strErr"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // The form stays open after a pro-forma, unlike after an invoice, so the user can
                // still issue the invoice.
                Cursor.Current = preCursor;
            }
        }

        #endregion
    }
}
