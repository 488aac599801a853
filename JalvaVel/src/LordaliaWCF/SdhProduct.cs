/*
 * Carries one product record across a WCF data contract boundary as a flat set of settable values,
 * with no logic beyond storing and returning each one. Every public property except ExtensionData
 * is a DataMember backed by a private field of the same name plus Field. The
 * DataContractSerializer therefore reads and writes these fields only through the accessors, under
 * the contract name SdhProduct. ExtensionData implements IExtensibleDataObject: on read, the
 * serializer parks elements it does not recognise there, and on write it puts them back, so a
 * round trip through this type need not drop members it lacks. No member reads or changes another,
 * so properties can be set in any order.
 */
namespace JalvaVel.LordaliaWCF
{
    using System.Runtime.Serialization;
    using System;
    using BelraBex;
    using System.ServiceModel;
    using System.Collections.Generic;
    using System.ServiceModel.Channels;
    using SdImages;
    using Newtonsoft.Json;
    
 
    /// <summary>
    /// A product.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhProduct", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhProduct : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// This field is not a DataMember and is marked NonSerialized, so neither serialization
        /// path writes it as an ordinary member. The data contract serializer fills it on read only
        /// when the incoming XML holds elements this class does not declare; otherwise it stays
        /// null.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField, repeated on every field below, matters only to the [Serializable] runtime
        /// path. A stream that lacks this field deserializes with the field left at its default (0
        /// here) instead of failing. The data contract path ignores this attribute and tolerates
        /// missing elements because DataMember's IsRequired defaults to false.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte BackColorBField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte BackColorGField;
        
        /// <summary>
        /// The three BackColor bytes are separate members with no shared validation. Each holds 0
        /// to 255 by type, so a caller converting from int must cast, and an unchecked cast of 300
        /// wraps to 44 (300 minus 256).
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte BackColorRField;
        
        /// <summary>
        /// A string field starts null and stays null when its element is absent on read. Consumers
        /// therefore see null and empty BarCode as distinct values that the type itself never
        /// reconciles.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BarCodeField;
        
        /// <summary>
        /// Each int ID field defaults to 0 and stays 0 when its element is missing, so the type
        /// cannot tell an absent value from an explicit 0. Any meaning given to 0 is decided
        /// outside this class.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BookingIntervalIDField;
        
        /// <summary>
        /// Bool fields default to false. Because EmitDefaultValue is left at true on every
        /// DataMember, false is still written out rather than omitted, and readers see the element
        /// either way.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanBePurchasedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanBeSoldAsDoubleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanBeSoldAsPortionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanBeSoldSmallerUnitsField;
        
        /// <summary>
        /// The numbered category slots start at 2. CategoryID2 through CategoryID5 are independent
        /// fields with no ordering or uniqueness check, so duplicates such as 7 and 7 are stored as
        /// given.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CategoryID2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CategoryID3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CategoryID4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CategoryID5Field;
        
        /// <summary>
        /// CostPerc and CostPrice are stored as given. Nothing here derives one from the other or
        /// from Price, so updating one leaves the others unchanged.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CostPercField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal CostPriceField;
        
        /// <summary>
        /// DateTime fields default to DateTime.MinValue, which is also what a missing element
        /// leaves behind on read. Check for MinValue rather than null, since the type is not
        /// nullable.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CostPriceDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisplaySequenceField;
        
        /// <summary>
        /// EndTime, like StartTime, is a plain string with no parsing or format check. Any text,
        /// including an empty or malformed time, passes through unchanged, and comparing the two is
        /// textual unless a caller parses them.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EndTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExcludeFromSurveysField;
        
        /// <summary>
        /// The ForeColor bytes mirror the BackColor trio: three unrelated 0 to 255 values with no
        /// link to each other or to the BackColor fields.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte ForeColorBField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte ForeColorGField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte ForeColorRField;
        
        /// <summary>
        /// Image1ID to Image4ID are fixed slots that coexist with the ImageIDs list. Nothing here
        /// keeps the slots and the list in step, so the list can hold an ID that no slot names, and
        /// the reverse.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Image1IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Image2IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Image3IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Image4IDField;
        
        /// <summary>
        /// List fields have no initializer, and the data contract serializer does not run
        /// constructors or initializers. ImageIDs is therefore null both on a new instance and
        /// after reading XML without the element, so iterate it only after a null check.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> ImageIDsField;
        
