namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhDebtor", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdhDebtor : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorCommTrans> DebtorCommisionsPaidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorTrans> DebtorExpensesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorInvoice> DebtorInvoicesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorTrans> DebtorPaymentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorTrans> DebtorTransactionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.ResTrans> DepositTransField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorTrans> InvoiceRefundsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorTrans> PaymentAllocationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Structs.DebtorTrans> PaymentRefundsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReservationIDField;
        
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
        public int AccountID {
            get {
                return this.AccountIDField;
            }
            set {
                this.AccountIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorCommTrans> DebtorCommisionsPaid {
            get {
                return this.DebtorCommisionsPaidField;
            }
            set {
                this.DebtorCommisionsPaidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorTrans> DebtorExpenses {
            get {
                return this.DebtorExpensesField;
            }
            set {
                this.DebtorExpensesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorInvoice> DebtorInvoices {
            get {
                return this.DebtorInvoicesField;
            }
            set {
                this.DebtorInvoicesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorTrans> DebtorPayments {
            get {
                return this.DebtorPaymentsField;
            }
            set {
                this.DebtorPaymentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorTrans> DebtorTransactions {
            get {
                return this.DebtorTransactionsField;
            }
            set {
                this.DebtorTransactionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.ResTrans> DepositTrans {
            get {
                return this.DepositTransField;
            }
            set {
                this.DepositTransField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorTrans> InvoiceRefunds {
            get {
                return this.InvoiceRefundsField;
            }
            set {
                this.InvoiceRefundsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorTrans> PaymentAllocations {
            get {
                return this.PaymentAllocationsField;
            }
            set {
                this.PaymentAllocationsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Structs.DebtorTrans> PaymentRefunds {
            get {
                return this.PaymentRefundsField;
            }
            set {
                this.PaymentRefundsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReservationID {
            get {
                return this.ReservationIDField;
            }
            set {
                this.ReservationIDField = value;
            }
        }
    }
}
