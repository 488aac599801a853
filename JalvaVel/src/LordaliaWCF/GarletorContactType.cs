namespace JalvaVel.LordaliaWCF
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GarletorContactType", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class GarletorContactType : BelraBex.SdlLookupElement {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DataFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisplayFlagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasAddressDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasCommHistDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasEmployeeDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasFamilyDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasGeneralDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasInterestDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasProfileDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool hasTasksDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool mustDisplayField;
        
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
        public string ContactTypeName {
            get {
                return this.ContactTypeNameField;
            }
            set {
                this.ContactTypeNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DataFlag {
            get {
                return this.DataFlagField;
            }
            set {
                this.DataFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplayFlag {
            get {
                return this.DisplayFlagField;
            }
            set {
                this.DisplayFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasAddressData {
            get {
                return this.hasAddressDataField;
            }
            set {
                this.hasAddressDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasCommHistData {
            get {
                return this.hasCommHistDataField;
            }
            set {
                this.hasCommHistDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasEmployeeData {
            get {
                return this.hasEmployeeDataField;
            }
            set {
                this.hasEmployeeDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasFamilyData {
            get {
                return this.hasFamilyDataField;
            }
            set {
                this.hasFamilyDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasGeneralData {
            get {
                return this.hasGeneralDataField;
            }
            set {
                this.hasGeneralDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasInterestData {
            get {
                return this.hasInterestDataField;
            }
            set {
                this.hasInterestDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasProfileData {
            get {
                return this.hasProfileDataField;
            }
            set {
                this.hasProfileDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool hasTasksData {
            get {
                return this.hasTasksDataField;
            }
            set {
                this.hasTasksDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool mustDisplay {
            get {
                return this.mustDisplayField;
            }
            set {
                this.mustDisplayField = value;
            }
        }
    }
}
