/*
 * Holds one cash denomination (type, value, active flag) and uses SdlCache.CashDenominations as
 * the in-memory copy of the SdlCashDenominations table. Reads go through that cache:
 * GetAllCashDenominations filters it and Load looks up one entry. The static load queries the
 * table and is what refills the cache. Save writes one row with parameters and then reloads the
 * whole cache, so the cache is refreshed after every save that does not throw, whether or not a
 * row changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

using SBase;

namespace BelraBex
{
    public class SdlCashDenominations
    {
        private int mCashDenominationID;
        public int CashDenominationID
        {
            get { return mCashDenominationID; }
            set { mCashDenominationID = value; }
        }

        private int mCashDenominationType;
        public int CashDenominationType
        {
            get { return mCashDenominationType; }
            set { mCashDenominationType = value; }
        }

        private decimal mValue;
        public decimal Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        private bool mIsActive;
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public SdlCashDenominations()
        {
            initialise();
        }

        /// <summary>
        /// Resets to an unsaved, active Note with ID -1 and Value 0.0; with a zero value Save
        /// refuses the object until a positive value is set.
        /// </summary>
        public void initialise()
        {
            CashDenominationID = -1;
            CashDenominationType = (int)Enums.CashDenominationType.Note;
            Value = 0.0M;
            IsActive = true;
        }

        public static List<SdlCashDenominations> GetAllCashDenominations(bool pIncludeInActive)
        {
            // With pIncludeInActive true the cache property is returned as it is; otherwise Where
            // plus ToList builds a new list holding only active entries.
            if (pIncludeInActive)
                return SdlCache.CashDenominations;
            else
                return SdlCache.CashDenominations.Where(CD => CD.IsActive == true).ToList();
        }

        /// <summary>
        /// Searches the cache, not the table. An unknown ID returns a new default object with ID -1
        /// instead of null, and the instance this is called on is never changed.
        /// </summary>
        public SdlCashDenominations Load(int pCashDenominationID)
        {
            SdlCashDenominations cashDenomination = SdlCache.CashDenominations.FirstOrDefault(CD => CD.CashDenominationID == pCashDenominationID);

            if (cashDenomination == null)
            {
                cashDenomination = new SdlCashDenominations();
            }
            return cashDenomination;
        }

        /// <summary>
        /// pWhere is appended verbatim after the FROM clause, so it must be empty or start with a
        /// WHERE clause; Save passes string.Empty, which loads every row.
        /// </summary>
        public static List<SdlCashDenominations> load(string pWhere)
        {
            List<SdlCashDenominations> aList = new List<SdlCashDenominations>();
            try
            {
                string sql =
                "SELECT CashDenominationID,CashDenominationType,Value,IsActive" +
                " FROM SdlCashDenominations (NOLOCK) " +
                 pWhere;

                using (IDatabase dbSdlCashDenominations = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlCashDenominations.CreateCommand(sql, null);
                    using (DbDataReader dbReader = dbSdlCashDenominations.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            var cashDenomination = new SdlCashDenominations();
                            cashDenomination.mCashDenominationID = dbSdlCashDenominations.SQLGetId(dbReader, 0);
                            cashDenomination.mCashDenominationType = dbSdlCashDenominations.SQLGetId(dbReader, 1);
                            cashDenomination.mValue = dbSdlCashDenominations.SQLGetDecimal(dbReader, 2);
                            cashDenomination.mIsActive = dbSdlCashDenominations.SQLGetBoolean(dbReader, 3);
                            // Fields are written directly to the backing members, and the row is
                            // added as a shallow MemberwiseClone of the freshly built object.
                            aList.Add((SdlCashDenominations)cashDenomination.MemberwiseClone());
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Errors);
                throw new System.Exception("Could not load denominations", ex);
            }
            return aList;
        }

        public bool Save(int pActiveUser)
        {
            bool sqlSuccess = false;

            // Rejects a type or value of 0 or below before any database work; e.g. the default
            // Value of 0.0 makes Save return false.
            if (mCashDenominationType <= 0 || mValue <= 0)
            {
                return false;
            }

            try
            {
                string sql = string.Empty;
                // An ID of 0 or below means new: a sequence value is assigned first and an INSERT
                // is used; otherwise the row with that ID is updated.
                if (mCashDenominationID <= 0)
                {
                    mCashDenominationID = SdlSequence.GetNextValue("SdlCashDenominations");
                    sql = "INSERT INTO SdlCashDenominations ( CashDenominationID,CashDenominationType,Value,IsActive" +
                                ") VALUES ( @CashDenominationID ,@CashDenominationType,@Value,@IsActive )";
                }
                else
                {
                    sql = "UPDATE SdlCashDenominations SET " +
                    "CashDenominationType=@CashDenominationType" +
                    ",Value=@Value" +
                    ",IsActive=@IsActive WHERE CashDenominationID = @CashDenominationID";
                }

                using (IDatabase dbSdlCashDenominations = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlCashDenominations.CreateCommand(sql, null);
                    // All four parameters are added for both statements, since each SQL text
                    // refers to all four names.
                    dbSdlCashDenominations.AddParameter("@CashDenominationID", DbType.Int32, mCashDenominationID, ParameterDirection.Input);
                    dbSdlCashDenominations.AddParameter("@CashDenominationType", DbType.Int32, mCashDenominationType, ParameterDirection.Input);
                    dbSdlCashDenominations.AddParameter("@Value", DbType.Decimal, mValue, ParameterDirection.Input);
                    dbSdlCashDenominations.AddParameter("@IsActive", DbType.Boolean, mIsActive, ParameterDirection.Input);
                    sqlSuccess = dbSdlCashDenominations.ExecuteNonQuery() > 0;
                }

                //Activity Log
                if (sqlSuccess && mCashDenominationID > 0 && !mIsActive)
                {
                    // Only deactivation is logged: a successful save of an inactive denomination
                    // records its value and the enum name of its type. Saving an active
                    // denomination writes no activity entry.
                    SdlActivityLog.AddActivity("User removed cash denomination (" + mValue + " " + ((Enums.CashDenominationType)mCashDenominationType).ToString() + ")", Enums.ActivityCategory.System, -1, pActiveUser);
                }//End Activity Log

                // The cache is replaced by a fresh load of all rows, active and inactive, even
                // when no row changed; a failure in this reload is reported as a save failure.
                SdlCache.CashDenominations = load(string.Empty); // reload
            }
            catch (System.Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Errors);
                throw new System.Exception("Could not save denomination", ex);
            }
            return sqlSuccess;
        }
    }
}
