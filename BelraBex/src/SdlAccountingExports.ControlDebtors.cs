/*
 * Builds the venue's control debtor records as JSON customer objects and, unless the venue uses
 * QuickBooks Online, posts each one to "Customer/Save". The records are a guest control and, for
 * Sage Pastel only, a deposit control. A customer category is created first whenever the record's
 * category ID is not yet positive. IDs returned by the service are written back onto
 * SdlCache.ActiveVenue and persisted with saveVenueDetail, so later runs update the same records
 * instead of creating new ones. Any failed web call or link returns false with a message, leaving
 * the venue fields already saved in place.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Net.Mime;
using System.Windows.Forms;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns true when every post and link succeeds; pObjList is replaced with a new list, so
        /// any incoming contents are discarded, and on failure it keeps the objects added so far.
        /// </summary>
        public static bool Debtors(int pExportID, ref List<JObject> pObjList, out string pMessage)
        {
            string webResponse = pMessage = string.Empty;
            JObject jObject = new JObject();
            pObjList = new List<JObject>();

            // The guest category is created only while its stored ID is zero or negative;
            // QuickBooks Online skips this because nothing is posted for it.
            if (SdlCache.ActiveVenue.PastelCustomerCatGuest <= 0 && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.QuickBooksOnline)
            {
                webResponse = string.Empty;
                jObject = new JObject();
                // The current non-positive ID is sent as-is, and the service's reply supplies the
                // real ID that replaces it.
                jObject["ID"] = SdlCache.ActiveVenue.PastelCustomerCatGuest;
                jObject["Description"] = "Guest";
                if (!getWebResponse("CustomerCategory/Save", jObject, ref webResponse, pExportID, true))
                {
                    pMessage = webResponse;
                    return false;
                }
                else
                {
                    jObject = Newtonsoft.Json.Linq.JObject.Parse(webResponse);
                    SdlCache.ActiveVenue.PastelCustomerCatGuest = (int)jObject["ID"];
                    // Persisting straight away keeps the new category ID even if a later step in
                    // this method fails.
                    saveVenueDetail();
                }
            }

            // Setting GuestControl true is what later routes the returned ID into
            // PastelGuestControlID; the -1 account, reservation and contact IDs keep this record
            // out of the link branches.
            jObject = new JObject();
            jObject["CashSale"] = false;
            jObject["GuestControl"] = true;
            jObject["DepositControl"] = false;
            jObject["AccountID"] = -1;
            jObject["ReservationID"] = -1;
            jObject["ContactID"] = -1;
            jObject["ContactName"] = SdlCache.ActiveVenue.PastelDebtorControlAccount;
            jObject["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCustomerCatGuest));
            // A stored ID above zero is sent so the save updates that customer; otherwise 0 is
            // sent, for example a stored -1 becomes 0.
            jObject["ID"] = SdlCache.ActiveVenue.PastelGuestControlID > 0 ? SdlCache.ActiveVenue.PastelGuestControlID : 0;
            // Only the guest control record carries InternalGuid; the deposit record below has no
            // such field.
            jObject["InternalGuid"] = SdlCache.ActiveVenue.PastelDebtorControlGuid;
            jObject["Active"] = true;
            jObject["EnableCustomerZone"] = false;
            jObject["AutoAllocateToOldestInvoice"] = false;
            jObject["CommunicationMethod"] = 1;
            jObject["Name"] = SdlCache.ActiveVenue.PastelDebtorControlAccount;
            jObject["AccountNumber"] = "";
            jObject["TaxReference"] = "";
            jObject["Email"] = "";
            jObject["Mobile"] = "";
            jObject["Telephone"] = "";
            jObject["Fax"] = "";
            jObject["PostalAddress01"] = "";
            jObject["PostalAddress02"] = "";
            jObject["PostalAddress03"] = "";
            jObject["PostalAddress04"] = "";
            jObject["PostalAddress05"] = "";
            pObjList.Add(jObject);

            // The deposit category and deposit control record exist only for Sage Pastel, so other
            // systems export just the guest control.
            if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SagePastel)
            {
                if (SdlCache.ActiveVenue.PastelCatDeposit <= 0)
                {
                    webResponse = string.Empty;
                    jObject = new JObject();
                    jObject["ID"] = SdlCache.ActiveVenue.PastelCatDeposit;
                    jObject["Description"] = "Deposit";
                    // Same create-then-store pattern as the guest category, using
                    // PastelCatDeposit.
                    if (!getWebResponse("CustomerCategory/Save", jObject, ref webResponse, pExportID, true))
                    {
                        pMessage = webResponse;
                        return false;
                    }
                    else
                    {
                        jObject = Newtonsoft.Json.Linq.JObject.Parse(webResponse);
                        SdlCache.ActiveVenue.PastelCatDeposit = (int)jObject["ID"];
                        saveVenueDetail();
                    }
                }

                // DepositControl true routes the returned ID into PastelDepositID during the save
                // loop.
                jObject = new JObject();
                jObject["CashSale"] = false;
                jObject["GuestControl"] = false;
                jObject["DepositControl"] = true;
                jObject["AccountID"] = -1;
                jObject["ReservationID"] = -1;
                jObject["ContactID"] = -1;
                jObject["ContactName"] = SdlCache.ActiveVenue.PastelDepositCode;
                jObject["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCatDeposit));
                jObject["ID"] = SdlCache.ActiveVenue.PastelDepositID > 0 ? SdlCache.ActiveVenue.PastelDepositID : 0;
                jObject["Active"] = true;
                jObject["EnableCustomerZone"] = false;
                jObject["AutoAllocateToOldestInvoice"] = false;
                jObject["CommunicationMethod"] = 1;
                jObject["Name"] = SdlCache.ActiveVenue.PastelDepositCode;
                jObject["AccountNumber"] = "";
                jObject["TaxReference"] = "";
                jObject["Email"] = "";
                jObject["Mobile"] = "";
                jObject["Telephone"] = "";
                jObject["Fax"] = "";
                jObject["PostalAddress01"] = "";
                jObject["PostalAddress02"] = "";
                jObject["PostalAddress03"] = "";
                jObject["PostalAddress04"] = "";
                jObject["PostalAddress05"] = "";
                pObjList.Add(jObject);
            }

            // Under QuickBooks Online the built objects are only returned to the caller, and the
            // method reports success without any web call.
            if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.QuickBooksOnline)
            {
                foreach (JObject pItem in pObjList)
                {
                    webResponse = string.Empty;
                    // Records are saved in list order, guest first, so a failure on the deposit
                    // record still leaves the guest ID stored.
                    if (!getWebResponse("Customer/Save", pItem, ref webResponse, pExportID, true))
                    {
                        pMessage = webResponse;
                        return false;
                    }
                    else
                    {
                        jObject = Newtonsoft.Json.Linq.JObject.Parse(webResponse);
                        // Flags are tested in a fixed order: GuestControl, DepositControl, then
                        // CashSale. The first true flag decides which venue ID field receives the
                        // returned ID, and the record then skips the link checks.
                        if ((bool)pItem["GuestControl"])
                        {
                            SdlCache.ActiveVenue.PastelGuestControlID = (int)jObject["ID"];
                            saveVenueDetail();
                            continue;
                        }
                        if ((bool)pItem["DepositControl"])
                        {
                            SdlCache.ActiveVenue.PastelDepositID = (int)jObject["ID"];
                            saveVenueDetail();
                            continue;
                        }
                        if ((bool)pItem["CashSale"])
                        {
                            SdlCache.ActiveVenue.PastelCashSaleID = (int)jObject["ID"];
                            saveVenueDetail();
                            continue;
                        }
                        // A record with a positive AccountID gets the returned customer ID linked
                        // to that account through addLink, under the field name
                        // "Pastel_InternalID".
                        if ((int)pItem["AccountID"] > 0)
                        {
                            AddLinkStruct pAddLinkStruct = initStruct();
                            pAddLinkStruct.UpdateFieldName = "Pastel_InternalID";
                            pAddLinkStruct.Pastel_InternalID = (int)jObject["ID"];
                            pAddLinkStruct.AccountID = (int)pItem["AccountID"];
                            if (!addLink(pAddLinkStruct))
                            {
                                pMessage = "Could not map object";
                                return false;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if((int)pItem["ReservationID"] > 0) {
                            // Only when AccountID is not positive does a positive ReservationID
                            // link the returned ID to both the contact and the reservation. A
                            // record with neither positive is saved but not linked.
                            AddLinkStruct pAddLinkStruct = initStruct();
                            pAddLinkStruct.UpdateFieldName = "Pastel_InternalID";
                            pAddLinkStruct.Pastel_InternalID = (int)jObject["ID"];
                            pAddLinkStruct.ContactID = (int)pItem["ContactID"];
                            pAddLinkStruct.ReservationID = (int)pItem["ReservationID"];
                            if (!addLink(pAddLinkStruct))
                            {
                                pMessage = "Could not map object";
                                return false;
                            }
                        }
                    }
                }
            }
            // Reached when every save and link succeeded, or when posting was skipped for
            // QuickBooks Online.
            return true;
        }
    }
}
