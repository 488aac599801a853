namespace JalvaVel.LordaliaWCF {
    using BelraBex;
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SubCategory", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SubCategory : System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string descriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int onlineOrderingDisplayIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int productTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int subCategoryIDField;
        
        
        [System.ComponentModel.Browsable(false)]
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
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OnlineOrderingDisplayIndex {
            get {
                return this.onlineOrderingDisplayIndexField;
            }
            set {
                this.onlineOrderingDisplayIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductTypeID {
            get {
                return this.productTypeIDField;
            }
            set {
                this.productTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubCategoryID {
            get {
                return this.subCategoryIDField;
            }
            set {
                this.subCategoryIDField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReservationRates", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    public class ReservationRates : System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int adultsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int child1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int child2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int child3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int customRateIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int linkIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int quoteProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool rateChangedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string rateNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int rateNameIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int reservationIDField;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Adults {
            get {
                return this.adultsField;
            }
            set {
                this.adultsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Child1 {
            get {
                return this.child1Field;
            }
            set {
                this.child1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Child2 {
            get {
                return this.child2Field;
            }
            set {
                this.child2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Child3 {
            get {
                return this.child3Field;
            }
            set {
                this.child3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomRateID {
            get {
                return this.customRateIDField;
            }
            set {
                this.customRateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LinkID {
            get {
                return this.linkIDField;
            }
            set {
                this.linkIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int QuoteProductID {
            get {
                return this.quoteProductIDField;
            }
            set {
                this.quoteProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RateChanged {
            get {
                return this.rateChangedField;
            }
            set {
                this.rateChangedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RateName {
            get {
                return this.rateNameField;
            }
            set {
                this.rateNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID {
            get {
                return this.rateNameIDField;
            }
            set {
                this.rateNameIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReservationID {
            get {
                return this.reservationIDField;
            }
            set {
                this.reservationIDField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StockTakeSchedule", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    public class StockTakeSchedule : System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dateStockUpdatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isCompletedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime scheduleDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int scheduleIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime stockListCreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string stockListEmployeeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int stockListUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string stockTakeEmployeeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime stockTakenDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int stockTakenUserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string storageAreaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int storageAreaIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool transCreatedField;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateStockUpdated {
            get {
                return this.dateStockUpdatedField;
            }
            set {
                this.dateStockUpdatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCompleted {
            get {
                return this.isCompletedField;
            }
            set {
                this.isCompletedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ScheduleDate {
            get {
                return this.scheduleDateField;
            }
            set {
                this.scheduleDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScheduleID {
            get {
                return this.scheduleIDField;
            }
            set {
                this.scheduleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StockListCreatedDate {
            get {
                return this.stockListCreatedDateField;
            }
            set {
                this.stockListCreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StockListEmployee {
            get {
                return this.stockListEmployeeField;
            }
            set {
                this.stockListEmployeeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StockListUserID {
            get {
                return this.stockListUserIDField;
            }
            set {
                this.stockListUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StockTakeEmployee {
            get {
                return this.stockTakeEmployeeField;
            }
            set {
                this.stockTakeEmployeeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StockTakenDate {
            get {
                return this.stockTakenDateField;
            }
            set {
                this.stockTakenDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StockTakenUserID {
            get {
                return this.stockTakenUserIDField;
            }
            set {
                this.stockTakenUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StorageArea {
            get {
                return this.storageAreaField;
            }
            set {
                this.storageAreaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StorageAreaID {
            get {
                return this.storageAreaIDField;
            }
            set {
                this.storageAreaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TransCreated {
            get {
                return this.transCreatedField;
            }
            set {
                this.transCreatedField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhProductType", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhProductType : System.Runtime.Serialization.IExtensibleDataObject {
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="SdhProductType.RoomTypeFacility", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct RoomTypeFacility : System.Runtime.Serialization.IExtensibleDataObject {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string descriptionField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int roomTypeFacilityIDField;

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
                    return this.descriptionField;
                }
                set {
                    this.descriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int RoomTypeFacilityID {
                get {
                    return this.roomTypeFacilityIDField;
                }
                set {
                    this.roomTypeFacilityIDField = value;
                }
            }
        }
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool alwaysVisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool blockPOSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string childPolicyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string customReportPathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string descriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime displayDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<RoomTypeFacility> facilitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int gradingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int image1IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int image2IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int image3IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int image4IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int imageIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string in1RoomCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string internetDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool is24HoursField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isAccommodationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isConferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isConferenceRoomField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isGhostRoomField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isInternetBlockedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isMiniBarField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isReturnedCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int maxPaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int onlineOrderingDisplayIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool plateControlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string printerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int productTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Enums.ProductTypeTypes productTypeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> salesDepartmentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> storageAreasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool useCustomReportField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int venueIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string videoLinkField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid webGUIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string eResRoomCodeField;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AlwaysVisible {
            get {
                return this.alwaysVisibleField;
            }
            set {
                this.alwaysVisibleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BlockPOS {
            get {
                return this.blockPOSField;
            }
            set {
                this.blockPOSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChildPolicy {
            get {
                return this.childPolicyField;
            }
            set {
                this.childPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomReportPath {
            get {
                return this.customReportPathField;
            }
            set {
                this.customReportPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateCreated {
            get {
                return this.dateCreatedField;
            }
            set {
                this.dateCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DisplayDateTime {
            get {
                return this.displayDateTimeField;
            }
            set {
                this.displayDateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<RoomTypeFacility> Facilities {
            get {
                return this.facilitiesField;
            }
            set {
                this.facilitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Grading {
            get {
                return this.gradingField;
            }
            set {
                this.gradingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image1ID {
            get {
                return this.image1IDField;
            }
            set {
                this.image1IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image2ID {
            get {
                return this.image2IDField;
            }
            set {
                this.image2IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image3ID {
            get {
                return this.image3IDField;
            }
            set {
                this.image3IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image4ID {
            get {
                return this.image4IDField;
            }
            set {
                this.image4IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ImageIndex {
            get {
                return this.imageIndexField;
            }
            set {
                this.imageIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string In1RoomCode {
            get {
                return this.in1RoomCodeField;
            }
            set {
                this.in1RoomCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InternetDescription {
            get {
                return this.internetDescriptionField;
            }
            set {
                this.internetDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is24Hours {
            get {
                return this.is24HoursField;
            }
            set {
                this.is24HoursField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAccommodation {
            get {
                return this.isAccommodationField;
            }
            set {
                this.isAccommodationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConference {
            get {
                return this.isConferenceField;
            }
            set {
                this.isConferenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConferenceRoom {
            get {
                return this.isConferenceRoomField;
            }
            set {
                this.isConferenceRoomField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsGhostRoom {
            get {
                return this.isGhostRoomField;
            }
            set {
                this.isGhostRoomField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsInternetBlocked {
            get {
                return this.isInternetBlockedField;
            }
            set {
                this.isInternetBlockedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMiniBar {
            get {
                return this.isMiniBarField;
            }
            set {
                this.isMiniBarField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsReturnedCategory {
            get {
                return this.isReturnedCategoryField;
            }
            set {
                this.isReturnedCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPax {
            get {
                return this.maxPaxField;
            }
            set {
                this.maxPaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OnlineOrderingDisplayIndex {
            get {
                return this.onlineOrderingDisplayIndexField;
            }
            set {
                this.onlineOrderingDisplayIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PlateControl {
            get {
                return this.plateControlField;
            }
            set {
                this.plateControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Printer {
            get {
                return this.printerField;
            }
            set {
                this.printerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductTypeID {
            get {
                return this.productTypeIDField;
            }
            set {
                this.productTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Enums.ProductTypeTypes ProductTypeType {
            get {
                return this.productTypeTypeField;
            }
            set {
                this.productTypeTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> SalesDepartments {
            get {
                return this.salesDepartmentsField;
            }
            set {
                this.salesDepartmentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> StorageAreas {
            get {
                return this.storageAreasField;
            }
            set {
                this.storageAreasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseCustomReport {
            get {
                return this.useCustomReportField;
            }
            set {
                this.useCustomReportField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.venueIDField;
            }
            set {
                this.venueIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VideoLink {
            get {
                return this.videoLinkField;
            }
            set {
                this.videoLinkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid WebGUID {
            get {
                return this.webGUIDField;
            }
            set {
                this.webGUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string eResRoomCode {
            get {
                return this.eResRoomCodeField;
            }
            set {
                this.eResRoomCodeField = value;
            }
        }
    }
}
