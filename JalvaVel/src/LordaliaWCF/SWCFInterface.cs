namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Class: SdlAccount : Base Class
    ///  Details: Accounts are the main entities on the system. An account is a customer,vendor, user, employee and so on.
    /// Primary Key: Int ID: accountID 
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlAccount", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdlAccount : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<BelraBex.SdlContact> AccountContactsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private JalvaVel.LordaliaWCF.SdlAccountType AccountTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressPostalCntryField;
        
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
        private string AddressWorkCntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AddressWorkCntryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressWorkCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressWorkProvField;
        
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
        private bool BlockPosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BuyerAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BuyerLPONumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BuyerRegNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BuyerTPINField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BuyerTaxAccNameField;
        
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
        private string CompanyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CreditLimitField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float DepositPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExcludeGratuitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GroupCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasCreditLimitField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MerchantNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResponsibleUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SpecialAutoDisplayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SpecialTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SdlAccount.sPosAccount StaffPosAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TaxedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VATRegNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VenueReferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid WebGUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int accountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int accountTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string cellNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string commentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string companyRegNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int countryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int defaultContactIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string descriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string emailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string faxNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool redFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string telNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string webURLField;
        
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
        public System.Collections.Generic.List<BelraBex.SdlContact> AccountContacts {
            get {
                return this.AccountContactsField;
            }
            set {
                this.AccountContactsField = value;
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
        public JalvaVel.LordaliaWCF.SdlAccountType AccountType {
            get {
                return this.AccountTypeField;
            }
            set {
                this.AccountTypeField = value;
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
        public string AddressPostalCntry {
            get {
                return this.AddressPostalCntryField;
            }
            set {
                this.AddressPostalCntryField = value;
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
        public string AddressWorkCntry {
            get {
                return this.AddressWorkCntryField;
            }
            set {
                this.AddressWorkCntryField = value;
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
        public bool BlockPos {
            get {
                return this.BlockPosField;
            }
            set {
                this.BlockPosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BuyerAddress {
            get {
                return this.BuyerAddressField;
            }
            set {
                this.BuyerAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BuyerLPONumber {
            get {
                return this.BuyerLPONumberField;
            }
            set {
                this.BuyerLPONumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BuyerRegName {
            get {
                return this.BuyerRegNameField;
            }
            set {
                this.BuyerRegNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BuyerTPIN {
            get {
                return this.BuyerTPINField;
            }
            set {
                this.BuyerTPINField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BuyerTaxAccName {
            get {
                return this.BuyerTaxAccNameField;
            }
            set {
                this.BuyerTaxAccNameField = value;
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
        public string CompanyName {
            get {
                return this.CompanyNameField;
            }
            set {
                this.CompanyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CreditLimit {
            get {
                return this.CreditLimitField;
            }
            set {
                this.CreditLimitField = value;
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
        public bool ExcludeGratuities {
            get {
                return this.ExcludeGratuitiesField;
            }
            set {
                this.ExcludeGratuitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupCode {
            get {
                return this.GroupCodeField;
            }
            set {
                this.GroupCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasCreditLimit {
            get {
                return this.HasCreditLimitField;
            }
            set {
                this.HasCreditLimitField = value;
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
        public int ResponsibleUserID {
            get {
                return this.ResponsibleUserIDField;
            }
            set {
                this.ResponsibleUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SpecialAutoDisplay {
            get {
                return this.SpecialAutoDisplayField;
            }
            set {
                this.SpecialAutoDisplayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SpecialText {
            get {
                return this.SpecialTextField;
            }
            set {
                this.SpecialTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SdlAccount.sPosAccount StaffPosAccount {
            get {
                return this.StaffPosAccountField;
            }
            set {
                this.StaffPosAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Taxed {
            get {
                return this.TaxedField;
            }
            set {
                this.TaxedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VATRegNumber {
            get {
                return this.VATRegNumberField;
            }
            set {
                this.VATRegNumberField = value;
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
        public string VenueReference {
            get {
                return this.VenueReferenceField;
            }
            set {
                this.VenueReferenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid WebGUID {
            get {
                return this.WebGUIDField;
            }
            set {
                this.WebGUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int accountID {
            get {
                return this.accountIDField;
            }
            set {
                this.accountIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int accountTypeID {
            get {
                return this.accountTypeIDField;
            }
            set {
                this.accountTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string cellNo {
            get {
                return this.cellNoField;
            }
            set {
                this.cellNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string companyRegNumber {
            get {
                return this.companyRegNumberField;
            }
            set {
                this.companyRegNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int countryID {
            get {
                return this.countryIDField;
            }
            set {
                this.countryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int defaultContactID {
            get {
                return this.defaultContactIDField;
            }
            set {
                this.defaultContactIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string emailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string faxNo {
            get {
                return this.faxNoField;
            }
            set {
                this.faxNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool isActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool redFlag {
            get {
                return this.redFlagField;
            }
            set {
                this.redFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string telNo {
            get {
                return this.telNoField;
            }
            set {
                this.telNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string webURL {
            get {
                return this.webURLField;
            }
            set {
                this.webURLField = value;
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="SdlAccount.sPosAccount", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [System.SerializableAttribute()]
        public struct sPosAccount : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool IsActiveField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private double PercentageField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int RateNameIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int RoundOptionField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool UseCostPriceField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsActive {
                get {
                    return this.IsActiveField;
                }
                set {
                    this.IsActiveField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public double Percentage {
                get {
                    return this.PercentageField;
                }
                set {
                    this.PercentageField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int RateNameID {
                get {
                    return this.RateNameIDField;
                }
                set {
                    this.RateNameIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int RoundOption {
                get {
                    return this.RoundOptionField;
                }
                set {
                    this.RoundOptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool UseCostPrice {
                get {
                    return this.UseCostPriceField;
                }
                set {
                    this.UseCostPriceField = value;
                }
            }
        }
    }
    
    /// <summary>
    /// Class: SdlAccountType: Base Class
    ///  Details: This is a list of the different account types.
    /// Primary Key: Int ID: accountTypeID 
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlAccountType", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SdlAccountType : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DataFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisplayFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InternalAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasBankDetailDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasContactDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasContactInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasGeneralDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasRateDetailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool mustDisplayField;
        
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
        public int AccountTypeID {
            get {
                return this.AccountTypeIDField;
            }
            set {
                this.AccountTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DataFlag {
            get {
                return this.DataFlagField;
            }
            set {
                this.DataFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplayFlag {
            get {
                return this.DisplayFlagField;
            }
            set {
                this.DisplayFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InternalAccount {
            get {
                return this.InternalAccountField;
            }
            set {
                this.InternalAccountField = value;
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
        public bool hasBankDetailData {
            get {
                return this.hasBankDetailDataField;
            }
            set {
                this.hasBankDetailDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasContactData {
            get {
                return this.hasContactDataField;
            }
            set {
                this.hasContactDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasContactInfo {
            get {
                return this.hasContactInfoField;
            }
            set {
                this.hasContactInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasGeneralData {
            get {
                return this.hasGeneralDataField;
            }
            set {
                this.hasGeneralDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasRateDetails {
            get {
                return this.hasRateDetailsField;
            }
            set {
                this.hasRateDetailsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool mustDisplay {
            get {
                return this.mustDisplayField;
            }
            set {
                this.mustDisplayField = value;
            }
        }
    }
    
    /// <summary>
    /// Class: SdlPurchaseOrderHeader
    ///  Details : Purchase orders are the structured documents used to make purchases of stock and other items.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlPurchaseOrderHeader", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SdlPurchaseOrderHeader : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CaptureDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompletedIndicatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DeliveryCostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DeliveryCostInclTaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DeliveryDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DiscountAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DiscountInclTaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InternalOrderNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OrderNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StorageAreaIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupplierContacCellNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupplierContacTelNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SupplierContactIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SupplierIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double TaxPercentageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalOrderAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalTaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VenueAccountNameField;
        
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
        public System.DateTime CaptureDateTime {
            get {
                return this.CaptureDateTimeField;
            }
            set {
                this.CaptureDateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompletedIndicator {
            get {
                return this.CompletedIndicatorField;
            }
            set {
                this.CompletedIndicatorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DeliveryCost {
            get {
                return this.DeliveryCostField;
            }
            set {
                this.DeliveryCostField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DeliveryCostInclTax {
            get {
                return this.DeliveryCostInclTaxField;
            }
            set {
                this.DeliveryCostInclTaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DeliveryDateTime {
            get {
                return this.DeliveryDateTimeField;
            }
            set {
                this.DeliveryDateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DiscountAmount {
            get {
                return this.DiscountAmountField;
            }
            set {
                this.DiscountAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DiscountInclTax {
            get {
                return this.DiscountInclTaxField;
            }
            set {
                this.DiscountInclTaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InternalOrderNumber {
            get {
                return this.InternalOrderNumberField;
            }
            set {
                this.InternalOrderNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OrderNumber {
            get {
                return this.OrderNumberField;
            }
            set {
                this.OrderNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StorageAreaID {
            get {
                return this.StorageAreaIDField;
            }
            set {
                this.StorageAreaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupplierContacCellNo {
            get {
                return this.SupplierContacCellNoField;
            }
            set {
                this.SupplierContacCellNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupplierContacTelNo {
            get {
                return this.SupplierContacTelNoField;
            }
            set {
                this.SupplierContacTelNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SupplierContactID {
            get {
                return this.SupplierContactIDField;
            }
            set {
                this.SupplierContactIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SupplierID {
            get {
                return this.SupplierIDField;
            }
            set {
                this.SupplierIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double TaxPercentage {
            get {
                return this.TaxPercentageField;
            }
            set {
                this.TaxPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalAmount {
            get {
                return this.TotalAmountField;
            }
            set {
                this.TotalAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalOrderAmount {
            get {
                return this.TotalOrderAmountField;
            }
            set {
                this.TotalOrderAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalTax {
            get {
                return this.TotalTaxField;
            }
            set {
                this.TotalTaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserID {
            get {
                return this.UserIDField;
            }
            set {
                this.UserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VenueAccountName {
            get {
                return this.VenueAccountNameField;
            }
            set {
                this.VenueAccountNameField = value;
            }
        }
    }
}
