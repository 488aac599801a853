namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhAccReceivable", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdhAccReceivable : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ARTranIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.mAgeing> DebtorAgeingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.Debtors> DebtorIDsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DebtorTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal GuestAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PayTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ResTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.GuestAgeing> ReservationAgeingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TranIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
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
        public int ARTranID {
            get {
                return this.ARTranIDField;
            }
            set {
                this.ARTranIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccID {
            get {
                return this.AccIDField;
            }
            set {
                this.AccIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount {
            get {
                return this.AmountField;
            }
            set {
                this.AmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comments {
            get {
                return this.CommentsField;
            }
            set {
                this.CommentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.mAgeing> DebtorAgeing {
            get {
                return this.DebtorAgeingField;
            }
            set {
                this.DebtorAgeingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.Debtors> DebtorIDs {
            get {
                return this.DebtorIDsField;
            }
            set {
                this.DebtorIDsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DebtorTotal {
            get {
                return this.DebtorTotalField;
            }
            set {
                this.DebtorTotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal GuestAmount {
            get {
                return this.GuestAmountField;
            }
            set {
                this.GuestAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvID {
            get {
                return this.InvIDField;
            }
            set {
                this.InvIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PayTypeID {
            get {
                return this.PayTypeIDField;
            }
            set {
                this.PayTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ResTotal {
            get {
                return this.ResTotalField;
            }
            set {
                this.ResTotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.GuestAgeing> ReservationAgeing {
            get {
                return this.ReservationAgeingField;
            }
            set {
                this.ReservationAgeingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TranID {
            get {
                return this.TranIDField;
            }
            set {
                this.TranIDField = value;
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
    }
}
