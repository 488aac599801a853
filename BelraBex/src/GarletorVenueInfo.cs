/*
 * Holds a venue's configuration as read/write properties, most of which pass values straight to
 * and from m-prefixed fields. Free-text properties such as the document headers, messages and
 * admin names trim whitespace both when stored and when read. Phone numbers, paths, times and many
 * other strings are kept exactly as given. A few properties derive values instead of storing them:
 * AutomateTrans folds two boolean fields into one enum, CurrencyNumber fills in the currency
 * symbol when it is set, and ForeignCurrencyName looks up its name from ForeignCurrencyID on every
 * read. CurrencyNumber must be assigned before CurrencySymbol gives a matching value, because the
 * symbol's setter does nothing.
 */
using System;
using DatabaseHandlers;
using CurrencyCodes;
using BaseClasses;
using LANREVO;
using System.Windows.Forms;

namespace BelraBex
{
    public partial class SdlVenueInfo
    {
        #region Properties
        /// <summary>
        /// Maps two independent boolean fields onto one three-way setting, so callers deal with a
        /// single enum instead of the pair of flags.
        /// </summary>
        public Enums.AutomateTransConsts AutomateTrans
        {
            get
            {
                // Always wins when both flags are true, so a state with both set reads back as
                // Always rather than DayEnd.
                if (mAutomateTransactions) return Enums.AutomateTransConsts.Always;
                if (mAutomateTransactionsAtDayEnd) return Enums.AutomateTransConsts.DayEnd;
                return Enums.AutomateTransConsts.None;
            }
            set
            {
                // Both flags are cleared before the switch so that at most one ends up true.
                // Without this, switching from Always to DayEnd would leave both set, and the
                // getter would still report Always.
                mAutomateTransactions = mAutomateTransactionsAtDayEnd = false;
                // None, and any value not named below, falls through with both flags false, so it
                // reads back as None. Example: assigning DayEnd clears both flags and then sets
                // only the day-end flag. The getter then fails the first test and returns DayEnd.
                switch (value)
                {
                    case Enums.AutomateTransConsts.Always: 			mAutomateTransactions = true;break;
                    case Enums.AutomateTransConsts.DayEnd: 			mAutomateTransactionsAtDayEnd = true;break;
                }
            }
        }

        /// <summary>
        /// Plain pass-through; changing it does not alter SMSConfNumbers or the two
        /// confirmation-SMS flags.
        /// </summary>
        public bool AllowSMSWebservice
        {
            get { return mAllowSMSWebservice; }
            set { mAllowSMSWebservice = value; }
        }

        /// <summary>
        /// Trimmed on both set and get, so leading and trailing spaces are never stored or
        /// returned. Setting null throws NullReferenceException at value.Trim(), and reading throws
        /// the same while the field holds null.
        /// </summary>
        public string Child1Text
        {
            get { return mChild1Text.Trim(); }
            set { mChild1Text = value.Trim(); }
        }
        public string Child2Text
        {
            get { return mChild2Text.Trim(); }
            set { mChild2Text = value.Trim(); }
        }
        public string Child3Text
        {
            get { return mChild3Text.Trim(); }
            set { mChild3Text = value.Trim(); }
        }
        /// <summary>
        /// The four reservation texts follow the same trim-on-set and trim-on-get rule, so a value
        /// assigned as "  Note " reads back as "Note".
        /// </summary>
        public string ReservationText1
        {
            get { return mReservationText1.Trim(); }
            set { mReservationText1 = value.Trim(); }
        }
        public string ReservationText2
        {
            get { return mReservationText2.Trim(); }
            set { mReservationText2 = value.Trim(); }
        }
        public string ReservationText3
        {
            get { return mReservationText3.Trim(); }
            set { mReservationText3 = value.Trim(); }
        }
        public string ReservationText4
        {
            get { return mReservationText4.Trim(); }
            set { mReservationText4 = value.Trim(); }
        }
        /// <summary>
        /// Contact texts are trimmed like the reservation texts; an empty string stays empty rather
        /// than becoming null.
        /// </summary>
        public string ContactText1
        {
            get { return mContactText1.Trim(); }
            set { mContactText1 = value.Trim(); }
        }
        public string ContactText2
        {
            get { return mContactText2.Trim(); }
            set { mContactText2 = value.Trim(); }
        }
        /// <summary>
        /// Trim removes whitespace only at the two ends, so line breaks inside a multi-line policy
        /// are kept as they are.
        /// </summary>
        public string CancellationPolicy
        {
            get { return mCancellationPolicy.Trim(); }
            set { mCancellationPolicy = value.Trim(); }
        }
        /// <summary>
        /// Has its own field and the same trimming as CancellationPolicy, so the two policies can
        /// hold different text.
        /// </summary>
        public string CancellationPolicyConference
        {
            get { return mCancellationPolicyConference.Trim(); }
            set { mCancellationPolicyConference = value.Trim(); }
        }

