/*
 * Closes accounting periods and reads them back for trial balances, ledgers and bookkeeping
 * exports. A day-end or month-end is closed by inserting a period row and stamping open
 * SdTransactions rows with its ID (SalesReconID or MonthEndID) inside one database transaction.
 * Cancellations are stamped separately through Reversed_ columns. The report and export methods
 * then pick rows by those IDs and by effective dates between the previous and the current period
 * date, where the previous period is always the highest lower ID. Opening and closing balances
 * live on the period rows, and UpdateTBBalances carries a change forward through every later
 * period. Exports are gated by DateExported, which must be stamped period by period in ID order.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using SBase;
using System.Threading.Tasks;
using static BelraBex.Enums;

namespace BelraBex
{
    /// <summary>
    /// Holds only static members and no fields, so every call works against the database and the
    /// shared SdlCache settings, and no state carries over between calls.
    /// </summary>
    public class SdlMonthEnds
    {
        #region Update records with month-end number
        /// <summary>
        /// Tags every still-open transaction with this month-end number inside one transaction, so
        /// the period row and its tagged transactions are written together or not at all. Each
        /// UPDATE only touches rows whose MonthEndID is still NULL, so a row claimed by an earlier
        /// step is never re-tagged by a later one, and the order of the steps decides which date
        /// rule wins for a row.
        /// </summary>
        public static void UpdateMonthEndID(int pMonthEndID, DateTime pMonthEndDate, SdlUser pActiveUser)
        {
            // Declared before the try so the catch block can still reach the transaction and roll
            // it back.
            DbTransaction myTran = null;
            // One handler carries every step, and each command is created with myTran, so all
            // statements run in the same database transaction; the using block disposes the
            // handler after the commit or after the rethrow.
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {
                    // The transaction starts before the period row is written, so nothing in this
                    // method reaches the database outside it.
                    myTran = DB.BeginTransaction();
                    // The period row is inserted first, inside the same transaction as the
                    // tagging, so a failure in any later step also removes the period row on
                    // rollback.
                    DB.CreateCommand("INSERT INTO SdlMonthEnds (MonthEndID,MonthEndDate,DateCreated,UserID) VALUES (" + pMonthEndID.ToString() + ",@MonthEndDate,@DateCreated," + pActiveUser.UserID.ToString() + ")", myTran);
                    // The same pMonthEndDate is the cutoff for every step below, so the stored
                    // period date and the tagging rules always agree.
                    DB.AddParameter("@MonthEndDate", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    // DateCreated is the local time when the close ran, not the period end, so it
                    // can be later than MonthEndDate.
                    DB.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // These payments and product charges are going for month-end
                    DB.CreateCommand("UPDATE SdTransactions SET MonthEndID=" + pMonthEndID.ToString() + " WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND (ProductID>0 OR LevyID> 0) AND DateEffective<=@DateEffective", myTran);
                    DB.AddParameter("@DateEffective", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // Payments are matched on DateCreated, not BankDate, even though the parameter
                    // is named @BankDate; the name has no effect on which rows match.
                    DB.CreateCommand("UPDATE SdTransactions SET MonthEndID=" + pMonthEndID.ToString() + " WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND PaymentTypeID>0 AND DateCreated<=@BankDate", myTran);
                    // Example: a payment captured on the 2nd of the next month for a bank date of
                    // the 30th has DateCreated after the cutoff, so it is left for the next
                    // month-end.
                    DB.AddParameter("@BankDate", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // These expenses are going for month-end
                    // EXPENSES WITH "SHOW REFUND" CHECKED,HOUSEKEEPING,ROOMS,MAINTENANCE must be done by actual entered date not the effective date
                    DB.CreateCommand("UPDATE SdTransactions SET MonthEndID=" + pMonthEndID.ToString() +
                        " FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID" +
                        " WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID> 0 AND DateCreated<=@DateCreated AND ((SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.Rooms).ToString() + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.Maintenance).ToString() + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.HouseKeeping).ToString() + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.CreditCardTransFee).ToString() + "))", myTran);

                    // The join to SdlExpenseTypes supplies ShowRefund. The listed types are cut
                    // off by entry date. Example: an expense entered on the 2nd of the next month
                    // with an effective date of the 28th is not tagged now and goes into the next
                    // month-end.
                    DB.AddParameter("@DateCreated", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // EXCLUDING EXPENSES WITH "SHOW REFUND" CHECKED,HOUSEKEEPING,ROOMS,MAINTENANCE which must be done by actual entered date not the effective date
                    DB.CreateCommand("UPDATE SdTransactions SET MonthEndID=" + pMonthEndID.ToString() +
" FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID" +
" WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID> 0 AND DateEffective<=@DateEffective AND SdlExpenseTypes.RepByEffDate=" + DatabaseHandler.SQLBoolean(true) + " AND ((SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.Rooms).ToString() + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.Maintenance).ToString() + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.HouseKeeping).ToString() + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.CreditCardTransFee).ToString() + "))", myTran);

                    // Runs after the entry-date step, so the types named there are already claimed
                    // or excluded by the <> tests, and only RepByEffDate types outside that list
                    // remain. These are cut off by effective date.
                    DB.AddParameter("@DateEffective", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // This catches every remaining expense type that is reported by entry date.
                    // Types with RepByEffDate set but an effective date after the period end stay
                    // untagged until a later month-end.
                    DB.CreateCommand("UPDATE SdTransactions SET MonthEndID=" + pMonthEndID.ToString() +
" FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID" +
" WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID> 0 AND DateCreated<=@DateCreated AND SdlExpenseTypes.RepByEffDate=" + DatabaseHandler.SQLBoolean(false) + "", myTran);
                    // Taken together, the three expense steps split the expense types: listed
                    // types by entry date, other RepByEffDate types by effective date, and types
                    // without RepByEffDate by entry date. A listed type without RepByEffDate that
                    // meets the entry-date test is claimed by the first step and so is not reached
                    // by this one.
                    DB.AddParameter("@DateCreated", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // Cancelled rows already closed in an earlier period get a separate
                    // Reversed_MonthEndID rather than a new MonthEndID. This lets reports show the
                    // original in its own period and the reversal in this one. Rows that were
                    // never closed are skipped, because the steps above exclude cancelled rows
                    // from tagging.
                    DB.CreateCommand("UPDATE SdTransactions SET Reversed_MonthEndID=" + pMonthEndID.ToString() +
" WHERE MonthEndID IS NOT NULL AND Reversed_MonthEndID IS NULL AND Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged <= @DateChanged", myTran);
                    // DateChanged is the cutoff here, so a cancellation whose DateChanged falls
                    // after pMonthEndDate keeps a NULL Reversed_MonthEndID until a later month-end
                    // picks it up.
                    DB.AddParameter("@DateChanged", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // The commit is reached only if every step succeeded, so a period is never
                    // left half-tagged.
                    myTran.Commit();
                }
                catch (Exception ex)
                {
                    // myTran is null only when BeginTransaction itself threw, so there is nothing
                    // to roll back in that case.
                    if (myTran != null) {
                        myTran.Rollback();
                    }
                    // The wrapper keeps the database error as InnerException, so callers see the
                    // real cause beneath this message. Because of the rollback, no period row or
                    // tag from this call remains.
                    throw new Exception("Could not save Month-end number", ex);
                }
            }
        }

        /// <summary>
        /// Returns true when any account-linked, non-reservation payment or expense due by
        /// pMonthEndDate is not fully covered by live invoice allocations. pAccs receives one
        /// account name per line for display. On an empty result pAccs stays "" and the method
        /// returns false.
        /// </summary>
        public static bool UnallocatedPaymentsOrExpensesExist(DateTime pMonthEndDate, out string pAccs)
        {
            // Assigned before the try so the out parameter has a value on every path that returns
            // normally.
            pAccs = "";
            DataSet myDataSet = new DataSet();
            try
            {
                // This is checking if there are any unallocated payments or expenses for thsi month-end
                string myCommand = "SELECT A.Name FROM SdAccounts A WHERE A.AccountID in " +
                    "(SELECT AccountID FROM SdTransactions " +
                    "WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND AccountID IS NOT NULL AND ReservationID IS NULL " +
                    " AND (((PaymentTypeID IS NOT NULL AND BankDate <=@Date AND PaymentTypeID <> " + ((int)ePaymentType.Cash).ToString() + " AND PaymentTypeID <> " + ((int)ePaymentType.ForexCash).ToString() + ") OR (PaymentTypeID IS NOT NULL AND DateCreated<=@Date AND (PaymentTypeID = " + ((int)ePaymentType.Cash).ToString() + "OR PaymentTypeID = " + ((int)ePaymentType.ForexCash).ToString() + "))) OR (ExpenseTypeID IS NOT NULL AND DateEffective<=@Date)) AND Amount <> ISNULL((SELECT SUM(X.Amount) FROM SxInvoiceTransaction X WHERE X.TransactionID=SdTransactions.TransactionID AND X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + "),0) GROUP BY AccountID)";

                // Names each account that holds at least one open transaction whose amount differs
                // from the sum of its live SxInvoiceTransaction links. ISNULL turns "no links"
                // into 0, so an untouched 300 payment counts. Cash and ForexCash payments are cut
                // off by DateCreated, other payment types by BankDate, and expenses by
                // DateEffective. The IN subquery means each account name appears once, however
                // many rows it has.
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // A read needs no transaction, so null is passed. The date is bound as @Date
                    // and used in several places in the text.
                    DB.CreateCommand(myCommand, null);
                    using (DbDataAdapter myAdapter = DB.CreateAdapter())
                    {
                        DB.AddParameter("@Date", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                        myAdapter.Fill(myDataSet);
                    }
                    if (myDataSet.Tables != null && myDataSet.Tables.Count > 0 && myDataSet.Tables[0].Rows != null && myDataSet.Tables[0].Rows.Count > 0)
                    {
                        // Each name is followed by a newline, so the string ends with a trailing
                        // "\n" whenever it is non-empty.
                        for (int ooo = 0; ooo < myDataSet.Tables[0].Rows.Count; ooo++)
                            pAccs += Utils.SQLObjectGetString(myDataSet.Tables[0].Rows[ooo][0]) + "\n";
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check if unallocated payments or expenses exist", ex);
            }
            // Only the emptiness of the list is tested; the names in pAccs are for display only.
            return (!string.IsNullOrEmpty(pAccs));
        }
        #endregion

        #region UnallocatedPaymentsOrExpensesExist
        /// <summary>
        /// Lists open (untagged) account payments and expenses whose amount is not fully allocated.
        /// The remaining amount is the transaction amount minus every matching allocation or
        /// payment link. Example: 500 received with links of 200 and 300 leaves 0 and the row is
        /// dropped; links of 200 alone leave 300 and the row is kept.
        /// </summary>
        public static List<Structs.DebtorsUnallocatedStruct> GetUnallocatedPaymentsOrExpenses()
        {
            List<Structs.DebtorsUnallocatedStruct> retval = new List<Structs.DebtorsUnallocatedStruct>();
            Structs.DebtorsUnallocatedStruct item;
            // Receives the candidate transactions from mainCommand below.
            DataSet myDataSet = new DataSet();
            // Receives every live allocation or payment link on open transactions. It is loaded
            // once and scanned for each candidate, which avoids one query per transaction.
            DataSet unAlloDataSet = new DataSet();
            try
            {
                // This is checking if there are any unallocated payments or expenses for thsi month-end
                string myCommand = "SELECT sx.TransactionID,sx.Amount FROM SxInvoiceTransaction as sx INNER JOIN SdTransactions as trans ON sx.TransactionID=trans.TransactionID WHERE (sx.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " OR sx.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")  AND sx.IsCancelled =" + DatabaseHandler.SQLBoolean(false) + " AND trans.MonthEndID IS NULL";
                // The link query keeps only rows flagged IsAllocated or IsPayment that are not
                // cancelled and whose transaction has no MonthEndID yet. Links on tagged
                // transactions are never needed, because those transactions are not candidates.
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(myCommand, null);
                    using (DbDataAdapter myAdapter = DB.CreateAdapter())
                    {
                        myAdapter.Fill(unAlloDataSet);
                    }

                    // The candidate filter uses the same conditions as the link query's
                    // transactions, plus payment-or-expense, an account and no reservation.
                    // CompanyName comes from a correlated subquery on the shared SdAccounts table,
                    // so a missing account yields NULL for that column.
                    string mainCommand = "SELECT TransactionID," +
                        "(SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " acc WHERE acc.AccountID = SdTransactions.AccountID) AS CompanyName," +
                        "BankDate,DateEffective,DateCreated,Comments,Amount " +
                        " FROM SdTransactions WHERE MonthEndID IS NULL AND Cancel_TransactionID IS NULL AND (PaymentTypeID IS NOT NULL OR ExpenseTypeID IS NOT NULL) AND AccountID IS NOT NULL AND ReservationID IS NULL";

                    // Both queries run one after the other on the same handler, each with its own
                    // adapter and no transaction.
                    DB.CreateCommand(mainCommand, null);
                    using (DbDataAdapter myAdapter = DB.CreateAdapter())
                    {
                        myAdapter.Fill(myDataSet);
                    }

                    // Every table in the DataSet is walked, although the single SELECT fills only
                    // one table.
                    if (myDataSet.Tables != null)
                    {
                        foreach (DataTable table in myDataSet.Tables)
                        {
                            if (table.Rows != null)
                            {
                                foreach (DataRow transRow in table.Rows)
                                {
                                    item = new Structs.DebtorsUnallocatedStruct();
                                    // Column positions follow mainCommand: 0 TransactionID, 1
                                    // CompanyName, 2 BankDate, 3 DateEffective, 4 DateCreated, 5
                                    // Comments, 6 Amount. Changing that select's order means
                                    // changing these indexes too.
                                    item.TransactionID = Utils.SQLObjectGetId(transRow[0]);
                                    item.CompanyName = Utils.SQLObjectGetString(transRow[1]);
                                    item.BankDate = Utils.SQLObjectGetDateTime(transRow[2]);
                                    item.DateEffective = Utils.SQLObjectGetDateTime(transRow[3]);
                                    item.DateCreated = Utils.SQLObjectGetDateTime(transRow[4]);
                                    item.Comments = Utils.SQLObjectGetString(transRow[5]);
                                    // TotalAmountReceived keeps the full amount for display, while
                                    // the copy below is reduced by the links.
                                    item.TotalAmountReceived = Utils.SQLObjectGetDecimal(transRow[6]);
                                    // UnallocatedAmount starts as the full amount and is reduced
                                    // by each matching allocation row below.
                                    item.UnallocatedAmount = Utils.SQLObjectGetDecimal(transRow[6]);

                                    // If the link query returned no rows, nothing is subtracted
                                    // and every candidate keeps its full amount, so all of them
                                    // are listed.
                                    if (unAlloDataSet.Tables != null && unAlloDataSet.Tables.Count > 0 && unAlloDataSet.Tables[0].Rows != null)
                                    {
                                        // This is a linear scan per transaction, so cost grows
                                        // with transactions times allocation rows.
                                        foreach (DataRow row in unAlloDataSet.Tables[0].Rows)
                                        {
                                            // One transaction can have several link rows, and each
                                            // matching row is subtracted in turn.
                                            if (item.TransactionID == Utils.SQLObjectGetId(row[0]))
                                            {
                                                item.UnallocatedAmount -= Utils.SQLObjectGetDecimal(row[1]);
                                            }
                                        }
                                    }

                                    // Overpaid rows, where the result is negative, are kept as
                                    // well, because only an exact zero is filtered out.
                                    if (item.UnallocatedAmount != decimal.Zero)
                                    {
                                        retval.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from either query or from row conversion end up here and are rethrown
                // with the original exception kept as InnerException.
                throw new Exception("Could not check if unallocated payments or expenses exist", ex);
            }
            return retval;
        }
        #endregion
        #region Trial Balance

        /// <summary>
        /// Builds trial balance data for one period. pIsMonthEnd picks the month-end tables and
        /// columns, and otherwise uses the day-end (SalesRecon) ones. pReconID is the period ID in
        /// whichever table is chosen. The method runs three queries: transaction lines, ledger
        /// totals, and the allocated/unallocated split.
        /// </summary>
        public static Structs.TrialBalanceStruct GetTrialBalanceReportData(int pReconID, bool pIsMonthEnd)
        {
            Structs.TrialBalanceStruct retval = new Structs.TrialBalanceStruct();
            // The totals are set to zero up front so the struct holds defined values even when the
            // ledger query below returns no row.
            retval.LedgerBalances.Charges = 0;
            retval.LedgerBalances.ChargeReversals = 0;
            retval.LedgerBalances.Expenses = 0;
            retval.LedgerBalances.ExpenseReversals = 0;
            retval.LedgerBalances.Payments = 0;
            retval.LedgerBalances.PaymentReversals = 0;
            retval.LedgerBalances.Deposits = 0;
            // Starts as an empty list, so callers always get a list, even for a period with no
            // transactions.
            retval.Transactions = new List<Structs.AccountingTransStruct>();

            // First load all the Transactions
            string myCommand = "SELECT " + (pIsMonthEnd ? "T.MonthEndID" : "T.SalesReconID") + ",T.TransactionID,T.AccountID,T.ProductID,T.ExpenseTypeID,T.PaymentTypeID,T.InvoiceID,T.DateEffective,ISNULL(T.Amount,0) + ISNULL((SELECT L.Amount FROM " + SdlCache.GetSharedTableName("SdTransactions") + " L (NOLOCK) WHERE L.LevySource_TransactionID = T.TransactionID),0),(SELECT G.GLAccount FROM " + SdlCache.GetSharedTableName("SdlGlCodes") + " G (NOLOCK) WHERE (T.PaymentTypeID IS NOT NULL AND G.PaymentTypeID = T.PaymentTypeID) OR (T.ExpenseTypeID IS NOT NULL AND G.ExpenseTypeID = T.ExpenseTypeID) OR (T.ProductID IS NOT NULL AND G.ProductID = T.ProductID) OR (T.ProductID IS NULL AND T.LevyID IS NOT NULL AND G.LevyID = T.LevyID)),(SELECT G.GLAccountDescription FROM " + SdlCache.GetSharedTableName("SdlGlCodes") + " G (NOLOCK) WHERE (T.PaymentTypeID IS NOT NULL AND G.PaymentTypeID = T.PaymentTypeID) OR (T.ExpenseTypeID IS NOT NULL AND G.ExpenseTypeID = T.ExpenseTypeID) OR (T.ProductID IS NOT NULL AND G.ProductID = T.ProductID) OR (T.ProductID IS NULL AND T.LevyID IS NOT NULL AND G.LevyID = T.LevyID)),ISNULL(T.Tax1,0) + ISNULL((SELECT L.Tax1 FROM " + SdlCache.GetSharedTableName("SdTransactions") + " L (NOLOCK) WHERE L.LevySource_TransactionID = T.TransactionID),0),T.Tax1Perc,T.Comments";
            // A cancelled row counts as a reversal unless it was closed in an earlier period than
            // the row it cancels. For the day-end case a missing SalesReconID on the cancelled row
            // is treated as 0, which makes the comparison false, so the row is flagged as a
            // reversal.
            if (pIsMonthEnd)
                myCommand += ",(SELECT CASE WHEN ((T.Cancel_TransactionID IS NULL) OR (T.MonthEndID < (SELECT MonthEndID FROM " + SdlCache.GetSharedTableName("SdTransactions") + " SDT (NOLOCK) WHERE SDT.TransactionID = T.Cancel_TransactionID))) THEN (SELECT 0) ELSE (SELECT 1) END) AS 'IsReversal'";
            else
                myCommand += ",(SELECT CASE WHEN ((T.Cancel_TransactionID IS NULL) OR (T.SalesReconID < ISNULL((SELECT SalesReconID FROM " + SdlCache.GetSharedTableName("SdTransactions") + " SDT (NOLOCK) WHERE SDT.TransactionID = T.Cancel_TransactionID),0))) THEN (SELECT 0) ELSE (SELECT 1) END) AS 'IsReversal'";

            // This column is 1 when the expense type has ShowRefund set, and it becomes IsReFund
            // on each line.
            myCommand += ", (SELECT CASE WHEN ((T.ExpenseTypeID IS NOT NULL) AND (T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + "))) THEN (SELECT 1) ELSE (SELECT 0) END)";

            // The select is read by position below: 0 period ID, 1 TransactionID, 2 AccountID, 3
            // ProductID, 4 ExpenseTypeID, 5 PaymentTypeID, 6 InvoiceID, 7 DateEffective, 8 amount,
            // 9 GL code, 10 GL description, 11 tax, 12 Tax1Perc, 13 Comments, 14 IsReversal, 15
            // refund flag. The amount and tax fold in the levy row that points back through
            // LevySource_TransactionID, so levy rows themselves are excluded here. Example: a 100
            // charge with a 10 levy row reports 110.
            myCommand += " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE T.LevyID IS NULL AND ";
            if (pIsMonthEnd)
            {
                // This includes rows tagged with this month-end. It also includes live payments
                // from earlier month-ends whose effective date falls between the previous and
                // current month-end dates, and cancellations of rows tagged here. The month-end
                // upper bound is strict (<), unlike the day-end branch below, which uses <=.
                myCommand += "((T.MonthEndID = " + pReconID.ToString() + ") OR ((T.MonthEndID < " + pReconID.ToString() + ") AND ((T.Cancel_TransactionID IS NULL) AND (T.PaymentTypeID IS NOT NULL) AND (T.DateEffective > (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID) FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + pReconID.ToString() + " ORDER BY ME.MonthEndID DESC))) AND (T.DateEffective < (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = " + pReconID.ToString() + "))) OR ((T.Cancel_TransactionID IS NOT NULL) AND (T.Cancel_TransactionID IN (SELECT S.TransactionID FROM " + SdlCache.GetSharedTableName("SdTransactions") + " S (NOLOCK) WHERE S.MonthEndID = " + pReconID.ToString() + ")))))";
            }
            else
            {
                // In either branch, when there is no earlier period, the previous-date subquery
                // gives NULL, the date test is unknown, and only rows tagged with pReconID plus
                // cancellations of those rows are selected.
                myCommand += "((T.SalesReconID = " + pReconID.ToString() + ") OR ((T.SalesReconID < " + pReconID.ToString() + ") AND ((T.Cancel_TransactionID IS NULL) AND (T.PaymentTypeID IS NOT NULL) AND (T.DateEffective > (SELECT SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " S (NOLOCK) WHERE S.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + pReconID.ToString() + " ORDER BY SR.SalesReconID DESC))) AND (T.DateEffective <= (SELECT SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " M (NOLOCK) WHERE M.SalesReconID = " + pReconID.ToString() + "))) OR ((T.Cancel_TransactionID IS NOT NULL) AND (T.Cancel_TransactionID IN (SELECT S.TransactionID FROM " + SdlCache.GetSharedTableName("SdTransactions") + " S (NOLOCK) WHERE S.SalesReconID = " + pReconID.ToString() + ")))))";
            }

            // @CurrentDate is the closing date of the requested period and bounds the ledger
            // totals below.
            string myCommand2 = "DECLARE @CurrentDate AS DATETIME; SET @CurrentDate = "
                + (pIsMonthEnd ? "(SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = " + pReconID.ToString() + ");" : "(SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = " + pReconID.ToString() + ");");

            // Every sum runs over all rows that match the period filter below, so the single
            // aggregate row read holds the period totals.
            myCommand2 += " SELECT SUM(CASE WHEN T.ProductID IS NOT NULL AND T.ExpenseTypeID IS NULL AND T.PaymentTypeID IS NULL AND T.Cancel_TransactionID IS NULL THEN T.Amount END) AS 'Charges',"
                + "SUM(CASE WHEN T.ProductID IS NOT NULL AND T.ExpenseTypeID IS NULL AND T.PaymentTypeID IS NULL AND T.Cancel_TransactionID IS NOT NULL THEN T.Amount END) AS 'Charge Reversals',"
                + "SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL AND T.Cancel_TransactionID IS NULL THEN T.Amount END) AS 'Expenses',"
                + "SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL AND T.Cancel_TransactionID IS NOT NULL THEN T.Amount END) AS 'Expense Reversals',"
                + "SUM(CASE WHEN T.PaymentTypeID IS NOT NULL AND T.Cancel_TransactionID IS NULL THEN T.Amount END) AS 'Payments',"
                + "SUM(CASE WHEN T.PaymentTypeID IS NOT NULL AND T.Cancel_TransactionID IS NOT NULL THEN T.Amount END) AS 'Payment Reversals',"
                + "SUM(CASE WHEN T.PaymentTypeID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.BankDate < @CurrentDate THEN T.Amount END) AS 'Payments',"
                + "(SELECT TB_GuestLedgerOpeningBalance FROM " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " M (NOLOCK) WHERE M." + (pIsMonthEnd ? "MonthEndID=" : "SalesReconID=") + pReconID.ToString() + "),"
                + "(SELECT TB_Opening FROM " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " M (NOLOCK) WHERE M." + (pIsMonthEnd ? "MonthEndID=" : "SalesReconID=") + pReconID.ToString() + "),"
                + "(SELECT TB_HotelOpeningBalance FROM " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " M (NOLOCK) WHERE M." + (pIsMonthEnd ? "MonthEndID=" : "SalesReconID=") + pReconID.ToString() + ")"
                + " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE ";

            // For month-ends, rows on an invoice already issued by @CurrentDate are left out. Rows
            // with no invoice are kept, because a missing IssueDate gives NULL.
            if (pIsMonthEnd)
                myCommand2 +=
                    "T.MonthEndID = " + pReconID.ToString() + " AND T.DateEffective <= @CurrentDate AND T.DateEffective > (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID) " +
                    " FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + pReconID.ToString() + " ORDER BY ME.MonthEndID DESC)) " +
                    " AND (((SELECT IssueDate FROM " + SdlCache.GetSharedTableName("SdInvoices") + " I (NOLOCK) WHERE I.InvoiceID=T.InvoiceID) IS NULL) OR " +
                    " ((SELECT IssueDate FROM " + SdlCache.GetSharedTableName("SdInvoices") + " I (NOLOCK) WHERE I.InvoiceID=T.InvoiceID) > @CurrentDate))";
            else
                myCommand2 +=
                    "T.SalesReconID = " + pReconID.ToString() + " AND T.DateEffective <= @CurrentDate AND T.DateEffective > (SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + pReconID.ToString() + " ORDER BY SR.SalesReconID DESC))";

            // Allocated means the row has an InvoiceID. As with the ledger query, the sums cover
            // every matching row in the period.
            string myCommand3 = "SELECT SUM(CASE WHEN T.InvoiceID IS NOT NULL THEN T.Amount END) AS 'Allocated',SUM(CASE WHEN T.InvoiceID IS NULL THEN T.Amount END) AS 'Un-Allocated' FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE " + (pIsMonthEnd ? ("T.MonthEndID = " + pReconID.ToString()) : ("T.SalesReconID = " + pReconID.ToString())) + " AND T.AccountID IS NOT NULL AND T.Cancel_TransactionID IS NULL";

            // The three queries run in order on one handler. Each reader is closed by its using
            // block before the next CreateCommand, because by default an ADO.NET connection allows
            // only one open reader at a time.
            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(myCommand, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        // One struct is added per row. Columns are read by the fixed positions of
                        // myCommand.
                        while (myReader.Read())
                        {
                            Structs.AccountingTransStruct transaction = new Structs.AccountingTransStruct();
                            // Holds MonthEndID or SalesReconID, depending on pIsMonthEnd, because
                            // column 0 switches with it.
                            transaction.ReconID = DB.SQLGetId(myReader, 0);
                            transaction.TransactionID = DB.SQLGetId(myReader, 1);
                            transaction.AccountID = DB.SQLGetId(myReader, 2);
                            transaction.ProductID = DB.SQLGetId(myReader, 3);
                            transaction.ExpenseTypeID = DB.SQLGetId(myReader, 4);
                            transaction.PaymentTypeID = DB.SQLGetId(myReader, 5);
                            transaction.InvoiceID = DB.SQLGetId(myReader, 6);
                            transaction.EffectiveDate = DB.SQLGetDateTime(myReader, 7);
                            // This amount already includes any linked levy amount, and the tax at
                            // 351 includes the levy's tax, so the subtraction below removes both
                            // taxes together.
                            transaction.Amount = DB.SQLGetDecimal(myReader, 8);
                            transaction.GLCode = DB.SQLGetString(myReader, 9);
                            transaction.GLDescription = DB.SQLGetString(myReader, 10);
                            transaction.TaxAmount = DB.SQLGetDecimal(myReader, 11);
                            transaction.TaxPercentage = Utils.SQLGetDouble(myReader[12]);
                            // The tax is subtracted after both the amount and the tax have been
                            // read, because the stored Amount includes tax. Example: amount 115,
                            // tax 15 gives 100.
                            transaction.Amount -= transaction.TaxAmount; // Because the Amount of the transaction includes the tax amount

                            transaction.Description = DB.SQLGetString(myReader, 13);
                            // A NULL flag is read as false.
                            transaction.IsReversal = !myReader.IsDBNull(14) && Convert.ToBoolean(myReader.GetValue(14));
                            // Column 15 is 1 for expense types with ShowRefund set and 0 for all
                            // other rows.
                            transaction.IsReFund = !myReader.IsDBNull(15) && Convert.ToBoolean(myReader.GetValue(15));

                            retval.Transactions.Add(transaction);
                        }
                    }
                    // Now load the Ledger Balances
                    DB.CreateCommand(myCommand2, null);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        // An aggregate SELECT without GROUP BY returns exactly one row, so this
                        // branch runs for any existing period. Sums over no matching rows come
                        // back as NULL and are read through SQLGetDecimal.
                        if (myReader.Read())
                        {
                            retval.LedgerBalances.Charges = DB.SQLGetDecimal(myReader, 0);
                            retval.LedgerBalances.ChargeReversals = DB.SQLGetDecimal(myReader, 1);
                            retval.LedgerBalances.Expenses = DB.SQLGetDecimal(myReader, 2);
                            retval.LedgerBalances.ExpenseReversals = DB.SQLGetDecimal(myReader, 3);
                            retval.LedgerBalances.Payments = DB.SQLGetDecimal(myReader, 4);
                            retval.LedgerBalances.PaymentReversals = DB.SQLGetDecimal(myReader, 5);
                            // Column 6 is the sum of live payments whose BankDate is before
                            // @CurrentDate. It is read into Deposits because columns are read by
                            // position, so its alias in the SQL has no effect.
                            retval.LedgerBalances.Deposits = DB.SQLGetDecimal(myReader, 6);
                            // Columns 7 to 9 are the openings stored on the period row, the values
                            // that UpdateTBBalances writes.
                            retval.LedgerBalances.OpeningBalance = DB.SQLGetDecimal(myReader, 7);
                            retval.LedgerBalances.TBOpeningBalance = DB.SQLGetDecimal(myReader, 8);
                            retval.LedgerBalances.HotelOpeningBalance = DB.SQLGetDecimal(myReader, 9);
                        }
                    }
                    // Now load the allocated and unallocated payments
                    DB.CreateCommand(myCommand3, null);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // Allocated means the row carries an InvoiceID. Only live,
                            // account-linked rows of the period count, so reservation rows without
                            // an account are in neither figure.
                            retval.LedgerBalances.ARAllocatedPayments = DB.SQLGetDecimal(myReader, 0);
                            retval.LedgerBalances.ARUnAllocatedPayments = DB.SQLGetDecimal(myReader, 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged before wrapping, so its detail is kept even if a caller
                // discards the wrapper.
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                throw new Exception("Could not load Trial Balance Data", ex);
            }
            return retval;
        }

        /// <summary>
        /// Stores new opening balances for one period, recomputes its closing balances, then walks
        /// forward through every later period of the same kind. Each later period's openings are
        /// set to its predecessor's closings, so changing one period carries the change through to
        /// the latest one. The method always returns false and signals failure only by throwing.
        /// </summary>
        public static bool UpdateTBBalances(int pReconID, bool pIsMonthEnd, decimal pGL_Opening, decimal pTB_Opening, decimal pHotel_Opening)
        {
            bool retval = false;
            try
            {
                // The same column name exists in the period table and in SdTransactions, so one
                // string serves both the period UPDATE and the transaction sums.
                string periodColumn = pIsMonthEnd ? "MonthEndID" : "SalesReconID";
                // The openings are written first in the same batch, because the closing UPDATE
                // later reads TB_GuestLedgerOpeningBalance and the other opening columns back from
                // the row.
                string myCommand = "DECLARE @CurrentDate AS DATETIME; DECLARE @GLAmount AS DECIMAL(18,2); DECLARE @TBAmount AS DECIMAL(18,2); DECLARE @HotelAmount AS DECIMAL(18,2); UPDATE " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " SET TB_GuestLedgerOpeningBalance = @GL_Opening,TB_Opening = @TB_Opening,TB_HotelOpeningBalance = @Hotel_Opening WHERE " + periodColumn + "=" + pReconID.ToString() + "; " +
                    "SET @CurrentDate = " + (pIsMonthEnd ? "(SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = " + pReconID.ToString() : "(SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = " + pReconID.ToString()) + "); " +
                    "SET @GLAmount = ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE ";
                // @GLAmount sums the period's rows whose effective date falls between the previous
                // and current period dates. For month-ends it also drops rows on invoices issued
                // by @CurrentDate, matching the ledger totals in GetTrialBalanceReportData. ISNULL
                // turns an empty sum into 0, so the closing never becomes NULL through it.
                if (pIsMonthEnd)
                    myCommand += "T.MonthEndID = " + pReconID.ToString() + " AND T.DateEffective <= @CurrentDate AND T.DateEffective > (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID) " +
                        " FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + pReconID.ToString() + " ORDER BY ME.MonthEndID DESC)) " +
                        " AND (((SELECT IssueDate FROM " + SdlCache.GetSharedTableName("SdInvoices") + " I (NOLOCK) WHERE I.InvoiceID=T.InvoiceID) IS NULL) OR " +
                        " ((SELECT IssueDate FROM " + SdlCache.GetSharedTableName("SdInvoices") + " I (NOLOCK) WHERE I.InvoiceID=T.InvoiceID) > @CurrentDate))),0);";
                else
                    myCommand += "T.SalesReconID = " + pReconID.ToString() + " AND T.DateEffective <= @CurrentDate AND T.DateEffective > (SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + pReconID.ToString() + " ORDER BY SR.SalesReconID DESC))),0);";

                // update the new Transaction Balances
                myCommand +=
                    " SET @TBAmount = ((ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + pReconID.ToString() + " AND (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL)), 0)) + (ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + pReconID.ToString() + " AND T.ExpenseTypeID IS NOT NULL), 0)) + (ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + pReconID.ToString() + " AND T.PaymentTypeID IS NOT NULL), 0)));" +
                    " SET @HotelAmount = ((ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + pReconID.ToString() + " AND T.PaymentTypeID IS NOT NULL" + (pIsMonthEnd ? " AND T.DateEffective > (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = " + pReconID.ToString() + ")" : " AND T.DateEffective > (SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = " + pReconID.ToString() + ")") + "), 0)) + @GLAmount);" +
                    " UPDATE " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " SET TB_GuestLedgerClosingBalance = (ISNULL(TB_GuestLedgerOpeningBalance,0) + @GLAmount) , TB_Revenue = ISNULL((SELECT SUM(Amount - Tax1) " +
                       " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " (NOLOCK)  WHERE " + periodColumn + "=" + pReconID.ToString() + " AND ExpenseTypeID IS NULL AND PaymentTypeID IS NULL AND ProductID IS NOT NULL), 0), " +
                       "TB_NonRevenue = ISNULL((SELECT SUM(Amount - Tax1) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " (NOLOCK)  WHERE " + periodColumn + "=" + pReconID.ToString() + " AND ExpenseTypeID IS NOT NULL AND PaymentTypeID IS NULL AND ProductID IS NULL), 0), " +
                       "TB_Deposit = ISNULL((SELECT SUM(Amount - Tax1) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " (NOLOCK)  WHERE " + periodColumn + "=" + pReconID.ToString() + " AND ExpenseTypeID IS NULL AND PaymentTypeID IS NOT NULL AND ProductID IS NULL AND DateEffective > BankDate), 0)," +
                       "TB_HotelClosingBalance = (ISNULL(TB_HotelOpeningBalance,0) + @HotelAmount) ,TB_Closing = (ISNULL(TB_Opening,0) + @TBAmount) WHERE " + periodColumn + "=" + pReconID.ToString() + "; SELECT ISNULL((MIN(" + periodColumn + ")),0) FROM " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " (NOLOCK) WHERE " + periodColumn + " > " + pReconID.ToString() + ";";

                // The batch ends by selecting the next higher period ID, or 0 when none exists,
                // which starts the propagation loop.
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // If the final select returns no row, openingId stays at pReconID, which is
                    // greater than zero, so the loop below would rerun this same period.
                    int openingId = pReconID;
                    // TB_Closing becomes TB_Opening plus all charges, levies, expenses and
                    // payments tagged to the period. Example: an opening of 2,000 with 600 of
                    // charges and -350 of payments closes at 2,250. The guest-ledger and hotel
                    // closings add @GLAmount and @HotelAmount in the same way. Revenue,
                    // non-revenue and deposit figures are stored net of Tax1.
                    DB.CreateCommand(myCommand, null);
                    // Only the three openings are bound as parameters. The period ID and table
                    // names are written into the text.
                    DB.AddParameter("@GL_Opening", DbType.Decimal, pGL_Opening, ParameterDirection.Input);
                    DB.AddParameter("@TB_Opening", DbType.Decimal, pTB_Opening, ParameterDirection.Input);
                    DB.AddParameter("@Hotel_Opening", DbType.Decimal, pHotel_Opening, ParameterDirection.Input);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // The UPDATE statements in the batch produce no result set, so the
                            // first row the reader sees is the final SELECT: the next higher
                            // period ID, or 0.
                            openingId = DB.SQLGetId(myReader, 0);
                        }
                    }

                    // Now propogate this change onto all the rest. All day-ends and month-ends after this one must be refreshed
                    while (openingId > 0)
                    {
                        // The openings are copied from the nearest lower ID's closings. If there
                        // is no lower period, the subquery gives NULL, and the closing step then
                        // treats it as 0 through ISNULL.
                        myCommand = "DECLARE @CurrentDate AS DATETIME; DECLARE @GLAmount AS DECIMAL(18,2); DECLARE @TBAmount AS DECIMAL(18,2); DECLARE @HotelAmount AS DECIMAL(18,2); UPDATE " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " " +
                            "SET TB_GuestLedgerOpeningBalance = " + (pIsMonthEnd ?
                            "(SELECT M.TB_GuestLedgerClosingBalance FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID) FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + openingId.ToString() + " ORDER BY ME.MonthEndID DESC))" :
                            "(SELECT R.TB_GuestLedgerClosingBalance FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + openingId.ToString() + " ORDER BY SR.SalesReconID DESC))")
                            + ", TB_Revenue = ISNULL((SELECT SUM(Amount - Tax1) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " (NOLOCK)  WHERE " + periodColumn + "=" + openingId.ToString() + " AND ExpenseTypeID IS NULL AND PaymentTypeID IS NULL AND ProductID IS NOT NULL), 0), " +
                            "TB_NonRevenue = ISNULL((SELECT SUM(Amount - Tax1) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " (NOLOCK)  WHERE " + periodColumn + "=" + openingId.ToString() + " AND ExpenseTypeID IS NOT NULL AND PaymentTypeID IS NULL AND ProductID IS NULL), 0), " +
                            "TB_Deposit = ISNULL((SELECT SUM(Amount - Tax1) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " (NOLOCK)  WHERE " + periodColumn + "=" + openingId.ToString() + " AND ExpenseTypeID IS NULL AND PaymentTypeID IS NOT NULL AND ProductID IS NULL AND DateEffective > BankDate), 0)," +
                            "TB_HotelOpeningBalance = " + (pIsMonthEnd ?
                            "(SELECT M.TB_HotelClosingBalance FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID) FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + openingId.ToString() + " ORDER BY ME.MonthEndID DESC))" :
                            "(SELECT R.TB_HotelClosingBalance FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + openingId.ToString() + " ORDER BY SR.SalesReconID DESC))") +
                            ",TB_Opening = " + (pIsMonthEnd ?
                            "(SELECT M.TB_Closing FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID) FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + openingId.ToString() + " ORDER BY ME.MonthEndID DESC))" :
                            "(SELECT R.TB_Closing FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + openingId.ToString() + " ORDER BY SR.SalesReconID DESC))") +
                            " WHERE " + periodColumn + "=" + openingId.ToString() + "; " +
                            "SET @CurrentDate = " + (pIsMonthEnd ? "(SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = " + openingId.ToString() : "(SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = " + openingId.ToString()) + "); " +
                            "SET @GLAmount = ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE ";
                        // In the loop batch, the opening UPDATE comes first, so the closing UPDATE
                        // at the end reads the openings it has just copied from the previous
                        // period. TB_Revenue, TB_NonRevenue and TB_Deposit are refreshed in that
                        // first UPDATE here.
                        if (pIsMonthEnd)
                            myCommand += "T.MonthEndID = " + openingId.ToString() + " AND T.DateEffective <= @CurrentDate AND T.DateEffective > (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = (SELECT TOP 1 (MonthEndID)" +
                                " FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " ME (NOLOCK) WHERE ME.MonthEndID < " + openingId.ToString() + " ORDER BY ME.MonthEndID DESC)) " +
                                " AND (((SELECT IssueDate FROM " + SdlCache.GetSharedTableName("SdInvoices") + " I (NOLOCK) WHERE I.InvoiceID=T.InvoiceID) IS NULL) OR " +
                                " ((SELECT IssueDate FROM " + SdlCache.GetSharedTableName("SdInvoices") + " I (NOLOCK) WHERE I.InvoiceID=T.InvoiceID) > @CurrentDate))),0);";
                        else
                            myCommand += "T.SalesReconID = " + openingId.ToString() + " AND T.DateEffective <= @CurrentDate AND T.DateEffective > (SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = (SELECT TOP 1 (SR.SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " SR (NOLOCK) WHERE SR.SalesReconID < " + openingId.ToString() + " ORDER BY SR.SalesReconID DESC))),0);";

                        // update the new Transaction Balances
                        myCommand +=
                            " SET @TBAmount = ((ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + openingId.ToString() + " AND (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL)), 0)) + (ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + openingId.ToString() + " AND T.ExpenseTypeID IS NOT NULL), 0)) + (ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + openingId.ToString() + " AND T.PaymentTypeID IS NOT NULL), 0)));" +
                            " SET @HotelAmount = ((ISNULL((SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WHERE T." + periodColumn + " = " + openingId.ToString() + " AND T.PaymentTypeID IS NOT NULL" + (pIsMonthEnd ? " AND T.DateEffective > (SELECT MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " M (NOLOCK) WHERE M.MonthEndID = " + openingId.ToString() + ")" : " AND T.DateEffective > (SELECT R.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID = " + openingId.ToString() + ")") + "), 0)) + @GLAmount);" +
                            " UPDATE " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " SET TB_GuestLedgerClosingBalance = (ISNULL(TB_GuestLedgerOpeningBalance,0) + @GLAmount) ," +
                               "TB_HotelClosingBalance = (ISNULL(TB_HotelOpeningBalance,0) + @HotelAmount) ,TB_Closing = (ISNULL(TB_Opening,0) + @TBAmount) WHERE " + periodColumn + "=" + openingId.ToString() + ";";

                        // This advances to the next period. Because IDs only increase, the walk
                        // cannot revisit a period.
                        myCommand += " SELECT ISNULL((MIN(" + periodColumn + ")),0) FROM " + SdlCache.GetSharedTableName(pIsMonthEnd ? "SdlMonthEnds" : "SdSalesRecon") + " (NOLOCK) WHERE " + periodColumn + " > " + openingId.ToString() + ";";
                        // Each pass rebuilds the whole batch for openingId and reads the next ID
                        // from its last SELECT. ISNULL gives 0 when no higher period exists, which
                        // ends the loop. Example: editing period 5 with later periods 6 and 8 runs
                        // one pass for 6, one for 8, then stops.
                        DB.CreateCommand(myCommand, null);
                        using (DbDataReader myReader = DB.ExecuteReader())
                        {
                            if (myReader.Read())
                            {
                                openingId = DB.SQLGetId(myReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any pass leaves earlier passes already written, because the batches
                // run without a surrounding transaction.
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                throw new Exception("Could not update Trial Balance balances", ex);
            }
            return retval;
        }
        #endregion

        #region Ledger reports

        /// <summary>
        /// Runs the UpdateReconBalances stored procedure for one day-end inside its own
        /// transaction. It returns true only after the commit. Failures are logged, then rethrown,
        /// and the outer handler logs and wraps the exception again.
        /// </summary>
        public static bool UpdateReconBalances(int pReconID, decimal pOpeningBalance, decimal pDebtorLedgerOpening)
        {
            bool retval = false;
            try
            {
                // Declared outside the inner try so its catch can roll back. It stays null if
                // BeginTransaction throws.
                DbTransaction tran = null;
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    try
                    {
                        tran = DB.BeginTransaction();
                        // The text passed here is the stored procedure name. SetCommandType below
                        // switches the command from text to stored procedure before it runs.
                        DB.CreateCommand("UpdateReconBalances", tran);

                        DB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);
                        DB.AddParameter("@DebtorLedgerOpening", DbType.Decimal, pDebtorLedgerOpening, ParameterDirection.Input);
                        DB.AddParameter("@OpeningBalance", DbType.Decimal, pOpeningBalance, ParameterDirection.Input);

                        DB.SetCommandType(CommandType.StoredProcedure);
                        DB.SetCommandTimeout(0);
                        // The timeout of 0 lets the procedure run without a client-side time
                        // limit.
                        DB.ExecuteNonQuery();

                        tran.Commit();
                        // Set only after the commit, so a true result means the procedure's
                        // changes are stored.
                        retval = true;
                    }
                    catch (Exception ex)
                    {
                        if (tran != null) {
                            tran.Rollback();
                        }
                        Utils.WriteLog(ex, Utils.LogType.PlainText);
                        throw new Exception("Could not update Trial Balance balances", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                throw new Exception("Could not update Trial Balance balances", ex);
            }
            return retval;
        }

        /// <summary>
        /// Recomputes and stores the three ledger closings for one day-end. The closing for each
        /// ledger is its opening plus the total from the report. pDebtorLedgerOpening lets a caller
        /// pass in a running debtor balance. When it is null, the debtor opening read from the
        /// database is used. It is reset to null on exit, so the next call reads from the database
        /// unless the caller sets it again.
        /// </summary>
        private static void updateLedgerBalances(int pReconID, ref decimal? pDebtorLedgerOpening, IDatabase pDB, DbTransaction pTran)
        {
            try
            {
                // pCheckMinReconID is false, so the ledgers are computed even for periods before
                // the first one that has a debtor opening.
                Structs.AccountingReconStruct depositLedger = GetDepositLedgerReportData(pReconID, false);
                decimal depositTotal;
                // The print helpers get false as their last argument and return the period total
                // through the out parameter; only that total is used here.
                DayEndAnalysisClass.DepositLedgerPrintReport(depositLedger, pReconID, out depositTotal, false);
                decimal depositClosing = depositLedger.DepositLedgerOpening;
                // Example: a deposit opening of 500 and a period total of -120 store a deposit
                // closing of 380.
                depositClosing += depositTotal;

                Structs.AccountingReconStruct guestLedger = GetGuestLedgerReportData(pReconID, false);
                decimal guestTotal;
                DayEndAnalysisClass.GuestLedgerPrintReport(guestLedger, pReconID, out guestTotal, false);
                decimal inHouseClosing = guestLedger.InHouseLedgerOpening;
                // Same rule for the in-house ledger: its opening is the previous day-end's
                // in-house balance plus this day's total.
                inHouseClosing += guestTotal;

                Structs.AccountingReconStruct debtorLedger = GetDebtorLedgerReportData(pReconID, false);
                decimal debtorTotal;
                DayEndAnalysisClass.DebtorprintReport(debtorLedger, pReconID, out debtorTotal, false);
                if (!pDebtorLedgerOpening.HasValue)
                {
                    pDebtorLedgerOpening = debtorLedger.DebtorLedgerOpening;
                }
                // If debtorTotal came back as the ledger's total for the period, the stored
                // closing is opening plus that total. Example: opening 1,000 plus a period total
                // of 250 stores 1,250.
                pDebtorLedgerOpening += debtorTotal;

                // The UPDATE runs on the caller's handler and transaction, so it commits or rolls
                // back with the caller's work.
                pDB.CreateCommand("UPDATE SdSalesRecon SET DebtorLedger_Closing=@DebtorLedger_Closing , InHouseLedger_Closing=@InHouseLedger_Closing , DepositLedger_Closing=@DepositLedger_Closing WHERE SalesReconID=@SalesReconID", pTran);
                pDB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);
                // By now pDebtorLedgerOpening holds the closing, opening plus total, so it is
                // written as DebtorLedger_Closing.
                pDB.AddParameter("@DebtorLedger_Closing", DbType.Decimal, pDebtorLedgerOpening, ParameterDirection.Input);
                pDB.AddParameter("@InHouseLedger_Closing", DbType.Decimal, inHouseClosing, ParameterDirection.Input);
                pDB.AddParameter("@DepositLedger_Closing", DbType.Decimal, depositClosing, ParameterDirection.Input);
                pDB.SetCommandTimeout(0); // Unlimited
                pDB.ExecuteNonQuery();

                pDebtorLedgerOpening = null;
            }
            catch (Exception ex)
            {
                // The message differs from the callers' messages, so the log shows that the ledger
                // step failed.
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                throw new Exception("Could not update Ledger balances", ex);
            }
        }

        /// <summary>
        /// Creates the day-end record and tags open transactions with pReconID in one database
        /// transaction, then sets the in-house and debtor day-end markers and the day's totals.
        /// Stock is closed only after a successful commit. A stock-close failure is not rolled back
        /// with the day-end.
        /// </summary>
        public static void UpdateDayEndID(int pReconID, bool pIncludeAccomm, DateTime pReconDate, int pCreatedUserID, bool pDoClosingStock)
        {
            DbTransaction myTran = null;
            // Records that the commit succeeded. The stock close after the catch depends on it.
            var noErrors = false;
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {
                    // The period row and all tagging steps share this transaction, so a failure in
                    // any step removes the SdSalesRecon row along with the tags.
                    myTran = DB.BeginTransaction();

                    // The amount columns are seeded with 0.00, and the totals are filled in by the
                    // later UPDATEs in this same transaction.
                    DB.CreateCommand("INSERT INTO SdSalesRecon (SalesReconID,SalesReconDate,GuestAmount,DebtorAmount,DepositAmount,CreatedUserID,CreatedDate) VALUES (" + pReconID.ToString() + ",@SalesReconDate,0.00,0.00,0.00," + pCreatedUserID.ToString() + ",GETDATE())", myTran);
                    // pReconDate is stored with its time, and most steps below compare against
                    // that full value.
                    DB.AddParameter("@SalesReconDate", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // This is done so that ALL non-accommodation transactions can be allocated to a particular debtors day end
                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() + " WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND DateEffective<=@DateEffective AND ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType<>" + ((int)Enums.ProductTypeTypes.IsAccommodation).ToString() + "))", myTran);
                    // Both cutoffs are midnight values. With pIncludeAccomm true the bound is the
                    // start of pReconDate's day, otherwise the start of the day before. Example: a
                    // pReconDate of the 15th at 23:00 gives the 15th at 00:00 or the 14th at
                    // 00:00, so a charge effective on the 14th at 10:00 is tagged only in the
                    // first case.
                    if (pIncludeAccomm)
                        DB.AddParameter("@DateEffective", DbType.DateTime, pReconDate.Date, ParameterDirection.Input);
                    else
                        DB.AddParameter("@DateEffective", DbType.DateTime, pReconDate.AddDays(-1).Date, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // This is done so that ACCOMMODATION transactions must be allocated to the date, including the date itself
                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() + " WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND DateEffective<=@DateEffective AND ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.IsAccommodation).ToString() + "))", myTran);
                    // Accommodation charges use the full pReconDate, time included, so their
                    // cutoff is never earlier than the one used for other charges above.
                    DB.AddParameter("@DateEffective", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // This is done so that ALL non-non charges. IE. levies, must be allocated to a particular debtors day end
                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() + " WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND LevyID>0 AND DateEffective<=@DateEffective", myTran);
                    // Levies use the full pReconDate too, so a levy dated later in the day than a
                    // charge it follows can still be tagged in the same day-end.
                    DB.AddParameter("@DateEffective", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // These payments and product charges are going for day-end
                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() + " WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND PaymentTypeID>0 AND DateCreated<=@BankDate", myTran);
                    // Payments are matched on DateCreated, the entry time, even though the
                    // parameter is named @BankDate.
                    DB.AddParameter("@BankDate", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // These expenses are going for day-end
                    // EXPENSES WITH "SHOW REFUND" CHECKED,HOUSEKEEPING,ROOMS,MAINTENANCE must be done by actual entered date not the effective date
                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() +
                        " FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID" +
                        " WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID> 0 AND DateCreated<=@DateCreated AND ((SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.Rooms).ToString() + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.Maintenance).ToString() + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.HouseKeeping).ToString() + ") OR (SdlExpenseTypes.ExpenseTypeID=" + ((int)eExpType.CreditCardTransFee).ToString() + "))", myTran);
                    // The three expense steps mirror the month-end ones, and their order matters
                    // in the same way: the entry-date step for the listed types runs first and
                    // claims those rows.
                    DB.AddParameter("@DateCreated", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // EXCLUDING EXPENSES WITH "SHOW REFUND" CHECKED,HOUSEKEEPING,ROOMS,MAINTENANCE which must be done by actual entered date not the effective date
                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() +
" FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID" +
" WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID> 0 AND DateEffective<=@DateEffective AND SdlExpenseTypes.RepByEffDate=" + DatabaseHandler.SQLBoolean(true) + " AND ((SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.Rooms).ToString() + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.Maintenance).ToString() + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.HouseKeeping).ToString() + ") AND (SdlExpenseTypes.ExpenseTypeID<>" + ((int)eExpType.CreditCardTransFee).ToString() + "))", myTran);
                    // Only RepByEffDate types outside the listed set are cut off by effective date
                    // here.
                    DB.AddParameter("@DateEffective", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    DB.CreateCommand("UPDATE SdTransactions SET SalesReconID=" + pReconID.ToString() +
" FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID" +
" WHERE SalesReconID IS NULL AND Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID> 0 AND DateCreated<=@DateCreated AND SdlExpenseTypes.RepByEffDate=" + DatabaseHandler.SQLBoolean(false), myTran);
                    // Expense types without RepByEffDate are claimed by entry date; rows already
                    // tagged above are skipped by SalesReconID IS NULL.
                    DB.AddParameter("@DateCreated", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    //update reversedsalesreconID
                    DB.CreateCommand("UPDATE SdTransactions SET Reversed_SalesReconID=" + pReconID.ToString() +
" WHERE SalesReconID IS NOT NULL AND Reversed_SalesReconID IS NULL AND Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged <= @DateChanged", myTran);
                    // Reversed_SalesReconID is set once, and only for rows already tagged with a
                    // day-end, so a reversal is always counted in a day-end at or after the
                    // original's.
                    DB.AddParameter("@DateChanged", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    //update sdtransactions InHouse_DayEnd
                    DB.CreateCommand("DECLARE @PrevSalesReconDate AS DATETIME; SET @PrevSalesReconDate = (SELECT TOP 1 (SalesReconDate) FROM SdSalesRecon R WHERE R.SalesReconID < @SalesReconID ORDER BY R.SalesReconID DESC); " +
                    "UPDATE SdTransactions SET InHouse_DayEnd = @SalesReconID WHERE InHouse_DayEnd = 0 AND SalesReconID IS NOT NULL AND SalesReconID <= @SalesReconID AND " +
        "SdTransactions.ReservationID IS NOT NULL AND ((@PrevSalesReconDate IS NULL) OR ((@PrevSalesReconDate IS NOT NULL) AND ((SELECT DateDepart FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) > @PrevSalesReconDate))) AND " +
        "((SELECT DateArrival FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) <= @SalesReconDate) AND (((SELECT IsActive FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) = " + DatabaseHandler.SQLBoolean(true) + ") OR " +
        "(((SELECT CancelDate FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) > @SalesReconDate)));", myTran);
                    // InHouse_DayEnd is set only while it is 0. It applies to reservation rows
                    // tagged at or before this day-end whose reservation has arrived by
                    // pReconDate, departs after the previous day-end date (or there is none), and
                    // is active or was cancelled after pReconDate.
                    DB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);
                    DB.AddParameter("@SalesReconDate", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    //update sdtransactions Debtors_DayEnd
                    DB.CreateCommand("DECLARE @PrevSalesReconDate AS DATETIME; SET @PrevSalesReconDate = (SELECT TOP 1 (SalesReconDate) FROM SdSalesRecon R WHERE R.SalesReconID < @SalesReconID ORDER BY R.SalesReconID DESC); " +
                    "UPDATE SdTransactions SET Debtors_DayEnd = @SalesReconID WHERE Debtors_DayEnd = 0 AND SalesReconID IS NOT NULL AND SalesReconID <= @SalesReconID AND ((Reversed_SalesReconID IS NULL) OR ((Reversed_SalesReconID IS NOT NULL) AND (Reversed_SalesReconID > @SalesReconID))) AND " +
                    "((SdTransactions.ReservationID IS NULL AND SdTransactions.SalesReconID = @SalesReconID) OR  " +
        "((SdTransactions.InHouse_DayEnd = 0) AND ((SdTransactions.DateEffective <= @SalesReconDate) AND ((@PrevSalesReconDate IS NULL) OR ((@PrevSalesReconDate IS NOT NULL) AND " +
                    "(SdTransactions.DateEffective > @PrevSalesReconDate)))) AND (((SELECT DateArrival FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) > @SalesReconDate) OR " +
        "(((SELECT IsActive FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) = " + DatabaseHandler.SQLBoolean(false) + ") AND (((SELECT CancelDate FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) <= @SalesReconDate)))))" +
        " OR (SdTransactions.ReservationID IS NOT NULL AND ((SELECT DateDepart FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) <= @SalesReconDate))); " +
        "UPDATE SdTransactions SET InHouse_DayEnd = Debtors_DayEnd WHERE InHouse_DayEnd > Debtors_DayEnd; ", myTran);
                    // Debtors_DayEnd is set only while it is 0, on rows tagged up to here and not
                    // reversed by this day-end. It covers non-reservation rows tagged here,
                    // reservation rows never in-house that became effective in this window and
                    // whose stay has not begun or was cancelled by pReconDate, and reservation
                    // rows departed by pReconDate. The trailing UPDATE then lowers InHouse_DayEnd
                    // to Debtors_DayEnd across the whole table wherever it is larger.
                    DB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);
                    DB.AddParameter("@SalesReconDate", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // Now update the recon record with the totals for the day
                    DB.CreateCommand("UPDATE SdSalesRecon SET OpeningBalance = ISNULL((SELECT ClosingBalance FROM SdSalesRecon WHERE SalesReconID=(SELECT TOP 1 SR.SalesReconID FROM SdSalesRecon SR WHERE SR.SalesReconID < " + pReconID.ToString() + " ORDER BY SR.SalesReconID DESC)), 0)," +
                        " TotalSales = ISNULL((SELECT SUM(CASE WHEN SalesReconID = " + pReconID.ToString() + " THEN Amount ELSE (Amount * -1) END) FROM SdTransactions WHERE (SalesReconID = " + pReconID.ToString() + " OR Reversed_SalesReconID = " + pReconID.ToString() + ") AND (ProductID IS NOT NULL OR LevyID IS NOT NULL)), 0)," +
                        " TotalExpenses = ISNULL((SELECT SUM(CASE WHEN SalesReconID = " + pReconID.ToString() + " THEN Amount ELSE (Amount * -1) END) FROM SdTransactions WHERE (SalesReconID = " + pReconID.ToString() + " OR Reversed_SalesReconID = " + pReconID.ToString() + ") AND ExpenseTypeID IS NOT NULL AND (ExpenseTypeID = " + ((int)eExpType.CreditNote).ToString() + " OR ExpenseTypeID = " + ((int)eExpType.Discount).ToString() + " OR ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes E WITH (NOLOCK) WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + "))), 0)," +
                        " TotalPayments = (ISNULL((SELECT SUM(CASE WHEN SalesReconID = " + pReconID.ToString() + " THEN Amount ELSE (Amount * -1) END) FROM SdTransactions WHERE (SalesReconID = " + pReconID.ToString() + " OR Reversed_SalesReconID = " + pReconID.ToString() + ") AND PaymentTypeID IS NOT NULL), 0) " +
                        " + ISNULL((SELECT SUM(CASE WHEN SalesReconID = " + pReconID.ToString() + " THEN Amount ELSE (Amount * -1) END) FROM SdTransactions WHERE (SalesReconID = " + pReconID.ToString() + " OR Reversed_SalesReconID = " + pReconID.ToString() + ") AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID <> " + ((int)eExpType.CreditNote).ToString() + " AND ExpenseTypeID <> " + ((int)eExpType.Discount).ToString() + " AND ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes E WITH (NOLOCK) WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ")), 0))," +
                        " DayEndTotal = ISNULL((SELECT SUM(CASE WHEN SalesReconID = " + pReconID.ToString() + " THEN Amount ELSE (Amount * -1) END) FROM SdTransactions WHERE (SalesReconID = " + pReconID.ToString() + " OR Reversed_SalesReconID = " + pReconID.ToString() + ")), 0)," +
                        " ClosingBalance = 0, DebtorLedger_Opening=(ISNULL((SELECT DebtorLedger_Closing FROM SdSalesRecon WHERE SalesReconID=(SELECT TOP 1 SR.SalesReconID FROM SdSalesRecon SR WHERE SR.SalesReconID < " + pReconID.ToString() + " ORDER BY SR.SalesReconID DESC)), 0))" +
                        " WHERE SalesReconID = " + pReconID.ToString(), myTran);
                    // Each total counts rows tagged here as positive and rows reversed here as
                    // negative. Example: a 200 charge tagged in day-end 4 and reversed in day-end
                    // 5 adds -200 to day-end 5's TotalSales. OpeningBalance and
                    // DebtorLedger_Opening come from the previous day-end's closings, or 0 for the
                    // first day-end.
                    DB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);
                    DB.AddParameter("@SalesReconDate", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();

                    // ClosingBalance is set in a separate statement because it reads
                    // OpeningBalance and DayEndTotal, which the statement above has just written.
                    // Example: an opening of 800 and a day total of -50 close at 750.
                    DB.CreateCommand(" UPDATE SdSalesRecon " +
                        " SET ClosingBalance = ((ISNULL(OpeningBalance, 0)) + ISNULL(DayEndTotal, 0)) WHERE SalesReconID = @SalesReconID;", myTran);
                    DB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);
                    DB.AddParameter("@SalesReconDate", DbType.DateTime, pReconDate, ParameterDirection.Input);
                    DB.SetCommandTimeout(0); // Unlimited
                    DB.ExecuteNonQuery();
 
                    myTran.Commit();
                    // Only reached after the commit returns.
                    noErrors = true;
                }
                catch (Exception ex)
                {
                    if (myTran != null) {
                        myTran.Rollback();
                    }
                    Utils.WriteLog(ex, Utils.LogType.PlainText);
                    // The rollback runs before logging, so the period row and all tags from this
                    // call are gone by the time the error is reported.
                    throw new Exception("Could not save Day-Enendd number", ex);
                }
                // noErrors can only be true after a commit, so a failed day-end never closes
                // stock.
                if (noErrors && pDoClosingStock)
                {
                    // StockClose is not given this handler, so its work is not part of the
                    // committed day-end transaction.
                    StockClose.CloseStock(pCreatedUserID, pReconID);
                }
            }
        }

        private static string getTrialBalanceSqlWhere(string pTableAlias, int pReconID)
        {
            string sqlWhere = "";
            // The opening condition uses unqualified column names, while the bracketed
            // alternatives use pTableAlias.
            sqlWhere = "(SalesReconID IS NOT NULL) AND ((Reversed_SalesReconID IS NULL) OR (Reversed_SalesReconID >= " + pReconID.ToString() + ")) AND (";
            sqlWhere += pTableAlias + ".SalesReconID=" + pReconID.ToString() + " OR " + pTableAlias + ".Reversed_SalesReconID=" + pReconID.ToString()
                + " OR (" + pTableAlias + ".SalesReconID < " + pReconID.ToString()
                + " AND ((@PrevSalesReconDate IS NULL) OR ((@PrevSalesReconDate IS NOT NULL) AND (" + pTableAlias + ".DateEffective > @PrevSalesReconDate)))"
                + " AND " + pTableAlias + ".DateEffective <= @SalesReconDate"
                + ")";

            // Rows moved to debtors at this day-end are included even when they were tagged and
            // became effective earlier.
            sqlWhere += " OR (" + pTableAlias + ".Debtors_DayEnd=" + pReconID.ToString() + ")";
            sqlWhere += ")";

            return sqlWhere;
        }
        #endregion
        #region Import/Export methods
        /// <summary>
        /// Gathers everything for a bookkeeping export of one day-end or month-end: transactions,
        /// credit notes, goods-received invoices, opening and closing balances, and the export
        /// date. CloseAndPost returns an empty struct at once.
        /// </summary>
        public static Structs.AccountingExportStruct GetAcountingSummaryData(Enums.ReportAccountingType pType, int pReconID)
        {
            Structs.AccountingExportStruct results = new Structs.AccountingExportStruct();
            if (pType == Enums.ReportAccountingType.CloseAndPost) {
                return results;
            }

            try
            {
                string transSelect = "";
                string transWhere = "";
                string cnWhere = "";

                string SQLstr = "";
                // SQLstr declares @SalesReconDate and @PrevSalesReconDate. It is put in front of
                // the transaction and credit-note queries, whose filters use those variables.
                switch (pType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        // The previous date falls back to -1, which SQL Server converts to the day
                        // before its base datetime. This means the first period matches all
                        // earlier effective dates, so the IS NULL branches below never apply here.
                        SQLstr = "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT R1.MonthEndDate FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " R1 WITH (NOLOCK) WHERE R1.MonthEndID=" + pReconID.ToString() + "); " +
                             "DECLARE @PrevSalesReconDate AS DATETIME; SET @PrevSalesReconDate = ISNULL((SELECT TOP 1 (MonthEndDate) FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " R WITH (NOLOCK) WHERE R.MonthEndID < " + pReconID.ToString() + " ORDER BY R.MonthEndID DESC),-1);";
                        break;
                    // The day-end case uses the same -1 fallback, so its first period also matches
                    // all earlier effective dates.
                    case Enums.ReportAccountingType.DayEnd:
                        SQLstr = "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT R1.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R1 WITH (NOLOCK) WHERE R1.SalesReconID=" + pReconID.ToString() + "); " +
                             "DECLARE @PrevSalesReconDate AS DATETIME; SET @PrevSalesReconDate = ISNULL((SELECT TOP 1 (SalesReconDate) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R WITH (NOLOCK) WHERE R.SalesReconID < " + pReconID.ToString() + " ORDER BY R.SalesReconID DESC),-1);";
                        break;
                    default:
                        break;
                }

                // Matches a GL row on the payment, expense or product type that the transaction
                // carries, or on the levy when there is no product. TOP 1 in the select keeps a
                // single match when several GL rows fit.
                string GLSearchQuery = "((T.PaymentTypeID IS NOT NULL AND G.PaymentTypeID = T.PaymentTypeID) OR (T.ExpenseTypeID IS NOT NULL AND G.ExpenseTypeID = T.ExpenseTypeID) OR ";
                // Falls back through payment-type, expense-type, product and levy descriptions in
                // that order. The result is used as the GL code when no GL mapping exists.
                string GLNameQuery = "(CASE WHEN T.PaymentTypeID IS NOT NULL THEN (SELECT SdlPaymentTypes.Description FROM SdlPaymentTypes WITH (NOLOCK) WHERE SdlPaymentTypes.PaymentTypeID = T.PaymentTypeID) ELSE CASE WHEN T.ExpenseTypeID IS NOT NULL THEN (SELECT SdlExpenseTypes.Description FROM SdlExpenseTypes WITH (NOLOCK) WHERE SdlExpenseTypes.ExpenseTypeID = T.ExpenseTypeID) ELSE";
                GLNameQuery += " CASE WHEN T.ProductID IS NOT NULL THEN (SELECT SdlProducts.Description FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) ELSE CASE WHEN T.LevyID IS NOT NULL THEN (SELECT SdlLevies.Description FROM SdlLevies WITH (NOLOCK) WHERE SdlLevies.LevyID = T.LevyID) END END END END";
                GLNameQuery += ")";

                GLSearchQuery += "(T.ProductID IS NOT NULL AND G.ProductID = T.ProductID) OR (T.ProductID IS NULL AND T.LevyID IS NOT NULL AND G.LevyID = T.LevyID))";

                // Column positions in this select are fixed and must match the ordinals read in
                // getAccountingSummaryTransactions. Inserting a column shifts every index after
                // it.
                transSelect += " SELECT (" +
                        "SELECT PastelDebtorControlAccount FROM SdVenues WITH (NOLOCK) WHERE VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + ")," +
                        "(SELECT TOP 1 G.GLAccount FROM " + SdlCache.GetSharedTableName("SdlGlCodes") + " G WITH (NOLOCK) WHERE " + GLSearchQuery + ")," +
                        "(SELECT TOP 1 G.GLAccountDescription FROM " + SdlCache.GetSharedTableName("SdlGlCodes") + " G WITH (NOLOCK) WHERE " + GLSearchQuery + ")," +
                        "T.Amount,T.Tax1,T.Tax1Perc,T.PaymentTypeID,T.ExpenseTypeID,(SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WITH (NOLOCK) WHERE X.TransactionID = T.TransactionID),T.ProductID,T.CreditNoteID,T.Comments" +
                        ",(SELECT CASE WHEN ((T.ExpenseTypeID IS NOT NULL) AND (T.ExpenseTypeID <> " + ((int)eExpType.Discount).ToString() + ") AND (T.ExpenseTypeID <> " + ((int)eExpType.CreditNote).ToString() + ") AND (T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + "))) THEN (SELECT 1) ELSE (SELECT 0) END)" +
                        ",T.TransactionID,T.DateEffective,T.BankDate,T.DateCreated,T.ReservationID,T.AccountID," +
                        "(SELECT ISNULL(A.Name,'') FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WITH (NOLOCK) WHERE A.AccountID=T.AccountID)," +
                        "(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID=T.ContactID)";

                // Appends column 21, which is 1 when the row was reversed in this period. cnWhere
                // gets the matching "tagged or reversed here" condition.
                switch (pType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        transSelect += ",(CASE WHEN T.Reversed_MonthEndID=" + pReconID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END)";
                        cnWhere += " AND ((T.MonthEndID=" + pReconID.ToString() + ") OR (T.Reversed_MonthEndID=" + pReconID.ToString() + "))";
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        transSelect += ",(CASE WHEN T.Reversed_SalesReconID=" + pReconID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END)";
                        cnWhere += " AND ((T.SalesReconID=" + pReconID.ToString() + ") OR (T.Reversed_SalesReconID=" + pReconID.ToString() + "))";
                        break;
                    default:
                        break;
                }

                // The credit note query reuses the transaction filter and adds this condition, so
                // credit notes are drawn from the same set of rows.
                cnWhere += " AND T.ExpenseTypeID =" + ((int)eExpType.CreditNote).ToString();
                // Columns 22 to 29 follow: LevyID, the period ID for the chosen type,
                // Debtors_DayEnd, InHouse_DayEnd, the GLNameQuery fallback name, ReturnedDate,
                // Tax1_TaxID and the POS revenue ID.
                transSelect += ",T.LevyID," + (pType == Enums.ReportAccountingType.DayEnd ? "T.SalesReconID" : "T.MonthEndID") + ",T.Debtors_DayEnd,T.InHouse_DayEnd" +
                    "," +
            GLNameQuery +
                    ",T.ReturnedDate" +
        ",T.Tax1_TaxID" +
                    ",(SELECT " + SdlAccountingExports.GetPosRevIDString("T") + ")" +
        " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WITH (NOLOCK) WHERE ";

                switch (pType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        // Earlier-period rows are included only if they became effective in this
                        // window and were entered before the previous month-end date.
                        transWhere += "((Reversed_MonthEndID IS NULL) OR (Reversed_MonthEndID >= " + pReconID.ToString() + ")) AND ( T.MonthEndID=" + pReconID.ToString() + " OR T.Reversed_MonthEndID=" + pReconID.ToString() + " OR (T.MonthEndID < " + pReconID.ToString() + " AND ((@PrevSalesReconDate IS NULL) OR ((@PrevSalesReconDate IS NOT NULL) AND (T.DateEffective > @PrevSalesReconDate))) AND T.DateEffective <= @SalesReconDate AND ((@PrevSalesReconDate IS NULL) OR ((@PrevSalesReconDate IS NOT NULL) AND (T.DateCreated <= @PrevSalesReconDate))))" +
                             ")";
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        // The shared day-end fragment reads @PrevSalesReconDate and
                        // @SalesReconDate, which SQLstr declares in front of this query.
                        transWhere += getTrialBalanceSqlWhere("T", pReconID);
                        break;
                    default:
                        break;
                }

                // Column order is control account, opening, closing, period date and previous
                // period date, which is the order getAccountingSummaryBalances reads. Month-ends
                // use OpenBalance and CloseBalance, and day-ends use OpeningBalance and
                // ClosingBalance.
                string balancesSQLstr = "SELECT (" +
                        "SELECT PastelDebtorControlAccount FROM SdVenues WITH (NOLOCK) WHERE VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + ")";
                switch (pType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        balancesSQLstr += ",OpenBalance,CloseBalance,MonthEndDate,(SELECT TOP 1 (MonthEndDate) FROM " + SdlCache.GetSharedTableName("SdlMonthEnds") + " R WITH (NOLOCK) WHERE R.MonthEndID < " + pReconID.ToString() + " ORDER BY R.MonthEndID DESC) " +
                            "FROM SdlMonthEnds WITH (NOLOCK) WHERE MonthEndID=" + pReconID.ToString();
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        balancesSQLstr += ",OpeningBalance,ClosingBalance,SalesReconDate,(SELECT TOP 1 (SalesReconDate) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R WITH (NOLOCK) WHERE R.SalesReconID < " + pReconID.ToString() + " ORDER BY R.SalesReconID DESC) " +
                            "FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=" + pReconID.ToString();
                        break;
                    default:
                        break;
                }

                // Column order read by getGRVInvoices: 0 supplier name, 1 OrderNumber, 2
                // InvoiceNumber, 3 amount, 4 tax, 5 tax percent, 6 received time, 7 venue supplier
                // GL code, 8 supplier description or expenses code, 9 delivery cost, 10 discount,
                // 11 supplier account number, 12 delivery tax, 13 DiscountIncTax, 14 Pastel
                // supplier mapping, 15 SupplierID.
                string GRVSQLstr = "SELECT " +
                            " (SELECT A.Name FROM SdAccounts A WITH (NOLOCK) WHERE A.AccountID = H.SupplierID)," +
                            "H.OrderNumber,H.InvoiceNumber,H.InvoiceAmount,H.InvTaxTotal,H.InvoiceTaxPerc,H.DateTimeReceived" +
                            ",(SELECT PastelGLSupplierCode FROM SdVenues WITH (NOLOCK) WHERE VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + ")"+
                            ",(SELECT ISNULL(PastelGLSupplierDescription,PastelExpensesCode) FROM SdVenues WITH (NOLOCK) WHERE VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + ")"+
                            ",H.DeliveryCost,H.DiscountAmount" +
                            ",(SELECT A.AccountNumber FROM SdAccounts A WITH (NOLOCK) WHERE A.AccountID = H.SupplierID)"+
                            ",H.DeliveryCostTaxAmount,H.DiscountIncTax" +
                            ",(SELECT SdlPastelMappings.Pastel_Supplier_InternalID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.Pastel_Supplier_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=H.SupplierID)" +
                            ",H.SupplierID" +
                            " FROM SdlGoodsReceivedHeader H WITH (NOLOCK) WHERE";
                // Goods received from the venue's own account are excluded.
                GRVSQLstr += " H.SupplierID <> " + SdlCache.ActiveVenue.AccountID.ToString();

                switch (pType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        // This takes goods received strictly between the previous and current
                        // period dates. If there is no earlier period, everything before the
                        // current date is taken.
                        GRVSQLstr += " AND H.DateTimeReceived < (SELECT MonthEndDate FROM SdlMonthEnds WITH (NOLOCK) WHERE MonthEndID=" + pReconID.ToString() + ") " +
                            "AND (((SELECT MAX(MonthEndID) " +
                            "FROM SdlMonthEnds M WITH (NOLOCK) WHERE M.MonthEndID < " + pReconID.ToString() + ") IS NULL) " +
                            "OR (H.DateTimeReceived > (SELECT MonthEndDate FROM SdlMonthEnds WITH (NOLOCK) WHERE MonthEndID = " +
                            "( SELECT MAX(MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE M.MonthEndID < " + pReconID.ToString() + "))))";
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        // The string starts with "AND" without a leading space. The WHERE clause
                        // ends with the SupplierID value, so this relies on SQL Server accepting a
                        // number directly followed by AND.
                        GRVSQLstr += "AND H.DateTimeReceived < (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=" + pReconID.ToString() + ") " +
                            "AND (((SELECT MAX(SalesReconID) " +
                            "FROM SdSalesRecon S WITH (NOLOCK) WHERE S.SalesReconID < " + pReconID.ToString() + ") IS NULL) " +
                            "OR (H.DateTimeReceived > (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID= ( SELECT MAX(SalesReconID) FROM SdSalesRecon S WITH (NOLOCK) WHERE S.SalesReconID < " + pReconID.ToString() + "))))";
                        break;
                    default:
                        break;
                }

                // Load transactions
                Task<List<Structs.AccountingTransStruct>> taskToGetCnCount = Task.Run(() => GetCreditNoteTransactions(SQLstr + "SELECT T.TransactionID FROM SdTransactions T WITH (NOLOCK) WHERE " + transWhere + cnWhere));

                // All five loaders run as parallel tasks, and each opens its own database handler.
                // They share only the strings captured by the lambdas, and strings cannot change,
                // so the tasks do not interfere.
                Task<List<Structs.AccountingTransStruct>> taskToGetTrans = Task.Run(() => getAccountingSummaryTransactions(SQLstr + transSelect + transWhere, pReconID));

                // Load GRV (grouped) invoices
                Task<List<Structs.AccountingGRVInvoices>> taskToGetGRV = Task.Run(() => getGRVInvoices(GRVSQLstr));

                // The balances query does not use SQLstr, because it reads the period row directly
                // by ID.
                Task<Structs.AccountingExportBalances> taskToGetBalances = Task.Run(() => getAccountingSummaryBalances(balancesSQLstr));

                // The export date is loaded with the other data so the caller can see whether this
                // period has already been exported.
                Task<DateTime> taskToGetDate = Task.Run(() => getExportDate(pReconID, pType));

                // Wait blocks until the task ends. If the task threw, Wait raises an
                // AggregateException, which the catch below logs and wraps. The order of the waits
                // does not change the results.
                taskToGetDate.Wait();
                results.ExportDate = taskToGetDate.Result;

                taskToGetBalances.Wait();
                results.Balances = taskToGetBalances.Result;
                // The type is set here because the balances loader only receives SQL and cannot
                // know which kind of period it read.
                results.Balances.ReportAccountingType = pType;

                taskToGetGRV.Wait();
                results.GRVInvoices = taskToGetGRV.Result;

                taskToGetTrans.Wait();
                results.Transactions = taskToGetTrans.Result;

                // Credit notes are awaited last, after the regular lines are in place, so they can
                // be appended behind them.
                taskToGetCnCount.Wait();

                // Credit note lines are appended after the regular lines, with " (Credit Note)"
                // added to their GL code and description to tell them apart.
                List<Structs.AccountingTransStruct> cnTransactions = taskToGetCnCount.Result;
                // Credit note lines come from SdlAccountingExports by transaction ID, so their
                // fields follow that helper rather than the positional select used for the regular
                // lines.
                if (!SdlCache.ListIsNullOrEmpty(cnTransactions))
                {
                    for (int i = 0; i < cnTransactions.Count; i++)
                    {
                        var tmp = cnTransactions[i];
                        tmp.GLCode = tmp.GLCode + " (Credit Note)";
                        tmp.GLDescription = tmp.GLDescription + " (Credit Note)";
                        results.Transactions.Add(tmp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one inside a task, is logged once and rethrown with the
                // original kept as InnerException.
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                throw new Exception("Could not get acounting summary data", ex);
            }
            return results;
        }

        /// <summary>
        /// Returns empty default balances when the period row does not exist.
        /// </summary>
        private static Structs.AccountingExportBalances getAccountingSummaryBalances(string balancesSQLstr)
        {
            //----------Balances LOAD
            Structs.AccountingExportBalances balances = new Structs.AccountingExportBalances();
            // Each call opens its own handler, so this can run on a worker thread next to the
            // other loaders.
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(balancesSQLstr, null);
                using (DbDataReader myReader = DB.ExecuteReader())
                {
                    // Only the first row is read. The period ID is the key, so at most one row is
                    // expected.
                    if (myReader.Read())
                    {
                        balances = new Structs.AccountingExportBalances();
                        balances.Debtor = DB.SQLGetString(myReader, 0);
                        balances.OpeningBalance = DB.SQLGetDecimal(myReader, 1);
                        balances.ClosingBalance = DB.SQLGetDecimal(myReader, 2);
                        balances.CloseDate = DB.SQLGetDateTime(myReader, 3);
                        balances.PrevCloseDate = DB.SQLGetDateTime(myReader, 4);
                    }
                }
            }
            //----------Balances LOAD
            return balances;
        }

        /// <summary>
        /// Reads the summary select by column position. Reversed rows have their amount and tax
        /// negated, so sums over the list give net movement. Example: a reversed 200 with 26 tax
        /// becomes -200 and -26.
        /// </summary>
        private static List<Structs.AccountingTransStruct> getAccountingSummaryTransactions(string SQLstr, int pReconID)
        {
            List<Structs.AccountingTransStruct> retList = new List<Structs.AccountingTransStruct>();
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(SQLstr, null);
                using (DbDataReader myReader = DB.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        Structs.AccountingTransStruct transaction = new Structs.AccountingTransStruct();
                        // Column 0, the debtor control account, is not read into the struct.
                        transaction.GLCode = DB.SQLGetString(myReader, 1);
                        transaction.GLDescription = DB.SQLGetString(myReader, 2);
                        transaction.Amount = DB.SQLGetDecimal(myReader, 3);
                        transaction.TaxAmount = DB.SQLGetDecimal(myReader, 4);
                        transaction.TaxPercentage = Utils.SQLGetDouble(myReader[5]);
                        transaction.PaymentTypeID = DB.SQLGetId(myReader, 6);
                        transaction.ExpenseTypeID = DB.SQLGetId(myReader, 7);
                        transaction.InvoiceID = DB.SQLGetId(myReader, 8);
                        transaction.ProductID = DB.SQLGetId(myReader, 9);
                        transaction.CreditNoteID = DB.SQLGetId(myReader, 10);
                        transaction.Description = DB.SQLGetString(myReader, 11);
                        // Column 12 is 1 only for refund-type expenses other than Discount and
                        // CreditNote.
                        transaction.IsReFund = !myReader.IsDBNull(12) && Convert.ToBoolean(myReader.GetValue(12));
                        transaction.TransactionID = DB.SQLGetId(myReader, 13);
                        transaction.EffectiveDate = DB.SQLGetDateTime(myReader, 14);
                        transaction.BankDate = DB.SQLGetDateTime(myReader, 15);
                        transaction.CreatedDate = DB.SQLGetDateTime(myReader, 16);
                        transaction.ReservationID = DB.SQLGetId(myReader, 17);
                        transaction.AccountID = DB.SQLGetId(myReader, 18);
                        transaction.CompanyName = DB.SQLGetString(myReader, 19);
                        transaction.GuestName = DB.SQLGetString(myReader, 20);

                        // Column 21 is the "reversed in this period" flag from the select's
                        // switch.
                        transaction.IsReversal = !myReader.IsDBNull(21) && Convert.ToBoolean(myReader.GetValue(21));
                        if (transaction.IsReversal)
                        {
                            transaction.Amount *= (-1);
                            transaction.TaxAmount *= (-1);
                        }
                        transaction.LevyID = DB.SQLGetId(myReader, 22);
                        // Holds SalesReconID for day-ends and MonthEndID for month-ends, following
                        // column 23.
                        transaction.ReconID = DB.SQLGetId(myReader, 23);
                        transaction.DebtorsDayEnd = DB.SQLGetId(myReader, 24);
                        transaction.InHouseDayEnd = DB.SQLGetId(myReader, 25);

                        string gldesc;
                        // When no GL code is mapped, the transaction-type description is used in
                        // its place, and "Undefined" is used when that is empty too, so exported
                        // rows always carry some code.
                        if (string.IsNullOrEmpty(transaction.GLCode))
                        {
                            gldesc = DB.SQLGetString(myReader, 26);
                            if (string.IsNullOrEmpty(gldesc))
                            {
                                transaction.GLCode = "Undefined";
                            }
                            else
                            {
                                transaction.GLCode = gldesc;
                            }
                        }
                        if (string.IsNullOrEmpty(transaction.GLDescription))
                        {
                            transaction.GLDescription = "Undefined";
                        }

                        transaction.ReturnedDate = DB.SQLGetDateTime(myReader, 27);
                        // A NULL ReturnedDate reads as SqlDateTime.MinValue, which marks the row
                        // as not returned.
                        transaction.IsReturned = transaction.ReturnedDate != SqlDateTime.MinValue.Value;

                        transaction.TaxID = DB.SQLGetId(myReader, 28);
                        // Column 29 comes from SdlAccountingExports.GetPosRevIDString, added in
                        // the select as a subquery.
                        transaction.PosRevenueID = DB.SQLGetId(myReader, 29);
                        // A missing POS revenue ID is normalised to -1.
                        if (transaction.PosRevenueID <= 0)
                            transaction.PosRevenueID = -1;

                        retList.Add(transaction);
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Collects the matching transaction IDs and loads the full credit note lines for them in
        /// one call. With no IDs it returns an empty list and skips that call.
        /// </summary>
        private static List<Structs.AccountingTransStruct> GetCreditNoteTransactions(string SQLstr)
        {
            List<int> ids = new List<int>();
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(SQLstr, null);
                using (DbDataReader myReader = DB.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        // Only positive IDs are kept, so rows without an ID do not reach the
                        // credit note loader.
                        int id = DB.SQLGetId(myReader, 0);
                        if (id > 0)
                        {
                            ids.Add(id);
                        }
                    }
                }
            }
            if (!SdlCache.ListIsNullOrEmpty(ids))
            {
                // All IDs travel in one line item, so the helper is called once for the whole set.
                return SdlAccountingExports.GetCreditNoteTransactions(new List<Structs.AccountingLineItem> { new Structs.AccountingLineItem { TransIds = ids } });
            }
            return new List<Structs.AccountingTransStruct>();
        }

        /// <summary>
        /// Loads goods-received invoices and attaches their detail lines by order reference. An
        /// invoice is returned only when at least one detail row exists for the whole batch. If no
        /// details load at all, the result is empty even though invoices were read.
        /// </summary>
        private static List<Structs.AccountingGRVInvoices> getGRVInvoices(string GRVSQLstr)
        {
            //----------GRV LOAD
            List<Structs.AccountingGRVInvoices> invoices = new List<Structs.AccountingGRVInvoices>();
            // Collects every invoice reference, so all detail lines load in one call after the
            // reader closes.
            List<string> GRVNumbers = new List<string>();
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(GRVSQLstr, null);
                using (DbDataReader myReader = DB.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        Structs.AccountingGRVInvoices invoice = new Structs.AccountingGRVInvoices();
                        invoice.SupplierName = DB.SQLGetString(myReader, 0);
                        // Reference is filled from column 1, H.OrderNumber, and OrderNumber from
                        // column 2, H.InvoiceNumber. The detail matching below relies on Reference
                        // holding the header's OrderNumber.
                        invoice.Reference = DB.SQLGetString(myReader, 1);
                        invoice.OrderNumber = DB.SQLGetString(myReader, 2);
                        invoice.Amount = DB.SQLGetDecimal(myReader, 3);
                        invoice.TaxAmount = DB.SQLGetDecimal(myReader, 4);
                        invoice.TaxPerc = DB.SQLGetDecimal(myReader, 5);
                        invoice.InvoiceDate = DB.SQLGetDateTime(myReader, 6);
                        // SupplierCode is column 7, the venue's supplier GL code, and GLCode is
                        // column 8, the supplier description or, failing that, the expenses code.
                        invoice.SupplierCode = DB.SQLGetString(myReader, 7);
                        invoice.GLCode = DB.SQLGetString(myReader, 8);
                        invoice.DeliveryFee = DB.SQLGetDecimal(myReader, 9);
                        // The discount is stored as negative so it subtracts when the export adds
                        // the lines up.
                        invoice.Discount = (-1) * DB.SQLGetDecimal(myReader, 10);
                        // Column 11 is the supplier's account number. When present, it replaces
                        // the supplier name.
                        string overriddenSupplier = DB.SQLGetString(myReader, 11);
                        if (!string.IsNullOrEmpty(overriddenSupplier))
                            invoice.SupplierName = overriddenSupplier;
                        if (string.IsNullOrEmpty(invoice.GLCode))
                        {
                            invoice.GLCode = "Undefined";
                        }
                        invoice.DeliveryFeeTax = DB.SQLGetDecimal(myReader, 12);
                        invoice.DiscountIncTax = DB.SQLGetBoolean(myReader, 13);
                        // Column 14 is the Pastel supplier internal ID from SdlPastelMappings, and
                        // column 15 is H.SupplierID. So SupplierID here holds the mapping value
                        // and AccID holds the raw supplier ID.
                        invoice.SupplierID = DB.SQLGetId(myReader, 14);
                        // Index 15 is read even though the select shown lists columns 0 to 14, so
                        // this read fails if no sixteenth column is present.
                        invoice.AccID = DB.SQLGetId(myReader, 15);
                        GRVNumbers.Add(invoice.Reference);
                        invoices.Add(invoice);
                    }
                }
            }
            //----------GRV LOAD

            var retval = new List<Structs.AccountingGRVInvoices>();
            if (invoices != null && invoices.Count > 0)
            {
                // One load covers every invoice in the batch, keyed by the collected references.
                List<Structs.DetailsStruct> details = GoodsReceived.GoodsReceivedDetails.LoadGoodsReceivedDetails(GRVNumbers);

                if (details != null && details.Count > 0)
                {
                    for (int i = 0; i < invoices.Count; i++)
                    {
                        var invoice = invoices[i];
                        invoice.Details = new List<Structs.DetailsStruct>();
                        // The full detail list is scanned for each invoice, so the work grows with
                        // invoices times detail lines.
                        for (int j = 0; j < details.Count; j++)
                        {
                            // A detail matches when its OrderNumber equals the invoice Reference,
                            // which was read from OrderNumber in the header.
                            if (details[j].OrderNumber == invoices[i].Reference)
                            {
                                var detail = details[j];
                                // The general-expense flag is looked up per detail line from
                                // SdlCache by product.
                                detail.IsGeneralExpense = SdlCache.IsGeneralExpense(detail.ProductID);
                                invoice.Details.Add(detail);
                            }
                        }
                        // An invoice with no matching detail is still added, with an empty Details
                        // list.
                        retval.Add(invoice);
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns SqlDateTime.MinValue when the ID is not positive, the type is unknown, or no row
        /// is found. Callers treat that value as "not exported".
        /// </summary>
        private static DateTime getExportDate(int pExportID, Enums.ReportAccountingType pAccountingType)
        {
            // Used as the "not exported" result on every early exit and when no row is found.
            var defaultValue = SqlDateTime.MinValue.Value;
            if (pExportID <= 0) {
                return defaultValue;
            }

            string sql = "SELECT DateExported ";
            try
            {
                switch (pAccountingType)
                {
                    // Close and Post periods are looked up in SdlAccountingExports, while day-ends
                    // and month-ends use their own period tables.
                    case Enums.ReportAccountingType.CloseAndPost:
                        sql = "SELECT DateExported FROM SdlAccountingExports WHERE AccountingExportID=" + pExportID.ToString();
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        sql = "SELECT DateExported FROM SdSalesRecon WHERE SalesReconID=" + pExportID.ToString();
                        break;
                    case Enums.ReportAccountingType.MonthEnd:
                        sql = "SELECT DateExported FROM SdlMonthEnds WHERE MonthEndID=" + pExportID.ToString();
                        break;
                    default:
                        return defaultValue;
                }

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(sql, null);
                    DB.SetCommandTimeout(0);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        // Only the first row is read; the loop exits after one pass.
                        while (myReader.Read())
                        {
                            defaultValue = DB.SQLGetDateTime(myReader, 0);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged as CSV here, unlike the plain-text logging elsewhere in this class.
                Utils.WriteLog(ex, Utils.LogType.CSV);
                throw new Exception("Could not get exportDate", ex);
            }
            return defaultValue;
        }
        #endregion

        #region methods for increasing efficiency when exporting reports under a scope. To eliminate unnecessary database hits

        /// <summary>
        /// Returns true when ForceDayEndDays is positive and the latest day-end is more days old
        /// than that limit. With no day-ends at all the comparison is NULL, which returns 0
        /// (false).
        /// </summary>
        public static bool MustPerformDayEnd()
        {
            bool retval = false;
            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // ForceDayEndDays is read from the SdVenues row with VenueID > 0; as a scalar
                    // subquery this needs at most one such row. DATEDIFF(DAY) counts midnights
                    // crossed, and the latest day-end is chosen by date, not by ID. Example:
                    // latest day-end on the 1st at 23:00, now the 4th at 01:00, gives 3, which
                    // forces a day-end when the limit is 2.
                    string SQLstr = "SELECT (CASE WHEN (((SELECT ForceDayEndDays FROM SdVenues (NOLOCK) WHERE VenueID > 0) > 0) AND " +
                    "((SELECT DATEDIFF(DAY,(SELECT TOP 1 (SalesReconDate) FROM SdSalesRecon (NOLOCK) ORDER BY SalesReconDate DESC),GETDATE())) > " +
                    "(SELECT ForceDayEndDays FROM SdVenues (NOLOCK) WHERE VenueID > 0))) THEN (SELECT 1) ELSE (SELECT 0) END)";

                    DB.CreateCommand(SQLstr, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            retval = !myReader.IsDBNull(0) && Convert.ToBoolean(myReader.GetValue(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                // The error is logged and rethrown, so callers must handle a failure rather than
                // receive false.
                throw new Exception("SdlUsers : Error in Users table, could not save the User's details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Fills the opening figures for the day-end in pAccountingLedger.ReconID. The deposit and
        /// in-house openings are the previous day-end's closings. Errors are only logged, and the
        /// method returns false.
        /// </summary>
        public static bool GetAccountingLedgerBalances(ref Structs.AccountingReconStruct pAccountingLedger)
        {
            bool retval = false;
            try
            {
                // Columns: 0 the previous day-end's deposit closing, 1 its in-house closing, then
                // this day-end's DebtorLedger_Opening, DebtorLedger_Closing and OpeningBalance.
                // For the first day-end, columns 0 and 1 are NULL.
                string sqlStr = "SELECT (SELECT DepositLedger_Closing FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = (SELECT TOP 1 (SalesReconID)" +
                    " FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R2 (NOLOCK) WHERE R2.SalesReconID < " + pAccountingLedger.ReconID.ToString() + " ORDER BY R2.SalesReconID DESC)), " +
                    "(SELECT InHouseLedger_Closing FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = " +
                    "(SELECT TOP 1 (SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R2 (NOLOCK) WHERE R2.SalesReconID < " + pAccountingLedger.ReconID.ToString() + " ORDER BY R2.SalesReconID DESC)), " +
                    "DebtorLedger_Opening, DebtorLedger_Closing, OpeningBalance " +
                    "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = " + pAccountingLedger.ReconID.ToString();

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(sqlStr, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        // When the day-end row does not exist, no row returns, retval stays false
                        // and the struct keeps its incoming values.
                        if (myReader.Read())
                        {
                            pAccountingLedger.DepositLedgerOpening = DB.SQLGetDecimal(myReader, 0);
                            pAccountingLedger.InHouseLedgerOpening = DB.SQLGetDecimal(myReader, 1);
                            pAccountingLedger.DebtorLedgerOpening = DB.SQLGetDecimal(myReader, 2);
                            pAccountingLedger.DebtorLedgerClosing = DB.SQLGetDecimal(myReader, 3);
                            pAccountingLedger.OpeningBalance = DB.SQLGetDecimal(myReader, 4);
                            retval = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            return retval;
        }

        /// <summary>
        /// Builds the deposit ledger for a day-end: reservation payments whose effective date lies
        /// after a recon date. When pCheckMinReconID is true and the day-end predates the first one
        /// with a debtor opening, only MinReconID is set. On error MinReconID becomes 0 and partial
        /// data is returned.
        /// </summary>
        public static Structs.AccountingReconStruct GetDepositLedgerReportData(int pReconID, bool pCheckMinReconID = true)
        {
            Structs.AccountingReconStruct retval = new Structs.AccountingReconStruct();
            try
            {
                string mincommand = "SELECT MIN (SalesReconID) " +
                    "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " WHERE DebtorLedger_Opening IS NOT NULL";
                // -1 means the minimum was not read. The catch turns a -1 into 0, so callers can
                // tell an error from a skipped check.
                retval.MinReconID = -1;

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    if (pCheckMinReconID)
                    {
                        DB.CreateCommand(mincommand, null);
                        using (DbDataReader myReader = DB.ExecuteReader())
                        {
                            if (myReader.Read())
                            {
                                retval.MinReconID = DB.SQLGetId(myReader, 0);
                            }
                        }

                        // Example: if the first day-end with a debtor opening is 10 and pReconID
                        // is 8, only MinReconID is returned, with no transactions and no opening.
                        if (retval.MinReconID > pReconID)
                        {
                            return retval;
                        }
                    }

                    // The opening is measured at the previous day-end. If there is none, both
                    // variables are NULL and the opening sum returns no rows, which gives 0.
                    string myCommand = "DECLARE @SalesReconID AS INT; SET @SalesReconID = (SELECT TOP 1 SalesReconID FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID<" + pReconID.ToString() + " ORDER BY SalesReconID DESC); " +
                        "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=@SalesReconID); " +
                        "SELECT " + balanceString("@SalesReconDate", "@SalesReconID") + ",R1.SalesReconDate,@SalesReconDate " +
                        "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R1 (NOLOCK) WHERE R1.SalesReconID=" + pReconID.ToString();
                    DB.CreateCommand(myCommand, null);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // Column 0 is balanceString evaluated for the previous day-end, which
                            // is the deposit opening for this one.
                            retval.DepositLedgerOpening = DB.SQLGetDecimal(myReader, 0);
                            retval.ReconDate = DB.SQLGetDateTime(myReader, 1);
                            retval.PrevReconDate = DB.SQLGetDateTime(myReader, 2);
                        }
                    }

                    // Rows tagged here count positively and rows from earlier day-ends count
                    // negatively, so a deposit taken earlier that becomes effective or reversed
                    // here reduces the ledger.
                    myCommand = " SELECT TransactionID,ReservationID,PaymentTypeID,SalesReconID,Debtors_DayEnd,DateEffective,(SELECT CASE WHEN (T.SalesReconID = " + pReconID.ToString() + ") THEN (Amount) ELSE (Amount * -1) END),Comments,DateCreated,Reversed_SalesReconID FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK)" +
                        " WHERE T.PaymentTypeID IS NOT NULL AND ReservationID IS NOT NULL AND SalesReconID IS NOT NULL AND SalesReconID <= " + pReconID.ToString() +
                        " AND (((T.SalesReconID = " + pReconID.ToString() + ") AND (T.DateEffective > @SalesReconDate) AND  (T.Debtors_DayEnd <> " + pReconID.ToString() + ")) OR " +
                        " ((T.SalesReconID < " + pReconID.ToString() + ") AND ( ((T.DateEffective > @SalesReconDate) AND ((T.Reversed_SalesReconID = " + pReconID.ToString() + ") OR (T.Debtors_DayEnd = " + pReconID.ToString() + "))) OR " +
                            "((T.DateEffective > @PrevSalesReconDate) AND (T.DateEffective <= @SalesReconDate) AND ((T.Reversed_SalesReconID IS NULL) OR ((T.Reversed_SalesReconID IS NOT NULL) AND (T.Reversed_SalesReconID >= " + pReconID.ToString() + ")))) )))";
                    // In this query, @SalesReconDate is bound to this day-end's date and
                    // @PrevSalesReconDate to the previous one, as parameters below; they are not
                    // the variables of the opening query. Included are rows tagged here that are
                    // effective after this date and not moved to debtors here, earlier rows
                    // effective after this date that are reversed or moved to debtors here, and
                    // earlier rows effective within this window that were not reversed before
                    // here.
                    retval.Transactions = new List<Structs.AccountingTransStruct>();
                    DB.CreateCommand(myCommand, null);
                    // PrevReconDate and ReconDate come from the previous query. If that returned
                    // no row, they hold the reader's default value for a missing date.
                    DB.AddParameter("@PrevSalesReconDate", DbType.DateTime, retval.PrevReconDate, ParameterDirection.Input);
                    DB.AddParameter("@SalesReconDate", DbType.DateTime, retval.ReconDate, ParameterDirection.Input);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            Structs.AccountingTransStruct transaction = new Structs.AccountingTransStruct();
                            transaction.TransactionID = DB.SQLGetId(myReader, 0);
                            transaction.ReservationID = DB.SQLGetId(myReader, 1);
                            transaction.PaymentTypeID = DB.SQLGetId(myReader, 2);
                            transaction.ReconID = DB.SQLGetId(myReader, 3);
                            transaction.DebtorsDayEnd = DB.SQLGetId(myReader, 4);
                            transaction.EffectiveDate = DB.SQLGetDateTime(myReader, 5);
                            transaction.Amount = DB.SQLGetDecimal(myReader, 6);
                            transaction.Description = DB.SQLGetString(myReader, 7);
                            transaction.CreatedDate = DB.SQLGetDateTime(myReader, 8);
                            transaction.ReverseReconID = DB.SQLGetId(myReader, 9);
                            // A row reversed in this day-end is flagged, but its amount keeps the
                            // sign from the query.
                            transaction.IsReversal = transaction.ReverseReconID == pReconID;
                            retval.Transactions.Add(transaction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (retval.MinReconID < 0)
                {
                    retval.MinReconID = 0;
                }
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            return retval;
        }

        /// <summary>
        /// Sums reservation payments with a future effective date as of the given day. Times are
        /// stripped by DATEDIFF/DATEADD so only calendar days are compared. Rows that were reversed
        /// at or before the given recon are excluded.
        /// </summary>
        private static string balanceString(string pDateString, string pSalesReconIDStr)
        {
            // Example: with the date at the 14th, 22:00, a payment effective on the 15th counts,
            // but one effective on the 14th at 23:00 does not, because both sides are cut to the
            // day. A NULL date or ID makes every comparison unknown, so the sum is NULL.
            return "(SELECT SUM(T.Amount) FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK)" +
                " WHERE T.PaymentTypeID IS NOT NULL AND ReservationID IS NOT NULL AND " +
                " DATEADD(dd, DATEDIFF(dd, 0, T.DateEffective), 0) > DATEADD(dd, DATEDIFF(dd, 0, " + pDateString + "), 0)" +
                " AND T.SalesReconID IS NOT NULL AND T.SalesReconID<=" + pSalesReconIDStr +
                " AND ((T.Reversed_SalesReconID IS NULL) OR (T.Reversed_SalesReconID > " + pSalesReconIDStr + "))" +
                ")";
        }

        /// <summary>
        /// Builds the in-house guest ledger for a day-end using the shared day-end filter. Its
        /// opening is an in-house balance measured at the previous day-end. The early return and
        /// error handling match the deposit ledger.
        /// </summary>
        public static Structs.AccountingReconStruct GetGuestLedgerReportData(int pReconID, bool pCheckMinReconID = true)
        {
            Structs.AccountingReconStruct retval = new Structs.AccountingReconStruct();
            try
            {
                string mincommand = "SELECT MIN (SalesReconID) " +
                    "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " WHERE DebtorLedger_Opening IS NOT NULL";
                retval.MinReconID = -1;

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    if (pCheckMinReconID)
                    {
                        DB.CreateCommand(mincommand, null);
                        using (DbDataReader myReader = DB.ExecuteReader())
                        {
                            if (myReader.Read())
                            {
                                retval.MinReconID = DB.SQLGetId(myReader, 0);
                            }
                        }

                        if (retval.MinReconID > pReconID)
                        {
                            return retval;
                        }
                    }
                    // Only reservation rows are taken, filtered through the shared day-end
                    // fragment. This batch declares the fragment's variables without a fallback,
                    // so for the first day-end @PrevSalesReconDate is NULL and the fragment's IS
                    // NULL branches apply.
                    string myCommand = "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT R1.SalesReconDate FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R1 (NOLOCK) WHERE R1.SalesReconID=" + pReconID.ToString() + "); " +
                        "DECLARE @PrevSalesReconDate AS DATETIME; SET @PrevSalesReconDate = (SELECT TOP 1 (SalesReconDate) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R (NOLOCK) WHERE R.SalesReconID < " + pReconID.ToString() + " ORDER BY R.SalesReconID DESC); " +
                        "SELECT T.TransactionID,T.ReservationID,T.PaymentTypeID,T.ExpenseTypeID,T.SalesReconID,T.Debtors_DayEnd,T.DateEffective,T.Amount,T.Comments,T.Reversed_SalesReconID" +
                        ",(SELECT CASE WHEN ((T.ExpenseTypeID IS NOT NULL) AND (T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + "))) THEN (SELECT 1) ELSE (SELECT 0) END)" +
                        ",(CASE WHEN (T.PaymentTypeID IS NOT NULL) THEN (SELECT ISNULL((SELECT SdlPaymentTypes.Description FROM SdlPaymentTypes (NOLOCK) WHERE SdlPaymentTypes.PaymentTypeID = T.PaymentTypeID),'')) ELSE (SELECT '') END),T.InHouse_DayEnd" +
                        " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE ReservationID IS NOT NULL AND SalesReconID IS NOT NULL AND SalesReconID <= " + pReconID.ToString() + " AND " + getTrialBalanceSqlWhere("T", pReconID) + "";
                    retval.Transactions = new List<Structs.AccountingTransStruct>();
                    DB.CreateCommand(myCommand, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            Structs.AccountingTransStruct transaction = new Structs.AccountingTransStruct();
                            transaction.TransactionID = DB.SQLGetId(myReader, 0);
                            transaction.ReservationID = DB.SQLGetId(myReader, 1);
                            transaction.PaymentTypeID = DB.SQLGetId(myReader, 2);
                            transaction.ExpenseTypeID = DB.SQLGetId(myReader, 3);
                            transaction.ReconID = DB.SQLGetId(myReader, 4);
                            transaction.DebtorsDayEnd = DB.SQLGetId(myReader, 5);
                            transaction.EffectiveDate = DB.SQLGetDateTime(myReader, 6);
                            transaction.Amount = DB.SQLGetDecimal(myReader, 7);
                            transaction.Description = DB.SQLGetString(myReader, 8);
                            transaction.ReverseReconID = DB.SQLGetId(myReader, 9);
                            // Flagged when the row was reversed in this day-end, whatever day-end
                            // it was first tagged in.
                            transaction.IsReversal = transaction.ReverseReconID == pReconID;
                            // Reversals are negated. Earlier rows that moved to debtors in this
                            // day-end are also negated, because they leave the in-house ledger. A
                            // row matching both rules is flipped twice and stays positive.
                            if (transaction.IsReversal)
                                transaction.Amount *= (-1);
                            if (transaction.DebtorsDayEnd == pReconID && transaction.ReconID < pReconID)
                                transaction.Amount *= (-1);
                            transaction.IsReFund = !myReader.IsDBNull(10) && Convert.ToBoolean(myReader.GetValue(10));
                            // Empty for rows that are not payments, because the CASE yields ''.
                            transaction.PaymentTypeDescription = DB.SQLGetString(myReader, 11);
                            transaction.InHouseDayEnd = DB.SQLGetId(myReader, 12);
                            retval.Transactions.Add(transaction);
                        }
                    }
                    // The FROM and WHERE part of the opening sum comes from
                    // SdhDebtors.InHouseClosingBalance.FromSQL(). This batch declares
                    // @SalesReconID and @SalesReconDate for the previous day-end before that part
                    // runs.
                    myCommand = "DECLARE @SalesReconID AS INT; SET @SalesReconID = (SELECT TOP 1 SalesReconID FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID<" + pReconID.ToString() + " ORDER BY SalesReconID DESC); " +
                        "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=@SalesReconID); " +
                        "SELECT (SELECT SUM(Amount) " + SdhDebtors.InHouseClosingBalance.FromSQL() + "), " +
                        "R1.SalesReconDate, @SalesReconDate " +
                        "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R1 (NOLOCK) WHERE R1.SalesReconID=" + pReconID.ToString();
                    DB.CreateCommand(myCommand, null);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            retval.InHouseLedgerOpening = DB.SQLGetDecimal(myReader, 0);
                            retval.ReconDate = DB.SQLGetDateTime(myReader, 1);
                            retval.PrevReconDate = DB.SQLGetDateTime(myReader, 2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Partial data may already be in retval; transactions read before the failure are
                // kept.
                Utils.WriteLog(ex, Utils.LogType.PlainText);
                if (retval.MinReconID < 0)
                {
                    retval.MinReconID = 0;
                }
            }
            return retval;
        }

        /// <summary>
        /// Builds a WHERE fragment for rows still in-house at this day-end: rows never sent to
        /// debtors, rows tagged here that move to debtors later, and rows reversed here that are
        /// not in the debtor set.
        /// </summary>
        private static string getSQLInHouseString(string pTableAlias, int pReconID)
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("(");

            // Example for day-end 7: a row with Debtors_DayEnd 0 is in-house, and so is a row
            // tagged 7 that moves to debtors at 9. A row tagged 7 with Debtors_DayEnd 7 is not.
            retval.Append("((" + pTableAlias + ".Debtors_DayEnd = 0) OR ((" + pTableAlias + ".Debtors_DayEnd > " + pReconID.ToString() + ") AND (" + pTableAlias + ".SalesReconID = " + pReconID.ToString() + "))) OR ");
            // A row reversed here counts as in-house only if the debtor fragment does not already
            // claim it. The subquery runs that fragment under alias T2.
            retval.Append("((" + pTableAlias + ".Reversed_SalesReconID = " + pReconID.ToString() + ") AND (" + pTableAlias + ".TransactionID NOT IN (SELECT TransactionID FROM SdTransactions T2 (NOLOCK) WHERE " + getSQLDebtorString("T2", pReconID) + ")))");

            retval.Append(")");
            return retval.ToString();
        }

        /// <summary>
        /// Builds a WHERE fragment for rows in the debtor ledger at this day-end: rows moved to
        /// debtors here, rows reversed here that were already debtors (or never had a reservation),
        /// and new non-reservation rows.
        /// </summary>
        private static string getSQLDebtorString(string pTableAlias, int pReconID)
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("(");

            // Example for day-end 7: any row with Debtors_DayEnd 7 is a debtor row.
            retval.Append("(" + pTableAlias + ".Debtors_DayEnd = " + pReconID.ToString() + ") OR ");
            // A row reversed at 7 belongs to debtors when it moved to debtors at an earlier
            // day-end, such as 3, or when it never had a reservation.
            retval.Append("((" + pTableAlias + ".Reversed_SalesReconID = " + pReconID.ToString() + ") AND (((" + pTableAlias + ".Debtors_DayEnd > 0) AND (" + pTableAlias + ".Debtors_DayEnd < " + pReconID.ToString() + ")) OR (" + pTableAlias + ".ReservationID IS NULL))) OR ");
            // A new non-reservation row tagged at 7 that has not yet been given a Debtors_DayEnd
            // also counts.
            retval.Append("((" + pTableAlias + ".Debtors_DayEnd = 0) AND (" + pTableAlias + ".ReservationID IS NULL) AND (" + pTableAlias + ".SalesReconID = " + pReconID.ToString() + "))");

            retval.Append(")");
            return retval.ToString();
        }

        /// <summary>
        /// Builds the debtor ledger for a day-end, ordered by reservation and then effective date.
        /// The early return and error handling match the other ledgers.
        /// </summary>
        public static Structs.AccountingReconStruct GetDebtorLedgerReportData(int pReconID, bool pCheckMinReconID = true)
        {
            Structs.AccountingReconStruct retval = new Structs.AccountingReconStruct();
            try
            {
                string mincommand = "SELECT MIN (SalesReconID) " +
                    "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " WHERE DebtorLedger_Opening IS NOT NULL";
                retval.MinReconID = -1;

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    if (pCheckMinReconID)
                    {
                        DB.CreateCommand(mincommand, null);
                        using (DbDataReader myReader = DB.ExecuteReader())
                        {
                            if (myReader.Read())
                            {
                                retval.MinReconID = DB.SQLGetId(myReader, 0);
                            }
                        }

                        if (retval.MinReconID > pReconID)
                        {
                            return retval;
                        }
                    }

                    // Rows tagged up to here and not reversed before here are taken when one of
                    // these holds: moved to debtors here, reversed here, or tagged here with an
                    // earlier debtor day-end that is either set or belongs to a non-reservation
                    // row. The ORDER BY groups each reservation's lines together by date.
                    string myCommand = "SELECT T.TransactionID,T.ReservationID,T.PaymentTypeID,T.ExpenseTypeID,T.SalesReconID,T.Debtors_DayEnd,T.DateEffective,T.Amount,T.Comments,T.Reversed_SalesReconID" +
                        ",(SELECT CASE WHEN ((T.ExpenseTypeID IS NOT NULL) AND (T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + "))) THEN (SELECT 1) ELSE (SELECT 0) END)" +
                        ",(CASE WHEN (T.PaymentTypeID > 0) THEN (SELECT ISNULL((SELECT SdlPaymentTypes.Description FROM SdlPaymentTypes (NOLOCK) WHERE SdlPaymentTypes.PaymentTypeID = T.PaymentTypeID),'')) ELSE (SELECT '') END),T.InHouse_DayEnd" +
                        " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE SalesReconID IS NOT NULL AND SalesReconID <= " + pReconID.ToString() +
                        " AND ((Reversed_SalesReconID IS NULL) OR (Reversed_SalesReconID >= " + pReconID.ToString() + "))" +
                        " AND ((Debtors_DayEnd = " + pReconID.ToString() + ") OR (Reversed_SalesReconID = " + pReconID.ToString() + ") OR ((SalesReconID = " + pReconID.ToString() + ") AND (Debtors_DayEnd < " + pReconID.ToString() + ") AND ((Debtors_DayEnd <> 0) OR (ReservationID IS NULL))))" +
                        " ORDER BY T.ReservationID,T.DateEffective";
                    retval.Transactions = new List<Structs.AccountingTransStruct>();
                    DB.CreateCommand(myCommand, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            Structs.AccountingTransStruct transaction = new Structs.AccountingTransStruct();
                            transaction.TransactionID = DB.SQLGetId(myReader, 0);
                            transaction.ReservationID = DB.SQLGetId(myReader, 1);
                            transaction.PaymentTypeID = DB.SQLGetId(myReader, 2);
                            transaction.ExpenseTypeID = DB.SQLGetId(myReader, 3);
                            transaction.ReconID = DB.SQLGetId(myReader, 4);
                            transaction.DebtorsDayEnd = DB.SQLGetId(myReader, 5);
                            transaction.EffectiveDate = DB.SQLGetDateTime(myReader, 6);
                            transaction.Amount = DB.SQLGetDecimal(myReader, 7);
                            transaction.Description = DB.SQLGetString(myReader, 8);
                            transaction.ReverseReconID = DB.SQLGetId(myReader, 9);
                            // Only reversals are negated here; unlike the guest ledger, there is
                            // no second sign flip.
                            transaction.IsReversal = transaction.ReverseReconID == pReconID;
                            if (transaction.IsReversal)
                                transaction.Amount *= (-1);
                            transaction.IsReFund = !myReader.IsDBNull(10) && Convert.ToBoolean(myReader.GetValue(10));
                            transaction.PaymentTypeDescription = DB.SQLGetString(myReader, 11);
                            transaction.InHouseDayEnd = DB.SQLGetId(myReader, 12);
                            retval.Transactions.Add(transaction);
                        }
                    }

                    // The opening sum's FROM and WHERE come from
                    // SdhDebtors.DebtorsClosingBalance.FromSQL(). The batch declares the previous
                    // day-end's ID and date first, so the result is that day-end's debtor balance.
                    myCommand = "DECLARE @SalesReconID AS INT; SET @SalesReconID = (SELECT TOP 1 SalesReconID FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID<" + pReconID.ToString() + " ORDER BY SalesReconID DESC); " +
                        "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=@SalesReconID); " +
                        "SELECT (SELECT SUM(Amount) " + SdhDebtors.DebtorsClosingBalance.FromSQL() + ")," +

                        "SalesReconDate,@SalesReconDate " +
                        "FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = " + pReconID.ToString();
                    DB.CreateCommand(myCommand, null);

                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            retval.DebtorLedgerOpening = DB.SQLGetDecimal(myReader, 0);
                            retval.ReconDate = DB.SQLGetDateTime(myReader, 1);
                            retval.PrevReconDate = DB.SQLGetDateTime(myReader, 2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (retval.MinReconID < 0)
                {
                    retval.MinReconID = 0;
                }
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            return retval;
        }

        #endregion

        #region CanExport
        /// <summary>
        /// Checks whether the period can be exported, using the export date stored for that period.
        /// </summary>
        public static bool CanExport(Enums.ReportAccountingType pReportAccountingType, int pExportID, out string pMessage)
        {

            // getExportDate runs first and gives MinValue for a non-positive ID, so such a call
            // never takes the early "already exported" return.
            return CanExport(pReportAccountingType, pExportID, getExportDate(pExportID, pReportAccountingType), out pMessage);
        }

        /// <summary>
        /// Returns true when the period may be exported, and otherwise sets pMessage to the reason.
        /// For Paisley, Pastel and None systems, a period that already has an export date passes at
        /// once. Query errors are only logged and leave pMessage empty, so an error lets the export
        /// through.
        /// </summary>
        public static bool CanExport(Enums.ReportAccountingType pReportAccountingType, int pExportID, DateTime pExportDate, out string pMessage)
        {
            pMessage = string.Empty;

            try
            {
                // For any other accounting system, or for a period not yet exported, the database
                // checks below run.
                if ((SdlCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Paisley || SdlCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Pastel || SdlCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.None) && (pExportDate != SqlDateTime.MinValue.Value))
                { //pExportDate is only wasted processing on intact export systems who have already reloaded the proper exportdate. this is why this check was done
                    return true;
                }

                // This is checking previous accounting periods
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {

                    string SQLstr = "SELECT";
                    // Each case builds one SELECT without a FROM, so exactly one row comes back
                    // with the columns the matching check below reads.
                    switch (pReportAccountingType)
                    {
                        case Enums.ReportAccountingType.CloseAndPost:
                            // Column 0 is NULL only when an earlier export exists but has no
                            // DateExported. When there is no earlier export, GETDATE() stands in,
                            // so the first period always passes the sequence check.
                            SQLstr += "(CASE WHEN (SELECT TOP 1 AccountingExportID FROM SdlAccountingExports WHERE AccountingExportID < " + pExportID.ToString() + " ORDER BY AccountingExportID DESC) IS NOT NULL";
                            SQLstr += " THEN (SELECT DateExported FROM SdlAccountingExports E1 WITH (NOLOCK) WHERE E1.AccountingExportID = (SELECT TOP 1 E2.AccountingExportID FROM SdlAccountingExports E2 WITH (NOLOCK) WHERE AccountingExportID < " + pExportID.ToString() + " ORDER BY AccountingExportID DESC))";
                            SQLstr += " ELSE GETDATE() END)";
                            SQLstr += ",(SELECT TOP 1 MonthEndID FROM SdlMonthEnds WHERE DateExported IS NOT NULL ORDER BY MonthEndID DESC)";
                            SQLstr += ",(SELECT TOP 1 SalesReconID FROM SdSalesRecon WHERE DateExported IS NOT NULL ORDER BY SalesReconID DESC)";
                            break;
                        case Enums.ReportAccountingType.MonthEnd:
                            // Column 0 is NULL only when an earlier month-end exists, some earlier
                            // month-end was exported, and the nearest earlier one was not.
                            // Example: month-ends 3, 4 and 5 with only 3 exported; checking 5
                            // gives NULL and the sequence message. If no earlier month-end was
                            // exported, GETDATE() is used and the check passes.
                            SQLstr += "(CASE WHEN (SELECT TOP 1 MonthEndID FROM SdlMonthEnds WHERE MonthEndID < " + pExportID.ToString() + " ORDER BY MonthEndID DESC) IS NOT NULL";
                            SQLstr += " THEN (CASE WHEN (SELECT TOP 1 MonthEndID FROM SdlMonthEnds WHERE DateExported IS NOT NULL AND MonthEndID < " + pExportID.ToString() + " ORDER BY MonthEndID DESC) IS NOT NULL";
                            SQLstr += " THEN (SELECT DateExported FROM SdlMonthEnds WHERE MonthEndID = (SELECT TOP 1 MonthEndID FROM SdlMonthEnds WHERE MonthEndID < " + pExportID.ToString() + " ORDER BY MonthEndID DESC))";
                            SQLstr += " ELSE GETDATE() END) ELSE GETDATE() END)";
                            // Columns 1 and 2 are the latest exported day-end and Close and Post
                            // IDs, with no bound on pExportID, so any export by those methods
                            // blocks a month-end export.
                            SQLstr += ",(SELECT TOP 1 SalesReconID FROM SdSalesRecon WHERE DateExported IS NOT NULL ORDER BY SalesReconID DESC)";
                            SQLstr += ",(SELECT TOP 1 AccountingExportID FROM SdlAccountingExports WHERE DateExported IS NOT NULL ORDER BY AccountingExportID DESC)";
                            // Column 3 is set when a later month-end that has transactions has
                            // already been exported.
                            SQLstr += ",(SELECT M.DateExported FROM SdlMonthEnds M WHERE M.MonthEndID = " +
                                "(SELECT TOP 1 M1.MonthEndID FROM SdlMonthEnds M1 WHERE M1.DateExported IS NOT NULL AND M1.MonthEndID > " + pExportID.ToString() + " AND " +
                                "((SELECT TOP 1 TransactionID FROM SdTransactions T WITH (NOLOCK) WHERE T.MonthEndID = M1.MonthEndID OR T.Reversed_MonthEndID = M1.MonthEndID) IS NOT NULL) " +
                                "ORDER BY M1.MonthEndID))";
                            break;
                        case Enums.ReportAccountingType.DayEnd:
                            // Same sequence rule as month-ends, but counting only day-ends that
                            // have tagged or reversed transactions.
                            SQLstr += "(CASE WHEN (SELECT TOP 1 SalesReconID FROM SdSalesRecon WHERE SalesReconID < " + pExportID.ToString() + " ORDER BY SalesReconID DESC) IS NOT NULL";
                            // The sequence check skips earlier day-ends that have no transactions.
                            SQLstr += " THEN (CASE WHEN (SELECT TOP 1 S.SalesReconID FROM SdSalesRecon S WHERE S.DateExported IS NOT NULL AND S.SalesReconID < "
                                + pExportID.ToString() + " AND ((SELECT TOP 1 TransactionID FROM SdTransactions T WITH (NOLOCK) WHERE T.SalesReconID = S.SalesReconID OR T.Reversed_SalesReconID = S.SalesReconID) IS NOT NULL) ORDER BY S.SalesReconID DESC) IS NOT NULL";
                            // Example: day-ends 10 (exported), 11 (no transactions) and 12 (not
                            // exported). Checking 13 finds 12 and gives NULL; checking 12 skips
                            // 11, finds 10 and passes.
                            SQLstr += " THEN (SELECT S.DateExported FROM SdSalesRecon S WHERE S.SalesReconID = " +
                                "(SELECT TOP 1 S1.SalesReconID FROM SdSalesRecon S1 WHERE S1.SalesReconID < " + pExportID.ToString() + " AND " +
                                "((SELECT TOP 1 TransactionID FROM SdTransactions T WITH (NOLOCK) WHERE T.SalesReconID = S1.SalesReconID OR T.Reversed_SalesReconID = S1.SalesReconID) IS NOT NULL) " +
                                "ORDER BY S1.SalesReconID DESC))";
                            SQLstr += " ELSE GETDATE() END) ELSE GETDATE() END)";
                            SQLstr += ",(SELECT TOP 1 AccountingExportID FROM SdlAccountingExports WHERE DateExported IS NOT NULL ORDER BY AccountingExportID DESC)";
                            SQLstr += ",(SELECT TOP 1 MonthEndID FROM SdlMonthEnds WHERE DateExported IS NOT NULL ORDER BY MonthEndID DESC)";
                            SQLstr += ",(SELECT S.DateExported FROM SdSalesRecon S WHERE S.SalesReconID = " +
                                "(SELECT TOP 1 S1.SalesReconID FROM SdSalesRecon S1 WHERE S1.DateExported IS NOT NULL AND S1.SalesReconID > " + pExportID.ToString() + " AND " +
                                "((SELECT TOP 1 TransactionID FROM SdTransactions T WITH (NOLOCK) WHERE T.SalesReconID = S1.SalesReconID OR T.Reversed_SalesReconID = S1.SalesReconID) IS NOT NULL) " +
                                "ORDER BY S1.SalesReconID))";
                            break;
                        default:
                            break;
                    }

                    DB.CreateCommand(SQLstr, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // Only the first failing check sets pMessage, so the message always
                            // names a single reason.
                            switch (pReportAccountingType)
                            {
                                case Enums.ReportAccountingType.CloseAndPost:
                                    // The checks run in priority order: sequence first, then
                                    // exports already done by the other two methods, then a later
                                    // period already exported.
                                    if (myReader.IsDBNull(0))
                                    {
                                        pMessage = "Accounting periods closed must be exported in sequence. Please export your previous closed periods before continuing !";
                                    }
                                    else if (DB.SQLGetId(myReader, 1) > 0)
                                    {
                                        pMessage = "Export has already been done from Month-end";
                                    }
                                    else if (DB.SQLGetId(myReader, 2) > 0)
                                    {
                                        pMessage = "Export has already been done from Day-end";
                                    }
                                    break;
                                case Enums.ReportAccountingType.MonthEnd:
                                    if (myReader.IsDBNull(0))
                                    {
                                        pMessage = "Accounting periods closed must be exported in sequence. Please export your previous closed periods before continuing !";
                                    }
                                    else if (DB.SQLGetId(myReader, 1) > 0)
                                    {
                                        pMessage = "Export has already been done from Day-end";
                                    }
                                    else if (DB.SQLGetId(myReader, 2) > 0)
                                    {
                                        pMessage = "Export has already been done from Close and Post";
                                    }
                                    else if (!myReader.IsDBNull(3))
                                    {
                                        pMessage = "Future Month-end already posted !";
                                    }
                                    break;
                                case Enums.ReportAccountingType.DayEnd:
                                    if (myReader.IsDBNull(0))
                                    {
                                        pMessage = "Accounting periods closed must be exported in sequence. Please export your previous closed periods before continuing !";
                                    }
                                    else if (DB.SQLGetId(myReader, 1) > 0)
                                    {
                                        pMessage = "Export has already been done from Close and Post";
                                    }
                                    else if (DB.SQLGetId(myReader, 2) > 0)
                                    {
                                        pMessage = "Export has already been done from Month-end";
                                    }
                                    else if (!myReader.IsDBNull(3))
                                    {
                                        // Same rule for day-ends: a later exported day-end that
                                        // has transactions blocks this one.
                                        pMessage = "Future Day-end already posted !";
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            // An empty message means every check passed, or that the query failed before setting
            // one.
            return string.IsNullOrEmpty(pMessage);
        }
        #endregion
        #region Day End Ananlysis Methods

        /// <summary>
        /// Lists every day-end with its stored total. There is no ORDER BY, so rows come in
        /// whatever order the database returns. Errors are only logged, giving a partial or empty
        /// list.
        /// </summary>
        public static List<DayEndModel> ListDayEnds()
        {
            List<DayEndModel> retVal = new List<DayEndModel>();
            try
            {
                string myCommand = "SELECT SalesReconID,SalesReconDate,DayEndTotal FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " WITH (NOLOCK)";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(myCommand, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            var row = new DayEndModel();
                            row.No = DB.SQLGetId(myReader, 0);
                            row.Date = DB.SQLGetDateTime(myReader, 1);
                            row.DayEndTotal = DB.SQLGetDecimal(myReader, 2);
                            retVal.Add(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the rows tagged with one day-end and labels each one. Errors are only logged, and
        /// rows read before a failure are kept.
        /// </summary>
        public static List<DayEndTransactionModel> ListDayEndTransactions(int pDayEndNo)
        {
            List<DayEndTransactionModel> retVal = new List<DayEndTransactionModel>();
            try
            {
                // Column 6 is the venue's currency symbol, repeated on every row. Columns 14 and
                // 15 are the product's name and its product-type kind.
                string myCommand = "SELECT T.TransactionID,T.DateCreated,T.Comments,T.DateEffective,T.ReservationID,T.ContactID,"
                    + "(SELECT CurrencySymbol FROM SdVenues WITH (NOLOCK) WHERE VenueID > 0),"
                    + "T.Amount,T.Tax1,T.PaymentTypeID,T.ExpenseTypeID,T.LevyID,T.ProductID,T.Cancel_TransactionID,"
                    + "(SELECT P.Name FROM SdlProducts P WHERE P.ProductID=T.ProductID),"
                    + "(SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID=(SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID=T.ProductID))"
                    + " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WITH (NOLOCK) WHERE T.SalesReconID=" + pDayEndNo.ToString();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(myCommand, null);
                    using (DbDataReader myReader = DB.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            var row = new DayEndTransactionModel();
                            row.TransactionID = DB.SQLGetId(myReader, 0);
                            row.Created = DB.SQLGetDateTime(myReader, 1);
                            // Code holds the transaction's Comments.
                            row.Code = DB.SQLGetString(myReader, 2);
                            row.Effective = DB.SQLGetDateTime(myReader, 3);
                            row.VenueID = SdlCache.ActiveVenue.VenueID;
                            row.ReservationID = DB.SQLGetId(myReader, 4);
                            row.GuestID = DB.SQLGetId(myReader, 5);
                            // Trimmed, because the stored symbol may carry padding.
                            row.Currency = DB.SQLGetString(myReader, 6).Trim();

                            decimal amountIncl = DB.SQLGetDecimal(myReader, 7);
                            decimal amountTax = DB.SQLGetDecimal(myReader, 8);
                            // Example: an amount of 230 with tax of 30 gives AmountExcl 200, Tax
                            // 30 and Amount 230.
                            row.AmountExcl = amountIncl - amountTax;
                            row.Tax = amountTax;
                            row.Amount = amountIncl;

                            int paymentTypeId = DB.SQLGetId(myReader, 9);
                            row.PaymentType = getPaymentType(paymentTypeId);

                            // Labels are chosen in a fixed order: payment, expense, levy, product
                            // type, reversal. A row carrying several IDs gets the first label that
                            // applies.
                            if (paymentTypeId > 0)
                            {
                                row.TransactionType = "Payment";
                            }
                            else if (DB.SQLGetId(myReader, 10) > 0)
                            {
                                row.TransactionType = "Expense";
                            }
                            else if (DB.SQLGetId(myReader, 11) > 0)
                            {
                                row.TransactionType = "Levy";
                            }
                            else if (DB.SQLGetId(myReader, 12) > 0)
                            {
                                // GetByte assumes ProductTypeType is stored as a tinyint and not
                                // NULL. A product with no type throws here, and the error is only
                                // logged.
                                switch ((Enums.ProductTypeTypes)myReader.GetByte(15))
                                {
                                    case Enums.ProductTypeTypes.IsAccommodation:
                                        row.TransactionType = "Accommodation";
                                        break;
                                    case Enums.ProductTypeTypes.IsConference:
                                        row.TransactionType = "Conference";
                                        break;
                                    case Enums.ProductTypeTypes.NonAccommodation:
                                        row.TransactionType = "Charge";
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (DB.SQLGetId(myReader, 13) > 0)
                            {
                                // A row is labelled Reversal only when it has a
                                // Cancel_TransactionID and none of the type IDs above.
                                row.TransactionType = "Reversal";
                            }
                            else
                            {
                                row.TransactionType = "";
                            }

                            row.ProductName = DB.SQLGetString(myReader, 14);
                            retVal.Add(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            return retVal;
        }
        
        /// <summary>
        /// Maps a payment type ID to its display label. Unknown IDs, and 0 for rows that are not
        /// payments, give "".
        /// </summary>
        private static string getPaymentType(int paymentTypeID)
        {
            // Cheque and Cheque2 both map to "Cheque", so the two types look the same in lists.
            switch (paymentTypeID)
            {
                case (int)ePaymentType.Cash:
                    return "Cash";
                case (int)ePaymentType.CreditCard:
                    return "Credit Card";
                case (int)ePaymentType.Cheque:
                    return "Cheque";
                case (int)ePaymentType.BankTransfer:
                    return "Bank Transfer";
                case (int)ePaymentType.PostalOrder:
                    return "Postal Order";
                case (int)ePaymentType.DebitCard:
                    return "Debit Card";
                case (int)ePaymentType.InternetTransfer:
                    return "Internet Transfer";
                case (int)ePaymentType.Transfer:
                    return "Transfer";
                case (int)ePaymentType.InternetCC:
                    return "Internet CC";
                case (int)ePaymentType.ForexCash:
                    return "Forex Cash";
                case (int)ePaymentType.ForexTravellersCheque:
                    return "Forex Travellers Cheques";
                case (int)ePaymentType.Change:
                    return "Change";
                case (int)ePaymentType.mPay:
                    return "mPay";
                case (int)ePaymentType.Cheque2:
                    return "Cheque";
                default:
                    return "";
            }
        }
        #endregion

        #region updating date exported methods
        /// <summary>
        /// Stamps the export date only when this period is not yet exported and the nearest earlier
        /// period already has a date, or when there is no earlier period at all. Returns true only
        /// if a row was updated.
        /// </summary>
        public static bool UpdateDateExported(Enums.ReportAccountingType pAccountingType, int pReconID)
        {
            bool retVal = false;
            try
            {
                //Month-end posting allo done after day-end posting so must wait first until there is a date exported
                string reconTable = string.Empty;
                // The table and ID column are picked together, so the UPDATE always pairs a table
                // with its own key.
                string idColumnName = string.Empty;
                switch (pAccountingType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        reconTable = "SdlMonthEnds";
                        idColumnName = "MonthEndID";
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        reconTable = "SdSalesRecon";
                        idColumnName = "SalesReconID";
                        break;
                    case Enums.ReportAccountingType.CloseAndPost:
                        reconTable = "SdlAccountingExports";
                        idColumnName = "AccountingExportID";
                        break;
                    default:
                        return false;
                }

                // Stamps the date only if the row has no date yet and either no lower ID exists or
                // the nearest lower ID has a date. Example: exporting 6 while 5 has no date
                // updates nothing and returns false.
                string SQLCommand = "UPDATE " + reconTable + " SET " + reconTable + ".DateExported = @DateExported WHERE " + reconTable + "." + idColumnName + " =" + pReconID.ToString() +
                    " AND " + reconTable + ".DateExported IS NULL" +
                    " AND (((SELECT TOP 1 E3." + idColumnName + " FROM " + reconTable + " E3 WITH (NOLOCK) WHERE E3." + idColumnName + " <" + pReconID.ToString() + ") IS NULL) OR ((SELECT E1.DateExported FROM " + reconTable + " E1 WITH (NOLOCK) WHERE E1." + idColumnName + " = " +
                    "(SELECT TOP 1 E2." + idColumnName + " FROM " + reconTable + " E2 WITH (NOLOCK) WHERE E2." + idColumnName + " <" + pReconID.ToString() + " ORDER BY E2." + idColumnName + " DESC)) IS NOT NULL))";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQLCommand, null);
                    // Stores the local time of the export.
                    DB.AddParameter("@DateExported", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    // The count is 0 when the row is missing, already stamped or out of sequence.
                    // All three cases return false.
                    retVal = DB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged and return false, so callers cannot tell a failure from
                // an out-of-sequence export.
                Utils.WriteLog(ex, Utils.LogType.PlainText);
            }
            return retVal;
        }
        #endregion
        #region Classes

        /// <summary>
        /// Row shape returned by ListDayEnds: No is the SalesReconID, Date the day-end date and
        /// DayEndTotal the stored total.
        /// </summary>
        public class DayEndModel
        {
            public int No { get; set; }
            public DateTime Date { get; set; }
            public decimal DayEndTotal { get; set; }
        }

        /// <summary>
        /// Row shape returned by ListDayEndTransactions. GuestID holds the row's ContactID, and
        /// Code its Comments.
        /// </summary>
        public class DayEndTransactionModel
        {
            public int TransactionID { get; set; }
            public DateTime Created { get; set; }
            public string Code { get; set; }
            public DateTime Effective { get; set; }
            public int VenueID { get; set; }
            public int ReservationID { get; set; }
            public int GuestID { get; set; }
            public string Currency { get; set; }
            /// <summary>
            /// Amount includes tax and AmountExcl is Amount minus Tax.
            /// </summary>
            public decimal AmountExcl { get; set; }
            public decimal Tax { get; set; }
            public decimal Amount { get; set; }
            public string PaymentType { get; set; }
            /// <summary>
            /// Payment, Expense, Levy, Accommodation, Conference, Charge, Reversal, or empty when
            /// none applies.
            /// </summary>
            public string TransactionType { get; set; }
            public string ProductName { get; set; }
        }
        #endregion
    }
}
