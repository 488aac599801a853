/*
 * Extends SdhTransaction with operations that move existing transactions between reservations
 * (folios), contacts, accounts and point-of-sale tabs, and with lookups of invoice links and
 * per-reservation transaction IDs. Most moves load a transaction, change its ownership fields,
 * then persist it through EditTransaction with a reason string that records what changed. Copies
 * and splits instead clear TransactionID to -1 and call SaveNew, so a new row is written.
 * Read-only helpers build SQL text by concatenating integer IDs and run it on a handler from
 * DatabaseHandler.GetDatabaseHandler, wrapping any failure in a new Exception that keeps the
 * original as inner. The channel check deserializes a venue's channel settings through a
 * type-restricting binder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using System.Data;
using System.IO;
using System.Data.Common;
using LANREVO;
using SBase;
using System.Xml.Serialization;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        /// <summary>
        /// Limits which types BinaryFormatter may build when reading venue channel settings. A type
        /// is allowed only if it, or its array element type, comes from the assembly that declares
        /// SdlVenueChannel.SaveCommsStruct, is a primitive, or is string, decimal or DateTime.
        /// </summary>
        private sealed class SaveCommsBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unresolvable name yields null and falls through to
                // the SerializationException below rather than raising a load error here.
                Type rType = Type.GetType(typeName + ", " + assemblyName, false);
                if (rType != null)
                {
                    // For arrays the element type is checked, so SaveCommsStruct[] passes because
                    // its element comes from the allowed assembly.
                    Type rElement = rType.IsArray ? rType.GetElementType() : rType;
                    if (rElement.Assembly == typeof(SdlVenueChannel.SaveCommsStruct).Assembly || rElement.IsPrimitive || rElement == typeof(string) || rElement == typeof(decimal) || rElement == typeof(DateTime))
                    {
                        return rType;
                    }
                }
                // Anything not returned above, including unresolved names, aborts deserialization.
                throw new System.Runtime.Serialization.SerializationException("Unexpected type " + typeName);
            }
        }

        /// <summary>
        /// Returns the SaveComms flag for this transaction's reservation channel. It returns false
        /// in each of these cases: no reservation, no channel for it, a channel that SdlCache does
        /// not report as online, a failed settings fetch, or no entry matching the channel ID.
        /// </summary>
        public bool SaveChannelComms()
        {
            if (ReservationID <= 0)
            {
                return false;
            }
            int rChannelID = SdhReservation.GetChannelID(ReservationID);
            if(rChannelID <= 0)
            {
                return false;
            }
            if(!SdlCache.IsOnlineChannel(rChannelID))
            {
                return false;
            }
            byte[] rRetBytes;
            // The venue's channel settings arrive as a serialized byte array, and the out buffer
            // is only read when the call reports success.
            if (SdlCache.PMS2WEB.GetVenueChannelsSaveComms(VenueID, out rRetBytes))
            {
                List<SdlVenueChannel.SaveCommsStruct> rSaveComms = null;
                using (MemoryStream rInputStream = new MemoryStream(rRetBytes))
                {
                    var rBF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The binder must be set before Deserialize so that every type in the stream
                    // is vetted by SaveCommsBinder.
                    rBF.Binder = new SaveCommsBinder();
                    // The stream must hold a SaveCommsStruct array at its root. Any other root
                    // type makes this cast throw, and that exception is not caught here.
                    rSaveComms = ((SdlVenueChannel.SaveCommsStruct[])rBF.Deserialize(rInputStream)).ToList();
                }
                if (!SdlCache.ListIsNullOrEmpty<SdlVenueChannel.SaveCommsStruct>(rSaveComms))
                {
                    // This is a linear scan: the first entry whose ChannelID equals the
                    // reservation's channel decides the result, so later duplicates are ignored.
                    // Example: entries for channels 4 and 7 with rChannelID 7 return the second
                    // entry's SaveComms.
                    for (int i = 0; i < rSaveComms.Count; i++)
                    {
                        if (rSaveComms[i].ChannelID == rChannelID)
                        {
                            return rSaveComms[i].SaveComms;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Static shortcut that discards the invoice ID.
        /// </summary>
        public static bool IsInvoiced(int pTranID)
        {
            return IsOnInvoice(pTranID);
        }

        /// <summary>
        /// pInvoiceID is -1 when the transaction has no active invoice link.
        /// </summary>
        public static bool IsOnInvoiceNumber(int pTranID, out int pInvoiceID)
        {
            return IsOnInvoice(pTranID, out pInvoiceID);
        }

        #region "Invoicing"

        /// <summary>
        /// Instance form for the loaded transaction. An unsaved one (TransactionID &lt;= 0) is
        /// reported as not invoiced without any database call.
        /// </summary>
        public bool IsInvoiced()
        {
            if (TransactionID <= 0)
            {
                return false;
            }
            int rInvoiceID = 0;
            return SdhTransaction.IsOnInvoice(TransactionID, out rInvoiceID);
        }

        public static bool IsOnInvoice(int pTransactionID)
        {
            if (pTransactionID <= 0)
            {
                return false;
            }
            int rInvoiceID = 0;
            return IsOnInvoice(pTransactionID, out rInvoiceID);
        }

        /// <summary>
        /// Looks up the invoice holding pTranID through a non-cancelled SxInvoiceTransaction link.
        /// pInvoiceID is set to -1 first, so a missing row or a DBNull leaves it at -1 and the
        /// method returns false. Database failures are rethrown wrapped.
        /// </summary>
        public static bool IsOnInvoice(int pTranID, out int pInvoiceID)
        {
            pInvoiceID = -1;
            if (pTranID <= 0)
            {
                return false;
            }

            try
            {
                string rWhere = "";
                string rLookupQuery = "";

                rWhere = "INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                    " WHERE SxInvoiceTransaction.TransactionID=" + pTranID.ToString() +
                    " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);

                rLookupQuery = "SELECT SdInvoices.InvoiceID FROM SdInvoices " + rWhere;

                object rInvoiceID;

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    rDB.CreateCommand(rLookupQuery, null);

                    // ExecuteScalar takes the first column of the first row, so if more than one
                    // active link exists, only that one is reported.
                    rInvoiceID = rDB.ExecuteScalar();
                    if (rInvoiceID != null && rInvoiceID != DBNull.Value)
                    {
                        // This is an unboxing cast, so the provider must return InvoiceID as a
                        // 32-bit int.
                        pInvoiceID = (int)rInvoiceID;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not get details", ex);
            }

            // Example: a link to invoice 52 gives pInvoiceID 52 and true; no link leaves -1 and
            // returns false.
            return (pInvoiceID > 0);
        }

        #region Stock Summary Helper Functions

        /// <summary>
        /// True when at least one ID in pTranIDs has a non-cancelled invoice link. The IDs are
        /// joined by commas into an IN list, and Utils.RowsExist tests SxInvoiceTransaction with
        /// the WHERE clause built here.
        /// </summary>
        public static bool IsAnyOnInvoice(List<int> pTranIDs)
        {
            return Utils.RowsExist("SxInvoiceTransaction", "TransactionID", " WHERE TransactionID IN (" + String.Join(",", pTranIDs.Select(x => x.ToString()).ToArray()) + ") AND IsCancelled=" + DatabaseHandler.SQLBoolean(false));
        }

        /// <summary>
        /// Returns the subset of pTranIDs that have a non-cancelled invoice link rather than a
        /// single flag, so callers compare it with their input. An empty input, or any ID &lt;= 0,
        /// returns an empty list without querying.
        /// </summary>
        public static List<int> IsAllOnInvoice(List<int> pTranIDs)
        {
            List<int> rInvTranIDs = new List<int>();

            if (pTranIDs.Count <= 0 || pTranIDs.Any(T => T <= 0))
            {
                return rInvTranIDs;
            }

            try
            {
                string rWhere = "";
                string rQuery = "";

                rWhere = "INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                    " WHERE SxInvoiceTransaction.TransactionID IN(" + String.Join(", ", pTranIDs.Select(x => x.ToString()).ToArray()) + ")" +
                    " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false);

                // The query yields one row per active link, so a transaction linked to two
                // invoices appears twice in the result.
                rQuery = "SELECT SxInvoiceTransaction.TransactionID FROM SdInvoices " + rWhere;

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    rDB.CreateCommand(rQuery, null);

                    using (DbDataReader rDR = rDB.ExecuteReader())
                    {
                        while (rDR.Read())
                        {
                            rInvTranIDs.Add(rDB.SQLGetId(rDR, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check if all trans invoiced", ex);
            }

            return rInvTranIDs;
        }

        #endregion Stock Summary Helper Functions

        /// <summary>
        /// Uses the active venue from SdlCache and the Active status.
        /// </summary>
        public static string CheckTransactionQuery()
        {
            return CheckTransactionQuery(Enums.TransactionStatus.Active, SdlCache.ActiveVenue.VenueID);
        }

        /// <summary>
        /// Builds a SQL fragment to append after an existing WHERE condition on SdTransactions,
        /// since each branch begins with " AND". Every branch filters on VenueID; the branches
        /// differ in cancellation, transfer flag and credit-note link. Example: Transferred with
        /// venue 3 gives the Cancel_TransactionID IS NULL test, IsTransferred set to the true
        /// literal from DatabaseHandler.SQLBoolean, and VenueID=3.
        /// </summary>
        public static string CheckTransactionQuery(Enums.TransactionStatus pStatus, int pVenueID)
        {
            string rWhere = "";

            switch (pStatus)
            {
                case Enums.TransactionStatus.Active:
                    rWhere = " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(false) +
                        " AND SdTransactions.VenueID=" + pVenueID.ToString();
                    break;

                // InActive matches any cancelled transaction at the venue regardless of its
                // transfer flag, whereas Reversed also requires the flag to be false.
                case Enums.TransactionStatus.InActive:
                    rWhere = " AND SdTransactions.Cancel_TransactionID IS NOT NULL" +
                        " AND SdTransactions.VenueID=" + pVenueID.ToString();
                    break;

                case Enums.TransactionStatus.Reversed:
                    rWhere = " AND SdTransactions.Cancel_TransactionID IS NOT NULL" +
                        " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(false) +
                        " AND SdTransactions.VenueID=" + pVenueID.ToString();
                    break;

                case Enums.TransactionStatus.OnCreditNote:
                    rWhere = " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(false) +
                        " AND SdTransactions.CreditNoteID IS NOT NULL" +
                        " AND SdTransactions.VenueID=" + pVenueID.ToString();
                    break;

                case Enums.TransactionStatus.Transferred:
                    rWhere = " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdTransactions.VenueID=" + pVenueID.ToString();
                    break;

                // Any other status selects active, untransferred transactions that are not on a
                // credit note.
                default:
                    rWhere = " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(false) +
                        " AND SdTransactions.CreditNoteID IS NULL" +
                        " AND SdTransactions.VenueID=" + pVenueID.ToString();
                    break;
            }

            return rWhere;
        }

        /// <summary>
        /// Reissues a transaction on a credit note. The original is cancelled through a separate
        /// instance, then this instance is reloaded from the same ID, its amount and Tax1 are
        /// negated, and it is saved as a new credit-note transaction. Returns false if the ID is
        /// not positive, the cancel fails or the reload fails.
        /// </summary>
        public bool SaveCreditNoteTransactions(int pCreditNoteID, int pTransactionID, int pActiveUserID)
        {
            bool rSaved = false;
            if (pTransactionID <= 0)
            {
                return rSaved;
            }

            //Cancel invoice transaction
            if (cancelCreditNoteTransactions(pCreditNoteID, pTransactionID, pActiveUserID))
            {
                // Loading replaces this instance's fields, so any unsaved state on it is discarded
                // here.
                if (this.Load(pTransactionID))
                {
                    mCreditNoteID = pCreditNoteID;
                    // Flips the sign: for example, Amount 100 and Tax1 15 become -100 and -15 on
                    // the credit-note entry.
                    mAmount = -mAmount;
                    mTax1 = -mTax1;
                    rSaved = SaveNewCreditNoteTransactions(mAccountID, mReservationID, mProductID, mPaymentTypeID, false, pActiveUserID);
                }
            }

            return rSaved;
        }

        /// <summary>
        /// Cancels pTransactionID using a fresh Income instance, so the caller's instance is
        /// untouched. Both IDs must be positive, and the fixed reason text is recorded with the
        /// cancellation.
        /// </summary>
        private bool cancelCreditNoteTransactions(int pCreditNoteID, int pTransactionID, int pActiveUserID)
        {
            bool rSuccess = false;
            if (pCreditNoteID <= 0)
            {
                return rSuccess;
            }

            if (pTransactionID <= 0)
            {
                return rSuccess;
            }

            SdhTransaction rTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            if (rTrans.Load(pTransactionID))
            {
                rSuccess = rTrans.cancelTransaction("Credit Note Updated", false, pActiveUserID, false, -1, false, true);
            }

            return rSuccess;
        }

        #endregion "Invoicing"

        /// <summary>
        /// Collects the IDs of a reservation's transactions that have no Cancel_TransactionID. It
        /// returns null rather than an empty list when there are none, so callers must check for
        /// null.
        /// </summary>
        public static List<int> GetResTransIDs(int pResID)
        {
            List<int> rTranIDs = null;
            
            string rLookupQuery = "";
            string rWhere = "";

            try
            {
                rTranIDs = new List<int>();

                rWhere = " WHERE ReservationID=" + pResID.ToString() + " AND Cancel_TransactionID IS NULL";

                rLookupQuery = "SELECT TransactionID FROM SdTransactions" + rWhere;

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    rDB.CreateCommand(rLookupQuery, null);

                    using (DbDataReader rDR = rDB.ExecuteReader())
                    {
                        while (rDR.Read())
                        {
                            rTranIDs.Add(rDB.SQLGetId(rDR, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load transactions", ex);
            }

            if (rTranIDs.Count > 0)
            {
                return rTranIDs;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Returns the earliest DateCreated among non-cancelled transactions for the reservation
        /// and product. With no matching rows, MIN yields NULL and the result is today's date, so
        /// today can mean either a real date or no transactions at all.
        /// </summary>
        public static DateTime GetFirstAccomTranDate(int pResID, int prodID)
        {

            DateTime rTranDate = DateTime.Today;

            string rLookupQuery = "";

            try
            {
                //Always supply the room because adhoc charges are allocated against the room
                rLookupQuery = "SELECT MIN(DateCreated) FROM SdTransactions" +
                    " WHERE ReservationID=" + pResID.ToString() +
                    " AND ProductID=" + prodID.ToString() +
                    " AND Cancel_TransactionID IS NULL";

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    rDB.CreateCommand(rLookupQuery, null);

                    using (DbDataReader rDR = rDB.ExecuteReader())
                    {
                        if (rDR.Read())
                        {
                            rTranDate = (rDR.IsDBNull(0) ? DateTime.Today : rDR.GetDateTime(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load transactions", ex);
            }

            return rTranDate;
        }

        /// <summary>
        /// Moves a transaction to a reservation without treating it as a conference.
        /// </summary>
        public static void TransferTrans(int pTranID, int pResID, int pActiveUserID)
        {
            TransferTrans(pTranID, pResID, false, pActiveUserID);
        }

        /// <summary>
        /// Moves one transaction to reservation pResID and reassigns who pays. Unless it is a
        /// commission expense, the contact and account are cleared and then refilled from the
        /// reservation's payment responsibility. Nothing happens when either ID is not positive.
        /// </summary>
        public static void TransferTrans(int pTranID, int pResID, bool pIsConf, int pActiveUserID)
        {
            if (pResID <= 0)
            {
                return;
            }

            if (pTranID <= 0)
            {
                return;
            }

            SdhTransaction rTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            rTrans.Load(pTranID);
            if (rTrans.PaymentTypeID > 0)
            {
                // Payment lines lose their link to the reservation they were first taken on.
                rTrans.OriginalReservationID = -1;
            }
            // When pIsConf is set, pResID is recorded as the conference reservation; otherwise any
            // previous conference link is cleared to -1.
            if (pIsConf)
            {
                rTrans.ConfResID = pResID;
            }
            else
            {
                rTrans.ConfResID = -1;
            }

            // if expense type is commission, then do not update contact id and account id
            if (rTrans.ExpenseTypeID != (int)Enums.eExpenseType.Commission)
            {
                rTrans.ContactID = -1;
                rTrans.AccountID = -1;
                Structs.PaymentResponsibility rResp = SdhReservation.GetPaymentResponsibility(pResID);
                // A responsibility ID of zero or less means the contact pays, so only ContactID is
                // set; a positive ID is an account, so only AccountID is set. Example: ID 0 with
                // ContactID 81 gives ContactID 81 and AccountID -1.
                if (rResp.PaymentResponsibilityID <= 0)
                {
                    rTrans.ContactID = rResp.ContactID;
                }
                else
                {
                    rTrans.AccountID = rResp.PaymentResponsibilityID;
                }
            }

            rTrans.IsCashSale = false;
            rTrans.ReservationID = pResID;
            // The reason text records the new folio number with the edit.
            rTrans.EditTransaction("Folio changed to " + pResID.ToString(), pActiveUserID, true, false, -1, true);
        }

        /// <summary>
        /// Writes each transaction's ProcessMessage back to SdTransactions on one database handler,
        /// recreating the parameterized command for each item. It stops at the first update that
        /// affects no row and returns true only if every item was updated; an empty list returns
        /// true. Errors are logged through Utils.WriteLog and rethrown wrapped.
        /// </summary>
        public bool UpdateTransProcessMessage(List<SdhTransaction> pTrans)
        {
            int rTranUpdates = 0;

            string rLookupQuery = "";

            try
            {
                rLookupQuery = "UPDATE SdTransactions SET ProcessMessage=@ProcessMessage WHERE TransactionID=@TransactionID";

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    if (pTrans != null && pTrans.Count > 0)
                    {
                        for (int i = 0; i < pTrans.Count; i++)
                        {
                            rDB.CreateCommand(rLookupQuery, null);

                            rDB.AddParameter("@ProcessMessage", DbType.String, Utils.SQLStringPar(pTrans[i].ProcessMessage, true), ParameterDirection.Input);
                            rDB.AddParameter("@TransactionID", DbType.String, pTrans[i].TransactionID, ParameterDirection.Input);

                            // Example: with three items where the second matches no row, the count
                            // ends at 1, so the result is false and the third item is never
                            // written.
                            if (rDB.ExecuteNonQuery() <= 0)
                            {
                                break;
                            }
                            else
                            {
                                rTranUpdates += 1;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Both);
                throw new Exception("Could not update transactions' process message", ex);
            }

            return rTranUpdates == pTrans.Count;
        }

        /// <summary>
        /// Reassigns a transaction's contact and account without changing its reservation. At least
        /// one of the two must be positive; the other is stored as passed, so -1 detaches it.
        /// </summary>
        public static void TransferTrans(int pTranID, int pContactID, int pAccountID, int pActiveUserID)
        {
            if (pContactID <= 0 && pAccountID <= 0)
            {
                return;
            }

            if (pTranID <= 0)
            {
                return;
            }

            SdhTransaction rTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            rTrans.Load(pTranID);
            if (rTrans.PaymentTypeID > 0)
            {
                rTrans.OriginalReservationID = -1;
            }
            rTrans.ContactID = pContactID;
            rTrans.AccountID = pAccountID;
            rTrans.EditTransaction("Account / Contact changed", pActiveUserID, true, false, -1, true);
        }

        /// <summary>
        /// Convenience overload that always updates stock.
        /// </summary>
        public static void TransferTrans(int pTranID, int pContactID, int pAccountID, int pResID, int pActiveUserID)
        {
            TransferTrans(pTranID, pContactID, pAccountID, pResID, pActiveUserID, true);
        }

        /// <summary>
        /// Wraps the single ID in a list and forwards with pExcludeLevies false.
        /// </summary>
        public static void TransferTrans(int pTranID, int pContactID, int pAccountID, int pResID, int pActiveUserID, bool pUpdateStock, int pOriginator_UserID = -1, string pTermno = "")
        {
            TransferTrans(new List<int>() { pTranID }, pContactID, pAccountID, pResID, pActiveUserID, pUpdateStock, pOriginator_UserID, false, pTermno);
        }

        /// <summary>
        /// Batch forward with levies included.
        /// </summary>
        public static void TransferPOSTrans(List<int> pTranIDs, int pContactID, int pAccountID, int pResID, int pActiveUserID, bool pUpdateStock, int pOriginator_UserID = -1, string pTermno = "")
        {
            TransferTrans(pTranIDs, pContactID, pAccountID, pResID, pActiveUserID, pUpdateStock, pActiveUserID, false, pTermno);
        }

        /// <summary>
        /// Moves a batch of transactions to reservation pResID and sets contact, account,
        /// originator and terminal on each, building a reason that lists only the fields that
        /// actually change. Transactions are loaded in ascending ID order, which the levy relinking
        /// below depends on. A loaded transaction with an ID &lt;= 0 ends the whole method, leaving
        /// later ones unprocessed.
        /// </summary>
        public static void TransferTrans(List<int> pTranIDs, int pContactID, int pAccountID, int pResID, int pActiveUserID, bool pUpdateStock, int pOriginator_UserID = -1, bool pExcludeLevies = false, string pTermno = "")
        {
            if (pResID <= 0 || pTranIDs.Count <= 0)
            {
                return;
            }
            SdhTransaction rTrans = new SdhTransaction(Enums.TransactionTypes.Income);

            // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks.
            List<SdhTransaction> rTrans_List = rTrans.LoadTransactions("WITH (NOLOCK) WHERE SdTransactions.TransactionID IN (" + String.Join(", ", pTranIDs.Select(x => x.ToString()).ToArray()) + ") ORDER BY SdTransactions.TransactionID ASC");
            int rRoomTransID = -1;
            foreach (SdhTransaction rTran in rTrans_List)
            {
                if (rTran.TransactionID <= 0)
                {
                    return;
                }

                if (rTran.PaymentTypeID > 0)
                {
                    rTran.OriginalReservationID = -1;
                }
                if (pResID > 0)
                {
                    rTran.IsCashSale = false;
                    // A conference reservation also becomes the transaction's conference link;
                    // otherwise ConfResID stays as loaded.
                    if (SdhReservation.IsConferenceReservation(pResID))
                    {
                        rTran.ConfResID = pResID;
                    }
                }
                // Example: moving from folio 10 to 12 with a new contact gives "Folio changed from
                // 10 to 12 / Contact changed from ..." with both names; if nothing differs, the
                // reason stays empty.
                string rReason = "";
                if (rTran.ReservationID != pResID)
                {
                    rReason += "Folio changed from " + rTran.ReservationID.ToString() + " to " + pResID.ToString();
                }
                if (rTran.ContactID != pContactID)
                {
                    if (!String.IsNullOrEmpty(rReason))
                    {
                        rReason += " / ";
                    }
                    // A non-positive new contact is described as removal from the old one.
                    if (pContactID > 0)
                    {
                        rReason += "Contact changed from " + SdlContact.GetNameSurname(rTran.ContactID) + " to " + SdlContact.GetNameSurname(pContactID);
                    }
                    else
                    {
                        rReason += "Removed from contact " + SdlContact.GetNameSurname(rTran.ContactID);
                    }
                }
                if (rTran.AccountID != pAccountID)
                {
                    if (!String.IsNullOrEmpty(rReason))
                    {
                        rReason += " / ";
                    }
                    if (pAccountID > 0)
                    {
                        rReason += "Account changed to " + GarletorAccount.GetName(pAccountID) + " from " + GarletorAccount.GetName(rTran.AccountID);
                    }
                    else
                    {
                        rReason += "Removed from account " + GarletorAccount.GetName(rTran.AccountID);
                    }
                }
                rTran.ReservationID = pResID;
                rTran.ContactID = pContactID;
                rTran.AccountID = pAccountID;
                rTran.Originator_UserID = pOriginator_UserID;
                rTran.TerminalID = pTermno;
                // A levy line with no product that already has a source transaction is re-pointed
                // at the latest product transaction processed earlier in this batch. Example: IDs
                // 20 (product) and 21 (levy) make 21's source 20. A levy processed before any
                // product keeps its source.
                if (rTran.LevyID > 0 && rTran.LevySource_TransactionID > 0 && rTran.ProductID <= 0 && rRoomTransID > 0)
                {
                    rTran.LevySource_TransactionID = rRoomTransID;
                }
                rTran.EditTransaction(rReason, pActiveUserID, pUpdateStock, pExcludeLevies, -1, true);
                // Only product transactions become the source for later levies, and the ID is read
                // after the edit.
                if (rTran.ProductID > 0)
                {
                    rRoomTransID = rTran.TransactionID;
                }
            }

        }

        /// <summary>
        /// Creates a new transaction carrying pPerc percent of this one's value for another contact
        /// or account; the original row is not changed here. It needs a positive percentage and at
        /// least one positive payer ID. Returns SaveNew's result, or false when the reload fails.
        /// </summary>
        public bool Split(float pPerc, int pContactID, int pAccountID, short pQty, DateTime pDateArrival, DateTime pDateDeparture, int pActiveUserID, bool pForceLongStayRule, bool pIsFirstTran)
        {
            if (pContactID <= 0 && pAccountID <= 0)
            {
                return false;
            }
            if (pPerc <= 0)
            {
                return false;
            }
            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);
            if (rTran.Load(mTransactionID))
            {
                // The base is AmountInclLevies when non-zero, otherwise Amount, and pPerc/100 is
                // computed as a float before widening to decimal. Example: AmountInclLevies 200
                // with pPerc 25 gives Amount 50.
                rTran.Amount = (rTran.AmountInclLevies != 0 ? rTran.AmountInclLevies : rTran.Amount) * (decimal)(pPerc / 100);

                // A quantity of 1 or less collapses to a single unit priced at the whole amount.
                // With a larger quantity the amount is divided: 50 over quantity 2 gives UnitPrice
                // 25.
                if (pQty > 1)
                {
                    rTran.Quantity = pQty;
                    rTran.UnitPrice = (rTran.Amount / pQty);
                }
                else
                {
                    rTran.Quantity = 1;
                    rTran.UnitPrice = rTran.Amount;
                }
                // The tax source follows the kind of line: the product type for product lines, the
                // levy for levy lines, and the expense type for expense lines. A line with none of
                // these keeps its loaded tax fields.
                List<Structs.TaxInfo> rTaxInfo = null;
                if (rTran.ProductID > 0)
                {
                    rTaxInfo = SdhTaxes.GetTaxInfos(SdhProducts.GetProductTypeID(rTran.ProductID), rTran.ReservationID);
                }
                else if (rTran.LevyID > 0)
                {
                    rTaxInfo = SdhTaxes.GetLevyTaxInfos(rTran.LevyID);
                }
                else if (rTran.ExpenseTypeID > 0)
                {
                    rTaxInfo = SdhTaxes.GetExpenseTaxInfos(rTran.ExpenseTypeID);
                }

                if (rTaxInfo != null)
                {
                    for (int i = 0; i < rTaxInfo.Count; i++)
                    {
                        // Only the first tax entry is used, and only when it is active, so a split
                        // recalculates Tax1 at most.
                        if ((i == 0) && (rTaxInfo[i].mIsActive))
                        {
                            rTran.Tax1ID = rTaxInfo[i].mTaxID;
                            bool rIsLongStay;
                            string rTaxLabel = rTran.TaxLabel;
                            // CalcTax receives the split amount, quantity, stay dates and
                            // long-stay rule. It returns the tax, reports the long-stay outcome
                            // and can rewrite the label through its ref parameter.
                            rTran.Tax1 = CalcTax(rTran.Amount, rTaxInfo[i].mTaxID, rTran.ProductID, rTran.RateNameID, pDateArrival, pDateDeparture, out rIsLongStay, pForceLongStayRule, ref rTaxLabel, rTran.Quantity);
                            rTran.Tax1Perc = rTaxInfo[i].mPercentage;
                            rTran.IsLongStay = rIsLongStay;
                            rTran.TaxLabel = rTaxLabel;
                        }
                    }
                }

                // Clearing the ID makes SaveNew insert a new row, and ValueChanged and FromSplit
                // mark the copy before saving.
                rTran.TransactionID = -1;
                rTran.ContactID = pContactID;
                rTran.AccountID = pAccountID;
                rTran.ValueChanged = true;
                rTran.FromSplit = true;
                return rTran.SaveNew(rTran.AccountID, rTran.ReservationID, rTran.ProductID, rTran.PaymentTypeID, rTran.IsCashSale, pActiveUserID);
            }
            return false;
        }

        /// <summary>
        /// Inserts a copy of a loaded transaction by clearing its ID and calling SaveNew. Returns
        /// the new ID, or -1 when the input ID is not positive, the load fails or the save fails.
        /// </summary>
        public static int MakeCopy(int pTranID, int pActiveUserID)
        {
            int rTranID = -1;
            if (pTranID <= 0)
            {
                return rTranID;
            }
            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);
            if (rTran.Load(pTranID))
            {
                rTran.TransactionID = -1;
                if (rTran.SaveNew(rTran.AccountID, rTran.ReservationID, rTran.ProductID, rTran.PaymentTypeID, rTran.IsCashSale, pActiveUserID))
                {
                    rTranID = rTran.TransactionID;
                }
            }
            return rTranID;
        }

        /// <summary>
        /// Moves one transaction to a reservation by setting the backing fields directly, then
        /// saves through the shorter EditTransaction overload. A conference reservation also
        /// becomes the conference link, while contact and account are left unchanged.
        /// </summary>
        public static void TransferToReservation(int pTranID, int pResID, int pActiveUserID, int pOriginator_UserID = -1)
        {
            if (pResID <= 0)
            {
                return;
            }

            if (pTranID <= 0)
            {
                return;
            }

            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);
            rTran.Load(pTranID);
            if (rTran != null)
            {
                if (SdhReservation.IsConferenceReservation(pResID))
                {
                    rTran.ConfResID = pResID;
                }
                rTran.IsCashSale = false;
                rTran.mReservationID = pResID;
                rTran.mOriginator_UserID = pOriginator_UserID;
                rTran.EditTransaction("Folio changed to " + pResID.ToString(), pActiveUserID);
            }
        }

        public static void TransferToAccount(int pTranID, int pAccID, int pActiveUserID)
        {
            TransferToAccount(pTranID, pAccID, pActiveUserID, true);
        }

        /// <summary>
        /// Wraps the single ID in a list with levies included.
        /// </summary>
        public static void TransferToAccount(int pTranID, int pAccID, int pActiveUserID, bool pUpdateStock, int pOriginator_UserID = -1)
        {       
            TransferToAccount(new List<int>() { pTranID }, pAccID, pActiveUserID, pUpdateStock, false, pOriginator_UserID);
        }

        /// <summary>
        /// Gives every loaded transaction in pTranIDs the account pAccID through UpdateAccountID.
        /// The selection here filters only by ID, and rows whose loaded ID is not positive are
        /// skipped.
        /// </summary>
        public static void TransferToAccount(List<int> pTranIDs, int pAccID, int pActiveUserID, bool pUpdateStock, bool pExcludeLevies, int pOriginator_UserID = -1, string pTermno = "")
        {
            if (pAccID <= 0)
            {
                return;
            }
            if (pTranIDs.Count <= 0)
            {
                return;
            }

            SdhTransaction rTranMain = new SdhTransaction(Enums.TransactionTypes.Income);
            List<SdhTransaction> rTrans_List = rTranMain.LoadTransactions("WHERE SdTransactions.TransactionID IN (" + String.Join(", ", pTranIDs.Select(x => x.ToString()).ToArray()) + ")");

            foreach (SdhTransaction rTran in rTrans_List)
            {
                if (rTran.TransactionID > 0)
                {
                    rTran.UpdateAccountID(pAccID, pActiveUserID, pUpdateStock, pExcludeLevies, pOriginator_UserID);
                }
            }
        }

        /// <summary>
        /// Points every non-cancelled transaction of conference pConfID at the given account and
        /// contact and clears the cash-sale flag. A single instance is reloaded for each row read,
        /// so each edit carries only that row's data.
        /// </summary>
        public static void SetAllPayRespID(int pConfID, int pPayRespAccountID, int pPayRespContactID, int pActiveUserID)
        {
            if (pConfID <= 0)
            {
                return;
            }

            string rLookupQuery = "";

            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);

            try
            {
                rLookupQuery = "SELECT TransactionID FROM SdTransactions WHERE Conf_ReservationID=" + pConfID.ToString() + " AND Cancel_TransactionID IS NULL";

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    rDB.CreateCommand(rLookupQuery, null);

                    using (DbDataReader rDR = rDB.ExecuteReader())
                    {
                        while (rDR.Read())
                        {
                            if (rTran.Load(rDB.SQLGetId(rDR, 0)))
                            {
                                rTran.IsCashSale = false;
                                rTran.AccountID = pPayRespAccountID;
                                rTran.ContactID = pPayRespContactID;
                                rTran.EditTransaction("Account charged to " + GarletorAccount.GetName(pPayRespAccountID), pActiveUserID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not change transactions", ex);
            }
        }

        /// <summary>
        /// Moves one transaction to POS tab pTabID by setting the backing field and saving. Both
        /// IDs must be positive.
        /// </summary>
        public static void ChangePOSID(int pTranID, int pTabID, int pActiveUserID)
        {
            if (pTabID <= 0)
            {
                return;
            }

            if (pTranID <= 0)
            {
                return;
            }

            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);
            rTran.Load(pTranID);
            if (rTran != null)
            {
                rTran.mPosTabID = pTabID;
                rTran.EditTransaction("POS Tab changed", pActiveUserID);
            }
        }

        /// <summary>
        /// Reassigns the account of every non-cancelled commission expense on reservation pResID to
        /// pAccountID, with one UpdateAccountID call per transaction.
        /// </summary>
        public static void ChangeCommTransResponsibility(int pResID, int pAccountID, int pActiveUserID)
        {
            if (pResID <= 0)
            {
                return;
            }

            if (pAccountID <= 0)
            {
                return;
            }

            string rWhere = "";

            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);
            List<SdhTransaction> rTrans = new List<SdhTransaction>();

            try
            {
                // Commission lines are found by ExpenseTypeID matching
                // Enums.eExpenseType.Commission, the same test TransferTrans uses to leave
                // commission payers untouched.
                rWhere = "WHERE ReservationID=" + pResID.ToString() + " AND ExpenseTypeID=" + (int)Enums.eExpenseType.Commission + " AND Cancel_TransactionID IS NULL";
                rTrans = rTran.LoadTransactions(rWhere, 0, null);

                for (int i = 0; i < rTrans.Count; i++)
                {
                    rTrans[i].UpdateAccountID(pAccountID, pActiveUserID);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not change transactions", ex);
            }
        }

        #region Point Of Sale

        /// <summary>
        /// Moves the non-cancelled transactions in pTranIDs to POS tab pNewTabID and clears their
        /// room product link. The edit reason names the new tab's owner and, when pSuperVisorUserID
        /// is positive, the supervisor. The return value reflects only whether the input list was
        /// non-empty.
        /// </summary>
        public static bool TransferPOSTrans(List<int> pTranIDs, int pNewTabID, int pActiveUserID, int pSuperVisorUserID)
        {
            if (pTranIDs.Count <= 0)
            {
                return false;
            }

            string rWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransactionID IN (";
            foreach (int pTranID in pTranIDs)
            {
                rWhere += pTranID.ToString() + ",";
            }
            // Drops the trailing comma: IDs 5 and 9 give "IN (5,9)". The guard above ensures at
            // least one ID, so there is always a comma to remove.
            rWhere = rWhere.Substring(0, rWhere.Length - 1);
            rWhere += ")";
            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);

            List<SdhTransaction> rTrans_List = rTran.LoadTransactions(rWhere);
            if (rTrans_List != null)
            {
                for (int i = 0; i < rTrans_List.Count; i++)
                {
                    rTrans_List[i].Room_ProductID = -1;
                    rTrans_List[i].PosTabID = pNewTabID; ;
                    rTrans_List[i].EditTransaction("POS transferred to " + SdhPosTab.GetTableOwnerName(pNewTabID) + (pSuperVisorUserID > 0 ? ", Supervisor - " + SdlUsers.getUserFirstLastName(pSuperVisorUserID) : ""), pActiveUserID);
                }
            }

            return true;
        }

        /// <summary>
        /// Moves every non-cancelled transaction from tab pOldTabID to pNewTabID, then closes the
        /// old tab. The first failed edit stops the loop and leaves the old tab open, but
        /// transactions already moved stay moved. An old tab with no transactions is still closed.
        /// </summary>
        public static bool CombinePOSTables(int pOldTabID, int pNewTabID, int pActiveUserID)
        {
            bool rSaved = true;

            SdhTransaction rTran = new SdhTransaction(Enums.TransactionTypes.Income);

            List<SdhTransaction> rTrans_List = rTran.LoadTransactions("WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PosTabID=" + pOldTabID.ToString());

            if (rTrans_List != null)
            {
                for (int i = 0; i < rTrans_List.Count; i++)
                {
                    rTrans_List[i].Room_ProductID = -1;
                    rTrans_List[i].PosTabID = pNewTabID; ;
                    if (!rTrans_List[i].EditTransaction("POS table combined", pActiveUserID))
                    {
                        rSaved = false;
                        break;
                    }
                }
            }

            if (rSaved)
            {
                SdhPosTab rTable = new SdhPosTab();
                rTable.Load(pOldTabID);
                rTable.Closed = true;
                rTable.Save();
            }

            return rSaved;

        }

        #endregion

        /// <summary>
        /// Collects the IDs of non-cancelled transactions on every reservation whose
        /// Group_ReservationID is pGroupResID. Like GetResTransIDs, it returns null instead of an
        /// empty list.
        /// </summary>
        public static List<int> GetGroupTransIDs(int pGroupResID)
        {
            List<int> rTranIDs = null;
            string rLookupQuery = "";
            string rWhere = "";

            rTranIDs = new List<int>();

            try
            {
                rWhere = " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID=" + pGroupResID.ToString() +
                    " AND SdTransactions.Cancel_TransactionID IS NULL";

                rLookupQuery = "SELECT TransactionID FROM SdTransactions" + rWhere;

                using (IDatabase rDB = DatabaseHandler.GetDatabaseHandler())
                {
                    rDB.CreateCommand(rLookupQuery, null);

                    using (DbDataReader rDR = rDB.ExecuteReader())
                    {
                        while (rDR.Read())
                        {
                            rTranIDs.Add(rDB.SQLGetId(rDR, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load transactions", ex);
            }

            if (rTranIDs.Count > 0)
            {
                return rTranIDs;
            }
            else
            {
                return null;
            }
        }
    }
}
