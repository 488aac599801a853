namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlGLCode", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdlGLCode : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountingSystemField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ExpenseTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GLAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GLAccountDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GLAccountTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int GLAccountTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int GLCodeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int GLPastelIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GenerateReversalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid InternalGUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsNonAccomField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LevyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PaymentTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PosRevenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Purchase_CategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Purchase_ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Purchase_SubCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RCProdNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RevCentreNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReverseAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryIDField;
        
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
        public string AccountingSystem {
            get {
                return this.AccountingSystemField;
            }
            set {
                this.AccountingSystemField = value;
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
        public System.DateTime Created {
            get {
                return this.CreatedField;
            }
            set {
                this.CreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultAccount {
            get {
                return this.DefaultAccountField;
            }
            set {
                this.DefaultAccountField = value;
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
        public string GLAccount {
            get {
                return this.GLAccountField;
            }
            set {
                this.GLAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GLAccountDescription {
            get {
                return this.GLAccountDescriptionField;
            }
            set {
                this.GLAccountDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GLAccountType {
            get {
                return this.GLAccountTypeField;
            }
            set {
                this.GLAccountTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GLAccountTypeID {
            get {
                return this.GLAccountTypeIDField;
            }
            set {
                this.GLAccountTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GLCodeID {
            get {
                return this.GLCodeIDField;
            }
            set {
                this.GLCodeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GLPastelID {
            get {
                return this.GLPastelIDField;
            }
            set {
                this.GLPastelIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GenerateReversal {
            get {
                return this.GenerateReversalField;
            }
            set {
                this.GenerateReversalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid InternalGUID {
            get {
                return this.InternalGUIDField;
            }
            set {
                this.InternalGUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsNonAccom {
            get {
                return this.IsNonAccomField;
            }
            set {
                this.IsNonAccomField = value;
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
        public int PaymentTypeID {
            get {
                return this.PaymentTypeIDField;
            }
            set {
                this.PaymentTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PosRevenueID {
            get {
                return this.PosRevenueIDField;
            }
            set {
                this.PosRevenueIDField = value;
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
        public int Purchase_CategoryID {
            get {
                return this.Purchase_CategoryIDField;
            }
            set {
                this.Purchase_CategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Purchase_ProductID {
            get {
                return this.Purchase_ProductIDField;
            }
            set {
                this.Purchase_ProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Purchase_SubCategoryID {
            get {
                return this.Purchase_SubCategoryIDField;
            }
            set {
                this.Purchase_SubCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RCProdName {
            get {
                return this.RCProdNameField;
            }
            set {
                this.RCProdNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RevCentreName {
            get {
                return this.RevCentreNameField;
            }
            set {
                this.RevCentreNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReverseAccount {
            get {
                return this.ReverseAccountField;
            }
            set {
                this.ReverseAccountField = value;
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
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StockClose.StockCloseListItem", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial struct StockCloseStockCloseListItem : System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CloseDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ClosingStockListIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreatedUserField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreatedUserIDField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CloseDate {
            get {
                return this.CloseDateField;
            }
            set {
                this.CloseDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ClosingStockListID {
            get {
                return this.ClosingStockListIDField;
            }
            set {
                this.ClosingStockListIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreatedUser {
            get {
                return this.CreatedUserField;
            }
            set {
                this.CreatedUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CreatedUserID {
            get {
                return this.CreatedUserIDField;
            }
            set {
                this.CreatedUserIDField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StockCloseOnHandDetails.StockCloseProduct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial struct StockCloseOnHandDetailsStockCloseProduct : System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AverageCostPriceExclField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ClosingStockDataIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ClosingStockListIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal GrossProfitExclField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal GrossProfitPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal GrossProfitPercSmallerUnitField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal GrossProfitSmallerUnitExclField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal LastCostPriceExclField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal MasterUnitsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SellingPriceExclField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SmallerUnitsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StorageAreaIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalCostPriceExclField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalMasterAndSmallerUnitsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalSellingPriceExclField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AverageCostPriceExcl {
            get {
                return this.AverageCostPriceExclField;
            }
            set {
                this.AverageCostPriceExclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ClosingStockDataID {
            get {
                return this.ClosingStockDataIDField;
            }
            set {
                this.ClosingStockDataIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ClosingStockListID {
            get {
                return this.ClosingStockListIDField;
            }
            set {
                this.ClosingStockListIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal GrossProfitExcl {
            get {
                return this.GrossProfitExclField;
            }
            set {
                this.GrossProfitExclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal GrossProfitPerc {
            get {
                return this.GrossProfitPercField;
            }
            set {
                this.GrossProfitPercField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal GrossProfitPercSmallerUnit {
            get {
                return this.GrossProfitPercSmallerUnitField;
            }
            set {
                this.GrossProfitPercSmallerUnitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal GrossProfitSmallerUnitExcl {
            get {
                return this.GrossProfitSmallerUnitExclField;
            }
            set {
                this.GrossProfitSmallerUnitExclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal LastCostPriceExcl {
            get {
                return this.LastCostPriceExclField;
            }
            set {
                this.LastCostPriceExclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal MasterUnits {
            get {
                return this.MasterUnitsField;
            }
            set {
                this.MasterUnitsField = value;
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
        public decimal SellingPriceExcl {
            get {
                return this.SellingPriceExclField;
            }
            set {
                this.SellingPriceExclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SmallerUnits {
            get {
                return this.SmallerUnitsField;
            }
            set {
                this.SmallerUnitsField = value;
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
        public decimal TotalCostPriceExcl {
            get {
                return this.TotalCostPriceExclField;
            }
            set {
                this.TotalCostPriceExclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalMasterAndSmallerUnits {
            get {
                return this.TotalMasterAndSmallerUnitsField;
            }
            set {
                this.TotalMasterAndSmallerUnitsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalSellingPriceExcl {
            get {
                return this.TotalSellingPriceExclField;
            }
            set {
                this.TotalSellingPriceExclField = value;
            }
        }
    }
    
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdlRestaurant", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdlRestaurant : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ChannelPropertyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> CuisinesProvidedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FriHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FriHoursToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MonHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MonHoursToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OffersBreakfastField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OffersDinnerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RestaurantIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SatHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SatHoursToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SunHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SunHoursToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ThurHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ThurHoursToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TueHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TueHoursToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WedHoursFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WedHoursToField;
        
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
        public int ChannelPropertyID {
            get {
                return this.ChannelPropertyIDField;
            }
            set {
                this.ChannelPropertyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> CuisinesProvided {
            get {
                return this.CuisinesProvidedField;
            }
            set {
                this.CuisinesProvidedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriHoursFrom {
            get {
                return this.FriHoursFromField;
            }
            set {
                this.FriHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriHoursTo {
            get {
                return this.FriHoursToField;
            }
            set {
                this.FriHoursToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MonHoursFrom {
            get {
                return this.MonHoursFromField;
            }
            set {
                this.MonHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MonHoursTo {
            get {
                return this.MonHoursToField;
            }
            set {
                this.MonHoursToField = value;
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
        public bool OffersBreakfast {
            get {
                return this.OffersBreakfastField;
            }
            set {
                this.OffersBreakfastField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OffersDinner {
            get {
                return this.OffersDinnerField;
            }
            set {
                this.OffersDinnerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RestaurantID {
            get {
                return this.RestaurantIDField;
            }
            set {
                this.RestaurantIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SatHoursFrom {
            get {
                return this.SatHoursFromField;
            }
            set {
                this.SatHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SatHoursTo {
            get {
                return this.SatHoursToField;
            }
            set {
                this.SatHoursToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SunHoursFrom {
            get {
                return this.SunHoursFromField;
            }
            set {
                this.SunHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SunHoursTo {
            get {
                return this.SunHoursToField;
            }
            set {
                this.SunHoursToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThurHoursFrom {
            get {
                return this.ThurHoursFromField;
            }
            set {
                this.ThurHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThurHoursTo {
            get {
                return this.ThurHoursToField;
            }
            set {
                this.ThurHoursToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TueHoursFrom {
            get {
                return this.TueHoursFromField;
            }
            set {
                this.TueHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TueHoursTo {
            get {
                return this.TueHoursToField;
            }
            set {
                this.TueHoursToField = value;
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
        public string WedHoursFrom {
            get {
                return this.WedHoursFromField;
            }
            set {
                this.WedHoursFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WedHoursTo {
            get {
                return this.WedHoursToField;
            }
            set {
                this.WedHoursToField = value;
            }
        }
    }
}
