/*
 * Builds one batched SQL command and folds its rows into a per-debtor ageing list as of the end of
 * pDate. The batch always holds three SELECT statements: invoice amounts, unlinked payments, and
 * the unallocated remainder of partly allocated payments. The flags add up to four more: two for
 * expenses, one for retained credit and one for uninvoiced product or levy charges. Every
 * statement returns the same nine columns in the same order: account, reservation and contact IDs,
 * account name, contact name, amount, event date, account comment and the reservation's active
 * flag. The reader walks all result sets in order, buckets each row by event date, merges it into
 * an existing debtor or appends a new one, and finally drops debtors whose net balance is zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using BaseClasses;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using Base;
using NightsbridgePosApi;
using LANREVO;
using System.Net.Mail;
using CurrencyCodes;
using LanteLio;
using System.Security.Cryptography;
using static System.Net.Mime.MediaTypeNames;
using Zapper.QRCode;
using System.Management;
using System.Security;
using NReco.ImageGenerator;

namespace BelraBex {
    public partial class SdhDebtor
    {
        /// <summary>
        /// RESNET:Evaluate a maximum of 4 months balance
        /// DEBTOR:Evaluate a maximum of 4 months balance but only include invoices
        /// and allocated payments prior or equal to the specified date.
        /// </summary>
        public static List<Structs.DebtorAgeing> GetDebtorAgeingAnalysis(bool pIncludeGuests, DateTime pDate, bool pIncludeUnallocatedExpenses, bool pExcludeDeposits, bool pIncludeRetainCredit, bool pIncludeUnInvoicedTrans = false)
        {
            // Set and reset for each row when the list is searched for an existing debtor to merge
            // into.
            bool lDebtorFound = false;
            string lMyCommand = "";
            List<Structs.DebtorAgeing> lDebtors = new List<Structs.DebtorAgeing>();
            Structs.DebtorAgeing lDebtor = new Structs.DebtorAgeing();
            Structs.DebtorAgeing lExistDebtor = new Structs.DebtorAgeing();
            try
            {
                // Moves pDate to the last second of its day, so a time of 14:30 becomes 23:59:59
                // of the same day. Every @Date comparison in the SQL then includes the whole day,
                // and the month offsets used for bucketing are taken from that same instant.
                pDate = pDate.Date.AddDays(1).AddSeconds(-1);
                // First statement: sums invoice link amounts for invoices that are not cancelled
                // and were issued by @Date. A link counts if it is unallocated, or if it is
                // allocated, created by @Date, and its payment was banked or its expense took
                // effect by @Date. Non-payment transactions must also be effective by @Date. Rows
                // are matched to their invoice through x.InvoiceID=i.InvoiceID in the WHERE
                // clause. The event date is the invoice IssueDate, so invoice balances age from
                // when they were issued.
                lMyCommand = "select i.AccountID,i.ReservationID,i.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = i.AccountID)," +
                        "(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = i.ContactID),SUM(x.Amount),i.IssueDate,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = i.AccountID) AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=i.ReservationID) " +
                        "FROM SxInvoiceTransaction AS x " +
                        "INNER JOIN SdTransactions AS t ON x.TransactionID=t.TransactionID INNER JOIN SdInvoices AS i ON x.TransactionID=t.TransactionID " +
                        " WHERE x.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL " +
                        " AND (x.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + " or (x.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND ((t.PaymentTypeID IS NOT NULL AND t.BankDate<=@Date) OR (t.ExpenseTypeID IS NOT NULL AND t.DateEffective<=@Date)) and x.DateCreated<=@Date)) " +
                            "AND ((t.PaymentTypeID IS NOT NULL) OR ((T.PaymentTypeID IS NULL) AND (t.DateEffective<=@Date))) " +
                            "AND x.InvoiceID=i.InvoiceID AND i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND i.IssueDate<=@Date";
                // With deposits excluded, a payment counts only once it has both taken effect and
                // been banked by @Date. Rows with no payment type pass through unchanged.
                if (pExcludeDeposits)
                {
                    lMyCommand = lMyCommand + " AND (t.PaymentTypeID IS NULL OR (t.PaymentTypeID IS NOT NULL AND t.DateEffective<=@Date AND t.BankDate<=@Date))";

                }
                // Guests are rows with a reservation but no account. Without the flag, only
                // account rows are kept, and the same choice is repeated in every later statement.
                if (pIncludeGuests)
                {
                    lMyCommand = lMyCommand + " AND ((i.AccountID IS NOT NULL) OR (i.ReservationID IS NOT NULL))";

                }
                else
                {
                    lMyCommand = lMyCommand + " AND i.AccountID IS NOT NULL";

                }
                // Closes the first statement by dropping groups that net to zero. It then starts
                // the second statement: payments that are not cancelled, aged by BankDate, and
                // taken from SdTransactions directly rather than through invoice links.
                lMyCommand = lMyCommand + " GROUP BY i.AccountID,i.ReservationID, i.ContactID, i.IssueDate HAVING SUM(x.Amount) <> 0 ORDER BY i.AccountID,i.ReservationID,i.ContactID" +
                       " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname " +
                       "FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount),BankDate,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) " +
                       "FROM SdTransactions AS SdTransactions  WHERE SdTransactions.Cancel_TransactionID IS NULL";
                // Here deposit exclusion tests only DateEffective, because the second statement
                // has no BankDate condition of its own.
                if (pExcludeDeposits)
                {
                    lMyCommand = lMyCommand + " AND SdTransactions.DateEffective<=@Date";

                }
                if (pIncludeGuests)
                {
                    lMyCommand = lMyCommand + " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";

                }
                else
                {
                    lMyCommand = lMyCommand + " AND SdTransactions.AccountID IS NOT NULL";

                }
                // The NOT IN subquery removes any payment already counted elsewhere. That covers a
                // payment with an unallocated link to a live invoice issued by @Date, and one with
                // an allocated link created by @Date. A payment whose only allocation was created
                // after @Date is not removed, so it still shows here at its full amount.
                lMyCommand = lMyCommand + " AND SdTransactions.DateCreated<=@Date AND SdTransactions.PaymentTypeID IS NOT NULL" +
                    " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE " +
                    "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ((SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                    " and SxInvoiceTransaction.InvoiceID in (select sdinvoices.invoiceid from sdinvoices where sdinvoices.iscancelled=" + DatabaseHandler.SQLBoolean(false) + " and sdinvoices.issuedate<=@Date)) OR " +
                    "(SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)))";
                // Grouping includes BankDate, so payments on different bank dates stay separate
                // rows and can fall into different ageing buckets.
                lMyCommand = lMyCommand + " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.BankDate " +
                    " HAVING SUM(SdTransactions.Amount) <> 0 ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";
                // Third statement, only with the flag: expense transactions effective by @Date
                // that are not linked in the ways listed above, aged by DateEffective. The
                // retained credit expense type is left out here; it has its own statement further
                // down.
                if (pIncludeUnallocatedExpenses)
                {
                    lMyCommand = lMyCommand + " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)," +
                           "(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount),DateEffective,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) " +
                           "FROM SdTransactions AS SdTransactions  WHERE SdTransactions.Cancel_TransactionID IS NULL";
                    if (pIncludeGuests)
                    {
                        lMyCommand = lMyCommand + " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";

                    }
                    else
                    {
                        lMyCommand = lMyCommand + " AND SdTransactions.AccountID IS NOT NULL";

                    }
                    lMyCommand = lMyCommand + " AND DateEffective<=@Date AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID <>" + ((int)Enums.ExpenseTypeConsts.RetainedCredit).ToString() + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE " +
                        "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ((SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                        " and SxInvoiceTransaction.InvoiceID in (select sdinvoices.invoiceid from sdinvoices where sdinvoices.iscancelled=" + DatabaseHandler.SQLBoolean(false) + " and sdinvoices.issuedate<=@Date)) OR " +
                        "(SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)))";
                    lMyCommand = lMyCommand + " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateEffective " +
                        " HAVING SUM(SdTransactions.Amount) <> 0 ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";
                }

                // Fourth statement: payments that have allocations. The amount is the transaction
                // total minus its allocated link amounts created by @Date. For example, 1000 with
                // 600 allocated by @Date yields 400. If no allocation was created by @Date the
                // subtraction gives NULL in SQL and the HAVING test drops the row. Such a payment
                // is instead counted in full by the second statement.
                lMyCommand = lMyCommand + " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)," +
                           "(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM  " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount) - (select SUM(SxInvoiceTransaction.amount) from " + "SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID and " + "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),SdTransactions.BankDate,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) " +
                           "FROM SdTransactions AS SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID is not null and SdTransactions.DateCreated<=@Date";
                // Same deposit rule as the second statement: only the effective date is checked
                // against @Date.
                if (pExcludeDeposits)
                {
                    lMyCommand = lMyCommand + " AND SdTransactions.DateEffective<=@Date";
                }
                if (pIncludeGuests)
                {
                    lMyCommand = lMyCommand + " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";

                }
                else
                {
                    lMyCommand = lMyCommand + " AND SdTransactions.AccountID IS NOT NULL";

                }
                // This requires at least one non-cancelled allocated link, whatever its date. It
                // is the counterpart of the NOT IN filter, which keeps these payments out of the
                // second statement.
                lMyCommand = lMyCommand + " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")";

                // Grouping by TransactionID is needed because the subtracted subquery is tied to a
                // single transaction, so each allocated payment yields its own remainder row.
                lMyCommand = lMyCommand + " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.BankDate,SdTransactions.TransactionID" +
                    " HAVING (sum(SdTransactions.Amount) - (select SUM(amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID and " +
                    "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)) <> 0" +
                    " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";

                // Fifth statement, only with the flag: the same remainder calculation as the
                // fourth, for expense transactions effective by @Date, aged by DateEffective.
                if (pIncludeUnallocatedExpenses)
                {
                    lMyCommand = lMyCommand + " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount) - (select SUM(SxInvoiceTransaction.amount) from " +
                        "SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),SdTransactions.DateEffective,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) " +
                        "FROM SdTransactions AS SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID is not null and SdTransactions.DateEffective<=@Date";
                    if (pIncludeGuests)
                    {
                        lMyCommand = lMyCommand + " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";

                    }
                    else
                    {
                        lMyCommand = lMyCommand + " AND SdTransactions.AccountID IS NOT NULL";

                    }
                    lMyCommand = lMyCommand + " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")";

                    lMyCommand = lMyCommand + " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateEffective,SdTransactions.TransactionID" +
                        " HAVING (sum(SdTransactions.Amount) - (select SUM(amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID and " +
                    "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)) <> 0" +
                        " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";

                }
                // Sixth statement, only with the flag: retained credit expense transactions
                // created by @Date and not linked. These are aged by DateCreated rather than
                // DateEffective.
                if (pIncludeRetainCredit)
                {
                    lMyCommand = lMyCommand + " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)," +
                           "(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount),DateCreated,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) " +
                           "FROM SdTransactions AS SdTransactions  WHERE SdTransactions.Cancel_TransactionID IS NULL";
                    if (pIncludeGuests)
                    {
                        lMyCommand = lMyCommand + " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";

                    }
                    else
                    {
                        lMyCommand = lMyCommand + " AND SdTransactions.AccountID IS NOT NULL";

                    }
                    lMyCommand = lMyCommand + " AND DateCreated<=@Date AND SdTransactions.ExpenseTypeID=" + ((int)Enums.ExpenseTypeConsts.RetainedCredit).ToString() + " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE " +
                        "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ((SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                        " and SxInvoiceTransaction.InvoiceID in (select sdinvoices.invoiceid from sdinvoices where sdinvoices.iscancelled=" + DatabaseHandler.SQLBoolean(false) + " and sdinvoices.issuedate<=@Date)) OR " +
                        "(SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)))";
                    lMyCommand = lMyCommand + " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateCreated " +
                        " HAVING SUM(SdTransactions.Amount) <> 0 ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";
                }

                // Seventh statement, only when pIncludeUnInvoicedTrans is true (false by default):
                // product or levy charges effective by @Date that are not linked to a counted
                // invoice or allocation, aged by DateEffective.
                if (pIncludeUnInvoicedTrans)
                {
                    lMyCommand = lMyCommand + " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)," +
                           "(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount),DateEffective,(SELECT Comment FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments" +
                        ",(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) " +
                           "FROM SdTransactions AS SdTransactions  WHERE SdTransactions.Cancel_TransactionID IS NULL";
                    if (pIncludeGuests)
                    {
                        lMyCommand = lMyCommand + " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";

                    }
                    else
                    {
                        lMyCommand = lMyCommand + " AND SdTransactions.AccountID IS NOT NULL";

                    }
                    lMyCommand = lMyCommand + " AND DateEffective<=@Date AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE " +
                        "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ((SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                        " and SxInvoiceTransaction.InvoiceID in (select sdinvoices.invoiceid from sdinvoices where sdinvoices.iscancelled=" + DatabaseHandler.SQLBoolean(false) + " and sdinvoices.issuedate<=@Date)) OR " +
                        "(SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date)))";
                    lMyCommand = lMyCommand + " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateEffective " +
                        " HAVING SUM(SdTransactions.Amount) <> 0 ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";
                }
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lMyCommand);
                    lDB.SetCommandTimeout(0);
                    // One @Date parameter serves every statement in the batch, so all of them
                    // compare against the same end-of-day instant.
                    lDB.AddParameter("@Date", DbType.DateTime, pDate);
                    // The first result set is read by the loop below and the rest by the
                    // NextResult loop. The two row-handling bodies are identical, so any change
                    // must be made in both.
                    using (DbDataReader lMyReader = lDB.ExecuteReader())
                    {
                        while (lMyReader.Read())
                        {
                            lDebtor = new Structs.DebtorAgeing();
                            // The ID reads go through the handler's SQLGetId. The merge test
                            // further down treats values of zero or less as meaning no account or
                            // no reservation.
                            lDebtor.accountID = lDB.SQLGetId(lMyReader, 0);
                            lDebtor.reservationID = lDB.SQLGetId(lMyReader, 1);
                            lDebtor.contactID = lDB.SQLGetId(lMyReader, 2);
                            // The name comes from the account if there is one, otherwise from the
                            // contact, and is "Unspecified" when both are NULL.
                            lDebtor.debtorName = lMyReader.IsDBNull(3) ? lMyReader.IsDBNull(4) ? "Unspecified" : lMyReader.GetString(4) : lMyReader.GetString(3);
                            // A NULL amount is read as 0. A NULL date becomes DateTime.MinValue,
                            // which lands in the oldest bucket.
                            decimal lAmount = lMyReader.IsDBNull(5) ? 0M : lMyReader.GetDecimal(5);
                            DateTime lEventDate = lMyReader.IsDBNull(6) ? DateTime.MinValue : lMyReader.GetDateTime(6);
                            lDebtor.comments = lDB.SQLGetString(lMyReader, 7);
                            // Appends the cancelled marker when the reservation's IsActive is
                            // false. A NULL flag, as for rows without a reservation, counts as
                            // active. A name that already contains the marker is not marked again.
                            if (!lDebtor.debtorName.Contains("(Cancelled)"))
                            {
                                if (!(lMyReader.IsDBNull(8) ? true : lMyReader.GetBoolean(8))) lDebtor.debtorName = lDebtor.debtorName + " (Cancelled)";
                            }
                            // Every row adds to balance and to exactly one bucket, so for a fresh
                            // row balance equals the sum of the buckets.
                            lDebtor.balance += lAmount;
                            // Buckets are measured in calendar months back from pDate, checked
                            // from oldest to newest. With pDate at the end of the fifteenth of a
                            // month, an event on the tenth of the previous month goes to days30,
                            // while one on the twentieth of the previous month stays current.
                            // Anything four or more months back goes to days120.
                            if (lEventDate <= pDate.AddMonths(-4))
                            {
                                lDebtor.days120 += lAmount;
                            }
                            else if (lEventDate <= pDate.AddMonths(-3))
                            {
                                lDebtor.days90 += lAmount;
                            }
                            else if (lEventDate <= pDate.AddMonths(-2))
                            {
                                lDebtor.days60 += lAmount;
                            }
                            else if (lEventDate <= pDate.AddMonths(-1))
                            {
                                lDebtor.days30 += lAmount;
                            }
                            else
                            {
                                lDebtor.current += lAmount;
                            }
                            // Linear search of the debtors built so far for one to merge this row
                            // into.
                            lDebtorFound = false;
                            for (int i = 0; i < lDebtors.Count; i++)
                            {
                                lExistDebtor = lDebtors[i];
                                // A row with a positive account merges with the entry for that
                                // account, whatever its reservation or contact. A row with no
                                // account merges only with another no-account entry that has the
                                // same positive reservation and the same contact. A row with
                                // neither never matches, so it becomes its own entry.
                                if ((lDebtor.accountID > 0 && lExistDebtor.accountID == lDebtor.accountID) || (lDebtor.accountID <= 0 && lExistDebtor.accountID <= 0 && lDebtor.reservationID > 0 && lExistDebtor.reservationID == lDebtor.reservationID && lExistDebtor.contactID == lDebtor.contactID))
                                {
                                    lDebtorFound = true;
                                    // Only the amounts are merged. The name and comments stay as
                                    // taken from the first row that created the entry.
                                    lExistDebtor.balance += lDebtor.balance;
                                    lExistDebtor.days120 += lDebtor.days120;
                                    lExistDebtor.days90 += lDebtor.days90;
                                    lExistDebtor.days60 += lDebtor.days60;
                                    lExistDebtor.days30 += lDebtor.days30;
                                    lExistDebtor.current += lDebtor.current;
                                    // The updated copy is stored back at its index, so the merged
                                    // totals are kept in the list.
                                    lDebtors[i] = lExistDebtor;
                                    break;
                                }
                            }
                            // An unmatched row becomes a new debtor, carrying the name and
                            // comments from this row.
                            if (!lDebtorFound) lDebtors.Add(lDebtor);
                        }
                        // Moves through the remaining statements in the order they were added to
                        // the batch. Each result set is read and merged in the same way as the
                        // first.
                        while (lMyReader.NextResult())
                        {
                            while (lMyReader.Read())
                            {
                                lDebtor = new Structs.DebtorAgeing();
                                lDebtor.accountID = lDB.SQLGetId(lMyReader, 0);
                                lDebtor.reservationID = lDB.SQLGetId(lMyReader, 1);
                                lDebtor.contactID = lDB.SQLGetId(lMyReader, 2);
                                lDebtor.debtorName = lMyReader.IsDBNull(3) ? lMyReader.IsDBNull(4) ? "Unspecified" : lMyReader.GetString(4) : lMyReader.GetString(3);
                                decimal lAmount = lMyReader.IsDBNull(5) ? 0M : lMyReader.GetDecimal(5);
                                DateTime lEventDate = lMyReader.IsDBNull(6) ? DateTime.MinValue : lMyReader.GetDateTime(6);
                                lDebtor.comments = lDB.SQLGetString(lMyReader, 7);
                                if (!lDebtor.debtorName.Contains("(Cancelled)"))
                                {
                                    if (!(lMyReader.IsDBNull(8) ? true : lMyReader.GetBoolean(8))) lDebtor.debtorName = lDebtor.debtorName + " (Cancelled)";
                                }
                                lDebtor.balance += lAmount;
                                if (lEventDate <= pDate.AddMonths(-4))
                                {
                                    lDebtor.days120 += lAmount;
                                }
                                else if (lEventDate <= pDate.AddMonths(-3))
                                {
                                    lDebtor.days90 += lAmount;
                                }
                                else if (lEventDate <= pDate.AddMonths(-2))
                                {
                                    lDebtor.days60 += lAmount;
                                }
                                else if (lEventDate <= pDate.AddMonths(-1))
                                {
                                    lDebtor.days30 += lAmount;
                                }
                                else
                                {
                                    lDebtor.current += lAmount;
                                }
                                lDebtorFound = false;
                                for (int i = 0; i < lDebtors.Count; i++)
                                {
                                    lExistDebtor = lDebtors[i];
                                    if ((lDebtor.accountID > 0 && lExistDebtor.accountID == lDebtor.accountID) || (lDebtor.accountID <= 0 && lExistDebtor.accountID <= 0 && lDebtor.reservationID > 0 && lExistDebtor.reservationID == lDebtor.reservationID && lExistDebtor.contactID == lDebtor.contactID))
                                    {
                                        lDebtorFound = true;
                                        lExistDebtor.balance += lDebtor.balance;
                                        lExistDebtor.days120 += lDebtor.days120;
                                        lExistDebtor.days90 += lDebtor.days90;
                                        lExistDebtor.days60 += lDebtor.days60;
                                        lExistDebtor.days30 += lDebtor.days30;
                                        lExistDebtor.current += lDebtor.current;
                                        lDebtors[i] = lExistDebtor;
                                        break;
                                    }
                                }
                                if (!lDebtorFound) lDebtors.Add(lDebtor);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether building, running or reading the batch, is rethrown as a
                // single exception with the original kept as the inner exception.
                throw new Exception("Could not load ageing", ex);
            }
            // Only the net balance is tested. A debtor with 100 in days120 and -100 in current has
            // a zero balance and is dropped, even though two of its buckets are not zero.
            return lDebtors.Where(x => x.balance != 0M).ToList();
        }
    }
}
