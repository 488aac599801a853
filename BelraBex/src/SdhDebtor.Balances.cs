/*
 * Builds a debtor ageing report by running one batched SQL command that returns several result
 * sets: invoice debits, unallocated payments, unallocated petty cash refunds, and the unallocated
 * part of allocated payments and refunds, plus one more payment set when a close number is given.
 * Every result set shares one @Date parameter, the last second of the requested day, and the same
 * nine-column layout read by position. Each row is aged into calendar-month buckets and summed
 * into a list keyed by account, or by reservation plus contact for guests, so each debtor appears
 * once with totals from every set. The first set is read before NextResult is called for the rest.
 */
using System;
using BaseClasses;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class SdhDebtor
    {

        /// <summary>
        /// Returns one DebtorAgeing per debtor as at pDate. pIncludeGuests adds rows that have only
        /// a ReservationID. When pLastCloseToInclude is above 0, only rows whose Pastel_ExportID
        /// lies from 1 to that number are kept and a sixth query is added; 0 or less applies no
        /// such limit. The list is empty when no group has a non-zero sum.
        /// </summary>
        public static List<Structs.DebtorAgeing> GetDebtorBalances(Boolean pIncludeGuests, DateTime pDate, int pLastCloseToInclude = 0)
        {
            // Reset for every row and set by the key search to choose between merging into an
            // existing entry and adding a new one.
            Boolean debtorFound;
            String strSql = "";
            List<Structs.DebtorAgeing> debtorAgeingList = new List<Structs.DebtorAgeing>();
            Structs.DebtorAgeing debtorAgeing = new Structs.DebtorAgeing();
            // Holds the list entry being compared and, on a match, the summed totals that are
            // written back to the list.
            Structs.DebtorAgeing debtorAgeingExisting = new Structs.DebtorAgeing();
            
            try
            {
                // Moves the cutoff to the last second of the requested day, so anything dated at
                // any time that day passes the <=@Date tests. For example, a pDate of 14:30
                // becomes 23:59:59 of the same day. The ageing boundaries further down are
                // measured from this value as well.
                pDate = pDate.Date;
                pDate = pDate.AddDays(1);
                pDate = pDate.AddSeconds(-1);

                // get all debits
                strSql = "select i.AccountID,i.ReservationID,i.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = i.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = i.ContactID),SUM(x.Amount),i.IssueDate,(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = i.AccountID) AS Comments,(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=i.ReservationID) FROM SxInvoiceTransaction AS x INNER JOIN SdTransactions AS t ON x.TransactionID=t.TransactionID INNER JOIN SdInvoices AS i ON x.TransactionID=t.TransactionID "
                          + " WHERE x.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL "
                          + " AND (x.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + " or (x.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + @" AND ((t.PaymentTypeID IS NOT NULL AND t.BankDate<=@Date) OR (t.ExpenseTypeID IS NOT NULL AND t.DateEffective<=@Date)) and x.DateCreated<=@Date)) AND x.InvoiceID=i.InvoiceID AND i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND i.IssueDate<=@Date";
                // Without guests, only rows tied to an account are counted; with guests, invoices
                // on a reservation that has no account are included too. The same choice is
                // repeated in every later query so all sets cover the same debtors.
                if (pIncludeGuests)
                {
                    strSql += " AND ((i.AccountID IS NOT NULL) OR (i.ReservationID IS NOT NULL))";
                }
                else
                {
                    strSql += " AND i.AccountID IS NOT NULL";
                }

                // Appended only when a close number is given, so the sum is limited to invoices
                // exported in a close up to and including pLastCloseToInclude; rows with a null or
                // zero Pastel_ExportID drop out.
                strSql += (pLastCloseToInclude > 0 ? " AND i.Pastel_ExportID > 0 AND i.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "");
                // Grouping by IssueDate gives one row per invoice date so each date is aged on its
                // own, and HAVING drops groups that net to zero. The merge in C# finds keys
                // itself, so the totals do not depend on this ORDER BY.
                strSql += " GROUP BY i.AccountID,i.ReservationID, i.ContactID, i.IssueDate HAVING SUM(x.Amount) <> 0 "
                          + " ORDER BY i.AccountID,i.ReservationID,i.ContactID";

                // get all payments
                strSql += " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount),BankDate,(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments,(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions AS SdTransactions "
                          + " WHERE SdTransactions.Cancel_TransactionID IS NULL";
                // Second result set: payments (rows with a PaymentTypeID) aged by BankDate at
                // their full amount.
                if (pIncludeGuests)
                {
                    strSql += " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";
                }
                else
                {
                    strSql += " AND SdTransactions.AccountID IS NOT NULL";
                }
                // A payment is left out if an uncancelled SxInvoiceTransaction row links it either
                // unallocated to an uncancelled invoice issued by the cutoff, or allocated and
                // created by the cutoff; such amounts are counted through the invoice set and the
                // allocated-payment sets instead.
                strSql += " AND SdTransactions.DateCreated<=@Date AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" AND ((SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + @" and SxInvoiceTransaction.InvoiceID in (select sdinvoices.invoiceid from sdinvoices where sdinvoices.iscancelled=" + DatabaseHandler.SQLBoolean(false) + @" and sdinvoices.issuedate<=@Date)) OR (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + @" and SxInvoiceTransaction.DateCreated<=@Date)))";
                strSql += (pLastCloseToInclude > 0 ? " AND SdTransactions.Pastel_ExportID > 0 AND SdTransactions.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "");
                // Grouped by BankDate so a debtor's payments on different bank dates are aged into
                // their own buckets.
                strSql += " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.BankDate  HAVING SUM(SdTransactions.Amount) <> 0 "
                          + " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";

                // get all petty cash refunds
                strSql += " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount),DateCreated,(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID) AS Comments,(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions AS SdTransactions "
                          + " WHERE SdTransactions.Cancel_TransactionID IS NULL";

                // Third result set: transactions whose expense type has ShowRefund set, aged by
                // DateCreated.
                if (pIncludeGuests)
                {
                    strSql += " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";
                }
                else
                {
                    strSql += " AND SdTransactions.AccountID IS NOT NULL";
                }
                // Unlike the payment set, any uncancelled SxInvoiceTransaction link excludes the
                // refund, whatever its allocation flag or invoice date.
                strSql += " AND DateCreated<=@Date AND SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";
                // With a close number, refunds count only if they were exported in a close up to
                // that number.
                strSql += (pLastCloseToInclude > 0 ? " AND SdTransactions.Pastel_ExportID > 0 AND SdTransactions.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "");
                strSql += " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateCreated  HAVING SUM(SdTransactions.Amount) <> 0 "
                          + " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";

                // get all payments that are allocated
                strSql += " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM  " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount) - ISNULL((select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID " + (pLastCloseToInclude > 0 ? " AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "") + " and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),0),SdTransactions.BankDate,(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments,(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions AS SdTransactions "
                          + "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID is not null and SdTransactions.DateCreated<=@Date";

                // Fourth result set: payments allocated to invoices. Each row's amount is the
                // payment less the allocated SxInvoiceTransaction amounts created by the cutoff,
                // so only the part not yet allocated is counted. For example, a payment of 500
                // with 300 allocated gives 200, while a fully allocated payment gives 0 and is
                // dropped by HAVING.
                if (pIncludeGuests)
                {
                    strSql += " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";
                }
                else
                {
                    strSql += " AND SdTransactions.AccountID IS NOT NULL";
                }
                // Only payments with at least one uncancelled allocated link are taken, within the
                // close range when one is given. The same range is applied inside the subtracted
                // sum, so allocations from later closes are not deducted.
                strSql += " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" " + (pLastCloseToInclude > 0 ? " AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "") + @" and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")";
                strSql += (pLastCloseToInclude > 0 ? " AND SdTransactions.Pastel_ExportID > 0 AND SdTransactions.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "");
                // TransactionID is in the GROUP BY so the correlated subquery in the select list
                // and in HAVING refers to a single transaction per group. HAVING repeats the whole
                // expression because the computed column has no name to refer to.
                strSql += " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.BankDate,SdTransactions.TransactionID"
                          + " HAVING (sum(SdTransactions.Amount) - ISNULL((select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID " + (pLastCloseToInclude > 0 ? " AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "") + " and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),0)) <> 0 "
                          + " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";

                // get all petty cash refunds that are allocated
                strSql += " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount) - ISNULL((select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID " + (pLastCloseToInclude > 0 ? " AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "") + " and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),0),SdTransactions.DateEffective,(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments,(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions AS SdTransactions "
                + "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") and SdTransactions.DateEffective<=@Date";

                // Fifth result set: the same remainder calculation for ShowRefund expense
                // transactions, aged by DateEffective and limited to those with DateEffective by
                // the cutoff.
                if (pIncludeGuests)
                {
                    strSql += " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";
                }
                else
                {
                    strSql += " AND SdTransactions.AccountID IS NOT NULL";
                }
                strSql += " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + @" " + (pLastCloseToInclude > 0 ? " AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "") + @" and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")";
                // The close limit is applied to the refund transaction itself as well as to its
                // allocation rows.
                strSql += (pLastCloseToInclude > 0 ? " AND SdTransactions.Pastel_ExportID > 0 AND SdTransactions.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "");
                // Grouped per transaction, for the same reason as the allocated payment set.
                strSql += " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateEffective,SdTransactions.TransactionID"
                          + " HAVING (sum(SdTransactions.Amount) - ISNULL((select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID " + (pLastCloseToInclude > 0 ? " AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() : "") + " and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),0)) <> 0 "
                          + " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";
                // Sixth result set, only for a close-limited run: payments and RefundCash expense
                // transactions exported in a close up to pLastCloseToInclude that are allocated to
                // invoices not exported within those closes.
                if(pLastCloseToInclude > 0)
                {
                    // Subtracts only allocations that are themselves within the close range, so
                    // the amount left is what had been allocated as at that close.
                    strSql += " select SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM  " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),sum(SdTransactions.Amount) - isnull((select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() + " and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),0),SdTransactions.BankDate,(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)  AS Comments,(SELECT SdReservations.IsActive FROM SdReservations WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND ((SdTransactions.PaymentTypeID is not null and SdTransactions.DateCreated<=@Date) OR (SdTransactions.ExpenseTypeID=" + ((int)Enums.ExpenseTypeConsts.RefundCash).ToString() + "))";
                    if (pIncludeGuests)
                    {
                        strSql += " AND ((SdTransactions.AccountID IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL))";
                    }
                    else
                    {
                        strSql += " AND SdTransactions.AccountID IS NOT NULL";
                    }
                    // A match also requires the allocation row to be uncancelled, allocated and
                    // created by the cutoff.
                    strSql += " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date and SxInvoiceTransaction.InvoiceID in (select sdinvoices.invoiceid from sdinvoices where sdinvoices.iscancelled=" + DatabaseHandler.SQLBoolean(false) + " and (sdinvoices.Pastel_ExportID IS NULL OR sdinvoices.Pastel_ExportID > " + pLastCloseToInclude.ToString() + ")))"; // this AND condition prevents an invoice closed on the previous close from being included, otherwise the balance may be incorrectly calculated
                    // Unconditional here because this block only runs when pLastCloseToInclude is
                    // above 0.
                    strSql += " AND SdTransactions.Pastel_ExportID > 0 AND SdTransactions.Pastel_ExportID <= " + pLastCloseToInclude.ToString();
                    strSql += " GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.BankDate,SdTransactions.TransactionID"
                              + " HAVING (sum(SdTransactions.Amount) - isnull((select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.Pastel_ExportID > 0 AND SxInvoiceTransaction.Pastel_ExportID <= " + pLastCloseToInclude.ToString() + " and SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date),0)) <> 0 "
                              + " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";
                }

                // All queries run as one command; the using blocks dispose the reader and the
                // database handler even when reading throws.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSql, null);
                    db.SetCommandTimeout(0);
                    // The single @Date parameter is bound once and used by every query in the
                    // batch, so all sets share the same cutoff.
                    db.AddParameter("@Date", DbType.DateTime, pDate, ParameterDirection.Input);
                    // Result sets arrive in the order the SELECTs were appended: the first holds
                    // the invoice debits, and the rest are read after NextResult.
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        // get all debits
                        while (reader.Read())
                        {
                            // Each row gets a new entry. Columns are read by position, so every
                            // SELECT above must keep the order AccountID, ReservationID,
                            // ContactID, account name, contact name, amount, date, comment,
                            // reservation IsActive.
                            debtorAgeing = new Structs.DebtorAgeing();
                            debtorAgeing.accountID = db.SQLGetId(reader, 0);
                            debtorAgeing.reservationID = db.SQLGetId(reader, 1);
                            debtorAgeing.contactID = db.SQLGetId(reader, 2);
                            // The account name is used first; a row without one falls back to the
                            // contact's name, and a row with neither is labelled Unspecified.
                            debtorAgeing.debtorName = (reader.IsDBNull(3) ? (reader.IsDBNull(4) ? "Unspecified" : reader.GetString(4)) : reader.GetString(3));
                            // A null sum counts as 0 and still creates or updates an entry.
                            decimal d = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5));
                            // A null date becomes DateTime.MinValue, which always falls into the
                            // oldest bucket.
                            DateTime dt = (reader.IsDBNull(6) ? DateTime.MinValue : reader.GetDateTime(6));
                            debtorAgeing.comments = db.SQLGetString(reader, 7);
                            // The Contains check stops the suffix from being added twice when the
                            // stored name already carries it.
                            if (!debtorAgeing.debtorName.Contains("(Cancelled)"))
                            {
                                // A null IsActive, as on rows with no matching reservation, counts
                                // as active and gets no suffix.
                                if (!(reader.IsDBNull(8) ? true : reader.GetBoolean(8))) // a reservation marked as not active has been cancelled
                                    debtorAgeing.debtorName += " (Cancelled)";
                            }
                            // balance starts at the new entry's default, so here it equals d; the
                            // merge below adds it to any existing totals.
                            debtorAgeing.balance = debtorAgeing.balance + d;
                            // Buckets use calendar months back from the cutoff and are tested
                            // oldest first, so each amount lands in exactly one bucket. For a
                            // cutoff at the end of a day, an item 40 days old fails the 4, 3 and 2
                            // month tests and lands in days30, one 10 days old goes to current,
                            // and anything 4 months or older goes to days120.
                            if (dt <= pDate.AddMonths(-4))
                                debtorAgeing.days120 = debtorAgeing.days120 + d;
                            else if (dt <= pDate.AddMonths(-3))
                                debtorAgeing.days90 = debtorAgeing.days90 + d;
                            else if (dt <= pDate.AddMonths(-2))
                                debtorAgeing.days60 = debtorAgeing.days60 + d;
                            else if (dt <= pDate.AddMonths(-1))
                                debtorAgeing.days30 = debtorAgeing.days30 + d;
                            else
                                debtorAgeing.current = debtorAgeing.current + d;
                            //see if debtor already exists in list
                            debtorFound = false;
                            // Linear search for the same debtor. With an account above 0, the
                            // account alone is the key. Without one, entries match only when both
                            // lack an account and share the same reservation above 0 and the same
                            // contact. A row with neither an account nor a reservation never
                            // matches and always becomes a new entry.
                            for (int i = 0; i < debtorAgeingList.Count; i++)
                            {
                                debtorAgeingExisting = (Structs.DebtorAgeing)debtorAgeingList[i];
                                if ((debtorAgeing.accountID > 0 && debtorAgeingExisting.accountID == debtorAgeing.accountID)
                                || ((debtorAgeing.accountID <= 0) && (debtorAgeingExisting.accountID <= 0) && (debtorAgeing.reservationID > 0) && (debtorAgeingExisting.reservationID == debtorAgeing.reservationID) && (debtorAgeingExisting.contactID == debtorAgeing.contactID)))
                                {
                                    debtorFound = true;
                                    // Only the amounts are summed; the first entry's name and
                                    // comments are kept, and this row's are discarded.
                                    debtorAgeingExisting.balance = debtorAgeingExisting.balance + debtorAgeing.balance;
                                    debtorAgeingExisting.days120 = debtorAgeingExisting.days120 + debtorAgeing.days120;
                                    debtorAgeingExisting.days90 = debtorAgeingExisting.days90 + debtorAgeing.days90;
                                    debtorAgeingExisting.days60 = debtorAgeingExisting.days60 + debtorAgeing.days60;
                                    debtorAgeingExisting.days30 = debtorAgeingExisting.days30 + debtorAgeing.days30;
                                    debtorAgeingExisting.current = debtorAgeingExisting.current + debtorAgeing.current;
                                    // The updated entry is stored back at index i so the list
                                    // holds the new totals.
                                    debtorAgeingList[i] = debtorAgeingExisting;
                                    break;
                                }
                            }
                            if (!debtorFound)
                                debtorAgeingList.Add(debtorAgeing);
                        }
                        // get all payments and refunds from the remaining result sets
                        while (reader.NextResult())
                        {
                            // Every later set is read the same way as the debits, and its amounts
                            // are added into the same list, so a debtor's balance is the sum
                            // across all sets.
                            while (reader.Read())
                            {
                                // Same row handling as the debit loop; any change to column order,
                                // naming, bucketing or the match rule must be made in both loops.
                                debtorAgeing = new Structs.DebtorAgeing();
                                debtorAgeing.accountID = db.SQLGetId(reader, 0);
                                debtorAgeing.reservationID = db.SQLGetId(reader, 1);
                                debtorAgeing.contactID = db.SQLGetId(reader, 2);
                                debtorAgeing.debtorName = (reader.IsDBNull(3) ? (reader.IsDBNull(4) ? "Unspecified" : reader.GetString(4)) : reader.GetString(3));
                                decimal d = (reader.IsDBNull(5) ? 0 : reader.GetDecimal(5));
                                DateTime dt = (reader.IsDBNull(6) ? DateTime.MinValue : reader.GetDateTime(6));
                                debtorAgeing.comments = db.SQLGetString(reader, 7);
                                if (!debtorAgeing.debtorName.Contains("(Cancelled)"))
                                {
                                    if (!(reader.IsDBNull(8) ? true : reader.GetBoolean(8))) // a reservation marked as not active has been cancelled
                                        debtorAgeing.debtorName += " (Cancelled)";
                                }
                                debtorAgeing.balance = debtorAgeing.balance + d;
                                if (dt <= pDate.AddMonths(-4))
                                    debtorAgeing.days120 = debtorAgeing.days120 + d;
                                else if (dt <= pDate.AddMonths(-3))
                                    debtorAgeing.days90 = debtorAgeing.days90 + d;
                                else if (dt <= pDate.AddMonths(-2))
                                    debtorAgeing.days60 = debtorAgeing.days60 + d;
                                else if (dt <= pDate.AddMonths(-1))
                                    debtorAgeing.days30 = debtorAgeing.days30 + d;
                                else
                                    debtorAgeing.current = debtorAgeing.current + d;
                                //see if debtor already exists in list
                                debtorFound = false;
                                // Same key rule as above, so a guest's payments merge with that
                                // guest's invoices only when both reservation and contact match.
                                for (int i = 0; i < debtorAgeingList.Count; i++)
                                {
                                    debtorAgeingExisting = (Structs.DebtorAgeing)debtorAgeingList[i];
                                    if ((debtorAgeing.accountID > 0 && debtorAgeingExisting.accountID == debtorAgeing.accountID)
                                    || ((debtorAgeing.accountID <= 0) && (debtorAgeingExisting.accountID <= 0) && (debtorAgeing.reservationID > 0) && (debtorAgeingExisting.reservationID == debtorAgeing.reservationID) && (debtorAgeingExisting.contactID == debtorAgeing.contactID)))
                                    {
                                        debtorFound = true;
                                        debtorAgeingExisting.balance = debtorAgeingExisting.balance + debtorAgeing.balance;
                                        debtorAgeingExisting.days120 = debtorAgeingExisting.days120 + debtorAgeing.days120;
                                        debtorAgeingExisting.days90 = debtorAgeingExisting.days90 + debtorAgeing.days90;
                                        debtorAgeingExisting.days60 = debtorAgeingExisting.days60 + debtorAgeing.days60;
                                        debtorAgeingExisting.days30 = debtorAgeingExisting.days30 + debtorAgeing.days30;
                                        debtorAgeingExisting.current = debtorAgeingExisting.current + debtorAgeing.current;
                                        debtorAgeingList[i] = debtorAgeingExisting;
                                        break;
                                    }
                                }
                                // A debtor seen only in payment or refund sets is added here, so
                                // the list can hold debtors with no invoices in range.
                                if (!debtorFound)
                                    debtorAgeingList.Add(debtorAgeing);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building, running or reading is rethrown with the original as
                // the inner exception, and the partly filled list is not returned.
                throw new Exception("Could not load ageing", ex);
            }
            // Entries appear in the order their debtor was first seen, with debits read first.
            return debtorAgeingList;
        }
    }
}
