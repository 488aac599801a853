using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.CodeDom.Compiler;

#region CML_ClientObject
#pragma warning disable 1591

namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebRoomType", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public partial class WebRoomType : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private string AgodaRate1CodeField;
        
        [OptionalFieldAttribute()]
        private string AgodaRate2CodeField;
        
        [OptionalFieldAttribute()]
        private string AgodaRate3CodeField;
        
        [OptionalFieldAttribute()]
        private string AirBNBCategoryField;
        
        [OptionalFieldAttribute()]
        private string AirBNBHotelCodeField;
        
        [OptionalFieldAttribute()]
        private string AirBNBNameField;
        
        [OptionalFieldAttribute()]
        private string AirBNBPropertyCategoryField;
        
        [OptionalFieldAttribute()]
        private string AirBNBPropertyGroupField;
        
        [OptionalFieldAttribute()]
        private string AirBNBRoomCodeField;
        
        [OptionalFieldAttribute()]
        private bool AllowEventsField;
        
        [OptionalFieldAttribute()]
        private bool AllowRTBLeadTimeField;
        
        [OptionalFieldAttribute()]
        private bool AllowRTBMaxNightsField;
        
        [OptionalFieldAttribute()]
        private bool AlwaysVisibleField;
        
        [OptionalFieldAttribute()]
        private System.Collections.Generic.List<WebRoomType.RoomTypeBedSetup> BedSetupsField;
        
        [OptionalFieldAttribute()]
        private string BookingComHotelCodeField;
        
        [OptionalFieldAttribute()]
        private string BookingComNameField;
        
        [OptionalFieldAttribute()]
        private string BookingComRate1CodeField;
        
        [OptionalFieldAttribute()]
        private string BookingComRate2CodeField;
        
        [OptionalFieldAttribute()]
        private string BookingComRate3CodeField;
        
        [OptionalFieldAttribute()]
        private string BookingComRoomCodeField;
        
        [OptionalFieldAttribute()]
        private int BookingComRoomTypeIDField;
        
        [OptionalFieldAttribute()]
        private int BookingLeadTimeField;
        
        [OptionalFieldAttribute()]
        private bool ChannelFullSyncField;
        
        [OptionalFieldAttribute()]
        private string ChannelNameField;
        
        [OptionalFieldAttribute()]
        private int ChannelPropertyIDField;
        
        [OptionalFieldAttribute()]
        private string CheckInInstructionField;
        
        [OptionalFieldAttribute()]
        private string CheckInOptionField;
        
        [OptionalFieldAttribute()]
        private string ChildPolicyField;
        
        [OptionalFieldAttribute()]
        private string DayOfWeekMinNightsField;
        
        [OptionalFieldAttribute()]
        private decimal DefaultPriceField;
        
        [OptionalFieldAttribute()]
        private int DisplaySequenceField;
        
        [OptionalFieldAttribute()]
        private string DisplayTimeField;
        
        [OptionalFieldAttribute()]
        private string ExpediaRate1CodeField;
        
        [OptionalFieldAttribute()]
        private string ExpediaRate2CodeField;
        
        [OptionalFieldAttribute()]
        private string ExpediaRate3CodeField;
        
        [OptionalFieldAttribute()]
        private System.Collections.Generic.List<WebRoomType.RoomTypeFacility> FacilitiesField;
        
        [OptionalFieldAttribute()]
        private double FloorSizeField;
        
        [OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> ImagesLoadedField;
        
        [OptionalFieldAttribute()]
        private bool IsDormField;
        
        [OptionalFieldAttribute()]
        private int MaxDaysNoticeField;
        
        [OptionalFieldAttribute()]
        private int MaxNightsField;
        
        [OptionalFieldAttribute()]
        private int MaxPaxField;
        
        [OptionalFieldAttribute()]
        private int MaxPaxAdultsField;
        
        [OptionalFieldAttribute()]
        private int MaxPaxChild1Field;
        
        [OptionalFieldAttribute()]
        private int MaxPaxChild2Field;
        
        [OptionalFieldAttribute()]
        private int MaxPaxChild3Field;
        
        [OptionalFieldAttribute()]
        private int MinNightsField;
        
        [OptionalFieldAttribute()]
        private string OnlineRoomTypeField;
        
        [OptionalFieldAttribute()]
        private decimal PricePerExtraPersonField;
        
        [OptionalFieldAttribute()]
        private string ProductTypeDescriptionField;
        
        [OptionalFieldAttribute()]
        private int ProductTypeIDField;
        
        [OptionalFieldAttribute()]
        private string ProductTypeNameField;
        
        [OptionalFieldAttribute()]
        private int RoomCountField;
        
        [OptionalFieldAttribute()]
        private int RoomTypeIDField;
        
        [OptionalFieldAttribute()]
        private bool ShowCRSField;
        
        [OptionalFieldAttribute()]
        private bool ShowIntegratorField;
        
        [OptionalFieldAttribute()]
        private bool ShowWebsiteField;
        
        [OptionalFieldAttribute()]
        private string JalvaNixRate1CodeField;
        
        [OptionalFieldAttribute()]
        private string JalvaNixRate2CodeField;
        
        [OptionalFieldAttribute()]
        private string JalvaNixRate3CodeField;

        [OptionalFieldAttribute()]
        private bool SmokingField;

        [OptionalFieldAttribute()]
        private string TripAdvisorRate1CodeField;
        
        [OptionalFieldAttribute()]
        private string TripAdvisorRate2CodeField;
        
        [OptionalFieldAttribute()]
        private string TripAdvisorRate3CodeField;
        
        [OptionalFieldAttribute()]
        private int TurnoverDaysField;
        
        [OptionalFieldAttribute()]
        private int VenueIDField;
        
        [OptionalFieldAttribute()]
        private string VideoLinkField;
        
        [OptionalFieldAttribute()]
        private decimal WeekendPriceField;
        
        [OptionalFieldAttribute()]
        private string eResRate1CodeField;
        
        [OptionalFieldAttribute()]
        private string eResRate2CodeField;
        
        [OptionalFieldAttribute()]
        private string eResRate3CodeField;
        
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
        public string AgodaRate1Code {
            get {
                return this.AgodaRate1CodeField;
            }
            set {
                this.AgodaRate1CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AgodaRate2Code {
            get {
                return this.AgodaRate2CodeField;
            }
            set {
                this.AgodaRate2CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AgodaRate3Code {
            get {
                return this.AgodaRate3CodeField;
            }
            set {
                this.AgodaRate3CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirBNBCategory {
            get {
                return this.AirBNBCategoryField;
            }
            set {
                this.AirBNBCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirBNBHotelCode {
            get {
                return this.AirBNBHotelCodeField;
            }
            set {
                this.AirBNBHotelCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirBNBName {
            get {
                return this.AirBNBNameField;
            }
            set {
                this.AirBNBNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirBNBPropertyCategory {
            get {
                return this.AirBNBPropertyCategoryField;
            }
            set {
                this.AirBNBPropertyCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirBNBPropertyGroup {
            get {
                return this.AirBNBPropertyGroupField;
            }
            set {
                this.AirBNBPropertyGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AirBNBRoomCode {
            get {
                return this.AirBNBRoomCodeField;
            }
            set {
                this.AirBNBRoomCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowEvents {
            get {
                return this.AllowEventsField;
            }
            set {
                this.AllowEventsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowRTBLeadTime {
            get {
                return this.AllowRTBLeadTimeField;
            }
            set {
                this.AllowRTBLeadTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowRTBMaxNights {
            get {
                return this.AllowRTBMaxNightsField;
            }
            set {
                this.AllowRTBMaxNightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AlwaysVisible {
            get {
                return this.AlwaysVisibleField;
            }
            set {
                this.AlwaysVisibleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<WebRoomType.RoomTypeBedSetup> BedSetups {
            get {
                return this.BedSetupsField;
            }
            set {
                this.BedSetupsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComHotelCode {
            get {
                return this.BookingComHotelCodeField;
            }
            set {
                this.BookingComHotelCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComName {
            get {
                return this.BookingComNameField;
            }
            set {
                this.BookingComNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComRate1Code {
            get {
                return this.BookingComRate1CodeField;
            }
            set {
                this.BookingComRate1CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComRate2Code {
            get {
                return this.BookingComRate2CodeField;
            }
            set {
                this.BookingComRate2CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComRate3Code {
            get {
                return this.BookingComRate3CodeField;
            }
            set {
                this.BookingComRate3CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BookingComRoomCode {
            get {
                return this.BookingComRoomCodeField;
            }
            set {
                this.BookingComRoomCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BookingComRoomTypeID {
            get {
                return this.BookingComRoomTypeIDField;
            }
            set {
                this.BookingComRoomTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BookingLeadTime {
            get {
                return this.BookingLeadTimeField;
            }
            set {
                this.BookingLeadTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ChannelFullSync {
            get {
                return this.ChannelFullSyncField;
            }
            set {
                this.ChannelFullSyncField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChannelName {
            get {
                return this.ChannelNameField;
            }
            set {
                this.ChannelNameField = value;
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
        public string CheckInInstruction {
            get {
                return this.CheckInInstructionField;
            }
            set {
                this.CheckInInstructionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckInOption {
            get {
                return this.CheckInOptionField;
            }
            set {
                this.CheckInOptionField = value;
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
        public string DayOfWeekMinNights {
            get {
                return this.DayOfWeekMinNightsField;
            }
            set {
                this.DayOfWeekMinNightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DefaultPrice {
            get {
                return this.DefaultPriceField;
            }
            set {
                this.DefaultPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplaySequence {
            get {
                return this.DisplaySequenceField;
            }
            set {
                this.DisplaySequenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayTime {
            get {
                return this.DisplayTimeField;
            }
            set {
                this.DisplayTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExpediaRate1Code {
            get {
                return this.ExpediaRate1CodeField;
            }
            set {
                this.ExpediaRate1CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExpediaRate2Code {
            get {
                return this.ExpediaRate2CodeField;
            }
            set {
                this.ExpediaRate2CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExpediaRate3Code {
            get {
                return this.ExpediaRate3CodeField;
            }
            set {
                this.ExpediaRate3CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<WebRoomType.RoomTypeFacility> Facilities {
            get {
                return this.FacilitiesField;
            }
            set {
                this.FacilitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double FloorSize {
            get {
                return this.FloorSizeField;
            }
            set {
                this.FloorSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> ImagesLoaded {
            get {
                return this.ImagesLoadedField;
            }
            set {
                this.ImagesLoadedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDorm {
            get {
                return this.IsDormField;
            }
            set {
                this.IsDormField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxDaysNotice {
            get {
                return this.MaxDaysNoticeField;
            }
            set {
                this.MaxDaysNoticeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxNights {
            get {
                return this.MaxNightsField;
            }
            set {
                this.MaxNightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPax {
            get {
                return this.MaxPaxField;
            }
            set {
                this.MaxPaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPaxAdults {
            get {
                return this.MaxPaxAdultsField;
            }
            set {
                this.MaxPaxAdultsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPaxChild1 {
            get {
                return this.MaxPaxChild1Field;
            }
            set {
                this.MaxPaxChild1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPaxChild2 {
            get {
                return this.MaxPaxChild2Field;
            }
            set {
                this.MaxPaxChild2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPaxChild3 {
            get {
                return this.MaxPaxChild3Field;
            }
            set {
                this.MaxPaxChild3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinNights {
            get {
                return this.MinNightsField;
            }
            set {
                this.MinNightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OnlineRoomType {
            get {
                return this.OnlineRoomTypeField;
            }
            set {
                this.OnlineRoomTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PricePerExtraPerson {
            get {
                return this.PricePerExtraPersonField;
            }
            set {
                this.PricePerExtraPersonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductTypeDescription {
            get {
                return this.ProductTypeDescriptionField;
            }
            set {
                this.ProductTypeDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductTypeID {
            get {
                return this.ProductTypeIDField;
            }
            set {
                this.ProductTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductTypeName {
            get {
                return this.ProductTypeNameField;
            }
            set {
                this.ProductTypeNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RoomCount {
            get {
                return this.RoomCountField;
            }
            set {
                this.RoomCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RoomTypeID {
            get {
                return this.RoomTypeIDField;
            }
            set {
                this.RoomTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowCRS {
            get {
                return this.ShowCRSField;
            }
            set {
                this.ShowCRSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowIntegrator {
            get {
                return this.ShowIntegratorField;
            }
            set {
                this.ShowIntegratorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowWebsite {
            get {
                return this.ShowWebsiteField;
            }
            set {
                this.ShowWebsiteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JalvaNixRate1Code {
            get {
                return this.JalvaNixRate1CodeField;
            }
            set {
                this.JalvaNixRate1CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JalvaNixRate2Code {
            get {
                return this.JalvaNixRate2CodeField;
            }
            set {
                this.JalvaNixRate2CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JalvaNixRate3Code {
            get {
                return this.JalvaNixRate3CodeField;
            }
            set {
                this.JalvaNixRate3CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Smoking {
            get {
                return this.SmokingField;
            }
            set {
                this.SmokingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TripAdvisorRate1Code {
            get {
                return this.TripAdvisorRate1CodeField;
            }
            set {
                this.TripAdvisorRate1CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TripAdvisorRate2Code {
            get {
                return this.TripAdvisorRate2CodeField;
            }
            set {
                this.TripAdvisorRate2CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TripAdvisorRate3Code {
            get {
                return this.TripAdvisorRate3CodeField;
            }
            set {
                this.TripAdvisorRate3CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TurnoverDays {
            get {
                return this.TurnoverDaysField;
            }
            set {
                this.TurnoverDaysField = value;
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
        public string VideoLink {
            get {
                return this.VideoLinkField;
            }
            set {
                this.VideoLinkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal WeekendPrice {
            get {
                return this.WeekendPriceField;
            }
            set {
                this.WeekendPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string eResRate1Code {
            get {
                return this.eResRate1CodeField;
            }
            set {
                this.eResRate1CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string eResRate2Code {
            get {
                return this.eResRate2CodeField;
            }
            set {
                this.eResRate2CodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string eResRate3Code {
            get {
                return this.eResRate3CodeField;
            }
            set {
                this.eResRate3CodeField = value;
            }
        }
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="WebRoomType.RoomTypeBedSetup", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
        public partial struct RoomTypeBedSetup : System.Runtime.Serialization.IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private int BedSetupIDField;
            
            private int ChannelPropertyIDField;
            
            private string DescriptionField;
            
            private int PaxField;
            
            private bool PrivateBathroomField;
            
            private int ProductTypeIDField;
            
            private int QuantityField;
            
            private string SubRoomNoField;
            
            private string SubRoomTypeField;
            
            private int VenueIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int BedSetupID {
                get {
                    return this.BedSetupIDField;
                }
                set {
                    this.BedSetupIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int ChannelPropertyID {
                get {
                    return this.ChannelPropertyIDField;
                }
                set {
                    this.ChannelPropertyIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string Description {
                get {
                    return this.DescriptionField;
                }
                set {
                    this.DescriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int Pax {
                get {
                    return this.PaxField;
                }
                set {
                    this.PaxField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public bool PrivateBathroom {
                get {
                    return this.PrivateBathroomField;
                }
                set {
                    this.PrivateBathroomField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int ProductTypeID {
                get {
                    return this.ProductTypeIDField;
                }
                set {
                    this.ProductTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int Quantity {
                get {
                    return this.QuantityField;
                }
                set {
                    this.QuantityField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string SubRoomNo {
                get {
                    return this.SubRoomNoField;
                }
                set {
                    this.SubRoomNoField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string SubRoomType {
                get {
                    return this.SubRoomTypeField;
                }
                set {
                    this.SubRoomTypeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int VenueID {
                get {
                    return this.VenueIDField;
                }
                set {
                    this.VenueIDField = value;
                }
            }
        }
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="WebRoomType.RoomTypeFacility", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
        public partial struct RoomTypeFacility : System.Runtime.Serialization.IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private string AirbnbDescriptionField;
            
            private int BookingComFacilityIDField;
            
            private string DescriptionField;
            
            private int RoomTypeFacilityIDField;
            
            private int TripAdvisorFacilityIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string AirbnbDescription {
                get {
                    return this.AirbnbDescriptionField;
                }
                set {
                    this.AirbnbDescriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int BookingComFacilityID {
                get {
                    return this.BookingComFacilityIDField;
                }
                set {
                    this.BookingComFacilityIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string Description {
                get {
                    return this.DescriptionField;
                }
                set {
                    this.DescriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int RoomTypeFacilityID {
                get {
                    return this.RoomTypeFacilityIDField;
                }
                set {
                    this.RoomTypeFacilityIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int TripAdvisorFacilityID {
                get {
                    return this.TripAdvisorFacilityIDField;
                }
                set {
                    this.TripAdvisorFacilityIDField = value;
                }
            }
        }
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="WebRoomType.PolicySetup", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
        public partial struct PolicySetup : System.Runtime.Serialization.IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private string CancelChargeAfterField;
            
            private string CancelChargeBeforeField;
            
            private string CancelUntilField;
            
            private string MealPlanField;
            
            private int PolicySetupIDField;
            
            private int ProductTypeIDField;
            
            private string ProductTypeNameField;
            
            private string RateNameField;
            
            private int RateNameIDField;
            
            private int VenueIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string CancelChargeAfter {
                get {
                    return this.CancelChargeAfterField;
                }
                set {
                    this.CancelChargeAfterField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string CancelChargeBefore {
                get {
                    return this.CancelChargeBeforeField;
                }
                set {
                    this.CancelChargeBeforeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string CancelUntil {
                get {
                    return this.CancelUntilField;
                }
                set {
                    this.CancelUntilField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string MealPlan {
                get {
                    return this.MealPlanField;
                }
                set {
                    this.MealPlanField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int PolicySetupID {
                get {
                    return this.PolicySetupIDField;
                }
                set {
                    this.PolicySetupIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int ProductTypeID {
                get {
                    return this.ProductTypeIDField;
                }
                set {
                    this.ProductTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string ProductTypeName {
                get {
                    return this.ProductTypeNameField;
                }
                set {
                    this.ProductTypeNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public string RateName {
                get {
                    return this.RateNameField;
                }
                set {
                    this.RateNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
            public int RateNameID {
                get {
                    return this.RateNameIDField;
                }
                set {
                    this.RateNameIDField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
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
}
#pragma warning restore 1591
#endregion
