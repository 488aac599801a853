namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    
    
    public partial class Structs : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.availProdTypes", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct availProdTypes : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int CountField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int ProductTypeIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int Count {
                get {
                    return this.CountField;
                }
                set {
                    this.CountField = value;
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
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.BillingAccountDetails", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct BillingAccountDetails : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal BalanceField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int IDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool IsAllInvoicedField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool IsContactField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal Balance {
                get {
                    return this.BalanceField;
                }
                set {
                    this.BalanceField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsAllInvoiced {
                get {
                    return this.IsAllInvoicedField;
                }
                set {
                    this.IsAllInvoicedField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsContact {
                get {
                    return this.IsContactField;
                }
                set {
                    this.IsContactField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.cashFlowReportRow", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct cashFlowReportRow : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal CommPaidField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal CommWriteOffField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal DepRecField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal PayRecField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.Collections.Generic.List<JalvaVel.LordaliaWCF.Structs.expenseType> RefundsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal RetainedTipsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.Collections.Generic.List<JalvaVel.LordaliaWCF.Structs.expenseType> TipsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal UnpaidTipsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string accountField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int accountIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime arriveField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime departField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string descriptionField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string guestField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int reservationIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal CommPaid {
                get {
                    return this.CommPaidField;
                }
                set {
                    this.CommPaidField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal CommWriteOff {
                get {
                    return this.CommWriteOffField;
                }
                set {
                    this.CommWriteOffField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal DepRec {
                get {
                    return this.DepRecField;
                }
                set {
                    this.DepRecField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal PayRec {
                get {
                    return this.PayRecField;
                }
                set {
                    this.PayRecField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<JalvaVel.LordaliaWCF.Structs.expenseType> Refunds {
                get {
                    return this.RefundsField;
                }
                set {
                    this.RefundsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal RetainedTips {
                get {
                    return this.RetainedTipsField;
                }
                set {
                    this.RetainedTipsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<JalvaVel.LordaliaWCF.Structs.expenseType> Tips {
                get {
                    return this.TipsField;
                }
                set {
                    this.TipsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal UnpaidTips {
                get {
                    return this.UnpaidTipsField;
                }
                set {
                    this.UnpaidTipsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string account {
                get {
                    return this.accountField;
                }
                set {
                    this.accountField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int accountID {
                get {
                    return this.accountIDField;
                }
                set {
                    this.accountIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime arrive {
                get {
                    return this.arriveField;
                }
                set {
                    this.arriveField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime depart {
                get {
                    return this.departField;
                }
                set {
                    this.departField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string description {
                get {
                    return this.descriptionField;
                }
                set {
                    this.descriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string guest {
                get {
                    return this.guestField;
                }
                set {
                    this.guestField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int reservationID {
                get {
                    return this.reservationIDField;
                }
                set {
                    this.reservationIDField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.expenseType", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct expenseType : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal amountField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int expTypeIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal amount {
                get {
                    return this.amountField;
                }
                set {
                    this.amountField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int expTypeID {
                get {
                    return this.expTypeIDField;
                }
                set {
                    this.expTypeIDField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.CommFixTax", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct CommFixTax : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mAccountIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mAmountField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mCommentsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mTransactionIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mAccountID {
                get {
                    return this.mAccountIDField;
                }
                set {
                    this.mAccountIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mAmount {
                get {
                    return this.mAmountField;
                }
                set {
                    this.mAmountField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mComments {
                get {
                    return this.mCommentsField;
                }
                set {
                    this.mCommentsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mTransactionID {
                get {
                    return this.mTransactionIDField;
                }
                set {
                    this.mTransactionIDField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.ContextMenuItems", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct ContextMenuItems : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mAccountTypeIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool mIsBookByField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mNameField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mAccountTypeID {
                get {
                    return this.mAccountTypeIDField;
                }
                set {
                    this.mAccountTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mIsBookBy {
                get {
                    return this.mIsBookByField;
                }
                set {
                    this.mIsBookByField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mName {
                get {
                    return this.mNameField;
                }
                set {
                    this.mNameField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.Criteria", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct Criteria : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mAccountIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mFirstNameField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mFromDateField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mInvoiceIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mLastNameField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool mOnDateField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mReservationIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mToDateField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mAccountID {
                get {
                    return this.mAccountIDField;
                }
                set {
                    this.mAccountIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mFirstName {
                get {
                    return this.mFirstNameField;
                }
                set {
                    this.mFirstNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mFromDate {
                get {
                    return this.mFromDateField;
                }
                set {
                    this.mFromDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mInvoiceID {
                get {
                    return this.mInvoiceIDField;
                }
                set {
                    this.mInvoiceIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mLastName {
                get {
                    return this.mLastNameField;
                }
                set {
                    this.mLastNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mOnDate {
                get {
                    return this.mOnDateField;
                }
                set {
                    this.mOnDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mReservationID {
                get {
                    return this.mReservationIDField;
                }
                set {
                    this.mReservationIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mToDate {
                get {
                    return this.mToDateField;
                }
                set {
                    this.mToDateField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.DateComboStruct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct DateComboStruct : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime DateField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime Date {
                get {
                    return this.DateField;
                }
                set {
                    this.DateField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.dateStruct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct dateStruct : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool mIsValidField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool mLinkDaysField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mMonthField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mYearField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mIsValid {
                get {
                    return this.mIsValidField;
                }
                set {
                    this.mIsValidField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mLinkDays {
                get {
                    return this.mLinkDaysField;
                }
                set {
                    this.mLinkDaysField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mMonth {
                get {
                    return this.mMonthField;
                }
                set {
                    this.mMonthField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mYear {
                get {
                    return this.mYearField;
                }
                set {
                    this.mYearField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.DebtorAgeing", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct DebtorAgeing : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string ContactDisplayTextField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.Collections.Generic.List<string> InvoiceIDsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.Collections.Generic.List<string> ReservationIDsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int accountIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int accountTypeIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime arrivalField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal balanceField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string commentsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int contactIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal currentField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal days120Field;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal days30Field;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal days60Field;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal days7Field;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal days90Field;
            
            [System.Runtime.Serialization.OptionalField()]
            private string debtorNameField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string groupNameField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int reservationIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ContactDisplayText {
                get {
                    return this.ContactDisplayTextField;
                }
                set {
                    this.ContactDisplayTextField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<string> InvoiceIDs {
                get {
                    return this.InvoiceIDsField;
                }
                set {
                    this.InvoiceIDsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<string> ReservationIDs {
                get {
                    return this.ReservationIDsField;
                }
                set {
                    this.ReservationIDsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int accountID {
                get {
                    return this.accountIDField;
                }
                set {
                    this.accountIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int accountTypeID {
                get {
                    return this.accountTypeIDField;
                }
                set {
                    this.accountTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime arrival {
                get {
                    return this.arrivalField;
                }
                set {
                    this.arrivalField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal balance {
                get {
                    return this.balanceField;
                }
                set {
                    this.balanceField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string comments {
                get {
                    return this.commentsField;
                }
                set {
                    this.commentsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int contactID {
                get {
                    return this.contactIDField;
                }
                set {
                    this.contactIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal current {
                get {
                    return this.currentField;
                }
                set {
                    this.currentField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal days120 {
                get {
                    return this.days120Field;
                }
                set {
                    this.days120Field = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal days30 {
                get {
                    return this.days30Field;
                }
                set {
                    this.days30Field = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal days60 {
                get {
                    return this.days60Field;
                }
                set {
                    this.days60Field = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal days7 {
                get {
                    return this.days7Field;
                }
                set {
                    this.days7Field = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal days90 {
                get {
                    return this.days90Field;
                }
                set {
                    this.days90Field = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string debtorName {
                get {
                    return this.debtorNameField;
                }
                set {
                    this.debtorNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string groupName {
                get {
                    return this.groupNameField;
                }
                set {
                    this.groupNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int reservationID {
                get {
                    return this.reservationIDField;
                }
                set {
                    this.reservationIDField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.DebtorCommTrans", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct DebtorCommTrans : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mAmountField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mDateField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mDatePaidField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mDescriptionField;
            
            [System.Runtime.Serialization.OptionalField()]
            private bool mIsPaidField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mAmount {
                get {
                    return this.mAmountField;
                }
                set {
                    this.mAmountField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mDate {
                get {
                    return this.mDateField;
                }
                set {
                    this.mDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mDatePaid {
                get {
                    return this.mDatePaidField;
                }
                set {
                    this.mDatePaidField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mDescription {
                get {
                    return this.mDescriptionField;
                }
                set {
                    this.mDescriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mIsPaid {
                get {
                    return this.mIsPaidField;
                }
                set {
                    this.mIsPaidField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.DebtorInvoice", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct DebtorInvoice : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal balanceField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mArrivalDateField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mChargesField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mCreditNoteTransIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mDateField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mDateDepartureField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mDescriptionField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mExpensesField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mGuestNameField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mInvoiceIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mPayRespField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mPaymentsField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mReservationIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mTotalField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mVoucherField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal balance {
                get {
                    return this.balanceField;
                }
                set {
                    this.balanceField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mArrivalDate {
                get {
                    return this.mArrivalDateField;
                }
                set {
                    this.mArrivalDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mCharges {
                get {
                    return this.mChargesField;
                }
                set {
                    this.mChargesField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mCreditNoteTransID {
                get {
                    return this.mCreditNoteTransIDField;
                }
                set {
                    this.mCreditNoteTransIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mDate {
                get {
                    return this.mDateField;
                }
                set {
                    this.mDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mDateDeparture {
                get {
                    return this.mDateDepartureField;
                }
                set {
                    this.mDateDepartureField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mDescription {
                get {
                    return this.mDescriptionField;
                }
                set {
                    this.mDescriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mExpenses {
                get {
                    return this.mExpensesField;
                }
                set {
                    this.mExpensesField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mGuestName {
                get {
                    return this.mGuestNameField;
                }
                set {
                    this.mGuestNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mInvoiceID {
                get {
                    return this.mInvoiceIDField;
                }
                set {
                    this.mInvoiceIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mPayResp {
                get {
                    return this.mPayRespField;
                }
                set {
                    this.mPayRespField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mPayments {
                get {
                    return this.mPaymentsField;
                }
                set {
                    this.mPaymentsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mReservationID {
                get {
                    return this.mReservationIDField;
                }
                set {
                    this.mReservationIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mTotal {
                get {
                    return this.mTotalField;
                }
                set {
                    this.mTotalField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mVoucher {
                get {
                    return this.mVoucherField;
                }
                set {
                    this.mVoucherField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Serializable()]
        [System.Runtime.Serialization.DataContractAttribute(Name="Structs.DebtorInvoices", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public partial struct DebtorInvoices : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerialized()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mAccountIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mAmountField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mCommissionField;
            
            [System.Runtime.Serialization.OptionalField()]
            private System.DateTime mDateField;
            
            [System.Runtime.Serialization.OptionalField()]
            private string mDescriptionField;
            
            [System.Runtime.Serialization.OptionalField()]
            private int mInvoiceIDField;
            
            [System.Runtime.Serialization.OptionalField()]
            private decimal mPaymentsField;
        }
    }
}
