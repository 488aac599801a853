namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    using System.Runtime.Serialization;
    using System;
    
    
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GarletorDBScripts", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class GarletorDBScripts : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DBScriptInfo> ScriptsField;
        #endregion
        #region Properties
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
        public System.Collections.Generic.List<Structs.DBScriptInfo> Scripts {
            get {
                return this.ScriptsField;
            }
            set {
                this.ScriptsField = value;
            }
        }
        #endregion
    }
    
    
    
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GarletorPaymentType", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class GarletorPaymentType : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DispSelectionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PaymentTypeIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PosSelectableField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TransExistField;
        #endregion
        #region Properties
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
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DispSelection {
            get {
                return this.DispSelectionField;
            }
            set {
                this.DispSelectionField = value;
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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PaymentTypeID {
            get {
                return this.PaymentTypeIDField;
            }
            set {
                this.PaymentTypeIDField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PosSelectable {
            get {
                return this.PosSelectableField;
            }
            set {
                this.PosSelectableField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TransExist {
            get {
                return this.TransExistField;
            }
            set {
                this.TransExistField = value;
            }
        }
        #endregion
    }
}
