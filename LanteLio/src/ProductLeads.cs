/*
 * Moves product-interest records between the ProspectProducts and ProductLeads tables and
 * in-memory objects over OleDb. ProspectProduct and ProductLead each hold one row, keyed by a
 * prospect ID or a client ID together with a product code. ProspectProducts has static methods
 * that read, replace and delete a prospect's rows, while ProductLead saves itself. Every database
 * method opens its own connection from DBCommands.newConnection and builds SQL from DBCommands
 * formatting helpers plus positional ? parameters for money and date values. On any exception a
 * method closes the connection, logs through DBCommands.WriteLog and rethrows the error wrapped in
 * a new Exception.
 */
using System;
using System.Data.OleDb;
using System.Collections.Generic;

namespace LanteLio
{
    //ProspectProduct
    [Serializable]
    public class ProspectProduct
    {
        /// <summary>
        /// Column values for one ProspectProducts row; the two name fields are filled only by
        /// LoadProspectProducts from lookups on Prospects and Users, and SaveProspectProducts never
        /// writes them back.
        /// </summary>
        int mProspectID;
        string mProductCode;
        string mCurrencySymbol;
        decimal mAmount;
        int mAgentID;
        decimal mPurchaseAmount;
        decimal mServiceFee;
        int mCreatedUserID;
        DateTime mCreatedDate;
        string mProspectName;
        string mAgentName;

        #region Properites
        public int ProspectID
        {
            get { return mProspectID; }
            set { mProspectID = value; }
        }
        public string ProductCode
        {
            get { return mProductCode; }
            set { mProductCode = value; }
        }
        public string CurrencySymbol
        {
            get { return mCurrencySymbol; }
            set { mCurrencySymbol = value; }
        }
        public decimal Amount
        {
            get { return mAmount; }
            set { mAmount = value; }
        }
        public decimal PurchaseAmount
        {
            get { return mPurchaseAmount; }
            set { mPurchaseAmount = value; }
        }
        public decimal ServiceFee
        {
            get { return mServiceFee; }
            set { mServiceFee = value; }
        }
        public int AgentID
        {
            get { return mAgentID; }
            set { mAgentID = value; }
        }
        public int CreatedUserID
        {
            get { return mCreatedUserID; }
            set { mCreatedUserID = value; }
        }
        public DateTime CreatedDate
        {
            get { return mCreatedDate; }
            set { mCreatedDate = value; }
        }
        public string ProspectName
        {
            get { return mProspectName; }
            set { mProspectName = value; }
        }
        public string AgentName
        {
            get { return mAgentName; }
            set { mAgentName = value; }
        }
        #endregion

        public ProspectProduct()
        {
            initialise();
        }

        /// <summary>
        /// Resets the stored columns to their defaults: 0 for the prospect, -1 for the agent and
        /// the creating user, empty strings, zero amounts and the current time. ProspectName and
        /// AgentName are not touched, so on a new object they stay null until a load sets them.
        /// </summary>
        public void initialise()
        {
            mProspectID = 0;
            mProductCode = "";
            mCurrencySymbol = "";
            mAmount = 0;
            mPurchaseAmount = 0;
            mServiceFee = 0;
            mAgentID = -1;
            mCreatedUserID = -1;
            mCreatedDate = DateTime.Now;
        }
    }