        /// <summary>
        /// ImageIndex has no bounds tie to ImageIDs or to the image slots. A value such as 5 is
        /// accepted even when ImageIDs holds two entries.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ImageIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsBulkProductField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCustomRatePackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsHiddenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPortionedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsRecipeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSmallProductField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsStockItemField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsTaxableField;
        
        /// <summary>
        /// LocationID and mLocationID are two separate fields whose wire names differ by the
        /// leading m. Each round-trips on its own, and setting one never changes the other.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LocationIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MasterProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MaySwopForActivityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MaySwopInPosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MealCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MeasurementIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MeasurementTypeIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MiniBarCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MiniBarStorageAreaIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NeverIssuedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NeverSoldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NeverSoldAsPortionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NeverSoldSmallerUnitsField;
        
        /// <summary>
        /// NumUnitsInPackage has no lower bound, so 0 or negative values are stored. A caller
        /// dividing by it must guard against 0 itself.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumUnitsInPackageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OnlineOrderingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OnlySoldAsPortionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OnlySoldSmallerUnitsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OwnWebsiteProductField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PackageNameField;
        
        /// <summary>
        /// PackagesOnHand is an int, so it holds whole counts only, unlike the decimal
        /// SalesQuantity. A fractional value must be truncated or rounded by the caller before
        /// assignment.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PackagesOnHandField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PermitWithinRecipeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PortionedProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PortionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PostingsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal PriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductStatusIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductTypeIDField;
        
        /// <summary>
        /// ProfitMargin is the only double field, while Price, CostPrice, RRP and ScaleProductPrice
        /// are decimal. C# has no implicit conversion between double and decimal, so combining them
        /// needs a cast, for example Price * (decimal)ProfitMargin. A double such as 0.1 is also
        /// not held exactly.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ProfitMarginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PurchasedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal RRPField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReOrderLevelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResponsibleEmployee1IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResponsibleEmployee2IDField;
        
        /// <summary>
        /// The underscore is part of both the field and the wire name, so it must be kept when
        /// matching this member by name.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Responsible_UserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SalesQuantityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ScaleFont1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ScaleFont2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ScaleProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ScaleProductPriceField;
        
        /// <summary>
        /// SellingOptions starts null just like ImageIDs. Its elements are unchecked, so duplicates
        /// and any order are kept as given.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> SellingOptionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SmallUnitsProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SoldViaScaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StartTimeField;
        
        /// <summary>
        /// StorageAreas follows the same rules: it is null until set or read, and its elements are
        /// stored without validation.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> StorageAreasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryID2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryID3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryID4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SubCategoryID5Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TransExistField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool TransferPackageOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        /// <summary>
        /// The lowercase m is part of the wire name. Renaming the property changes the element that
        /// readers and writers expect.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int mLocationIDField;
        
