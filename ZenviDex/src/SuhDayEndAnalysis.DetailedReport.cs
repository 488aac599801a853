/*
 * Builds an Excel transaction report for the active venue and user, and handles several buttons
 * and list-view events on the day-end form. printReport runs the report: it writes three title
 * rows, then printTransDetailsHeader sets up the columns, then getDetailsAmount runs the query and
 * hands the rows to printDetailedInfo, and finally it adds the totals row. All of these steps
 * share the mRow, mCol and mExcelView fields, so they must run in that order. The other handlers
 * open the previous month's reservations, sort the day-end list, rebuild balances for the selected
 * day-end, or start the management report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using SharedUtils;
using DorraVan;
using LanteLio;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class SuhDayEndAnalysis : JalvaVel.FormTemplate
    {
        private void printReport(DateTime pStartDate)
        {
            // The layout is fixed: rows 1–3 hold titles, the header lands on row 5 and data starts
            // on row 6. The totals formulas below rely on that.
            this.mRow = 1;
            this.mCol = 1;
            FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.PortraitA4;
            this.mExcelView = new ClosedXML("Transaction Report");
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setRowFontSize(this.mRow, 10);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, SdlCache.ActiveVenueName);
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Transaction Report for " + pStartDate.ToString("dd/MM/yyyy"));
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            this.printTransDetailsHeader();
            this.getDetailsAmount(pStartDate);
            // This leaves one blank row after the data. With three transactions on rows 6–8, mRow
            // is 9 here and the totals go on row 10.
            ++this.mRow;
            // Column 7 is the description column, so "Total" sits just left of the Tax (8) and
            // Amount (9) columns.
            this.mCol = 7;
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Total");
            // C# evaluates arguments left to right. Both getCellName calls therefore see column 8
            // before the trailing mCol++ moves to 9, which gives "=Sum(H6:H9)" in the three-row
            // example. The blank row 9 in that range adds nothing.
            this.mExcelView.setCellValue(this.mRow, this.mCol, "=Sum(" + this.mExcelView.getCellName(6, this.mCol) + ":" + this.mExcelView.getCellName(this.mRow - 1, this.mCol++) + ")");
            this.mExcelView.setCellValue(this.mRow, this.mCol, "=Sum(" + this.mExcelView.getCellName(6, this.mCol) + ":" + this.mExcelView.getCellName(this.mRow - 1, this.mCol++) + ")");
            this.mExcelView.setPageOrientation(true);
            this.mExcelView.showExcel();
        }

        /// <summary>
        /// Writes 13 headers on one row and sets each column's width, number format and alignment.
        /// The order must match the order in which printDetailedInfo writes cells. mRow is moved
        /// past the blank row before the header and past the header itself, so data starts on the
        /// next row.
        /// </summary>
        private void printTransDetailsHeader()
        {
            ++this.mRow;
            this.mCol = 1;
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setColWidth(this.mCol, 8);
            // "@" is the text format, so IDs are shown as written rather than as numbers.
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Folio");
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setColFormat(this.mCol, "dd mmm yy");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Effective");
            this.mExcelView.setColWidth(this.mCol, 17);
            this.mExcelView.setColFormat(this.mCol, "dd mmm yy hh mm am/pm");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Capture");
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setColFormat(this.mCol, "dd mmm yy");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Arrival");
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setColFormat(this.mCol, "dd mmm yy");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Departure");
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Product");
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Transaction Description");
            this.mExcelView.setColWidth(this.mCol, 10);
            // Tax and Amount use the workbook's currency format and are right-aligned, so the SUM
            // formulas in printReport show as money.
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Tax");
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Account");
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Booked By");
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "User");
            ++this.mRow;
        }

        /// <summary>
        /// Selects non-cancelled transactions created on or after pStartDate, for the active venue
        /// and only for the active user. The 14 selected columns are read by position in
        /// printDetailedInfo, so any change to their order must be made in both places.
        /// </summary>
        private void getDetailsAmount(DateTime pStartDate)
        {
            try
            {
                // The correlated subqueries fetch arrival, departure, the other account and the
                // guest's full name from the reservation. The LEFT OUTER JOIN keeps transactions
                // that have no matching product. Only the start date is bound as a parameter; the
                // venue and user IDs are written straight into the text.
                string querySql = "SELECT SdTransactions.ReservationID,SdTransactions.DateEffective,SdTransactions.DateCreated,(SELECT DateArrival FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID),(SELECT DateDepart FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID),SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.Comments,SdTransactions.Tax1 ,SdTransactions.Amount,SdTransactions.AccountID,(SELECT Other_AccountID FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID),(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID=(SELECT ContactID FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID)),SdTransactions.UserID FROM SdTransactions LEFT OUTER JOIN SdlProducts ON SdTransactions.ProductID = SdlProducts.ProductID WHERE SdTransactions.DateCreated >= @StartDate AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID.ToString() + " AND SdTransactions.UserID = " + SdlCache.ActiveUser.UserID.ToString();
                DBParam dbParam = default(DBParam);
                List<DBParam> dbParams = new List<DBParam>();
                dbParam.Name = "@StartDate";
                dbParam.DBType = DbType.DateTime;
                dbParam.Value = pStartDate;
                dbParams.Add(dbParam);
                printDetailedInfo(SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(querySql, dbParams)));
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception and its message is reused,
                // so printReport's caller sees the same text.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes one spreadsheet row per data row, starting at the current mRow. mCol is reset for
        /// each row, and every branch advances it exactly once, so each value stays under its
        /// header.
        /// </summary>
        private void printDetailedInfo(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                this.mCol = 1;
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetId(row[0]));
                this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
                // The effective, arrival and departure dates are written as "dd/MM/yyyy" strings.
                // The capture time on the next line is passed as a DateTime, so it picks up the
                // column's date-time format.
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(row[1]).ToString("dd/MM/yyyy"));
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(row[2]));
                this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(row[3]).ToString("dd/MM/yyyy"));
                this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(row[4]).ToString("dd/MM/yyyy"));
                // The product name is shown if there is a product ID. Otherwise the levy name is
                // shown, and if there is neither, the cell is left empty. For example, product 0
                // with levy 4 shows the levy name.
                if (SdlDB.SQLGetId(row[5]) > 0)
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlCache.GetProductName(SdlDB.SQLGetId(row[5])));
                }
                else if (SdlDB.SQLGetId(row[6]) > 0)
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlCache.GetLevyName(SdlDB.SQLGetId(row[6])));
                }
                else
                {
                    // The column is skipped rather than written, so the description still lands in
                    // column 7.
                    ++this.mCol;
                }
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(row[7]).Trim());
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDecimal(row[8]));
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDecimal(row[9]));
                // When no account ID is above zero, the charge is labelled "Guest". Column 11
                // (Booked By) follows the same rule using the reservation's other account.
                if (SdlDB.SQLGetId(row[10]) > 0)
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(row[10])));
                }
                else
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");
                }
                if (SdlDB.SQLGetId(row[11]) > 0)
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(row[11])));
                }
                else
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");
                }
                // The SQL joins first and last name with a space and maps NULL to empty. Trim
                // removes the extra space when one part is missing, so NULL and "Smith" shows as
                // "Smith".
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(row[12]).Trim());
                this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlCache.DisplayName(SdlDB.SQLGetId(row[13])));
                ++this.mRow;
            }
        }

        /// <summary>
        /// Passes the whole previous calendar month. On 15 March that is 1 February to the last day
        /// of February, because the first of this month minus one day gives the month's last day.
        /// Nothing happens if no callback has been set.
        /// </summary>
        private void buttonVerifyReservations_Click(object sender, EventArgs e)
        {
            if (callerOpenSuhAllReservationsFunc != null)
            {
                callerOpenSuhAllReservationsFunc(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1).Date, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1.0).Date);
            }
        }

        /// <summary>
        /// Column 1 sorts as a date, columns 0 and 2–6 as decimals, and every other column as an
        /// integer.
        /// </summary>
        private void DayEndsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            FennolioListViewSorterClass.dataType type = FennolioListViewSorterClass.dataType.Int;
            if (e.Column == 1)
            {
                type = FennolioListViewSorterClass.dataType.Date;
            }
            else if (e.Column == 0 || e.Column == 2 || e.Column == 3 || e.Column == 4 || e.Column == 5 || e.Column == 6)
            {
                type = FennolioListViewSorterClass.dataType.Decimal;
            }
            FennolioListViewSorterClass.SortListView(sender, e.Column, type);
        }

        private void OpeningBalanceButton_Click(object sender, EventArgs e)
        {
            // Reads the ID from the Tag of the first selected item. Only positive IDs and the
            // value -2 go on to the opening-balance dialog.
            int reconID = (int)DayEndsListView.SelectedItems[0].Tag;
            if (reconID <= 0 && reconID != -2)
            {
                return;
            }
            SuhOpeningBalance suhOpeningBalance = new SuhOpeningBalance(reconID, false);
            suhOpeningBalance.ShowDialog();
            // Because of short-circuit evaluation, the confirmation box is shown only if the
            // dialog returned OK. Cancelling either one leaves the balances unchanged.
            if (suhOpeningBalance.DialogResult != DialogResult.OK || MessageBox.Show("This action will\n1) Re-calculate your opening balances for all day-ends older than this day-end and\n2) Update all prior day-ends (which will be ignored in future).\nThis could take a while to complete.\n\nDo you want to continue?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }
            FennolioWaitDiag fennolioWaitDiag = null;
            try
            {
                fennolioWaitDiag = new FennolioWaitDiag("Updating Balances . . .", "Day End");
                Cursor cursor = Cursor;
                Cursor = Cursors.WaitCursor;
                // The chained assignment disables seven buttons and sets enabled to false, and the
                // next line then disables Close. This blocks other actions while the update runs.
                bool enabled = (GenerateButton.Enabled = (PastelButton.Enabled = (ReportButton.Enabled = (GenTransButton.Enabled = (ButtonManageByDept.Enabled = (btnManagementSum.Enabled = (OpeningBalanceButton.Enabled = false)))))));
                CloseButton.Enabled = enabled;
                // The dialog's value is passed as a string along with the debtor ledger opening.
                // The list is then reloaded so it shows the new balances.
                SdlDB.DBServer.UpdateReconBalances(reconID, suhOpeningBalance.value.ToString(), suhOpeningBalance.DebtorLedgerOpening);
                loadDayEnds(mRecordsFromSearchValue);
                // Only Generate, the verify button and Close are enabled again here. The original
                // cursor is put back.
                GenerateButton.Enabled = (buttonVerifyReservations.Enabled = true);
                CloseButton.Enabled = GenerateButton.Enabled;
                Cursor = cursor;
                fennolioWaitDiag.kill();
            }
            catch (Exception ex)
            {
                // The wait dialog may not exist yet if its constructor threw, so it is only killed
                // when it was created and is still enabled.
                if (fennolioWaitDiag != null && fennolioWaitDiag.Enabled)
                {
                    fennolioWaitDiag.kill();
                }
                // The error is logged and shown, not rethrown, so the form stays open.
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                Cursor = Cursors.Default;
                GenerateButton.Enabled = (buttonVerifyReservations.Enabled = true);
                CloseButton.Enabled = true;
                MessageBox.Show("Could not update balances.\n" + ex.Message, "Day End", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets the opening balance of one day-end and recalculates its closing balance. It then
        /// carries the balance forward through every higher SalesReconID up to the current maximum.
        /// Each closing balance is opening plus sales, expenses and payments, with NULLs counted as
        /// 0.
        /// </summary>
        private void RegenBalances(string _ReconID, decimal _Balance)
        {
            try
            {
                int reconId = Convert.ToInt32(_ReconID);
                string updateSql = "";
                // InvariantCulture keeps the decimal point as "." in the SQL text whatever the
                // locale, so 1234.5 is never written as "1234,5".
                updateSql = "UPDATE SdSalesRecon SET OpeningBalance = " + _Balance.ToString(CultureInfo.InvariantCulture) + " WHERE SalesReconID = " + reconId.ToString();
                updateSql += " UPDATE SdSalesRecon SET ClosingBalance=(ISNULL(OpeningBalance, 0) + ISNULL(TotalSales, 0) + ISNULL(TotalExpenses, 0) + ISNULL(TotalPayments, 0)) WHERE SalesReconID = " + reconId.ToString();
                SdlDB.DBServer.SetDataSet1(updateSql);
                string pSql = "SELECT MAX(SalesReconID) FROM SdSalesRecon";
                DataTable dataSetTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSql));
                updateSql = "";
                // Convert.ToInt32 throws if the value is DBNull. That exception, like any failure
                // in the updates, is wrapped by the catch below.
                int maxReconID = Convert.ToInt32(dataSetTable.Rows[0][0]);
                int laterReconID = reconId + 1;
                // Each later ID gets three statements: its opening balance becomes the previous
                // ID's closing balance (0 if that row is missing), then its closing balance and
                // its DayEndTotal are recalculated. Starting at 10 with a maximum of 12, row 11
                // takes row 10's closing and row 12 takes row 11's. The statements are sent as one
                // batch in this order, so each row reads the closing balance already updated by
                // the statement before it.
                while (laterReconID <= maxReconID)
                {
                    updateSql += " UPDATE SdSalesRecon SET OpeningBalance = ISNULL((SELECT ClosingBalance FROM SdSalesRecon WHERE SalesReconID=" + (laterReconID - 1).ToString() + "), 0) WHERE SalesReconID = " + laterReconID;
                    updateSql += " UPDATE SdSalesRecon SET ClosingBalance = (ISNULL(OpeningBalance, 0) + ISNULL(TotalSales, 0) + ISNULL(TotalExpenses, 0) + ISNULL(TotalPayments, 0)) WHERE SalesReconID = " + laterReconID;
                    updateSql = updateSql + " UPDATE SdSalesRecon SET DayEndTotal = (ISNULL(TotalSales, 0) + ISNULL(TotalExpenses, 0) + ISNULL(TotalPayments, 0)) WHERE SalesReconID = " + laterReconID;
                    laterReconID++;
                }
                SdlDB.DBServer.SetDataSet1(updateSql);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update Balances", ex);
            }
        }

        /// <summary>
        /// Does nothing unless the database is active. With exactly one day-end selected, it passes
        /// that item's Tag as a string to the management report. Any other selection disables
        /// ReportButton instead.
        /// </summary>
        private void btnManagementSum_Click(object sender, EventArgs e)
        {
            if (SdlDB.Active)
            {
                if (DayEndsListView.SelectedItems.Count == 1)
                {
                    doManagementReport(DayEndsListView.SelectedItems[0].Tag.ToString());
                }
                else
                {
                    ReportButton.Enabled = false;
                }
            }
        }
    }
}
