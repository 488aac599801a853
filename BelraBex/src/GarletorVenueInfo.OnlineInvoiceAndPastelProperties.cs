/*
 * Holds a venue's settings as public get/set properties over private m-prefixed fields. The groups
 * are online booking-form rules, payment and bank details, addresses, invoice layout, web listing
 * content, mandatory-field flags, Pastel accounting codes and image IDs. Almost every property is
 * a pass-through: the getter returns the field and the setter stores the value without any check,
 * so a value reads back exactly as assigned. Two rate-name IDs differ, since they fall back to
 * DefaultRateNameID when their own value is zero or negative. The Pastel text codes and
 * ExpireValue also differ, since they are trimmed on every read, which needs their fields to hold
 * a string rather than null.
 */
using System;
using System.Collections.Generic;

namespace BelraBex
{
    public partial class SdlVenueInfo
    {
        /// <summary>
        /// Online-form rules come as two separate sets of seven flags: these EnforceOnline*
        /// properties and the ShowOnline* properties after them. Each flag has its own field, and
        /// no accessor keeps an Enforce flag consistent with its Show partner. A caller can set
        /// EnforceOnlineAddress to true while ShowOnlineAddress is false, and both values are held
        /// as set.
        /// </summary>
        public bool EnforceOnlineModeOfTravel
        {
            get { return mEnforceOnlineModeOfTravel; }
            set { mEnforceOnlineModeOfTravel = value; }
        }

        public bool EnforceOnlineBusinessSource
        {
            get { return mEnforceOnlineBusinessSource; }
            set { mEnforceOnlineBusinessSource = value; }
        }

        public bool EnforceOnlineMobileNo
        {
            get { return mEnforceOnlineMobileNo; }
            set { mEnforceOnlineMobileNo = value; }
        }

        public bool EnforceOnlineTelNo
        {
            get { return mEnforceOnlineTelNo; }
            set { mEnforceOnlineTelNo = value; }
        }

        public bool EnforceOnlineAddress
        {
            get { return mEnforceOnlineAddress; }
            set { mEnforceOnlineAddress = value; }
        }

        public bool EnforceOnlineNationality
        {
            get { return mEnforceOnlineNationality; }
            set { mEnforceOnlineNationality = value; }
        }

        public bool EnforceOnlineIDPassport
        {
            get { return mEnforceOnlineIDPassport; }
            set { mEnforceOnlineIDPassport = value; }
        }

        /// <summary>
        /// The ShowOnline* flags match the seven EnforceOnline* names one for one: ModeOfTravel,
        /// BusinessSource, MobileNo, TelNo, Address, Nationality and IDPassport.
        /// </summary>
        public bool ShowOnlineModeOfTravel
        {
            get { return mShowOnlineModeOfTravel; }
            set { mShowOnlineModeOfTravel = value; }
        }

        public bool ShowOnlineBusinessSource
        {
            get { return mShowOnlineBusinessSource; }
            set { mShowOnlineBusinessSource = value; }
        }

        public bool ShowOnlineMobileNo
        {
            get { return mShowOnlineMobileNo; }
            set { mShowOnlineMobileNo = value; }
        }

        public bool ShowOnlineTelNo
        {
            get { return mShowOnlineTelNo; }
            set { mShowOnlineTelNo = value; }
        }

        public bool ShowOnlineAddress
        {
            get { return mShowOnlineAddress; }
            set { mShowOnlineAddress = value; }
        }

        public bool ShowOnlineNationality
        {
            get { return mShowOnlineNationality; }
            set { mShowOnlineNationality = value; }
        }

        public bool ShowOnlineIDPassport
        {
            get { return mShowOnlineIDPassport; }
            set { mShowOnlineIDPassport = value; }
        }

        /// <summary>
        /// ShowAvailability and DisplayUnitsLeft are independent booleans, so setting one does not
        /// change the other.
        /// </summary>
        public bool ShowAvailability
        {
            get { return mShowAvailability; }
            set { mShowAvailability = value; }
        }

        public bool DisplayUnitsLeft
        {
            get { return mDisplayUnitsLeft; }
            set { mDisplayUnitsLeft = value; }
        }

        public bool AllowPayLater
        {
            get { return mAllowPayLater; }
            set { mAllowPayLater = value; }
        }

        /// <summary>
        /// ScaleEANCode is a plain int, so zero or negative values are stored and returned as
        /// given.
        /// </summary>
        public int ScaleEANCode
        {
            get { return mScaleEANCode; }
            set { mScaleEANCode = value; }
        }

        public string CompanyName
        {
            get { return mCompanyName; }
            set { mCompanyName = value; }
        }

        public string MerchantNumber
        {
            get { return mMerchantNumber; }
            set { mMerchantNumber = value; }
        }

        public bool BlockPos
        {
            get { return mBlockPos; }
            set { mBlockPos = value; }
        }

        public string AccountNumber
        {
            get { return mAccountNumber; }
            set { mAccountNumber = value; }
        }