        /// <summary>
        /// The messages for invoice, pro forma, deposit, waitlist and quotation share one pattern:
        /// each trims on store and on read, and a null assignment throws before the field changes.
        /// </summary>
        public string InvoiceMessage
        {
            get { return mInvoiceMessage.Trim(); }
            set { mInvoiceMessage = value.Trim(); }
        }
        public string ProFormaMessage
        {
            get { return mProFormaMessage.Trim(); }
            set { mProFormaMessage = value.Trim(); }
        }
        public string DepositMessage
        {
            get { return mDepositMessage.Trim(); }
            set { mDepositMessage = value.Trim(); }
        }
        public string WaitlistMessage
        {
            get { return mWaitlistMessage.Trim(); }
            set { mWaitlistMessage = value.Trim(); }
        }
        public string QuotationMessage
        {
            get { return mQuotationMessage.Trim(); }
            set { mQuotationMessage = value.Trim(); }
        }

        /// <summary>
        /// The headers mirror the five message properties one for one and apply the same trimming.
        /// </summary>
        public string InvoiceHeader
        {
            get { return mInvoiceHeader.Trim(); }
            set { mInvoiceHeader = value.Trim(); }
        }
        public string ProFormaHeader
        {
            get { return mProFormaHeader.Trim(); }
            set { mProFormaHeader = value.Trim(); }
        }
        public string DepositHeader
        {
            get { return mDepositHeader.Trim(); }
            set { mDepositHeader = value.Trim(); }
        }
        public string WaitlistHeader
        {
            get { return mWaitlistHeader.Trim(); }
            set { mWaitlistHeader = value.Trim(); }
        }
        public string QuotationHeader
        {
            get { return mQuotationHeader.Trim(); }
            set { mQuotationHeader = value.Trim(); }
        }

        /// <summary>
        /// Trimmed like the other free-text fields, so a value made only of spaces reads back as an
        /// empty string.
        /// </summary>
        public string CalendarDisplay
        {
            get { return mCalendarDisplay.Trim(); }
            set { mCalendarDisplay = value.Trim(); }
        }

        /// <summary>
        /// The banking flags, like the cancel and package flags below, are plain booleans for each
        /// document type; none of these setters touches any other flag.
        /// </summary>
        public bool InvoiceBanking
        {
            get { return mInvoiceBanking; }
            set { mInvoiceBanking = value; }
        }
        public bool ProFormaBanking
        {
            get { return mProFormaBanking; }
            set { mProFormaBanking = value; }
        }
        public bool DepositBanking
        {
            get { return mDepositBanking; }
            set { mDepositBanking = value; }
        }
        /// <summary>
        /// Company and guest statements have banking and cancel flags but, unlike the five document
        /// types above, no message, header or package property.
        /// </summary>
        public bool CompanyStatementBanking
        {
            get { return mCompanyStatementBanking; }
            set { mCompanyStatementBanking = value; }
        }
        public bool CompanyStatementCancel
        {
            get { return mCompanyStatementCancel; }
            set { mCompanyStatementCancel = value; }
        }
        public bool GuestStatementBanking
        {
            get { return mGuestStatementBanking; }
            set { mGuestStatementBanking = value; }
        }
        public bool GuestStatementCancel
        {
            get { return mGuestStatementCancel; }
            set { mGuestStatementCancel = value; }
        }
        public bool WaitlistBanking
        {
            get { return mWaitlistBanking; }
            set { mWaitlistBanking = value; }
        }
        public bool QuotationBanking
        {
            get { return mQuotationBanking; }
            set { mQuotationBanking = value; }
        }
        /// <summary>
        /// The cancel flags are stored apart from AllowInvoiceCancel further down; setting one does
        /// not change the other.
        /// </summary>
        public bool InvoiceCancel
        {
            get { return mInvoiceCancel; }
            set { mInvoiceCancel = value; }
        }
        public bool ProFormaCancel
        {
            get { return mProFormaCancel; }
            set { mProFormaCancel = value; }
        }
        public bool DepositCancel
        {
            get { return mDepositCancel; }
            set { mDepositCancel = value; }
        }
        public bool WaitlistCancel
        {
            get { return mWaitlistCancel; }
            set { mWaitlistCancel = value; }
        }
        public bool QuotationCancel
        {
            get { return mQuotationCancel; }
            set { mQuotationCancel = value; }
        }
        public bool AllowCheckOutWithoutInvoice
        {
            get { return mAllowCheckOutWithoutInvoice; }
            set { mAllowCheckOutWithoutInvoice = value; }
        }

