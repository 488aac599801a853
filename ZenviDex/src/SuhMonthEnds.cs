/*
 * Builds one of several month-end accounting reports for a processed month end that the user picks
 * from a list or, for the month-end balance report, for a From/To month range picked with two date
 * pickers. The constructors turn the report type into a title and fill the list from SdlMonthEnds.
 * The Generate button, the Enter key or a double-click runs generateReport. Posting, GL summary
 * and GL reconciliation reports go to other report classes. The debtor, balance, income and
 * cash-flow reports are written cell by cell into a DorraVan.ClosedXML sheet through a shared row
 * and column cursor, so each section starts where the one before it stopped, and some cells are
 * addressed by fixed row numbers that depend on that order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data;

using JalvaVel;

namespace ZenviDex
{
	/// <summary>
	/// The form is used in this order: a constructor picks the report type and loads the list, Load
	/// switches to the date pickers when needed, and then a user action calls generateReport, which
	/// may run more than once while the form stays open.
	/// </summary>
	public class SuhMonthEnds : FormTemplate
	{
		/// <summary>
		/// Holds the sheet for the report being built. generateReport creates a new one on each
		/// spreadsheet-style run, and every print and get* helper writes into it, so those helpers
		/// may only run after it has been created.
		/// </summary>
		private DorraVan.ClosedXML mExcelView;

		/// <summary>
		/// Set once in a constructor. It chooses the title, whether the month-end list or the date
		/// pickers are used (see SuhMonthEnds_Load), and which branch generateReport takes.
		/// </summary>
		private BelraBex.Enums.ReportName mRepType;

		/// <summary>
		/// Display title chosen from mRepType. A report type outside the constructor's if-chain
		/// leaves it null and the label blank.
		/// </summary>
		private string mRepName;
		/// <summary>
		/// Current write column, 1-based as passed to setCellValue. Helpers reset it to 1 or step
		/// it one cell at a time across a row.
		/// </summary>
		private int mCol;
		/// <summary>
		/// Current write row, 1-based. Each helper writes at this row and then moves it down, so
		/// the order of calls in generateReport fixes the final sheet layout.
		/// </summary>
		private int mRow;
        /// <summary>
        /// True only when the two-argument constructor is given true. It lifts the GLDateCreated
        /// filter in loadMonthEnds, and it makes the full GL reconciliation close this form once
        /// its report object has been built.
        /// </summary>
        private bool mFirstGLRecon;

        /// <summary>
        /// The field initializer runs before either constructor body, so the active venue is
        /// fetched even when the constructor then returns early because SdlDB is not active.
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.GroupBox ReportNameGroupBox;
		private System.Windows.Forms.Label ReportNameLabl;

		private System.Windows.Forms.ListView MonthEndsListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.DateTimePicker dateTimePickerFromDate;
		private System.Windows.Forms.Label labelFromDate;
		private System.Windows.Forms.Label labelToDate;
		private System.Windows.Forms.DateTimePicker dateTimePickerToDate;

        /// <summary>
        /// Upper limit for the To picker. It starts as today and is replaced in SuhMonthEnds_Load
        /// by the last processed month-end date when the month-end balance report is used.
        /// </summary>
        private System.DateTime mLastMonthEnd = System.DateTime.Today;
		/// <summary>
		/// Designer container. InitializeComponent never assigns it, so it stays null in this form.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// If SdlDB is not active, the constructor stops right after building the controls: the
        /// title label stays empty, mRepType keeps its default enum value and no month ends are
        /// listed.
        /// </summary>
        public SuhMonthEnds(BelraBex.Enums.ReportName pRepType, bool pFirstGLRecon)
        {
            InitializeComponent();

            if (!SdlDB.Active)
				return;

            mFirstGLRecon = pFirstGLRecon;

            // Each known report type gets a fixed title. The same chain appears in the other
            // constructor, so a new type has to be added in both places.
            mRepType = pRepType;
			if (mRepType == BelraBex.Enums.ReportName.REP_DEBT_MON_MOVE)
				mRepName = "Debtors Monthly Movement";
			else if (mRepType == BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
				mRepName = "Month End Balance";
            else if (mRepType == BelraBex.Enums.ReportName.REP_INCOME_ANALY)
				mRepName = "Income Analysis";
			else if (mRepType == BelraBex.Enums.ReportName.REP_CASHFLOW_ANALY)
				mRepName = "Cashflow Detailed Analysis";
            else if (mRepType == BelraBex.Enums.ReportName.REP_CASH_SUMMARY)
                mRepName = "Cashflow Summary";
            else if (mRepType == BelraBex.Enums.ReportName.REP_POSTING_SUMMARY)
                mRepName = "Posting Summary";
            else if (mRepType == BelraBex.Enums.ReportName.REP_GL_SUMMARY)
                mRepName = "Account Posting Summary";
            else if (mRepType == BelraBex.Enums.ReportName.REP_GL_RECON)
                mRepName = "GL Reconciliation – Full Reconciliation";
            else if (mRepType == BelraBex.Enums.ReportName.REP_GL_RECON_MON)
                mRepName = "GL Reconciliation - Monthly Movement only";
            else if (mRepType == BelraBex.Enums.ReportName.REP_TRIAL_BALANCE)
                mRepName = "Trial Balance Report";
                        
			// The label text is read again by generateReport to build the sheet's title line, not
			// only shown on the form.
			ReportNameLabl.Text = mRepName;

			// The month-end balance report works from the date pickers rather than the list, so no
			// month ends are loaded for it.
			if (mRepType != BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
				loadMonthEnds();
        }

        /// <summary>
        /// Does the same set-up as the other constructor, but mFirstGLRecon stays false. For the
        /// two GL reconciliation types, only month ends that already have a GLDateCreated are
        /// listed.
        /// </summary>
        public SuhMonthEnds(BelraBex.Enums.ReportName pRepType)
        {
            InitializeComponent();

            if (!SdlDB.Active)
                return;

            mRepType = pRepType;
            if (mRepType == BelraBex.Enums.ReportName.REP_DEBT_MON_MOVE)
                mRepName = "Debtors Monthly Movement";
            else if (mRepType == BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
                mRepName = "Month End Balance";
            else if (mRepType == BelraBex.Enums.ReportName.REP_INCOME_ANALY)
                mRepName = "Income Analysis";
            else if (mRepType == BelraBex.Enums.ReportName.REP_CASHFLOW_ANALY)
                mRepName = "Cashflow Detailed Analysis";
            else if (mRepType == BelraBex.Enums.ReportName.REP_CASH_SUMMARY)
                mRepName = "Cashflow Summary";
            else if (mRepType == BelraBex.Enums.ReportName.REP_POSTING_SUMMARY)
                mRepName = "Posting Summary";
            else if (mRepType == BelraBex.Enums.ReportName.REP_GL_SUMMARY)
                mRepName = "Account Posting Summary";
            else if (mRepType == BelraBex.Enums.ReportName.REP_GL_RECON)
                mRepName = "GL Reconciliation – Full Reconciliation";
            else if (mRepType == BelraBex.Enums.ReportName.REP_GL_RECON_MON)
                mRepName = "GL Reconciliation - Monthly Movement only";
            else if (mRepType == BelraBex.Enums.ReportName.REP_TRIAL_BALANCE)
                mRepName = "Trial Balance Report";
            
            ReportNameLabl.Text = mRepName;

			if (mRepType != BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
				loadMonthEnds();
		}
		/// <summary>
		/// Releases the designer components and then lets the base form release its own resources.
		/// Because components is never created here, only the base call does any work.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Designer layout: positions, sizes and texts come from the form's resource file through
		/// ApplyResources, and only the event wiring is set in code. Both date pickers send CloseUp
		/// to dateTimePickerToDate_CloseUp. GenerateButton is the AcceptButton, so Enter runs the
		/// report. CloseButton carries DialogResult.Abort.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources= new System.ComponentModel.ComponentResourceManager(typeof(SuhMonthEnds));
			this.GenerateButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
			this.ReportNameLabl = new System.Windows.Forms.Label();
			this.MonthEndsListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.dateTimePickerFromDate = new System.Windows.Forms.DateTimePicker();
			this.labelFromDate = new System.Windows.Forms.Label();
			this.labelToDate = new System.Windows.Forms.Label();
			this.dateTimePickerToDate = new System.Windows.Forms.DateTimePicker();
			this.ReportNameGroupBox.SuspendLayout();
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
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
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
			// MonthEndsListView
			// 
			resources.ApplyResources(this.MonthEndsListView, "MonthEndsListView");
			this.MonthEndsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.columnHeader1});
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
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// dateTimePickerFromDate
			// 
			resources.ApplyResources(this.dateTimePickerFromDate, "dateTimePickerFromDate");
			this.dateTimePickerFromDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerFromDate.Name = "dateTimePickerFromDate";
			this.dateTimePickerFromDate.CloseUp += new System.EventHandler(this.dateTimePickerToDate_CloseUp);
			// 
			// labelFromDate
			// 
			resources.ApplyResources(this.labelFromDate, "labelFromDate");
            this.labelFromDate.Name = "labelFromDate";
			// 
			// labelToDate
			// 
			resources.ApplyResources(this.labelToDate, "labelToDate");
            this.labelToDate.Name = "labelToDate";
			// 
			// dateTimePickerToDate
			// 
			resources.ApplyResources(this.dateTimePickerToDate, "dateTimePickerToDate");
			this.dateTimePickerToDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerToDate.Name = "dateTimePickerToDate";
			this.dateTimePickerToDate.CloseUp += new System.EventHandler(this.dateTimePickerToDate_CloseUp);
			// 
			// SuhMonthEnds
			// 
			this.AcceptButton = this.GenerateButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dateTimePickerToDate);
			this.Controls.Add(this.labelToDate);
			this.Controls.Add(this.labelFromDate);
			this.Controls.Add(this.dateTimePickerFromDate);
			this.Controls.Add(this.ReportNameGroupBox);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.MonthEndsListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhMonthEnds";
			this.Load += new System.EventHandler(this.SuhMonthEnds_Load);
			this.ReportNameGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fills the list with month ends, newest id first, and stores each id in the item's Tag so
		/// that generateReport can read it back without parsing the item text.
		/// </summary>
		private void loadMonthEnds()
		{
			DataTable dt;

			try
			{
                // The IN subquery keeps only month ends that SdTransactions refers to, so a month
                // end with no postings is never offered.
                string Sql = "SELECT MonthEndID,MonthEndDate,DateCreated,UserID FROM SdlMonthEnds WHERE MonthEndID IN (SELECT MonthEndID FROM SdTransactions)";
                // For both GL reconciliation types, only month ends with a GLDateCreated are
                // offered. On the first reconciliation that filter is left off, so month ends that
                // have none can be chosen.
                if (mRepType == BelraBex.Enums.ReportName.REP_GL_RECON_MON || mRepType == BelraBex.Enums.ReportName.REP_GL_RECON)
                {
                    if (!mFirstGLRecon)
                        Sql += " AND GLDateCreated IS NOT NULL";
                }
                // ORDER BY is appended last because the optional AND clause above has to stay
                // inside the WHERE part.
                Sql += " ORDER BY MonthEndID Desc";
                dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Sql));
				// BeginUpdate and EndUpdate stop the list from redrawing after each item while it
				// is cleared and refilled.
				MonthEndsListView.BeginUpdate();
				MonthEndsListView.Items.Clear();
				foreach(DataRow dr in dt.Rows)
				{
					int monthEndID = SdlDB.SQLGetId(dr[0]);
					// The item text joins the id, the month and year of MonthEndDate, the creating
					// user's first and last name from the cache, and the DateCreated day, giving
					// for id 42 the shape "42 - <Month yyyy>    /    <First Last>  -  <dd Month
					// yyyy>".
					ListViewItem li = new ListViewItem(monthEndID.ToString() + " - " + SdlDB.SQLGetDateTime(dr[1]).ToString("MMMM yyyy") + "    /    " + SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(dr[3])) + "  -  " + SdlDB.SQLGetDateTime(dr[2]).ToString("dd MMMM yyyy"));
					li.Tag = monthEndID;
					MonthEndsListView.Items.Add(li);
				}
				MonthEndsListView.EndUpdate();
				// A freshly filled list has no selection, so Generate starts disabled until
				// SelectedIndexChanged sees exactly one selected item.
				GenerateButton.Enabled = (MonthEndsListView.SelectedItems.Count == 1);
				// When there is nothing to choose, the form's result becomes Abort, the same
				// result the Close button carries, so a caller can tell that no report could be
				// offered.
				if (MonthEndsListView.Items.Count <= 0)
					DialogResult = DialogResult.Abort;
			}
			catch(Exception err)
			{
				// Any database or formatting error is rethrown with the original exception kept as
				// the inner exception.
				throw new Exception("Could not load Month Ends", err);
			}
		}

		/// <summary>
		/// Looks up MonthEndDate for one id. If no row matches, the current date and time is
		/// returned instead of an error; if several rows matched, the last one read would win.
		/// </summary>
		private DateTime getMonthEndDate(int pMonthEndID)
		{
			DateTime dt = DateTime.Now;

			try
			{
				string Sql = "SELECT MonthEndDate FROM SdlMonthEnds (NOLOCK) WHERE MonthEndID=" + pMonthEndID.ToString();

				foreach(DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Sql)).Rows)
				{
					dt = SdlDB.SQLGetDateTime(dr[0]);
				}
			}
			catch(Exception err)
			{
				throw new Exception("Could not get Month End Date", err);
			}

			return dt;
		}

		/// <summary>
		/// Finds the month end for any date in a month by matching the exact timestamp of the last
		/// second of that month against MonthEndDate. Returns -1 when no month end has exactly that
		/// value.
		/// </summary>
		private int getMonthEndID(DateTime pMonthEndDate)
		{
			int monthEndID = -1;

			try
			{
				string Sql;

				// Start of the month, plus one month, minus one second: a date in the middle of a
				// 30-day month becomes 23:59:59 on day 30, the exact value the query compares.
				DateTime tempDate = new DateTime(pMonthEndDate.Year, pMonthEndDate.Month, 1);
				tempDate = tempDate.AddMonths(1);
				tempDate = tempDate.AddSeconds(-1);

				// The date is passed as a typed parameter rather than being put into the SQL text,
				// so the comparison does not depend on how the date would be formatted as a
				// string.
				Sql = "SELECT MonthEndID FROM SdlMonthEnds WHERE MonthEndDate=@testDate";

				BelraBex.Structs.DBParam param;
				System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
				param = new BelraBex.Structs.DBParam();
				param.Name = "@testDate";
				param.DBType = System.Data.DbType.DateTime;
				param.Value = tempDate;
				prms.Add(param);
				// With no matching row the loop body never runs and -1 is returned; generateReport
				// treats that as no month end.
				foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql, prms)).Rows)
				{
					monthEndID = SdlDB.SQLGetId(dr[0]);
				}
			}
			catch (Exception err)
			{
				throw new Exception("Could not get Month End ID", err);
			}

			return monthEndID;
		}

		/// <summary>
		/// Writes the active venue name in bold, size 10, in column 1 of the current row, then
		/// moves down one row. generateReport resets the cursor to row 1 just before calling it, so
		/// the venue name lands on row 1.
		/// </summary>
		private void printEstHeaderInfo()
		{
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
			mRow++;
		}

		/// <summary>
		/// Writes the given title and a "Generated on" timestamp on two bold size-8 rows and
		/// left-aligns column 1. For income analysis it adds a blank row, two explanation rows and
		/// another blank row, so mRow moves down by 6 instead of 2.
		/// </summary>
		private void printReportName(string pReportString)
		{
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 8);
			mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, pReportString);
			mRow++;
			
			mExcelView.setRowFontSize(mRow, 8);
			mExcelView.setRowFontBold(mRow);
			mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
			// The timestamp is the moment the sheet is built, shown day first with 24-hour time.
			mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
			mRow++;

			if (mRepType == BelraBex.Enums.ReportName.REP_INCOME_ANALY)
			{
				mRow++;
                mExcelView.setCellValue(mRow++, mCol, "This report performs an analysis on all the income received from a user specific month end according to each folio number.");
				mExcelView.setCellValue(mRow++, mCol, "Cancelled reservations are included in the report as well as adjustments of transactions that were recorded on the previous month end as well as a total Gross Profit income calculation for the month.");
				mRow++;
			}
		}

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            // Closing the form does not affect a sheet already shown by showExcel.
            this.Close();
        }

		/// <summary>
		/// MultiSelect is off, so the count is 0 or 1, and Generate is enabled only while an item
		/// is selected.
		/// </summary>
		private void MonthEndsListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GenerateButton.Enabled = (MonthEndsListView.SelectedItems.Count == 1);
		}

		private void GenerateButton_Click(object sender, System.EventArgs e)
		{
			// The button, the Enter key (AcceptButton) and a double-click on the list all run the
			// same generateReport.
			generateReport();
		}

		/// <summary>
		/// Works out which month end or range to report on, hands some report types to other
		/// classes, and builds the sheet for the rest: venue row, title block, a header and data
		/// that depend on the type, then showExcel. It returns without output when the database is
		/// inactive, the range is reversed, nothing is selected, or no valid id is found.
		/// </summary>
		private void generateReport()
		{
			if (!SdlDB.Active)
				return;
		
		int monthEndIDFrom = -1;
		int monthEndIDTo = -1;
		// For the month-end balance report both pickers go through getMonthEndID. A To month with
		// no month end gives -1, which is below any valid From id and ends the call here, as does
		// a To month earlier than the From month.
		if (mRepType == BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
		{
			monthEndIDFrom = getMonthEndID(dateTimePickerFromDate.Value);
			monthEndIDTo =  getMonthEndID(dateTimePickerToDate.Value);
			
			if (monthEndIDTo < monthEndIDFrom)
				return;
		}
		else if (MonthEndsListView.SelectedItems.Count != 1)
		{
			GenerateButton.Enabled = false;
			return;
		}
		else 
		    monthEndIDFrom =  (int) MonthEndsListView.SelectedItems[0].Tag;
		
		// An id at or below zero means no month end was found, for example a From month with no
		// month end, so nothing is produced.
		if (monthEndIDFrom <=0 )
		  return;
			
			switch(mRepType)
			{
				// The posting summary and the account posting summary both go to
				// FennolioPostingReport with the id and an explanation text, and differ only in
				// the third constructor argument. Both return before any sheet is created here.
				case BelraBex.Enums.ReportName.REP_POSTING_SUMMARY:
					FennolioPostingReport PostingReport = new FennolioPostingReport(monthEndIDFrom, true, false, BelraBex.Enums.MonthEndFilter.MEF_ALL, "This report displays all transactions (Sales, Expenses, Payments, Corrections) on the selected Month End grouped by GL Code.");
					PostingReport.RunReport();
					return;

				case BelraBex.Enums.ReportName.REP_GL_SUMMARY:
					FennolioPostingReport PostingReport2 = new FennolioPostingReport(monthEndIDFrom, true, true, BelraBex.Enums.MonthEndFilter.MEF_ALL, "This report displays all transactions (Sales, Expenses, Payments, Corrections) on the selected Month End grouped by Account and then GL Code.");
					PostingReport2.RunReport();
					return;

				// The full reconciliation covers the period from the first day of the chosen month
				// end's month up to its MonthEndDate, and passes mFirstGLRecon. The wait cursor is
				// shown only around the constructor call, because nothing else is called on the
				// object.
				case BelraBex.Enums.ReportName.REP_GL_RECON:
                    DateTime GLReconMonthEndDate = getMonthEndDate(monthEndIDFrom);
                    this.Cursor = Cursors.WaitCursor;
                    A_GLReport POAnalysis = new A_GLReport(monthEndIDFrom, new DateTime(GLReconMonthEndDate.Year, GLReconMonthEndDate.Month, 1), GLReconMonthEndDate, mFirstGLRecon, true);
                    this.Cursor = Cursors.Default;
                    // After a first reconciliation this form closes itself instead of staying open
                    // for another report.
                    if (mFirstGLRecon)
                        this.Close();
                    return;
				// The monthly-movement reconciliation uses the same period but always passes false
				// for both flags, whatever mFirstGLRecon holds.
				case BelraBex.Enums.ReportName.REP_GL_RECON_MON:
					DateTime GLReconMonlyMonthEndDate = getMonthEndDate(monthEndIDFrom);

					this.Cursor = Cursors.WaitCursor;
                    A_GLReport POAnalysis2 = new A_GLReport(monthEndIDFrom, new DateTime(GLReconMonlyMonthEndDate.Year, GLReconMonlyMonthEndDate.Month, 1), GLReconMonlyMonthEndDate, false, false);
					this.Cursor = Cursors.Default;
				 return;
				// Trial balance has a title but produces nothing in this method; it returns before
				// a sheet is created.
				case BelraBex.Enums.ReportName.REP_TRIAL_BALANCE:
					return;
                default:
                    break;
			}

			// Every report type that reaches this point builds a sheet. monthEndDate belongs to
			// the From month end, which is the only one for the list-driven reports.
			DateTime monthEndDate = getMonthEndDate(monthEndIDFrom);

			this.Cursor = Cursors.WaitCursor;

			// A new sheet named after the report is created on each run, and the cursor goes back
			// to row 1, column 1 before the venue row is written.
			mExcelView = new DorraVan.ClosedXML(mRepName.ToString());

			mRow = mCol = 1;
			printEstHeaderInfo();	

			decimal openBal = 0;

			if (mRepType == BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
			{
				// The title names both months; getMonthEndDate is called again here for the To id.
				printReportName(ReportNameLabl.Text + " for Months ( " + monthEndDate.Date.ToString("MMMM yyyy") + " to " + getMonthEndDate(monthEndIDTo).ToString("MMMM yyyy") + " )");
				mRow++;

				// The opening balance is the stored OpenBalance of the From month end, not a
				// figure summed from transactions.
				openBal = getOpeningBalance(monthEndIDFrom);
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow++, 1, "Opening Balance     " + openBal.ToString("0.00"));
				// Layout trace: venue on row 1, title and timestamp on rows 2–3, blank row 4,
				// opening balance on row 5. These three increments leave rows 6–8 empty, and
				// getMonthEndBalance later writes the closing balance into row 6 and the debtors
				// position into row 7. Changing the row count above means changing those numbers
				// too.
				mRow++;
				mRow++;
				mRow++;
				mExcelView.setCellValue(mRow++, mCol, "This report produces an outstanding balance per company account between the “from” and “to” months selected (both months inclusive).");
				mExcelView.setCellValue(mRow++, mCol, "This is done by adding all transactions (i.e. sales, expenses, levies and payments) for all reservations and any other transactions for each company together.");
				mExcelView.setCellValue(mRow++, mCol, "For guest accounts each one is displayed separately.Only transactions that have accrued on a month-end will be taken into account");
				mExcelView.setCellValue(mRow++, mCol, "The opening balance displayed in this report is the “From” month opening balance as displayed on your month-end screen.");
				mExcelView.setCellValue(mRow++, mCol, "The Closing Balance is the Opening balance less that total of all transactions for the period selected.The debtors position is the difference between your opening and closing balance for the period selected.");
			}
			else if (mRepType == BelraBex.Enums.ReportName.REP_DEBT_MON_MOVE)
			{
				// Layout trace: title and timestamp on rows 2–3, explanation rows 5–8, then the
				// opening balance label and amount on row 10 in columns 1 and 2.
				printReportName(ReportNameLabl.Text + " for Month End ( " + monthEndIDFrom.ToString() + " - " + monthEndDate.ToString("MMMM yyyy") +  " )");
				mRow++;
                mExcelView.setCellValue(mRow++, mCol, "This report will generate a list of all the debtor accounts after completing a month end.");
				mExcelView.setCellValue(mRow++, mCol, "User is given the option of which month end to use to generate the report.");
				mExcelView.setCellValue(mRow++, mCol, " The report shows any payments, expenses or reversals that were made by a debtor account in the chosen month end.");
				mExcelView.setCellValue(mRow++, mCol, "An opening balance is given for the chosen month as well as the total debtors amount that will be carried forward to the next month and a total movement amount of debtors within the selected month.");
				mRow++;
			
				openBal = getOpeningBalance(monthEndIDFrom);

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, 1, "Open Balance");
				mExcelView.setCellValue(mRow++, 2, openBal.ToString("0.00"));
			}
			else
			{
				// The remaining types get a title made from the month-end id and its month and
				// year.
				printReportName(ReportNameLabl.Text + " for Month End ( " + monthEndIDFrom.ToString() + " - " + monthEndDate.ToString("MMMM yyyy") +  " )");
			}

			// One blank row after the title block. The next row holds the column headers (row 12
			// for debtors movement, row 15 for month-end balance, row 9 for income analysis) or,
			// for the two cash-flow reports, explanation text starting on row 5.
			mRow++;

			switch(mRepType)
			{
				// Widths and formats are set on whole columns before any data is written, so every
				// data row that getDebtorsMovement adds below inherits them.
				case BelraBex.Enums.ReportName.REP_DEBT_MON_MOVE:
					mExcelView.setColWidth(1, 12);
					mExcelView.setColWidth(2, 15);
					mExcelView.setColWidth(3, 15);
					mExcelView.setColWidth(4, 15);
					mExcelView.setColWidth(5, 12);
					mExcelView.setColWidth(6, 12);
					mExcelView.setColWidth(7, 12);
					mExcelView.setColWidth(8, 12);
					mExcelView.setColWidth(9, 15);					
					mExcelView.setColWidth(10, 12);
					mExcelView.setColWidth(11, 12);
					mExcelView.setColWidth(12, 12);
					mExcelView.setColWidth(13, 12);
					mExcelView.setColWidth(14, 12);
					mExcelView.setColWidth(15, 12);

					mExcelView.setRowFontBold(mRow);
					// The header row is taller and wraps its text so that long headings such as
					// "Payments (Receipts)" fit inside the set widths.
					mExcelView.setRowHeight(mRow, 24);
					mExcelView.setRowWrapText(mRow);
					mExcelView.setRowAlignment(mRow, System.Windows.Forms.HorizontalAlignment.Center);

					mExcelView.setCellValue(mRow, 1, "Folio");
					mExcelView.setCellValue(mRow, 2, "Guest");
					mExcelView.setCellValue(mRow, 3, "Company");
					mExcelView.setCellValue(mRow, 4, "Group");

					mExcelView.setColFormat(5, "dd/MM/yyyy");
					mExcelView.setCellValue(mRow, 5, "Arrival Date");

					mExcelView.setColFormat(6, "dd/MM/yyyy");
					mExcelView.setCellValue(mRow, 6, "Departure Date");
					
					// "@" is the Excel text format for the Code column.
					mExcelView.setColFormat(7, "@");
					mExcelView.setCellValue(mRow, 7, "Code");
					mExcelView.setCellValue(mRow, 8, "Description");

					// Columns 9 to 14 all use the sheet's own currency format string, so amounts
					// look the same in every report.
					mExcelView.setColFormat(9, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 9, "Charges (Sales)");

					mExcelView.setColFormat(10, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 10, "Levies");

					mExcelView.setColFormat(11, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 11, "Expenses (COS)");

					mExcelView.setColFormat(12, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 12, "Payments (Receipts)");

					mExcelView.setColFormat(13, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 13, "Tax");
	
					mExcelView.setColFormat(14, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 14, "Balance");
					// Data starts on the row after this header, because getDebtorsMovement moves
					// mRow down before writing each row.
					getDebtorsMovement(monthEndIDFrom, monthEndDate, openBal);
					break;

				case BelraBex.Enums.ReportName.REP_MONTH_END_BAL:
					// Text and date columns 1–6 are left-aligned and amount columns 7–12 are
					// right-aligned.
					mExcelView.setColWidth(1, 20); // Company/Folio No						
					mExcelView.setColWidth(2, 12); // Folio No
					mExcelView.setColWidth(3, 20); // Guest Name
					mExcelView.setColWidth(4, 12); // Arrival							
					mExcelView.setColWidth(5, 12); // Depart
					mExcelView.setColWidth(6, 15); // Group
					mExcelView.setColWidth(7, 15); // Sales
					mExcelView.setColWidth(8, 15); // Levies
					mExcelView.setColWidth(9, 15); // Expenses
					mExcelView.setColWidth(10,15); // Payments
					mExcelView.setColWidth(11,15); // Reversals
					mExcelView.setColWidth(12,15); // Balance

					mExcelView.setRowFontBold(mRow);
					mExcelView.setRowHeight(mRow, 24);
					mExcelView.setRowWrapText(mRow);
					mExcelView.setColAlignment(1, System.Windows.Forms.HorizontalAlignment.Left);
					mExcelView.setColAlignment(2, System.Windows.Forms.HorizontalAlignment.Left);
					mExcelView.setColAlignment(3, System.Windows.Forms.HorizontalAlignment.Left);
					mExcelView.setColAlignment(4, System.Windows.Forms.HorizontalAlignment.Left);
					mExcelView.setColAlignment(5, System.Windows.Forms.HorizontalAlignment.Left);
					mExcelView.setColAlignment(6, System.Windows.Forms.HorizontalAlignment.Left);
					mExcelView.setColAlignment(7, System.Windows.Forms.HorizontalAlignment.Right);
					mExcelView.setColAlignment(8, System.Windows.Forms.HorizontalAlignment.Right);
					mExcelView.setColAlignment(9, System.Windows.Forms.HorizontalAlignment.Right);
					mExcelView.setColAlignment(10, System.Windows.Forms.HorizontalAlignment.Right);
					mExcelView.setColAlignment(11, System.Windows.Forms.HorizontalAlignment.Right);
					mExcelView.setColAlignment(12, System.Windows.Forms.HorizontalAlignment.Right);
					mExcelView.setCellValue(mRow, 1, "Company");
					mExcelView.setCellValue(mRow, 2, "Folio");
					mExcelView.setCellValue(mRow, 3, "Guest");
					mExcelView.setCellValue(mRow, 4, "Arrival Date");
					mExcelView.setCellValue(mRow, 5, "Departure Date");            
					mExcelView.setCellValue(mRow, 6, "Group");					
					mExcelView.setCellValue(mRow, 7, "Charges (Sales)");
					mExcelView.setCellValue(mRow, 8, "Levies");
					mExcelView.setCellValue(mRow, 9, "Expenses (COS)");
					mExcelView.setCellValue(mRow, 10, "Payments (Receipts)");
					mExcelView.setCellValue(mRow, 11, "Reversals");
					mExcelView.setCellValue(mRow, 12, "Balance");
					mExcelView.setColFormat(4, "dd/MM/yyyy");
					mExcelView.setColFormat(5, "dd/MM/yyyy");
					mExcelView.setColFormat(7, mExcelView.getCurrencyFormat());
					mExcelView.setColFormat(8, mExcelView.getCurrencyFormat());
					mExcelView.setColFormat(9, mExcelView.getCurrencyFormat());
					mExcelView.setColFormat(10, mExcelView.getCurrencyFormat());
					mExcelView.setColFormat(11, mExcelView.getCurrencyFormat());
					mExcelView.setColFormat(12, mExcelView.getCurrencyFormat());

					// Besides the data rows, this call also fills the closing balance and debtors
					// position into rows 6 and 7 above the header.
					getMonthEndBalance(monthEndIDFrom, monthEndIDTo, openBal);
					mExcelView.setPageOrientation(true);
					break;

				case BelraBex.Enums.ReportName.REP_INCOME_ANALY:
					// The export settings loaded for this month end are passed to the
					// SdlDB.DBServer fragment builders, whose output follows FROM SdTransactions
					// in getIncomeAnalysis.
					SdlPastelExport pastelExp = SdlDB.DBServer.LoadPastelExport(monthEndIDFrom, monthEndDate, false);

					mExcelView.setColWidth(1, 8); // Res ID					
					mExcelView.setColWidth(2, 10); //	Arrival
					mExcelView.setColWidth(3, 10); // Depart
					mExcelView.setColWidth(4, 22); // Name
					mExcelView.setColWidth(5, 22); // Account					
					mExcelView.setColWidth(6, 22); // Product
					mExcelView.setColWidth(7, 12); // Sales
					mExcelView.setColWidth(8, 12); // Cancel Fees
					mExcelView.setColWidth(9, 12); // Expenses
					mExcelView.setColWidth(10, 12); // Levies
					mExcelView.setColWidth(11, 12); // GP

					mExcelView.setRowFontBold(mRow);
					mExcelView.setRowHeight(mRow, 25);
					mExcelView.setRowWrapText(mRow);
					mExcelView.setRowAlignment(mRow, System.Windows.Forms.HorizontalAlignment.Left);
					
					mExcelView.setCellValue(mRow, 1, "Folio");
					mExcelView.setCellValue(mRow, 2, "Arrival Date");
					mExcelView.setCellValue(mRow, 3, "Departure Date");
					mExcelView.setCellValue(mRow, 4, "Name");
					mExcelView.setCellValue(mRow, 5, "Company");					
					mExcelView.setCellValue(mRow, 6, "Description");
					mExcelView.setCellValue(mRow, 7, "Sales (charges)");
					mExcelView.setCellValue(mRow, 8, "Cancellation Fee");
					mExcelView.setCellValue(mRow, 9, "Expenses Applied against revenue");
					mExcelView.setCellValue(mRow, 10, "Levies");
					mExcelView.setCellValue(mRow, 11, "GP");
							
					// One list collects charges, levies and expenses. The three calls run in this
					// order, and each one merges into rows that an earlier call created for the
					// same folio, so a folio with both charges and levies ends up on one line.
					System.Collections.Generic.List<BelraBex.Structs.reportRow> rows = new System.Collections.Generic.List<BelraBex.Structs.reportRow>();

					getIncomeAnalysis(monthEndDate, false, BelraBex.Enums.incomeTypes.INC_CHARGES, pastelExp, ref rows);
					getIncomeAnalysis(monthEndDate, false, BelraBex.Enums.incomeTypes.INC_LEVIES, pastelExp, ref rows);
					getIncomeAnalysis(monthEndDate, false, BelraBex.Enums.incomeTypes.INC_EXPENSES, pastelExp, ref rows);

					// Zero amounts and empty text are left as blank cells. Column 11 gets a
					// formula that sums columns 7 to 10 of the same row, so sales 500, no
					// cancellation fee, expenses -120 and levies 30 give a GP of 410.
					for (int i = 0; i < rows.Count; i++)
					{
						BelraBex.Structs.reportRow rptRow = new BelraBex.Structs.reportRow();
						rptRow = rows[i];
						mRow++;
					mExcelView.setCellValue(mRow, 1, (rptRow.reservationID > 0) ? rptRow.reservationID.ToString() : "");
					// A date equal to SqlDateTime.MinValue is treated as no date, so that cell
					// stays blank.
					if (rptRow.arrive != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
							mExcelView.setCellValue(mRow, 2, rptRow.arrive);
						if (rptRow.depart != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
							mExcelView.setCellValue(mRow, 3, rptRow.depart);   
						if (rptRow.guest != string.Empty)
							mExcelView.setCellValue(mRow, 4, rptRow.guest);                 
						if (rptRow.account != string.Empty)
							mExcelView.setCellValue(mRow, 5, rptRow.account);
						if (rptRow.description != string.Empty)
							mExcelView.setCellValue(mRow, 6, rptRow.description);
						if (rptRow.sales != 0)
							mExcelView.setCellValue(mRow, 7, rptRow.sales);
						if (rptRow.canFee != 0)
							mExcelView.setCellValue(mRow, 8, rptRow.canFee); 
						if (rptRow.expenses != 0)
							mExcelView.setCellValue(mRow, 9, rptRow.expenses); 
						if (rptRow.levies != 0)
							mExcelView.setCellValue(mRow, 10, rptRow.levies);
						mExcelView.setCellSumFormula1(mRow, 11, "=Sum(" + mExcelView.getCellName(mRow, 7) + ":" + mExcelView.getCellName(mRow, 10) + ")");
						// Formats are set cell by cell, because this branch sets no whole-column
						// formats for these columns.
						mExcelView.setCellFormat(mRow, 2, "dd/MM/yyyy");
						mExcelView.setCellFormat(mRow, 3, "dd/MM/yyyy");
						mExcelView.setCellFormat(mRow, 7, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormat(mRow, 9, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormat(mRow, 10, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormat(mRow, 11, mExcelView.getCurrencyFormat());
					}
					mRow++;
					mRow++;
					mExcelView.setRowFontBold(mRow);
					// The reversals section gets its own bold heading two rows below the last
					// income row.
					mExcelView.setCellValue(mRow, 1, "Adjustments of transactions recorded on previous month end plus reversals recorded after this month end");
					// A new list keeps reversals from merging into the income rows. Each reversal
					// row fills only the text columns and GP in column 11.
					rows = new System.Collections.Generic.List<BelraBex.Structs.reportRow>();

					getIncomeAnalysis(monthEndDate, false, BelraBex.Enums.incomeTypes.INC_REVERSALS, pastelExp, ref rows);
					for (int i = 0; i < rows.Count; i++)
					{
						BelraBex.Structs.reportRow rptRow = new BelraBex.Structs.reportRow();
						rptRow = rows[i];
						mRow++;
						mExcelView.setCellValue(mRow, 1, (rptRow.reservationID > 0) ? rptRow.reservationID.ToString() : "");
						if (rptRow.arrive != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
							mExcelView.setCellValue(mRow, 2, rptRow.arrive);
						if (rptRow.depart != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
							mExcelView.setCellValue(mRow, 3, rptRow.depart);   
						if (rptRow.guest != string.Empty)
							mExcelView.setCellValue(mRow, 4, rptRow.guest);                 
						if (rptRow.account != string.Empty)
							mExcelView.setCellValue(mRow, 5, rptRow.account);
						if (rptRow.description != string.Empty)
							mExcelView.setCellValue(mRow, 6, rptRow.description);
						if (rptRow.GP != 0)
							mExcelView.setCellValue(mRow, 11, rptRow.GP); 
						mExcelView.setCellFormat(mRow, 2, "dd/MM/yyyy");
						mExcelView.setCellFormat(mRow, 3, "dd/MM/yyyy");
						mExcelView.setCellFormat(mRow, 11, mExcelView.getCurrencyFormat());
					}
					mRow++;
					mRow++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "GP Income for the month");
					// Each total sums its column from row 6 down to the row above. With the header
					// on row 9, that range covers both data sections and the reversals heading
					// between them, so reversal GP values count in the column 11 total along with
					// the per-row GP formulas.
					mExcelView.setCellSumFormula1(mRow, 7, "=Sum(" + mExcelView.getCellName(6, 7) + ":" + mExcelView.getCellName(mRow - 1, 7) + ")");
					mExcelView.setCellSumFormula1(mRow, 8, "=Sum(" + mExcelView.getCellName(6, 8) + ":" + mExcelView.getCellName(mRow - 1, 8) + ")");
					mExcelView.setCellSumFormula1(mRow, 9, "=Sum(" + mExcelView.getCellName(6, 9) + ":" + mExcelView.getCellName(mRow - 1, 9) + ")");
					mExcelView.setCellSumFormula1(mRow, 10, "=Sum(" + mExcelView.getCellName(6, 10) + ":" + mExcelView.getCellName(mRow - 1, 10) + ")");
					mExcelView.setCellSumFormula1(mRow, 11, "=Sum(" + mExcelView.getCellName(6, 11) + ":" + mExcelView.getCellName(mRow - 1, 11) + ")");
					mExcelView.setCellFormat(mRow, 7, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormat(mRow, 8, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormat(mRow, 9, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormat(mRow, 10, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormat(mRow, 11, mExcelView.getCurrencyFormat());
					mExcelView.setPageOrientation(true);
					break;

				case BelraBex.Enums.ReportName.REP_CASHFLOW_ANALY:
					// These explanation lines fill rows 5 to 15 in the layout trace.
					mExcelView.setCellValue(mRow++, 1, "List of all payment received including those recorded in debtors");
					mExcelView.setCellValue(mRow++, 1, "Payment where the guest name and company name appear are recorded on the company account");
					mExcelView.setCellValue(mRow++, 1, "Payments where only the guest name appears are recorded on the guest account");
					mExcelView.setCellValue(mRow++, 1, "Payments where a folio number appears indicates the payment was recorded on the reservation");
					mExcelView.setCellValue(mRow++, 1, "Payments where only the company name appears indiactes the payment was recorded on the debtor account");
					mExcelView.setCellValue(mRow++, 1, "Deposit received and allocated to suspense are payments that apply to future reservations (i.e. the effective date of the payment is greater than the month selected)");
					mExcelView.setCellValue(mRow++, 1, "Other payments received include all other payments recorded on the month selected that are NOT allocated to future reservations");
					mExcelView.setCellValue(mRow++, 1, "Commissions Paid indicate if the commission has been paid");
					mExcelView.setCellValue(mRow++, 1, "The refund paid columns indicate if the refund has been processed");
					mExcelView.setCellValue(mRow++, 1, "Future dated payment displays a list of all payments received in months older than the month selected that apply to future dated reservations and held in suspense");
					mExcelView.setCellValue(mRow++, 1, "Payment to be applied this month displays all payments received in months older than the month selected that must be applied to the month selected");

					// After one blank row the header goes on row 17, and mCol steps across it as
					// each heading is written.
					mCol = 1;
					mRow++;

					mExcelView.setRowFontBold(mRow);
					mExcelView.setRowHeight(mRow, 36);
					mExcelView.setRowWrapText(mRow);
					mExcelView.setRowAlignment(mRow, System.Windows.Forms.HorizontalAlignment.Left);

					// Columns 1–9 are fixed: folio, two dates, guest, company, deposits, other
					// payments, commissions paid and commissions written off.
					mExcelView.setColWidth(mCol, 10);
					mExcelView.setCellValue(mRow, mCol++, "Folio");

					mExcelView.setColWidth(mCol, 15);
					mExcelView.setColFormat(mCol, "dd/MM/yyyy");
					mExcelView.setCellValue(mRow, mCol++, "Arrival");

					mExcelView.setColWidth(mCol, 15);
					mExcelView.setColFormat(mCol, "dd/MM/yyyy");
					mExcelView.setCellValue(mRow, mCol++, "Departure");

					mExcelView.setColWidth(mCol, 20);
					mExcelView.setCellValue(mRow, mCol++, "Guest Name");
					mExcelView.setColWidth(mCol, 20);
					mExcelView.setCellValue(mRow, mCol++, "Company");
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol++, "Deposit - Received this month and allocated to suspense account");
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol++, "Other Payments - Received");
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol++, "Commissions Paid");
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol++, "Commissions Written Off");

					// One more column is added, from column 10 on, for each active expense type
					// flagged ShowAsRefund, in cache order. getCashFlow builds each row's Refunds
					// list with the same filter and the same order, and that is what puts each
					// refund amount under its own heading.
					if (SdlCache.ExpenseTypes != null)
					{
						foreach (BelraBex.SdlExpenseType ExpType in SdlCache.ExpenseTypes)
						{
							if (ExpType.IsActive && ExpType.ShowAsRefund)
							{
								mExcelView.setColWidth(mCol, 15);
								mExcelView.setCellValue(mRow, mCol++, ExpType.Name);
							}
						}
					}

					// rRow is the first data row (18 in the trace) and is where the total formulas
					// start. rCol is reset before each row's refunds are written.
					int rCol = 10;
					int rRow = mRow + 1;
                    System.Collections.Generic.List<BelraBex.Structs.cashFlowReportRow> crows = new System.Collections.Generic.List<BelraBex.Structs.cashFlowReportRow>();

					// Deposits, payments, commissions paid and commissions written off merge into
					// one row per folio or account. Then there is one pass per refund type, which
					// needs the type id so that its amount goes into that type's slot.
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, false, BelraBex.Enums.cashFlowTypes.CFL_DEPOSIT);
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, false, BelraBex.Enums.cashFlowTypes.CFL_PAYMENT);
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, false, BelraBex.Enums.cashFlowTypes.CFL_COMPAID);
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, false, BelraBex.Enums.cashFlowTypes.CFL_COMWOFF);
					if (SdlCache.ExpenseTypes != null)
						for (int lp = 0; lp < SdlCache.ExpenseTypes.Count; lp++)
						if (SdlCache.ExpenseTypes[lp].IsActive && SdlCache.ExpenseTypes[lp].ShowAsRefund)
							getCashFlow(ref crows, monthEndIDFrom, monthEndDate, false, BelraBex.Enums.cashFlowTypes.CFL_REFUND, SdlCache.ExpenseTypes[lp].ExpenseTypeID);

					for (int i = 0; i < crows.Count; i++)
					{
						BelraBex.Structs.cashFlowReportRow rptRow = new BelraBex.Structs.cashFlowReportRow();
						rptRow = crows[i];
						// Rows whose amounts are all zero are left out, so only rows with some
						// cash-flow activity are printed.
						if (mayShow(rptRow))
						{
							mRow++;
						mExcelView.setCellValue(mRow, 1, (rptRow.reservationID > 0) ? rptRow.reservationID.ToString() : "");
							if (rptRow.arrive != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
								mExcelView.setCellValue(mRow, 2, rptRow.arrive);
							if (rptRow.depart != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
								mExcelView.setCellValue(mRow, 3, rptRow.depart);   
							if (rptRow.guest != string.Empty)
								mExcelView.setCellValue(mRow, 4, rptRow.guest);                 
							if (rptRow.account != string.Empty)
								mExcelView.setCellValue(mRow, 5, rptRow.account);      
							if (rptRow.DepRec != 0)
								mExcelView.setCellValue(mRow, 6, rptRow.DepRec);                                
							if (rptRow.PayRec != 0)
								mExcelView.setCellValue(mRow, 7, rptRow.PayRec);   
							if (rptRow.CommPaid != 0)
								mExcelView.setCellValue(mRow, 8, rptRow.CommPaid); 
							if (rptRow.CommWriteOff != 0)
								mExcelView.setCellValue(mRow, 9, rptRow.CommWriteOff);

							// Refund amounts are written from column 10 in list order. A zero
							// amount leaves the cell blank but still gets the currency format.
							if (rptRow.Refunds != null)
							{                                     
								rCol = 10;
								for (int lp = 0; lp < rptRow.Refunds.Count; lp++)
								{
									BelraBex.Structs.expenseType refExp = rptRow.Refunds[lp];
									if (refExp.amount != 0)
										mExcelView.setCellValue(mRow, rCol, refExp.amount);
									mExcelView.setCellFormat(mRow, rCol, mExcelView.getCurrencyFormat());
									rCol++;
								}
							}
							mExcelView.setCellFormat(mRow, 2, "dd/MM/yyyy");
							mExcelView.setCellFormat(mRow, 3, "dd/MM/yyyy");
							mExcelView.setCellFormat(mRow, 6, mExcelView.getCurrencyFormat());
							mExcelView.setCellFormat(mRow, 7, mExcelView.getCurrencyFormat());
							mExcelView.setCellFormat(mRow, 8, mExcelView.getCurrencyFormat());
							mExcelView.setCellFormat(mRow, 9, mExcelView.getCurrencyFormat());
						}
					}
					mRow++;
					mRow++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "Adjustments of transactions recorded on previous month end plus reversals recorded after this month end");
                    // The second section runs the same queries with isCancelled set to true:
                    // amounts come back negated, and each grouped result becomes its own row with
                    // no merging.
                    crows = new System.Collections.Generic.List<BelraBex.Structs.cashFlowReportRow>();

					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, true, BelraBex.Enums.cashFlowTypes.CFL_DEPOSIT);
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, true, BelraBex.Enums.cashFlowTypes.CFL_PAYMENT);
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, true, BelraBex.Enums.cashFlowTypes.CFL_COMPAID);
					getCashFlow(ref crows, monthEndIDFrom, monthEndDate, true, BelraBex.Enums.cashFlowTypes.CFL_COMWOFF);
					if (SdlCache.ExpenseTypes != null)
						for (int lp = 0; lp < SdlCache.ExpenseTypes.Count; lp++)
						if (SdlCache.ExpenseTypes[lp].IsActive && SdlCache.ExpenseTypes[lp].ShowAsRefund)
							getCashFlow(ref crows, monthEndIDFrom, monthEndDate, true, BelraBex.Enums.cashFlowTypes.CFL_REFUND, SdlCache.ExpenseTypes[lp].ExpenseTypeID);

					for (int i = 0; i < crows.Count; i++)
					{
						BelraBex.Structs.cashFlowReportRow rptRow = new BelraBex.Structs.cashFlowReportRow();
						rptRow = crows[i];
						if (mayShow(rptRow))
						{
							mRow++;
							// This block writes the same cells as the first section so both
							// sections share one column layout and the totals below can span them.
							mExcelView.setCellValue(mRow, 1, (rptRow.reservationID > 0) ? rptRow.reservationID.ToString() : "" );
							if (rptRow.arrive != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
								mExcelView.setCellValue(mRow, 2, rptRow.arrive);
							if (rptRow.depart != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
								mExcelView.setCellValue(mRow, 3, rptRow.depart);   
							if (rptRow.guest != string.Empty)
								mExcelView.setCellValue(mRow, 4, rptRow.guest);                 
							if (rptRow.account != string.Empty)
								mExcelView.setCellValue(mRow, 5, rptRow.account);      
							if (rptRow.DepRec != 0)
								mExcelView.setCellValue(mRow, 6, rptRow.DepRec);                                
							if (rptRow.PayRec != 0)
								mExcelView.setCellValue(mRow, 7, rptRow.PayRec);   
							if (rptRow.CommPaid != 0)
								mExcelView.setCellValue(mRow, 8, rptRow.CommPaid); 
							if (rptRow.CommWriteOff != 0)
								mExcelView.setCellValue(mRow, 9, rptRow.CommWriteOff);

							if (rptRow.Refunds != null)
							{                                     
								rCol = 10;
								for (int lp = 0; lp < rptRow.Refunds.Count; lp++)
								{
									BelraBex.Structs.expenseType refExp = rptRow.Refunds[lp];
									if (refExp.amount != 0)
										mExcelView.setCellValue(mRow, rCol, refExp.amount);
									mExcelView.setCellFormat(mRow, rCol, mExcelView.getCurrencyFormat());
									rCol++;
								}
							}
							mExcelView.setCellFormat(mRow, 2, "dd/MM/yyyy");
							mExcelView.setCellFormat(mRow, 3, "dd/MM/yyyy");
							mExcelView.setCellFormat(mRow, 6, mExcelView.getCurrencyFormat());
							mExcelView.setCellFormat(mRow, 7, mExcelView.getCurrencyFormat());
							mExcelView.setCellFormat(mRow, 8, mExcelView.getCurrencyFormat());
							mExcelView.setCellFormat(mRow, 9, mExcelView.getCurrencyFormat());
						}
					}
					mRow++;
					mRow++;             

					// The totals row sums each column from rRow down to the row above, across both
					// sections and the heading between them. The first four sums cover columns
					// 6–9, and then comes one for each refund column.
					mCol = 6;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "Total cash flow activity for the month");
					mExcelView.setCellSumFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(rRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mCol++;
					mExcelView.setCellFormat(mRow, mCol - 1, mExcelView.getCurrencyFormat());

					mExcelView.setCellSumFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(rRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mCol++;
					mExcelView.setCellFormat(mRow, mCol - 1, mExcelView.getCurrencyFormat());

					mExcelView.setCellSumFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(rRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mCol++;
					mExcelView.setCellFormat(mRow, mCol - 1, mExcelView.getCurrencyFormat());

					mExcelView.setCellSumFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(rRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mCol++;
					mExcelView.setCellFormat(mRow, mCol - 1, mExcelView.getCurrencyFormat());

					// The refund totals follow the same filter and order as the header loop, so
					// each sum stays under its own refund heading.
					if (SdlCache.ExpenseTypes != null)
						foreach(BelraBex.SdlExpenseType expType in SdlCache.ExpenseTypes)
							if (expType.IsActive && expType.ShowAsRefund)
							{
								mExcelView.setCellSumFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(rRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
								mCol++;
								mExcelView.setCellFormat(mRow, mCol - 1, mExcelView.getCurrencyFormat()); 
							}
					
					mExcelView.setCellSumFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(rRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());

					// tPay is the running total for the current payments section and is reset
					// between the two sections. tRef keeps adding across both for the final
					// combined line.
					decimal tPay = 0;
					decimal tRef = 0;
                    		
					mRow++;
					mRow++;
					mCol = 1;

					mExcelView.setRowFontBold(mRow);
					// The two payments sections reuse mCol from column 1 and put their own header
					// row straight under the bold heading.
					mExcelView.setCellValue(mRow++, 1, "Future Dated Payments :");

					mExcelView.setRowFontBold(mRow);

					mExcelView.setCellValue(mRow, mCol++, "Folio");
					mExcelView.setCellValue(mRow, mCol++, "Arrival");
					mExcelView.setCellValue(mRow, mCol++, "Departure");
					mExcelView.setCellValue(mRow, mCol++, "Payment Code");
					mExcelView.setCellValue(mRow, mCol++, "Payment Description");
					mExcelView.setCellValue(mRow, mCol++, "Capture Date");
					mExcelView.setCellValue(mRow, mCol++, "Effective Date");
					mExcelView.setCellValue(mRow, mCol++, "Bank Date");
					mExcelView.setCellValue(mRow, mCol++, "Guest Name");
					mExcelView.setCellValue(mRow, mCol++, "Company");
					mExcelView.setCellValue(mRow, mCol++, "Amount");
					mExcelView.setCellValue(mRow, mCol++, "Remarks");	
					mRow++;

					// Lists payments captured on earlier month ends (ids lower than the chosen
					// one) whose effective date is after the chosen month, with reservation,
					// payment type, contact and account names looked up through correlated
					// subqueries.
					string Sql2 = " SELECT T.ReservationID," +
						"(SELECT R.DateArrival FROM SdReservations AS R (NOLOCK) WHERE R.ReservationID = T.ReservationID) AS Arrival," +
						"(SELECT R.DateDepart FROM SdReservations AS R (NOLOCK) WHERE R.ReservationID = T.ReservationID) AS Depart," +
						"(SELECT P.Name FROM SdlPaymentTypes AS P (NOLOCK) WHERE P.PaymentTypeID = T.PaymentTypeID) AS PayCode," +
						"(SELECT P.Description FROM SdlPaymentTypes AS P (NOLOCK) WHERE P.PaymentTypeID = T.PaymentTypeID) AS PayDescription," +
						"T.DateCreated,T.DateEffective,T.BankDate," +
						"(SELECT C.FirstName + ' ' + C.LastName FROM  " + SdlCache.GetSharedTableName("SdContacts") + " AS C (NOLOCK) WHERE C.ContactID = T.ContactID) AS GuestName," +
						"(SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS A (NOLOCK) WHERE A.AccountID = T.AccountID) AS Company," +
						"T.Amount,T.ChangeReason,T.Cancel_TransactionID " +
						"FROM SdTransactions AS T (NOLOCK) " +
						"WHERE T.MonthEndID IN (SELECT M.MonthEndID FROM SdlMonthEnds AS M WHERE M.MonthEndID < @MonthEndID) " +
						"AND T.DateEffective > @LastDayOfMonth " +
						"AND T.PaymentTypeID IS NOT NULL";

					try
					{
						BelraBex.Structs.DBParam param;
						System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
						param = new BelraBex.Structs.DBParam();
						param.Name = "@MonthEndID";
						param.DBType = System.Data.DbType.Int32;
						param.Value = monthEndIDFrom;
						prms.Add(param);

						param = new BelraBex.Structs.DBParam();
						param.Name = "@LastDayOfMonth";
						param.DBType = System.Data.DbType.DateTime;
						// @LastDayOfMonth is the last calendar day of the month-end's month at
						// midnight, built with DaysInMonth, so February gets 28 or 29 depending on
						// the year.
						param.Value = new DateTime(monthEndDate.Year, monthEndDate.Month,
								DateTime.DaysInMonth(monthEndDate.Year, monthEndDate.Month));
						prms.Add(param);

                        // Fields follow the SELECT order: 0 reservation, 1–2 arrival and
                        // departure, 3–4 payment code and description, 5 capture, 6 effective, 7
                        // bank date, 8 guest, 9 company, 10 amount, 11 change reason, 12
                        // cancelling transaction. A missing value still moves mCol on, so the
                        // amount always lands in column 11, under the Amount heading and the
                        // total.
                        foreach (DataRow dtRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql2, prms)).Rows)
                        {
							mCol = 1;
							decimal payRec = SdlDB.SQLGetDecimal(dtRow[10]);
							// Every amount adds to both totals, the one for this section and the
							// combined one.
							tPay += payRec;
							tRef += payRec;

                            // The code treats an id of -1 as no reservation and leaves the folio
                            // cell empty.
                            if (SdlDB.SQLGetId(dtRow[0]) == -1)
                                mCol++;
 	                        else
							    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dtRow[0]));

							if (SdlDB.SQLGetDateTime(dtRow[1]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else	
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[1]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetDateTime(dtRow[2]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else	
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[2]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetString(dtRow[3]) == "")
								mCol++;
							else
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[3]));

							if (SdlDB.SQLGetString(dtRow[4]) == "")
								mCol++;
							else
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[4]));

							// The capture date keeps its time of day; the other dates show the day
							// only.
							if (SdlDB.SQLGetDateTime(dtRow[5]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[5]).ToString("dd/MM/yyyy HH:mm:ss"));

							if (SdlDB.SQLGetDateTime(dtRow[6]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[6]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetDateTime(dtRow[7]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[7]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetString(dtRow[8]) == "")
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[8]));

							if (SdlDB.SQLGetString(dtRow[9]) == "")
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[9]));

							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol++, payRec);

							if (SdlDB.SQLGetString(dtRow[11]) == "")
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[11]));

							// A payment that has a cancelling transaction id is shown in red.
							if (SdlDB.SQLGetId(dtRow[12]) != -1)
							  mExcelView.setRowFontColor(mRow, Color.Red);

							mRow++;
						}
					}
					catch(Exception err)
					{
						throw new Exception("Could not get payments", err);
					}

					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "Total Future Dated Payments");
					// The section total goes in column 11, under the Amount values written above.
					mExcelView.setCellFormat(mRow, 11, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 11, tPay);					

					// tPay starts again from zero for the next section, while tRef keeps its
					// value.
					tPay = 0;
					mRow++;
					mRow++;
					mCol = 1;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow++, 1, "Payments to be applied this month :");
			
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, mCol++, "Folio");
					mExcelView.setCellValue(mRow, mCol++, "Arrival");
					mExcelView.setCellValue(mRow, mCol++, "Departure");
					mExcelView.setCellValue(mRow, mCol++, "Payment Code");
					mExcelView.setCellValue(mRow, mCol++, "Payment Description");
					mExcelView.setCellValue(mRow, mCol++, "Capture Date");
					mExcelView.setCellValue(mRow, mCol++, "Effective Date");
					mExcelView.setCellValue(mRow, mCol++, "Bank Date");
					mExcelView.setCellValue(mRow, mCol++, "Guest Name");
					mExcelView.setCellValue(mRow, mCol++, "Company");
					mExcelView.setCellValue(mRow, mCol++, "Amount");
					mExcelView.setCellValue(mRow, mCol++, "Remarks");	
					mRow++;

					// Same columns as the future-dated query, but limited to payments from earlier
					// month ends whose effective date falls inside the chosen month, from the
					// first day to the last day inclusive.
					string Sql3 = " SELECT T.ReservationID," +
						"(SELECT R.DateArrival FROM SdReservations AS R (NOLOCK) WHERE R.ReservationID = T.ReservationID) AS Arrival," +
						"(SELECT R.DateDepart FROM SdReservations AS R (NOLOCK) WHERE R.ReservationID = T.ReservationID) AS Depart," +
						"(SELECT P.Name FROM SdlPaymentTypes AS P (NOLOCK) WHERE P.PaymentTypeID = T.PaymentTypeID) AS PayCode," +
						"(SELECT P.Description FROM SdlPaymentTypes AS P (NOLOCK) WHERE P.PaymentTypeID = T.PaymentTypeID) AS PayDescription," +
						"T.DateCreated,T.DateEffective,T.BankDate," +
						"(SELECT C.FirstName + ' ' + C.LastName FROM  " + SdlCache.GetSharedTableName("SdContacts") + " AS C (NOLOCK) WHERE C.ContactID = T.ContactID) AS GuestName," +
						"(SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS A (NOLOCK) WHERE A.AccountID = T.AccountID) AS Company," +
						"T.Amount,T.ChangeReason,T.Cancel_TransactionID " +
						"FROM SdTransactions AS T (NOLOCK) " +
						"WHERE T.MonthEndID IN (SELECT M.MonthEndID FROM SdlMonthEnds AS M (NOLOCK) WHERE M.MonthEndID < @MonthEndID) " +
						"AND T.DateEffective >= @FirstDayOfMonth " +
						"AND T.DateEffective <= @LastDayOfMonth " +
						"AND T.PaymentTypeID IS NOT NULL";
					
					try
					{
						BelraBex.Structs.DBParam param;
						System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
						param = new BelraBex.Structs.DBParam();
						param.Name = "@MonthEndID";
						param.DBType = System.Data.DbType.Int32;
						param.Value = monthEndIDFrom;
						prms.Add(param);

						param = new BelraBex.Structs.DBParam();
						param.Name = "@FirstDayOfMonth";
						param.DBType = System.Data.DbType.DateTime;
						param.Value = new DateTime(monthEndDate.Year, monthEndDate.Month, 1);
						prms.Add(param);

						param = new BelraBex.Structs.DBParam();
						param.Name = "@LastDayOfMonth";
						param.DBType = System.Data.DbType.DateTime;
						param.Value = new DateTime(monthEndDate.Year, monthEndDate.Month, DateTime.DaysInMonth(monthEndDate.Year, monthEndDate.Month));
						prms.Add(param);

                        // Each row is written exactly as in the future-dated section, so the
                        // amount again lands in column 11 and the row turns red when a cancelling
                        // transaction exists.
                        foreach (DataRow dtRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql3, prms)).Rows)
                        {
							mCol = 1;
							decimal payRec = SdlDB.SQLGetDecimal(dtRow[10]);
							tPay += payRec;
							tRef += payRec;
							
							if (SdlDB.SQLGetId(dtRow[0]) == -1)
								mCol++;
							else
							    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dtRow[0]));

							if (SdlDB.SQLGetDateTime(dtRow[1]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else	
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[1]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetDateTime(dtRow[2]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else	
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[2]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetString(dtRow[3]) == "")
								mCol++;
							else
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[3]));

							if (SdlDB.SQLGetString(dtRow[4]) == "")
								mCol++;
							else
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[4]));

							if (SdlDB.SQLGetDateTime(dtRow[5]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else
								mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[5]).ToString("dd/MM/yyyy HH:mm:ss"));

							if (SdlDB.SQLGetDateTime(dtRow[6]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[6]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetDateTime(dtRow[7]) == System.Data.SqlTypes.SqlDateTime.MinValue)
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dtRow[7]).ToString("dd/MM/yyyy"));

							if (SdlDB.SQLGetString(dtRow[8]) == "")
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[8]));

							if (SdlDB.SQLGetString(dtRow[9]) == "")
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[9]));

							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol++, payRec);

							if (SdlDB.SQLGetString(dtRow[11]) == "")
								mCol++;
							else
							  mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dtRow[11]));

							if (SdlDB.SQLGetId(dtRow[12]) != -1)
							  mExcelView.setRowFontColor(mRow, Color.Red);

							mRow++;
						}
					}
					catch(Exception err)
					{
						throw new Exception("Could not get payments", err);
					}

					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "Total Payments to be applied this month");
					mExcelView.setCellFormat(mRow, 11, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 11, tPay);					
					mRow++;

					mRow++;
					mExcelView.setRowFontBold(mRow);
					// The combined line is the sum of both sections, so 300 in future-dated
					// payments and 200 to apply this month show 500.
					mExcelView.setCellValue(mRow, 1, "Total Payments received in previous months to be applied this month plus future dated payments held");
					mExcelView.setCellFormat(mRow, 11, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, 11, tRef);					

					mExcelView.setPageOrientation(true);
					break;

					case BelraBex.Enums.ReportName.REP_CASH_SUMMARY:
					// mCol is still 1 from printReportName, so both explanation lines start in
					// column 1.
					mExcelView.setCellValue(mRow++, mCol, "This report generates a summary of the cashflow for the user selected month end.");
					mExcelView.setCellValue(mRow++, 1, "Total payments received, future dated deposits received, refunds paid and the total as reflected in the bank can be viewed on the report.");
					mRow++;
					mExcelView.setColWidth(1, 60);
					mExcelView.setColWidth(2, 15);
					mExcelView.setColWidth(3, 55);

					// One SELECT of three scalar subqueries: all payments on this month end,
					// payments on a reservation whose effective date is after the month-end date,
					// and amounts on active expense types flagged ShowRefund. The month-end id is
					// an int, so it is put directly into the text.
					string Sql4 = "SELECT " + 
						"(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE MonthEndID= " + monthEndIDFrom + " AND PaymentTypeID IS NOT NULL)," + 
						"(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE MonthEndID= " + monthEndIDFrom + " AND DateEffective>@MonthEndDate AND ReservationID IS NOT NULL AND PaymentTypeID IS NOT NULL)," + 
						"(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE MonthEndID= " + monthEndIDFrom + " AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID IN " +  
						"(SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes (NOLOCK) WHERE SdlExpenseTypes.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdlExpenseTypes.ShowRefund=" + SdlDB.SQLBoolean(true) + "))";

					try
					{
						BelraBex.Structs.DBParam param;
						System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
						param = new BelraBex.Structs.DBParam();
						param.Name = "@MonthEndDate";
						param.DBType = System.Data.DbType.DateTime;
						param.Value = monthEndDate;
						prms.Add(param);

						DataTable dt4 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql4, prms));
						// A SELECT made only of scalar subqueries returns a single row, so this
						// check guards the reads of Rows[0].
						if (dt4.Rows.Count > 0)
						{
							mExcelView.setCellValue(mRow, 1, "Bank statement position");
							mExcelView.setRowFontBold(mRow);

							// Row trace: explanations on rows 5–6, blank row 7, heading on row 8.
							// Then payments received lands on row 10, future deposits on row 12,
							// refunds on row 14 and the formula on row 16.
							mRow++;mRow++;
							mExcelView.setCellValue(mRow, 1, "Total payments received");
							mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetDecimal(dt4.Rows[0].ItemArray[0]));
							mExcelView.setCellFormat(mRow, 2, mExcelView.getCurrencyFormat());

							mRow++;mRow++;
							mExcelView.setCellValue(mRow, 1, "Future dated deposits received");
							mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetDecimal(dt4.Rows[0].ItemArray[1]));
							mExcelView.setCellFormat(mRow, 2, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, 3, "(deposits received that must be allocated to suspense account)");

							mRow++;mRow++;
							mExcelView.setCellValue(mRow, 1, "Refunds paid");
							mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetDecimal(dt4.Rows[0].ItemArray[2]));
							mExcelView.setCellFormat(mRow, 2, mExcelView.getCurrencyFormat());

							mRow++;mRow++;
							mExcelView.setCellValue(mRow, 1, "Total as reflected in the bank (Total payments received + Refunds paid)");
							mExcelView.setRowFontBold(mRow);
							// The formula adds the cells at rows 10 and 14 of column 2 by fixed
							// address, which the trace fills with payments received and refunds
							// paid. Inserting a row earlier in this report would move those values
							// away from the formula.
							mExcelView.setCellFormula1(mRow, 2, "=(" + mExcelView.getCellName(10, 2) + "+" + mExcelView.getCellName(14, 2) + ")");
							mExcelView.setCellFormat(mRow, 2, mExcelView.getCurrencyFormat());
						}
					}
					catch(Exception err)
					{
						throw new Exception("Could not load the data", err);
					}
					break;
			}

			// The sheet is shown before the cursor goes back to default, so the wait cursor stays
			// on for the whole build.
			mExcelView.showExcel();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// A cash-flow row is shown as soon as any of its amounts is non-zero, including any entry
		/// in its Refunds list. Rows from the cancelled pass can have every amount at zero, because
		/// getCashFlow keeps those, and this check drops them.
		/// </summary>
		private bool mayShow(BelraBex.Structs.cashFlowReportRow cashFindRow)
		{
			// Deposit Received
			if (cashFindRow.DepRec != 0) return true;

			// Payment Received
			if (cashFindRow.PayRec != 0) return true;

			// Comm Paid
			if (cashFindRow.CommPaid != 0) return true;

			// Comm WriteOff
			if (cashFindRow.CommWriteOff != 0) return true;

			//  Refund Paid
			if (cashFindRow.Refunds != null)
			{
				BelraBex.Structs.expenseType item;
				for (int lp = 0; lp < cashFindRow.Refunds.Count; lp++)
				{
					item = cashFindRow.Refunds[lp];
					if (item.amount != 0)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns 0 without a query for an id at or below zero, and 0 when no month end row
		/// matches.
		/// </summary>
		private decimal getOpeningBalance(int pMonthEndID)
		{
			decimal openBalance = 0;

			try
			{
			  if (pMonthEndID <= 0)
				return openBalance;

				string Sql = "SELECT OpenBalance FROM SdlMonthEnds (NOLOCK) WHERE MonthEndID=" + pMonthEndID.ToString();

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Sql));
				if (dt.Rows.Count > 0)
					openBalance = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);
			}
			catch(Exception err)
			{
				throw new Exception("Could not get opening balance", err);
			}

			return openBalance;
		}

		/// <summary>
		/// Adds income rows of one type to pRows, which is shared across calls. Charges, levies and
		/// expenses are summed per folio and account and merged into an existing row for the same
		/// folio. Reversals are read one transaction at a time, with the sign flipped, and every
		/// one is appended as its own row.
		/// </summary>
		private void getIncomeAnalysis(DateTime monthEndDate, bool canFees, BelraBex.Enums.incomeTypes pType, SdlPastelExport pExport, ref System.Collections.Generic.List<BelraBex.Structs.reportRow> pRows)
		{
			int saleTypeID = -1;
			string expName = "";
			bool showTransaction;
			BelraBex.Structs.reportRow rptRow;
			rptRow = new BelraBex.Structs.reportRow();
			string Sql = "";

			// Reversals select each amount multiplied by -1 without grouping. The other types
			// select SUM(Amount) and are grouped further down.
			if (pType == BelraBex.Enums.incomeTypes.INC_REVERSALS)
				Sql = "SELECT (Amount * - 1)";
			else
				Sql = "SELECT SUM(Amount)";
			
			Sql += ",ReservationID,AccountID," +
					"(SELECT TOP 1 DateArrival FROM SdReservations (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID),"	+
					"(SELECT TOP 1 DateDepart FROM SdReservations (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID)," +
					"(SELECT TOP 1 Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE Contactid=(SELECT Contactid FROM SdReservations (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID))," +
					"(SELECT TOP 1 Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE AccountID=SdTransactions.AccountID)";

			// Field 7 is ProductID for charges, used to spot cancellation fees, and Comments for
			// reversals, which becomes the row description.
			if (pType == BelraBex.Enums.incomeTypes.INC_CHARGES)
				Sql += ",ProductID";

			if (pType == BelraBex.Enums.incomeTypes.INC_REVERSALS)
				Sql += ",Comments";

			if (pType == BelraBex.Enums.incomeTypes.INC_CHARGES)
				Sql += " FROM SdTransactions" + SdlDB.DBServer.GetChargesSQL(pExport);
			else if (pType == BelraBex.Enums.incomeTypes.INC_LEVIES)
				Sql += " FROM SdTransactions" + SdlDB.DBServer.GetLeviesSQL(pExport);
			else if (pType == BelraBex.Enums.incomeTypes.INC_EXPENSES)
				Sql += " FROM SdTransactions" + SdlDB.DBServer.GetExpensesSQL(pExport) +
					" AND ExpenseTypeID<>13" +
					" AND ExpenseTypeID NOT IN (SELECT ExpenseTypeID FROM SdlExpenseTypes (NOLOCK) WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND ShowRefund=" + SdlDB.SQLBoolean(true) + ")";
			else if (pType == BelraBex.Enums.incomeTypes.INC_REVERSALS)
				Sql += " FROM SdTransactions" + SdlDB.DBServer.GetReversalsSQL(pExport) +
					" AND ((PaymentTypeID IS NULL AND ExpenseTypeID IS NULL) OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + ((int)ExpenseTypeConsts.Commissions).ToString() + "))";

			// Grouping by reservation and account, plus product for charges, gives one summed row
			// per pair, so a folio with several products comes back as several rows that are then
			// merged into one.
			if (pType != BelraBex.Enums.incomeTypes.INC_REVERSALS)
			{
				Sql += " GROUP BY ReservationID,AccountID";
				
				if (pType == BelraBex.Enums.incomeTypes.INC_CHARGES)
					Sql += ", ProductID";
			}

			Sql += " ORDER BY ReservationID";


			try
			{
				// A null list is replaced by a new one, and the ref parameter hands it back to the
				// caller.
				if (pRows == null)
					pRows = new System.Collections.Generic.List<BelraBex.Structs.reportRow>();

				// @DateChanged is bound to the month-end date for the filter fragments appended
				// above.
				BelraBex.Structs.DBParam param;
				System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
				param = new BelraBex.Structs.DBParam();
				param.Name = "@DateChanged";
				param.DBType = System.Data.DbType.DateTime;
				param.Value = monthEndDate;
				prms.Add(param);

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql, prms)).Rows)
                {
                    decimal amt = SdlDB.SQLGetDecimal(dr[0]);

                    // Zero sums for charges, levies and expenses are dropped. Reversal rows are
                    // kept even when the amount is zero.
                    if (pType == BelraBex.Enums.incomeTypes.INC_REVERSALS || amt != 0)
                    {
						int resID = SdlDB.SQLGetId(dr[1]);
						int accID = SdlDB.SQLGetId(dr[2]);
						DateTime arrive = SdlDB.SQLGetDateTime(dr[3]);
						DateTime depart = SdlDB.SQLGetDateTime(dr[4]);
						string guest = SdlDB.SQLGetString(dr[5]);
						string account = SdlDB.SQLGetString(dr[6]);

						// A transaction with neither a reservation nor an account (ids at or below
						// zero) is labelled Casual Sales. One with only an account is labelled
						// Debtor as the guest.
						if (resID <= 0 && accID <= 0)
						{
							guest = "Casual Sales";
							account = "Casual Sales";
						}
						else if (resID <= 0 && accID > 0)
							guest = "Debtor";

						if (pType == BelraBex.Enums.incomeTypes.INC_CHARGES)
							saleTypeID = SdlDB.SQLGetId(dr[7]);
						if (pType == BelraBex.Enums.incomeTypes.INC_REVERSALS)
							expName = SdlDB.SQLGetString(dr[7]);

						showTransaction = false;

						// A row matches when it has the same positive reservation id, or when both
						// the reservation id and the account id are equal. For a folio the account
						// is therefore ignored, so amounts billed to different accounts on one
						// folio go into the first row for that folio. Only the first match is
						// updated.
						if (pType != BelraBex.Enums.incomeTypes.INC_REVERSALS)
						{
							for(int lp = 0; lp < pRows.Count; lp++)
							{
								rptRow = pRows[lp];
								if ((resID > 0 && rptRow.reservationID == resID) ||
									(rptRow.reservationID == resID && rptRow.accountID == accID))
								{
									showTransaction = true;
									if (pType == BelraBex.Enums.incomeTypes.INC_CHARGES)
									{
										// Charges whose product is the cancellation-fee product go
										// into canFee instead of sales, which places them in their
										// own column.
										if (saleTypeID  == (int)ProductConsts.CancellationFee)
										{
											rptRow.canFee += amt;
											// The updated row is written back into the list so
											// that the list holds the new totals.
											pRows[lp] = rptRow;
										}
										else
										{
											rptRow.sales += amt;
											pRows[lp] = rptRow;
										}
									} 
									else if (pType == BelraBex.Enums.incomeTypes.INC_LEVIES)
									{
										rptRow.levies += amt;
										pRows[lp] = rptRow;
									}
									else if (pType == BelraBex.Enums.incomeTypes.INC_EXPENSES)
									{
										rptRow.expenses += amt;
										pRows[lp] = rptRow;
									}
                                    break;
								}
							}
						}

						// A new row sets every field before it is added, so nothing carries over
						// from whichever row rptRow last held. description is empty except for
						// reversals.
						if (!showTransaction)
						{
							rptRow.reservationID = resID;
							rptRow.accountID = accID;
							rptRow.arrive = arrive;
							rptRow.depart = depart;
							rptRow.guest = guest;
							rptRow.account = account;
							rptRow.description = expName;

							rptRow.sales = 0;
							rptRow.levies = 0;
							rptRow.canFee = 0;
							rptRow.expenses = 0;
							rptRow.GP = 0;

							if (pType == BelraBex.Enums.incomeTypes.INC_REVERSALS)
							{
								rptRow.GP = amt;
								pRows.Add(rptRow);
							}
							else if (pType == BelraBex.Enums.incomeTypes.INC_CHARGES)
							{
								if (saleTypeID  == (int)ProductConsts.CancellationFee)
								{
									rptRow.canFee = amt;
									pRows.Add(rptRow);
								}
								else
								{
									rptRow.sales = amt;
									pRows.Add(rptRow);
								}
							} 
							else if (pType == BelraBex.Enums.incomeTypes.INC_LEVIES)
							{
								rptRow.levies = amt;
								pRows.Add(rptRow);
							}
							else if (pType == BelraBex.Enums.incomeTypes.INC_EXPENSES)
							{
								rptRow.expenses = amt;
								pRows.Add(rptRow);
							}
						}
					}
				}
			}
			catch(Exception err)
			{
				throw new Exception("Could not load the data", err);
			}
		}

		/// <summary>
		/// Used for every type except refunds; passes -1 as the expense type id, which only the
		/// refund filter reads.
		/// </summary>
		private void getCashFlow(ref System.Collections.Generic.List<BelraBex.Structs.cashFlowReportRow> pRows, int monthEndID, DateTime monthEndDate, bool isCancelled, BelraBex.Enums.cashFlowTypes pType) 
		{
			getCashFlow(ref pRows, monthEndID, monthEndDate, isCancelled, pType, -1);
		}

		/// <summary>
		/// Adds cash-flow rows of one type to pRows, which is shared across calls. On the normal
		/// pass, results are merged into one row per folio or account. On the cancelled pass, each
		/// grouped result is appended as its own row with the sign flipped.
		/// </summary>
		private void getCashFlow(ref System.Collections.Generic.List<BelraBex.Structs.cashFlowReportRow> pRows, int monthEndID, DateTime monthEndDate, bool isCancelled, BelraBex.Enums.cashFlowTypes pType, int expTypeID) 
		{
			BelraBex.Structs.expenseType expType;
			expType = new BelraBex.Structs.expenseType();
			BelraBex.Structs.cashFlowReportRow rptRow;
			rptRow = new BelraBex.Structs.cashFlowReportRow();

			bool showTransaction = false;
			string expName = "";

			// Both passes select the summed amount per reservation and account, plus arrival,
			// departure, guest surname and account name through TOP 1 subqueries.
			string sql = " SELECT" + ((isCancelled) ? " SUM(T.Amount * -1)" : " SUM(T.Amount)") + ",T.ReservationID,T.AccountID," +
				"(SELECT TOP 1 R.DateArrival FROM SdReservations R (NOLOCK) WHERE R.ReservationID=T.ReservationID)," +
				"(SELECT TOP 1 R.DateDepart FROM SdReservations R (NOLOCK) WHERE R.ReservationID=T.ReservationID)," +
				"(SELECT TOP 1 C.Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.Contactid=(SELECT TOP 1 Contactid FROM SdReservations R (NOLOCK) WHERE R.ReservationID=T.ReservationID))," +
				"(SELECT TOP 1 A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A (NOLOCK) WHERE A.AccountID=T.AccountID)" +
				" FROM SdTransactions T WITH (NOLOCK)" +
				" WHERE T.MonthEndID = " + monthEndID.ToString();

			// The cancelled pass keeps payments and commission expenses that carry a
			// Cancel_TransactionID, were changed on or before the month-end date, and whose
			// cancelling transaction points back to them while sitting on a different, non-null
			// month end.
			if (isCancelled)
			{
				sql +=   " AND T.Cancel_TransactionID IS NOT NULL";
				sql += " AND (T.PaymentTypeID IS NOT NULL OR (T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID=" + ((int)ExpenseTypeConsts.Commissions).ToString() + "))";
				sql += " AND T.DateChanged<=@DateChanged AND T.TransactionID IN (SELECT C.Cancel_TransactionID FROM SdTransactions C (NOLOCK) WHERE C.TransactionID=T.Cancel_TransactionID AND C.MonthEndID IS NOT NULL AND C.MonthEndID<>" + monthEndID.ToString() + ")";
			}

			// Deposits are reservation payments whose effective date is after the month-end date.
			// Payments are all other payments: no reservation, or effective on or before that
			// date. Between them, each payment falls into exactly one of the two.
			if (pType == BelraBex.Enums.cashFlowTypes.CFL_REFUND)
				sql += " AND T.ExpenseTypeID=" + expTypeID.ToString() + " AND T.ExpenseTypeID IS NOT NULL";
			else if (pType == BelraBex.Enums.cashFlowTypes.CFL_DEPOSIT)
				sql += " AND T.DateEffective>@DateArrival AND T.ReservationID IS NOT NULL AND T.PaymentTypeID IS NOT NULL";
			else if (pType == BelraBex.Enums.cashFlowTypes.CFL_PAYMENT)
				sql += " AND (T.ReservationID IS NULL OR (T.DateEffective<=@DateArrival AND T.ReservationID IS NOT NULL)) AND T.PaymentTypeID IS NOT NULL";
			else if (pType == BelraBex.Enums.cashFlowTypes.CFL_COMPAID)
				sql += " AND T.CommissionPaid=" + SdlDB.SQLBoolean(true) + ((isCancelled) ? " AND T.Amount<0" : " AND T.Amount>0") + " AND T.ExpenseTypeID=" + ((int)ExpenseTypeConsts.Commissions).ToString() + " AND T.ExpenseTypeID IS NOT NULL";
			else if (pType == BelraBex.Enums.cashFlowTypes.CFL_COMWOFF)
				sql += " AND T.CommissionPaid=" + SdlDB.SQLBoolean(true) + ((isCancelled) ? " AND T.Amount<0" : " AND T.Amount>0") + " AND T.ExpenseTypeID=" + ((int)ExpenseTypeConsts.WriteOff).ToString() + " AND T.ExpenseTypeID IS NOT NULL";

			sql += " GROUP BY T.ReservationID, T.AccountID ORDER BY T.ReservationID";

			try
			{
				if (pRows == null)
					pRows = new System.Collections.Generic.List<BelraBex.Structs.cashFlowReportRow>();

				BelraBex.Structs.DBParam param;
				System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
				// Parameters are added only when the SQL refers to them: @DateChanged on the
				// cancelled pass, and @DateArrival for deposits and payments.
				if (isCancelled)
				{
					param = new BelraBex.Structs.DBParam();
					param.Name = "@DateChanged";
					param.DBType = System.Data.DbType.DateTime;
					param.Value = monthEndDate;
					prms.Add(param);
				}
				if (pType == BelraBex.Enums.cashFlowTypes.CFL_PAYMENT || pType == BelraBex.Enums.cashFlowTypes.CFL_DEPOSIT)
				{
					param = new BelraBex.Structs.DBParam();
					param.Name = "@DateArrival";
					param.DBType = System.Data.DbType.DateTime;
					param.Value = monthEndDate;
					prms.Add(param);
				}

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, prms)).Rows)
                {
                    decimal amt = SdlDB.SQLGetDecimal(dr[0]);

                    // Zero sums are dropped on the normal pass but kept on the cancelled pass;
                    // mayShow filters them out later.
                    if (isCancelled || amt != 0)
                    {
						int resID = SdlDB.SQLGetId(dr[1]);
						int accID = SdlDB.SQLGetId(dr[2]);
						DateTime arrive = SdlDB.SQLGetDateTime(dr[3]);
						DateTime depart = SdlDB.SQLGetDateTime(dr[4]);
						string guest = SdlDB.SQLGetString(dr[5]);
						string account = SdlDB.SQLGetString(dr[6]);

						// Uses the same Casual Sales and Debtor labels as getIncomeAnalysis.
						if (resID <= 0 && accID <= 0)
						{
							guest = "Casual Sales";
							account = "Casual Sales";
						}
						else if (resID <= 0 && accID > 0)
							guest = "Debtor";

						showTransaction = false;

						// Merging follows the same rule as getIncomeAnalysis: same positive
						// reservation, or same reservation and account ids. Only the first match
						// is updated.
						if (!isCancelled)
						{
							for(int lp = 0; lp < pRows.Count; lp++)
							{
								rptRow = pRows[lp];
								if ((resID > 0 && rptRow.reservationID == resID) ||
									(rptRow.reservationID == resID && rptRow.accountID == accID))
								{
									showTransaction = true;
                                    if (pType == BelraBex.Enums.cashFlowTypes.CFL_COMPAID)
                                    {
                                        rptRow.CommPaid += amt;
                                        pRows[lp] = rptRow;
                                    }
                                    else if (pType == BelraBex.Enums.cashFlowTypes.CFL_COMWOFF)
                                    {
                                        rptRow.CommWriteOff += amt;
                                        pRows[lp] = rptRow;
                                    }
                                    else if (pType == BelraBex.Enums.cashFlowTypes.CFL_DEPOSIT)
                                    {
                                        rptRow.DepRec += amt;
                                        pRows[lp] = rptRow;
                                    }
                                    else if (pType == BelraBex.Enums.cashFlowTypes.CFL_PAYMENT)
                                    {
                                        rptRow.PayRec += amt;
                                        pRows[lp] = rptRow;
                                    }
                                    else if (pType == BelraBex.Enums.cashFlowTypes.CFL_REFUND)
                                    {
                                        // A refund amount is added to the slot whose expTypeID
                                        // matches. The slot is changed in place in the row's list,
                                        // and the row is written back.
                                        if (rptRow.Refunds != null)
                                            for (int lp2 = 0; lp2 < rptRow.Refunds.Count; lp2++)
                                            {
                                                expType = rptRow.Refunds[lp2];
                                                if (expType.expTypeID == expTypeID)
                                                {
                                                    expType.amount += amt;
                                                    rptRow.Refunds[lp2] = expType;
                                                    pRows[lp] = rptRow;
                                                    break;
                                                }
                                            }
                                    }
                                    break;
								}
							}
						}

						// A new row starts with every amount at zero and a Refunds list that has
						// one zero slot for each active ShowAsRefund expense type, in cache order,
						// matching the refund columns of the sheet header.
						if (!showTransaction)
						{
							rptRow.reservationID = resID;
							rptRow.accountID = accID;
							rptRow.arrive = arrive;
							rptRow.depart = depart;
							rptRow.guest = guest;
							rptRow.account = account;
							rptRow.description = expName;

							rptRow.PayRec = 0;
							rptRow.DepRec = 0;
							rptRow.CommWriteOff = 0;
							rptRow.CommPaid = 0;
							rptRow.Refunds = new System.Collections.Generic.List<BelraBex.Structs.expenseType>();
							if (SdlCache.ExpenseTypes != null)
								for (int lp = 0; lp < SdlCache.ExpenseTypes.Count; lp++)
									if (SdlCache.ExpenseTypes[lp].IsActive && SdlCache.ExpenseTypes[lp].ShowAsRefund)
									{
										expType.amount = 0;
										expType.expTypeID = SdlCache.ExpenseTypes[lp].ExpenseTypeID;
										rptRow.Refunds.Add(expType);
									}

							if (pType == BelraBex.Enums.cashFlowTypes.CFL_COMPAID)
							{
								rptRow.CommPaid = amt;
								pRows.Add(rptRow);
							}
							else if (pType == BelraBex.Enums.cashFlowTypes.CFL_COMWOFF)
							{
								rptRow.CommWriteOff = amt;
								pRows.Add(rptRow);
							}
							else if (pType == BelraBex.Enums.cashFlowTypes.CFL_DEPOSIT)
							{
								rptRow.DepRec = amt;
								pRows.Add(rptRow);
							}
							else if (pType == BelraBex.Enums.cashFlowTypes.CFL_PAYMENT)
							{
								rptRow.PayRec = amt;
								pRows.Add(rptRow);
							}
							else if (pType == BelraBex.Enums.cashFlowTypes.CFL_REFUND)
							{
								// A new refund row is added only when a slot with the requested
								// expense type id exists; otherwise nothing is added for that
								// result.
								if (rptRow.Refunds != null)
									for (int lp2 = 0; lp2 < rptRow.Refunds.Count; lp2++)
									{
										expType = rptRow.Refunds[lp2];
										if (expType.expTypeID == expTypeID)
										{
											expType.amount += amt;
											rptRow.Refunds[lp2] = expType;
											pRows.Add(rptRow);
											break;
										}
									}
							}
						}
					}
				}
			}
			catch(Exception err)
			{
				throw new Exception("Could not load the data", err);
			}
		}

		/// <summary>
		/// Builds a condition that ties rows of the given alias to the outer row t by its
		/// reservation and account pair. Each null or non-null combination is written out
		/// separately because SQL equality never matches NULL, so for example a casual sale (both
		/// NULL) only matches other casual sales.
		/// </summary>
		private string getBillAccountSQL(string pTableName)
		{
			return "((t.AccountID IS NULL AND t.ReservationID IS NULL AND " + pTableName + ".ReservationID IS NULL AND " + pTableName + ".AccountID IS NULL) " +
				"OR (t.AccountID IS NULL AND t.ReservationID IS NOT NULL AND " + pTableName + ".ReservationID=t.ReservationID AND " + pTableName + ".AccountID IS NULL) " +
				"OR (t.AccountID IS NOT NULL AND t.ReservationID IS NULL AND " + pTableName + ".ReservationID IS NULL AND " + pTableName + ".AccountID=t.AccountID) " +
				"OR (t.AccountID IS NOT NULL AND t.ReservationID IS NOT NULL AND " + pTableName + ".ReservationID=t.ReservationID AND " + pTableName + ".AccountID=t.AccountID))";
		}

		/// <summary>
		/// Writes one sheet row per reservation and account pair that has transactions on this
		/// month end or reversed on it. A red row follows whenever reversals are present. After the
		/// last row come the monthly totals and the amount carried forward from the opening
		/// balance.
		/// </summary>
		private void getDebtorsMovement(int pMonthEndID, DateTime pMonthEndDate, decimal pOpenBal)
		{
			decimal sales;
			decimal levies;
			decimal expenses;
			decimal payments;
			decimal reversals;
			decimal tax;
			decimal balance;

			decimal reversedSales;
			decimal reversedLevies;
			decimal reversedExpenses;
			decimal reversedPayments;

			decimal tSales = 0;
			decimal tLevies = 0;
			decimal tExpenses = 0;
			decimal tPayments = 0;
			decimal tReversals = 0;
			decimal tTax = 0;
			decimal tBalance = 0;
            		
			SdlPastelExport pastelExp = SdlDB.DBServer.LoadPastelExport(pMonthEndID, pMonthEndDate, false);

			// Fields are: 0 reservation, 1 account, 2 guest surname, 3 account name, 4 group, 5–6
			// arrival and departure, 7 reservation product, 8–12 charges, levies, expenses,
			// payments and negated reversals, 13 summed tax, 14 summed amount, 15–18 reversed
			// amounts per category. Replace points each shared fragment at its alias; for
			// reversals only the "SdTransactions." prefix is replaced.
			string Sql = " SELECT t.ReservationID,t.AccountID," +
				"(SELECT TOP 1 g.Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " g (NOLOCK) WHERE g.Contactid=(SELECT TOP 1 Contactid FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID))," +
				"(SELECT TOP 1 a.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " a (NOLOCK) WHERE a.AccountID=t.AccountID)," +
				"(SELECT TOP 1 Groupname FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
				"(SELECT TOP 1 DateArrival FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
				"(SELECT TOP 1 DateDepart FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
				"(SELECT TOP 1 ProductID FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
				"(SELECT TOP 1 SUM(tc.Amount) FROM SdTransactions tc (NOLOCK) " + SdlDB.DBServer.GetChargesSQL(pastelExp).Replace("SdTransactions", "tc") + " AND " + getBillAccountSQL("tc") + ")," +			
				"(SELECT TOP 1 SUM(l.Amount) FROM SdTransactions l (NOLOCK) " + SdlDB.DBServer.GetLeviesSQL(pastelExp).Replace("SdTransactions", "l") + " AND " + getBillAccountSQL("l") + ")," +
				"(SELECT TOP 1 SUM(e.Amount) FROM SdTransactions e (NOLOCK) " + SdlDB.DBServer.GetExpensesSQL(pastelExp).Replace("SdTransactions", "e") + " AND " + getBillAccountSQL("e") + ")," +
				"(SELECT TOP 1 SUM(p.Amount) FROM SdTransactions p (NOLOCK) " + SdlDB.DBServer.GetPaymentsSQL(pastelExp).Replace("SdTransactions", "p") + " AND " + getBillAccountSQL("p") + ")," +
				"(SELECT TOP 1 (SUM(r.Amount) * -1) FROM SdTransactions r (NOLOCK) " + SdlDB.DBServer.GetReversalsSQL(pastelExp).Replace("SdTransactions.", "r.") + " AND " + getBillAccountSQL("r") + ")," +
				"SUM(t.Tax1),SUM(t.Amount)," +

				/* Reversed transactions */
			 "(SELECT TOP 1 SUM(tcr.Amount * -1) FROM SdTransactions tcr(NOLOCK) " +
					"WHERE tcr.ProductID IS NOT NULL AND ExcludeMonthEnds = " + SdlDB.SQLBoolean(false) + "AND tcr.Reversed_MonthEndID >= " + pMonthEndID.ToString() + " AND tcr.MonthEndID <= " + pMonthEndID.ToString() + " AND" +
					"((t.AccountID IS NULL AND t.ReservationID IS NULL AND tcr.ReservationID IS NULL AND tcr.AccountID IS NULL) " +
					"OR(t.AccountID IS NULL AND t.ReservationID IS NOT NULL AND tcr.ReservationID = t.ReservationID AND tcr.AccountID IS NULL) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NULL AND tcr.ReservationID IS NULL AND tcr.AccountID = t.AccountID) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NOT NULL AND tcr.ReservationID = t.ReservationID AND tcr.AccountID = t.AccountID))) as ReversedCharges," +

			 "(SELECT TOP 1 SUM(lr.Amount * -1) FROM SdTransactions lr(NOLOCK) " +
					" WHERE lr.LevyID IS NOT NULL AND ExcludeMonthEnds = " + SdlDB.SQLBoolean(false) + " AND lr.Reversed_MonthEndID >= " + pMonthEndID.ToString() + " AND lr.MonthEndID <= " + pMonthEndID.ToString() + " AND" +
					"((t.AccountID IS NULL AND t.ReservationID IS NULL AND lr.ReservationID IS NULL AND lr.AccountID IS NULL) " +
					"OR(t.AccountID IS NULL AND t.ReservationID IS NOT NULL AND lr.ReservationID = t.ReservationID AND lr.AccountID IS NULL) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NULL AND lr.ReservationID IS NULL AND lr.AccountID = t.AccountID) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NOT NULL AND lr.ReservationID = t.ReservationID AND lr.AccountID = t.AccountID))) as ReversedLevies," +

				"(SELECT TOP 1 SUM(er.Amount * -1) FROM SdTransactions er(NOLOCK) " +
					" WHERE er.ExpenseTypeID IS NOT NULL AND ExcludeMonthEnds = " + SdlDB.SQLBoolean(false) + " AND er.Reversed_MonthEndID >= " + pMonthEndID.ToString() + " AND er.MonthEndID <= " + pMonthEndID.ToString() + " AND" +
					"((t.AccountID IS NULL AND t.ReservationID IS NULL AND er.ReservationID IS NULL AND er.AccountID IS NULL) " +
					"OR(t.AccountID IS NULL AND t.ReservationID IS NOT NULL AND er.ReservationID = t.ReservationID AND er.AccountID IS NULL) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NULL AND er.ReservationID IS NULL AND er.AccountID = t.AccountID) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NOT NULL AND er.ReservationID = t.ReservationID AND er.AccountID = t.AccountID))) as ReversedExpenses," +

				"(SELECT TOP 1 SUM(pr.Amount * -1) FROM SdTransactions pr(NOLOCK) " +
					" WHERE pr.PaymentTypeID IS NOT NULL AND ExcludeMonthEnds = " + SdlDB.SQLBoolean(false) + " AND pr.Reversed_MonthEndID >= " + pMonthEndID.ToString() + " AND pr.MonthEndID <= " + pMonthEndID.ToString() + " AND" +
					"((t.AccountID IS NULL AND t.ReservationID IS NULL AND pr.ReservationID IS NULL AND pr.AccountID IS NULL) " +
					"OR(t.AccountID IS NULL AND t.ReservationID IS NOT NULL AND pr.ReservationID = t.ReservationID AND pr.AccountID IS NULL) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NULL AND pr.ReservationID IS NULL AND pr.AccountID = t.AccountID) " +
					"OR(t.AccountID IS NOT NULL AND t.ReservationID IS NOT NULL AND pr.ReservationID = t.ReservationID AND pr.AccountID = t.AccountID))) as ReversedPayments" +
				" FROM SdTransactions t (NOLOCK) WHERE " +
				" (t.MonthEndID=" + pMonthEndID.ToString() + " OR t.Reversed_MonthEndID=" + pMonthEndID.ToString() + ")" +
				" GROUP BY t.ReservationID, t.AccountID" +
				" ORDER BY t.ReservationID, t.AccountID";

			try
			{
				// @DateChanged is bound to the month-end date for the fragments built from the
				// export settings.
				BelraBex.Structs.DBParam param;
				System.Collections.Generic.List<BelraBex.Structs.DBParam> prms = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
				param = new BelraBex.Structs.DBParam();
				param.Name = "@DateChanged";
				param.DBType = System.Data.DbType.DateTime;
				param.Value = pMonthEndDate;
				prms.Add(param);

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql, prms)).Rows)
                {
					int resID = SdlDB.SQLGetId(dr[0]);
					int accID = SdlDB.SQLGetId(dr[1]);
					string guest = SdlDB.SQLGetString(dr[2]);
					string account = SdlDB.SQLGetString(dr[3]);
					string groupName = SdlDB.SQLGetString(dr[4]);
					DateTime arrive = SdlDB.SQLGetDateTime(dr[5]);
					DateTime depart = SdlDB.SQLGetDateTime(dr[6]);
					int prodID = SdlDB.SQLGetId(dr[7]);

					sales = SdlDB.SQLGetDecimal(dr[8]);
					levies = SdlDB.SQLGetDecimal(dr[9]);
					expenses = SdlDB.SQLGetDecimal(dr[10]);
					payments = SdlDB.SQLGetDecimal(dr[11]);
					reversals = SdlDB.SQLGetDecimal(dr[12]);
					tax = SdlDB.SQLGetDecimal(dr[13]);
					balance = SdlDB.SQLGetDecimal(dr[14]);

					reversedSales = SdlDB.SQLGetDecimal(dr[15]);
					reversedLevies = SdlDB.SQLGetDecimal(dr[16]);
					reversedExpenses = SdlDB.SQLGetDecimal(dr[17]);
					reversedPayments = SdlDB.SQLGetDecimal(dr[18]);

					// With no reservation and no account, the guest column reads Casual Sales and
					// the account stays as returned by the query.
					if (resID <= 0 && accID <= 0)
						guest = "Casual Sales";

					mRow++;
					if (resID > 0)
						mExcelView.setCellValue(mRow, 1, resID.ToString());
					mExcelView.setCellValue(mRow, 2, guest);
					mExcelView.setCellValue(mRow, 3, account);
					mExcelView.setCellValue(mRow, 4, groupName);

					if (arrive != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
						mExcelView.setCellValue(mRow, 5, arrive.ToString("dd/MM/yyyy"));
					if (depart != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
						mExcelView.setCellValue(mRow, 6, depart.ToString("dd/MM/yyyy"));

					// The Code and Description columns show the name and description of the
					// reservation's product, looked up in the cache.
					mExcelView.setCellValue(mRow, 7, SdlCache.GetProductName(prodID));
					mExcelView.setCellValue(mRow, 8, SdlCache.GetProductDescription(prodID));
					mExcelView.setCellValue(mRow, 9, sales);
					mExcelView.setCellValue(mRow, 10, levies);
					mExcelView.setCellValue(mRow, 11, expenses);
					mExcelView.setCellValue(mRow, 12, payments);

					// When a pair has reversals, its main row shows zero tax and a balance that
					// includes the reversals, and the tax moves to the red row with its sign
					// flipped. With tax 15, balance 100 and reversals -40, the main row shows tax
					// 0 and balance 60, and the red row shows tax -15 and balance -40.
					if (reversals == 0)
						mExcelView.setCellValue(mRow, 13, tax);
					else
						mExcelView.setCellValue(mRow, 13, 0);

					mExcelView.setCellValue(mRow, 14, balance + reversals);

					// The red row repeats the folio details and shows the reversed amount of each
					// category.
					if (reversals != 0)
					{
						mRow++;
						mExcelView.setRowFontColor(mRow, Color.Red);
						if (resID > 0)
							mExcelView.setCellValue(mRow, 1, resID.ToString());
						mExcelView.setCellValue(mRow, 2, guest);
						mExcelView.setCellValue(mRow, 3, account);
						mExcelView.setCellValue(mRow, 4, groupName);

						if (arrive != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
							mExcelView.setCellValue(mRow, 5, arrive.ToString("dd/MM/yyyy"));
						if (depart != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
							mExcelView.setCellValue(mRow, 6, depart.ToString("dd/MM/yyyy"));

						mExcelView.setCellValue(mRow, 7, SdlCache.GetProductName(prodID));
						mExcelView.setCellValue(mRow, 8, SdlCache.GetProductDescription(prodID));
						mExcelView.setCellValue(mRow, 9, reversedSales);
						mExcelView.setCellValue(mRow, 10, reversedLevies);
						mExcelView.setCellValue(mRow, 11, reversedExpenses);
						mExcelView.setCellValue(mRow, 12, reversedPayments);
						mExcelView.setCellValue(mRow, 13, tax * -1);
						mExcelView.setCellValue(mRow, 14, reversals);

						tSales += reversedSales;
						tLevies += reversedLevies;
						tExpenses += reversedExpenses;
						tPayments += reversedPayments;
						tReversals += reversals;
						tTax += tax * -1;
						tBalance += reversals;
					}
					// The category totals add the main row amounts as well as the red-row amounts
					// counted just above.
					tSales += sales;
					tLevies += levies;
					tExpenses += expenses;
					tPayments += payments;
					tTax += (reversals == 0) ? tax : 0;
					tBalance += balance + reversals;
				}

				mRow++;
				mRow++;

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, 1, "Totals for the month");
				mExcelView.setCellValue(mRow, 9, tSales);
				mExcelView.setCellValue(mRow, 10, tLevies);
				mExcelView.setCellValue(mRow, 11, tExpenses);
				mExcelView.setCellValue(mRow, 12, tPayments);
				mExcelView.setCellValue(mRow, 13, tTax);
				mExcelView.setCellValue(mRow++, 14, tBalance);

				// The carried-forward figure is the opening balance plus the four category totals,
				// not tBalance, so an opening balance of 1000 with category totals adding up to
				// 170 gives 1170.
				decimal debtTotCF = tSales + tLevies + tExpenses + tPayments;

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, 1, "Debtors total carried forward");
				mExcelView.setCellValue(mRow, 14, pOpenBal + debtTotCF);					

				mExcelView.setPageOrientation(true);
			}
			catch(Exception err)
			{
				throw new Exception("Could not load the data", err);
			}
		}

		/// <summary>
		/// Lists balances for an inclusive range of month-end ids in three groups: casual sales (no
		/// account and no reservation), reservations with no account, and accounts. Each row's
		/// balance is the sum of its five category amounts. The grand total goes on the Total row,
		/// and then the closing balance and debtors position go into rows 6 and 7, which
		/// generateReport left empty.
		/// </summary>
		private void getMonthEndBalance(int pFromMonthEndID, int pToMonthEndID, decimal pOpenBal)
		{
			decimal sales;
			decimal levies;
			decimal expenses;
			decimal payments;
			decimal reversals;
			decimal balance;
            decimal totalBal = 0;

			try
			{
				///////////////////////////////////////////////////////////////////////////////////////////
				//	Casual Sales
				///////////////////////////////////////////////////////////////////////////////////////////
				string Sql = " SELECT " +
					"(SELECT TOP 1 SUM(tc.Amount) FROM SdTransactions tc (NOLOCK) " + SdlDB.DBServer.GetChargesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "tc") + " AND tc.AccountID IS NULL AND tc.ReservationID IS NULL)," +			
					"(SELECT TOP 1 SUM(l.Amount) FROM SdTransactions l (NOLOCK) " + SdlDB.DBServer.GetLeviesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "l") + " AND l.AccountID IS NULL AND l.ReservationID IS NULL)," +
					"(SELECT TOP 1 SUM(e.Amount) FROM SdTransactions e (NOLOCK) " + SdlDB.DBServer.GetExpensesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "e") + " AND e.AccountID IS NULL AND e.ReservationID IS NULL)," +
					"(SELECT TOP 1 SUM(p.Amount) FROM SdTransactions p (NOLOCK) " + SdlDB.DBServer.GetPaymentsSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "p") + " AND p.AccountID IS NULL AND p.ReservationID IS NULL)," +
					"(SELECT TOP 1 (SUM(r.Amount) * -1) FROM SdTransactions r (NOLOCK) " + SdlDB.DBServer.GetReversalsSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions.", "r.") + " AND r.AccountID IS NULL AND r.ReservationID IS NULL)," +
					"SUM(t.Amount) FROM SdTransactions t (NOLOCK) WHERE " +
					" t.AccountID IS NULL AND t.ReservationID IS NULL AND t.MonthEndID>=" + pFromMonthEndID.ToString() + " AND t.MonthEndID<=" + pToMonthEndID.ToString() + " GROUP BY t.AccountID,t.ReservationID";

				string accName;

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Sql)).Rows)
                {
					sales = SdlDB.SQLGetDecimal(dr[0]);
					levies = SdlDB.SQLGetDecimal(dr[1]);
					expenses = SdlDB.SQLGetDecimal(dr[2]);
					payments = SdlDB.SQLGetDecimal(dr[3]);
					reversals = SdlDB.SQLGetDecimal(dr[4]);
					balance = SdlDB.SQLGetDecimal(dr[5]);

					mRow++;
					// Rows 1 and 3 of the casual line are fixed labels, because no folio or guest
					// exists.
					mExcelView.setCellValue(mRow, 1, "<Guest>");
					mExcelView.setCellValue(mRow, 3, "Casual Sales");
					mExcelView.setCellValue(mRow, 7, sales);
					mExcelView.setCellValue(mRow, 8, levies);
					mExcelView.setCellValue(mRow, 9, expenses);
					mExcelView.setCellValue(mRow, 10, payments);
					mExcelView.setCellValue(mRow, 11, reversals);
					mExcelView.setCellValue(mRow, 12, sales + levies + expenses + payments + reversals);
					totalBal += sales + levies + expenses + payments + reversals;
				}

				///////////////////////////////////////////////////////////////////////////////////////////
				//	Reservations
				///////////////////////////////////////////////////////////////////////////////////////////
				Sql = " SELECT t.ReservationID," +
					"(SELECT TOP 1 (g.Firstname + ' ' + g.Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " g (NOLOCK) WHERE g.Contactid=(SELECT TOP 1 Contactid FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID))," +
					"(SELECT TOP 1 Groupname FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 DateArrival FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 DateDepart FROM SdReservations r (NOLOCK) WHERE r.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 SUM(tc.Amount) FROM SdTransactions tc (NOLOCK) " + SdlDB.DBServer.GetChargesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "tc") + " AND tc.AccountID IS NULL AND tc.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 SUM(l.Amount) FROM SdTransactions l (NOLOCK) " + SdlDB.DBServer.GetLeviesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "l") + " AND l.AccountID IS NULL AND l.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 SUM(e.Amount) FROM SdTransactions e (NOLOCK) " + SdlDB.DBServer.GetExpensesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "e") + " AND e.AccountID IS NULL AND e.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 SUM(p.Amount) FROM SdTransactions p (NOLOCK) " + SdlDB.DBServer.GetPaymentsSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "p") + " AND p.AccountID IS NULL AND p.ReservationID=t.ReservationID)," +
					"(SELECT TOP 1 (SUM(r.Amount) * -1) FROM SdTransactions r (NOLOCK) " + SdlDB.DBServer.GetReversalsSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions.", "r.") + " AND r.AccountID IS NULL AND r.ReservationID=t.ReservationID)," +
					"SUM(t.Amount) FROM SdTransactions t (NOLOCK) WHERE " +
					" t.AccountID IS NULL AND t.ReservationID IS NOT NULL AND t.MonthEndID>=" + pFromMonthEndID.ToString() + " AND t.MonthEndID<=" + pToMonthEndID.ToString() + " GROUP BY t.ReservationID ORDER BY t.ReservationID";

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Sql)).Rows)
                {
					int resID = SdlDB.SQLGetId(dr[0]);
					string guest = SdlDB.SQLGetString(dr[1]);
					string groupName = SdlDB.SQLGetString(dr[2]);
					DateTime arrive = SdlDB.SQLGetDateTime(dr[3]);
					DateTime depart = SdlDB.SQLGetDateTime(dr[4]);
					sales = SdlDB.SQLGetDecimal(dr[5]);
					levies = SdlDB.SQLGetDecimal(dr[6]);
					expenses = SdlDB.SQLGetDecimal(dr[7]);
					payments = SdlDB.SQLGetDecimal(dr[8]);
					reversals = SdlDB.SQLGetDecimal(dr[9]);
					balance = SdlDB.SQLGetDecimal(dr[10]);

					mRow++;
					mExcelView.setCellValue(mRow, 1, "<Guest>");
					mExcelView.setCellValue(mRow, 2, resID.ToString());
					mExcelView.setCellValue(mRow, 3, guest);
					// Here the dates are written with the default ToString format instead of the
					// dd/MM/yyyy strings used elsewhere, so their text follows the machine's
					// culture.
					mExcelView.setCellValue(mRow, 4, arrive.ToString());
					mExcelView.setCellValue(mRow, 5, depart.ToString());
					mExcelView.setCellValue(mRow, 6, groupName);
					mExcelView.setCellValue(mRow, 7, sales);
					mExcelView.setCellValue(mRow, 8, levies);
					mExcelView.setCellValue(mRow, 9, expenses);
					mExcelView.setCellValue(mRow, 10, payments);
					mExcelView.setCellValue(mRow, 11, reversals);
					mExcelView.setCellValue(mRow, 12, sales + levies + expenses + payments + reversals);
					totalBal += sales + levies + expenses + payments + reversals;
				}

				///////////////////////////////////////////////////////////////////////////////////////////
				//	Companies
				///////////////////////////////////////////////////////////////////////////////////////////

				Sql = " SELECT t.AccountID," +
					"(SELECT TOP 1 a.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " a (NOLOCK) WHERE a.AccountID=t.AccountID)," +
					"(SELECT TOP 1 SUM(tc.Amount) FROM SdTransactions tc (NOLOCK) " + SdlDB.DBServer.GetChargesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "tc") + " AND tc.AccountID=t.AccountID)," +
					"(SELECT TOP 1 SUM(l.Amount) FROM SdTransactions l (NOLOCK) " + SdlDB.DBServer.GetLeviesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "l") + " AND l.AccountID=t.AccountID)," +
					"(SELECT TOP 1 SUM(e.Amount) FROM SdTransactions e (NOLOCK) " + SdlDB.DBServer.GetExpensesSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "e") + " AND e.AccountID=t.AccountID)," +
					"(SELECT TOP 1 SUM(p.Amount) FROM SdTransactions p (NOLOCK) " + SdlDB.DBServer.GetPaymentsSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions", "p") + " AND p.AccountID=t.AccountID)," +
					"(SELECT TOP 1 (SUM(r.Amount) * -1) FROM SdTransactions r (NOLOCK) " + SdlDB.DBServer.GetReversalsSQL1(pFromMonthEndID, pToMonthEndID).Replace("SdTransactions.", "r.") + " AND r.AccountID=t.AccountID)," +
					"SUM(t.Amount) FROM SdTransactions t (NOLOCK) WHERE " +
					" t.AccountID IS NOT NULL AND t.MonthEndID>=" + pFromMonthEndID.ToString() + " AND t.MonthEndID<=" + pToMonthEndID.ToString() + " GROUP BY t.AccountID ORDER BY t.AccountID";

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Sql)).Rows)
                {
					int rccID = SdlDB.SQLGetId(dr[0]);
					accName = SdlDB.SQLGetString(dr[1]);
					sales = SdlDB.SQLGetDecimal(dr[2]);
					levies = SdlDB.SQLGetDecimal(dr[3]);
					expenses = SdlDB.SQLGetDecimal(dr[4]);
					payments = SdlDB.SQLGetDecimal(dr[5]);
					reversals = SdlDB.SQLGetDecimal(dr[6]);
					balance = SdlDB.SQLGetDecimal(dr[7]);

					mRow++;
					mExcelView.setCellValue(mRow, 1, accName);
					mExcelView.setCellValue(mRow, 7, sales);
					mExcelView.setCellValue(mRow, 8, levies);
					mExcelView.setCellValue(mRow, 9, expenses);
					mExcelView.setCellValue(mRow, 10, payments);
					mExcelView.setCellValue(mRow, 11, reversals);
					mExcelView.setCellValue(mRow, 12, sales + levies + expenses + payments + reversals);
					totalBal += sales + levies + expenses + payments + reversals;
				}

				// The Total row follows the last data row. It shows the sum of the balance column
				// across all three groups.
				mRow++;
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, 11, "Total");
				mExcelView.setCellValue(mRow, 12, totalBal);

                // The closing balance is the opening balance plus that total, so the debtors
                // position equals the total itself: an opening balance of 5000 with a total of 750
                // gives a closing balance of 5750 and a position of 750.
                decimal closeBal = pOpenBal + totalBal;

				// Rows 6 and 7 are the fixed blank rows that generateReport left below the opening
				// balance.
				mExcelView.setRowFontBold(6);
				mExcelView.setCellValue(6, 1, "Closing Balance     " + closeBal.ToString("0.00"));
				mExcelView.setRowFontBold(7);
				mExcelView.setCellValue(7, 1, "Debtors Position     " + (closeBal - pOpenBal).ToString("0.00"));

				mExcelView.setPageOrientation(true);
			}
			catch(Exception err)
			{
				throw new Exception("Could not load the data", err);
			}
		}

		/// <summary>
		/// A double-click runs the report for the clicked item, the same as the Generate button.
		/// </summary>
		private void MonthEndsListView_DoubleClick(object sender, System.EventArgs e)
		{
			generateReport();
		}


        /// <summary>
        /// Shared CloseUp handler for both pickers. It first caps the To date at mLastMonthEnd,
        /// then pulls the From date down to the To date if it is later, so From never ends up after
        /// To. With the last month end in one month and To picked two months later, To goes back to
        /// that month end.
        /// </summary>
        private void dateTimePickerToDate_CloseUp(object sender, EventArgs e)
        {
            if (dateTimePickerToDate.Value.Date > mLastMonthEnd)
                dateTimePickerToDate.Value = mLastMonthEnd;

            if (dateTimePickerFromDate.Value.Date > dateTimePickerToDate.Value.Date)
                dateTimePickerFromDate.Value = dateTimePickerToDate.Value;
        }

        /// <summary>
        /// Only the month-end balance report changes the layout here: the list is hidden, the
        /// pickers are shown, Generate starts enabled and is moved into the smaller form.
        /// </summary>
        private void SuhMonthEnds_Load(object sender, EventArgs e)
        {
            if (mRepType == BelraBex.Enums.ReportName.REP_MONTH_END_BAL)
            {
                this.Height = 200;
                this.Width = 300;
                MonthEndsListView.Visible = false;
                labelFromDate.Visible = labelToDate.Visible = dateTimePickerFromDate.Visible = dateTimePickerToDate.Visible = true;
                GenerateButton.Enabled = true;
                GenerateButton.Location = new System.Drawing.Point(115, 135);

                // The last processed month-end date sets the picker limit. A value equal to
                // SqlDateTime.MinValue is taken to mean no month end exists, so the user is told
                // and the form closes without reporting.
                mLastMonthEnd = SuhMonthEndAnalysis.GetLastMonthEndDate();
                if (mLastMonthEnd == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    MessageBox.Show(this, "No month ends has been processed before.\nFirst process month ends and try again.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                    return;
                }
                // Both pickers start on the last processed month end, so Generate at once covers
                // that single month.
                dateTimePickerFromDate.Value = mLastMonthEnd;
                dateTimePickerToDate.Value = mLastMonthEnd;
                this.StartPosition = FormStartPosition.CenterScreen;
                this.StartPosition = FormStartPosition.CenterParent;
            }
        }
	}
}
