/*
 * Holds one sub category and stores it in SdlSubCategories. Save inserts or updates the row and
 * then reloads the whole table into GarletorCache.SubCategories. SaveWebCategory wraps Save: it
 * reads the cached copy first and adds an activity log entry when the saved change flips IsActive.
 * GetSubCategory reads a single row from the database directly and does not use the cache.
 */
namespace BelraBex
{
    using System;
    using DatabaseHandlers;
    using DatabaseHandlers.DatabaseInterface;
    using SBase;
    public class SubCategory
    {
        /// <summary>
        /// Zero or below means the sub category has not been stored yet, which is how Save chooses
        /// between INSERT and UPDATE.
        /// </summary>
        private int mSubCategoryID = -1;

        private string mName = "";

        private string mDescription = "";

        private int mProductTypeID = -1;

        private bool mIsActive = true;

        /// <summary>
        /// Save writes this as a plain number into the SQL text, and both loaders read it back with
        /// Convert.ToInt32.
        /// </summary>
        private int mOnlineOrderingDisplayIndex;

        public SubCategory()
        {
            this.mSubCategoryID = -1;
            this.mName = "";
            this.mDescription = "";
            this.mProductTypeID = -1;
            this.mIsActive = true;
            this.mOnlineOrderingDisplayIndex = 0;
        }

        public int SubCategoryID
        {
            get
            {
                return this.mSubCategoryID;
            }

            set
            {
                this.mSubCategoryID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.mName;
            }

            set
            {
                this.mName = value;
            }
        }

        public string Description
        {
            get
            {
                return this.mDescription;
            }

            set
            {
                this.mDescription = value;
            }
        }

        public int ProductTypeID
        {
            get
            {
                return this.mProductTypeID;
            }

            set
            {
                this.mProductTypeID = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.mIsActive;
            }

            set
            {
                this.mIsActive = value;
            }
        }

        public int OnlineOrderingDisplayIndex
        {
            get
            {
                return this.mOnlineOrderingDisplayIndex;
            }

            set
            {
                this.mOnlineOrderingDisplayIndex = value;
            }
        }

        /// <summary>
        /// Returns the result of Save; an exception from Save passes through, and no log entry is
        /// written.
        /// </summary>
        public bool SaveWebCategory(int pActiveUserID)
        {
            SubCategory lOldSubCategory;
            // The cached copy has to be read before Save, because Save replaces
            // GarletorCache.SubCategories and the earlier state would be lost.
            lOldSubCategory = GarletorCache.GetSubCategory(this.SubCategoryID);
            bool lSaved = this.Save();
            if (lSaved)
            {
                // Logging needs a stored ID on this object and an earlier cached copy with a
                // positive ID; a sub category that the cache did not hold gets no entry.
                if (this.mSubCategoryID > 0 && lOldSubCategory != null && lOldSubCategory.SubCategoryID > 0)
                {
                    // Only a change of IsActive is logged, and the entry uses the cached name, so
                    // renaming and deactivating in one save records the old name; a save that
                    // leaves IsActive unchanged writes nothing.
                    if (!lOldSubCategory.IsActive && this.mIsActive)
                    {
                        SdlActivityLog.AddActivity("User activated subcategory '" + lOldSubCategory.Name + "'", Enums.ActivityCategory.System, -1, pActiveUserID);
                    }
                    else if (lOldSubCategory.IsActive && !this.mIsActive)
                    {
                        SdlActivityLog.AddActivity("User deactivated subcategory '" + lOldSubCategory.Name + "'", Enums.ActivityCategory.System, -1, pActiveUserID);
                    }
                }
                return true;
            }
            return false;
        }

        public bool Save()
        {
            bool lSuccess = false;
            string lSqlString;

            // A new row takes its ID from the sequence before the statement runs, so this object
            // already carries that ID when the INSERT executes.
            if (this.mSubCategoryID <= 0)
            {
                this.mSubCategoryID = SdlSequence.GetNextValue("SdlSubCategories");
                lSqlString = @"INSERT INTO SdlSubCategories (SubCategoryID,Name,Description,ProductTypeID,IsActive,OnlineOrderingDisplayIndex) VALUES (" + Utils.SQLSetIdParm(this.mSubCategoryID) + "," + Utils.SQLString(this.mName) + "," + Utils.SQLString(this.mDescription, true) + "," + Utils.SQLSetIdParm(this.mProductTypeID) + "," + DatabaseHandler.SQLBoolean(this.mIsActive) + "," + this.mOnlineOrderingDisplayIndex.ToString() + ")";

            }
            else
            {
                lSqlString = @"UPDATE SdlSubCategories SET  SubCategoryID=" + Utils.SQLSetIdParm(this.mSubCategoryID) + ",Name=" + Utils.SQLString(this.mName) + ",Description=" + Utils.SQLString(this.mDescription, true) + ",ProductTypeID=" + Utils.SQLSetIdParm(this.mProductTypeID) + ",IsActive=" + DatabaseHandler.SQLBoolean(this.mIsActive) + ",OnlineOrderingDisplayIndex=" + this.mOnlineOrderingDisplayIndex.ToString() + " WHERE SubCategoryID=" + this.mSubCategoryID;

            }

            try
            {
                using (IDatabase lDatabaseHelper = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDatabaseHelper.CreateCommand(lSqlString, null);
                    // True only when a row was affected; an UPDATE for an ID missing from the
                    // table returns false rather than throwing.
                    lSuccess = lDatabaseHelper.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception lEx)
            {
                throw new Exception("Error saving SubCategoryID" + this.mSubCategoryID.ToString(), lEx);
            }

            // Reached after any statement that did not throw, even one that changed no row, so
            // each such Save rebuilds the cache from the table.
            GarletorCache.SubCategories = SubCategories.LoadAll();
            return lSuccess;
        } // end Save


        /// <summary>
        /// Never returns null: without a matching row, the result is a fresh SubCategory whose ID
        /// stays -1, and only the first row read is used.
        /// </summary>
        public static SubCategory GetSubCategory(int pSubCategoryID)
        {
            string lStoredProcName;
            SubCategory lSubCategory = new SubCategory();
            try
            {
                // Reads the table rather than GarletorCache, so it sees changes the cache has not
                // picked up yet.
                lStoredProcName = @"SELECT SubCategoryID,Name,Description,ProductTypeID ,IsActive ,OnlineOrderingDisplayIndex FROM SdlSubCategories WHERE SubCategoryID ="
                    + pSubCategoryID.ToString();

                using (IDatabase lDatabaseHelper = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDatabaseHelper.CreateCommand(lStoredProcName, null);

                    using (System.Data.Common.DbDataReader lReader = lDatabaseHelper.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lSubCategory.SubCategoryID = lDatabaseHelper.SQLGetId(lReader, 0);
                            lSubCategory.Name = lDatabaseHelper.SQLGetString(lReader, 1);
                            lSubCategory.Description = lDatabaseHelper.SQLGetString(lReader, 2);
                            lSubCategory.ProductTypeID = lDatabaseHelper.SQLGetId(lReader, 3);
                            lSubCategory.IsActive = Convert.ToBoolean(lReader[4]);
                            lSubCategory.OnlineOrderingDisplayIndex = Convert.ToInt32(lReader[5]);
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                throw new Exception("Could not load the Sub Categories!", lEx);
            }

            return lSubCategory;
        }
    }
}