        /// <summary>
        /// The package flags cover the same five document types as the message and header
        /// properties.
        /// </summary>
        public bool InvoicePackage
        {
            get { return mInvoicePackage; }
            set { mInvoicePackage = value; }
        }
        public bool ProFormaPackage
        {
            get { return mProFormaPackage; }
            set { mProFormaPackage = value; }
        }
        public bool DepositPackage
        {
            get { return mDepositPackage; }
            set { mDepositPackage = value; }
        }
        public bool WaitlistPackage
        {
            get { return mWaitlistPackage; }
            set { mWaitlistPackage = value; }
        }
        public bool QuotationPackage
        {
            get { return mQuotationPackage; }
            set { mQuotationPackage = value; }
        }
        /// <summary>
        /// Stored as a float with no range check, so negative values or values above 100 are
        /// accepted as given.
        /// </summary>
        public float TomsaPercentage
        {
            get { return mTomsaPercentage; }
            set { mTomsaPercentage = value; }
        }
        public bool TomsaDisplay
        {
            get { return mTomsaDisplay; }
            set { mTomsaDisplay = value; }
        }
        /// <summary>
        /// Held apart from TomsaPercentage and TomsaDisplay; no rate is recomputed here when this
        /// flag changes.
        /// </summary>
        public bool RateIncludeTomsa
        {
            get { return mRateIncludeTomsa; }
            set { mRateIncludeTomsa = value; }
        }
        /// <summary>
        /// Stored untrimmed and unchecked; the setter does not test whether the path exists or is
        /// well formed.
        /// </summary>
        public string ExportPath
        {
            get { return mExportPath; }
            set { mExportPath = value; }
        }
        /// <summary>
        /// The public name and the backing field differ (RoundAccommAmounts versus mRoundAccAmnts),
        /// so search for both names when tracing where the flag is used.
        /// </summary>
        public bool RoundAccommAmounts
        {
            get { return mRoundAccAmnts; }
            set { mRoundAccAmnts = value; }
        }
        public bool PrintStdHeader
        {
            get { return mPrintStdHeader; }
            set { mPrintStdHeader = value; }
        }

        /// <summary>
        /// Backed by mCompanyRegNo. Unlike the free-text fields above, registration numbers are
        /// stored exactly as given, spaces included, and null is accepted.
        /// </summary>
        public string CompanyRegNumber
        {
            get { return mCompanyRegNo; }
            set { mCompanyRegNo = value; }
        }
        public string VATRegNo
        {
            get { return mVATRegNo; }
            set { mVATRegNo = value; }
        }

