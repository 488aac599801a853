/*
 * Reads sub categories from SdlSubCategories and picks out those offered at a POS terminal.
 * LoadAll builds one SubCategory per row straight from the database. The terminal lookup reads the
 * terminal's category IDs from SxCategoryStorageArea and then filters GarletorCache.SubCategories
 * rather than the table, so it depends on the cache having been filled beforehand.
 */
namespace BelraBex
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DatabaseHandlers;
    using DatabaseHandlers.DatabaseInterface;
    using SBase;

    #endregion

    public class SubCategories
    {
        /// <summary>
        /// Includes inactive rows. A NULL IsActive or display index makes Convert throw, and any
        /// such failure is rethrown wrapped, with the original as the inner exception.
        /// </summary>
        public static List<SubCategory> LoadAll()
        {
            string lStoredProcName;
            List<SubCategory> lSubCategories = new List<SubCategory>();
            try
            {
                lStoredProcName = @"SELECT SubCategoryID,Name,Description,ProductTypeID ,IsActive ,OnlineOrderingDisplayIndex FROM SdlSubCategories";

                using (IDatabase lDatabaseHelper = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDatabaseHelper.CreateCommand(lStoredProcName, null);
                    {
                        using (System.Data.Common.DbDataReader lReader = lDatabaseHelper.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                SubCategory lSubCategory = new SubCategory();
                                lSubCategory.SubCategoryID = lDatabaseHelper.SQLGetId(lReader, 0);
                                lSubCategory.Name = lDatabaseHelper.SQLGetString(lReader, 1);
                                lSubCategory.Description = lDatabaseHelper.SQLGetString(lReader, 2);
                                lSubCategory.ProductTypeID = lDatabaseHelper.SQLGetId(lReader, 3);
                                lSubCategory.IsActive = Convert.ToBoolean(lReader[4]);
                                lSubCategory.OnlineOrderingDisplayIndex = Convert.ToInt32(lReader[5]);
                                lSubCategories.Add(lSubCategory);
                            }
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                throw new Exception("Could not load the Sub Categories!", lEx);
            }

            return lSubCategories;
        }

        /// <summary>
        /// This method is Entry point for loading the sub categories of a POS terminal
        /// </summary>
        /// <param name="ternimalId">The terminal ID</param>
        /// <returns>Sub Categories List</returns>
        public static List<SubCategory> LoadPosSubCategories(int ternimalId)
        {
            // Only forwards the call, so both methods return the same list.
            return SubCategories.GetSubCategoriesOnTerminal(ternimalId);
        }

        public static List<SubCategory> GetSubCategoriesOnTerminal(int pTernimalID)
        {
            try
            {
                List<Int32> categoryIDs = new List<int>();
                // A terminal may list the same category more than once; duplicates do no harm
                // because the list is only used through Contains.
                string lSqlString = @" SELECT CategoryID FROM SxCategoryStorageArea WHERE TerminalID=" + Utils.SQLSetIdStr(pTernimalID);
                using (IDatabase lDatabaseHelper = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDatabaseHelper.CreateCommand(lSqlString, null);
                    {
                        using (System.Data.Common.DbDataReader lReader = lDatabaseHelper.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                int catID = lDatabaseHelper.SQLGetId(lReader, 0);
                                categoryIDs.Add(catID);
                            }
                        }
                    }
                }
                // Finally Checks with Active Categories
                if (categoryIDs.Count > 0)
                {
                    // The filter runs against GarletorCache, not the database, so the result is
                    // only as current as the cache's last reload.
                    return (from C in GarletorCache.SubCategories where C.IsActive && categoryIDs.Contains(C.ProductTypeID) select C).ToList();
                }
            }
            catch (Exception lEx)
            {
                // Both database failures and errors raised while filtering the cache end up
                // wrapped here.
                throw new Exception("Could not load terminal sub categories", lEx);
            }

            // Reached when the terminal has no rows in SxCategoryStorageArea, giving an empty list
            // instead of null.
            return new List<SubCategory>();
        }

    }
}