        /// <summary>
        /// AccountID and AccountNumber are separate fields, so changing one does not update the
        /// other.
        /// </summary>
        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }

        /// <summary>
        /// The card fields are stored exactly as given, with no format or range check in these
        /// accessors. CCardNumber and CCardCVVCode are strings, so leading zeros are kept.
        /// CCardExpMonth set to 13 reads back as 13.
        /// </summary>
        public int CCardTypeID
        {
            get { return mCCardTypeID; }
            set { mCCardTypeID = value; }
        }

        public string CCardNumber
        {
            get { return mCCardNumber; }
            set { mCCardNumber = value; }
        }

        public string CCardHolderName
        {
            get { return mCCardHolderName; }
            set { mCCardHolderName = value; }
        }

        public string CCardCVVCode
        {
            get { return mCCardCVVCode; }
            set { mCCardCVVCode = value; }
        }

        public int CCardExpMonth
        {
            get { return mCCardExpMonth; }
            set { mCCardExpMonth = value; }
        }

        public int CCardExpYear
        {
            get { return mCCardExpYear; }
            set { mCCardExpYear = value; }
        }

        /// <summary>
        /// Apart from BankAccountTypeID, the bank details are strings. Because of that, a branch
        /// code or account number such as "012345" keeps its leading zero exactly.
        /// </summary>
        public int BankAccountTypeID
        {
            get { return mBankAccountTypeID; }
            set { mBankAccountTypeID = value; }
        }

        public string BankName
        {
            get { return mBankName; }
            set { mBankName = value; }
        }

        public string BankBranchName
        {
            get { return mBankBranchName; }
            set { mBankBranchName = value; }
        }

        public string BankBranchCode
        {
            get { return mBankBranchCode; }
            set { mBankBranchCode = value; }
        }

        public string BankAccountHolder
        {
            get { return mBankAccountHolder; }
            set { mBankAccountHolder = value; }
        }

        public string BankAccountNumber
        {
            get { return mBankAccountNumber; }
            set { mBankAccountNumber = value; }
        }

        public string BankSwiftCode
        {
            get { return mBankSwiftCode; }
            set { mBankSwiftCode = value; }
        }

        /// <summary>
        /// Work and postal addresses are two parallel sets, each with address, city, province, code
        /// and a numeric country ID. No accessor copies one set into the other when one of them is
        /// empty.
        /// </summary>
        public string AddressWorkAddress
        {
            get { return mAddressWorkAddress; }
            set { mAddressWorkAddress = value; }
        }

        public string AddressWorkCity
        {
            get { return mAddressWorkCity; }
            set { mAddressWorkCity = value; }
        }

        public string AddressWorkProv
        {
            get { return mAddressWorkProv; }
            set { mAddressWorkProv = value; }
        }

        public string AddressWorkCode
        {
            get { return mAddressWorkCode; }
            set { mAddressWorkCode = value; }
        }

        public int AddressWorkCntryID
        {
            get { return mAddressWorkCntryID; }
            set { mAddressWorkCntryID = value; }
        }

        public string AddressPostalAddress
        {
            get { return mAddressPostalAddress; }
            set { mAddressPostalAddress = value; }
        }

        public string AddressPostalCity
        {
            get { return mAddressPostalCity; }
            set { mAddressPostalCity = value; }
        }

        public string AddressPostalProv
        {
            get { return mAddressPostalProv; }
            set { mAddressPostalProv = value; }
        }

        public string AddressPostalCode
        {
            get { return mAddressPostalCode; }
            set { mAddressPostalCode = value; }
        }

        public int AddressPostalCntryID
        {
            get { return mAddressPostalCntryID; }
            set { mAddressPostalCntryID = value; }
        }

        public string ContactDatabaseName
        {
            get { return mContactDatabaseName; }
            set { mContactDatabaseName = value; }
        }

        /// <summary>
        /// GenAccommFromRates through ShowSubTotals and ForceTaxSelection are independent switches,
        /// each with its own field. No accessor ties one switch to another.
        /// </summary>
        public bool GenAccommFromRates
        {
            get { return mGenAccommFromRates; }
            set { mGenAccommFromRates = value; }
        }

        public bool DepositAccomOnly
        {
            get { return mDepositAccomOnly; }
            set { mDepositAccomOnly = value; }
        }

        public bool ConfDepositAccomConfOnly
        {
            get { return mConfDepositAccomConfOnly; }
            set { mConfDepositAccomConfOnly = value; }
        }

        public bool GenerateAllDays
        {
            get { return mGenerateAllDays; }
            set { mGenerateAllDays = value; }
        }

        public bool CMSAutomateAccomChg
        {
            get { return mCMSAutomateAccomChg; }
            set { mCMSAutomateAccomChg = value; }
        }

        public bool CMSAutomateConfChg
        {
            get { return mCMSAutomateConfChg; }
            set { mCMSAutomateConfChg = value; }
        }

