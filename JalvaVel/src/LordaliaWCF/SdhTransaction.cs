namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhTransaction", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SdhTransaction : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivitarBasketTokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivitarBookingTokenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivitarIntegratorReferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short AdultsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AmountInclLeviesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime BankDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BarcodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CRSChargeNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CRSPaymentNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CRS_DateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CRS_TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CancelTransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CashChangeAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CashUpNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChangeByUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChangeReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChangeTransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChargedByUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short Child1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short Child2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short Child3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CommTransIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CommissionPaidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfResIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsumedIndicatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContactIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CostPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreditCardReferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreditNoteIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreditNote_InvoiceIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateChangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateEffectiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ESDVerificationCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ExpenseTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ExportDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ForexAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ForexCurrencyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ForexExchangeRateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ForexSymbolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FromSplitField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasBeenPlatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvRecpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvoiceIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InvoicedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCancelledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCashSaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDepositField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsExpenseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsIncomeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLongStayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsOpenBalanceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPOSDoubleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPOSPrintedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPrePaidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsQouteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsStockProcessedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsTransferredField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LevyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LevyRateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LevySource_TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<SdhTransaction> LevyTransField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MainCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MainSubCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MealCategoryTimeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ModifierExpenseTranIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ModifierRuleIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Modifier_TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MonthEndIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OriginalAccountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OriginalReservationIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Originator_UserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string POSCommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int POSRateRuleIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int POSRateRuleLinkIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string POSReceiptField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int POSRevenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string POSTerminalIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PackageIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Pastel_ExportIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PaymentDeviceIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PaymentTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PayoutReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PosRateRuleAppliedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PosRuleCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PosTabIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProcessMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BelraBex.Enums.ProductTypeTypes ProductTypeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal PromotionalValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short QuantityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateNameIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReceiptIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RecipeCredit_TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> RecipeExclusionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal RefundAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RefundCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime RefundDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RefundIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RefundUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReservationIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RetainedCreditSource_TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ReturnedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReturnedReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BelraBex.Enums.ReturnedTypes ReturnedTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Reversed_CashUpNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Reversed_MonthEndIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Reversed_SalesReconIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Room_ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SalesDepartmentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SalesReconIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SavedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool StockExcludedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool StockUpdatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StorageAreaIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal Tax1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Tax1IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Tax1PercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaxLabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TerminalIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TipPaidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TipPaid_TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Tip_AccountIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Tip_UserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TomsaTransIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TransactionIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BelraBex.Enums.TransactionTypes TransactionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal UnitPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ValueChangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WriteOff_InvoiceIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZapperIDField;
        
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
        public string ActivitarBasketToken {
            get {
                return this.ActivitarBasketTokenField;
            }
            set {
                this.ActivitarBasketTokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActivitarBookingToken {
            get {
                return this.ActivitarBookingTokenField;
            }
            set {
                this.ActivitarBookingTokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActivitarIntegratorReference {
            get {
                return this.ActivitarIntegratorReferenceField;
            }
            set {
                this.ActivitarIntegratorReferenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Adults {
            get {
                return this.AdultsField;
            }
            set {
                this.AdultsField = value;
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
        public decimal AmountInclLevies {
            get {
                return this.AmountInclLeviesField;
            }
            set {
                this.AmountInclLeviesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BankDate {
            get {
                return this.BankDateField;
            }
            set {
                this.BankDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Barcode {
            get {
                return this.BarcodeField;
            }
            set {
                this.BarcodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CRSChargeNo {
            get {
                return this.CRSChargeNoField;
            }
            set {
                this.CRSChargeNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CRSPaymentNo {
            get {
                return this.CRSPaymentNoField;
            }
            set {
                this.CRSPaymentNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CRS_DateCreated {
            get {
                return this.CRS_DateCreatedField;
            }
            set {
                this.CRS_DateCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CRS_TransactionID {
            get {
                return this.CRS_TransactionIDField;
            }
            set {
                this.CRS_TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CancelTransactionID {
            get {
                return this.CancelTransactionIDField;
            }
            set {
                this.CancelTransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CashChangeAmount {
            get {
                return this.CashChangeAmountField;
            }
            set {
                this.CashChangeAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CashUpNumber {
            get {
                return this.CashUpNumberField;
            }
            set {
                this.CashUpNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CategoryID {
            get {
                return this.CategoryIDField;
            }
            set {
                this.CategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ChangeByUserID {
            get {
                return this.ChangeByUserIDField;
            }
            set {
                this.ChangeByUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChangeReason {
            get {
                return this.ChangeReasonField;
            }
            set {
                this.ChangeReasonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ChangeTransactionID {
            get {
                return this.ChangeTransactionIDField;
            }
            set {
                this.ChangeTransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ChargedByUserID {
            get {
                return this.ChargedByUserIDField;
            }
            set {
                this.ChargedByUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Child1 {
            get {
                return this.Child1Field;
            }
            set {
                this.Child1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Child2 {
            get {
                return this.Child2Field;
            }
            set {
                this.Child2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Child3 {
            get {
                return this.Child3Field;
            }
            set {
                this.Child3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CommTransID {
            get {
                return this.CommTransIDField;
            }
            set {
                this.CommTransIDField = value;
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
        public bool CommissionPaid {
            get {
                return this.CommissionPaidField;
            }
            set {
                this.CommissionPaidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfResID {
            get {
                return this.ConfResIDField;
            }
            set {
                this.ConfResIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConsumedIndicator {
            get {
                return this.ConsumedIndicatorField;
            }
            set {
                this.ConsumedIndicatorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContactID {
            get {
                return this.ContactIDField;
            }
            set {
                this.ContactIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CostPrice {
            get {
                return this.CostPriceField;
            }
            set {
                this.CostPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreditCardReference {
            get {
                return this.CreditCardReferenceField;
            }
            set {
                this.CreditCardReferenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CreditNoteID {
            get {
                return this.CreditNoteIDField;
            }
            set {
                this.CreditNoteIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CreditNote_InvoiceID {
            get {
                return this.CreditNote_InvoiceIDField;
            }
            set {
                this.CreditNote_InvoiceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateChanged {
            get {
                return this.DateChangedField;
            }
            set {
                this.DateChangedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateCreated {
            get {
                return this.DateCreatedField;
            }
            set {
                this.DateCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateEffective {
            get {
                return this.DateEffectiveField;
            }
            set {
                this.DateEffectiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ESDVerificationCode {
            get {
                return this.ESDVerificationCodeField;
            }
            set {
                this.ESDVerificationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExpenseTypeID {
            get {
                return this.ExpenseTypeIDField;
            }
            set {
                this.ExpenseTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ExportDate {
            get {
                return this.ExportDateField;
            }
            set {
                this.ExportDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ForexAmount {
            get {
                return this.ForexAmountField;
            }
            set {
                this.ForexAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ForexCurrencyID {
            get {
                return this.ForexCurrencyIDField;
            }
            set {
                this.ForexCurrencyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ForexExchangeRate {
            get {
                return this.ForexExchangeRateField;
            }
            set {
                this.ForexExchangeRateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ForexSymbol {
            get {
                return this.ForexSymbolField;
            }
            set {
                this.ForexSymbolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FromSplit {
            get {
                return this.FromSplitField;
            }
            set {
                this.FromSplitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasBeenPlated {
            get {
                return this.HasBeenPlatedField;
            }
            set {
                this.HasBeenPlatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvRecp {
            get {
                return this.InvRecpField;
            }
            set {
                this.InvRecpField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvoiceID {
            get {
                return this.InvoiceIDField;
            }
            set {
                this.InvoiceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Invoiced {
            get {
                return this.InvoicedField;
            }
            set {
                this.InvoicedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCancelled {
            get {
                return this.IsCancelledField;
            }
            set {
                this.IsCancelledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCashSale {
            get {
                return this.IsCashSaleField;
            }
            set {
                this.IsCashSaleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDeposit {
            get {
                return this.IsDepositField;
            }
            set {
                this.IsDepositField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsExpense {
            get {
                return this.IsExpenseField;
            }
            set {
                this.IsExpenseField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsIncome {
            get {
                return this.IsIncomeField;
            }
            set {
                this.IsIncomeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsLongStay {
            get {
                return this.IsLongStayField;
            }
            set {
                this.IsLongStayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsOpenBalance {
            get {
                return this.IsOpenBalanceField;
            }
            set {
                this.IsOpenBalanceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPOSDouble {
            get {
                return this.IsPOSDoubleField;
            }
            set {
                this.IsPOSDoubleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPOSPrinted {
            get {
                return this.IsPOSPrintedField;
            }
            set {
                this.IsPOSPrintedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPrePaid {
            get {
                return this.IsPrePaidField;
            }
            set {
                this.IsPrePaidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsQoute {
            get {
                return this.IsQouteField;
            }
            set {
                this.IsQouteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsStockProcessed {
            get {
                return this.IsStockProcessedField;
            }
            set {
                this.IsStockProcessedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTransferred {
            get {
                return this.IsTransferredField;
            }
            set {
                this.IsTransferredField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LevyID {
            get {
                return this.LevyIDField;
            }
            set {
                this.LevyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LevyRateType {
            get {
                return this.LevyRateTypeField;
            }
            set {
                this.LevyRateTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LevySource_TransactionID {
            get {
                return this.LevySource_TransactionIDField;
            }
            set {
                this.LevySource_TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<SdhTransaction> LevyTrans {
            get {
                return this.LevyTransField;
            }
            set {
                this.LevyTransField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MainCategoryID {
            get {
                return this.MainCategoryIDField;
            }
            set {
                this.MainCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MainSubCategoryID {
            get {
                return this.MainSubCategoryIDField;
            }
            set {
                this.MainSubCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MealCategoryTimeID {
            get {
                return this.MealCategoryTimeIDField;
            }
            set {
                this.MealCategoryTimeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ModifierExpenseTranID {
            get {
                return this.ModifierExpenseTranIDField;
            }
            set {
                this.ModifierExpenseTranIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ModifierRuleID {
            get {
                return this.ModifierRuleIDField;
            }
            set {
                this.ModifierRuleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Modifier_TransactionID {
            get {
                return this.Modifier_TransactionIDField;
            }
            set {
                this.Modifier_TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MonthEndID {
            get {
                return this.MonthEndIDField;
            }
            set {
                this.MonthEndIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OriginalAccountID {
            get {
                return this.OriginalAccountIDField;
            }
            set {
                this.OriginalAccountIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OriginalReservationID {
            get {
                return this.OriginalReservationIDField;
            }
            set {
                this.OriginalReservationIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Originator_UserID {
            get {
                return this.Originator_UserIDField;
            }
            set {
                this.Originator_UserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string POSComment {
            get {
                return this.POSCommentField;
            }
            set {
                this.POSCommentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int POSRateRuleID {
            get {
                return this.POSRateRuleIDField;
            }
            set {
                this.POSRateRuleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int POSRateRuleLinkID {
            get {
                return this.POSRateRuleLinkIDField;
            }
            set {
                this.POSRateRuleLinkIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string POSReceipt {
            get {
                return this.POSReceiptField;
            }
            set {
                this.POSReceiptField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int POSRevenueID {
            get {
                return this.POSRevenueIDField;
            }
            set {
                this.POSRevenueIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string POSTerminalID {
            get {
                return this.POSTerminalIDField;
            }
            set {
                this.POSTerminalIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PackageID {
            get {
                return this.PackageIDField;
            }
            set {
                this.PackageIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Pastel_ExportID {
            get {
                return this.Pastel_ExportIDField;
            }
            set {
                this.Pastel_ExportIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PaymentDeviceID {
            get {
                return this.PaymentDeviceIDField;
            }
            set {
                this.PaymentDeviceIDField = value;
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
        public string PayoutReason {
            get {
                return this.PayoutReasonField;
            }
            set {
                this.PayoutReasonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PosRateRuleApplied {
            get {
                return this.PosRateRuleAppliedField;
            }
            set {
                this.PosRateRuleAppliedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PosRuleCategoryID {
            get {
                return this.PosRuleCategoryIDField;
            }
            set {
                this.PosRuleCategoryIDField = value;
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
        public string ProcessMessage {
            get {
                return this.ProcessMessageField;
            }
            set {
                this.ProcessMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductID {
            get {
                return this.ProductIDField;
            }
            set {
                this.ProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BelraBex.Enums.ProductTypeTypes ProductTypeType {
            get {
                return this.ProductTypeTypeField;
            }
            set {
                this.ProductTypeTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PromotionalValue {
            get {
                return this.PromotionalValueField;
            }
            set {
                this.PromotionalValueField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Quantity {
            get {
                return this.QuantityField;
            }
            set {
                this.QuantityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID {
            get {
                return this.RateNameIDField;
            }
            set {
                this.RateNameIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RateType {
            get {
                return this.RateTypeField;
            }
            set {
                this.RateTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReceiptID {
            get {
                return this.ReceiptIDField;
            }
            set {
                this.ReceiptIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecipeCredit_TransactionID {
            get {
                return this.RecipeCredit_TransactionIDField;
            }
            set {
                this.RecipeCredit_TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> RecipeExclusions {
            get {
                return this.RecipeExclusionsField;
            }
            set {
                this.RecipeExclusionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal RefundAmount {
            get {
                return this.RefundAmountField;
            }
            set {
                this.RefundAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RefundComments {
            get {
                return this.RefundCommentsField;
            }
            set {
                this.RefundCommentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime RefundDate {
            get {
                return this.RefundDateField;
            }
            set {
                this.RefundDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RefundID {
            get {
                return this.RefundIDField;
            }
            set {
                this.RefundIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RefundUserID {
            get {
                return this.RefundUserIDField;
            }
            set {
                this.RefundUserIDField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RetainedCreditSource_TransactionID {
            get {
                return this.RetainedCreditSource_TransactionIDField;
            }
            set {
                this.RetainedCreditSource_TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ReturnedDate {
            get {
                return this.ReturnedDateField;
            }
            set {
                this.ReturnedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReturnedReason {
            get {
                return this.ReturnedReasonField;
            }
            set {
                this.ReturnedReasonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BelraBex.Enums.ReturnedTypes ReturnedType {
            get {
                return this.ReturnedTypeField;
            }
            set {
                this.ReturnedTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reversed_CashUpNumber {
            get {
                return this.Reversed_CashUpNumberField;
            }
            set {
                this.Reversed_CashUpNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reversed_MonthEndID {
            get {
                return this.Reversed_MonthEndIDField;
            }
            set {
                this.Reversed_MonthEndIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reversed_SalesReconID {
            get {
                return this.Reversed_SalesReconIDField;
            }
            set {
                this.Reversed_SalesReconIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Room_ProductID {
            get {
                return this.Room_ProductIDField;
            }
            set {
                this.Room_ProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SalesDepartmentID {
            get {
                return this.SalesDepartmentIDField;
            }
            set {
                this.SalesDepartmentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SalesReconID {
            get {
                return this.SalesReconIDField;
            }
            set {
                this.SalesReconIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Saved {
            get {
                return this.SavedField;
            }
            set {
                this.SavedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool StockExcluded {
            get {
                return this.StockExcludedField;
            }
            set {
                this.StockExcludedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool StockUpdated {
            get {
                return this.StockUpdatedField;
            }
            set {
                this.StockUpdatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StorageAreaID {
            get {
                return this.StorageAreaIDField;
            }
            set {
                this.StorageAreaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubCategoryID {
            get {
                return this.SubCategoryIDField;
            }
            set {
                this.SubCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Tax1 {
            get {
                return this.Tax1Field;
            }
            set {
                this.Tax1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Tax1ID {
            get {
                return this.Tax1IDField;
            }
            set {
                this.Tax1IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Tax1Perc {
            get {
                return this.Tax1PercField;
            }
            set {
                this.Tax1PercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxLabel {
            get {
                return this.TaxLabelField;
            }
            set {
                this.TaxLabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TerminalID {
            get {
                return this.TerminalIDField;
            }
            set {
                this.TerminalIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TipPaid {
            get {
                return this.TipPaidField;
            }
            set {
                this.TipPaidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TipPaid_TransactionID {
            get {
                return this.TipPaid_TransactionIDField;
            }
            set {
                this.TipPaid_TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Tip_AccountID {
            get {
                return this.Tip_AccountIDField;
            }
            set {
                this.Tip_AccountIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Tip_UserID {
            get {
                return this.Tip_UserIDField;
            }
            set {
                this.Tip_UserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TomsaTransID {
            get {
                return this.TomsaTransIDField;
            }
            set {
                this.TomsaTransIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TransactionID {
            get {
                return this.TransactionIDField;
            }
            set {
                this.TransactionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BelraBex.Enums.TransactionTypes TransactionType {
            get {
                return this.TransactionTypeField;
            }
            set {
                this.TransactionTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal UnitPrice {
            get {
                return this.UnitPriceField;
            }
            set {
                this.UnitPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserID {
            get {
                return this.UserIDField;
            }
            set {
                this.UserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ValueChanged {
            get {
                return this.ValueChangedField;
            }
            set {
                this.ValueChangedField = value;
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
        public int WriteOff_InvoiceID {
            get {
                return this.WriteOff_InvoiceIDField;
            }
            set {
                this.WriteOff_InvoiceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ZapperID {
            get {
                return this.ZapperIDField;
            }
            set {
                this.ZapperIDField = value;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name = "SdhTransaction.UpdateType", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public enum UpdateType : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Folio = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Product = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            PaymentType = 2,
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="SdhTransaction.sTransDispInfo", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        [System.SerializableAttribute()]
        public struct sTransDispInfo : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mAccountIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mAllocatedField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal mAmountField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime mBankDateField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mBankDateLongField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mBankDateShortField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mCategoryIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mContactIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime mDateCaptureField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mDateCaptureLongField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mDateCaptureShortField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.DateTime mDateEffectiveField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mDateEffectiveLongField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mDateEffectiveShortField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mDescriptionField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mExpenseTypeIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mInvoiceField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mIsNonAccomField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal mLeviesField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mLevyIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<int> mLevyIDsField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal mLevyTaxesField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mNameField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mOriginalReservationIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mPackageIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mPaymentTypeIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mProductIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private short mQuantityField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mRateNameIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mReceiptField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mReservationIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mRoomField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mSubCategoryIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal mTaxField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mTerminalIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mTransactionIDField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<SdhTransaction> mTransactsField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private decimal mUnitPriceField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mUserField;
            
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
            public string mAllocated {
                get {
                    return this.mAllocatedField;
                }
                set {
                    this.mAllocatedField = value;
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
            public System.DateTime mBankDate {
                get {
                    return this.mBankDateField;
                }
                set {
                    this.mBankDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mBankDateLong {
                get {
                    return this.mBankDateLongField;
                }
                set {
                    this.mBankDateLongField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mBankDateShort {
                get {
                    return this.mBankDateShortField;
                }
                set {
                    this.mBankDateShortField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mCategoryID {
                get {
                    return this.mCategoryIDField;
                }
                set {
                    this.mCategoryIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mContactID {
                get {
                    return this.mContactIDField;
                }
                set {
                    this.mContactIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mDateCapture {
                get {
                    return this.mDateCaptureField;
                }
                set {
                    this.mDateCaptureField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mDateCaptureLong {
                get {
                    return this.mDateCaptureLongField;
                }
                set {
                    this.mDateCaptureLongField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mDateCaptureShort {
                get {
                    return this.mDateCaptureShortField;
                }
                set {
                    this.mDateCaptureShortField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime mDateEffective {
                get {
                    return this.mDateEffectiveField;
                }
                set {
                    this.mDateEffectiveField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mDateEffectiveLong {
                get {
                    return this.mDateEffectiveLongField;
                }
                set {
                    this.mDateEffectiveLongField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mDateEffectiveShort {
                get {
                    return this.mDateEffectiveShortField;
                }
                set {
                    this.mDateEffectiveShortField = value;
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
            public int mExpenseTypeID {
                get {
                    return this.mExpenseTypeIDField;
                }
                set {
                    this.mExpenseTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mInvoice {
                get {
                    return this.mInvoiceField;
                }
                set {
                    this.mInvoiceField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mIsNonAccom {
                get {
                    return this.mIsNonAccomField;
                }
                set {
                    this.mIsNonAccomField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mLevies {
                get {
                    return this.mLeviesField;
                }
                set {
                    this.mLeviesField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mLevyID {
                get {
                    return this.mLevyIDField;
                }
                set {
                    this.mLevyIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<int> mLevyIDs {
                get {
                    return this.mLevyIDsField;
                }
                set {
                    this.mLevyIDsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mLevyTaxes {
                get {
                    return this.mLevyTaxesField;
                }
                set {
                    this.mLevyTaxesField = value;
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
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mOriginalReservationID {
                get {
                    return this.mOriginalReservationIDField;
                }
                set {
                    this.mOriginalReservationIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mPackageID {
                get {
                    return this.mPackageIDField;
                }
                set {
                    this.mPackageIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mPaymentTypeID {
                get {
                    return this.mPaymentTypeIDField;
                }
                set {
                    this.mPaymentTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mProductID {
                get {
                    return this.mProductIDField;
                }
                set {
                    this.mProductIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public short mQuantity {
                get {
                    return this.mQuantityField;
                }
                set {
                    this.mQuantityField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mRateNameID {
                get {
                    return this.mRateNameIDField;
                }
                set {
                    this.mRateNameIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mReceipt {
                get {
                    return this.mReceiptField;
                }
                set {
                    this.mReceiptField = value;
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
            public string mRoom {
                get {
                    return this.mRoomField;
                }
                set {
                    this.mRoomField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mSubCategoryID {
                get {
                    return this.mSubCategoryIDField;
                }
                set {
                    this.mSubCategoryIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mTax {
                get {
                    return this.mTaxField;
                }
                set {
                    this.mTaxField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mTerminalID {
                get {
                    return this.mTerminalIDField;
                }
                set {
                    this.mTerminalIDField = value;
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
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<SdhTransaction> mTransacts {
                get {
                    return this.mTransactsField;
                }
                set {
                    this.mTransactsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public decimal mUnitPrice {
                get {
                    return this.mUnitPriceField;
                }
                set {
                    this.mUnitPriceField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mUser {
                get {
                    return this.mUserField;
                }
                set {
                    this.mUserField = value;
                }
            }
        }
    }
}
