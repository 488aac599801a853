/*
 * Loads one venue's configuration row from the SdVenues table into the fields and properties of
 * SdlVenueInfo, using a single wide SELECT whose column positions are hard-wired into every reader
 * call. Load first resets state with InitAll and rejects ids below 1. It then reads at most one
 * row, filling NULL columns with per-column defaults and applying a few normalising rules along
 * the way. Afterwards it loads the configurable invoice setup, may replace the two contact labels
 * from a shared table, and clears the remote POS reservation endpoint when mNightsBridgeBBID is
 * set. A failure in the main read is logged and rethrown wrapped with the venue id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using SBase;
using static BelraBex.Enums;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using LANREVO;
using LanteLio;

namespace BelraBex
{
	public partial class SdlVenueInfo
	{
		#region Public Methods

		/// <summary>
		/// Returns true only when a row for pVenueID was read. It returns false for ids below 1 or
		/// when no row matches, and throws a wrapped exception when the main query or any column
		/// conversion fails. Example: Load(0) runs InitAll, sets mVenueID to 0 and returns false
		/// without opening a connection, so the object is left reset and reports id 0.
		/// </summary>
		public bool Load(int pVenueID)
		{
			// Becomes true only at the very end of the row block, after every column read has
			// succeeded, so a partial read never reports success.
			bool loaded = false;
			// Resetting before the id check means a rejected or unmatched venue leaves the object
			// in its InitAll state rather than holding values from an earlier Load. Many columns
			// below are assigned only when non-NULL, so for those the InitAll value is what
			// remains after a NULL.
			InitAll();
			// The id is stored before validation, so after a rejected call mVenueID still holds
			// the value that was passed in, even a negative one.
			mVenueID = pVenueID;
			if (mVenueID < 1)
				return false;
			try
			{
				// Every reader call below addresses a column by its zero-based position in this
				// list, not by name. Inserting, removing or reordering a column shifts all later
				// positions, and every read after it must be renumbered to match. For example,
				// position 234 is TelBusiness, which is read for mTelBusiness and again as the
				// fallback for mSMSConfNumbers near the end. WITH (NOLOCK) lets the read go ahead
				// without waiting on writers' locks, so it can return uncommitted values.
				string strSQL = "SELECT AccountID,Name,TimeArrive,TimeDepart,DepositPercentage,DepositDays,RoundAccAmnts,ExpiryValue,MayRun,CurrencySymbol,NumberOfRooms,NumberOfSites,NumberOfWorkstations,SupportType,Version,IsRental,AmountAcquired,SupportRemarks,AllocationDays,ForceDeposit,ForceDepositPayment,TomsaPercentage,TomsaDisplay,YearEnd,ExportPath,Child1Text,Child2Text,Child3Text,UserLabel,LinesToSkip,PrintStdHeader,AutomateTransactions,RateIncludeTomsa,Logo_ImageID,Brochure_ImageID,Map_ImageID,Watermark_ImageID,PromptReason,SdVenues.RateNameID,WebService,WebPortNo,WebCheckIPDelay,WebPingHostDelay,WebCGUIDno,WebVGUIDno,WebDescription,CommAutomate,CommOnInvoice,CommOnAccomOnly,PromptCashup,ProtectReports,UserField1Label,UserField2Label,UserField3Label,InvoiceSummarisePackages,InvoiceExclLevyFromPackage,InvoiceShowRateNameAcc,TimeDayEnd,ShowUserTasks,IsLite,ResetReserColor,ConfDepositPercentage,ConfPaymentPercentage,ConfPaymentDays,BOSinRES,Latitude,Longitude,InvoiceShowRateNameNonAcc,IsTrail,BOSinCMS,SuppOpt1, ReserSkin,SrvPortNo,Int_UserID,TentativeText,ResResponsibleText, ForceRateAsk, ActiveOutsInPOS,PrintNotePad,UseDebtors,WlistAsQuotes,DepositDateType,DepositAccType,DepositLessComm,CancelResWithPayments,AllowTransEditAny,AllowTransReverseAny,AllowInvoiceCancel,UseProductTypeRate,InvoiceSummariseAcc,VenueSupport,PastelCatagory,ContactText1,ContactText2,UseOLDDocs,UseHTMLInvoices,CancellationPolicy,InvoiceMessage,ProFormaMessage,DepositMessage,WaitlistMessage,QuotationMessage,InvoiceHeader,ProFormaHeader,DepositHeader,WaitlistHeader,QuotationHeader,InvoiceBanking,ProFormaBanking,DepositBanking,WaitlistBanking,QuotationBanking,InvoiceCancel,ProFormaCancel,DepositCancel,WaitlistCancel,QuotationCancel,CheckOutWithoutInvoice,AllowSMSWebservice,InvoiceSummariseNonAcc,InvoiceDisplayAcc,WordTemplate,CRSTimerSpeed,CRSActive,SdVenues.Reservation_RateNameID,PastelDebtorControlAccount,PastelGuestControlAccount,EnforceContactText1,EnforceContactText2,EnforceBussinessSource,EnforceCarReg1,EnforceEmail,EnforceFax,EnforceFname,EnforceLname,EnforceMobile,EnforceNationality,EnforceReason,EnforceReservationText1,EnforceReservationText2,EnforceReservationText3,EnforceReservationText4,EnforceType,EnforceVoucherNumber,EnforceTelNo,InvoiceDisplayNonAcc,InvoiceDescAcc,InvoiceDescNonAcc,CRSAddress,MaxGuests,Location,VenueType,SinglesFrom,DormsFrom,SharingFrom,ChildPolicy,StarGrading,WebDescriptionShort,Attractions,EventsActivities,FacilitiesProvided,LanguagesSpoken,Directions,WebCancellationPolicy,DistFromAirport,AirportName,ExtWebsites,Main_ImageID,Small_ImageID,Rooms_ImageID,Facilities_ImageID,WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,WebsiteVenueNameColorR,WebsiteVenueNameColorG,WebsiteVenueNameColorB,WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB,CRSFullControl,PrimaryTaxCode,LongStayTaxCode,GDCCharacter,InvoiceDisplayPayExp,InvoiceSummarisePayExp,RecordInternetPayments,AllowCheckOutWithoutPayments,CMSTimeArrive,CMSTimeDepart,InvoiceDetailedConfAccDesc,CMSStartMonday,InvoiceFormat,ForceTaxSelection,ShowSubTotals,ShowCustomHeader,KeyCardHostName,KeyCardPortNumber,KeyCardUserGroup,KeyCardUserType,KeyCardLicenseCode,KeyCardApplicationName,AutomateTransactionsAtDayEnd,GenerateAllDays,DepositAccomOnly,ConfDepositAccomConfOnly,ActivateSurveyInterface,AllowCRSHistory,InvoiceSummarisePackagesByDay,GenAccommFromRates,ActivateMajesticInterface,ContactDatabaseServer,ContactDatabaseName,AddressWorkAddress,AddressWorkCity,AddressWorkProv,AddressWorkCode,AddressWorkCntryID,AddressPostalAddress,AddressPostalCity,AddressPostalProv,AddressPostalCode,AddressPostalCntryID,CompanyRegNo,VATRegNo,TelBusiness,TelAfterHours,TelFax,EmailManager,WebSite,CCardTypeID,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,BankAccountTypeID,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,BlockPos,AccountNumber,ConfDepositDays,CompanyName,MerchantNumber,Font,EnforceOnlineModeOfTravel,EnforceOnlineBusinessSource,DefaultCountryID,DefaultTitleID,ProtectInvoices,ForceCashupsBeforeDayEnd,DayEndPaymentsByCaptureDate,ShowSummary,LevyHeading,SurveyEmailAddress,SurveyActive,SurveyManualControl,EnforceOnCheckIn,DrawStockFromMainStorage,BackupSetting,LastBackupDate,EnforceProvinceState,InvSummarisePackagesByReservation,InvoiceSummarisePOSTrans,BirthdayMessage,BirthdayEmailSubject,AnniversaryMessage,AnniversaryEmailSubject,SmallRemarks,ConvertCustomDocsPDF,EstID,eGuestSurvUID,eGuestSurvPDW,ManageByInvoiceControl,NonAccommodationTaxCode,ZeroRatedTaxCode,StandardAccommodationTaxCode,BadDebtTaxCode,AccountingSystemType,Pastel_Live,PastelGLSupplierCode,PastelGLSupplierDescription,PastelSupplierItemID,PastelSupplierTaxID,PastelCashSaleID,PastelCompanyID,PastelCreateItemID,PastelCustomerCatCash,PastelCustomerCatGuest,PastelCustomerCatCompany,AutomatedEmailMessage,PastelExludeSuppliersGRVs,RevinateUsername,RevinatePassword,EverlyticAPIKey,EverlyticUserName,PostSummary,PayNowID,PastelGuestControlID,DisallowUpgrade,SageUserName,SagePassword,PastelAccommodationTaxItemID,PastelZeroTaxItemID,PastelExcludePayments,PermitInHouseCheckedOutOnly,KeyCardProvider,IndemnityText,CMSAutomateAccomChg,RequestBackup,ActivateForeignCurrency,AlternativeCurrencyName,FixCommission,GOAText,GOSMsgCellNo,eGuestText,InvoicePackage,ProFormaPackage,DepositPackage,WaitlistPackage,QuotationPackage,IgnoreDatesOnCheckInAppSearch,PastelGLDepositCode,PastelGLDepositDescription,ReplicateOptionsMaster,ReplicateOptionsSlave1,ReplicateOptionsSlave2,CancellationPolicyConference,AdminFirstName,AdminLastName,WebCancellationPolicy2,PetsPolicy,ChildPolicy2,GuestIdentification,InformArrivalTime,Renovation,PayBeforeStay,SecurityDeposit,SecurityDepositAmount,AirportCode,TransportPrice,JourneyTime,TransportArranged,TransportType,TattooRestriction,RenovationFrom,RenovationTo,HasRestaurant,BreakfastPrice,ReportServers,SdVenues.Conference_RateNameID,DefaultCMSCalenderView,EnforceOnlineMobileNo,EnforceOnlineTelNo,EnforceOnlineAddress ,EnforceOnlineNationality,ShowOnlineModeOfTravel,ShowOnlineBusinessSource,ShowOnlineMobileNo,ShowOnlineTelNo,ShowOnlineAddress ,ShowOnlineNationality,Scale_EAN_Code,ESDActive,ProformaFormat,QuotationFormat,WaitlistFormat,DepositFormat,WordInvoiceTemplate,WordProformaTemplate,WordDepositTemplate,WordQuotationTemplate,WordWaitlistTemplate,CalendarDisplay,ServerNo,SingleGroupContact,PastelExpensesCode,PermitActiveOutDayEnd,ForceDayEndDays,PastelExpensesDescription,PastelCOSCode,PastelCOSDescription,POSRemoteResIP,POSRemoteResPostCasualSales,PersonalInfoAuthText,MarketingAuthText,InvoiceSummarisePackagesByPax,AutoCancelReservations,BreakfastEndTime,LunchEndTime,DinnerStartTime,DinnerEndTime,PostSummaryTotals,PastelDebtorControlGuid,PastelCashSaleGuid,PastelAccommodationTaxItemCode,PastelSupplierItemGuid,PastelCreateItemGuid,BookingComVenueName,SecurityDepositCollectMethod,SecurityDepositCollectWhen,SecurityDepositCollectNumDays,SecurityDepositReturnMethod,SecurityDepositReturnWhen,EnforceOnlineIDPassport,ShowOnlineIDPassport,PastelPayoutSuppAccountID,AllowDuplicateKeyCards,ShowRatePDF,PayGateCompanyID,PayGatePassword,CMSAutomateConfChg,ZapperMerchantID,ZapperIP,ZapperPort,ZapperToken,ZapperKey,ZapperCurrencyID,ZapperSiteID,AutoMoveTempBookings,AllocateSupervisorPaymentsToWaiter,BDCReviewUserID,ReviewTotalScore,ReviewCleanScore,ReviewLocationScore,ReviewComfortScore,ReviewValueScore,PreventNonZeroCutCard,EmployeeDoNotify,EmployeeNotifyID,AutoSendAccomConfirmation,AutoSendConfConfirmation,AutoInvoiceBanking,AutoInvoicePackage,AutoInvoiceCancel,BookingcomMessage,ConfirmGuestDocumentID,ConfirmCompanyDocumentID,ConfirmGroupGuestDocumentID,ConfirmGroupCompanyDocumentID,DoAutoSendDocs,OnlineReservationText,ManualReservationText,SaveCancelAsNoShow,ESDDeviceID,ESDHostName,ESDPort,ESDPosSerialNumber,ESDPosVendor,ESDStartDate,ESDTerminalID,CheckInEmailSubject,CheckInEmailSMSBody,CurrencyNumber,ForeignCurrencyID,PreOrderProductsOnCheckInApp,PreCheckInMessage,EnforcePhotoMessage,EnforceImageMessage,PhotoButtonText,AttachPhotoButtonText,AccountingCompanyName,EmployeeGroupDoNotify,EmployeeNotifyGroupID,ShowAvailability,AllowPayLater,POSRemoteResIPPort,ManagePOSGratuities,ManageRESGratuities,GoogleMapsPin,InvoiceStandardSummary,InvoiceArrivalDepartDateCheck,InvoiceRoomOption,InvoicePerPerson,InvoicePerNight,EGuestMessage,NightsBridgeBBID,PreCheckInHTMLDocID,AutomatedNotifyEmail1,AutomatedNotifyEmail2,SetIntCatTaxed,CasualInvoiceBanking,CasualInvoicePackage,CasualInvoiceCancel,CasualProformaBanking,CasualProformaPackage,CasualProformaCancel,DebtorInvoiceBanking,DebtorInvoicePackage,DebtorInvoiceCancel,DebtorProformaBanking,DebtorProformaPackage,DebtorProformaCancel,GoogleHotelPropertyName,GoogleHotelActivated,GoogleHotelLinked,DisplayUnitsLeft,TelMobile,AutoInvPostedDebtorsFromPOS,PastelDeliveryCode,PastelDeliveryDescription,PastelDeliveryID,PastelDeliveryGuid,PastelSupDiscCode,PastelSupDiscDescription,PastelSupDiscID,PastelSupDiscGuid,PastelDepositID,PastelDepositGuid,AutoLogoutTime,PostPaymentsSummary,SupplierPrefix,PastelCatDeposit,PastelRCDepositID,PastelRCDepositCode,PastelRCDepositDescription,CompanyStatementBanking,CompanyStatementCancel,GuestStatementBanking,GuestStatementCancel,AccountingAnalysisTypeID,AccAnalysisTypeDescription,MapByCategory,MapBySubCategory,MapRevCentres,SendGuestConfirmationSMS,SendVenueConfirmationSMS,SMSConfNumbers,PastelPurchasesTaxItemCode FROM SdVenues WITH (NOLOCK)" + " WHERE " +
								"SdVenues.VenueID=" + mVenueID.ToString();

				// Both the venue query and the shared contact query run through this one handler,
				// which is disposed when the block ends, including when an exception propagates
				// out of it.
				using (IDatabase sqlDb = DatabaseHandler.GetDatabaseHandler(""))
				{
					// No parameters are passed because the venue id is already part of the
					// statement text.
					sqlDb.CreateCommand(strSQL, null);
					// Only the first row is consumed, through the single Read below.
					DbDataReader dr = sqlDb.ExecuteReader();
					// At most one row is read. If no venue matches, loaded stays false and the
					// fields keep their InitAll values, but the configurable invoice setup and
					// shared labels below are still loaded.
					if (dr.Read())
					{
						mAccountID = sqlDb.SQLGetId(dr, 0);
						// mName is assigned only when the column is non-NULL and otherwise keeps
						// its InitAll value. The two time columns next to it fall back to an empty
						// string instead.
						if (!dr.IsDBNull(1))
							mName = dr.GetString(1);
						if (!dr.IsDBNull(2))
							mTimeArrive = dr.GetString(2);
						else
							mTimeArrive = "";
						if (!dr.IsDBNull(3))
							mTimeDepart = dr.GetString(3);
						else
							mTimeDepart = "";
						// A NULL DepositPercentage becomes 50 and a NULL DepositDays becomes -30.
						// These are fixed fallbacks, not values computed from other columns.
						if (!dr.IsDBNull(4))
							mDepositPercentage = dr.GetFloat(4);
						else
							mDepositPercentage = 50;
						if (!dr.IsDBNull(5))
							mDepositDue = dr.GetInt16(5);
						else
							mDepositDue = -30;
						// Columns read straight through a typed getter, as RoundAccAmnts is here,
						// have no NULL test. A NULL makes the getter throw, and the outer catch
						// turns that into the wrapped load exception. Every directly read column
						// in this block must therefore hold a value for the load to succeed.
						mRoundAccAmnts = dr.GetBoolean(6);
						if (!dr.IsDBNull(7))
							mExpiryValue = dr.GetString(7);
						// NumberOfRooms falls back to 1, whereas NumberOfSites and
						// NumberOfWorkstations fall back to 0. Positions 8 and 9 are not read
						// here: mCurrencySymbol is derived later from the currency number instead.
						if (!dr.IsDBNull(10))
							mNumberOfRooms = dr.GetInt32(10);
						else
							mNumberOfRooms = 1;
						if (!dr.IsDBNull(11))
							mNumberOfSites = dr.GetInt32(11);
						else
							mNumberOfSites = 0;
						if (!dr.IsDBNull(12))
							mNumberOfWorkstations = dr.GetInt32(12);
						else
							mNumberOfWorkstations = 0;
						if (!dr.IsDBNull(13))
							mSupportType = dr.GetString(13);
						else
							mSupportType = "";
						if (!dr.IsDBNull(14))
							mVersion = dr.GetString(14);
						else
							mVersion = "";
						if (!dr.IsDBNull(15))
							mIsRental = dr.GetBoolean(15);
						else
							mIsRental = false;
						// A NULL AmountAcquired becomes a decimal zero, and a NULL IsRental
						// becomes false.
						if (!dr.IsDBNull(16))
							mAmountAcquired = dr.GetDecimal(16);
						else
							mAmountAcquired = 0;
						if (!dr.IsDBNull(17))
							mSupportRemarks = dr.GetString(17);
						else
							mSupportRemarks = "";
						// AllocationDays, YearEnd and LinesToSkip are read with GetByte, so the
						// fields receive values from 0 to 255.
						mAllocDays = dr.GetByte(18);
						mForceDeposit = dr.GetBoolean(19);
						mForceDepositPayment = dr.GetBoolean(20);
						// TomsaPercentage is read as a float with no NULL fallback, unlike
						// DepositPercentage above, which falls back to 50.
						mTomsaPercentage = dr.GetFloat(21);
						mTomsaDisplay = dr.GetBoolean(22);
						mYearEnd = dr.GetByte(23);
						if (!dr.IsDBNull(24))
							mExportPath = dr.GetString(24);
						else
							mExportPath = "";
						// A NULL child label or UserLabel falls back to a placeholder equal to the
						// field's own name. An empty string stored in the column is kept as it is,
						// so the label can still end up blank.
						if (!dr.IsDBNull(25))
							mChild1Text = dr.GetString(25);
						else
							mChild1Text = "Child1";
						if (!dr.IsDBNull(26))
							mChild2Text = dr.GetString(26);
						else
							mChild2Text = "Child2";
						if (!dr.IsDBNull(27))
							mChild3Text = dr.GetString(27);
						else
							mChild3Text = "Child3";
						// The UserLabel column at position 28 fills mReservationText1. The
						// UserField1Label to UserField3Label columns at 51 to 53 fill
						// mReservationText2 to mReservationText4 further down.
						if (!dr.IsDBNull(28))
							mReservationText1 = dr.GetString(28);
						else
							mReservationText1 = "ReservationText1";
						mLinesToSkip = dr.GetByte(29);
						mPrintStdHeader = dr.GetBoolean(30);
						mAutomateTransactions = dr.GetBoolean(31);
						mRateIncludeTomsa = dr.GetBoolean(32);
						mLogoImageID = sqlDb.SQLGetId(dr, 33);
						mBrochureImageID = sqlDb.SQLGetId(dr, 34);
						mMapImageID = sqlDb.SQLGetId(dr, 35);
						mWatermarkImageID = sqlDb.SQLGetId(dr, 36);
						mPromptReason = dr.GetBoolean(37);
						// The RateName id comes from the SdVenues table itself (the qualified name
						// in the SELECT). Further down, the reservation and conference rate name
						// ids at positions 124 and 363 come from the same table.
						mDefaultRateNameID = sqlDb.SQLGetId(dr, 38);

						// These web settings test for NULL first and map it to an empty string or
						// Guid.Empty. Guid.Empty therefore marks an unset GUID in WebHolderGUID
						// and WebVenueGUID, which are read from the WebCGUIDno and WebVGUIDno
						// columns.
						if (dr.IsDBNull(39))
							WebService = "";
						else
							WebService = dr.GetString(39);
						WebPortNo = sqlDb.SQLGetId(dr, 40);
						WebCheckIPDelay = sqlDb.SQLGetId(dr, 41);
						WebPingHostDelay = sqlDb.SQLGetId(dr, 42);
						if (dr.IsDBNull(43))
							WebHolderGUID = Guid.Empty;
						else
							WebHolderGUID = dr.GetGuid(43);
						if (dr.IsDBNull(44))
							WebVenueGUID = Guid.Empty;
						else
							WebVenueGUID = dr.GetGuid(44);
						// The WebDescription column at position 45 is stored in the
						// TermsAndConditions property.
						if (dr.IsDBNull(45))
							TermsAndConditions = "";
						else
							TermsAndConditions = dr.GetString(45);
						mCommAutomate = dr.GetBoolean(46);
						mCommOnInvoice = dr.GetBoolean(47);
						mCommOnAccomOnly = dr.GetBoolean(48);
						mPromptCashup = dr.GetBoolean(49);
						mProtectReports = dr.GetBoolean(50);
						if (!dr.IsDBNull(51))
							mReservationText2 = dr.GetString(51);
						else
							mReservationText2 = "ReservationText2";
						if (!dr.IsDBNull(52))
							mReservationText3 = dr.GetString(52);
						else
							mReservationText3 = "ReservationText3";
						if (!dr.IsDBNull(53))
							mReservationText4 = dr.GetString(53);
						else
							mReservationText4 = "ReservationText4";
						mInvoiceSummarisePackages = dr.GetBoolean(54);
						mInvoiceExclLevyFromPackage = dr.GetBoolean(55);
						mInvoiceShowRateNameAcc = dr.GetBoolean(56);
						// A NULL day-end time becomes the string "8:00". It is kept as text and
						// not parsed here.
						if (!dr.IsDBNull(57))
							mTimeDayEnd = dr.GetString(57);
						else
							mTimeDayEnd = "8:00";
						mShowUserTasks = dr.GetBoolean(58);
						mIsLite = dr.GetBoolean(59);
						mResetReserColor = dr.GetBoolean(60);
						// The conference deposit and payment values are required columns, with no
						// fallback. The deposit fallbacks of 50 and -30 above apply only to the
						// accommodation deposit columns.
						mConfDepositPercentage = dr.GetFloat(61);
						mConfPaymentPercentage = dr.GetFloat(62);
						mConfPaymentDue = dr.GetInt16(63);
						mBOSinRES = dr.GetBoolean(64);
						// A NULL coordinate becomes 0, so a venue without a stored position reads
						// as latitude 0, longitude 0.
						if (dr.IsDBNull(65))
							mLatitude = 0;
						else
							mLatitude = dr.GetDouble(65);
						if (dr.IsDBNull(66))
							mLongitude = 0;
						else
							mLongitude = dr.GetDouble(66);
						mInvoiceShowRateNameNonAcc = dr.GetBoolean(67);
						mIsTrail = dr.GetBoolean(68);
						mBOSinCMS = dr.GetBoolean(69);
						// The SuppOpt1 column fills mHasSupport1.
						mHasSupport1 = dr.GetBoolean(70);
						// Only a stored ReserSkin value of 1 selects SkinTypes.Skin1. Any other
						// value leaves mSkinType as InitAll set it.
						if (dr.GetByte(71) == 1)
							mSkinType = SkinTypes.Skin1;
						mSrvPortNo = dr.GetInt32(72);
						mInterfaceUserID = sqlDb.SQLGetId(dr, 73);
						// Any interface user id at or below 0 is forced to 1. For example, a
						// stored 0 becomes 1, so mInterfaceUserID is positive after a successful
						// read.
						if (mInterfaceUserID <= 0)
							mInterfaceUserID = 1;
						if (dr.IsDBNull(74))
							mTentativeText = "";
						else
							mTentativeText = dr.GetString(74);
						// ResResponsibleText falls back to "Responsible Employee", while
						// TentativeText just above falls back to an empty string.
						if (dr.IsDBNull(75))
							mResResponsibleText = "Responsible Employee";
						else
							mResResponsibleText = dr.GetString(75);
						mForceRateAsk = dr.GetBoolean(76);
						mActiveOutsInPOS = dr.GetBoolean(77);
						mPrintNotePad = dr.GetBoolean(78);
						mUseDebtors = dr.GetBoolean(79);
						mWlistAsQuotes = dr.GetBoolean(80);
						// DepositDateType and DepositAccType are required integer columns. Their
						// meaning lies in the code that consumes them, not here.
						mDepositDateType = dr.GetInt32(81);
						mDepositAccType = dr.GetInt32(82);
						mDepositLessComm = dr.GetBoolean(83);
						mCancelReservationWithPayments = dr.GetBoolean(84);
						mAllowTransEditAny = dr.GetBoolean(85);
						mAllowTransReverseAny = dr.GetBoolean(86);
						mAllowInvoiceCancel = dr.GetBoolean(87);
						mUseProductTypeRate = true;
						mInvoiceSummariseAcc = dr.GetInt32(89);
						if (dr.IsDBNull(90))
							mVenueSupport = "";
						else
							mVenueSupport = dr.GetString(90);
						// The PastelCatagory column is read as a byte into mPastelCategory. The
						// field name is spelled differently from the column name.
						mPastelCategory = dr.GetByte(91);
						// These per-venue contact labels can be overwritten later by the
						// shared-table query when the contact database is shared.
						if (!dr.IsDBNull(92))
							mContactText1 = dr.GetString(92);
						else
							mContactText1 = "ContactText1";
						if (!dr.IsDBNull(93))
							mContactText2 = dr.GetString(93);
						else
							mContactText2 = "ContactText2";
						mUseOLDDocs = dr.GetBoolean(94);
						mUseHTMLInvoices = dr.GetBoolean(95);
						// The document message and header columns at positions 96 to 106 go
						// through SQLGetString. The matching banking and cancel flags at 107 to
						// 116 are required booleans read directly.
						mCancellationPolicy = sqlDb.SQLGetString(dr, 96);
						mInvoiceMessage = sqlDb.SQLGetString(dr, 97);
						mProFormaMessage = sqlDb.SQLGetString(dr, 98);
						mDepositMessage = sqlDb.SQLGetString(dr, 99);
						mWaitlistMessage = sqlDb.SQLGetString(dr, 100);
						mQuotationMessage = sqlDb.SQLGetString(dr, 101);
						mInvoiceHeader = sqlDb.SQLGetString(dr, 102);
						mProFormaHeader = sqlDb.SQLGetString(dr, 103);
						mDepositHeader = sqlDb.SQLGetString(dr, 104);
						mWaitlistHeader = sqlDb.SQLGetString(dr, 105);
						mQuotationHeader = sqlDb.SQLGetString(dr, 106);
						mInvoiceBanking = dr.GetBoolean(107);
						mProFormaBanking = dr.GetBoolean(108);
						mDepositBanking = dr.GetBoolean(109);
						mWaitlistBanking = dr.GetBoolean(110);
						mQuotationBanking = dr.GetBoolean(111);
						mInvoiceCancel = dr.GetBoolean(112);
						mProFormaCancel = dr.GetBoolean(113);
						mDepositCancel = dr.GetBoolean(114);
						mWaitlistCancel = dr.GetBoolean(115);
						mQuotationCancel = dr.GetBoolean(116);
						// The CheckOutWithoutInvoice column fills mAllowCheckOutWithoutInvoice.
						mAllowCheckOutWithoutInvoice = dr.GetBoolean(117);
						mAllowSMSWebservice = dr.GetBoolean(118);
						mInvoiceSummariseNonAcc = dr.GetInt32(119);
						mInvoiceDisplayAcc = dr.GetInt32(120);
						mWordTemplate = sqlDb.SQLGetId(dr, 121);
						// Positions 122 and 123 (CRSTimerSpeed and CRSActive) are not read, so
						// this read jumps to position 124, the reservation rate name id.
						mDefaultReservationRateNameID = sqlDb.SQLGetId(dr, 124);
						mPastelDebtorControlAccount = sqlDb.SQLGetString(dr, 125);
						mPastelGuestControlAccount = sqlDb.SQLGetString(dr, 126);
						// The Enforce flags at positions 127 to 144 are a contiguous run of
						// required booleans. Their order must match the SELECT list exactly.
						mEnforceContactText1 = dr.GetBoolean(127);
						mEnforceContactText2 = dr.GetBoolean(128);
						mEnforceBussinessSource = dr.GetBoolean(129);
						mEnforceCarReg1 = dr.GetBoolean(130);
						mEnforceEmail = dr.GetBoolean(131);
						mEnforceFax = dr.GetBoolean(132);
						mEnforceFname = dr.GetBoolean(133);
						mEnforceLname = dr.GetBoolean(134);
						mEnforceMobile = dr.GetBoolean(135);
						mEnforceNationality = dr.GetBoolean(136);
						mEnforceReason = dr.GetBoolean(137);
						mEnforceReservationText1 = dr.GetBoolean(138);
						mEnforceReservationText2 = dr.GetBoolean(139);
						mEnforceReservationText3 = dr.GetBoolean(140);
						mEnforceReservationText4 = dr.GetBoolean(141);
						mEnforceType = dr.GetBoolean(142);
						mEnforceVoucherNumber = dr.GetBoolean(143);
						mEnforceTelNo = dr.GetBoolean(144);
						// A negative value from SQLGetId is clamped to 0, so mInvoiceDisplayNonAcc
						// is never below 0 after a successful read.
						mInvoiceDisplayNonAcc = sqlDb.SQLGetId(dr, 145);
						if (mInvoiceDisplayNonAcc < 0)
							mInvoiceDisplayNonAcc = 0;
						// Both invoice descriptions use GetString directly, so they have to be
						// non-NULL for the load to succeed.
						mInvoiceDescAcc = dr.GetString(146);
						mInvoiceDescNonAcc = dr.GetString(147);
						mMaxGuests = sqlDb.SQLGetId(dr, 149);

						// Location is stored as one comma-separated string and appended piece by
						// piece to mLocation. Split keeps empty and untrimmed pieces: "Coast,
						// Bush" adds "Coast" and " Bush", and an empty string adds a single empty
						// entry. AddRange appends, so the list also keeps whatever it held before
						// this call.
						tmpStr = "";
						tmpStr = sqlDb.SQLGetString(dr, 150);
						mLocation.AddRange(tmpStr.Split(','));
						
						mVenueType = sqlDb.SQLGetString(dr, 151);
						// The three price-from values are decimals read through SQLGetDecimal,
						// like the later security deposit, transport and breakfast amounts.
						mSinglesFrom = sqlDb.SQLGetDecimal(dr, 152);
						mDormsFrom = sqlDb.SQLGetDecimal(dr, 153);
						mSharingFrom = sqlDb.SQLGetDecimal(dr, 154);
						mChildPolicy = sqlDb.SQLGetString(dr, 155);
						mStarGrading = sqlDb.SQLGetId(dr, 156);
						mWebDescriptionShort = sqlDb.SQLGetString(dr, 157);
						mAttractions = sqlDb.SQLGetString(dr, 158);
						mEventsActivities = sqlDb.SQLGetString(dr, 159);
						tmpStr = "";
						tmpStr = sqlDb.SQLGetString(dr, 160);
						// The same split-and-append rule as for mLocation applies to facilities
						// here and to external websites below.
						mFacilitiesProvided.AddRange(tmpStr.Split(','));
						mLanguagesSpoken = sqlDb.SQLGetString(dr, 161);
						mDirections = sqlDb.SQLGetString(dr, 162);
						mWebCancellationPolicy = sqlDb.SQLGetString(dr, 163);
						mDistFromAirport = sqlDb.SQLGetString(dr, 164);
						mAirportName = sqlDb.SQLGetString(dr, 165);
						tmpStr = "";
						tmpStr = sqlDb.SQLGetString(dr, 166);
						mExtWebsites.AddRange(tmpStr.Split(','));
						// Positions 171 to 189 (the colour components and CRSFullControl) are not
						// read, so the next read jumps from the facilities image at 170 to the tax
						// code at 190.
						mMainImageID = sqlDb.SQLGetId(dr, 167);
						mSmallImageID = sqlDb.SQLGetId(dr, 168);
						mRoomsImageID = sqlDb.SQLGetId(dr, 169);
						mFacilitiesImageID = sqlDb.SQLGetId(dr, 170);
						// A NULL PrimaryTaxCode becomes 1 and a NULL LongStayTaxCode becomes 7.
						// The zero-rated, standard accommodation and bad debt codes further down
						// have their own NULL fallbacks of 0, 8 and 4.
						mPrimaryTaxCode = (dr.IsDBNull(190) ? 1 : dr.GetInt32(190));
						mLongStayTaxCode = (dr.IsDBNull(191) ? 7 : dr.GetInt32(191));
						mGDCCharacter = sqlDb.SQLGetString(dr, 192);
						// Because IsNullOrEmpty also catches null, an empty, missing or "?" value
						// becomes "D". mGDCCharacter is therefore non-empty after a successful
						// read.
						if (string.IsNullOrEmpty(mGDCCharacter))
							mGDCCharacter = "D";
						else if (mGDCCharacter == "?")
							mGDCCharacter = "D";
						mInvoiceDisplayPayExp = dr.GetInt32(193);
						mInvoiceSummarisePayExp = dr.GetInt32(194);
						mRecordInternetPayments = dr.GetBoolean(195);
						// The AllowCheckOutWithoutPayments column fills mAllowCheckOutWithBalance.
						mAllowCheckOutWithBalance = dr.GetBoolean(196);
						// Only the CMS arrival and departure times are trimmed. TimeArrive and
						// TimeDepart above are kept exactly as stored.
						if (!dr.IsDBNull(197))
							mCMSTimeArrive = dr.GetString(197).Trim();
						else
							mCMSTimeArrive = "";
						if (!dr.IsDBNull(198))
							mCMSTimeDepart = dr.GetString(198).Trim();
						else
							mCMSTimeDepart = "";
						mInvoiceDetailedAccConfDesc = dr.GetBoolean(199);
						mCMSStartMonday = dr.GetBoolean(200);
						mInvoiceFormat = dr.GetInt32(201);
						mForceTaxSelection = dr.GetBoolean(202);
						mShowSubTotals = dr.GetBoolean(203);
						mShowCustomHeader = dr.GetBoolean(204);
						// The reads jump from 204 to 211 because the key card columns at 205 to
						// 210 are not read here. Positions 215, 216 and 219 are skipped the same
						// way.
						mAutomateTransactionsAtDayEnd = dr.GetBoolean(211);
						mGenerateAllDays = dr.GetBoolean(212);
						mDepositAccomOnly = dr.GetBoolean(213);
						mConfDepositAccomConfOnly = dr.GetBoolean(214);
						mInvoiceSummarisePackagesByDay = dr.GetBoolean(217);
						mGenAccommFromRates = dr.GetBoolean(218);
						mContactDatabaseServer = sqlDb.SQLGetString(dr, 220);
						mContactDatabaseName = sqlDb.SQLGetString(dr, 221);
						mAddressWorkAddress = sqlDb.SQLGetString(dr, 222);
						mAddressWorkCity = sqlDb.SQLGetString(dr, 223);
						mAddressWorkProv = sqlDb.SQLGetString(dr, 224);
						mAddressWorkCode = sqlDb.SQLGetString(dr, 225);
						mAddressWorkCntryID = sqlDb.SQLGetId(dr, 226);
						mAddressPostalAddress = sqlDb.SQLGetString(dr, 227);
						mAddressPostalCity = sqlDb.SQLGetString(dr, 228);
						mAddressPostalProv = sqlDb.SQLGetString(dr, 229);
						mAddressPostalCode = sqlDb.SQLGetString(dr, 230);
						mAddressPostalCntryID = sqlDb.SQLGetId(dr, 231);
						mCompanyRegNo = sqlDb.SQLGetString(dr, 232);
						mVATRegNo = sqlDb.SQLGetString(dr, 233);
						mTelBusiness = sqlDb.SQLGetString(dr, 234);
						mTelAfterHours = sqlDb.SQLGetString(dr, 235);
						mTelFax = sqlDb.SQLGetString(dr, 236);
						mEmailManager = sqlDb.SQLGetString(dr, 237);
						mWebSite = sqlDb.SQLGetString(dr, 238);
						mCCardTypeID = sqlDb.SQLGetId(dr, 239);
						// The card fields are set only when non-NULL and otherwise keep their
						// InitAll values. The expiry month is read as a byte and the year as a
						// 16-bit integer.
						if (!dr.IsDBNull(240))
							mCCardNumber = dr.GetString(240);
						if (!dr.IsDBNull(241))
							mCCardHolderName = dr.GetString(241);
						if (!dr.IsDBNull(242))
							mCCardCVVCode = dr.GetString(242);
						if (!dr.IsDBNull(243))
							mCCardExpMonth = dr.GetByte(243);
						if (!dr.IsDBNull(244))
							mCCardExpYear = dr.GetInt16(244);
						mBankAccountTypeID = sqlDb.SQLGetId(dr, 245);
						mBankName = sqlDb.SQLGetString(dr, 246);
						mBankBranchName = sqlDb.SQLGetString(dr, 247);
						mBankBranchCode = sqlDb.SQLGetString(dr, 248);
						mBankAccountHolder = sqlDb.SQLGetString(dr, 249);
						mBankAccountNumber = sqlDb.SQLGetString(dr, 250);
						mBankSwiftCode = sqlDb.SQLGetString(dr, 251);
						// A NULL BlockPos is treated as false through the short-circuit && test.
						// Most nullable flags further down use the same pattern.
						mBlockPos = (!dr.IsDBNull(252) && dr.GetBoolean(252));
						mAccountNumber = sqlDb.SQLGetString(dr, 253);
						// ConfDepositDays fills mConfDepositDue and, unlike DepositDays above, has
						// no NULL fallback.
						mConfDepositDue = dr.GetInt16(254);
						mCompanyName = sqlDb.SQLGetString(dr, 255);
						mMerchantNumber = sqlDb.SQLGetString(dr, 256);
						mEnforceOnlineModeOfTravel = dr.GetBoolean(258);
						mEnforceOnlineBusinessSource = dr.GetBoolean(259);
						mDefaultCountryID = dr.GetInt32(260);
						mDefaultTitleID = dr.GetInt32(261);
						mProtectInvoices = dr.GetBoolean(262);
						mForceCashupsBeforeDayEnd = dr.GetBoolean(263);
						mDayEndPaymentsByCaptureDate = dr.GetBoolean(264);
						mShowSummary = dr.GetBoolean(265);
						// The heading is read with an overload that takes "Levy" as an extra
						// argument, unlike the other SQLGetString calls.
						mLevyHeading = sqlDb.SQLGetString(dr, 266, "Levy");
						mSurveyActive = dr.GetBoolean(268);
						mSurveyManualControl = dr.GetBoolean(269);
						mEnforceOnCheckIn = dr.GetBoolean(270);
						mDrawStockFromMainStorage = dr.GetBoolean(271);
						mVenueBackupSetting = sqlDb.SQLGetId(dr, 272);
						// The last backup date and the renovation dates below are read through
						// SQLGetDateTime rather than a direct typed getter.
						mLastBackupDate = sqlDb.SQLGetDateTime(dr, 273);
						mEnforceProvinceState = dr.GetBoolean(274);
						mInvoiceSummarisePackagesByReservation = dr.GetBoolean(275);
						mInvoiceSummarisePOSTrans = dr.GetBoolean(276);
						mBirthdayMessage = sqlDb.SQLGetString(dr, 277);
						mBirthdayEmailSubject = sqlDb.SQLGetString(dr, 278);
						mAnniversaryMessage = sqlDb.SQLGetString(dr, 279);
						mAnniversaryEmailSubject = sqlDb.SQLGetString(dr, 280);
						mSmallRemarksBox = dr.GetBoolean(281);
						mConvertCustomDocsPDF = dr.GetBoolean(282);
						mManageByInvoiceControl = dr.GetBoolean(286);
						// See the tax code fallbacks noted above. A NULL here becomes 0, then 8
						// and 4 for the next two codes.
						mZeroRatedTaxCode = (dr.IsDBNull(288) ? 0 : dr.GetInt32(288));
						mStandardAccommodationTaxCode = (dr.IsDBNull(289) ? 8 : dr.GetInt32(289));
						mBadDebtTaxCode = (dr.IsDBNull(290) ? 4 : dr.GetInt32(290));
						mAccountingSystem = sqlDb.SQLGetId(dr, 291);
						mPastelGLSupplierCode = sqlDb.SQLGetString(dr, 293);
						mPastelGLSupplierDescription = sqlDb.SQLGetString(dr, 294);
						mPastelSupplierItemID = sqlDb.SQLGetId(dr, 295);
						mPastelSupplierTaxID = sqlDb.SQLGetId(dr, 296);
						mPastelCashSaleID = sqlDb.SQLGetId(dr, 297);
						mPastelCompanyID = sqlDb.SQLGetId(dr, 298);
						mPastelCreateItemID = sqlDb.SQLGetId(dr, 299);
						mPastelCustomerCatCash = sqlDb.SQLGetId(dr, 300);
						mPastelCustomerCatGuest = sqlDb.SQLGetId(dr, 301);
						mPastelCustomerCatCompany = sqlDb.SQLGetId(dr, 302);
						mAutomatedEmailMessage = sqlDb.SQLGetString(dr, 303);
						mPastelExludeSuppliersGRVs = dr.GetBoolean(304);
						mPostSummary = dr.GetBoolean(309);
						mPayNowID = sqlDb.SQLGetId(dr, 310);
						mPastelGuestControlID = sqlDb.SQLGetId(dr, 311);
						mDisallowUpgrade = dr.GetBoolean(312);
						mSageUserName = sqlDb.SQLGetString(dr, 313);
						mSagePassword = sqlDb.SQLGetString(dr, 314);
						// A NULL tax item id becomes 0. Other missing ids further down use -1
						// instead, so the sentinel differs by column.
						mPastelAccommodationTaxItemID = (dr.IsDBNull(315) ? 0 : dr.GetInt32(315));
						mPastelZeroTaxItemID = (dr.IsDBNull(316) ? 0 : dr.GetInt32(316));
						mPastelExcludePayments = dr.GetBoolean(317);
						mPermitInHouseCheckedOutOnly = dr.GetBoolean(318);
						mIndemnityText = sqlDb.SQLGetString(dr, 320);
						mCMSAutomateAccomChg = dr.GetBoolean(321);
						mRequestBackup = dr.GetBoolean(322);
						mActivateForeignCurrency = dr.GetBoolean(323);
						mFixCommission = dr.GetBoolean(325);
						mGOAText = sqlDb.SQLGetString(dr, 326);
						mGOSMsgCellNo = sqlDb.SQLGetString(dr, 327);
						mLordalia_eGuestText = sqlDb.SQLGetString(dr, 328);
						mInvoicePackage = dr.GetBoolean(329);
						mProFormaPackage = dr.GetBoolean(330);
						mDepositPackage = dr.GetBoolean(331);
						mWaitlistPackage = dr.GetBoolean(332);
						mQuotationPackage = dr.GetBoolean(333);
						mIgnoreDatesOnCheckInAppSearch = dr.GetBoolean(334);
						mPastelGLDepositCode = sqlDb.SQLGetString(dr, 335);
						mPastelGLDepositDescription = sqlDb.SQLGetString(dr, 336);
						// A NULL replication option becomes 0 for the master and both slave
						// settings.
						mReplicateOptionsMaster = (dr.IsDBNull(337) ? 0 : dr.GetInt32(337));
						mReplicateOptionsSlave1 = (dr.IsDBNull(338) ? 0 : dr.GetInt32(338));
						mReplicateOptionsSlave2 = (dr.IsDBNull(339) ? 0 : dr.GetInt32(339));
						mCancellationPolicyConference = sqlDb.SQLGetString(dr, 340);
						mAdminFirstName = sqlDb.SQLGetString(dr, 341);
						mAdminLastName = sqlDb.SQLGetString(dr, 342);
						mWebCancellationPolicy2 = sqlDb.SQLGetString(dr, 343);
						mPetsPolicy = sqlDb.SQLGetString(dr, 344);
						mChildPolicy2 = sqlDb.SQLGetString(dr, 345);
						mGuestIdentification = dr.GetBoolean(346);
						mInformArrivalTime = dr.GetBoolean(347);
						mRenovation = dr.GetBoolean(348);
						mPayBeforeStay = dr.GetBoolean(349);
						mSecurityDeposit = dr.GetBoolean(350);
						mSecurityDepositAmount = sqlDb.SQLGetDecimal(dr, 351);
						mAirportCode = sqlDb.SQLGetString(dr, 352);
						mTransportPrice = sqlDb.SQLGetDecimal(dr, 353);
						mJourneyTime = sqlDb.SQLGetString(dr, 354);
						mTransportArranged = dr.GetBoolean(355);
						mTransportType = sqlDb.SQLGetString(dr, 356);
						mTattooRestriction = dr.GetBoolean(357);
						mRenovationFrom = sqlDb.SQLGetDateTime(dr, 358);
						mRenovationTo = sqlDb.SQLGetDateTime(dr, 359);
						mHasRestaurant = dr.GetBoolean(360);
						mBreakfastPrice = sqlDb.SQLGetDecimal(dr, 361);
						mReportServers = sqlDb.SQLGetString(dr, 362);
						mDefaultConferenceRateNameID = sqlDb.SQLGetId(dr, 363);
						// A NULL calendar view becomes 1.
						mDefaultCMSCalenderView = (dr.IsDBNull(364) ? 1 : dr.GetInt32(364));
						mEnforceOnlineMobileNo = dr.GetBoolean(365);
						mEnforceOnlineTelNo = dr.GetBoolean(366);
						mEnforceOnlineAddress = dr.GetBoolean(367);
						mEnforceOnlineNationality = dr.GetBoolean(368);
						mShowOnlineModeOfTravel = dr.GetBoolean(369);
						mShowOnlineBusinessSource = dr.GetBoolean(370);
						mShowOnlineMobileNo = dr.GetBoolean(371);
						mShowOnlineTelNo = dr.GetBoolean(372);
						mShowOnlineAddress = dr.GetBoolean(373);
						mShowOnlineNationality = dr.GetBoolean(374);
						mScaleEANCode = sqlDb.SQLGetId(dr, 375);
						mProformaFormat = dr.GetInt32(377);
						mQuotationFormat = dr.GetInt32(378);
						mWaitlistFormat = dr.GetInt32(379);
						mDepositFormat = dr.GetInt32(380);
						mWordInvoiceTemplate = sqlDb.SQLGetId(dr, 381);
						mWordProformaTemplate = sqlDb.SQLGetId(dr, 382);
						mWordDepositTemplate = sqlDb.SQLGetId(dr, 383);
						mWordQuotationTemplate = sqlDb.SQLGetId(dr, 384);
						mWordWaitlistTemplate = sqlDb.SQLGetId(dr, 385);
						mCalendarDisplay = sqlDb.SQLGetString(dr, 386);
						mServerNo = sqlDb.SQLGetId(dr, 387);
						mSingleGroupContact = dr.GetBoolean(388);
						mPastelExpensesCode = sqlDb.SQLGetString(dr, 389);
						mPermitActiveOutDayEnd = dr.GetBoolean(390);
						mForceDayEndDays = sqlDb.SQLGetId(dr, 391);
						mPastelExpensesDescription = sqlDb.SQLGetString(dr, 392);
						mPastelCOSCode = sqlDb.SQLGetString(dr, 393);
						mPastelCOSDescription = sqlDb.SQLGetString(dr, 394);
						// mPOSRemoteRes is filled in two places: the address here and the port at
						// position 479. Both are cleared again after the row when
						// mNightsBridgeBBID is non-empty.
						mPOSRemoteRes.IPAddressString = sqlDb.SQLGetString(dr, 395);
						mPOSRemoteRes.PostCasualSales = dr.GetBoolean(396);
						mPersonalInfoAuthText = sqlDb.SQLGetString(dr, 397);
						mMarketingAuthText = sqlDb.SQLGetString(dr, 398);
						mInvoiceSummarisePackagesByPax = dr.GetBoolean(399);
						// A NULL AutoCancelReservations is read as false.
						mAutoCancelReservations = ((!dr.IsDBNull(400)) && dr.GetBoolean(400));
						// NULL meal boundaries fall back to fixed clock strings: breakfast ends at
						// 10:00:00, lunch at 17:59:59, and dinner runs from 18:00:00 to 23:59:59.
						// The values stay as strings and are not parsed here.
						if (!dr.IsDBNull(401))
							mBreakfastEndTime = dr.GetString(401);
						else
							mBreakfastEndTime = "10:00:00";
						if (!dr.IsDBNull(402))
							mLunchEndTime = dr.GetString(402);
						else
							mLunchEndTime = "17:59:59";
						if (!dr.IsDBNull(403))
							mDinnerStartTime = dr.GetString(403);
						else
							mDinnerStartTime = "18:00:00";
						if (!dr.IsDBNull(404))
							mDinnerEndTime = dr.GetString(404);
						else
							mDinnerEndTime = "23:59:59";
						mPostSummaryTotals = dr.GetBoolean(405);
						// A NULL GUID becomes Guid.Empty for each of these accounting links.
						mPastelDebtorControlGuid = (!dr.IsDBNull(406)) ? dr.GetGuid(406) : Guid.Empty;
						mPastelCashSaleGuid = (!dr.IsDBNull(407)) ? dr.GetGuid(407) : Guid.Empty;
						mPastelAccommodationTaxItemCode = sqlDb.SQLGetString(dr, 408);
						mPastelSupplierItemGuid = (!dr.IsDBNull(409)) ? dr.GetGuid(409) : Guid.Empty;
						mPastelCreateItemGuid = (!dr.IsDBNull(410)) ? dr.GetGuid(410) : Guid.Empty;
						mBookingComVenueName = sqlDb.SQLGetString(dr, 411);
						mSecurityDepositCollectMethod = sqlDb.SQLGetString(dr, 412);
						mSecurityDepositCollectWhen = sqlDb.SQLGetString(dr, 413);
						mSecurityDepositCollectNumDays = sqlDb.SQLGetId(dr, 414);
						mSecurityDepositReturnMethod = sqlDb.SQLGetString(dr, 415);
						mSecurityDepositReturnWhen = sqlDb.SQLGetString(dr, 416);
						mEnforceOnlineIDPassport = dr.GetBoolean(417);
						mShowOnlineIDPassport = dr.GetBoolean(418);
						mPastelPayoutSuppAccountID = sqlDb.SQLGetId(dr, 419);
						// From here on, several settings are assigned to properties rather than
						// m-prefixed fields. Any logic in those setters runs during the load,
						// while the reader is still open.
						ShowRatePDF = dr.GetBoolean(421);
						PayGateCompanyID = sqlDb.SQLGetLongId(dr, 422);
						PayGatePassword = sqlDb.SQLGetString(dr, 423);
						mCMSAutomateConfChg = dr.GetBoolean(424);
						ZapperMerchantID = sqlDb.SQLGetLongId(dr, 425);
						ZapperIP = sqlDb.SQLGetString(dr, 426);
						ZapperPort = sqlDb.SQLGetId(dr, 427);
						ZapperToken = (dr.IsDBNull(428) ? Guid.Empty : dr.GetGuid(428));
						ZapperKey = (dr.IsDBNull(429) ? Guid.Empty : dr.GetGuid(429));
						ZapperCurrencyID = sqlDb.SQLGetId(dr, 430);
						ZapperSiteID = sqlDb.SQLGetLongId(dr, 431);
						mAllocateSupervisorPaymentsToWaiter = dr.GetBoolean(433);
						// The (Single) cast is an unboxing conversion. It succeeds only when the
						// value arrives boxed as a float, which is how a SQL real column is
						// returned. A SQL float column arrives as a double, and the cast would
						// throw InvalidCastException.
						ReviewTotalScore = (dr.IsDBNull(435) ? 0 : (Single)dr.GetValue(435));
						ReviewCleanScore = (dr.IsDBNull(436) ? 0 : (Single)dr.GetValue(436));
						ReviewLocationScore = (dr.IsDBNull(437) ? 0 : (Single)dr.GetValue(437));
						ReviewComfortScore = (dr.IsDBNull(438) ? 0 : (Single)dr.GetValue(438));
						ReviewValueScore = (dr.IsDBNull(439) ? 0 : (Single)dr.GetValue(439));
						mEmployeeDoNotify = ((!dr.IsDBNull(441)) && dr.GetBoolean(441));
						// NULL notification and document ids are mapped to -1 explicitly before
						// SQLGetId is reached, so -1 marks an unset id for these columns.
						mEmployeeNotifyID = (dr.IsDBNull(442) ? -1 : sqlDb.SQLGetId(dr, 442));
						mAutoSendAccomConfirmation = ((!dr.IsDBNull(443)) && dr.GetBoolean(443));
						mAutoSendConfConfirmation = ((!dr.IsDBNull(444)) && dr.GetBoolean(444));
						mAutoInvoiceBanking = ((!dr.IsDBNull(445)) && dr.GetBoolean(445));
						mAutoInvoicePackage = ((!dr.IsDBNull(446)) && dr.GetBoolean(446));
						mAutoInvoiceCancel = ((!dr.IsDBNull(447)) && dr.GetBoolean(447));
						mBookingcomMessage = (dr.IsDBNull(448) ? "" : sqlDb.SQLGetString(dr, 448));
						mConfirmGuestDocumentID = (dr.IsDBNull(449) ? -1 : sqlDb.SQLGetId(dr, 449));
						mConfirmCompanyDocumentID = (dr.IsDBNull(450) ? -1 : sqlDb.SQLGetId(dr, 450));
						mConfirmGroupGuestDocumentID = (dr.IsDBNull(451) ? -1 : sqlDb.SQLGetId(dr, 451));
						mConfirmGroupCompanyDocumentID = (dr.IsDBNull(452) ? -1 : sqlDb.SQLGetId(dr, 452));
						mDoAutoSendDocs = ((!dr.IsDBNull(453)) && dr.GetBoolean(453));
						mOnlineReservationText = (dr.IsDBNull(454) ? "" : sqlDb.SQLGetString(dr, 454));
						mManualReservationText = (dr.IsDBNull(455) ? "" : sqlDb.SQLGetString(dr, 455));
						SaveCancelAsNoShow = ((!dr.IsDBNull(456)) && dr.GetBoolean(456));
						mCheckInEmailSubject = (dr.IsDBNull(464) ? "" : sqlDb.SQLGetString(dr, 464));
						mCheckInEmailSMSBody = (dr.IsDBNull(465) ? "" : sqlDb.SQLGetString(dr, 465));
						mCurrencyNumber = (!dr.IsDBNull(466) ? dr.GetInt32(466) : 710); // Default to South Africa Rands
						// The currency symbol is looked up in the cache from mCurrencyNumber
						// rather than read from the selected CurrencySymbol column. A NULL
						// CurrencyNumber therefore yields the symbol for the fallback number.
						mCurrencySymbol = GarletorCache.CurrencyCodes.GetSymbol(mCurrencyNumber);
						mForeignCurrencyID = sqlDb.SQLGetId(dr, 467);
						mPreOrderProductsOnCheckInApp = ((!dr.IsDBNull(468)) && dr.GetBoolean(468));
						mPreCheckInMessage = (dr.IsDBNull(469) ? "" : sqlDb.SQLGetString(dr, 469));
						mEnforcePhotoMessage = (dr.IsDBNull(470) ? "" : sqlDb.SQLGetString(dr, 470));
						mEnforceImageMessage = (dr.IsDBNull(471) ? "" : sqlDb.SQLGetString(dr, 471));
						mPhotoButtonText = (dr.IsDBNull(472) ? "" : sqlDb.SQLGetString(dr, 472));
						mAttachPhotoButtonText = (dr.IsDBNull(473) ? "" : sqlDb.SQLGetString(dr, 473));
						AccountingCompanyName = (dr.IsDBNull(474) ? "" : sqlDb.SQLGetString(dr, 474));
						mEmployeeGroupDoNotify = ((!dr.IsDBNull(475)) && dr.GetBoolean(475));
						mEmployeeNotifyGroupID = (dr.IsDBNull(476) ? -1 : sqlDb.SQLGetId(dr, 476));
						mShowAvailability = dr.GetBoolean(477);
						mAllowPayLater = dr.GetBoolean(478);
						// A NULL remote reservation port becomes 0.
						mPOSRemoteRes.IPPort = (dr.IsDBNull(479) ? 0 : dr.GetInt32(479));
						mManagePOSGratuities = ((!dr.IsDBNull(480)) && dr.GetBoolean(480));
						mManageRESGratuities = ((!dr.IsDBNull(481)) && dr.GetBoolean(481));
						mGoogleMapsPin = (dr.IsDBNull(482) ? "" : sqlDb.SQLGetString(dr, 482));
						mInvoiceStandardSummary = ((!dr.IsDBNull(483)) && dr.GetBoolean(483));
						mInvoiceArrivalDepartDateCheck = ((!dr.IsDBNull(484)) && dr.GetBoolean(484));
						mInvoiceRoomOption = ((!dr.IsDBNull(485)) && dr.GetBoolean(485));
						mInvoicePerPerson = ((!dr.IsDBNull(486)) && dr.GetBoolean(486));
						mInvoicePerNight = ((!dr.IsDBNull(487)) && dr.GetBoolean(487));
						mEGuestMessage = (dr.IsDBNull(488) ? "" : sqlDb.SQLGetString(dr, 488));
						mNightsBridgeBBID = (dr.IsDBNull(489) ? "" : sqlDb.SQLGetString(dr, 489));
						mPreCheckInHTMLDocID = (dr.IsDBNull(490) ? -1 : sqlDb.SQLGetId(dr, 490));
						mAutomatedNotifyEmail1 = (dr.IsDBNull(491) ? "" : sqlDb.SQLGetString(dr, 491));
						mAutomatedNotifyEmail2 = (dr.IsDBNull(492) ? "" : sqlDb.SQLGetString(dr, 492));
						// SetIntCatTaxed treats NULL as true (|| instead of &&), unlike the flags
						// around it. PostPaymentsSummary at position 523 follows the same rule.
						SetIntCatTaxed = ((dr.IsDBNull(493)) || dr.GetBoolean(493));
						mCasualInvoiceBanking = ((!dr.IsDBNull(494)) && dr.GetBoolean(494));
						mCasualInvoicePackage = ((!dr.IsDBNull(495)) && dr.GetBoolean(495));
						mCasualInvoiceCancel = ((!dr.IsDBNull(496)) && dr.GetBoolean(496));
						mCasualProformaBanking = ((!dr.IsDBNull(497)) && dr.GetBoolean(497));
						mCasualProformaPackage = ((!dr.IsDBNull(498)) && dr.GetBoolean(498));
						mCasualProformaCancel = ((!dr.IsDBNull(499)) && dr.GetBoolean(499));
						mDebtorInvoiceBanking = ((!dr.IsDBNull(500)) && dr.GetBoolean(500));
						mDebtorInvoicePackage = ((!dr.IsDBNull(501)) && dr.GetBoolean(501));
						mDebtorInvoiceCancel = ((!dr.IsDBNull(502)) && dr.GetBoolean(502));
						mDebtorProformaBanking = ((!dr.IsDBNull(503)) && dr.GetBoolean(503));
						mDebtorProformaPackage = ((!dr.IsDBNull(504)) && dr.GetBoolean(504));
						mDebtorProformaCancel = ((!dr.IsDBNull(505)) && dr.GetBoolean(505));
						mGoogleHotelPropertyName = (dr.IsDBNull(506) ? "" : sqlDb.SQLGetString(dr, 506));
						mGoogleHotelActivated = ((!dr.IsDBNull(507)) && dr.GetBoolean(507));
						mGoogleHotelLinked = ((!dr.IsDBNull(508)) && dr.GetBoolean(508));
						// DisplayUnitsLeft is required, while most neighbouring flags tolerate
						// NULL.
						mDisplayUnitsLeft = dr.GetBoolean(509);
						mTelMobile = sqlDb.SQLGetString(dr, 510);
						mAutoInvPostedDebtorsFromPOS = sqlDb.SQLGetBoolean(dr, 511);
						PastelDeliveryCode = (dr.IsDBNull(512) ? "" : sqlDb.SQLGetString(dr, 512));
						PastelDeliveryDescription = (dr.IsDBNull(513) ? "" : sqlDb.SQLGetString(dr, 513));
						// A NULL delivery, supplier discount or deposit id becomes -1, and the
						// paired GUIDs become Guid.Empty.
						PastelDeliveryID = (dr.IsDBNull(514) ? -1 : sqlDb.SQLGetId(dr, 514));
						PastelDeliveryGuid = (dr.IsDBNull(515) ? Guid.Empty : sqlDb.SQLGetGuid(dr, 515));
						PastelSupDiscCode = (dr.IsDBNull(516) ? "" : sqlDb.SQLGetString(dr, 516));
						PastelSupDiscDescription = (dr.IsDBNull(517) ? "" : sqlDb.SQLGetString(dr, 517));
						PastelSupDiscID = (dr.IsDBNull(518) ? -1 : sqlDb.SQLGetId(dr, 518));
						PastelSupDiscGuid = (dr.IsDBNull(519) ? Guid.Empty : sqlDb.SQLGetGuid(dr, 519));
						PastelDepositID = (dr.IsDBNull(520) ? -1 : sqlDb.SQLGetId(dr, 520));
						PastelDepositGuid = (dr.IsDBNull(521) ? Guid.Empty : sqlDb.SQLGetGuid(dr, 521));
						// A NULL auto logout time becomes 30.
						mAutoLogoutTime = (dr.IsDBNull(522) ? 30 : sqlDb.SQLGetId(dr, 522));
						PostPaymentsSummary = ((dr.IsDBNull(523)) || dr.GetBoolean(523));
						SupplierPrefix = (dr.IsDBNull(524) ? "" : sqlDb.SQLGetString(dr, 524));
						// The receipt deposit category and id fall back to 0 rather than -1,
						// unlike the delivery and discount ids above.
						PastelCatDeposit = (dr.IsDBNull(525) ? 0 : sqlDb.SQLGetId(dr, 525));
						PastelRCDepositID = (dr.IsDBNull(526) ? 0 : sqlDb.SQLGetId(dr, 526));
						PastelRCDepositCode = (dr.IsDBNull(527) ? "" : sqlDb.SQLGetString(dr, 527));
						PastelRCDepositDescription = (dr.IsDBNull(528) ? "" : sqlDb.SQLGetString(dr, 528));
						// The four statement banking and cancel flags are required booleans.
						mCompanyStatementBanking = dr.GetBoolean(529);
						mCompanyStatementCancel = dr.GetBoolean(530);
						mGuestStatementBanking = dr.GetBoolean(531);
						mGuestStatementCancel = dr.GetBoolean(532);
						AccountingAnalysisTypeID = (dr.IsDBNull(533) ? "" : sqlDb.SQLGetString(dr, 533));
						AccAnalysisTypeDescription = (dr.IsDBNull(534) ? "" : sqlDb.SQLGetString(dr, 534));
						MapByCategory = dr.GetBoolean(535);
						MapBySubCategory = dr.GetBoolean(536);
						MapRevCentres = dr.GetBoolean(537);
						mSendGuestConfirmationSMS = dr.GetBoolean(538);
						mSendVenueConfirmationSMS = dr.GetBoolean(539);
						// When SMSConfNumbers is NULL, the business telephone at position 234 is
						// used instead. For example, a venue with no SMS numbers but with a
						// TelBusiness value gets that number as mSMSConfNumbers.
						mSMSConfNumbers = (dr.IsDBNull(540) ? sqlDb.SQLGetString(dr, 234) : sqlDb.SQLGetString(dr, 540));
						PastelPurchasesTaxItemCode = sqlDb.SQLGetString(dr, 541);
						// Reached only when every column read above succeeded. An exception
						// earlier skips this line and leaves through the outer catch.
						loaded = true;
					}
					// The reader is closed before sqlDb is reused for the shared-table query
					// below. This also happens when no row matched.
					dr.Close();

					// Load Configurable invoice setup
					mConfInvoiceSetup.Load();

					// This step runs even when no venue row was found. When the contact database
					// is shared, it overwrites the two contact labels read from this venue's row,
					// or the InitAll values if there was none.
					if (ShareContactDatabase())
					{
						try
						{
							// The filter VenueID>0 matches any venue with a positive id and there
							// is no ORDER BY, so the row used is whichever the server returns
							// first. Only that one row is read.
							strSQL = "SELECT ContactText1, ContactText2 FROM " + GarletorCache.GetSharedTableName("SdVenues") + " WHERE SdVenues.VenueID>0";
							sqlDb.CreateCommand(strSQL, null);
							dr = sqlDb.ExecuteReader();
							if (dr.Read())
							{
								if (!dr.IsDBNull(0))
									mContactText1 = dr.GetString(0);
								else
									mContactText1 = "ContactText1";
								if (!dr.IsDBNull(1))
									mContactText2 = dr.GetString(1);
								else
									mContactText2 = "ContactText2";
							}
							dr.Close();
						}
						catch (Exception exc)
						{
							// A failure here is only logged. The labels keep their earlier values
							// and the load can still return true.
							Utils.WriteLog(exc, Utils.LogType.Error);
						}
					}

					// Make NightsBridge and POS Remote Reservation mutually exlusive
					// NightsBridge out-trumps POS Remote Reservation
					if (!string.IsNullOrEmpty(mNightsBridgeBBID))
					{
						// This runs after the row was read, so it overrides the address and port
						// loaded at positions 395 and 479. If no row matched, mNightsBridgeBBID
						// still holds its InitAll value.
						mPOSRemoteRes.IPAddressString = "";
						mPOSRemoteRes.IPPort = 0;
					}
				}
			}
			catch (Exception e)
			{
				// Failures in the main read are logged and then rethrown with the venue id,
				// keeping the original exception as InnerException. For these failures the caller
				// sees an exception, not false.
				Utils.WriteLog(e, Utils.LogType.Error);
				throw new Exception("Could not load details for VenueID=" + mVenueID.ToString(), e);
			}
			// False here means only that no row matched, because invalid ids returned early and
			// failures threw.
			return loaded;
		}

		#endregion

	}

}
