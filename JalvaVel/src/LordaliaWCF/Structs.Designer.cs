namespace JalvaVel.LordaliaWCF {
    
    
    public partial class Structs : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.ContactSearchCriteria", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct ContactSearchCriteria : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private JalvaVel.LordaliaWCF.Structs.Address AddressField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string CellNumberField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string EmailAddressField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string FirstNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string LastNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string TelNumberField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int TitleIDField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public JalvaVel.LordaliaWCF.Structs.Address Address {
                get {
                    return this.AddressField;
                }
                set {
                    this.AddressField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string CellNumber {
                get {
                    return this.CellNumberField;
                }
                set {
                    this.CellNumberField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string EmailAddress {
                get {
                    return this.EmailAddressField;
                }
                set {
                    this.EmailAddressField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string FirstName {
                get {
                    return this.FirstNameField;
                }
                set {
                    this.FirstNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string LastName {
                get {
                    return this.LastNameField;
                }
                set {
                    this.LastNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string TelNumber {
                get {
                    return this.TelNumberField;
                }
                set {
                    this.TelNumberField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int TitleID {
                get {
                    return this.TitleIDField;
                }
                set {
                    this.TitleIDField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.Address", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct Address : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string CityField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string CodeField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int CountryIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ProvinceField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string StreetAddressField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string City {
                get {
                    return this.CityField;
                }
                set {
                    this.CityField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Code {
                get {
                    return this.CodeField;
                }
                set {
                    this.CodeField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int CountryID {
                get {
                    return this.CountryIDField;
                }
                set {
                    this.CountryIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Province {
                get {
                    return this.ProvinceField;
                }
                set {
                    this.ProvinceField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string StreetAddress {
                get {
                    return this.StreetAddressField;
                }
                set {
                    this.StreetAddressField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.DeliveryContact", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct DeliveryContact : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AddressCityField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AddressCntryField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int AddressCntryIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AddressProvField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AddresseCodeField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool BlackListedField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string CellNoField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ContactIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string EmailField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string FirstNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string IDNoField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string LastNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool PersonalAuthField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime PreviousOrderField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string StreetAddressField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string TelNoField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string TitleField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int TitleIDField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string AddressCity {
                get {
                    return this.AddressCityField;
                }
                set {
                    this.AddressCityField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string AddressCntry {
                get {
                    return this.AddressCntryField;
                }
                set {
                    this.AddressCntryField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int AddressCntryID {
                get {
                    return this.AddressCntryIDField;
                }
                set {
                    this.AddressCntryIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string AddressProv {
                get {
                    return this.AddressProvField;
                }
                set {
                    this.AddressProvField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string AddresseCode {
                get {
                    return this.AddresseCodeField;
                }
                set {
                    this.AddresseCodeField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool BlackListed {
                get {
                    return this.BlackListedField;
                }
                set {
                    this.BlackListedField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string CellNo {
                get {
                    return this.CellNoField;
                }
                set {
                    this.CellNoField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ContactID {
                get {
                    return this.ContactIDField;
                }
                set {
                    this.ContactIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Email {
                get {
                    return this.EmailField;
                }
                set {
                    this.EmailField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string FirstName {
                get {
                    return this.FirstNameField;
                }
                set {
                    this.FirstNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string IDNo {
                get {
                    return this.IDNoField;
                }
                set {
                    this.IDNoField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string LastName {
                get {
                    return this.LastNameField;
                }
                set {
                    this.LastNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool PersonalAuth {
                get {
                    return this.PersonalAuthField;
                }
                set {
                    this.PersonalAuthField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime PreviousOrder {
                get {
                    return this.PreviousOrderField;
                }
                set {
                    this.PreviousOrderField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string StreetAddress {
                get {
                    return this.StreetAddressField;
                }
                set {
                    this.StreetAddressField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string TelNo {
                get {
                    return this.TelNoField;
                }
                set {
                    this.TelNoField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Title {
                get {
                    return this.TitleField;
                }
                set {
                    this.TitleField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int TitleID {
                get {
                    return this.TitleIDField;
                }
                set {
                    this.TitleIDField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.RoomRateInfo", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct RoomRateInfo : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ProductTypeIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ProductTypeNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string RateNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int RateNameIDField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ProductTypeID {
                get {
                    return this.ProductTypeIDField;
                }
                set {
                    this.ProductTypeIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string ProductTypeName {
                get {
                    return this.ProductTypeNameField;
                }
                set {
                    this.ProductTypeNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string RateName {
                get {
                    return this.RateNameField;
                }
                set {
                    this.RateNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int RateNameID {
                get {
                    return this.RateNameIDField;
                }
                set {
                    this.RateNameIDField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.ComboStruct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct ComboStruct : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int IDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool IsActiveField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string TextField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsActive {
                get {
                    return this.IsActiveField;
                }
                set {
                    this.IsActiveField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Text {
                get {
                    return this.TextField;
                }
                set {
                    this.TextField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.OutstandingBalanceReportData", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct OutstandingBalanceReportData : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal BalanceCompanyField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal BalanceGuestField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string CompanyField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime DateArrivalField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime DateDepartField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string GuestNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool IsConferenceField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool IsGroupField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ProductNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ReservationIDField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public decimal BalanceCompany {
                get {
                    return this.BalanceCompanyField;
                }
                set {
                    this.BalanceCompanyField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public decimal BalanceGuest {
                get {
                    return this.BalanceGuestField;
                }
                set {
                    this.BalanceGuestField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Company {
                get {
                    return this.CompanyField;
                }
                set {
                    this.CompanyField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime DateArrival {
                get {
                    return this.DateArrivalField;
                }
                set {
                    this.DateArrivalField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime DateDepart {
                get {
                    return this.DateDepartField;
                }
                set {
                    this.DateDepartField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string GuestName {
                get {
                    return this.GuestNameField;
                }
                set {
                    this.GuestNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsConference {
                get {
                    return this.IsConferenceField;
                }
                set {
                    this.IsConferenceField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsGroup {
                get {
                    return this.IsGroupField;
                }
                set {
                    this.IsGroupField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string ProductName {
                get {
                    return this.ProductNameField;
                }
                set {
                    this.ProductNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ReservationID {
                get {
                    return this.ReservationIDField;
                }
                set {
                    this.ReservationIDField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.Survey", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct Survey : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string BDCReviewIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float CleanScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float ComfortScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime CompletedDateField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ContactIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime DateRepliedField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float FacilitiesScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string HotelCodeField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string LinkField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float LocationScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string NegativeField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string PositiveField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int RepliedUserIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ReplyField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ReservationIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int Result1Field;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int Result2Field;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int Result3Field;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ReviewHeaderField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float ReviewScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ReviewerField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool ReviewerIsGeniusField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float ServiceScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string SourceField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float StaffScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int SurveyIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private float ValueScoreField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int VenueIDField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string BDCReviewID {
                get {
                    return this.BDCReviewIDField;
                }
                set {
                    this.BDCReviewIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float CleanScore {
                get {
                    return this.CleanScoreField;
                }
                set {
                    this.CleanScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float ComfortScore {
                get {
                    return this.ComfortScoreField;
                }
                set {
                    this.ComfortScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime CompletedDate {
                get {
                    return this.CompletedDateField;
                }
                set {
                    this.CompletedDateField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ContactID {
                get {
                    return this.ContactIDField;
                }
                set {
                    this.ContactIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime DateReplied {
                get {
                    return this.DateRepliedField;
                }
                set {
                    this.DateRepliedField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float FacilitiesScore {
                get {
                    return this.FacilitiesScoreField;
                }
                set {
                    this.FacilitiesScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string HotelCode {
                get {
                    return this.HotelCodeField;
                }
                set {
                    this.HotelCodeField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Link {
                get {
                    return this.LinkField;
                }
                set {
                    this.LinkField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float LocationScore {
                get {
                    return this.LocationScoreField;
                }
                set {
                    this.LocationScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Negative {
                get {
                    return this.NegativeField;
                }
                set {
                    this.NegativeField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Positive {
                get {
                    return this.PositiveField;
                }
                set {
                    this.PositiveField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int RepliedUserID {
                get {
                    return this.RepliedUserIDField;
                }
                set {
                    this.RepliedUserIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Reply {
                get {
                    return this.ReplyField;
                }
                set {
                    this.ReplyField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ReservationID {
                get {
                    return this.ReservationIDField;
                }
                set {
                    this.ReservationIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int Result1 {
                get {
                    return this.Result1Field;
                }
                set {
                    this.Result1Field = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int Result2 {
                get {
                    return this.Result2Field;
                }
                set {
                    this.Result2Field = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int Result3 {
                get {
                    return this.Result3Field;
                }
                set {
                    this.Result3Field = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string ReviewHeader {
                get {
                    return this.ReviewHeaderField;
                }
                set {
                    this.ReviewHeaderField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float ReviewScore {
                get {
                    return this.ReviewScoreField;
                }
                set {
                    this.ReviewScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Reviewer {
                get {
                    return this.ReviewerField;
                }
                set {
                    this.ReviewerField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool ReviewerIsGenius {
                get {
                    return this.ReviewerIsGeniusField;
                }
                set {
                    this.ReviewerIsGeniusField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float ServiceScore {
                get {
                    return this.ServiceScoreField;
                }
                set {
                    this.ServiceScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Source {
                get {
                    return this.SourceField;
                }
                set {
                    this.SourceField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float StaffScore {
                get {
                    return this.StaffScoreField;
                }
                set {
                    this.StaffScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int SurveyID {
                get {
                    return this.SurveyIDField;
                }
                set {
                    this.SurveyIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public float ValueScore {
                get {
                    return this.ValueScoreField;
                }
                set {
                    this.ValueScoreField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int VenueID {
                get {
                    return this.VenueIDField;
                }
                set {
                    this.VenueIDField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.MessagesResponseStruct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct MessagesResponseStruct : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<string> MessagesField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool ResultField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<string> Messages {
                get {
                    return this.MessagesField;
                }
                set {
                    this.MessagesField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public bool Result {
                get {
                    return this.ResultField;
                }
                set {
                    this.ResultField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.StockPlannerProduct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct StockPlannerProduct : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string MeasurementStringField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal OrderQtyField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ProductDescriptionField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ProductIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ProductNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ProductTypeIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ProductTypeNameField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int ReOrderLevelField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal ReOrderLevelUnitsField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<JalvaVel.LordaliaWCF.Structs.StockPlannerStorageAreaInfo> StorageAreasField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string MeasurementString {
                get {
                    return this.MeasurementStringField;
                }
                set {
                    this.MeasurementStringField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public decimal OrderQty {
                get {
                    return this.OrderQtyField;
                }
                set {
                    this.OrderQtyField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string ProductDescription {
                get {
                    return this.ProductDescriptionField;
                }
                set {
                    this.ProductDescriptionField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ProductID {
                get {
                    return this.ProductIDField;
                }
                set {
                    this.ProductIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string ProductName {
                get {
                    return this.ProductNameField;
                }
                set {
                    this.ProductNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ProductTypeID {
                get {
                    return this.ProductTypeIDField;
                }
                set {
                    this.ProductTypeIDField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string ProductTypeName {
                get {
                    return this.ProductTypeNameField;
                }
                set {
                    this.ProductTypeNameField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int ReOrderLevel {
                get {
                    return this.ReOrderLevelField;
                }
                set {
                    this.ReOrderLevelField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public decimal ReOrderLevelUnits {
                get {
                    return this.ReOrderLevelUnitsField;
                }
                set {
                    this.ReOrderLevelUnitsField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<JalvaVel.LordaliaWCF.Structs.StockPlannerStorageAreaInfo> StorageAreas {
                get {
                    return this.StorageAreasField;
                }
                set {
                    this.StorageAreasField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="Structs.StockPlannerStorageAreaInfo", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [global::System.SerializableAttribute()]
        public partial struct StockPlannerStorageAreaInfo : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal StockOnHandField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal StockOnHandDBField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private int StorageAreaIDField;
            
            [global::System.Runtime.Serialization.OptionalFieldAttribute()]
            private string StorageAreaNameField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public decimal StockOnHand {
                get {
                    return this.StockOnHandField;
                }
                set {
                    this.StockOnHandField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public decimal StockOnHandDB {
                get {
                    return this.StockOnHandDBField;
                }
                set {
                    this.StockOnHandDBField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int StorageAreaID {
                get {
                    return this.StorageAreaIDField;
                }
                set {
                    this.StorageAreaIDField = value;
                }
            }
            
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
        }
    }
}
