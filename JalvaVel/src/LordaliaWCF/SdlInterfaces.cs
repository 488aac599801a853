using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    [DataContract(Name = "SdlInterfaces", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdlInterfaces : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;

        [OptionalField()]

        private String ActiveCampaignAPIKeyField;

        [OptionalField()]

        private String ActiveCampaignAccNameField;

        [OptionalField()]

        private Boolean ActiveCampaignActiveField;

        [OptionalField()]

        private Int32 ActivityProviderField;

        [OptionalField()]

        private String ActivityResellerIDField;

        [OptionalField()]

        private Boolean AllowDuplicateKeyCardsField;

        [OptionalField()]

        private Boolean AutoMoveTempBookingsField;

        [OptionalField()]

        private Int32 BDCReviewUserIDField;

        [OptionalField()]

        private String CRSAddressField;

        [OptionalField()]

        private Boolean CRSSyncField;

        [OptionalField()]

        private Int32 CRSTimerSpeedField;

        [OptionalField()]

        private Boolean ESDActiveField;

        [OptionalField()]

        private Int32 ESDDeviceIDField;

        [OptionalField()]

        private String ESDHostNameField;

        [OptionalField()]

        private Int32 ESDPortField;

        [OptionalField()]

        private String ESDPortNameField;

        [OptionalField()]

        private String ESDPosSerialNumberField;

        [OptionalField()]

        private String ESDPosVendorField;

        [OptionalField()]

        private System.DateTime ESDStartDateField;

        [OptionalField()]

        private String ESDTerminalIDField;

        [OptionalField()]

        private Int32 EstIDField;

        [OptionalField()]

        private String EverlyticAPIKeyField;

        [OptionalField()]

        private Boolean EverlyticActiveField;

        [OptionalField()]

        private String EverlyticUserNameField;

        [OptionalField()]

        private Int32 GOSDocIDField;

        [OptionalField()]

        private Boolean GOSEmailDocumentField;

        [OptionalField()]

        private String GOSHTMLTextField;

        [OptionalField()]

        private Boolean GuestRevuActiveField;

        [OptionalField()]

        private Boolean GuestRevuManualField;

        [OptionalField()]

        private String KeyCardApplicationNameField;

        [OptionalField()]

        private String KeyCardDeviceIDField;

        [OptionalField()]

        private String KeyCardHostNameField;

        [OptionalField()]

        private String KeyCardLicenseCodeField;

        [OptionalField()]

        private Int32 KeyCardPortNumberField;

        [OptionalField()]

        private Int32 KeyCardProviderField;

        [OptionalField()]

        private Boolean KeyCardTrackOnlyField;

        [OptionalField()]

        private String KeyCardUserGroupField;

        [OptionalField()]

        private String KeyCardUserTypeField;

        [OptionalField()]

        private Boolean MajesticActiveField;

        [OptionalField()]

        private Boolean PreventNonZeroCutCardField;

        [OptionalField()]

        private Boolean RevinateActiveField;

        [OptionalField()]

        private String RevinatePasswordField;

        [OptionalField()]

        private String RevinateUsernameField;

        [OptionalField()]

        private String SurveyEmailAddressField;

        [OptionalField()]

        private String ThirdPartyServerField;

        [OptionalField()]

        private Boolean TorqueActiveField;

        [OptionalField()]

        private Int32 VenueIDField;

        [OptionalField()]

        private Boolean eGuestSurvActiveField;

        [OptionalField()]

        private String eGuestSurvPDWField;

        [OptionalField()]

        private Int32 eGuestSurvUIDField;

        [global::System.ComponentModel.BrowsableAttribute(false)]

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

        public String ActiveCampaignAPIKey
        {

            get
            {

                return this.ActiveCampaignAPIKeyField;

            }

            set
            {

                this.ActiveCampaignAPIKeyField = value;

            }

        }

        [DataMember()]

        public String ActiveCampaignAccName
        {

            get
            {

                return this.ActiveCampaignAccNameField;

            }

            set
            {

                this.ActiveCampaignAccNameField = value;

            }

        }

        [DataMember()]

        public Boolean ActiveCampaignActive
        {

            get
            {

                return this.ActiveCampaignActiveField;

            }

            set
            {

                this.ActiveCampaignActiveField = value;

            }

        }

        [DataMember()]

        public Int32 ActivityProvider
        {

            get
            {

                return this.ActivityProviderField;

            }

            set
            {

                this.ActivityProviderField = value;

            }

        }

        [DataMember()]

        public String ActivityResellerID
        {

            get
            {

                return this.ActivityResellerIDField;

            }

            set
            {

                this.ActivityResellerIDField = value;

            }

        }

        [DataMember()]

        public Boolean AllowDuplicateKeyCards
        {

            get
            {

                return this.AllowDuplicateKeyCardsField;

            }

            set
            {

                this.AllowDuplicateKeyCardsField = value;

            }

        }

        [DataMember()]

        public Boolean AutoMoveTempBookings
        {

            get
            {

                return this.AutoMoveTempBookingsField;

            }

            set
            {

                this.AutoMoveTempBookingsField = value;

            }

        }

        [DataMember()]

        public Int32 BDCReviewUserID
        {

            get
            {

                return this.BDCReviewUserIDField;

            }

            set
            {

                this.BDCReviewUserIDField = value;

            }

        }

        [DataMember()]

        public String CRSAddress
        {

            get
            {

                return this.CRSAddressField;

            }

            set
            {

                this.CRSAddressField = value;

            }

        }

        [DataMember()]

        public Boolean CRSSync
        {

            get
            {

                return this.CRSSyncField;

            }

            set
            {

                this.CRSSyncField = value;

            }

        }

        [DataMember()]

        public Int32 CRSTimerSpeed
        {

            get
            {

                return this.CRSTimerSpeedField;

            }

            set
            {

                this.CRSTimerSpeedField = value;

            }

        }

        [DataMember()]

        public Boolean ESDActive
        {

            get
            {

                return this.ESDActiveField;

            }

            set
            {

                this.ESDActiveField = value;

            }

        }

        [DataMember()]

        public Int32 ESDDeviceID
        {

            get
            {

                return this.ESDDeviceIDField;

            }

            set
            {

                this.ESDDeviceIDField = value;

            }

        }

        [DataMember()]

        public String ESDHostName
        {

            get
            {

                return this.ESDHostNameField;

            }

            set
            {

                this.ESDHostNameField = value;

            }

        }

        [DataMember()]

        public Int32 ESDPort
        {

            get
            {

                return this.ESDPortField;

            }

            set
            {

                this.ESDPortField = value;

            }

        }

        [DataMember()]

        public String ESDPortName
        {

            get
            {

                return this.ESDPortNameField;

            }

            set
            {

                this.ESDPortNameField = value;

            }

        }

        [DataMember()]

        public String ESDPosSerialNumber
        {

            get
            {

                return this.ESDPosSerialNumberField;

            }

            set
            {

                this.ESDPosSerialNumberField = value;

            }

        }

        [DataMember()]

        public String ESDPosVendor
        {

            get
            {

                return this.ESDPosVendorField;

            }

            set
            {

                this.ESDPosVendorField = value;

            }

        }

        [DataMember()]

        public System.DateTime ESDStartDate
        {

            get
            {

                return this.ESDStartDateField;

            }

            set
            {

                this.ESDStartDateField = value;

            }

        }

        [DataMember()]

        public String ESDTerminalID
        {

            get
            {

                return this.ESDTerminalIDField;

            }

            set
            {

                this.ESDTerminalIDField = value;

            }

        }

        [DataMember()]

        public Int32 EstID
        {

            get
            {

                return this.EstIDField;

            }

            set
            {

                this.EstIDField = value;

            }

        }

        [DataMember()]

        public String EverlyticAPIKey
        {

            get
            {

                return this.EverlyticAPIKeyField;

            }

            set
            {

                this.EverlyticAPIKeyField = value;

            }

        }

        [DataMember()]

        public Boolean EverlyticActive
        {

            get
            {

                return this.EverlyticActiveField;

            }

            set
            {

                this.EverlyticActiveField = value;

            }

        }

        [DataMember()]

        public String EverlyticUserName
        {

            get
            {

                return this.EverlyticUserNameField;

            }

            set
            {

                this.EverlyticUserNameField = value;

            }

        }

        [DataMember()]

        public Int32 GOSDocID
        {

            get
            {

                return this.GOSDocIDField;

            }

            set
            {

                this.GOSDocIDField = value;

            }

        }

        [DataMember()]

        public Boolean GOSEmailDocument
        {

            get
            {

                return this.GOSEmailDocumentField;

            }

            set
            {

                this.GOSEmailDocumentField = value;

            }

        }

        [DataMember()]

        public String GOSHTMLText
        {

            get
            {

                return this.GOSHTMLTextField;

            }

            set
            {

                this.GOSHTMLTextField = value;

            }

        }

        [DataMember()]

        public Boolean GuestRevuActive
        {

            get
            {

                return this.GuestRevuActiveField;

            }

            set
            {

                this.GuestRevuActiveField = value;

            }

        }

        [DataMember()]

        public Boolean GuestRevuManual
        {

            get
            {

                return this.GuestRevuManualField;

            }

            set
            {

                this.GuestRevuManualField = value;

            }

        }

        [DataMember()]

        public String KeyCardApplicationName
        {

            get
            {

                return this.KeyCardApplicationNameField;

            }

            set
            {

                this.KeyCardApplicationNameField = value;

            }

        }

        [DataMember()]

        public String KeyCardDeviceID
        {

            get
            {

                return this.KeyCardDeviceIDField;

            }

            set
            {

                this.KeyCardDeviceIDField = value;

            }

        }

        [DataMember()]

        public String KeyCardHostName
        {

            get
            {

                return this.KeyCardHostNameField;

            }

            set
            {

                this.KeyCardHostNameField = value;

            }

        }

        [DataMember()]

        public String KeyCardLicenseCode
        {

            get
            {

                return this.KeyCardLicenseCodeField;

            }

            set
            {

                this.KeyCardLicenseCodeField = value;

            }

        }

        [DataMember()]

        public Int32 KeyCardPortNumber
        {

            get
            {

                return this.KeyCardPortNumberField;

            }

            set
            {

                this.KeyCardPortNumberField = value;

            }

        }

        [DataMember()]

        public Int32 KeyCardProvider
        {

            get
            {

                return this.KeyCardProviderField;

            }

            set
            {

                this.KeyCardProviderField = value;

            }

        }

        [DataMember()]

        public Boolean KeyCardTrackOnly
        {

            get
            {

                return this.KeyCardTrackOnlyField;

            }

            set
            {

                this.KeyCardTrackOnlyField = value;

            }

        }

        [DataMember()]

        public String KeyCardUserGroup
        {

            get
            {

                return this.KeyCardUserGroupField;

            }

            set
            {

                this.KeyCardUserGroupField = value;

            }

        }

        [DataMember()]

        public String KeyCardUserType
        {

            get
            {

                return this.KeyCardUserTypeField;

            }

            set
            {

                this.KeyCardUserTypeField = value;

            }

        }

        [DataMember()]

        public Boolean MajesticActive
        {

            get
            {

                return this.MajesticActiveField;

            }

            set
            {

                this.MajesticActiveField = value;

            }

        }

        [DataMember()]

        public Boolean PreventNonZeroCutCard
        {

            get
            {

                return this.PreventNonZeroCutCardField;

            }

            set
            {

                this.PreventNonZeroCutCardField = value;

            }

        }

        [DataMember()]

        public Boolean RevinateActive
        {

            get
            {

                return this.RevinateActiveField;

            }

            set
            {

                this.RevinateActiveField = value;

            }

        }

        [DataMember()]

        public String RevinatePassword
        {

            get
            {

                return this.RevinatePasswordField;

            }

            set
            {

                this.RevinatePasswordField = value;

            }

        }

        [DataMember()]

        public String RevinateUsername
        {

            get
            {

                return this.RevinateUsernameField;

            }

            set
            {

                this.RevinateUsernameField = value;

            }

        }

        [DataMember()]

        public String SurveyEmailAddress
        {

            get
            {

                return this.SurveyEmailAddressField;

            }

            set
            {

                this.SurveyEmailAddressField = value;

            }

        }

        [DataMember()]

        public String ThirdPartyServer
        {

            get
            {

                return this.ThirdPartyServerField;

            }

            set
            {

                this.ThirdPartyServerField = value;

            }

        }

        [DataMember()]

        public Boolean TorqueActive
        {

            get
            {

                return this.TorqueActiveField;

            }

            set
            {

                this.TorqueActiveField = value;

            }

        }

        [DataMember()]

        public Int32 VenueID
        {

            get
            {

                return this.VenueIDField;

            }

            set
            {

                this.VenueIDField = value;

            }

        }

        [DataMember()]

        public Boolean eGuestSurvActive
        {

            get
            {

                return this.eGuestSurvActiveField;

            }

            set
            {

                this.eGuestSurvActiveField = value;

            }

        }

        [DataMember()]

        public String eGuestSurvPDW
        {

            get
            {

                return this.eGuestSurvPDWField;

            }

            set
            {

                this.eGuestSurvPDWField = value;

            }

        }

        [DataMember()]

        public Int32 eGuestSurvUID
        {

            get
            {

                return this.eGuestSurvUIDField;

            }

            set
            {

                this.eGuestSurvUIDField = value;

            }

        }

    }
    
}