        /// <summary>
        /// Browsable(false) hides this property from designer property grids. Through
        /// IExtensibleDataObject, the serializer calls the getter on write and the setter on read.
        /// Replacing or clearing the value between a read and a write discards any elements the
        /// sender included that this class does not declare.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// DataMember is used without Name or Order, so each element is named exactly after its
        /// property. Members without Order are written in ordinal name order rather than
        /// declaration order, which puts uppercase names before lowercase ones and makes
        /// mLocationID last. Renaming any property changes the wire contract.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte BackColorB {
            get {
                return this.BackColorBField;
            }
            // Setters across the class assign without validation, events or copying, so the last
            // assignment wins.
            set {
                this.BackColorBField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte BackColorG {
            get {
                return this.BackColorGField;
            }
            set {
                this.BackColorGField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte BackColorR {
            get {
                return this.BackColorRField;
            }
            set {
                this.BackColorRField = value;
            }
        }
        
        /// <summary>
        /// A null BarCode is still emitted, as an element marked nil, because EmitDefaultValue
        /// stays true. A reader gets null back, while an empty string round-trips as empty.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BarCode {
            get {
                return this.BarCodeField;
            }
            set {
                this.BarCodeField = value;
            }
        }

        /// <summary>
        /// BookingIntervalID is a bare int, like the other ID properties, with no check that it
        /// refers to anything.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BookingIntervalID {
            get {
                return this.BookingIntervalIDField;
            }
            set {
                this.BookingIntervalIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBePurchased {
            get {
                return this.CanBePurchasedField;
            }
            set {
                this.CanBePurchasedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeSoldAsDouble {
            get {
                return this.CanBeSoldAsDoubleField;
            }
            set {
                this.CanBeSoldAsDoubleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeSoldAsPortions {
            get {
                return this.CanBeSoldAsPortionsField;
            }
            set {
                this.CanBeSoldAsPortionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeSoldSmallerUnits {
            get {
                return this.CanBeSoldSmallerUnitsField;
            }
            set {
                this.CanBeSoldSmallerUnitsField = value;
            }
        }
        
        /// <summary>
        /// Ordinal order writes CategoryID2 before CategoryID3 by comparing the final digit. The
        /// numbered members keep numeric order on the wire only while every suffix is a single
        /// digit.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CategoryID2 {
            get {
                return this.CategoryID2Field;
            }
            set {
                this.CategoryID2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CategoryID3 {
            get {
                return this.CategoryID3Field;
            }
            set {
                this.CategoryID3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CategoryID4 {
            get {
                return this.CategoryID4Field;
            }
            set {
                this.CategoryID4Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CategoryID5 {
            get {
                return this.CategoryID5Field;
            }
            set {
                this.CategoryID5Field = value;
            }
        }
        
        /// <summary>
        /// CostPerc is a decimal with no range check, so a value outside 0 to 100 is stored as
        /// given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CostPerc {
            get {
                return this.CostPercField;
            }
            set {
                this.CostPercField = value;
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
        
        /// <summary>
        /// The serializer writes a DateTime together with its Kind: a Utc value gains a trailing Z,
        /// a Local one gains its offset, and an Unspecified one gets neither. The Kind set here
        /// decides how the receiver interprets the instant.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CostPriceDate {
            get {
                return this.CostPriceDateField;
            }
            set {
                this.CostPriceDateField = value;
            }
        }
        
        /// <summary>
        /// DateCreated is not set to the current time anywhere here. A new instance holds
        /// DateTime.MinValue until a caller assigns a value.
        /// </summary>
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
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplaySequence {
            get {
                return this.DisplaySequenceField;
            }
            set {
                this.DisplaySequenceField = value;
            }
        }
        
        /// <summary>
        /// Because EndTime is a string, a missing element reads back as null rather than as an
        /// empty or zero time.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EndTime {
            get {
                return this.EndTimeField;
            }
            set {
                this.EndTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExcludeFromSurveys {
            get {
                return this.ExcludeFromSurveysField;
            }
            set {
                this.ExcludeFromSurveysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte ForeColorB {
            get {
                return this.ForeColorBField;
            }
            set {
                this.ForeColorBField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte ForeColorG {
            get {
                return this.ForeColorGField;
            }
            set {
                this.ForeColorGField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte ForeColorR {
            get {
                return this.ForeColorRField;
            }
            set {
                this.ForeColorRField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image1ID {
            get {
                return this.Image1IDField;
            }
            set {
                this.Image1IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image2ID {
            get {
                return this.Image2IDField;
            }
            set {
                this.Image2IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image3ID {
            get {
                return this.Image3IDField;
            }
            set {
                this.Image3IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Image4ID {
            get {
                return this.Image4IDField;
            }
            set {
                this.Image4IDField = value;
            }
        }
        
        /// <summary>
        /// ImageIDs returns and stores the list reference itself. A caller adding to the returned
        /// list changes this object, and a list passed to the setter stays shared with whoever
        /// passed it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> ImageIDs {
            get {
                return this.ImageIDsField;
            }
            set {
                this.ImageIDsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ImageIndex {
            get {
                return this.ImageIndexField;
            }
            set {
                this.ImageIndexField = value;
            }
        }
        
        /// <summary>
        /// IsActive and IsHidden are independent flags, and nothing prevents any combination of the
        /// two.
        /// </summary>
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
        public bool IsBulkProduct {
            get {
                return this.IsBulkProductField;
            }
            set {
                this.IsBulkProductField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCustomRatePackage {
            get {
                return this.IsCustomRatePackageField;
            }
            set {
                this.IsCustomRatePackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsHidden {
            get {
                return this.IsHiddenField;
            }
            set {
                this.IsHiddenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPortioned {
            get {
                return this.IsPortionedField;
            }
            set {
                this.IsPortionedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRecipe {
            get {
                return this.IsRecipeField;
            }
            set {
                this.IsRecipeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSmallProduct {
            get {
                return this.IsSmallProductField;
            }
            set {
                this.IsSmallProductField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsStockItem {
            get {
                return this.IsStockItemField;
            }
            set {
                this.IsStockItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTaxable {
            get {
                return this.IsTaxableField;
            }
            set {
                this.IsTaxableField = value;
            }
        }
        
        /// <summary>
        /// In ordinal order, LocationID is written among the L names, while mLocationID is written
        /// after VenueID because lowercase m (0x6D) sorts after every uppercase letter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LocationID {
            get {
                return this.LocationIDField;
            }
            set {
                this.LocationIDField = value;
            }
        }
        
        /// <summary>
        /// MasterProductID, like PortionedProductID and SmallUnitsProductID, is a plain int rather
        /// than an object link. Nothing checks that it differs from ProductID or names an existing
        /// record.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MasterProductID {
            get {
                return this.MasterProductIDField;
            }
            set {
                this.MasterProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MaySwopForActivity {
            get {
                return this.MaySwopForActivityField;
            }
            set {
                this.MaySwopForActivityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MaySwopInPos {
            get {
                return this.MaySwopInPosField;
            }
            set {
                this.MaySwopInPosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MealCategoryID {
            get {
                return this.MealCategoryIDField;
            }
            set {
                this.MealCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MeasurementID {
            get {
                return this.MeasurementIDField;
            }
            set {
                this.MeasurementIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MeasurementTypeID {
            get {
                return this.MeasurementTypeIDField;
            }
            set {
                this.MeasurementTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MiniBarCategoryID {
            get {
                return this.MiniBarCategoryIDField;
            }
            set {
                this.MiniBarCategoryIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MiniBarStorageAreaID {
            get {
                return this.MiniBarStorageAreaIDField;
            }
            set {
                this.MiniBarStorageAreaIDField = value;
            }
        }
        
        /// <summary>
        /// Name has no length or null check, so a missing element leaves it null.
        /// </summary>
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
        public bool NeverIssued {
            get {
                return this.NeverIssuedField;
            }
            set {
                this.NeverIssuedField = value;
            }
        }
        
        /// <summary>
        /// The Never and Only flags are stored independently of the CanBe flags and of each other.
        /// Combinations such as NeverSoldAsPortions and OnlySoldAsPortions both true are accepted
        /// as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeverSold {
            get {
                return this.NeverSoldField;
            }
            set {
                this.NeverSoldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeverSoldAsPortions {
            get {
                return this.NeverSoldAsPortionsField;
            }
            set {
                this.NeverSoldAsPortionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeverSoldSmallerUnits {
            get {
                return this.NeverSoldSmallerUnitsField;
            }
            set {
                this.NeverSoldSmallerUnitsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumUnitsInPackage {
            get {
                return this.NumUnitsInPackageField;
            }
            set {
                this.NumUnitsInPackageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlineOrdering {
            get {
                return this.OnlineOrderingField;
            }
            set {
                this.OnlineOrderingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlySoldAsPortions {
            get {
                return this.OnlySoldAsPortionsField;
            }
            set {
                this.OnlySoldAsPortionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlySoldSmallerUnits {
            get {
                return this.OnlySoldSmallerUnitsField;
            }
            set {
                this.OnlySoldSmallerUnitsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OwnWebsiteProduct {
            get {
                return this.OwnWebsiteProductField;
            }
            set {
                this.OwnWebsiteProductField = value;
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
        public int PackagesOnHand {
            get {
                return this.PackagesOnHandField;
            }
            set {
                this.PackagesOnHandField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PermitWithinRecipe {
            get {
                return this.PermitWithinRecipeField;
            }
            set {
                this.PermitWithinRecipeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortionedProductID {
            get {
                return this.PortionedProductIDField;
            }
            set {
                this.PortionedProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Portions {
            get {
                return this.PortionsField;
            }
            set {
                this.PortionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Postings {
            get {
                return this.PostingsField;
            }
            set {
                this.PostingsField = value;
            }
        }
        
        /// <summary>
        /// Decimal keeps its scale through XML, so 12.50 is written as 12.50 and read back with the
        /// same two decimal places.
        /// </summary>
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
        public int ProductStatusID {
            get {
                return this.ProductStatusIDField;
            }
            set {
                this.ProductStatusIDField = value;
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
        
        /// <summary>
        /// A double is written in round-trip form, so ProfitMargin reads back with the same bits. A
        /// value such as 0.1, however, was already approximate before serialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ProfitMargin {
            get {
                return this.ProfitMarginField;
            }
            set {
                this.ProfitMarginField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Purchased {
            get {
                return this.PurchasedField;
            }
            set {
                this.PurchasedField = value;
            }
        }
        
        /// <summary>
        /// RRP is written before ReOrderLevel because, in ordinal comparison, uppercase R (0x52)
        /// precedes lowercase e (0x65).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal RRP {
            get {
                return this.RRPField;
            }
            set {
                this.RRPField = value;
            }
        }
        
        /// <summary>
        /// ReOrderLevel is an int with no tie to PackagesOnHand; any comparison between the two
        /// happens outside this class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReOrderLevel {
            get {
                return this.ReOrderLevelField;
            }
            set {
                this.ReOrderLevelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponsibleEmployee1ID {
            get {
                return this.ResponsibleEmployee1IDField;
            }
            set {
                this.ResponsibleEmployee1IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponsibleEmployee2ID {
            get {
                return this.ResponsibleEmployee2IDField;
            }
            set {
                this.ResponsibleEmployee2IDField = value;
            }
        }
        
        /// <summary>
        /// Responsible_UserID is written after both ResponsibleEmployee IDs. After the shared
        /// Responsible prefix, the underscore (0x5F) sorts after uppercase E (0x45).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Responsible_UserID {
            get {
                return this.Responsible_UserIDField;
            }
            set {
                this.Responsible_UserIDField = value;
            }
        }
        
        /// <summary>
        /// SalesQuantity is decimal, so fractional quantities such as 0.5 are kept exactly, unlike
        /// the int count fields.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SalesQuantity {
            get {
                return this.SalesQuantityField;
            }
            set {
                this.SalesQuantityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScaleFont1 {
            get {
                return this.ScaleFont1Field;
            }
            set {
                this.ScaleFont1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScaleFont2 {
            get {
                return this.ScaleFont2Field;
            }
            set {
                this.ScaleFont2Field = value;
            }
        }
        
        /// <summary>
        /// The scale-related members are independent. Setting SoldViaScale to false does not clear
        /// ScaleProductID or ScaleProductPrice; they keep their last values.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScaleProductID {
            get {
                return this.ScaleProductIDField;
            }
            set {
                this.ScaleProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ScaleProductPrice {
            get {
                return this.ScaleProductPriceField;
            }
            set {
                this.ScaleProductPriceField = value;
            }
        }
        
        /// <summary>
        /// The serializer writes list elements in sequence and reads them back in the same
        /// sequence. The order a caller builds in SellingOptions is therefore preserved across a
        /// round trip, but nothing here sorts it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> SellingOptions {
            get {
                return this.SellingOptionsField;
            }
            set {
                this.SellingOptionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SmallUnitsProductID {
            get {
                return this.SmallUnitsProductIDField;
            }
            set {
                this.SmallUnitsProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SoldViaScale {
            get {
                return this.SoldViaScaleField;
            }
            set {
                this.SoldViaScaleField = value;
            }
        }
        
        /// <summary>
        /// StartTime is never compared with EndTime here, so a start later than the end is stored
        /// without complaint.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }
        
        /// <summary>
        /// Like the other lists, StorageAreas shares its reference with the caller in both
        /// directions.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> StorageAreas {
            get {
                return this.StorageAreasField;
            }
            set {
                this.StorageAreasField = value;
            }
        }

        /// <summary>
        /// SubCategoryID has no digit while its companions run 2 to 5. Because its name is a prefix
        /// of theirs, ordinal order writes it first.
        /// </summary>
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
        public int SubCategoryID2 {
            get {
                return this.SubCategoryID2Field;
            }
            set {
                this.SubCategoryID2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubCategoryID3 {
            get {
                return this.SubCategoryID3Field;
            }
            set {
                this.SubCategoryID3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubCategoryID4 {
            get {
                return this.SubCategoryID4Field;
            }
            set {
                this.SubCategoryID4Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubCategoryID5 {
            get {
                return this.SubCategoryID5Field;
            }
            set {
                this.SubCategoryID5Field = value;
            }
        }
        
        /// <summary>
        /// TransExist is a plain stored flag that nothing here computes. It reflects only what the
        /// last writer or the incoming XML set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TransExist {
            get {
                return this.TransExistField;
            }
            set {
                this.TransExistField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TransferPackageOnly {
            get {
                return this.TransferPackageOnlyField;
            }
            set {
                this.TransferPackageOnlyField = value;
            }
        }
        
        /// <summary>
        /// VenueID sorts last among the uppercase names, just before mLocationID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
        
        /// <summary>
        /// The lowercase initial is part of both the property and the wire name. Renaming this
        /// member to LocationID would clash with the existing LocationID member and break readers
        /// that expect mLocationID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int mLocationID {
            get {
                return this.mLocationIDField;
            }
            set {
                this.mLocationIDField = value;
            }
        }
    }
}