        /// <summary>
        /// Phone numbers are kept untrimmed and unformatted, and null is accepted.
        /// </summary>
        public string TelBusiness
        {
            get { return mTelBusiness; }
            set { mTelBusiness = value; }
        }
        public string TelAfterHours
        {
            get { return mTelAfterHours; }
            set { mTelAfterHours = value; }
        }
        public string TelMobile
        {
            get { return mTelMobile; }
            set { mTelMobile = value; }
        }
        public string TelFax
        {
            get { return mTelFax; }
            set { mTelFax = value; }
        }
        /// <summary>
        /// The e-mail and admin name fields trim like the document texts, so a null assignment
        /// throws here even though TelFax above accepts null.
        /// </summary>
        public string EmailManager
        {
            get { return mEmailManager.Trim(); }
            set { mEmailManager = value.Trim(); }
        }
        public string AdminFirstName
        {
            get { return mAdminFirstName.Trim(); }
            set { mAdminFirstName = value.Trim(); }
        }
        public string AdminLastName
        {
            get { return mAdminLastName.Trim(); }
            set { mAdminLastName = value.Trim(); }
        }
        /// <summary>
        /// Not trimmed, unlike EmailManager just above.
        /// </summary>
        public string WebSite
        {
            get { return mWebSite; }
            set { mWebSite = value; }
        }

        /// <summary>
        /// A float with no bounds check, so a value such as 150 or -5 is stored as given.
        /// </summary>
        public float DepositPercentage
        {
            get { return mDepositPercentage; }
            set { mDepositPercentage = value; }
        }
        /// <summary>
        /// Plain int; no meaning is attached here to particular values.
        /// </summary>
        public int DepositDateType
        {
            get { return mDepositDateType; }
            set { mDepositDateType = value; }
        }
        public bool DepositLessComm
        {
            get { return mDepositLessComm; }
            set { mDepositLessComm = value; }
        }
        /// <summary>
        /// Stored as an int with no sign or range check.
        /// </summary>
        public int DepositDue
        {
            get { return mDepositDue; }
            set { mDepositDue = value; }
        }
        /// <summary>
        /// The conference deposit settings are kept apart from the deposit fields above and have no
        /// date-type or commission flag of their own.
        /// </summary>
        public float ConfDepositPercentage
        {
            get { return mConfDepositPercentage; }
            set { mConfDepositPercentage = value; }
        }
        public int ConfDepositDue
        {
            get { return mConfDepositDue; }
            set { mConfDepositDue = value; }
        }
        /// <summary>
        /// Times are held as strings and are not parsed here, so any text is accepted and no order
        /// between arrive and depart times is enforced.
        /// </summary>
        public string CMSTimeArrive
        {
            get { return mCMSTimeArrive; }
            set { mCMSTimeArrive = value; }
        }
        public string CMSTimeDepart
        {
            get { return mCMSTimeDepart; }
            set { mCMSTimeDepart = value; }
        }
        public string TimeArrive
        {
            get { return mTimeArrive; }
            set { mTimeArrive = value; }
        }
        /// <summary>
        /// Backed by mBreakfastEndTime. The meal-time strings are not parsed, so nothing checks
        /// that LunchEnd falls after BreakFastEnd or that DinnerStart comes before DinnerEnd.
        /// </summary>
        public string BreakFastEnd
        {
            get { return mBreakfastEndTime; }
            set { mBreakfastEndTime = value; }
        }
        public string LunchEnd
        {
            get { return mLunchEndTime; }
            set { mLunchEndTime = value; }
        }
        public string DinnerStart
        {
            get { return mDinnerStartTime; }
            set { mDinnerStartTime = value; }
        }
        public string DinnerEnd
        {
            get { return mDinnerEndTime; }
            set { mDinnerEndTime = value; }
        }

        public string VenueSupport
        {
            get
            {
                return mVenueSupport;
            }
            set
            {
                mVenueSupport = value;
            }
        }
        /// <summary>
        /// Pairs with TimeArrive but is written in block form; it behaves as the same plain
        /// pass-through.
        /// </summary>
        public string TimeDepart
        {
            get
            {
                return mTimeDepart;
            }
            set
            {
                mTimeDepart = value;
            }
        }

