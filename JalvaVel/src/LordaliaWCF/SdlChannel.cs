namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlChannel", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    [System.SerializableAttribute()]
    public partial class SdlChannel : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminCellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminFaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminFirstnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminLastnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminTellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowInvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ApplyLevy1OnPackageExtrasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ApplyLevy2OnPackageExtrasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AuthorisedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankAccountHolderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankAccountNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankBranchCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankBranchNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankSwiftCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancellationPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Child1LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Child2LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Child3LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CommencementDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CommissionDeductedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyInvoiceNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyRegNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanySourceChannelIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float ConfirmationDepositPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactText1LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactText2LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CurrencySymbolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultCountryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DepositDueDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DepositDueFromDateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float DepositPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailGuestField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailVenueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FacebookPageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FontField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GuestPaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IntegratorIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntegratorNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvoiceHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvoiceMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoiceSummaryDisplayedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLiteChannelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsWhitelabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Levy1AccomOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Levy1NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float Levy1PercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Levy1RateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Levy2AccomOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Levy2NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float Levy2PercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Levy2RateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LevyHeadingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MobileNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OwnWebsiteChannelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long PayGateCompanyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PayGatePasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhysicalAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhysicalCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhysicalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PhysicalCountryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhysicalProvField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PostalAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PostalCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PostalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PostalCountryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PostalProvField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PrivateChannelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProFormaBankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ProFormaCancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProFormaHeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProFormaMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReservationText4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SMSGuestField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SMSVenueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal LordaliaCommAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LordaliaCommCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal LordaliaCommMontlyAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float LordaliaCommPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowExtraAvailabilityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowMultipleVenuesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SourceChannelIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaxNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float TaxPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TechicalCellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TechicalEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TechicalFaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TechicalFirstnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TechicalLastnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TechicalTellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeArriveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeDepartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseChannelColorsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseTaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VATRegNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VCSTerminalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal VenueCommAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueCommCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal VenueCommMontlyAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float VenueCommPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebsiteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteBackgroundColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteButtonBackgroundColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteButtonFontColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteButtonHoverBackgroundColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteButtonHoverFontColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteCalendarCurrentDateColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteCalendarSoldColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteCalendarSpecialsColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteGridHeaderColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsiteGridHeaderFontColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsitePanelBodyColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsitePanelBodyFontColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsitePanelColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Color WebsitePanelFontColorField;
        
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
        public string AdminCell {
            get {
                return this.AdminCellField;
            }
            set {
                this.AdminCellField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminEmail {
            get {
                return this.AdminEmailField;
            }
            set {
                this.AdminEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminFax {
            get {
                return this.AdminFaxField;
            }
            set {
                this.AdminFaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminFirstname {
            get {
                return this.AdminFirstnameField;
            }
            set {
                this.AdminFirstnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminLastname {
            get {
                return this.AdminLastnameField;
            }
            set {
                this.AdminLastnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminTell {
            get {
                return this.AdminTellField;
            }
            set {
                this.AdminTellField = value;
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
        public bool ApplyLevy1OnPackageExtras {
            get {
                return this.ApplyLevy1OnPackageExtrasField;
            }
            set {
                this.ApplyLevy1OnPackageExtrasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ApplyLevy2OnPackageExtras {
            get {
                return this.ApplyLevy2OnPackageExtrasField;
            }
            set {
                this.ApplyLevy2OnPackageExtrasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Authorised {
            get {
                return this.AuthorisedField;
            }
            set {
                this.AuthorisedField = value;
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
        public string CancellationPolicy {
            get {
                return this.CancellationPolicyField;
            }
            set {
                this.CancellationPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ChannelID {
            get {
                return this.ChannelIDField;
            }
            set {
                this.ChannelIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Child1Label {
            get {
                return this.Child1LabelField;
            }
            set {
                this.Child1LabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Child2Label {
            get {
                return this.Child2LabelField;
            }
            set {
                this.Child2LabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Child3Label {
            get {
                return this.Child3LabelField;
            }
            set {
                this.Child3LabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CommencementDate {
            get {
                return this.CommencementDateField;
            }
            set {
                this.CommencementDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CommissionDeducted {
            get {
                return this.CommissionDeductedField;
            }
            set {
                this.CommissionDeductedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyInvoiceName {
            get {
                return this.CompanyInvoiceNameField;
            }
            set {
                this.CompanyInvoiceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyRegNo {
            get {
                return this.CompanyRegNoField;
            }
            set {
                this.CompanyRegNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanySourceChannelID {
            get {
                return this.CompanySourceChannelIDField;
            }
            set {
                this.CompanySourceChannelIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ConfirmationDepositPercentage {
            get {
                return this.ConfirmationDepositPercentageField;
            }
            set {
                this.ConfirmationDepositPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactText1Label {
            get {
                return this.ContactText1LabelField;
            }
            set {
                this.ContactText1LabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactText2Label {
            get {
                return this.ContactText2LabelField;
            }
            set {
                this.ContactText2LabelField = value;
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
        public string DefaultCountry {
            get {
                return this.DefaultCountryField;
            }
            set {
                this.DefaultCountryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DepositDueDays {
            get {
                return this.DepositDueDaysField;
            }
            set {
                this.DepositDueDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositDueFromDateCreated {
            get {
                return this.DepositDueFromDateCreatedField;
            }
            set {
                this.DepositDueFromDateCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float DepositPerc {
            get {
                return this.DepositPercField;
            }
            set {
                this.DepositPercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailGuest {
            get {
                return this.EmailGuestField;
            }
            set {
                this.EmailGuestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailVenue {
            get {
                return this.EmailVenueField;
            }
            set {
                this.EmailVenueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Emails {
            get {
                return this.EmailsField;
            }
            set {
                this.EmailsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FacebookPageID {
            get {
                return this.FacebookPageIDField;
            }
            set {
                this.FacebookPageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Font {
            get {
                return this.FontField;
            }
            set {
                this.FontField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GuestPays {
            get {
                return this.GuestPaysField;
            }
            set {
                this.GuestPaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IntegratorID {
            get {
                return this.IntegratorIDField;
            }
            set {
                this.IntegratorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IntegratorName {
            get {
                return this.IntegratorNameField;
            }
            set {
                this.IntegratorNameField = value;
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
        public bool InvoiceSummaryDisplayed {
            get {
                return this.InvoiceSummaryDisplayedField;
            }
            set {
                this.InvoiceSummaryDisplayedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsLiteChannel {
            get {
                return this.IsLiteChannelField;
            }
            set {
                this.IsLiteChannelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsWhitelabel {
            get {
                return this.IsWhitelabelField;
            }
            set {
                this.IsWhitelabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Levy1AccomOnly {
            get {
                return this.Levy1AccomOnlyField;
            }
            set {
                this.Levy1AccomOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Levy1Name {
            get {
                return this.Levy1NameField;
            }
            set {
                this.Levy1NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Levy1Percentage {
            get {
                return this.Levy1PercentageField;
            }
            set {
                this.Levy1PercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Levy1RateType {
            get {
                return this.Levy1RateTypeField;
            }
            set {
                this.Levy1RateTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Levy2AccomOnly {
            get {
                return this.Levy2AccomOnlyField;
            }
            set {
                this.Levy2AccomOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Levy2Name {
            get {
                return this.Levy2NameField;
            }
            set {
                this.Levy2NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Levy2Percentage {
            get {
                return this.Levy2PercentageField;
            }
            set {
                this.Levy2PercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Levy2RateType {
            get {
                return this.Levy2RateTypeField;
            }
            set {
                this.Levy2RateTypeField = value;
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
        public string MobileNo {
            get {
                return this.MobileNoField;
            }
            set {
                this.MobileNoField = value;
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
        public bool OwnWebsiteChannel {
            get {
                return this.OwnWebsiteChannelField;
            }
            set {
                this.OwnWebsiteChannelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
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
        public string PayGatePassword {
            get {
                return this.PayGatePasswordField;
            }
            set {
                this.PayGatePasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhysicalAddress {
            get {
                return this.PhysicalAddressField;
            }
            set {
                this.PhysicalAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhysicalCity {
            get {
                return this.PhysicalCityField;
            }
            set {
                this.PhysicalCityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhysicalCode {
            get {
                return this.PhysicalCodeField;
            }
            set {
                this.PhysicalCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PhysicalCountryID {
            get {
                return this.PhysicalCountryIDField;
            }
            set {
                this.PhysicalCountryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhysicalProv {
            get {
                return this.PhysicalProvField;
            }
            set {
                this.PhysicalProvField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PostalAddress {
            get {
                return this.PostalAddressField;
            }
            set {
                this.PostalAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PostalCity {
            get {
                return this.PostalCityField;
            }
            set {
                this.PostalCityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PostalCode {
            get {
                return this.PostalCodeField;
            }
            set {
                this.PostalCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PostalCountryID {
            get {
                return this.PostalCountryIDField;
            }
            set {
                this.PostalCountryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PostalProv {
            get {
                return this.PostalProvField;
            }
            set {
                this.PostalProvField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PrivateChannel {
            get {
                return this.PrivateChannelField;
            }
            set {
                this.PrivateChannelField = value;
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
        public bool SMSGuest {
            get {
                return this.SMSGuestField;
            }
            set {
                this.SMSGuestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SMSVenue {
            get {
                return this.SMSVenueField;
            }
            set {
                this.SMSVenueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal LordaliaCommAmount {
            get {
                return this.LordaliaCommAmountField;
            }
            set {
                this.LordaliaCommAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LordaliaCommCurrency {
            get {
                return this.LordaliaCommCurrencyField;
            }
            set {
                this.LordaliaCommCurrencyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal LordaliaCommMontlyAmount {
            get {
                return this.LordaliaCommMontlyAmountField;
            }
            set {
                this.LordaliaCommMontlyAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float LordaliaCommPerc {
            get {
                return this.LordaliaCommPercField;
            }
            set {
                this.LordaliaCommPercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowExtraAvailability {
            get {
                return this.ShowExtraAvailabilityField;
            }
            set {
                this.ShowExtraAvailabilityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowMultipleVenues {
            get {
                return this.ShowMultipleVenuesField;
            }
            set {
                this.ShowMultipleVenuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourceChannelID {
            get {
                return this.SourceChannelIDField;
            }
            set {
                this.SourceChannelIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxName {
            get {
                return this.TaxNameField;
            }
            set {
                this.TaxNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float TaxPercentage {
            get {
                return this.TaxPercentageField;
            }
            set {
                this.TaxPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechicalCell {
            get {
                return this.TechicalCellField;
            }
            set {
                this.TechicalCellField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechicalEmail {
            get {
                return this.TechicalEmailField;
            }
            set {
                this.TechicalEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechicalFax {
            get {
                return this.TechicalFaxField;
            }
            set {
                this.TechicalFaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechicalFirstname {
            get {
                return this.TechicalFirstnameField;
            }
            set {
                this.TechicalFirstnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechicalLastname {
            get {
                return this.TechicalLastnameField;
            }
            set {
                this.TechicalLastnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechicalTell {
            get {
                return this.TechicalTellField;
            }
            set {
                this.TechicalTellField = value;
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
        public bool UseChannelColors {
            get {
                return this.UseChannelColorsField;
            }
            set {
                this.UseChannelColorsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseTax {
            get {
                return this.UseTaxField;
            }
            set {
                this.UseTaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                this.UserNameField = value;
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
        public string VCSTerminal {
            get {
                return this.VCSTerminalField;
            }
            set {
                this.VCSTerminalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal VenueCommAmount {
            get {
                return this.VenueCommAmountField;
            }
            set {
                this.VenueCommAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueCommCurrency {
            get {
                return this.VenueCommCurrencyField;
            }
            set {
                this.VenueCommCurrencyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal VenueCommMontlyAmount {
            get {
                return this.VenueCommMontlyAmountField;
            }
            set {
                this.VenueCommMontlyAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float VenueCommPerc {
            get {
                return this.VenueCommPercField;
            }
            set {
                this.VenueCommPercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Website {
            get {
                return this.WebsiteField;
            }
            set {
                this.WebsiteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteBackgroundColor {
            get {
                return this.WebsiteBackgroundColorField;
            }
            set {
                this.WebsiteBackgroundColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteButtonBackgroundColor {
            get {
                return this.WebsiteButtonBackgroundColorField;
            }
            set {
                this.WebsiteButtonBackgroundColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteButtonFontColor {
            get {
                return this.WebsiteButtonFontColorField;
            }
            set {
                this.WebsiteButtonFontColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteButtonHoverBackgroundColor {
            get {
                return this.WebsiteButtonHoverBackgroundColorField;
            }
            set {
                this.WebsiteButtonHoverBackgroundColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteButtonHoverFontColor {
            get {
                return this.WebsiteButtonHoverFontColorField;
            }
            set {
                this.WebsiteButtonHoverFontColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteCalendarCurrentDateColor {
            get {
                return this.WebsiteCalendarCurrentDateColorField;
            }
            set {
                this.WebsiteCalendarCurrentDateColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteCalendarSoldColor {
            get {
                return this.WebsiteCalendarSoldColorField;
            }
            set {
                this.WebsiteCalendarSoldColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteCalendarSpecialsColor {
            get {
                return this.WebsiteCalendarSpecialsColorField;
            }
            set {
                this.WebsiteCalendarSpecialsColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteGridHeaderColor {
            get {
                return this.WebsiteGridHeaderColorField;
            }
            set {
                this.WebsiteGridHeaderColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsiteGridHeaderFontColor {
            get {
                return this.WebsiteGridHeaderFontColorField;
            }
            set {
                this.WebsiteGridHeaderFontColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsitePanelBodyColor {
            get {
                return this.WebsitePanelBodyColorField;
            }
            set {
                this.WebsitePanelBodyColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsitePanelBodyFontColor {
            get {
                return this.WebsitePanelBodyFontColorField;
            }
            set {
                this.WebsitePanelBodyFontColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsitePanelColor {
            get {
                return this.WebsitePanelColorField;
            }
            set {
                this.WebsitePanelColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color WebsitePanelFontColor {
            get {
                return this.WebsitePanelFontColorField;
            }
            set {
                this.WebsitePanelFontColorField = value;
            }
        }
    }
}
