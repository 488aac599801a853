/*
 * Collects the suppliers that appear on goods-received records for one export window, turns each
 * into a JObject for the accounting export, and, when posting, saves each one through the
 * "Supplier/Save" web call and stores the returned ID against the account. Suppliers stores
 * pDoPost in the shared mIsPost field first. It then queries, shapes the rows into pObjList, and
 * optionally posts. On any failure it returns false with the reason in pMessage.
 */
using Newtonsoft.Json.Linq;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Collections.Generic;
using SBase;

namespace BelraBex {

    public partial class SdlAccountingExports {

        /// <summary>
        /// Export suppliers to Pastel
        /// </summary>
        /// <param name="pObjList">Return a list of Accounting Suppliers that we want to export</param>
        public static bool Suppliers(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, Enums.ReportAccountingType pReportAccountingType=Enums.ReportAccountingType.CloseAndPost) {
            int iID = 0;
            JObject oJson = new JObject();
            pMessage = "";

            mIsPost = pDoPost;

            // When the venue excludes suppliers, this returns true before pObjList is replaced, so
            // the caller's list is left as it was and pMessage stays empty.
            if (GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs) {
                return true;
            }

            try {
                // A fresh list is assigned before the query runs. If an exception occurs later,
                // the caller keeps whatever rows were added up to that point.
                pObjList = new List<JObject>();
                // The reader indexes below rely on this column order: 0 to 13 are account fields,
                // 14 is the contact's first and last name joined by a space, 15 is the mapped
                // supplier ID and 16 is the mapped guid. The IN subquery's parenthesis is left
                // open here so that the filter for the report type can be appended, and it is
                // closed after the switch.
                string sSql = "SELECT AccountID,Name,VATRegNo,Email,AddrWebURL,TelNumberCell,TelNumberWork,FaxNumberWork,AddressPostalAddress,AddressPostalCity,AddressPostalCode,AddressPostalProv,AddressPostalCntryID,AccountNumber,(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE " + GarletorCache.GetSharedTableName("SdContacts") + ".ContactID=" + GarletorCache.GetSharedTableName("SdAccounts") + ".ContactID),(SELECT SdlPastelMappings.Pastel_Supplier_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_Supplier_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=" + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID),(SELECT SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=" + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID) FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID IN (SELECT SupplierID FROM SdlGoodsReceivedHeader WHERE SupplierID IS NOT NULL AND SupplierID <> " + GarletorCache.ActiveVenue.AccountID + "";
                switch (pReportAccountingType) {
                    case Enums.ReportAccountingType.CloseAndPost:
                        // For CloseAndPost, the goods-received rows are limited by the condition
                        // that getIDString builds from the start and end export IDs.
                        sSql += " AND " + getIDString(pStartExportID, pExportID);
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        // For DayEnd, a receipt must be later than the previous recon's date, or
                        // there must be no earlier recon, and it must be no later than this
                        // recon's date. For example, with pExportID 10 and recon 9 present, the
                        // window runs from just after recon 9's date up to and including recon
                        // 10's date.
                        sSql += " AND (((SELECT TOP 1 SalesReconDate FROM SdSalesRecon WHERE SalesReconID < " + pExportID + " ORDER BY SalesReconID DESC) IS NULL) OR (SdlGoodsReceivedHeader.DateTimeReceived > (SELECT TOP 1 SalesReconDate FROM SdSalesRecon WHERE SalesReconID < " + pExportID + " ORDER BY SalesReconID DESC)))";
                        sSql += " AND (SdlGoodsReceivedHeader.DateTimeReceived <= (SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + pExportID + "))";
                        break;
                    case Enums.ReportAccountingType.MonthEnd:
                        // For MonthEnd, the same window logic is applied using SdlMonthEnds dates
                        // in place of sales recons.
                        sSql += " AND (((SELECT TOP 1 MonthEndDate FROM SdlMonthEnds WHERE MonthEndID < " + pExportID + " ORDER BY MonthEndID DESC) IS NULL) OR (SdlGoodsReceivedHeader.DateTimeReceived > (SELECT TOP 1 MonthEndDate FROM SdlMonthEnds WHERE MonthEndID < " + pExportID + " ORDER BY MonthEndID DESC)))";
                        sSql += " AND (SdlGoodsReceivedHeader.DateTimeReceived <= (SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID = " + pExportID + "))";
                        break;
                }
                sSql += ")";