        /// <summary>
        /// The counts are plain ints with no lower bound.
        /// </summary>
        public int NumberOfSites
        {
            get { return mNumberOfSites; }
            set { mNumberOfSites = value; }
        }
        public int NumberOfWorkstations
        {
            get { return mNumberOfWorkstations; }
            set { mNumberOfWorkstations = value; }
        }
        public string SupportType
        {
            get { return mSupportType; }
            set { mSupportType = value; }
        }
        public string Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }
        public bool IsRental
        {
            get { return mIsRental; }
            set { mIsRental = value; }
        }
        /// <summary>
        /// A decimal, so amounts are held without the binary rounding of the float percentages
        /// above.
        /// </summary>
        public decimal AmountAcquired
        {
            get { return mAmountAcquired; }
            set { mAmountAcquired = value; }
        }
        public string SupportRemarks
        {
            get { return mSupportRemarks; }
            set { mSupportRemarks = value; }
        }
        public bool PromptReason
        {
            get { return mPromptReason; }
            set { mPromptReason = value; }
        }
        public bool CancelReservationWithPayments
        {
            get { return mCancelReservationWithPayments; }
            set { mCancelReservationWithPayments = value; }
        }
        public bool AllowTransEditAny
        {
            get { return mAllowTransEditAny; }
            set { mAllowTransEditAny = value; }
        }
        public bool AllowTransReverseAny
        {
            get { return mAllowTransReverseAny; }
            set { mAllowTransReverseAny = value; }
        }
        public bool AllowInvoiceCancel
        {
            get { return mAllowInvoiceCancel; }
            set { mAllowInvoiceCancel = value; }
        }
        public bool UseProductTypeRate
        {
            get { return mUseProductTypeRate; }
            set { mUseProductTypeRate = value; }
        }
        public bool PromptCashup
        {
            get { return mPromptCashup; }
            set { mPromptCashup = value; }
        }
        public bool ProtectReports
        {
            get { return mProtectReports; }
            set { mProtectReports = value; }
        }
        public bool ForceRateAsk
        {
            get { return mForceRateAsk; }
            set { mForceRateAsk = value; }
        }
        public string TentativeText
        {
            get { return mTentativeText; }
            set { mTentativeText = value; }
        }
        public string ResResponsibleText
        {
            get { return mResResponsibleText; }
            set { mResResponsibleText = value; }
        }
        public bool ShowUserTasks
        {
            get { return mShowUserTasks; }
            set { mShowUserTasks = value; }
        }
        public bool ResetReserColor
        {
            get { return mResetReserColor; }
            set { mResetReserColor = value; }
        }
        /// <summary>
        /// The port is stored as an int without checking the 0–65535 range.
        /// </summary>
        public int SrvPortNo
        {
            get { return mSrvPortNo; }
            set { mSrvPortNo = value; }
        }
        public string WebService
        {
            get { return mWebService; }
            set { mWebService = value; }
        }
        public string TermsAndConditions
        {
            get { return mTermsAndConditions; }
            set { mTermsAndConditions = value; }
        }
        public int WebPortNo
        {
            get { return mWebPortNo; }
            set { mWebPortNo = value; }
        }
        /// <summary>
        /// The delays are plain ints; the setter enforces no unit or range.
        /// </summary>
        public int WebCheckIPDelay
        {
            get { return mWebCheckIPDelay; }
            set { mWebCheckIPDelay = value; }
        }
        public int WebPingHostDelay
        {
            get { return mWebPingHostDelay; }
            set { mWebPingHostDelay = value; }
        }
        /// <summary>
        /// Guid is a value type, so the getter hands back a copy and callers cannot alter the
        /// stored value through it.
        /// </summary>
        public Guid WebVenueGUID
        {
            get { return mWebVenueGUID; }
            set { mWebVenueGUID = value; }
        }
        public Guid WebHolderGUID
        {
            get { return mWebHolderGUID; }
            set { mWebHolderGUID = value; }
        }
        public bool SmallRemarksBox
        {
            get { return mSmallRemarksBox; }
            set { mSmallRemarksBox = value; }
        }
        public string AutomatedEmailMessage
        {
            get { return mAutomatedEmailMessage; }
            set { mAutomatedEmailMessage = value; }
        }
        public bool PostSummary
        {
            get { return mPostSummary; }
            set { mPostSummary = value; }
        }
        public bool PostSummaryTotals
        {
            get { return mPostSummaryTotals; }
            set { mPostSummaryTotals = value; }
        }
        public bool DisallowUpgrade
        {
            get { return mDisallowUpgrade; }
            set { mDisallowUpgrade = value; }
        }
        /// <summary>
        /// A plain int identifier with no validation.
        /// </summary>
        public int PayNowID
        {
            get { return mPayNowID; }
            set { mPayNowID = value; }
        }
        public string SageUserName
        {
            get { return mSageUserName; }
            set { mSageUserName = value; }
        }
        public string SagePassword
        {
            get { return mSagePassword; }
            set { mSagePassword = value; }
        }
        public string IndemnityText
        {
            get { return mIndemnityText; }
            set { mIndemnityText = value; }
        }
        public bool FixCommission
        {
            get { return mFixCommission; }
            set { mFixCommission = value; }
        }
        public string GOAText
        {
            get { return mGOAText; }
            set { mGOAText = value; }
        }
        public string GOSMsgCellNo
        {
            get { return mGOSMsgCellNo; }
            set { mGOSMsgCellNo = value; }
        }
        /// <summary>
        /// The property name and the field name put the parts in different order
        /// (eGuestTextLordalia versus mLordalia_eGuestText).
        /// </summary>
        public string eGuestTextLordalia
        {
            get { return mLordalia_eGuestText; }
            set { mLordalia_eGuestText = value; }
        }
        public bool IgnoreDatesOnCheckInAppSearch
        {
            get { return mIgnoreDatesOnCheckInAppSearch; }
            set { mIgnoreDatesOnCheckInAppSearch = value; }
        }
        /// <summary>
        /// Each of these Guid settings has its own field; nothing here ties them together or
        /// requires them to be set as a group.
        /// </summary>
        public Guid PastelDebtorControlGuid
        {
            get { return mPastelDebtorControlGuid; }
            set { mPastelDebtorControlGuid = value; }
        }
        public Guid PastelCashSaleGuid
        {
            get { return mPastelCashSaleGuid; }
            set { mPastelCashSaleGuid = value; }
        }
        public Guid PastelSupplierItemGuid
        {
            get { return mPastelSupplierItemGuid; }
            set { mPastelSupplierItemGuid = value; }
        }
        public Guid PastelCreateItemGuid
        {
            get { return mPastelCreateItemGuid; }
            set { mPastelCreateItemGuid = value; }
        }
        public string PastelAccommodationTaxItemCode
        {
            get { return mPastelAccommodationTaxItemCode; }
            set { mPastelAccommodationTaxItemCode = value; }
        }
        public string BookingComVenueName
        {
            get { return mBookingComVenueName; }
            set { mBookingComVenueName = value; }
        }
        public int PastelPayoutSuppAccountID
        {
            get { return mPastelPayoutSuppAccountID; }
            set { mPastelPayoutSuppAccountID = value; }
        }

