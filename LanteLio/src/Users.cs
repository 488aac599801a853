/*
 * Keeps two static caches read from the Users table: mUsers holds full user rows ordered by first
 * name, and mStatuses holds only contact and status columns ordered by status date. Constructing
 * an instance fills each cache that is still null. loadAll and getUsers both rebuild mUsers the
 * same way, and getUsers also returns it. getUser searches only mUsers, so it finds nothing until
 * one of those loaders has run. Each loader sizes its array from a row count taken before the
 * query, and every failure is logged and rethrown wrapped.
 */
using System;

namespace LanteLio
{
    [Serializable]
    public class Users
    {
        /// <summary>
        /// Full user records; null before loading and when the table is empty, and it may hold null
        /// slots after the last row read.
        /// </summary>
        public static User[] mUsers;
        /// <summary>
        /// Status view of each user; entries carry only the nine fields loadStatuses reads, and the
        /// rest keep what User(-1) gives them.
        /// </summary>
        public static User[] mStatuses;
        /// <summary>
        /// Each cache is loaded only when null, so later instances reuse what the first one read; a
        /// load error propagates out of the constructor.
        /// </summary>
        public Users()
        {
            if (mUsers == null)
            {
                loadAll();
            }
            if (mStatuses == null)
            {
                loadStatuses();
            }
        }
        /// <summary>
        /// Returns the first entry with a matching UserID, or null for ids of zero or below, an
        /// unloaded cache or no match.
        /// </summary>
        public static User getUser(int userID)
        {
            // Reads the shared field once, so the whole scan runs over one array even if a loader
            // reassigns mUsers meanwhile.
            User[] users = mUsers;
            if (users != null)
            {
                if (userID > 0)
                {
                    for (int i = 0; i < users.Length; i++)
                    {
                        // Null slots appear when fewer rows were read than counted, so they are
                        // skipped rather than dereferenced.
                        if (users[i] != null && userID == users[i].UserID) { return users[i]; }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Rebuilds mUsers from scratch; it returns true on success and throws on any error, so the
        /// return value never reports failure.
        /// </summary>
        public static bool loadAll()
        {
            int ndx = 0;
            int nrows = 0;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();
            // Cleared first, so getUser returns null while loading, and for good if the table is
            // empty.
            mUsers = null;
            try
            {
                nrows = DBCommands.countRows("Users", "");
                if (nrows > 0)
                {
                    mUsers = new User[nrows];
                    // Ordinals 0 to 22 below assume the column order of the select list
                    // User.getSQLStr returns; adding or moving a column there means renumbering
                    // here.
                    OleDbCommand cmd = new OleDbCommand(User.getSQLStr() + " order by FirstName", conn);
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Stops if more rows arrive than were counted, since the array cannot
                        // grow; the extra rows are not cached.
                        if(ndx >= nrows) { break; }
                        mUsers[ndx] = new User(-1);
                        mUsers[ndx].UserID = DBCommands.SQLGetId(dr, 0);
                        mUsers[ndx].Username = DBCommands.SQLGetString(dr, 1);
                        mUsers[ndx].Password = DBCommands.SQLGetString(dr, 2);
                        mUsers[ndx].Tel = DBCommands.SQLGetString(dr, 3);
                        mUsers[ndx].Email = DBCommands.SQLGetString(dr, 4);
                        mUsers[ndx].FirstName = DBCommands.SQLGetString(dr, 5);
                        mUsers[ndx].LastName = DBCommands.SQLGetString(dr, 6);
                        // Missing save and sync dates are replaced with the current time at load
                        // rather than left as DateTime defaults.
                        mUsers[ndx].DateSaved = (dr.IsDBNull(7) ? DateTime.Now : dr.GetDateTime(7));
                        mUsers[ndx].DateSync = (dr.IsDBNull(8) ? DateTime.Now : dr.GetDateTime(8));
                        mUsers[ndx].UserTypeID = DBCommands.SQLGetId(dr, 9);
                        mUsers[ndx].IsSuperUser = DBCommands.SQLGetBoolean(dr, 10);
                        mUsers[ndx].AllRegions = DBCommands.SQLGetBoolean(dr, 11);
                        mUsers[ndx].UpdateMessage = DBCommands.SQLGetBoolean(dr, 12);
                        mUsers[ndx].Cell = DBCommands.SQLGetString(dr, 13);
                        mUsers[ndx].SupportOrder = DBCommands.SQLGetId(dr, 14);
                        mUsers[ndx].Accounting = DBCommands.SQLGetBoolean(dr, 15);
                        mUsers[ndx].ProductAuth = DBCommands.SQLGetBoolean(dr, 16);
                        mUsers[ndx].Status = DBCommands.SQLGetString(dr, 17);
                        mUsers[ndx].StatusNotes = DBCommands.SQLGetString(dr, 18);
                        mUsers[ndx].StatusDate = DBCommands.SQLGetDateTime(dr, 19);
                        mUsers[ndx].StatusExpire = DBCommands.SQLGetDateTime(dr, 20);
                        mUsers[ndx].SkypeName = DBCommands.SQLGetString(dr, 21);
                        // A null picture column stays null; otherwise the raw value is cast to a
                        // byte array.
                        mUsers[ndx].ProfilePic = (dr.IsDBNull(22)? null: (byte[])dr.GetValue(22));
                        // Area data is fetched for each user while this reader is still open on
                        // the connection.
                        mUsers[ndx].UserAreas = User.LoadUserAreas(mUsers[ndx].UserID);
                        ndx++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // mUsers is not reset here, so after a failure partway through reading it keeps
                // the rows read so far, with null slots after them.
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the User Names", ex);
            }
            return true;
        }
        /// <summary>
        /// Does the same load as loadAll and also replaces the shared mUsers cache, but returns the
        /// new array, which is null when the table has no rows.
        /// </summary>
        public static User[] getUsers()
        {
            int ndx = 0;
            int nrows = 0;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();
            mUsers = null;
            try
            {
                nrows = DBCommands.countRows("Users", "");
                if (nrows > 0)
                {
                    mUsers = new User[nrows];
                    OleDbCommand cmd = new OleDbCommand(User.getSQLStr() + " order by FirstName", conn);
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        if (ndx >= nrows) { break; }
                        mUsers[ndx] = new User(-1);
                        mUsers[ndx].UserID = DBCommands.SQLGetId(dr, 0);
                        mUsers[ndx].Username = DBCommands.SQLGetString(dr, 1);
                        mUsers[ndx].Password = DBCommands.SQLGetString(dr, 2);
                        mUsers[ndx].Tel = DBCommands.SQLGetString(dr, 3);
                        mUsers[ndx].Email = DBCommands.SQLGetString(dr, 4);
                        mUsers[ndx].FirstName = DBCommands.SQLGetString(dr, 5);
                        mUsers[ndx].LastName = DBCommands.SQLGetString(dr, 6);
                        mUsers[ndx].DateSaved = (dr.IsDBNull(7) ? DateTime.Now : dr.GetDateTime(7));
                        mUsers[ndx].DateSync = (dr.IsDBNull(8) ? DateTime.Now : dr.GetDateTime(8));
                        mUsers[ndx].UserTypeID = DBCommands.SQLGetId(dr, 9);
                        mUsers[ndx].IsSuperUser = DBCommands.SQLGetBoolean(dr, 10);
                        mUsers[ndx].AllRegions = DBCommands.SQLGetBoolean(dr, 11);
                        mUsers[ndx].UpdateMessage = DBCommands.SQLGetBoolean(dr, 12);
                        mUsers[ndx].Cell = DBCommands.SQLGetString(dr, 13);
                        mUsers[ndx].SupportOrder = DBCommands.SQLGetId(dr, 14);
                        mUsers[ndx].Accounting = DBCommands.SQLGetBoolean(dr, 15);
                        mUsers[ndx].ProductAuth = DBCommands.SQLGetBoolean(dr, 16);
                        mUsers[ndx].Status = DBCommands.SQLGetString(dr, 17);
                        mUsers[ndx].StatusNotes = DBCommands.SQLGetString(dr, 18);
                        mUsers[ndx].StatusDate = DBCommands.SQLGetDateTime(dr, 19);
                        mUsers[ndx].StatusExpire = DBCommands.SQLGetDateTime(dr, 20);
                        mUsers[ndx].SkypeName = DBCommands.SQLGetString(dr, 21);
                        mUsers[ndx].ProfilePic = (dr.IsDBNull(22)? null: (byte[])dr.GetValue(22));
                        mUsers[ndx].UserAreas = User.LoadUserAreas(mUsers[ndx].UserID);
                        ndx++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the User Names", ex);
            }
            return mUsers;
        }
        /// <summary>
        /// Rebuilds mStatuses with contact and status fields only, oldest StatusDate first; UserID
        /// and the other user fields are not read.
        /// </summary>
        public static bool loadStatuses()
        {
            int ndx = 0;
            int nrows = 0;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();
            mStatuses = null;
            try
            {
                // The array is sized from this count, which is taken separately from the query
                // below.
                nrows = DBCommands.countRows("Users", " ");
                if (nrows > 0)
                {
                    mStatuses = new User[nrows];
                    OleDbCommand cmd = new OleDbCommand("SELECT Username,Cell,Email,UserTypeID,Status,StatusNotes,StatusDate,StatusExpire,SkypeName FROM Users ORDER BY StatusDate ASC", conn);
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Rows beyond the count are dropped rather than overflowing the array.
                        if (ndx >= nrows) { break; }
                        mStatuses[ndx] = new User(-1);
                        mStatuses[ndx].Username = DBCommands.SQLGetString(dr, 0);
                        mStatuses[ndx].Cell = DBCommands.SQLGetString(dr, 1);
                        mStatuses[ndx].Email = DBCommands.SQLGetString(dr, 2);
                        mStatuses[ndx].UserTypeID = DBCommands.SQLGetId(dr, 3);
                        mStatuses[ndx].Status = DBCommands.SQLGetString(dr, 4);
                        mStatuses[ndx].StatusNotes = DBCommands.SQLGetString(dr, 5);
                        mStatuses[ndx].StatusDate = DBCommands.SQLGetDateTime(dr, 6);
                        mStatuses[ndx].StatusExpire = DBCommands.SQLGetDateTime(dr, 7);
                        mStatuses[ndx].SkypeName = DBCommands.SQLGetString(dr, 8);
                        ndx++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // As with the user load, a failure leaves mStatuses holding any rows already read.
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load statuses", ex);
            }
            return true;
        }
    }
}