                using (IDatabase oData = DatabaseHandler.GetDatabaseHandler("")) {
                    oData.CreateCommand(sSql, null);
                    oData.SetCommandTimeout(0);
                    using (System.Data.Common.DbDataReader myreader = oData.ExecuteReader()) {
                        while (myreader.Read()) {
                            oJson = new JObject();
                            oJson["AccountID"] = oData.SQLGetId(myreader, 0);
                            oJson["Name"] = oData.SQLGetString(myreader, 1);
                            oJson["TaxReference"] = oData.SQLGetString(myreader, 2);
                            oJson["Email"] = SBase.ValidateText.VerifyEmail(oData.SQLGetString(myreader, 3));
                            oJson["WebAddress"] = oData.SQLGetString(myreader, 4);
                            oJson["Mobile"] = oData.SQLGetString(myreader, 5);
                            oJson["Telephone"] = oData.SQLGetString(myreader, 6);
                            oJson["Fax"] = oData.SQLGetString(myreader, 7);
                            oJson["PostalAddress01"] = oData.SQLGetStringMax(myreader, 8, 99);
                            oJson["PostalAddress02"] = oData.SQLGetStringMax(myreader, 9, 99);
                            oJson["PostalAddress03"] = oData.SQLGetStringMax(myreader, 10, 99);
                            oJson["PostalAddress04"] = oData.SQLGetStringMax(myreader, 11, 99);
                            oJson["PostalAddress05"] = GarletorCache.GetCountryString(oData.SQLGetId(myreader, 12));
                            // The "<Unspecified>" country placeholder is exported as an empty
                            // string.
                            if (oJson["PostalAddress05"].ToString().Trim() == "<Unspecified>") {
                                oJson["PostalAddress05"] = string.Empty;
                            }
                            oJson["AccountNumber"] = oData.SQLGetString(myreader, 13);
                            // When an account number exists, it overwrites Name, so the exported
                            // name is the account number and not the account name.
                            if (!string.IsNullOrEmpty(oJson["AccountNumber"].ToString())) {
                                oJson["Name"] = oJson["AccountNumber"];
                            }
                            oJson["ContactName"] = oData.SQLGetString(myreader, 14);                            
                            iID = oData.SQLGetId(myreader, 15);
                            // Any mapped ID that is not positive is exported as 0.
                            oJson["ID"] = (iID > 0) ? iID : 0;
                            oJson["InternalGuid"] = oData.SQLGetGuid(myreader, 16);
                            oJson["Active"] = true;
                            oJson["AutoAllocateToOldestInvoice"] = false;

                            // The email value checked here has already passed through VerifyEmail.
                            // Method 1 is used when that value is empty, and method 3 otherwise.
                            if (string.IsNullOrEmpty(oJson["Email"].ToString())) {
                                oJson["CommunicationMethod"] = 1;
                            } else {
                                oJson["CommunicationMethod"] = 3;
                            }

                            // The venue's own account is skipped here as well as in the SQL
                            // filter.
                            if ((int)oJson["AccountID"] != GarletorCache.ActiveVenue.AccountID) {
                                pObjList.Add(oJson);
                            }
                        }
                    }
                }

                if (pDoPost) {
                    // Posting happens only when pDoPost is true and the accounting system is not
                    // 2. Otherwise the built list is simply returned to the caller.
                    if (GarletorCache.ActiveVenue.AccountingSystem != 2) {
                        string sJson = "";
                        foreach (var suppList in pObjList) {
                            sJson = "";
                            // The first failed save stops the loop and returns the response text.
                            // Suppliers saved and mapped earlier in the loop are not undone.
                            if (!getWebResponse("Supplier/Save", suppList, ref sJson, pExportID, true)) {
                                pMessage = sJson;
                                return false;
                            }
                            // The ID in the save response is linked to the local AccountID in the
                            // Pastel_Supplier_InternalID mapping field, which column 15 of the
                            // query reads back on the next export.
                            oJson = JObject.Parse(sJson);
                            var oAddLinkStruct = initStruct();
                            oAddLinkStruct.Pastel_InternalID = (int)oJson["ID"];
                            oAddLinkStruct.UpdateFieldName = "Pastel_Supplier_InternalID";
                            oAddLinkStruct.AccountID = (int)suppList["AccountID"];

                            if (!addLink(oAddLinkStruct)) {
                                pMessage = "Could not map object";
                                return false;
                            }
                        }
                    }
                }
            } catch (System.Exception ex) {
                // Any exception, from the query or from parsing a response, is logged and its
                // message is returned in pMessage.
                pMessage = ex.Message;
                Utils.WriteLog(ex, Utils.LogType.Error);
                return false;
            }
            return true;
        }        
    }
}
