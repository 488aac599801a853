/*
 * Merges this server's local contacts and accounts into a shared contact database, then changes
 * the local references so they use the shared IDs. SyncDatabaseInfo opens two connections: a
 * master on the shared database and a slave on the local one. It first copies the lookup rows the
 * shared side lacks, such as titles, languages and statuses, and builds lists that pair each local
 * lookup ID with its shared ID. It then runs a contact pass and an account pass, each on a worker
 * thread that it waits for. Each pass copies missing rows with INSERT ... SELECT statements, maps
 * copied lookup IDs through those lists, and rewrites every local column that holds an old ID.
 * Temporary Merged_ bit columns are added before the contact pass, reset before the account pass
 * and dropped at the end, and they stop a row from being renumbered twice.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Threading;
using SBase;
using System.Data.OleDb;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Every member is static, so the connections, lookup lists and error slot are shared by every
    /// caller, and two runs at the same time would overwrite each other's state.
    /// </summary>
    public class SdlSharedDatabase
    {
        #region ... Constructor (Private members) ...
         
        /// <summary>
        /// Name of the shared database, taken from the active venue. It is used to open the master
        /// connection and as the three-part prefix of the contact and account INSERT targets.
        /// </summary>
        private static string mSharedDBName = "";

        /// <summary>
        /// Holds the last contact INSERT text built by getContactTableInsertString. It is rebuilt
        /// for every contact because the text embeds a fresh sequence value.
        /// </summary>
        private static string mCreateContactSQLString = "";
        /// <summary>
        /// Account counterpart of mCreateContactSQLString, rebuilt for every copied account for the
        /// same reason.
        /// </summary>
        private static string mCreateAccountSQLString = "";
        /// <summary>
        /// This server's number, -1 until SyncDatabaseInfo sets it. Only values above 1 move image,
        /// rate and user IDs into numbered per-server columns such as ImageID_2; server 1 keeps the
        /// base columns.
        /// </summary>
        private static int mServerNo = -1;

        /// <summary>
        /// Connection to the shared database. It receives every insert and update aimed at shared
        /// rows and runs the cross-database INSERT ... SELECT copies.
        /// </summary>
        private static IDatabase mMasterSQLCon;
        /// <summary>
        /// Connection to the local database, opened with an empty name. It reads source rows and
        /// the name-matching joins, and it runs the renumbering and Merged_ column batches.
        /// </summary>
        private static IDatabase mSlaveSQLCon;

        /// <summary>
        /// When non-null, executeSlaveDBCommand enlists local batches in this transaction and the
        /// catch in SyncDatabaseInfo rolls it back.
        /// </summary>
        private static DbTransaction mSQLTransaction = null;

        /// <summary>
        /// Table metadata from SdlCache.Tables, loaded by whichever builder runs first. It is kept
        /// across runs because nothing resets it.
        /// </summary>
        private static List<Table> mDatabaseTables;
        
        /// <summary>
        /// Each lookup list holds (local ID, shared ID) pairs for rows whose Name matches in both
        /// databases and whose IDs are 1000 or more on both sides. Lookups scan the list in order
        /// and take the first pair with the wanted key.
        /// </summary>
        private static List<KeyValuePair<int, int>> mTitles;
        private static List<KeyValuePair<int, int>> mContactText1s;
        private static List<KeyValuePair<int, int>> mContactText2s;
        private static List<KeyValuePair<int, int>> mCCTypes;
        private static List<KeyValuePair<int, int>> mRelationshipTypes;
        private static List<KeyValuePair<int, int>> mLanguages;
        private static List<KeyValuePair<int, int>> mBankAccountTypes;
        private static List<KeyValuePair<int, int>> mEthnicities;
        private static List<KeyValuePair<int, int>> mReligions;
        private static List<KeyValuePair<int, int>> mStatuses;
        private static List<KeyValuePair<int, int>> mCountries;
        /// <summary>
        /// Drives the copy of a new contact's profile links: only local profile instances that have
        /// a pair here get a link row in the shared database.
        /// </summary>
        private static List<KeyValuePair<int, int>> mProfileInstances;
        /// <summary>
        /// Must be filled before profile instances are copied, because
        /// createNewMasterProfileInstance maps each copied class ID through it.
        /// </summary>
        private static List<KeyValuePair<int, int>> mProfileClasses;

        /// <summary>
        /// Written by a worker thread's catch and rethrown by startSynchronization on the calling
        /// thread, so errors from either pass reach SyncDatabaseInfo's catch.
        /// </summary>
        private static Exception mThreadException = null;
        #endregion
        #region ... Entry Function... 
        /// <summary>
        /// Main Synchronization function
        /// </summary>
        public static bool SyncDatabaseInfo()
        {
            // Stays false unless both passes finish and the shared connection check between them
            // succeeds.
            bool syncResult = false;
            try 
            {
                //Check if the contact database is shared
                if (!SdlCache.ActiveVenue.ShareContactDatabase())
                {
                    // Returns false before any connection is opened or any data is written.
                    Utils.WriteLog("There is no shared database name specified. Please verify whether details are correct and try again.", Utils.LogType.Error);
                    return false;
                }

                //Initialize Variables
                mServerNo = SdlCache.ActiveVenue.ServerNo;
                // Both values come from the active venue and stay in static fields for the rest of
                // the run.
                mSharedDBName = SdlCache.ActiveVenue.ContactDatabaseName;

                //Data Access
                mMasterSQLCon = DatabaseHandler.GetDatabaseHandler(mSharedDBName);
                // An empty name gives the handler for the local database, while the line before
                // opens the shared one by name.
                mSlaveSQLCon = DatabaseHandler.GetDatabaseHandler("");

                //Master == Slave?
                if (mMasterSQLCon.Database().ToString().ToLower() == mSlaveSQLCon.Database().ToString().ToLower())
                {
                    // The names are compared case-insensitively, so names that differ only in case
                    // count as the same database and the run stops before anything is copied.
                    Utils.WriteLog("The shared database name is incorrect." +
                                   "The server is trying to sync data to the same database. " +
                                   "From '" + mSlaveSQLCon.Database().ToString() + "' To '" + mMasterSQLCon.Database().ToString() + "'.", Utils.LogType.Error);
                    // Blanks the venue's contact database name in SdlCache, as the catch below
                    // also does after any error.
                    SdlCache.ActiveVenue.ContactDatabaseName = "";
                    return false;
                }
                // Must run before either pass. The contact and account adjustments loop over the
                // lookup lists it fills, and those lists start as null. It also copies missing
                // lookup rows to the shared database.
                getSecondaryTablesData();

                // true selects the contact pass. startSynchronization either returns true or
                // throws, so a failed pass lands in the catch below instead of returning false.
                syncResult = startSynchronization(true);

                if (syncResult)
                {
                    // !!! If we have to do the sync on Contacts, we then need to check if the databases are stll connectedd, and if not
                    // Connected, then prevent the secone sync on Accounts from taking place.
                    if (!Utils.CheckSQLConnection(mSharedDBName))
                    {
                        // The shared connection is checked again after the contact pass. If it is
                        // lost, syncResult becomes false, the account pass is skipped and the
                        // method returns false without throwing.
                        Utils.WriteLog("Could not connect to shared Database, '" + mSharedDBName + "'." , Utils.LogType.Error);
                        syncResult = false;
                    }
                    if (syncResult)
                    {
                        // Account pass. It relies on the Merged_ columns that the contact pass
                        // added.
                        syncResult = startSynchronization(false);
                    }
                }
            }
            catch (Exception ex) 
            {
                // Any failure in the lookup copy or in either pass ends here. The error is logged,
                // syncResult stays false and the shared database name is blanked.
                Utils.WriteLog(ex, Utils.LogType.Error);
                try
                {
                    // Rolls back only when a transaction is set, undoing any local batches
                    // enlisted in it.
                    if (mSQLTransaction != null)
                    {
                        mSQLTransaction.Rollback();
                        mSQLTransaction.Dispose();
                    }
                    // The finally block below tries the same drop again. removeMergedCollumns logs
                    // its own errors instead of throwing, so a second attempt on columns that are
                    // already gone does no harm.
                    removeMergedCollumns();
                }
                catch (Exception exInner)
                {
                    // Errors during cleanup are logged and swallowed, so the outer error stays the
                    // one reported.
                    Utils.WriteLog(exInner, Utils.LogType.Error);
                }
                SdlCache.ActiveVenue.ContactDatabaseName = "";
            }
            finally
            {
                // Runs on success, on failure and on early returns, so the local tables do not
                // keep the Merged_ columns. If the run failed before addMergedCollumns, the drop
                // fails and is only logged.
                removeMergedCollumns();
                // Closes both connections on every exit path. The null checks cover a connection
                // that was never assigned.
                if (mMasterSQLCon != null)
                    mMasterSQLCon.CloseConnection();
                if (mSlaveSQLCon != null)
                    mSlaveSQLCon.CloseConnection();
            }
           
            return syncResult;
        }
        
        /// <summary>
        /// Runs one pass on a new thread at highest priority and waits for it with Join, so the
        /// call is synchronous for the caller. The worker stores any exception in mThreadException
        /// instead of letting it end the thread. After Join the stored exception is thrown here, on
        /// the caller's thread. The method therefore returns true or throws, and never returns
        /// false.
        /// </summary>
        private static bool startSynchronization(bool pContacts)
        {
            Thread thread;
            if (pContacts)
            {
                thread = new Thread(new ThreadStart(syncContacts));
            }
            else
            { 
                thread = new Thread(new ThreadStart(syncAccounts));
            }
            thread.Priority = ThreadPriority.Highest;
            // Cleared before the start so an error left from the contact pass or an earlier run is
            // not thrown again.
            mThreadException = null;
            thread.Start();
            thread.Join();
            if (mThreadException != null)
            {
                throw mThreadException;
            }
            return true;
        }
        #endregion

        #region ... Contacts ...

        /// <summary>
        /// One local contact's identity fields as read by loadContactsSyncInfo. The names, email
        /// and cell number are the match keys used by checkContactOnMasterDB, and ImageID goes into
        /// this server's image column.
        /// </summary>
        private struct ContactSyncStruct
        {
            public int ContactID;
            public string FirstName;
            public string LastName;
            public string Email;
            public string CellNumber;
            public int ImageID;
        }

        /// <summary>
        /// Receives the IDs from an OUTPUT clause after a row is copied to the shared database. A
        /// contact copy fills ContactID and the contact lookup fields, and an account copy fills
        /// AccountID, the country, card and bank fields, and the rate and user fields. The rest
        /// stay 0.
        /// </summary>
        private struct SecondaryTablesDataSyncStruct
        {
            public int ContactID;
            public int TitleID;
            public int ContactText1ID;
            public int ContactText2ID;
            public int RelationshipTypeID;
            public int LanguageID;
            public int EthnicityID;
            public int ReligionID;
            public int StatusID;
            public int ImageID;
            public int AccountID;
            public int RateNameID;
            public int RealTime_RateNameID;
            public int Responsible_UserID;
            public int PosAccRateNameID;
            public int CountryID;
            public int CCardTypeID;
            public int BankAccountTypeID;
        }

        /// <summary>
        /// Runs on a worker thread started by startSynchronization. It must not throw, so any error
        /// is stored for the caller to rethrow. For each local contact: look for a shared match. If
        /// there is none, copy the contact across. If there is one, record this server's image. Either
        /// way, when the IDs differ, move every local reference to the shared ID.
        /// </summary>
        private static void syncContacts()
        {
            int masterDBContactID;
            try 
            ///Steps: 
            ///1 - Load existing contacts data and check if match EXACTLY one record in shared DB: if found then get ID and store link(s)
            ///    If cannot find relationship - create new record in shared DB and store link(s)
            {
                // Reads every local contact before any shared-side write.
                List<ContactSyncStruct> contacts = loadContactsSyncInfo();
                // The Merged_ columns must exist before any renumbering statement runs,
                // because getUpdateDBString reads and writes them. They are added even when
                // there are no local contacts, because the account pass resets them and the
                // final step drops them.
                addMergedCollumns();
                if (contacts != null && contacts.Count > 0)
                {
                    foreach (var item in contacts)
                    {
                        // A result of 0 or below means there is no shared match.
                        // createNewMasterContact then copies the row and returns its new shared
                        // ID, or -1 when no row came back.
                        masterDBContactID = checkContactOnMasterDB(item);
                        if (masterDBContactID <= 0)
                        {
                           masterDBContactID = createNewMasterContact(item.ContactID);
                        }
                        else
                        {
                            // For a matched contact only this server's image column is written.
                            // The shared contact's other fields and lookup IDs are left as they
                            // are.
                            updateExistingMasterContactLinkIDs(item, masterDBContactID);
                        }
                        // Renumbering is skipped when the copy returned -1 or when the shared ID
                        // equals the local one. Example: local contact 37 matched to shared 512
                        // rewrites every local reference from 37 to 512.
                        if (masterDBContactID > 0 && masterDBContactID != item.ContactID)
                        {
                            updateSlaveDBContactIDs(masterDBContactID, item.ContactID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mThreadException = ex;
            }
        }

        

        /// <summary>
        /// Reads all rows of the local SdContacts through the slave connection. The reader indices
        /// follow the column order in getContactSyncSQLString (ContactID, Lastname, Firstname,
        /// EmailAddress, TelNumberCell, ImageID), so a change to one needs the same change in the
        /// other.
        /// </summary>
        private static List<ContactSyncStruct> loadContactsSyncInfo()
        {
            ContactSyncStruct contSy;
            List<ContactSyncStruct> syncList = new List<ContactSyncStruct>();
            String SQLStr =  getContactSyncSQLString();
                   mSlaveSQLCon.CreateCommand(SQLStr, null);
                   using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
                   {
                       while (SQLReply.Read())
                       {
                           contSy = new ContactSyncStruct();
                           contSy.ContactID = mSlaveSQLCon.SQLGetId(SQLReply, 0);
                           contSy.LastName = mSlaveSQLCon.SQLGetString(SQLReply, 1);
                           contSy.FirstName = mSlaveSQLCon.SQLGetString(SQLReply, 2);
                           contSy.Email = mSlaveSQLCon.SQLGetString(SQLReply, 3);
                           contSy.CellNumber = mSlaveSQLCon.SQLGetString(SQLReply, 4);
                           contSy.ImageID = mSlaveSQLCon.SQLGetId(SQLReply, 5);
                           syncList.Add(contSy);
                       }
                   }
            return syncList;
        }

        /// <summary>
        /// With pDistinct false, gives the full select of every local contact. With true, gives
        /// "SELECT TOP 1 ContactID FROM SdContacts", to which checkContactOnMasterDB appends a
        /// WHERE clause. The table name is unqualified, so it refers to whichever database the
        /// executing connection points at.
        /// </summary>
        private static string getContactSyncSQLString(bool pDistinct=false)
        {
            string SQLString = @"SELECT" + (pDistinct ? " TOP 1" : "") + " ContactID";
            if (!pDistinct)
            {
                SQLString += @",Lastname,Firstname,EmailAddress,TelNumberCell,ImageID";
            }
            SQLString += @" FROM SdContacts";
            return SQLString;
        }

        /// <summary>
        /// Looks for the contact in the shared database. Lastname always takes part, and each of
        /// Firstname, EmailAddress and TelNumberCell is added only when the local value is
        /// non-empty. A contact with only a last name therefore matches the first shared contact
        /// with that last name. TOP 1 means the first row found is used even when several match.
        /// Returns -1 when none matches.
        /// </summary>
        private static int checkContactOnMasterDB(ContactSyncStruct pContactInfo)
        {
            int masterContactID = -1;
            string SQLStr = getContactSyncSQLString(true);// @"SELECT TOP 1 ContactID FROM SdContacts" ;
            SQLStr += @" WHERE Lastname=@Lastname";
            if (!String.IsNullOrEmpty(pContactInfo.FirstName))
            {
               SQLStr +=  @" AND Firstname=@Firstname";     
            }

            if (!String.IsNullOrEmpty(pContactInfo.Email))
            {
                SQLStr += @" AND EmailAddress=@EmailAddress";
            }
            if (!String.IsNullOrEmpty(pContactInfo.CellNumber))
            {
                SQLStr += @" AND TelNumberCell=@TelNumberCell";
            }

            mMasterSQLCon.CreateCommand(SQLStr, null);

            // All four parameters are always added, whether or not the WHERE clause names them.
            mMasterSQLCon.AddParameter("@Lastname", DbType.String, Tables.SQLStringParm("SdContacts", "Lastname", pContactInfo.LastName, false), ParameterDirection.Input);
            mMasterSQLCon.AddParameter("@Firstname", DbType.String, Tables.SQLStringParm("SdContacts", "Firstname", pContactInfo.FirstName, true), ParameterDirection.Input);
            mMasterSQLCon.AddParameter("@EmailAddress", DbType.String, Tables.SQLStringParm("SdContacts", "EmailAddress", pContactInfo.Email, true), ParameterDirection.Input);
            mMasterSQLCon.AddParameter("@TelNumberCell", DbType.String, Tables.SQLStringParm("SdContacts", "TelNumberCell", pContactInfo.CellNumber, true), ParameterDirection.Input); ;

            using (DbDataReader SQLReader = mMasterSQLCon.ExecuteReader())
            {
                // Only the first row is read; any further match is ignored.
                if (SQLReader.Read())
                {
                    masterContactID = mMasterSQLCon.SQLGetId(SQLReader, 0);
                }
            }

            return masterContactID;
        }

        /// <summary>
        /// Copies one local contact to the shared database with a single INSERT ... OUTPUT ...
        /// SELECT, then maps the copied lookup IDs and image to shared values. Returns the new
        /// shared ContactID, or -1 when the insert text is empty or no row came back.
        /// </summary>
        private static int createNewMasterContact(int pSlaveContactID)
        {
            mCreateContactSQLString = getContactTableInsertString();
            if (String.IsNullOrEmpty(mCreateContactSQLString))
            {
                return -1;
            }
            // The insert text ends with "ContactID =", so appending the local ID completes the
            // WHERE clause. Example: local 37 gives "... SdContacts.ContactID =37".
            string SQLStr = mCreateContactSQLString + pSlaveContactID.ToString();
            mMasterSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReader = mMasterSQLCon.ExecuteReader())
            {
                // Stays all zero when the reader returns no row, and the method then returns -1.
                SecondaryTablesDataSyncStruct dataInfo = new SecondaryTablesDataSyncStruct();
                if (SQLReader.Read())
                {
                    // The indices follow the OUTPUT order in getContactTableInsertString: 0
                    // ContactID, 1 TitleID, through 12 ImageID. These values were copied from the
                    // local row, so the lookup IDs are still local ones at this point.
                    dataInfo.ContactID = mMasterSQLCon.SQLGetId(SQLReader, 0);
                    dataInfo.TitleID = mMasterSQLCon.SQLGetId(SQLReader, 1);
                    dataInfo.ContactText1ID = mMasterSQLCon.SQLGetId(SQLReader, 2);
                    dataInfo.ContactText2ID = mMasterSQLCon.SQLGetId(SQLReader, 3);
                    dataInfo.CCardTypeID = mMasterSQLCon.SQLGetId(SQLReader, 4);
                    dataInfo.RelationshipTypeID = mMasterSQLCon.SQLGetId(SQLReader, 5);
                    dataInfo.LanguageID = mMasterSQLCon.SQLGetId(SQLReader, 6);
                    dataInfo.BankAccountTypeID = mMasterSQLCon.SQLGetId(SQLReader, 7);
                    dataInfo.EthnicityID = mMasterSQLCon.SQLGetId(SQLReader, 8);
                    dataInfo.ReligionID = mMasterSQLCon.SQLGetId(SQLReader, 9);
                    dataInfo.StatusID = mMasterSQLCon.SQLGetId(SQLReader, 10);
                    dataInfo.CountryID = mMasterSQLCon.SQLGetId(SQLReader, 11);
                    dataInfo.ImageID = mMasterSQLCon.SQLGetId(SQLReader, 12);
                }
                // Maps the copied local lookup IDs to shared ones and copies the contact's profile
                // links before the new ID is returned.
                updateMasterContactLinkIDs(dataInfo, pSlaveContactID);

                return dataInfo.ContactID> 0 ? dataInfo.ContactID : -1;
            }
        }

        /// <summary>
        /// Builds an INSERT that copies one local SdContacts row into the shared SdContacts. The
        /// column list holds every SDCONTACTS column except CONTACTID and any column whose name
        /// contains _CONTACTID, each listed once. ContactID gets a new value from SdlSequence
        /// instead. The text ends with "ContactID =", and the caller appends the local ID. A new
        /// sequence value is drawn on every call.
        /// </summary>
        private static string getContactTableInsertString()
        {
            if (mDatabaseTables == null)
            {
                mDatabaseTables = SdlCache.Tables;
            }
            StringBuilder vals = new StringBuilder();

            foreach (Table table in mDatabaseTables)
            {
                // Table names that begin with SV, in any case after trimming, are skipped. The
                // two-character Substring needs names of at least two characters.
                if (table.mName.Trim().ToUpper().Substring(0, 2) != "SV")
                {
                    //Don't care if not contacts table.
                    if (table.mName != "SDCONTACTS")
                    {
                        // Table and column tests are exact, case-sensitive comparisons with these
                        // upper-case literals.
                        continue;
                    }
                    List<Column> columns = Tables.TableColumns(table.mName);

                    foreach (var col in columns)
                    {
                        // ContactID comes from the sequence instead, and columns containing
                        // _CONTACTID are not listed, so in the new shared row they take the
                        // table's default or NULL.
                        if (col.mName == "CONTACTID")
                        {
                            //Dont add
                            continue;
                        }
                        else if (col.mName.IndexOf("_CONTACTID") >= 0)
                        {
                            continue;
                        }
                        else if (vals.ToString().EndsWith("," + col.mName))
                        {
                            // The two text checks stop a column from being listed twice. EndsWith
                            // catches a repeat of the column appended last, and Contains with a
                            // comma on both sides catches earlier ones. Example: with
                            // ",TITLEID,NAME", a second NAME hits EndsWith and a second TITLEID
                            // hits Contains. The leading comma keeps ",LASTNAME" from counting as
                            // NAME.
                            continue;
                        }
                        else if (vals.ToString().Contains("," + col.mName + ","))
                        {
                            continue;
                        }
                        else if (table.mName == "SDCONTACTS")
                        {
                            vals.Append("," + col.mName);
                        }
                    }
                }

            }

            // Takes the next shared ContactID through the master connection, one value per call,
            // even if the copy that follows fails.
            int nextVal = SdlSequence.GetNextValue("SdContacts", mMasterSQLCon);
            StringBuilder sb = new StringBuilder();
            
            // The target uses a three-part name from mSharedDBName, while the SELECT reads the
            // local database named by Utils.DatabaseName(). The statement runs on the master
            // connection and reads across the two databases.
            sb.Append("INSERT INTO " + mSharedDBName.ToString().Trim() + ".dbo.SdContacts (");
            sb.Append("ContactID" + vals.ToString());
            // createNewMasterContact reads this OUTPUT list by position. The columns are named
            // directly, so SdContacts must have every one of them.
            sb.Append(") OUTPUT inserted.ContactID, inserted.TitleID, inserted.ContactText1ID, inserted.ContactText2ID, inserted.CCardTypeID, inserted.RelationshipTypeID, " +
                                "inserted.LanguageID, inserted.BankAccountTypeID, inserted.EthnicityID, inserted.ReligionID, inserted.StatusID, inserted.CountryID, inserted.ImageID ");

            // Selects the sequence value as a literal, followed by the same column list, so the
            // shared row gets the new key and a copy of every other listed local value. Example:
            // nextVal 4512 gives "SELECT 4512,<columns> FROM ...".
            sb.Append("SELECT " + nextVal.ToString() + vals.ToString() + " FROM " + Utils.DatabaseName() + ".dbo.SdContacts WHERE " + Utils.DatabaseName() + ".dbo.SdContacts.ContactID =");
            return sb.ToString();
        }

        

        /// <summary>
        /// Adjusts a newly copied shared contact. Each copied lookup ID is still local, so it is
        /// looked up in its (local, shared) list, and a SET clause is added when the shared ID
        /// differs. The method also copies the local contact's profile links to the shared
        /// SxContactProfileInstance, then runs one UPDATE with all the clauses. Returns true when
        /// no clause was needed and false when the UPDATE changed no row.
        /// </summary>
        private static bool updateMasterContactLinkIDs(SecondaryTablesDataSyncStruct pSyncInfo, int pSlaveContactID)
        {
            string setString = "";
            // On servers above 1 the image moves to this server's numbered column and the base
            // ImageID is cleared. Example: server 2 with image 17 adds ",ImageID = NULL
            // ,ImageID_2=17". On server 1 the copied ImageID stays.
            if (mServerNo > 1 && pSyncInfo.ImageID > 0)
            {
                setString += ",ImageID = NULL " + ",ImageID_" + mServerNo.ToString() + "=" + pSyncInfo.ImageID.ToString();
            }
            // Each loop adds at most one clause because of the break, and only when the pair's two
            // IDs differ. Example: copied TitleID 1005 with pair (1005, 1012) adds
            // ",TitleID=1012", and with (1005, 1005) nothing is added. IDs below 1000 have no
            // pairs and stay as copied.
            foreach (var keyVal in mTitles)
            {
                if (pSyncInfo.TitleID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",TitleID=" + keyVal.Value.ToString();
                    break;
                }
            }
            // ContactText1ID and ContactText2ID use separate lists because they come from separate
            // lookup tables.
            foreach (var keyVal in mContactText1s)
            {
                if (pSyncInfo.ContactText1ID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",ContactText1ID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mContactText2s)
            {
                if (pSyncInfo.ContactText2ID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",ContactText2ID=" + keyVal.Value.ToString();
                    break;
                }
            }
            // The card type, bank account type and country lists are also used by
            // updateMasterAccountLinkIDs for copied accounts.
            foreach (var keyVal in mCCTypes)
            {
                if (pSyncInfo.CCardTypeID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",CCardTypeID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mRelationshipTypes)
            {
                if (pSyncInfo.RelationshipTypeID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",RelationshipTypeID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mLanguages)
            {
                if (pSyncInfo.LanguageID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",LanguageID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mBankAccountTypes)
            {
                if (pSyncInfo.BankAccountTypeID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",BankAccountTypeID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mEthnicities)
            {
                if (pSyncInfo.EthnicityID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",EthnicityID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mReligions)
            {
                if (pSyncInfo.ReligionID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",ReligionID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mStatuses)
            {
                if (pSyncInfo.StatusID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",StatusID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mCountries)
            {
                if (pSyncInfo.CountryID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",CountryID=" + keyVal.Value.ToString();
                    break;
                }
            }
            //Update profiles
            List<int> existingProfiles = new List<int>();
            // Profile links are read from the local database by the local contact ID, because the
            // new shared contact has none yet.
            string SQLStr = @"SELECT ProfileInstanceID FROM SxContactProfileInstance WHERE ContactID = " + pSlaveContactID.ToString();
                   mSlaveSQLCon.CreateCommand(SQLStr, null);
                   using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
                   {
                       while (SQLReply.Read())
                       {
                           existingProfiles.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                       }
                   }
            // For each local profile instance ID, every pair with that key adds one link row,
            // since this inner loop has no break. Instances below 1000, or with no name match, get
            // no shared link.
            if (existingProfiles.Count > 0)
            {
                foreach (var id in existingProfiles)
                {
                    foreach (var keyVal in mProfileInstances)
                    {
                        if (keyVal.Key == id)
                        {
                            // The table name is unqualified, so the row goes into the
                            // SxContactProfileInstance of the database the master connection
                            // opened.
                            SQLStr = "INSERT INTO SxContactProfileInstance (LinkID, ContactID, ProfileInstanceID) " +
                                     " VALUES (@LinkID,@ContactID,@ProfileInstanceID)";
                            // Each link row gets its own key from the shared sequence.
                            int linkID = SdlSequence.GetNextValue("SxContactProfileInstance", mMasterSQLCon);
                            mMasterSQLCon.CreateCommand(SQLStr, null);
                            mMasterSQLCon.AddParameter("@LinkID", System.Data.DbType.Int32, Utils.SQLSetIdParm(linkID), System.Data.ParameterDirection.Input);
                            // Links the new shared contact ID from the OUTPUT to keyVal.Value, the
                            // shared profile instance ID.
                            mMasterSQLCon.AddParameter("@ContactID", System.Data.DbType.Int32, Utils.SQLSetIdParm(pSyncInfo.ContactID), System.Data.ParameterDirection.Input);
                            mMasterSQLCon.AddParameter("@ProfileInstanceID", System.Data.DbType.Int32, Utils.SQLSetIdParm(keyVal.Value), System.Data.ParameterDirection.Input);
                            mMasterSQLCon.ExecuteNonQuery();
                        }
                    }
                }
            }


            // The profile inserts above have already run. Only the contact UPDATE is skipped when
            // no clause was collected.
            if (String.IsNullOrEmpty(setString))
            {
                return true;
            }
            // Every clause starts with a comma, so removing the first one gives a valid SET list,
            // for example "TitleID=1012,CountryID=1003".
            if (setString.StartsWith(","))
            {
                setString = setString.Substring(1);
            }
            SQLStr = @"UPDATE " + SdlCache.GetSharedTableName("SdContacts") + @" SET " + setString + @" WHERE ContactID = " + pSyncInfo.ContactID.ToString();
            mMasterSQLCon.CreateCommand(SQLStr, null);
            // A zero row count, meaning no shared contact had that ContactID, returns false.
            // createNewMasterContact does not check the result.
            if (mMasterSQLCon.ExecuteNonQuery() <= 0 )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For a contact already in the shared database, only records this server's image in its
        /// numbered ImageID column. Nothing is written on server 1 or when the local contact has no
        /// image. Returns false only when the UPDATE changes no row.
        /// </summary>
        private static bool updateExistingMasterContactLinkIDs(ContactSyncStruct pSlaveContactInfo, int pMasterContactID)
        {
            string setString = "";
            // Add Image
            if (mServerNo > 1 && pSlaveContactInfo.ImageID > 0)
            {
                setString += ",ImageID_" + mServerNo.ToString() + "=" + pSlaveContactInfo.ImageID.ToString();
            }

            if (String.IsNullOrEmpty(setString))
            {
                return true;
            }
            if (setString.StartsWith(","))
            {
                setString = setString.Substring(1);
            }
            // Targets the matched shared contact by its shared ID, not by the local one.
            string SQLStr = @"UPDATE " + SdlCache.GetSharedTableName("SdContacts") + @" SET " + setString + @" WHERE ContactID = " + pMasterContactID.ToString();
            mMasterSQLCon.CreateCommand(SQLStr, null);
            if (mMasterSQLCon.ExecuteNonQuery() <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites every local reference to a contact from the old ID to the shared one. In each
        /// table not starting with SV, a column named CONTACTID or containing _CONTACTID gets one
        /// UPDATE. In SDCONTACTS itself only the _CONTACTID columns are rewritten, and its
        /// ContactID column keeps the local value. All statements go to the local database as one
        /// batch. The method returns true without checking the batch's row count.
        /// </summary>
        private static bool updateSlaveDBContactIDs(int pNewContactID, int pOldContactID)
        {
            if (mDatabaseTables == null)
            {
                mDatabaseTables = SdlCache.Tables;
            }
            StringBuilder upSQLStr = new StringBuilder();

            foreach (Table table in mDatabaseTables)
            {
                if (table.mName.Trim().ToUpper().Substring(0, 2) != "SV")
                {
                    List<Column> columns = Tables.TableColumns(table.mName);

                    foreach (var col in columns)
                    {
                        if (col.mName == "CONTACTID" || col.mName.IndexOf("_CONTACTID") >= 0)
                        {
                            if (table.mName != "SDCONTACTS")
                            {
                                // Each statement changes only rows not yet flagged in the column's
                                // Merged_ partner, so a row already moved during this pass keeps
                                // its new value.
                                upSQLStr.Append(getUpdateDBString(table.mName, col.mName, pNewContactID, pOldContactID)).AppendLine();
                            }
                            else if (col.mName.IndexOf("_CONTACTID") >= 0)
                            {
                                upSQLStr.Append(getUpdateDBString(table.mName, col.mName, pNewContactID, pOldContactID)).AppendLine();
                            }
                        }
                    }
                }


            }
            // A failing batch throws to syncContacts, which stores the error and ends the pass.
            executeSlaveDBCommand(upSQLStr.ToString());

            return true;
        }

        #endregion

        #region ... Accounts ...

        /// <summary>
        /// One local account as read by loadExistingAccountSyncInfo. MasterAccountID is the shared
        /// account with the same Name, AccountID is the local one, and the rate and user IDs are
        /// local values to record in the per-server columns.
        /// </summary>
        private struct AccountSyncStruct
        {
            public int AccountID;
            public string AccountName;
            public int MasterAccountID;
            public int RateNameID;
            public int RealTime_RateNameID;
            public int Responsible_UserID;
            public int PosAccRateNameID;
        }
        
        /// <summary>
        /// Account pass, run on the worker thread like syncContacts and reporting errors the same
        /// way. Accounts are matched by Name only. A local account whose name exists in the shared
        /// database under another ID gets its per-server fields recorded and its local references
        /// renumbered. An account whose name is missing is copied and then renumbered. Accounts
        /// with the same name and ID in both databases are in neither list and are left untouched.
        /// </summary>
        private static void syncAccounts()
        {
            try
            {
                int masterDBAccountID;
                List<AccountSyncStruct> existingAccounts = loadExistingAccountSyncInfo();//got ids and names
                // Both lists are read before any change, so accounts copied later in this pass are
                // not treated as existing. The reset that follows sets every Merged_ flag back to
                // false, contact ones included, so rows renumbered in the contact pass can be
                // renumbered again for accounts.
                List<int> nonExistingAccounts = loadNonExistingAccountIDs();//got ids
                //Update the "Merged_AccountID" values to false
                resetMergedCollumns();
                //Update existing account ids
                if (existingAccounts != null && existingAccounts.Count > 0)
                {
                    foreach (var item in existingAccounts)
                    {
                        updateExistingMasterAccountLinkIDs(item);
                        // The query already keeps only pairs whose IDs differ, so renumbering
                        // follows for each matched account.
                        if (item.MasterAccountID != item.AccountID)
                        {
                            updateSlaveDBAccountIDs(item.MasterAccountID, item.AccountID);
                        }
                    }
                }
                //Create new accounts in the shared DB and update its ID
                if (nonExistingAccounts != null && nonExistingAccounts.Count > 0)
                {
                    foreach (var account in nonExistingAccounts)
                    {
                        masterDBAccountID = createNewMasterAccount(account);
                        // As with contacts, a -1 from a failed copy or an unchanged ID skips
                        // renumbering.
                        if (masterDBAccountID > 0 && masterDBAccountID != account)
                        {
                            updateSlaveDBAccountIDs(masterDBAccountID, account);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mThreadException = ex;
            }
        }

        /// <summary>
        /// Reads pairs of shared and local accounts with the same Name and different IDs, using a
        /// join across databases on the local connection. Column 0 is the shared AccountID, 1 the
        /// name, 2 the local AccountID and 3 to 6 the local rate and user IDs. If several shared
        /// accounts have one name, that local account gives one entry per shared account.
        /// </summary>
        private static List<AccountSyncStruct> loadExistingAccountSyncInfo()
        {
            AccountSyncStruct accSy;
            List<AccountSyncStruct> syncList = new List<AccountSyncStruct>();

            string SQLStr = getAccountSyncSQLString();
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    accSy = new AccountSyncStruct();
                    accSy.MasterAccountID = mSlaveSQLCon.SQLGetId(SQLReply, 0);
                    accSy.AccountName = mSlaveSQLCon.SQLGetString(SQLReply, 1);
                    accSy.AccountID = mSlaveSQLCon.SQLGetId(SQLReply, 2);
                    accSy.RateNameID = mSlaveSQLCon.SQLGetId(SQLReply, 3);
                    accSy.RealTime_RateNameID = mSlaveSQLCon.SQLGetId(SQLReply, 4);
                    accSy.Responsible_UserID = mSlaveSQLCon.SQLGetId(SQLReply, 5);
                    accSy.PosAccRateNameID = mSlaveSQLCon.SQLGetId(SQLReply, 6);
                    syncList.Add(accSy);
                }
            }
            return syncList;
        }

        /// <summary>
        /// Returns the local account IDs whose Name is not among the shared account names. By SQL
        /// NOT IN rules, a NULL name in the shared table makes this return nothing.
        /// </summary>
        private static List<int> loadNonExistingAccountIDs()
        {
            int accId;
            List<int> confList = new List<int>();
            string SQLStr = getAccountSyncSQLString(true);
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    accId = mSlaveSQLCon.SQLGetId(SQLReply, 0);
                    confList.Add(accId);
                }
            }
            return confList;
        }

        /// <summary>
        /// With nonExisting true, gives the missing-name query. With false, gives the Name join of
        /// shared and local accounts where the IDs differ. Both queries run on the local connection
        /// and reach the shared table through SdlCache.GetSharedTableName.
        /// </summary>
        private static string getAccountSyncSQLString(bool nonExisting=false)
        {
            string SQLString = "";
            if (nonExisting)
            {
                SQLString = @" SELECT AccountID FROM SdAccounts WHERE SdAccounts.Name NOT IN (SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + ")";
            }
            else
            {
                SQLString = @" SELECT DISTINCT MasterDB.AccountID,MasterDB.Name,SlaveDB.AccountID,SlaveDB.RateNameID,SlaveDB.RealTime_RateNameID,SlaveDB.Responsible_UserID,SlaveDB.PosAccRateNameID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS MasterDB"
                            + " INNER JOIN SdAccounts AS SlaveDB ON MasterDB.Name = SlaveDB.Name WHERE MasterDB.AccountID != SlaveDB.AccountID";
            }
            return SQLString;
        }

        /// <summary>
        /// Copies one local account to the shared database, then maps its lookup fields and moves
        /// its per-server fields. Returns the new shared AccountID, or -1 when no row came back.
        /// </summary>
        private static int createNewMasterAccount(int pSlaveAccountID)
        {
            mCreateAccountSQLString = getAccountTableInsertString();
            if (String.IsNullOrEmpty(mCreateAccountSQLString))
            {
                return -1;
            }
            // The insert text ends with "AccountID =", so the local ID completes it. Example:
            // local account 12 gives "... SdAccounts.AccountID =12".
            string SQLStr = mCreateAccountSQLString + pSlaveAccountID.ToString();
            mMasterSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReader = mMasterSQLCon.ExecuteReader())
            {
                SecondaryTablesDataSyncStruct dataInfo = new SecondaryTablesDataSyncStruct();
                if (SQLReader.Read())
                {
                    // The indices follow the OUTPUT order in getAccountTableInsertString: 0
                    // AccountID, 1 CountryID, 2 CCardTypeID, 3 BankAccountTypeID, 4 to 7 the rate
                    // and user IDs.
                    dataInfo.AccountID = mMasterSQLCon.SQLGetId(SQLReader, 0);
                    dataInfo.CountryID = mMasterSQLCon.SQLGetId(SQLReader, 1);
                    dataInfo.CCardTypeID = mMasterSQLCon.SQLGetId(SQLReader, 2);
                    dataInfo.BankAccountTypeID = mMasterSQLCon.SQLGetId(SQLReader, 3);
                    dataInfo.RateNameID = mMasterSQLCon.SQLGetId(SQLReader, 4);
                    dataInfo.RealTime_RateNameID = mMasterSQLCon.SQLGetId(SQLReader, 5);
                    dataInfo.Responsible_UserID = mMasterSQLCon.SQLGetId(SQLReader, 6);
                    dataInfo.PosAccRateNameID = mMasterSQLCon.SQLGetId(SQLReader, 7);
                }    
                updateMasterAccountLinkIDs(dataInfo);

                return dataInfo.AccountID > 0 ? dataInfo.AccountID : -1;
            }
        }

        /// <summary>
        /// Same scheme as getContactTableInsertString, for SDACCOUNTS. Every column except
        /// ACCOUNTID and any column containing _ACCOUNTID is listed once and copied by INSERT ...
        /// SELECT, with a new AccountID from SdlSequence. The caller appends the local AccountID
        /// after "=".
        /// </summary>
        private static string getAccountTableInsertString()
        {
            if (mDatabaseTables == null)
            {
                mDatabaseTables = SdlCache.Tables;
            }
            StringBuilder vals = new StringBuilder();

            foreach (Table table in mDatabaseTables)
            {
                if (table.mName.Trim().ToUpper().Substring(0,2) != "SV")
                {
                    //Don't care if not accounts table.
                    if (table.mName != "SDACCOUNTS")
                    {
                        continue;
                    }
                    List<Column> columns = Tables.TableColumns(table.mName);
                    
                    foreach (var col in columns)
                    {
                        if (col.mName == "ACCOUNTID")
                        {
                            //Dont add
                            continue;
                        }
                        else if (col.mName.IndexOf("_ACCOUNTID") >= 0)
                        {
                            continue;
                        }
                        else if (vals.ToString().EndsWith("," + col.mName))
                        {
                            continue;
                        }
                        else if (vals.ToString().Contains("," + col.mName + ","))
                        {
                            continue;
                        }
                        else if (table.mName == "SDACCOUNTS")
                        {
                            vals.Append("," + col.mName);
                        }
                    }
                }
                
            }
            // One sequence value is taken per call, even if the copy that follows fails.
            int nextVal = SdlSequence.GetNextValue("SdAccounts", mMasterSQLCon);
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO " + mSharedDBName.ToString().Trim() + ".dbo.SdAccounts (");
            sb.Append("AccountID" + vals.ToString());
            // createNewMasterAccount reads this OUTPUT list by position, so its order must stay in
            // step with those reads.
            sb.Append(") OUTPUT inserted.AccountID, inserted.CountryID, inserted.CCardTypeID, inserted.BankAccountTypeID, inserted.RateNameID, inserted.RealTime_RateNameID, inserted.Responsible_UserID, inserted.PosAccRateNameID");
            sb.Append(" SELECT " + nextVal.ToString() + vals.ToString() + " FROM " + Utils.DatabaseName() + ".dbo.SdAccounts WHERE " + Utils.DatabaseName() + ".dbo.SdAccounts.AccountID =");

            return sb.ToString();
        }

        /// <summary>
        /// Adjusts a newly copied shared account. On servers above 1, each non-zero rate or user ID
        /// moves to its numbered column and the base column is cleared. Example: server 3 with
        /// RateNameID 8 adds ",RateNameID = NULL ,RateNameID_3=8". On server 1 those values stay as
        /// copied. Country, card type and bank account type are mapped from local to shared IDs, as
        /// for contacts.
        /// </summary>
        private static bool updateMasterAccountLinkIDs(SecondaryTablesDataSyncStruct pSyncInfo)
        {
            string setString = "";
            
            if (mServerNo > 1)
            {
                if (pSyncInfo.RateNameID > 0)
                {
                    setString += ",RateNameID = NULL " + ",RateNameID_" + mServerNo.ToString() + "=" + pSyncInfo.RateNameID.ToString();
                }
                if (pSyncInfo.RealTime_RateNameID > 0)
                {
                    setString += ",RealTime_RateNameID = NULL " + ",RealTime_RateNameID_" + mServerNo.ToString() + "=" + pSyncInfo.RealTime_RateNameID.ToString();
                }
                if (pSyncInfo.Responsible_UserID > 0)
                {
                    setString += ",Responsible_UserID = NULL " + ",Responsible_UserID_" + mServerNo.ToString() + "=" + pSyncInfo.Responsible_UserID.ToString();
                }
                if (pSyncInfo.PosAccRateNameID > 0)
                {
                    setString += ",PosAccRateNameID = NULL " + ",PosAccRateNameID_" + mServerNo.ToString() + "=" + pSyncInfo.PosAccRateNameID.ToString();
                }
            }

            foreach (var keyVal in mCountries)
            {
                if (pSyncInfo.CountryID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",CountryID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mCCTypes)
            {
                if (pSyncInfo.CCardTypeID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",CCardTypeID=" + keyVal.Value.ToString();
                    break;
                }
            }
            foreach (var keyVal in mBankAccountTypes)
            {
                if (pSyncInfo.BankAccountTypeID == keyVal.Key && keyVal.Key != keyVal.Value)
                {
                    setString += ",BankAccountTypeID=" + keyVal.Value.ToString();
                    break;
                }
            }

            // Returns true without an UPDATE when nothing needs changing, and false when the
            // UPDATE changes no row.
            if (String.IsNullOrEmpty(setString))
            {
                return true;
            }
            if (setString.StartsWith(","))
            {
                setString = setString.Substring(1);
            }
            string SQLStr = @"UPDATE " + SdlCache.GetSharedTableName("SdAccounts") + @" SET " + setString + @" WHERE AccountID = " + pSyncInfo.AccountID.ToString();
            mMasterSQLCon.CreateCommand(SQLStr, null);
            if (mMasterSQLCon.ExecuteNonQuery() <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For an account matched by Name, writes this server's non-zero rate and user IDs into the
        /// numbered columns of the shared account. The base columns and lookup IDs are left as they
        /// are. On server 1 nothing is written.
        /// </summary>
        private static bool updateExistingMasterAccountLinkIDs(AccountSyncStruct pSlaveAccountInfo)
        {
            string setString = "";
            if (mServerNo > 1)
            {
                if (pSlaveAccountInfo.RateNameID > 0)
                {
                    setString += ",RateNameID_" + mServerNo.ToString() + "=" + pSlaveAccountInfo.RateNameID.ToString();
                }
                if (pSlaveAccountInfo.RealTime_RateNameID > 0)
                {
                    setString += ",RealTime_RateNameID_" + mServerNo.ToString() + "=" + pSlaveAccountInfo.RealTime_RateNameID.ToString();
                }
                if (pSlaveAccountInfo.Responsible_UserID > 0)
                {
                    setString += ",Responsible_UserID_" + mServerNo.ToString() + "=" + pSlaveAccountInfo.Responsible_UserID.ToString();
                }
                if (pSlaveAccountInfo.PosAccRateNameID > 0)
                {
                    setString += ",PosAccRateNameID_" + mServerNo.ToString() + "=" + pSlaveAccountInfo.PosAccRateNameID.ToString();
                }
            }

            if (String.IsNullOrEmpty(setString))
            {
                return true;
            }
            if (setString.StartsWith(","))
            {
                setString = setString.Substring(1);
            }
            // Targets MasterAccountID, the shared row found by Name.
            string SQLStr = @"UPDATE " + SdlCache.GetSharedTableName("SdAccounts") + @" SET " + setString + @" WHERE AccountID = " + pSlaveAccountInfo.MasterAccountID.ToString();
            mMasterSQLCon.CreateCommand(SQLStr, null);
            if (mMasterSQLCon.ExecuteNonQuery() <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Account counterpart of updateSlaveDBContactIDs. Every ACCOUNTID or _ACCOUNTID column
        /// outside SV tables is rewritten from the old ID to the new one, except that in SDACCOUNTS
        /// only the _ACCOUNTID columns change. It sends one batch and does not check the row count.
        /// </summary>
        private static bool updateSlaveDBAccountIDs(int pNewAccountID, int pOldAccountID)
        {
            if (mDatabaseTables == null)
            {
                mDatabaseTables = SdlCache.Tables;
            }
            StringBuilder upSQLStr = new StringBuilder();

            foreach (Table table in mDatabaseTables)
            {
                if (table.mName.Trim().ToUpper().Substring(0, 2) != "SV")
                {
                    List<Column> columns = Tables.TableColumns(table.mName);

                    foreach (var col in columns)
                    {
                        if (col.mName == "ACCOUNTID" || col.mName.IndexOf("_ACCOUNTID") >= 0)
                        {
                            if (table.mName != "SDACCOUNTS")
                            {
                                upSQLStr.Append(getUpdateDBString(table.mName, col.mName, pNewAccountID, pOldAccountID)).AppendLine(); 
                            }
                            else if (col.mName.IndexOf("_ACCOUNTID") >= 0)
                            {
                                upSQLStr.Append(getUpdateDBString(table.mName, col.mName, pNewAccountID, pOldAccountID)).AppendLine(); 
                            }
                        }
                    }
                }


            }
            executeSlaveDBCommand(upSQLStr.ToString());

            return true;
        }
        #endregion

        /// <summary>
        /// Builds one renumbering statement that also flags the rows it changes in the matching
        /// Merged_ column, and it only touches rows not yet flagged. This stops chains. If contact
        /// 5 becomes 9 and a later contact 9 becomes 12, the rows already moved from 5 to 9 are
        /// flagged and keep 9, while the original 9s move to 12. Without the flag, those first rows
        /// would end at 12.
        /// </summary>
        private static string getUpdateDBString(string pTableName, string pColumnName, int pNewID, int pOldID)
        {
            return @" UPDATE " + pTableName + @" SET " + pColumnName + @"=" + Utils.SQLSetIdStr(pNewID)
                      + @",Merged_" + pColumnName + "=" + DatabaseHandler.SQLBoolean(true)
                      + @" WHERE " + pColumnName + "=" + pOldID.ToString()
                      + " AND (Merged_" + pColumnName + " IS NULL OR Merged_" + pColumnName + " = " + DatabaseHandler.SQLBoolean(false) + ");";
        }

        /// <summary>
        /// Runs a batch on the local connection, inside mSQLTransaction when one is set. Returns
        /// true when the reported row count is non-zero. The callers here ignore the result, and
        /// errors reach them as exceptions.
        /// </summary>
        private static bool executeSlaveDBCommand(string pUpdateSQLStr)
        {
            if (mSQLTransaction == null)
            {
                mSlaveSQLCon.CreateCommand(pUpdateSQLStr, null);
            }
            else
            {
                mSlaveSQLCon.CreateCommand(pUpdateSQLStr, mSQLTransaction);
            }

            // A zero timeout keeps large batches over many tables from being stopped partway.
            mSlaveSQLCon.SetCommandTimeout(0); // 0 = Wait Indefinately
            return (mSlaveSQLCon.ExecuteNonQuery() == 0) ? false : true;
        }

        /// <summary>
        /// Adds a nullable BIT column named Merged_&lt;column&gt; beside every contact and account
        /// ID column in non-SV tables. ALTER TABLE ... ADD fails if such a column already exists,
        /// and that error ends the contact pass.
        /// </summary>
        private static void addMergedCollumns()
        {
            mergedCols(true, false);
        }

        /// <summary>
        /// Sets every Merged_ flag to false before the account pass, so rows renumbered during the
        /// contact pass can be changed again.
        /// </summary>
        private static void resetMergedCollumns()
        {
            mergedCols(false, true);
        }

        /// <summary>
        /// Drops all Merged_ columns. Any error, such as columns that do not exist, is logged
        /// instead of thrown, so this can run in both the catch and the finally of
        /// SyncDatabaseInfo.
        /// </summary>
        private static void removeMergedCollumns()
        {
            try
            {
                mergedCols(false, false);
            }
            catch
            {
                SBase.Utils.WriteLog("Could not remove 'Merged' Columns.", SBase.Utils.LogType.Error);
            }
        }


        /// <summary>
        /// Applies one action to the Merged_ partner of every CONTACTID, ACCOUNTID, _CONTACTID and
        /// _ACCOUNTID column in tables not starting with SV. The action is add when pAdd is true,
        /// reset when only pReset is true, and drop otherwise. All statements go out as one local
        /// batch.
        /// </summary>
        private static void mergedCols(bool pAdd, bool pReset)
        {
            if (mDatabaseTables == null)
            {
                mDatabaseTables = SdlCache.Tables;
            }
            StringBuilder colsSQLStr = new StringBuilder();

            foreach (Table table in mDatabaseTables)
            {
                if (table.mName.Trim().ToUpper().Substring(0, 2) != "SV")
                {
                    List<Column> columns = Tables.TableColumns(table.mName);

                    foreach (var col in columns)
                    {
                        // Contact and account columns are handled together, so the same set of
                        // Merged_ columns serves both passes.
                        if (col.mName == "ACCOUNTID" || col.mName.IndexOf("_ACCOUNTID") >= 0 ||
                            col.mName == "CONTACTID" || col.mName.IndexOf("_CONTACTID") >= 0)
                        {
                            colsSQLStr.Append(getMergeSQL(pAdd, pReset, table.mName, col.mName));
                        }
                    }
                }
            }
            executeSlaveDBCommand(colsSQLStr.ToString());
        }

        /// <summary>
        /// pAdd takes priority over pReset. Example for table T and column CONTACTID: add gives "
        /// ALTER TABLE T ADD Merged_CONTACTID BIT;", reset gives " UPDATE T SET Merged_CONTACTID =
        /// &lt;false&gt;;", and drop gives " ALTER TABLE T DROP COLUMN Merged_CONTACTID ; ".
        /// </summary>
        private static string getMergeSQL(bool pAdd, bool pReset, string pTableName, string pColName)
        {
            if (pAdd)
            {
                return " ALTER TABLE " + pTableName + " ADD Merged_" + pColName + " BIT;";
            }
            else if (pReset)
            {
                return " UPDATE " + pTableName + " SET Merged_" + pColName + " = " + DatabaseHandler.SQLBoolean(false) + ";";
            }
            else
            {
                return " ALTER TABLE " + pTableName + " DROP COLUMN Merged_" + pColName + " ; ";
            }
        }

        private static int insertIntoMasterDatabaseTable(string pSQLInsertStr)
        {
            int masterRecordID = -1;
            if (String.IsNullOrEmpty(pSQLInsertStr))
            {
                return masterRecordID;
            }
            string SQLStr = pSQLInsertStr;
            mMasterSQLCon.CreateCommand(SQLStr, null);
            masterRecordID = (int)mMasterSQLCon.ExecuteScalar();
            return masterRecordID;
        }
 
        /// <summary>
        /// Copies missing lookup rows to the shared database and builds each local-to-shared ID
        /// list, in a fixed order. Profile classes must come before profile instances, because
        /// copying an instance maps its class through mProfileClasses. The catch rethrows
        /// unchanged, so any failure reaches SyncDatabaseInfo before the contact pass starts.
        /// </summary>
        private static void getSecondaryTablesData()
        {
            try
            {
                //SdlTitles
                getTitleInfo();

                //SdlContactText1s
                getContactTextsInfo();

                //SdlCCardTypes
                getCCTypesInfo();

                //SdlRelationshipTypes
                getRelationshipTypesInfo();

                //SdlLanguages
                getLanguagesInfo();

                //SdlBankAccountTypes
                getBankAccountTypesInfo();

                //SdlEthnicities
                getEthnicitiesInfo();

                //SdlReligions
                getReligionsInfo();

                //SlStatus
                getStatusesInfo();

                //SlCountries
                getCountriesInfo();

                //SdlProfileClasses
                getProfileClassesInfo();

                //SdlProfileInstances
                getProfileInstancesInfo();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Updates the hash of existing titles, adds new ones if they don't exist in Master
        /// </summary>
        private static void getTitleInfo()
        {
            // Rows are copied first so that the join in getExistingTitles pairs them with their
            // new shared IDs. With the two steps reversed, new titles would be missing from
            // mTitles for this run.
            var nonExistingTitles = getNonExistingData("SdlTitles", "TitleID");
            if (nonExistingTitles != null && nonExistingTitles.Count > 0)
            {
                foreach (var titleID in nonExistingTitles)
                {
                    createNewMasterTitle(titleID);
                }
            }
            mTitles = getExistingTitles();
        }

        private static List<int> getNonExistingTitles()
        {
            List<int> titleIDList = new List<int>();
            string SQLStr = @"SELECT ST.TitleID FROM SdlTitles ST WHERE ST.TitleID >= 1000 AND ST.Name NOT IN (SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlTitles") + " MT WHERE MT.TitleID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    titleIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return titleIDList;
        }

        /// <summary>
        /// Pairs local and shared titles with equal Name, both IDs 1000 or more, as (local,
        /// shared). Titles below 1000 are never paired, so their IDs are used unchanged. If a name
        /// appears more than once on either side, every combination is returned and lookups take
        /// the first.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingTitles()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.TitleID AS SlaveTitleID,MT.Name,MT.TitleID AS MasterTitleID FROM " +
                                @"SdlTitles ST INNER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + @" MT ON ST.Name = MT.Name " +
                                @"WHERE (MT.TitleID >= 1000 AND ST.TitleID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply,0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                               titlesList.Add(keyValue);
                }
            }

            return titlesList;
        }
        
        /// <summary>
        /// Appends the local TitleID to the generic insert text and returns the new shared TitleID
        /// from the OUTPUT clause. getTitleInfo does not use the result.
        /// </summary>
        private static int createNewMasterTitle(int pSlaveTitleID)
        {
            string SQLStr = getTableInsertString("SdlTitles", "TitleID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveTitleID.ToString();
            
            return executeMasterInsertSQL(SQLStr);
        }

        /// <summary>
        /// Handles the two contact text tables in turn with one set of helpers switched by a flag:
        /// true for SdlContactText1s with ContactText1ID, false for SdlContactText2s with
        /// ContactText2ID. Each table is copied before its list is built, for the same reason as
        /// titles.
        /// </summary>
        private static void getContactTextsInfo()
        {
            //ContactText1s
            var nonExistingContactText1s = getNonExistingContactTexts(true);
            if (nonExistingContactText1s != null && nonExistingContactText1s.Count > 0)
            {
                foreach (var id in nonExistingContactText1s)
                {
                    createNewMasterContactTexts(true, id);
                }
            }
            mContactText1s = getExistingContactTexts(true);
            //ContactText2s
            var nonExistingContactText2s = getNonExistingContactTexts(false);
            if (nonExistingContactText2s != null && nonExistingContactText2s.Count > 0)
            {
                foreach (var id in nonExistingContactText2s)
                {
                    createNewMasterContactTexts(false, id);
                }
            }
            mContactText2s = getExistingContactTexts(false);
        }

        /// <summary>
        /// Returns local IDs of 1000 or more whose Name is not among the shared names with IDs of
        /// 1000 or more. By SQL NOT IN rules, a NULL among those shared names makes the query match
        /// no rows.
        /// </summary>
        private static List<int> getNonExistingContactTexts(bool pContactText1s)
        {
            List<int> contactTextIDList = new List<int>();
            string tableName = pContactText1s ? "SdlContactText1s" : "SdlContactText2s";
            string idFieldName = pContactText1s ? "ContactText1ID" : "ContactText2ID";
            string SQLStr = @"SELECT ST."+ idFieldName +" FROM "+tableName+" ST WHERE ST."+ idFieldName +" >= 1000 AND ST.Name NOT IN " + 
                                "(SELECT MT.Name FROM "+ SdlCache.GetSharedTableName(tableName) + " MT WHERE MT."+ idFieldName +" >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Same Name pairing as getExistingTitles, for the table chosen by the flag.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingContactTexts(bool pContactText1s)
        {
            List<KeyValuePair<int, int>> contsTextsList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string tableName = pContactText1s ? "SdlContactText1s" : "SdlContactText2s";
            string idFieldName = pContactText1s ? "ContactText1ID" : "ContactText2ID";
            string SQLStr = @"SELECT ST."+ idFieldName +",MT.Name,MT."+ idFieldName +" FROM "+ tableName + " ST INNER JOIN "+ SdlCache.GetSharedTableName(tableName) + " MT ON ST.Name = MT.Name "+
                            @"WHERE(MT."+ idFieldName +" >= 1000 AND ST."+ idFieldName +" >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply,0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    contsTextsList.Add(keyValue);
                }
            }

            return contsTextsList;
        }

        private static int createNewMasterContactTexts(bool pContactText1s, int pSlaveContactTextID)
        {
            string tableName = pContactText1s ? "SdlContactText1s" : "SdlContactText2s";
            string idFieldName = pContactText1s ? "ContactText1ID" : "ContactText2ID";
            // The generic builder leaves out the key and any column containing "_" plus the key
            // name, then the local ID completes the WHERE clause.
            string SQLStr = getTableInsertString(tableName, idFieldName);
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveContactTextID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getCCTypesInfo()
        {
            // Card types follow the same copy-then-pair order. The resulting list serves both
            // contacts and accounts.
            var nonExistingCCTypes = getNonExistingData("SdlCCardTypes", "CCardTypeID");
            if (nonExistingCCTypes != null && nonExistingCCTypes.Count > 0)
            {
                foreach (var id in nonExistingCCTypes)
                {
                    createNewMasterCCType(id);
                }
            }
            mCCTypes = getExistingCCTypes();
        }

        private static List<int> getNonExistingCCTypes()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.CCardTypeID FROM SdlCCardTypes ST WHERE ST.CCardTypeID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlCCardTypes") + " MT WHERE MT.CCardTypeID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Returns (local, shared) card type pairs matched by Name, with IDs of 1000 or more on
        /// both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingCCTypes()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.CCardTypeID,MT.Name,MT.CCardTypeID FROM SdlCCardTypes ST INNER JOIN " + SdlCache.GetSharedTableName("SdlCCardTypes") + " MT ON ST.Name = MT.Name " +
                            @"WHERE(MT.CCardTypeID >= 1000 AND ST.CCardTypeID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }
            return titlesList;
        }

        private static int createNewMasterCCType(int pSlaveCCTypeID)
        {
            string SQLStr = getTableInsertString("SdlCCardTypes", "CCardTypeID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveCCTypeID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getRelationshipTypesInfo()
        {
            // Relationship types: missing rows are copied first, then the list used for
            // RelationshipTypeID on copied contacts is built.
            var nonExistingData = getNonExistingData("SdlRelationshipTypes", "RelationshipTypeID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterRelationshipType(id);
                }
            }
            mRelationshipTypes = getExistingRelationshipTypes();
        }

        private static List<int> getNonExistingRelationshipTypes()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.RelationshipTypeID FROM SdlRelationshipTypes ST WHERE ST.RelationshipTypeID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlRelationshipTypes") + " MT WHERE MT.RelationshipTypeID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Same Name pairing for relationship types. Unpaired IDs stay as copied in the shared
        /// contact.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingRelationshipTypes()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.RelationshipTypeID,MT.Name,MT.RelationshipTypeID FROM SdlRelationshipTypes ST INNER JOIN " + SdlCache.GetSharedTableName("SdlRelationshipTypes") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.RelationshipTypeID >= 1000 AND ST.RelationshipTypeID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }

            return titlesList;
        }

        private static int createNewMasterRelationshipType(int pSlaveRelationshipTypeID)
        {
            string SQLStr = getTableInsertString("SdlRelationshipTypes", "RelationshipTypeID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveRelationshipTypeID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getLanguagesInfo()
        {
            // Languages: missing rows are copied, then mLanguages is rebuilt from the Name join.
            var nonExistingData = getNonExistingData("SdlLanguages", "LanguageID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterLanguage(id);
                }
            }
            mLanguages = getExistingLanguages();
        }

        private static List<int> getNonExistingLanguages()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.LanguageID FROM SdlLanguages ST WHERE ST.LanguageID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlLanguages") + " MT WHERE MT.LanguageID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs languages by Name, with IDs of 1000 or more on both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingLanguages()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.LanguageID,MT.Name,MT.LanguageID FROM SdlLanguages ST INNER JOIN " + SdlCache.GetSharedTableName("SdlLanguages") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.LanguageID >= 1000 AND ST.LanguageID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }

            return titlesList;
        }

        private static int createNewMasterLanguage(int pSlaveLanguageID)
        {
            string SQLStr = getTableInsertString("SdlLanguages", "LanguageID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveLanguageID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getBankAccountTypesInfo()
        {
            // Bank account types: the list is used by both the contact and the account adjustment.
            var nonExistingData = getNonExistingData("SdlBankAccountTypes", "BankAccountTypeID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterBankAccountType(id);
                }
            }
            mBankAccountTypes = getExistingBankAccountTypes();
        }

        private static List<int> getNonExistingBankAccountTypes()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.BankAccountTypeID FROM SdlBankAccountTypes ST WHERE ST.BankAccountTypeID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlBankAccountTypes") + " MT WHERE MT.BankAccountTypeID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs bank account types by Name, with IDs of 1000 or more on both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingBankAccountTypes()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.BankAccountTypeID,MT.Name,MT.BankAccountTypeID FROM SdlBankAccountTypes ST INNER JOIN " + SdlCache.GetSharedTableName("SdlBankAccountTypes") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.BankAccountTypeID >= 1000 AND ST.BankAccountTypeID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }

            return titlesList;
        }

        private static int createNewMasterBankAccountType(int pSlaveBankAccountTypeID)
        {
            string SQLStr = getTableInsertString("SdlBankAccountTypes", "BankAccountTypeID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveBankAccountTypeID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getEthnicitiesInfo()
        {
            // Ethnicities: copied before pairing, like the other lookups.
            var nonExistingData = getNonExistingData("SdlEthnicities", "EthnicityID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterEthnicitie(id);
                }
            }
            mEthnicities = getExistingEthnicities();
        }

        private static List<int> getNonExistingEthnicities()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.EthnicityID FROM SdlEthnicities ST WHERE ST.EthnicityID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlEthnicities") + " MT WHERE MT.EthnicityID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs ethnicities by Name, with IDs of 1000 or more on both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingEthnicities()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.EthnicityID,MT.Name,MT.EthnicityID FROM SdlEthnicities ST INNER JOIN " + SdlCache.GetSharedTableName("SdlEthnicities") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.EthnicityID >= 1000 AND ST.EthnicityID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }

            return titlesList;
        }

        private static int createNewMasterEthnicitie(int pSlaveEthnicitieID)
        {
            string SQLStr = getTableInsertString("SdlEthnicities", "EthnicityID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveEthnicitieID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getReligionsInfo()
        {
            // Religions: copied before pairing, like the other lookups.
            var nonExistingData = getNonExistingData("SdlReligions", "ReligionID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterReligion(id);
                }
            }
            mReligions = getExistingReligions();
        }

        private static List<int> getNonExistingReligions()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.ReligionID FROM SdlReligions ST WHERE ST.ReligionID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlReligions") + " MT WHERE MT.ReligionID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs religions by Name, with IDs of 1000 or more on both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingReligions()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.ReligionID,MT.Name,MT.ReligionID FROM SdlReligions ST INNER JOIN " + SdlCache.GetSharedTableName("SdlReligions") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.ReligionID >= 1000 AND ST.ReligionID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }
            return titlesList;
        }

        private static int createNewMasterReligion(int pSlaveReligionID)
        {
            string SQLStr = getTableInsertString("SdlReligions", "ReligionID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveReligionID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getStatusesInfo()
        {
            // SlStatus does not start with SV, so the generic builder copies it like the other
            // lookup tables.
            var nonExistingData = getNonExistingData("SlStatus", "StatusID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterStatus(id);
                }
            }
            mStatuses = getExistingStatuses();
        }

        private static List<int> getNonExistingStatuses()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.StatusID FROM SlStatus ST WHERE ST.StatusID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SlStatus") + " MT WHERE MT.StatusID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs statuses by Name, with IDs of 1000 or more on both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingStatuses()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.StatusID,MT.Name,MT.StatusID FROM SlStatus ST INNER JOIN " + SdlCache.GetSharedTableName("SlStatus") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.StatusID >= 1000 AND ST.StatusID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }
            return titlesList;
        }

        private static int createNewMasterStatus(int pSlaveStatusID)
        {
            string SQLStr = getTableInsertString("SlStatus", "StatusID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveStatusID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getCountriesInfo()
        {
            // Countries are copied before pairing. mCountries serves both contacts and accounts.
            var nonExisistingData = getNonExistingData("SlCountries", "CountryID");
            if (nonExisistingData != null && nonExisistingData.Count > 0)
            {
                foreach (var id in nonExisistingData)
                {
                    createNewMasterCountry(id);
                }
            }
            mCountries = getExistingCountries();
        }

        private static List<int> getNonExistingCountries()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.CountryID FROM SlCountries ST WHERE ST.CountryID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " MT WHERE MT.CountryID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs countries by Name, with IDs of 1000 or more on both sides.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingCountries()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.CountryID,MT.Name,MT.CountryID FROM SlCountries ST INNER JOIN " + SdlCache.GetSharedTableName("SlCountries") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.CountryID >= 1000 AND ST.CountryID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }
            return titlesList;
        }

        private static int createNewMasterCountry(int pSlaveCountryID)
        {
            string SQLStr = getTableInsertString("SlCountries", "CountryID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveCountryID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getProfileClassesInfo()
        {
            // Runs before getProfileInstancesInfo, so mProfileClasses already holds the new shared
            // classes when instances are copied.
            var nonExistingData = getNonExistingData("SdlProfileClasses", "ProfileClassID");
            if (nonExistingData != null && nonExistingData.Count > 0)
            {
                foreach (var id in nonExistingData)
                {
                    createNewMasterProfileClass(id);
                }
            }
            mProfileClasses = getExistingProfileClasses();
        }

        private static List<int> getNonExistingProfileClasses()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.ProfileClassID FROM SdlProfileClasses ST WHERE ST.ProfileClassID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlProfileClasses") + " MT WHERE MT.ProfileClassID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        /// <summary>
        /// Pairs profile classes by Name, with IDs of 1000 or more on both sides.
        /// createNewMasterProfileInstance uses this list to move copied instances to shared
        /// classes.
        /// </summary>
        private static List<KeyValuePair<int, int>> getExistingProfileClasses()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.ProfileClassID,MT.Name,MT.ProfileClassID FROM SdlProfileClasses ST INNER JOIN " + SdlCache.GetSharedTableName("SdlProfileClasses") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.ProfileClassID >= 1000 AND ST.ProfileClassID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }

            return titlesList;
        }

        private static int createNewMasterProfileClass(int pSlaveProfileClassID)
        {
            string SQLStr = getTableInsertString("SdlProfileClasses", "ProfileClassID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveProfileClassID.ToString();

            return executeMasterInsertSQL(SQLStr);
        }

        private static void getProfileInstancesInfo()
        {
            // After copying, mProfileInstances is rebuilt so the contact pass can link contacts to
            // the shared instances.
            var nonExisistingData = getNonExistingData("SdlProfileInstances", "ProfileInstanceID");
            if (nonExisistingData != null && nonExisistingData.Count > 0)
            {
                foreach (var id in nonExisistingData)
                {
                    createNewMasterProfileInstance(id);
                }
            }
            mProfileInstances = getExistingProfileInstances();
        }

        private static List<int> getNonExistingProfileInstances()
        {
            List<int> contactTextIDList = new List<int>();
            string SQLStr = @"SELECT ST.ProfileInstanceID FROM SdlProfileInstances ST WHERE ST.ProfileInstanceID >= 1000 AND ST.Name NOT IN " +
                                "(SELECT MT.Name FROM " + SdlCache.GetSharedTableName("SdlProfileInstances") + " MT WHERE MT.ProfileInstanceID >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    contactTextIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return contactTextIDList;
        }

        private static List<KeyValuePair<int, int>> getExistingProfileInstances()
        {
            List<KeyValuePair<int, int>> titlesList = new List<KeyValuePair<int, int>>();
            KeyValuePair<int, int> keyValue;
            string SQLStr = @"SELECT ST.ProfileInstanceID,MT.Name,MT.ProfileInstanceID FROM SdlProfileInstances ST INNER JOIN " + SdlCache.GetSharedTableName("SdlProfileInstances") + " MT ON ST.Name = MT.Name " +
                            @"WHERE (MT.ProfileInstanceID >= 1000 AND ST.ProfileInstanceID >= 1000)";

            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    keyValue = new KeyValuePair<int, int>(mSlaveSQLCon.SQLGetId(SQLReply, 0), mSlaveSQLCon.SQLGetId(SQLReply, 2));
                    titlesList.Add(keyValue);
                }
            }
            return titlesList;
        }

        /// <summary>
        /// Copies one local profile instance and, unlike the other lookups, also reads back the
        /// copied ProfileClassID. That class ID is still the local one. When mProfileClasses maps
        /// it to a different shared ID, the new shared row is updated. Returns the new shared
        /// instance ID, or -1 when no row came back.
        /// </summary>
        private static int createNewMasterProfileInstance(int pSlaveProfileInstanceID)
        {
            string SQLStr = getTableInsertString("SdlProfileInstances", "ProfileInstanceID");
            if (String.IsNullOrEmpty(SQLStr))
            {
                return -1;
            }
            SQLStr += pSlaveProfileInstanceID.ToString();
            int masterProfInstID = -1;
            int masterProfClassID = -1;
            mMasterSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mMasterSQLCon.ExecuteReader())
            {
                if (SQLReply.Read())
                {
                    masterProfInstID = mMasterSQLCon.SQLGetId(SQLReply, 0);
                    masterProfClassID = mMasterSQLCon.SQLGetId(SQLReply, 1);
                }
            }

            // Both IDs start at -1, so the mapping is skipped when the reader returned no row. A
            // class ID with no pair, such as one below 1000, stays as copied.
            if (masterProfClassID > -1 && masterProfInstID > -1 && mProfileClasses != null)
            {
                foreach (var profClassKeyVal in mProfileClasses)
                {
                    if (profClassKeyVal.Key == masterProfClassID)
                    {
                        // Equal IDs need no update, so the loop ends.
                        if (profClassKeyVal.Key == profClassKeyVal.Value)
                            break;

                        // The table name is unqualified, but the command goes through the master
                        // connection, so it updates the shared table.
                        string updateSQLStr = "UPDATE SdlProfileInstances SET ProfileClassID=" + profClassKeyVal.Value.ToString() +
                                                           " WHERE ProfileInstanceID=" + masterProfInstID.ToString();
                        mMasterSQLCon.CreateCommand(updateSQLStr, null);
                        mMasterSQLCon.ExecuteNonQuery();
                        break;
                    }
                }
            }
            
            return masterProfInstID;
        }

        /// <summary>
        /// Generic form used by the get*Info methods. Returns local IDs of 1000 or more in
        /// pTableName whose Name is missing from the shared table's rows with IDs of 1000 or more.
        /// Both names go into the SQL text as given.
        /// </summary>
        private static List<int> getNonExistingData(string pTableName, string pFieldName)
        {
            List<int> titleIDList = new List<int>();
            string SQLStr = @"SELECT ST."+ pFieldName +" FROM "+pTableName+" ST WHERE ST."+ pFieldName +" >= 1000 AND ST.Name NOT IN (SELECT MT.Name " +
                            "FROM "+SdlCache.GetSharedTableName(pTableName)+" MT WHERE MT."+ pFieldName +" >= 1000)";
            mSlaveSQLCon.CreateCommand(SQLStr, null);
            using (DbDataReader SQLReply = mSlaveSQLCon.ExecuteReader())
            {
                while (SQLReply.Read())
                {
                    titleIDList.Add(mSlaveSQLCon.SQLGetId(SQLReply, 0));
                }
            }
            return titleIDList;
        }

        /// <summary>
        /// Generic insert builder for the lookup tables. It copies every column of pTableName
        /// except pFieldName and any column containing "_" plus pFieldName, each once, gives the
        /// row a new key from SdlSequence, and outputs that key. The table test is an exact,
        /// case-sensitive match with the metadata name. The text ends with "= ", and callers append
        /// the local ID, as in "... SdlTitles.TitleID= 1003".
        /// </summary>
        private static string getTableInsertString(string pTableName, string pFieldName)
        {
            if (mDatabaseTables == null)
            {
                mDatabaseTables = SdlCache.Tables;
            }
            StringBuilder vals = new StringBuilder();

            foreach (Table table in mDatabaseTables)
            {
                if (table.mName != pTableName)
                {
                    continue;
                }
                List<Column> columns = Tables.TableColumns(table.mName);

                foreach (var col in columns)
                {
                    if (col.mName == pFieldName)
                    {
                        //Dont add
                        continue;
                    }
                    else if (col.mName.IndexOf("_"+ pFieldName) >= 0)
                    {
                        continue;
                    }
                    else if (vals.ToString().EndsWith("," + col.mName))
                    {
                        // These two checks stop duplicate column names, as in the contact builder.
                        continue;
                    }
                    else if (vals.ToString().Contains("," + col.mName + ","))
                    {
                        continue;
                    }
                    else if (table.mName == pTableName)
                    {
                        vals.Append("," + col.mName);
                    }
                }
            }

            // One shared sequence value is taken each time this runs, so each copied row needs its
            // own call.
            int nextVal = SdlSequence.GetNextValue(pTableName, mMasterSQLCon);
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO " + SdlCache.GetSharedTableName(pTableName) + " (");
            sb.Append(pFieldName + vals.ToString());
            sb.Append(") OUTPUT inserted." + pFieldName);
            // Profile instances also return the copied class ID, which
            // createNewMasterProfileInstance reads at index 1.
            if (pTableName == "SdlProfileInstances")
            {
                sb.Append(",inserted.ProfileClassID");
            }
            sb.Append(" SELECT " + nextVal.ToString() + vals.ToString() + " FROM " + Utils.DatabaseName() + ".dbo." + pTableName + " WHERE " + Utils.DatabaseName() + ".dbo." + pTableName + "." + pFieldName + "= ");
            

            return sb.ToString();
        }

        /// <summary>
        /// Runs a lookup insert on the master connection and returns, cast to int, the scalar that
        /// its ExecuteScalar gives. That scalar is the first OUTPUT column, the new shared key. The
        /// get*Info callers do not use the value.
        /// </summary>
        private static int executeMasterInsertSQL(string pMasterSQLInsertString)
        {
            int newID = -1;
            if (String.IsNullOrEmpty(pMasterSQLInsertString))
            {
                return newID;
            }
            string SQLStr = pMasterSQLInsertString;
            mMasterSQLCon.CreateCommand(SQLStr, null);
            newID = (int)mMasterSQLCon.ExecuteScalar();
            return newID;
        }
    }
    


}
