/*
 * Loads and saves storage areas in the SdlStorageAreas table, where an area's product IDs sit in
 * one comma-separated text column. StorageAreas.LoadAll turns each row into a StorageArea and
 * splits that column into a list of ints. StorageArea.Save joins the list back into text and
 * writes an INSERT or UPDATE. After every Save whose statement does not throw, the whole table is
 * read again through LoadAll and the result replaces GarletorCache.StorageAreas, so the table and
 * the cache stay linked through that call.
 */
namespace BelraBex
{
    using System;
    using System.Collections.Generic;

    using DatabaseHandlers;
    using DatabaseHandlers.DatabaseInterface;

    using SBase;

    /// <summary>
    /// Reads storage areas from GarletorStorageAreas, where each area's product list is kept as one
    /// comma-separated string of product IDs.
    /// </summary>
    public class StorageAreas
    {
        /// <summary>
        /// Returns every row, active or not, in the order the database yields them. An empty table
        /// gives an empty list. Any failure, including a product ID that is not a number, is
        /// rethrown wrapped, with the original as the inner exception.
        /// </summary>
        public static List<StorageArea> LoadAll()
        {
            string lStoredProcName;
            List<StorageArea> lStorageAreas = new List<StorageArea>();

            try
            {
                lStoredProcName = @"SELECT AreaID,Name,Products ,IsActive FROM SdlStorageAreas";

                using (IDatabase lDatabaseHelper = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDatabaseHelper.CreateCommand(lStoredProcName, null);
                    {
                        using (System.Data.Common.DbDataReader lReader = lDatabaseHelper.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                StorageArea lStorageArea = new StorageArea();
                                lStorageArea.AreaID = lDatabaseHelper.SQLGetId(lReader, 0);
                                lStorageArea.Name = lDatabaseHelper.SQLGetString(lReader, 1);
                                lStorageArea.Products = new List<int>();
                                // Empty pieces are skipped, so a stored value such as "3,,7,"
                                // yields the list [3, 7] and an empty column yields no products.
                                foreach (string lProductId in lDatabaseHelper.SQLGetString(lReader, 2).Split(','))
                                {
                                    if (!string.IsNullOrEmpty(lProductId))
                                    {
                                        lStorageArea.Products.Add(Convert.ToInt32(lProductId));
                                    }
                                }

                                // Convert.ToBoolean throws on a NULL column value, which ends the
                                // whole load rather than skipping the row.
                                lStorageArea.IsActive = Convert.ToBoolean(lReader[3]);
                                lStorageAreas.Add(lStorageArea);
                            }
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                throw new Exception("Could not load the Storage Areas!", lEx);
            }

            return lStorageAreas;
        }
    }

    public class StorageArea
    {
        /// <summary>
        /// An ID of zero or below marks an area that is not yet stored; Save uses that test to
        /// choose INSERT over UPDATE.
        /// </summary>
        private int mAreaID = -1;

        private string mName = "";

        private List<int> mProducts = new List<int>();

        private bool mIsActive = true;

        public StorageArea()
        {
            this.mName = "";
            this.mAreaID = -1;
            this.mIsActive = true;
            this.mProducts = new List<int>();
        }

        public int AreaID
        {
            get
            {
                return this.mAreaID;
            }

            set
            {
                this.mAreaID = value;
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

        public List<int> Products
        {
            get
            {
                return this.mProducts;
            }

            set
            {
                this.mProducts = value;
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

        /// <summary>
        /// Inserts the area when it has no ID yet and updates it otherwise. Afterwards it reloads
        /// every area into GarletorCache, so readers of the cache see the saved change.
        /// </summary>
        public bool Save()
        {
            bool lSuccess = false;
            string lSqlString;
            string lProducts = string.Empty;
            // Captured before the sequence call changes mAreaID, so the catch block can still tell
            // whether this call was an insert.
            bool lIsInsert = this.mAreaID <= 0;

            if (lIsInsert)
            {
                // The ID is taken from the sequence before the INSERT runs, so it is set on this
                // object while the INSERT runs; an INSERT that throws clears it again.
                this.mAreaID = SdlSequence.GetNextValue("SdlStorageAreas");
                if (this.mProducts.Count > 0)
                {
                    // Builds the column text: [3, 7] becomes "3,7," and the trailing comma is then
                    // cut to give "3,7"; an empty list leaves the text empty.
                    foreach (var lPT in this.mProducts)
                    {
                        lProducts = lProducts + lPT + ",";
                    }


                    if (!string.IsNullOrEmpty(lProducts))
                    {
                        lProducts = lProducts.Substring(0, lProducts.Length - 1);
                    }
                }

                lSqlString = @"INSERT INTO SdlStorageAreas (AreaID,Name,Products,IsActive) VALUES (" + Utils.SQLSetIdParm(this.mAreaID) + "," + Utils.SQLString(this.mName) + "," + Utils.SQLString(lProducts, true) + "," + DatabaseHandler.SQLBoolean(this.mIsActive) + ")";
            }
            else
            {
                if (this.mProducts.Count > 0)
                {
                    foreach (var lPT in this.mProducts)
                    {
                        lProducts = lProducts + lPT + ",";
                    }

                    if (!string.IsNullOrEmpty(lProducts))
                    {
                        lProducts = lProducts.Substring(0, lProducts.Length - 1);
                    }
                }

                // The WHERE clause matches on the current ID, so setting AreaID to that same value
                // leaves the key unchanged.
                lSqlString = @"UPDATE SdlStorageAreas SET AreaID=" + Utils.SQLSetIdParm(this.mAreaID) + ",Name=" + Utils.SQLString(this.mName) + ",Products=" + Utils.SQLString(lProducts, true) + ",IsActive=" + DatabaseHandler.SQLBoolean(this.mIsActive) + " WHERE AreaID=" + this.mAreaID;
            }

            try
            {
                using (IDatabase lDatabaseHelper = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDatabaseHelper.CreateCommand(lSqlString, null);
                    // True only when at least one row was affected; an UPDATE for an ID that is
                    // not in the table returns false without throwing.
                    lSuccess = lDatabaseHelper.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception lEx)
            {
                if (lIsInsert)
                {
                    this.mAreaID = -1;
                }

                throw new Exception("Error saving StorageArea" + lEx);
            }

            // Runs both after success and after a zero-row result, but not when the statement
            // threw; a failure while reloading leaves Save as the exception that LoadAll throws.
            GarletorCache.StorageAreas = StorageAreas.LoadAll();
            return lSuccess;
        }
    }
}
