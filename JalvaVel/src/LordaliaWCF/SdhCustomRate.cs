namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhCustomRate", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdhCustomRate : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult5Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult6Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult7Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult8Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Adult9pField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AdultppField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Child1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Child1ppField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Child2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Child2ppField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Child3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Child3ppField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CustomRateIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.ExtraProduct> ExtraProductsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PackageNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QuantityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short RateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal UnitField;
        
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
        public decimal Adult1 {
            get {
                return this.Adult1Field;
            }
            set {
                this.Adult1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult2 {
            get {
                return this.Adult2Field;
            }
            set {
                this.Adult2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult3 {
            get {
                return this.Adult3Field;
            }
            set {
                this.Adult3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult4 {
            get {
                return this.Adult4Field;
            }
            set {
                this.Adult4Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult5 {
            get {
                return this.Adult5Field;
            }
            set {
                this.Adult5Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult6 {
            get {
                return this.Adult6Field;
            }
            set {
                this.Adult6Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult7 {
            get {
                return this.Adult7Field;
            }
            set {
                this.Adult7Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult8 {
            get {
                return this.Adult8Field;
            }
            set {
                this.Adult8Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adult9p {
            get {
                return this.Adult9pField;
            }
            set {
                this.Adult9pField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Adultpp {
            get {
                return this.AdultppField;
            }
            set {
                this.AdultppField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Child1 {
            get {
                return this.Child1Field;
            }
            set {
                this.Child1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Child1pp {
            get {
                return this.Child1ppField;
            }
            set {
                this.Child1ppField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Child2 {
            get {
                return this.Child2Field;
            }
            set {
                this.Child2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Child2pp {
            get {
                return this.Child2ppField;
            }
            set {
                this.Child2ppField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Child3 {
            get {
                return this.Child3Field;
            }
            set {
                this.Child3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Child3pp {
            get {
                return this.Child3ppField;
            }
            set {
                this.Child3ppField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomRateID {
            get {
                return this.CustomRateIDField;
            }
            set {
                this.CustomRateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.ExtraProduct> ExtraProducts {
            get {
                return this.ExtraProductsField;
            }
            set {
                this.ExtraProductsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPackage {
            get {
                return this.IsPackageField;
            }
            set {
                this.IsPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PackageName {
            get {
                return this.PackageNameField;
            }
            set {
                this.PackageNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Quantity {
            get {
                return this.QuantityField;
            }
            set {
                this.QuantityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short RateType {
            get {
                return this.RateTypeField;
            }
            set {
                this.RateTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Unit {
            get {
                return this.UnitField;
            }
            set {
                this.UnitField = value;
            }
        }
    }
}
