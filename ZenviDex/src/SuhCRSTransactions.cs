/*
 * Lets the user pick a date range and two inclusion options, then queries non-cancelled
 * transactions on reservations that have a channel and writes them to a formatted spreadsheet.
 * GenerateButton_Click captures the dates, opens a wait dialog and a new spreadsheet, resets the
 * row and column cursors, and calls runReport. runReport writes the title and header rows, formats
 * eight columns, runs one parameterised query and appends one sheet row per result. The two picker
 * handlers keep the end date later than the start date.
 */
namespace ZenviDex
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;

	using JalvaVel;

	public partial class SuhCRSTransactions : JalvaVel.FormTemplate
	{
		private DorraVan.ClosedXML mExcelView;
		private FennolioWaitDiag mWaitScreen;
		/// <summary>
		/// Set by GenerateButton_Click before runReport reads them as the query's date parameters.
		/// </summary>
		private DateTime mStartDate, mEndDate;


		public SuhCRSTransactions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// One-based sheet cursors shared by GenerateButton_Click and runReport; they advance as
		/// each cell and row is written.
		/// </summary>
		private int mCol = 1, mRow = 1;

		private void CRSTransactions_Load(object sender, EventArgs e)
		{
			startDateTimePicker.Value = DateTime.Now.Date;
			endDateTimePicker.Value = startDateTimePicker.Value.AddDays(1);
		}

		private void GenerateButton_Click(object sender, EventArgs e)
		{
			if (!SdlDB.Active)
				return;

			this.mStartDate = this.startDateTimePicker.Value.Date;
			// Widens the end to the last second of the chosen day so the inclusive <= filter
			// covers that whole day: 5 March becomes 5 March 23:59:59.
			this.mEndDate = this.endDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

			this.Cursor = Cursors.WaitCursor;
			mWaitScreen = new FennolioWaitDiag("Generating CRS Transactions Report...", "");
			mExcelView = new DorraVan.ClosedXML("CRS Transactions");
			// Reset here because the form can generate more than once, and the cursors would
			// otherwise continue from the previous run.
			mCol = mRow = 1;
			runReport();
			mWaitScreen.kill();
			this.mExcelView.showExcel();
			
			this.Cursor = Cursors.Default;
		}

		private void startDateTimePicker_ValueChanged_1(object sender, EventArgs e)
		{
			// Pushes the end date to one day after the start. Setting it raises the end handler,
			// but the pair is then already ordered, so the handlers do not loop.
			if (this.endDateTimePicker.Value <= this.startDateTimePicker.Value)
				this.endDateTimePicker.Value = this.startDateTimePicker.Value.AddDays(1);
		}

		private void endDateTimePicker_ValueChanged_1(object sender, EventArgs e)
		{
			// Mirror of the start handler: moves the start date to one day before the end.
			if (this.endDateTimePicker.Value <= this.startDateTimePicker.Value)
				this.startDateTimePicker.Value = this.endDateTimePicker.Value.AddDays(-1);
		}

		private void runReport()
		{
			string query = "";

			#region Headers

			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
			mRow++; mCol = 1;

			mExcelView.setRowFontBold(mRow);
			// Shows the picker dates, not the widened mEndDate used by the query.
			mExcelView.setCellValue(mRow, mCol, "CRS Transactions Details For Period " + this.startDateTimePicker.Value.Date.ToString("dd/MM/yyyy") + " to " + this.endDateTimePicker.Value.Date.ToString("dd/MM/yyyy"));
			mRow++;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
			mRow++;
			mRow++; mCol = 1;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, "This report generates a list of all accommodation transactions for reservations created by external channels, where the effective date falls between the user specified period.");
			mRow++;

			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, "The option is given to include payments and extras created by these channels.");
			mRow++;
			
			mRow++;

			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol++, "CRS Folio");
			mExcelView.setCellValue(mRow, mCol++, "PMS Folio");
			mExcelView.setCellValue(mRow, mCol++, "Description");
			mExcelView.setCellValue(mRow, mCol++, "Tax");
			mExcelView.setCellValue(mRow, mCol++, "Amount");
			mExcelView.setCellValue(mRow, mCol++, "Effective Date");
			mExcelView.setCellValue(mRow, mCol++, "Bank Date");
			mExcelView.setCellValue(mRow, mCol++, "Capture Date");
			// Leaves a blank row between the header and the data, and returns mCol to 1 so the
			// column formatting below starts at the first column.
			mRow++; mRow++; mCol = 1;

			#endregion

			#region Col Formats

			mExcelView.setPageOrientation(true);

			// Formats are set in header order: two integer columns, text, two currency columns,
			// two date columns and one date-time column.
			mExcelView.setColFormat(mCol, "0");
			mExcelView.setColFontBold(mCol);
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setColFormat(mCol, "0");
			mExcelView.setColFontBold(mCol);
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setColFormat(mCol, "@");
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 50);

			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setColFormat(mCol, "dd/MM/yyyy  HH:mm:ss");
			mExcelView.setColFontSize(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 17);

			#endregion


			#region Query

			// Payments (PaymentTypeID set) are filtered by BankDate and everything else by
			// DateEffective. The last AND opens a group that is left unclosed so the optional OR
			// clauses below join it. Without options, only transactions whose product type is
			// Rental match.
			query = "SELECT SdReservations.CRSFolio "
				+ ",SdTransactions.ReservationID "
				+ ",SdTransactions.Comments "
				+ ",SdTransactions.Tax1 "
				+ ",SdTransactions.Amount "
				+ ",SdTransactions.DateEffective "
				+ ",SdTransactions.BankDate "
				+ ",SdTransactions.DateCreated "
				+ "FROM SdTransactions (NOLOCK) INNER JOIN sdreservations (NOLOCK) ON SdTransactions.reservationID = sdreservations.reservationid "
				+ "LEFT JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID "
				+ "LEFT JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID "
				+ "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.ChannelID is not null "
				+ "AND ((SdTransactions.PaymentTypeID is not null and SdTransactions.BankDate>=@StartDate and SdTransactions.BankDate<=@EndDate) "
				+ "or (SdTransactions.PaymentTypeID is null and SdTransactions.DateEffective>=@StartDate and SdTransactions.DateEffective<=@EndDate)) "
				+ "AND ((SdTransactions.ProductID is not null AND SdlProductTypes.ProductTypeType = " + (int)ProductTypeTypes.Rental + ")";

			// Adds payments that carry a CRS transaction id.
			if ((checkBoxPayments.Checked))
				query = query + " OR (SdTransactions.PaymentTypeID is not null AND SdTransactions.CRS_TransactionID IS NOT NULL)";

			// Adds any product transaction that carries a CRS transaction id, whatever its product
			// type.
			if ((checkBoxOther.Checked))
				query = query + " OR (SdTransactions.ProductID is not null AND SdTransactions.CRS_TransactionID IS NOT NULL)";

			// Closes the group opened by the final AND. Without it the SQL would be unbalanced.
			query = query + ")";

			List<BelraBex.Structs.DBParam> dbparams = new List<BelraBex.Structs.DBParam>();
			BelraBex.Structs.DBParam DBParam;

			DBParam = new BelraBex.Structs.DBParam();
			DBParam.Name = "@StartDate";
			DBParam.DBType = DbType.DateTime;
			DBParam.Value = this.mStartDate.Date;
			dbparams.Add(DBParam);

			DBParam = new BelraBex.Structs.DBParam();
			DBParam.Name = "@EndDate";
			DBParam.DBType = DbType.DateTime;
			DBParam.Value = this.mEndDate;
			dbparams.Add(DBParam);

			// The dates are sent as typed parameters rather than concatenated into the SQL text.
			DataSet dataset = SdlDB.DBServer.GetDataSet2(query, dbparams);

			#endregion

			foreach (DataRow row in SdlDB.GetDataSetTable(dataset).Rows)
			{
				mCol = 1;

				// Values are read by position in the SELECT list. A CRS folio id of zero or below
				// is written as an empty cell.
				mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(row[0]) <= 0 ? "" : SdlDB.SQLGetId(row[0]).ToString());
				// ReservationID fills the PMS Folio column.
				mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(row[1]));
				mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[2]));
				mExcelView.setCellValue(mRow, mCol++, System.Convert.ToDecimal(row[3]));
				mExcelView.setCellValue(mRow, mCol++, System.Convert.ToDecimal(row[4]));
				// The three date columns are written as the current culture's default string form
				// of each DateTime.
				mExcelView.setCellValue(mRow, mCol++, System.Convert.ToDateTime(row[5]).ToString());
				mExcelView.setCellValue(mRow, mCol++, System.Convert.ToDateTime(row[6]).ToString());
				mExcelView.setCellValue(mRow, mCol++, System.Convert.ToDateTime(row[7]).ToString());
				mRow++;
			}
		}

		/// <summary>
		/// CloseButton also has DialogResult Cancel, so closing through it gives a Cancel result
		/// when the form is shown as a dialog.
		/// </summary>
		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
