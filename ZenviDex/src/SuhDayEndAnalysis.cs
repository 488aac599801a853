/*
 * Lists the recorded day ends of the active venue and runs a new day end. loadDayEnds reads
 * SdSalesRecon into the list view 30 rows at a time, or all at once, and enables the per-day-end
 * buttons only when exactly one row is selected. GenerateButton_Click runs the day end in a fixed
 * order: outstanding cash-ups, the date dialog, reservation checks, unprocessed stock sales, then
 * a new id, its record, doDayEnd and an activity log entry. mReconDate carries the chosen date
 * from GenerateButton_Click into hasProvisionalConfirmed, so it must be set before that check
 * runs. Database failures while loading are rethrown as a new Exception with the original as its
 * inner exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhDayEndAnalysis : FormTemplate
    {
        private int mTotalQty;
        private decimal mTotalExcl;
        private decimal mTotalTax;
        private decimal mTotal;
        /// <summary>
        /// Day-end date chosen in the selection dialog. GenerateButton_Click sets it, and the
        /// reservation check and the sales stock analysis read it from here rather than from a
        /// parameter.
        /// </summary>
        private DateTime mReconDate;
        private SdlPastelExport mExport;
        private ClosedXML mExcelView;
        private bool stockControlActive;
        private decimal mPayoutsTotal;
        private decimal mCashTotal;

        /// <summary>
        /// Signatures for the two static events below. They are static, so any handler attached to
        /// them is shared by every instance of this form.
        /// </summary>
        public delegate void OpenSuhAllReservationsFunc(DateTime pStartDate, DateTime pEndDate);
        public delegate void OpenSuhAllResersFunc();
        public static event OpenSuhAllReservationsFunc callerOpenSuhAllReservationsFunc;
        /// <summary>
        /// Raised by GenerateButton_Click when the user agrees to process blocking reservations.
        /// Each raise is null-checked, so with no subscriber nothing opens, and the day end is
        /// abandoned either way.
        /// </summary>
        public static event OpenSuhAllResersFunc callerOpenSuhAllResersFunc;

        /// <summary>
        /// Read once as the form is created, before the constructor body and its SdlDB.Active check
        /// run. GenerateButton_Click takes its cash-up and reservation gating settings from this
        /// object.
        /// </summary>
        SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        int mCol = 1;
        int mRow = 1;
        int mPeriod = 1;
        int mRecordsFromSearchValue = 1;
        /// <summary>
        /// Tick mark shown in the StockClosed column in place of the 'X' that the query returns.
        /// </summary>
        string mSpecialText = "✓";
        private Button GenerateButton;
        private Button CloseButton;
        private GroupBox PreviousGroupBox;
        private ListView DayEndsListView;
        private Button ReportButton;
        private Button PastelButton;
        private Button GenTransButton;
        private Button buttonVerifyReservations;
        private ColumnHeader ID;
        private ColumnHeader Date;
        private ColumnHeader TotalSales;
        private ColumnHeader TotalExpenses;
        private ColumnHeader TotalPayments;
        private ColumnHeader ClosingBalance;
        private Button OpeningBalanceButton;
        private Button btnManagementSum;
        private ColumnHeader OpeningBalance;
        private ColumnHeader DayEndTotal;
        private Button buttonDisplayPrevious;
        private Button buttonDisplayAll;
        private Button buttonDisplayNext;
        private ColumnHeader CreatedBy;
        private ColumnHeader DateCreated;
        private ColumnHeader DateExported;
        private ColumnHeader StockClosed;
        private Button ButtonManageByDept;
        private Button ButtonTrialBalance;
        private CheckBox CheckBoxViewByTrialBalance;
        private ColumnHeader Revenue;
        private ColumnHeader NonRevenue;
        private ColumnHeader TBOpeningBalance;
        private ColumnHeader DepositActivity;
        private ColumnHeader TBClosingBalance;
        public Button PostingButton;
        private Button DepLedgerButton;
        private Button GuestLedgerButton;
        private Button DebLedgerButton;

        private System.ComponentModel.Container components = null;
        private GroupBox GroupBoxLedgers;
        private GroupBox groupBoxDayEnds;

        /// <summary>
        /// Builds the controls and then, only when the database is active, hides the trial balance
        /// check box, adds tooltips and sets the transaction and export buttons from venue
        /// settings.
        /// </summary>
        public SuhDayEndAnalysis(bool pReportView = false)
        {
            // Must run first, because every control referenced below is created here.
            InitializeComponent();
         
            // Without a live database the form stays with designer defaults and the tooltips and
            // button states below are not set.
            if (!SdlDB.Active) return;

            // Hidden whenever the database is active, so its CheckedChanged handler can't be
            // triggered from this form in that case.
            CheckBoxViewByTrialBalance.Visible = false;

            // Delays are in milliseconds: the tip appears after 500 ms and stays for 5 seconds.
            // ShowAlways keeps tips working even when the form is not the active window.
            System.Windows.Forms.ToolTip fToolTip = new System.Windows.Forms.ToolTip();
            fToolTip.AutoPopDelay = 5000;
            fToolTip.InitialDelay = 500;
            fToolTip.ReshowDelay = 0;
            fToolTip.ShowAlways = true;
            fToolTip.ToolTipTitle = "Description:";
            // The date in this tooltip is fixed when the form is built, so a form left open past
            // midnight still shows the earlier day.
            fToolTip.SetToolTip(GenTransButton, String.Format("This action will generate all accommodation transactions for all reservations\nwhere the arrival date is equal or smaller than {0}", DateTime.Today.ToLongDateString()));
            fToolTip.SetToolTip(buttonVerifyReservations, "Check for absent or zero accommodation transactions.");
            fToolTip.SetToolTip(GenerateButton, "Execute your Day-End to create a daily position of your business.");
            // Transaction generation is only offered when the venue automates transactions.
            GenTransButton.Enabled = SdlDB.DBServer.AutomateVenueTransactions(null) == AutomateTransConsts.True;
            // The export button is hidden for the cloud accounting system.
            PastelButton.Visible = SdlCache.ActiveVenueAccountingSystem != (int)AccountingSystem.CloudSeh;
        }

        /// <summary>
        /// Releases the designer component container only on an explicit dispose, not from a
        /// finalizer, and then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhDayEndAnalysis));
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.PreviousGroupBox = new System.Windows.Forms.GroupBox();
            this.DayEndsListView = new System.Windows.Forms.ListView();
            this.ID = new System.Windows.Forms.ColumnHeader();
            this.Date = new System.Windows.Forms.ColumnHeader();
            this.OpeningBalance = new System.Windows.Forms.ColumnHeader();
            this.TotalSales = new System.Windows.Forms.ColumnHeader();
            this.TotalExpenses = new System.Windows.Forms.ColumnHeader();
            this.TotalPayments = new System.Windows.Forms.ColumnHeader();
            this.DayEndTotal = new System.Windows.Forms.ColumnHeader();
            this.ClosingBalance = new System.Windows.Forms.ColumnHeader();
            this.CreatedBy = new System.Windows.Forms.ColumnHeader();
            this.DateCreated = new System.Windows.Forms.ColumnHeader();
            this.DateExported = new System.Windows.Forms.ColumnHeader();
            this.StockClosed = new System.Windows.Forms.ColumnHeader();
            this.TBOpeningBalance = new System.Windows.Forms.ColumnHeader();
            this.Revenue = new System.Windows.Forms.ColumnHeader();
            this.NonRevenue = new System.Windows.Forms.ColumnHeader();
            this.DepositActivity = new System.Windows.Forms.ColumnHeader();
            this.TBClosingBalance = new System.Windows.Forms.ColumnHeader();
            this.ReportButton = new System.Windows.Forms.Button();
            this.PastelButton = new System.Windows.Forms.Button();
            this.GenTransButton = new System.Windows.Forms.Button();
            this.buttonVerifyReservations = new System.Windows.Forms.Button();
            this.OpeningBalanceButton = new System.Windows.Forms.Button();
            this.btnManagementSum = new System.Windows.Forms.Button();
            this.buttonDisplayPrevious = new System.Windows.Forms.Button();
            this.buttonDisplayAll = new System.Windows.Forms.Button();
            this.buttonDisplayNext = new System.Windows.Forms.Button();
            this.ButtonManageByDept = new System.Windows.Forms.Button();
            this.ButtonTrialBalance = new System.Windows.Forms.Button();
            this.CheckBoxViewByTrialBalance = new System.Windows.Forms.CheckBox();
            this.PostingButton = new System.Windows.Forms.Button();
            this.DepLedgerButton = new System.Windows.Forms.Button();
            this.GuestLedgerButton = new System.Windows.Forms.Button();
            this.DebLedgerButton = new System.Windows.Forms.Button();
            this.GroupBoxLedgers = new System.Windows.Forms.GroupBox();
            this.groupBoxDayEnds = new System.Windows.Forms.GroupBox();
            this.PreviousGroupBox.SuspendLayout();
            this.GroupBoxLedgers.SuspendLayout();
            this.groupBoxDayEnds.SuspendLayout();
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
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            // 
            // PreviousGroupBox
            // 
            resources.ApplyResources(this.PreviousGroupBox, "PreviousGroupBox");
            this.PreviousGroupBox.Controls.Add(this.DayEndsListView);
            this.PreviousGroupBox.Name = "PreviousGroupBox";
            this.PreviousGroupBox.TabStop = false;
            // 
            // DayEndsListView
            // 
            resources.ApplyResources(this.DayEndsListView, "DayEndsListView");
            this.DayEndsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID,
            this.Date,
            this.OpeningBalance,
            this.TotalSales,
            this.TotalExpenses,
            this.TotalPayments,
            this.DayEndTotal,
            this.ClosingBalance,
            this.CreatedBy,
            this.DateCreated,
            this.DateExported,
            this.StockClosed,
            this.TBOpeningBalance,
            this.Revenue,
            this.NonRevenue,
            this.DepositActivity,
            this.TBClosingBalance});
            this.DayEndsListView.FullRowSelect = true;
            this.DayEndsListView.GridLines = true;
            this.DayEndsListView.HideSelection = false;
            this.DayEndsListView.MultiSelect = false;
            this.DayEndsListView.Name = "DayEndsListView";
            this.DayEndsListView.UseCompatibleStateImageBehavior = false;
            this.DayEndsListView.View = System.Windows.Forms.View.Details;
            this.DayEndsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.DayEndsListView_ColumnClick);
            this.DayEndsListView.SelectedIndexChanged += new System.EventHandler(this.DayEndsListView_SelectedIndexChanged);
            this.DayEndsListView.DoubleClick += new System.EventHandler(this.DayEndsListView_DoubleClick);
            // 
            // ID
            // 
            resources.ApplyResources(this.ID, "ID");
            // 
            // Date
            // 
            resources.ApplyResources(this.Date, "Date");
            // 
            // OpeningBalance
            // 
            resources.ApplyResources(this.OpeningBalance, "OpeningBalance");
            // 
            // TotalSales
            // 
            resources.ApplyResources(this.TotalSales, "TotalSales");
            // 
            // TotalExpenses
            // 
            resources.ApplyResources(this.TotalExpenses, "TotalExpenses");
            // 
            // TotalPayments
            // 
            resources.ApplyResources(this.TotalPayments, "TotalPayments");
            // 
            // DayEndTotal
            // 
            resources.ApplyResources(this.DayEndTotal, "DayEndTotal");
            // 
            // ClosingBalance
            // 
            resources.ApplyResources(this.ClosingBalance, "ClosingBalance");
            // 
            // CreatedBy
            // 
            resources.ApplyResources(this.CreatedBy, "CreatedBy");
            // 
            // DateCreated
            // 
            resources.ApplyResources(this.DateCreated, "DateCreated");
            // 
            // DateExported
            // 
            resources.ApplyResources(this.DateExported, "DateExported");
            // 
            // StockClosed
            // 
            resources.ApplyResources(this.StockClosed, "StockClosed");
            // 
            // TBOpeningBalance
            // 
            resources.ApplyResources(this.TBOpeningBalance, "TBOpeningBalance");
            // 
            // Revenue
            // 
            resources.ApplyResources(this.Revenue, "Revenue");
            // 
            // NonRevenue
            // 
            resources.ApplyResources(this.NonRevenue, "NonRevenue");
            // 
            // DepositActivity
            // 
            resources.ApplyResources(this.DepositActivity, "DepositActivity");
            // 
            // TBClosingBalance
            // 
            resources.ApplyResources(this.TBClosingBalance, "TBClosingBalance");
            // 
            // ReportButton
            // 
            resources.ApplyResources(this.ReportButton, "ReportButton");
            this.ReportButton.Name = "ReportButton";
            this.ReportButton.Click += new System.EventHandler(this.ReportButton_Click);
            // 
            // PastelButton
            // 
            resources.ApplyResources(this.PastelButton, "PastelButton");
            this.PastelButton.Name = "PastelButton";
            this.PastelButton.Click += new System.EventHandler(this.PastelButton_Click);
            // 
            // GenTransButton
            // 
            resources.ApplyResources(this.GenTransButton, "GenTransButton");
            this.GenTransButton.Name = "GenTransButton";
            this.GenTransButton.UseVisualStyleBackColor = true;
            this.GenTransButton.Click += new System.EventHandler(this.GenTransButton_Click);
            // 
            // buttonVerifyReservations
            // 
            resources.ApplyResources(this.buttonVerifyReservations, "buttonVerifyReservations");
            this.buttonVerifyReservations.Name = "buttonVerifyReservations";
            this.buttonVerifyReservations.Click += new System.EventHandler(this.buttonVerifyReservations_Click);
            // 
            // OpeningBalanceButton
            // 
            resources.ApplyResources(this.OpeningBalanceButton, "OpeningBalanceButton");
            this.OpeningBalanceButton.Name = "OpeningBalanceButton";
            this.OpeningBalanceButton.UseVisualStyleBackColor = true;
            this.OpeningBalanceButton.Click += new System.EventHandler(this.OpeningBalanceButton_Click);
            // 
            // btnManagementSum
            // 
            resources.ApplyResources(this.btnManagementSum, "btnManagementSum");
            this.btnManagementSum.Name = "btnManagementSum";
            this.btnManagementSum.UseVisualStyleBackColor = true;
            this.btnManagementSum.Click += new System.EventHandler(this.btnManagementSum_Click);
            // 
            // buttonDisplayPrevious
            // 
            resources.ApplyResources(this.buttonDisplayPrevious, "buttonDisplayPrevious");
            this.buttonDisplayPrevious.Name = "buttonDisplayPrevious";
            this.buttonDisplayPrevious.UseVisualStyleBackColor = true;
            this.buttonDisplayPrevious.Click += new System.EventHandler(this.buttonDisplayPrevious_Click);
            // 
            // buttonDisplayAll
            // 
            resources.ApplyResources(this.buttonDisplayAll, "buttonDisplayAll");
            this.buttonDisplayAll.Name = "buttonDisplayAll";
            this.buttonDisplayAll.UseVisualStyleBackColor = true;
            this.buttonDisplayAll.Click += new System.EventHandler(this.buttonDisplayAll_Click);
            // 
            // buttonDisplayNext
            // 
            resources.ApplyResources(this.buttonDisplayNext, "buttonDisplayNext");
            this.buttonDisplayNext.Name = "buttonDisplayNext";
            this.buttonDisplayNext.UseVisualStyleBackColor = true;
            this.buttonDisplayNext.Click += new System.EventHandler(this.buttonDisplayNext_Click);
            // 
            // ButtonManageByDept
            // 
            resources.ApplyResources(this.ButtonManageByDept, "ButtonManageByDept");
            this.ButtonManageByDept.Name = "ButtonManageByDept";
            this.ButtonManageByDept.UseVisualStyleBackColor = true;
            this.ButtonManageByDept.Click += new System.EventHandler(this.ButtonManageByDept_Click);
            // 
            // ButtonTrialBalance
            // 
            resources.ApplyResources(this.ButtonTrialBalance, "ButtonTrialBalance");
            this.ButtonTrialBalance.Name = "ButtonTrialBalance";
            this.ButtonTrialBalance.Click += new System.EventHandler(this.ButtonTrialBalance_Click);
            // 
            // CheckBoxViewByTrialBalance
            // 
            resources.ApplyResources(this.CheckBoxViewByTrialBalance, "CheckBoxViewByTrialBalance");
            this.CheckBoxViewByTrialBalance.Name = "CheckBoxViewByTrialBalance";
            this.CheckBoxViewByTrialBalance.UseVisualStyleBackColor = true;
            this.CheckBoxViewByTrialBalance.CheckedChanged += new System.EventHandler(this.CheckBoxViewByTrialBalance_CheckedChanged);
            // 
            // PostingButton
            // 
            resources.ApplyResources(this.PostingButton, "PostingButton");
            this.PostingButton.Name = "PostingButton";
            this.PostingButton.Click += new System.EventHandler(this.DisplayButton_Click);
            // 
            // DepLedgerButton
            // 
            resources.ApplyResources(this.DepLedgerButton, "DepLedgerButton");
            this.DepLedgerButton.Name = "DepLedgerButton";
            this.DepLedgerButton.Click += new System.EventHandler(this.DepLedgerButton_Click);
            // 
            // GuestLedgerButton
            // 
            resources.ApplyResources(this.GuestLedgerButton, "GuestLedgerButton");
            this.GuestLedgerButton.Name = "GuestLedgerButton";
            this.GuestLedgerButton.Click += new System.EventHandler(this.GuestLedgerBalance_Click);
            // 
            // DebLedgerButton
            // 
            resources.ApplyResources(this.DebLedgerButton, "DebLedgerButton");
            this.DebLedgerButton.Name = "DebLedgerButton";
            this.DebLedgerButton.Click += new System.EventHandler(this.DebLedgerBalance_Click);
            // 
            // GroupBoxLedgers
            // 
            this.GroupBoxLedgers.Controls.Add(this.ButtonTrialBalance);
            this.GroupBoxLedgers.Controls.Add(this.PostingButton);
            this.GroupBoxLedgers.Controls.Add(this.DebLedgerButton);
            this.GroupBoxLedgers.Controls.Add(this.GuestLedgerButton);
            this.GroupBoxLedgers.Controls.Add(this.DepLedgerButton);
            resources.ApplyResources(this.GroupBoxLedgers, "GroupBoxLedgers");
            this.GroupBoxLedgers.Name = "GroupBoxLedgers";
            this.GroupBoxLedgers.TabStop = false;
            // 
            // groupBoxDayEnds
            // 
            this.groupBoxDayEnds.Controls.Add(this.buttonDisplayAll);
            this.groupBoxDayEnds.Controls.Add(this.buttonDisplayPrevious);
            this.groupBoxDayEnds.Controls.Add(this.buttonDisplayNext);
            resources.ApplyResources(this.groupBoxDayEnds, "groupBoxDayEnds");
            this.groupBoxDayEnds.Name = "groupBoxDayEnds";
            this.groupBoxDayEnds.TabStop = false;
            // 
            // SuhDayEndAnalysis
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.CloseButton;
            this.Controls.Add(this.groupBoxDayEnds);
            this.Controls.Add(this.GroupBoxLedgers);
            this.Controls.Add(this.CheckBoxViewByTrialBalance);
            this.Controls.Add(this.OpeningBalanceButton);
            this.Controls.Add(this.ButtonManageByDept);
            this.Controls.Add(this.btnManagementSum);
            this.Controls.Add(this.buttonVerifyReservations);
            this.Controls.Add(this.PastelButton);
            this.Controls.Add(this.ReportButton);
            this.Controls.Add(this.PreviousGroupBox);
            this.Controls.Add(this.GenTransButton);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhDayEndAnalysis";
            this.Load += new System.EventHandler(this.SuhDayEndAnalysis_Load);
            this.PreviousGroupBox.ResumeLayout(false);
            this.GroupBoxLedgers.ResumeLayout(false);
            this.groupBoxDayEnds.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        #region  Evroto Functions

        /// <summary>
        /// Fills DayEndsListView from SdSalesRecon. pFrom is the row number, counted newest first,
        /// of the first row to show; any negative value loads every day end.
        /// </summary>
        private void loadDayEnds(int pFrom)
        {
            try
            {
                string lQuery;
                // Zero still takes the paged branch: RowNum >= 0 AND RowNum < 30 matches rows 1 to
                // 29, so only 29 day ends are shown.
                if (pFrom >= 0)
                {
                    // Page query: rows are numbered newest first, so pFrom 1 returns the 30 most
                    // recent day ends (RowNum 1..30) and pFrom 31 returns the next 30. A negative
                    // pFrom returns every day end with no paging.
                    lQuery = "SELECT SalesReconID,SalesReconDate,OpeningBalance,ClosingBalance,TotalExpenses,TotalSales,TotalPayments,DayEndTotal,(SELECT (SdUsers.Username + ' ' +  SdUsers.Lastname) FROM SdUsers WHERE SdUsers.UserID=DayEnds.CreatedUserID),CreatedDate,(SELECT CASE WHEN EXISTS (SELECT SalesReconID FROM SdClosingStockList WHERE SalesReconID = DayEnds.SalesReconID) THEN 'X' END),TB_Opening,TB_Revenue,TB_NonRevenue,TB_Deposit,TB_Closing,DateExported";
                    // ROW_NUMBER is computed over the whole table before the WHERE filter, so page
                    // boundaries move when a new day end is added.
                    lQuery += " FROM(SELECT ROW_NUMBER() OVER(ORDER BY SalesReconID DESC) AS RowNum, * FROM SdSalesRecon) AS DayEnds WHERE RowNum >= " + pFrom.ToString() +
                              " AND RowNum < " + (pFrom + 30).ToString() + " ORDER BY RowNum";
                } else 
                { 
                // Unpaged variant of the query above; the column order must stay the same because
                // rows are read by position below.
                lQuery = "SELECT SalesReconID,SalesReconDate,OpeningBalance,ClosingBalance,TotalExpenses,TotalSales,TotalPayments,DayEndTotal,(SELECT (SdUsers.Username + ' ' +  SdUsers.Lastname) FROM SdUsers WHERE SdUsers.UserID=DayEnds.CreatedUserID),CreatedDate,(SELECT CASE WHEN EXISTS (SELECT SalesReconID FROM SdClosingStockList WHERE SalesReconID = DayEnds.SalesReconID) THEN 'X' END),TB_Opening,TB_Revenue,TB_NonRevenue,TB_Deposit,TB_Closing,DateExported";
                lQuery += " FROM SdSalesRecon AS DayEnds ORDER BY SalesReconID DESC";
                }

                // No parameters are passed; pFrom is an int written directly into the SQL text.
                DataTable lDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lQuery));
                // When the query returns no rows the list is left as it was rather than cleared,
                // so a page past the end keeps the previous page on screen.
                if (lDataTable.Rows.Count > 0)
                {
                    List<ListViewItem> lItems = new List<ListViewItem>();
                    foreach (DataRow lDataRow in lDataTable.Rows)
                    {
                        // Id -2 is the seed day end written before the first real one; it is kept
                        // in the list but shown as "0", while its Tag keeps -2.
                        int lId = SdlDB.SQLGetId(lDataRow[0]);
                        // Negative ids other than -2 are dropped from the list. For example, a row
                        // with id -1 is skipped, while -2 is kept.
                        if (lId >= 0 || lId == -2)
                        {
                            // Column 10 is 'X' only when closing stock rows exist for this day
                            // end, otherwise it is null; the 'X' is swapped for the tick mark
                            // shown in the list.
                            string stockClosed = SdlDB.SQLGetString(lDataRow[10]);
                            // Trimmed and lower-cased before the comparison, so ' X' and 'x' both
                            // become the tick. Any other non-empty text is shown as it is.
                            if (!string.IsNullOrEmpty(stockClosed) && stockClosed.ToLower().Trim() == "x")
                            {
                                stockClosed = mSpecialText;
                            }
                            // A date equal to DateTime.MinValue is shown as an empty cell in the
                            // item below rather than as the minimum date.
                            DateTime lDateCreated = SdlDB.SQLGetDateTime(lDataRow[9]);
                            DateTime lDateExported = SdlDB.SQLGetDateTime(lDataRow[16]);
                            // Values are placed in the order of the list view columns, not the
                            // order of the query, so the indexes jump (5 before 4, 3 placed
                            // eighth). Reordering either side breaks the display.
                            string[] lValues = new String[] { lId != -2 ? lId.ToString() : "0",
                                                              SdlDB.SQLGetDateTime(lDataRow[1]).ToString(),
                                                              SdlDB.SQLGetDecimal(lDataRow[2]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[5]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[4]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[6]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[7]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[3]).ToString("0.00"),
                                                              SdlDB.SQLGetString(lDataRow[8]),
                                                              lDateCreated != DateTime.MinValue ? lDateCreated.ToString() : "",
                                                              lDateExported != DateTime.MinValue ? lDateExported.ToString() : "",
                                                              stockClosed,
                                                              SdlDB.SQLGetDecimal(lDataRow[11]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[12]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[13]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[14]).ToString("0.00"),
                                                              SdlDB.SQLGetDecimal(lDataRow[15]).ToString("0.00")};

                            ListViewItem lListViewItem = new ListViewItem(lValues);
                            lListViewItem.Tag = lId;
                            lItems.Add(lListViewItem);
                        }
                    }

                    // Items are built first and added in one batch between BeginUpdate and
                    // EndUpdate so the list redraws once.
                    DayEndsListView.BeginUpdate();
                    
                    // Cleared inside the update block, so the old rows and the new page swap in a
                    // single repaint.
                    DayEndsListView.Items.Clear();
                    DayEndsListView.Items.AddRange(lItems.ToArray());
                    DayEndsListView.EndUpdate();
                }
                // After a reload the selection is cleared, so these normally end up disabled until
                // the user picks a single row.
                PastelButton.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                ReportButton.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                OpeningBalanceButton.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                btnManagementSum.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                ButtonTrialBalance.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                DepLedgerButton.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                DebLedgerButton.Enabled = (DayEndsListView.SelectedItems.Count == 1);
                GuestLedgerButton.Enabled = (DayEndsListView.SelectedItems.Count == 1);
            }
            catch (Exception exc) { throw new Exception("Could not load Day Ends", exc); }
        }

        /// <summary>
        /// Returns the stored date of day end pReconID. It is read from the database on each call
        /// and not cached.
        /// </summary>
        private DateTime getDayEndDate(int pReconID)
        {
            // Falls back to the current time when no day end has this id; with several rows the
            // last one wins.
            DateTime lDayEndDate = DateTime.Now;

            try
            {
                // pReconID is an int, so it is concatenated into the SQL text directly.
                string lQuery = "SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID=" + pReconID.ToString();

                foreach (DataRow lDataRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lQuery)).Rows)
                    lDayEndDate = SdlDB.SQLGetDateTime(lDataRow[0]);
            }
            catch (Exception exc) { throw new Exception("Could not get Day End Date", exc); }

            return lDayEndDate;
        }



        /// <summary>
        /// Checks whether a day end may run, asks for its date and options, then writes and builds
        /// it. Any early return leaves the database untouched.
        /// </summary>
        private void GenerateButton_Click(object sender, System.EventArgs e)
        {
            // Without a database the click does nothing.
            if (!SdlDB.Active) return;
            // With forced cash-ups turned on, any outstanding cash-up blocks the day end before
            // the date dialog is shown.
            if (mActiveVenue.ForceCashupsBeforeDayEnd && SharedUtils.SuhCashUp.AnyOutstandingCashups(-1))
            {
                // Shown with only an OK button; the user has to cash up and click Generate again.
                MessageBox.Show(this, "There are users who require cash-ups before the day-end can be performed." +
                                      "\n\nPlease ensure all users are cashed up and then try again.", "Semper",
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // Modal dialog. DoDayEnd, DayEndDate, IncludeAccom and DoClosingStock are read from it
            // after it closes.
            FennolioDayEndSelectForm lDayEnd = new FennolioDayEndSelectForm();
            lDayEnd.ShowDialog(this);

            // Nothing happens when the selection dialog is cancelled.
            if (lDayEnd.DoDayEnd)
            {
                // The date is stored on the form because hasProvisionalConfirmed reads it, so it
                // must be set before those checks run.
                mReconDate = lDayEnd.DayEndDate;

                // The provisional/confirmed/no-show check runs only when this venue setting is on.
                // When it finds reservations, the day end stops whether the user answers Yes or
                // No.
                if(mActiveVenue.PermitInHouseCheckedOutOnly)
                {
                    // check provisional and confirmed + no show
                    if (hasProvisionalConfirmed(lDayEnd.IncludeAccom))
                    {
                        if (MessageBox.Show(this, "There are Provisional, Confirmed and/or No-show reservation that" +
                                              " fall within the day-end." + "\n\n" + "Would you like to " +
                                              "process these reservations now ? ", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                            DialogResult.Yes)
                        {
                            // Yes only opens the reservations view. The return below still ends
                            // this click, so the day end must be started again afterwards.
                            if (callerOpenSuhAllResersFunc != null) callerOpenSuhAllResersFunc();
                        }
                        return;
                    }
                }
                if (mActiveVenue.PermitActiveOutDayEnd)
                {
                    // Active-out reservations also stop the day end; this check ignores the
                    // day-end date and counts every active reservation in that status.
                    if(hasActiveOut())
                    {
                        if (MessageBox.Show(this, "Active out reservations must be processed before performing a day-end." +
                                              "\n\n" + "Would you like to " +
                                              "process these reservations now ? ", "Semper", MessageBoxButtons.YesNo, 
                                              MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            if (callerOpenSuhAllResersFunc != null) callerOpenSuhAllResersFunc();
                        }
                        return;
                    }                    
                }

                // Only checked when a closing stock was requested. The sales analysis runs
                // whatever the user answers; the day end goes on only when "Continue" was chosen.
                if(lDayEnd.DoClosingStock && hasUnprocessedSales())
                {
                    // The third and fourth arguments label the two choices. Only the result string
                    // is checked afterwards, against btn3's text and the empty string.
                    LordaliaMessageBox lMessageBox = new LordaliaMessageBox("The following products were sold but were not processed off your stock " +
                        "\ndue to being sold via your reservation or conference system. " +
                        "\n\nWould you like to first process these or continue with the Stock Close?", 
                        "Unprocessed Sales", string.Empty, "Continue", "Process");
                    lMessageBox.ShowDialog(this);

                    // The analysis is created only for what its constructor does with the
                    // reservation sales up to mReconDate. The wait cursor covers that work.
                    Cursor = Cursors.WaitCursor;
                    new SharedUtils.SalesStockAnalysis(SharedUtils.SalesStockAnalysis.reportType.ReservationsSales, 
                        mReconDate, SdlCache.ActiveUserID);
                    Cursor = Cursors.Default;

                    // An empty result is treated like "Process", so closing the message box
                    // without a choice also stops the day end.
                    if (lMessageBox.Result == lMessageBox.btn3.Text || lMessageBox.Result == string.Empty) return;
                }

                // The next sequence value becomes the new day end id.
                int lDayEndID = SdlDB.DBServer.GetnextValueSequence("SdSalesRecon");

                // On the very first day end an extra record with id -2 dated the day before is
                // written first, which gives the first real day end something to follow.
                if (lDayEndID == 1)
                    SdlDB.DBServer.UpdateDayEndID(-2, lDayEnd.IncludeAccom, mReconDate.AddDays(-1), SdlCache.ActiveUserID,
                                                  lDayEnd.DoClosingStock);
                
                // The record for the new id stores the dialog's accommodation and closing-stock
                // choices with the chosen date and the current user, not today's date.
                SdlDB.DBServer.UpdateDayEndID(lDayEndID, lDayEnd.IncludeAccom, mReconDate, SdlCache.ActiveUserID,
                                              lDayEnd.DoClosingStock);

                // The day end is built after its id record is written; the activity log is only
                // written if doDayEnd returns without throwing.
                doDayEnd(lDayEndID);

                // The activity text names the last accommodation day included: the day-end date
                // when accommodation was included, otherwise the day before it.
                SdlDB.DBServer.AddActivity("User performed day end #" + lDayEndID + (lDayEnd.DoClosingStock ? " with a closing stock." : " without a closing stock.") +
                                          " Accommodation up to the " + (lDayEnd.IncludeAccom ? mReconDate.ToString("dd MMMM") : mReconDate.AddDays(-1).ToString("dd MMMM")) +
                                         " was included in the day end." , ActivityCategory.DayEnds,-1, SdlCache.ActiveUserID);

            }            
        }


        private bool hasProvisionalConfirmed(bool pIncludeAccom)
        {
            // Counts active reservations arriving on or before the cut-off date (the day-end date,
            // or the day before when accommodation is excluded) that are either still provisional
            // or confirmed and not a no-show, or marked no-show and neither checked out nor active
            // out. The status comparison relies on the enum values being ordered so that
            // provisional and confirmed are the lowest.
            int reservationsFound = SdlDB.DBServer.CountRows1("SdReservations", 
                (pIncludeAccom ? mReconDate.Date : mReconDate.AddDays(-1).Date), 
                " WHERE isActive = " + SdlDB.SQLBoolean(true) +
                " AND ((ReservationStatusID <= " + ((int)ReservationStatus.ConfirmedReservation).ToString() + "AND NoShow = " + SdlDB.SQLBoolean(false) +
                ") OR (ReservationStatusID <> " + ((int)ReservationStatus.CheckedOut).ToString() + " AND ReservationStatusID <> " +
                ((int)ReservationStatus.ActiveOut).ToString() + " AND NoShow = " + SdlDB.SQLBoolean(true) +
                ")) AND DateArrival <= @Date", "@Date");

            // Any match at all blocks the day end.
            if(reservationsFound > 0) return true;

            // No matching reservation means the day end may continue.
            return false;
        }

        /// <summary>
        /// Returns true when any active reservation is still in the active-out status.
        /// GenerateButton_Click calls it only when PermitActiveOutDayEnd is set.
        /// </summary>
        private bool hasActiveOut()
        {
            // No date filter: any active reservation in active-out status counts.
            int reservationsFound = SdlDB.DBServer.CountRows("SdReservations",
                " WHERE isActive = " + SdlDB.SQLBoolean(true) +
                " AND ReservationStatusID = " + ((int)ReservationStatus.ActiveOut).ToString());

            // A count of one or more blocks the day end, the same rule hasProvisionalConfirmed
            // uses.
            return (reservationsFound > 0);
        }

        #endregion
    }
}
