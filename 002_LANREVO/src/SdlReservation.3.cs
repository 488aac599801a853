using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
   public partial class SdlReservation
   {
      // Static Methods //
      #region Static Methods
      public static List<CRSCompare> CRSCompare(int venueID, out List<CRSCompareRoom> pRooms)
      {
         // Both lists are created before the try, so pRooms is always assigned even when the
         // queries throw.
         List<CRSCompare> results = new List<CRSCompare>();
         pRooms = new List<CRSCompareRoom>();

         string strSQL = "";
         try
         {
            // Charges, payments and expenses are told apart by which of ProductID, PaymentTypeID
            // or ExpenseTypeID is set, and cancelled transactions are left out. Each sum also
            // takes in transactions of bookings whose CRS_GroupReservationID points at this row,
            // so a group master shows the totals for the whole group. The sums come back NULL when
            // there are no matching transactions.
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
                  // Only stays departing after today are listed. A guest departing today is
                  // already excluded, because today is passed as midnight and the comparison is
                  // strictly greater.
                  oCmd.Parameters.Add("@DateDepart", System.Data.SqlDbType.DateTime).Value = DateTime.Today.Date;
                  conn.Open();
                  using (SqlDataReader drRoom = oCmd.ExecuteReader())
                  {
                     while (drRoom.Read())
                     {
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

               // There is one row per room type and channel of the venue. The count takes only
               // rooms of that type that are mapped to the channel, and only channels enabled for
               // the venue via SdVenueChannels. The suffix " - All Channels" is stripped from the
               // channel name.
               strSQL = "SELECT SdRoomTypes.ProductTypeID, SdRoomTypes.ProductTypeName, (SELECT COUNT(ProductID) FROM SdRooms WITH (NOLOCK)"
                        + " WHERE SdRooms.ProductTypeID=SdRoomTypes.ProductTypeID AND SdRooms.VenueID=SdRoomTypes.VenueID AND SdRooms.ProductID IN (SELECT ProductID FROM SxChannelRooms C WITH (NOLOCK) WHERE C.ChannelID = X.ChannelID AND C.VenueID= SdRoomTypes.VenueID))," +
                                 " (SELECT (REPLACE(C.Name,' - All Channels','')) FROM SdChannels C WITH (NOLOCK) WHERE ChannelID = X.ChannelID)"
                        + " FROM SdRoomTypes WITH (NOLOCK)"
                        + " INNER JOIN SdRooms R WITH (NOLOCK) ON R.ProductTypeID= SdRoomTypes.ProductTypeID AND R.VenueID= SdRoomTypes.VenueID"
                        + " INNER JOIN SxChannelRooms X WITH (NOLOCK) ON R.ProductID = X.ProductID AND R.VenueID= SdRoomTypes.VenueID"
                        + " INNER JOIN SdVenueChannels V WITH (NOLOCK) ON V.ChannelID = X.ChannelID and V.VenueID = SdRoomTypes.VenueID"
                        + " WHERE SdRoomTypes.VenueID=" + venueID.ToString()
                        + " GROUP BY SdRoomTypes.VenueID, SdRoomTypes.ProductTypeID, SdRoomTypes.ProductTypeName, X.ChannelID";

               // This reuses the same open connection. It only works because the first reader has
               // already been disposed, since a connection cannot hold two open readers without
               // MARS.
               using (SqlCommand oCmd = new SqlCommand(strSQL, conn))
               using (SqlDataReader drRoom = oCmd.ExecuteReader())
               {
                  while (drRoom.Read())
                  {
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
            SdlDB.WriteLog(eX, -1, SdlDB.LogType.System);
            throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", eX);
         }

         return results;
      }

      public static  bool TransmitReservations(int pVenueID)
      {
         SqlConnection conn = null;
         try
         {
            conn = SdlDB.newConnection();
            // Sets IsTransmited on, and WebUpdated off, for every booking of the venue not yet
            // transmitted. Bookings already marked are left untouched, so calling this twice has
            // no further effect.
            SqlCommand cmd = new SqlCommand("Update SdReservations Set IsTransmited=@IsTransmited,WebUpdated=@WebUpdated Where VenueID=@VenueID AND IsTransmited=@IsTransmitedWhere", conn);
            conn.Open();
            cmd.Parameters.Add("@IsTransmited", System.Data.SqlDbType.Bit).Value = true;
            cmd.Parameters.Add("@WebUpdated", System.Data.SqlDbType.Bit).Value = false;
            cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
            cmd.Parameters.Add("@IsTransmitedWhere", System.Data.SqlDbType.Bit).Value = false;
            cmd.ExecuteNonQuery();
            conn.Close();
            return true;
         }
         catch (Exception eX)
         {
            // conn is only null here if newConnection itself threw, and in that case this Close
            // raises a NullReferenceException that replaces the original error.
            conn.Close();
            SdlDB.WriteLog(eX, pVenueID, SdlDB.LogType.System);
            throw new Exception("SdlReservation : Error in Reservations table, could not Update Transmit Reservations...", eX);
         }
      }

      public static SdlReservation[] LoadGlobalGroup(int pCRS_GlobalGroupID)
      {
         SdlReservation oRes;
         SdlReservation[] reservations = null; SqlDataReader dr;
         SqlConnection conn = SdlDB.newConnection();
         try
         {
            // This matches both members of a global group and bookings whose group master ID
            // equals the given ID. Only active bookings are returned. The result is null, not an
            // empty array, when nothing matches or no booking loads.
            string strSQL = "SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE (CRS_GlobalGroupID=" + pCRS_GlobalGroupID.ToString() + "OR CRS_GroupReservationID=" + pCRS_GlobalGroupID.ToString() + ") AND IsActive=" + SdlDB.SQLBoolean(true);
            conn.Open();
            SqlCommand oCmd = new SqlCommand(strSQL, conn);
            dr = oCmd.ExecuteReader();
            while (dr.Read())
            {
               oRes = new SdlReservation();
               // Rows that fail to load are skipped silently rather than failing the whole group.
               if (oRes.load(SdlDB.SQLGetId(dr, 0)))
               {
                  addResToResArray(oRes, ref reservations);
               }
            }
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
      private static void updateAvail(int pRow_ReservationID)
      {
         // IDs of zero or below are ignored, so no lookup is made and nothing is queued.
         if (pRow_ReservationID > 0)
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
                  dateArrival = dr.IsDBNull(2) ? DateTime.Now : dr.GetDateTime(2);
                  dateDepart = dr.IsDBNull(3) ? DateTime.Now : dr.GetDateTime(3);
               }

               dr.Close();
               conn.Close();
            }
            catch (Exception eX)
            {
               conn.Close();
               SdlDB.WriteLog(eX, iVenueID, SdlDB.LogType.System);
               throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + pRow_ReservationID + ")'s details...", eX);
            }

            // If the booking row no longer exists, nothing is queued.
            if (bFound)
            {
               updateAvail(dateArrival, dateDepart, iProductID, pRow_ReservationID, iVenueID);
            }
         }
      }

      /// <summary>
      /// The new dates and product are always queued first. For an update, the stored row is read
      /// next, and the old range is queued as well if the product or either date changed, so that
      /// the room freed by the move is also refreshed.
      /// </summary>
      private void checkAvailability(bool pInsert)
      {
         updateAvail(mDateArrival, mDateDeparture, mProductID, -1, mVenueID);

         if (pInsert)
         {
            // A new booking has no previous stored state to release.
            return;
         }

         // This read must happen before the save writes the new values. Otherwise the stored row
         // already matches the members and no change is detected.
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
               SdlDB.WriteLog(eX, iVenueID, SdlDB.LogType.System);
               throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + mRow_ReservationID + ")'s details...", eX);
            }

            if (bFound)
            {
               bool bDidUpdate = false;
               if (iProductID != mProductID)
               {
                  bDidUpdate = true;
               }

               // Only calendar dates are compared, so a time-only change does not queue an update.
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
                  updateAvail(dateArrival, dateDepart, iProductID, mRow_ReservationID, mVenueID);
               }
            }
         }
      }

      /// <summary>
      /// If the original product type is known, only its product's availability is requeued for the
      /// dates. Otherwise every room type of the venue except the new one is requeued, which covers
      /// an unknown previous type. A product ID of zero or below means the type has no product for
      /// that channel and is skipped.
      /// </summary>
      public static void UpdateAvail(int pProductTypeID, int pOrigProdTypeID, DateTime pDateArrival, DateTime pDateDepart, int pVenueID, int pChannelID)
      {
         SyncType syncType = GetSyncType(pChannelID);

         if (pOrigProdTypeID > 0)
         {
            int iOldProductID = SdlRoom.getProductID(pOrigProdTypeID, pVenueID, pChannelID);
            if (iOldProductID > 0)
            {
               UpdateAvail(pDateArrival.Date, pDateDepart.Date, iOldProductID, pVenueID, syncType);
            }
         }
         else
         {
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

      public static void updateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pRow_ReservationID, int pVenueID)
      {
         // Passing false for every channel flag queues the change for all channels. The
         // reservation ID is kept on the row so the queued entry can be tied back to the booking.
         updateAvail(pStartDate, pEndDate, pProductID, pRow_ReservationID, pVenueID, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false);
      }

      public static void UpdateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pVenueID, SdlReservation.SyncType pSyncType)
      {
         // Every channel starts as already updated, and only the channel matching pSyncType is
         // cleared below. The queued row therefore reaches just that one channel. A sync type with
         // no case here leaves all flags true, and the row then targets no channel.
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

         // The reservation ID is -1 because this change is tied to a product, not to a booking.
         updateAvail(pStartDate, pEndDate, pProductID, -1, pVenueID, bUpdated_eRes, bUpdated_In1, bUpdated_Staah, bUpdated_JalvaNix, bUpdated_BookingCom, bUpdated_NBridge, bUpdated_Expedia, bUpdated_TripAdvisor, bUpdated_Agoda, bUpdated_BookingSuite, bUpdated_Sabre, bUpdated_MyAllocator, bUpdated_HostelWorld, bUpdated_AirBNB, bUpdated_Su, bUpdated_Tourvest);
      }

      /// <summary>
      /// Queues one SdAvailability row covering pStartDate to pEndDate for one product. Each
      /// Updated_* flag set to false marks a channel that still has to pick up this change, and
      /// true marks it as needing nothing. The argument order here differs from the INSERT column
      /// order (BookingSuite comes after Agoda, not after BookingCom), so match callers by
      /// parameter name, not position.
      /// </summary>
      private static void updateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pRow_ReservationID, int pVenueID, bool pUpdated_eRes, bool pUpdated_In1, bool pUpdated_Staah, bool pUpdated_JalvaNix, bool pUpdated_BookingCom, bool pUpdated_NBridge, bool pUpdated_Expedia, bool pUpdated_TripAdvisor, bool pUpdated_Agoda, bool pUpdated_BookingSuite, bool pUpdated_Sabre, bool pUpdated_MyAllocator, bool pUpdated_HostelWorld, bool pUpdated_AirBNB, bool pUpdated_Su, bool pUpdated_Tourvest)
      {
         // Do not create availability records for bookings in the past
         if (pEndDate.Date <= DateTime.Now.Date)
            return;

         SqlConnection conn = SdlDB.newConnection();
         try
         {
            SqlCommand oCmd = new SqlCommand("INSERT INTO SdAvailability (ProductID,Row_ReservationID,VenueID,StartDate,EndDate"
               + ",Updated_eRes,Updated_In1,Updated_Staah,Updated_JalvaNix,Updated_BookingCom,Updated_NBridge,Updated_Expedia,Updated_TripAdvisor,Updated_Agoda,Updated_BookingSuite,Updated_Sabre,Updated_MyAllocator,Updated_HostelWorld,Updated_AirBNB,Updated_Su,Updated_Tourvest"
               + " ) VALUES (@ProductID,@Row_ReservationID,@VenueID,@StartDate,@EndDate"
               + ",@Updated_eRes,@Updated_In1,@Updated_Staah,@Updated_JalvaNix,@Updated_BookingCom,@Updated_NBridge,@Updated_Expedia,@Updated_TripAdvisor,@Updated_Agoda,@Updated_BookingSuite,@Updated_Sabre,@Updated_MyAllocator,@Updated_HostelWorld,@Updated_AirBNB,@Updated_Su,@Updated_Tourvest)", conn);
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

            conn.Open();
            oCmd.ExecuteNonQuery();
            conn.Close();
         }
         catch (Exception eX)
         {
            conn.Close();
            SdlDB.WriteLog(eX, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not update availability", eX);
         }
      }
      #endregion Availability Rate

      public bool save()
      {
         return save(true);
      }
      /// <summary>
      /// Saving rates is on by default. The two extra flags are both passed as true.
      /// </summary>
      public bool save(bool saveRates)
      {
         return save(saveRates,true,true);
      }

   }
}
