/*
 * Loads expense types and discount reasons from the database. SdlExpenseTypes.LoadAll reads the
 * SdlExpenseTypes table into a list, and Save stores that list in SdlCache.ExpenseTypes. The
 * static ID lookups then scan the cached list instead of querying the database, so they see only
 * what the last load put there. SdlExpenseType holds one row. Its Save builds an INSERT for a new
 * type (ID zero or less, taking the next ID from SdlSequence) or an UPDATE for an existing one,
 * then replaces the cache with a fresh LoadAll result. LoadAll can also flag, for each type,
 * whether matching transactions exist under export cut-off filters chosen by the active venue's
 * accounting system.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Data.SqlTypes;
using System.Data.Common;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;

namespace BelraBex
{
    /// <summary>
    /// Static helpers over the cached expense types and the discount-reason table; the
    /// parameterless constructor holds no state.
    /// </summary>
    public class SdlExpenseTypes
    {
        public SdlExpenseTypes() { }

        /// <summary>
        /// Returns true without touching the cache or the database; the cache is refreshed by
        /// assigning LoadAll's result to SdlCache.ExpenseTypes, as Save does.
        /// </summary>
        public static bool Reload()
        {
            return true;
        }

        /// <summary>
        /// Scans the cached list and returns the first entry whose ExpenseTypeID matches. It
        /// returns null when the cache is null, when the ID is zero or negative (so the -1
        /// unassigned ID never matches), or when nothing matches.
        /// </summary>
        public static SdlExpenseType GetExpenseType(int pExpenseID)
        {
            if (SdlCache.ExpenseTypes != null && pExpenseID > 0)
            {
                foreach (SdlExpenseType pExpense in SdlCache.ExpenseTypes)
                {
                    if (pExpenseID == pExpense.ExpenseTypeID)
                        return pExpense;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetExpenseType but yields the Name; an empty string covers both an unknown
        /// ID and an unloaded cache, so callers cannot tell the two apart.
        /// </summary>
        public static string GetExpenseTypeName(int pExpenseID)
        {
            if (SdlCache.ExpenseTypes != null && pExpenseID > 0)
            {
                foreach (SdlExpenseType pExpense in SdlCache.ExpenseTypes)
                {
                    if (pExpenseID == pExpense.ExpenseTypeID)
                        return pExpense.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the cached Description, which LoadAll already turned from NULL into an empty
        /// string, so an empty result means either no description or no match.
        /// </summary>
        public static string GetExpenseTypeDescription(int pExpenseID)
        {
            if (SdlCache.ExpenseTypes != null && pExpenseID > 0)
            {
                foreach (SdlExpenseType pExpense in SdlCache.ExpenseTypes)
                {
                    if (pExpenseID == pExpense.ExpenseTypeID)
                        return pExpense.Description;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns false for a missing cache, a non-positive ID or an unknown ID, so an unknown
        /// type is treated as not taxable.
        /// </summary>
        public static bool GetExpenseTypeIsTaxable(int pExpenseID)
        {
            if (SdlCache.ExpenseTypes != null && pExpenseID > 0)
            {
                foreach (SdlExpenseType pExpense in SdlCache.ExpenseTypes)
                {
                    if (pExpenseID == pExpense.ExpenseTypeID)
                        return pExpense.IsTaxable;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads discount reasons
        /// </summary> 
        /// <returns>List of discount reasons</returns>  
        public static List<DiscountReasons> loadDiscountReasons(bool pInclInActive)
        {
            string mSelect;
            List<DiscountReasons> ret = new List<DiscountReasons>();
            DiscountReasons reason;

            // When pInclInActive is false the query adds WHERE IsActive= 1, so only active reasons
            // come back; there is no ORDER BY, so rows arrive in whatever order the database
            // returns them.
            try
            {
                // build SQL 
                mSelect = "SELECT DiscountReasonID, DiscountReason FROM SdlDiscountReasons" +
                                    (pInclInActive ? "" : " WHERE IsActive= 1");

                //create command and reader
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(mSelect, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        //collect results
                        while (reader.Read())
                        {
                            // A fresh DiscountReasons is created for every row so entries already
                            // added to the list are not overwritten.
                            reason = new DiscountReasons();
                            reason.ID = db.SQLGetId(reader, 0);
                            // The reason text is trimmed of surrounding whitespace before it is
                            // stored.
                            reason.Reason = reader.GetString(1).Trim();

                            ret.Add(reason);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, from connecting through reading, is rethrown as a new Exception
                // with the original kept as InnerException; the partly filled list is discarded.
                throw new Exception("Could not load all the Expense Types", e);
            }
            return ret;
        }

        /// <summary>
        /// Builds a new list of the cached types whose IsActive is true, keeping the cache's order.
        /// It expects SdlCache.ExpenseTypes to be loaded, because a null cache makes the foreach
        /// throw a NullReferenceException.
        /// </summary>
        public static List<SdlExpenseType> getActiveExpenseTypes()
        {
            List<SdlExpenseType> pReturn = new List<SdlExpenseType>();
            foreach (SdlExpenseType pType in SdlCache.ExpenseTypes)
            {
                if (pType.IsActive)
                    pReturn.Add(pType);
            }
            return pReturn;
        }

        /// <summary>
        /// Loads all the expense types on the database into a list
        /// </summary> 
        /// <returns>List of all expense types on the database</returns>  
        public static List<SdlExpenseType> LoadAll(bool pCheckTransExist = false)
        {
            string mSelect;
            List<SdlExpenseType> ret = new List<SdlExpenseType>();

            try
            {
                // For the Pastel, PastelPartnerSage and None accounting systems this flag drops
                // the ID cut-off clauses below, so any transaction with the relevant ID set can
                // count; for other systems only IDs past the last exported batch count.
                bool excludeOldTransWithSalesReconId = SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel
                                                    || SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.PastelPartnerSage
                                                    || SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.None;

                // filter1 matches transactions tied to a sales recon, provided no month end and no
                // accounting export has an exported row. With the cut-off, SalesReconID must be at
                // least the highest exported recon ID plus one: last exported 7 gives >= 8. With
                // none exported, NULL + 1 is NULL, so ISNULL yields -2.
                string filter1 = "(SdTransactions.SalesReconID IS NOT NULL"
                                    + (excludeOldTransWithSalesReconId ? "" : " AND SdTransactions.SalesReconID >= ISNULL((SELECT TOP 1 D.SalesReconID FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY D.SalesReconID DESC) + 1,-2)")
                                    + " AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0)"
                                    + " AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";


                // filter2 applies the same pattern to month ends. MonthEndID must exceed the
                // highest exported MonthEndID, or 0 when none is exported, and neither sales
                // recons nor accounting exports may have any exported row.
                string filter2 = "(SdTransactions.MonthEndID IS NOT NULL"
                                    + (excludeOldTransWithSalesReconId ? "" : " AND SdTransactions.MonthEndID > ISNULL((SELECT TOP 1 M.MonthEndID FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY M.MonthEndID DESC),0)")
                                    + " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0)"
                                    + " AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // filter3 applies the pattern to Pastel_ExportID against the highest exported
                // AccountingExportID, and requires that no sales recon and no month end has been
                // exported. Each filter needs the other two tables to have no exported rows, so
                // once any two of the three have exports, no filter can match.
                string filter3 = "(SdTransactions.Pastel_ExportID IS NOT NULL"
                                    + (excludeOldTransWithSalesReconId ? "" : " AND SdTransactions.Pastel_ExportID > ISNULL((SELECT TOP 1 A.AccountingExportID FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY A.AccountingExportID DESC),0)")
                                    + " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0)"
                                    + " AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // build Sql to load types associated with a transaction type
                mSelect = "SELECT " +
                                " SdlExpenseTypes.ExpenseTypeID," +
                                "SdlExpenseTypes.Name," +
                                "SdlExpenseTypes.Description," +
                                "SdlExpenseTypes.IsCredit," +
                                "SdlExpenseTypes.IsTaxable," +
                                "SdlExpenseTypes.ShowRefund," +
                                "SdlExpenseTypes.IsActive," +
                                "SdlExpenseTypes.RepByEffDate," +
                                "SdlExpenseTypes.DisplayForStockVariance," +
                                "SdlExpenseTypes.TaxID" +
                                    (pCheckTransExist ? ",CASE WHEN EXISTS (SELECT 1 FROM SdTransactions WITH (NOLOCK) WHERE ((" + filter3 + ") OR (" + filter1 + ") OR (" + filter2 + ")) AND SdTransactions.ExpenseTypeID=SdlExpenseTypes.ExpenseTypeID) THEN 'TRUE' ELSE 'FALSE' END AS TransExist" :
                                                       ",(SELECT 'FALSE')") +
                         " FROM SdlExpenseTypes WHERE ExpenseTypeID NOT IN (" + ((int)Enums.ExpenseTypes.Adjust_Costs).ToString() + "," + ((int)Enums.ExpenseTypes.Adjust_Prices).ToString() + ")" +
                         " ORDER BY SdlExpenseTypes.ExpenseTypeID, SdlExpenseTypes.Name";

                //create command and reader
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    // The query returns 11 columns, read by position below: ten from
                    // SdlExpenseTypes, plus a TransExist text column. TransExist is 'TRUE' when an
                    // SdTransactions row for the type passes filter3, filter1 or filter2, and the
                    // constant 'FALSE' when pCheckTransExist is false. Adjust_Costs and
                    // Adjust_Prices are excluded, and rows are ordered by ID then Name.
                    db.CreateCommand(mSelect, null);
                    db.SetCommandTimeout(0);

                    // This call and the matching WriteLog after the reader bracket the query with
                    // timestamps in the accounting log, showing how long it ran.
                    Utils.WriteLog(DateTime.Now.ToString(), Utils.LogType.Accounting);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        //collect results
                        while (reader.Read())
                        {
                            // Each row becomes a new SdlExpenseType; the constructor defaults are
                            // overwritten field by field, with TransExist set last from column 10.
                            SdlExpenseType type = new SdlExpenseType();
                            type.ExpenseTypeID = db.SQLGetId(reader, 0);
                            type.Name = reader.GetString(1).Trim();
                            // A NULL description becomes an empty string, which Save later writes
                            // back as NULL.
                            type.Description = (reader.IsDBNull(2) ? "" : reader.GetString(2).Trim());
                            type.IsCredit = reader.GetBoolean(3);
                            type.IsTaxable = reader.GetBoolean(4);
                            type.ShowAsRefund = reader.GetBoolean(5);
                            type.IsActive = reader.GetBoolean(6);
                            // Column 7 is selected but not read; RepByEffDate is set to true,
                            // which is also the only value the property can hold.
                            type.RepByEffDate = true;
                            type.DisplayForStockVariance = reader.GetBoolean(8);
                            // A NULL TaxID maps to -1, the same not-yet-assigned value the
                            // constructor uses.
                            type.TaxID = (reader.IsDBNull(9) ? -1 : reader.GetInt32(9));
                            // Convert.ToBoolean parses the 'TRUE' or 'FALSE' text without regard
                            // to case; without pCheckTransExist every type gets false.
                            type.TransExist = Convert.ToBoolean(reader.GetString(10).Trim());

                            //add to list of results
                            ret.Add(type);
                        }
                    }

                    Utils.WriteLog(DateTime.Now.ToString(), Utils.LogType.Accounting);
                }
            }
            catch (Exception e)
            {
                // The error is logged before wrapping, so the original exception reaches the
                // accounting log even if a caller discards the wrapper.
                Utils.WriteLog(e, Utils.LogType.Accounting);
                throw new Exception("Could not load all the Expense Types", e);
            }
            return ret;
        }
    }

    /// <summary>
    /// One row of SdlExpenseTypes; an ExpenseTypeID of zero or less marks an instance not yet
    /// saved, which Save inserts rather than updates.
    /// </summary>
    public class SdlExpenseType
    {
        //identifying properties
        private int mExpenseTypeID = -1;
        private string mName = "";
        private string mDescription = "";
        private bool mIsTaxable = false;
        private bool mShowAsRefund = false;
        private bool mIsCredit = true;
        private bool mIsActive = true;
        private bool mRepByEffDate = true;
        private bool mDisplayForStockVariance = false;
        private int mTaxID = -1;
        /// <summary>
        /// Unlike the other fields, the constructor does not reset this one, so a new instance
        /// reports true until LoadAll overwrites it.
        /// </summary>
        private bool mTransExist = true;

        /// <summary>
        /// gets id of expense type, -1 if not assigned yet
        /// </summary>
        public int ExpenseTypeID
        {
            get { return mExpenseTypeID; }
            // Save treats any value of zero or less as a new type and replaces it with the next
            // value from SdlSequence.
            set { mExpenseTypeID = value; }
        }
        /// <summary>
        /// Gets and sets the name of the Expense Type
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        /// <summary>
        /// Gets and sets the description of the Expense Type
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        /// <summary>
        /// Gets and sets whether is taxable
        /// </summary>
        public bool IsTaxable
        {
            get { return mIsTaxable; }
            set { mIsTaxable = value; }
        }
        /// <summary>
        /// Gets and sets whether show a refund
        /// </summary>
        public bool ShowAsRefund
        {
            get { return mShowAsRefund; }
            set { mShowAsRefund = value; }
        }
        /// <summary>
        /// Gets and sets whether to credit debit the transaction
        /// </summary>
        public bool IsCredit
        {
            get { return mIsCredit; }
            set { mIsCredit = value; }
        }
        /// <summary>
        /// Gets and sets whether the field is current being used
        /// </summary>
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        /// <summary>
        /// Gets and sets whether reports on the effective date
        /// </summary>
        public bool RepByEffDate
        {
            // The getter returns true and the setter stores true whatever it is given, so Save
            // always writes RepByEffDate as true.
            get { return true; }
            set { mRepByEffDate = true; }
        }
        /// <summary>
        /// Gets and sets whether to display for stock variance 
        /// </summary>
        public bool DisplayForStockVariance
        {
            get { return mDisplayForStockVariance; }
            set { mDisplayForStockVariance = value; }
        }

        /// <summary>
        /// Set by LoadAll: true when LoadAll(true) finds a matching transaction for the type, and
        /// false for every type loaded by LoadAll() or LoadAll(false).
        /// </summary>
        public bool TransExist
        {
            get { return mTransExist; }
            set { mTransExist = value; }
        }

        /// <summary>
        /// gets and sets Tax Type if is separted from MStandard Retail Price for PosMaster
        /// </summary>
        public int TaxID
        {
            get { return mTaxID; }
            set { mTaxID = value; }
        }

        /// <summary>
        /// Constructor to clear members to initial values
        /// </summary>
        public SdlExpenseType()
        {
            //setting some defaults for the class
            mExpenseTypeID = -1;     // not yet assigned
            mName = "";         // no name
            mDescription = "";  // none
            mIsTaxable = false;   // not taxable
            mShowAsRefund = false; // not shown as a refund
            mIsCredit = true;    // credit
            mIsActive = true;     // active
            mRepByEffDate = true;     // reports by effective date
            mDisplayForStockVariance = false;   // not displayed for stock variance
            mTaxID = -1;     // not yet assigned
        }
        /// <summary>
        /// Saves current instance of ExpenseType to the database
        /// </summary>
        public bool Save()
        {
            // ret becomes true only when the INSERT or UPDATE affects exactly one row.
            bool ret = false;
            string mSql;

            //check whether not already exists
            if (mExpenseTypeID <= 0)
            {
                //add new one
                mExpenseTypeID = SdlSequence.GetNextValue("SdlExpenseTypes");

                // The new ID is taken from SdlSequence and stored in the field before the INSERT
                // runs, so the instance keeps it and the error message below reports it. Name and
                // description are trimmed and quote-escaped, and a null or blank description is
                // written as NULL.
                mSql = "INSERT INTO SdlExpenseTypes (" +
                            "ExpenseTypeID," +
                            "Name," +
                            "Description," +
                            "IsCredit," +
                            "IsTaxable," +
                            "ShowRefund," +
                            "IsActive," +
                            "RepByEffDate," +
                            "DisplayForStockVariance," +
                            "TaxID)" +
                            " VALUES (" +
                                   mExpenseTypeID.ToString() + ",'" +
                                   EscapeSql(mName.Trim()) + "'," +
                                   (mDescription == null || mDescription.Trim().Length == 0 ? "NULL" : "'" + EscapeSql(mDescription.Trim()) + "'") + "," +
                                   DatabaseHandler.SQLBoolean(mIsCredit) + "," +
                                   DatabaseHandler.SQLBoolean(mIsTaxable) + "," +
                                   DatabaseHandler.SQLBoolean(mShowAsRefund) + "," +
                                   DatabaseHandler.SQLBoolean(mIsActive) + "," +
                                   DatabaseHandler.SQLBoolean(mRepByEffDate) + "," +
                                   DatabaseHandler.SQLBoolean(mDisplayForStockVariance) + "," +
                                   Utils.SQLSetIdStr(mTaxID) + ")";
            }
            else
            {
                //update existing one
                mSql = "UPDATE SdlExpenseTypes SET" +
                        " Name='" + EscapeSql(mName) +
                        "',Description=" + (mDescription == null || mDescription.Trim().Length == 0 ? "NULL" : "'" + EscapeSql(mDescription.Trim()) + "'") +
                        ",IsCredit=" + DatabaseHandler.SQLBoolean(mIsCredit) +
                        ",IsTaxable=" + DatabaseHandler.SQLBoolean(mIsTaxable) +
                        ",ShowRefund=" + DatabaseHandler.SQLBoolean(mShowAsRefund) +
                        ",IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) +
                        ",RepByEffDate=" + DatabaseHandler.SQLBoolean(mRepByEffDate) +
                        ",DisplayForStockVariance=" + DatabaseHandler.SQLBoolean(mDisplayForStockVariance) +
                        ",TaxID=" + Utils.SQLSetIdStr(mTaxID) +
                        " WHERE ExpenseTypeID=" + mExpenseTypeID.ToString();
            }

            // Both statements are plain SQL text with no parameters, so EscapeSql's quote doubling
            // is what keeps a quote in Name or Description from ending its string literal.
            try
            {
                //create command and reader
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(mSql, null);
                    // ExecuteNonQuery returns the affected row count; an UPDATE for an ID no
                    // longer in the table gives 0, so Save returns false without throwing.
                    ret = db.ExecuteNonQuery() == 1;
                }

                // Repopulate all fields
                SdlCache.ExpenseTypes = SdlExpenseTypes.LoadAll();
            }
            catch (Exception e)
            {
                // Failures in both the write and the cache reload land here. The reload runs even
                // when no row was affected, and because it calls LoadAll() without checking, every
                // cached TransExist becomes false.
                throw new Exception("Could not save ExpenseTypeID=" + mExpenseTypeID.ToString(), e);
            }
            return ret;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. Bar 'A'
        /// becomes Bar ''A''; a null value is returned as null.
        /// </summary>
        private static string EscapeSql(string pValue)
        {
            return pValue == null ? pValue : pValue.Replace("'", "''");
        }

    }

}