        public bool ShowCustomHeader
        {
            get { return mShowCustomHeader; }
            set { mShowCustomHeader = value; }
        }

        public bool ShowSummary
        {
            get { return mShowSummary; }
            set { mShowSummary = value; }
        }

        public bool ConvertCustomDocsPDF
        {
            get { return mConvertCustomDocsPDF; }
            set { mConvertCustomDocsPDF = value; }
        }

        public bool ShowSubTotals
        {
            get { return mShowSubTotals; }
            set { mShowSubTotals = value; }
        }

        public bool ForceTaxSelection
        {
            get { return mForceTaxSelection; }
            set { mForceTaxSelection = value; }
        }

        /// <summary>
        /// The five *Format properties give one int per document kind: invoice, proforma,
        /// quotation, deposit and waitlist. These accessors only store the number and attach no
        /// meaning to it.
        /// </summary>
        public int InvoiceFormat
        {
            get { return mInvoiceFormat; }
            set { mInvoiceFormat = value; }
        }

        public int ProformaFormat
        {
            get { return mProformaFormat; }
            set { mProformaFormat = value; }
        }

        public int QuotationFormat
        {
            get { return mQuotationFormat; }
            set { mQuotationFormat = value; }
        }

        public int DepositFormat
        {
            get { return mDepositFormat; }
            set { mDepositFormat = value; }
        }

        public int WaitlistFormat
        {
            get { return mWaitlistFormat; }
            set { mWaitlistFormat = value; }
        }

        /// <summary>
        /// The Word*Template ints cover the same five document kinds but are held apart from the
        /// *Format values. Changing InvoiceFormat therefore leaves WordInvoiceTemplate as it was,
        /// and the reverse holds too.
        /// </summary>
        public int WordProformaTemplate
        {
            get { return mWordProformaTemplate; }
            set { mWordProformaTemplate = value; }
        }

        public int WordDepositTemplate
        {
            get { return mWordDepositTemplate; }
            set { mWordDepositTemplate = value; }
        }

        public int WordQuotationTemplate
        {
            get { return mWordQuotationTemplate; }
            set { mWordQuotationTemplate = value; }
        }

        public int WordWaitlistTemplate
        {
            get { return mWordWaitlistTemplate; }
            set { mWordWaitlistTemplate = value; }
        }

        public int WordInvoiceTemplate
        {
            get { return mWordInvoiceTemplate; }
            set { mWordInvoiceTemplate = value; }
        }

        public bool CMSStartMonday
        {
            get { return mCMSStartMonday; }
            set { mCMSStartMonday = value; }
        }

        public bool AllowCheckOutWithBalance
        {
            get { return mAllowCheckOutWithBalance; }
            set { mAllowCheckOutWithBalance = value; }
        }

        public bool ManageByInvoiceControl
        {
            get { return mManageByInvoiceControl; }
            set { mManageByInvoiceControl = value; }
        }

        public bool InvoiceDetailedAccConfDesc
        {
            get { return mInvoiceDetailedAccConfDesc; }
            set { mInvoiceDetailedAccConfDesc = value; }
        }

        /// <summary>
        /// InvoiceDisplayPayExp and InvoiceSummarisePayExp are ints, not booleans, so they can
        /// carry more than two settings. Whatever number is assigned is kept.
        /// </summary>
        public int InvoiceDisplayPayExp
        {
            get { return mInvoiceDisplayPayExp; }
            set { mInvoiceDisplayPayExp = value; }
        }

        public int InvoiceSummarisePayExp
        {
            get { return mInvoiceSummarisePayExp; }
            set { mInvoiceSummarisePayExp = value; }
        }

        public string InvoiceDescAcc
        {
            get { return mInvoiceDescAcc; }
            set { mInvoiceDescAcc = value; }
        }

        public string InvoiceDescNonAcc
        {
            get { return mInvoiceDescNonAcc; }
            set { mInvoiceDescNonAcc = value; }
        }

        /// <summary>
        /// InvoiceSummarisePackages and the ByDay, ByReservation and ByPax flags below it are four
        /// separate booleans. The accessors let more than one of the By flags be true at once, so
        /// any choice between them is left to the code that reads them.
        /// </summary>
        public bool InvoiceSummarisePackages
        {
            get { return mInvoiceSummarisePackages; }
            set { mInvoiceSummarisePackages = value; }
        }

        public bool InvoiceExclLevyFromPackage
        {
            get { return mInvoiceExclLevyFromPackage; }
            set { mInvoiceExclLevyFromPackage = value; }
        }

        public bool InvoiceStandardSummary
        {
            get { return mInvoiceStandardSummary; }
            set { mInvoiceStandardSummary = value; }
        }

        public bool InvoiceArrivalDepartDateCheck
        {
            get { return mInvoiceArrivalDepartDateCheck; }
            set { mInvoiceArrivalDepartDateCheck = value; }
        }

