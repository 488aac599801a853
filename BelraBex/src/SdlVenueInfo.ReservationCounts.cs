/*
 * Reads reservation counts for the current venue from SdReservations and writes some of the
 * venue's own settings back to SdVenues. Most queries are built as SQL strings, with flags
 * formatted by DatabaseHandler.SQLBoolean and IDs concatenated in, while dates, times and text go
 * in as command parameters. Each query runs on a handler opened in a using block, and any failure
 * is logged and rethrown wrapped in an Exception naming the IDs involved. The per-product counts
 * treat 24-hour products, matched by whole days, apart from timed products, matched by date plus
 * time. The all-products methods run one grouped query through the private
 * getReservationsOnAllProducts and line its rows up with SdlCache.Products. Times left empty fall
 * back to SdlCache.ActiveVenue, so those paths need it set.
 */
using System;
using System.Collections.Generic;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlVenueInfo
    {
        /// <summary>
        /// Writes the expiry value, the three flags and DisallowUpgrade for this venue's row, and
        /// returns true only when exactly one row was updated.
        /// </summary>
        public bool saveSerial()
        {
            var ret = false;
            // Trimmed so surrounding spaces are not stored; it is sent as the @ExpiryValue
            // parameter rather than joined into the SQL text.
            var expiryValue = mExpiryValue.Trim();
            // The flags are rendered by SQLBoolean and mVenueID is appended as a number, so only
            // the expiry value needs a parameter.
            var mysqlch = "UPDATE SdVenues SET ExpiryValue=@ExpiryValue" +
                          ",IsTrail=" +
                          DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTrail) +
                          ",SuppOpt1=" +
                          DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasSupport1) +
                          ",DisallowUpgrade=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisallowUpgrade) + " WHERE VenueID=" +
                          mVenueID;
            try
            {
                using (var conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(mysqlch, null);
                    conn.AddParameter("@ExpiryValue", System.Data.DbType.String, expiryValue, System.Data.ParameterDirection.Input);
                    // A count of zero or of more than one row gives false without throwing.
                    ret = conn.ExecuteNonQuery() == 1;
                }
                // When a venue is cached, the cache is pointed at this instance so later reads of
                // ActiveVenue see the new values; this runs even when no row was updated.
                if (SdlCache.ActiveVenue != null)
                {
                    SdlCache.ActiveVenue = this;
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                // The original exception is kept as the inner exception, so callers must catch and
                // unwrap it themselves.
                throw new Exception("Could not save Venue information for VenueID=" + mVenueID, e);
            }
            return ret;
        }

        /// <summary>
        /// Gets the number of reservations on a product of a certain status
        /// </summary>
        public int CountReservationStatusOnProduct(int prodID, int resStatusID, int ignoreResID)
        {
            // Stays -1 only if the reader returns no row at all.
            Int32 ret = -1;
            // Invalid product or status IDs short-circuit to 0 without touching the database; a
            // status ID of 0 is still queried.
            if (prodID <= 0 || resStatusID < 0)
            {
                return 0;
            }

            try
            {
                // Counts active, non-no-show reservations of this venue on the product in the
                // given status, leaving out the reservation with ID ignoreResID, which lets an
                // edited reservation not count against itself.
                var strSql = "SELECT COUNT(ReservationID) FROM SdReservations " +
                                  "WHERE SdReservations.IsActive=" +
                                  DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                  " AND SdReservations.NoShow=" +
                                  DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                  " AND SdReservations.VenueID=" +
                                  VenueID + " AND ProductID=" + prodID +
                                  " AND ReservationStatusID=" +
                                  resStatusID + " AND ReservationID<>" +
                                  ignoreResID;

                using (var conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(strSql, null);
                    using (var reader = conn.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // COUNT comes back as a single value in column 0.
                            ret = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception(
                    "Could not get reservation statuses on ProductID=" +
                    prodID + " for ReservationStatusID=" +
                    resStatusID, e);
            }

            // Returns the count, or -1 if no row came back.
            return ret;
        }

        /// <summary>
        /// Method to find the total reservations on a product matching a list of products
        /// between two dates
        /// </summary>
        public Dictionary<int, int> CountReservationsOnProduct(List<int> pProductIDs, DateTime pStartDate,
            DateTime pEndDate)
        {
            // Maps each requested product ID to its count of reservations in the period.
            var resCounts = new Dictionary<int, int>();

            // A null list throws at the foreach; a repeated ID makes Dictionary.Add throw
            // ArgumentException, which is not caught here.
            foreach (var id in pProductIDs)
            {
                // The clock times come from the DateTime values themselves, so a start of 14:30
                // gives "14:30" and a midnight value gives "00:00".
                var startTime = pStartDate.ToString("HH:mm");
                var endTime = pEndDate.ToString("HH:mm");

                // Uses the five-argument overload, so no reservation is left out of the count.
                int count = CountReservationsOnProduct(pStartDate, pEndDate, startTime, endTime, id);
                resCounts.Add(id, count);
            }

            return resCounts;
        }

        /// <summary>
        /// Gets the number of reservations on a product between two dates
        /// </summary>
        public int CountReservationsOnProduct(DateTime arrive, DateTime depart, string startTime, string endTime,
            int prodID)
        {
            // Passes -1 as the reservation ID to leave out of the count.
            return CountReservationsOnProduct(arrive, depart, startTime, endTime, prodID, -1);
        }

        /// <summary>
        /// Gets the number of reservations on a product between two dates
        /// </summary>
        public int CountReservationsOnProduct(DateTime arrive, DateTime depart, string startTime, string endTime, int prodID, int ignoreResID)
        {
            Int32 count = 0;

            // The product's 24-hour flag picks both the guard below and which query is run.
            var is24 = SdhProducts.Is24Hours(prodID);

            // For 24-hour products a date at or below the SQL Server minimum (the default
            // DateTime, for example) returns 0 before any other check.
            if (is24 && (arrive <= System.Data.SqlTypes.SqlDateTime.MinValue.Value || depart <= System.Data.SqlTypes.SqlDateTime.MinValue.Value))
            {
                return count;
            }

            // Checked after the 24-hour guard, so a non-positive ID still gets the Is24Hours
            // lookup first.
            if (prodID <= 0)
            {
                return 0;
            }

            // Caller times are kept only for timed products that received both; they are trimmed
            // only when both are at least five characters long.
            if (!is24 && !String.IsNullOrEmpty(startTime) && !String.IsNullOrEmpty(endTime))
            {
                if (startTime.Length >= 5 && endTime.Length >= 5)
                {
                    startTime = startTime.Trim();
                    endTime = endTime.Trim();
                }
            }
            else
            {
                // 24-hour products and calls missing a time reach this branch; conference products
                // take the venue's CMS times, others its normal times. The 24-hour query below
                // uses only dates, so for those products these values go unused.
                if (SdhProducts.IsConference(prodID))
                {
                    startTime = SdlCache.ActiveVenue.CMSTimeArrive;
                    endTime = SdlCache.ActiveVenue.CMSTimeDepart;
                }
                else
                {
                    startTime = SdlCache.ActiveVenue.TimeArrive;
                    endTime = SdlCache.ActiveVenue.TimeDepart;
                }
            }
            try
            {
                using (var conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    string strSQL;
                    // 24-hour reservations are matched by nights: a stay counts if it departs
                    // after the first day and arrives on or before the last night.
                    if (is24)
                    {
                        strSQL = "SELECT COUNT(ReservationID) " +
                                          "FROM SdReservations " +
                                          "WHERE SdReservations.IsActive=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                          " AND SdReservations.NoShow=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                          " AND SdReservations.TempStorage=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                          " AND SdReservations.VenueID=" +
                                          VenueID +
                                          " AND DateDepart>@DateDepart AND DateArrival<=@DateArrival" +
                                          " AND Is24Hours=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                          " AND ProductID=" + prodID + " AND ReservationID<>" + ignoreResID;
                        conn.CreateCommand(strSQL, null);
                        // Only the date part is used, so an arrive of day 10 at 15:00 becomes day
                        // 10 at midnight.
                        conn.AddParameter("@DateDepart", System.Data.DbType.DateTime, arrive.Date, System.Data.ParameterDirection.Input);
                        // The last night is the day before departure; with arrive on day 10 and
                        // depart on day 12, reservations departing after day 10 and arriving by
                        // day 11 are counted, and one departing on day 10 is not.
                        conn.AddParameter("@DateArrival", System.Data.DbType.DateTime, depart.AddDays(-1).Date, System.Data.ParameterDirection.Input);
                    }
                    else
                    {
                        DateTime arrive1;
                        // Combines the arrive date with the parsed clock time, so day 10 and
                        // "14:30" give day 10 at 14:30; an unparsable time leaves midnight of that
                        // date.
                        if (DateTime.TryParse(startTime, out arrive1)) arrive1 = new DateTime(arrive.Year, arrive.Month, arrive.Day, arrive1.Hour, arrive1.Minute, arrive1.Second, arrive1.Millisecond);
                        else arrive1 = new DateTime(arrive.Year, arrive.Month, arrive.Day);

                        DateTime depart1;
                        // Same for the departure side, giving the end of the requested window.
                        if (DateTime.TryParse(endTime, out depart1)) depart1 = new DateTime(depart.Year, depart.Month, depart.Day, depart1.Hour, depart1.Minute, depart1.Second, depart1.Millisecond);
                        else depart1 = new DateTime(depart.Year, depart.Month, depart.Day);

                        // Overlap test for timed reservations: a reservation counts when its start
                        // (DateArrival plus StartTime, or DateArrival alone when StartTime is
                        // NULL) is before the window end and its end is after the window start.
                        // Both comparisons are strict, so a booking ending at 12:00 does not clash
                        // with a window starting at 12:00.
                        strSQL = "SELECT COUNT(ReservationID) " +
                                          "FROM SdReservations " +
                                          "WHERE SdReservations.IsActive=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                          " AND SdReservations.NoShow=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                          " AND SdReservations.TempStorage=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                          " AND SdReservations.VenueID=" +
                                          VenueID +
                                          " AND Is24Hours=" +
                                          DatabaseHandlers.DatabaseHandler.SQLBoolean(is24) +
                                          " AND ProductID=" + prodID + " AND ReservationID<>" + ignoreResID +
                                         " AND (CONVERT(DATETIME, (CASE WHEN StartTime IS NULL THEN (DateArrival) ELSE (DateArrival + ' ' + StartTime) END)) < @paramDateDep) AND (CONVERT(DATETIME, (CASE WHEN EndTime IS NULL THEN (DateDepart) ELSE (DateDepart + ' ' + EndTime) END)) > @paramDateArr)";
                        conn.CreateCommand(strSQL, null);
                        // @paramDateArr is the window start and @paramDateDep the window end; the
                        // SQL compares reservation ends against the first and reservation starts
                        // against the second.
                        conn.AddParameter("@paramDateArr", System.Data.DbType.DateTime, arrive1, System.Data.ParameterDirection.Input);
                        conn.AddParameter("@paramDateDep", System.Data.DbType.DateTime, depart1, System.Data.ParameterDirection.Input);
                    }
                    using (var reader = conn.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Left at 0 if the reader returns no row.
                            count = reader.GetInt32(0);
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception("Could not get reservations for ProductID=" + prodID, e);
            }

            return count;
        }

        /// <summary>
        /// Counts reservations made for a certain product type during the month and year passed
        /// </summary>
        public bool CountReservationOnProductType(int productTypeID, int month, int year, List<Int32> nonInternetBookings, List<Int32> internetBookings)
        {
            // first stays true until a product of the requested type is found, which also decides
            // whether an OR is needed before each product clause.
            var first = true;
            bool ret = false;
            int x;
            // Both lists must already hold at least 31 elements, one per day of the month at index
            // Day - 1; shorter lists throw here.
            for (x = 0; x < 31; x++)
            {
                nonInternetBookings[x] = internetBookings[x] = 0;               
            }
            try
            {
                // Selects 24-hour, active, non-temporary, non-no-show reservations of this venue
                // that touch the month. The product filter is appended below as a bracketed OR
                // list.
                var tempSQL = "SELECT DateArrival,DateDepart,WebResNumber FROM SdReservations " +
                                   "WHERE SdReservations.IsActive=" +
                                   DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                   " AND SdReservations.TempStorage=" +
                                   DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                   " AND SdReservations.VenueID=" +
                                   VenueID +
                                   " AND DateDepart>=@DateDepart" +
                                   " AND DateArrival<=@DateArrival" +
                                   " AND Is24Hours=" +
                                   DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                   " AND SdReservations.NoShow=" +
                                   DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                   " AND (";

                // Adds one ProductID clause per cached product of the requested type, giving for
                // example "(ProductID=4 OR ProductID=9)".
                foreach (var product in SdlCache.Products)
                {
                    if (product.ProductTypeID == productTypeID)
                    {
                        if (first)
                        {
                            first = false;
                            tempSQL += "ProductID=" + product.ProductID;
                        }
                        else
                        {
                            tempSQL += " OR ProductID=" + product.ProductID;
                        }
                    }
                }
                // Closes the bracket opened at the end of the base query.
                tempSQL += ")";

                // No product of this type exists, so the query would end in empty brackets; it
                // returns false with both lists already zeroed.
                if (first) return false;

                // dteFrom first serves as the month's first day for the parameters and is then
                // reused as the day cursor in the loop below.
                var dteFrom = new DateTime(year, month, 1);

                using (var conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(tempSQL, null);
                    conn.AddParameter("@DateDepart", System.Data.DbType.DateTime, dteFrom, System.Data.ParameterDirection.Input);
                    // Month end is computed as the first of the next month minus one day, so month
                    // 2 of a non-leap year gives the 28th.
                    conn.AddParameter("@DateArrival", System.Data.DbType.DateTime, dteFrom.AddMonths(1).AddDays(-1), System.Data.ParameterDirection.Input);
                    using (var reader = conn.ExecuteReader())
                    {
                        // Each reservation adds one to the day slot of every night it occupies
                        // within the month.
                        while (reader.Read())
                        {
                            var resDateArrival = reader.GetDateTime(0);
                            var resDateDepart = reader.GetDateTime(1);
                            // A reservation that arrived earlier is moved forward by whole months
                            // from the first of its arrival month until the month number matches.
                            // An arrival on 28 January with month 2 therefore starts counting on 1
                            // February.
                            if (resDateArrival.Month != month)
                            {
                                resDateArrival = new DateTime(resDateArrival.Year, resDateArrival.Month, 1);
                                resDateArrival = resDateArrival.AddMonths(1);
                                while (resDateArrival.Month != month)
                                {
                                    resDateArrival = resDateArrival.AddMonths(1);
                                }

                            }
                            // Counts nights, not days: the departure day is excluded, so arriving
                            // on the 3rd and departing on the 5th increments slots 2 and 3.
                            for (dteFrom = resDateArrival; dteFrom < resDateDepart; dteFrom = dteFrom.AddDays(1))
                            {
                                // Stops at the month boundary so stays running into the next month
                                // do not write past the month's slots.
                                if (dteFrom.Month != month) break;

                                // A NULL WebResNumber sorts the night into the non-internet list,
                                // and any value into the internet list.
                                if (reader.IsDBNull(2))
                                {
                                    nonInternetBookings[dteFrom.Day - 1]++;
                                }
                                else
                                {
                                    internetBookings[dteFrom.Day - 1]++;
                                }
                            }
                            // Set once at least one reservation row was read, whether or not it
                            // added to any slot.
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception(
                    "Could not get Internet reservations for ProductTypeID=" +
                    productTypeID, e);
            }

            return ret;
        }

        
        /// <summary>
        /// Gets the reservations on all of the products within two dates
        /// </summary>
        public List<int> CountReservationsOnAllProducts(DateTime arrive, DateTime depart, string startTime, string endTime, int ignoreResID)
        {
            // Passes an empty extra filter, so only the standard conditions apply.
            return CountReservationsOnAllProducts(arrive, depart, startTime, endTime, ignoreResID, "");
        }


        /// <summary>
        /// Gets the reservations on all of the products within two dates
        /// </summary>
        public List<int> CountReservationsOnAllProducts(DateTime arrive, DateTime depart, string startTime, string endTime, int ignoreResID,string pWhereStr)
        {
            List<Int32> ret = new List<int>();
            List<Structs.AvailableProductType> pAvailTypes = new List<Structs.AvailableProductType>();

            // Times are cut to their first five characters, so "09:30:00" becomes "09:30"; this
            // happens only when both are at least that long.
            if (startTime != null && endTime != null && startTime.Length >= 5 && endTime.Length >= 5)
            {
                startTime = startTime.Substring(0, 5).Trim();
                endTime = endTime.Substring(0, 5).Trim();
                
            }

            // Missing times take the venue's normal arrival and departure times, not the CMS
            // times. Because they are filled here, the private query sees non-empty times and
            // sends @pHasTimes as true unless the venue times are empty too.
            if (String.IsNullOrEmpty(startTime)) startTime = SdlCache.ActiveVenue.TimeArrive;
            if (String.IsNullOrEmpty(endTime)) endTime = SdlCache.ActiveVenue.TimeDepart;

            try
            {
                // Fill the list with the reservations on every product type found
                pAvailTypes = getReservationsOnAllProducts(
                    arrive, depart, startTime, endTime, ignoreResID, pWhereStr);
                bool found;
                // The result is positional: element i holds the count for SdlCache.Products[i], so
                // callers must index it against that same list.
                foreach (var pProduct in SdlCache.Products)
                {
                    found = false;
                    foreach (var pAvailType in pAvailTypes)
                    {
                        // Entries are matched on their first ProductID; an entry with a null or
                        // empty list is skipped.
                        if (!SdlCache.ListIsNullOrEmpty(pAvailType.ProductID))
                        {
                            if (pProduct.ProductID == pAvailType.ProductID[0])
                            {
                                found = true;
                                ret.Add(pAvailType.Count);
                                break;
                            }
                        }
                    }
                    // Products without a grouped row still get a slot, which keeps the list the
                    // same length as SdlCache.Products.
                    if (!found)
                    {
                        // Add a 0 indicating that there are no reservations on the product
                        ret.Add(0);
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception(
                    "Could not count reservations for all the Products from " + arrive.ToShortDateString() + " to " + depart.ToShortDateString(),
                    e);
            }
            return ret;
        }

        /// <summary>
        /// Gets the reservations on all of the products within two dates
        /// </summary>
        public List<Structs.AvailableProductType> GetReservationsOnAllProducts(DateTime arrive, DateTime depart, string startTime, string endTime, int ignoreResID, string pWhereStr)
        {
            // Same lookup as CountReservationsOnAllProducts, but returns the full entries in
            // SdlCache.Products order instead of bare counts.
            List<Structs.AvailableProductType> ret = new List<Structs.AvailableProductType>();
            List<Structs.AvailableProductType> pAvailTypes = new List<Structs.AvailableProductType>();

            // Times are cut to "HH:mm" only when both are at least five characters long.
            if (startTime != null && endTime != null && startTime.Length >= 5 && endTime.Length >= 5)
            {
                startTime = startTime.Substring(0, 5).Trim();
                endTime = endTime.Substring(0, 5).Trim();
            }

            // Empty times take the venue's normal times, so the private query gets non-empty times
            // here whenever the venue has them.
            if (String.IsNullOrEmpty(startTime)) startTime = SdlCache.ActiveVenue.TimeArrive;
            if (String.IsNullOrEmpty(endTime)) endTime = SdlCache.ActiveVenue.TimeDepart;

            try
            {
                // Fill the list with the reservations on every product type found
                pAvailTypes = getReservationsOnAllProducts(
                    arrive, depart, startTime, endTime, ignoreResID, pWhereStr);
                bool found;
                // Every cached product ends up with exactly one entry, either the grouped row for
                // it or a zero-count placeholder.
                foreach (var pProduct in SdlCache.Products)
                {
                    found = false;
                    foreach (var pAvailType in pAvailTypes)
                    {
                        if (!SdlCache.ListIsNullOrEmpty(pAvailType.ProductID))
                        {
                            if (pProduct.ProductID == pAvailType.ProductID[0])
                            {
                                found = true;
                                ret.Add(pAvailType);
                                break;
                            }
                        }
                    }
                    // The placeholder carries the product's own ID and type, so callers can read
                    // it the same way as a real row.
                    if (!found)
                    {
                        // Add an entry with a count of 0 indicating that there are no reservations on the product
                        ret.Add(new Structs.AvailableProductType
                        {
                            ProductID = new List<Int32>() { pProduct.ProductID },
                            ProductTypeID = pProduct.ProductTypeID,
                            Count = 0,
                            Rooms = new List<String>(),
                            Description = ""
                        });
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception(
                    "Could not count reservations for all the Products from " +
                    arrive.ToShortDateString() + " to " +
                    depart.ToShortDateString(),
                    e);
            }

            return ret;
        }

        private List<Structs.AvailableProductType> getReservationsOnAllProducts(DateTime arrive,
            DateTime depart, string startTime, string endTime, int ignoreResID, string pWhereStr)
        {
            // Returns one entry per product that has at least one matching reservation; products
            // with none are absent, and the public callers fill those gaps.
            List<Structs.AvailableProductType> ret = new List<Structs.AvailableProductType>();
            Structs.AvailableProductType oProductType;
            bool hasTimes = false;
            if (startTime != null && endTime != null)
            {
                hasTimes = true;
                if (startTime.Length >= 5 && endTime.Length >= 5)
                {
                    startTime = startTime.Substring(0, 5).Trim();
                    endTime = endTime.Substring(0, 5).Trim();
                }
            }
            // The earlier assignment is replaced here: times count as given only when both are
            // non-empty after trimming.
            hasTimes = !String.IsNullOrEmpty(startTime) && !String.IsNullOrEmpty(endTime);

            // The defaults are applied after hasTimes is fixed, so @pHasTimes still shows whether
            // the caller supplied times even though the parameters are never empty.
            if (String.IsNullOrEmpty(startTime)) startTime = SdlCache.ActiveVenue.TimeArrive;
            if (String.IsNullOrEmpty(endTime)) endTime = SdlCache.ActiveVenue.TimeDepart;

            try
            {
                // Joins reservations to products and product types and counts reservations per
                // product; the GROUP BY at the end makes one row per product.
                var strSQL =  "SELECT P.ProductID, P.ProductTypeID, COUNT(ReservationID) AS ResersOnProduct " +
                                           "FROM SdReservations R, SdlProducts P, SdlProductTypes PT " +
                                           "WHERE R.ProductID = P.ProductID AND PT.ProductTypeID = P.ProductTypeID";
                // The extra filter is appended right after the join conditions, so a non-empty
                // value must start with a space and AND. A null value throws at Trim.
                if (!String.IsNullOrEmpty(pWhereStr.Trim()))
                {
                    strSQL += pWhereStr;
                }
                
                // 24-hour reservations count when they depart after the start date and arrive by
                // the day before the end date. Timed reservations are tested case by case on how
                // their dates meet the requested dates: stays spanning, inside or equal to the
                // range count on dates alone, while ones starting or ending on a boundary day also
                // compare StartTime or EndTime. The time bound is @pTimeArr or @pTimeDepart when
                // @pHasTimes is true; otherwise a subquery takes the venue's CMS times for
                // conference product types and its normal times for the rest.
                strSQL += " AND R.IsActive = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                       " AND R.NoShow = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                       " AND R.TempStorage = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                       " AND R.VenueID = " + VenueID + " AND R.ReservationID <> " + ignoreResID +
                       " AND P.ProductID IS NOT NULL AND ( "+ 

                       "(R.Is24Hours=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                       " AND R.DateDepart > @pDateArr AND R.DateArrival<=DATEADD(D,-1,@pDateDep)) OR " +

                       "(R.Is24Hours=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                       " AND ( " +
                       "(R.DateArrival = R.DateDepart AND R.DateArrival = @pDateArr AND R.DateDepart = @pDateDep AND"+
	                   " (R.EndTime >= (CASE WHEN (" +DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeArr ELSE"+
		               " (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference +") THEN V.CMSTimeArrive ELSE V.TimeArrive end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end)"+
	                   " AND R.StartTime <= (CASE WHEN ("+DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeDepart ELSE"+
		               " (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+") THEN V.CMSTimeDepart ELSE V.TimeDepart end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))"+
                    " OR (R.DateArrival = R.DateDepart AND R.DateArrival = @pDateArr AND R.DateArrival <> @pDateDep AND (R.EndTime > (CASE WHEN ("+DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeArr ELSE (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+") THEN V.CMSTimeArrive ELSE V.TimeArrive end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))) " +
                    " OR (R.DateArrival = R.DateDepart AND R.DateArrival = @pDateDep AND R.DateArrival <> @pDateArr AND (R.StartTime < (CASE WHEN ("+DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeDepart ELSE (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+") THEN V.CMSTimeDepart ELSE V.TimeDepart end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))) " +

                    " OR ((R.DateArrival < @pDateArr AND R.DateDepart > @pDateDep) OR (R.DateArrival > @pDateArr AND R.DateDepart < @pDateDep) OR (R.DateArrival <> R.DateDepart AND R.DateArrival = @pDateArr AND R.DateDepart = @pDateDep)" +
                    " OR (R.DateArrival > @pDateArr AND R.DateArrival < @pDateDep AND R.DateDepart > @pDateDep) OR (R.DateArrival < @pDateArr AND R.DateDepart > @pDateArr AND R.DateDepart < @pDateDep)) " +
                    " OR (R.DateArrival = @pDateArr AND R.DateArrival = @pDateDep AND R.DateDepart <> @pDateArr AND (R.StartTime < (CASE WHEN ("+DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeDepart ELSE (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+") THEN V.CMSTimeDepart ELSE V.TimeDepart end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))) " +
                    " OR (R.DateArrival <> @pDateArr AND R.DateArrival = @pDateDep AND R.DateDepart <> @pDateArr AND R.DateDepart <> @pDateDep AND (R.StartTime < (CASE WHEN ("+DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeDepart ELSE (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+") THEN V.CMSTimeDepart ELSE V.TimeDepart end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))) " +
                    " OR (R.DateArrival = @pDateArr AND R.DateArrival <> @pDateDep AND R.DateDepart <> @pDateArr AND R.DateDepart <> @pDateDep) " +
                    " OR (R.DateDepart = @pDateArr AND R.DateDepart = @pDateDep AND R.DateArrival <> @pDateArr AND R.DateArrival <> @pDateDep AND (R.EndTime > (CASE WHEN ("+
		               DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+ " = @pHasTimes) THEN @pTimeArr ELSE (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+")"+
		               " THEN V.CMSTimeArrive ELSE V.TimeArrive end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))) " +
                    " OR (R.DateDepart <> @pDateArr AND R.DateDepart = @pDateDep AND R.DateArrival <> @pDateArr AND R.DateArrival <> @pDateDep) " +
                    " OR (R.DateDepart = @pDateArr AND R.DateDepart <> @pDateDep AND R.DateArrival <> @pDateArr AND R.DateArrival <> @pDateDep AND (R.EndTime > (CASE WHEN ("+
   		               DatabaseHandlers.DatabaseHandler.SQLBoolean(true)+" = @pHasTimes) THEN @pTimeArr ELSE (SELECT CASE WHEN (PT.ProductTypeType = "+(int)SdlEnums.EProductType.Conference+")"+
		               " THEN V.CMSTimeArrive ELSE V.TimeArrive end AS timeArr FROM SdVenues V WHERE V.VenueID = "+VenueID+") end))))" +
                    "))" +
                       ")"+
                " GROUP BY P.ProductID, P.ProductTypeID";
                using (var conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(strSQL, null);
                    // The full DateTime values are passed, so a time part on arrive or depart
                    // affects the equality tests on DateArrival and DateDepart.
                    conn.AddParameter("@pDateArr", System.Data.DbType.DateTime, arrive, System.Data.ParameterDirection.Input);
                    conn.AddParameter("@pDateDep", System.Data.DbType.DateTime, depart, System.Data.ParameterDirection.Input);
                    // Tells the SQL whether to use the supplied times or look up the venue
                    // defaults for each product type.
                    conn.AddParameter("@pHasTimes", System.Data.DbType.Boolean, hasTimes, System.Data.ParameterDirection.Input);
                    // Times go in as strings such as "09:30" and are compared with the
                    // reservations' StartTime and EndTime columns.
                    conn.AddParameter("@pTimeArr", System.Data.DbType.String, startTime, System.Data.ParameterDirection.Input);
                    conn.AddParameter("@pTimeDepart", System.Data.DbType.String, endTime, System.Data.ParameterDirection.Input);

                    using (var reader = conn.ExecuteReader())
                    {
                        // Created once, before the loop, so every returned entry refers to this
                        // same empty Rooms list.
                        List<String> Rooms = new List<String>();
                        while (reader.Read())
                        {
                            oProductType = new Structs.AvailableProductType();
                            oProductType.ProductID = new List<int>();
                            // Each entry holds a single product ID in a list, matching the shape
                            // used by GetAvailWizardProductTypes.
                            oProductType.ProductID.Add(conn.SQLGetId(reader, 0));
                            oProductType.ProductTypeID = conn.SQLGetId(reader, 1);
                            oProductType.Count = reader.GetInt32(2);
                            oProductType.Rooms = Rooms;
                            oProductType.Description = "";
                            ret.Add(oProductType);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception(
                    "Could not count reservations for all the Products from " +
                    arrive.ToShortDateString() + " to " +
                    depart.ToShortDateString(),
                    e);
            }

            return ret;
        }

        /// <summary>
        /// Get reservation wizard product types and their counts from beginning to end time
        /// </summary>
        public List<Structs.AvailableProductType> GetAvailWizardProductTypes(DateTime pStartDate, DateTime pEndDate, bool pIs24Hours)
        {
            // Lists accommodation product types that have free products in the period, grouping
            // the free products under their type.
            Int32 productTypeID = 0;
            Int32 productID = 0;
            string pName = "";
            string pDescription = "";
            List<Structs.AvailableProductType> ret = new List<Structs.AvailableProductType>();
            try
            {
                // AvailableProductType is a struct, so its fields are set one by one here and a
                // copy is stored on each Add.
                Structs.AvailableProductType PTypesInfo;
                PTypesInfo.ProductID = new List<Int32>();
                PTypesInfo.Count = 0;
                PTypesInfo.Rooms = new List<string>();
                PTypesInfo.Description = "";
                // -1 marks that no type has been collected yet.
                PTypesInfo.ProductTypeID = -1;
                // Selects active, visible accommodation products of this venue whose type is
                // active and matches pIs24Hours, leaving out any product with an overlapping
                // non-conference reservation. Rows are sorted by ProductTypeID so each type's
                // products arrive together.
                string strSQL = "SELECT P.ProductID, P.ProductTypeID, P.Name, PT.Description FROM SdlProducts P" +
                    string.Format(" INNER JOIN SdlProductTypes PT ON PT.ProductTypeID=P.ProductTypeID AND PT.ProductTypeType={0} AND PT.VenueID=@VenueID AND PT.Is24Hours=@Is24Hours AND PT.IsActive={1}",
                    (Int32)SdlEnums.EProductType.Accommodation, DatabaseHandlers.DatabaseHandler.SQLBoolean(true)) +
                                " WHERE P.VenueID = @VenueID AND P.IsActive = " +
                                DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                " AND P.IsHidden = " +
                                DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                " AND P.ProductID NOT IN (SELECT SdReservations.ProductID FROM SdReservations " +
                                                "WHERE SdReservations.DateDepart > @DateDepart AND SdReservations.DateArrival <= @DateArrival AND SdReservations.VenueID = @VenueID" +
                                                " AND SdReservations.Is24Hours=@Is24Hours AND SdReservations.TempStorage = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                                " AND SdReservations.NoShow = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                                " AND SdReservations.IsActive = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                                " AND SdReservations.IsConference = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ")" +
                    string.Format(" AND P.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = {0} AND SdlProductTypes.VenueID = @VenueID AND SdlProductTypes.Is24Hours=@Is24Hours AND SdlProductTypes.IsActive = {1})",
                                    (Int32)SdlEnums.EProductType.Accommodation, DatabaseHandlers.DatabaseHandler.SQLBoolean(true)) +
                                " ORDER BY P.ProductTypeID";

                using (var conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(strSQL, null);
                    // A product is busy when a reservation departs after the start date and
                    // arrives on or before the last night; with start on day 10 and end on day 12,
                    // that is any stay covering night 10 or 11.
                    conn.AddParameter("@DateDepart", System.Data.DbType.DateTime, pStartDate.Date, System.Data.ParameterDirection.Input);
                    // The day before the end date is the last night used, as in the 24-hour count
                    // query.
                    conn.AddParameter("@DateArrival", System.Data.DbType.DateTime, pEndDate.AddDays(-1).Date, System.Data.ParameterDirection.Input);
                    conn.AddParameter("@VenueID", System.Data.DbType.Int32, VenueID, System.Data.ParameterDirection.Input);
                    conn.AddParameter("@Is24Hours", System.Data.DbType.Boolean, pIs24Hours, System.Data.ParameterDirection.Input);
                    using (var reader = conn.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            productID = conn.SQLGetId(reader, 0);
                            productTypeID = conn.SQLGetId(reader, 1);
                            pName = conn.SQLGetString(reader, 2);
                            pDescription = conn.SQLGetString(reader, 3);
                            // A change of type ends the current group, which is stored before the
                            // fields are reset for the next type.
                            if (PTypesInfo.ProductTypeID > 0 && PTypesInfo.ProductTypeID != productTypeID)
                            {
                                ret.Add(PTypesInfo);
                                // Fresh lists are needed because the stored copy still refers to
                                // the old ones; clearing or reusing them would change the entry
                                // already added.
                                PTypesInfo.ProductID = new List<Int32>();
                                PTypesInfo.Count = 0;
                                PTypesInfo.Rooms = new List<string>();
                                PTypesInfo.Description = "";
                                PTypesInfo.ProductTypeID = -1;
                            }
                            // Count ends up equal to the number of free products in the group, and
                            // Description takes the type description of the last row read.
                            PTypesInfo.ProductID.Add(productID);
                            PTypesInfo.Count++;
                            PTypesInfo.Rooms.Add(pName);
                            PTypesInfo.Description = pDescription;
                            PTypesInfo.ProductTypeID = productTypeID;
                        }
                        // Stores the last group, which no type change follows; with no rows,
                        // nothing is added and the result is empty.
                        if (PTypesInfo.ProductTypeID > 0)
                        {
                            ret.Add(PTypesInfo);
                        }
                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception(
                    "Could not count product types",
                    e);
            }

            return ret;
        }

    }
}
