/*
 * Closes accounting periods by stamping invoices, transactions, invoice–transaction links and
 * goods-received headers with an export ID, and records one SdlAccountingExports row per close. A
 * Pastel_ExportID of NULL marks a row not yet claimed, 0 marks it as excluded from export, and a
 * positive value names the close that claimed it. Almost every UPDATE selects only NULL rows, so
 * earlier statements win over later ones; the split-tender step is the exception and overwrites.
 * Create runs only on an empty export table, seeding export 1 and settling history up to a date,
 * and Close then claims each later period under the next ID. Both commit their UPDATE and INSERT
 * statements in one transaction and only afterwards call UpdateBalances, which RecalcBalances
 * replays over every export ID.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json.Linq;
using SBase;
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        private static bool mIsPost { get; set; } = false;

        private static bool mRePost { get; set; } = false;

        private static int mOldAccTaxTypeID { get; set; } = 0;

        private static int mOldTaxTypeID { get; set; } = 0;
        private static int mOldLongTaxTypeID { get; set; } = 0;

        /// <summary>
        /// Caps a name at 100 characters by keeping its first 100, and shorter names come back
        /// unchanged. pName must not be null because its Length is read first. Example: a
        /// 130-character name returns characters 0 to 99.
        /// </summary>
        private static string trimName(string pName)
        {
            //truncating
            if (pName.Length > 100)
            {
                pName = pName.Substring(0, 100);
            }

            return pName;
        }

        public static bool Create(DateTime pDateCreated, int pUserID)
        {
            // CountRows with an empty filter counts the whole table, so once any export exists
            // Create returns true without touching anything. Create can therefore only ever seed
            // the first export.
            if (SBase.Utils.CountRows("SdlAccountingExports", "") > 0)
            {
                return true;
            }

            string lSQL;
            bool lReturn = false;
            // Stays null until BeginTransaction succeeds, which is what the null checks in the
            // commit and catch paths rely on.
            DbTransaction lRadTran = null;
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                try
                {
                    lRadTran = lDB.BeginTransaction();
                    // The seed export is always number 1; Close numbers later exports as MAX plus
                    // one.
                    int lExportID = 1;
                    //exclude stuff...
                    lSQL = "UPDATE SdInvoices SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND IssueDate<= @Date AND ReservationID IS NULL AND AccountID IS NULL AND IsCancelled=" + DatabaseHandler.SQLBoolean(false);
                    // Invoices issued by the date that have neither a reservation nor an account,
                    // and are not cancelled, are excluded first, so the open-balance test below
                    // never claims them.
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();


                    // Claims for export 1 the open invoices issued by the date. The invoice's live
                    // links (unallocated, or allocated by the date to an expense effective or a
                    // payment banked by then) must sum to non-zero. The ledger for the same
                    // account, or else the same reservation and contact with ISNULL(-1) matching
                    // NULL to NULL, must also be non-zero. A SUM over no rows is NULL and NULL <>
                    // 0 is not true, so such an invoice stays NULL here and is excluded by the
                    // later catch-all invoice update.
                    lSQL = "UPDATE SdInvoices SET SdInvoices.Pastel_ExportID=" + lExportID.ToString() + " WHERE SdInvoices.Pastel_ExportID IS NULL AND SdInvoices.IssueDate<=@Date AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                            " AND ((SELECT CAST(SUM(SxInvoiceTransaction.Amount) as decimal(12,2)) FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                            " OR (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date AND SxInvoiceTransaction.TransactionID in (select TransactionID from SdTransactions where ((ExpenseTypeID is not null and DateEffective<=@Date) or (PaymentTypeID is not null and BankDate<=@Date)))))) <> 0) AND ((SELECT CAST(SUM(SdTransactions.Amount) as decimal(12,2)) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND " +
                            " ((SdTransactions.PaymentTypeID is null and SdTransactions.DateEffective<=@Date) or (SdTransactions.PaymentTypeID is not null and SdTransactions.BankDate<=@Date)) " +
                            " AND ((SdInvoices.AccountID is not null and SdTransactions.AccountID = SdInvoices.AccountID) or (SdTransactions.AccountID is null and ISNULL(SdTransactions.ReservationID, -1) = ISNULL(SdInvoices.ReservationID, -1) AND ISNULL(SdTransactions.ContactID, -1) = ISNULL(SdInvoices.ContactID, -1))))<>0)";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();


                    // Transactions tied through a live link to an export-1 invoice (unallocated,
                    // or allocated by the date) are set to 0. This keeps the export-1 payment
                    // steps below from claiming them, because those steps require Pastel_ExportID
                    // IS NULL.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND " +
                            " SdTransactions.TransactionID IN " +
                            "(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND " +
                            "SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID=" + lExportID.ToString() + ") AND " +
                            "(SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + " OR (" +
                            "SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();
                    // Every remaining live invoice issued by the date, meaning those that failed
                    // the balance tests above, is excluded.
                    lSQL = "UPDATE SdInvoices SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND IssueDate<=@Date AND IsCancelled=" + DatabaseHandler.SQLBoolean(false);
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();
                    // Cancelled invoices are excluded whatever their issue date, which is why this
                    // command takes no @Date parameter.
                    lSQL = "UPDATE SdInvoices SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND IsCancelled=" + DatabaseHandler.SQLBoolean(true);
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    // This step and the next two spread the exclusion outward: links of excluded
                    // invoices, then transactions on those invoices' live links, then live links
                    // of excluded transactions. Each step selects on the 0 marks the previous one
                    // wrote, so their order matters.
                    lSQL = "UPDATE SxInvoiceTransaction SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND SxInvoiceTransaction.InvoiceID IN (" +
                        "SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID=0)";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND " +
                            " SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND " +
                            "SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID=0))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    lSQL = "UPDATE SxInvoiceTransaction SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND " +
                            "SxInvoiceTransaction.TransactionID IN (SELECT SdTransactions.TransactionID FROM SdTransactions WHERE SdTransactions.Pastel_ExportID=0)";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    // Payments banked by the date but effective after it still go to export 1,
                    // because BankDate is the cutoff these payment steps use.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND PaymentTypeID IS NOT NULL AND DateEffective>@Date AND BankDate<=@Date";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();
                    // Payments banked by the date whose live link points to an invoice issued
                    // after the date, or to one already in export 1, are claimed for export 1. The
                    // literal 1 here equals lExportID.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND PaymentTypeID IS NOT NULL AND BankDate<=@Date AND " +
                            " SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction" +
                            " WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.InvoiceID " +
                            " IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND (SdInvoices.IssueDate > @Date OR SdInvoices.Pastel_ExportID = 1)))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Unlinked payments banked by the date that belong to an account or
                    // reservation are claimed if the reservation is not an inactive one and the
                    // ledger for that account, or reservation and contact pair, sums to non-zero
                    // at the date. The alias T lets the inner SUM correlate with the outer row.
                    // Example: two transactions of 500 and -500 sum to 0, so the payment is not
                    // claimed and falls through to the exclusion steps.
                    lSQL = "UPDATE SdTransactions SET SdTransactions.Pastel_ExportID=" + lExportID.ToString() + " WHERE SdTransactions.Pastel_ExportID IS NULL AND SdTransactions.Cancel_transactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.BankDate<=@Date and (SdTransactions.AccountID IS NOT NULL OR SdTransactions.ReservationID IS NOT NULL) " +
                            " AND SdTransactions.Transactionid not in (select sxinvoicetransaction.transactionid from sxinvoicetransaction where sxinvoicetransaction.iscancelled=" + DatabaseHandler.SQLBoolean(false) + ") " +
                            " AND ((SdTransactions.ReservationID IS NULL) OR (SdTransactions.ReservationID NOT IN (SELECT ReservationID FROM SdReservations WHERE IsActive = " + DatabaseHandler.SQLBoolean(false) + "))) " +
                            " AND ((SELECT CAST(SUM(T.Amount) as decimal(12,2)) FROM SdTransactions T WHERE T.Cancel_TransactionID IS NULL AND " +
                            " ((T.PaymentTypeID is null and DateEffective<=@Date) or (T.PaymentTypeID is not null and T.BankDate<=@Date)) AND " +
                            " ((SdTransactions.AccountID is not null and T.AccountID = SdTransactions.AccountID) or (T.AccountID is null and ISNULL(T.ReservationID, -1) = ISNULL(SdTransactions.ReservationID, -1) AND ISNULL(T.ContactID, -1) = ISNULL(SdTransactions.ContactID, -1))))<>0)";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // All goods received up to the date are excluded; Close later claims only rows
                    // that are still NULL.
                    lSQL = "UPDATE SdlGoodsReceivedHeader SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND DateTimeReceived<=@Date";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Catch-all for remaining standalone transactions effective by the date:
                    // non-payments always, and payments only if they were also banked by then.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND DateEffective<=@Date " +
                            " AND TransactionID NOT IN (" +
                            "SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") " +
                            " AND ((PaymentTypeID IS NULL) OR (PaymentTypeID IS NOT NULL AND BankDate<=@Date))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Petty cash, petty cash variance and float movements effective by the date
                    // are excluded.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND DateEffective<=@Date " +
                            " AND (SdTransactions.ExpenseTypeID=" + iExpenseType.PettyCash.ToString() + " OR SdTransactions.ExpenseTypeID=" + iExpenseType.PettyCashVariance.ToString() +
                            " OR SdTransactions.ExpenseTypeID=" + iExpenseType.FloatIN.ToString() + " OR SdTransactions.ExpenseTypeID=" + iExpenseType.FloatOut.ToString() + ")";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Cancellation-fee transactions are excluded when their credit-note invoice
                    // has an export ID from 1 to lExportID, which here means export 1. This runs
                    // after the invoice steps, so those IDs are already set.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND DateEffective<=@Date" +
                            " AND SdTransactions.ExpenseTypeID=" + iExpenseType.CancellationFee.ToString() +
                            " AND SdTransactions.CreditNote_InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices I WHERE I.Pastel_ExportID > 0 AND I.Pastel_ExportID <= " + lExportID + ")";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Sets to 0 every live link of a live payment whose invoice has exactly one
                    // live link. There is no IS NULL filter, so this overwrites any value already
                    // set.
                    lSQL = @"update X set Pastel_ExportID=0 from SxInvoiceTransaction X inner join SdTransactions T on X.TransactionID=T.TransactionID where X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" and T.PaymentTypeID is not null and T.Cancel_TransactionID is null and X.InvoiceID in 
												(select SxInvoiceTransaction.InvoiceID from SxInvoiceTransaction where SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" group by SxInvoiceTransaction.InvoiceID having COUNT(*) = 1)"; // Update Split Tenders
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    // Seeds export 1 with zero balances. INSERT ... SELECT of literals inserts a
                    // single row, and lReturn is true only when exactly one row was affected.
                    lSQL = "INSERT INTO SdlAccountingExports (AccountingExportID,DateClosed,UserID,OpenBalance,Sales,Payments,Expenses,CloseBalance) " +
                            "SELECT " + lExportID.ToString() + ",@Date," + pUserID.ToString() + ",0,0,0,0,0";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lReturn = lDB.ExecuteNonQuery() == 1;

                    //Commit or Return
                    if (lRadTran != null)
                    {
                        if (lReturn)
                        {
                            // Commit happens before UpdateBalances, which is not given this
                            // transaction. A false result from it is returned, but the export row
                            // and all marks stay committed.
                            lRadTran.Commit();
                            //Update Balances
                            lReturn = UpdateBalances(lExportID);
                            SBase.Utils.WriteLog("CLOSE AND POST SAVED AND COMMIT", SBase.Utils.LogType.Debug);
                        }
                        else
                        {
                            lRadTran.Rollback();
                            SBase.Utils.WriteLog("CLOSE AND POST NOT SAVED AND ROLLBACK", SBase.Utils.LogType.Debug);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // lRadTran is null only when the failure came before or inside
                    // BeginTransaction, so there is then nothing to roll back.
                    if (lRadTran != null)
                    {
                        lRadTran.Rollback();
                        SBase.Utils.WriteLog("CLOSE AND POST NOT SAVED AND ROLLBACK --- " + ex, SBase.Utils.LogType.Debug);
                    }
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                    return false;
                }
            }
            return lReturn;
        }


        /// <summary>
        /// NoInlining keeps Close in its own stack frame, so StackFrame(1) in the body names the
        /// real caller rather than a frame further up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Close(DateTime pDateCreated, int pUserID)
        {
            // Refuses a second close with exactly the same DateClosed value. This is an equality
            // test, so a different time on the same day does not match.
            if (SBase.Utils.CountRows("SdlAccountingExports", pDateCreated, "WHERE DateClosed=@Date", "@Date") > 0)
            {
                SBase.Utils.WriteLog("Attempted to save duplicate close - " + pDateCreated.ToString(), SBase.Utils.LogType.Error);
                return false;
            }

            string lSQL;
            int lExportID = 0;
            bool lReturn = false;
            DbTransaction lRadTran = null;
            string lReturnJSON = string.Empty;
            // Logs the name of the method that called Close.
            SBase.Utils.WriteLog(new System.Diagnostics.StackFrame(1, true).GetMethod().Name, SBase.Utils.LogType.Debug);

            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                try
                {
                    // POS history from the last closed date up to this cutoff is invoiced first,
                    // without this connection or transaction, so those invoices already exist when
                    // the invoice claims below run.
                    if (!SdhReservation.InvoiceAllPOSHistory(GetLastClosedAccountingDate(), pDateCreated, pUserID))
                    {
                        SBase.Utils.WriteLog("Could not invoice POS history", SBase.Utils.LogType.Error);
                        return false;
                    }
                    //Taxes
                    JArray rJSON = new JArray();
                    // lReturnJSON is passed by ref here and later to setTaxTypeID inside the
                    // transaction. A false result ends the close before any row is updated.
                    if (!Taxes(ref rJSON, ref lReturnJSON, false))
                        return false;

                    SBase.Utils.WriteLog("BackEnd BEGIN TRANSACTION Close - (" + lExportID.ToString() + ") " + pDateCreated.ToString(), SBase.Utils.LogType.Error);

                    lRadTran = lDB.BeginTransaction();
                    // The new ID is the highest existing export ID plus one. Example: if exports 1
                    // to 7 exist, this close becomes 8.
                    lSQL = "SELECT MAX(AccountingExportID) FROM SdlAccountingExports";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lExportID = lDB.SQLGetId(lReader, 0);
                        }
                    }
                    lExportID++;


                    //Close Everything

                    //Create Credit Notes for all cancelled invoices
                    if (!invoiceAllCancellationFees(pUserID))
                    {
                        return false;
                    }

                    // Cancelled invoices, and then their links, are excluded first, so the claim
                    // below, which takes only NULL rows, never picks them up.
                    lSQL = "UPDATE SdInvoices SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND IsCancelled=" + DatabaseHandler.SQLBoolean(true);
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    lSQL = "UPDATE SxInvoiceTransaction SET Pastel_ExportID=0 WHERE Pastel_ExportID IS NULL AND SxInvoiceTransaction.InvoiceID IN (" +
                        "SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID=0)";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    // Claims every still-unclaimed live invoice issued by the cutoff.
                    lSQL = "UPDATE SdInvoices SET SdInvoices.Pastel_ExportID=" + lExportID.ToString() + " WHERE SdInvoices.Pastel_ExportID IS NULL AND SdInvoices.IssueDate<=@Date AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false);
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Unallocated transactions on live links to this close's invoices join the
                    // same export.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND " +
                            " SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                            " AND SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID=" + lExportID.ToString() + "))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    // Allocated expense transactions effective by the cutoff, on links created by
                    // then, join this export when their invoice has any positive export ID,
                    // whether from this close or an earlier one.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND " +
                            " SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.DateCreated<=@Date" +
                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND ExpenseTypeID IS NOT NULL AND DateEffective<=@Date" +
                            " AND SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID > 0))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();


                    // Every unclaimed live payment created by the cutoff is claimed. Unlike
                    // Create, this test uses DateCreated rather than BankDate.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND PaymentTypeID IS NOT NULL AND DateCreated<=@Date";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Payment links created by the cutoff are claimed once both their transaction
                    // and their invoice carry a positive export ID, so this depends on the invoice
                    // and payment steps above having run.
                    lSQL = "UPDATE SxInvoiceTransaction SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND DateCreated<=@Date" +
                            " AND IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SxInvoiceTransaction.TransactionID IN" +
                            " (SELECT SdTransactions.TransactionID FROM SdTransactions WHERE (SdTransactions.Pastel_ExportID > 0) AND SdTransactions.Cancel_transactionID IS NULL AND SxInvoiceTransaction.InvoiceID IN" +
                            " (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID > 0))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();


                    // Unlinked expense transactions of refund-showing types created by the cutoff
                    // are claimed. Cancellation fee, payment refund, petty cash, petty cash
                    // variance and both float types are left out.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND ExpenseTypeID IS NOT NULL AND DateCreated<=@Date" +
                            " AND SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ")" +
                            " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")" +
                            " AND SdTransactions.ExpenseTypeID<>" + iExpenseType.CancellationFee.ToString() +
                            " AND SdTransactions.ExpenseTypeID<>" + iExpenseType.PaymentRefund.ToString() +
                            " AND SdTransactions.ExpenseTypeID<>" + iExpenseType.PettyCash.ToString() +
                            " AND SdTransactions.ExpenseTypeID<>" + iExpenseType.PettyCashVariance.ToString() +
                            " AND SdTransactions.ExpenseTypeID<>" + iExpenseType.FloatIN.ToString() +
                            " AND SdTransactions.ExpenseTypeID<>" + iExpenseType.FloatOut.ToString();
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Petty cash, petty cash variance and float movements created by the cutoff
                    // are claimed whether or not they are linked.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND DateCreated<=@Date" +
                            " AND (SdTransactions.ExpenseTypeID=" + iExpenseType.PettyCash.ToString() + " OR SdTransactions.ExpenseTypeID=" + iExpenseType.PettyCashVariance.ToString() +
                            " OR SdTransactions.ExpenseTypeID=" + iExpenseType.FloatIN.ToString() + " OR SdTransactions.ExpenseTypeID=" + iExpenseType.FloatOut.ToString() + ")";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Cancellation fees follow their credit-note invoice and are claimed when that
                    // invoice is in this export or an earlier one. This must run after this
                    // close's invoices have received lExportID.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND DateCreated<=@Date" +
                            " AND SdTransactions.ExpenseTypeID=" + iExpenseType.CancellationFee.ToString() +
                            " AND SdTransactions.CreditNote_InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices I WHERE I.Pastel_ExportID > 0 AND I.Pastel_ExportID <= " + lExportID + ")";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Expense transactions allocated against invoices from earlier closes (export
                    // ID below lExportID), on links that are still unclaimed, join this export.
                    // This must come before the next step, which needs the transaction's positive
                    // export ID and, once run, would defeat this step's IS NULL test on the link.
                    lSQL = "UPDATE SdTransactions SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND Cancel_transactionID IS NULL AND ExpenseTypeID IS NOT NULL AND DateEffective<=@Date" +
                            " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.Pastel_ExportID IS NULL AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.DateCreated<=@Date" +
                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND SxInvoiceTransaction.InvoiceID IN" +
                            " (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID > 0 AND SdInvoices.Pastel_ExportID < " + lExportID.ToString() + "))";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Claims those same allocated links now that their expense transaction carries
                    // a positive export ID.
                    lSQL = "UPDATE SxInvoiceTransaction SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND DateCreated<=@Date" +
                            " AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND SxInvoiceTransaction.TransactionID IN" +
                            " (SELECT SdTransactions.TransactionID FROM SdTransactions WHERE (SdTransactions.Pastel_ExportID > 0) AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.Cancel_transactionID IS NULL) AND SxInvoiceTransaction.InvoiceID IN" +
                            " (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID > 0 AND SdInvoices.Pastel_ExportID < " + lExportID.ToString() + ")";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    // Goods received by the cutoff are claimed only when they have a supplier and
                    // it is not the active venue's own account; the rest stay NULL.
                    lSQL = "UPDATE SdlGoodsReceivedHeader SET Pastel_ExportID=" + lExportID.ToString() + " WHERE Pastel_ExportID IS NULL AND DateTimeReceived<=@Date AND SupplierID IS NOT NULL AND SupplierID <> " + SdlCache.ActiveVenue.AccountID.ToString();
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();

                    //Taxes - Save Tax Types in database for compliance
                    if (!setTaxTypeID(lExportID, lDB, lRadTran, false, ref lReturnJSON))
                        throw new Exception("Could not save taxes");

                    // Runs after all claims, so it overrides any export ID set above on such
                    // links, including this close's ID, and resets it to 0.
                    lSQL = @"update X set Pastel_ExportID=0 from SxInvoiceTransaction X inner join SdTransactions T on X.TransactionID=T.TransactionID where X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" and T.PaymentTypeID is not null and T.Cancel_TransactionID is null and X.InvoiceID in 
												(select SxInvoiceTransaction.InvoiceID from SxInvoiceTransaction where SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" group by SxInvoiceTransaction.InvoiceID having COUNT(*) = 1)"; // Update Split Tenders
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.ExecuteNonQuery();

                    // OpenBalance copies the previous export's CloseBalance. Example: with
                    // lExportID 8 it reads export 7, and ISNULL turns a NULL CloseBalance into 0.
                    // If export 7 has no row, the scalar subquery itself yields NULL.
                    lSQL = "INSERT INTO SdlAccountingExports (AccountingExportID,DateClosed,UserID,OpenBalance,Sales,Payments,Expenses,CloseBalance) " +
                            "SELECT " + lExportID.ToString() + ",@Date," + pUserID.ToString() + ",(SELECT ISNULL(CloseBalance,0) FROM SdlAccountingExports WHERE AccountingExportID=" +
                            (lExportID - 1).ToString() + "),0,0,0,0";
                    lDB.CreateCommand(lSQL, lRadTran);
                    lDB.SetCommandTimeout(0);
                    lDB.AddParameter("@Date", DbType.DateTime, pDateCreated, ParameterDirection.Input);
                    lReturn = lDB.ExecuteNonQuery() == 1;

                    //Commit or Return
                    if (lRadTran != null)
                    {
                        if (lReturn)
                        {
                            // Commits before UpdateBalances runs, so a false result from
                            // UpdateBalances is returned while the close stays saved.
                            lRadTran.Commit();
                            SBase.Utils.WriteLog("BackEnd COMMIT Close - (" + lExportID.ToString() + ") " + pDateCreated.ToString(), SBase.Utils.LogType.Error);
                            //Update Balances
                            lReturn = UpdateBalances(lExportID);
                        }
                        else
                        {
                            lRadTran.Rollback();
                            SBase.Utils.WriteLog("BackEnd ROLLBACK Close - (" + lExportID.ToString() + ") " + pDateCreated.ToString(), SBase.Utils.LogType.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including the one thrown when setTaxTypeID fails, rolls back
                    // every update made under this transaction.
                    if (lRadTran != null)
                    {
                        lRadTran.Rollback();
                        SBase.Utils.WriteLog("BackEnd CATCH ROLLBACK Close - (" + lExportID.ToString() + ") " + pDateCreated.ToString(), SBase.Utils.LogType.Error);
                    }

                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                    return false;
                }
            }

            return lReturn;
        }


        /// <summary>
        /// Replays UpdateBalances for export IDs 1 through the last one in ascending order. It
        /// stops at the first failure, leaving later exports as they were. When the last ID is
        /// below 1 the loop does not run and the result is true.
        /// </summary>
        public static bool RecalcBalances()
        {
            int lLastAccountingID = GetLastAccountingID();
            for (int lLoop = 1; lLoop <= lLastAccountingID; lLoop++)
            {
                if (!UpdateBalances(lLoop))
                {
                    return false;
                }
            }
            return true;
        }
    }

}
