/*
 * Writes one venue's settings to the SdVenues table and keeps a few related rows in step within
 * the same database transaction. doSave builds one long SQL text from the instance fields: an
 * INSERT with an explicit column list when isNew is true, otherwise an UPDATE keyed on mVenueID.
 * Dates and the currency values go in as named parameters, bound after the command is created.
 * After the venue row it saves the conference invoice setup, may clear product Pastel mappings,
 * copies the contact labels to the shared venue table and renames the linked SdAccounts row, then
 * commits. It also refreshes the cached active venue, and logs and rethrows any failure with the
 * VenueID added.
 */
#region -- uses --

using System;
using System.Globalization;

using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

using SBase;
using CurrencyCodes;

#endregion

namespace BelraBex
{
    public partial class SdlVenueInfo
    {
        /// <summary>
        /// Returns true only when the INSERT or UPDATE reports exactly one affected row. It returns
        /// false before touching the database when a new venue has a venueID of zero or less, and
        /// false when the statement affects no rows. Database errors do not produce false: they are
        /// logged and rethrown wrapped in a new Exception. For updates the venueID argument is
        /// ignored and the row is found through the mVenueID already held by the instance.
        /// </summary>
        private bool doSave(int venueID, bool isNew)
        {
            // Starts false and becomes true only through the row-count check after the main
            // statement runs, so every early or failed path reports false.
            bool _ok = false;
            // If both gratuity flags are off, RES gratuities are switched on before anything is
            // written. A venue with false/false is therefore saved as RES=true, POS=false. Only
            // the UPDATE branch lists the ManagePOSGratuities and ManageRESGratuities columns, so
            // on an insert this default changes only the in-memory value until a later update
            // saves it.
            if ((!mManageRESGratuities) && (!mManagePOSGratuities))
            {
                mManageRESGratuities = true;// default for legacy venues
            }
            // sqlstr is reused for up to four statements in turn: the venue INSERT or UPDATE, the
            // optional mapping DELETE, the shared contact update and the account update. tmpStr
            // holds each comma-joined list (locations, facilities, external websites) before it is
            // quoted.
            String sqlstr, tmpStr;
            // Chooses between the INSERT and the UPDATE forms. Both end up in sqlstr and share the
            // same parameter placeholders, so the binding code further down serves either form
            // unchanged.
            if (isNew)
            {
                // Rejects a non-positive id before any state changes, so mVenueID keeps its old
                // value and no SQL is built. The caller supplies the key because the VALUES list
                // writes VenueID explicitly.
                if (venueID <= 0) return false;
                // The id is stored on the instance before the SQL is built. The first VALUES entry
                // reads it, and the error message in the outer catch reports it.
                mVenueID = venueID;
                // The INSERT names its columns explicitly, and the VALUES part built below must
                // list exactly one value per column in the same order. Adding, removing or moving
                // a column here without the matching change in the values shifts every later value
                // into the wrong column, or makes the counts differ so the statement fails.
                sqlstr = "INSERT INTO SdVenues (VenueID,AccountID,TimeArrive,TimeDepart,DepositPercentage,DepositDays,RoundAccAmnts,ExpiryValue,MayRun,CurrencySymbol,NumberOfRooms,NumberOfSites,NumberOfWorkstations,SupportType,Version,IsRental,AmountAcquired,SupportRemarks,AllocationDays,ForceDeposit,ForceDepositPayment,CommAutomate,CommOnInvoice,CommOnAccomOnly,TomsaPercentage,TomsaDisplay,YearEnd,PastelCatagory";
                // Continues the column list. Every segment after the first starts with its own
                // comma because the previous segment ends without one. ReserSkin comes right after
                // PastelCatagory and matches the conditional skin value below.
                sqlstr += ",ReserSkin,ExportPath,Child1Text,Child2Text,Child3Text,UserLabel,UserField1Label,UserField2Label,UserField3Label,ContactText1,ContactText2,LinesToSkip,PrintStdHeader,AutomateTransactions,RateIncludeTomsa,Logo_ImageID,Brochure_ImageID,Map_ImageID,Watermark_ImageID,PromptReason,CancelResWithPayments,AllowTransEditAny,AllowTransReverseAny,AllowInvoiceCancel,UseProductTypeRate,PromptCashup,ProtectReports,InvoiceExclLevyFromPackage,InvoiceSummariseAcc,InvoiceShowRateNameAcc,RateNameID,Reservation_RateNameID";
                // This segment ends with "MaxGuests," including the trailing comma, which is why
                // the next segment starts directly with Location and no leading comma.
                sqlstr += ",PastelDebtorControlAccount,PastelGuestControlAccount,WebService,WebPortNo,WebCheckIPDelay,WebPingHostDelay,WebCGUIDno,WebVGUIDno,WebDescription,TimeDayEnd,ShowUserTasks,IsLite,BOSinRES,ResetReserColor,ConfDepositPercentage,ConfDepositDays,ConfPaymentPercentage,ConfPaymentDays,SrvPortNo,Latitude,Longitude,InvoiceShowRateNameNonAcc,IsTrail,BOSinCMS,SuppOpt1,Int_UserID,TentativeText,ResResponsibleText,ForceRateAsk,ActiveOutsInPOS,PrintNotePad,UseDebtors,WlistAsQuotes,DepositDateType,DepositAccType,DepositLessComm,VenueSupport,UseOLDDocs,UseHTMLInvoices,CancellationPolicy,InvoiceMessage,ProFormaMessage,DepositMessage,WaitlistMessage,QuotationMessage,InvoiceHeader,ProFormaHeader,DepositHeader,WaitlistHeader,QuotationHeader,InvoiceBanking,ProFormaBanking,DepositBanking,WaitlistBanking,QuotationBanking,InvoiceCancel,ProFormaCancel,DepositCancel,WaitlistCancel,QuotationCancel,CheckOutWithoutInvoice,AllowSMSWebservice,InvoiceSummariseNonAcc,InvoiceDisplayAcc,WordTemplate,EnforceContactText1,EnforceContactText2,EnforceBussinessSource,EnforceCarReg1,EnforceEmail,EnforceFax,EnforceFname,EnforceLname,EnforceMobile,EnforceNationality,EnforceReason,EnforceReservationText1,EnforceReservationText2,EnforceReservationText3,EnforceReservationText4,EnforceType,EnforceVoucherNumber,EnforceTelNo,InvoiceDisplayNonAcc,InvoiceDescAcc,InvoiceDescNonAcc,MaxGuests,";
                // Location, FacilitiesProvided and ExtWebsites in this segment each receive one
                // string built by joining an in-memory list. LastBackupDate is filled from the
                // @LastBackupDate parameter rather than from literal text.
                sqlstr += "Location,VenueType,SinglesFrom,DormsFrom,SharingFrom,ChildPolicy,StarGrading,WebDescriptionShort,Attractions,EventsActivities,FacilitiesProvided,LanguagesSpoken,Directions,WebCancellationPolicy,DistFromAirport,AirportName,ExtWebsites,Main_ImageID,Small_ImageID,Rooms_ImageID,Facilities_ImageID,PrimaryTaxCode,LongStayTaxCode,GDCCharacter,InvoiceSummarisePackages,InvoiceDisplayPayExp,InvoiceSummarisePayExp,RecordInternetPayments,AllowCheckOutWithoutPayments,CMSTimeArrive,CMSTimeDepart,InvoiceDetailedConfAccDesc,CMSStartMonday,InvoiceFormat,ForceTaxSelection,ShowSubTotals,ShowCustomHeader,AutomateTransactionsAtDayEnd,GenerateAllDays,DepositAccomOnly,ConfDepositAccomConfOnly,InvoiceSummarisePackagesByDay,GenAccommFromRates,ContactDatabaseServer,ContactDatabaseName,AddressWorkAddress,AddressWorkCity,AddressWorkProv,AddressWorkCode,AddressWorkCntryID,AddressPostalAddress,AddressPostalCity,AddressPostalProv,AddressPostalCode,AddressPostalCntryID,CompanyRegNo,VATRegNo,TelBusiness,TelAfterHours,TelFax,EmailManager,WebSite,CCardTypeID,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,BankAccountTypeID,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,AccountNumber,CompanyName,MerchantNumber,EnforceOnlineModeOfTravel,EnforceOnlineBusinessSource,DefaultCountryID,DefaultTitleID,ProtectInvoices,ForceCashupsBeforeDayEnd,DayEndPaymentsByCaptureDate,ShowSummary,LevyHeading,SurveyActive,SurveyManualControl,EnforceOnCheckIn,DrawStockFromMainStorage,BackupSetting,LastBackupDate,EnforceProvinceState,InvSummarisePackagesByReservation,InvoiceSummarisePOSTrans,BirthdayMessage,BirthdayEmailSubject,AnniversaryMessage,AnniversaryEmailSubject,SmallRemarks,ConvertCustomDocsPDF,Name,ManageByInvoiceControl,ZeroRatedTaxCode,StandardAccommodationTaxCode,BadDebtTaxCode,AccountingSystemType,PastelGLSupplierCode,PastelGLSupplierDescription,PastelGLDepositCode,PastelGLDepositDescription,PastelSupplierTaxID,PastelCompanyID,AutomatedEmailMessage,PastelExludeSuppliersGRVs,PostSummary,PayNowID,DisallowUpgrade,SageUserName,SagePassword,PastelExcludePayments,PermitInHouseCheckedOutOnly,IndemnityText,CMSAutomateAccomChg,CMSAutomateConfChg,RequestBackup,ActivateForeignCurrency,AlternativeCurrencyName,FixCommission";
                // The five package flags follow FixCommission here. The UPDATE branch places them
                // elsewhere, which does no harm there because SET assignments are matched by name,
                // but in this INSERT the position is what counts.
                sqlstr += ",InvoicePackage,ProFormaPackage,DepositPackage,WaitlistPackage,QuotationPackage";
                // RenovationFrom, RenovationTo, CurrencyNumber and ForeignCurrencyID in this
                // segment receive parameters rather than literal text. Their VALUES positions hold
                // the matching @ names.
                sqlstr += ",ReplicateOptionsMaster,ReplicateOptionsSlave1,ReplicateOptionsSlave2,CancellationPolicyConference,AdminFirstName,AdminLastName,WebCancellationPolicy2,PetsPolicy,ChildPolicy2,GuestIdentification,InformArrivalTime,Renovation,PayBeforeStay,SecurityDeposit,SecurityDepositAmount,AirportCode,TransportPrice,JourneyTime,TransportArranged,TransportType,TattooRestriction,RenovationFrom,RenovationTo,HasRestaurant,BreakfastPrice,ReportServers,Conference_RateNameID,DefaultCMSCalenderView,EnforceOnlineMobileNo,EnforceOnlineTelNo ,EnforceOnlineAddress ,EnforceOnlineNationality ,ShowOnlineModeOfTravel,ShowOnlineBusinessSource,ShowOnlineMobileNo,ShowOnlineTelNo ,ShowOnlineAddress ,ShowOnlineNationality ,Scale_EAN_Code,ProformaFormat,QuotationFormat,WaitlistFormat,DepositFormat,WordInvoiceTemplate,WordProformaTemplate,WordDepositTemplate,WordQuotationTemplate,WordWaitlistTemplate,CalendarDisplay,ServerNo,SingleGroupContact,PastelExpensesCode,PermitActiveOutDayEnd,ForceDayEndDays,PastelExpensesDescription,PastelCOSCode,PastelCOSDescription,POSRemoteResPostCasualSales,PersonalInfoAuthText,MarketingAuthText,InvoiceSummarisePackagesByPax,AutoCancelReservations,BreakfastEndTime,LunchEndTime,DinnerStartTime,DinnerEndTime ,PostSummaryTotals,PastelDebtorControlGuid,PastelCashSaleGuid,PastelAccommodationTaxItemCode,PastelSupplierItemGuid,PastelCreateItemGuid,BookingComVenueName,SecurityDepositCollectMethod,SecurityDepositCollectWhen,SecurityDepositCollectNumDays,SecurityDepositReturnMethod,SecurityDepositReturnWhen,EnforceOnlineIDPassport,ShowOnlineIDPassport,PastelPayoutSuppAccountID,ShowRatePDF,PayGateCompanyID,PayGatePassword,ZapperMerchantID,ZapperIP,ZapperPort,ZapperToken,ZapperKey,ZapperCurrencyID,ZapperSiteID,AllocateSupervisorPaymentsToWaiter,ReviewTotalScore,ReviewCleanScore,ReviewLocationScore,ReviewComfortScore,ReviewValueScore,EmployeeDoNotify,EmployeeNotifyID,AutoSendAccomConfirmation,AutoSendConfConfirmation,AutoInvoiceBanking,AutoInvoicePackage,AutoInvoiceCancel,BookingcomMessage,ConfirmGuestDocumentID,ConfirmCompanyDocumentID,ConfirmGroupGuestDocumentID,ConfirmGroupCompanyDocumentID,DoAutoSendDocs,OnlineReservationText,ManualReservationText,SaveCancelAsNoShow,CheckInEmailSubject,CheckInEmailSMSBody,CurrencyNumber,ForeignCurrencyID,PreOrderProductsOnCheckInApp,PreCheckInMessage,EnforcePhotoMessage,EnforceImageMessage,PhotoButtonText,AttachPhotoButtonText,AccountingCompanyName,EmployeeGroupDoNotify,EmployeeNotifyGroupID,SetIntCatTaxed,CasualInvoiceBanking,CasualInvoicePackage,CasualInvoiceCancel,CasualProformaBanking,CasualProformaPackage,CasualProformaCancel,DebtorInvoiceBanking,DebtorInvoicePackage,DebtorInvoiceCancel,DebtorProformaBanking,DebtorProformaPackage,DebtorProformaCancel,DisplayUnitsLeft,TelMobile,AutoInvPostedDebtorsFromPOS"
                               + ",PastelDeliveryCode"
                               + ",PastelDeliveryDescription"
                               + ",PastelSupDiscCode"
                               + ",PastelSupDiscDescription"
                               + ",PostPaymentsSummary"
                               + ",SupplierPrefix"
                               + ",PastelRCDepositCode"
                               + ",PastelRCDepositDescription"
                               + ",CompanyStatementBanking"
                               + ",CompanyStatementCancel"
                               + ",GuestStatementBanking"
                               + ",GuestStatementCancel"
                               + ",AccountingAnalysisTypeID"
                               + ",AccAnalysisTypeDescription"
                               + ",MapByCategory"
                               + ",MapBySubCategory"
                               + ",MapRevCentres"
                               + ") VALUES (";
                // The values start here, in column-list order: VenueID first, taken from mVenueID
                // as just set, then AccountID.
                sqlstr += SBase.Utils.SQLSetIdStr(mVenueID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mAccountID) + ",";
                // The time strings are trimmed before quoting, so stray spaces around an entered
                // time are not stored.
                sqlstr += SBase.Utils.SQLString(mTimeArrive.Trim(), false) + ",";
                sqlstr += SBase.Utils.SQLString(mTimeDepart.Trim(), false) + ",";
                // The invariant culture forces a '.' decimal separator. On a machine whose culture
                // uses a comma, 12.5 would otherwise become "12,5", which the SQL parser reads as
                // two values, so every later value would shift one column.
                sqlstr += mDepositPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                // The value is written with the plain ToString, unlike the percentage above, which
                // is formatted with the invariant culture.
                sqlstr += mDepositDue.ToString() + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mRoundAccAmnts) + ",";
                sqlstr += SBase.Utils.SQLString(mExpiryValue.Trim(), false) + ",";
                // The cast writes the numeric value of mVenueApps into MayRun instead of any name
                // its ToString might produce.
                sqlstr += ((int)mVenueApps).ToString() + ",";
                // A placeholder, not a literal. The symbol is bound later from the currency code
                // table using mCurrencyNumber, so the stored symbol follows the stored currency
                // number.
                sqlstr += "@CurrencySymbol" + ",";
                sqlstr += mNumberOfRooms.ToString() + ",";
                sqlstr += mNumberOfSites.ToString() + ",";
                sqlstr += mNumberOfWorkstations.ToString() + ",";
                sqlstr += SBase.Utils.SQLString(mSupportType.Trim(), false) + ",";
                sqlstr += SBase.Utils.SQLString(mVersion.Trim(), false) + ",";
                // The INSERT reads the IsRental property here, while the UPDATE reads the
                // mIsRental field directly. A change to one must be checked against the other.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(IsRental) + ",";
                // Uses the invariant culture for the same separator reason as the percentages, so
                // the amount stays a single value in the list.
                sqlstr += mAmountAcquired.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += SBase.Utils.SQLString(mSupportRemarks.Trim(), false) + ",";
                // The AllocationDays column takes mAllocDays.
                sqlstr += mAllocDays.ToString() + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceDeposit) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceDepositPayment) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommAutomate) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommOnInvoice) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommOnAccomOnly) + ",";
                // Invariant formatting again: a percentage such as 1.5 stays "1.5" in every
                // culture.
                sqlstr += mTomsaPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mTomsaDisplay) + ",";
                // YearEnd and PastelCatagory below are written with the plain ToString.
                sqlstr += mYearEnd.ToString() + ",";
                // This value has no trailing comma, because both skin branches below begin with
                // their own comma. Anything added between here and ReserSkin must keep that
                // pattern.
                sqlstr += mPastelCategory.ToString();
                // The skin value is 1 for Skin1, otherwise the column default is used.
                if (mSkinType == Enums.SkinTypes.Skin1)
                {
                    // Skin1 stores ReserSkin as 1.
                    sqlstr += ",1"; //reserskin
                }
                else
                {
                    // Any other skin uses the SQL DEFAULT keyword, so the column's own default
                    // applies instead of a value from this object.
                    sqlstr += ",DEFAULT"; //reserskin
                }
                // Starts with a comma to close the ReserSkin value from either branch above, then
                // continues with ExportPath.
                sqlstr += "," + SBase.Utils.SQLString(mExportPath.Trim(), false) + ",";
                sqlstr += SBase.Utils.SQLString(mChild1Text.Trim(), false) + ",";
                sqlstr += SBase.Utils.SQLString(mChild2Text.Trim(), false) + ",";
                sqlstr += SBase.Utils.SQLString(mChild3Text.Trim(), false) + ",";
                // The four reservation label texts go into UserLabel, UserField1Label,
                // UserField2Label and UserField3Label in that order, so mReservationText1 maps to
                // UserLabel, not to UserField1Label.
                sqlstr += SBase.Utils.SQLString(mReservationText1, false) + ",";
                sqlstr += SBase.Utils.SQLString(mReservationText2, false) + ",";
                sqlstr += SBase.Utils.SQLString(mReservationText3, false) + ",";
                sqlstr += SBase.Utils.SQLString(mReservationText4, false) + ",";
                // ContactText1 and ContactText2 are written here for this venue. When the contact
                // database is shared, they are also copied to every venue row in the shared table
                // after the main statement.
                sqlstr += SBase.Utils.SQLString(mContactText1, false) + ",";
                sqlstr += SBase.Utils.SQLString(mContactText2, false) + ",";
                // LinesToSkip uses the plain ToString, like the other whole-number settings.
                sqlstr += mLinesToSkip.ToString() + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPrintStdHeader) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutomateTransactions) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mRateIncludeTomsa) + ",";
                // The four image references (logo, brochure, map, watermark) go through the id
                // helper, as do the other *_ImageID columns further down.
                sqlstr += SBase.Utils.SQLSetIdStr(mLogoImageID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mBrochureImageID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mMapImageID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mWatermarkImageID) + ",";
                // The run of boolean flags from here to UseProductTypeRate each go through
                // SQLBoolean, which produces the SQL form of a bool that the handler expects.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPromptReason) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCancelReservationWithPayments) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowTransEditAny) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowTransReverseAny) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowInvoiceCancel) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseProductTypeRate) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPromptCashup) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mProtectReports) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceExclLevyFromPackage) + ",";
                sqlstr += mInvoiceSummariseAcc.ToString() + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceShowRateNameAcc) + ",";
                // RateNameID takes the default rate name and Reservation_RateNameID the default
                // reservation rate name. The column names do not carry the word Default.
                sqlstr += SBase.Utils.SQLSetIdStr(mDefaultRateNameID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mDefaultReservationRateNameID) + ",";
                // The Pastel control accounts and the web service string go through the
                // SBase.Utils string helper with its flag set to true, as most free-text settings
                // do.
                sqlstr += SBase.Utils.SQLString(mPastelDebtorControlAccount, true) + ",";
                sqlstr += SBase.Utils.SQLString(mPastelGuestControlAccount, true) + ",";
                sqlstr += SBase.Utils.SQLString(mWebService, true) + ",";
                // The port and the two delay values go through the id helper, as ids do.
                sqlstr += SBase.Utils.SQLSetIdStr(mWebPortNo) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mWebCheckIPDelay) + ",";
                // The text added here ends with ",'" so it opens the quote for the GUID on the
                // next line. The GUID lines that follow must keep their closing quotes in step.
                sqlstr += SBase.Utils.SQLSetIdStr(mWebPingHostDelay) + ",'";
                // The holder GUID is written from its ToString text between hand-placed single
                // quotes, not through a string helper. The next line closes this quote and opens
                // the one for the venue GUID.
                sqlstr += mWebHolderGUID.ToString() + "','";
                // Closes the venue GUID quote and then the comma, leaving the list ready for the
                // next plain value.
                sqlstr += mWebVenueGUID.ToString() + "',";
                // The WebDescription column takes mTermsAndConditions. The UPDATE branch writes
                // the same mapping.
                sqlstr += SBase.Utils.SQLString(mTermsAndConditions, true) + ",";
                sqlstr += SBase.Utils.SQLString(mTimeDayEnd, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowUserTasks) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsLite) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mBOSinRES) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mResetReserColor) + ",";
                // The conference deposit and payment percentages use the invariant culture. The
                // matching day counts use the plain ToString.
                sqlstr += mConfDepositPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += mConfDepositDue.ToString() + ",";
                sqlstr += mConfPaymentPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += mConfPaymentDue.ToString() + ",";
                // SrvPortNo is written as a plain number, unlike WebPortNo above, which goes
                // through the id helper.
                sqlstr += mSrvPortNo.ToString() + ",";
                // Coordinates use the invariant culture so a value such as -33.92 keeps its dot
                // and stays one value in the list.
                sqlstr += mLatitude.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += mLongitude.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceShowRateNameNonAcc) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTrail) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mBOSinCMS) + ",";
                // The SuppOpt1 column takes mHasSupport1.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasSupport1) + ",";
                // Int_UserID takes the interface user id through the id helper.
                sqlstr += SBase.Utils.SQLSetIdStr(mInterfaceUserID) + ",";
                sqlstr += SBase.Utils.SQLString(mTentativeText, true) + ",";
                sqlstr += SBase.Utils.SQLString(mResResponsibleText, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceRateAsk) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mActiveOutsInPOS) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPrintNotePad) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseDebtors) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mWlistAsQuotes) + ",";
                // The two deposit type settings are written as plain numbers with ToString.
                sqlstr += mDepositDateType.ToString() + ",";
                sqlstr += mDepositAccType.ToString() + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositLessComm) + ",";
                sqlstr += SBase.Utils.SQLString(mVenueSupport, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseOLDDocs) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseHTMLInvoices) + ",";
                // The document messages and headers from here go through Tables.SQLString, which
                // also receives the table and column name; the plain SBase.Utils helper does not.
                // The same calls are used in the UPDATE branch.
                sqlstr += Tables.SQLString("SdVenues", "CancellationPolicy", mCancellationPolicy, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "InvoiceMessage", mInvoiceMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "ProFormaMessage", mProFormaMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "DepositMessage", mDepositMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "WaitlistMessage", mWaitlistMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "QuotationMessage", mQuotationMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "InvoiceHeader", mInvoiceHeader, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "ProFormaHeader", mProFormaHeader, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "DepositHeader", mDepositHeader, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "WaitlistHeader", mWaitlistHeader, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "QuotationHeader", mQuotationHeader, true) + ",";
                // The banking flags, and the cancel flags after them, follow the order Invoice,
                // ProForma, Deposit, Waitlist, Quotation, which matches their columns in the list.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceBanking) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mProFormaBanking) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositBanking) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mWaitlistBanking) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mQuotationBanking) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceCancel) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mProFormaCancel) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositCancel) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mWaitlistCancel) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mQuotationCancel) + ",";
                // The CheckOutWithoutInvoice column takes mAllowCheckOutWithoutInvoice.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowCheckOutWithoutInvoice) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowSMSWebservice) + ",";
                // InvoiceSummariseNonAcc and InvoiceDisplayAcc are stored as numbers through
                // ToString.
                sqlstr += mInvoiceSummariseNonAcc.ToString() + ",";
                sqlstr += mInvoiceDisplayAcc.ToString() + ",";
                // WordTemplate is stored through the id helper, so it is handled as a reference
                // rather than as text.
                sqlstr += SBase.Utils.SQLSetIdStr(mWordTemplate) + ",";
                // The eighteen Enforce* flags from here run in the same order as their columns,
                // from EnforceContactText1 to EnforceTelNo.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceContactText1) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceContactText2) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceBussinessSource) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceCarReg1) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceEmail) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceFax) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceFname) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceLname) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceMobile) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceNationality) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReason) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText1) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText2) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText3) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText4) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceType) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceVoucherNumber) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceTelNo) + ",";
                // InvoiceDisplayNonAcc is written as a number, between the last Enforce flag and
                // the two description strings.
                sqlstr += mInvoiceDisplayNonAcc.ToString() + ",";
                sqlstr += SBase.Utils.SQLString(mInvoiceDescAcc, true) + ",";
                sqlstr += SBase.Utils.SQLString(mInvoiceDescNonAcc, true) + ",";
                // MaxGuests ends the third column segment. The next value must be Location, to
                // match the column list, which also starts a new segment there.
                sqlstr += SBase.Utils.SQLSetIdStr(mMaxGuests) + ",";
                // arrays and strings
                tmpStr = "";
                // Joins the location entries, adding a comma after each. For {"North","Coast"}
                // this gives "North,Coast,". A null entry adds only its comma, because string
                // concatenation treats null as empty.
                foreach (String s in mLocation) tmpStr += s + ",";
                // Drops the final comma, so "North,Coast," becomes "North,Coast". An empty list
                // leaves an empty string, since the length test skips the Substring that would
                // otherwise run with length -1.
                if (tmpStr.Length >= 1) tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                // The joined locations are stored as one quoted string, followed by VenueType
                // through the table-aware helper.
                sqlstr += SBase.Utils.SQLString(tmpStr, false) + "," + Tables.SQLString("SdVenues", "VenueType", mVenueType, true) + ",";
                // The three "from" prices share one line and go in the order singles, dorms,
                // sharing, each with the invariant culture, matching SinglesFrom, DormsFrom,
                // SharingFrom in the columns.
                sqlstr += mSinglesFrom.ToString(CultureInfo.InvariantCulture) + "," + mDormsFrom.ToString(CultureInfo.InvariantCulture) + "," + mSharingFrom.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += Tables.SQLString("SdVenues", "ChildPolicy", mChildPolicy, true) + ",";
                // StarGrading goes through the id helper.
                sqlstr += SBase.Utils.SQLSetIdStr(mStarGrading) + ",";
                // The INSERT reads the WebDescriptionShort property, while the UPDATE reads the
                // mWebDescriptionShort field.
                sqlstr += Tables.SQLString("SdVenues", "WebDescriptionShort", WebDescriptionShort, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "Attractions", mAttractions, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "EventsActivities", mEventsActivities, true) + ",";
                tmpStr = "";
                // Facilities are joined the same way as locations: {"Pool","Spa"} becomes
                // "Pool,Spa" after the trailing comma is removed.
                foreach (String s in mFacilitiesProvided) tmpStr += s + ",";
                if (tmpStr.Length >= 1) tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                // LanguagesSpoken is a single value passed straight to the helper, not a joined
                // list like the facilities before it.
                sqlstr += SBase.Utils.SQLString(tmpStr, false) + "," + Tables.SQLString("SdVenues", "LanguagesSpoken", mLanguagesSpoken, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "Directions", mDirections, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "WebCancellationPolicy", mWebCancellationPolicy, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "DistFromAirport", mDistFromAirport, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AirportName", mAirportName, true) + ",";
                tmpStr = "";
                // External websites use the same join and trim, so a single entry is stored
                // without any comma.
                foreach (String s in mExtWebsites) tmpStr += s + ",";
                if (tmpStr.Length >= 1) tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                sqlstr += SBase.Utils.SQLString(tmpStr, false) + ",";
                // The four extra image ids follow ExtWebsites in the order main, small, rooms,
                // facilities.
                sqlstr += SBase.Utils.SQLSetIdStr(mMainImageID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mSmallImageID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mRoomsImageID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mFacilitiesImageID) + ",";
                // The two tax codes are written with the plain ToString.
                sqlstr += mPrimaryTaxCode.ToString() + ",";
                sqlstr += mLongStayTaxCode.ToString() + ",";
                // GDCCharacter is read through its property and passed with the helper flag set to
                // false, the same way the UPDATE does.
                sqlstr += Tables.SQLString("SdVenues", "GDCCharacter", GDCCharacter, false) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackages) + ",";
                // The pay/expense display and summarise settings are written as numbers, not
                // booleans.
                sqlstr += mInvoiceDisplayPayExp.ToString() + ",";
                sqlstr += mInvoiceSummarisePayExp.ToString() + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mRecordInternetPayments) + ",";
                // The AllowCheckOutWithoutPayments column takes mAllowCheckOutWithBalance.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowCheckOutWithBalance) + ",";
                // The conference arrival and departure times are trimmed and quoted, the same way
                // TimeArrive and TimeDepart are.
                sqlstr += SBase.Utils.SQLString(mCMSTimeArrive.Trim(), false) + ",";
                sqlstr += SBase.Utils.SQLString(mCMSTimeDepart.Trim(), false) + ",";
                // The InvoiceDetailedConfAccDesc column takes mInvoiceDetailedAccConfDesc. The
                // words in the names come in a different order.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceDetailedAccConfDesc) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCMSStartMonday) + ",";
                // InvoiceFormat goes through the id helper, like the other *Format columns written
                // later.
                sqlstr += SBase.Utils.SQLSetIdStr(mInvoiceFormat) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceTaxSelection) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowSubTotals) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowCustomHeader) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutomateTransactionsAtDayEnd) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mGenerateAllDays) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositAccomOnly) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mConfDepositAccomConfOnly) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackagesByDay) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mGenAccommFromRates) + ",";
                // The contact database server and name, and the address, phone, banking and card
                // text fields that follow, all go through the table-aware string helper.
                sqlstr += Tables.SQLString("SdVenues", "ContactDatabaseServer", mContactDatabaseServer, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "ContactDatabaseName", mContactDatabaseName, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressWorkAddress", mAddressWorkAddress, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressWorkCity", mAddressWorkCity, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressWorkProv", mAddressWorkProv, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressWorkCode", mAddressWorkCode, true) + ",";
                // Country references for the work and postal addresses go through the id helper,
                // in between the text address parts.
                sqlstr += SBase.Utils.SQLSetIdStr(mAddressWorkCntryID) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressPostalAddress", mAddressPostalAddress, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressPostalCity", mAddressPostalCity, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressPostalProv", mAddressPostalProv, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AddressPostalCode", mAddressPostalCode, true) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mAddressPostalCntryID) + ",";
                sqlstr += Tables.SQLString("SdVenues", "CompanyRegNo", mCompanyRegNo, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "VATRegNo", mVATRegNo, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "TelBusiness", mTelBusiness, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "TelAfterHours", mTelAfterHours, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "TelFax", mTelFax, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "EmailManager", mEmailManager, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "WebSite", mWebSite, true) + ",";
                // The card type, expiry month and expiry year go through the id helper. The card
                // number, holder and CVV go through the string helper.
                sqlstr += SBase.Utils.SQLSetIdStr(mCCardTypeID) + ",";
                sqlstr += Tables.SQLString("SdVenues", "CCardNumber", mCCardNumber, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "CCardHolderName", mCCardHolderName, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "CCardCVVCode", mCCardCVVCode, true) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mCCardExpMonth) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mCCardExpYear) + ",";
                // The bank account type is an id. The bank name, branch and account details that
                // follow are strings.
                sqlstr += SBase.Utils.SQLSetIdStr(mBankAccountTypeID) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BankName", mBankName, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BankBranchName", mBankBranchName, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BankBranchCode", mBankBranchCode, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BankAccountHolder", mBankAccountHolder, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BankAccountNumber", mBankAccountNumber, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BankSwiftCode", mBankSwiftCode, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AccountNumber", mAccountNumber, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "CompanyName", mCompanyName, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "MerchantNumber", mMerchantNumber, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineModeOfTravel) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineBusinessSource) + ",";
                // Default country and title are written as ids.
                sqlstr += SBase.Utils.SQLSetIdStr(mDefaultCountryID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mDefaultTitleID) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mProtectInvoices) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceCashupsBeforeDayEnd) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDayEndPaymentsByCaptureDate) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowSummary) + ",";
                // LevyHeading goes through the table-aware helper with its flag set to false, like
                // GDCCharacter.
                sqlstr += Tables.SQLString("SdVenues", "LevyHeading", mLevyHeading, false) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mSurveyActive) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mSurveyManualControl) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnCheckIn) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDrawStockFromMainStorage) + ",";
                // BackupSetting is followed by the @LastBackupDate placeholder and a comma. The
                // date is bound later with its time part removed.
                sqlstr += SBase.Utils.SQLSetIdStr(mVenueBackupSetting) + ",@LastBackupDate,";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceProvinceState) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackagesByReservation) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePOSTrans) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BirthdayMessage", mBirthdayMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "BirthdayEmailSubject", mBirthdayEmailSubject, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AnniversaryMessage", mAnniversaryMessage, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AnniversaryEmailSubject", mAnniversaryEmailSubject, true) + ",";
                // The SmallRemarks column takes mSmallRemarksBox.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mSmallRemarksBox) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mConvertCustomDocsPDF) + ",";
                // The venue Name stored here is also copied to the linked SdAccounts row after
                // this statement runs.
                sqlstr += Tables.SQLString("SdVenues", "Name", mName, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mManageByInvoiceControl) + ",";
                // Three more tax codes are written with the plain ToString.
                sqlstr += mZeroRatedTaxCode.ToString() + ",";
                sqlstr += mStandardAccommodationTaxCode.ToString() + ",";
                sqlstr += mBadDebtTaxCode.ToString() + ",";
                // AccountingSystemType takes mAccountingSystem through the id helper.
                sqlstr += SBase.Utils.SQLSetIdStr(mAccountingSystem) + ",";
                sqlstr += SBase.Utils.SQLString(mPastelGLSupplierCode, true) + ",";
                sqlstr += SBase.Utils.SQLString(mPastelGLSupplierDescription, true) + ",";
                sqlstr += SBase.Utils.SQLString(mPastelGLDepositCode, true) + ",";
                sqlstr += SBase.Utils.SQLString(mPastelGLDepositDescription, true) + ",";
                // The Pastel supplier tax and company references go through the id helper.
                sqlstr += SBase.Utils.SQLSetIdStr(mPastelSupplierTaxID) + ",";
                sqlstr += SBase.Utils.SQLSetIdStr(mPastelCompanyID) + ",";
                sqlstr += Tables.SQLString("SdVenues", "AutomatedEmailMessage", mAutomatedEmailMessage, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPastelExludeSuppliersGRVs) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPostSummary) + ",";
                // PayNowID goes through the id helper, while PayGateCompanyID further down turns
                // values of zero or less into NULL itself.
                sqlstr += SBase.Utils.SQLSetIdStr(mPayNowID) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisallowUpgrade) + ",";
                sqlstr += Tables.SQLString("SdVenues", "SageUserName", mSageUserName, true) + ",";
                sqlstr += Tables.SQLString("SdVenues", "SagePassword", mSagePassword, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPastelExcludePayments) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPermitInHouseCheckedOutOnly) + ",";
                // IndemnityText goes through the SBase.Utils helper, not the table-aware one.
                sqlstr += SBase.Utils.SQLString(mIndemnityText, true) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCMSAutomateAccomChg) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mCMSAutomateConfChg) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mRequestBackup) + ",";
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mActivateForeignCurrency) + ",";
                // The AlternativeCurrencyName column takes the ForeignCurrencyName property.
                sqlstr += SBase.Utils.SQLString(ForeignCurrencyName, true) + ",";
                // This value has no trailing comma. From here to the end of the INSERT, each value
                // starts with its own leading comma, so new values must be added in that style.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mFixCommission);
                // The five package flags go in the order Invoice, ProForma, Deposit, Waitlist,
                // Quotation, to match the column segment they belong to.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoicePackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mProFormaPackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositPackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mWaitlistPackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mQuotationPackage);
                // The replicate option values are concatenated directly, with no helper or
                // quoting, so each is inserted as its ToString text.
                sqlstr += "," + mReplicateOptionsMaster;
                sqlstr += "," + mReplicateOptionsSlave1;
                sqlstr += "," + mReplicateOptionsSlave2;
                // The conference cancellation policy, admin names, second web policy, pets policy
                // and second child policy follow, all through the table-aware helper.
                sqlstr += "," + Tables.SQLString("SdVenues", "CancellationPolicyConference", mCancellationPolicyConference, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "AdminFirstName", mAdminFirstName, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "AdminLastName", mAdminLastName, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "WebCancellationPolicy2", mWebCancellationPolicy2, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "PetsPolicy", mPetsPolicy, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "ChildPolicy2", mChildPolicy2, true);
                // The guest-related booleans from here to SecurityDeposit match their columns in
                // order.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestIdentification);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInformArrivalTime);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mRenovation);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPayBeforeStay);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSecurityDeposit);
                // SecurityDepositAmount, TransportPrice and BreakfastPrice use the invariant
                // culture, so an amount such as 150.75 stays one value.
                sqlstr += "," + mSecurityDepositAmount.ToString(CultureInfo.InvariantCulture);
                sqlstr += "," + Tables.SQLString("SdVenues", "AirportCode", mAirportCode, true);
                sqlstr += "," + mTransportPrice.ToString(CultureInfo.InvariantCulture);
                sqlstr += "," + Tables.SQLString("SdVenues", "JourneyTime", mJourneyTime, true);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTransportArranged);
                sqlstr += "," + Tables.SQLString("SdVenues", "TransportType", mTransportType, true);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTattooRestriction);
                // The two renovation dates are placeholders. The text ends with a comma, so the
                // next value is appended with none.
                sqlstr += ",@RenovationFrom,@RenovationTo,";
                // HasRestaurant follows the trailing comma of the renovation placeholders
                // directly.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasRestaurant);
                sqlstr += "," + mBreakfastPrice.ToString(CultureInfo.InvariantCulture);
                // ReportServers uses the table-aware helper here.
                sqlstr += "," + Tables.SQLString("SdVenues", "ReportServers", mReportServers, true);
                // Conference_RateNameID takes the default conference rate name through the id
                // helper.
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mDefaultConferenceRateNameID);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mDefaultCMSCalenderView);
                // The online enforce and show flags from here follow the column order: four
                // Enforce flags, then six Show flags.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineMobileNo);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineTelNo);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineAddress);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineNationality);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineModeOfTravel);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineBusinessSource);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineMobileNo);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineTelNo);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineAddress);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineNationality);
                // The Scale_EAN_Code column and the format and Word template ids that follow all
                // go through the id helper.
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mScaleEANCode);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mProformaFormat);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mQuotationFormat);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mWaitlistFormat);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mDepositFormat);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mWordInvoiceTemplate);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mWordProformaTemplate);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mWordDepositTemplate);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mWordQuotationTemplate);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mWordWaitlistTemplate);
                // CalendarDisplay is text, while ServerNo right after it is an id.
                sqlstr += "," + SBase.Utils.SQLString(mCalendarDisplay, true);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mServerNo);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSingleGroupContact);
                sqlstr += "," + SBase.Utils.SQLString(mPastelExpensesCode, true);
                // PermitActiveOutDayEnd comes between the expenses code and its description,
                // matching the column list where it sits in between.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPermitActiveOutDayEnd);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mForceDayEndDays);
                sqlstr += "," + SBase.Utils.SQLString(mPastelExpensesDescription, true);
                sqlstr += "," + SBase.Utils.SQLString(mPastelCOSCode, true);
                sqlstr += "," + SBase.Utils.SQLString(mPastelCOSDescription, true);
                // Only the PostCasualSales part of mPOSRemoteRes is stored on insert. The IP
                // address and port of the same object are written only by the UPDATE.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPOSRemoteRes.PostCasualSales);
                sqlstr += "," + SBase.Utils.SQLString(mPersonalInfoAuthText, true);
                sqlstr += "," + SBase.Utils.SQLString(mMarketingAuthText, true);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackagesByPax);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoCancelReservations);
                // The meal boundary times are quoted with the helper flag set to false and are not
                // trimmed, unlike the arrival and departure times.
                sqlstr += "," + SBase.Utils.SQLString(mBreakfastEndTime, false);
                sqlstr += "," + SBase.Utils.SQLString(mLunchEndTime, false);
                sqlstr += "," + SBase.Utils.SQLString(mDinnerStartTime, false);
                sqlstr += "," + SBase.Utils.SQLString(mDinnerEndTime, false);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPostSummaryTotals);
                // The Pastel GUIDs are wrapped in hand-placed single quotes around their ToString
                // text, like the web GUIDs.
                sqlstr += ",'" + mPastelDebtorControlGuid.ToString() + "'";
                sqlstr += ",'" + mPastelCashSaleGuid.ToString() + "'";
                // This part ends with ",'" so the opening quote for PastelSupplierItemGuid is
                // already in place before the next line.
                sqlstr += "," + SBase.Utils.SQLString(mPastelAccommodationTaxItemCode, true) + ",'";
                // Closes the supplier GUID and opens the quote for the create-item GUID, which the
                // next line closes.
                sqlstr += mPastelSupplierItemGuid.ToString() + "','";
                sqlstr += mPastelCreateItemGuid.ToString() + "'";
                // The booking name and the security deposit collection and return settings follow.
                // Only the number of days goes through the id helper.
                sqlstr += "," + SBase.Utils.SQLString(mBookingComVenueName, true);
                sqlstr += "," + SBase.Utils.SQLString(mSecurityDepositCollectMethod, true);
                sqlstr += "," + SBase.Utils.SQLString(mSecurityDepositCollectWhen, true);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mSecurityDepositCollectNumDays);
                sqlstr += "," + SBase.Utils.SQLString(mSecurityDepositReturnMethod, true);
                sqlstr += "," + SBase.Utils.SQLString(mSecurityDepositReturnWhen, true);
                // The space after the comma in these few values is harmless in SQL, and the values
                // remain in column order.
                sqlstr += ", "+ DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineIDPassport);
                sqlstr += ", "+ DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineIDPassport);
                sqlstr += ", "+ SBase.Utils.SQLSetIdStr(mPastelPayoutSuppAccountID);
                sqlstr += ", "+ DatabaseHandlers.DatabaseHandler.SQLBoolean(ShowRatePDF);
                // PayGate ids of zero or less are stored as SQL NULL, otherwise as the number: 0
                // or -1 gives NULL, 1234 gives 1234.
                sqlstr += ", "+ (PayGateCompanyID <= 0 ? "NULL" : PayGateCompanyID.ToString());
                sqlstr += ", " + SBase.Utils.SQLString(PayGatePassword, true);
                // The Zapper merchant and site ids go through the long-id helper, while the port
                // and currency use the int-id helper.
                sqlstr += "," + SBase.Utils.SQLSetIDLongStr(ZapperMerchantID);
                sqlstr += "," + SBase.Utils.SQLString(ZapperIP,true);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(ZapperPort);
                // The Zapper token and key are written from their ToString text inside hand-placed
                // quotes.
                sqlstr += ",'" + ZapperToken.ToString() + "'";
                sqlstr += ",'" + ZapperKey.ToString() + "'";
                sqlstr += "," + SBase.Utils.SQLSetIdStr(ZapperCurrencyID);
                sqlstr += "," + SBase.Utils.SQLSetIDLongStr(ZapperSiteID);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllocateSupervisorPaymentsToWaiter);
                // The five review scores use the invariant culture so a fractional score such as
                // 8.7 stays a single value.
                sqlstr += "," + ReviewTotalScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += "," + ReviewCleanScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += "," + ReviewLocationScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += "," + ReviewComfortScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += "," + ReviewValueScore.ToString(CultureInfo.InvariantCulture);
                // The employee notification flag and id are followed by the auto-send and
                // auto-invoice flags, in column order.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEmployeeDoNotify);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mEmployeeNotifyID);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoSendAccomConfirmation);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoSendConfConfirmation);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvoiceBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvoicePackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvoiceCancel);
                sqlstr += "," + SBase.Utils.SQLString(mBookingcomMessage, true);
                // The four confirmation document references go through the id helper, in the order
                // guest, company, group guest, group company.
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mConfirmGuestDocumentID);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mConfirmCompanyDocumentID);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mConfirmGroupGuestDocumentID);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mConfirmGroupCompanyDocumentID);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDoAutoSendDocs);
                sqlstr += "," + SBase.Utils.SQLString(mOnlineReservationText, true);
                sqlstr += "," + SBase.Utils.SQLString(mManualReservationText, true);
                // SaveCancelAsNoShow is read through its property, in both branches.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(SaveCancelAsNoShow);
                sqlstr += "," + SBase.Utils.SQLString(mCheckInEmailSubject, true);
                sqlstr += "," + SBase.Utils.SQLString(mCheckInEmailSMSBody, true);
                // CurrencyNumber & ForeignCurrencyID inserted as parameters
                sqlstr += ",@CurrencyNumber,@ForeignCurrencyID,";
                // PreOrderProductsOnCheckInApp follows the trailing comma left by the
                // placeholders.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPreOrderProductsOnCheckInApp);
                sqlstr += "," + SBase.Utils.SQLString(mPreCheckInMessage, true);
                sqlstr += "," + SBase.Utils.SQLString(mEnforcePhotoMessage, true);
                sqlstr += "," + SBase.Utils.SQLString(mEnforceImageMessage, true);
                sqlstr += "," + SBase.Utils.SQLString(mPhotoButtonText, true);
                sqlstr += "," + SBase.Utils.SQLString(mAttachPhotoButtonText, true);
                // AccountingCompanyName is read through its property.
                sqlstr += "," + SBase.Utils.SQLString(AccountingCompanyName, true);
                // The group notification flag here reads the mEmployeeGroupDoNotify field, while
                // the UPDATE reads the EmployeeGroupDoNotify property.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEmployeeGroupDoNotify);
                sqlstr += "," + SBase.Utils.SQLSetIdStr(mEmployeeNotifyGroupID);
                // SetIntCatTaxed is read through its property.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(SetIntCatTaxed);
                // The document flags run casual invoice, casual pro forma, debtor invoice, debtor
                // pro forma, each as banking, package, cancel. That gives twelve values, matching
                // twelve columns.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualInvoiceBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualInvoicePackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualInvoiceCancel);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualProformaBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualProformaPackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualProformaCancel);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorInvoiceBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorInvoicePackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorInvoiceCancel);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorProformaBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorProformaPackage);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorProformaCancel);
                // The INSERT reads the DisplayUnitsLeft property, while the UPDATE reads
                // mDisplayUnitsLeft.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(DisplayUnitsLeft);
                sqlstr += "," + Tables.SQLString("SdVenues", "TelMobile", mTelMobile, true);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvPostedDebtorsFromPOS);
                // The Pastel delivery and supplier discount codes and descriptions are read
                // through properties and the table-aware helper.
                sqlstr += "," + Tables.SQLString("SdVenues", "PastelDeliveryCode", PastelDeliveryCode, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "PastelDeliveryDescription", PastelDeliveryDescription, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "PastelSupDiscCode", PastelSupDiscCode, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "PastelSupDiscDescription", PastelSupDiscDescription, true);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(PostPaymentsSummary);
                // SupplierPrefix and the two RC deposit fields continue in the order of the
                // chained column additions.
                sqlstr += "," + Tables.SQLString("SdVenues", "SupplierPrefix", SupplierPrefix, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "PastelRCDepositCode", PastelRCDepositCode, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "PastelRCDepositDescription", PastelRCDepositDescription, true);

                // The four statement flags go in the order company banking, company cancel, guest
                // banking, guest cancel.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCompanyStatementBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCompanyStatementCancel);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestStatementBanking);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestStatementCancel);
                // AccountingAnalysisTypeID goes through the table-aware string helper, as its
                // description does.
                sqlstr += "," + Tables.SQLString("SdVenues", "AccountingAnalysisTypeID", AccountingAnalysisTypeID, true);
                sqlstr += "," + Tables.SQLString("SdVenues", "AccAnalysisTypeDescription", AccAnalysisTypeDescription, true);
                // The three mapping flags are the last values, matching MapByCategory,
                // MapBySubCategory and MapRevCentres at the end of the column list.
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(MapByCategory);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(MapBySubCategory);
                sqlstr += "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(MapRevCentres);
                // Closes the VALUES list. At this point the number of values must equal the number
                // of columns named at the top of the branch.
                sqlstr += ")";
            }
            else
            {
                // The UPDATE changes AccountID but never VenueID. ExpiryValue has no assignment in
                // this branch, so it keeps whatever the INSERT stored.
                sqlstr = "UPDATE SdVenues SET AccountID=" + SBase.Utils.SQLSetIdStr(mAccountID) + ",";
                sqlstr += "TimeArrive=" + SBase.Utils.SQLString(mTimeArrive.Trim(), false) + ",";
                sqlstr += "TimeDepart=" + SBase.Utils.SQLString(mTimeDepart.Trim(), false) + ",";
                sqlstr += "DepositPercentage=" + mDepositPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "DepositDays=" + mDepositDue.ToString() + ",";
                sqlstr += "RoundAccAmnts=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mRoundAccAmnts) + ",";
                // Same numeric cast as in the INSERT, so MayRun gets the number.
                sqlstr += "MayRun=" + ((int)mVenueApps).ToString() + ",";
                // Uses the same @CurrencySymbol placeholder as the INSERT, bound from
                // mCurrencyNumber below.
                sqlstr += "CurrencySymbol=@CurrencySymbol,";
                sqlstr += "NumberOfRooms = " + mNumberOfRooms.ToString() + ",";
                sqlstr += "NumberOfSites = " + mNumberOfSites.ToString() + ",";
                sqlstr += "NumberOfWorkstations=" + mNumberOfWorkstations.ToString() + ",";
                sqlstr += "SupportType = " + SBase.Utils.SQLString(mSupportType.Trim(), false) + ",";
                sqlstr += "Version = " + SBase.Utils.SQLString(mVersion.Trim(), false) + ",";
                // Reads the mIsRental field rather than the IsRental property used in the INSERT.
                sqlstr += "IsRental = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsRental) + ",";
                sqlstr += "AmountAcquired = " + mAmountAcquired.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "SupportRemarks = " + SBase.Utils.SQLString(mSupportRemarks.Trim(), false) + ",";
                sqlstr += "AllocationDays = " + mAllocDays.ToString() + ",";
                sqlstr += "ForceDeposit = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceDeposit) + ",";
                sqlstr += "ForceDepositPayment=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceDepositPayment) + ",";
                sqlstr += "CommAutomate=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommAutomate) + ",";
                sqlstr += "CommOnInvoice=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommOnInvoice) + ",";
                sqlstr += "CommOnAccomOnly=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommOnAccomOnly) + ",";
                sqlstr += "TomsaPercentage = " + mTomsaPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "TomsaDisplay = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTomsaDisplay) + ",";
                sqlstr += "YearEnd = " + mYearEnd.ToString() + ",";
                // No trailing comma, because the optional ReserSkin assignment and the ExportPath
                // line both start with their own comma.
                sqlstr += "PastelCatagory = " + mPastelCategory.ToString();
                // ReserSkin is assigned only for Skin1. For any other skin the column is left out
                // of the SET list, so the stored value stays as it was, unlike the INSERT, which
                // writes DEFAULT.
                if (mSkinType == Enums.SkinTypes.Skin1)
                {
                    // Skin1 stores 1, as in the INSERT.
                    sqlstr += ",ReserSkin = " + "1";
                }

                // The leading comma closes PastelCatagory or ReserSkin, whichever came last.
                sqlstr += ",ExportPath = " + SBase.Utils.SQLString(mExportPath.Trim(), false) + ",";
                sqlstr += "Child1Text = " + SBase.Utils.SQLString(mChild1Text.Trim(), false) + ",";
                sqlstr += "Child2Text = " + SBase.Utils.SQLString(mChild2Text.Trim(), false) + ",";
                sqlstr += "Child3Text = " + SBase.Utils.SQLString(mChild3Text.Trim(), false) + ",";
                // Same mapping as the INSERT: reservation texts 1 to 4 go to UserLabel and
                // UserField1Label to UserField3Label.
                sqlstr += "UserLabel = " + SBase.Utils.SQLString(mReservationText1, false) + ",";
                sqlstr += "UserField1Label = " + SBase.Utils.SQLString(mReservationText2, false) + ",";
                sqlstr += "UserField2Label = " + SBase.Utils.SQLString(mReservationText3, false) + ",";
                sqlstr += "UserField3Label = " + SBase.Utils.SQLString(mReservationText4, false) + ",";
                sqlstr += "ContactText1 = " + SBase.Utils.SQLString(mContactText1, false) + ",";
                sqlstr += "ContactText2 = " + SBase.Utils.SQLString(mContactText2, false) + ",";
                sqlstr += "LinesToSkip = " + mLinesToSkip.ToString() + ",";
                sqlstr += "PrintStdHeader = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPrintStdHeader) + ",";
                sqlstr += "AutomateTransactions=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutomateTransactions) + ",";
                sqlstr += "RateIncludeTomsa=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mRateIncludeTomsa) + ",";
                sqlstr += "Logo_ImageID=" + SBase.Utils.SQLSetIdStr(mLogoImageID) + ",";
                sqlstr += "Brochure_ImageID=" + SBase.Utils.SQLSetIdStr(mBrochureImageID) + ",";
                sqlstr += "Map_ImageID=" + SBase.Utils.SQLSetIdStr(mMapImageID) + ",";
                sqlstr += "Watermark_ImageID=" + SBase.Utils.SQLSetIdStr(mWatermarkImageID) + ",";
                sqlstr += "PromptReason=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPromptReason) + ",";
                sqlstr += "CancelResWithPayments=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCancelReservationWithPayments) + ",";
                sqlstr += "AllowTransEditAny=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowTransEditAny) + ",";
                sqlstr += "AllowTransReverseAny=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowTransReverseAny) + ",";
                sqlstr += "AllowInvoiceCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowInvoiceCancel) + ",";
                sqlstr += "UseProductTypeRate=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseProductTypeRate) + ",";
                sqlstr += "PromptCashup=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPromptCashup) + ",";
                sqlstr += "ProtectReports=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mProtectReports) + ",";
                sqlstr += "InvoiceExclLevyFromPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceExclLevyFromPackage) + ",";
                sqlstr += "InvoiceSummariseAcc=" + mInvoiceSummariseAcc.ToString() + ",";
                sqlstr += "InvoiceShowRateNameAcc=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceShowRateNameAcc) + ",";
                // RateNameID and Reservation_RateNameID get the default rate name ids, as in the
                // INSERT.
                sqlstr += "RateNameID=" + SBase.Utils.SQLSetIdStr(mDefaultRateNameID) + ",";
                sqlstr += "Reservation_RateNameID=" + SBase.Utils.SQLSetIdStr(mDefaultReservationRateNameID) + ",";
                sqlstr += "PastelDebtorControlAccount=" + SBase.Utils.SQLString(mPastelDebtorControlAccount, true) + ",";
                sqlstr += "PastelGuestControlAccount=" + SBase.Utils.SQLString(mPastelGuestControlAccount, true) + ",";
                sqlstr += "WebService=" + SBase.Utils.SQLString(mWebService, true) + ",";
                sqlstr += "WebPortNo=" + SBase.Utils.SQLSetIdStr(mWebPortNo) + ",";
                sqlstr += "WebCheckIPDelay=" + SBase.Utils.SQLSetIdStr(mWebCheckIPDelay) + ",";
                sqlstr += "WebPingHostDelay=" + SBase.Utils.SQLSetIdStr(mWebPingHostDelay) + ",";
                // GUIDs in hand-placed quotes, with no string helper, the same as in the INSERT.
                sqlstr += "WebCGUIDno='" + mWebHolderGUID.ToString() + "',";
                sqlstr += "WebVGUIDno='" + mWebVenueGUID.ToString() + "',";
                // The WebDescription column again takes mTermsAndConditions.
                sqlstr += "WebDescription=" + SBase.Utils.SQLString(mTermsAndConditions, true) + ",";
                sqlstr += "TimeDayEnd=" + SBase.Utils.SQLString(mTimeDayEnd, true) + ",";
                sqlstr += "ShowUserTasks=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowUserTasks) + ",";
                sqlstr += "IsLite=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsLite) + ",";
                sqlstr += "BOSinRES=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mBOSinRES) + ",";
                sqlstr += "ResetReserColor=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mResetReserColor) + ",";
                sqlstr += "ConfDepositPercentage=" + mConfDepositPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "ConfDepositDays=" + mConfDepositDue.ToString() + ",";
                sqlstr += "ConfPaymentPercentage=" + mConfPaymentPercentage.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "ConfPaymentDays=" + mConfPaymentDue.ToString() + ",";
                sqlstr += "SrvPortNo=" + mSrvPortNo.ToString() + ",";
                sqlstr += "Latitude=" + mLatitude.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "Longitude=" + mLongitude.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "InvoiceShowRateNameNonAcc=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceShowRateNameNonAcc) + ",";
                sqlstr += "IsTrail=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTrail) + ",";
                sqlstr += "BOSinCMS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mBOSinCMS) + ",";
                // SuppOpt1 takes mHasSupport1, as in the INSERT.
                sqlstr += "SuppOpt1=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasSupport1) + ",";
                sqlstr += "Int_UserID=" + SBase.Utils.SQLSetIdStr(mInterfaceUserID) + ",";
                sqlstr += "TentativeText=" + SBase.Utils.SQLString(mTentativeText, true) + ",";
                sqlstr += "ResResponsibleText=" + SBase.Utils.SQLString(mResResponsibleText, true) + ",";
                sqlstr += "ForceRateAsk=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceRateAsk) + ",";
                sqlstr += "ActiveOutsInPOS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mActiveOutsInPOS) + ",";
                sqlstr += "PrintNotePad=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPrintNotePad) + ",";
                sqlstr += "UseDebtors=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseDebtors) + ",";
                sqlstr += "WlistAsQuotes=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mWlistAsQuotes) + ",";
                // The deposit type settings are stored as numbers.
                sqlstr += "DepositDateType=" + mDepositDateType.ToString() + ",";
                sqlstr += "DepositAccType=" + mDepositAccType.ToString() + ",";
                sqlstr += "DepositLessComm=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositLessComm) + ",";
                sqlstr += "VenueSupport=" + SBase.Utils.SQLString(mVenueSupport, true) + ",";
                sqlstr += "UseOLDDocs=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseOLDDocs) + ",";
                sqlstr += "UseHTMLInvoices=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mUseHTMLInvoices) + ",";
                // Policy, message and header texts use the table-aware helper with the table and
                // column names, the same calls the INSERT makes.
                sqlstr += "CancellationPolicy=" + Tables.SQLString("SdVenues", "CancellationPolicy", mCancellationPolicy, true) + ",";
                sqlstr += "InvoiceMessage=" + Tables.SQLString("SdVenues", "InvoiceMessage", mInvoiceMessage, true) + ",";
                sqlstr += "ProFormaMessage=" + Tables.SQLString("SdVenues", "ProFormaMessage", mProFormaMessage, true) + ",";
                sqlstr += "DepositMessage=" + Tables.SQLString("SdVenues", "DepositMessage", mDepositMessage, true) + ",";
                sqlstr += "WaitlistMessage=" + Tables.SQLString("SdVenues", "WaitlistMessage", mWaitlistMessage, true) + ",";
                sqlstr += "QuotationMessage=" + Tables.SQLString("SdVenues", "QuotationMessage", mQuotationMessage, true) + ",";
                sqlstr += "InvoiceHeader=" + Tables.SQLString("SdVenues", "InvoiceHeader", mInvoiceHeader, true) + ",";
                sqlstr += "ProFormaHeader=" + Tables.SQLString("SdVenues", "ProFormaHeader", mProFormaHeader, true) + ",";
                sqlstr += "DepositHeader=" + Tables.SQLString("SdVenues", "DepositHeader", mDepositHeader, true) + ",";
                sqlstr += "WaitlistHeader=" + Tables.SQLString("SdVenues", "WaitlistHeader", mWaitlistHeader, true) + ",";
                sqlstr += "QuotationHeader=" + Tables.SQLString("SdVenues", "QuotationHeader", mQuotationHeader, true) + ",";
                sqlstr += "InvoiceBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceBanking) + ",";
                sqlstr += "ProFormaBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mProFormaBanking) + ",";
                sqlstr += "DepositBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositBanking) + ",";
                sqlstr += "WaitlistBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mWaitlistBanking) + ",";
                sqlstr += "QuotationBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mQuotationBanking) + ",";
                sqlstr += "InvoiceCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceCancel) + ",";
                sqlstr += "ProFormaCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mProFormaCancel) + ",";
                sqlstr += "DepositCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositCancel) + ",";
                sqlstr += "WaitlistCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mWaitlistCancel) + ",";
                sqlstr += "QuotationCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mQuotationCancel) + ",";
                // CheckOutWithoutInvoice takes mAllowCheckOutWithoutInvoice.
                sqlstr += "CheckOutWithoutInvoice=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowCheckOutWithoutInvoice) + ",";
                sqlstr += "AllowSMSWebservice=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowSMSWebservice) + ",";
                sqlstr += "InvoiceSummariseNonAcc=" + mInvoiceSummariseNonAcc.ToString() + ",";
                sqlstr += "InvoiceDisplayAcc=" + mInvoiceDisplayAcc.ToString() + ",";
                // WordTemplate goes through the id helper.
                sqlstr += "WordTemplate=" + SBase.Utils.SQLSetIdStr(mWordTemplate) + ",";
                sqlstr += "EnforceContactText1=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceContactText1) + ",";
                sqlstr += "EnforceContactText2=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceContactText2) + ",";
                sqlstr += "EnforceBussinessSource=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceBussinessSource) + ",";
                sqlstr += "EnforceCarReg1=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceCarReg1) + ",";
                sqlstr += "EnforceEmail=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceEmail) + ",";
                sqlstr += "EnforceFax=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceFax) + ",";
                sqlstr += "EnforceFname=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceFname) + ",";
                sqlstr += "EnforceLname=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceLname) + ",";
                sqlstr += "EnforceMobile=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceMobile) + ",";
                sqlstr += "EnforceNationality=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceNationality) + ",";
                sqlstr += "EnforceReason=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReason) + ",";
                sqlstr += "EnforceReservationText1=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText1) + ",";
                sqlstr += "EnforceReservationText2=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText2) + ",";
                sqlstr += "EnforceReservationText3=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText3) + ",";
                sqlstr += "EnforceReservationText4=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceReservationText4) + ",";
                sqlstr += "EnforceType=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceType) + ",";
                sqlstr += "EnforceVoucherNumber=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceVoucherNumber) + ",";
                sqlstr += "EnforceTelNo=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceTelNo) + ",";
                sqlstr += "InvoiceDisplayNonAcc=" + mInvoiceDisplayNonAcc.ToString() + ",";
                sqlstr += "InvoiceDescAcc=" + SBase.Utils.SQLString(mInvoiceDescAcc, true) + ",";
                sqlstr += "InvoiceDescNonAcc=" + SBase.Utils.SQLString(mInvoiceDescNonAcc, true) + ",";
                sqlstr += "MaxGuests=" + SBase.Utils.SQLSetIdStr(mMaxGuests) + ",";
                // The package flags sit here rather than after FixCommission as in the INSERT.
                // Order inside SET does not matter, because each assignment names its column.
                sqlstr += "InvoicePackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoicePackage) + ",";
                sqlstr += "ProFormaPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mProFormaPackage) + ",";
                sqlstr += "DepositPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositPackage) + ",";
                sqlstr += "WaitlistPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mWaitlistPackage) + ",";
                sqlstr += "QuotationPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mQuotationPackage) + ",";
                // The assignment name is appended before tmpStr is rebuilt, so this line relies on
                // the join below to supply the value.
                sqlstr += "Location="; tmpStr = "";
                foreach (String s in mLocation) tmpStr += s + ",";
                // Same trailing-comma trim as the INSERT. An empty location list stores an empty
                // string.
                if (tmpStr.Length >= 1) tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                // The quoted joined list closes Location, and VenueType follows on the same line.
                sqlstr += SBase.Utils.SQLString(tmpStr, false) + ",VenueType=" + Tables.SQLString("SdVenues", "VenueType", mVenueType, true) + ",";
                // The three "from" prices are assigned with the invariant culture on one line.
                sqlstr += "SinglesFrom=" + mSinglesFrom.ToString(CultureInfo.InvariantCulture) + ",DormsFrom=" + mDormsFrom.ToString(CultureInfo.InvariantCulture) + ",SharingFrom=" + mSharingFrom.ToString(CultureInfo.InvariantCulture) + ",";
                sqlstr += "ChildPolicy=" + Tables.SQLString("SdVenues", "ChildPolicy", mChildPolicy, true) + ",";
                sqlstr += "StarGrading=" + SBase.Utils.SQLSetIdStr(mStarGrading) + ",";
                // Reads the mWebDescriptionShort field, where the INSERT uses the property.
                sqlstr += "WebDescriptionShort=" + Tables.SQLString("SdVenues", "WebDescriptionShort", mWebDescriptionShort, true) + ",";
                sqlstr += "Attractions=" + Tables.SQLString("SdVenues", "Attractions", mAttractions, true) + ",";
                sqlstr += "EventsActivities=" + Tables.SQLString("SdVenues", "EventsActivities", mEventsActivities, true) + ",";
                // Facilities are rebuilt into tmpStr the same way as the locations.
                sqlstr += "FacilitiesProvided="; tmpStr = "";
                foreach (String s in mFacilitiesProvided) tmpStr += s + ",";
                if (tmpStr.Length >= 1) tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                // The joined facilities close FacilitiesProvided, and LanguagesSpoken is appended
                // as a single value.
                sqlstr += SBase.Utils.SQLString(tmpStr, false) + ",LanguagesSpoken=" + Tables.SQLString("SdVenues", "LanguagesSpoken", mLanguagesSpoken, true) + ",";
                sqlstr += "Directions=" + Tables.SQLString("SdVenues", "Directions", mDirections, true) + ",";
                sqlstr += "WebCancellationPolicy=" + Tables.SQLString("SdVenues", "WebCancellationPolicy", mWebCancellationPolicy, true) + ",";
                sqlstr += "DistFromAirport=" + Tables.SQLString("SdVenues", "DistFromAirport", mDistFromAirport, true) + ",";
                sqlstr += "AirportName=" + Tables.SQLString("SdVenues", "AirportName", mAirportName, true) + ",";
                // External websites reuse tmpStr, joined and trimmed as before.
                sqlstr += "ExtWebsites="; tmpStr = "";
                foreach (String s in mExtWebsites) tmpStr += s + ",";
                // Guards the trim so an empty list leaves "" and Substring never gets a negative
                // length.
                if (tmpStr.Length >= 1)
                    tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                // Quotes the joined websites and adds the comma before the image ids.
                sqlstr += SBase.Utils.SQLString(tmpStr, false) + ",";
                sqlstr += "Main_ImageID=" + SBase.Utils.SQLSetIdStr(mMainImageID) + ",";
                sqlstr += "Small_ImageID=" + SBase.Utils.SQLSetIdStr(mSmallImageID) + ",";
                sqlstr += "Rooms_ImageID=" + SBase.Utils.SQLSetIdStr(mRoomsImageID) + ",";
                sqlstr += "Facilities_ImageID=" + SBase.Utils.SQLSetIdStr(mFacilitiesImageID) + ",";
                sqlstr += "PrimaryTaxCode=" + mPrimaryTaxCode.ToString() + ",";
                sqlstr += "LongStayTaxCode=" + mLongStayTaxCode.ToString() + ",";
                // GDCCharacter uses the property with the helper flag set to false, matching the
                // INSERT.
                sqlstr += "GDCCharacter=" + Tables.SQLString("SdVenues", "GDCCharacter", GDCCharacter, false) + ",";
                sqlstr += "InvoiceSummarisePackages=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackages) + ",";
                sqlstr += "InvoiceDisplayPayExp=" + mInvoiceDisplayPayExp.ToString() + ",";
                sqlstr += "InvoiceSummarisePayExp=" + mInvoiceSummarisePayExp.ToString() + ",";
                sqlstr += "RecordInternetPayments=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mRecordInternetPayments) + ",";
                // AllowCheckOutWithoutPayments again takes mAllowCheckOutWithBalance.
                sqlstr += "AllowCheckOutWithoutPayments=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowCheckOutWithBalance) + ",";
                sqlstr += "CMSTimeArrive=" + SBase.Utils.SQLString(mCMSTimeArrive.Trim(), false) + ",";
                sqlstr += "CMSTimeDepart=" + SBase.Utils.SQLString(mCMSTimeDepart.Trim(), false) + ",";
                // InvoiceDetailedConfAccDesc takes mInvoiceDetailedAccConfDesc, as in the INSERT.
                sqlstr += "InvoiceDetailedConfAccDesc=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceDetailedAccConfDesc) + ",";
                sqlstr += "CMSStartMonday=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCMSStartMonday) + ",";
                sqlstr += "InvoiceFormat=" + SBase.Utils.SQLSetIdStr(mInvoiceFormat) + ",";
                sqlstr += "ForceTaxSelection=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceTaxSelection) + ",";
                sqlstr += "ShowSubTotals=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowSubTotals) + ",";
                sqlstr += "ShowCustomHeader=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowCustomHeader) + ",";
                sqlstr += "AutomateTransactionsAtDayEnd=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutomateTransactionsAtDayEnd) + ",";
                sqlstr += "GenerateAllDays=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGenerateAllDays) + ",";
                sqlstr += "DepositAccomOnly=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositAccomOnly) + ",";
                sqlstr += "ConfDepositAccomConfOnly=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mConfDepositAccomConfOnly) + ",";
                sqlstr += "InvoiceSummarisePackagesByDay=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackagesByDay) + ",";
                sqlstr += "GenAccommFromRates=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGenAccommFromRates) + ",";
                sqlstr += "ContactDatabaseServer=" + Tables.SQLString("SdVenues", "ContactDatabaseServer", mContactDatabaseServer, true) + ",";
                sqlstr += "ContactDatabaseName=" + Tables.SQLString("SdVenues", "ContactDatabaseName", mContactDatabaseName, true) + ",";
                sqlstr += "AddressWorkAddress=" + Tables.SQLString("SdVenues", "AddressWorkAddress", mAddressWorkAddress, true) + ",";
                sqlstr += "AddressWorkCity=" + Tables.SQLString("SdVenues", "AddressWorkCity", mAddressWorkCity, true) + ",";
                sqlstr += "AddressWorkProv=" + Tables.SQLString("SdVenues", "AddressWorkProv", mAddressWorkProv, true) + ",";
                sqlstr += "AddressWorkCode=" + Tables.SQLString("SdVenues", "AddressWorkCode", mAddressWorkCode, true) + ",";
                sqlstr += "AddressWorkCntryID=" + SBase.Utils.SQLSetIdStr(mAddressWorkCntryID) + ",";
                sqlstr += "AddressPostalAddress=" + Tables.SQLString("SdVenues", "AddressPostalAddress", mAddressPostalAddress, true) + ",";
                sqlstr += "AddressPostalCity=" + Tables.SQLString("SdVenues", "AddressPostalCity", mAddressPostalCity, true) + ",";
                sqlstr += "AddressPostalProv=" + Tables.SQLString("SdVenues", "AddressPostalProv", mAddressPostalProv, true) + ",";
                sqlstr += "AddressPostalCode=" + Tables.SQLString("SdVenues", "AddressPostalCode", mAddressPostalCode, true) + ",";
                sqlstr += "AddressPostalCntryID=" + SBase.Utils.SQLSetIdStr(mAddressPostalCntryID) + ",";
                sqlstr += "CompanyRegNo=" + Tables.SQLString("SdVenues", "CompanyRegNo", mCompanyRegNo, true) + ",";
                sqlstr += "VATRegNo=" + Tables.SQLString("SdVenues", "VATRegNo", mVATRegNo, true) + ",";
                sqlstr += "TelBusiness=" + Tables.SQLString("SdVenues", "TelBusiness", mTelBusiness, true) + ",";
                sqlstr += "TelAfterHours=" + Tables.SQLString("SdVenues", "TelAfterHours", mTelAfterHours, true) + ",";
                sqlstr += "TelFax=" + Tables.SQLString("SdVenues", "TelFax", mTelFax, true) + ",";
                sqlstr += "EmailManager=" + Tables.SQLString("SdVenues", "EmailManager", mEmailManager, true) + ",";
                sqlstr += "WebSite=" + Tables.SQLString("SdVenues", "WebSite", mWebSite, true) + ",";
                sqlstr += "CCardTypeID=" + SBase.Utils.SQLSetIdStr(mCCardTypeID) + ",";
                sqlstr += "CCardNumber=" + Tables.SQLString("SdVenues", "CCardNumber", mCCardNumber, true) + ",";
                sqlstr += "CCardHolderName=" + Tables.SQLString("SdVenues", "CCardHolderName", mCCardHolderName, true) + ",";
                sqlstr += "CCardCVVCode=" + Tables.SQLString("SdVenues", "CCardCVVCode", mCCardCVVCode, true) + ",";
                sqlstr += "CCardExpMonth=" + SBase.Utils.SQLSetIdStr(mCCardExpMonth) + ",";
                sqlstr += "CCardExpYear=" + SBase.Utils.SQLSetIdStr(mCCardExpYear) + ",";
                sqlstr += "BankAccountTypeID=" + SBase.Utils.SQLSetIdStr(mBankAccountTypeID) + ",";
                sqlstr += "BankName=" + Tables.SQLString("SdVenues", "BankName", mBankName, true) + ",";
                sqlstr += "BankBranchName=" + Tables.SQLString("SdVenues", "BankBranchName", mBankBranchName, true) + ",";
                sqlstr += "BankBranchCode=" + Tables.SQLString("SdVenues", "BankBranchCode", mBankBranchCode, true) + ",";
                sqlstr += "BankAccountHolder=" + Tables.SQLString("SdVenues", "BankAccountHolder", mBankAccountHolder, true) + ",";
                sqlstr += "BankAccountNumber=" + Tables.SQLString("SdVenues", "BankAccountNumber", mBankAccountNumber, true) + ",";
                sqlstr += "BankSwiftCode=" + Tables.SQLString("SdVenues", "BankSwiftCode", mBankSwiftCode, true) + ",";
                sqlstr += "AccountNumber=" + Tables.SQLString("SdVenues", "AccountNumber", mAccountNumber, true) + ",";
                sqlstr += "CompanyName=" + Tables.SQLString("SdVenues", "CompanyName", mCompanyName, true) + ",";
                sqlstr += "MerchantNumber=" + Tables.SQLString("SdVenues", "MerchantNumber", mMerchantNumber, true) + ",";
                sqlstr += "EnforceOnlineModeOfTravel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineModeOfTravel) + ",";
                sqlstr += "EnforceOnlineBusinessSource=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineBusinessSource) + ",";
                sqlstr += "DefaultCountryID=" + SBase.Utils.SQLSetIdStr(mDefaultCountryID) + ",";
                sqlstr += "DefaultTitleID=" + SBase.Utils.SQLSetIdStr(mDefaultTitleID) + ",";
                sqlstr += "ProtectInvoices=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mProtectInvoices) + ",";
                sqlstr += "ForceCashupsBeforeDayEnd=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceCashupsBeforeDayEnd) + ",";
                sqlstr += "DayEndPaymentsByCaptureDate=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDayEndPaymentsByCaptureDate) + ",";
                sqlstr += "ShowSummary=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowSummary) + ",";
                sqlstr += "LevyHeading=" + Tables.SQLString("SdVenues", "LevyHeading", mLevyHeading, false) + ",";
                sqlstr += "SurveyActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSurveyActive) + ",";
                sqlstr += "SurveyManualControl=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSurveyManualControl) + ",";
                sqlstr += "EnforceOnCheckIn=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnCheckIn) + ",";
                sqlstr += "DrawStockFromMainStorage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDrawStockFromMainStorage) + ",";
                // LastBackupDate is bound from a parameter here as well, so both branches share
                // the same binding code.
                sqlstr += "BackupSetting=" + SBase.Utils.SQLSetIdStr(mVenueBackupSetting) + ",LastBackupDate=@LastBackupDate,";
                sqlstr += "EnforceProvinceState=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceProvinceState) + ",";
                sqlstr += "InvSummarisePackagesByReservation=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackagesByReservation) + ",";
                sqlstr += "InvoiceSummarisePOSTrans=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePOSTrans) + ",";
                sqlstr += "BirthdayMessage=" + Tables.SQLString("SdVenues", "BirthdayMessage", mBirthdayMessage, true) + ",";
                sqlstr += "BirthdayEmailSubject=" + Tables.SQLString("SdVenues", "BirthdayEmailSubject", mBirthdayEmailSubject, true) + ",";
                sqlstr += "AnniversaryMessage=" + Tables.SQLString("SdVenues", "AnniversaryMessage", mAnniversaryMessage, true) + ",";
                sqlstr += "AnniversaryEmailSubject=" + Tables.SQLString("SdVenues", "AnniversaryEmailSubject", mAnniversaryEmailSubject, true) + ",";
                // SmallRemarks takes mSmallRemarksBox.
                sqlstr += "SmallRemarks=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSmallRemarksBox) + ",";
                sqlstr += "ConvertCustomDocsPDF=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mConvertCustomDocsPDF) + ",";
                sqlstr += "Name=" + Tables.SQLString("SdVenues", "Name", mName, true) + ",";
                sqlstr += "ManageByInvoiceControl=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mManageByInvoiceControl) + ",";
                sqlstr += "ZeroRatedTaxCode=" + mZeroRatedTaxCode.ToString() + ",";
                sqlstr += "StandardAccommodationTaxCode=" + mStandardAccommodationTaxCode.ToString() + ",";
                sqlstr += "BadDebtTaxCode=" + mBadDebtTaxCode.ToString() + ",";
                sqlstr += "AccountingSystemType=" + SBase.Utils.SQLSetIdStr(mAccountingSystem) + ",";
                sqlstr += "PastelGLSupplierCode=" + SBase.Utils.SQLString(mPastelGLSupplierCode, true) + ",";
                sqlstr += "PastelGLSupplierDescription=" + SBase.Utils.SQLString(mPastelGLSupplierDescription, true) + ",";
                sqlstr += "PastelGLDepositCode=" + SBase.Utils.SQLString(mPastelGLDepositCode, true) + ",";
                sqlstr += "PastelGLDepositDescription=" + SBase.Utils.SQLString(mPastelGLDepositDescription, true) + ",";
                sqlstr += "PastelSupplierTaxID=" + SBase.Utils.SQLSetIdStr(mPastelSupplierTaxID) + ",";
                sqlstr += "PastelCompanyID=" + SBase.Utils.SQLSetIdStr(mPastelCompanyID) + ",";
                sqlstr += "AutomatedEmailMessage=" + Tables.SQLString("SdVenues", "AutomatedEmailMessage", mAutomatedEmailMessage, true) + ",";
                sqlstr += "PastelExludeSuppliersGRVs=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPastelExludeSuppliersGRVs) + ",";
                sqlstr += "PostSummary=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPostSummary) + ",";
                sqlstr += "PayNowID=" + SBase.Utils.SQLSetIdStr(mPayNowID) + ",";
                sqlstr += "DisallowUpgrade=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisallowUpgrade) + ",";
                sqlstr += "SageUserName=" + Tables.SQLString("SdVenues", "SageUserName", mSageUserName, true) + ",";
                sqlstr += "SagePassword=" + Tables.SQLString("SdVenues", "SagePassword", mSagePassword, true) + ",";
                sqlstr += "PastelExcludePayments=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPastelExcludePayments) + ",";
                sqlstr += "PermitInHouseCheckedOutOnly=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPermitInHouseCheckedOutOnly) + ",";
                sqlstr += "IndemnityText=" + SBase.Utils.SQLString(mIndemnityText, true) + ",";
                sqlstr += "CMSAutomateAccomChg=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCMSAutomateAccomChg) + ",";
                sqlstr += "CMSAutomateConfChg=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCMSAutomateConfChg) + ",";
                sqlstr += "RequestBackup=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mRequestBackup) + ",";
                sqlstr += "ActivateForeignCurrency=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mActivateForeignCurrency) + ",";
                // AlternativeCurrencyName takes ForeignCurrencyName.
                sqlstr += "AlternativeCurrencyName=" + SBase.Utils.SQLString(ForeignCurrencyName, true) + ",";
                // No trailing comma. Every later assignment begins with a leading comma, and new
                // ones should follow that pattern.
                sqlstr += "FixCommission=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mFixCommission);
                // GOAText, GOSMsgCellNo, eGuestText and IgnoreDatesOnCheckInAppSearch appear only
                // in this UPDATE. A newly inserted venue gets these values only when it is saved
                // again with isNew false.
                sqlstr += ",GOAText=" + SBase.Utils.SQLString(mGOAText, true);
                sqlstr += ",GOSMsgCellNo=" + SBase.Utils.SQLString(mGOSMsgCellNo, true);
                sqlstr += ",eGuestText=" + SBase.Utils.SQLString(mLordalia_eGuestText, true);
                sqlstr += ",IgnoreDatesOnCheckInAppSearch=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIgnoreDatesOnCheckInAppSearch);
                // The replicate options are concatenated without a helper, as in the INSERT.
                sqlstr += ",ReplicateOptionsMaster=" + mReplicateOptionsMaster;
                sqlstr += ",ReplicateOptionsSlave1=" + mReplicateOptionsSlave1;
                sqlstr += ",ReplicateOptionsSlave2=" + mReplicateOptionsSlave2;
                sqlstr += ",CancellationPolicyConference=" + Tables.SQLString("SdVenues", "CancellationPolicyConference", mCancellationPolicyConference, true);
                sqlstr += ",AdminFirstName=" + Tables.SQLString("SdVenues", "AdminFirstName", mAdminFirstName, true);
                sqlstr += ",AdminLastName=" + Tables.SQLString("SdVenues", "AdminLastName", mAdminLastName, true);
                sqlstr += ",WebCancellationPolicy2=" + Tables.SQLString("SdVenues", "WebCancellationPolicy2", mWebCancellationPolicy2, true);
                sqlstr += ",PetsPolicy=" + Tables.SQLString("SdVenues", "PetsPolicy", mPetsPolicy, true);
                sqlstr += ",ChildPolicy2=" + Tables.SQLString("SdVenues", "ChildPolicy2", mChildPolicy2, true);
                sqlstr += ",GuestIdentification=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestIdentification);
                sqlstr += ",InformArrivalTime=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInformArrivalTime);
                sqlstr += ",Renovation=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mRenovation);
                sqlstr += ",PayBeforeStay=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPayBeforeStay);
                sqlstr += ",SecurityDeposit=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSecurityDeposit);
                sqlstr += ",SecurityDepositAmount=" + mSecurityDepositAmount.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",AirportCode=" + Tables.SQLString("SdVenues", "AirportCode", mAirportCode, true);
                sqlstr += ",TransportPrice=" + mTransportPrice.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",JourneyTime=" + Tables.SQLString("SdVenues", "JourneyTime", mJourneyTime, true);
                sqlstr += ",TransportArranged=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTransportArranged);
                sqlstr += ",TransportType=" + Tables.SQLString("SdVenues", "TransportType", mTransportType, true);
                sqlstr += ",TattooRestriction=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTattooRestriction);
                // The renovation placeholders sit in the middle of the SET list. The text ends
                // with "HasRestaurant=", so the next line supplies only its value.
                sqlstr += ",RenovationFrom=@RenovationFrom,RenovationTo=@RenovationTo,HasRestaurant=";
                // Completes the HasRestaurant assignment started on the previous line.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasRestaurant);
                sqlstr += ",BreakfastPrice=" + mBreakfastPrice.ToString(CultureInfo.InvariantCulture);
                // ReportServers is written through the plain SBase.Utils helper here, while the
                // INSERT uses the table-aware one.
                sqlstr += ",ReportServers=" + SBase.Utils.SQLString(mReportServers, true);
                sqlstr += ",Conference_RateNameID=" + SBase.Utils.SQLSetIdStr(mDefaultConferenceRateNameID);
                sqlstr += ",DefaultCMSCalenderView=" + SBase.Utils.SQLSetIdStr(mDefaultCMSCalenderView);
                sqlstr += ",EnforceOnlineMobileNo=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineMobileNo);
                sqlstr += ",EnforceOnlineTelNo=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineTelNo);
                sqlstr += ",EnforceOnlineAddress=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineAddress);
                sqlstr += ",EnforceOnlineNationality=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineNationality);
                sqlstr += ",ShowOnlineMobileNo=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineMobileNo);
                sqlstr += ",ShowOnlineTelNo=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineTelNo);
                sqlstr += ",ShowOnlineAddress=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineAddress);
                sqlstr += ",ShowOnlineNationality=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineNationality);
                sqlstr += ",Scale_EAN_Code=" + SBase.Utils.SQLSetIdStr(mScaleEANCode);
                sqlstr += ",ProformaFormat=" + SBase.Utils.SQLSetIdStr(mProformaFormat);
                sqlstr += ",QuotationFormat=" + SBase.Utils.SQLSetIdStr(mQuotationFormat);
                sqlstr += ",WaitlistFormat=" + SBase.Utils.SQLSetIdStr(mWaitlistFormat);
                sqlstr += ",DepositFormat=" + SBase.Utils.SQLSetIdStr(mDepositFormat);
                sqlstr += ",WordInvoiceTemplate=" + SBase.Utils.SQLSetIdStr(mWordInvoiceTemplate);
                sqlstr += ",WordProformaTemplate=" + SBase.Utils.SQLSetIdStr(mWordProformaTemplate);
                sqlstr += ",WordDepositTemplate=" + SBase.Utils.SQLSetIdStr(mWordDepositTemplate);
                sqlstr += ",WordQuotationTemplate=" + SBase.Utils.SQLSetIdStr(mWordQuotationTemplate);
                sqlstr += ",WordWaitlistTemplate=" + SBase.Utils.SQLSetIdStr(mWordWaitlistTemplate);
                sqlstr += ",CalendarDisplay=" + SBase.Utils.SQLString(mCalendarDisplay, true);
                sqlstr += ",ServerNo=" + SBase.Utils.SQLSetIdStr(mServerNo);
                sqlstr += ",SingleGroupContact=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSingleGroupContact);
                sqlstr += ",PastelExpensesCode=" + SBase.Utils.SQLString(mPastelExpensesCode, true);
                sqlstr += ",PermitActiveOutDayEnd=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPermitActiveOutDayEnd);
                sqlstr += ",ForceDayEndDays=" + SBase.Utils.SQLSetIdStr(mForceDayEndDays);
                sqlstr += ",PastelExpensesDescription=" + SBase.Utils.SQLString(mPastelExpensesDescription, true);
                sqlstr += ",PastelCOSCode=" + SBase.Utils.SQLString(mPastelCOSCode, true);
                sqlstr += ",PastelCOSDescription=" + SBase.Utils.SQLString(mPastelCOSDescription, true);
                // POSRemoteResIP is written only in the UPDATE, from the IPAddressString of
                // mPOSRemoteRes.
                sqlstr += ",POSRemoteResIP=" + SBase.Utils.SQLString(mPOSRemoteRes.IPAddressString, true);
                // PostCasualSales comes from the same remote object and is also written on insert.
                sqlstr += ",POSRemoteResPostCasualSales=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPOSRemoteRes.PostCasualSales);
                sqlstr += ",PersonalInfoAuthText=" + SBase.Utils.SQLString(mPersonalInfoAuthText, true);
                sqlstr += ",MarketingAuthText=" + SBase.Utils.SQLString(mMarketingAuthText, true);
                sqlstr += ",InvoiceSummarisePackagesByPax=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceSummarisePackagesByPax);
                sqlstr += ",AutoCancelReservations=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoCancelReservations);
                sqlstr += ",BreakfastEndTime=" + SBase.Utils.SQLString(mBreakfastEndTime, false);
                sqlstr += ",LunchEndTime=" + SBase.Utils.SQLString(mLunchEndTime, false);
                sqlstr += ",DinnerStartTime=" + SBase.Utils.SQLString(mDinnerStartTime, false);
                sqlstr += ",DinnerEndTime=" + SBase.Utils.SQLString(mDinnerEndTime, false);
                sqlstr += ",PostSummaryTotals=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPostSummaryTotals);
                // The Pastel GUIDs are quoted by hand, as in the INSERT.
                sqlstr += ",PastelDebtorControlGuid='" + mPastelDebtorControlGuid.ToString() + "'";
                sqlstr += ",PastelCashSaleGuid='" + mPastelCashSaleGuid.ToString() + "'";
                sqlstr += ",PastelAccommodationTaxItemCode=" + SBase.Utils.SQLString(mPastelAccommodationTaxItemCode, true);
                sqlstr += ",PastelSupplierItemGuid='" + mPastelSupplierItemGuid.ToString() + "'";
                sqlstr += ",PastelCreateItemGuid='" + mPastelCreateItemGuid.ToString() + "'";
                sqlstr += ",BookingComVenueName=" + SBase.Utils.SQLString(mBookingComVenueName, true);
                sqlstr += ",SecurityDepositCollectMethod=" + SBase.Utils.SQLString(mSecurityDepositCollectMethod, true);
                sqlstr += ",SecurityDepositCollectWhen=" + SBase.Utils.SQLString(mSecurityDepositCollectWhen, true);
                sqlstr += ",SecurityDepositCollectNumDays=" + SBase.Utils.SQLSetIdStr(mSecurityDepositCollectNumDays);
                sqlstr += ",SecurityDepositReturnMethod=" + SBase.Utils.SQLString(mSecurityDepositReturnMethod, true);
                sqlstr += ",SecurityDepositReturnWhen=" + SBase.Utils.SQLString(mSecurityDepositReturnWhen, true);
                sqlstr += ",EnforceOnlineIDPassport=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEnforceOnlineIDPassport);
                sqlstr += ",ShowOnlineIDPassport=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineIDPassport);
                sqlstr += ",PastelPayoutSuppAccountID=" + SBase.Utils.SQLSetIdStr(mPastelPayoutSuppAccountID);
                sqlstr += ",ShowRatePDF=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(ShowRatePDF);
                // Same rule as the INSERT: a PayGate company id of zero or less becomes NULL.
                sqlstr += ",PayGateCompanyID=" + (PayGateCompanyID <= 0 ? "NULL" : PayGateCompanyID.ToString());
                sqlstr += ",PayGatePassword=" + SBase.Utils.SQLString(PayGatePassword, true);
                sqlstr += ",SaveCancelAsNoShow=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(SaveCancelAsNoShow);
                // The Zapper ids use the long-id helper and the token and key are quoted by hand,
                // mirroring the INSERT.
                sqlstr += ",ZapperMerchantID=" + SBase.Utils.SQLSetIDLongStr(ZapperMerchantID);
                sqlstr += ",ZapperIP=" + SBase.Utils.SQLString(ZapperIP,true);
                sqlstr += ",ZapperPort=" + SBase.Utils.SQLSetIdStr(ZapperPort);
                sqlstr += ",ZapperToken='" + ZapperToken.ToString() + "'";
                sqlstr += ",ZapperKey='" + ZapperKey.ToString() + "'";
                sqlstr += ",ZapperCurrencyID=" + SBase.Utils.SQLSetIdStr(ZapperCurrencyID);
                sqlstr += ",ZapperSiteID=" + SBase.Utils.SQLSetIDLongStr(ZapperSiteID);
                sqlstr += ",AllocateSupervisorPaymentsToWaiter=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllocateSupervisorPaymentsToWaiter);
                sqlstr += ",ReviewTotalScore=" + ReviewTotalScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",ReviewCleanScore=" + ReviewCleanScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",ReviewLocationScore=" + ReviewLocationScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",ReviewComfortScore=" + ReviewComfortScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",ReviewValueScore=" + ReviewValueScore.ToString(CultureInfo.InvariantCulture);
                sqlstr += ",EmployeeDoNotify=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mEmployeeDoNotify);
                sqlstr += ",EmployeeNotifyID=" + SBase.Utils.SQLSetIdStr(mEmployeeNotifyID);
                sqlstr += ",AutoSendAccomConfirmation=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoSendAccomConfirmation);
                sqlstr += ",AutoSendConfConfirmation=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoSendConfConfirmation);
                sqlstr += ",AutoInvoiceBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvoiceBanking);
                sqlstr += ",AutoInvoicePackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvoicePackage);
                sqlstr += ",AutoInvoiceCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvoiceCancel);
                sqlstr += ",BookingcomMessage=" + SBase.Utils.SQLString(mBookingcomMessage, false);
                // The confirmation document ids are assigned through the id helper. The space
                // before '=' has no effect in SQL.
                sqlstr += ",ConfirmGuestDocumentID =" + SBase.Utils.SQLSetIdStr(mConfirmGuestDocumentID);
                sqlstr += ",ConfirmCompanyDocumentID =" + SBase.Utils.SQLSetIdStr(mConfirmCompanyDocumentID);
                sqlstr += ",ConfirmGroupGuestDocumentID =" + SBase.Utils.SQLSetIdStr(mConfirmGroupGuestDocumentID);
                sqlstr += ",ConfirmGroupCompanyDocumentID =" + SBase.Utils.SQLSetIdStr(mConfirmGroupCompanyDocumentID);
                sqlstr += ",DoAutoSendDocs =" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDoAutoSendDocs);
                sqlstr += ",OnlineReservationText =" + SBase.Utils.SQLString(mOnlineReservationText, false);
                sqlstr += ",ManualReservationText =" + SBase.Utils.SQLString(mManualReservationText, false);
                sqlstr += ",ShowOnlineModeOfTravel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineModeOfTravel);
                sqlstr += ",ShowOnlineBusinessSource=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowOnlineBusinessSource);
                sqlstr += ",CheckInEmailSubject =" + SBase.Utils.SQLString(mCheckInEmailSubject, false);
                sqlstr += ",CheckInEmailSMSBody =" + SBase.Utils.SQLString(mCheckInEmailSMSBody, false);
                // Binds CurrencyNumber and ForeignCurrencyID through parameters and ends with
                // "PreOrderProductsOnCheckInApp =" for the next line to complete.
                sqlstr += ",CurrencyNumber=@CurrencyNumber,ForeignCurrencyID=@ForeignCurrencyID,PreOrderProductsOnCheckInApp =";
                // Completes the PreOrderProductsOnCheckInApp assignment.
                sqlstr += DatabaseHandlers.DatabaseHandler.SQLBoolean(mPreOrderProductsOnCheckInApp);
                sqlstr += ",PreCheckInMessage =" + SBase.Utils.SQLString(mPreCheckInMessage, false);
                sqlstr += ",EnforcePhotoMessage =" + SBase.Utils.SQLString(mEnforcePhotoMessage, false);
                sqlstr += ",EnforceImageMessage =" + SBase.Utils.SQLString(mEnforceImageMessage, false);
                sqlstr += ",PhotoButtonText =" + SBase.Utils.SQLString(mPhotoButtonText, false);
                sqlstr += ",AttachPhotoButtonText =" + SBase.Utils.SQLString(mAttachPhotoButtonText, false);
                sqlstr += ",AccountingCompanyName=" + SBase.Utils.SQLString(AccountingCompanyName, true);
                // Reads the EmployeeGroupDoNotify and EmployeeNotifyGroupID properties, where the
                // INSERT reads the fields.
                sqlstr += ",EmployeeGroupDoNotify=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(EmployeeGroupDoNotify);
                sqlstr += ",EmployeeNotifyGroupID=" + SBase.Utils.SQLSetIdStr(EmployeeNotifyGroupID);
                // ShowAvailability and AllowPayLater are written only in the UPDATE.
                sqlstr += ",ShowAvailability=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mShowAvailability);
                sqlstr += ",AllowPayLater=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAllowPayLater);
                // The remote POS port is stored through the id helper, together with the IP
                // written earlier in this branch.
                sqlstr += ",POSRemoteResIPPort=" + SBase.Utils.SQLSetIdStr(mPOSRemoteRes.IPPort);
                // The gratuity flags are written here, including any default applied at the top of
                // the method.
                sqlstr += ",ManagePOSGratuities=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mManagePOSGratuities);
                sqlstr += ",ManageRESGratuities=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mManageRESGratuities);
                // The map pin, the invoice layout flags, the booking id, the pre-check-in document
                // and the notify emails from here are all assignments found only in the UPDATE.
                sqlstr += ",GoogleMapsPin=" + SBase.Utils.SQLString(mGoogleMapsPin, true);
                sqlstr += ",InvoiceStandardSummary=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceStandardSummary);
                sqlstr += ",InvoiceArrivalDepartDateCheck=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceArrivalDepartDateCheck);
                sqlstr += ",InvoiceRoomOption=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoiceRoomOption);
                sqlstr += ",InvoicePerPerson=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoicePerPerson);
                sqlstr += ",InvoicePerNight=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mInvoicePerNight);
                sqlstr += ",EGuestMessage =" + SBase.Utils.SQLString(mEGuestMessage, false);
                sqlstr += ",NightsBridgeBBID=" + SBase.Utils.SQLString(mNightsBridgeBBID, true);
                // PreCheckInHTMLDocID goes through the id helper.
                sqlstr += ",PreCheckInHTMLDocID=" + SBase.Utils.SQLSetIdStr(mPreCheckInHTMLDocID);
                // Two notification email addresses are written as plain strings.
                sqlstr += ",AutomatedNotifyEmail1=" + SBase.Utils.SQLString(mAutomatedNotifyEmail1, true);
                sqlstr += ",AutomatedNotifyEmail2=" + SBase.Utils.SQLString(mAutomatedNotifyEmail2, true);
                sqlstr += ",SetIntCatTaxed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(SetIntCatTaxed);
                sqlstr += ",CasualInvoiceBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualInvoiceBanking);
                sqlstr += ",CasualInvoicePackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualInvoicePackage);
                sqlstr += ",CasualInvoiceCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualInvoiceCancel);
                sqlstr += ",CasualProformaBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualProformaBanking);
                sqlstr += ",CasualProformaPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualProformaPackage);
                sqlstr += ",CasualProformaCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCasualProformaCancel);
                sqlstr += ",DebtorInvoiceBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorInvoiceBanking);
                sqlstr += ",DebtorInvoicePackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorInvoicePackage);
                sqlstr += ",DebtorInvoiceCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorInvoiceCancel);
                sqlstr += ",DebtorProformaBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorProformaBanking);
                sqlstr += ",DebtorProformaPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorProformaPackage);
                sqlstr += ",DebtorProformaCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDebtorProformaCancel);
                // The Google Hotel name and its activated and linked flags are written only by the
                // UPDATE.
                sqlstr += ",GoogleHotelPropertyName=" + SBase.Utils.SQLString(mGoogleHotelPropertyName, true);
                sqlstr += ",GoogleHotelActivated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGoogleHotelActivated);
                sqlstr += ",GoogleHotelLinked=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGoogleHotelLinked);
                // Reads mDisplayUnitsLeft, where the INSERT reads the DisplayUnitsLeft property.
                sqlstr += ",DisplayUnitsLeft=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisplayUnitsLeft);
                sqlstr += ",TelMobile=" + Tables.SQLString("SdVenues", "TelMobile", mTelMobile, true);
                sqlstr += ",AutoInvPostedDebtorsFromPOS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutoInvPostedDebtorsFromPOS);
                sqlstr += ",PastelDeliveryCode=" + Tables.SQLString("SdVenues", "PastelDeliveryCode", PastelDeliveryCode, true);
                sqlstr += ",PastelDeliveryDescription=" + Tables.SQLString("SdVenues", "PastelDeliveryDescription", PastelDeliveryDescription, true);
                sqlstr += ",PastelSupDiscCode=" + Tables.SQLString("SdVenues", "PastelSupDiscCode", PastelSupDiscCode, true);
                sqlstr += ",PastelSupDiscDescription=" + Tables.SQLString("SdVenues", "PastelSupDiscDescription", PastelSupDiscDescription, true);
                // A logout time of zero or less is stored as 30, any other value as it is: 0 gives
                // 30, -5 gives 30, 45 stays 45. The INSERT has no AutoLogoutTime column.
                sqlstr += ",AutoLogoutTime=" + (mAutoLogoutTime <= 0 ? 30 : mAutoLogoutTime);
                sqlstr += ",PostPaymentsSummary=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(PostPaymentsSummary);
                sqlstr += ",SupplierPrefix=" + Tables.SQLString("SdVenues", "SupplierPrefix", SupplierPrefix, true);
                sqlstr += ",PastelRCDepositCode=" + Tables.SQLString("SdVenues", "PastelRCDepositCode", PastelRCDepositCode, true);
                sqlstr += ",PastelRCDepositDescription=" + Tables.SQLString("SdVenues", "PastelRCDepositDescription", PastelRCDepositDescription, true);

                // The statement flags are assigned in the same order as in the INSERT, though
                // order does not matter in SET.
                sqlstr += ",CompanyStatementBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCompanyStatementBanking);
                sqlstr += ",CompanyStatementCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCompanyStatementCancel);
                sqlstr += ",GuestStatementBanking=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestStatementBanking);
                sqlstr += ",GuestStatementCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestStatementCancel);
                sqlstr += ",AccountingAnalysisTypeID=" + Tables.SQLString("SdVenues", "AccountingAnalysisTypeID", AccountingAnalysisTypeID, true);
                sqlstr += ",AccAnalysisTypeDescription=" + Tables.SQLString("SdVenues", "AccAnalysisTypeDescription", AccAnalysisTypeDescription, true);
                // The mapping flags written here are compared after the save with the cached
                // venue's MapByCategory to decide whether to clear product mappings.
                sqlstr += ",MapByCategory=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(MapByCategory);
                sqlstr += ",MapBySubCategory=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(MapBySubCategory);
                sqlstr += ",MapRevCentres=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(MapRevCentres);
                // The SMS confirmation flags and numbers are written only in the UPDATE.
                sqlstr += ",SendGuestConfirmationSMS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(SendGuestConfirmationSMS);
                sqlstr += ",SendVenueConfirmationSMS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(SendVenueConfirmationSMS);
                sqlstr += ",SMSConfNumbers=" + SBase.Utils.SQLString(mSMSConfNumbers,true);
                // The row is chosen by mVenueID, which must already be set on the instance. If no
                // row has that id, the statement affects 0 rows and the method returns false.
                sqlstr += " WHERE VenueID=" + mVenueID.ToString();
            }
            // Any exception below, including one rethrown from the inner catch, ends in the
            // logging and wrapping handler at the bottom.
            try
            {
                // Declared outside the inner try as null so the catch can tell whether a
                // transaction was started before the failure.
                DbTransaction tr = null;
                // The database handler is disposed when the block ends, after the commit or the
                // rollback.
                using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    try
                    {
                        // Every statement from here to the commit runs in this one transaction, so
                        // the venue row, the invoice setup, the mapping cleanup, the shared
                        // contacts and the account row are saved or rolled back together.
                        tr = db.BeginTransaction();
                        // The command is created before its parameters are added, the same order
                        // the account update further down follows.
                        db.CreateCommand(sqlstr, tr);
                        // The .Date strips the time, so a backup at 14:30 on a given day is stored
                        // as midnight of that day. The renovation dates below are truncated the
                        // same way.
                        db.AddParameter("@LastBackupDate", System.Data.DbType.DateTime, mLastBackupDate.Date, System.Data.ParameterDirection.Input);
                        db.AddParameter("@RenovationFrom", System.Data.DbType.DateTime, mRenovationFrom.Date, System.Data.ParameterDirection.Input);
                        db.AddParameter("@RenovationTo", System.Data.DbType.DateTime, mRenovationTo.Date, System.Data.ParameterDirection.Input);
                        // Each of the six parameters matches a placeholder present in both the
                        // INSERT and UPDATE text, so one set of bindings serves either branch.
                        db.AddParameter("@CurrencyNumber", System.Data.DbType.Int32, mCurrencyNumber, System.Data.ParameterDirection.Input);
                        // The symbol is looked up from the currency number at save time, so
                        // CurrencySymbol and CurrencyNumber are always written from the same
                        // mCurrencyNumber.
                        db.AddParameter("@CurrencySymbol", System.Data.DbType.String, SdlCache.CurrencyCodes.GetSymbol(mCurrencyNumber), System.Data.ParameterDirection.Input);
                        db.AddParameter("@ForeignCurrencyID", System.Data.DbType.Int32, mForeignCurrencyID, System.Data.ParameterDirection.Input);
                        // Success means exactly one affected row: 1 gives true, 0 (no matching
                        // VenueID) gives false. The transaction still continues to the later
                        // statements either way.
                        _ok = db.ExecuteNonQuery() == 1;

                        // The invoice setup and the mapping cleanup run only when the venue row
                        // was written. The shared contact and account updates below run
                        // regardless.
                        if (_ok)
                        {
                            // The conference invoice setup is saved through the same handler and
                            // transaction, so its changes commit or roll back with the venue row.
                            mConfInvoiceSetup.Save(isNew, db, tr);
                            // The cached active venue still holds the previous state here, because
                            // it is replaced only after the commit. The DELETE runs only on
                            // updates where that cached object has MapByCategory off and this
                            // object has it on. If the cache holds this same instance, the test is
                            // always false.
                            if (!isNew && SdlCache.ActiveVenue != null && !SdlCache.ActiveVenue.MapByCategory && MapByCategory)
                            {
                                // Clear the cached pastel mappings if needed
                                sqlstr = "DELETE FROM SdlPastelMappings WHERE ((ProductID IS NOT NULL) OR (Purchase_ProductID IS NOT NULL))";
                                // Removes every mapping row that references a sale product or a
                                // purchase product, in the same transaction.
                                db.CreateCommand(sqlstr, tr);
                                db.ExecuteNonQuery();
                            }
                        }

                        // When the contact database is shared, the contact labels are pushed to
                        // every venue, whether or not the main statement reported one row.
                        if (ShareContactDatabase())
                        {
                            // WHERE VenueID > 0 updates every positive-id row in the shared
                            // SdVenues table, so all venues end up with this venue's two contact
                            // labels.
                            sqlstr = "UPDATE " + SdlCache.GetSharedTableName("SdVenues") + " SET ContactText1 = " + SBase.Utils.SQLString(mContactText1, false) + ",ContactText2 = " + SBase.Utils.SQLString(mContactText2, false) + " WHERE VenueID > 0";
                            db.CreateCommand(sqlstr, tr);
                            db.ExecuteNonQuery();
                        }

                        // Copies this venue's name and account number to its SdAccounts row in the
                        // shared table, matched on mAccountID. The number of rows affected is not
                        // checked.
                        sqlstr = "UPDATE " + SdlCache.GetSharedTableName("SdAccounts") + " SET Name = @Name,AccountNumber = @AccountNumber WHERE AccountID = " + mAccountID.ToString();
                        db.CreateCommand(sqlstr, tr);
                        // The name goes through the parameter form of the table-aware helper with
                        // the table and column names, and the account number through
                        // SBase.Utils.SQLStringPar.
                        db.AddParameter("@Name", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "Name", mName, false), System.Data.ParameterDirection.Input);
                        db.AddParameter("@AccountNumber", System.Data.DbType.String, SBase.Utils.SQLStringPar(mAccountNumber, true), System.Data.ParameterDirection.Input);
                        db.ExecuteNonQuery();

                        // Commits only after every statement has run. Any exception before this
                        // point skips the commit and goes to the rollback.
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back only if BeginTransaction succeeded. If it threw, tr is still
                        // null and there is nothing to undo.
                        if (tr != null) tr.Rollback();
                        // Passes the failure to the outer handler, which logs it and adds the
                        // VenueID.
                        throw ex;
                    }
                }

                // Replaces the cached active venue only when one is already set. If it is null,
                // saving does not make this venue active.
                if (SdlCache.ActiveVenue != null)
                {
                    // Runs after the commit and after the mapping check above, which needed the
                    // old cached object for its comparison.
                    SdlCache.ActiveVenue = this;
                }
            }
            catch (Exception ex)
            {
                // The original exception is logged before it is wrapped.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                // Callers receive a new Exception naming the VenueID, with the original as its
                // InnerException, instead of a false return.
                throw new Exception("Could not save Venue information for VenueID=" + mVenueID.ToString(), ex);
            }
            // Reached only without an exception: true when the main statement affected exactly one
            // row, false otherwise.
            return _ok;
        }
    }
}
