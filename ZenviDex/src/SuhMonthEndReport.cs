/*
 * Builds a month-end workbook from transaction data for the month chosen in the picker. The
 * summary sheet has two column pairs: income and deposits on the left, sales and deposits on the
 * right. Optional detail sheets are added according to the check boxes. doMonthEnd works out the
 * month's bounds, resets the shared row cursors and totals, then calls the deposit, income and
 * sales helpers in a fixed order. Each helper runs a parameterised query through SdlDB and writes
 * cells at the row held in mRow or mLastRow, and summary figures pass back through fields, so the
 * helpers only give a correct layout when called in that sequence. Any failure is logged and then
 * reported in a message box.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	/// <summary>
	/// Form built on the shared FormTemplate; Enter runs Generate through AcceptButton, and Close
	/// carries DialogResult.Cancel.
	/// </summary>
	public class SuhMonthEndReport : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Column the header block writes into; only printHeaderInfo reads it, and doMonthEnd
		/// resets it to 1.
		/// </summary>
		private int mCol = 1;
		/// <summary>
		/// Shared write cursor. Summary helpers write at whatever row the caller left here, while
		/// each detail sheet resets it to 5 and advances it once per record.
		/// </summary>
		private int mRow = 1;
		/// <summary>
		/// Lowest summary row reached by the income and sales lists, kept as the larger of the two
		/// so that the totals row sits below both columns.
		/// </summary>
		private int mLastRow = 1;
		private decimal mIhdeb = 0;	
		/// <summary>
		/// Deposits-applied total. depap sets it, and in summary mode makes it positive before
		/// doMonthEnd adds it into Total Income.
		/// </summary>
		private decimal mDepap = 0;	
		/// <summary>
		/// Running sum of the absolute payment and expense group totals written by income.
		/// </summary>
		private decimal mIncome = 0;
		/// <summary>
		/// Running sum of every amount sales shows: accommodation, conferencing, other products and
		/// levies, each with its sign kept.
		/// </summary>
		private decimal mSales = 0;
		/// <summary>
		/// Midnight on the 1st of the chosen month, set by doMonthEnd.
		/// </summary>
		private DateTime mStart;
		/// <summary>
		/// 23:59:59 on the last day of the chosen month, set by doMonthEnd.
		/// </summary>
		private DateTime mEnd;
		/// <summary>
		/// Workbook every helper writes into. It is created afresh on each run, and the detail
		/// helpers call addSheet before writing their own rows.
		/// </summary>
		private DorraVan.ClosedXML mExcelView;
		
		private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.DateTimePicker MonthDateTimePicker;
		private System.Windows.Forms.Label MonthLabel;
		private System.Windows.Forms.CheckBox DepBFCheckBox;
		private System.Windows.Forms.CheckBox DepRCCheckBox;
		private System.Windows.Forms.CheckBox DepAPCheckBox;
		private System.Windows.Forms.CheckBox DepCFCheckBox;
		private System.Windows.Forms.CheckBox AccCheckBox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		public SuhMonthEndReport()
		{

			InitializeComponent();
		}

		/// <summary>
		/// Releases the designer components only when disposing managed resources, then lets the
		/// base form finish.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Sizes, texts and the picker's custom display format come from the form's resources; only
		/// the click handler and the dialog roles are wired up in code here.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhMonthEndReport));
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.DepBFCheckBox = new System.Windows.Forms.CheckBox();
            this.DepRCCheckBox = new System.Windows.Forms.CheckBox();
            this.DepAPCheckBox = new System.Windows.Forms.CheckBox();
            this.DepCFCheckBox = new System.Windows.Forms.CheckBox();
            this.AccCheckBox = new System.Windows.Forms.CheckBox();
            this.MonthDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.MonthLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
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
            // DepBFCheckBox
            // 
            resources.ApplyResources(this.DepBFCheckBox, "DepBFCheckBox");
            this.DepBFCheckBox.Name = "DepBFCheckBox";
            // 
            // DepRCCheckBox
            // 
            resources.ApplyResources(this.DepRCCheckBox, "DepRCCheckBox");
            this.DepRCCheckBox.Name = "DepRCCheckBox";
            // 
            // DepAPCheckBox
            // 
            resources.ApplyResources(this.DepAPCheckBox, "DepAPCheckBox");
            this.DepAPCheckBox.Name = "DepAPCheckBox";
            // 
            // DepCFCheckBox
            // 
            resources.ApplyResources(this.DepCFCheckBox, "DepCFCheckBox");
            this.DepCFCheckBox.Name = "DepCFCheckBox";
            // 
            // AccCheckBox
            // 
            resources.ApplyResources(this.AccCheckBox, "AccCheckBox");
            this.AccCheckBox.Name = "AccCheckBox";
            // 
            // MonthDateTimePicker
            // 
            resources.ApplyResources(this.MonthDateTimePicker, "MonthDateTimePicker");
            this.MonthDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.MonthDateTimePicker.Name = "MonthDateTimePicker";
            // 
            // MonthLabel
            // 
            resources.ApplyResources(this.MonthLabel, "MonthLabel");
            this.MonthLabel.Name = "MonthLabel";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SolberexMonthEndReport
            // 
            this.AcceptButton = this.GenerateButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.MonthLabel);
            this.Controls.Add(this.MonthDateTimePicker);
            this.Controls.Add(this.AccCheckBox);
            this.Controls.Add(this.DepCFCheckBox);
            this.Controls.Add(this.DepAPCheckBox);
            this.Controls.Add(this.DepRCCheckBox);
            this.Controls.Add(this.DepBFCheckBox);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SolberexMonthEndReport";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Does nothing unless SdlDB.Active is true. doMonthEnd has already logged and wrapped any
		/// error, so the box shows the wrapper's message.
		/// </summary>
		private void GenerateButton_Click(object sender, EventArgs e)
		{
			if(SdlDB.Active) {
				try {
					doMonthEnd();
				}
				catch (Exception ex) {
					MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Writes the title block in rows 1 to 3, then five description lines from mRow. doMonthEnd
		/// sets mRow to 4 first, so the lines fill rows 4 to 8 and the final increment leaves mRow
		/// at 10, the row depbf(false) writes on.
		/// </summary>
		private void printHeaderInfo()
		{
			mExcelView.setRowFontBold(1);
			mExcelView.setRowFontSize(1,10);
			mExcelView.setCellValue(1,mCol,SdlCache.ActiveVenueName);

			mExcelView.setRowFontBold(2);
			mExcelView.setRowFontSize(2,8);
			mExcelView.setCellValue(2,mCol,"Monthly Analysis");

			mExcelView.setRowFontSize(3,8);
			mExcelView.setRowFontBold(3);
			mExcelView.setCellValue(3,mCol,"Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

			mExcelView.setCellValue(mRow++,mCol,"This report gives an overview of total income & total sales for the month specified by the user and includes deposits applied, deposits received and deposits held c/f or b/f.");
			mExcelView.setCellValue(mRow++,mCol,"Totals of all payment types, charges types and expenses types that were applied during that month reflect on this report.");
			mExcelView.setCellValue(mRow++,mCol,"All charges reflect at the transactions effective date and all receipts reflect the transactions capture date.");
			mExcelView.setCellValue(mRow++,mCol,"Total amounts received from just accommodation or just conferences can also be viewed on the report.");
			mExcelView.setCellValue(mRow++,mCol,"User is given the option of which transactions to display on the report.");
			mRow++;
		}

		private void doMonthEnd()
		{
			// Kept so the finally block can put the cursor back even when the report fails.
			Cursor currentCursor = Cursor;
			try {
				Cursor = Cursors.WaitCursor;
				// Neither button can be clicked while the report runs; the finally block enables
				// them again.
				GenerateButton.Enabled = false;
				CloseButton.Enabled = false;

				// The day and time shown in the picker are ignored; only its year and month are
				// used.
				mStart = new DateTime(MonthDateTimePicker.Value.Year,MonthDateTimePicker.Value.Month,1).Date;
				// Example for February: the 1st at 00:00:00 plus a day less a second is the 1st at
				// 23:59:59. Plus a month that is 1 March 23:59:59, and less a day it is the last
				// day of February at 23:59:59. Adding the month while still on the 1st means
				// AddMonths never clamps, so months of 28 to 31 days all work.
				mEnd = mStart.Date.AddDays(1).AddSeconds(-1).AddMonths(1).AddDays(-1);

				mExcelView = new DorraVan.ClosedXML("Monthly Analysis");

                // The fields outlive a single click, so every run starts from clean cursors and
                // totals.
                mCol = 1;
				mRow = 4;
				mLastRow = 1;
				mIhdeb = 0;
				mDepap = 0;
				mIncome = 0;
				mSales = 0;

				for(int i=1;i <= 10;i++) {
					mExcelView.setColFontSize(i,8);
				}
				// Left pair: labels in column 1, amounts in 3. Right pair: labels in 5, amounts in
				// 7. Columns 2, 4 and 6 are narrow gaps, and only 3 and 7 get the currency format.
				mExcelView.setColWidth(1,20);
				mExcelView.setColWidth(2,3);
				mExcelView.setColWidth(3,20);
				mExcelView.setColWidth(4,5);
				mExcelView.setColWidth(5,20);
				mExcelView.setColWidth(6,3);
				mExcelView.setColWidth(7,20);
				mExcelView.setColFormat(3,mExcelView.getCurrencyFormat());
				mExcelView.setColFormat(7,mExcelView.getCurrencyFormat());

				printHeaderInfo();

				// Row 10, left pair. This total is shown but is not added to either grand total.
				depbf(false);
				// Row 14 is shared: depap writes the left pair and deprc the right pair, because
				// neither moves mRow in summary mode.
				mRow = 14;
				depap(false);
				deprc(false);
				// Income and sales both list from row 16, side by side. Each helper raises
				// mLastRow to one blank row past its own list if that row is further down.
				mRow = 16;
				income();
				// Reset because income moved mRow down. sales also writes fixed rows 10 and 11 for
				// accommodation and conferencing.
				mRow = 16;
				sales();

				// Example: income on rows 16 to 17 leaves mLastRow at 19, and sales on rows 16 to
				// 18 raises it to 20, so the totals go on row 21.
				mLastRow++;
				mExcelView.setRowFontBold(mLastRow);
				// mDepap was made positive by depap(false). Deposits received and deposits held
				// b/f are shown but are not part of Total Income.
				mIncome = mIncome + mIhdeb + mDepap;
				mExcelView.setCellValue(mLastRow,1,"Total Income");
				mExcelView.setCellValue(mLastRow,3,mIncome);
				mExcelView.setCellValue(mLastRow,5,"Total Sales");
				mExcelView.setCellValue(mLastRow,7,mSales);

				// One blank row, then deposits held c/f on the right pair. depcf writes it at
				// mLastRow rather than at mRow.
				mLastRow++;
				mLastRow++;

				depcf(false);

				mLastRow++;
				mLastRow++;
				mExcelView.setCellValue(mLastRow++,1,"Charges reflected at effective date");
				mExcelView.setCellValue(mLastRow++,1,"Receipts reflected at capture date");

				// Detail sheets come only after the summary is complete. Each resets mRow to 5,
				// and depap(true) recomputes mDepap without making it positive, so running them
				// earlier would move summary rows or change Total Income.
				if(DepBFCheckBox.Checked) {
					depbf(true);
				}
				if(DepRCCheckBox.Checked) {
					deprc(true);
				}
				if(DepAPCheckBox.Checked) {
					depap(true);
				}
				if(DepCFCheckBox.Checked) {
					depcf(true);
				}
				if(AccCheckBox.Checked) {
					accom();
				}

				mExcelView.showExcel();
			}
			catch (Exception ex) {
				// Logs the original exception, then wraps it so that GenerateButton_Click shows
				// one generic message.
				SdlDB.WriteLog(ex, SdlDB.LogType.SuRep);
				throw new Exception("Could not run Month End", ex);
			}
			finally {
				GenerateButton.Enabled = true;
				CloseButton.Enabled = true;
				Cursor = currentCursor;
			}
		}

		/// <summary>
		/// Deposits held brought forward are non-cancelled deposit transactions created before the
		/// month began, for reservations arriving on or after its first day. With detailed set, it
		/// writes a new sheet listing each one from row 6, with a bold total under the list.
		/// Otherwise it writes only the label and total on the summary sheet at the caller's mRow
		/// and leaves mRow unchanged.
		/// </summary>
		private void depbf(bool detailed)
		{
			decimal depbf = 0;

			if(detailed) {
				// All four deposit helpers share this detail layout: title rows 1 to 3, column
				// headings on row 5, records from row 6.
				mExcelView.addSheet("Deposits Held b/f");

				mRow = 5;
				mExcelView.setRowFontBold(1);
				mExcelView.setRowFontSize(1,10);
				mExcelView.setCellValue(1,1,SdlCache.ActiveVenueName);

				mExcelView.setRowFontBold(2);
				mExcelView.setRowFontSize(2,8);
				mExcelView.setCellValue(2,1,"Monthly Analysis - Deposits Held b/f");

				mExcelView.setRowFontSize(3,8);
				mExcelView.setRowFontBold(3);
				mExcelView.setCellValue(3,1,"Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

				mExcelView.setRowFontBold(5);
				mExcelView.setCellValue(mRow,1,"Folio");
				mExcelView.setCellValue(mRow,2,"Room");
				mExcelView.setCellValue(mRow,3,"Guest");
				mExcelView.setCellValue(mRow,4,"Arrival");
				mExcelView.setCellValue(mRow,5,"Departure");
				mExcelView.setCellValue(mRow,6,"Amount");

				mExcelView.setColWidth(1,10);
				mExcelView.setColWidth(2,20);
				mExcelView.setColWidth(3,20);
				mExcelView.setColWidth(4,10);
				mExcelView.setColWidth(5,10);
				mExcelView.setColWidth(6,10);

				mExcelView.setColFormat(6,"0.00");
			}

			// SdlCache.GetIsDepositString decides which transactions count as deposits. The
			// subqueries build the room text as name - description and the guest as first and last
			// name, with NULL parts turned into empty strings.
			string sql = "SELECT  SdTransactions.ReservationID,(SELECT ISNULL(P.Name,'') + ' - ' + ISNULL(P.Description,'') FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID = SdReservations.ProductID),(SELECT ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = SdReservations.ContactID),SdReservations.DateArrival,SdReservations.DateDepart,SdTransactions.Amount FROM SdTransactions (NOLOCK) INNER JOIN SdReservations (NOLOCK) ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE " + SdlCache.GetIsDepositString("SdTransactions") + " AND DateArrival>=@DateArrival AND SdTransactions.DateCreated<@DateCreated AND Cancel_TransactionID IS NULL";

            List<DBParam> parameters = new List<DBParam>();
            parameters.Add(new DBParam { Name = "@DateArrival", DBType = DbType.DateTime, Value = mStart.Date });
            // Passing mStart itself, midnight on the 1st, makes the strict < cut-off exclude
            // anything created on or after the month's first day.
            parameters.Add(new DBParam { Name = "@DateCreated", DBType = DbType.DateTime, Value = mStart });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));
			foreach(DataRow dr in dt.Rows) {
				if(detailed) {
					mRow++;
					mExcelView.setCellValue(mRow,1,SdlDB.SQLGetId(dr[0]));
					mExcelView.setCellValue(mRow,2,SdlDB.SQLGetString(dr[1]));
					mExcelView.setCellValue(mRow,3,SdlDB.SQLGetString(dr[2]));
					mExcelView.setCellValue(mRow,4,SdlDB.SQLGetDateTime(dr[3]).ToShortDateString());
					mExcelView.setCellValue(mRow,5,SdlDB.SQLGetDateTime(dr[4]).ToShortDateString());
					mExcelView.setCellValue(mRow,6,SdlDB.SQLGetDecimal(dr[5]));
				}
				// Summed whether or not rows are printed, so the summary and detail calls reach
				// the same total.
				depbf += SdlDB.SQLGetDecimal(dr[5]);
			}
			if(detailed) {
				mRow++;
				mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow,6,depbf);
			}
			else {
				mExcelView.setCellValue(mRow,1,"Deposits Held b/f");
				mExcelView.setCellValue(mRow,3,depbf);
			}
		}

		/// <summary>
		/// Deposits applied are non-cancelled deposit transactions for reservations arriving within
		/// the month, with arrivals compared against midnight of the first and last days. The total
		/// is stored in mDepap for doMonthEnd, and the detail sheet adds a Description column taken
		/// from the transaction comments.
		/// </summary>
		private void depap(bool detailed)
		{
			if(detailed) {
				mExcelView.addSheet("Deposits Applied");

				mRow = 5;
				mExcelView.setRowFontBold(1);
				mExcelView.setRowFontSize(1,10);
				mExcelView.setCellValue(1,1,SdlCache.ActiveVenueName);

				mExcelView.setRowFontBold(2);
				mExcelView.setRowFontSize(2,8);
				mExcelView.setCellValue(2,1,"Monthly Analysis - Deposits Applied");

				mExcelView.setRowFontSize(3,8);
				mExcelView.setRowFontBold(3);
				mExcelView.setCellValue(3,1,"Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

				mExcelView.setRowFontBold(5);
				mExcelView.setCellValue(mRow,1,"Folio");
				mExcelView.setCellValue(mRow,2,"Room");
				mExcelView.setCellValue(mRow,3,"Guest");
				mExcelView.setCellValue(mRow,4,"Arrival");
				mExcelView.setCellValue(mRow,5,"Departure");
				mExcelView.setCellValue(mRow,6,"Amount");
				mExcelView.setCellValue(mRow,7,"Description");

				mExcelView.setColWidth(1,10);
				mExcelView.setColWidth(2,20);
				mExcelView.setColWidth(3,20);
				mExcelView.setColWidth(4,10);
				mExcelView.setColWidth(5,10);
				mExcelView.setColWidth(6,10);

				mExcelView.setColFormat(6,"0.00");
			}
			string sql = "SELECT  SdTransactions.ReservationID,(SELECT ISNULL(P.Name,'') + ' - ' + ISNULL(P.Description,'') FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID = SdReservations.ProductID),(SELECT ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = SdReservations.ContactID),SdReservations.DateArrival,SdReservations.DateDepart,SdTransactions.Amount,SdTransactions.Comments FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE " + SdlCache.GetIsDepositString("SdTransactions") + " AND DateArrival>=@Start AND DateArrival<=@End AND Cancel_TransactionID IS NULL";

            List<DBParam> parameters = new List<DBParam>();
            parameters.Add(new DBParam { Name = "@Start", DBType = DbType.DateTime, Value = mStart.Date });
            parameters.Add(new DBParam { Name = "@End", DBType = DbType.DateTime, Value = mEnd.Date });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));
			// Reset here so that a detailed call sums afresh instead of adding onto the summary
			// figure.
			mDepap = 0;
			foreach(DataRow dr in dt.Rows) {
				if(detailed) {
					mRow++;
					mExcelView.setCellValue(mRow,1,SdlDB.SQLGetId(dr[0]));
					mExcelView.setCellValue(mRow,2,SdlDB.SQLGetString(dr[1]));
					mExcelView.setCellValue(mRow,3,SdlDB.SQLGetString(dr[2]));
					mExcelView.setCellValue(mRow,4,SdlDB.SQLGetDateTime(dr[3]).ToShortDateString());
					mExcelView.setCellValue(mRow,5,SdlDB.SQLGetDateTime(dr[4]).ToShortDateString());
					mExcelView.setCellValue(mRow,6,SdlDB.SQLGetDecimal(dr[5]));
					mExcelView.setCellValue(mRow,7,SdlDB.SQLGetString(dr[6]));
				}
				mDepap += SdlDB.SQLGetDecimal(dr[5]);
			}
			if(detailed) {
				mRow++;
				mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow,6,mDepap);
            } else {
				mExcelView.setCellValue(mRow,1,"Deposits Applied");
				// Summary only: a negative total such as -750.00 becomes 750.00 before it is
				// written and later added to Total Income. The detail sheet keeps the raw sign.
				if(mDepap < 0){
					mDepap = mDepap * -1;
				}
				mExcelView.setCellValue(mRow,3,mDepap);
			}
		}

		/// <summary>
		/// Deposits received are deposit transactions created during the month. mStart and mEnd are
		/// passed with their times, so the whole of the last day, up to 23:59:59, counts. In
		/// summary mode the result goes in columns 5 and 7 of the caller's mRow, beside depap's
		/// left pair.
		/// </summary>
		private void deprc(bool detailed)
		{
			decimal deprc = 0;

			if(detailed) {
				mExcelView.addSheet("Deposits Received");

				mRow = 5;
				mExcelView.setRowFontBold(1);
				mExcelView.setRowFontSize(1,10);
				mExcelView.setCellValue(1,1,SdlCache.ActiveVenueName);

				mExcelView.setRowFontBold(2);
				mExcelView.setRowFontSize(2,8);
				mExcelView.setCellValue(2,1,"Monthly Analysis - Deposits Received");

				mExcelView.setRowFontSize(3,8);
				mExcelView.setRowFontBold(3);
				mExcelView.setCellValue(3,1,"Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

				mExcelView.setRowFontBold(5);
				mExcelView.setCellValue(mRow,1,"Folio");
				mExcelView.setCellValue(mRow,2,"Room");
				mExcelView.setCellValue(mRow,3,"Guest");
				mExcelView.setCellValue(mRow,4,"Arrival");
				mExcelView.setCellValue(mRow,5,"Departure");
				mExcelView.setCellValue(mRow,6,"Amount");
				mExcelView.setCellValue(mRow,7,"Description");

				mExcelView.setColWidth(1,10);
				mExcelView.setColWidth(2,20);
				mExcelView.setColWidth(3,20);
				mExcelView.setColWidth(4,10);
				mExcelView.setColWidth(5,10);
				mExcelView.setColWidth(6,10);
				mExcelView.setColFormat(6,"0.00");
				mExcelView.setColWidth(7,20);
			}

			string sql = "SELECT  SdTransactions.ReservationID,(SELECT ISNULL(P.Name,'') + ' - ' + ISNULL(P.Description,'') FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID = SdReservations.ProductID),(SELECT ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = SdReservations.ContactID),SdReservations.DateArrival,SdReservations.DateDepart,SdTransactions.Amount,SdTransactions.Comments FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE " + SdlCache.GetIsDepositString("SdTransactions") + " AND SdTransactions.DateCreated>=@Start AND SdTransactions.DateCreated<=@End AND Cancel_TransactionID IS NULL";

            List<DBParam> parameters = new List<DBParam>();
            parameters.Add(new DBParam { Name = "@Start", DBType = DbType.DateTime, Value = mStart });
            parameters.Add(new DBParam { Name = "@End", DBType = DbType.DateTime, Value = mEnd });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));
			foreach(DataRow dr in dt.Rows) {
				if(detailed) {
					mRow++;
					mExcelView.setCellValue(mRow,1,SdlDB.SQLGetId(dr[0]));
					mExcelView.setCellValue(mRow,2,SdlDB.SQLGetString(dr[1]));
					mExcelView.setCellValue(mRow,3,SdlDB.SQLGetString(dr[2]));
					mExcelView.setCellValue(mRow,4,SdlDB.SQLGetDateTime(dr[3]).ToShortDateString());
					mExcelView.setCellValue(mRow,5,SdlDB.SQLGetDateTime(dr[4]).ToShortDateString());
					mExcelView.setCellValue(mRow,6,SdlDB.SQLGetDecimal(dr[5]));
					mExcelView.setCellValue(mRow,7,SdlDB.SQLGetString(dr[6]));
				}
				deprc += SdlDB.SQLGetDecimal(dr[5]);
			}
			if(detailed) {
				mRow++;
				mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow,6,deprc);
			}
			else {
				mExcelView.setCellValue(mRow,5,"Deposits Received");
                mExcelView.setCellValue(mRow,7,deprc);
			}
		}

		/// <summary>
		/// Deposits held carried forward are deposits created by 23:59:59 on the month's last day,
		/// for reservations arriving after midnight of that day. In summary mode it writes on
		/// mLastRow in the right pair, not on mRow.
		/// </summary>
		private void depcf(bool detailed)
		{
			decimal depcf = 0;

			if(detailed) {
				mExcelView.addSheet("Deposits Held c/f");

				mRow = 5;
				mExcelView.setRowFontBold(1);
				mExcelView.setRowFontSize(1,10);
				mExcelView.setCellValue(1,1,SdlCache.ActiveVenueName);

				mExcelView.setRowFontBold(2);
				mExcelView.setRowFontSize(2,8);
				mExcelView.setCellValue(2,1,"Monthly Analysis - Deposits Held c/f");

				mExcelView.setRowFontSize(3,8);
				mExcelView.setRowFontBold(3);
				mExcelView.setCellValue(3,1,"Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

				mExcelView.setRowFontBold(5);
				mExcelView.setCellValue(mRow,1,"Folio");
				mExcelView.setCellValue(mRow,2,"Room");
				mExcelView.setCellValue(mRow,3,"Guest");
				mExcelView.setCellValue(mRow,4,"Arrival");
				mExcelView.setCellValue(mRow,5,"Departure");
				mExcelView.setCellValue(mRow,6,"Amount");

				mExcelView.setColWidth(1,10);
				mExcelView.setColWidth(2,20);
				mExcelView.setColWidth(3,20);
				mExcelView.setColWidth(4,10);
				mExcelView.setColWidth(5,10);
				mExcelView.setColWidth(6,10);
				mExcelView.setColFormat(6,"0.00");
			}

			string sql = "SELECT  SdTransactions.ReservationID,(SELECT ISNULL(P.Name,'') + ' - ' + ISNULL(P.Description,'') FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID = SdReservations.ProductID),(SELECT ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = SdReservations.ContactID),SdReservations.DateArrival,SdReservations.DateDepart,SdTransactions.Amount FROM SdTransactions WITH (NOLOCK) INNER JOIN SdReservations WITH (NOLOCK) ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE " + SdlCache.GetIsDepositString("SdTransactions") + " AND DateArrival>@DateArrival AND SdTransactions.DateCreated<=@DateCreated AND Cancel_TransactionID IS NULL";

            List<DBParam> parameters = new List<DBParam>();
            parameters.Add(new DBParam { Name = "@DateArrival", DBType = DbType.DateTime, Value = mEnd.Date });
            parameters.Add(new DBParam { Name = "@DateCreated", DBType = DbType.DateTime, Value = mEnd });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));
			foreach(DataRow dr in dt.Rows) {
				if(detailed) {
					mRow++;
					mExcelView.setCellValue(mRow,1,SdlDB.SQLGetId(dr[0]));
					mExcelView.setCellValue(mRow,2,SdlDB.SQLGetString(dr[1]));
					mExcelView.setCellValue(mRow,3,SdlDB.SQLGetString(dr[2]));
					mExcelView.setCellValue(mRow,4,SdlDB.SQLGetDateTime(dr[3]).ToShortDateString());
					mExcelView.setCellValue(mRow,5,SdlDB.SQLGetDateTime(dr[4]).ToShortDateString());
					mExcelView.setCellValue(mRow,6,SdlDB.SQLGetDecimal(dr[5]));
				}
				depcf += SdlDB.SQLGetDecimal(dr[5]);
			}
			if(detailed) {
				mRow++;
				mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow,6,depcf);
			}
			else {
				mExcelView.setCellValue(mLastRow,5,"Deposits Held c/f");
				mExcelView.setCellValue(mLastRow,7,depcf);
			}
		}

		/// <summary>
		/// Lists receipts and expenses created during the month, one summary row for each distinct
		/// pair of payment type and expense type, starting at the caller's mRow in the left pair.
		/// Each group sum is made positive before it is shown and added to mIncome. Signs therefore
		/// net out within a group but never between groups: groups of -100 and 40 show 100 and 40
		/// and add 140.
		/// </summary>
		private void income()
		{
			int ptid = -1;
			int etid = -1;
			decimal amt = 0;
			string sql = "SELECT  PaymentTypeID,ExpenseTypeID,SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE  SdTransactions.DateCreated>=@Start AND SdTransactions.DateCreated<=@End AND (PaymentTypeID IS NOT NULL OR ExpenseTypeID IS NOT NULL) AND Cancel_TransactionID IS NULL GROUP BY PaymentTypeID,ExpenseTypeID";
            List<DBParam> parameters = new List<DBParam>();
            parameters.Add(new DBParam { Name = "@Start", DBType = DbType.DateTime, Value = mStart });
            parameters.Add(new DBParam { Name = "@End", DBType = DbType.DateTime, Value = mEnd });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));

			foreach(DataRow dr in dt.Rows) {
				ptid = SdlDB.SQLGetId(dr[0]);
				etid = SdlDB.SQLGetId(dr[1]);
				// When both ids are set, the payment type name is used. If neither id is above
				// zero, the row gets an amount but no label.
				if(ptid > 0) {
					mExcelView.setCellValue(mRow,1,SdlCache.GetPaymentTypeName(ptid));
				}
				else if(etid > 0) {
					mExcelView.setCellValue(mRow,1,SdlCache.GetExpenseTypeName(etid));
				}
				amt = SdlDB.SQLGetDecimal(dr[2]);
				if(amt < 0) {
					amt = amt * -1;
				}
				mExcelView.setCellValue(mRow,3,amt);
				mIncome += amt;
				mRow++;
			}

			// Leaves one blank row after the list and raises mLastRow to it if this column reached
			// further down.
			mRow++;
			if(mRow > mLastRow) {
				mLastRow = mRow;
			}
		}

		/// <summary>
		/// Builds the right-hand sales column from transactions whose effective date falls in the
		/// month. The first query totals accommodation and conference products into fixed rows 10
		/// and 11. The second query lists every other product and every levy from the caller's
		/// mRow.
		/// </summary>
		private void sales()
		{
			int pid = -1;
			int lid = -1;
			decimal amt1 = 0;
			decimal amt2 = 0;
			string sql = "SELECT  ProductID,SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE  DateEffective>=@Start AND DateEffective<=@End AND ProductID IS NOT NULL AND Cancel_TransactionID IS NULL GROUP BY ProductID ORDER BY ProductID";
            List<DBParam> parameter = new List<DBParam>();
            // Date-only bounds: midnight on the first day and on the last day of the month.
            parameter.Add(new DBParam { Name = "@Start", DBType = DbType.DateTime, Value = mStart.Date });
            parameter.Add(new DBParam { Name = "@End", DBType = DbType.DateTime, Value = mEnd.Date });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameter));

			foreach(DataRow dr in dt.Rows) {
				pid = SdlDB.SQLGetId(dr[0]);
				// A product that passes IsAccommodation is never also counted as conference.
				// Example: accommodation 2000, conference 500 and another product 300 give 2000 on
				// row 10, 500 on row 11, the other product listed at row 16, and mSales of 2800.
				if(SdlCache.IsAccommodation(pid)) {
					amt1 = amt1 + SdlDB.SQLGetDecimal(dr[1]);
					mSales = mSales + SdlDB.SQLGetDecimal(dr[1]);
				}
				else if(SdlCache.IsConference(pid)) {
					amt2 = amt2 + SdlDB.SQLGetDecimal(dr[1]);
					mSales = mSales + SdlDB.SQLGetDecimal(dr[1]);
				}
			}

			// Fixed rows that do not depend on mRow; row 10 sits beside depbf's summary figure on
			// the left.
			mExcelView.setCellValue(10,5,"Accommodation");
			mExcelView.setCellValue(10,7,amt1);
			mExcelView.setCellValue(11,5,"Conferencing");
			mExcelView.setCellValue(11,7,amt2);

			// Grouped by product and levy together, so one product can appear on several rows, one
			// for each levy id it was booked with.
			sql = "SELECT  ProductID,LevyID,SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE  DateEffective>=@Start AND DateEffective<=@End AND (ProductID IS NOT NULL OR LevyID IS NOT NULL) AND Cancel_TransactionID IS NULL GROUP BY ProductID,LevyID ORDER BY ProductID,LevyID";
            parameter = new List<DBParam>();
            parameter.Add(new DBParam { Name = "@Start", DBType = DbType.DateTime, Value = mStart.Date });
            parameter.Add(new DBParam { Name = "@End", DBType = DbType.DateTime, Value = mEnd.Date });
            dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameter));

			foreach(DataRow dr in dt.Rows) {
				pid = SdlDB.SQLGetId(dr[0]);
				lid = SdlDB.SQLGetId(dr[1]);
				if(pid > 0) {
					// Accommodation and conference groups are skipped because the first query
					// already added them to mSales.
					if(!SdlCache.IsAccommodation(pid) && !SdlCache.IsConference(pid)) {
						mExcelView.setCellValue(mRow,5,SdlCache.GetProductName(pid));
						mExcelView.setCellValue(mRow,7,SdlDB.SQLGetDecimal(dr[2]));
						mSales = mSales + SdlDB.SQLGetDecimal(dr[2]);
						mRow++;
					}
				}
				else if(lid > 0) {
					// Rows with no product are levies on their own and are listed under the levy
					// name.
					mExcelView.setCellValue(mRow,5,SdlCache.GetLevyName(lid));
					mExcelView.setCellValue(mRow,7,SdlDB.SQLGetDecimal(dr[2]));
					mSales = mSales + SdlDB.SQLGetDecimal(dr[2]);
					mRow++;
				}
			}

			mRow++;
			if(mRow > mLastRow) {
				mLastRow = mRow;
			}
		}

		/// <summary>
		/// Adds a detail sheet listing each accommodation or conference product's total for the
		/// month, using the same query and date bounds as sales, with a bold sum below. It writes
		/// only to its own sheet and leaves mSales and the summary untouched.
		/// </summary>
		private void accom()
		{
			int pid = -1;
			decimal amt = 0;

			mExcelView.addSheet("Accommodation Income List");

			// Records start at row 6 because mRow is advanced before each one is written.
			mRow = 5;
			mExcelView.setRowFontBold(1);
			mExcelView.setRowFontSize(1,10);
			mExcelView.setCellValue(1,1,SdlCache.ActiveVenueName);

			mExcelView.setRowFontBold(2);
			mExcelView.setRowFontSize(2,8);
			mExcelView.setCellValue(2,1,"Monthly Analysis - Accommodation Income List");

			mExcelView.setRowFontSize(3,8);
			mExcelView.setRowFontBold(3);
			mExcelView.setCellValue(3,1,"Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

			mExcelView.setRowFontBold(5);
			mExcelView.setCellValue(mRow,1,"Room");
			mExcelView.setCellValue(mRow,2,"Income");

			mExcelView.setColWidth(1,20);
			mExcelView.setColWidth(2,10);
			mExcelView.setColFormat(2,"0.00");

			string sql = "SELECT  ProductID,SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE  DateEffective>=@Start AND DateEffective<=@End AND ProductID IS NOT NULL AND Cancel_TransactionID IS NULL GROUP BY ProductID ORDER BY ProductID";
            List<DBParam> parameter = new List<DBParam>();
            parameter.Add(new DBParam { Name = "@Start", DBType = DbType.DateTime, Value = mStart.Date });
            parameter.Add(new DBParam { Name = "@End", DBType = DbType.DateTime, Value = mEnd.Date });
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameter));

			foreach(DataRow dr in dt.Rows) {
				pid = SdlDB.SQLGetId(dr[0]);
				if(SdlCache.IsAccommodation(pid) || SdlCache.IsConference(pid)) {
					mRow++;
					mExcelView.setCellValue(mRow,1,SdlCache.GetProductName(pid) + " - " + SdlCache.GetProductDescription(pid));
					mExcelView.setCellValue(mRow,2,SdlDB.SQLGetDecimal(dr[1]));
					amt = amt + SdlDB.SQLGetDecimal(dr[1]);
				}
			}
			mRow++;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow,2,amt);
		}
	}
}
