/*
 * Caches all VenueStatuses rows in a static array and finds them by id. Only the constructor
 * triggers loadAll, and only while the cache is null. getStatus never loads, so it returns null
 * until some instance has been created.
 */
using System;

namespace LanteLio
{
    [Serializable()]
    public class VenueStatuses
    {
        public static VenueStatus[] mVenueStatuses;

        public VenueStatuses()
        {
            if (mVenueStatuses == null)
            {
                loadAll();
            }
        }
        /// <summary>
        /// Scans the array in order and returns the first match; ids of zero or below, an unloaded
        /// cache or an unknown id give null.
        /// </summary>
        public static VenueStatus getStatus(int venueStatusID)
        {
            if (mVenueStatuses != null)
            {
                if (venueStatusID > 0)
                {
                    for (int i = 0; i < mVenueStatuses.Length; i++)
                    {
                        if (venueStatusID == mVenueStatuses[i].VenueStatusID) { return mVenueStatuses[i]; }
                    }
                }
            }
            return null;
        }

        static bool loadAll()
        {
            int ndx = 0;
            int nrows = 0;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();
            // Cleared first and left null when the table is empty, in which case each new instance
            // queries again.
            mVenueStatuses = null;
            try
            {
                nrows = DBCommands.countRows("VenueStatuses", "");
                if (nrows > 0)
                {
                    mVenueStatuses = new VenueStatus[nrows];
                    OleDbCommand cmd = new OleDbCommand("SELECT VenueStatusID,Name FROM VenueStatuses", conn);
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Rows beyond the earlier count are dropped, since the array is fixed at
                        // that size.
                        if (ndx >= nrows) { break; }
                        mVenueStatuses[ndx] = new VenueStatus();
                        mVenueStatuses[ndx].VenueStatusID = DBCommands.SQLGetId(dr, 0);
                        mVenueStatuses[ndx].Name = DBCommands.SQLGetString(dr, 1);
                        ndx++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Not reset on failure, so a partial load stays cached and the constructor will
                // not retry it.
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the Venue Statuses", ex);
            }
            return true;
        }
    }
}
