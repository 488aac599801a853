/*
 * Holds one reservation record as a serializable set of fields and properties, plus static helpers
 * that read and update the SdReservations table through SqlClient. Most properties pass straight
 * through to private fields, but a few derive or guard their values. RatePerNight builds a nightly
 * price from the per-day rates and guest counts, the two payment amounts are kept non-positive,
 * Held_UserID cannot be cleared once set, and ProductTypeName is looked up lazily.
 * LoadAllCalndrReservations reads a venue's active bookings for a date window and folds the joined
 * contact rows into CalndrBooking objects. ConvertToCalndrBooking builds the same shape from an
 * instance already in memory, while other helpers check for an existing group booking, pick the
 * main contact and flag departed bookings as survey-uploaded.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Data;
using Newtonsoft.Json;
using System.Web;
using System.Collections.Generic;

namespace LANREVO
{
    [System.Serializable]
    public partial class SdlReservation
    {
        #region PRIVATE MEMBERS

        private int mReservationStatusID;
        /// <summary>
        /// Guest counts are shorts; RatePerNight multiplies them by the decimal per-day rates.
        /// </summary>
        private short mAdults;
        private short mChild1;
        private short mChild2;
        private short mChild3;
        private bool mPayByChannel;
        private bool mCommissionDeducted;
        private bool mLevyIncluded;
        private float mCommissionPerc;
        private float mTaxPerc;
        private float mLevyPerc;
        private decimal mCommissionAmount;
        private decimal mAccommodationTotal;
        private decimal mTaxAmount;
        private decimal mLevyAmount;
        /// <summary>
        /// RatePerNight reads Single, Sharing, ExtraAdult, Unit, PerPerson and the three child
        /// rates; the Adult4 to Adult9p values are only passed through their own properties.
        /// </summary>
        private decimal mPricePerDaySingle;
        private decimal mPricePerDayExtraAdult;
        private decimal mPricePerDayAdult4;
        private decimal mPricePerDayAdult5;
        private decimal mPricePerDayAdult6;
        private decimal mPricePerDayAdult7;
        private decimal mPricePerDayAdult8;
        private decimal mPricePerDayAdult9p;
        private decimal mPricePerDayChild1;
        private decimal mPricePerDayChild2;
        private decimal mPricePerDayChild3;
        private decimal mPricePerDayUnit;
        private int mReservationActionID;
        private decimal mDepositTotal;
        private bool mWebUpdated;
        private decimal mPricePerDaySharing;
        private bool mCRS_MustBeCanceled;
        private bool mNoChargeUnitPrice;
        private bool mNoChargeSingleAdult;
        private bool mNoChargeSharingAdult;
        private bool mNoChargeExtraAdult;
        private bool mNoChargeChild1;
        private bool mNoChargeChild2;
        private bool mNoChargeChild3;
        /// <summary>
        /// May stay null after construction; GetMainContact and ConvertToCalndrBooking both test
        /// for null before reading it.
        /// </summary>
        private SdlContact[] mContacts;
        private bool mIsTempStorage;
        private decimal mPricePerDayPerPerson;
        private bool mNoShow;
        private bool mIsInvoiced;
        private SdlExtraProduct[] mExtraProducts;
        private decimal mOnlineAccommodationTotal;
        private bool mFromOwnWebsite;
        /// <summary>
        /// BalanceGuest and BalanceCompany are summed on every read of BalanceTotal.
        /// </summary>
        private decimal mBalanceGuest;
        private decimal mBalanceCompany;
        private bool mLockCommission;
        private bool mNoMove;
        private float mDepositPerc;
        private bool mRejectIfUnavailable;

        #endregion PRIVATE MEMBERS

        #region PUBLIC MEMBERS

        /// <summary>
        /// Returns the price of one night for the whole party, not multiplied by the number of
        /// nights. The adult part comes from the first rate type that is positive, and the child
        /// bands are added on top.
        /// </summary>
        public decimal RatePerNight
        {
            get
            {
                decimal RateAmount = 0;

                // Precedence is unit rate, then per-person rate, then the single, sharing and
                // extra-adult rates. A positive unit rate ignores the adult count entirely.
                if (mPricePerDayUnit > 0)
                {
                    RateAmount = mPricePerDayUnit;
                }
                else if (mPricePerDayPerPerson > 0)
                {
                    // Every adult pays the same per-person rate; for example 3 adults at 250 give
                    // 750.
                    RateAmount = mPricePerDayPerPerson * mAdults;
                }
                else if (mPricePerDaySingle > 0 || mPricePerDaySharing > 0 || mPricePerDayExtraAdult > 0)
                {
                    // With 0 adults none of the three branches matches and the adult part stays 0.
                    if (mAdults == 1)
                    {
                        RateAmount = mPricePerDaySingle;
                    }
                    else if (mAdults == 2)
                    {
                        // The sharing rate is per person, so two adults pay it twice; 400 sharing
                        // gives 800.
                        RateAmount = mPricePerDaySharing * mAdults;
                    }
                    else if (mAdults >= 3)
                    {
                        // From three adults up, every adult is charged the extra-adult rate; 3
                        // adults at 300 give 900.
                        RateAmount = mPricePerDayExtraAdult * mAdults;
                    }
                }

                // Each child band is added only when both its count and its rate are positive,
                // whichever adult branch ran. For example, the sharing case above plus 1 child at
                // 100 returns 900.
                if (mChild1 > 0 && mPricePerDayChild1 > 0)
                {
                    RateAmount += (mPricePerDayChild1 * mChild1);
                }

                if (mChild2 > 0 && mPricePerDayChild2 > 0)
                {
                    RateAmount += (mPricePerDayChild2 * mChild2);
                }

                if (mChild3 > 0 && mPricePerDayChild3 > 0)
                {
                    RateAmount += (mPricePerDayChild3 * mChild3);
                }

                return RateAmount;
            }
        }

        /// <summary>
        /// The stored value is always zero or negative. The getter repeats the sign flip, so a
        /// positive value placed directly in the field comes back negative and the field is
        /// rewritten.
        /// </summary>
        public decimal Payment1Amount
        {
            get
            {
                if (mPayment1Amount > 0)
                {
                    mPayment1Amount *= -1;
                }

                return mPayment1Amount;
            }
            set
            {
                mPayment1Amount = value;

                // Setting 150 stores -150, while -20 and 0 are stored unchanged.
                if (mPayment1Amount > 0)
                {
                    mPayment1Amount *= -1;
                }
            }
        }
        public DateTime Payment1BankDate
        {
            get { return mPayment1BankDate; }
            set { mPayment1BankDate = value; }
        }
        public string Payment1Type
        {
            get { return mPayment1Type; }
            set { mPayment1Type = value; }
        }

        /// <summary>
        /// Same sign rule as Payment1Amount: any positive value is turned negative on both set and
        /// get.
        /// </summary>
        public decimal Payment2Amount
        {
            get
            {
                if (mPayment2Amount > 0)
                {
                    mPayment2Amount *= -1;
                }

                return mPayment2Amount;
            }
            set
            {
                mPayment2Amount = value;

                if (mPayment2Amount > 0)
                {
                    mPayment2Amount *= -1;
                }
            }
        }
        public DateTime Payment2BankDate
        {
            get { return mPayment2BankDate; }
            set { mPayment2BankDate = value; }
        }
        public string Payment2Type
        {
            get { return mPayment2Type; }
            set { mPayment2Type = value; }
        }

        public decimal DepositDue { set; get; }

        public string ReservationStatus { set; get; }
        public bool HasVirtualCardPayment { get; set; }
        public bool VirtualCC { get; set; }
        public string VCCCardNumber { get; set; }
        public string VCCSeriesCode { get; set; }
        public string CCSeriesCode { get; set; }
        public string VCCExpireDate { get; set; }
        public DateTime VCCChargeStartDate { get; set; }
        public DateTime VCCChargeEndDate { get; set; }
        public decimal VCCMaxAmount { get; set; }
        public decimal VCCChargedAmount { get; set; }
        public string CardType { get; set; }

        public string CancelReason
        {
            get { return mCancelReason; }
            set { mCancelReason = value; }
        }

        public bool IsInvoiced
        {
            get { return mIsInvoiced; }
            set { mIsInvoiced = value; }
        }
        public bool NoShow
        {
            get { return mNoShow; }
            set { mNoShow = value; }
        }
        public bool ChargeMasterRoom {
            get { return mChargeMasterRoom; }
            set { mChargeMasterRoom = value; }
        }
        #region OnlineBooking
        private bool mSurveyUploaded;

        public bool NoMove { get => mNoMove; set => mNoMove = value; }
        public bool SurveyUploaded { get => mSurveyUploaded; set => mSurveyUploaded = value; }

        public List<AddOn> AddOns { get => mAddOns; set => mAddOns = value; }

        private bool mSurveyManualControl;


        public bool SurveyManualControl { get => mSurveyManualControl; set => mSurveyManualControl = value; }

        public string ReservationText1
        {
            get => mReservationText1;
            set => mReservationText1 = value;
        }
        public string ReservationText2
        {
            get => mReservationText2;
            set => mReservationText2 = value;
        }
        public string ReservationText3
        {
            get => mReservationText3;
            set => mReservationText3 = value;
        }
        public string ReservationText4
        {
            get => mReservationText4;
            set => mReservationText4 = value;
        }

        #endregion OnlineBooking
        /// <summary>
        /// Write-only, so code outside the class can store this reference but never read it back.
        /// </summary>
        public string VCSReference { set { mVCSReference = value; } }
        public int RateNameID { get { return mRateNameID; } set { mRateNameID = value; } }
        public int PayByID { get { return mPayByID; } set { mPayByID = value; } }
        public bool LockCommission { get { return mLockCommission; } set { mLockCommission = value; } }

        public string LocalGroundHandler
        {
            get { return mLocalGroundHandler; }
            set { mLocalGroundHandler = value; }
        }
        public int CancelAmendedUserID
        {
            get { return mCancelAmendedUserID; }
            set { mCancelAmendedUserID = value; }
        }
        public decimal OnlineAccommodationTotal {
            get { return mOnlineAccommodationTotal; }
            set { mOnlineAccommodationTotal = value; }
        }
        public DateTime UploadedBookingCom
        {
            get { return mUploadedBookingCom; }
            set { mUploadedBookingCom = value; }
        }
        public string BookingComMarketCode
        {
            get { return mBookingComMarketCode; }
            set { mBookingComMarketCode = value; }
        }

        public decimal BalanceGuest { get { return mBalanceGuest; } set { mBalanceGuest = value; } }
        public decimal BalanceCompany { get { return mBalanceCompany; } set { mBalanceCompany = value; } }
        /// <summary>
        /// Derived on each read and never stored; guest 100 and company -40 give 60.
        /// </summary>
        public decimal BalanceTotal { get { return (BalanceCompany + BalanceGuest); } }

        public bool FromOwnWebsite { get { return mFromOwnWebsite; } set { mFromOwnWebsite = value; } }
        #region Rates by API-Sandbox
        public int AccountID { get { return mAccountID; } set { mAccountID = value; } }
        public string BookedByEmail { get { return mBookedByEmail; } set { mBookedByEmail = value; } }
        /// <summary>
        /// The institute from VenueId 
        /// </summary>
        public int FromVenueID { get { return mFromVenueID; } set { mFromVenueID = value; } }
        public int FromChannelID { get { return mFromChannelID; } set { mFromChannelID = value; } }
        /// <summary>
        /// Once a positive user id is held, it can only be replaced by another positive id.
        /// </summary>
        public int Held_UserID
        {
            get { return mHeld_UserID; }
            set
            {
                // With 12 held, setting 0 or -1 leaves 12 and setting 15 stores 15. With nothing
                // positive held, any value, including a negative one, is stored.
                if (value <= 0 && mHeld_UserID > 0)
                {
                    return;
                }

                mHeld_UserID = value;
            }
        }
        public string Referral
        {
            get { return mReferral; }
            set { mReferral = value; }
        }
        public string CancelUser { get { return mCancelUser; } set { mCancelUser = value; } }
        public SdlExtraProduct[] ExtraProducts { get { return mExtraProducts; } set { mExtraProducts = value; } }
        #endregion Rates by API-Sandbox

        /// <summary>
        /// All fields keep their defaults, so Contacts and the other reference fields are null
        /// until assigned.
        /// </summary>
        public SdlReservation()
        {
        }

        public int Row_ReservationID
        {
            get { return mRow_ReservationID; }
            set { mRow_ReservationID = value; }
        }

        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ReservationStatusID
        {
            get { return mReservationStatusID; }
            set { mReservationStatusID = value; }
        }

        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public int GroupFolio
        {
            get { return mGroupFolio; }
            set { mGroupFolio = value; }
        }

        public string PayByName
        {
            get { return mPayByName; }
            set { mPayByName = value; }
        }

        public string BookedByName
        {
            get { return mBookedByName; }
            set { mBookedByName = value; }
        }

        public string BookedByTell
        {
            get { return mBookedByTell; }
            set { mBookedByTell = value; }
        }

        public string BookedByContactPerson
        {
            get { return mBookedByContactPerson; }
            set { mBookedByContactPerson = value; }
        }

        public short Adults
        {
            get { return mAdults; }
            set { mAdults = value; }
        }

        public short Child1
        {
            get { return mChild1; }
            set { mChild1 = value; }
        }

        public short Child2
        {
            get { return mChild2; }
            set { mChild2 = value; }
        }

        public short Child3
        {
            get { return mChild3; }
            set { mChild3 = value; }
        }

        public bool PayByChannel
        {
            get { return mPayByChannel; }
            set { mPayByChannel = value; }
        }

        public bool CommissionDeducted
        {
            get { return mCommissionDeducted; }
            set { mCommissionDeducted = value; }
        }

        public bool LevyIncluded
        {
            get { return mLevyIncluded; }
            set { mLevyIncluded = value; }
        }

        public float CommissionPerc
        {
            get { return mCommissionPerc; }
            set { mCommissionPerc = value; }
        }

        public float TaxPerc
        {
            get { return mTaxPerc; }
            set { mTaxPerc = value; }
        }

        public float LevyPerc
        {
            get { return mLevyPerc; }
            set { mLevyPerc = value; }
        }

        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }

        public string WebResNumber
        {
            get { return mWebResNumber; }
            set { mWebResNumber = value; }
        }

        public string RoomReservationID
        {
            get { return mRoomReservationID; }
            set { mRoomReservationID = value; }
        }

        public string RateName
        {
            get { return mRateName; }
            set { mRateName = value; }
        }

        public string Voucher
        {
            get { return mVoucher; }
            set { mVoucher = value; }
        }

        public string SourceCode
        {
            get { return mSourceCode; }
            set { mSourceCode = value; }
        }

        public string MarketCode
        {
            get { return mMarketCode; }
            set { mMarketCode = value; }
        }

        public decimal CommissionAmount
        {
            get { return mCommissionAmount; }
            set { mCommissionAmount = value; }
        }

        public decimal AccommodationTotal
        {
            get { return mAccommodationTotal; }
            set { mAccommodationTotal = value; }
        }

        public decimal TaxAmount
        {
            get { return mTaxAmount; }
            set { mTaxAmount = value; }
        }

        public decimal LevyAmount
        {
            get { return mLevyAmount; }
            set { mLevyAmount = value; }
        }

        public decimal PricePerDaySingle
        {
            get { return mPricePerDaySingle; }
            set { mPricePerDaySingle = value; }
        }

        public decimal PricePerDaySharing
        {
            get { return mPricePerDaySharing; }
            set { mPricePerDaySharing = value; }
        }

        public decimal PricePerDayExtraAdult
        {
            get { return mPricePerDayExtraAdult; }
            set { mPricePerDayExtraAdult = value; }
        }

        public decimal PricePerDayAdult4
        {
            get { return mPricePerDayAdult4; }
            set { mPricePerDayAdult4 = value; }
        }

        public decimal PricePerDayAdult5
        {
            get { return mPricePerDayAdult5; }
            set { mPricePerDayAdult5 = value; }
        }

        public decimal PricePerDayAdult6
        {
            get { return mPricePerDayAdult6; }
            set { mPricePerDayAdult6 = value; }
        }

        public decimal PricePerDayAdult7
        {
            get { return mPricePerDayAdult7; }
            set { mPricePerDayAdult7 = value; }
        }

        public decimal PricePerDayAdult8
        {
            get { return mPricePerDayAdult8; }
            set { mPricePerDayAdult8 = value; }
        }

        public decimal PricePerDayAdult9p
        {
            get { return mPricePerDayAdult9p; }
            set { mPricePerDayAdult9p = value; }
        }

        public decimal PricePerDayChild1
        {
            get { return mPricePerDayChild1; }
            set { mPricePerDayChild1 = value; }
        }

        public decimal PricePerDayChild2
        {
            get { return mPricePerDayChild2; }
            set { mPricePerDayChild2 = value; }
        }

        public decimal PricePerDayChild3
        {
            get { return mPricePerDayChild3; }
            set { mPricePerDayChild3 = value; }
        }

        public decimal PricePerDayUnit
        {
            get { return mPricePerDayUnit; }
            set { mPricePerDayUnit = value; }
        }

        public DateTime DateArrival
        {
            get { return mDateArrival; }
            set { mDateArrival = value; }
        }

        public DateTime DateDeparture
        {
            get { return mDateDeparture; }
            set { mDateDeparture = value; }
        }

        public int ReservationActionID
        {
            get { return mReservationActionID; }
            set { mReservationActionID = value; }
        }

        public string InternationalGroundHandler
        {
            get { return mInternationalGroundHandler; }
            set { mInternationalGroundHandler = value; }
        }

        public DateTime CancelAmendedDate
        {
            get { return mCancelAmendedDate; }
            set { mCancelAmendedDate = value; }
        }

        public decimal DepositTotal
        {
            get { return mDepositTotal; }
            set { mDepositTotal = value; }
        }

        public ArrayList RateDetails
        {
            get { return mRateDetails; }
            set { mRateDetails = value; }
        }

        public List<SdlAccount.AccountInfo> AccountInfos
        {
            get { return mAccountInfos; }
            set { mAccountInfos = value; }
        }

        public SdlContact[] Contacts
        {
            get { return mContacts; }
            set { mContacts = value; }
        }

        /// <summary>
        /// Lazily filled: a null or empty name triggers a lookup, whose result is cached in the
        /// field.
        /// </summary>
        public string ProductTypeName {
            get {
                if ( string.IsNullOrEmpty(mProductTypeName) ) {
                    // The lookup uses the product, venue and product type ids, so these should be
                    // set before the first read. An empty result leaves the field empty, and the
                    // lookup then runs again on every read.
                    mProductTypeName = SdlRoomType.getProductTypeName(mProductID, mVenueID, mProductTypeID);
                }

                return mProductTypeName;
            }
            set {
                mProductTypeName = value;
            }
        }

        public string CreatedBy { get { return mCreatedBy; } set { mCreatedBy = value; } }
        public DateTime CreatedOn { get { return mCreatedOn; } set { mCreatedOn = value; } }
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        public string Confirmation { get { return mConfirmation; } set { mConfirmation = value; } }
        public string HotelCode { get { return mHotelCode; } set { mHotelCode = value; } }
        public DateTime LastModified { get { return mLastModified; } set { mLastModified = value; } }

        public float DepositPerc {
            get { return mDepositPerc; }
            set { mDepositPerc = value; }
        }

        public bool SaveContacts
        {
            get { return mSaveContacts; }
            set { mSaveContacts = value; }
        }

        public bool RejectIfUnavailable
        {
            get { return mRejectIfUnavailable; }
            set { mRejectIfUnavailable = value; }
        }

        #endregion PUBLIC MEMBERS

        #region Class

        /// <summary>
        /// Reservation status ids; 0 to 5 are SdlDB.ReservationStatusConsts.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// Values match the database status constants, so casting ReservationStatusID to States
            /// gives the matching name.
            /// </summary>
            Provisional = SdlDB.ReservationStatusConsts.Provisional,
            Confirmed = SdlDB.ReservationStatusConsts.Confirmed,
            InHouse = SdlDB.ReservationStatusConsts.InHouse,
            CheckOut = SdlDB.ReservationStatusConsts.CheckedOut,
            /// <summary>
            /// CheckedOut is an alias with the same value as CheckOut, so both names compare equal.
            /// </summary>
            CheckedOut = CheckOut,
            ActiveOut = SdlDB.ReservationStatusConsts.ActiveOut,
            OutOfService = SdlDB.ReservationStatusConsts.Blocked,
            /// <summary>
            /// These three ids are fixed numbers here rather than taken from the status constants.
            /// </summary>
            PreBooked = 8,
            Booked = 9,
            DayVisitor = 10
        }

        #endregion Class

        #region PUBLIC METHODS

        /// <summary>
        /// Check if a booking belonging to the given group booking already exists
        /// </summary>
        public static bool CheckIfGroupIDExists(int pCRS_GroupID) {
            // Starts false and becomes true either when a row is found or when the query fails.
            bool exists = false;
            SqlConnection cSQL = SdlDB.newConnection();

            try {
                // WITH (NOLOCK) reads without shared locks, so rows from transactions not yet
                // committed can also count.
                SqlCommand cmde = new SqlCommand("Select Row_ReservationID From SdReservations WITH (NOLOCK) Where CRS_GroupReservationID = @CRS_GroupReservationID", cSQL) { CommandType = CommandType.Text };

                cSQL.Open();

                cmde.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value = pCRS_GroupID;

                SqlDataReader dr2 = cmde.ExecuteReader();

                // A single returned row is enough; the remaining rows are not read.
                if (dr2.Read()) {
                    exists = true;
                }

                dr2.Close();

                cSQL.Close();
            } catch (Exception ex) {
                cSQL.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                // A failed query answers true, the same result as a booking that is already there.
                exists = true;
            }

            return exists;
        }

        /// <summary>
        /// Returns a venue's active, non-temporary, non-no-show bookings that overlap the window,
        /// one CalndrBooking per reservation. The contacts are collected from the joined rows.
        /// </summary>
        public static CalndrBooking[] LoadAllCalndrReservations(DateTime startDate, DateTime EndDate, int VenueID) {
            List<CalndrBooking> rooms = new List<CalndrBooking>();
            try {
                // The overlap test keeps bookings departing after the start date and arriving on
                // or before the end date. With a start on day 10 and an end on day 12, a stay from
                // day 8 to day 10 is left out, and a stay arriving on day 12 is kept.
                string strFilter = "WHERE R.VenueID=" + VenueID.ToString() + " AND R.DateDeparture>@DateDeparture AND R.DateArrival<=@DateArrival AND R.IsActive=" + SdlDB.SQLBoolean(true);
                // Only reservations whose product is one of this venue's rooms are returned.
                strFilter += " AND R.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=" + VenueID.ToString() + ")";
                strFilter += " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false);
                strFilter += " AND R.NoShow=" + SdlDB.SQLBoolean(false);
                strFilter += " ORDER BY R.DateDeparture, R.Row_ReservationID";

                List<SqlParameter> cParms = new List<SqlParameter>();
                SqlParameter cParm = new SqlParameter("@DateDeparture", SqlDbType.DateTime);
                // Both bounds are cut to midnight with .Date, so any time of day passed in is
                // dropped.
                cParm.Value = startDate.Date;
                cParms.Add(cParm);
                cParm = new SqlParameter("@DateArrival", SqlDbType.DateTime);
                cParm.Value = EndDate.Date;
                cParms.Add(cParm);

                CalndrBooking booking = new CalndrBooking();
                CalndrContact contact = new CalndrContact();
                List<CalndrContact> contacts = new List<CalndrContact>();
                int Row_ReservationID;
                // Becomes true after the first row so that the loop and the final flush know a
                // booking is pending.
                bool firstRecord = false;

                SqlDataReader dr;
                SqlConnection cSQL = SdlDB.newConnection();
                // The inner joins give one row per reservation and contact pair. A reservation
                // with three contacts yields three rows, and one with no linked contact yields
                // none.
                string query =
                    "SELECT R.Row_ReservationID,R.VenueID,R.ReservationStatusID,R.ProductID,R.GroupFolio,R.Adults,R.Child1," +
                    "R.Child2,R.Child3,R.DateArrival,R.DateDeparture,R.WebUpdated," +
                    "R.IsActive,R.GroupName,R.CRS_GroupReservationID,R.CRS_GlobalGroupID,R.CRS_MustBeCanceled,R.IsTempStorage," +
                    "R.CRSContactID,R.CancelAmendedDate,R.CancelUser,R.CancelReason," +
                    "C.Row_ContactID,C.FirstName,C.LastName " +
                    "FROM SdReservations R WITH (NOLOCK) " +
                        "INNER JOIN SxReservationContacts X WITH (NOLOCK) ON R.Row_ReservationID=X.Row_ReservationID " +
                        "INNER JOIN SdContacts C WITH (NOLOCK) ON X.Row_ContactID=C.Row_ContactID "
                    + strFilter;
                cSQL.Open();
                SqlCommand cmde = new SqlCommand(query, cSQL);
                cmde.Parameters.AddRange(cParms.ToArray());

                dr = cmde.ExecuteReader();

                // Rows for one reservation are merged only while they arrive one after another;
                // the ORDER BY keeps them together, and the loop closes a booking as soon as the
                // id changes.
                while (dr.Read())
                {
                    Row_ReservationID = SdlDB.SQLGetId(dr, 0);

                    // The id differs from the pending booking, so the pending booking is stored
                    // with the contacts gathered so far, and a new contact list is started.
                    if (firstRecord && booking.Row_ReservationID != Row_ReservationID)
                    {
                        booking.Contacts = contacts.ToArray();
                        rooms.Add(booking);
                        contacts = new List<CalndrContact>();
                    }

                    firstRecord = true;

                    // A new booking is built for every row, so the booking kept for a reservation
                    // carries the fields of its last row. Rows of one reservation share these
                    // reservation columns, so nothing is lost.
                    booking = new CalndrBooking();

                    booking.Row_ReservationID = Row_ReservationID;
                    booking.VenueID = SdlDB.SQLGetId(dr, 1);
                    booking.ReservationStatusID = SdlDB.SQLGetId(dr, 2);
                    booking.ProductID = SdlDB.SQLGetId(dr, 3);
                    booking.GroupFolio = SdlDB.SQLGetId(dr, 4);
                    booking.Adults = dr.IsDBNull(5) ? (short)0 : dr.GetInt16(5);
                    booking.Child1 = dr.IsDBNull(6) ? (short)0 : dr.GetInt16(6);
                    booking.Child2 = dr.IsDBNull(7) ? (short)0 : dr.GetInt16(7);
                    booking.Child3 = dr.IsDBNull(8) ? (short)0 : dr.GetInt16(8);
                    // Missing arrival, departure and cancel dates fall back to the current time
                    // rather than to DateTime.MinValue.
                    booking.DateArrival = dr.IsDBNull(9) ? DateTime.Now : dr.GetDateTime(9);
                    booking.DateDeparture = dr.IsDBNull(10) ? DateTime.Now : dr.GetDateTime(10);
                    booking.WebUpdated = !dr.IsDBNull(11) && dr.GetBoolean(11);
                    // A null IsActive reads as true, while a null group id or global group id
                    // becomes -1.
                    booking.IsActive = dr.IsDBNull(12) || dr.GetBoolean(12);
                    booking.GroupName = dr.IsDBNull(13) ? "" : dr.GetString(13);
                    booking.CRS_GroupID = dr.IsDBNull(14) ? -1 : dr.GetInt32(14);
                    booking.CRS_GlobalGroupID = dr.IsDBNull(15) ? -1 : dr.GetInt32(15);
                    booking.CRS_MustBeCanceled = !dr.IsDBNull(16) && dr.GetBoolean(16);
                    booking.IsTempStorage = !dr.IsDBNull(17) && dr.GetBoolean(17);
                    booking.CRSContactID = dr.IsDBNull(18) ? 0 : dr.GetInt32(18);
                    booking.CancelAmendedDate = dr.IsDBNull(19) ? DateTime.Now : dr.GetDateTime(19);
                    booking.CancelUser = dr.IsDBNull(20) ? "" : dr.GetString(20);
                    booking.CancelReason = dr.IsDBNull(21) ? "" : dr.GetString(21);

                    contact = new CalndrContact();

                    contact.Row_ContactID = SdlDB.SQLGetId(dr, 22);
                    contact.FirstName = dr.IsDBNull(23) ? "" : dr.GetString(23);
                    contact.LastName = dr.IsDBNull(24) ? "" : dr.GetString(24);

                    // The contact goes into the list of the reservation that is currently pending,
                    // whether or not that reservation just started.
                    contacts.Add(contact);
                }

                dr.Close();
                cSQL.Close();

                // The last reservation is never followed by a different id, so it is stored here;
                // with no rows at all, an empty array is returned.
                if (firstRecord) {
                    booking.Contacts = contacts.ToArray();
                    rooms.Add(booking);
                }
            } catch (Exception ex) {
                SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
                // Unlike CheckIfGroupIDExists, a failure is logged and then rethrown wrapped, so
                // the caller gets no partial list.
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", ex);
            }

            return rooms.ToArray();
        }

        /// <summary>
        /// Never returns null: when no contact can be chosen, a new, empty SdlContact is returned.
        /// </summary>
        public SdlContact GetMainContact()
        {
            SdlContact contact = new SdlContact();

            if (mContacts != null)
            {
                // A lone contact is returned without checking it against CRSContactID.
                if (mContacts.Length == 1)
                {
                    contact = mContacts[0];
                }
                else
                {
                    // With several contacts, the first one whose row id equals CRSContactID wins.
                    // An empty array also lands here, the loop does not run and the empty contact
                    // is returned.
                    for (int i = 0; i < mContacts.Length; i++)
                    {
                        if (mCRSContactID == mContacts[i].Row_ContactID)
                        {
                            contact = mContacts[i];
                            break;
                        }
                    }
                }
            }

            return contact;
        }

        /// <summary>
        /// Copies the same reservation fields that LoadAllCalndrReservations reads, so bookings
        /// built here and bookings loaded from the database have the same shape.
        /// </summary>
        public CalndrBooking ConvertToCalndrBooking() {
            CalndrBooking booking = new CalndrBooking();

            booking.Row_ReservationID = mRow_ReservationID;
            booking.ProductID = mProductID;
            booking.CRSContactID = mCRSContactID;
            booking.CRS_GroupID = mCRS_GroupID;
            booking.GroupFolio = mGroupFolio;
            booking.VenueID = mVenueID;
            booking.CRS_GlobalGroupID = mCRS_GlobalGroupID;
            booking.ReservationStatusID = mReservationStatusID;
            booking.Adults = mAdults;
            booking.Child1 = mChild1;
            booking.Child2 = mChild2;
            booking.Child3 = mChild3;
            booking.DateArrival = mDateArrival;
            booking.DateDeparture = mDateDeparture;
            booking.CancelAmendedDate = mCancelAmendedDate;
            booking.GroupName = mGroupName;
            booking.CancelUser = mCancelUser;
            booking.CancelReason = mCancelReason;
            booking.CRS_MustBeCanceled = mCRS_MustBeCanceled;
            booking.WebUpdated = mWebUpdated;
            booking.IsActive = mIsActive;
            booking.IsTempStorage = mIsTempStorage;

            CalndrContact contact;
            List<CalndrContact> contacts = new List<CalndrContact>();

            // Only the contact id and the two names are copied into new CalndrContact objects. A
            // null contact array gives an empty Contacts array.
            if (mContacts != null)
            {
                for (int x = 0; x < mContacts.Length; x++)
                {
                    contact = new CalndrContact();

                    contact.Row_ContactID = mContacts[x].Row_ContactID;
                    contact.FirstName = mContacts[x].FirstName;
                    contact.LastName = mContacts[x].LastName;

                    contacts.Add(contact);
                }
            }

            booking.Contacts = contacts.ToArray();

            return booking;
        }

        /// <summary>
        /// Returns the last name when it has text, otherwise the first name, and the literal
        /// "Unspecified" when both are null or empty.
        /// </summary>
        public static string SetLastName(string pFirstName, string pLastName)
        {
            if (!string.IsNullOrEmpty(pLastName))
            {
                return pLastName;
            }
            else if (!string.IsNullOrEmpty(pFirstName))
            {
                return pFirstName;
            }
            else
            {
                return "Unspecified";
            }
        }

        /// <summary>
        /// A channel id of 0 or below, including the default of an unset field, counts as a booking
        /// from the PMS.
        /// </summary>
        public bool FromPMS()
        {
            return mChannelID <= 0;
        }

        public int CRSContactID
        {
            get { return mCRSContactID; }
            set { mCRSContactID = value; }
        }

        public int PMSContactID
        {
            get { return mPMSContactID; }
            set { mPMSContactID = value; }
        }

        public bool IsTempStorage
        {
            get { return mIsTempStorage; }
            set { mIsTempStorage = value; }
        }

        public bool CRS_MustBeCanceled
        {
            get { return mCRS_MustBeCanceled; }
            set { mCRS_MustBeCanceled = value; }
        }

        public int CRS_GlobalGroupID
        {
            get { return mCRS_GlobalGroupID; }
            set { mCRS_GlobalGroupID = value; }
        }

        public int CRS_GroupID
        {
            get { return mCRS_GroupID; }
            set { mCRS_GroupID = value; }
        }

        public bool NoChargeChild3
        {
            get { return mNoChargeChild3; }
            set { mNoChargeChild3 = value; }
        }

        public bool NoChargeChild2
        {
            get { return mNoChargeChild2; }
            set { mNoChargeChild2 = value; }
        }

        public bool NoChargeChild1
        {
            get { return mNoChargeChild1; }
            set { mNoChargeChild1 = value; }
        }

        public bool NoChargeExtraAdult
        {
            get { return mNoChargeExtraAdult; }
            set { mNoChargeExtraAdult = value; }
        }

        public bool NoChargeSharingAdult
        {
            get { return mNoChargeSharingAdult; }
            set { mNoChargeSharingAdult = value; }
        }

        public bool NoChargeSingleAdult
        {
            get { return mNoChargeSingleAdult; }
            set { mNoChargeSingleAdult = value; }
        }

        public bool NoChargeUnitPrice
        {
            get { return mNoChargeUnitPrice; }
            set { mNoChargeUnitPrice = value; }
        }

        public string TimeArive
        {
            get { return mTimeArive; }
            set { mTimeArive = value; }
        }

        public string TimeDepart
        {
            get { return mTimeDepart; }
            set { mTimeDepart = value; }
        }

        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }

        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }

        public bool WebUpdated
        {
            get { return mWebUpdated; }
            set { mWebUpdated = value; }
        }

        /// <summary>
        /// Loads the reservation with the given row id
        /// </summary>
        /// <param name="pRow_ReservationID"></param>
        /// <returns>True if exactly one reservation was loaded</returns>
        public bool load(int pRow_ReservationID) {
            // Ids of 0 or below are rejected before any query runs.
            if (pRow_ReservationID <= 0) { return false; }

            // The filter is built from the int id and passed to the filter-based load. Finding
            // zero rows or more than one row both give false.
            return (load("WHERE Row_ReservationID = " + pRow_ReservationID.ToString(), null).Count == 1);
        }

        /// <summary>
        /// Resets all reservations in venue that departed that are flagged for Survey File upload;
        /// e.g. resetting that feature prevents the same data being uploaded again.
        /// </summary>
        /// <param name="pVenueID">Venue id SurveyReservations is running in.</param>
        public static void ResetSurveyReservations(int pVenueID)
        {
            // Sets SurveyUploaded to true, without checking its current value, on every
            // reservation in the venue that departed before the cutoff. Setting the flag this way
            // keeps those reservations from being uploaded again.
            SqlConnection cSQL = SdlDB.newConnection();
            try
            {
                string reservationSql =
                    "UPDATE SdReservations SET SurveyUploaded=" + SdlDB.SQLBoolean(true) + " WHERE " +
                    "SdReservations.DateDeparture<@DateDepart AND SdReservations.VenueID=@VenueID";

                cSQL.Open();
                SqlCommand cmdeCommand = new SqlCommand(reservationSql, cSQL);
                SqlParameter cParmDepartureDate = cmdeCommand.Parameters.Add("@DateDepart", SqlDbType.DateTime);
                // The cutoff is midnight one calendar month before today; a departure on the
                // cutoff day itself is not touched, because the comparison is strictly before.
                DateTime cOneMonthAgo = DateTime.Today;
                cOneMonthAgo = cOneMonthAgo.AddMonths(-1);
                cParmDepartureDate.Value = cOneMonthAgo.Date;
                cmdeCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                cmdeCommand.ExecuteNonQuery();
                cSQL.Close();
            } catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets no signal that nothing was
                // updated.
                cSQL.Close();
                SdlDB.APIWriteLog(pVenueID, ex, SdlDB.LogType.System);
            }
        }
        #endregion PUBLIC METHODS
    }
}
