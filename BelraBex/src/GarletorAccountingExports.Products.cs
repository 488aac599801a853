/*
 * Builds the category, account and bank-account lists that the export sends to the external
 * accounting service, reading GL codes from SdlGlCodes and any existing remote IDs from
 * SdlPastelMappings. Each method replaces its ref JArray, adds error text to the ref message, and
 * reports failure through its bool result; exceptions are logged instead of thrown. When posting,
 * each row or group is saved with getWebResponse, and the remote ID that comes back is recorded
 * through addLink or on the cached venue. Venue settings are read from GarletorCache.ActiveVenue,
 * so it must be loaded before any of these methods is called.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using LANREVO;

using static BelraBex.Structs;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Reads one analysis category per revenue centre. With pPost false it only returns those
        /// rows. With pPost true it merges them with the remote categories of the venue's analysis
        /// type, saves the whole type in one request and links each returned category ID back to
        /// its revenue centre.
        /// </summary>
        private static bool AnalysisCategories(ref JArray pObjList, ref string pMessage, bool pPost = false)
        {
            // pObjList is replaced at once, so an early return or an exception leaves the caller
            // with an empty or partly filled list, not its old contents.
            pObjList = new JArray();
            JArray objArray = new JArray();
            bool result = true;
            JObject jSONItem = new JObject();
            JObject jSONData = new JObject();

            try
            {
                // Each GL code row with a revenue centre becomes one category. Each subquery takes
                // one mapping row for that centre and yields NULL when there is none. With no
                // ORDER BY, which row is taken among several is not fixed.
                string strSQL = @"SELECT G.PosRevenueID,
                                         G.GLAccount,
                                         (SELECT TOP 1 M.Pastel_InternalID FROM SdlPastelMappings M WITH (NOLOCK) WHERE M.PosRevenueID=G.PosRevenueID),
                                         (SELECT TOP 1 M.InternalGUID FROM SdlPastelMappings M WITH (NOLOCK) WHERE M.PosRevenueID=G.PosRevenueID)                                        
                                  FROM SdlGlCodes G WITH (NOLOCK) 
                                  WHERE G.PosRevenueID IS NOT NULL";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(strSQL);
                    db.SetCommandTimeout(0);

                    using (DbDataReader dbReader = db.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            jSONData = new JObject();
                            jSONData["PosRevenueID"] = db.SQLGetId(dbReader, 0);
                            jSONData["Description"] = db.SQLGetString(dbReader, 1);
                            // A missing mapping reads as zero or less and is stored as 0. Later
                            // steps treat an ID of zero or less as not yet linked.
                            var accID = db.SQLGetId(dbReader, 2);
                            jSONData["ID"] = accID <= 0 ? 0 : accID;
                            jSONData["InternalGUID"] = db.SQLGetGuid(dbReader, 3).ToString();
                            // Every row carries the venue's analysis type ID, which the cache
                            // holds as a string.
                            jSONData["AnalysisTypeID"] = GarletorCache.ActiveVenue.AccountingAnalysisTypeID;

                            objArray.Add(jSONData);
                        }
                    }
                }

                // In read-only mode nothing is sent, and the result stays true unless the query
                // threw.
                if (!pPost)
                {
                    foreach (JObject jData in objArray)
                    {
                        pObjList.Add(jData);
                    }
                }
                else
                {
                    // Posting needs a mapped analysis type. Without one the method fails with a
                    // message before any web request.
                    if (string.IsNullOrEmpty(GarletorCache.ActiveVenue.AccountingAnalysisTypeID))
                    {
                        pMessage = "Revenue Centre Analysis type not mapped";
                        result = false;

                        return false;
                    }
                    // Remote types are fetched so local rows can take the IDs of categories that
                    // already exist remotely.
                    var analysisTypes = GetAnalysisTypes();

                    if (!GarletorDB.ListIsNullOrEmpty(analysisTypes))
                    {
                        // The type's numeric ID is compared as text with the cached string ID.
                        var analysisType = analysisTypes.Find(T => T.ID.ToString() == GarletorCache.ActiveVenue.AccountingAnalysisTypeID);

                        foreach (JObject objItem in objArray)
                        {
                            JObject objPush = objItem;

                            // A value above zero means the local mapping already holds a remote
                            // category ID.
                            int pastelid = (int)objPush["ID"];

                            // Unmapped row: it adopts the ID of the remote category with the same
                            // description, if any. For example, a row with Description "4000" and
                            // ID 0 takes ID 17 when the remote type has a category "4000" with ID
                            // 17. A match is only accepted when its ID is above zero.
                            if (pastelid <= 0)
                            {
                                var analysisCatObj = analysisType.AnalysisCategories.Find(AC => AC.Description == objPush["Description"].ToString());

                                if (analysisCatObj.ID > 0)
                                {
                                    objPush["ID"] = analysisCatObj.ID;
                                }
                            }
                            else
                            {
                                var analysisCatObj = analysisType.AnalysisCategories.Find(AC => AC.ID == pastelid);

                                // The mapped ID no longer names a remote category. The code falls
                                // back to a description match, and resets ID to 0 when that also
                                // misses, so the row is sent as a new category.
                                if (analysisCatObj.ID <= 0)
                                {
                                    analysisCatObj = analysisType.AnalysisCategories.Find(AC => AC.Description == objPush["Description"].ToString());

                                    objPush["ID"] = analysisCatObj.ID <= 0 ? 0 : analysisCatObj.ID;
                                }
                            }
                        }

                        // Remote categories that no local row matches by description or by ID are
                        // appended with PosRevenueID -1, so they are still part of the posted
                        // category list.
                        for (int i=0; i< analysisType.AnalysisCategories.Count; i++)
                        {
                            bool found = false;
                            foreach (JObject objPush in objArray)
                            {
                                if (analysisType.AnalysisCategories[i].Description == objPush["Description"].ToString())
                                {
                                    found = true;
                                    break;
                                }
                                else if (analysisType.AnalysisCategories[i].ID == (int)objPush["ID"])
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                objArray.Add(new JObject() { ["Description"] = analysisType.AnalysisCategories[i].Description, ["AnalysisTypeID"] = GarletorCache.ActiveVenue.AccountingAnalysisTypeID, ["ID"] = analysisType.AnalysisCategories[i].ID, ["PosRevenueID"] = -1 });
                            }
                        }
                    }

                    // Copies objArray into pObjList without repeated descriptions. The first row
                    // with a given description wins, so two revenue centres on one GL account
                    // produce a single posted category.
                    foreach (JObject objItem in objArray)
                    {
                        JObject objPush = objItem;

                        bool found = false;

                        foreach (JObject jObj1 in pObjList)
                        {
                            if (jObj1["Description"].ToString() == objPush["Description"].ToString())
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            pObjList.Add(objPush);
                        }
                    }

                    string strResponse = "";

                    // The whole type is saved in one request, with the de-duplicated rows as its
                    // AnalysisCategories.
                    JObject objAnalysisTypePost = new JObject()
                    {
                        ["ID"] = GarletorCache.ActiveVenue.AccountingAnalysisTypeID,
                        ["Active"] = true,
                        ["Description"] = GarletorCache.ActiveVenue.AccAnalysisTypeDescription,
                        ["AnalysisCategories"] = pObjList
                    };

                    // On failure the response text is added to pMessage on a new line, unless
                    // pMessage already contains that exact text, so repeated errors appear once.
                    if (!getWebResponse("AnalysisType/Save", objAnalysisTypePost, ref strResponse, 0, true))
                    {
                        result = false;
                        if (!pMessage.Contains(strResponse))
                        {
                            pMessage += (string.IsNullOrEmpty(pMessage) ? "" : "\n") + strResponse;
                        }
                    }
                    else
                    {
                        // A successful response is parsed as the saved type. An empty ID there is
                        // treated as a failed mapping.
                        JObject jObjResult = JObject.Parse(strResponse);

                        if (jObjResult["ID"].IsNullOrEmpty())
                        {
                            pMessage = "Could not map AnalysisType object";
                            result = false;
                        }
                        else
                        {
                            if (!jObjResult["AnalysisCategories"].IsNullOrEmpty())
                            {
                                // Each returned category that has an ID is linked to every row in
                                // objArray with the same description, storing the remote ID in
                                // Pastel_InternalID. Rows appended from the remote side carry
                                // PosRevenueID -1 and go through addLink with that value too.
                                foreach (JObject objItem in jObjResult["AnalysisCategories"].GetArray())
                                {
                                    if (!objItem["ID"].IsNullOrEmpty())
                                    {
                                        AddLinkStruct analysisCatAdd = initStruct();
                                        analysisCatAdd.UpdateFieldName = "Pastel_InternalID";
                                        analysisCatAdd.GLAccount = objItem["Description"].ToString();
                                        analysisCatAdd.Pastel_InternalID = (int)objItem["ID"];

                                        foreach (JObject objclass in objArray)
                                        {
                                            if (objclass["Description"].ToString() == objItem["Description"].ToString())
                                            {
                                                analysisCatAdd.PosRevenueID = (int)objclass["PosRevenueID"];
                                                if (!addLink(analysisCatAdd))
                                                {
                                                    // A failed link sets the message and result, but the
                                                    // loops continue, so the remaining categories are
                                                    // still linked.
                                                    pMessage = "Could not map AnalysisCategory object";
                                                    result = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and turns the result false. Links already written by
                // addLink before the exception stay in place.
                Utils.WriteLog(ex, Utils.LogType.Exception);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds sales accounts, one per product or levy GL code. With pSupplierProducts it builds
        /// purchase accounts plus the venue's delivery and supplier discount items instead. Unless
        /// AccountingSystem is 2, each account is then saved with Account/Save and its remote ID is
        /// recorded.
        /// </summary>
        private static bool Products(ref JArray pObjList, ref string pMessage, bool pSupplierProducts = false)
        {
            pObjList = new JArray();
            bool result = true;

            JObject jSONItem = new JObject();
            JObject jSONData = new JObject();

            List<JObject> objArray = new List<JObject>();

            string strSQL = "";

            try
            {
                // Supplier mode starts with two fixed items taken from venue settings, both under
                // category 4 "Expenses". Their Supplier* flags decide later that their saved IDs
                // go onto the venue, not into mapping rows.
                if (pSupplierProducts)
                {
                    jSONData = new JObject();

                    jSONData["Name"] = GarletorCache.ActiveVenue.PastelDeliveryCode;
                    jSONData["Description"] = GarletorCache.ActiveVenue.PastelDeliveryDescription;
                    jSONData["Active"] = true;
                    jSONData["SupplierItem"] = false;
                    jSONData["SupplierDiscItem"] = false;
                    jSONData["SupplierDelItem"] = true;

                    jSONItem = new JObject();
                    jSONItem["ID"] = 4;
                    jSONItem["Description"] = "Expenses";
                    jSONData["Category"] = jSONItem;

                    // A venue ID of zero or less is sent as 0, and a null or empty GUID is sent as
                    // Guid.Empty.
                    jSONData["ID"] = GarletorCache.ActiveVenue.PastelDeliveryID > 0 ? GarletorCache.ActiveVenue.PastelDeliveryID : 0;
                    jSONData["InternalGuid"] = !GarletorCache.GuidIsNullOrEmpty(GarletorCache.ActiveVenue.PastelDeliveryGuid) ? GarletorCache.ActiveVenue.PastelDeliveryGuid : Guid.Empty;

                    objArray.Add(jSONData);

                    jSONData = new JObject();

                    jSONData["Name"] = GarletorCache.ActiveVenue.PastelSupDiscCode;
                    jSONData["Description"] = GarletorCache.ActiveVenue.PastelSupDiscDescription;
                    jSONData["Active"] = true;
                    jSONData["SupplierItem"] = false;
                    jSONData["SupplierDiscItem"] = true;
                    jSONData["SupplierDelItem"] = false;

                    jSONItem = new JObject();
                    jSONItem["ID"] = 4;
                    jSONItem["Description"] = "Expenses";
                    jSONData["Category"] = jSONItem;

                    jSONData["ID"] = GarletorCache.ActiveVenue.PastelSupDiscID > 0 ? GarletorCache.ActiveVenue.PastelSupDiscID : 0;
                    jSONData["InternalGuid"] = !GarletorCache.GuidIsNullOrEmpty(GarletorCache.ActiveVenue.PastelSupDiscGuid) ? GarletorCache.ActiveVenue.PastelSupDiscGuid : Guid.Empty;

                    objArray.Add(jSONData);
                }

                if (!pSupplierProducts)
                {
                    // Sales query: one row per distinct combination of GL account, product, levy
                    // and revenue centre. The subquery looks for an open mapping (CloseID NULL)
                    // for the product, or else for the levy. Columns six and seven are NULL
                    // placeholders, read below as CategoryID and SubCategoryID.
                    strSQL = @"SELECT GLAccount,
                                              GLAccountDescription,
                                              (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ( (G.ProductID IS NOT NULL AND SdlPastelMappings.ProductID=G.ProductID AND SdlPastelMappings.CloseID IS NULL) OR (SdlPastelMappings.LevyID=G.LevyID AND SdlPastelMappings.CloseID IS NULL))),
                                              G.ProductID,
                                              G.LevyID,
                                              NULL,
                                              NULL,
                                              G.PosRevenueID
                                        FROM SdlGLCodes G WITH (NOLOCK) WHERE ProductID IS NOT NULL OR LevyID IS NOT NULL
                                        GROUP BY GLAccount,GLAccountDescription,G.ProductID,G.LevyID,G.PosRevenueID";
                }
                else
                {
                    // Purchase query: six columns. The fourth is Purchase_ProductID, and the fifth
                    // and sixth are NULL; the reader stores them as Purchase_CategoryID and
                    // Purchase_SubCategoryID. Only open mappings for the same purchase product
                    // count.
                    strSQL = @"SELECT GLAccount,
                                              GLAccountDescription,
                                              (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ( ((SdlGLCodes.Purchase_ProductID IS NOT NULL) AND (SdlPastelMappings.Purchase_ProductID=SdlGLCodes.Purchase_ProductID)) ) AND SdlPastelMappings.CloseID IS NULL),
                                              Purchase_ProductID,
                                              NULL,
                                              NULL
                                        FROM SdlGLCodes WHERE Purchase_ProductID IS NOT NULL";
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(strSQL);
                    db.SetCommandTimeout(0);

                    using (DbDataReader dbReader = db.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            // Every database row starts with all three Supplier* flags false, so
                            // after a successful save it always takes the addLink path, not the
                            // venue path.
                            jSONData = new JObject();
                            jSONData["Name"] = db.SQLGetString(dbReader, 0);
                            jSONData["Description"] = db.SQLGetString(dbReader, 1);
                            jSONData["Active"] = true;
                            jSONData["SupplierItem"] = false;
                            jSONData["SupplierDiscItem"] = false;
                            jSONData["SupplierDelItem"] = false;

                            jSONItem = new JObject();
                            // Purchase rows go under category 2 "Cost of Sales" and sales rows
                            // under category 1 "Sales". Each row has its own ID fields, and the
                            // link code relies on those keys.
                            if (pSupplierProducts)
                            {
                                jSONItem = new JObject();
                                jSONItem["ID"] = 2;
                                jSONItem["Description"] = "Cost of Sales";
                                jSONData["Category"] = jSONItem;

                                jSONData["Purchase_ProductID"] = db.SQLGetId(dbReader, 3);
                                jSONData["Purchase_CategoryID"] = db.SQLGetId(dbReader, 4);
                                jSONData["Purchase_SubCategoryID"] = db.SQLGetId(dbReader, 5);
                            }
                            else
                            {
                                jSONItem["ID"] = 1;
                                jSONItem["Description"] = "Sales";
                                jSONData["Category"] = jSONItem;

                                jSONData["ProductID"] = db.SQLGetId(dbReader, 3);
                                jSONData["LevyID"] = db.SQLGetId(dbReader, 4);
                                jSONData["CategoryID"] = db.SQLGetId(dbReader, 5);
                                jSONData["SubCategoryID"] = db.SQLGetId(dbReader, 6);
                                jSONData["PosRevenueID"] = db.SQLGetId(dbReader, 7);
                            }

                            // Column three is the remote ID from the mapping subquery. Zero or
                            // below is stored as 0.
                            int id = db.SQLGetId(dbReader, 2);
                            jSONData["ID"] = id > 0 ? id : 0;

                            objArray.Add(jSONData);
                        }
                    }
                }

                //Rather just add products to the list. GL Account might change or the Pastel GL code changes, so can't put a global current one into the product    
                if (GarletorCache.ActiveVenue.AccountingSystem == 2) //XERO
                {
                    // The rows are returned as built. Nothing is saved or linked for this
                    // accounting system.
                    foreach (JObject objnew in objArray)
                    {
                        pObjList.Add(objnew);
                    }

                    result = true;

                    return result;
                }

                // Records accounts saved in this call, so a GL account shared by several products
                // is saved once and reused.
                var prodsAdded = new List<AddLinkStruct>();

                foreach (JObject account in objArray)
                {
                    string strResponse = "";

                    // When no account matches, the result has an empty GLAccount, and the branches
                    // below test for that.
                    var mapping = prodsAdded.Find(G => G.GLAccount == account["Name"].ToString());

                    // There are three outcomes. A new account whose save failed; an account
                    // already saved in this call, which only gets a link; and a new account saved
                    // successfully. Short-circuit evaluation means a repeated GL account never
                    // reaches getWebResponse. For example, products 5 and 9 both on account 4000:
                    // product 5 saves 4000 and is recorded, then product 9 finds it and is linked
                    // with the same remote ID.
                    if (string.IsNullOrEmpty(mapping.GLAccount) && !getWebResponse("Account/Save", account, ref strResponse, 0, true))
                    {
                        result = false;

                        // The failed save's response is added to pMessage once, as in
                        // AnalysisCategories, and the loop goes on with the next account.
                        if (!pMessage.Contains(strResponse))
                        {
                            pMessage += (string.IsNullOrEmpty(pMessage) ? "" : "\n") + strResponse;
                        }
                    }
                    else if (!string.IsNullOrEmpty(mapping.GLAccount))
                    {
                        AddLinkStruct existingLink = initStruct();
                        existingLink.UpdateFieldName = "Pastel_InternalID";
                        existingLink.Pastel_InternalID = mapping.Pastel_InternalID;
                        existingLink.GLAccount = account["Name"].ToString();
                        // JObject returns null for a key the row lacks, so purchase fields on a
                        // sales row, and sales fields on a purchase row, are sent as -1.
                        existingLink.ProductID = account["ProductID"] != null ? (int)account["ProductID"] : -1;
                        existingLink.CategoryID = account["CategoryID"] != null ? (int)account["CategoryID"] : -1;
                        existingLink.SubCategoryID = account["SubCategoryID"] != null ? (int)account["SubCategoryID"] : -1;
                        existingLink.LevyID = account["LevyID"] != null ? (int)account["LevyID"] : -1;
                        existingLink.Purchase_ProductID = account["Purchase_ProductID"] != null ? (int)account["Purchase_ProductID"] : -1;
                        existingLink.Purchase_CategoryID = account["Purchase_CategoryID"] != null ? (int)account["Purchase_CategoryID"] : -1;
                        existingLink.Purchase_SubCategoryID = account["Purchase_SubCategoryID"] != null ? (int)account["Purchase_SubCategoryID"] : -1;
                        existingLink.PosRevenueID = account["PosRevenueID"] != null ? (int)account["PosRevenueID"] : -1;

                        if (!addLink(existingLink))
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        // The save response is parsed for the new remote ID used below.
                        jSONData = JObject.Parse(strResponse);

                        // The venue-level items store their remote ID on the cached venue and
                        // persist it with saveVenueDetail; no mapping row is written for them.
                        if ((bool)account["SupplierItem"])
                        {
                            GarletorCache.ActiveVenue.PastelSupplierItemID = (int)jSONData["ID"];
                            saveVenueDetail();
                        }
                        else if ((bool)account["SupplierDiscItem"])
                        {
                            GarletorCache.ActiveVenue.PastelSupDiscID = (int)jSONData["ID"];
                            saveVenueDetail();
                        }
                        else if ((bool)account["SupplierDelItem"])
                        {
                            GarletorCache.ActiveVenue.PastelDeliveryID = (int)jSONData["ID"];
                            saveVenueDetail();
                        }
                        else
                        {
                            // Ordinary accounts get a mapping row that ties the remote ID to the
                            // product, levy or purchase product IDs carried on the row.
                            AddLinkStruct newLink = initStruct();
                            newLink.UpdateFieldName = "Pastel_InternalID";
                            newLink.Pastel_InternalID = (int)jSONData["ID"];
                            newLink.GLAccount = account["Name"].ToString();
                            newLink.ProductID = account["ProductID"] != null ? (int)account["ProductID"] : -1;
                            newLink.CategoryID = account["CategoryID"] != null ? (int)account["CategoryID"] : -1;
                            newLink.SubCategoryID = account["SubCategoryID"] != null ? (int)account["SubCategoryID"] : -1;
                            newLink.LevyID = account["LevyID"] != null ? (int)account["LevyID"] : -1;
                            newLink.Purchase_ProductID = account["Purchase_ProductID"] != null ? (int)account["Purchase_ProductID"] : -1;
                            newLink.Purchase_CategoryID = account["Purchase_CategoryID"] != null ? (int)account["Purchase_CategoryID"] : -1;
                            newLink.Purchase_SubCategoryID = account["Purchase_SubCategoryID"] != null ? (int)account["Purchase_SubCategoryID"] : -1;
                            newLink.PosRevenueID = account["PosRevenueID"] != null ? (int)account["PosRevenueID"] : -1;

                            // Recorded before addLink runs, so later rows with the same GL account
                            // reuse this remote ID even if this link fails.
                            prodsAdded.Add(newLink);

                            if (!addLink(newLink))
                            {
                                result = false;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged and returns false. Accounts saved and links made before
                // it are not rolled back.
                Utils.WriteLog(ex, Utils.LogType.Exception);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Builds bank accounts from payment-type GL codes plus at most one expense-type row.
        /// Unless AccountingSystem is 2, each is saved with BankAccount/Save and its remote ID is
        /// linked back.
        /// </summary>
        private static bool PaymentTypes(ref JArray pObjList, ref string pMessage)
        {
            pObjList = new JArray();
            bool result = true;

            JObject jSONItem = new JObject();
            List<JObject> objArray = new List<JObject>();

            string strSQL = "";

            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    strSQL = @"SELECT GLAccount,
                                      GLAccountDescription,
                                      (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=SdlGLCodes.PaymentTypeID AND SdlPastelMappings.CloseID IS NULL),
                                      (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=SdlGLCodes.PaymentTypeID AND SdlPastelMappings.CloseID IS NULL),
                                       PaymentTypeID
                               FROM SdlGLCodes WHERE PaymentTypeID IS NOT NULL";

                    db.CreateCommand(strSQL);
                    db.SetCommandTimeout(0);


                    using (DbDataReader dbReader = db.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            jSONItem = new JObject();
                            jSONItem["Name"] = db.SQLGetString(dbReader, 0);
                            // Name, XeroCode and BankName all carry the GL account code from
                            // column one.
                            jSONItem["XeroCode"] = jSONItem["Name"];
                            jSONItem["Description"] = db.SQLGetString(dbReader, 1);
                            jSONItem["BankName"] = jSONItem["Name"];
                            jSONItem["Active"] = true;
                            jSONItem["Default"] = false;
                            // The remote ID comes from an open mapping for the payment type, with
                            // 0 when none exists. The GUID from the same kind of lookup is kept as
                            // a Guid value.
                            int id = db.SQLGetId(dbReader, 2);
                            jSONItem["ID"] = id > 0 ? id : 0;
                            jSONItem["InternalGuid"] = db.SQLGetGuid(dbReader, 3);
                            jSONItem["PaymentTypeID"] = db.SQLGetId(dbReader, 4);

                            objArray.Add(jSONItem);
                        }
                    }
                    //Expenses
                    strSQL = @"SELECT GLAccount,
                                      GLAccountDescription,
                                      (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL),
                                      (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL),
                                       ExpenseTypeID
                               FROM SdlGLCodes WHERE ExpenseTypeID IS NOT NULL AND ExpenseTypeID = " + 6;

                    // The second query reuses the same handler and replaces the previous command
                    // text. Only rows for expense type 6 are selected.
                    db.CreateCommand(strSQL);
                    db.SetCommandTimeout(0);

                    using (DbDataReader dbReader = db.ExecuteReader())
                    {
                        // Only the first matching row is used, because the reader is advanced once
                        // with if, not looped.
                        if (dbReader.Read())
                        {
                            int ExpenseTypeID = db.SQLGetId(dbReader, 4);
                            jSONItem = new JObject();
                            jSONItem["Name"] = db.SQLGetString(dbReader, 0);
                            jSONItem["Description"] = db.SQLGetString(dbReader, 1);
                            jSONItem["BankName"] = jSONItem["Name"];
                            jSONItem["XeroCode"] = jSONItem["Name"];
                            jSONItem["Active"] = true;
                            jSONItem["Default"] = false;
                            // Only this expense row is flagged CommissionPaid; payment-type rows
                            // do not set the field.
                            jSONItem["CommissionPaid"] = true;
                            int id = db.SQLGetId(dbReader, 2);
                            jSONItem["ID"] = id > 0 ? id : 0;
                            jSONItem["InternalGuid"] = db.SQLGetGuid(dbReader, 3);
                            jSONItem["ExpenseTypeID"] = ExpenseTypeID;

                            objArray.Add(jSONItem);
                        }
                    }

                    //Rather just add products paymentTypes to the list. GL Account might change or the Pastel GL code changes, so can't put a global current one into the product
                    if (GarletorCache.ActiveVenue.AccountingSystem == 2) //XERO
                    {
                        // The rows are returned as built. Nothing is saved or linked for this
                        // accounting system.
                        foreach (JObject objnew in objArray)
                        {
                            pObjList.Add(objnew);
                        }

                        result = true;

                        return result;
                    }

                    // Same reuse scheme as in Products: each GL account is saved once per call,
                    // and later rows with the same Name only get a link.
                    var paymentTypesAdded = new List<AddLinkStruct>();

                    foreach (JObject bankAccount in objArray)
                    {
                        string strResponse = "";

                        var mapping = paymentTypesAdded.Find(G => G.GLAccount == bankAccount["Name"].ToString());

                        // Short-circuit evaluation skips the save for an account already saved in
                        // this call. A failed save adds its response to pMessage once and moves
                        // on.
                        if (string.IsNullOrEmpty(mapping.GLAccount) && !getWebResponse("BankAccount/Save", bankAccount, ref strResponse, 0, true))
                        {
                            result = false;
                            if (!pMessage.Contains(strResponse))
                            {
                                pMessage += (string.IsNullOrEmpty(pMessage) ? "" : "\n") + strResponse;
                            }
                        }
                        else if (!string.IsNullOrEmpty(mapping.GLAccount))
                        {
                            AddLinkStruct existingLink = initStruct();
                            existingLink.UpdateFieldName = "Pastel_InternalID";
                            existingLink.Pastel_InternalID = mapping.Pastel_InternalID;
                            existingLink.GLAccount = bankAccount["Name"].ToString();
                            // A payment-type row has no ExpenseTypeID key and the expense row has
                            // no PaymentTypeID key, so the missing one is sent as -1.
                            existingLink.PaymentTypeID = bankAccount["PaymentTypeID"] != null ? (int)bankAccount["PaymentTypeID"] : -1;
                            existingLink.ExpenseTypeID = bankAccount["ExpenseTypeID"] != null ? (int)bankAccount["ExpenseTypeID"] : -1;

                            if (!addLink(existingLink))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            // Every newly saved bank account gets a mapping row. Unlike Products,
                            // there are no venue-level items here.
                            jSONItem = JObject.Parse(strResponse);

                            AddLinkStruct newLink = initStruct();
                            newLink.UpdateFieldName = "Pastel_InternalID";
                            newLink.Pastel_InternalID = (int)jSONItem["ID"];
                            newLink.GLAccount = bankAccount["Name"].ToString();
                            newLink.PaymentTypeID = bankAccount["PaymentTypeID"] != null ? (int)bankAccount["PaymentTypeID"] : -1;
                            newLink.ExpenseTypeID = bankAccount["ExpenseTypeID"] != null ? (int)bankAccount["ExpenseTypeID"] : -1;

                            // Recorded before addLink, so a later row with the same GL account
                            // reuses this remote ID even if this link fails.
                            paymentTypesAdded.Add(newLink);

                            if (!addLink(newLink))
                            {
                                result = false;
                            }
                        }
                    }
                }//End of using
            }
            catch (Exception ex)
            {
                // An exception anywhere, including inside the using block, is logged and returns
                // false. The handler is still disposed, and earlier saves and links are kept.
                Utils.WriteLog(ex, Utils.LogType.Exception);
                result = false;
            }

            return result;
        }
    }
}
