/*
 * Loads a debtor's expenses, commissions, payment allocations and deposits from the database into
 * the list fields of the partial SdhDebtor class, and supplies the append helpers those lists use.
 * Each loader builds a SQL string, opens a handler from DatabaseHandler, walks a DbDataReader,
 * maps each row's columns onto a DebtorTrans, DebtorCommTrans or ResTrans value and passes it to
 * the matching add...ToArray helper. Most loaders come in pairs: one filtered by an account ID
 * argument, and an ...AccOnRes form filtered by the mAccID and mResID fields, which must be set
 * before the call. Each append helper creates its list when the field is null and otherwise
 * replaces the field with a copied list one item longer. Only the deposit loaders clear their list
 * before reading; any failure is rethrown as a plain Exception with a short message and the
 * original exception as its inner exception.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using static BelraBex.Enums;
using BaseClasses;

namespace BelraBex
{
    public partial class SdhDebtor
    {
        /// <summary>
        /// Collects allocated payment links for the account in mAccID and the reservation in
        /// mResID, which must be set first. A link qualifies when its SxInvoiceTransaction row is
        /// uncancelled, flagged as a payment and allocated, and joins an uncancelled invoice of the
        /// account to a transaction that has no Cancel_TransactionID and has either a PaymentTypeID
        /// or an ExpenseTypeID. Rows are appended to mPaymentAllocations without clearing it first,
        /// so a second call adds the same rows again.
        /// </summary>
        private void loadPaymentAllocationsAccOnRes()
        {
            try
            {
                // The date selected is the link row's DateCreated, not the transaction's
                // DateEffective, so each entry carries the date its allocation row was created.
                // There is no ORDER BY, so entries arrive in whatever order the database returns
                // them.
                string sqlPaymentAllocations = "SELECT SxInvoiceTransaction.TransactionID,SxInvoiceTransaction.InvoiceID,SxInvoiceTransaction.Amount," +
                "SdTransactions.Comments,SxInvoiceTransaction.DateCreated "+
                "FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID " +
                "INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID " +
                "WHERE SdInvoices.AccountID="+mAccID.ToString()+" AND SdTransactions.ReservationID="+mResID.ToString()+" AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                +" AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL "
                +"AND (SdTransactions.PaymentTypeID IS NOT NULL OR  (SdTransactions.ExpenseTypeID IS NOT NULL)) AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) 
                +" AND SdInvoices.AccountID=" + mAccID.ToString() + " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true);

                DebtorTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlPaymentAllocations, null);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Every row starts from a fresh initDebtorTrans value, so fields this
                            // query does not select, such as mReservationID, keep their initial
                            // values rather than values left over from the previous row.
                            tempTrans = initDebtorTrans();
                            tempTrans.mTransactionID = dsHand.SQLGetId(dataReader, 0);
                            tempTrans.mInvoiceID = dsHand.SQLGetId(dataReader, 1);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 2);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 3);
                            tempTrans.mDate = dsHand.SQLGetDateTime(dataReader, 4);
                            // All entries are typed Pay, even those whose transaction has an
                            // ExpenseTypeID, because the WHERE clause admits both kinds.
                            tempTrans.mType = TransType.Pay;
                            addPaymentAllocationToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, and callers receive only
                // the generic Exception type.
                throw new Exception("Could not load account payments", e);
            }
        }

        /// <summary>
        /// Loads expenses booked to the given account but to no reservation (ReservationID IS
        /// NULL), appending them to mDebtorExpenses in DateEffective order without clearing earlier
        /// contents.
        /// </summary>
        private void loadExpenses(int accountID)
        {
            try
            {
                // The NOT IN sub-select drops any transaction that has an uncancelled
                // SxInvoiceTransaction row still marked unallocated. A transaction with no links
                // is kept, and so is one whose links are all cancelled or allocated. For example,
                // a transaction with one cancelled link and one allocated link still loads, but
                // adding one live unallocated link removes it.
                string sqlExpenses = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount," +
                "SdTransactions.ReservationID,SdTransactions.CreditNotePaid,SdTransactions.ExpenseTypeID " +
                "FROM SdTransactions " +
                "WHERE SdTransactions.AccountID=" + accountID.ToString() + " AND SdTransactions.ReservationID IS NULL "
                +"AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL " +
                 "AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                 + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") "
                +"ORDER BY DateEffective";

                DebtorTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlExpenses, null);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            tempTrans = initDebtorTrans();

                            tempTrans.mTransactionID = dsHand.SQLGetId(dataReader, 0);
                            // DateEffective and CreditNotePaid are read with the reader's own
                            // typed getters rather than the handler's SQLGet helpers, so a NULL in
                            // either column throws, and the catch below wraps that error.
                            tempTrans.mDate = dataReader.GetDateTime(1);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 2);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 3);
                            tempTrans.mReservationID = dsHand.SQLGetId(dataReader, 4);
                            tempTrans.mCreditNotePaid = dataReader.GetBoolean(5);
                            // Of the expense loaders, only this one selects ExpenseTypeID. The
                            // reservation form never assigns mExpenseTypeID, so that field keeps
                            // whatever initDebtorTrans gave it.
                            tempTrans.mExpenseTypeID = dsHand.SQLGetId(dataReader, 6);
                            tempTrans.mType = TransType.Expense;

                            addExpenseToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load expenses", e);
            }
        }

        /// <summary>
        /// Uses the same selection as loadExpenses, but keeps rows for the reservation in mResID
        /// instead of rows with no reservation, under the account in mAccID.
        /// </summary>
        private void loadExpensesAccOnRes()
        {
            try
            {
                                // The select list has six columns and ends at CreditNotePaid; the
                                // reads below rely on indexes 0 to 5 matching this order, so any
                                // new column must be added with a matching index.
                                string sqlExpenses = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount," +
                "SdTransactions.ReservationID,SdTransactions.CreditNotePaid " +
                "FROM SdTransactions WHERE SdTransactions.AccountID=" + mAccID.ToString() + " AND SdTransactions.ReservationID=" + mResID.ToString() + " "
                +"AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL " +
                 "AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                 + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") "
                + "ORDER BY DateEffective";

                DebtorTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlExpenses, null);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            tempTrans = initDebtorTrans();

                            tempTrans.mTransactionID = dsHand.SQLGetId(dataReader, 0);
                            tempTrans.mDate = dataReader.GetDateTime(1);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 2);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 3);
                            // Because of the WHERE clause, the ReservationID read here always
                            // matches mResID.
                            tempTrans.mReservationID = dsHand.SQLGetId(dataReader, 4);
                            tempTrans.mCreditNotePaid = dataReader.GetBoolean(5);
                            tempTrans.mType = TransType.Expense;

                            addExpenseToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load account expenses", e);
            }
        }

        /// <summary>
        /// Loads commission expenses on reservations of the given account. Expense types 2 and 6
        /// are included unconditionally; type 14 is included only when CommissionPaid is true. Rows
        /// are appended to mDebtorCommisionsPaid in TransactionID order without clearing earlier
        /// contents.
        /// </summary>
        private void loadCommsPaid(int accountID)
        {
            try
            {
                // The sub-select reads the creation date of the uncancelled transaction whose
                // Comm_TransactionID points at this row (the commission's live payment); it must
                // return at most one row, or the query fails.
                string sqlCommissionsPaid = "SELECT SdTransactions.DateEffective,(SELECT CommTrans.DateCreated FROM SdTransactions CommTrans WHERE CommTrans.Comm_TransactionID=SdTransactions.TransactionID AND CommTrans.Cancel_TransactionID IS NULL),SdTransactions.Comments,SdTransactions.Amount,SdTransactions.CommissionPaid " +
                "FROM SdTransactions " +
                "WHERE SdTransactions.AccountID=" + accountID.ToString() + " AND SdTransactions.ReservationID IS NOT NULL "
                + "AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL " +
                "AND (SdTransactions.ExpenseTypeID = " + 2.ToString() + " OR SdTransactions.ExpenseTypeID = " + 6.ToString() +
                " OR (SdTransactions.ExpenseTypeID = " + 14.ToString() + " AND CommissionPaid=" + DatabaseHandler.SQLBoolean(true) + ")) " +
                "AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") "
                +"ORDER BY SdTransactions.TransactionID";

                // tempTrans is not re-initialised for each row; each of the five fields set below
                // is overwritten on every row before the value is passed on.
                DebtorCommTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlCommissionsPaid, null);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            tempTrans.mDate = dataReader.GetDateTime(0);
                            // When no uncancelled transaction points back through
                            // Comm_TransactionID, the sub-select yields NULL and mDatePaid falls
                            // back to DateTime.Today. For example, a type 2 row with no linked
                            // payment is given today's date as its paid date, while mIsPaid still
                            // comes from CommissionPaid.
                            tempTrans.mDatePaid = dataReader.IsDBNull(1) ? DateTime.Today : dataReader.GetDateTime(1);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 2);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 3);
                            tempTrans.mIsPaid = dataReader.GetBoolean(4);

                            addCommsPaidToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load expenses", e);
            }
        }

        /// <summary>
        /// Runs the same commission query as loadCommsPaid, limited to the reservation in mResID
        /// under the account in mAccID; both fields must be set first.
        /// </summary>
        private void loadCommsPaidAccOnRes()
        {
            try
            {
                // The correlated sub-select carries the same at-most-one-row requirement described
                // in loadCommsPaid.
                string sqlCommissionsPaid = "SELECT SdTransactions.DateEffective,(SELECT CommTrans.DateCreated FROM SdTransactions CommTrans WHERE CommTrans.Comm_TransactionID=SdTransactions.TransactionID AND CommTrans.Cancel_TransactionID IS NULL),SdTransactions.Comments,SdTransactions.Amount,SdTransactions.CommissionPaid " +
                "FROM SdTransactions " +
                "WHERE SdTransactions.AccountID=" + mAccID.ToString() + " AND SdTransactions.ReservationID=" + mResID.ToString() + " "
                + "AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL " +
                "AND (SdTransactions.ExpenseTypeID = " + 2.ToString() + " OR SdTransactions.ExpenseTypeID = " + 6.ToString() +
                " OR (SdTransactions.ExpenseTypeID = " + 14.ToString() + " AND CommissionPaid=" + DatabaseHandler.SQLBoolean(true) + ")) " +
                "AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") "
                + "ORDER BY SdTransactions.TransactionID";

                DebtorCommTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlCommissionsPaid, null);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            tempTrans.mDate = dataReader.GetDateTime(0);
                            tempTrans.mDatePaid = dataReader.IsDBNull(1) ? DateTime.Today : dataReader.GetDateTime(1);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 2);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 3);
                            tempTrans.mIsPaid = dataReader.GetBoolean(4);

                            addCommsPaidToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load account commissions paid", e);
            }
        }

        /// <summary>
        /// Rebuilds mDepositTrans from deposits on the given account's reservations that take
        /// effect today or later and have no uncancelled invoice link. Each deposit is tagged with
        /// its reservation's ID and status and with the contact's name.
        /// </summary>
        public void LoadDepositTransactions(int accountID)
        {
            // Clearing the list first means the result replaces earlier loads instead of extending
            // them. If no rows match, mDepositTrans stays null rather than becoming an empty list;
            // if reading fails partway, the rows added before the failure remain.
            mDepositTrans = null;

            try
            {
                // SdlCache.GetSharedTableName supplies the contacts table name and
                // SdlCache.GetIsDepositString supplies the deposit test; both are spliced into the
                // text at run time. Unlike the expense queries, this NOT IN drops a transaction
                // with any uncancelled invoice link, whether allocated or not. The GROUP BY lists
                // every selected column, so it acts like DISTINCT and collapses identical rows
                // produced by the joins.
                string sqlTransactions = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount," +
                "SdTransactions.PaymentTypeID,SdReservations.ReservationID,SdReservations.ReservationStatusID,"+SdlCache.GetSharedTableName("SdContacts") + ".Firstname," +SdlCache.GetSharedTableName("SdContacts") + ".Lastname " +
                "FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
                "INNER JOIN "+SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID="+SdlCache.GetSharedTableName("SdContacts") + ".ContactID " +
                "WHERE SdTransactions.AccountID=" + accountID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NOT NULL "
                +"AND " + SdlCache.GetIsDepositString("SdTransactions") + " AND SdTransactions.DateEffective>=@DateEffective "
                +"AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") "
                +"GROUP BY SdReservations.ReservationID,SdTransactions.DateEffective,SdTransactions.TransactionID,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.PaymentTypeID,"
                + "SdReservations.ReservationStatusID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".Lastname";

                ResTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlTransactions, null);
                    // The cutoff is midnight at the start of the current local day, so a deposit
                    // effective earlier today still qualifies while one dated yesterday does not.
                    dsHand.AddParameter("@DateEffective", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            tempTrans = initResTrans();
                            tempTrans.mTransactionID = dsHand.SQLGetId(dataReader, 0);
                            tempTrans.mDate = dataReader.GetDateTime(1);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 2);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 3);
                            tempTrans.mType = TransType.Pay;
                            tempTrans.mReservationID = dsHand.SQLGetId(dataReader, 5);
                            tempTrans.mResStatusID = dsHand.SQLGetId(dataReader, 6);
                            // mResDetails joins Firstname and Lastname with a single space; for
                            // example, first name "A" and last name "B" give "A B".
                            tempTrans.mResDetails = dsHand.SQLGetString(dataReader, 7) + " " + dsHand.SQLGetString(dataReader, 8);
                            addResDepositToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load transactions", e);
            }
        }

        /// <summary>
        /// Runs the same deposit query as LoadDepositTransactions, limited to the reservation in
        /// mResID under the account in mAccID. It also clears mDepositTrans first, so afterwards
        /// the list holds only this reservation's qualifying deposits, or stays null if there are
        /// none.
        /// </summary>
        public void loadDepositTransactionsAccOnRes()
        {
            mDepositTrans = null;

            try
            {
                string sqlTransactions = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount," +
                "SdTransactions.PaymentTypeID,SdReservations.ReservationID,SdReservations.ReservationStatusID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".Lastname " +
                "FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
                "INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID " +
                "WHERE SdTransactions.AccountID=" + mAccID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID=" + mResID.ToString() + " "
                + "AND " + SdlCache.GetIsDepositString("SdTransactions") + " AND SdTransactions.DateEffective>=@DateEffective "
                + "AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") "
                + "GROUP BY SdReservations.ReservationID,SdTransactions.DateEffective,SdTransactions.TransactionID,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.PaymentTypeID,"
                + "SdReservations.ReservationStatusID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".Lastname";

                ResTrans tempTrans;
                using (IDatabase dsHand = DatabaseHandler.GetDatabaseHandler())
                {
                    dsHand.CreateCommand(sqlTransactions, null);
                    dsHand.AddParameter("@DateEffective", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);
                    using (DbDataReader dataReader = dsHand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            tempTrans = initResTrans();
                            tempTrans.mTransactionID = dsHand.SQLGetId(dataReader, 0);
                            tempTrans.mDate = dataReader.GetDateTime(1);
                            tempTrans.mDescription = dsHand.SQLGetString(dataReader, 2);
                            tempTrans.mAmount = dsHand.SQLGetDecimal(dataReader, 3);
                            tempTrans.mType = TransType.Pay;
                            tempTrans.mReservationID = dsHand.SQLGetId(dataReader, 5);
                            tempTrans.mResStatusID = dsHand.SQLGetId(dataReader, 6);
                            tempTrans.mResDetails = dsHand.SQLGetString(dataReader, 7) + " " + dsHand.SQLGetString(dataReader, 8);
                            addResDepositToArray(tempTrans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load account deposit transactions", e);
            }
        }

        /// <summary>
        /// Appends invoice to the list passed by ref, creating the list when it is null. A non-null
        /// list is never changed in place: its items are copied into a new list, the invoice is
        /// added last, and the ref target is pointed at the new list. For example, a list of three
        /// invoices becomes a new list of four, while any other variable still holding the old list
        /// continues to see three.
        /// </summary>
        private static void addInvoiceToArray(ref List<DebtorInvoice> invoiceArray, DebtorInvoice invoice)
        {
            if (invoiceArray == null)
            {
                invoiceArray = new List<DebtorInvoice>();
                invoiceArray.Add(invoice);
            }
            else
            {
                List<DebtorInvoice> tempTrans = new List<DebtorInvoice>();
                for (int nCount = 0; nCount < invoiceArray.Count; nCount++)
                {
                    tempTrans.Add(invoiceArray[nCount]);
                }
                tempTrans.Add(invoice);
                invoiceArray = tempTrans;
            }
        }

        /// <summary>
        /// Appends to mDebtorTrans with the same copy-and-replace approach as addInvoiceToArray, so
        /// each call leaves the field referring to a new list one item longer.
        /// </summary>
        private void addTransToArray(DebtorTrans trans)
        {
            if (mDebtorTrans == null)
            {
                mDebtorTrans = new List<DebtorTrans>();
                mDebtorTrans.Add(trans);
            }
            else
            {
                // The copy runs by index from zero, so existing items keep positions 0 to n-1 and
                // the new item lands at position n, preserving insertion order.
                List<DebtorTrans> tempTrans = new List<DebtorTrans>();
                for (int nCount = 0; nCount < mDebtorTrans.Count; nCount++)
                {
                    tempTrans.Add(mDebtorTrans[nCount]);
                }
                tempTrans.Add(trans);
                mDebtorTrans = tempTrans;
            }
        }

        /// <summary>
        /// Appends to mInvoiceRefunds; a reference to the list taken before this call will not
        /// include the new item.
        /// </summary>
        private void addInvRefundToArray(DebtorTrans trans)
        {
            if (mInvoiceRefunds == null)
            {
                mInvoiceRefunds = new List<DebtorTrans>();
                mInvoiceRefunds.Add(trans);
            }
            else
            {
                List<DebtorTrans> tempTrans = new List<DebtorTrans>();
                for (int nCount = 0; nCount < mInvoiceRefunds.Count; nCount++)
                {
                    tempTrans.Add(mInvoiceRefunds[nCount]);
                }
                tempTrans.Add(trans);
                mInvoiceRefunds = tempTrans;
            }
        }

        /// <summary>
        /// Appends to mDebtorPayments by rebuilding the list. A null field gets a one-item list;
        /// otherwise the field is replaced by a copy of the old list plus the new item.
        /// </summary>
        private void addPaymentToArray(DebtorTrans trans)
        {
            if (mDebtorPayments == null)
            {
                mDebtorPayments = new List<DebtorTrans>();
                mDebtorPayments.Add(trans);
            }
            else
            {
                List<DebtorTrans> tempTrans = new List<DebtorTrans>();
                for (int nCount = 0; nCount < mDebtorPayments.Count; nCount++)
                {
                    tempTrans.Add(mDebtorPayments[nCount]);
                }
                tempTrans.Add(trans);
                mDebtorPayments = tempTrans;
            }
        }

        /// <summary>
        /// Receives the rows from loadPaymentAllocationsAccOnRes, keeping them in the order the
        /// reader returned them.
        /// </summary>
        private void addPaymentAllocationToArray(DebtorTrans trans)
        {
            if (mPaymentAllocations == null)
            {
                mPaymentAllocations = new List<DebtorTrans>();
                mPaymentAllocations.Add(trans);
            }
            else
            {
                List<DebtorTrans> tempTrans = new List<DebtorTrans>();
                for (int nCount = 0; nCount < mPaymentAllocations.Count; nCount++)
                {
                    tempTrans.Add(mPaymentAllocations[nCount]);
                }
                tempTrans.Add(trans);
                mPaymentAllocations = tempTrans;
            }
        }

        /// <summary>
        /// Appends to mPaymentRefunds; a reference to the list taken before this call will not
        /// include the new item.
        /// </summary>
        private void addPaymentRefundsToArray(DebtorTrans trans)
        {
            if (mPaymentRefunds == null)
            {
                mPaymentRefunds = new List<DebtorTrans>();
                mPaymentRefunds.Add(trans);
            }
            else
            {
                List<DebtorTrans> tempTrans = new List<DebtorTrans>();
                for (int nCount = 0; nCount < mPaymentRefunds.Count; nCount++)
                {
                    tempTrans.Add(mPaymentRefunds[nCount]);
                }
                tempTrans.Add(trans);
                mPaymentRefunds = tempTrans;
            }
        }

        /// <summary>
        /// Both expense loaders feed this list. Calling both leaves account-level and reservation
        /// expenses in one list, each group in its own DateEffective order, with no sort across the
        /// two groups.
        /// </summary>
        private void addExpenseToArray(DebtorTrans trans)
        {
            if (mDebtorExpenses == null)
            {
                mDebtorExpenses = new List<DebtorTrans>();
                mDebtorExpenses.Add(trans);
            }
            else
            {
                List<DebtorTrans> tempTrans = new List<DebtorTrans>();
                for (int nCount = 0; nCount < mDebtorExpenses.Count; nCount++)
                {
                    tempTrans.Add(mDebtorExpenses[nCount]);
                }
                tempTrans.Add(trans);
                mDebtorExpenses = tempTrans;
            }
        }

        /// <summary>
        /// Both commission loaders feed this list. It holds DebtorCommTrans values, kept separate
        /// from the DebtorTrans lists above.
        /// </summary>
        private void addCommsPaidToArray(DebtorCommTrans trans)
        {
            if (mDebtorCommisionsPaid == null)
            {
                mDebtorCommisionsPaid = new List<DebtorCommTrans>();
                mDebtorCommisionsPaid.Add(trans);
            }
            else
            {
                List<DebtorCommTrans> tempTrans = new List<DebtorCommTrans>();
                for (int nCount = 0; nCount < mDebtorCommisionsPaid.Count; nCount++)
                {
                    tempTrans.Add(mDebtorCommisionsPaid[nCount]);
                }
                tempTrans.Add(trans);
                mDebtorCommisionsPaid = tempTrans;
            }
        }

        /// <summary>
        /// The deposit loaders set mDepositTrans to null before reading, so for them the first row
        /// always takes the branch that creates a new list, and each later row takes the copy
        /// branch.
        /// </summary>
        private void addResDepositToArray(ResTrans trans)
        {
            if (mDepositTrans == null)
            {
                mDepositTrans = new List<ResTrans>();
                mDepositTrans.Add(trans);
            }
            else
            {
                List<ResTrans> tempTrans = new List<ResTrans>();
                for (int nCount = 0; nCount < mDepositTrans.Count; nCount++)
                {
                    tempTrans.Add(mDepositTrans[nCount]);
                }
                tempTrans.Add(trans);
                mDepositTrans = tempTrans;
            }
        }
    }
}
