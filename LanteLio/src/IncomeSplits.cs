/*
 * Reads and writes the IncomeSplits table, where each row ties a client and product code to
 * amounts, up to three agent IDs with percentages, dates and device counts. Each method that runs
 * SQL creates its own connection with DBCommands.newConnection and closes it on both the success
 * and the failure path. On failure it logs through DBCommands.WriteLog and rethrows a wrapped
 * Exception. The load methods map reader columns by position into IncomeSplit objects, while the
 * write methods build one statement per product, inlining IDs, strings and booleans through the
 * DBCommands.SQLSet helpers and passing money and dates as positional OleDb parameters.
 * ConvertProducts clears matching ProductLeads rows and then hands off to SaveNewProducts, which,
 * like DeleteProducts, can send a notification email once its statements have run.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using LanteLio.PMS2EMAIL;
using System.Windows.Forms;

namespace LanteLio
{
    [Serializable]
    public class IncomeSplits
    {
        #region Load Methods

        /// <summary>
        /// Loads the Client's Product's
        /// </summary>
        /// <param name="pClient"></param>
        public static List<IncomeSplit> LoadClient(int pClient)
        {
            // The list is returned empty, never null, both when the ID is not positive and when no
            // rows match, so callers can iterate it without a check.
            List<IncomeSplit> mIncomeSplits = new List<IncomeSplit>();

            // This guard runs before newConnection, so a zero or negative ID never touches the
            // database.
            if (pClient <= 0)
                return mIncomeSplits;

            IncomeSplit mProduct;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();

            try
            {

                // Column 19 is a correlated subselect that joins the first and last name of the
                // Users row whose UserID equals Agent1ID. ISNULL turns a missing part into an
                // empty string, so one null name does not blank the other. When no user matches,
                // the subselect yields NULL.
                string sql = "SELECT ClientID,ProductCode,CurrencySymbol,Amount,Agent1ID,Agent1Perc,Agent2ID,Agent2Perc,Agent3ID,Agent3Perc,EffectiveDate,IsProspectProduct,Archive,PurchaseAmount,ServiceFee,CreatedUserID,AllowedCount,ActualCount,DateCreated,(SELECT ISNULL(Users.FirstName,'') + ' ' + ISNULL(Users.LastName,'')  FROM Users WHERE Users.UserID=IncomeSplits.Agent1ID) " +
                    "FROM IncomeSplits WHERE ClientID =" + pClient.ToString();

                conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    mProduct = new IncomeSplit();

                    // Every getter reads by ordinal, so each index must match the column's
                    // position in the SELECT list; adding a column in the middle shifts every
                    // later index.
                    mProduct.ClientID = DBCommands.SQLGetId(dr, 0);
                    mProduct.ProductCode = DBCommands.SQLGetString(dr, 1);
                    mProduct.CurrencySymbol = DBCommands.SQLGetString(dr, 2);
                    mProduct.Amount = DBCommands.SQLGetDecimal(dr, 3);
                    mProduct.Agent1ID = DBCommands.SQLGetId(dr, 4);
                    mProduct.Agent1Perc = DBCommands.SQLGetDecimal(dr, 5);
                    mProduct.Agent2ID = DBCommands.SQLGetId(dr, 6);
                    mProduct.Agent2Perc = DBCommands.SQLGetDecimal(dr, 7);
                    mProduct.Agent3ID = DBCommands.SQLGetId(dr, 8);
                    mProduct.Agent3Perc = DBCommands.SQLGetDecimal(dr, 9);
                    mProduct.EffectiveDate = DBCommands.SQLGetDateTime(dr, 10);
                    mProduct.IsProspectProduct = DBCommands.SQLGetBoolean(dr, 11);
                    mProduct.Archive = DBCommands.SQLGetBoolean(dr, 12);
                    mProduct.PurchaseAmount = DBCommands.SQLGetDecimal(dr, 13);
                    mProduct.ServiceFee = DBCommands.SQLGetDecimal(dr, 14);
                    mProduct.CreatedUserID = DBCommands.SQLGetId(dr, 15);
                    mProduct.AllowedCount = DBCommands.SQLGetId(dr, 16);
                    mProduct.ActualCount = DBCommands.SQLGetId(dr, 17);
                    mProduct.DateCreated = DBCommands.SQLGetDateTime(dr, 18);
                    mProduct.Agent1Name = DBCommands.SQLGetString(dr, 19);

                    mIncomeSplits.Add(mProduct);
                }

                dr.Close();
                conn.Close();

            }
            catch (Exception ex)
            {
                conn.Close();
                // The client ID is passed to WriteLog so the log entry is tied to the client being
                // loaded.
                DBCommands.WriteLog(ex, pClient);

                throw new Exception("Could not load the Products", ex);
            }

            return mIncomeSplits;
        }

        /// <summary>
        /// Loads every row regardless of client or Archive flag, ordered by EffectiveDate
        /// ascending. Unlike LoadClient it has no name subselect, so Agent1Name is not set on these
        /// objects.
        /// </summary>
        public static List<IncomeSplit> LoadAll()
        {
            List<IncomeSplit> mIncomeSplits = new List<IncomeSplit>();

            IncomeSplit mProduct;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                string sql = "SELECT ClientID,ProductCode,CurrencySymbol,Amount,Agent1ID,Agent1Perc,Agent2ID,Agent2Perc,Agent3ID,Agent3Perc,EffectiveDate,IsProspectProduct,Archive,PurchaseAmount,ServiceFee,CreatedUserID,AllowedCount,ActualCount,DateCreated " +
                    "FROM IncomeSplits ORDER BY EffectiveDate ASC";

                conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    mProduct = new IncomeSplit();

                    mProduct.ClientID = DBCommands.SQLGetId(dr, 0);
                    mProduct.ProductCode = DBCommands.SQLGetString(dr, 1);
                    mProduct.CurrencySymbol = DBCommands.SQLGetString(dr, 2);
                    mProduct.Amount = DBCommands.SQLGetDecimal(dr, 3);
                    mProduct.Agent1ID = DBCommands.SQLGetId(dr, 4);
                    mProduct.Agent1Perc = DBCommands.SQLGetDecimal(dr, 5);
                    mProduct.Agent2ID = DBCommands.SQLGetId(dr, 6);
                    mProduct.Agent2Perc = DBCommands.SQLGetDecimal(dr, 7);
                    mProduct.Agent3ID = DBCommands.SQLGetId(dr, 8);
                    mProduct.Agent3Perc = DBCommands.SQLGetDecimal(dr, 9);
                    mProduct.EffectiveDate = DBCommands.SQLGetDateTime(dr, 10);
                    mProduct.IsProspectProduct = DBCommands.SQLGetBoolean(dr, 11);
                    mProduct.Archive = DBCommands.SQLGetBoolean(dr, 12);
                    mProduct.PurchaseAmount = DBCommands.SQLGetDecimal(dr, 13);
                    mProduct.ServiceFee = DBCommands.SQLGetDecimal(dr, 14);
                    mProduct.CreatedUserID = DBCommands.SQLGetId(dr, 15);
                    mProduct.AllowedCount = DBCommands.SQLGetId(dr, 16);
                    mProduct.ActualCount = DBCommands.SQLGetId(dr, 17);
                    mProduct.DateCreated = DBCommands.SQLGetDateTime(dr, 18);

                    mIncomeSplits.Add(mProduct);
                }

                dr.Close();
                conn.Close();

            }
            catch (Exception ex)
            {
                conn.Close();
                // -1 is passed as the client because this load covers all clients.
                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not load the Products", ex);
            }

            return mIncomeSplits;
        }

        /// <summary>
        /// Returns a partial projection in which only seven fields are read. The other fields keep
        /// whatever IncomeSplit initialises them to, and the save methods would write those fields
        /// back as they are.
        /// </summary>
        public static List<IncomeSplit> LoadAddedProducts(DateTime pStartDate, DateTime pEndDate, bool pIsEffective)
        {
            List<IncomeSplit> mIncomeSplits = new List<IncomeSplit>();

            IncomeSplit mProduct;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();
            // pIsEffective picks the column the range applies to: true filters on EffectiveDate,
            // false on DateCreated. The name is spliced into the SQL text because OleDb parameters
            // carry values, not column names.
            string aDateString = "DateCreated";
            if (pIsEffective)
                aDateString = "EffectiveDate";

            try
            {
                // Rows are kept only for clients whose IsDebug and DEMO flags are not true, whose
                // name matches neither LIKE pattern, and whose VenueStatusID is 1 or 3. A NULL
                // flag also fails the <> test, so such clients are dropped. The ORDER BY uses
                // EffectiveDate even when the range filters on DateCreated.
                string sql = "SELECT IncomeSplits.ClientID,IncomeSplits.ProductCode,IncomeSplits.Amount,IncomeSplits.Agent1ID,IncomeSplits.EffectiveDate,IncomeSplits.CreatedUserID,IncomeSplits.DateCreated " +
                    "FROM IncomeSplits INNER JOIN Clients ON Clients.ClientID = IncomeSplits.ClientID WHERE IncomeSplits." + aDateString + ">=? AND IncomeSplits." + aDateString + "<=? AND Clients.IsDebug<>" + DBCommands.SQLSetBoolean(true) + " AND Clients.DEMO<>" + DBCommands.SQLSetBoolean(true) +
                    " AND Clients.Name NOT LIKE '%Semper%' AND Clients.Name NOT LIKE '%Test%' AND (Clients.VenueStatusID = 1 OR Clients.VenueStatusID = 3) " +
                    "ORDER BY EffectiveDate ASC";

                conn.Open();

                OleDbCommand cmd = new OleDbCommand(sql, conn);
                // The two ? marks are bound in order, start then end. Both values are cut to
                // midnight and both comparisons are inclusive, so a stored value later than
                // midnight on the end day falls outside the range.
                cmd.Parameters.Add("?", OleDbType.Date).Value = pStartDate.Date;
                cmd.Parameters.Add("?", OleDbType.Date).Value = pEndDate.Date;
                dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    mProduct = new IncomeSplit();

                    mProduct.ClientID = DBCommands.SQLGetId(dr, 0);
                    mProduct.ProductCode = DBCommands.SQLGetString(dr, 1);
                    mProduct.Amount = DBCommands.SQLGetDecimal(dr, 2);
                    mProduct.Agent1ID = DBCommands.SQLGetId(dr, 3);
                    mProduct.EffectiveDate = DBCommands.SQLGetDateTime(dr, 4);
                    mProduct.CreatedUserID = DBCommands.SQLGetId(dr, 5);
                    mProduct.DateCreated = DBCommands.SQLGetDateTime(dr, 6);

                    mIncomeSplits.Add(mProduct);
                }

                dr.Close();
                conn.Close();

            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not load the Products", ex);
            }

            return mIncomeSplits;
        }



        #endregion

        #region Save Methods

        /// <summary>
        /// Works in two steps with no shared transaction. First each product's ProductLeads row for
        /// this client and code is deleted. Then SaveNewProducts inserts the products on its own
        /// connection without an email, so if the inserts fail, the leads stay deleted. A null list
        /// skips the deletes and returns false. A non-positive client ID also returns false, but
        /// only after its deletes have run.
        /// </summary>
        public static bool ConvertProducts(int pClientID, List<IncomeSplit> pProducts)
        {
            OleDbConnection conn = DBCommands.newConnection();

            try
            {

                conn.Open();

                if (pProducts != null)
                {
                    foreach (IncomeSplit pProduct in pProducts)
                    {
                        OleDbCommand mSQL1 = new OleDbCommand("DELETE FROM ProductLeads WHERE ClientID =" + pClientID.ToString() + " AND ProductCode=?", conn);
                        // A null product code is sent as an empty string, so the delete then
                        // matches only rows whose code is empty.
                        mSQL1.Parameters.Add("ProductCode", OleDbType.VarWChar).Value = pProduct.ProductCode ?? string.Empty;
                        mSQL1.ExecuteNonQuery();
                    }
                }

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not save IncomeSplits", ex);
            }

            return SaveNewProducts(pClientID, pProducts);
        }

        /// <summary>
        /// Replaces the client's whole set by deleting every row for pClient and then inserting
        /// each product. The result starts true and turns false when any insert reports a row count
        /// other than 1. An empty or null list leaves the client with no rows and returns true.
        /// </summary>
        public static bool SaveAll(int pClient, List<IncomeSplit> pProducts)
        {

            if (pClient <= 0)
                return false;


            bool b = true;
            int mRetVal;
            OleDbConnection conn = DBCommands.newConnection();

            try
            {

                conn.Open();
                // The delete and the inserts are one transaction: if an insert fails, the connection
                // closes uncommitted and the client keeps its previous income splits.
                OleDbTransaction trans = conn.BeginTransaction();

                // The delete is keyed on pClient, but each insert uses the product's own ClientID,
                // so a product carrying another ID is written under that other client.
                OleDbCommand mSQL = new OleDbCommand("DELETE FROM IncomeSplits WHERE ClientID =" + pClient.ToString(), conn, trans);
                mSQL.ExecuteNonQuery();

                if (pProducts != null)
                {
                    foreach (IncomeSplit pProduct in pProducts)
                    {
                        // OleDb fills each ? by position, not by the name given to Parameters.Add.
                        // The Add calls below must therefore follow the placeholder order: Amount,
                        // the three agent percentages, EffectiveDate, PurchaseAmount, ServiceFee,
                        // DateCreated.
                        string sql = "INSERT INTO IncomeSplits (ClientID,ProductCode,CurrencySymbol,Amount,Agent1ID,Agent1Perc,Agent2ID,Agent2Perc,Agent3ID,Agent3Perc,EffectiveDate,IsProspectProduct,Archive,PurchaseAmount,ServiceFee,CreatedUserID,AllowedCount,ActualCount,DateCreated) VALUES (" +
                                DBCommands.SQLSetId(pProduct.ClientID) + "," + DBCommands.SQLSetString(pProduct.ProductCode, false) + "," + DBCommands.SQLSetString(pProduct.CurrencySymbol, true) + ",?," + DBCommands.SQLSetId(pProduct.Agent1ID) + ",?," + DBCommands.SQLSetId(pProduct.Agent2ID) + ",?," +
                                DBCommands.SQLSetId(pProduct.Agent3ID) + ",?,?," + DBCommands.SQLSetBoolean(pProduct.IsProspectProduct) + "," + DBCommands.SQLSetBoolean(pProduct.Archive) + ",?,?," + DBCommands.SQLSetId(pProduct.CreatedUserID) + "," + DBCommands.SQLSetId(pProduct.AllowedCount) + "," + DBCommands.SQLSetId(pProduct.ActualCount) + ",?)";

                        OleDbCommand mSQL1 = new OleDbCommand(sql, conn, trans);
                        mSQL1.Parameters.Add("Amount", OleDbType.Currency).Value = pProduct.Amount;
                        mSQL1.Parameters.Add("Agent1Perc", OleDbType.Currency).Value = pProduct.Agent1Perc;
                        mSQL1.Parameters.Add("Agent2Perc", OleDbType.Currency).Value = pProduct.Agent2Perc;
                        mSQL1.Parameters.Add("Agent3Perc", OleDbType.Currency).Value = pProduct.Agent3Perc;
                        mSQL1.Parameters.Add("EffectiveDate", OleDbType.Date).Value = pProduct.EffectiveDate.Date;
                        mSQL1.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = pProduct.PurchaseAmount;
                        mSQL1.Parameters.Add("ServiceFee", OleDbType.Currency).Value = pProduct.ServiceFee;
                        // A DateCreated still equal to SqlDateTime.MinValue, the earliest value
                        // SQL Server's datetime accepts, is treated as unset. In that case the
                        // effective date is stored in its place; otherwise DateCreated's date part
                        // is kept.
                        mSQL1.Parameters.Add("DateCreated", OleDbType.Date).Value = (pProduct.DateCreated != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? pProduct.DateCreated.Date : pProduct.EffectiveDate.Date);

                        mRetVal = mSQL1.ExecuteNonQuery();

                        // A count other than 1 neither stops the loop nor rolls back: the
                        // remaining products are still inserted and the transaction is committed.
                        if (mRetVal != 1)
                            b = false;
                    }
                }

                trans.Commit();
                conn.Close();

            }
            catch (Exception ex)
            {
                conn.Close();

                DBCommands.WriteLog(ex, pClient);

                throw new Exception("Could not save IncomeSplits", ex);
            }

            return b;
        }

        /// <summary>
        /// Rewrites each product's row, matched by the product's own ProductCode and ClientID;
        /// pClient only gates the call and tags the log. The SET clause leaves the agent IDs and
        /// percentages untouched, so agent assignments do not change here. No transaction wraps the
        /// loop, so a failure part-way leaves the earlier updates in place.
        /// </summary>
        public static bool UpdateProducts(int pClient, List<IncomeSplit> pProducts)
        {

            if (pClient <= 0)
                return false;


            // b is overwritten on every pass, so the result tells only whether the last product's
            // update hit exactly one row. It stays false for a null or empty list.
            bool b = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                // A null list skips opening the connection entirely.
                if (pProducts != null)
                {

                    conn.Open();

                    foreach (IncomeSplit pProduct in pProducts)
                    {
                        string sql = "UPDATE IncomeSplits SET ClientID=" + DBCommands.SQLSetId(pProduct.ClientID) + ",ProductCode=" + DBCommands.SQLSetString(pProduct.ProductCode, false) + ",CurrencySymbol=" + DBCommands.SQLSetString(pProduct.CurrencySymbol, true) + ",Amount=?,EffectiveDate=?,IsProspectProduct=" + DBCommands.SQLSetBoolean(pProduct.IsProspectProduct) + ",Archive=" + DBCommands.SQLSetBoolean(pProduct.Archive) + ",PurchaseAmount=?,ServiceFee=?," +
                            "CreatedUserID=" + DBCommands.SQLSetId(pProduct.CreatedUserID) + ",AllowedCount=" + DBCommands.SQLSetId(pProduct.AllowedCount) + ",ActualCount=" + DBCommands.SQLSetId(pProduct.ActualCount) + ",DateCreated=? WHERE ProductCode=" + DBCommands.SQLSetString(pProduct.ProductCode, false) + " AND ClientID=" + DBCommands.SQLSetId(pProduct.ClientID);

                        OleDbCommand mSQL1 = new OleDbCommand(sql, conn);
                        // The positional order is Amount, EffectiveDate, PurchaseAmount,
                        // ServiceFee, DateCreated, matching the ? marks in the SET clause.
                        mSQL1.Parameters.Add("Amount", OleDbType.Currency).Value = pProduct.Amount;
                        mSQL1.Parameters.Add("EffectiveDate", OleDbType.Date).Value = pProduct.EffectiveDate.Date;
                        mSQL1.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = pProduct.PurchaseAmount;
                        mSQL1.Parameters.Add("ServiceFee", OleDbType.Currency).Value = pProduct.ServiceFee;
                        // This uses the same unset-date fallback as SaveAll, storing the effective
                        // date when DateCreated is SqlDateTime.MinValue.
                        mSQL1.Parameters.Add("DateCreated", OleDbType.Date).Value = (pProduct.DateCreated != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? pProduct.DateCreated.Date : pProduct.EffectiveDate.Date);
                        b = mSQL1.ExecuteNonQuery() == 1;

                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();

                DBCommands.WriteLog(ex, pClient);

                throw new Exception("Could not save IncomeSplits", ex);
            }

            return b;
        }

        /// <summary>
        /// Changes only AllowedCount, for each product matched by its own ProductCode and ClientID,
        /// and leaves every other column as it is. As in UpdateProducts, the updates are not
        /// grouped in a transaction.
        /// </summary>
        public static bool UpdateAllowedDevices(int pClient, List<IncomeSplit> pProducts)
        {

            if (pClient <= 0)
                return false;


            bool b = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {

                    conn.Open();

                    foreach (IncomeSplit pProduct in pProducts)
                    {

                        string sql = "UPDATE IncomeSplits SET AllowedCount=" + DBCommands.SQLSetId(pProduct.AllowedCount) + " WHERE ProductCode=" + DBCommands.SQLSetString(pProduct.ProductCode, false) + " AND ClientID=" + DBCommands.SQLSetId(pProduct.ClientID);
                        OleDbCommand mSQL1 = new OleDbCommand(sql, conn);
                        // A product with no matching row sets b to false, but a later match sets
                        // it back to true; only the last update decides the result.
                        b = mSQL1.ExecuteNonQuery() == 1;

                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();

                DBCommands.WriteLog(ex, pClient);

                throw new Exception("Could not save IncomeSplits", ex);
            }

            return b;
        }

        public static bool SaveNewProducts(int pClient, List<IncomeSplit> pProducts)
        {
            // The empty body makes the three-argument overload skip the notification email.
            return SaveNewProducts(pClient, pProducts, string.Empty);

        }

        /// <summary>
        /// Appends each product as a new row without removing existing ones. It writes Agent1ID but
        /// no second or third agent and no percentage, so those columns take the table's defaults.
        /// The inserts run one by one without a transaction, so if one throws, the earlier rows
        /// remain.
        /// </summary>
        public static bool SaveNewProducts(int pClient, List<IncomeSplit> pProducts, string pEmailBody)
        {

            if (pClient <= 0)
                return false;


            bool b = false;
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {

                    conn.Open();

                    foreach (IncomeSplit pProduct in pProducts)
                    {
                        string sql = "INSERT INTO IncomeSplits (ClientID,ProductCode,Agent1ID,CurrencySymbol,Amount,EffectiveDate,IsProspectProduct,Archive,PurchaseAmount,ServiceFee,CreatedUserID,AllowedCount,ActualCount,DateCreated) VALUES (" +
                            DBCommands.SQLSetId(pProduct.ClientID) + "," + DBCommands.SQLSetString(pProduct.ProductCode, false) + "," + DBCommands.SQLSetId(pProduct.Agent1ID) + "," + DBCommands.SQLSetString(pProduct.CurrencySymbol, true) + ",?,?," + DBCommands.SQLSetBoolean(pProduct.IsProspectProduct) + "," + DBCommands.SQLSetBoolean(pProduct.Archive) + ",?,?," +
                            DBCommands.SQLSetId(pProduct.CreatedUserID) + "," + DBCommands.SQLSetId(pProduct.AllowedCount) + "," + DBCommands.SQLSetId(pProduct.ActualCount) + ",?)";

                        OleDbCommand mSQL1 = new OleDbCommand(sql, conn);
                        mSQL1.Parameters.Add("Amount", OleDbType.Currency).Value = pProduct.Amount;
                        mSQL1.Parameters.Add("EffectiveDate", OleDbType.Date).Value = pProduct.EffectiveDate.Date;
                        mSQL1.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = pProduct.PurchaseAmount;
                        mSQL1.Parameters.Add("ServiceFee", OleDbType.Currency).Value = pProduct.ServiceFee;
                        mSQL1.Parameters.Add("DateCreated", OleDbType.Date).Value = (pProduct.DateCreated != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? pProduct.DateCreated.Date : pProduct.EffectiveDate.Date);

                        // b holds only the last insert's outcome, and it gates the email below.
                        b = mSQL1.ExecuteNonQuery() == 1;
                    }

                    conn.Close();

                    // The email is sent after the connection closes but still inside the try. A
                    // sending failure is therefore logged and rethrown as a save failure even
                    // though the rows were already inserted.
                    if (!string.IsNullOrEmpty(pEmailBody) && b)
                    {
                        emailProductActivateDeactivateDetails(pEmailBody, true);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.Close();

                DBCommands.WriteLog(ex, pClient);

                throw new Exception("Could not save IncomeSplits", ex);
            }

            return b;
        }

        /// <summary>
        /// Builds an HTML message to a fixed recipient, with a subject of "Activated" or
        /// "Deactivated" chosen by pActivate. Any CC addresses a new MailAttributes starts with are
        /// copied into the reply-to list, so replies reach them too. The body is passed through
        /// unchanged.
        /// </summary>
        private static void emailProductActivateDeactivateDetails(string pEmailBody, bool pActivate)
        {
            MailAttributes mail = new MailAttributes();

            if (mail.CcAddresses.Count > 0)
            {
                mail.CcAddresses.ForEach(x => 
                    {
                        mail.ReplyToAddresses.Add(new Address { EmailAddress = x.EmailAddress });
                    });
            }

            mail.ToAddresses.Add(new Address { EmailAddress = "accounts@billing.example" });
            mail.Subject = "Product " + (pActivate ? "Activated": "Deactivated") + " By Client";
            mail.Body = pEmailBody.ToString();
            mail.IsBodyHtml = true;

            DBCommands.PMS2EMAIL.SendEmail(mail);
        }

        #endregion

        #region Delete Methods

        public static bool DeleteProducts(int pClient, List<IncomeSplit> pProducts)
        {
            // The empty body means no deactivation email is sent.
            return DeleteProducts(pClient, pProducts, string.Empty);
        }

        /// <summary>
        /// Deletes each product's row, matched by the product's ProductCode and ClientID, one
        /// statement at a time with no transaction. The deactivation email goes out only when a
        /// body is supplied and the last delete removed exactly one row.
        /// </summary>
        public static bool DeleteProducts(int pClient, List<IncomeSplit> pProducts, string pEmailBody)
        {

            if (pClient <= 0)
                return false;


            bool b = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {

                    conn.Open();

                    foreach (IncomeSplit pProduct in pProducts)
                    {
                        string sql = "DELETE FROM IncomeSplits WHERE ClientID=" + DBCommands.SQLSetId(pProduct.ClientID) + " AND ProductCode=" + DBCommands.SQLSetString(pProduct.ProductCode, false);
                        OleDbCommand mSQL1 = new OleDbCommand(sql, conn);
                        b = mSQL1.ExecuteNonQuery() == 1;
                    }

                    conn.Close();

                    // As in SaveNewProducts, a sending failure surfaces as a delete failure
                    // although the rows are already gone.
                    if (!string.IsNullOrEmpty(pEmailBody) && b)
                    {
                        emailProductActivateDeactivateDetails(pEmailBody, false);
                    }
                }
            }
            catch (Exception ex)
            {
                conn.Close();

                DBCommands.WriteLog(ex, pClient);

                throw new Exception("Could not delete from IncomeSplits", ex);
            }

            return b;
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Writes a new ActualCount for each listed product code under pClientID. Here the client
        /// comes from the parameter rather than from each item, which supplies only the product
        /// code and count used below. A null or empty list returns false before any connection is
        /// made.
        /// </summary>
        public static bool UpdateClientProductsActualCount(int pClientID, List<ProductCountStruct> pProducts)
        {
            if (pClientID <= 0)
                return false;

            if (pProducts == null || pProducts.Count <= 0)
                return false;

            bool b = false;

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                if (pProducts != null)
                {

                    conn.Open();

                    foreach (ProductCountStruct pProduct in pProducts)
                    {

                        string sql = "UPDATE IncomeSplits SET  ActualCount=" + DBCommands.SQLSetId(pProduct.Count) + " WHERE ProductCode=" + DBCommands.SQLSetString(pProduct.ProductCode, false) + " AND ClientID=" + DBCommands.SQLSetId(pClientID);
                        OleDbCommand mSQL1 = new OleDbCommand(sql, conn);
                        // A code with no row for this client updates nothing and sets b to false,
                        // but the loop continues; only the last item decides the result.
                        b = mSQL1.ExecuteNonQuery() == 1;

                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not save Client Products Actual Count", ex);
            }

            return b;
        }

        #endregion

    }
}