        /// <summary>
        /// InvoiceRoomOption, InvoicePerPerson and InvoicePerNight are independent flags, so both
        /// PerPerson and PerNight may be true together.
        /// </summary>
        public bool InvoiceRoomOption
        {
            get { return mInvoiceRoomOption; }
            set { mInvoiceRoomOption = value; }
        }

        public bool InvoicePerPerson
        {
            get { return mInvoicePerPerson; }
            set { mInvoicePerPerson = value; }
        }

        public bool InvoicePerNight
        {
            get { return mInvoicePerNight; }
            set { mInvoicePerNight = value; }
        }

        public bool InvoiceSummarisePackagesByDay
        {
            get { return mInvoiceSummarisePackagesByDay; }
            set { mInvoiceSummarisePackagesByDay = value; }
        }

        public bool InvoiceSummarisePackagesByReservation
        {
            get { return mInvoiceSummarisePackagesByReservation; }
            set { mInvoiceSummarisePackagesByReservation = value; }
        }

        public bool InvoiceSummarisePackagesByPax
        {
            get { return mInvoiceSummarisePackagesByPax; }
            set { mInvoiceSummarisePackagesByPax = value; }
        }

        /// <summary>
        /// These settings come in Acc and NonAcc pairs. The ShowRateName pair are booleans, while
        /// the Summarise and Display pairs are ints, and each of the six has its own field.
        /// </summary>
        public bool InvoiceShowRateNameAcc
        {
            get { return mInvoiceShowRateNameAcc; }
            set { mInvoiceShowRateNameAcc = value; }
        }

        public bool InvoiceShowRateNameNonAcc
        {
            get { return mInvoiceShowRateNameNonAcc; }
            set { mInvoiceShowRateNameNonAcc = value; }
        }

        public int InvoiceSummariseAcc
        {
            get { return mInvoiceSummariseAcc; }
            set { mInvoiceSummariseAcc = value; }
        }

        public int InvoiceSummariseNonAcc
        {
            get { return mInvoiceSummariseNonAcc; }
            set { mInvoiceSummariseNonAcc = value; }
        }

        public int InvoiceDisplayAcc
        {
            get { return mInvoiceDisplayAcc; }
            set { mInvoiceDisplayAcc = value; }
        }

        public int InvoiceDisplayNonAcc
        {
            get { return mInvoiceDisplayNonAcc; }
            set { mInvoiceDisplayNonAcc = value; }
        }

        /// <summary>
        /// MaxGuests accepts any int, including zero or a negative number.
        /// </summary>
        public int MaxGuests
        {
            get { return mMaxGuests; }
            set { mMaxGuests = value; }
        }

        /// <summary>
        /// The getter returns the stored List&lt;string&gt; reference itself, so a caller that adds
        /// to or clears the returned list changes the venue's own list. The setter keeps the
        /// caller's list instance rather than a copy. Null can be assigned and is then returned.
        /// </summary>
        public List<string> Location
        {
            get { return mLocation; }
            set { mLocation = value; }
        }

        public string VenueType
        {
            get { return mVenueType; }
            set { mVenueType = value; }
        }

        /// <summary>
        /// SinglesFrom, DormsFrom and SharingFrom are decimals, so an amount such as 450.75 keeps
        /// exact cents. No ordering between the three is enforced.
        /// </summary>
        public decimal SinglesFrom
        {
            get { return mSinglesFrom; }
            set { mSinglesFrom = value; }
        }

        public decimal DormsFrom
        {
            get { return mDormsFrom; }
            set { mDormsFrom = value; }
        }

        public decimal SharingFrom
        {
            get { return mSharingFrom; }
            set { mSharingFrom = value; }
        }

        /// <summary>
        /// ChildPolicy and ChildPolicy2 are distinct strings, as are WebCancellationPolicy and
        /// WebCancellationPolicy2. Setting one of a pair never touches the other.
        /// </summary>
        public string ChildPolicy
        {
            get { return mChildPolicy; }
            set { mChildPolicy = value; }
        }

        /// <summary>
        /// StarGrading takes any int, so 0 or 9 is stored as given.
        /// </summary>
        public int StarGrading
        {
            get { return mStarGrading; }
            set { mStarGrading = value; }
        }

        public string WebDescriptionShort
        {
            get { return mWebDescriptionShort; }
            set { mWebDescriptionShort = value; }
        }

        public string Attractions
        {
            get { return mAttractions; }
            set { mAttractions = value; }
        }

        public string EventsActivities
        {
            get { return mEventsActivities; }
            set { mEventsActivities = value; }
        }

        /// <summary>
        /// FacilitiesProvided hands out and keeps the list reference itself, as Location does.
        /// Changes through the returned list show up on the venue.
        /// </summary>
        public List<string> FacilitiesProvided
        {
            get { return mFacilitiesProvided; }
            set { mFacilitiesProvided = value; }
        }

