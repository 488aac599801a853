namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ChannelProperty", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    [System.SerializableAttribute()]
    public partial class ChannelProperty : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminCellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminFirstnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminLastnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdminTellField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AirportCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AirportNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AllowedCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttractionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal BreakfastPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CAPIAuthorisedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancelPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelPropertyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChildPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChildPolicy2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DirectionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DistFromAirportField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EventsActivitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> FacilitiesProvidedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GuestIdentificationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasRestaurantField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HotelCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InformArrivalTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JourneyTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LanguagesSpokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double LatitudeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double LongitudeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PayBeforeStayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PetsPolicyField;
        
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
        private string PropertyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<ChannelPropertyRates> RatesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RenovationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime RenovationFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime RenovationToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RoomsField;
        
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
        private int StarGradingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TattooRestrictionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeArriveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeArriveToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeDepartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TransportArrangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TransportPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TransportTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VenueTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebDescriptionShortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WelcomeMessageField;
        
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
        public string AllowedCategory {
            get {
                return this.AllowedCategoryField;
            }
            set {
                this.AllowedCategoryField = value;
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
        public decimal BreakfastPrice {
            get {
                return this.BreakfastPriceField;
            }
            set {
                this.BreakfastPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CAPIAuthorised {
            get {
                return this.CAPIAuthorisedField;
            }
            set {
                this.CAPIAuthorisedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CancelPolicy {
            get {
                return this.CancelPolicyField;
            }
            set {
                this.CancelPolicyField = value;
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
        public int ChannelPropertyID {
            get {
                return this.ChannelPropertyIDField;
            }
            set {
                this.ChannelPropertyIDField = value;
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
        public string Directions {
            get {
                return this.DirectionsField;
            }
            set {
                this.DirectionsField = value;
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
        public string EventsActivities {
            get {
                return this.EventsActivitiesField;
            }
            set {
                this.EventsActivitiesField = value;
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
        public bool GuestIdentification {
            get {
                return this.GuestIdentificationField;
            }
            set {
                this.GuestIdentificationField = value;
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
        public string HotelCode {
            get {
                return this.HotelCodeField;
            }
            set {
                this.HotelCodeField = value;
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
        public double Latitude {
            get {
                return this.LatitudeField;
            }
            set {
                this.LatitudeField = value;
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
        public bool PayBeforeStay {
            get {
                return this.PayBeforeStayField;
            }
            set {
                this.PayBeforeStayField = value;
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
        public string PropertyName {
            get {
                return this.PropertyNameField;
            }
            set {
                this.PropertyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ChannelPropertyRates> Rates {
            get {
                return this.RatesField;
            }
            set {
                this.RatesField = value;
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
        public int Rooms {
            get {
                return this.RoomsField;
            }
            set {
                this.RoomsField = value;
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
        public int StarGrading {
            get {
                return this.StarGradingField;
            }
            set {
                this.StarGradingField = value;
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
        public string TimeArrive {
            get {
                return this.TimeArriveField;
            }
            set {
                this.TimeArriveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeArriveTo {
            get {
                return this.TimeArriveToField;
            }
            set {
                this.TimeArriveToField = value;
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
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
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
        public string WebDescriptionShort {
            get {
                return this.WebDescriptionShortField;
            }
            set {
                this.WebDescriptionShortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WelcomeMessage {
            get {
                return this.WelcomeMessageField;
            }
            set {
                this.WelcomeMessageField = value;
            }
        }
    }
}
