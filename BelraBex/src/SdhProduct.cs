/*
 * Holds one product's settings and writes them to the SdlProducts table, alongside static helpers
 * for stock, prices, rates and statuses. Save builds an INSERT when the ID is -1 and an UPDATE
 * otherwise, then refreshes the product tree, the cached product list, category mapping and rate
 * links; SaveWebProduct adds a name check and activity logs around it. UpdateStockOnHand resolves
 * masters and recipes, converts quantities with getProductMeasurementQty and draws SdlGoodsOnHand
 * lots down first in, first out, and UpdateRecipeStockOnHand recurses through ingredients into it.
 * Many members read SdlCache, mainly ActiveVenue, Products and ProductTypes, and some reload
 * SdlCache.Products after writing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

using static BelraBex.Structs;
using static BelraBex.Enums;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data.SqlTypes;

namespace BelraBex
{
    /// <summary>
    /// Each of the three constructors copies the active venue's ID from SdlCache.ActiveVenue, so a
    /// venue must be active before an instance is constructed. Values live in private fields behind
    /// plain get/set properties, except LocationID, whose backing field is also public, and a few
    /// auto-properties such as CostPrice, MeasurementID and RRP. Many ID fields start at -1, and
    /// Save tells a new product from an existing one by the ID alone.
    /// </summary>
    public class SdhProduct
    {
        #region PropertyMembers

        /// <summary>
        /// Save joins this list into a comma-separated string for the StorageAreas column, so [3,
        /// 7] is written as "3,7". A null list is tolerated and gives an empty string before
        /// quoting.
        /// </summary>
        private List<int> mStorageAreas = new List<int>();

        /// <summary>
        /// Joined and saved the same way as mStorageAreas, into the SellingOptions column.
        /// </summary>
        private List<int> mSellingOptions = new List<int>();
        private List<int> mImageIDs = new List<int>();

        /// <summary>
        /// Save treats exactly -1 as a new product and replaces it with the next SdlProducts
        /// sequence value. Any other value, even 0, goes down the UPDATE path and is matched by
        /// ProductID in the WHERE clause.
        /// </summary>
        private int mProductID = -1;
        private bool mOnlineOrdering = false;
        /// <summary>
        /// Save refuses to run while this is zero or below. It is also the key that MaySellProduct
        /// and initProductType match against the cached product types, and the type whose taxes
        /// UpdateStockOnHand reads for new stock lots.
        /// </summary>
        private int mProductTypeID = -1;
        /// <summary>
        /// Changed outside Save by UpdateProductStatus and by DoProductStatus, which follows
        /// reservation check-in and check-out events.
        /// </summary>
        private int mProductStatusID = -1;
        /// <summary>
        /// Overwritten by every constructor with the active venue's ID. The list helpers below keep
        /// only products whose VenueID equals the active venue's ID.
        /// </summary>
        private int mVenueID = -1;
        /// <summary>
        /// When Save succeeds with this false, the product is removed from all rates. The
        /// smaller-unit picker lists only inactive products, while the master picker lists only
        /// active ones.
        /// </summary>
        private bool mIsActive = true;
        private bool mIsTaxable = true;
        private bool mOwnWebsiteProduct = false;
        private bool mNeverIssued = true;
        private bool mIsSmallProduct = false;
        private bool mIsHidden = false;
        private bool mIsCustomRatePackage = false;

        /// <summary>
        /// Written as an int through Utils.SQLSetIdParm into the ImageIndex column.
        /// </summary>
        private int mImageIndex = 0;
        private bool mInternetBlocked = false;
        private bool mExcludeFromSurveys = false;
        private bool mIsDummy = false;
        private string mName = "";
        private string mDescription = "";
        private string mPostings = "";
        /// <summary>
        /// SetProductSequence sets this from a MultiSelectSequenceModel index before saving; Save
        /// writes it to DispSequence.
        /// </summary>
        private int mDispSequence = 0;
        /// <summary>
        /// Foreground colour channels, all 0 by default, which is black; each is cast to int and
        /// written to ColForeR, ColForeG and ColForeB.
        /// </summary>
        private byte mColorForeR = 0;
        private byte mColorForeG = 0;
        private byte mColorForeB = 0;
        /// <summary>
        /// Background channels default to 255 each, which is white, and go to ColBackR, ColBackG
        /// and ColBackB the same way.
        /// </summary>
        private byte mColorBackR = 255;
        private byte mColorBackG = 255;
        private byte mColorBackB = 255;
        /// <summary>
        /// Filled lazily by initProductType from SdlCache.ProductTypes. MemberwiseClone copies the
        /// reference, so clones share the same type object.
        /// </summary>
        private SdhProductType mProductType;
        /// <summary>
        /// Set only when Save inserts a new product, from the local clock. The UPDATE never writes
        /// it, so the stored creation date is kept on later saves.
        /// </summary>
        private DateTime mDateCreated;
        /// <summary>
        /// Written with decimal.ToString() into the CostPerc column on both the insert and the
        /// update.
        /// </summary>
        private decimal mCostPerc = 0m;
        /// <summary>
        /// Sub-category fields start at 0, while the extra category IDs start at -1. The activity
        /// log shows a negative category ID as "&lt; None &gt;", but it looks sub-category names up
        /// even when the ID is 0.
        /// </summary>
        private int mSubCategoryID = 0;
        private int mCategoryID2 = -1;
        private int mCategoryID3 = -1;
        private int mCategoryID4 = -1;
        private int mCategoryID5 = -1;
        /// <summary>
        /// UpdateStockOnHand moves stock only for stock items, small products and recipes; with all
        /// three flags false a stock call returns zero and writes nothing. The master picker also
        /// lists only stock items.
        /// </summary>
        private bool mIsStockItem = false;
        /// <summary>
        /// Saved to NumUnitsInPackage. GetNumUnitsInPackage reads that column straight from the
        /// database rather than from this field.
        /// </summary>
        private int mNumUnitsInPackage = 0;
        private bool mTransferPackageOnly = false;
        private string mPackageName = "";
        /// <summary>
        /// A double, unlike the decimal price fields; Save writes it with ToString into
        /// ProfitMargin.
        /// </summary>
        private double mProfitMargin = 0.0d;
        /// <summary>
        /// ReOrderLevel and PackagesOnHand are plain numbers saved as they are. The stock routines
        /// keep their balances in SdlGoodsOnHand rows, not in these fields.
        /// </summary>
        private int mReOrderLevel = 0;
        private int mPackagesOnHand = 0;
        private bool mNeverSold = false;
        /// <summary>
        /// Written to the ReOrderResponsible_UserID1 and ReOrderResponsible_UserID2 columns,
        /// although the properties carry the Employee names.
        /// </summary>
        private int mResponsibleEmployee1ID = -1;
        private int mResponsibleEmployee2ID = -1;
        private int mImage1ID = -1;
        private int mImage2ID = -1;
        private int mImage3ID = -1;
        private int mImage4ID = -1;
        /// <summary>
        /// A recipe holds no stock of its own. UpdateStockOnHand hands it to
        /// UpdateRecipeStockOnHand, and only when a transaction ID is given; the smaller-unit
        /// picker leaves recipes out.
        /// </summary>
        private bool mIsRecipe = false;
        /// <summary>
        /// The three smaller-unit flags are saved as they are. Only products with
        /// NeverSoldSmallerUnits true can be picked as masters by LoadChooseMasterProductList.
        /// </summary>
        private bool mCanBeSoldSmallerUnits = false;
        private bool mNeverSoldSmallerUnits = true;
        private bool mOnlySoldSmallerUnits = false;
        /// <summary>
        /// The activity log records a change here only when the new value is positive.
        /// </summary>
        private int mSmallUnitProductID = -1;
        private int mMiniBarCategoryID = -1;
        /// <summary>
        /// A positive value here replaces the storage area that callers pass to UpdateStockOnHand.
        /// </summary>
        private int mMiniBarStorageAreaID = -1;

        /// <summary>
        /// Public as well as exposed through LocationID, so callers can change it either way; Save
        /// writes it to the LocationID column.
        /// </summary>
        public int mLocationID = -1;
        /// <summary>
        /// Save writes it with ToString into Price. DoProductRates takes its price from the caller,
        /// not from this field.
        /// </summary>
        private decimal mPrice = 0m;
        /// <summary>
        /// A positive value links a small product to its master. UpdateStockOnHand and
        /// GetProductCurrentCostPrice then draw on the master's stock lots, and the smaller-unit
        /// picker lists only products with no master yet.
        /// </summary>
        private int mMasterProductID = -1;
        /// <summary>
        /// getMeasurementText reads 0, 1 and 2 as Units, Volume and Weight. The stock code uses 1
        /// and 2 to scale bulk quantities by 1000 and 1000000.
        /// </summary>
        private int mMeasurementTypeID = 0;
        /// <summary>
        /// Defaults to 1. It divides recipe amounts into ingredient units and forms the ratio
        /// between a smaller unit and its master in the cost code.
        /// </summary>
        private decimal mSalesQuantity = 1m;
        private int mResponsible_UserID = -1;
        private bool mCanBePurchased = false;
        /// <summary>
        /// Save reads the cached value of this flag before it saves. A change from false to true
        /// removes the product from all rates.
        /// </summary>
        private bool mIsBulkProduct = false;
        private bool mMaySwopInPos = false;
        /// <summary>
        /// No initializer, so both times are null until set, and Save passes them as they are to
        /// Utils.SQLString.
        /// </summary>
        private string mStartTime;
        private string mEndTime;
        private int mBookingIntervalID = 0;
        private string mBarCode = "";
        /// <summary>
        /// Save resets any value below SdlCache.DefaultScaleProductID to -1. GetNextScaleProdID
        /// hands out new values from 1000 upward, and ScaleProdIDExist checks for clashes with
        /// other products.
        /// </summary>
        private int mScaleProductID = -1;
        private int mScaleFont1 = 7;
        private int mScaleFont2 = 3;
        /// <summary>
        /// Defaults to 0. getProductMeasurementQty divides a scale barcode's price by this value to
        /// get the quantity sold.
        /// </summary>
        private decimal mScaleProductPrice;
        private bool mTransExist = true;
        private bool mCanBeSoldAsDouble = false;

        private int mPortionedProductID = -1;
        private bool mPurchased = true;
        private bool mIsPortioned = false;
        private int mPortions = 0;
        /// <summary>
        /// The three portion flags are saved to CanBeSoldAsPortion, NeverSoldAsPortion and
        /// OnlySoldAsPortion; the column names are singular while the fields are plural.
        /// </summary>
        private bool mCanBeSoldAsPortions = false;
        private bool mNeverSoldAsPortions = false;
        private bool mOnlySoldAsPortions = false;
        private bool mPermitWithinRecipe = true;
        /// <summary>
        /// Sub-categories 2 to 5 start at 0 and pair with CategoryID2 to CategoryID5; the activity
        /// log checks each one separately.
        /// </summary>
        private int mSubCategoryID2 = 0;
        private int mSubCategoryID3 = 0;
        private int mSubCategoryID4 = 0;
        private int mSubCategoryID5 = 0;
        #endregion

        #region PropertyMethods

        public bool OnlineOrdering
        {
            get
            {
                return mOnlineOrdering;
            }

            set
            {
                mOnlineOrdering = value;
            }
        }

        /// <summary>
        /// Reads and writes the public mLocationID field, so the property and direct field access
        /// always see the same value.
        /// </summary>
        public int LocationID
        {
            get
            {
                return mLocationID;
            }

            set
            {
                mLocationID = value;
            }
        }

        public bool PermitWithinRecipe
        {
            get
            {
                return mPermitWithinRecipe;
            }

            set
            {
                mPermitWithinRecipe = value;
            }
        }

        public int Portions
        {
            get
            {
                return mPortions;
            }

            set
            {
                mPortions = value;
            }
        }

        public bool IsPortioned
        {
            get
            {
                return mIsPortioned;
            }

            set
            {
                mIsPortioned = value;
            }
        }

        public bool CanBeSoldAsPortions
        {
            get
            {
                return mCanBeSoldAsPortions;
            }

            set
            {
                mCanBeSoldAsPortions = value;
            }
        }

        public bool NeverSoldAsPortions
        {
            get
            {
                return mNeverSoldAsPortions;
            }

            set
            {
                mNeverSoldAsPortions = value;
            }
        }

        public bool OnlySoldAsPortions
        {
            get
            {
                return mOnlySoldAsPortions;
            }

            set
            {
                mOnlySoldAsPortions = value;
            }
        }

        public int PortionedProductID
        {
            get
            {
                return mPortionedProductID;
            }

            set
            {
                mPortionedProductID = value;
            }
        }

        public bool CanBeSoldAsDouble
        {
            get
            {
                return mCanBeSoldAsDouble;
            }

            set
            {
                mCanBeSoldAsDouble = value;
            }
        }

        public int ScaleProductID
        {
            get
            {
                return mScaleProductID;
            }

            set
            {
                mScaleProductID = value;
            }
        }

        public int ScaleFont1
        {
            get
            {
                return mScaleFont1;
            }

            set
            {
                mScaleFont1 = value;
            }
        }

        public int ScaleFont2
        {
            get
            {
                return mScaleFont2;
            }

            set
            {
                mScaleFont2 = value;
            }
        }

        public decimal ScaleProductPrice
        {
            get
            {
                return mScaleProductPrice;
            }

            set
            {
                mScaleProductPrice = value;
            }
        }

        public int BookingIntervalID
        {
            get
            {
                return mBookingIntervalID;
            }

            set
            {
                mBookingIntervalID = value;
            }
        }

        public string StartTime
        {
            get
            {
                return mStartTime;
            }

            set
            {
                mStartTime = value;
            }
        }

        public string EndTime
        {
            get
            {
                return mEndTime;
            }

            set
            {
                mEndTime = value;
            }
        }

        public bool TransExist
        {
            get
            {
                return mTransExist;
            }

            set
            {
                mTransExist = value;
            }
        }

        public bool Purchased
        {
            get
            {
                return mPurchased;
            }

            set
            {
                mPurchased = value;
            }
        }

        public bool MaySwopInPos
        {
            get
            {
                return mMaySwopInPos;
            }

            set
            {
                mMaySwopInPos = value;
            }
        }

        public string BarCode
        {
            get
            {
                return mBarCode;
            }

            set
            {
                mBarCode = value;
            }
        }

        public bool IsBulkProduct
        {
            get
            {
                return mIsBulkProduct;
            }

            set
            {
                mIsBulkProduct = value;
            }
        }

        /// <summary>
        /// MeasurementID and MealCategoryID are auto-properties starting at 0. Save writes both,
        /// and GetProductMeasurmentID reads MeasurementID back from the database.
        /// </summary>
        public int MeasurementID { get; set; }
        public int MealCategoryID { get; set; }
        public bool CanBePurchased
        {
            get
            {
                return mCanBePurchased;
            }

            set
            {
                mCanBePurchased = value;
            }
        }

        public decimal Price
        {
            get
            {
                return mPrice;
            }

            set
            {
                mPrice = value;
            }
        }

        public decimal CostPrice { get; set; }

        /// <summary>
        /// Left at the default DateTime value, this is earlier than SqlDateTime.MinValue, so Save
        /// leaves the CostPriceDate column out rather than send that value.
        /// </summary>
        public DateTime CostPriceDate { get; set; }

        public int MiniBarStorageAreaID
        {
            get
            {
                return mMiniBarStorageAreaID;
            }

            set
            {
                mMiniBarStorageAreaID = value;
            }
        }

        public int MiniBarCategoryID
        {
            get
            {
                return mMiniBarCategoryID;
            }

            set
            {
                mMiniBarCategoryID = value;
            }
        }

        public int CategoryID2
        {
            get
            {
                return mCategoryID2;
            }

            set
            {
                mCategoryID2 = value;
            }
        }

        public int CategoryID3
        {
            get
            {
                return mCategoryID3;
            }

            set
            {
                mCategoryID3 = value;
            }
        }

        public int CategoryID4
        {
            get
            {
                return mCategoryID4;
            }

            set
            {
                mCategoryID4 = value;
            }
        }

        public int CategoryID5
        {
            get
            {
                return mCategoryID5;
            }

            set
            {
                mCategoryID5 = value;
            }
        }

        public int SubCategoryID2
        {
            get
            {
                return mSubCategoryID2;
            }

            set
            {
                mSubCategoryID2 = value;
            }
        }

        public int SubCategoryID3
        {
            get
            {
                return mSubCategoryID3;
            }

            set
            {
                mSubCategoryID3 = value;
            }
        }

        public int SubCategoryID4
        {
            get
            {
                return mSubCategoryID4;
            }

            set
            {
                mSubCategoryID4 = value;
            }
        }

        public int SubCategoryID5
        {
            get
            {
                return mSubCategoryID5;
            }

            set
            {
                mSubCategoryID5 = value;
            }
        }

        public bool OwnWebsiteProduct
        {
            get
            {
                return mOwnWebsiteProduct;
            }

            set
            {
                mOwnWebsiteProduct = value;
            }
        }

        public bool NeverIssued
        {
            get
            {
                return mNeverIssued;
            }

            set
            {
                mNeverIssued = value;
            }
        }

        public bool IsSmallProduct
        {
            get
            {
                return mIsSmallProduct;
            }

            set
            {
                mIsSmallProduct = value;
            }
        }

        public decimal SalesQuantity
        {
            get
            {
                return mSalesQuantity;
            }

            set
            {
                mSalesQuantity = value;
            }
        }

        public int MeasurementTypeID
        {
            get
            {
                return mMeasurementTypeID;
            }

            set
            {
                mMeasurementTypeID = value;
            }
        }

        public int Responsible_UserID
        {
            get
            {
                return mResponsible_UserID;
            }

            set
            {
                mResponsible_UserID = value;
            }
        }

        public int MasterProductID
        {
            get
            {
                return mMasterProductID;
            }

            set
            {
                mMasterProductID = value;
            }
        }

        public int SmallUnitsProductID
        {
            get
            {
                return mSmallUnitProductID;
            }

            set
            {
                mSmallUnitProductID = value;
            }
        }

        public bool OnlySoldSmallerUnits
        {
            get
            {
                return mOnlySoldSmallerUnits;
            }

            set
            {
                mOnlySoldSmallerUnits = value;
            }
        }

        public bool NeverSoldSmallerUnits
        {
            get
            {
                return mNeverSoldSmallerUnits;
            }

            set
            {
                mNeverSoldSmallerUnits = value;
            }
        }

        public bool CanBeSoldSmallerUnits
        {
            get
            {
                return mCanBeSoldSmallerUnits;
            }

            set
            {
                mCanBeSoldSmallerUnits = value;
            }
        }

        public bool IsRecipe
        {
            get
            {
                return mIsRecipe;
            }

            set
            {
                mIsRecipe = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's list itself, so later changes to that list appear in the
        /// next Save. Null is accepted and saved as an empty string.
        /// </summary>
        public List<int> SellingOptions
        {
            get
            {
                return mSellingOptions;
            }

            set
            {
                mSellingOptions = value;
            }
        }

        public int ResponsibleEmployee2ID
        {
            get
            {
                return mResponsibleEmployee2ID;
            }

            set
            {
                mResponsibleEmployee2ID = value;
            }
        }

        public int ResponsibleEmployee1ID
        {
            get
            {
                return mResponsibleEmployee1ID;
            }

            set
            {
                mResponsibleEmployee1ID = value;
            }
        }

        public bool NeverSold
        {
            get
            {
                return mNeverSold;
            }

            set
            {
                mNeverSold = value;
            }
        }

        public int PackagesOnHand
        {
            get
            {
                return mPackagesOnHand;
            }

            set
            {
                mPackagesOnHand = value;
            }
        }

        public int ReOrderLevel
        {
            get
            {
                return mReOrderLevel;
            }

            set
            {
                mReOrderLevel = value;
            }
        }

        public double ProfitMargin
        {
            get
            {
                return mProfitMargin;
            }

            set
            {
                mProfitMargin = value;
            }
        }

        public bool TransferPackageOnly
        {
            get
            {
                return mTransferPackageOnly;
            }

            set
            {
                mTransferPackageOnly = value;
            }
        }

        public int NumUnitsInPackage
        {
            get
            {
                return mNumUnitsInPackage;
            }

            set
            {
                mNumUnitsInPackage = value;
            }
        }

        public string PackageName
        {
            get
            {
                return mPackageName;
            }

            set
            {
                mPackageName = value;
            }
        }

        public bool IsStockItem
        {
            get
            {
                return mIsStockItem;
            }

            set
            {
                mIsStockItem = value;
            }
        }

        public int SubCategoryID
        {
            get
            {
                return mSubCategoryID;
            }

            set
            {
                mSubCategoryID = value;
            }
        }

        public bool ExcludeFromSurveys
        {
            get
            {
                return mExcludeFromSurveys;
            }

            set
            {
                mExcludeFromSurveys = value;
            }
        }

        /// <summary>
        /// Shares the caller's list in the same way as SellingOptions.
        /// </summary>
        public List<int> StorageAreas
        {
            get
            {
                return mStorageAreas;
            }

            set
            {
                mStorageAreas = value;
            }
        }

        public int Image1ID
        {
            get
            {
                return mImage1ID;
            }

            set
            {
                mImage1ID = value;
            }
        }

        public int Image2ID
        {
            get
            {
                return mImage2ID;
            }

            set
            {
                mImage2ID = value;
            }
        }

        public int Image3ID
        {
            get
            {
                return mImage3ID;
            }

            set
            {
                mImage3ID = value;
            }
        }

        public int Image4ID
        {
            get
            {
                return mImage4ID;
            }

            set
            {
                mImage4ID = value;
            }
        }

        public List<int> ImageIDs
        {
            get
            {
                return mImageIDs;
            }

            set
            {
                mImageIDs = value;
            }
        }

        public int ProductID
        {
            get
            {
                return mProductID;
            }

            set
            {
                mProductID = value;
            }
        }

        public int ProductTypeID
        {
            get
            {
                return mProductTypeID;
            }

            set
            {
                mProductTypeID = value;
            }
        }

        public int ProductStatusID
        {
            get
            {
                return mProductStatusID;
            }

            set
            {
                mProductStatusID = value;
            }
        }

        public int VenueID
        {
            get
            {
                return mVenueID;
            }

            set
            {
                mVenueID = value;
            }
        }

        public int DisplaySequence
        {
            get
            {
                return mDispSequence;
            }

            set
            {
                mDispSequence = value;
            }
        }

        public int ImageIndex
        {
            get
            {
                return mImageIndex;
            }

            set
            {
                mImageIndex = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return mIsActive;
            }

            set
            {
                mIsActive = value;
            }
        }

        public bool IsTaxable
        {
            get
            {
                return mIsTaxable;
            }

            set
            {
                mIsTaxable = value;
            }
        }

        public bool IsHidden
        {
            get
            {
                return mIsHidden;
            }

            set
            {
                mIsHidden = value;
            }
        }

        public bool IsCustomRatePackage
        {
            get
            {
                return mIsCustomRatePackage;
            }

            set
            {
                mIsCustomRatePackage = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        public string Description
        {
            get
            {
                return mDescription;
            }

            set
            {
                mDescription = value;
            }
        }

        public string Postings
        {
            get
            {
                return mPostings;
            }

            set
            {
                mPostings = value;
            }
        }

        public byte ForeColorR
        {
            get
            {
                return mColorForeR;
            }

            set
            {
                mColorForeR = value;
            }
        }

        public byte ForeColorG
        {
            get
            {
                return mColorForeG;
            }

            set
            {
                mColorForeG = value;
            }
        }

        public byte ForeColorB
        {
            get
            {
                return mColorForeB;
            }

            set
            {
                mColorForeB = value;
            }
        }

        public byte BackColorR
        {
            get
            {
                return mColorBackR;
            }

            set
            {
                mColorBackR = value;
            }
        }

        public byte BackColorG
        {
            get
            {
                return mColorBackG;
            }

            set
            {
                mColorBackG = value;
            }
        }

        public byte BackColorB
        {
            get
            {
                return mColorBackB;
            }

            set
            {
                mColorBackB = value;
            }
        }

        public DateTime DateCreated
        {
            get
            {
                return mDateCreated;
            }

            set
            {
                mDateCreated = value;
            }
        }

        public decimal CostPerc
        {
            get
            {
                return mCostPerc;
            }

            set
            {
                mCostPerc = value;
            }
        }

        /// <summary>
        /// Written to the SoldViaScale column. The scale quantity logic in this class works from
        /// the barcode and mScaleProductPrice, not from this flag.
        /// </summary>
        public bool SoldViaScale { get; set; }

        public decimal RRP { get; set; }

        public bool MaySwopForActivity { get; set; }
        #endregion

        #region ClassConstructors
        /// <summary>
        /// Loads nothing from the database. Only the ID and the active venue are set, and every
        /// other field keeps its default until the caller fills it.
        /// </summary>
        public SdhProduct(int prodID)
        {
            mProductID = prodID;
            mVenueID = SdlCache.ActiveVenue.VenueID;
        }

        /// <summary>
        /// Same as the ID-only constructor, plus the product type, which Save requires to be
        /// positive.
        /// </summary>
        public SdhProduct(int prodTypeID, int prodID)
        {
            mProductTypeID = prodTypeID;
            mProductID = prodID;
            mVenueID = SdlCache.ActiveVenue.VenueID;
        }

        /// <summary>
        /// Leaves ProductID at -1, so a later Save inserts a new row.
        /// </summary>
        public SdhProduct()
        {
            mVenueID = SdlCache.ActiveVenue.VenueID;
        }
        #endregion

        /// <summary>
        /// Value fields and strings are copied, so changing a number or flag on the clone leaves
        /// this instance alone; the cached product type reference is shared as well as the lists.
        /// </summary>
        public SdhProduct ShallowClone()
        {
            // Lists are shared with the clone, not copied.
            return (SdhProduct)this.MemberwiseClone();
        }

        /// <summary>
        /// Scans SdlCache.ProductTypes on every call rather than using the mProductType cache that
        /// initProductType fills. Example: if type 5 lists departments 2 and 7, department 7 gives
        /// true and department 3 gives false.
        /// </summary>
        public bool MaySellProduct(int pSalesDepartmentID)
        {
            foreach (SdhProductType d in SdlCache.ProductTypes)
            {
                if (this.mProductTypeID == d.ProductTypeID)
                {
                    // The first product type with a matching ID decides whether this sales
                    // department may sell the product; with no match it may not.
                    return d.SalesDepartments.Contains(pSalesDepartmentID);
                }
            }
            return false;
        }

        /// <summary>
        /// The log entries compare this instance with the stored copy, and the returned ID is this
        /// instance's mProductID.
        /// </summary>
        public int SaveWebProduct(SdhProduct pProduct, int pActiveUserID)
        {
            // A name already used by a different product is rejected with -2. A failed save
            // returns -1, and success returns the product ID.
            int productID = SdlCache.GetProductID(pProduct.Name);
            // Example: saving product 42 under the name the cache holds for 42 passes, while a
            // name the cache maps to product 17 returns -2. A new product, with ID -1, is rejected
            // by any positive match.
            bool isFoundProductNameCurrentlyBeingEdited = productID > 0 && productID != pProduct.ProductID;
            if (isFoundProductNameCurrentlyBeingEdited)
            {
                return -2;
            }

            SdhProduct loadedProduct = null;
            // A new product, or one with ID 0, skips the load, so no activity is logged for it.
            if (pProduct.ProductID > 0)
            {
                // The stored product is loaded before saving, so the activity log can compare old
                // and new values.
                loadedProduct = SdhProducts.GetProduct(pProduct.ProductID);
            }

            // Save is not wrapped here, so its wrapped exception passes straight to the caller,
            // and -1 is returned only when Save reports false.
            bool saveSuccessful = pProduct.Save();

            if (saveSuccessful)
            {
                // Changes are logged only for products that are not accommodation, and only when
                // they already existed.
                if (loadedProduct != null && SdhProducts.GetProductTypesType(loadedProduct.ProductTypeID) == Enums.ProductTypeTypes.NonAccommodation)
                {
                    // An exception while logging comes out of this method after the row has
                    // already been saved.
                    this.doProductActivityLogs(loadedProduct, pActiveUserID);
                }
                return this.mProductID;
            }
            return -1;
        }

        /// <summary>
        /// Returns true only when exactly one row changed. The steps run in a fixed order:
        /// validate, normalise the scale ID, join the ID lists, build the SQL, read the old bulk
        /// flag from the cache, execute, then update the tree, cache, category mapping and rates.
        /// Database errors are rethrown wrapped with the product and type IDs, while the type guard
        /// returns false before any database work.
        /// </summary>
        public bool Save()
        {
            bool saved = false;
            bool isNew = false;
            // Products without a positive type are refused before any field changes or any
            // database call.
            if (mProductTypeID <= 0)
            {
                return false;
            }

            // A scale ID below the venue's default scale ID counts as unset and is stored as -1.
            if (mScaleProductID < SdlCache.DefaultScaleProductID)
            {
                mScaleProductID = -1;
            }

            string sql;
            string storageAreaIDs = "";
            string sellingOptionIDs = "";
            // Holds the bulk flag as the cache had it before this save, read just before the
            // command runs.
            bool wasProductBulk;
            if (this.mStorageAreas != null)
            {
                // Example: IDs 3 and 7 build "3,7," here, and the trim below leaves "3,7".
                foreach (int storageAreaID in this.mStorageAreas)
                {
                    storageAreaIDs = storageAreaIDs + storageAreaID.ToString() + ",";
                }
            }
            // The trailing comma is removed. An empty list stays as an empty string.
            if (storageAreaIDs.Length > 1)
            {
                // A single ID such as "5," has length 2, so it is trimmed to "5" as well.
                storageAreaIDs = storageAreaIDs.Substring(0, storageAreaIDs.Length - 1);
            }

            sellingOptionIDs = "";

            if (this.mSellingOptions != null)
            {
                // The same joining as the storage areas. Both strings are written on the insert
                // and the update paths.
                foreach (int sellingOptionID in this.mSellingOptions)
                {
                    sellingOptionIDs = sellingOptionIDs + sellingOptionID.ToString() + ",";
                }
            }
            if (sellingOptionIDs.Length > 1)
            {
                sellingOptionIDs = sellingOptionIDs.Substring(0, sellingOptionIDs.Length - 1);
            }

            // A product ID of -1 marks a new product. It gets the next sequence value and a
            // creation date, and isNew makes the later code use INSERT and add it to the tree and
            // the cache.
            if (this.mProductID == -1)
            {
                // The new ID and date are stored on the object before the INSERT runs. After a
                // failed insert the object no longer holds -1, so a second Save builds an UPDATE.
                mProductID = SdlSequence.GetNextValue("SdlProducts");
                mDateCreated = System.DateTime.Now;
                isNew = true;

                // Each column named here must line up with one value at the same place in the
                // VALUES list built below. Adding a column means adding its value at the matching
                // position, including the optional CostPriceDate pair.
                sql = "INSERT INTO SdlProducts (ProductID,ProductTypeID,VenueID,Name,IsActive,IsTaxable,IsHidden,IsDummy,IntBlocked,Description,Postings,DispSequence,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB,ImageIndex,ProductStatusID,DateCreated,CostPerc,IsCustomRatePackage,Image1ID,Image2ID,Image3ID,Image4ID,ExcludeFromSurveys,SubCategoryID,StockItem,PackageName,NumUnitsInPackage,TransferPackageOnly,ProfitMargin,ReOrderLevel,PackagesOnHand,NeverSold,ReOrderResponsible_UserID1,ReOrderResponsible_UserID2,StorageAreas,SellingOptions,IsRecipe,CanBeSoldSmallerUnits,NeverSoldSmallerUnits,OnlySoldSmallerUnits,SmallUnitProductID,MasterProductID,Responsible_UserID,MeasurementTypeID,SalesQuantity,IsSmallProduct,NeverIssued,OwnWebsiteProduct,SubCategoryID2,SubCategoryID3,SubCategoryID4,SubCategoryID5,CategoryID2,CategoryID3,CategoryID4,CategoryID5,MiniBarCategoryID,MiniBarStorageAreaID,Price,CanBePurchased,IsBulkProduct,MeasurementID,MealCategoryID,BarCode,CostPrice";
                // CostPriceDate is written only when it is after the SQL minimum date. The column
                // list, the values and the parameter must all use that same test, or the counts
                // will not match.
                sql = sql + ((this.CostPriceDate > SqlDateTime.MinValue.Value) ? ",CostPriceDate" : "");
                sql = sql + ",MaySwopInPos,StartTime,EndTime,BookingIntervalID,Scale_ProductID,Scale_Price,ScaleFont1,ScaleFont2,CanBeSoldAsDouble,IsPortioned,Portions,CanBeSoldAsPortion,NeverSoldAsPortion,OnlySoldAsPortion,PortionedProductID,PermitWithinRecipe,SoldViaScale,LocationID,OnlineOrdering,RRP,MaySwopForActivity) VALUES (";
                // From here each value is appended in the column order above, separated by commas.
                sql = sql + Utils.SQLSetIdStr(this.mProductID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mProductTypeID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mVenueID);
                sql += ",";
                // The INSERT passes Name, Description and Postings through Tables.SQLString with a
                // table and column, while most other strings use Utils.SQLString.
                sql = sql + Tables.SQLString("SdlProducts", "Name", this.mName, false);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsActive);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsTaxable);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsHidden);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsDummy);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mInternetBlocked);
                sql += ",";
                sql = sql + Tables.SQLString("SdlProducts", "Description", this.mDescription, true);
                sql += ",";
                // Postings is checked against the Description column's rules.
                sql = sql + Tables.SQLString("SdlProducts", "Description", this.mPostings, true);
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm(this.mDispSequence));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorForeR));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorForeG));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorForeB));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorBackR));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorBackG));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorBackB));
                sql += ",";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm(this.mImageIndex));
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mProductStatusID);
                // DateCreated is a parameter rather than text. It is bound below when isNew is
                // set, which is the case on this whole path.
                sql += ",@DateCreated,";
                sql = sql + this.mCostPerc.ToString();
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsCustomRatePackage);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mImage1ID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mImage2ID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mImage3ID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mImage4ID);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mExcludeFromSurveys);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsStockItem);
                sql += ",";
                sql = sql + Utils.SQLString(this.mPackageName, true);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mNumUnitsInPackage);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mTransferPackageOnly);
                sql += ",";
                sql = sql + this.mProfitMargin.ToString();
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mReOrderLevel);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mPackagesOnHand);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverSold);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mResponsibleEmployee1ID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mResponsibleEmployee2ID);
                sql += ",";
                sql = sql + Utils.SQLString(storageAreaIDs, true);
                sql += ",";
                sql = sql + Utils.SQLString(sellingOptionIDs, true);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsRecipe);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBeSoldSmallerUnits);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverSoldSmallerUnits);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOnlySoldSmallerUnits);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mSmallUnitProductID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mMasterProductID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mResponsible_UserID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mMeasurementTypeID);
                sql += ",";
                sql = sql + this.mSalesQuantity.ToString();
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsSmallProduct);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverIssued);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOwnWebsiteProduct);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID2);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID3);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID4);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID5);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID2);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID3);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID4);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID5);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mMiniBarCategoryID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mMiniBarStorageAreaID);
                sql += ",";
                sql = sql + this.mPrice.ToString();
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBePurchased);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsBulkProduct);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.MeasurementID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.MealCategoryID);
                sql += ",";
                sql = sql + Utils.SQLString(mBarCode, true);
                sql += ",";
                // CostPrice is always a parameter, and the optional CostPriceDate placeholder
                // follows it under the same test as its column name.
                sql = sql + "@CostPrice";
                sql = sql + ((this.CostPriceDate > SqlDateTime.MinValue.Value) ? ",@CostPriceDate" : "");
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mMaySwopInPos);
                sql += ",";
                sql = sql + Utils.SQLString(this.mStartTime, true);
                sql += ",";
                sql = sql + Utils.SQLString(mEndTime, true);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mBookingIntervalID);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mScaleProductID);
                sql += ",";
                sql = sql + this.mScaleProductPrice.ToString();
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mScaleFont1);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mScaleFont2);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBeSoldAsDouble);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsPortioned);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mPortions);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBeSoldAsPortions);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverSoldAsPortions);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOnlySoldAsPortions);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mPortionedProductID);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mPermitWithinRecipe);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.SoldViaScale);
                sql += ",";
                sql = sql + Utils.SQLSetIdStr(this.mLocationID);
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOnlineOrdering);
                sql += ",";
                sql = sql + this.RRP.ToString();
                sql += ",";
                sql = sql + DatabaseHandler.SQLBoolean(this.MaySwopForActivity);
                // The closing bracket ends the VALUES list; MaySwopForActivity is the last column
                // on both paths.
                sql += " )";
            }
            else
            {
                // The UPDATE writes the product's fields by name and leaves out ProductID and
                // DateCreated. The creation date is therefore never overwritten, and the ProductID
                // appears only in the WHERE clause.
                sql = "UPDATE SdlProducts SET ProductTypeID=" + Utils.SQLSetIdStr(this.mProductTypeID);
                sql = sql + ",VenueID=";
                sql = sql + Utils.SQLSetIdStr(this.mVenueID);
                sql = sql + ",IsActive=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsActive);
                sql = sql + ",IsTaxable=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsTaxable);
                sql = sql + ",IntBlocked=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mInternetBlocked);
                sql = sql + ",IsHidden=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsHidden);
                sql = sql + ",IsDummy=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsDummy);
                sql = sql + ",Name=";
                // The UPDATE formats Name, Description and Postings with Utils.SQLString, without
                // the table and column that the INSERT passes.
                sql = sql + Utils.SQLString(this.mName, false);
                sql = sql + ",Description=";
                sql = sql + Utils.SQLString(this.mDescription, true);
                sql = sql + ",Postings=";
                sql = sql + Utils.SQLString(this.mPostings, true);
                sql = sql + ",DispSequence=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm(this.mDispSequence));
                sql = sql + ",ColForeR=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorForeR));
                sql = sql + ",ColForeG=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorForeG));
                sql = sql + ",ColForeB=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorForeB));
                sql = sql + ",ColBackR=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorBackR));
                sql = sql + ",ColBackG=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorBackG));
                sql = sql + ",ColBackB=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm((int)this.mColorBackB));
                sql = sql + ",ImageIndex=";
                sql = sql + Convert.ToString(Utils.SQLSetIdParm(this.mImageIndex));
                sql = sql + ",ProductStatusID=";
                sql = sql + Utils.SQLSetIdStr(this.mProductStatusID);
                sql = sql + ",CostPerc=";
                sql = sql + this.mCostPerc.ToString();
                sql = sql + ",IsCustomRatePackage=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsCustomRatePackage);
                sql = sql + ",Image1ID=";
                sql = sql + Utils.SQLSetIdStr(this.mImage1ID);
                sql = sql + ",Image2ID=";
                sql = sql + Utils.SQLSetIdStr(this.mImage2ID);
                sql = sql + ",Image3ID=";
                sql = sql + Utils.SQLSetIdStr(this.mImage3ID);
                sql = sql + ",Image4ID=";
                sql = sql + Utils.SQLSetIdStr(this.mImage4ID);
                sql = sql + ",ExcludeFromSurveys=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mExcludeFromSurveys);
                sql = sql + ",SubCategoryID=";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID);
                sql = sql + ",StockItem=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsStockItem);
                sql = sql + ",PackageName=";
                sql = sql + Utils.SQLString(this.mPackageName, true);
                sql = sql + ",NumUnitsInPackage=";
                sql = sql + Utils.SQLSetIdStr(this.mNumUnitsInPackage);
                sql = sql + ",TransferPackageOnly=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mTransferPackageOnly);
                sql = sql + ",ProfitMargin=";
                sql = sql + this.mProfitMargin.ToString();
                sql = sql + ",ReOrderLevel=";
                sql = sql + Utils.SQLSetIdStr(this.mReOrderLevel);
                sql = sql + ",PackagesOnHand=";
                sql = sql + Utils.SQLSetIdStr(this.mPackagesOnHand);
                sql = sql + ",NeverSold=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverSold);
                sql = sql + ",ReOrderResponsible_UserID1=";
                sql = sql + Utils.SQLSetIdStr(this.mResponsibleEmployee1ID);
                sql = sql + ",ReOrderResponsible_UserID2=";
                sql = sql + Utils.SQLSetIdStr(this.mResponsibleEmployee2ID);
                sql = sql + ",StorageAreas=";
                sql = sql + Utils.SQLString(storageAreaIDs, true);
                sql = sql + ",SellingOptions=";
                sql = sql + Utils.SQLString(sellingOptionIDs, true);
                sql = sql + ",IsRecipe=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsRecipe);
                sql = sql + ",CanBeSoldSmallerUnits=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBeSoldSmallerUnits);
                sql = sql + ",NeverSoldSmallerUnits=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverSoldSmallerUnits);
                sql = sql + ",OnlySoldSmallerUnits=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOnlySoldSmallerUnits);
                sql = sql + ",SmallUnitProductID=";
                sql = sql + Utils.SQLSetIdStr(this.mSmallUnitProductID);
                sql = sql + ",MasterProductID=";
                sql = sql + Utils.SQLSetIdStr(this.mMasterProductID);
                sql = sql + ",Responsible_UserID=";
                sql = sql + Utils.SQLSetIdStr(this.mResponsible_UserID);
                sql = sql + ",MeasurementTypeID=";
                sql = sql + Utils.SQLSetIdStr(this.mMeasurementTypeID);
                sql = sql + ",SalesQuantity=";
                sql = sql + this.mSalesQuantity.ToString();
                sql = sql + ",IsSmallProduct=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsSmallProduct);
                sql = sql + ",NeverIssued=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverIssued);
                sql = sql + ",OwnWebsiteProduct=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOwnWebsiteProduct);
                sql = sql + ",SubCategoryID2=";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID2);
                sql = sql + ",SubCategoryID3=";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID3);
                sql = sql + ",SubCategoryID4=";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID4);
                sql = sql + ",SubCategoryID5=";
                sql = sql + Utils.SQLSetIdStr(this.mSubCategoryID5);
                sql = sql + ",CategoryID2=";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID2);
                sql = sql + ",CategoryID3=";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID3);
                sql = sql + ",CategoryID4=";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID4);
                sql = sql + ",CategoryID5=";
                sql = sql + Utils.SQLSetIdStr(this.mCategoryID5);
                sql = sql + ",MiniBarCategoryID=";
                sql = sql + Utils.SQLSetIdStr(this.mMiniBarCategoryID);
                sql = sql + ",MiniBarStorageAreaID=";
                sql = sql + Utils.SQLSetIdStr(this.mMiniBarStorageAreaID);
                sql = sql + ",Price=";
                sql = sql + this.mPrice.ToString();
                sql = sql + ",CanBePurchased=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBePurchased);
                sql = sql + ",IsBulkProduct=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsBulkProduct);
                sql = sql + ",MeasurementID=";
                sql = sql + Utils.SQLSetIdStr(this.MeasurementID);
                sql = sql + ",MealCategoryID=";
                sql = sql + Utils.SQLSetIdStr(this.MealCategoryID);
                sql = sql + ",BarCode=";
                sql = sql + Utils.SQLString(mBarCode, true);
                sql = sql + ",CostPrice=";
                sql = sql + "@CostPrice";
                // The same CostPriceDate test as the INSERT decides whether the column is set. An
                // unset date leaves the stored date as it is.
                sql = sql + ((this.CostPriceDate > SqlDateTime.MinValue.Value) ? (",CostPriceDate" + "=" + "@CostPriceDate") : "");
                sql = sql + ",MaySwopInPos=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mMaySwopInPos);
                sql = sql + ",StartTime=";
                sql = sql + Utils.SQLString(this.mStartTime, true);
                sql = sql + ",EndTime=";
                sql = sql + Utils.SQLString(mEndTime, true);
                sql = sql + ",BookingIntervalID=";
                sql = sql + Utils.SQLSetIdStr(this.mBookingIntervalID);
                sql = sql + ",Scale_ProductID=";
                sql = sql + Utils.SQLSetIdStr(this.mScaleProductID);
                sql = sql + ",Scale_Price=";
                sql = sql + this.mScaleProductPrice.ToString();
                sql = sql + ",ScaleFont1=";
                sql = sql + Utils.SQLSetIdStr(this.mScaleFont1);
                sql = sql + ",ScaleFont2=";
                sql = sql + Utils.SQLSetIdStr(this.mScaleFont2);
                sql = sql + ",CanBeSoldAsDouble=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBeSoldAsDouble);
                sql = sql + ",IsPortioned=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mIsPortioned);
                sql = sql + ",Portions=";
                // Negative portion counts are stored as zero on update only.
                sql = sql + ((this.mPortions <= 0) ? 0 : this.mPortions).ToString();
                sql = sql + ",CanBeSoldAsPortion=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mCanBeSoldAsPortions);
                sql = sql + ",NeverSoldAsPortion=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mNeverSoldAsPortions);
                sql = sql + ",OnlySoldAsPortion=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOnlySoldAsPortions);
                sql = sql + ",PortionedProductID=";
                sql = sql + Utils.SQLSetIdStr(this.mPortionedProductID);
                sql = sql + ",PermitWithinRecipe=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mPermitWithinRecipe);
                sql = sql + ",SoldViaScale=";
                sql = sql + DatabaseHandler.SQLBoolean(this.SoldViaScale);
                sql = sql + ",LocationID=";
                sql = sql + Utils.SQLSetIdStr(this.mLocationID);
                sql = sql + ",OnlineOrdering=";
                sql = sql + DatabaseHandler.SQLBoolean(this.mOnlineOrdering);
                sql = sql + ",RRP=";
                sql = sql + this.RRP.ToString();
                sql = sql + ",MaySwopForActivity=";
                sql = sql + DatabaseHandler.SQLBoolean(this.MaySwopForActivity);
                sql += " WHERE ProductID=";
                // If no row has this ID, nothing changes, ExecuteNonQuery gives 0 and Save returns
                // false without touching the cache or tree.
                sql = sql + Utils.SQLSetIdStr(this.mProductID);
            }

            // The cached copy holds the old bulk flag, so it must be read before ResetProduct
            // overwrites the cache.
            wasProductBulk = false;

            // Retrieve the product in the cache, and check if the Is Bulk Product value changed
            foreach (SdhProduct product in SdlCache.Products)
            {
                // A new product is not in the cache yet, so wasProductBulk stays false. A new
                // product saved as bulk therefore counts as becoming bulk and is removed from all
                // rates.
                if (product.ProductID == this.ProductID)
                {
                    wasProductBulk = product.IsBulkProduct;
                    break;
                }
            }

            try
            {
                // A handler is opened for this call and disposed by the using block. Parameters
                // are added after CreateCommand and before ExecuteNonQuery.
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(sql, null);
                    if (isNew)
                    {
                        // Only the date part is stored as the creation date.
                        database.AddParameter("@DateCreated", DbType.DateTime, this.mDateCreated.Date, ParameterDirection.Input);
                    }
                    if (this.CostPriceDate > SqlDateTime.MinValue.Value)
                    {
                        // Bound under the same test that put @CostPriceDate into the SQL, so the
                        // placeholder and the parameter stay paired.
                        database.AddParameter("@CostPriceDate", DbType.DateTime, this.CostPriceDate, ParameterDirection.Input);
                    }
                    // CostPrice is bound on both paths because both SQL strings contain
                    // @CostPrice.
                    database.AddParameter("@CostPrice", DbType.Decimal, this.CostPrice, ParameterDirection.Input);
                    // The save counts only if exactly one row changed.
                    saved = (database.ExecuteNonQuery() == 1);
                }

                if (saved)
                {
                    SdhProduct before = null;
                    if (isNew)
                    {
                        // New products get a tree node under their venue and product type, built
                        // from the product's ID, name and description.
                        SdlTreeNode tvwNode = new SdlTreeNode(this.mVenueID);
                        tvwNode.appendNew(0, this.mVenueID, this.mProductTypeID, this.mProductID, -1, this.mName, this.mDescription);
                        // The product is registered through SdhProducts only after the row exists,
                        // so a failed insert never reaches the cache.
                        SdhProducts.AddProduct(this);
                    }
                    else
                    {
                        // A copy of the cached product is taken before the cache is reset, so that
                        // category mapping can compare the old and new values. This is done only
                        // when the venue maps by category.
                        SdhProduct cachedProduct = (!SdlCache.ActiveVenue.MapByCategory) ? null : SdlCache.Products.Find((SdhProduct P) => P.ProductID == this.mProductID);
                        if (cachedProduct != null)
                        {
                            before = (SdhProduct)cachedProduct.MemberwiseClone();
                        }
                        // ResetProduct runs only after the copy above is taken, so before still
                        // holds the old values.
                        SdhProducts.ResetProduct(this);
                    }
                    if (SdlCache.ActiveVenue.MapByCategory)
                    {
                        // before is null for new products, and for existing products not found in
                        // the cache, so DoProductMapping then receives no old values.
                        SdlAccountingExports.DoProductMapping(this, before);
                    }

                    // Runs after every successful save, whether the product is new or updated.
                    SBase.Utils.AppsProductsChanged(this.mVenueID);

                    // A product that is deactivated, or that becomes bulk, is removed from all
                    // rates. A product that was already bulk is left in place.
                    bool blnIsBulkProduct = (!wasProductBulk && this.mIsBulkProduct);

                    // Example: a product that was bulk, stays bulk and is deactivated is still
                    // removed, because either condition is enough. A product that stays active and
                    // was already bulk keeps its rates.
                    if ((!this.mIsActive || blnIsBulkProduct))
                    {
                        SdhMonthRates.RemoveProductFromAllRates(this.mProductID);
                    }
                }
            }
            catch (Exception ex)
            {
                // For a new product the message shows the sequence ID already assigned earlier in
                // this call.
                throw new Exception("Could not save ProductID=" + this.mProductID.ToString() + " on ProductTypeID=" + this.mProductTypeID.ToString(), ex);
            }
            return saved;
        }

        #region Product Activity Logs

        /// <summary>
        /// One activity entry is written for each changed field. A null stored product writes
        /// nothing.
        /// </summary>
        private void doProductActivityLogs(SdhProduct pLoadedProduct, int pActiveUserID)
        {
            // Each check below compares the stored copy with this instance and writes one entry
            // for that change. Several changes in one save give several entries, in the order of
            // the checks.
            if (pLoadedProduct != null)
            {
                try
                {
                    // Example: stored active and now inactive logs a deactivation, stored inactive
                    // and now active logs an activation, and an unchanged flag logs nothing.
                    if (pLoadedProduct.IsActive && !this.mIsActive)
                    {
                        SdlActivityLog.AddActivity("User deactivated product '" + this.mName + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }
                    else if (!pLoadedProduct.IsActive && this.mIsActive)
                    {
                        SdlActivityLog.AddActivity("User activated product '" + this.mName + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // string.Equals is case-sensitive, so a change of letter case alone is logged
                    // as a rename.
                    if (!pLoadedProduct.Name.Equals(this.mName))
                    {
                        SdlActivityLog.AddActivity("User changed product '" + pLoadedProduct.Name + "' to '" + this.mName + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // Only an added or changed smaller unit is logged; removing one is not.
                    if (pLoadedProduct.SmallUnitsProductID != this.SmallUnitsProductID && this.SmallUnitsProductID > 0)
                    {
                        SdlActivityLog.AddActivity("User added a new smaller unit product '" + BelraBex.SdhProducts.GetProductName(this.SmallUnitsProductID) + "' to master product '" + this.mName + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // Both sides are turned into words by getMeasurementText before logging.
                    if (pLoadedProduct.MeasurementTypeID != this.MeasurementTypeID)
                    {
                        // Type IDs other than 0, 1 and 2 appear as empty text in the message.
                        SdlActivityLog.AddActivity("User changed measurement type for '" + this.mName + "' from '" + this.getMeasurementText(pLoadedProduct.MeasurementTypeID) + "' to '" + this.getMeasurementText(this.MeasurementTypeID) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // A size change is logged only for measured products, since per-unit products
                    // have no size. The word "Units" hides the "from" part of the message.
                    if (pLoadedProduct.SalesQuantity != this.SalesQuantity && this.MeasurementTypeID != 0)
                    {
                        SdlActivityLog.AddActivity("User changed measurement size for '" + this.mName + "'" + (SdlCache.GetProductMeasurementString(pLoadedProduct).Equals("Units") ? "" : " from '" + SdlCache.GetProductMeasurementString(pLoadedProduct) + "'") + " to '" + SdlCache.GetProductMeasurementString(this.mProductID) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // Type descriptions come from SdlCache. A negative ID on either side prints "<
                    // None >" instead of a lookup.
                    if (pLoadedProduct.ProductTypeID != this.mProductTypeID)
                    {
                        SdlActivityLog.AddActivity("User changed Main Category for '" + this.mName + "' from '" + (pLoadedProduct.ProductTypeID < 0 ? "< None >" : SdlCache.GetProductTypeDescription(pLoadedProduct.ProductTypeID)) + "' to '" + (this.ProductTypeID < 0 ? "< None >" : SdlCache.GetProductTypeDescription(this.mProductTypeID)) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // Sub-category names are looked up for both sides even when an ID is 0,
                    // because there is no "< None >" check here.
                    if (pLoadedProduct.SubCategoryID != this.SubCategoryID)
                    {
                        SdlActivityLog.AddActivity("User changed Main Sub Category for '" + this.mName + "' from '" + SdlCache.GetSubCategoryName(pLoadedProduct.SubCategoryID) + "' to '" + SdlCache.GetSubCategoryName(this.SubCategoryID) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    // Categories 2 to 5 follow the main category pattern, each followed by its own
                    // sub-category check.
                    if (pLoadedProduct.CategoryID2 != this.mCategoryID2)
                    {
                        SdlActivityLog.AddActivity("User changed Category 2 for '" + this.mName + "' from '" + (pLoadedProduct.CategoryID2 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(pLoadedProduct.CategoryID2)) + "' to '" + (this.mCategoryID2 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(this.mCategoryID2)) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.SubCategoryID2 != this.SubCategoryID2)
                    {
                        SdlActivityLog.AddActivity("User changed Sub Category 2 for '" + this.mName + "' from '" + SdlCache.GetSubCategoryName(pLoadedProduct.SubCategoryID2) + "' to '" + SdlCache.GetSubCategoryName(this.SubCategoryID2) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.CategoryID3 != this.mCategoryID3)
                    {
                        SdlActivityLog.AddActivity("User changed Category 3 for '" + this.mName + "' from '" + (pLoadedProduct.CategoryID3 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(pLoadedProduct.CategoryID3)) + "' to '" + (this.mCategoryID3 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(this.mCategoryID3)) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.SubCategoryID3 != this.SubCategoryID3)
                    {
                        SdlActivityLog.AddActivity("User changed Sub Category 3 for '" + this.mName + "' from '" + SdlCache.GetSubCategoryName(pLoadedProduct.SubCategoryID3) + "' to '" + SdlCache.GetSubCategoryName(this.SubCategoryID3) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.CategoryID4 != this.mCategoryID4)
                    {
                        SdlActivityLog.AddActivity("User changed Category 4 for '" + this.mName + "' from '" + (pLoadedProduct.CategoryID4 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(pLoadedProduct.CategoryID4)) + "' to '" + (this.mCategoryID4 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(this.mCategoryID4)) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.SubCategoryID4 != this.SubCategoryID4)
                    {
                        SdlActivityLog.AddActivity("User changed Sub Category 4 for '" + this.mName + "' from '" + SdlCache.GetSubCategoryName(pLoadedProduct.SubCategoryID4) + "' to '" + SdlCache.GetSubCategoryName(this.SubCategoryID4) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.CategoryID5 != this.mCategoryID5)
                    {
                        SdlActivityLog.AddActivity("User changed Category 5 for '" + this.mName + "' from '" + (pLoadedProduct.CategoryID5 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(pLoadedProduct.CategoryID5)) + "' to '" + (this.mCategoryID5 < 0 ? "< None >" : SdlCache.GetProductTypeDescription(this.mCategoryID5)) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.SubCategoryID5 != this.SubCategoryID5)
                    {
                        SdlActivityLog.AddActivity("User changed Sub Category 5 for '" + this.mName + "' from '" + SdlCache.GetSubCategoryName(pLoadedProduct.SubCategoryID5) + "' to '" + SdlCache.GetSubCategoryName(this.SubCategoryID5) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }

                    if (pLoadedProduct.MealCategoryID != this.MealCategoryID)
                    {
                        SdlActivityLog.AddActivity("User changed Meal Category for '" + this.mName + "' from " + (pLoadedProduct.MealCategoryID <= 0 ? "'< None >'" : SdlMealCategories.GetMealDescription(pLoadedProduct.MealCategoryID)) + " to '" + (this.MealCategoryID < 0 ? "< None >" : SdlMealCategories.GetMealDescription(this.MealCategoryID)) + "'", ActivityCategory.Products, this.mProductID, pActiveUserID);
                    }
                }
                catch (Exception exc)
                {
                    // A failing lookup stops the remaining checks, and the wrapped exception
                    // leaves SaveWebProduct after the product is already saved.
                    throw new Exception("Could not write an activity log for productID=" + this.mProductID.ToString() + " on ProductTypeID=" + this.mProductTypeID.ToString(), exc);
                }
            }
        }

        /// <summary>
        /// Maps a measurement type ID to its display word: 0, 1 and 2 give Units, Volume and
        /// Weight, and any other value gives an empty string.
        /// </summary>
        public string getMeasurementText(int pMeasurementTypeID)
        {
            string measurementText = "";
            switch (pMeasurementTypeID)
            {
                case 0:
                    measurementText = "Units";
                    break;
                case 1:
                    measurementText = "Volume";
                    break;
                case 2:
                    measurementText = "Weight";
                    break;
            }
            return measurementText;
        }

        #endregion

        #region ProductTypeMembers

        /// <summary>
        /// The product type is looked up once in the cached types and kept. It returns false when
        /// no type with this ID exists.
        /// </summary>
        private bool initProductType()
        {
            if (mProductType != null)
            {
                return true;
            }

            // A type that is not found stays null, so every call searches again.
            for (int i = 0; i < SdlCache.ProductTypes.Count; i++)
            {
                if (SdlCache.ProductTypes[i].ProductTypeID == mProductTypeID)
                {
                    mProductType = SdlCache.ProductTypes[i];
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Reads MeasurementID straight from the database, not from the cache. It returns -1 when
        /// no row has the ID, and a database error is rethrown wrapped.
        /// </summary>
        public static int GetProductMeasurmentID(int pProductID)
        {
            int varReturn = -1;
            try
            {
                string txt = default(string);
                txt = "SELECT MeasurementID FROM SdlProducts WHERE ProductID=" + pProductID.ToString();

                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(txt, null);

                    using (DbDataReader row = database.ExecuteReader())
                    {
                        if (row.Read())
                        {
                            varReturn = database.SQLGetId(row, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get measurement Type ID", ex);
            }
            return varReturn;
        }

        /// <summary>
        /// Reads the product ID set in SdPosSetup for the active venue. Only the first row is read,
        /// and -1 is returned when the venue has no setup row.
        /// </summary>
        public static int GetPOSProductID()
        {
            int varReturn = -1;
            try
            {
                string txt = default(string);
                txt = "SELECT ProductID FROM SdPosSetup WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();

                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(txt, null);

                    using (DbDataReader row = database.ExecuteReader())
                    {
                        if (row.Read())
                        {
                            varReturn = database.SQLGetId(row, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get POS ProductID", ex);
            }
            return varReturn;
        }

        /// <summary>
        /// Works as GetPOSProductID does, but reads SdTelSetup.
        /// </summary>
        public static int GetTELProductID()
        {
            int varReturn = -1;
            try
            {
                string txt = default(string);
                txt = "SELECT ProductID FROM SdTelSetup WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();

                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(txt, null);

                    using (DbDataReader row = database.ExecuteReader())
                    {
                        if (row.Read())
                        {
                            varReturn = database.SQLGetId(row, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get TEL ProductID", ex);
            }
            return varReturn;
        }

        /// <summary>
        /// Moves the products of one sub-category from one main category to another, column by
        /// column, then reloads the cache and logs the move. Nothing happens and false is returned
        /// when the original type is not positive or equals the new one; otherwise true is returned
        /// once the updates have run, and errors are rethrown.
        /// </summary>
        public static bool UpdateProductCategory(int pOriginalProductTypeID, int pProductTypeID, int pSubCategoryID, string pSubCategoryName, int pActiveUser)
        {
            bool varReturn = false;
            try
            {
                if (pOriginalProductTypeID > 0)
                {
                    if (pProductTypeID != pOriginalProductTypeID)
                    {
                        List<string> columnList = new List<string>();
                        columnList.Add("ProductTypeID");
                        columnList.Add("CategoryID2");
                        columnList.Add("CategoryID3");
                        columnList.Add("CategoryID4");
                        columnList.Add("CategoryID5");

                        string query = string.Empty;
                        // The old main category is replaced in the main category column and in all
                        // four extra category columns, but only for products in this sub category.
                        foreach (string columnName in columnList)
                        {
                            // Example: column CategoryID2 with new type 8, old type 5 and
                            // sub-category 3 gives UPDATE SdlProducts SET CategoryID2=8 WHERE
                            // CategoryID2=5 AND SubCategoryID=3. The filter is always on the main
                            // SubCategoryID, even for the extra category columns.
                            query = string.Format("UPDATE SdlProducts " +
                                                  "SET {0}={1} " +
                                                  "WHERE {0}={2} AND SubCategoryID={3}",
                                                  columnName, pProductTypeID, pOriginalProductTypeID, pSubCategoryID);

                            // Each of the five statements gets its own handler and command, run
                            // one after another in the list's order.
                            using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                            {
                                database.CreateCommand(query, null);
                                database.ExecuteNonQuery();
                                // The flag is set as soon as a statement runs, even one that
                                // matched no rows.
                                varReturn = true;
                            }
                        }
                        //Reload cache and check other Sub Categories and other Products.
                        SdlCache.Products = SdhProducts.LoadAll(false);
                        //Activity log of the change...
                        SdhProductType oldProdType = SdlCache.GetProductType(pOriginalProductTypeID);
                        SdhProductType newProdType = SdlCache.GetProductType(pProductTypeID);

                        // The entry names the user and both main categories by their cached names,
                        // and it is filed under the stock category with no product ID.
                        SdlActivityLog.AddActivity("User '" + SdlCache.UserDisplayName(pActiveUser) + "' changed the sub category named '" + pSubCategoryName + "', from main category '" + oldProdType.Name + "' to main category '" + newProdType.Name + "'", ActivityCategory.Stock, -1, pActiveUser);
                    }
                }
            }
            catch (Exception)
            {
                varReturn = false;
                throw;
            }
            return varReturn;
        }

        /// <summary>
        /// Counts every SdIntRates row with a positive IntRateID; no product is passed in or
        /// filtered on.
        /// </summary>
        public static int CountInternetRatesOnProduct()
        {
            return Utils.CountRows("SdIntRates", "WHERE IntRateID>0");
        }

        /// <summary>
        /// Unlike the master picker, the result keeps cache order and is not sorted.
        /// </summary>
        public static List<SdhProduct> LoadSmallerUnitProductsList(int pMeasurementTypeID)
        {
            List<SdhProduct> smallUnitProducts = new List<SdhProduct>();
            foreach (SdhProduct prod in SdlCache.Products)
            {
                // The candidates are inactive, non-recipe small products from this venue that are
                // not yet linked to a master. IDs below 1000 are left out.
                if (prod.VenueID == SdlCache.ActiveVenue.VenueID && !prod.IsActive && !prod.IsRecipe && prod.MasterProductID <= 0 && prod.ProductID >= 1000 && prod.IsSmallProduct)
                {
                    if (prod.MeasurementTypeID == pMeasurementTypeID)
                    {
                        smallUnitProducts.Add(prod);
                    }
                }
            }
            return smallUnitProducts;
        }

        /// <summary>
        /// Master candidates are active stock items of this venue that are never sold in smaller
        /// units, sorted by name.
        /// </summary>
        public static List<SdhProduct> LoadChooseMasterProductList(int pMeasurementTypeID)
        {
            // The list is sorted by Name with the default string comparer, which follows the
            // current culture.
            List<SdhProduct> mastProducts = new List<SdhProduct>();
            foreach (SdhProduct prod in SdlCache.Products)
            {
                // Example: an active stock item of this venue that may also be sold in smaller
                // units is left out, since NeverSoldSmallerUnits must be true.
                if (prod.VenueID == SdlCache.ActiveVenue.VenueID && prod.IsActive && prod.IsStockItem && prod.NeverSoldSmallerUnits)
                {
                    if (prod.MeasurementTypeID == pMeasurementTypeID)
                    {
                        mastProducts.Add(prod);
                    }
                }
            }
            //Sort Name Ascending.
            mastProducts = mastProducts.OrderBy(p => p.Name).ToList<SdhProduct>();
            return mastProducts;
        }

        /// <summary>
        /// Finds the cached product with pSmallUnitProductID, clears its master link, sets its
        /// active flag to pIsActive and saves it. It returns false when no cached product has that
        /// ID, and otherwise the result of Save.
        /// </summary>
        public static bool RemoveSmallerUnitFromProduct(bool pIsActive, int pSmallUnitProductID)
        {
            bool varReturn = false;
            //only deactivated item can be selected. Therefore, if pSmallUnitsProdID > 0, then there is no need to worry about the product not being != -1

            foreach (SdhProduct smallProd in SdlCache.Products.Where(a => a.ProductID == pSmallUnitProductID).ToList())
            {
                // The cached object is changed before Save runs, so a failed save still leaves the
                // unlinked values in memory.
                smallProd.MasterProductID = -1;
                smallProd.IsActive = pIsActive;
                varReturn = smallProd.Save();
                // Only the first match is handled.
                break;
            }

            return varReturn;
        }

        /// <summary>
        /// Looks up the product's active rate for the current month and year under the venue's
        /// default rate name, and returns today's price from it, or 0 when there is no such rate.
        /// </summary>
        public static decimal GetSmallerUnitPrice(int pProductID)
        {
            string qry = "";
            decimal retValue = 0.00m;

            // TOP 1 means the loop below reads at most one row.
            qry = "SELECT TOP 1 Unit " +
                  "FROM SdMonthRates " +
                  "WHERE ProductID=" + pProductID.ToString() +
                  " AND MonthVal=" + DateTime.Now.Month.ToString() +
                  " AND YearVal=" + DateTime.Now.Year.ToString() +
                  " AND RateNameID=" + SdlCache.ActiveVenue.DefaultRateNameID.ToString() +
                  " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        // Example: on the 5th of the month the fifth entry, at index 4, is read. A
                        // list with fewer entries than today's day number throws, and the error is
                        // rethrown wrapped.
                        while (reader.Read())
                        {
                            // Unit holds one comma-separated price for each day of the month, and
                            // today's entry is picked by taking the day minus one as the index.
                            retValue = Convert.ToDecimal(SBase.Utils.SQLObjectGetString(reader[0]).Split(Convert.ToChar(","))[DateTime.Now.Day - 1]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get tax Percentage", ex);
            }
            return retValue;
        }

        /// <summary>
        /// Returns the percentage of a tax linked to the product type, as text. A type with no
        /// linked tax gives "0".
        /// </summary>
        public static string GetProductTaxPerc(int pProductTypeID)
        {
            string qry = "";
            string retValue = "0";

            // The join links SdlTaxes to the product type through SxProductTypeTax. With several
            // taxes only the first row read is used, and no order is set.
            qry = "SELECT Percentage FROM SdlTaxes sdt Inner Join SxProductTypeTax sxt on sdt.TaxID = sxt.TaxID  WHERE sxt.ProductTypeID = " + pProductTypeID.ToString();
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // An empty tax percentage is returned as the string "0".
                            retValue = SBase.Utils.SQLGetDouble(reader[0]).ToString().Length > 0 ? SBase.Utils.SQLGetDouble(reader[0]).ToString() : "0";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get tax Percentage", ex);
            }
            return retValue;
        }

        /// <summary>
        /// The method returns true as soon as the product appears in any stock table.
        /// </summary>
        public static bool IsStockPerformedOnProduct(int pProductID)
        {
            string qry = "";
            // UNION ALL stacks the product IDs of the six stock tables, and the outer filter keeps
            // this product's rows. DISTINCT 1 folds any number of matches into a single row.
            qry = "SELECT DISTINCT 1 FROM (" +
                    "SELECT ProductID AS ProductID FROM SdlGoodsReceivedDetail " +
                    "UNION ALL SELECT ProductID FROM SdlGoodsOnHand " +
                    "UNION ALL SELECT ProductID FROM SdlIssuedStock " +
                    "UNION ALL SELECT ProductID FROM SdlStockTake " +
                    "UNION ALL SELECT ProductID FROM SdClosingStock " +
                    "UNION ALL SELECT ProductID FROM SdClosingStockOnHandData " +
                    ") StockTables WHERE ProductID = " + pProductID.ToString();
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        //If Reader has rows then return true.
                        if (reader.HasRows)
                        {
                            // Returning inside the using blocks still disposes the reader and the
                            // handler.
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get stock", ex);
            }
            //Nothing found then to false.
            return false;
        }

        /// <summary>
        /// Deletes every stock record of the product, takes its value back out of the
        /// goods-received invoice headers, zeroes its stored cost price and logs the action. It
        /// returns false for a non-positive ID or a product that is not found; errors are logged
        /// and rethrown wrapped.
        /// </summary>
        public static bool ClearProductStock(int pProductID, int pActiveUserID)
        {
            if (pProductID <= 0)
            {
                return false;
            }

            SdhProduct prod = SdhProducts.GetProduct(pProductID);
            if (prod == null)
            {
                return false;
            }

            string orderNumber;
            decimal numUnitsReceived;
            decimal unitPrice;
            decimal taxPerc;
            decimal newInvAmount;
            decimal newTaxAmount;

            decimal totalInvValue;
            string strSQL;
            try
            {
                //Update Goods Received header, which may need recalculations on the invoice total. 
                foreach (DataRow dr in SdlCache.GetDataTable(SdlCache.GetDataSet("SELECT OrderNumber,NumUnitsReceived,UnitPrice,TaxPerc FROM SdlGoodsReceivedDetail WHERE ProductID=" + Utils.SQLSetIdParm(prod.ProductID))).Rows)
                {
                    orderNumber = SBase.Utils.SQLObjectGetString(dr[0]);
                    numUnitsReceived = SBase.Utils.SQLObjectGetDecimal(dr[1]);
                    unitPrice = SBase.Utils.SQLObjectGetDecimal(dr[2]);
                    taxPerc = SBase.Utils.SQLObjectGetDecimal(dr[3]);

                    // Example: 10 units at 5.00 with 15% tax give a totalInvValue of 50. The
                    // header's invoice amount then drops by 57.50 and its tax total by 7.50.
                    totalInvValue = numUnitsReceived * unitPrice;
                    // If an earlier line of the same order already deleted its header, no rows
                    // come back and nothing is done for this line.
                    foreach (DataRow dr1 in SdlCache.GetDataTable(SdlCache.GetDataSet("SELECT InvoiceAmount,InvTaxTotal FROM SdlGoodsReceivedHeader WHERE OrderNumber = " + Utils.SQLString(orderNumber, false))).Rows)
                    {
                        newInvAmount = SBase.Utils.SQLObjectGetDecimal(dr1[0]);
                        newTaxAmount = SBase.Utils.SQLObjectGetDecimal(dr1[1]);
                        //Need to recalculate INV Total and the TAX Total...
                        newInvAmount = newInvAmount - (totalInvValue + (totalInvValue * (taxPerc / 100m)));
                        //Tax total = Total Tax - Tax Amount
                        newTaxAmount = newTaxAmount - (totalInvValue * (taxPerc / 100m));
                        //Need to update the Inv Total, and Inv Tax Total
                        if (SBase.Utils.CountRows("SdlGoodsReceivedDetail", "WHERE ProductID <> " + prod.ProductID.ToString() + " AND OrderNumber=" + Utils.SQLString(orderNumber, false)) <= 0)
                        {
                            //Delete the whole GR as this was the only product on this order and because we need to remove that one...
                            strSQL = "DELETE " + "FROM SdlGoodsReceivedHeader WHERE OrderNumber=" + Utils.SQLString(orderNumber, false);
                        }
                        else
                        {
                            //Update the Goods Received Header...
                            strSQL = "UPDATE SdlGoodsReceivedHeader SET InvoiceAmount=" + newInvAmount.ToString() + ",InvTaxTotal=" + newTaxAmount.ToString() + " WHERE OrderNumber=" + Utils.SQLString(orderNumber, false);
                        }
                        // GetDataTable over GetDataSet is used here to run statements that return
                        // no rows, such as DELETE and UPDATE.
                        SdlCache.GetDataTable(SdlCache.GetDataSet(strSQL));
                    }
                }
                //Remove from the Stock Schedule which does not exist anymore...
                SdlCache.GetDataTable(SdlCache.GetDataSet("DELETE FROM SdlStockSchedule WHERE ScheduleId IN (SELECT ScheduleId FROM SdlStockTake WHERE ProductId = " + prod.ProductID.ToString() + ") AND (SELECT COUNT(*) FROM SdlStockTake WHERE SdlStockTake.ScheduleId = SdlStockSchedule.ScheduleId) = 1"));
                //Clear Stock Tables...
                string strSQLB = "DELETE FROM ";
                // The stock tables are emptied only after the invoice headers have been adjusted,
                // because that adjustment reads the detail rows first.
                string wherePID = " WHERE ProductID = " + prod.ProductID.ToString();

                // The schedule delete above runs before SdlStockTake is emptied here, because its
                // count subquery needs this product's stock-take rows: a schedule is removed only
                // when its single stock-take row belongs to this product. Each table is then
                // cleared by its own statement.
                SdlCache.GetDataTable(SdlCache.GetDataSet(strSQLB + "SdlGoodsReceivedDetail" + wherePID));
                SdlCache.GetDataTable(SdlCache.GetDataSet(strSQLB + "SdlGoodsOnHand" + wherePID));
                SdlCache.GetDataTable(SdlCache.GetDataSet(strSQLB + "SdlIssuedStock" + wherePID));
                SdlCache.GetDataTable(SdlCache.GetDataSet(strSQLB + "SdlStockTake" + wherePID));
                SdlCache.GetDataTable(SdlCache.GetDataSet(strSQLB + "SdClosingStock" + wherePID));
                SdlCache.GetDataTable(SdlCache.GetDataSet(strSQLB + "SdClosingStockOnHandData" + wherePID));

                //Clear the Cost Price.
                SdlCache.GetDataTable(SdlCache.GetDataSet("UPDATE SdlProducts SET CostPrice = '0.00' WHERE ProductID = " + prod.ProductID.ToString()));
                //Do activity logs for stock clearing...
                SdlActivityLog.AddActivity("User cleared all stock for product " + prod.Name, ActivityCategory.Stock, prod.ProductID, pActiveUserID);
                // True is returned once every statement has run, even when the product had no
                // stock rows at all.
                return true;
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.DataMaintenance);
                throw new Exception("Error clearing the stock for product " + prod.Name + " !\n" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks whether the product's ID appears in the ProductIDs of the venue's default rate
        /// name, if that rate name is active. An inactive or missing rate name gives false.
        /// </summary>
        public static bool IsProductLinkedToRate(int pProductID)
        {
            //Get active Rate Name set on venue.
            string qry = "";
            qry = "SELECT ProductIDs FROM SdlRateNames " +
                  "WHERE RateNameID = " + SdlCache.ActiveVenue.DefaultRateNameID.ToString() + " AND IsActive = " + DatabaseHandler.SQLBoolean(true);
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        // Example: the list "4,12,40" is wrapped as ",4,12,40,", which contains
                        // ",12," but not ",1,", so product 1 is not matched by the 1 inside 12.
                        if (reader.Read())
                        {
                            // The ID is looked for as a whole entry of the comma-separated list.
                            if (("," + database.SQLGetString(reader, 0) + ",").Contains("," + pProductID.ToString() + ","))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get TEL ProductID", ex);
            }
            return false;
        }

        /// <summary>
        /// Adds the product to the default rate name's product list when it is missing, then
        /// creates its month rates. The return value reflects only the rate name save, and it stays
        /// true when there are no cached rate names.
        /// </summary>
        public static bool DoProductRates(int pProductID, decimal pPrice)
        {
            bool savedRateNames = true;
            //Check the default rate.
            if (SdlCache.RateNames != null)
            {
                // The default rate is used when it exists; otherwise the first rate name is.
                // First() throws when the list is empty.
                SdhRateName rateNameBase = SdlCache.RateNames.Find((SdhRateName a) => a.RateNameID == SdlCache.ActiveVenue.DefaultRateNameID) ?? SdlCache.RateNames.First();
                // An ID already listed is not added or saved again, so repeated calls don't
                // duplicate it.
                if (!rateNameBase.ProductIDs.Contains(pProductID))
                {
                    rateNameBase.ProductIDs.Add(pProductID);
                    savedRateNames = rateNameBase.Save();
                }
            }
            // Month rates are added even when the rate name save failed or no rate names are
            // cached.
            SdhMonthRates monthRate = new SdhMonthRates();

            // Rates are created for twelve months at the given price.
            monthRate.AddNewProductRates(pProductID, -1, SdlCache.ActiveVenue.DefaultRateNameID, 12, pPrice);
            return savedRateNames;
        }

        /// <summary>
        /// Every cached product is matched against the requested sequence, and each product found
        /// is saved on its own. The method returns true if at least one save succeeds.
        /// </summary>
        public static bool SetProductSequence(List<MultiSelectSequenceModel> pParam)
        {
            bool av = false;
            // Each cached product is compared with every model. A product listed twice is saved
            // twice, and the last matching index is the one that stays.
            for (int i = 0; i < SdlCache.Products.Count; i++)
            {
                foreach (MultiSelectSequenceModel model in pParam)
                {
                    if (SdlCache.Products[i].ProductID == model.ProductID)
                    {
                        SdhProduct product = SdlCache.Products[i];
                        // The cached object is changed in place before Save, so a failed save
                        // still leaves the new sequence in memory.
                        product.DisplaySequence = model.Index;
                        if (product.Save())
                        {
                            av = true;
                            SdlCache.Products[i] = product;
                        }
                    }
                }
            }
            return av;
        }

        /// <summary>
        /// Pairs a product ID with the display position that SetProductSequence writes to
        /// DisplaySequence.
        /// </summary>
        public struct MultiSelectSequenceModel
        {
            public int ProductID { get; set; }
            public int Index { get; set; }
        }

        /// <summary>
        /// Returns the active venue's active accommodation and conference products in cache order,
        /// each with only its ID, name and description filled. A null product cache gives an empty
        /// list.
        /// </summary>
        public static List<ProductDisplaySequence> GetProductDisplaySequences()
        {
            //Room sequence...
            List<ProductDisplaySequence> varReturn = new List<ProductDisplaySequence>();

            SdhProductType prodType;

            if (SdlCache.Products != null)
            {
                foreach (SdhProduct p in SdlCache.Products)
                {
                    // The type is looked up for every cached product, but it is used only once the
                    // active and venue checks pass.
                    prodType = SdhProductTypes.getProductType(p.ProductTypeID);
                    ProductDisplaySequence displaySequence = new ProductDisplaySequence();
                    //only active accommodation and conferencing type products of the active venue can be used for sequencing.
                    if (p.IsActive && p.VenueID == SdlCache.ActiveVenue.VenueID)
                    {
                        // Only accommodation and conference products are given a display sequence.
                        if ((prodType.ProductTypeType == Enums.ProductTypeTypes.Accommodation) || (prodType.ProductTypeType == Enums.ProductTypeTypes.IsConference))
                        {
                            displaySequence.ProductID = p.ProductID;
                            displaySequence.Name = p.Name;
                            displaySequence.Description = p.Description;

                            varReturn.Add(displaySequence);
                        }
                    }
                }
            }
            return varReturn;
        }

        /// <summary>
        /// Works as GetSmallerUnitPrice does, but for a given rate name, and it reads the row
        /// without locks. It returns 0 when the month has no active rate row.
        /// </summary>
        public static decimal GetProductPrice(int productId, int rateNameId)
        {
            decimal varReturn = 0m;
            try
            {
                string txt = default(string);
                txt = "SELECT TOP 1 Unit " + "FROM SdMonthRates (NOLOCK) " + "WHERE ProductID=" +
                    productId.ToString() + " AND MonthVal=" + DateTime.Now.Month.ToString() + " AND YearVal=" + DateTime.Now.Year.ToString() +
                    " AND RateNameID=" + rateNameId.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);

                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(txt, null);

                    using (DbDataReader row = database.ExecuteReader())
                    {
                        // Example: on the 20th, index 19 of the split list is converted to a
                        // decimal.
                        if (row.Read())
                        {
                            // This is the same per-day layout: the current day's price is read
                            // from the comma-separated list.
                            varReturn = Convert.ToDecimal(database.SQLGetString(row, 0).Split(Convert.ToChar(","))[DateTime.Now.Day - 1]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get product price", ex);
            }
            return varReturn;
        }

        /// <summary>
        /// Returns the Directory set in SdPosSetup for the active venue, or an empty string when
        /// there is none.
        /// </summary>
        public static string GetPOSDirectory()
        {
            string varReturn = "";
            try
            {
                string txt = default(string);
                txt = "SELECT Directory FROM SdPosSetup WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();

                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(txt, null);

                    using (DbDataReader row = database.ExecuteReader())
                    {
                        if (row.Read())
                        {
                            varReturn = database.SQLGetString(row, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get POS Directory", ex);
            }
            return varReturn;
        }

        /// <summary>
        /// Returns true only when both checks pass. The recipe check is skipped once reservations
        /// already refuse the deactivation.
        /// </summary>
        public bool MayDeactivate()
        {
            bool tmpRet;
            string strSQL = "WHERE IsActive=" + DatabaseHandler.SQLBoolean(true);
            // Boolean True
            strSQL = strSQL + " AND ProductID=" + ProductID.ToString();
            // Example: with two active reservations, one of them cancelled, one row is counted and
            // deactivation is refused.
            strSQL = strSQL + " AND ReservationStatusID<>" + ((int)ReservationStatusTypes.Cancelled).ToString();

            // The product may be deactivated only when it has no active reservations that are not
            // cancelled, and it is not used in any recipe.
            tmpRet = (Utils.CountRows("SdReservations", strSQL) <= 0);
            if (tmpRet)
            {
                // Example: a product with no reservations but one SdlRecipeProductsQty row gets
                // false here, because IsPartOfRecipie returns false for it.
                tmpRet = IsPartOfRecipie();
            }
            return tmpRet;
        }

        public bool IsPartOfRecipie()
        {
            string strSQL = "WHERE ProductID=" + ProductID.ToString();
            // This returns true when the product is in no recipe. Callers depend on that reading.
            return Utils.CountRows("SdlRecipeProductsQty", strSQL) <= 0;
        }


        // Using an account get the commission for this product
        public bool getCommission(int accountID, decimal amount, out decimal commissionAmount)
        {
            double commission = 0;
            // The out value is set before the guards, so every early return hands back 0.
            commissionAmount = 0m;

            // The guards run in order: an unsaved product, a product type not found in the cache,
            // then a non-positive account ID. Any one of them returns false.
            if (mProductID <= 0)
            {
                return false;
            }

            if (initProductType() == false)
            {
                return false;
            }

            if (accountID <= 0)
            {
                return false;
            }
            SdhAccountRates accRates = new SdhAccountRates(accountID);

            commissionAmount = (amount * (decimal)commission) / 100;
            return true;
        }

        /// <summary>
        /// Reads NumUnitsInPackage from the database, not from the cache, and a database error is
        /// rethrown wrapped with the ID.
        /// </summary>
        public static int GetNumUnitsInPackage(int pProductID)
        {
            int numUnitsInPack = 0;
            string qry = "SELECT NumUnitsInPackage FROM SdlProducts WHERE ProductID=" + SBase.Utils.SQLSetIdStr(pProductID);
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The counts are summed across every matching row. With no row the
                            // result is zero.
                            numUnitsInPack += reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get info for ProductID " + pProductID.ToString(), ex);
            }
            return numUnitsInPack;
        }

        /// <summary>
        /// Reads TaxPerc from one SdlGoodsOnHand row of the product, with no order given, and
        /// returns 0 when the product has no stock rows.
        /// </summary>
        public static double GetProductTaxPercentage(int pProductID)
        {
            double varReturn = 0.0;
            int i = 0;

            string strSQL = "SELECT TaxPerc FROM SdlGoodsOnHand WHERE ProductID=" + SBase.Utils.SQLSetIdStr(pProductID);

            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Only the first matching row is read, and the counter i is never
                            // returned.
                            varReturn += SBase.Utils.SQLGetDouble(reader[0]);
                            i += 1;
                        }
                    }

                    // Returning inside the using block disposes the handler before the value
                    // leaves the method.
                    return varReturn;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get price for product" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the UseRecipeStorageArea flag of the first terminal mapping for the recipe's
        /// main category, and false when no mapping matches.
        /// </summary>
        public static bool UseRecipeStorageArea(List<CategoryStoragePrinter> pCategoryStoragePrinterList, int pRecipeProductID)
        {
            SdhProduct recipe = SdhProducts.GetProduct(pRecipeProductID);
            List<CategoryStoragePrinter> list_csp = pCategoryStoragePrinterList.Where((Structs.CategoryStoragePrinter a) => a.CategoryID == recipe.ProductTypeID).ToList();
            return list_csp != null && list_csp.Count > 0 && list_csp.First().UseRecipeStorageArea;
        }

        /// <summary>
        /// Expands a recipe into its ingredients as of now and moves stock for each one, returning
        /// the summed cost. pQty is the number of recipes sold, and pIsDeductStock turns the
        /// quantities negative. Without a terminal, every ingredient uses pRecipeStorageAreaID.
        /// </summary>
        public static decimal UpdateRecipeStockOnHand(int pRecipeStorageAreaID, int pQty, int pProductID, bool pIsDeductStock, SdhTerminal pTerminal, int pUserId, int pTransactionID = -1, List<int> pRecipeExclusions = null)
        {
            decimal returnRecipeCost = 0.00m, recipeProdQtyAvail, recipeProdQty;
            // With a terminal present, the recipe either uses one storage area for all its
            // ingredients, or each ingredient is sent to the storage area mapped to its category.
            bool useSingleStorageAreaForRecipe = (pTerminal != null ? UseRecipeStorageArea(pTerminal.CategoryStoragePrinterList, pProductID) : false);
            int storageAreaID;

            // The ingredient list and each ingredient's amount are both read for the current time.
            List<int> allRecipeIDs = Recipes.GetRecipeProductIDs(pProductID, DateTime.Now);
            storageAreaID = pRecipeStorageAreaID;

            foreach (int id in allRecipeIDs)
            {
                //If the recipe product ID is in the exclude list, skip to the next ID
                if (pRecipeExclusions != null && pRecipeExclusions.Count > 0 && pRecipeExclusions.Contains(id))
                {
                    continue;
                }

                // Ingredients missing from the product cache are skipped and add nothing to the
                // cost.
                SdhProduct recipeProduct = SdlCache.Products.Find(a => a.ProductID == id);

                if (recipeProduct != null)
                {
                    // recipeProdQty keeps this raw amount when the ingredient has no positive
                    // sales quantity and is not bulk, or is bulk with a measurement type other
                    // than 1 or 2.
                    recipeProdQtyAvail = Recipes.GetRecipeProductQty(pProductID, id, DateTime.Now);
                    recipeProdQty = Recipes.GetRecipeProductQty(pProductID, id, DateTime.Now);
                    // The area is reset for each ingredient, so an earlier category mapping does
                    // not carry over to the next one.
                    storageAreaID = pRecipeStorageAreaID;
                    // The recipe amount is converted into units of the ingredient. It is divided
                    // by the ingredient's sales quantity, or, for bulk ingredients, by 1000 for
                    // volume and by 1000000 for weight. Example: 50 of a 750 ingredient is 0.0667
                    // units.
                    if (recipeProduct.SalesQuantity > 0)
                    {
                        recipeProdQty = recipeProdQtyAvail / recipeProduct.SalesQuantity;
                    }
                    else if (recipeProduct.IsBulkProduct)
                    {
                        if (recipeProduct.MeasurementTypeID == 1)
                        {
                            recipeProdQty = recipeProdQtyAvail / 1000m;
                        }
                        else if (recipeProduct.MeasurementTypeID == 2)
                        {
                            recipeProdQty = recipeProdQtyAvail / 1000000m;
                        }
                    }

                    if (!useSingleStorageAreaForRecipe && pTerminal != null)
                    {
                        //Store Recipe items to specified PRINTER GROUPS!
                        //STORE THE PRODUCT IN THE SPECIFIED AREA ASSIGNED TO THE CATEGORY
                        foreach (CategoryStoragePrinter csp in pTerminal.CategoryStoragePrinterList.Where(a => a.CategoryID == recipeProduct.ProductTypeID).ToList())
                        {
                            // With several mappings for the same category, the last one wins.
                            storageAreaID = csp.StorageAreaID;
                        }
                    }

                    // retCost starts at zero for each ingredient. Example: pQty 2 and
                    // recipeProdQty 0.5 give 1 unit, sent as -1 when deducting. A nested recipe
                    // call uses the original storage area and passes the same terminal and
                    // exclusions.
                    decimal retCost = 0.00m;

                    //If the recipe product is still a recipe, then we need to do a recursive call to this function
                    if (recipeProduct.IsRecipe == true)
                    {
                        // Nested recipes are expanded recursively. The quantity is rounded to an
                        // int, so a fraction below 0.5 becomes zero and deducts nothing.
                        retCost += UpdateRecipeStockOnHand(pRecipeStorageAreaID, Convert.ToInt32(Convert.ToDecimal(pQty) * recipeProdQty), recipeProduct.ProductID, pIsDeductStock, pTerminal, pUserId, pTransactionID, pRecipeExclusions);
                    }
                    else
                    {
                        // The sign of the quantity is flipped for a deduction, because
                        // UpdateStockOnHand deducts on negative quantities.
                        retCost += UpdateStockOnHand(recipeProduct.ProductID, storageAreaID, (Convert.ToDecimal(pQty) * recipeProdQty) * (pIsDeductStock ? -1 : 1), Convert.ToDecimal(pQty), false, pUserId, 0m, "", "", pTransactionID);
                    }

                    // When stock gives no cost, the ingredient's last received price is used, so
                    // the recipe still carries a cost.
                    if (retCost <= 0.00m)
                    {
                        // GetProductLastPrice gives 0 for an ingredient never received, so retCost
                        // can still be 0 after this.
                        retCost = GetProductLastPrice(id);
                    }

                    returnRecipeCost += retCost;
                    // One sales-data row is saved for each ingredient and transaction, with the
                    // ingredient's cost and converted quantity.
                    Recipes.SaveRecipeProductSalesData(pTransactionID, pProductID, recipeProduct.ProductID, retCost, recipeProdQty);
                }
            }

            // If no ingredient produced a cost, the recipe's own stored cost price is returned.
            if (returnRecipeCost <= 0.00m)
            {
                // The fallback reads the recipe product itself, not an ingredient.
                returnRecipeCost = SdhProducts.GetProduct(pProductID).CostPrice;
            }

            return returnRecipeCost;
        }

        /// <summary>
        /// pListProd is the product whose stock is booked, the master for a linked smaller unit,
        /// and pProd is the product being sold; the result is the signed quantity in the stock's
        /// own measure. Example: a measured product with SalesQuantity 330 sold with quantity -2
        /// and no scale price gives -660.
        /// </summary>
        private static void getProductMeasurementQty(SdhProduct pListProd, SdhProduct pProd, decimal pQuantity, decimal pScalePrice, out decimal pOutQty)
        {
            // A bulk product is held in litres or kilograms. Whole-product quantities are
            // therefore scaled up to the smaller measure, which is a thousandth of a litre or a
            // millionth of a kilogram. Small products and recipes are already in those smaller
            // measures, so they are left as they are.
            if (pListProd.IsBulkProduct)
            {
                if (pListProd.MeasurementTypeID == 1)
                {
                    if (!pProd.IsSmallProduct && !pProd.IsRecipe)
                    {
                        //In other words, use litres.
                        pQuantity = pQuantity * 1000.0m;
                    }
                }
                else if (pListProd.MeasurementTypeID == 2)
                {
                    if (!pProd.IsSmallProduct && !pProd.IsRecipe)
                    {
                        //in other words, use Kgs.
                        pQuantity = pQuantity * 1000000.0m;
                    }
                }
            }

            //If this is a whole product and a stock item, then return the quantity, because it is now priced correctly...
            if (pProd.MeasurementTypeID == (int)Enums.MeasurementTypes.PerUnit)
            {
                // Per-unit sales keep the quantity as given, after any bulk scaling above.
                // Example: -3 of a whole per-unit product on a bulk volume stock product becomes
                // -3000.
                pOutQty = pQuantity;
            }
            else
            {
                //The transaction is on Units Sold Per, hence we need to work out the quantity...
                //Check if scale qty > 0...
                if (pScalePrice <= 0.00m)
                {
                    //Quantity must be multiplied by the sales quantity...
                    pOutQty = pProd.SalesQuantity > 0.00m ? (pProd.SalesQuantity * pQuantity) : pQuantity;
                }
                else
                {
                    // A scale sale takes its quantity from the barcode price divided by the
                    // product's scale price. The result is negated, so a sale deducts stock. A
                    // zero mScaleProductPrice would throw here.
                    pOutQty = pScalePrice * -1.0m / pProd.mScaleProductPrice;
                    // Example: a barcode price of 12.50 against a scale price of 25 gives -0.5,
                    // and a volume stock product, when pProd is neither small nor a recipe, turns
                    // that into -500.
                    if (pListProd.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume)
                    {
                        if (!pProd.IsSmallProduct && !pProd.IsRecipe)
                        {
                            //In other words, use litres.
                            pOutQty = pOutQty * 1000.0m;
                        }
                    }
                    else if (pListProd.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                    {
                        if (!pProd.IsSmallProduct && !pProd.IsRecipe)
                        {
                            //in other words, use Kgs.
                            pOutQty = pOutQty * 1000000.0m;
                        }
                    }
                }
            }
            // The quantity is rounded to four decimal places, so that lots compare cleanly in the
            // FIFO loop.
            pOutQty = Math.Round(pOutQty, 4);
        }

        /// <summary>
        /// Books a signed quantity of a product into or out of one storage area and returns the
        /// absolute cost of what moved. Negative quantities are taken from existing lots in the
        /// order GetFirstInGoodsID gives; positive ones, or deductions in an area with no rows,
        /// insert a new lot. Recipes go to UpdateRecipeStockOnHand, and linked smaller units book
        /// against their master. The SdTransactions row named by pTransactionID is then flagged as
        /// stock-updated.
        /// </summary>
        public static decimal UpdateStockOnHand(
                int pProductID,
                int pStorageAreaID,
                decimal pQuantity,
                decimal pSalesQuantity,
                bool pCreateVenueTrans,
                int pActiveUserID,
                decimal pCostPrice = 0,
                string pOrderNumber = "",
                string pBarcode = "",
                int pTransactionID = -1)
        {
            // Each branch below adds exactly one ID, so the loop that follows runs once.
            List<int> pListOfProductIDs = new List<int>();
            string strSQL = string.Empty;
            decimal newGOHQty = 0.0m;
            decimal recipeCost = 0.0m;
            decimal scalePrice = 0.00m;

            #region "carry out early returns if any issues checked..."

            // Zero or negative IDs and a zero quantity are treated as "nothing to do", and the
            // method returns zero cost.
            if (pProductID <= 0) return 0.0m;
            if (pQuantity == 0) return 0.0m;
            if (pStorageAreaID <= 0) return 0.00m;

            // The product is read through SdhProducts.GetProduct, and every later step relies on
            // its flags.
            SdhProduct lookupProducts = SdhProducts.GetProduct(pProductID);

            //Check that the product has a recipe, otherwise get out this function...
            if (!lookupProducts.IsSmallProduct && !lookupProducts.IsStockItem && !lookupProducts.IsRecipe) return 0.00m;
            // A recipe is only broken down into its ingredients when it is tied to a transaction.
            // Without a transaction ID, no stock moves and the cost returned is zero.
            if (lookupProducts.IsRecipe)
            {
                // The recipe call passes no terminal, so every ingredient is booked in
                // pStorageAreaID.
                if (pTransactionID > 0)
                {
                    // Recipe quantities are whole numbers, so the absolute value is rounded to an
                    // int. The sign of pQuantity is passed on as pIsDeductStock: a negative
                    // quantity means deduct, as for any other product.
                    return UpdateRecipeStockOnHand(pStorageAreaID, Convert.ToInt32(Math.Abs(pQuantity)), pProductID, pQuantity < 0, null, pActiveUserID, pTransactionID);
                }
                else return 0.00m;
            }

            #endregion

            // A smaller unit linked to a master deducts from the master's stock instead of its
            // own. If the master is not a stock item, nothing is booked at all.
            if (lookupProducts.IsSmallProduct && lookupProducts.MasterProductID > 0)
            {
                SdhProduct master = SdhProducts.GetProduct(lookupProducts.MasterProductID);
                if (master != null && !master.IsStockItem) return 0.00m;
                // The master's ID takes the small product's place, so the lots and the row count
                // below are taken for the master.
                pListOfProductIDs.Add(lookupProducts.MasterProductID);
            }
            else
            {
                // Unlinked products, including small products without a master, book against their
                // own ID.
                pListOfProductIDs.Add(pProductID);
            }

            //Grocery Store, get the storage area ID if > 0...
            if (lookupProducts.MiniBarStorageAreaID > 0)
                pStorageAreaID = lookupProducts.MiniBarStorageAreaID;

            // By this point the mini bar area, when set, has already replaced pStorageAreaID, even
            // if the caller passed a positive area.
            try
            {
                // A scale barcode carries the price inside it. The code skips the first six
                // characters and the last one, and divides the rest by 100 to get a currency
                // amount. Any barcode that fails to parse is logged, and the price then stays
                // zero.
                if (!string.IsNullOrEmpty(pBarcode) && pBarcode.Length > 6 && SdlCache.ActiveVenue.ScaleEANCode > 0)
                {
                    // The barcode must begin with the venue's scale EAN code as text. Other
                    // barcodes leave scalePrice at 0, so the normal quantity rules apply.
                    if (pBarcode.StartsWith(SdlCache.ActiveVenue.ScaleEANCode.ToString()))
                    {
                        // Example: if the digits between the sixth character and the last one are
                        // 01250, scalePrice becomes 12.50.
                        scalePrice = Convert.ToDecimal(pBarcode.Substring(6, pBarcode.Length - 7)) / 100.00m;
                    }
                }
            }
            catch (Exception exc)
            {
                SBase.Utils.WriteLog(exc, SBase.Utils.LogType.DataMaintenance);
            }

            try
            {
                // varCount indexes the same list the foreach walks, so listProd is the product for
                // prodID.
                int varCount = 0;
                foreach (int prodID in pListOfProductIDs)
                {
                    SdhProduct listProd = SdhProducts.GetProduct(pListOfProductIDs[varCount]);
                    // retQty comes back signed, and below zero means stock leaves the area. The
                    // row count taken next includes lots with no balance left, so an area whose
                    // lots are all empty still takes the first-in-first-out path and ends in a
                    // negative row.
                    getProductMeasurementQty(listProd, lookupProducts, pQuantity, scalePrice, out decimal retQty);
                    //Check if item already in stock, if not insert else update...
                    int rowCount = Utils.CountRows("SdlGoodsOnHand", "WHERE ProductID=" + Utils.SQLSetIdStr(prodID) + " AND StorageAreaID=" + Utils.SQLSetIdStr(pStorageAreaID));
                    // A smaller-unit product books its stock against its master product's ID, so
                    // both products draw on the same rows.
                    int stockProductID = (listProd.IsSmallProduct && listProd.MasterProductID > 0) ? listProd.MasterProductID : prodID;

                    // newTotalCost and newGOHQty add up the cost and units of everything moved.
                    // The unit cost after the branch is worked out from them.
                    decimal newTotalCost = 0.0m;
                    // Only a deduction against an area that already has rows goes through the
                    // first-in-first-out path. Positive quantities, and deductions in an area with
                    // no rows, both insert a new row with retQty as its balance, which may be
                    // negative.
                    if (retQty < 0 && rowCount > 0)
                    {
                        //Update the GOH table
                        retQty = Math.Abs(retQty);
                        // Walks the stock lots oldest first, deducting from each in turn until the
                        // requested quantity is used up. Example: 5 to deduct against lots of 3
                        // and 4 takes all 3 from the first lot, leaving 2, then 2 from the second
                        // lot, which keeps 2.
                        while (retQty > 0)
                        {
                            decimal costPrice = 0.0m;
                            decimal currentStockOnHand = 0.0m;
                            decimal numItemsSold = 0.0m;
                            // Each pass takes the lot that GoodsOnHand.GetFirstInGoodsID returns
                            // for this product, area and order number.
                            int goodsID = GoodsOnHand.GetFirstInGoodsID(prodID, pStorageAreaID, pOrderNumber);
                            // With no lot left to draw from, the remainder is booked as a new
                            // negative row, so stock on hand can go below zero. The sign is turned
                            // back to negative first because retQty was made positive before the
                            // loop.
                            if (goodsID <= 0)
                            {
                                //There are no stock on hand items, so create a new one starting with opening stock...
                                retQty = retQty * -1.0m;
                                // The negative row gets a fresh SdlGoodsOnHand sequence value and
                                // is booked against stockProductID.
                                int newGoodsID = SdlSequence.GetNextValue("SdlGoodsOnHand");
                                var taxIDList = SdhTaxes.GetTaxIDs(lookupProducts.ProductTypeID);
                                Structs.TaxInfo tax = new Structs.TaxInfo();
                                // Only the first tax linked to the product type is used. With no
                                // taxes found, the tax percentage keeps the default of the new
                                // struct.
                                if (taxIDList != null) tax = SdhTaxes.GetTaxInfo(taxIDList[0]);
                                strSQL = "INSERT INTO SdlGoodsOnHand (GoodsID, ProductID, StorageAreaID, NumUnitsReceived, UnitPrice, TaxPerc, DateTimeReceived, ReceivingUserID, BalanceAvail" + (!string.IsNullOrEmpty(pOrderNumber) ? ",OrderNumber" : "") + ") " +
                                         "VALUES (" + newGoodsID.ToString() + ", " + Utils.SQLSetIdStr(stockProductID) + ", " + Utils.SQLSetIdStr(pStorageAreaID) + ", " + retQty.ToString() + ", @UnitPrice, " + tax.mPercentage.ToString() + ", GETDATE(), " + pActiveUserID.ToString() + ",@BalanceAvail" +
                                          (!string.IsNullOrEmpty(pOrderNumber) ? "," + Utils.SQLString(pOrderNumber, true) : "") + ")";
                                // The cost for the new negative row comes from the caller's price
                                // if one is given. Otherwise it falls back to the last price
                                // received, taken from the master product when this item is a
                                // smaller unit.
                                decimal unitCostPrice = pCostPrice > 0 ? pCostPrice : GetProductLastPrice(lookupProducts.IsSmallProduct && lookupProducts.MasterProductID > 0 ? lookupProducts.MasterProductID : lookupProducts.ProductID);
                                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                                {
                                    database.CreateCommand(strSQL, null);
                                    database.AddParameter("@NumUnitsReceived", DbType.Decimal, retQty, ParameterDirection.Input);
                                    database.AddParameter("@UnitPrice", DbType.Currency, unitCostPrice, ParameterDirection.Input);
                                    database.AddParameter("@BalanceAvail", DbType.Decimal, retQty, ParameterDirection.Input);
                                    database.ExecuteNonQuery();
                                }

                                // The balance is turned into units with
                                // GoodsOnHand.GetDbBalanceAsUnits before it is added to the
                                // totals.
                                numItemsSold = GoodsOnHand.GetDbBalanceAsUnits(lookupProducts, Math.Abs(retQty));
                                newGOHQty += numItemsSold;
                                newTotalCost += (unitCostPrice * numItemsSold);

                                // The negative row soaks up the whole remainder, so the loop must
                                // stop here. Without the break it would go on forever, because
                                // retQty is now negative and GetFirstInGoodsID still finds
                                // nothing.
                                break;
                            }
                            else
                            {
                                //Update the current record that has an ID of goodsID...
                                currentStockOnHand = GoodsOnHand.GetStockOnHandForGoodsID(goodsID);
                                decimal newBalance = 0.0m;
                                // This lot covers the rest of the sale, so only part of it is
                                // taken and the lot keeps a balance. Otherwise the lot is emptied
                                // to zero and the shortfall carries on to the next lot.
                                if (currentStockOnHand > retQty)
                                {
                                    // Example: a lot holding 10 with 4 left to deduct keeps 6, and
                                    // the loop ends.
                                    currentStockOnHand = currentStockOnHand - retQty;
                                    numItemsSold = retQty;
                                    retQty = 0.0m;
                                    newBalance = currentStockOnHand;
                                }
                                else
                                {
                                    // Example: a lot holding 3 with 5 left to deduct is emptied,
                                    // and 2 carries on to the next lot.
                                    retQty = retQty - currentStockOnHand;
                                    numItemsSold = currentStockOnHand;
                                    currentStockOnHand = 0.0m;
                                    newBalance = 0.0m;
                                }
                                // UnitPrice is overwritten only when a cost price is passed in.
                                // OrderNumber is written only when one is given, so an empty order
                                // number leaves the lot's existing value as it is.
                                strSQL = "UPDATE SdlGoodsOnHand SET BalanceAvail=@BalanceAvail" +
                                         (pCostPrice > 0.0m ? ",UnitPrice=@UnitPrice" : "") +
                                         (!string.IsNullOrEmpty(pOrderNumber) ? ",OrderNumber=" + Utils.SQLString(pOrderNumber, true) : "") +
                                         " WHERE GoodsID=" + goodsID.ToString();
                                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                                {
                                    database.CreateCommand(strSQL, null);
                                    database.AddParameter("@UnitPrice", DbType.Currency, pCostPrice > 0 ? pCostPrice : lookupProducts.CostPrice, ParameterDirection.Input);
                                    database.AddParameter("@BalanceAvail", DbType.Decimal, newBalance, ParameterDirection.Input);
                                    database.ExecuteNonQuery();
                                }

                                // The cost comes from the lot just drawn. A lot with no price
                                // falls back to the product's stored cost price.
                                costPrice = GoodsOnHand.GetCostPriceForGoodID(goodsID, stockProductID, pStorageAreaID);
                                costPrice = costPrice > 0 ? costPrice : lookupProducts.CostPrice;

                                numItemsSold = GoodsOnHand.GetDbBalanceAsUnits(lookupProducts, Math.Abs(numItemsSold));
                                newGOHQty += numItemsSold;
                                newTotalCost += (costPrice * numItemsSold);
                            }
                        }
                    }
                    else
                    {
                        //Insert a new Stock Item...
                        int varGoodsOnHandID = SdlSequence.GetNextValue("SdlGoodsOnHand");
                        // This path handles receipts, where retQty is positive, and deductions
                        // where the area has no rows, where the new lot starts negative. As on the
                        // negative-row path, only the first tax linked to the type is used.
                        var taxIDList = SdhTaxes.GetTaxIDs(lookupProducts.ProductTypeID);
                        Structs.TaxInfo tax = new Structs.TaxInfo();
                        if (taxIDList != null) tax = SdhTaxes.GetTaxInfo(taxIDList[0]);
                        strSQL = "INSERT INTO SdlGoodsOnHand (GoodsID, ProductID, StorageAreaID, NumUnitsReceived, UnitPrice, TaxPerc, DateTimeReceived, ReceivingUserID, BalanceAvail" + (!string.IsNullOrEmpty(pOrderNumber) ? ",OrderNumber" : "") + ") " +
                                 "VALUES (" + varGoodsOnHandID.ToString() + ", " + Utils.SQLSetIdStr(stockProductID) + ", " + Utils.SQLSetIdStr(pStorageAreaID) + ", " + retQty.ToString() + ", @UnitPrice, " + tax.mPercentage.ToString() + ", GETDATE(), " + pActiveUserID.ToString() + ",@BalanceAvail" +
                                 (!string.IsNullOrEmpty(pOrderNumber) ? "," + Utils.SQLString(pOrderNumber, true) : "") + ")";

                        using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            decimal itemCostPrice = 0.00m;
                            // The cost of a smaller unit is worked out from its master's last
                            // price, scaled by the ratio of the two sales quantities. Bulk masters
                            // are priced per litre or per kilogram, while the sizes are held in
                            // smaller units. Example: a 250 volume unit from a bulk master with a
                            // last price of 40 gives 250/1000 × 40 = 10.
                            if (lookupProducts.MasterProductID > 0 && lookupProducts.IsSmallProduct)
                            {
                                SdhProduct master = SdhProducts.GetProduct(lookupProducts.MasterProductID);
                                decimal convQty = 0.00m;
                                // The master's last received price is the base for the smaller
                                // unit's cost.
                                decimal masterCostPrice = GetProductLastPrice(master.ProductID);
                                if (master.IsBulkProduct)
                                {
                                    switch ((MeasurementTypes)(master.MeasurementTypeID))
                                    {
                                        case MeasurementTypes.Volume:
                                            // Example: a 250 volume unit whose bulk master last
                                            // cost 40 gives 250/1000 × 40 = 10.
                                            pCostPrice = ((decimal)(lookupProducts.SalesQuantity / 1000m) * masterCostPrice);
                                            break;
                                        case MeasurementTypes.Weight:
                                            pCostPrice = ((decimal)(lookupProducts.SalesQuantity / 1000000m) * masterCostPrice);
                                            break;
                                    }
                                }
                                else if (master.SalesQuantity > 0.00M)
                                {
                                    // Example: a 330 unit whose non-bulk master has a
                                    // SalesQuantity of 1000 and a last price of 20 gives 330/1000
                                    // × 20 = 6.6.
                                    pCostPrice = ((decimal)(lookupProducts.SalesQuantity / master.SalesQuantity) * masterCostPrice);
                                }
                                // convQty is the quantity converted with the master as the product
                                // sold, and it rescales the per-unit cost below.
                                getProductMeasurementQty(listProd, master, pQuantity, scalePrice, out convQty);
                                // The cost per base unit is rescaled by the master's converted
                                // quantity. If no cost could be derived, the stored cost price is
                                // used instead.
                                itemCostPrice = pCostPrice > 0 ? (pCostPrice / retQty) * convQty : lookupProducts.CostPrice;
                            }
                            database.CreateCommand(strSQL, null);
                            database.AddParameter("@NumUnitsReceived", DbType.Decimal, retQty, ParameterDirection.Input);
                            // Small products take the itemCostPrice worked out above. Other
                            // products take the caller's price or, failing that, the stored cost
                            // price.
                            database.AddParameter("@UnitPrice", DbType.Currency, lookupProducts.IsSmallProduct ? itemCostPrice : pCostPrice > 0 ? pCostPrice : lookupProducts.CostPrice, ParameterDirection.Input);
                            database.AddParameter("@BalanceAvail", DbType.Decimal, retQty, ParameterDirection.Input);
                            database.ExecuteNonQuery();

                            decimal numUnitsReceived = GoodsOnHand.GetDbBalanceAsUnits(lookupProducts, Math.Abs(retQty));
                            newGOHQty += numUnitsReceived;
                            // pCostPrice may have been replaced above by the derived smaller-unit
                            // price, and that value is the one added to the total here.
                            newTotalCost += ((pCostPrice > 0 ? pCostPrice : lookupProducts.CostPrice) * numUnitsReceived);
                        }
                        //Once row is inserted, then run the proc to remove all duplicate opening stock rows, leaving only one...
                        ZeroGoodsOnHand(stockProductID, pStorageAreaID);
                    }
                    // After the single pass, the cost is worked out only when both totals are
                    // non-zero. Otherwise recipeCost stays 0 and the method returns 0.
                    varCount += 1;
                    //Info for VenueTran Row
                    if (newTotalCost > 0.0m && Math.Abs(newGOHQty) > 0.0m)
                    {
                        //The total stock balance needs to be split over the sales quantity and the measurement type...
                        //...if a small unit then we save the cost per unit of smaller unit product and not the master...
                        if (lookupProducts.IsSmallProduct)
                        {
                            if (lookupProducts.MasterProductID <= 0)
                            {
                                // A small product with no master reports its stored cost price.
                                recipeCost = lookupProducts.CostPrice;
                            }
                            else
                            {
                                // Example for a non-bulk master: a total of 60, a master
                                // SalesQuantity of 1000, 660 units moved and a small SalesQuantity
                                // of 330 give (60/1000)/(660/330) = 0.03.
                                SdhProduct masterProduct = SdhProducts.GetProduct(lookupProducts.MasterProductID);
                                //Calculate the GOH cost of measurement types to be saved against the smaller unit product for Stock Report...
                                if (masterProduct.IsBulkProduct)
                                {
                                    switch ((MeasurementTypes)(masterProduct.MeasurementTypeID))
                                    {
                                        case MeasurementTypes.Volume:
                                            // Example: a bulk master costing 100 in total, with
                                            // pSalesQuantity 2, gives (100/1000)/2 = 0.05 per
                                            // smaller measure.
                                            recipeCost = (newTotalCost / 1000.00m) / (decimal)pSalesQuantity;
                                            break;
                                        case MeasurementTypes.Weight:
                                            // Weight uses the same formula as volume with 1000000
                                            // in place of 1000.
                                            recipeCost = (newTotalCost / 1000000.00m) / (decimal)pSalesQuantity;
                                            break;
                                    }
                                }
                                else if (masterProduct.SalesQuantity > 0.00m)
                                {
                                    // For a non-bulk master, the total cost is spread over the
                                    // master's sales quantity and the number of smaller units
                                    // moved.
                                    recipeCost = (newTotalCost / masterProduct.SalesQuantity) / ((decimal)(newGOHQty / lookupProducts.SalesQuantity));
                                }
                            }
                        }
                        else
                        {
                            // A whole stock item's cost is the total divided by the sales quantity
                            // passed in. A pSalesQuantity of zero throws here, and the error is
                            // wrapped below.
                            recipeCost = newTotalCost / (decimal)pSalesQuantity;
                        }
                    }
                }

                // The transaction is flagged as stock-updated even when pTransactionID is -1. In
                // that case the UPDATE matches no row.
                SdlCache.GetDataSet("UPDATE SdTransactions " +
                                    "SET StockUpdated=" + DatabaseHandler.SQLBoolean(true) +
                                    " WHERE TransactionID=" + pTransactionID.ToString());
            }
            catch (Exception ex)
            {
                // The error is written to the data maintenance log before it is wrapped and
                // rethrown.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.DataMaintenance);
                //If the creation of the VenueTran Failed, then we error...
                throw new Exception("Could not update Goods on Hand" + (pCreateVenueTrans ? " or Save Stock Variances" : "") + " !\n" + ex);
            }

            // Deductions build up a cost whose sign can be negative; callers always receive the
            // absolute value.
            return Math.Abs(recipeCost);
        }

        /// <summary>
        /// Runs the RecalcStockOnHand stored procedure for one product and storage area. Errors are
        /// not wrapped here; inside UpdateStockOnHand, its handler logs and wraps them.
        /// </summary>
        public static void ZeroGoodsOnHand(int pProductID, int pStorageAreaID)
        {
            using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
            {
                database.CreateCommand("RecalcStockOnHand", null);
                // A timeout of 0 is passed, so the procedure is not cut off by a time limit.
                database.SetCommandTimeout(0);
                database.SetCommandType(CommandType.StoredProcedure);
                database.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
                database.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);

                database.ExecuteNonQuery();
            }
        }

        public static decimal GetProductLastPrice(int pProductID)
        {
            decimal price = 0;
            // This is the most recent price received. When several lines arrive at the same time,
            // the higher price is taken. It is zero if nothing was ever received.
            string strSQL = "SELECT TOP 1 detail.UnitPrice " +
                            "FROM SdlGoodsReceivedDetail AS detail WITH (NOLOCK) " +
                            "INNER JOIN SdlGoodsReceivedHeader AS header ON detail.OrderNumber=header.OrderNumber " +
                            "WHERE detail.ProductID=" + Utils.SQLSetIdStr(pProductID) + " " +
                            "ORDER BY DateTimeReceived DESC, detail.UnitPrice DESC";

            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    database.SetCommandTimeout(0);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // A NULL price on the newest line gives 0, the same as no line at all.
                            price = reader[0] == DBNull.Value ? 0.00m : reader.GetDecimal(0);
                        }
                    }
                }
                return price;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get last price for product! " + ex);
            }
        }

        /// <summary>
        /// Estimates the unit cost of taking pQty from stock. It averages the unit prices of lots
        /// with a positive balance, in GoodsID order, until their balances cover the quantity, then
        /// converts the result to a smaller unit's price where needed. The fallbacks are the last
        /// received price and then the stored cost price.
        /// </summary>
        public static decimal GetProductCurrentCostPrice(SdhProduct pProduct, decimal pQty, int pStorageAreaID = -1)
        {
            decimal retAmount = 0.00m;
            decimal tmpQty = pQty;

            try
            {
                // Only weight is scaled up by 1000 before stock balances are consumed; volume
                // quantities are compared as given.
                if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                {
                    tmpQty = pQty * 1000.0m;
                }

                string qry = "SELECT UnitPrice,BalanceAvail " +
                             "FROM SdlGoodsOnHand WHERE BalanceAvail > 0 AND ProductID=@ProductID" +
                             (pStorageAreaID > 0 ? " AND StorageAreaID=@StorageAreaID" : "") +
                             " ORDER BY GoodsID";
                decimal varBalance;
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    // For a smaller unit, the master's lots are read, because its stock is held
                    // there.
                    database.AddParameter("@ProductID", DbType.Int32, pProduct.IsSmallProduct ? pProduct.MasterProductID : pProduct.ProductID, ParameterDirection.Input);
                    database.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        // A reader with no rows skips the averaging, so retAmount stays 0 and the
                        // fallbacks below decide.
                        if (reader != null)
                        {
                            if (reader.HasRows)
                            {
                                int varCount = 0;
                                varBalance = 0.00m;
                                // This is a plain average of the lot unit prices needed to cover
                                // the quantity, not a weighted one. Example: lots priced 10 and 14
                                // give 12, however much each lot holds.
                                while (reader.Read())
                                {
                                    // Example: pQty 8 against lots of 5 at 10 and 10 at 14 leaves
                                    // tmpQty at 3 after the first lot and at -7 after the second,
                                    // so both prices enter the average.
                                    retAmount += database.SQLGetDecimal(reader, 0);
                                    varBalance = database.SQLGetDecimal(reader, 1);
                                    varCount += 1;
                                    tmpQty -= varBalance;
                                    if (tmpQty <= 0.00m) break;
                                }
                                //Average the total cost, if count > 0 (which it should be...)
                                if (varCount > 0) retAmount /= (decimal)varCount;
                                //If zero, then retrieve last cost price...
                                if (retAmount <= 0.00m) retAmount = GetProductLastPrice(pProduct.ProductID);
                            }
                        }
                    }
                }

                //Check if small product and then initilalize for quantity calculation.
                if (pProduct.IsSmallProduct && pProduct.MasterProductID > 0)
                {
                    // Smaller units use the same ratios as UpdateStockOnHand, and the master's
                    // cost price stands in when no lot price was found.
                    SdhProduct master = SdhProducts.GetProduct(pProduct.MasterProductID);
                    if (master.IsBulkProduct)
                    {
                        switch ((MeasurementTypes)(master.MeasurementTypeID))
                        {
                            case MeasurementTypes.Volume:
                                retAmount = ((decimal)(pProduct.SalesQuantity / 1000m) * (retAmount > 0 ? retAmount : master.CostPrice));
                                break;
                            // Example: a 250 weight unit whose bulk master averages 80 gives
                            // 250/1000000 × 80 = 0.02.
                            case MeasurementTypes.Weight:
                                retAmount = ((decimal)(pProduct.SalesQuantity / 1000000m) * (retAmount > 0 ? retAmount : master.CostPrice));
                                break;
                        }
                    }
                    else if (master.SalesQuantity > 0.00M)
                    {
                        retAmount = ((decimal)(pProduct.SalesQuantity / master.SalesQuantity) * (retAmount > 0 ? retAmount : master.CostPrice));
                    }
                }
                else if (retAmount <= 0 && !pProduct.IsSmallProduct)
                {
                    // A whole product with no lot price and no received price falls back to its
                    // stored cost price. A small product never gets this fallback.
                    retAmount = pProduct.CostPrice;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting product current cost price", ex);
            }
            return retAmount;
        }

        /// <summary>
        /// Averages every positive unit price received for the product, giving each receipt line
        /// equal weight.
        /// </summary>
        public static decimal GetProductAveragePrice(int pProductID)
        {
            decimal price = 0;
            int count = 0;

            // The ORDER BY has no effect on the average.
            string strSQL = "SELECT detail.UnitPrice " +
                            "FROM SdlGoodsReceivedDetail AS detail " +
                            "INNER JOIN SdlGoodsReceivedHeader AS header ON detail.OrderNumber=header.OrderNumber " +
                            "WHERE detail.ProductID=" + Utils.SQLSetIdStr(pProductID) + " " +
                            "ORDER BY DateTimeReceived DESC";
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Null and non-positive prices are left out, so they do not pull the
                            // average down. With no valid rows the result is zero.
                            if (reader[0] == DBNull.Value || reader.GetDecimal(0) <= 0) continue;
                            price += reader.GetDecimal(0);
                            count += 1;
                        }

                        if (count > 0)
                        {
                            price = price / (decimal)count;
                        }
                    }
                }
                return price;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get average price for product! " + ex.Message);
            }
        }

        /// <summary>
        /// Sets UnitPrice to 0 on every SdlGoodsOnHand row of the product, in all storage areas and
        /// whatever their balance. The product's own CostPrice stays as it is.
        /// </summary>
        public static void ResetProductCostPrice(int pProductID)
        {
            string strSQL = "";

            //Clears the unit price on all goods on hand of the product...
            strSQL = "UPDATE SdlGoodsOnHand SET UnitPrice=0 WHERE ProductID=" + SBase.Utils.SQLSetIdStr(pProductID);
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    database.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not reset Product Cost Price", ex);
            }
        }

        /// <summary>
        /// Returns the next scale product ID as text, one above the highest used by any product
        /// whose type is a Scales type. Example: a highest ID of 1041 gives "1042".
        /// </summary>
        public static string GetNextScaleProdID()
        {
            int max = -1;
            string qry = "";

            qry = "SELECT MAX(Scale_ProductID) " +
                  "FROM SdlProducts (NOLOCK) " +
                  "WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = " + ((int)(ProductTypeTypes.Scales)).ToString() + ")";
            try
            {
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(qry, null);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            max = database.SQLGetId(reader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Get Next Scale Product ID", ex);
            }
            // Scale product IDs begin at 1000. Any lower maximum, or an empty table, gives 1000.
            if (max >= 1000)
            {
                return (max + 1).ToString();
            }
            return "1000";
        }

        public static bool ScaleProdIDExist(int pScaleProdID, int pProductID)
        {
            string strSQL = "";
            // Example: scale ID 1005 used only by product 20 gives false when checking product 20
            // and true when checking product 21.
            strSQL = "WHERE Scale_ProductID=" + pScaleProdID.ToString() + " AND ProductID <> " + pProductID.ToString();

            // Another product already using this scale ID counts as a clash; the product itself
            // does not.
            return Utils.CountRows("SdlProducts", strSQL) > 0;
        }

        /// <summary>
        /// Sets only the status column of one product and reports whether exactly one row changed.
        /// The in-memory product objects are not updated here.
        /// </summary>
        public static bool UpdateProductStatus(int pProductID, int pProductStatusID)
        {
            bool tmpRet = false;
            try
            {
                StringBuilder strSQL = default(StringBuilder);
                strSQL = new StringBuilder();
                // Build it
                strSQL.Append("UPDATE SdlProducts SET");
                strSQL.Append(" ProductStatusID=" + Utils.SQLSetIdStr(pProductStatusID));

                strSQL.Append(" WHERE ProductID=" + Utils.SQLSetIdStr(pProductID));
                // Execute it
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL.ToString(), null);
                    // The cached product list is dropped after this update, even when no row
                    // matched.
                    tmpRet = (database.ExecuteNonQuery() == 1);
                }
                // Reload
                SdlCache.Products = null;
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.DataMaintenance);
                throw new Exception("Could not Update Product Status, (ProductID=" + pProductID.ToString() + " ,StatusID=" + pProductStatusID.ToString() + ")", ex);
            }
            return tmpRet;
        }

        /// <summary>
        /// Only the main ProductTypeID is checked. Products that use the type only in CategoryID2
        /// to CategoryID5 do not count.
        /// </summary>
        public static bool CheckProductsOnProductType(int pProductTypeID)
        {
            if (SdlCache.Products != null)
            {
                foreach (SdhProduct product in SdlCache.Products)
                {
                    // Only active products count as using the type.
                    if (product.ProductTypeID == pProductTypeID && product.IsActive)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Moves a product's status to the status set for the check-in or check-out event of a
        /// reservation change. It returns true only when a new status is applied.
        /// </summary>
        public static bool DoProductStatus(int pProductID, int pResStatus, int pPrevResStatusID)
        {
            // Statuses 0 and 1, and an unchanged status, never move the product's status. Status 2
            // maps to check-in, and statuses 3 and 4 map to check-out.
            if (pResStatus == 0 || pResStatus == 1 || (pPrevResStatusID == pResStatus)) return false;
            //Update the resources status ONLY based on ReservationStatus changes
            SdhProduct prod = SdhProducts.GetProduct(pProductID);
            if (prod == null)
            {
                return false;
            }
            int newProdStatsID = -1;
            // The first active status that matches the event decides. If it is already the
            // product's status, the search stops with no change, even when later statuses would
            // also match.
            foreach (SdhProductStatus prodStatus in SdlCache.ProductStatuses)
            {
                if (prodStatus.IsActive)
                {
                    if ((prodStatus.OnCheckIn && pResStatus == 2) || (prodStatus.OnCheckOut && (pResStatus == 3 || pResStatus == 4)))
                    {
                        if (prodStatus.OnCheckIn)
                        {
                            if (prodStatus.ProductStatusID == prod.ProductStatusID)
                            {
                                break;
                            }
                            else
                            {
                                newProdStatsID = prodStatus.ProductStatusID;
                                break;
                            }
                        }
                        else if (prodStatus.OnCheckOut)
                        {
                            if (prodStatus.ProductStatusID == prod.ProductStatusID)
                            {
                                break;
                            }
                            else
                            {
                                newProdStatsID = prodStatus.ProductStatusID;
                                break;
                            }
                        }
                    }
                }
            }
            // The cache is reloaded whether or not the status changed.
            if (newProdStatsID < 0)
            {
                SdlCache.Products = SdhProducts.LoadAll(false);
                return false;
            }

            prod.ProductStatusID = newProdStatsID;
            // Save's result is not checked; the method returns true once the new status is set and
            // Save has run.
            prod.Save();
            SdlCache.Products = SdhProducts.LoadAll(false);
            return true;
        }
    }

}
