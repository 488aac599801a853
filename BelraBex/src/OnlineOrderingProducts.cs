/*
 * Static helpers for the online ordering product set and its category display.
 * ExecuteUpdateProcedure runs a stored procedure for a terminal and rate, and
 * LoadOnlineOrderingProducts and SaveProductsList load and save OnlineOrderingProduct items. The
 * category methods build flat or two-level OnlineOrderingCategory lists sorted by display index,
 * either from queries or from GarletorCache, and the display-sequence saves write new indexes
 * back. Five methods log errors and return false or whatever list they have built, and the other
 * four rethrow. The two nested classes carry category data out to callers and display indexes back
 * in.
 */
using System;
using System.Collections.Generic;

namespace BelraBex
{
    public class OnlineOrderingProducts
    {
        /// <summary>
        /// Runs the SetOnlineOrderingProducts stored procedure for the terminal. A rate ID of zero
        /// or less is replaced by the active venue's default rate. Any exception, including one
        /// from the cache lookup, is logged and gives false. Otherwise the result is true, whatever
        /// the procedure affected.
        /// </summary>
        public static bool ExecuteUpdateProcedure(int pTerminalID, int pRateNameID = -1)
        {
            try
            {
                if (pRateNameID <= 0)
                {
                    pRateNameID = GarletorCache.ActiveVenueFromDB.DefaultRateNameID;
                }

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand("SetOnlineOrderingProducts", null);
                    // Passes a timeout of 0, which in ADO.NET means the command waits without a
                    // limit.
                    db.SetCommandTimeout(0);
                    db.SetCommandType(System.Data.CommandType.StoredProcedure);
                    db.AddParameter("@TerminalID", System.Data.DbType.Int32, pTerminalID, System.Data.ParameterDirection.Input);
                    db.AddParameter("@RateNameID", System.Data.DbType.Int32, pRateNameID, System.Data.ParameterDirection.Input);
                    db.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.BaseClasses);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads through a separate OnlineOrderingProduct handler created with ID -1. On any error
        /// it logs and returns an empty list, never null.
        /// </summary>
        public static List<OnlineOrderingProduct> LoadOnlineOrderingProducts(bool pImages, bool pViewInactive=false)
        {
            try
            {
                OnlineOrderingProduct lOnlineHandler = new OnlineOrderingProduct(-1, true, false);
                return lOnlineHandler.load(-1, pImages, pViewInactive);
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.BaseClasses);
            }
            return new List<OnlineOrderingProduct>();
        }