        /// <summary>
        /// From here through ActiveSessionTransID the properties are auto-properties with no
        /// m-prefixed field, so code that works on the m-fields directly cannot reach these values.
        /// </summary>
        public long PayGateCompanyID
        {
            get; set;
        }

        public string PayGatePassword
        {
            get; set;
        }

        /// <summary>
        /// As an auto-property it starts as false until assigned.
        /// </summary>
        public bool SaveCancelAsNoShow
        {
            get; set;
        }

        public string PayGateCompanyToken
        {
            get; set;
        }

        public long ZapperMerchantID
        {
            get; set;
        }

        public long ZapperSiteID
        {
            get; set;
        }

        /// <summary>
        /// The IP is held as a plain string and the port as a separate int; neither is validated or
        /// combined here.
        /// </summary>
        public string ZapperIP
        {
            get; set;
        }

        public int ZapperPort
        {
            get; set;
        }

        public Guid ZapperToken
        {
            get; set;
        }

        public Guid ZapperKey
        {
            get; set;
        }

        public int ZapperCurrencyID
        {
            get; set;
        }

        /// <summary>
        /// Written on one line; it starts at 0 until assigned.
        /// </summary>
        public int ActiveSessionTransID { get; set; }

        /// <summary>
        /// Back to a field-backed property after the run of auto-properties.
        /// </summary>
        public bool  AllocateSupervisorPaymentsToWaiter
        {
            get { return mAllocateSupervisorPaymentsToWaiter; }
            set { mAllocateSupervisorPaymentsToWaiter = value; }
        }

