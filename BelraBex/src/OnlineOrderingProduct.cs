/*
 * Reads, writes and removes the online-ordering copy of a product, which is an
 * OnlineOrderingProducts row tied by ProductID to a product row. It also manages which product
 * categories are linked to each terminal. The instance methods work as a pair: the constructor
 * loads a product into the instance, callers change its properties, and save() inserts when no
 * OnlineOrderingProductID was loaded and updates otherwise. The static product entry points build
 * an instance this way and then save or delete it. Modifier checks read the shared
 * GarletorCache.SellingOptions list, which GetProductModifiers reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BaseClasses;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data.Common;
using System.Data.SqlClient;
using static BelraBex.Structs;
using static LANREVO.ExtensionMethods;


namespace BelraBex
{
    /// <summary>
    /// Online-ordering view of one product, one row of OnlineOrderingProducts joined to its
    /// GarletorProducts row; the same instance also serves as the row buffer in load, which fills
    /// its fields and clones them per row.
    /// </summary>
    public class OnlineOrderingProduct
    {
        /// <summary>
        /// Online row key. It is -1 from initialise until load reads a row, and save() treats any
        /// value at or below 0 as a row still to be inserted.
        /// </summary>
        private int mOnlineOrderingProductID;
        private int mProductID;
        private string mProductName;
        private string mProductDescription;
        /// <summary>
        /// A value of -1 means no image. load only fetches a thumbnail when this is above 0, and
        /// updateOnlineProduct sets it back to -1 after deleting the image.
        /// </summary>
        private int mImageID;
        /// <summary>
        /// Holds the Base64 thumbnail after load. When saving with ImageChanged, it is the image to
        /// store, and null or empty means remove the current image.
        /// </summary>
        private string mBase64Image;
        /// <summary>
        /// Only when this is true does updateOnlineProduct touch the image record;
        /// insertOnlineProduct ignores it.
        /// </summary>
        private bool mImageChanged;
        private List<SellingOptions> mSubRows;
        private decimal mPrice;
        private bool mHasModifiers;
        private bool mSelectOnlyOneModifier;
        private bool mIsActive;
        /// <summary>
        /// Filled from the product's ProductTypeID column, and -1 after initialise. The numbered
        /// category and subcategory fields are not reset by initialise and start at 0.
        /// </summary>
        private int mCategoryID;
        private int mCategoryID2;
        private int mCategoryID3;
        private int mCategoryID4;
        private int mCategoryID5;
        private int mSubCategoryID;
        private int mSubCategoryID2;
        private int mSubCategoryID3;
        private int mSubCategoryID4;
        private int mSubCategoryID5;

        public int ProductID
        {
            get { return mProductID; }
            set { mProductID= value; }
        }
        public string ProductName
        {
            get { return mProductName; }
            set { mProductName = value; }
        }
        public string ProductDescription
        {
            get { return mProductDescription; }
            set { mProductDescription = value; }
        }
        public int OnlineOrderingProductID
        {
            get { return mOnlineOrderingProductID; }
            set { mOnlineOrderingProductID = value; }
        }
        public bool HasModifier
        {
            get { return mHasModifiers; }
            set { mHasModifiers = value; }
        }
        
         public bool SelectOnlyOneModifier
        {
            get { return mSelectOnlyOneModifier; }
            set { mSelectOnlyOneModifier = value; }
        }
      
        public int ImageID
        {
            get { return mImageID; }
            set { mImageID = value; }
        }
        public string Base64Image
        {
            get { return mBase64Image; }
            set { mBase64Image = value; }
        }
        public bool ImageChanged
        {
            get { return mImageChanged; }
            set { mImageChanged = value; }
        }
        public decimal Price
        {
            get { return mPrice; }
            set { mPrice = value; }
        }
        public int CategoryID
        {
            get { return mCategoryID; }
            set { mCategoryID = value; }
        }
        public int CategoryID2
        {
            get { return mCategoryID2; }
            set { mCategoryID2 = value; }
        }
        public int CategoryID3
        {
            get { return mCategoryID3; }
            set { mCategoryID3 = value; }
        }
        public int CategoryID4
        {
            get { return mCategoryID4; }
            set { mCategoryID4 = value; }
        }
        public int CategoryID5
        {
            get { return mCategoryID5; }
            set { mCategoryID5 = value; }
        }

        public int SubCategoryID
        {
            get { return mSubCategoryID; }
            set { mSubCategoryID = value; }
        }
        public int SubCategoryID2
        {
            get { return mSubCategoryID2; }
            set { mSubCategoryID2 = value; }
        }
        public int SubCategoryID3
        {
            get { return mSubCategoryID3; }
            set { mSubCategoryID3 = value; }
        }
        public int SubCategoryID4
        {
            get { return mSubCategoryID4; }
            set { mSubCategoryID4 = value; }
        }
        public int SubCategoryID5
        {
            get { return mSubCategoryID5; }
            set { mSubCategoryID5 = value; }
        }

        public List<SellingOptions> SubRows
        {
            get { return mSubRows; }
            set { mSubRows = value; }
        }
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        /// <summary>
        /// Takes RateNameID from the first OnlineOrderingSetup row, and falls back to the active
        /// venue's DefaultRateNameID when that table has no rows. Any exception is logged and 0 is
        /// returned.
        /// </summary>
        private static int getRateNamefromSetup()
        {
            int RateName = 0;
            try
            {
                string s = "SELECT  S.RateNameID FROM OnlineOrderingSetup AS S";
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);
                    using (DbDataReader dr = tdbc.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            if (dr.Read())
                            {
                                RateName = tdbc.SQLGetId(dr, 0);
                            }
                        }
                        else
                        {
                            RateName = GarletorCache.ActiveVenue.DefaultRateNameID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return RateName;
        }


        #region Constructors

        /// <summary>
        /// Loads only when pProductID is above 0, and load's returned list is dropped. The instance
        /// keeps the fields of the last row read, which for a single product ID is that product's
        /// row. With pViewInactive false an inactive row is not found, so OnlineOrderingProductID
        /// stays -1 and a later save() inserts.
        /// </summary>
        public OnlineOrderingProduct(int pProductID = -1, bool pImage = true, bool pViewInactive = false)
        {
            initialise();
           
                if (pProductID > 0)//load profile
                {
                    load(pProductID, pImage,pViewInactive);
                }
        }

        /// <summary>
        /// Puts the instance into the new-product state that save() turns into an insert; IsActive
        /// starts true and price at zero.
        /// </summary>
        private void initialise()
        {
            mOnlineOrderingProductID = -1;
            mProductName = string.Empty;
            mProductDescription = string.Empty;
            mPrice = decimal.Zero;
            mImageID = -1;
            mHasModifiers = false;
            mSelectOnlyOneModifier = false;
            mIsActive = true;
            mCategoryID = -1;
            mSubCategoryID = -1;
        }


        #endregion


        /// <summary>
        /// Runs one query and, for each row, writes the columns into this instance and adds a
        /// MemberwiseClone of it to the list. pViewInactive does not widen the result, because the
        /// filter is IsActive equal to its negation, so true returns only inactive rows. On any
        /// exception the error is logged and the rows read so far are still returned.
        /// </summary>
        public List<OnlineOrderingProduct> load(int pProductID,bool pImage, bool pViewInactive)
        {
            List<OnlineOrderingProduct> ProducstList = new List<OnlineOrderingProduct>();
            try
            {
                int RateNameId = getRateNamefromSetup();
                SdhMonthRates monthRate = new SdhMonthRates();
                monthRate.Load(RateNameId, DateTime.Now.Month, DateTime.Now.Year);

           

            //Load all products
            string s = "SELECT  P.OnlineOrderingProductID,P.ProductID,P.ProductName, P.ProductDescription, P.ImageID, P.HasModifier,C.ProductTypeID ,C.SubCategoryID ,P.SelectOnlyOneModifier,P.IsActive,P.Price," +
                       "C.CategoryID2 ,C.CategoryID3 ,C.CategoryID4 ,C.CategoryID5 " +
                       ",C.SubCategoryID2 ,C.SubCategoryID3 ,C.SubCategoryID4 ,C.SubCategoryID5 " +
                       " FROM OnlineOrderingProducts AS P (NOLOCK) INNER JOIN SdlProducts C ON C.ProductID = P.ProductID" +
                       " WHERE P.IsActive=" + DatabaseHandler.SQLBoolean(!pViewInactive);
                // A zero or negative ID skips this filter and loads every product in the chosen
                // active state.
                if (pProductID > 0)
                    s += " AND P.ProductID=" + pProductID.ToString();
                s += " ORDER BY P.ProductName";
            using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
            {
                tdbc.CreateCommand(s);
                using (DbDataReader dr = tdbc.ExecuteReader())
                {
                    // Fields carry over from row to row, so every field must be assigned on each
                    // row or the previous row's value would leak into the next clone.
                    while (dr.Read())
                    {
                        OnlineOrderingProductID = tdbc.SQLGetId(dr, 0);
                        ProductID = tdbc.SQLGetId(dr, 1);
                        ProductName = tdbc.SQLGetString(dr, 2);
                        ProductDescription = tdbc.SQLGetString(dr, 3);
                        ImageID = tdbc.SQLGetId(dr, 4);
                        HasModifier = tdbc.SQLGetBoolean(dr, 5);
                        // Column indexes follow the SELECT list, not the order of assignment: 10
                        // is P.Price, 6 is C.ProductTypeID and 7 is C.SubCategoryID.
                        Price = tdbc.SQLGetDecimal(dr, 10);
                        // The else branch clears Base64Image so a row without an image, or a load
                        // with pImage false, does not keep the previous row's thumbnail. Only the
                        // thumbnail is read here, never the full image.
                        if (pImage && ImageID > 0)
                        {
                            SdlImage Image = new SdlImage(ImageID);
                            Base64Image = Image == null || Image.ImageThumb == null ? null : Image.ImageThumb.ToBase64String();
                        }
                        else
                        {

                            Base64Image = null;
                        }
                        CategoryID = tdbc.SQLGetId(dr, 6);
                        SubCategoryID = tdbc.SQLGetId(dr, 7);
                        SelectOnlyOneModifier = tdbc.SQLGetBoolean(dr, 8);
                        IsActive = tdbc.SQLGetBoolean(dr, 9);

                        CategoryID2 = tdbc.SQLGetId(dr, 11);
                        CategoryID3 = tdbc.SQLGetId(dr, 12);
                        CategoryID4 = tdbc.SQLGetId(dr, 13);
                        CategoryID5 = tdbc.SQLGetId(dr, 14);

                        SubCategoryID2 = tdbc.SQLGetId(dr, 15);
                        SubCategoryID3 = tdbc.SQLGetId(dr, 16);
                        SubCategoryID4 = tdbc.SQLGetId(dr, 17);
                        SubCategoryID5 = tdbc.SQLGetId(dr, 18);


                        // MemberwiseClone copies fields shallowly, so all clones share the same
                        // SubRows list reference.
                        var objOnlineOrderingProduct = (OnlineOrderingProduct)MemberwiseClone();
                        ProducstList.Add(objOnlineOrderingProduct);
                    }
                }
            }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            // Rows with the same ProductID collapse to the first one in ProductName order.
            // Example: rows A (ProductID 5), B (ProductID 5) and C (ProductID 7) give A and C.
            return ProducstList.GroupBy(x => x.ProductID).Select(x => x.First()).ToList();
        }


        /// <summary>
        /// Chooses insert or update only from OnlineOrderingProductID, which only load sets. After
        /// an insert the new key is not read back, so the instance still holds -1 and a second
        /// save() inserts again.
        /// </summary>
        public bool save()
        {
            if (mOnlineOrderingProductID <= 0)
                return insertOnlineProduct();
            return updateOnlineProduct();
        }
        private bool insertOnlineProduct()
        {
            bool lSaved = false;
            try
            {
                // ProductID and the three flags are written into the SQL text, while name,
                // description, image ID and price go in as parameters. Returns true when at least
                // one row is inserted; failures are logged and rethrown wrapped with the product
                // ID.
                string s = "INSERT INTO OnlineOrderingProducts ( ProductID,ProductName,ProductDescription,ImageID,HasModifier,SelectOnlyOneModifier,IsActive,Price) " +
                    "VALUES(" + Utils.SQLSetIdStr(ProductID) + ",@ProductName,@ProductDescription,@ImageID,'" + DatabaseHandler.SQLBoolean(HasModifier) + "','" + DatabaseHandler.SQLBoolean(SelectOnlyOneModifier) + "','" + DatabaseHandler.SQLBoolean(IsActive) + "',@Price)";
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);
                    tdbc.AddParameter("@ProductName", DbType.String, ProductName, ParameterDirection.Input);
                    tdbc.AddParameter("@ProductDescription", DbType.String, ProductDescription, ParameterDirection.Input);
                    tdbc.AddParameter("@ImageID", DbType.Int32, ImageID, ParameterDirection.Input);
                    tdbc.AddParameter("@Price", DbType.Decimal, Price, ParameterDirection.Input);
                    lSaved = tdbc.ExecuteNonQuery() > 0;

                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not Insert productID " + ProductID.ToString(), ex);
            }
            return lSaved;
        }
        private bool updateOnlineProduct()
        {
            bool lSaved = false;
            try
            {
                // The image record is changed before the UPDATE so that @ImageID carries the ID
                // after the change. Example: ImageChanged true, an empty Base64Image and ImageID
                // 12 delete image 12 and store -1.
                if (ImageChanged)
                {
                    if (!string.IsNullOrEmpty(Base64Image))
                    {
                        var image = new SdlImage(ImageID);
                        image.Image = Base64Image.Base64StringToBitmap();
                        image.Save();

                        // Takes the image's ID after Save so the row points at the stored image.
                        ImageID = image.ImageID;
                    }
                    else if (ImageID > 0)
                    {
                        var image = new SdlImage(ImageID);
                        image.Delete();

                        ImageID = -1;
                    }
                }
                // The WHERE clause matches ProductID, not OnlineOrderingProductID, so every
                // OnlineOrderingProducts row for the product is updated.
                string s = "UPDATE OnlineOrderingProducts SET "
                + " ProductName=@ProductName,ProductDescription=@ProductDescription,ImageID=@ImageID,HasModifier=@HasModifier,SelectOnlyOneModifier=@SelectOnlyOneModifier,IsActive=@IsActive,Price=@Price"
                              + " WHERE ProductID=@ProductID";
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);
                    tdbc.AddParameter("@ProductID", DbType.String, ProductID, ParameterDirection.Input);
                    tdbc.AddParameter("@ProductName", DbType.String, ProductName, ParameterDirection.Input);
                    tdbc.AddParameter("@ProductDescription", DbType.String, ProductDescription, ParameterDirection.Input);
                    tdbc.AddParameter("@ImageID", DbType.Int32, ImageID, ParameterDirection.Input);
                    tdbc.AddParameter("@HasModifier", DbType.Boolean, HasModifier, ParameterDirection.Input);
                    tdbc.AddParameter("@SelectOnlyOneModifier", DbType.Boolean, SelectOnlyOneModifier, ParameterDirection.Input);
                    tdbc.AddParameter("@IsActive", DbType.Boolean, IsActive, ParameterDirection.Input);
                    tdbc.AddParameter("@Price", DbType.Decimal, Price, ParameterDirection.Input);

                    lSaved = tdbc.ExecuteNonQuery() > 0;

                }

            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not Update productID " + ProductID.ToString(), ex);
            }
            return lSaved;
        }
        /// <summary>
        /// Removes every OnlineOrderingProducts row with this ProductID and returns true when at
        /// least one row was removed. Failures are logged and rethrown wrapped.
        /// </summary>
        private  bool delete()
        {
            bool lSaved = false;
            try
            {
                string s = "DELETE FROM OnlineOrderingProducts WHERE ProductID =" + ProductID.ToString();
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);

                    lSaved = tdbc.ExecuteNonQuery() > 0;

                }

            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not Delete productID " + ProductID.ToString(), ex);
            }
            return lSaved;
        }
        /// <summary>
        /// Keeps the online row in step with a product. An active product gets its row updated, or
        /// inserted if none exists, and an inactive product has its row deleted. An inactive
        /// product with no row leaves everything unchanged and returns false.
        /// </summary>
        public static bool Save(SdhProduct pProduct)
        {
            bool lSaved = false;
            try
            {
                if (pProduct.IsActive)
                {
                    if (SBase.Utils.CountRows("OnlineOrderingProducts", " WHERE ProductID=" + SBase.Utils.SQLSetIdParm(pProduct.ProductID)?.ToString()) > 0)
                    {
                        // Loads the active row first and falls back to the inactive row, so the
                        // existing online row is updated by save().
                        OnlineOrderingProduct objOnlineOrderingProduct = new OnlineOrderingProduct(pProduct.ProductID, true, false);
                        if (objOnlineOrderingProduct.OnlineOrderingProductID <= 0)
                            objOnlineOrderingProduct.load(pProduct.ProductID, true, true);
                        // Only the modifier flag, name and active state are refreshed from the
                        // product; description, price and image keep their online values.
                        objOnlineOrderingProduct.HasModifier = productHasModifiersLinked(pProduct);
                        objOnlineOrderingProduct.ProductName = pProduct.Name;
                        objOnlineOrderingProduct.IsActive = pProduct.IsActive;
                        lSaved = objOnlineOrderingProduct.save();
                    }
                    else
                    {
                        // A new row copies name, description, modifier flag and active state,
                        // while price stays 0 and ImageID stays -1 from initialise.
                        OnlineOrderingProduct objOnlineOrderingProduct = new OnlineOrderingProduct(-1, true, false);
                        objOnlineOrderingProduct.OnlineOrderingProductID = -1;
                        objOnlineOrderingProduct.ProductID = pProduct.ProductID;
                        objOnlineOrderingProduct.ProductName = pProduct.Name;
                        objOnlineOrderingProduct.ProductDescription = pProduct.Description;
                        objOnlineOrderingProduct.HasModifier = productHasModifiersLinked(pProduct);
                        objOnlineOrderingProduct.IsActive = pProduct.IsActive;
                        lSaved = objOnlineOrderingProduct.save();
                    }
                }
                else
                {
                    if (SBase.Utils.CountRows("OnlineOrderingProducts", " WHERE ProductID=" + SBase.Utils.SQLSetIdParm(pProduct.ProductID)?.ToString()) > 0)
                    {
                        OnlineOrderingProduct objOnlineOrderingProduct = new OnlineOrderingProduct(pProduct.ProductID, true, false);
                        lSaved = objOnlineOrderingProduct.delete();
                    }
                }

            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not save productID " + pProduct.ProductID.ToString(), ex);
            }
            return lSaved;
        }

        private static decimal getProductPrice(SdhMonthRates pMonthRate,int pProductID, int pRateNameID)
        {
            decimal mProductPrice;
            mProductPrice = decimal.Zero;
            if (pMonthRate != null && pMonthRate.mRateVals != null)
            {
                int lDay = DateTime.Now.Day - 1;

                foreach (SdhMonthRates.kRateVals lRate in pMonthRate.mRateVals)
                {
                    if (lRate.mProductID > 0 && lRate.mProductID == pProductID)
                    {
                        if (lRate.mRateType == 1)
                        {
                            //per person
                            if (lRate.mAdultpp[lDay] > 0)
                                mProductPrice += lRate.mAdultpp[lDay];
                            else if (lRate.mChild1pp[lDay] > 0)
                                mProductPrice += lRate.mChild1pp[lDay];
                            else if (lRate.mChild2pp[lDay] > 0)
                                mProductPrice += lRate.mChild2pp[lDay];
                            else if (lRate.mChild3pp[lDay] > 0)
                                mProductPrice += lRate.mChild3pp[lDay];
                        }
                        else
                        {
                            //per unit
                            mProductPrice += lRate.mUnit[lDay];
                        }

                    }
                }
            }
            return mProductPrice;
        }

        /// <summary>
        /// Returns true as soon as one of the product's selling option IDs matches an active
        /// GarletorCache.SellingOptions entry by CommentID. Example: options [4, 9] with an active
        /// cached record whose CommentID is 9 give true, and if that record is inactive they give
        /// false. A null product or an ID at or below 0 gives false without reading the cache.
        /// </summary>
        private static bool productHasModifiersLinked(SdhProduct pProduct)
        {
            if (pProduct == null)
                return false;
            if (pProduct.ProductID <= 0)
                return false;

            bool hasModifier = false;

            foreach (int id in pProduct.SellingOptions)
            {
                foreach (SellingOptions rec in GarletorCache.SellingOptions)
                {
                    if (rec.IsActive && id == rec.CommentID)
                    {
                        hasModifier = true;
                        break;
                    }
                }
                // The inner break only leaves the cache loop; this break stops the outer loop once
                // a match is known.
                if (hasModifier)
                {
                   
                    break;
                }
            }
            return hasModifier;
        }
        
        /// <summary>
        /// Reloads the shared GarletorCache.SellingOptions from the database before matching, so
        /// this call also refreshes the list that productHasModifiersLinked reads. Each of the
        /// product's option IDs adds at most one active record, in the product's order, and a
        /// repeated ID adds its record again. A product missing from GarletorCache.Products leaves
        /// pProduct null, so the loop throws, the error is logged and an empty list is returned.
        /// </summary>
        public static List<SellingOptions> GetProductModifiers (int pProductID)
        {
            List<SellingOptions> pSellingOptions = new List<SellingOptions>();
            try
            {
                SdhProduct pProduct = GarletorCache.Products.FirstOrDefault(a => a.ProductID == pProductID);
                GarletorCache.SellingOptions = SellingOptions.LoadAll();
                
                foreach (int id in pProduct.SellingOptions)
                {
                    foreach (SellingOptions rec in GarletorCache.SellingOptions)
                    {
                        if (rec.IsActive && id == rec.CommentID)
                        {
                            pSellingOptions.Add(rec);
                            break;
                        }
                    }
                   
                }


            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return pSellingOptions;
        }

        /// <summary>
        /// Edit payload for SaveOnlineOrderingProductChange. SaveChange copies every member except
        /// OnlineOrderingProductID and ImageID, so the row key used comes from the database lookup.
        /// </summary>
        public struct EditedOnlineOrderingProductModel
        {
            public int OnlineOrderingProductID { get; set; }
            public int ProductID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string ImageID { get; set; }
            public string Base64Image { get; set; }
            public bool ImageChanged { get; set; }
            public decimal Price { get; set; }
            public int CategoryID { get; set; }
           
            public bool IsActive { get; set; }
        }
       
        /// <summary>
        /// Loads the stored product, its active row or else its inactive one, applies the edited
        /// values and saves. A product that is not found stays at ID -1 and is saved as a new row.
        /// </summary>
        public static bool SaveOnlineOrderingProductChange (EditedOnlineOrderingProductModel pProduct )
        {
            bool lSaved = false;
            try
            {
                OnlineOrderingProduct obj = new OnlineOrderingProduct(pProduct.ProductID,true,false);
                if (obj.OnlineOrderingProductID <= 0)
                    obj.load(pProduct.ProductID, true, true);
                // obj is passed both as the target and as the argument, so the fields SaveChange
                // sets on this instance are the ones pProductOriginal.save() writes.
                lSaved = obj.SaveChange(obj,pProduct);
                if (lSaved)
                    return lSaved;
                
            }
            catch (Exception ex)
            {
                // Rethrown wrapped without logging here; the insert and update methods have
                // already logged their own failures.
                throw new Exception("Could not Save New Product", ex);
            }
            return lSaved;
        }
   
        /// <summary>
        /// Copies the edited values onto this instance and then saves pProductOriginal, so the
        /// edits are stored only when both are the same object. A null or empty description becomes
        /// "Unknown". Insert or update still depends on the OnlineOrderingProductID that the
        /// earlier load found.
        /// </summary>
        private bool SaveChange(OnlineOrderingProduct pProductOriginal , EditedOnlineOrderingProductModel pProductChanged)
        {
            bool lSaved = false;
            try
            {
                ProductID = pProductChanged.ProductID;
                ProductName = pProductChanged.Name;
                ProductDescription = string.IsNullOrEmpty(pProductChanged.Description)? "Unknown" : pProductChanged.Description;
                CategoryID = pProductChanged.CategoryID;
                Base64Image = pProductChanged.Base64Image;
                ImageChanged = pProductChanged.ImageChanged;
                Price= pProductChanged.Price;
                IsActive = pProductChanged.IsActive;


                lSaved = pProductOriginal.save();

            }
            catch (Exception ex)
            {
                throw new Exception("Could not Save New Product", ex);
            }
            return lSaved;
        }
        /// <summary>
        /// The model's IsActive picks which row to load: false loads the inactive row and true the
        /// active one. pDeactivate is then stored as IsActive unchanged, so true leaves the row
        /// active and false makes it inactive. If no row matches, the ID stays -1 and save()
        /// inserts a new row.
        /// </summary>
        public static bool DeactivateOnlineOrderingProduct (bool pDeactivate, EditedOnlineOrderingProductModel pProduct)
        {
            bool lSaved = false;
            try
            {
                if (!pProduct.IsActive)
                {
                    OnlineOrderingProduct obj = new OnlineOrderingProduct(pProduct.ProductID, true, true);
                    obj.IsActive = pDeactivate;
                    lSaved = obj.save();
                }
                else
                {
                    OnlineOrderingProduct obj = new OnlineOrderingProduct(pProduct.ProductID, true, false);
                    obj.IsActive = pDeactivate;
                    lSaved = obj.save();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Save New Product", ex);
            }
            return lSaved;
        }

        /// <summary>
        /// One entry of GetOnlineOrderingSelectedCategories: a product type's ID and name plus the
        /// storage area it is linked to on the terminal.
        /// </summary>
        public class SelectedOnlineOrderCategories
        {
            public int ProductTypeID { get; set; }
            public string Name { get; set; }

            public int StorageAreaID { get; set; }
            public SelectedOnlineOrderCategories()
            {
            }
        }

        /// <summary>
        /// Only forwards to GetOnlineOrderingSelectedCategories.
        /// </summary>
        public static List<SelectedOnlineOrderCategories> OnlineOrderingSelectedCategories(int pTerminalID)
        {
            return GetOnlineOrderingSelectedCategories(pTerminalID);
        }


        /// <summary>
        /// Returns a synthetic "ALL" entry with ProductTypeID -1 and StorageAreaID 0 first. It then
        /// adds one entry per link between this terminal and an active product type, so a type
        /// linked to several storage areas appears once per link. Errors are rethrown wrapped, and
        /// no partial list is returned.
        /// </summary>
        public static List<SelectedOnlineOrderCategories> GetOnlineOrderingSelectedCategories(int pTerminalID)
        {
            string s = "";
            List<SelectedOnlineOrderCategories> cat = new List<SelectedOnlineOrderCategories>();
            SelectedOnlineOrderCategories objCat = new SelectedOnlineOrderCategories();
            try
            {
                s = "SELECT SP.ProductTypeID , SP.Name , SC.StorageAreaID "+
                    " from SdlProductTypes  AS SP INNER JOIN SxCategoryStorageArea SC ON SP.ProductTypeID = SC.CategoryID "+
                    "Where SC.TerminalID = " + pTerminalID.ToString() + " AND SP.IsActive = " + DatabaseHandler.SQLBoolean(true);
                objCat = new SelectedOnlineOrderCategories();
                objCat.Name = "ALL";
                objCat.ProductTypeID = -1;
                cat.Add(objCat);
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);
                    using (DbDataReader dr = tdbc.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            objCat = new SelectedOnlineOrderCategories();
                            objCat.ProductTypeID = tdbc.SQLGetId(dr, 0);
                            objCat.Name = tdbc.SQLGetString(dr, 1);
                            objCat.StorageAreaID = tdbc.SQLGetId(dr, 2);
                            cat.Add(objCat);
                        }
                    }
                }
                return cat;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Selected Categories", ex);
            }
        }


        /// <summary>
        /// Input to SaveAddedProd; CategoryID becomes the new product's ProductTypeID.
        /// </summary>
        public class OnlineOrderingProd
        {
            public string ProductName { get; set; }

            public string ProductDescription { get; set; }

            public int CategoryID { get; set; }
        }
        /// <summary>
        /// Creates a product in the active venue, using "Unknown" when no description is given,
        /// then mirrors it into OnlineOrderingProducts through Save(SdhProduct). Returns the new
        /// ProductID, or -1 when the product save fails. The online save's result does not change
        /// the return value, but its exceptions propagate wrapped.
        /// </summary>
        public static int SaveAddedProd(OnlineOrderingProd pProd)
        {
            try
            {
                SdhProduct lPr = new SdhProduct();
               
                lPr.Name = pProd.ProductName;
                lPr.Description = string.IsNullOrEmpty(pProd.ProductDescription) ? "Unknown" : pProd.ProductDescription;
                lPr.ProductTypeID = pProd.CategoryID;
                lPr.VenueID = GarletorCache.ActiveVenue.VenueID;
                if (lPr.Save())
                {
                    Save(lPr);
                    return lPr.ProductID;
                }
                return -1;


            }
            catch (Exception ex)
            {
                throw new Exception("Could not Save New Product", ex);
            }
          
        }
        public class OnlineOrderingCategorySelected
        {
            public string Category { get; set; }
            public int CategoryID { get; set; }

            public int TerminalID { get; set; }
        }
        /// <summary>
        /// Replaces a terminal's category links: it deletes all the terminal's
        /// SxCategoryStorageArea rows, then inserts one row per list entry, each with a LinkID from
        /// SdlSequence. A null or empty list leaves the terminal with no links and returns false.
        /// The returned value reflects only the last insert.
        /// </summary>
        public static bool SaveCategoryToTerminal(List<Structs.CategoryStoragePrinter> pCat, int pTerminalID)
        {
            bool lSaved = false;
            using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {

                    string s = "DELETE FROM SxCategoryStorageArea WHERE TerminalID=" + Utils.SQLSetIdStr(pTerminalID);

                    tdbc.CreateCommand(s);
                    tdbc.ExecuteNonQuery();


                    if (pCat != null)
                    {
                        for (int i = 0; i < pCat.Count; i++)
                        {
                            s = "INSERT INTO SxCategoryStorageArea (LinkID,TerminalID, CategoryID, StorageAreaID, Printer, Printer2, CombinedPrint, UseRecipeStorageArea) " +
                                      "VALUES (" + SdlSequence.GetNextValue("SxCategoryStorageArea").ToString() + "," + Utils.SQLSetIdStr(pTerminalID) + ","
                                                 + Utils.SQLSetIdStr(pCat[i].CategoryID) + ","
                                                 + Utils.SQLSetIdStr(pCat[i].StorageAreaID) + ","
                                                 + Utils.SQLString(pCat[i].Printer, true) + ","
                                                 + Utils.SQLString(pCat[i].Printer2, true) + ","
                                                 + DatabaseHandler.SQLBoolean(pCat[i].CombinedPrint) + ","
                                                + DatabaseHandler.SQLBoolean(pCat[i].UseRecipeStorageArea) + ")";
                            tdbc.CreateCommand(s);

                            lSaved = tdbc.ExecuteNonQuery() > 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not Save Selected Categories", ex);
                }
                return lSaved;
            }
        }
       
        /// <summary>
        /// Writes IsActive as the negation of pDeactivate on the product type and returns true when
        /// a row changed. The exception message only states which way the change was going.
        /// </summary>
        public static bool DeactivateOnlineOrderingCategory(int pCatID, bool pDeactivate)
        {
            bool lSaved = false;
            using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {
                    string s = "UPDATE SdlProductTypes SET "
                      + " IsActive=" + DatabaseHandler.SQLBoolean(!pDeactivate) + " WHERE ProductTypeID=" + pCatID.ToString();
                    tdbc.CreateCommand(s);
                    lSaved = tdbc.ExecuteNonQuery() > 0;
                }
                catch (Exception ex)
                {
                    if (pDeactivate)
                        throw new Exception("Could not Deactivate Category Selected", ex);
                    else
                    {
                        throw new Exception("Could not Reactivate Category Selected", ex);
                    }
                }
                return lSaved;
            }
        }

    }
}
