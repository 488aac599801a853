/*
 * Manages the agent rates held against one account in the SdlAgentRates table. An instance built
 * with a positive account ID loads that account's rows into a list. InsertRate and RemoveRate then
 * change only that list, and Save replaces the account's rows by deleting them all and inserting
 * each list entry with a new ID. Static helpers read or delete single values directly in the
 * table. FixAgentRates adds zero-commission rates for account and rate pairs that reservations use
 * but the table lacks. GetAccountRatesList and SaveAccountRatesList give a per-rate view across
 * accounts and write it back through the same load, edit and save cycle.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
    public class SdhAccountRates
    {
        /// <summary>
        /// One row of the per-rate view built by GetAccountRatesList. IsSelected tells whether the
        /// account already carries the requested rate.
        /// </summary>
        public struct AccountRateVals
        {
            public bool IsSelected;
            public int AccountID;
            public string AccountName;
            public bool CommDeducted;
            public double Commission;
        }
        // Properties
        private int mAccountID = -1;
        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }
        /// <summary>
        /// Null until a load or InsertRate creates it, and RemoveRate can set it back to null.
        /// AgentRates returns this same list reference, so changes made through the property affect
        /// what Save writes.
        /// </summary>
        private List<AccountRatesInfo> mAccountRates;
        public List<AccountRatesInfo> AgentRates
        {
            get { return mAccountRates; }
            set { mAccountRates = value; }
        }
        // Methods
        public SdhAccountRates(int pAccountID)
        {
            // Load from the database
            if (pAccountID > 0)
                loadAll(pAccountID);
        }
        /// <summary>
        /// Leaves AccountID at -1 and the list null. AccountID must be set to a positive value
        /// before Save will write anything.
        /// </summary>
        public SdhAccountRates()
        {
        }
        /// <summary>
        /// Sets mAccountID and replaces the list even when no rows come back, so a positive ID
        /// always leaves a non-null list. Returns true only when at least one rate was found.
        /// </summary>
        private bool loadAll(int pAccountID)
        {
            string strSQL;

            // Check the account ID
            if (pAccountID <= 0)
                return false;
            // Load all the Agent Rates from the database for the specified AccountID
            mAccountRates = new System.Collections.Generic.List<AccountRatesInfo>();
            mAccountID = pAccountID;
            try
            {
                // The correlated subquery fills column 6 with the rate's name from SdlRateNames.
                strSQL = "SELECT AgentRateID,AccountID,RateNameID,CommDeducted,Commission,IsDefaultRate,(SELECT Name FROM SdlRateNames WHERE RateNameID=SdlAgentRates.RateNameID) FROM SdlAgentRates (NOLOCK) WHERE AccountID=" + pAccountID.ToString();
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    using(DbDataReader rsData = conn.ExecuteReader())
                    {
                        while (rsData.Read())
                        {
                            AccountRatesInfo mAccountRateInfo = new AccountRatesInfo();
                            mAccountRateInfo.mAgentRateID = rsData.GetInt32(0);
                            mAccountRateInfo.mAccountID = rsData.GetInt32(1);
                            mAccountRateInfo.mRateNameID = rsData.GetInt32(2);
                            mAccountRateInfo.mCommDeducted = rsData.GetBoolean(3);
                            // Commission is read as a single-precision float and widened to
                            // double, so it carries only float precision.
                            mAccountRateInfo.mCommission = Convert.ToDouble(rsData.GetFloat(4));
                            mAccountRateInfo.mIsDefaultRate = rsData.GetBoolean(5);
                            mAccountRateInfo.mName = conn.SQLGetString(rsData, 6);
                            mAccountRates.Add(mAccountRateInfo);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception("Could not load the Agent's Rate Info for AccountID=" + pAccountID.ToString(), e);
            }
            // Save the results and return
            return (mAccountRates.Count > 0);
        }
        /// <summary>
        /// Returns true when at least one row was removed and false when the account had none. The
        /// ID is not range-checked.
        /// </summary>
        public static bool DeleteAllRatesFromAccount(int pAccountID)
        {
            bool retValue = false;
            // Build the SQL to delete all the Agent Rates
            try
            {
                string strSQL = "DELETE FROM SdlAgentRates WHERE AccountID=" + pAccountID.ToString();
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    retValue = (conn.ExecuteNonQuery() > 0);
                }
            }
            catch(Exception e)
            {
                throw new Exception("Error deleting Rates for AccountID" + pAccountID.ToString(), e);
            }
            // Delete 
            return retValue;
        }
        /// <summary>
        /// Same pattern as above, but clears one rate from every account at once.
        /// </summary>
        public static bool DeleteRateFromAllAccounts(int pRateNameID)
        {
            bool retValue = false;
            // Build the SQL to delete all the Agent Rates
            try
            {
                string strSQL = "DELETE FROM SdlAgentRates WHERE RateNameID=" + pRateNameID.ToString();
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    retValue = (conn.ExecuteNonQuery() > 0);
                }
            }
            catch(Exception e)
            {
                throw new Exception("Error deleting Rates for RateNameID" + pRateNameID.ToString(), e);
            }
            // Delete 
            return retValue;
        }
        /// <summary>
        /// Nothing is touched in the database when mAccountID is not positive. Otherwise all of the
        /// account's rows are deleted first. A null or empty list therefore leaves the account with
        /// no rates and returns false.
        /// </summary>
        public bool Save()
        {
            bool retValue = false;
            if (mAccountID <= 0)
                return false;
            try
            {
                int i;
                // Delete all the rates first
                string strSQL = "DELETE FROM SdlAgentRates WHERE AccountID=" + mAccountID.ToString();
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Run this SQL
                    conn.CreateCommand(strSQL);
                    // The number of deleted rows is not checked; an account with no prior rows
                    // simply inserts.
                    conn.ExecuteNonQuery();
                    // Now insert each agent rate back into the db
                    if (mAccountRates != null)
                    {
                        for (i = 0; i < mAccountRates.Count; i++)
                        {
                            // Every entry gets a new AgentRateID on each save. The INSERT uses the
                            // instance's mAccountID rather than the entry's own account ID, and
                            // formats Commission with the invariant culture so 12.5 is written as
                            // 12.5 and not 12,5.
                            AccountRatesInfo mAccountRateInfo = mAccountRates[i];
                            // Assign a new ID
                            mAccountRateInfo.mAgentRateID = SdlSequence.GetNextValue("SdlAgentRates");
                            // Build the SQL statement
                            strSQL = "INSERT INTO SdlAgentRates ( AgentRateID,AccountID,RateNameID,CommDeducted,Commission,IsDefaultRate) VALUES (" + mAccountRateInfo.mAgentRateID.ToString() + "," + mAccountID.ToString() + "," + mAccountRateInfo.mRateNameID.ToString() + "," + DatabaseHandler.SQLBoolean(mAccountRateInfo.mCommDeducted) + "," + mAccountRateInfo.mCommission.ToString(CultureInfo.InvariantCulture) + "," + DatabaseHandler.SQLBoolean(mAccountRateInfo.mIsDefaultRate) + ")";
                            // Run the SQL
                            conn.CreateCommand(strSQL);
                            // Overwritten on each pass, so the return value reflects only the last
                            // insert.
                            retValue = (conn.ExecuteNonQuery() > 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error saving Rates for AccountID" + mAccountID.ToString(), e);
            }
            return retValue;
        }
        /// <summary>
        /// Rejects rate IDs of zero or less. If the rate is already in the list, only CommDeducted
        /// and Commission are replaced, and its AgentRateID, IsDefaultRate and name are kept. For
        /// example, inserting rate 7 with commission 10 into a list already holding rate 7 at 5
        /// gives a single entry at 10.
        /// </summary>
        public bool InsertRate(AccountRatesInfo pRateInfo)
        {
            //Check inputs and return false if anything is wrong
            if (pRateInfo.mRateNameID <= 0)
                return false;

            // Add the agent rate
            if (mAccountRates == null || mAccountRates.Count <= 0)
            {
                // Initialize the array and add the record
                mAccountRates = new List<AccountRatesInfo>();
                mAccountRates.Add(pRateInfo);
            }
            else
            {
                // Check if this one already exists
                for (int i = 0; i < mAccountRates.Count; i++)
                {
                    if (mAccountRates[i].mRateNameID == pRateInfo.mRateNameID)
                    {
                        AccountRatesInfo mAccountRateInfo = mAccountRates[i];
                        mAccountRateInfo.mCommDeducted = pRateInfo.mCommDeducted;
                        mAccountRateInfo.mCommission = pRateInfo.mCommission;
                        // The changed copy is stored back at index i, so the list holds the new
                        // values.
                        mAccountRates[i] = mAccountRateInfo;
                        return true;
                    }
                }
                // This is a new record, so add it to the end
                mAccountRates.Add(pRateInfo);
            }
            return true;
        }
        /// <summary>
        /// Returns true when the rate was found and removed; an empty list, or one whose only
        /// entry is that rate, is cleared to null and gives true.
        /// </summary>
        public bool RemoveRate(int pRateNameID)
        {
            int i;
            bool retValue = false;
            if (mAccountRates == null)
                return false;
            // After this the list is null, which makes a later Save delete all the account's rows
            // and insert none.
            if (mAccountRates.Count == 0 || (mAccountRates.Count == 1 && mAccountRates[0].mRateNameID == pRateNameID))
            {
                mAccountRates = null;
                return true;
            }
            // Copy all data except rate to delete into a new array and then save it to mAccountRates
            System.Collections.Generic.List<AccountRatesInfo> mAccountRatesNew = new System.Collections.Generic.List<AccountRatesInfo>();
            // Removes every entry with that rate, duplicates included. For example, rates [5, 7,
            // 5] with 5 removed become [7] and give true. A list with no match is left as it was
            // and gives false.
            for (i = 0; i < mAccountRates.Count; i++)
            {
                if (mAccountRates[i].mRateNameID != pRateNameID)
                    mAccountRatesNew.Add(mAccountRates[i]);
                else
                    retValue = true;
            }
            if(retValue)            
                mAccountRates = mAccountRatesNew;
            return retValue;
        }
        /// <summary>
        /// Gives 0.0 for non-positive IDs, for a missing row or for a NULL value. If several rows
        /// match, ExecuteScalar uses the first row returned.
        /// </summary>
        public static double GetCommPercentage(int pAccountID, int pRateNameID)
        {
            double retValue = 0.0;
            if (pAccountID <= 0)
                return retValue;
            if (pRateNameID <= 0)
                return retValue;
            // Setup the SQL Statement and get the value
            object objTemp = null;
            try
            {
                string strSQL = "SELECT Commission FROM SdlAgentRates WHERE AccountID=" + pAccountID.ToString() + " AND RateNameID=" + pRateNameID.ToString();
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    objTemp = conn.ExecuteScalar();
                    if (objTemp != DBNull.Value && objTemp != null)
                        retValue = System.Convert.ToDouble(objTemp);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get the commission percentage", e);
            }
            return retValue;
        }
        /// <summary>
        /// Follows the same rules as GetCommPercentage, with false as the fallback value.
        /// </summary>
        public static bool GetCommDeducted(int pAccountID, int pRateNameID)
        {
            bool retValue = false;
            object objTemp = null;
            if (pAccountID <= 0)
                return retValue;
            if (pRateNameID <= 0)
                return retValue;
            // Setup the SQL Statement and get the value
            try
            {
                string strSQL = "SELECT CommDeducted FROM SdlAgentRates WHERE AccountID=" + pAccountID.ToString() + " AND RateNameID=" + pRateNameID.ToString();
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    objTemp = conn.ExecuteScalar();
                    if (objTemp != DBNull.Value && objTemp != null)
                        retValue = System.Convert.ToBoolean(objTemp);
                }
            }
            catch(Exception e)
            {
                throw new Exception("Could not get the commission deducted value", e);
            }
            return retValue;
        }

        /// <summary>
        /// Order matters here. Reservations with no rate first get the venue's default rate, so the
        /// second query, which skips NULL rate IDs, can then pick them up. GROUP BY yields each
        /// account and rate pair once, and each pair is handed to doFix while the reader is still
        /// open.
        /// </summary>
        public static void FixAgentRates()
        {
            string strSQL;

            // Fix Reservations where rate name has been lost
            try
            {
                using(IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    strSQL = "UPDATE SdReservations SET RateNameID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.DefaultRateNameID) + " WHERE RateNameID IS NULL";
                    conn.CreateCommand(strSQL);
                    conn.ExecuteNonQuery();
            
                    // Build database query for account rates that do not exist in agent rates
                    strSQL = "SELECT RateNameID,Other_AccountID FROM SdReservations WHERE (RateNameID NOT IN (SELECT RateNameID FROM SdlAgentRates WHERE AccountID = SdReservations.Other_AccountID)) AND (Other_AccountID IS NOT NULL) AND (RateNameID IS NOT NULL) GROUP BY RateNameID,Other_AccountID";
                    conn.CreateCommand(strSQL);
                    using(DbDataReader rsData = conn.ExecuteReader())
                    {
                        while (rsData.Read())
                        {
                            doFix(rsData.GetInt32(0), rsData.GetInt32(1));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not fix the Agent Rates", e);
            }            
        }

        /// <summary>
        /// Each call loads the account's current rates, adds this rate with zero commission and no
        /// deduction, and saves. That rewrites every row for the account with new IDs. If the
        /// account ID is not positive, Save writes nothing.
        /// </summary>
        private static void doFix(int rateNameID, int accountID)
        {
            AccountRatesInfo mAccountRate = new AccountRatesInfo();
            mAccountRate.mAgentRateID = -1;
            mAccountRate.mAccountID = accountID;
            mAccountRate.mRateNameID = rateNameID;
            mAccountRate.mCommDeducted = false;
            mAccountRate.mIsDefaultRate = false;
            mAccountRate.mCommission = 0.0;
            mAccountRate.mName = "";

            SdhAccountRates mAccountRates = new SdhAccountRates(accountID);

            mAccountRates.AccountID = accountID;
            mAccountRates.InsertRate(mAccountRate);
            mAccountRates.Save();
        }
        /// <summary>
        /// Returns false when the list is null or empty.
        /// </summary>
        public bool RateOnAccount(int rateNameID)
        {
            bool retValue = false;
            if (mAccountRates != null)
            {
                foreach (AccountRatesInfo mRateInfo in mAccountRates)
                {
                    if(mRateInfo.mRateNameID == rateNameID)
                    {
                        retValue = true;
                        break;
                    }
                }
            }
            
            return retValue;
        }

        /// <summary>
        /// Filters the list in memory only; nothing reaches the database unless Save is called
        /// afterwards. Each continue skips the later checks once an entry has been removed.
        /// </summary>
        public void DoOwnWebsiteRateChecks()
        {
            if (mAccountRates.Count > 0)
            {
                for (int i = 0; i < mAccountRates.Count; i++)
                {
                    // This check, like the two checks below, is passed mRateNameID.
                    if (SdhRateNames.IsChargeMonthlyRate(mAccountRates[i].mRateNameID))
                    {
                        // Decrementing i keeps the loop on the entry that shifted into this slot.
                        // For example, with [A, B], removing A sets i to -1 and the loop then
                        // checks B at index 0.
                        mAccountRates.RemoveAt(i--);
                        continue;
                    }
                    // A package rate stays only when IsValidChannelPackage, called with true,
                    // accepts it.
                    if (SdhRateNames.IsPackage(mAccountRates[i].mRateNameID) && !SdhRateNames.IsValidChannelPackage(mAccountRates[i].mRateNameID, true))
                    {
                        mAccountRates.RemoveAt(i--);
                        continue;
                    }
                    if (SdhRateNames.IsConfOnlyRate(mAccountRates[i].mRateNameID))
                        mAccountRates.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// SdlCache.Accounts only gates the call; the data comes from the database. The list covers
        /// every active account with AccountTypeID of 2 or more, ordered by name. The LEFT JOIN is
        /// limited to the requested rate, so accounts without it still appear, with IsSelected
        /// false.
        /// </summary>
        public static List<AccountRateVals> GetAccountRatesList(int pRateNameID)
        {
            string strSQL = string.Empty;
            System.Collections.Generic.List<AccountRateVals> mAccountRates = new System.Collections.Generic.List<AccountRateVals>();
            AccountRateVals mAccountRateVals = new AccountRateVals();

            // Check Constants
            if (SdlCache.Accounts == null)
                return new System.Collections.Generic.List<AccountRateVals>();

            try
            {
                using (IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Get the account rates
                    strSQL = "SELECT  A.AccountID, A.Name, "
                            + "CAST((CASE WHEN AR.RateNameID=" + pRateNameID.ToString() + " THEN " + DatabaseHandler.SQLBoolean(true) + " ELSE " + DatabaseHandler.SQLBoolean(false) + " END) "
                            + "AS BIT) AS IsSelected, "
                            + "AR.CommDeducted, AR.Commission "
                            + "FROM SdAccounts A "
                            + "LEFT JOIN SdlAgentRates AR ON AR.AccountID=A.AccountID AND AR.RateNameID=" + pRateNameID.ToString() + " "
                            + "WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " "
                            + "AND AccountTypeID >= " + 2.ToString() + " "
                            + "ORDER BY A.Name";

                    conn.CreateCommand(strSQL);
                    using (DbDataReader rsData = conn.ExecuteReader())
                    {
                        if (rsData != null && rsData.HasRows)
                        {
                            while (rsData.Read())
                            {
                                mAccountRateVals = new AccountRateVals();
                                mAccountRateVals.AccountID = conn.SQLGetId(rsData, 0);
                                mAccountRateVals.AccountName = conn.SQLGetString(rsData, 1).Trim();
                                mAccountRateVals.IsSelected = conn.SQLGetBoolean(rsData, 2);
                                mAccountRateVals.CommDeducted = conn.SQLGetBoolean(rsData, 3);
                                mAccountRateVals.Commission = Utils.SQLGetDouble(rsData[4]);
                                mAccountRates.Add(mAccountRateVals);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than thrown, so the caller receives whatever rows were
                // read before the failure, possibly none.
                Utils.WriteLog(ex, Utils.LogType.DATABASE);
            }
            return mAccountRates;
        }
        /// <summary>
        /// Returns silently when the rate ID is not positive or the list is null or empty. Each
        /// account is loaded, edited and saved on its own, so every listed account has all of its
        /// rate rows rewritten, even when nothing changed.
        /// </summary>
        public static void SaveAccountRatesList(System.Collections.Generic.List<AccountRateVals> pAccountRates, int pRateNameID, int pActiveUserID)
        {
            // Validate inputs
            if (pRateNameID <= 0)
                return;
            if (pAccountRates == null || pAccountRates.Count <= 0)
                return;

            // Loop through each account
            AccountRatesInfo mAccountRatesInfo = new AccountRatesInfo();
            foreach (AccountRateVals mAccountRateVals in pAccountRates)
            {
                SdhAccountRates mAccountRates = new SdhAccountRates(mAccountRateVals.AccountID);
                if (mAccountRates != null)
                {
                    if (mAccountRateVals.IsSelected)
                    {
                        // A selected account that already has this rate keeps its old
                        // IsDefaultRate, because InsertRate updates only the commission fields.
                        mAccountRatesInfo = new AccountRatesInfo();
                        mAccountRatesInfo.mAgentRateID = -1;
                        mAccountRatesInfo.mIsDefaultRate = false;
                        mAccountRatesInfo.mAccountID = mAccountRateVals.AccountID;
                        mAccountRatesInfo.mRateNameID = pRateNameID;
                        mAccountRatesInfo.mCommDeducted = mAccountRateVals.CommDeducted;
                        mAccountRatesInfo.mCommission = mAccountRateVals.Commission;
                        mAccountRates.InsertRate(mAccountRatesInfo);
                    }
                    else
                    {
                        // The result is ignored, and Save runs either way. If the account had only
                        // this rate, the list becomes null and Save leaves the account with no
                        // rows.
                        mAccountRates.RemoveRate(pRateNameID);
                    }
                    mAccountRates.Save();
                }
            }
        }
    }
}
