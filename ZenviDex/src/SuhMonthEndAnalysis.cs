/*
 * Windows Forms dialog that lists stored month ends, creates new ones after validation,
 * regenerates their posting reports, and drives opening-balance changes and accounting exports for
 * a selected month end. The list is paged 30 rows at a time from SdlMonthEnds, newest first. Each
 * row's Tag carries its MonthEndID, which the per-row actions read back. Generating runs
 * GenerateButton_Click, then the allowMonthEnd pre-check, then one doMonthEnd per missing month.
 * Each doMonthEnd re-validates, applies CheckReversals, allocates an ID and runs the posting
 * report before reloading the list. Shared state is mLastDate, filled by allowMonthEnd and read by
 * the generate loop, plus the paging start mRecordsFromSearchValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;
using SharedUtils;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	public class SuhMonthEndAnalysis : FormTemplate
	{
		private Button GenerateButton;
		private Button CloseButton;
		private GroupBox PreviousGroupBox;
		private ListView MonthEndsListView;
		private Button ReportButton;
		private ColumnHeader DetailsHeader;
		private Button ReportsButton;
		private Label label1;
		private Button PastelButton;
		private Button OpenBalanceButton;
		private RadioButton SummaryRadioButton;
		private RadioButton DetailedRadioButton;
		private RadioButton AccountSummaryRadioButton;
		private ColumnHeader OpenBalanceHeader;
		private ColumnHeader CloseBalanceHeader;
		private ColumnHeader MonthTotalHeader;
		private ComboBox comboBoxMonthEndFilter;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set the first time the unallocated payments prompt is shown, so allowMonthEnd asks about
		/// unallocated items at most once for the life of this form, even when several months are
		/// generated in one run.
		/// </summary>
		private bool mAllocMessageShow = false;

		private GroupBox groupBoxMonthEndView;
		private RadioButton radioButtonMonthEnd;
		private RadioButton radioButtonGL;
		private Button buttonGLRecon;
		/// <summary>
		/// Date of the month end with the highest MonthEndID, refreshed inside allowMonthEnd;
		/// GenerateButton_Click reads it only after calling allowMonthEnd, whose pre-check path
		/// always sets it before returning.
		/// </summary>
		private DateTime mLastDate;

		/// <summary>
		/// Venue settings read once when the form is constructed; the pre-check query, export
		/// checks, export path and the export button caption use it.
		/// </summary>
		private SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
		private Button buttonDisplayNext;
		private Button buttonDisplayAll;
		private Button buttonDisplayPrevious;
		/// <summary>
		/// One-based row number where the current page of the list starts; getSearchValue moves it
		/// by 30 and the Display All button resets it to 1.
		/// </summary>
		private int mRecordsFromSearchValue = 1;
		private RadioButton RadioButtonViewByTrialBalance;
		private ColumnHeader OpeningBalanceTBHeader;
		private ColumnHeader RevenueHeader;
		private ColumnHeader NonRevenueHeader;
		private ColumnHeader DepositActivityHeader;
		private ColumnHeader ClosingBalanceTBHeader;
		private ColumnHeader DateExportedHeader;
		public GroupBox groupBoxSummaryPosting;
		public Button DisplayButton;
		public Button ExportButton;
		private Button ButtonManageByDept;

		public delegate void OpenSuhAllReservationsFunc();
		/// <summary>
		/// Static event raised from allowMonthEnd when the user agrees to process outstanding
		/// reservations; being static, one subscriber list is shared by every instance of this
		/// form, and nothing happens when none is attached.
		/// </summary>
		public static event OpenSuhAllReservationsFunc callerOpenSuhAllReservationsFunc;

		public SuhMonthEndAnalysis()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Without an active database the form keeps only its designer state: no list, no
			// filter values and no button changes.
			if (!SdlDB.Active) return;

			// Hidden, so the trial-balance column layout in
			// RadioButtonViewByTrialBalance_CheckedChanged cannot be reached through the interface
			// here.
			RadioButtonViewByTrialBalance.Visible = false;

			// Loads the first page, rows 1 to 30.
			loadMonthEnds();

			comboBoxMonthEndFilter.BeginUpdate();
			comboBoxMonthEndFilter.Items.Clear();
			// One combo entry per MonthEndFilter value in declaration order; doMonthEnd casts the
			// selected item back to MonthEndFilter, so the items must stay enum values rather than
			// strings.
			foreach (MonthEndFilter _MonthEndFilterFilter in Enum.GetValues(typeof(MonthEndFilter)))
			{
				comboBoxMonthEndFilter.Items.Add(_MonthEndFilterFilter);
			}
			comboBoxMonthEndFilter.SelectedIndex = 0;
			comboBoxMonthEndFilter.EndUpdate();

			// Matches the filter's enabled state to the designer default, where
			// AccountSummaryRadioButton is checked, which leaves the filter disabled.
			doEnable();

			if (mActiveVenue.ManageByInvoiceControl)
				this.PastelButton.Text = "Export to Accounting System";

			// With no accounting system the export button is hidden and ReportsButton moves into
			// its place, so no gap is left.
			if (SdlCache.ActiveVenueAccountingSystem == (int)AccountingSystem.None)
			{
				ReportsButton.Location = PastelButton.Location;
				PastelButton.Visible = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhMonthEndAnalysis));
			this.GenerateButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.PreviousGroupBox = new System.Windows.Forms.GroupBox();
			this.MonthEndsListView = new System.Windows.Forms.ListView();
			this.DetailsHeader = new System.Windows.Forms.ColumnHeader();
			this.OpenBalanceHeader = new System.Windows.Forms.ColumnHeader();
			this.MonthTotalHeader = new System.Windows.Forms.ColumnHeader();
			this.CloseBalanceHeader = new System.Windows.Forms.ColumnHeader();
			this.DateExportedHeader = new System.Windows.Forms.ColumnHeader();
			this.OpeningBalanceTBHeader = new System.Windows.Forms.ColumnHeader();
			this.RevenueHeader = new System.Windows.Forms.ColumnHeader();
			this.NonRevenueHeader = new System.Windows.Forms.ColumnHeader();
			this.DepositActivityHeader = new System.Windows.Forms.ColumnHeader();
			this.ClosingBalanceTBHeader = new System.Windows.Forms.ColumnHeader();
			this.ReportButton = new System.Windows.Forms.Button();
			this.ReportsButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.PastelButton = new System.Windows.Forms.Button();
			this.OpenBalanceButton = new System.Windows.Forms.Button();
			this.SummaryRadioButton = new System.Windows.Forms.RadioButton();
			this.DetailedRadioButton = new System.Windows.Forms.RadioButton();
			this.AccountSummaryRadioButton = new System.Windows.Forms.RadioButton();
			this.comboBoxMonthEndFilter = new System.Windows.Forms.ComboBox();
			this.groupBoxMonthEndView = new System.Windows.Forms.GroupBox();
			this.radioButtonMonthEnd = new System.Windows.Forms.RadioButton();
			this.radioButtonGL = new System.Windows.Forms.RadioButton();
			this.buttonGLRecon = new System.Windows.Forms.Button();
			this.buttonDisplayNext = new System.Windows.Forms.Button();
			this.buttonDisplayAll = new System.Windows.Forms.Button();
			this.buttonDisplayPrevious = new System.Windows.Forms.Button();
			this.RadioButtonViewByTrialBalance = new System.Windows.Forms.RadioButton();
			this.groupBoxSummaryPosting = new System.Windows.Forms.GroupBox();
			this.DisplayButton = new System.Windows.Forms.Button();
			this.ExportButton = new System.Windows.Forms.Button();
			this.ButtonManageByDept = new System.Windows.Forms.Button();
			this.PreviousGroupBox.SuspendLayout();
			this.groupBoxMonthEndView.SuspendLayout();
			this.groupBoxSummaryPosting.SuspendLayout();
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
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Name = "CloseButton";
			//
			// PreviousGroupBox
			//
			this.PreviousGroupBox.Controls.Add(this.MonthEndsListView);
			resources.ApplyResources(this.PreviousGroupBox, "PreviousGroupBox");
			this.PreviousGroupBox.Name = "PreviousGroupBox";
			this.PreviousGroupBox.TabStop = false;
			//
			// MonthEndsListView
			//
			resources.ApplyResources(this.MonthEndsListView, "MonthEndsListView");
			this.MonthEndsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.DetailsHeader,
            this.OpenBalanceHeader,
            this.MonthTotalHeader,
            this.CloseBalanceHeader,
            this.DateExportedHeader,
            this.OpeningBalanceTBHeader,
            this.RevenueHeader,
            this.NonRevenueHeader,
            this.DepositActivityHeader,
            this.ClosingBalanceTBHeader});
			this.MonthEndsListView.FullRowSelect = true;
			this.MonthEndsListView.GridLines = true;
			this.MonthEndsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.MonthEndsListView.HideSelection = false;
			this.MonthEndsListView.MultiSelect = false;
			this.MonthEndsListView.Name = "MonthEndsListView";
			this.MonthEndsListView.UseCompatibleStateImageBehavior = false;
			this.MonthEndsListView.View = System.Windows.Forms.View.Details;
			this.MonthEndsListView.SelectedIndexChanged += new System.EventHandler(this.MonthEndsListView_SelectedIndexChanged);
			this.MonthEndsListView.DoubleClick += new System.EventHandler(this.MonthEndsListView_DoubleClick);
			//
			// DetailsHeader
			//
			resources.ApplyResources(this.DetailsHeader, "DetailsHeader");
			//
			// OpenBalanceHeader
			//
			resources.ApplyResources(this.OpenBalanceHeader, "OpenBalanceHeader");
			//
			// MonthTotalHeader
			//
			resources.ApplyResources(this.MonthTotalHeader, "MonthTotalHeader");
			//
			// CloseBalanceHeader
			//
			resources.ApplyResources(this.CloseBalanceHeader, "CloseBalanceHeader");
			//
			// DateExportedHeader
			//
			resources.ApplyResources(this.DateExportedHeader, "DateExportedHeader");
			//
			// OpeningBalanceTBHeader
			//
			resources.ApplyResources(this.OpeningBalanceTBHeader, "OpeningBalanceTBHeader");
			//
			// RevenueHeader
			//
			resources.ApplyResources(this.RevenueHeader, "RevenueHeader");
			//
			// NonRevenueHeader
			//
			resources.ApplyResources(this.NonRevenueHeader, "NonRevenueHeader");
			//
			// DepositActivityHeader
			//
			resources.ApplyResources(this.DepositActivityHeader, "DepositActivityHeader");
			//
			// ClosingBalanceTBHeader
			//
			resources.ApplyResources(this.ClosingBalanceTBHeader, "ClosingBalanceTBHeader");
			//
			// ReportButton
			//
			resources.ApplyResources(this.ReportButton, "ReportButton");
			this.ReportButton.Name = "ReportButton";
			this.ReportButton.Click += new System.EventHandler(this.ReportButton_Click);
			//
			// ReportsButton
			//
			resources.ApplyResources(this.ReportsButton, "ReportsButton");
			this.ReportsButton.Name = "ReportsButton";
			this.ReportsButton.Click += new System.EventHandler(this.ReportsButton_Click);
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			// PastelButton
			//
			resources.ApplyResources(this.PastelButton, "PastelButton");
			this.PastelButton.Name = "PastelButton";
			this.PastelButton.Click += new System.EventHandler(this.PastelButton_Click);
			//
			// OpenBalanceButton
			//
			resources.ApplyResources(this.OpenBalanceButton, "OpenBalanceButton");
			this.OpenBalanceButton.Name = "OpenBalanceButton";
			this.OpenBalanceButton.Click += new System.EventHandler(this.OpenBalanceButton_Click);
			//
			// SummaryRadioButton
			//
			resources.ApplyResources(this.SummaryRadioButton, "SummaryRadioButton");
			this.SummaryRadioButton.Name = "SummaryRadioButton";
			this.SummaryRadioButton.UseVisualStyleBackColor = true;
			this.SummaryRadioButton.CheckedChanged += new System.EventHandler(this.DetailedRadioButton_CheckedChanged);
			//
			// DetailedRadioButton
			//
			resources.ApplyResources(this.DetailedRadioButton, "DetailedRadioButton");
			this.DetailedRadioButton.Name = "DetailedRadioButton";
			this.DetailedRadioButton.UseVisualStyleBackColor = true;
			this.DetailedRadioButton.CheckedChanged += new System.EventHandler(this.DetailedRadioButton_CheckedChanged);
			//
			// AccountSummaryRadioButton
			//
			resources.ApplyResources(this.AccountSummaryRadioButton, "AccountSummaryRadioButton");
			this.AccountSummaryRadioButton.Checked = true;
			this.AccountSummaryRadioButton.Name = "AccountSummaryRadioButton";
			this.AccountSummaryRadioButton.TabStop = true;
			this.AccountSummaryRadioButton.UseVisualStyleBackColor = true;
			this.AccountSummaryRadioButton.CheckedChanged += new System.EventHandler(this.DetailedRadioButton_CheckedChanged);
			//
			// comboBoxMonthEndFilter
			//
			resources.ApplyResources(this.comboBoxMonthEndFilter, "comboBoxMonthEndFilter");
			this.comboBoxMonthEndFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMonthEndFilter.FormattingEnabled = true;
			this.comboBoxMonthEndFilter.Name = "comboBoxMonthEndFilter";
			//
			// groupBoxMonthEndView
			//
			resources.ApplyResources(this.groupBoxMonthEndView, "groupBoxMonthEndView");
			this.groupBoxMonthEndView.Controls.Add(this.radioButtonMonthEnd);
			this.groupBoxMonthEndView.Controls.Add(this.radioButtonGL);
			this.groupBoxMonthEndView.Name = "groupBoxMonthEndView";
			this.groupBoxMonthEndView.TabStop = false;
			//
			// radioButtonMonthEnd
			//
			resources.ApplyResources(this.radioButtonMonthEnd, "radioButtonMonthEnd");
			this.radioButtonMonthEnd.Checked = true;
			this.radioButtonMonthEnd.Name = "radioButtonMonthEnd";
			this.radioButtonMonthEnd.TabStop = true;
			this.radioButtonMonthEnd.UseVisualStyleBackColor = true;
			//
			// radioButtonGL
			//
			resources.ApplyResources(this.radioButtonGL, "radioButtonGL");
			this.radioButtonGL.Name = "radioButtonGL";
			this.radioButtonGL.UseVisualStyleBackColor = true;
			//
			// buttonGLRecon
			//
			resources.ApplyResources(this.buttonGLRecon, "buttonGLRecon");
			this.buttonGLRecon.Name = "buttonGLRecon";
			//
			// buttonDisplayNext
			//
			resources.ApplyResources(this.buttonDisplayNext, "buttonDisplayNext");
			this.buttonDisplayNext.Name = "buttonDisplayNext";
			this.buttonDisplayNext.UseVisualStyleBackColor = true;
			this.buttonDisplayNext.Click += new System.EventHandler(this.buttonDisplayNext_Click);
			//
			// buttonDisplayAll
			//
			resources.ApplyResources(this.buttonDisplayAll, "buttonDisplayAll");
			this.buttonDisplayAll.Name = "buttonDisplayAll";
			this.buttonDisplayAll.UseVisualStyleBackColor = true;
			this.buttonDisplayAll.Click += new System.EventHandler(this.buttonDisplayAll_Click);
			//
			// buttonDisplayPrevious
			//
			resources.ApplyResources(this.buttonDisplayPrevious, "buttonDisplayPrevious");
			this.buttonDisplayPrevious.Name = "buttonDisplayPrevious";
			this.buttonDisplayPrevious.UseVisualStyleBackColor = true;
			this.buttonDisplayPrevious.Click += new System.EventHandler(this.buttonDisplayPrevious_Click);
			//
			// RadioButtonViewByTrialBalance
			//
			resources.ApplyResources(this.RadioButtonViewByTrialBalance, "RadioButtonViewByTrialBalance");
			this.RadioButtonViewByTrialBalance.Name = "RadioButtonViewByTrialBalance";
			this.RadioButtonViewByTrialBalance.UseVisualStyleBackColor = true;
			this.RadioButtonViewByTrialBalance.CheckedChanged += new System.EventHandler(this.RadioButtonViewByTrialBalance_CheckedChanged);
			//
			// groupBoxSummaryPosting
			//
			this.groupBoxSummaryPosting.Controls.Add(this.DisplayButton);
			this.groupBoxSummaryPosting.Controls.Add(this.ExportButton);
			resources.ApplyResources(this.groupBoxSummaryPosting, "groupBoxSummaryPosting");
			this.groupBoxSummaryPosting.Name = "groupBoxSummaryPosting";
			this.groupBoxSummaryPosting.TabStop = false;
			//
			// DisplayButton
			//
			resources.ApplyResources(this.DisplayButton, "DisplayButton");
			this.DisplayButton.Name = "DisplayButton";
			this.DisplayButton.Click += new System.EventHandler(this.DisplayButton_Click);
			//
			// ExportButton
			//
			resources.ApplyResources(this.ExportButton, "ExportButton");
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
			//
			// ButtonManageByDept
			//
			resources.ApplyResources(this.ButtonManageByDept, "ButtonManageByDept");
			this.ButtonManageByDept.Name = "ButtonManageByDept";
			this.ButtonManageByDept.UseVisualStyleBackColor = true;
			this.ButtonManageByDept.Click += new System.EventHandler(this.ButtonManageByDept_Click);
			//
			// SuhMonthEndAnalysis
			//
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.CloseButton;
			this.Controls.Add(this.ButtonManageByDept);
			this.Controls.Add(this.groupBoxSummaryPosting);
			this.Controls.Add(this.RadioButtonViewByTrialBalance);
			this.Controls.Add(this.buttonDisplayNext);
			this.Controls.Add(this.buttonDisplayAll);
			this.Controls.Add(this.buttonDisplayPrevious);
			this.Controls.Add(this.buttonGLRecon);
			this.Controls.Add(this.groupBoxMonthEndView);
			this.Controls.Add(this.comboBoxMonthEndFilter);
			this.Controls.Add(this.AccountSummaryRadioButton);
			this.Controls.Add(this.DetailedRadioButton);
			this.Controls.Add(this.SummaryRadioButton);
			this.Controls.Add(this.OpenBalanceButton);
			this.Controls.Add(this.PastelButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ReportButton);
			this.Controls.Add(this.PreviousGroupBox);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.ReportsButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhMonthEndAnalysis";
			this.Load += new System.EventHandler(this.SuhMonthEndAnalysis_Load);
			this.PreviousGroupBox.ResumeLayout(false);
			this.groupBoxMonthEndView.ResumeLayout(false);
			this.groupBoxMonthEndView.PerformLayout();
			this.groupBoxSummaryPosting.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Rebuilds MonthEndsListView from SdlMonthEnds, listing only month ends referenced by at
		/// least one SdTransactions row, newest MonthEndDate first. A pFrom of 0 or more selects
		/// row numbers pFrom to pFrom+29 (pFrom 31 gives rows 31 to 60); a negative pFrom lists
		/// every month end. Any failure is rethrown wrapped as "Could not load Month Ends".
		/// </summary>
		private void loadMonthEnds(int pFrom = 1)
		{
			try
			{
				// Column order fixes the rRow indexes used below: 0 ID, 1 month-end date, 2
				// creation date, 3 user, 4 and 5 the month-end balances, 6 and 7 the GL balances,
				// 8 the export date.
				string vSelectClause = @"SELECT MonthEndID,MonthEndDate,DateCreated,UserID,OpenBalance,CloseBalance,GLOpenBalance,GLCloseBalance,DateExported";
				if (pFrom >= 0)
				{
					// ROW_NUMBER numbers rows by MonthEndDate descending so row 1 is the newest
					// month end; the outer WHERE keeps a half-open window of 30 row numbers.
					vSelectClause += " FROM(SELECT ROW_NUMBER() OVER(ORDER BY MonthEndDate DESC) AS RowNum, * FROM SdlMonthEnds WHERE MonthEndID IN (SELECT MonthEndID FROM SdTransactions)) AS MonthEnds " +
										" WHERE RowNum >= " + pFrom.ToString() + " AND RowNum < " + (pFrom + 30).ToString() +
										" ORDER BY RowNum";
				}
				else
				{
					vSelectClause += " FROM SdlMonthEnds WHERE MonthEndID IN (SELECT MonthEndID FROM SdTransactions) ORDER BY MonthEndDate DESC";
				}
				DataTable vMonthEnds = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSelectClause));
				decimal vMonthEndValue, vGLMonthEndValue;
				int vMonthEndID;
				// BeginUpdate and EndUpdate suspend repainting while every item is replaced.
				MonthEndsListView.BeginUpdate();
				MonthEndsListView.Items.Clear();
				ListViewItem vNewItem = null;
				foreach (DataRow rRow in vMonthEnds.Rows)
				{
					vMonthEndID = SdlDB.SQLGetId(rRow[0]);
					// First column reads 'ID - Month Year / user name - creation date', for
					// example '42 - March 2024    /    <name>  -  05 April 2024'.
					vNewItem = new ListViewItem((vMonthEndID.ToString()) + 
						" - " + SdlDB.SQLGetDateTime(rRow[1]).ToString("MMMM yyyy") + 
						"    /    " + 
						SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(rRow[3])) + "  -  " + SdlDB.SQLGetDateTime(rRow[2]).ToString("dd MMMM yyyy"));
					vMonthEndValue = SdlDB.SQLGetDecimal(rRow[4]);
					decimal vCloseValue = SdlDB.SQLGetDecimal(rRow[5]);
					vGLMonthEndValue = SdlDB.SQLGetDecimal(rRow[6]);
					decimal vGLCloseValue = SdlDB.SQLGetDecimal(rRow[7]);
					// radioButtonMonthEnd picks which pair of balances fills the open, movement
					// and close columns; movement is close minus open, so open 100.00 and close
					// 250.50 show 150.50.
					if (radioButtonMonthEnd.Checked)
					{
						vNewItem.SubItems.Add(vMonthEndValue.ToString("0.00"));
						vNewItem.SubItems.Add(((vCloseValue - vMonthEndValue)).ToString("0.00"));
						vNewItem.SubItems.Add(vCloseValue.ToString("0.00"));
					}
					else
					{
						vNewItem.SubItems.Add(vGLMonthEndValue.ToString("0.00"));
						vNewItem.SubItems.Add(((vGLCloseValue - vGLMonthEndValue)).ToString("0.00"));
						vNewItem.SubItems.Add(vGLCloseValue.ToString("0.00"));
					}

					DateTime vExportedDate = SdlDB.SQLGetDateTime(rRow[8]);
					// An export date not later than SqlDateTime.MinValue (1 January 1753) is
					// treated as never exported and shown blank.
					if (vExportedDate > SqlDateTime.MinValue.Value)
						vNewItem.SubItems.Add(vExportedDate.ToString());
					else
						vNewItem.SubItems.Add("");
					
					// Tag holds the MonthEndID as a boxed int; the handlers cast it back with
					// (int), so it must stay an int.
					vNewItem.Tag = vMonthEndID;
					MonthEndsListView.Items.Add(vNewItem);
				}
				MonthEndsListView.EndUpdate();

				// The items were just replaced, so no row is selected and the per-row buttons end
				// up disabled until the user picks one.
				doDisable(MonthEndsListView.SelectedItems.Count == 1);
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load Month Ends", ex);
			}
		}

		/// <summary>
		/// Shifts the page start by 30 and returns it. pNext true moves toward row 1 and clamps
		/// anything below 30 to 1: 61 becomes 31, 31 becomes 1, 1 stays 1. pNext false moves 30
		/// further down the list, so 1 becomes 31.
		/// </summary>
		private int getSearchValue(bool pNext)
		{
			if (pNext)
			{
				if (mRecordsFromSearchValue < 30)
				{
					mRecordsFromSearchValue = 1;
				}
				else
				{
					mRecordsFromSearchValue -= 30;
				}
			}
			else
			{
				mRecordsFromSearchValue += 30;
			}

			return mRecordsFromSearchValue;
		}

		/// <summary>
		/// Returns the MonthEndDate for one ID, falling back to DateTime.Now when no row matches;
		/// if several rows matched, the last one read would win. Failures are rethrown wrapped.
		/// </summary>
		private DateTime getMonthEndDate(int pMonthEndID)
		{
			DateTime vDateArrival = DateTime.Now;
			try
			{
				string vSQL = "SELECT MonthEndDate FROM SdlMonthEnds (NOLOCK) WHERE MonthEndID=" + pMonthEndID.ToString();
				foreach (DataRow rRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSQL)).Rows)
				{
					vDateArrival = SdlDB.SQLGetDateTime(rRow[0]);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not get Month End Date", ex);
			}
			return vDateArrival;
		}

		/// <summary>
		/// Takes the latest month end by highest MonthEndID rather than by date; with an empty
		/// table it returns SqlDateTime.MinValue, which any real date in GenerateButton_Click
		/// compares greater than.
		/// </summary>
		public static DateTime GetLastMonthEndDate()
		{
			DateTime vDateArrival = SqlDateTime.MinValue.Value;
			try
			{
				string vSQL = "SELECT MonthEndDate FROM SdlMonthEnds ORDER BY MonthEndID DESC";
				DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSQL));
				if (vTable.Rows.Count > 0)
				{
					vDateArrival = SdlDB.SQLGetDateTime(vTable.Rows[0].ItemArray[0]);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load Month End Date", ex);
			}
			return vDateArrival;
		}

		/// <summary>
		/// Highest MonthEndID that has a GLDateCreated, or -1 when no month end has one.
		/// </summary>
		public static int GetLastGLMonthEndID()
		{
			int vMEID = -1;
			try
			{
				string vSQL = "SELECT MonthEndID FROM SdlMonthEnds WHERE GLDateCreated IS NOT NULL ORDER BY MonthEndID DESC";
				DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSQL));
				if (vTable.Rows.Count > 0)
				{
					vMEID = SdlDB.SQLGetId(vTable.Rows[0].ItemArray[0]);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load Month End Date", ex);
			}
			return vMEID;
		}

		/// <summary>
		/// Decides whether a month end may proceed, showing the reason in a message box and
		/// returning false when it may not. preCheck true runs the checks made before the user is
		/// prompted: refunds owed on the venue account and unpaid gratuities. preCheck false checks
		/// open POS tabs, unallocated payments and outstanding reservations for pCompareMonthDate's
		/// month. Unless a preCheck false check returns first, mLastDate is refreshed from
		/// GetLastMonthEndDate. Exceptions are rethrown wrapped.
		/// </summary>
		private bool allowMonthEnd(DateTime pCompareMonthDate, bool preCheck)
		{
			try
			{
				String vUnAllocatedPOSTabs = "";
				string vSQL;
				DataTable vTable = null;
                decimal vAmount;

				if (preCheck)
				{
                    // Informational only: once any GL month end exists the user is warned that
                    // invoice allocations become fixed, and checking continues.
                    if (SdlDB.DBServer.CountRows("SdlMonthEnds", " WHERE GLDateCreated IS NOT NULL") > 0)
                    {
                        MessageBox.Show(this, "Please be aware once you complete your month end, payments or expenses allocated to invoices can not be changed.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
					vSQL = "SELECT";
					// First column is the sum of uncancelled transaction amounts on reservations
					// posted to the venue's own account; a positive total blocks the month end as
					// unprocessed refunds.
					vSQL += " (SELECT ISNULL(SUM(SdTransactions.Amount), 0) FROM SdTransactions INNER JOIN SdReservations AS SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID " +
						" WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID=" + mActiveVenue.AccountID.ToString() + ")";
					// Second column counts uncancelled, unpaid service-charge or tip transactions
					// effective on or before @StartDate, which on this path is pCompareMonthDate
					// itself.
					vSQL += ",(SELECT COUNT(TransactionID) FROM SdTransactions WHERE ((SdTransactions.ProductID = " + ((int)Enums.Product.ServiceCharge).ToString() + ") OR (SdTransactions.ExpenseTypeID = " + ((int)ExpenseType.Tips).ToString() + ")) AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TipPaid=" + SdlDB.SQLBoolean(false) + " AND DateEffective <= @StartDate)";
				}
				else
				{
					// Any unclosed POS tab created before pCompareMonthDate plus one month less
					// one day blocks the month end outright.
					if (SdlDB.DBServer.CountRows1("SdPosTabs", pCompareMonthDate.AddMonths(1).AddDays(-1), "WHERE DateCreated < @Date AND Closed=" + SdlDB.SQLBoolean(false), "@Date") > 0)
					{
						MessageBox.Show(this, "Please close all open POS tables before closing the month !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return false;
					}

					// The out parameter receives the account list shown to the user. Choosing OK
					// lets the month end continue despite the warning, and later months in this
					// form skip the check.
					if (!mAllocMessageShow && SdlDB.DBServer.UnallocatedPaymentsOrExpensesExist(out vUnAllocatedPOSTabs, pCompareMonthDate))
					{
						mAllocMessageShow = true;
						if (MessageBox.Show(this, "There are unallocated payments or expenses on the following accounts that should be processed: \n" + vUnAllocatedPOSTabs + " \n\nWe strongly recommend that you allocate these transactions before closing off your month end.\n\nDo you want to continue ?", "Semper", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
						{
						  return false;
						}
					 }

					// Adds three counts of active reservations arriving on or before @EndDate:
					// provisional or confirmed without no-show, provisional or confirmed with
					// no-show, and no-shows in any status but transferred or cancelled. A
					// reservation can match the last two both, so the total serves only as a
					// greater-than-zero test.
					vSQL = "SELECT (SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " AND DateArrival<=@EndDate AND (ReservationStatusID = " + ((int)ReservationStatus.Provisional).ToString() + " OR ReservationStatusID = " + ((int)ReservationStatus.Confirmed).ToString() + ")) " +
						   "+(SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(true) + " AND DateArrival<=@EndDate AND (ReservationStatusID = " + ((int)ReservationStatus.Provisional).ToString() + " OR ReservationStatusID = " + ((int)ReservationStatus.Confirmed).ToString() + "))";
					vSQL += "+(SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(true) + " AND DateArrival<=@EndDate AND ReservationStatusID <> " + ((int)ReservationStatus.Transferred).ToString() + " AND ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() + ")";
				}
				mLastDate = GetLastMonthEndDate();
				if (!preCheck)
				{
					List<DBParam> vParams = new List<DBParam>();
					DBParam vDBParam = new DBParam();
					vDBParam.Name = "@StartDate";
					vDBParam.DBType = DbType.DateTime;
					vDBParam.Value = new DateTime(pCompareMonthDate.Year, pCompareMonthDate.Month, 1);
					vParams.Add(vDBParam);
					vDBParam = new DBParam();
					vDBParam.Name = "@EndDate";
					vDBParam.DBType = DbType.DateTime;
					// @EndDate is the month's last second: for March 2024, 31 March plus one day
					// minus one second gives 2024-03-31 23:59:59, so the whole final day is
					// included.
					DateTime vEndDate = new DateTime(pCompareMonthDate.Year, pCompareMonthDate.Month, DateTime.DaysInMonth(pCompareMonthDate.Year, pCompareMonthDate.Month));
					vEndDate = vEndDate.AddDays(1);
					vDBParam.Value = vEndDate.AddSeconds(-1);
					vParams.Add(vDBParam);
					vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSQL, vParams));
				}
				else
				{
					List<DBParam> vParams = new List<DBParam>();
					DBParam vDBParam = new DBParam();
					vDBParam.Name = "@StartDate";
					vDBParam.DBType = DbType.DateTime;
					// The pre-check binds pCompareMonthDate unchanged; GenerateButton_Click passes
					// the last second of the previous month.
					vDBParam.Value = pCompareMonthDate;
					vParams.Add(vDBParam);
					vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSQL, vParams));
				}
				if (vTable.Rows.Count > 0)
				{
					if (preCheck)
					{
						vAmount = SdlDB.SQLGetDecimal(vTable.Rows[0].ItemArray[0]);
						if (vAmount > decimal.Zero)
						{
							MessageBox.Show(this, "Please process all refunds before closing the month", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
						// A value that SQLGetId maps to -1 counts as zero outstanding gratuities.
						int vServiceChargeOutstanding = SdlDB.SQLGetId(vTable.Rows[0].ItemArray[1]) == -1 ? 0 : Convert.ToInt32(vTable.Rows[0].ItemArray[1]);
						if (vServiceChargeOutstanding > 0)
						{
							MessageBox.Show(this, "Please process all gratuities before closing the month", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
					}
					else
					{
						// Any outstanding reservation stops the month end. The user may open the
						// reservations screen through the static event, but false is returned
						// either way, so generation must be started again after processing them.
						if (Convert.ToInt32(vTable.Rows[0].ItemArray[0]) > 0)
						{
							if (MessageBox.Show(this, "There are Provisional, Confirmed and/or No-show reservation that will be included in this month-end (" + pCompareMonthDate.ToString("MMMM yyyy") + ").\n\nWould you like to process these reservations now ? ", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								if (SuhMonthEndAnalysis.callerOpenSuhAllReservationsFunc != null)
								{
									SuhMonthEndAnalysis.callerOpenSuhAllReservationsFunc();
								}
							}
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not check month end", ex);
			}
			return true;
		}

		/// <summary>
		/// Closes off each month between the last stored month end and last month, asking before
		/// each one. The filter is reset first, so detailed reports produced here use the first
		/// MonthEndFilter value.
		/// </summary>
		private void GenerateButton_Click(object sender, EventArgs e)
		{
			comboBoxMonthEndFilter.SelectedIndex = 0;
	#region
			DateTime vMonthEndDate;
			// vCompareMonthDate becomes 23:59:59 on the first day of the previous month: on 15 May
			// 2024 it is 2024-04-01 23:59:59. The pre-check gets that month's last second,
			// 2024-04-30 23:59:59, through getMonthEndDateTime.
			DateTime vCompareMonthDate = new DateTime(DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month, 1);
			vCompareMonthDate = vCompareMonthDate.AddDays(1);
			vCompareMonthDate = vCompareMonthDate.AddSeconds(-1);

			// This call also sets mLastDate, which the comparison and catch-up loop below rely on,
			// so it has to run first.
			if (!allowMonthEnd(getMonthEndDateTime(vCompareMonthDate), true)) return;

			// Dates only are compared: with mLastDate 30 April 2024 the target 1 April is not
			// later, so the month is reported as done; with mLastDate 31 March it proceeds.
			if (vCompareMonthDate.Date <= mLastDate.Date)
			{
				MessageBox.Show(this, SdlResources.getValue("strMonthEnd"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			if (MessageBox.Show(this, string.Format(SdlResources.getValue("strMonthEndNotRev"), vCompareMonthDate.ToString("MMMM yyyy")), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}

			// With no month ends at all, one starting month end is created for the last day of the
			// month 13 months back (15 May 2024 gives 30 April 2023). The click ends there,
			// leaving later months for the next click.
			if (SdlDB.DBServer.CountRows("SdlMonthEnds", "WHERE MonthEndID IS NOT NULL") <= 0)
			{
				if (MessageBox.Show(this, string.Format(SdlResources.getValue("strNoPrevMonthEnd"), "\n"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					vMonthEndDate = DateTime.Today.AddMonths(-13);
					vMonthEndDate = new DateTime(vMonthEndDate.Year, vMonthEndDate.Month, DateTime.DaysInMonth(vMonthEndDate.Year, vMonthEndDate.Month));
					doMonthEnd(-1, vMonthEndDate);
				}

				return;
			}

			// Catch-up loop: each step moves one month on and snaps to that month's last day, so
			// 29 February 2024 gives 29 March, snapped to 31 March. Months ending before
			// vCompareMonthDate are offered one at a time; declining, or a doMonthEnd that returns
			// false, stops the whole run.
			vMonthEndDate = mLastDate;
			while (true)
			{
				vMonthEndDate = vMonthEndDate.AddMonths(1);
				if (!(vMonthEndDate.Day == DateTime.DaysInMonth(vMonthEndDate.Year, vMonthEndDate.Month)))
					vMonthEndDate = vMonthEndDate.AddDays(DateTime.DaysInMonth(vMonthEndDate.Year, vMonthEndDate.Month) - vMonthEndDate.Day);

				if (!(vMonthEndDate < vCompareMonthDate))
					break;

				if (MessageBox.Show(this, string.Format(SdlResources.getValue("strMonthEndOut"), vMonthEndDate.ToString("MMMM yyyy")) + "\n\n" + SdlResources.getValue("strProcNow"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if (doMonthEnd(-1, vMonthEndDate))
					{
						continue;
					}
					else
					{
						return;
					}
				}
				else
				{
					return;
				}
			}

			// The target month is generated last: with mLastDate 29 February and target 1 April
			// 23:59:59, March is created in the loop and April here.
			if (vCompareMonthDate.Date > mLastDate.Date)
				doMonthEnd(-1, vCompareMonthDate);
	#endregion
		}

		/// <summary>
		/// Regenerates the posting report for the selected month end. A positive ID makes
		/// doMonthEnd skip validation and ID allocation, though it still applies CheckReversals and
		/// logs the activity.
		/// </summary>
		private void ReportButton_Click(object sender, EventArgs e)
		{
			if (!SdlDB.Active) return;
			if (MonthEndsListView.SelectedItems.Count == 1)
			{
				doMonthEnd((int)MonthEndsListView.SelectedItems[0].Tag, DateTime.Today);
				return;
			}
			// Reached only without a single selection; the button is disabled to match.
			ReportButton.Enabled = false;
		}
		/// <summary>
		/// Returns the last second of pDate's month, discarding its time: 10 February 2024 gives
		/// 2024-02-29 23:59:59.
		/// </summary>
		private DateTime getMonthEndDateTime(DateTime pDate)
		{
			pDate = new DateTime(pDate.Year, pDate.Month, DateTime.DaysInMonth(pDate.Year, pDate.Month));
			pDate = pDate.AddDays(1);
			pDate = pDate.AddSeconds(-1);
			return pDate;
		}
		/// <summary>
		/// Runs one month end. An ID of 0 or less means a new month end for pMonthEndDate: it is
		/// validated by allowMonthEnd, given the next sequence value and recorded with the month's
		/// last second and the active user. A positive ID reuses an existing month end. Reversals
		/// are normalised, the posting report runs in the chosen mode and the list reloads at its
		/// first page. Returns false only when validation refuses; errors are rethrown wrapped.
		/// </summary>
		private bool doMonthEnd(int pMonthEndID, DateTime pMonthEndDate)
		{
			try
			{
				//If it's a new MonthEndID run the precheck
				bool compareMonthIsCurrentMonth = pMonthEndID <= 0 ? true : false;

				if (compareMonthIsCurrentMonth && !allowMonthEnd(pMonthEndDate, false)) return false;

				Cursor vOriginalCursor = Cursor;
				Cursor = Cursors.WaitCursor;

				// Per-row buttons, Close and Generate are disabled during the run; only Close and
				// Generate are re-enabled after, as the reload leaves the row buttons off until a
				// new selection.
				doDisable(false);
				CloseButton.Enabled = GenerateButton.Enabled = false;
				// Runs before the report so duplicate reversals are already zeroed and excluded
				// when the report reads transactions.
				CheckReversals();

				if (pMonthEndID <= 0)
				{
					pMonthEndID = SdlDB.DBServer.GetnextValueSequence("SdlMonthEnds");
					SdlDB.DBServer.UpdateMonthEndID(pMonthEndID, getMonthEndDateTime(pMonthEndDate), SdlCache.ActiveUser);
				}

				if (DetailedRadioButton.Checked)
				{
					// Detailed mode passes the MonthEndFilter chosen in the combo box; otherwise
					// AccountSummaryRadioButton.Checked chooses account summary over plain
					// summary.
					FennolioPostingReport vPostReport = new FennolioPostingReport(pMonthEndID, false, false, ((MonthEndFilter)comboBoxMonthEndFilter.SelectedItem), "");

					// RunReport is told whether this month end was newly created.
					vPostReport.RunReport(compareMonthIsCurrentMonth);
				}
				else
				{
					FennolioPostingReport vPostReport = new FennolioPostingReport(pMonthEndID, true, AccountSummaryRadioButton.Checked);

					vPostReport.RunReport(compareMonthIsCurrentMonth);
				}

				loadMonthEnds();
				CloseButton.Enabled = GenerateButton.Enabled = true;
				Cursor = vOriginalCursor;
			}
			catch (Exception ex)
			{
				throw new Exception("Could not run Month End", ex);
			}
			// Logged only after the try block completes, for new and repeated runs alike.
			SdlDB.DBServer.AddActivity("User performed month end", ActivityCategory.ReservationCharge, -1, SdlCache.ActiveUserID);
			return true;
		}

		/// <summary>
		/// Across the whole table, where several transactions share a Cancel_TransactionID, keeps
		/// the one the cancelled transaction points back to and zeroes the amount and tax columns
		/// of the others, marking them ExcludeMonthEnds. Example: 11 and 12 both cancel 10 and row
		/// 10 has Cancel_TransactionID 11, so 12 is zeroed and 11 kept. If row 10's own
		/// Cancel_TransactionID is NULL, the &lt;&gt; test is unknown in SQL and none of its
		/// reversals change.
		/// </summary>
		public static void CheckReversals()
		{
			String vSQL = "";
			try
			{
				vSQL = "UPDATE SdTransactions SET Amount=0,Tax=0,Tax1=0,Tax2=0,Tax3=0,Tax4=0,Tax5=0,ExcludeMonthEnds=" + SdlDB.SQLBoolean(true) + " WHERE Cancel_TransactionID IN (SELECT x.Cancel_TransactionID FROM SdTransactions x WHERE x.Cancel_TransactionID IS NOT NULL GROUP BY x.Cancel_TransactionID HAVING (count(*)>1)) AND TransactionID <> (SELECT t.Cancel_TransactionID FROM SdTransactions t WHERE t.TransactionID = SdTransactions.Cancel_TransactionID)";
				SdlDB.DBServer.SetDataSet1(vSQL);
			}
			catch (Exception ex)
			{
				throw new Exception("Could not verify Month End reversals", ex);
			}
		}

		/// <summary>
		/// Per-row buttons are enabled only while exactly one row is selected.
		/// </summary>
		private void MonthEndsListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			doDisable(MonthEndsListView.SelectedItems.Count == 1);
		}

		/// <summary>
		/// Applies one enabled state to five per-row buttons: OpenBalanceButton, PastelButton,
		/// ExportButton, DisplayButton and ReportButton.
		/// </summary>
		private void doDisable(bool pEnabled)
		{
			Button _DisplayButton = DisplayButton;
			Button _buttonExportGlSummary = ExportButton;
			Button _PastelButton = PastelButton; 
			OpenBalanceButton.Enabled = _PastelButton.Enabled = _buttonExportGlSummary.Enabled = _DisplayButton.Enabled = ReportButton.Enabled = pEnabled;
		}

		/// <summary>
		/// Double-click acts like ReportButton for a single selected row.
		/// </summary>
		private void MonthEndsListView_DoubleClick(object sender, EventArgs e)
		{
			if (!SdlDB.Active) return;
			if (MonthEndsListView.SelectedItems.Count == 1)
			{
				doMonthEnd((int)MonthEndsListView.SelectedItems[0].Tag, DateTime.Today);
				return;
			}
		}

		/// <summary>
		/// Opens the report form filtered to month-end analysis, modal to this form.
		/// </summary>
		private void ReportsButton_Click(object sender, EventArgs e)
		{
			SuhReportForm vReportForm = new SuhReportForm(ReportFilter.MonthEndAnalysis);
			vReportForm.ShowDialog(this);
		}

		/// <summary>
		/// Exports the selected month end to the accounting system. For venues on SpecialAccounts
		/// without summary posting, account numbers are checked first: missing ones stop the
		/// export, and duplicates only ask for confirmation.
		/// </summary>
		private void PastelButton_Click(object sender, EventArgs e)
		{
			if (MonthEndsListView.SelectedItems.Count == 1)
			{
				int vMonthEndID = (int)MonthEndsListView.SelectedItems[0].Tag;
				if (vMonthEndID > 0)
				{
					string vErrorMSG = string.Empty;
					bool vForceExport = false;

					if (mActiveVenue.AccountingSystem == (int)AccountingSystem.SpecialAccounts && !mActiveVenue.PostSummary)
					{
						List<string> invalidPastelAccounts = SdlDB.DBServer.GetInValidPastelAccounts(vMonthEndID, false);
						if (invalidPastelAccounts != null && invalidPastelAccounts.Count > 0)
						{
							vErrorMSG = "Please fill in the Account No. for following accounts:\n";
							// Lists at most 20 names: the break after index 19 appends ' . . . ',
							// so 25 invalid accounts show the first 20 and the marker.
							for (int i = 0; i < invalidPastelAccounts.Count; i++)
							{
								vErrorMSG += "\n" + invalidPastelAccounts[i];
								if (i == 19)
								{
									vErrorMSG += " . . . ";
									break;
								}
							}

							MessageBox.Show(vErrorMSG, SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
						else
						{
							List<string> duplicateAccNumbers = SdlDB.DBServer.GetDuplicateAccNumbers();
							if (duplicateAccNumbers != null && duplicateAccNumbers.Count > 0)
							{
								vErrorMSG = "The following accounts have duplicate account numbers:\n";
								// Same 20-name limit as the invalid-account list.
								for (int i = 0; i < duplicateAccNumbers.Count; i++)
								{
									vErrorMSG += "\n" + duplicateAccNumbers[i];
									if (i == 19)
									{
										vErrorMSG += " . . . ";
										break;
									}
								}
								vErrorMSG += "\nWould you like to continue?";
								if (MessageBox.Show(vErrorMSG, SdlResources.getValue("strAccounts"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
									return;
							}
						}
					}
					

					// Export data is loaded for the month end's own date, read through
					// getMonthEndDate.
					SdlPastelExport vExport = SdlDB.DBServer.LoadPastelExport(vMonthEndID, getMonthEndDate(vMonthEndID), false);
					// With empty GL codes the user must confirm, and declining cancels the export.
					// Both branches pass true as the last argument. The second argument selects
					// summary form unless Detailed is checked.
					if (SdlDB.DBServer.EmptyGLCodesExist())
					{
						vForceExport = MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
						if (!vForceExport)
							return;
						SdlDB.DBServer.ExportPastel(vExport, !DetailedRadioButton.Checked, AccountSummaryRadioButton.Checked, ref vErrorMSG, vForceExport);
					}
					else
					{
						SdlDB.DBServer.ExportPastel(vExport, !DetailedRadioButton.Checked, AccountSummaryRadioButton.Checked, ref vErrorMSG, true);
					}

					// ExportPastel reports problems through vErrorMSG; it is looked up as a
					// resource key, and the raw text is shown when the lookup returns nothing.
					if (vErrorMSG != String.Empty)
					{
						string vErrDescr = SdlResources.getValue(vErrorMSG);
						MessageBox.Show(string.IsNullOrEmpty(vErrDescr) ? vErrorMSG : vErrDescr, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						// On success the message names the venue export path with \Export
						// appended.
						MessageBox.Show(string.Format(SdlResources.getValue("strExPastel"), mActiveVenue.ExportPath + @"\Export"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
		}

		/// <summary>
		/// Closes the form at load when the active user lacks the MonthEndAnalysis right.
		/// </summary>
		private void SuhMonthEndAnalysis_Load(object sender, EventArgs e)
		{
			if (!SdlCache.ActiveUserMayExecute((short)AccessRightType.MonthEndAnalysis, this))
			{
				this.Close();
				return;
			}
		}

		/// <summary>
		/// Changes the opening balance of the selected month end, after checking the
		/// ChangeOpenBalance right, then recalculates the balances that follow it.
		/// </summary>
		private void OpenBalanceButton_Click(object sender, EventArgs e)
		{
			if (MonthEndsListView.SelectedItems.Count != 1)
				return;

			if (!SdlCache.ActiveUserMayExecute((short)AccessRightType.ChangeOpenBalance, this))
				return;

			SuhOpeningBalance vOpenBalanceForm = new SuhOpeningBalance((int)MonthEndsListView.SelectedItems[0].Tag, true);
			vOpenBalanceForm.ShowDialog(this);
			if (vOpenBalanceForm.DialogResult == DialogResult.OK)
			{
				int vMonthEndI = -1; int vMonthEndC = (int)MonthEndsListView.SelectedItems[0].Tag;
				FennolioPostingReport vPostReport = new FennolioPostingReport(vMonthEndC);
				// The new value goes to the selected month end. Every row above it is then
				// recalculated from the selected index down to 0; as the list is newest first,
				// these are later month ends on the current page, earliest first. Rows outside the
				// loaded page are not touched by this loop.
				vPostReport.GenerateBalances(vMonthEndC, vOpenBalanceForm.value, true);
				if (MonthEndsListView.Items.Count > 0)
				{
					for (int i = MonthEndsListView.SelectedItems[0].Index; i >= 0; i--)
					{
						vMonthEndI = (int)MonthEndsListView.Items[i].Tag;
						if (vMonthEndI != vMonthEndC)
						{
							vPostReport.GenerateBalances(vMonthEndI);
						}
					}
				}
			}

			// Reloads the list with month-end balances, or switches the view radio back to month
			// end when the GL view was selected.
			if (!radioButtonMonthEnd.Checked)
				radioButtonMonthEnd.Checked = true;
			else
				loadMonthEnds();
		}

		/// <summary>
		/// Shared CheckedChanged handler for the three report-mode radio buttons.
		/// </summary>
		private void DetailedRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			doEnable();
		}

		/// <summary>
		/// The filter applies only to detailed reports, so it is enabled only then and reset to the
		/// first value on each mode change.
		/// </summary>
		private void doEnable()
		{
			comboBoxMonthEndFilter.Enabled = DetailedRadioButton.Checked;
			comboBoxMonthEndFilter.SelectedIndex = 0;
		}

		private void radioButtonMonthEnd_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Finds the earliest unpaid, uncancelled service-charge or tip transaction dated after the
		/// latest month end before now, returning a date one month from today when there is none.
		/// </summary>
		private DateTime GetTipDate()
		{
			DateTime vDateArrival = DateTime.Today.AddMonths(1);
			//Here we need to find the Earliest expense date which has a tip date that is either on or after the start of the month (mLastDate)
			string vSQL = "";
			vSQL = "select MIN(DateEffective) from SdTransactions where ((ProductID = " + ((int)Enums.Product.ServiceCharge).ToString() + ") OR (ExpenseTypeID = " + ((int)ExpenseType.Tips).ToString() + ")) and Cancel_TransactionID is null and TipPaid = " + SdlDB.SQLBoolean(false) + " and DateEffective > (SELECT max(MonthEndDate) from SdlMonthEnds Where MonthEndDate < @DateArrival)";
			List<DBParam> vParams = new List<DBParam>();
			DBParam vDBParam = new DBParam();
			vDBParam.Name = "@DateArrival";
			vDBParam.DBType = DbType.DateTime;
			vDBParam.Value = DateTime.Now;
			vParams.Add(vDBParam);
			foreach (DataRow rRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSQL, vParams)).Rows)
			{
				// MIN over no rows yields NULL, which reads as an empty string here and keeps the
				// default.
				if (!string.IsNullOrEmpty(rRow[0].ToString()))
					vDateArrival = SdlDB.SQLGetDateTime(rRow[0]);
			}
			return vDateArrival;
		}

		/// <summary>
		/// Resets the page start and lists every month end, since a negative start drops the row
		/// window.
		/// </summary>
		private void buttonDisplayAll_Click(object sender, EventArgs e)
		{
			mRecordsFromSearchValue = 1;
			loadMonthEnds(-1);
		}

		/// <summary>
		/// Next moves the window 30 rows toward row 1, the newer month ends, and Previous moves it
		/// 30 rows further, as getSearchValue computes.
		/// </summary>
		private void buttonDisplayNext_Click(object sender, EventArgs e)
		{
			loadMonthEnds(getSearchValue(true));
		}

		private void buttonDisplayPrevious_Click(object sender, EventArgs e)
		{
			loadMonthEnds(getSearchValue(false));
		}

		/// <summary>
		/// Zero width hides a column. Unchecked shows the month-end columns 0 to 4 and hides the
		/// five trial-balance columns; checked does the reverse, keeping the details column at 300.
		/// </summary>
		private void RadioButtonViewByTrialBalance_CheckedChanged(object sender, EventArgs e)
		{
			if (!RadioButtonViewByTrialBalance.Checked)
			{
				MonthEndsListView.Columns[0].Width = 300;
				MonthEndsListView.Columns[1].Width = 80;
				MonthEndsListView.Columns[2].Width = 80;
				MonthEndsListView.Columns[3].Width = 80;
				MonthEndsListView.Columns[4].Width = 120;
				MonthEndsListView.Columns[5].Width = 0;
				MonthEndsListView.Columns[6].Width = 0;
				MonthEndsListView.Columns[7].Width = 0;
				MonthEndsListView.Columns[8].Width = 0;
				MonthEndsListView.Columns[9].Width = 0;
			}
			else
			{
				MonthEndsListView.Columns[0].Width = 300;
				MonthEndsListView.Columns[1].Width = 0;
				MonthEndsListView.Columns[2].Width = 0;
				MonthEndsListView.Columns[3].Width = 0;
				MonthEndsListView.Columns[4].Width = 0;
				MonthEndsListView.Columns[5].Width = 64;
				MonthEndsListView.Columns[6].Width = 64;
				MonthEndsListView.Columns[7].Width = 64;
				MonthEndsListView.Columns[8].Width = 64;
				MonthEndsListView.Columns[9].Width = 64;
			}
		}

		/// <summary>
		/// Shows the accounting summary for the selected month end under a wait dialog. Errors are
		/// logged rather than rethrown, so a failure leaves the form open without a message.
		/// </summary>
		private void DisplayButton_Click(object sender, EventArgs e)
		{
			
			if (MonthEndsListView.SelectedItems == null || MonthEndsListView.SelectedItems.Count <= 0)
			{
				DisplayButton.Enabled = false;
				return;
			}

			FennolioWaitDiag vDiag = null;
			try
			{
				vDiag = new FennolioWaitDiag("Generating Report . . .", "Accounting Summary Export");
				bool vEmptyGLCode = SdlDB.DBServer.EmptyGLCodesExist();
                bool vForceDisplay = false;

                if (vEmptyGLCode)
                {
                    vForceDisplay = MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }

                if (!vEmptyGLCode || vForceDisplay)
                {
                    // The wait dialog is closed once the summary form is built and before any
                    // modal window opens, so it never sits over it.
                    AccountingSummaryExport vAccSummaryForm = new AccountingSummaryExport((int)MonthEndsListView.SelectedItems[0].Tag);
					vDiag.kill();

					// DoDisplay false means nothing to show; DoRefreshList then decides whether
					// the list reloads at the current page start.
					if (vAccSummaryForm.DoDisplay)
					{
						vAccSummaryForm.ShowDialog(this);
						loadMonthEnds(mRecordsFromSearchValue);
					}
					else
					{
						MessageBox.Show("No data to display", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						if (vAccSummaryForm.DoRefreshList)
							loadMonthEnds(mRecordsFromSearchValue);
						vAccSummaryForm.Close();
					}
				}
				else
				{
					vDiag.kill();
				}
				
			}
			catch (Exception ex)
			{
				//If form is loading and an exception occurs, kill the diag box.
				if (vDiag != null && vDiag.Enabled)
					vDiag.kill();

				SdlDB.WriteLog(ex, SdlDB.LogType.Error);
			}
		}

		/// <summary>
		/// Same flow as DisplayButton_Click, but writes the summary through DoExport(true) and
		/// reports the target folder under DefaultReportsPath.
		/// </summary>
		private void ExportButton_Click(object sender, EventArgs e)
		{
			if (MonthEndsListView.SelectedItems == null || MonthEndsListView.SelectedItems.Count <= 0)
			{
				ExportButton.Enabled = false;
				return;
			}

			FennolioWaitDiag vDiag = null;
			try
			{
				vDiag = new FennolioWaitDiag("Exporting . . .", "Accounting Summary Export");
				bool vEmptyGLCode = SdlDB.DBServer.EmptyGLCodesExist();
				bool vForceDisplay = false;

				if (vEmptyGLCode)
				{
					vForceDisplay = MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
				}

				if (!vEmptyGLCode || vForceDisplay)
				{
					AccountingSummaryExport vAccSummaryForm = new AccountingSummaryExport((int)MonthEndsListView.SelectedItems[0].Tag);

					if (vAccSummaryForm.DoExport(true))
					{
						vDiag.kill();
						MessageBox.Show("Report successfully exported to : " + SdlDB.DefaultReportsPath + @"Custom\Temp\", "Month End Summary Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						vDiag.kill();
						MessageBox.Show("Error exporting report", "Month End Summary Export", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					vAccSummaryForm.Close();
				}
				else
				{
					vDiag.kill();
				}
				
			}
			catch (Exception ex)
			{
				//If form is loading and an exception occurs, kill the diag box.
				if (vDiag != null && vDiag.Enabled)
					vDiag.kill();

				SdlDB.WriteLog(ex, SdlDB.LogType.Error);
			}
		}

		/// <summary>
		/// Builds a month-end range from each loaded row (text and MonthEndID), lets the user pick
		/// the first and last, and produces the department report over that range.
		/// </summary>
		private void ButtonManageByDept_Click(object sender, EventArgs e)
		{
			if (MonthEndsListView.Items != null && MonthEndsListView.Items.Count > 0)
			{
				List<SdlCache.ComboStruct> vRange = MonthEndsListView.Items.Cast<ListViewItem>().Select(I => new SdlCache.ComboStruct { mDesc = I.Text ?? "", mID = (int)I.Tag }).ToList();

				ComboRangeSelector vFromMONSelectionForm = new ComboRangeSelector("Manage by Department Month End", vRange);
				vFromMONSelectionForm.ShowDialog();

				// Either end left at -1 means no range was chosen and nothing is generated.
				if (vFromMONSelectionForm.FromItem.mID != -1 && vFromMONSelectionForm.ToItem.mID != -1)
				{
					if (MessageBox.Show("This report might take a while to generate.\nWould you like to continue anyway?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
					{
						return;
					}
					
					FennolioWaitDiag vWaitDiagBox = new FennolioWaitDiag("Generating . . .", "Manage by Department Month End");
					
					try
					{
						// The report arrives as bytes and is saved and opened only when some came
						// back; the finally block closes the wait dialog even if generation
						// throws, and the exception then propagates.
						byte[] FileBytes = SdlDB.DBServer.GetManageByDepartmentReportDayEnd(vFromMONSelectionForm.FromItem.mID, vFromMONSelectionForm.ToItem.mID, false);
						
						vWaitDiagBox.changeLabel("Saving . . .");

						if (FileBytes != null)
							DorraVan.ClosedXML.SaveAndOpenReportFromBytes(FileBytes, "Manage by Department Month End");
					}
					finally
					{
						vWaitDiagBox.kill();
					}
				}
			}
		}
	}
}