        /// <summary>
        /// Saves each product and then its sub-rows. Any failed save makes the result false.
        /// Exceptions are logged and not rethrown, and also give false.
        /// </summary>
        public static bool SaveProductsList(List<OnlineOrderingProduct> pProduct)
        {
            bool lSaved = true;
            try
            {
                // A null list throws inside the try, so it is logged and gives false instead of an
                // exception.
                foreach (OnlineOrderingProduct item in pProduct)
                {
                    if (!item.save())
                        lSaved = false;

                    // Sub-rows are saved even when the product's own save returned false. One
                    // failure does not stop the rest of the list.
                    if (item.SubRows != null && item.SubRows.Count > 0)
                    {
                        foreach (var row in item.SubRows)
                        {
                            if (!row.Save())
                                lSaved = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.BaseClasses);
                lSaved = false;
            }
            return lSaved;
        }

        /// <summary>
        /// Builds the top-level categories for a terminal. A category is kept when it is active, a
        /// product in OnlineOrderingProducts uses it in any of its five category columns, and it is
        /// in the terminal's selected list. Active sub-categories from the cache are then attached,
        /// and both levels are sorted by display index. On error it logs and returns whatever was
        /// built so far.
        /// </summary>
        public static List<OnlineOrderingCategory> LoadOnlineOrderingProductCategories(int pTerminalID)
        {
            List<OnlineOrderingCategory> pItems = new List<OnlineOrderingCategory>();
            try
            {
                List<OnlineOrderingProduct.SelectedOnlineOrderCategories> selectedList = OnlineOrderingProduct.OnlineOrderingSelectedCategories(pTerminalID);

                // DISTINCT removes repeats from products that share a category. The query has no
                // terminal filter; the selected list below applies it.
                string lSQL = " SELECT DISTINCT PT.ProductTypeID ,PT.Name ,PT.Description ,PT.OnlineOrderingDisplayIndex" +
                          " FROM OnlineOrderingProducts OP" +
                          " INNER JOIN SdlProducts P ON P.ProductID = OP.ProductID" +
                          " INNER JOIN SdlProductTypes PT ON (PT.ProductTypeID = P.ProductTypeID OR " +
                          " PT.ProductTypeID = P.CategoryID2 OR" +
                          " PT.ProductTypeID = P.CategoryID3 OR" +
                          " PT.ProductTypeID = P.CategoryID4 OR" +
                          " PT.ProductTypeID = P.CategoryID5 )" +
                          " WHERE PT.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(lSQL, null);

                    using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {

                            while (dr.Read())
                            {
                                // Each row is checked against the whole selected list, so a
                                // ProductTypeID that appears there twice adds the category twice.
                                foreach (var item in selectedList)
                                {
                                    if (item.ProductTypeID == db.SQLGetId(dr, 0))
                                    {
                                        OnlineOrderingCategory tempCategory = new OnlineOrderingCategory()
                                        {
                                            CategoryID = db.SQLGetId(dr, 0),
                                            Name = db.SQLGetString(dr, 1),
                                            DisplayIndex = db.SQLGetId(dr, 3),
                                            SubCategories = new List<OnlineOrderingCategory>()
                                        };
                                        pItems.Add(tempCategory);
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (var item in pItems)
                {
                    foreach (var sCat in GarletorCache.SubCategories)
                    {
                        // Every top-level item gets a new list, and only active sub-categories
                        // whose ProductTypeID matches are added to it.
                        if (sCat.IsActive && sCat.ProductTypeID == item.CategoryID)
                        {
                            OnlineOrderingCategory subCategories = new OnlineOrderingCategory()
                            {
                                CategoryID = sCat.SubCategoryID,
                                Name = sCat.Name,
                                DisplayIndex = sCat.OnlineOrderingDisplayIndex,
                                SubCategories = null
                            };
                            item.SubCategories.Add(subCategories);
                        }
                    }

                    if (item.SubCategories != null && item.SubCategories.Count > 0)
                    {
                        // Example: sub-categories with indexes 3, 1, 2 come out as 1, 2, 3.
                        // List.Sort is not stable, so items with equal indexes may come out in any
                        // order.
                        item.SubCategories.Sort((x, y) => (x.DisplayIndex.CompareTo(y.DisplayIndex)));
                    }
                }

                if (pItems != null && pItems.Count > 0)
                {
                    pItems.Sort((x, y) => (x.DisplayIndex.CompareTo(y.DisplayIndex)));
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.BaseClasses);
            }
            return pItems;
        }

        /// <summary>
        /// Like the method above, but the terminal filter is in SQL: a category is returned only
        /// when SxCategoryStorageArea links it to this terminal. No sub-categories are filled in,
        /// and each item gets an empty list. Rows are sorted in a temporary list and then copied
        /// into the result.
        /// </summary>
        public static List<OnlineOrderingCategory> LoadOnlineOrderingProductCategoriesDisplay(int pTerminalID)
        {
            List<OnlineOrderingCategory> mainCategories = new List<OnlineOrderingCategory>();
            List<OnlineOrderingCategory> tempList = new List<OnlineOrderingCategory>();
            try
            {
                string lSQL = " SELECT DISTINCT PT.ProductTypeID ,PT.Name ,PT.Description ,PT.OnlineOrderingDisplayIndex" +
                          " FROM OnlineOrderingProducts OP" +
                          " INNER JOIN SdlProducts P ON P.ProductID = OP.ProductID" +
                          " INNER JOIN " +
                          " SxCategoryStorageArea SXC ON (P.ProductTypeID = SXC.CategoryID OR " +
                          " P.CategoryID2 = SXC.CategoryID OR" +
                          " P.CategoryID3 = SXC.CategoryID OR" +
                          " P.CategoryID4 = SXC.CategoryID OR" +
                          " P.CategoryID5 = SXC.CategoryID)" +
                          " INNER JOIN SdlProductTypes PT ON " +  
                          " PT.ProductTypeID = SXC.CategoryID " +
                          " WHERE SXC.TerminalID=@TerminalID" +
                          " AND PT.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(lSQL, null);
                    db.AddParameter("@TerminalID", System.Data.DbType.Int32, pTerminalID, System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {

                            while (dr.Read())
                            {
                                OnlineOrderingCategory tempCategory = new OnlineOrderingCategory()
                                {
                                    CategoryID = db.SQLGetId(dr, 0),
                                    Name = db.SQLGetString(dr, 1),
                                    DisplayIndex = Convert.ToInt32(dr[3]),
                                    SubCategories = new List<OnlineOrderingCategory>()
                                };
                                tempList.Add(tempCategory);
                            }
                            tempList.Sort((x, y) => (x.DisplayIndex.CompareTo(y.DisplayIndex)));
                            foreach (OnlineOrderingCategory item in tempList)
                            {
                                mainCategories.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.BaseClasses);
            }
            return mainCategories;
        }

        /// <summary>
        /// Lists every active product type in the cache except those typed IsCategory or
        /// IsConference. Each gets an empty sub-category list, and the list is sorted by display
        /// index. Errors are rethrown.
        /// </summary>
        public static List<OnlineOrderingCategory> LoadOnlineOrderingDisplaySequenceCategories()
        {
            List<OnlineOrderingCategory> mainCategories = new List<OnlineOrderingCategory>();
            List<OnlineOrderingCategory> tempList = new List<OnlineOrderingCategory>();
            try
            {
                foreach (SdhProductType item in GarletorCache.ProductTypes)
                {
                    if (item.ProductTypeType != Enums.ProductTypeTypes.IsCategory && item.ProductTypeType != Enums.ProductTypeTypes.IsConference && item.IsActive)
                    {
                        OnlineOrderingCategory pCat = new OnlineOrderingCategory();
                        pCat.Name = item.Name;
                        pCat.CategoryID = item.ProductTypeID;
                        pCat.DisplayIndex = item.OnlineOrderingDisplayIndex;
                        pCat.SubCategories = new List<OnlineOrderingCategory>();
                        tempList.Add(pCat);
                    }

                }

                tempList.Sort((x, y) => (x.DisplayIndex.CompareTo(y.DisplayIndex)));
                foreach (OnlineOrderingCategory item in tempList)
                {
                    mainCategories.Add(item);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return mainCategories;
        }

        /// <summary>
        /// Returns the cached active sub-categories whose ProductTypeID equals pCategoryID, sorted
        /// by display index. An unknown ID gives an empty list, and errors are rethrown wrapped.
        /// Each item has SubCategories set to null, so the tree ends at this level.
        /// </summary>
        public static List<OnlineOrderingCategory> getSubCategoryItems(int pCategoryID)
        {
            List<OnlineOrderingCategory> pItems = new List<OnlineOrderingCategory>();
            List<OnlineOrderingCategory> tempSubCategories = new List<OnlineOrderingCategory>();
            try
            {
                foreach (SubCategory item in GarletorCache.SubCategories)
                {
                    if (item.IsActive && item.ProductTypeID == pCategoryID)
                    {
                        OnlineOrderingCategory subCategories = new OnlineOrderingCategory()
                        {
                            CategoryID = item.SubCategoryID,
                            Name = item.Name,
                            DisplayIndex = item.OnlineOrderingDisplayIndex,
                            SubCategories = null
                        };
                        tempSubCategories.Add(subCategories);
                    }
                }
                tempSubCategories.Sort((x, y) => (x.DisplayIndex.CompareTo(y.DisplayIndex)));

                foreach (var item in tempSubCategories)
                {
                    pItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Sub Categories!", ex);
            }
            return pItems;
        }

        /// <summary>
        /// Loads every product type, sets the display index of each one named in pCategoryDisplay,
        /// and saves it. The result is the value of the last save performed. It is false when no
        /// entry matches.
        /// </summary>
        public static bool SaveDisplaySequenceCategories(List<SaveCategories> pCategoryDisplay)
        {
            bool lSaved = false;
            try
            {
                foreach (SdhProductType item in SdhProductTypes.LoadAll())
                {
                    foreach (var display in pCategoryDisplay)
                    {
                        // Example: an entry with ProductTypeID 4 and DisplayIndex 2 sets type 4's
                        // index to 2 and saves it. If an ID is listed twice, it is saved twice and
                        // the later index stays.
                        if (item.ProductTypeID == display.ProductTypeID)
                        {
                            item.OnlineOrderingDisplayIndex = display.DisplayIndex;
                            lSaved = item.Save();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lSaved;

        }

        /// <summary>
        /// The same pattern for sub-categories, except that SaveCategories.ProductTypeID is matched
        /// against SubCategoryID.
        /// </summary>
        public static bool SaveDisplaySequenceSubCategories(List<SaveCategories> pSubCategoryDisplay)
        {
            bool lSaved = false;
            try
            {
                foreach (SubCategory item in SubCategories.LoadAll())
                {
                    foreach (var display in pSubCategoryDisplay)
                    {
                        if (display.ProductTypeID == item.SubCategoryID)
                        {
                            item.OnlineOrderingDisplayIndex = display.DisplayIndex;
                            lSaved = item.Save();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lSaved;

        }

        /// <summary>
        /// Node of the category tree returned to callers. Top-level items carry a list that may be
        /// empty, while sub-category items have SubCategories set to null.
        /// </summary>
        public class OnlineOrderingCategory
        {
            public int CategoryID { get; set; }
            public string Name { get; set; }
            public int DisplayIndex { get; set; }
            public List<OnlineOrderingCategory> SubCategories { get; set; }
        }

        /// <summary>
        /// Input to both display-sequence saves. ProductTypeID holds a product type ID or a
        /// sub-category ID, depending on which method receives it.
        /// </summary>
        public class SaveCategories
        {
            public int ProductTypeID { get; set; }
            public int DisplayIndex { get; set; }
        }
    }

}
