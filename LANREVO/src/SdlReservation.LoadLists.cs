/*
 * Reads reservations from SdReservations and the tables joined to it, and writes to it in one
 * case. It finds row ids by reservation id, group folio or web reference number, loads filtered
 * lists through the instance load method, counts bookings over a date range, and builds
 * channel-wide lists of temp-storage, unsynced, held and cancelled reservations. It also marks the
 * master row of a web booking group, and stores and reads MyAllocator update ids on
 * SdAvailability. Each method opens its own connection from SdlDB.newConnection and runs its
 * queries on it. On failure it closes the connection, logs through SdlDB.WriteLog and rethrows a
 * wrapped Exception. The only shared state is the instance's mReservationID and mVenueID, which
 * getRow_ReservationID reads.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace LANREVO
{
    public partial class SdlReservation
    {
        #region Private Methods
        /// <summary>
        /// Get Row ID of a CRS Reservation
        /// </summary>
        /// <returns></returns>
        private int getRow_ReservationID()
        {
            // Stays -1 when no row matches, so callers can tell "not found" from a real row id.
            int numReservations = -1;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {


                conn.Open();


                // The key is the instance's own reservation id plus venue, so mReservationID and
                // mVenueID must be set before the call. NOLOCK reads uncommitted rows. Only the
                // first returned row is used.
                SqlCommand command = new SqlCommand("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE ReservationID=" +
                    mReservationID.ToString() + " AND VenueID=" + mVenueID.ToString(), conn);

                reader = command.ExecuteReader();
                if (reader.Read())
                    numReservations = SdlDB.SQLGetId(reader, 0);

                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                // The connection is closed before logging so it is not left open while the error
                // travels up. The venue id is passed to the log because this call has instance
                // context; the static methods below pass -1.
                conn.Close();
                SdlDB.WriteLog(err, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" +
                    mReservationID.ToString() + ")'s details...", err);
            }
            return numReservations;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Collects every row id in one venue and channel that shares both the group folio and the
        /// web reference number, so the list holds all rooms booked under one group booking.
        /// </summary>
        static public List<int> GetRow_ReservationIDSFromGroupFolio(int pVenueID, SdlDB.ChannelID pChannel, int pGroupFolio, string pWebResNum)
        {
            // An empty list, never null, is returned when nothing matches.
            List<int> numReservationsList = new List<int>();
            int numReservations = -1;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // The folio number is written as a quoted literal and compared to GroupFolio as
                // text. Only the web reference number goes in as a parameter.
                SqlCommand command = new SqlCommand("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() +
                    " AND ChannelID = " + ((int)pChannel).ToString() + " AND GroupFolio = '" + pGroupFolio.ToString() + "' AND WebResNumber=@WebResNumber", conn);
                // A null reference is sent as an empty string, so it matches rows whose
                // WebResNumber is '' and not rows where it is NULL, since NULL never compares
                // equal in SQL.
                command.Parameters.Add("@WebResNumber", System.Data.SqlDbType.NVarChar).Value = pWebResNum ?? "";

                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    numReservations = SdlDB.SQLGetId(reader, 0);
                    // Ids that SQLGetId gives back as zero or below are left out, so the list
                    // holds only positive row ids.
                    if (numReservations > 0)
                        numReservationsList.Add(numReservations);
                }

                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with GroupFolio(" +
                    pGroupFolio.ToString() + ")'s and WebResNumber(" + pWebResNum + ")'s details...", err);
            }
            return numReservationsList;
        }

        /// <summary>
        /// Matches on the web reference number alone, across every venue and channel. If several
        /// rows share the number, it returns whichever one the server yields first, since there is
        /// no ORDER BY, and -1 when none matches.
        /// </summary>
        static public int GetRow_ReservationIDFromWebResNum(string pWebResNum)
        {
            int numReservations = -1;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            StringBuilder sqlString = new StringBuilder();
            try
            {
                conn.Open();
                sqlString.Append("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE WebResNumber=@WebResNumber");
                SqlCommand command = new SqlCommand(sqlString.ToString(), conn);
                command.Parameters.Add("@WebResNumber", System.Data.SqlDbType.NVarChar).Value = pWebResNum ?? "";

                reader = command.ExecuteReader();
                if (reader.Read())
                    numReservations = SdlDB.SQLGetId(reader, 0);

                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with WebResNumber(" +
                    pWebResNum + ")'s details...", err);
            }
            return numReservations;
        }

        /// <summary>
        /// Same lookup as the overload above, narrowed to one venue and channel. isActive filters
        /// on the active flag when it has a value and is left out of the WHERE clause when null, so
        /// both active and inactive rows qualify. It returns the first matching row id, or -1.
        /// </summary>
        static public int GetRow_ReservationIDFromWebResNum(int pVenueID, SdlDB.ChannelID pChannel, string pWebResNum, bool? isActive)
        {
            int numReservations = -1;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            StringBuilder sqlString = new StringBuilder();
            try
            {
                conn.Open();
                sqlString.Append("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() +
                    " AND ChannelID = " + ((int)pChannel).ToString() + " AND WebResNumber=@WebResNumber");
                if (isActive.HasValue)
                {
                    // SdlDB.SQLBoolean turns the flag into the SQL literal that is appended. Only
                    // the web reference number travels as a parameter.
                    sqlString.Append(" AND isActive = " + SdlDB.SQLBoolean(isActive.Value));
                }

                SqlCommand command = new SqlCommand(sqlString.ToString(), conn);
                command.Parameters.Add("@WebResNumber", System.Data.SqlDbType.NVarChar).Value = pWebResNum ?? "";

                reader = command.ExecuteReader();
                if (reader.Read())
                    numReservations = SdlDB.SQLGetId(reader, 0);

                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with WebResNumber(" +
                    pWebResNum + ")'s details...", err);
            }
            return numReservations;
        }

        /// <summary>
        /// Builds a WHERE clause and a matching parameter list, then hands both to the instance
        /// load method of a throwaway SdlReservation. load turns the matching rows into full
        /// SdlReservation objects. The clause must start with "WHERE" and may use only the
        /// parameter names listed here.
        /// </summary>
        static public List<SdlReservation> GetReservationsByWebResNum(int pVenueID, int pChannelID, string pWebResNumber, bool? isActive)
        {
            List<SdlReservation> slist = new List<SdlReservation>();
            StringBuilder pSqlWhereClause = new StringBuilder();
            try
            {
                pSqlWhereClause.Append("WHERE VenueID = " + pVenueID.ToString() +
                " AND ChannelID = " + pChannelID.ToString() + " AND WebResNumber = @WebResNumber");
                if (isActive.HasValue)
                {
                    pSqlWhereClause.Append(" AND isActive = " + SdlDB.SQLBoolean(isActive.Value));
                }

                List<SqlParameter> pSqlParameters = new List<SqlParameter>();
                SqlParameter sqlPrm = new SqlParameter("@WebResNumber", System.Data.SqlDbType.NVarChar);
                sqlPrm.Value = pWebResNumber ?? "";
                pSqlParameters.Add(sqlPrm);

                // The new instance only carries the load call. Its own fields play no part in the
                // filter.
                SdlReservation resCls = new SdlReservation();

                slist = resCls.load(pSqlWhereClause.ToString(), pSqlParameters);
            }
            catch (Exception err)
            {
                slist = null;
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with WebResNumber(" +
                    pWebResNumber + ")'s details...", err);
            }
            return slist;
        }

        /// <summary>
        /// Like GetReservationsByWebResNum, with a further match on RoomReservationID. This narrows
        /// a multi-room web booking down to one room's rows. Both text values go in as NVarChar
        /// parameters, with null sent as an empty string.
        /// </summary>
        static public List<SdlReservation> GetReservationsByRoomResID(int pVenueID, int pChannelID, string pWebResNumber, string pRoomReservationID, bool? isActive)
        {
            List<SdlReservation> slist = new List<SdlReservation>();
            StringBuilder pSqlWhereClause = new StringBuilder();
            try
            {
                pSqlWhereClause.Append("WHERE VenueID = " + pVenueID.ToString() +
                " AND ChannelID = " + pChannelID.ToString() + " AND WebResNumber = @WebResNumber AND RoomReservationID = @RoomReservationID");
                if (isActive.HasValue)
                {
                    pSqlWhereClause.Append(" AND isActive = " + SdlDB.SQLBoolean(isActive.Value));
                }

                List<SqlParameter> pSqlParameters = new List<SqlParameter>();
                SqlParameter sqlPrm = new SqlParameter("@WebResNumber", System.Data.SqlDbType.NVarChar);
                sqlPrm.Value = pWebResNumber ?? "";
                pSqlParameters.Add(sqlPrm);

                // The same variable is reused for the second parameter; each SqlParameter instance
                // is added to the list only once.
                sqlPrm = new SqlParameter("@RoomReservationID", System.Data.SqlDbType.NVarChar);
                sqlPrm.Value = pRoomReservationID ?? "";
                pSqlParameters.Add(sqlPrm);

                SdlReservation resCls = new SdlReservation();

                slist = resCls.load(pSqlWhereClause.ToString(), pSqlParameters);
            }
            catch (Exception err)
            {
                slist = null;
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with RoomReservationID(" +
                    pRoomReservationID + ")'s details...", err);
            }
            return slist;
        }
        /// <summary>
        ///  Check is a group and figure out if its the master, and get the master's details if not master
        /// </summary>
        /// <param name="pResRef"></param>
        /// <param name="pGroupFolio"></param>
        /// <param name="pGroupname"></param>
        /// <returns></returns>
        static public bool IsWebResGroup(string pResRef, out int pGroupFolio, out string pGroupname)
        {
            // The reference is split on '|' and only the part before the first bar is used as the
            // group prefix. For "ABC|2" the prefix is "ABC". A reference with no bar keeps its
            // whole text as the prefix, and a null reference throws here, before the try, so that
            // error is not logged.
            string[] pWebResRef = new string[2];
            pWebResRef = pResRef.Split(Char.Parse("|"));
            // The out values are set before any database work so they are defined even when no
            // group is found.
            pGroupFolio = -1;
            pGroupname = "";
            bool isGroup = false;
            int groupFolio = -1;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // The CASE is evaluated for each reservation row. If the row already has a
                // positive CRS_GroupReservationID, it looks up the first same-prefix row that is
                // its own group master. Otherwise it takes the first row whose WebResNumber starts
                // with the same prefix plus '|' but differs from pResRef. For "ABC|2", a sibling
                // such as "ABC|1" qualifies. The name is the last name of the found row's contact,
                // with ' ' when that name is NULL.
                SqlCommand command = new SqlCommand(" SELECT this.Row_ReservationID," +
                    "this.CRS_GroupReservationID," +
                    "(SELECT ISNULL(SdContacts.LastName, ' ') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID = this.CRSContactID) AS Groupname" +
                    " FROM SdReservations AS this WITH (NOLOCK) WHERE this.Row_ReservationID = " +
                    "CASE WHEN ((this.CRS_GroupReservationID IS NOT NULL) AND (this.CRS_GroupReservationID > 0)) " +
                    "THEN (SELECT TOP 1 x.Row_ReservationID FROM SdReservations AS x WITH (NOLOCK) WHERE (x.WebResNumber LIKE (@WebResPrefix + '|%')) AND " +
                    "(x.Row_ReservationID = x.CRS_GroupReservationID)) " +
                    "ELSE (SELECT TOP 1 x.Row_ReservationID FROM SdReservations AS x WITH (NOLOCK) WHERE (x.WebResNumber LIKE (@WebResPrefix + '|%')) AND " +
                    "(x.WebResNumber != @ResRef)) END", conn);
                command.Parameters.Add("@WebResPrefix", System.Data.SqlDbType.NVarChar).Value = pWebResRef[0];
                command.Parameters.Add("@ResRef", System.Data.SqlDbType.NVarChar).Value = pResRef;

                reader = command.ExecuteReader();
                // Any returned row means another reservation shares the prefix, so the booking
                // counts as a group. A lone reservation returns false, -1 and "".
                if (reader.Read())
                {
                    pGroupFolio = SdlDB.SQLGetId(reader, 0);
                    // A NULL group id is turned into -1 here, so the test below treats "never
                    // grouped" the same as a zero id.
                    groupFolio = reader.IsDBNull(1) ? (int)-1 : SdlDB.SQLGetId(reader, 1);
                    pGroupname = SdlDB.SQLGetString(reader, 2);
                    isGroup = true;
                }
                // The reader must be closed before a second command runs on the same connection,
                // because a connection can have only one open reader.
                reader.Close();
                // When the found row is not yet marked as a group master, it is made its own
                // master and given the group name. Later calls then take the CASE master branch
                // and find this same row.
                if ((isGroup) && (groupFolio <= 0) && (pGroupFolio > 0))
                {
                    command = new SqlCommand("UPDATE SdReservations SET CRS_GroupReservationID = Row_ReservationID, GroupName = @GroupName WHERE Row_ReservationID=" + pGroupFolio.ToString(), conn);
                    command.Parameters.Add("@GroupName", System.Data.SqlDbType.NVarChar).Value = pGroupname ?? "";
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation details...", err);
            }
            return isGroup;
        }
        /// <summary>
        /// Get count of reservations for a perticular product
        /// </summary>
        /// <param name="pArrive"></param>
        /// <param name="pDepart"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pProdID"></param>
        /// <param name="pIgnoreResID"></param>
        /// <returns></returns>
        static public int countReservationsOnProduct(DateTime pArrive, DateTime pDepart, int pVenueID, int pProdID, int pIgnoreResID)
        {
            int numReservations = 0;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            // A non-positive product id returns 0 without touching the database.
            if (pProdID <= 0) return 0;
            try
            {
                // pIgnoreResID leaves one reservation out of the count. AvailabilityString
                // supplies the venue and date-overlap part of the WHERE clause, and that fragment
                // must use the @StartDate and @EndDate parameters added next.
                SqlCommand command = new SqlCommand("SELECT COUNT(Row_ReservationID) FROM SdReservations WITH (NOLOCK) WHERE ProductID=" +
                    pProdID.ToString() + " AND Row_ReservationID<>" + pIgnoreResID.ToString() + " AND " +
                    AvailabilityString(pVenueID), conn);
                // Both dates are cut to midnight, so times of day have no effect on the range.
                command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pArrive.Date;
                command.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pDepart.Date;
                conn.Open();
                reader = command.ExecuteReader();
                // COUNT always yields one row, so the value is read directly with GetInt32.
                if (reader.Read())
                    numReservations = reader.GetInt32(0);

                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservations for ProductID=" + pProdID.ToString(), err);
            }
            return numReservations;
        }
        /// <summary>
        /// Get count of Reservations on all products
        /// </summary>
        /// <param name="arrive"></param>
        /// <param name="depart"></param>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        static public int[] countReservationsOnAllProducts(DateTime arrive, DateTime depart, int pVenueID, int pChannelID = -1)
        {
            int i, j, pLastProductID, pProductID;
            int[] numReservations = null;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            // The returned array lines up index for index with this product list, so callers must
            // read counts in the same order as SdlRoom.LoadAll returns products. pChannelID is
            // used only to choose that list. The reservation query itself is not filtered by
            // channel.
            SdlRoom[] Products = SdlRoom.LoadAll(pVenueID, pChannelID, true);
            // With no product list the method returns null, not an empty array.
            if (Products == null) return numReservations;
            numReservations = new int[Products.Length];
            for (i = 0; i < Products.Length; i++) { numReservations[i] = 0; }
            try
            {
                // Rows are sorted by ProductID so that runs of the same product sit together. That
                // lets the loop reuse the index it found for the previous row.
                SqlCommand command = new SqlCommand("SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " +
                    AvailabilityString(pVenueID) + " ORDER BY ProductID", conn);
                command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = arrive.Date;
                command.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = depart.Date;
                conn.Open();
                reader = command.ExecuteReader();
                pLastProductID = -1;
                i = -1;
                while (reader.Read())
                {
                    pProductID = SdlDB.SQLGetId(reader, 0);
                    // The product list is searched only when the id changes. If the id is not in
                    // the list, pLastProductID stays -1 and the row is skipped, so a repeat of
                    // that unknown id searches again. With rows 5,5,7,9 and products [7,5], counts
                    // become [1,2] and 9 is dropped.
                    if (pLastProductID != pProductID)
                    {
                        pLastProductID = -1;
                        i = 0;
                        for (; i < Products.Length; i++)
                        {
                            if (Products[i].ProductID == pProductID)
                            {
                                pLastProductID = pProductID;
                                break;
                            }
                        }
                    }
                    if (pLastProductID >= 0)
                        numReservations[i]++;

                }
                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservations for all the Products from " + arrive.ToShortDateString() +
                    " to " + depart.ToShortDateString(), err);
            }
            return numReservations;
        }
        /// <summary>
        /// Load All Reservations between two dates
        /// </summary>
        /// <param name="pArrive"></param>
        /// <param name="pDepart"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pExcludeTempStorageAndNoShow"></param>
        /// <returns></returns>
        public static SdlReservation[] loadAll(DateTime pArrive, DateTime pDepart, int pVenueID, bool pExcludeTempStorageAndNoShow)
        {
            // Passing -1 as the product id selects every product of the venue, as handled in the
            // five-argument overload.
            return loadAll(pArrive, pDepart, pVenueID, pExcludeTempStorageAndNoShow, -1);
        }

        /// <summary>
        /// Load temporary storage Reservations
        /// </summary>
        /// <returns></returns>
        public static ArrayList LoadTempReservations(int pChannelID)
        {
            ArrayList al = new ArrayList();
            // A non-positive channel returns an empty list without querying.
            if (pChannelID <= 0) return al;
            TempStorage ts;

            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // Covers every venue linked to the channel through SdVenueChannels, with active
                // temp-storage reservations only. The guest name is "First Last", with a space for
                // any missing part. The product text is "ProductName - ProductTypeName".
                string pSQL = "SELECT Row_ReservationID," +
                        "(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID)," +
                        "(SELECT ProductName + ' - ' + ProductTypeName AS Expr1 FROM SdRooms WITH (NOLOCK) WHERE(VenueID = SdReservations.VenueID) AND (ProductID = SdReservations.ProductID)) AS ProductTypeName," +
                        "DateArrival,DateDeparture,(SELECT Name FROM SdVenues WITH (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID) FROM SdReservations WITH (NOLOCK) " +
                        "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID.ToString() + " ) " +
                        "AND IsTempStorage=" + SdlDB.SQLBoolean(true) + " AND IsActive=" + SdlDB.SQLBoolean(true);
                conn.Open();
                SqlCommand command = new SqlCommand(pSQL, conn);

                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    ts = new TempStorage();
                    ts.Folio = SdlDB.SQLGetId(reader, 0);
                    // NULL text columns become "" and NULL dates become DateTime.Now, so every
                    // field of TempStorage is filled.
                    ts.Guest = reader.IsDBNull(1) ? (String)"" : reader.GetString(1);
                    ts.Product = reader.IsDBNull(2) ? (String)"" : reader.GetString(2);
                    ts.Arrival = reader.IsDBNull(3) ? DateTime.Now : reader.GetDateTime(3);
                    ts.Departure = reader.IsDBNull(4) ? DateTime.Now : reader.GetDateTime(4);
                    ts.Venue = reader.IsDBNull(5) ? (String)"" : reader.GetString(5);
                    al.Add(ts);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load temporary Reservations. Details...",
                    err);
            }
            return al;
        }

        /// <summary>
        /// Get all the Unsynced Reservations
        /// </summary>
        /// <returns></returns>
        public static ArrayList LoadSyncReservations(int pChannelID)
        {
            ArrayList al = new ArrayList();
            // Returns an empty list for a non-positive channel.
            if (pChannelID <= 0) return al;
            HeldRes hr = new HeldRes();

            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // Selects every reservation in the channel's venues whose WebUpdated flag is
                // false, with no IsActive filter, so inactive rows are listed too. The column
                // order is folio, venue, guest, product, group name, arrival, departure, held-by
                // user and held date. That order differs from the temp-storage query.
                string pSQL = "SELECT Row_ReservationID," +
                    "(SELECT SdVenues.Name FROM SdVenues WITH (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID)," +
                    "(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID), (SELECT SdRooms.ProductName + ' - ' + SdRooms.ProductTypeName FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID = SdReservations.VenueID AND" +
                    " SdRooms.ProductID = SdReservations.ProductID)," +
                    "GroupName,DateArrival,DateDeparture," +
                    "(SELECT SdUsers.Firstname + ' ' + SdUsers.Lastname FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID=SdReservations.Held_UserID),HeldDate FROM SdReservations WITH (NOLOCK) " +
                    "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID.ToString() + " ) " +
                    "AND WebUpdated=" + SdlDB.SQLBoolean(false);

                conn.Open();
                SqlCommand command = new SqlCommand(pSQL, conn);

                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // A new HeldRes is created for each row, so each list entry is a separate
                    // object.
                    hr = new HeldRes();
                    hr.Folio = SdlDB.SQLGetId(reader, 0);
                    hr.Venue = reader.IsDBNull(1) ? (String)"" : reader.GetString(1);
                    hr.Guest = reader.IsDBNull(2) ? (String)"" : reader.GetString(2);
                    hr.Product = reader.IsDBNull(3) ? (String)"" : reader.GetString(3);
                    hr.Group = reader.IsDBNull(4) ? (String)"" : reader.GetString(4);
                    hr.Arrival = reader.IsDBNull(5) ? DateTime.Now : reader.GetDateTime(5);
                    hr.Departure = reader.IsDBNull(6) ? DateTime.Now : reader.GetDateTime(6);
                    hr.HeldBy = reader.IsDBNull(7) ? (String)"" : reader.GetString(7);
                    hr.HeldFrom = reader.IsDBNull(8) ? DateTime.Now : reader.GetDateTime(8);
                    al.Add(hr);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation Details...", err);
            }
            return al;
        }

        /// <summary>
        /// Get the RoomAllocations held by this user
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <param name="pUserID"></param>
        /// <returns></returns>
        public static ArrayList LoadHeldReservations(int pChannelID, int pUserID)
        {
            ArrayList al = new ArrayList();
            // Returns an empty list for a non-positive channel.
            if (pChannelID <= 0) return al;
            HeldRes hr = new HeldRes();

            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            string pSQL;
            try
            {
                // Uses the same column layout as LoadSyncReservations, so the same HeldRes mapping
                // applies. The rows are limited to active reservations.
                pSQL = "SELECT Row_ReservationID," +
                    "(SELECT SdVenues.Name FROM SdVenues WITH (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID)," +
                    "(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID), (SELECT SdRooms.ProductName + ' - ' + SdRooms.ProductTypeName FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID = SdReservations.VenueID AND" +
                    " SdRooms.ProductID = SdReservations.ProductID)," +
                    "GroupName,DateArrival,DateDeparture," +
                    "(SELECT SdUsers.Firstname + ' ' + SdUsers.Lastname FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID=SdReservations.Held_UserID),HeldDate FROM SdReservations WITH (NOLOCK) " +
                    "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID.ToString() + ") " +
                    "AND IsActive=" + SdlDB.SQLBoolean(true);
                // A positive user id lists only that user's held reservations. Any other value
                // lists every active reservation held by anyone, meaning Held_UserID is set.
                if (pUserID > 0)
                    pSQL += " AND Held_UserID=" + pUserID.ToString();
                else
                    pSQL += " AND Held_UserID IS NOT NULL";

                conn.Open();
                SqlCommand command = new SqlCommand(pSQL, conn);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    hr = new HeldRes();
                    hr.Folio = SdlDB.SQLGetId(reader, 0);
                    hr.Venue = reader.IsDBNull(1) ? (String)"" : reader.GetString(1);
                    hr.Guest = reader.IsDBNull(2) ? (String)"" : reader.GetString(2);
                    hr.Product = reader.IsDBNull(3) ? (String)"" : reader.GetString(3);
                    hr.Group = reader.IsDBNull(4) ? (String)"" : reader.GetString(4);
                    hr.Arrival = reader.IsDBNull(5) ? DateTime.Now : reader.GetDateTime(5);
                    hr.Departure = reader.IsDBNull(6) ? DateTime.Now : reader.GetDateTime(6);
                    hr.HeldBy = reader.IsDBNull(7) ? (String)"" : reader.GetString(7);
                    hr.HeldFrom = reader.IsDBNull(8) ? DateTime.Now : reader.GetDateTime(8);
                    al.Add(hr);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load held Reservations Details...", err);
            }
            return al;
        }

        /// <summary>
        /// Loads Cancelled Reservations
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <param name="pStartDate"></param>
        /// <returns></returns>
        public static ArrayList LoadCancelledReservations(int pChannelID, DateTime pStartDate)
        {
            ArrayList al = new ArrayList();
            // Returns an empty list for a non-positive channel.
            if (pChannelID <= 0) return al;
            CancelledRes ts;

            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // Cancelled means inactive here. CancelAmendedDate is compared against midnight of
                // pStartDate, so everything from the start of that day onward is included. For
                // example, a start date of the 5th at 15:00 still returns cancellations from 09:00
                // on the 5th.
                string pSQL = "SELECT Row_ReservationID," +
                        "(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID)," +
                        "(SELECT ProductName + ' - ' + ProductTypeName AS Expr1 FROM SdRooms WITH (NOLOCK) WHERE(VenueID = SdReservations.VenueID) AND (ProductID = SdReservations.ProductID)) AS ProductTypeName," +
                        "DateArrival,DateDeparture,CancelAmendedDate,CancelUser,CancelReason,(SELECT Name FROM SdVenues WITH (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID) FROM SdReservations WITH (NOLOCK) " +
                        "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID.ToString() + ") " +
                        "AND IsActive=" + SdlDB.SQLBoolean(false) + " " +
                        "AND CancelAmendedDate>=@CancelAmendedDate";
                conn.Open();
                SqlCommand command = new SqlCommand(pSQL, conn);
                command.Parameters.Add("@CancelAmendedDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;

                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    ts = new CancelledRes();
                    ts.Folio = SdlDB.SQLGetId(reader, 0);
                    ts.Guest = reader.IsDBNull(1) ? (String)"" : reader.GetString(1);
                    ts.Product = reader.IsDBNull(2) ? (String)"" : reader.GetString(2);
                    ts.Arrival = reader.IsDBNull(3) ? DateTime.Now : reader.GetDateTime(3);
                    ts.Departure = reader.IsDBNull(4) ? DateTime.Now : reader.GetDateTime(4);
                    // A NULL cancel date, cancel user or reason falls back to DateTime.Now or "".
                    ts.CancelDate = reader.IsDBNull(5) ? DateTime.Now : reader.GetDateTime(5);
                    ts.CancelledUser = reader.IsDBNull(6) ? (String)"" : reader.GetString(6);
                    ts.CancelReason = reader.IsDBNull(7) ? (String)"" : reader.GetString(7);
                    ts.Venue = reader.IsDBNull(8) ? (String)"" : reader.GetString(8);
                    al.Add(ts);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load temporary Reservations. Details...",
                    err);
            }
            return al;
        }

        /// <summary>
        /// Load All Reservations between two dates
        /// </summary>
        /// <param name="pArrive"></param>
        /// <param name="pDepart"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pExcludeTempStorageAndNoShow"></param>
        /// <param name="pProductID"></param>
        /// <returns></returns>
        public static SdlReservation[] loadAll(DateTime pArrive, DateTime pDepart, int pVenueID, bool pExcludeTempStorageAndNoShow, int pProductID)
        {
            List<SdlReservation> lst = new List<SdlReservation>();
            try
            {
                // Overlap test: a reservation is included when it departs after the range start
                // and arrives on or before the range end. The parameter named @DateDeparture holds
                // the arrival bound and @DateArrival the departure bound. For a range of the 10th
                // to the 12th, a stay arriving on the 12th is included, and one departing on the
                // 10th is not.
                string pSqlWhereClause = "WHERE VenueID=" + pVenueID.ToString() +
                    " AND DateDeparture>@DateDeparture AND DateArrival<=@DateArrival AND IsActive=" + SdlDB.SQLBoolean(true);

                // A positive product id limits the result to that product. Otherwise the result is
                // limited to products listed in SdRooms for this venue.
                if (pProductID > 0)
                {
                    pSqlWhereClause = pSqlWhereClause + " AND ProductID=" + pProductID.ToString();
                }
                else
                {
                    pSqlWhereClause = pSqlWhereClause + " AND ProductID IN " +
                        "(SELECT ProductID FROM SdRooms WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + ")";
                }

                // When set, temp-storage and no-show bookings are left out. Otherwise they are
                // included.
                if (pExcludeTempStorageAndNoShow)
                {
                    pSqlWhereClause = pSqlWhereClause + " AND IsTempStorage=" + SdlDB.SQLBoolean(false);
                    pSqlWhereClause = pSqlWhereClause + " AND NoShow=" + SdlDB.SQLBoolean(false);
                }

                // The ORDER BY is carried inside the clause string, which forms valid SQL only if
                // load places the clause at the end of its SELECT.
                pSqlWhereClause = pSqlWhereClause + " ORDER BY DateDeparture";

                SqlParameter sqlPrm;
                List<SqlParameter> pSqlParameters = new List<SqlParameter>();

                sqlPrm = new SqlParameter("@DateDeparture", System.Data.SqlDbType.DateTime);
                sqlPrm.Value = pArrive.Date;
                pSqlParameters.Add(sqlPrm);

                sqlPrm = new SqlParameter("@DateArrival", System.Data.SqlDbType.DateTime);
                sqlPrm.Value = pDepart.Date;
                pSqlParameters.Add(sqlPrm);

                SdlReservation resCls = new SdlReservation();

                lst = resCls.load(pSqlWhereClause, pSqlParameters);
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", err);
            }
            // Converted to an array for callers that index the result directly.
            return lst.ToArray();
        }



        /// <summary>
        /// Set the MyAllocator update ID for reservation availability
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pUpdateID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pStartDate"></param>
        /// <param name="pEndDate"></param>
        /// <returns></returns>
        public static bool SetMyAllocatorUpdateID(int pVenueID, string pUpdateID, int pProductTypeID,
            DateTime pStartDate, DateTime pEndDate)
        {
            bool isSet = false;
            // A missing venue, product type or update id returns false without any database work.
            if (pVenueID <= 0 || pProductTypeID <= 0 || string.IsNullOrEmpty(pUpdateID))
            {
                return isSet;
            }
            try
            {
                // Tags every availability row of the venue whose product belongs to the given
                // product type and whose period lies wholly inside the date range. StartDate must
                // be on or after the start and EndDate on or before the end, both at midnight.
                // Rows that only partly overlap the range keep their old update id.
                string pSql = "UPDATE SdAvailability SET MyAllocatorUpdateID = @UpdateID WHERE VenueID = " + pVenueID.ToString() +
                    " AND ProductID IN (SELECT ProductID FROM SdRooms WITH (NOLOCK) WHERE VenueID = SdAvailability.VenueID AND ProductTypeID = " + pProductTypeID.ToString() +
                    ") AND StartDate >= @StartDate AND EndDate <= @EndDate";
                // The using blocks dispose the command and connection even when the update throws,
                // so no close call is needed in the catch.
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand command = new SqlCommand(pSql, conn))
                    {
                        command.Parameters.Add("@UpdateID", System.Data.SqlDbType.NVarChar).Value = pUpdateID;
                        command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
                        command.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
                        conn.Open();
                        // Reports true when at least one row was changed, and false when the
                        // filter matched nothing.
                        isSet = (command.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", err);
            }
            return isSet;
        }
        /// <summary>
        /// Get all MyAllocator Queries to update
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static List<MyAllocatorQuery> getMyAllocatorUpdateIDs(int pVenueID)
        {
            // A non-positive venue returns null rather than an empty list, so callers must check
            // for null.
            if (pVenueID <= 0)
            {
                return null;
            }
            List<MyAllocatorQuery> UpdateDetailsList = new List<MyAllocatorQuery>();
            try
            {
                // Lists tagged availability that has not yet been sent to MyAllocator. It groups
                // by update id, venue and product, so each product yields at most one row per
                // update id. The hotel code comes from SxRoomCodes for the product's type on the
                // MyAllocator channel. The same update id and hotel code pair can appear more than
                // once when several products share a type.
                string sqlStr = "SELECT MyAllocatorUpdateID," +
                    "(SELECT HotelCode FROM SxRoomCodes WITH (NOLOCK) WHERE SxRoomCodes.VenueID = SdAvailability.VenueID " +
                    "AND SxRoomCodes.ProductTypeID = (SELECT ProductTypeID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID = SdAvailability.VenueID AND" +
                    " SdRooms.ProductID = SdAvailability.ProductID) " +
                    "AND ChannelID = " + ((int)SdlDB.ChannelID.MyAllocator).ToString() + ") " +
                    "FROM SdAvailability WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND MyAllocatorUpdateID IS NOT NULL AND Updated_MyAllocator=@Updated " +
                    "GROUP BY MyAllocatorUpdateID, VenueID, ProductID";
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand command = new SqlCommand(sqlStr, conn))
                    {
                        // The not-yet-updated filter is passed as a Bit parameter set to false.
                        command.Parameters.Add("@Updated", System.Data.SqlDbType.Bit).Value = false;
                        conn.Open();
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                MyAllocatorQuery mathQuery = new MyAllocatorQuery();
                                mathQuery.UpdateID = SdlDB.SQLGetString(reader, 0);
                                mathQuery.HotelCode = SdlDB.SQLGetString(reader, 1);
                                // Entries with an empty update id or hotel code are dropped, so
                                // each returned query has both values.
                                if (!string.IsNullOrEmpty(mathQuery.UpdateID) && !string.IsNullOrEmpty(mathQuery.HotelCode))
                                {
                                    UpdateDetailsList.Add(mathQuery);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load MyAllocator UpdateID's", err);
            }
            return UpdateDetailsList;
        }
        #endregion
    }
}
