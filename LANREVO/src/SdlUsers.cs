/*
 * Static helpers over the SdUsers table: loadAll builds SdlUser objects for one venue or for all
 * venues, and the lookup and credential checks scan the result of the mUsers property. Each read
 * of mUsers runs loadAll(-1), so every lookup queries all users afresh and sees them sorted by
 * Firstname, then Lastname.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace LANREVO
{
    [Serializable()]
    public class SdlUsers
    {
        static private SdlUser[] _mUsers;
        static public SdlUser[] mUsers { get { return loadAll(-1); } set { _mUsers = value; } }
     
        /// <summary>
        /// Linear search that returns the first user with that ID, or null when the ID is 0 or less
        /// or there is no match.
        /// </summary>
        static public SdlUser getUser(int userID)
        {
            if (mUsers != null && userID > 0)
            {
                foreach (SdlUser c in mUsers)
                {
                    if (userID == c.UserID)
                        return c;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first user of the venue in Firstname, Lastname order, or null when the venue
        /// has none or venueID is 0 or less.
        /// </summary>
        static public SdlUser getUserFromVenue(int venueID)
        {
            if (mUsers != null && venueID > 0)
            {
                foreach (SdlUser c in mUsers)
                {
                    if (venueID == c.VenueID)
                        return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses and closes the caller's connection, which must be closed on entry. An ID of 0 is
        /// still sent to the database, while negative IDs skip the delete and return false. Room
        /// links in SxUserRooms are not touched here.
        /// </summary>
        static public bool delete(int userID, SqlConnection conn)
        {
            bool deleted = false;
            conn.Open();
            if (userID >= 0)
            {
                String qs = "DELETE FROM SdUsers WHERE UserID = " + userID.ToString();
                SqlCommand cmd = new SqlCommand(qs, conn);
                deleted = cmd.ExecuteNonQuery() > 0;

            }
            conn.Close();
            return deleted;
        }
        /// <summary>
        /// A venue ID of 0 or less loads the users of every venue. Returns null when the count is
        /// 0, and the users built here have no room list loaded.
        /// </summary>
        static public SdlUser[] loadAll(int pVenueID)
        {
            int cnt = 0;
            int rows;
            string qs2 = "";
            SqlDataReader rdr;
            SqlConnection conn = SdlDB.newConnection();
            SdlUser[] users = null;

            try
            {
                if (pVenueID > 0)
                    qs2 = " WHERE VenueID=" + pVenueID.ToString();

                // Count rows
                rows = SdlDB.countRows("SdUsers", qs2, conn);
                // countRows sizes the array before the SELECT runs; the cnt check stops filling
                // once that size is reached, so rows added between the two queries cannot overrun
                // the array.
                if (rows > 0)
                {
                    users = new SdlUser[rows];
                    string qs = "SELECT UserID,VenueID,Lastname,Firstname,Password,Cell,Tell,Fax,Email,UserType,HasAdminRights,SyncStatus,AllowDisplayChange,ThemeSelected,IntegratorID FROM SdUsers" + qs2 + " ORDER BY Firstname, Lastname";
                    cnt = 0;
                                       
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(qs, conn);
                    rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        if (cnt >= rows)
                            break;

                        users[cnt] = new SdlUser();
                        users[cnt].UserID = SdlDB.SQLGetId(rdr, 0);
                        users[cnt].VenueID = SdlDB.SQLGetId(rdr, 1);
                        users[cnt].Lastname = (rdr.IsDBNull(2) ? "" : rdr.GetString(2));
                        users[cnt].Firstname = (rdr.IsDBNull(3) ? "" : rdr.GetString(3));
                        users[cnt].Password = (rdr.IsDBNull(4) ? "" : rdr.GetString(4));
                        users[cnt].Cell = (rdr.IsDBNull(5) ? "" : rdr.GetString(5));
                        users[cnt].Tell = (rdr.IsDBNull(6) ? "" : rdr.GetString(6));
                        users[cnt].Fax = (rdr.IsDBNull(7) ? "" : rdr.GetString(7));
                        users[cnt].Email = (rdr.IsDBNull(8) ? "" : rdr.GetString(8));
                        users[cnt].UserType = SdlDB.SQLGetId(rdr, 9);
                        users[cnt].HasAdminRights = (rdr.IsDBNull(10) ? true : rdr.GetBoolean(10));
                        users[cnt].SyncStatus = (rdr.IsDBNull(11) ? true : rdr.GetBoolean(11));
                        users[cnt].AllowDisplayChange = (rdr.IsDBNull(12) ? true : rdr.GetBoolean(12));
                        users[cnt].ThemeSelected = (rdr.IsDBNull(13) ? -1 : rdr.GetInt32(13));
                        users[cnt].IntegratorID = SdlDB.SQLGetId(rdr, 14);
                        // Negative types fall back to 4, as in SdlUser.load.
                        if (users[cnt].UserType < 0)
                        {
                            users[cnt].UserType = 4;
                        }
                        cnt++;
                    }
                    rdr.Close();
                    conn.Close();
                }
            }
            catch (Exception Ex)
            {
                conn.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlUser : Error in Users table, could not load Users...", Ex);
            }

            return users;
        }


        /// <summary>
        /// The input is trimmed but the stored values are not. Firstname is compared ignoring case
        /// and Password with case, so "ann"/"Secret" matches a user Ann whose password is Secret,
        /// but "ann"/"secret" does not. A null name or password throws from Trim here.
        /// </summary>
        static public bool Exist(String userName, string userPassword, int VenueID)
        {

            userName = userName.Trim();
            userPassword = userPassword.Trim();
            if (mUsers == null)
                return false;

            foreach (SdlUser u in mUsers)
            {
                if (VenueID == u.VenueID)
                {
                    if (string.Compare(u.Firstname, userName, true) == 0 && string.Compare(u.Password, userPassword, false) == 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same match as Exist but across all venues, returning the first matching UserID
        /// in name order. Any exception, including one from a null argument, is logged with venue
        /// -1 and yields -1.
        /// </summary>
        static public int getUserID(String userName, string userPassword)
        {
            try
            {
                
                userName = userName.Trim();
                userPassword = userPassword.Trim();
                if (mUsers == null)
                    return -1;

                foreach (SdlUser u in mUsers)
                {
                    if (string.Compare(u.Firstname, userName, true) == 0 && string.Compare(u.Password, userPassword, false) == 0)
                        return u.UserID;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return -1;
        }

        public SdlUsers()
        {
        }
    }
}
