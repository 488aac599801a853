/*
 * Builds two spreadsheet reports: a month-end GL reconciliation workbook and a static listing of
 * configured GL codes. Creating A_GLReport runs the reconciliation immediately. It reads the
 * month's transactions, the allocations created between the start and end dates, and the previous
 * month end's suspense entries. It then walks the transactions in key order, adding amounts into
 * per-group accumulators and writing one row each time a group closes. Suspense entries that
 * matched no group are written next, followed by a totals row of sum formulas. The collected
 * carry-forward entries are saved only on request. mExcelView, mRow and mCol form a write cursor
 * shared with the header helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using JalvaVel;
using System.Windows.Forms;
using DorraVan;
using static BelraBex.Structs;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Each instance produces exactly one reconciliation report, and it does so from its
    /// constructor. The fields hold the workbook and the 1-based cursor that every write in
    /// generateNewGLReport and printEstHeaderInfo goes through.
    /// </summary>
    internal class A_GLReport
    {
        /// <summary>
        /// Created only after the month is known to have transactions, so it stays null when the
        /// run returns early. printEstHeaderInfo writes through it and must not be called before it
        /// exists.
        /// </summary>
        ClosedXML mExcelView;
        /// <summary>
        /// Column cursor. Most writes post-increment it so the next value lands one cell to the
        /// right, and it is set back to 1 at the start of every group row. After the six info cells
        /// it sits at 7, the first amount column.
        /// </summary>
        int mCol;
        /// <summary>
        /// Row cursor shared with printEstHeaderInfo, which writes on the current row and then
        /// advances it by one.
        /// </summary>
        int mRow;

        /// <summary>
        /// This creates an excel sheet of all transactions with their corresponding GL codes.
        /// </summary>
        public A_GLReport(int pMonthEndID, DateTime pStartDate, DateTime pEndDate, bool pSaveGLRecon, bool pFullGL)
        {
            // All the work happens inside this call. Creating the object queries the database,
            // builds and shows the workbook, and saves next month's suspense entries when
            // pSaveGLRecon is true.
            generateNewGLReport(pMonthEndID, pStartDate, pEndDate, pSaveGLRecon, pFullGL);
        }

        /// <summary>
        /// Transactions are grouped by four keys held in accountID, contactID,
        /// reservationID and posTabID. A group's row is written only when the key changes,
        /// so every accumulator always belongs to the group still open. The final group is flushed
        /// after the loop, and leftover suspense is written after that. If the month has no
        /// transactions the method returns before any workbook is created, so nothing is shown or
        /// saved.
        /// </summary>
        void generateNewGLReport(int pMonthEndID, DateTime pStartDate, DateTime pEndDate, bool pSaveGLRecon, bool pFullGL)
        {
            // tParams is reused for the second query. It still carries @MonthID when @StartDate
            // and @EndDate are appended further down.
            DBParam tParam;
            List<DBParam> tParams = new List<DBParam>();
            // Result columns are read by position further down: 0 ReservationID, 1 PosTabID, 2
            // arrival, 3 departure, 4 ContactID, 5 AccountID, 6 contact name, 7 account name, 8
            // Amount, 9 PaymentTypeID, 10 ExpenseTypeID, 11 ProductID, 12 TipPaid, 13
            // TipPaid_TransactionID, 14 LevyID, 15 DateEffective, 16 BankDate, 17 CommissionPaid,
            // 18 IsRefund, 19 Tax1, 20 CreditNotePaid, 21 TransactionID, 22 Tax1_TaxID. Inserting
            // or moving a column shifts every index. IsRefund is 1 only for an expense type that
            // is active and flagged ShowRefund.
            string tSql = @"SELECT trans.ReservationID,trans.PosTabID,(SELECT res.DateArrival FROM SdReservations as res " +
                          "WHERE res.ReservationID = trans.ReservationID),(SELECT res.DateDepart FROM SdReservations as res " +
                          "WHERE res.ReservationID = trans.ReservationID)," +
                          "trans.ContactID,trans.AccountID,(SELECT ISNULL(con.FirstName, '') + ' ' + ISNULL(con.Lastname,'') FROM " +
                          SdlCache.GetSharedTableName("SdContacts") + " as con WHERE con.ContactID = trans.ContactID " +
                          "AND trans.ContactID IS NOT NULL),(SELECT acc.Name FROM " +
                          SdlCache.GetSharedTableName("SdAccounts") + " as acc WHERE acc.AccountID = trans.AccountID AND trans.AccountID IS NOT NULL)," +
                          "trans.Amount,trans.PaymentTypeID,trans.ExpenseTypeID,trans.ProductID,trans.TipPaid,trans.TipPaid_TransactionID,trans.LevyID," +
                          "trans.DateEffective,trans.BankDate,trans.CommissionPaid," +
                          "CASE WHEN (trans.ExpenseTypeID IS NOT NULL AND trans.ExpenseTypeID in " +
                          "(SELECT expType.ExpenseTypeID FROM SdlExpenseTypes AS expType WHERE expType.ShowRefund = 1 " +
                          "AND expType.IsActive = 1)) THEN 1 ELSE 0 end AS IsRefund,trans.Tax1,trans.CreditNotePaid," +
                          "trans.TransactionID,trans.Tax1_TaxID FROM SdTransactions AS trans WHERE trans.MonthEndID IS NOT NULL AND trans.MonthEndID = @MonthID " +
                          "ORDER BY trans.AccountID, trans.ReservationID, trans.ContactID, trans.PosTabID";
            // Binds pMonthEndID. Only transactions already closed into this month end are
            // selected.
            tParam = new DBParam();
            tParam.Name = "@MonthID";
            tParam.DBType = DbType.Int32;
            tParam.Value = pMonthEndID;
            tParams.Add(tParam);
            // dtApplied is the driving list: the main pass visits its rows once, in the query's
            // ORDER BY order.
            DataTable dtApplied = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tSql, tParams));
            // The previous month end is taken to be the ID one below pMonthEndID. Its suspense
            // entries act as opening balances, matched to groups by key in the main pass and
            // written as leftovers afterwards.
            List<SuspenseDetails> lstLastMonthSuspense = SdlDB.DBServer.GetSuspenseDetails(pMonthEndID - 1);
            // Holds the suspense entries matched to a group in the main pass, so the leftover pass
            // can skip them.
            List<SuspenseDetails> lstLastMonthApplied = new List<SuspenseDetails>();
            // Collects every entry to be carried into next month. This is the list passed to
            // SaveGL at the end, and nothing is saved unless pSaveGLRecon is true.
            List<SuspenseDetails> lstLastMonthDone = new List<SuspenseDetails>();
            // The previous month's suspense has already been read at this point but is dropped. A
            // month with no transactions therefore shows nothing, even when opening balances
            // exist.
            if (dtApplied.Rows.Count <= 0)
            {
                return;
            }
            // Columns read by position: 0 TransactionID, 1 AccountID, 2 reservation of the
            // allocated invoice, 3 PaymentTypeID, 4 ExpenseTypeID, 5 allocated Amount. Only
            // allocated links whose DateCreated falls between pStartDate and pEndDate, both
            // inclusive, are returned. There is no month-end filter, so an allocation can belong
            // to a transaction of another month.
            tSql = @"SELECT sx.TransactionID,trans.AccountID,(SELECT inv.ReservationID FROM SdInvoices as inv WHERE inv.InvoiceID = sx.InvoiceID) as InvoiceResID,trans.PaymentTypeID,trans.ExpenseTypeID,sx.Amount FROM " +
                      "SxInvoiceTransaction as sx INNER JOIN SdTransactions as trans ON sx.TransactionID=trans.TransactionID " +
                      "WHERE sx.IsAllocated=" + SdlDB.SQLBoolean(true) + " AND sx.DateCreated>=@StartDate AND sx.DateCreated<=@EndDate " +
                      "ORDER BY trans.AccountID, InvoiceResID";
            tParam = new DBParam();
            tParam.Name = "@StartDate";
            tParam.DBType = DbType.DateTime;
            tParam.Value = pStartDate;
            tParams.Add(tParam);
            tParam = new DBParam();
            tParam.Name = "@EndDate";
            tParam.DBType = DbType.DateTime;
            tParam.Value = pEndDate;
            tParams.Add(tParam);
            SuspenseDetails tSusDetails;
            // This table is scanned in full for every transaction and for every group flush, so
            // the work grows with transactions times allocations.
            DataTable dtAppliedThisMonth = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tSql, tParams));
            // Key of the group that is still open. The values stay -1 until the first counted row
            // sets them, and they are replaced with the next row's key whenever a group is
            // flushed.
            int accountID = -1, contactID = -1, reservationID = -1, posTabID = -1;
            // True until the first counted row opens a group. Rows skipped earlier in the loop do
            // not clear it.
            bool first = true;

            // Per-group accumulators. Most are zeroed when a group is flushed, and derived values
            // such as balance, applied and grandTotal are recomputed at each flush. The names map
            // to columns 7 to 28 in header order.
            decimal sales = 0, cancelFee = 0, gratRetained = 0, commWrittenOff = 0, expenses = 0, levies = 0,
                    appliedAmount = 0, expensesApplied = 0, refunds = 0, gratPaid = 0, commPaid = 0, taxTotal = 0,
                    depositFuture = 0, paidThisMonth = 0, allPayments = 0, balance = 0, applied = 0, forward = 0,
                    prevApplied = 0, creditNote = 0, debBal = 0, newCreditNote = 0, futureBal = 0, debLastBal = 0,
                    grandTotal = 0;
            // First data row, used as the top of every totals SUM range. It is set to mRow when
            // the first group opens, normally row 8.
            int rowCount = 1;
            decimal subTotal = 0;

            // The mode named in the title comes from pFullGL and the month from pStartDate, shown
            // as the full month name and year. pFullGL also decides later which leftover suspense
            // entries are shown.
            mExcelView = new ClosedXML((pFullGL ? "GL Reconciliation – Full Reconciliation (" : "GL Reconciliation - Monthly Movement only (") +
                pStartDate.ToString("MMMM yyyy") + ")");
            mRow = mCol = 1;
            // Writes the venue name on row 1 and leaves mRow at 2, so the report heading lands on
            // row 2.
            printEstHeaderInfo();
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 1, ((pFullGL ? "GL Reconciliation – Full Reconciliation" : "GL Reconciliation - Monthly Movement only") +
                " report for the month of : " + pStartDate.ToString("MMMM yyyy")));
            // Leaves row 3 blank; the opening balance goes on row 4.
            mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 1, "Opening Balance :");
            // balance is borrowed here to total last month's DebtorsBalance for display, then
            // zeroed again so the main pass starts from 0.
            balance = 0;
            foreach (SuspenseDetails spDetails in lstLastMonthSuspense)
                balance += spDetails.DebtorsBalance;
            mExcelView.setCellValue(mRow, 2, SdlCache.ActiveVenueCurrencySymbol + " " + balance.ToString("# ### ### ##0.00"));
            balance = 0;
            mExcelView.setCellColor(mRow, 1, Color.FromArgb(112, 48, 160));
            mExcelView.setCellColor(mRow, 2, Color.FromArgb(112, 48, 160));
            mExcelView.setCellFontColor(mRow, 1, Color.White);
            mExcelView.setCellFontColor(mRow, 2, Color.White);
            // The amount is merged across columns 2 and 3 and left aligned, so it reads next to
            // its label.
            mExcelView.mergeAndCenter(mRow, 2, mRow, 3);
            mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
            mRow++;
            // Row 5 stays blank; the band row is row 6 and the column headers go on row 7.
            mRow++;
            mCol = 1;
            mExcelView.setRowWrapText(mRow);
            mExcelView.setRowContentAlignment(mRow, ContentAlignment.MiddleCenter);
            // The band spans are: columns 1 to 6 info, 7 brought forward, 8 to 14 income, 15 to 17
            // unbanded, 18 to 24 applied, 25 to 27 carried forward, and 28 closing balance. These
            // spans must stay aligned with the 28 headers written on the next row.
            for (int i = 1; i <= 6; i++)
            {
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow, mCol, "info");
                mExcelView.setCellColor(mRow, mCol, Color.FromArgb(194, 214, 154));
                mCol++;
            }

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
            mExcelView.setCellValue(mRow, mCol, "brought forward");
            mExcelView.setCellColor(mRow, mCol, Color.FromArgb(255, 255, 0));
            mCol++;
            for (int i = 1; i <= 7; i++)
            {
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow, mCol, "income");
                mExcelView.setCellColor(mRow, mCol, Color.FromArgb(141, 180, 227));
                mCol++;
            }
            // Skips columns 15 to 17 (GP, Tax Total and All payments), which get a header but no
            // band.
            mCol++;
            mCol++;
            mCol++;
            for (int i = 1; i <= 7; i++)
            {
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow, mCol, "applied");
                mExcelView.setCellColor(mRow, mCol, Color.FromArgb(228, 109, 10));
                mCol++;
            }
            for (int i = 1; i <= 3; i++)
            {
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow, mCol, "carried forward");
                mExcelView.setCellColor(mRow, mCol, Color.FromArgb(230, 0, 0));
                mExcelView.setCellFontColor(mRow, mCol, Color.White);
                mCol++;
            }
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
            mExcelView.setCellValue(mRow, mCol, "closing balance");
            mExcelView.setCellColor(mRow, mCol, Color.FromArgb(112, 48, 160));
            mExcelView.setCellFontColor(mRow, mCol, Color.White);
            mRow++;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowWrapText(mRow);
            mExcelView.setRowContentAlignment(mRow, ContentAlignment.MiddleCenter);
            // The text format "@" keeps IDs and names from being treated as numbers. The date
            // columns get a day/month/year format, and columns 7 to 28 use the wrapper's currency
            // format.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Folio");
            mCol++;
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "POS ID");
            mCol++;
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Arrival Date");
            mCol++;
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Departure Date");
            mCol++;
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Guest Name");
            mCol++;
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Company");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Debtors balance");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Sales (charges) - including tax");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Cancellation Fee - including tax");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Gratuities Retained - including tax");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Comms Written Off - including tax");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Total Income");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Expenses - including tax");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Levies");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "GP");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Tax Total");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "All payments received this month");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Deposits and payments received in a previous month and applied");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Payments received this month and applied");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Expenses");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Credit Note Applied");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Refunds paid this month");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Gratuities paid");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Comms paid");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Deposit - For future dated reservations");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Balance of payments not applied and carried forward");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "New Credit notes");
            mCol++;
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Debtors closing balance");
            mCol++;
            // Data rows start on row 8. The rows above are: venue 1, heading 2, opening balance 4,
            // band 6, headers 7.
            mCol = 1;
            mRow++;
            // Columns 1 to 6 were centered for the data. These three cells (venue name, heading
            // and opening balance label) are set back to left alignment.
            mExcelView.setCellAlignment(1, 1, HorizontalAlignment.Left);
            mExcelView.setCellAlignment(2, 1, HorizontalAlignment.Left);
            mExcelView.setCellAlignment(4, 1, HorizontalAlignment.Left);

            bool isMonthTrans = false;
            bool isResApplied = false;
            int transID = -1;
            bool hasLeftover;
            // The grouping depends on the ORDER BY bringing rows with the same key together. A key
            // that reappears later starts a new report row instead of joining the earlier one.
            foreach (DataRow dr in dtApplied.Rows)
            {
                isMonthTrans = false;
                // Column 21 is TransactionID, used to find this transaction's allocations in
                // dtAppliedThisMonth.
                transID = SdlDB.SQLGetId(dr[21]);
                appliedAmount = 0;
                foreach (DataRow drCurr in dtAppliedThisMonth.Rows)
                {
                    if (transID == SdlDB.SQLGetId(drCurr[0]))
                        appliedAmount += SdlDB.SQLGetDecimal(drCurr[5]);
                }
                // A transaction fully offset by this month's allocations is tested here. Example:
                // Amount 500 with allocations of 300 and 200 gives 0. Such a row is skipped
                // outright when another row shares its ReservationID and AccountID. When it is the
                // only such row, it is kept and forces the open group to close first. An
                // unallocated zero amount passes the test as well.
                if (SdlDB.SQLGetDecimal(dr[8]) - appliedAmount == 0)
                {
                    int rowCountMonth = 0;
                    foreach (DataRow drCurr12 in dtApplied.Rows)
                    {
                        // The count includes dr itself, so a value above 1 means at least one
                        // other row shares both IDs.
                        if ((SdlDB.SQLGetId(drCurr12[0]) == SdlDB.SQLGetId(dr[0])) && (SdlDB.SQLGetId(drCurr12[5]) == SdlDB.SQLGetId(dr[5])))
                            rowCountMonth++;
                    }
                    if (rowCountMonth > 1)
                        continue;
                    isMonthTrans = true;
                }
                // isMonthTrans is cleared so the first counted row opens a group instead of
                // flushing an empty one. Even a fully allocated first row is handled this way.
                if (first)
                {
                    first = false;
                    isMonthTrans = false;
                    accountID = SdlDB.SQLGetId(dr[5]);
                    reservationID = SdlDB.SQLGetId(dr[0]);
                    contactID = SdlDB.SQLGetId(dr[4]);
                    posTabID = SdlDB.SQLGetId(dr[1]);
                    rowCount = mRow;
                    mCol = 1;

                    // Folio shows the ReservationID when it is positive. POS ID is shown only when
                    // account, reservation and contact are all non-positive, and both dates only
                    // for reservations. The name cell reads "Casual Sale" in that same
                    // all-non-positive case; otherwise it holds the contact name. mCol finishes at
                    // 7.
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? reservationID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, accountID <= 0 && reservationID <= 0 && contactID <= 0 && posTabID > 0 ? posTabID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? SdlDB.SQLGetDateTime(dr[2]).ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? SdlDB.SQLGetDateTime(dr[3]).ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, accountID <= 0 && reservationID <= 0 && contactID <= 0 ? "Casual Sale" : SdlDB.SQLGetString(dr[6]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]));
                }
                // Key-change test. With a positive account, the group is account plus reservation,
                // and contact and POS tab are ignored. Otherwise contact is compared, then
                // reservation, and the POS tab only when all three IDs are non-positive. Example:
                // the open group is account 10, reservation 0; a row with account 10, reservation
                // 55 differs in reservation and closes the group.
                if (accountID > 0 && accountID != SdlDB.SQLGetId(dr[5]))
                    isMonthTrans = true;
                else if (accountID > 0 && reservationID != SdlDB.SQLGetId(dr[0]))
                    isMonthTrans = true;
                else if (accountID <= 0 && contactID != SdlDB.SQLGetId(dr[4]))
                    isMonthTrans = true;
                else if (accountID <= 0 && reservationID != SdlDB.SQLGetId(dr[0]))
                    isMonthTrans = true;
                else if (reservationID <= 0 && accountID <= 0 && contactID <= 0 && posTabID != SdlDB.SQLGetId(dr[1]))
                    isMonthTrans = true;
                // Flushes the open group: matches its suspense, works out the applied and carried
                // amounts, writes columns 7 to 28, and records next month's entry. Only then is
                // the group for dr opened.
                if (isMonthTrans)
                {
                    // isResApplied is set true when the entry does NOT match the open group's key.
                    // The same rule as the key-change test is applied, against the entry's IDs.
                    foreach (SuspenseDetails dr1 in lstLastMonthSuspense)
                    {
                        isResApplied = false;
                        if (accountID > 0 && accountID != dr1.AccountID)
                            isResApplied = true;
                        else if (accountID > 0 && reservationID != dr1.ReservationID)
                            isResApplied = true;
                        else if (accountID <= 0 && contactID != dr1.ContactID)
                            isResApplied = true;
                        else if (accountID <= 0 && reservationID != dr1.ReservationID)
                            isResApplied = true;
                        else if (reservationID <= 0 && accountID <= 0 && contactID <= 0 && posTabID != dr1.PosTabID)
                            isResApplied = true;
                        if (!isResApplied)
                        {
                            // Matched entries feed column 7 through debLastBal and are excluded
                            // from the leftover pass.
                            lstLastMonthApplied.Add(dr1);
                            debLastBal += dr1.DebtorsBalance;
                            // Future-dated entries add to depositFuture and futureBal and are
                            // copied forward under this month end with their own date. Example:
                            // entries of 200 dated after pEndDate and 50 within the month give
                            // debLastBal 250, depositFuture 200, futureBal 200 and forward 50.
                            if (dr1.DateEffective.Date > pEndDate.Date)
                            {
                                depositFuture += dr1.DebtorsBalance;
                                futureBal += dr1.DebtorsBalance;
                                tSusDetails = new SuspenseDetails();
                                tSusDetails.AccountID = dr1.AccountID;
                                tSusDetails.ContactID = dr1.ContactID;
                                tSusDetails.ReservationID = dr1.ReservationID;
                                tSusDetails.PosTabID = dr1.PosTabID;
                                tSusDetails.MonthEndID = pMonthEndID;
                                tSusDetails.DateEffective = dr1.DateEffective;
                                tSusDetails.CreditNotes = 0;
                                tSusDetails.Deposits = 0;
                                tSusDetails.Payments = 0;
                                tSusDetails.DebtorsBalance = dr1.DebtorsBalance;
                                lstLastMonthDone.Add(tSusDetails);
                            }
                            else if (dr1.DebtorsBalance != 0)
                            {
                                forward += dr1.DebtorsBalance;
                            }
                        }
                    }
                    // subTotal is the group's charges, expenses, levies and refunds. Payments are
                    // kept apart so they can be applied against it in the steps below.
                    subTotal = sales + cancelFee + gratRetained + commWrittenOff + expenses + levies + refunds;
                    // This block applies only to an account with no reservation. Each of the
                    // month's allocations for that account adds its negated amount to
                    // paidThisMonth when it has a payment type, and to expensesApplied when it has
                    // an expense type; an allocation of 300 adds -300. These amounts add to any
                    // paidThisMonth built from the group's own payment rows.
                    if ((accountID > 0) && (reservationID <= 0))
                    {
                        foreach (DataRow dr1 in dtAppliedThisMonth.Rows)
                        {
                            if (SdlDB.SQLGetId(dr1[1]) == accountID)
                            {
                                if (SdlDB.SQLGetId(dr1[3]) > 0)
                                    paidThisMonth += SdlDB.SQLGetDecimal(dr1[5]) * -1;
                                if (SdlDB.SQLGetId(dr1[4]) > 0)
                                    expensesApplied += SdlDB.SQLGetDecimal(dr1[5]) * -1;
                            }
                        }
                        subTotal += expensesApplied;
                    }
                    // The brought-forward amount is applied first. If subTotal + forward is not
                    // negative, all of forward counts as applied; otherwise only as much as
                    // cancels a positive subTotal. Example: subTotal 400 and forward -600 give
                    // balance -200 and prevApplied -400. When last month had no suspense entries
                    // at all, the three values start at 0.
                    if (lstLastMonthSuspense.Count > 0)
                    {
                        balance = subTotal + forward;
                        if (balance >= 0)
                            prevApplied = forward;
                        else
                            prevApplied = subTotal > 0 ? subTotal * -1 : 0;
                    }
                    else
                    {
                        balance = 0;
                        forward = 0;
                        prevApplied = 0;
                    }
                    // Payments are applied next in the same way. Example with no prior suspense,
                    // so balance starts at 0: subTotal 400 and paidThisMonth -500 give balance
                    // -500. Since subTotal + forward = 400 > 0, applied becomes -400 and balance
                    // becomes -100, which is then shown as carried forward in column 26.
                    balance += paidThisMonth;
                    if (balance >= 0)
                        applied = paidThisMonth;
                    else if (subTotal + forward > 0)
                    {
                        applied = (subTotal + forward) * -1;
                        balance += subTotal + forward;
                    }
                    else
                    {
                        applied = 0;
                    }
                    // debBal is applied last by the same pattern. creditNote takes debBal while
                    // the balance stays non-negative; otherwise it takes the negated sum of
                    // subTotal, forward and paidThisMonth when that sum is positive, and 0 if not.
                    balance += debBal;
                    if (balance >= 0)
                        creditNote = debBal;
                    else if ((subTotal + forward + paidThisMonth > 0))
                    {
                        creditNote = (subTotal + forward + paidThisMonth) * -1;
                        balance += paidThisMonth;
                    }
                    else
                    {
                        creditNote = 0;
                    }
                    // Amount cells continue from column 7 in header order up to column 27.
                    // prevApplied, applied, creditNote and the carried balance are shown capped at
                    // 0, so a positive value displays as 0.
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, debLastBal);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, sales);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, cancelFee);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, gratRetained);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, commWrittenOff);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    // Column 12, Total Income, is the four income accumulators with expenses and
                    // levies left out.
                    mExcelView.setCellValue(mRow, mCol++, sales + cancelFee + gratRetained + commWrittenOff);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, expenses);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, levies);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    // Column 15, GP, is Total Income plus expenses and levies.
                    mExcelView.setCellValue(mRow, mCol++, sales + cancelFee + gratRetained + commWrittenOff + expenses + levies);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, taxTotal);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, allPayments);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, prevApplied > 0 ? 0 : prevApplied);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, applied > 0 ? 0 : applied);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, expensesApplied);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, creditNote > 0 ? 0 : creditNote);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, refunds);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, gratPaid);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, commPaid);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, depositFuture);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, balance > 0 ? 0 : balance);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, newCreditNote);

                    // The closing balance is the sum of every movement column for the group. A
                    // non-zero result, less the future-dated suspense already saved on its own, is
                    // saved as next month's suspense, dated at the month end and stored in
                    // DebtorsBalance only.
                    grandTotal = sales + cancelFee + gratRetained + commWrittenOff + expenses + levies;
                    // prevApplied, applied and creditNote are added uncapped here, even though
                    // their cells show them capped at 0. debLastBal, taxTotal and allPayments are
                    // not part of the sum.
                    grandTotal += prevApplied + applied + refunds + gratPaid + commPaid + creditNote + expensesApplied;
                    grandTotal += depositFuture + (balance > 0 ? 0 : balance) + newCreditNote;
                    // futureBal is already carried as separately dated entries, so it is removed
                    // from this group's own entry. Example: a grandTotal of 250 with a futureBal
                    // of 200 saves 50, dated pEndDate.
                    if (grandTotal - futureBal != 0)
                    {
                        tSusDetails = new SuspenseDetails();
                        tSusDetails.AccountID = accountID;
                        tSusDetails.ContactID = contactID;
                        tSusDetails.ReservationID = reservationID;
                        tSusDetails.PosTabID = posTabID;
                        tSusDetails.MonthEndID = pMonthEndID;
                        tSusDetails.DateEffective = pEndDate;
                        tSusDetails.CreditNotes = 0;
                        tSusDetails.Deposits = 0;
                        tSusDetails.Payments = 0;
                        tSusDetails.DebtorsBalance = grandTotal - futureBal;
                        lstLastMonthDone.Add(tSusDetails);
                    }
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    // Column 28. This is the last cell of the row, so mRow moves on and the next
                    // group opens.
                    mExcelView.setCellValue(mRow, mCol++, grandTotal);
                    mRow++;
                    // dr's key becomes the open group. The accumulators are zeroed only after the
                    // old row is written. subTotal and appliedAmount are recomputed before each
                    // use, so they are not reset here.
                    accountID = SdlDB.SQLGetId(dr[5]);
                    reservationID = SdlDB.SQLGetId(dr[0]);
                    contactID = SdlDB.SQLGetId(dr[4]);
                    posTabID = SdlDB.SQLGetId(dr[1]);
                    sales = 0;
                    cancelFee = 0;
                    gratRetained = 0;
                    commWrittenOff = 0;
                    expenses = 0;
                    levies = 0;
                    expensesApplied = 0;
                    refunds = 0;
                    gratPaid = 0;
                    commPaid = 0;
                    taxTotal = 0;
                    depositFuture = 0;
                    paidThisMonth = 0;
                    allPayments = 0;
                    balance = 0;
                    applied = 0;
                    forward = 0;
                    prevApplied = 0;
                    creditNote = 0;
                    debBal = 0;
                    newCreditNote = 0;
                    futureBal = 0;
                    debLastBal = 0;
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? reservationID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, accountID <= 0 && reservationID <= 0 && contactID <= 0 && posTabID > 0 ? posTabID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? SdlDB.SQLGetDateTime(dr[2]).ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? SdlDB.SQLGetDateTime(dr[3]).ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, accountID <= 0 && reservationID <= 0 && contactID <= 0 ? "Casual Sale" : SdlDB.SQLGetString(dr[6]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]));
                }
                // Each counted row goes to at most one accumulator, because the first matching
                // branch wins. A positive LevyID beats any product or expense type, and a row
                // matching no branch adds nothing. Tax1 is added for levies, cancellation fees,
                // retained gratuities, sales and written-off commission, and a reduced figure is
                // added for expenses.
                if (SdlDB.SQLGetId(dr[14]) > 0)
                {
                    levies += SdlDB.SQLGetDecimal(dr[8]);
                    taxTotal += SdlDB.SQLGetDecimal(dr[19]);
                }
                else if (SdlDB.SQLGetId(dr[11]) == 3)
                {
                    cancelFee += SdlDB.SQLGetDecimal(dr[8]);
                    taxTotal += SdlDB.SQLGetDecimal(dr[19]);
                }
                else if (((SdlDB.SQLGetId(dr[10]) == 26) || (SdlDB.SQLGetId(dr[11]) == 2)) && SdlDB.SQLGetBoolean(dr[12]) && SdlDB.SQLGetId(dr[13]) <= 0)
                {
                    gratRetained += SdlDB.SQLGetDecimal(dr[8]);
                    taxTotal += SdlDB.SQLGetDecimal(dr[19]);
                }
                else if (SdlDB.SQLGetId(dr[11]) > 0 && SdlDB.SQLGetId(dr[11]) != 3 && SdlDB.SQLGetId(dr[10]) != 26 && SdlDB.SQLGetId(dr[11]) != 2)
                {
                    sales += SdlDB.SQLGetDecimal(dr[8]);
                    taxTotal += SdlDB.SQLGetDecimal(dr[19]);
                }
                else if (Convert.ToBoolean(dr[18]) && SdlDB.SQLGetId(dr[10]) != 13)
                    refunds += SdlDB.SQLGetDecimal(dr[8]);
                else if (SdlDB.SQLGetBoolean(dr[17]) && SdlDB.SQLGetId(dr[10]) == 14)
                {
                    commWrittenOff += SdlDB.SQLGetDecimal(dr[8]);
                    taxTotal += SdlDB.SQLGetDecimal(dr[19]);
                }
                else if (SdlDB.SQLGetId(dr[10]) == 6)
                    commPaid += SdlDB.SQLGetDecimal(dr[8]);
                else if (SdlDB.SQLGetId(dr[10]) == 13 && SdlDB.SQLGetDecimal(dr[8]) < 0)
                    newCreditNote += SdlDB.SQLGetDecimal(dr[8]);
                else if (SdlDB.SQLGetId(dr[10]) > 0 &&
                    (!Convert.ToBoolean(dr[18]) || (SdlDB.SQLGetId(dr[10]) == 13 && SdlDB.SQLGetDecimal(dr[8]) > 0)) &&
                    SdlDB.SQLGetId(dr[10]) != 6 && SdlDB.SQLGetId(dr[10]) != 14)
                {
                    decimal resTotal = 0;
                    decimal transTax = 0;
                    foreach (DataRow drSub in dtAppliedThisMonth.Rows)
                    {
                        if (transID == SdlDB.SQLGetId(drSub[0]))
                            resTotal += SdlDB.SQLGetDecimal(drSub[5]);
                    }
                    if (SdlDB.SQLGetDecimal(dr[19]) != 0)
                        transTax = SdlCache.CalculateTax(resTotal, SdlDB.SQLGetId(dr[22]));
                    expenses += SdlDB.SQLGetDecimal(dr[8]) - resTotal;
                    taxTotal += SdlDB.SQLGetDecimal(dr[19]) - transTax;
                }
                else if (SdlDB.SQLGetId(dr[9]) > 0)
                {
                    appliedAmount = 0;
                    foreach (DataRow drCurr in dtAppliedThisMonth.Rows)
                    {
                        if (transID == SdlDB.SQLGetId(drCurr[0]))
                            appliedAmount += SdlDB.SQLGetDecimal(drCurr[5]);
                    }
                    allPayments += SdlDB.SQLGetDecimal(dr[8]) - appliedAmount;
                    if (SdlDB.SQLGetDateTime(dr[15]).Date > pEndDate.Date)
                    {
                        depositFuture += SdlDB.SQLGetDecimal(dr[8]);
                    }
                    else
                    {
                        paidThisMonth += SdlDB.SQLGetDecimal(dr[8]);
                    }
                }
            }

            // The loop writes a group only when the next one starts, so the last open group is
            // flushed here with the same steps. Any change to the per-group logic has to be made
            // in both places.
            foreach (SuspenseDetails dr1 in lstLastMonthSuspense)
            {
                isResApplied = false;
                if (accountID > 0 && accountID != dr1.AccountID)
                    isResApplied = true;
                else if (accountID > 0 && reservationID != dr1.ReservationID)
                    isResApplied = true;
                else if (accountID <= 0 && contactID != dr1.ContactID)
                    isResApplied = true;
                else if (accountID <= 0 && reservationID != dr1.ReservationID)
                    isResApplied = true;
                else if (reservationID <= 0 && accountID <= 0 && contactID <= 0 && posTabID != dr1.PosTabID)
                    isResApplied = true;
                if (!isResApplied)
                {
                    lstLastMonthApplied.Add(dr1);
                    debLastBal += dr1.DebtorsBalance;
                    if (dr1.DateEffective.Date > pEndDate.Date)
                    {
                        depositFuture += dr1.DebtorsBalance;
                        futureBal += dr1.DebtorsBalance;
                        tSusDetails = new SuspenseDetails();
                        tSusDetails.AccountID = dr1.AccountID;
                        tSusDetails.ContactID = dr1.ContactID;
                        tSusDetails.ReservationID = dr1.ReservationID;
                        tSusDetails.PosTabID = dr1.PosTabID;
                        tSusDetails.MonthEndID = pMonthEndID;
                        tSusDetails.DateEffective = dr1.DateEffective;
                        tSusDetails.CreditNotes = 0;
                        tSusDetails.Deposits = 0;
                        tSusDetails.Payments = 0;
                        tSusDetails.DebtorsBalance = dr1.DebtorsBalance;
                        lstLastMonthDone.Add(tSusDetails);
                    }
                    else if (dr1.DebtorsBalance != 0)
                    {
                        forward += dr1.DebtorsBalance;
                    }
                }
            }
            // Same subTotal as in the loop. The account-only allocation step below also applies
            // only when the final group has a positive account and no reservation.
            subTotal = sales + cancelFee + gratRetained + commWrittenOff + expenses + levies + refunds;
            if ((accountID > 0) && (reservationID <= 0))
            {
                foreach (DataRow dr1 in dtAppliedThisMonth.Rows)
                {
                    if (SdlDB.SQLGetId(dr1[1]) == accountID)
                    {
                        if (SdlDB.SQLGetId(dr1[3]) > 0)
                            paidThisMonth += SdlDB.SQLGetDecimal(dr1[5]) * -1;
                        if (SdlDB.SQLGetId(dr1[4]) > 0)
                            expensesApplied += SdlDB.SQLGetDecimal(dr1[5]) * -1;
                    }
                }
                subTotal += expensesApplied;
            }
            // Applies brought-forward, payments and debBal in the same order as the in-loop flush.
            // See the examples there.
            if (lstLastMonthSuspense.Count > 0)
            {
                balance = subTotal + forward;
                if (balance >= 0)
                    prevApplied = forward;
                else
                    prevApplied = subTotal > 0 ? subTotal * -1 : 0;
            }
            else
            {
                balance = 0;
                forward = 0;
                prevApplied = 0;
            }
            balance += paidThisMonth;
            if (balance >= 0)
                applied = paidThisMonth;
            else if (subTotal + forward > 0)
            {
                applied = (subTotal + forward) * -1;
                balance += subTotal + forward;
            }
            else
            {
                applied = 0;
            }
            balance += debBal;
            if (balance >= 0)
                creditNote = debBal;
            else if ((subTotal + forward + paidThisMonth > 0))
            {
                creditNote = (subTotal + forward + paidThisMonth) * -1;
                balance += paidThisMonth;
            }
            else
            {
                creditNote = 0;
            }
            // mCol is 7 here because the final group's info cells were written when it opened.
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, debLastBal);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, sales);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, cancelFee);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, gratRetained);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, commWrittenOff);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, sales + cancelFee + gratRetained + commWrittenOff);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, expenses);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, levies);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, sales + cancelFee + gratRetained + commWrittenOff + expenses + levies);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, taxTotal);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, allPayments);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, prevApplied > 0 ? 0 : prevApplied);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, applied > 0 ? 0 : applied);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, expensesApplied);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, creditNote > 0 ? 0 : creditNote);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, refunds);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, gratPaid);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, commPaid);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, depositFuture);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, balance > 0 ? 0 : balance);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, newCreditNote);

            // Same closing total as in the loop, so the figures in column 28 and the saved balance
            // follow the same rules.
            grandTotal = sales + cancelFee + gratRetained + commWrittenOff + expenses + levies;
            grandTotal += prevApplied + applied + refunds + gratPaid + commPaid + creditNote + expensesApplied;
            grandTotal += depositFuture + (balance > 0 ? 0 : balance) + newCreditNote;
            // The final group's entry goes into lstLastMonthDone after all earlier groups'
            // entries.
            if (grandTotal - futureBal != 0)
            {
                tSusDetails = new SuspenseDetails();
                tSusDetails.AccountID = accountID;
                tSusDetails.ContactID = contactID;
                tSusDetails.ReservationID = reservationID;
                tSusDetails.PosTabID = posTabID;
                tSusDetails.MonthEndID = pMonthEndID;
                tSusDetails.DateEffective = pEndDate;
                tSusDetails.CreditNotes = 0;
                tSusDetails.Deposits = 0;
                tSusDetails.Payments = 0;
                tSusDetails.DebtorsBalance = grandTotal - futureBal;
                lstLastMonthDone.Add(tSusDetails);
            }
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, grandTotal);

            //Write leftover suspense not applied this month
            futureBal = 0;
            debLastBal = 0;
            first = true;
            hasLeftover = false;
            foreach (SuspenseDetails dr1 in lstLastMonthSuspense)
            {
                // Entries matched in the main pass are already counted in a group row.
                if (lstLastMonthApplied.Contains(dr1))
                    continue;
                // In the movement-only report, a leftover entry is hidden and copied forward
                // unchanged unless it is account-only and that account has an allocation this
                // month. The copy gets SuspenseID -1 and this month end, but keeps its own
                // DateEffective and balance. The full report shows every leftover.
                if (!pFullGL)
                {
                    isResApplied = false;
                    if (dr1.AccountID > 0 && dr1.ReservationID <= 0)
                    {
                        foreach (DataRow drCurr in dtAppliedThisMonth.Rows)
                        {
                            if (SdlDB.SQLGetId(drCurr[1]) == dr1.AccountID)
                                isResApplied = true;
                        }
                    }
                    if (!isResApplied)
                    {
                        tSusDetails = new SuspenseDetails();
                        tSusDetails.Payments = 0;
                        tSusDetails.CreditNotes = 0;
                        tSusDetails.Deposits = 0;
                        tSusDetails.AccountID = dr1.AccountID;
                        tSusDetails.ContactID = dr1.ContactID;
                        tSusDetails.PosTabID = dr1.PosTabID;
                        tSusDetails.ReservationID = dr1.ReservationID;
                        tSusDetails.SuspenseID = -1;
                        tSusDetails.DebtorsBalance = dr1.DebtorsBalance;
                        tSusDetails.DateEffective = dr1.DateEffective;
                        tSusDetails.MonthEndID = pMonthEndID;
                        lstLastMonthDone.Add(tSusDetails);
                        continue;
                    }
                }
                // The first shown leftover moves one row below the final group's row. Suspense
                // entries carry only IDs, so names and dates come from loading the reservation,
                // contact and account records. Here POS ID shows any positive PosTabID.
                if (first)
                {
                    mRow++;
                    hasLeftover = true;
                    first = false;
                    accountID = dr1.AccountID;
                    reservationID = dr1.ReservationID;
                    contactID = dr1.ContactID;
                    posTabID = dr1.PosTabID;
                    mCol = 1;
                    SdhReservation tRes = null;
                    if (reservationID > 0)
                        tRes = SdlDB.DBServer.LoadReservation1(reservationID);
                    SdlContact tContact = null;
                    if (dr1.ContactID > 0)
                        tContact = SdlDB.DBServer.LoadContact(dr1.ContactID);
                    SdlAccount tAccount = null;
                    if (dr1.AccountID > 0)
                        tAccount = SdlDB.DBServer.LoadAccount(dr1.AccountID);
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? reservationID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, posTabID > 0 ? posTabID.ToString() : "");
                    // tRes is loaded only when reservationID > 0, and the same test guards its use.
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? tRes.DateArrival.ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? tRes.DateDeparture.ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, tContact != null ? tContact.Firstname + " " + tContact.Lastname : "");
                    mExcelView.setCellValue(mRow, mCol++, tAccount != null ? tAccount.name : "");
                }
                isMonthTrans = false;
                // Leftover entries are grouped with the same key rule as the main pass, comparing
                // against the entry's IDs.
                if (accountID > 0 && accountID != dr1.AccountID)
                    isMonthTrans = true;
                else if (accountID > 0 && reservationID != dr1.ReservationID)
                    isMonthTrans = true;
                else if (accountID <= 0 && contactID != dr1.ContactID)
                    isMonthTrans = true;
                else if (accountID <= 0 && reservationID != dr1.ReservationID)
                    isMonthTrans = true;
                else if (reservationID <= 0 && accountID <= 0 && contactID <= 0 && posTabID != dr1.PosTabID)
                    isMonthTrans = true;
                // Leftover groups close on the same key rule as the main pass. Only allocations
                // this month can move them: payments go to column 19, expenses to 20 and debBal to
                // 21. Future-dated entries go to column 25 and every other movement column is 0.
                if (isMonthTrans)
                {
                    // These three are zeroed before each flush because only the allocation scan
                    // below sets them in this pass.
                    paidThisMonth = 0;
                    expensesApplied = 0;
                    debBal = 0;
                    if ((accountID > 0) && (reservationID <= 0))
                    {
                        foreach (DataRow drCurr in dtAppliedThisMonth.Rows)
                        {
                            if (SdlDB.SQLGetId(drCurr[1]) == accountID)
                            {
                                if (SdlDB.SQLGetId(drCurr[3]) > 0)
                                    paidThisMonth += SdlDB.SQLGetDecimal(drCurr[5]) * -1;
                                if (SdlDB.SQLGetId(drCurr[4]) > 0)
                                    expensesApplied += SdlDB.SQLGetDecimal(drCurr[5]) * -1;
                            }
                        }
                    }
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, debLastBal);
                    // Eleven zero cells fill columns 8 to 18.
                    for (int i = 1; i <= 11; i++)
                    {
                        mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol++, 0);
                    }
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, paidThisMonth);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, expensesApplied);
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, debBal);
                    // These six cells cover columns 22 to 27, and i == 4 is column 25, the future
                    // deposit column.
                    for (int i = 1; i <= 6; i++)
                    {
                        mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol++, i == 4 ? futureBal : 0);
                    }
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    // The saved balance leaves out futureBal, which is carried as separately dated
                    // entries, while the closing cell adds it back. Example: debLastBal 300 and an
                    // account allocation of 200 with a payment type give paidThisMonth -200, a
                    // saved balance of 100 and a closing cell of 100 plus futureBal.
                    grandTotal = debLastBal + expensesApplied + paidThisMonth + debBal;
                    mExcelView.setCellValue(mRow, mCol++, grandTotal + futureBal);
                    if (grandTotal != 0)
                    {
                        tSusDetails = new SuspenseDetails();
                        tSusDetails.AccountID = accountID;
                        tSusDetails.ContactID = contactID;
                        tSusDetails.ReservationID = reservationID;
                        tSusDetails.PosTabID = posTabID;
                        tSusDetails.MonthEndID = pMonthEndID;
                        tSusDetails.DateEffective = pEndDate;
                        tSusDetails.CreditNotes = 0;
                        tSusDetails.Deposits = 0;
                        tSusDetails.Payments = 0;
                        tSusDetails.DebtorsBalance = grandTotal;
                        lstLastMonthDone.Add(tSusDetails);
                    }
                    // Opens the next leftover group from dr1 on a new row, loading its display
                    // records the same way as the first one.
                    accountID = dr1.AccountID;
                    reservationID = dr1.ReservationID;
                    contactID = dr1.ContactID;
                    posTabID = dr1.PosTabID;
                    mRow++;
                    mCol = 1;
                    SdhReservation tRes = null;
                    if (reservationID > 0)
                        tRes = SdlDB.DBServer.LoadReservation1(reservationID);
                    SdlContact tContact = null;
                    if (dr1.ContactID > 0)
                        tContact = SdlDB.DBServer.LoadContact(dr1.ContactID);
                    SdlAccount tAccount = null;
                    if (dr1.AccountID > 0)
                        tAccount = SdlDB.DBServer.LoadAccount(dr1.AccountID);
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? reservationID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, posTabID > 0 ? posTabID.ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? tRes.DateArrival.ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, reservationID > 0 ? tRes.DateDeparture.ToString("dd/MM/yyyy") : "");
                    mExcelView.setCellValue(mRow, mCol++, tContact != null ? tContact.Firstname + " " + tContact.Lastname : "");
                    mExcelView.setCellValue(mRow, mCol++, tAccount != null ? tAccount.name : "");
                    // These are cleared after the new row opens, so dr1's own amount, added just
                    // below, starts the new group's totals.
                    futureBal = 0;
                    debLastBal = 0;
                }
                // Future-dated leftovers are copied forward as-is and shown in column 25. All
                // others add to the group's opening debtors balance in column 7.
                if (dr1.DateEffective.Date > pEndDate.Date)
                {
                    futureBal += dr1.DebtorsBalance;
                    tSusDetails = new SuspenseDetails();
                    tSusDetails.AccountID = dr1.AccountID;
                    tSusDetails.ContactID = dr1.ContactID;
                    tSusDetails.ReservationID = dr1.ReservationID;
                    tSusDetails.PosTabID = dr1.PosTabID;
                    tSusDetails.MonthEndID = pMonthEndID;
                    tSusDetails.DateEffective = dr1.DateEffective;
                    tSusDetails.CreditNotes = 0;
                    tSusDetails.Deposits = 0;
                    tSusDetails.Payments = 0;
                    tSusDetails.DebtorsBalance = dr1.DebtorsBalance;
                    lstLastMonthDone.Add(tSusDetails);
                }
                else
                    debLastBal += dr1.DebtorsBalance;
            }
            // Flushes the last leftover group the same way as above. This runs only if at least
            // one leftover row was opened.
            if (hasLeftover)
            {
                paidThisMonth = 0;
                expensesApplied = 0;
                debBal = 0;
                if ((accountID > 0) && (reservationID <= 0))
                {
                    foreach (DataRow drCurr in dtAppliedThisMonth.Rows)
                    {
                        if (SdlDB.SQLGetId(drCurr[1]) == accountID)
                        {
                            if (SdlDB.SQLGetId(drCurr[3]) > 0)
                                paidThisMonth += SdlDB.SQLGetDecimal(drCurr[5]) * -1;
                            if (SdlDB.SQLGetId(drCurr[4]) > 0)
                                expensesApplied += SdlDB.SQLGetDecimal(drCurr[5]) * -1;
                        }
                    }
                }
                mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, debLastBal);
                for (int i = 1; i <= 11; i++)
                {
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, 0);
                }
                mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, paidThisMonth);
                mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, expensesApplied);
                mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, debBal);
                for (int i = 1; i <= 6; i++)
                {
                    mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, i == 4 ? futureBal : 0);
                }
                mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                grandTotal = debLastBal + expensesApplied + paidThisMonth + debBal;
                mExcelView.setCellValue(mRow, mCol++, grandTotal + futureBal);
                if (grandTotal != 0)
                {
                    tSusDetails = new SuspenseDetails();
                    tSusDetails.AccountID = accountID;
                    tSusDetails.ContactID = contactID;
                    tSusDetails.ReservationID = reservationID;
                    tSusDetails.PosTabID = posTabID;
                    tSusDetails.MonthEndID = pMonthEndID;
                    tSusDetails.DateEffective = pEndDate;
                    tSusDetails.CreditNotes = 0;
                    tSusDetails.Deposits = 0;
                    tSusDetails.Payments = 0;
                    tSusDetails.DebtorsBalance = grandTotal;
                    lstLastMonthDone.Add(tSusDetails);
                }
            }

            // The totals row goes one below the last written row, with the label in column 6. Each
            // formula sums one column from rowCount to the row above, so leftover rows are
            // included.
            mCol = 6;
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Totals :");
            // The 22 formulas cover columns 7 to 28. C# evaluates arguments left to right, so the
            // target, start and end column all receive the same mCol before it is incremented.
            for (int i = 1; i <= 22; i++)
                mExcelView.setCellSumFormula(mRow, mCol, rowCount, mCol, mRow - 1, mCol++, 0);
            // The workbook is shown before any save. The save below runs only when pSaveGLRecon is
            // true and passes every collected entry for this month end.
            mExcelView.showExcel();

            if (pSaveGLRecon)
                SdlDB.DBServer.SaveGL(lstLastMonthDone, pMonthEndID);
        }

        /// <summary>
        /// This writes the active venue name as the header row of the report
        /// </summary>
        private void printEstHeaderInfo()
        {
            // Expects mExcelView to exist and mRow to point at the target row. It resets mCol to 1
            // and leaves mRow one row below the venue name.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
        }

        /// <summary>
        /// This creates and excel sheet that displays all the existing GL Reconciliation codes as configured on the system.
        /// The sheet is divided into sections, products, levies, payment types and expense types
        /// </summary>
        public static void RunGLCodeReport()
        {
            // This report stands alone: it uses its own workbook and local counters and does not
            // touch the instance fields.
            ClosedXML tGLCodeInfo = new ClosedXML("GL Codes");
            tGLCodeInfo.setHeader("");
            // The description is written on row 5. The sections start at a fixed row 7 through
            // tRowFirst, and tRow is not read again.
            int tRow = 5;
            int tCol = 1;
            tGLCodeInfo.setCellValue(tRow++, tCol, ("This report will display all existing GL Reconciliation codes"
                + " and is divided into the sections products, levies, payment types and expense types."));
            tRow++;

            #region Products

            // GetGLCodeID takes the product, payment type, expense type and levy IDs in that
            // order. Each section fills one position and passes -1 in the other three.
            int tRowFirst = 7, tColFirst = 1, tGLAccountId = -1;
            tGLCodeInfo.setCellValue(tRowFirst, 1, "Products");
            tGLCodeInfo.setRowFontBold(tRowFirst);
            tRowFirst++;
            tGLCodeInfo.setRowFontBold(tRowFirst);
            // Each section writes the same five headers with the same widths and font size 8, so
            // all four sections share one column layout.
            tGLCodeInfo.setColWidth(tColFirst, 19);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Lordalia Product Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 15);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 20);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Description");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 16);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Enforced Account");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 18);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Reverse Account");
            tColFirst++;
            tRowFirst++;
            tColFirst = 1;

            // Only active products are listed. Each row shows the name plus the account code,
            // description, enforced account and reverse account looked up by the one GL code ID.
            foreach (SdhProduct tProduct in SdlCache.Products)
            {
                if (tProduct.IsActive)
                {
                    tGLAccountId = SdlDB.DBServer.GetGLCodeID(tProduct.ProductID, -1, -1, -1);
                    tGLCodeInfo.setColAlignment(1, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(2, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(3, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(4, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(5, HorizontalAlignment.Left);
                    tGLCodeInfo.setCellValue(tRowFirst, 1, tProduct.Name);
                    tGLCodeInfo.setCellValue(tRowFirst, 2, SdlDB.DBServer.GetGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 3, SdlDB.DBServer.GetGLAccountDescription(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 4, SdlDB.DBServer.GetDefaultGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 5, SdlDB.DBServer.GetReverseAccount(tGLAccountId));
                    tRowFirst++;
                }
            }

            #endregion

            #region Levies

            // One blank row separates the sections, and the next section header follows it.
            tRowFirst++;
            tGLCodeInfo.setCellValue(tRowFirst, 1, "Levies");
            tGLCodeInfo.setRowFontBold(tRowFirst);
            tRowFirst++;
            tColFirst = 1;

            tGLCodeInfo.setRowFontBold(tRowFirst);
            tGLCodeInfo.setColWidth(tColFirst, 19);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Lordalia Product Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 15);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 20);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Description");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 16);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Enforced Account");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 18);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Reverse Account");
            tColFirst++;
            tRowFirst++;
            tColFirst = 1;

            foreach (LevyInfo tLevy in SdlCache.Levies)
            {
                if (tLevy.mIsActive)
                {
                    // Levies go in the fourth position of the lookup.
                    tGLAccountId = SdlDB.DBServer.GetGLCodeID(-1, -1, -1, tLevy.mLevyID);
                    tGLCodeInfo.setColAlignment(1, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(2, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(3, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(4, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(5, HorizontalAlignment.Left);
                    tGLCodeInfo.setCellValue(tRowFirst, 1, tLevy.mName);
                    tGLCodeInfo.setCellValue(tRowFirst, 2, SdlDB.DBServer.GetGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 3, SdlDB.DBServer.GetGLAccountDescription(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 4, SdlDB.DBServer.GetDefaultGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 5, SdlDB.DBServer.GetReverseAccount(tGLAccountId));
                    tRowFirst++;
                }
            }

            #endregion

            #region Payments

            // The payment types section uses the same layout and starts after the last levy row.
            tRowFirst++;
            tGLCodeInfo.setCellValue(tRowFirst, 1, "Payment Types");
            tGLCodeInfo.setRowFontBold(tRowFirst);
            tRowFirst++;
            tColFirst = 1;

            tGLCodeInfo.setRowFontBold(tRowFirst);
            tGLCodeInfo.setColWidth(tColFirst, 19);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Lordalia Product Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 15);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 20);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Description");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 16);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Enforced Account");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 18);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Reverse Account");
            tColFirst++;
            tRowFirst++;
            tColFirst = 1;

            foreach (SdlPaymentType tPaymentType in SdlCache.Payments)
            {
                if (tPaymentType.IsActive)
                {
                    // Payment types go in the second position of the lookup.
                    tGLAccountId = SdlDB.DBServer.GetGLCodeID(-1, tPaymentType.PaymentTypeID, -1, -1);
                    tGLCodeInfo.setColAlignment(1, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(2, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(3, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(4, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(5, HorizontalAlignment.Left);
                    tGLCodeInfo.setCellValue(tRowFirst, 1, tPaymentType.Name);
                    tGLCodeInfo.setCellValue(tRowFirst, 2, SdlDB.DBServer.GetGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 3, SdlDB.DBServer.GetGLAccountDescription(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 4, SdlDB.DBServer.GetDefaultGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 5, SdlDB.DBServer.GetReverseAccount(tGLAccountId));
                    tRowFirst++;
                }
            }

            #endregion

            #region Expenses

            // The expense types section follows the payment types in the same layout.
            tRowFirst++;
            tGLCodeInfo.setCellValue(tRowFirst, 1, "Expenses Types");
            tGLCodeInfo.setRowFontBold(tRowFirst);
            tRowFirst++;
            tColFirst = 1;

            tGLCodeInfo.setRowFontBold(tRowFirst);
            tGLCodeInfo.setColWidth(tColFirst, 19);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Lordalia Product Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 15);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Code");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 20);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "GL Account Description");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 16);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Enforced Account");
            tColFirst++;
            tGLCodeInfo.setColWidth(tColFirst, 18);
            tGLCodeInfo.setColFontSize(tColFirst, 8);
            tGLCodeInfo.setCellValue(tRowFirst, tColFirst, "Reverse Account");
            tColFirst++;
            tRowFirst++;
            tColFirst = 1;

            foreach (SdlExpenseType tExpenseType in SdlCache.ExpenseTypes)
            {
                if (tExpenseType.IsActive)
                {
                    // Expense types go in the third position of the lookup.
                    tGLAccountId = SdlDB.DBServer.GetGLCodeID(-1, -1, tExpenseType.ExpenseTypeID, -1);
                    tGLCodeInfo.setColAlignment(1, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(2, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(3, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(4, HorizontalAlignment.Left);
                    tGLCodeInfo.setColAlignment(5, HorizontalAlignment.Left);
                    tGLCodeInfo.setCellValue(tRowFirst, 1, tExpenseType.Name);
                    tGLCodeInfo.setCellValue(tRowFirst, 2, SdlDB.DBServer.GetGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 3, SdlDB.DBServer.GetGLAccountDescription(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 4, SdlDB.DBServer.GetDefaultGLAccount(tGLAccountId));
                    tGLCodeInfo.setCellValue(tRowFirst, 5, SdlDB.DBServer.GetReverseAccount(tGLAccountId));
                    tRowFirst++;
                }
            }

            #endregion Expenses

            // Shows the finished GL code sheet. Nothing from this report is saved.
            tGLCodeInfo.showExcel();
        }

    }
}
