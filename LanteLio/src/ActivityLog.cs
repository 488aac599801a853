/*
 * Writes user actions to the ActivityLog table and reads them back. AddActivity inserts one row,
 * and GetActivities builds a SELECT with optional Tag and date filters and turns each row into an
 * ActivityDetails, looking up the user's name through Users. Both methods get a connection from
 * DBCommands and close it on success or failure. On failure they log the exception through
 * WriteLog and rethrow it wrapped with a message. The instance properties hold one entry, but
 * neither static method reads or sets them.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    [Serializable]
    public class ActivityLog
    {
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        int mUserID;

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        string mDescription;

        public DateTime ActionDate
        {
            get { return mActionDate; }
            set { mActionDate = value; }
        }
        DateTime mActionDate;

        public int Category
        {
            get { return mCategory; }
            set { mCategory = value; }
        }
        int mCategory;

        public int Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }
        int mTag;

        public ActivityLog()
        {
            initialise();
        }

        /// <summary>
        /// initialise runs first so the fields hold their defaults. A negative ClientID skips the
        /// query. Zero still runs it, and because GetActivities adds the Tag filter only for values
        /// above zero, that query covers every tag.
        /// </summary>
        public ActivityLog(DateTime pStart, DateTime pEnd, bool pCheckDates, int ClientID)
        {
            initialise();
            if (ClientID >= 0)
            {
                GetActivities(pStart, pEnd, pCheckDates, ClientID);
            }
        }      
        
        /// <summary>
        /// Sentinel defaults are -1 for ids and numbers and an empty description. The date is set
        /// to SqlDateTime.MinValue, the earliest value a SQL Server datetime accepts, because
        /// DateTime.MinValue falls outside that range.
        /// </summary>
        public void initialise()
        {
            mUserID = -1;
            mDescription = "";
            mActionDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            mCategory = -1;
            mTag = -1;
        }

        /// <summary>
        /// The numeric values are written into the SQL text through SQLSetId, and the description
        /// and timestamp go in as parameters. The method returns true only when exactly one row was
        /// affected.
        /// </summary>
        public static bool AddActivity(string pDescription, ActivityCategory pCategory, int pTag, int pUserID)
        {
            bool Saved = false;

            OleDbConnection con = DBCommands.newConnection();

            try
            {
                // Get new unique ActivityID
                int lngID = Sequence.getNextValue("ActivityLog");
                string cmd = "INSERT INTO ActivityLog (ActivityID,UserID,Description,ActionDate,Category,Tag) " +
                    "VALUES(" + DBCommands.SQLSetId(lngID) + "," + DBCommands.SQLSetId(pUserID) +",";                 
                // OleDb parameters are positional, so the two ? marks are filled by the
                // Description and ActionDate parameters in the order they are added below.
                cmd += "?,?," + DBCommands.SQLSetId((int)pCategory) + "," + DBCommands.SQLSetId(pTag) + ")";

                con.Open();
                OleDbCommand dbcmd = new OleDbCommand(cmd, con);
                // A null description is stored as a database NULL instead of failing the insert.
                dbcmd.Parameters.Add("Description", OleDbType.VarChar).Value = (object)pDescription ?? DBNull.Value;
                dbcmd.Parameters.Add("ActionDate", OleDbType.Date).Value = DateTime.Now; // to set the exact time of the save              
                Saved = (dbcmd.ExecuteNonQuery() == 1);
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();

                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not save activity details", ex);
            }

            return Saved;
        }

        /// <summary>
        /// Returns an empty list when no rows match. Each failure closes the connection, is logged,
        /// and is rethrown as "Could not load activity details".
        /// </summary>
        public static List<ActivityDetails> GetActivities(DateTime pStart, DateTime pEnd, bool pCheckDates, int pClientID)
        {
            List<ActivityDetails> TheActivity = new List<ActivityDetails>();
            ActivityDetails ActDetails = new ActivityDetails();

            OleDbConnection con = DBCommands.newConnection();

            try
            {
                string cmd;
                cmd = "SELECT UserID, Description, ActionDate, Category, Tag FROM ActivityLog " +
                    "WHERE ActivityID IS NOT NULL"; // this is done to have an expression after the where clause which may not be there

                // A pClientID of zero or below leaves out the Tag filter, so rows for every tag
                // are returned.
                if (pClientID > 0)
                {
                    cmd += " AND Tag=?"; // user for the venue only
                }

                if (pCheckDates)
                {
                    cmd += " AND (ActionDate >= ? AND ActionDate <= ?)";
                }

                con.Open();
                OleDbCommand dbcmd = new OleDbCommand(cmd, con);

                // Parameters must be added in the same order as the clauses were appended: Tag
                // first, then the two dates. Reordering the clauses above requires the same change
                // here.
                if (pClientID > 0)
                {
                    dbcmd.Parameters.Add("ClientID", OleDbType.Integer).Value = pClientID;
                }

                if (pCheckDates)
                {
                    dbcmd.Parameters.Add("Start", OleDbType.Date).Value = pStart.Date;
                    // The upper bound is the last millisecond of pEnd's day. For example, with
                    // pStart and pEnd both on day D, the range runs from D at 00:00:00.000 to D at
                    // 23:59:59.999, so the whole end day is included.
                    dbcmd.Parameters.Add("End", OleDbType.Date).Value = pEnd.Date.AddDays(1).AddMilliseconds(-1);
                }

                OleDbDataReader dbread = dbcmd.ExecuteReader();

                while (dbread.Read())
                {
                    ActDetails = new ActivityDetails();
                    ActDetails.UserID = DBCommands.SQLGetId(dbread, 0);
                    // When Users.getUser returns null for the stored id, the name becomes "User
                    // Removed" rather than being left empty.
                    ActDetails.UserName = Users.getUser(ActDetails.UserID) != null ? Users.getUser(ActDetails.UserID).FirstName + " " + 
                        Users.getUser(ActDetails.UserID).LastName : "User Removed";
                    ActDetails.Description = DBCommands.SQLGetString(dbread, 1);
                    ActDetails.ActionDate = DBCommands.SQLGetDateTime(dbread, 2);
                    ActDetails.Category = DBCommands.SQLGetId(dbread, 3);
                    ActDetails.Tag = DBCommands.SQLGetId(dbread, 4);
                    TheActivity.Add(ActDetails);
                }

                dbread.Close();

                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();

                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load activity details", ex);
            }

            return TheActivity;
        }

        /// <summary>
        /// Structure containing complete details about each activity's record.
        /// </summary>
        [Serializable]
        public struct ActivityDetails
        {
            public int UserID;
            public string Description;
            public DateTime ActionDate;

            /// <summary>
            /// UserName is not a column of ActivityLog; GetActivities fills it from Users.
            /// </summary>
            public string UserName;

            public int Category;
            public int Tag;

            /// <summary>
            /// Initialise all the variables with this function
            /// </summary>
            public void InitAll()
            {
                UserID = -1;
                UserName = "Unknown";
                Description = "";
                ActionDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                // Category starts at 1, the NewClient value, unlike the -1 that
                // ActivityLog.initialise uses.
                Category = 1;
                Tag = -1;
            }
        }

        /// <summary>
        /// AddActivity stores these values as plain integers in the Category column, so changing an
        /// existing number changes how rows already saved are read.
        /// </summary>
        public enum ActivityCategory
        {
            NewClient = 1,
            StatusChanged = 2,
            ProductsChange = 3,
            ProductAmountChanged = 4,
            HistoryRemarkDeleted = 5,
            VenueDeleted = 6
        }
    }
}
