/*
 * Reservation queries and actions: listing open reservations and current conferences, replacing a
 * reservation's per-day rates and recharging it, moving temporary bookings into free rooms,
 * building the outstanding balance report, working out deposit amounts, and reporting Booking.com
 * events. Most methods open a handler from DatabaseHandler.GetDatabaseHandler inside a using
 * block, build SQL text, bind parameters and read rows through the handler's SQLGet helpers.
 * AvailabilityString supplies the overlap clause for getFirstAvailRoom, which
 * DoAutoMoveTempBookings uses to pick a room for each temporary booking. CanReportToBookingCom
 * holds the timing and channel rules for ReportToBookingCom; CheckCCReported and SetCCReported
 * make CancelDueToInvalidCC depend on an earlier CCInvalid report. Most methods log exceptions and
 * return an empty or default result; getFirstAvailRoom instead logs and rethrows.
 */
namespace BelraBex
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using Base;
    using DatabaseHandlers;
    using DatabaseHandlers.DatabaseInterface;
    using Microsoft.CSharp.RuntimeBinder;
    using SBase;
    using LANREVO;

    public partial class SdhReservation
    {  
        /// <summary>
        /// Gets the IDs of all active reservations whose status is neither 5 nor 3
        /// </summary>
        /// <returns></returns>
        public static List<int> GetOpenResers()
        {
            // The list starts empty and is returned even if the query fails, so callers get an
            // empty or partly filled list rather than an exception.
            List<int> ret = new List<int>();
            try
            {
                // The status values 3 and 5 are compared as raw integers, and the active flag is
                // written into the SQL text through SQLBoolean rather than bound as a parameter.
                // The table name comes from SdlCache.GetSharedTableName.
                string cmd = "SELECT ReservationID FROM " + SdlCache.GetSharedTableName("SdReservations") + " WHERE ReservationStatusID <> 5 AND ReservationStatusID <> 3 AND SdReservations.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                using (IDatabase dh = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    dh.CreateCommand(cmd, null);
                    using (System.Data.Common.DbDataReader dr = dh.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                int resID = dh.SQLGetId(dr, 0);
                                // Only positive IDs are kept, so a row whose ID reads as zero or
                                // negative from SQLGetId is skipped.
                                if (resID > 0)
                                {
                                    ret.Add(resID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and not rethrown, so the IDs read before the failure are still
                // returned.
                Utils.WriteLog(exc, Utils.LogType.Exception);
            }
            return ret;
        }

        public static List<Structs.ConfListStruct> GetActiveConferences()
        {
            // Each entry holds the reservation ID, the group name, and arrival and departure
            // already formatted as display text.
            List<Structs.ConfListStruct> ret = new List<Structs.ConfListStruct>();
            try
            {
                // Only conference reservations that are not conference rooms, are active, and
                // depart today or later are selected. Conferences departing today still appear
                // because the comparison is >= against midnight today.
                string cmd = "SELECT ReservationID,GroupName,DateArrival,DateDepart FROM SdReservations WHERE IsConference=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND DateDepart>=@DateDepart";
                using (IDatabase dh = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    dh.CreateCommand(cmd, null);
                    // DateTime.Today carries no time part, so the filter compares against the
                    // start of the current day.
                    dh.AddParameter("@DateDepart", System.Data.DbType.DateTime, DateTime.Today, System.Data.ParameterDirection.Input);
                    using (System.Data.Common.DbDataReader dr = dh.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                Structs.ConfListStruct cl = new Structs.ConfListStruct();
                                cl.ReservationID = dh.SQLGetId(dr, 0);
                                cl.GroupName = dh.SQLGetString(dr, 1);
                                // The dates are turned into strings here in "dd MMMM yyyy" format,
                                // so the month name follows the current culture. Callers receive
                                // text, not DateTime values.
                                cl.DateArrival = dh.SQLGetDateTime(dr, 2).ToString("dd MMMM yyyy");
                                cl.DateDepart = dh.SQLGetDateTime(dr, 3).ToString("dd MMMM yyyy");
                                ret.Add(cl);
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Exception);
            }
            return ret;
        }

        public static Structs.ResponseStruct DoResDayRates(int pReservationID, List<ReservationRates> pDayRates, string pActiveTerminalNo, int pActiveUserID)
        {
            // The response starts as a failure with empty texts. Result becomes true only after
            // the reservation saves. If pDayRates is null, the method does nothing and returns
            // this failure response.
            Structs.ResponseStruct ret = new Structs.ResponseStruct();
            ret.ID = pReservationID;
            ret.Result = false;
            ret.CaptionText = string.Empty;
            ret.MessageText = string.Empty;

            // The reservation is loaded first so its current rates can be compared with the new
            // list before they are overwritten.
            SdhReservation res = new SdhReservation(pReservationID);
            if (pDayRates != null)
            {
                // Reversal work is collected during the comparison and applied only afterwards, so
                // no transactions are cancelled while the old and new rates are still being
                // compared.
                List<Structs.TransactionsReversalDetail> transCancelWork = new List<Structs.TransactionsReversalDetail>();
                // A null rate list means the reservation had no day rates before. Each new rate is
                // then only logged as added, and the accommodation reversal further down handles
                // the existing charges.
                if (res.ReservationRates == null)
                {
                    foreach (ReservationRates r in pDayRates)
                    {
                        SdlActivityLog.AddActivity("Day rate added for " + r.Date.ToString("dd MMMM yyyy") + " - " + r.RateName + " for " + r.Adults.ToString() + " adults and " + (r.Child1 + r.Child2 + r.Child3).ToString() + " children.", Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                    }
                }
                else
                {
                    // Each new rate is matched with the first old rate on the same calendar date.
                    // New dates with no old rate, and old dates missing from the new list, queue
                    // no reversal. An empty but non-null old list also queues nothing and skips
                    // the reversal below.
                    foreach (ReservationRates r in pDayRates)
                    {
                        foreach (ReservationRates oldrate in res.ReservationRates)
                        {
                            if (r.Date.Date == oldrate.Date.Date)
                            {
                                // A date counts as unchanged only if the rate name, the custom
                                // rate and all four pax counts match and RateChanged is false.
                                // RateChanged alone therefore forces the date through the
                                // rate-change branch below.
                                if (r.RateNameID == oldrate.RateNameID && r.CustomRateID == oldrate.CustomRateID && r.RateChanged == false && r.Adults == oldrate.Adults && r.Child1 == oldrate.Child1 && r.Child2 == oldrate.Child2 && r.Child3 == oldrate.Child3)
                                {
                                    //nothing could have changed no change needed
                                    break;
                                }
                                // A different rate name or custom rate, or the RateChanged flag,
                                // queues a reversal of that date's day-rate transactions. For
                                // example, an old 1 March rate with RateNameID 4 replaced by
                                // RateNameID 6 queues a "Day rates were changed." reversal for 1
                                // March.
                                if (r.RateNameID != oldrate.RateNameID || r.CustomRateID != oldrate.CustomRateID || r.RateChanged == true)
                                {
                                    transCancelWork.Add(new Structs.TransactionsReversalDetail
                                    {
                                        ReservationID = oldrate.ReservationID,
                                        Reason = "Day rates were changed.",
                                        Date = oldrate.Date
                                    });
                                    SdlActivityLog.AddActivity("Day rate changed from " + oldrate.RateName + " to " + r.RateName + " for " + r.Date.ToString("dd MMMM yyyy") + " for " + r.Adults.ToString() + " adults and " + (r.Child1 + r.Child2 + r.Child3).ToString() + " children.", Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                                }
                                else if (r.Adults != oldrate.Adults || r.Child1 != oldrate.Child1 || r.Child2 != oldrate.Child2 || r.Child3 != oldrate.Child3)
                                {
                                    transCancelWork.Add(new Structs.TransactionsReversalDetail
                                    {
                                        ReservationID = oldrate.ReservationID,
                                        Reason = "Day rates pax was changed.",
                                        Date = oldrate.Date
                                    });
                                    SdlActivityLog.AddActivity("Day rate pax was changed to " + r.Adults.ToString() + " adults and " + (r.Child1 + r.Child2 + r.Child3).ToString() + " children for " + r.RateName + " for " + r.Date.ToString("dd MMMM yyyy"), Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                                }
                                // The inner loop stops after the first old rate on the matching
                                // date, so duplicate old entries for one date are never examined.
                                break;
                            }                            
                        }
                    }
                }

                // Per-date reversals take priority. The whole-accommodation reversal runs only
                // when no date was queued, no old rates existed, and the new list is not empty.
                if (transCancelWork.Count > 0)
                {
                    foreach (Structs.TransactionsReversalDetail trd in transCancelWork)
                    {
                        SdhTransaction.CancelDayRateTransactionsForDate(trd.ReservationID, trd.Date, trd.Reason, pActiveUserID);
                    }
                }
                else if (res.ReservationRates == null && pDayRates.Count > 0)
                {
                    //explicitly reverse accommodation transactions
                    List<string> errors;
                    // This reverses the accommodation charges made before any per-day rates
                    // existed, so the new day rates can be charged without those charges also
                    // standing.
                    SdhTransaction.ReverseAccom(res ,out errors, "Per Day rates changed", pActiveUserID, true);
                }

                // The new list replaces the old one completely before saving, so dates left out of
                // pDayRates are dropped from the reservation.
                res.ReservationRates = pDayRates;
                if (res.Save(pActiveUserID))
                {
                    ret.Result = true;
                    //add transactions for the rates
                    if (SdlCache.ActiveVenue.AutomateTransactions(res) != 0)
                    {
                        // A negative GroupReservationFolio sends the reservation down the
                        // single-reservation path. Any other value charges the whole group through
                        // its folio.
                        if (res.GroupReservationFolio < 0)
                        {
                            SdhTransactionGenerate tr = new SdhTransactionGenerate(pActiveTerminalNo);
                            // ChargeReservation regenerates the charges for this reservation from
                            // its saved rates. The returned list is inspected below for days that
                            // got no price.
                            List<SdhTransaction> tempTrans = tr.ChargeReservation(res, true, res.RateNameID, pActiveUserID, true, true);

                            // Complimentary reservations are not checked for missing rates, since
                            // their charges are not reported as missing rates here.
                            if (res.ResTypeID != (int)Enums.ReservationType.Complimentary)
                            {
                                if (tempTrans != null)
                                {
                                    bool noRatesFound = false;
                                    string noRates = "No rate has been defined for the following:\n";
                                    for (int i = 0; i < tempTrans.Count; i++)
                                    {
                                        // A generated transaction with a zero amount means no rate
                                        // was found for that day and product. For example, a zero
                                        // charge on 2 March adds a line with that date and the
                                        // product's name and description.
                                        if (tempTrans[i].Amount == decimal.Zero)
                                        {
                                            noRatesFound = true;
                                            noRates += "\n" + tempTrans[i].DateEffective.ToString("dd MMMM yyyy") + " - " + SdhProducts.GetProductName(tempTrans[i].ProductID) + " - " + SdhProducts.GetProductDescription(tempTrans[i].ProductID);
                                        }
                                    }
                                    if (noRatesFound)
                                    {
                                        // The missing-rate list goes back only as message text.
                                        // Result stays true, because the save has already
                                        // succeeded.
                                        ret.MessageText = noRates;
                                        ret.CaptionText = "Rates";
                                    }
                                }
                            }
                        }
                        else
                        {
                            //group
                            SdhTransactionGenerate tgen = new SdhTransactionGenerate(pActiveTerminalNo);
                            // Group charging is keyed by the group folio and the reservation's
                            // ChargeMaster and arrival date. The missing-rate check done for
                            // single reservations is not done here.
                            tgen.ChargeGroupReservations(res.GroupReservationFolio, res.ChargeMaster, pActiveUserID, res.DateArrival);
                        }
                    }
                }
            }
            return ret;
        }

        ///<summary>Auto Move Temporary Bookings upon Revenue Day</summary>
        public static void DoAutoMoveTempBookings(int pActiveUserID)
        {
            try
            {
                // The empty instance is only used to call Load with a custom WHERE clause.
                SdhReservation r = new SdhReservation();
                // DATEADD(dd, DATEDIFF(dd, 0, GETDATE()), 0) cuts the server's current time to
                // midnight, so temporary bookings arriving today or later qualify. Ordering by
                // arrival gives earlier arrivals the first pick of free rooms.
                List<SdhReservation> tempRes = r.Load(string.Format("WHERE TempStorage ={0} AND DateArrival >= DATEADD(dd, DATEDIFF(dd, 0, GETDATE()), 0) ORDER BY DateArrival ASC", DatabaseHandlers.DatabaseHandler.SQLBoolean(true)), null);
                if (!SdlCache.ListIsNullOrEmpty<SdhReservation>(tempRes))
                {
                    for (int i = 0; i < tempRes.Count; i++)
                    {
                        SdhReservation curTres = tempRes[i];
                        // The room type of the booking's current product decides which rooms are
                        // candidates.
                        int pTypeID = SdlCache.getProductTypeID(curTres.ProductID);
                        // A free room of that type for the booking's dates is looked up; -1 means
                        // none was found and the booking stays in temporary storage.
                        int availRoom = getFirstAvailRoom(pTypeID,curTres.DateArrival,curTres.DateDeparture);
                        string error;
                        string errorCap;
                        // The short-circuit means MoveReservationTo is only tried when a room
                        // exists. The error outputs are not used, so a failed move is silently
                        // skipped.
                        if (availRoom > 0 && MoveReservationTo(ref curTres, availRoom, true, out error, out errorCap, false, pActiveUserID))
                        {
                            // Accommodation is allocated to the new room only after the move
                            // succeeded.
                            SdhTransaction.AllocateAccommodation(curTres.ReservationID, availRoom, pActiveUserID);
                            // AvailabilityString ignores TempStorage bookings, so clearing the
                            // flag and saving is what makes this booking occupy its room when
                            // later bookings in the loop are placed.
                            curTres.IsTempStorage = false;
                            curTres.Save(pActiveUserID);
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                // The try block wraps the whole loop, so one exception stops the remaining
                // bookings from being processed in this run.
                SBase.Utils.WriteLog(exc, Utils.LogType.Exception);
            }
        }

        /// <summary>
        /// Get the first available room for a period
        /// </summary>
        /// <returns>an integer - ProductID</returns>
        public static int getFirstAvailRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture)
        {
            // -1 is returned when no product of the type is free for the whole period.
            int firstAvail = -1;
            try
            {
                //note the first and last move dates are not included as the guest will move within these dates
                string cmd = "SELECT TOP 1 ProductID FROM SdlProducts (NOLOCK) WHERE ProductTypeID=" + pProductTypeID.ToString() + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " + AvailabilityString() + ")";

                // This condition is added after the subquery's closing bracket, so it filters the
                // candidate products, not the reservations.
                cmd += " AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

                // With TOP 1, sorting by ProductID ascending returns the lowest-numbered free
                // product.
                cmd += " ORDER BY ProductID ASC";

                using (IDatabase dh = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    dh.CreateCommand(cmd, null);
                    // Only the date parts are bound, so times of day on the arrival and departure
                    // are ignored.
                    dh.AddParameter("@StartDate", System.Data.DbType.DateTime, pArrival.Date, System.Data.ParameterDirection.Input);
                    dh.AddParameter("@EndDate", System.Data.DbType.DateTime, pDeparture.Date, System.Data.ParameterDirection.Input);
                    using (System.Data.Common.DbDataReader dr = dh.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            firstAvail = dh.SQLGetId(dr, 0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SBase.Utils.WriteLog(exc, Utils.LogType.Exception);
                // Unlike most methods here, the failure is logged and then rethrown wrapped in a
                // new exception, so callers must handle it.
                throw new Exception("SdlRoom : Error in Products table, could not get First Available Room...", exc);
            }
            return firstAvail;
        }

        /// <summary>
        /// Availability clause for active, non temporary, non no-show reservations overlapping @StartDate and @EndDate
        /// </summary>
        /// <returns></returns>
        public static string AvailabilityString()
        {
            // The overlap test is half-open: a stay overlaps when it departs after @StartDate and
            // arrives before @EndDate. For example, an existing stay from the 10th to the 12th
            // does not block a new stay from the 12th to the 14th, because 12 > 12 is false.
            return "DateDepart>@StartDate AND DateArrival<@EndDate AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND TempStorage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND NoShow=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
        }

        public static List<Structs.OutstandingBalanceReportData> GetOutstandingBalanceReportData(DateTime pStartDate, DateTime pEndDate, int pReservationStatusID)
        {
            List<Structs.OutstandingBalanceReportData> rdList = new List<Structs.OutstandingBalanceReportData>();
            try
            {
                // Each row carries the room name and description, the guest name, the account
                // name, a conference flag set when either IsConference or IsConfRoom is true, and
                // a group flag set when Group_ReservationID is not null. Unlike
                // AvailabilityString, both range ends are inclusive, so stays that only touch the
                // range are included.
                string cmd = "SELECT ReservationID,(SELECT Name + ' -  ' + Description FROM SdlProducts WITH (NOLOCK) WHERE (ProductID = RES.ProductID)),DateArrival,DateDepart,(SELECT TOP (1) ISNULL(Firstname,'') + ' - ' + ISNULL(Lastname,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE (ContactID = RES.ContactID)),(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE (AccountID = RES.Other_AccountID)),(CASE WHEN ((IsConference = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") OR (IsConfRoom = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")) THEN (select " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") ELSE (select " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") END),(CASE WHEN (Group_ReservationID IS NOT NULL) THEN (select " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") ELSE (select " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") END) FROM SdReservations RES WITH (NOLOCK) WHERE DateArrival <= @DateDepart AND DateDepart >= @DateArrival";

                // Passing -1 as the status returns reservations of every status.
                if (pReservationStatusID != -1)
                {
                    cmd += " AND ReservationStatusID=" + pReservationStatusID.ToString();
                }

                using (IDatabase dh = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    dh.CreateCommand(cmd, null);
                    dh.AddParameter("@DateArrival", System.Data.DbType.DateTime, pStartDate.Date, System.Data.ParameterDirection.Input);
                    dh.AddParameter("@DateDepart", System.Data.DbType.DateTime, pEndDate.Date, System.Data.ParameterDirection.Input);
                    // A timeout of 0 lets the report query run without a command time limit.
                    dh.SetCommandTimeout(0);
                    using (System.Data.Common.DbDataReader dr = dh.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            Structs.OutstandingBalanceReportData rd = new Structs.OutstandingBalanceReportData();
                            rd.ReservationID = dh.SQLGetId(dr, 0);
                            rd.ProductName = dh.SQLGetString(dr, 1);
                            rd.DateArrival = dh.SQLGetDateTime(dr, 2);
                            rd.DateDepart = dh.SQLGetDateTime(dr, 3);
                            rd.GuestName = dh.SQLGetString(dr, 4);
                            rd.Company = dh.SQLGetString(dr, 5);
                            // NULL flags read as false; otherwise the column value is converted
                            // with Convert.ToBoolean.
                            rd.IsConference = dr.IsDBNull(6) ? false : Convert.ToBoolean(dr[6]);
                            rd.IsGroup = dr.IsDBNull(7) ? false : Convert.ToBoolean(dr[7]);
                            rdList.Add(rd);
                        }
                    }
                }

                // Balances are worked out per reservation after the reader is closed, one call for
                // each row.
                if (!SdlCache.ListIsNullOrEmpty<Structs.OutstandingBalanceReportData>(rdList))
                {
                    //calc balances
                    for (int i = 0; i < rdList.Count; i++)
                    {
                        Structs.OutstandingBalanceReportData rd = rdList[i];
                        if (rdList[i].IsConference)
                        {
                            // Conference rows use the conference balance calculation. Both
                            // balances are filled through ref into the local copy rd.
                            SdhTransaction.CalcReservationBalanceOnConf(rdList[i].ReservationID, ref rd.BalanceGuest, ref rd.BalanceCompany);
                        }
                        else
                        {
                            // All other rows use the normal balance calculation, with the group
                            // flag passed so group billing can be taken into account.
                            SdhTransaction.CalcReservationBalance(rdList[i].ReservationID, ref rd.BalanceGuest, ref rd.BalanceCompany, rdList[i].IsGroup);
                        }

                        if (rd.BalanceGuest > 0 || rd.BalanceCompany > 0)
                        {
                            // Writing rd back stores the balances that were filled in through ref
                            // in the list entry.
                            rdList[i] = rd;
                        }
                        else
                        {
                            // Rows with no positive guest or company balance are removed; a row
                            // with BalanceGuest 0 and BalanceCompany -50, for example, is dropped.
                            // Stepping i back by one keeps the loop from skipping the item that
                            // moved into this slot.
                            rdList.Remove(rdList[i]);
                            i--;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // On failure the list is returned as built so far, so it can hold unfiltered rows
                // without balances.
                SBase.Utils.WriteLog(exc, Utils.LogType.Exception);
            }
            return rdList;
        }

        /// <summary>
        /// Gets the Room Name for Reservation ID provided
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        /// <returns>Room Name</returns>
        public static string GetRoomName(int pResID)
        {
            string result = string.Empty;
            // Non-positive IDs return an empty string without touching the database.
            if (pResID <= 0)
            {
                return result;
            }
            try
            {
                // The room name is read from the product linked to the reservation. An unknown
                // reservation gives no row and leaves the result empty.
                string cmd = "SELECT SdlProducts.Name FROM SdlProducts WITH (NOLOCK) WHERE ProductID = (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE ReservationID = " + pResID.ToString() + ")";

                using (IDatabase dh = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    dh.CreateCommand(cmd, null);
                    using (System.Data.Common.DbDataReader dr = dh.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            result = dh.SQLGetString(dr,0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SBase.Utils.WriteLog(exc, Utils.LogType.Exception);
            }
            return result;
        }

        /// <summary>
        /// Calculate Amount to use in Deposit Transaction and the Effective Date to use wen taking from the bar
        /// </summary>
        /// <param name="pReservationID">Reservation ID</param>
        /// <param name="pAccomOnly">Accommodation Only</param>
        /// <param name="pIncludeCommission">Include Commission</param>
        /// <returns>Deposit Amount and date to use</returns>
        public static Structs.CalculateDepositAmount CalculateDepositAmount1(int pReservationID, bool pAccomOnly, bool pIncludeCommission)
        {
            // The dynamic result's Amount and Date are resolved at runtime and copied into the
            // typed struct for callers that need a fixed type.
            var result = CalculateDepositAmount(pReservationID, pAccomOnly, pIncludeCommission);
            Structs.CalculateDepositAmount d = new Structs.CalculateDepositAmount();
            d.Amount = result.Amount;
            d.FirstAccomDateCreated = result.Date;
            return d;
        }

        /// <summary>
        /// Calculate Amount to use in Deposit Transaction and the Effective Date to use wen taking from the bar
        /// </summary>
        /// <param name="pReservationID">Reservation ID</param>
        /// <param name="pAccomOnly">Accommodation Only</param>
        /// <param name="pIncludeCommission">Include Commission</param>
        /// <returns>Deposit Amount and date to use</returns>
        public static dynamic CalculateDepositAmount(int pReservationID, bool pAccomOnly, bool pIncludeCommission)
        {
            // firstAccomDate starts at the current time, so it is returned unchanged when no
            // transaction qualifies or none was created earlier.
            SdhReservation r = new SdhReservation(pReservationID);
            DateTime firstAccomDate = DateTime.Now;
            // The bill account pairs the agent account with the guest contact. It is passed on to
            // produce pro forma transactions for that payer.
            Structs.BillAccount ba = new Structs.BillAccount();
            ba.AccountID = r.AgentID;
            ba.ContactID = r.ContactID;
            ba.DisplayText = "";

            List<SdhTransaction> transactions = new List<SdhTransaction>();
            // For a reservation in a group (folio above 0) the whole group folio's transactions
            // are loaded; otherwise only this reservation's transactions are loaded.
            transactions = SdhTransaction.GetResGroupTrans(r.GroupReservationFolio > 0 ? r.GroupReservationFolio : r.ReservationID, r.GroupReservationFolio > 0);
            // GetProFormaTransactions is given the loaded list along with the reservation and bill
            // account. Its result replaces the list that gets totalled.
            transactions = SdhTransaction.GetProFormaTransactions(-1, r, transactions, ba, -1, DateTime.MinValue);

            decimal t = 0M;
            if (transactions != null)
            {
                for (int i = 0; i < transactions.Count; i++)
                {
                    SdhTransaction trans = transactions[i];
                    // With an agent set, only transactions on the agent's account count. Without
                    // one, the next check keeps only transactions with no account that belong to
                    // the reservation's contact.
                    if (r.AgentID <= 0 || r.AgentID == trans.AccountID)
                    {
                        if (r.AgentID > 0 || (trans.AccountID <= 0 && r.ContactID == trans.ContactID))
                        {
                            // Only charges count: any transaction with a payment type set is
                            // skipped.
                            if (r.ReservationID == r.ReservationID && trans.PaymentTypeID <= 0)
                            {
                                // Expense transactions are skipped unless commission is requested
                                // and the expense is a commission.
                                if ((trans.ExpenseTypeID <= 0) || (pIncludeCommission && trans.ExpenseTypeID == (int)Enums.ExpenseType.Commission))
                                {
                                    if (pAccomOnly)
                                    {
                                        // For conferences in accommodation-only mode, only lines
                                        // without a product or with a non-accommodation product
                                        // are dropped. For other reservations, a line must have an
                                        // accommodation product to count.
                                        if (r.IsConference)
                                        {
                                            if (trans.ProductID <= 0 || SdlCache.IsNonAccommodation(trans.ProductID))
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if (trans.ProductID <= 0 || !SdlCache.IsAccommodation(trans.ProductID))
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    // The earliest DateCreated among the counted transactions
                                    // becomes the returned date.
                                    if (firstAccomDate > trans.DateCreated)
                                    {
                                        firstAccomDate = trans.DateCreated;
                                    }

                                    t += trans.Amount;
                                }
                            }
                        }
                    }
                }

                if (pIncludeCommission)
                {
                    // The commission percentage is looked up for OtherAccID and the rate name,
                    // which is a different account field from the AgentID used in the filter
                    // above.
                    double commPerc = SdhAccountRates.GetCommPercentage(r.OtherAccID, r.RateNameID);
                    if (commPerc > 0)
                    {
                        // The commission is subtracted as a share of the total. For example, a
                        // total of 1000 with a 10 percent commission becomes 1000 - 100 = 900. The
                        // sum passes through float, so very large totals can lose precision.
                        t += (decimal)(((float)t * commPerc) / 100) * -1;
                    }
                }
            }

            // An anonymous object is returned. Callers read Amount and Date through dynamic
            // binding, as CalculateDepositAmount1 does.
            return new { Amount = t, Date = firstAccomDate };
        }

        public bool ReportToBookingCom(Enums.BookingComReportType pReportType, bool pWaiveNoShowFees)
        {
            // DateTime.MinValue stands for no original departure date. Only the StayChanged report
            // uses that value.
            return ReportToBookingCom(pReportType, pWaiveNoShowFees, DateTime.MinValue);
        }

        public bool ReportToBookingCom(Enums.BookingComReportType pReportType, bool pWaiveNoShowFees, DateTime pOldDateDepart)
        {
            try
            {
                // Reservations without a positive ID are never reported.
                if (ReservationID <= 0)
                {
                    return false;
                }

                // A report type not handled by the switch leaves this empty report object, which
                // is still serialized and uploaded.
                LANREVO.BDCReportingAPI.BComReports r = new LANREVO.BDCReportingAPI.BComReports();
                switch (pReportType)
                {
                    case Enums.BookingComReportType.NoShow:
                        r = new LANREVO.BDCReportingAPI.BComReports
                        {
                            WebResNumber = this.WebResNumber,
                            VenueID = this.VenueID,
                            ReportType = LANREVO.BDCReportingAPI.BookingComReportType.NoShow,
                            WaiveNoShowFees = pWaiveNoShowFees
                        };
                        break;
                    case Enums.BookingComReportType.StayChanged:
                        // The new total is worked out from the reservation's current dates against
                        // the original departure date passed in.
                        decimal amt = SdhTransaction.CalcStayChangeNewAmount(this, pOldDateDepart);
                        r = new LANREVO.BDCReportingAPI.BComReports
                        {
                            NewDateDepart = this.DateDeparture,
                            NewTotal = amt,
                            WebResNumber = this.WebResNumber,
                            ReservationID = this.ReservationID,
                            VenueID = this.VenueID,
                            ReportType = LANREVO.BDCReportingAPI.BookingComReportType.StayChanged
                        };
                        break;
                    case Enums.BookingComReportType.CCInvalid:
                        r = new LANREVO.BDCReportingAPI.BComReports
                        {
                            WebResNumber = this.WebResNumber,
                            ReservationID = this.ReservationID,
                            VenueID = this.VenueID,
                            ReportType = LANREVO.BDCReportingAPI.BookingComReportType.CCInvalid
                        };
                        break;
                    case Enums.BookingComReportType.CancelDueToInvalidCC:
                        r = new LANREVO.BDCReportingAPI.BComReports
                        {
                            WebResNumber = this.WebResNumber,
                            ReservationID = this.ReservationID,
                            VenueID = this.VenueID,
                            ReportType = LANREVO.BDCReportingAPI.BookingComReportType.CancelDueToInvalidCC                            
                        };
                        break;
                }

                byte[] rd = null;                
                // The report object is serialized with BinaryFormatter into a byte array, which is
                // uploaded as one payload.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Serialize(ms, r);
                    rd = ms.ToArray();
                }

                // Only CCInvalid returns a value after a successful upload: the result of marking
                // the card report as sent, which CanReportToBookingCom later checks. For other
                // report types the method returns false even after a successful upload.
                if (SdlCache.PMS2WEB.UploadBookingComReportsNew(rd))
                {
                    switch (pReportType)
                    {
                        case Enums.BookingComReportType.CCInvalid:
                            return SetCCReported(this.WebResNumber, this.VenueID);
                    }
                }
            }
            catch (System.Exception exc)
            {
                SBase.Utils.WriteLog(exc, Utils.LogType.Exception);
            }
            return false;
        }

        public static bool CanReportToBookingCom(SdhReservation pRes, Enums.BookingComReportType pReportType, DateTime pOriginalDateDepart)
        {
            try
            {
                // Only reservations from the Booking.com channel can be reported.
                if (pRes.ChannelID != Convert.ToInt32(Enums.ChannelID.BookingCom))
                {
                    return false;
                }

                // Inactive reservations can only be reported as cancelled for an invalid card.
                if (!pRes.IsActive && pReportType != Enums.BookingComReportType.CancelDueToInvalidCC)
                {
                    return false;
                }

                switch (pReportType)
                {
                    case Enums.BookingComReportType.StayChanged:
                        // A stay change is reported only when the departure date really moved.
                        if (pOriginalDateDepart.Date == pRes.DateDeparture.Date)
                        {
                            return false;
                        }
                        if (DateTime.Today.Date < pRes.DateArrival.Date)
                        {
                            //no report before arrival
                            return false;
                        }
                        // For example, with arrival on the 10th and original departure on the
                        // 14th, a change can be reported from the 10th through the 13th, but not
                        // on or after the 14th.
                        if (DateTime.Today.Date >= pOriginalDateDepart.Date) //no report if pOriginalDateDepart in past or today
                        {
                            return false;
                        }
                        // The new stay must still last at least one night.
                        if ((pRes.DateDeparture - pRes.DateArrival).Days <= 0)
                        {
                            //sanity
                            return false;
                        }
                        break;
                    case Enums.BookingComReportType.NoShow:
                        // Together with the checks below, a no-show can only be reported from the
                        // day after arrival until before arrival plus three days, and before
                        // departure. For example, with arrival on the 10th and departure on the
                        // 15th, only the 11th and 12th qualify.
                        if (DateTime.Today.Date >= pRes.DateArrival.AddDays(3).Date)
                        {
                            //no noshow report 3 or more days after arrival
                            return false;
                        }
                        if (DateTime.Today.Date >= pRes.DateDeparture.Date)
                        {
                            //no noshow report on or after departure
                            return false;
                        }
                        if (DateTime.Today.Date <= pRes.DateArrival.Date)
                        {
                            //not noshow on check in day
                            return false;
                        }
                        break;
                    case Enums.BookingComReportType.CCInvalid:
                        // Invalid cards are reported only up to and including the arrival date,
                        // and only once per web reservation number.
                        if (pRes.DateArrival.Date < DateTime.Today.Date)
                        {
                            return false;
                        }
                        else
                        {
                            if (CheckCCReported(pRes.WebResNumber))
                            {
                                //already reported
                                return false;
                            }
                        }
                        break;
                    case Enums.BookingComReportType.CancelDueToInvalidCC:
                        // Cancellation for an invalid card uses the same arrival cut-off and
                        // requires that the CCInvalid report was already recorded.
                        if (pRes.DateArrival.Date < DateTime.Today.Date)
                        {
                            return false;
                        }
                        else
                        {
                            if (!CheckCCReported(pRes.WebResNumber))
                            {
                                //have to send CCInvalid before sending CancelDueToInvalidCC
                                return false;
                            }
                        }
                        break;
                }
            }
            catch (System.Exception exc)
            {
                SBase.Utils.WriteLog(exc, Utils.LogType.Exception);
                // Any error while checking makes the reservation not reportable.
                return false;
            }
            // Report types not named in the switch pass once the channel and active checks are
            // met.
            return true;
        }
        
        /// <summary>
        /// Returns a list of Reservations for the selected Reservation Status ID
        /// </summary>
        /// <param name="pReservationStatus">Reservation Status ID</param>
        public static List<ReservationInfo> GetReservationInfos(Int32 pReservationStatus, Int32 pChannelID = -1)
        {
            // SqlDateTime.MinValue is the earliest date SQL Server's datetime type accepts, so
            // this overload effectively applies no lower departure bound.
            return GetReservationInfos(pReservationStatus, SqlDateTime.MinValue.Value, pChannelID);
        }

        /// <summary>
        /// Returns a list of Reservations for the selected Reservation Status ID and the from date
        /// </summary>
        /// <param name="pReservationStatus">Reservation Status ID</param>
        /// <param name="pFromDate">Get reservations from the date</param>
        public static List<ReservationInfo> GetReservationInfos(Int32 pReservationStatus, DateTime pFromDate, Int32 pChannelID = -1)
        {
            List<ReservationInfo> result = new List<ReservationInfo>();
            try
            {
                SdhReservation tempRes = new SdhReservation();
                
                var Params = new List<Structs.DBParam>();
                // The status, flags and date are bound as parameters; the boolean flags are passed
                // as the strings produced by SQLBoolean.
                Params.Add(new Structs.DBParam { DBType = System.Data.DbType.UInt32, Name = "@Status", Value = pReservationStatus });
                Params.Add(new Structs.DBParam { DBType = System.Data.DbType.String, Name = "@IsActive", Value = DatabaseHandlers.DatabaseHandler.SQLBoolean(true) });
                Params.Add(new Structs.DBParam { DBType = System.Data.DbType.String, Name = "@NoShow", Value = DatabaseHandlers.DatabaseHandler.SQLBoolean(false) });
                Params.Add(new Structs.DBParam { DBType = System.Data.DbType.String, Name = "@Updated", Value = DatabaseHandlers.DatabaseHandler.SQLBoolean(false) });
                Params.Add(new Structs.DBParam { DBType = System.Data.DbType.DateTime, Name = "@FromDate", Value = SBase.Utils.SQLSetDateTimeParm(pFromDate.Date) });

                // Only active, non-no-show reservations with the given status that depart on or
                // after the from date are returned.
                string whereClause = " WHERE IsActive=@IsActive AND NoShow=@NoShow AND ReservationStatusID = @Status AND DateDepart >= @FromDate";

               
                // For the MagixMobile channel only reservations not yet marked as updated are
                // returned. The in-house flag is checked for InHouse status, and the check-out
                // flag for every other status.
                if (pChannelID == (Int32)Enums.ChannelID.MagixMobile)
                {
                    if (pReservationStatus == (Int32)Enums.ReservationStatus.InHouse)
                    {
                        whereClause += " AND IPMagixInHouseUpdated=@Updated";
                    }
                    else
                    {
                        whereClause += " AND IPMagixCheckOutUpdated=@Updated";
                    }
                }

                // Loaded reservations are turned into ReservationInfo entries by the list
                // overload. If an error occurs, the empty list created at the start is returned.
                result = GetReservationInfos(tempRes.LoadReservations(whereClause, Params));
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
            }

            return result;
        }
        
    }
}