        public string LanguagesSpoken
        {
            get { return mLanguagesSpoken; }
            set { mLanguagesSpoken = value; }
        }

        public string Directions
        {
            get { return mDirections; }
            set { mDirections = value; }
        }

        public string WebCancellationPolicy
        {
            get { return mWebCancellationPolicy; }
            set { mWebCancellationPolicy = value; }
        }

        public string WebCancellationPolicy2
        {
            get { return mWebCancellationPolicy2; }
            set { mWebCancellationPolicy2 = value; }
        }

        public string PetsPolicy
        {
            get { return mPetsPolicy; }
            set { mPetsPolicy = value; }
        }

        public string ChildPolicy2
        {
            get { return mChildPolicy2; }
            set { mChildPolicy2 = value; }
        }

        /// <summary>
        /// The amount, collect and return settings are held apart from the SecurityDeposit flag
        /// further down. They remain stored when that flag is false, and
        /// SecurityDepositCollectNumDays accepts negative values.
        /// </summary>
        public decimal SecurityDepositAmount
        {
            get { return mSecurityDepositAmount; }
            set { mSecurityDepositAmount = value; }
        }

        public string SecurityDepositCollectMethod
        {
            get { return mSecurityDepositCollectMethod; }
            set { mSecurityDepositCollectMethod = value; }
        }

        public string SecurityDepositCollectWhen
        {
            get { return mSecurityDepositCollectWhen; }
            set { mSecurityDepositCollectWhen = value; }
        }

        public int SecurityDepositCollectNumDays
        {
            get { return mSecurityDepositCollectNumDays; }
            set { mSecurityDepositCollectNumDays = value; }
        }

        public string SecurityDepositReturnMethod
        {
            get { return mSecurityDepositReturnMethod; }
            set { mSecurityDepositReturnMethod = value; }
        }

        public string SecurityDepositReturnWhen
        {
            get { return mSecurityDepositReturnWhen; }
            set { mSecurityDepositReturnWhen = value; }
        }

        public bool HasRestaurant
        {
            get { return mHasRestaurant; }
            set { mHasRestaurant = value; }
        }

        public bool TattooRestriction
        {
            get { return mTattooRestriction; }
            set { mTattooRestriction = value; }
        }

        public bool GuestIdentification
        {
            get { return mGuestIdentification; }
            set { mGuestIdentification = value; }
        }

        /// <summary>
        /// RenovationTo and RenovationFrom are separate DateTime values with no ordering check, so
        /// RenovationTo may be earlier than RenovationFrom. Setting the Renovation flag to false
        /// leaves both dates in place.
        /// </summary>
        public DateTime RenovationTo
        {
            get { return mRenovationTo; }
            set { mRenovationTo = value; }
        }

        public DateTime RenovationFrom
        {
            get { return mRenovationFrom; }
            set { mRenovationFrom = value; }
        }

        public bool InformArrivalTime
        {
            get { return mInformArrivalTime; }
            set { mInformArrivalTime = value; }
        }

        public bool Renovation
        {
            get { return mRenovation; }
            set { mRenovation = value; }
        }

        public bool PayBeforeStay
        {
            get { return mPayBeforeStay; }
            set { mPayBeforeStay = value; }
        }

        public bool SecurityDeposit
        {
            get { return mSecurityDeposit; }
            set { mSecurityDeposit = value; }
        }

        /// <summary>
        /// AirportCode, AirportName, JourneyTime and DistFromAirport are strings, so journey time
        /// and distance are held as text with any units written in. They are not numbers.
        /// </summary>
        public string AirportCode
        {
            get { return mAirportCode; }
            set { mAirportCode = value; }
        }

        /// <summary>
        /// TransportPrice and BreakfastPrice are decimals, so a price such as 125.50 is kept
        /// exactly. Neither price is linked to TransportArranged.
        /// </summary>
        public decimal TransportPrice
        {
            get { return mTransportPrice; }
            set { mTransportPrice = value; }
        }

        public decimal BreakfastPrice
        {
            get { return mBreakfastPrice; }
            set { mBreakfastPrice = value; }
        }

        public string JourneyTime
        {
            get { return mJourneyTime; }
            set { mJourneyTime = value; }
        }

        public bool TransportArranged
        {
            get { return mTransportArranged; }
            set { mTransportArranged = value; }
        }

        public string TransportType
        {
            get { return mTransportType; }
            set { mTransportType = value; }
        }

        public string DistFromAirport
        {
            get { return mDistFromAirport; }
            set { mDistFromAirport = value; }
        }

        public string AirportName
        {
            get { return mAirportName; }
            set { mAirportName = value; }
        }

        /// <summary>
        /// ExtWebsites shares the stored list reference in both directions, the same as Location
        /// and FacilitiesProvided.
        /// </summary>
        public List<string> ExtWebsites
        {
            get { return mExtWebsites; }
            set { mExtWebsites = value; }
        }

        public bool IsLite
        {
            get { return mIsLite; }
            set { mIsLite = value; }
        }

