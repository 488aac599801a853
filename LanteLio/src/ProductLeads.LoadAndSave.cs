/*
 * Reads, inserts, updates and deletes product lead rows in the ProductLeads table over OleDb,
 * converting between reader rows and ProductLead objects. Each static method opens its own
 * connection from DBCommands.newConnection, runs one command or one command per list item, and
 * closes the connection on both success and failure. Every failure is logged through
 * DBCommands.WriteLog and rethrown as a new Exception that keeps the original as its inner
 * exception. A (ClientID, ProductCode) pair identifies a row for updates and deletes, and the two
 * client-scoped loaders also add the client name and agent name through correlated subqueries.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    [Serializable]
    public class ProductLeads
    {
        /// <summary>
        /// Returns every lead for one client, or an empty list without touching the database when
        /// pClientID is zero or negative.
        /// </summary>
        public static List<ProductLead> LoadClient(int pClientID)
        {
            List<ProductLead> Products = new List<ProductLead>();

            if (pClientID <= 0)
                return Products;

            ProductLead NewProduct;
            OleDbDataReader rdr;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                // Columns 9 and 10 are scalar subqueries. ISNULL turns a missing first or last
                // name into an empty string before the two are joined, so a user with FirstName
                // "Ann" and a null LastName yields "Ann ". An AgentID with no Users row makes the
                // whole column NULL.
                string strSQL = "SELECT ClientID,ProductCode,CurrencySymbol,Amount,AgentID,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate" +
                ",(SELECT Name FROM Clients WHERE Clients.ClientID=ProductLeads.ClientID)" +
                ",(SELECT ISNULL(Users.FirstName,'') + ' ' + ISNULL(Users.LastName,'')  FROM Users WHERE Users.UserID=ProductLeads.AgentID)" +
                " FROM ProductLeads WHERE ClientID =" + pClientID.ToString();
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                rdr = cmd.ExecuteReader();

                // The indexes passed to the DBCommands getters follow the SELECT column order, so
                // a change to the column list means renumbering every index below.
                while (rdr.Read())
                {
                    NewProduct = new ProductLead();
                    NewProduct.ClientID = DBCommands.SQLGetId(rdr, 0);
                    NewProduct.ProductCode = DBCommands.SQLGetString(rdr, 1);
                    NewProduct.CurrencySymbol = DBCommands.SQLGetString(rdr, 2);
                    NewProduct.Amount = DBCommands.SQLGetDecimal(rdr, 3);
                    NewProduct.AgentID = DBCommands.SQLGetId(rdr, 4);
                    NewProduct.PurchaseAmount = DBCommands.SQLGetDecimal(rdr, 5);
                    NewProduct.ServiceFee = DBCommands.SQLGetDecimal(rdr, 6);
                    NewProduct.CreatedUserID = DBCommands.SQLGetId(rdr, 7);
                    NewProduct.CreatedDate = DBCommands.SQLGetDateTime(rdr, 8);
                    NewProduct.ClientName = DBCommands.SQLGetString(rdr, 9);
                    NewProduct.AgentName = DBCommands.SQLGetString(rdr, 10);
                    Products.Add(NewProduct);
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                // The connection is closed before logging so that it is released even if WriteLog
                // throws. The wrapper exception carries the original error as its inner exception.
                conn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new Exception("Could not load the Product Leads", e);
            }
            return Products;
        }

        /// <summary>
        /// Same query and mapping as LoadClient, but it filters on CreatedUserID, so it returns the
        /// leads a given user entered, whichever client they belong to.
        /// </summary>
        public static List<ProductLead> LoadUserLeads(int pUserID)
        {
            List<ProductLead> Products = new List<ProductLead>();

            if (pUserID <= 0)
                return Products;

            ProductLead NewProduct;
            OleDbDataReader rdr;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                string strSQL = "SELECT ClientID,ProductCode,CurrencySymbol,Amount,AgentID,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate" +
                ",(SELECT Name FROM Clients WHERE Clients.ClientID=ProductLeads.ClientID)" +
                ",(SELECT ISNULL(Users.FirstName,'') + ' ' + ISNULL(Users.LastName,'')  FROM Users WHERE Users.UserID=ProductLeads.AgentID)" +
                " FROM ProductLeads WHERE CreatedUserID =" + pUserID.ToString();
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                rdr = cmd.ExecuteReader();

                while (rdr.Read())
                {
                    NewProduct = new ProductLead();
                    NewProduct.ClientID = DBCommands.SQLGetId(rdr, 0);
                    NewProduct.ProductCode = DBCommands.SQLGetString(rdr, 1);
                    NewProduct.CurrencySymbol = DBCommands.SQLGetString(rdr, 2);
                    NewProduct.Amount = DBCommands.SQLGetDecimal(rdr, 3);
                    NewProduct.AgentID = DBCommands.SQLGetId(rdr, 4);
                    NewProduct.PurchaseAmount = DBCommands.SQLGetDecimal(rdr, 5);
                    NewProduct.ServiceFee = DBCommands.SQLGetDecimal(rdr, 6);
                    NewProduct.CreatedUserID = DBCommands.SQLGetId(rdr, 7);
                    NewProduct.CreatedDate = DBCommands.SQLGetDateTime(rdr, 8);
                    NewProduct.ClientName = DBCommands.SQLGetString(rdr, 9);
                    NewProduct.AgentName = DBCommands.SQLGetString(rdr, 10);
                    Products.Add(NewProduct);
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                // No client is involved here, so -1 is passed to the log in place of a client ID.
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load the Product Leads", e);
            }
            return Products;
        }

        /// <summary>
        /// Loads every lead ordered by ProductCode. Only the nine table columns are selected, so
        /// ClientName and AgentName are not assigned on these objects.
        /// </summary>
        public static List<ProductLead> LoadAll()
        {
            List<ProductLead> Products = new List<ProductLead>();

            ProductLead NewProduct;
            OleDbDataReader rdr;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                string strSQL = "SELECT ClientID,ProductCode,CurrencySymbol,Amount,AgentID,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate" +
                " FROM ProductLeads ORDER BY ProductCode ASC";
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                rdr = cmd.ExecuteReader();

                while (rdr.Read())
                {
                    NewProduct = new ProductLead();
                    NewProduct.ClientID = DBCommands.SQLGetId(rdr, 0);
                    NewProduct.ProductCode = DBCommands.SQLGetString(rdr, 1);
                    NewProduct.CurrencySymbol = DBCommands.SQLGetString(rdr, 2);
                    NewProduct.Amount = DBCommands.SQLGetDecimal(rdr, 3);
                    NewProduct.AgentID = DBCommands.SQLGetId(rdr, 4);
                    NewProduct.PurchaseAmount = DBCommands.SQLGetDecimal(rdr, 5);
                    NewProduct.ServiceFee = DBCommands.SQLGetDecimal(rdr, 6);
                    NewProduct.CreatedUserID = DBCommands.SQLGetId(rdr, 7);
                    NewProduct.CreatedDate = DBCommands.SQLGetDateTime(rdr, 8);
                    Products.Add(NewProduct);
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load the Products", e);
            }
            return Products;
        }

        /// <summary>
        /// Rewrites the stored values of each product's row, matched by ProductCode and ClientID.
        /// It returns false at once for a non-positive client ID, and returns false without opening
        /// a connection when pProducts is null.
        /// </summary>
        public static bool UpdateProducts(int pClientID, List<ProductLead> pProducts)
        {
            if (pClientID <= 0)
                return false;

            bool Success = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {
                    conn.Open();

                    foreach (ProductLead Product in pProducts)
                    {
                        // ClientID and ProductCode appear in both SET and WHERE with the same
                        // values, so the key columns keep their values. AgentID is not in the SET
                        // list and is left unchanged by this update.
                        OleDbCommand cmdInsert = new OleDbCommand("UPDATE ProductLeads SET ClientID=" + DBCommands.SQLSetId(Product.ClientID) +
                            ",ProductCode=" + DBCommands.SQLSetString(Product.ProductCode, false) +
                            ",CurrencySymbol=" + DBCommands.SQLSetString(Product.CurrencySymbol, true) +
                            ",Amount=?" +
                            ",PurchaseAmount=?" +
                            ",ServiceFee=?" +
                            ",CreatedUserID=" + DBCommands.SQLSetId(Product.CreatedUserID) +
                            ",CreatedDate=?" +
                            " WHERE ProductCode=" + DBCommands.SQLSetString(Product.ProductCode, false) +
                            " AND ClientID=" + DBCommands.SQLSetId(Product.ClientID), conn);

                        // OleDb binds parameters by position, not by name. These Add calls must
                        // stay in the same order as the "?" markers in the SQL (Amount,
                        // PurchaseAmount, ServiceFee, CreatedDate), or the values land in the
                        // wrong columns.
                        cmdInsert.Parameters.Add("Amount", OleDbType.Currency).Value = Product.Amount;
                        cmdInsert.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = Product.PurchaseAmount;
                        cmdInsert.Parameters.Add("ServiceFee", OleDbType.Currency).Value = Product.ServiceFee;
                        // Only the date part is stored. A CreatedDate of 14:30 on some day is
                        // written as midnight of that day, whereas SaveNewProducts writes the full
                        // value.
                        cmdInsert.Parameters.Add("CreatedDate", OleDbType.Date).Value = Product.CreatedDate.Date;

                        // Success is reassigned on every pass, so the method returns the outcome
                        // of the final product's command. With an empty list it stays false.
                        Success = (cmdInsert.ExecuteNonQuery() == 1);
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new Exception("Could not save Product Leads", e);
            }
            return Success;
        }

        /// <summary>
        /// Removes the single row matching the client and product code. It returns true only when
        /// exactly one row was deleted, and false without a query when the ID is non-positive or
        /// the code is null or empty.
        /// </summary>
        public static bool DeleteLead(int pClientID, string pProductCode)
        {
            if (pClientID <= 0 || string.IsNullOrEmpty(pProductCode))
                return false;

            bool Success = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                conn.Open();
                OleDbCommand cmdInsert = new OleDbCommand("DELETE FROM ProductLeads WHERE ClientID=" + DBCommands.SQLSetId(pClientID) +
                    " AND ProductCode=" + DBCommands.SQLSetString(pProductCode, false), conn);

                Success = (cmdInsert.ExecuteNonQuery() == 1);

                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new Exception("Could not delete from Product Leads", e);
            }
            return Success;
        }

        #region Save and Delete the Products
        /// <summary>
        /// Convenience overload that passes an empty string as the body argument.
        /// </summary>
        public static bool SaveNewProducts(int pClientID, List<ProductLead> pProducts)
        {
            return SaveNewProducts(pClientID, pProducts, string.Empty);
        }

        /// <summary>
        /// Inserts one new ProductLeads row per product in a single open connection. pClientID
        /// gates the call, but each row takes its ClientID from its own ProductLead object.
        /// </summary>
        public static bool SaveNewProducts(int pClientID, List<ProductLead> pProducts, string pEmailBody)
        {
            if (pClientID <= 0)
                return false;

            bool Success = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {
                    conn.Open();

                    foreach (ProductLead Product in pProducts)
                    {
                        // The IDs and strings are built into the SQL text through the DBCommands
                        // helpers, while the three money values and the date go through positional
                        // parameters typed as Currency and Date.
                        OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO ProductLeads (ClientID,ProductCode,AgentID,CurrencySymbol,Amount,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate) " +
                            "VALUES (" + DBCommands.SQLSetId(Product.ClientID) +
                            "," + DBCommands.SQLSetString(Product.ProductCode, false) +
                            "," + DBCommands.SQLSetId(Product.AgentID) +
                            "," + DBCommands.SQLSetString(Product.CurrencySymbol, true) +
                            ",?" +                                  //Amount
                            ",?" +                                  //PurchaseAmount
                            ",?" +                                  //ServiceFee
                            "," + DBCommands.SQLSetId(Product.CreatedUserID) +
                            ",?)", conn);                           //CreatedDate

                        // Add order must match the "?" placeholders in the VALUES list, which the
                        // inline comments above mark.
                        cmdInsert.Parameters.Add("Amount", OleDbType.Currency).Value = Product.Amount;
                        cmdInsert.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = Product.PurchaseAmount;
                        cmdInsert.Parameters.Add("ServiceFee", OleDbType.Currency).Value = Product.ServiceFee;
                        cmdInsert.Parameters.Add("CreatedDate", OleDbType.Date).Value = Product.CreatedDate;

                        // As in UpdateProducts, only the last insert's row count decides the
                        // return value. An exception part way through leaves earlier rows
                        // inserted, because no transaction wraps the loop.
                        Success = (cmdInsert.ExecuteNonQuery() == 1);
                    }

                    conn.Close();
                }
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new Exception("Could not save Product Leads", e);
            }
            return Success;
        }

        /// <summary>
        /// Convenience overload that passes an empty string as the body argument.
        /// </summary>
        public static bool DeleteProducts(int pProspect, List<ProductLead> pProducts)
        {
            return DeleteProducts(pProspect, pProducts, string.Empty);
        }

        /// <summary>
        /// Deletes each listed product by its own ClientID and ProductCode. pProspect only decides
        /// whether anything runs (non-positive returns false) and is the ID written to the log on
        /// failure.
        /// </summary>
        public static bool DeleteProducts(int pProspect, List<ProductLead> pProducts, string pEmailBody)
        {
            if (pProspect <= 0)
                return false;

            bool Success = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {
                    conn.Open();

                    foreach (ProductLead Product in pProducts)
                    {
                        // Each product gets its own DELETE on the shared connection. A product
                        // whose row is already gone affects zero rows and makes Success false only
                        // if it is the last item.
                        OleDbCommand cmdInsert = new OleDbCommand("DELETE FROM ProductLeads WHERE ClientID=" + DBCommands.SQLSetId(Product.ClientID) +
                            " AND ProductCode=" + DBCommands.SQLSetString(Product.ProductCode, false), conn);

                        Success = (cmdInsert.ExecuteNonQuery() == 1);
                    }

                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Rows deleted before a failing item stay deleted, since each command commits on
                // its own.
                conn.Close();
                DBCommands.WriteLog(e, pProspect);
                throw new Exception("Could not delete from Product Leads", e);
            }
            return Success;
        }
        #endregion
    }
}
