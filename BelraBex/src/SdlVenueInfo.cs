/*
 * Holds a venue's settings as private backing fields and public properties, most of which pass
 * values straight through without checks. A few members compute their values instead of storing
 * them. IDPrefix reads its number once from an XML config file in the application's base directory
 * and caches it. The three IsSymDS flags are derived from IDPrefix, so reading any of them can
 * trigger that file read. VenueBackupSetting converts between a stored integer code and an enum.
 * Several setters ignore the value they are given, so assigning those properties has no effect.
 */
using SBase;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Web;
using Microsoft.Win32;
using Newtonsoft.Json;
using LanteLio;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class SdlVenueInfo
    {
        private string tmpStr;

        /// <summary>
        /// Auto-implemented settings such as this one have no named backing field and hold their
        /// type's default (false, null, zero or Guid.Empty) until something assigns them.
        /// </summary>
        public bool SetIntCatTaxed { get; set; }

        public bool PostPaymentsSummary { get; set; }

        /// <summary>
        /// This field and the next five back the BOSinRES, BOSinCMS, ActiveOutsInPOS,
        /// AutoInvPostedDebtorsFromPOS, SingleGroupContact and PrintNotePad properties further
        /// down, which read and write them with no checks.
        /// </summary>
        private bool mBOSinRES;

        private bool mBOSinCMS;

        private bool mActiveOutsInPOS;

        private bool mAutoInvPostedDebtorsFromPOS;

        private bool mSingleGroupContact;

        private bool mPrintNotePad;

        /// <summary>
        /// A public field, not a property, so callers read and assign it directly with no accessor
        /// logic in between.
        /// </summary>
        public Enums.ShAppTypes mVenueApps;

        public string SupplierPrefix { get; set; }

        public string PastelDeliveryCode { get; set; }

        public string PastelDeliveryDescription { get; set; }

        public int PastelDeliveryID { get; set; }

        /// <summary>
        /// Guid-typed settings like this hold Guid.Empty until assigned, so a check for "not yet
        /// configured" has to compare against that value rather than null.
        /// </summary>
        public Guid PastelDeliveryGuid { get; set; }

        public string PastelSupDiscCode { get; set; }

        public string PastelSupDiscDescription { get; set; }

        public int PastelSupDiscID { get; set; }

        public Guid PastelSupDiscGuid { get; set; }

        public int PastelDepositID { get; set; }

        public int PastelRCDepositID { get; set; }

        public string PastelRCDepositCode { get; set; }

        public string PastelRCDepositDescription { get; set; }

        public string AccountingAnalysisTypeID { get; set; }

        public string PastelPurchasesTaxItemCode { get; set; }

        public bool MapByCategory { get; set; }

        public bool MapBySubCategory { get; set; }

        public bool MapRevCentres { get; set; }

        public string AccAnalysisTypeDescription { get; set; }

        public Guid PastelDepositGuid { get; set; }

        public string AccountingCompanyName { get; set; }

        /// <summary>
        /// The review scores are single-precision floats, so fractional scores are stored
        /// approximately. Comparing them for exact equality or mixing them with decimal amounts
        /// needs an explicit conversion.
        /// </summary>
        public float ReviewTotalScore { get; set; }

        public float ReviewCleanScore { get; set; }

        public float ReviewLocationScore { get; set; }

        public float ReviewComfortScore { get; set; }

        public float ReviewValueScore { get; set; }

        public bool ShowRatePDF { get; set; }

        public int PastelCatDeposit { get; set; }

        private string mVenueSupport;

        private bool mHasSupport1;

        private int mVenueID;

        /// <summary>
        /// Cache behind IDPrefix. A negative value marks it as not yet loaded. After one load
        /// attempt it holds the configured number, or 0 when the file or its value is absent.
        /// </summary>
        private int mIDPrefix;

        /// <summary>
        /// Replication option values for the master and two slave slots. The ReplicateOptions
        /// properties store and return them unchanged and nothing here interprets them.
        /// </summary>
        private int mReplicateOptionsMaster;

        private int mReplicateOptionsSlave1;

        private int mReplicateOptionsSlave2;

        /// <summary>
        /// Image identifiers are plain ints. Nothing here looks them up or checks their range, so a
        /// 0 or a stale ID is passed on as is.
        /// </summary>
        private int mLogoImageID;

        private int mBrochureImageID;

        private int mMapImageID;

        private int mWatermarkImageID;

        private int mMainImageID;

        private int mSmallImageID;

        private int mRoomsImageID;

        private int mFacilitiesImageID;

        private int mServerNo;

        /// <summary>
        /// Arrival, departure and day-end times are kept as strings. Nothing here parses or
        /// validates their format, so consumers must handle text they cannot read as a time.
        /// </summary>
        private string mTimeArrive;

        private string mTimeDepart;

        private string mTimeDayEnd;

        private string mCMSTimeArrive;

        private string mCMSTimeDepart;

        /// <summary>
        /// The deposit percentage is a float while money amounts such as mSinglesFrom are decimal.
        /// C# will not mix float and decimal implicitly, so arithmetic between them needs an
        /// explicit cast.
        /// </summary>
        private float mDepositPercentage;

        private int mDepositDue;

        private int mDepositDateType;

        private int mDepositAccType;

        private bool mDepositLessComm;

        /// <summary>
        /// The conference deposit and payment settings pair a float percentage with an int due
        /// value, in the same way as the general deposit settings above.
        /// </summary>
        private float mConfDepositPercentage;

        private int mConfDepositDue;

        private float mConfPaymentPercentage;

        private int mConfPaymentDue;

        private int mDefaultRateNameID;

        private int mDefaultReservationRateNameID;

        private int mDefaultConferenceRateNameID;

        private float mTomsaPercentage;

        private bool mTomsaDisplay;

        private bool mRateIncludeTomsa;

        private int mInterfaceUserID;

        /// <summary>
        /// The coordinates start at 0,0 when unassigned, which is also a valid point. A stored pair
        /// of zeros therefore cannot, by value alone, be told apart from an unset location.
        /// </summary>
        private double mLatitude;

        private double mLongitude;

        private int mAllocDays;

        private bool mForceDeposit;

        private bool mForceDepositPayment;

        private string mExportPath;

        private int mYearEnd;

        private bool mIsLite;

        private bool mIsTrail;

        private int mPastelCategory;

        /// <summary>
        /// Tax codes are held as ints with no range check here. A value of 0 is indistinguishable
        /// from "not assigned".
        /// </summary>
        private int mPrimaryTaxCode;

        private int mLongStayTaxCode;

        private int mZeroRatedTaxCode;

        private int mStandardAccommodationTaxCode;

        private int mBadDebtTaxCode;

        private string mGDCCharacter;

        private string mPastelDebtorControlAccount;

        private string mPastelGuestControlAccount;

        private string mPastelGLSupplierCode;

        private string mPastelExpensesCode;

        private string mPastelExpensesDescription;

        private string mPastelCOSCode;

        private string mPastelCOSDescription;

        private string mPastelGLSupplierDescription;

        private string mPastelGLDepositCode;

        private string mPastelGLDepositDescription;

        private int mAccountingSystem;

        private int mPastelSupplierItemID;

        private int mPastelZeroTaxItemID;

        private int mPastelAccommodationTaxItemID;

        private int mPastelSupplierTaxID;

        private int mPastelCashSaleID;

        private int mPastelCreateItemID;

        private int mPastelCompanyID;

        private int mPastelCustomerCatCash;

        private int mPastelCustomerCatGuest;

        private int mPastelCustomerCatCompany;

        private int mPastelGuestControlID;

        private bool mPastelExcludePayments;

        private bool mPermitInHouseCheckedOutOnly;

        private bool mPermitActiveOutDayEnd;

        private int mForceDayEndDays;

        private int mWordTemplate;

        /// <summary>
        /// Enum-typed fields start at the enum's zero value, which is whichever member is numbered
        /// 0, or an unnamed 0 if no member has that value.
        /// </summary>
        private Enums.SkinTypes mSkinType;

        private bool mAllowSMSWebservice;

        private string mChild1Text;

        private string mChild2Text;

        private string mChild3Text;

        private string mReservationText1;

        private string mReservationText2;

        private string mReservationText3;

        private string mReservationText4;

        private string mContactText1;

        private string mContactText2;

        private bool mEnforceContactText1;

        private bool mEnforceContactText2;

        private bool mEnforceBussinessSource;

        private bool mEnforceCarReg1;

        private bool mEnforceEmail;

        private bool mEnforceFax;

        private bool mEnforceFname;

        private bool mEnforceLname;

        private bool mEnforceMobile;

        private bool mEnforceNationality;

        private bool mEnforceReason;

        private bool mEnforceReservationText1;

        private bool mEnforceReservationText2;

        private bool mEnforceReservationText3;

        private bool mEnforceReservationText4;

        private bool mEnforceType;

        private bool mEnforceVoucherNumber;

        private bool mEnforceTelNo;

        private bool mUseOLDDocs;

        private bool mUseHTMLInvoices;

        private string mCancellationPolicy;

        private string mCancellationPolicyConference;

        private string mInvoiceMessage;

        private string mProFormaMessage;

        private string mDepositMessage;

        private string mWaitlistMessage;

        private string mQuotationMessage;

        private string mInvoiceHeader;

        private string mProFormaHeader;

        private string mDepositHeader;

        private string mWaitlistHeader;

        private string mQuotationHeader;

        private string mCalendarDisplay;

        /// <summary>
        /// Each outgoing document kind has its own banking, cancel and package flags in the blocks
        /// that follow: invoice, pro forma, deposit, waitlist and quotation. Adding a document kind
        /// means adding all three.
        /// </summary>
        private bool mInvoiceBanking;

        private bool mProFormaBanking;

        private bool mDepositBanking;

        private bool mCompanyStatementBanking;

        private bool mCompanyStatementCancel;

        private bool mGuestStatementBanking;

        private bool mGuestStatementCancel;

        private bool mWaitlistBanking;

        private bool mQuotationBanking;

        private bool mInvoiceCancel;

        private bool mProFormaCancel;

        private bool mDepositCancel;

        private bool mWaitlistCancel;

        private bool mQuotationCancel;

        private bool mAllowCheckOutWithoutInvoice;

        private bool mInvoicePackage;

        private bool mProFormaPackage;

        private bool mDepositPackage;

        private bool mWaitlistPackage;

        private bool mQuotationPackage;

        private int mLinesToSkip;

        private bool mPrintStdHeader;

        private bool mAutomateTransactions;

        private bool mAutomateTransactionsAtDayEnd;

        private bool mRoundAccAmnts;

        private bool mPromptReason;

        private bool mCancelReservationWithPayments;

        private bool mAllowTransEditAny;

        private bool mAllowTransReverseAny;

        private bool mAllowInvoiceCancel;

        private bool mUseProductTypeRate;

        private bool mShowUserTasks;

        private bool mPromptCashup;

        private bool mProtectReports;

        private bool mResetReserColor;

        private string mInvoiceDescAcc;

        private string mInvoiceDescNonAcc;

        private bool mInvoiceSummarisePackages;

        private bool mInvoiceExclLevyFromPackage;

        private bool mInvoiceSummarisePackagesByDay;

        private bool mInvoiceShowRateNameAcc;

        private bool mInvoiceShowRateNameNonAcc;

        private bool mInvoiceDetailedAccConfDesc;

        private bool mInvoiceSummarisePackagesByReservation;

        private bool mInvoiceSummarisePackagesByPax;

        /// <summary>
        /// The summarise and display settings for accommodation, non-accommodation and
        /// payments/expenses are integer codes. This class stores them without interpreting or
        /// limiting them.
        /// </summary>
        private int mInvoiceSummariseAcc;

        private int mInvoiceSummariseNonAcc;

        private int mInvoiceSummarisePayExp;

        private int mInvoiceDisplayAcc;

        private int mInvoiceDisplayNonAcc;

        private int mInvoiceDisplayPayExp;

        private bool mInvoiceStandardSummary;

        private bool mInvoiceArrivalDepartDateCheck;

        private bool mInvoiceRoomOption;

        private bool mInvoicePerPerson;

        private bool mInvoicePerNight;

        private string mName;

        private string mExpiryValue;

        private int mNumberOfRooms;

        private int mNumberOfSites;

        private int mNumberOfWorkstations;

        private string mSupportType;

        private string mVersion;

        private bool mIsRental;

        /// <summary>
        /// Money-style amounts use decimal, which keeps base-ten values such as 0.10 exact. The
        /// percentage fields above use float.
        /// </summary>
        private decimal mAmountAcquired;

        private string mSupportRemarks;

        private bool mForceRateAsk;

        private string mTentativeText;

        private string mResResponsibleText;

        private bool mRoomDispChanged;

        private bool mBookDispChanged;

        private bool mCommAutomate;

        private bool mCommOnInvoice;

        private bool mCommOnAccomOnly;

        /// <summary>
        /// Port numbers are plain ints. Nothing here restricts them to the 0–65535 range a TCP or
        /// UDP port allows.
        /// </summary>
        private int mSrvPortNo;

        private string mWebService;

        private string mTermsAndConditions;

        private int mWebPortNo;

        private int mWebCheckIPDelay;

        private int mWebPingHostDelay;

        private Guid mWebHolderGUID;

        private Guid mWebVenueGUID;

        private bool mWlistAsQuotes;

        private bool mUseDebtors;

        private int mMaxGuests;

        /// <summary>
        /// The list fields have no initializer in their declarations, so they are null until
        /// assigned. Code that enumerates them must allow for null.
        /// </summary>
        private List<string> mLocation;

        private string mVenueType;

        private decimal mSinglesFrom;

        private decimal mDormsFrom;

        private decimal mSharingFrom;

        private string mChildPolicy;

        private int mStarGrading;

        private string mWebDescriptionShort;

        private string mAttractions;

        private string mEventsActivities;

        private List<string> mFacilitiesProvided;

        private string mLanguagesSpoken;

        private string mDirections;

        private string mWebCancellationPolicy;

        private string mDistFromAirport;

        private string mAirportName;

        private List<string> mExtWebsites;

        /// <summary>
        /// The security deposit settings combine a decimal amount with free-text collect and return
        /// method and timing strings, plus a day count as an int.
        /// </summary>
        private decimal mSecurityDepositAmount;

        private string mSecurityDepositCollectMethod;

        private string mSecurityDepositCollectWhen;

        private int mSecurityDepositCollectNumDays;

        private string mSecurityDepositReturnMethod;

        private string mSecurityDepositReturnWhen;

        private string mWebCancellationPolicy2;

        private string mPetsPolicy;

        private string mChildPolicy2;

        private bool mHasRestaurant;

        private bool mGuestIdentification;

        private bool mTattooRestriction;

        private bool mInformArrivalTime;

        private bool mRenovation;

        private bool mPayBeforeStay;

        private bool mSecurityDeposit;

        private string mAirportCode;

        private decimal mTransportPrice;

        private decimal mBreakfastPrice;

        private string mJourneyTime;

        private bool mTransportArranged;

        private string mTransportType;

        /// <summary>
        /// DateTime fields hold DateTime.MinValue until assigned. Code that needs to treat this
        /// renovation range as unset must compare against that value.
        /// </summary>
        private DateTime mRenovationTo;

        private DateTime mRenovationFrom;

        private bool mRecordInternetPayments;

        private bool mAllowCheckOutWithBalance;

        private bool mManageByInvoiceControl;

        private bool mCMSStartMonday;

        private bool mShowSubTotals;

        private bool mShowCustomHeader;

        private bool mShowSummary;

        private bool mConvertCustomDocsPDF;

        private int mInvoiceFormat;

        private bool mForceTaxSelection;

        private bool mGenerateAllDays;

        private bool mCMSAutomateAccomChg;

        private bool mCMSAutomateConfChg;

        private bool mDepositAccomOnly;

        private bool mConfDepositAccomConfOnly;

        private bool mGenAccommFromRates;

        private string mContactDatabaseServer;

        private string mContactDatabaseName;

        private string mAddressWorkAddress;

        private string mAddressWorkCity;

        private string mAddressWorkProv;

        private string mAddressWorkCode;

        /// <summary>
        /// The country IDs for the work and postal addresses are ints that start at 0. Nothing here
        /// checks that they match a known country.
        /// </summary>
        private int mAddressWorkCntryID;

        private string mAddressPostalAddress;

        private string mAddressPostalCity;

        private string mAddressPostalProv;

        private string mAddressPostalCode;

        private int mAddressPostalCntryID;

        private string mCompanyRegNo;

        private string mVATRegNo;

        private string mTelBusiness;

        private string mTelAfterHours;

        private string mTelMobile;

        private string mTelFax;

        private string mEmailManager;

        private string mAdminFirstName;

        private string mAdminLastName;

        private string mWebSite;

        private int mAccountID;

        private int mCCardTypeID;

        private string mCCardNumber;

        private string mCCardHolderName;

        private string mCCardCVVCode;

        private int mCCardExpMonth;

        private int mCCardExpYear;

        private int mBankAccountTypeID;

        private string mBankName;

        private string mBankBranchName;

        private string mBankBranchCode;

        private string mBankAccountHolder;

        private string mBankAccountNumber;

        private string mBankSwiftCode;

        private bool mBlockPos;

        private string mAccountNumber;

        private string mCompanyName;

        private string mMerchantNumber;

        private bool mEnforceOnlineModeOfTravel;

        private bool mEnforceOnlineBusinessSource;

        private bool mEnforceOnlineMobileNo;

        private bool mEnforceOnlineTelNo;

        private bool mEnforceOnlineAddress;

        private bool mEnforceOnlineNationality;

        private bool mEnforceOnlineIDPassport;

        private bool mShowOnlineModeOfTravel;

        private bool mShowOnlineBusinessSource;

        private bool mShowOnlineMobileNo;

        private bool mShowOnlineTelNo;

        private bool mShowOnlineAddress;

        private bool mShowOnlineNationality;

        private bool mShowOnlineIDPassport;

        private bool mShowAvailability;

        private bool mAllowPayLater;

        private bool mDisplayUnitsLeft;

        /// <summary>
        /// Stored as an int. Any leading zeros a code might carry as text cannot be kept in this
        /// field.
        /// </summary>
        private int mScaleEANCode;

        private int mDefaultCountryID;

        private int mDefaultTitleID;

        private bool mProtectInvoices;

        private bool mForceCashupsBeforeDayEnd;

        private bool mDayEndPaymentsByCaptureDate;

        private string mLevyHeading;

        private bool mSurveyActive;

        private bool mSurveyManualControl;

        private bool mEnforceOnCheckIn;

        private bool mDrawStockFromMainStorage;

        /// <summary>
        /// Stored code behind VenueBackupSetting. The values 1, 2 and 3 stand for the seven-,
        /// fourteen- and thirty-day settings. The setter writes -1 for anything else, and the
        /// getter reads every other value, including the default 0, as None.
        /// </summary>
        private int mVenueBackupSetting;

        /// <summary>
        /// Exposed through LastBackupDate. It reads as DateTime.MinValue until a backup date is
        /// assigned.
        /// </summary>
        private DateTime mLastBackupDate;

        private bool mEnforceProvinceState;

        private bool mInvoiceSummarisePOSTrans;

        private string mBirthdayMessage;

        private string mBirthdayEmailSubject;

        private string mAnniversaryMessage;

        private string mAnniversaryEmailSubject;

        private bool mSmallRemarksBox;

        private bool mPastelExludeSuppliersGRVs;

        private string mAutomatedEmailMessage;

        private bool mPostSummary;

        private bool mPostSummaryTotals;

        private int mPayNowID;

        private bool mDisallowUpgrade;

        private bool mRequestBackup;

        private string mSageUserName;

        private string mSagePassword;

        private string mIndemnityText;

        private bool mFixCommission;

        private string mGOAText;

        private string mGOSMsgCellNo;

        private string mLordalia_eGuestText;

        private bool mIgnoreDatesOnCheckInAppSearch;

        private string mReportServers;

        /// <summary>
        /// Exposed as DefaultCMSCalenderView, keeping the property's spelling. This class stores
        /// the int without checking it.
        /// </summary>
        private int mDefaultCMSCalenderView;

        private int mWordProformaTemplate;

        private int mWordInvoiceTemplate;

        private int mWordQuotationTemplate;

        private int mWordDepositTemplate;

        private int mWordWaitlistTemplate;

        private int mProformaFormat;

        private int mDepositFormat;

        private int mQuotationFormat;

        private int mWaitlistFormat;

        /// <summary>
        /// These two object settings start at their type's default until assigned through the
        /// ConfInvoiceSetup and POSRemoteRes properties at the end of the class.
        /// </summary>
        private ConfInvoiceSetupClass mConfInvoiceSetup;

        private POSRemoteRes mPOSRemoteRes;

        private string mPersonalInfoAuthText;

        private string mMarketingAuthText;

        private Guid mPastelDebtorControlGuid;

        private Guid mPastelCashSaleGuid;

        private string mPastelAccommodationTaxItemCode;

        private Guid mPastelSupplierItemGuid;

        private Guid mPastelCreateItemGuid;

        private string mBookingComVenueName;

        private int mPastelPayoutSuppAccountID;

        private bool mAutoCancelReservations;

        /// <summary>
        /// Meal boundary times are strings like the arrival and departure times, and nothing here
        /// validates or orders them.
        /// </summary>
        private string mBreakfastEndTime;

        private string mLunchEndTime;

        private string mDinnerStartTime;

        private string mDinnerEndTime;

        private bool mAllocateSupervisorPaymentsToWaiter;

        private bool mEmployeeDoNotify;

        /// <summary>
        /// The notification target IDs are stored separately from their on/off flags. Changing a
        /// flag leaves the matching ID unchanged.
        /// </summary>
        private int mEmployeeNotifyID;

        private bool mEmployeeGroupDoNotify;

        private int mEmployeeNotifyGroupID;

        private bool mAutoSendAccomConfirmation;

        private bool mAutoSendConfConfirmation;

        private bool mAutoInvoiceBanking;

        private bool mAutoInvoicePackage;

        private bool mAutoInvoiceCancel;

        private string mBookingcomMessage;

        private int mConfirmGuestDocumentID;

        private int mConfirmCompanyDocumentID;

        private int mConfirmGroupGuestDocumentID;

        private int mConfirmGroupCompanyDocumentID;

        private bool mDoAutoSendDocs;

        private string mOnlineReservationText;

        private string mManualReservationText;

        private string mCheckInEmailSubject;

        private string mCheckInEmailSMSBody;

        private bool mPreOrderProductsOnCheckInApp;

        private string mPreCheckInMessage;

        private string mEnforcePhotoMessage;

        private string mEnforceImageMessage;

        private string mPhotoButtonText;

        private string mAttachPhotoButtonText;

        /// <summary>
        /// Currency number, symbol and foreign-currency settings are stored independently. Nothing
        /// here keeps mForeignCurrencyID and mForeignCurrencyName consistent with each other.
        /// </summary>
        private int mCurrencyNumber;

        private string mCurrencySymbol;

        private int mForeignCurrencyID;

        private bool mActivateForeignCurrency;

        private string mForeignCurrencyName;

        private bool mManagePOSGratuities;

        private bool mManageRESGratuities;

        private string mGoogleMapsPin;

        private string mEGuestMessage;

        private string mNightsBridgeBBID;

        private int mPreCheckInHTMLDocID;

        private string mAutomatedNotifyEmail1;

        private string mAutomatedNotifyEmail2;

        private bool mCasualInvoiceBanking;

        private bool mCasualInvoicePackage;

        private bool mCasualInvoiceCancel;

        private bool mCasualProformaBanking;

        private bool mCasualProformaPackage;

        private bool mCasualProformaCancel;

        private bool mDebtorInvoiceBanking;

        private bool mDebtorInvoicePackage;

        private bool mDebtorInvoiceCancel;

        private bool mDebtorProformaBanking;

        private bool mDebtorProformaPackage;

        private bool mDebtorProformaCancel;

        private string mGoogleHotelPropertyName;

        private bool mGoogleHotelActivated;

        private bool mGoogleHotelLinked;

        private int mAutoLogoutTime;

        private bool mSendGuestConfirmationSMS;

        private bool mSendVenueConfirmationSMS;

        private string mSMSConfNumbers;

        /// <summary>
        /// True whenever IDPrefix is positive. For every prefix value, this flag equals
        /// IsSymDSMaster OR IsSymDSSlave. Reading it goes through IDPrefix and so may trigger the
        /// one-time config file read.
        /// </summary>
        public bool IsSymDSActive
        {
            get
            {
                if (IDPrefix <= 0)
                    return false;
                return true;
            }
            // The setter discards the value. The flag is always recomputed from IDPrefix, so
            // assigning false does not switch it off.
            set { }
        }

        /// <summary>
        /// True only when IDPrefix is exactly 1. For example, a prefix of 1 gives Active true,
        /// Master true and Slave false, while a prefix of 0 makes all three false.
        /// </summary>
        public bool IsSymDSMaster
        {
            get
            {
                if (IDPrefix != 1)
                    return false;
                return true;
            }
            // The value assigned is ignored, for the same reason as IsSymDSActive.
            set { }
        }

        /// <summary>
        /// True for any IDPrefix of 2 or more. A prefix of 3 gives Active true, Master false and
        /// Slave true, so Master and Slave are never both true.
        /// </summary>
        public bool IsSymDSSlave
        {
            get
            {
                if (IDPrefix <= 1)
                    return false;
                return true;
            }
            // The value assigned is ignored. The flag can change only if the cached IDPrefix
            // changes.
            set { }
        }

        /// <summary>
        /// Lazily loaded prefix. Only the first read while the cache is negative touches the disk,
        /// and later reads return the cached number.
        /// </summary>
        public int IDPrefix
        {
            get
            {
                if (mIDPrefix < 0)
                {
                    // The cache is set to 0 before the file is opened. As a result, a missing
                    // file, a null setting, or an exception thrown during the read all leave 0
                    // cached. That exception still reaches the first caller, but later reads
                    // return 0 without trying the file again.
                    mIDPrefix = 0;
                    // The path is built from the application's base directory, not the current
                    // working directory. The result therefore does not depend on where the process
                    // was started.
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Lordalia.config"))
                    {
                        var cfg = new SBase.Config();
                        // ReadXml fills the config object from the file. Only the first
                        // AppSettings row is consulted, and indexing it needs at least one row to
                        // exist.
                        cfg.ReadXml(AppDomain.CurrentDomain.BaseDirectory + "\\Lordalia.config");
                        // A null IDPrefix column leaves the cached 0. Otherwise Convert.ToInt32
                        // turns the stored value into the prefix. For example, a stored 2 makes
                        // IsSymDSActive and IsSymDSSlave true.
                        if (!cfg.AppSettings[0].IsIDPrefixNull())
                            mIDPrefix = Convert.ToInt32(cfg.AppSettings[0].IDPrefix);
                    }
                }
                return mIDPrefix;
            }
            // The value assigned is ignored, so the prefix can come only from the config file.
            set { }
        }

        /// <summary>
        /// The three ReplicateOptions properties are plain pass-throughs over their int fields,
        /// with no range or flag checks.
        /// </summary>
        public int ReplicateOptionsMaster
        {
            get { return mReplicateOptionsMaster; }
            set { mReplicateOptionsMaster = value; }
        }

        public int ReplicateOptionsSlave1
        {
            get { return mReplicateOptionsSlave1; }
            set { mReplicateOptionsSlave1 = value; }
        }

        public int ReplicateOptionsSlave2
        {
            get { return mReplicateOptionsSlave2; }
            set { mReplicateOptionsSlave2 = value; }
        }

        /// <summary>
        /// The flags from here through PrintNotePad mirror their private fields one to one. Setting
        /// them has no other side effects.
        /// </summary>
        public bool BOSinRES
        {
            get { return mBOSinRES; }
            set { mBOSinRES = value; }
        }

        public bool BOSinCMS
        {
            get { return mBOSinCMS; }
            set { mBOSinCMS = value; }
        }

        public bool ActiveOutsInPOS
        {
            get { return mActiveOutsInPOS; }
            set { mActiveOutsInPOS = value; }
        }

        public bool AutoInvPostedDebtorsFromPOS
        {
            get { return mAutoInvPostedDebtorsFromPOS; }
            set { mAutoInvPostedDebtorsFromPOS = value; }
        }

        public bool SingleGroupContact
        {
            get { return mSingleGroupContact; }
            set { mSingleGroupContact = value; }
        }

        public bool PrintNotePad
        {
            get { return mPrintNotePad; }
            set { mPrintNotePad = value; }
        }

        /// <summary>
        /// Kept as a single string. Nothing here splits it into individual server entries or checks
        /// its contents.
        /// </summary>
        public string ReportServers
        {
            get { return mReportServers; }
            set { mReportServers = value; }
        }

        public bool InvoiceSummarisePOSTrans
        {
            get { return mInvoiceSummarisePOSTrans; }
            set { mInvoiceSummarisePOSTrans = value; }
        }

        public string BirthdayMessage
        {
            get { return mBirthdayMessage; }
            set { mBirthdayMessage = value; }
        }

        public string BirthdayEmailSubject
        {
            get { return mBirthdayEmailSubject; }
            set { mBirthdayEmailSubject = value; }
        }

        public string AnniversaryMessage
        {
            get { return mAnniversaryMessage; }
            set { mAnniversaryMessage = value; }
        }

        public string AnniversaryEmailSubject
        {
            get { return mAnniversaryEmailSubject; }
            set { mAnniversaryEmailSubject = value; }
        }

        public bool EnforceProvinceState
        {
            get { return mEnforceProvinceState; }
            set { mEnforceProvinceState = value; }
        }

        /// <summary>
        /// Returns DateTime.MinValue until a backup date has been assigned. Callers computing "days
        /// since last backup" from it will get a very large number in that case.
        /// </summary>
        public DateTime LastBackupDate
        {
            get { return mLastBackupDate; }
            set { mLastBackupDate = value; }
        }

        /// <summary>
        /// Always reports true and drops any value assigned, so this property cannot be switched to
        /// false.
        /// </summary>
        public bool Pastel_UseLiveSystem
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// The property keeps the field's spelling, "Exlude". Renaming either changes the public
        /// member name seen by callers.
        /// </summary>
        public bool PastelExludeSuppliersGRVs
        {
            get { return mPastelExludeSuppliersGRVs; }
            set { mPastelExludeSuppliersGRVs = value; }
        }

        public bool PermitInHouseCheckedOutOnly
        {
            get { return mPermitInHouseCheckedOutOnly; }
            set { mPermitInHouseCheckedOutOnly = value; }
        }

        public bool PermitActiveOutDayEnd
        {
            get { return mPermitActiveOutDayEnd; }
            set { mPermitActiveOutDayEnd = value; }
        }

        /// <summary>
        /// Stored without validation. Zero or negative day counts pass through unchanged.
        /// </summary>
        public int ForceDayEndDays
        {
            get { return mForceDayEndDays; }
            set { mForceDayEndDays = value; }
        }

        /// <summary>
        /// Translates between the stored int code and the BackupSetting enum, so callers never see
        /// the raw numbers.
        /// </summary>
        public Enums.BackupSetting VenueBackupSetting
        {
            get
            {
                // Examples of reading: a stored 2 gives FourteenDays, and a stored 0, -1 or 7
                // gives None.
                switch (mVenueBackupSetting)
                {
                    case 1:
                        return Enums.BackupSetting.SevenDays;
                    case 2:
                        return Enums.BackupSetting.FourteenDays;
                    case 3:
                        return Enums.BackupSetting.ThirtyDays;
                    default:
                        return Enums.BackupSetting.None;
                }
            }
            set
            {
                switch (value)
                {
                    case Enums.BackupSetting.SevenDays:
                        mVenueBackupSetting = 1;
                        break;
                    case Enums.BackupSetting.FourteenDays:
                        mVenueBackupSetting = 2;
                        break;
                    case Enums.BackupSetting.ThirtyDays:
                        mVenueBackupSetting = 3;
                        break;
                    default:
                        // Unlisted values, including None, are stored as -1. Setting None on a
                        // fresh instance therefore changes the field from 0 to -1, while the
                        // getter still reports None.
                        mVenueBackupSetting = -1;
                        break;
                }
            }
        }

        public bool EnforceOnCheckIn
        {
            get { return mEnforceOnCheckIn; }
            set { mEnforceOnCheckIn = value; }
        }

        public bool SurveyActive
        {
            get { return mSurveyActive; }
            set { mSurveyActive = value; }
        }

        public bool SurveyManualControl
        {
            get { return mSurveyManualControl; }
            set { mSurveyManualControl = value; }
        }

        public string LevyHeading
        {
            get { return mLevyHeading; }
            set { mLevyHeading = value; }
        }

        public bool ForceCashupsBeforeDayEnd
        {
            get { return mForceCashupsBeforeDayEnd; }
            set { mForceCashupsBeforeDayEnd = value; }
        }

        public bool DayEndPaymentsByCaptureDate
        {
            get { return mDayEndPaymentsByCaptureDate; }
            set { mDayEndPaymentsByCaptureDate = value; }
        }

        public bool ProtectInvoices
        {
            get { return mProtectInvoices; }
            set { mProtectInvoices = value; }
        }

        /// <summary>
        /// An unchecked ID. It returns 0 until assigned, and nothing here confirms that a country
        /// with this ID exists.
        /// </summary>
        public int DefaultCountryID
        {
            get { return mDefaultCountryID; }
            set { mDefaultCountryID = value; }
        }

        public int DefaultTitleID
        {
            get { return mDefaultTitleID; }
            set { mDefaultTitleID = value; }
        }

        public int DefaultCMSCalenderView
        {
            get { return mDefaultCMSCalenderView; }
            set { mDefaultCMSCalenderView = value; }
        }

        /// <summary>
        /// The casual and debtor invoice and pro forma documents each have banking, package and
        /// cancel flags. These twelve properties mirror their fields one to one.
        /// </summary>
        public bool CasualInvoiceBanking
        {
            get { return mCasualInvoiceBanking; }
            set { mCasualInvoiceBanking = value; }
        }

        public bool CasualInvoicePackage
        {
            get { return mCasualInvoicePackage; }
            set { mCasualInvoicePackage = value; }
        }

        public bool CasualInvoiceCancel
        {
            get { return mCasualInvoiceCancel; }
            set { mCasualInvoiceCancel = value; }
        }

        public bool CasualProformaBanking
        {
            get { return mCasualProformaBanking; }
            set { mCasualProformaBanking = value; }
        }

        public bool CasualProformaPackage
        {
            get { return mCasualProformaPackage; }
            set { mCasualProformaPackage = value; }
        }

        public bool CasualProformaCancel
        {
            get { return mCasualProformaCancel; }
            set { mCasualProformaCancel = value; }
        }

        public bool DebtorInvoiceBanking
        {
            get { return mDebtorInvoiceBanking; }
            set { mDebtorInvoiceBanking = value; }
        }

        public bool DebtorInvoicePackage
        {
            get { return mDebtorInvoicePackage; }
            set { mDebtorInvoicePackage = value; }
        }

        public bool DebtorInvoiceCancel
        {
            get { return mDebtorInvoiceCancel; }
            set { mDebtorInvoiceCancel = value; }
        }

        public bool DebtorProformaBanking
        {
            get { return mDebtorProformaBanking; }
            set { mDebtorProformaBanking = value; }
        }

        public bool DebtorProformaPackage
        {
            get { return mDebtorProformaPackage; }
            set { mDebtorProformaPackage = value; }
        }

        public bool DebtorProformaCancel
        {
            get { return mDebtorProformaCancel; }
            set { mDebtorProformaCancel = value; }
        }

        /// <summary>
        /// Notification addresses are stored as given. Nothing here checks their format or that
        /// they are non-empty.
        /// </summary>
        public string AutomatedNotifyEmail1
        {
            get { return mAutomatedNotifyEmail1; }
            set { mAutomatedNotifyEmail1 = value; }
        }

        public string AutomatedNotifyEmail2
        {
            get { return mAutomatedNotifyEmail2; }
            set { mAutomatedNotifyEmail2 = value; }
        }

        /// <summary>
        /// An HTML document identifier. 0 is returned until assigned, and nothing here confirms
        /// that the document exists.
        /// </summary>
        public int PreCheckInHTMLDocID
        {
            get { return mPreCheckInHTMLDocID; }
            set { mPreCheckInHTMLDocID = value; }
        }

        public string EGuestMessage
        {
            get { return mEGuestMessage; }
            set { mEGuestMessage = value; }
        }

        public string CheckInEmailSubject
        {
            get { return mCheckInEmailSubject; }
            set { mCheckInEmailSubject = value; }
        }

        public string PreCheckInMessage
        {
            get { return mPreCheckInMessage; }
            set { mPreCheckInMessage = value; }
        }

        public string EnforcePhotoMessage
        {
            get { return mEnforcePhotoMessage; }
            set { mEnforcePhotoMessage = value; }
        }

        public string EnforceImageMessage
        {
            get { return mEnforceImageMessage; }
            set { mEnforceImageMessage = value; }
        }

        public string PhotoButtonText
        {
            get { return mPhotoButtonText; }
            set { mPhotoButtonText = value; }
        }

        public string AttachPhotoButtonText
        {
            get { return mAttachPhotoButtonText; }
            set { mAttachPhotoButtonText = value; }
        }

        public string CheckInEmailSMSBody
        {
            get { return mCheckInEmailSMSBody; }
            set { mCheckInEmailSMSBody = value; }
        }

        public string OnlineReservationText
        {
            get { return mOnlineReservationText; }
            set { mOnlineReservationText = value; }
        }

        public string ManualReservationText
        {
            get { return mManualReservationText; }
            set { mManualReservationText = value; }
        }

        public bool DoAutoSendDocs
        {
            get { return mDoAutoSendDocs; }
            set { mDoAutoSendDocs = value; }
        }

        public bool PreOrderProductsOnCheckInApp
        {
            get { return mPreOrderProductsOnCheckInApp; }
            set { mPreOrderProductsOnCheckInApp = value; }
        }

        /// <summary>
        /// Four separate document IDs, for guest, company, group guest and group company
        /// confirmations. Each is stored independently of the others and of DoAutoSendDocs.
        /// </summary>
        public int ConfirmGuestDocumentID
        {
            get { return mConfirmGuestDocumentID; }
            set { mConfirmGuestDocumentID = value; }
        }

        public int ConfirmCompanyDocumentID
        {
            get { return mConfirmCompanyDocumentID; }
            set { mConfirmCompanyDocumentID = value; }
        }

        public int ConfirmGroupGuestDocumentID
        {
            get { return mConfirmGroupGuestDocumentID; }
            set { mConfirmGroupGuestDocumentID = value; }
        }

        public int ConfirmGroupCompanyDocumentID
        {
            get { return mConfirmGroupCompanyDocumentID; }
            set { mConfirmGroupCompanyDocumentID = value; }
        }

        public string BookingcomMessage
        {
            get { return mBookingcomMessage; }
            set { mBookingcomMessage = value; }
        }

        /// <summary>
        /// The three AutoInvoice flags work like the per-document banking, package and cancel sets
        /// above, as plain pass-throughs.
        /// </summary>
        public bool AutoInvoiceBanking
        {
            get { return mAutoInvoiceBanking; }
            set { mAutoInvoiceBanking = value; }
        }

        public bool AutoInvoicePackage
        {
            get { return mAutoInvoicePackage; }
            set { mAutoInvoicePackage = value; }
        }

        public bool AutoInvoiceCancel
        {
            get { return mAutoInvoiceCancel; }
            set { mAutoInvoiceCancel = value; }
        }

        public bool AutoSendAccomConfirmation
        {
            get { return mAutoSendAccomConfirmation; }
            set { mAutoSendAccomConfirmation = value; }
        }

        public bool AutoSendConfConfirmation
        {
            get { return mAutoSendConfConfirmation; }
            set { mAutoSendConfConfirmation = value; }
        }

        public bool EmployeeDoNotify
        {
            get { return mEmployeeDoNotify; }
            set { mEmployeeDoNotify = value; }
        }

        /// <summary>
        /// Stored independently of EmployeeDoNotify. Turning the flag off does not clear this ID,
        /// and setting an ID does not turn the flag on.
        /// </summary>
        public int EmployeeNotifyID
        {
            get { return mEmployeeNotifyID; }
            set { mEmployeeNotifyID = value; }
        }

        public bool EmployeeGroupDoNotify
        {
            get { return mEmployeeGroupDoNotify; }
            set { mEmployeeGroupDoNotify = value; }
        }

        /// <summary>
        /// Likewise independent of EmployeeGroupDoNotify. Both values persist as set.
        /// </summary>
        public int EmployeeNotifyGroupID
        {
            get { return mEmployeeNotifyGroupID; }
            set { mEmployeeNotifyGroupID = value; }
        }

        public bool AutoCancelReservations
        {
            get { return mAutoCancelReservations; }
            set { mAutoCancelReservations = value; }
        }

        public string PersonalInfoAuthText
        {
            get { return mPersonalInfoAuthText; }
            set { mPersonalInfoAuthText = value; }
        }

        public string MarketingAuthText
        {
            get { return mMarketingAuthText; }
            set { mMarketingAuthText = value; }
        }

        /// <summary>
        /// The property has the same name as its type. C# resolves uses of POSRemoteRes inside this
        /// class by context, as either the property or the type.
        /// </summary>
        public POSRemoteRes POSRemoteRes
        {
            get { return mPOSRemoteRes; }
            set { mPOSRemoteRes = value; }
        }

        /// <summary>
        /// Assigning this stores whatever is passed, including null, with no check.
        /// </summary>
        public ConfInvoiceSetupClass ConfInvoiceSetup
        {
            get { return mConfInvoiceSetup; }
            set { mConfInvoiceSetup = value; }
        }
    }
}
