/*
 * Builds an Excel report for the selected date range. The click handler starts a fresh workbook
 * and writes the venue line, the title with a generated timestamp and three explanatory lines. It
 * then zeroes the running totals, calls runReport, and shows the sheet only if rows were added.
 * printReportHeader writes an optional group line and a column-caption row; which columns appear
 * depends on the report kind, the data type and the option check boxes. All helpers share the
 * mExcelView workbook and the mRow/mCol cursor fields, so they must run in order, each starting
 * where the previous one left mRow.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DorraVan;
using JalvaVel;
using System.Data.SqlClient;
using BelraBex;
using LanteLio;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhCompanies : FormTemplate
    {
        /// <summary>
        /// Does nothing when SdlDB.Active is false: the check runs before the cursor changes, so no
        /// workbook is created and no message is shown.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            if (!SdlDB.Active) { return; }
            // The previous cursor is kept in loCursor and put back at the end, in both the data
            // and the no-data branch.
            Cursor loCursor = this.Cursor; this.Cursor = Cursors.WaitCursor;
            // Each click creates a new workbook named from the report kind's enum text, so output
            // from an earlier click is never appended to.
            mExcelView = new ClosedXML(mReportName.ToString());
            // The cursor restarts at row 1, column 1 for every run; the print helpers below
            // advance mRow as they write.
            mRow = mCol = 1;
            mStartDate = this.StartDateTimePicker.Value.Date;
            // The end date is pushed to the last second of the chosen day so a range compared
            // inclusively covers that whole day: picking day D gives D 00:00:00 plus one day minus
            // one second, i.e. D 23:59:59. The start date stays at midnight.
            mEndDate = this.EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
            mExcelView.setPageOrientation(true);
            printEstHeaderInfo();
            // Only the date parts are printed, so the 23:59:59 end time never shows in the title
            // and both ends read as whole days.
            printReportName(ReportNameLabl.Text + " " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
            // The four revenue-list kinds, plain, custom, CMS and CMS custom, get the
            // transaction-based explanation. Every other report kind falls to the
            // reservation-based text in the else branch.
            if (mReportName == ReportName.RevenueList || mReportName == ReportName.RevenueListCustom || mReportName == ReportName.RevenueListCMS || mReportName == ReportName.RevenueListCMSCustom)
            {
                // Each note sets the row's font size before writing and then post-increments mRow,
                // so the three notes take three consecutive rows.
                mExcelView.setRowFontSize(mRow, 8); mExcelView.setCellValue(mRow++, 1, "This report selects all transactions where the effective date of the transaction falls within the period selected.");
                mExcelView.setRowFontSize(mRow, 8); mExcelView.setCellValue(mRow++, 1, "Both dates inclusive.");
                mExcelView.setRowFontSize(mRow, 8); mExcelView.setCellValue(mRow++, 1, "For payments bank date is used in the selection.");
            }
            else
            {
                mExcelView.setRowFontSize(mRow, 8); mExcelView.setCellValue(mRow++, 1, "This report selects all reservations that fall within the period selected and are related to reservations only.");
                mExcelView.setRowFontSize(mRow, 8); mExcelView.setCellValue(mRow++, 1, "Both dates are inclusive. e.g. If you select the arrival date option it will select all reservations where the arrival date falls on or within the dates selected.");
                mExcelView.setRowFontSize(mRow, 8); mExcelView.setCellValue(mRow++, 1, "The figures displayed reflect the totals of ALL transactions recorded on reservations selected.");
            }
            // The totals are form fields that survive between clicks, so without this reset a
            // second run would start from the previous run's sums.
            mTotalAccom = mTotalConf = mTotalNonTaxCharges = mTotalCharges = mTotalRevenue = mTotalPayments = mTotalTax = mTotalExpenses = mTotalRefund = mTotalLevies = mTotalCommissions = mTotalBeds = mTotalRooms = 0; mTotalAdults = mTotalChildren = 0; mTotalPackageExtras = mTotalPackage = 0;
            // Trace: venue on row 1, title on 2, timestamp on 3, blank row 4, notes on 5 to 7, so
            // mRow is 8 here. If runReport leaves mRow at 8, nothing was written and the no-data
            // message is shown instead.
            int loLastRow = mRow;
            runReport();
            if (loLastRow != mRow)
            {
                // No grand-total row is written when ReportServersCheckBox is checked or for
                // either CMS kind. RevenueListCustom uses its own total printer; every other kind
                // uses printGrandTotal.
                if (ReportServersCheckBox.Checked == false && mReportName != ReportName.RevenueListCMS && mReportName != ReportName.RevenueListCMSCustom)
                {
                    if (mReportName == ReportName.RevenueListCustom) { printGrandTotalCustom(); } else { printGrandTotal(); }
                }
                // Excel is only shown when rows were added. On the no-data path the workbook built
                // by this click is left unshown and a message box is raised.
                mExcelView.showExcel();
            }
            else
            {
                MessageBox.Show("No data found for " + this.ReportNameLabl.Text, this.ReportNameLabl.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            this.Cursor = loCursor;
        }


        /// <summary>
        /// Writes the active venue name bold at font size 10 on the current row and moves down one
        /// row. mCol is reset so the name always lands in column 1.
        /// </summary>
        private void printEstHeaderInfo()
        {
            mCol = 1; mExcelView.setRowFontBold(mRow); mExcelView.setRowFontSize(mRow, 10); mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName); mRow++;
        }

        /// <summary>
        /// Uses three rows: the bold title, a bold "Generated on" line with the current local time,
        /// and one skipped row as a gap before the notes. Called from row 2, it leaves mRow at 5.
        /// </summary>
        private void printReportName(string pReportString)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, pReportString);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
        }

        /// <summary>
        /// Writes the caption row at mRow, preceded by a bold group-name row when pGroupName has
        /// text. For each column it sets format, font size 8, alignment and width through
        /// mExcelView, then writes the caption and advances mCol. pGroupName must not be null
        /// because Trim is called on it.
        /// </summary>
        private void printReportHeader(string pGroupName, dataType pDataType)
        {
            // A blank or whitespace-only group name writes nothing and the captions stay on the
            // current row. Otherwise the trimmed name takes its own bold row and the captions move
            // down one row.
            if (pGroupName.Trim() != "") { mExcelView.setRowFontBold(mRow); mExcelView.setCellValue(mRow++, 1, pGroupName.Trim()); }
            // The caption row is bold, wraps text and is given height 24, since many captions are
            // longer than their column widths.
            mCol = 1; mExcelView.setRowFontBold(mRow); mExcelView.setRowWrapText(mRow); mExcelView.setRowHeight(mRow, 24);
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            // For data types other than RoomUsage the column is still formatted and mCol still
            // advances, with an empty caption. Later columns therefore keep their positions across
            // data types, apart from the optional columns that are gated on RoomUsage.
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Room Code" : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Room Description" : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Room Type " : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Conf / Group Name" : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Booked By" : "");
            // The extra "Booked By Contact" column is inserted only for the BookedBy report,
            // RoomUsage data and the contact option checked. It shifts every later column one
            // place to the right.
            if (pDataType == dataType.RoomUsage && mReportName == ReportName.BookedBy && BookedByContactCheckBox.Checked)
            {
                mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 14);
                mExcelView.setCellValue(mRow, mCol++, "Booked By Contact");
            }
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Payment Resp." : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Int. Tour Operator" : "");
            // Folio uses the numeric "0" format rather than text "@", unlike the columns before
            // it.
            mExcelView.setColFormat(mCol, "0"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Folio" : "");
            // The Status column exists only for plain RevenueList, not for its custom or CMS
            // variants.
            if (mReportName == ReportName.RevenueList)
            {
                mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Status" : "");
            }
            // Date Created is left out for RevenueList and RevenueListCMS but kept for their
            // custom variants and all other kinds. The same test at the Bed Nights block gives
            // identical behaviour for those two columns.
            if (mReportName != ReportName.RevenueList && mReportName != ReportName.RevenueListCMS)
            {
                mExcelView.setColFormat(mCol, "dd/MM/yyyy"); mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Date Created" : "");
            }
            mExcelView.setColFormat(mCol, "dd/MM/yyyy"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Arrival" : "");
            mExcelView.setColFormat(mCol, "dd/MM/yyyy"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Departure" : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 14);
            // The caption follows the data type: "Guest" for reservations, "Account" for accounts
            // and "<Cash Sale>" for casual sales. mCol advances inside each branch that writes.
            if (pDataType == dataType.RoomUsage) { mExcelView.setCellValue(mRow, mCol++, "Guest"); } else if (pDataType == dataType.Accounts) { mExcelView.setCellValue(mRow, mCol++, "Account"); } else if (pDataType == dataType.CasualSale) { mExcelView.setCellValue(mRow, mCol++, "<Cash Sale>"); }
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            // For accounts this column is captioned "Landline"; casual sales get an empty caption
            // in this column and in the next two.
            if (pDataType == dataType.RoomUsage) { mExcelView.setCellValue(mRow, mCol++, "Work Phone"); } else if (pDataType == dataType.Accounts) { mExcelView.setCellValue(mRow, mCol++, "Landline"); } else if (pDataType == dataType.CasualSale) { mExcelView.setCellValue(mRow, mCol++, ""); }
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            if (pDataType == dataType.RoomUsage) { mExcelView.setCellValue(mRow, mCol++, "Cell"); } else if (pDataType == dataType.Accounts) { mExcelView.setCellValue(mRow, mCol++, "Cell"); } else if (pDataType == dataType.CasualSale) { mExcelView.setCellValue(mRow, mCol++, ""); }
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 17);
            if (pDataType == dataType.RoomUsage) { mExcelView.setCellValue(mRow, mCol++, "Booked By Email"); } else if (pDataType == dataType.Accounts) { mExcelView.setCellValue(mRow, mCol++, "Booked By Email"); } else if (pDataType == dataType.CasualSale) { mExcelView.setCellValue(mRow, mCol++, ""); }
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Guest Email" : "");
            mExcelView.setColFormat(mCol, "0"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 6);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Adult" : "");
            mExcelView.setColFormat(mCol, "0"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 6);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Child" : "");
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Rate / Package sold" : "");
            // The money columns take their number format from mExcelView.getCurrencyFormat rather
            // than a fixed pattern. Package Total is left-aligned, while the money columns after
            // it are right-aligned.
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Package Total (Excl. Levies)" : "");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            // Accom, Conference Room Charges and the money columns after them are captioned for
            // every data type. The package and guest columns are captioned only for RoomUsage.
            mExcelView.setCellValue(mRow, mCol++, "Accom");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Package Extras (Excl. Levies)" : "");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Conference Room Charges");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Other Charges");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Levies");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Payments");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Expenses");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Refunds");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Commission");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Total");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Nett Revenue");
            // Worked count for RoomUsage with no options: RevenueList ends with Username in column
            // 32 (Status in 9, Arrival in 10). The Voucher report has no Status but has Date
            // Created in 9, Bed Nights in 32 and Room Nights in 33, then Username in 34 and
            // Voucher in 35.
            if (mReportName != ReportName.RevenueList && mReportName != ReportName.RevenueListCMS)
            {
                mExcelView.setColFormat(mCol, "0"); mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Bed Nights" : "");
                mExcelView.setColFormat(mCol, "0"); mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Room Nights" : "");
            }
            mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, pDataType == dataType.RoomUsage ? "Username" : "");
            // The optional columns exist only for RoomUsage. Each checked box appends one column
            // in this fixed order, so anything filling the rows below must use the same order and
            // conditions or values will land under the wrong caption.
            if (pDataType == dataType.RoomUsage)
            {
                // Voucher is the only optional column chosen by report kind rather than by a check
                // box, and it comes before all the box-driven columns.
                if (mReportName == ReportName.Voucher)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Voucher");
                }
                if (NationalityCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Nationality");
                }
                if (BusinessCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Business Source");
                }
                if (ProvinceStateCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Province / State");
                }
                if (CarRegCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 11);
                    mExcelView.setCellValue(mRow, mCol++, "Car Registration");
                }
                if (BookedByCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Booked By");
                }
                if (RespCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Payment Resp.");
                }
                if (UserCatCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    // The two user-category captions are not fixed text; they come from
                    // mActiveVenue's ReservationText1 and ReservationText2, trimmed.
                    mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText1.Trim());
                }
                if (UserCat2CheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText2.Trim());
                }
                if (ResTypeCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Reser. Type");
                }
                if (ResStatusCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Reser. Status");
                }
                if (RemarksCheckBox.Checked == true)
                {
                    mExcelView.setColFormat(mCol, "@"); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 30);
                    mExcelView.setCellValue(mRow, mCol++, "Remarks");
                }
                if (DiscountCheckBox.Checked == true)
                {
                    // Discount is the only optional column with currency format and right
                    // alignment; the others are left-aligned text.
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right); mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Discount");
                }
                if (ETACheckBox.Checked == true)
                {
                    // ETA and ETD use setColFormatText instead of the "@" pattern the other text
                    // columns pass to setColFormat, and are the narrowest optional columns at
                    // width 8.
                    mExcelView.setColFormatText(mCol); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 8);
                    mExcelView.setCellValue(mRow, mCol++, "ETA");
                }
                if (ETDCheckBox.Checked == true)
                {
                    mExcelView.setColFormatText(mCol); mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left); mExcelView.setColWidth(mCol, 8);
                    mExcelView.setCellValue(mRow, mCol++, "ETD");
                }
            }
            // The column cursor returns to 1 and mRow moves past the caption row, so the next
            // write starts at the first data row directly under the captions.
            mCol = 1; mRow++;
        }
    }
}
