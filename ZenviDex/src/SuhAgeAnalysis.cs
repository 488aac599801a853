/*
 * Builds a debtor report as an Excel sheet from a small dialog that is opened for one of five
 * report kinds. The user picks the kind at construction, then chooses an account filter, a cut-off
 * date and some options, and presses Generate. GenerateButton_Click creates a fresh ClosedXML
 * workbook and resets the shared row and column cursors mRow and mCol. It writes the venue header
 * through printEstHeaderInfo, then hands the same cursors to runReport. runReport writes the title
 * and description rows, the column headers, one row per debtor that passes the filter, sorts those
 * rows and finishes with a totals row. The constructors must call InitializeComponent before
 * initialise, because initialise and the methods it calls write to the controls.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;

#endregion

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Each instance is tied to one report kind and one custom flag, both set at construction and
    /// never changed afterwards, so one dialog always produces the same kind of sheet.
    /// </summary>
    public class SuhAgeAnalysis : FormTemplate
    {
        /// <summary>
        /// Aged is the first member and so the default value, which mReportName keeps if initialise
        /// returns early.
        /// </summary>
        public enum ReportName
        {
            Aged, Debtors, Staff, Patron, Refunds
        };

        /// <summary>
        /// Column cursor, 1-based, shared by printEstHeaderInfo, printReportName and runReport;
        /// GenerateButton_Click resets it to 1 before each report.
        /// </summary>
        private int mCol = 1;
        /// <summary>
        /// Recreated on every Generate click, so each click opens a new workbook rather than
        /// appending to the previous one.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// Next sheet row to write, 1-based; each writing step advances it, and the blank rows
        /// between sections come from extra increments.
        /// </summary>
        private int mRow = 1;
        private ReportName mReportName;
        /// <summary>
        /// When true, the report adds a 7 Days bucket and a Comments column and uses the custom
        /// wording in the description rows.
        /// </summary>
        private bool mCustom;
        /// <summary>
        /// Zero when no close entry was given. A positive value is added to the subtitle and passed
        /// to the Debtors balance query and to the closed accounting date lookup.
        /// </summary>
        private int mExportID;

        private Button GenerateButton;
        private Button CloseButton;
        private GroupBox ReportNameGroupBox;
        private Label ReportNameLabl;
        private RadioButton radioButtonAll;
        private RadioButton radioButtonGuests;
        private RadioButton radioButtonCompanies;
        private GroupBox groupBoxAccounts;
        private Label labelDate;
        private DateTimePicker dateTimePickerSelected;
        private CheckBox checkBoxInclUnAllocExp;
        private CheckBox checkBoxExcludeDeposits;
        private CheckBox checkBoxIncludeRetainCredit;
        private Container components;

        /// <summary>
        /// Used when the caller chooses the custom layout; no export ID is given, so the close
        /// suffix never appears.
        /// </summary>
        public SuhAgeAnalysis(ReportName pReportName, bool pCustom)
        {
            InitializeComponent();
            initialise(pReportName, pCustom, 0);
        }

        public SuhAgeAnalysis(ReportName pReportName)
        {
            InitializeComponent();
            initialise(pReportName, false, 0);
        }

        /// <summary>
        /// Ties the dialog to a close entry; the custom layout is always off in this form.
        /// </summary>
        public SuhAgeAnalysis(ReportName pReportName, int pExportID)
        {
            InitializeComponent();
            initialise(pReportName, false, pExportID);
        }

        /// <summary>
        /// Stores the fields before calling setReportName and loadControls, because both switch on
        /// mReportName. If the database is not active it returns at once, leaving the fields at
        /// their defaults and the controls as the designer set them.
        /// </summary>
        private void initialise(ReportName pReportName, bool pCustom, int pExportID)
        {
            if (!SdlDB.Active)
                return;
            mExportID = pExportID;
            mCustom = pCustom;
            mReportName = pReportName;
            setReportName();
            loadControls();
        }

        /// <summary>
        /// Sizes the form and shows options per report kind. Aged is 235 high and shows the account
        /// group and all three option boxes. Debtors is 215 high; it takes its date from the closed
        /// accounting date for mExportID and hides the date controls, so the user cannot change it.
        /// Setting the picker's Value raises ValueChanged, which clamps a future date to now. All
        /// other kinds are 170 high and keep the designer's visibility.
        /// </summary>
        private void loadControls()
        {
            radioButtonAll.Checked = true;
            switch (mReportName)
            {
                case ReportName.Aged:
                    Height = 235;
                    groupBoxAccounts.Visible = checkBoxInclUnAllocExp.Visible = checkBoxExcludeDeposits.Visible = checkBoxIncludeRetainCredit.Visible = true;
                    break;
                case ReportName.Debtors:
                    Height = 215;
                    groupBoxAccounts.Visible = true;
                    dateTimePickerSelected.Value = SdlDB.DBServer.GetClosedAccountingDate(mExportID);
                    dateTimePickerSelected.Visible = labelDate.Visible = false;
                    break;
                default:
                    Height = 170;
                    break;
            }
        }

        /// <summary>
        /// Sets the label to the same titles that runReport writes on the first sheet row; the two
        /// switches must be kept in step.
        /// </summary>
        private void setReportName()
        {
            switch (mReportName)
            {
                case ReportName.Refunds:
                    ReportNameLabl.Text = "Credit Balances";
                    break;
                case ReportName.Patron:
                    ReportNameLabl.Text = "Patron Accounts";
                    break;
                case ReportName.Staff:
                    ReportNameLabl.Text = "Staff Accounts";
                    break;
                case ReportName.Debtors:
                    ReportNameLabl.Text = "Debtor Balances";
                    break;
                case ReportName.Aged:
                    ReportNameLabl.Text = "Debtors Aged Analysis";
                    break;
                default:
                    ReportNameLabl.Text = "";
                    break;
            }
        }

        /// <summary>
        /// Standard disposal: the container is released only on an explicit dispose, and base
        /// disposal always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAgeAnalysis));
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.radioButtonAll = new System.Windows.Forms.RadioButton();
            this.radioButtonGuests = new System.Windows.Forms.RadioButton();
            this.radioButtonCompanies = new System.Windows.Forms.RadioButton();
            this.groupBoxAccounts = new System.Windows.Forms.GroupBox();
            this.labelDate = new System.Windows.Forms.Label();
            this.dateTimePickerSelected = new System.Windows.Forms.DateTimePicker();
            this.checkBoxInclUnAllocExp = new System.Windows.Forms.CheckBox();
            this.checkBoxExcludeDeposits = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeRetainCredit = new System.Windows.Forms.CheckBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.groupBoxAccounts.SuspendLayout();
            this.SuspendLayout();
            // 
            // GenerateButton
            // 
            resources.ApplyResources(this.GenerateButton, "GenerateButton");
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ReportNameGroupBox
            // 
            resources.ApplyResources(this.ReportNameGroupBox, "ReportNameGroupBox");
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            resources.ApplyResources(this.ReportNameLabl, "ReportNameLabl");
            this.ReportNameLabl.Name = "ReportNameLabl";
            // 
            // radioButtonAll
            // 
            resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
            this.radioButtonAll.Checked = true;
            this.radioButtonAll.Name = "radioButtonAll";
            this.radioButtonAll.TabStop = true;
            this.radioButtonAll.UseVisualStyleBackColor = true;
            // 
            // radioButtonGuests
            // 
            resources.ApplyResources(this.radioButtonGuests, "radioButtonGuests");
            this.radioButtonGuests.Name = "radioButtonGuests";
            this.radioButtonGuests.UseVisualStyleBackColor = true;
            // 
            // radioButtonCompanies
            // 
            resources.ApplyResources(this.radioButtonCompanies, "radioButtonCompanies");
            this.radioButtonCompanies.Name = "radioButtonCompanies";
            this.radioButtonCompanies.UseVisualStyleBackColor = true;
            // 
            // groupBoxAccounts
            // 
            this.groupBoxAccounts.Controls.Add(this.radioButtonAll);
            this.groupBoxAccounts.Controls.Add(this.radioButtonGuests);
            this.groupBoxAccounts.Controls.Add(this.radioButtonCompanies);
            resources.ApplyResources(this.groupBoxAccounts, "groupBoxAccounts");
            this.groupBoxAccounts.Name = "groupBoxAccounts";
            this.groupBoxAccounts.TabStop = false;
            // 
            // labelDate
            // 
            resources.ApplyResources(this.labelDate, "labelDate");
            this.labelDate.Name = "labelDate";
            // 
            // dateTimePickerSelected
            // 
            resources.ApplyResources(this.dateTimePickerSelected, "dateTimePickerSelected");
            this.dateTimePickerSelected.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerSelected.Name = "dateTimePickerSelected";
            this.dateTimePickerSelected.ValueChanged += new System.EventHandler(this.dateTimePickerSelected_ValueChanged);
            // 
            // checkBoxInclUnAllocExp
            // 
            resources.ApplyResources(this.checkBoxInclUnAllocExp, "checkBoxInclUnAllocExp");
            this.checkBoxInclUnAllocExp.Name = "checkBoxInclUnAllocExp";
            this.checkBoxInclUnAllocExp.UseVisualStyleBackColor = true;
            // 
            // checkBoxExcludeDeposits
            // 
            resources.ApplyResources(this.checkBoxExcludeDeposits, "checkBoxExcludeDeposits");
            this.checkBoxExcludeDeposits.Name = "checkBoxExcludeDeposits";
            this.checkBoxExcludeDeposits.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeRetainCredit
            // 
            resources.ApplyResources(this.checkBoxIncludeRetainCredit, "checkBoxIncludeRetainCredit");
            this.checkBoxIncludeRetainCredit.Checked = true;
            this.checkBoxIncludeRetainCredit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIncludeRetainCredit.Name = "checkBoxIncludeRetainCredit";
            this.checkBoxIncludeRetainCredit.UseVisualStyleBackColor = true;
            // 
            // SuhAgeAnalysis
            // 
            this.AcceptButton = this.GenerateButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxIncludeRetainCredit);
            this.Controls.Add(this.checkBoxExcludeDeposits);
            this.Controls.Add(this.checkBoxInclUnAllocExp);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.dateTimePickerSelected);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.groupBoxAccounts);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhAgeAnalysis";
            this.Load += new System.EventHandler(this.SuhAgeAnalysis_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.groupBoxAccounts.ResumeLayout(false);
            this.groupBoxAccounts.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Builds the subtitle that is appended straight after the title, so it starts with a
        /// space. For example, with Companies selected and mExportID 12 it gives " up to " plus the
        /// picker date as dd/MM/yyyy, then " (Companies Only) - (Close 12)". With All selected and
        /// no export ID, only the date part is returned.
        /// </summary>
        private string getIncludeText()
        {
            var lIncludeText = " up to " + dateTimePickerSelected.Value.ToString("dd/MM/yyyy");
            if (radioButtonCompanies.Checked)
                lIncludeText += " (Companies Only)";
            else if (radioButtonGuests.Checked)
                lIncludeText += " (Guests Only)";
            if (mExportID > 0)
                lIncludeText += " - (Close " + mExportID + ")";
            return lIncludeText;
        }

        /// <summary>
        /// Tells which kind of ID a tag holds: an account ID for company debtors or a reservation
        /// ID for guest debtors.
        /// </summary>
        private enum debtorType
        {
            Unspecified, Debtor, GuestDebtor
        };

        /// <summary>
        /// Identifies one listed debtor by ID and ID kind; runReport fills one for each row it
        /// keeps.
        /// </summary>
        private struct tagStruct
        {
            public int mID;
            public debtorType mType;
        }

        /// <summary>
        /// Starts a tag as not identified: ID -1 and type Unspecified. Both fields are assigned
        /// because a local struct must be fully assigned before it is returned.
        /// </summary>
        private tagStruct initTag()
        {
            tagStruct lTag;
            lTag.mID = -1;
            lTag.mType = debtorType.Unspecified;
            return lTag;
        }

        /// <summary>
        /// Writes everything below the venue header, starting at mRow: title, timestamp and
        /// subtitle, then the description text, column headers, data rows, sort and totals. Any
        /// exception is rethrown wrapped with the message "Could not load debtors", with the
        /// original as its inner exception.
        /// </summary>
        private void runReport()
        {
            var lCol = 1;
            string lTitle = string.Empty;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                switch (mReportName)
                {
                    case ReportName.Refunds:
                        lTitle = "Credit Balances";
                        break;
                    case ReportName.Staff:
                        lTitle = "Staff Accounts";
                        break;
                    case ReportName.Patron:
                        lTitle = "Patron Accounts";
                        break;
                    case ReportName.Debtors:
                        lTitle = "Debtor Balances";
                        break;
                    case ReportName.Aged:
                        lTitle = "Debtors Aged Analysis";
                        break;
                }
                // Turns the picked date into an inclusive cut-off. Today or later becomes the
                // current moment; an earlier day becomes that day at 23:59:59 (midnight plus one
                // day minus one second). Neither value is later than today, so the ValueChanged
                // handler leaves it alone.
                if (dateTimePickerSelected.Value.Date >= DateTime.Today.Date)
                    dateTimePickerSelected.Value = DateTime.Now;
                else
                    dateTimePickerSelected.Value = dateTimePickerSelected.Value.Date.AddDays(1).AddSeconds(-1);

                // Title row in bold at size 14; column 1 is left-aligned and widened to 30 so
                // debtor names fit.
                mExcelView.setCellValue(mRow, 1, lTitle);
                mExcelView.setRowFontSize(mRow, 14);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(1, HorizontalAlignment.Left);
                mExcelView.setColWidth(1, 30);
                mRow++;
                mExcelView.setRowFontSize(mRow, 12);
                // mCol is still 1 here, because printEstHeaderInfo set it, so this goes in the
                // first column like the rows around it.
                mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                mRow++;
                mExcelView.setCellValue(mRow, 1, lTitle + getIncludeText());
                mExcelView.setRowFontSize(mRow, 12);

                // Leaves one blank row between the subtitle and the description text.
                mRow = mRow + 2;

                if (mReportName == ReportName.Aged)
                {
                    if (mCustom)
                        mExcelView.setCellValue(mRow, mCol,
                            "The age analysis (custom) report consists of all invoices where an outstanding balance exists after allocation of any payment and/or expense has been processed, between the user specified time period.");
                    else
                        mExcelView.setCellValue(mRow, mCol,
                            "The age analysis report consists of all invoices where an outstanding balance exists after allocation of any payment and/or expense has been processed, between the user specified time period.");
                    mRow++;
                    mExcelView.setCellValue(mRow, mCol,
                        "It also reports on any payments and expenses that have been recorded and not allocated.");
                    mRow++;
                    if (mCustom)
                        mExcelView.setCellValue(mRow, mCol,
                            "The ageing is done using the invoice creation date as the measure of how old the debt is, and includes ageing debt for current, 7 days, 30 days, 60 days, 90 days and 120 days.");
                    else
                        mExcelView.setCellValue(mRow, mCol,
                            "The ageing is done using the invoice creation date as the measure of how old the debt is, and includes ageing debt for current, 30 days, 60 days, 90 days and 120 days.");
                    mRow++;
                    // The post-increment moves past this line, and the next increment leaves one
                    // blank row before the column headers.
                    mExcelView.setCellValue(mRow++, mCol,
                        "User is given the option of displaying all account types, only guest accounts or only company accounts.");
                    mRow++;
                }
                else if (mReportName == ReportName.Debtors)
                {
                    // Each post-increment writes one line per row; the final increment below
                    // leaves a blank row before the headers.
                    mExcelView.setCellValue(mRow++, mCol,
                        "Lists all debtors balances as of the Close entry selected. The report groups all guest debtors together and separates company debtors. Only debtors with a balance get listed.");
                    mExcelView.setCellValue(mRow++, mCol,
                        "The balance of the report is your debtor balance as it appears in your accounting system as well the closing balance on the Close selected.");
                    mExcelView.setCellValue(mRow++, mCol, "The report groups all invoices for each debtor and deducts payments and expenses allocated to the invoice." +
                        "If the invoice has a zero balance, it gets ignored in the calculation.");
                    mExcelView.setCellValue(mRow++, mCol, "Payments that are not allocated(such as deposits) are included provided they have been included in one of the close entries." +
                        "Expenses that have NOT been allocated will be ignored when a close is performed and also in this calculation.");
                    mRow++;
                }
                else if (mReportName == ReportName.Refunds)
                {
                    mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all debtors accounts that are currently in credit and where refunds are due to those debtors up to the user specified date.");
                    mRow++;
                }
                else if (mReportName == ReportName.Patron)
                {
                    // The two branches differ only in whether the 7 Days bucket is named, matching
                    // the extra column that mCustom adds.
                    if (!mCustom)
                    { 
                        mExcelView.setCellValue(mRow++, mCol, "Analysis of patron accounts. Includes ageing for current, 30 Days, 60 Days, 90 Days, 120 Days.");
                        mRow++;
                    }
                    if (mCustom)
                    {
                        mExcelView.setCellValue(mRow++, mCol, "Analysis of patron accounts. Includes ageing for current, 7 Days, 30 Days, 60 Days, 90 Days, 120 Days.");
                        mRow++;
                    }
                }
                else if (mReportName == ReportName.Staff)
                {
                    if (!mCustom)
                    { 
                        mExcelView.setCellValue(mRow++, mCol, "Analysis of staff accounts. Includes ageing for current, 30 Days, 60 Days, 90 Days, 120 Days.");
                        mRow++;
                    }
                    if (mCustom)
                    {
                        mExcelView.setCellValue(mRow++, mCol, "Analysis of staff accounts. Includes ageing for current, 7 Days, 30 Days, 60 Days, 90 Days, 120 Days. ");
                        mRow++;
                    }
                }
                // Header row layout: Debtor Name; then 120, 90, 60, 30, 7 (custom only) and
                // Current for every kind except Debtors; then Total Due; then Comments (custom
                // only). Custom Aged gives 9 columns, non-custom Debtors gives 2. The data rows
                // and the totals row must write their cells in this same order.
                mExcelView.setCellValue(mRow, lCol, "Debtor Name");
                mExcelView.setRowFontSize(mRow, 12);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                lCol++;
                if (mReportName != ReportName.Debtors)
                {
                    mExcelView.setCellValue(mRow, lCol, "120 Days");
                    mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(lCol, 15);
                    mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                    lCol++;
                    mExcelView.setCellValue(mRow, lCol, "90 Days");
                    mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(lCol, 15);
                    mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                    lCol++;
                    mExcelView.setCellValue(mRow, lCol, "60 Days");
                    mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(lCol, 15);
                    mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                    lCol++;
                    mExcelView.setCellValue(mRow, lCol, "30 Days");
                    mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(lCol, 15);
                    mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                    lCol++;
                    if (mCustom)
                    {
                        mExcelView.setCellValue(mRow, lCol, "7 Days");
                        mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                        mExcelView.setColWidth(lCol, 15);
                        mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                        lCol++;
                    }
                    mExcelView.setCellValue(mRow, lCol, "Current");
                    mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(lCol, 15);
                    mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                    lCol++;
                }
                mExcelView.setCellValue(mRow, lCol, "Total Due");
                mExcelView.setColAlignment(lCol, HorizontalAlignment.Right);
                mExcelView.setColWidth(lCol, 15);
                mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                lCol++;
                if (mCustom)
                {
                    mExcelView.setCellValue(mRow, lCol, "Comments");
                    mExcelView.setColAlignment(lCol, HorizontalAlignment.Center);
                    mExcelView.setColWidth(lCol, 25);
                    lCol++;
                }
               
                // Together with the pre-increment below this leaves one blank row under the
                // headers; lStartRow is the first data row and the top of the sort range. For
                // example, Refunds puts the headers on row 9 and the data from row 11.
                mRow++;
                 int lStartRow = ++mRow;
                 // Running totals collect only rows that pass the filter. The 7-day total is
                 // always added up, but it is written only in custom mode.
                 decimal lTotDue = 0, lTot120 = 0, lTot90 = 0, lTot60 = 0, lTot30 = 0, lTot7 = 0 , lTotCur = 0;
                 bool lOk = false;

                 IList<DebtorAgeing> lFilteredDebtorAgeing;

                 // Debtors reads balances as of the close entry given by mExportID; every other
                 // kind reads the ageing analysis, which also takes the retain-credit option. In
                 // both calls the first argument is false only when Companies is selected.
                 if (mReportName == ReportName.Debtors)
                 { 
                     IList<DebtorAgeing> lDebtorBalances = SdlDB.DBServer.GetDebtorBalances((radioButtonAll.Checked || radioButtonGuests.Checked),
                         dateTimePickerSelected.Value,false,
                         checkBoxInclUnAllocExp.Checked,checkBoxExcludeDeposits.Checked,
                         false,
                         mExportID);
                     lFilteredDebtorAgeing = lDebtorBalances;
                 }
                 else
                 {
                     IList<DebtorAgeing> lDebtorAgeing = SdlDB.DBServer.GetDebtorAgeingAnalysis((radioButtonAll.Checked || radioButtonGuests.Checked),
                          dateTimePickerSelected.Value, checkBoxInclUnAllocExp.Checked, checkBoxExcludeDeposits.Checked, checkBoxIncludeRetainCredit.Checked);
                    lFilteredDebtorAgeing = lDebtorAgeing;
                 }
                     // Rows whose balance SdlCache.IsZero reports as zero are skipped before any
                     // filter, so no report lists a zero-balance debtor.
                     for (int i = 0; i < lFilteredDebtorAgeing.Count; i++)
                    {
                        lOk = false;
                        DebtorAgeing lDebtorAgeing = lFilteredDebtorAgeing[i];
                        if (!SdlCache.IsZero(lDebtorAgeing.balance))
                        {
                            switch (mReportName)
                            {
                                case ReportName.Aged:
                                case ReportName.Debtors:
                                    // An account ID of zero or less counts as a guest and a
                                    // positive one as a company. For example, accountID 0 is kept
                                    // under Guests but not under Companies.
                                    if (radioButtonAll.Checked)
                                        lOk = true;
                                    else if (radioButtonGuests.Checked)
                                        lOk = (lDebtorAgeing.accountID <= 0);
                                    else if (radioButtonCompanies.Checked)
                                        lOk = (lDebtorAgeing.accountID > 0);
                                    break;
                                case ReportName.Staff:
                                    // Finds the debtor's account by a linear search of the cached
                                    // accounts and keeps it only if its account type ID is 7. If
                                    // the cache is null or no account matches, the row is dropped.
                                    // The radio buttons are not checked here; they only shape the
                                    // query argument.
                                    if (SdlCache.Accounts != null)
                                    {
                                        for (int j = 0; j < SdlCache.Accounts.Count; j++)
                                        {
                                            if (SdlCache.Accounts[j].mAccountID == lDebtorAgeing.accountID)
                                            {
                                                if (SdlCache.Accounts[j].mAccountTypeID != 7)
                                                    break;
                                                else
                                                    lOk = true;

                                                break;
                                            }
                                        }
                                    }
                                    break;
                                case ReportName.Patron:
                                    // Same lookup as Staff, but only account type ID 2 is kept.
                                    if (SdlCache.Accounts != null)
                                    {
                                        for (int j = 0; j < SdlCache.Accounts.Count; j++)
                                        {
                                            if (SdlCache.Accounts[j].mAccountID == lDebtorAgeing.accountID)
                                            {
                                                if (SdlCache.Accounts[j].mAccountTypeID != 2)
                                                    break;
                                                else
                                                    lOk = true;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                case ReportName.Refunds:
                                    // Only negative balances, meaning accounts in credit, are
                                    // listed.
                                    if (lDebtorAgeing.balance < 0)
                                        lOk = true;
                                    break;
                            }

                            if (lOk)
                            {
                                // Company debtors are tagged by account ID. All others are tagged
                                // as guests by reservation ID, even when that ID is zero.
                                var lTag = initTag();
                                if (lDebtorAgeing.accountID > 0)
                                {
                                    lTag.mID = lDebtorAgeing.accountID;
                                    lTag.mType = debtorType.Debtor;
                                }
                                else
                                {
                                    lTag.mID = lDebtorAgeing.reservationID;
                                    lTag.mType = debtorType.GuestDebtor;
                                }
                                lTotCur += lDebtorAgeing.current;
                                lTot7 += lDebtorAgeing.days7;
                                lTot30 += lDebtorAgeing.days30;
                                lTot60 += lDebtorAgeing.days60;
                                lTot90 += lDebtorAgeing.days90;
                                lTot120 += lDebtorAgeing.days120;
                                lTotDue += lDebtorAgeing.balance;
                                lCol = 1;
                                // A guest with a reservation and no account gets the reservation
                                // ID after the name, such as "Name (1042)", so guests with the
                                // same name stay apart.
                                if ((lDebtorAgeing.reservationID > 0) && (lDebtorAgeing.accountID <= 0))
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.debtorName.ToString().Trim() + " (" + lDebtorAgeing.reservationID + ")");
                                else
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.debtorName.ToString().Trim());
                                mExcelView.setRowFontSize(mRow,10);
                                lCol++;
                                // Same column order as the header row, so each value sits under
                                // its bucket heading.
                                if (mReportName != ReportName.Debtors)
                                {
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.days120);
                                    lCol++;
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.days90);
                                    lCol++;
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.days60);
                                    lCol++;
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.days30);
                                    lCol++;
                                    if (mCustom)
                                    {
                                        mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.days7);
                                        lCol++;
                                    }
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.current);
                                    lCol++;
                                }
                                mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.balance);
                                lCol++;
                                if (mCustom)
                                {
                                    // A null comment is written as an empty cell, so the column
                                    // stays aligned.
                                    mExcelView.setCellValue(mRow, lCol, lDebtorAgeing.comments != null ? lDebtorAgeing.comments.ToString().Trim() : "");
                                    lCol++;
                                }
                                mRow++;
                            }
                    }
                }
                // Sorts the data block from lStartRow to the last written row, across columns 1 to
                // lCol-1. lCol ends at the same value after the headers as after each data row. If
                // no row passed the filter, the end row is one less than lStartRow.
                mExcelView.Sort(lStartRow, 1,  mRow-1, lCol - 1, 1, true);
                // The totals row starts in column 2, leaving the name cell blank, and follows the
                // header order.
                lCol = 2;
                if (mReportName != ReportName.Debtors)
                {
                    mExcelView.setCellValue(mRow, lCol, lTot120);
                    lCol++;
                    mExcelView.setCellValue(mRow, lCol, lTot90);
                    lCol++;
                    mExcelView.setCellValue(mRow, lCol, lTot60);
                    lCol++;
                    mExcelView.setCellValue(mRow, lCol, lTot30);
                    lCol++;
                    if (mCustom)
                    {
                        mExcelView.setCellValue(mRow, lCol, lTot7);
                        lCol++;
                    }
                    mExcelView.setCellValue(mRow, lCol, lTotCur);
                    lCol++;
                }
                mExcelView.setCellValue(mRow, lCol, lTotDue);
                lCol++;
                // Formats the whole totals row as currency, so it does not rely on the per-column
                // formats set for the headers.
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception lEx)
            {
                throw new Exception("Could not load debtors", lEx);
            }
        }

        //***********************************************************
        // Excel Reporting section
        //***********************************************************
        private void printEstHeaderInfo()
        {
            // Writes the active venue name in bold at the current row and moves down one row. mCol
            // is reset so later writes that use mCol land in column 1.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
        }

        /// <summary>
        /// Writes the given name and a generated-on timestamp in bold on two rows, then skips one
        /// more row, so the next content starts three rows down.
        /// </summary>
        private void printReportName(String pReportString)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, pReportString);
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
            mRow++;
        }

        /// <summary>
        /// Does nothing when the database is not active. Otherwise it names the workbook after the
        /// enum member, for example "Aged", and resets both cursors. The venue header goes on row
        /// 1, row 2 is left blank and runReport starts on row 3. The earlier cursor is put back
        /// once the sheet has been shown.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            if (!SdlDB.Active)
                return;
            Cursor lCurCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            mExcelView = new ClosedXML(mReportName.ToString());
            mCol = mRow = 1;
            printEstHeaderInfo();
            mRow++;
            runReport();
            mExcelView.setPageOrientation(true);
            mExcelView.showExcel();
            Cursor = lCurCursor;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clamps a future date to the current moment. Setting Value raises this event again, but
        /// the current moment is not after today, so it stops there.
        /// </summary>
        private void dateTimePickerSelected_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerSelected.Value.Date > DateTime.Today.Date)
                dateTimePickerSelected.Value = DateTime.Now;
        }

        private void SuhAgeAnalysis_Load(object sender, EventArgs e)
        {

        }
    }
}
