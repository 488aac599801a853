/*
 * Maps rows of the SdNotes table to GarletorNote objects and runs the SQL that inserts, updates,
 * reads, counts, completes, transfers and deletes them. A note holds optional links to a
 * reservation, contact, account, quote, user, employee group and master note, kept in memory as -1
 * when absent. Every reader builds on the one SELECT from getNotesSQLStr and reads its columns by
 * position. CountNotes and LoadAll share the WHERE builder getNotesLoadSQLWhere, so a count agrees
 * with the list it stands for. Completion is stored in the Reminded flag: MarkCompleted sets it,
 * and several queries keep only rows where it is false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using DatabaseHandlers.DatabaseInterface;
using SBase;
using System.Data.Common;
using System.Linq;

namespace BelraBex
{
    /// <summary>
    /// One note row in memory. Load and the static loaders fill its fields straight from reader
    /// ordinals, and Save writes them back through named parameters.
    /// </summary>
    public class GarletorNote
    {
        #region Private


        // store details
        private int mNoteID = -1                ;
        /// <summary>
        /// Id fields use -1 for "not linked". The loaders turn a database NULL into -1, and those
        /// -1 values are what Save hands back to Utils.SQLSetIdParm when it writes the row.
        /// </summary>
        private int mUserID = -1;
        private int mReservationID = -1;
        private int mNoteEntityID = -1;
        private int mContactID = -1;
        private int mAccountID = -1;
        private int mUserCreatedID = -1;
        private int mQuoteID = -1;
        private int mEmployeeGroupID = -1       ;
        /// <summary>
        /// Id of another note that this one hangs from. RemoveGroupNote deletes rows whose NoteID
        /// or MasterNoteID matches the ids it is given, so this link decides which rows go
        /// together.
        /// </summary>
        private int mMasterNoteID = -1;
        private string mDescription;
        private string mEntityText;
        /// <summary>
        /// Initialised to the current time by initialise. No loader null-checks column 4, so a
        /// loaded note always takes the stored due date.
        /// </summary>
        private DateTime mDueDate;
        private string mFirstName;
        private string mLastName;
        /// <summary>
        /// Set to true by MarkCompleted when a note is completed. The WHERE clauses in this class
        /// use Reminded = false to mean "still open".
        /// </summary>
        private bool mIsReminded;
        /// <summary>
        /// Filled only by some load paths. Load fills it whenever a group id is present; LoadAll
        /// fills it only when there is also no user; LoadAllOverdue and LoadAllNotes fill it only
        /// when no reservation, contact, account or quote is linked either.
        /// </summary>
        private string mEmployeeGroupName        ;
        /// <summary>
        /// When true, every member of the note's employee group matches the user filter of
        /// getNotesLoadSQLWhere, not only the assigned user.
        /// </summary>
        private bool mFirstEmployeeCompletes            ;
        /// <summary>
        /// Not stored in SdNotes. The loaders derive it from the creator id through
        /// getCeratedByUserName.
        /// </summary>
        private string mCreatedByName          ;
        #endregion

        #region Public
        //A unique reference number of the BDC review note.
        public string BDCReviewID { get; set; }

        /// <summary>
        /// Saved as MasterNoteID and read back from column 20. A value of -1 means the note has no
        /// master.
        /// </summary>
        public int MasterNoteID
        {
            get { return mMasterNoteID; }
            set { mMasterNoteID = value; }
        }

        /// <summary>
        /// Saved as FirstEmployeeCompletes and read from column 19. It widens who sees the note in
        /// CountNotes and LoadAll; see mFirstEmployeeCompletes.
        /// </summary>
        public bool FirstEmployeeCompletes
        {
            get { return mFirstEmployeeCompletes; }
            set { mFirstEmployeeCompletes = value; }
        }

        public string EmployeeGroupName
        {
            get { return mEmployeeGroupName; }
            set { mEmployeeGroupName = value; }
        }

        public int EmployeeGroupID
        {
            get { return mEmployeeGroupID; }
            set { mEmployeeGroupID = value; }
        }

        /// <summary>
        /// Save overwrites this with the active user only when it inserts a new row. Updates write
        /// back whatever value is held here.
        /// </summary>
        public int UserCreatedID
        {
            get { return mUserCreatedID; }
            set { mUserCreatedID = value; }
        }

        /// <summary>
        /// Get or seth the note Entity
        /// </summary>
        public string EntityText
        {
            // Only for display and never saved. The loaders build it from the first link that is
            // above zero, in the order reservation, contact, account, quote, user; with no link it
            // is an empty string.
            get { return mEntityText; }
            set { mEntityText = value; }
        }
        
        /// <summary>
        /// get or set the note entity id
        /// </summary>
        public int NoteEntityID
        {
            get { return mNoteEntityID; }
            set { mNoteEntityID = value; }
        }

        /// <summary>
        /// Get or set company accounts id
        /// </summary>
        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }

        /// <summary>
        /// Get or set quote id
        /// </summary>
        public int QuoteID
        {
            get { return mQuoteID; }
            set { mQuoteID = value; }
        }

        /// <summary>
        /// Get or set note contact ID
        /// </summary>
        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }

        /// <summary>
        /// Get or set note remind status
        /// </summary>
        public bool IsReminded
        {
            get { return mIsReminded; }
            set { mIsReminded = value; }
        }
        /// <summary>
        /// get or set note id
        /// </summary>
        public int NoteID
        {
            get { return mNoteID; }
            set { mNoteID = value; }
        }

        /// <summary>
        /// Get or set note description
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        /// <summary>
        /// Get or set note's user id
        /// </summary>
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        
        /// <summary>
        /// Get or set notes reservationID
        /// </summary>
        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }

        /// <summary>
        /// Get or set notes due date
        /// </summary>
        public DateTime DueDate
        {
            get { return mDueDate; }
            set { mDueDate = value; }
        }

        /// <summary>
        /// Get or set note user firstname
        /// </summary>
        public string FirstName
        {
            get { return mFirstName; }
            set { mFirstName = value; }
        }

        /// <summary>
        /// Get or set note user last name
        /// </summary>
        public string Lastname
        {
            get { return mLastName; }
            set { mLastName = value; }
        }

        /// <summary>
        /// Filled by the loaders from GarletorCache.Users. Save does not write it.
        /// </summary>
        public string CreatedByName
        {
            get { return mCreatedByName; }
            set { mCreatedByName = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// <param name="pNoteID"> Note Id of an existing note</param>
        /// </summary>
        public GarletorNote(int pNoteID)
        {

            // Ids of zero or below build a blank note. Positive ids go straight to Load without
            // running initialise first, so if no row matches, the fields keep their declared
            // defaults: -1 ids, null strings and a default DateTime.
            if (pNoteID > 0)
                Load(pNoteID);
            else
                initialise();

        }
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public GarletorNote()
        {
            // Gives the same blank state as new GarletorNote(-1), which the list loaders use
            // before they overwrite each field from a row.
            initialise();
        }

        /// <summary>
        /// Resets every field, including BDCReviewID. Strings become empty rather than null, and
        /// DueDate becomes the current moment, so a new unsaved note is due now.
        /// </summary>
        private void initialise()
        {
            // initialise the user class
            mNoteID = -1;
            mDescription = "";
            mEntityText = "";
            mUserID = -1;
            mReservationID = -1;
            mNoteEntityID = -1;
            mDueDate = System.DateTime.Now;
            mFirstName = "";
            mLastName = "";
            mIsReminded = false;
            mContactID = -1;
            mAccountID = -1;
            mUserCreatedID = -1;
            mQuoteID = -1;
            mEmployeeGroupID = -1;
            mEmployeeGroupName = "";
            mFirstEmployeeCompletes = false;
            mMasterNoteID = -1;
            mCreatedByName = string.Empty;
            BDCReviewID = string.Empty;
        }
        #endregion

        #region Database
        /// <summary>
        /// Save note into the database  
        /// </summary>
        /// <param name="pActiveUserID">Current logged in user</param>
        /// <returns>True - if save success</returns>
        /// <exception cref="Exception"></exception>
        public bool Save(int pActiveUserID)
        {

            // Filled with either the INSERT or the UPDATE text, depending on whether the note
            // already has a positive id.
            string lSql = "";
            bool lRetVal = false;
            try
            {

                // allocate id's
                if (this.mNoteID <= 0)
                {
                    // The id is stored on the object before the INSERT runs. If the command then
                    // throws, the object keeps this id, and a later Save takes the UPDATE path.
                    this.mNoteID = SdlSequence.GetNextValue("SdNotes");
                    // The creator is recorded only on insert, so later saves by other users leave
                    // UserCreatedID as first written.
                    this.mUserCreatedID = pActiveUserID;
                    lSql = "Insert Into SdNotes(Description,UserID,ReservationID,DueDate,Reminded,ContactID,AccountID,QuoteID,UserCreatedID,NoteID,EmployeeGroupID,FirstEmployeeCompletes,MasterNoteID,BDCReviewID)VALUES(@Description,@UserID,@ReservationID,@DueDate,@Reminded,@ContactID,@AccountID,@QuoteID,@UserCreatedID,@NoteID,@EmployeeGroupID,@FirstEmployeeCompletes,@MasterNoteID,@BDCReviewID)";
                }
                else
                {
                    // Writes the same columns as the INSERT except NoteID, which moves into the
                    // WHERE clause on the next line. The @NoteID parameter added below is
                    // therefore used in both forms.
                    lSql = "Update SdNotes Set Description=@Description,UserID=@UserID,ReservationID=@ReservationID,DueDate=@DueDate,Reminded=@Reminded,ContactID=@ContactID,AccountID=@AccountID,QuoteID=@QuoteID,UserCreatedID=@UserCreatedID,EmployeeGroupID=@EmployeeGroupID,FirstEmployeeCompletes=@FirstEmployeeCompletes,MasterNoteID=@MasterNoteID,BDCReviewID=@BDCReviewID";

                    lSql += " Where NoteID=@NoteID";

                }
                // A handler is opened per call and released by using, so each Save runs as one
                // command on its own.
                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    // Parameters are added by name after the command is created. Their order need
                    // not follow the column order in the SQL text.
                    database.CreateCommand(lSql);
                    database.AddParameter("@Description", DbType.String, this.mDescription, ParameterDirection.Input);
                    // Every id goes through Utils.SQLSetIdParm before binding. Dates and flags are
                    // passed through unchanged.
                    database.AddParameter("@UserID", DbType.Int32, Utils.SQLSetIdParm(this.mUserID), ParameterDirection.Input);
                    database.AddParameter("@ReservationID", DbType.Int32, Utils.SQLSetIdParm(this.mReservationID), ParameterDirection.Input);
                    database.AddParameter("@DueDate", DbType.DateTime, this.mDueDate, ParameterDirection.Input);
                    database.AddParameter("@Reminded", DbType.Boolean, this.mIsReminded, ParameterDirection.Input);
                    database.AddParameter("@ContactID", DbType.Int32, Utils.SQLSetIdParm(this.mContactID), ParameterDirection.Input);
                    database.AddParameter("@AccountID", DbType.Int32, Utils.SQLSetIdParm(this.mAccountID), ParameterDirection.Input);
                    database.AddParameter("@QuoteID", DbType.Int32, Utils.SQLSetIdParm(this.mQuoteID), ParameterDirection.Input);
                    database.AddParameter("@UserCreatedID", DbType.Int32, Utils.SQLSetIdParm(this.mUserCreatedID), ParameterDirection.Input);
                    database.AddParameter("@EmployeeGroupID", DbType.Int32, Utils.SQLSetIdParm(this.mEmployeeGroupID), ParameterDirection.Input);
                    database.AddParameter("@FirstEmployeeCompletes", DbType.Boolean, this.mFirstEmployeeCompletes, ParameterDirection.Input);
                    database.AddParameter("@MasterNoteID", DbType.Int32, Utils.SQLSetIdParm(this.mMasterNoteID), ParameterDirection.Input);
                    database.AddParameter("@NoteID", DbType.Int32, Utils.SQLSetIdParm(this.mNoteID), ParameterDirection.Input);
                    database.AddParameter("@BDCReviewID", DbType.String, Utils.SQLStringPar(this.BDCReviewID, true), ParameterDirection.Input);
                    // Success means at least one row was affected. An UPDATE whose NoteID no
                    // longer exists affects 0 rows and returns false instead of throwing.
                    lRetVal = database.ExecuteNonQuery() > 0;

                }


                return lRetVal;
            }
            catch (Exception e)
            {
                // Failures are logged and then rethrown wrapped, so callers see an exception
                // rather than a false return for database errors.
                Utils.WriteLog(e, Utils.LogType.ERROR);
                lRetVal = false;
                throw new Exception("Could not save the note to the database...", e);
            }
        }

        /// <summary>
        /// Builds the shared SELECT without a WHERE clause. The column order is a contract for all
        /// readers: 0 NoteID, 1 Description, 2 UserID, 3 ReservationID, 4 DueDate, 5–6 user first
        /// and last name, 7 Reminded, 8 ContactID, 9 AccountID, 10 QuoteID, 11 reservation text, 12
        /// contact name, 13 account name, 14 quote text, 15 UserCreatedID, 16 EmployeeGroupID, 17
        /// group name, 18 group member list, 19 FirstEmployeeCompletes, 20 MasterNoteID, 21
        /// BDCReviewID. Inserting a column anywhere but the end shifts every ordinal the loaders
        /// read.
        /// </summary>
        private static string getNotesSQLStr()
        {
            StringBuilder lSql = new StringBuilder();
            lSql.Append("SELECT NoteID");
            lSql.Append(",Description");
            lSql.Append(",UserID");
            lSql.Append(",ReservationID");
            lSql.Append(",DueDate");
            // Correlated subqueries return NULL when the note has no user, and the loaders turn
            // that into an empty string.
            lSql.Append(",(SELECT U.Firstname FROM SdUsers AS U WHERE U.UserID = SdNotes.UserID)");
            lSql.Append(",(SELECT U.Lastname FROM SdUsers AS U WHERE U.UserID = SdNotes.UserID)");
            lSql.Append(",Reminded");
            lSql.Append(",ContactID");
            lSql.Append(",AccountID");
            lSql.Append(",QuoteID");
            // Column 11 holds a reservation label. Conference reservations, found by either
            // IsConference or IsConfRoom, give " - Conf " plus the group name. Others give " -
            // Room " plus the product name and the guest's name. Load then puts the reservation id
            // in front of this text.
            lSql.Append(",(CASE WHEN");
            lSql.Append(" ((SELECT IsConference FROM SdReservations WHERE ReservationID = SdNotes.ReservationID) = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") OR ((SELECT IsConfRoom FROM SdReservations WHERE ReservationID = SdNotes.ReservationID) = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")");
            lSql.Append(" THEN ' - Conf ' + (SELECT GroupName FROM SdReservations WHERE ReservationID = SdNotes.ReservationID)");
            // The guest name uses ISNULL only on Firstname, so a missing first name leaves a
            // leading space before the last name.
            lSql.Append(" ELSE ' - Room ' + (SELECT Name FROM SdlProducts WHERE ProductID = (SELECT ProductID FROM SdReservations WHERE ReservationID = SdNotes.ReservationID)) +' ' + (SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdNotes.ReservationID))");
            lSql.Append(" END)");
            // Guest and company tables are read through GarletorCache.GetSharedTableName rather
            // than by a fixed name.
            lSql.Append(",(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdNotes.ContactID)");
            // Column 13 is the company name for AccountID, looked up through
            // GarletorCache.GetSharedTableName like the contact lookups.
            lSql.Append(",(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdNotes.AccountID)");
            // Column 14 starts with " - (Quote) " and then the name of the quote's contact. The
            // loaders put the quote id in front, which gives "<quoteId> - (Quote) <first> <last>".
            lSql.Append(",' - (Quote) ' + (SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE ContactID = (SELECT ContactID FROM SdQuotes WHERE QuoteID = SdNotes.QuoteID))");
            lSql.Append(",UserCreatedID");
            lSql.Append(",EmployeeGroupID");
            lSql.Append(",(SELECT G.GroupName FROM SdlEmployeeGroups G WHERE G.EmployeeGroupID=SdNotes.EmployeeGroupID)");
            // FOR XML PATH('') with the [text()] alias joins each group member's "First Last, "
            // into one string per note, for example "A B, C D, ".
            lSql.Append(",(SELECT CAST((SELECT U.Firstname + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID = Sx.UserID) AS NVARCHAR) + ', ' as [text()] FROM SxEmployeeGroups Sx WHERE Sx.EmployeeGroupID = SdNotes.EmployeeGroupID  FOR XML PATH(''))");
            lSql.Append(",FirstEmployeeCompletes");
            lSql.Append(",MasterNoteID");
            lSql.Append(",BDCReviewID");
            // The statement ends at FROM SdNotes so callers can append their own WHERE clause
            // directly.
            lSql.Append(" FROM SdNotes");

            return lSql.ToString();
        }

        /// <summary>
        /// Load note with given id form the database
        /// </summary>
        /// <param name="pNoteID"></param>
        /// <returns></returns>
        public bool Load(int pNoteID)
        {

            // Non-positive ids return false without touching the database. A positive id returns
            // true once the query has run, whether or not a row was found.
            if (pNoteID <= 0)
                return false;

            try
            {
                // The id is an int, so appending it to the SQL text only ever adds digits and a
                // possible minus sign.
                string lSql = getNotesSQLStr() + " WHERE NoteID=" + pNoteID.ToString();

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    database.CreateCommand(lSql);

                    using (DbDataReader reader = database.ExecuteReader())
                    {

                        // Only the first row is read. NoteID is the key, so at most one row is
                        // expected.
                        if (reader.Read())
                        {


                            this.mNoteID = reader.IsDBNull(0) ? -1 : reader.GetInt32(0);

                            this.mDescription = reader.IsDBNull(1) ? "" : reader.GetString(1);

                            this.mUserID = reader.IsDBNull(2) ? -1 : reader.GetInt32(2);

                            this.mReservationID = reader.IsDBNull(3) ? -1 : reader.GetInt32(3);

                            // No IsDBNull check here. This ordinal relies on DueDate holding a
                            // value on every row.
                            this.mDueDate = reader.GetDateTime(4);

                            this.mFirstName = reader.IsDBNull(5) ? "" : reader.GetString(5);

                            this.mLastName = reader.IsDBNull(6) ? "" : reader.GetString(6);

                            this.IsReminded = (reader.IsDBNull(7) ? false : reader.GetBoolean(7));
                            // second entity columns
                            this.mContactID = (reader.IsDBNull(8) ? -1 : reader.GetInt32(8));

                            this.mAccountID = (reader.IsDBNull(9) ? -1 : reader.GetInt32(9));

                            this.mQuoteID = (reader.IsDBNull(10) ? -1 : reader.GetInt32(10));

                            // The group id is read out of column order because the group-name step
                            // further down depends on it.
                            this.mEmployeeGroupID = (reader.IsDBNull(16) ? -1 : reader.GetInt32(16));

                            // The entity text follows the first positive link in a fixed priority.
                            // For example, a note with ReservationID 42 and ContactID 7 gets "42"
                            // plus column 11 and ignores the contact. A note with only UserID set
                            // gets the literal "User".
                            if (this.mReservationID > 0)
                                this.mEntityText = (this.mReservationID.ToString() + (reader.IsDBNull(11) ? "" : reader.GetString(11)));
                            else if (this.mContactID > 0)
                                this.mEntityText = (reader.IsDBNull(12) ? "" : reader.GetString(12));
                            else if (this.mAccountID > 0)
                                this.mEntityText = (reader.IsDBNull(13) ? "" : reader.GetString(13));
                            else if (this.mQuoteID > 0)
                                this.mEntityText = (this.mQuoteID.ToString() + (reader.IsDBNull(14) ? "" : reader.GetString(14)));
                            else if (mUserID > 0)
                                mEntityText = "User";
                            else
                                this.mEntityText = "";


                            // Here the group name is read whenever a group id exists, even if a
                            // user is also assigned. LoadAll is stricter about this.
                            if (this.mEmployeeGroupID > 0)
                            {
                                this.mEmployeeGroupName = (reader.IsDBNull(17) ? "" : reader.GetString(17));
                            }
                            
                                // Read before getCeratedByUserName is called below, which needs
                                // this id.
                                this.mUserCreatedID = (reader.IsDBNull(15) ? -1 : reader.GetInt32(15));

                            this.mFirstEmployeeCompletes = (reader.IsDBNull(19) ? false : reader.GetBoolean(19));

                            this.mMasterNoteID = (reader.IsDBNull(20) ? -1 : reader.GetInt32(20));

                            BDCReviewID = reader.IsDBNull(21) ? string.Empty : reader.GetString(21);
                            // The name comes from the in-memory cache, not from the query, so it
                            // reflects GarletorCache.Users at load time.
                            this.mCreatedByName = getCeratedByUserName(this.mUserCreatedID);

                        }
                    }
                }

                // return
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("Could not load note...", e);
            }

        }

        /// <summary>
        /// Looks the creator up in GarletorCache.Users. Returns an empty string when no user
        /// matches, for example when the id is -1.
        /// </summary>
        private static string getCeratedByUserName(int pUserCreatedID)
        {
            // Stays empty when no cached user matches, so unknown or -1 ids give an empty string
            // rather than null.
            string userName=string.Empty;
            foreach (SdlUser su in GarletorCache.Users)
            {

                if (su.UserID == pUserCreatedID)
                {
                    // The first matching user wins. Trim removes the joining space when either
                    // name part is empty.
                    userName = (su.Firstname + " " + su.Lastname).Trim();
                    break;
                }
            }

            return userName;
        }


        /// <summary>
        /// count notes
        /// </summary>
        /// <param name="pUserID"></param>
        /// <param name="pReminded"></param>
        /// <param name="pDailyReminder"></param>
        /// <param name="pNoteEntity"></param>
        /// <param name="pEntityID"></param>
        /// <returns></returns>
        public static int CountNotes(int pUserID, bool pReminded, bool pDailyReminder, Enums.NoteEntity pNoteEntity, int pEntityID, DateTime? pActiveDate = null)
        {
            // The count uses exactly the WHERE clause that LoadAll builds from the same arguments,
            // so the two agree for identical inputs.
            int numberOfNotes = 0;
            try
            {
                // COUNT(NoteID) counts only rows with a non-null NoteID that pass the filter built
                // by getNotesLoadSQLWhere.
                string lSql = "SELECT COUNT(NoteID) FROM SdNotes " + getNotesLoadSQLWhere(pUserID, pReminded, pDailyReminder, pNoteEntity, pEntityID, pActiveDate);
                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    database.CreateCommand(lSql);

                    // note - assign parameters
                    database.AddParameter("@DueDate", DbType.DateTime, pActiveDate.HasValue ? pActiveDate : DateTime.Now.Date, ParameterDirection.Input);

                    using (DbDataReader reader = database.ExecuteReader())
                    {

                        if (reader.Read())
                        {

                            numberOfNotes = reader.IsDBNull(0) ? -1 : reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception("Could not count the notes from the database...", e);
            }

            return numberOfNotes;
        }

        /// <summary>
        /// Builds the WHERE clause from three filters: user, entity and due date. Example: pUserID
        /// 7 and pReminded false give "WHERE (UserID =7 OR (UserID IS NULL AND EmployeeGroupID IS
        /// NULL) OR (FirstEmployeeCompletes true AND 7 in that group)) AND Reminded =
        /// &lt;false&gt;".
        /// </summary>
        private static string getNotesLoadSQLWhere(int pUserID, bool pReminded, bool pDailyReminder, Enums.NoteEntity pNoteEntity, int pEntityID, DateTime? pActiveDate)
        {
            string pSQLWhere = string.Empty;
            // For a user, three kinds of note match: notes assigned to that user, notes with
            // neither a user nor a group (open to all), and notes of a group the user belongs to
            // when FirstEmployeeCompletes is set.
            if (pUserID > 0)
                pSQLWhere = " WHERE (UserID =" + pUserID.ToString() + " OR (UserID IS NULL AND EmployeeGroupID IS NULL) OR (SdNotes.FirstEmployeeCompletes= "+DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" AND "+pUserID.ToString()+" IN (SELECT SxEmployeeGroups.UserID FROM SxEmployeeGroups WHERE SxEmployeeGroups.EmployeeGroupID = SdNotes.EmployeeGroupID)) ) AND Reminded = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(pReminded); // user id
            else
                pSQLWhere = " WHERE Reminded = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(pReminded);// user id

            // add entity - work out the entity column name
            if (pNoteEntity != Enums.NoteEntity.None)
            {

                // Only the one column that matches the entity is filtered. For NoteEntity.None no
                // entity clause is added, and pEntityID is ignored.
                switch (pNoteEntity)
                {
                    case Enums.NoteEntity.Reservation:
                        pSQLWhere += " AND ReservationID = " + pEntityID.ToString();

                        break;
                    case Enums.NoteEntity.Contact:
                        pSQLWhere += " AND ContactID = " + pEntityID.ToString();

                        break;
                    case Enums.NoteEntity.Company:
                        pSQLWhere += " AND AccountID = " + pEntityID.ToString();

                        break;
                    case Enums.NoteEntity.Quote:
                        pSQLWhere += " AND QuoteID = " + pEntityID.ToString();

                        break;
                    // User notes must match the user directly or through group membership as
                    // above. They must also have no reservation, contact, account or quote, so
                    // notes tied to a business record are excluded.
                    case Enums.NoteEntity.User:

                        pSQLWhere += " AND (UserID = " + pEntityID.ToString() + "  OR (SdNotes.FirstEmployeeCompletes= " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND " + pEntityID.ToString() + " IN (SELECT SxEmployeeGroups.UserID FROM SxEmployeeGroups WHERE SxEmployeeGroups.EmployeeGroupID = SdNotes.EmployeeGroupID)) )  AND ReservationID IS NULL AND ContactID IS NULL AND AccountID IS NULL AND QuoteID IS NULL";
                        break;
                    case Enums.NoteEntity.EmployeeGroups:     

                        pSQLWhere += " AND EmployeeGroupID = " + pEntityID.ToString();
                        break;
                }

            }

            // Both branches add the same clause. The difference lies only in the @DueDate value
            // the caller binds: today's midnight for daily reminders, or the active date when one
            // is given.
            if (pDailyReminder)
                pSQLWhere += " AND DueDate <= @DueDate";//Today's date
            else if (pActiveDate.HasValue)
                pSQLWhere += " AND DueDate <= @DueDate";
            return pSQLWhere;
        }
        /// <summary>
        /// Load notes 
        /// </summary>
        /// <param name="pUserID"></param>
        /// <param name="pReminded"></param>
        /// <param name="pDailyReminder"></param>
        /// <param name="pNoteEntity"></param>
        /// <param name="pEntityID"></param>
        /// <returns></returns>
        public static List<GarletorNote> LoadAll(int pUserID, bool pReminded, bool pDailyReminder, Enums.NoteEntity pNoteEntity, int pEntityID, DateTime? pActiveDate = null)
        {

            // Uses the same shared SELECT and WHERE builder as CountNotes. The two must be changed
            // together to stay in step.
            String lSql = "";
            List<GarletorNote> lRetList = new List<GarletorNote>();
            try
            {
                string pSQLWhere = getNotesLoadSQLWhere(pUserID, pReminded, pDailyReminder, pNoteEntity, pEntityID, pActiveDate);
                // add in standard fields
                lSql = getNotesSQLStr() + pSQLWhere;

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    database.CreateCommand(lSql);

                    // note - assign parameters
                    database.AddParameter("@DueDate", DbType.DateTime, pActiveDate.HasValue ? pActiveDate : DateTime.Now.Date, ParameterDirection.Input);

                    using (DbDataReader reader = database.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            // Each row starts from an initialised note, so any field the loop does
                            // not set keeps its blank default.
                            GarletorNote lObject = new GarletorNote(-1);

                            lObject.mNoteID = (reader.IsDBNull(0) ? -1 : reader.GetInt32(0));

                            lObject.mDescription = (reader.IsDBNull(1) ? "" : reader.GetString(1));

                            lObject.mUserID = (reader.IsDBNull(2) ? -1 : reader.GetInt32(2));

                            lObject.mReservationID = (reader.IsDBNull(3) ? -1 : reader.GetInt32(3));

                            lObject.mDueDate = (reader.GetDateTime(4));

                            lObject.mFirstName = (reader.IsDBNull(5) ? "" : reader.GetString(5));

                            lObject.mLastName = (reader.IsDBNull(6) ? "" : reader.GetString(6));

                            lObject.mIsReminded = (reader.IsDBNull(7) ? false : reader.GetBoolean(7));
                            // second entity columns
                            lObject.mContactID = (reader.IsDBNull(8) ? -1 : reader.GetInt32(8));

                            lObject.mAccountID = (reader.IsDBNull(9) ? -1 : reader.GetInt32(9));

                            lObject.mQuoteID = (reader.IsDBNull(10) ? -1 : reader.GetInt32(10));

                            // The group id is read before the entity text and before the
                            // group-name check two steps below, which uses it.
                            lObject.mEmployeeGroupID = (reader.IsDBNull(16) ? -1 : reader.GetInt32(16));

                            if (lObject.mReservationID > 0)
                                lObject.mEntityText = (lObject.mReservationID.ToString() + (reader.IsDBNull(11) ? "" : reader.GetString(11)));
                            else if (lObject.mContactID > 0)
                                lObject.mEntityText = (reader.IsDBNull(12) ? "" : reader.GetString(12));
                            else if (lObject.mAccountID > 0)
                                lObject.mEntityText = (reader.IsDBNull(13) ? "" : reader.GetString(13));
                            else if (lObject.mQuoteID > 0)
                                lObject.mEntityText = (lObject.mQuoteID.ToString() + (reader.IsDBNull(14) ? "" : reader.GetString(14)));
                            else if (lObject.mUserID > 0)
                                lObject.EntityText = "User";
                            else
                                lObject.mEntityText = "";

                            // The group name is filled only for notes assigned to a group and to
                            // no user. Unlike Load, a note that has both keeps an empty group
                            // name.
                            if (lObject.mEmployeeGroupID > 0 && lObject.UserID <= 0)
                                lObject.mEmployeeGroupName = (reader.IsDBNull(17) ? "" : reader.GetString(17));
                            lObject.mUserCreatedID = (reader.IsDBNull(15) ? -1 : reader.GetInt32(15));

                            lObject.mFirstEmployeeCompletes = (reader.IsDBNull(19) ? false : reader.GetBoolean(19));

                            lObject.mMasterNoteID = (reader.IsDBNull(20) ? -1 : reader.GetInt32(20));

                            // LoadAll and Load are the readers that copy BDCReviewID. The overdue
                            // and per-day loaders leave it empty.
                            lObject.BDCReviewID = reader.IsDBNull(21) ? string.Empty : reader.GetString(21);
                            lObject.mCreatedByName = getCeratedByUserName(lObject.mUserCreatedID);

                            lRetList.Add(lObject);


                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception("Could not load the notes out of the database...", e);
            }

            // Returns null, not an empty list, when nothing matches. Callers must check for null,
            // unlike LoadAllOverdue and LoadAllNotes, which return empty lists.
            return (lRetList.Count <= 0) ? (null) : lRetList;
        }



        /// <summary>
        /// load notes for main screen
        /// </summary>
        /// <param name="pUserID"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static List<GarletorNote> LoadAllOverdue(int pUserID, DateTime pDate)
        {
            // Returns open notes (Reminded false) whose due day comes before the day of pDate. A
            // note due any time yesterday is included; one due earlier today is not.
            List<GarletorNote> lRetList = new List<GarletorNote>();
            try
            {
             
                // add in standard fields
                string lSql = getNotesSQLStr() + " WHERE Reminded = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND CAST(DueDate AS DATE) < CAST(@DueDate AS DATE)" + ( pUserID > 0 ? " AND UserID=" + pUserID.ToString():"");

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    database.CreateCommand(lSql);

                    // note - assign parameters
                    database.AddParameter("@DueDate", DbType.DateTime, pDate.Date, ParameterDirection.Input);

                    using (DbDataReader reader = database.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            // Rows are mapped as in LoadAll, but BDCReviewID is not read, so it
                            // stays the empty string set by initialise.
                            GarletorNote lObject = new GarletorNote(-1);

                            lObject.mNoteID = (reader.IsDBNull(0) ? -1 : reader.GetInt32(0));

                            lObject.mDescription = (reader.IsDBNull(1) ? "" : reader.GetString(1));

                            lObject.mUserID = (reader.IsDBNull(2) ? -1 : reader.GetInt32(2));

                            lObject.mReservationID = (reader.IsDBNull(3) ? -1 : reader.GetInt32(3));

                            lObject.mDueDate = (reader.GetDateTime(4));

                            lObject.mFirstName = (reader.IsDBNull(5) ? "" : reader.GetString(5));

                            lObject.mLastName = (reader.IsDBNull(6) ? "" : reader.GetString(6));

                            lObject.mIsReminded = (reader.IsDBNull(7) ? false : reader.GetBoolean(7));
                            // second entity columns
                            lObject.mContactID = (reader.IsDBNull(8) ? -1 : reader.GetInt32(8));

                            lObject.mAccountID = (reader.IsDBNull(9) ? -1 : reader.GetInt32(9));

                            lObject.mQuoteID = (reader.IsDBNull(10) ? -1 : reader.GetInt32(10));

                            lObject.mEmployeeGroupID = (reader.IsDBNull(16) ? -1 : reader.GetInt32(16));

                            if (lObject.mReservationID > 0)
                                lObject.mEntityText = (lObject.mReservationID.ToString() + (reader.IsDBNull(11) ? "" : reader.GetString(11)));
                            else if (lObject.mContactID > 0)
                                lObject.mEntityText = (reader.IsDBNull(12) ? "" : reader.GetString(12));
                            else if (lObject.mAccountID > 0)
                                lObject.mEntityText = (reader.IsDBNull(13) ? "" : reader.GetString(13));
                            else if (lObject.mQuoteID > 0)
                                lObject.mEntityText = (lObject.mQuoteID.ToString() + (reader.IsDBNull(14) ? "" : reader.GetString(14)));
                            else if (lObject.mEmployeeGroupID > 0 && lObject.UserID <= 0)
                                lObject.mEmployeeGroupName = (reader.IsDBNull(17) ? "" : reader.GetString(17));
                            else if (lObject.mUserID > 0)
                                lObject.EntityText = "User";
                            else
                                lObject.mEntityText = "";
                            lObject.mUserCreatedID = (reader.IsDBNull(15) ? -1 : reader.GetInt32(15));

                            lObject.mFirstEmployeeCompletes = (reader.IsDBNull(19) ? false : reader.GetBoolean(19));

                            lObject.mMasterNoteID = (reader.IsDBNull(20) ? -1 : reader.GetInt32(20));

                            lObject.mCreatedByName = getCeratedByUserName(lObject.mUserCreatedID);

                            lRetList.Add(lObject);


                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception("Could not load the Overdue notes out of the database...", e);
            }

            return lRetList;
        }




        /// <summary>
        /// Returns open notes due on the same calendar day as pDate. Passing DateTime.MinValue
        /// drops the date filter, and a positive pUserID limits the result to that user's own
        /// UserID.
        /// </summary>
        public static List<GarletorNote> LoadAllNotes(int pUserID, DateTime pDate)
        {
            List<GarletorNote> lRetList = new List<GarletorNote>();
            try
            {
                // add in standard fields
                string lSql = getNotesSQLStr() + " WHERE Reminded=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false)
                    + (pDate != DateTime.MinValue ? " AND CAST(DueDate AS DATE) = CAST(@DueDate AS DATE)" : "")
                    + (pUserID > 0 ? " AND UserID=" + pUserID.ToString() : "");

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    database.CreateCommand(lSql);

                    // note - assign parameters
                    if (pDate != DateTime.MinValue)
                        database.AddParameter("@DueDate", DbType.DateTime, pDate.Date, ParameterDirection.Input);

                    using (DbDataReader reader = database.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            // The mapping matches LoadAllOverdue, including the placement of the
                            // group-name branch and leaving BDCReviewID empty.
                            GarletorNote lObject = new GarletorNote(-1);

                            lObject.mNoteID = (reader.IsDBNull(0) ? -1 : reader.GetInt32(0));

                            lObject.mDescription = (reader.IsDBNull(1) ? "" : reader.GetString(1));

                            lObject.mUserID = (reader.IsDBNull(2) ? -1 : reader.GetInt32(2));

                            lObject.mReservationID = (reader.IsDBNull(3) ? -1 : reader.GetInt32(3));

                            lObject.mDueDate = (reader.GetDateTime(4));

                            lObject.mFirstName = (reader.IsDBNull(5) ? "" : reader.GetString(5));

                            lObject.mLastName = (reader.IsDBNull(6) ? "" : reader.GetString(6));

                            lObject.mIsReminded = (reader.IsDBNull(7) ? false : reader.GetBoolean(7));
                            // second entity columns
                            lObject.mContactID = (reader.IsDBNull(8) ? -1 : reader.GetInt32(8));

                            lObject.mAccountID = (reader.IsDBNull(9) ? -1 : reader.GetInt32(9));

                            lObject.mQuoteID = (reader.IsDBNull(10) ? -1 : reader.GetInt32(10));

                            lObject.mEmployeeGroupID = (reader.IsDBNull(16) ? -1 : reader.GetInt32(16));

                            if (lObject.mReservationID > 0)
                                lObject.mEntityText = (lObject.mReservationID.ToString() + (reader.IsDBNull(11) ? "" : reader.GetString(11)));
                            else if (lObject.mContactID > 0)
                                lObject.mEntityText = (reader.IsDBNull(12) ? "" : reader.GetString(12));
                            else if (lObject.mAccountID > 0)
                                lObject.mEntityText = (reader.IsDBNull(13) ? "" : reader.GetString(13));
                            else if (lObject.mQuoteID > 0)
                                lObject.mEntityText = (lObject.mQuoteID.ToString() + (reader.IsDBNull(14) ? "" : reader.GetString(14)));
                            else if (lObject.mEmployeeGroupID > 0 && lObject.UserID <= 0)
                                lObject.mEmployeeGroupName = (reader.IsDBNull(17) ? "" : reader.GetString(17));
                            else if (lObject.mUserID > 0)
                                lObject.EntityText = "User";
                            else
                                lObject.mEntityText = "";
                            lObject.mUserCreatedID = (reader.IsDBNull(15) ? -1 : reader.GetInt32(15));

                            lObject.mFirstEmployeeCompletes = (reader.IsDBNull(19) ? false : reader.GetBoolean(19));

                            lObject.mMasterNoteID = (reader.IsDBNull(20) ? -1 : reader.GetInt32(20));

                            lObject.mCreatedByName = getCeratedByUserName(lObject.mUserCreatedID);
                            lRetList.Add(lObject);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Wrapped errors carry the same message text as LoadAllOverdue, so the inner
                // exception is what tells the two loaders apart.
                throw new Exception("Could not load the Overdue notes out of the database...", e);
            }

            return lRetList;
        }
         /// <summary>
        /// check for notes any existing for the given entity
        /// </summary>
        /// <param name="pEntityID"></param>
        /// <param name="pNoteEntity"></param>
        /// <returns></returns>
        public static bool Exist(int pEntityID, Enums.NoteEntity pNoteEntity)
        {
            // Checks only open notes (Reminded false). NoteEntity.None and
            // NoteEntity.EmployeeGroups add no entity clause, so they ask whether any open note
            // exists at all.
            String lSQLWhere = "";

            lSQLWhere = " WHERE Reminded = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);

            // add entity
            if (pNoteEntity != Enums.NoteEntity.None)
            {

                switch (pNoteEntity)
                {
                    case Enums.NoteEntity.Reservation:
                        lSQLWhere += " AND ReservationID = " + pEntityID.ToString();

                        break;
                    case Enums.NoteEntity.Contact:
                        lSQLWhere += " AND ContactID = " + pEntityID.ToString();

                        break;
                    case Enums.NoteEntity.Company:
                        lSQLWhere += " AND AccountID = " + pEntityID.ToString();

                        break;
                    case Enums.NoteEntity.Quote:
                        lSQLWhere += " AND QuoteID = " + pEntityID.ToString();

                        break;
                    // Unlike getNotesLoadSQLWhere, this user test matches UserID directly and does
                    // not include group membership through FirstEmployeeCompletes.
                    case Enums.NoteEntity.User:
                        lSQLWhere += " AND UserID = " + pEntityID.ToString() + " AND ReservationID IS NULL AND ContactID IS NULL AND AccountID IS NULL AND QuoteID IS NULL";
                        break;
                }

            }
            // The table, key column and finished WHERE clause are handed to Utils.RowsExist, which
            // gives the answer.
            return Utils.RowsExist("SdNotes", "NoteID", lSQLWhere);

        }

        /// <summary>
        /// Moves every note of a quote to a reservation in one UPDATE. Each matching row gets the
        /// new ReservationID, and its QuoteID is set to the bound value for -1.
        /// </summary>
        public static bool TransferNoteFromQuoteToReservation(int pQuoteID, int pReservationID)
        {
            string lSql = "";
            bool retVal = false;

            try
            {
                // assign init
                lSql = "UPDATE SdNotes SET ReservationID=@ReservationID,QuoteID=@QuoteID WHERE QuoteID=@QuoteIDWhere";



                // build
                if (pQuoteID > 0)
                {

                    using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                    {

                        database.CreateCommand(lSql);
                        database.AddParameter("@ReservationID", DbType.Int32, Utils.SQLSetIdParm(pReservationID), ParameterDirection.Input);
                        database.AddParameter("@QuoteID", DbType.Int32, Utils.SQLSetIdParm(-1), ParameterDirection.Input);
                        database.AddParameter("@QuoteIDWhere", DbType.Int32, Utils.SQLSetIdParm(pQuoteID), ParameterDirection.Input);

                        retVal = database.ExecuteNonQuery() > 0;

                    }
                }


                // return
                return retVal;
            }
            catch (Exception e)
            {
                retVal = false;
                throw new Exception("Could not transfer note from quote to reservation...", e);
            }


        }

        /// <summary>
        /// mark notes as completed
        /// </summary>
        /// <param name="pNoteIDs"></param>
        /// <returns></returns>
        public static bool MarkCompleted(List<int> pNoteIDs)
        {
            bool retVal = false;
            // A null or empty list returns false at once, without building an empty IN ().
            if (pNoteIDs == null || pNoteIDs.Count <= 0)
                return false;
            try
            {
                // assign init
                string lSql = "UPDATE SdNotes SET Description=(Description + ' - Note completed on' + CONVERT(VARCHAR(10), GETDATE(), 103)), Reminded="
                              + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " WHERE NoteID IN (" + string.Join(",", pNoteIDs.Select(x => x.ToString()).ToArray()) + ")";

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(lSql);
                    retVal = database.ExecuteNonQuery() > 0;
                }

                return retVal;
            }
            catch (Exception e)
            {
                throw new Exception("Could not Complete Notes...", e);
            }
        }

        /// <summary>
        /// True when the group has at least one note whose Reminded flag is clear, that is one not
        /// yet completed. On any error this returns true, so callers behave as if the group still
        /// has notes.
        /// </summary>
        public static bool ActiveNotesOnGroup(int pEmployeeGroupID)
        {
            bool retVal = false;

            try
            {

                string lSql = "SELECT COUNT(NoteID) FROM SdNotes WHERE Reminded="+DatabaseHandlers.DatabaseHandler.SQLBoolean(false)+" AND EmployeeGroupID="+pEmployeeGroupID.ToString() ;

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    database.CreateCommand(lSql);
               
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        // COUNT always returns one row. The result is true when database.SQLGetId
                        // reads a count above zero.
                        if (reader.HasRows && reader.Read())
                        {                          
                               retVal = database.SQLGetId(reader, 0) > 0;                          
                           
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ERROR);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Removes max 2 notes based on connection type group connection type most incoming parent notes are connect directly to the group but if multiple users sire them and due parent might be another note 
        /// </summary>
        /// <param name="pEmployeeGroupID"></param>
        /// <param name="pMasterNoteID"></param>
        /// <param name="pNoteID"></param>
        /// <returns></returns>
        public static bool RemoveGroupNote(int pEmployeeGroupID, int pMasterNoteID, int pNoteID)
        {
            // Deletes, within one employee group, rows whose NoteID or MasterNoteID equals
            // pMasterNoteID or pNoteID. Example: group 3, master 10, note 12 removes group-3 rows
            // with NoteID 10 or 12 and every group-3 row whose MasterNoteID is 10 or 12, so it can
            // remove more than two rows.
            bool retVal = false;

            try
            {

                // assign init
                string lSql = "DELETE FROM SdNotes WHERE EmployeeGroupID = " + pEmployeeGroupID.ToString() + " AND (NoteID = " + pMasterNoteID.ToString() + " OR MasterNoteID = " + pMasterNoteID.ToString() + " OR NoteID = " + pNoteID.ToString() + " OR MasterNoteID = " + pNoteID.ToString() + ")";


                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(lSql);
                    retVal = database.ExecuteNonQuery() > 0;
                }

            }
            catch (Exception e)
            {
                // Errors are logged and reported as false rather than thrown. A caller cannot tell
                // a failed delete from one that matched no rows.
                Utils.WriteLog(e, Utils.LogType.ERROR);
                retVal = false;
            }
            // return
            return retVal;
        }

        /// <summary>
        /// Deletes one note by id. Rows that name it as MasterNoteID are left alone. Returns false
        /// both when no row matched and when an error was logged.
        /// </summary>
        public static bool DeleteNoteByID(int pNoteID)
        {

            bool retVal = false;

            try
            {
                // assign init
                string lSql = "DELETE FROM SdNotes WHERE NoteID = " + pNoteID.ToString();

                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(lSql);
                    retVal = database.ExecuteNonQuery() > 0;
                }

            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.ERROR);
                retVal = false;
            }

            return retVal;
        }
        #endregion

    }
}
