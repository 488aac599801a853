/*
 * Decides whether a reservation, or its whole group, can be checked out without a warning. One
 * query joins reservation contacts to their reservations and uses correlated subqueries to work
 * out a balance and a count of uninvoiced transactions for the contact and for each of the
 * reservation's three account slots. The rows become a list of billing folios: the contact on
 * every row, and the reservation's accounts whenever the reservation changes from the previous
 * row. Each folio is then sorted into one of three warning groups according to venue settings. The
 * joined warning text is returned in MessageText, which stays empty when nothing is outstanding or
 * when any step fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

using BaseClasses;


namespace BelraBex
{ 
    public class AllowCheckOut
    {
        /// <summary>
        /// Builds a correlated subquery over the transactions of the outer reservation R that have
        /// not been cancelled. Callers append further conditions that begin with AND. The outer
        /// query must alias the reservation as R.
        /// </summary>
        private static string getResTranStr(string pFieldName) { return "SELECT " + pFieldName + " FROM SdTransactions T WHERE T.ReservationID = R.ReservationID AND T.Cancel_TransactionID IS NULL"; } 

        /// <summary>
        /// In guest mode, only transactions with no account that belong to the outer contact C are
        /// matched. Otherwise accString is pasted in as raw SQL, for example
        /// "ISNULL(R.Agent_AccountID,-1)", which substitutes -1 when that account slot is empty.
        /// </summary>
        private static string getTranStr(bool pIsGuest, string accString) { return pIsGuest ? " AND T.AccountID IS NULL AND T.ContactID=C.ContactID" : " AND T.AccountID=" + accString; }

        /// <summary>
        /// Adds the allocated payments on this reservation's non-cancelled invoice lines for the
        /// given account, counting only lines whose linked transaction has no ReservationID. The
        /// outer ISNULL turns an empty sum into 0. In SQL a NULL added to the transaction total
        /// would make the whole balance NULL.
        /// </summary>
        private static string getAllocStr(string accString) {
            return "(ISNULL((" +
                    "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.InvoiceID IN (" +
                        "SELECT I.InvoiceID FROM SdInvoices I WHERE I.ReservationID=R.ReservationID AND I.AccountID=" + accString +
                    ")" +
                    " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " " +
                    "AND ((SELECT SdTransactions.ReservationID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID) IS NULL)" +
                "), 0))";
        }
        
        /// <summary>
        /// Keeps transactions that have no expense type. It drops those typed PaymentToCard or
        /// TrustCard, and those whose expense type is flagged ShowRefund, so these never count as
        /// uninvoiced.
        /// </summary>
        private static string getCommString() {
             return " AND (T.ExpenseTypeID IS NULL OR (T.ExpenseTypeID IS NOT NULL AND (T.ExpenseTypeID<>" + ((int)Enums.ExpenseType.PaymentToCard).ToString() + " AND T.ExpenseTypeID<>" + ((int)Enums.ExpenseType.TrustCard).ToString() + ") AND T.ExpenseTypeID NOT IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ")))"; 
        }

        /// <summary>
        /// When pEntireGroup is true, pResID is used both as a group ID and as the leader's own
        /// reservation ID. When pIsConference is true, the HaveAccount filter and the group logic
        /// are both skipped.
        /// </summary>
        public static Structs.ResponseStruct GetAllowCheckOutMsg(int pResID, bool pEntireGroup, bool pIsConference)
        {
            //Note. If entire group is false must ensure that pResID is the ID of the group master/leader and the database record
            // for that supplied pResID must have ensured that Other_AccountID etc are set correctly

            Structs.ResponseStruct returnStruct = new Structs.ResponseStruct();
            // Result becomes true only once at least one folio has been read. ID is never changed
            // from -1.
            returnStruct.Result = false;
            returnStruct.ID = -1;
            returnStruct.MessageText = "";
            returnStruct.CaptionText = "";

            //Return "" if no record / error etc
            //Otherwise return "" if all ok, else return Message

            SdlVenueInfo venueObj = SdlCache.ActiveVenue;

            Structs.BillingAccountDetails thisAccount; 
            List<Structs.BillingAccountDetails> allFolios = new List<Structs.BillingAccountDetails>();

            string sqlString;                        
            // Each of these three strings collects one name per line for one warning category.
            // Their order here fixes the order of sections in the final message.
            string noInvoiceString1 = "";
            string hasOutstandingInvoicedString1 = "";
            string hasOutstandingNonInvoicedString1 = "";
            string checkResGrpPayDetailsString = "";
            // prevResID remembers the reservation of the previous row. The three account folios
            // are added only when the reservation changes, so consecutive contacts of one
            // reservation do not repeat them.
            int reservationID = -1;
            int prevResID = -1;

            try
            {
                // Column layout read below: 0 contact ID, 1 to 3 the Other, Agent and Agent2
                // account IDs, 4 contact balance, 5 to 7 the balances of those accounts, 8 contact
                // uninvoiced count, 9 to 11 the accounts' uninvoiced counts, 12 ReservationID. A
                // count of transactions not on a live invoice greater than zero means the folio is
                // not fully invoiced. When the venue uses ManageByInvoiceControl, the contact
                // count ignores transactions that have a PaymentTypeID.
                sqlString = "SELECT C.ContactID,R.Other_AccountID,R.Agent_AccountID,R.Agent2_AccountID" +
                            ",((ISNULL((" + getResTranStr("SUM(T.Amount)") + getTranStr(true, "") + "),0)))" +
                            ",((ISNULL((" + getResTranStr("SUM(T.Amount)") + getTranStr(false, "ISNULL(R.Other_AccountID,-1)") + "),0)) + (" + getAllocStr("ISNULL(R.Other_AccountID,-1)") + ")) AS BookedByAmount" +
                            ",((ISNULL((" + getResTranStr("SUM(T.Amount)") + getTranStr(false, "ISNULL(R.Agent_AccountID,-1)") + "),0)) + (" + getAllocStr("ISNULL(R.Agent_AccountID,-1)") + ")) AS PayRespAmount" +
                            ",((ISNULL((" + getResTranStr("SUM(T.Amount)") + getTranStr(false, "ISNULL(R.Agent2_AccountID,-1)") + "),0)) + (" + getAllocStr("ISNULL(R.Agent2_AccountID,-1)") + ")) AS PayResp2Amount" +
                            ",(" + getResTranStr("COUNT(*)") + getCommString() +
                                (venueObj.ManageByInvoiceControl ? " AND PaymentTypeID IS NULL" : "") +
                                " AND T.AccountID IS NULL AND T.ContactID = C.ContactID AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND x.InvoiceID IN (SELECT I.InvoiceID from SdInvoices I where i.ReservationID=r.ReservationID and I.ContactID=c.ContactID and i.IsCancelled =" + DatabaseHandler.SQLBoolean(false) + "))" +
                            ") AS ContactIsInvoiced" +
                            ",(" + getResTranStr("COUNT(*)") + getCommString() + " AND T.AccountID=ISNULL(R.Other_AccountID,-1) AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND x.InvoiceID IN (SELECT I.InvoiceID from SdInvoices I where i.ReservationID=r.ReservationID and I.AccountID=ISNULL(R.Other_AccountID,-1) and i.IsCancelled =" + DatabaseHandler.SQLBoolean(false) + "))" +
                            ") AS BookedByIsInvoiced" +
                            ",(" + getResTranStr("COUNT(*)") + getCommString() + " AND T.AccountID=ISNULL(R.Agent_AccountID,-1) AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND x.InvoiceID IN (SELECT I.InvoiceID from SdInvoices I where i.ReservationID=r.ReservationID and I.AccountID=ISNULL(R.Agent_AccountID,-1) and i.IsCancelled =" + DatabaseHandler.SQLBoolean(false) + "))" +
                            ") AS PaymentRespIsInvoiced" +
                            ",(" + getResTranStr("COUNT(*)") + getCommString() + " AND T.AccountID=ISNULL(R.Agent2_AccountID,-1) AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND x.InvoiceID IN (SELECT I.InvoiceID from SdInvoices I where i.ReservationID=r.ReservationID and I.AccountID=ISNULL(R.Agent2_AccountID,-1) and i.IsCancelled =" + DatabaseHandler.SQLBoolean(false) + "))" +
                            ") AS PaymentResp2IsInvoiced" +
                            ",R.ReservationID";
                sqlString += " FROM SxReservationContacts C INNER JOIN SdReservations R ON R.ReservationID=C.ReservationID";
                if (pIsConference)
                {
                    sqlString += " WHERE C.ReservationID=@ResID";
                }
                else
                {
                    // In SQL, AND binds tighter than OR. So in the group branch below, the
                    // IsActive test applies only to the row with ReservationID=@ResID, and group
                    // members match whatever their IsActive value.
                    sqlString += " WHERE C.HaveAccount = " + DatabaseHandler.SQLBoolean(true);
                    if (pEntireGroup)
                    {
                        sqlString += " AND C.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE (Group_ReservationID IS NOT NULL AND Group_ReservationID=@ResID) OR ReservationID=@ResID AND IsActive=" + DatabaseHandler.SQLBoolean(true) + ")";
                    }
                    else
                    {
                        sqlString += " AND C.ReservationID=@ResID";
                    }
                }

                Structs.DBParam sdlDBParam = new Structs.DBParam();

                sdlDBParam.Name = "@ResID";
                sdlDBParam.DBType = DbType.Int32;
                sdlDBParam.Value = pResID;

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);
                    db.AddParameter(sdlDBParam.Name, sdlDBParam.DBType, sdlDBParam.Value, ParameterDirection.Input);
                    using (DbDataReader res = db.ExecuteReader())
                    {
                        // With no rows, allFolios stays empty. Result then stays false and the
                        // message stays empty.
                        if ((res != null) && (res.HasRows == true))
                        {
                            while (res.Read())
                            {
                                reservationID = db.SQLGetId(res, 12);

                                thisAccount = new Structs.BillingAccountDetails();
                                thisAccount.ID = db.SQLGetId(res, 0);
                                thisAccount.Balance = db.SQLGetDecimal(res, 4);
                                // A folio counts as all invoiced when its uninvoiced count is zero
                                // or less.
                                thisAccount.IsAllInvoiced = (db.SQLGetId(res, 8) <= 0);
                                thisAccount.IsContact = true;
                                allFolios.Add(thisAccount);
                                if (prevResID != reservationID)
                                {
                                    prevResID = reservationID;
                                    // Leader Other
                                    thisAccount = new Structs.BillingAccountDetails();
                                    thisAccount.ID = db.SQLGetId(res, 1);
                                    thisAccount.Balance = db.SQLGetDecimal(res, 5);

                                    thisAccount.IsAllInvoiced = (db.SQLGetId(res, 9) <= 0);
                                    thisAccount.IsContact = false;
                                    // Only IDs greater than zero are added. Contains uses the
                                    // type's equality, so a repeated account is skipped only when
                                    // it compares equal to an entry already in the list, balance
                                    // and flags included.
                                    if ((thisAccount.ID > 0) && (!allFolios.Contains(thisAccount))) { allFolios.Add(thisAccount); }

                                    // Leader Agent Main
                                    thisAccount = new Structs.BillingAccountDetails();
                                    thisAccount.ID = db.SQLGetId(res, 2);
                                    thisAccount.Balance = db.SQLGetDecimal(res, 6);
                                    thisAccount.IsAllInvoiced = (db.SQLGetId(res, 10) <= 0);
                                    thisAccount.IsContact = false;
                                    if ((thisAccount.ID > 0) && (!allFolios.Contains(thisAccount))) { allFolios.Add(thisAccount); }

                                    // Leader Agent 2
                                    thisAccount = new Structs.BillingAccountDetails();
                                    thisAccount.ID = db.SQLGetId(res, 3);
                                    thisAccount.Balance = db.SQLGetDecimal(res, 7);
                                    thisAccount.IsAllInvoiced = (db.SQLGetId(res, 11) <= 0);
                                    thisAccount.IsContact = false;
                                    if ((thisAccount.ID > 0) && (!allFolios.Contains(thisAccount))) { allFolios.Add(thisAccount); }
                                }
                            }
                        }
                    }
                }

                if (allFolios.Count>0)
                {
                    // Check Balance
                    returnStruct.Result = true;
                    
                    foreach (Structs.BillingAccountDetails checkInvoicedAccount in allFolios)
                    {
                        // Cases, in order. A non-zero balance with uninvoiced transactions is
                        // always reported. A non-zero balance that is fully invoiced is reported
                        // only when the venue disallows check-out with a balance. A zero balance
                        // with uninvoiced transactions is reported only when the venue disallows
                        // check-out without an invoice. A zero balance that is fully invoiced adds
                        // nothing. For example, balance 150 with count 0 and
                        // AllowCheckOutWithBalance true produces no warning.
                        if (!SdlCache.IsZero(checkInvoicedAccount.Balance) && !checkInvoicedAccount.IsAllInvoiced)
                        {
                            // Has Balance but not all on invoice
                            if (checkInvoicedAccount.IsContact)
                            {
                                noInvoiceString1 += SdlContact.GetNameSurname(checkInvoicedAccount.ID);
                            }
                            else
                            {
                                noInvoiceString1 += GarletorAccount.GetName(checkInvoicedAccount.ID);
                            }
                            noInvoiceString1 += "\n";
                        }
                        else if ((!SdlCache.IsZero(checkInvoicedAccount.Balance) && checkInvoicedAccount.IsAllInvoiced) && (!venueObj.AllowCheckOutWithBalance))
                        {
                            // Has Balance and all on invoice
                            if (checkInvoicedAccount.IsContact)
                            {
                                hasOutstandingInvoicedString1 += SdlContact.GetNameSurname(checkInvoicedAccount.ID);
                            }
                            else
                            {
                                hasOutstandingInvoicedString1 += GarletorAccount.GetName(checkInvoicedAccount.ID);
                            }
                            hasOutstandingInvoicedString1 += "\n";
                        }
                        else if ((SdlCache.IsZero(checkInvoicedAccount.Balance) && !checkInvoicedAccount.IsAllInvoiced) && (!venueObj.AllowCheckOutWithoutInvoice))
                        {
                            if (checkInvoicedAccount.IsContact)
                            {
                                hasOutstandingNonInvoicedString1 += SdlContact.GetNameSurname(checkInvoicedAccount.ID);
                            }
                            else
                            {
                                hasOutstandingNonInvoicedString1 += GarletorAccount.GetName(checkInvoicedAccount.ID);
                            }
                            hasOutstandingNonInvoicedString1 += "\n";
                        }
                    }

                    // Only non-empty categories get a heading. The first category is followed by
                    // an extra blank line. The closing question is appended whenever any category
                    // has names.
                    if (!String.IsNullOrEmpty(noInvoiceString1) || !String.IsNullOrEmpty(hasOutstandingInvoicedString1) || !String.IsNullOrEmpty(hasOutstandingNonInvoicedString1))
                    {
                        // If get here you may need to display a message and see if want to check out
                        if (!String.IsNullOrEmpty(noInvoiceString1))
                        {
                            checkResGrpPayDetailsString += "The following accounts have an amount outstanding and there are transactions that are not on an invoice for:\n";
                            checkResGrpPayDetailsString += noInvoiceString1 + "\n";
                        }

                        if (!String.IsNullOrEmpty(hasOutstandingInvoicedString1))
                        {
                            checkResGrpPayDetailsString += "The following accounts have an amount outstanding for:\n";
                            checkResGrpPayDetailsString += hasOutstandingInvoicedString1;
                        }
                        if (!String.IsNullOrEmpty(hasOutstandingNonInvoicedString1))
                        {
                            checkResGrpPayDetailsString += "The following accounts have transactions that are not on an invoice for:\n";
                            checkResGrpPayDetailsString += hasOutstandingNonInvoicedString1;
                        }
                        checkResGrpPayDetailsString += "\nChange Status to Active Out ?";
                    }
                }
            }
            catch
            { checkResGrpPayDetailsString = ""; }
            // Any exception in the try block clears the message but leaves Result unchanged. A
            // failure after folios were read, such as a failed name lookup, therefore returns
            // Result true with an empty MessageText.
            returnStruct.MessageText = checkResGrpPayDetailsString;
            return returnStruct;
        }
    }
}
