/*
 * Keeps the contacts linked to a reservation, held in the link table SxReservationContacts, and
 * builds billing, no-show and credit-note lists from reservation data. Instance methods edit the
 * in-memory mContacts list and keep mContactID in step: whenever the list holds exactly one
 * contact, that contact's ID becomes mContactID. saveReservationContacts first reads each listed
 * contact's pre-check-in dates and additional texts, then deletes all of the reservation's link
 * rows and re-inserts them with those values, so the data survives the rewrite. Static methods add
 * one link, update pre-check-in or additional fields, and run report-style queries. Each query
 * opens its own handler through GetDatabaseHandler("") inside a using block.
 */
using DatabaseHandlers;
using SBase;
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;

namespace BelraBex
{
    public partial class SdhReservation 
    {
        #region Private Methods

        /// <summary>
        /// Reads every link row for mReservationID into new SdlContact objects and copies
        /// HaveAccount from each row. Any failure is logged and rethrown, wrapped as "Could not
        /// load contacts". As a side effect, a result of exactly one contact sets mContactID to
        /// that contact. With zero or several rows mContactID keeps its previous value.
        /// </summary>
        private List<SdlContact> loadReservationContacts()
        {
            string lSQLStm = "";
           List<SdlContact> lContacts = new List<SdlContact>();

            try
            {
                lSQLStm = "SELECT ContactID,HaveAccount FROM SxReservationContacts WHERE ReservationID=" + mReservationID.ToString();
                SdlContact lNewContact;
                using (DatabaseHandlers.DatabaseInterface.IDatabase aTrans = DatabaseHandler.GetDatabaseHandler(""))
                {
                    aTrans.CreateCommand(lSQLStm, null);

                    using (DbDataReader reader = aTrans.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 0 is ContactID and is read through SQLGetId. HaveAccount,
                            // column 1, comes from the row and not from the contact record.
                            lNewContact = new SdlContact(aTrans.SQLGetId(reader, 0));
                            // GetBoolean on a NULL column throws, so HaveAccount must be non-NULL.
                            // Otherwise the whole load fails through the catch below.
                            lNewContact.HaveAccount = reader.GetBoolean(1);
                            lContacts.Add(lNewContact);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception("Could not load contacts", e);
            }

            // This runs only after a successful read. An exception above leaves mContactID
            // untouched.
            if (lContacts.Count == 1)
            {
                mContactID = lContacts[0].ContactID;
            }
            return lContacts;
        }
        /// <summary>
        /// Convenience overload for callers that don't need the saved contact's ID. The out value
        /// is read into a local and discarded.
        /// </summary>
        public static bool AddContactToReservation(int pReservationID, SdlContact pContact, SdhReservationCheckIn.AdditionalTexts pAdditionalText)
        {
            int pRes = -1;
            return AddContactToReservation(pReservationID, pContact, out pRes, pAdditionalText);
        }
        /// <summary>
        /// Saves the contact first, as the active venue's interface user. If Save returns false, no
        /// link row is written, false is returned and pContactID stays -1. Otherwise pContactID
        /// takes the contact's ID and one link row is inserted with the ten additional texts. Any
        /// exception, including one thrown from Save, is wrapped as "Could not save contacts" and
        /// not logged here.
        /// </summary>
        public static bool AddContactToReservation(int pReservationID, SdlContact pContact, out int pContactID, SdhReservationCheckIn.AdditionalTexts pAdditionalText)
        {
            pContactID = -1;
            int lLinkID = -1;
            string lSQLStm;
            try
            {
                if (pContact.Save(SdlCache.ActiveVenue.InterfaceUserID) == false)
                {
                    return false;
                }

                // ContactID is read only after Save, so the value reported and linked is whatever
                // Save left on the object.
                pContactID = pContact.ContactID;

                using (DatabaseHandlers.DatabaseInterface.IDatabase aTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The sequence value is only a candidate. The INSERT below replaces it if that
                    // LinkID is already taken.
                    lLinkID = SdlSequence.GetNextValue("SxReservationContacts");

                    // INSERT ... SELECT with no FROM clause yields exactly one row. LinkID is the
                    // sequence value unless a row with that LinkID exists; then it is MAX(LinkID +
                    // 1) over the whole table. Example: the sequence gives 40, row 40 exists and
                    // the highest LinkID is 57, so the new row gets 58.
                    lSQLStm = "INSERT INTO SxReservationContacts (LinkID,ReservationID,ContactID,HaveAccount,Additional1,Additional2,Additional3,Additional4,Additional5,Additional6,Additional7,Additional8,Additional9,Additional10) " +
                                 "SELECT (SELECT CASE WHEN (SELECT COUNT(*) FROM SxReservationContacts WHERE LinkID = " + SBase.Utils.SQLSetIdStr(lLinkID) + ") > 0 THEN ((SELECT MAX(LinkID + 1) FROM SxReservationContacts)) " +
                                                                                               "ELSE " + SBase.Utils.SQLSetIdStr(lLinkID) + " END)," + SBase.Utils.SQLSetIdStr(pReservationID) + "," +
                                                                                               "" + SBase.Utils.SQLSetIdStr(pContact.ContactID) + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(pContact.HaveAccount) + "," +
                                                                                              "@Additional1,@Additional2,@Additional3,@Additional4,@Additional5,@Additional6,@Additional7,@Additional8,@Additional9,@Additional10";

                    aTrans.CreateCommand(lSQLStm, null);
                    // The ten texts are bound in order to @Additional1..@Additional10, matching
                    // the placeholders in the statement above.
                    addAdditionalParameters(aTrans, pAdditionalText.Additional1, pAdditionalText.Additional2, pAdditionalText.Additional3, pAdditionalText.Additional4, pAdditionalText.Additional5,
                                            pAdditionalText.Additional6, pAdditionalText.Additional7, pAdditionalText.Additional8, pAdditionalText.Additional9, pAdditionalText.Additional10);
                    aTrans.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("Could not save contacts", e);
            }
        }
        private static void addAdditionalParameters(DatabaseHandlers.DatabaseInterface.IDatabase pTrans, params string[] pAdditionals)
        {
            for (int i = 0; i < pAdditionals.Length; i++)
            {
                pTrans.AddParameter("@Additional" + (i + 1).ToString(), DbType.String, pAdditionals[i] ?? "", ParameterDirection.Input);
            }
        }
        /// <summary>
        /// Reads the first link row for mReservationID and the given contact into a
        /// CheckedInReservationContacts. If no row matches, the newly constructed object is
        /// returned with none of its fields set from the database. Errors are logged and rethrown,
        /// wrapped. saveReservationContacts calls this for each contact before it deletes the rows,
        /// to carry dates and texts across the rewrite.
        /// </summary>
        private Structs.CheckedInReservationContacts loadReservationCheckInContacts(int pContactID)
        {
            string lSQLStm = "";
            Structs.CheckedInReservationContacts lContacts = new Structs.CheckedInReservationContacts();

            try
            {
                lSQLStm = "SELECT ReservationID,ContactID,PreCheckInSent,PreCheckIn,Additional1,Additional2,Additional3,Additional4,Additional5,Additional6,Additional7,Additional8,Additional9,Additional10 FROM SxReservationContacts WHERE ReservationID=" + mReservationID.ToString() + " AND ContactID=" + pContactID.ToString();
                using (DatabaseHandlers.DatabaseInterface.IDatabase lTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lTrans.CreateCommand(lSQLStm, null);

                    using (DbDataReader reader = lTrans.ExecuteReader())
                    {
                        // Only the first matching row is used; further duplicates for the same
                        // contact are ignored.
                        if (reader.Read())
                        {
                            lContacts.ReservationID = lTrans.SQLGetId(reader, 0);
                            lContacts.ContactID = lTrans.SQLGetId(reader, 1);
                            // PreCheckInSent and PreCheckInCompleted come from columns 2 and 3.
                            // The column is named PreCheckIn, the field PreCheckInCompleted.
                            lContacts.PreCheckInSent = lTrans.SQLGetDateTime(reader, 2);
                            lContacts.PreCheckInCompleted = lTrans.SQLGetDateTime(reader, 3);
                            lContacts.Additional1 = lTrans.SQLGetString(reader, 4);
                            lContacts.Additional2 = lTrans.SQLGetString(reader, 5);
                            lContacts.Additional3 = lTrans.SQLGetString(reader, 6);
                            lContacts.Additional4 = lTrans.SQLGetString(reader, 7);
                            lContacts.Additional5 = lTrans.SQLGetString(reader, 8);
                            lContacts.Additional6 = lTrans.SQLGetString(reader, 9);
                            lContacts.Additional7 = lTrans.SQLGetString(reader, 10);
                            lContacts.Additional8 = lTrans.SQLGetString(reader, 11);
                            lContacts.Additional9 = lTrans.SQLGetString(reader, 12);
                            lContacts.Additional10 = lTrans.SQLGetString(reader, 13);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception("Could not load SxReservation Contacts contacts", e);
            }

            return lContacts;
        }
        /// <summary>
        /// Rewrites the reservation's link rows from mContacts, then saves each contact. Order
        /// matters: existing check-in data is read first, then every link row for the reservation
        /// is deleted, then one row is inserted per distinct contact with its preserved dates and
        /// texts. Reading after the delete would find nothing. All failures are wrapped as "Could
        /// not save contacts".
        /// </summary>
        private void saveReservationContacts(int pActiveUserID)
        {
            int lLinkID = -1;
            string lSQLStm;
            List<Structs.CheckedInReservationContacts> lCheckInContacts = new List<Structs.CheckedInReservationContacts>();

            try
            {
                // An empty or null list with a positive mContactID is rebuilt as a one-contact
                // list. This way the main contact's link is recreated even after
                // DeleteAllContacts.
                if (mContacts == null || mContacts.Count <= 0)
                {
                    if (mContactID > 0)
                    {
                        mContacts = new List<SdlContact>();
                        mContacts.Add(new SdlContact(mContactID));
                    }
                }

                // A lone contact always becomes an account holder and the main contact, whatever
                // HaveAccount it had before.
                if (mContacts != null && mContacts.Count == 1)
                {
                    mContactID = mContacts[0].ContactID;
                    mContacts[0].HaveAccount = true;
                    // load the additional fields
                    lCheckInContacts.Add(loadReservationCheckInContacts(mContacts[0].ContactID));
                }
                else if (mContacts != null && mContacts.Count > 1)
                {
                    // With several contacts, only the one matching the ContactID property is
                    // marked as an account holder. The others keep their current HaveAccount
                    // value.
                    for (int i = 0; i < mContacts.Count; i++)
                    {
                        SdlContact lContact = mContacts[i];
                        if (lContact.ContactID == this.ContactID)
                        {
                            mContacts[i].HaveAccount = true;
                        }
                        // load the additional fields
                        lCheckInContacts.Add(loadReservationCheckInContacts(lContact.ContactID));
                    }
                }
                // Kept outside the using block because the contact saves further down run after
                // this handler is disposed.
                List<SdlContact> distinctContacts = new List<SdlContact>();
                using (DatabaseHandlers.DatabaseInterface.IDatabase aTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Removes every link row for this reservation, including rows for contacts no
                    // longer in mContacts. Those contacts are simply not re-inserted.
                    lSQLStm = "DELETE FROM SxReservationContacts WHERE ReservationID=" + mReservationID.ToString();

                    aTrans.CreateCommand(lSQLStm, null);
                    aTrans.ExecuteNonQuery();

                    if (mContacts != null)
                    {
                        // Distinct relies on SdlContact's Equals and GetHashCode. With default
                        // reference equality it drops only the same instance listed twice, not two
                        // instances with the same ContactID.
                        distinctContacts = mContacts.Distinct().ToList();
                        for (int i = 0; i < distinctContacts.Count; i++)
                        {
                            // Finds the check-in data by ContactID. With duplicate IDs, the first
                            // loaded record supplies the dates and texts.
                            Structs.CheckedInReservationContacts c = lCheckInContacts.Find(delegate(Structs.CheckedInReservationContacts C) { return C.ContactID == distinctContacts[i].ContactID; });
                            // Uses the same LinkID scheme as AddContactToReservation: a sequence
                            // value, or MAX(LinkID + 1) if that value is already in use.
                            lLinkID = SdlSequence.GetNextValue("SxReservationContacts");

                            lSQLStm = "INSERT INTO SxReservationContacts (LinkID,ReservationID,ContactID,HaveAccount,PreCheckInSent,PreCheckIn,Additional1,Additional2,Additional3,Additional4,Additional5,Additional6,Additional7,Additional8,Additional9,Additional10)" +
                                     " SELECT (SELECT CASE WHEN (SELECT COUNT(*) FROM SxReservationContacts WHERE LinkID = " + SBase.Utils.SQLSetIdStr(lLinkID) + ") > 0 THEN ((SELECT MAX(LinkID + 1) FROM SxReservationContacts)) " +
                                                                                    "ELSE " + SBase.Utils.SQLSetIdStr(lLinkID) + " END)," + SBase.Utils.SQLSetIdStr(mReservationID) + "," +
                                                                                    "" + SBase.Utils.SQLSetIdStr(distinctContacts[i].ContactID) + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(distinctContacts[i].HaveAccount) + "," +
                                                                                    "@PreCheckInSentDate,@PreCheckInCompletedDate," +
                                                                                   "@Additional1,@Additional2,@Additional3,@Additional4,@Additional5,@Additional6,@Additional7,@Additional8,@Additional9,@Additional10";

                            aTrans.CreateCommand(lSQLStm, null);
                            // DateTime.MinValue lies below the range SqlDateTime accepts, so an
                            // unset date is bound as SqlDateTime.MinValue instead. The completed
                            // date below is handled the same way.
                            aTrans.AddParameter("@PreCheckInSentDate", DbType.DateTime, c.PreCheckInSent == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : c.PreCheckInSent, ParameterDirection.Input);
                            aTrans.AddParameter("@PreCheckInCompletedDate", DbType.DateTime, c.PreCheckInCompleted == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : c.PreCheckInCompleted, ParameterDirection.Input);
                            // The preserved texts go back unchanged. Null texts are stored as
                            // empty strings by addAdditionalParameters.
                            addAdditionalParameters(aTrans, c.Additional1, c.Additional2, c.Additional3, c.Additional4, c.Additional5, c.Additional6, c.Additional7, c.Additional8, c.Additional9, c.Additional10);
                            aTrans.ExecuteNonQuery();
                        }
                    }
                }
                if (distinctContacts != null)
                {
                    for (int i = 0; i < distinctContacts.Count; i++)
                    {
                        // Runs only after all link rows are written. Each distinct contact is
                        // saved as the acting user passed in.
                        distinctContacts[i].Save(pActiveUserID);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not save contacts", e);
            }
        }
        /// <summary>
        /// Lists active reservations for credit notes, with guest name and product name.
        /// Reservations in house or cancelled are left out. A checked-out or paid-checked-out
        /// reservation qualifies regardless of date; any other status qualifies only if it arrives
        /// today or later. The list can be narrowed to one agent account. Errors are logged and
        /// rethrown, wrapped.
        /// </summary>
        public static List<Structs.CreditNoteReservations> GetCreditNoteReservations(int pAccountID)
        {
            string lSQLStm = "";

            List<Structs.CreditNoteReservations> mCreditNote = new List<Structs.CreditNoteReservations>();

            try
            {
                // The guest name is built from the shared contacts table, and the product name is
                // stored later as RoomName. The nested OR keeps checked-out rows of any date, and
                // other rows only if DateArrival >= @DateArrival.
                lSQLStm = "SELECT SdReservations.ReservationID," + "(SELECT Firstname + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdReservations.ContactID),(SELECT Name FROM SdlProducts WHERE ProductID = SdReservations.ProductID) FROM SdReservations WHERE IsActive=" 
                + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND ReservationStatusID<>" + ((int)Enums.ReservationStatus.InHouse).ToString() + " AND ReservationStatusID<>" + ((int)Enums.ReservationStatus.Cancelled).ToString() + " AND (((ReservationStatusID=" + ((int)Enums.ReservationStatus.CheckedOut).ToString() + ") OR (ReservationStatusID = " + ((int)Enums.ReservationStatus.PaidCheckedOut).ToString() + ")) OR ((ReservationStatusID<>" + ((int)Enums.ReservationStatus.CheckedOut).ToString()
                + ") AND (ReservationStatusID<>" + ((int)Enums.ReservationStatus.PaidCheckedOut).ToString() + ") AND (DateArrival>=@DateArrival)))";

                // The agent filter applies only for a positive account that isn't the active
                // venue's own account. Example: pAccountID 0 or the venue's account ID returns all
                // agents; 15 adds "AND Agent_AccountID = 15".
                if (pAccountID > 0 && pAccountID != SdlCache.ActiveVenueFromDB.AccountID)
                {
                    lSQLStm += " AND Agent_AccountID = " + pAccountID.ToString();
                }

                using (DatabaseHandlers.DatabaseInterface.IDatabase aTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    aTrans.CreateCommand(lSQLStm, null);

                    // Today's date at midnight, so a reservation arriving earlier today still
                    // counts as "today or later".
                    aTrans.AddParameter("@DateArrival", DbType.DateTime, DateTime.Today.Date, ParameterDirection.Input);

                    using (DbDataReader reader = aTrans.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Structs.CreditNoteReservations lCreditNoteItem = new Structs.CreditNoteReservations();

                            lCreditNoteItem.ResID = aTrans.SQLGetId(reader, 0);
                            lCreditNoteItem.GuestName = aTrans.SQLGetString(reader, 1);
                            lCreditNoteItem.RoomName = aTrans.SQLGetString(reader, 2);

                            mCreditNote.Add(lCreditNoteItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception("Could not load contacts", e);
            }

            return mCreditNote;
        }
        /// <summary>
        /// Aligns the stored rates with the stay dates. When rates exist, those outside
        /// arrival..departure are deleted and the rest are saved again against this reservation.
        /// When the list is null or empty, all rates stored for mReservationID are deleted instead.
        /// </summary>
        private void saveReservationRates()
        {
            if (this.ReservationRates != null && this.ReservationRates.Count > 0)
            {
                List<ReservationRates> RRDeleted = new List<ReservationRates>();

                //Delete those RR that are outside the arrival and departure dates.
                if (this.Is24Hours)
                {
                    RRDeleted = this.ReservationRates.Where(RR => RR.Date < this.DateArrival.Date || RR.Date >= this.DateDeparture.Date).ToList();
                }
                else
                {
                    RRDeleted = this.ReservationRates.Where(RR => RR.Date < this.DateArrival.Date || RR.Date > this.DateDeparture.Date).ToList();
                }
                // The matches were copied with ToList first. Removing items from ReservationRates
                // while enumerating a live Where over it would throw.
                foreach (ReservationRates RR in RRDeleted)
                {
                    RR.Delete();
                    this.ReservationRates.Remove(RR);
                }

                //For those that are not deleted, save them again because might have been a price change inside the reservation.
                for (int i = 0; i < this.ReservationRates.Count; i++)
                {
                    // Each kept rate is re-pointed at this reservation before Save, so a rate
                    // created under a quote is stored against the reservation.
                    this.ReservationRates[i].ReservationID = this.mReservationID;
                    this.ReservationRates[i].QuoteProductID = -1; //ReservationID should be enough to refer to the Quote Product
                    this.ReservationRates[i].Save();
                }
            }
            else
            {
                // Goes through the static DeleteReservationRates with the reservation ID, because
                // there are no rate objects in memory to delete one by one.
                BelraBex.ReservationRates.DeleteReservationRates(mReservationID);
            }
        }

        /// <summary>
        /// Adds a contact that is not marked as an account holder.
        /// </summary>
        public void AddContact(int contactID)
        {
            AddContact(contactID, false);
        }

        /// <summary>
        /// Adds a contact to the in-memory list; nothing is written until saveReservationContacts
        /// runs. An ID already in the list returns at once, and its HaveAccount is not updated. The
        /// result is a fresh list assigned to mContacts, so anyone holding the old list instance
        /// does not see the change. Exceptions are logged, then rethrown.
        /// </summary>
        public void AddContact(int contactID, bool pHaveAccount)
        {
            try
            {
                List<SdlContact> lContacts = new List<SdlContact>();
                if (contactID <= 0)
                    lContacts = null;

                // The first contact starts a new one-element list. HaveAccount is set only when
                // true, leaving the constructor's value otherwise.
                if (SdlCache.ListIsNullOrEmpty(mContacts))
                {
                    SdlContact lContact = new SdlContact(contactID);
                    if (pHaveAccount)
                        lContact.HaveAccount = pHaveAccount;

                    lContacts = new List<SdlContact>();
                    lContacts.Add(lContact);
                }
                else
                {
                    // Check if Contact exists
                    for (int i = 0; i < mContacts.Count; i++)
                    {
                        if (mContacts[i].ContactID == contactID)
                        {
                            return;
                        }
                    }

                    lContacts = new List<SdlContact>();

                    for (int i = 0; i < mContacts.Count; i++)
                    {
                        lContacts.Add(mContacts[i]);
                    }

                    lContacts.Add(new SdlContact(contactID));

                    if (pHaveAccount)
                        lContacts[mContacts.Count].HaveAccount = pHaveAccount;
                }

                mContacts = lContacts;

                // Only a one-contact result changes mContactID. Adding a second contact leaves the
                // main contact as it was.
                if (mContacts != null && mContacts.Count == 1)
                {
                    mContactID = mContacts[0].ContactID;
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                // throw e resets the stack trace to this line; the original trace is in the log
                // entry written just above.
                throw e;
            }
        }

        /// <summary>
        /// Clears only the in-memory list. saveReservationContacts later rebuilds a one-contact
        /// list from mContactID when it is positive, so the main contact's link row is still
        /// written.
        /// </summary>
        public void DeleteAllContacts()
        {
            mContacts = null;
        }

        /// <summary>
        /// Swaps one contact for another. If the reservation exists (mConfResID or mReservationID
        /// positive), it is saved first when an old contact is given, and the method stops if that
        /// save fails. Transactions are then moved from the old contact to the new one. A
        /// non-positive pNewContactID only removes the old contact. Otherwise the old contact is
        /// replaced by the new one, unless the new one is already listed.
        /// </summary>
        public void ChangeContact(int pOldContactID, int pNewContactID, int pActiveUserID)
        {
            if ((mConfResID > 0) || (mReservationID > 0))
            {
                // Short-circuit: Save runs only when pOldContactID is positive. With no old
                // contact the transfer below still runs without a prior save.
                if ((pOldContactID > 0) && (this.Save(pActiveUserID) == false))
                {
                    return;
                }

                SdhTransaction.TransferContactTransactions(mReservationID, pOldContactID, pNewContactID, pActiveUserID);
            }

            // Delete Old Contact
            if ((mContacts != null) && (pOldContactID > 0) && (pNewContactID <= 0))
            {
                for (int i = 0; i < mContacts.Count; i++)
                {
                    if (mContacts[i].ContactID == pOldContactID)
                    {
                        RemoveContact(pOldContactID);
                        break;
                    }
                }
            }

            if (pNewContactID <= 0)
                return;

            List<SdlContact> lContacts;
            if (mContacts == null)
            {
                lContacts = new List<SdlContact>();
                lContacts.Add(new SdlContact(pNewContactID));
            }
            else
            {
                // Remove Existing Contact If Found
                if (pOldContactID > 0)
                {
                    // Removing the old contact first can null the list. Example: list [5], change
                    // 5 to 7: RemoveContact sets mContacts to null, so the check below starts a
                    // fresh list [7].
                    for (int i = 0; i < mContacts.Count; i++)
                    {
                        if (mContacts[i].ContactID == pOldContactID)
                        {
                            RemoveContact(pOldContactID);
                            break;
                        }
                    }
                }

                if (mContacts == null)
                {
                    lContacts = new List<SdlContact>();
                    lContacts.Add(new SdlContact(pNewContactID));
                }
                else
                {
                    // Check if Contact exists
                    for (int i = 0; i < mContacts.Count; i++)
                    {
                        // If the new contact is already listed, the method returns with the old
                        // contact already removed and no duplicate added.
                        if (mContacts[i].ContactID == pNewContactID)
                        {
                            return;
                        }
                    }

                    // The copy-and-append builds a new list instance, as AddContact does.
                    lContacts = new List<SdlContact>();

                    for (int i = 0; i < mContacts.Count; i++)
                    {
                        lContacts.Add(mContacts[i]);
                    }

                    lContacts.Add(new SdlContact(pNewContactID));
                }
            }

            mContacts = lContacts;
            if (mContacts != null)
            {
                // A single contact becomes the main contact. With several, mContactID moves to the
                // new contact only if it pointed at the old one. Example: mContactID 5 and list
                // [5,8] changed 5 to 9 gives list [8,9] and mContactID 9.
                if (mContacts.Count == 1)
                {
                    mContactID = mContacts[0].ContactID;
                }
                else if (mContactID == pOldContactID)
                {
                    mContactID = pNewContactID;
                }
            }
        }

        /// <summary>
        /// Rebuilds the in-memory list without the given contact ID. A null list, or a list with
        /// one entry, ends as null rather than an empty list; ChangeContact relies on that null.
        /// With several entries, every entry with that ID is dropped. mContactID is not changed
        /// here.
        /// </summary>
        public void RemoveContact(int contactID)
        {
            List<SdlContact> lContacts;

            if (contactID <= 0)
                lContacts = null;

            if (mContacts == null)
            {
                lContacts = null;
            }
            else if (mContacts.Count == 1)
            {
                lContacts = null;
            }
            else
            {
                lContacts = new List<SdlContact>();

                for (int i = 0; i < mContacts.Count; i++)
                {
                    if (mContacts[i].ContactID != contactID)
                    {
                        lContacts.Add(mContacts[i]);
                    }
                }
            }

            mContacts = lContacts;
        }
        /// <summary>
        /// Collects the parties a reservation can be billed to. Linked contacts with HaveAccount
        /// set come first, with AccountID -1. Then the reservation's agent, other and second-agent
        /// accounts follow, with ContactID -1 and each account listed once. For an inactive
        /// reservation, the venue's own account is added when it has live transactions on it.
        /// Errors are wrapped as "Could not load Bill Account".
        /// </summary>
        public static List<Structs.BillAccount> GetBillingAccounts(int pReservationID)
        {
            List<Structs.BillAccount> lAccounts = new List<Structs.BillAccount>();

            try
            {
                // The display text is first name plus last name from SdContacts. MainContactID is
                // the reservation's own ContactID and is used only for ordering.
                string lSQLStm = " SELECT RC.ContactID,(SELECT (C.Firstname + ' ' + C.Lastname) FROM SdContacts C WHERE C.ContactID=RC.ContactID),(SELECT R.ContactID FROM SdReservations R WHERE R.ReservationID=RC.ReservationID)  AS MainContactID FROM SxReservationContacts RC WHERE RC.HaveAccount=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND RC.ReservationID=" + pReservationID.ToString() + " ORDER BY MainContactID DESC";

                using (DatabaseHandlers.DatabaseInterface.IDatabase aTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    aTrans.CreateCommand(lSQLStm, null);

                    using (DbDataReader lReader = aTrans.ExecuteReader())
                    {
                        if (lReader != null && lReader.HasRows == true)
                        {
                            while (lReader.Read() == true)
                            {
                                lAccounts.Add
                                (
                                    new Structs.BillAccount
                                    {
                                        AccountID = -1,
                                        ContactID = aTrans.SQLGetId(lReader, 0),
                                        DisplayText = aTrans.SQLGetString(lReader, 1)
                                    }
                                );
                            }
                        }
                    }
                }

                lSQLStm = "SELECT R.ContactID,R.Other_AccountID,(SELECT A.[Name] FROM SdAccounts A WHERE A.AccountID=R.Other_AccountID),R.Agent_AccountID,(SELECT A.[Name] FROM SdAccounts A WHERE A.AccountID=R.Agent_AccountID),R.Agent2_AccountID,(SELECT A.[Name] FROM SdAccounts A WHERE A.AccountID=R.Agent2_AccountID),R.IsActive FROM SdReservations R WHERE R.ReservationID=" + pReservationID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase aTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    aTrans.CreateCommand(lSQLStm, null);

                    using (DbDataReader reader = aTrans.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows == true && reader.Read() == true)
                        {
                            int lOtherAccID = aTrans.SQLGetId(reader, 1);

                            int lAgentAccID = aTrans.SQLGetId(reader, 3);

                            int lAgent2AccID = aTrans.SQLGetId(reader, 5);

                            // Order and de-duplication: agent, then other if it differs from the
                            // agent, then second agent if it differs from both. Example: agent 12,
                            // other 12, second agent 30 gives accounts 12 and 30.
                            if (lAgentAccID > 0)
                            {
                                lAccounts.Add
                                (
                                    new Structs.BillAccount
                                    {
                                        ContactID = -1,
                                        AccountID = lAgentAccID,
                                        DisplayText = aTrans.SQLGetString(reader, 4)
                                    });
                            }

                            if (lOtherAccID > 0 && lOtherAccID != lAgentAccID)
                            {
                                lAccounts.Add
                                (
                                    new Structs.BillAccount
                                    {
                                        ContactID = -1,
                                        AccountID = lOtherAccID,
                                        DisplayText = aTrans.SQLGetString(reader, 2)
                                    }
                                );
                            }

                            if (lAgent2AccID > 0 && lAgent2AccID != lOtherAccID && lAgent2AccID != lAgentAccID)
                            {
                                lAccounts.Add
                                (
                                    new Structs.BillAccount
                                    {
                                        ContactID = -1,
                                        AccountID = lAgent2AccID,
                                        DisplayText = aTrans.SQLGetString(reader, 6)
                                    }
                                );
                            }

                            // Column 7 is the reservation's IsActive. The venue account is
                            // considered only for inactive reservations.
                            if (aTrans.SQLGetBoolean(reader, 7) == false)
                            {
                                // Counts transactions on this reservation against the venue's
                                // account that have no Cancel_TransactionID. Any positive count
                                // adds the venue, under its own name, as a billing party.
                                if (SBase.Utils.CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND AccountID=" + SdlCache.ActiveVenue.AccountID.ToString() + " AND ReservationID =" + pReservationID.ToString()) > 0)
                                {
                                    lAccounts.Add
                                    (
                                        new Structs.BillAccount
                                        {
                                            ContactID = -1,
                                            AccountID = SdlCache.ActiveVenue.AccountID,
                                            DisplayText = SdlCache.ActiveVenue.Name
                                        }
                                    );
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load Bill Account", e);
            }

            return lAccounts;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Lists active no-show reservations with charge, expense, payment and balance totals
        /// computed in SQL. With pByArrivalDate the list starts at pArrivalDate; without it, the
        /// lower bound is SqlDateTime.MinValue, so no date filter applies. With pByBalance only
        /// rows whose balance is non-zero are kept. Room and status text come from per-row lookups.
        /// Errors are wrapped as "Could not load No Shows".
        /// </summary>
        public static List<Structs.NoShowReservations> NoShowsReservations(bool pByArrivalDate, bool pByBalance, DateTime pArrivalDate)
        {
            int lReservationID = -1;
            int lProductID = -1;
            int lResStatusID = -1;

            decimal lBalance = 0;

            string lSQLStm = "";
            List<Structs.NoShowReservations> mNoShows = new List<Structs.NoShowReservations>();

            try
            {
                lSQLStm = "SELECT SdReservations.ReservationID,SdReservations.ProductID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,SdReservations.GroupName,SdReservations.DateArrival,SdReservations.DateDepart,ReservationStatusID";

                // Charges, column 7: non-cancelled transactions with a product or a levy.
                // Expenses, column 8, are the next subquery, with an ExpenseTypeID.
                lSQLStm += ",(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL))";

                lSQLStm += ",(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL)";

                // Payments made outside the reservation: allocated, non-cancelled invoice payment
                // lines on this reservation's invoices, whose transactions carry no ReservationID
                // and are payments or expenses.
                string lInvSubSelect = "SELECT ISNULL(SUM(SxInvoiceTransaction.Amount), 0) FROM SxInvoiceTransaction (NOLOCK) " +
                        " INNER JOIN SdInvoices (NOLOCK) ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID" +
                        " INNER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID" +
                        " WHERE (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL)" +
                        " AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
                        " AND (SdInvoices.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ")" +
                        " AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ")" +
                        " AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")" +
                        " AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")" +
                        " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.ReservationID IS NULL) AND ((SdTransactions.PaymentTypeID IS NOT NULL) OR (SdTransactions.ExpenseTypeID IS NOT NULL))";

                // Payments, column 9: non-cancelled transactions on the reservation with a
                // PaymentTypeID. It is reused inside the balance below.
                string lPymSubSelect = "(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL )";

                lSQLStm += "," + lPymSubSelect;

                // Balance, column 10, is the sum of three parts: non-payment transactions,
                // payments on the reservation, and invoice-allocated payments. It simply adds
                // Amount values, so the signs stored in Amount decide whether a settled folio nets
                // to zero.
                string lBalSubSelect = "((SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID " +
                                        " AND SdTransactions.PaymentTypeID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL) + (" + lPymSubSelect + ") + (" + lInvSubSelect + "))";


                lSQLStm += "," + lBalSubSelect;

                lSQLStm += " FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID WHERE NoShow=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdReservations.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdReservations.DateArrival>=@DateArrival";

                using (DatabaseHandlers.DatabaseInterface.IDatabase lTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lTrans.CreateCommand(lSQLStm, null);

                    if (pByArrivalDate == true)
                    {
                        lTrans.AddParameter("@DateArrival", DbType.DateTime, pArrivalDate, ParameterDirection.Input);
                    }
                    else
                    {
                        lTrans.AddParameter("@DateArrival", DbType.DateTime, System.Data.SqlTypes.SqlDateTime.MinValue.Value, ParameterDirection.Input);
                    }

                    using (DbDataReader reader = lTrans.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Structs.NoShowReservations lNoShow = new Structs.NoShowReservations();

                            // Balance is read before the filter so that zero-balance rows can be
                            // skipped without reading the other columns.
                            lBalance = lTrans.SQLGetDecimal(reader, 10);

                            if (pByBalance == false || lBalance != 0)
                            {
                                lReservationID = System.Convert.ToInt32(lTrans.SQLGetId(reader, 0));
                                lProductID = lTrans.SQLGetId(reader, 1);

                                lNoShow.ReservationID = lReservationID;
                                // Two product lookups per row, joined as "name - description".
                                lNoShow.Room = SdhProducts.GetProductName(lProductID) + " - " + SdhProducts.GetProductDescription(lProductID);
                                lNoShow.Name = lTrans.SQLGetString(reader, 2);
                                lNoShow.GroupName = lTrans.SQLGetString(reader, 3);
                                lNoShow.Arrival = lTrans.SQLGetDateTime(reader, 4);
                                lNoShow.Departure = lTrans.SQLGetDateTime(reader, 5);

                                lResStatusID = System.Convert.ToInt32(lTrans.SQLGetId(reader, 6));

                                lNoShow.ReservationStatusID = lResStatusID;
                                // Status text comes from the cached status for the ID in column 6.
                                lNoShow.Status = SdlCache.GetReservationStatus(lResStatusID).Description;

                                lNoShow.Charges = lTrans.SQLGetDecimal(reader, 7);
                                lNoShow.Expenses = lTrans.SQLGetDecimal(reader, 8);
                                lNoShow.Payments = lTrans.SQLGetDecimal(reader, 9);
                                lNoShow.Balance = lBalance;

                                mNoShows.Add(lNoShow);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load No Shows", e);
            }

            return mNoShows;
        }
        /// <summary>
        /// Stamps PreCheckIn with the current local time on the link row for this contact and
        /// reservation. When at least one row is updated, an activity entry naming the contact and
        /// folio is written under the venue's interface user. No matching row means no activity
        /// entry. Errors are wrapped and rethrown.
        /// </summary>
        public static void UpdatePreCheckInCompletedDate(int pContactID, int pReservationID)
        {
            try
            {
                string lSQLStm = "UPDATE SxReservationContacts SET PreCheckIn=@PreCheckIn WHERE ContactID=@ContactID AND ReservationID=@ResID";
                using (DatabaseHandlers.DatabaseInterface.IDatabase lTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lTrans.CreateCommand(lSQLStm, null);

                    lTrans.AddParameter("@PreCheckIn", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lTrans.AddParameter("@ContactID", DbType.Int32, pContactID, ParameterDirection.Input);
                    lTrans.AddParameter("@ResID", DbType.Int32, pReservationID, ParameterDirection.Input);

                    if (lTrans.ExecuteNonQuery() > 0)
                    {
                        // The contact is loaded only after a successful update, to put its name in
                        // the activity text.
                        SdlContact lContact = SdlContact.getContact(pContactID);
                        SdlActivityLog.AddActivity("Pre-Checkin completed by " + lContact.Firstname + " " + lContact.Lastname + " for Folio: " + pReservationID.ToString(), Enums.ActivityCategory.Reservation, pReservationID, SdlCache.ActiveVenue.InterfaceUserID);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not delete Bill Account", e);
            }

        }
        /// <summary>
        /// Overwrites all ten additional fields on the link row for this contact and reservation;
        /// null texts are stored as empty strings. If no row matches, nothing changes and no error
        /// is raised. Errors are wrapped as "Could not add additional fields".
        /// </summary>
        public static void UpdateAdditionalFields(int pContactID,int pReservationID,SdhReservationCheckIn.AdditionalTexts pAdditionalText)
        {
            try
            {
                string lSQLStm = "UPDATE SxReservationContacts SET Additional1=@Additional1,Additional2=@Additional2" +
                    ",Additional3=@Additional3,Additional4=@Additional4,Additional5=@Additional5" +
                    ",Additional6=@Additional6,Additional7=@Additional7,Additional8=@Additional8" +
                    ",Additional9=@Additional9,Additional10=@Additional10 WHERE ContactID=@ContactID AND ReservationID=@ResID";

                using (DatabaseHandlers.DatabaseInterface.IDatabase lTrans = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lTrans.CreateCommand(lSQLStm, null);

                    // These names match the @AdditionalN placeholders because
                    // addAdditionalParameters numbers them from 1 in the order given.
                    addAdditionalParameters(lTrans, pAdditionalText.Additional1, pAdditionalText.Additional2, pAdditionalText.Additional3, pAdditionalText.Additional4, pAdditionalText.Additional5,
                                            pAdditionalText.Additional6, pAdditionalText.Additional7, pAdditionalText.Additional8, pAdditionalText.Additional9, pAdditionalText.Additional10);
                    lTrans.AddParameter("@ContactID", DbType.Int32, pContactID, ParameterDirection.Input);
                    lTrans.AddParameter("@ResID", DbType.Int32, pReservationID, ParameterDirection.Input);

                    lTrans.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not add additional fields", e);
            }
        }

        #endregion
    }
}
