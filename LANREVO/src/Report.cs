/*
 * Builds commission report rows from SQL Server reservation data. Each static method assembles a
 * query, binds its date and channel parameters, opens a connection from SdlDB, reads every row
 * into a struct and returns the structs in an ArrayList. The detailed method returns one
 * ReserDetails per reservation created in a caller-given date range. The summary method returns
 * ReserSummaryDetails rows per venue and channel, with commission and accommodation totals over
 * four windows that all start on the first of the current month. On failure the connection is
 * closed, the error is logged through SdlDB.WriteLog and a wrapping exception is thrown.
 */
namespace LANREVO
{
   #region Using Directives
   using System;
   using System.Data;
   using System.Collections;
   using System.Data.SqlClient;
   #endregion

   [Serializable]
   public class Report
   {
      public void doArrivalsListingReport()
      {
      }

      /// <summary>
      /// Returns one ReserDetails per reservation created between the two dates, ordered by
      /// creation time, with the channel's commission settings and name pulled by correlated
      /// subqueries. When pIsOwnWebsite is true, only reservations of pVenue on the Lordalia
      /// channel are returned. Otherwise the filter keeps reservations on any channel linked to
      /// pVenue in SdVenueChannels, without filtering the reservation's own VenueID.
      /// </summary>
      public static ArrayList GetReservationDetailsForInvoiceDetailedReport(int pVenue, DateTime pStartDate, DateTime pEndDate, bool pIsOwnWebsite)
      {
         ArrayList rd = new ArrayList();
         ReserDetails rdReserDetails;
         string MyCmd;
         SqlCommand MyCommand;
         SqlDataReader MyReader;
         SqlConnection MyConn = SdlDB.newConnection();

         // Column order fixes the reader ordinals used below: 0 ReservationID, 1
         // Row_ReservationID, 2 to 4 the channel's percentage, per-booking and monthly commission,
         // 5 AccommodationTotal, 6 channel name.
         MyCmd = "SELECT ReservationID,Row_ReservationID,(SELECT SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdReservations.ChannelID),(SELECT SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdReservations.ChannelID),(SELECT SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdReservations.ChannelID),AccommodationTotal,(SELECT Name FROM SdChannels WHERE SdChannels.ChannelID = SdReservations.ChannelID) FROM SdReservations WHERE DateCreated>=@startDate AND DateCreated<=@endDate";
         if (pIsOwnWebsite)
         {
            MyCmd += " AND VenueID = @VenueID AND ChannelID = @ChannelID";
         }
         else
         {
            MyCmd += " AND ChannelID IN (SELECT DISTINCT ChannelID FROM SdVenueChannels WHERE VenueID = @venueID)";
         }
         MyCmd += " ORDER BY DateCreated";
         try
         {
            MyConn.Open();
            MyCommand = new SqlCommand(MyCmd, MyConn);
            // Both bounds are cut to midnight and compared inclusively, so with an end day of the
            // 10th a DateCreated of the 10th at 00:00 is kept while one at 09:00 that day is not.
            MyCommand.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
            MyCommand.Parameters.Add("@endDate", SqlDbType.DateTime).Value = pEndDate.Date;
            // Bound in both branches because each filter text refers to the venue.
            MyCommand.Parameters.Add("@venueID", SqlDbType.Int).Value = pVenue;
            if (pIsOwnWebsite)
            {
               // Only the own-website filter references @ChannelID, so it is bound only in that
               // case.
               MyCommand.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.ChannelID.Lordalia;
            }

            MyReader = MyCommand.ExecuteReader();

            while (MyReader.Read())
            {
               rdReserDetails = new ReserDetails();
               rdReserDetails.ReservationID = SdlDB.SQLGetId(MyReader, 0);
               rdReserDetails.Row_ReservationID = SdlDB.SQLGetId(MyReader, 1);
               // A NULL percentage becomes 0; otherwise the float is rounded to the nearest whole
               // number with ties to even, so 12.5 gives 12 and 13.5 gives 14.
               rdReserDetails.Perc = (MyReader.IsDBNull(2) ? Convert.ToInt16(0) : Convert.ToInt16(MyReader.GetFloat(2)));
               rdReserDetails.Amount = SdlDB.SQLGetDecimal(MyReader, 3);
               rdReserDetails.MonthlyAmount = SdlDB.SQLGetDecimal(MyReader, 4);
               rdReserDetails.AccomTotal = SdlDB.SQLGetDecimal(MyReader, 5);
               rdReserDetails.ChannelName = SdlDB.SQLGetString(MyReader, 6);
               rd.Add(rdReserDetails);
            }
            // These closes run only on success; the catch block closes the connection when opening
            // or reading fails.
            MyReader.Close();
            MyConn.Close();
         }
         catch (Exception err)
         {
            MyConn.Close();
            SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            // The caught exception is kept as InnerException after it has been logged.
            throw new Exception("Could not load reservation details", err);
         }
         return rd;
      }
      /// <summary>
      /// Returns venue rows ordered by VenueID, giving commission due and accommodation totals for
      /// reservations created from the first of the current month up to each window end.
      /// pIsOwnWebsite restricts rows to the Lordalia channel; otherwise every channel that appears
      /// in SdVenueChannels with a non-null venue is included. Takes no dates from the caller: all
      /// windows derive from the current clock.
      /// </summary>
      public static ArrayList GetReservationDetailsForInvoiceReport(bool pIsOwnWebsite)
      {
         ArrayList rd = new ArrayList();
         ReserSummaryDetails rdReserDetails;
         // Every window starts on day 1 of the current month. In a month M, endOneMonth is the
         // last day of M+1, endThreeMonth the last day of M+3, endSixMonth the last day of M+4 and
         // endYear the last day of the same month a year on; DaysInMonth supplies 28 to 31 so each
         // end falls on that month's last day.
         DateTime oneMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), endOneMonth, endThreeMonth, endSixMonth, endYear;
         endOneMonth = new DateTime((oneMonth.AddMonths(1)).Year, (oneMonth.AddMonths(1)).Month, DateTime.DaysInMonth((oneMonth.AddMonths(1)).Year, (oneMonth.AddMonths(1)).Month));
         endThreeMonth = new DateTime((oneMonth.AddMonths(3)).Year, (oneMonth.AddMonths(3)).Month, DateTime.DaysInMonth((oneMonth.AddMonths(3)).Year, (oneMonth.AddMonths(3)).Month));
         endSixMonth = new DateTime((oneMonth.AddMonths(4)).Year, (oneMonth.AddMonths(4)).Month, DateTime.DaysInMonth((oneMonth.AddMonths(4)).Year, (oneMonth.AddMonths(4)).Month));
         endYear = new DateTime((oneMonth.AddYears(1)).Year, (oneMonth.AddYears(1)).Month, DateTime.DaysInMonth((oneMonth.AddYears(1)).Year, (oneMonth.AddYears(1)).Month));

