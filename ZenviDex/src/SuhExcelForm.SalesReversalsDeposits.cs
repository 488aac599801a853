/*
 * Writes report sections into a spreadsheet view: casual sales, reversed transactions, a monthly
 * deposit reconciliation and outstanding deposits. Report methods print a title and header, then
 * call detail helpers. These helpers append a caller-supplied column and condition fragment to a
 * fixed SQL query, bind the start and end dates as parameters, and write one spreadsheet row per
 * record. They all share the cursor fields mRow and mCol, so each helper starts where the previous
 * one stopped and leaves mRow on the next free row. Section totals pass between methods through
 * fields such as mTotalAmount, mTotalDepAmount and mTotalReceived, so the methods that fill them
 * must run before those that read them.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using DorraVan;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;



namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;

    public partial class SuhExcelForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Writes the casual sales report as a run of blocks. Each block is one
        /// getEffCasualSalesDetails call that prints its own rows and total: one block for all
        /// product and levy rows, then one per payment type and one per expense type. Each cached
        /// list only gates its section; a null list skips it, and a null expense list ends the
        /// report there.
        /// </summary>
        private void CasualSales()
        {
            string pWhereStr = "";
            string pSelectStr = "";
            this.printEstHeaderInfo();
            this.printReportName("Casual Sales Report for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
            this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all recorded Casual Sales (Cash Sales), that do not appear on a reservation or on any accounts.");
            ++this.mRow;
            this.mExcelView.setCellValue(this.mRow, this.mCol, "The effective date of the Casual Sale must fall between the user specified time period.");
            ++this.mRow;
            // The mRow++ inside the call followed by ++mRow leaves one blank row between the
            // description and the column header.
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Included are the dates of the sales, the product sold, the transaction description, amounts and the user.");
            ++this.mRow;
            this.printCasualSalesHeader();
            // The product block is a single query rather than a loop: the cached list is only
            // checked for null, and rows with a levy but no product are included in it too.
            if (SdlCache.Products != null)
            {
                pSelectStr = " T.ProductID, ";
                // The ORDER BY sits in the where fragment because the fragment is appended last to
                // the query; any condition placed after it would break the SQL.
                pWhereStr = " AND (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL)  ORDER BY T.ProductID";
                this.getEffCasualSalesDetails(this.mStartDate, this.mEndDate, pSelectStr, pWhereStr, TypeSelectionConsts.byProduct);
            }
            if (SdlCache.Payments != null)
            {
                pSelectStr = " T.PaymentTypeID, ";
                foreach (SdlPaymentType payment in SdlCache.Payments)
                {
                    // ProductID IS NULL keeps rows already shown in the product block out of the
                    // payment blocks, so one transaction is not listed twice. Each payment type
                    // runs its own query and so gets its own total row.
                    pWhereStr = " AND T.PaymentTypeID = " + payment.PaymentTypeID + " AND T.ProductID IS NULL ";
                    this.getEffCasualSalesDetails(this.mStartDate, this.mEndDate, pSelectStr, pWhereStr, TypeSelectionConsts.byPayment);
                }
            }
            if (SdlCache.ExpenseTypes == null)
                return;
            pSelectStr = " T.ExpenseTypeID, ";
            foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
            {
                // Expense types with these three IDs are skipped and get no block. Every other
                // type gets one query; when that query returns no rows, nothing is printed for it.
                if (expenseType.ExpenseTypeID != 27 && expenseType.ExpenseTypeID != 28 && expenseType.ExpenseTypeID != 29)
                {
                    pWhereStr = " AND T.ExpenseTypeID = " + expenseType.ExpenseTypeID + " AND T.ProductID IS NULL ";
                    this.getEffCasualSalesDetails(this.mStartDate, this.mEndDate, pSelectStr, pWhereStr, TypeSelectionConsts.byExpense);
                }
            }
        }

        /// <summary>
        /// Queries cash-sale transactions for one block and writes them from the current mRow,
        /// leaving mRow on the first free row after the block. The caller's select fragment must
        /// add exactly one column, because rows are read by position: 0 and 1 are dates, 2 is the
        /// type ID, 3 comments, 4 amount, 5 user and 6 invoice ID.
        /// </summary>
        private void getEffCasualSalesDetails(
          DateTime pStartDate,
          DateTime pEndDate,
          string pSelectStr,
          string pWhereStr,
          TypeSelectionConsts pTypeSelection)
        {
            // Stretches the end to the last second of its day so the whole end day counts: an end
            // of 31/03 10:15 becomes 31/03 23:59:59.
            pEndDate = pEndDate.Date.AddDays(1.0).AddSeconds(-1.0);
            try
            {
                // Beyond non-cancelled cash sales at the active venue, the two POS tab subqueries
                // drop sales whose tab carries an external reservation or account. A transaction
                // with no matching tab yields no subquery row, which is NULL and so passes. The
                // last column is one ID of a non-cancelled invoice linked to the transaction, or
                // NULL.
                string CmdString = "SELECT  T.DateEffective, T.DateCreated," + pSelectStr + " T.Comments, T.Amount, T.UserID, (SELECT TOP 1 I.InvoiceID FROM SxInvoiceTransaction I WITH (NOLOCK) WHERE I.TransactionID = T.TransactionID AND I.IsCancelled = " + SdlDB.SQLBoolean(false) + ") FROM SdTransactions T WHERE T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate AND T.Cancel_TransactionID IS NULL AND T.VenueID=" + SdlCache.ActiveVenueID + " AND T.IsCashSale = " + SdlDB.SQLBoolean(true) + " AND (T.ReservationID IS NULL AND T.AccountID IS NULL) AND ((SELECT P.ExternalReservationID FROM SdPosTabs P (NOLOCK) WHERE P.PosTabID = T.POSTabID) IS NULL) AND ((SELECT P.ExternalAccountID FROM SdPosTabs P (NOLOCK) WHERE P.PosTabID = T.POSTabID) IS NULL) " + pWhereStr;
                List<DBParam> dbParamList = new List<DBParam>()
                {
                    new DBParam() { Name = "@StartDate", DBType = DbType.DateTime, Value = pStartDate },
                    new DBParam() { Name = "@EndDate", DBType = DbType.DateTime, Value = pEndDate }
                };
                DataTable pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(CmdString, dbParamList));
                // Reset on every call, so each block totals only its own rows.
                this.mTotalAmount = 0.0M;
                int rowCount = 0;
                this.mCol = 1;
                foreach (DataRow pRow in (InternalDataCollectionBase)pTable.Rows)
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(pRow[0]).ToString());
                    ++this.mCol;
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(pRow[1]).ToString());
                    ++this.mCol;
                    // The type column is written only for these three selections; any other value
                    // would shift comments, amount, user and invoice one column left.
                    if (pTypeSelection == TypeSelectionConsts.byProduct)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetProductName(SdlDB.SQLGetId(pRow[2])));
                        ++this.mCol;
                    }
                    else if (pTypeSelection == TypeSelectionConsts.byPayment)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetPaymentTypeDescription(SdlDB.SQLGetId(pRow[2])));
                        ++this.mCol;
                    }
                    else if (pTypeSelection == TypeSelectionConsts.byExpense)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetExpenseTypeDescription(SdlDB.SQLGetId(pRow[2])));
                        ++this.mCol;
                    }
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(pRow[3]).Trim());
                    ++this.mCol;
                    this.mTotalAmount += SdlDB.SQLGetDecimal(pRow[4]);
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDecimal(pRow[4]));
                    ++this.mCol;
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.DisplayName(SdlDB.SQLGetId(pRow[5])));
                    ++this.mCol;
                    // The invoice cell is the last column, so mCol is reset to 1 below instead of
                    // advanced.
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(pRow[6]).Trim());
                    ++this.mRow;
                    this.mCol = 1;
                    ++rowCount;
                }
                // An empty result prints nothing, not even a total, so the caller's mRow is left
                // unchanged.
                if (rowCount <= 0)
                    return;
                // Columns 4 and 5 match the comments and amount columns of a row that has a type
                // column, so the label sits beside the amount total. Two row advances follow,
                // leaving one blank row before the next block.
                this.mCol = 4;
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Total");
                ++this.mCol;
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mTotalAmount);
                ++this.mCol;
                this.mExcelView.setRowFontBold(this.mRow);
                ++this.mRow;
                ++this.mRow;
            }
            catch (Exception ex)
            {
                // Rethrows with the same message, keeping the original exception as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Prints four sections (products, levies, payments and expenses), each with a bold label,
        /// the reversal header and one getDateChangedReversedTransDetails call. That call writes
        /// nothing for an empty result. Each section therefore compares mRow with the row saved
        /// before the call to detect that no rows were found, and prints a placeholder line
        /// instead.
        /// </summary>
        private void ReversedTransDetailed()
        {
            this.printEstHeaderInfo();
            this.printReportName("Reversed Transactions for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
            this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all reversed transactions, displayed with the user who was responsible for reversing the transaction, as well as the amount that was reversed and the reasons for reversing the transaction.");
            ++this.mRow;
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Transactions are divided into the different categories: Products, Levies, Payments and Expenses for easier navigation.");
            ++this.mRow;
            // The select fragment starts with a comma because the base query appends it straight
            // after the DateChanged column.
            string pSelectStr = ",SdTransactions.ProductID";
            string str = " AND SdTransactions.ProductID IS NOT NULL ORDER BY ProductID ";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, 1, "Products :");
            this.printReversedTransactionsHeader();
            // Saved so the check below can tell whether any row or total was written.
            int productsStartRow = this.mRow;
            this.getDateChangedReversedTransDetails(this.mStartDate, this.mEndDate, pSelectStr, str, TypeSelectionConsts.byProduct);
            if (productsStartRow == this.mRow)
                this.mExcelView.setCellValue(this.mRow++, 1, "No reversed transactions found.");
            // Leaves a blank row between sections.
            ++this.mRow;
            pSelectStr = ",SdTransactions.LevyID";
            str = " AND SdTransactions.LevyID IS NOT NULL ORDER BY LevyID ";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, 1, "Levies :");
            this.printReversedTransactionsHeader();
            int leviesStartRow = this.mRow;
            this.getDateChangedReversedTransDetails(this.mStartDate, this.mEndDate, pSelectStr, str, TypeSelectionConsts.byLevy);
            if (leviesStartRow == this.mRow)
                this.mExcelView.setCellValue(this.mRow++, 1, "No reversed transactions found.");
            ++this.mRow;
            pSelectStr = ",SdTransactions.PaymentTypeID";
            str = " AND SdTransactions.PaymentTypeID IS NOT NULL ORDER BY PaymentTypeID ";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, 1, "Payments :");
            this.printReversedTransactionsHeader();
            int paymentsStartRow = this.mRow;
            this.getDateChangedReversedTransDetails(this.mStartDate, this.mEndDate, pSelectStr, str, TypeSelectionConsts.byPayment);
            if (paymentsStartRow == this.mRow)
                this.mExcelView.setCellValue(this.mRow++, 1, "No reversed transactions found.");
            ++this.mRow;
            pSelectStr = ",SdTransactions.ExpenseTypeID";
            str = " AND SdTransactions.ExpenseTypeID IS NOT NULL ORDER BY ExpenseTypeID ";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, 1, "Expenses :");
            this.printReversedTransactionsHeader();
            int expensesStartRow = this.mRow;
            this.getDateChangedReversedTransDetails(this.mStartDate, this.mEndDate, pSelectStr, str, TypeSelectionConsts.byExpense);
            // The last section uses an early return instead of an if block; the effect matches the
            // three sections above.
            if (expensesStartRow != this.mRow)
                return;
            this.mExcelView.setCellValue(this.mRow++, 1, "No reversed transactions found.");
        }

        /// <summary>
        /// Lists reversed transactions, those with a Cancel_TransactionID, whose DateChanged falls
        /// in the range. It writes ten columns per row from mRow and a total after them. Rows are
        /// read by position, so pSelectStr must add exactly one column, at index 5 between
        /// DateChanged and Comments.
        /// </summary>
        private void getDateChangedReversedTransDetails(
          DateTime pStartDate,
          DateTime pEndDate,
          string pSelectStr,
          string pWhereStr,
          TypeSelectionConsts pTypeSelection)
        {
            // Same end-of-day stretch as in the casual sales helper, applied here to DateChanged.
            pEndDate = pEndDate.Date.AddDays(1.0).AddSeconds(-1.0);
            try
            {
                var pCmdString = "SELECT  SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.DateEffective,SdTransactions.DateCreated,SdTransactions.DateChanged" + pSelectStr + ",SdTransactions.Comments,SdTransactions.Amount,SdTransactions.Change_UserID,SdTransactions.ChangeReason FROM SdTransactions WITH (NOLOCK) WHERE     SdTransactions.DateChanged >= @StartDate AND SdTransactions.DateChanged <= @EndDate AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID + " " + pWhereStr;
                List<DBParam> pSqlParams = new List<DBParam>()
                {
                    new DBParam() { Name = "@StartDate", DBType = DbType.DateTime, Value = pStartDate },
                    new DBParam() { Name = "@EndDate", DBType = DbType.DateTime, Value = pEndDate }
                };
                DataTable pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pCmdString, pSqlParams));
                this.mTotalAmount = 0.0M;
                int rowCount = 0;
                this.mCol = 1;
                decimal pAmount = 0;
                foreach (DataRow pRow in (InternalDataCollectionBase)pTable.Rows)
                {
                    // Reservation and account cells are left empty when the ID is not positive,
                    // but the column still advances so later cells stay aligned.
                    if (SdlDB.SQLGetId(pRow[0]) > 0)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetId(pRow[0]));
                        ++this.mCol;
                    }
                    else
                    {
                        ++this.mCol;
                    }
                    if (SdlDB.SQLGetId(pRow[1]) > 0)
                    {
                        // The account name comes from a separate database call for each row that
                        // has an account.
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(pRow[1])));
                        ++this.mCol;
                    }
                    else
                    {
                        ++this.mCol;
                    }
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(pRow[2]).ToString());
                    ++this.mCol;
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(pRow[3]).ToString());
                    ++this.mCol;
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(pRow[4]).ToString());
                    ++this.mCol;
                    // The product test is a standalone if and the other three form their own
                    // chain; since the values differ, each of the four selections writes exactly
                    // one type column.
                    if (pTypeSelection == TypeSelectionConsts.byProduct)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetProductName(SdlDB.SQLGetId(pRow[5])));
                        ++this.mCol;
                    }
                    if (pTypeSelection == TypeSelectionConsts.byLevy)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetLevyName(SdlDB.SQLGetId(pRow[5])));
                        ++this.mCol;
                    }
                    else if (pTypeSelection == TypeSelectionConsts.byPayment)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetPaymentTypeDescription(SdlDB.SQLGetId(pRow[5])));
                        ++this.mCol;
                    }
                    else if (pTypeSelection == TypeSelectionConsts.byExpense)
                    {
                        this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.GetExpenseTypeDescription(SdlDB.SQLGetId(pRow[5])));
                        ++this.mCol;
                    }
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(pRow[6]).Trim());
                    ++this.mCol;
                    // Read once into pAmount so the cell and the running total use the same value.
                    pAmount = SdlDB.SQLGetDecimal(pRow[7]);
                    this.mExcelView.setCellValue(this.mRow, this.mCol, pAmount);
                    ++this.mCol;
                    this.mTotalAmount += pAmount;
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.DisplayName(SdlDB.SQLGetId(pRow[8])));
                    ++this.mCol;
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(pRow[9]).Trim());
                    ++this.mCol;
                    ++this.mRow;
                    this.mCol = 1;
                    ++rowCount;
                }
                // No rows means no total line, which the caller's row comparison relies on.
                if (rowCount <= 0)
                    return;
                // Columns 7 and 8 put the label just before the amount column of a row that has a
                // type column.
                this.mCol = 7;
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Total");
                ++this.mCol;
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mTotalAmount);
                ++this.mCol;
                this.mExcelView.setRowFontBold(this.mRow);
                ++this.mRow;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a reconciliation across six sheets, one per movement, then writes a summary on
        /// the first sheet. Each sheet method writes from row 1, and the ones shown here store
        /// their section total in a field. The summary reads those fields, so every sheet must be
        /// filled before the summary is written.
        /// </summary>
        private void MonthlyDepositDetails(bool includeRefunds)
        {
            // mCol is set to 1 here, and each sheet method shown below also ends with mCol at 1,
            // so every sheet starts in column 1.
            this.mRow = this.mCol = 1;
            this.mExcelView.addSheet("Deposits BF");
            this.mRow = 1;
            this.getDepositsBF(includeRefunds);
            this.mExcelView.addSheet("Deposits Received");
            this.mRow = 1;
            this.getAllDepositsReceived(includeRefunds);
            this.mExcelView.addSheet("Deposits Received (Applied before " + this.mStartDate.ToString("dd/MM/yyyy") + ")");
            this.mRow = 1;
            this.getAllDepositsReceivedStartDate(includeRefunds);
            this.mExcelView.addSheet("Deposits Applied (Received after " + this.mEndDate.ToString("dd/MM/yyyy") + ")");
            this.mRow = 1;
            this.getAllDepositsAppliedEndDate(includeRefunds);
            this.mExcelView.addSheet("Deposits Applied");
            this.mRow = 1;
            this.getAllDepositsApplied(includeRefunds);
            this.mExcelView.addSheet("Deposits CF");
            this.mRow = 1;
            this.getDepositsCF(includeRefunds);
            // Returns to sheet 1 and resets the cursor to write the summary there.
            this.mExcelView.setActiveSheet(1);
            this.mRow = this.mCol = 1;
            this.printEstHeaderInfo();
            this.printReportName("Deposits on hand at month end for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
            this.mCol = 1;
            // Summary layout: label in column 1, the word Plus, Minus or Equals in column 2, and
            // the amount in column 3, which carries the currency format.
            this.mExcelView.setColWidth(1, 40);
            this.mExcelView.setColWidth(2, 8);
            this.mExcelView.setColWidth(3, 20);
            this.mExcelView.setColFormat(3, this.mExcelView.getCurrencyFormat());
            this.mCol = 1;
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Deposits Brought Forward");
            ++this.mCol;
            // The brought-forward row has no sign word; the mCol-- has no effect because mCol is
            // reset on the next line.
            this.mExcelView.setCellValue(this.mRow++, this.mCol--, this.mTotalBF);
            this.mCol = 1;
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Deposits Received");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Plus");
            this.mExcelView.setCellValue(this.mRow++, this.mCol, this.mTotalReceived);
            this.mCol = 1;
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Deposits Received (Applied before " + this.mStartDate.ToString("dd/MM/yyyy") + ")");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Minus");
            this.mExcelView.setCellValue(this.mRow++, this.mCol, this.mTotalReceivedStartDate);
            this.mCol = 1;
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Deposits Applied (Received after " + this.mEndDate.ToString("dd/MM/yyyy") + ")");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Plus");
            this.mExcelView.setCellValue(this.mRow++, this.mCol, this.mTotalAppliedEndDate);
            this.mCol = 1;
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Deposits Applied");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Minus");
            this.mExcelView.setCellValue(this.mRow++, this.mCol, this.mTotalApplied);
            this.mCol = 1;
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Deposits Carried Forward");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Equals");
            // Example: 1000 brought forward + 500 received - 100 received but applied before the
            // start + 50 applied but received after the end - 400 applied - 0 refunded gives 1050.
            // mTotalRefunded is subtracted here although the summary prints no row for it.
            decimal depositsCarriedForward = this.mTotalBF + this.mTotalReceived - this.mTotalReceivedStartDate + this.mTotalAppliedEndDate - this.mTotalApplied - this.mTotalRefunded;
            this.mExcelView.setCellValue(this.mRow++, this.mCol, depositsCarriedForward);
        }

        /// <summary>
        /// Writes the estate header, then the outstanding deposits section with its own title and
        /// date range.
        /// </summary>
        private void OutstandingDeposits()
        {
            this.printEstHeaderInfo();
            this.getAllDepositsOutstanding();
        }

        /// <summary>
        /// Writes a bold Total row at mTotalDepAmountCol and returns the total. It zeroes
        /// mTotalDepAmount so the next section starts from zero. Callers store the returned value
        /// in their own field, so that value is whatever mTotalDepAmount held after the section's
        /// detail call.
        /// </summary>
        private decimal printDepositTotals()
        {
            decimal total = this.mTotalDepAmount;
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, 1, "Total");
            this.mExcelView.setCellValue(this.mRow++, this.mTotalDepAmountCol, this.mTotalDepAmount);
            this.mTotalDepAmount = 0.0M;
            return total;
        }

        /// <summary>
        /// Picks the date range for the outstanding deposits query from the report type and radio
        /// buttons, prints the title and header, then passes the range to
        /// getOutstandingDepositDetails.
        /// </summary>
        private void getAllDepositsOutstanding()
        {
            DateTime pStartDate = this.mStartDate;
            DateTime pEndDate = this.mEndDate;
            if (this.mReportName == ReportName.DepositsOutstanding)
            {
                if (this.CurrentRadioButton.Checked)
                {
                    // SqlDateTime.MinValue is the earliest value SQL Server's datetime type
                    // accepts, so a DateTime parameter built from it stays in range, which
                    // DateTime.MinValue would not.
                    pStartDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                    pEndDate = DateTime.Today;
                }
                else if (this.AllRadioButton.Checked)
                {
                    pStartDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                    // The All option is open-ended, and the check below keeps MaxValue unchanged.
                    pEndDate = DateTime.MaxValue;
                }
                else if (this.MonthlyRadioButton.Checked)
                {
                    // Monthly covers the calendar month of the picker: a value of 15/02/2024 gives
                    // 01/02/2024 to 29/02/2024, which is then stretched below to 23:59:59.
                    pStartDate = new DateTime(this.fromDatePicker.Value.Year, this.fromDatePicker.Value.Month, 1);
                    pEndDate = pStartDate.AddMonths(1);
                    pEndDate = pEndDate.AddDays(-1.0);
                }
                // Adding a day to DateTime.MaxValue would throw ArgumentOutOfRangeException, so
                // the end-of-day stretch is skipped for it. When no radio button is checked, the
                // report's own end date is stretched the same way.
                if (pEndDate != DateTime.MaxValue)
                {
                    pEndDate = pEndDate.Date;
                    pEndDate = pEndDate.AddDays(1.0);
                    pEndDate = pEndDate.AddSeconds(-1.0);
                }
            }
            else
            {
                // For any other report the range is widened by twenty years each way around the
                // report dates.
                pStartDate = this.mStartDate.AddYears(-20);
                pEndDate = this.mEndDate.AddYears(20);
            }
            string titleText = "Outstanding Deposit Details form ";
            // The title always shows the picker's month, whatever range was chosen above.
            DateTime fromDate = this.fromDatePicker.Value;
            fromDate = fromDate.Date;
            string monthText = fromDate.ToString("MMMM  yyyy");
            this.printReportName(titleText + monthText);
            this.printDepositOutstandingDetailsHeader();
            this.mCol = 1;
            this.getOutstandingDepositDetails(pStartDate, pEndDate);
        }

        /// <summary>
        /// Fills the Deposits Received sheet and stores its total in mTotalReceived for the
        /// summary.
        /// </summary>
        private void getAllDepositsReceived(bool includeRefunds)
        {
            string pWhereStr = "";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Deposits Received");
            ++this.mRow;
            this.printDepositDetailsHeader(includeRefunds);
            // This sheet holds all deposits created in the period. Those effective before the
            // start are also listed on the next sheet, which the summary subtracts.
            pWhereStr = " AND SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate";
            // With refunds, the general detail query runs with no extra join; without them, a
            // separate helper runs with the same date filter.
            if (includeRefunds)
                this.getDepositDetails(this.mStartDate, this.mEndDate, "", pWhereStr);
            else
                this.getNoRefundsDetails(this.mStartDate, this.mEndDate, pWhereStr);
            this.mTotalReceived = this.printDepositTotals();
            ++this.mRow;
            this.mCol = 1;
        }

        /// <summary>
        /// Lists deposits created in the period but effective before its start. They also appear on
        /// the Deposits Received sheet, so the summary subtracts this total to keep them out of the
        /// period's movements. For a March report, a deposit created 10/03 and effective 25/02 sits
        /// on both sheets and nets to zero.
        /// </summary>
        private void getAllDepositsReceivedStartDate(bool includeRefunds)
        {
            string pWhereStr = "";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Deposits Received (Applied before " + this.mStartDate.ToString("dd/MM/yyyy") + ")");
            ++this.mRow;
            this.printDepositDetailsHeader(includeRefunds);
            pWhereStr = " AND SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate AND SdTransactions.DateEffective < @StartDate";
            if (includeRefunds)
                this.getDepositDetails(this.mStartDate, this.mEndDate, "", pWhereStr);
            else
                this.getNoRefundsDetails(this.mStartDate, this.mEndDate, pWhereStr);
            this.mTotalReceivedStartDate = this.printDepositTotals();
            ++this.mRow;
            this.mCol = 1;
        }

        /// <summary>
        /// Lists deposits created after the period end but effective within it, which Deposits
        /// Received does not include, so the summary adds this total. For a March report, a deposit
        /// created 05/04 and effective 28/03 lands here.
        /// </summary>
        private void getAllDepositsAppliedEndDate(bool includeRefunds)
        {
            string pWhereStr = "";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Deposits Applied (Received after " + this.mEndDate.ToString("dd/MM/yyyy") + ")");
            ++this.mRow;
            this.printDepositDetailsHeader(includeRefunds);
            pWhereStr = " AND SdTransactions.DateCreated > @EndDate AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";
            if (includeRefunds)
                this.getDepositDetails(this.mStartDate, this.mEndDate, "", pWhereStr);
            else
                this.getNoRefundsDetails(this.mStartDate, this.mEndDate, pWhereStr);
            this.mTotalAppliedEndDate = this.printDepositTotals();
            ++this.mRow;
            this.mCol = 1;
        }

        /// <summary>
        /// Lists deposits created in the period on accounts whose AccountTypeID is 2 or 7, and
        /// stores the total in mTotalReceived, overwriting any earlier value.
        /// </summary>
        private void getAccDepositsReceived()
        {
            string pWhereStr = "";
            string pJoinStr = "";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Account Deposits Received");
            ++this.mRow;
            this.printDepositDetailsHeader(true);
            // Both joins are outer, so a transaction whose account row is not found gets a NULL
            // AccountTypeID.
            pJoinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID  = SdTransactions.AccountID  LEFT OUTER JOIN SdlAccountTypes ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            // A NULL AccountTypeID matches neither this test nor the <> tests in
            // getCompDepositsReceived, because SQL comparisons with NULL are not true; such rows
            // appear in neither list.
            string pAccountTypeStr = " AND SdTransactions.AccountID IS NOT NULL  AND ( " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = " + 2.ToString() + " OR " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID    = " + 7.ToString() + " ) ";
            pWhereStr = pAccountTypeStr + " AND SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate ORDER BY SdlPaymentTypes.Name, SdTransactions.DateCreated";
            this.getDepositDetails(this.mStartDate, this.mEndDate, pJoinStr, pWhereStr);
            this.mTotalReceived = this.printDepositTotals();
            ++this.mRow;
            this.mCol = 1;
        }

        /// <summary>
        /// Same join and date filter as getAccDepositsReceived, but for accounts of every type
        /// other than 2 and 7. It also writes mTotalReceived, so whichever of the two runs last
        /// sets that value.
        /// </summary>
        private void getCompDepositsReceived()
        {
            string pWhereStr = "";
            string pJoinStr = "";
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Account Deposits Received");
            ++this.mRow;
            this.printDepositDetailsHeader(true);
            pJoinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID  = SdTransactions.AccountID  LEFT OUTER JOIN SdlAccountTypes ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            string pAccountTypeStr = " AND SdTransactions.AccountID IS NOT NULL  AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + 2.ToString() + " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <>  " + 7.ToString();
            pWhereStr = pAccountTypeStr + " AND SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate ORDER BY SdlPaymentTypes.Name, SdTransactions.DateCreated";
            this.getDepositDetails(this.mStartDate, this.mEndDate, pJoinStr, pWhereStr);
            this.mTotalReceived = this.printDepositTotals();
            ++this.mRow;
            this.mCol = 1;
        }
    }
}
