/*
 * Keeps product records (code, description, supplier) in an OleDb database and serves them from a
 * static in-memory cache. Product edits and deletes work through staging fields: callers set the
 * original code and the new values, then call Update or Delete. Each write runs SQL on a
 * connection from DBCommands, also changes the IncomeSplits rows that carry the same code, and
 * then reloads the cache through Products.loadAll. loadAll first purges ProductLeads rows whose
 * code is gone, then fills the cache ordered by code. Any database error is logged with
 * DBCommands.WriteLog and rethrown wrapped in a plain Exception.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    /// <summary>
    /// One product row, plus staging fields that hold a pending change until Update or Delete runs.
    /// </summary>
    [Serializable]
    public class Product
    {
        #region Class Declaration

        private string mProductCode;
        private string mDescription;
        private string mSupplierName;

        /// <summary>
        /// Code that identifies the existing row; Update and Delete bind it as their WHERE value.
        /// </summary>
        private string mOrginalCode;
        /// <summary>
        /// New values written by Update; Update runs its SQL only when this and the original code
        /// are non-null.
        /// </summary>
        private string mUpdateCode;
        private string mUpdateDescr;
        private string mUpdateSupp;

        public string ProductCode
        {
            get { return mProductCode; }
            set { mProductCode = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public string SupplierName
        {
            get { return mSupplierName; }
            set { mSupplierName = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Starts the three visible fields as empty strings; the staging fields stay null until
        /// set.
        /// </summary>
        public Product()
        {
            initialise();
        }

        public void initialise()
        {
            mProductCode = "";
            mDescription = "";
            mSupplierName = "";
        }

        #endregion

        #region Update/Delete Temp Variables

        public string OrginalCode
        {
            get { return mOrginalCode; }
            set { mOrginalCode = value; }
        }

        public string UpdateCode
        {
            get { return mUpdateCode; }
            set { mUpdateCode = value; }
        }

        public string UpdateDescription
        {
            get { return mUpdateDescr; }
            set { mUpdateDescr = value; }
        }

        public string UpdateSupplier
        {
            get { return mUpdateSupp; }
            set { mUpdateSupp = value; }
        }

        #endregion

        #region Update/Delete Methods


        /// <summary>
        /// Calls Update on each product and keeps going after a false result, so the method returns
        /// false if any single update touched no rows. An exception from one product stops the loop
        /// and is wrapped again here.
        /// </summary>
        public static bool UpdateProducts(List<Product> pProductsList)
        {
            try
            {
                bool retVal = true;

                foreach (Product p in pProductsList)
                {
                    if (!p.Update())
                        retVal = false;
                }

                // Each Update has already reloaded the cache, so this is one more reload after the
                // batch.
                Products.loadAll();

                return retVal;
            }
            catch (Exception ex)
            {
                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not update Products", ex);
            }
        }

        public bool Update()
        {

            bool b = false;
            string sql;
            OleDbConnection conn = DBCommands.newConnection();

            try
            {

                if (mUpdateCode != null && mOrginalCode != null)
                {
                    // New values are spliced into the SQL text, while the original code is bound
                    // to the two ? placeholders.
                    sql = "UPDATE Products SET Code=" + DBCommands.SQLSetString(mUpdateCode, true) + " ,Description=" + DBCommands.SQLSetString(mUpdateDescr, true) + " ,SupplierName=" + DBCommands.SQLSetString(mUpdateSupp, true) + " WHERE Code= ?;";
                    sql += " UPDATE IncomeSplits SET ProductCode=" + DBCommands.SQLSetString(mUpdateCode, true) + " WHERE ProductCode= ?;";

                    conn.Open();

                    OleDbCommand mSQL = new OleDbCommand(sql, conn);
                    // OleDb parameters are positional, so the first Add fills the Products WHERE
                    // and the second fills the IncomeSplits WHERE, whatever their names.
                    mSQL.Parameters.Add("Code", OleDbType.VarWChar).Value = mOrginalCode;
                    mSQL.Parameters.Add("ProductCode", OleDbType.VarWChar).Value = mOrginalCode;

                    // The count covers both statements, so true means at least one row changed in
                    // either table.
                    b = mSQL.ExecuteNonQuery() >= 1;

                    conn.Close();
                }

                // Runs even when the null check skipped the SQL, so every call refreshes the
                // cache.
                Products.loadAll();

                // Staging fields are reset to empty strings, not null, after each call.
                mUpdateCode = "";
                mUpdateDescr = "";
                mUpdateSupp = "";
                mOrginalCode = "";
            }
            catch (Exception ex)
            {

                conn.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not update Product", ex);
            }

            return b;
        }


        /// <summary>
        /// Same pattern as UpdateProducts, applied to Delete.
        /// </summary>
        public static bool DeleteProducts(List<Product> pProductsList)
        {
            try
            {
                bool retVal = true;

                foreach (Product p in pProductsList)
                {
                    if (!p.Delete())
                        retVal = false;
                }

                Products.loadAll();

                return retVal;
            }
            catch (Exception ex)
            {
                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not update Products", ex);
            }
        }

        public bool Delete()
        {

            bool b = false;
            string sql;
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                // Only the original code is required here; the Update* fields are ignored.
                if (mOrginalCode != null)
                {
                    // Removes the product row and its IncomeSplits rows, matched by the two
                    // positional parameters in order.
                    sql = "DELETE FROM Products WHERE Code= ?" +
                        " DELETE FROM IncomeSplits WHERE ProductCode= ?";

                    conn.Open();

                    OleDbCommand mSQL = new OleDbCommand(sql, conn);
                    mSQL.Parameters.Add("Code", OleDbType.VarWChar).Value = mOrginalCode;
                    mSQL.Parameters.Add("ProductCode", OleDbType.VarWChar).Value = mOrginalCode;
                    b = mSQL.ExecuteNonQuery() >= 1;
                    conn.Close();
                }

                Products.loadAll();

                mOrginalCode = "";

            }
            catch (Exception ex)
            {

                conn.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not delete Product", ex);
            }

            return b;
        }

        /// <summary>
        ///  Saves new Products
        /// </summary>
        public static bool SaveProductNew(List<Product> pNewProduct)
        {

            bool b = false;

            string mSQL = "";

            OleDbConnection conn = DBCommands.newConnection();

            try
            {

                if (pNewProduct != null)
                {
                    conn.Open();
                    b = true;
                    foreach (Product p in pNewProduct)
                    {
                        mSQL = "INSERT INTO Products (Code,Description,SupplierName) VALUES (" + DBCommands.SQLSetString(p.mProductCode, false) + "," + DBCommands.SQLSetString(p.mDescription, false) + "," + DBCommands.SQLSetString(p.mSupplierName, true) + ")";

                        OleDbCommand cmdSQL = new OleDbCommand(mSQL, conn);
                        b = (cmdSQL.ExecuteNonQuery() == 1) && b;
                    }
                    conn.Close();

                    Products.loadAll();
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not save Products", ex);
            }

            return b;


        }
        #endregion

    }

    [Serializable]
    public class Products
    {

        #region Members
        /// <summary>
        /// Shared cache read by getDesc; it stays null when the table is empty and while loadAll is
        /// running.
        /// </summary>
        public static Product[] mProducts;
        #endregion

        #region Constructors
        /// <summary>
        /// Loads the cache only on first use; later instances reuse the static array.
        /// </summary>
        public Products()
        {

            if (mProducts == null)
                loadAll();
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Linear scan using ordinal, case-sensitive string equality. Returns null when the cache
        /// is not loaded or no code matches.
        /// </summary>
        public static Product getDesc(string ProductCode)
        {
            if (mProducts != null && ProductCode.Trim().Length >= 0)
            {

                foreach (Product p in mProducts)
                {

                    if (ProductCode == p.ProductCode)
                        return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes product leads whose product code is no longer in Products.
        /// </summary>
        private static bool deleteUnused()
        {

            bool retVal = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                string sql = "DELETE from ProductLeads where ProductCode not in (select P.Code from Products P)";

                conn.Open();

                OleDbCommand mSQL = new OleDbCommand(sql, conn);

                retVal = mSQL.ExecuteNonQuery() == 1;

                conn.Close();
            }
            catch (Exception ex)
            {

                conn.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not update Product", ex);
            }

            return retVal;
        }


        #endregion

        #region Load Methods

        /// <summary>
        /// Loads all the  Products
        /// </summary>
        public static bool loadAll()
        {
            int count = 0;
            int rows = 0;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();

            // Clearing first means that after a failed load, or when there are no rows, getDesc
            // sees null and finds nothing.
            mProducts = null;

            try
            {
                deleteUnused();

                rows = DBCommands.countRows("Products", "");

                if (rows > 0)
                {

                    mProducts = new Product[rows];


                    OleDbCommand mSQL = new OleDbCommand("SELECT Code,Description,SupplierName FROM Products Order By Code ASC", conn);

                    conn.Open();

                    dr = mSQL.ExecuteReader();

                    while (dr.Read())
                    {
                        // Guards against the SELECT returning more rows than were counted. For
                        // example, with a count of 3 and 4 rows read, the fourth row is dropped;
                        // if fewer rows come back, the trailing slots stay null.
                        if (count >= rows)
                            break;

                        mProducts[count] = new Product();
                        mProducts[count].ProductCode = DBCommands.SQLGetString(dr, 0);
                        mProducts[count].Description = DBCommands.SQLGetString(dr, 1);

                        // An empty supplier is skipped, so SupplierName keeps the "" set by
                        // initialise.
                        if (DBCommands.SQLGetString(dr, 2) != "")
                            mProducts[count].SupplierName = DBCommands.SQLGetString(dr, 2);

                        count++;
                    }

                    dr.Close();
                    conn.Close();
                }

            }
            catch (Exception ex)
            {

                conn.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not load the Products", ex);
            }

            return true;
        }
        #endregion
    }
}
