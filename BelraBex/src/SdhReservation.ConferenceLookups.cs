/*
 * Provides static lookups and batch jobs for reservations: filtered report lists, single-column
 * reads by reservation or conference ID, small flag updates and bulk invoicing of uninvoiced
 * transactions. Most methods build their SQL text, open a handler from
 * DatabaseHandler.GetDatabaseHandler inside a using block, read by column position and map the
 * rows to models, structs or scalars. The methods share no fields. Each call stands alone and
 * needs no set call order. The two invoicing methods stream rows from stored procedures. They
 * group neighbouring rows into SdhInvoice objects, save a group when its key changes and save the
 * last group after the loop. Error handling differs: ListReservations logs and returns what it
 * has, InvoiceAllHistory returns false with a message, and the rest wrap the exception and rethrow
 * it.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers;
using SBase;
using static BelraBex.Structs;
using System.Runtime.InteropServices;
using System.Linq;
using System.Data;
using BelraBex;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdhReservation
    {
        #region Public functions

        /// <summary>
        /// Builds a WHERE clause from the optional flags and the date window, loads matching
        /// reservations through LoadReservations and turns each into a ReservationModel with a
        /// status text and a guest list. Passing null for pIsActive or pNoShow removes that filter
        /// completely, while true or false filters on it. pIsByArrival chooses between an
        /// arrival-date window and an activity window based on creation, cancellation or change
        /// dates.
        /// </summary>
        public static List<ReservationModel> ListReservations(DateTime pStartDate, DateTime pEndDate, bool pIsByArrival = true, bool? pIsActive = true, bool? pNoShow = false)
        {
            // The list is returned even after an exception, so a failure partway through the loop
            // gives the caller the models added before the failure, not an error.
            List<ReservationModel> mylist = new List<ReservationModel>();
            try
            {
                // A blank instance is created because LoadReservations is called on an instance.
                var lResObj = new SdhReservation();

                List<DBParam> lSQLParams = new List<DBParam>();

                // Both ends are cut to midnight. The end is the midnight after the end date and is
                // compared with <, so every time on the end day is included.
                lSQLParams.Add(new DBParam { DBType = DbType.DateTime, Name = "@StartDate", Value = pStartDate.Date });
                // For example, an end value at 15:30 on some day becomes midnight of the next day,
                // so a reservation at 23:59 on the end day still passes the < test.
                lSQLParams.Add(new DBParam { DBType = DbType.DateTime, Name = "@EndDate", Value = pEndDate.Date.AddDays(1) });

                // A flag parameter is added only when its matching clause piece below is added, so
                // the clause and the parameter list stay in step. The values are the SQLBoolean
                // text sent as DbType.String.
                if (pIsActive.HasValue)
                    lSQLParams.Add(new DBParam { DBType = DbType.String, Name = "@IsActive", Value = DatabaseHandler.SQLBoolean(pIsActive.Value) });

                if (pNoShow.HasValue)
                    lSQLParams.Add(new DBParam { DBType = DbType.String, Name = "@NoShow", Value = DatabaseHandler.SQLBoolean(pNoShow.Value) });

                // Traced cases: both flags set gives " WHERE NoShow=@NoShow AND IsActive=@IsActive
                // AND (date test)", only pIsActive gives " WHERE IsActive=@IsActive AND (date
                // test)", and neither gives " WHERE (date test)". The date test is always appended
                // last, so the clause never ends on a bare AND.
                string lQuery = " WHERE";

                if (pNoShow.HasValue)
                    lQuery += " NoShow=@NoShow";
                if (pIsActive.HasValue)
                {
                    if (pNoShow.HasValue)
                        lQuery += " AND";
                    lQuery += " IsActive=@IsActive";
                }

                // This AND joins the flag filters to the date test and is added only when at least
                // one flag filter was written.
                if (pNoShow.HasValue || pIsActive.HasValue)
                    lQuery += " AND";

                if (pIsByArrival)
                    lQuery += " (DateArrival >= @StartDate AND DateArrival < @EndDate)";
                else
                {
                    // In activity mode a reservation is counted by its latest event: an unchanged
                    // active booking by its creation date, an unchanged cancelled booking by its
                    // cancel date, and a changed booking by its change date. These boolean
                    // literals are inlined as SQLBoolean text, not passed as parameters. Because
                    // the outer IsActive filter also applies, the cancellation branch can match
                    // rows only when pIsActive is false or null.
                    lQuery += " ((DateChanged IS NULL AND IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND DateCreated >= @StartDate AND DateCreated < @EndDate)";
                    lQuery += " OR (DateChanged IS NULL AND IsActive = " + DatabaseHandler.SQLBoolean(false) + " AND CancelDate >= @StartDate AND CancelDate < @EndDate)";
                    lQuery += " OR (DateChanged IS NOT NULL AND DateChanged >= @StartDate AND DateChanged < @EndDate))";
                }
                // The clause and the parameter list go together to LoadReservations, which must
                // bind every @ name used in the clause.
                List<SdhReservation> lResList = lResObj.LoadReservations(lQuery, lSQLParams);

                // A null or empty result skips mapping and leaves the returned list empty.
                if (!SdlCache.ListIsNullOrEmpty(lResList))
                {
                    foreach (var lRes in lResList)
                    {
                        // Status precedence is cancellation, then no-show, then the status ID. For
                        // example, a row that is inactive and also flagged NoShow reports
                        // "Cancelled".
                        string strStatus = string.Empty;
                        if (!lRes.IsActive)
                            strStatus = "Cancelled";
                        else if (lRes.NoShow)
                            strStatus = "NoShow";
                        else
                            strStatus = GetResStatusText(lRes.ReservationStatusID);

                        // Nights takes whole days of the departure minus arrival span. For
                        // example, arrival at 14:00 on one day and departure at 10:00 two days
                        // later is 1 day 20 hours, which gives 1. Total adds the guest and company
                        // balances. Source and RoomName come from cache and product lookups by ID.
                        var resObj = new ReservationModel
                        {
                            ReservationID = lRes.ReservationID,
                            Status = strStatus,
                            CheckInDate = lRes.DateArrival,
                            CheckOutDate = lRes.DateDeparture,
                            CreatedDate = lRes.DateCreated,
                            Source = SdlCache.GetAccountName(lRes.OtherAccID),
                            Nights = (lRes.DateDeparture - lRes.DateArrival).Days,
                            ProductID = lRes.ProductID,
                            RoomName = SdhProducts.GetProductName(lRes.ProductID),
                            Guests = new List<ReservationContactModel>(),
                            Total = lRes.BalanceGuest + lRes.BalanceCompany
                        };

                        // The room type is resolved in two steps: product ID to product type ID,
                        // then type ID to its display value.
                        int ProType = 0;
                        ProType = SdlCache.GetProductTypeID(lRes.ProductID);
                        resObj.RoomType = SdlCache.GetProductType(ProType);

                        List<ReservationContactModel> lGuests = new List<ReservationContactModel>();

                        // A reservation with no contacts still gets an empty guest list, not null.
                        if (!SdlCache.ListIsNullOrEmpty(lRes.Contacts))
                        {
                            foreach (var lContact in lRes.Contacts)
                            {

                                var lGObj = new ReservationContactModel();
                                lGObj.ID = lContact.ContactID;
                                lGObj.Email = lContact.EmailAddress;
                                lGObj.Firstname = lContact.Firstname;
                                lGObj.Lastname = lContact.Lastname;
                                lGObj.Phone = lContact.TelNumberCell;
                                lGObj.Country = SdlCountries.getName(lContact.CountryID);
                                // An unknown birth date is reported as DateTime.MinValue, so
                                // consumers must test for that value rather than for null.
                                lGObj.BirthDate = lContact.birthDateKnown ? lContact.Birthdate : DateTime.MinValue;
                                lGuests.Add(lGObj);
                            }
                        }
                        resObj.Guests = lGuests;
                        mylist.Add(resObj);
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is logged under the Database log type and swallowed, and the
                // method falls through to return the list.
                Utils.WriteLog(ex, Utils.LogType.Database);
            }
            return mylist;
        }

        /// <summary>
        /// Maps status IDs 0 to 5 to display text. IDs 0, 1 and 5 use the enum member name through
        /// ToString, and 2, 3 and 4 use fixed text. Any other ID, including -1 from the lookups
        /// below, gives an empty string.
        /// </summary>
        private static string GetResStatusText(int pResStatusID)
        {
            switch (pResStatusID)
            {
                case 0:
                    return Enums.ReservationStatusConsts.Provisional.ToString();
                case 1:
                    return Enums.ReservationStatusConsts.Confirmed.ToString();
                case 2:
                    return "In House";
                case 3:
                    return "Checked Out";
                case 4:
                    return "Active Out";
                case 5:
                    return ReservationStatusConsts.Blocked.ToString();
            }
            return string.Empty;
        }


        /// <summary>
        /// Sets the CommissionRecalc flag on one reservation. The affected row count is not
        /// checked, so an ID with no row completes without error. Database failures come back
        /// wrapped in a new Exception.
        /// </summary>
        public static void SetCommissionRecalc(int pResID, bool pMayRecalc)
        {
            string strSql = "";
            try
            {
                strSql = "UPDATE SdReservations SET CommissionRecalc=" + DatabaseHandler.SQLBoolean(pMayRecalc) + " WHERE ReservationID=" + pResID;
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(strSql);
                    dbConnection.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not change the commission setting for the reservation", ex);
            }
        }


        /// <summary>
        /// The commission report required a setting to be set after the commission is reported for that reservation
        /// </summary>
        public static bool SetCCReported(string pWebresNumber, int pVenueID)
        {
            // The result is true only when ExecuteNonQuery reports at least one updated row. No
            // match returns false rather than throwing, and database errors are rethrown wrapped.
            bool lSuccess = false;
            string strSql = "";
            try
            {
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    strSql = "UPDATE SdReservations SET CCReported = " + DatabaseHandler.SQLBoolean(true)
                            + " WHERE WebResNumber = @WebResNumber AND VenueID = " + pVenueID;
                    dbConnection.CreateCommand(strSql);
                    // A null web reservation number is bound as an empty string, so it matches
                    // only rows whose WebResNumber equals the empty string.
                    dbConnection.AddParameter("@WebResNumber", DbType.String, pWebresNumber ?? "", ParameterDirection.Input);
                    lSuccess = dbConnection.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Set Credit Card Reported", ex);
            }
            return lSuccess;
        }


        //used in cancellation report
        public static List<CancelledReservations> GetCancelledReservationStruct(bool pFutureChecked)
        {
            // Builds the cancellation report rows. pFutureChecked true keeps reservations
            // departing now or later, and false keeps those that departed before now.
            List<CancelledReservations> mylist = new List<CancelledReservations>();
            try
            {

                // Rows must be inactive, not attached to a conference, not cancelled with the
                // wizard text in the reason, and not in Blocked status. The contacts table name
                // comes from GetSharedTableName, and the inner join drops reservations with no
                // matching contact row.
                string strSql = "SELECT ReservationID,Restored_ReservationID,Firstname,Lastname,GroupName,Adults,Child1,Child2,Child3,DateArrival,DateDepart,CancelDate,CancelReason,Cancel_UserID " +
                "FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" +
                    SdlCache.GetSharedTableName("SdContacts") + ".ContactID WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(false) +
                    " AND Conf_ReservationID IS NULL AND SdReservations.CancelReason NOT LIKE '%Wizard was cancelled%' AND SdReservations.ReservationStatusID <> " + (int)ReservationStatusConsts.Blocked;

                // The placeholder is the handler's parameter prefix plus DateDepart, and it is
                // bound below under the name @DateDepart.
                if (pFutureChecked)
                    strSql += " AND DateDepart>=" + DatabaseHandler.dbParameter + "DateDepart";
                else
                    strSql += " AND DateDepart<" + DatabaseHandler.dbParameter + "DateDepart";


                using (var lDBHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    lDBHandler.CreateCommand(strSql);
                    // DateTime.Now keeps the time of day, so the future/past split falls at the
                    // current moment, not at midnight.
                    lDBHandler.AddParameter("@DateDepart", DbType.DateTime, DateTime.Now, ParameterDirection.Input);

                    using (var dbConnection = lDBHandler.ExecuteReader())
                    {
                        while (dbConnection.Read())
                        {
                            CancelledReservations lstruct;
                            lstruct = new CancelledReservations();

                            // Indexes 0 to 13 follow the SELECT list order, so any change to that
                            // column list must be matched here.
                            lstruct.ReservationID = lDBHandler.SQLGetId(dbConnection, 0);
                            lstruct.RestoredReservationID = lDBHandler.SQLGetId(dbConnection, 1);
                            lstruct.GuestName = lDBHandler.SQLGetString(dbConnection, 2).Trim() + " " + lDBHandler.SQLGetString(dbConnection, 3).Trim();
                            lstruct.GroupName = lDBHandler.SQLGetString(dbConnection, 4);
                            // Pax is adults plus the three child columns, each read through
                            // SQLGetLongId and converted to int.
                            lstruct.Pax = Convert.ToInt32(lDBHandler.SQLGetLongId(dbConnection, 5))
                                        + Convert.ToInt32(lDBHandler.SQLGetLongId(dbConnection, 6))
                                        + Convert.ToInt32(lDBHandler.SQLGetLongId(dbConnection, 7))
                                        + Convert.ToInt32(lDBHandler.SQLGetLongId(dbConnection, 8));

                            lstruct.DateArrival = lDBHandler.SQLGetDateTime(dbConnection, 9);
                            lstruct.DateDeparture = lDBHandler.SQLGetDateTime(dbConnection, 10);

                            // When SQLGetDateTime gives DateTime.MinValue for the cancel date, the
                            // report shows the current time instead.
                            if (lDBHandler.SQLGetDateTime(dbConnection, 11) != DateTime.MinValue)
                                lstruct.CancelledDate = lDBHandler.SQLGetDateTime(dbConnection, 11);
                            else
                                lstruct.CancelledDate = DateTime.Now;

                            lstruct.CancelledReason = lDBHandler.SQLGetString(dbConnection, 12);
                            // The user who cancelled is resolved to a display name once per row.
                            lstruct.CancelledBy = SdlUsers.getUserFirstLastName(lDBHandler.SQLGetId(dbConnection, 13));

                            mylist.Add(lstruct);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load cancelled reservations", ex);
            }
            return mylist;

        }


        /// <summary>
        /// Returns one of three outcomes: 0 when no reservation row exists, -1 when the row exists
        /// but Group_ReservationID is null, or the group reservation ID. Callers must tell 0 and -1
        /// apart.
        /// </summary>
        public static int IsGroupBooking(int pResID)
        {
            int GrpResID = 0;
            try
            {
                string strSql = "SELECT Group_ReservationID FROM SdReservations " +
                                "WHERE ReservationID = " + pResID;

                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(strSql);
                    using (var Reader = dbConnection.ExecuteReader())
                    {
                        if (Reader.Read())
                            GrpResID = Reader.IsDBNull(0) ? -1 : Reader.GetInt32(0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the guest details", ex);
            }
            return GrpResID;
        }

        #endregion


        #region Conference Related

        /// <summary>
        /// Holds the full reservation column list used by the selectQueryString overloads. Code
        /// that reads these columns by position depends on this exact order. One unnamed subselect
        /// returns the ChargeMaster of the reservation's conference row. WITH (NOLOCK) reads
        /// without shared locks, so uncommitted data can be returned. The trailing space lets a
        /// WHERE clause be appended directly.
        /// </summary>
        private static string getQueryString()
        {
            return "SELECT SdReservations.ReservationID,SdReservations.ReservationTypeID,SdReservations.VenueID,SdReservations.ContactID,SdReservations.Other_AccountID,SdReservations.Agent_AccountID,SdReservations.Group_ReservationID,SdReservations.UserID,SdReservations.ProductID,SdReservations.ReferalID,SdReservations.RateNameID,SdReservations.ReservationStatusID,SdReservations.DateCreated,SdReservations.DateArrival,SdReservations.DateDepart,SdReservations.Adults,SdReservations.Child1,SdReservations.Child2,SdReservations.Child3,SdReservations.DepositAmount,SdReservations.GroupName,SdReservations.VATRegNo,SdReservations.WebResNumber,SdReservations.Attention,SdReservations.Voucher,SdReservations.Remarks,SdReservations.ETA,SdReservations.ETD,SdReservations.DepositPercentage,SdReservations.SpecialColor,SdReservations.TempStorage,SdReservations.ColForeR,SdReservations.ColForeG,SdReservations.ColForeB,SdReservations.ColBackR,SdReservations.ColBackG,SdReservations.ColBackB,SdReservations.StartTime,SdReservations.EndTime,SdReservations.IsActive,SdReservations.Is24Hours,SdReservations.AgentAsked,SdReservations.GuestPays,SdReservations.IsConverted,SdReservations.IgnoreAuto,SdReservations.Account_ContactID,SdReservations.CancelDate,SdReservations.CancelReason,SdReservations.Cancel_UserID,SdReservations.NoMove,SdReservations.UserField1,SdReservations.UserField2,SdReservations.UserField3,SdReservations.MarketCategoryID,SdReservations.Conf_ReservationID,SdReservations.IsConfRoom,SdReservations.IsTentative,SdReservations.ConferenceTypeID,SdReservations.IsConference,SdReservations.CommRecalc,SdReservations.ConfDepositDate,SdReservations.ConfPaymentdate,SdReservations.ConfDepositAmount,SdReservations.ConfPaymentAmount,SdReservations.ConfDepositPercentage,SdReservations.ConfPaymentPercentage,SdReservations.IntChecked,SdReservations.DepositRecalc,SdReservations.Payment_ContactID,SdReservations.BalanceGuest,SdReservations.BalanceCompany,SdReservations.Responsible_UserID,SdReservations.WebGUIDno,SdReservations.WebGroupGUIDno,SdReservations.HoldExpire,SdReservations.DepositDateType,SdReservations.DepositAccType,SdReservations.DepositLessComm,SdReservations.DepositNoDays,SdReservations.ChargeMaster,SdReservations.ReservationReasonID,SdReservations.NoShow,SdReservations.AcceptPrice,SdReservations.CommissionRecalc,SdReservations.DepositDate,SdReservations.DisableMovingRooms,SdReservations.DisableADdates,SdReservations.CRSFolio,SdReservations.InternationalGroundHandler,SdReservations.LocalGroundHandler,SdReservations.PricePerdayChild1,SdReservations.PricePerdayChild2,SdReservations.PricePerdayChild3,SdReservations.PricePerdayExtraAdult,SdReservations.PricePerdaySingle,SdReservations.PricePerdayUnit,SdReservations.AccomodationTotal,SdReservations.Agent2_AccountID,SdReservations.CRS_GroupID,SdReservations.CRS_MustCancell,SdReservations.AutomateGroupCharges,SdReservations.PricePerDaySharing,SdReservations.CreatedBy,SdReservations.ChannelID,SdReservations.NoChargeChild1,SdReservations.NoChargeChild2,SdReservations.NoChargeChild3,SdReservations.NoChargeSingleAdult,SdReservations.NoChargeSharingAdult,SdReservations.NoChargeExtraAdult,SdReservations.NoChargeUnitPrice,SdReservations.DisableCancelRooms,SdReservations.DisableSplitRooms,SdReservations.DisableRemoveFromGroup,SdReservations.CreatedByPMS,SdReservations.POSBlock,SdReservations.CustomRateID,SdReservations.RateTotal,SdReservations.IntTourOperatorID,SdReservations.CreatedVersion,SdReservations.FromVenueID,SdReservations.OnlineCommissionPerc,SdReservations.OnlineCommissionAmount,SdReservations.OnlineDepositTotal,SdReservations.OnlineCommissionDeducted,SdReservations.FromOwnWebsite,SdReservations.SurveyManualControl,SdReservations.SurveyUploaded,SdReservations.CustomDeposit,SdReservations.ForceLongStayRule,SdReservations.ExcludeCommission,SdReservations.ReservationText3ID,SdReservations.CurrencyRate,SdReservations.CurrencyDateTime,SdReservations.Split_ReservationID,(SELECT R.ChargeMaster FROM SdReservations R WHERE R.ReservationID=SdReservations.Conf_ReservationID),SdReservations.keyCardCreated,SdReservations.ExcludeLocalPricePDF,SdReservations.AutoCancelDate,SdReservations.IsAutoCancel,SdReservations.HasVirtualCardPayment,SdReservations.VirtualCC,SdReservations.CurrencyNumber,SdReservations.VCCCardNumber,SdReservations.VCCSeriesCode,SdReservations.VCCExpireDate,SdReservations.VCCChargeStartDate,SdReservations.VCCChargeEndDate,SdReservations.VCCMaxAmount,SdReservations.VCCChargedAmount,SdReservations.ExcludeForeignPricePDF,SdReservations.CorrespondenceSentTotal,SdReservations.CCSeriesCode,SdReservations.CardType FROM SdReservations WITH (NOLOCK) ";
        }

        /// <summary>
        /// Adds a single-ID filter to the shared column list.
        /// </summary>
        private static string selectQueryString(int pResID)
        {
            return getQueryString() + " WHERE ReservationID="
                + pResID;
        }

        /// <summary>
        /// The Guid is written in its default hyphenated string form inside quotes to match
        /// WebGUIDno.
        /// </summary>
        private static string selectQueryString(Guid pWebGUID)
        {
            return getQueryString() + " WHERE WebGUIDno='" + pWebGUID.ToString() + "'";
        }


        /// <summary>
        /// The IDs are joined with commas. For example, [4, 9, 12] gives "WHERE ReservationID IN
        /// (4,9,12)".
        /// </summary>
        private static string selectQueryString(List<int> pResIDs)
        {
            return getQueryString() + " WHERE ReservationID IN (" + string.Join(",", pResIDs.Select(x => x.ToString()).ToArray()) + ")";
        }


        /// <summary>
        /// Finds the conference header row, the one with IsConference true, that belongs to the
        /// given conference ID, and returns its ReservationID. Returns -1 when no row matches.
        /// </summary>
        public static int GetConferenceReservationID(int ConfResID)
        {
            int lConfResID = -1;
            try
            {
                string lQuery = "SELECT ReservationID FROM SdReservations WHERE Conf_ReservationID=" + ConfResID + " AND IsConference=" + DatabaseHandler.SQLBoolean(true);
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        // Every row is read and each one overwrites the previous value, so when
                        // several rows match, the last one returned wins.
                        while (dr.Read())
                            lConfResID = dbConnection.SQLGetId(dr, 0);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not get reservationID", ex);
            }
            return lConfResID;
        }

        /// <summary>
        /// Works in the opposite direction to GetConferenceReservationID: it reads the
        /// Conf_ReservationID stored on one reservation. It returns -1 when the reservation does
        /// not exist, and a null column gives whatever SQLGetId returns for null.
        /// </summary>
        public static int GetConferenceID(int pReservationID)
        {
            int lConfResID = -1;
            try
            {
                string lQuery = "SELECT Conf_ReservationID FROM SdReservations WHERE ReservationID=" + pReservationID;
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        while (dr.Read())
                            lConfResID = dbConnection.SQLGetId(dr, 0);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not get reservationID", ex);
            }
            return lConfResID;
        }

        /// <summary>
        /// Uses the same header-row filter as GetConferenceReservationID but returns
        /// ConferenceTypeID, with -1 when no header row exists.
        /// </summary>
        public static int GetConferenceTypeID(int ConfResID)
        {
            int lConfTypeID = -1;
            try
            {
                string lQuery = "SELECT ConferenceTypeID FROM SdReservations WHERE Conf_ReservationID=" + ConfResID + " AND IsConference=" + DatabaseHandler.SQLBoolean(true);
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        while (dr.Read())
                            lConfTypeID = dbConnection.SQLGetId(dr, 0);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Conference Type ID", ex);
            }
            return lConfTypeID;
        }

        /// <summary>
        /// Returns the raw status ID, with the same meanings as in GetResStatusText, or -1 when the
        /// reservation does not exist.
        /// </summary>
        public static int GetReservationStatusID(int pResID)
        {
            int lResStatusID = -1;
            try
            {
                string lQuery = "SELECT ReservationStatusID FROM SdReservations WHERE ReservationID=" + pResID;
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        while (dr.Read())
                            lResStatusID = dbConnection.SQLGetId(dr, 0);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Reservation Status ID", ex);
            }
            return lResStatusID;
        }

        /// <summary>
        /// Sums charge transactions for a conference in the active venue, excluding cancelled
        /// transactions and payment rows with a non-null PaymentTypeID. A conference ID of 0 or
        /// less returns 0 without touching the database.
        /// </summary>
        public static decimal CalcChargesOnConference(int confID)
        {
            object value;
            decimal val = 0M;
            if (confID <= 0)
                return 0;

            try
            {
                string strSql;
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    strSql = "SELECT SUM(Amount) " +
                             "FROM SdTransactions " +
                             "WHERE Conf_ReservationID=" + confID + " AND VenueID=" + SdlCache.ActiveVenue.VenueID + " AND Cancel_TransactionID IS NULL AND PaymentTypeID IS NULL";
                    dbConnection.CreateCommand(strSql);
                    value = dbConnection.ExecuteScalar();
                }
                // SUM over no rows gives NULL, which arrives as DBNull and leaves the result at 0.
                // The unboxing cast needs the scalar to be a boxed decimal.
                if (value != DBNull.Value)
                    val = (decimal)value;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate value", ex);
            }
            return val;
        }

        /// <summary>
        /// Returns the GroupName of the first row linked to the conference, or an empty string when
        /// none is found or the ID is 0 or less. Without ORDER BY, the database decides which row
        /// comes first when several match.
        /// </summary>
        public static string GetConferenceName(int pConfID)
        {
            string lConfName = "";
            if (pConfID <= 0)
                return "";

            try
            {
                string strSql = "SELECT GroupName " +
                                "FROM SdReservations " +
                                "WHERE Conf_ReservationID=" + pConfID;
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(strSql);
                    using (var Reader = dbConnection.ExecuteReader())
                    {
                        if (Reader.Read())
                            lConfName = Reader.IsDBNull(0) ? "" : Reader.GetString(0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get name", ex);
            }
            return lConfName;
        }


        /// <summary>
        /// Finds the conference's master accommodation booking: a reservation that is its own group
        /// head, belongs to the conference, is neither a conference room nor the conference header,
        /// and is active. A full SdhReservation is loaded only when an ID above 0 is found, and
        /// null is returned otherwise.
        /// </summary>
        public static SdhReservation GetConfMasterAccom(int pConfID)
        {
            SdhReservation lMasterRes = null;
            int lResID = -1;
            try
            {
                string lQuery = "SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=ReservationID AND Conf_ReservationID=" + pConfID
                                + " AND IsConfRoom=" + DatabaseHandler.SQLBoolean(false) + " AND IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        if (dr.Read())
                            lResID = dbConnection.SQLGetId(dr, 0);
                    }
                }
                if (lResID > 0)
                    lMasterRes = new SdhReservation(lResID);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Reservation", ex);
            }

            return lMasterRes;
        }

        /// <summary>
        /// Returns RateNameID for one reservation, or -1 when the row is absent, keeping the last
        /// row read.
        /// </summary>
        public static int GetRateNameID(int pReservationID)
        {
            int lRateNameID = -1;
            try
            {
                string lQuery = "SELECT RateNameID FROM SdReservations WHERE ReservationID=" + pReservationID;
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        while (dr.Read())
                            lRateNameID = dbConnection.SQLGetId(dr, 0);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not get RateNameID", ex);
            }
            return lRateNameID;
        }

        /// <summary>
        /// Reads rate identifiers for a conference in one of two modes. With pIsVenue it looks at
        /// active conference-room rows that either are pID or belong to conference pID. Otherwise
        /// it uses the same master accommodation filter as GetConfMasterAccom. All outputs are
        /// reset first, so the incoming pRateNameID value is ignored, and when no row matches the
        /// results stay at -1, -1 and true.
        /// </summary>
        public static void GetConfRateIDs(int pID, ref int pRateNameID, out int pCustomRateID, out bool pIsComplimentary, bool pIsVenue)
        {
            pRateNameID = -1;
            pCustomRateID = -1;
            pIsComplimentary = true;
            try
            {
                string lQuery;
                if (pIsVenue)
                    lQuery = "SELECT RateNameID, CustomRateID FROM SdReservations WHERE (ReservationID=" + pID + " OR Conf_ReservationID=" + pID + ") AND IsConfRoom=" + DatabaseHandler.SQLBoolean(true)
                                + " AND IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                else
                    lQuery = "SELECT RateNameID, CustomRateID, ReservationTypeID FROM SdReservations WHERE Group_ReservationID=ReservationID AND Conf_ReservationID=" + pID
                                + " AND IsConfRoom=" + DatabaseHandler.SQLBoolean(false) + " AND IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (var dbConnection = DatabaseHandler.GetDatabaseHandler())
                {
                    dbConnection.CreateCommand(lQuery);
                    using (var dr = dbConnection.ExecuteReader())
                    {
                        // Only the first matching row is used.
                        if (dr.Read())
                        {
                            pRateNameID = dbConnection.SQLGetId(dr, 0);
                            pCustomRateID = dbConnection.SQLGetId(dr, 1);
                            // Complimentary is taken from ReservationTypeID only in the non-venue
                            // mode, where type 1 means true. In venue mode it stays true.
                            if (!pIsVenue)
                                pIsComplimentary = (dbConnection.SQLGetId(dr, 2) == 1) ? true : false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get RateNameID(s)", ex);
            }
        }

        #endregion


        /// <summary>
        /// Groups uninvoiced POS transactions from UnInvoicedPOSTrans into invoices. Neighbouring
        /// rows with the same reservation and location share one invoice, so rows with the same key
        /// that are not next to each other in the stored procedure's output produce separate
        /// invoices. It returns true, or logs and rethrows.
        /// </summary>
        public static bool InvoiceAllPOSHistory(DateTime pStartDate, DateTime pEndDate, int pActiveUserID)
        {
            int lTransID, lReservationID;
            string lLocation;
            int currentReservationID = 0;
            string currentLocation = "";
            // Holds the date of the last row added, so each saved invoice is dated by the last
            // transaction in its group.
            DateTime lTransDate = DateTime.Now;
            string lMessage;
            SdhInvoice lInvoice = new SdhInvoice();
            
            try
            {
                using (var lDBHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    lDBHandler.CreateCommand("UnInvoicedPOSTrans", null);
                    lDBHandler.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    lDBHandler.AddParameter("@EndDate", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                    // A timeout of 0 lets the stored procedure run without a time limit.
                    lDBHandler.SetCommandTimeout(0);
                    lDBHandler.SetCommandType(CommandType.StoredProcedure);

                    using (var Reader = lDBHandler.ExecuteReader())
                    {
                        while (Reader.Read())
                        {
                            lTransID = lDBHandler.SQLGetId(Reader, 0);
                            lReservationID = lDBHandler.SQLGetId(Reader, 1);
                            lLocation = lDBHandler.SQLGetString(Reader, 2);
                            DateTime lCurrentTransDate = lDBHandler.SQLGetDateTime(Reader, 3);

                            // A break is checked only once a real key has been seen, meaning a
                            // reservation above 0 or a non-empty location. Leading rows with
                            // reservation 0 and no location are therefore merged into the
                            // following group.
                            if ((currentReservationID > 0) || (!string.IsNullOrEmpty(currentLocation)))
                            {
                                // Example: rows (5, Bar), (5, Bar), (7, Bar). The third row closes
                                // the first two as "Cash Sale - 5", and the third row itself is
                                // saved after the loop as "Cash Sale - 7".
                                if ((currentReservationID != lReservationID) || (currentLocation != lLocation))
                                {
                                    // A save happens only when Transactions is non-null.
                                    if (lInvoice.Transactions != null)
                                    {
                                        // The comment names the reservation when there is one, and
                                        // otherwise the POS location.
                                        lInvoice.Comments = "Cash Sale - " + (currentReservationID > 0 ? currentReservationID.ToString() : currentLocation);
                                        // SaveInvoice's message is discarded, so only a thrown
                                        // exception reports a failed save.
                                        lInvoice.SaveInvoice(pActiveUserID, lTransDate, out lMessage);
                                        // A new invoice starts the next group, and the current row
                                        // is added to it below.
                                        lInvoice = new SdhInvoice();
                                    }
                                }
                            }

                            currentReservationID = lReservationID;
                            currentLocation = lLocation;
                            lTransDate = lCurrentTransDate;

                            lInvoice.AddTransaction(lTransID);
                        }
                        // The last group is never closed by a key change inside the loop, so it is
                        // saved here.
                        if (lInvoice.Transactions != null)
                        {
                            lInvoice.Comments = "Cash Sale - " + (currentReservationID > 0 ? currentReservationID.ToString() : currentLocation);
                            lInvoice.SaveInvoice(pActiveUserID, lTransDate, out lMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Invoice);
                throw new Exception("Could not create invoices", ex);
            }
            return true;
        }


        /// <summary>
        /// Groups uninvoiced transactions up to the invoice date by reservation, account and
        /// contact, saves one invoice per neighbouring group and records an activity entry. It
        /// reports failure through a false return and pErrMessage rather than by throwing.
        /// </summary>
        public static bool InvoiceAllHistory(DateTime pInvDate, int pActiveUserID, out string pErrMessage)
        {
            int lTransID, lReservationID, lAccountID, lContactID;
            int currentReservationID = 0;
            int currentAccountID = 0;
            int currentContactID = 0;
            DateTime lTransDate = DateTime.Now;
            string lMessage;
            SdhInvoice lInvoice = new SdhInvoice();
            pErrMessage = "";
            try
            {
                using (var lDBHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    // Only the date part of pInvDate is passed, and the stored procedure runs with
                    // no timeout.
                    lDBHandler.CreateCommand("UnInvoicedTrans", null);
                    lDBHandler.AddParameter("@InvoiceDate", DbType.DateTime, pInvDate.Date, ParameterDirection.Input);
                    lDBHandler.SetCommandTimeout(0);
                    lDBHandler.SetCommandType(CommandType.StoredProcedure);

                    using (var Reader = lDBHandler.ExecuteReader())
                    {
                        while (Reader.Read())
                        {
                            lTransID = lDBHandler.SQLGetId(Reader, 0);
                            lReservationID = lDBHandler.SQLGetId(Reader, 1);
                            lAccountID = lDBHandler.SQLGetId(Reader, 2);
                            lContactID = lDBHandler.SQLGetId(Reader, 3);
                            DateTime lCurrentTransDate = lDBHandler.SQLGetDateTime(Reader, 4);

                            // Grouping starts once the first row has been added to the invoice,
                            // so rows without a reservation also break on account or contact.
                            if (lInvoice.Transactions != null)
                            {
                                if ((currentReservationID != lReservationID) || (currentAccountID != lAccountID) || (currentContactID != lContactID))
                                {
                                    if (lInvoice.Transactions != null)
                                    {
                                        // Each invoice is stamped with its group's key values
                                        // before saving. The comment uses the reservation ID, so a
                                        // group with no reservation reads "Folio 0".
                                        lInvoice.ReservationID = currentReservationID;
                                        lInvoice.AccountID = currentAccountID;
                                        lInvoice.ContactID = currentContactID;
                                        lInvoice.Comments = "Folio " + lInvoice.ReservationID;
                                        lInvoice.SaveInvoice(pActiveUserID, lTransDate, out lMessage);
                                        lInvoice = new SdhInvoice();
                                    }
                                }
                            }
                            currentReservationID = lReservationID;
                            currentAccountID = lAccountID;
                            currentContactID = lContactID;
                            lTransDate = lCurrentTransDate;

                            lInvoice.AddTransaction(lTransID);
                        }
                    }
                }
                // The last group is saved after the reader and handler have been disposed, and is
                // keyed by the values of the last row read.
                if (lInvoice.Transactions != null)
                {
                    lInvoice.ReservationID = currentReservationID;
                    lInvoice.AccountID = currentAccountID;
                    lInvoice.ContactID = currentContactID;
                    lInvoice.Comments = "Folio " + lInvoice.ReservationID;
                    lInvoice.SaveInvoice(pActiveUserID, lTransDate, out lMessage);
                }

                // The activity entry is written only after every invoice has saved without
                // throwing, and shows the date as dd/MM/yyyy.
                SdlActivityLog.AddActivity(string.Format("All reservations older than {0:dd/MM/yyyy} were invoiced using the Invoice History Transactions function.", pInvDate.Date), ActivityCategory.Invoice, -1, pActiveUserID);
            }
            catch (Exception ex)
            {
                // An inner exception saying a 'UserData' object already exists is reported as a
                // run already in progress. That path returns false without logging and without
                // dropping the table.
                if (ex.InnerException != null && string.Equals(ex.InnerException.Message, "There is already an object named 'UserData' in the database."))
                {
                    pErrMessage = "Invoice history transactions is currently busy excecuting, please try again later.\nIf the the problem persists please contact lordalia support for assistance.";
                    return false;
                }
                
                pErrMessage = "Could not create invoices";
                Utils.WriteLog(ex, Utils.LogType.Database);
                // Only the general failure path logs the exception and calls dropTableUserData
                // before returning false.
                dropTableUserData();
                return false;
            }
            return true;
        }
    }
}
