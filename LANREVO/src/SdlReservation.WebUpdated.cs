/*
 * Marks availability and reservation rows as synchronised or pending, and reads reservation, rate
 * and commission data for outgoing sync. Each static method opens its own SqlConnection through
 * SdlDB.newConnection, builds an UPDATE or SELECT text, runs it, and on failure logs through
 * SdlDB.WriteLog before rethrowing the error wrapped in a new Exception. In SdReservations,
 * SetLastSaved and ResetWebUpdated clear WebUpdated, the reservation overload of setWebUpdated
 * sets it and stamps LastDownloaded, and getCRSReservation returns the lowest-ID row that is still
 * cleared or was saved after its last download. Each SdAvailability row holds one Updated_ flag
 * per SyncType, and setWebUpdated2 sets these flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using LanteLio;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// Sets Updated_MyAllocator to true for the availability rows in the pSuccessIDs parameter and sets MyAllocatorUpdateID to null for the rows in pErrorIDs, for the pVenueID parameter
        /// </summary>
        public static bool setWebUpdated(int pVenueID, List<string> pSuccessIDs, List<string> pErrorIDs)
        {
            // RetValue holds the result of whichever update ran last. If both lists are given, the
            // error-list result replaces the success-list result. If neither list is given, the
            // method returns false without touching the database.
            bool RetValue = false;
            string sQry = "";

            try
            {
                #region Successful Availability Downloads

                // A null or empty success list skips this block, so an IN clause with no items is
                // never built.
                if (pSuccessIDs != null && pSuccessIDs.Count > 0)
                {
                    sQry = "UPDATE SdAvailability SET ";
                    sQry += "Updated_MyAllocator=@Updated WHERE VenueID = " + pVenueID.ToString() + " AND MyAllocatorUpdateID IN ( ";
                    // One numbered placeholder is built per ID. For example, three IDs give
                    // "@SuccessID0 , @SuccessID1 , @SuccessID2". These names must match the
                    // parameters added below in the same index order.
                    for (int a = 0; a < pSuccessIDs.Count; a++)
                    {
                        if (a > 0) { sQry += " , "; }
                        sQry += "@SuccessID" + a.ToString();
                    }
                    sQry += " )";

                    using (SqlConnection connection = SdlDB.newConnection())
                    {
                        using (SqlCommand command = new SqlCommand(sQry, connection))
                        {
                            // A CommandTimeout of 0 makes ADO.NET wait without limit for a large
                            // IN list to finish.
                            command.CommandTimeout = 0;
                            command.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                            // A null entry is sent as DBNull. Under SQL comparison rules NULL
                            // equals nothing in an IN list, so a null ID matches no row.
                            for (int a = 0; a < pSuccessIDs.Count; a++)
                            { command.Parameters.Add("@SuccessID" + a.ToString(), SqlDbType.NVarChar).Value = (object)pSuccessIDs[a] ?? DBNull.Value; }
                            connection.Open();
                            // The result is true when at least one availability row changed.
                            RetValue = command.ExecuteNonQuery() > 0;
                        }
                    }
                }

                #endregion Successful Availability Downloads

                #region Availability Downloads Having Error

                // Rows that reported an error are not flagged. Their MyAllocatorUpdateID is
                // cleared instead, so the same ID will not match them in a later success list.
                if (pErrorIDs != null && pErrorIDs.Count > 0)
                {
                    sQry = "UPDATE SdAvailability SET ";
                    // VenueID is part of the filter, so IDs belonging to another venue are left
                    // untouched.
                    sQry += "MyAllocatorUpdateID = NULL WHERE VenueID = " + pVenueID.ToString() + " AND MyAllocatorUpdateID IN ( ";
                    for (int a = 0; a < pErrorIDs.Count; a++)
                    {
                        if (a > 0) { sQry += " , "; }
                        sQry += "@ErrorID" + a.ToString();
                    }
                    sQry += " )";

                    using (SqlConnection connection = SdlDB.newConnection())
                    {
                        using (SqlCommand command = new SqlCommand(sQry, connection))
                        {
                            command.CommandTimeout = 0;
                            // This block has no @Updated parameter because its SET clause assigns
                            // a literal NULL.
                            for (int a = 0; a < pErrorIDs.Count; a++)
                            { command.Parameters.Add("@ErrorID" + a.ToString(), SqlDbType.NVarChar).Value = (object)pErrorIDs[a] ?? DBNull.Value; }
                            connection.Open();
                            RetValue = command.ExecuteNonQuery() > 0;
                        }
                    }
                }

                #endregion Availability Downloads Having Error
            }
            catch (Exception ex)
            {
                // The failure is logged against the venue first. The caller then receives "Could
                // not update availability", with the original exception as InnerException.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", ex);
            }

            return RetValue;
        }

        /// <summary>
        /// Sets the Updated_ flag of one sync target on the venue's SdAvailability rows. A row
        /// qualifies when it was created no later than pDateUpdated, its flag is not already set,
        /// and its ProductID and start and end days match a reservation's ProductID and original
        /// arrival and departure days. Reservations whose ProductTypeID appears in pExclFromUpdate
        /// are skipped. Long match lists are split into several UPDATE batches that share one
        /// connection.
        /// </summary>
        public static bool setWebUpdated2(List<SdlReservation.availStruct> pResers, SyncType pSyncType, int pVenueID, DateTime pDateUpdated, List<int> pExclFromUpdate = null)
        {
            bool RetValue = false;
            string sQry = "";
            // sQryFilter holds "Updated_X<>@Updated AND", which keeps rows that are already
            // flagged from being rewritten. Its trailing AND joins the parenthesised OR list that
            // is appended later.
            string sQryFilter = "";
            string sQryHotel = "";

            try
            {
                sQry = "UPDATE SdAvailability SET ";
                // Each listed SyncType maps to its own Updated_ column. Any other value returns
                // false before a connection is created.
                switch (pSyncType)
                {
                    case SyncType.In1: sQry += "Updated_In1=@Updated"; sQryFilter = "Updated_In1<>@Updated AND"; break;
                    case SyncType.eRes: sQry += "Updated_eRes=@Updated"; sQryFilter = "Updated_eRes<>@Updated AND"; break;
                    case SyncType.Staah: sQry += "Updated_Staah=@Updated"; sQryFilter = "Updated_Staah<>@Updated AND"; break;
                    case SyncType.JalvaNix: sQry += "Updated_JalvaNix=@Updated"; sQryFilter = "Updated_JalvaNix<>@Updated AND"; break;
                    case SyncType.BookingCom: sQry += "Updated_BookingCom=@Updated"; sQryFilter = "Updated_BookingCom<>@Updated AND"; break;
                    case SyncType.BookingSuite: sQry += "Updated_BookingSuite=@Updated"; sQryFilter = "Updated_BookingSuite<>@Updated AND"; break;
                    case SyncType.NBridge: sQry += "Updated_NBridge=@Updated"; sQryFilter = "Updated_NBridge<>@Updated AND"; break;
                    case SyncType.Expedia: sQry += "Updated_Expedia=@Updated"; sQryFilter = "Updated_Expedia<>@Updated AND"; break;
                    case SyncType.TripAdvisor: sQry += "Updated_TripAdvisor=@Updated"; sQryFilter = "Updated_TripAdvisor<>@Updated AND"; break;
                    case SyncType.Agoda: sQry += "Updated_Agoda=@Updated"; sQryFilter = "Updated_Agoda<>@Updated AND"; break;
                    case SyncType.Sabre: sQry += "Updated_Sabre=@Updated"; sQryFilter = "Updated_Sabre<>@Updated AND"; break;
                    case SyncType.MyAllocator: sQry += "Updated_MyAllocator=@Updated"; sQryFilter = "Updated_MyAllocator<>@Updated AND"; break;
                    case SyncType.AirBNB: sQry += "Updated_AirBNB=@Updated"; sQryFilter = "Updated_AirBNB<>@Updated AND"; break;
                    case SyncType.Su: sQry += "Updated_Su=@Updated"; sQryFilter = "Updated_Su<>@Updated AND"; break;
                    case SyncType.Tourvest: sQry += "Updated_Tourvest=@updated"; sQryFilter = "Updated_Tourvest<>@updated and"; break;
                    case SyncType.WebHotelier: sQry += "Updated_WebHotelier=@Updated"; sQryFilter = "Updated_WebHotelier<>@Updated AND"; break;
                    default: return false;
                }
                // The fixed head now reads "... SET Updated_X=@Updated WHERE VenueID=n AND
                // DateCreated <= @DateUpdated AND Updated_X<>@Updated AND ( ". Every batch reuses
                // it with a different OR list.
                sQry += " WHERE VenueID=" + pVenueID.ToString() + " AND DateCreated <= @DateUpdated AND " + sQryFilter + " ( ";
                using (SqlConnection connection = SdlDB.newConnection())
                {
                    // sQryHotel collects the OR clauses of the current batch. An empty string
                    // means no clause is pending.
                    sQryHotel = string.Empty;
                    for (int a = 0; a < pResers.Count; a++)
                    {
                        // A reservation is skipped only when the exclusion list is non-empty and
                        // contains its ProductTypeID.
                        if (SdlDB.ListIsNullOrEmpty(pExclFromUpdate) || (!pExclFromUpdate.Contains(pResers[a].ProductTypeID)))
                        {
                            if (!string.IsNullOrEmpty(sQryHotel)) { sQryHotel += " OR"; }
                            // Both sides go through VARCHAR and SUBSTRING(x,0,12), which keeps
                            // characters 1 to 11, and are then converted back to DATETIME. The
                            // default VARCHAR form of a datetime has month, day and year in its
                            // first 11 characters, so the time of day is dropped. The literal side
                            // is already a time-free "yyyy-MM-dd" string taken from
                            // OrigDateArrival.Date or OrigDateDeparture.Date.
                            sQryHotel += " (ProductID=" + pResers[a].ProductID.ToString() + " and CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,StartDate),0,12)) = CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,'" + pResers[a].OrigDateArrival.Date.ToString("yyyy-MM-dd") + "'),0,12)) and CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,EndDate),0,12)) = CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,'" + pResers[a].OrigDateDeparture.Date.ToString("yyyy-MM-dd") + "'),0,12)))";
                            // A clause is appended before the length check. Once the head plus the
                            // pending list passes 38000 characters, the batch is closed with ")",
                            // run at once, and the list is reset. A batch can therefore exceed
                            // 38000 characters by one clause.
                            if ((sQry + sQryHotel).Length > 38000)
                            {
                                sQryHotel += " )";
                                using (SqlCommand command = new SqlCommand(sQry + sQryHotel, connection))
                                {
                                    command.CommandTimeout = 0;
                                    command.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                                    command.Parameters.Add("@DateUpdated", SqlDbType.DateTime).Value = pDateUpdated;
                                    // The connection opens on the first batch that runs and stays
                                    // open for later batches and the final statement.
                                    if (connection.State != ConnectionState.Open) { connection.Open(); }
                                    // Each batch overwrites RetValue, so the result reflects only
                                    // the most recent statement that ran.
                                    RetValue = command.ExecuteNonQuery() > 0;
                                }
                                sQryHotel = string.Empty;
                            }
                        }
                    }

                    // The list is empty here when there were no reservations, when every
                    // reservation was excluded, or when the last clause triggered a flush. The
                    // method then returns the result of the last flushed batch, or false if no
                    // batch ran.
                    if (string.IsNullOrEmpty(sQryHotel)) { return RetValue; }
                    sQryHotel += " )";

                    // This final statement covers the clauses left after the last flush and uses
                    // the same two parameters as the batches.
                    using (SqlCommand command = new SqlCommand(sQry + sQryHotel, connection))
                    {
                        command.CommandTimeout = 0;
                        command.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                        command.Parameters.Add("@DateUpdated", SqlDbType.DateTime).Value = pDateUpdated;
                        if (connection.State != ConnectionState.Open) { connection.Open(); }
                        RetValue = command.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", ex);
            }

            return RetValue;
        }


        /// <summary>
        /// Marks a reservation, together with every reservation whose CRS_GroupReservationID points
        /// to it, as changed. It clears WebUpdated and stamps LastSaved with the current time,
        /// which makes getCRSReservation pick these rows up again. A non-positive ID returns true
        /// without a database call.
        /// </summary>
        public static bool SetLastSaved(int pRow_ResID)
        {
            if (pRow_ResID <= 0) { return true; }

            bool RetValue = false;
            SqlConnection connection;

            connection = SdlDB.newConnection();
            try
            {
                // The OR branch reaches the group members, so saving a group's lead row flags the
                // whole group. For example, ID 40 updates row 40 and every row with
                // CRS_GroupReservationID 40.
                string sQry = "UPDATE SdReservations SET WebUpdated=" + SdlDB.SQLBoolean(false) + ",LastSaved=@LastSaved WHERE Row_ReservationID=" + pRow_ResID.ToString() + " OR ((CRS_GroupReservationID IS NOT NULL) AND (CRS_GroupReservationID = " + pRow_ResID.ToString() + "))";
                connection.Open();
                SqlCommand command = new SqlCommand(sQry, connection);
                // LastSaved uses local DateTime.Now, and LastDownloaded defaults to the same clock
                // in setWebUpdated. getCRSReservation compares the two stamps, so they must come
                // from one clock.
                command.Parameters.Add("@LastSaved", SqlDbType.DateTime).Value = DateTime.Now;
                RetValue = command.ExecuteNonQuery() > 0;
                connection.Close();
            }
            catch (Exception ex)
            {
                // The connection is not in a using block, so it is closed on the error path as
                // well as after the success path.
                connection.Close();

                // The error is logged with venue -1 because only the row ID is known here.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }

            return RetValue;
        }

        /// <summary>
        /// Records that a reservation row has been downloaded. It sets WebUpdated, stamps
        /// LastDownloaded, stores resID as ReservationID and, when groupID is positive, stores
        /// groupID as GroupFolio. The row must match both row_ResID and venueID, and the method
        /// returns true only if it was found.
        /// </summary>
        public static bool setWebUpdated(int row_ResID, int resID, int groupID, int venueID, DateTime? LastDownloaded = null)
        {
            bool RetValue = false;
            string sQry = "";
            SqlConnection connection;

            connection = SdlDB.newConnection();
            try
            {
                // A null LastDownloaded defaults to the current time. If LastSaved is later set
                // past this stamp, getCRSReservation returns the row again.
                if (LastDownloaded == null) { LastDownloaded = DateTime.Now; }

                // ReservationID is always written. GroupFolio changes only for a positive groupID,
                // so a zero or negative groupID keeps the existing folio.
                sQry = "UPDATE SdReservations SET WebUpdated=" + SdlDB.SQLBoolean(true) + ",LastDownloaded=@LastDownloaded,ReservationID=" + SdlDB.SQLSetIdStr(resID);
                if (groupID > 0) { sQry += ",GroupFolio=" + SdlDB.SQLSetIdStr(groupID); }
                sQry += " WHERE Row_ReservationID=" + row_ResID.ToString() + " AND VenueID = " + venueID.ToString();
                connection.Open();
                SqlCommand command = new SqlCommand(sQry, connection);
                command.Parameters.Add("@LastDownloaded", SqlDbType.DateTime).Value = LastDownloaded;
                // The result is false when no row matched the pair of row ID and venue.
                RetValue = command.ExecuteNonQuery() > 0;
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();

                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }

            return RetValue;
        }

        /// <summary>
        /// For a list of compared reservations, the first update detaches rows whose ReservationID
        /// equals any PMS_ReservationID by setting their ReservationID and GroupFolio to NULL. The
        /// second update clears WebUpdated on rows whose Row_ReservationID equals any
        /// CRS_ReservationID, so getCRSReservation selects them again. Both updates are limited to
        /// pVenueID.
        /// </summary>
        public static bool ResetWebUpdated(List<CRSCompare> pCRSResers, int pVenueID)
        {
            // A null or empty list returns false before any connection is created.
            if (SdlDB.ListIsNullOrEmpty(pCRSResers)) { return false; }

            bool RetValue = false;
            string sQry = "";

            try
            {
                string sReserIDs = string.Empty;
                string sGroupIDs = string.Empty;

                using (SqlConnection connection = SdlDB.newConnection())
                {
                    // The detach step runs only if at least one item has a positive PMS ID. When
                    // it runs, every item's PMS_ReservationID is listed, including zero or
                    // negative ones. For example, IDs 0, 15 and 22 give "0 , 15 , 22".
                    if (pCRSResers.Exists(C => C.PMS_ReservationID > 0))
                    {
                        for (int i = 0; i < pCRSResers.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(sGroupIDs)) { sGroupIDs += " , "; }
                            sGroupIDs += pCRSResers[i].PMS_ReservationID.ToString();
                        }

                        sQry = "UPDATE SdReservations SET ReservationID=NULL, GroupFolio=NULL";
                        sQry += " WHERE ReservationID IN (" + sGroupIDs + ") AND VenueID = " + pVenueID.ToString();

                        // The connection opens here only when the detach step runs. The check
                        // before the second update opens it in the other case.
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(sQry, connection))
                        { RetValue = command.ExecuteNonQuery() > 0; }
                    }

                    // Every item adds its CRS_ReservationID. The list is known to be non-empty, so
                    // this IN clause always has at least one value.
                    for (int i = 0; i < pCRSResers.Count; i++)
                    {
                        if (i > 0) { sReserIDs += " , "; }
                        sReserIDs += pCRSResers[i].CRS_ReservationID.ToString();
                    }

                    sQry = "UPDATE SdReservations SET WebUpdated=" + SdlDB.SQLBoolean(false);
                    sQry += " WHERE Row_ReservationID IN (" + sReserIDs + ") AND VenueID = " + pVenueID.ToString();

                    // The Closed check avoids opening a connection that is already open, which
                    // would throw.
                    if ((connection.State == ConnectionState.Closed)) { connection.Open(); }

                    using (SqlCommand command = new SqlCommand(sQry, connection))
                    { RetValue = command.ExecuteNonQuery() > 0; }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }

            return RetValue;
        }
        /// <summary>
        /// Fills the per-day price fields from average prices for the stay, using the given rate
        /// name, channel and product type. It returns without changes if the rate name, venue,
        /// channel or product ID is not positive. Past that check, every price field is zeroed
        /// before being refilled, so no value from an earlier rate survives.
        /// </summary>
        public void SetRateValues(int pRateNameID, bool pIsBookNow = false)
        {
            if (pRateNameID <= 0 || VenueID <= 0 || ChannelID <= 0 || ProductID <= 0) { return; }

            // This starting value of 2 is always replaced through the out parameter of
            // getAveragePrice.
            int iNoPersons = (2);
            decimal cNameAveragePricep2 = 0, cNameAveragePricep1 = 0, cNameAveragePricepExtraAdult = 0, cNameAveragePricep4 = 0, cNameAveragePricep5 = 0, cNameAveragePricep6 = 0, cNameAveragePricep7 = 0, cNameAveragePricep8 = 0, cNameAveragePricep9p = 0, cNameAveragePricepOnePerson = 0, UnitPrice, cNameAveragePricepChild1 = 0, cNameAveragePricepChild2 = 0, cNameAveragePricepChild3 = 0;
            // A missing product type is looked up once and cached in mProductTypeID, which later
            // calls then reuse.
            if (mProductTypeID <= 0)
            { mProductTypeID = SdlRoom.GetProductTypeID(mProductID, mVenueID); }

            // Every price comes back through out parameters, together with iNoPersons, which
            // selects the group of fields to fill below.
            SdhRatePrices.getAveragePrice(mDateArrival, mDateDeparture, pRateNameID, mVenueID, mChannelID, mProductTypeID, out cNameAveragePricep2, out cNameAveragePricep1, out cNameAveragePricepExtraAdult, out cNameAveragePricep4, out cNameAveragePricep5, out cNameAveragePricep6, out cNameAveragePricep7, out cNameAveragePricep8, out cNameAveragePricep9p, out cNameAveragePricepOnePerson, out cNameAveragePricepChild1, out cNameAveragePricepChild2, out cNameAveragePricepChild3,
                                                                                                                                        out UnitPrice, out iNoPersons, pIsBookNow);
            PricePerDayUnit = 0;
            PricePerDayChild1 = 0;
            PricePerDayChild2 = 0;
            PricePerDayChild3 = 0;
            PricePerDaySingle = 0;
            PricePerDaySharing = 0;
            PricePerDayExtraAdult = 0;
            PricePerDayAdult4 = 0;
            PricePerDayAdult5 = 0;
            PricePerDayAdult6 = 0;
            PricePerDayAdult7 = 0;
            PricePerDayAdult8 = 0;
            PricePerDayAdult9p = 0;
            // A non-positive person count means a unit price. Only PricePerDayUnit is set, and all
            // person and child prices stay zero.
            if (iNoPersons <= 0)
            {
                PricePerDayUnit = UnitPrice;
                return;
            }

            // The child prices are set for every positive person count, including counts above 2.
            PricePerDayChild1 = cNameAveragePricepChild1;
            PricePerDayChild2 = cNameAveragePricepChild2;
            PricePerDayChild3 = cNameAveragePricepChild3;
            // With a count of 1, the one-person price goes into the single, sharing and
            // extra-adult fields, and the adult 4 to 9+ fields stay zero.
            if (iNoPersons == 1)
            {
                PricePerDaySingle = cNameAveragePricepOnePerson;
                PricePerDaySharing = cNameAveragePricepOnePerson;
                PricePerDayExtraAdult = cNameAveragePricepOnePerson;
                return;
            }

            // With a count of 2, PricePerDaySingle takes the p2 value and PricePerDaySharing takes
            // the p1 value. With any count above 2, all adult fields stay zero and only the child
            // prices are set.
            if (iNoPersons == 2)
            {
                PricePerDaySingle = cNameAveragePricep2;
                PricePerDaySharing = cNameAveragePricep1;
                PricePerDayExtraAdult = cNameAveragePricepExtraAdult;
                PricePerDayAdult4 = cNameAveragePricep4;
                PricePerDayAdult5 = cNameAveragePricep5;
                PricePerDayAdult6 = cNameAveragePricep6;
                PricePerDayAdult7 = cNameAveragePricep7;
                PricePerDayAdult8 = cNameAveragePricep8;
                PricePerDayAdult9p = cNameAveragePricep9p;
            }
        }

        /// <summary>
        /// Writes accVal as AccommodationTotal on every reservation in the venue whose WebResNumber
        /// equals bookingRef. A null bookingRef is sent as an empty string. The method returns true
        /// when at least one row changed.
        /// </summary>
        public static bool setAccommodationTotal(int venueID, string bookingRef, decimal accVal)
        {
            bool RetValue = false;
            string sQry = "";
            SqlConnection connection;

            connection = SdlDB.newConnection();
            try
            {
                sQry = "UPDATE SdReservations SET AccommodationTotal=@AccommodationTotal WHERE WebResNumber = @WebResNumber AND VenueID = " + venueID.ToString();
                connection.Open();
                SqlCommand command = new SqlCommand(sQry, connection);
                command.Parameters.Add("@AccommodationTotal", SqlDbType.Decimal).Value = accVal;
                command.Parameters.Add("@WebResNumber", SqlDbType.NVarChar).Value = bookingRef ?? "";
                RetValue = command.ExecuteNonQuery() > 0;
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();

                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }

            return RetValue;
        }

        /// <summary>
        /// Returns the next reservation waiting for upload, fully loaded through load. It returns
        /// null when no row qualifies, when the stored ID is not positive, or when load reports
        /// failure.
        /// </summary>
        public static SdlReservation getCRSReservation(int venueID)
        {
            int reservationID = -1;
            SqlDataReader reader;
            SqlConnection connection;
            string sQry;
            SdlReservation reservations = null;

            connection = SdlDB.newConnection();
            try
            {
                // A row qualifies when WebUpdated is false, or when both stamps exist and
                // LastSaved is later than LastDownloaded. TOP 1 with ascending order hands out one
                // row per call, lowest ID first. The same row keeps coming back until
                // setWebUpdated sets WebUpdated and a LastDownloaded no earlier than LastSaved.
                // NOLOCK reads without taking shared locks.
                sQry = "SELECT TOP 1 Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE VenueID=" + venueID.ToString() + " AND ((WebUpdated=" + SdlDB.SQLBoolean(false) + ") OR ((LastDownloaded IS NOT NULL) AND (LastSaved IS NOT NULL) AND (LastSaved > LastDownloaded))) ORDER BY Row_ReservationID ASC";

                connection.Open();
                SqlCommand command = new SqlCommand(sQry, connection);
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    reservationID = SdlDB.SQLGetId(reader, 0);
                    if (reservationID > 0)
                    {
                        reservations = new SdlReservation();
                        // A load that returns false is not an error. The method just returns null.
                        if (!reservations.load(reservationID))
                        {
                            reservations = null;
                        }
                    }
                }

                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();

                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }

            return reservations;
        }

        /// <summary>
        /// Reads the stored commission fields of one reservation row. The defaults of false, 0 and
        /// 0 are returned when the row is missing or a column is NULL.
        /// </summary>
        public static CommDetails GetCommDetails(int pRow_ReservationID)
        {
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();
            CommDetails RetValue = new CommDetails();

            try
            {
                RetValue.CommissionDeducted = false;
                RetValue.CommissionPerc = (float)0;
                RetValue.CommissionAmount = (decimal)0;

                string sQry = "SELECT CommissionDeducted,CommissionPerc,CommissionAmount FROM SdReservations WITH (NOLOCK) WHERE Row_ReservationID=" + pRow_ReservationID.ToString();

                connection.Open();
                SqlCommand command = new SqlCommand(sQry, connection);
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    RetValue.CommissionDeducted = reader.IsDBNull(0) ? false : reader.GetBoolean(0);
                    // GetFloat reads a single-precision value here. setCommDetails instead reads
                    // CommPerc from SxAccountRateNames with GetDouble and narrows it to float.
                    RetValue.CommissionPerc = reader.IsDBNull(1) ? (float)0 : reader.GetFloat(1);
                    RetValue.CommissionAmount = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2);
                }

                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load commission details...", ex);
            }

            return RetValue;
        }

        /// <summary>
        /// Works out the reservation's commission percentage, amount and deducted flag, choosing a
        /// source that depends on the channel. The sources are the account's default percentage,
        /// the channel's own settings, the venue's banking details, or the account rate-name link.
        /// Existing values are overwritten only when the chosen lookup finds a row or a qualifying
        /// condition.
        /// </summary>
        private void setCommDetails()
        {
            string sQry;
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();

            try
            {
                // Negative amounts and percentages are clamped to zero first, so the later test
                // mCommissionPerc <= 0 catches them as "not set".
                mCommissionAmount = mCommissionAmount > 0 ? mCommissionAmount : 0;
                mCommissionPerc = mCommissionPerc > 0 ? mCommissionPerc : 0;
                mCommissionDeducted = mCommissionDeducted == true;

                connection.Open();
                // The own-website branch changes values only when no percentage is set yet and the
                // deposit is non-zero. Otherwise the clamped existing values are kept.
                if (mFromOwnWebsite && SdlChannels.IsOwnWebsiteChannel(mChannelID))
                {
                    if (mCommissionPerc <= 0 && (mDepositTotal != 0))
                    {
                        // For a reservation booked through an account, the account's default
                        // percentage is used, the amount is zeroed and the commission is marked as
                        // not deducted.
                        if (mAccountID > 0)
                        {
                            sQry = "SELECT DefaultCommissionPercentage FROM SdAccounts a WITH (NOLOCK) WHERE a.Row_AccountID = " + mAccountID.ToString();
                            SqlCommand command = new SqlCommand(sQry, connection);
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                mCommissionAmount = (decimal)0;
                                mCommissionPerc = reader.IsDBNull(0) ? (float)0 : reader.GetFloat(0);
                                mCommissionDeducted = false;
                            }
                            reader.Close();
                        }
                        else if (SdlChannels.ShowMultipleVenues(mChannelID))
                        {
                            sQry = "SELECT LordaliaCommPerc,LordaliaCommAmount,CommissionDeducted FROM SdChannels WITH (NOLOCK) WHERE ChannelID=" + mChannelID.ToString();
                            SqlCommand command = new SqlCommand(sQry, connection);
                            reader = command.ExecuteReader();
                            if (reader.Read())
                            {
                                mCommissionPerc = reader.IsDBNull(0) ? (float)0 : reader.GetFloat(0);
                                mCommissionAmount = 0;
                                if (mCommissionPerc == 0)
                                {
                                    mCommissionAmount = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);
                                }
                                mCommissionDeducted = reader.IsDBNull(2) ? false : reader.GetBoolean(2);
                            }
                            reader.Close();
                        }
                        else
                        {
                            // If the deposit is non-zero and the venue's banking details pass the
                            // merchant check, the venue's NormalPerc is used and marked as
                            // deducted. Otherwise only the deducted flag is cleared, and the
                            // percentage stays at zero.
                            LanteLio.BankingDetails oBankDetails = LanteLio.BankingDetails.GetBankingDetails(mVenueID);
                            if (!SdlDB.IsZero(mDepositTotal) && LanteLio.BankingDetails.IsLordaliaMerchant(oBankDetails, false))
                            {
                                mCommissionPerc = oBankDetails.NormalPerc;
                                mCommissionDeducted = true;
                            }
                            else
                            { mCommissionDeducted = false; }
                        }
                    }
                }
                else
                {
                    // For other channels, the commission comes from the account rate-name link of
                    // the account whose CompanyName equals the booker's name.
                    bool blIsOnlineChannel = SdlDB.IsOnlineChannel(mChannelID);
                    bool blIsLiteChannel = SdlChannels.IsLiteChannel(mChannelID);
                    sQry = "SELECT sx.CommPerc,(SELECT a.DeductFromDeposit FROM SdAccounts a WITH (NOLOCK) WHERE a.Row_AccountID = sx.Row_AccountID) FROM SxAccountRateNames AS sx WITH (NOLOCK) WHERE sx.VenueID = " +
                        mVenueID.ToString();
                    // Online channels are not filtered by ChannelID. For online or lite channels,
                    // the account is found by venue instead of by channel.
                    if (!blIsOnlineChannel)
                    { sQry += " AND sx.ChannelID = " + mChannelID.ToString(); }

                    sQry += " AND sx.Row_AccountID = (SELECT TOP 1 a.Row_AccountID FROM SdAccounts AS a WITH (NOLOCK) WHERE a.CompanyName=@CompanyName AND " + (blIsLiteChannel || blIsOnlineChannel ? "a.VenueID=" + mVenueID.ToString() : "a.ChannelID=" + mChannelID.ToString()) + ")";
                    // With a rate name, the link must point to that rate for this venue. For
                    // non-online channels, the rate must also be tied to the channel, either
                    // through SxChannelRates or through its own ChannelID. Without a rate name,
                    // the filter requires a stored Row_RateNameID of -1.
                    if (mRateNameID > 0)
                    {
                        sQry += " AND sx.Row_RateNameID = (SELECT r.Row_RateNameID FROM SdRateNames AS r WITH (NOLOCK) WHERE r.RateNameID=" + mRateNameID.ToString() + " AND r.VenueID=" + mVenueID.ToString() + (blIsOnlineChannel ? "" : " AND ((r.RateNameID IN (SELECT RateNameID FROM SxChannelRates X WITH (NOLOCK) WHERE X.ChannelID=" + mChannelID.ToString() + ")) OR (r.ChannelID=" + mChannelID.ToString() + "))") + " )";
                    }
                    else
                    { sQry += " AND sx.Row_RateNameID=-1"; }

                    SqlCommand command = new SqlCommand(sQry, connection);
                    // A null booker name is sent as an empty string, which matches only accounts
                    // with an empty CompanyName.
                    command.Parameters.Add("@CompanyName", SqlDbType.NVarChar).Value = mBookedByName ?? "";
                    reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        mCommissionAmount = (decimal)0;
                        // CommPerc is read as a double and narrowed to float to fit
                        // mCommissionPerc.
                        mCommissionPerc = reader.IsDBNull(0) ? (float)0 : (float)reader.GetDouble(0);
                        mCommissionDeducted = reader.IsDBNull(1) ? false : reader.GetBoolean(1);

                        // For channel IDs 84 and 512, deduction is forced on whatever the
                        // account's DeductFromDeposit says.
                        if (mChannelID == 84 || mChannelID == 512)
                            mCommissionDeducted = true;
                    }
                    reader.Close();
                }

                // All branches share the connection opened above, and each reader is closed before
                // the next command could run.
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();

                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load commission details...", ex);
            }
        }

        /// <summary>
        /// Passes pCheckWebUpdated as true, so only rows that are pending upload are returned.
        /// </summary>
        public static List<SdlReservation> GetBookingSuiteReservations(int pVenueID, List<int> pProductTypeIDs)
        {
            return SdlReservation.getBookingSuiteReservations(pVenueID, pProductTypeIDs, true);
        }

        /// <summary>
        /// Gets the reservations that need to be updated.
        /// </summary>
        public static List<SdlReservation.availStruct> getReservations2(int pVenueID, SyncType pSyncType)
        {
            // When the venue has no active rooms for this sync type, an empty list is returned and
            // the four-argument overload is never called.
            List<KeyValuePair<int, int>> rooms = GetActiveRooms(pVenueID, pSyncType);
            if (rooms == null || rooms.Count <= 0) { return new List<availStruct>(); }

            return getReservations2(pVenueID, true, pSyncType, rooms);
        }

        /// <param name="pCheckWebUpdated">All results regardless of upload and/or LastSaved state are returned if this is false</param>
        public static List<SdlReservation> getBookingSuiteReservations(int pVenueID, List<int> pProductTypeIDs, bool pCheckWebUpdated)
        {
            // A non-positive venue returns an empty list without a query.
            if (pVenueID <= 0) { return new List<SdlReservation>(); }
            SdlReservation reservation = new SdlReservation();
            string sQry;
            List<SdlReservation> values = new List<SdlReservation>();

            try
            {
                // Column order sets the reader indexes below. Index 13 is a subquery that takes
                // ProductTypeID from SdRooms for the reservation's product, and indexes 21 and 22
                // are the stay dates.
                sQry = "SELECT  Row_ReservationID,ReservationID,VenueID,ReservationStatusID,ProductID,ChannelID,GroupFolio,Adults,Child1,Child2,Child3,SourceCode,MarketCode,(SELECT ProductTypeID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString() + " AND SdRooms.ProductID=SdReservations.ProductID),DateCreated,IsActive,NoShow,Referral,RateNameID,UploadedBookingCom,BookingComMarketCode,DateArrival,DateDeparture " +
                    "FROM SdReservations WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString();

                // With the check on, a row is returned when it was never uploaded and is active
                // and not a no-show, when its upload stamp equals the SQL minimum date marker, or
                // when it was saved after its last upload.
                if (pCheckWebUpdated)
                { sQry += " AND ((UploadedBookingCom IS NULL AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + ") OR UploadedBookingCom=@UploadedBookingCom OR UploadedBookingCom < LastSaved)"; }

                // Only products of this venue's rooms are returned. A null or empty type list
                // leaves the product type unfiltered.
                sQry += " AND ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString();
                if (pProductTypeIDs != null && pProductTypeIDs.Count > 0)
                {
                    sQry += " AND ProductTypeID IN ( ";
                    for (int i = 0; i < pProductTypeIDs.Count; i++)
                    {
                        if (i > 0) { sQry += " , "; }
                        sQry += pProductTypeIDs[i].ToString();
                    }
                    sQry += " )";
                }
                // Rows with ReservationStatusID 5 and rows without a ReservationID are always
                // excluded.
                sQry += ") AND ReservationStatusID <> " + 5.ToString() + " AND ReservationID IS NOT NULL";

                using (SqlConnection connection = SdlDB.newConnection())
                {
                    using (SqlCommand command = new SqlCommand(sQry, connection))
                    {
                        // SqlDateTime.MinValue is the smallest value a SQL datetime can hold. Here
                        // it is matched as a stored marker value.
                        command.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = SqlDateTime.MinValue;
                        connection.Open();

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                reservation = new SdlReservation();
                                reservation.Row_ReservationID = SdlDB.SQLGetId(reader, 0);
                                reservation.ReservationID = SdlDB.SQLGetId(reader, 1);
                                reservation.VenueID = SdlDB.SQLGetId(reader, 2);
                                reservation.ReservationStatusID = SdlDB.SQLGetId(reader, 3);
                                reservation.ProductID = SdlDB.SQLGetId(reader, 4);
                                reservation.ChannelID = SdlDB.SQLGetId(reader, 5);
                                reservation.GroupFolio = SdlDB.SQLGetId(reader, 6);
                                reservation.Adults = reader.IsDBNull(7) ? (Int16)0 : reader.GetInt16(7);
                                reservation.Child1 = reader.IsDBNull(8) ? (Int16)0 : reader.GetInt16(8);
                                reservation.Child2 = reader.IsDBNull(9) ? (Int16)0 : reader.GetInt16(9);
                                reservation.Child3 = reader.IsDBNull(10) ? (Int16)0 : reader.GetInt16(10);
                                reservation.SourceCode = reader.IsDBNull(11) ? "" : reader.GetString(11);
                                reservation.MarketCode = reader.IsDBNull(12) ? "" : reader.GetString(12);
                                reservation.ProductTypeID = SdlDB.SQLGetId(reader, 13);
                                // NULL creation or stay dates default to the current time, not to
                                // DateTime.MinValue.
                                reservation.CreatedOn = reader.IsDBNull(14) ? DateTime.Now : reader.GetDateTime(14);
                                reservation.IsActive = reader.IsDBNull(15) ? true : reader.GetBoolean(15);
                                reservation.NoShow = reader.IsDBNull(16) ? false : reader.GetBoolean(16);
                                reservation.Referral = reader.IsDBNull(17) ? "" : reader.GetString(17);
                                reservation.RateNameID = SdlDB.SQLGetId(reader, 18);
                                reservation.UploadedBookingCom = reader.IsDBNull(19) ? DateTime.MinValue : reader.GetDateTime(19);
                                reservation.BookingComMarketCode = reader.IsDBNull(20) ? "" : reader.GetString(20);
                                // A stored minimum-date marker is turned back into
                                // DateTime.MinValue, so callers test one value for "not uploaded".
                                // Any error in this step is swallowed.
                                if (reservation.UploadedBookingCom != DateTime.MinValue)
                                {
                                    try
                                    {
                                        DateTime dMinDbDt = SqlDateTime.MinValue.Value;
                                        if (reservation.UploadedBookingCom == dMinDbDt) { reservation.UploadedBookingCom = DateTime.MinValue; }
                                    }
                                    catch { }
                                }
                                reservation.DateArrival = reader.IsDBNull(21) ? DateTime.Now : reader.GetDateTime(21);
                                reservation.DateDeparture = reader.IsDBNull(22) ? DateTime.Now : reader.GetDateTime(22);
                                values.Add(reservation);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservations", ex);
            }

            return values;
        }

        /// <summary>
        /// Stamps the current time as the upload time on every listed Row_ReservationID. The update
        /// is not limited by venue, and pVenue is used only to log a failure.
        /// </summary>
        public static bool SetUploadedBookingCom(List<int> pResers, SdlVenues.APIVenue pVenue)
        {
            string sQry;
            bool RetValue = false;

            try
            {
                // The IDs are joined directly into the text. For example, a list of 4 and 9 gives
                // "in (4 , 9 )".
                sQry = "UPDATE SdReservations SET UploadedBookingCom = @UploadedBookingCom WHERE Row_ReservationID in (";
                for (int i = 0; i < pResers.Count; i++)
                {
                    if (i > 0) { sQry += " , "; }
                    sQry += pResers[i].ToString();
                }
                sQry += " )";

                using (SqlConnection connection = SdlDB.newConnection())
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(sQry, connection))
                    {
                        command.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = DateTime.Now;
                        // The result is true when at least one listed row existed and was stamped.
                        RetValue = command.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenue.VenueID, SdlDB.LogType.System);
                throw new Exception("Could not update reservation", ex);
            }

            return RetValue;
        }
    }
}
