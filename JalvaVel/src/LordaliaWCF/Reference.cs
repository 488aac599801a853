namespace JalvaVel.LordaliaWCF {
    /// <summary>
    /// Contains all the details related with the Channel and venue
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="GarletorVenueChannel", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class GarletorVenueChannel : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// The serializer fills this bag with any elements it does not recognise, such as members
        /// added to the service contract after this type was built, and writes them back out on the
        /// next send. Round-tripping a received object therefore keeps those values. Replacing this
        /// with null, or building a fresh instance, drops them. NonSerialized keeps the bag out of
        /// binary serialization only; it does not stop data contract serialization from using it.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField only affects binary serialization: a missing field keeps its default
        /// instead of failing. For the data contract serializer, each member below is optional
        /// because its DataMember does not set IsRequired, so an absent element leaves the C#
        /// default (false, 0, null).
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AcceptedContractField;
        
        /// <summary>
        /// Wire elements are matched by member name and read in ordinal alphabetical order, because
        /// no DataMember sets Order. The fields here follow that same order. An element that
        /// arrives out of sequence is not bound to its property and goes to ExtensionData, so
        /// renaming a property changes both its wire name and its position.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelIDField;
        
        /// <summary>
        /// Decimal keeps exact cents, for example 12.50 stays 12.50. This matters because
        /// commission amounts can be summed without drift.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CommAmountField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CommMonthlyField;
        
        /// <summary>
        /// A float holds values such as 0.1 only approximately, so compare it with a tolerance
        /// rather than with ==.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private float CommissionPercField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CurrencyNumberField;
        
        /// <summary>
        /// This is null when the element is absent, so callers need a null check before using
        /// string members.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CurrencySymbolField;
        
        /// <summary>
        /// An absent element reads as 0, which cannot be told apart from an explicit zero deposit.
        /// For example, 0.25 means a quarter of the total is taken upfront, so 200.00 gives a
        /// deposit of 50.00.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private float DepositPercField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailGuestField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailVenueField;
        
        /// <summary>
        /// Nothing in this type splits or validates the list; any delimiter handling happens
        /// wherever the string is consumed.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FacebookPageIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IncludedPriceTextField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IncludedPriceText2Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IncludedPriceText3Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IncludedPriceText4Field;
        
        /// <summary>
        /// An absent element reads as 0, so 0 cannot be relied on to mean that an integrator was
        /// explicitly left unset.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IntegratorIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MobileNoField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RateNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RateName2Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RateName3Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RateName4Field;
        
        /// <summary>
        /// This is an int with no nullable form, so "no rate chosen" and rate ID 0 look the same on
        /// the wire.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateNameIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateNameID2Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateNameID3Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateNameID4Field;
        
        /// <summary>
        /// The list holds structs. Reading Rates[i] returns a copy, so Rates[i].RateCode = x does
        /// not compile. Copy the element into a local, change it, and assign it back to Rates[i].
        /// This is null when the element is absent, which is different from an empty list.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<VenueChannelRatesStruct> RatesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SMSGuestField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SMSVenueField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SaveCommsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SpecialsApplyField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SpecialsApply2Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SpecialsApply3Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SpecialsApply4Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        /// <summary>
        /// Predefined extensibility method that has a support for attaching unstructured data to any data contract
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            // The Browsable(false) attribute above hides this bag from designers and property
            // grids. It is still public and can be read or set in code.
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool AcceptedContract {
            get {
                return this.AcceptedContractField;
            }
            set {
                this.AcceptedContractField = value;
            }
        }
        
        /// <summary>
        /// ID of the Channel, see list of channels</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ChannelID {
            get {
                return this.ChannelIDField;
            }
            set {
                this.ChannelIDField = value;
            }
        }

        /// <summary>
        /// Commission amount chargeable to the Venue for this channel only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CommAmount {
            get {
                return this.CommAmountField;
            }
            set {
                this.CommAmountField = value;
            }
        }
        
        /// <summary>
        /// Fixed commission monthly amount for payment for making markentig channels available.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CommMonthly {
            get {
                return this.CommMonthlyField;
            }
            set {
                this.CommMonthlyField = value;
            }
        }
        
        /// <summary>
        /// The percentage of commission due to the channel, at channel level only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float CommissionPerc {
            get {
                return this.CommissionPercField;
            }
            set {
                this.CommissionPercField = value;
            }
        }
        
        /// <summary>
        /// Integer number integer value of this currency</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrencyNumber {
            get {
                return this.CurrencyNumberField;
            }
            set {
                this.CurrencyNumberField = value;
            }
        }
        
        /// <summary>
        /// Currency code symbol (i.e. GBP or USD)</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrencySymbol {
            get {
                return this.CurrencySymbolField;
            }
            set {
                this.CurrencySymbolField = value;
            }
        }
        
        /// <summary>
        /// The percentage of the deposit or upfront charge amount, for channels that charge upfront. Valid values range between 0 and 1.0.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DepositPerc {
            get {
                return this.DepositPercField;
            }
            set {
                this.DepositPercField = value;
            }
        }
        
        /// <summary>
        /// Boolean value.  If true send Emails to the Guest if this is supported by the Channel to keep the Guest informed of the status of the reservation.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailGuest {
            get {
                return this.EmailGuestField;
            }
            set {
                this.EmailGuestField = value;
            }
        }
        
        /// <summary>
        /// Boolean value.  If true send Emails to the Venue if this is supported by the Channel to keep the Venue informed of the status of the reservation.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailVenue {
            get {
                return this.EmailVenueField;
            }
            set {
                this.EmailVenueField = value;
            }
        }
        
        /// <summary>
        /// Whether to send notitications by email about this channel.  Delimited if greater than 1</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Emails {
            get {
                return this.EmailsField;
            }
            set {
                this.EmailsField = value;
            }
        }
        
        /// <summary>
        /// The venue&apos;s facebook page ID</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FacebookPageID {
            get {
                return this.FacebookPageIDField;
            }
            set {
                this.FacebookPageIDField = value;
            }
        }
        
        /// <summary>
        /// Text containing the list of what the package already includes</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IncludedPriceText {
            get {
                return this.IncludedPriceTextField;
            }
            set {
                this.IncludedPriceTextField = value;
            }
        }

        /// <summary>
        /// WRITE ONLY: Text containing the list of what the package already includes for second language</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IncludedPriceText2 {
            get {
                return this.IncludedPriceText2Field;
            }
            set {
                this.IncludedPriceText2Field = value;
            }
        }
        
        /// <summary>
        /// WRITE ONLY: Text containing the list of what the package already includes for third language</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IncludedPriceText3 {
            get {
                return this.IncludedPriceText3Field;
            }
            set {
                this.IncludedPriceText3Field = value;
            }
        }
        
        /// <summary>
        /// WRITE ONLY: Text containing the list of what the package already includes for fourth language</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IncludedPriceText4 {
            get {
                return this.IncludedPriceText4Field;
            }
            set {
                this.IncludedPriceText4Field = value;
            }
        }
        
        /// <summary>
        /// OPTIONAL the ID of the marketting organisation that set ups up the venue on the channel</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int IntegratorID {
            get {
                return this.IntegratorIDField;
            }
            set {
                this.IntegratorIDField = value;
            }
        }
        
        /// <summary>
        /// Venue&apos;s mobile phone number</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MobileNo {
            get {
                return this.MobileNoField;
            }
            set {
                this.MobileNoField = value;
            }
        }
        
        /// <summary>
        /// The name to label the main rate for this channel</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RateName {
            get {
                return this.RateNameField;
            }
            set {
                this.RateNameField = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RateName2 {
            get {
                return this.RateName2Field;
            }
            set {
                this.RateName2Field = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RateName3 {
            get {
                return this.RateName3Field;
            }
            set {
                this.RateName3Field = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RateName4 {
            get {
                return this.RateName4Field;
            }
            set {
                this.RateName4Field = value;
            }
        }
        
        /// <summary>
        /// Specify which ratename from Oracle this channel will be sent</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID {
            get {
                return this.RateNameIDField;
            }
            set {
                this.RateNameIDField = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID2 {
            get {
                return this.RateNameID2Field;
            }
            set {
                this.RateNameID2Field = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID3 {
            get {
                return this.RateNameID3Field;
            }
            set {
                this.RateNameID3Field = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID4 {
            get {
                return this.RateNameID4Field;
            }
            set {
                this.RateNameID4Field = value;
            }
        }
        
        /// <summary>
        /// List of Rate Mapping Objects detailing which rates should be mapped for this channel</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<VenueChannelRatesStruct> Rates {
            get {
                return this.RatesField;
            }
            set {
                this.RatesField = value;
            }
        }
        
        /// <summary>
        /// Boolean value.  If true send SMS to the Guest if this is supported by the Channel to keep the Guest informed of the status of the reservation.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SMSGuest {
            get {
                return this.SMSGuestField;
            }
            set {
                this.SMSGuestField = value;
            }
        }
        
        /// <summary>
        /// Boolean value.  If true send SMS to the Venue if this is supported by the Channel to keep the Venue informed of the status of the reservation.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SMSVenue {
            get {
                return this.SMSVenueField;
            }
            set {
                this.SMSVenueField = value;
            }
        }
        
        /// <summary>
        /// NOT CURRENTLY SUPPORTED - Boolean value. Save Channel Commission Amount to Lordalia notes for this booking in the format: Channel Name :- Comission Applicable. </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SaveComms {
            get {
                return this.SaveCommsField;
            }
            set {
                this.SaveCommsField = value;
            }
        }
        
        /// <summary>
        /// Special for this rate will apply to this channel</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SpecialsApply {
            get {
                return this.SpecialsApplyField;
            }
            set {
                this.SpecialsApplyField = value;
            }
        }
        
        /// <summary>
        /// Read Only, maybe currently setable in RBA not API</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SpecialsApply2 {
            get {
                return this.SpecialsApply2Field;
            }
            set {
                this.SpecialsApply2Field = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SpecialsApply3 {
            get {
                return this.SpecialsApply3Field;
            }
            set {
                this.SpecialsApply3Field = value;
            }
        }
        
        /// <summary>
        /// Read Only</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SpecialsApply4 {
            get {
                return this.SpecialsApply4Field;
            }
            set {
                this.SpecialsApply4Field = value;
            }
        }
        
        /// <summary>
        /// The Venue ID number</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
        
        /// <summary>
        /// Defines a individual Rate from Oracle which is mapped to this channel and associates this to a ratename from BDC
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.SerializableAttribute()]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="GarletorVenueChannel.VenueChannelRatesStruct", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
        public partial struct VenueChannelRatesStruct : global::System.Runtime.Serialization.IExtensibleDataObject {
            
            /// <summary>
            /// Being a struct, every copy gets its own reference to the same extension-data bag. It
            /// is not cloned.
            /// </summary>
            [global::System.NonSerializedAttribute()]
            private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            /// <summary>
            /// These fields carry no OptionalField, unlike those of the outer class. Under binary
            /// serialization, a stream without one of them is not tolerated in the same way.
            /// </summary>
            private int ChannelIDField;
            
            private string RateCodeField;
            
            private string RateNameField;
            
            private int RateNameIDField;
            
            private int VenueIDField;
            
            /// <summary>
            /// Unlike the outer class, this struct's ExtensionData has no Browsable attribute, so
            /// it can appear in property grids.
            /// </summary>
            public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            /// <summary>
            /// IsRequired=true makes deserialization throw a SerializationException if this element
            /// is missing from a rate entry. One incomplete entry therefore fails the whole
            /// enclosing message, not just this item.
            /// </summary>
            [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int ChannelID {
                get {
                    return this.ChannelIDField;
                }
                set {
                    this.ChannelIDField = value;
                }
            }
            
            /// <summary>
            /// This is required on the wire, but null is still an accepted value. The element is
            /// then written as nil, which satisfies IsRequired.
            /// </summary>
            [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string RateCode {
                get {
                    return this.RateCodeField;
                }
                set {
                    this.RateCodeField = value;
                }
            }
            
            /// <summary>
            /// The same required rule applies: the element must be present, but it may carry nil.
            /// </summary>
            [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string RateName {
                get {
                    return this.RateNameField;
                }
                set {
                    this.RateNameField = value;
                }
            }
            
            /// <summary>
            /// This must be present. A default(VenueChannelRatesStruct) sends 0 here rather than
            /// omitting the element.
            /// </summary>
            [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int RateNameID {
                get {
                    return this.RateNameIDField;
                }
                set {
                    this.RateNameIDField = value;
                }
            }
            
            /// <summary>
            /// This is required like the other members. A struct created with new() sends
            /// ChannelID, RateNameID and VenueID as 0 and both strings as nil.
            /// </summary>
            [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int VenueID {
                get {
                    return this.VenueIDField;
                }
                set {
                    this.VenueIDField = value;
                }
            }
        }
    }
    
    /// <summary>
    /// Additional parameters for when a reservation is cancelled.  This class is only required if it differs from the AhReservationCancelled data.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="AirbnbCancelReason", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class AirbnbCancelReason : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// This holds unknown elements for round-tripping, as on the other contracts. Keep it when
        /// passing a received instance back to the service.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// This is null when absent. The serializer does not check it against any list of allowed
        /// reasons.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReasonField;
        
        /// <summary>
        /// Null and an empty list serialize differently: the first as a nil element, the second as
        /// an empty element. Receivers may treat these two cases differently.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> SubReasonsField;
        
        /// <summary>
        /// Predefined extensibility method that has a support for attaching unstructured data to any data contract
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Canellation reason to pass to Airbnb</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reason {
            get {
                return this.ReasonField;
            }
            set {
                this.ReasonField = value;
            }
        }
        
        /// <summary>
        /// Canellation sub-reasons to pass to Airbnb</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> SubReasons {
            get {
                return this.SubReasonsField;
            }
            set {
                this.SubReasonsField = value;
            }
        }
    }
    
    /// <summary>
    /// Additional parameters for when a reservation is cancelled.  This class is only required if it differs from the AhReservationCancelled data.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="CancelChannelRes", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class CancelChannelRes : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Unknown elements returned by the service are kept here and resent if this instance is
        /// reused.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Every member of this contract is optional on the wire. A cancellation sent with only
        /// some members set carries defaults (null or 0) for the rest.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancelReasonField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancelSubReasonField;
        
        /// <summary>
        /// An absent element reads as 0, so check for 0 before treating this as a real channel.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelIDField;
        
        /// <summary>
        /// This is int-typed, so an unset value and ID 0 look the same.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelPropertyIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageToChannelField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageToGuestField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        /// <summary>
        /// This is a string, not a number, so leading zeros and any letters are preserved exactly
        /// as given.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebResNumberField;
        
        /// <summary>
        /// Predefined extensibility method that has a support for attaching unstructured data to any data contract
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// The reason for cancellation</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CancelReason {
            get {
                return this.CancelReasonField;
            }
            set {
                this.CancelReasonField = value;
            }
        }
        
        /// <summary>
        /// The sub-reason the booking was cancelled</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CancelSubReason {
            get {
                return this.CancelSubReasonField;
            }
            set {
                this.CancelSubReasonField = value;
            }
        }
        
        /// <summary>
        /// The unique ID number of the channel through which the booking was created</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ChannelID {
            get {
                return this.ChannelIDField;
            }
            set {
                this.ChannelIDField = value;
            }
        }
        
        /// <summary>
        /// The unique Channel Property ID associated with the property</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ChannelPropertyID {
            get {
                return this.ChannelPropertyIDField;
            }
            set {
                this.ChannelPropertyIDField = value;
            }
        }
        
        /// <summary>
        /// Message to be passed to the Channel</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MessageToChannel {
            get {
                return this.MessageToChannelField;
            }
            set {
                this.MessageToChannelField = value;
            }
        }
        
        /// <summary>
        /// Message to be passed to the Guest</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MessageToGuest {
            get {
                return this.MessageToGuestField;
            }
            set {
                this.MessageToGuestField = value;
            }
        }
        
        /// <summary>
        /// The Venue ID number</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
        
        /// <summary>
        /// Booking number</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string WebResNumber {
            get {
                return this.WebResNumberField;
            }
            set {
                this.WebResNumberField = value;
            }
        }
    }
    
    /// <summary>
    /// Has details of the Opportunity.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BDCOpportunity", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class BDCOpportunity : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// This holds unrecognised elements for round-tripping. Building a new opportunity rather
        /// than modifying a received one loses them.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// The value is free text on this side. Nothing here restricts it to the create, destroy or
        /// update actions, so a misspelling is only detected by whatever maps it.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActionField;
        
        /// <summary>
        /// The setter does not enforce the character limit. A longer string is serialized
        /// unchanged.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CTAField;
        
        /// <summary>
        /// Both Categories and Category are sent as separate elements. Setting one does not fill or
        /// clear the other.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<BDCOppCategory> CategoriesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CategoryField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelPropertyIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DestinationAPIField;
        
        /// <summary>
        /// Byte arrays are written as base64 text, which grows the payload by about a third. For
        /// example, a 3000-byte image becomes 4000 characters. This is null when absent, and null
        /// is distinct from an empty array.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] ImageField;
        
        /// <summary>
        /// This is a plain string with no check against the listed options. Any value, including
        /// different letter case, passes through unchanged.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ImplementationField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InstructionsField;
        
        /// <summary>
        /// This is kept as a string, so identifiers are compared as text and are not parsed as
        /// numbers.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OpportunityIDField;
        
        /// <summary>
        /// The setter does not enforce the character limit, so trimming has to happen before
        /// assignment.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string URLField;
        
        /// <summary>
        /// An absent element reads as 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;

        /// <summary>
        /// Predefined extensibility method that has a support for attaching unstructured data to any data contract
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// This shows what the destination has asked us to do, e.g. The destination has sent a request to opportunities so all PMS packages should start working on this. Determines whether the API job is created with an API type of OpportunityCreate, OpportunityDestroy or OpportunityUpdate.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Action {
            get {
                return this.ActionField;
            }
            set {
                this.ActionField = value;
            }
        }
        
        /// <summary>
        /// This is the text that will be displayed on the button exposed to the guest on the destination website. E.g. THis could be &apos;Book now only £40&apos; or it could be &apos;Lesson&apos;, it could be &apos;Follow on facebook&apos; for increased benefit. 25 character limit.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CTA {
            get {
                return this.CTAField;
            }
            set {
                this.CTAField = value;
            }
        }
        
        /// <summary>
        /// Categories of enhancements that you can offer.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<BDCOppCategory> Categories {
            get {
                return this.CategoriesField;
            }
            set {
                this.CategoriesField = value;
            }
        }
        
        /// <summary>
        /// The title of an opportunity e.g. &apos;Spa treatments&apos;.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Category {
            get {
                return this.CategoryField;
            }
            set {
                this.CategoryField = value;
            }
        }
        
        /// <summary>
        /// Unique ID to identify which specific property your data is about.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ChannelPropertyID {
            get {
                return this.ChannelPropertyIDField;
            }
            set {
                this.ChannelPropertyIDField = value;
            }
        }
        
        /// <summary>
        /// Field to describe your promotion.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        /// <summary>
        /// The PMS company (or integrator) that has been configured within BDC to handle requests for this channel.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DestinationAPI {
            get {
                return this.DestinationAPIField;
            }
            set {
                this.DestinationAPIField = value;
            }
        }
        
        /// <summary>
        /// The image</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Image {
            get {
                return this.ImageField;
            }
            set {
                this.ImageField = value;
            }
        }
        
        /// <summary>
        /// Shows what the destination can accept. This is sent to BDC on channel connect to identify their features to us. The options allowed are 
        /// &lt;ul&gt;&lt;li&gt;create&lt;/li&gt;&lt;li&gt;destroy&lt;/li&gt;&lt;li&gt;createdestroy&lt;/li&gt;&lt;li&gt;updateonly&lt;/li&gt;&lt;li&gt;All&lt;/li&gt;&lt;/ul&gt;
        /// create = Destroy IS supported but Create is not supported. 
        /// destroy = Create IS supported but Destroy is not supported . 
        /// createdestroy = Create AND Destroy are both supported. 
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Implementation {
            get {
                return this.ImplementationField;
            }
            set {
                this.ImplementationField = value;
            }
        }

        /// <summary>
        /// Any additional instructions associated with the opportunity.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Instructions {
            get {
                return this.InstructionsField;
            }
            set {
                this.InstructionsField = value;
            }
        }
        
        /// <summary>
        /// OpportunityID value uniquely identifies the opportunity on the PMS system and should be sent on any destroy i.e when we want to remove the opportunity.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OpportunityID {
            get {
                return this.OpportunityIDField;
            }
            set {
                this.OpportunityIDField = value;
            }
        }
        
        /// <summary>
        /// Field to state the title of your promotion. 30 character limit.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                this.TitleField = value;
            }
        }
        
        /// <summary>
        /// The website would redirect the guest here when they clicks on the associated CTA button.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string URL {
            get {
                return this.URLField;
            }
            set {
                this.URLField = value;
            }
        }
        
        /// <summary>
        /// The unique ID number assigned by VALVOLIO to each venue</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
    }
    
    /// <summary>
    /// Categories of enhancements that you can offer. &quot;Spa&quot;, &quot;Activity&quot;, &quot;Instruction&quot;, &quot;Event&quot;, &quot;Restaurant&quot;, &quot;Shop&quot;
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BDCOppCategory", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class BDCOppCategory : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// This holds unrecognised elements for round-tripping, as on the other contracts.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Category names are free text here. Nothing limits them to the values listed in the
        /// summary above.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CategoryNameField;
        
        /// <summary>
        /// Predefined extensibility method that has a support for attaching unstructured data to any data contract
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CategoryName {
            get {
                return this.CategoryNameField;
            }
            set {
                this.CategoryNameField = value;
            }
        }
    }
    
    /// <summary>
    /// Has details of the promotion / special offer.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BDCPromotion", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class BDCPromotion : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Unknown elements from the service are kept here. Reusing a received promotion preserves
        /// them on the next send.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Weekday values are free strings. No format or casing is enforced by this type.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> ActiveWeekdaysField;
        
        /// <summary>
        /// The element type is non-nullable DateTime, so the list itself cannot hold a null entry.
        /// A list of DateTime serializes each date with its Kind, so mixing Local and Utc values
        /// changes the offsets sent.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<System.DateTime> AddedDatesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BDCPromoNumberField;
        
        /// <summary>
        /// A string in the form given by the summary, for example "09:30:00". It is neither parsed
        /// nor validated here.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BookFromTimeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BookToTimeField;
        
        /// <summary>
        /// An absent element yields DateTime.MinValue, not null. Test for MinValue before treating
        /// this as a real start date.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime BookableFromField;
        
        /// <summary>
        /// This also yields DateTime.MinValue when absent. An unset end date therefore sorts before
        /// every real date.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime BookableToField;
        
        /// <summary>
        /// This flag is sent like any other member. Nothing in this type sets it automatically when
        /// other properties change.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ChangedField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChannelField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelPropertyIDField;
        
        /// <summary>
        /// Decimal keeps the exact value given. How it relates to PromoType and PromoTypeValue is
        /// not enforced here.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DiscountField;
        
        /// <summary>
        /// This is null when absent, which is different from an empty list. Dates carry their
        /// DateTimeKind on the wire.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<System.DateTime> ExcludedDatesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsNonRefundableField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastMinuteUnitField;
        
        /// <summary>
        /// An absent element reads as 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MinStayThroughField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PromoTypeField;
        
        /// <summary>
        /// For example, a 15% discount is sent as 15, not 0.15. Because the type is int, fractional
        /// values such as 12.5 cannot be expressed.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PromoTypeValueField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PromotionIDField;
        
        /// <summary>
        /// These are integer IDs, not text codes. This is null when the element is absent.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> RatesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RequireCCField;
        
        /// <summary>
        /// An empty list and null serialize differently. Only the empty list is described by the
        /// summary as applying to all rooms.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> RoomsField;
        
        /// <summary>
        /// An absent element gives DateTime.MinValue. The type does not check that StayFrom is on
        /// or before StayTo.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime StayFromField;
        
        /// <summary>
        /// An absent element gives DateTime.MinValue.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime StayToField;
        
        /// <summary>
        /// An absent element reads as 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;

        /// <summary>
        /// Predefined extensibility method that has a support for attaching unstructured data to any data contract
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> ActiveWeekdays {
            get {
                return this.ActiveWeekdaysField;
            }
            set {
                this.ActiveWeekdaysField = value;
            }
        }
        
        /// <summary>
        /// Write only, write null at end to signify end of array</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<System.DateTime> AddedDates {
            get {
                return this.AddedDatesField;
            }
            set {
                this.AddedDatesField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BDCPromoNumber {
            get {
                return this.BDCPromoNumberField;
            }
            set {
                this.BDCPromoNumberField = value;
            }
        }
        
        /// <summary>
        /// Earliest time a guest can book, format hh:nn:ss</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BookFromTime {
            get {
                return this.BookFromTimeField;
            }
            set {
                this.BookFromTimeField = value;
            }
        }
        
        /// <summary>
        /// Latest time at which guest can book, format hh:nn:ss</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BookToTime {
            get {
                return this.BookToTimeField;
            }
            set {
                this.BookToTimeField = value;
            }
        }
        
        /// <summary>
        /// The date on which the promotion becomes available for booking</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BookableFrom {
            get {
                return this.BookableFromField;
            }
            set {
                this.BookableFromField = value;
            }
        }
        
        /// <summary>
        /// The date on which the promotion is no longer available for booking</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BookableTo {
            get {
                return this.BookableToField;
            }
            set {
                this.BookableToField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Changed {
            get {
                return this.ChangedField;
            }
            set {
                this.ChangedField = value;
            }
        }
        
        /// <summary>
        /// The channel(s) the promotion is available on</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Channel {
            get {
                return this.ChannelField;
            }
            set {
                this.ChannelField = value;
            }
        }
        
        /// <summary>
        /// The unique BDC ID of the property</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ChannelPropertyID {
            get {
                return this.ChannelPropertyIDField;
            }
            set {
                this.ChannelPropertyIDField = value;
            }
        }
        
        /// <summary>
        /// Discount associated with the promotion.</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Discount {
            get {
                return this.DiscountField;
            }
            set {
                this.DiscountField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<System.DateTime> ExcludedDates {
            get {
                return this.ExcludedDatesField;
            }
            set {
                this.ExcludedDatesField = value;
            }
        }
        
        /// <summary>
        /// Whether the promotion is active or not</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActive {
            get {
                return this.IsActiveField;
            }
            set {
                this.IsActiveField = value;
            }
        }
        
        /// <summary>
        /// Used in non refundable promotions</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsNonRefundable {
            get {
                return this.IsNonRefundableField;
            }
            set {
                this.IsNonRefundableField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LastMinuteUnit {
            get {
                return this.LastMinuteUnitField;
            }
            set {
                this.LastMinuteUnitField = value;
            }
        }
        
        /// <summary>
        /// The number of nights for which the promotion is valid</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MinStayThrough {
            get {
                return this.MinStayThroughField;
            }
            set {
                this.MinStayThroughField = value;
            }
        }
        
        /// <summary>
        /// The name of the promotion</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <summary>
        /// The unit type of the promotion discount</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PromoType {
            get {
                return this.PromoTypeField;
            }
            set {
                this.PromoTypeField = value;
            }
        }

        /// <summary>
        /// Unit value of the promotion discount.  For example, if percentage this should the percentage number without a percentage operator</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PromoTypeValue {
            get {
                return this.PromoTypeValueField;
            }
            set {
                this.PromoTypeValueField = value;
            }
        }
        
        /// <summary>
        /// Unique Lordalia Promotion Identifier</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PromotionID {
            get {
                return this.PromotionIDField;
            }
            set {
                this.PromotionIDField = value;
            }
        }
        
        /// <summary>
        /// Rate Code associated with the promotion</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> Rates {
            get {
                return this.RatesField;
            }
            set {
                this.RatesField = value;
            }
        }
        
        /// <summary>
        /// Whether a card is required to be used for this booking to validate it</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool RequireCC {
            get {
                return this.RequireCCField;
            }
            set {
                this.RequireCCField = value;
            }
        }
        
        /// <summary>
        /// Room Codes valid for this promotion, empty if applying for all room codes</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> Rooms {
            get {
                return this.RoomsField;
            }
            set {
                this.RoomsField = value;
            }
        }
        
        /// <summary>
        /// First date on which the promotion applies for stay dates</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StayFrom {
            get {
                return this.StayFromField;
            }
            set {
                this.StayFromField = value;
            }
        }
        
        /// <summary>
        /// Last date for which the promotion applies for stay dates</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StayTo {
            get {
                return this.StayToField;
            }
            set {
                this.StayToField = value;
            }
        }
        
        /// <summary>
        /// The Venue ID number</summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
    }
}
