/*
 * Represents one row of the SdAccounts table as a mutable object, and gathers the static SQL
 * Server queries that read, count, look up and delete accounts, their contacts and their rate-name
 * links. Instance state lives in the private fields. load() fills them from one row by
 * Row_AccountID, and save() writes them back, inserting while the ID is zero or negative and then
 * keeping the generated ID so later saves update. Every query opens its own connection from
 * SdlDB.newConnection, reads columns by ordinal, and on error logs through SdlDB.WriteLog; most
 * methods then rethrow a wrapped exception, while a few swallow it and return a default. The
 * private LoadAll(channel, venue) feeds the public list loaders and the username/password lookup,
 * and GetAccountRateNames merges stored SxAccountRateNames links with unlinked channel rates and
 * synthetic custom-rate rows before SaveAccountRateNames replaces the stored set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
/*------------------------------------------------------------------------------------------------------*/
namespace LANREVO
{
    /// <summary>
    /// Marked Serializable, as are the nested AccountInfo and AccountRateNames structs. A new
    /// instance describes an unsaved account: IDs start at -1 and text fields start empty.
    /// </summary>
    [Serializable]
    public class SdlAccount
    {
        /// <summary>
        /// Row key of the account. Any value of zero or less makes save() issue an INSERT and makes
        /// load() refuse to query, and save() overwrites it with the identity the insert returns.
        /// </summary>
        private int mRow_AccountID = -1;
        private string mCompanyName = "";
        /// <summary>
        /// Integrator, channel and venue references also start at -1 and are written through
        /// SdlDB.SQLSetIdParm on save. VenueID is also the value passed to SdlDB.WriteLog when load
        /// or save fails.
        /// </summary>
        private int mIntegratorID = -1;
        private int mChannelID = -1;
        private int mVenueID = -1;
        /// <summary>
        /// Defaults to the display text for AccountType.TravelAgent. load() substitutes the same
        /// text when the Type column is NULL, so a new account and a NULL-typed one read alike.
        /// </summary>
        private string mType = SdlAccount.GetAccountTypeText(AccountType.TravelAgent);
        private string mPostalAddressCountry = "";
        private bool mTaxRegistrated = false;
        private string mTaxNumber = "";
        private string mPostalAddress = "";
        private string mPostalAddressCode = "";
        private string mPostalAddresCity = "";
        private string mPostalAddressProvince = "";
        /// <summary>
        /// Persisted in the DefaultCommissionPercentage column as a SQL real, which matches the
        /// single-precision float here.
        /// </summary>
        private float mOnlineCommissionPerc = 0f;
        private string mUserName = "";
        /// <summary>
        /// GetRow_AccountID compares this value case-sensitively against a trimmed input; the
        /// stored value itself is not trimmed.
        /// </summary>
        private string mPassword = "";
        private string mEmail = "";
        private string mCell = "";
        private string mTell = "";
        private string mFax = "";
        /// <summary>
        /// Persisted in the DepositPercentage column as a SQL real.
        /// </summary>
        private float mOnlineDepositPercentage = 0f;
        private bool mDeductFromDeposit = false;
        /// <summary>
        /// GetEresAgent uses this number to find the account within a venue, and fills it from the
        /// agent code when that method falls back to SdlEresAgents.
        /// </summary>
        private string mEresCompanyNum = "";

