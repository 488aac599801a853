/*
 * Loads debtor figures from the database for reservations, guests and accounts: per-invoice sums,
 * transactions not yet linked to invoices, allocations, commissions, and lists of uninvoiced
 * transactions on reservations that have already departed. Each method opens its own database
 * handle and runs its queries one after another, reading each result set fully before the next
 * command is built. Results go into the caller's structures or lists, or are returned as a
 * DataTable or list. Any failure is rethrown as a new Exception that carries the original as its
 * inner exception. The methods share no state.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Data.SqlTypes;

namespace BelraBex
{
    public partial class SdhDebtor
    {
        /// <summary>
        /// Fills the invoice, payment, expense and allocation lists of pResAllocDetails for one
        /// reservation, and also the commission list when IsStatement is set. When pAccountID is
        /// positive, every query filters by account and pContactID is ignored; otherwise they
        /// filter by contact. Each list is replaced with a new one rather than appended to, so
        /// calling twice does not duplicate rows.
        /// </summary>
        public static void LoadGuestDebtorDetailsForReservation(
            int pResID,
            int pContactID,
            int pAccountID,
            ref ReservationAllocateDetails pResAllocDetails)
        {
            // A positive reservation and at least one positive debtor ID are required; for example
            // pResID 5 with both IDs 0 returns at once and leaves every list in pResAllocDetails
            // as it was.
            if (pResID <= 0 || (pContactID <= 0 && pAccountID <= 0))
            {
                return;
            }
            try
            {
                // One handle serves all the queries below, which run in sequence; each reader is
                // disposed by its using block before the next CreateCommand.
                using (IDatabase aDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    #region Load invoices
                    pResAllocDetails.DebtorInvoices = new List<DebtorInvoice>();
                    // Per invoice, four correlated sums run over uncancelled invoice links whose
                    // transaction is not cancelled. Charges covers transactions with neither a
                    // payment type nor an expense type, Payments those with a payment type,
                    // Expenses those with an expense type, and Total every unallocated link. For
                    // example, unallocated links of 100 (charge) and 40 (payment) give Charges
                    // 100, Payments 40, Expenses 0 and Total 140 as stored amounts. Charges has no
                    // IsNULL, so it can come back NULL when no charge links exist.
                    String aInvSql = "SELECT SdInvoices.InvoiceID,SdInvoices.IssueDate,SdInvoices.Comments,(SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                        " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NULL AND t.ExpenseTypeID IS NULL) AS Charges" +
                            ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NOT NULL), 0) AS Payments" +
                            ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.ExpenseTypeID IS NOT NULL), 0) AS Expenses" +
                            ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND i.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID), 0) AS Total" +
                            ",SdReservations.DateArrival,SdReservations.DateDepart" +
                            ",(SELECT ISNULL(C.FirstName,'') + ' ' + C.LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE ContactID=SdReservations.ContactID),SdInvoices.ReservationID" +
                            ",(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID=SdReservations.Agent_AccountID),(SELECT Voucher FROM SdReservations WHERE SdReservations.ReservationID = SdInvoices.ReservationID),(SELECT TransactionID FROM SdTransactions with (nolock) WHERE SdTransactions.CreditNote_InvoiceID = SdInvoices.InvoiceID AND SdTransactions.Cancel_TransactionID IS NULL) FROM SdInvoices  FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID" +
                            " WHERE SdInvoices.ReservationID = " + pResID.ToString() +
                            " AND " + (pAccountID > 0 ? "SdInvoices.AccountID = " + pAccountID.ToString() : "SdInvoices.ContactID = " + pContactID.ToString()) +
                            " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                            " ORDER BY SdInvoices.IssueDate";
                    // Because the WHERE clause tests SdInvoices.ReservationID, the FULL OUTER JOIN
                    // only returns rows that have an invoice. The extra columns are guest name (a
                    // NULL first name becomes an empty string before the space), agent account
                    // name, voucher, and the live credit-note transaction. The credit-note value
                    // is a scalar subquery, so more than one matching transaction makes the query
                    // fail.
                    aDataBase.CreateCommand(aInvSql, null);
                    using (DbDataReader aReader = aDataBase.ExecuteReader())
                    {
                        while (aReader.Read())
                        {
                            // Columns are read by ordinal and must match the SELECT order.
                            // IssueDate is read without a null check. A NULL arrival or departure
                            // date becomes SqlDateTime.MinValue.Value, and the agent account name
                            // lands in mPayResp.
                            DebtorInvoice anInvoice = new DebtorInvoice
                            {
                                mInvoiceID = aDataBase.SQLGetId(aReader, 0),
                                mDate = aReader.GetDateTime(1),
                                mDescription = aDataBase.SQLGetString(aReader, 2),
                                mCharges = aDataBase.SQLGetDecimal(aReader, 3),
                                mPayments = aDataBase.SQLGetDecimal(aReader, 4),
                                mExpenses = aDataBase.SQLGetDecimal(aReader, 5),
                                mTotal = aDataBase.SQLGetDecimal(aReader, 6),
                                mArrivalDate = aReader.IsDBNull(7) ? SqlDateTime.MinValue.Value : aReader.GetDateTime(7),
                                mDateDeparture = aReader.IsDBNull(8) ? SqlDateTime.MinValue.Value : aReader.GetDateTime(8),
                                mGuestName = aDataBase.SQLGetString(aReader, 9),
                                mReservationID = aDataBase.SQLGetId(aReader, 10),
                                mPayResp = aDataBase.SQLGetString(aReader, 11),
                                mVoucher = aDataBase.SQLGetString(aReader, 12),
                                mCreditNoteTransID = aDataBase.SQLGetId(aReader, 13)
                            };
                            pResAllocDetails.DebtorInvoices.Add(anInvoice);
                        }
                    }
                    #endregion Load invoices

                    #region Load payments
                    pResAllocDetails.DebtorPayments = new List<DebtorTrans>();
                    // Payments are uncancelled payment-type transactions on the reservation that
                    // have no uncancelled, unallocated invoice link; a payment linked only through
                    // allocated links still appears here. In contact mode, rows carrying any
                    // AccountID are excluded, a condition the invoice query does not apply.
                    String aPaySql = "SELECT SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID" +
                                        " FROM SdTransactions" +
                                        " WHERE SdTransactions.ReservationID = " + pResID.ToString() +
                                        " AND " + (pAccountID > 0 ? "SdTransactions.AccountID = " + pAccountID.ToString() : "SdTransactions.ContactID = " + pContactID.ToString() + " AND SdTransactions.AccountID IS NULL") +
                                        " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL" +
                                        " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID" +
                                                                                    " FROM SxInvoiceTransaction" +
                                                                                    " WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                                                    " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                                        ") ORDER BY BankDate";
                    aDataBase.CreateCommand(aPaySql, null);
                    using (DbDataReader aReader = aDataBase.ExecuteReader())
                    {
                        while (aReader.Read())
                        {
                            // BankDate is read without a null check, so each matching transaction
                            // needs one; every row is tagged as a payment.
                            DebtorTrans aTransact = new DebtorTrans
                            {
                                mTransactionID = aDataBase.SQLGetId(aReader, 0),
                                mDate = aReader.GetDateTime(1),
                                mDescription = aDataBase.SQLGetString(aReader, 2),
                                mAmount = aDataBase.SQLGetDecimal(aReader, 3),
                                mReservationID = aDataBase.SQLGetId(aReader, 4),
                                mType = Enums.TransType.Pay
                            };
                            pResAllocDetails.DebtorPayments.Add(aTransact);
                        }
                    }
                    #endregion Load payments

                    #region Load Expense
                    pResAllocDetails.DebtorExpenses = new List<DebtorTrans>();
                    // Expenses use the same debtor and invoice-link filter as payments, but select
                    // expense-type transactions ordered by DateEffective, and also read
                    // CreditNotePaid and ExpenseTypeID.
                    String aChargeSql = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID,SdTransactions.CreditNotePaid,SdTransactions.ExpenseTypeID" +
                                            " FROM SdTransactions" +
                                            " WHERE SdTransactions.ReservationID = " + pResID.ToString() +
                                            " AND " + (pAccountID > 0 ? "SdTransactions.AccountID = " + pAccountID.ToString() : "SdTransactions.ContactID = " + pContactID.ToString() + " AND SdTransactions.AccountID IS NULL") +
                                            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL" +
                                            " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID" +
                                                                                        " FROM SxInvoiceTransaction" +
                                                                                        " WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                                                        " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                                            ") ORDER BY DateEffective";
                    aDataBase.CreateCommand(aChargeSql, null);
                    using (DbDataReader aReader = aDataBase.ExecuteReader())
                    {
                        while (aReader.Read())
                        {
                            // CreditNotePaid is read with GetBoolean and no null check, so a NULL
                            // value in that column would throw.
                            DebtorTrans aChargeTrans = new DebtorTrans
                            {
                                mTransactionID = aDataBase.SQLGetId(aReader, 0),
                                mDate = aReader.GetDateTime(1),
                                mDescription = aDataBase.SQLGetString(aReader, 2),
                                mAmount = aDataBase.SQLGetDecimal(aReader, 3),
                                mReservationID = aDataBase.SQLGetId(aReader, 4),
                                mCreditNotePaid = aReader.GetBoolean(5),
                                mExpenseTypeID = aDataBase.SQLGetId(aReader, 6),
                                mType = Enums.TransType.Expense
                            };
                            pResAllocDetails.DebtorExpenses.Add(aChargeTrans);
                        }
                    }
                    #endregion Load Expense

                    #region Load allocations
                    pResAllocDetails.PaymentAllocations = new List<DebtorTrans>();
                    // Allocations are invoice links on this reservation's uncancelled invoices
                    // that are uncancelled, marked as payment and marked as allocated, and whose
                    // transaction is uncancelled with either a payment or an expense type. There
                    // is no ORDER BY, so the row order is left to the database.
                    String aPaymentAllocsSql = "SELECT SxInvoiceTransaction.TransactionID,SxInvoiceTransaction.InvoiceID,SxInvoiceTransaction.Amount,SdTransactions.Comments,SdTransactions.ExpenseTypeID" +
                                                " FROM SxInvoiceTransaction" +
                                                " INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID" +
                                                " INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID" +
                                                " WHERE SdInvoices.ReservationID=" + pResID.ToString() +
                                                " AND " + (pAccountID > 0 ? "SdInvoices.AccountID=" + pAccountID.ToString() : "SdInvoices.ContactID=" + pContactID.ToString()) +
                                                " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) +
                                                " AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.PaymentTypeID IS NOT NULL OR " +
                                                " (SdTransactions.ExpenseTypeID IS NOT NULL))" +
                                                " AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) +
                                                " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + 
                                                " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                          " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true);
                    aDataBase.CreateCommand(aPaymentAllocsSql, null);
                    using (DbDataReader aReader = aDataBase.ExecuteReader())
                    {
                        while (aReader.Read())
                        {
                            // The query has no date column, so mDate is fixed at
                            // SqlDateTime.MinValue.Value. The ordinals are not in field order
                            // (amount 2, invoice 1, description 3), and a positive ExpenseTypeID
                            // marks the row as an expense; otherwise it is marked as a payment.
                            DebtorTrans aTransact = new DebtorTrans
                            {
                                mTransactionID = aDataBase.SQLGetId(aReader, 0),
                                mDate = SqlDateTime.MinValue.Value,
                                mDescription = aDataBase.SQLGetString(aReader, 3),
                                mAmount = aDataBase.SQLGetDecimal(aReader, 2),
                                mInvoiceID = aDataBase.SQLGetId(aReader, 1),
                                mType = (aDataBase.SQLGetId(aReader, 4) > 0 ? Enums.TransType.Expense : Enums.TransType.Pay)
                            };
                            pResAllocDetails.PaymentAllocations.Add(aTransact);
                        }
                    }
                    #endregion Load allocations

                    // IsStatement is read from the details passed in, so the caller must set it
                    // before the call to get the statement lists.
                    if (pResAllocDetails.IsStatement)
                    {
                        #region Load Expense
                        // This replaces the expense list built above, using the same filter and
                        // order. Its query has no ExpenseTypeID column, so mExpenseTypeID is not
                        // assigned on these rows.
                        pResAllocDetails.DebtorExpenses = new List<DebtorTrans>();
                        aChargeSql = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID,SdTransactions.CreditNotePaid" +
                                                " FROM SdTransactions" +
                                                " WHERE SdTransactions.ReservationID=" + pResID.ToString() +
                                                " AND " + (pAccountID > 0 ? "SdTransactions.AccountID = " + pAccountID.ToString() : "SdTransactions.ContactID = " + pContactID.ToString() + " AND SdTransactions.AccountID IS NULL") +
                                                " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL" +
                                                " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID" +
                                                                                            " FROM SxInvoiceTransaction" +
                                                                                            " WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                                                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                                                ") ORDER BY DateEffective";
                        aDataBase.CreateCommand(aChargeSql, null);
                        using (DbDataReader aReader = aDataBase.ExecuteReader())
                        {
                            while (aReader.Read())
                            {
                                DebtorTrans aChargeTrans = new DebtorTrans
                                {
                                    mTransactionID = aDataBase.SQLGetId(aReader, 0),
                                    mDate = aReader.GetDateTime(1),
                                    mDescription = aDataBase.SQLGetString(aReader, 2),
                                    mAmount = aDataBase.SQLGetDecimal(aReader, 3),
                                    mReservationID = aDataBase.SQLGetId(aReader, 4),
                                    mCreditNotePaid = aReader.GetBoolean(5),
                                    mType = Enums.TransType.Expense
                                };
                                pResAllocDetails.DebtorExpenses.Add(aChargeTrans);
                            }
                        }
                        #endregion Load Expense

                        #region Commissions Paid
                        // The commission list is created only in statement mode; otherwise it
                        // keeps whatever the caller's details held.
                        pResAllocDetails.DebtorCommisionsPaid = new List<DebtorCommTrans>();
                        // Commission and CommissionGroup expenses are always included, but
                        // ManualCommission only when CommissionPaid is set. The paid date is the
                        // creation date of the uncancelled transaction whose Comm_TransactionID
                        // points back to this one (its live payment). If more than one such row
                        // points back, SQL Server rejects the scalar subquery and the load fails.
                        aChargeSql = "SELECT SdTransactions.DateEffective,(SELECT CT.DateCreated FROM SdTransactions CT WHERE CT.Comm_TransactionID=SdTransactions.TransactionID AND CT.Cancel_TransactionID IS NULL),SdTransactions.Comments,SdTransactions.Amount,SdTransactions.CommissionPaid" +
                                                " FROM SdTransactions" +
                                                " WHERE SdTransactions.ReservationID = " + pResID.ToString() +
                                                " AND " + (pAccountID > 0 ? "SdTransactions.AccountID = " + pAccountID.ToString() : "SdTransactions.ContactID = " + pContactID.ToString() + " AND SdTransactions.AccountID IS NULL") +
                                                " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL" +
                                                " AND (SdTransactions.ExpenseTypeID = " + (int)Enums.ExpenseType.Commission + " OR SdTransactions.ExpenseTypeID = " + (int)Enums.ExpenseType.CommissionGroup +
                                                    " OR (SdTransactions.ExpenseTypeID = " + (int)Enums.ExpenseType.ManualCommission + " AND CommissionPaid=" + DatabaseHandler.SQLBoolean(true) + ")" + ")" +
                                                " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID" +
                                                                                            " FROM SxInvoiceTransaction" +
                                                                                            " WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                                                                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                                                ") ORDER BY SdTransactions.TransactionID";
                        // Rows come ordered by TransactionID and pass the same debtor and
                        // unallocated invoice-link filter as the expense queries.
                        aDataBase.CreateCommand(aChargeSql, null);
                        using (DbDataReader aReader = aDataBase.ExecuteReader())
                        {
                            while (aReader.Read())
                            {
                                // When no live payment transaction points back, mDatePaid falls
                                // back to DateTime.Today. A Commission row with no such payment
                                // therefore shows today's date, with mIsPaid taken separately from
                                // CommissionPaid. DateEffective and CommissionPaid are read
                                // without null checks.
                                DebtorCommTrans aChargeTrans = new DebtorCommTrans
                                {
                                    mDate = aReader.GetDateTime(0),
                                    mDatePaid = (aReader.IsDBNull(1) ? DateTime.Today : aReader.GetDateTime(1)),
                                    mDescription = aDataBase.SQLGetString(aReader, 2),
                                    mAmount = aDataBase.SQLGetDecimal(aReader, 3),
                                    mIsPaid = aReader.GetBoolean(4)
                                };
                                pResAllocDetails.DebtorCommisionsPaid.Add(aChargeTrans);
                            }
                        }
                        #endregion Commissions Paid
                    }
                }
            }
            catch (Exception exc)
            {
                // Lists replaced before the failure stay in pResAllocDetails, so a caller catching
                // this exception may see partly loaded details.
                throw new Exception("Could not load details", exc);
            }
        }

        /// <summary>
        /// Appends one row of summed amounts per uncancelled invoice to pInvDetailsList without
        /// clearing it first. A positive pResID filters by that reservation, or by every
        /// reservation whose Group_ReservationID matches when pGroup is set. A positive pID filters
        /// by account or by contact, depending on pIsAccount. With both pResID and pID at zero,
        /// every uncancelled invoice is returned.
        /// </summary>
        public static void LoadInvoiceDetailsForGuestOrAcc
            (
                int pResID,
                int pID,
                bool pIsAccount,
            ref List<InvoiceDetailsStruct> pInvDetailsList,
                bool pOnlyAllocated,
                bool pGroup
            )
        {
            try
            {
                // pOnlyAllocated limits Payments and Expenses to allocated links; Total always
                // sums unallocated links and Charges is never limited. Expenses skip write-off
                // transactions. All four sums default to 0 through ISNULL. For example, pResID 10
                // with pGroup set, pID 3 and pIsAccount false adds "AND
                // SdReservations.Group_ReservationID=10 AND SdInvoices.ContactID = 3".
                string aInvSql = "SELECT SdInvoices.InvoiceID," +
                                    "IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i (nolock)" +
                                            " INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID " +
                                                " WHERE i.IsCancelled=  0 AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NOT NULL" +
                                                    (pOnlyAllocated ? " AND i.IsAllocated=" + DatabaseHandler.SQLBoolean(true) : "") + 
                                " ), 0) AS Payments" +                     
                                    ",ISNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i (nolock) INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.ExpenseTypeID IS NOT NULL" +
                                                    (pOnlyAllocated ? " AND i.IsAllocated=" + DatabaseHandler.SQLBoolean(true) : "") + 
                                                    " AND t.WriteOff_InvoiceID IS NULL), 0) AS Expenses" +
                                    ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i (nolock) INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND i.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID), 0) AS Total" +
                                    ",ISNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i (nolock) INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NULL AND t.ExpenseTypeID IS NULL), 0) AS Charges" +
                                    " FROM SdInvoices (nolock) " +
                                    " FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID" +
                                    " WHERE SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                                    (pResID > 0 ? (pGroup ? " AND SdReservations.Group_ReservationID=" + pResID.ToString() : " AND SdInvoices.ReservationID=" + pResID.ToString()) : "") +
                                    (pID > 0 ? (pIsAccount ? " AND SdInvoices.AccountID = " + pID.ToString() : " AND SdInvoices.ContactID = " + pID.ToString()) : "") +
                                    " ORDER BY SdInvoices.IssueDate";
                // The SQL is fully built before the handle opens, and the reads use nolock hints,
                // so the figures can include uncommitted changes.
                using (IDatabase aDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    aDataBase.CreateCommand(aInvSql, null);
                    using (DbDataReader aReader = aDataBase.ExecuteReader())
                    {
                        while (aReader.Read())
                        {
                            // Column order differs from the first method: Payments 1, Expenses 2,
                            // Total 3, Charges 4.
                            InvoiceDetailsStruct anInvDetails = new InvoiceDetailsStruct
                            {
                                InvoiceID = aDataBase.SQLGetId(aReader, 0),
                                Payments = aDataBase.SQLGetDecimal(aReader, 1),
                                Expenses = aDataBase.SQLGetDecimal(aReader, 2),
                                Total = aDataBase.SQLGetDecimal(aReader, 3),
                                Charges = aDataBase.SQLGetDecimal(aReader, 4)
                            };
                            // A null list makes Add throw, which is then wrapped by the catch
                            // below like any query error.
                            pInvDetailsList.Add(anInvDetails);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Rows appended before a failure remain in the caller's list.
                throw new Exception("Could not load invoices for guest or account", exc);
            }
        }

        /// <summary>
        /// Returns, as the first table of a filled DataSet, either the status query from
        /// getVerificationTransStatusSQLString or a list of transactions not linked to any invoice
        /// on reservations that have departed. pDoCount turns the list into a single count. An
        /// empty DataTable comes back when the adapter produces no tables.
        /// </summary>
        public static DataTable GetVerificationTransactionsDataTable(
            bool pDoCount, TransactionsVerifyStruct pTransVerify)
        {
            DataTable lDataTable = new DataTable();
            StringBuilder lSQLString = new StringBuilder();

            try
            {
                if (pTransVerify.pVerifyZeroValueAccom) //Group by Status
                {
                    // The third argument is true when either the start date or the end date has
                    // the same date part as DateTime.MinValue, meaning that bound is unset.
                    lSQLString.Append(getVerificationTransStatusSQLString(false, pDoCount,
                        pTransVerify.pStartDate.Date == DateTime.MinValue.Date ||
                        pTransVerify.pEndDate.Date == DateTime.MinValue.Date));
                }
                else
                {
                    if (pDoCount)
                    {
                        // Count mode returns one row holding the number of matching transactions.
                        lSQLString.Append("SELECT COUNT(T.ReservationID)");
                    }
                    else
                    {
                        lSQLString.Append("SELECT T.ReservationID");
                        // Transactions with no matching account row are labelled 'Guest'.
                        lSQLString.Append(",ISNULL((SELECT A.Name FROM SdAccounts A (NOLOCK) WHERE A.AccountID = T.AccountID),'Guest')");
                        // The type label is the payment type name when one is set, and otherwise
                        // the expense type name.
                        lSQLString.Append(",CASE WHEN T.PaymentTypeID IS NOT NULL THEN (SELECT P.Name FROM SdlPaymentTypes P WHERE P.PaymentTypeID = T.PaymentTypeID) ELSE (SELECT E.Name FROM SdlExpenseTypes E WHERE E.ExpenseTypeID = T.ExpenseTypeID) END");
                        lSQLString.Append(",T.Amount");
                    }
                    lSQLString.Append(" FROM SdTransactions T (NOLOCK)");
                    // Only uncancelled transactions tied to a reservation count. The departure
                    // subquery also requires an active reservation; for an inactive one it yields
                    // NULL, the comparison is not true, and the transaction is dropped. The
                    // departure date is compared with the server clock, not the client's.
                    lSQLString.Append(" WHERE T.Cancel_TransactionID IS NULL AND T.ReservationID IS NOT NULL");
                    lSQLString.Append(" AND (SELECT R.DateDepart FROM SdReservations R (NOLOCK) WHERE R.IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND R.ReservationID = T.ReservationID) " +
                                        " < GETDATE()");
                    // With neither flag set, no type filter is added, so plain charges with
                    // neither type are included as well.
                    if (pTransVerify.pPayments && pTransVerify.pExpenses)
                    {
                        lSQLString.Append(" AND ((T.PaymentTypeID IS NOT NULL) OR (T.ExpenseTypeID IS NOT NULL))");
                    }
                    else if (pTransVerify.pPayments)
                    {
                        lSQLString.Append(" AND T.PaymentTypeID IS NOT NULL");
                    }
                    else if (pTransVerify.pExpenses)
                    {
                        lSQLString.Append(" AND T.ExpenseTypeID IS NOT NULL");
                    }
                    // Here any uncancelled invoice link, allocated or not, excludes the
                    // transaction, which is stricter than the unallocated-link filter of the guest
                    // detail queries.
                    lSQLString.Append(" AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + ")");
                    // The start date is passed with its time part cut off, so the filter is
                    // "effective on or before that day's midnight"; a transaction effective later
                    // that same day at 10:00 is excluded.
                    if (pTransVerify.pStartDate.Date != DateTime.MinValue.Date)
                    {
                        lSQLString.Append(
                            " AND T.DateEffective <= @DateArrival"
                        );
                    }
                    // Ordering is skipped in count mode because that query yields a single
                    // aggregate row.
                    if (!pDoCount)
                    {
                        lSQLString.Append(" ORDER BY T.AccountID,T.ReservationID");
                    }
                }

                using (IDatabase aDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    aDataBase.CreateCommand(lSQLString.ToString(), null);
                    // Only this DataTable variant sets the zero command timeout; the web variant
                    // below keeps the default.
                    aDataBase.SetCommandTimeout(0);
                    // @DateArrival is always added, whether or not the chosen SQL refers to it.
                    // DateTime.MinValue lies below the SQL datetime range, so an unset date is
                    // sent as SqlDateTime.MinValue.Value instead.
                    aDataBase.AddParameter("@DateArrival", DbType.DateTime,
                        pTransVerify.pStartDate.Date == DateTime.MinValue.Date ? SqlDateTime.MinValue.Value : pTransVerify.pStartDate.Date,
                        ParameterDirection.Input);
                    if (pTransVerify.pVerifyZeroValueAccom) //grouping by status
                    {
                        // @DateDepart exists only in status mode, so only the status SQL can refer
                        // to it.
                        aDataBase.AddParameter("@DateDepart", DbType.DateTime,
                            pTransVerify.pEndDate.Date == DateTime.MinValue.Date ? SqlDateTime.MinValue.Value : pTransVerify.pEndDate.Date,
                            ParameterDirection.Input);
                    }
                    DataSet lSet = new DataSet();
                    using (DbDataAdapter lAdapter = aDataBase.CreateAdapter())
                    {
                        // The adapter is created from the command set up above, so it must be
                        // created after CreateCommand and AddParameter.
                        lAdapter.Fill(lSet);
                    }
                    if (lSet != null && lSet.Tables != null && lSet.Tables.Count > 0)
                    {
                        lDataTable = lSet.Tables[0];
                    }
                }
            }
            catch (Exception exc)
            {
                // The message is shared with the web variant, so only the stack trace tells the
                // two apart.
                throw new Exception("BelraBex.SdhDebtors : Error getting Verification Transactions DataSet...", exc);
            }

            return lDataTable;
        }

        /// <summary>
        /// Builds the same SQL and parameters as GetVerificationTransactionsDataTable, but reads
        /// each row into a VerifyTransactionsStruct and returns them in order. An empty list means
        /// no rows matched.
        /// </summary>
        public static List<VerifyTransactionsStruct> GetWebVerificationTransactions(
            bool pDoCount, TransactionsVerifyStruct pTransVerify)
        {
            List<VerifyTransactionsStruct> lDataList = new List<VerifyTransactionsStruct>();
            // This initial instance is never added; each row gets a fresh one below.
            VerifyTransactionsStruct lDataStruct = new VerifyTransactionsStruct();
            StringBuilder lSQLString = new StringBuilder();

            try
            {
                if (pTransVerify.pVerifyZeroValueAccom) //Group by Status
                {
                    // The status SQL choice and its unset-date flag are computed the same way as
                    // in the DataTable variant, so the two stay consistent.
                    lSQLString.Append(getVerificationTransStatusSQLString(false, pDoCount,
                        pTransVerify.pStartDate.Date == DateTime.MinValue.Date ||
                        pTransVerify.pEndDate.Date == DateTime.MinValue.Date));
                }
                else
                {
                    if (pDoCount)
                    {
                        lSQLString.Append("SELECT COUNT(T.ReservationID)");
                    }
                    else
                    {
                        lSQLString.Append("SELECT T.ReservationID");
                        lSQLString.Append(",ISNULL((SELECT A.Name FROM SdAccounts A (NOLOCK) WHERE A.AccountID = T.AccountID),'Guest')");
                        lSQLString.Append(",CASE WHEN T.PaymentTypeID IS NOT NULL THEN (SELECT P.Name FROM SdlPaymentTypes P WHERE P.PaymentTypeID = T.PaymentTypeID) ELSE (SELECT E.Name FROM SdlExpenseTypes E WHERE E.ExpenseTypeID = T.ExpenseTypeID) END");
                        lSQLString.Append(",T.Amount");
                    }
                    lSQLString.Append(" FROM SdTransactions T (NOLOCK)");
                    lSQLString.Append(" WHERE T.Cancel_TransactionID IS NULL AND T.ReservationID IS NOT NULL");
                    lSQLString.Append(" AND (SELECT R.DateDepart FROM SdReservations R (NOLOCK) WHERE R.IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND R.ReservationID = T.ReservationID) " +
                                        " < GETDATE()");
                    if (pTransVerify.pPayments && pTransVerify.pExpenses)
                    {
                        lSQLString.Append(" AND ((T.PaymentTypeID IS NOT NULL) OR (T.ExpenseTypeID IS NOT NULL))");
                    }
                    else if (pTransVerify.pPayments)
                    {
                        lSQLString.Append(" AND T.PaymentTypeID IS NOT NULL");
                    }
                    else if (pTransVerify.pExpenses)
                    {
                        lSQLString.Append(" AND T.ExpenseTypeID IS NOT NULL");
                    }
                    lSQLString.Append(" AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + ")");
                    if (pTransVerify.pStartDate.Date != DateTime.MinValue.Date)
                    {
                        // Same start-date cut-off as the DataTable variant, bound through
                        // @DateArrival.
                        lSQLString.Append(
                            " AND T.DateEffective <= @DateArrival"
                        );
                    }
                    if (!pDoCount)
                    {
                        lSQLString.Append(" ORDER BY T.AccountID,T.ReservationID");
                    }
                }
                
                using (IDatabase aDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    aDataBase.CreateCommand(lSQLString.ToString(), null);
                    // The same SqlDateTime.MinValue.Value substitution for an unset start date
                    // applies here.
                    aDataBase.AddParameter("@DateArrival", DbType.DateTime,
                        pTransVerify.pStartDate.Date == DateTime.MinValue.Date ? SqlDateTime.MinValue.Value : pTransVerify.pStartDate.Date,
                        ParameterDirection.Input);
                    if (pTransVerify.pVerifyZeroValueAccom) //grouping by status
                    {
                        aDataBase.AddParameter("@DateDepart", DbType.DateTime,
                            pTransVerify.pEndDate.Date == DateTime.MinValue.Date ? SqlDateTime.MinValue.Value : pTransVerify.pEndDate.Date,
                            ParameterDirection.Input);
                    }
                    // The reader is opened right after the parameters are added, so @DateArrival
                    // and @DateDepart must be in place first; unlike the DataTable variant, no
                    // timeout change is made.
                    using (DbDataReader aRead = aDataBase.ExecuteReader())
                    {
                        while (aRead.Read())
                        {
                            // A fresh struct per row keeps each list entry's fields from carrying
                            // over values of the previous row.
                            lDataStruct = new VerifyTransactionsStruct();
                            // The field mapping depends on the mode and must match the SQL chosen
                            // above; status mode takes precedence over pDoCount, just as it does
                            // when the SQL is built.
                            if (pTransVerify.pVerifyZeroValueAccom)
                            {
                                // Status mode reads columns 1 to 4 and skips column 0. A
                                // reservation count read as -1 is stored as 0.
                                lDataStruct.StatusID = aDataBase.SQLGetId(aRead, 1);
                                lDataStruct.Status = aDataBase.SQLGetString(aRead, 2);
                                lDataStruct.Reservations = aDataBase.SQLGetId(aRead, 3) == -1 ? 0 : aDataBase.SQLGetId(aRead, 3);
                                lDataStruct.AmountDuo = aDataBase.SQLGetDecimal(aRead, 4);
                            }
                            else if (pDoCount)
                            {
                                // Count mode yields a single row, so the list holds one entry
                                // whose Reservations is the transaction count.
                                lDataStruct.Reservations = aDataBase.SQLGetId(aRead, 0);
                            }
                            else
                            {
                                // Detail mode maps reservation, debtor name or 'Guest', type label
                                // and amount from columns 0 to 3.
                                lDataStruct.ReservationID = aDataBase.SQLGetId(aRead, 0);
                                lDataStruct.DebtorName = aDataBase.SQLGetString(aRead, 1);
                                lDataStruct.ReservationType = aDataBase.SQLGetString(aRead, 2);
                                lDataStruct.AmountDuo = aDataBase.SQLGetDecimal(aRead, 3);
                            }
                            lDataList.Add(lDataStruct);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Entries read before a failure are discarded, because the exception replaces the
                // return value.
                throw new Exception("BelraBex.SdhDebtors : Error getting Verification Transactions DataSet...", exc);
            }

            return lDataList;
        }
    }
}
