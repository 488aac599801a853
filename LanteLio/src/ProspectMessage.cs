/*
 * Keeps dated messages attached to prospects in the ProspectMessages table, and loads, counts,
 * saves and deletes them over OleDb. getSQLStr supplies the one SELECT whose column order every
 * reader here relies on; it joins in the prospect's name and the saving user's name and profile
 * picture. load fills the current instance from that query, and getMessages returns an array sized
 * by DBCommands.countRows and filled from it. save inserts or updates depending on whether the
 * MessageID already exists, and draws new IDs from Sequence. Every database method opens its own
 * connection; on an exception it closes the connection, logs through DBCommands.WriteLog and
 * rethrows a wrapped Exception.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace LanteLio
{
    //Prospect Message
    [Serializable]
    public class ProspectMessage
    {
        /// <summary>
        /// The field initialisers supply the values left in place when load finds no row: IDs of
        /// -1, midnight today for MessageDate, and DateTime.MinValue for DateSaved. VenueName,
        /// UserName and UserProfilePic are lookups from other tables, and save never writes them.
        /// </summary>
        int mUserID = -1;
        int mSavedUserID = -1;
        int mMessageID = -1;
        int mProspectID = -1;
        string mMessage = "";
        DateTime mMessageDate = DateTime.Today;
        DateTime mDateSaved = DateTime.MinValue;
        bool mCompleted = false;
        bool mNotified = false;
        string mVenueName = "";
        string mUserName = "";
        byte[] mUserProfilePic;
        #region Properties
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        public int SavedUserID
        {
            get { return mSavedUserID; }
            set { mSavedUserID = value; }
        }
        public int MessageID
        {
            get { return mMessageID; }
            set { mMessageID = value; }
        }
        public DateTime MessageDate
        {
            get { return mMessageDate; }
            set { mMessageDate = value; }
        }
        public DateTime DateSaved
        {
            get { return mDateSaved; }
            set { mDateSaved = value; }
        }
        public string MessageString
        {
            get { return mMessage; }
            set { mMessage = value; }
        }
        public int ProspectID
        {
            get { return mProspectID; }
            set { mProspectID = value; }
        }
        public bool Completed
        {
            get { return mCompleted; }
            set { mCompleted = value; }
        }
        public bool Notified
        {
            get { return mNotified; }
            set { mNotified = value; }
        }
        public string VenueName
        {
            get { return mVenueName; }
            set { mVenueName = value; }
        }
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }
        public byte[] UserProfilePic
        {
            get { return mUserProfilePic; }
            set { mUserProfilePic = value; }
        }
        #endregion
        public ProspectMessage()
        {
            initialise();
        }
        /// <summary>
        /// A positive ID loads from the database. When no row matches, the object keeps its
        /// initialiser values, so MessageID stays -1 instead of becoming the requested ID.
        /// </summary>
        public ProspectMessage(int pMessageID)
        {
            if (pMessageID <= 0)
            {
                initialise();
                return;
            }
            load(pMessageID);
        }
        //default properties
        public void initialise()
        {
            // Resets to the same values as the field initialisers, except MessageDate, which
            // becomes the current time instead of midnight today.
            mMessageID = -1;
            mUserID = -1;
            mSavedUserID = -1;
            mProspectID = -1;
            mMessage = "";
            mMessageDate = DateTime.Now;
            mDateSaved = DateTime.MinValue;
            mCompleted = false;
            mNotified = false;
            mVenueName = "";
            UserName = "";
            UserProfilePic = null;
        }
        #region Static Methods
        /// <summary>
        /// Returns -1 for a non-positive ID without running a query and 0 when no message matches.
        /// Otherwise it returns the matching row's ProspectID, or the last one read if several rows
        /// match.
        /// </summary>
        public static int getProspectID(int pMessageID)
        {
            int result = 0;
            OleDbDataReader reader;
            OleDbConnection con = DBCommands.newConnection();

            if (pMessageID <= 0)
            {
                return -1;
            }
            try
            {
                string cmdStr = "SELECT ProspectID FROM ProspectMessages WHERE MessageID=" + pMessageID.ToString();
                con.Open();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    result = DBCommands.SQLGetId(reader, 0);
                }
                reader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load ProspectID", ex);
            }

            return result;
        }
        /// <summary>
        /// True when the user has at least one non-empty message dated today or earlier; Completed
        /// is not checked, so finished messages still count.
        /// </summary>
        public static bool MessagesDue(int pUserID)
        {
            int result = 0;
            OleDbDataReader reader;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                string cmdStr = "SELECT COUNT(*) FROM ProspectMessages WHERE Message IS NOT NULL AND Message<>'' AND UserID=" + pUserID.ToString() + " AND MessageDate<=?";
                con.Open();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                // Compared against midnight today; save stores MessageDate without its time part,
                // so a message saved for today counts as due.
                cmd.Parameters.Add("MessageDate", OleDbType.Date).Value = DateTime.Today;
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    result = reader.GetInt32(0);
                }
                reader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load ProspectMessage", ex);
            }
            return (result > 0);
        }
        /// <summary>
        /// Same check as MessagesDue, narrowed to one prospect: pVenueID is matched against
        /// ProspectID.
        /// </summary>
        public static bool VenueMessagesDue(int pUserID, int pVenueID)
        {
            int result = 0;
            OleDbDataReader reader;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                string cmdStr = "SELECT COUNT(*) FROM ProspectMessages WHERE Message IS NOT NULL AND Message<>'' AND UserID=" + pUserID.ToString() + " AND ProspectID=" + pVenueID.ToString() + " AND MessageDate<=?";
                con.Open();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                cmd.Parameters.Add("MessageDate", OleDbType.Date).Value = DateTime.Today;
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    result = reader.GetInt32(0);
                }
                reader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load ProspectMessage", ex);
            }
            return (result > 0);
        }
        public static ProspectMessage[] getMessages(string filter)
        {
            // Binds no date parameter; the DateTime.Today passed on is ignored because hasDate is
            // false.
            return getMessages(filter, DateTime.Today, false);
        }
        public static ProspectMessage[] getMessages(string filter, DateTime pDate)
        {
            // Binds pDate to a ? placeholder, so the filter text must contain one.
            return getMessages(filter, pDate, true);
        }
        /// <summary>
        /// filter is appended straight after the FROM clause of getSQLStr, so it must start with
        /// WHERE or be empty. The same text goes to countRows to size the result array. Returns
        /// null, not an empty array, when the count is zero.
        /// </summary>
        private static ProspectMessage[] getMessages(string filter, DateTime pDate, bool hasDate)
        {
            int conta = 0;
            int count = 0;
            string cmdStr;
            string filtro = "";
            OleDbCommand cmd;
            OleDbDataReader reader;
            ProspectMessage[] result = null;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                cmdStr = getSQLStr();
                if (filter != null && filter.Trim().Length > 0)
                {
                    filtro += filter;
                }
                if (hasDate)
                {
                    count = DBCommands.countRows("ProspectMessages", pDate, filtro);
                }
                else
                {
                    count = DBCommands.countRows("ProspectMessages", filtro);
                }
                // The ORDER BY comes after the filter, so the newest MessageDate comes first.
                cmdStr += filtro + " ORDER BY MessageDate DESC";

                if (count > 0)
                {
                    result = new ProspectMessage[count];
                    con.Open();
                    cmd = new OleDbCommand(cmdStr, con);
                    if (hasDate)
                    {
                        cmd.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                    }
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // The guard drops any rows beyond the counted size, for example rows added
                        // between the count and the read. If fewer rows come back, the trailing
                        // array entries stay null.
                        if (conta < result.Length)
                        {
                            result[conta] = new ProspectMessage();
                            result[conta].mMessageID = DBCommands.SQLGetId(reader, 0);
                            result[conta].mUserID = DBCommands.SQLGetId(reader, 1);
                            result[conta].mSavedUserID = DBCommands.SQLGetId(reader, 2);
                            result[conta].mMessage = DBCommands.SQLGetString(reader, 3);
                            // A NULL date is replaced with the current time, not left at the field
                            // default.
                            result[conta].mMessageDate = reader.IsDBNull(4) ? DateTime.Now : reader.GetDateTime(4);
                            result[conta].mDateSaved = reader.IsDBNull(5) ? DateTime.Now : reader.GetDateTime(5);
                            result[conta].mProspectID = DBCommands.SQLGetId(reader, 6);
                            // Completed and Notified are read with GetBoolean and no DBNull check,
                            // so these columns must hold a value.
                            result[conta].mCompleted = reader.GetBoolean(7);
                            result[conta].mNotified = reader.GetBoolean(8);
                            result[conta].mVenueName = DBCommands.SQLGetString(reader, 9);
                            result[conta].mUserName = DBCommands.SQLGetString(reader, 10);
                            result[conta].mUserProfilePic = reader.IsDBNull(11) ? null : (byte[])reader.GetValue(11);
                            conta++;
                        }
                    }
                    reader.Close();
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load ProspectMessage", ex);
            }
            return result;
        }
        #endregion

        //Methods
        public void load(int pMessageID)
        {
            // Overwrites this instance with the row for pMessageID; a non-positive ID or a missing
            // row leaves every field as it was.
            OleDbDataReader reader;
            OleDbConnection con = DBCommands.newConnection();

            if (pMessageID <= 0)
            {
                return;
            }
            try
            {
                con.Open();
                // getSQLStr ends at its FROM clause, so the WHERE is appended directly.
                OleDbCommand cmd = new OleDbCommand(getSQLStr() + " WHERE MessageID=" + pMessageID.ToString(), con);
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    mMessageID = DBCommands.SQLGetId(reader, 0);
                    mUserID = DBCommands.SQLGetId(reader, 1);
                    mSavedUserID = DBCommands.SQLGetId(reader, 2);
                    mMessage = DBCommands.SQLGetString(reader, 3);
                    mMessageDate = reader.IsDBNull(4) ? DateTime.Now : reader.GetDateTime(4);
                    mDateSaved = reader.IsDBNull(5) ? DateTime.Now : reader.GetDateTime(5);
                    mProspectID = DBCommands.SQLGetId(reader, 6);
                    mCompleted = reader.GetBoolean(7);
                    mNotified = reader.GetBoolean(8);
                    mVenueName = DBCommands.SQLGetString(reader, 9);
                    mUserName = DBCommands.SQLGetString(reader, 10);
                    mUserProfilePic = reader.IsDBNull(11) ? null : (byte[])reader.GetValue(11);
                }
                reader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load Message from DataBase", ex);
            }
        }
        //SQL string
        public static string getSQLStr()
        {
            // Positions 0 to 11 are the indexes load and getMessages read by, so columns must be
            // added only at the end. The name and picture subqueries follow SavedUserID, not
            // UserID, so they describe who saved the message.
            return "SELECT MessageID,UserID,SavedUserID,Message,MessageDate,DateSaved,ProspectID,Completed,Notified,(SELECT Name FROM Prospects WHERE Prospects.ProspectID=ProspectMessages.ProspectID),(SELECT Users.FirstName + ' ' + Users.LastName FROM Users WHERE Users.UserID=ProspectMessages.SavedUserID),(SELECT Users.ProfilePic FROM Users WHERE Users.UserID=ProspectMessages.SavedUserID) FROM ProspectMessages";
        }
        //update the database
        public bool save()
        {

            // Inserts when no row with this MessageID exists and updates otherwise; returns true
            // when the statement affected exactly one row.
            bool result = false;
            string cmdStr;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                // An unsaved object has MessageID -1, which matches no row, so it takes the insert
                // path.
                if (DBCommands.countRows("ProspectMessages", "WHERE MessageID=" + mMessageID.ToString()) <= 0)
                {
                    if (mMessageID <= 0)
                    {
                        // A positive ID with no row keeps that ID for the insert. Only zero or
                        // negative IDs draw a new value from Sequence.getNextValue, and the new ID
                        // is stored on the object, so a second save updates the same row.
                        mMessageID = Sequence.getNextValue("ProspectMessages");
                    }
                    cmdStr = "INSERT INTO ProspectMessages (MessageID,UserID,SavedUserID,Message,MessageDate,DateSaved,ProspectID,Completed,Notified) VALUES (" + DBCommands.SQLSetId(mMessageID) + "," + DBCommands.SQLSetId(mUserID) + "," + DBCommands.SQLSetId(mSavedUserID) + "," + DBCommands.SQLSetString(mMessage, true) + ",?,?," + DBCommands.SQLSetId(mProspectID) + "," + DBCommands.SQLSetBoolean(mCompleted) + "," + DBCommands.SQLSetBoolean(mNotified) + ")";
                }
                else
                {
                    // The WHERE uses the current mMessageID, so changing MessageID to another
                    // existing ID updates that other row.
                    cmdStr = "UPDATE ProspectMessages SET  MessageID=" + DBCommands.SQLSetId(mMessageID) + ",UserID=" + DBCommands.SQLSetId(mUserID) + ",SavedUserID=" + DBCommands.SQLSetId(mSavedUserID) + ",Message=" + DBCommands.SQLSetString(mMessage, true) + ",MessageDate=?,DateSaved=?,ProspectID=" + DBCommands.SQLSetId(mProspectID) + ",Completed=" + DBCommands.SQLSetBoolean(mCompleted) + ",Notified=" + DBCommands.SQLSetBoolean(mNotified) + " WHERE MessageID=" + mMessageID.ToString();
                }
                con.Open();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                // The INSERT and UPDATE texts each hold exactly two ? marks, MessageDate then
                // DateSaved, so one pair of positional parameters serves either branch.
                // MessageDate is stored date-only.
                cmd.Parameters.Add("MessageDate", OleDbType.Date).Value = mMessageDate.Date;
                // DateSaved is always the moment of saving; the object's own DateSaved is ignored
                // and is not updated afterwards.
                cmd.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                result = (cmd.ExecuteNonQuery() == 1);
                //Close the connection
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not save Message", ex);
            }
            return result;
        }

        public static bool Delete(int pMessageID)
        {
            // Returns false for a non-positive ID without touching the database; otherwise returns
            // true only if exactly one row was removed.
            bool result = false;
            OleDbConnection con = DBCommands.newConnection();
            if (pMessageID <= 0)
            {
                return false;
            }
            try
            {
                string cmdStr = "DELETE FROM ProspectMessages WHERE MessageID = " + pMessageID.ToString();
                con.Open();
                result = (new OleDbCommand(cmdStr, con).ExecuteNonQuery() == 1);
                //Close the connection
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not delete Message", ex);
            }
            return result;
        }
    }
}
