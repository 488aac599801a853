/*
 * Builds customer records as JSON objects for an accounting export and can post them to a remote
 * accounting service. Debtors first makes sure the customer categories have remote IDs, because
 * every record it builds embeds one. It then collects a cash-sale record, one record per account
 * with activity in the export range, and either summary control records or one record per
 * reservation contact. When posting, it sends each record, stores each returned ID either on
 * SdlCache.ActiveVenue (persisted through saveVenueDetail) or as a mapping row through addLink.
 * SaveTaxMappings writes or removes tax mapping links, and miscSupplier builds and optionally
 * posts a single fixed supplier record.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Data.Common;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using DatabaseHandlers.DatabaseInterface;

using LanteLio;
using LANREVO;
using SBase;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns false on accounting system 3, on any failed web call or mapping, and on any
        /// exception. pMessage is filled only for web and mapping failures, so other false results
        /// come back with an empty message. pObjList is always replaced, so whatever list the
        /// caller passed in is discarded.
        /// </summary>
        public static bool Debtors(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage)
        {
            // Set before the early return below, so the shared static flag reflects pDoPost even
            // when the method does nothing else.
            mIsPost = pDoPost;
            pMessage = "";
            string webErrString = "";
            JObject objClass = new JObject();
            // A new list is assigned here, so on the early return the caller receives an empty
            // list rather than its own.
            pObjList = new List<JObject>();
            if (SdlCache.ActiveVenue.AccountingSystem == 3) return false;    // Not ready yet
            string pSQL = "";
            try
            {
                // Categories are created only when posting to a system other than Xero. They must
                // be resolved before any record is built, because records copy these category IDs.
                // If nothing is posted, a record can carry an ID of zero or below.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                {
                    // Each of these blocks follows the same pattern. For example,
                    // PastelCustomerCatCash of 0 sends ID 0 with "Cash Sale". A response of {"ID":
                    // 57} stores 57 and persists it, so later runs skip the call.
                    if (SdlCache.ActiveVenue.PastelCustomerCatCash <= 0)
                    {
                        webErrString = "";
                        objClass = new JObject();
                        objClass["ID"] = SdlCache.ActiveVenue.PastelCustomerCatCash;  // New so pass 0
                        objClass["Description"] = ("Cash Sale");
                        // On success the ref string holds the response body, which is parsed
                        // below. On failure it holds the text handed back as pMessage, and
                        // categories already saved by earlier blocks stay saved.
                        if (!getWebResponse("CustomerCategory/Save", objClass, ref webErrString, pExportID, true))
                        {
                            pMessage = webErrString;
                            return false;
                        }
                        objClass = JObject.Parse(webErrString);
                        // The explicit int cast throws if the response has no usable ID. The outer
                        // catch then logs the error and returns false with pMessage still empty.
                        SdlCache.ActiveVenue.PastelCustomerCatCash = (int)objClass["ID"];
                        saveVenueDetail();
                    }
                    if (SdlCache.ActiveVenue.PastelCustomerCatGuest <= 0)
                    {
                        webErrString = "";
                        objClass = new JObject();
                        objClass["ID"] = SdlCache.ActiveVenue.PastelCustomerCatGuest;  // New so pass 0
                        objClass["Description"] = ("Guest");
                        if (!getWebResponse("CustomerCategory/Save", objClass, ref webErrString, pExportID, true))
                        {
                            pMessage = webErrString;
                            return false;
                        }
                        objClass = JObject.Parse(webErrString);
                        SdlCache.ActiveVenue.PastelCustomerCatGuest = (int)objClass["ID"];
                        saveVenueDetail();
                    }
                    // The deposit category is needed only for SageOneAccounting, so other systems
                    // never request it.
                    if (SdlCache.ActiveVenue.PastelCatDeposit <= 0 && SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
                    {
                        webErrString = "";
                        objClass = new JObject();
                        objClass["ID"] = SdlCache.ActiveVenue.PastelCatDeposit;  // New so pass 0
                        objClass["Description"] = ("Deposit");
                        if (!getWebResponse("CustomerCategory/Save", objClass, ref webErrString, pExportID, true))
                        {
                            pMessage = webErrString;
                            return false;
                        }
                        objClass = JObject.Parse(webErrString);
                        SdlCache.ActiveVenue.PastelCatDeposit = (int)objClass["ID"];
                        saveVenueDetail();
                    }
                    if (SdlCache.ActiveVenue.PastelCustomerCatCompany <= 0)
                    {
                        webErrString = "";
                        objClass = new JObject();
                        objClass["ID"] = SdlCache.ActiveVenue.PastelCustomerCatCompany;  // New so pass 0
                        objClass["Description"] = ("Company");
                        if (!getWebResponse("CustomerCategory/Save", objClass, ref webErrString, pExportID, true))
                        {
                            pMessage = webErrString;
                            return false;
                        }
                        objClass = JObject.Parse(webErrString);
                        SdlCache.ActiveVenue.PastelCustomerCatCompany = (int)objClass["ID"];
                        saveVenueDetail();
                    }
                }
                // The cash-sale record is added while no cash-sale ID is stored yet, or always for
                // Xero. For other systems it is sent once, and after its ID is stored it is left
                // out of later exports.
                if (SdlCache.ActiveVenue.PastelCashSaleID <= 0 || SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero)
                {
                    // CASH SALE
                    objClass = new JObject();
                    objClass["CashSale"] = true;
                    objClass["DepositControl"] = false;
                    objClass["GuestControl"] = false;
                    objClass["AccountID"] = -1;
                    objClass["ReservationID"] = -1;
                    objClass["Active"] = true;
                    objClass["Name"] = ("Cash Sales");
                    // Outside Xero this ID is zero or below here, because of the condition above,
                    // so the record is sent as new.
                    objClass["ID"] = SdlCache.ActiveVenue.PastelCashSaleID;
                    objClass["InternalGuid"] = SdlCache.ActiveVenue.PastelCashSaleGuid;
                    objClass["CommunicationMethod"] = 0;
                    objClass["EnableCustomerZone"] = false;
                    objClass["AutoAllocateToOldestInvoice"] = false;
                    objClass["AccountNumber"] = "";
                    objClass["TaxReference"] = "";
                    objClass["Email"] = "";
                    objClass["Mobile"] = "";
                    objClass["Telephone"] = "";
                    objClass["Fax"] = "";
                    objClass["PostalAddress01"] = "";
                    objClass["PostalAddress02"] = "";
                    objClass["PostalAddress03"] = "";
                    objClass["PostalAddress04"] = "";
                    objClass["PostalAddress05"] = "";
                    // The cash category ID may still be zero or below when not posting, since the
                    // category step was skipped.
                    objClass["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCustomerCatCash));
                    pObjList.Add(objClass);
                }
                // The handler is disposed when this block ends, and both queries below run on it
                // one after the other.
                using (IDatabase qSql = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The query selects accounts with invoices or transactions whose IDs fall in
                    // the range given by getIDString, plus the venue's own account. Column 14 is
                    // the account's linked contact name, or else the first contact carrying that
                    // AccountID. Columns 15 and 16 are the first mapping rows holding a remote ID
                    // and a GUID. The reads below depend on this column order.
                    pSQL = "SELECT AccountID,Name,VATRegNo,Email,AddrWebURL,TelNumberCell,TelNumberWork,FaxNumberWork,AddressPostalAddress,AddressPostalCity,AddressPostalCode,AddressPostalProv,AddressPostalCntryID,AccountNumber,ISNULL((SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=" + SdlCache.GetSharedTableName("SdAccounts") + ".ContactID), (SELECT TOP 1 ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".AccountID=" + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID)),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=" + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=" + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID) FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE ((AccountID IN (SELECT AccountID FROM SdInvoices WHERE AccountID IS NOT NULL AND " + SdlAccountingExports.getIDString(pStartExportID, pExportID) + ")) OR (AccountID IN (SELECT AccountID FROM SdTransactions WHERE AccountID IS NOT NULL AND " + SdlAccountingExports.getIDString(pStartExportID, pExportID) + ")) OR (AccountID=" + SdlCache.ActiveVenue.AccountID.ToString() + "))";
                    qSql.CreateCommand(pSQL);
                    qSql.SetCommandTimeout(0);
                    using (DbDataReader qRecordset = qSql.ExecuteReader())
                    {
                        while (qRecordset.Read())
                        {
                            objClass = new JObject();
                            objClass["CashSale"] = false;
                            objClass["DepositControl"] = false;
                            objClass["GuestControl"] = false;
                            objClass["ReservationID"] = -1;
                            // Each ordinal matches the SELECT list above, from 0 for AccountID
                            // through 16 for the mapping GUID.
                            objClass["AccountID"] = qSql.SQLGetId(qRecordset, 0);
                            objClass["Name"] = qSql.SQLGetString(qRecordset, 1);
                            objClass["TaxReference"] = qSql.SQLGetString(qRecordset, 2);
                            // The email is passed through VerifyEmail before storing. The
                            // CommunicationMethod choice below tests this result, not the raw
                            // column.
                            objClass["Email"] = SBase.ValidateText.VerifyEmail(qSql.SQLGetString(qRecordset, 3));
                            objClass["WebAddress"] = qSql.SQLGetString(qRecordset, 4);
                            objClass["Mobile"] = qSql.SQLGetString(qRecordset, 5);
                            objClass["Telephone"] = qSql.SQLGetString(qRecordset, 6);
                            objClass["Fax"] = qSql.SQLGetString(qRecordset, 7);
                            objClass["PostalAddress01"] = qSql.SQLGetStringMax(qRecordset, 8, 99);
                            objClass["PostalAddress02"] = qSql.SQLGetStringMax(qRecordset, 9, 99);
                            objClass["PostalAddress03"] = qSql.SQLGetStringMax(qRecordset, 10, 99);
                            objClass["PostalAddress04"] = qSql.SQLGetStringMax(qRecordset, 11, 99);
                            // Column 12 holds a country ID, which the cache turns into the country
                            // text placed in the last address line.
                            objClass["PostalAddress05"] = SdlCache.GetCountryString(qSql.SQLGetId(qRecordset, 12));
                            objClass["AccountNumber"] = qSql.SQLGetString(qRecordset, 13);
                            objClass["ContactName"] = qSql.SQLGetString(qRecordset, 14);
                            // Every account record uses the company category, whatever the
                            // account.
                            objClass["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCustomerCatCompany));
                            int lID = qSql.SQLGetId(qRecordset, 15);
                            // A mapped remote ID is reused so the remote record is updated. Any
                            // value of zero or below becomes 0, the same value used above for new
                            // categories.
                            objClass["ID"] = (lID > 0 ? lID : 0);
                            objClass["InternalGuid"] = qSql.SQLGetGuid(qRecordset, 16);
                            objClass["Active"] = true;
                            objClass["EnableCustomerZone"] = false;
                            objClass["AutoAllocateToOldestInvoice"] = false;
                            // The choice tests the stored Email value: empty gives 1 and anything
                            // else gives 3. The same rule is repeated for reservation contacts and
                            // in miscSupplier.
                            if (string.IsNullOrEmpty(objClass["Email"]?.ToString()))
                                objClass["CommunicationMethod"] = 1;
                            else
                                objClass["CommunicationMethod"] = 3;

                            pObjList.Add(objClass);
                        }
                    }
                    // PostSummary picks between one guest control record (plus a deposit control
                    // record for SageOneAccounting) and one record per reservation contact read
                    // from the database.
                    if (SdlCache.ActiveVenue.PostSummary)
                    {
                        // Post guest control
                        objClass = new JObject();
                        objClass["CashSale"] = false;
                        objClass["GuestControl"] = true;
                        objClass["DepositControl"] = false;
                        objClass["AccountID"] = -1;
                        objClass["ReservationID"] = -1;
                        objClass["ContactID"] = -1;
                        // Name and ContactName both come from PastelGuestControlAccount, so the
                        // control record is identified by that configured text.
                        objClass["ContactName"] = SdlCache.ActiveVenue.PastelGuestControlAccount;
                        objClass["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCustomerCatGuest));

                        int lGuestContrID = SdlCache.ActiveVenue.PastelGuestControlID;
                        // A stored control ID of zero or below is sent as 0. The posting loop
                        // later stores the returned ID into PastelGuestControlID.
                        objClass["ID"] = (lGuestContrID > 0 ? lGuestContrID : 0);

                        objClass["Active"] = true;
                        objClass["EnableCustomerZone"] = false;
                        objClass["AutoAllocateToOldestInvoice"] = false;
                        objClass["CommunicationMethod"] = 1;
                        objClass["Name"] = SdlCache.ActiveVenue.PastelGuestControlAccount;
                        objClass["AccountNumber"] = "";
                        objClass["TaxReference"] = "";
                        objClass["Email"] = "";
                        objClass["Mobile"] = "";
                        objClass["Telephone"] = "";
                        objClass["Fax"] = "";
                        objClass["PostalAddress01"] = "";
                        objClass["PostalAddress02"] = "";
                        objClass["PostalAddress03"] = "";
                        objClass["PostalAddress04"] = "";
                        objClass["PostalAddress05"] = "";
                        pObjList.Add(objClass);

                        // The deposit control record exists only for SageOneAccounting, matching
                        // the deposit category created only for that system.
                        if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
                        {
                            // Post Deposits control
                            objClass = new JObject();
                            objClass["CashSale"] = false;
                            objClass["GuestControl"] = false;
                            objClass["DepositControl"] = true;
                            objClass["AccountID"] = -1;
                            objClass["ReservationID"] = -1;
                            objClass["ContactID"] = -1;
                            objClass["ContactName"] = SdlCache.ActiveVenue.PastelDepositCode;
                            objClass["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCustomerCatGuest));

                            int lDepContrID = SdlCache.ActiveVenue.PastelDepositID;
                            // Like the guest control, a stored ID of zero or below is sent as 0.
                            // The returned ID is kept in PastelDepositID after posting.
                            objClass["ID"] = (lDepContrID > 0 ? lDepContrID : 0);

                            objClass["Active"] = true;
                            objClass["EnableCustomerZone"] = false;
                            objClass["AutoAllocateToOldestInvoice"] = false;
                            objClass["CommunicationMethod"] = 1;
                            objClass["Name"] = SdlCache.ActiveVenue.PastelDepositCode;
                            objClass["AccountNumber"] = "";
                            objClass["TaxReference"] = "";
                            objClass["Email"] = "";
                            objClass["Mobile"] = "";
                            objClass["Telephone"] = "";
                            objClass["Fax"] = "";
                            objClass["PostalAddress01"] = "";
                            objClass["PostalAddress02"] = "";
                            objClass["PostalAddress03"] = "";
                            objClass["PostalAddress04"] = "";
                            objClass["PostalAddress05"] = "";
                            pObjList.Add(objClass);
                        }
                    } else {
                        // The query selects reservation contacts whose invoices or transactions in
                        // the export range have no AccountID and belong to that contact. Items
                        // billed to an account are covered by the first query instead. The mapping
                        // lookup matches on both ReservationID and ContactID, so one contact on
                        // two reservations yields two separate records.
                        pSQL = "SELECT SdReservations.ReservationID,SxReservationContacts.ContactID,EmailAddress,TelNumberCell,TelNumberHome,FaxNumberHome,AddressPostalAddress,AddressPostalCity,AddressPostalCode,AddressPostalProv,AddressPostalCntryID,ISNULL(FirstName,'') + ' ' + ISNULL(LastName,''),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SxReservationContacts.ReservationID AND SdlPastelMappings.ContactID=SxReservationContacts.ContactID),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SxReservationContacts.ReservationID AND SdlPastelMappings.ContactID=SxReservationContacts.ContactID) FROM SdReservations INNER JOIN SxReservationContacts ON SdReservations.ReservationID=SxReservationContacts.ReservationID INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SxReservationContacts.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID WHERE ((SdReservations.ReservationID IN (SELECT ReservationID FROM SdInvoices WHERE ReservationID IS NOT NULL AND AccountID IS NULL AND ContactID=SxReservationContacts.ContactID AND " + SdlAccountingExports.getIDString(pStartExportID, pExportID) + ")) OR (SdReservations.ReservationID IN (SELECT ReservationID FROM SdTransactions WHERE ReservationID IS NOT NULL AND AccountID IS NULL AND ContactID=SxReservationContacts.ContactID AND " + SdlAccountingExports.getIDString(pStartExportID, pExportID) + ")))";
                        qSql.CreateCommand(pSQL);
                        qSql.SetCommandTimeout(0);
                        using (DbDataReader qRecordset = qSql.ExecuteReader())
                        {
                            while (qRecordset.Read())
                            {
                                objClass = new JObject();
                                objClass["CashSale"] = false;
                                objClass["GuestControl"] = false;
                                objClass["DepositControl"] = false;
                                objClass["AccountID"] = -1;
                                // AccountID is -1 here, which sends these records down the
                                // reservation branch of the mapping step in the posting loop.
                                objClass["ReservationID"] = qSql.SQLGetId(qRecordset, 0);
                                objClass["ContactID"] = qSql.SQLGetId(qRecordset, 1);
                                objClass["Email"] = SBase.ValidateText.VerifyEmail(qSql.SQLGetString(qRecordset, 2));
                                objClass["Mobile"] = qSql.SQLGetString(qRecordset, 3);
                                objClass["Telephone"] = qSql.SQLGetString(qRecordset, 4);
                                objClass["Fax"] = qSql.SQLGetString(qRecordset, 5);
                                objClass["PostalAddress01"] = qSql.SQLGetStringMax(qRecordset, 6, 99);
                                objClass["PostalAddress02"] = qSql.SQLGetStringMax(qRecordset, 7, 99);
                                objClass["PostalAddress03"] = qSql.SQLGetStringMax(qRecordset, 8, 99);
                                objClass["PostalAddress04"] = qSql.SQLGetStringMax(qRecordset, 9, 99);
                                objClass["PostalAddress05"] = SdlCache.GetCountryString(qSql.SQLGetId(qRecordset, 10));
                                objClass["ContactName"] = qSql.SQLGetString(qRecordset, 11);
                                // Reservation contacts use the guest category rather than the
                                // company category used for accounts.
                                objClass["Category"] = new JObject(new JProperty("ID", SdlCache.ActiveVenue.PastelCustomerCatGuest));
                                int lID = qSql.SQLGetId(qRecordset, 12);
                                objClass["ID"] = (lID > 0 ? lID : 0);
                                objClass["InternalGuid"] = qSql.SQLGetGuid(qRecordset, 13);
                                objClass["Active"] = true;
                                objClass["EnableCustomerZone"] = false;
                                objClass["AutoAllocateToOldestInvoice"] = false;
                                if (string.IsNullOrEmpty(objClass["Email"]?.ToString()))
                                    objClass["CommunicationMethod"] = 1;
                                else
                                    objClass["CommunicationMethod"] = 3;
                                // For example, ReservationID 1234 with both name parts null gives
                                // ContactName " ", and therefore Name "1234/ ".
                                objClass["Name"] = objClass["ReservationID"]?.ToString() + "/" + objClass["ContactName"]?.ToString();
                                objClass["AccountNumber"] = "";
                                objClass["TaxReference"] = "";
                                pObjList.Add(objClass);
                            }
                        }
                    }
                }
                // Records are posted in list order: the cash sale, then accounts, then control or
                // reservation records. The first failure stops the loop, and IDs saved or mapped
                // for earlier records stay in place.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                {
                    foreach (JObject lobj in pObjList)
                    {
                        webErrString = "";
                        // The same ref string carries either the response body or the error text,
                        // and it is cleared before each call so an error from one record does not
                        // carry into the next.
                        if (!getWebResponse("Customer/Save", lobj, ref webErrString, pExportID, true))
                        {
                            pMessage = webErrString;
                            return false;
                        }
                        objClass = JObject.Parse(webErrString);
                        // The flags are checked in the order guest, deposit, cash sale. The casts
                        // rely on every record built above setting all three flags.
                        if ((bool)lobj["GuestControl"])
                        {    // Store the Pastel account numbers
                            SdlCache.ActiveVenue.PastelGuestControlID = (int)objClass["ID"];
                            saveVenueDetail();
                        }
                        else if ((bool)lobj["DepositControl"])
                        {    // Store the Pastel account numbers
                            SdlCache.ActiveVenue.PastelDepositID = (int)objClass["ID"];
                            saveVenueDetail();
                        }
                        else if ((bool)lobj["CashSale"])
                        {    // Store the Pastel account numbers
                            SdlCache.ActiveVenue.PastelCashSaleID = (int)objClass["ID"];
                            saveVenueDetail();
                        }
                        else {
                            // Account records carry their real AccountID, and reservation records
                            // carry -1 and fall through to the next test. A record with neither ID
                            // positive gets no mapping row.
                            if ((int)lobj["AccountID"] > 0)
                            {
                                // A fresh link structure is built per record. UpdateFieldName
                                // names Pastel_InternalID alongside the value being stored.
                                AddLinkStruct psLink = initStruct();
                                psLink.UpdateFieldName = "Pastel_InternalID";
                                psLink.Pastel_InternalID = (int)objClass["ID"];
                                psLink.AccountID = (int)lobj["AccountID"];
                                if (!addLink(psLink))
                                {
                                    pMessage = "Could not map object";
                                    return false;
                                }
                            }
                            else if ((int)lobj["ReservationID"] > 0)
                            {
                                AddLinkStruct psLink = initStruct();
                                psLink.UpdateFieldName = "Pastel_InternalID";
                                psLink.Pastel_InternalID = (int)objClass["ID"];
                                // Reservation links store both ContactID and ReservationID, the
                                // same pair the reservation query uses to look up existing
                                // mappings.
                                psLink.ContactID = (int)lobj["ContactID"];
                                psLink.ReservationID = (int)lobj["ReservationID"];
                                if (!addLink(psLink))
                                {
                                    pMessage = "Could not map object";
                                    return false;
                                }
                            }
                        }
                    }
                }
                // The value is discarded, so only the property getter's side effects matter here.
                _ = SdlCache.ActiveVenueFromDB;
            }
            catch (Exception e)
            {
                // A non-empty webErrString is logged before the exception, for example a response
                // body that could not be parsed. The method still returns false with pMessage as
                // last set.
                if (!string.IsNullOrEmpty(webErrString))
                    SBase.Utils.WriteLog(webErrString, SBase.Utils.LogType.Error);
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Entries are handled in list order, and the method stops at the first addLink failure.
        /// Links written before that failure remain.
        /// </summary>
        public static bool SaveTaxMappings(List<TaxMappings> pTaxMappings, int pAccountingSystem, out string pMessage)
        {
            pMessage = String.Empty;
            for (int ctr = 0; ctr < pTaxMappings.Count; ctr++)
            {
                // Purchase entries never produce a link. For Xero they only update the venue's
                // purchases tax item code, and for other systems they are skipped entirely.
                if (pTaxMappings[ctr].IsPurchases)
                {
                    if (pAccountingSystem == (int)Enums.AccountingSystem.Xero)
                    {
                        // History has nothing to do with taxes
                        if (string.IsNullOrEmpty(SdlCache.ActiveVenue.PastelPurchasesTaxItemCode) || SdlCache.ActiveVenue.PastelPurchasesTaxItemCode != pTaxMappings[ctr].InternalCode)
                        {
                            SdlCache.ActiveVenue.PastelPurchasesTaxItemCode = pTaxMappings[ctr].InternalCode;
                            saveVenueDetail();
                        }
                    }
                    continue;
                }
                AddLinkStruct psLink = initStruct();
                psLink.TaxID = pTaxMappings[ctr].TaxID;
                psLink.IsTax = true;
                // For systems other than Xero the link carries only TaxID and IsTax, with no field
                // name or code set.
                if (pAccountingSystem == (int)Enums.AccountingSystem.Xero)
                {
                    if (!string.IsNullOrEmpty(pTaxMappings[ctr].InternalCode))
                    {
                        psLink.UpdateFieldName = "InternalCode";
                        psLink.InternalCode = pTaxMappings[ctr].InternalCode;
                    } else {
                        // For Xero, an empty code means the tax should be unlinked. An existing
                        // link is removed, and addLink is skipped through the continue below.
                        if (SBase.Utils.CountRows("SdlPastelMappings", " WHERE TaxID=" + pTaxMappings[ctr].TaxID.ToString()) > 0)
                        {
                            // Remove link
                            removeTaxLink(pTaxMappings[ctr].TaxID);
                        }
                        continue;
                    }
                }
                if (!addLink(psLink))
                {
                    pMessage = "Could not map Taxes object";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The record always uses the fixed "Misc" values, so every call describes the same
        /// supplier. After a successful post, objClass is replaced by the parsed response rather
        /// than the built record. On an exception it may be partly filled, and pMessage stays
        /// empty.
        /// </summary>
        private static bool miscSupplier(bool pDoPost, int pExportID, out string pMessage, out JObject objClass)
        {
            pMessage = String.Empty;
            objClass = new JObject();
            try
            {
                objClass["AccountID"] = -1;
                objClass["TaxReference"] = "";
                objClass["Email"] = "";
                objClass["WebAddress"] = "";
                objClass["Mobile"] = "";
                objClass["Telephone"] = "";
                objClass["Fax"] = "";
                objClass["PostalAddress01"] = "";
                objClass["PostalAddress02"] = "";
                objClass["PostalAddress03"] = "";
                objClass["PostalAddress04"] = "";
                objClass["PostalAddress05"] = "";
                objClass["AccountNumber"] = "Misc";
                // Name gets the same "Misc" value as AccountNumber.
                objClass["Name"] = objClass["AccountNumber"];
                objClass["ContactName"] = "Misc";

                int lID = SdlCache.ActiveVenue.PastelPayoutSuppAccountID;
                // A stored supplier ID is reused so the same remote supplier is updated. Zero or
                // below is sent as 0, and the returned ID is stored after posting.
                objClass["ID"] = (lID > 0 ? lID : 0);
                objClass["Active"] = true;
                objClass["AutoAllocateToOldestInvoice"] = false;
                // Email was just set to empty, so this always selects 1 here.
                if (string.IsNullOrEmpty(objClass["Email"]?.ToString()))
                    objClass["CommunicationMethod"] = 1;
                else
                    objClass["CommunicationMethod"] = 3;

                // The post follows the same rule as in Debtors: only when posting and the system
                // is not Xero. For Xero the built record is returned without any remote call.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                {
                    string webErrString = "";
                    if (!getWebResponse("Supplier/Save", objClass, ref webErrString, pExportID, true))
                    {
                        pMessage = webErrString;
                        return false;
                    }
                    objClass = JObject.Parse(webErrString);
                    SdlCache.ActiveVenue.PastelPayoutSuppAccountID = (int)objClass["ID"];
                    saveVenueDetail();
                    
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                return false;
            }
            return true;
        }
    }
}