        /// <summary>
        /// These Enforce* flags are a second set, kept apart from the EnforceOnline* properties.
        /// Pairs such as EnforceMobile and EnforceOnlineMobileNo, EnforceTelNo and
        /// EnforceOnlineTelNo, or EnforceBussinessSource and EnforceOnlineBusinessSource are
        /// distinct fields. Changing one of a pair leaves the other unchanged.
        /// </summary>
        public bool EnforceContactText1
        {
            get { return mEnforceContactText1; }
            set { mEnforceContactText1 = value; }
        }

        public bool EnforceContactText2
        {
            get { return mEnforceContactText2; }
            set { mEnforceContactText2 = value; }
        }

        public bool EnforceBussinessSource
        {
            get { return mEnforceBussinessSource; }
            set { mEnforceBussinessSource = value; }
        }

        public bool EnforceCarReg1
        {
            get { return mEnforceCarReg1; }
            set { mEnforceCarReg1 = value; }
        }

        public bool EnforceEmail
        {
            get { return mEnforceEmail; }
            set { mEnforceEmail = value; }
        }

        public bool EnforceFax
        {
            get { return mEnforceFax; }
            set { mEnforceFax = value; }
        }

        public bool EnforceFname
        {
            get { return mEnforceFname; }
            set { mEnforceFname = value; }
        }

        public bool EnforceLname
        {
            get { return mEnforceLname; }
            set { mEnforceLname = value; }
        }

        public bool EnforceMobile
        {
            get { return mEnforceMobile; }
            set { mEnforceMobile = value; }
        }

        public bool EnforceNationality
        {
            get { return mEnforceNationality; }
            set { mEnforceNationality = value; }
        }

        public bool EnforceReason
        {
            get { return mEnforceReason; }
            set { mEnforceReason = value; }
        }

        public bool EnforceReservationText1
        {
            get { return mEnforceReservationText1; }
            set { mEnforceReservationText1 = value; }
        }

        public bool EnforceReservationText2
        {
            get { return mEnforceReservationText2; }
            set { mEnforceReservationText2 = value; }
        }

        public bool EnforceReservationText3
        {
            get { return mEnforceReservationText3; }
            set { mEnforceReservationText3 = value; }
        }

        public bool EnforceReservationText4
        {
            get { return mEnforceReservationText4; }
            set { mEnforceReservationText4 = value; }
        }

        public bool EnforceVoucherNumber
        {
            get { return mEnforceVoucherNumber; }
            set { mEnforceVoucherNumber = value; }
        }

        public bool EnforceTelNo
        {
            get { return mEnforceTelNo; }
            set { mEnforceTelNo = value; }
        }

        /// <summary>
        /// RoomDispChanged and BookDispChanged are plain flags. No setter in this class raises or
        /// clears them when other properties change.
        /// </summary>
        public bool RoomDispChanged
        {
            get { return mRoomDispChanged; }
            set { mRoomDispChanged = value; }
        }

        public bool BookDispChanged
        {
            get { return mBookDispChanged; }
            set { mBookDispChanged = value; }
        }

        public int InterfaceUserID
        {
            get { return mInterfaceUserID; }
            set { mInterfaceUserID = value; }
        }

        /// <summary>
        /// Latitude and Longitude are doubles without any range check, so a value outside -90 to 90
        /// or -180 to 180 is kept as given.
        /// </summary>
        public double Latitude
        {
            get { return mLatitude; }
            set { mLatitude = value; }
        }

        public double Longitude
        {
            get { return mLongitude; }
            set { mLongitude = value; }
        }

        public bool IsTrail
        {
            get { return mIsTrail; }
            set { mIsTrail = value; }
        }

        /// <summary>
        /// VenueID is a plain int, and the setter allows it to be reassigned at any time.
        /// </summary>
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        /// <summary>
        /// DefaultRateNameID is the fallback read by DefaultReservationRateNameID and
        /// DefaultConferenceRateNameID. Changing it also changes what those two return whenever
        /// their own fields are zero or negative.
        /// </summary>
        public int DefaultRateNameID
        {
            get { return mDefaultRateNameID; }
            set { mDefaultRateNameID = value; }
        }

        public int DefaultReservationRateNameID
        {
            get
            {
                // A value of zero or below counts as unset. With mDefaultReservationRateNameID = 0
                // and mDefaultRateNameID = 7 this returns 7, and -3 also gives 7. A value of 12
                // returns 12, and if both fields are 0 the result is 0.
                if (mDefaultReservationRateNameID <= 0) { return mDefaultRateNameID; }
                return mDefaultReservationRateNameID;
            }
            // The setter stores the raw value, so assigning 0 reads back as the default rather
            // than 0. Reading this property and writing the result back copies the current default
            // into the field. After that, later changes to DefaultRateNameID no longer show
            // through here.
            set { mDefaultReservationRateNameID = value; }
        }

