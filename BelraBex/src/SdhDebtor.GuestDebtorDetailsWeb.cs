/*
 * Builds a ReservationAllocateDetails for one reservation and one debtor by running a series of
 * SQL queries over a single database handler. The debtor is the account when pAccountID is
 * positive, otherwise the contact. It loads invoices with their summed amounts, payments and
 * expenses not yet tied to an invoice, and allocations of payments or expenses to invoices. When
 * the result's IsStatement flag is true, expenses are loaded a second time and commission
 * transactions are added. Each query replaces the previous command on the handler before its
 * reader is opened, so the steps run strictly one after another.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;
using static BelraBex.Structs;

#endregion

namespace BelraBex
{
    public partial class SdhDebtor
    {
       
        /// <summary>
        /// Returns the filled ReservationAllocateDetails; pResID picks the reservation, pAccountID
        /// picks the account when greater than zero, and pContactID is used only when pAccountID is
        /// zero or negative.
        /// </summary>
        public static ReservationAllocateDetails LoadGuestDebtorDetailsWebForReservation(int pResID, int pContactID, int pAccountID)
        {
            // Created before the try block so the same object is filled step by step and returned
            // after the handler is disposed.
            var debtorDetails = new ReservationAllocateDetails();


            // Any failure, whether connecting, running a query or reading a column, is rethrown as
            // a single exception with the original as its inner exception.
            try
            {
                var mCommand = string.Empty;
                // One handler serves every query below and is disposed when this block ends.
                using (IDatabase mDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The list is created before the query runs, so a reservation without invoices
                    // still returns an empty list rather than null.
                    debtorDetails.DebtorInvoices = new List<DebtorInvoice>();
                    #region Load Invoices

                    // Invoice query with four correlated sums over non-cancelled links to
                    // non-cancelled transactions: Charges counts transactions that are neither
                    // payments nor expenses, Payments and Expenses count each kind, and Total
                    // counts every link not marked allocated. Only Charges lacks IsNULL, so an
                    // invoice with no charge lines returns NULL in that column. The debtor filter
                    // is built inline: pAccountID 0 and pContactID 17 give "SdInvoices.ContactID =
                    // 17", while pAccountID 9 gives "SdInvoices.AccountID = 9". The select-list
                    // order fixes the reader ordinals 0 to 13 used below.
                    mCommand = "SELECT SdInvoices.InvoiceID,SdInvoices.IssueDate,SdInvoices.Comments,(SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                               + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NULL AND t.ExpenseTypeID IS NULL) AS Charges"
                               + ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                               + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NOT NULL), 0) AS Payments"
            + ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
            + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.ExpenseTypeID IS NOT NULL), 0) AS Expenses"
            + ",IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
            " AND i.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID), 0) AS Total" +

                               ",SdReservations.DateArrival,SdReservations.DateDepart,(SELECT ISNULL(C.FirstName,'') + ' ' + C.LastName FROM " + GarletorCache.GetSharedTableName("SdContacts") + " C WHERE ContactID=SdReservations.ContactID),SdInvoices.ReservationID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID=SdReservations.Agent_AccountID),(SELECT Voucher FROM SdReservations WHERE SdReservations.ReservationID = SdInvoices.ReservationID),(SELECT TransactionID FROM SdTransactions with (nolock) WHERE SdTransactions.CreditNote_InvoiceID = SdInvoices.InvoiceID AND SdTransactions.Cancel_TransactionID IS NULL) FROM SdInvoices " +
                               " FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID" +
                         " WHERE SdInvoices.ReservationID = " + pResID + " AND " + ((pAccountID > 0) ? "SdInvoices.AccountID = " + pAccountID + "" : "SdInvoices.ContactID = " + pContactID + "") +
                         " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                         " ORDER BY SdInvoices.IssueDate";
                    // No parameters are passed; every value is already written into the command
                    // text.
                    mDatabaseHandler.CreateCommand(mCommand, null);
                    using (var reader = mDatabaseHandler.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Fields are read by position, so the select list above and these
                            // ordinals must change together. IssueDate is read with GetDateTime
                            // and has no null check, while missing arrival or departure dates fall
                            // back to SqlDateTime.MinValue.Value.
                            var mInv = new DebtorInvoice
                            {
                                           mInvoiceID = mDatabaseHandler.SQLGetId(reader, 0),
                                           mDate = reader.GetDateTime(1),
                                           mDescription = mDatabaseHandler.SQLGetString(reader, 2),
                                           mCharges = mDatabaseHandler.SQLGetDecimal(reader, 3),
                                           mPayments = mDatabaseHandler.SQLGetDecimal(reader, 4),
                                           mExpenses = mDatabaseHandler.SQLGetDecimal(reader, 5),
                                           mTotal = mDatabaseHandler.SQLGetDecimal(reader, 6),
                                           mArrivalDate = !reader.IsDBNull(7) ? reader.GetDateTime(7) : SqlDateTime.MinValue.Value,
                                           mDateDeparture = !reader.IsDBNull(8) ? reader.GetDateTime(8) : SqlDateTime.MinValue.Value,
                                           mGuestName = mDatabaseHandler.SQLGetString(reader, 9),
                                           mReservationID = mDatabaseHandler.SQLGetId(reader, 10),                    
                                           mPayResp = mDatabaseHandler.SQLGetString(reader, 11),
                                            mVoucher = mDatabaseHandler.SQLGetString(reader, 12),
                                            mCreditNoteTransID = mDatabaseHandler.SQLGetId(reader, 13)
                            };
                            // Rows arrive ordered by IssueDate, so the list keeps the invoices in
                            // date order.
                            debtorDetails.DebtorInvoices.Add(mInv);
                        }
                    }
                    #endregion
                    debtorDetails.DebtorPayments = new List<DebtorTrans>();
                    #region Load Payments

                    // Payments for the reservation and debtor. In the contact branch, rows that
                    // also carry an AccountID are left out, so account transactions never appear
                    // in a contact's view. The NOT IN subquery drops any transaction that has a
                    // non-cancelled, unallocated invoice link, which keeps payments already shown
                    // inside an invoice's totals out of this list.
                    mCommand = "SELECT SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID"
                              + " FROM SdTransactions"
                         + " WHERE SdTransactions.ReservationID = " + pResID + " AND " + ((pAccountID > 0) ? "SdTransactions.AccountID = " + pAccountID + "" : "SdTransactions.ContactID = " + pContactID + " AND SdTransactions.AccountID IS NULL") +
                         " AND SdTransactions.Cancel_TransactionID IS NULL"
                         + " AND SdTransactions.PaymentTypeID IS NOT NULL"
                         + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")"
                         + " ORDER BY BankDate";
                    mDatabaseHandler.CreateCommand(mCommand, null);

                    using (var reader = mDatabaseHandler.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Every row from this query is a payment, so the type is set here
                            // rather than read from the database.
                            var mDebtor = new DebtorTrans
                            {
                                           mTransactionID = mDatabaseHandler.SQLGetId(reader, 0),
                                           mDate = reader.GetDateTime(1),
                                           mDescription = mDatabaseHandler.SQLGetString(reader, 2),
                                           mAmount = mDatabaseHandler.SQLGetDecimal(reader, 3),
                                           mReservationID = mDatabaseHandler.SQLGetId(reader, 4),
                                           mType = TransType.Pay
                            };
                           
                            // The list keeps the BankDate order of the query.
                            debtorDetails.DebtorPayments.Add(mDebtor);
                        }
                    }

                    #endregion
                    // Replaced later if IsStatement is true, so callers must read it only after
                    // this method returns.
                    debtorDetails.DebtorExpenses = new List<DebtorTrans>();
                    #region Load Expenses

                    // Same filters as the payment query, but it selects expense transactions and
                    // orders them by DateEffective. It also returns CreditNotePaid and
                    // ExpenseTypeID.
                    mCommand = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID,SdTransactions.CreditNotePaid,SdTransactions.ExpenseTypeID"
                     + " FROM SdTransactions"
                         + " WHERE SdTransactions.ReservationID = " + pResID + " AND " + ((pAccountID > 0) ? "SdTransactions.AccountID = " + pAccountID + "" : "SdTransactions.ContactID = " + pContactID + " AND SdTransactions.AccountID IS NULL") +
                         " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL"
                         + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")"
                         + " ORDER BY DateEffective";
                    mDatabaseHandler.CreateCommand(mCommand, null);

                    using (var reader = mDatabaseHandler.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // CreditNotePaid is read with GetBoolean at ordinal 5, so a NULL in
                            // that column would throw and be wrapped by the catch below.
                            var mDebtor = new DebtorTrans
                            {
                                           mTransactionID = mDatabaseHandler.SQLGetId(reader, 0),
                                           mDate = reader.GetDateTime(1),
                                           mDescription = mDatabaseHandler.SQLGetString(reader, 2),
                                           mAmount =
                                              mDatabaseHandler.SQLGetDecimal(reader, 3),
                                           mReservationID = mDatabaseHandler.SQLGetId(reader, 4),
                                           mCreditNotePaid = reader.GetBoolean(5),
                                           mExpenseTypeID = mDatabaseHandler.SQLGetId(reader, 6),
                                           mType = TransType.Expense
                            };

                            debtorDetails.DebtorExpenses.Add(mDebtor);
                        }
                    }
                    #endregion
                    // Links between transactions and invoices already marked as allocated are
                    // collected here.
                    debtorDetails.PaymentAllocations = new List<DebtorTrans>();
                    #region Payments Allocation

                    // Picks links flagged IsPayment and IsAllocated on the reservation's
                    // non-cancelled invoices for this debtor, where the linked transaction is not
                    // cancelled and is a payment or an expense. There is no ORDER BY, so row order
                    // is whatever the database returns.
                    mCommand = "SELECT SxInvoiceTransaction.TransactionID,SxInvoiceTransaction.InvoiceID,SxInvoiceTransaction.Amount,SdTransactions.Comments,SdTransactions.ExpenseTypeID"
                              + " FROM SxInvoiceTransaction"
                                                      + " INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID"
                                                      + " INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID"
                                         + " WHERE"
                                                      + " SdInvoices.ReservationID=" + pResID + " AND " + ((pAccountID > 0) ? "SdInvoices.AccountID=" + pAccountID + "" : "SdInvoices.ContactID=" + pContactID + "") +
                         " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                                                      + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                                                      + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true)
                                                      + " AND SdTransactions.Cancel_TransactionID IS NULL"
                                                      + " AND (SdTransactions.PaymentTypeID IS NOT NULL OR " +
                                                      " (SdTransactions.ExpenseTypeID IS NOT NULL)" +
                                                      ")"
                         + " AND IsAllocated=" + DatabaseHandler.SQLBoolean(true)
                         + " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                         + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                         + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true);

                    mDatabaseHandler.CreateCommand(mCommand, null);
                    using (var reader = mDatabaseHandler.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The query selects no date, so SqlDateTime.MinValue.Value stands in.
                            // Column 4 decides the type: an ExpenseTypeID of 5 gives Expense, and
                            // any id that is not positive gives Pay. The ordinals here do not
                            // follow the select order; column 2 is the amount and column 3 the
                            // comments.
                            var mDebtor = new DebtorTrans
                            {
                                            mTransactionID = mDatabaseHandler.SQLGetId(reader, 0),
                                            mDate = SqlDateTime.MinValue.Value,
                                            mDescription = mDatabaseHandler.SQLGetString(reader, 3),
                                            mAmount = mDatabaseHandler.SQLGetDecimal(reader, 2),
                                            mInvoiceID = mDatabaseHandler.SQLGetId(reader, 1),
                                            mType = mDatabaseHandler.SQLGetId(reader, 4) > 0 ? TransType.Expense : TransType.Pay
                            };

                            debtorDetails.PaymentAllocations.Add(mDebtor);
                        }
                    }
                    #endregion
                    {
                        // IsStatement is read from the object created at the start, and nothing
                        // above assigns it, so this branch depends on the value the
                        // ReservationAllocateDetails constructor leaves.
                        if (debtorDetails.IsStatement)
                        {
                            #region Load Total Expenses Again

                            // Discards the expenses loaded earlier and reloads them with the same
                            // filters, minus the ExpenseTypeID column, so mExpenseTypeID is not
                            // set on these rows.
                            debtorDetails.DebtorExpenses = new List<DebtorTrans>();
                            mCommand = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID,SdTransactions.CreditNotePaid"
                                       + " FROM SdTransactions"
                                           + " WHERE SdTransactions.ReservationID=" + pResID + " AND " + ((pAccountID > 0) ? "SdTransactions.AccountID = " + pAccountID + "" : "SdTransactions.ContactID = " + pContactID + " AND SdTransactions.AccountID IS NULL") +
                               " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL "
                                                        + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")"
                                                        + " ORDER BY DateEffective";
                            mDatabaseHandler.CreateCommand(mCommand, null);
                            using (var reader = mDatabaseHandler.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    var mDebtor = new DebtorTrans
                                    {
                                                   mTransactionID = mDatabaseHandler.SQLGetId(reader, 0),
                                                   mDate = reader.GetDateTime(1),
                                                   mDescription = mDatabaseHandler.SQLGetString(reader, 2),
                                                   mAmount =
                                                      mDatabaseHandler.SQLGetDecimal(reader, 3),
                                                   mReservationID = mDatabaseHandler.SQLGetId(reader, 4),
                                                   mCreditNotePaid = reader.GetBoolean(5),
                                                   mType = TransType.Expense
                                    };

                                    debtorDetails.DebtorExpenses.Add(mDebtor);
                                }
                            }
                            #endregion
                            // Commission rows are filled only in statement mode; otherwise
                            // DebtorCommisionsPaid is left as the constructor leaves it.
                            debtorDetails.DebtorCommisionsPaid = new List<DebtorCommTrans>();
                            // Selects expenses typed Commission or AdjCommission, plus
                            // SplitPayment rows only when CommissionPaid is true, and excludes
                            // transactions that have an unallocated invoice link. The second
                            // column is the DateCreated of a non-cancelled transaction whose
                            // Comm_TransactionID points back at this row; as a scalar subquery, it
                            // must match at most one row. Results are ordered by TransactionID.
                            mCommand = "SELECT SdTransactions.DateEffective,(SELECT ct.DateCreated FROM SdTransactions AS ct WHERE ct.Comm_TransactionID=SdTransactions.TransactionID AND ct.Cancel_TransactionID IS NULL),SdTransactions.Comments,SdTransactions.Amount,SdTransactions.CommissionPaid"
                                     + " FROM SdTransactions WHERE SdTransactions.ReservationID = " + pResID + " AND " + ((pAccountID > 0) ? "SdTransactions.AccountID = " + pAccountID + "" : "SdTransactions.ContactID = " + pContactID + " AND SdTransactions.AccountID IS NULL") +
                                     " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL"
                                     + " AND ("
                                        + " SdTransactions.ExpenseTypeID = " + ((int)Structs.Expenses.Commission).ToString() + ""
                                        + " OR SdTransactions.ExpenseTypeID = " + ((int)Structs.Expenses.AdjCommission).ToString() + ""
                                        + " OR (SdTransactions.ExpenseTypeID = " + ((int)Structs.Expenses.SplitPayment).ToString() + "" + " AND CommissionPaid=" + DatabaseHandler.SQLBoolean(true) + ")"
                                        + ")"
                                         + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")"
                                        + " ORDER BY SdTransactions.TransactionID";

                            mDatabaseHandler.CreateCommand(mCommand, null);

                            using (var reader = mDatabaseHandler.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // When no linked commission transaction exists, mDatePaid
                                    // falls back to DateTime.Today instead of a minimum date. The
                                    // effective date at ordinal 0 and CommissionPaid at ordinal 4
                                    // are read without null checks.
                                    var mDebtor = new DebtorCommTrans
                                    {
                                                   mDate = reader.GetDateTime(0),
                                                   mDatePaid = !reader.IsDBNull(1) ? reader.GetDateTime(1) : DateTime.Today,
                                                   mDescription = mDatabaseHandler.SQLGetString(reader, 2),
                                                   mAmount = mDatabaseHandler.SQLGetDecimal(reader, 3),
                                                   mIsPaid = reader.GetBoolean(4)
                                    };

                                    debtorDetails.DebtorCommisionsPaid.Add(mDebtor);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception mEx)
            {
                // The message is the same for every step, so the inner exception is the only clue
                // to which query or column failed.
                throw new Exception("Could not load details", mEx);
            }
            // Reached only when every query succeeded; a failure part-way leaves nothing to
            // return, since the exception replaces the result.
            return debtorDetails;
        }
    }
}
