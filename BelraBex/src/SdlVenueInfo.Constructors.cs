/*
 * Builds venue settings objects with a fixed set of defaults and answers two venue-level
 * questions. Both constructors assign the same defaults, field for field. The parameterless one
 * then calls InitAll, while the ID-taking one calls InitAll for ID 0 and Load for any other ID, so
 * those calls always see every field already assigned. AutomateTransactions decides how
 * transactions are automated for a reservation: it checks the reservation's state first, then the
 * AutomateTransactions and AutomateTransactionsAtDayEnd columns of the venue's SdVenues row.
 * ShareContactDatabase compares the configured contact database name with the current database
 * name.
 */
using DatabaseHandlers.DatabaseInterface;
using NReco.ImageGenerator;
using SBase;
using LanteLio;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Drawing.Imaging;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlVenueInfo
    {
        #region Public Constructors

        /// <summary>
        /// Produces an instance holding only the defaults below plus whatever InitAll sets. No
        /// venue ID is looked up, and mVenueID starts at 1.
        /// </summary>
        public SdlVenueInfo()
        {
            // The starting application set comes from SdlSerial.defaultApps, converted with an
            // explicit cast to Enums.ShAppTypes, so it follows that value rather than a literal
            // written in this file.
            mVenueApps = (Enums.ShAppTypes)SdlSerial.defaultApps;
            mIDPrefix = -1;
            mBOSinRES = true;
            mBOSinCMS = true;
            mSingleGroupContact = true;
            mVenueSupport = "00,";
            mVenueID = 1;
            // Every image reference starts at -1 rather than 0, the same starting value this
            // constructor gives most other ID fields.
            mLogoImageID = -1;
            mBrochureImageID = -1;
            mMapImageID = -1;
            mWatermarkImageID = -1;
            mMainImageID = -1;
            mSmallImageID = -1;
            mRoomsImageID = -1;
            mFacilitiesImageID = -1;
            mServerNo = -1;
            // Arrival, departure and day-end times are held as text in hours:minutes form, not as
            // TimeSpan values, so code reading them has to parse the string. The CMS pair below
            // uses the same form.
            mTimeArrive = "12:00";
            mTimeDepart = "10:30";
            mTimeDayEnd = "08:00";
            mCMSTimeArrive = "07:00";
            mCMSTimeDepart = "20:00";
            // The due values start negative while the two percentage fields start at 15, so each
            // deposit or payment default pairs a percentage of 15 with a due value of -30.
            mDepositDue = -30;
            mDepositAccType = -1;
            mConfDepositPercentage = 15;
            mConfDepositDue = -30;
            mConfPaymentPercentage = 15;
            mConfPaymentDue = -30;
            mDefaultRateNameID = -1; //NB is not used in CMS when=-1 because user need to select
            mDefaultReservationRateNameID = -1;
            mDefaultConferenceRateNameID = -1;
            mTomsaDisplay = true;
            mRateIncludeTomsa = true;
            mInterfaceUserID = 1;
            mAllocDays = 7;
            mExportPath = "";
            mYearEnd = 2;
            // The four tax codes are plain distinct integers, not checked against anything in this
            // file.
            mPrimaryTaxCode = 1;
            mLongStayTaxCode = 7;
            mStandardAccommodationTaxCode = 8;
            mBadDebtTaxCode = 4;
            mGDCCharacter = "D";
            mPastelDebtorControlAccount = "";
            mPastelGuestControlAccount = "";
            mPastelGLSupplierCode = "";
            mPastelExpensesCode = "";
            mPastelExpensesDescription = "";
            mPastelCOSCode = "";
            mPastelCOSDescription = "";
            mPastelGLSupplierDescription = "";
            mPastelGLDepositCode = "";
            mPastelGLDepositDescription = "";
            // The accounting system selector and every numeric Pastel ID start at -1, while the
            // Pastel code and description strings start empty, so unset numeric and text fields
            // use different starting values.
            mAccountingSystem = -1;
            mPastelSupplierItemID = -1;
            mPastelSupplierTaxID = -1;
            mPastelCashSaleID = -1;
            mPastelCreateItemID = -1;
            mPastelCompanyID = -1;
            mPastelCustomerCatCash = -1;
            mPastelCustomerCatGuest = -1;
            mPastelCustomerCatCompany = -1;
            mPastelGuestControlID = -1;
            mPastelExcludePayments = true;
            mPermitInHouseCheckedOutOnly = true;
            mPermitActiveOutDayEnd = true;
            mWordTemplate = 1;
            mSkinType = Enums.SkinTypes.Skin1;
            // Child, reservation and contact label texts start as placeholder words rather than
            // empty strings, so they hold readable text before InitAll or Load runs.
            mChild1Text = "Child1";
            mChild2Text = "Child2";
            mChild3Text = "Child3";
            mReservationText1 = "ReservationText1";
            mReservationText2 = "ReservationText2";
            mReservationText3 = "ReservationText3";
            mReservationText4 = "ReservationText4";
            mContactText1 = "ContactText1";
            mContactText2 = "ContactText2";
            mUseHTMLInvoices = true;
            mCancellationPolicy = "";
            mCancellationPolicyConference = "";
            mInvoiceMessage = "";
            mProFormaMessage = "";
            mDepositMessage = "";
            mWaitlistMessage = "";
            mQuotationMessage = "";
            mInvoiceHeader = "";
            mProFormaHeader = "";
            mDepositHeader = "";
            mWaitlistHeader = "";
            mQuotationHeader = "";
            mCalendarDisplay = "";
            mAllowCheckOutWithoutInvoice = true;
            mPrintStdHeader = true;
            // Both automation flags start true. The static AutomateTransactions below reads the
            // stored AutomateTransactions and AutomateTransactionsAtDayEnd columns from SdVenues,
            // not these fields.
            mAutomateTransactions = true;
            mAutomateTransactionsAtDayEnd = true;
            mPromptReason = true;
            mCancelReservationWithPayments = true;
            mAllowTransEditAny = true;
            mAllowTransReverseAny = true;
            mAllowInvoiceCancel = true;
            mUseProductTypeRate = true;
            mResetReserColor = true;
            mInvoiceDescAcc = "Accommodation";
            mInvoiceDescNonAcc = "Extras";
            mInvoiceSummarisePackages = true;
            mInvoiceSummarisePackagesByDay = true;
            mInvoiceDetailedAccConfDesc = true;
            mInvoiceSummarisePackagesByReservation = true;
            // Summarise and display levels are small integers: 2 for most groups, with the payment
            // and expense display level alone at 1.
            mInvoiceSummariseAcc = 2;
            mInvoiceSummariseNonAcc = 2;
            mInvoiceSummarisePayExp = 2;
            mInvoiceDisplayAcc = 2;
            mInvoiceDisplayNonAcc = 2;
            mInvoiceDisplayPayExp = 1;
            // A new instance carries this demonstration name and a room count of 1 until something
            // replaces them.
            mName = "Demonstration Lodge";
            mExpiryValue = "";
            mNumberOfRooms = 1;
            mSupportType = "";
            mVersion = "";
            mSupportRemarks = "";
            mForceRateAsk = true;
            mTentativeText = "Tentative";
            mResResponsibleText = "Responsible Employee";
            mCommAutomate = true;
            mCommOnInvoice = true;
            mCommOnAccomOnly = true;
            // Server and web ports are fixed integers here. The two web delays that follow are
            // also plain integers, with no unit given in this file.
            mSrvPortNo = 1500;
            mWebService = "";
            mTermsAndConditions = "";
            mWebPortNo = 8000;
            mWebCheckIPDelay = 5;
            mWebPingHostDelay = 1;
            mWebHolderGUID = Guid.Empty;
            mWebVenueGUID = Guid.Empty;

            mWlistAsQuotes = true;
            mUseDebtors = true;

            //New for SHL 2011

            mLocation = new List<string>();
            mVenueType = "";
            mChildPolicy = "";
            mWebDescriptionShort = "";
            mAttractions = "";
            mEventsActivities = "";
            // The three list fields (mLocation above, this one and mExtWebsites) are created empty
            // rather than left null, so callers can count or add items without a null check.
            mFacilitiesProvided = new List<string>();
            mLanguagesSpoken = "";
            mDirections = "";
            mWebCancellationPolicy = "";
            mDistFromAirport = "";
            mAirportName = "";
            mExtWebsites = new List<string>();
            tmpStr = "";

            mSecurityDepositCollectMethod = string.Empty;
            mSecurityDepositCollectWhen = string.Empty;
            mSecurityDepositReturnMethod = string.Empty;
            mSecurityDepositReturnWhen = string.Empty;
            mWebCancellationPolicy2 = "";
            mPetsPolicy = "";
            mChildPolicy2 = "";
            mAirportCode = "";
            mJourneyTime = "";
            mTransportType = "";

            // Both renovation bounds are set from DateTime.Now, local time at construction, rather
            // than from a fixed value. Two instances built at different times therefore hold
            // different defaults.
            mRenovationTo = DateTime.Now;
            mRenovationFrom = DateTime.Now;

            mRecordInternetPayments = true;
            mCMSStartMonday = true;
            mShowSummary = true;
            // Invoice format starts at 4, the same value given to the proforma, deposit, quotation
            // and waitlist formats further down.
            mInvoiceFormat = 4;
            mGenerateAllDays = true;
            mCMSAutomateAccomChg = true;
            mCMSAutomateConfChg = true;
            mDepositAccomOnly = true;
            mConfDepositAccomConfOnly = true;
            mGenAccommFromRates = true;
            mContactDatabaseServer = "";
            mContactDatabaseName = "";

            mAddressWorkAddress = "";
            mAddressWorkCity = "";
            mAddressWorkProv = "";
            mAddressWorkCode = "";
            // Country IDs for both addresses start at -1, while mDefaultCountryID below starts at
            // 223, so an address with no country set does not carry the default country.
            mAddressWorkCntryID = -1;
            mAddressPostalAddress = "";
            mAddressPostalCity = "";
            mAddressPostalProv = "";
            mAddressPostalCode = "";
            mAddressPostalCntryID = -1;

            mCompanyRegNo = "";
            mVATRegNo = "";
            mTelBusiness = "";
            mTelAfterHours = "";
            mTelMobile = "";
            mTelFax = "";

            mEmailManager = "";
            mAdminFirstName = "";
            mAdminLastName = "";
            mWebSite = "";

            mAccountID = -1;

            mCCardNumber = "";
            mCCardHolderName = "";
            mCCardCVVCode = "";
            // Card text fields start empty while the expiry month and year get fixed integers, so
            // the default expiry month is 1, within the 1 to 12 range.
            mCCardExpMonth = 1;
            mCCardExpYear = 2004;

            mBankName = "";
            mBankBranchName = "";
            mBankBranchCode = "";
            mBankAccountHolder = "";
            mBankAccountNumber = "";
            mBankSwiftCode = "";

            mAccountNumber = "";

            mCompanyName = "";
            mMerchantNumber = "";

            //Booking module

            mEnforceOnlineMobileNo = true;
            // Every enforce and show switch in this online booking block starts true, as does the
            // one on the line just above.
            mEnforceOnlineAddress = true;
            mEnforceOnlineNationality = true;
            mEnforceOnlineIDPassport = true;
            mShowOnlineModeOfTravel = true;
            mShowOnlineBusinessSource = true;
            mShowOnlineMobileNo = true;
            mShowOnlineTelNo = true;
            mShowOnlineAddress = true;
            mShowOnlineNationality = true;
            mShowOnlineIDPassport = true;
            mShowAvailability = true;
            mAllowPayLater = true;

            mDisplayUnitsLeft = true;
            mScaleEANCode = -1;
            // Default country and title IDs start at positive numbers, unlike the -1 start of most
            // other ID fields in this constructor.
            mDefaultCountryID = 223;
            mDefaultTitleID = 1;

            mDayEndPaymentsByCaptureDate = true;
            mLevyHeading = "Levy";
            mEnforceOnCheckIn = true;

            //POS
            mDrawStockFromMainStorage = true;

            //backup
            mVenueBackupSetting = -1;
            // SqlDateTime.MinValue.Value is the earliest instant a SQL Server datetime column can
            // store, so this default can be written to such a column, which DateTime.MinValue
            // could not.
            mLastBackupDate = SqlDateTime.MinValue.Value;

            //SHL 2014
            mInvoiceSummarisePOSTrans = true;
            mBirthdayMessage = "";
            mBirthdayEmailSubject = "";
            mAnniversaryMessage = "";
            mAnniversaryEmailSubject = "";
            mAutomatedEmailMessage = "";
            mPostSummary = true;
            mPostSummaryTotals = true;
            mPayNowID = -1;
            mSageUserName = "";
            mSagePassword = "";
            mIndemnityText = "";
            mFixCommission = true;

            mGOAText = String.Empty;
            mGOSMsgCellNo = String.Empty;
            mLordalia_eGuestText = String.Empty;

            mReportServers = "";

            mDefaultCMSCalenderView = 1;

            // Each Word template selector starts at 1 like mWordTemplate above, and each document
            // format below starts at 4 like mInvoiceFormat.
            mWordProformaTemplate = 1;
            mWordInvoiceTemplate = 1;
            mWordQuotationTemplate = 1;
            mWordDepositTemplate = 1;
            mWordWaitlistTemplate = 1;

            mProformaFormat = 4;
            mDepositFormat = 4;
            mQuotationFormat = 4;
            mWaitlistFormat = 4;

            //SHQuantum is based on whether these are set or not
            mPastelDebtorControlGuid = Guid.Empty;
            mPastelCashSaleGuid = Guid.Empty;
            mPastelAccommodationTaxItemCode = String.Empty;
            mPastelSupplierItemGuid = Guid.Empty;
            mPastelCreateItemGuid = Guid.Empty;

            mBookingComVenueName = String.Empty;

            //Treatments
            mBreakfastEndTime = "10:00:00";
            // Lunch ends at 17:59:59 and dinner starts at 18:00:00, one second apart, so a time
            // compared at second precision falls in at most one of the two. Breakfast end and
            // dinner end use the same hours:minutes:seconds text form.
            mLunchEndTime = "17:59:59";
            mDinnerStartTime = "18:00:00";
            mDinnerEndTime = "23:59:59";

            mEmployeeNotifyID = -1;
            mEmployeeNotifyGroupID = -1;

            mBookingcomMessage = "";

            // The four confirmation document IDs, and the pre-check-in HTML document ID further
            // down, all start at -1.
            mConfirmGuestDocumentID = -1;
            mConfirmCompanyDocumentID = -1;
            mConfirmGroupGuestDocumentID = -1;
            mConfirmGroupCompanyDocumentID = -1;
            mOnlineReservationText = "";
            mManualReservationText = "";

            mCheckInEmailSubject = "";
            mCheckInEmailSMSBody = "";

            mPreCheckInMessage = "";
            mEnforcePhotoMessage = "";
            mEnforceImageMessage = "";

            mPhotoButtonText = "";
            mAttachPhotoButtonText = "";

            // Currency number is a plain integer default, while the currency symbol starts empty
            // and the foreign currency ID starts at -1.
            mCurrencyNumber = 710;

            mCurrencySymbol = "";

            mForeignCurrencyID = -1;
            mForeignCurrencyName = "";

            mGoogleMapsPin = string.Empty;

            mEGuestMessage = "";

            mNightsBridgeBBID = "";

            mPreCheckInHTMLDocID = -1;

            mAutomatedNotifyEmail1 = "";
            mAutomatedNotifyEmail2 = "";

            mGoogleHotelPropertyName = "";

            mAutoLogoutTime = 30;

            mSMSConfNumbers = "";

            // InitAll runs last, after every field above has a value, so anything it assigns
            // overrides these defaults and anything it reads is already set.
            InitAll();
        }

        /// <summary>
        /// Assigns the same defaults as the parameterless constructor in the same order, and then
        /// the argument chooses between InitAll and Load. A change to any default there needs the
        /// same change here for the two constructors to keep producing matching objects.
        /// </summary>
        public SdlVenueInfo(int pVenueID)
        {
            mVenueApps = (Enums.ShAppTypes)SdlSerial.defaultApps;
            mIDPrefix = -1;
            mBOSinRES = true;
            mBOSinCMS = true;
            mSingleGroupContact = true;
            mVenueSupport = "00,";
            // mVenueID is set to 1 here whatever pVenueID is. The argument is only handed to Load.
            mVenueID = 1;
            mLogoImageID = -1;
            mBrochureImageID = -1;
            mMapImageID = -1;
            mWatermarkImageID = -1;
            mMainImageID = -1;
            mSmallImageID = -1;
            mRoomsImageID = -1;
            mFacilitiesImageID = -1;
            mServerNo = -1;
            mTimeArrive = "12:00";
            mTimeDepart = "10:30";
            mTimeDayEnd = "08:00";
            mCMSTimeArrive = "07:00";
            mCMSTimeDepart = "20:00";
            mDepositDue = -30;
            mDepositAccType = -1;
            mConfDepositPercentage = 15;
            mConfDepositDue = -30;
            mConfPaymentPercentage = 15;
            mConfPaymentDue = -30;
            mDefaultRateNameID = -1; //NB is not used in CMS when=-1 because user need to select
            mDefaultReservationRateNameID = -1;
            mDefaultConferenceRateNameID = -1;
            mTomsaDisplay = true;
            mRateIncludeTomsa = true;
            mInterfaceUserID = 1;
            mAllocDays = 7;
            mExportPath = "";
            mYearEnd = 2;
            mPrimaryTaxCode = 1;
            mLongStayTaxCode = 7;
            mStandardAccommodationTaxCode = 8;
            mBadDebtTaxCode = 4;
            mGDCCharacter = "D";
            mPastelDebtorControlAccount = "";
            mPastelGuestControlAccount = "";
            mPastelGLSupplierCode = "";
            mPastelExpensesCode = "";
            mPastelExpensesDescription = "";
            mPastelCOSCode = "";
            mPastelCOSDescription = "";
            mPastelGLSupplierDescription = "";
            mPastelGLDepositCode = "";
            mPastelGLDepositDescription = "";
            mAccountingSystem = -1;
            mPastelSupplierItemID = -1;
            mPastelSupplierTaxID = -1;
            mPastelCashSaleID = -1;
            mPastelCreateItemID = -1;
            mPastelCompanyID = -1;
            mPastelCustomerCatCash = -1;
            mPastelCustomerCatGuest = -1;
            mPastelCustomerCatCompany = -1;
            mPastelGuestControlID = -1;
            mPastelExcludePayments = true;
            mPermitInHouseCheckedOutOnly = true;
            mPermitActiveOutDayEnd = true;
            mWordTemplate = 1;
            mSkinType = Enums.SkinTypes.Skin1;
            mChild1Text = "Child1";
            mChild2Text = "Child2";
            mChild3Text = "Child3";
            mReservationText1 = "ReservationText1";
            mReservationText2 = "ReservationText2";
            mReservationText3 = "ReservationText3";
            mReservationText4 = "ReservationText4";
            mContactText1 = "ContactText1";
            mContactText2 = "ContactText2";
            mUseHTMLInvoices = true;
            mCancellationPolicy = "";
            mCancellationPolicyConference = "";
            mInvoiceMessage = "";
            mProFormaMessage = "";
            mDepositMessage = "";
            mWaitlistMessage = "";
            mQuotationMessage = "";
            mInvoiceHeader = "";
            mProFormaHeader = "";
            mDepositHeader = "";
            mWaitlistHeader = "";
            mQuotationHeader = "";
            mCalendarDisplay = "";
            mAllowCheckOutWithoutInvoice = true;
            mPrintStdHeader = true;
            mAutomateTransactions = true;
            mAutomateTransactionsAtDayEnd = true;
            mPromptReason = true;
            mCancelReservationWithPayments = true;
            mAllowTransEditAny = true;
            mAllowTransReverseAny = true;
            mAllowInvoiceCancel = true;
            mUseProductTypeRate = true;
            mResetReserColor = true;
            mInvoiceDescAcc = "Accommodation";
            mInvoiceDescNonAcc = "Extras";
            mInvoiceSummarisePackages = true;
            mInvoiceSummarisePackagesByDay = true;
            mInvoiceDetailedAccConfDesc = true;
            mInvoiceSummarisePackagesByReservation = true;
            mInvoiceSummariseAcc = 2;
            mInvoiceSummariseNonAcc = 2;
            mInvoiceSummarisePayExp = 2;
            mInvoiceDisplayAcc = 2;
            mInvoiceDisplayNonAcc = 2;
            mInvoiceDisplayPayExp = 1;
            mName = "Demonstration Lodge";
            mExpiryValue = "";
            mNumberOfRooms = 1;
            mSupportType = "";
            mVersion = "";
            mSupportRemarks = "";
            mForceRateAsk = true;
            mTentativeText = "Tentative";
            mResResponsibleText = "Responsible Employee";
            mCommAutomate = true;
            mCommOnInvoice = true;
            mCommOnAccomOnly = true;
            mSrvPortNo = 1500;
            mWebService = "";
            mTermsAndConditions = "";
            mWebPortNo = 8000;
            mWebCheckIPDelay = 5;
            mWebPingHostDelay = 1;
            mWebHolderGUID = Guid.Empty;
            mWebVenueGUID = Guid.Empty;

            mWlistAsQuotes = true;
            mUseDebtors = true;

            //New for SHL 2011

            mLocation = new List<string>();
            mVenueType = "";
            mChildPolicy = "";
            mWebDescriptionShort = "";
            mAttractions = "";
            mEventsActivities = "";
            mFacilitiesProvided = new List<string>();
            mLanguagesSpoken = "";
            mDirections = "";
            mWebCancellationPolicy = "";
            mDistFromAirport = "";
            mAirportName = "";
            mExtWebsites = new List<string>();
            tmpStr = "";

            mSecurityDepositCollectMethod = string.Empty;
            mSecurityDepositCollectWhen = string.Empty;
            mSecurityDepositReturnMethod = string.Empty;
            mSecurityDepositReturnWhen = string.Empty;
            mWebCancellationPolicy2 = "";
            mPetsPolicy = "";
            mChildPolicy2 = "";
            mAirportCode = "";
            mJourneyTime = "";
            mTransportType = "";

            mRenovationTo = DateTime.Now;
            mRenovationFrom = DateTime.Now;

            mRecordInternetPayments = true;
            mCMSStartMonday = true;
            mShowSummary = true;
            mInvoiceFormat = 4;
            mGenerateAllDays = true;
            mCMSAutomateAccomChg = true;
            mCMSAutomateConfChg = true;
            mDepositAccomOnly = true;
            mConfDepositAccomConfOnly = true;
            mGenAccommFromRates = true;
            mContactDatabaseServer = "";
            mContactDatabaseName = "";

            mAddressWorkAddress = "";
            mAddressWorkCity = "";
            mAddressWorkProv = "";
            mAddressWorkCode = "";
            mAddressWorkCntryID = -1;
            mAddressPostalAddress = "";
            mAddressPostalCity = "";
            mAddressPostalProv = "";
            mAddressPostalCode = "";
            mAddressPostalCntryID = -1;

            mCompanyRegNo = "";
            mVATRegNo = "";
            mTelBusiness = "";
            mTelAfterHours = "";
            mTelMobile = "";
            mTelFax = "";

            mEmailManager = "";
            mAdminFirstName = "";
            mAdminLastName = "";
            mWebSite = "";

            mAccountID = -1;

            mCCardNumber = "";
            mCCardHolderName = "";
            mCCardCVVCode = "";
            mCCardExpMonth = 1;
            mCCardExpYear = 2004;

            mBankName = "";
            mBankBranchName = "";
            mBankBranchCode = "";
            mBankAccountHolder = "";
            mBankAccountNumber = "";
            mBankSwiftCode = "";

            mAccountNumber = "";

            mCompanyName = "";
            mMerchantNumber = "";

            //Booking module

            mEnforceOnlineMobileNo = true;
            mEnforceOnlineAddress = true;
            mEnforceOnlineNationality = true;
            mEnforceOnlineIDPassport = true;
            mShowOnlineModeOfTravel = true;
            mShowOnlineBusinessSource = true;
            mShowOnlineMobileNo = true;
            mShowOnlineTelNo = true;
            mShowOnlineAddress = true;
            mShowOnlineNationality = true;
            mShowOnlineIDPassport = true;
            mShowAvailability = true;
            mAllowPayLater = true;

            mDisplayUnitsLeft = true;
            mScaleEANCode = -1;
            mDefaultCountryID = 223;
            mDefaultTitleID = 1;

            mDayEndPaymentsByCaptureDate = true;
            mLevyHeading = "Levy";
            mEnforceOnCheckIn = true;

            //POS
            mDrawStockFromMainStorage = true;

            //backup
            mVenueBackupSetting = -1;
            mLastBackupDate = SqlDateTime.MinValue.Value;

            //SHL 2014
            mInvoiceSummarisePOSTrans = true;
            mBirthdayMessage = "";
            mBirthdayEmailSubject = "";
            mAnniversaryMessage = "";
            mAnniversaryEmailSubject = "";
            mAutomatedEmailMessage = "";
            mPostSummary = true;
            mPostSummaryTotals = true;
            mPayNowID = -1;
            mSageUserName = "";
            mSagePassword = "";
            mIndemnityText = "";
            mFixCommission = true;

            mGOAText = String.Empty;
            mGOSMsgCellNo = String.Empty;
            mLordalia_eGuestText = String.Empty;

            mReportServers = "";

            mDefaultCMSCalenderView = 1;

            mWordProformaTemplate = 1;
            mWordInvoiceTemplate = 1;
            mWordQuotationTemplate = 1;
            mWordDepositTemplate = 1;
            mWordWaitlistTemplate = 1;

            mProformaFormat = 4;
            mDepositFormat = 4;
            mQuotationFormat = 4;
            mWaitlistFormat = 4;

            //SHQuantum is based on whether these are set or not
            mPastelDebtorControlGuid = Guid.Empty;
            mPastelCashSaleGuid = Guid.Empty;
            mPastelAccommodationTaxItemCode = String.Empty;
            mPastelSupplierItemGuid = Guid.Empty;
            mPastelCreateItemGuid = Guid.Empty;

            mBookingComVenueName = String.Empty;

            //Treatments
            mBreakfastEndTime = "10:00:00";
            mLunchEndTime = "17:59:59";
            mDinnerStartTime = "18:00:00";
            mDinnerEndTime = "23:59:59";

            mEmployeeNotifyID = -1;
            mEmployeeNotifyGroupID = -1;

            mBookingcomMessage = "";

            mConfirmGuestDocumentID = -1;
            mConfirmCompanyDocumentID = -1;
            mConfirmGroupGuestDocumentID = -1;
            mConfirmGroupCompanyDocumentID = -1;
            mOnlineReservationText = "";
            mManualReservationText = "";

            mCheckInEmailSubject = "";
            mCheckInEmailSMSBody = "";

            mPreCheckInMessage = "";
            mEnforcePhotoMessage = "";
            mEnforceImageMessage = "";

            mPhotoButtonText = "";
            mAttachPhotoButtonText = "";

            mCurrencyNumber = 710;

            mCurrencySymbol = "";

            mForeignCurrencyID = -1;
            mForeignCurrencyName = "";

            mGoogleMapsPin = string.Empty;

            mEGuestMessage = "";

            mNightsBridgeBBID = "";

            mPreCheckInHTMLDocID = -1;

            mAutomatedNotifyEmail1 = "";
            mAutomatedNotifyEmail2 = "";

            mGoogleHotelPropertyName = "";

            mAutoLogoutTime = 30;

            mSMSConfNumbers = "";

            // ID 0 means there is no venue to load, so the object is finished exactly as the
            // parameterless constructor would finish it. Any other value, negative ones included,
            // goes to Load, and InitAll is not called on that path.
            if (pVenueID == 0)
            {
                InitAll();
            }
            else
            {
                // Load receives the caller's ID, not mVenueID, and runs after all the defaults, so
                // any field it does not assign keeps the value set above.
                Load(pVenueID);
            }


        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Uses whatever mVenueID holds at the time of the call, so the answer follows the venue
        /// this instance currently refers to, not the argument given to a constructor.
        /// </summary>
        public Enums.AutomateTransConsts AutomateTransactions(SdhReservation pRes)
        {
            return AutomateTransactions(pRes, mVenueID);
        }

        /// <summary>
        /// Decides in a fixed order. A reservation with status 3 or 4 gets None, and one whose
        /// accommodation charges already exist gets Always. Otherwise the venue's two flags decide:
        /// Always wins over DayEnd, and the result is None when neither flag is set or no venue row
        /// is found. Example: a status 1 reservation with no charges, at a venue with only the
        /// day-end flag set, returns DayEnd.
        /// </summary>
        public static Enums.AutomateTransConsts AutomateTransactions(SdhReservation pRes, int pVenueID)
        {
            try
            {
                // A null reservation skips every reservation check, and the answer rests only on
                // the venue row.
                if (pRes != null)
                {
                    if (pRes.ReservationStatusID == 4 || pRes.ReservationStatusID == 3)
                    {
                        return Enums.AutomateTransConsts.None; //cancel or noshow
                    }

                    // For a charge master, the existing-charge check uses its group reservation
                    // folio instead of its own reservation ID. For example, a folio of 120 is what
                    // AccomChargeExist receives.
                    if (pRes.ChargeMaster)
                    {
                        if (SdhTransaction.AccomChargeExist(pRes.GroupReservationFolio))
                        {
                            return Enums.AutomateTransConsts.Always;
                        }                        
                    }
                    else
                    {
                        if (SdhTransaction.AccomChargeExist(pRes.ReservationID))
                        {
                            return Enums.AutomateTransConsts.Always;
                        }
                    }
                }

                // Both flags default to false, so a venue ID with no SdVenues row ends in None
                // rather than an error.
                bool tryVenueAlways = false;
                bool tryVenueDayEnd = false;
                string qry; 

                // WITH (NOLOCK) reads without taking shared locks, so the flags may reflect
                // uncommitted changes made by another transaction. The venue ID is appended to the
                // query as text.
                qry = " SELECT AutomateTransactions,AutomateTransactionsAtDayEnd FROM SdVenues WITH (NOLOCK) " +
                      " WHERE SdVenues.VenueID=" + pVenueID;

                // Each call opens its own database handle, which is disposed at the end of this
                // using block, after the reader created inside it.
                using (IDatabase mDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    mDb.CreateCommand(qry, null);

                    using (DbDataReader dr = mDb.ExecuteReader())
                    {
                        // Only the first returned row is read.
                        if (dr.Read())
                        {
                            // Columns are read by position, 0 and 1, matching the order of the
                            // SELECT list. Reordering that list would swap the two flags.
                            tryVenueAlways = mDb.SQLGetBoolean(dr, 0);
                            tryVenueDayEnd = mDb.SQLGetBoolean(dr, 1);
                        }
                    }
                }

                // Always is checked before DayEnd, so a venue with both flags set returns Always.
                if (tryVenueAlways)
                {
                    return Enums.AutomateTransConsts.Always;
                }

                if (tryVenueDayEnd)
                {
                    return Enums.AutomateTransConsts.DayEnd;
                }

                return Enums.AutomateTransConsts.None;
            }
            catch (Exception)
            {
                // A throw without an operand rethrows the same exception with its original stack
                // trace, so callers see exactly what the reader or AccomChargeExist raised.
                throw;
            }
        }


        /// <summary>
        /// Returns true only when a contact database name is set and it differs from the current
        /// database name. Example: Contacts with a current database of Main gives true. A name
        /// equal to the current database gives false, and so does a null or empty name.
        /// </summary>
        public bool ShareContactDatabase()
        {

            // String equality here is ordinal and case-sensitive, so a name that differs from the
            // current database only in letter case counts as a different database.
            if (mContactDatabaseName ==SBase.Utils.DatabaseName())
            {
                return false;
            }

            // Reached only when the two names differ, so a non-empty name is enough to report
            // sharing.
            return !String.IsNullOrEmpty(mContactDatabaseName);
        }

        #endregion


    }
}