        /// <summary>
        /// The setter stores the number and then immediately refreshes mCurrencySymbol from the
        /// cache, so the two fields stay in step when set through this property. Example: assigning
        /// a new number replaces the symbol with whatever GetSymbol returns for that number at that
        /// moment. A later change in the cache is not seen until the number is set again.
        /// </summary>
        public int CurrencyNumber
        {
            get { return mCurrencyNumber; }
            set
            {
                mCurrencyNumber = value;
                mCurrencySymbol = GarletorCache.CurrencyCodes.GetSymbol(mCurrencyNumber);
            }
        }

        /// <summary>
        /// Read-only in effect: the setter body is empty, so assignments are discarded and the
        /// symbol changes only through CurrencyNumber. The getter trims, and it throws
        /// NullReferenceException while the symbol field is null.
        /// </summary>
        public string CurrencySymbol
        {
            get { return mCurrencySymbol.Trim(); }
            set { ; }
        }

        /// <summary>
        /// Independent of ForeignCurrencyID: ForeignCurrencyName looks up the name even when this
        /// flag is false.
        /// </summary>
        public bool ActivateForeignCurrency
        {
            get { return mActivateForeignCurrency; }
            set { mActivateForeignCurrency = value; }
        }

        /// <summary>
        /// Only values above zero lead to a name lookup in ForeignCurrencyName; zero or negative
        /// IDs give an empty name.
        /// </summary>
        public int ForeignCurrencyID
        {
            get { return mForeignCurrencyID; }
            set { mForeignCurrencyID = value; }
        }

        /// <summary>
        /// Computed on every read rather than once, so it follows the current ForeignCurrencyID.
        /// Example: with ID 0 the getter returns string.Empty without calling SdhCurrencies. With
        /// ID 3 it calls GetCurrencyName(3), stores the result in the field and then returns it.
        /// </summary>
        public string ForeignCurrencyName
        {
            get
            {
                mForeignCurrencyName = (mForeignCurrencyID > 0) ? SdhCurrencies.GetCurrencyName(mForeignCurrencyID) : string.Empty;
                return mForeignCurrencyName;
            }

            // A value assigned here is replaced on the next read, because the getter recomputes
            // the name from ForeignCurrencyID.
            set { mForeignCurrencyName = value; }
        }

        /// <summary>
        /// POS and reservation gratuity handling are two separate flags; setting one leaves the
        /// other unchanged.
        /// </summary>
        public bool ManagePOSGratuities
        {
            get { return mManagePOSGratuities; }
            set { mManagePOSGratuities = value; }
        }

        public bool ManageRESGratuities
        {
            get { return mManageRESGratuities; }
            set { mManageRESGratuities = value; }
        }
        public string GoogleMapsPin
        {
            get { return mGoogleMapsPin; }
            set { mGoogleMapsPin = value; }
        }
        public string NightsBridgeBBID
        {
            get { return mNightsBridgeBBID; }
            set { mNightsBridgeBBID = value; }
        }
        public string GoogleHotelPropertyName
        {
            get { return mGoogleHotelPropertyName; }
            set { mGoogleHotelPropertyName = value; }
        }
        /// <summary>
        /// Activated and linked are two independent flags; neither setter changes the other.
        /// </summary>
        public bool GoogleHotelActivated
        {
            get { return mGoogleHotelActivated; }
            set { mGoogleHotelActivated = value; }
        }
        public bool GoogleHotelLinked
        {
            get { return mGoogleHotelLinked; }
            set { mGoogleHotelLinked = value; }
        }
        /// <summary>
        /// A plain int; the setter does not reject zero or negative values.
        /// </summary>
        public int AutoLogoutTime
        {
            get { return mAutoLogoutTime; }
            set { mAutoLogoutTime = value; }
        }
        /// <summary>
        /// The guest and venue confirmation flags are independent of each other and of
        /// AllowSMSWebservice.
        /// </summary>
        public bool SendGuestConfirmationSMS
        {
            get { return mSendGuestConfirmationSMS; }
            set { mSendGuestConfirmationSMS = value; }
        }
        public bool SendVenueConfirmationSMS {
            get { return mSendVenueConfirmationSMS; }
            set { mSendVenueConfirmationSMS = value; }
        }
        /// <summary>
        /// Stored as one string; nothing here splits it into separate numbers or checks their
        /// format.
        /// </summary>
        public string SMSConfNumbers {
            get { return mSMSConfNumbers; }
            set { mSMSConfNumbers = value; }
        }
        #endregion
    }
}
