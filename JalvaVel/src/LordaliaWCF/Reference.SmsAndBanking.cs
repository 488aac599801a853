namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AutoCancelReservationsClass", Namespace="http://schemas.datacontract.org/2004/07/BaseClasses")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AutoCancelReservations))]
    public class AutoCancelReservationsClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AutoCancelIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ByCreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CancelDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CancelEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancelMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CancelSMSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancelSubjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WarningDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WarningEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WarningMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WarningSMSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WarningSubjectField;
        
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
        public int AutoCancelID {
            get {
                return this.AutoCancelIDField;
            }
            set {
                this.AutoCancelIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ByCreatedDate {
            get {
                return this.ByCreatedDateField;
            }
            set {
                this.ByCreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CancelDays {
            get {
                return this.CancelDaysField;
            }
            set {
                this.CancelDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CancelEmail {
            get {
                return this.CancelEmailField;
            }
            set {
                this.CancelEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CancelMessage {
            get {
                return this.CancelMessageField;
            }
            set {
                this.CancelMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CancelSMS {
            get {
                return this.CancelSMSField;
            }
            set {
                this.CancelSMSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CancelSubject {
            get {
                return this.CancelSubjectField;
            }
            set {
                this.CancelSubjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WarningDays {
            get {
                return this.WarningDaysField;
            }
            set {
                this.WarningDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WarningEmail {
            get {
                return this.WarningEmailField;
            }
            set {
                this.WarningEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WarningMessage {
            get {
                return this.WarningMessageField;
            }
            set {
                this.WarningMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WarningSMS {
            get {
                return this.WarningSMSField;
            }
            set {
                this.WarningSMSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WarningSubject {
            get {
                return this.WarningSubjectField;
            }
            set {
                this.WarningSubjectField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SMSMessage", Namespace="http://schemas.datacontract.org/2004/07/Base.GarletorSMSService")]
    public class SMSMessage : MarshalByRefObject {
        private string appBuildFieldField;

        private string appNameFieldField;

        private string appVersionFieldField;

        private string customerIDFieldField;

        private string dataClassFieldField;

        private string dataEncodingFieldField;

        private string dataFieldField;

        private string dataHeaderFieldField;

        private string passwordFieldField;

        private System.Collections.Generic.List<SMSRecipient> recipientFieldField;

        private string sMSCIDFieldField;

        private string senderEMailFieldField;

        private string senderIDFieldField;

        private string senderNameFieldField;

        private int tTLFieldField;

        private System.DateTime toSendDateFieldField;

        private int typeFieldField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string appBuildField {
            get {
                return this.appBuildFieldField;
            }
            set {
                this.appBuildFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string appNameField {
            get {
                return this.appNameFieldField;
            }
            set {
                this.appNameFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string appVersionField {
            get {
                return this.appVersionFieldField;
            }
            set {
                this.appVersionFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customerIDField {
            get {
                return this.customerIDFieldField;
            }
            set {
                this.customerIDFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string dataClassField {
            get {
                return this.dataClassFieldField;
            }
            set {
                this.dataClassFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string dataEncodingField {
            get {
                return this.dataEncodingFieldField;
            }
            set {
                this.dataEncodingFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string dataField {
            get {
                return this.dataFieldField;
            }
            set {
                this.dataFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string dataHeaderField {
            get {
                return this.dataHeaderFieldField;
            }
            set {
                this.dataHeaderFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string passwordField {
            get {
                return this.passwordFieldField;
            }
            set {
                this.passwordFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<SMSRecipient> recipientField {
            get {
                return this.recipientFieldField;
            }
            set {
                this.recipientFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string sMSCIDField {
            get {
                return this.sMSCIDFieldField;
            }
            set {
                this.sMSCIDFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string senderEMailField {
            get {
                return this.senderEMailFieldField;
            }
            set {
                this.senderEMailFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string senderIDField {
            get {
                return this.senderIDFieldField;
            }
            set {
                this.senderIDFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string senderNameField {
            get {
                return this.senderNameFieldField;
            }
            set {
                this.senderNameFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int tTLField {
            get {
                return this.tTLFieldField;
            }
            set {
                this.tTLFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime toSendDateField {
            get {
                return this.toSendDateFieldField;
            }
            set {
                this.toSendDateFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int typeField {
            get {
                return this.typeFieldField;
            }
            set {
                this.typeFieldField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MarshalByRefObject", Namespace="http://schemas.datacontract.org/2004/07/Base.GarletorSMSService")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SMSRecipient))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SMSMessage))]
    public class MarshalByRefObject : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SMSRecipient", Namespace="http://schemas.datacontract.org/2004/07/Base.GarletorSMSService")]
    public class SMSRecipient : MarshalByRefObject {
        private string mobileFieldField;

        private string nameFieldField;

        private long seq_NoFieldField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string mobileField {
            get {
                return this.mobileFieldField;
            }
            set {
                this.mobileFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string nameField {
            get {
                return this.nameFieldField;
            }
            set {
                this.nameFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public long seq_NoField {
            get {
                return this.seq_NoFieldField;
            }
            set {
                this.seq_NoFieldField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BankingDetails", Namespace="http://schemas.datacontract.org/2004/07/LanteLio")]
    public class BankingDetails : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MotoCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MotoCurrencyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MotoPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float MotoPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MotoProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MotoUsernameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NormalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NormalCurrencyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NormalPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float NormalPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NormalProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NormalUsernameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RedirectURLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SMSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserGroupField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VenueNameField;
        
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
        public string MotoCode {
            get {
                return this.MotoCodeField;
            }
            set {
                this.MotoCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MotoCurrencyID {
            get {
                return this.MotoCurrencyIDField;
            }
            set {
                this.MotoCurrencyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MotoPassword {
            get {
                return this.MotoPasswordField;
            }
            set {
                this.MotoPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float MotoPerc {
            get {
                return this.MotoPercField;
            }
            set {
                this.MotoPercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MotoProductID {
            get {
                return this.MotoProductIDField;
            }
            set {
                this.MotoProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MotoUsername {
            get {
                return this.MotoUsernameField;
            }
            set {
                this.MotoUsernameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NormalCode {
            get {
                return this.NormalCodeField;
            }
            set {
                this.NormalCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NormalCurrencyID {
            get {
                return this.NormalCurrencyIDField;
            }
            set {
                this.NormalCurrencyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NormalPassword {
            get {
                return this.NormalPasswordField;
            }
            set {
                this.NormalPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float NormalPerc {
            get {
                return this.NormalPercField;
            }
            set {
                this.NormalPercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NormalProductID {
            get {
                return this.NormalProductIDField;
            }
            set {
                this.NormalProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NormalUsername {
            get {
                return this.NormalUsernameField;
            }
            set {
                this.NormalUsernameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectURL {
            get {
                return this.RedirectURLField;
            }
            set {
                this.RedirectURLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SMS {
            get {
                return this.SMSField;
            }
            set {
                this.SMSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserGroup {
            get {
                return this.UserGroupField;
            }
            set {
                this.UserGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VenueName {
            get {
                return this.VenueNameField;
            }
            set {
                this.VenueNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PMS2SHD", Namespace="http://schemas.datacontract.org/2004/07/BelraBex.SHD")]
    public class PMS2SHD : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GarletorSMS", Namespace="http://schemas.datacontract.org/2004/07/BelraBex.SHD")]
    public class GarletorSMS : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateControl", Namespace="http://schemas.datacontract.org/2004/07/StandalonePOS")]
    public class PlateControl : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ActiveUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> AllTransactionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PosTabIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PosTerminalIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> TransactionsToPlateField;
        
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
        public int ActiveUserID {
            get {
                return this.ActiveUserIDField;
            }
            set {
                this.ActiveUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> AllTransactions {
            get {
                return this.AllTransactionsField;
            }
            set {
                this.AllTransactionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PosTabID {
            get {
                return this.PosTabIDField;
            }
            set {
                this.PosTabIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PosTerminalID {
            get {
                return this.PosTerminalIDField;
            }
            set {
                this.PosTerminalIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> TransactionsToPlate {
            get {
                return this.TransactionsToPlateField;
            }
            set {
                this.TransactionsToPlateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LordaliaServer", Namespace="http://schemas.datacontract.org/2004/07/LordaliaServer")]
    public class LordaliaServer : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
}
