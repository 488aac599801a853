namespace JalvaVel.LordaliaWCF
{
    using BelraBex;
    using SdlVenueChannel = LANREVO.SdlVenueChannel;
    using SdlChannelVenueSpecial = LANREVO.SdlChannelVenueSpecial;
    using ChannelProperty = LANREVO.ChannelProperty;
    using SdlChannel = LANREVO.SdlChannel;
    using System.Runtime.Serialization;
    
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="ChannelManagementStructs", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement")]
    public class ChannelManagementStructs : object, IExtensibleDataObject
    {
        
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        [System.ComponentModel.Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Serializable()]
        [System.Diagnostics.DebuggerStepThrough()]
        [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [DataContract(Name="ChannelManagementStructs.VenueChannelInfo", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement")]
        public struct VenueChannelInfo : IExtensibleDataObject
        {
            [System.NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private System.Collections.Generic.List<int> ProductIDsField;
            
            [OptionalField()]
            private SdlChannel mChannelField;
            
            [OptionalField()]
            private SdlVenueChannel mVenueChannelField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            [DataMember()]
            public System.Collections.Generic.List<int> ProductIDs
            {
                get
                {
                    return this.ProductIDsField;
                }
                set
                {
                    this.ProductIDsField = value;
                }
            }
            
            [DataMember()]
            public SdlChannel mChannel
            {
                get
                {
                    return this.mChannelField;
                }
                set
                {
                    this.mChannelField = value;
                }
            }
            
            [DataMember()]
            public SdlVenueChannel mVenueChannel
            {
                get
                {
                    return this.mVenueChannelField;
                }
                set
                {
                    this.mVenueChannelField = value;
                }
            }
        }
        
        [System.Serializable()]
        [System.Diagnostics.DebuggerStepThrough()]
        [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [DataContract(Name="ChannelManagementStructs.ChannelsStruct", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement")]
        public struct ChannelsStruct : IExtensibleDataObject
        {
            [System.NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private System.Collections.Generic.List<SdlAttractions> AttractionsField;
            
            [OptionalField()]
            private System.Collections.Generic.List<WebRoomType.PolicySetup> CancelPoliciesField;
            
            [OptionalField()]
            private ChannelManagementStructs.VenueChannelInfo ChannelField;
            
            [OptionalField()]
            private ChannelProperty ChannelPropertyField;
            
            [OptionalField()]
            private System.Collections.Generic.List<SdlFeePolicies> FeePoliciesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<SdlImage> GalleryImagesField;
            
            [OptionalField()]
            private string HotelCodeField;
            
            [OptionalField()]
            private System.Collections.Generic.List<WebRoomType> OnlineRoomTypesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<BDCOpportunity> OpportunitiesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<WebRoomType.PolicySetup> PoliciesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<BDCPromotion> PromotionsField;
            
            [OptionalField()]
            private SdlRestaurant RestaurantField;
            
            [OptionalField()]
            private System.Collections.Generic.List<Structs.RoomTypeImageStruct> RoomTypeImagesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<Structs.RatesSetup> SelectedRatesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<int> SelectedRoomIDsField;
            
            [OptionalField()]
            private SdlVenueInfo VenueInfoField;
            
            [OptionalField()]
            private System.Collections.Generic.List<SdlChannelVenueSpecial> VenueSpecialsField;
            
            [OptionalField()]
            private System.Collections.Generic.List<WebRoomType> WebRoomTypesField;
            
            [OptionalField()]
            private SdlImage WebsiteLogoField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            [DataMember()]
            public System.Collections.Generic.List<SdlAttractions> Attractions
            {
                get
                {
                    return this.AttractionsField;
                }
                set
                {
                    this.AttractionsField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<WebRoomType.PolicySetup> CancelPolicies
            {
                get
                {
                    return this.CancelPoliciesField;
                }
                set
                {
                    this.CancelPoliciesField = value;
                }
            }
            
            [DataMember()]
            public ChannelManagementStructs.VenueChannelInfo Channel
            {
                get
                {
                    return this.ChannelField;
                }
                set
                {
                    this.ChannelField = value;
                }
            }
            
            [DataMember()]
            public ChannelProperty ChannelProperty
            {
                get
                {
                    return this.ChannelPropertyField;
                }
                set
                {
                    this.ChannelPropertyField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<SdlFeePolicies> FeePolicies
            {
                get
                {
                    return this.FeePoliciesField;
                }
                set
                {
                    this.FeePoliciesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<SdlImage> GalleryImages
            {
                get
                {
                    return this.GalleryImagesField;
                }
                set
                {
                    this.GalleryImagesField = value;
                }
            }
            
            [DataMember()]
            public string HotelCode
            {
                get
                {
                    return this.HotelCodeField;
                }
                set
                {
                    this.HotelCodeField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<WebRoomType> OnlineRoomTypes
            {
                get
                {
                    return this.OnlineRoomTypesField;
                }
                set
                {
                    this.OnlineRoomTypesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<BDCOpportunity> Opportunities
            {
                get
                {
                    return this.OpportunitiesField;
                }
                set
                {
                    this.OpportunitiesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<WebRoomType.PolicySetup> Policies
            {
                get
                {
                    return this.PoliciesField;
                }
                set
                {
                    this.PoliciesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<BDCPromotion> Promotions
            {
                get
                {
                    return this.PromotionsField;
                }
                set
                {
                    this.PromotionsField = value;
                }
            }
            
            [DataMember()]
            public SdlRestaurant Restaurant
            {
                get
                {
                    return this.RestaurantField;
                }
                set
                {
                    this.RestaurantField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<Structs.RoomTypeImageStruct> RoomTypeImages
            {
                get
                {
                    return this.RoomTypeImagesField;
                }
                set
                {
                    this.RoomTypeImagesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<Structs.RatesSetup> SelectedRates
            {
                get
                {
                    return this.SelectedRatesField;
                }
                set
                {
                    this.SelectedRatesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<int> SelectedRoomIDs
            {
                get
                {
                    return this.SelectedRoomIDsField;
                }
                set
                {
                    this.SelectedRoomIDsField = value;
                }
            }
            
            [DataMember()]
            public SdlVenueInfo VenueInfo
            {
                get
                {
                    return this.VenueInfoField;
                }
                set
                {
                    this.VenueInfoField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<SdlChannelVenueSpecial> VenueSpecials
            {
                get
                {
                    return this.VenueSpecialsField;
                }
                set
                {
                    this.VenueSpecialsField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<WebRoomType> WebRoomTypes
            {
                get
                {
                    return this.WebRoomTypesField;
                }
                set
                {
                    this.WebRoomTypesField = value;
                }
            }
            
            [DataMember()]
            public SdlImage WebsiteLogo
            {
                get
                {
                    return this.WebsiteLogoField;
                }
                set
                {
                    this.WebsiteLogoField = value;
                }
            }
        }
        
        [System.Serializable()]
        [System.Diagnostics.DebuggerStepThrough()]
        [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [DataContract(Name="ChannelManagementStructs.VenueChannelInfos", Namespace="http://schemas.datacontract.org/2004/07/ChannelManagement")]
        public struct VenueChannelInfos : IExtensibleDataObject
        {
            [System.NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalField()]
            private System.Collections.Generic.List<ChannelProperty> ChannelPropertiesField;
            
            [OptionalField()]
            private System.Collections.Generic.List<ChannelManagementStructs.VenueChannelInfo> ChannelsField;
            
            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            [DataMember()]
            public System.Collections.Generic.List<ChannelProperty> ChannelProperties
            {
                get
                {
                    return this.ChannelPropertiesField;
                }
                set
                {
                    this.ChannelPropertiesField = value;
                }
            }
            
            [DataMember()]
            public System.Collections.Generic.List<ChannelManagementStructs.VenueChannelInfo> Channels
            {
                get
                {
                    return this.ChannelsField;
                }
                set
                {
                    this.ChannelsField = value;
                }
            }
        }
    }
}
