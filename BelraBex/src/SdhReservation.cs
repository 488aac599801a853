/*
 * Reads reservation rows from the database into SdhReservation objects, works out and stores
 * automatic deposit values, and saves reservations with follow-up work done on a background
 * thread. The Load overloads build a query and pass it to doLoad. For each row, doLoad resets this
 * instance with Initialise, fills its fields by column ordinal, fetches contacts and rates on a
 * parallel thread, fills in the venue's default times and adds a shallow clone to the result list.
 * Because doLoad writes into the instance it is called on, that instance ends up holding the last
 * row read. The static Save runs DoAllChecks, saves the instance, then starts correspondence,
 * activity logging, availability and booking reporting on a separate thread without waiting for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers.DatabaseInterface;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace BelraBex
{
    public partial class SdhReservation
    {
        #region Variables

        /// <summary>
        /// Puts the fields back to their defaults before a row is read or a new reservation is
        /// built: -1 for most IDs, zero for counts and amounts, empty strings for text, and the
        /// current time for most dates. doLoad calls it for each row, so a column it does not read
        /// keeps these defaults instead of a value left over from the previous row.
        /// </summary>
        public void Initialise()
        {          
            mChannelID = -1;
            mReservationID = -1;
            mGroupResID = mRateNameID = mContactID = mProductID = mOtherAccID = mConfResID = mConferenceTypeID = mAgentID = -1;
            mAgentID2 = -1;
            mResTypeID = 0;
            mResReasonID = -1;
            mAdults = mChild1 = mChild2 = mChild3 = 0;
            mReservationStatusID = 0;
            // A new or freshly reset reservation belongs to the venue currently active in
            // SdlCache.
            mVenueID = SdlCache.ActiveVenue.VenueID;
            mReferalID = 0;           
            mAttention = mRemarks = mVoucher = mWebResNumber = mGroupName = mVATRegNo = mUserText1 = mUserText3 = mETA = mETD = mStartTime = mCancelReason = mEndTime = "";
            mCreatedBy = "";
            mWebGroupGUID = Guid.Empty;
            mWebGUID = Guid.Empty;
            mCancelByUserID = -1;
            mBookedByContactID = -1;
            mPaymentContactID = -1;
            mContacts = null;
            // All of these dates start at the current time. doLoad also falls back to the current
            // time when the cancel, deposit or conference date columns are null.
            mDepositDate = mConfDepositDate = mConfPaymentDate = mDateArrival = mDateDeparture = mCancelDate = mDateCreated = DateTime.Now;
            // DateTime.MaxValue stands for a hold with no expiry time, and doLoad uses the same
            // value when the column is null.
            mHoldExpire = DateTime.MaxValue;
            mIsSpecialColor = false;
            mIsTempStorage = false;
            mIsTentative = false;
            mIntChecked = false;
            mCommRecalc = true;
            mDepositRecalc = true;
            mCommissionRecalc = true;
            mAgentAsked = false;
            mGuestPays = true;
            mIsConverted = false;
            mIs24Hours = true;
            mNoMove = false;
            mPOSBlock = false;
            mNoShow = false;
            mAcceptPrice = false;            
            mIsActive = true;
            mIsConfRoom = false;
            mIsConference = false;                                   
            mIgnoreAuto = false;
            mMarketCatID = 0;
            mReservationText3ID = 0;
            mDepositPercentage = mConfDepositPercentage = mConfPaymentPercentage = 0.00F;
            mDepositDateType = mDepositNoDays = 0;
            mDepositAmount = mConfDepositAmount = mConfPaymentAmount = decimal.Zero; 
            mBalanceGuest = mBalanceCompany = decimal.Zero;
            mReservationStatusID = 0;
            mAutomateGroupCharges = false;
            mChargeMaster = true;
            mDisableDates = false;
            mDisableMovingRooms = false;
            mDisableCancelRooms = false;
            mDisableSplitRooms = false;
            mDisableRemoveFromGroup = false;
            mCRSFolio = -1;
            mLocalGroundHandler = "";
            mInternationalGroundHandler = "";
            mPricePerDayChild1 = mPricePerDayChild2 = mPricePerDayChild3 = mPricePerDayExtraAdult = mPricePerDaySingle = mPricePerDayUnit = mAccommodationTotal = 0.00M;
            mNoChargeSingleAdult                       = false;
            mNoChargeSharingAdult                      = false;
            mNoChargeExtraAdult                        = false;
            mNoChargeUnitPrice                         = false;
            mNoChargeChild1                            = false;
            mNoChargeChild2                            = false;
            mNoChargeChild3                            = false;
            mCustomRateID                              = -1;
            mRateTotal                                 = 0.00M;
            mFromVenueID                               = -1;
            mOnlineCommissionPerc                      = 0.00F;
            mOnlineCommissionAmount                    = 0.00M;
            mOnlineDepositTotal                        = 0.00M;
            mOnlineCommissionDeducted                  = false;
            mFromOwnWebsite                            = false;
            mSurveyManualControl                       = false;
            mSurveyUploaded                            = false;
            mCustomDeposit                             = false;
            mForceLongStayRule                         = false;
            mExcludeCommission                         = false;
            mSplit_ReservationID                       = -1;
            KeyCardCreated                             = false;
            ExcludeLocalPricePDF = false;
            ExcludeForeignPricePDF = false;
            HasVirtualCardPayment						= false;
			UpdateAvailability							= true;
			// DateTime.MaxValue marks an auto-cancel date that is not set. When doLoad finds this
			// value together with IsAutoCancel, it works out a date from the auto-cancel settings.
			mAutoCancelDate								= DateTime.MaxValue;
            mIsAutoCancel = true;
			mVirtualCC = false;

			VCCCardNumber = string.Empty; VCCSeriesCode = string.Empty; CCSeriesCode = string.Empty; VCCExpireDate = string.Empty;
			// SqlDateTime.MinValue is the earliest date that SQL Server's datetime type accepts,
			// so these defaults can be written to such a column without going out of range.
			VCCChargeStartDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value; VCCChargeEndDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			VCCMaxAmount = decimal.Zero; VCCChargedAmount = decimal.Zero;
			CardType = string.Empty;

			mCurrencyNumber = -1;
			// Like the -1 IDs above, a negative rate is outside the range of real values until a
			// loaded row supplies one.
			mCurrencyRate = new decimal( -1 );
			mCurrencyDateTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

			mCorrespondenceSentTotal = 0;
		}
        #endregion

		#region CRUD methods

		/// <summary>
		/// An empty GUID is rejected without a query. Otherwise this returns true when at least one
		/// row was read, and that row's values are then held in this instance's fields.
		/// </summary>
		public bool Load(Guid pWebGUID)
        {
            if (Equals(pWebGUID, Guid.Empty)) { return false; }

            var resList = doLoad(selectQueryString(pWebGUID));

            return resList.Count > 0;
        }

        /// <summary>
        /// Zero and negative IDs are rejected before any query is built, because stored reservation
        /// IDs are positive.
        /// </summary>
        public bool Load(int pResID)
        {
            if (pResID <= 0) { return false; }

            var resList = doLoad(selectQueryString(pResID));

            return resList.Count > 0;
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="pWhere">T-SQL Where statement. DON'T FORGET the "WHERE" before the condition.</param>
        public List<SdhReservation> Load(string pWhere, List<Structs.DBParam> pParams = null)
        {
            // An empty condition returns an empty list and never reaches doLoad. Otherwise the
            // caller's WHERE text is appended straight to getQueryString, and pParams bind any
            // parameters that text refers to.
            if (String.IsNullOrEmpty(pWhere)) return new List<SdhReservation>();

            return doLoad(getQueryString() + pWhere, pParams);
        }

        /// <summary>
        /// An empty ID list returns an empty list without querying, so selectQueryString never
        /// receives an empty list.
        /// </summary>
        public List<SdhReservation> Load(List<int> pReserIDs)
        {
            if (pReserIDs.Count <= 0) { return new List<SdhReservation>(); }

            return doLoad(selectQueryString(pReserIDs));
        }

        /// <summary>
        /// Runs the query and turns each row into a reservation. The instance it is called on is
        /// overwritten for each row, and a shallow copy of each row is added to the returned list.
        /// Columns are read by fixed ordinal, so the SELECT text must list its columns in exactly
        /// the order of these indexes.
        /// </summary>
        private List<SdhReservation> doLoad(string pSQLstr, List<Structs.DBParam> pParams = null)
        {
            List<SdhReservation> resList = new List<SdhReservation>();

            if (String.IsNullOrEmpty(pSQLstr)) return resList;

            // If the query returns no rows, Initialise never runs, so clearing the ID here keeps a
            // stale ID from a previous load out of this instance.
            mReservationID = -1;
            try
            {
                // The handler and the reader below are disposed when their using blocks end, even
                // if reading a row throws.
                using (var dbHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    dbHandler.CreateCommand(pSQLstr);

                    // Each parameter is added by its name, in list order. When the list is null or
                    // empty, none are added.
                    if (!SdlCache.ListIsNullOrEmpty(pParams))
                    {
                        for (int i = 0; i < pParams.Count; i++)
                            dbHandler.AddParameter(pParams[i].Name, pParams[i].DBType, pParams[i].Value);
                    }

                    using (var reader = dbHandler.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Runs before each row so that fields this loop does not assign start
                            // from defaults and not from the previous row.
                            Initialise();
                            #region Load reservation
                            // The ID is read first because the contacts-and-rates thread started
                            // next needs it.
                            mReservationID = reader.GetInt32(0);

                            // Loads contacts and rates at the same time as the remaining columns
                            // are read. The thread writes mContacts and mReservationRates on this
                            // instance, and it is joined before the instance is cloned, so every
                            // clone carries these lists.
                            var mThreadContacts = new System.Threading.Thread(() =>
                            {
                                mContacts = loadReservationContacts();
                                mReservationRates = BelraBex.ReservationRates.LoadReservationRates(mReservationID);
                            });
                            mThreadContacts.Start();

                            mResTypeID = dbHandler.SQLGetId(reader, 1);
                            mVenueID = reader.GetInt32(2);
                            mContactID = dbHandler.SQLGetId(reader, 3);
                            mOtherAccID = dbHandler.SQLGetId(reader, 4);

                            mAgentID = dbHandler.SQLGetId(reader, 5);
                            mGroupResID = dbHandler.SQLGetId(reader, 6);
                            mUserID = reader.GetInt32(7);
                            mProductID = dbHandler.SQLGetId(reader, 8);
                            mReferalID = dbHandler.SQLGetId(reader, 9);

                            mRateNameID = dbHandler.SQLGetId(reader, 10);

                            // A missing or non-positive rate name falls back to the active venue's
                            // default reservation rate name.
                            if (mRateNameID <= 0)
                            {
                                mRateNameID = SdlCache.ActiveVenue.DefaultReservationRateNameID;
                            }


                            mReservationStatusID = reader.GetInt32(11);
                            mDateCreated = reader.GetDateTime(12);
                            mDateArrival = reader.GetDateTime(13);
                            mDateDeparture = reader.GetDateTime(14);

                            mAdults = reader.GetInt16(15);
                            mChild1 = reader.GetInt16(16);
                            mChild2 = reader.GetInt16(17);
                            mChild3 = reader.GetInt16(18);
                            mDepositAmount = reader.GetDecimal(19);

                            // These strings are cleared first so that a null column below leaves
                            // an empty string and not text from the previous row.
                            mWebResNumber = mGroupName = mVATRegNo = mAttention = mVoucher = mRemarks = mETA = mETD = "";
                            
                            if (!reader.IsDBNull(20))
                                mGroupName = reader.GetString(20);

                            if (!reader.IsDBNull(21))
                                mVATRegNo = reader.GetString(21);

                            if (!reader.IsDBNull(22))
                                mWebResNumber = reader.GetString(22);

                            if (!reader.IsDBNull(23))
                                mAttention = reader.GetString(23);

                            if (!reader.IsDBNull(24))
                                mVoucher = reader.GetString(24);

                            if (!reader.IsDBNull(25))
                                mRemarks = reader.GetString(25);

                            if (!reader.IsDBNull(26))
                                mETA = reader.GetString(26);

                            if (!reader.IsDBNull(27))
                                mETD = reader.GetString(27);

                            // A null deposit percentage reads as zero.
                            mDepositPercentage = (reader.IsDBNull(28)) ? (float)0.00 : reader.GetFloat(28);
                            mIsSpecialColor = reader.GetBoolean(29);
                            mIsTempStorage = reader.GetBoolean(30);

                            // The six colour components are read as single bytes, so the columns
                            // must hold values from 0 to 255.
                            this.ForecolorR = reader.GetByte(31);
                            this.ForecolorG = reader.GetByte(32);
                            this.ForecolorB = reader.GetByte(33);
                            this.BackcolorR = reader.GetByte(34);
                            this.BackcolorG = reader.GetByte(35);
                            this.BackcolorB = reader.GetByte(36);

                            mStartTime = mEndTime = "";

                            if (!reader.IsDBNull(37)) { mStartTime = reader.GetString(37); }
                            if (!reader.IsDBNull(38)) { mEndTime = reader.GetString(38); }

                            mIsActive = reader.GetBoolean(39);
                            mIs24Hours = reader.GetBoolean(40);
                            mAgentAsked = reader.GetBoolean(41);
                            mGuestPays = reader.GetBoolean(42);
                            mIsConverted = reader.GetBoolean(43);
                            mIgnoreAuto = reader.GetBoolean(44);
                            mBookedByContactID = dbHandler.SQLGetId(reader, 45);

                            // A null cancel date becomes the current time, the same as in
                            // Initialise.
                            mCancelDate = (reader.IsDBNull(46) ? DateTime.Now : reader.GetDateTime(46));
                            mCancelReason = dbHandler.SQLGetString(reader, 47);
                            mCancelByUserID = dbHandler.SQLGetId(reader, 48);

                            mNoMove = reader.GetBoolean(49);

                            mUserText1 = mUserText3 = "";
                            if (!reader.IsDBNull(50)) { mUserText1 = reader.GetString(50); }
                            if (!reader.IsDBNull(52)) { mUserText3 = reader.GetString(52); }

                            if (!reader.IsDBNull(53)) { mMarketCatID = dbHandler.SQLGetId(reader, 53); }

                            mConfResID = dbHandler.SQLGetId(reader, 54);
                            mIsConfRoom = reader.GetBoolean(55);
                            mIsTentative = reader.GetBoolean(56);

                            mConferenceTypeID = dbHandler.SQLGetId(reader, 57);
                            mIsConference = reader.GetBoolean(58);

                            mCommRecalc = reader.GetBoolean(59);
                            mConfDepositDate = (reader.IsDBNull(60) ? DateTime.Now : reader.GetDateTime(60));
                            // The conference deposit date is never later than arrival. For
                            // example, a stored date five days after arrival is moved back to the
                            // arrival value.
                            if (mConfDepositDate.Date > mDateArrival) { mConfDepositDate = mDateArrival; }

                            mConfPaymentDate = (reader.IsDBNull(61) ? DateTime.Now : reader.GetDateTime(61));

                            mConfDepositAmount = (reader.IsDBNull(62) ? decimal.Zero : reader.GetDecimal(62));
                            mConfPaymentAmount = (reader.IsDBNull(63) ? decimal.Zero : reader.GetDecimal(63));

                            mConfDepositPercentage = (reader.IsDBNull(64) ? (float)0.00 : reader.GetFloat(64));
                            mConfPaymentPercentage = (reader.IsDBNull(65) ? (float)0.00 : reader.GetFloat(65));


                            mIntChecked = reader.GetBoolean(66);
                            mDepositRecalc = reader.GetBoolean(67);

                            mPaymentContactID = dbHandler.SQLGetId(reader, 68);
                            // When either stored balance is null, both balances are worked out
                            // again through SdhTransaction.UpdateBalances, which writes into the
                            // two fields by reference. Otherwise both are taken from the row.
                            if (reader.IsDBNull(69) || reader.IsDBNull(70))
                            {
                                SdhTransaction.UpdateBalances(mReservationID, ref mBalanceGuest, ref mBalanceCompany);
                            }
                            else
                            {
                                mBalanceGuest = reader.GetDecimal(69);
                                mBalanceCompany = reader.GetDecimal(70);
                            }

                            mResponsibleUserID = dbHandler.SQLGetId(reader, 71);

                            mWebGUID = (reader.IsDBNull(72) ? Guid.Empty : reader.GetGuid(72));
                            mWebGroupGUID = (reader.IsDBNull(73) ? Guid.Empty : reader.GetGuid(73));

                            
                            // A null hold expiry means no expiry, shown as DateTime.MaxValue.
                            mHoldExpire = (reader.IsDBNull(74) ? DateTime.MaxValue : reader.GetDateTime(74));

                            mDepositDateType = reader.GetInt32(75);
                            mDepositNoDays = reader.GetInt32(78);

                            mChargeMaster = reader.GetBoolean(79);

                            mResReasonID = dbHandler.SQLGetId(reader, 80);

                            mNoShow = reader.GetBoolean(81);
                            mAcceptPrice = reader.GetBoolean(82);

                            mCommissionRecalc = reader.GetBoolean(83);

                            mDepositDate = (reader.IsDBNull(84) ? DateTime.Now : reader.GetDateTime(84));
                            // The deposit date is clamped to arrival, in the same way as the
                            // conference deposit date above.
                            if (mDepositDate.Date > mDateArrival) { mDepositDate = mDateArrival; }

                            mDisableMovingRooms = reader.GetBoolean(85);
                            mDisableDates = reader.GetBoolean(86);

                            mCRSFolio = dbHandler.SQLGetId(reader, 87);

                            mInternationalGroundHandler = (reader.IsDBNull(88) ? "" : reader.GetString(88));

                            mLocalGroundHandler = (reader.IsDBNull(89) ? "" : reader.GetString(89));
                            mPricePerDayChild1 = (reader.IsDBNull(90) ? 0.00M : reader.GetDecimal(90));
                            mPricePerDayChild2 = (reader.IsDBNull(91) ? 0.00M : reader.GetDecimal(91));
                            mPricePerDayChild3 = (reader.IsDBNull(92) ? 0.00M : reader.GetDecimal(92));
                            mPricePerDayExtraAdult = (reader.IsDBNull(93) ? 0.00M : reader.GetDecimal(93));
                            mPricePerDaySingle = (reader.IsDBNull(94) ? 0.00M : reader.GetDecimal(94));
                            mPricePerDayUnit = (reader.IsDBNull(95) ? 0.00M : reader.GetDecimal(95));
                            mAccommodationTotal = (reader.IsDBNull(96) ? 0.00M : reader.GetDecimal(96));
                            mAgentID2 = dbHandler.SQLGetId(reader, 97);

                            mCRS_GroupID = (reader.IsDBNull(98)) ? -1 : reader.GetInt32(98);
                            mCRS_MustCancelBooking = (reader.IsDBNull(99)) ? false : reader.GetBoolean(99);

                            mAutomateGroupCharges = (reader.IsDBNull(100)) ? false : reader.GetBoolean(100);

                            // Unlike the other per-day prices, which default to zero, a null
                            // sharing price becomes -1.
                            mPricePerDaySharing = (reader.IsDBNull(101) ? -1.00M : reader.GetDecimal(101));
                            mCreatedBy = (reader.IsDBNull(102) ? "" : reader.GetString(102));
                            mChannelID = dbHandler.SQLGetId(reader, 103);

                            mNoChargeChild1 = (reader.IsDBNull(104)) ? false : reader.GetBoolean(104);
                            mNoChargeChild2 = (reader.IsDBNull(105)) ? false : reader.GetBoolean(105);
                            mNoChargeChild3 = (reader.IsDBNull(106)) ? false : reader.GetBoolean(106);

                            mNoChargeSingleAdult = (reader.IsDBNull(107)) ? false : reader.GetBoolean(107);
                            mNoChargeSharingAdult = (reader.IsDBNull(108)) ? false : reader.GetBoolean(108);
                            mNoChargeExtraAdult = (reader.IsDBNull(109)) ? false : reader.GetBoolean(109);
                            mNoChargeUnitPrice = (reader.IsDBNull(110)) ? false : reader.GetBoolean(110);

                            mDisableCancelRooms = (reader.IsDBNull(111)) ? false : reader.GetBoolean(111);
                            mDisableSplitRooms = (reader.IsDBNull(112)) ? false : reader.GetBoolean(112);
                            mDisableRemoveFromGroup = (reader.IsDBNull(113)) ? false : reader.GetBoolean(113);

                            mPOSBlock = reader.GetBoolean(115);
                            mCustomRateID = dbHandler.SQLGetId(reader, 116);
                            mRateTotal = (reader.IsDBNull(117)) ? decimal.Zero : reader.GetDecimal(117);

                            mIntTourOperatorID = dbHandler.SQLGetId(reader, 118);

                            mFromVenueID = dbHandler.SQLGetId(reader, 120);
                            mOnlineCommissionPerc = (reader.IsDBNull(121)) ? 0.00F : reader.GetFloat(121);
                            mOnlineCommissionAmount = dbHandler.SQLGetDecimal(reader, 122);
                            mOnlineDepositTotal = dbHandler.SQLGetDecimal(reader, 123);
                            mOnlineCommissionDeducted = (reader.IsDBNull(124)) ? false : reader.GetBoolean(124);
                            mFromOwnWebsite = (reader.IsDBNull(125)) ? false : reader.GetBoolean(125);
                            mSurveyManualControl = (reader.IsDBNull(126)) ? false : reader.GetBoolean(126);
                            mSurveyUploaded = reader.GetBoolean(127);
                            mCustomDeposit = reader.GetBoolean(128);
                            mForceLongStayRule = reader.GetBoolean(129);
                            mExcludeCommission = reader.GetBoolean(130);

                            // A null column leaves the ID at zero, which is also the default set
                            // in Initialise.
                            mReservationText3ID = (!reader.IsDBNull(131)) ? dbHandler.SQLGetId(reader, 131) : 0;

                            mCurrencyRate = dbHandler.SQLGetDecimal(reader, 132);
                            mCurrencyDateTime = dbHandler.SQLGetDateTime(reader, 133);

                            mSplit_ReservationID = dbHandler.SQLGetId(reader, 134);

                            mChargeConf = (reader.IsDBNull(135)) ? false : reader.GetBoolean(135);
                            KeyCardCreated = (reader.IsDBNull(136)) ? false : reader.GetBoolean(136);
                            ExcludeLocalPricePDF = (reader.IsDBNull(137)) ? false : reader.GetBoolean(137);
                            AutoCancelDate = (reader.IsDBNull(138)) ? DateTime.MaxValue : reader.GetDateTime(138);
                            IsAutoCancel = (reader.IsDBNull(139)) ? false : reader.GetBoolean(139);
                            // When no auto-cancel date is stored but auto-cancel is on, the date
                            // comes from the AutoCancelReservations settings. If those count from
                            // creation, the date is the creation date plus CancelDays. Otherwise
                            // it is arrival minus CancelDays; for example, with CancelDays 3 it
                            // falls three days before arrival. A null flag column reads as false
                            // here, even though Initialise defaults it to true.
                            if ( (AutoCancelDate == DateTime.MaxValue) && (IsAutoCancel == true) )
                            {
                                AutoCancelReservations cancRes = AutoCancelReservations.StaticLoad();
                                AutoCancelDate = (cancRes.ByCreatedDate == true) ? DateCreated.AddDays(cancRes.CancelDays) : mDateArrival.AddDays(((Int32)cancRes.CancelDays) * -1);
                            }
                            HasVirtualCardPayment = (reader.IsDBNull(140)) ? false : reader.GetBoolean(140);
                            VirtualCC = (reader.IsDBNull(141)) ? false : reader.GetBoolean(141);

							mCurrencyNumber = dbHandler.SQLGetId( reader, 142 );

							VCCCardNumber = dbHandler.SQLGetString( reader, 143 );
							VCCSeriesCode = dbHandler.SQLGetString( reader, 144 );
							VCCExpireDate = dbHandler.SQLGetString( reader, 145 );
							VCCChargeStartDate = dbHandler.SQLGetDateTime( reader, 146 );
							VCCChargeEndDate = dbHandler.SQLGetDateTime( reader, 147 );
							VCCMaxAmount = dbHandler.SQLGetDecimal( reader, 148 );
							VCCChargedAmount = dbHandler.SQLGetDecimal( reader, 149 );

                            ExcludeForeignPricePDF = (reader.IsDBNull(150)) ? false : reader.GetBoolean(150);

							CorrespondenceSentTotal = dbHandler.SQLGetId(reader, 151);

                            CCSeriesCode = dbHandler.SQLGetString(reader, 152);
                            CardType = dbHandler.SQLGetString(reader, 153);
                            #endregion
                            #region default and cleanup
                            // A negative status is stored as zero.
                            if (ReservationStatusID <= 0) ReservationStatusID = 0;

                            // Only empty times are filled in. Conference rooms use the venue's CMS
                            // arrive and depart times and other reservations use its normal ones.
                            // The start time takes the arrival time and the end time takes the
                            // departure time.
                            if (SdlCache.ActiveVenue != null)
                            {
                                if (mIsConfRoom)
                                {
                                    if (mETA == null || mETA == "") mETA = SdlCache.ActiveVenue.CMSTimeArrive;
                                    if (mETD == null || mETD == "") mETD = SdlCache.ActiveVenue.CMSTimeDepart;
                                    if (mStartTime == null || mStartTime == "") mStartTime = SdlCache.ActiveVenue.CMSTimeArrive;
                                    if (mEndTime == null || mEndTime == "") mEndTime = SdlCache.ActiveVenue.CMSTimeDepart;
                                }
                                else
                                {
                                    if (mETA == null || mETA == "") mETA = SdlCache.ActiveVenue.TimeArrive;
                                    if (mETD == null || mETD == "") mETD = SdlCache.ActiveVenue.TimeDepart;
                                    if (mStartTime == null || mStartTime == "") mStartTime = SdlCache.ActiveVenue.TimeArrive;
                                    if (mEndTime == null || mEndTime == "") mEndTime = SdlCache.ActiveVenue.TimeDepart;
                                }
                            }
                            // Waits for the contacts and rates thread so that the snapshot and the
                            // list copy below include its results.
                            mThreadContacts.Join();
                            #endregion

                            // MemberwiseClone is shallow, so this snapshot and the list entry
                            // share reference fields such as the contact and rate lists with this
                            // instance.
                            this.OriginalClass = (SdhReservation)this.MemberwiseClone();
                            // The list gets its own copy, so the next row's Initialise does not
                            // overwrite it. This instance keeps the values of the last row.
                            resList.Add((SdhReservation)MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged, then thrown again as a new exception with the same message
                // and the original as inner exception.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                throw new Exception(ex.Message, ex);
            }
            return resList;
        }

        /// <summary>
        /// Fills in an automatic deposit for a saved reservation that has no deposit yet, updates
        /// pRes in memory and stores the values through SaveDepositValues. Each guard below returns
        /// without changing anything.
        /// </summary>
        public static void CalculateAndSaveNewReserDepositValues(ref SdhReservation pRes)
        {
            DateTime tmpNewDepositDate = DateTime.Now;
            float tmpNewDepositPerc = 0.00F;
            decimal tmpNewDepositAmount = default(decimal);

            DateTime tmpDateCreated = DateTime.Now;
            var tmpVenue = SdlCache.ActiveVenueFromDB;

            if (pRes.DepositAmount > decimal.Zero) { return; }
            if (pRes.ReservationID <= 0) { return; }
            if (pRes.IsConference) { return; }
            if (pRes.CustomDeposit) { return; }

            // Skips a reservation that belongs to a group folio other than its own while
            // ChargeMaster is set.
            if ((pRes.GroupReservationFolio > 0) && (pRes.ChargeMaster) && (pRes.ReservationID != pRes.GroupReservationFolio)) { return; }

            // The deposit is only automated when the venue's automation setting for this
            // reservation is Always.
            if (tmpVenue.AutomateTransactions(pRes) != Enums.AutomateTransConsts.Always) { return; }

            // A zero or negative deposit percentage means there is no deposit to calculate.
            tmpNewDepositPerc = SdlCache.GetDepositPerc(pRes);
            if (tmpNewDepositPerc <= 0.00F) { return; }

            // The charge total depends on the venue's DepositAccomOnly setting and on the inverse
            // of DepositLessComm. The call also returns the creation date of the first
            // accommodation transaction, which one of the deposit-date rules uses.
            Structs.CalculateDepositAmount tmpStructDepAmount = CalculateDepositAmount1(pRes.ReservationID, tmpVenue.DepositAccomOnly, !tmpVenue.DepositLessComm);
            decimal tmpChargeTotal = tmpStructDepAmount.Amount;
            tmpDateCreated = tmpStructDepAmount.FirstAccomDateCreated;

            decimal tmpPerc = 0.00M;
            // The float percentage is converted to decimal through its string form. If parsing
            // fails, tmpPerc stays zero and so does the deposit amount.
            decimal.TryParse(tmpNewDepositPerc.ToString(), out tmpPerc);

            // For example, a charge total of 2000 at 25 percent gives 2000 × 0.25 = 500.
            tmpNewDepositAmount = (tmpChargeTotal * (tmpPerc / 100));

            // The absolute value makes the sign of DepositDue irrelevant, and each case sets the
            // direction instead. For example, DepositDue -7 becomes 7, so FromResArrival gives
            // seven days before arrival and FromResCreated gives seven days after creation.
            Int32 tmpNoDays = Math.Abs(tmpVenue.DepositDue);
            switch ((Enums.DepositDateType)tmpVenue.DepositDateType)
            {
                case Enums.DepositDateType.FromResCreated:
                    tmpNewDepositDate = pRes.DateCreated.AddDays(tmpNoDays);
                    break;
                case Enums.DepositDateType.FromFirstAccTransCaptured:
                    tmpNewDepositDate = tmpDateCreated.AddDays(tmpNoDays);
                    break;
                case Enums.DepositDateType.FromResArrival:
                    tmpNewDepositDate = pRes.DateArrival.AddDays(tmpNoDays * -1);
                    break;
                // Any other deposit date type is handled the same way as FromResArrival.
                default:
                    tmpNewDepositDate = pRes.DateArrival.AddDays(tmpNoDays * -1);
                    break;
            }

            // CustomDeposit is saved as false because these values are calculated, not entered by
            // hand, and that keeps the CustomDeposit guard above from blocking later
            // recalculation.
            var tmpResDepValues = new Structs.ReservationDepositValues
            {
                ReservationID = pRes.ReservationID,
                DepositDate = tmpNewDepositDate,
                DepositPercentage = tmpNewDepositPerc,
                DepositAmount = tmpNewDepositAmount,
                CustomDeposit = false,
                VenueID = tmpVenue.VenueID
            };

            // Copying the values onto pRes lets the caller see the new deposit without reloading.
            // SaveDepositValues then stores the same struct.
            pRes.DepositDate = tmpResDepValues.DepositDate;
            pRes.DepositPercentage = tmpResDepValues.DepositPercentage;
            pRes.DepositAmount = tmpResDepValues.DepositAmount;
            pRes.CustomDeposit = tmpResDepValues.CustomDeposit;

            SaveDepositValues(tmpResDepValues);
        }

        /// <summary>
        /// Uses pFolio as the reservation ID and saves with the given creation time and user
        /// through doSave, with its first flag set, unlike the instance Save.
        /// </summary>
        public bool InsertFromConvertion(int pFolio, DateTime pCreated, int pActiveUserID)
        {
            mReservationID = pFolio;
            return doSave(true, pCreated, pActiveUserID);
        }

        /// <summary>
        /// Skips DoAllChecks for cancelled reservations but still runs the automated follow-up
        /// entries.
        /// </summary>
        public static Structs.ResponseStruct SaveCancelledReservation(SdhReservation pRes, int pActiveUserID)
        {
            return Save(pRes, pActiveUserID, false, true);
        }

        /// <summary>
        /// Returns the check response as it is when the checks fail, without saving. After a
        /// successful save it returns at once with the reservation ID, while the follow-up work
        /// runs in the background.
        /// </summary>
        public static Structs.ResponseStruct Save(SdhReservation pRes, int pActiveUserID, bool doChecks = true, bool pDoAutomatedEntries = true)
        {
            Structs.ResponseStruct response = new Structs.ResponseStruct();
            response.CaptionText = "";
            response.MessageText = "";

            if (doChecks)
            {
                response = pRes.DoAllChecks();

                // The failed response from DoAllChecks is returned as it is, so the caller sees
                // its caption and message and nothing is saved.
                if (!response.Result) return response;
            }

            // DBReservation is built from the ID before the instance save. It is passed ahead of
            // pRes to the correspondence and activity-log routines, and its departure date is used
            // for the booking report.
            var DBReservation = new SdhReservation(pRes.ReservationID);

            // Save Reservation first
            if (pRes.Save(pActiveUserID))
            {
                // This thread is not joined, and its empty catch discards any error. The caller
                // gets a success response even if correspondence, logging, availability or
                // reporting fails.
                var tmpThread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        if (pDoAutomatedEntries == true)
                            AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Reservations, DBReservation, pRes, null, true);

                        // Each activity entry returned by GetActivityLogs is logged under the
                        // Reservation category for this reservation and user.
                        var lstActivityLog = GetActivityLogs(DBReservation, pRes);
                        if (lstActivityLog != null && lstActivityLog.Count > 0)
                        {
                            for (int i = 0; i < lstActivityLog.Count; i++)
                            {
                                SdlActivityLog.AddActivity(lstActivityLog[i], Enums.ActivityCategory.Reservation, pRes.ReservationID, pActiveUserID);
                            }
                        }

                        SRSInterface.AddAvail(pRes.ReservationID);

                        // The stay-changed report is only sent when an internet connection is
                        // found and CanReportToBookingCom allows it for the earlier departure
                        // date.
                        if (SBase.Utils.IsConnectedToInternet() && CanReportToBookingCom(pRes, Enums.BookingComReportType.StayChanged,
                               DBReservation.DateDeparture))
                        {
                            pRes.ReportToBookingCom(Enums.BookingComReportType.StayChanged, false, 
                                DBReservation.DateDeparture);
                        }
                    }
                    catch { }
                });
                tmpThread.Start();

                // The success response carries the saved ID and any caption or message left from
                // the checks.
                return new Structs.ResponseStruct() { Result = true, ID = pRes.ReservationID, CaptionText = response.CaptionText, MessageText = response.MessageText };
            }
            else
            {
                // A failed instance save returns only a failure message and starts no follow-up
                // thread.
                return new Structs.ResponseStruct() { Result = false, MessageText = "Reservation Save Failed" };
            }
        }

        /// <summary>
        /// Saves this instance through doSave with the current time and the acting user. It runs no
        /// checks and no follow-up work; those belong to the static Save.
        /// </summary>
        public bool Save(Int32 pActiveUserID)
        {
            return doSave(false, DateTime.Now, pActiveUserID);
        }
        #endregion
    }
}
