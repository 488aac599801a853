/*
 * Loads and saves the channel mapping of a venue's room types: each RoomSetup holds one room
 * type's room code, hotel code, room count and the rates offered for it on one channel. LoadAll
 * first reads the room types and their codes, then fetches the rates for all of those types in a
 * single query and attaches them to each type in memory. SaveRooms writes each room in two steps:
 * the room and hotel codes in one transaction, then the rate codes in a second transaction. Both
 * save steps skip rooms with non-positive IDs. Database failures are logged against the venue and
 * rethrown wrapped in a new exception.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;

#endregion

namespace LANREVO
{
    [Serializable]
    public class RoomSetup
    {
        #region Variables

        /// <summary>
        /// The three IDs start at -1 through initNew. Every query and save path treats values of
        /// zero or less as unset.
        /// </summary>
        int mVenueID;
        int mChannelID;
        int mProductTypeID;
        string mProductTypeName;
        /// <summary>
        /// The number of rooms of this type that are mapped to the channel, as counted by the
        /// LoadAll query.
        /// </summary>
        int mRoomCount;
        string mRoomCode;
        string mHotelCode;
        /// <summary>
        /// Created empty by initNew. The setter can still replace it with null, and
        /// saveRoomSetupRates throws when it iterates a null list.
        /// </summary>
        List<Rate> mRates; 

        #endregion

        #region properties

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }

        public string ProductTypeName
        {
            get { return mProductTypeName; }
            set { mProductTypeName = value; }
        }

        public int RoomCount
        {
            get { return mRoomCount; }
            set { mRoomCount = value; }
        }

        public string RoomCode
        {
            get { return mRoomCode; }
            set { mRoomCode = value; }
        }

        public string HotelCode
        {
            get { return mHotelCode; }
            set { mHotelCode = value; }
        }

        public List<Rate> Rates
        {
            get { return mRates; }
            set { mRates = value; }
        }
        
        #endregion

        #region constructors

        /// <summary>
        /// Every new instance goes through initNew, so it starts with sentinel IDs, empty strings
        /// and an empty rate list.
        /// </summary>
        public RoomSetup()
        {
            initNew();
        }

        /// <summary>
        /// The -1 IDs fail the "&gt; 0" guards in saveRoomSetupProduct and saveRoomSetupRates, so
        /// an instance that was never filled in is skipped rather than written.
        /// </summary>
        private void initNew()
        {
            mVenueID = -1;
            mChannelID = -1;
            mProductTypeID = -1;
            mProductTypeName = "";
            mRoomCount = 0;
            mRoomCode = "";
            mHotelCode = "";
            mRates = new List<Rate>();
        }

        #endregion

        #region private methods
        /// <summary>
        /// Builds one RoomSetup per room type the channel can sell. The room types are read in one
        /// query and the rates in a second. The list that is returned is the one named empty, which
        /// is filled in the second pass with fresh copies that carry their rates. The list named
        /// lst only stages the first pass.
        /// </summary>
        internal static List<RoomSetup> LoadAll(int pVenueID, int pChannelID)
        {
            List<RoomSetup> lst = new List<RoomSetup>();
            List<RoomSetup> empty = new List<RoomSetup>();
            // A venue ID of zero or less returns an empty list without opening a connection.
            if (pVenueID <= 0)
                return empty;
            // The helpers return correlated subquery text, not values. They are spliced into the
            // SELECT below as the fourth and fifth columns.
            string cRoomSql= get_SdRoomTypes_RoomCode(pChannelID);
            string cHotelSql= get_SdRoomTypes_HotelCode(pChannelID);
            if(string.IsNullOrEmpty(cRoomSql))
                return empty;
            if(string.IsNullOrEmpty(cHotelSql))
                return empty;

            // Lists the venue's room types that have at least one room on the channel. When
            // SxChannelRooms has no rows at all for this venue and channel, the "COUNT(*) = 0"
            // branch admits every room. RoomCount uses the same filter. For example, if channel 5
            // maps rooms 10 and 11 of type 3, type 3 gets RoomCount 2. If channel 5 maps nothing,
            // every room of each type is counted. Rows are ordered by DisplaySequence, then
            // ProductTypeID.
            string sql = "SELECT ProductTypeID ,ProductTypeName ,(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID=SdRoomTypes.VenueID AND (P.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))) AS RoomCount ," + cRoomSql + " ," + cHotelSql + " FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString() + " AND (SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))) ORDER BY DisplaySequence, ProductTypeID";

            try
            {
                // Collects the positive ProductTypeIDs so the rate query can be limited to these
                // types.
                List<int> ids = new List<int>();
                using (SqlConnection cn = SdlDB.newConnection())
                {
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    RoomSetup rmTyp = new RoomSetup();
                                    rmTyp.VenueID = pVenueID;
                                    rmTyp.ChannelID = pChannelID;
                                    // The ordinals 0 to 4 follow the SELECT column order above, so
                                    // reordering the query changes what each property receives.
                                    rmTyp.ProductTypeID = SdlDB.SQLGetId(dr, 0);
                                    rmTyp.ProductTypeName = SdlDB.SQLGetString(dr, 1);
                                    rmTyp.RoomCount = SdlDB.SQLGetId(dr, 2);
                                    rmTyp.RoomCode = SdlDB.SQLGetString(dr, 3);
                                    rmTyp.HotelCode = SdlDB.SQLGetString(dr, 4);
                                    // A row whose ID is zero or less is still listed, but its ID
                                    // is not sent to the rate query.
                                    if(rmTyp.ProductTypeID > 0)
                                        ids.Add(rmTyp.ProductTypeID);
                                    lst.Add(rmTyp);
                                }
                            }
                        }
                    }
                }
                List<Rate> allRates = new List<Rate>();
                // Fetches all rates in one round trip instead of one query per room type. An empty
                // ids list means getProductTypeRates applies no room-type filter.
                allRates = getProductTypeRates(pChannelID, pVenueID, ids);

                if(lst != null && lst.Count > 0 )
                {
                    // The second pass copies each staged room into a new RoomSetup and scans the
                    // whole rate list for matching entries. The cost is rooms × rates comparisons.
                    for(int i=0; i<lst.Count; i++)
                    {
                        RoomSetup rmSetup = new RoomSetup();
                        rmSetup.VenueID = pVenueID;
                        rmSetup.ChannelID = pChannelID;
                        rmSetup.ProductTypeID = lst[i].ProductTypeID;
                        rmSetup.ProductTypeName = lst[i].mProductTypeName;
                        rmSetup.RoomCount = lst[i].RoomCount;
                        rmSetup.RoomCode = lst[i].RoomCode;
                        rmSetup.HotelCode = lst[i].HotelCode;
                        rmSetup.Rates = new List<Rate>();
                        if(allRates != null && allRates.Count > 0)
                        {
                            for(int j=0; j< allRates.Count; j++)
                            {
                                // Rates are grouped only by ProductTypeID. The rate query returns
                                // this ID in column 4 for exactly this purpose.
                                if(allRates[j].ProductTypeID == lst[i].ProductTypeID)
                                {
                                    Rate r = new Rate();
                                    r.RateCode = allRates[j].RateCode;
                                    r.RateName = allRates[j].RateName;
                                    r.RateNameID = allRates[j].RateNameID;
                                    r.UploadToChannel = allRates[j].UploadToChannel;
                                    // The rate query does not return a room name or room code, so
                                    // each rate takes them from its room here.
                                    r.RoomCode = lst[i].RoomCode;
                                    r.RoomName = lst[i].ProductTypeName;
                                    rmSetup.Rates.Add(r);
                                }
                            }
                        }
                        empty.Add(rmSetup);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged against the venue before wrapping, so the caller receives a generic
                // message with the database error as its inner exception.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error - Could not Load RoomSetup", ex);
            }
            return empty;
        }

        /// <summary>
        /// Returns a scalar subquery that is valid only inside a query whose FROM includes
        /// SdRoomTypes. The channel ID is embedded as integer text. SQL Server rejects a scalar
        /// subquery that yields more than one row. saveRoomSetupProduct keeps at most one
        /// SxRoomCodes row per type, venue and channel by deleting before it inserts.
        /// </summary>
        public static string get_SdRoomTypes_HotelCode(int pChannelID)
        {
            return "(SELECT HotelCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + pChannelID.ToString() + ")";
        }

        /// <summary>
        /// Same shape as get_SdRoomTypes_HotelCode, but selects RoomCode from the same SxRoomCodes
        /// row.
        /// </summary>
        public static string get_SdRoomTypes_RoomCode(int pChannelID)
        {
            return "(SELECT RoomCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + pChannelID.ToString() + ")";
        }

        /// <summary>
        /// A value type, so every assignment and every list read produces a copy. ProductTypeID is
        /// used only for matching in LoadAll. RoomName and RoomCode are filled by callers, not by
        /// the rate query.
        /// </summary>
        public struct Rate {
            public int RateNameID;
            public string RoomName; public string RoomCode;
            public string RateName; public string RateCode;
            public int ProductTypeID;
            public bool UploadToChannel;
        };

        /// <summary>
        /// Joins the channel's rates with every room type of the venue on VenueID, so each rate
        /// appears once per room type. RateCode and UploadToChannel come from subqueries that read
        /// the SxRateCodes row for that rate, venue, channel and type. The GROUP BY collapses any
        /// duplicate combinations.
        /// </summary>
        public static List<Rate> getProductTypeRates(int pChannelID, int pVenueID, List<int> pProdTypeIDs )
        {
            List<Rate> lst = new List<Rate>();

            string sql = " SELECT Rate.RateNameID, Rate.RateName,(SELECT RateCode FROM SxRateCodes (NOLOCK) WHERE Rate.RateNameID=SxRateCodes.RateNameID AND SxRateCodes.VenueID=" + pVenueID.ToString() + " AND SxRateCodes.ChannelID="+ pChannelID.ToString() +" AND SxRateCodes.ProductTypeID=SdRoomTypes.ProductTypeID),(SELECT UploadToChannel FROM SxRateCodes (NOLOCK) WHERE Rate.RateNameID=SxRateCodes.RateNameID AND SxRateCodes.VenueID=" + pVenueID.ToString() + " AND SxRateCodes.ChannelID=" + pChannelID.ToString() + " AND SxRateCodes.ProductTypeID=SdRoomTypes.ProductTypeID),SdRoomTypes.ProductTypeID FROM SxChannelRates (NOLOCK) AS Rate INNER JOIN SdRoomTypes (NOLOCK) ON SdRoomTypes.VenueID = Rate.VenueID WHERE Rate.VenueID=" + pVenueID.ToString() + " AND Rate.ChannelID=" + pChannelID.ToString();


            // A null or empty ID list adds no type filter, so rates come back for every room type
            // of the venue.
            if(pProdTypeIDs != null && pProdTypeIDs.Count >0)
            {
                sql += " AND SdRoomTypes.ProductTypeID IN ( ";

                // Builds the IN list with separators only between items. For example, [3, 7]
                // becomes "IN ( 3 , 7 )".
                for(int i = 0; i<pProdTypeIDs.Count; i++)
                {
                    if(i > 0)
                        sql += " , ";

                    sql += pProdTypeIDs[i].ToString();
                }
                sql += " )";
            }
            sql += "GROUP BY SdRoomTypes.ProductTypeID,Rate.RateNameID,Rate.RateName,Rate.ChannelID";
            try
            {
                using (SqlConnection cn = SdlDB.newConnection())
                {
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    Rate r = new Rate();
                                    r.RateNameID = SdlDB.SQLGetId(dr, 0);
                                    r.RateName = SdlDB.SQLGetString(dr, 1);
                                    r.RateCode = SdlDB.SQLGetString(dr, 2);
                                    // A NULL here means no SxRateCodes row exists for this rate
                                    // and type, so the rate defaults to being uploaded to the
                                    // channel.
                                    r.UploadToChannel = dr.IsDBNull(3) ? true : SdlDB.SQLGetBoolean(dr,3);
                                    // Column 4 is the room type this rate row belongs to. LoadAll
                                    // matches rates to rooms on it.
                                    r.ProductTypeID = SdlDB.SQLGetId(dr, 4);

                                    lst.Add(r);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error - Could not get rates", ex);
            }
            return lst;
        }
        /// <summary>
        /// Returns the channel's rates for a single room, with RateCode taken from the row for that
        /// room's ProductTypeID. It does not read UploadToChannel or set ProductTypeID. The room
        /// name and code are copied from pRoom.
        /// </summary>
        private static List<Rate> getProductTypeRates(RoomSetup pRoom, int pChannelID, int pVenueID)
        {
            List<Rate> lst = new List<Rate>();

            string sql = " SELECT Rate.RateNameID, Rate.RateName,(SELECT RateCode FROM SxRateCodes WHERE Rate.RateNameID=SxRateCodes.RateNameID AND SxRateCodes.VenueID=" + pVenueID.ToString() + " AND SxRateCodes.ChannelID=" + pChannelID.ToString() + " AND SxRateCodes.ProductTypeID=" + pRoom.ProductTypeID.ToString() + ") FROM SxChannelRates AS Rate WHERE Rate.VenueID=" + pVenueID.ToString() + " AND Rate.ChannelID=" + pChannelID.ToString();
            
            try
            {
                using (SqlConnection cn = SdlDB.newConnection())
                {
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if(dr.HasRows)
                            {
                                while(dr.Read())
                                {
                                    Rate r = new Rate();
                                    r.RateNameID = SdlDB.SQLGetId(dr, 0);
                                    r.RateName = SdlDB.SQLGetString(dr, 1);
                                    r.RateCode = SdlDB.SQLGetString(dr, 2);
                                    r.RoomName = pRoom.ProductTypeName;
                                    r.RoomCode = pRoom.RoomCode;
                                    lst.Add(r);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs against the room's own VenueID, not the pVenueID argument.
                SdlDB.WriteLog(ex, pRoom.VenueID, SdlDB.LogType.System);
                throw new Exception("Error - Could not get rates", ex);
            }
            return lst;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns false for a null or empty list and true otherwise. An exception from either step
        /// stops the loop, and rooms already saved stay committed.
        /// </summary>
        internal static bool SaveRooms(List<RoomSetup> pRooms)
        {
            if(pRooms == null || pRooms.Count <= 0)
                return false;
            foreach(RoomSetup v in pRooms)
            {
                // saveRoomSetupProduct returns true on both of its return paths. The rates step
                // therefore runs for every room unless the product step throws.
                if(saveRoomSetupProduct(v))
                    saveRoomSetupRates(v);            
            }
            return true;
        }

        /// <summary>
        /// Replaces the room type's SxRoomCodes row for this venue and channel. A null room or any
        /// ID of zero or less returns true without writing.
        /// </summary>
        public static bool saveRoomSetupProduct(RoomSetup pRoom)
        {
            if(pRoom == null || pRoom.ProductTypeID <= 0 || pRoom.VenueID <= 0 || pRoom.ChannelID <= 0)
                return true;
            string sql = "";
            List<LordaliaLogs> LogsIntegrator = new List<LordaliaLogs>();
            try
            {
                sql = "INSERT INTO SxRoomCodes (VenueID,ChannelID,ProductTypeID,RoomCode,HotelCode,ChannelPropertyID)";
                // ChannelPropertyID is taken from the first SxChannelRooms mapping whose product
                // is a room of this type. When no such mapping exists, the subquery yields NULL.
                sql += " VALUES (@VenueID,@ChannelID,@ProductTypeID,@RoomCode,@HotelCode,(SELECT TOP 1 (X.ChannelPropertyID) FROM SXChannelRooms X WITH (NOLOCK) WHERE X.VenueID=@VenueID AND X.ChannelID=@ChannelID AND X.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=@VenueID AND SdRooms.ProductTypeID=@ProductTypeID)))";
                SqlTransaction tran =null;
                using(SqlConnection cn = SdlDB.newConnection())
                {
                    try
                    {
                        cn.Open();
                        // The delete and insert share one transaction. The row is therefore
                        // replaced as a unit, and at most one row exists per type, venue and
                        // channel, which the scalar subqueries in LoadAll require.
                        tran = cn.BeginTransaction();
                        
                        string sql2 = "DELETE FROM SxRoomCodes WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID AND ChannelID=@ChannelID";
                        using(SqlCommand cmd = new SqlCommand(sql2, cn))
                        {
                            // The delete is parameterized with the same three keys that the insert
                            // writes below.
                            cmd.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.ProductTypeID);
                            cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.VenueID);
                            cmd.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.ChannelID);
                            cmd.Transaction = tran;
                            cmd.ExecuteNonQuery();
                        }
                        using(SqlCommand cmd = new SqlCommand(sql, cn))
                        {
                            cmd.Parameters.Add("@RoomCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pRoom.RoomCode, true);
                            cmd.Parameters.Add("@HotelCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pRoom.HotelCode, true);
                            cmd.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.ProductTypeID);
                            cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.VenueID);
                            cmd.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.ChannelID);
                            cmd.Transaction = tran;
                            cmd.ExecuteNonQuery(); 
                        }
                        // Both commands ran without error, so the replacement is committed before
                        // any logging takes place.
                        if(tran != null)
                            tran.Commit();

                    }
                    catch(Exception ex)
                    {
                        // Undoes the delete if the insert fails, so the old codes remain.
                        if(tran != null)
                            tran.Rollback();
                        throw ex;
                    }
                }
                // The integrator log is written after the commit. A failure while logging reaches
                // the outer catch and is reported as a save error, although the codes are already
                // stored.
                LordaliaLogs.AddLogData(ref LogsIntegrator, pRoom);
                LordaliaLogs.SaveSRSIntegratorLogs(LogsIntegrator, DateTime.Now);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pRoom.VenueID, SdlDB.LogType.System);
                throw new Exception("Error saving RoomSetup Products", ex);
            }
            return true;
        }

        /// <summary>
        /// Rewrites every rate code of one room in a single transaction. For each rate with a
        /// positive RateNameID, the existing SxRateCodes row is removed, and a new row is inserted
        /// only when RateCode is non-empty. A null room or any ID of zero or less returns without
        /// writing.
        /// </summary>
        public static void saveRoomSetupRates(RoomSetup pRoom)
        {
            if(pRoom == null || pRoom.ProductTypeID <= 0 || pRoom.VenueID <= 0 || pRoom.ChannelID <= 0)
                return;
            
            SqlTransaction tran = null;
            List<LordaliaLogs> LogsIntegrator = new List<LordaliaLogs>();
            try
            {
                using(SqlConnection cn = SdlDB.newConnection())
                {
                    try
                    {
                        cn.Open();
                        tran = cn.BeginTransaction();
                        foreach(Rate v in pRoom.Rates)
                        {
                            if(v.RateNameID > 0)
                            {
                                //Always delete first
                                SqlCommand cmd = new SqlCommand("DELETE FROM SxRateCodes WHERE VenueID=" + pRoom.VenueID.ToString() + " AND ChannelID=" + pRoom.ChannelID.ToString() + " AND RateNameID=" + v.RateNameID.ToString() + " AND ProductTypeID=" + pRoom.ProductTypeID.ToString(), cn);
                                cmd.Transaction = tran;
                                cmd.ExecuteNonQuery();

                                // An empty RateCode leaves the row deleted. For example, clearing
                                // the code of rate 12 removes its mapping for this room type and
                                // channel.
                                if(!string.IsNullOrEmpty(v.RateCode))
                                {
                                    string sql = "INSERT INTO SxRateCodes (VenueID, ChannelID, RateNameID, ProductTypeID, RateCode, ChannelPropertyID, UploadToChannel) ";
                                    sql += " VALUES( " + pRoom.VenueID.ToString() + "," + pRoom.ChannelID.ToString() + "," + v.RateNameID.ToString() + "," + pRoom.ProductTypeID.ToString() + ",@RateCode";
                                    // ChannelPropertyID is resolved the same way as in
                                    // saveRoomSetupProduct, from the first channel room mapping
                                    // for this type.
                                    sql += ",(SELECT TOP 1 (X.ChannelPropertyID) FROM SXChannelRooms X WITH (NOLOCK) WHERE X.VenueID=" + pRoom.VenueID.ToString() + " AND X.ChannelID=" + pRoom.ChannelID.ToString() + " AND X.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=" + pRoom.VenueID.ToString() + " AND SdRooms.ProductTypeID=" + pRoom.ProductTypeID.ToString() + ")),@UploadToChannel)";
                                    cmd = new SqlCommand(sql, cn);
                                    cmd.Parameters.Add("@RateCode", System.Data.SqlDbType.VarChar).Value = v.RateCode;
                                    // Passed as a Bit parameter, so the struct's bool is stored
                                    // directly.
                                    cmd.Parameters.Add("@UploadToChannel", System.Data.SqlDbType.Bit).Value = v.UploadToChannel;
                                    cmd.Transaction = tran;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        // A single commit covers every rate of the room, so a failure on any rate
                        // rolls back all of this room's rate changes. The room codes were
                        // committed earlier by saveRoomSetupProduct and stay in place.
                        tran.Commit();
                    }
                    catch(Exception ex)
                    {
                        // Logged here because the outer catch recognises this message and skips
                        // logging a second time.
                        SdlDB.WriteLog(ex, pRoom.VenueID, SdlDB.LogType.System);
                        if(tran != null)
                            tran.Rollback();
                        throw new Exception("Error saving RoomSetup Rates", ex);
                    }
                }
                // The log entry records the room together with its full rate list, including rates
                // that were skipped or only deleted.
                LordaliaLogs.AddLogData(ref LogsIntegrator, pRoom, pRoom.Rates);
                LordaliaLogs.SaveSRSIntegratorLogs(LogsIntegrator, DateTime.Now);
            }
            catch(Exception ex)
            {
                // Only exceptions raised outside the inner catch, such as a failure while writing
                // the integrator log, are logged here. All failures are rethrown with the same
                // message.
                if(ex.Message != "Error saving RoomSetup Rates")
                {
                    SdlDB.WriteLog(ex, pRoom.VenueID, SdlDB.LogType.System);
                }
                throw new Exception("Error saving RoomSetup Rates", ex);
            }
        }
        #endregion
    }
}
