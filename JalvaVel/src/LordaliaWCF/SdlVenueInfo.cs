namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlVenueInfo", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SdlVenueInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccAnalysisTypeDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountingAnalysisTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountingCompanyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountingSystemField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ActivateForeignCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ActiveOutsInPOSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AddressPostalCntryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalProvField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressWorkAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressWorkCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AddressWorkCntryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressWorkCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressWorkProvField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminFirstNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminLastNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AirportCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AirportNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllocateSupervisorPaymentsToWaiterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AllocationDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowCheckOutWithBalanceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowCheckOutWithoutInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowInvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowPayLaterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowSMSWebserviceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowTransEditAnyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowTransReverseAnyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AmountAcquiredField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AnniversaryEmailSubjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AnniversaryMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttachPhotoButtonTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttractionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoCancelReservationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoInvPostedDebtorsFromPOSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoInvoiceBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoInvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoInvoicePackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AutoLogoutTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoSendAccomConfirmationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoSendConfConfirmationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Enums.AutomateTransConsts AutomateTransField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AutomatedEmailMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AutomatedNotifyEmail1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AutomatedNotifyEmail2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool BOSinCMSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool BOSinRESField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BadDebtTaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankAccountHolderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankAccountNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BankAccountTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankBranchCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankBranchNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankSwiftCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BirthdayEmailSubjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BirthdayMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool BlockPosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool BookDispChangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BookingComVenueNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BookingcomMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BreakFastEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal BreakfastPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BrochureImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CCardCVVCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CCardExpMonthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CCardExpYearField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CCardHolderNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CCardNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CCardTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CMSAutomateAccomChgField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CMSAutomateConfChgField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CMSStartMondayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CMSTimeArriveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CMSTimeDepartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CalendarDisplayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CancelReservationWithPaymentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancellationPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancellationPolicyConferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CasualInvoiceBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CasualInvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CasualInvoicePackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CasualProformaBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CasualProformaCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CasualProformaPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CheckInEmailSMSBodyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CheckInEmailSubjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Child1TextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Child2TextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Child3TextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChildPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChildPolicy2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CommAutomateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CommOnAccomOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyRegNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CompanyStatementBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CompanyStatementCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConfDepositAccomConfOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfDepositDueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ConfDepositPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ConfInvoiceSetupClass ConfInvoiceSetupField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfirmCompanyDocumentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfirmGroupCompanyDocumentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfirmGroupGuestDocumentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfirmGuestDocumentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactDatabaseNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactText1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactText2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConvertCustomDocsPDFField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CurrencyNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CurrencySymbolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DayEndPaymentsByCaptureDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DebtorInvoiceBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DebtorInvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DebtorInvoicePackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DebtorProformaBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DebtorProformaCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DebtorProformaPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultCMSCalenderViewField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultConferenceRateNameIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultCountryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultRateNameIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultReservationRateNameIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultTitleIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DepositAccomOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DepositBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DepositCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DepositDateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DepositDueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DepositFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DepositHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DepositLessCommField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DepositMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DepositPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float DepositPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DinnerEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DinnerStartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DirectionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DisallowUpgradeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DisplayUnitsLeftField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DistFromAirportField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DoAutoSendDocsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DormsFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EGuestMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailManagerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmployeeDoNotifyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmployeeGroupDoNotifyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmployeeNotifyGroupIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmployeeNotifyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceBussinessSourceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceCarReg1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceContactText1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceContactText2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceFaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceFnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EnforceImageMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceLnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceMobileField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceNationalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnCheckInField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineBusinessSourceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineIDPassportField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineMobileNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineModeOfTravelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineNationalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceOnlineTelNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EnforcePhotoMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceProvinceStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceReservationText1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceReservationText2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceReservationText3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceReservationText4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceTelNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnforceVoucherNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EventsActivitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExpireValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExportPathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> ExtWebsitesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FacilitiesImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> FacilitiesProvidedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FixCommissionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ForceCashupsBeforeDayEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ForceDayEndDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ForceDepositField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ForceDepositPaymentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ForceRateAskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ForceTaxSelectionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ForeignCurrencyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ForeignCurrencyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GDCCharacterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GOATextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GOSMsgCellNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GenAccommFromRatesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GenerateAllDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GoogleHotelActivatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GoogleHotelLinkedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GoogleHotelPropertyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GoogleMapsPinField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GuestIdentificationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GuestStatementBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GuestStatementCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasRestaurantField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IDPrefixField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IgnoreDatesOnCheckInAppSearchField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IndemnityTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InformArrivalTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InterfaceUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceArrivalDepartDateCheckField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvoiceDescAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvoiceDescNonAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceDetailedAccConfDescField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceDisplayAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceDisplayNonAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceDisplayPayExpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceExclLevyFromPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvoiceHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvoiceMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoicePackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoicePerNightField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoicePerPersonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceRoomOptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceShowRateNameAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceShowRateNameNonAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceStandardSummaryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceSummariseAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceSummariseNonAccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceSummarisePOSTransField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceSummarisePackagesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceSummarisePackagesByDayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceSummarisePackagesByPaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceSummarisePackagesByReservationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceSummarisePayExpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLiteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsRentalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSymDSActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSymDSMasterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSymDSSlaveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsTrailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JourneyTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LanguagesSpokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime LastBackupDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double LatitudeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LevyHeadingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LinesToSkipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> LocationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LogoImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LongStayTaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double LongitudeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LunchEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MainImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ManageByInvoiceControlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ManagePOSGratuitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ManageRESGratuitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ManualReservationTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MapByCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MapBySubCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MapImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MapRevCentresField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MarketingAuthTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MaxGuestsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MerchantNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NightsBridgeBBIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberOfSitesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberOfWorkstationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OnlineReservationTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Structs.POSRemoteRes POSRemoteResField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelAccommodationTaxItemCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelAccommodationTaxItemIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelCOSCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelCOSDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelCashSaleGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCashSaleIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCatDepositField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCompanyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelCreateItemGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCreateItemIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCustomerCatCashField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCustomerCatCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelCustomerCatGuestField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelDebtorControlAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelDebtorControlGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelDeliveryCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelDeliveryDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelDeliveryGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelDeliveryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelDepositCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelDepositDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelDepositGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelDepositIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PastelExcludePaymentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PastelExludeSuppliersGRVsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelExpensesCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelExpensesDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelGuestControlAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelGuestControlIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelPayoutSuppAccountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelPurchasesTaxItemCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelRCDepositCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelRCDepositDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelRCDepositIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelSupDiscCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelSupDiscDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelSupDiscGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelSupDiscIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelSupplierCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PastelSupplierDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PastelSupplierItemGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelSupplierItemIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelSupplierTaxIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PastelZeroTaxItemIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Pastel_UseLiveSystemField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PayBeforeStayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long PayGateCompanyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PayGateCompanyTokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PayGatePasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PayNowIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PermitActiveOutDayEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PermitInHouseCheckedOutOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonalInfoAuthTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PetsPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhotoButtonTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PostPaymentsSummaryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PostSummaryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PostSummaryTotalsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PreCheckInHTMLDocIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PreCheckInMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PreOrderProductsOnCheckInAppField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PrimaryTaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PrintNotePadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PrintStdHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProFormaBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProFormaCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProFormaHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProFormaMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProFormaPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProformaFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PromptCashupField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PromptReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProtectInvoicesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProtectReportsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool QuotationBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool QuotationCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QuotationFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string QuotationHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string QuotationMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool QuotationPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RateIncludeTomsaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RenovationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime RenovationFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime RenovationToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReplicateOptionsMasterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReplicateOptionsSlave1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReplicateOptionsSlave2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReportServersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ResResponsibleTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ResetReserColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ReviewCleanScoreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ReviewComfortScoreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ReviewLocationScoreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ReviewTotalScoreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ReviewValueScoreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RoomDispChangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RoomsImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RoundAccommAmountsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SMSConfNumbersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SagePasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SageUserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SaveCancelAsNoShowField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ScaleEANCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SecurityDepositField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SecurityDepositAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityDepositCollectMethodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SecurityDepositCollectNumDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityDepositCollectWhenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityDepositReturnMethodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityDepositReturnWhenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SendGuestConfirmationSMSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SendVenueConfirmationSMSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ServerNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SetIntCatTaxedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SharingFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowAvailabilityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowCustomHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineBusinessSourceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineIDPassportField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineMobileNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineModeOfTravelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineNationalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowOnlineTelNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowRatePDFField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowSubTotalsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowSummaryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowUserTasksField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SingleGroupContactField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SinglesFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Enums.SkinTypes SkinTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SmallImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SmallRemarksBoxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SrvPortNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StandardAccommodationTaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StarGradingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupplierPrefixField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupportRemarksField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupportTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SurveyActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SurveyManualControlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TattooRestrictionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelAfterHoursField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelBusinessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelFaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelMobileField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TentativeTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TermsAndConditionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeArriveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeDepartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TomsaDisplayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float TomsaPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TransportArrangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TransportPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TransportTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseProductTypeRateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VATRegNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Enums.BackupSetting VenueBackupSettingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VenueSupportField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VenueTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WaitlistBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WaitlistCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WaitlistFormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WaitlistHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WaitlistMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WaitlistPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WatermarkImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebCancellationPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebCancellationPolicy2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WebCheckIPDelayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebDescriptionShortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid WebHolderGUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WebPingHostDelayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WebPortNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebServiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebSiteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid WebVenueGUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WordDepositTemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WordInvoiceTemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WordProformaTemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WordQuotationTemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WordWaitlistTemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int YearEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ZapperCurrencyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZapperIPField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid ZapperKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ZapperMerchantIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ZapperPortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ZapperSiteIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid ZapperTokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ZeroRatedTaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string eGuestTextLordaliaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Enums.ShAppTypes mVenueAppsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccAnalysisTypeDescription {
            get {
                return this.AccAnalysisTypeDescriptionField;
            }
            set {
                this.AccAnalysisTypeDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountID {
            get {
                return this.AccountIDField;
            }
            set {
                this.AccountIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountNumber {
            get {
                return this.AccountNumberField;
            }
            set {
                this.AccountNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountingAnalysisTypeID {
            get {
                return this.AccountingAnalysisTypeIDField;
            }
            set {
                this.AccountingAnalysisTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountingCompanyName {
            get {
                return this.AccountingCompanyNameField;
            }
            set {
                this.AccountingCompanyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountingSystem {
            get {
                return this.AccountingSystemField;
            }
            set {
                this.AccountingSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ActivateForeignCurrency {
            get {
                return this.ActivateForeignCurrencyField;
            }
            set {
                this.ActivateForeignCurrencyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ActiveOutsInPOS {
            get {
                return this.ActiveOutsInPOSField;
            }
            set {
                this.ActiveOutsInPOSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressPostalAddress {
            get {
                return this.AddressPostalAddressField;
            }
            set {
                this.AddressPostalAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressPostalCity {
            get {
                return this.AddressPostalCityField;
            }
            set {
                this.AddressPostalCityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AddressPostalCntryID {
            get {
                return this.AddressPostalCntryIDField;
            }
            set {
                this.AddressPostalCntryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressPostalCode {
            get {
                return this.AddressPostalCodeField;
            }
            set {
                this.AddressPostalCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressPostalProv {
            get {
                return this.AddressPostalProvField;
            }
            set {
                this.AddressPostalProvField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressWorkAddress {
            get {
                return this.AddressWorkAddressField;
            }
            set {
                this.AddressWorkAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressWorkCity {
            get {
                return this.AddressWorkCityField;
            }
            set {
                this.AddressWorkCityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AddressWorkCntryID {
            get {
                return this.AddressWorkCntryIDField;
            }
            set {
                this.AddressWorkCntryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressWorkCode {
            get {
                return this.AddressWorkCodeField;
            }
            set {
                this.AddressWorkCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressWorkProv {
            get {
                return this.AddressWorkProvField;
            }
            set {
                this.AddressWorkProvField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminFirstName {
            get {
                return this.AdminFirstNameField;
            }
            set {
                this.AdminFirstNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminLastName {
            get {
                return this.AdminLastNameField;
            }
            set {
                this.AdminLastNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirportCode {
            get {
                return this.AirportCodeField;
            }
            set {
                this.AirportCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirportName {
            get {
                return this.AirportNameField;
            }
            set {
                this.AirportNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllocateSupervisorPaymentsToWaiter {
            get {
                return this.AllocateSupervisorPaymentsToWaiterField;
            }
            set {
                this.AllocateSupervisorPaymentsToWaiterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AllocationDays {
            get {
                return this.AllocationDaysField;
            }
            set {
                this.AllocationDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowCheckOutWithBalance {
            get {
                return this.AllowCheckOutWithBalanceField;
            }
            set {
                this.AllowCheckOutWithBalanceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowCheckOutWithoutInvoice {
            get {
                return this.AllowCheckOutWithoutInvoiceField;
            }
            set {
                this.AllowCheckOutWithoutInvoiceField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowInvoiceCancel {
            get {
                return this.AllowInvoiceCancelField;
            }
            set {
                this.AllowInvoiceCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowPayLater {
            get {
                return this.AllowPayLaterField;
            }
            set {
                this.AllowPayLaterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowSMSWebservice {
            get {
                return this.AllowSMSWebserviceField;
            }
            set {
                this.AllowSMSWebserviceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowTransEditAny {
            get {
                return this.AllowTransEditAnyField;
            }
            set {
                this.AllowTransEditAnyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowTransReverseAny {
            get {
                return this.AllowTransReverseAnyField;
            }
            set {
                this.AllowTransReverseAnyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AmountAcquired {
            get {
                return this.AmountAcquiredField;
            }
            set {
                this.AmountAcquiredField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AnniversaryEmailSubject {
            get {
                return this.AnniversaryEmailSubjectField;
            }
            set {
                this.AnniversaryEmailSubjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AnniversaryMessage {
            get {
                return this.AnniversaryMessageField;
            }
            set {
                this.AnniversaryMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttachPhotoButtonText {
            get {
                return this.AttachPhotoButtonTextField;
            }
            set {
                this.AttachPhotoButtonTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Attractions {
            get {
                return this.AttractionsField;
            }
            set {
                this.AttractionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoCancelReservations {
            get {
                return this.AutoCancelReservationsField;
            }
            set {
                this.AutoCancelReservationsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoInvPostedDebtorsFromPOS {
            get {
                return this.AutoInvPostedDebtorsFromPOSField;
            }
            set {
                this.AutoInvPostedDebtorsFromPOSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoInvoiceBanking {
            get {
                return this.AutoInvoiceBankingField;
            }
            set {
                this.AutoInvoiceBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoInvoiceCancel {
            get {
                return this.AutoInvoiceCancelField;
            }
            set {
                this.AutoInvoiceCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoInvoicePackage {
            get {
                return this.AutoInvoicePackageField;
            }
            set {
                this.AutoInvoicePackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AutoLogoutTime {
            get {
                return this.AutoLogoutTimeField;
            }
            set {
                this.AutoLogoutTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoSendAccomConfirmation {
            get {
                return this.AutoSendAccomConfirmationField;
            }
            set {
                this.AutoSendAccomConfirmationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoSendConfConfirmation {
            get {
                return this.AutoSendConfConfirmationField;
            }
            set {
                this.AutoSendConfConfirmationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Enums.AutomateTransConsts AutomateTrans {
            get {
                return this.AutomateTransField;
            }
            set {
                this.AutomateTransField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AutomatedEmailMessage {
            get {
                return this.AutomatedEmailMessageField;
            }
            set {
                this.AutomatedEmailMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AutomatedNotifyEmail1 {
            get {
                return this.AutomatedNotifyEmail1Field;
            }
            set {
                this.AutomatedNotifyEmail1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AutomatedNotifyEmail2 {
            get {
                return this.AutomatedNotifyEmail2Field;
            }
            set {
                this.AutomatedNotifyEmail2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BOSinCMS {
            get {
                return this.BOSinCMSField;
            }
            set {
                this.BOSinCMSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BOSinRES
        {
            get
            {
                return this.BOSinRESField;
            }
            set
            {
                this.BOSinRESField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BadDebtTaxCode
        {
            get
            {
                return this.BadDebtTaxCodeField;
            }
            set
            {
                this.BadDebtTaxCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankAccountHolder {
            get {
                return this.BankAccountHolderField;
            }
            set {
                this.BankAccountHolderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankAccountNumber {
            get {
                return this.BankAccountNumberField;
            }
            set {
                this.BankAccountNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BankAccountTypeID {
            get {
                return this.BankAccountTypeIDField;
            }
            set {
                this.BankAccountTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankBranchCode {
            get {
                return this.BankBranchCodeField;
            }
            set {
                this.BankBranchCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankBranchName {
            get {
                return this.BankBranchNameField;
            }
            set {
                this.BankBranchNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankName {
            get {
                return this.BankNameField;
            }
            set {
                this.BankNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankSwiftCode {
            get {
                return this.BankSwiftCodeField;
            }
            set {
                this.BankSwiftCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BirthdayEmailSubject {
            get {
                return this.BirthdayEmailSubjectField;
            }
            set {
                this.BirthdayEmailSubjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BirthdayMessage {
            get {
                return this.BirthdayMessageField;
            }
            set {
                this.BirthdayMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BlockPos {
            get {
                return this.BlockPosField;
            }
            set {
                this.BlockPosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BookDispChanged {
            get {
                return this.BookDispChangedField;
            }
            set {
                this.BookDispChangedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComVenueName {
            get {
                return this.BookingComVenueNameField;
            }
            set {
                this.BookingComVenueNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingcomMessage {
            get {
                return this.BookingcomMessageField;
            }
            set {
                this.BookingcomMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BreakFastEnd {
            get {
                return this.BreakFastEndField;
            }
            set {
                this.BreakFastEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal BreakfastPrice {
            get {
                return this.BreakfastPriceField;
            }
            set {
                this.BreakfastPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BrochureImageID {
            get {
                return this.BrochureImageIDField;
            }
            set {
                this.BrochureImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CCardCVVCode {
            get {
                return this.CCardCVVCodeField;
            }
            set {
                this.CCardCVVCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CCardExpMonth {
            get {
                return this.CCardExpMonthField;
            }
            set {
                this.CCardExpMonthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CCardExpYear {
            get {
                return this.CCardExpYearField;
            }
            set {
                this.CCardExpYearField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CCardHolderName {
            get {
                return this.CCardHolderNameField;
            }
            set {
                this.CCardHolderNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CCardNumber {
            get {
                return this.CCardNumberField;
            }
            set {
                this.CCardNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CCardTypeID {
            get {
                return this.CCardTypeIDField;
            }
            set {
                this.CCardTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CMSAutomateAccomChg {
            get {
                return this.CMSAutomateAccomChgField;
            }
            set {
                this.CMSAutomateAccomChgField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CMSAutomateConfChg {
            get {
                return this.CMSAutomateConfChgField;
            }
            set {
                this.CMSAutomateConfChgField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CMSStartMonday {
            get {
                return this.CMSStartMondayField;
            }
            set {
                this.CMSStartMondayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CMSTimeArrive {
            get {
                return this.CMSTimeArriveField;
            }
            set {
                this.CMSTimeArriveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CMSTimeDepart {
            get {
                return this.CMSTimeDepartField;
            }
            set {
                this.CMSTimeDepartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CalendarDisplay {
            get {
                return this.CalendarDisplayField;
            }
            set {
                this.CalendarDisplayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CancelReservationWithPayments {
            get {
                return this.CancelReservationWithPaymentsField;
            }
            set {
                this.CancelReservationWithPaymentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CancellationPolicy {
            get {
                return this.CancellationPolicyField;
            }
            set {
                this.CancellationPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CancellationPolicyConference {
            get {
                return this.CancellationPolicyConferenceField;
            }
            set {
                this.CancellationPolicyConferenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CasualInvoiceBanking {
            get {
                return this.CasualInvoiceBankingField;
            }
            set {
                this.CasualInvoiceBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CasualInvoiceCancel {
            get {
                return this.CasualInvoiceCancelField;
            }
            set {
                this.CasualInvoiceCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CasualInvoicePackage {
            get {
                return this.CasualInvoicePackageField;
            }
            set {
                this.CasualInvoicePackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CasualProformaBanking {
            get {
                return this.CasualProformaBankingField;
            }
            set {
                this.CasualProformaBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CasualProformaCancel {
            get {
                return this.CasualProformaCancelField;
            }
            set {
                this.CasualProformaCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CasualProformaPackage {
            get {
                return this.CasualProformaPackageField;
            }
            set {
                this.CasualProformaPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckInEmailSMSBody {
            get {
                return this.CheckInEmailSMSBodyField;
            }
            set {
                this.CheckInEmailSMSBodyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckInEmailSubject {
            get {
                return this.CheckInEmailSubjectField;
            }
            set {
                this.CheckInEmailSubjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Child1Text {
            get {
                return this.Child1TextField;
            }
            set {
                this.Child1TextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Child2Text {
            get {
                return this.Child2TextField;
            }
            set {
                this.Child2TextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Child3Text {
            get {
                return this.Child3TextField;
            }
            set {
                this.Child3TextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChildPolicy {
            get {
                return this.ChildPolicyField;
            }
            set {
                this.ChildPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChildPolicy2 {
            get {
                return this.ChildPolicy2Field;
            }
            set {
                this.ChildPolicy2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CommAutomate {
            get {
                return this.CommAutomateField;
            }
            set {
                this.CommAutomateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CommOnAccomOnly {
            get {
                return this.CommOnAccomOnlyField;
            }
            set {
                this.CommOnAccomOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName {
            get {
                return this.CompanyNameField;
            }
            set {
                this.CompanyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyRegNumber {
            get {
                return this.CompanyRegNumberField;
            }
            set {
                this.CompanyRegNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CompanyStatementBanking {
            get {
                return this.CompanyStatementBankingField;
            }
            set {
                this.CompanyStatementBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CompanyStatementCancel {
            get {
                return this.CompanyStatementCancelField;
            }
            set {
                this.CompanyStatementCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConfDepositAccomConfOnly {
            get {
                return this.ConfDepositAccomConfOnlyField;
            }
            set {
                this.ConfDepositAccomConfOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfDepositDue {
            get {
                return this.ConfDepositDueField;
            }
            set {
                this.ConfDepositDueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ConfDepositPercentage {
            get {
                return this.ConfDepositPercentageField;
            }
            set {
                this.ConfDepositPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfInvoiceSetupClass ConfInvoiceSetup {
            get {
                return this.ConfInvoiceSetupField;
            }
            set {
                this.ConfInvoiceSetupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfirmCompanyDocumentID {
            get {
                return this.ConfirmCompanyDocumentIDField;
            }
            set {
                this.ConfirmCompanyDocumentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfirmGroupCompanyDocumentID {
            get {
                return this.ConfirmGroupCompanyDocumentIDField;
            }
            set {
                this.ConfirmGroupCompanyDocumentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfirmGroupGuestDocumentID {
            get {
                return this.ConfirmGroupGuestDocumentIDField;
            }
            set {
                this.ConfirmGroupGuestDocumentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfirmGuestDocumentID {
            get {
                return this.ConfirmGuestDocumentIDField;
            }
            set {
                this.ConfirmGuestDocumentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactDatabaseName {
            get {
                return this.ContactDatabaseNameField;
            }
            set {
                this.ContactDatabaseNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactText1 {
            get {
                return this.ContactText1Field;
            }
            set {
                this.ContactText1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactText2 {
            get {
                return this.ContactText2Field;
            }
            set {
                this.ContactText2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConvertCustomDocsPDF {
            get {
                return this.ConvertCustomDocsPDFField;
            }
            set {
                this.ConvertCustomDocsPDFField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrencyNumber {
            get {
                return this.CurrencyNumberField;
            }
            set {
                this.CurrencyNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrencySymbol {
            get {
                return this.CurrencySymbolField;
            }
            set {
                this.CurrencySymbolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DayEndPaymentsByCaptureDate {
            get {
                return this.DayEndPaymentsByCaptureDateField;
            }
            set {
                this.DayEndPaymentsByCaptureDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DebtorInvoiceBanking {
            get {
                return this.DebtorInvoiceBankingField;
            }
            set {
                this.DebtorInvoiceBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DebtorInvoiceCancel {
            get {
                return this.DebtorInvoiceCancelField;
            }
            set {
                this.DebtorInvoiceCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DebtorInvoicePackage {
            get {
                return this.DebtorInvoicePackageField;
            }
            set {
                this.DebtorInvoicePackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DebtorProformaBanking {
            get {
                return this.DebtorProformaBankingField;
            }
            set {
                this.DebtorProformaBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DebtorProformaCancel {
            get {
                return this.DebtorProformaCancelField;
            }
            set {
                this.DebtorProformaCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DebtorProformaPackage {
            get {
                return this.DebtorProformaPackageField;
            }
            set {
                this.DebtorProformaPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultCMSCalenderView {
            get {
                return this.DefaultCMSCalenderViewField;
            }
            set {
                this.DefaultCMSCalenderViewField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultConferenceRateNameID {
            get {
                return this.DefaultConferenceRateNameIDField;
            }
            set {
                this.DefaultConferenceRateNameIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultCountryID {
            get {
                return this.DefaultCountryIDField;
            }
            set {
                this.DefaultCountryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultRateNameID {
            get {
                return this.DefaultRateNameIDField;
            }
            set {
                this.DefaultRateNameIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultReservationRateNameID {
            get {
                return this.DefaultReservationRateNameIDField;
            }
            set {
                this.DefaultReservationRateNameIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultTitleID {
            get {
                return this.DefaultTitleIDField;
            }
            set {
                this.DefaultTitleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositAccomOnly {
            get {
                return this.DepositAccomOnlyField;
            }
            set {
                this.DepositAccomOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositBanking {
            get {
                return this.DepositBankingField;
            }
            set {
                this.DepositBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositCancel {
            get {
                return this.DepositCancelField;
            }
            set {
                this.DepositCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DepositDateType {
            get {
                return this.DepositDateTypeField;
            }
            set {
                this.DepositDateTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DepositDue {
            get {
                return this.DepositDueField;
            }
            set {
                this.DepositDueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DepositFormat {
            get {
                return this.DepositFormatField;
            }
            set {
                this.DepositFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DepositHeader {
            get {
                return this.DepositHeaderField;
            }
            set {
                this.DepositHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositLessComm {
            get {
                return this.DepositLessCommField;
            }
            set {
                this.DepositLessCommField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DepositMessage {
            get {
                return this.DepositMessageField;
            }
            set {
                this.DepositMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositPackage {
            get {
                return this.DepositPackageField;
            }
            set {
                this.DepositPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float DepositPercentage {
            get {
                return this.DepositPercentageField;
            }
            set {
                this.DepositPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DinnerEnd {
            get {
                return this.DinnerEndField;
            }
            set {
                this.DinnerEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DinnerStart {
            get {
                return this.DinnerStartField;
            }
            set {
                this.DinnerStartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Directions {
            get {
                return this.DirectionsField;
            }
            set {
                this.DirectionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DisallowUpgrade {
            get {
                return this.DisallowUpgradeField;
            }
            set {
                this.DisallowUpgradeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DisplayUnitsLeft {
            get {
                return this.DisplayUnitsLeftField;
            }
            set {
                this.DisplayUnitsLeftField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DistFromAirport {
            get {
                return this.DistFromAirportField;
            }
            set {
                this.DistFromAirportField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DoAutoSendDocs {
            get {
                return this.DoAutoSendDocsField;
            }
            set {
                this.DoAutoSendDocsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DormsFrom {
            get {
                return this.DormsFromField;
            }
            set {
                this.DormsFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EGuestMessage {
            get {
                return this.EGuestMessageField;
            }
            set {
                this.EGuestMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailManager {
            get {
                return this.EmailManagerField;
            }
            set {
                this.EmailManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmployeeDoNotify {
            get {
                return this.EmployeeDoNotifyField;
            }
            set {
                this.EmployeeDoNotifyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmployeeGroupDoNotify {
            get {
                return this.EmployeeGroupDoNotifyField;
            }
            set {
                this.EmployeeGroupDoNotifyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EmployeeNotifyGroupID {
            get {
                return this.EmployeeNotifyGroupIDField;
            }
            set {
                this.EmployeeNotifyGroupIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EmployeeNotifyID {
            get {
                return this.EmployeeNotifyIDField;
            }
            set {
                this.EmployeeNotifyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceBussinessSource {
            get {
                return this.EnforceBussinessSourceField;
            }
            set {
                this.EnforceBussinessSourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceCarReg1 {
            get {
                return this.EnforceCarReg1Field;
            }
            set {
                this.EnforceCarReg1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceContactText1 {
            get {
                return this.EnforceContactText1Field;
            }
            set {
                this.EnforceContactText1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceContactText2 {
            get {
                return this.EnforceContactText2Field;
            }
            set {
                this.EnforceContactText2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceEmail {
            get {
                return this.EnforceEmailField;
            }
            set {
                this.EnforceEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceFax {
            get {
                return this.EnforceFaxField;
            }
            set {
                this.EnforceFaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceFname {
            get {
                return this.EnforceFnameField;
            }
            set {
                this.EnforceFnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EnforceImageMessage {
            get {
                return this.EnforceImageMessageField;
            }
            set {
                this.EnforceImageMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceLname {
            get {
                return this.EnforceLnameField;
            }
            set {
                this.EnforceLnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceMobile {
            get {
                return this.EnforceMobileField;
            }
            set {
                this.EnforceMobileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceNationality {
            get {
                return this.EnforceNationalityField;
            }
            set {
                this.EnforceNationalityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnCheckIn {
            get {
                return this.EnforceOnCheckInField;
            }
            set {
                this.EnforceOnCheckInField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineAddress {
            get {
                return this.EnforceOnlineAddressField;
            }
            set {
                this.EnforceOnlineAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineBusinessSource {
            get {
                return this.EnforceOnlineBusinessSourceField;
            }
            set {
                this.EnforceOnlineBusinessSourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineIDPassport {
            get {
                return this.EnforceOnlineIDPassportField;
            }
            set {
                this.EnforceOnlineIDPassportField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineMobileNo {
            get {
                return this.EnforceOnlineMobileNoField;
            }
            set {
                this.EnforceOnlineMobileNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineModeOfTravel {
            get {
                return this.EnforceOnlineModeOfTravelField;
            }
            set {
                this.EnforceOnlineModeOfTravelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineNationality {
            get {
                return this.EnforceOnlineNationalityField;
            }
            set {
                this.EnforceOnlineNationalityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceOnlineTelNo {
            get {
                return this.EnforceOnlineTelNoField;
            }
            set {
                this.EnforceOnlineTelNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EnforcePhotoMessage {
            get {
                return this.EnforcePhotoMessageField;
            }
            set {
                this.EnforcePhotoMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceProvinceState {
            get {
                return this.EnforceProvinceStateField;
            }
            set {
                this.EnforceProvinceStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceReason {
            get {
                return this.EnforceReasonField;
            }
            set {
                this.EnforceReasonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceReservationText1 {
            get {
                return this.EnforceReservationText1Field;
            }
            set {
                this.EnforceReservationText1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceReservationText2 {
            get {
                return this.EnforceReservationText2Field;
            }
            set {
                this.EnforceReservationText2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceReservationText3 {
            get {
                return this.EnforceReservationText3Field;
            }
            set {
                this.EnforceReservationText3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceReservationText4 {
            get {
                return this.EnforceReservationText4Field;
            }
            set {
                this.EnforceReservationText4Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceTelNo {
            get {
                return this.EnforceTelNoField;
            }
            set {
                this.EnforceTelNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnforceVoucherNumber {
            get {
                return this.EnforceVoucherNumberField;
            }
            set {
                this.EnforceVoucherNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventsActivities {
            get {
                return this.EventsActivitiesField;
            }
            set {
                this.EventsActivitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExpireValue {
            get {
                return this.ExpireValueField;
            }
            set {
                this.ExpireValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExportPath {
            get {
                return this.ExportPathField;
            }
            set {
                this.ExportPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> ExtWebsites {
            get {
                return this.ExtWebsitesField;
            }
            set {
                this.ExtWebsitesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FacilitiesImageID {
            get {
                return this.FacilitiesImageIDField;
            }
            set {
                this.FacilitiesImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> FacilitiesProvided {
            get {
                return this.FacilitiesProvidedField;
            }
            set {
                this.FacilitiesProvidedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FixCommission {
            get {
                return this.FixCommissionField;
            }
            set {
                this.FixCommissionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceCashupsBeforeDayEnd {
            get {
                return this.ForceCashupsBeforeDayEndField;
            }
            set {
                this.ForceCashupsBeforeDayEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ForceDayEndDays {
            get {
                return this.ForceDayEndDaysField;
            }
            set {
                this.ForceDayEndDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceDeposit {
            get {
                return this.ForceDepositField;
            }
            set {
                this.ForceDepositField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceDepositPayment {
            get {
                return this.ForceDepositPaymentField;
            }
            set {
                this.ForceDepositPaymentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceRateAsk {
            get {
                return this.ForceRateAskField;
            }
            set {
                this.ForceRateAskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceTaxSelection {
            get {
                return this.ForceTaxSelectionField;
            }
            set {
                this.ForceTaxSelectionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ForeignCurrencyID {
            get {
                return this.ForeignCurrencyIDField;
            }
            set {
                this.ForeignCurrencyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ForeignCurrencyName {
            get {
                return this.ForeignCurrencyNameField;
            }
            set {
                this.ForeignCurrencyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GDCCharacter {
            get {
                return this.GDCCharacterField;
            }
            set {
                this.GDCCharacterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GOAText {
            get {
                return this.GOATextField;
            }
            set {
                this.GOATextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GOSMsgCellNo {
            get {
                return this.GOSMsgCellNoField;
            }
            set {
                this.GOSMsgCellNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GenAccommFromRates {
            get {
                return this.GenAccommFromRatesField;
            }
            set {
                this.GenAccommFromRatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GenerateAllDays {
            get {
                return this.GenerateAllDaysField;
            }
            set {
                this.GenerateAllDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GoogleHotelActivated {
            get {
                return this.GoogleHotelActivatedField;
            }
            set {
                this.GoogleHotelActivatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GoogleHotelLinked {
            get {
                return this.GoogleHotelLinkedField;
            }
            set {
                this.GoogleHotelLinkedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GoogleHotelPropertyName {
            get {
                return this.GoogleHotelPropertyNameField;
            }
            set {
                this.GoogleHotelPropertyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GoogleMapsPin {
            get {
                return this.GoogleMapsPinField;
            }
            set {
                this.GoogleMapsPinField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GuestIdentification {
            get {
                return this.GuestIdentificationField;
            }
            set {
                this.GuestIdentificationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GuestStatementBanking {
            get {
                return this.GuestStatementBankingField;
            }
            set {
                this.GuestStatementBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GuestStatementCancel {
            get {
                return this.GuestStatementCancelField;
            }
            set {
                this.GuestStatementCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRestaurant {
            get {
                return this.HasRestaurantField;
            }
            set {
                this.HasRestaurantField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IDPrefix {
            get {
                return this.IDPrefixField;
            }
            set {
                this.IDPrefixField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IgnoreDatesOnCheckInAppSearch {
            get {
                return this.IgnoreDatesOnCheckInAppSearchField;
            }
            set {
                this.IgnoreDatesOnCheckInAppSearchField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IndemnityText {
            get {
                return this.IndemnityTextField;
            }
            set {
                this.IndemnityTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InformArrivalTime {
            get {
                return this.InformArrivalTimeField;
            }
            set {
                this.InformArrivalTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InterfaceUserID {
            get {
                return this.InterfaceUserIDField;
            }
            set {
                this.InterfaceUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceArrivalDepartDateCheck {
            get {
                return this.InvoiceArrivalDepartDateCheckField;
            }
            set {
                this.InvoiceArrivalDepartDateCheckField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceBanking {
            get {
                return this.InvoiceBankingField;
            }
            set {
                this.InvoiceBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceCancel {
            get {
                return this.InvoiceCancelField;
            }
            set {
                this.InvoiceCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvoiceDescAcc {
            get {
                return this.InvoiceDescAccField;
            }
            set {
                this.InvoiceDescAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvoiceDescNonAcc {
            get {
                return this.InvoiceDescNonAccField;
            }
            set {
                this.InvoiceDescNonAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceDetailedAccConfDesc {
            get {
                return this.InvoiceDetailedAccConfDescField;
            }
            set {
                this.InvoiceDetailedAccConfDescField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceDisplayAcc {
            get {
                return this.InvoiceDisplayAccField;
            }
            set {
                this.InvoiceDisplayAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceDisplayNonAcc {
            get {
                return this.InvoiceDisplayNonAccField;
            }
            set {
                this.InvoiceDisplayNonAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceDisplayPayExp {
            get {
                return this.InvoiceDisplayPayExpField;
            }
            set {
                this.InvoiceDisplayPayExpField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceExclLevyFromPackage {
            get {
                return this.InvoiceExclLevyFromPackageField;
            }
            set {
                this.InvoiceExclLevyFromPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceFormat {
            get {
                return this.InvoiceFormatField;
            }
            set {
                this.InvoiceFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvoiceHeader {
            get {
                return this.InvoiceHeaderField;
            }
            set {
                this.InvoiceHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvoiceMessage {
            get {
                return this.InvoiceMessageField;
            }
            set {
                this.InvoiceMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoicePackage {
            get {
                return this.InvoicePackageField;
            }
            set {
                this.InvoicePackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoicePerNight {
            get {
                return this.InvoicePerNightField;
            }
            set {
                this.InvoicePerNightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoicePerPerson {
            get {
                return this.InvoicePerPersonField;
            }
            set {
                this.InvoicePerPersonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceRoomOption {
            get {
                return this.InvoiceRoomOptionField;
            }
            set {
                this.InvoiceRoomOptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceShowRateNameAcc {
            get {
                return this.InvoiceShowRateNameAccField;
            }
            set {
                this.InvoiceShowRateNameAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceShowRateNameNonAcc {
            get {
                return this.InvoiceShowRateNameNonAccField;
            }
            set {
                this.InvoiceShowRateNameNonAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceStandardSummary {
            get {
                return this.InvoiceStandardSummaryField;
            }
            set {
                this.InvoiceStandardSummaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceSummariseAcc {
            get {
                return this.InvoiceSummariseAccField;
            }
            set {
                this.InvoiceSummariseAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceSummariseNonAcc {
            get {
                return this.InvoiceSummariseNonAccField;
            }
            set {
                this.InvoiceSummariseNonAccField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceSummarisePOSTrans {
            get {
                return this.InvoiceSummarisePOSTransField;
            }
            set {
                this.InvoiceSummarisePOSTransField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceSummarisePackages {
            get {
                return this.InvoiceSummarisePackagesField;
            }
            set {
                this.InvoiceSummarisePackagesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceSummarisePackagesByDay {
            get {
                return this.InvoiceSummarisePackagesByDayField;
            }
            set {
                this.InvoiceSummarisePackagesByDayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceSummarisePackagesByPax {
            get {
                return this.InvoiceSummarisePackagesByPaxField;
            }
            set {
                this.InvoiceSummarisePackagesByPaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InvoiceSummarisePackagesByReservation {
            get {
                return this.InvoiceSummarisePackagesByReservationField;
            }
            set {
                this.InvoiceSummarisePackagesByReservationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceSummarisePayExp {
            get {
                return this.InvoiceSummarisePayExpField;
            }
            set {
                this.InvoiceSummarisePayExpField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsLite {
            get {
                return this.IsLiteField;
            }
            set {
                this.IsLiteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRental {
            get {
                return this.IsRentalField;
            }
            set {
                this.IsRentalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSymDSActive {
            get {
                return this.IsSymDSActiveField;
            }
            set {
                this.IsSymDSActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSymDSMaster {
            get {
                return this.IsSymDSMasterField;
            }
            set {
                this.IsSymDSMasterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSymDSSlave {
            get {
                return this.IsSymDSSlaveField;
            }
            set {
                this.IsSymDSSlaveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTrail {
            get {
                return this.IsTrailField;
            }
            set {
                this.IsTrailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JourneyTime {
            get {
                return this.JourneyTimeField;
            }
            set {
                this.JourneyTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LanguagesSpoken {
            get {
                return this.LanguagesSpokenField;
            }
            set {
                this.LanguagesSpokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastBackupDate {
            get {
                return this.LastBackupDateField;
            }
            set {
                this.LastBackupDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Latitude {
            get {
                return this.LatitudeField;
            }
            set {
                this.LatitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LevyHeading {
            get {
                return this.LevyHeadingField;
            }
            set {
                this.LevyHeadingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LinesToSkip {
            get {
                return this.LinesToSkipField;
            }
            set {
                this.LinesToSkipField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> Location {
            get {
                return this.LocationField;
            }
            set {
                this.LocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LogoImageID {
            get {
                return this.LogoImageIDField;
            }
            set {
                this.LogoImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LongStayTaxCode {
            get {
                return this.LongStayTaxCodeField;
            }
            set {
                this.LongStayTaxCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Longitude {
            get {
                return this.LongitudeField;
            }
            set {
                this.LongitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LunchEnd {
            get {
                return this.LunchEndField;
            }
            set {
                this.LunchEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MainImageID {
            get {
                return this.MainImageIDField;
            }
            set {
                this.MainImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ManageByInvoiceControl {
            get {
                return this.ManageByInvoiceControlField;
            }
            set {
                this.ManageByInvoiceControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ManagePOSGratuities {
            get {
                return this.ManagePOSGratuitiesField;
            }
            set {
                this.ManagePOSGratuitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ManageRESGratuities {
            get {
                return this.ManageRESGratuitiesField;
            }
            set {
                this.ManageRESGratuitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManualReservationText {
            get {
                return this.ManualReservationTextField;
            }
            set {
                this.ManualReservationTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MapByCategory {
            get {
                return this.MapByCategoryField;
            }
            set {
                this.MapByCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MapBySubCategory {
            get {
                return this.MapBySubCategoryField;
            }
            set {
                this.MapBySubCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MapImageID {
            get {
                return this.MapImageIDField;
            }
            set {
                this.MapImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MapRevCentres {
            get {
                return this.MapRevCentresField;
            }
            set {
                this.MapRevCentresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MarketingAuthText {
            get {
                return this.MarketingAuthTextField;
            }
            set {
                this.MarketingAuthTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxGuests {
            get {
                return this.MaxGuestsField;
            }
            set {
                this.MaxGuestsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MerchantNumber {
            get {
                return this.MerchantNumberField;
            }
            set {
                this.MerchantNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NightsBridgeBBID {
            get {
                return this.NightsBridgeBBIDField;
            }
            set {
                this.NightsBridgeBBIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumberOfSites {
            get {
                return this.NumberOfSitesField;
            }
            set {
                this.NumberOfSitesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumberOfWorkstations {
            get {
                return this.NumberOfWorkstationsField;
            }
            set {
                this.NumberOfWorkstationsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OnlineReservationText {
            get {
                return this.OnlineReservationTextField;
            }
            set {
                this.OnlineReservationTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Structs.POSRemoteRes POSRemoteRes {
            get {
                return this.POSRemoteResField;
            }
            set {
                this.POSRemoteResField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelAccommodationTaxItemCode {
            get {
                return this.PastelAccommodationTaxItemCodeField;
            }
            set {
                this.PastelAccommodationTaxItemCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelAccommodationTaxItemID {
            get {
                return this.PastelAccommodationTaxItemIDField;
            }
            set {
                this.PastelAccommodationTaxItemIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelCOSCode {
            get {
                return this.PastelCOSCodeField;
            }
            set {
                this.PastelCOSCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelCOSDescription {
            get {
                return this.PastelCOSDescriptionField;
            }
            set {
                this.PastelCOSDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelCashSaleGuid {
            get {
                return this.PastelCashSaleGuidField;
            }
            set {
                this.PastelCashSaleGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCashSaleID {
            get {
                return this.PastelCashSaleIDField;
            }
            set {
                this.PastelCashSaleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCatDeposit {
            get {
                return this.PastelCatDepositField;
            }
            set {
                this.PastelCatDepositField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCategory {
            get {
                return this.PastelCategoryField;
            }
            set {
                this.PastelCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCompanyID {
            get {
                return this.PastelCompanyIDField;
            }
            set {
                this.PastelCompanyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelCreateItemGuid {
            get {
                return this.PastelCreateItemGuidField;
            }
            set {
                this.PastelCreateItemGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCreateItemID {
            get {
                return this.PastelCreateItemIDField;
            }
            set {
                this.PastelCreateItemIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCustomerCatCash {
            get {
                return this.PastelCustomerCatCashField;
            }
            set {
                this.PastelCustomerCatCashField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCustomerCatCompany {
            get {
                return this.PastelCustomerCatCompanyField;
            }
            set {
                this.PastelCustomerCatCompanyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelCustomerCatGuest {
            get {
                return this.PastelCustomerCatGuestField;
            }
            set {
                this.PastelCustomerCatGuestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelDebtorControlAccount {
            get {
                return this.PastelDebtorControlAccountField;
            }
            set {
                this.PastelDebtorControlAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelDebtorControlGuid {
            get {
                return this.PastelDebtorControlGuidField;
            }
            set {
                this.PastelDebtorControlGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelDeliveryCode {
            get {
                return this.PastelDeliveryCodeField;
            }
            set {
                this.PastelDeliveryCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelDeliveryDescription {
            get {
                return this.PastelDeliveryDescriptionField;
            }
            set {
                this.PastelDeliveryDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelDeliveryGuid {
            get {
                return this.PastelDeliveryGuidField;
            }
            set {
                this.PastelDeliveryGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelDeliveryID {
            get {
                return this.PastelDeliveryIDField;
            }
            set {
                this.PastelDeliveryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelDepositCode {
            get {
                return this.PastelDepositCodeField;
            }
            set {
                this.PastelDepositCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelDepositDescription {
            get {
                return this.PastelDepositDescriptionField;
            }
            set {
                this.PastelDepositDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelDepositGuid {
            get {
                return this.PastelDepositGuidField;
            }
            set {
                this.PastelDepositGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelDepositID {
            get {
                return this.PastelDepositIDField;
            }
            set {
                this.PastelDepositIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PastelExcludePayments {
            get {
                return this.PastelExcludePaymentsField;
            }
            set {
                this.PastelExcludePaymentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PastelExludeSuppliersGRVs {
            get {
                return this.PastelExludeSuppliersGRVsField;
            }
            set {
                this.PastelExludeSuppliersGRVsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelExpensesCode {
            get {
                return this.PastelExpensesCodeField;
            }
            set {
                this.PastelExpensesCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelExpensesDescription {
            get {
                return this.PastelExpensesDescriptionField;
            }
            set {
                this.PastelExpensesDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelGuestControlAccount {
            get {
                return this.PastelGuestControlAccountField;
            }
            set {
                this.PastelGuestControlAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelGuestControlID {
            get {
                return this.PastelGuestControlIDField;
            }
            set {
                this.PastelGuestControlIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelPayoutSuppAccountID {
            get {
                return this.PastelPayoutSuppAccountIDField;
            }
            set {
                this.PastelPayoutSuppAccountIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelPurchasesTaxItemCode {
            get {
                return this.PastelPurchasesTaxItemCodeField;
            }
            set {
                this.PastelPurchasesTaxItemCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelRCDepositCode {
            get {
                return this.PastelRCDepositCodeField;
            }
            set {
                this.PastelRCDepositCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelRCDepositDescription {
            get {
                return this.PastelRCDepositDescriptionField;
            }
            set {
                this.PastelRCDepositDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelRCDepositID {
            get {
                return this.PastelRCDepositIDField;
            }
            set {
                this.PastelRCDepositIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelSupDiscCode {
            get {
                return this.PastelSupDiscCodeField;
            }
            set {
                this.PastelSupDiscCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelSupDiscDescription {
            get {
                return this.PastelSupDiscDescriptionField;
            }
            set {
                this.PastelSupDiscDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelSupDiscGuid {
            get {
                return this.PastelSupDiscGuidField;
            }
            set {
                this.PastelSupDiscGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelSupDiscID {
            get {
                return this.PastelSupDiscIDField;
            }
            set {
                this.PastelSupDiscIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelSupplierCode {
            get {
                return this.PastelSupplierCodeField;
            }
            set {
                this.PastelSupplierCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PastelSupplierDescription {
            get {
                return this.PastelSupplierDescriptionField;
            }
            set {
                this.PastelSupplierDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PastelSupplierItemGuid {
            get {
                return this.PastelSupplierItemGuidField;
            }
            set {
                this.PastelSupplierItemGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelSupplierItemID {
            get {
                return this.PastelSupplierItemIDField;
            }
            set {
                this.PastelSupplierItemIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelSupplierTaxID {
            get {
                return this.PastelSupplierTaxIDField;
            }
            set {
                this.PastelSupplierTaxIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PastelZeroTaxItemID {
            get {
                return this.PastelZeroTaxItemIDField;
            }
            set {
                this.PastelZeroTaxItemIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Pastel_UseLiveSystem {
            get {
                return this.Pastel_UseLiveSystemField;
            }
            set {
                this.Pastel_UseLiveSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PayBeforeStay {
            get {
                return this.PayBeforeStayField;
            }
            set {
                this.PayBeforeStayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long PayGateCompanyID {
            get {
                return this.PayGateCompanyIDField;
            }
            set {
                this.PayGateCompanyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PayGateCompanyToken {
            get {
                return this.PayGateCompanyTokenField;
            }
            set {
                this.PayGateCompanyTokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PayGatePassword {
            get {
                return this.PayGatePasswordField;
            }
            set {
                this.PayGatePasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PayNowID {
            get {
                return this.PayNowIDField;
            }
            set {
                this.PayNowIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PermitActiveOutDayEnd {
            get {
                return this.PermitActiveOutDayEndField;
            }
            set {
                this.PermitActiveOutDayEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PermitInHouseCheckedOutOnly {
            get {
                return this.PermitInHouseCheckedOutOnlyField;
            }
            set {
                this.PermitInHouseCheckedOutOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonalInfoAuthText {
            get {
                return this.PersonalInfoAuthTextField;
            }
            set {
                this.PersonalInfoAuthTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PetsPolicy {
            get {
                return this.PetsPolicyField;
            }
            set {
                this.PetsPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhotoButtonText {
            get {
                return this.PhotoButtonTextField;
            }
            set {
                this.PhotoButtonTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PostPaymentsSummary {
            get {
                return this.PostPaymentsSummaryField;
            }
            set {
                this.PostPaymentsSummaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PostSummary {
            get {
                return this.PostSummaryField;
            }
            set {
                this.PostSummaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PostSummaryTotals {
            get {
                return this.PostSummaryTotalsField;
            }
            set {
                this.PostSummaryTotalsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PreCheckInHTMLDocID {
            get {
                return this.PreCheckInHTMLDocIDField;
            }
            set {
                this.PreCheckInHTMLDocIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PreCheckInMessage {
            get {
                return this.PreCheckInMessageField;
            }
            set {
                this.PreCheckInMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PreOrderProductsOnCheckInApp {
            get {
                return this.PreOrderProductsOnCheckInAppField;
            }
            set {
                this.PreOrderProductsOnCheckInAppField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PrimaryTaxCode {
            get {
                return this.PrimaryTaxCodeField;
            }
            set {
                this.PrimaryTaxCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PrintNotePad {
            get {
                return this.PrintNotePadField;
            }
            set {
                this.PrintNotePadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PrintStdHeader {
            get {
                return this.PrintStdHeaderField;
            }
            set {
                this.PrintStdHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProFormaBanking {
            get {
                return this.ProFormaBankingField;
            }
            set {
                this.ProFormaBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProFormaCancel {
            get {
                return this.ProFormaCancelField;
            }
            set {
                this.ProFormaCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProFormaHeader {
            get {
                return this.ProFormaHeaderField;
            }
            set {
                this.ProFormaHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProFormaMessage {
            get {
                return this.ProFormaMessageField;
            }
            set {
                this.ProFormaMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProFormaPackage {
            get {
                return this.ProFormaPackageField;
            }
            set {
                this.ProFormaPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProformaFormat {
            get {
                return this.ProformaFormatField;
            }
            set {
                this.ProformaFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PromptCashup {
            get {
                return this.PromptCashupField;
            }
            set {
                this.PromptCashupField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PromptReason
        {
            get
            {
                return this.PromptReasonField;
            }
            set
            {
                this.PromptReasonField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProtectInvoices {
            get {
                return this.ProtectInvoicesField;
            }
            set {
                this.ProtectInvoicesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProtectReports {
            get {
                return this.ProtectReportsField;
            }
            set {
                this.ProtectReportsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool QuotationBanking {
            get {
                return this.QuotationBankingField;
            }
            set {
                this.QuotationBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool QuotationCancel {
            get {
                return this.QuotationCancelField;
            }
            set {
                this.QuotationCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int QuotationFormat {
            get {
                return this.QuotationFormatField;
            }
            set {
                this.QuotationFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string QuotationHeader {
            get {
                return this.QuotationHeaderField;
            }
            set {
                this.QuotationHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string QuotationMessage {
            get {
                return this.QuotationMessageField;
            }
            set {
                this.QuotationMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool QuotationPackage {
            get {
                return this.QuotationPackageField;
            }
            set {
                this.QuotationPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RateIncludeTomsa {
            get {
                return this.RateIncludeTomsaField;
            }
            set {
                this.RateIncludeTomsaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Renovation {
            get {
                return this.RenovationField;
            }
            set {
                this.RenovationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime RenovationFrom {
            get {
                return this.RenovationFromField;
            }
            set {
                this.RenovationFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime RenovationTo {
            get {
                return this.RenovationToField;
            }
            set {
                this.RenovationToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReplicateOptionsMaster {
            get {
                return this.ReplicateOptionsMasterField;
            }
            set {
                this.ReplicateOptionsMasterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReplicateOptionsSlave1 {
            get {
                return this.ReplicateOptionsSlave1Field;
            }
            set {
                this.ReplicateOptionsSlave1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReplicateOptionsSlave2 {
            get {
                return this.ReplicateOptionsSlave2Field;
            }
            set {
                this.ReplicateOptionsSlave2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReportServers {
            get {
                return this.ReportServersField;
            }
            set {
                this.ReportServersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResResponsibleText {
            get {
                return this.ResResponsibleTextField;
            }
            set {
                this.ResResponsibleTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReservationText1 {
            get {
                return this.ReservationText1Field;
            }
            set {
                this.ReservationText1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReservationText2 {
            get {
                return this.ReservationText2Field;
            }
            set {
                this.ReservationText2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReservationText3 {
            get {
                return this.ReservationText3Field;
            }
            set {
                this.ReservationText3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReservationText4 {
            get {
                return this.ReservationText4Field;
            }
            set {
                this.ReservationText4Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ResetReserColor {
            get {
                return this.ResetReserColorField;
            }
            set {
                this.ResetReserColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ReviewCleanScore {
            get {
                return this.ReviewCleanScoreField;
            }
            set {
                this.ReviewCleanScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ReviewComfortScore {
            get {
                return this.ReviewComfortScoreField;
            }
            set {
                this.ReviewComfortScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ReviewLocationScore {
            get {
                return this.ReviewLocationScoreField;
            }
            set {
                this.ReviewLocationScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ReviewTotalScore {
            get {
                return this.ReviewTotalScoreField;
            }
            set {
                this.ReviewTotalScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ReviewValueScore {
            get {
                return this.ReviewValueScoreField;
            }
            set {
                this.ReviewValueScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RoomDispChanged {
            get {
                return this.RoomDispChangedField;
            }
            set {
                this.RoomDispChangedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RoomsImageID {
            get {
                return this.RoomsImageIDField;
            }
            set {
                this.RoomsImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RoundAccommAmounts {
            get {
                return this.RoundAccommAmountsField;
            }
            set {
                this.RoundAccommAmountsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SMSConfNumbers {
            get {
                return this.SMSConfNumbersField;
            }
            set {
                this.SMSConfNumbersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SagePassword {
            get {
                return this.SagePasswordField;
            }
            set {
                this.SagePasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SageUserName {
            get {
                return this.SageUserNameField;
            }
            set {
                this.SageUserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SaveCancelAsNoShow {
            get {
                return this.SaveCancelAsNoShowField;
            }
            set {
                this.SaveCancelAsNoShowField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScaleEANCode {
            get {
                return this.ScaleEANCodeField;
            }
            set {
                this.ScaleEANCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SecurityDeposit {
            get {
                return this.SecurityDepositField;
            }
            set {
                this.SecurityDepositField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SecurityDepositAmount {
            get {
                return this.SecurityDepositAmountField;
            }
            set {
                this.SecurityDepositAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityDepositCollectMethod {
            get {
                return this.SecurityDepositCollectMethodField;
            }
            set {
                this.SecurityDepositCollectMethodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecurityDepositCollectNumDays {
            get {
                return this.SecurityDepositCollectNumDaysField;
            }
            set {
                this.SecurityDepositCollectNumDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityDepositCollectWhen {
            get {
                return this.SecurityDepositCollectWhenField;
            }
            set {
                this.SecurityDepositCollectWhenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityDepositReturnMethod {
            get {
                return this.SecurityDepositReturnMethodField;
            }
            set {
                this.SecurityDepositReturnMethodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityDepositReturnWhen {
            get {
                return this.SecurityDepositReturnWhenField;
            }
            set {
                this.SecurityDepositReturnWhenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SendGuestConfirmationSMS {
            get {
                return this.SendGuestConfirmationSMSField;
            }
            set {
                this.SendGuestConfirmationSMSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SendVenueConfirmationSMS {
            get {
                return this.SendVenueConfirmationSMSField;
            }
            set {
                this.SendVenueConfirmationSMSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ServerNo {
            get {
                return this.ServerNoField;
            }
            set {
                this.ServerNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SetIntCatTaxed {
            get {
                return this.SetIntCatTaxedField;
            }
            set {
                this.SetIntCatTaxedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SharingFrom {
            get {
                return this.SharingFromField;
            }
            set {
                this.SharingFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowAvailability {
            get {
                return this.ShowAvailabilityField;
            }
            set {
                this.ShowAvailabilityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowCustomHeader {
            get {
                return this.ShowCustomHeaderField;
            }
            set {
                this.ShowCustomHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineAddress {
            get {
                return this.ShowOnlineAddressField;
            }
            set {
                this.ShowOnlineAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineBusinessSource {
            get {
                return this.ShowOnlineBusinessSourceField;
            }
            set {
                this.ShowOnlineBusinessSourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineIDPassport {
            get {
                return this.ShowOnlineIDPassportField;
            }
            set {
                this.ShowOnlineIDPassportField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineMobileNo {
            get {
                return this.ShowOnlineMobileNoField;
            }
            set {
                this.ShowOnlineMobileNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineModeOfTravel {
            get {
                return this.ShowOnlineModeOfTravelField;
            }
            set {
                this.ShowOnlineModeOfTravelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineNationality {
            get {
                return this.ShowOnlineNationalityField;
            }
            set {
                this.ShowOnlineNationalityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowOnlineTelNo {
            get {
                return this.ShowOnlineTelNoField;
            }
            set {
                this.ShowOnlineTelNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowRatePDF {
            get {
                return this.ShowRatePDFField;
            }
            set {
                this.ShowRatePDFField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowSubTotals {
            get {
                return this.ShowSubTotalsField;
            }
            set {
                this.ShowSubTotalsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowSummary {
            get {
                return this.ShowSummaryField;
            }
            set {
                this.ShowSummaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowUserTasks {
            get {
                return this.ShowUserTasksField;
            }
            set {
                this.ShowUserTasksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SingleGroupContact {
            get {
                return this.SingleGroupContactField;
            }
            set {
                this.SingleGroupContactField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SinglesFrom {
            get {
                return this.SinglesFromField;
            }
            set {
                this.SinglesFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Enums.SkinTypes SkinType {
            get {
                return this.SkinTypeField;
            }
            set {
                this.SkinTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SmallImageID {
            get {
                return this.SmallImageIDField;
            }
            set {
                this.SmallImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SmallRemarksBox {
            get {
                return this.SmallRemarksBoxField;
            }
            set {
                this.SmallRemarksBoxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SrvPortNo {
            get {
                return this.SrvPortNoField;
            }
            set {
                this.SrvPortNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StandardAccommodationTaxCode {
            get {
                return this.StandardAccommodationTaxCodeField;
            }
            set {
                this.StandardAccommodationTaxCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StarGrading {
            get {
                return this.StarGradingField;
            }
            set {
                this.StarGradingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupplierPrefix {
            get {
                return this.SupplierPrefixField;
            }
            set {
                this.SupplierPrefixField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupportRemarks {
            get {
                return this.SupportRemarksField;
            }
            set {
                this.SupportRemarksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupportType {
            get {
                return this.SupportTypeField;
            }
            set {
                this.SupportTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SurveyActive {
            get {
                return this.SurveyActiveField;
            }
            set {
                this.SurveyActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SurveyManualControl {
            get {
                return this.SurveyManualControlField;
            }
            set {
                this.SurveyManualControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TattooRestriction {
            get {
                return this.TattooRestrictionField;
            }
            set {
                this.TattooRestrictionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelAfterHours {
            get {
                return this.TelAfterHoursField;
            }
            set {
                this.TelAfterHoursField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelBusiness {
            get {
                return this.TelBusinessField;
            }
            set {
                this.TelBusinessField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelFax {
            get {
                return this.TelFaxField;
            }
            set {
                this.TelFaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelMobile {
            get {
                return this.TelMobileField;
            }
            set {
                this.TelMobileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TentativeText {

            get { return this.TentativeTextField; }
            set { this.TentativeTextField = value; }

        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TermsAndConditions {
            get {
                return this.TermsAndConditionsField;
            }
            set {
                this.TermsAndConditionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeArrive {
            get {
                return this.TimeArriveField;
            }
            set {
                this.TimeArriveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeDepart {
            get {
                return this.TimeDepartField;
            }
            set {
                this.TimeDepartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TomsaDisplay {
            get {
                return this.TomsaDisplayField;
            }
            set {
                this.TomsaDisplayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float TomsaPercentage {
            get {
                return this.TomsaPercentageField;
            }
            set {
                this.TomsaPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TransportArranged {
            get {
                return this.TransportArrangedField;
            }
            set {
                this.TransportArrangedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TransportPrice {
            get {
                return this.TransportPriceField;
            }
            set {
                this.TransportPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransportType {
            get {
                return this.TransportTypeField;
            }
            set {
                this.TransportTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseProductTypeRate {
            get {
                return this.UseProductTypeRateField;
            }
            set {
                this.UseProductTypeRateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VATRegNo {
            get {
                return this.VATRegNoField;
            }
            set {
                this.VATRegNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Enums.BackupSetting VenueBackupSetting {
            get {
                return this.VenueBackupSettingField;
            }
            set {
                this.VenueBackupSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VenueSupport {
            get {
                return this.VenueSupportField;
            }
            set {
                this.VenueSupportField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VenueType {
            get {
                return this.VenueTypeField;
            }
            set {
                this.VenueTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WaitlistBanking {
            get {
                return this.WaitlistBankingField;
            }
            set {
                this.WaitlistBankingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WaitlistCancel {
            get {
                return this.WaitlistCancelField;
            }
            set {
                this.WaitlistCancelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WaitlistFormat {
            get {
                return this.WaitlistFormatField;
            }
            set {
                this.WaitlistFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaitlistHeader {
            get {
                return this.WaitlistHeaderField;
            }
            set {
                this.WaitlistHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaitlistMessage {
            get {
                return this.WaitlistMessageField;
            }
            set {
                this.WaitlistMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WaitlistPackage {
            get {
                return this.WaitlistPackageField;
            }
            set {
                this.WaitlistPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WatermarkImageID {
            get {
                return this.WatermarkImageIDField;
            }
            set {
                this.WatermarkImageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebCancellationPolicy {
            get {
                return this.WebCancellationPolicyField;
            }
            set {
                this.WebCancellationPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebCancellationPolicy2 {
            get {
                return this.WebCancellationPolicy2Field;
            }
            set {
                this.WebCancellationPolicy2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WebCheckIPDelay {
            get {
                return this.WebCheckIPDelayField;
            }
            set {
                this.WebCheckIPDelayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebDescriptionShort {
            get {
                return this.WebDescriptionShortField;
            }
            set {
                this.WebDescriptionShortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid WebHolderGUID {
            get {
                return this.WebHolderGUIDField;
            }
            set {
                this.WebHolderGUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WebPingHostDelay {
            get {
                return this.WebPingHostDelayField;
            }
            set {
                this.WebPingHostDelayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WebPortNo {
            get {
                return this.WebPortNoField;
            }
            set {
                this.WebPortNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebService {
            get {
                return this.WebServiceField;
            }
            set {
                this.WebServiceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebSite {
            get {
                return this.WebSiteField;
            }
            set {
                this.WebSiteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid WebVenueGUID {
            get {
                return this.WebVenueGUIDField;
            }
            set {
                this.WebVenueGUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WordDepositTemplate {
            get {
                return this.WordDepositTemplateField;
            }
            set {
                this.WordDepositTemplateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WordInvoiceTemplate {
            get {
                return this.WordInvoiceTemplateField;
            }
            set {
                this.WordInvoiceTemplateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WordProformaTemplate {
            get {
                return this.WordProformaTemplateField;
            }
            set {
                this.WordProformaTemplateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WordQuotationTemplate {
            get {
                return this.WordQuotationTemplateField;
            }
            set {
                this.WordQuotationTemplateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WordWaitlistTemplate {
            get {
                return this.WordWaitlistTemplateField;
            }
            set {
                this.WordWaitlistTemplateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int YearEnd {
            get {
                return this.YearEndField;
            }
            set {
                this.YearEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ZapperCurrencyID {
            get {
                return this.ZapperCurrencyIDField;
            }
            set {
                this.ZapperCurrencyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ZapperIP {
            get {
                return this.ZapperIPField;
            }
            set {
                this.ZapperIPField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ZapperKey {
            get {
                return this.ZapperKeyField;
            }
            set {
                this.ZapperKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ZapperMerchantID {
            get {
                return this.ZapperMerchantIDField;
            }
            set {
                this.ZapperMerchantIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ZapperPort {
            get {
                return this.ZapperPortField;
            }
            set {
                this.ZapperPortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ZapperSiteID {
            get {
                return this.ZapperSiteIDField;
            }
            set {
                this.ZapperSiteIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ZapperToken {
            get {
                return this.ZapperTokenField;
            }
            set {
                this.ZapperTokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ZeroRatedTaxCode {
            get {
                return this.ZeroRatedTaxCodeField;
            }
            set {
                this.ZeroRatedTaxCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string eGuestTextLordalia {
            get {
                return this.eGuestTextLordaliaField;
            }
            set {
                this.eGuestTextLordaliaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Enums.ShAppTypes mVenueApps {
            get {
                return this.mVenueAppsField;
            }
            set {
                this.mVenueAppsField = value;
            }
        }

        #region CheckInAppFieldsData: WCF Set
        [System.Serializable()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name = "SdlVenueInfo.CheckInAppFieldsData", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct CheckInAppFieldsData : System.Runtime.Serialization.IExtensibleDataObject {

            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int CheckInFieldIDField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string DescriptionField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int DisplayOrderField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string DisplayTextField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool EnforcedField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool VisibleField;

            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public int CheckInFieldID {
                get {
                    return this.CheckInFieldIDField;
                }
                set {
                    this.CheckInFieldIDField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Description {
                get {
                    return this.DescriptionField;
                }
                set {
                    this.DescriptionField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public int DisplayOrder {
                get {
                    return this.DisplayOrderField;
                }
                set {
                    this.DisplayOrderField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string DisplayText {
                get {
                    return this.DisplayTextField;
                }
                set {
                    this.DisplayTextField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool Enforced {
                get {
                    return this.EnforcedField;
                }
                set {
                    this.EnforcedField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool Visible {
                get {
                    return this.VisibleField;
                }
                set {
                    this.VisibleField = value;
                }
            }
        }
        #endregion

        #region PosVenueDetails: WCF Set
        /// <summary>
        /// PosVenueDetails
        /// </summary>
        [System.Serializable()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name = "SdlVenueInfo.PosVenueDetails", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct PosVenueDetails : System.Runtime.Serialization.IExtensibleDataObject {

            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string Child1TextField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string Child2TextField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string Child3TextField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool PromptReasonField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int VenueIdField;

            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Child1Text {
                get {
                    return this.Child1TextField;
                }
                set {
                    this.Child1TextField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Child2Text {
                get {
                    return this.Child2TextField;
                }
                set {
                    this.Child2TextField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Child3Text {
                get {
                    return this.Child3TextField;
                }
                set {
                    this.Child3TextField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool PromptReason
            {
                get
                {
                    return PromptReasonField;
                }
                set
                {
                    this.PromptReasonField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public int VenueId {
                get {
                    return this.VenueIdField;
                }
                set {
                    this.VenueIdField = value;
                }
            }
        }
        #endregion
    }
}