        public int DefaultConferenceRateNameID
        {
            get
            {
                // This follows the same rule as the reservation ID. With
                // mDefaultConferenceRateNameID = -1 and mDefaultRateNameID = 4 it returns 4, while
                // 9 returns 9. The two overrides are independent, so one may fall back while the
                // other does not.
                if (mDefaultConferenceRateNameID <= 0) { return mDefaultRateNameID; }
                return mDefaultConferenceRateNameID;
            }
            // Writing back a value read from the getter pins the fallback into this field, in the
            // same way as the reservation ID.
            set { mDefaultConferenceRateNameID = value; }
        }

        public string PastelDebtorControlAccount
        {
            // Trim runs on every read and never on write, so the field keeps any padding it was
            // given. Setting " 8400/000 " stores that text but reads "8400/000", and an
            // all-whitespace value reads as an empty string. Trim is called directly on the field,
            // so the field must hold a string before this getter is read.
            get { return mPastelDebtorControlAccount.Trim(); }
            set { mPastelDebtorControlAccount = value; }
        }

        public string PastelGuestControlAccount
        {
            // This is trimmed on read in the same way, and it likewise needs a non-null field.
            get { return mPastelGuestControlAccount.Trim(); }
            set { mPastelGuestControlAccount = value; }
        }

        public string PastelSupplierCode
        {
            // This property reads and writes mPastelGLSupplierCode. PastelSupplierDescription,
            // PastelDepositCode and PastelDepositDescription also drop the GL part of their field
            // names. All four trim on read.
            get { return mPastelGLSupplierCode.Trim(); }
            set { mPastelGLSupplierCode = value; }
        }

        /// <summary>
        /// The expenses and COS codes and their descriptions are four independent fields, each
        /// trimmed on read. Changing a code leaves its description as it was.
        /// </summary>
        public string PastelExpensesCode
        {
            get { return mPastelExpensesCode.Trim(); }
            set { mPastelExpensesCode = value; }
        }

        public string PastelExpensesDescription
        {
            get { return mPastelExpensesDescription.Trim(); }
            set { mPastelExpensesDescription = value; }
        }

        public string PastelCOSCode
        {
            get { return mPastelCOSCode.Trim(); }
            set { mPastelCOSCode = value; }
        }

        public string PastelCOSDescription
        {
            get { return mPastelCOSDescription.Trim(); }
            set { mPastelCOSDescription = value; }
        }

        public string PastelSupplierDescription
        {
            get { return mPastelGLSupplierDescription.Trim(); }
            set { mPastelGLSupplierDescription = value; }
        }

        public string PastelDepositCode
        {
            get { return mPastelGLDepositCode.Trim(); }
            set { mPastelGLDepositCode = value; }
        }

        public string PastelDepositDescription
        {
            get { return mPastelGLDepositDescription.Trim(); }
            set { mPastelGLDepositDescription = value; }
        }

        /// <summary>
        /// The Pastel numeric IDs and categories from here on are returned unchanged, unlike the
        /// trimmed strings above. Zero or negative values are stored as given.
        /// </summary>
        public int PastelSupplierItemID
        {
            get { return mPastelSupplierItemID; }
            set { mPastelSupplierItemID = value; }
        }

        public int PastelZeroTaxItemID
        {
            get { return mPastelZeroTaxItemID; }
            set { mPastelZeroTaxItemID = value; }
        }

        public int PastelAccommodationTaxItemID
        {
            get { return mPastelAccommodationTaxItemID; }
            set { mPastelAccommodationTaxItemID = value; }
        }

        public int PastelSupplierTaxID
        {
            get { return mPastelSupplierTaxID; }
            set { mPastelSupplierTaxID = value; }
        }

        public int PastelCashSaleID
        {
            get { return mPastelCashSaleID; }
            set { mPastelCashSaleID = value; }
        }

        public int PastelCustomerCatCash
        {
            get { return mPastelCustomerCatCash; }
            set { mPastelCustomerCatCash = value; }
        }

        /// <summary>
        /// PastelExcludePayments is the only boolean among the Pastel-prefixed properties.
        /// </summary>
        public bool PastelExcludePayments
        {
            get { return mPastelExcludePayments; }
            set { mPastelExcludePayments = value; }
        }

        /// <summary>
        /// The guest, company and cash customer categories are three separate ints, with no check
        /// that they differ.
        /// </summary>
        public int PastelCustomerCatGuest
        {
            get { return mPastelCustomerCatGuest; }
            set { mPastelCustomerCatGuest = value; }
        }

        public int PastelCustomerCatCompany
        {
            get { return mPastelCustomerCatCompany; }
            set { mPastelCustomerCatCompany = value; }
        }

        public int PastelGuestControlID
        {
            get { return mPastelGuestControlID; }
            set { mPastelGuestControlID = value; }
        }

        public int PastelCreateItemID
        {
            get { return mPastelCreateItemID; }
            set { mPastelCreateItemID = value; }
        }