         string MyCmd;
         SqlCommand MyCommand;
         SqlDataReader MyReader;
         SqlConnection MyConn = SdlDB.newConnection();


         // Each TotalDue column picks one rule per channel in priority order. A positive
         // percentage gives the venue's summed AccommodationTotal divided by 100 times that
         // percentage (2000 at 10 gives 200). Otherwise a positive per-booking amount multiplies
         // the venue's reservation count (5 bookings at 3 gives 15). Otherwise a positive monthly
         // amount is returned unchanged whatever the window's length, else 0. Sums and counts
         // cover all the venue's reservations in the window regardless of channel. The last four
         // columns repeat the plain accommodation sums.
         MyCmd = "SELECT DISTINCT VenueID,(CASE WHEN ((SELECT SdChannels.SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@oneMonth) / 100 * (SELECT SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT COUNT(SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID  AND DateCreated>=@startDate AND DateCreated<=@oneMonth) * (SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN (SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) ELSE 0 end end end) AS TotalDueOneMonth,(CASE WHEN ((SELECT SdChannels.SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@threeMonths) / 100 * (SELECT SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT COUNT(SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID  AND DateCreated>=@startDate AND DateCreated<=@threeMonths) * (SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN (SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) ELSE 0 end end end) AS TotalDueThreeMonths,(CASE WHEN ((SELECT SdChannels.SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@sixMonths) / 100 * (SELECT SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT COUNT(SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID  AND DateCreated>=@startDate AND DateCreated<=@sixMonths) * (SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN (SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) ELSE 0 end end end) AS TotalDueSixMonths,(CASE WHEN ((SELECT SdChannels.SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@year) / 100 * (SELECT SemperCommPerc FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN ((SELECT COUNT(SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID  AND DateCreated>=@startDate AND DateCreated<=@year) * (SELECT SdChannels.SemperCommAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID)) ELSE CASE WHEN ((SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) > 0) THEN (SELECT SdChannels.SemperCommMontlyAmount FROM SdChannels WHERE SdChannels.ChannelID = SdVenueChannels.ChannelID) ELSE 0 end end end) AS TotalDueYear,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@oneMonth) AS AccomTotalOneMonth,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@threeMonths) AS AccomTotalThreeMonths,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@sixMonths) AS AccomTotalSixMonths,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = SdVenueChannels.VenueID AND DateCreated>=@startDate AND DateCreated<=@year) AS AccomTotalYear FROM SdVenueChannels WHERE";
         
