/*
 * Builds and reads the tax, category, analysis and revenue-centre data that the accounting export
 * maps against, using the SdlTaxes, SdlPastelMappings and SdlPOSRevenueCentres tables and a remote
 * accounting web API. Taxes assembles one JSON object per tax type, appends them to the caller's
 * array and, for AccountingSystems.Pastel and Sage300, posts each one and stores the returned ID.
 * Returned IDs go on GarletorCache.ActiveVenue through saveVenueDetail or into the mapping table
 * through addLink, and getSageTaxID and the SQL subqueries read that mapping back. State is shared
 * through GarletorCache.ActiveVenue and the static fields mBaseUrl, mApikey and the mOld tax type
 * IDs.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns true when every attempted step worked; pMessage collects distinct save errors
        /// joined by newlines and must not be null when a save fails, since Contains is called on
        /// it. With pDoPost false the list is only built and appended.
        /// </summary>
        private static bool Taxes(ref JArray pObjList, ref string pMessage, bool pDoPost = true)
        {
            // Any other accounting system leaves pObjList untouched and also skips the refresh of
            // the mOld fields at the end.
            if (GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Pastel &&
                GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Sage300 &&
                GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Sage50) return true;
            int xID;
            bool xSuccess = true;
            var xTaxObj = new JObject();
            var xTaxList = new List<JObject>();
            string xSQL = "";

            // An exception anywhere below is logged and turns the result false, but control still
            // reaches the mOld refresh after the catch.
            try
            {
                // Only AccountingSystems.Pastel and Sage300 reach this block, so only they get the
                // three fixed old rates, keyed by TaxID -1, -2 and -3.
                if (GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Sage50)
                {
                    xTaxObj = new JObject();
                    // The ID is whatever getSageTaxID holds for -1; after a successful post the
                    // mapping branch below links -1 to the returned ID, so the next run picks it
                    // up here.
                    xTaxObj["ID"] = getSageTaxID(-1);
                    xTaxObj["TaxID"] = -1;
                    xTaxObj["Name"] = "Old Standard Accommodation";
                    xTaxObj["IsDefault"] = false;
                    xTaxObj["IsManualTax"] = false;
                    // Fixed rates are written as fractions directly, whereas rates read from
                    // SdlTaxes are divided by 100 below.
                    xTaxObj["Percentage"] = 0.14;
                    xTaxObj["ZeroTaxItem"] = false;
                    xTaxObj["PurchasesTaxItem"] = false;
                    xTaxObj["AccommodationTaxItem"] = false;
                    xTaxObj["InternalCode"] = getInternalCode(-1, "TaxID");
                    xTaxList.Add(xTaxObj);

                    xTaxObj = new JObject();
                    xTaxObj["ID"] = getSageTaxID(-2);
                    xTaxObj["TaxID"] = -2;
                    xTaxObj["Name"] = "Old VAT";
                    xTaxObj["IsDefault"] = false;
                    xTaxObj["IsManualTax"] = false;
                    xTaxObj["Percentage"] = 0.14;
                    xTaxObj["ZeroTaxItem"] = false;
                    xTaxObj["PurchasesTaxItem"] = false;
                    xTaxObj["AccommodationTaxItem"] = false;
                    xTaxObj["InternalCode"] = getInternalCode(-2, "TaxID");
                    xTaxList.Add(xTaxObj);

                    xTaxObj = new JObject();
                    xTaxObj["ID"] = getSageTaxID(-3);
                    xTaxObj["TaxID"] = -3;
                    xTaxObj["Name"] = "Old VAT - Long Stay";
                    xTaxObj["IsDefault"] = false;
                    xTaxObj["IsManualTax"] = false;
                    xTaxObj["Percentage"] = 0.084;
                    xTaxObj["ZeroTaxItem"] = false;
                    xTaxObj["PurchasesTaxItem"] = false;
                    xTaxObj["AccommodationTaxItem"] = false;
                    xTaxObj["InternalCode"] = getInternalCode(-3, "TaxID");
                    xTaxList.Add(xTaxObj);
                }                

                //Zero rated tax
                xTaxObj = new JObject();
                // The zero-rate item has no TaxID, so on a successful post it goes to the
                // ZeroTaxItem branch and its ID is kept on the venue rather than in the mapping
                // table.
                xTaxObj["Name"] = "Zero Tax";
                xTaxObj["Percentage"] = 0d;
                xTaxObj["IsDefault"] = false;
                xTaxObj["IsManualTax"] = false;
                xTaxObj["ZeroTaxItem"] = true;
                xTaxObj["PurchasesTaxItem"] = false;
                xTaxObj["AccommodationTaxItem"] = false;
                // A venue ID of zero or below is sent as 0.
                xTaxObj["ID"] = (GarletorCache.ActiveVenue.PastelZeroTaxItemID > 0 ? GarletorCache.ActiveVenue.PastelZeroTaxItemID : 0);
                xTaxObj["InternalCode"] = "NONE";
                xTaxList.Add(xTaxObj);

                //Purchases tax
                var xPurchasesTaxID = GarletorCache.GetDefaultTaxID();
                // The purchases and accommodation items both use the rate of the default tax.
                double xPurchasesTaxPerc = GarletorCache.GetTaxInfo(xPurchasesTaxID).mPercentage;
                // A rate of zero or below falls back to 15; for example 15 gives Percentage 0.15
                // and the name "Purchases Tax - 15".
                if (xPurchasesTaxPerc <= 0) xPurchasesTaxPerc = 15;
                // Only Sage50 gets the purchases item, and Sage50 never posts, so this item is
                // only returned through pObjList and has no ID or TaxID.
                if (GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Sage50)
                {
                    xTaxObj = new JObject();
                    xTaxObj["Name"] = "Purchases Tax - " + xPurchasesTaxPerc;
                    xTaxObj["Percentage"] = (xPurchasesTaxPerc / 100);
                    xTaxObj["IsDefault"] = false;
                    xTaxObj["IsManualTax"] = false;
                    xTaxObj["ZeroTaxItem"] = false;
                    xTaxObj["PurchasesTaxItem"] = true;
                    xTaxObj["AccommodationTaxItem"] = false;
                    xTaxObj["InternalCode"] = (!string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelPurchasesTaxItemCode)
                        ? GarletorCache.ActiveVenue.PastelPurchasesTaxItemCode
                        : "");
                    xTaxList.Add(xTaxObj);
                }
                //Accommodation tax
                if (GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Sage50)
                {
                    xTaxObj = new JObject();
                    xTaxObj["TaxID"] = xPurchasesTaxID;
                    xTaxObj["Percentage"] = (xPurchasesTaxPerc / 100);
                    xTaxObj["Name"] = "Standard Accommodation - " + xPurchasesTaxPerc;
                    xTaxObj["IsDefault"] = false;
                    xTaxObj["IsManualTax"] = false;
                    xTaxObj["ZeroTaxItem"] = false;
                    xTaxObj["PurchasesTaxItem"] = false;
                    xTaxObj["AccommodationTaxItem"] = true;
                    xTaxObj["ID"] = (GarletorCache.ActiveVenue.PastelAccommodationTaxItemID > 0 ? GarletorCache.ActiveVenue.PastelAccommodationTaxItemID : 0);
                    xTaxObj["InternalCode"] = (!string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelAccommodationTaxItemCode)
                        ? GarletorCache.ActiveVenue.PastelAccommodationTaxItemCode
                        : "");
                    xTaxList.Add(xTaxObj);
                }

                // Columns: 0 TaxID, 1 Percentage, 2 Name, 3 mapped ID for the TaxID, 4 RuleActive,
                // 5 RulePercentage, 6 mapped ID for the negated TaxID, 7 and 8 the matching
                // internal codes; TOP 1 picks a single row where several mappings exist.
                xSQL = @"SELECT TaxID,Percentage,Name,
                        (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdlTaxes.TaxID),
                        RuleActive,RulePercentage,
                        (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SdlTaxes.TaxID * -1)),
                        (SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdlTaxes.TaxID),
                        (SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SdlTaxes.TaxID * -1))
                      FROM SdlTaxes WHERE (IsActive=" + DatabaseHandler.SQLBoolean(true);
                // For Sage50 the list also takes inactive taxes that any transaction linked to a
                // sales recon, month end or export still references.
                if (GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Sage50)
                {
                    xSQL += " OR ((IsActive=" + DatabaseHandler.SQLBoolean(false) + ") AND ((SELECT COUNT(*) FROM SdTransactions WITH (NOLOCK) " +
                            " WHERE Tax1_TaxID=SdlTaxes.TaxID AND (SalesReconID IS NOT NULL OR MonthEndID IS NOT NULL " +
                            " OR Pastel_ExportID IS NOT NULL)) > 0))";
                }
                // The WHERE clause's closing bracket is added only after the optional OR, so both
                // forms stay balanced.
                xSQL += @")";
                using (IDatabase xDB = DatabaseHandler.GetDatabaseHandler())
                {
                    xDB.CreateCommand(xSQL);
                    xDB.SetCommandTimeout(0);
                    using (DbDataReader xReader = xDB.ExecuteReader())
                    {
                        while (xReader.Read())
                        {
                            xTaxObj = new JObject();
                            xTaxObj["TaxID"] = xDB.SQLGetId(xReader, 0);
                            // A NULL percentage would make GetDouble throw, which the catch turns
                            // into a false result with pObjList left unchanged.
                            double xPerc = xReader.GetDouble(1);
                            xTaxObj["Percentage"] = (xPerc / 100);
                            // For example a tax named VAT at 15 becomes "VAT - 15" with Percentage
                            // 0.15.
                            xTaxObj["Name"] = xDB.SQLGetString(xReader, 2) + " - " + xPerc;
                            xTaxObj["IsDefault"] = false;
                            xTaxObj["IsManualTax"] = false;
                            xTaxObj["ZeroTaxItem"] = false;
                            xTaxObj["PurchasesTaxItem"] = false;
                            xTaxObj["AccommodationTaxItem"] = false;
                            xID = xDB.SQLGetId(xReader, 3);
                            // A missing or non-positive mapping is sent as ID 0.
                            xTaxObj["ID"] = (xID > 0 ? xID : 0);
                            var xInternalCode = xDB.SQLGetString(xReader, 7);
                            xTaxObj["InternalCode"] = (string.IsNullOrEmpty(xInternalCode) ? "" : xDB.SQLGetString(xReader, 7));
                            xTaxList.Add(xTaxObj);

                            // A tax with an active rule yields a second item at the rule rate.
                            if (xReader.GetBoolean(4)) //add long stay
                            {
                                xTaxObj = new JObject();
                                // The negative TaxID keeps the long-stay rate apart from the base
                                // rate in GarletorPastelMappings. Negative IDs -1 to -3 are taken
                                // by the fixed old rates above, so a real tax ID of 1 to 3 with a
                                // long-stay rule maps to the same ID as one of them.
                                xTaxObj["TaxID"] = (xDB.SQLGetId(xReader, 0) * -1);
                                // For example a rule rate of 10 gives Percentage 0.1 and a name
                                // such as "VAT - Long Stay - 10".
                                xPerc = xReader.GetDouble(5);
                                xTaxObj["Percentage"] = (xPerc / 100);
                                xTaxObj["Name"] = xDB.SQLGetString(xReader, 2) + " - Long Stay - " + xPerc;
                                xTaxObj["IsDefault"] = false;
                                xTaxObj["IsManualTax"] = false;
                                xTaxObj["ZeroTaxItem"] = false;
                                xTaxObj["PurchasesTaxItem"] = false;
                                xTaxObj["AccommodationTaxItem"] = false;
                                xID = xDB.SQLGetId(xReader, 6);
                                xTaxObj["ID"] = (xID > 0 ? xID : 0);
                                xInternalCode = xDB.SQLGetString(xReader, 8);
                                xTaxObj["InternalCode"] = (string.IsNullOrEmpty(xInternalCode) ? "" : xDB.SQLGetString(xReader, 8));
                                xTaxList.Add(xTaxObj);
                            }

                        }
                    }
                }

                // Every built item reaches the caller before any post, so the list is returned
                // even when saves fail.
                foreach (var xTax in xTaxList) pObjList.Add(xTax);

                // Sage50 and pDoPost false both skip posting and report success.
                if (!pDoPost || GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Sage50)
                {
                    xSuccess = true;
                }
                else
                {
                    foreach (var xItem in xTaxList)
                    {
                        string xMessage = "";
                        // Items are posted one at a time; a failure marks the result false but the
                        // remaining items are still sent, and a message already in pMessage is not
                        // added twice.
                        if (!getWebResponse("TaxType/Save", xItem, ref xMessage, 0, true))
                        {
                            xSuccess = false;
                            if (!pMessage.Contains(xMessage)) pMessage += (string.IsNullOrEmpty(pMessage) ? "" : "\n") + xMessage;
                        }
                        else
                        {
                            // A successful response is parsed as JSON holding the new ID.
                            xTaxObj = JObject.Parse(xMessage);
                            // The zero flag is checked before the accommodation flag, and every
                            // item with neither flag falls through to the mapping link.
                            if ((bool)xItem["ZeroTaxItem"])
                            {
                                GarletorCache.ActiveVenue.PastelZeroTaxItemID = (int)xTaxObj["ID"];
                                // Venue details are saved right after each ID change so the ID is
                                // kept even if a later item fails.
                                saveVenueDetail();
                            }
                            else if ((bool)xItem["AccommodationTaxItem"])
                            {
                                GarletorCache.ActiveVenue.PastelAccommodationTaxItemID = (int)xTaxObj["ID"];
                                saveVenueDetail();
                            }
                            else
                            {
                                // Every other item, including the fixed old rates with TaxID -1 to
                                // -3, links its TaxID to the returned ID in
                                // GarletorPastelMappings. That link is what getSageTaxID and the
                                // mapping subqueries read back.
                                AddLinkStruct xAddLinkStruct = initStruct();
                                // The cast of xItem TaxID needs a TaxID; the zero-rate item lacks
                                // one but is caught above, and the purchases item is never posted.
                                xAddLinkStruct.IsTax = true;
                                xAddLinkStruct.UpdateFieldName = "Pastel_InternalID";
                                xAddLinkStruct.Pastel_InternalID = (int)xTaxObj["ID"];
                                xAddLinkStruct.TaxID = (int)xItem["TaxID"];
                                // A failed link marks the result false without stopping the loop.
                                if (!addLink(xAddLinkStruct)) xSuccess = false;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Pastel);
                xSuccess = false;
            }

            // These reads run after all saves, so IDs linked during this call are included; they
            // also run when posting is off or an exception occurred.
            mOldAccTaxTypeID = getSageTaxID(-1);
            mOldTaxTypeID = getSageTaxID(-2);
            mOldLongTaxTypeID = getSageTaxID(-3);

            return xSuccess;
        }

        /// <summary>
        /// Works for any accounting system and keeps percentages as entered rather than as
        /// fractions. Database errors are not caught here and reach the caller.
        /// </summary>
        public static List<TaxMappings> GetTaxMappings()
        {
            List<TaxMappings> xResult = new List<TaxMappings>();
            TaxMappings xMap = new TaxMappings();

            // Columns: 0 TaxID, 1 Percentage, 2 Name, 3 RuleActive, 4 RulePercentage, 5 internal
            // code for the TaxID, 6 internal code for the negated TaxID, 7 IsActive; inactive
            // taxes still used by a recon, month end or export are always included.
            string xSql = @"SELECT TaxID,Percentage,Name,RuleActive,RulePercentage,
                    (SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdlTaxes.TaxID),
                    (SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SdlTaxes.TaxID * -1)),
                    IsActive
                    FROM SdlTaxes WHERE (IsActive=" + DatabaseHandler.SQLBoolean(true) + 
                     " OR ((IsActive=" + DatabaseHandler.SQLBoolean(false) + ") " +
                           "AND ((SELECT COUNT(*) FROM SdTransactions WITH (NOLOCK) " +
                                "WHERE Tax1_TaxID=SdlTaxes.TaxID AND (SalesReconID IS NOT NULL OR MonthEndID IS NOT NULL " +
                                "OR Pastel_ExportID IS NOT NULL)) > 0)))";
            using (IDatabase xDB = DatabaseHandler.GetDatabaseHandler())
            {
                xDB.CreateCommand(xSql);
                xDB.SetCommandTimeout(0);
                using (DbDataReader xReader = xDB.ExecuteReader())
                {
                    while (xReader.Read())
                    {                            
                        xMap = new TaxMappings();
                        xMap.TaxID = xDB.SQLGetId(xReader, 0);
                        double xPerc = xReader.GetDouble(1);                            
                        xMap.Percentage = xPerc;
                        // For example a tax named VAT at 15 yields the name "VAT - 15" and
                        // Percentage 15.
                        xMap.Name = xDB.SQLGetString(xReader, 2) + " - " + xMap.Percentage;
                        var xInternalCode = xDB.SQLGetString(xReader, 5);
                        xMap.InternalCode = (string.IsNullOrEmpty(xInternalCode) ? "" : xInternalCode);
                        xMap.IsLongStay = false;
                        xMap.IsActive = xDB.SQLGetBoolean(xReader, 7);
                        xResult.Add(xMap);

                        if (xReader.GetBoolean(3)) //add long stay
                        {
                            xMap = new TaxMappings();
                            // The long-stay entry uses the negated TaxID, matching the key Taxes
                            // uses in the mapping table, and takes IsActive from its base tax.
                            xMap.TaxID = (xDB.SQLGetId(xReader, 0) * -1);
                            xMap.IsLongStay = true;
                            xPerc = xReader.GetDouble(4);
                            xMap.Percentage = xPerc;
                            xMap.Name = xDB.SQLGetString(xReader, 2) + " - Long Stay - " + xMap.Percentage;
                            xInternalCode = xDB.SQLGetString(xReader, 6);
                            xMap.InternalCode = (string.IsNullOrEmpty(xInternalCode) ? "" : xInternalCode);
                            xMap.IsActive = xDB.SQLGetBoolean(xReader, 7);
                            xResult.Add(xMap);
                        }
                    }
                }
            }
            //Purchases tax
            var xPurchasesTaxID = GarletorCache.GetDefaultTaxID();
            double xPurchasesTaxPerc = GarletorCache.GetTaxInfo(xPurchasesTaxID).mPercentage;
            // Same fallback as in Taxes: a non-positive default rate becomes 15.
            if (xPurchasesTaxPerc <= 0) xPurchasesTaxPerc = 15;

            // The purchases entry is always appended last and marked active; its InternalCode is
            // the venue value as it stands, so it can be null or empty.
            xResult.Add(new TaxMappings()
            {
                TaxID = xPurchasesTaxID,
                IsPurchases = true,
                Percentage = (xPurchasesTaxPerc),
                Name = "Purchases Tax - " + xPurchasesTaxPerc,
                InternalCode = GarletorCache.ActiveVenue.PastelPurchasesTaxItemCode,
                IsActive = true
            });

            return xResult;
        }

        /// <summary>
        /// Only AccountingSystems.Pastel queries the web API; any other system, or an empty
        /// response, gives an empty list with pMessage unchanged.
        /// </summary>
        public static List<Structs.AccountingCategory> GetAccountCategories(ref string pMessage)
        {
            List<Structs.AccountingCategory> xResult = new List<Structs.AccountingCategory>();
            if (GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Pastel) return xResult;
            try
            {
                string xUserName, xPassword;
                getCredentials(out xUserName, out xPassword);

                // The GET request authenticates with the credentials above and passes the API key
                // and the venue's company ID in the query string.
                string xWebResponse = WebRequests.DoWebRequest(new WebRequests.RequestStruct
                {
                    Method = "GET",
                    DoCredentials = true,
                    UserName = xUserName,
                    Password = xPassword,
                    URL = mBaseUrl + "AccountCategory/Get?apikey=" + mApikey + "&companyid=" + GarletorCache.ActiveVenue.PastelCompanyID,
                    LogType = Utils.LogType.Pastel
                });

                if (!string.IsNullOrEmpty(xWebResponse))
                {
                    // A response that is not a JSON object is treated as an error text, added to
                    // pMessage unless already present, and an empty list is returned.
                    if (!xWebResponse.StartsWith("{"))
                    {
                        if (!pMessage.Contains(xWebResponse)) pMessage += (string.IsNullOrEmpty(pMessage) ? "" : "\n") + xWebResponse;
                        return xResult;
                    }
                    // Each element of the Results array becomes one category with its Description
                    // and ID.
                    foreach (JObject xToken in JObject.Parse(xWebResponse)["Results"].GetArray())
                    {
                        xResult.Add(new Structs.AccountingCategory() { Description = xToken["Description"].GetValue<string>(), ID = xToken["ID"].GetValue<int>() });
                    }
                    //Always create a bank category too
                    xResult.Add(new Structs.AccountingCategory() { Description = "Bank", ID = -1 });
                }
            }
            catch (Exception ex)
            {
                // On an exception pMessage is replaced by the exception text rather than appended
                // to, and any categories already read are returned.
                pMessage = ex.Message;
                Utils.WriteLog(ex, Utils.LogType.Pastel);                
                return xResult;
            }

            return xResult;
        }

        /// <summary>
        /// Carries only the analysis types, so it inherits GetAnalysisTypes' behaviour for
        /// non-Pastel systems and failures.
        /// </summary>
        public static Structs.AnalysisMappings GetAnalysisMappings()
        {
            return new Structs.AnalysisMappings()
            {
                AnalysisTypes = GetAnalysisTypes()
            };
        }

        /// <summary>
        /// Only AccountingSystems.Pastel is queried; empty or non-JSON responses give an empty list
        /// with no message, and an exception is only logged, leaving the types read so far in the
        /// list.
        /// </summary>
        public static List<Structs.AnalysisType> GetAnalysisTypes()
        {
            List<Structs.AnalysisType> xResult = new List<Structs.AnalysisType>();
            if (GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Pastel) return xResult;
            try
            {
                string xUserName, xPassword;
                getCredentials(out xUserName, out xPassword);

                string xWebResponse = WebRequests.DoWebRequest(new WebRequests.RequestStruct
                {
                    Method = "GET",
                    DoCredentials = true,
                    UserName = xUserName,
                    Password = xPassword,
                    URL = mBaseUrl + "AnalysisType/Get?apikey=" + mApikey + "&companyid=" + GarletorCache.ActiveVenue.PastelCompanyID,
                    LogType = Utils.LogType.Pastel
                });

                if (!string.IsNullOrEmpty(xWebResponse) && xWebResponse.StartsWith("{"))
                {
                    foreach (JObject xToken in JObject.Parse(xWebResponse)["Results"].GetArray())
                    {
                        Structs.AnalysisType xType = new Structs.AnalysisType()
                        {
                            Description = xToken["Description"].GetValue<string>(),
                            ID = xToken["ID"].GetValue<int>(),
                            Active = xToken["Active"].GetValue<bool>(),
                            AnalysisCategories = new List<Structs.AnalysisCategory>()
                        };

                        // Each type's AnalysisCategories array is copied into the type's category
                        // list.
                        foreach (JObject xCatToken in xToken["AnalysisCategories"].GetArray())
                        {
                            xType.AnalysisCategories.Add(new Structs.AnalysisCategory()
                            {
                                AnalysisTypeID = xCatToken["AnalysisTypeId"].GetValue<string>(),
                                Description = xCatToken["Description"].GetValue<string>(),
                                ID = xCatToken["ID"].GetValue<int>()
                            });
                        }

                        // A null description becomes empty only after the categories are read, so
                        // a failure inside that loop leaves the type out of the list.
                        if (xType.Description == null) xType.Description = string.Empty;
                        xResult.Add(xType);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Pastel);
            }

            return xResult;
        }

        /// <summary>
        /// Returns active revenue centres, inactive ones still assigned to an active terminal, and
        /// inactive ones on inactive terminals that have transactions awaiting export. Errors are
        /// logged and whatever rows were read are returned.
        /// </summary>
        public static List<RevCentreMapping> LoadRevCentreMapping()
        {
            List<RevCentreMapping> xResult = new List<RevCentreMapping>();
            try
            {
                // Transactions in a sales recon. For systems other than Sage300, SageOne and None
                // only recons after the last exported one count: if recon 40 was last exported,
                // IDs from 41 match; with none exported the bound is -2. It also requires that no
                // month end and no accounting export has been exported.
                string xWhereClause = "(SdTransactions.SalesReconID IS NOT NULL" + 
                    (GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Sage300 ||
                     GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.SageOne ||
                     GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.None 
                    ? "" : " AND SdTransactions.SalesReconID >= ISNULL((SELECT TOP 1 D.SalesReconID FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY D.SalesReconID DESC) + 1,-2)"
                    ) +
                    " AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // Month-end form: IDs above the last exported month end, or above 0 when none was
                // exported, and only while no sales recon or accounting export has been exported.
                string xWhereClauseMonth = "(SdTransactions.MonthEndID IS NOT NULL" +
                    (GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Sage300 ||
                     GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.SageOne ||
                     GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.None
                    ? "" : " AND SdTransactions.MonthEndID > ISNULL((SELECT TOP 1 M.MonthEndID FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY M.MonthEndID DESC),0)"
                    ) +
                    " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // Export form keyed on Pastel_ExportID. Since each of the three clauses requires
                // the other two tables to have no exported rows, once one table has exported rows
                // only its own clause can match.
                string xWhereClauseExport = "(SdTransactions.Pastel_ExportID IS NOT NULL" +
                    (GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.Sage300 ||
                     GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.SageOne ||
                     GarletorCache.ActiveVenue.AccountingSystem == Enums.AccountingSystems.None
                    ? "" : " AND SdTransactions.Pastel_ExportID > ISNULL((SELECT TOP 1 A.AccountingExportID FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY A.AccountingExportID DESC),0)"
                    ) +
                    " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // Columns: 0 PosRevenueID, 1 Name, 2 GL account falling back to the name, 3 mapped
                // accounting ID, 4 mapped GUID, 5 IsActive; the transaction test compares
                // RC.POSRevenueID with the expression GetPosRevIDString builds for SdTransactions.
                string xSQL = "SELECT RC.PosRevenueID,RC.Name," +
                     "(ISNULL((SELECT TOP 1 G.GLAccount FROM SdlGLCodes G WITH (NOLOCK) WHERE G.PosRevenueID=RC.PosRevenueID),RC.Name))," +
                     "(SELECT TOP 1 M.Pastel_InternalID FROM SdlPastelMappings M WITH (NOLOCK) WHERE M.PosRevenueID=RC.PosRevenueID)," +
                     "(SELECT TOP 1 M.InternalGUID FROM SdlPastelMappings M WITH (NOLOCK) WHERE M.PosRevenueID=RC.PosRevenueID),RC.IsActive " +
                     "FROM SdlPOSRevenueCentres RC WITH (NOLOCK) WHERE " +
                     "((RC.IsActive=" + DatabaseHandler.SQLBoolean(true) + ") OR " +
                              "((RC.IsActive=" + DatabaseHandler.SQLBoolean(false) + ") " +
                                "AND (RC.PosRevenueID IN (" +
                                    "SELECT PT.RevGroup FROM SdPosTerminals PT WITH (NOLOCK) " +
                                                      "WHERE PT.RevGroup IS NOT NULL AND PT.IsActive=" + DatabaseHandler.SQLBoolean(true) + "" +
                                    "))) OR " +
                             "(((RC.IsActive=" + DatabaseHandler.SQLBoolean(false) + ") " +
                                "AND (RC.PosRevenueID IN (" +
                                    "SELECT PT.RevGroup FROM SdPosTerminals PT WITH (NOLOCK) " +
                                                      "WHERE PT.RevGroup IS NOT NULL AND PT.IsActive=" + DatabaseHandler.SQLBoolean(false) + "" +
                                    ")))" +
                                   " AND (EXISTS (SELECT (SdTransactions.ProductID) FROM SdTransactions WITH (NOLOCK) " +
                                            "WHERE ((" + xWhereClauseExport + ") OR (" + xWhereClause + ") OR (" + xWhereClauseMonth + ")) AND RC.POSRevenueID=" + GetPosRevIDString("SdTransactions") +
                                             "))" +
                             "))";

                using (IDatabase xDB = DatabaseHandler.GetDatabaseHandler())
                {
                    xDB.CreateCommand(xSQL);
                    xDB.SetCommandTimeout(0);
                    using (DbDataReader xReader = xDB.ExecuteReader())
                    {
                        while (xReader.Read())
                        {
                            RevCentreMapping xRC = new RevCentreMapping();
                            xRC.PosRevenueID = xDB.SQLGetId(xReader, 0);
                            xRC.Name = xDB.SQLGetString(xReader, 1);
                            xRC.GLAccount = xDB.SQLGetString(xReader, 2);
                            // AccountingID and InternalGUID come from the revenue centre's row in
                            // SdlPastelMappings, where one exists.
                            xRC.AccountingID = xDB.SQLGetId(xReader, 3);
                            xRC.InternalGUID = xDB.SQLGetGuid(xReader, 4).ToString();
                            xRC.IsActive = xDB.SQLGetBoolean(xReader, 5);
                            xResult.Add(xRC);
                        }
                    }
                }               
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Pastel);
            }

            return xResult;
        }
    }
}
