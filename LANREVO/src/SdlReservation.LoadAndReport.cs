/*
 * Reads reservation rows from SdReservations and turns them into SdlReservation objects, group
 * summaries and report lines, and updates the group and global-group IDs that tie reservations
 * together. The instance method load fills this object's own fields from each row and adds a
 * shallow copy per row. The group helpers mark a master by storing its own row ID as the group ID.
 * GetGroups relies on that to find masters, and LoadGroup uses it to collect a group's members.
 * GetReservationReport works out each stay's accommodation amount for the report period through
 * getReportAccomAmount, then splits VAT out of it with getReportVATAmount.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data.SqlClient;
namespace LANREVO
{
    public partial class SdlReservation
    {
        #region LoadMethods

        /// <summary>
        /// Returns one SdlReservation per row that matches the caller's clause. Each row is first
        /// written into this instance's fields, and then a copy is added to the list, so after the
        /// call this object holds the last row's values. pWhere is placed straight after the FROM
        /// clause, so it has to be a complete clause such as a WHERE filter. Any parameters it
        /// names must come in pParameters.
        /// </summary>
        public List<SdlReservation> load(string pWhere, List<SqlParameter> pParameters = null)
        {
            var result = new List<SdlReservation>();

            // A null or empty clause gives an empty list without opening a connection, so the
            // whole table is never loaded.
            if (string.IsNullOrEmpty(pWhere))
                return result;

            SqlCommand lCmd;
            SqlDataReader lRead;
            SqlConnection lDB = SdlDB.newConnection();

            // Every read below goes by column position, so this list and the index numbers in the
            // loop must stay in step. Inserting or removing a column shifts every later index.
            // Column 71 is a subquery that builds the room's product name plus " - " plus its room
            // type name. Under SQL Server's default null concatenation, a missing room or type
            // makes it NULL, which is then read as "".
            string lSql = "SELECT Row_ReservationID,ReservationID,VenueID,ReservationStatusID,ProductID,ChannelID," +
                "Voucher,GroupFolio,DepositTotal,PayByID,Adults,Child1,Child2,Child3,PayByChannel,MasterPay," +
                "CommissionDeducted,LevyIncluded,CommissionPerc,TaxPerc,LevyPerc,Remarks,WebResNumber,RateName," +
                "CommissionAmount,AccommodationTotal,TaxAmount,LevyAmount,PricePerDaySingle,PricePerDayExtraAdult," +
                "PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,PricePerDayUnit,DateArrival,DateDeparture," +
                "ReservationActionID,LocalGroundHandler,InternationalGroundHandler,CancelAmendedDate," +
                "CancelAmendedUserID,PayByName,BookedByName,BookedByTell,BookedByContactPerson,SourceCode," +
                "MarketCode,WebUpdated,ProductTypeID,FromPMS,CreatedBy,DateCreated,IsActive," +
                "PricePerDaySharing,TimeArrive,TimeDepart,GroupName,NoChargeUnitPrice,NoChargeSingleAdult," +
                "NoChargeSharingAdult,NoChargeExtraAdult,NoChargeChild1,NoChargeChild2,NoChargeChild3," +
                "CRS_GroupReservationID,CRS_GlobalGroupID,CRS_MustBeCanceled,IsTempStorage,CRSContactID," +
                "PMSContactID,PricePerDayPerPerson,(SELECT SdRooms.ProductName + ' - ' + (SELECT SdRoomTypes.ProductTypeName FROM SdRoomTypes WITH (NOLOCK) WHERE SdRoomTypes.VenueID = SdReservations.VenueID AND SdRoomTypes.ProductTypeID=SdRooms.ProductTypeID) " +
                     "FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID = SdReservations.VenueID AND SdRooms.ProductID=SdReservations.ProductID),ChargeMasterRoom,NoShow,IsInvoiced," +
                "Payment1Amount,Payment1BankDate,Payment1Type,Payment2Amount,Payment2BankDate,Payment2Type," +
                "CancelReason,ForceNewTrans,CancelUser,Referral,Held_UserID,FromVenueID,BookedByEmail,LockCommission,AccountID," +
                "FromOwnWebsite,OnlineAccommodationTotal,BalanceGuest,BalanceCompany,RateNameID,FromChannelID,NoMove," +
                "ReservationText1,ReservationText2,ReservationText3,ReservationText4,DepositPerc,SurveyUploaded," +
                "SurveyManualControl,RoomReservationID,PricePerDayAdult4,PricePerDayAdult5,PricePerDayAdult6,PricePerDayAdult7," +
                "PricePerDayAdult8,PricePerDayAdult9p,UploadedBookingCom,BookingComMarketCode,DepositDue,HasVirtualCardPayment," +
                "VirtualCC,VCCCardNumber,VCCSeriesCode,VCCExpireDate,VCCChargeStartDate,VCCChargeEndDate,VCCMaxAmount,VCCChargedAmount,CCSeriesCode,CardType " +
                "FROM SdReservations WITH (NOLOCK) " + pWhere;

            try
            {
                lDB.Open();
                lCmd = new SqlCommand(lSql, lDB);
                if (pParameters != null)
                {
                    // A SqlParameter can belong to only one command's collection at a time. A list
                    // already added to another live command makes this call throw, and that is
                    // reported through the catch below.
                    lCmd.Parameters.AddRange(pParameters.ToArray());
                }
                lRead = lCmd.ExecuteReader();
                while (lRead.Read())
                {
                    // SdlDB.SQLGetId is used for the ID columns. The other columns use inline
                    // IsDBNull checks with a fixed fallback per type: "" for text, 0 for numbers,
                    // false for most flags, and DateTime.Now for most dates.
                    mRow_ReservationID = SdlDB.SQLGetId(lRead, 0);
                    mReservationID = SdlDB.SQLGetId(lRead, 1);
                    mVenueID = SdlDB.SQLGetId(lRead, 2);
                    mReservationStatusID = SdlDB.SQLGetId(lRead, 3);
                    mProductID = SdlDB.SQLGetId(lRead, 4);
                    mChannelID = SdlDB.SQLGetId(lRead, 5);
                    mVoucher = lRead.IsDBNull(6) ? "" : lRead.GetString(6);
                    mGroupFolio = SdlDB.SQLGetId(lRead, 7);
                    mDepositTotal = lRead.IsDBNull(8) ? 0 : lRead.GetDecimal(8);
                    mPayByID = SdlDB.SQLGetId(lRead, 9);
                    // The guest counts are read as Int16, so these columns must be smallint in the
                    // database, or GetInt16 throws an invalid cast.
                    mAdults = lRead.IsDBNull(10) ? (Int16)0 : lRead.GetInt16(10);
                    mChild1 = lRead.IsDBNull(11) ? (Int16)0 : lRead.GetInt16(11);
                    mChild2 = lRead.IsDBNull(12) ? (Int16)0 : lRead.GetInt16(12);
                    mChild3 = lRead.IsDBNull(13) ? (Int16)0 : lRead.GetInt16(13);
                    // For most flags, the pattern !IsDBNull && GetBoolean turns a NULL into false.
                    mPayByChannel = !lRead.IsDBNull(14) && lRead.GetBoolean(14);
                    mCommissionDeducted = !lRead.IsDBNull(16) && lRead.GetBoolean(16);
                    mLevyIncluded = !lRead.IsDBNull(17) && lRead.GetBoolean(17);
                    mCommissionPerc = lRead.IsDBNull(18) ? 0 : lRead.GetFloat(18);
                    mTaxPerc = lRead.IsDBNull(19) ? 0 : lRead.GetFloat(19);
                    mLevyPerc = lRead.IsDBNull(20) ? 0 : lRead.GetFloat(20);
                    mRemarks = lRead.IsDBNull(21) ? "" : lRead.GetString(21);
                    mWebResNumber = lRead.IsDBNull(22) ? "" : lRead.GetString(22);
                    mRateName = lRead.IsDBNull(23) ? "" : lRead.GetString(23);
                    mCommissionAmount = lRead.IsDBNull(24) ? 0 : lRead.GetDecimal(24);
                    mAccommodationTotal = lRead.IsDBNull(25) ? 0 : lRead.GetDecimal(25);
                    mTaxAmount = lRead.IsDBNull(26) ? 0 : lRead.GetDecimal(26);
                    mLevyAmount = lRead.IsDBNull(27) ? 0 : lRead.GetDecimal(27);
                    mPricePerDaySingle = lRead.IsDBNull(28) ? 0 : lRead.GetDecimal(28);
                    mPricePerDayExtraAdult = lRead.IsDBNull(29) ? 0 : lRead.GetDecimal(29);
                    mPricePerDayChild1 = lRead.IsDBNull(30) ? 0 : lRead.GetDecimal(30);
                    mPricePerDayChild2 = lRead.IsDBNull(31) ? 0 : lRead.GetDecimal(31);
                    mPricePerDayChild3 = lRead.IsDBNull(32) ? 0 : lRead.GetDecimal(32);
                    mPricePerDayUnit = lRead.IsDBNull(33) ? 0 : lRead.GetDecimal(33);
                    // A NULL arrival or departure becomes the current time. Date arithmetic done
                    // later on such a row uses the load moment, not a stored value.
                    mDateArrival = lRead.IsDBNull(34) ? DateTime.Now : lRead.GetDateTime(34);
                    mDateDeparture = lRead.IsDBNull(35) ? DateTime.Now : lRead.GetDateTime(35);
                    mReservationActionID = SdlDB.SQLGetId(lRead, 36);
                    mLocalGroundHandler = lRead.IsDBNull(37) ? "" : lRead.GetString(37);
                    mInternationalGroundHandler = lRead.IsDBNull(38) ? "" : lRead.GetString(38);
                    mCancelAmendedDate = lRead.IsDBNull(39) ? DateTime.Now : lRead.GetDateTime(39);
                    mCancelAmendedUserID = SdlDB.SQLGetId(lRead, 40);
                    mPayByName = lRead.IsDBNull(41) ? "" : lRead.GetString(41);
                    mBookedByName = lRead.IsDBNull(42) ? "" : lRead.GetString(42);
                    mBookedByTell = lRead.IsDBNull(43) ? "" : lRead.GetString(43);
                    mBookedByContactPerson = lRead.IsDBNull(44) ? "" : lRead.GetString(44);
                    mSourceCode = lRead.IsDBNull(45) ? "" : lRead.GetString(45);
                    mMarketCode = lRead.IsDBNull(46) ? "" : lRead.GetString(46);
                    mWebUpdated = !lRead.IsDBNull(47) && lRead.GetBoolean(47);
                    mProductTypeID = SdlDB.SQLGetId(lRead, 48);
                    mCreatedBy = lRead.IsDBNull(50) ? "" : lRead.GetString(50);
                    mCreatedOn = lRead.IsDBNull(51) ? DateTime.Now : lRead.GetDateTime(51);
                    // The pattern is reversed here: IsDBNull || GetBoolean, so a NULL IsActive
                    // counts as active (true).
                    mIsActive = lRead.IsDBNull(52) || lRead.GetBoolean(52);
                    mPricePerDaySharing = lRead.IsDBNull(53) ? 0 : lRead.GetDecimal(53);
                    // Missing arrival and departure times fall back to the fixed strings "12:00"
                    // and "10:30".
                    mTimeArive = lRead.IsDBNull(54) ? "12:00" : lRead.GetString(54);
                    mTimeDepart = lRead.IsDBNull(55) ? "10:30" : lRead.GetString(55);
                    mGroupName = lRead.IsDBNull(56) ? "" : lRead.GetString(56);
                    mNoChargeUnitPrice = !lRead.IsDBNull(57) && lRead.GetBoolean(57);
                    mNoChargeSingleAdult = !lRead.IsDBNull(58) && lRead.GetBoolean(58);
                    mNoChargeSharingAdult = !lRead.IsDBNull(59) && lRead.GetBoolean(59);
                    mNoChargeExtraAdult = !lRead.IsDBNull(60) && lRead.GetBoolean(60);
                    mNoChargeChild1 = !lRead.IsDBNull(61) && lRead.GetBoolean(61);
                    mNoChargeChild2 = !lRead.IsDBNull(62) && lRead.GetBoolean(62);
                    mNoChargeChild3 = !lRead.IsDBNull(63) && lRead.GetBoolean(63);
                    // The group IDs fall back to -1 rather than 0 when NULL. A row with no group
                    // gets a negative value that no real row ID matches.
                    mCRS_GroupID = lRead.IsDBNull(64) ? -1 : lRead.GetInt32(64);
                    mCRS_GlobalGroupID = lRead.IsDBNull(65) ? -1 : lRead.GetInt32(65);
                    mCRS_MustBeCanceled = !lRead.IsDBNull(66) && lRead.GetBoolean(66);
                    mIsTempStorage = !lRead.IsDBNull(67) && lRead.GetBoolean(67);
                    mCRSContactID = lRead.IsDBNull(68) ? 0 : lRead.GetInt32(68);
                    mPMSContactID = lRead.IsDBNull(69) ? 0 : lRead.GetInt32(69);
                    mPricePerDayPerPerson = lRead.IsDBNull(70) ? 0 : lRead.GetDecimal(70);
                    // This reads the combined room and room-type text produced by the subquery at
                    // column 71.
                    mProductTypeName = lRead.IsDBNull(71) ? "" : lRead.GetString(71);
                    // As with IsActive, a NULL ChargeMasterRoom is treated as true.
                    mChargeMasterRoom = lRead.IsDBNull(72) || lRead.GetBoolean(72);
                    mNoShow = !lRead.IsDBNull(73) && lRead.GetBoolean(73);
                    mIsInvoiced = !lRead.IsDBNull(74) && lRead.GetBoolean(74);
                    mPayment1Amount = lRead.IsDBNull(75) ? (decimal)0.00 : lRead.GetDecimal(75);
                    mPayment1BankDate = lRead.IsDBNull(76) ? DateTime.Now : lRead.GetDateTime(76);
                    mPayment1Type = lRead.IsDBNull(77) ? "" : lRead.GetString(77);
                    mPayment2Amount = lRead.IsDBNull(78) ? (decimal)0.00 : lRead.GetDecimal(78);
                    mPayment2BankDate = lRead.IsDBNull(79) ? DateTime.Now : lRead.GetDateTime(79);
                    mPayment2Type = lRead.IsDBNull(80) ? "" : lRead.GetString(80);
                    mCancelReason = lRead.IsDBNull(81) ? "" : lRead.GetString(81);
                    mCancelUser = lRead.IsDBNull(83) ? "" : lRead.GetString(83);
                    mReferral = lRead.IsDBNull(84) ? "" : lRead.GetString(84);
                    mHeld_UserID = SdlDB.SQLGetId(lRead, 85);
                    mFromVenueID = SdlDB.SQLGetId(lRead, 86);
                    mBookedByEmail = lRead.IsDBNull(87) ? "" : lRead.GetString(87);
                    mLockCommission = !lRead.IsDBNull(88) && lRead.GetBoolean(88);
                    mAccountID = SdlDB.SQLGetId(lRead, 89);
                    mFromOwnWebsite = !lRead.IsDBNull(90) && lRead.GetBoolean(90);
                    mOnlineAccommodationTotal = lRead.IsDBNull(91) ? 0 : lRead.GetDecimal(91);
                    // The stored guest and company balances are used only when both are present.
                    // If either one is NULL, the two are recalculated together so they stay a
                    // matching pair.
                    if (lRead.IsDBNull(92) || lRead.IsDBNull(93))
                    {
                        decimal lBalanceAccom = 0;
                        decimal lBalanceCompany = 0;
                        // The row ID was assigned at the top of this iteration, so the
                        // recalculation is keyed to the current row and not to an earlier one.
                        SdlTransaction.UpdateBalances(mRow_ReservationID, out lBalanceAccom,out lBalanceCompany);
                        mBalanceGuest = lBalanceAccom;
                        mBalanceCompany = lBalanceCompany;
                    }
                    else
                    {
                        mBalanceGuest = lRead.GetDecimal(92);
                        mBalanceCompany = lRead.GetDecimal(93);
                    }
                    mRateNameID = SdlDB.SQLGetId(lRead, 94);
                    mFromChannelID = SdlDB.SQLGetId(lRead, 95);
                    mNoMove = !lRead.IsDBNull(96) && lRead.GetBoolean(96);
                    mReservationText1 = lRead.IsDBNull(97) ? "" : lRead.GetString(97);
                    mReservationText2 = lRead.IsDBNull(98) ? "" : lRead.GetString(98);
                    mReservationText3 = lRead.IsDBNull(99) ? "" : lRead.GetString(99);
                    mReservationText4 = lRead.IsDBNull(100) ? "" : lRead.GetString(100);
                    mDepositPerc = lRead.IsDBNull(101) ? 0 : lRead.GetFloat(101);
                    mSurveyUploaded = !lRead.IsDBNull(102) && lRead.GetBoolean(102);
                    mSurveyManualControl = !lRead.IsDBNull(103) && lRead.GetBoolean(103);
                    mRoomReservationID = lRead.IsDBNull(104) ? "" : lRead.GetString(104);
                    mPricePerDayAdult4 = lRead.IsDBNull(105) ? 0 : lRead.GetDecimal(105);
                    mPricePerDayAdult5 = lRead.IsDBNull(106) ? 0 : lRead.GetDecimal(106);
                    mPricePerDayAdult6 = lRead.IsDBNull(107) ? 0 : lRead.GetDecimal(107);
                    mPricePerDayAdult7 = lRead.IsDBNull(108) ? 0 : lRead.GetDecimal(108);
                    mPricePerDayAdult8 = lRead.IsDBNull(109) ? 0 : lRead.GetDecimal(109);
                    mPricePerDayAdult9p = lRead.IsDBNull(110) ? 0 : lRead.GetDecimal(110);
                    // Unlike most dates above, these unset dates fall back to DateTime.MinValue,
                    // so callers can tell "never set" apart from a real time.
                    mUploadedBookingCom = lRead.IsDBNull(111) ? DateTime.MinValue : lRead.GetDateTime(111);
                    mBookingComMarketCode = lRead.IsDBNull(112) ? "" : lRead.GetString(112);
                    DepositDue = lRead.IsDBNull(113) ? 0 : lRead.GetDecimal(113);
                    HasVirtualCardPayment = !lRead.IsDBNull(114) && lRead.GetBoolean(114);
                    VirtualCC = !lRead.IsDBNull(115) && lRead.GetBoolean(115);
                    VCCCardNumber = lRead.IsDBNull(116) ? "" : lRead.GetString(116);
                    VCCSeriesCode = lRead.IsDBNull(117) ? "" : lRead.GetString(117);
                    VCCExpireDate = lRead.IsDBNull(118) ? "" : lRead.GetString(118);
                    VCCChargeStartDate = lRead.IsDBNull(119) ? DateTime.MinValue : lRead.GetDateTime(119);
                    VCCChargeEndDate = lRead.IsDBNull(120) ? DateTime.MinValue : lRead.GetDateTime(120);
                    VCCMaxAmount = lRead.IsDBNull(121) ? 0 : lRead.GetDecimal(121);
                    VCCChargedAmount = lRead.IsDBNull(122) ? 0 : lRead.GetDecimal(122);
                    CCSeriesCode = lRead.IsDBNull(123) ? "" : lRead.GetString(123);
                    CardType = lRead.IsDBNull(124) ? "" : lRead.GetString(124);
                    // The related contacts, rates, extras and account infos are fetched only after
                    // every column of the row is assigned. Each fetch is an extra query per row,
                    // so a clause that matches many rows costs several round trips per
                    // reservation.
                    mContacts = loadReservationContacts();
                    mRateDetails = loadReservationRates();
                    mExtraProducts = SdlExtraProduct.LoadAll(mRow_ReservationID);
                    // The account infos are looked up by venue, channel, booked-by name and pay-by
                    // name taken from this row, not by reservation ID.
                    mAccountInfos = SdlAccount.LoadAccountInfos(mVenueID, mChannelID, mBookedByName, mPayByName);
                    // MemberwiseClone makes a shallow copy of this instance. Each list entry keeps
                    // its own copy of the value fields, but any reference field that is not
                    // reassigned on the next row would be shared between entries.
                    result.Add((SdlReservation)MemberwiseClone());
                }
                lRead.Close();
                lDB.Close();
            }
            catch (Exception e)
            {
                // The connection is closed before the error is logged and wrapped. mVenueID here
                // is whatever the last loaded row or the earlier state left in it.
                lDB.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                // The original exception is kept as InnerException, so callers see a fixed message
                // but can still get at the cause.
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", e);
            }
            return result;
        }
        #endregion
        #region GroupFunctions
        /// <summary>
        /// Makes pRow_resID the master of its group. The row itself, and every row that currently
        /// shares its CRS_GroupReservationID, has that ID set to pRow_resID. For example, if rows
        /// 300, 301 and 500 all carry group 300, calling this with 500 sets all three to 500.
        /// Returns true when at least one row was updated.
        /// </summary>
        public static bool MakeMasterRoom(int pRow_resID)
        {
            bool lResult = false;
            string lSQL = "";
            try
            {
                // The subquery reads the row's group ID inside the same single UPDATE statement,
                // so it sees the value from before the change. If that value is NULL, the equality
                // is never true and only the row itself is updated.
                lSQL = "UPDATE SdReservations SET CRS_GroupReservationID = " + SdlDB.SQLSetIdStr(pRow_resID) + " WHERE Row_ReservationID = " + pRow_resID.ToString() + " OR (CRS_GroupReservationID = (SELECT S2.CRS_GroupReservationID FROM SdReservations S2 WITH (NOLOCK) WHERE S2.Row_ReservationID = " + pRow_resID.ToString() + "))";
                using (SqlConnection lDB = SdlDB.newConnection())
                {
                    lDB.Open();
                    using (SqlCommand lCmd = new SqlCommand(lSQL, lDB))
                    {
                        // ExecuteNonQuery gives the number of rows changed, so zero means no row
                        // with that ID existed.
                        if (lCmd.ExecuteNonQuery() > 0)
                            lResult = true;
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", e);
            }
            return lResult;
        }
        
     
        /// <summary>
        /// Sets the group ID to pRow_resID on every reservation with the given web reservation
        /// number. This links all rooms booked under one web booking to a single master. pRow_resID
        /// does not have to share that number.
        /// </summary>
        public static bool MakeMasterRoom(int pRow_resID, string pWebResNumber)
        {
            bool lResult = false;
            string lSQL = "";
            try
            {
                lSQL = "UPDATE SdReservations SET CRS_GroupReservationID = " + SdlDB.SQLSetIdStr(pRow_resID) + " WHERE WebResNumber = @WebResNumber";
                using (SqlConnection lDB = SdlDB.newConnection())
                {
                    lDB.Open();
                    using (SqlCommand lCmd = new SqlCommand(lSQL, lDB))
                    {
                        // A null web number is sent as "", so it matches rows whose WebResNumber
                        // is an empty string rather than matching nothing.
                        lCmd.Parameters.AddWithValue("@WebResNumber", (object)pWebResNumber ?? "");
                        if (lCmd.ExecuteNonQuery() > 0)
                            lResult = true;
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", e);
            }
            return lResult;
        }
        /// <summary>
        /// Sets CRS_GlobalGroupID on just this one row to its own ID. This marks it as the master
        /// of a global group, and unlike MakeMasterRoom no other rows are changed.
        /// </summary>
        public static bool MakeGlobalMasterRoom(int pRow_resID)
        {
            bool lResult = false;
            string lSQL;
            SqlConnection lDB = SdlDB.newConnection();
            try
            {
                lSQL = "UPDATE SdReservations SET CRS_GlobalGroupID=" + SdlDB.SQLSetIdStr(pRow_resID) + " " +
                    "WHERE Row_ReservationID=" + pRow_resID.ToString();
                lDB.Open();
                SqlCommand lCmd = new SqlCommand(lSQL, lDB);
                if (lCmd.ExecuteNonQuery() > 0)
                    lResult = true;
                // The success path closes the connection here. The catch closes it on failure
                // before logging and rethrowing.
                lDB.Close();
            }
            catch (Exception e)
            {
                lDB.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", e);
            }
            return lResult;
        }
        #endregion
        //Get the curret groups called
        public static ArrayList GetGroups(int pVenueID, DateTime pDateArrive)
        {
            // Returns null, not an empty list, for a venue ID of zero or below. Callers must check
            // for null, and they get the same result when the query fails.
            if (pVenueID <= 0)
                return null;
            SqlDataReader lRead;
            groupInfo lGroup;
            ArrayList lResult = new ArrayList();
            SqlConnection lDB = SdlDB.newConnection();

            try
            {
                // A group master is recognised by Row_ReservationID equal to
                // CRS_GroupReservationID, which is the marking that MakeMasterRoom applies. Only
                // active, not checked-out groups of this venue arriving on or after the given day
                // are returned.
                string lSql = "SELECT CRS_GroupReservationID,GroupFolio,GroupName,DateArrival,DateDeparture," +
                    "InternationalGroundHandler,LocalGroundHandler,ReservationStatusID,BookedByName,BookedByContactPerson," +
                    "BookedByTell,PayByName,CRS_GlobalGroupID FROM SdReservations WITH (NOLOCK) WHERE Row_ReservationID=CRS_GroupReservationID AND " +
                    "IsActive=" + SdlDB.SQLBoolean(true) + " AND ReservationStatusID<>" + ((int)SdlReservation.States.CheckOut).ToString() + "" +
                    " AND DateArrival >= @DateArrive AND VenueID=" + pVenueID.ToString();
                lDB.Open();
                SqlCommand lCmd = new SqlCommand(lSql, lDB);
                // Only the date part is sent. A pDateArrive with a time of day still includes
                // groups arriving earlier that same day.
                lCmd.Parameters.Add("@DateArrive", System.Data.SqlDbType.DateTime).Value = pDateArrive.Date;

                lRead = lCmd.ExecuteReader();
                while (lRead.Read())
                {
                    lGroup = new groupInfo();
                    lGroup.CRS_GroupReservationID = SdlDB.SQLGetId(lRead, 0);
                    lGroup.GroupFolio = SdlDB.SQLGetId(lRead, 1);
                    lGroup.GroupName = SdlDB.SQLGetString(lRead, 2);
                    // The dates are read without a NULL check. A master with a NULL arrival or
                    // departure makes GetDateTime throw, and the catch then returns null for the
                    // whole call.
                    lGroup.ArrivalDate = lRead.GetDateTime(3);
                    lGroup.DepartureDate = lRead.GetDateTime(4);
                    lGroup.InternationalGroundHandler = SdlDB.SQLGetString(lRead, 5);
                    lGroup.LocalGroundHandler = SdlDB.SQLGetString(lRead, 6);
                    lGroup.ReservationStatusID = SdlDB.SQLGetId(lRead, 7);
                    lGroup.BookedByName = SdlDB.SQLGetString(lRead, 8);
                    lGroup.BookedByContactPerson = SdlDB.SQLGetString(lRead, 9);
                    lGroup.BookedByTell = SdlDB.SQLGetString(lRead, 10);
                    lGroup.PayByName = SdlDB.SQLGetString(lRead, 11);
                    lGroup.CRS_GlobalGroupID = SdlDB.SQLGetId(lRead, 12);
                    lResult.Add(lGroup);
                }
                lRead.Close();
                lDB.Close();
            }
            catch (Exception e)
            {
                lDB.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                // Errors are logged and turned into a null result rather than rethrown, unlike
                // load and LoadGroup.
                return null;
            }
            return lResult;
        }
        //Get a list of all the reservations limited by the dates and the venue
        public static ArrayList GetReservationReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pSQLWhere)
        {
            string lSql = "";
            SqlDataReader lRead;
            int lCount;
            int lStatusID;
            string lStatus;
            reportInfo lInfo;
            decimal lAccomAmount;
            decimal lVat;
            SqlConnection lDB = SdlDB.newConnection();
            ArrayList lResult = new ArrayList();

            // A reversed date range returns null before any connection is opened.
            if (pStartDate > pEndDate)
                return null;
            try
            {
                // Stays overlap the period when they depart after the start and arrive on or
                // before the end. Inactive, no-show and temp-storage rows, and rows with no
                // ReservationID, are left out. The second-to-last subquery sums all non-cancelled
                // transaction amounts into the balance column.
                lSql = "SELECT ReservationID,Row_ReservationID,(SELECT TOP 1 ProductName FROM SdRooms WITH (NOLOCK) WHERE ProductID=SdReservations.ProductID AND VenueID=SdReservations.VenueID)," +
                    "(SELECT TOP 1 ProductTypeName FROM SdRooms WITH (NOLOCK) WHERE ProductID=SdReservations.ProductID AND VenueID=SdReservations.VenueID)," +
                    "(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID)," +
                    "BookedByName,InternationalGroundHandler,PayByName,DateArrival,DateDeparture," +
                    "ReservationStatusID,Adults,Child1,Child2,Child3,PricePerDaySingle,PricePerDaySharing,PricePerDayExtraAdult,PricePerDayUnit,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3," +
                    "(SELECT SUM((Price * Quantity)) FROM SdExtraProducts WITH (NOLOCK) WHERE Row_ReservationID=SdReservations.Row_ReservationID)," +
                    "Payment1Amount,Payment2Amount," + 
                    "(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.Row_ReservationID=SdReservations.Row_ReservationID AND T.Cancel_TransactionID IS NULL),VenueID " + 
                    "FROM SdReservations WITH (NOLOCK) WHERE DateDeparture>@StartDate AND DateArrival<=@EndDate AND " +
                    "IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND ReservationID IS NOT NULL";

                // A positive venue limits the report to that venue. Otherwise it covers every
                // venue linked to pChannelID in SdVenueChannels.
                if (pVenueID > 0)
                    lSql += " AND VenueID=" + pVenueID.ToString();
                else
                    lSql += " AND VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID.ToString() + ")";
                // pSQLWhere is appended as is after the existing conditions, so extra filters must
                // start with " AND ". A null pSQLWhere throws on Trim, and that ends in the null
                // return from the catch.
                if (pSQLWhere.Trim().Length > 0)
                    lSql += pSQLWhere;
                // Rows come back sorted by venue and then by reservation, so callers can group the
                // output by venue without sorting it again.
                lSql += " ORDER BY VenueID,ReservationID";
    
                lDB.Open();
                SqlCommand lCmd = new SqlCommand(lSql, lDB);
                // Only the date parts are sent as parameters. getReportAccomAmount, however,
                // receives the caller's pStartDate and pEndDate unchanged.
                lCmd.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
                lCmd.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
                lRead = lCmd.ExecuteReader();
                while (lRead.Read())
                {
                    // lCount is reset for each row and steps through the columns in SELECT order.
                    // Each field must be read in exactly that order, because one extra or missing
                    // increment shifts every later value.
                    lCount = 0;
                    lInfo = new reportInfo();
                    lInfo.PMSFolio = SdlDB.SQLGetId(lRead, lCount++);
                    lInfo.CRSFolio = SdlDB.SQLGetId(lRead, lCount++);
                    lInfo.Room = SdlDB.SQLGetString(lRead, lCount++);
                    lInfo.RoomType = SdlDB.SQLGetString(lRead, lCount++);
                    lInfo.GuestName = SdlDB.SQLGetString(lRead, lCount++);
                    lInfo.BookedBy = SdlDB.SQLGetString(lRead, lCount++);
                    lInfo.IntTourOp = SdlDB.SQLGetString(lRead, lCount++);
                    lInfo.PaymentResponsibility = SdlDB.SQLGetString(lRead, lCount++);
                    lInfo.ArrivalDate = lRead.GetDateTime(lCount++);
                    lInfo.DepartureDate = lRead.GetDateTime(lCount++);
                    lStatusID = SdlDB.SQLGetId(lRead, lCount++);
                    lStatus = "";
                    // Status IDs not listed here leave Status as an empty string.
                    switch (lStatusID)
                    {
                        case (int)SdlReservation.States.Provisional:
                            lStatus = "Provisional";
                            break;
                        case (int)SdlReservation.States.Confirmed:
                            lStatus = "Confirmed";
                            break;
                        case (int)SdlReservation.States.InHouse:
                            lStatus = "In House";
                            break;
                        case (int)SdlReservation.States.CheckOut:
                            lStatus = "Checked Out";
                            break;
                        case (int)SdlReservation.States.ActiveOut:
                            lStatus = "Active Out";
                            break;
                    }
                    lInfo.Status = lStatus;
                    lInfo.Adults = lRead.IsDBNull(lCount) ? (Int16)0 : lRead.GetInt16(lCount);
                    lCount++;
                    lInfo.Child1 = lRead.IsDBNull(lCount) ? (Int16)0 : lRead.GetInt16(lCount);
                    lCount++;
                    lInfo.Child2 = lRead.IsDBNull(lCount) ? (Int16)0 : lRead.GetInt16(lCount);
                    lCount++;
                    lInfo.Child3 = lRead.IsDBNull(lCount) ? (Int16)0 : lRead.GetInt16(lCount);
                    lCount++;
                    lInfo.SingleRate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.SharingRate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.ExtraRate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.UnitRate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.Child1Rate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.Child2Rate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.Child3Rate = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    // The accommodation amount is worked out from the rates just read and the
                    // stay's overlap with the report period. The stored AccommodationTotal is not
                    // used. The result is treated as VAT-inclusive, and excl VAT is inclusive
                    // minus the VAT part.
                    lAccomAmount = getReportAccomAmount(lInfo, pStartDate, pEndDate);
                    lVat = getReportVATAmount(lAccomAmount);
                    lInfo.VatAmount = lVat;
                    lInfo.AccomInclVAT = lAccomAmount;
                    lInfo.AccomExclVAT = lAccomAmount - lVat;
                    lInfo.Extras = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.Payment1 = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.Payment2 = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    // Balance is the sum of the reservation's non-cancelled transactions. When the
                    // reservation has none, that sum is NULL and is reported as 0.
                    lInfo.Balance = lRead.IsDBNull(lCount) ? (decimal)0 : lRead.GetDecimal(lCount);
                    lCount++;
                    lInfo.VenueID = lRead.IsDBNull(lCount) ? 0 : lRead.GetInt32(lCount);
                    lResult.Add(lInfo);
                }
                lRead.Close();
                lDB.Close();
            }
            catch (Exception e)
            {
                lDB.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                // As in GetGroups, failures come back as null and the exception is only logged.
                return null;
            }
            return lResult;
        }
        /// <summary>
        /// Returns the accommodation charge for the part of a stay that falls inside the report
        /// period. It first chooses a day count from how the stay overlaps the period, then
        /// multiplies the count by the rates.
        /// </summary>
        private static decimal getReportAccomAmount(reportInfo pInfo, DateTime pStartDate, DateTime pEndDate)
        {
            decimal lResult = 0;
            int lDays = 0;
            // The cases are tested in order, and a stay that matches none of them gets 0 days.
            // Stays that end inside the period count to departure without adding a day. Stays that
            // run past the end add one day, because the end day is counted as included. For a
            // period of days 1 to 10 and a stay from day 8 to day 13, the third case applies: 10 -
            // 8 + 1 = 3 days.
            if(pInfo.ArrivalDate <= pStartDate && pInfo.DepartureDate > pStartDate && pInfo.DepartureDate <= pEndDate)
                lDays = (pInfo.DepartureDate.Date - pStartDate.Date).Days;
            else if(pInfo.ArrivalDate >= pStartDate && pInfo.DepartureDate <= pEndDate)
                lDays = (pInfo.DepartureDate.Date - pInfo.ArrivalDate.Date).Days;
            else if(pInfo.ArrivalDate >= pStartDate && pInfo.ArrivalDate <= pEndDate && pInfo.DepartureDate > pEndDate)
                lDays = (pEndDate.Date - pInfo.ArrivalDate.Date).Days + 1;
            else if(pInfo.ArrivalDate < pStartDate && pInfo.DepartureDate > pEndDate)
                lDays = (pEndDate.Date - pStartDate.Date).Days + 1;
            // A positive unit rate prices the whole room per day and ignores the guest counts,
            // including children.
            if(pInfo.UnitRate > 0)
                lResult = pInfo.UnitRate * (decimal)lDays;
            else
            {
                // Only the first positive rate among single, sharing and extra is used, multiplied
                // by all adults. Adults 2, single rate 100 and 3 days give 600. Child rates are
                // always added on top: 50 for one child over 3 days adds 150, for 750 in total.
                if(pInfo.SingleRate > 0)
                    lResult = pInfo.SingleRate * (decimal)pInfo.Adults * (decimal)lDays;
                else if(pInfo.SharingRate > 0)
                    lResult = pInfo.SharingRate * (decimal)pInfo.Adults * (decimal)lDays;
                else if (pInfo.ExtraRate > 0)
                    lResult = pInfo.ExtraRate * (decimal)pInfo.Adults * (decimal)lDays;
                lResult += pInfo.Child1Rate * (decimal)pInfo.Child1 * (decimal)lDays;
                lResult += pInfo.Child2Rate * (decimal)pInfo.Child2 * (decimal)lDays;
                lResult += pInfo.Child3Rate * (decimal)pInfo.Child3 * (decimal)lDays;
            }
            return lResult;
        }
        private static decimal getReportVATAmount(decimal pAccomTotal)
        {
            // Takes the VAT part out of a total that already includes 14% VAT. For example, 1140 *
            // 14 / 114 = 140, which leaves 1000 excluding VAT.
            return pAccomTotal * (decimal)14 / (decimal)114;
        }
        #region CheckIn/Out Functions
        /// <summary>
        /// Loads every active reservation whose group ID equals pGroupID. The master row is
        /// included, since it carries its own ID as the group ID.
        /// </summary>
        public static SdlReservation[] LoadGroup(int pGroupID)
        {
            SdlReservation lResOld;
            SdlReservation[] lAr = null;
            SqlDataReader lRead;
            SqlConnection lDB = SdlDB.newConnection();
            
            try
            {
                // The return happens before the connection is opened. A group ID of zero or below
                // gives null, not an empty array.
                if (pGroupID <= 0)
                    return lAr;
                string lSql = "SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) " +
                    "WHERE CRS_GroupReservationID=" + pGroupID.ToString() + " AND IsActive=" + SdlDB.SQLBoolean(true);
                lDB.Open();
                SqlCommand lCmd = new SqlCommand(lSql, lDB);
                lRead = lCmd.ExecuteReader();
                while (lRead.Read())
                {
                    lResOld = new SdlReservation();
                    // Each member is loaded in full through its row ID. Rows whose load returns
                    // false are skipped, so the array can be shorter than the number of matching
                    // rows.
                    if(lResOld.load(SdlDB.SQLGetId(lRead, 0)) == true)
                        addResToResArray(lResOld, ref lAr);
                }
                lRead.Close();
                lDB.Close();
            }
            catch (Exception e)
            {
                lDB.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", e);
            }
            // The array starts as null and is passed by ref, so the helper can replace it. If no
            // reservation is added, callers get null rather than an empty array.
            return lAr;
        }
        #endregion
    }
}