    //Prospect Products
    [Serializable]
    public class ProspectProducts
    {
        /// <summary>
        /// Returns every product row of one prospect with the prospect's name and the agent's full
        /// name joined in; the query has no ORDER BY, so rows come back in whatever order the
        /// database yields.
        /// </summary>
        public static List<ProspectProduct> LoadProspectProducts(int pProspectID)
        {
            List<ProspectProduct> result = new List<ProspectProduct>();
            // A zero or negative ID returns an empty list without opening the connection.
            if (pProspectID <= 0)
            {
                return result;
            }
            ProspectProduct lead;
            OleDbDataReader reader;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                // The two correlated subqueries fill columns 9 and 10. ISNULL turns a missing
                // first or last name into an empty string, so an agent with only a first name
                // reads as that name plus a trailing space. The order of this SELECT list fixes
                // the reader indexes used below.
                string cmdStr = "SELECT ProspectID,ProductCode,CurrencySymbol,Amount,AgentID,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate,(SELECT Name FROM Prospects WHERE Prospects.ProspectID=ProspectProducts.ProspectID),(SELECT ISNULL(Users.FirstName,'') + ' ' + ISNULL(Users.LastName,'')  FROM Users WHERE Users.UserID=ProspectProducts.AgentID) FROM ProspectProducts WHERE ProspectID =" + pProspectID.ToString();
                con.Open();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    lead = new ProspectProduct();
                    // Indexes 0 to 10 must stay in step with the SELECT list above.
                    lead.ProspectID = DBCommands.SQLGetId(reader, 0);
                    lead.ProductCode = DBCommands.SQLGetString(reader, 1);
                    lead.CurrencySymbol = DBCommands.SQLGetString(reader, 2);
                    lead.Amount = DBCommands.SQLGetDecimal(reader, 3);
                    lead.AgentID = DBCommands.SQLGetId(reader, 4);
                    lead.PurchaseAmount = DBCommands.SQLGetDecimal(reader, 5);
                    lead.ServiceFee = DBCommands.SQLGetDecimal(reader, 6);
                    lead.CreatedUserID = DBCommands.SQLGetId(reader, 7);
                    lead.CreatedDate = DBCommands.SQLGetDateTime(reader, 8);
                    lead.ProspectName = DBCommands.SQLGetString(reader, 9);
                    lead.AgentName = DBCommands.SQLGetString(reader, 10);
                    result.Add(lead);
                }
                reader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                // The prospect ID goes to the log alongside the exception; callers see only the
                // wrapping Exception, with the original as its InnerException.
                DBCommands.WriteLog(ex, pProspectID);
                throw new Exception("Could not load the Product Leads", ex);
            }
            return result;
        }
        /// <summary>
        /// Reads the rows of every prospect, sorted by product code. Unlike LoadProspectProducts it
        /// selects no names, so ProspectName and AgentName stay null on each result.
        /// </summary>
        public static List<ProspectProduct> LoadAll()
        {
            List<ProspectProduct> result = new List<ProspectProduct>();
            ProspectProduct lead;
            OleDbDataReader reader;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                string cmdStr = "SELECT ProspectID,ProductCode,CurrencySymbol,Amount,AgentID,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate FROM ProspectProducts ORDER BY ProductCode ASC";
                con.Open();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    lead = new ProspectProduct();
                    lead.ProspectID = DBCommands.SQLGetId(reader, 0);
                    lead.ProductCode = DBCommands.SQLGetString(reader, 1);
                    lead.CurrencySymbol = DBCommands.SQLGetString(reader, 2);
                    lead.Amount = DBCommands.SQLGetDecimal(reader, 3);
                    lead.AgentID = DBCommands.SQLGetId(reader, 4);
                    lead.PurchaseAmount = DBCommands.SQLGetDecimal(reader, 5);
                    lead.ServiceFee = DBCommands.SQLGetDecimal(reader, 6);
                    lead.CreatedUserID = DBCommands.SQLGetId(reader, 7);
                    lead.CreatedDate = DBCommands.SQLGetDateTime(reader, 8);
                    result.Add(lead);
                }
                reader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load the Products", ex);
            }
            return result;
        }
        /// <summary>
        /// Replaces the whole product set of one prospect: all its existing rows are deleted first,
        /// then each item in pProducts is inserted. The statements run one after another on one
        /// connection with no transaction, so an exception after the DELETE leaves the prospect
        /// with only the rows inserted before the failure.
        /// </summary>
        public static bool SaveProspectProducts(int pProspectID, List<ProspectProduct> pProducts)
        {
            // A zero or negative ID returns false with nothing deleted.
            if (pProspectID <= 0)
            {
                return false;
            }
            bool result = false;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                string cmdStr;
                con.Open();
                cmdStr = "DELETE FROM ProspectProducts WHERE ProspectID =" + pProspectID.ToString();
                OleDbCommand cmd = new OleDbCommand(cmdStr, con);
                cmd.ExecuteNonQuery();

                // A null or empty list still clears the prospect's rows, and the method then
                // returns false because no insert ran.
                if (pProducts != null)
                {
                    // Each row is written with lead.ProspectID, not pProspectID, so callers must
                    // set that property to the same prospect for LoadProspectProducts to find the
                    // row again.
                    foreach (ProspectProduct lead in pProducts)
                    {
                        //INSERT ProductLead
                        cmdStr = "INSERT INTO ProspectProducts (ProspectID,ProductCode,AgentID,CurrencySymbol,Amount,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate) VALUES (" + DBCommands.SQLSetId(lead.ProspectID) + "," + DBCommands.SQLSetString(lead.ProductCode, false) + "," + DBCommands.SQLSetId(lead.AgentID) + "," + DBCommands.SQLSetString(lead.CurrencySymbol, true) + ",?,?,?," + DBCommands.SQLSetId(lead.CreatedUserID) + ",?)";
                        // OleDb binds ? placeholders by position, not by name, so the four
                        // Parameters.Add calls must follow the order of the ? marks: Amount,
                        // PurchaseAmount, ServiceFee, then CreatedDate.
                        cmd = new OleDbCommand(cmdStr, con);
                        cmd.Parameters.Add("Amount", OleDbType.Currency).Value = lead.Amount;
                        cmd.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = lead.PurchaseAmount;
                        cmd.Parameters.Add("ServiceFee", OleDbType.Currency).Value = lead.ServiceFee;
                        // Only the date part is stored: a CreatedDate of 14:30 on a given day is
                        // saved as midnight of that day.
                        cmd.Parameters.Add("CreatedDate", OleDbType.Date).Value = lead.CreatedDate.Date;

                        // result is overwritten on each pass, so the return value reports only the
                        // last insert. With three items where the first adds no row and the third
                        // adds one, the method returns true.
                        result = (cmd.ExecuteNonQuery() == 1);

                    }
                }
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex, pProspectID);
                throw new Exception("Could not save Product Leads", ex);
            }
            return result;
        }
        public static bool DeleteProducts(int pProspect, List<ProspectProduct> pProducts)
        {
            // Forwards with an empty string as the third argument.
            return DeleteProducts(pProspect, pProducts, string.Empty);
        }
        /// <summary>
        /// Deletes the rows named by each item's own ProspectID and ProductCode; pProspect is only
        /// checked to be positive and is not part of the WHERE clause.
        /// </summary>
        public static bool DeleteProducts(int pProspect, List<ProspectProduct> pProducts, string pEmailBody)
        {
            if (pProspect <= 0)
            {
                return false;
            }

            bool result = false;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                // A null list returns false without opening the connection.
                if (pProducts != null)
                {
                    string cmdStr;
                    con.Open();
                    
                    foreach (ProspectProduct lead in pProducts)
                    {
                        //DELETE ProductLead
                        cmdStr = "DELETE FROM ProspectProducts WHERE ProspectID=" + DBCommands.SQLSetId(lead.ProspectID) + " AND ProductCode=" + DBCommands.SQLSetString(lead.ProductCode, false);
                        // As in SaveProspectProducts, the result reflects only the last DELETE:
                        // true when that statement removed exactly one row, whatever the earlier
                        // ones did.
                        result = (new OleDbCommand(cmdStr, con).ExecuteNonQuery() == 1);
                    }
                    con.Close();

                    
                }
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not delete from Product Leads", ex);
            }
            return result;
        }
    }

    //ProductLead
    [Serializable]
    public class ProductLead
    {
        /// <summary>
        /// Same row shape as ProspectProduct, but keyed by client ID and stored in ProductLeads;
        /// initialise and SaveLead neither set nor write ClientName and AgentName.
        /// </summary>
        int mClientID;
        string mProductCode;
        string mCurrencySymbol;
        decimal mAmount;
        int mAgentID;
        decimal mPurchaseAmount;
        decimal mServiceFee;
        int mCreatedUserID;
        DateTime mCreatedDate;
        string mClientName;
        string mAgentName;

        #region Properites
        public int ClientID
        {
            get { return mClientID; }
            set { mClientID = value; }
        }
        public string ProductCode
        {
            get { return mProductCode; }
            set { mProductCode = value; }
        }
        public string CurrencySymbol
        {
            get { return mCurrencySymbol; }
            set { mCurrencySymbol = value; }
        }
        public decimal Amount
        {
            get { return mAmount; }
            set { mAmount = value; }
        }
        public decimal PurchaseAmount
        {
            get { return mPurchaseAmount; }
            set { mPurchaseAmount = value; }
        }
        public decimal ServiceFee
        {
            get { return mServiceFee; }
            set { mServiceFee = value; }
        }
        public int AgentID
        {
            get { return mAgentID; }
            set { mAgentID = value; }
        }
        public int CreatedUserID
        {
            get { return mCreatedUserID; }
            set { mCreatedUserID = value; }
        }
        public DateTime CreatedDate
        {
            get { return mCreatedDate; }
            set { mCreatedDate = value; }
        }
        public string ClientName
        {
            get { return mClientName; }
            set { mClientName = value; }
        }
        public string AgentName
        {
            get { return mAgentName; }
            set { mAgentName = value; }
        }
        #endregion

        public ProductLead()
        {
            initialise();
        }

        /// <summary>
        /// Sets the same defaults as ProspectProduct.initialise: client 0, agent and creating user
        /// -1, empty strings, zero amounts and the current time.
        /// </summary>
        public void initialise()
        {
            mClientID = 0;
            mProductCode = "";
            mCurrencySymbol = "";
            mAmount = 0;
            mPurchaseAmount = 0;
            mServiceFee = 0;
            mAgentID = -1;
            mCreatedUserID = -1;
            mCreatedDate = DateTime.Now;
        }

        /// <summary>
        /// Save individual lead
        /// </summary>
        public bool SaveLead()
        {
            // Saves this lead by first flagging the client, then removing any row with the same
            // client and product code, then inserting the current values, so saving twice leaves a
            // single row. Returns false only when the insert does not report exactly one affected
            // row.
            bool valid = true;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                con.Open();

                // Each statement commits on its own, and the Clients flag is set first, so a
                // failure at the insert leaves the flag set and the old row gone.
                new OleDbCommand("UPDATE Clients SET ProductLead = " + DBCommands.SQLSetBoolean(true) + " WHERE ClientID =" + DBCommands.SQLSetId(mClientID), con).ExecuteNonQuery();

                //Remove
                new OleDbCommand("DELETE FROM ProductLeads WHERE ClientID =" + DBCommands.SQLSetId(mClientID) + " AND ProductCode =" + DBCommands.SQLSetString(mProductCode, false), con).ExecuteNonQuery();

                //INSERT ProductLead
                OleDbCommand cmd = new OleDbCommand("INSERT INTO ProductLeads (ClientID,ProductCode,CurrencySymbol,Amount,AgentID,PurchaseAmount,ServiceFee,CreatedUserID,CreatedDate) VALUES (" + DBCommands.SQLSetId(mClientID) + "," + DBCommands.SQLSetString(mProductCode, false) + "," + DBCommands.SQLSetString(mCurrencySymbol, true) + ",?," + DBCommands.SQLSetId(mAgentID) + ",?,?," + DBCommands.SQLSetId(mCreatedUserID) + ",?)", con);
                // Parameters follow the ? positions in the VALUES list: Amount, PurchaseAmount,
                // ServiceFee, CreatedDate, with AgentID written inline between the first two.
                cmd.Parameters.Add("Amount", OleDbType.Currency).Value = mAmount;
                cmd.Parameters.Add("PurchaseAmount", OleDbType.Currency).Value = mPurchaseAmount;
                cmd.Parameters.Add("ServiceFee", OleDbType.Currency).Value = mServiceFee;
                // Unlike SaveProspectProducts, this passes the full timestamp, time of day
                // included.
                cmd.Parameters.Add("CreatedDate", OleDbType.Date).Value = mCreatedDate;

                if (cmd.ExecuteNonQuery() != 1)
                {
                    valid = false;
                }

                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not save ProductLeads", ex);
            }
            return valid;
        }
    }
}