         // The base text ends with WHERE, so exactly one of these conditions must be appended
         // before ORDER BY.
         if (pIsOwnWebsite)
         {
            MyCmd += " ChannelID = @ChannelID";
         }
         else
         {
            MyCmd += " ChannelID IN (SELECT DISTINCT ChannelID FROM SdVenueChannels WHERE VenueID IS NOT NULL)";
         }
         MyCmd += " ORDER BY VenueID";
         try
         {
            MyConn.Open();
            MyCommand = new SqlCommand(MyCmd, MyConn);
            // The start bound is the first of the current month for every window, not a
            // caller-supplied value.
            MyCommand.Parameters.Add("@startDate", SqlDbType.DateTime).Value = oneMonth.Date;
            MyCommand.Parameters.Add("@oneMonth", SqlDbType.DateTime).Value = endOneMonth.Date;
            MyCommand.Parameters.Add("@threeMonths", SqlDbType.DateTime).Value = endThreeMonth.Date;
            MyCommand.Parameters.Add("@sixMonths", SqlDbType.DateTime).Value = endSixMonth.Date;
            MyCommand.Parameters.Add("@year", SqlDbType.DateTime).Value = endYear.Date;

            if (pIsOwnWebsite)
            {
               MyCommand.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.ChannelID.Lordalia;
            }

            MyReader = MyCommand.ExecuteReader();

            while (MyReader.Read())
            {
               rdReserDetails = new ReserSummaryDetails();
               // Ordinals follow the SELECT: 0 VenueID, 1 to 4 commission due for one, three, six
               // months and a year, 5 to 8 the matching accommodation sums. A venue linked to
               // several channels can appear on several rows, since DISTINCT only merges rows
               // whose computed values all match.
               rdReserDetails.VenueID = SdlDB.SQLGetId(MyReader, 0);
               rdReserDetails.AmountOneMonth = SdlDB.SQLGetDecimal(MyReader, 1);
               rdReserDetails.AmountThreeMonths = SdlDB.SQLGetDecimal(MyReader, 2);
               rdReserDetails.AmountSixMonths = SdlDB.SQLGetDecimal(MyReader, 3);
               rdReserDetails.AmountYear = SdlDB.SQLGetDecimal(MyReader, 4);
               rdReserDetails.AccomTotalOneMonth = SdlDB.SQLGetDecimal(MyReader, 5);
               rdReserDetails.AccomTotalThreeMonths = SdlDB.SQLGetDecimal(MyReader, 6);
               rdReserDetails.AccomTotalSixMonths = SdlDB.SQLGetDecimal(MyReader, 7);
               rdReserDetails.AccomTotalYear = SdlDB.SQLGetDecimal(MyReader, 8);
               rd.Add(rdReserDetails);
            }
            MyReader.Close();
            MyConn.Close();
         }
         catch (Exception err)
         {
            MyConn.Close();
            SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            throw new Exception("Could not load reservation summary details", err);
         }
         return rd;
      }
      /// <summary>
      /// One row of the detailed report; fields are filled from the detailed query's columns in the
      /// order listed there.
      /// </summary>
      [Serializable]
      public struct ReserDetails
      {
         public int ReservationID;
         public int Row_ReservationID;
         public decimal AccomTotal;
         public string ChannelName;
         /// <summary>
         /// Whole-number commission percentage, rounded from the channel's stored float value.
         /// </summary>
         public short Perc;
         /// <summary>
         /// Amount is the channel's per-booking commission and MonthlyAmount its monthly figure,
         /// both copied as stored.
         /// </summary>
         public decimal Amount;
         public decimal MonthlyAmount;
      }
      /// <summary>
      /// One row of the summary report; the Amount fields hold commission due and the AccomTotal
      /// fields the raw accommodation sums for the same four windows.
      /// </summary>
      [Serializable]
      public struct ReserSummaryDetails
      {
         public int VenueID;
         public decimal AmountOneMonth;
         public decimal AmountThreeMonths;
         public decimal AmountSixMonths;
         public decimal AmountYear;
         public decimal AccomTotalOneMonth;
         public decimal AccomTotalThreeMonths;
         public decimal AccomTotalSixMonths;
         public decimal AccomTotalYear;
      }
   }
}
