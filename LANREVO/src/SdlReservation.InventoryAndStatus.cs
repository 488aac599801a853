/*
 * Reads the rooms, availability periods and daily inventory counts that a venue publishes to sync
 * channels, and supplies helpers for reservation status and single reservation rows.
 * GetActiveRooms picks the (ProductID, ProductTypeID) pairs a channel may publish. That list is
 * the pActiveRooms input of getReservations2, which runs one availability query per product type.
 * getInventory computes five room counts per day for one product type and channel. The utilities
 * map SyncType values to channel ids and map status ids to colours and text. Every method that
 * catches an error logs it through SdlDB.WriteLog, then either rethrows it wrapped or returns a
 * default value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;

namespace LANREVO {
    public partial class SdlReservation {
        #region Sync
        /// <summary>
        ///   gets all rooms with their products and productTypes
        /// </summary>
        public static List<KeyValuePair<int, int>> GetActiveRooms(int pVenueID, SyncType pSyncType) {
            // Returns (ProductID, ProductTypeID) pairs ordered by product type. Only the channel
            // id is bound as a parameter; the venue id is concatenated into the SQL text as an
            // integer.
            string sql;
            List<KeyValuePair<int, int>> rooms = new List<KeyValuePair<int, int>>();
            int channelID = -1;
            try {
                sql = "SELECT SdRooms.ProductID, SdRooms.ProductTypeID from SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString();
                if (pSyncType != SyncType.BookingSuite) {
                    // For every channel except BookingSuite, a room passes if SxChannelRooms lists
                    // it for this venue and channel, or if the channel has no SxChannelRooms rows
                    // for the venue at all. An empty mapping therefore admits every room. The
                    // room's type must also have an SXRoomCodes row that passes the code tests
                    // appended next.
                    sql += " AND ((SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms WITH (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=@ChannelID)) OR ((SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID= @ChannelID) <= 0)) AND SdRooms.ProductTypeID in (SELECT X.ProductTypeID from SXRoomCodes X WITH (NOLOCK) WHERE X.VenueID=" + pVenueID.ToString();
                    // Su skips the room-code test and AirBNB skips the hotel-code test. Every
                    // other channel needs both codes to be present, non-empty and not '?'.
                    if (pSyncType != SyncType.Su) {
                        sql += " AND X.RoomCode is not null AND X.RoomCode <> '' AND X.RoomCode <> '?'";
                    }
                    if (pSyncType != SyncType.AirBNB) {
                        sql += " AND X.HotelCode is not null AND X.HotelCode <> '' AND X.HotelCode <> '?'";
                    }
                    // Closes the SXRoomCodes subquery opened above.
                    sql += ")";
                }
                sql += "ORDER BY SdRooms.ProductTypeID";
                // A non-positive channel id ends the method with an empty list before any
                // connection is opened.
                channelID = SdlReservation.GetChannelID(pSyncType);
                if (channelID <= 0) {
                    return rooms;
                }
                // Each call opens and disposes its own connection.
                using (SqlConnection conn = SdlDB.newConnection()) {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn)) {
                        cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = channelID;
                        using (SqlDataReader reader = cmd.ExecuteReader()) {
                            while (reader.Read()) {
                                int productID = SdlDB.SQLGetId(reader, 0);
                                int productTypeID = SdlDB.SQLGetId(reader, 1);
                                // Rows whose ids SdlDB.SQLGetId reads as zero or negative are
                                // dropped instead of added.
                                if (productID > 0 && productTypeID > 0) {
                                    rooms.Add(new KeyValuePair<int, int>(productID, productTypeID));
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                // Failures are logged against the venue and rethrown wrapped, so callers get
                // either the full list or an exception.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Active Rooms", ex);
            }
            return rooms;
        }

        /// <summary>
        /// Runs one query per distinct product type in pActiveRooms, all on one shared connection.
        /// Results are appended in the order each type first appears, sorted by StartDate within
        /// each type. Each entry keeps the stored dates in its Orig fields, while its arrival may
        /// be moved up to today.
        /// </summary>
        public static List<availStruct> getReservations2(int pVenueID, bool pCheckWebUpdated, SyncType pSyncType, List<KeyValuePair<int, int>> pActiveRooms) {
            string sql;
            List<availStruct> resers = new List<availStruct>();
            availStruct availStruct = new availStruct();
            int channelID = -1;
            try {
                // days sets the upper date bound for every channel except BookingSuite, which uses
                // a fixed 360 days below.
                int days = RateRule.getMaxDays(channelID);
                // The connection is opened lazily before the first query and disposed in the
                // finally block, including on the early return inside the loop.
                SqlConnection web = SdlDB.newConnection();
                try {
                    // Each product type is queried only once, even when many rooms share it.
                    // Example: rooms [(101,1),(102,1),(201,2)] give two queries, for type 1 and
                    // type 2, and roomCounter 1 is skipped.
                    List<int> processedProductTypes = new List<int>();
                    for (int roomCounter = 0; roomCounter < pActiveRooms.Count; roomCounter++) {
                        if (!processedProductTypes.Contains(pActiveRooms[roomCounter].Value)) {
                            processedProductTypes.Add(pActiveRooms[roomCounter].Value);
                            sql = "SELECT ProductID, VenueID, StartDate, EndDate FROM SdAvailability WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
                            // Each case adds that channel's own Updated_ column and sets
                            // channelID. When pCheckWebUpdated is true, only rows whose flag
                            // equals @Updated come back, and @Updated is bound to false below.
                            switch (pSyncType) {
                                case SyncType.In1:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_In1=@Updated";
                                    }
                                    // Keeps periods that end after today and start no later than
                                    // the end date, that is, periods overlapping the window from
                                    // today to today plus days.
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 11;
                                    break;
                                case SyncType.eRes:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_eRes=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 12;
                                    break;
                                case SyncType.Agoda:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_Agoda=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 293;
                                    break;
                                case SyncType.AirBNB:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_AirBNB=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 545;
                                    break;
                                case SyncType.Staah:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_Staah=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 42;
                                    break;
                                case SyncType.JalvaNix:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_JalvaNix=@Updated";
                                    }
                                    // JalvaNix and NBridge have no upper bound, so every period
                                    // ending after today is returned regardless of the day window,
                                    // while BookingSuite has only an upper bound and also returns
                                    // periods that ended in the past.
                                    sql += " AND EndDate>@StartDate";
                                    channelID = 52;
                                    break;
                                case SyncType.BookingCom:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_BookingCom=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 84;
                                    break;
                                case SyncType.BookingSuite:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_BookingSuite=@Updated";
                                    }
                                    sql += " AND StartDate<=@EndDate";
                                    // BookingSuite uses the same channelID as BookingCom but has
                                    // its own Updated_BookingSuite column and a fixed 360-day
                                    // upper bound.
                                    channelID = 84;
                                    break;
                                case SyncType.NBridge:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_NBridge=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate";
                                    channelID = 156;
                                    break;
                                case SyncType.Expedia:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_Expedia=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 157;
                                    break;
                                case SyncType.TripAdvisor:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_TripAdvisor=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 494;
                                    break;
                                case SyncType.Sabre:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_Sabre=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 493;
                                    break;
                                case SyncType.MyAllocator:
                                    if (pCheckWebUpdated) {
                                        // MyAllocator also requires MyAllocatorUpdateID to be null
                                        // when the flag is checked.
                                        sql += " AND Updated_MyAllocator=@Updated AND MyAllocatorUpdateID IS NULL";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 492;
                                    break;
                                case SyncType.HostelWorld:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_HostelWorld=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 512;
                                    break;
                                case SyncType.Su:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_Su=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 549;
                                    break;
                                case SyncType.Tourvest:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_Tourvest=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 556;
                                    break;
                                case SyncType.WebHotelier:
                                    if (pCheckWebUpdated) {
                                        sql += " AND Updated_WebHotelier=@Updated";
                                    }
                                    sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                                    channelID = 557;
                                    break;
                                // An unlisted SyncType leaves channelID unchanged. On the first
                                // product type it is still -1, so the method returns an empty
                                // list.
                                default:
                                    break;
                            }

                            // Returning here passes through the finally block, which disposes the
                            // connection.
                            if (channelID <= 0) {
                                return resers;
                            }
                            // Builds a comma-separated list of every ProductID of the current
                            // type, e.g. "101 , 102" for type 1 in the example above. The ids are
                            // int keys concatenated into the SQL.
                            string rooms = string.Empty;
                            for (int x = 0; x < pActiveRooms.Count; x++) {
                                if (pActiveRooms[x].Value == pActiveRooms[roomCounter].Value) {
                                    if (!string.IsNullOrEmpty(rooms)) {
                                        rooms += " , ";
                                    }
                                    rooms += pActiveRooms[x].Key.ToString();
                                }
                            }
                            // GROUP BY over every selected column collapses duplicate rows for the
                            // same product and period.
                            sql += " AND ProductID IN ( " + rooms + " ) GROUP BY SdAvailability.VenueID,StartDate,EndDate,SdAvailability.ProductID ORDER BY StartDate";

                            using (SqlCommand cmd = new SqlCommand(sql, web)) {
                                // @Updated is always false, so the flag filter selects rows whose
                                // channel flag is false.
                                cmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = false;
                                // Bounds are whole days counted from DateTime.Today on the running
                                // machine, recomputed for every product type's query.
                                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = DateTime.Today.Date;
                                if (pSyncType == SyncType.BookingSuite) {
                                    cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = DateTime.Today.AddDays(360).Date;
                                } else {
                                    cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = DateTime.Today.AddDays(days).Date;
                                }
                                // Only the first query opens the connection; later product types
                                // reuse it.
                                if (web.State == ConnectionState.Closed) {
                                    web.Open();
                                }
                                using (SqlDataReader reader = cmd.ExecuteReader()) {
                                    // ProductTypeID comes from the current group in pActiveRooms,
                                    // not from the row.
                                    while (reader.Read()) {
                                        availStruct.ProductID = SdlDB.SQLGetId(reader, 0);
                                        availStruct.ProductTypeID = pActiveRooms[roomCounter].Value;
                                        availStruct.VenueID = SdlDB.SQLGetId(reader, 1);
                                        // A NULL start or end date is read as today. If both are
                                        // NULL, arrival equals departure and the test below drops
                                        // the entry.
                                        availStruct.DateArrival = reader.IsDBNull(2) ? DateTime.Today : reader.GetDateTime(2);
                                        availStruct.DateDeparture = reader.IsDBNull(3) ? DateTime.Today : reader.GetDateTime(3);
                                        // The unclamped dates are saved before arrival may be
                                        // moved, so callers still see the stored period.
                                        availStruct.OrigDateArrival = availStruct.DateArrival;
                                        availStruct.OrigDateDeparture = availStruct.DateDeparture;
                                        // For every channel except BookingSuite, an arrival before
                                        // today is moved to today. Example: a period from three
                                        // days ago to two days ahead becomes today to two days
                                        // ahead, and OrigDateArrival still holds three days ago.
                                        if (pSyncType != SyncType.BookingSuite) {
                                            if (availStruct.DateArrival.Date < DateTime.Today.Date) {
                                                availStruct.DateArrival = DateTime.Today;
                                            }
                                        }
                                        // Keeps only entries whose departure date is after
                                        // arrival. Example: a period ending later today, say at
                                        // 10:00, has a departure date equal to the clamped
                                        // arrival, so it is skipped.
                                        if (availStruct.DateArrival != availStruct.DateDeparture && availStruct.DateDeparture.Date > availStruct.DateArrival) {
                                            resers.Add(availStruct);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } finally {
                    if (web != null) {
                        web.Dispose();
                    }
                }
            } catch (Exception ex) {
                // Logged and rethrown wrapped, so no partial list reaches the caller.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }
            return resers;
        }

        /// <summary>
        /// Returns one Inventory entry per day from pStartDate up to, but not including, pEndDate.
        /// Each entry holds five room counts for one product type and channel, from a query run
        /// once per day on a shared connection.
        /// </summary>
        public static List<Inventory> getInventory(DateTime pStartDate, DateTime pEndDate, int pProductTypeID, int pVenueID, int pChannelID) {
            List<Inventory> resers = new List<Inventory>();
            Inventory inventory = new Inventory();
            string sql;
            // A reservation occupies its room on @DateValue when it arrives on or before that day
            // and departs after it. Example: a stay from the 1st to the 3rd counts on the 1st and
            // 2nd but not the 3rd. Only active rows that are neither temporary storage nor
            // no-shows count.
            string where = " VenueID=" + pVenueID.ToString() + " AND DateDeparture>@DateValue AND DateArrival<=@DateValue AND IsActive=" + SdlDB.SQLBoolean(true)
                + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND NoShow=" + SdlDB.SQLBoolean(false);

            try {
                using (SqlConnection conn = SdlDB.newConnection()) {
                    conn.Open();
                    // Physical counts all rooms of the type. Definitive Availability counts rooms
                    // with no occupying reservation. Definitive Sold counts rooms with an
                    // occupying reservation that is neither Provisional nor OutOfService, and
                    // Tentative Sold counts rooms with a Provisional one. A room holding
                    // reservations of both kinds on the same day is counted in both sold columns.
                    sql = "SELECT"
                        + "(SELECT COUNT(*) FROM SdRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " + pProductTypeID.ToString() + ") AS 'Physical',"
                        + "(SELECT COUNT(*) FROM SdRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " + pProductTypeID.ToString()
                        + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + where + ")) AS 'Definitive Availability',"
                        + "(SELECT COUNT(*) FROM SdRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " + pProductTypeID.ToString()
                        + " AND ProductID IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + where
                        + " AND ReservationStatusID <> " + ((int)States.Provisional).ToString() + " AND ReservationStatusID <> " + ((int)States.OutOfService).ToString() + ")) AS 'Definitive Sold',"
                        + "(SELECT COUNT(*) FROM SdRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " + pProductTypeID.ToString()
                        + " AND ProductID IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + where
                        + " AND ReservationStatusID = " + ((int)States.Provisional).ToString() + ")) AS 'Tentative Sold',"
                        + "(SELECT COUNT(*) FROM SdRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " + pProductTypeID.ToString()
                        + " AND (ProductID IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + where
                        + " AND ReservationStatusID = " + ((int)States.OutOfService).ToString()
                        + ") OR ProductTypeID IN (SELECT ProductTypeID FROM SdRateRules D WITH (NOLOCK) WHERE D.VenueID = @VenueID AND D.ChannelID = @ChannelID AND D.RuleType = " + ((int)SdlDB.RateRuleType.Closed).ToString()
                        + " AND D.RuleValue = " + ((int)RateRule.ClosedRule.closed).ToString() + " AND D.FromDate <= @DateValue AND D.ToDate >= @DateValue"
                        + " AND D.publicrateid IN (Select ratenameid from SXRatecodes WITH (NOLOCK) WHERE VenueID = @VenueID and ChannelID = @ChannelID AND RateCode is not null)"
                        + " AND ((SELECT COUNT(*) FROM SXRatecodes WITH (NOLOCK) WHERE VenueID = @VenueID AND ChannelID = @ChannelID AND RateCode IS NOT NULL AND ProductTypeID = D.ProductTypeID)"
                        + " = (SELECT COUNT(*) FROM SdRateRules WITH (NOLOCK) WHERE VenueID = @VenueID AND ChannelID = @ChannelID AND RuleType = " + ((int)SdlDB.RateRuleType.Closed).ToString()
                        + " AND RuleValue = " + ((int)RateRule.ClosedRule.closed).ToString()
                        + " AND FromDate <= @DateValue AND ToDate >= @DateValue AND ProductTypeID = D.ProductTypeID))))) AS 'OUT OF ORDER'";
                    // numDays is the whole-day difference, so a partial trailing day is dropped,
                    // and an end date on or before the start date gives an empty list. Example:
                    // the 1st to the 4th gives the 1st, 2nd and 3rd.
                    int numDays = (int)(pEndDate - pStartDate).Days;
                    for (int day = 0; day < numDays; day++) {
                        // A new command with fresh parameters is built for each day; the SQL text
                        // and the connection stay the same.
                        using (SqlCommand cmd = new SqlCommand(sql, conn)) {
                            cmd.Parameters.Add("@DateValue", SqlDbType.DateTime).Value = pStartDate.AddDays(day);
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                            using (SqlDataReader reader = cmd.ExecuteReader()) {
                                // The SELECT has no FROM clause, so each day yields exactly one
                                // row of counts.
                                while (reader.Read()) {
                                    inventory.EffectiveDate = pStartDate.AddDays(day);
                                    inventory.Physical = reader.GetInt32(0);
                                    inventory.DefinitiveAvailability = reader.GetInt32(1);
                                    inventory.DefinitiveSold = reader.GetInt32(2);
                                    inventory.TentativeSold = reader.GetInt32(3);
                                    // OUT OF ORDER counts rooms with an OutOfService reservation
                                    // on the day. It also counts every room of the type when the
                                    // type is closed on this channel: a Closed rule with the
                                    // closed value covers the day, its publicrateid is among the
                                    // channel's non-null rate codes, and the type's number of
                                    // non-null rate codes equals its number of such closed rules.
                                    // Example: with three mapped rate codes all closed the whole
                                    // type counts; with two of three closed, only OutOfService
                                    // rooms count.
                                    inventory.OutOfOrder = reader.GetInt32(4);
                                    resers.Add(inventory);
                                }
                            }
                        }
                    }
                }
            } catch (Exception x) {
                // Logged and rethrown wrapped, as in the other sync queries.
                SdlDB.WriteLog(x, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Inventory", x);
            }
            return resers;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Maps a SyncType to its SdlDB.ChannelID value. Any SyncType not listed yields -1, which
        /// GetActiveRooms treats as no channel and answers with an empty list.
        /// </summary>
        public static int GetChannelID(SyncType pSyncType) {
            switch (pSyncType) {
                case SyncType.AirBNB:
                    return (int)SdlDB.ChannelID.AirBNB;
                case SyncType.Agoda:
                    return (int)SdlDB.ChannelID.Agoda;
                case SyncType.BookingCom:
                    return (int)SdlDB.ChannelID.BookingCom;
                case SyncType.eRes:
                    return (int)SdlDB.ChannelID.eRes;
                case SyncType.Expedia:
                    return (int)SdlDB.ChannelID.Expedia;
                case SyncType.HostelWorld:
                    return (int)SdlDB.ChannelID.HostelWorld;
                case SyncType.In1:
                    return (int)SdlDB.ChannelID.In1;
                case SyncType.MyAllocator:
                    return (int)SdlDB.ChannelID.MyAllocator;
                case SyncType.NBridge:
                    return (int)SdlDB.ChannelID.NBridge;
                case SyncType.Sabre:
                    return (int)SdlDB.ChannelID.Sabre;
                case SyncType.JalvaNix:
                    return (int)SdlDB.ChannelID.JalvaNix;
                case SyncType.Staah:
                    return (int)SdlDB.ChannelID.Staah;
                case SyncType.Su:
                    return (int)SdlDB.ChannelID.Su;
                case SyncType.WebHotelier:
                    return (int)SdlDB.ChannelID.WebHotelier;
                case SyncType.TripAdvisor:
                    return (int)SdlDB.ChannelID.TripAdvisor;
                case SyncType.Tourvest:
                    return (int)SdlDB.ChannelID.Tourvest;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Inverse of GetChannelID for the listed channels. Any other id falls back to
        /// SyncType.Agoda, so GetSyncType(GetChannelID(x)) returns x only for types listed in both
        /// switches.
        /// </summary>
        public static SyncType GetSyncType(int pChannelID) {
            switch (pChannelID) {
                case (int)SdlDB.ChannelID.AirBNB:
                    return SyncType.AirBNB;
                case (int)SdlDB.ChannelID.Agoda:
                    return SyncType.Agoda;
                case (int)SdlDB.ChannelID.BookingCom:
                    return SyncType.BookingCom;
                case (int)SdlDB.ChannelID.eRes:
                    return SyncType.eRes;
                case (int)SdlDB.ChannelID.Expedia:
                    return SyncType.Expedia;
                case (int)SdlDB.ChannelID.HostelWorld:
                    return SyncType.HostelWorld;
                case (int)SdlDB.ChannelID.In1:
                    return SyncType.In1;
                case (int)SdlDB.ChannelID.MyAllocator:
                    return SyncType.MyAllocator;
                case (int)SdlDB.ChannelID.NBridge:
                    return SyncType.NBridge;
                case (int)SdlDB.ChannelID.Sabre:
                    return SyncType.Sabre;
                case (int)SdlDB.ChannelID.JalvaNix:
                    return SyncType.JalvaNix;
                case (int)SdlDB.ChannelID.Staah:
                    return SyncType.Staah;
                case (int)SdlDB.ChannelID.Su:
                    return SyncType.Su;
                case (int)SdlDB.ChannelID.WebHotelier:
                    return SyncType.WebHotelier;
                case (int)SdlDB.ChannelID.TripAdvisor:
                    return SyncType.TripAdvisor;
                case (int)SdlDB.ChannelID.Tourvest:
                    return SyncType.Tourvest;
                default:
                    return SyncType.Agoda;
            }
        }

        /// <summary>
        /// Non-positive ids return false without a query. Otherwise the result is true when the
        /// reservation row carries the OutOfService status.
        /// </summary>
        public static bool IsReservationBlockedRoom(int pRow_ResID) {
            if (pRow_ResID > 0) {
                return SdlDB.countRows("SdReservations", "WHERE Row_ReservationID=" + pRow_ResID.ToString() + " AND ReservationStatusID=" + ((int)States.OutOfService).ToString(), SdlDB.newConnection()) > 0;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Appends res by copying the array into one a single slot longer and replacing the
        /// caller's variable through ref; a null array becomes a one-element array. Every call
        /// copies the whole array, so n appends copy on the order of n² elements in total.
        /// </summary>
        private static void addResToResArray(SdlReservation res, ref SdlReservation[] resers) {
            SdlReservation[] newArr = null;
            if (resers == null) {
                resers = new SdlReservation[1];
                resers[0] = res;
            } else {
                newArr = new SdlReservation[resers.Length + 1];
                for (int i = 0; i < resers.Length; i++) {
                    newArr[i] = resers[i];
                }
                newArr[resers.Length] = res;
            }

            // newArr stays null only in the null-array branch, where resers was already assigned.
            if (newArr != null) {
                resers = newArr;
            }
        }

        /// <summary>
        /// Text colour from the fixed palette; unknown status ids give Salmon.
        /// </summary>
        public static Color getStatusForeColor(int statusID) {
            return getStatusBackColor(statusID, false);
        }

        public static Color getStatusBackColor(int statusID) {
            return getStatusBackColor(statusID, true);
        }

        /// <summary>
        /// Shared by both public wrappers. Unknown status ids keep Salmon for both background and
        /// text. CheckedOut is the only status with white text, on dark green.
        /// </summary>
        private static Color getStatusBackColor(int statusID, bool isBackColor) {
            Color clr = Color.Salmon;
            switch (statusID) {
                case ((int)States.Provisional):
                    if (isBackColor) {
                        clr = Color.Aqua;
                    } else {
                        clr = Color.Black;
                    }
                    break;
                case ((int)States.Confirmed):
                    if (isBackColor) {
                        clr = Color.Yellow;
                    } else {
                        clr = Color.Black;
                    }
                    break;
                case ((int)States.InHouse):
                    if (isBackColor) {
                        clr = Color.Lime;
                    } else {
                        clr = Color.Black;
                    }
                    break;
                case ((int)States.CheckedOut):
                    if (isBackColor) {
                        clr = Color.DarkGreen;
                    } else {
                        clr = Color.White;
                    }
                    break;
                case ((int)States.ActiveOut):
                    if (isBackColor) {
                        clr = Color.Red;
                    } else {
                        clr = Color.Black;
                    }
                    break;
                case ((int)States.OutOfService):
                    if (isBackColor) {
                        clr = Color.LightGray;
                    } else {
                        clr = Color.Black;
                    }
                    break;
                default:
                    break;
            }

            return clr;
        }

        /// <summary>
        /// Venue-configured palette. The five statuses from Provisional to ActiveOut read HTML
        /// colour strings from pVenue through ColorTranslator.FromHtml, while OutOfService and
        /// unknown ids use fixed colours. Unlike getStatusBackColor, an unknown id gets black text
        /// here instead of Salmon.
        /// </summary>
        public static Color GetStatusColor(SdlVenue pVenue, int pStatusID, bool pIsBackColor) {
            Color clr = Color.Salmon;
            switch (pStatusID) {
                case ((int)States.Provisional):
                    clr = ColorTranslator.FromHtml(pIsBackColor ? pVenue.ProvisionalStatusFillColour : pVenue.ProvisionalStatusFontColour);
                    break;
                case ((int)States.Confirmed):
                    clr = ColorTranslator.FromHtml(pIsBackColor ? pVenue.ConfirmedStatusFillColour : pVenue.ConfirmedStatusFontColour);
                    break;
                case ((int)States.InHouse):
                    clr = ColorTranslator.FromHtml(pIsBackColor ? pVenue.InHouseStatusFillColour : pVenue.InHouseStatusFontColour);
                    break;
                case ((int)States.CheckedOut):
                    clr = ColorTranslator.FromHtml(pIsBackColor ? pVenue.CheckedOutStatusFillColour : pVenue.CheckedOutStatusFontColour);
                    break;
                case ((int)States.ActiveOut):
                    clr = ColorTranslator.FromHtml(pIsBackColor ? pVenue.ActiveOutStatusFillColour : pVenue.ActiveOutStatusFontColour);
                    break;
                case ((int)States.OutOfService):
                    clr = pIsBackColor ? Color.LightGray : Color.Black;
                    break;
                default:
                    clr = pIsBackColor ? Color.Salmon : Color.Black;
                    break;
            }
            return clr;
        }

        /// <summary>
        /// Short status code; unknown ids give "N/A", as in getStatusTextLong.
        /// </summary>
        public static string getStatusText(int statusID) {
            string text = "N/A";

            switch (statusID) {
                case ((int)States.Provisional):
                    text = "P";
                    break;
                case ((int)States.Confirmed):
                    text = "C";
                    break;
                case ((int)States.InHouse):
                    text = "In";
                    break;
                case ((int)States.CheckedOut):
                    text = "O";
                    break;
                case ((int)States.ActiveOut):
                    text = "A";
                    break;
                case ((int)States.OutOfService):
                    text = "OS";
                    break;
                default:
                    break;
            }

            return text;
        }

        /// <summary>
        /// Full status name, matching getStatusText case by case; e.g. InHouse is "In" in short
        /// form and "In House" here.
        /// </summary>
        public static string getStatusTextLong(int statusID) {
            string text = "N/A";

            switch (statusID) {
                case ((int)States.Provisional):
                    text = "Provisional";
                    break;
                case ((int)States.Confirmed):
                    text = "Confirmed";
                    break;
                case ((int)States.InHouse):
                    text = "In House";
                    break;
                case ((int)States.CheckedOut):
                    text = "Checked Out";
                    break;
                case ((int)States.ActiveOut):
                    text = "Active Out";
                    break;
                case ((int)States.OutOfService):
                    text = "Out of Service";
                    break;
                default:
                    break;
            }

            return text;
        }

        /// <summary>
        /// Converts the id to text and passes it to the string overload.
        /// </summary>
        public static string AvailabilityString(int pVenueID) {
            return AvailabilityString(pVenueID.ToString());
        }

        public static string AvailabilityString(string pVenueVal) {
            return " VenueID=" + pVenueVal + " AND DateDeparture>@StartDate AND DateArrival<@EndDate AND IsActive=" + SdlDB.SQLBoolean(true)
                + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND NoShow=" + SdlDB.SQLBoolean(false);
        }

        /// <summary>
        /// pIsInvalidCCReport chooses which of two date columns is read. Returns
        /// SqlDateTime.MinValue when no row is found or on any error; errors are logged but not
        /// rethrown.
        /// </summary>
        public static DateTime BDCReported(int pRow_ReservationID, bool pIsInvalidCCReport = false) {
            string sql;
            DateTime bdcReportedDate = SqlDateTime.MinValue.Value;
            try {
                using (SqlConnection conn = SdlDB.newConnection()) {
                    sql = "SELECT " + (pIsInvalidCCReport ? "BDCInvalidCCReported" : "DateBDCReported") + " FROM SdReservations WITH (NOLOCK) WHERE Row_ReservationID=" + pRow_ReservationID.ToString();
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn)) {
                        using (SqlDataReader reader = cmd.ExecuteReader()) {
                            if (reader.Read()) {
                                bdcReportedDate = SdlDB.SQLGetDateTime(reader[0]);
                            }
                        }
                    }
                }
            } catch (Exception x) {
                SdlDB.WriteLog(x, -1, SdlDB.LogType.System);
            }

            return bdcReportedDate;
        }

        /// <summary>
        /// Sums nights over every reservation row with the given web reservation number. Example:
        /// rows from the 1st to the 3rd and from the 1st to the 4th give 2 + 3 = 5. A null number
        /// is bound as an empty string. Errors are logged, and the count read so far is returned, 0
        /// if none.
        /// </summary>
        public static int CountRoomNights(string pWebResNumber) {
            int count = 0;
            string sql;
            try {
                using (SqlConnection conn = SdlDB.newConnection()) {
                    sql = "SELECT SUM(DATEDIFF(DAY,DateArrival,DateDeparture)) FROM SdReservations WITH (NOLOCK) WHERE WebResNumber=@WebResNumber";
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn)) {
                        cmd.Parameters.Add("@WebResNumber", SqlDbType.NVarChar).Value = (object)pWebResNumber ?? string.Empty;
                        using (SqlDataReader reader = cmd.ExecuteReader()) {
                            if (reader.Read()) {
                                count = SdlDB.SQLGetId(reader, 0);
                            }
                        }
                    }
                }
            } catch (Exception x) {
                SdlDB.WriteLog(x, -1, SdlDB.LogType.System);
            }
            return count;
        }

        /// <summary>
        /// Makes the reservation the head of its own group by setting CRS_GroupReservationID to its
        /// own Row_ReservationID and storing pGroupName; a null name is stored as an empty string.
        /// Returns true only when a row was updated, so an unknown id gives false.
        /// </summary>
        public static bool ConvertToGroup(int pRow_ReservationID, string pGroupName) {
            bool sqlResult = false;
            SqlConnection conn = SdlDB.newConnection();
            try {
                string sql = "UPDATE SdReservations "
                            + " SET SdReservations.CRS_GroupReservationID=SdReservations.Row_ReservationID"
                            + ", GroupName=@GroupName"
                            + " WHERE Row_ReservationID=" + pRow_ReservationID.ToString();
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = (object)pGroupName ?? string.Empty;
                sqlResult = cmd.ExecuteNonQuery() > 0;
                conn.Close();
            } catch (Exception x) {
                // The connection is closed on both paths; the error is logged and rethrown
                // wrapped.
                conn.Close();
                SdlDB.WriteLog(x, -1, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", x);
            }
            return sqlResult;
        }

        /// <summary>
        /// Reads one reservation's NoMove flag; a missing row or a NULL value gives false. Errors
        /// close the connection, are logged and are rethrown wrapped.
        /// </summary>
        public static bool ResNoMove(int pRow_ReservationID) {
            bool sqlResult = false;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try {
                string sql = "SELECT NoMove FROM SdReservations WITH (NOLOCK) WHERE SdReservations.Row_ReservationID = " + pRow_ReservationID.ToString();
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                reader = cmd.ExecuteReader();
                if (reader.Read()) {
                    // IsDBNull is checked first because GetBoolean throws on a NULL column.
                    sqlResult = !reader.IsDBNull(0) && reader.GetBoolean(0);
                }
                reader.Close();
                conn.Close();
            } catch (Exception x) {
                conn.Close();
                SdlDB.WriteLog(x, -1, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", x);
            }
            return sqlResult;
        }
        #endregion
    }
}
