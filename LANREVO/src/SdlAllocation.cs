/*
 * Room allocations for a product and venue over a date range are kept in the SdAllocations table.
 * LoadAll first counts the matching rows to size an array, then reads the rows into it. InsertNew
 * adds a row and keeps the generated id, and Delete removes a row by id. RemoveOldAllocations ages
 * rows against the current date using each row's ResetDays. Each method opens its own connection,
 * closes it on both the success and error paths, and rethrows errors after logging them.
 */
using System.Data.SqlClient;
using System.Data;
using System;
namespace LANREVO
{
    #region Allocations
    [Serializable]
    public class SdlAllocation
    {
        private int mAllocationID;
        private int mProductID;
        private int mVenueID;
        private DateTime mStartDate;
        private DateTime mEndDate;
        /// <summary>
        /// Defaults to -7. RemoveOldAllocations uses the negated value as a day offset from
        /// GETDATE().
        /// </summary>
        private int mResetDays;
        private string mCompany;
        private string mComment;
        private string mRoomInfo;

        public int AllocationID
        {
            get { return mAllocationID; }
            set { mAllocationID = value; }
        }
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public DateTime StartDate
        {
            get { return mStartDate; }
            set { mStartDate = value; }
        }
        public DateTime EndDate
        {
            get { return mEndDate; }
            set { mEndDate = value; }
        }
        public int ResetDays
        {
            get { return mResetDays; }
            set { mResetDays = value; }
        }
        public string Company
        {
            get { return mCompany; }
            set { mCompany = value; }
        }
        public string Comment
        {
            get { return mComment; }
            set { mComment = value; }
        }
        public string RoomInfo
        {
            get { return mRoomInfo; }
            set { mRoomInfo = value; }
        }

