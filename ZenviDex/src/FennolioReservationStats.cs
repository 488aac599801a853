/*
 * Builds one of four accommodation reports as a spreadsheet through the ClosedXML wrapper, then
 * opens it. The constructor fixes the report type and either fills the combo box with saved period
 * dates or shows a free date picker. Both controls write the chosen date into mSelectedDate, which
 * every stored procedure receives as @Date. A Generate click resets the shared mRow and mCol
 * cursors and writes the common header and column headings. It then calls the single print method
 * for the type, which runs its stored procedure and keeps writing from the cursor position the
 * header left. The forward bookings and variance paths pass amounts through returnAmountExclVat,
 * while the income projection paths print the stored procedure values as returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using static BelraBex.Structs;
using static BelraBex.Enums;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Accommodation: Forward Bookings Against Last Year Actuals
	/// Accommodation: Variance Summary
	/// </summary>
	public class FennolioReservationStats : FormTemplate
	{
		private DateTime mSelectedDate;
		/// <summary>
		/// Progress dialog created on each Generate click. The print methods change its label while
		/// they run, and the click handler kills it before the workbook is shown.
		/// </summary>
		private FennolioWaitDiag wait;
		/// <summary>
		/// Workbook being written. It is replaced on every click, so cells from an earlier report
		/// never mix with a new one.
		/// </summary>
		private ClosedXML mExcelView;
		/// <summary>
		/// 1-based column cursor shared by the header and the print methods. Every print method
		/// sets it before each row instead of relying on where the heading code left it.
		/// </summary>
		private int mCol = 1;
		/// <summary>
		/// 1-based row cursor that the header, the spacer and the print methods only ever advance,
		/// so each block lands below the one written before it.
		/// </summary>
		private int mRow = 1;
		/// <summary>
		/// Set once by the constructor and used three times: as the form label, as the workbook
		/// name and as the fourth title row. It stays empty for a report type the constructor has
		/// no case for.
		/// </summary>
		private string mReportName = "";
		/// <summary>
		/// Read by three switches: the constructor picks the date control, the header picks the
		/// description and headings, and the click handler picks the print method. A new type needs
		/// a case in each of them.
		/// </summary>
		private ReservationStatsReportType mReportType;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonGenerate;
		private System.Windows.Forms.Label ReportNameLabel;
		private System.Windows.Forms.DateTimePicker ReportDateTimePicker;
		private System.Windows.Forms.ComboBox ReportComboBox;
		private System.Windows.Forms.GroupBox ReportGroupBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Wraps a saved period date so the combo box shows it as day, month name and year.
		/// </summary>
		private struct DateComboStruct
		{
			public DateTime Date;

			public override string ToString()
			{
				return Date.ToString("dd MMMM yyyy");
			}
		}

		/// <summary>
		/// One saved period: 12 monthly amounts starting at RevenueDate, and the sum of those
		/// amounts, for confirmed and provisional bookings.
		/// </summary>
		private struct SdlRevenueStruct
		{
			public DateTime RevenueDate;
			/// <summary>
			/// Slot 0 is the first month of the report window and slot 11 the twelfth. A slot whose
			/// column lies past the stored procedure's block stays 0.
			/// </summary>
			public decimal[] ConfirmedAmounts;
			public decimal[] ProvisionalAmounts;
			public decimal ConfirmedTotal;
			public decimal ProvisionalTotal;
		}

		/// <summary>
		/// The report type decides the date source: saved periods from the combo box for forward
		/// bookings and variance, or a free date from the picker for the income projections.
		/// </summary>
		public FennolioReservationStats(ReservationStatsReportType pType)
		{
			InitializeComponent();
			mReportType = pType;

			// Forward bookings and variance read saved periods, so Generate depends on at least
			// one existing. The income projection types accept any date. Any other type leaves the
			// name empty and the controls as the designer set them, with the combo box shown but
			// not filled.
			switch (mReportType)
			{
				case ReservationStatsReportType.ForwardBookingsAgainstLastYearActuals:
					loadDateComboBox();
					mReportName = "Forward Bookings Against Last Year Actuals";
				break;

				case ReservationStatsReportType.VarianceSummary:
					loadDateComboBox();
					mReportName = "Variance Summary - Movement From Previous Stats";
				break;

				case ReservationStatsReportType.BookingsByStatus:
					// The picker is assigned first, so its change handler may store a midnight
					// date, but the outer assignment then stores DateTime.Now with its time of day
					// until the user picks another date.
					mSelectedDate = ReportDateTimePicker.Value = DateTime.Now;
					// The designer hides the picker and shows the combo box at almost the same
					// spot, so both visibility flags are swapped here to put the picker in front.
					ReportDateTimePicker.Visible = true;
					ReportComboBox.Visible = false;
					mReportName = "Income projections for provisional and confirmed bookings";
					break;
				case ReservationStatsReportType.BookingsByStatusReportDetailed:
					mSelectedDate = ReportDateTimePicker.Value = DateTime.Now;
					ReportDateTimePicker.Visible = true;
					ReportComboBox.Visible = false;
					mReportName = "Income projections for provisional and confirmed bookings(Detailed)";
					break;
			}

			// Shown in the bold label at the top of the dialog, so the user sees which of the
			// reports this instance will build.
			ReportNameLabel.Text = mReportName;
		}

		/// <summary>
		/// Fills the combo box with saved period dates, newest first, so index 0 is the latest
		/// period and is selected by default.
		/// </summary>
		private void loadDateComboBox()
		{
			string mSql = "";

			try
			{
				// The query takes no parameters and lists every saved period. Duplicate dates
				// would appear as duplicate items.
				mSql = "SELECT SdlRevenue.RevenueDate " +
						"FROM SdlRevenue " +
						"ORDER BY SdlRevenue.RevenueDate DESC";

				// GetDataSetTable reduces the returned data set to one table. Column 0 of each row
				// is the period date.
				DataTable mTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSql));

				// BeginUpdate holds off repainting while the items are added. Clear means a second
				// call would rebuild the list rather than append to it.
				ReportComboBox.BeginUpdate();
				ReportComboBox.Items.Clear();

                foreach (DataRow dr in mTable.Rows)
                {
                    // Each item is stored as a boxed DateComboStruct. This is why the selection
                    // code unboxes SelectedItem with a cast, and why the list shows the struct's
                    // ToString text.
                    DateComboStruct a;
                    a.Date = SdlDB.SQLGetDateTime(dr[0]);

                    ReportComboBox.Items.Add(a);
                }

                ReportComboBox.EndUpdate();

				if (ReportComboBox.Items.Count > 0)
				{
					// Selecting index 0 fires the selection handler; the next line then sets the
					// date again from the same item.
					ReportComboBox.SelectedIndex = 0;
					mSelectedDate = ((DateComboStruct)ReportComboBox.SelectedItem).Date;
					ReportComboBox.Enabled = buttonGenerate.Enabled = true;
				}
				else
				{
                    // With no saved periods there is nothing to report on, so Generate stays
                    // disabled.
                    ReportComboBox.Enabled = buttonGenerate.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				// Wraps the failure in a plain Exception with the same message and keeps the
				// original as InnerException. The constructor does not catch it, so the dialog is
				// never created when the date list cannot be loaded.
				throw new Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Builds a new workbook on every click; row and column are reset because they are fields
		/// that keep their values from the previous report.
		/// </summary>
		private void buttonGenerate_Click(object sender, EventArgs e)
		{
			// The wait cursor and progress dialog are set up before any query runs, because the
			// stored procedure and the cell writes happen on this same thread.
			this.Cursor = Cursors.WaitCursor;
			wait = new FennolioWaitDiag("Generating report...", "Generating report");

			mCol = 1;
			mRow = 1;
			// Starting from row 1 and column 1 on a fresh workbook means two clicks in a row
			// produce two identical layouts for the same date.
			mExcelView = new ClosedXML(mReportName);

			// The header leaves mRow on the column-heading row, so the increment that follows
			// moves the data below it.
			printReportHeader();
			mRow++; // spacer

			// Exactly one print method runs. For a type with no case, the workbook holds only the
			// header and headings.
			switch (mReportType)
			{
				case ReservationStatsReportType.ForwardBookingsAgainstLastYearActuals:
					PrintForwardBookingsAgainstLastYearActuals();
					break;

				case ReservationStatsReportType.VarianceSummary:
					PrintVarianceSummary();
					break;

				case ReservationStatsReportType.BookingsByStatus:
					PrintBookingsByStatus(false);
				break;
				case ReservationStatsReportType.BookingsByStatusReportDetailed:
				PrintBookingsByStatus(true);
				break;
			}

			// Reached only when the print method returns normally. A wrapped exception from it
			// leaves this handler before these three steps run.
			wait.kill();
			// Opens the finished workbook. Everything written above is held in the wrapper until
			// this call.
			mExcelView.showExcel();
			this.Cursor = Cursors.Default;
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Writes the title rows, a description for the chosen report and the column headings;
		/// column formats set here apply to the data rows written later in those columns.
		/// </summary>
		private void printReportHeader()
		{
			// With mRow starting at 1, the four bold title rows fill rows 1 to 4 and leave mRow at
			// 5. The venue name comes from the cache, so it follows whichever venue is active at
			// click time.
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow++, mCol, SdlCache.ActiveVenueName);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow++, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

			mExcelView.setRowFontBold(mRow);
			// Prints mSelectedDate as the chosen day itself. It does not show the one-month shift
			// the variance summary applies to month-end selections.
			mExcelView.setCellValue(mRow++, mCol, SdlCache.ActiveVenueName + " for " + mSelectedDate.ToString("dd/MM/yyyy"));

			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow++, mCol, mReportName);

			// Leaves one empty row between the title block and the description text.
			mRow++;
			// Only one of the four description blocks can match, because the type holds one value.
			// For this type, lines go to rows 6 to 10, row 11 stays blank and the headings land on
			// row 12. After the click handler's spacer, the data starts on row 13.
			if (this.mReportType == ReservationStatsReportType.BookingsByStatus)
			{
				mExcelView.setCellValue(mRow, mCol, "This report will show revenue and occupancy details for provisional and confirmed bookings for the following 12 month of selected date.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "This report will display the total accommodation charges for each month for the month selected and the next 12 months.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "It displays confirmed and provisional bookings and compares them against actuals for the previous year on a month by month basis.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "The report also compares the provisional and confirmed accommodation charges against budget (if captured) for the next 12 months.");
				mRow++;
				mExcelView.setCellValue(mRow++, mCol, "Rooms nights, Beds Nights and number of guests (Pax) is also displayed.");
				mRow++;
			}
			
			// Same row layout as the summary projection: description rows 6 to 10, blank row 11
			// and headings on row 12. Only the second line of text differs.
			if (this.mReportType == ReservationStatsReportType.BookingsByStatusReportDetailed)

			{
				mExcelView.setCellValue(mRow, mCol, "This report will show revenue and occupancy details for provisional and confirmed bookings for the following 12 month of selected date.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "This report will display each accommodation type with charges for each month for the month selected and the next 12 months.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "It displays confirmed and provisional bookings and compares them against actuals for the previous year on a month by month basis.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "The report also compares the provisional and confirmed accommodation charges against budget (if captured) for the next 12 months.");
				mRow++;
				mExcelView.setCellValue(mRow++, mCol, "Rooms nights, Beds Nights and number of guests (Pax) is also displayed.");
				mRow++;
			}
			// Six description rows fill rows 6 to 11 and leave mRow at 12. The headings therefore
			// follow the text directly, with no blank row between them.
			if (this.mReportType == ReservationStatsReportType.ForwardBookingsAgainstLastYearActuals)
			{

				mExcelView.setCellValue(mRow, mCol, "This report captures provisional and confirmed accommodation transactions on a specific date (i.e. either the 15th or the last day of a month) and saves this information.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "Each 15 day period or each month-end period must be saved. ");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "This information is then used to compare against the same period of the previous year.  (e.g. if a mid-moth was selected in one year, it gets compared to the figures of the mid-month captured for  the previous year.)");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "In the same manner, if the end-of- month date is selected it gets compared to the end-of-month for the previous year)");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "In addition the report compares the previous year actuals against the previous year’s provisional and confirmed data captured. E.g. Provisional and confirmed bookings present in the system (and captured the previous year on a specific date) is compared to the actual accommodation charges that were realised. (i.e the conversion rate from confirmed and provisional to actual is measured)");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "The reports also displays the current year budget captured for the month selected.");
				mRow++;
			}
	   		// Four description rows fill rows 6 to 9. The post-increment on the last one plus the
	   		// extra increment leave row 10 blank and put the headings on row 11.
	   		if (this.mReportType == ReservationStatsReportType.VarianceSummary) 
			{
				
				mExcelView.setCellValue(mRow, mCol, "This report will show the accommodation fluctuation between previous and current month for both confirmed and provisional bookings.");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "For each period, (e.g. middle or end of a month) the venue captures provisional and confirmed bookings that were present in the system at that specific time. (This is done manually at the middle and/or end of the month). ");
				mRow++;
				mExcelView.setCellValue(mRow, mCol, "These figures get saved and used in comparison reports to measure the movement in bookings.");
				mRow++;
				mExcelView.setCellValue(mRow++, mCol, "This report compares provisional and confirmed bookings for the date selected against the previous period saved (This gives you the movement for provisional and confirmed reservations between 2 periods e.g. If you have captured the provisional and confirmed reservations on the 15th of a month and then run the report on the 30th, it will compare the movement that took place between the middle and end of the month)");
				mRow++;
			}

			// Headings are written on mRow without moving past it; the caller advances the row.
			switch (mReportType)
			{
				// Three headings in columns 1 to 3. They match the three cells each month row of
				// the forward bookings print writes: date, description and amount.
				case ReservationStatsReportType.ForwardBookingsAgainstLastYearActuals:
					mExcelView.setRowFontBold(mRow);

					mExcelView.setColFontBold(mCol);
					mExcelView.setColFormat(mCol, "MMMM yyyy");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Date");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontBold(mCol);
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 20);
					mExcelView.setCellValue(mRow, mCol, "Description");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Amount (excl vat)");
					break;

				// Six bordered headings in columns 1 to 6. The variance print writes each month's
				// figures in columns 1 to 5 and merges column 6 across the month's two rows.
				case ReservationStatsReportType.VarianceSummary:
					mExcelView.setRowFontBold(mRow);

					mExcelView.setColFontBold(mCol);
					mExcelView.setColFormat(mCol, "MMMM yyyy");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setBorders(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol, "Date");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontBold(mCol);
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 20);
					mExcelView.setBorders(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol, "Description");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setBorders(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol, "Previous (excl vat)");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setBorders(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol, "Current (excl vat)");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setBorders(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					// Moves on to the remarks column, which the variance summary later merges
					// across each month's two rows.
					mExcelView.setCellValue(mRow, mCol++, "Difference (excl vat)");

					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontBold(mCol);
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 30);
					mExcelView.setBorders(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol, "Remarks");
					break;
				// Eleven headings in columns 1 to 11. Each row the summary projection writes ends
				// at column 11 or earlier. Column 1 gets the month format because the confirmed
				// row puts the month label there.
				case ReservationStatsReportType.BookingsByStatus:
					mExcelView.setRowFontBold(mRow);


					mExcelView.setColFormat(mCol, "MMMM yyyy");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Date");

					mCol++;
					mExcelView.setColFormat(mCol, "@");

					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 20);
					mExcelView.setCellValue(mRow, mCol, "Description");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Room Nights");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Pax");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Bed Nights");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Total Acc");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Commission");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 17);
					mExcelView.setCellValue(mRow, mCol, "Nett");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Acc Pre Vat");
										
					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Comm Pre Vat");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Nett Pre Vat");
					break;
				// Same eleven columns as the summary projection, except that column 1 is text and
				// headed Name. The detailed print writes the product type description there. The
				// closing increment leaves mCol at 12, which the print method resets before its
				// first row.
				case ReservationStatsReportType.BookingsByStatusReportDetailed:
					mExcelView.setRowFontBold(mRow);


					 
					mExcelView.setColFormat(mCol, "@");

					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Name");
					
					mCol++;
					mExcelView.setColFormat(mCol, "@");

					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol, 20);
					mExcelView.setCellValue(mRow, mCol, "Description");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Room Nights");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Pax");

					mCol++;
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Bed Nights");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Total Acc");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Commission");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 17);
					mExcelView.setCellValue(mRow, mCol, "Nett");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Acc Pre Vat");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Comm Pre Vat");

					mCol++;
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setColWidth(mCol, 15);
					mExcelView.setCellValue(mRow, mCol, "Nett Pre Vat");
					mCol++;
					break;
			}
		}

		/// <summary>
		/// Writes the income projection rows; pDetails picks the per-product-type stored procedure
		/// and layout, otherwise the monthly summary.
		/// </summary>
		private void PrintBookingsByStatus(bool pDetails)
		{
			// Every figure below is a local overwritten by each result row before it is printed.
			// Only the three capacities accumulate, and they are reset at the top of each row.
			int mProductTypeId = 0;
			DateTime mDate;
			decimal mOLRNights, mYLRNights;
			mOLRNights = 0;
			mYLRNights = 0;

			decimal mOLAmounts, mYLAmounts;
			mOLAmounts = 0;
			mYLAmounts = 0;

			decimal mOLCommission, mYLCommission;
			mOLCommission = 0;
			mYLCommission = 0;

			decimal mOPAmounts, mYPAmounts;
			mOPAmounts = 0;
			mYPAmounts = 0;

			decimal mOPCommission, mYPCommission;
			mOPCommission = 0;
			mYPCommission = 0;

			decimal mTAmounts, mTCommission;
			mTAmounts = 0;
			mTCommission = 0;

			decimal mForecast, mVariance;
			mForecast = 0;
			mVariance = 0;

			int mOPRNights = 0;
			int mYPRNights = 0;
			int mTNights = 0;

			int mOPPax = 0;
			int mYPPax = 0;
			int mTPax = 0;

			int mOPBedNights = 0;
			int mYPBedNights = 0;
			int mTBedNights = 0;

			double mOPMaxCapacity = 0;
			double mYPMaxCapacity = 0;
			double mTMaxCapacity = 0;
			try
			{
				// @Date is the only parameter for both procedures. It carries mSelectedDate
				// exactly as the constructor or picker handler set it.
				List<DBParam> mParams = new List<DBParam>();
				DBParam mDBparam = new DBParam();
				mDBparam.Name = "@Date";
				mDBparam.DBType = DbType.DateTime;
				mDBparam.Value = mSelectedDate;
				mParams.Add(mDBparam);


				wait.changeLabel("Executing query...");
				if (pDetails)
				{
                    // Every table in the returned set is read with the same column layout, and
                    // rows are printed in the order the procedure returns them.
                    DataSet ds = SdlDB.DBServer.GetDataSetStoredProcedure2("BookingsByStatusReportDetailed", mParams);
                    foreach (DataTable dt in ds.Tables)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            mOPMaxCapacity = 0;
                            mYPMaxCapacity = 0;
                            mTMaxCapacity = 0;

                            wait.changeLabel("Fetching data...");
                            // The detailed result carries the product type in column 0, so every
                            // later field sits one column further right than in the summary result
                            // read below.
                            mProductTypeId = SdlDB.SQLGetId(dr[0]);
                            mDate = SdlDB.SQLGetDateTime(dr[1]);
                            // Columns map by position: SQLGetId fills the int counts and
                            // SQLGetDecimal the decimal figures. Any change to the procedure's
                            // column order shifts every printed value.
                            mOPRNights = SdlDB.SQLGetId(dr[2]);
                            mYPRNights = SdlDB.SQLGetId(dr[3]);
                            mTNights = SdlDB.SQLGetId(dr[4]);
                            mOLRNights = SdlDB.SQLGetDecimal(dr[5]);
                            mYLRNights = SdlDB.SQLGetDecimal(dr[6]);
                            mTAmounts = SdlDB.SQLGetDecimal(dr[7]);
                            mTCommission = SdlDB.SQLGetDecimal(dr[8]);
                            mOPPax = SdlDB.SQLGetId(dr[9]);
                            mYPPax = SdlDB.SQLGetId(dr[10]);
                            mTPax = SdlDB.SQLGetId(dr[11]);
                            mOLAmounts = SdlDB.SQLGetDecimal(dr[12]);
                            mYLAmounts = SdlDB.SQLGetDecimal(dr[13]);
                            mOLCommission = SdlDB.SQLGetDecimal(dr[14]);
                            mYLCommission = SdlDB.SQLGetDecimal(dr[15]);
                            mOPBedNights = SdlDB.SQLGetId(dr[16]);
                            mYPBedNights = SdlDB.SQLGetId(dr[17]);
                            mTBedNights = SdlDB.SQLGetId(dr[18]);
                            mOPAmounts = SdlDB.SQLGetDecimal(dr[19]);
                            mYPAmounts = SdlDB.SQLGetDecimal(dr[20]);
                            mOPCommission = SdlDB.SQLGetDecimal(dr[21]);
                            mYPCommission = SdlDB.SQLGetDecimal(dr[22]);
                            mForecast = SdlDB.SQLGetDecimal(dr[23]);
                            // The variance from the stored procedure is negated before printing,
                            // and the budget row prints forecast plus this negated value.
                            mVariance = SdlDB.SQLGetDecimal(dr[24]) * -1;

                            wait.changeLabel("Calculating venue max capacities...");
                            // Capacity is rebuilt for every row from active accommodation products
                            // of the active venue. Room capacity is product count times days in
                            // the month, so 10 rooms in a 30-day month give 300; guest capacity is
                            // the sum of MaxPax for one night; bed capacity is MaxPax times days,
                            // so MaxPax 2 in that month adds 60.
                            foreach (SdhProduct prod in SdlCache.Products)
                            {
                                // Only active accommodation products of the active venue count. A
                                // product whose type is missing from ProductTypes still adds room
                                // capacity, but it adds no guest or bed capacity, because the
                                // inner loop finds no match.
                                if (prod.IsActive && prod.VenueID == SdlCache.ActiveVenueID && SdlCache.IsAccommodation(prod.ProductID))
                                {
                                    mOPMaxCapacity = mOPMaxCapacity + DateTime.DaysInMonth(mDate.Year, mDate.Month);

                                    foreach (SdhProductType type in SdlCache.ProductTypes)
                                    {
                                        // Stops at the first product type matching the product, so
                                        // each product adds its MaxPax once.
                                        if (prod.ProductTypeID == type.ProductTypeID)
                                        {
                                            mYPMaxCapacity = mYPMaxCapacity + type.MaxPax;
                                            mTMaxCapacity = mTMaxCapacity + (type.MaxPax * DateTime.DaysInMonth(mDate.Year, mDate.Month));

                                            break;
                                        }
                                    }
                                }
                            }

                            wait.changeLabel("Packing data...");
                            // Each result row produces five report rows (actuals, confirmed,
                            // provisional, total, capacity) followed by a blank row; mCol is reset
                            // before each so the rows line up under the header columns.
                            mCol = 1;

                            // The actuals row puts the product type description in column 1 and
                            // nine values in columns 3 to 11, filling every heading column. Column
                            // 8 is the sum of columns 6 and 7, and column 11 is the sum of columns
                            // 9 and 10.
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductTypeDescription(mProductTypeId));
                            mExcelView.setCellValue(mRow, mCol++, "Actuals for " + mDate.AddYears(-1).ToString("MM/yyyy"));
                            mExcelView.setCellValue(mRow, mCol++, mOPRNights);
                            mExcelView.setCellValue(mRow, mCol++, mYPRNights);
                            mExcelView.setCellValue(mRow, mCol++, mTNights);
                            mExcelView.setCellValue(mRow, mCol++, mOLRNights);
                            mExcelView.setCellValue(mRow, mCol++, mYLRNights);
                            mExcelView.setCellValue(mRow, mCol++, mOLRNights + mYLRNights);
                            mExcelView.setCellValue(mRow, mCol++, mTAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mTCommission);
                            mExcelView.setCellValue(mRow, mCol++, mTAmounts + mTCommission);
                            mRow++;

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            // The month label goes in column 1 as an MM/yyyy string. The row uses
                            // the same pattern: column 8 sums columns 6 and 7, and column 11 sums
                            // columns 9 and 10.
                            mExcelView.setCellValue(mRow, mCol++, mDate.ToString("MM/yyyy"));
                            mExcelView.setCellValue(mRow, mCol++, "Confirmed Bookings");
                            mExcelView.setCellValue(mRow, mCol++, mOPPax);
                            mExcelView.setCellValue(mRow, mCol++, mYPPax);
                            mExcelView.setCellValue(mRow, mCol++, mTPax);
                            mExcelView.setCellValue(mRow, mCol++, mOLAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mYLAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOLAmounts + mYLAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission);
                            mExcelView.setCellValue(mRow, mCol++, mYLCommission);
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission + mYLCommission);
                            mRow++;

                            // The provisional row starts in column 2, leaving column 1 blank under
                            // the confirmed row's month label.
                            mCol = 2;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, "Provisional Bookings");
                            mExcelView.setCellValue(mRow, mCol++, mOPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mYPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mTBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mOPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mYPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOPAmounts + mYPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mYPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mOPCommission + mYPCommission);
                            mRow++;

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, "Total");
                            mCol++;
                            // The total row adds the confirmed and provisional figures column by
                            // column; column 2 is skipped to keep the description column empty.
                            mExcelView.setCellValue(mRow, mCol++, mOPPax + mOPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mYPPax + mYPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mTPax + mTBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mOLAmounts + mOPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mYLAmounts + mYPAmounts);
                            // Column 8 adds the two sums from the rows above, so it equals the
                            // confirmed row's column 8 plus the provisional row's column 8. Column
                            // 11 follows the same pattern for commission.
                            mExcelView.setCellValue(mRow, mCol++, mOPAmounts + mYPAmounts + (mOLAmounts + mYLAmounts));
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission + mOPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mYLCommission + mYPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission + mYLCommission + (mOPCommission + mYPCommission));
                            mCol++;

                            mRow++;
                            // Each percentage divides one total-row figure by the matching
                            // capacity: column 3 by room capacity, column 4 by guest capacity and
                            // column 5 by bed capacity. For example, a total of 150 over a
                            // capacity of 300 prints 50.
                            mCol = 2;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, "Perc of max capacity :");
                            // Percentages are rounded to two places with halves away from zero, so
                            // 33.335 becomes 33.34.
                            mExcelView.setCellValue(mRow, mCol++, Math.Round((Convert.ToDouble(mOPPax + mOPBedNights) / mOPMaxCapacity) * 100d, 2, MidpointRounding.AwayFromZero));
                            mExcelView.setCellValue(mRow, mCol++, Math.Round((Convert.ToDouble(mYPPax + mYPBedNights) / mYPMaxCapacity) * 100d, 2, MidpointRounding.AwayFromZero));
                            mExcelView.setCellValue(mRow, mCol++, Math.Round((Convert.ToDouble(mTPax + mTBedNights) / mTMaxCapacity) * 100d, 2, MidpointRounding.AwayFromZero));
                            // The two increments skip columns 6 and 7, which puts the budget label
                            // in column 8 and its three values in columns 9 to 11.
                            mCol++;

                            mCol++;
                            mExcelView.setCellValue(mRow, mCol++, "Budget for " + mDate.ToString("MM/yyyy") + " :");
                            mExcelView.setCellValue(mRow, mCol++, mForecast);
                            // For example, a forecast of 1000 and a procedure variance of 200
                            // print -200 in column 10 and 800 in column 11.
                            mExcelView.setCellValue(mRow, mCol++, mVariance);
                            mExcelView.setCellValue(mRow, mCol++, mForecast + mVariance);
                            // The second increment leaves one blank row between product type
                            // groups.
                            mRow++;
                            mRow++;
                        }
                    }
				}
				else
				{
                    // This procedure has no product type column, so each field sits one column to
                    // the left of where the detailed branch reads it.
                    DataSet ds = SdlDB.DBServer.GetDataSetStoredProcedure2("IncomeProjectionsReport", mParams);
                    foreach (DataTable dt in ds.Tables)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            mOPMaxCapacity = 0;
                            mYPMaxCapacity = 0;
                            mTMaxCapacity = 0;

                            wait.changeLabel("Fetching data...");
                            mDate = SdlDB.SQLGetDateTime(dr[0]);
                            mOPRNights = SdlDB.SQLGetId(dr[1]);
                            mYPRNights = SdlDB.SQLGetId(dr[2]);
                            mTNights = SdlDB.SQLGetId(dr[3]);
                            mOLRNights = SdlDB.SQLGetDecimal(dr[4]);
                            mYLRNights = SdlDB.SQLGetDecimal(dr[5]);
                            mTAmounts = SdlDB.SQLGetDecimal(dr[6]);
                            mTCommission = SdlDB.SQLGetDecimal(dr[7]);
                            mOPPax = SdlDB.SQLGetId(dr[8]);
                            mYPPax = SdlDB.SQLGetId(dr[9]);
                            mTPax = SdlDB.SQLGetId(dr[10]);
                            mOLAmounts = SdlDB.SQLGetDecimal(dr[11]);
                            mYLAmounts = SdlDB.SQLGetDecimal(dr[12]);
                            mOLCommission = SdlDB.SQLGetDecimal(dr[13]);
                            mYLCommission = SdlDB.SQLGetDecimal(dr[14]);
                            mOPBedNights = SdlDB.SQLGetId(dr[15]);
                            mYPBedNights = SdlDB.SQLGetId(dr[16]);
                            mTBedNights = SdlDB.SQLGetId(dr[17]);
                            mOPAmounts = SdlDB.SQLGetDecimal(dr[18]);
                            mYPAmounts = SdlDB.SQLGetDecimal(dr[19]);
                            mOPCommission = SdlDB.SQLGetDecimal(dr[20]);
                            mYPCommission = SdlDB.SQLGetDecimal(dr[21]);

                            wait.changeLabel("Calculating venue max capacities...");
                            // Same capacity rule as the detailed branch, recomputed per row
                            // because days in month follow mDate. A February row in a non-leap
                            // year adds 28 per room.
                            foreach (SdhProduct prod in SdlCache.Products)
                            {
                                if (prod.IsActive && prod.VenueID == SdlCache.ActiveVenueID && SdlCache.IsAccommodation(prod.ProductID))
                                {
                                    mOPMaxCapacity = mOPMaxCapacity + DateTime.DaysInMonth(mDate.Year, mDate.Month);

                                    foreach (SdhProductType type in SdlCache.ProductTypes)
                                    {
                                        if (prod.ProductTypeID == type.ProductTypeID)
                                        {
                                            mYPMaxCapacity = mYPMaxCapacity + type.MaxPax;
                                            mTMaxCapacity = mTMaxCapacity + (type.MaxPax * DateTime.DaysInMonth(mDate.Year, mDate.Month));

                                            break;
                                        }
                                    }
                                }
                            }

                            wait.changeLabel("Packing data...");
                            // The summary layout starts in column 2 because column 1 is kept for
                            // the month label on the confirmed row.
                            mCol = 2;

                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, "Actuals for " + mDate.AddYears(-1).ToString("MM/yyyy"));
                            mExcelView.setCellValue(mRow, mCol++, mOPRNights);
                            mExcelView.setCellValue(mRow, mCol++, mYPRNights);
                            mExcelView.setCellValue(mRow, mCol++, mTNights);
                            mExcelView.setCellValue(mRow, mCol++, mOLRNights);
                            mExcelView.setCellValue(mRow, mCol++, mYLRNights);
                            mExcelView.setCellValue(mRow, mCol++, mOLRNights + mYLRNights);
                            mExcelView.setCellValue(mRow, mCol++, mTAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mTCommission);
                            mExcelView.setCellValue(mRow, mCol++, mTAmounts + mTCommission);
                            mRow++;

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, mDate.ToString("MM/yyyy"));
                            mExcelView.setCellValue(mRow, mCol++, "Confirmed Bookings");
                            mExcelView.setCellValue(mRow, mCol++, mOPPax);
                            mExcelView.setCellValue(mRow, mCol++, mYPPax);
                            mExcelView.setCellValue(mRow, mCol++, mTPax);
                            mExcelView.setCellValue(mRow, mCol++, mOLAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mYLAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOLAmounts + mYLAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission);
                            mExcelView.setCellValue(mRow, mCol++, mYLCommission);
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission + mYLCommission);
                            mRow++;

                            mCol = 2;
                            // Unlike the detailed layout, this provisional row is not set bold.
                            mExcelView.setCellValue(mRow, mCol++, "Provisional Bookings");
                            mExcelView.setCellValue(mRow, mCol++, mOPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mYPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mTBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mOPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mYPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOPAmounts + mYPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mYPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mOPCommission + mYPCommission);
                            mRow++;

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, "Total");
                            mCol++;
                            mExcelView.setCellValue(mRow, mCol++, mOPPax + mOPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mYPPax + mYPBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mTPax + mTBedNights);
                            mExcelView.setCellValue(mRow, mCol++, mOLAmounts + mOPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mYLAmounts + mYPAmounts);
                            mExcelView.setCellValue(mRow, mCol++, mOPAmounts + mYPAmounts + (mOLAmounts + mYLAmounts));
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission + mOPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mYLCommission + mYPCommission);
                            mExcelView.setCellValue(mRow, mCol++, mOLCommission + mYLCommission + (mOPCommission + mYPCommission));
                            mRow++;

                            // The summary row stops after the three percentages. This procedure's
                            // rows carry no budget figures, so no budget cells are written.
                            mCol = 2;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol++, "Perc of max capacity :");
                            mExcelView.setCellValue(mRow, mCol++, Math.Round((Convert.ToDouble(mOPPax + mOPBedNights) / mOPMaxCapacity) * 100d, 2, MidpointRounding.AwayFromZero));
                            mExcelView.setCellValue(mRow, mCol++, Math.Round((Convert.ToDouble(mYPPax + mYPBedNights) / mYPMaxCapacity) * 100d, 2, MidpointRounding.AwayFromZero));
                            mExcelView.setCellValue(mRow, mCol++, Math.Round((Convert.ToDouble(mTPax + mTBedNights) / mTMaxCapacity) * 100d, 2, MidpointRounding.AwayFromZero));
                            mCol++;

                            mCol++;
                            mRow++;
                            // The second increment leaves a blank row before the next month's
                            // actuals row.
                            mRow++;
                        }
                    }
                }
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}

		private void PrintVarianceSummary()
		{
			SdlRevenueStruct mSdlRev;    
			// Holds one entry per saved period in result order. Only entries 0 and 1 are printed:
			// entry 0 as current and entry 1 as previous.
			List<SdlRevenueStruct> mRevenues = new List<SdlRevenueStruct>();
			int mCol0 = 0;
			int mIndex = 0;
			bool mExistsLastMonth = false;
			try
			{
				List<DBParam> mParams = new List<DBParam>();
				DBParam mDBparam = new DBParam();
				mDBparam.Name = "@Date";
				mDBparam.DBType = DbType.DateTime;
				mDBparam.Value = mSelectedDate;
				mParams.Add(mDBparam);

				wait.changeLabel("Executing query...");
				// Only one table of the result is read, unlike the income projections, which loop
				// over every table.
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSetStoredProcedure2("VarianceSummaryReport", mParams));
				wait.changeLabel("Fetching data...");

				// Confirmed month amounts sit in result columns 1 to 15 and provisional ones in 16
				// to 30; these bounds stop the 12-month window from reading past each block, and
				// any month beyond a block is shown as 0.
				int mStartDate = 15;
				int mStartProvDate = 30;
				int mCV = 0;

				// Each row is one saved period; the first row becomes the current figures and,
				// when present, the second row the previous period the movement is measured
				// against.
				foreach (DataRow dRow in dt.Rows)
				{
					// mIndex starts at 1 because column 0 holds the period date. With a row of the
					// selected month and year, mCV stays 0 and confirmed amounts come from columns
					// 1 to 12.
					mIndex = 1;
					mCV = 0;
					// mSdlRev is a struct, so Add copies it, but the arrays are allocated fresh on
					// every row so earlier copies never share month arrays with later ones.
					mSdlRev.RevenueDate = SdlDB.SQLGetDateTime(dRow[0]);
					mSdlRev.ConfirmedAmounts = new decimal[12];
					mSdlRev.ProvisionalAmounts = new decimal[12];
					// mCV is how many months the saved period lies before the selected date, so
					// the read window starts that many columns later and stays aligned to the
					// selected month. For example, selected March with a January row in the same
					// year gives mCV 2, so confirmed amounts are read from columns 3 to 14.
					if (mSdlRev.RevenueDate.Year == mSelectedDate.Year)
					{
						if (mSdlRev.RevenueDate.Month != mSelectedDate.Month)
						{
							mCV =  mSelectedDate.Month - mSdlRev.RevenueDate.Month;
						}
					}
					else
					{
						// Across a year boundary the month gap wraps: selected February with a
						// November row of the previous year gives 2 + (12 - 11) = 3.
						mCV = mSelectedDate.Month +(12 -mSdlRev.RevenueDate.Month);
					}

					mIndex = mIndex + mCV;
					 
					// Becomes true once any row's date differs from the selected date; until then
					// only the current period is treated as present and the previous columns are
					// printed as 0.
					if (mExistsLastMonth == false)
					{
						// The flag is checked before the month-end shift below moves RevenueDate,
						// so the shift alone never sets it. The comparison uses the full date and
						// time.
						mExistsLastMonth = (mSdlRev.RevenueDate != mSelectedDate);
					}

					//last day of month fix
					if (mSelectedDate.Day == DateTime.DaysInMonth(mSelectedDate.Year, mSelectedDate.Month))
					{
						// The shift depends on the selected date, not the row's, so every row
						// reads one column later and moves its date a month on. AddMonths keeps
						// the day within range, so 31 January becomes the last day of February.
						mIndex++;
						mSdlRev.RevenueDate = mSdlRev.RevenueDate.AddMonths(1);
					}


					// Each guarded read advances mIndex only when it reads, so once the block
					// bound is passed every later month stays 0. With a start of 6, columns 6 to
					// 15 fill ten months and the last two are 0.
					mSdlRev.ConfirmedAmounts[0] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal = mSdlRev.ConfirmedAmounts[0];
					mSdlRev.ConfirmedAmounts[1] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[1];
					mSdlRev.ConfirmedAmounts[2] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[2];
					mSdlRev.ConfirmedAmounts[3] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[3];
					mSdlRev.ConfirmedAmounts[4] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[4];
					mSdlRev.ConfirmedAmounts[5] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[5];
					mSdlRev.ConfirmedAmounts[6] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[6];
					mSdlRev.ConfirmedAmounts[7] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[7];
					mSdlRev.ConfirmedAmounts[8] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[8];
					mSdlRev.ConfirmedAmounts[9] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[9];
					mSdlRev.ConfirmedAmounts[10] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[10];
					mSdlRev.ConfirmedAmounts[11] = (mIndex <= mStartDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ConfirmedTotal += mSdlRev.ConfirmedAmounts[11]; 

					// The provisional block starts at column 16 and takes the same month offset
					// and month-end shift as the confirmed block, so both arrays cover the same
					// months.
					mIndex = 16;
					mIndex = mIndex + mCV;


					if (mSelectedDate.Day == DateTime.DaysInMonth(mSelectedDate.Year, mSelectedDate.Month))
					{
						mIndex++;
					}

					// For example, with mCV 5 and no month-end shift, reading starts at column 21
					// and takes columns 21 to 30, leaving provisional slots 10 and 11 at 0.
					mSdlRev.ProvisionalAmounts[0] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal = mSdlRev.ProvisionalAmounts[0];
					mSdlRev.ProvisionalAmounts[1] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[1];
					mSdlRev.ProvisionalAmounts[2] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[2];
					mSdlRev.ProvisionalAmounts[3] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[3];
					mSdlRev.ProvisionalAmounts[4] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[4];
					mSdlRev.ProvisionalAmounts[5] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[5];
					mSdlRev.ProvisionalAmounts[6] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[6];
					mSdlRev.ProvisionalAmounts[7] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[7];
					mSdlRev.ProvisionalAmounts[8] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[8];
					mSdlRev.ProvisionalAmounts[9] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[9];
					mSdlRev.ProvisionalAmounts[10] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[10];
					mSdlRev.ProvisionalAmounts[11] = (mIndex <= mStartProvDate ? returnAmountExclVat(SdlDB.SQLGetDecimal(dRow[mIndex++])) : 0);
					mSdlRev.ProvisionalTotal += mSdlRev.ProvisionalAmounts[11];

					// The struct is copied into the list here. The next row then allocates fresh
					// arrays, so this copy's months stay as read.
					mRevenues.Add(mSdlRev);
				}

				wait.changeLabel("Packing data...");
				// Twelve month groups are written, each a confirmed row, a provisional row and a
				// blank row; month labels come from the current period's date, so they follow the
				// month-end shift above.
				for (int i = 0; i < 12; i++)
				{
			 
					// Remembers the group's first row so the cell after the difference column can
					// be bordered and merged across both rows of the month.
					mCol0 = mRow;
					mCol = 1;
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					// Month i is labelled from the first row's date plus i months, so the first
					// group shows the current period's month.
					mExcelView.setCellValue(mRow, mCol++, mRevenues[0].RevenueDate.AddMonths(i).ToString("MMM yyyy"));
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol++, "Confirmed Bookings");
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					// Previous-period figures come from the second row and are printed only when
					// mExistsLastMonth is set; otherwise column 3 shows 0.
					mExcelView.setCellValue(mRow, mCol++, mExistsLastMonth ? mRevenues[1].ConfirmedAmounts[i] : 0);
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol++, mRevenues[0].ConfirmedAmounts[i]);
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					// Difference is current minus previous; without a previous period it equals
					// the current amount.
					mExcelView.setCellValue(mRow, mCol++, (mRevenues[0].ConfirmedAmounts[i] - (mExistsLastMonth ? mRevenues[1].ConfirmedAmounts[i] : 0)));
					mRow++;

					// The provisional row starts in column 2, under the description, so column 1
					// holds only the confirmed row's month label.
					mCol = 2;
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol++, "Provisional Bookings");
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol++, mExistsLastMonth ? mRevenues[1].ProvisionalAmounts[i] : 0);
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol++, mRevenues[0].ProvisionalAmounts[i]);
					mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.setCellValue(mRow, mCol++, (mRevenues[0].ProvisionalAmounts[i] - (mExistsLastMonth ? mRevenues[1].ProvisionalAmounts[i] : 0)));
					// Four writes from column 2 leave mCol at 6. This borders and merges column 6
					// from the confirmed row down to this one, giving the month a single remarks
					// cell.
					mExcelView.setBordersThin(mCol0, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
					mExcelView.mergeAndCenter(mCol0, mCol, mRow, mCol);
					mRow++;
					// Each month group takes three rows, so twelve groups fill 36 rows below the
					// headings.
					mRow++;
				}

				// Totals use the 12-month sums built while reading, so they match the sum of the
				// months shown above.
				mRow++;
				mCol = 2;
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				// Writes the Totals label in column 2 and moves the cursor to the first totals
				// row.
				mExcelView.setCellValue(mRow++, mCol, "Totals:");
				mExcelView.setRowFontBold(mRow);

				// Mirrors a month group. The confirmed and provisional totals rows fill columns 2
				// to 5, and column 6 is merged across both rows.
				mCol0 = mRow;

				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, "Confirmed Bookings");
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, mExistsLastMonth ? mRevenues[1].ConfirmedTotal : 0);
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, mRevenues[0].ConfirmedTotal);
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, mRevenues[0].ConfirmedTotal - (mExistsLastMonth ? mRevenues[1].ConfirmedTotal : 0));
				mRow++;

				mCol = 2;
				mExcelView.setRowFontBold(mRow);
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, "Provisional Bookings");
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, mExistsLastMonth ? mRevenues[1].ProvisionalTotal : 0);
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, mRevenues[0].ProvisionalTotal);
				mExcelView.setBordersThin(mRow, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.setCellValue(mRow, mCol++, (mRevenues[0].ProvisionalTotal - (mExistsLastMonth ? mRevenues[1].ProvisionalTotal : 0)));
				mExcelView.setBordersThin(mCol0, mCol, mRow, mCol, Color.Black, ClosedXML.BorderSide.All);
				mExcelView.mergeAndCenter(mCol0, mCol, mRow, mCol);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}

		private void PrintForwardBookingsAgainstLastYearActuals()
		{
			// Running totals across every result row. They start at 0, so an empty result prints
			// zero totals.
			decimal mOLBookings, mOLBookingsYearAgo, mBudget, mOLActual;
			mOLBookings = 0;
			mOLBookingsYearAgo = 0;
			mBudget = 0;
			mOLActual = 0;

			// Values for the current row only, written in its four month rows and also added into
			// the running totals.
			decimal mOLAmountsExclVat, mOLAmountYearAgoExclVat, mOLActualExclVat, mBudgetAmount;
			mOLAmountsExclVat = 0;
			mOLAmountYearAgoExclVat = 0;
			mOLActualExclVat = 0;
			mBudgetAmount = 0;

			DateTime mDate;

			try
			{
				List<DBParam> mParams = new List<DBParam>();
				DBParam mDBparam = new DBParam();
				mDBparam.Name = "@Date";
				mDBparam.DBType = DbType.DateTime;
				mDBparam.Value = mSelectedDate;
				mParams.Add(mDBparam);
				// Flags a month-end selection with 1 so the stored procedure can shift its months
				// the same way the variance summary shifts its columns; any other day sends 0.
				mDBparam = new DBParam();
				mDBparam.Name = "@CustMonthAdd";
				mDBparam.DBType = DbType.Int32;
				mDBparam.Value = (mSelectedDate.Day == DateTime.DaysInMonth(mSelectedDate.Year, mSelectedDate.Month) ? 1 : 0);
				mParams.Add(mDBparam);

				wait.changeLabel("Executing query...");
                // Unlike the variance summary, every table and row in the returned set is read,
                // and rows print in the order returned.
                DataSet ds = SdlDB.DBServer.GetDataSetStoredProcedure2("ForwardBookingsAgainstLastYearActualsReport", mParams);

				wait.changeLabel("Fetching and packing data...");
                // With no tables or rows only the totals block is written, and every total is 0.
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Column 0 holds the month, which is written as a MMMM yyyy string
                            // rather than as a date value.
                            mDate = SdlDB.SQLGetDateTime(dr[0]);
                            // Each chained assignment keeps the month's VAT-exclusive value for
                            // its row and adds it to the running total in the same step.
                            mOLBookings += mOLAmountsExclVat = returnAmountExclVat(SdlDB.SQLGetDecimal(dr[1]));
                            mOLBookingsYearAgo += mOLAmountYearAgoExclVat = returnAmountExclVat(SdlDB.SQLGetDecimal(dr[2]));
                            mOLActual += mOLActualExclVat = returnAmountExclVat(SdlDB.SQLGetDecimal(dr[3]));
                            // Budget is taken as stored; only the booking and actual amounts go
                            // through the VAT removal.
                            mBudget += mBudgetAmount = SdlDB.SQLGetDecimal(dr[4]);

                            // Each month takes four rows: date and this year's bookings, then last
                            // year's bookings, last year's actuals and budget, the last three
                            // starting in column 2 under the description.
                            mCol = 1;
                            mExcelView.setCellValue(mRow, mCol++, mDate.ToString("MMMM yyyy"));
                            mExcelView.setCellValue(mRow, mCol++, "Bookings this year");
                            // The post-increment on the value cell moves to the next row after the
                            // three cells of the this-year line.
                            mExcelView.setCellValue(mRow++, mCol, mOLAmountsExclVat);

                            mCol = 2;
                            mExcelView.setCellValue(mRow, mCol++, "Bookings last year");
                            mExcelView.setCellValue(mRow++, mCol, mOLAmountYearAgoExclVat);

                            mCol = 2;
                            mExcelView.setCellValue(mRow, mCol++, "Actual last year");
                            mExcelView.setCellValue(mRow++, mCol, mOLActualExclVat);

                            mCol = 2;
                            mExcelView.setCellValue(mRow, mCol++, "Budget");
                            mExcelView.setCellValue(mRow++, mCol, mBudgetAmount);
                        }
                    }
                }

				// A blank row separates the month rows from the totals. For example, two months of
				// this-year bookings of 100 and 50 give a total of 150.
				mRow++;
				mCol = 2;
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow++, mCol, "Totals:");

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, mCol++, "Bookings this year");
				mExcelView.setCellValue(mRow++, mCol, mOLBookings);

				mCol = 2;
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, mCol++, "Bookings last year");
				mExcelView.setCellValue(mRow++, mCol, mOLBookingsYearAgo);

				mCol = 2;
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, mCol++, "Actual last year");
				mExcelView.setCellValue(mRow++, mCol, mOLActual);

				mCol = 2;
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, mCol++, "Budget");
				mExcelView.setCellValue(mRow++, mCol, mBudget);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Strips the time so the date sent to the stored procedures is midnight of the chosen
		/// period.
		/// </summary>
		private void ReportComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			mSelectedDate = ((DateComboStruct)ReportComboBox.SelectedItem).Date.Date;
		}

		/// <summary>
		/// Strips the time so the picked date reaches the stored procedure as midnight.
		/// </summary>
		private void ReportDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			mSelectedDate = ReportDateTimePicker.Value.Date;
		}

		/// <summary>
		/// Turns a VAT-inclusive amount into a VAT-exclusive one using only the first tax entry,
		/// and only when that entry is active; with no taxes, or an inactive first entry, the
		/// amount is returned unchanged.
		/// </summary>
		private decimal returnAmountExclVat(decimal pAmountInclVat)
		{
			// A zero amount returns at once and skips the tax lookup.
			if (pAmountInclVat == 0) { return (decimal)0; }
			// The tax list is fetched from the cache on every non-zero call, so each month amount
			// triggers its own lookup.
			List<TaxInfo> taxes = SdlCache.GetExpenseTaxInfos(2);
			decimal mTax = 0;
			if (taxes != null)
			{
				for (int i = 0; i < taxes.Count; i++)
				{
					if (taxes[i].mIsActive && i == 0)
					{
						if (taxes[i].mIsActive == true)
						{
							mTax = SdlCache.CalculateTax(pAmountInclVat, taxes[i].mTaxID);
						}
					}
				}
			}
			// The result is the amount minus whatever CalculateTax returns for the first active
			// entry. For example, 115 with a returned tax of 15 gives 100, and with no matching
			// tax mTax stays 0.
			return pAmountInclVat - mTax;
		}

		/// <summary>
		/// Wired to the form's Load event in the designer code. It has no body, so all setup comes
		/// from the constructor.
		/// </summary>
		private void FennolioReservationStats_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Disposes the components container only when called with disposing true, then lets the
		/// base form release its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, lays them out in a fixed-size dialog and wires the click,
		/// selection, value-changed and load handlers. The constructor calls this first, because
		/// its switch sets properties on these controls. The picker starts hidden at almost the
		/// same spot as the combo box. Generate is the AcceptButton, so pressing Enter runs the
		/// same click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonGenerate = new System.Windows.Forms.Button();
			this.ReportNameLabel = new System.Windows.Forms.Label();
			this.ReportDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.ReportComboBox = new System.Windows.Forms.ComboBox();
			this.ReportGroupBox = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ReportGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonClose.Location = new System.Drawing.Point(205, 163);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(85, 25);
			this.buttonClose.TabIndex = 3;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonGenerate
			// 
			this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonGenerate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonGenerate.Location = new System.Drawing.Point(114, 163);
			this.buttonGenerate.Name = "buttonGenerate";
			this.buttonGenerate.Size = new System.Drawing.Size(85, 25);
			this.buttonGenerate.TabIndex = 2;
			this.buttonGenerate.Text = "Generate";
			this.buttonGenerate.UseVisualStyleBackColor = true;
			this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
			// 
			// ReportNameLabel
			// 
			this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ReportNameLabel.Location = new System.Drawing.Point(20, 16);
			this.ReportNameLabel.Name = "ReportNameLabel";
			this.ReportNameLabel.Size = new System.Drawing.Size(232, 35);
			this.ReportNameLabel.TabIndex = 10;
			this.ReportNameLabel.Text = "Name";
			this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ReportDateTimePicker
			// 
			this.ReportDateTimePicker.AllowDrop = true;
			this.ReportDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ReportDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.ReportDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ReportDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.ReportDateTimePicker.Location = new System.Drawing.Point(116, 19);
			this.ReportDateTimePicker.Name = "ReportDateTimePicker";
			this.ReportDateTimePicker.Size = new System.Drawing.Size(156, 20);
			this.ReportDateTimePicker.TabIndex = 13;
			this.ReportDateTimePicker.Visible = false;
			this.ReportDateTimePicker.ValueChanged += new System.EventHandler(this.ReportDateTimePicker_ValueChanged);
			// 
			// ReportComboBox
			// 
			this.ReportComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ReportComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ReportComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ReportComboBox.FormatString = "dd MMMM yyyy";
			this.ReportComboBox.FormattingEnabled = true;
			this.ReportComboBox.Location = new System.Drawing.Point(116, 18);
			this.ReportComboBox.Name = "ReportComboBox";
			this.ReportComboBox.Size = new System.Drawing.Size(156, 21);
			this.ReportComboBox.TabIndex = 1;
			this.ReportComboBox.SelectedIndexChanged += new System.EventHandler(this.ReportComboBox_SelectedIndexChanged);
			// 
			// ReportGroupBox
			// 
			this.ReportGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ReportGroupBox.Controls.Add(this.label1);
			this.ReportGroupBox.Controls.Add(this.ReportComboBox);
			this.ReportGroupBox.Controls.Add(this.ReportDateTimePicker);
			this.ReportGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ReportGroupBox.Location = new System.Drawing.Point(12, 81);
			this.ReportGroupBox.Name = "ReportGroupBox";
			this.ReportGroupBox.Size = new System.Drawing.Size(278, 76);
			this.ReportGroupBox.TabIndex = 0;
			this.ReportGroupBox.TabStop = false;
			this.ReportGroupBox.Text = "Generate Report";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(42, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 13);
			this.label1.TabIndex = 15;
			this.label1.Text = "Start Date :";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.ReportNameLabel);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(278, 58);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			// 
			// FennolioReservationStats
			// 
			this.AcceptButton = this.buttonGenerate;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(304, 217);
			this.Controls.Add(this.ReportGroupBox);
			this.Controls.Add(this.buttonGenerate);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(310, 245);
			this.MinimizeBox = false;
			this.Name = "FennolioReservationStats";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report";
			this.Load += new System.EventHandler(this.FennolioReservationStats_Load);
			this.ReportGroupBox.ResumeLayout(false);
			this.ReportGroupBox.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
