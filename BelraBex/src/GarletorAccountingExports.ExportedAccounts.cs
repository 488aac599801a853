/*
 * Checks whether accounting mappings are complete enough to export, lists past export records, and
 * loads one export's balances. CheckPastelIDsOnProducts first scans SdlPastelMappings rows that
 * have a GLAccount, then calls CountGlCodesNotPosted to look for GL codes with no such mapping.
 * loadAccountsExported reads SdlAccountingExports either in pages of 30 or in full, newest first.
 * GetAccountingExportData reads an export's stored balances and close date, adds the active
 * venue's debtor control account, and hands them to the overload that also returns the accounting
 * data.
 */
using DatabaseHandlers;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using BaseClasses;
using NReco.ImageGenerator;
using LanteLio;
using Newtonsoft.Json.Linq;
using SBase;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {

        /// <summary>
        /// Returns true only when at least one mapping row has a GLAccount, every such row has a
        /// positive Pastel_InternalID, and no GL code is left unmapped. It returns false at the
        /// first row whose id is zero or less.
        /// </summary>
        public static bool CheckPastelIDsOnProducts()
        {
            using (var dbHandler = DatabaseHandler.GetDatabaseHandler(""))
            {
                dbHandler.CreateCommand("SELECT Pastel_InternalID FROM SdlPastelMappings WITH (NOLOCK) WHERE GLAccount IS NOT NULL");
                dbHandler.SetCommandTimeout(0);
                using (var reader = dbHandler.ExecuteReader())
                {
                    // An empty result counts as not ready, so a table with no GL-mapped rows fails
                    // the check instead of passing by default.
                    if (reader.HasRows) 
                    {
                        while (reader.Read())
                        {
                            if (dbHandler.SQLGetId(reader, 0) <= 0)
                                return false;
                        }
                    }
                    else
                        return false;
                }
            }
            // This is reached only after every mapping row passed, so the count of unmapped GL
            // codes decides the result.
            return CountGlCodesNotPosted() <= 0;
        }

        /// <summary>
        /// Counts SdlGLCodes rows that reference a product, purchase product, levy, expense type or
        /// payment type for which no SdlPastelMappings row with a GLAccount exists. For example, a
        /// GL code with LevyID 5 is counted when no mapping row for levy 5 has GLAccount set.
        /// </summary>
        static int CountGlCodesNotPosted()
        { 
            string lWhereExpression = " WHERE (";
            lWhereExpression += "(SdlGLCodes.ProductID IS NOT NULL AND SdlGLCodes.ProductID NOT IN (SELECT SdlPastelMappings.ProductID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.ProductID IS NOT NULL AND GLAccount IS NOT NULL))";
            lWhereExpression += " OR (SdlGLCodes.Purchase_ProductID IS NOT NULL AND SdlGLCodes.Purchase_ProductID NOT IN (SELECT SdlPastelMappings.Purchase_ProductID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.Purchase_ProductID IS NOT NULL AND GLAccount IS NOT NULL))";
            lWhereExpression += " OR (SdlGLCodes.LevyID IS NOT NULL AND SdlGLCodes.LevyID NOT IN (SELECT SdlPastelMappings.LevyID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.LevyID IS NOT NULL AND GLAccount IS NOT NULL))";
            lWhereExpression += " OR (SdlGLCodes.ExpenseTypeID IS NOT NULL AND SdlGLCodes.ExpenseTypeID NOT IN (SELECT SdlPastelMappings.ExpenseTypeID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.ExpenseTypeID IS NOT NULL AND GLAccount IS NOT NULL))";
            lWhereExpression += " OR (SdlGLCodes.PaymentTypeID IS NOT NULL AND SdlGLCodes.PaymentTypeID NOT IN (SELECT SdlPastelMappings.PaymentTypeID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.PaymentTypeID IS NOT NULL AND GLAccount IS NOT NULL))";
            // The closing bracket groups the five OR tests, so the optional AND clause below
            // narrows all of them together.
            lWhereExpression += ")";
            // When the venue excludes payments, a row is counted only if its PaymentTypeID is null
            // and its expense type is null, is not 6, 19, 17 or 18, and is not an expense type
            // with ShowRefund set.
            if (GarletorCache.ActiveVenue.PastelExcludePayments)
            { 
                lWhereExpression += " AND (";
                lWhereExpression += "SdlGLCodes.PaymentTypeID IS NULL AND (SdlGLCodes.ExpenseTypeID IS NULL";
                lWhereExpression += " OR (SdlGLCodes.ExpenseTypeID IS NOT NULL AND";
                lWhereExpression += " SdlGLCodes.ExpenseTypeID <> " + 6.ToString();
                lWhereExpression += " AND SdlGLCodes.ExpenseTypeID <> " + 19.ToString();
                lWhereExpression += " AND SdlGLCodes.ExpenseTypeID <> " + 17.ToString();
                lWhereExpression += " AND SdlGLCodes.ExpenseTypeID <> " + 18.ToString();
                lWhereExpression += " AND SdlGLCodes.ExpenseTypeID NOT IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes E where E.ShowRefund = " + DatabaseHandler.SQLBoolean(true) + ")";
                lWhereExpression += ")))";
            }

            return SBase.Utils.CountRows("SdlGLCodes", lWhereExpression);
        }

        /// <summary>
        /// A negative pFrom returns every export. Otherwise only ROW_NUMBER values from pFrom to
        /// pFrom + 29 are returned, numbered by descending AccountingExportID. Because ROW_NUMBER
        /// starts at 1, pFrom 1 gives the newest 30 rows, while pFrom 0 gives only 29.
        /// </summary>
        public static List<Structs.AccountingExportData> loadAccountsExported(int pFrom)
        {
            List<Structs.AccountingExportData> lResults = new List<Structs.AccountingExportData>();

            string lSQL = "";

            try
            { 
                lSQL = "SELECT AccountingExportID,DateClosed,OpenBalance,Sales,Payments,Expenses,CloseBalance,DateExported,UserID";
                if (pFrom >= 0)
                    lSQL += " FROM(SELECT ROW_NUMBER() OVER(ORDER BY AccountingExportID DESC) AS RowNum, * FROM SdlAccountingExports WITH (NOLOCK)) AS Exports WHERE RowNum >= " + (pFrom) + " AND RowNum < " + (pFrom + 30) + " ORDER BY RowNum";
                else
                    lSQL += " FROM SdlAccountingExports (NOLOCK) ORDER BY AccountingExportID DESC";
                using (var lDbHandler = DatabaseHandler.GetDatabaseHandler(""))
                { 
                    lDbHandler.CreateCommand(lSQL);
                    using (DbDataReader lReader = lDbHandler.ExecuteReader())
                    { 
                        while (lReader.Read())
                        {
                            Structs.AccountingExportData lResult = new Structs.AccountingExportData();
                            lResult.AccountingExportID = lDbHandler.SQLGetId(lReader, 0);
                            lResult.DateClosed = lDbHandler.SQLGetDateTime(lReader, 1);
                            lResult.OpenBalance = lDbHandler.SQLGetDecimal(lReader, 2);
                            lResult.Sales = lDbHandler.SQLGetDecimal(lReader, 3);
                            lResult.Payments = lDbHandler.SQLGetDecimal(lReader, 4);
                            lResult.Expenses = lDbHandler.SQLGetDecimal(lReader, 5);
                            lResult.CloseBalance = lDbHandler.SQLGetDecimal(lReader, 6);
                            lResult.DateExported = lDbHandler.SQLGetDateTime(lReader, 7);
                            lResult.UserID = lDbHandler.SQLGetId(lReader, 8);
                            // The same user id column is read again to look up a display name from
                            // the cache.
                            lResult.Username = GarletorCache.UserDisplayName(lDbHandler.SQLGetId(lReader, 8));
                            lResults.Add(lResult);
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                // The exception is logged and not rethrown, so the caller gets whatever rows were
                // read before the failure, possibly an empty list.
                SBase.Utils.WriteLog(lException, SBase.Utils.LogType.Error);
            }

            return lResults;
        }

    
        /// <summary>
        /// Loads the balances and close date of one export and passes them to the overload together
        /// with the debtor account.
        /// </summary>
        public static Structs.AccountingExportStruct GetAccountingExportData(int pExportID, out JObject pAccountingData)
        {
            Structs.AccountingExportBalances lBalances = new Structs.AccountingExportBalances();
            try
            {
                using (var lDbHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string lSQL = "SELECT OpenBalance, CloseBalance, DateClosed FROM SdlAccountingExports WHERE AccountingExportID=" + pExportID;
                    lDbHandler.CreateCommand(lSQL);
                    using (DbDataReader lReader = lDbHandler.ExecuteReader())
                    {
                        // If no row matches pExportID, the balances keep their default values and
                        // the overload is still called.
                        if (lReader.Read())
                        {
                            lBalances.OpeningBalance = lDbHandler.SQLGetDecimal(lReader, 0);
                            lBalances.ClosingBalance = lDbHandler.SQLGetDecimal(lReader, 1);
                            lBalances.CloseDate = lDbHandler.SQLGetDateTime(lReader, 2);
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                // A read failure is only logged, and the method continues with default balances.
                SBase.Utils.WriteLog(lException, SBase.Utils.LogType.Error);
            }
            // The debtor account comes from the venue that is active at call time, not from the
            // stored export row.
            lBalances.Debtor = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
            return GetAccountingExportData(pExportID, lBalances, out pAccountingData);
        }

    }
}
