namespace JalvaVel.LordaliaWCF
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GarletorContact", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class GarletorContact : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressHomeAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressHomeCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressHomeCntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AddressHomeCntryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressHomeCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressHomeProvField;
        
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
        private int BankIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankSwiftCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime BirthdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool BlockFromPOSField;
        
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
        private int CCardIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CCardNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CCardTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CRSContactIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CarRegistration1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CarRegistration2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChannelEmailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte ContactFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactReservationCountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactText1IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactText2IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private GarletorContactType ContactTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CountryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FaxNumberHomeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FaxNumberWorkField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FirstnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double GPSLatitudeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double GPSLongitudeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GuestConsentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HaveAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IDNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ImageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCRSContactField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsFemaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsMaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MarketCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NicknameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PassportNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PersonalAuthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RedFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ResidentialStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelNumberCellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelNumberHomeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelNumberWorkField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TitleIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid WebGUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int accountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime anniversaryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool anniversaryKnownField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool birthDateKnownField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ethnicityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int languageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int relationshipTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int religionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int secondLanguageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int statusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string statusCommentField;
        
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
        public string AddressHomeAddress {
            get {
                return this.AddressHomeAddressField;
            }
            set {
                this.AddressHomeAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressHomeCity {
            get {
                return this.AddressHomeCityField;
            }
            set {
                this.AddressHomeCityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressHomeCntry {
            get {
                return this.AddressHomeCntryField;
            }
            set {
                this.AddressHomeCntryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AddressHomeCntryID {
            get {
                return this.AddressHomeCntryIDField;
            }
            set {
                this.AddressHomeCntryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressHomeCode {
            get {
                return this.AddressHomeCodeField;
            }
            set {
                this.AddressHomeCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AddressHomeProv {
            get {
                return this.AddressHomeProvField;
            }
            set {
                this.AddressHomeProvField = value;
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
        public int BankID {
            get {
                return this.BankIDField;
            }
            set {
                this.BankIDField = value;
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
        public System.DateTime Birthdate {
            get {
                return this.BirthdateField;
            }
            set {
                this.BirthdateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BlockFromPOS {
            get {
                return this.BlockFromPOSField;
            }
            set {
                this.BlockFromPOSField = value;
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
        public int CCardID {
            get {
                return this.CCardIDField;
            }
            set {
                this.CCardIDField = value;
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
        public int CRSContactID {
            get {
                return this.CRSContactIDField;
            }
            set {
                this.CRSContactIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CarRegistration1 {
            get {
                return this.CarRegistration1Field;
            }
            set {
                this.CarRegistration1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CarRegistration2 {
            get {
                return this.CarRegistration2Field;
            }
            set {
                this.CarRegistration2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChannelEmailAddress {
            get {
                return this.ChannelEmailAddressField;
            }
            set {
                this.ChannelEmailAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment {
            get {
                return this.CommentField;
            }
            set {
                this.CommentField = value;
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
        public byte ContactFlag {
            get {
                return this.ContactFlagField;
            }
            set {
                this.ContactFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContactID {
            get {
                return this.ContactIDField;
            }
            set {
                this.ContactIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContactReservationCount {
            get {
                return this.ContactReservationCountField;
            }
            set {
                this.ContactReservationCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContactText1ID {
            get {
                return this.ContactText1IDField;
            }
            set {
                this.ContactText1IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContactText2ID {
            get {
                return this.ContactText2IDField;
            }
            set {
                this.ContactText2IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GarletorContactType ContactType {
            get {
                return this.ContactTypeField;
            }
            set {
                this.ContactTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContactTypeID {
            get {
                return this.ContactTypeIDField;
            }
            set {
                this.ContactTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CountryID {
            get {
                return this.CountryIDField;
            }
            set {
                this.CountryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateCreated {
            get {
                return this.DateCreatedField;
            }
            set {
                this.DateCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailAddress {
            get {
                return this.EmailAddressField;
            }
            set {
                this.EmailAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FaxNumberHome {
            get {
                return this.FaxNumberHomeField;
            }
            set {
                this.FaxNumberHomeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FaxNumberWork {
            get {
                return this.FaxNumberWorkField;
            }
            set {
                this.FaxNumberWorkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Firstname {
            get {
                return this.FirstnameField;
            }
            set {
                this.FirstnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double GPSLatitude {
            get {
                return this.GPSLatitudeField;
            }
            set {
                this.GPSLatitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double GPSLongitude {
            get {
                return this.GPSLongitudeField;
            }
            set {
                this.GPSLongitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GuestConsent {
            get {
                return this.GuestConsentField;
            }
            set {
                this.GuestConsentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HaveAccount {
            get {
                return this.HaveAccountField;
            }
            set {
                this.HaveAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IDNo {
            get {
                return this.IDNoField;
            }
            set {
                this.IDNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ImageID {
            get {
                return this.ImageIDField;
            }
            set {
                this.ImageIDField = value;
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
        public bool IsCRSContact {
            get {
                return this.IsCRSContactField;
            }
            set {
                this.IsCRSContactField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsFemale {
            get {
                return this.IsFemaleField;
            }
            set {
                this.IsFemaleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMale {
            get {
                return this.IsMaleField;
            }
            set {
                this.IsMaleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Lastname {
            get {
                return this.LastnameField;
            }
            set {
                this.LastnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MarketCategoryID {
            get {
                return this.MarketCategoryIDField;
            }
            set {
                this.MarketCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nickname {
            get {
                return this.NicknameField;
            }
            set {
                this.NicknameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PassportNo {
            get {
                return this.PassportNoField;
            }
            set {
                this.PassportNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PersonalAuth {
            get {
                return this.PersonalAuthField;
            }
            set {
                this.PersonalAuthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RedFlag {
            get {
                return this.RedFlagField;
            }
            set {
                this.RedFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ResidentialStatus {
            get {
                return this.ResidentialStatusField;
            }
            set {
                this.ResidentialStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelNumberCell {
            get {
                return this.TelNumberCellField;
            }
            set {
                this.TelNumberCellField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelNumberHome {
            get {
                return this.TelNumberHomeField;
            }
            set {
                this.TelNumberHomeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelNumberWork {
            get {
                return this.TelNumberWorkField;
            }
            set {
                this.TelNumberWorkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TitleID {
            get {
                return this.TitleIDField;
            }
            set {
                this.TitleIDField = value;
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
        public System.DateTime anniversary {
            get {
                return this.anniversaryField;
            }
            set {
                this.anniversaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool anniversaryKnown {
            get {
                return this.anniversaryKnownField;
            }
            set {
                this.anniversaryKnownField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool birthDateKnown {
            get {
                return this.birthDateKnownField;
            }
            set {
                this.birthDateKnownField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ethnicity {
            get {
                return this.ethnicityField;
            }
            set {
                this.ethnicityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int relationshipTypeID {
            get {
                return this.relationshipTypeIDField;
            }
            set {
                this.relationshipTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int religion {
            get {
                return this.religionField;
            }
            set {
                this.religionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int secondLanguage {
            get {
                return this.secondLanguageField;
            }
            set {
                this.secondLanguageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string statusComment {
            get {
                return this.statusCommentField;
            }
            set {
                this.statusCommentField = value;
            }
        }
    }
}
