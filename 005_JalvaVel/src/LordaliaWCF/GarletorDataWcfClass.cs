namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfInvoiceSetupClass", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class ConfInvoiceSetupClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccomCustomDescriptionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AccomDetailedDescField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccomDisplayInvoiceLineAsField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AccomPackagesExclLevyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccomPackagesSummariseByField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AccomShowRateNameIfPackageField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccomSummariseByField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConfCustomDescriptionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConfDetailedDescField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfDisplayInvoiceLineAsField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConfPackagesExclLevyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfPackagesSummariseByField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConfShowRateNameIfPackageField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfSummariseByField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NonAccomCustomDescriptionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NonAccomDisplayInvoiceLineAsField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NonAccomShowRateNameIfPackageField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NonAccomSummariseByField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PDFShowCustomHeaderField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PDFShowSubTotalField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PDFShowSummaryField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PayExpDisplayInvoiceLineAsField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PayExpSummariseByField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SetupIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SummarisePOSTransField;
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
        public string AccomCustomDescription {
            get {
                return this.AccomCustomDescriptionField;
            }
            set {
                this.AccomCustomDescriptionField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AccomDetailedDesc {
            get {
                return this.AccomDetailedDescField;
            }
            set {
                this.AccomDetailedDescField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccomDisplayInvoiceLineAs {
            get {
                return this.AccomDisplayInvoiceLineAsField;
            }
            set {
                this.AccomDisplayInvoiceLineAsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AccomPackagesExclLevy {
            get {
                return this.AccomPackagesExclLevyField;
            }
            set {
                this.AccomPackagesExclLevyField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccomPackagesSummariseBy {
            get {
                return this.AccomPackagesSummariseByField;
            }
            set {
                this.AccomPackagesSummariseByField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AccomShowRateNameIfPackage {
            get {
                return this.AccomShowRateNameIfPackageField;
            }
            set {
                this.AccomShowRateNameIfPackageField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccomSummariseBy {
            get {
                return this.AccomSummariseByField;
            }
            set {
                this.AccomSummariseByField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfCustomDescription {
            get {
                return this.ConfCustomDescriptionField;
            }
            set {
                this.ConfCustomDescriptionField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConfDetailedDesc {
            get {
                return this.ConfDetailedDescField;
            }
            set {
                this.ConfDetailedDescField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfDisplayInvoiceLineAs {
            get {
                return this.ConfDisplayInvoiceLineAsField;
            }
            set {
                this.ConfDisplayInvoiceLineAsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConfPackagesExclLevy {
            get {
                return this.ConfPackagesExclLevyField;
            }
            set {
                this.ConfPackagesExclLevyField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfPackagesSummariseBy {
            get {
                return this.ConfPackagesSummariseByField;
            }
            set {
                this.ConfPackagesSummariseByField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConfShowRateNameIfPackage {
            get {
                return this.ConfShowRateNameIfPackageField;
            }
            set {
                this.ConfShowRateNameIfPackageField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfSummariseBy {
            get {
                return this.ConfSummariseByField;
            }
            set {
                this.ConfSummariseByField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NonAccomCustomDescription {
            get {
                return this.NonAccomCustomDescriptionField;
            }
            set {
                this.NonAccomCustomDescriptionField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NonAccomDisplayInvoiceLineAs {
            get {
                return this.NonAccomDisplayInvoiceLineAsField;
            }
            set {
                this.NonAccomDisplayInvoiceLineAsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NonAccomShowRateNameIfPackage {
            get {
                return this.NonAccomShowRateNameIfPackageField;
            }
            set {
                this.NonAccomShowRateNameIfPackageField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NonAccomSummariseBy {
            get {
                return this.NonAccomSummariseByField;
            }
            set {
                this.NonAccomSummariseByField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PDFShowCustomHeader {
            get {
                return this.PDFShowCustomHeaderField;
            }
            set {
                this.PDFShowCustomHeaderField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PDFShowSubTotal {
            get {
                return this.PDFShowSubTotalField;
            }
            set {
                this.PDFShowSubTotalField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PDFShowSummary {
            get {
                return this.PDFShowSummaryField;
            }
            set {
                this.PDFShowSummaryField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PayExpDisplayInvoiceLineAs {
            get {
                return this.PayExpDisplayInvoiceLineAsField;
            }
            set {
                this.PayExpDisplayInvoiceLineAsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PayExpSummariseBy {
            get {
                return this.PayExpSummariseByField;
            }
            set {
                this.PayExpSummariseByField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SetupID {
            get {
                return this.SetupIDField;
            }
            set {
                this.SetupIDField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SummarisePOSTrans {
            get {
                return this.SummarisePOSTransField;
            }
            set {
                this.SummarisePOSTransField = value;
            }
        }
        #endregion
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhMonthRates", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SdhMonthRates : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<SdhMonthRates.kRateVals> mRateValsField;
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
        public System.Collections.Generic.List<SdhMonthRates.kRateVals> mRateVals {
            get {
                return this.mRateValsField;
            }
            set {
                this.mRateValsField = value;
            }
        }
        #endregion

        [System.Serializable()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="SdhMonthRates.kRateVals", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
        public class kRateVals : object, System.Runtime.Serialization.IExtensibleDataObject {
            #region Fields
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult1Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult2Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult3Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult4Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult5Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult6Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult7Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult8Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdult9pField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mAdultppField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<int> mChargeExtrasOnField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mChild1Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mChild1ppField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mChild2Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mChild2ppField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mChild3Field;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mChild3ppField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string mInvoiceDescriptionField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool mIsActiveField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool mIsPackageField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mMonthField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mMonthRateIDField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mProductIDField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mProductTypeIDField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<int> mQuantityField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mRateNameIDField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mRateTypeField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private System.Collections.Generic.List<decimal> mUnitField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mVenueIDField;
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private int mYearField;
            #endregion
            #region Properties
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult1 {
                get {
                    return this.mAdult1Field;
                }
                set {
                    this.mAdult1Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult2 {
                get {
                    return this.mAdult2Field;
                }
                set {
                    this.mAdult2Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult3 {
                get {
                    return this.mAdult3Field;
                }
                set {
                    this.mAdult3Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult4 {
                get {
                    return this.mAdult4Field;
                }
                set {
                    this.mAdult4Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult5 {
                get {
                    return this.mAdult5Field;
                }
                set {
                    this.mAdult5Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult6 {
                get {
                    return this.mAdult6Field;
                }
                set {
                    this.mAdult6Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult7 {
                get {
                    return this.mAdult7Field;
                }
                set {
                    this.mAdult7Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult8 {
                get {
                    return this.mAdult8Field;
                }
                set {
                    this.mAdult8Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdult9p {
                get {
                    return this.mAdult9pField;
                }
                set {
                    this.mAdult9pField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mAdultpp {
                get {
                    return this.mAdultppField;
                }
                set {
                    this.mAdultppField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<int> mChargeExtrasOn {
                get {
                    return this.mChargeExtrasOnField;
                }
                set {
                    this.mChargeExtrasOnField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mChild1 {
                get {
                    return this.mChild1Field;
                }
                set {
                    this.mChild1Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mChild1pp {
                get {
                    return this.mChild1ppField;
                }
                set {
                    this.mChild1ppField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mChild2 {
                get {
                    return this.mChild2Field;
                }
                set {
                    this.mChild2Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mChild2pp {
                get {
                    return this.mChild2ppField;
                }
                set {
                    this.mChild2ppField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mChild3 {
                get {
                    return this.mChild3Field;
                }
                set {
                    this.mChild3Field = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mChild3pp {
                get {
                    return this.mChild3ppField;
                }
                set {
                    this.mChild3ppField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string mInvoiceDescription {
                get {
                    return this.mInvoiceDescriptionField;
                }
                set {
                    this.mInvoiceDescriptionField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mIsActive {
                get {
                    return this.mIsActiveField;
                }
                set {
                    this.mIsActiveField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool mIsPackage {
                get {
                    return this.mIsPackageField;
                }
                set {
                    this.mIsPackageField = value;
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
            public int mMonthRateID {
                get {
                    return this.mMonthRateIDField;
                }
                set {
                    this.mMonthRateIDField = value;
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
            public int mProductTypeID {
                get {
                    return this.mProductTypeIDField;
                }
                set {
                    this.mProductTypeIDField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<int> mQuantity {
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
            public int mRateType {
                get {
                    return this.mRateTypeField;
                }
                set {
                    this.mRateTypeField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<decimal> mUnit {
                get {
                    return this.mUnitField;
                }
                set {
                    this.mUnitField = value;
                }
            }
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int mVenueID {
                get {
                    return this.mVenueIDField;
                }
                set {
                    this.mVenueIDField = value;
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
            #endregion
        }
    }
    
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductVolume", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class ProductVolume : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AmountInMLField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VolumeIDField;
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
        public int AmountInML {
            get {
                return this.AmountInMLField;
            }
            set {
                this.AmountInMLField = value;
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
        public int VolumeID {
            get {
                return this.VolumeIDField;
            }
            set {
                this.VolumeIDField = value;
            }
        }
        #endregion
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductWeight", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class ProductWeight : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AmountInMGField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int WeightIDField;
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
        public int AmountInMG {
            get {
                return this.AmountInMGField;
            }
            set {
                this.AmountInMGField = value;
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
        public int WeightID {
            get {
                return this.WeightIDField;
            }
            set {
                this.WeightIDField = value;
            }
        }
        #endregion
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhTransactionGenerate", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SdhTransactionGenerate : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<SdhTransaction> mChargeTransactionsField;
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
        public System.Collections.Generic.List<SdhTransaction> mChargeTransactions {
            get {
                return this.mChargeTransactionsField;
            }
            set {
                this.mChargeTransactionsField = value;
            }
        }
        #endregion
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SellingOptions", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public class SellingOptions : object, System.Runtime.Serialization.IExtensibleDataObject {
        #region Fields
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CommentIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int GroupIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OnlineModifierDescriptionField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal PriceField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal QuantityField;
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
        public string Comment {
            get {
                return this.CommentField;
            }
            set {
                this.CommentField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CommentID {
            get {
                return this.CommentIDField;
            }
            set {
                this.CommentIDField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GroupID {
            get {
                return this.GroupIDField;
            }
            set {
                this.GroupIDField = value;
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
        public string OnlineModifierDescription {
            get {
                return this.OnlineModifierDescriptionField;
            }
            set {
                this.OnlineModifierDescriptionField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Price {
            get {
                return this.PriceField;
            }
            set {
                this.PriceField = value;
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
        public decimal Quantity {
            get {
                return this.QuantityField;
            }
            set {
                this.QuantityField = value;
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
