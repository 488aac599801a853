using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using Everlytic.AppMonitoring;
using Everlytic.WebDataAccess;
using FC.Logic;
using FC.Core;
using System.Dynamic;

namespace JalvaVel.LordaliaWCF
{
    public partial class Structs : object, IExtensibleDataObject {
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.GoodsReturnDetailsStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct GoodsReturnDetailsStruct : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int GoodsIDField;
            
            [OptionalFieldAttribute()]
            private int MeasurementIDField;
            
            [OptionalFieldAttribute()]
            private string OrderNumberField;
            
            [OptionalFieldAttribute()]
            private int ProductIDField;
            
            [OptionalFieldAttribute()]
            private int StorageAreaIDField;
            
            [OptionalFieldAttribute()]
            private double TaxPercentageField;
            
            [OptionalFieldAttribute()]
            private decimal TotalGoodsOnHandField;
            
            [OptionalFieldAttribute()]
            private decimal UnitPriceField;
            
            [OptionalFieldAttribute()]
            private decimal UnitsReturnedField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int GoodsID {
                get {
                    return this.GoodsIDField;
                }
                set {
                    this.GoodsIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int MeasurementID {
                get {
                    return this.MeasurementIDField;
                }
                set {
                    this.MeasurementIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string OrderNumber {
                get {
                    return this.OrderNumberField;
                }
                set {
                    this.OrderNumberField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ProductID {
                get {
                    return this.ProductIDField;
                }
                set {
                    this.ProductIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int StorageAreaID {
                get {
                    return this.StorageAreaIDField;
                }
                set {
                    this.StorageAreaIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public double TaxPercentage {
                get {
                    return this.TaxPercentageField;
                }
                set {
                    this.TaxPercentageField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal TotalGoodsOnHand {
                get {
                    return this.TotalGoodsOnHandField;
                }
                set {
                    this.TotalGoodsOnHandField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal UnitPrice {
                get {
                    return this.UnitPriceField;
                }
                set {
                    this.UnitPriceField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal UnitsReturned {
                get {
                    return this.UnitsReturnedField;
                }
                set {
                    this.UnitsReturnedField = value;
                }
            }
        }
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.UnitsInStorageAreaStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public class UnitsInStorageAreaStruct : object, IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int StorageAreaIDField;
            
            [OptionalFieldAttribute()]
            private decimal UnitsOnHandField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int StorageAreaID {
                get {
                    return this.StorageAreaIDField;
                }
                set {
                    this.StorageAreaIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal UnitsOnHand {
                get {
                    return this.UnitsOnHandField;
                }
                set {
                    this.UnitsOnHandField = value;
                }
            }
        }
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.IssueStockStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct IssueStockStruct : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private string MeasurementField;
            
            [OptionalFieldAttribute()]
            private int ProductIDField;
            
            [OptionalFieldAttribute()]
            private decimal QuantityField;
            
            [OptionalFieldAttribute()]
            private int RecipeIDField;
            
            [OptionalFieldAttribute()]
            private int StorageAreaIDField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Measurement {
                get {
                    return this.MeasurementField;
                }
                set {
                    this.MeasurementField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ProductID {
                get {
                    return this.ProductIDField;
                }
                set {
                    this.ProductIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal Quantity {
                get {
                    return this.QuantityField;
                }
                set {
                    this.QuantityField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int RecipeID {
                get {
                    return this.RecipeIDField;
                }
                set {
                    this.RecipeIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int StorageAreaID {
                get {
                    return this.StorageAreaIDField;
                }
                set {
                    this.StorageAreaIDField = value;
                }
            }
        }
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.ReportStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct ReportStruct : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private string mNameField;
            
            [OptionalFieldAttribute()]
            private int mReportFavoriteIDField;
            
            [OptionalFieldAttribute()]
            private System.Collections.Generic.List<int> mReportsField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mName {
                get {
                    return this.mNameField;
                }
                set {
                    this.mNameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mReportFavoriteID {
                get {
                    return this.mReportFavoriteIDField;
                }
                set {
                    this.mReportFavoriteIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.Collections.Generic.List<int> mReports {
                get {
                    return this.mReportsField;
                }
                set {
                    this.mReportsField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.AvailableProductType", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct AvailableProductType : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int CountField;
            
            [OptionalFieldAttribute()]
            private string DescriptionField;
            
            [OptionalFieldAttribute()]
            private System.Collections.Generic.List<int> ProductIDField;
            
            [OptionalFieldAttribute()]
            private int ProductTypeIDField;
            
            [OptionalFieldAttribute()]
            private System.Collections.Generic.List<string> RoomsField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int Count {
                get {
                    return this.CountField;
                }
                set {
                    this.CountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Description {
                get {
                    return this.DescriptionField;
                }
                set {
                    this.DescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.Collections.Generic.List<int> ProductID {
                get {
                    return this.ProductIDField;
                }
                set {
                    this.ProductIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ProductTypeID {
                get {
                    return this.ProductTypeIDField;
                }
                set {
                    this.ProductTypeIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.Collections.Generic.List<string> Rooms {
                get {
                    return this.RoomsField;
                }
                set {
                    this.RoomsField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.AgentDetails", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct AgentDetails : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private string CellField;
            
            [OptionalFieldAttribute()]
            private string EmailField;
            
            [OptionalFieldAttribute()]
            private string NameField;
            
            [OptionalFieldAttribute()]
            private string NumberField;
            
            [OptionalFieldAttribute()]
            private string SkypeField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Cell {
                get {
                    return this.CellField;
                }
                set {
                    this.CellField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Email {
                get {
                    return this.EmailField;
                }
                set {
                    this.EmailField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Number {
                get {
                    return this.NumberField;
                }
                set {
                    this.NumberField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string Skype {
                get {
                    return this.SkypeField;
                }
                set {
                    this.SkypeField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.LevyInfo", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct LevyInfo : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private bool mAccomOnlyField;
            
            [OptionalFieldAttribute()]
            private double mAmountField;
            
            [OptionalFieldAttribute()]
            private Enums.LevyAmountTypes mAmountTypeField;
            
            [OptionalFieldAttribute()]
            private string mDescriptionField;
            
            [OptionalFieldAttribute()]
            private bool mIsActiveField;
            
            [OptionalFieldAttribute()]
            private int mLevyIDField;
            
            [OptionalFieldAttribute()]
            private string mNameField;
            
            [OptionalFieldAttribute()]
            private bool mTransExistField;
            
            [OptionalFieldAttribute()]
            private int mVenueIDField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mAccomOnly {
                get {
                    return this.mAccomOnlyField;
                }
                set {
                    this.mAccomOnlyField = value;
                }
            }
            
            [DataMemberAttribute()]
            public double mAmount {
                get {
                    return this.mAmountField;
                }
                set {
                    this.mAmountField = value;
                }
            }
            
            [DataMemberAttribute()]
            public Enums.LevyAmountTypes mAmountType {
                get {
                    return this.mAmountTypeField;
                }
                set {
                    this.mAmountTypeField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mDescription {
                get {
                    return this.mDescriptionField;
                }
                set {
                    this.mDescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mIsActive {
                get {
                    return this.mIsActiveField;
                }
                set {
                    this.mIsActiveField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mLevyID {
                get {
                    return this.mLevyIDField;
                }
                set {
                    this.mLevyIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mName {
                get {
                    return this.mNameField;
                }
                set {
                    this.mNameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mTransExist {
                get {
                    return this.mTransExistField;
                }
                set {
                    this.mTransExistField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mVenueID {
                get {
                    return this.mVenueIDField;
                }
                set {
                    this.mVenueIDField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.TaxInfo", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct TaxInfo : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private string mDescriptionField;
            
            [OptionalFieldAttribute()]
            private bool mIsActiveField;
            
            [OptionalFieldAttribute()]
            private string mNameField;
            
            [OptionalFieldAttribute()]
            private double mPercentageField;
            
            [OptionalFieldAttribute()]
            private bool mRuleActiveField;
            
            [OptionalFieldAttribute()]
            private int mRuleDaysField;
            
            [OptionalFieldAttribute()]
            private bool mRuleInclPackagesField;
            
            [OptionalFieldAttribute()]
            private double mRulePercentageField;
            
            [OptionalFieldAttribute()]
            private int mRuleRefNumberField;
            
            [OptionalFieldAttribute()]
            private int mTaxIDField;
            
            [OptionalFieldAttribute()]
            private string mTaxNumberField;
            
            [OptionalFieldAttribute()]
            private int mVenueIDField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mDescription {
                get {
                    return this.mDescriptionField;
                }
                set {
                    this.mDescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mIsActive {
                get {
                    return this.mIsActiveField;
                }
                set {
                    this.mIsActiveField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mName {
                get {
                    return this.mNameField;
                }
                set {
                    this.mNameField = value;
                }
            }
            
            [DataMemberAttribute()]
            public double mPercentage {
                get {
                    return this.mPercentageField;
                }
                set {
                    this.mPercentageField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mRuleActive {
                get {
                    return this.mRuleActiveField;
                }
                set {
                    this.mRuleActiveField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mRuleDays {
                get {
                    return this.mRuleDaysField;
                }
                set {
                    this.mRuleDaysField = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool mRuleInclPackages {
                get {
                    return this.mRuleInclPackagesField;
                }
                set {
                    this.mRuleInclPackagesField = value;
                }
            }
            
            [DataMemberAttribute()]
            public double mRulePercentage {
                get {
                    return this.mRulePercentageField;
                }
                set {
                    this.mRulePercentageField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mRuleRefNumber {
                get {
                    return this.mRuleRefNumberField;
                }
                set {
                    this.mRuleRefNumberField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mTaxID {
                get {
                    return this.mTaxIDField;
                }
                set {
                    this.mTaxIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mTaxNumber {
                get {
                    return this.mTaxNumberField;
                }
                set {
                    this.mTaxNumberField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mVenueID {
                get {
                    return this.mVenueIDField;
                }
                set {
                    this.mVenueIDField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.AppSecurityInfo", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct AppSecurityInfo : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int mAppSecuretyIDField;
            
            [OptionalFieldAttribute()]
            private string mDescriptionField;
            
            [OptionalFieldAttribute()]
            private string mHeaderField;
            
            [OptionalFieldAttribute()]
            private string mNameField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mAppSecuretyID {
                get {
                    return this.mAppSecuretyIDField;
                }
                set {
                    this.mAppSecuretyIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mDescription {
                get {
                    return this.mDescriptionField;
                }
                set {
                    this.mDescriptionField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mHeader {
                get {
                    return this.mHeaderField;
                }
                set {
                    this.mHeaderField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string mName {
                get {
                    return this.mNameField;
                }
                set {
                    this.mNameField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.InvoiceLayoutInfo", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct InvoiceLayoutInfo : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int mInvoiceLayoutIDField;
            
            [OptionalFieldAttribute()]
            private int mProductIDField;
            
            [OptionalFieldAttribute()]
            private int mProductTypeIDField;
            
            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mInvoiceLayoutID {
                get {
                    return this.mInvoiceLayoutIDField;
                }
                set {
                    this.mInvoiceLayoutIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mProductID {
                get {
                    return this.mProductIDField;
                }
                set {
                    this.mProductIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int mProductTypeID {
                get {
                    return this.mProductTypeIDField;
                }
                set {
                    this.mProductTypeIDField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.SuspenseDetails", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct SuspenseDetails : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int AccountIDField;
            
            [OptionalFieldAttribute()]
            private int ContactIDField;
            
            [OptionalFieldAttribute()]
            private decimal CreditNotesField;
            
            [OptionalFieldAttribute()]
            private System.DateTime DateEffectiveField;
            
            [OptionalFieldAttribute()]
            private decimal DebtorsBalanceField;
            
            [OptionalFieldAttribute()]
            private decimal DepositsField;
            
            [OptionalFieldAttribute()]
            private int MonthEndIDField;
            
            [OptionalFieldAttribute()]
            private decimal PaymentsField;
            
            [OptionalFieldAttribute()]
            private int PosTabIDField;
            
            [OptionalFieldAttribute()]
            private int ReservationIDField;
            
            [OptionalFieldAttribute()]
            private int SuspenseIDField;

            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int AccountID {
                get {
                    return this.AccountIDField;
                }
                set {
                    this.AccountIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ContactID {
                get {
                    return this.ContactIDField;
                }
                set {
                    this.ContactIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal CreditNotes {
                get {
                    return this.CreditNotesField;
                }
                set {
                    this.CreditNotesField = value;
                }
            }
            
            [DataMemberAttribute()]
            public System.DateTime DateEffective {
                get {
                    return this.DateEffectiveField;
                }
                set {
                    this.DateEffectiveField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal DebtorsBalance {
                get {
                    return this.DebtorsBalanceField;
                }
                set {
                    this.DebtorsBalanceField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal Deposits {
                get {
                    return this.DepositsField;
                }
                set {
                    this.DepositsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int MonthEndID {
                get {
                    return this.MonthEndIDField;
                }
                set {
                    this.MonthEndIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal Payments {
                get {
                    return this.PaymentsField;
                }
                set {
                    this.PaymentsField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int PosTabID {
                get {
                    return this.PosTabIDField;
                }
                set {
                    this.PosTabIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ReservationID {
                get {
                    return this.ReservationIDField;
                }
                set {
                    this.ReservationIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int SuspenseID {
                get {
                    return this.SuspenseIDField;
                }
                set {
                    this.SuspenseIDField = value;
                }
            }
        }

        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [SerializableAttribute()]
        [DebuggerStepThroughAttribute()]
        [DataContractAttribute(Name = "Structs.ProcessCancellationStruct", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct ProcessCancellationStruct : IExtensibleDataObject {
            
            [NonSerializedAttribute()]
            private ExtensionDataObject extensionDataField;
            
            [OptionalFieldAttribute()]
            private int ActiveUserIDField;
            
            [OptionalFieldAttribute()]
            private string CancelReasonField;
            
            [OptionalFieldAttribute()]
            private decimal CancellationFee1Field;
            
            [OptionalFieldAttribute()]
            private decimal CancellationFee2Field;
            
            [OptionalFieldAttribute()]
            private bool PayNow1Field;
            
            [OptionalFieldAttribute()]
            private bool PayNow2Field;
            
            [OptionalFieldAttribute()]
            private decimal RefundAmmount1Field;
            
            [OptionalFieldAttribute()]
            private decimal RefundAmmount2Field;
            
            [OptionalFieldAttribute()]
            private int RefundTypeID1Field;
            
            [OptionalFieldAttribute()]
            private int RefundTypeID2Field;
            
            [OptionalFieldAttribute()]
            private SdhReservation ResField;
            
            [OptionalFieldAttribute()]
            private string TerminalIDField;

            public ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [DataMemberAttribute()]
            public int ActiveUserID {
                get {
                    return this.ActiveUserIDField;
                }
                set {
                    this.ActiveUserIDField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string CancelReason {
                get {
                    return this.CancelReasonField;
                }
                set {
                    this.CancelReasonField = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal CancellationFee1 {
                get {
                    return this.CancellationFee1Field;
                }
                set {
                    this.CancellationFee1Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal CancellationFee2 {
                get {
                    return this.CancellationFee2Field;
                }
                set {
                    this.CancellationFee2Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool PayNow1 {
                get {
                    return this.PayNow1Field;
                }
                set {
                    this.PayNow1Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public bool PayNow2 {
                get {
                    return this.PayNow2Field;
                }
                set {
                    this.PayNow2Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal RefundAmmount1 {
                get {
                    return this.RefundAmmount1Field;
                }
                set {
                    this.RefundAmmount1Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public decimal RefundAmmount2 {
                get {
                    return this.RefundAmmount2Field;
                }
                set {
                    this.RefundAmmount2Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public int RefundTypeID1 {
                get {
                    return this.RefundTypeID1Field;
                }
                set {
                    this.RefundTypeID1Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public int RefundTypeID2 {
                get {
                    return this.RefundTypeID2Field;
                }
                set {
                    this.RefundTypeID2Field = value;
                }
            }
            
            [DataMemberAttribute()]
            public SdhReservation Res {
                get {
                    return this.ResField;
                }
                set {
                    this.ResField = value;
                }
            }
            
            [DataMemberAttribute()]
            public string TerminalID {
                get {
                    return this.TerminalIDField;
                }
                set {
                    this.TerminalIDField = value;
                }
            }
        }
       
    }
}