        /// <summary>
        /// Filled only by LoadAll, from SdVenues; InsertNew does not write it.
        /// </summary>
        private string mVenueName;
        public string VenueName
        {
            get { return mVenueName; }
            set { mVenueName = value; }
        }
        public SdlAllocation()
        {
            initNew();
        }
        private void initNew()
        {
            mAllocationID = -1;
            mProductID = -1;
            mVenueID = -1;
            // New allocations span today to tomorrow, both at midnight.
            mStartDate = System.DateTime.Today;
            mEndDate = System.DateTime.Today.AddDays(1);
            mResetDays = -7;
            mCompany = "";
            mComment = "";
            mRoomInfo = "";
        }
        /// <summary>
        /// Returns allocations that overlap the window: EndDate after the start and StartDate on or
        /// before the end. For a window of day 1 to day 3, a row ending on day 1 is left out, and a
        /// row starting on day 3 is included.
        /// </summary>
        public static SdlAllocation[] LoadAll(int pVenueID, int pChannelID, DateTime pStartDate, DateTime pEndDate)
        {
            int nRows = 0;
            SdlAllocation[] aryAllocations = new SdlAllocation[0];
            SqlConnection conn;
            conn = SdlDB.newConnection();
            try
            {
                string sWhere;
                sWhere = " WHERE EndDate>@StartDate AND StartDate<=@EndDate";
                // The venue id takes precedence over the channel id. When neither is positive, no
                // venue filter is applied.
                if (pVenueID > 0)
                    sWhere += " AND VenueID=" + pVenueID.ToString();
                else if(pChannelID > 0)
                    sWhere += " AND VenueID IN (SELECT VenueID FROM SdVenueChannels WHERE ChannelID = " + pChannelID.ToString() + ")";
                // The count uses the same WHERE text and parameter names, so it matches the later
                // SELECT as long as no rows change between the two queries.
                nRows = SdlDB.countRows("SdAllocations", pStartDate, pEndDate, sWhere,
                                        "@StartDate", "@EndDate", conn);
                if (nRows > 0)
                {
                    aryAllocations = new SdlAllocation[nRows];
                    string sSql;
                    // A NULL Company comes back as '< None >', and VenueName comes from a subquery
                    // per row.
                    sSql = "SELECT AllocationID, ProductID, VenueId, StartDate, EndDate, ResetDays, ISNULL(Company,'< None >'), Comment, RoomInfo, (SELECT Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId=SdAllocations.VenueId) FROM SdAllocations WITH (NOLOCK)" +
                            sWhere + " ORDER BY StartDate";
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(sSql, conn);
                    // Only the date part of each bound is sent, so the times of day in the
                    // arguments are ignored.
                    cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                    cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                    SqlDataReader dr = cmd.ExecuteReader();
                    nRows = 0;
                    while (dr.Read())
                    {
                        // If more rows arrive than were counted, the extras are dropped. If fewer
                        // arrive, the trailing array slots stay null.
                        if (nRows >= aryAllocations.Length)
                            break;
                        aryAllocations[nRows] = new SdlAllocation();
                        aryAllocations[nRows].AllocationID = SdlDB.SQLGetId(dr, 0);
                        aryAllocations[nRows].ProductID = SdlDB.SQLGetId(dr, 1);
                        aryAllocations[nRows].VenueID = SdlDB.SQLGetId(dr, 2);
                        aryAllocations[nRows].StartDate = dr.GetDateTime(3);
                        aryAllocations[nRows].EndDate = dr.GetDateTime(4);
                        aryAllocations[nRows].ResetDays = dr.GetInt32(5);
                        aryAllocations[nRows].Company = SdlDB.SQLGetString(dr, 6);
                        aryAllocations[nRows].Comment = SdlDB.SQLGetString(dr, 7);
                        aryAllocations[nRows].RoomInfo = SdlDB.SQLGetString(dr, 8);
                        aryAllocations[nRows].VenueName = SdlDB.SQLGetString(dr, 9);
                        
                        nRows++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // The connection is not in a using block, so it is closed here before logging.
                conn.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdAllocations : Error in Allocations table, could not load Allocations...", e);
            }
            return aryAllocations;
        }
        /// <summary>
        /// Always inserts, even when AllocationID is already positive, and then replaces it with
        /// the new id. It returns true or throws.
        /// </summary>
        public bool InsertNew()
        {
            SqlCommand cmd;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                string sSql = "INSERT INTO SdAllocations (ProductID, VenueID, StartDate, EndDate, ResetDays, Company, Comment, RoomInfo ) OUTPUT inserted.AllocationID VALUES (@ProductID,@VenueID,@StartDate,@EndDate,@ResetDays,@Company,@Comment,@RoomInfo)";
                conn.Open();
                cmd = new SqlCommand(sSql, conn);
                // @AllocationID is added but not referred to by the INSERT text.
                cmd.Parameters.Add("@AllocationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mAllocationID);
                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                // Dates are stored without their time of day.
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = mStartDate.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = mEndDate.Date;
                cmd.Parameters.Add("@ResetDays", SqlDbType.Int).Value = mResetDays;
                // String parameters pass true to setStringPar here, unlike SdlAgent.
                cmd.Parameters.Add("@Company", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompany, true);
                cmd.Parameters.Add("@Comment", SqlDbType.VarChar).Value = SdlDB.setStringPar(mComment, true);
                cmd.Parameters.Add("@RoomInfo", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRoomInfo, true);
                mAllocationID = (int)cmd.ExecuteScalar();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlAllocation ID " + mAllocationID.ToString(), e);
            }
            return true;
        }
        /// <summary>
        /// Returns true only when a row was removed; an unknown id gives false.
        /// </summary>
        public static bool Delete(int pAllocationID)
        {
            bool bDeleted = false;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("DELETE FROM SdAllocations WHERE AllocationID=" + pAllocationID.ToString(), conn);
                bDeleted = (cmd.ExecuteNonQuery() > 0);
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                // No venue is known here, so the log gets -1.
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not delete allocation", e);
            }
            return bDeleted;
        }
        /// <summary>
        /// If rows are greater than the number of days to reset, then delete them.
        /// </summary>
        /// <returns></returns>
        public static bool RemoveOldAllocations()
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // The delete runs first, so rows past the cutoff are removed before the update.
                // The cutoff is GETDATE() minus ResetDays days: with ResetDays 7 it is a week ago,
                // and with the default -7 it is a week ahead.
                SqlCommand cmd = new SqlCommand("DELETE FROM SdAllocations WHERE EndDate<=dateadd(d,-ResetDays,GETDATE())", conn);
                cmd.ExecuteNonQuery();
                // For the remaining rows, a StartDate before the same cutoff is moved up to it, so
                // no kept row starts earlier than the cutoff.
                cmd = new SqlCommand("UPDATE SdAllocations SET StartDate=dateadd(d,-ResetDays,GETDATE()) WHERE StartDate<dateadd(d,-ResetDays,GETDATE())", conn);
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not delete allocation", e);
            }
            return true;
        }
    }
    #endregion
}
