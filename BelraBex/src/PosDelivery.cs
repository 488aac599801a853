/*
 * Stores, loads and describes POS delivery orders, each tying a POS tab to a contact, and searches
 * the contacts that deliveries go to. Saving runs in a fixed order: the static Save first writes
 * the contact through SaveDeliveryContact, which sets ContactID, and only then the instance Save
 * writes the delivery row, renames the tab after the contact and logs the activity. Loads build
 * SQL text, read columns by position and fall back to a default PosDelivery or an empty struct
 * when nothing is found or an exception is logged. Both contact readers share one SELECT from
 * getDeliveryContactSQL and depend on its column order. The last part rebuilds a text summary of
 * an earlier delivery's items and their nested modifiers.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;

using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// One delivery row in SdPosDeliveries; the constructor defaults give -1 IDs, so a non-positive
    /// DeliveryID marks a delivery that is unsaved or was not found.
    /// </summary>
    public class PosDelivery
    {
        #region Public Members
        public int DeliveryID { get; set; }
        public int PosTabID { get; set; }
        public int ContactID { get; set; }
        public DateTime DateCreated { get; set; }
        public string SpecialRequirements { get; set; }
        /// <summary>
        /// Contact details edited alongside the delivery; SaveDeliveryContact writes them to a
        /// contact record and copies the resulting ID into ContactID.
        /// </summary>
        public Structs.DeliveryContact Contact { get; set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public PosDelivery()
        {
            //Set default values

            DeliveryID = -1;
            PosTabID = -1;
            ContactID = -1;
            DateCreated = DateTime.MinValue;
            SpecialRequirements = string.Empty;
            Contact = default(Structs.DeliveryContact);
        }

        /// <summary>
        /// Saves the delivery contact and then the delivery
        /// </summary>
        public static int Save(PosDelivery pPOSDelivery, int pActiveUserID)
        {
            // The contact must be saved first because the instance Save rejects a ContactID of
            // zero or less; either failure yields -1, and success yields the delivery's ID, new or
            // existing.
            if (pPOSDelivery.SaveDeliveryContact(pActiveUserID))
            {
                if (!pPOSDelivery.Save(pActiveUserID)) return -1;
            }
            else return -1;
            return pPOSDelivery.DeliveryID;
        }

        /// <summary>
        /// Writes the delivery row, then on success syncs the POS tab: it sets the tab's contact,
        /// renames the tab after the contact and logs the change. Returns false without touching
        /// the database when PosTabID, ContactID or the user ID is not positive, and also when the
        /// SQL affects no rows or throws, in which case the exception is logged.
        /// </summary>
        public bool Save(int pActiveUserID)
        {

            String lStrSQLStatement = string.Empty;
            bool lRetVal = false;
            PosDelivery lOldDelivery = null;

            if (PosTabID <= 0 || ContactID <= 0 || pActiveUserID <= 0) return lRetVal;
            // lIsNew is true when the delivery already has a positive ID, and that case takes the
            // UPDATE branch; a non-positive ID takes the INSERT branch with a fresh sequence
            // value.
            bool lIsNew = DeliveryID > 0;
            try
            {
                if (lIsNew)
                {
                    // The WHERE clause uses the ID read back from the table; if no row has this
                    // DeliveryID, the loaded object keeps -1, no row is updated and the method
                    // returns false. Only ContactID and SpecialRequirements change; PosTabID and
                    // DateCreated stay as stored.
                    lOldDelivery = LoadByDeliveryID(DeliveryID);
                    lStrSQLStatement = "UPDATE SdPosDeliveries SET ContactID=" +
                                        Utils.SQLSetIdStr(ContactID) + " ,SpecialRequirements=" + Utils.SQLString(SpecialRequirements, true) +
                                       " WHERE DeliveryID=" + lOldDelivery.DeliveryID.ToString();
                }
                else
                {
                    // The ID is assigned to this object before the insert runs, so the static Save
                    // can return it afterwards; DateCreated is set by the database through
                    // GETDATE().
                    DeliveryID = SdlSequence.GetNextValue("SdPosDeliveries");
                    lStrSQLStatement = "INSERT INTO SdPosDeliveries (DeliveryID, PosTabID, ContactID, DateCreated, SpecialRequirements) VALUES ( "
                                       + Utils.SQLSetIdStr(DeliveryID) + " ,"
                                       + Utils.SQLSetIdStr(PosTabID) + " ,"
                                       + Utils.SQLSetIdStr(ContactID) + " ,GETDATE() ,"
                                       + Utils.SQLString(SpecialRequirements, true) + ")";
                }
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    lDB.CreateCommand(lStrSQLStatement);
                    // Success means at least one row was affected.
                    lRetVal = lDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }

            if (lRetVal)
            {
                // The tab is reloaded and its contact taken from the contact record, so the tab
                // follows the delivery's contact.
                SdhPosTab lPosTab = new SdhPosTab();
                lPosTab.Load(PosTabID);
                SdlContact lContact = SdlContact.getContact(ContactID);
                lPosTab.ContactID = lContact.ContactID;
                if (lIsNew)
                {
                    if (lOldDelivery != null)
                    {
                        // Renaming keeps everything up to and including the first dash, so 'Table
                        // 5 - John Smith' with new contact Jane Doe becomes 'Table 5 - Jane Doe';
                        // a name with no dash, or one starting with it, keeps its name but the tab
                        // is still saved with the new contact.
                        if (lPosTab.Name.IndexOf('-')>0)
                        {
                            lPosTab.Name = lPosTab.Name.Substring(0, lPosTab.Name.IndexOf('-') + 1) + " " + (lContact.Firstname + " " + lContact.Lastname).Trim();

                        }
                        if (Convert.ToBoolean(lPosTab.Save()[0]))
                        {
                            SdlActivityLog.AddActivity("POS Delivery Table was updated: " + SdhPosTab.GetName(PosTabID), Enums.ActivityCategory.POS, PosTabID, pActiveUserID);
                            // Transactions are moved over only when the tab saved successfully.
                            transferContactTransactions(pActiveUserID, ContactID, PosTabID);
                        }
                    }
                }
                else
                {
                    // A new delivery appends the contact name, so 'Table 5' becomes 'Table 5 -
                    // Jane Doe'; Trim drops the stray space when one name part is empty.
                    lPosTab.Name = lPosTab.Name + " - " + (lContact.Firstname + " " + lContact.Lastname).Trim();
                    if (Convert.ToBoolean(lPosTab.Save()[0]))
                    {
                        SdlActivityLog.AddActivity("User created a new Delivery: " + SdhPosTab.GetName(PosTabID), Enums.ActivityCategory.POS, PosTabID, pActiveUserID);
                    }
                }
            }
            return lRetVal;
        }

        /// <summary>
        /// Edits every transaction of the tab, with a text naming the transaction's previous
        /// contact and the new one, and sets each transaction's ContactID to -1 before saving;
        /// pNewContactID is used only for that text.
        /// </summary>
        private void transferContactTransactions(int pActiveUserID, int pNewContactID, int pPosTabID)
        {
            List<SdhTransaction> lTrans = SdhTransaction.LoadPosTableTransactions(pPosTabID);
            if (lTrans.Count > 0)
            {
                string lOpID = string.Empty;
                foreach (SdhTransaction lRanReportJob in lTrans)
                {
                    // The old name is read before ContactID is overwritten on the next line;
                    // swapping the two would log the name for -1 instead of the previous contact.
                    lOpID = "Contact changed from " + SdlContact.GetNameSurname(lRanReportJob.ContactID) + " to " + SdlContact.GetNameSurname(pNewContactID);
                    lRanReportJob.ContactID = -1;
                    lRanReportJob.EditTransaction(lOpID, pActiveUserID);  
                }
            }
        }


        /// <summary>
        /// Returns a contact's past deliveries, newest DeliveryID first, limited to pCount rows
        /// when pCount is positive and unlimited otherwise. A delivery counts only if its tab is
        /// closed, not deleted and has at least one uncancelled transaction printed at the POS; the
        /// SUM is NULL when no such transaction exists, which fails the &gt; 0 test. Returns an
        /// empty list on error.
        /// </summary>
        public static List<PosDelivery> LoadContactDeliveries(int pContactID, int pCount)
        {
            var lStrSQLStatement = string.Empty;
            List<PosDelivery> lRetVal = new List<PosDelivery>();
            try
            {
                lStrSQLStatement = ((pCount > 0)? "SELECT TOP " + pCount.ToString() : "SELECT") +
                                   " D.DeliveryID, D.PosTabID, D.ContactID, D.DateCreated, D.SpecialRequirements" +                                  
                                   " FROM SdPosDeliveries D INNER JOIN SdPosTabs " +
                                   " ON D.PosTabID=SdPosTabs.PosTabID" +
                                   " WHERE D.ContactID=" + pContactID.ToString() +
                                   " AND SdPosTabs.IsDeleted=" + DatabaseHandler.SQLBoolean(false) +
                                   " AND SdPosTabs.Closed=" + DatabaseHandler.SQLBoolean(true)+
                                   // check if table has printed transactions
                                   " AND ((SELECT SUM(T.TransactionID) FROM SdTransactions AS T WHERE"+
                                   " T.PosTabID=SdPosTabs.PosTabID AND T.Cancel_TransactionID IS NULL AND T.IsPOSPrinted=" + DatabaseHandler.SQLBoolean(true) + ") > 0)"+
                                   " ORDER BY DeliveryID DESC";

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    lDB.CreateCommand(lStrSQLStatement);
                    using (DbDataReader lDBDataReader = lDB.ExecuteReader())
                    {
                        PosDelivery lDelivery;
                        int start = 0;
                        while (lDBDataReader.Read())
                        {
                            // start is reset for each row so the ++start calls walk columns 0 to 4
                            // in SELECT order.
                            start = 0;
                            lDelivery = new PosDelivery();
                            lDelivery.DeliveryID = lDB.SQLGetId(lDBDataReader, start);
                            lDelivery.PosTabID = lDB.SQLGetId(lDBDataReader, ++start);
                            lDelivery.ContactID = lDB.SQLGetId(lDBDataReader, ++start);
                            lDelivery.DateCreated = lDB.SQLGetDateTime(lDBDataReader, ++start);
                            lDelivery.SpecialRequirements = lDB.SQLGetString(lDBDataReader, ++start);
                            lRetVal.Add(lDelivery);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }
            return lRetVal;
        }

        /// <summary>
        /// Loads the delivery of a particular contact
        /// </summary>
        /// <param name="pPosTabID"></param>
        /// <param name="pContactID"></param>
        /// <returns></returns>
        public static PosDelivery Load(int pPosTabID, int pContactID)
        {
            var lStrSQLStatement = string.Empty;
            PosDelivery lRetVal = new PosDelivery();
            try
            {
                // Two queries: this one finds the DeliveryID for the tab and contact pair, then
                // LoadByDeliveryID reads the full row; with no match or an error the caller gets a
                // new PosDelivery whose DeliveryID is -1.
                lStrSQLStatement = "SELECT DeliveryID FROM SdPosDeliveries WHERE PosTabID=" + pPosTabID.ToString() +
                                    " AND ContactID=" + pContactID.ToString();
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    lDB.CreateCommand(lStrSQLStatement);
                    using (DbDataReader lDBDataReader = lDB.ExecuteReader())
                    {
                        if (lDBDataReader.Read())
                        {
                            int lStart = 0;
                            int lDeliveryID = lDB.SQLGetId(lDBDataReader, lStart);
                            if (lDeliveryID >= 0)
                            {
                                lRetVal = LoadByDeliveryID(lDeliveryID);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }
            return lRetVal;
        }

        /// <summary>
        /// Returns the first delivery found for the tab, or a default PosDelivery with DeliveryID
        /// -1 if there is none.
        /// </summary>
        public static PosDelivery LoadByPosTabID(int pPosTabID)
        {
            return loadByWhereStr("WHERE PosTabID=" + pPosTabID.ToString());
        }

        public static PosDelivery LoadByDeliveryID(int pDeliveryID)
        {
            return loadByWhereStr("WHERE DeliveryID=" + pDeliveryID.ToString());
        }

        /// <summary>
        /// Shared reader for the Load methods: pWhereStr is appended verbatim after the table name,
        /// only the first row is read, and a default PosDelivery is returned when no row matches or
        /// the query throws, which is logged.
        /// </summary>
        private static PosDelivery loadByWhereStr(string pWhereStr)
        {
            var lStrSQLStatement = string.Empty;
            PosDelivery lRetVal = new PosDelivery();
            try
            {
                lStrSQLStatement = "SELECT DeliveryID, PosTabID, ContactID, DateCreated, SpecialRequirements FROM SdPosDeliveries "+ pWhereStr;

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    lDB.CreateCommand(lStrSQLStatement);
                    using (DbDataReader lDBDataReader = lDB.ExecuteReader())
                    {
                        int start = 0;
                        if (lDBDataReader.Read())
                        {
                            start = 0;
                            lRetVal = new PosDelivery();
                            lRetVal.DeliveryID = lDB.SQLGetId(lDBDataReader, start);
                            lRetVal.PosTabID = lDB.SQLGetId(lDBDataReader, ++start);
                            lRetVal.ContactID = lDB.SQLGetId(lDBDataReader, ++start);
                            lRetVal.DateCreated = lDB.SQLGetDateTime(lDBDataReader, ++start);
                            lRetVal.SpecialRequirements = lDB.SQLGetString(lDBDataReader, ++start);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }
            return lRetVal;
        }

        /// <summary>
        /// Trims the search value and turns each straight apostrophe into a typographic one, so a
        /// name like O'Neil does not end the quoted LIKE literal; such a search then matches only
        /// names stored with the typographic apostrophe.
        /// </summary>
        private static string cleanSearchStr(string pStr)
        {
            return pStr.Trim().Replace("'", "’");
        }
        #endregion

        #region Contacts

        /// <summary>
        /// Copies the Contact struct onto an SdlContact built from Contact.ContactID and saves it;
        /// on success the saved ID goes into ContactID so the delivery Save can use it, and the add
        /// or update is logged. A missing last name returns false before anything is written.
        /// </summary>
        public bool SaveDeliveryContact(int pActiveUserID)
        {
            try
            {
                Structs.DeliveryContact lContact = Contact;
                if (string.IsNullOrEmpty(lContact.LastName)) return false;
                SdlContact lNewContact = new SdlContact(lContact.ContactID);
                // A title ID of zero or less falls back to the active venue's default title.
                if (lContact.TitleID > 0)
                    lNewContact.TitleID = lContact.TitleID;
                else
                    lNewContact.TitleID = SdlCache.ActiveVenue.DefaultTitleID;
                lNewContact.Firstname = lContact.FirstName;
                lNewContact.Lastname = lContact.LastName;
                lNewContact.TelNumberCell = lContact.CellNo;
                lNewContact.TelNumberHome = lContact.TelNo;
                lNewContact.EmailAddress = lContact.Email;
                // Only contacts without a positive ID get the Guardian and Other flags; existing
                // contacts keep their flags.
                if (lNewContact.ContactID <= 0)
                    lNewContact.ContactFlag = (int) Enums.ContactFlags.Guardian | (int) Enums.ContactFlags.Other;
                lNewContact.AddressHomeCntryID = lContact.AddressCntryID;
                lNewContact.AddressHomeProv = lContact.AddressProv;
                lNewContact.AddressHomeCity = lContact.AddressCity;
                lNewContact.AddressHomeAddress = lContact.StreetAddress;
                lNewContact.AddressHomeCode = lContact.AddresseCode;
                lNewContact.PersonalAuth = lContact.PersonalAuth;

                if (lNewContact.Save(pActiveUserID))
                {
                    ContactID = lNewContact.ContactID;
                    
                    SdlActivityLog.AddActivity("User " + (lContact.ContactID > 0 ? "updated a" : "added a new") + " contact: " + lNewContact.Firstname + " " + lNewContact.Lastname,Enums.ActivityCategory.Contact, lNewContact.ContactID, pActiveUserID);
                    return true;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }
            return true;
        }

        /// <summary>
        /// Shared SELECT for the contact readers, ending after the FROM/JOIN so callers append a
        /// WHERE. Its 17 columns are read by position (0 ContactID, 1 title name, 8 RedFlag into
        /// BlackListed, 9 date of the contact's latest delivery into PreviousOrder, 16 country
        /// name), so any change here must be matched in GetDeliveryContact and
        /// PosDeliverySearchContact. The LEFT JOIN keeps contacts without a title.
        /// </summary>
        private static string getDeliveryContactSQL()
        {    
            return "SELECT DISTINCT  C.ContactID,T.Name,C.Firstname,C.Lastname,C.TelNumberCell,C.TelNumberHome,C.EmailAddress,C.AddressHomeAddress,C.RedFlag," +
                            "(SELECT TOP 1 DateCreated FROM SdPosDeliveries WITH (NOLOCK) WHERE SdPosDeliveries.ContactID=C.ContactID ORDER BY SdPosDeliveries.DateCreated DESC),C.AddressHomeProv,C.AddressHomeCity,C.AddressHomeCntryID,C.AddressHomeCode,T.TitleID,C.PersonalAuth,"
                            + "(SELECT CNT.Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " CNT WITH (NOLOCK) WHERE CNT.CountryID=C.AddressHomeCntryID AND C.AddressHomeCntryID IS NOT NULL) "+
                            "FROM " + SdlCache.GetSharedTableName("SdContacts") + 
                           " C  LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + " T ON T.TitleID=C.TitleID";
        }

        /// <summary>
        /// Loads the contact for the specified ID
        /// </summary>
        /// <param name="pContactID">Specified ID</param>
        /// <returns>Returns the contact, otherwise an empty contact is returned.</returns>
        public static Structs.DeliveryContact GetDeliveryContact(int pContactID)
        {
            Structs.DeliveryContact lCont = new Structs.DeliveryContact();

            String lStrSQLStatement = String.Empty;

            // Without a matching row the returned struct keeps its default values.
            lStrSQLStatement = getDeliveryContactSQL() + " WHERE C.ContactID=" + pContactID.ToString();


            try
            {
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    lDB.CreateCommand(lStrSQLStatement);
                    using (DbDataReader lDBDataReader = lDB.ExecuteReader())
                    {
                        if (lDBDataReader.Read())
                        {
                            int lIndex = 0;

                            lCont.ContactID = lDB.SQLGetId(lDBDataReader, lIndex);
                            lCont.Title = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.FirstName = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.LastName = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.CellNo = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.TelNo = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.Email = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.StreetAddress = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.BlackListed = lDB.SQLGetBoolean(lDBDataReader, ++lIndex);
                            lCont.PreviousOrder = lDB.SQLGetDateTime(lDBDataReader, ++lIndex);
                            lCont.AddressProv = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.AddressCity = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.AddressCntryID = lDB.SQLGetId(lDBDataReader, ++lIndex);
                            lCont.AddresseCode = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.TitleID = lDB.SQLGetId(lDBDataReader, ++lIndex);
                            lCont.PersonalAuth = lDB.SQLGetBoolean(lDBDataReader, ++lIndex);
                            lCont.AddressCntry = lDB.SQLGetString(lDBDataReader, ++lIndex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }
            return lCont;
        }

        /// <summary>
        /// Runs the shared contact SELECT with the WHERE built from the criteria; if the builder
        /// reports a message, an empty list is returned without querying. Rows come back ordered by
        /// ContactID, one struct each; on error the exception is logged and the rows read so far
        /// are returned.
        /// </summary>
        public static List<Structs.DeliveryContact> PosDeliverySearchContact( Structs.ContactSearchCriteria pCriteria)
        {
            // Initialize
            List<Structs.DeliveryContact> lConts = new List<Structs.DeliveryContact>();
            String lStrSQLStatement = string.Empty;
            string lSearchError = string.Empty;

            lStrSQLStatement = getDeliveryContactSQL() + " " + contactSearchWhereStr(pCriteria, out lSearchError);

            if (!string.IsNullOrEmpty(lSearchError)) return new List<Structs.DeliveryContact>();
            try
            {
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    lDB.CreateCommand(lStrSQLStatement);
                    using (DbDataReader lDBDataReader = lDB.ExecuteReader())
                    {
                        Structs.DeliveryContact lCont;

                        while (lDBDataReader.Read())
                        {
                            // lIndex restarts at 0 for each row; the order of reads must match
                            // getDeliveryContactSQL.
                            int lIndex = 0;
                            lCont = new Structs.DeliveryContact();

                            lCont.ContactID = lDB.SQLGetId(lDBDataReader, lIndex);
                            lCont.Title = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.FirstName = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.LastName = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.CellNo = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.TelNo = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.Email = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.StreetAddress = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.BlackListed = lDB.SQLGetBoolean(lDBDataReader, ++lIndex);
                            lCont.PreviousOrder = lDB.SQLGetDateTime(lDBDataReader, ++lIndex);
                            lCont.AddressProv = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.AddressCity = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.AddressCntryID = lDB.SQLGetId(lDBDataReader, ++lIndex);
                            lCont.AddresseCode = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lCont.TitleID = lDB.SQLGetId(lDBDataReader, ++lIndex);
                            lCont.PersonalAuth = lDB.SQLGetBoolean(lDBDataReader, ++lIndex);
                            lCont.AddressCntry = lDB.SQLGetString(lDBDataReader, ++lIndex);
                            lConts.Add(lCont);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ExceptionLog);
            }
            return lConts;
        }

        /// <summary>
        /// Builds the WHERE and ORDER BY for the contact search. A negative TitleID sets
        /// pOutMessage to the resource text and returns an empty string. Otherwise fixed filters
        /// exclude placeholder names, ContactID 1 and inactive contacts, and each non-empty
        /// criterion adds a LIKE '%value%' test joined by OR, so matching any one field is enough.
        /// Example: FirstName 'Ann' and City 'Leeds' give ...AND (C.Firstname LIKE '%Ann%' OR
        /// C.AddressHomeCity LIKE '%Leeds%') ORDER BY C.ContactID.
        /// </summary>
        private static string contactSearchWhereStr(Structs.ContactSearchCriteria pCriteria, out string pOutMessage)
        {
            string lWhereStr = string.Empty;
            pOutMessage = string.Empty;
            bool lHadPrevSearchCriteria = false;
            if (pCriteria.TitleID < 0)
            {
                pOutMessage = SdlResources.getValue("strSpecifyCrit");
                return string.Empty;
            }
            lWhereStr = " WHERE Firstname <> 'Blocked'  AND Lastname <> 'Out of Service'  AND C.ContactID != 1 AND C.IsActive=" + DatabaseHandler.SQLBoolean(true);

            lWhereStr += " AND (";

            if (!string.IsNullOrEmpty(pCriteria.FirstName))
            {
                lWhereStr += "C.Firstname LIKE '%" + cleanSearchStr(pCriteria.FirstName) + "%'";
                // lHadPrevSearchCriteria decides whether the next clause needs an OR in front.
                lHadPrevSearchCriteria = true;
            }
            if (!string.IsNullOrEmpty(pCriteria.LastName))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.Lastname LIKE '%" + cleanSearchStr(pCriteria.LastName) + "%'";
                lHadPrevSearchCriteria = true;
            }
            if (!string.IsNullOrEmpty(pCriteria.CellNumber))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.TelNumberCell LIKE '%" + cleanSearchStr(pCriteria.CellNumber) + "%'";
                lHadPrevSearchCriteria = true;
            }
            // A telephone criterion is tested against both the home and the work number.
            if (!string.IsNullOrEmpty(pCriteria.TelNumber))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.TelNumberHome LIKE '%" + cleanSearchStr(pCriteria.TelNumber) + "%'";
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.TelNumberWork LIKE '%" + cleanSearchStr(pCriteria.TelNumber) + "%'";
                lHadPrevSearchCriteria = true;
            }
            if (!string.IsNullOrEmpty(pCriteria.EmailAddress))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.EmailAddress LIKE '%" + cleanSearchStr(pCriteria.EmailAddress) + "%'";
                lHadPrevSearchCriteria = true;
            }
            if (!string.IsNullOrEmpty(pCriteria.Address.Province))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.AddressHomeProv LIKE '%" + cleanSearchStr(pCriteria.Address.Province) + "%'";
                lHadPrevSearchCriteria = true;
            }
            if (!string.IsNullOrEmpty(pCriteria.Address.City))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.AddressHomeCity LIKE '%" + cleanSearchStr(pCriteria.Address.City) + "%'";
                lHadPrevSearchCriteria = true;
            }
            if (!string.IsNullOrEmpty(pCriteria.Address.StreetAddress))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.AddressHomeAddress LIKE '%" + cleanSearchStr(pCriteria.Address.StreetAddress) + "%'";
                lHadPrevSearchCriteria = true;
            }

            if (!string.IsNullOrEmpty(pCriteria.Address.Code))
            {
                lWhereStr += (lHadPrevSearchCriteria ? " OR " : "") + "C.AddressHomeCode LIKE '%" + cleanSearchStr(pCriteria.Address.Code) + "%'";
                lHadPrevSearchCriteria = true;
            }

            lWhereStr += ")";

            

            // ORDER BY is part of the returned string, so callers must append nothing after it.
            lWhereStr += " ORDER BY C.ContactID";

            return lWhereStr;
        }

        #endregion

        #region old delivery
        /// <summary>
        /// Rebuilds an earlier delivery as two strings: element 0 is its special requirements,
        /// element 1 the item list. Items are the uncancelled product transactions on that
        /// delivery's tab; those whose Comments start with '*' are skipped here and printed only
        /// under their parent by printModifiers. Each item gives a 'quantity x comments' line, then
        /// its POS comment lines, then its modifiers.
        /// </summary>
        public static List<string> GetPreviousPOSDeliveryTexts(int pDeliveryID)
        { 
            string lPrevInstructions = string.Empty;
            string lPrevTransactions = string.Empty;
            // An unknown ID gives a default delivery, so the transaction query then runs with
            // PosTabID -1.
            PosDelivery lOldDelivery = LoadByDeliveryID(pDeliveryID);
            lPrevInstructions = lOldDelivery.SpecialRequirements;
            SdhTransaction lTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            List<SdhTransaction> lTransactions = lTrans.LoadTransactions("WHERE PosTabID=" + lOldDelivery.PosTabID +
                                                                         " AND ProductID IS NOT NULL AND Cancel_TransactionID IS NULL", 0);
            if (lTransactions != null)
            {
                foreach (SdhTransaction lT in lTransactions)
                {
                    if (!lT.Comments.StartsWith("*"))
                    {
                        // Items are joined with newlines and no separator before the first, for
                        // example '2 x Burger\n1 x Chips'.
                        lPrevTransactions = lPrevTransactions + ((lPrevTransactions.Length > 0)?"\n":"") + lT.Quantity + " x " + lT.Comments;
                        if (!string.IsNullOrEmpty(lT.POSComment))
                            foreach (string lSplitRow in lT.POSComment.Split('\n'))
                            {
                                lPrevTransactions += "\n" + lSplitRow;
                            }
                        lPrevTransactions += printModifiers(lTransactions, lT.TransactionID);
                    }
                }
            }
            return new List<string>{lPrevInstructions,lPrevTransactions};
            
        }

        /// <summary>
        /// For each transaction whose Modifier_TransactionID equals pTranID, appends a line with
        /// the quantity inserted after the first '*' (or at the start if there is none), then its
        /// POS comment rows, then its own modifiers by recursion, so nested modifiers follow their
        /// parent depth-first. Example: quantity 1 with comments '*Extra cheese' gives '\n*1 X
        /// Extra cheese'.
        /// </summary>
        private static string printModifiers(List<SdhTransaction> pTrans, int pTranID)
        {
            string lRetVal = string.Empty;
            if (pTrans != null)
            {
                int lEndPos = 0;
                string lTmpStr;
                string lAddStr = "";
                foreach (var lTran in pTrans)
                {
                    if (lTran.Modifier_TransactionID == pTranID)
                    {
                        lTmpStr = lTran.Comments.Trim();
                        lAddStr = lTran.Quantity + " X ";
                        lEndPos = 0;
                        if (lTmpStr.Contains("*"))
                            lEndPos = lTmpStr.IndexOf("*")+1;
                        // The comment is cut to 34 characters before the quantity is inserted, so
                        // the printed line can exceed 34; both branches insert the same way.
                        if (lTmpStr.Length > 34)
                        {
                            lTmpStr = lTmpStr.Substring(0, 34);
                            lRetVal += "\n" + lTmpStr.Insert(lEndPos, lAddStr);
                        }
                        else
                            lRetVal += "\n" + lTmpStr.Insert(lEndPos, lAddStr);

                        if (lTran.POSComment != "")
                            foreach (string lSplitRow in lTran.POSComment.Split('\n'))
                            {
                                // Each POS comment row is trimmed and cut to 37 characters.
                                if (lSplitRow.Trim().Length > 37)
                                {
                                    lRetVal += "\n" +  lSplitRow.Trim().Substring(0, 37); 
                                }
                                else
                                    lRetVal += "\n" + lSplitRow.Trim();
                            }


                        // Recursion ends when no transaction names the current one as its modifier
                        // parent.
                        lRetVal += printModifiers(pTrans, lTran.TransactionID);
                    }
                }

            }
            return lRetVal;
        }
        #endregion

    }
}
