/*
 * Represents one user row from the SdUsers table together with the room product IDs linked to that
 * user in SxUserRooms. load reads the row by ID into the private fields and then fills the room
 * list on a separate connection. save inserts or updates the row and then rewrites the room list,
 * so the room rows are written only after the user ID is known. RoomVisible uses the room list as
 * a filter, and the static loaders gather users per venue or per channel through SdlUsers.loadAll.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;

namespace LANREVO
{
    [Serializable()]
    public class SdlUser
    {
        /// <summary>
        /// -1 marks a user not yet stored: save inserts when this is 0 or less, and load leaves it
        /// at -1 when no row matches.
        /// </summary>
        private int mUserID = -1;
        private int mVenueID = -1;
        private string mLastname = "";
        private string mFirstname = "";
        private string mPassword = "";
        private string mCell = "";
        private string mTell = "";
        private string mFax = "";
        private string mEmail = "";
        /// <summary>
        /// 4 is the fallback user type; load and SdlUsers.loadAll also replace negative stored
        /// types with 4.
        /// </summary>
        private int mUserType = 4;
        /// <summary>
        /// Null or empty means no room restriction in RoomVisible, and saveUserRooms writes no
        /// SxUserRooms rows for null.
        /// </summary>
        private int[] mRoomIDs;

        private bool mHasAdminRights = true;
        public bool AllowDisplayChange
        {
            get { return mAllowDisplayChange; }
            set { mAllowDisplayChange = value; }
        }
        public int[] RoomIDs
        {
            get { return mRoomIDs; }
            set { mRoomIDs = value; }
        }
        public int ThemeSelected
        {
            get { return mThemeSelected; }
            set { mThemeSelected = value; }
        }
        public bool HasAdminRights
        {
            get { return mHasAdminRights; }
            set { mHasAdminRights = value; }
        }
        public bool SyncStatus
        {
            get { return mSyncStatus; }
            set { mSyncStatus = value; }
        }
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public string Lastname
        {
            get { return mLastname; }
            set { mLastname = value; }
        }
        public string Firstname
        {
            get { return mFirstname; }
            set { mFirstname = value; }
        }
        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }
        public string Cell
        {
            get { return mCell; }
            set { mCell = value; }
        }
        public string Tell
        {
            get { return mTell; }
            set { mTell = value; }
        }
        public string Fax
        {
            get { return mFax; }
            set { mFax = value; }
        }
        public string Email
        {
            get { return mEmail; }
            set { mEmail = value; }
        }
        public int UserType
        {
            get { return mUserType; }
            set { mUserType = value; }
        }
        public string DisplayName
        {
            // Firstname "Ann" and Lastname "Lee" give "Ann Lee"; an empty first name still keeps
            // the separating space, giving " Lee".
            get { return mFirstname + " " + mLastname; }

        }
        public int Held_UserID
        {
            get
            {
                // Yields the real ID only while SyncStatus is false; with SyncStatus true, which
                // is the default, callers get -1.
                if (!mSyncStatus)
                    return mUserID;
                else
                    return -1;
            }

        }
        public int IntegratorID
        {
            get { return mIntegratorID; }
            set { mIntegratorID = value; }
        }

        private bool mSyncStatus = true;
        private bool mAllowDisplayChange = true;
        private int mThemeSelected = -1;
        private int mIntegratorID = -1;

        public SdlUser()
        {
            initNew();
        }
        /// <summary>
        /// Resets every field to the same defaults as the field initializers, so an instance reused
        /// by load keeps nothing from its previous row.
        /// </summary>
        private void initNew()
        {
            mUserID = -1;
            mVenueID = -1;
            mLastname = "";
            mFirstname = "";
            mPassword = "";
            mCell = "";
            mTell = "";
            mFax = "";
            mEmail = "";
            mUserType = 4;
            mHasAdminRights = true;
            mSyncStatus = true;
            mAllowDisplayChange = true;
            mThemeSelected = -1;
            mRoomIDs = null;
            mIntegratorID = -1;
        }

        /// <summary>
        /// Returns true only when a row with this ID exists; IDs of 0 or less return false without
        /// touching the database. The supplied connection is opened and closed here, so it must be
        /// closed on entry.
        /// </summary>
        public bool load(int userID, SqlConnection conn)
        {
            initNew();
            if (userID <= 0)
            {
                return false;
            }

            bool retVal = false;
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT UserID,VenueID,Lastname,Firstname,Password,Cell,Tell,Fax,Email,UserType,HasAdminRights,SyncStatus,AllowDisplayChange,ThemeSelected,IntegratorID FROM SdUsers WHERE UserID=" + userID.ToString(), conn);
                conn.Open();

                SqlDataReader r = cmd.ExecuteReader();
                if (r.Read())
                {
                    retVal = true;
                    mUserID = SdlDB.SQLGetId(r, 0);
                    mVenueID = SdlDB.SQLGetId(r, 1);
                    // NULL text columns become empty strings and NULL bit columns become true,
                    // matching the defaults from initNew; a NULL theme becomes -1.
                    mLastname = (r.IsDBNull(2) ? "" : r.GetString(2));
                    mFirstname = (r.IsDBNull(3) ? "" : r.GetString(3));
                    mPassword = (r.IsDBNull(4) ? "" : r.GetString(4));
                    mCell = (r.IsDBNull(5) ? "" : r.GetString(5));
                    mTell = (r.IsDBNull(6) ? "" : r.GetString(6));
                    mFax = (r.IsDBNull(7) ? "" : r.GetString(7));
                    mEmail = (r.IsDBNull(8) ? "" : r.GetString(8));
                    mUserType = SdlDB.SQLGetId(r, 9);
                    mHasAdminRights = (r.IsDBNull(10) ? true : r.GetBoolean(10));
                    mSyncStatus = (r.IsDBNull(11) ? true : r.GetBoolean(11));
                    mAllowDisplayChange = (r.IsDBNull(12) ? true : r.GetBoolean(12));
                    mThemeSelected = (r.IsDBNull(13) ? -1 : r.GetInt32(13));
                    // A negative type read from the row is replaced by the default 4.
                    if (mUserType < 0)
                    {
                        mUserType = 4;
                    }
                    mIntegratorID = SdlDB.SQLGetId(r, 14);
                }
                r.Close();
                conn.Close();
                // Runs after conn is closed because loadUserRooms opens its own connection from
                // SdlDB.newConnection.
                loadUserRooms();
            }
            catch (Exception Ex)
            {
                conn.Close();
                // mVenueID here holds whatever was read before the failure, or -1 if the row was
                // not reached.
                SdlDB.WriteLog(Ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlUser : Error in Users table, could not load User (" + userID.ToString() + ")'s details...", Ex);
            }


            return retVal;
        }

        /// <summary>
        /// Inserts when UserID is 0 or less and otherwise updates the row with that ID. It returns
        /// true on success and throws a wrapping exception on any failure, so the return value is
        /// never false. The connection is opened here and must be closed on entry.
        /// </summary>
        public bool save(SqlConnection conn)
        {
            String qs;
            bool insert = false;


            try
            {
                if (mUserID <= 0)
                {
                    insert = true;
                    // OUTPUT inserted.UserID makes the INSERT return the new identity value as a
                    // single result, which ExecuteScalar reads below.
                    qs = "INSERT INTO SdUsers (VenueID,Lastname,Firstname,Password,Cell,Tell,Fax,Email,UserType,HasAdminRights,SyncStatus,AllowDisplayChange,ThemeSelected,IntegratorID ) OUTPUT inserted.UserID " +
                        "VALUES (@VenueID,@Lastname,@Firstname,@Password,@Cell,@Tell,@Fax,@Email,@UserType,@HasAdminRights,@SyncStatus,@AllowDisplayChange,@ThemeSelected,@IntegratorID)";
                }
                else
                {
                    qs = "UPDATE SdUsers SET VenueID=@VenueID,Lastname=@Lastname,Firstname=@Firstname,Password=@Password,Cell=@Cell,Tell=@Tell,Fax=@Fax,Email=@Email,UserType=@UserType,HasAdminRights =@HasAdminRights,SyncStatus =@SyncStatus,AllowDisplayChange=@AllowDisplayChange,ThemeSelected =@ThemeSelected,IntegratorID=@IntegratorID " +
                        "WHERE UserID=@UserID ";
                }
                conn.Open();
                SqlCommand cmd = new SqlCommand(qs, conn);


                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@Lastname", SqlDbType.VarChar).Value = SdlDB.setStringPar(mLastname, false);
                cmd.Parameters.Add("@Firstname", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFirstname, true);
                cmd.Parameters.Add("@Password", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPassword, true);
                cmd.Parameters.Add("@Cell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCell, true);
                cmd.Parameters.Add("@Tell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTell, true);
                cmd.Parameters.Add("@Fax", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFax, true);
                cmd.Parameters.Add("@Email", SqlDbType.VarChar).Value = SdlDB.setStringPar(mEmail, true);
                cmd.Parameters.Add("@UserType", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mUserType);
                cmd.Parameters.Add("@HasAdminRights", SqlDbType.Bit).Value = mHasAdminRights;
                cmd.Parameters.Add("@SyncStatus", SqlDbType.Bit).Value = mSyncStatus;
                cmd.Parameters.Add("@AllowDisplayChange", SqlDbType.Bit).Value = mAllowDisplayChange;
                cmd.Parameters.Add("@ThemeSelected", SqlDbType.Int).Value = mThemeSelected;
                cmd.Parameters.Add("@IntegratorID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mIntegratorID);
                // @UserID is added for both statements; only the UPDATE text refers to it.
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mUserID);

                // execute quercy
                if (insert)
                {
                    // The new ID has to be stored before saveUserRooms runs, because the room rows
                    // are keyed by mUserID and would otherwise be written under the old value of 0
                    // or less.
                    mUserID = (int)cmd.ExecuteScalar();
                }
                else
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
                // Room rows are written on a separate connection after the user row, so a failure
                // here leaves the user row already saved.
                saveUserRooms();
            }
            catch (Exception Ex)
            {
                conn.Close();
                SdlDB.WriteLog(Ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlUser ID " + mUserID.ToString(), Ex);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds mRoomIDs from SxUserRooms for the current mUserID. It starts from null, so a
        /// user with no rows ends with null, meaning no restriction. Each ProductID is passed to
        /// SdlRoom.addProductIDToArray together with mRoomIDs by reference.
        /// </summary>
        private void loadUserRooms()
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                mRoomIDs = null;
                String qs = "SELECT ProductID FROM SxUserRooms " +
                           "WHERE UserID=" + mUserID.ToString();
                conn.Open();
                SqlCommand cmd = new SqlCommand(qs, conn);
                SqlDataReader r = cmd.ExecuteReader();
                while (r.Read())
                    SdlRoom.addProductIDToArray(SdlDB.SQLGetId(r, 0), ref mRoomIDs);

                r.Close();
                conn.Close();
            }
            catch (Exception Ex)
            {
                conn.Close();
                SdlDB.WriteLog(Ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load user rooms", Ex);
            }

        }


        /// <summary>
        /// Replaces the user's room links as a whole: every SxUserRooms row for mUserID is deleted,
        /// then one row is inserted for each entry in mRoomIDs, in array order, duplicates
        /// included.
        /// </summary>
        private void saveUserRooms()
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                String qs = "DELETE FROM SxUserRooms " +
                            "WHERE UserID=" + mUserID.ToString();
                SqlCommand cmd = new SqlCommand(qs, conn);
                // The delete and the inserts run as separate statements with no transaction, so a
                // failure partway leaves only the rows inserted up to that point.
                cmd.ExecuteNonQuery();

                if (mRoomIDs != null)
                {

                    for (int i = 0; i < mRoomIDs.Length; i++)
                    {
                        qs = "INSERT INTO SxUserRooms(UserID,ProductID ) VALUES (@UserID,@ProductID)";
                        cmd = new SqlCommand(qs, conn);
                        cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mUserID);
                        cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomIDs[i]);
                        cmd.ExecuteNonQuery();
                    }
                }
                conn.Close();
            }
            catch (Exception Ex)
            {
                conn.Close();
                SdlDB.WriteLog(Ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not save user rooms", Ex);
            }
        }


        /// <summary>
        /// With mRoomIDs {3, 7}, RoomVisible(7) is true and RoomVisible(5) is false; with null or
        /// an empty array every product ID is visible.
        /// </summary>
        public bool RoomVisible(int pProductID)
        {
            if ((mRoomIDs == null) || (mRoomIDs.Length == 0))
                return true;

            foreach (int pr in mRoomIDs)
            {
                if (pr == pProductID)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns whatever SdlUsers.loadAll returns for the venue, which is null when the venue
        /// has no users.
        /// </summary>
        public static SdlUser[] loadAllVenueUsers(int pVenueID)
        {
            return SdlUsers.loadAll(pVenueID);
        }
        /// <summary>
        /// Appends each venue's users in the order SdlVenues.loadChannelVenues yields the venues,
        /// skipping venues whose load returns null. The result is an empty list, never null, when
        /// the channel has no users. These users are built by loadAll and carry no room list.
        /// </summary>
        public static List<SdlUser> loadAllChannelUsers(int pChannelID)
        {
            List<SdlUser> users = new List<SdlUser>();
            foreach (SdlVenue v in SdlVenues.loadChannelVenues(pChannelID))
            {
                SdlUser[] channelUsers = null;
                channelUsers = SdlUsers.loadAll(v.VenueID);
                if (channelUsers != null)
                {
                    foreach (SdlUser u in channelUsers)
                    {
                        users.Add(u);
                    }
                }
            }

            return users;           
        }
    }
}
