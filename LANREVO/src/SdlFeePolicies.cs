/*
 * Maps rows of the SdlFeePolicies table to objects and back. Each row is identified by venue, code
 * and channel property. load fills the current instance from the row with a given code, and
 * loadAll builds one object per row for a venue and channel property. save and delete write or
 * remove the row matching the instance's own VenueID, Code and ChannelPropertyID. Every method
 * opens its own connection through SdlDB and logs any database error with SdlDB.WriteLog before
 * rethrowing it wrapped in a new Exception. A channel property id of zero or less is matched with
 * IS NULL in every query that filters on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// One fee policy row. The -1 defaults for venue and code mark an instance that has not been
    /// loaded or assigned, and save and delete reject it until both are positive.
    /// </summary>
    [Serializable()]
    public class SdlFeePolicies
    {
        private int mVenueID = -1;
        private int mCode = -1;
        private string mName = string.Empty;
        private string mChargeFrequency = string.Empty;
        private string mType = string.Empty;
        private string mCondition = string.Empty;
        /// <summary>
        /// Defaults to 0 and is bound by save as a decimal parameter without any conversion.
        /// </summary>
        private decimal mAmount;
        private string mPolicyType = string.Empty;
        private string mCoverage = string.Empty;
        private string mReserve = string.Empty;

        /// <summary>
        /// Zero or less means the policy is tied to no channel property. save turns such a value
        /// into -1, and the filters then use ChannelPropertyID IS NULL.
        /// </summary>
        public int ChannelPropertyID { get; set; }
        public string AmountType { get; set; }
        public string Unit { get; set; }

        //**********************************************************************************

        #region Basic Get and Set Methods

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int Code
        {
            get { return mCode; }
            set { mCode = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string ChargeFrequency
        {
            get { return mChargeFrequency; }
            set { mChargeFrequency = value; }
        }

        public string Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public string Condition
        {
            get { return mCondition; }
            set { mCondition = value; }
        }

        public decimal Amount
        {
            get { return mAmount; }
            set { mAmount = value; }
        }

        public string PolicyType
        {
            get { return mPolicyType; }
            set { mPolicyType = value; }
        }

        public string Coverage
        {
            get { return mCoverage; }
            set { mCoverage = value; }
        }

        public string Reserve
        {
            get { return mReserve; }
            set { mReserve = value; }
        }

        #endregion Basic Get and Set Methods

        //**********************************************************************************

        #region Load Methods

        public bool load(int pCode)
        {
            // A code of zero or less never reaches the database. The instance is left unchanged
            // and false is returned.
            if (pCode <= 0)
            {
                return false;
            }

            bool result = false;

            try
            {
                // Only Code filters this query, so venue and channel property are taken from the
                // row rather than checked. The column order here fixes the reader indexes 0 to 12
                // used below.
                string sql = "SELECT VenueID,Code,Name,ChargeFrequency,Type,Condition,Amount,PolicyType,Coverage,Reserve,ChannelPropertyID,AmountType,Unit FROM "
                            + "SdlFeePolicies (NOLOCK) WHERE Code=" + pCode.ToString();
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        using (SqlDataReader rd = cmd.ExecuteReader())
                        {
                            // If no row matches, every field keeps its previous value and the
                            // method returns false.
                            if (rd.Read())
                            {
                                mVenueID = SdlDB.SQLGetId(rd, 0);
                                Code = SdlDB.SQLGetId(rd, 1);
                                Name = SdlDB.SQLGetString(rd, 2);
                                ChargeFrequency = SdlDB.SQLGetString(rd, 3);
                                Type = SdlDB.SQLGetString(rd, 4);
                                Condition = SdlDB.SQLGetString(rd, 5);
                                Amount = SdlDB.SQLGetDecimal(rd, 6);
                                PolicyType = SdlDB.SQLGetString(rd, 7);
                                Coverage = SdlDB.SQLGetString(rd, 8);
                                Reserve = SdlDB.SQLGetString(rd, 9);
                                ChannelPropertyID = SdlDB.SQLGetId(rd, 10);
                                AmountType = SdlDB.SQLGetString(rd, 11);
                                Unit = SdlDB.SQLGetString(rd, 12);
                                result = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The caught exception is kept as InnerException. Callers therefore get a throw
                // rather than false when the database fails.
                throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not load Fee Policy", ex);
            }
            return result;
        }

        //**********************************************************************************

        public static List<SdlFeePolicies> loadAll(int pVenueID, int pChannelPropertyID)
        {
            // A non-positive venue returns null rather than an empty list, so callers can tell an
            // invalid venue apart from a venue with no policies.
            if (pVenueID <= 0)
            {
                return null;
            }
            List<SdlFeePolicies> policies = new List<SdlFeePolicies>();

            try
            {
                string sql = "SELECT VenueID,Code,Name,ChargeFrequency,Type,Condition,Amount,PolicyType,Coverage,Reserve,ChannelPropertyID,AmountType,Unit FROM SdlFeePolicies (NOLOCK) "
                            + "Where VenueID = " + pVenueID.ToString();
                // Example: loadAll(12, 0) ends with Where VenueID = 12 AND ChannelPropertyID IS
                // NULL, and loadAll(12, 7) ends with AND ChannelPropertyID=7. Venue-wide policies
                // and property-specific ones are therefore never returned by the same call.
                sql = sql + " AND ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        using (SqlDataReader rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                SdlFeePolicies policy = new SdlFeePolicies();
                                policy.VenueID = SdlDB.SQLGetId(rd, 0);
                                policy.Code = SdlDB.SQLGetId(rd, 1);
                                policy.Name = SdlDB.SQLGetString(rd, 2);
                                policy.ChargeFrequency = SdlDB.SQLGetString(rd, 3);
                                if (policy.ChargeFrequency == "?") policy.ChargeFrequency = string.Empty; // Old Not null field data but no value.
                                policy.Type = SdlDB.SQLGetString(rd, 4);
                                if (policy.Type == "?") policy.Type = string.Empty; // Old Not null field data but no value.
                                policy.Condition = SdlDB.SQLGetString(rd, 5);
                                if (policy.Condition == "?") policy.Condition = string.Empty; // Old Not null field data but no value.
                                policy.Amount = SdlDB.SQLGetDecimal(rd, 6);
                                policy.PolicyType = SdlDB.SQLGetString(rd, 7);
                                if (policy.PolicyType == "?") policy.PolicyType = string.Empty; // Old Not null field data but no value.
                                policy.Coverage = SdlDB.SQLGetString(rd, 8);
                                if (policy.Coverage == "?") policy.Coverage = string.Empty; // Old Not null field data but no value.
                                policy.Reserve = SdlDB.SQLGetString(rd, 9);
                                if (policy.Reserve == "?") policy.Reserve = string.Empty; // Old Not null field data but no value.
                                policy.ChannelPropertyID = SdlDB.SQLGetId(rd, 10);
                                policy.AmountType = SdlDB.SQLGetString(rd, 11);
                                policy.Unit = SdlDB.SQLGetString(rd, 12);
                                // Each row becomes a new object. A query with no rows yields an
                                // empty list, not null.
                                policies.Add(policy);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not load Fee Policies", ex);
            }

            return policies;
        }

        #endregion Load Methods

        //**********************************************************************************

        #region Saving and Deleting

        public bool save()
        {
            // Venue, code and a non-empty name are all required. Without them nothing is written
            // and false is returned.
            if (mVenueID <= 0 || mCode <= 0 || string.IsNullOrEmpty(mName))
            {
                return false;
            }
            // An empty Type is stored as inclusive. The field itself is changed, so the instance
            // keeps that value after saving.
            if (string.IsNullOrEmpty(mType))
            {
                mType = "inclusive";
            }

            // Normalises any non-positive id to -1 on the instance. The filters built below then
            // take the IS NULL branch, as they do for every value of zero or less.
            if (ChannelPropertyID <= 0) ChannelPropertyID = -1;
            bool result = false;
            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    string selectwhere = "WHERE VenueID=" + mVenueID.ToString() + " AND Code=" + mCode.ToString();
                    selectwhere = selectwhere + " AND ChannelPropertyID" + (ChannelPropertyID > 0 ? "=" + ChannelPropertyID.ToString() : " IS NULL");
                    string sql;
                    // Insert or update is chosen by counting rows with the same venue, code and
                    // channel property, and a zero count means a new row. The count and the write
                    // are separate statements on one connection.
                    if (SdlDB.countRows("SdlFeePolicies", selectwhere, conn) <= 0)
                    {
                        sql = "INSERT INTO SdlFeePolicies "
                            + "( VenueID,Code,Name,ChargeFrequency,Type,Condition,Amount,PolicyType,Coverage,Reserve,ChannelPropertyID,AmountType,Unit ) "
                            + "VALUES "
                            + "( @VenueID,@Code,@Name,@ChargeFrequency,@Type,@Condition,@Amount,@PolicyType,@Coverage,@Reserve,@ChannelPropertyID,@AmountType,@Unit)";
                    }
                    else
                    {
                        // The update repeats the same three-part match. ChannelPropertyID is also
                        // set from its parameter, so it keeps the value that was used to find the
                        // row.
                        sql = "UPDATE SdlFeePolicies SET Name=@Name,ChargeFrequency=@ChargeFrequency,Type=@Type,Condition=@Condition,Amount=@Amount,PolicyType=@PolicyType,Coverage=@Coverage,Reserve=@Reserve,"
                            + "ChannelPropertyID=@ChannelPropertyID,AmountType=@AmountType,Unit=@Unit WHERE Code=@Code AND VenueID=@VenueID";
                        sql = sql + " AND ChannelPropertyID" + (ChannelPropertyID > 0 ? "=" + ChannelPropertyID.ToString() : " IS NULL");
                    }

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        // Both statements use the same thirteen parameter names, so one set of Add
                        // calls serves insert and update alike. ChargeFrequency is the only string
                        // passed to setStringPar with true.
                        cmd.Parameters.Add("@Code", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCode);
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                        cmd.Parameters.Add("@Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(mName, false);
                        cmd.Parameters.Add("@Type", SqlDbType.VarChar).Value = SdlDB.setStringPar(mType, false);
                        cmd.Parameters.Add("@ChargeFrequency", SqlDbType.VarChar).Value = SdlDB.setStringPar(mChargeFrequency, true);
                        cmd.Parameters.Add("@Condition", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCondition, false);
                        cmd.Parameters.Add("@Amount", SqlDbType.Decimal).Value = mAmount;
                        cmd.Parameters.Add("@PolicyType", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mPolicyType, false);
                        cmd.Parameters.Add("@Coverage", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mCoverage, false);
                        cmd.Parameters.Add("@Reserve", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mReserve, false);
                        cmd.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelPropertyID);
                        cmd.Parameters.Add("@AmountType", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AmountType, false);
                        cmd.Parameters.Add("@Unit", SqlDbType.NVarChar).Value = SdlDB.setStringPar(Unit, false);

                        // True when at least one row was inserted or updated. An update that
                        // matches nothing returns false.
                        result = (cmd.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not save FeePolicy", ex);
            }
            return result;
        }

        public bool delete()
        {
            // Uses the same key as save, except that Name is not needed.
            if (mVenueID <= 0 || mCode <= 0)
            {
                return false;
            }
            bool result = false;
            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    string selectwhere = "WHERE VenueID=" + mVenueID.ToString() + " AND Code=" + mCode.ToString();
                    selectwhere = selectwhere + " AND ChannelPropertyID" + (ChannelPropertyID > 0 ? "=" + ChannelPropertyID.ToString() : " IS NULL");
                    // A row that is already gone counts as success, so deleting the same policy
                    // twice returns true both times.
                    if (SdlDB.countRows("SdlFeePolicies", selectwhere, conn) <= 0)
                    {
                        return true; // It doesn't exist anymore
                    }
                    string sql = "DELETE FROM SdlFeePolicies  WHERE Code=@Code AND VenueID=@VenueID";
                    // Code and venue are bound as parameters while the channel property part is
                    // written into the text. This matches the filter used for the count above.
                    sql = sql + " AND ChannelPropertyID" + (ChannelPropertyID > 0 ? "=" + ChannelPropertyID.ToString() : " IS NULL");

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@Code", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCode);
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);

                        // Can only be false if no row matches by the time the delete runs, even
                        // though the count found one.
                        result = (cmd.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not save FeePolicy", ex);
            }

            return result;
        }

        #endregion Saving and Deleting
    }
}
