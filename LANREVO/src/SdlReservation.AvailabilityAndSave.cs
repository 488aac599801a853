/*
 * Reads reservation and room data for comparison, marks reservations as transmitted, loads group
 * reservations, queues availability changes and writes a reservation row to SdReservations. save
 * settles commission and the booked-by account, runs checkAvailability while the stored row still
 * holds the old values, then INSERTs or UPDATEs SdReservations and saves the dependent records.
 * Every availability path ends in the private updateAvail overload, which inserts one
 * SdAvailability row with sixteen per-channel Updated flags. Each method opens and closes its own
 * SqlConnection. Failures are logged through SdlDB.WriteLog and rethrown wrapped in a new
 * Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
   public partial class SdlReservation
   {
      // Static Methods //
      #region Static Methods
      public static List<CRSCompare> CRSCompare(int venueID, out List<CRSCompareRoom> pRooms)
      {
         // Fills two outputs from one connection. The returned list has one CRSCompare per
         // reservation of the venue that departs after today. pRooms gets one CRSCompareRoom per
         // room type and channel pair. pRooms is assigned before the try because C# requires an
         // out parameter to be set before the method returns. Any failure throws, so a caller
         // never receives partly filled lists.
         List<CRSCompare> results = new List<CRSCompare>();
         pRooms = new List<CRSCompareRoom>();

         string strSQL = "";
         try
         {
            // Columns 4 and 5 are the CRS contact's names. Columns 6 to 8 sum the non-cancelled
            // transactions, split by whether ProductID, PaymentTypeID or ExpenseTypeID is set.
            // Each sum covers the row itself plus every reservation whose CRS_GroupReservationID
            // points at it. Example: row 10 has a 100 charge and row 11
            // (CRS_GroupReservationID=10) has a 50 charge, so row 10 reports Charges 150 and row
            // 11 reports 50. Columns 9 and 14 look up the room name and the room type name within
            // the same venue.
            strSQL = "SELECT Row_ReservationID," +
                     "CRS_GroupReservationID," +
                     "ReservationID," +
                     "GroupFolio," +
                     "(SELECT SdContacts.FirstName FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID=SdReservations.CRSContactID)," +
                     "(SELECT SdContacts.LastName FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID=SdReservations.CRSContactID)," +
                     "(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Row_ReservationID=SdReservations.Row_ReservationID) OR (SdTransactions.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WITH (NOLOCK) WHERE R.CRS_GroupReservationID=SdReservations.Row_ReservationID))))," +
                     "(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND ((SdTransactions.Row_ReservationID=SdReservations.Row_ReservationID) OR (SdTransactions.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WITH (NOLOCK) WHERE R.CRS_GroupReservationID=SdReservations.Row_ReservationID))))," +
                     "(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND ((SdTransactions.Row_ReservationID=SdReservations.Row_ReservationID) OR (SdTransactions.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WITH (NOLOCK) WHERE R.CRS_GroupReservationID=SdReservations.Row_ReservationID))))," +
                     "(SELECT SdRooms.ProductName FROM SdRooms WITH (NOLOCK) WHERE SdRooms.ProductID=SdReservations.ProductID AND SdRooms.VenueID=SdReservations.VenueID)," +
                     "DateCreated," +
                     "DateArrival," +
                     "DateDeparture," +
                     "IsActive," +
                     "(SELECT SdRoomTypes.ProductTypeName FROM SdRoomTypes WITH (NOLOCK) WHERE SdRoomTypes.ProductTypeID=SdReservations.ProductTypeID AND SdRoomTypes.VenueID=SdReservations.VenueID)," +
                     "IsTempStorage," +
                     "NoShow " +
                     "FROM SdReservations WITH (NOLOCK) WHERE DateDeparture>@DateDepart AND VenueID=" + venueID.ToString();

            using (SqlConnection conn = SdlDB.newConnection())
            {
               using (SqlCommand oCmd = new SqlCommand(strSQL, conn))
               {
                  // The cutoff is midnight today and the test is strictly greater. With date-only
                  // departures, reservations leaving today are excluded and those leaving tomorrow
                  // or later are kept.
                  oCmd.Parameters.Add("@DateDepart", System.Data.SqlDbType.DateTime).Value = DateTime.Today.Date;
                  conn.Open();
                  using (SqlDataReader drRoom = oCmd.ExecuteReader())
                  {
                     while (drRoom.Read())
                     {
                        // The reader ordinals follow the column order of the SELECT above, so any
                        // change to that order must be mirrored here. NULL strings become "" and
                        // NULL dates become DateTime.Now, which includes the time of day.
                        // IsActive, IsTempStorage and NoShow are read without an IsDBNull check,
                        // so a NULL in those columns raises inside the loop and ends in the catch
                        // below.
                        CRSCompare reservation = new CRSCompare
                        {
                           CRS_ReservationID = SdlDB.SQLGetId(drRoom, 0),
                           CRS_GroupReservationID = SdlDB.SQLGetId(drRoom, 1),
                           PMS_ReservationID = SdlDB.SQLGetId(drRoom, 2),
                           PMS_Group_ReservationID = SdlDB.SQLGetId(drRoom, 3),
                           Firstname = drRoom.IsDBNull(4) ? "" : drRoom.GetString(4),
                           Lastname = drRoom.IsDBNull(5) ? "" : drRoom.GetString(5),
                           Charges = SdlDB.SQLGetDecimal(drRoom, 6),
                           Payments = SdlDB.SQLGetDecimal(drRoom, 7),
                           Expenses = SdlDB.SQLGetDecimal(drRoom, 8),
                           Room = (drRoom.IsDBNull(9) ? "" : drRoom.GetString(9)),
                           DateCreated = (drRoom.IsDBNull(10) ? DateTime.Now : drRoom.GetDateTime(10)),
                           DateArrival = (drRoom.IsDBNull(11) ? DateTime.Now : drRoom.GetDateTime(11)),
                           DateDepart = (drRoom.IsDBNull(12) ? DateTime.Now : drRoom.GetDateTime(12)),
                           IsActive = drRoom.GetBoolean(13),
                           RoomType = (drRoom.IsDBNull(14) ? "" : drRoom.GetString(14)),
                           IsTempStorage = drRoom.GetBoolean(15),
                           NoShow = drRoom.GetBoolean(16)
                        };
                        results.Add(reservation);
                     }
                  }
               }

               // One row per room type and channel. The joins keep only rooms mapped to a channel
               // in SxChannelRooms, and only channels enabled for the venue in SdVenueChannels.
               // The count subquery counts the rooms of that type mapped to that channel. Example:
               // four Double rooms mapped to channel 3 give one row with Rooms=4. The channel name
               // has the suffix " - All Channels" removed.
               strSQL = "SELECT SdRoomTypes.ProductTypeID, SdRoomTypes.ProductTypeName, (SELECT COUNT(ProductID) FROM SdRooms WITH (NOLOCK)"
                        + " WHERE SdRooms.ProductTypeID=SdRoomTypes.ProductTypeID AND SdRooms.VenueID=SdRoomTypes.VenueID AND SdRooms.ProductID IN (SELECT ProductID FROM SxChannelRooms C WITH (NOLOCK) WHERE C.ChannelID = X.ChannelID AND C.VenueID= SdRoomTypes.VenueID))," +
                                 " (SELECT (REPLACE(C.Name,' - All Channels','')) FROM SdChannels C WITH (NOLOCK) WHERE ChannelID = X.ChannelID)"
                        + " FROM SdRoomTypes WITH (NOLOCK)"
                        + " INNER JOIN SdRooms R WITH (NOLOCK) ON R.ProductTypeID= SdRoomTypes.ProductTypeID AND R.VenueID= SdRoomTypes.VenueID"
                        + " INNER JOIN SxChannelRooms X WITH (NOLOCK) ON R.ProductID = X.ProductID AND X.VenueID= SdRoomTypes.VenueID"
                        + " INNER JOIN SdVenueChannels V WITH (NOLOCK) ON V.ChannelID = X.ChannelID and V.VenueID = SdRoomTypes.VenueID"
                        + " WHERE SdRoomTypes.VenueID=" + venueID.ToString()
                        + " GROUP BY SdRoomTypes.VenueID, SdRoomTypes.ProductTypeID, SdRoomTypes.ProductTypeName, X.ChannelID";

               // This reuses the connection opened above. The first reader has already been
               // disposed, and it must be, because the connection can hold only one open reader
               // unless MARS is enabled.
               using (SqlCommand oCmd = new SqlCommand(strSQL, conn))
               using (SqlDataReader drRoom = oCmd.ExecuteReader())
               {
                  while (drRoom.Read())
                  {
                     // COUNT yields an int, so column 2 is read with GetInt32. NULL text columns
                     // become "".
                     CRSCompareRoom results1 = new CRSCompareRoom
                     {
                        ProductTypeID = SdlDB.SQLGetId(drRoom, 0),
                        RoomType = (drRoom.IsDBNull(1) ? "" : drRoom.GetString(1)),
                        Rooms = (drRoom.IsDBNull(2) ? 0 : drRoom.GetInt32(2)),
                        Channel = (drRoom.IsDBNull(3) ? "" : drRoom.GetString(3))
                     };
                     pRooms.Add(results1);
                  }
               }
            }
         }
         catch (Exception eX)
         {
            // The error is logged with venue -1, not venueID, then rethrown wrapped so the
            // original stays as InnerException.
            SdlDB.WriteLog(eX, -1, SdlDB.LogType.System);
            throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", eX);
         }

         return results;
      }

      public static  bool TransmitReservations(int pVenueID)
      {
         // Runs one UPDATE that marks every reservation of the venue not yet transmitted as
         // transmitted and sets WebUpdated to false. The method only ever returns true. Any
         // failure is logged with the venue and rethrown.
         SqlConnection conn = null;
         try
         {
            conn = SdlDB.newConnection();
            // The same column appears in SET and in WHERE with different values. That is why it
            // needs two parameters, @IsTransmited (true) and @IsTransmitedWhere (false).
            SqlCommand cmd = new SqlCommand("Update SdReservations Set IsTransmited=@IsTransmited,WebUpdated=@WebUpdated Where VenueID=@VenueID AND IsTransmited=@IsTransmitedWhere", conn);
            conn.Open();
            cmd.Parameters.Add("@IsTransmited", System.Data.SqlDbType.Bit).Value = true;
            cmd.Parameters.Add("@WebUpdated", System.Data.SqlDbType.Bit).Value = false;
            cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
            // Only rows still at IsTransmited=false are touched, so rows already transmitted keep
            // their current WebUpdated value.
            cmd.Parameters.Add("@IsTransmitedWhere", System.Data.SqlDbType.Bit).Value = false;
            cmd.ExecuteNonQuery();
            conn.Close();
            return true;
         }
         catch (Exception eX)
         {
            conn.Close();
            SdlDB.WriteLog(eX, pVenueID, SdlDB.LogType.System);
            throw new Exception("SdlReservation : Error in Reservations table, could not Update Transmit Reservations...", eX);
         }
      }

      public static SdlReservation[] LoadGlobalGroup(int pCRS_GlobalGroupID)
      {
         // Collects active reservations whose CRS_GlobalGroupID or CRS_GroupReservationID equals
         // the argument. Each one is loaded into a full SdlReservation. The array starts as null
         // and grows only through addResToResArray, so if no row loads, null is returned rather
         // than an empty array.
         SdlReservation oRes;
         SdlReservation[] reservations = null; SqlDataReader dr;
         SqlConnection conn = SdlDB.newConnection();
         try
         {
            // The group id is an int, so it is formatted into the text directly. The active filter
            // uses SdlDB.SQLBoolean to produce the literal.
            string strSQL = "SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE (CRS_GlobalGroupID=" + pCRS_GlobalGroupID.ToString() + "OR CRS_GroupReservationID=" + pCRS_GlobalGroupID.ToString() + ") AND IsActive=" + SdlDB.SQLBoolean(true);
            conn.Open();
            SqlCommand oCmd = new SqlCommand(strSQL, conn);
            dr = oCmd.ExecuteReader();
            while (dr.Read())
            {
               oRes = new SdlReservation();
               // A row whose load returns false is skipped and not appended. The loads run while
               // this reader is still open on conn.
               if (oRes.load(SdlDB.SQLGetId(dr, 0)))
               {
                  addResToResArray(oRes, ref reservations);
               }
            }
            // The reader is closed before the connection. On an exception, only the connection is
            // closed, in the catch.
            dr.Close();

            conn.Close();
         }
         catch (Exception eX)
         {
            conn.Close();
            SdlDB.WriteLog(eX, -1, SdlDB.LogType.System);
            throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", eX);
         }

         return reservations;
      }

      #endregion Static Methods

      #region Availability Rate
      /// <summary>
      /// Reads the stored venue, product and dates of one reservation and queues an availability
      /// row for that range, tagged with the reservation id. Nothing happens for an id of zero or
      /// less, or when no row matches. The insert happens only after this connection is closed.
      /// </summary>
      private static void updateAvail(int pRow_ReservationID)
      {
         if (pRow_ReservationID > 0)
         {
            bool bFound = false;
            int iVenueID = -1;
            int iProductID = -1;
            // These defaults are never used when the row is missing, because bFound stays false
            // and the insert is skipped.
            DateTime dateArrival = DateTime.Now.Date;
            DateTime dateDepart = DateTime.Now.Date;

            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
               string strSQL = "SELECT VenueID,ProductID,DateArrival,DateDeparture"
                              + " FROM SdReservations WITH (NOLOCK)" + " WHERE Row_ReservationID=" + pRow_ReservationID;

               conn.Open();
               SqlCommand oCmd = new SqlCommand(strSQL, conn);
               dr = oCmd.ExecuteReader();
               if (dr.Read())
               {
                  bFound = true;
                  iVenueID = SdlDB.SQLGetId(dr, 0);
                  iProductID = SdlDB.SQLGetId(dr, 1);
                  // A NULL arrival or departure falls back to the current date and time.
                  dateArrival = dr.IsDBNull(2) ? DateTime.Now : dr.GetDateTime(2);
                  dateDepart = dr.IsDBNull(3) ? DateTime.Now : dr.GetDateTime(3);
               }

               dr.Close();
               conn.Close();
            }
            catch (Exception eX)
            {
               conn.Close();
               // iVenueID is still -1 if the failure happened before the row was read.
               SdlDB.WriteLog(eX, iVenueID, SdlDB.LogType.System);
               throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + pRow_ReservationID + ")'s details...", eX);
            }

            if (bFound)
            {
               // The private updateAvail discards ranges that ended today or earlier, so a past
               // reservation produces no row.
               updateAvail(dateArrival, dateDepart, iProductID, pRow_ReservationID, iVenueID);
            }
         }
      }

      /// <summary>
      /// Queues availability for the reservation's in-memory product and dates with no reservation
      /// id. On an update, it also queues the stored range when the product or a date differs.
      /// Example: the stored row is product 7 from the 1st to the 3rd and the edit moves it to the
      /// 2nd to the 4th. Two rows are queued: product 7 for the 2nd to the 4th with id -1, and
      /// product 7 for the 1st to the 3rd with the row id. save calls this before writing, so the
      /// SELECT below still sees the old values.
      /// </summary>
      private void checkAvailability(bool pInsert)
      {
         // Always runs first, so the new range is queued even for a brand-new reservation.
         updateAvail(mDateArrival, mDateDeparture, mProductID, -1, mVenueID);

         // A new reservation has no stored row to compare against, so there is no old range to
         // release.
         if (pInsert)
         {
            return;
         }

         if (mRow_ReservationID > 0)
         {
            bool bFound = false;
            int iVenueID = -1;
            int iProductID = -1;
            DateTime dateArrival = DateTime.Now.Date;
            DateTime dateDepart = DateTime.Now.Date;

            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
               // VenueID is not selected here; the in-memory mVenueID is used for the old range
               // instead.
               string strSQL = "SELECT ProductID,DateArrival,DateDeparture" + " FROM SdReservations WITH (NOLOCK)" + " WHERE Row_ReservationID=" + mRow_ReservationID;

               conn.Open();
               SqlCommand oCmd = new SqlCommand(strSQL, conn);
               dr = oCmd.ExecuteReader();
               if (dr.Read())
               {
                  bFound = true;
                  iProductID = SdlDB.SQLGetId(dr, 0);
                  dateArrival = dr.IsDBNull(1) ? DateTime.Now : dr.GetDateTime(1);
                  dateDepart = dr.IsDBNull(2) ? DateTime.Now : dr.GetDateTime(2);
               }

               dr.Close();
               conn.Close();
            }
            catch (Exception eX)
            {
               conn.Close();
               // iVenueID is never assigned in this method, so this log always records venue -1.
               SdlDB.WriteLog(eX, iVenueID, SdlDB.LogType.System);
               throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + mRow_ReservationID + ")'s details...", eX);
            }

            if (bFound)
            {
               bool bDidUpdate = false;
               // The product is compared exactly, while the dates below compare only their Date
               // part, so a change in time of day alone does not queue the old range.
               if (iProductID != mProductID)
               {
                  bDidUpdate = true;
               }

               if (dateArrival.Date != mDateArrival.Date)
               {
                  bDidUpdate = true;
               }

               if (dateDepart.Date != mDateDeparture.Date)
               {
                  bDidUpdate = true;
               }

               if (bDidUpdate)
               {
                  // The old range is queued with the stored product and dates, tagged with the
                  // reservation id.
                  updateAvail(dateArrival, dateDepart, iProductID, mRow_ReservationID, mVenueID);
               }
            }
         }
      }

      /// <summary>
      /// Queues availability for one channel's products over a date range. GetSyncType maps the
      /// channel to a SyncType, and that channel's Updated flag is left false. With an original
      /// room type (above zero), only that type's product on the channel is queued, and
      /// pProductTypeID is not used. Otherwise every room type of the venue except pProductTypeID
      /// is queued. Example: types 1, 2 and 3 with pProductTypeID=2 and no original type queue
      /// types 1 and 3.
      /// </summary>
      public static void UpdateAvail(int pProductTypeID, int pOrigProdTypeID, DateTime pDateArrival, DateTime pDateDepart, int pVenueID, int pChannelID)
      {
         SyncType syncType = GetSyncType(pChannelID);

         if (pOrigProdTypeID > 0)
         {
            // getProductID resolves the product for the type, venue and channel. A result of zero
            // or less means no product, and that type is skipped.
            int iOldProductID = SdlRoom.getProductID(pOrigProdTypeID, pVenueID, pChannelID);
            if (iOldProductID > 0)
            {
               // Dates are cut to their Date part here. The insert truncates them again, so the
               // time of day never reaches SdAvailability.
               UpdateAvail(pDateArrival.Date, pDateDepart.Date, iOldProductID, pVenueID, syncType);
            }
         }
         else
         {
            // Each room type in the list gets its own lookup and its own SdAvailability insert, so
            // the number of rows written equals the number of other types that resolve to a
            // product.
            List<SdlRoomType.RoomInfo> rooms = SdlRoomType.GetRoomInfos(syncType, pVenueID, -1, true);
            for (int a = 0; a < rooms.Count; a++)
            {
               if (rooms[a].ProductTypeID != pProductTypeID)
               {
                  int iOldProductID = SdlRoom.getProductID(rooms[a].ProductTypeID, pVenueID, pChannelID);
                  if (iOldProductID > 0)
                  {
                     UpdateAvail(pDateArrival.Date, pDateDepart.Date, iOldProductID, pVenueID, syncType);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Queues a range with all sixteen channel flags false, and with the given reservation id,
      /// which may be -1 for none. checkAvailability and the id-based updateAvail use this form.
      /// </summary>
      public static void updateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pRow_ReservationID, int pVenueID)
      {
         updateAvail(pStartDate, pEndDate, pProductID, pRow_ReservationID, pVenueID, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false);
      }

      /// <summary>
      /// Starts all sixteen channel flags as true and clears only the one matching pSyncType.
      /// Example: Expedia leaves only Updated_Expedia false. A SyncType not listed in the switch
      /// leaves every flag true. The row carries no reservation id.
      /// </summary>
      public static void UpdateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pVenueID, SdlReservation.SyncType pSyncType)
      {
         bool bUpdated_eRes = true;
         bool bUpdated_In1 = true;
         bool bUpdated_Staah = true;
         bool bUpdated_JalvaNix = true;
         bool bUpdated_BookingCom = true;
         bool bUpdated_BookingSuite = true;
         bool bUpdated_NBridge = true;
         bool bUpdated_Expedia = true;
         bool bUpdated_TripAdvisor = true;
         bool bUpdated_Agoda = true;
         bool bUpdated_Sabre = true;
         bool bUpdated_MyAllocator = true;
         bool bUpdated_HostelWorld = true;
         bool bUpdated_AirBNB = true;
         bool bUpdated_Su = true;
         bool bUpdated_Tourvest = true;

         switch (pSyncType)
         {
            case SyncType.In1:
               bUpdated_In1 = false;
               break;
            case SyncType.eRes:
               bUpdated_eRes = false;
               break;
            case SyncType.Staah:
               bUpdated_Staah = false;
               break;
            case SyncType.JalvaNix:
               bUpdated_JalvaNix = false;
               break;
            case SyncType.BookingCom:
               bUpdated_BookingCom = false;
               break;
            case SyncType.BookingSuite:
               bUpdated_BookingSuite = false;
               break;
            case SyncType.NBridge:
               bUpdated_NBridge = false;
               break;
            case SyncType.Expedia:
               bUpdated_Expedia = false;
               break;
            case SyncType.TripAdvisor:
               bUpdated_TripAdvisor = false;
               break;
            case SyncType.Agoda:
               bUpdated_Agoda = false;
               break;
            case SyncType.Sabre:
               bUpdated_Sabre = false;
               break;
            case SyncType.MyAllocator:
               bUpdated_MyAllocator = false;
               break;
            case SyncType.HostelWorld:
               bUpdated_HostelWorld = false;
               break;
            case SyncType.AirBNB:
               bUpdated_AirBNB = false;
               break;
            case SyncType.Su:
               bUpdated_Su = false;
               break;
            case SyncType.Tourvest:
               bUpdated_Tourvest = false;
               break;
         }

         // The arguments follow the private overload's parameter order, where BookingSuite comes
         // after Agoda, not the order of the locals above. All of them are bool, so a swapped
         // position still compiles but sets the wrong channel's column.
         updateAvail(pStartDate, pEndDate, pProductID, -1, pVenueID, bUpdated_eRes, bUpdated_In1, bUpdated_Staah, bUpdated_JalvaNix, bUpdated_BookingCom, bUpdated_NBridge, bUpdated_Expedia, bUpdated_TripAdvisor, bUpdated_Agoda, bUpdated_BookingSuite, bUpdated_Sabre, bUpdated_MyAllocator, bUpdated_HostelWorld, bUpdated_AirBNB, bUpdated_Su, bUpdated_Tourvest);
      }

      /// <summary>
      /// Inserts exactly one SdAvailability row per call and does not check for an existing row
      /// with the same product and range. The end-date guard compares dates only. Example: with
      /// today as the 10th, an end of the 10th writes nothing, while an end of the 11th writes a
      /// row even if its start is in the past.
      /// </summary>
      private static void updateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pRow_ReservationID, int pVenueID, bool pUpdated_eRes, bool pUpdated_In1, bool pUpdated_Staah, bool pUpdated_JalvaNix, bool pUpdated_BookingCom, bool pUpdated_NBridge, bool pUpdated_Expedia, bool pUpdated_TripAdvisor, bool pUpdated_Agoda, bool pUpdated_BookingSuite, bool pUpdated_Sabre, bool pUpdated_MyAllocator, bool pUpdated_HostelWorld, bool pUpdated_AirBNB, bool pUpdated_Su, bool pUpdated_Tourvest)
      {
         // Do not create availability records for bookings in the past
         if (pEndDate.Date <= DateTime.Now.Date)
            return;

         SqlConnection conn = SdlDB.newConnection();
         try
         {
            // The column list and the VALUES list must stay in the same order, and the parameters
            // below bind the values by name.
            SqlCommand oCmd = new SqlCommand("INSERT INTO SdAvailability (ProductID,Row_ReservationID,VenueID,StartDate,EndDate"
               + ",Updated_eRes,Updated_In1,Updated_Staah,Updated_JalvaNix,Updated_BookingCom,Updated_NBridge,Updated_Expedia,Updated_TripAdvisor,Updated_Agoda,Updated_BookingSuite,Updated_Sabre,Updated_MyAllocator,Updated_HostelWorld,Updated_AirBNB,Updated_Su,Updated_Tourvest"
               + " ) VALUES (@ProductID,@Row_ReservationID,@VenueID,@StartDate,@EndDate"
               + ",@Updated_eRes,@Updated_In1,@Updated_Staah,@Updated_JalvaNix,@Updated_BookingCom,@Updated_NBridge,@Updated_Expedia,@Updated_TripAdvisor,@Updated_Agoda,@Updated_BookingSuite,@Updated_Sabre,@Updated_MyAllocator,@Updated_HostelWorld,@Updated_AirBNB,@Updated_Su,@Updated_Tourvest)", conn);
            // The three ids go through SdlDB.SQLSetIdParm. The dates are stored as their Date part
            // only.
            oCmd.Parameters.Add("@ProductID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductID);
            oCmd.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRow_ReservationID);
            oCmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
            oCmd.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
            oCmd.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
            oCmd.Parameters.Add("@Updated_eRes", System.Data.SqlDbType.Bit).Value = pUpdated_eRes;
            oCmd.Parameters.Add("@Updated_In1", System.Data.SqlDbType.Bit).Value = pUpdated_In1;
            oCmd.Parameters.Add("@Updated_Staah", System.Data.SqlDbType.Bit).Value = pUpdated_Staah;
            oCmd.Parameters.Add("@Updated_JalvaNix", System.Data.SqlDbType.Bit).Value = pUpdated_JalvaNix;
            oCmd.Parameters.Add("@Updated_BookingCom", System.Data.SqlDbType.Bit).Value = pUpdated_BookingCom;
            oCmd.Parameters.Add("@Updated_NBridge", System.Data.SqlDbType.Bit).Value = pUpdated_NBridge;
            oCmd.Parameters.Add("@Updated_Expedia", System.Data.SqlDbType.Bit).Value = pUpdated_Expedia;
            oCmd.Parameters.Add("@Updated_TripAdvisor", System.Data.SqlDbType.Bit).Value = pUpdated_TripAdvisor;
            oCmd.Parameters.Add("@Updated_Agoda", System.Data.SqlDbType.Bit).Value = pUpdated_Agoda;
            oCmd.Parameters.Add("@Updated_BookingSuite", System.Data.SqlDbType.Bit).Value = pUpdated_BookingSuite;
            oCmd.Parameters.Add("@Updated_Sabre", System.Data.SqlDbType.Bit).Value = pUpdated_Sabre;
            oCmd.Parameters.Add("@Updated_MyAllocator", System.Data.SqlDbType.Bit).Value = pUpdated_MyAllocator;
            oCmd.Parameters.Add("@Updated_HostelWorld", System.Data.SqlDbType.Bit).Value = pUpdated_HostelWorld;
            oCmd.Parameters.Add("@Updated_AirBNB", System.Data.SqlDbType.Bit).Value = pUpdated_AirBNB;
            oCmd.Parameters.Add("@Updated_Su", System.Data.SqlDbType.Bit).Value = pUpdated_Su;
            oCmd.Parameters.Add("@Updated_Tourvest", System.Data.SqlDbType.Bit).Value = pUpdated_Tourvest;

            // The connection is opened only after all parameters are set, and is closed on both
            // success and failure.
            conn.Open();
            oCmd.ExecuteNonQuery();
            conn.Close();
         }
         catch (Exception eX)
         {
            conn.Close();
            SdlDB.WriteLog(eX, pVenueID, SdlDB.LogType.System);
            // The error is logged with the venue first, then rethrown with the original as
            // InnerException.
            throw new Exception("Could not update availability", eX);
         }
      }
      #endregion Availability Rate

      /// <summary>
      /// Same as save(true, true, true): rates are saved, availability is queued and LastSaved is
      /// stamped.
      /// </summary>
      public bool save()
      {
         return save(true);
      }
      /// <summary>
      /// Keeps availability queuing and LastSaved stamping on, and lets the caller skip saving the
      /// rates.
      /// </summary>
      public bool save(bool saveRates)
      {
         return save(saveRates,true,true);
      }

      /// <summary>
      /// Writes the reservation to SdReservations: an INSERT when it has no row yet (Row_ReservationID
      /// is then read back), otherwise an UPDATE of the columns load reads. Commission and the booked-by
      /// account are settled first; the contacts, and with saveRates the rate lines, are saved after.
      /// pUpdateAvailability queues the availability of the old and new rooms and dates for the channels;
      /// pSetLastSaved stamps LastSaved and clears WebUpdated so the PMS downloads the change.
      /// </summary>
      public bool save(bool saveRates, bool pUpdateAvailability, bool pSetLastSaved)
      {
         // When there is no row id yet but ReservationID and VenueID are set, the row id is looked
         // up first. If one is found, this save becomes an UPDATE.
         if (mRow_ReservationID <= 0 && mReservationID > 0 && mVenueID > 0)
            mRow_ReservationID = getRow_ReservationID();
         // lInsert is fixed here and passed on to saveReservationRates. The INSERT later sets
         // mRow_ReservationID, so the field alone no longer tells whether this save created the
         // row.
         bool lInsert = mRow_ReservationID <= 0;

         // These run before the parameters are read, so any field they change is what gets
         // written.
         setCommDetails();
         saveBookedByAccount();
         // Must run before the write, because checkAvailability compares the stored row against
         // the edited fields. After the UPDATE, the two would always match.
         if (pUpdateAvailability)
            checkAvailability(lInsert);

         SqlConnection lDB = SdlDB.newConnection();
         try
         {
            string lSql;
            if (lInsert)
            {
               // OUTPUT INSERTED.Row_ReservationID makes the INSERT return the new identity, which
               // ExecuteScalar reads below. FromPMS appears only in this INSERT, so that column is
               // set once, when the row is created.
               lSql = "INSERT INTO SdReservations (" +
                  "ReservationID,VenueID,ReservationStatusID,ProductID,ChannelID,Voucher,GroupFolio,DepositTotal," +
                  "PayByID,Adults,Child1,Child2,Child3,PayByChannel,CommissionDeducted,LevyIncluded," +
                  "CommissionPerc,TaxPerc,LevyPerc,Remarks,WebResNumber,RateName,CommissionAmount,AccommodationTotal," +
                  "TaxAmount,LevyAmount,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,PricePerDayUnit," +
                  "DateArrival,DateDeparture,ReservationActionID,LocalGroundHandler,InternationalGroundHandler,CancelAmendedDate,CancelAmendedUserID,PayByName," +
                  "BookedByName,BookedByTell,BookedByContactPerson,SourceCode,MarketCode,WebUpdated,ProductTypeID,CreatedBy," +
                  "DateCreated,IsActive,PricePerDaySharing,TimeArrive,TimeDepart,GroupName,NoChargeUnitPrice,NoChargeSingleAdult," +
                  "NoChargeSharingAdult,NoChargeExtraAdult,NoChargeChild1,NoChargeChild2,NoChargeChild3,CRS_GroupReservationID,CRS_GlobalGroupID,CRS_MustBeCanceled," +
                  "IsTempStorage,CRSContactID,PMSContactID,PricePerDayPerPerson,ChargeMasterRoom,NoShow,IsInvoiced,Payment1Amount," +
                  "Payment1BankDate,Payment1Type,Payment2Amount,Payment2BankDate,Payment2Type,CancelReason,CancelUser,Referral," +
                  "Held_UserID,FromVenueID,BookedByEmail,LockCommission,AccountID,FromOwnWebsite,OnlineAccommodationTotal,RateNameID," +
                  "FromChannelID,NoMove,ReservationText1,ReservationText2,ReservationText3,ReservationText4,DepositPerc,SurveyUploaded," +
                  "SurveyManualControl,RoomReservationID,PricePerDayAdult4,PricePerDayAdult5,PricePerDayAdult6,PricePerDayAdult7,PricePerDayAdult8,PricePerDayAdult9p," +
                  "UploadedBookingCom,BookingComMarketCode,DepositDue,HasVirtualCardPayment,VirtualCC,VCCCardNumber,VCCSeriesCode,VCCExpireDate," +
                  "VCCChargeStartDate,VCCChargeEndDate,VCCMaxAmount,VCCChargedAmount,CCSeriesCode,CardType,BalanceGuest,BalanceCompany," +
                  "FromPMS" +
                  ") OUTPUT INSERTED.Row_ReservationID VALUES (" +
                  "@ReservationID,@VenueID,@ReservationStatusID,@ProductID,@ChannelID,@Voucher,@GroupFolio,@DepositTotal," +
                  "@PayByID,@Adults,@Child1,@Child2,@Child3,@PayByChannel,@CommissionDeducted,@LevyIncluded," +
                  "@CommissionPerc,@TaxPerc,@LevyPerc,@Remarks,@WebResNumber,@RateName,@CommissionAmount,@AccommodationTotal," +
                  "@TaxAmount,@LevyAmount,@PricePerDaySingle,@PricePerDayExtraAdult,@PricePerDayChild1,@PricePerDayChild2,@PricePerDayChild3,@PricePerDayUnit," +
                  "@DateArrival,@DateDeparture,@ReservationActionID,@LocalGroundHandler,@InternationalGroundHandler,@CancelAmendedDate,@CancelAmendedUserID,@PayByName," +
                  "@BookedByName,@BookedByTell,@BookedByContactPerson,@SourceCode,@MarketCode,@WebUpdated,@ProductTypeID,@CreatedBy," +
                  "@DateCreated,@IsActive,@PricePerDaySharing,@TimeArrive,@TimeDepart,@GroupName,@NoChargeUnitPrice,@NoChargeSingleAdult," +
                  "@NoChargeSharingAdult,@NoChargeExtraAdult,@NoChargeChild1,@NoChargeChild2,@NoChargeChild3,@CRS_GroupReservationID,@CRS_GlobalGroupID,@CRS_MustBeCanceled," +
                  "@IsTempStorage,@CRSContactID,@PMSContactID,@PricePerDayPerPerson,@ChargeMasterRoom,@NoShow,@IsInvoiced,@Payment1Amount," +
                  "@Payment1BankDate,@Payment1Type,@Payment2Amount,@Payment2BankDate,@Payment2Type,@CancelReason,@CancelUser,@Referral," +
                  "@Held_UserID,@FromVenueID,@BookedByEmail,@LockCommission,@AccountID,@FromOwnWebsite,@OnlineAccommodationTotal,@RateNameID," +
                  "@FromChannelID,@NoMove,@ReservationText1,@ReservationText2,@ReservationText3,@ReservationText4,@DepositPerc,@SurveyUploaded," +
                  "@SurveyManualControl,@RoomReservationID,@PricePerDayAdult4,@PricePerDayAdult5,@PricePerDayAdult6,@PricePerDayAdult7,@PricePerDayAdult8,@PricePerDayAdult9p," +
                  "@UploadedBookingCom,@BookingComMarketCode,@DepositDue,@HasVirtualCardPayment,@VirtualCC,@VCCCardNumber,@VCCSeriesCode,@VCCExpireDate," +
                  "@VCCChargeStartDate,@VCCChargeEndDate,@VCCMaxAmount,@VCCChargedAmount,@CCSeriesCode,@CardType,@BalanceGuest,@BalanceCompany," +
                  "@FromPMS" +
                  ")";
            }
            else
            {
               // Sets the same columns as the INSERT except FromPMS, for the one row with this
               // Row_ReservationID. A column added to one statement must also be added to the
               // other and to the parameters below.
               lSql = "UPDATE SdReservations SET " +
                  "ReservationID=@ReservationID,VenueID=@VenueID,ReservationStatusID=@ReservationStatusID,ProductID=@ProductID,ChannelID=@ChannelID,Voucher=@Voucher," +
                  "GroupFolio=@GroupFolio,DepositTotal=@DepositTotal,PayByID=@PayByID,Adults=@Adults,Child1=@Child1,Child2=@Child2," +
                  "Child3=@Child3,PayByChannel=@PayByChannel,CommissionDeducted=@CommissionDeducted,LevyIncluded=@LevyIncluded,CommissionPerc=@CommissionPerc,TaxPerc=@TaxPerc," +
                  "LevyPerc=@LevyPerc,Remarks=@Remarks,WebResNumber=@WebResNumber,RateName=@RateName,CommissionAmount=@CommissionAmount,AccommodationTotal=@AccommodationTotal," +
                  "TaxAmount=@TaxAmount,LevyAmount=@LevyAmount,PricePerDaySingle=@PricePerDaySingle,PricePerDayExtraAdult=@PricePerDayExtraAdult,PricePerDayChild1=@PricePerDayChild1,PricePerDayChild2=@PricePerDayChild2," +
                  "PricePerDayChild3=@PricePerDayChild3,PricePerDayUnit=@PricePerDayUnit,DateArrival=@DateArrival,DateDeparture=@DateDeparture,ReservationActionID=@ReservationActionID,LocalGroundHandler=@LocalGroundHandler," +
                  "InternationalGroundHandler=@InternationalGroundHandler,CancelAmendedDate=@CancelAmendedDate,CancelAmendedUserID=@CancelAmendedUserID,PayByName=@PayByName,BookedByName=@BookedByName,BookedByTell=@BookedByTell," +
                  "BookedByContactPerson=@BookedByContactPerson,SourceCode=@SourceCode,MarketCode=@MarketCode,WebUpdated=@WebUpdated,ProductTypeID=@ProductTypeID,CreatedBy=@CreatedBy," +
                  "DateCreated=@DateCreated,IsActive=@IsActive,PricePerDaySharing=@PricePerDaySharing,TimeArrive=@TimeArrive,TimeDepart=@TimeDepart,GroupName=@GroupName," +
                  "NoChargeUnitPrice=@NoChargeUnitPrice,NoChargeSingleAdult=@NoChargeSingleAdult,NoChargeSharingAdult=@NoChargeSharingAdult,NoChargeExtraAdult=@NoChargeExtraAdult,NoChargeChild1=@NoChargeChild1,NoChargeChild2=@NoChargeChild2," +
                  "NoChargeChild3=@NoChargeChild3,CRS_GroupReservationID=@CRS_GroupReservationID,CRS_GlobalGroupID=@CRS_GlobalGroupID,CRS_MustBeCanceled=@CRS_MustBeCanceled,IsTempStorage=@IsTempStorage,CRSContactID=@CRSContactID," +
                  "PMSContactID=@PMSContactID,PricePerDayPerPerson=@PricePerDayPerPerson,ChargeMasterRoom=@ChargeMasterRoom,NoShow=@NoShow,IsInvoiced=@IsInvoiced,Payment1Amount=@Payment1Amount," +
                  "Payment1BankDate=@Payment1BankDate,Payment1Type=@Payment1Type,Payment2Amount=@Payment2Amount,Payment2BankDate=@Payment2BankDate,Payment2Type=@Payment2Type,CancelReason=@CancelReason," +
                  "CancelUser=@CancelUser,Referral=@Referral,Held_UserID=@Held_UserID,FromVenueID=@FromVenueID,BookedByEmail=@BookedByEmail,LockCommission=@LockCommission," +
                  "AccountID=@AccountID,FromOwnWebsite=@FromOwnWebsite,OnlineAccommodationTotal=@OnlineAccommodationTotal,RateNameID=@RateNameID,FromChannelID=@FromChannelID,NoMove=@NoMove," +
                  "ReservationText1=@ReservationText1,ReservationText2=@ReservationText2,ReservationText3=@ReservationText3,ReservationText4=@ReservationText4,DepositPerc=@DepositPerc,SurveyUploaded=@SurveyUploaded," +
                  "SurveyManualControl=@SurveyManualControl,RoomReservationID=@RoomReservationID,PricePerDayAdult4=@PricePerDayAdult4,PricePerDayAdult5=@PricePerDayAdult5,PricePerDayAdult6=@PricePerDayAdult6,PricePerDayAdult7=@PricePerDayAdult7," +
                  "PricePerDayAdult8=@PricePerDayAdult8,PricePerDayAdult9p=@PricePerDayAdult9p,UploadedBookingCom=@UploadedBookingCom,BookingComMarketCode=@BookingComMarketCode,DepositDue=@DepositDue,HasVirtualCardPayment=@HasVirtualCardPayment," +
                  "VirtualCC=@VirtualCC,VCCCardNumber=@VCCCardNumber,VCCSeriesCode=@VCCSeriesCode,VCCExpireDate=@VCCExpireDate,VCCChargeStartDate=@VCCChargeStartDate,VCCChargeEndDate=@VCCChargeEndDate," +
                  "VCCMaxAmount=@VCCMaxAmount,VCCChargedAmount=@VCCChargedAmount,CCSeriesCode=@CCSeriesCode,CardType=@CardType,BalanceGuest=@BalanceGuest,BalanceCompany=@BalanceCompany" +
                  " WHERE Row_ReservationID=@Row_ReservationID";
            }

            lDB.Open();
            SqlCommand lCmd = new SqlCommand(lSql, lDB);
            // Both statements share one parameter set. @Row_ReservationID is used only by the
            // UPDATE and @FromPMS only by the INSERT. @Row_ReservationID is passed raw, without
            // SQLSetIdParm.
            lCmd.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = mRow_ReservationID;
            lCmd.Parameters.Add("@ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReservationID);
            lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
            lCmd.Parameters.Add("@ReservationStatusID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReservationStatusID);
            lCmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductID);
            lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
            lCmd.Parameters.Add("@Voucher", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mVoucher, true);
            lCmd.Parameters.Add("@GroupFolio", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mGroupFolio);
            lCmd.Parameters.Add("@DepositTotal", SqlDbType.Decimal).Value = mDepositTotal;
            lCmd.Parameters.Add("@PayByID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPayByID);
            lCmd.Parameters.Add("@Adults", SqlDbType.SmallInt).Value = mAdults;
            lCmd.Parameters.Add("@Child1", SqlDbType.SmallInt).Value = mChild1;
            lCmd.Parameters.Add("@Child2", SqlDbType.SmallInt).Value = mChild2;
            lCmd.Parameters.Add("@Child3", SqlDbType.SmallInt).Value = mChild3;
            lCmd.Parameters.Add("@PayByChannel", SqlDbType.Bit).Value = mPayByChannel;
            lCmd.Parameters.Add("@CommissionDeducted", SqlDbType.Bit).Value = mCommissionDeducted;
            lCmd.Parameters.Add("@LevyIncluded", SqlDbType.Bit).Value = mLevyIncluded;
            lCmd.Parameters.Add("@CommissionPerc", SqlDbType.Real).Value = mCommissionPerc;
            lCmd.Parameters.Add("@TaxPerc", SqlDbType.Real).Value = mTaxPerc;
            lCmd.Parameters.Add("@LevyPerc", SqlDbType.Real).Value = mLevyPerc;
            lCmd.Parameters.Add("@Remarks", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mRemarks, true);
            lCmd.Parameters.Add("@WebResNumber", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mWebResNumber, true);
            lCmd.Parameters.Add("@RateName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mRateName, true);
            lCmd.Parameters.Add("@CommissionAmount", SqlDbType.Decimal).Value = mCommissionAmount;
            lCmd.Parameters.Add("@AccommodationTotal", SqlDbType.Decimal).Value = mAccommodationTotal;
            lCmd.Parameters.Add("@TaxAmount", SqlDbType.Decimal).Value = mTaxAmount;
            lCmd.Parameters.Add("@LevyAmount", SqlDbType.Decimal).Value = mLevyAmount;
            lCmd.Parameters.Add("@PricePerDaySingle", SqlDbType.Decimal).Value = mPricePerDaySingle;
            lCmd.Parameters.Add("@PricePerDayExtraAdult", SqlDbType.Decimal).Value = mPricePerDayExtraAdult;
            lCmd.Parameters.Add("@PricePerDayChild1", SqlDbType.Decimal).Value = mPricePerDayChild1;
            lCmd.Parameters.Add("@PricePerDayChild2", SqlDbType.Decimal).Value = mPricePerDayChild2;
            lCmd.Parameters.Add("@PricePerDayChild3", SqlDbType.Decimal).Value = mPricePerDayChild3;
            lCmd.Parameters.Add("@PricePerDayUnit", SqlDbType.Decimal).Value = mPricePerDayUnit;
            // DateTime.MinValue means the date is unset and is sent as NULL. MinValue also lies
            // outside SQL Server's datetime range, which starts in 1753. The other date parameters
            // use the same rule.
            lCmd.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = mDateArrival == DateTime.MinValue ? (object)DBNull.Value : mDateArrival;
            lCmd.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = mDateDeparture == DateTime.MinValue ? (object)DBNull.Value : mDateDeparture;
            lCmd.Parameters.Add("@ReservationActionID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReservationActionID);
            lCmd.Parameters.Add("@LocalGroundHandler", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mLocalGroundHandler, true);
            lCmd.Parameters.Add("@InternationalGroundHandler", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mInternationalGroundHandler, true);
            lCmd.Parameters.Add("@CancelAmendedDate", SqlDbType.DateTime).Value = mCancelAmendedDate == DateTime.MinValue ? (object)DBNull.Value : mCancelAmendedDate;
            lCmd.Parameters.Add("@CancelAmendedUserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCancelAmendedUserID);
            lCmd.Parameters.Add("@PayByName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mPayByName, true);
            lCmd.Parameters.Add("@BookedByName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mBookedByName, true);
            lCmd.Parameters.Add("@BookedByTell", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mBookedByTell, true);
            lCmd.Parameters.Add("@BookedByContactPerson", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mBookedByContactPerson, true);
            lCmd.Parameters.Add("@SourceCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mSourceCode, true);
            lCmd.Parameters.Add("@MarketCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mMarketCode, true);
            lCmd.Parameters.Add("@WebUpdated", SqlDbType.Bit).Value = mWebUpdated;
            lCmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
            lCmd.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mCreatedBy, true);
            // mCreatedOn feeds the DateCreated column. The UPDATE also rewrites DateCreated from
            // this field, so whatever the field holds replaces the stored value.
            lCmd.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = mCreatedOn == DateTime.MinValue ? (object)DBNull.Value : mCreatedOn;
            lCmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = mIsActive;
            lCmd.Parameters.Add("@PricePerDaySharing", SqlDbType.Decimal).Value = mPricePerDaySharing;
            lCmd.Parameters.Add("@TimeArrive", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mTimeArive, true);
            lCmd.Parameters.Add("@TimeDepart", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mTimeDepart, true);
            lCmd.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mGroupName, true);
            lCmd.Parameters.Add("@NoChargeUnitPrice", SqlDbType.Bit).Value = mNoChargeUnitPrice;
            lCmd.Parameters.Add("@NoChargeSingleAdult", SqlDbType.Bit).Value = mNoChargeSingleAdult;
            lCmd.Parameters.Add("@NoChargeSharingAdult", SqlDbType.Bit).Value = mNoChargeSharingAdult;
            lCmd.Parameters.Add("@NoChargeExtraAdult", SqlDbType.Bit).Value = mNoChargeExtraAdult;
            lCmd.Parameters.Add("@NoChargeChild1", SqlDbType.Bit).Value = mNoChargeChild1;
            lCmd.Parameters.Add("@NoChargeChild2", SqlDbType.Bit).Value = mNoChargeChild2;
            lCmd.Parameters.Add("@NoChargeChild3", SqlDbType.Bit).Value = mNoChargeChild3;
            lCmd.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCRS_GroupID);
            lCmd.Parameters.Add("@CRS_GlobalGroupID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCRS_GlobalGroupID);
            lCmd.Parameters.Add("@CRS_MustBeCanceled", SqlDbType.Bit).Value = mCRS_MustBeCanceled;
            lCmd.Parameters.Add("@IsTempStorage", SqlDbType.Bit).Value = mIsTempStorage;
            lCmd.Parameters.Add("@CRSContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCRSContactID);
            lCmd.Parameters.Add("@PMSContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPMSContactID);
            lCmd.Parameters.Add("@PricePerDayPerPerson", SqlDbType.Decimal).Value = mPricePerDayPerPerson;
            lCmd.Parameters.Add("@ChargeMasterRoom", SqlDbType.Bit).Value = mChargeMasterRoom;
            lCmd.Parameters.Add("@NoShow", SqlDbType.Bit).Value = mNoShow;
            lCmd.Parameters.Add("@IsInvoiced", SqlDbType.Bit).Value = mIsInvoiced;
            lCmd.Parameters.Add("@Payment1Amount", SqlDbType.Decimal).Value = mPayment1Amount;
            lCmd.Parameters.Add("@Payment1BankDate", SqlDbType.DateTime).Value = mPayment1BankDate == DateTime.MinValue ? (object)DBNull.Value : mPayment1BankDate;
            lCmd.Parameters.Add("@Payment1Type", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mPayment1Type, true);
            lCmd.Parameters.Add("@Payment2Amount", SqlDbType.Decimal).Value = mPayment2Amount;
            lCmd.Parameters.Add("@Payment2BankDate", SqlDbType.DateTime).Value = mPayment2BankDate == DateTime.MinValue ? (object)DBNull.Value : mPayment2BankDate;
            lCmd.Parameters.Add("@Payment2Type", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mPayment2Type, true);
            lCmd.Parameters.Add("@CancelReason", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mCancelReason, true);
            lCmd.Parameters.Add("@CancelUser", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mCancelUser, true);
            lCmd.Parameters.Add("@Referral", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mReferral, true);
            lCmd.Parameters.Add("@Held_UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mHeld_UserID);
            lCmd.Parameters.Add("@FromVenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mFromVenueID);
            lCmd.Parameters.Add("@BookedByEmail", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mBookedByEmail, true);
            lCmd.Parameters.Add("@LockCommission", SqlDbType.Bit).Value = mLockCommission;
            lCmd.Parameters.Add("@AccountID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mAccountID);
            lCmd.Parameters.Add("@FromOwnWebsite", SqlDbType.Bit).Value = mFromOwnWebsite;
            lCmd.Parameters.Add("@OnlineAccommodationTotal", SqlDbType.Decimal).Value = mOnlineAccommodationTotal;
            lCmd.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRateNameID);
            lCmd.Parameters.Add("@FromChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mFromChannelID);
            lCmd.Parameters.Add("@NoMove", SqlDbType.Bit).Value = mNoMove;
            lCmd.Parameters.Add("@ReservationText1", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mReservationText1, true);
            lCmd.Parameters.Add("@ReservationText2", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mReservationText2, true);
            lCmd.Parameters.Add("@ReservationText3", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mReservationText3, true);
            lCmd.Parameters.Add("@ReservationText4", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mReservationText4, true);
            lCmd.Parameters.Add("@DepositPerc", SqlDbType.Real).Value = mDepositPerc;
            lCmd.Parameters.Add("@SurveyUploaded", SqlDbType.Bit).Value = mSurveyUploaded;
            lCmd.Parameters.Add("@SurveyManualControl", SqlDbType.Bit).Value = mSurveyManualControl;
            lCmd.Parameters.Add("@RoomReservationID", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mRoomReservationID, true);
            lCmd.Parameters.Add("@PricePerDayAdult4", SqlDbType.Decimal).Value = mPricePerDayAdult4;
            lCmd.Parameters.Add("@PricePerDayAdult5", SqlDbType.Decimal).Value = mPricePerDayAdult5;
            lCmd.Parameters.Add("@PricePerDayAdult6", SqlDbType.Decimal).Value = mPricePerDayAdult6;
            lCmd.Parameters.Add("@PricePerDayAdult7", SqlDbType.Decimal).Value = mPricePerDayAdult7;
            lCmd.Parameters.Add("@PricePerDayAdult8", SqlDbType.Decimal).Value = mPricePerDayAdult8;
            lCmd.Parameters.Add("@PricePerDayAdult9p", SqlDbType.Decimal).Value = mPricePerDayAdult9p;
            lCmd.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = mUploadedBookingCom == DateTime.MinValue ? (object)DBNull.Value : mUploadedBookingCom;
            lCmd.Parameters.Add("@BookingComMarketCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mBookingComMarketCode, true);
            // From here on, some values come from properties (DepositDue, the VCC fields,
            // CCSeriesCode, CardType) rather than m-fields.
            lCmd.Parameters.Add("@DepositDue", SqlDbType.Decimal).Value = DepositDue;
            lCmd.Parameters.Add("@HasVirtualCardPayment", SqlDbType.Bit).Value = HasVirtualCardPayment;
            lCmd.Parameters.Add("@VirtualCC", SqlDbType.Bit).Value = VirtualCC;
            lCmd.Parameters.Add("@VCCCardNumber", SqlDbType.NVarChar).Value = SdlDB.setStringPar(VCCCardNumber, true);
            lCmd.Parameters.Add("@VCCSeriesCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(VCCSeriesCode, true);
            lCmd.Parameters.Add("@VCCExpireDate", SqlDbType.NVarChar).Value = SdlDB.setStringPar(VCCExpireDate, true);
            lCmd.Parameters.Add("@VCCChargeStartDate", SqlDbType.DateTime).Value = VCCChargeStartDate == DateTime.MinValue ? (object)DBNull.Value : VCCChargeStartDate;
            lCmd.Parameters.Add("@VCCChargeEndDate", SqlDbType.DateTime).Value = VCCChargeEndDate == DateTime.MinValue ? (object)DBNull.Value : VCCChargeEndDate;
            lCmd.Parameters.Add("@VCCMaxAmount", SqlDbType.Decimal).Value = VCCMaxAmount;
            lCmd.Parameters.Add("@VCCChargedAmount", SqlDbType.Decimal).Value = VCCChargedAmount;
            lCmd.Parameters.Add("@CCSeriesCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(CCSeriesCode, true);
            lCmd.Parameters.Add("@CardType", SqlDbType.NVarChar).Value = SdlDB.setStringPar(CardType, true);
            lCmd.Parameters.Add("@BalanceGuest", SqlDbType.Decimal).Value = mBalanceGuest;
            lCmd.Parameters.Add("@BalanceCompany", SqlDbType.Decimal).Value = mBalanceCompany;
            // FromPMS is computed by a method at save time. Only the INSERT statement uses it.
            lCmd.Parameters.Add("@FromPMS", SqlDbType.Bit).Value = FromPMS();

            // On an insert, the new identity replaces mRow_ReservationID, so the steps after the
            // try and SetLastSaved all use the new row. On an update, only the row count comes
            // back, and it is ignored.
            if (lInsert)
               mRow_ReservationID = Convert.ToInt32(lCmd.ExecuteScalar());
            else
               lCmd.ExecuteNonQuery();
            lDB.Close();
         }
         catch (Exception eX)
         {
            lDB.Close();
            // The message includes mRow_ReservationID. For a failed insert, that is the id from
            // before the insert, zero or less.
            SdlDB.WriteLog(eX, mVenueID, SdlDB.LogType.System);
            throw new Exception("SdlReservation : could not save Reservation (" + mRow_ReservationID + ")", eX);
         }

         // These steps are outside the try and need the row to exist, so they run only after a
         // successful write. Anything they throw is not logged or wrapped here.
         updateGroupID();
         saveReservationContacts();
         if (saveRates)
            saveReservationRates(lInsert);
         // SetLastSaved receives the row id, which may have just been assigned by the INSERT.
         if (pSetLastSaved)
            SetLastSaved(mRow_ReservationID);
         // The method only ever returns true. Every failure surfaces as an exception.
         return true;
      }

   }
}