        public int PastelCompanyID
        {
            get { return mPastelCompanyID; }
            set { mPastelCompanyID = value; }
        }

        /// <summary>
        /// The logo, brochure, watermark, map, main, small, rooms and facilities image IDs are
        /// independent ints. These accessors do not check that an ID refers to an existing image.
        /// </summary>
        public int LogoImageID
        {
            get { return mLogoImageID; }
            set { mLogoImageID = value; }
        }

        public int BrochureImageID
        {
            get { return mBrochureImageID; }
            set { mBrochureImageID = value; }
        }

        public int WatermarkImageID
        {
            get { return mWatermarkImageID; }
            set { mWatermarkImageID = value; }
        }


        public int MapImageID
        {
            get { return mMapImageID; }
            set { mMapImageID = value; }
        }


        public int MainImageID
        {
            get { return mMainImageID; }
            set { mMainImageID = value; }
        }


        public int SmallImageID
        {
            get { return mSmallImageID; }
            set { mSmallImageID = value; }
        }


        public int RoomsImageID
        {
            get { return mRoomsImageID; }
            set { mRoomsImageID = value; }
        }


        public int FacilitiesImageID
        {
            get { return mFacilitiesImageID; }
            set { mFacilitiesImageID = value; }
        }

        public int ServerNo
        {
            get { return mServerNo; }
            set { mServerNo = value; }
        }

        public string ExpireValue
        {
            // ExpireValue reads and writes mExpiryValue, and the two names differ. It is trimmed
            // on read like the Pastel strings, so it needs a non-null field.
            get { return mExpiryValue.Trim(); }
            set { mExpiryValue = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// CommOnAccomOnly and CommAutomate are independent flags.
        /// </summary>
        public bool CommOnAccomOnly
        {
            get { return mCommOnAccomOnly; }
            set { mCommOnAccomOnly = value; }
        }

        public bool CommAutomate
        {
            get { return mCommAutomate; }
            set { mCommAutomate = value; }
        }

        /// <summary>
        /// YearEnd accepts any int. No check limits it to a month or day range.
        /// </summary>
        public int YearEnd
        {
            get { return mYearEnd; }
            set { mYearEnd = value; }
        }

        public int PastelCategory
        {
            get { return mPastelCategory; }
            set { mPastelCategory = value; }
        }

        public int AccountingSystem
        {
            get { return mAccountingSystem; }
            set { mAccountingSystem = value; }
        }

        /// <summary>
        /// PrimaryTaxCode, ZeroRatedTaxCode, StandardAccommodationTaxCode, BadDebtTaxCode and
        /// LongStayTaxCode are five separate ints. They are kept apart from the PastelZeroTaxItemID
        /// and PastelAccommodationTaxItemID values, and none is checked against the others.
        /// </summary>
        public int PrimaryTaxCode
        {
            get { return mPrimaryTaxCode; }
            set { mPrimaryTaxCode = value; }
        }

        public int ZeroRatedTaxCode
        {
            get { return mZeroRatedTaxCode; }
            set { mZeroRatedTaxCode = value; }
        }

        public int StandardAccommodationTaxCode
        {
            get { return mStandardAccommodationTaxCode; }
            set { mStandardAccommodationTaxCode = value; }
        }

        public int BadDebtTaxCode
        {
            get { return mBadDebtTaxCode; }
            set { mBadDebtTaxCode = value; }
        }

        public int LongStayTaxCode
        {
            get { return mLongStayTaxCode; }
            set { mLongStayTaxCode = value; }
        }

        /// <summary>
        /// GDCCharacter is a string rather than a char, so it can hold an empty value or more than
        /// one character.
        /// </summary>
        public string GDCCharacter
        {
            get { return mGDCCharacter; }
            set { mGDCCharacter = value; }
        }

        /// <summary>
        /// C# enums accept any value of their underlying type, so a cast number that names no
        /// SkinTypes member is still stored and returned.
        /// </summary>
        public Enums.SkinTypes SkinType
        {
            get { return mSkinType; }
            set { mSkinType = value; }
        }

        /// <summary>
        /// LinesToSkip accepts any int, including a negative one.
        /// </summary>
        public int LinesToSkip
        {
            get { return mLinesToSkip; }
            set { mLinesToSkip = value; }
        }

        /// <summary>
        /// AllocationDays reads and writes mAllocDays, and the names differ.
        /// </summary>
        public int AllocationDays
        {
            get { return mAllocDays; }
            set { mAllocDays = value; }
        }

        /// <summary>
        /// ForceDeposit and ForceDepositPayment are separate flags, so setting ForceDepositPayment
        /// does not set ForceDeposit.
        /// </summary>
        public bool ForceDeposit
        {
            get { return mForceDeposit; }
            set { mForceDeposit = value; }
        }

        public bool ForceDepositPayment
        {
            get { return mForceDepositPayment; }
            set { mForceDepositPayment = value; }
        }
    }
}
