/*
 * Gives a venue settings object its starting values when InitAll is called, with no input, in one
 * fixed pass of assignments. It declares no fields; those live in the other parts of the partial
 * class, and this method only writes to them. Fields that name a linked record are mostly set to
 * -1, and text fields to empty strings or fixed captions. Collections and nested objects are
 * created anew on each call. It reads no existing state, so each call gives the same result,
 * except the renovation dates, which take the current time.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using LanteLio;

#endregion

namespace BelraBex
{
	public partial class SdlVenueInfo
	{
        /// <summary>
        /// Resets the settings by plain assignment, with no checks and no return value, so any
        /// value loaded before the call is lost. Calling it after loading data would put these
        /// defaults back over that data.
        /// </summary>
        public void InitAll()
		{
            // init all local fields
            mVenueID = 0;
            // The image IDs and server number start at -1, while mVenueID starts at 0, so code
            // testing for "not set" has to allow for both starting values.
            mLogoImageID = -1; mBrochureImageID = -1; mMapImageID = -1; mWatermarkImageID = -1; mMainImageID = -1; mSmallImageID = -1; mRoomsImageID = -1; mFacilitiesImageID = -1; mServerNo = -1;
            // Percentages are float literals: the general deposit starts at 50 and the conference
            // deposit and payment (next lines) at 15 each.
            mDepositPercentage = 50f;
            mForceDeposit = false; mForceDepositPayment = false; mDepositDateType = 0; mDepositAccType = -1; mDepositLessComm = false;
            mConfDepositPercentage = 15f; mConfPaymentPercentage = 15f; mAllocDays = 7; mTomsaPercentage = 0; mTomsaDisplay = true;
            mYearEnd = 2; mPastelCategory = 0;
            // Each tax type gets its own default code number; they are kept as bare integers here
            // and must match whatever tax table the rest of the program uses.
            mPrimaryTaxCode = 1; mLongStayTaxCode = 7; mZeroRatedTaxCode = 0; mStandardAccommodationTaxCode = 8; mBadDebtTaxCode = 4;
            mAccountingSystem = 0; mPastelSupplierTaxID = 1000;

            mGDCCharacter = "D";

            mWordTemplate = 1;
            mSkinType = Enums.SkinTypes.Skin1;
            // The service and web fields start empty, and the two ports get fixed numbers; the
            // units of the delay values are not defined in this method.
            mExportPath = ""; mSrvPortNo = 1500; mWebService = ""; mTermsAndConditions = ""; mWebPortNo = 8000; mWebCheckIPDelay = 5; mWebPingHostDelay = 1;
            // Both GUIDs start as Guid.Empty, the all-zero value, not a newly generated one.
            mWebHolderGUID = Guid.Empty;
            mWebVenueGUID = Guid.Empty;
            mInterfaceUserID = 1;
            mLatitude = 0; mLongitude = 0;
            // Each caption defaults to text equal to its own field name, such as "Child1", so a
            // screen showing that text shows a caption that was never changed.
            mChild1Text = "Child1"; mChild2Text = "Child2"; mChild3Text = "Child3";
            mReservationText1 = "ReservationText1"; mReservationText2 = "ReservationText2"; mReservationText3 = "ReservationText3"; mReservationText4 = "ReservationText4";
            mContactText1 = "ContactText1"; mContactText2 = "ContactText2";
            mUseOLDDocs = false;
            mUseHTMLInvoices = true;
            // A chained assignment gives both cancellation policies the same three-tier text, from
            // 0% more than 30 days out to 100% under 7 days. Strings are immutable, so giving one
            // of them a new value later leaves the other unchanged.
            mCancellationPolicy =
            mCancellationPolicyConference ="In the event of cancellation, the following rules shall apply:\n" + 
                                        	"More than 30 days prior to arrival : 0% cancellation fee\n" + 
											"More than 7 days prior to arrival : 50% cancellation fee\n" + 
											"Less than 7 days prior to arrival : 100% cancellation fee";
            // The deposit message keeps #amount# and #date# as literal tokens; this method does
            // not fill them in.
            mInvoiceMessage = ""; mProFormaMessage = ""; mDepositMessage = "To secure your reservation, please ensure your deposit of #amount# is paid by #date#";
            mWaitlistMessage = "Your reservation has been waitlisted. We will contact you when space becomes available"; mQuotationMessage = "";
            // Each document type gets its own default heading, and the matching Banking, Cancel
            // and Package flags on the following lines all start false.
            mInvoiceHeader = "TAX INVOICE"; mProFormaHeader = "PRO-FORMA INVOICE"; mDepositHeader = "DEPOSIT INVOICE"; mWaitlistHeader = "WAITLIST"; mQuotationHeader = "QUOTATION";
            mCalendarDisplay = "";
            // The statement flags for companies and guests are grouped with the document banking
            // flags, but they follow the same pattern: every one starts false.
            mInvoiceBanking = false; mProFormaBanking = false; mDepositBanking = false; mCompanyStatementBanking = false; mCompanyStatementCancel = false; mGuestStatementBanking = false; mGuestStatementCancel = false;
            mWaitlistBanking = false; mQuotationBanking = false;
            mInvoiceCancel = false; mProFormaCancel = false; mDepositCancel = false; mWaitlistCancel = false; mQuotationCancel = false;
            mInvoicePackage = false; mProFormaPackage = false; mDepositPackage = false; mWaitlistPackage = false; mQuotationPackage = false;
            mAllowCheckOutWithoutInvoice = true;
            mAllowSMSWebservice = false;
            mLinesToSkip = 0; mPrintStdHeader = true; mRoundAccAmnts = false;
            mAutomateTransactions = true; mAutomateTransactionsAtDayEnd = false;
            mNumberOfRooms = 1; 
            mNumberOfSites = 0; mNumberOfWorkstations = 0; mSupportType = ""; mVersion = ""; mIsRental = false; mAmountAcquired = 0; mSupportRemarks = "";
            mPromptReason = true;
            mCancelReservationWithPayments = true;
            mAllowTransEditAny = true; mAllowTransReverseAny = true; 
            mAllowInvoiceCancel = true;
            mUseProductTypeRate = true; mPromptCashup = false; mProtectReports = false;
            mInvoiceDescAcc = "Accommodation"; mInvoiceDescNonAcc = "Extras"; 
            mInvoiceSummarisePackages = true; mInvoiceExclLevyFromPackage = false; mInvoiceSummarisePackagesByDay = true; mInvoiceSummarisePackagesByPax = false;
            mInvoiceShowRateNameAcc = false; mInvoiceShowRateNameNonAcc = false;
            // The summarise and display settings are small integer codes; the accommodation and
            // non-accommodation settings share the value 2, while the display value for PayExp
            // differs at 1.
            mInvoiceSummariseAcc = 2; mInvoiceSummariseNonAcc = 2; mInvoiceSummarisePayExp=2; 
            mInvoiceDisplayAcc = 2; mInvoiceDisplayNonAcc = 2; mInvoiceDisplayPayExp = 1;
            mInvoiceStandardSummary = false;
            mInvoiceArrivalDepartDateCheck = false; mInvoiceRoomOption = false; mInvoicePerPerson = false; mInvoicePerNight = false;
            mInvoiceDetailedAccConfDesc = true;
                        
            mTentativeText = "Tentative"; mResResponsibleText = "Responsible Employee";
            mForceRateAsk = true; mActiveOutsInPOS = false; mAutoInvPostedDebtorsFromPOS = false; mSingleGroupContact = true;
            mPrintNotePad = false;
            mCommAutomate = true; mCommOnInvoice = true; mCommOnAccomOnly = true;
            mUseDebtors = true;

            mWlistAsQuotes = true;
            // The default application set comes from LanteLio.SdlSerial.defaultApps, cast to
            // Enums.ShAppTypes, so it changes with that library and not with this file.
            mVenueApps = (Enums.ShAppTypes)LanteLio.SdlSerial.defaultApps;
                        
            mMaxGuests = 0; mLocation = new List<string>(); mVenueType = ""; mSinglesFrom = 0; mDormsFrom = 0; mSharingFrom = 0;
            mChildPolicy = ""; mStarGrading = 0; mWebDescriptionShort = ""; mAttractions = ""; mEventsActivities = ""; mFacilitiesProvided = new List<string>(); mLanguagesSpoken = ""; mDirections = ""; mWebCancellationPolicy = ""; mWebCancellationPolicy2 = ""; mPetsPolicy = ""; mChildPolicy2 = "";
            mGuestIdentification = false; mHasRestaurant = false; mTattooRestriction = false;
            // Both renovation bounds read DateTime.Now separately, unlike the fixed constants
            // around them, and mRenovation starts false on the next line.
            RenovationTo = DateTime.Now; RenovationFrom = DateTime.Now;
            mInformArrivalTime = false; mRenovation = false; mPayBeforeStay = false; mSecurityDeposit = false;
            // Security-deposit fields mix string.Empty and 0, consistent with mSecurityDeposit
            // being false.
            mSecurityDepositAmount = 0; mSecurityDepositCollectMethod = string.Empty; mSecurityDepositCollectWhen = string.Empty; mSecurityDepositCollectNumDays = 0; mSecurityDepositReturnMethod = string.Empty; mSecurityDepositReturnWhen = string.Empty;

            mAirportCode = ""; mTransportPrice = 0; mBreakfastPrice = 0; mJourneyTime = ""; mTransportArranged = false; mTransportType = "";
            mDistFromAirport = ""; mAirportName = ""; mExtWebsites = new List<string>();

            mRecordInternetPayments = true; mAllowCheckOutWithBalance = false;
            mManageByInvoiceControl = false; mCMSStartMonday = true;
            mInvoiceFormat = 4; mForceTaxSelection = false; mShowSubTotals = false; mShowCustomHeader = false; mShowSummary = true; mConvertCustomDocsPDF = false;
            mGenerateAllDays = true;
            mCMSAutomateAccomChg = true; mCMSAutomateConfChg = true; mGenAccommFromRates = true;
            mContactDatabaseServer = ""; mContactDatabaseName = ""; 
            mAddressWorkAddress = ""; mAddressWorkCity = ""; mAddressWorkProv = ""; mAddressWorkCode = ""; mAddressWorkCntryID = -1;
            mAddressPostalAddress = ""; mAddressPostalCity = ""; mAddressPostalProv = ""; mAddressPostalCode= ""; mAddressPostalCntryID = -1;
            mCompanyRegNo = ""; mVATRegNo = "";
            mTelBusiness = ""; mTelAfterHours = ""; mTelMobile = ""; mTelFax = ""; mEmailManager = "";
            mAdminFirstName = ""; mAdminLastName = ""; mWebSite = "";
            mAccountID = -1;
            // Card and bank detail fields are properties or fields without the m prefix, but are
            // reset in the same way: IDs to -1 and text to empty.
            CCardTypeID = -1; CCardNumber = ""; CCardHolderName = ""; CCardCVVCode = ""; CCardExpMonth = -1; CCardExpYear = 2004;
            BankAccountTypeID = -1; BankName = ""; BankBranchName = ""; BankBranchCode = ""; BankAccountHolder = ""; BankAccountNumber = ""; BankSwiftCode = "";
            mBlockPos = false;
            mAccountNumber = ""; mCompanyName = ""; mMerchantNumber = "";
            // Mobile number, address and nationality start as enforced, and every matching Show
            // flag on the next line starts true, so no enforced online field starts hidden.
            mEnforceOnlineModeOfTravel = false; mEnforceOnlineBusinessSource = false; mEnforceOnlineMobileNo = true; mEnforceOnlineTelNo = false; mEnforceOnlineAddress = true; mEnforceOnlineNationality = true; mEnforceOnlineIDPassport = false;
            mShowOnlineModeOfTravel = true; mShowOnlineBusinessSource = true; mShowOnlineMobileNo = true; mShowOnlineTelNo = true; mShowOnlineAddress = true; mShowOnlineNationality = true; mShowOnlineIDPassport = true;
            mShowAvailability = true; mDisplayUnitsLeft = true; mAllowPayLater = false;
            mScaleEANCode = -1;
            ReviewTotalScore=0; ReviewCleanScore=0; ReviewLocationScore=0; ReviewComfortScore=0; ReviewValueScore=0;
            ShowRatePDF = false;
            mDefaultTitleID = 1; mDefaultCountryID = 223;
            mProtectInvoices = false;
            mForceCashupsBeforeDayEnd = false;
            mDayEndPaymentsByCaptureDate = true;
            mLevyHeading = "Levy";
            mSurveyActive = false; mSurveyManualControl = false;
            mEnforceOnCheckIn = true;
            mDrawStockFromMainStorage = true;
            mVenueBackupSetting = -1;
            // Uses SqlDateTime.MinValue, the smallest date SQL Server's datetime type accepts, and
            // not DateTime.MinValue, which that type cannot store.
            mLastBackupDate = SqlDateTime.MinValue.Value;
            mSmallRemarksBox = false;
            mPastelExludeSuppliersGRVs = false;
            mPastelCompanyID = -1;
            AccountingCompanyName = String.Empty;
            mAutomatedEmailMessage = "";
            mPostSummary = true;
            mPostSummaryTotals = false;

            // The Zapper settings use -1 for numeric values, including the port, and empty values
            // for the IP and GUIDs.
            ZapperMerchantID = -1;
            ZapperSiteID = -1;
            ZapperIP = String.Empty;
            ZapperPort = -1;
            ZapperToken = Guid.Empty;
            ZapperKey = Guid.Empty;
            ZapperCurrencyID = -1;
            mPayNowID = -1; mPastelGuestControlID = -1;
            mDisallowUpgrade = false;
            mRequestBackup = false;
            // The Sage credentials start as empty strings.
            mSagePassword = ""; mSageUserName = "";
            mPastelExcludePayments = true;
            mPermitInHouseCheckedOutOnly = true;
            mPermitActiveOutDayEnd = true;
            mForceDayEndDays = 0;
            mPastelExpensesCode = ""; mPastelExpensesDescription = "";
            mPastelCOSCode = ""; mPastelCOSDescription = "";
            mIndemnityText = "";
            mFixCommission = true;
            mGOSMsgCellNo = "";
            mDefaultCMSCalenderView = 1;
            // mConfInvoiceSetup and mPOSRemoteRes are created anew on each call; the POS remote
            // settings then get an empty address, port 0 and casual-sale posting turned on.
            mConfInvoiceSetup = new ConfInvoiceSetupClass();
            mPOSRemoteRes = new Structs.POSRemoteRes();
            mPOSRemoteRes.IPAddressString = ""; mPOSRemoteRes.IPPort = 0; mPOSRemoteRes.PostCasualSales = true;
            mPersonalInfoAuthText = String.Empty;
            mMarketingAuthText = String.Empty;
            // Meal windows are stored as "HH:mm:ss" strings: lunch ends at 17:59:59 and dinner
            // starts at 18:00:00, so the two meet with no gap at one-second resolution.
            mBreakfastEndTime = "10:00:00"; mLunchEndTime = "17:59:59"; mDinnerStartTime = "18:00:00"; mDinnerEndTime = "23:59:59";
            mPastelDebtorControlGuid = Guid.Empty;
            mPastelCashSaleGuid = Guid.Empty;
            mPastelAccommodationTaxItemCode = String.Empty;
            mPastelSupplierItemGuid = Guid.Empty;
            mPastelCreateItemGuid = Guid.Empty;
            mBookingComVenueName = String.Empty;
            mPastelPayoutSuppAccountID = 0;
            PayGateCompanyID = -1; PayGatePassword = String.Empty; 
            SaveCancelAsNoShow = false; 
            mAllocateSupervisorPaymentsToWaiter = false;
            mEmployeeDoNotify = false;
            mEmployeeNotifyID = -1;
            EmployeeGroupDoNotify = false;
            EmployeeNotifyGroupID = -1;
            mAutoSendAccomConfirmation = false; mAutoSendConfConfirmation = false; 
            mAutoInvoiceBanking = false; mAutoInvoicePackage = false; mAutoInvoiceCancel = false;
            mBookingcomMessage = "";
            // The confirmation document IDs start at -1, and automatic sending (next line) starts
            // off.
            mConfirmGuestDocumentID = -1; mConfirmCompanyDocumentID = -1; mConfirmGroupGuestDocumentID = -1; mConfirmGroupCompanyDocumentID = -1;
            mDoAutoSendDocs = false;
            mOnlineReservationText = ""; mManualReservationText = "";
            mCheckInEmailSubject = ""; mCheckInEmailSMSBody = "";
            mPreOrderProductsOnCheckInApp = false;
            // The currency symbol and numeric currency code are set as a pair; changing one
            // without the other leaves them describing different currencies.
            mCurrencySymbol = "R";
            mCurrencyNumber = 710;
            // Foreign currency starts off, with an empty name and ID -1.
            mActivateForeignCurrency = false;
            mForeignCurrencyName = String.Empty;
            mForeignCurrencyID = -1;
            mPreCheckInMessage = "";
            mEnforcePhotoMessage = ""; mEnforceImageMessage = "";
            mPhotoButtonText = "Take Photo"; mAttachPhotoButtonText = "Attach Image";
            mGoogleMapsPin = String.Empty;
            mEGuestMessage = "";
            mPreCheckInHTMLDocID = -1; mNightsBridgeBBID = String.Empty;
            mAutomatedNotifyEmail1 = ""; mAutomatedNotifyEmail2 = "";
            SetIntCatTaxed = true;
            // Casual and debtor invoices and pro-formas each get their own Banking, Package and
            // Cancel flags, and all twelve start false.
            mCasualInvoiceBanking = false; mCasualInvoicePackage = false; mCasualInvoiceCancel = false;
            mCasualProformaBanking = false; mCasualProformaPackage = false; mCasualProformaCancel = false;
            mDebtorInvoiceBanking = false; mDebtorInvoicePackage = false; mDebtorInvoiceCancel = false;
            mDebtorProformaBanking = false; mDebtorProformaPackage = false; mDebtorProformaCancel = false;
            mGoogleHotelPropertyName = "";
            mGoogleHotelActivated = false;
            mGoogleHotelLinked = false;
            // The Pastel delivery, supplier discount and deposit fields below follow one pattern:
            // codes and descriptions empty, IDs -1 and GUIDs Guid.Empty.
            PastelDeliveryCode = String.Empty;
            PastelDeliveryDescription = String.Empty;
            PastelDeliveryID = -1;
            PastelDeliveryGuid = Guid.Empty;
            PastelSupDiscCode = String.Empty;
            PastelSupDiscDescription = String.Empty;
            PastelSupDiscID = -1;
            PastelSupDiscGuid = Guid.Empty;
            PastelDepositID = -1;
            PastelRCDepositID = -1;
            PastelRCDepositCode = String.Empty;
            PastelRCDepositDescription = String.Empty;
            AccountingAnalysisTypeID = String.Empty;
            AccAnalysisTypeDescription = String.Empty;
            PastelPurchasesTaxItemCode = String.Empty;
            // All three mapping flags start true.
            MapByCategory = true;
            MapBySubCategory = true;
            MapRevCentres = true;
            PastelDepositGuid = Guid.Empty;
            // The auto-logout value starts at 30; its time unit is not defined here.
            mAutoLogoutTime = 30;
            PostPaymentsSummary = true;
            SupplierPrefix = "";
            // Both SMS confirmation flags start false, and mSMSConfNumbers starts empty.
            mSendGuestConfirmationSMS = false; mSendVenueConfirmationSMS = false;
            mSMSConfNumbers = String.Empty;

        }
    }
}
