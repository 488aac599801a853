/*
 * Maps rows of the Messages, Partners, PaymentMethods, ProspectStatuses and ProspectRemarks tables
 * to objects through OLE DB. Each database method opens its own connection from
 * DBCommands.newConnection, builds SQL text with IDs and strings inlined, binds any date through a
 * positional ? parameter, reads columns by ordinal and then closes the connection. Most catch
 * blocks also close, log through DBCommands.WriteLog and rethrow the error wrapped in a new
 * Exception. List and lookup loads first ask DBCommands for a row count to size the result array,
 * then fill it while reading. Partners, PaymentMethods and ProspectStatuses keep their rows in
 * public static arrays shared by the whole process; the first constructor call fills them, and
 * static getters return null until then.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Net.Mail;
using System.Windows.Forms;

namespace LanteLio
{
    /// <summary>
    /// Carries one Messages row plus three joined values: the client name, and the full name and
    /// picture of the user in SavedUserID. -1 in an ID field marks it unset. Instances are filled
    /// by load or getMessages and written by save or SaveAll, while the static helpers query the
    /// table directly without an instance.
    /// </summary>
    [Serializable()]
    public class Message
    {
        #region Private Class fields
        private int mUserID = -1;
        /// <summary>
        /// The joined name and picture columns of getSQLStr follow this user, as distinct from
        /// mUserID, which maps the UserID column that MessagesDue and VenueMessagesDue filter on.
        /// </summary>
        private int mSavedUserID = -1;
        private int mMessageID = -1;
        private int mClientID = -1;
        private string mMessage = "";
        /// <summary>
        /// The field initialiser uses today's midnight, whereas initialise uses the current time.
        /// Message(int) with a positive ID skips initialise, so a row that is not found leaves this
        /// midnight value in place.
        /// </summary>
        private DateTime mMessageDate = DateTime.Today;
        /// <summary>
        /// MinValue marks a message never read from the database. save writes the current time to
        /// the column but leaves this field as it is.
        /// </summary>
        private DateTime mDateSaved = DateTime.MinValue;
        private bool mCompleted = false;
        private bool mNotified = false;
        private string mVenueName = "";
        private string mUserName = "";
        /// <summary>
        /// Raw bytes of the saving user's picture column, or null when that column is null or no
        /// row has been read.
        /// </summary>
        private byte[] mUserProfilePic = null;
        #endregion
        #region Public Properties
        public int UserID { get { return mUserID; } set { mUserID = value; } }
        public int SavedUserID { get { return mSavedUserID; } set { mSavedUserID = value; } }
        public int MessageID { get { return mMessageID; } set { mMessageID = value; } }
        public DateTime MessageDate { get { return mMessageDate; } set { mMessageDate = value; } }
        public DateTime DateSaved { get { return mDateSaved; } set { mDateSaved = value; } }
        public string MessageString { get { return mMessage; } set { mMessage = value; } }
        public int ClientID { get { return mClientID; } set { mClientID = value; } }
        public bool Completed { get { return mCompleted; } set { mCompleted = value; } }
        public bool Notified { get { return mNotified; } set { mNotified = value; } }
        public string VenueName { get { return mVenueName; } set { mVenueName = value; } }
        public string UserName { get { return mUserName; } set { mUserName = value; } }
        public byte[] UserProfilePic { get { return mUserProfilePic; } set { mUserProfilePic = value; } }
        
        #endregion
        #region Public Constructors
        /// <summary>
        /// initialise Message class
        /// </summary>
        public Message()
        {
            // set default values
            initialise();
            
        }
        /// <summary>
        /// load Message class from DB using ID (or initialise if 0)
        /// </summary>
        /// <param name="pMessageID">Message ID used to initialise the class fields</param>
        public Message(int pMessageID)
        {
            // check Message ID
            if (pMessageID <= 0)
                initialise();
            else
                load(pMessageID);
        }
        #endregion
        #region Other Methods
        /// <summary>
        /// Resets every field to its unset value. It is public, so a caller can also reuse an
        /// instance. Unlike the field initialisers, MessageDate becomes DateTime.Now, including the
        /// time of day.
        /// </summary>
        public void initialise()
        {
            this.mMessageID = -1;
            this.mUserID = -1;
            this.mSavedUserID = -1;
            this.mClientID = -1;
            this.mMessage = "";
            this.mMessageDate = DateTime.Now;
            this.mDateSaved = DateTime.MinValue;
            this.mCompleted = false;
            this.mNotified = false;
            this.mVenueName = "";
            this.UserName = "";
            this.UserProfilePic = null;
        }
        /// <summary>
        /// Looks up the ClientID column of one message. It returns -1 for a non-positive ID before
        /// creating a connection, 0 when no row matches, and otherwise the value
        /// DBCommands.SQLGetId gives for the row read. Failures are logged with the current result
        /// and rethrown wrapped.
        /// </summary>
        public static Int32 getClientID(Int32 messageID)
        {
            int result = 0;
            string strSQL;
            // validate input
            if (messageID <= 0)
                return -1;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            OleDbDataReader objReader;
            // error control
            try
            {
                // sql string
                strSQL = "SELECT ClientID FROM Messages WHERE MessageID=" + messageID.ToString();
                // open connection
                objConn.Open();
                // add command and parameters
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // execute reader
                objReader = command.ExecuteReader();
                // load dataset to member DataSet
                while (objReader.Read())
                {
                    // If several rows matched, each one overwrites result and the last one wins.
                    result = DBCommands.SQLGetId(objReader, 0);
                }
                // close reader
                objReader.Close();
                // close dataset
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, result);
                // throw original exception to outer layers
                throw new Exception("Could not load ClientID", theException);
            }
            // success
            return result;
        }
        /// <summary>
        /// Reports whether the user has at least one non-empty message dated on or before today.
        /// The parameter is DateTime.Today, which is midnight. save always stores MessageDate as a
        /// midnight value, so a message saved for today matches and one saved for tomorrow does
        /// not.
        /// </summary>
        public static bool MessagesDue(Int32 pUserID)
        {
            int count = 0;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            OleDbDataReader objReader;
            // error control
            try
            {
                // sql string - consider date
                strSQL = "SELECT COUNT(*) FROM Messages WHERE Message IS NOT NULL AND Message<>'' AND UserID=" + pUserID.ToString() +
                    " AND MessageDate<=?";
                // open connection
                objConn.Open();
                // add command and parameters
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // Binds the single ? in the SQL. OLE DB matches parameters by their position, not
                // by the name given here.
                command.Parameters.Add("MessageDate", OleDbType.Date).Value = DateTime.Today;
                // execute reader
                objReader = command.ExecuteReader();
                // if results
                if (objReader.Read())
                    count = objReader.GetInt32(0);
                // close reader
                objReader.Close();
                // close dataset
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not load Messages", theException);
            }
            // success
            return (count > 0);
        }
        /// <summary>
        /// Same check as MessagesDue, narrowed to messages whose ClientID equals pVenueID. For
        /// example, if user 5 has a due message only for client 3, the result is true for pVenueID
        /// 3 and false for 4.
        /// </summary>
        public static bool VenueMessagesDue(Int32 pUserID, Int32 pVenueID)
        {
            int count = 0;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            OleDbDataReader objReader;
            // error control
            try
            {
                // sql string - consider date
                strSQL = "SELECT COUNT(*) FROM Messages WHERE Message IS NOT NULL AND Message<>'' AND UserID=" + pUserID.ToString() +
                    " AND ClientID=" + pVenueID.ToString() +
                    " AND MessageDate<=?";
                // open connection
                objConn.Open();
                // add command and parameters
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                command.Parameters.Add("MessageDate", OleDbType.Date).Value = DateTime.Today;
                // execute reader
                objReader = command.ExecuteReader();
                // if results
                if (objReader.Read())
                    count = objReader.GetInt32(0);
                // close reader
                objReader.Close();
                // close dataset
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not load Messages", theException);
            }
            // success
            return (count > 0);
        }
        /// <summary>
        /// Loads the messages matching filter with no date parameter bound. The result is null, not
        /// an empty array, when the count is zero.
        /// </summary>
        public static Message[] getMessages(string filter)
        {
            return getMessages(filter, DateTime.Today, false);
        }
        /// <summary>
        /// Loads the messages matching filter with pDate bound to a ? that the filter itself must
        /// contain, because getSQLStr adds none.
        /// </summary>
        public static Message[] getMessages(string filter, DateTime pDate)
        {
            return getMessages(filter, pDate, true);
        }
        /// <summary>
        /// Shared worker for both overloads. It counts matching rows through DBCommands.countRows,
        /// using the overload that takes pDate when hasDate is set, and sizes the array from that
        /// count. It then runs getSQLStr plus the filter and fills the array row by row. The filter
        /// is appended directly after "FROM Messages" with nothing in between, so it must supply
        /// its own leading space and WHERE keyword, e.g. " WHERE UserID=5", and must not contain
        /// its own ORDER BY.
        /// </summary>
        private static Message[] getMessages(string filter, DateTime pDate, bool hasDate)
        {
            int idx = 0, count = 0;
            string strSQL;
            string strWHERE = "";
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            Message[] results = null;
            // error control
            try
            {
                // sql string
                strSQL = Message.getSQLStr();
                // build WHERE string
                if (filter != null && filter.Trim().Length > 0)
                    strWHERE += filter;
                // The count and the select must see the same filter and date; otherwise the array
                // size and the number of rows read drift apart.
                if (hasDate)
                    count = DBCommands.countRows("Messages", pDate, strWHERE);
                else
                    count = DBCommands.countRows("Messages", strWHERE);
                // ORDER BY follows the filter, and DESC puts the latest MessageDate at index 0.
                strSQL = strSQL + strWHERE + " ORDER BY MessageDate DESC";
                // continue if some results
                if (count > 0)
                {
                    // create resulting array
                    results = new Message[count];
                    // open connection
                    objConn.Open();
                    // add command and parameters
                    OleDbCommand command = new OleDbCommand(strSQL, objConn);
                    // Only the date overload binds a parameter. With hasDate false, a ? in the
                    // filter is left without a value.
                    if (hasDate)
                        command.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                    // execute reader
                    OleDbDataReader objReader = command.ExecuteReader();
                    // load dataset to member DataSet
                    while (objReader.Read())
                    {
                        // Rows past the counted size are skipped. If fewer rows arrive than were
                        // counted, the trailing slots stay null, so callers should expect null
                        // entries.
                        if (idx < results.Length)
                        {
                            results[idx] = new Message();
                            results[idx].mMessageID = DBCommands.SQLGetId(objReader, 0);
                            results[idx].mUserID = DBCommands.SQLGetId(objReader, 1);
                            results[idx].mSavedUserID = DBCommands.SQLGetId(objReader, 2);
                            results[idx].mMessage = DBCommands.SQLGetString(objReader, 3);
                            // A null MessageDate or DateSaved comes back as the current time, not
                            // as MinValue.
                            results[idx].mMessageDate = (objReader.IsDBNull(4) ? DateTime.Now : objReader.GetDateTime(4));
                            results[idx].mDateSaved = (objReader.IsDBNull(5) ? DateTime.Now : objReader.GetDateTime(5));
                            results[idx].mClientID = DBCommands.SQLGetId(objReader, 6);
                            // GetBoolean has no null check, so a null Completed or Notified column
                            // throws and surfaces as "Could not load Messages".
                            results[idx].mCompleted = objReader.GetBoolean(7);
                            results[idx].mNotified = objReader.GetBoolean(8);
                            results[idx].mVenueName = DBCommands.SQLGetString(objReader, 9);
                            results[idx].mUserName = DBCommands.SQLGetString(objReader, 10);
                            // The picture column is cast straight to byte[]. Ordinals 9 to 11 are
                            // the three subqueries of getSQLStr.
                            results[idx].mUserProfilePic = (objReader.IsDBNull(11) ? null : (byte[])objReader.GetValue(11));
                            idx++;
                        }
                    }
                    // close reader
                    objReader.Close();
                    // close dataset
                    objConn.Close();
                }
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not load Messages", theException);
            }
            // success
            return results;
        }
        /// <summary>
        /// Load Message instance from Database
        /// </summary>
        /// <param name="pMessageID">MessageID of the Message to load</param>
        public void load(Int32 pMessageID)
        {
            // Fills this instance from the row with pMessageID, using the same column ordinals as
            // getMessages. A non-positive ID returns before any query, and an ID with no row also
            // leaves every field as it was. Since the method returns nothing, the only sign of a
            // miss after Message(int) is that MessageID is still -1.
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            OleDbDataReader objReader;
            // validate input
            if (pMessageID <= 0)
                return;
            // error control
            try
            {
                // open connection
                objConn.Open();
                // add command and parameters
                strSQL = Message.getSQLStr() + " WHERE MessageID=" + pMessageID.ToString();
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // execute reader
                objReader = command.ExecuteReader();
                // load dataset to member DataSet
                if (objReader.Read())
                {
                    mMessageID = DBCommands.SQLGetId(objReader, 0);
                    mUserID = DBCommands.SQLGetId(objReader, 1);
                    mSavedUserID = DBCommands.SQLGetId(objReader, 2);
                    mMessage = DBCommands.SQLGetString(objReader, 3);
                    mMessageDate = (objReader.IsDBNull(4) ? DateTime.Now : objReader.GetDateTime(4));
                    mDateSaved = (objReader.IsDBNull(5) ? DateTime.Now : objReader.GetDateTime(5));
                    mClientID = DBCommands.SQLGetId(objReader, 6);
                    mCompleted = objReader.GetBoolean(7);
                    mNotified = objReader.GetBoolean(8);
                    mVenueName = DBCommands.SQLGetString(objReader, 9);
                    mUserName = DBCommands.SQLGetString(objReader, 10);
                    mUserProfilePic = (objReader.IsDBNull(11) ? null : (byte[])objReader.GetValue(11));
                }
                // close reader
                objReader.Close();
                // close dataset
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not load Message from DataBase", theException);
            }
        }
        /// <summary>
        /// The single SELECT shared by load and getMessages. Both readers index by its column
        /// order: 0 MessageID through 8 Notified, then 9 the client name, 10 the saving user's
        /// first and last name joined by a space, and 11 that user's picture. Any change here must
        /// be mirrored in both readers. The text ends at "FROM Messages" with no trailing space.
        /// </summary>
        public static string getSQLStr()
        {
            return "SELECT MessageID,UserID,SavedUserID,Message,MessageDate,DateSaved,ClientID,Completed,Notified," +
                "(SELECT Name FROM Clients WHERE Clients.ClientID=Messages.ClientID)," +
                "(SELECT Users.FirstName + ' ' + Users.LastName FROM Users WHERE Users.UserID=Messages.SavedUserID)," +
                "(SELECT Users.ProfilePic FROM Users WHERE Users.UserID=Messages.SavedUserID)" +
                " FROM Messages";
        }
        /// <summary>
        /// save Message to Database
        /// </summary>
        /// <returns>true if saved, false if not</returns>
        public bool save()
        {
            // Chooses insert or update by asking DBCommands.countRows whether a row with the
            // current MessageID exists. For an unsaved message (-1) nothing matches, so a new ID
            // is taken from Sequence.getNextValue("Messages") and stored in the instance before
            // the insert runs. A positive ID with no row is inserted under that same ID. Errors
            // are logged and rethrown wrapped.
            bool result = false;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            // error control
            try
            {
                // check if we need to add a record or modify an existing one
                if (DBCommands.countRows("Messages", "WHERE MessageID=" + mMessageID.ToString()) <= 0)
                {
                    // get MessageID from next value table 
                    if (mMessageID <= 0)
                        mMessageID = Sequence.getNextValue("Messages");
                    // build insert sql
                    strSQL = "INSERT INTO Messages (" +
                        "MessageID," +
                        "UserID," +
                        "SavedUserID," +
                        "Message," +
                        "MessageDate," +
                        "DateSaved,"+
                        "ClientID," +
                        "Completed,"+
                        "Notified" +
                            ") VALUES (" +
                        DBCommands.SQLSetId(mMessageID) + "," +
                        DBCommands.SQLSetId(mUserID) + "," +
                        DBCommands.SQLSetId(mSavedUserID) + "," +
                        DBCommands.SQLSetString(mMessage, true) + "," +
                        "?" + "," +
                        "?" + "," +
                        DBCommands.SQLSetId(mClientID) + "," +
                        DBCommands.SQLSetBoolean(mCompleted) + "," +
                        DBCommands.SQLSetBoolean(mNotified) +
                            ")";
                }
                else
                {
                    // The update rewrites every column, MessageID included, from the in-memory
                    // fields. A partly filled instance would therefore overwrite the stored values
                    // with its defaults.
                    strSQL = "UPDATE Messages SET  " +
                        "MessageID=" + DBCommands.SQLSetId(mMessageID) + "," +
                        "UserID=" + DBCommands.SQLSetId(mUserID) + "," +
                        "SavedUserID=" + DBCommands.SQLSetId(mSavedUserID) + "," +
                        "Message=" + DBCommands.SQLSetString(mMessage, true) + "," +
                        "MessageDate=?" + "," +
                        "DateSaved=?" + "," +
                        "ClientID=" + DBCommands.SQLSetId(mClientID) + "," +
                        "Completed=" + DBCommands.SQLSetBoolean(mCompleted) + "," +
                        "Notified=" + DBCommands.SQLSetBoolean(mNotified) +
                        " WHERE MessageID=" + mMessageID.ToString();
                }
                // open connection
                objConn.Open();
                // insert or update record 
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // These two parameters must be added in this order, because the ? marks in both
                // the INSERT and the UPDATE text are MessageDate first, then DateSaved.
                // MessageDate is stored as its date only (14:30 becomes midnight of the same day),
                // which the date checks in MessagesDue rely on. DateSaved is always the time of
                // this call.
                command.Parameters.Add("MessageDate", OleDbType.Date).Value = mMessageDate.Date;
                command.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                // Exactly one affected row counts as success. Zero rows, for example an UPDATE
                // whose row was removed after the count, returns false instead of throwing.
                result = (command.ExecuteNonQuery() == 1);
                // close connection
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not save Message", theException);
            }
            // return
            return result;
        }
        /// <summary>
        /// Inserts every message in the list over one open connection. Each message whose MessageID
        /// is not positive gets a Sequence ID, which is written back to that object. It never
        /// updates, so a message already in the table is sent as an INSERT again under its ID. The
        /// return reflects only the last insert, and a null or empty list gives false. A failure
        /// midway leaves the earlier rows written, since each command runs on its own.
        /// </summary>
        public static bool SaveAll(List<Message> pMessages)
        {
            bool result = false;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            // error control
            try
            {
                // check if messages to save
                if (pMessages != null)
                {
                    // open connection
                    objConn.Open(); 
                    // loop through
                    foreach (Message message in pMessages)
                    {
                        // get MessageID from next value table 
                        if (message.MessageID <= 0)
                            message.mMessageID = Sequence.getNextValue("Messages");
                        // build insert sql
                        string strSQL = "INSERT INTO Messages (" +
                            "MessageID," +
                            "UserID," +
                            "SavedUserID," +
                            "Message," +
                            "MessageDate," +
                            "DateSaved," +
                            "ClientID," +
                            "Completed," +
                            "Notified" +
                                ") VALUES (" +
                            DBCommands.SQLSetId(message.MessageID) + "," +
                            DBCommands.SQLSetId(message.UserID) + "," +
                            DBCommands.SQLSetId(message.SavedUserID) + "," +
                            DBCommands.SQLSetString(message.MessageString, true) + "," +
                            "?" + "," +
                            "?" + "," +
                            DBCommands.SQLSetId(message.ClientID) + "," +
                            DBCommands.SQLSetBoolean(message.Completed) + "," +
                            DBCommands.SQLSetBoolean(message.Notified) +
                                ")";

                        OleDbCommand command = new OleDbCommand(strSQL, objConn);
                        // Same positional order as save: MessageDate first, then DateSaved.
                        command.Parameters.Add("MessageDate", OleDbType.Date).Value = message.MessageDate.Date;
                        command.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                        result = (command.ExecuteNonQuery() == 1);
                    }
                }
                // close connection
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not save Message", theException);
            }
            // return
            return result;
        }
        /// <summary>
        /// deletes a Message from the Database
        /// </summary>
        /// <returns>true if Message deleted, false if not</returns>
        public static bool Delete(Int32 pMessageID)
        {
            // Deletes by MessageID. A non-positive ID returns false before any query. true means
            // exactly one row was removed, so a missing ID gives false rather than an error.
            bool result = false;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            // validate input
            if (pMessageID <= 0)
                return false;
            // error control
            try
            {
                // build sql string
                strSQL = "DELETE FROM Messages WHERE MessageID = " + pMessageID.ToString();
                // open connection
                objConn.Open();
                // create command
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // execute command
                result=(command.ExecuteNonQuery() == 1);
                // close connection
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not delete Message", theException);
            }
            // return parameters
            return result;
        }
        #endregion
    }
    /// <summary>
    /// Plain holder for one Partners row. -1 and an empty name mark an instance not filled from the
    /// database.
    /// </summary>
    [Serializable()]
    public class Partner
    {
        private Int32 mPartnerID;
        private string mName;

        public Int32 PartnerID { get { return mPartnerID; } set { mPartnerID = value; } }
        public string Name { get { return mName; } set { mName = value; } }

        public Partner()
        {
            this.initialise();
        }
        private void initialise()
        {
            this.mPartnerID = -1;
            this.mName = "";
        }
    }
    /// <summary>
    /// Process-wide cache of the Partners table. Constructing an instance triggers the load, while
    /// reads go through the static getPartner.
    /// </summary>
    [Serializable()]
    public class Partners
    {
        #region Private Class fields
        /// <summary>
        /// Public and static, so every Partners instance and any outside code share this one array
        /// and may replace it. null means either not loaded yet or an empty table.
        /// </summary>
        public static Partner[] mPartners;
        #endregion
        #region Public Properties
        #endregion
        #region Constructors
        /// <summary>
        /// Loads only when the cache is null. An empty table leaves it null, so each later
        /// construction queries again.
        /// </summary>
        public Partners()
        {
            if (mPartners == null)
                loadAll();
        }
        #endregion
        #region Other Methods
        /// <summary>
        /// Linear search by PartnerID. Returns null for a non-positive ID, for an unknown ID, and
        /// whenever nothing has been loaded, e.g. before any Partners has been constructed.
        /// </summary>
        public static Partner getPartner(Int32 pPartnerID)
        {
            if (mPartners != null && pPartnerID > 0)
            {
                foreach (Partner partner in mPartners)
                {
                    if (pPartnerID == partner.PartnerID)
                        return partner;
                }
            }
            return null;
        }
        /// <summary>
        /// Clears the cache, counts rows through DBCommands.countRows with an empty filter, then
        /// reads the rows into an array of that size. Because the cache is cleared first, it stays
        /// null after a failure. Returns true whenever no exception is thrown.
        /// </summary>
        private static bool loadAll()
        {
            int idx = 0, count = 0;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            mPartners = null;
            // error control
            try
            {
                // sql string
                strSQL = "SELECT PartnerID,Name FROM Partners";
                // count rows
                count = DBCommands.countRows("Partners","");
                // continue if some rows
                if (count > 0)
                {
                    // create resulting array
                    mPartners = new Partner[count];
                    // add command and parameters
                    OleDbCommand command = new OleDbCommand(strSQL, objConn);
                    // open connection
                    objConn.Open(); 
                    // execute reader
                    OleDbDataReader objReader = command.ExecuteReader();
                    // load dataset to member DataSet
                    while (objReader.Read())
                    {
                        // Stops at the counted size. If fewer rows arrive than were counted, the
                        // slots at the end stay null.
                        if (idx >= count)
                            break; 
                        mPartners[idx] = new Partner();
                        mPartners[idx].PartnerID = DBCommands.SQLGetId(objReader, 0);
                        mPartners[idx].Name = DBCommands.SQLGetString(objReader, 1);
                        idx++;
                    }
                    // close reader
                    objReader.Close();
                    // close dataset
                    objConn.Close();
                }
            }
            catch (Exception theException)
            {
                throw new Exception("Could not load the Payment Methods",theException);
            }
            // success
            return true;
        }
        #endregion
    }
    /// <summary>
    /// Holder for one PaymentMethods row, with -1 and an empty description as the unset state.
    /// </summary>
    [Serializable()]
    public class PaymentMethod
    {
        private Int32 mPaymentMethodID;
        private string mDescription;

        public Int32 PaymentMethodID { get { return mPaymentMethodID; } set { mPaymentMethodID = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }

        public PaymentMethod()
        {
            this.initialise();
        }
        private void initialise()
        {
            this.mPaymentMethodID = -1;
            this.mDescription = "";
        }

        #region Enumerators
        /// <summary>
        /// Nested enum, referred to as PaymentMethod.PaymentMethods, distinct from the
        /// PaymentMethods cache class below. Its values run 1 to 5 with no zero member, so
        /// default(PaymentMethods) is not a named value.
        /// </summary>
        public enum PaymentMethods : int
        {
            MonthlyDebitOrder = 1,
            MonthlyInvoice = 2,
            ThreeMonthlyInvoice = 3,
            SixMonthlyInvoice = 4,
            YearlyInovice = 5
        }
        #endregion
    }
    /// <summary>
    /// Same lazy cache as Partners, for the PaymentMethods table. getPaymentMethod returns null
    /// until an instance has been constructed.
    /// </summary>
    [Serializable()]
    public class PaymentMethods
    {
        #region Private Class fields
        /// <summary>
        /// Shared public cache; null until it is loaded, or when the table is empty.
        /// </summary>
        public static PaymentMethod[] mPaymentMethods;
        #endregion
        #region Public Properties
        #endregion
        #region Constructors
        public PaymentMethods()
        {
            if (mPaymentMethods == null)
                loadAll();
        }
        #endregion
        #region Other Methods
        public static PaymentMethod getPaymentMethod(Int32 pPaymentMethodID)
        {
            if (mPaymentMethods != null && pPaymentMethodID > 0)
            {
                foreach (PaymentMethod paymentMethod in mPaymentMethods)
                {
                    if (pPaymentMethodID == paymentMethod.PaymentMethodID)
                        return paymentMethod;
                }
            }
            return null;
        }
        /// <summary>
        /// Clears the cache first, so a failed or empty load leaves it null. It then sizes the
        /// array with DBCommands.countRows and fills it in reader order, stopping at that size.
        /// </summary>
        private static bool loadAll()
        {
            int idx = 0, count = 0;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            mPaymentMethods = null;
            // error control
            try
            {
                // sql string
                strSQL = "SELECT PaymentMethodID,Description FROM PaymentMethods";
                // count rows
                count = DBCommands.countRows("PaymentMethods", "");
                // continue if some rows
                if (count > 0)
                {
                    // create resulting array
                    mPaymentMethods = new PaymentMethod[count];
                    // add command and parameters
                    OleDbCommand command = new OleDbCommand(strSQL, objConn);
                    // open connection
                    objConn.Open();
                    // execute reader
                    OleDbDataReader objReader = command.ExecuteReader();
                    // load dataset to member DataSet
                    while (objReader.Read())
                    {
                        if (idx >= count)
                            break;
                        mPaymentMethods[idx] = new PaymentMethod();
                        mPaymentMethods[idx].PaymentMethodID = DBCommands.SQLGetId(objReader, 0);
                        mPaymentMethods[idx].Description = DBCommands.SQLGetString(objReader, 1);
                        idx++;
                    }
                    // close reader
                    objReader.Close();
                    // close dataset
                    objConn.Close();
                }
            }
            catch (Exception theException)
            {
                throw new Exception("Could not load the Payment Methods",theException);
            }
            // success
            return true;
        }
        #endregion
    }
    /// <summary>
    /// prospect statuses
    /// </summary>
    [Serializable()]
    public class ProspectStatus
    {
        /// <summary>
        /// -1 marks an instance not read from ProspectStatuses.
        /// </summary>
        private Int32 mProspectStatusID;
        private string mName;

        public Int32 ProspectStatusID { get { return mProspectStatusID; } set { mProspectStatusID = value; } }
        public string Name { get { return mName; } set { mName = value; } }

        public ProspectStatus()
        {
            this.initialise();
        }
        /// <summary>
        /// Public, unlike in Partner and PaymentMethod, so callers can reset an instance.
        /// </summary>
        public void initialise()
        {
            this.mProspectStatusID = -1;
            this.mName = "";
        }
    }
    /// <summary>
    /// Lazy process-wide cache of ProspectStatuses, using the same load-on-first-construction
    /// pattern as Partners. Its catch also closes the connection and logs before rethrowing.
    /// </summary>
    [Serializable()]
    public class ProspectStatuses
    {
        #region Private Class fields
        public static ProspectStatus[] mProspectStatuses;
        #endregion
        #region Public Properties
        #endregion
        #region Constructors
        public ProspectStatuses()
        {
            if (mProspectStatuses == null)
                loadAll();
        }
        #endregion
        #region Other Methods
        /// <summary>
        /// Returns the status with the given ID, or null for a non-positive ID, an unknown ID or an
        /// unloaded cache.
        /// </summary>
        public static ProspectStatus getStatus(Int32 pProspectStatusID)
        {
            if (mProspectStatuses != null && pProspectStatusID > 0)
            {
                foreach (ProspectStatus prospectStatus in mProspectStatuses)
                {
                    if (pProspectStatusID == prospectStatus.ProspectStatusID)
                        return prospectStatus;
                }
            }
            return null;
        }
        private static bool loadAll()
        {
            int idx = 0, count = 0;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            // Cleared up front, so after an exception or an empty table the next constructor tries
            // the load again.
            mProspectStatuses = null;
            // error control
            try
            {
                // sql string
                strSQL = "SELECT ProspectStatusID,Name FROM ProspectStatuses";
                // count rows
                count = DBCommands.countRows("ProspectStatuses", "");
                // continue if some rows
                if (count > 0)
                {
                    // create resulting array
                    mProspectStatuses = new ProspectStatus[count];
                    // add command and parameters
                    OleDbCommand command = new OleDbCommand(strSQL, objConn);
                    // open connection
                    objConn.Open();
                    // execute reader
                    OleDbDataReader objReader = command.ExecuteReader();
                    // load dataset to member DataSet
                    while (objReader.Read())
                    {
                        if (idx >= count)
                            break;
                        mProspectStatuses[idx] = new ProspectStatus();
                        mProspectStatuses[idx].ProspectStatusID = DBCommands.SQLGetId(objReader, 0);
                        mProspectStatuses[idx].Name = DBCommands.SQLGetString(objReader, 1);
                        idx++;
                    }
                    // close reader
                    objReader.Close();
                    // close dataset
                    objConn.Close();
                }
            }
            catch (Exception theException)
            {
                objConn.Close();
                DBCommands.WriteLog(theException, -1);
                throw new Exception("Could not load the Prospect Statuses",theException);
            }
            // success
            return true;
        }
        #endregion
    }
    /// <summary>
    /// One row of ProspectRemarks: a dated remark by a user on a prospect. IsActive selects the
    /// rows that Save updates in place, and DeletedBy is a text column. Static methods list and
    /// delete rows, while instances load the remarks for a prospect and save themselves.
    /// </summary>
    [Serializable()]
    public class ProspectRemarks
    {
        #region Private Class fields
        private Int32 mRemarksID;
        private Int32 mProspectID;
        private DateTime mDateTime;
        private Int32 mUserID;
        private string mRemarks;
        private bool mIsActive;
        private string mDeletedBy;
        #endregion
        #region Public Properties
        public Int32 RemarksID { get { return mRemarksID; } set { mRemarksID = value; } }
        public Int32 ProspectID { get { return mProspectID; } set { mProspectID = value; } }
        public DateTime RemarksDateTime { get { return mDateTime; } set { mDateTime = value; } }
        public Int32 UserID { get { return mUserID; } set { mUserID = value; } }
        public string Remark { get { return mRemarks; } set { mRemarks = value; } }
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        public string DeletedBy { get { return mDeletedBy; } set { mDeletedBy = value; } }
        #endregion
        #region Constructors
        /// <summary>
        /// initialise Prospect Remarks class
        /// </summary>
        public ProspectRemarks()
        {
            // set default values
            initialise();
            
        }
        /// <summary>
        /// load Prospect Remarks class from DB using ProspectID (or initialise if 0)
        /// </summary>
        /// <param name="pProspectID">ProspectID used to initialise the class fields</param>
        public ProspectRemarks(Int32 pProspectID)
        {
            // check ID
            if (pProspectID <= 0)
            {
                initialise();
            }
            else
            {
                // Load sets mProspectID to -1 when the prospect has no remarks, which makes a
                // later Save return false. On this path the other fields keep the language
                // defaults (0, null strings, DateTime.MinValue) because initialise is not called.
                Load(pProspectID);
            }
        }
        #endregion
        #region Other Methods
        /// <summary>
        /// Re-Initialise Prospect Remarks
        /// </summary>
        public void initialise()
        {
            // Uses 0, not -1, for unset IDs, and gives an inactive remark timestamped now. Save
            // rejects the 0 ProspectID until a caller sets one.
            mRemarksID = 0;
            mProspectID = 0;
            mRemarksID = 0;
            mDateTime = DateTime.Now;
            mUserID = 0;
            mRemarks = "";
            mIsActive = false;
            mDeletedBy = "";
        } 
        /// <summary>
        /// Column order is 0 RemarksID through 6 DeletedBy, and GetRemarks and Load read by these
        /// ordinals.
        /// </summary>
        private static string getSQLStr()
        {
            return "SELECT RemarksID,ProspectID,DateTime,UserID,Remarks,IsActive,DeletedBy FROM ProspectRemarks";
        }
        /// <summary>
        /// returns array of remarks for a prospect
        /// </summary>
        /// <param name="pProspectID"></param>
        /// <returns></returns>
        public static ProspectRemarks[] GetRemarks(Int32 pProspectID)
        {
            // Returns the remarks of one prospect, newest DateTime first. The array length comes
            // from countDistinctRows over RemarksID with an empty filter, not from this prospect's
            // rows. The matching remarks therefore fill the front and the remaining slots are
            // null; e.g. 10 remark IDs in the table and 3 for this prospect give a length-10 array
            // with 7 null entries.
            int idx = 0, count = 0;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            ProspectRemarks[] results = null;
            // error control
            try
            {
                // sql string
                strSQL = ProspectRemarks.getSQLStr() + " WHERE ProspectID=" + pProspectID.ToString() + " ORDER BY DateTime DESC";
                // create resulting array
                results = new ProspectRemarks[DBCommands.countDistinctRows("ProspectRemarks","RemarksID","")];
                // open connection
                objConn.Open();
                // add command and parameters
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // execute reader
                OleDbDataReader objReader = command.ExecuteReader();
                // load dataset to member DataSet
                while (objReader.Read())
                {
                    if (idx < results.Length)
                    {
                        results[idx] = new ProspectRemarks();
                        results[idx].RemarksID = DBCommands.SQLGetId(objReader, 0);
                        results[idx].ProspectID = DBCommands.SQLGetId(objReader, 1);
                        // GetDateTime and GetBoolean have no null check, so a null DateTime or
                        // IsActive throws and surfaces as "Could not load Remarks".
                        results[idx].RemarksDateTime = objReader.GetDateTime(2);
                        results[idx].UserID = DBCommands.SQLGetId(objReader, 3);
                        results[idx].Remark = DBCommands.SQLGetString(objReader, 4);
                        results[idx].IsActive = objReader.GetBoolean(5);
                        results[idx].DeletedBy = DBCommands.SQLGetString(objReader, 6);
                        idx++;
                    }
                }
                // close reader
                objReader.Close();
                // close dataset
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not load Remarks", theException);
            }
            // success
            return results;
        }       
        /// <summary>
        /// Load Prospect Remarks instance from Database
        /// </summary>
        /// <param name="pProspectID">ProspectID of the Prospect Remarks to load</param>
        /// <returns>true if successful, false if not</returns>
        public bool Load(Int32 pProspectID)
        {
            // Reads every remark of the prospect into this one instance. Each row overwrites the
            // previous one, so the final row in reader order wins, and no ORDER BY fixes which row
            // that is. Returns true if any row was found. A non-positive ID returns false before
            // querying, and errors are logged with the prospect ID and rethrown.
            bool found = false;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            OleDbDataReader objReader;
            // validate input
            if (pProspectID <= 0)
                return false;
            // error control
            try
            {
                // initialise
                mProspectID = -1;
                // sql string
                strSQL = ProspectRemarks.getSQLStr() + " WHERE ProspectID=" + pProspectID.ToString();
                // open connection
                objConn.Open();
                // add command and parameters
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // execute reader
                objReader = command.ExecuteReader();
                // load dataset to member DataSet
                while (objReader.Read())
                {
                    found = true;
                    mRemarksID = DBCommands.SQLGetId(objReader, 0);
                    mProspectID = DBCommands.SQLGetId(objReader, 1);
                    mDateTime = objReader.GetDateTime(2);
                    mUserID = DBCommands.SQLGetId(objReader, 3);
                    mRemarks = DBCommands.SQLGetString(objReader, 4);
                    mIsActive = objReader.GetBoolean(5);
                    mDeletedBy = DBCommands.SQLGetString(objReader, 6);
                }
                // close reader
                objReader.Close();
                // close dataset
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, pProspectID);
                // throw original exception to outer layers
                throw new Exception("Could not load Client", theException);
            }
            // return
            return found;
        }

        #region Miscellaneous Methods

        /// <summary>
        /// save Remarks to Database
        /// </summary>
        /// <returns>true if saved, false if not</returns>
        public bool Save()
        {
            // Requires a positive mProspectID; otherwise it returns false without querying. It
            // inserts when the prospect has no active remark or when this remark is inactive, and
            // otherwise updates the prospect's active rows. RemarksID is neither written nor used
            // as a key. For example, with prospect 7 holding one active remark, saving with
            // IsActive true rewrites that row, while saving with IsActive false adds a new
            // inactive row.
            bool result = false;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            // validate member variables
            if (mProspectID <= 0)
                return false;
            // error control
            try
            {
                // check if we need to add a record or modify an existing one
                if (DBCommands.countRows("ProspectRemarks", "WHERE ProspectID=" + mProspectID.ToString() + " AND IsActive="+DBCommands.SQLSetBoolean(true)) == 0
                    || !mIsActive)
                {
                    // build insert sql
                    strSQL = "INSERT INTO ProspectRemarks ( " +
                        "ProspectID," +
                        "DateTime," +
                        "UserID," +
                        "Remarks,"+
                        "IsActive,"+
                        "DeletedBy";
                    strSQL += ") VALUES (" +
                        DBCommands.SQLSetId(mProspectID) + "," +
                        "?" + "," +
                        DBCommands.SQLSetId(mUserID) + "," +
                        DBCommands.SQLSetString(mRemarks,true) + "," +
                        DBCommands.SQLSetBoolean(mIsActive) + "," +
                        DBCommands.SQLSetString(mDeletedBy, true);
                    strSQL += ")";
                }
                else
                {
                    // The update matches on ProspectID and IsActive, not RemarksID. With two
                    // active remarks for the prospect, both are rewritten and the exactly-one
                    // check below returns false.
                    strSQL = "UPDATE ProspectRemarks SET " +
                        "ProspectID=" + DBCommands.SQLSetId(mProspectID) + "," +
                        "DateTime=?" + "," +
                        "UserID=" + DBCommands.SQLSetId(mUserID) + "," +
                        "Remarks=" + DBCommands.SQLSetString(mRemarks,true) + "," +
                        "IsActive=" + DBCommands.SQLSetBoolean(mIsActive) + "," +
                        "DeletedBy=" + DBCommands.SQLSetString(mDeletedBy, true);
                    strSQL += " WHERE ProspectID=" + mProspectID.ToString()+" AND IsActive="+DBCommands.SQLSetBoolean(true);
                }
                // open connection
                objConn.Open();
                // insert or update record 
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // Each statement has a single ?, so the DateTime column is reset to now on an
                // update as well as on an insert.
                command.Parameters.Add("DateTime", OleDbType.Date).Value = DateTime.Now;
                // true only when exactly one row was inserted or updated.
                result = (command.ExecuteNonQuery() == 1);
                // close connection
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, mProspectID);
                // throw original exception to outer layers
                throw new Exception("Could not save Remarks", theException);
            }
            // return
            return result;
        }
        /// <summary>
        /// Removes one remark by RemarksID. A non-positive ID returns false without a query, and
        /// true means exactly one row was deleted.
        /// </summary>
        public static bool Delete(int pRemarksID)
        {
            bool result = false;
            string strSQL;
            // create connection
            OleDbConnection objConn = DBCommands.newConnection();
            // validate input
            if (pRemarksID <= 0)
                return false;
            // error control
            try
            {
                // open connection
                objConn.Open();
                // build sql string
                strSQL = "DELETE FROM ProspectRemarks WHERE RemarksID = " + pRemarksID.ToString();
                
                // create command
                OleDbCommand command = new OleDbCommand(strSQL, objConn);
                // execute command
                result = (command.ExecuteNonQuery() == 1);
                // close connection
                objConn.Close();
            }
            catch (Exception theException)
            {
                // close connection
                objConn.Close();
                // write to log
                DBCommands.WriteLog(theException, -1);
                // throw original exception to outer layers
                throw new Exception("Could not delete Remarks", theException);
            }
            // return parameters
            return result;
        }
        #endregion //Misc
        #endregion //Methods

        #region Structs
        /// <summary>
        /// Nested value type with a single public ClientID field.
        /// </summary>
        [Serializable()]
        public struct ClientStruct
        {
            public Int32 ClientID;
        }
        #endregion
    }
}