        //-----------------------------------------------------------
        public string Email
        {
            get { return mEmail; }
            set { mEmail = value; }
        }
        public string Cell
        {
            get { return mCell; }
            set { mCell = value; }
        }
        public string Tell
        {
            get { return mTell; }
            set { mTell = value; }
        }
        public string Fax
        {
            get { return mFax; }
            set { mFax = value; }
        }
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }
        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }
        public string PostalAddressProvince
        {
            get { return mPostalAddressProvince; }
            set { mPostalAddressProvince = value; }
        }
        public string PostalAddressCode
        {
            get { return mPostalAddressCode; }
            set { mPostalAddressCode = value; }
        }
        /// <summary>
        /// Backed by the column PostaladdressCity in every query in this class, while the property
        /// keeps the spelling PostalAddresCity.
        /// </summary>
        public string PostalAddresCity
        {
            get { return mPostalAddresCity; }
            set { mPostalAddresCity = value; }
        }
        public int Row_AccountID
        {
            set { mRow_AccountID = value; }
            get { return mRow_AccountID; }
        }
        public string CompanyName
        {
            set { mCompanyName = value; }
            get { return mCompanyName; }
        }
        public int IntegratorID
        {
            set { mIntegratorID = value; }
            get { return mIntegratorID; }
        }
        public int ChannelID
        {
            set { mChannelID = value; }
            get { return mChannelID; }
        }
        public int VenueID
        {
            set { mVenueID = value; }
            get { return mVenueID; }
        }
        /// <summary>
        /// Free text rather than the AccountType enum. load() stores whatever the column holds and
        /// GetEresAgent may copy SdlEresAgents.AgentType into it, so values outside
        /// GetAccountTypeText's five strings can appear.
        /// </summary>
        public string Type
        {
            set { mType = value; }
            get { return mType; }
        }
        public string PostalAddressCountry
        {
            set { mPostalAddressCountry = value; }
            get { return mPostalAddressCountry; }
        }
        /// <summary>
        /// Public name TaxRegistered maps to the field mTaxRegistrated and to the TaxRegistered bit
        /// column.
        /// </summary>
        public bool TaxRegistered
        {
            set { mTaxRegistrated = value; }
            get { return mTaxRegistrated; }
        }
        public string TaxNumber
        {
            set { mTaxNumber = value; }
            get { return mTaxNumber; }
        }
        public string PostalAddress
        {
            set { mPostalAddress = value; }
            get { return mPostalAddress; }
        }
        /// <summary>
        /// Exposes mOnlineCommissionPerc, which is read from and written to the
        /// DefaultCommissionPercentage column.
        /// </summary>
        public float OnlineCommissionPerc
        {
            set { mOnlineCommissionPerc = value; }
            get { return mOnlineCommissionPerc; }
        }
        public float OnlineDepositPercentage
        {
            set { mOnlineDepositPercentage = value; }
            get { return mOnlineDepositPercentage; }
        }
        public bool DeductFromDeposit
        {
            set { mDeductFromDeposit = value; }
            get { return mDeductFromDeposit; }
        }
        public string EresCompanyNum
        {
            get { return mEresCompanyNum; }
            set { mEresCompanyNum = value; }
        }
        //-----------------------------------------------------------
        public static string GetAccountTypeText(AccountType pAccountType)
        {
            // Maps each AccountType to the text stored in the Type column; for example,
            // IntTourOperator gives "Int. Tour Operator".
            switch (pAccountType)
            {
                case AccountType.TravelAgent:
                    return "Travel Agent";
                case AccountType.TourOperator:
                    return "Tour Operator";
                case AccountType.IntTourOperator:
                    return "Int. Tour Operator";
                case AccountType.CorporateCompany:
                    return "Corporate Company";
                case AccountType.InternetChannelOrWebsitePortal:
                    return "Internet Channel Or Website Portal";
                // Any enum value without its own case, including integers cast to AccountType,
                // falls back to the travel-agent text, so the method never returns null.
                default:
                    return "Travel Agent";
            }
        }
        //-----------------------------------------------------------
        public bool load(int Row_AccountID)
        {
            // An ID of zero or less cannot name a saved row, so the method returns false without
            // opening a connection and leaves every field unchanged.
            if (Row_AccountID <= 0)
            {
                return false;
            }
            bool bResult = false;
            SqlDataReader dr;
            // Created before the try so the catch block can close it when opening or reading
            // fails.
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                // The ordinal reads below, 0 to 22, follow this column order exactly.
                // LoadAll(channel, venue) uses the same list and ordinals, so adding or reordering
                // a column means renumbering the reads in both methods.
                string tempQry = "SELECT Row_AccountID,CompanyName,Type,TaxNumber,TaxRegistered,PostalAddressCountry,PostalAddressProvince,PostaladdressCity,PostalAddress,PostalAddressCode,DefaultCommissionPercentage,DeductFromDeposit,VenueID,ChannelID,IntegratorID,UserName,Password,Email,Cell,Tell,Fax,DepositPercentage,EresCompanyNum FROM SdAccounts (NOLOCK) Where Row_AccountID= " + Row_AccountID.ToString();
                sqlCon.Open();
                SqlCommand sqlCom = new SqlCommand(tempQry, sqlCon);
                dr = sqlCom.ExecuteReader();
                // Only the first row is used. When none matches, bResult stays false and every
                // field keeps its previous value, so a failed load does not reset a reused
                // instance.
                if (dr.Read())
                {
                    bResult = true;
                    mRow_AccountID = SdlDB.SQLGetId(dr, 0);
                    mCompanyName = SdlDB.SQLGetString(dr, 1);
                    // A NULL Type becomes the travel-agent text, matching the field's default.
                    mType = (dr.IsDBNull(2) ? SdlAccount.GetAccountTypeText(AccountType.TravelAgent) : dr.GetString(2));
                    mTaxNumber = SdlDB.SQLGetString(dr, 3);
                    mTaxRegistrated = (!dr.IsDBNull(4) ? dr.GetBoolean(4) : false);
                    mPostalAddressCountry = SdlDB.SQLGetString(dr, 5);
                    mPostalAddressProvince = SdlDB.SQLGetString(dr, 6);
                    mPostalAddresCity = SdlDB.SQLGetString(dr, 7);
                    mPostalAddress = SdlDB.SQLGetString(dr, 8);
                    mPostalAddressCode = SdlDB.SQLGetString(dr, 9);
                    // GetFloat expects a real column, and NULL becomes 0. The bit columns at
                    // ordinals 4 and 11 likewise become false when NULL.
                    mOnlineCommissionPerc = (dr.IsDBNull(10) ? 0f : dr.GetFloat(10));
                    mDeductFromDeposit = (!dr.IsDBNull(11) ? dr.GetBoolean(11) : false);
                    mVenueID = SdlDB.SQLGetId(dr, 12);
                    mChannelID = SdlDB.SQLGetId(dr, 13);
                    mIntegratorID = SdlDB.SQLGetId(dr, 14);
                    mUserName = SdlDB.SQLGetString(dr, 15);
                    mPassword = SdlDB.SQLGetString(dr, 16);
                    mEmail = SdlDB.SQLGetString(dr, 17);
                    mCell = SdlDB.SQLGetString(dr, 18);
                    mTell = SdlDB.SQLGetString(dr, 19);
                    mFax = SdlDB.SQLGetString(dr, 20);
                    mOnlineDepositPercentage = (dr.IsDBNull(21) ? 0f : dr.GetFloat(21));
                    mEresCompanyNum = SdlDB.SQLGetString(dr, 22);
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                // Logs against mVenueID as it stands when the error occurs: the value from before
                // the call, or one set by a partial read. It then rethrows with the requested ID
                // in the message.
                SdlDB.WriteLog(Ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load Account (" + Row_AccountID.ToString() + ")'s details...", Ex);
            }
            return bResult;
        }
        //-----------------------------------------------------------
        public bool save()
        {
            string sSql;
            SqlCommand sqlComm;
            SqlConnection sqlCon = SdlDB.newConnection();
            bool bInsert = false;
            try
            {
                // Zero or a negative ID selects INSERT, and any positive ID selects UPDATE. An
                // UPDATE of an ID with no row changes nothing and raises no error.
                if (mRow_AccountID <= 0)
                {
                    bInsert = true;
                    // OUTPUT inserted.Row_AccountID returns the new identity as a one-row result,
                    // which ExecuteScalar reads below.
                    sSql = "INSERT INTO SdAccounts (CompanyName,IntegratorID,ChannelID,VenueID,"
                        + "Type,PostalAddressCountry,TaxRegistered,TaxNumber,PostalAddress,DefaultCommissionPercentage,"
                        + "DeductFromDeposit,PostalAddressCode,PostaladdressCity,PostalAddressProvince,"
                        + "UserName,Password,Email,Cell,Tell,Fax,DepositPercentage,EresCompanyNum ) OUTPUT inserted.Row_AccountID "
                        + "VALUES (@CompanyName,@IntegratorID,@ChannelID,@VenueID,"
                        + "@Type,@PostalAddressCountry,@TaxRegistered,@TaxNumber,@PostalAddress,"
                        + "@DefaultCommissionPercentage,@DeductFromDeposit,@PostalAddressCode,"
                        + "@PostaladdressCity,@PostalAddressProvince,@UserName,@Password,"
                        + "@Email,@Cell,@Tell,@Fax,@DepositPercentage,@EresCompanyNum)";
                }
                else
                {
                    // Overwrites every listed column, so fields never set on this instance are
                    // written from their defaults.
                    sSql = "UPDATE SdAccounts SET CompanyName=@CompanyName,IntegratorID=@IntegratorID,"
                        + "ChannelID=@ChannelID,VenueID=@VenueID,Type=@Type,PostalAddressCountry=@PostalAddressCountry,"
                        + "TaxRegistered=@TaxRegistered,TaxNumber=@TaxNumber,"
                        + "PostalAddress=@PostalAddress,DefaultCommissionPercentage=@DefaultCommissionPercentage,"
                        + "DeductFromDeposit=@DeductFromDeposit,PostalAddressCode=@PostalAddressCode,"
                        + "PostaladdressCity=@PostaladdressCity,PostalAddressProvince=@PostalAddressProvince,"
                        + "UserName=@UserName,Password=@Password,Email=@Email,Cell=@Cell,Tell=@Tell,"
                        + "Fax=@Fax,DepositPercentage=@DepositPercentage,"
                        + "EresCompanyNum=@EresCompanyNum WHERE Row_AccountID=@Row_AccountID";
                }

                sqlCon.Open();
                sqlComm = new SqlCommand(sSql, sqlCon);
                // The string fields pass through SdlDB.setStringPar with the flag shown, except
                // the postal address, code, city and province, which are passed as they are.
                sqlComm.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyName, false);
                sqlComm.Parameters.Add("@IntegratorID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mIntegratorID);
                sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                sqlComm.Parameters.Add("@Type", SqlDbType.VarChar).Value = SdlDB.setStringPar(mType, true);
                sqlComm.Parameters.Add("@PostalAddressCountry", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPostalAddressCountry, true);
                sqlComm.Parameters.Add("@TaxRegistered", SqlDbType.Bit).Value = mTaxRegistrated;
                sqlComm.Parameters.Add("@TaxNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTaxNumber, true);
                sqlComm.Parameters.Add("@PostalAddress", SqlDbType.VarChar).Value = mPostalAddress;
                sqlComm.Parameters.Add("@DefaultCommissionPercentage", SqlDbType.Real).Value = mOnlineCommissionPerc;
                sqlComm.Parameters.Add("@DeductFromDeposit", SqlDbType.Bit).Value = mDeductFromDeposit;
                sqlComm.Parameters.Add("@PostalAddressCode", SqlDbType.VarChar).Value = mPostalAddressCode;
                sqlComm.Parameters.Add("@PostaladdressCity", SqlDbType.VarChar).Value = mPostalAddresCity;
                sqlComm.Parameters.Add("@PostalAddressProvince", SqlDbType.VarChar).Value = mPostalAddressProvince;
                sqlComm.Parameters.Add("@UserName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mUserName, true);
                sqlComm.Parameters.Add("@Password", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPassword, true);
                sqlComm.Parameters.Add("@Email", SqlDbType.VarChar).Value = SdlDB.setStringPar(mEmail, true);
                sqlComm.Parameters.Add("@Cell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCell, true);
                sqlComm.Parameters.Add("@Tell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTell, true);
                sqlComm.Parameters.Add("@Fax", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFax, true);
                sqlComm.Parameters.Add("@DepositPercentage", SqlDbType.Real).Value = mOnlineDepositPercentage;
                sqlComm.Parameters.Add("@Row_AccountID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRow_AccountID);
                sqlComm.Parameters.Add("@EresCompanyNum", SqlDbType.VarChar).Value = SdlDB.setStringPar(mEresCompanyNum, true);
                if (bInsert)
                {
                    // ExecuteScalar returns the OUTPUT column of the first row, and the cast needs
                    // that identity to come back as an int. Storing it makes the next save() on
                    // this instance take the UPDATE path.
                    mRow_AccountID = (int)sqlComm.ExecuteScalar();
                }
                else
                {
                    sqlComm.ExecuteNonQuery();
                }
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, mVenueID, SdlDB.LogType.System);
                // After a failed INSERT the message still carries the zero or negative ID, because
                // mRow_AccountID is assigned only once ExecuteScalar succeeds.
                throw new Exception("Error saving SdAccount ID " + mRow_AccountID.ToString(), Ex);
            }
            // Returns true whenever no exception occurs. Every failure surfaces as the wrapped
            // exception above and never as false.
            return true;
        }
        //-----------------------------------------------------------
        public static bool CheckIfAccountExists(string pAccountName, int pChannelID, int pVenueID)
        {
            // Declared outside the try so the catch block can reach it.
            SqlConnection sqlCon = null;
            int iTempIntReturn = 0;
            try
            {
                sqlCon = SdlDB.newConnection();
                string sSql = "Select Row_AccountID From SdAccounts (NOLOCK) Where CompanyName=@CompanyName";
                // Venue takes precedence over channel, and when both are zero or less the name
                // alone is matched across all accounts. Example: venue 0 and channel 12 adds " AND
                // ChannelID=@ChannelID" to the name test.
                if (pVenueID > 0)
                {
                    sSql = sSql + " AND VenueID=@VenueID";
                }
                else if (pChannelID > 0)
                {
                    sSql = sSql + " AND ChannelID=@ChannelID";
                }

                SqlCommand sqlCmd = new SqlCommand(sSql, sqlCon);
                sqlCmd.CommandType = CommandType.Text;

                sqlCon.Open();
                // The name is uppercased before comparison, so stored names in other case match
                // only if the column's collation ignores case. A null name throws inside the try
                // and comes back as the wrapped exception.
                sqlCmd.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = pAccountName.ToUpper();
                sqlCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                sqlCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;

                SqlDataReader dr = sqlCmd.ExecuteReader();
                if (dr.Read())
                {
                    // Only the first matching row counts. A NULL ID maps to -1, which the test
                    // below treats the same as no match.
                    iTempIntReturn = (dr.IsDBNull(0)) ? -1 : dr.GetInt32(0);
                }
                dr.Close();
                sqlCon.Close();

                if (iTempIntReturn > 0)
                { //-- If the Account already exists return False...this will cause the operation to be cancelled
                    return false;
                }
                return true;//-- The account was not found so return True...this will cause The add operation to proceed
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not check if the account exist...", Ex);
            }
        }
        //-----------------------------------------------------------
        public static List<SdlAccount> LoadVenueAccounts(int pVenueID)
        {
            // Returns a List of the venue's accounts in CompanyName order, through the venue
            // branch of LoadAll(channel, venue).
            return SdlAccount.LoadAll(-1, pVenueID);
        } // LoadVenueAccounts()
        //-----------------------------------------------------------
        public static SdlAccount[] LoadAll(int pChannelID)
        {
            // Takes the channel branch only, so no venue filter applies; the list becomes an array
            // in the same CompanyName order.
            List<SdlAccount> tmpAccounts = SdlAccount.LoadAll(pChannelID, -1);
            if (tmpAccounts == null)
            {
                return null;
            }
            else
            {
                return tmpAccounts.ToArray();
            }
        }
        //-----------------------------------------------------------
        public static SdlAccount[] LoadAllVenue(int pVenueID)
        {
            // Gives the same rows as LoadVenueAccounts, but as an array.
            List<SdlAccount> tmpAccounts = SdlAccount.LoadAll(-1, pVenueID);
            if (tmpAccounts == null)
            {
                return null;
            }
            else
            {
                return tmpAccounts.ToArray();
            }
        }
        //-----------------------------------------------------------
        //-07-06-2012 : To count the overall accouns for the registered venue or channel
        public static int CountAccounts(int pVenueID, int pChannelID)
        {
            string sSql;
            SqlDataReader dr = null;
            SqlConnection sqlCon = SdlDB.newConnection();
            int iTempResult = 0;
            try
            {
                // With both IDs zero or less, no WHERE clause is added and every row in SdAccounts
                // is counted.
                sSql = "SELECT COUNT(*) FROM SdAccounts";
                if (pChannelID > 0)
                {
                    //-- 20-06-2012 :- To get all accounts registered under the channel and channel's children
                    sSql = sSql + " WHERE (ChannelID = " + pChannelID.ToString() + ")";
                    // The subquery adds accounts whose ChannelID equals the CompanySourceChannelID
                    // recorded on channel pChannelID's own SdChannels row, when that value is not
                    // NULL.
                    sSql = sSql + " OR (ChannelID IN (SELECT C.CompanySourceChannelID FROM SdChannels C WHERE C.CompanySourceChannelID IS NOT NULL AND C.ChannelID = " + pChannelID.ToString() + "))";
                }
                //-----------------------------
                if (pChannelID > 0 && pVenueID > 0)
                {
                    // When both IDs are positive, the venue condition is ORed onto the channel
                    // clause, so the count covers the union. Example: channel 5 and venue 9 give
                    // "WHERE (ChannelID = 5) OR (ChannelID IN (...)) OR VenueID = 9", while venue
                    // 9 alone gives "WHERE VenueID = 9".
                    sSql = sSql + " OR VenueID = " + pVenueID.ToString();
                }
                else if (pVenueID > 0)
                {
                    sSql = sSql + " WHERE VenueID = " + pVenueID.ToString();
                }
                sqlCon.Open();
                SqlCommand sqlCom = new SqlCommand(sSql, sqlCon);
                dr = sqlCom.ExecuteReader();
                if (dr.Read())
                {
                    // COUNT(*) returns one row, and its value is read through SdlDB.SQLGetId.
                    iTempResult = SdlDB.SQLGetId(dr, 0);
                }
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load Account details...", Ex);
            }
            finally
            {
                // Runs both on success and after the catch. It closes the reader first, then the
                // connection, which the catch may already have closed.
                if (dr != null)
                {
                    dr.Close();
                }
                sqlCon.Close();
            }
            return iTempResult;
        }
        //-----------------------------------------------------------
        private static List<SdlAccount> LoadAll(int pChannelID, int pVenueID)
        {
            string sSql;
            SqlDataReader dr;
            SdlAccount oTempAccount;
            List<SdlAccount> oTempAccounts = new List<SdlAccount>();
            SqlConnection sqlCon = SdlDB.newConnection();

            try
            {
                // Uses the same column list as load(), so the ordinal reads in the loop line up
                // with those in load().
                sSql = "SELECT Row_AccountID,CompanyName,Type,TaxNumber,TaxRegistered,PostalAddressCountry,PostalAddressProvince,PostaladdressCity,PostalAddress,PostalAddressCode,DefaultCommissionPercentage,DeductFromDeposit,VenueID,ChannelID,IntegratorID,UserName,Password,Email,Cell,Tell,Fax,DepositPercentage,EresCompanyNum FROM SdAccounts";
                // A positive channel wins and the venue is ignored. The channel clause selects the
                // same accounts as the channel clause in CountAccounts.
                if (pChannelID > 0)
                {
                    //-- 20-06-2012 :- To get all accounts registered under the channel and channel's children
                    sSql = sSql + " WHERE (ChannelID = " + pChannelID.ToString() + ")";
                    sSql = sSql + " OR (ChannelID IN (SELECT C.CompanySourceChannelID FROM SdChannels C WHERE C.CompanySourceChannelID IS NOT NULL AND C.ChannelID = " + pChannelID.ToString() + "))";
                    //-----------------------------
                }
                else
                {
                    // Used whenever the channel is zero or less, even if pVenueID is also -1; in
                    // that case only rows whose VenueID is -1 match.
                    sSql = sSql + " WHERE VenueID = " + pVenueID.ToString();
                }

                // This CompanyName order is what LoadVenueAccounts, LoadAll(channel) and
                // LoadAllVenue hand back.
                sSql = sSql + " ORDER BY CompanyName";
                sqlCon.Open();
                SqlCommand sqlCom = new SqlCommand(sSql, sqlCon);
                dr = sqlCom.ExecuteReader();
                while (dr.Read())
                {
                    // Each row becomes a fresh instance, filled with the same NULL defaults as
                    // load(): travel-agent text for Type, false for the bit columns and 0 for the
                    // two percentages.
                    oTempAccount = new SdlAccount();
                    oTempAccount.mRow_AccountID = SdlDB.SQLGetId(dr, 0);
                    oTempAccount.mCompanyName = SdlDB.SQLGetString(dr, 1);
                    oTempAccount.mType = (dr.IsDBNull(2) ? SdlAccount.GetAccountTypeText(AccountType.TravelAgent) : dr.GetString(2));
                    oTempAccount.mTaxNumber = SdlDB.SQLGetString(dr, 3);
                    oTempAccount.mTaxRegistrated = (!dr.IsDBNull(4) ? dr.GetBoolean(4) : false);
                    oTempAccount.mPostalAddressCountry = SdlDB.SQLGetString(dr, 5);
                    oTempAccount.mPostalAddressProvince = SdlDB.SQLGetString(dr, 6);
                    oTempAccount.mPostalAddresCity = SdlDB.SQLGetString(dr, 7);
                    oTempAccount.mPostalAddress = SdlDB.SQLGetString(dr, 8);
                    oTempAccount.mPostalAddressCode = SdlDB.SQLGetString(dr, 9);
                    oTempAccount.mOnlineCommissionPerc = (dr.IsDBNull(10) ? 0f : dr.GetFloat(10));
                    oTempAccount.mDeductFromDeposit = (!dr.IsDBNull(11) ? dr.GetBoolean(11) : false);
                    oTempAccount.mVenueID = SdlDB.SQLGetId(dr, 12);
                    oTempAccount.mChannelID = SdlDB.SQLGetId(dr, 13);
                    oTempAccount.mIntegratorID = SdlDB.SQLGetId(dr, 14);
                    oTempAccount.mUserName = SdlDB.SQLGetString(dr, 15);
                    oTempAccount.mPassword = SdlDB.SQLGetString(dr, 16);
                    oTempAccount.mEmail = SdlDB.SQLGetString(dr, 17);
                    oTempAccount.mCell = SdlDB.SQLGetString(dr, 18);
                    oTempAccount.mTell = SdlDB.SQLGetString(dr, 19);
                    oTempAccount.mFax = SdlDB.SQLGetString(dr, 20);
                    oTempAccount.mOnlineDepositPercentage = (dr.IsDBNull(21) ? 0f : dr.GetFloat(21));
                    oTempAccount.mEresCompanyNum = SdlDB.SQLGetString(dr, 22);
                    oTempAccounts.Add(oTempAccount);
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load Account details...", Ex);
            }
            // Returns an empty list, never null, when no rows match; errors surface as the wrapped
            // exception.
            return oTempAccounts;
        }

        //-----------------------------------------------------------
        public static int GetRow_AccountID(int pChannelID, int pVenueID, string pUserName, string pPassword)
        {
            // A null user name or password throws here, before any query runs. Only the supplied
            // values are trimmed; stored values are compared as read.
            pUserName = pUserName.Trim();
            pPassword = pPassword.Trim();

            List<SdlAccount> tmpAccs = null;

            // Searches the channel's accounts first and the venue's only if none matched, so with
            // both IDs positive a channel match wins. Each branch loads whole rows and filters
            // them in memory.
            if (pChannelID > 0)
            {
                tmpAccs = SdlAccount.LoadAll(pChannelID, -1);
                if (tmpAccs != null)
                {
                    foreach (SdlAccount acc in tmpAccs)
                    {
                        // The user name matches ignoring case and the password must match
                        // including case, both through culture-aware String.Compare. The first
                        // match in CompanyName order wins.
                        if (String.Compare(acc.UserName, pUserName, true) == 0 && String.Compare(acc.Password, pPassword, false) == 0)
                        {
                            return acc.Row_AccountID;
                        }
                    }
                }
            }

            if (pVenueID > 0)
            {
                tmpAccs = SdlAccount.LoadAll(-1, pVenueID);
                if (tmpAccs == null)
                {
                    return -1;
                }
                foreach (SdlAccount acc in tmpAccs)
                {
                    if (String.Compare(acc.UserName, pUserName, true) == 0 && String.Compare(acc.Password, pPassword, false) == 0)
                    {
                        return acc.Row_AccountID;
                    }
                }
            }
            // Returns -1 when neither ID is positive or no account matched.
            return -1;
        }

        //-----------------------------------------------------------
        public static string GetAccountEmailAddress(string accountName, string accountContactName, int venueId)
        {
            string sTempEmailAddress = "";
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                SqlDataReader dr;
                string tempQry = "";
                // A null or empty contact name reads the account's own Email. Otherwise the query
                // reads the Email of the named contact under any account with that company name.
                if (string.IsNullOrEmpty(accountContactName))
                {
                    tempQry = "SELECT Email FROM SdAccounts (NOLOCK) WHERE CompanyName=@CompanyName";
                }
                else
                {
                    // Contact names are compared as FirstName, a space and LastName, with NULL
                    // parts treated as empty. A contact with no first name therefore matches only
                    // a space followed by the last name.
                    tempQry = "SELECT Email FROM SdContacts (NOLOCK) WHERE CompanyID in (SELECT Row_AccountID FROM SdAccounts (NOLOCK) WHERE CompanyName=@CompanyName) AND (ISNULL(FirstName, '') + ' ' + ISNULL(LastName, ''))=@ContactName";
                }
                // The venue filter is appended after the subquery's closing parenthesis. In the
                // contact form it therefore constrains the SdContacts row's VenueId, not the
                // account's.
                tempQry = tempQry + " AND VenueId=" + venueId.ToString();
                SqlCommand sqlComm = new SqlCommand(tempQry, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                // Null inputs are sent as empty strings, and @ContactName is supplied even for the
                // account-only query.
                sqlComm.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = accountName ?? String.Empty;
                sqlComm.Parameters.Add("@ContactName", SqlDbType.VarChar).Value = accountContactName ?? String.Empty;
                sqlCon.Open();
                dr = sqlComm.ExecuteReader();
                if (dr.Read())
                {
                    // Only the first row is read, so with several matches the result follows the
                    // order SQL Server returns. A NULL value or no row gives "".
                    sTempEmailAddress = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, venueId, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load email...", Ex);
            }
            return sTempEmailAddress;
        }

        //---------------------------------------------------------------------------------------------------
        public static string GetAccountName(int pRow_AccountID)
        {
            // Returns "" both when the ID has no row and when CompanyName is NULL.
            string sTempName = "";
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                SqlDataReader dr;
                string tempQry = "SELECT CompanyName FROM SdAccounts (NOLOCK) Where Row_AccountID=" + pRow_AccountID.ToString();
                SqlCommand sqlComm = new SqlCommand(tempQry, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                sqlCon.Open();
                dr = sqlComm.ExecuteReader();
                if (dr.Read())
                {
                    sTempName = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load name...", Ex);
            }
            return sTempName;
        }
        //---------------------------------------------------------------------------------------------------
        public static int GetAccountRateNameID(int pRow_AccountID, int pChannelID)
        {
            // Stays -1 when no rate name meets every condition of the query.
            int iTempResult = -1;
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                SqlDataReader dr;
                // Returns the account's MonthRateID only if three things hold: that ID exists in
                // SdRateNames, it belongs to the account's own venue, and the rate is either
                // linked to pChannelID through SxChannelRates or owned by that channel directly.
                string tempQry = "SELECT M.RateNameID FROM SdRateNames AS M "
                    + "WHERE M.RateNameID = (SELECT A.MonthRateID FROM SdAccounts AS A "
                    + "WHERE A.Row_AccountID=" + pRow_AccountID.ToString()
                    + ") AND M.VenueID=(SELECT A.VenueID FROM SdAccounts AS A "
                    + "WHERE A.Row_AccountID=" + pRow_AccountID.ToString() + ") "
                    + "AND ((M.RateNameID IN (SELECT RateNameID FROM SxChannelRates X (NOLOCK) WHERE X.ChannelID=" + pChannelID.ToString() + ")) OR (M.ChannelID=" + pChannelID.ToString() + "))";
                SqlCommand sqlComm = new SqlCommand(tempQry, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                sqlCon.Open();
                dr = sqlComm.ExecuteReader();
                if (dr.Read())
                {
                    iTempResult = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load MonthRateID...", Ex);
            }
            return iTempResult;
        }
        //-----------------------------------------------------------
        public struct AccContactDetails
        {
            /// <summary>
            /// Result of both GetAccountContactDetails overloads. When no row is found the fields
            /// stay null, whereas a found row with NULL columns gives empty strings.
            /// </summary>
            public string CompanyName;
            public string ContactPerson;
            public string ContactEmail;
            public string ContactTell;
        }

        [Serializable()]
        public struct AccountInfo
        {
            /// <summary>
            /// Subset of an account filled by LoadAccountInfos, with the country converted to an
            /// ID.
            /// </summary>
            public string CompanyName;
            public string TaxNumber;
            public string CellNo;
            public string TelNo;
            public string FaxNo;
            public string EmailAddress;
            public float DepositPercentage;
            public string AddressAddress;
            public string AddressCity;
            public string AddressCode;
            public string AddressProv;
            /// <summary>
            /// Country key from SlCountries, found by matching PostalAddressCountry text against
            /// SlCountries.Name.
            /// </summary>
            public int AddressCntryID;
            public string EresCompanyNum;
        }

        //-----------------------------------------------------------
        public static AccContactDetails GetAccountContactDetails(int pRow_AccountID)
        {
            // An ID of zero or less returns the default struct, with all four fields null, without
            // running a query.
            AccContactDetails tempDetails = new AccContactDetails();
            if (pRow_AccountID <= 0)
            {
                return tempDetails;
            }

            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                SqlDataReader dr;
                // Each contact value comes from its own TOP 1 subquery over SdContacts rows whose
                // CompanyID is the account. The name is FirstName + ' ' + LastName, which under
                // SQL Server's default null handling is NULL when either part is NULL, and so
                // reads back as "".
                string tempQry = "SELECT A.CompanyName,"
                    + "(SELECT TOP 1 (C.FirstName + ' ' + C.LastName) FROM SdContacts C (NOLOCK) "
                        + "WHERE C.CompanyID = A.Row_AccountID) AS ContactPerson,"
                    + "(SELECT TOP 1 C.Email FROM SdContacts C (NOLOCK) "
                        + "WHERE C.CompanyID = A.Row_AccountID) AS Email,"
                    + "(SELECT TOP 1 C.TellWork FROM SdContacts C (NOLOCK) "
                        + "WHERE C.CompanyID = A.Row_AccountID) AS Tel "
                    + "FROM SdAccounts A (NOLOCK) WHERE A.Row_AccountID=" + pRow_AccountID.ToString();
                SqlCommand sqlComm = new SqlCommand(tempQry, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                sqlCon.Open();
                dr = sqlComm.ExecuteReader();
                if (dr.Read())
                {
                    tempDetails = new AccContactDetails();
                    // Reached only when the account row exists. An account with no contacts still
                    // returns its CompanyName, with the other three fields empty.
                    tempDetails.CompanyName = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                    tempDetails.ContactPerson = (dr.IsDBNull(1) ? "" : dr.GetString(1));
                    tempDetails.ContactEmail = (dr.IsDBNull(2) ? "" : dr.GetString(2));
                    tempDetails.ContactTell = (dr.IsDBNull(3) ? "" : dr.GetString(3));
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load details...", Ex);
            }
            return tempDetails;
        }
        //-----------------------------------------------------------
        //-- This one return SdAccount with Contact's email and telephone number otherwise use this: public static AccContactDetails GetAccountContactDetails(int pRow_AccountID)
        public static AccContactDetails GetAccountContactDetails(string accountName, string accountContactName, int pVenueID, int pChannelID)
        {
            AccContactDetails tempDetails = new AccContactDetails();
            // With neither a venue nor a channel there is no scope, so the default struct with
            // null fields comes back.
            if (pVenueID <= 0 && pChannelID <= 0)
            {
                return tempDetails;
            }

            try
            {
                string sSql = string.Empty;
                // Scope rule shared by the contact subquery and the account: a row with a VenueID
                // must match the venue, and a row without one must match the channel. Venue 7 and
                // channel 3 give "((VenueID IS NOT NULL AND VenueID = 7) OR (VenueID IS NULL AND
                // ChannelID = 3))".
                sSql = "((VenueID IS NOT NULL AND VenueID = " + pVenueID.ToString() + ") OR (VenueID IS NULL AND ChannelID = " + pChannelID.ToString() + "))";
                // The account must carry the company name and own an in-scope contact whose full
                // name equals @ContactName. Email and work telephone then come from a contact of
                // that name on that account.
                string tempQry = "SELECT (SELECT TOP 1 C.Email FROM SdContacts C WITH (NOLOCK) "
                        + "WHERE (ISNULL(FirstName, '') + ' ' + ISNULL(LastName, ''))=@ContactName AND C.CompanyID = A.Row_AccountID) AS Email,"
                        + "(SELECT TOP 1 C.TellWork FROM SdContacts C WITH (NOLOCK) "
                        + "WHERE (ISNULL(FirstName, '') + ' ' + ISNULL(LastName, ''))=@ContactName AND C.CompanyID = A.Row_AccountID) AS Tel "
                    + "FROM SdAccounts A WITH (NOLOCK) WHERE CompanyName=@CompanyName AND Row_AccountID "
                        + "IN (SELECT CompanyID FROM SdContacts WITH (NOLOCK) "
                            + "WHERE (ISNULL(FirstName, '') + ' ' + ISNULL(LastName, ''))=@ContactName AND "
                            + sSql + ") AND " + sSql;

                using (SqlConnection sqlCon = SdlDB.newConnection())
                {
                    SqlCommand sqlComm = new SqlCommand(tempQry, sqlCon);
                    // A timeout of 0 lets the command wait without limit.
                    sqlComm.CommandTimeout = 0;
                    sqlComm.CommandType = CommandType.Text;
                    sqlComm.Parameters.Add("@ContactName", SqlDbType.VarChar).Value = accountContactName ?? String.Empty;
                    sqlComm.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = accountName ?? String.Empty;
                    sqlCon.Open();
                    using (SqlDataReader dr = sqlComm.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            tempDetails = new AccContactDetails();
                            // Company and contact names echo the arguments rather than database
                            // values; only email and telephone are read from the database.
                            tempDetails.CompanyName = accountName;
                            tempDetails.ContactPerson = accountContactName;
                            tempDetails.ContactEmail = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                            tempDetails.ContactTell = (dr.IsDBNull(1) ? "" : dr.GetString(1));
                        }
                        dr.Close();
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged and swallowed. Callers receive whatever the struct held,
                // usually the empty default, and cannot tell a failure from no match.
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
            }
            return tempDetails;
        }
        //-----------------------------------------------------------
        public static bool DeleteAcccount(int RowAccount_ID)
        {
            try
            {
                SqlConnection sqlCon = SdlDB.newConnection();
                // Removes only the SdAccounts row; nothing here touches SdContacts or
                // SxAccountRateNames rows that refer to the account.
                SqlCommand sqlCom = new SqlCommand("DELETE FROM SdAccounts WHERE Row_AccountID = " + RowAccount_ID.ToString(), sqlCon);
                sqlCom.CommandType = CommandType.Text;
                sqlCon.Open();
                // The affected-row count is ignored, so deleting an ID that does not exist still
                // returns true.
                sqlCom.ExecuteNonQuery();
                sqlCon.Close();
                return true;
            }
            catch (Exception Ex)
            {
                // Any error is logged and reported as false instead of being thrown.
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
                return false;
            }
        }
        //-----------------------------------------------------------
        public static int GetRow_AccountID(string CompanyName, int pChannelID)
        {
            // Passes venue -1, so the lookup always filters by channel.
            return SdlAccount.GetRow_AccountID(CompanyName, pChannelID, -1);
        }
        //-----------------------------------------------------------
        public static SdlAccount GetEresAgent(string pAgentCode, int pVenueID)
        {
            // Starts from a fresh instance with default fields. This object is returned even when
            // nothing is found or an error occurs.
            SdlAccount tmpAccount = new SdlAccount();
            try
            {
                int iTempAccountID = 0;
                using (SqlConnection sqlCon = SdlDB.newConnection())
                {
                    // Finds the account whose EresCompanyNum equals the agent code within the
                    // given venue; the first row wins.
                    using (SqlCommand sqlComm = new SqlCommand("SELECT Row_AccountID FROM SdAccounts WITH (NOLOCK) Where EresCompanyNum = @AgentCode AND VenueID=" + pVenueID.ToString(), sqlCon))
                    {
                        sqlComm.Parameters.Add("@AgentCode", SqlDbType.VarChar).Value = pAgentCode ?? String.Empty;
                        sqlCon.Open();
                        using (SqlDataReader dr = sqlComm.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                iTempAccountID = (dr.IsDBNull(0) ? -1 : dr.GetInt32(0));
                            }
                        }
                    }
                }

                if (iTempAccountID > 0)
                {
                    // load() fills the instance. If it throws, the catch below logs the error and
                    // the partly filled instance is returned.
                    tmpAccount.load(iTempAccountID);
                }

                // Falls back to SdlEresAgents when no account was loaded, or when the loaded one
                // lacks a company name or type. Type can be empty only when the stored column
                // holds an empty string, since NULL and the default both give the travel-agent
                // text.
                if (tmpAccount.Row_AccountID <= 0 || String.IsNullOrEmpty(tmpAccount.CompanyName) || String.IsNullOrEmpty(tmpAccount.Type))
                {
                    using (SqlConnection sqlCon = SdlDB.newConnection())
                    {
                        using (SqlCommand sqlComm = new SqlCommand("SELECT AgentName, AgentType FROM SdlEresAgents WITH (NOLOCK) Where AgentCode = @AgentCode", sqlCon))
                        {
                            sqlComm.Parameters.Add("@AgentCode", SqlDbType.VarChar).Value = pAgentCode ?? String.Empty;
                            sqlCon.Open();
                            using (SqlDataReader dr = sqlComm.ExecuteReader())
                            {
                                if (dr.Read())
                                {
                                    tmpAccount.CompanyName = (dr.IsDBNull(0) ? String.Empty : dr.GetString(0));
                                    tmpAccount.Type = (dr.IsDBNull(1) ? String.Empty : dr.GetString(1));
                                    // The agent data overwrite name, type and agent number only.
                                    // When no account was found, Row_AccountID stays -1, so a
                                    // later save() on this instance inserts a new account.
                                    tmpAccount.EresCompanyNum = pAgentCode;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged, not thrown; the caller gets the instance in whatever state it
                // had reached.
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
            }
            return tmpAccount;
        }
        //-----------------------------------------------------------
        public static int GetRow_AccountID(string CompanyName, int pChannelID, int pVenueID)
        {
            // Starts at 0, so this overload returns 0 when no row matches and -1 only for a NULL
            // ID. The username lookup overload instead returns -1 for no match.
            int iTempResult = 0;
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                SqlDataReader dr;
                string sSql = "";

                // A positive venue wins. Otherwise the channel is used as given, even if it is
                // zero or less.
                if (pVenueID > 0)
                {
                    sSql = "SELECT Row_AccountID FROM SdAccounts WITH (NOLOCK) Where CompanyName = @CompanyName AND VenueID=" + pVenueID.ToString();
                }
                else
                {
                    sSql = "SELECT Row_AccountID FROM SdAccounts WITH (NOLOCK) Where CompanyName = @CompanyName AND ChannelID=" + pChannelID.ToString();
                }

                SqlCommand sqlComm = new SqlCommand(sSql, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                sqlComm.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = CompanyName ?? String.Empty;
                sqlCon.Open();
                dr = sqlComm.ExecuteReader();
                if (dr.Read())
                {
                    iTempResult = (dr.IsDBNull(0) ? -1 : dr.GetInt32(0));
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdAccounts : Error in Account table, could not load AccountID...", Ex);
            }
            return iTempResult;
        }
        //-----------------------------------------------------------
        public static int GetAccountContactRowContactID(int pAccountID, string pNameAndSurname)
        {
            // Stays -1 when no contact matches.
            int iTempResult = -1;
            SqlConnection sqlCon;
            SqlCommand sqlComm;
            sqlCon = SdlDB.newConnection();
            // A contact under the account matches in one of two ways. Either it has both names and
            // "FirstName LastName" equals the input exactly, or it has no first name and its
            // LastName equals the trimmed input. For example " Lee " trims to "Lee" and matches a
            // contact with NULL FirstName and LastName "Lee".
            sqlComm = new SqlCommand("Select Row_ContactID From SdContacts " +
                    "WHERE ((LastName IS NOT NULL) AND (FirstName IS NOT NULL) AND (FirstName + ' ' + LastName = @NameAndSurname) " +
                        "AND (CompanyID = " + pAccountID.ToString() + ")) " +
                    "OR ((LastName IS NOT NULL) AND (FirstName IS NULL) AND (LastName = @LastName) AND (CompanyID = " + pAccountID.ToString() + "))", sqlCon);
            sqlComm.CommandType = CommandType.Text;
            // Parameters are set before the try, so a null pNameAndSurname throws from Trim
            // without being logged or wrapped.
            sqlComm.Parameters.Add("@NameAndSurname", SqlDbType.VarChar).Value = pNameAndSurname;
            sqlComm.Parameters.Add("@LastName", SqlDbType.VarChar).Value = pNameAndSurname.Trim();
            try
            {
                sqlCon.Open();
                SqlDataReader dTempResault = sqlComm.ExecuteReader();
                if (dTempResault.Read())
                {
                    iTempResult = (dTempResault.IsDBNull(0) ? -1 : dTempResault.GetInt32(0));
                }
                dTempResault.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlContact : Error in Contacts table, could not get Row Contact ID...", Ex);
            }
            return iTempResult;
        }
        //-----------------------------------------------------------
        public static List<AccountRateNames> GetAccountRateNamesForReser(int pRow_AccountID, int pChannelID, int pVenueID)
        {
            // Returns null, not an empty list, when any of the three IDs is zero or less.
            if (pRow_AccountID <= 0 || pChannelID <= 0 || pVenueID <= 0)
            {
                return null;
            }
            List<AccountRateNames> tmpARateNames = new List<AccountRateNames>();
            AccountRateNames tmpARateName = new AccountRateNames();
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                // Reads the account's stored links for exactly this channel and venue. A positive
                // Row_RateNameID pulls RateNameID and Name from SdRateNames; otherwise the link is
                // a custom rate named 'Custom Rate'.
                string sSql = "Select sx.Row_RateNameID,"
                + "CASE WHEN (sx.Row_RateNameID > 0) THEN (SELECT r.RateNameID FROM SdRateNames r WHERE r.Row_RateNameID = sx.Row_RateNameID) ELSE -1 END,"
                    + "CASE WHEN (sx.Row_RateNameID > 0) THEN (SELECT r.Name FROM SdRateNames as r WHERE r.Row_RateNameID = sx.Row_RateNameID) ELSE 'Custom Rate' END,"
                    + "sx.VenueID,sx.ChannelID,(SELECT v.Name FROM SdVenues as v WHERE v.VenueID = sx.VenueID),sx.IsDefault,sx.CommPerc,sx.DepositPerc "
                    + "FROM SxAccountRateNames as sx WHERE sx.Row_AccountID=" + pRow_AccountID.ToString()
                    + " AND sx.ChannelID=" + pChannelID.ToString() + " AND sx.VenueID=" + pVenueID.ToString();

                SqlCommand sqlComm = new SqlCommand(sSql, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                sqlCon.Open();

                SqlDataReader dr = sqlComm.ExecuteReader();
                while (dr.Read())
                {
                    tmpARateName = new AccountRateNames();
                    tmpARateName.Row_RateNameID = SdlDB.SQLGetId(dr, 0);
                    tmpARateName.RateNameID = SdlDB.SQLGetId(dr, 1); //-- -1 means the Rate is a custom rate
                    tmpARateName.RateName = SdlDB.SQLGetString(dr, 2);
                    tmpARateName.VenueID = SdlDB.SQLGetId(dr, 3);
                    tmpARateName.ChannelID = SdlDB.SQLGetId(dr, 4);
                    tmpARateName.VenueName = SdlDB.SQLGetString(dr, 5);
                    // IsDefault, CommPerc and DepositPerc are read without NULL checks, so a NULL
                    // in any of them throws and surfaces as the wrapped exception. GetDouble also
                    // requires the two percentage columns to be SQL float.
                    tmpARateName.IsDefault = dr.GetBoolean(6);
                    tmpARateName.CommPerc = dr.GetDouble(7);
                    tmpARateName.DepositPerc = dr.GetDouble(8);
                    // Every stored link is reported as authorised.
                    tmpARateName.IsAuthorised = true;
                    tmpARateNames.Add(tmpARateName);
                }
                dr.Close();
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlContact : Error in Contacts table, could not get Row Contact ID...", Ex);
            }
            // The list is sorted by RateName with culture-aware String.CompareTo after the
            // connection is closed.
            tmpARateNames.Sort(delegate(AccountRateNames s1, AccountRateNames s2) { return s1.RateName.CompareTo(s2.RateName); });
            return tmpARateNames;
        }
        //-----------------------------------------------------------
        public static List<AccountRateNames> GetAccountRateNames(int pRow_AccountID, int pChannelID, int pVenueID, bool pIsLiteChannel)
        {
            if (pRow_AccountID <= 0 || pChannelID <= 0 || pVenueID <= 0)
            {
                return null;
            }
            List<AccountRateNames> tmpARateNames = new List<AccountRateNames>();
            AccountRateNames tmpARateName = new AccountRateNames();
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                // First pass reads the links already stored for the account. On a lite channel
                // both channel and venue must match; otherwise every venue of the channel is
                // included. Custom links (-1) are always kept, and other links only when their
                // rate name is active.
                string sSql = "Select sx.Row_RateNameID,"
                    + "CASE WHEN (sx.Row_RateNameID > 0) THEN (SELECT r.RateNameID FROM SdRateNames r WHERE r.Row_RateNameID = sx.Row_RateNameID) ELSE -1 END,"
                    + "CASE WHEN (sx.Row_RateNameID > 0) THEN (SELECT r.Name FROM SdRateNames as r WHERE r.Row_RateNameID = sx.Row_RateNameID) ELSE 'Custom Rate' END,"
                    + "sx.VenueID,sx.ChannelID,(SELECT v.Name FROM SdVenues as v WHERE v.VenueID = sx.VenueID),sx.IsDefault,sx.CommPerc,sx.DepositPerc "
                    + "FROM SxAccountRateNames as sx WHERE sx.Row_AccountID=" + pRow_AccountID.ToString()
                    + " AND " + (pIsLiteChannel ? "(sx.ChannelID=" + pChannelID.ToString() + " AND sx.VenueID=" + pVenueID.ToString() + ")" : "sx.ChannelID=" + pChannelID.ToString())
                    + " AND (sx.Row_RateNameID = -1 OR sx.Row_RateNameID IN (SELECT Row_RateNameID FROM SdRateNames (NOLOCK) WHERE SdRateNames.IsActive=" + SdlDB.SQLBoolean(true) + "))"
                    + " ORDER BY sx.VenueID";

                SqlCommand sqlComm = new SqlCommand(sSql, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                sqlCon.Open();
                SqlDataReader dr = sqlComm.ExecuteReader();
                while (dr.Read())
                {
                    tmpARateName = new AccountRateNames();
                    tmpARateName.Row_RateNameID = SdlDB.SQLGetId(dr, 0);
                    tmpARateName.RateNameID = SdlDB.SQLGetId(dr, 1); //-- -1 means the Rate is a custom rate
                    tmpARateName.RateName = SdlDB.SQLGetString(dr, 2);
                    tmpARateName.VenueID = SdlDB.SQLGetId(dr, 3);
                    tmpARateName.ChannelID = SdlDB.SQLGetId(dr, 4);
                    tmpARateName.VenueName = SdlDB.SQLGetString(dr, 5);
                    tmpARateName.IsDefault = dr.GetBoolean(6);
                    tmpARateName.CommPerc = dr.GetDouble(7);
                    tmpARateName.DepositPerc = dr.GetDouble(8);
                    tmpARateName.IsAuthorised = true;
                    tmpARateNames.Add(tmpARateName);
                }
                // The reader must be closed before the second command runs on the same open
                // connection. Without multiple active result sets enabled, the connection rejects
                // a second open reader.
                dr.Close();

                // Second pass reads active rate names the channel offers, either listed in
                // SxChannelRates or owned by the channel, at a venue linked to the channel in
                // SdVenueChannels. It excludes any rate name the account already links under any
                // channel. A lite channel also restricts both the channel link and the rate to
                // pVenueID.
                sSql = "Select r.Row_RateNameID,r.RateNameID,r.Name,r.VenueID,r.ChannelID,"
                    + "(SELECT v.Name FROM SdVenues as v WHERE v.VenueID = r.VenueID) "
                    + "FROM SdRateNames as r WHERE  "
                    + "((r.RateNameID IN (SELECT RateNameID FROM SxChannelRates X (NOLOCK) "
                        + "WHERE X.ChannelID=" + pChannelID.ToString() + (pIsLiteChannel ? " AND X.VenueID=" + pVenueID.ToString() : "") + ")) OR (r.ChannelID=" + pChannelID.ToString() + "))"
                    + (pIsLiteChannel ? "AND r.VenueID=" + pVenueID.ToString() : "") + " AND r.IsActive=" + SdlDB.SQLBoolean(true) + " AND r.Row_RateNameID NOT IN (SELECT sx.Row_RateNameID FROM SxAccountRateNames as sx "
                    + "WHERE sx.Row_AccountID=" + pRow_AccountID.ToString()
                    + ") AND r.VenueID IN (SELECT VenueID FROM SdVenueChannels V (NOLOCK) WHERE v.ChannelID=" + pChannelID.ToString() + ") ORDER BY r.VenueID";

                sqlComm = new SqlCommand(sSql, sqlCon);
                sqlComm.CommandType = CommandType.Text;
                dr = sqlComm.ExecuteReader();
                while (dr.Read())
                {
                    tmpARateName = new AccountRateNames();
                    tmpARateName.Row_RateNameID = SdlDB.SQLGetId(dr, 0);
                    tmpARateName.RateNameID = SdlDB.SQLGetId(dr, 1);
                    tmpARateName.RateName = SdlDB.SQLGetString(dr, 2);
                    tmpARateName.VenueID = SdlDB.SQLGetId(dr, 3);
                    tmpARateName.ChannelID = SdlDB.SQLGetId(dr, 4);
                    tmpARateName.VenueName = SdlDB.SQLGetString(dr, 5);
                    // These rows are offers rather than stored links. They carry no default flag,
                    // zero percentages and IsAuthorised false, which sets them apart from the
                    // first-pass rows.
                    tmpARateName.IsDefault = false;
                    tmpARateName.CommPerc = 0;
                    tmpARateName.DepositPerc = 0;
                    tmpARateName.IsAuthorised = false;
                    tmpARateNames.Add(tmpARateName);
                }
                dr.Close();
                // The remaining work happens in memory, so the connection is closed here.
                sqlCon.Close();

                //-- 20-09-2012 :- Include CUSTOM Rates
                object[] tmpVenuIDCustRate = new object[2];
                // Collects a venue ID and name pair for each venue that has rows but no
                // custom-rate row yet.
                List<Array> tmpListVenuIDCustRate = new List<Array>();
                int iVenueID = -1;
                string sVenueName = "";
                Boolean bCustRate = false;
                foreach (AccountRateNames tmpAcctRateName in tmpARateNames)
                {
                    // A new group starts whenever the venue differs from the previous row's. Each
                    // pass is ordered by VenueID, but the two passes are concatenated, so the same
                    // venue can start a group twice.
                    if (iVenueID != tmpAcctRateName.VenueID)
                    {
                        iVenueID = tmpAcctRateName.VenueID;
                        sVenueName = tmpAcctRateName.VenueName;
                        bCustRate = false;
                        // Scans the whole list, both passes, for a row at this venue with
                        // Row_RateNameID -1.
                        foreach (AccountRateNames tmpAcctRateName2 in tmpARateNames)
                        {
                            if (tmpAcctRateName2.VenueID == iVenueID && tmpAcctRateName2.Row_RateNameID == -1)
                            {
                                bCustRate = true; break;
                            }
                        }
                        tmpVenuIDCustRate = new object[2];
                        tmpVenuIDCustRate[0] = iVenueID;
                        tmpVenuIDCustRate[1] = sVenueName;
                        // The Exists test stops a venue that reappears in the second pass from
                        // being queued twice. Example: stored rows at venue 4 (one of them custom)
                        // and venue 9, then offers at 4 and 9. Venue 4 is skipped and 9 is queued;
                        // the second 4 is skipped again and the second 9 fails Exists, leaving one
                        // custom row, for venue 9.
                        if (!bCustRate && !tmpListVenuIDCustRate.Exists(delegate(Array a) { return Convert.ToInt32(a.GetValue(0)) == iVenueID; }))
                        {
                            tmpListVenuIDCustRate.Add(tmpVenuIDCustRate);
                        }
                    }
                }
                // Custom rows are appended only after the scan, because adding to tmpARateNames
                // while it is being enumerated would throw.
                foreach (object[] CusVenueName in tmpListVenuIDCustRate)
                {
                    tmpARateName = new AccountRateNames();
                    tmpARateName.Row_RateNameID = -1;
                    tmpARateName.RateNameID = -1; //-- -1 means the Rate is a custom rate
                    tmpARateName.RateName = "Custom Rate";
                    tmpARateName.VenueID = Convert.ToInt32(CusVenueName[0]);
                    tmpARateName.ChannelID = pChannelID;
                    tmpARateName.VenueName = Convert.ToString(CusVenueName[1]);
                    // The synthetic custom row is marked default and authorised, has zero
                    // percentages, and takes pChannelID as its ChannelID.
                    tmpARateName.IsDefault = true;
                    tmpARateName.CommPerc = 0;
                    tmpARateName.DepositPerc = 0;
                    tmpARateName.IsAuthorised = true;
                    tmpARateNames.Add(tmpARateName);
                }
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlContact : Error in Contacts table, could not get Row Contact ID...", Ex);
            }
            // On a lite channel the list ends ordered by RateName. Otherwise it is sorted again by
            // VenueName, which becomes the final order.
            tmpARateNames.Sort(delegate(AccountRateNames s1, AccountRateNames s2) { return s1.RateName.CompareTo(s2.RateName); });
            if (!pIsLiteChannel)
            {
                tmpARateNames.Sort(delegate(AccountRateNames s1, AccountRateNames s2) { return s1.VenueName.CompareTo(s2.VenueName); });
            }
            return tmpARateNames;
        }
        //-----------------------------------------------------------
        public static List<AccountInfo> LoadAccountInfos(int pVenueID, int pChannelID, string pBookedByName, string pPayByName)
        {
            List<AccountInfo> tmpAccountInfos = new List<AccountInfo>();
            // Returns an empty list, not null, when neither name is given or neither scope ID is
            // positive.
            if ((String.IsNullOrEmpty(pBookedByName) && String.IsNullOrEmpty(pPayByName)) || (pVenueID <= 0 && pChannelID <= 0))
            {
                return tmpAccountInfos;
            }
            try
            {
                using (SqlConnection sqlCon = SdlDB.newConnection())
                {
                    string sSql = string.Empty;
                    // Builds the contents of the IN list from the names via SdlDB.setString. When
                    // both names are given and differ, they are joined with " , "; equal names or
                    // a single name give one entry.
                    if (!String.IsNullOrEmpty(pBookedByName))
                    {
                        sSql = SdlDB.setString(pBookedByName, false);
                    }
                    if (!String.IsNullOrEmpty(pPayByName))
                    {
                        if (!String.IsNullOrEmpty(pBookedByName))
                        {
                            if (pBookedByName != pPayByName)
                            {
                                sSql += " , " + SdlDB.setString(pPayByName, false);
                            }
                        }
                        else
                        {
                            sSql = SdlDB.setString(pPayByName, false);
                        }
                    }

                    // Scope uses the same venue-or-channel rule as the name-based
                    // GetAccountContactDetails. Every in-scope account whose name is in the list
                    // is returned, so one name can yield several rows.
                    string tempQry = "SELECT CompanyName,TaxNumber,(SELECT CountryID FROM SlCountries (NOLOCK) WHERE SlCountries.Name = SdAccounts.PostalAddressCountry),"
                        + "PostalAddressProvince,PostaladdressCity,PostalAddress,PostalAddressCode,"
                        + "Email,Cell,Tell,Fax,DepositPercentage,EresCompanyNum FROM SdAccounts (NOLOCK) "
                        + "WHERE CompanyName in ( " + sSql + " ) "
                        + "AND ((VenueID IS NOT NULL AND VenueID = " + pVenueID.ToString() + ") OR (VenueID IS NULL AND ChannelID = " + pChannelID.ToString() + "))";


                    sqlCon.Open();
                    using (SqlCommand sqlCom = new SqlCommand(tempQry, sqlCon))
                    {
                        using (SqlDataReader dr = sqlCom.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                AccountInfo tempInfo = new AccountInfo();
                                tempInfo.CompanyName = SdlDB.SQLGetString(dr, 0);
                                tempInfo.TaxNumber = SdlDB.SQLGetString(dr, 1);
                                // The country subquery gives NULL when PostalAddressCountry
                                // matches no SlCountries name, and it must return at most one row
                                // or the whole query fails.
                                tempInfo.AddressCntryID = SdlDB.SQLGetId(dr, 2);
                                tempInfo.AddressProv = SdlDB.SQLGetString(dr, 3);
                                tempInfo.AddressCity = SdlDB.SQLGetString(dr, 4);
                                tempInfo.AddressAddress = SdlDB.SQLGetString(dr, 5);
                                tempInfo.AddressCode = SdlDB.SQLGetString(dr, 6);
                                tempInfo.EmailAddress = SdlDB.SQLGetString(dr, 7);
                                tempInfo.CellNo = SdlDB.SQLGetString(dr, 8);
                                tempInfo.TelNo = SdlDB.SQLGetString(dr, 9);
                                tempInfo.FaxNo = SdlDB.SQLGetString(dr, 10);
                                // The deposit percentage is read as a SQL real, and NULL becomes
                                // 0.
                                tempInfo.DepositPercentage = (dr.IsDBNull(11) ? 0f : dr.GetFloat(11));
                                tempInfo.EresCompanyNum = SdlDB.SQLGetString(dr, 12);
                                tmpAccountInfos.Add(tempInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // The error is logged and rethrown wrapped; by then the using blocks have disposed
                // the reader, command and connection.
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error Loading AccountInfos)", Ex);
            }
            return tmpAccountInfos;
        }
        //-----------------------------------------------------------
        public static bool SaveAccountRateNames(List<AccountRateNames> pAccRateNames, int pChannelID, int pVenueID, bool pIsLiteChannel, int pRow_AccountID)
        {
            string sSql;
            SqlConnection sqlCon = SdlDB.newConnection();
            try
            {
                // Replaces the account's stored links in scope by first deleting them. On a lite
                // channel only the given channel and venue are cleared; otherwise the links across
                // all of the channel's venues are removed.
                sSql = "DELETE FROM SxAccountRateNames WHERE " + (pIsLiteChannel ? "(SxAccountRateNames.ChannelID=" + pChannelID.ToString() + " AND SxAccountRateNames.VenueID=" + pVenueID.ToString() + ")" : "SxAccountRateNames.ChannelID=" + pChannelID.ToString()) + " AND SxAccountRateNames.Row_AccountID=" + pRow_AccountID.ToString();
                sqlCon.Open();
                SqlCommand sqlComm = new SqlCommand(sSql, sqlCon);
                sqlComm.ExecuteNonQuery();
                // A null or empty list only clears the scope, leaving the account with no links
                // there.
                if (pAccRateNames != null && pAccRateNames.Count > 0)
                {
                    sSql = "INSERT INTO SxAccountRateNames (Row_AccountID, Row_RateNameID, IsDefault, CommPerc, DepositPerc, VenueID, ChannelID) VALUES (@Row_AccountID, @Row_RateNameID, @IsDefault, @CommPerc, @DepositPerc, @VenueID, @ChannelID)";
                    foreach (AccountRateNames tmpAAccountRN in pAccRateNames)
                    {
                        // Each item is inserted with its own command on the same connection. The
                        // delete and the inserts are separate statements outside any transaction,
                        // so an error partway leaves the delete and the earlier inserts in place.
                        sqlComm = new SqlCommand(sSql, sqlCon);
                        sqlComm.Parameters.Add("@Row_AccountID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRow_AccountID);
                        // Custom rates are stored with Row_RateNameID -1, which the readers map
                        // back to 'Custom Rate'. Every item is inserted whatever its IsAuthorised
                        // value.
                        sqlComm.Parameters.Add("@Row_RateNameID", SqlDbType.Int).Value = tmpAAccountRN.Row_RateNameID;
                        sqlComm.Parameters.Add("@IsDefault", SqlDbType.Bit).Value = tmpAAccountRN.IsDefault;
                        sqlComm.Parameters.Add("@CommPerc", SqlDbType.Float).Value = tmpAAccountRN.CommPerc;
                        sqlComm.Parameters.Add("@DepositPerc", SqlDbType.Float).Value = tmpAAccountRN.DepositPerc;
                        sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(tmpAAccountRN.VenueID);
                        // ChannelID comes from the parameter, not the item, while VenueID comes
                        // from each item.
                        sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                        sqlComm.ExecuteNonQuery();
                    }
                }
                sqlCon.Close();
            }
            catch (Exception Ex)
            {
                sqlCon.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SxAccountRateNames", Ex);
            }
            // Returns true on completion; failures are thrown, not returned.
            return true;
        }
        //----------------------------------------------------------
        [Serializable()]
        public struct AccountRateNames
        {
            /// <summary>
            /// One rate-name option for an account, produced by both rate readers and consumed by
            /// SaveAccountRateNames.
            /// </summary>
            public int ChannelID;
            public int VenueID;
            public string VenueName;
            /// <summary>
            /// The SdRateNames row key, or -1 for a custom rate; this is the value
            /// SaveAccountRateNames stores.
            /// </summary>
            public int Row_RateNameID;
            public int RateNameID;
            public string RateName;
            public bool IsDefault;
            public double CommPerc;
            public double DepositPerc;
            /// <summary>
            /// True for stored links and synthetic custom rows, and false for rate names the
            /// channel offers that the account has not linked.
            /// </summary>
            public bool IsAuthorised;
        }
    }
}
