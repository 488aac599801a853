/*
 * Holds one reservation as private fields behind public properties, most of which just read and
 * write their field. A few properties do more: CustomRateID and RateNameID keep each other in step
 * and can delete a stored custom rate, DepositDate and DepositAmount can rewrite their fields when
 * read, and the text properties trim on both get and set. Both constructors first assign sentinel
 * defaults directly to the fields and then call Initialise or Load. The two LoadReservations
 * overloads return an empty list for empty input and otherwise pass the input straight to Load.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Base;
using static BelraBex.Structs;
using BaseClasses;
using System.Runtime.InteropServices;

namespace BelraBex
{
	[GuidAttribute("DF65BDF0-6E67-4A8C-A13B-2CE12503504B")]
	public partial class SdhReservation
	{
		#region Member Variables

		private int mChannelID;
		private string mCreatedBy;
		private int mReservationID;
		private int mFromVenueID;
		private int mResTypeID;
		private int mResReasonID;
		private int mConferenceTypeID;
		private int mVenueID;
		private int mContactID;
		private int mBookedByContactID;
		private int mPaymentContactID;
		private int mOtherAccID;
		private int mAgentID;
		private int mAgentID2;
		/// <summary>
		/// Exposed as GroupReservationFolio. DepositAmount reads this field directly to decide
		/// whether this reservation belongs to a group.
		/// </summary>
		private int mGroupResID;
		private int mUserID;
		private int mProductID;
		private int mReservationStatusID;
		private int mReferalID;
		private int mRateNameID;
		private int mConfResID;
		private DateTime mDateCreated;
		private DateTime mDateArrival;
		private DateTime mDateDeparture;
		private DateTime mCancelDate;
		private DateTime mHoldExpire;
		private string mCancelReason;
		private int mCancelByUserID;
		private int mResponsibleUserID;
		/// <summary>
		/// Created on first read of Contacts, so this field can be null until then.
		/// </summary>
		private List<SdlContact> mContacts;
		private decimal mBalanceGuest;
		private decimal mBalanceCompany;
		private DateTime mDepositDate;
		private decimal mDepositAmount;
		private float mDepositPercentage;
		private int mDepositDateType;
		private int mDepositNoDays;
		private DateTime mConfDepositDate;
		private decimal mConfDepositAmount;
		private float mConfDepositPercentage;
		private DateTime mConfPaymentDate;
		private decimal mConfPaymentAmount;
		private float mConfPaymentPercentage;
		private string mETA;
		private string mETD;
		private short mAdults;
		private short mChild1;
		private short mChild2;
		private short mChild3;
		private string mGroupName;
		private string mVATRegNo;
		private string mWebResNumber;
		/// <summary>
		/// Neither constructor sets these, so they start as Guid.Empty until assigned.
		/// </summary>
		private Guid mWebGroupGUID;
		private Guid mWebGUID;
		private string mAttention;
		private string mVoucher;
		private string mRemarks;
		private string mUserText1;
		private string mUserText3;
		private bool mIsSpecialColor;
		private bool mIsTempStorage;
		private bool mIsActive;
		private bool mIsConference;
		private bool mIsConfRoom;
		private bool mIsTentative;
		private bool mIntChecked;
		private bool mCommRecalc;
		private bool mDepositRecalc;
		private bool mNoMove;
		private bool mPOSBlock;
		private bool mNoShow;
		private bool mAcceptPrice;
		private bool mCommissionRecalc;
		/// <summary>
		/// Colours are stored as separate red, green and blue bytes with no alpha. Forecolor and
		/// Backcolor rebuild a Color from them on each read.
		/// </summary>
		private byte mColorForeR;
		private byte mColorForeG;
		private byte mColorForeB;
		private byte mColorBackR;
		private byte mColorBackG;
		private byte mColorBackB;
		private string mStartTime;
		private string mEndTime;
		private bool mIs24Hours;
		private bool mAgentAsked;
		private bool mGuestPays;
		private bool mIsConverted;
		private bool mIgnoreAuto;
		private int mMarketCatID;
		private int mReservationText3ID;
		private bool mChargeMaster;
		private bool mDisableMovingRooms;
		private bool mDisableDates;
		private bool mDisableCancelRooms;
		private bool mDisableSplitRooms;
		private bool mDisableRemoveFromGroup;
		private int mCRSFolio;
		private string mLocalGroundHandler;
		private string mInternationalGroundHandler;
		private decimal mPricePerDayChild1;
		private decimal mPricePerDayChild2;
		private decimal mPricePerDayChild3;
		private decimal mPricePerDayExtraAdult;
		private decimal mPricePerDaySingle;
		private decimal mPricePerDayUnit;
		private decimal mPricePerDaySharing;
		private decimal mAccommodationTotal;
		private int mCRS_GroupID;
		private bool mCRS_MustCancelBooking;
		private bool mAutomateGroupCharges;
		private bool mNoChargeSingleAdult;
		private bool mNoChargeSharingAdult;
		private bool mNoChargeExtraAdult;
		private bool mNoChargeUnitPrice;
		private bool mNoChargeChild1;
		private bool mNoChargeChild2;
		private bool mNoChargeChild3;
		private int mCustomRateID;
		private decimal mRateTotal;
		private int mIntTourOperatorID;
		private float mOnlineCommissionPerc;
		private decimal mOnlineCommissionAmount;
		private decimal mOnlineDepositTotal;
		private bool mOnlineCommissionDeducted;
		private bool mFromOwnWebsite;
		private bool mSurveyManualControl;
		private bool mSurveyUploaded;
		private bool mCustomDeposit;
		private bool mForceLongStayRule;
		private bool mExcludeCommission;
		private int mSplit_ReservationID;
		private bool mChargeConf;
		/// <summary>
		/// Unlike mContacts, no getter creates this list, so it stays null until something assigns
		/// it.
		/// </summary>
		private List<ReservationRates> mReservationRates;
		private DateTime mAutoCancelDate;
		private bool mIsAutoCancel;
		private bool mVirtualCC;
		private int mCurrencyNumber;
		private decimal mCurrencyRate;
		private DateTime mCurrencyDateTime;
		private int mCorrespondenceSentTotal;

		#endregion

		#region Properties
		/// <summary>
		/// Holds a second SdhReservation instance. Nothing in this class fills it in.
		/// </summary>
		public SdhReservation OriginalClass { get; set; }
		public bool KeyCardCreated { get; set; }
		public bool ExcludeLocalPricePDF { get; set; }
		public bool ExcludeForeignPricePDF { get; set; }
		public bool HasVirtualCardPayment { get; set; }
		public int CorrespondenceSentTotal
		{
			get { return mCorrespondenceSentTotal; }
			set { mCorrespondenceSentTotal = value; }
		}
		
		public int CurrencyNumber
		{
			get { return mCurrencyNumber; }
			set { mCurrencyNumber = value; }
		}

		public decimal CurrencyRate
		{
			get { return mCurrencyRate; }
			set { mCurrencyRate = value; }
		}

		public DateTime CurrencyDateTime
		{
			get { return mCurrencyDateTime; }
			set { mCurrencyDateTime = value; }
		}

		public bool VirtualCC
		{
			get { return mVirtualCC; }
			set { mVirtualCC = value; }
		}

		public DateTime AutoCancelDate
		{
			get { return mAutoCancelDate; }
			set { mAutoCancelDate = value; }
		}

		public bool IsAutoCancel
		{
			get { return mIsAutoCancel; }
			set { mIsAutoCancel = value; }
		}
		public bool ForceLongStayRule
		{
			get { return mForceLongStayRule; }
			set { mForceLongStayRule = value; }
		}
		public bool ExcludeCommission
		{
			get { return mExcludeCommission; }
			set { mExcludeCommission = value; }
		}
		public bool CustomDeposit
		{
			get { return mCustomDeposit; }
			set { mCustomDeposit = value; }
		}

		public bool Saved { get; set; }
		public string Indemnity { get; set; }
		
		public string InterNationalGroundHandler
		{
			get { return mInternationalGroundHandler; }
			set { mInternationalGroundHandler = value; }
		}
		
		public string LocalGroundHandler
		{
			get { return mLocalGroundHandler; }
			set { mLocalGroundHandler = value; }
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
		
		public decimal PricePerDayExtraAdult
		{
			get { return mPricePerDayExtraAdult; }
			set { mPricePerDayExtraAdult = value; }
		}
		
		public decimal PricePerDaySingle
		{
			get { return mPricePerDaySingle; }
			set { mPricePerDaySingle = value; }
		}
		
		public decimal PricePerDayUnit
		{
			get { return mPricePerDayUnit; }
			set { mPricePerDayUnit = value; }
		}
		
		public decimal AccommodationTotal
		{
			get { return mAccommodationTotal; }
			set { mAccommodationTotal = value; }
		}
		
		public float OnlineCommissionPerc
		{
			get { return mOnlineCommissionPerc; }
			set { mOnlineCommissionPerc = value; }
		}
		
		public decimal OnlineCommissionAmount
		{
			get { return mOnlineCommissionAmount; }
			set { mOnlineCommissionAmount = value; }
		}
		
		public decimal OnlineDepositTotal
		{
			get { return mOnlineDepositTotal; }
			set { mOnlineDepositTotal = value; }
		}
		
		public bool OnlineCommissionDeducted
		{
			get { return mOnlineCommissionDeducted; }
			set { mOnlineCommissionDeducted = value; }
		}
		
		public bool FromOwnWebsite
		{
			get { return mFromOwnWebsite; }
			set { mFromOwnWebsite = value; }
		}
		
		public int IntTourOperatorID
		{
			get { return mIntTourOperatorID; }
			set { mIntTourOperatorID = value; }
		}
		
		public decimal RateTotal
		{
			get { return mRateTotal; }
			set { mRateTotal = value; }
		}
		
		/// <summary>
		/// Coupled with RateNameID: a positive ID forces RateNameID to 1, and a zero or negative ID
		/// deletes the stored custom rate.
		/// </summary>
		public int CustomRateID
		{
			get { return mCustomRateID; }
			set
			{
				// SdhCustomRate.Delete receives the old mCustomRateID, because the field is only
				// overwritten afterwards. For example, with mCustomRateID = 7, setting 0 deletes
				// rate 7 and then stores 0. Setting -1 while the field is already -1 still calls
				// Delete(-1).
				if (value <= 0)
					SdhCustomRate.Delete(mCustomRateID);
				else
					RateNameID = 1;

				mCustomRateID = value;
			}
		}
		
		public bool NoChargeSingleAdult
		{
			get { return mNoChargeSingleAdult; }
			set { mNoChargeSingleAdult = value; }
		}
		
		public bool NoChargeSharingAdult
		{
			get { return mNoChargeSharingAdult; }
			set { mNoChargeSharingAdult = value; }
		}
		
		public bool NoChargeExtraAdult
		{
			get { return mNoChargeExtraAdult; }
			set { mNoChargeExtraAdult = value; }
		}
		
		public bool NoChargeUnitPrice
		{
			get { return mNoChargeUnitPrice; }
			set { mNoChargeUnitPrice = value; }
		}
		
		public bool NoChargeChild1
		{
			get { return mNoChargeChild1; }
			set { mNoChargeChild1 = value; }
		}
		
		public bool NoChargeChild2
		{
			get { return mNoChargeChild2; }
			set { mNoChargeChild2 = value; }
		}
		
		public bool NoChargeChild3
		{
			get { return mNoChargeChild3; }
			set { mNoChargeChild3 = value; }
		}
		
		public int ChannelID
		{
			get { return mChannelID; }
			set { mChannelID = value; }
		}
		
		public string CreatedBy
		{
			get { return mCreatedBy; }
			set { mCreatedBy = value; }
		}
		
		public decimal PricePerDaySharing
		{
			get { return mPricePerDaySharing; }
			set { mPricePerDaySharing = value; }
		}
		
		public bool CRS_MustCancelBooking
		{
			get { return mCRS_MustCancelBooking; }
			set { mCRS_MustCancelBooking = value; }
		}
		
		public int CRS_GroupID
		{
			get { return mCRS_GroupID; }
			set { mCRS_GroupID = value; }
		}
		
		public int CRSFolio
		{
			get { return mCRSFolio; }
			set { mCRSFolio = value; }
		}

		public bool DisableMovingRooms
		{
			get { return mDisableMovingRooms; }
			set { mDisableMovingRooms = value; }
		}
		public bool DisableDates
		{
			get { return mDisableDates; }
			set { mDisableDates = value; }
		}
		public bool DisableCancelRooms
		{
			get { return mDisableCancelRooms; }
			set { mDisableCancelRooms = value; }
		}
		public bool DisableSplitRooms
		{
			get { return mDisableSplitRooms; }
			set { mDisableSplitRooms = value; }
		}
		public bool DisableRemoveFromGroup
		{
			get { return mDisableRemoveFromGroup; }
			set { mDisableRemoveFromGroup = value; }
		}

		public int ReservationID
		{
			get { return mReservationID; }
			set { mReservationID = value; }
		}

		public int FromVenueID
		{
			get { return mFromVenueID; }
			set { mFromVenueID = value; }
		}

		public int ConfResID
		{
			get { return mConfResID; }
			set { mConfResID = value; }
		}

		public int ResTypeID
		{
			get { return mResTypeID; }
			set { mResTypeID = value; }
		}

		public int ResReasonID
		{
			get { return mResReasonID; }
			set { mResReasonID = value; }
		}

		public int ConferenceTypeID
		{
			get { return mConferenceTypeID; }
			set { mConferenceTypeID = value; }
		}

		public int VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value; }
		}

		public int ContactID
		{
			get { return mContactID; }
			set { mContactID = value; }
		}

		public DateTime CancelDate
		{
			get	{ return mCancelDate;}
			set{ mCancelDate = value;}
		}

		public DateTime HoldExpireDate
		{
			get{ return mHoldExpire;}
			set{ mHoldExpire = value;}
		}

		public string CancelReason
		{
			get { return mCancelReason;}
			set { mCancelReason = value;}
		}

		public int CancelByUserID
		{
			get { return mCancelByUserID;}
			set{ mCancelByUserID = value;}
		}

		public int ReferalID
		{
			get { return mReferalID; }
			set { mReferalID = value; }
		}

		/// <summary>
		/// Any value other than 1 drops the custom rate. Setting 4 while mCustomRateID = 7 stores
		/// 4, then sets CustomRateID = -1, which deletes rate 7 and leaves -1. Setting 1 keeps the
		/// current custom rate.
		/// </summary>
		public int RateNameID
		{
			get	{ return mRateNameID; }
			set
			{
				// The field is written before the check so that the CustomRateID setter sees the
				// new value. That setter only sets RateNameID on positive values, so the call
				// chain ends after one step.
				mRateNameID = value;
				if (mRateNameID != 1)
					CustomRateID = -1;
			}
		}

		public int OtherAccID
		{
			get { return mOtherAccID; }
			set { mOtherAccID = value; }
		}

		public int AgentID
		{
			get{ return mAgentID;}
			set{mAgentID = value;}
		}

		public int AgentID2
		{
			get	{ return mAgentID2;}
			set	{ mAgentID2 = value;}
		}

		/// <summary>
		/// Exposes mGroupResID under a different name. A value above 0 makes the DepositAmount
		/// getter treat this reservation as part of a group.
		/// </summary>
		public int GroupReservationFolio
		{
			get{ return mGroupResID;}
			set	{ mGroupResID = value;}
		}

		public int UserID
		{
			get	{ return mUserID; }
			set	{ mUserID = value;}
		}

		public int ResponsibleUserID
		{
			get	{ return mResponsibleUserID;}
			set	{ mResponsibleUserID = value;}
		}

		public List<SdlContact> Contacts
		{
			get
			{
				// Lazy creation means callers can add contacts without a null check. Assigning
				// null through the setter simply causes a fresh empty list on the next read.
				if (mContacts == null)
					mContacts = new List<SdlContact>();
				return mContacts;
			}
			set{ mContacts = value;}
		}

		public int ProductID
		{
			get {return mProductID;}
			set{ mProductID = value;}
		}

		public int ReservationStatusID
		{
			get{return mReservationStatusID;}
			set	{ mReservationStatusID = value;}
		}

		public DateTime DateCreated
		{
			get{ return mDateCreated;	}
			set	{ mDateCreated = value;}
		}

		public DateTime DateArrival
		{
			get { return mDateArrival; }
			set	{ mDateArrival = value;	}
		}

		public DateTime DateDeparture
		{
			get	{return mDateDeparture;}
			set	{ mDateDeparture = value;}
		}

		/// <summary>
		/// The getter can change state. When the stored date is on or after departure, the field
		/// itself is overwritten with the arrival date, and that change stays after the read.
		/// </summary>
		public DateTime DepositDate
		{
			get
			{
				// With all three dates left at their DateTime default, the default is >= the
				// default departure, so the field becomes the (equally default) arrival date. The
				// range check below then returns Today.
				if (mDepositDate >= mDateDeparture)
					mDepositDate = mDateArrival;

				// Dates outside SQL Server's datetime range are not returned. The getter returns
				// Today instead but leaves the field unchanged, so a later valid departure date
				// can still bring the stored value back.
				if (mDepositDate > SqlDateTime.MaxValue.Value)
					return DateTime.Today;
				else if (mDepositDate < SqlDateTime.MinValue.Value)
					return DateTime.Today;

				return mDepositDate;
			}

			set{ mDepositDate = value;}
		}

		/// <summary>
		/// For a room in a group that the master pays, the deposit is forced to zero when read.
		/// </summary>
		public decimal DepositAmount
		{
			get
			{
				// All four conditions must hold: not a conference, inside a group, ChargeMaster
				// set, and not the group's own master reservation. Example: ReservationID 120,
				// GroupReservationFolio 100, ChargeMaster true, non-conference gives 0. The field
				// is overwritten, so clearing ChargeMaster afterwards does not bring the old
				// amount back.
				if (!mIsConference && mGroupResID > 0 && mChargeMaster && mReservationID != mGroupResID)
					mDepositAmount = 0;

				// Reservation 100 in group 100 fails the "!=" test and keeps its amount, so the
				// master carries the deposit.
				return mDepositAmount;}
			set{ mDepositAmount = value;}
		}

		public float DepositPercentage
		{
			get { return mDepositPercentage;}
			set{mDepositPercentage = value;}
		}

		public decimal BalanceGuest
		{
			get	{ return mBalanceGuest;}
			set	{ mBalanceGuest = value;}
		}

		public decimal BalanceCompany
		{
			get	{ return mBalanceCompany;}
			set	{ mBalanceCompany = value;}
		}

		/// <summary>
		/// Trimmed both when stored and when read, so values assigned straight to the field are
		/// also trimmed on the way out. Null passes through unchanged.
		/// </summary>
		public string ETA
		{
			get	{ return mETA != null ? mETA.Trim() : mETA;}
			set { mETA = value != null ? value.Trim() : value; }
		}

		public string ETD
		{
			get	{ return mETD != null ? mETD.Trim() : mETD;}
			set { mETD = value != null ? value.Trim() : value; }
		}

		public string GroupName
		{
			get	{ return mGroupName != null ? mGroupName.Trim() : mGroupName; }
			set { mGroupName = value != null ? value.Trim() : value; }
		}

		public string VATRegNo
		{
			get	{ return mVATRegNo != null ? mVATRegNo.Trim() : mVATRegNo; }
			set { mVATRegNo = value != null ? value.Trim() : value; }
		}

		public short Adults
		{
			get	{ return mAdults;}
			set{ mAdults = value;}
		}

		public short Child1
		{
			get	{ return mChild1;}
			set{ mChild1 = value;}
		}

		public short Child2
		{
			get{ return mChild2;}
			set{ mChild2 = value;}
		}

		public short Child3
		{
			get	{ return mChild3;}
			set	{ mChild3 = value;}
		}

		public string WebResNumber
		{
			get	{ return mWebResNumber != null ? mWebResNumber.Trim() : mWebResNumber; }
			set { mWebResNumber = value != null ? value.Trim() : value; }
		}

		public Guid WebGUID
		{
			get { return mWebGUID; }
			set	{ mWebGUID = value;	}
		}

		public Guid WebGroupGUID
		{
			get{ return mWebGroupGUID;}
			set	{ mWebGroupGUID = value;}
		}

		public string Attention
		{
			get	{ return mAttention != null ? mAttention.Trim() : mAttention; }
			set { mAttention = value != null ? value.Trim() : value; }
		}

		public string Voucher
		{
			get	{ return mVoucher != null ? mVoucher.Trim() : mVoucher; }
			set { mVoucher = value != null ? value.Trim() : value; }
		}

		public string UserText1
		{
			get	{ return mUserText1 != null ? mUserText1.Trim() : mUserText1; }
			set { mUserText1 = value != null ? value.Trim() : value; }
		}

		public string UserText3
		{
			get	{ return mUserText3 != null ? mUserText3.Trim() : mUserText3; }
			set { mUserText3 = value != null ? value.Trim() : value; }
		}

		public string Remarks
		{
			get	{ return mRemarks != null ? mRemarks.Trim() : mRemarks; }
			set { mRemarks = value != null ? value.Trim() : value; }
		}

		public int BookedByContactID
		{
			get
			{
				return mBookedByContactID;
			}
			set
			{
				mBookedByContactID = value;
			}
		}

		public int PaymentContactID
		{
			get
			{
				return mPaymentContactID;
			}
			set
			{
				mPaymentContactID = value;
			}
		}

		public bool IsSpecialColor
		{
			get	{ return mIsSpecialColor;}
			set	{ mIsSpecialColor = value;}
		}

		public bool IsTentative
		{
			get { return mIsTentative; }
			set { mIsTentative = value; }
		}

		public bool IntChecked
		{
			get	{ return mIntChecked;}
			set	{ mIntChecked = value;}
		}

		public bool CommissionRecalc
		{
			get { return mCommissionRecalc; }
			set { mCommissionRecalc = value; }
		}

		public bool IsActive
		{
			get	{ return mIsActive; }
			set	{ mIsActive = value; }
		}

		public bool IsConference
		{
			get	{ return mIsConference;}
			set	{ mIsConference = value;}
		}

		public bool IsConfRoom
		{
			get	{ return mIsConfRoom;}
			set	{ mIsConfRoom = value;}
		}

		public bool IsTempStorage
		{
			get{ return mIsTempStorage;}
			set	{ mIsTempStorage = value;}
		}

		/// <summary>
		/// FromArgb with three arguments always produces an opaque colour. The setter keeps only R,
		/// G and B, so any alpha in the assigned Color is lost.
		/// </summary>
		public Color Forecolor
		{
			get	{ return Color.FromArgb(mColorForeR, mColorForeG, mColorForeB); }
			set { mColorForeR = value.R; mColorForeG = value.G; mColorForeB = value.B; }
		}

		public string HTMLForecolor
		{
			// Built from the same bytes as Forecolor. ColorTranslator.ToHtml gives a "#RRGGBB"
			// style string for a colour built from components.
			get { return ColorTranslator.ToHtml(Color.FromArgb(mColorForeR, mColorForeG, mColorForeB)); }
		}
		
		public byte ForecolorR
		{
			get { return mColorForeR; }
			set	{ mColorForeR = value; }
		}

		public byte ForecolorG
		{
			get { return mColorForeG; }
			set { mColorForeG = value; }
		}

		public byte ForecolorB
		{
			get { return mColorForeB; }
			set { mColorForeB = value; }
		}

		/// <summary>
		/// Same byte-backed scheme as Forecolor, using the three background fields.
		/// </summary>
		public Color Backcolor
		{
			get	{ return Color.FromArgb(mColorBackR, mColorBackG, mColorBackB); }
			set { mColorBackR = value.R; mColorBackG = value.G; mColorBackB = value.B; }
		}

		public string HTMLBackcolor
		{
			get { return ColorTranslator.ToHtml(Color.FromArgb(mColorBackR, mColorBackG, mColorBackB)); }
		}

		public byte BackcolorR
		{
			get	{ return mColorBackR;}
			set	{ mColorBackR = value;}
		}

		public byte BackcolorG
		{
			get	{ return mColorBackG;}
			set	{ mColorBackG = value;}
		}

		public byte BackcolorB
		{
			get	{ return mColorBackB;}
			set	{ mColorBackB = value;}
		}

		public string StartTime
		{
			get	{ return mStartTime != null ? mStartTime.Trim() : mStartTime; }
			set { mStartTime = value != null ? value.Trim() : value; }
		}

		public string EndTime
		{
			get	{ return mEndTime != null ? mEndTime.Trim() : mEndTime; }
			set { mEndTime = value != null ? value.Trim() : value; }
		}

		public bool Is24Hours
		{
			get	{ return mIs24Hours;}
			set	{ mIs24Hours = value;}
		}

		public bool NoMove
		{
			get	{ return mNoMove;}
			set	{ mNoMove = value;}
		}

		public bool POSBlock
		{
			get	{ return mPOSBlock;}
			set	{ mPOSBlock = value;}
		}

		public bool NoShow
		{
			get	{ return mNoShow;}
			set	{ mNoShow = value;}
		}

		public bool AgentAsked
		{
			get	{ return mAgentAsked;}
			set	{ mAgentAsked = value;}
		}

		public bool GuestPays
		{
			get	{ return mGuestPays;}
			set	{ mGuestPays = value;}
		}

		public bool IsConverted
		{
			get	{ return mIsConverted;}
			set	{ mIsConverted = value;}
		}

		public bool IgnoreAuto
		{
			get	{ return mIgnoreAuto;}
			set	{ mIgnoreAuto = value;}
		}

		public int MarketCatID
		{
			get	{ return mMarketCatID;}
			set	{ mMarketCatID = value;}
		}

		public int ReservationText3ID
		{
			get	{ return mReservationText3ID;}
			set	{ mReservationText3ID = value;}
		}

		public int DepositDateType
		{
			get	{ return mDepositDateType;}
			set { mDepositDateType = value;}
		}

		public int DepositNoDays
		{
			get	{ return mDepositNoDays;}
			set	{ mDepositNoDays = value;}
		}

		public bool ChargeMaster
		{
			get	{ return mChargeMaster;}
			set	{ mChargeMaster = value;}
		}

		public bool SurveyManualControl
		{
			get{ return mSurveyManualControl;}
			set{mSurveyManualControl = value;}
		}

		public bool SurveyUploaded
		{
			get { return mSurveyUploaded;}
			set { mSurveyUploaded = value;}
		}

		public int Split_ReservationID
		{
			get { return mSplit_ReservationID; }
			set { mSplit_ReservationID = value; }
		}

		public bool ChargeConference
		{
			get { return mChargeConf; }
			set { mChargeConf = value; }
		}
		
		/// <summary>
		/// Returns the stored reference, which may be null, since neither constructor creates a
		/// list.
		/// </summary>
		public List<ReservationRates> ReservationRates
		{
			get { return mReservationRates; }
			set { mReservationRates = value; }
		}

		public bool UpdateAvailability { get; set; }
		public string VCCCardNumber { get; set; }
		public string VCCSeriesCode { get; set; }
		public string CCSeriesCode { get; set; }
		public string VCCExpireDate { get; set; }
		public string CardType { get; set; }
		public DateTime VCCChargeStartDate { get; set; }
		public DateTime VCCChargeEndDate { get; set; }
		public decimal VCCMaxAmount { get; set; }
		public decimal VCCChargedAmount { get; set; }
		
		#endregion Properties

		#region Delegates and events

		/// <summary>
		/// A static event, so its subscribers are shared by every SdhReservation and stay attached
		/// to the type after any one instance goes away. The empty delegate means raising it never
		/// needs a null check.
		/// </summary>
		public static event delBlockRoomTell evBlockRoomTell = delegate { };

		#endregion Delegates and events

		#region Construction & Initialisation

		/// <summary>
		/// Sentinels are assigned straight to the fields, not through the properties. Setting
		/// CustomRateID here would otherwise call SdhCustomRate.Delete on a brand-new object.
		/// </summary>
		public SdhReservation()
		{
			// These three text fields start as empty strings rather than null, so ETA, ETD and
			// GroupName read as "" on a new object.
			mETA			    = "";
			mETD			    = "";
			mGroupName		    = "";
			// ChargeMaster starts true. Together with the DepositAmount getter, a new reservation
			// later placed in a group as a non-master room will read a zero deposit.
			mDepositRecalc		= true;
			mCommissionRecalc	= true;
			mChargeMaster		= true;

			// -1 marks "none" for these IDs, which keeps them apart from 0. CustomRateID uses "<=
			// 0" as its no-custom-rate test, so -1 falls in that case.
			mCRSFolio			= -1;
			mLocalGroundHandler = "";
			mInternationalGroundHandler = "";
			mCustomRateID		= -1;
			mIntTourOperatorID  = -1;
			mSplit_ReservationID = -1;
            mCurrencyNumber     = -1;
            // CurrencyRate is a decimal, so -1 here is a marker value and not a usable rate.
            mCurrencyRate       = -1;
            // SqlDateTime.MinValue instead of the DateTime default keeps the value inside SQL
            // Server's datetime range.
            mCurrencyDateTime   = SqlDateTime.MinValue.Value;

			// Runs after the sentinels are set, so anything Initialise leaves alone keeps the
			// values above.
			Initialise();
		}

		/// <summary>
		/// Loads the reservation with the given ID. It falls back to the same state as the
		/// parameterless constructor when the ID is not positive or when Load returns false.
		/// </summary>
		public SdhReservation(int pResID)
		{
			mETA			    = "";
			mETD			    = "";
			mGroupName		    = "";
			mDepositRecalc		= true;
			mCommissionRecalc	= true;
			mChargeMaster		= true;

		    // Same sentinels as the other constructor, set before Load. Fields that Load does not
		    // fill therefore keep these values and not the language defaults.
		    mCRSFolio			= -1;
			mLocalGroundHandler = "";
			mInternationalGroundHandler = "";
		    mCustomRateID		= -1;
			mIntTourOperatorID  = -1;
			mSplit_ReservationID = -1;
            mCurrencyNumber     = -1;
			mCurrencyRate       = -1;
			mCurrencyDateTime   = SqlDateTime.MinValue.Value;

			// IDs of 0 or below go straight to Initialise without any Load attempt.
			if (pResID > 0)
			{
				// Load reports failure through its bool result. On false, Initialise runs over
				// whatever Load may already have written.
				if (!Load(pResID))
					Initialise();
			}
			else
				Initialise();
		}

		#endregion Construction & Initialisation

		#region Load

		/// <summary>
		/// Instance method that returns new SdhReservation objects. It does not fill the instance
		/// it is called on.
		/// </summary>
		public List<SdhReservation> LoadReservations(List<int> pResIDs)
		{
			// An empty ID list returns a new empty list without calling Load. A null list throws
			// on the Count access, so callers must pass a list.
			if (pResIDs.Count <= 0)
				return new List<SdhReservation>();

			return Load(pResIDs);
		}

		/// <summary>
		/// pWhere is passed through unchanged together with the optional parameter list, which is
		/// null when omitted.
		/// </summary>
		public List<SdhReservation> LoadReservations(String pWhere, List<Structs.DBParam> pParams = null)
		{
			// Null or empty filters return an empty list, so a missing filter never turns into an
			// unfiltered load. A whitespace-only filter is not caught here and goes on to Load.
			if (String.IsNullOrEmpty(pWhere))
				return new List<SdhReservation>();

			return Load(pWhere, pParams);
		}
		#endregion Load
	}
}
