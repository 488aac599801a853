/*
 * Applies the results an external accounting package returns after an export back onto local data.
 * UpdateAccountingData unwraps and re-parses the JSON, then walks a fixed sequence of optional
 * arrays, from debtors through to deposits still to allocate. Each entry either overwrites a
 * special-purpose guid or code on GarletorCache.ActiveVenue followed by saveVenueDetail, or fills
 * a fresh initStruct record and hands it to addLink. The first rejected entry stops the walk with
 * a message and leaves everything applied before it in place, and the export date is saved only
 * after every section has passed. The remaining helpers build SQL for deposit balances, allocation
 * flags, exported-record lookups and readiness counts, each opening its own database handler and
 * logging errors rather than throwing them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SBase;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Linq;
using Newtonsoft.Json;

namespace BelraBex
{
  /// <summary>
  /// 
  /// </summary>
  public partial class SdlAccountingExports
  {
    /// <summary>
    /// Returns true when every present section was applied. On the first entry that addLink or
    /// updateDepStillToAllocate rejects, it logs that entry, sets pMessage to a section-specific
    /// text and returns false, and any exception inside the try becomes pMessage = ex.Message. Each
    /// section is skipped when its key is absent, so a caller can send only the arrays it has. A
    /// field that is cast to bool, int or Guid without a presence check makes the cast throw when
    /// it is missing, which also ends in false.
    /// </summary>
    public static bool UpdateAccountingData(Newtonsoft.Json.Linq.JObject pAccountingData, out string pMessage)
    {
      #region JSON FIX FOR THE \"
      // Serializing and searching the text unwraps payloads whose real data sits, escaped, under a
      // pAccountingData property. Example: {"pAccountingData":"{\"Debtors\":[]}"} is cut from the
      // property name, then from its first brace to {\"Debtors\":[]}"}, then before the last
      // brace, then through the new last brace to {\"Debtors\":[]}, and finally has its
      // backslashes stripped to {"Debtors":[]}.
      string pAccoutingDataString = JsonConvert.SerializeObject(pAccountingData);
      // Serialized output always starts with a brace, so a found name gives a positive index; -1
      // means there is no wrapper and the text is re-parsed unchanged.
      int pFixIndex = pAccoutingDataString.IndexOf("pAccountingData");
      if (pFixIndex > 0)
      {
        pAccoutingDataString = pAccoutingDataString.Substring(pFixIndex);
        pAccoutingDataString = pAccoutingDataString.Substring(pAccoutingDataString.IndexOf("{"));
        // The first cut drops the wrapper's closing brace and anything after it; the second keeps
        // the text up to and including the inner object's closing brace, dropping the quote that
        // ended the escaped string.
        pAccoutingDataString = pAccoutingDataString.Substring(0, pAccoutingDataString.LastIndexOf("}"));
        pAccoutingDataString = pAccoutingDataString.Substring(0, pAccoutingDataString.LastIndexOf("}") + 1);
        // Every backslash is removed, including any inside values, not only those escaping quotes.
        pAccoutingDataString = pAccoutingDataString.Replace(@"\", String.Empty);
      }
      #endregion

      // The unwrapped text is logged before parsing. The parse sits outside the try, so invalid
      // JSON reaches the caller as an exception rather than as a false return.
      Utils.WriteLog(pAccoutingDataString, Utils.LogType.XmlTrans);
      pAccountingData = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(pAccoutingDataString);
      pMessage = string.Empty;

      try
      {
        #region Debtors
        if (pAccountingData[@"Debtors"] != null) //checking for null in case enabledata functions is same as integration
        {
          // Each Debtors entry must be a JSON object because the loop variable is typed JObject;
          // the other sections iterate plain JToken values.
          foreach (Newtonsoft.Json.Linq.JObject pDebtor in (Newtonsoft.Json.Linq.JArray)pAccountingData["Debtors"])
          {
            // Debtors only require the guid key to exist; unlike most later sections, an empty
            // guid is not filtered out here.
            if (pDebtor["InternalGuid"] != null)
            {
              // The checks run in order and the first match wins: a guest-control or cash-sale
              // debtor only updates the venue and never creates a link, even if it carries an
              // AccountID. A debtor with neither flag and with AccountID and ReservationID both
              // zero or less is skipped without error.
              if ((bool)pDebtor["GuestControl"])
              {
                // The guid goes onto the cached venue, and saveVenueDetail is called right after
                // each such change rather than once at the end.
                GarletorCache.ActiveVenue.PastelDebtorControlGuid = (System.Guid)pDebtor["InternalGuid"];
                saveVenueDetail();
              }
              else if ((bool)pDebtor["CashSale"])
              {
                GarletorCache.ActiveVenue.PastelCashSaleGuid = (System.Guid)pDebtor["InternalGuid"];
                saveVenueDetail();
              }
              else if ((int)pDebtor["AccountID"] > 0)
              {
                // An account debtor is linked by AccountID alone; each entry starts from a fresh
                // initStruct record, so no values carry over between entries.
                AddLinkStruct pAddLink = initStruct();
                pAddLink.UpdateFieldName = @"InternalGuid";
                pAddLink.AccountID = (int)pDebtor["AccountID"];
                pAddLink.InternalGuid = (System.Guid)pDebtor["InternalGuid"];
                
                if (!addLink(pAddLink))
                {
                  Utils.WriteLog("obj - " + ConvertJsonToString(pDebtor), Utils.LogType.XmlTrans);
                  pMessage = "Could not map Debtors object";
                  return false;
                }
              }
              else if ((int)pDebtor["ReservationID"] > 0)
              {
                // A reservation debtor is linked by ContactID plus ReservationID. ContactID is
                // cast without a presence check, so it must be sent whenever ReservationID is
                // positive.
                AddLinkStruct pAddLink = initStruct();
                pAddLink.UpdateFieldName = @"InternalGuid";
                pAddLink.ContactID = (int)pDebtor["ContactID"];
                pAddLink.ReservationID = (int)pDebtor["ReservationID"];
                pAddLink.InternalGuid = (System.Guid)pDebtor["InternalGuid"];

                if (!addLink(pAddLink))
                {
                  Utils.WriteLog("obj - " + ConvertJsonToString(pDebtor), Utils.LogType.XmlTrans);
                  pMessage = "Could not map Debtors object";
                  return false;
                }
              }
            }
          }
        }
        #endregion

        #region TaxInvoices
        if (pAccountingData[@"TaxInvoices"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pInvoice in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"TaxInvoices"])
          {
            if (pInvoice[@"InternalGuid"] != null)
            {
              AddLinkStruct pAddLink = initStruct();
              pAddLink.UpdateFieldName = @"InternalGuid";
              // Each tax invoice maps its InvoiceID to the guid. The guid's presence is checked,
              // but an empty guid still reaches addLink.
              pAddLink.Post_InvoiceID = (int)pInvoice[@"InvoiceID"];
              pAddLink.InternalGuid = (System.Guid)pInvoice[@"InternalGuid"];

              if (!addLink(pAddLink))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pInvoice), Utils.LogType.XmlTrans);
                pMessage = "Could not map TaxInvoices object";
                return false;
              }
            }
          }
        }
        #endregion

        #region Payments
        if (pAccountingData[@"Payments"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pPayment in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"Payments"])
          {
            if (pPayment[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pPayment[@"InternalGuid"]))//new tender so last one in allocation set doesn't have to have GUID anymore
            {
              // A payment with no TransactionIDs value, or one whose text is empty, is passed over
              // without error and creates no links.
              if (!pPayment[@"TransactionIDs"].IsNullOrEmpty() && !string.IsNullOrEmpty(pPayment[@"TransactionIDs"].ToString()))//not credit notes so have to have transaction IDs
              {
                // TransactionIDs is passed through its string form and ConvertStringToJson, and
                // the result is cast to JArray, so the value must describe a JSON array.
                Newtonsoft.Json.Linq.JArray pTransIDs = (Newtonsoft.Json.Linq.JArray)ConvertStringToJson(pPayment[@"TransactionIDs"].ToString());
                if (!pTransIDs.IsNullOrEmpty())
                {
                  // Unlike the other sections, a failed link does not stop the loop: every
                  // transaction ID is attempted and the payment fails once at the end. Example:
                  // IDs [101, 102, 103] with 102 rejected still send 101 and 103 to addLink, then
                  // return false with "Could not map Payments object".
                  bool pSuccess = true;
                  for (var pLoopIndex = 0; pLoopIndex < pTransIDs.Count; pLoopIndex++)
                  {
                    // Each transaction ID gets its own record carrying the same guid, deposit
                    // flag, GL code and type IDs, with InvoiceID stored as CloseID.
                    AddLinkStruct pAddLink = initStruct();
                    pAddLink.UpdateFieldName = @"InternalGuid";
                    pAddLink.InternalGuid = (System.Guid)pPayment[@"InternalGuid"];
                    pAddLink.IsDeposit = (bool)pPayment[@"IsDeposit"];
                    pAddLink.CloseID = (int)pPayment[@"InvoiceID"];
                    pAddLink.GLAccount = pPayment[@"GLCode"].ToString();
                    pAddLink.PaymentTypeID = (int)pPayment[@"PaymentTypeID"];
                    pAddLink.ExpenseTypeID = (int)pPayment[@"ExpenseTypeID"];
                    pAddLink.TransactionID = (int)pTransIDs[pLoopIndex];

                    if (!addLink(pAddLink))
                    {
                      pSuccess = false;
                    }
                  }

                  if (!pSuccess)
                  {
                    Utils.WriteLog("obj - " + ConvertJsonToString(pPayment), Utils.LogType.XmlTrans);
                    pMessage = "Could not map Payments object";
                    return false;
                  }
                }
              }
            }
          }
        }
        #endregion

        #region Suppliers
        if (pAccountingData[@"Suppliers"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pSupplier in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"Suppliers"])
          {
            if (pSupplier[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pSupplier[@"InternalGuid"]))
            {
              AddLinkStruct pAddLink = initStruct();
              // Suppliers key on AccountID like account debtors but name a different update field,
              // so addLink is asked to write a different field than it is for a debtor with the
              // same AccountID.
              pAddLink.UpdateFieldName = @"Pastel_Supplier_InternalGuid";
              pAddLink.AccountID = (int)pSupplier[@"AccountID"];
              pAddLink.InternalGuid = (System.Guid)pSupplier[@"InternalGuid"];

              if (!addLink(pAddLink))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pSupplier), Utils.LogType.XmlTrans);
                pMessage = "Could not map Suppliers object";
                return false;
              }
            }
          }
        }
        #endregion

        #region Supplier Invoices
        if (pAccountingData[@"SupplierInvoices"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pSupplierInvoice in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"SupplierInvoices"])
          {
            if (pSupplierInvoice[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pSupplierInvoice[@"InternalGuid"]))
            {
              AddLinkStruct pAddLink = initStruct();
              pAddLink.UpdateFieldName = @"InternalGuid";
              // Supplier invoices are matched by their OrderNumber text rather than by a numeric
              // ID; a missing OrderNumber throws on ToString and ends the method with false.
              pAddLink.OrderNumber = pSupplierInvoice[@"OrderNumber"].ToString();
              pAddLink.InternalGuid = (System.Guid)pSupplierInvoice[@"InternalGuid"];

              if (!addLink(pAddLink))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pSupplierInvoice), Utils.LogType.XmlTrans);
                pMessage = "Could not map SupplierInvoices object";
                return false;
              }
            }
          }
        }
        #endregion

        #region Credit Notes
        if (pAccountingData[@"CreditNotes"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pCreditNote in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"CreditNotes"])
          {
            // A credit note also needs a TransactionID key, which is the only lookup key set on
            // its link.
            if (pCreditNote[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pCreditNote[@"InternalGuid"]) && pCreditNote[@"TransactionID"] != null)
            {
              AddLinkStruct pAddLink = initStruct();
              pAddLink.UpdateFieldName = @"InternalGuid";
              pAddLink.TransactionID = (int)pCreditNote[@"TransactionID"];
              pAddLink.InternalGuid = (System.Guid)pCreditNote[@"InternalGuid"];

              if (!addLink(pAddLink))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pCreditNote), Utils.LogType.XmlTrans);
                pMessage = "Could not map CreditNotes object";
                return false;
              }
            }
          }
        }
        #endregion

        #region Taxes
        if (pAccountingData[@"Taxes"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pTax in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"Taxes"])
          {
            // Taxes are identified by InternalCode text instead of a guid, and a missing or empty
            // code skips the entry.
            if (pTax[@"InternalCode"] != null && !string.IsNullOrEmpty(pTax[@"InternalCode"].ToString()))
            {
              // Venue-level tax items take priority over links, and if both flags were true only
              // the accommodation code would be stored.
              if ((bool)pTax["AccommodationTaxItem"])
              {
                GarletorCache.ActiveVenue.PastelAccommodationTaxItemCode = pTax[@"InternalCode"].ToString();
                saveVenueDetail();
              }
              else if ((bool)pTax["PurchasesTaxItem"])
              {
                GarletorCache.ActiveVenue.PastelPurchasesTaxItemCode = pTax[@"InternalCode"].ToString();
                saveVenueDetail();
              }
              else if (pTax[@"TaxID"] != null && pTax[@"Name"].ToString() != "Zero Tax")
              {
                // Other taxes are linked by TaxID with IsTax set, writing the code rather than a
                // guid. A tax named exactly "Zero Tax" is passed over, and when TaxID is present
                // Name must be too, because it is read with ToString before the comparison.
                AddLinkStruct pAddLink = initStruct();
                pAddLink.TaxID = (int)pTax[@"TaxID"];
                pAddLink.IsTax = true;
                pAddLink.UpdateFieldName = @"InternalCode";
                pAddLink.InternalCode = pTax[@"InternalCode"].ToString();
                
                if(!addLink(pAddLink))
                {
                  Utils.WriteLog("obj - " + ConvertJsonToString(pTax), Utils.LogType.XmlTrans);
                  pMessage = "Could not map Taxes object";
                  return false;
                }
              }
            }
          }
        }
        #endregion

        #region Analysis Categories
        if (pAccountingData[@"AnalysisCategories"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pCategory in (Newtonsoft.Json.Linq.JArray)pAccountingData["AnalysisCategories"])
          {
            if (pCategory[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pCategory[@"InternalGuid"]))
            {
              // Categories are linked by PosRevenueID, with the category Description carried in
              // GLAccount.
              AddLinkStruct pAddLink = initStruct();
              pAddLink.PosRevenueID = (int)pCategory[@"PosRevenueID"];
              pAddLink.InternalGuid = (System.Guid)pCategory[@"InternalGuid"];
              pAddLink.GLAccount = pCategory[@"Description"].ToString();
              pAddLink.UpdateFieldName = @"InternalGuid";
              
              if (!addLink(pAddLink))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pCategory), Utils.LogType.XmlTrans);
                pMessage = "Could not map AnalysisCategories object";
                return false;
              }
            }
          }

          // The analysis type ID and description are top-level values read only when
          // AnalysisCategories is present. Each is written to the venue and saved only when
          // non-empty and different from the cached value, so repeat exports with the same type
          // trigger no save.
          if (pAccountingData["AnalysisTypeID"] != null)
          {
            string pAnalysisTypeID = (string)pAccountingData["AnalysisTypeID"];
            if (!string.IsNullOrEmpty(pAnalysisTypeID) && pAnalysisTypeID != GarletorCache.ActiveVenue.AccountingAnalysisTypeID)
            {
              GarletorCache.ActiveVenue.AccountingAnalysisTypeID = pAnalysisTypeID;
              saveVenueDetail();
            }
          }

          if (pAccountingData["AnalysisType"] != null)
          {
            string pAnalysisType = (string)pAccountingData["AnalysisType"];
            if (!string.IsNullOrEmpty(pAnalysisType) && pAnalysisType != GarletorCache.ActiveVenue.AccAnalysisTypeDescription)
            {
              GarletorCache.ActiveVenue.AccAnalysisTypeDescription = pAnalysisType;
              saveVenueDetail();
            }
          }
        }
        #endregion

        #region Products
        if (pAccountingData[@"Products"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pProduct in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"Products"])
          {
            if (pProduct[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pProduct[@"InternalGuid"]))
            {
              // Three flags route a product to venue-wide supplier guids instead of a link, and
              // the first true flag wins. Purchases below use the same flags and venue fields, so
              // when both arrays flag an item the Purchases value is the one left on the venue.
              if ((bool)pProduct["SupplierItem"])
              {
                GarletorCache.ActiveVenue.PastelSupplierItemGuid = (System.Guid)pProduct["InternalGuid"];
                saveVenueDetail();
              }
              else if ((bool)pProduct["SupplierDiscItem"])
              {
                GarletorCache.ActiveVenue.PastelSupDiscGuid = (System.Guid)pProduct["InternalGuid"];
                saveVenueDetail();
              }
              else if ((bool)pProduct["SupplierDelItem"])
              {
                GarletorCache.ActiveVenue.PastelDeliveryGuid = (System.Guid)pProduct["InternalGuid"];
                saveVenueDetail();
              }
              else
              {
                AddLinkStruct pAddLink = initStruct();
                pAddLink.GLAccount = pProduct["Name"].ToString();
                pAddLink.UpdateFieldName = @"InternalGuid";
                pAddLink.InternalGuid = (System.Guid)pProduct["InternalGuid"];
                // The optional IDs default to -1 when absent, while Name and the guid must be
                // present.
                pAddLink.ProductID = pProduct[@"ProductID"] != null ? (int)pProduct["ProductID"] : -1;
                pAddLink.CategoryID = pProduct[@"CategoryID"] != null ? (int)pProduct["CategoryID"] : -1;//Needed for the Updates for analysis codes for Products
                pAddLink.SubCategoryID = pProduct[@"SubCategoryID"] != null ? (int)pProduct["SubCategoryID"] : -1;//Needed for the Updates for analysis codes for Products
                pAddLink.LevyID = pProduct[@"LevyID"] != null ? (int)pProduct["LevyID"] : -1;//Needed for the Updates for analysis codes for Products
                pAddLink.PosRevenueID = pProduct[@"PosRevenueID"] != null ? (int)pProduct["PosRevenueID"] : -1;//Needed for the Updates for analysis codes for Products

                if (!addLink(pAddLink))
                {
                  Utils.WriteLog("obj - " + ConvertJsonToString(pProduct), Utils.LogType.XmlTrans);
                  pMessage = "Could not map Products object";
                  return false;
                }
              }
            }
          }
        }
        #endregion

        #region Expense Types
        if (pAccountingData[@"ExpenseTypes"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pExpenseType in (Newtonsoft.Json.Linq.JArray)pAccountingData["ExpenseTypes"])
          {
            if (pExpenseType[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pExpenseType[@"InternalGuid"]))
            {
              // Opening-balance and deposit-control expense types set venue guids instead of
              // links; any other expense type is linked by ExpenseTypeID and PosRevenueID, each -1
              // when absent.
              if ((bool)pExpenseType["OpeningBalanceItem"])
              {
                GarletorCache.ActiveVenue.PastelCreateItemGuid = (System.Guid)pExpenseType["InternalGuid"];
                saveVenueDetail();
              }
              else if ((bool)pExpenseType["DepositControlAccount"])
              {
                GarletorCache.ActiveVenue.PastelDepositGuid = (System.Guid)pExpenseType["InternalGuid"];
                saveVenueDetail();
              }
              else
              {
                AddLinkStruct pAddLink = initStruct();
                pAddLink.GLAccount = pExpenseType[@"Name"].ToString();
                pAddLink.UpdateFieldName = @"InternalGuid";
                pAddLink.InternalGuid = (System.Guid)pExpenseType[@"InternalGuid"];
                pAddLink.ExpenseTypeID = pExpenseType[@"ExpenseTypeID"] != null ? (int)pExpenseType["ExpenseTypeID"] : -1;
                pAddLink.PosRevenueID = pExpenseType[@"PosRevenueID"] != null ? (int)pExpenseType["PosRevenueID"] : -1;//Needed for the Updates for analysis codes for Expense Types

                if (!addLink(pAddLink))
                {
                  Utils.WriteLog("obj - " + ConvertJsonToString(pExpenseType), Utils.LogType.XmlTrans);
                  pMessage = "Could not map ExpenseTypes object";
                  return false;
                }
              }
            }
          }
        }
        #endregion

        #region Payment Types
        if (pAccountingData[@"PaymentTypes"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pPaymentType in (Newtonsoft.Json.Linq.JArray)pAccountingData["PaymentTypes"])
          {
            if (pPaymentType[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pPaymentType[@"InternalGuid"]))
            {
              // Payment types carry both a PaymentTypeID and an ExpenseTypeID, each -1 when
              // absent, with Name stored as GLAccount.
              AddLinkStruct pAddLink = initStruct();
              pAddLink.GLAccount = pPaymentType[@"Name"].ToString();
              pAddLink.UpdateFieldName = @"InternalGuid";
              pAddLink.InternalGuid = (System.Guid)pPaymentType[@"InternalGuid"];
              pAddLink.PaymentTypeID = pPaymentType[@"PaymentTypeID"] != null ? (int)pPaymentType["PaymentTypeID"] : -1;
              pAddLink.ExpenseTypeID = pPaymentType[@"ExpenseTypeID"] != null ? (int)pPaymentType["ExpenseTypeID"] : -1;

              if (!addLink(pAddLink))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pPaymentType), Utils.LogType.XmlTrans);
                pMessage = "Could not map PaymentTypes object";
                return false;
              }
            }
          }
        }
        #endregion

        #region Purchases
        if (pAccountingData[@"Purchases"] != null)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pPurchase in (Newtonsoft.Json.Linq.JArray)pAccountingData["Purchases"])
          {
            if (pPurchase[@"InternalGuid"] != null && !GarletorCache.GuidIsNullOrEmpty((System.Guid)pPurchase[@"InternalGuid"]))
            {
              if ((bool)pPurchase["SupplierItem"])
              {
                GarletorCache.ActiveVenue.PastelSupplierItemGuid = (System.Guid)pPurchase["InternalGuid"];
                saveVenueDetail();
              }
              else if ((bool)pPurchase["SupplierDiscItem"])
              {
                GarletorCache.ActiveVenue.PastelSupDiscGuid = (System.Guid)pPurchase["InternalGuid"];
                saveVenueDetail();
              }
              else if ((bool)pPurchase["SupplierDelItem"])
              {
                GarletorCache.ActiveVenue.PastelDeliveryGuid = (System.Guid)pPurchase["InternalGuid"];
                saveVenueDetail();
              }
              else
              {
                AddLinkStruct pAddLink = initStruct();
                pAddLink.GLAccount = pPurchase["Name"].ToString();
                pAddLink.UpdateFieldName = @"InternalGuid";
                pAddLink.InternalGuid = (System.Guid)pPurchase["InternalGuid"];
                // Purchase links use the Purchase_-prefixed IDs, kept apart from the ProductID,
                // CategoryID and SubCategoryID set for Products.
                pAddLink.Purchase_ProductID = pPurchase[@"Purchase_ProductID"] != null ? (int)pPurchase["Purchase_ProductID"] : -1;
                pAddLink.Purchase_CategoryID = pPurchase[@"Purchase_CategoryID"] != null ? (int)pPurchase["Purchase_CategoryID"] : -1;//Needed for the Updates for analysis codes for Purchases
                pAddLink.Purchase_SubCategoryID = pPurchase[@"Purchase_SubCategoryID"] != null ? (int)pPurchase["Purchase_SubCategoryID"] : -1;//Needed for the Updates for analysis codes for Purchases

                if (!addLink(pAddLink))
                {
                  Utils.WriteLog("obj - " + ConvertJsonToString(pPurchase), Utils.LogType.XmlTrans);
                  pMessage = "Could not map Purchases object";
                  return false;
                }
              }
            }
          }
        }
        #endregion

        #region Deposits To Allocate
        // This section alone also checks the token type, so a non-array value is skipped; in the
        // other sections a non-array value makes the cast throw.
        if (pAccountingData[@"DepositsToAllocate"] != null && pAccountingData["DepositsToAllocate"].Type == Newtonsoft.Json.Linq.JTokenType.Array)//checking for null in case enabledata functions is same as integration
        {
          foreach (Newtonsoft.Json.Linq.JToken pAllocDeposits in (Newtonsoft.Json.Linq.JArray)pAccountingData[@"DepositsToAllocate"])//hold details to update deposit to allocate on for next export
          {
            // Entries have the shape that DepStillToAllocate produces, {ExportID,
            // DepStillToAllocate}. Entries missing either key are skipped.
            if (pAllocDeposits[@"ExportID"] != null && pAllocDeposits[@"DepStillToAllocate"] != null)
            {
              // AccountingType is read from the top level for every usable entry and cast straight
              // to the enum, so it must be present. updateDepStillToAllocate returns false when no
              // row has that ID, which stops the method here.
              if(!updateDepStillToAllocate((int)pAllocDeposits[@"ExportID"], System.Convert.ToDecimal(pAllocDeposits[@"DepStillToAllocate"]), (Enums.ReportAccountingType)(int)pAccountingData["AccountingType"]))
              {
                Utils.WriteLog("obj - " + ConvertJsonToString(pAllocDeposits), Utils.LogType.XmlTrans);
                pMessage = "Could not map DepositsToAllocate object";
                return false;
              }
            }
          }
        }
        #endregion

        #region SetExportDate
        // Convert.ToBoolean yields false for a missing key, so the posting date is saved only when
        // the flag is sent and true.
        if (System.Convert.ToBoolean(pAccountingData["SetExportDate"]))//need to save this exports datetime, done at the end to make sure all is ok without errors and etc
        {
          // ExportID and AccountingType must both be present here. Otherwise the cast throws, and
          // the method returns false after all sections have already been applied.
          SavePostingDate((int)pAccountingData["ExportID"], (Enums.ReportAccountingType)(int)pAccountingData["AccountingType"]);
        } 
        #endregion
      }
      catch (System.Exception ex)
      {
        pMessage = ex.Message;
        Utils.WriteLog(ex, Utils.LogType.Error);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the deposits still to allocate for the given export and the previously exported ones
    /// </summary>
    /// <param name="pObjList">The list filled with the export ids and deposits still to allocate</param>
    /// <param name="pExportID">The export id</param>
    /// <param name="pReportAccountingType">The accounting type</param>
    /// <param name="pMessage">The error message if any</param>
    /// <returns>true if the data was read</returns>
    private static bool DepStillToAllocate(ref List<Newtonsoft.Json.Linq.JObject> pObjList, int pExportID, Enums.ReportAccountingType pReportAccountingType, out string pMessage)
    {
      pMessage = string.Empty;

      try
      {
        // pObjList is replaced with a new list before anything else, so the caller's list is
        // discarded even when the query fails, and after a failure it holds only the rows read so
        // far.
        pObjList = new List<Newtonsoft.Json.Linq.JObject>();

        string pTable = string.Empty;
        string pDateColumnName = string.Empty;
        string pReportingNumberColumnName = string.Empty;
        string pReportingNumberColumnName2 = string.Empty;
        // The table, its date column, the transaction column that stores the record number, and
        // the record's own ID column are chosen together. For close-and-post, the transaction
        // column (Pastel_ExportID) differs from the ID column (AccountingExportID). Any other type
        // leaves all four empty, and the statement built from them is invalid SQL, which ends in
        // false.
        switch (pReportAccountingType)//Set the table name to update and the properties to be updated
        {
          case Enums.ReportAccountingType.MonthEnd:
            pTable = @"SdlMonthEnds";
            pDateColumnName = @"MonthEndDate";
            pReportingNumberColumnName = @"MonthEndID";
            pReportingNumberColumnName2 = @"MonthEndID";
            break;
          case Enums.ReportAccountingType.DayEnd:
            pTable = @"SdSalesRecon";
            pDateColumnName = @"SalesReconDate";
            pReportingNumberColumnName = @"SalesReconID";
            pReportingNumberColumnName2 = @"SalesReconID";
            break;
          case Enums.ReportAccountingType.CloseAndPost:
            pTable = @"SdlAccountingExports";
            pDateColumnName = @"DateClosed";
            pReportingNumberColumnName = @"Pastel_ExportID";
            pReportingNumberColumnName2 = @"AccountingExportID";
            break;
        }

        var sbGetDepStillToAllocate = new System.Text.StringBuilder();
        sbGetDepStillToAllocate.Append(@"SELECT ");
        switch (pReportAccountingType)//Get the number id column
        {
          case Enums.ReportAccountingType.MonthEnd:
            sbGetDepStillToAllocate.Append(@"MonthEndID");
            break;
          case Enums.ReportAccountingType.DayEnd:
            sbGetDepStillToAllocate.Append(@"SalesReconID");
            break;
          case Enums.ReportAccountingType.CloseAndPost:
            sbGetDepStillToAllocate.Append(@"AccountingExportID");
            break;
        }
        // When a row has no stored DepStillToAllocate, the value is derived as the negated sum of
        // transactions tagged with a lower record number whose DateEffective falls after the date
        // of the latest earlier record and on or before this record's date. Example: transactions
        // of 300 and 200 in that window give -500. If no earlier record exists or no transaction
        // matches, the sum is NULL, and so is the fallback.
        sbGetDepStillToAllocate.Append(", ISNULL(DepStillToAllocate,((-1) * (");//Calculate Deposits to allocate using closeids to get the before and after transactions and calculating deposits and making it negative
        sbGetDepStillToAllocate.Append(@"SELECT SUM(T2.Amount) FROM SdTransactions T2 WITH (NOLOCK) WHERE T2." + pReportingNumberColumnName + " > 0 AND T2." + pReportingNumberColumnName + "<E." + pReportingNumberColumnName2);
        sbGetDepStillToAllocate.Append(@" AND T2.DateEffective > (SELECT TOP 1(E2." + pDateColumnName + ") FROM " + pTable + " E2 where E2." + pReportingNumberColumnName2 + "<E." + pReportingNumberColumnName2 + " ORDER BY E2." + pDateColumnName + " DESC)");
        sbGetDepStillToAllocate.Append(@" AND T2.DateEffective <= E." + pDateColumnName);
        sbGetDepStillToAllocate.Append(@"))) FROM ");
        switch (pReportAccountingType)
        {
          case Enums.ReportAccountingType.MonthEnd:
            sbGetDepStillToAllocate.Append(@"SdlMonthEnds");
            break;
          case Enums.ReportAccountingType.DayEnd:
            sbGetDepStillToAllocate.Append(@"SdSalesRecon");
            break;
          case Enums.ReportAccountingType.CloseAndPost:
            sbGetDepStillToAllocate.Append(@"SdlAccountingExports");
            break;
        }
        sbGetDepStillToAllocate.Append(@" E WITH (NOLOCK)");
        switch (pReportAccountingType)
        {
          case Enums.ReportAccountingType.MonthEnd:
            // The rows returned are every earlier record already exported, plus the requested
            // record itself whether exported or not. Example: MonthEnd with pExportID 12 reads
            // exported month ends below 12 and month end 12.
            sbGetDepStillToAllocate.Append(@" WHERE ((MonthEndID<" + pExportID.ToString() + " AND DateExported IS NOT NULL) OR (MonthEndID=" + pExportID.ToString() + "))");
            break;
          case Enums.ReportAccountingType.DayEnd:
            sbGetDepStillToAllocate.Append(@" WHERE ((SalesReconID<" + pExportID.ToString() + " AND DateExported IS NOT NULL) OR (SalesReconID=" + pExportID.ToString() + "))");
            break;
          case Enums.ReportAccountingType.CloseAndPost:
            sbGetDepStillToAllocate.Append(@" WHERE ((AccountingExportID<" + pExportID.ToString() + " AND DateExported IS NOT NULL) OR (AccountingExportID=" + pExportID.ToString() + "))");
            break;
        }

        // Each call opens and disposes its own database handler, and the reader is read to the end
        // before the handler is released.
        using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
        {
          db.CreateCommand(sbGetDepStillToAllocate.ToString(), null);
          using (System.Data.Common.DbDataReader oReader = db.ExecuteReader())
          {
            while (oReader.Read())
            {
              // Each row becomes {ExportID, DepStillToAllocate}, the same shape
              // UpdateAccountingData reads back from its DepositsToAllocate array.
              var pObj = new Newtonsoft.Json.Linq.JObject();
              pObj["ExportID"] = db.SQLGetId(oReader, 0);
              pObj["DepStillToAllocate"] = db.SQLGetDecimal(oReader, 1);
              pObjList.Add(pObj);
            }
          }
        }

        return true;
      }
      catch (System.Exception ex)
      {
        pMessage = ex.Message;
        Utils.WriteLog(ex, Utils.LogType.Error);
      }

      return false;
    }

    /// <summary>
    /// Updates the Deposit still to allocate column
    /// </summary>
    /// <param name="pExportID"></param>
    /// <param name="pDepStillToAllocate"></param>
    /// <returns></returns>
    private static bool updateDepStillToAllocate(int pExportID, decimal pDepStillToAllocate, Enums.ReportAccountingType pReportAccountingType)
    {
      bool pSuccess = false;

      try
      {
        var sbUpdateDepStillToAllocate = new System.Text.StringBuilder();
        sbUpdateDepStillToAllocate.Append(@"UPDATE ");
        // This switch returns false for any type other than the three known ones, so the WHERE
        // switch below never meets an unknown type.
        switch (pReportAccountingType)
        {
          case Enums.ReportAccountingType.MonthEnd:
            sbUpdateDepStillToAllocate.Append(@"SdlMonthEnds");
            break;
          case Enums.ReportAccountingType.DayEnd:
            sbUpdateDepStillToAllocate.Append(@"SdSalesRecon");
            break;
          case Enums.ReportAccountingType.CloseAndPost:
            sbUpdateDepStillToAllocate.Append(@"SdlAccountingExports");
            break;
          default:
            return false;
        }

        // The amount is passed as a parameter, while the record ID is appended to the statement
        // text.
        sbUpdateDepStillToAllocate.Append(@" SET DepStillToAllocate=@DepStillToAllocate");

        switch (pReportAccountingType)
        {
          case Enums.ReportAccountingType.MonthEnd:
            sbUpdateDepStillToAllocate.Append(@" WHERE MonthEndID=" + pExportID.ToString());
            break;
          case Enums.ReportAccountingType.DayEnd:
            sbUpdateDepStillToAllocate.Append(@" WHERE SalesReconID=" + pExportID.ToString());
            break;
          case Enums.ReportAccountingType.CloseAndPost:
            sbUpdateDepStillToAllocate.Append(@" WHERE AccountingExportID=" + pExportID.ToString());
            break;
        }

        using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
        {
          db.CreateCommand(sbUpdateDepStillToAllocate.ToString(), null);
          // The amount is rounded to two decimals with midpoints away from zero: 12.345 becomes
          // 12.35 and -12.345 becomes -12.35. Success requires ExecuteNonQuery to report more than
          // zero rows, so an ID with no matching row gives false.
          db.AddParameter("@DepStillToAllocate", System.Data.DbType.Decimal, decimal.Round(pDepStillToAllocate, 2, System.MidpointRounding.AwayFromZero), System.Data.ParameterDirection.Input);
          pSuccess = db.ExecuteNonQuery() > 0;
        }
      }
      catch (System.Exception ex)
      {
        // Exceptions are logged and reported only as false, with no message for the caller.
        Utils.WriteLog(ex, Utils.LogType.Error);
      }
      return pSuccess;
    }

    /// <summary>
    /// Updates the IsAllocated column
    /// </summary>
    /// <param name="pInternalGuid">The Guid to be updated</param>
    /// <param name="pExportID">The ID to be set on export</param>
    /// <param name="pIsAllocated">The to be set as the is_allocated flag</param>
    /// <returns>true if the guid was updated</returns>
    private static bool updatePaymentsToAllocate(System.Guid pInternalGuid, int pExportID, bool pIsAllocated)
    {
      bool pSuccess = false;

      try
      {
        // Sets IsAllocated on every SdlPastelMappings row carrying the guid. The result is true
        // when at least one row changed, and false when none matched or the statement failed.
        string pSql = @"UPDATE SdlPastelMappings";
        pSql += " SET IsAllocated=" + DatabaseHandler.SQLBoolean(pIsAllocated);
        pSql += " WHERE InternalGuid = '" + pInternalGuid.ToString() + "'";

        using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
        {
          db.CreateCommand(pSql, null);
          pSuccess = db.ExecuteNonQuery() > 0;
        }
      }
      catch (System.Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
      }

      return pSuccess;
    }

    /// <summary>
    /// Gets the first exported reconciliation for the close and post, month end or day end
    /// </summary>
    /// <param name="pAccountingType">The accounting type</param>
    /// <returns>The lowest id of the exported records for the given type</returns>
    private static int getLastReconID(int pAccountingType)
    {
      // Stays -1 when no exported row exists or the query throws. Codes 3, 1 and 2 select the
      // accounting-export, month-end and sales-recon tables, and because rows are ordered
      // ascending, the ID read is the lowest exported one.
      int pReconID = -1;

      try
      {
        var pSql = string.Empty;
        switch (pAccountingType)
        {
          case 3:
            pSql += @"SELECT TOP 1 AccountingExportID FROM SdlAccountingExports (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY AccountingExportID ASC";
            break;
          case 1:
            pSql += @"SELECT TOP 1 MonthEndID FROM SdlMonthEnds (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY MonthEndID ASC";
            break;
          case 2:
            pSql += @"SELECT TOP 1 SalesReconID FROM SdSalesRecon (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY SalesReconID ASC";
            break;
        }

        using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
        {
          db.CreateCommand(pSql, null);
          db.SetCommandTimeout(0);
          using (System.Data.Common.DbDataReader oReader = db.ExecuteReader())
          {
            if (oReader.Read())
            {
              pReconID = db.SQLGetId(oReader, 0);
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
      }

      return pReconID;
    }

    /// <summary>
    /// Skips the accounting export by setting its export date to now
    /// </summary>
    /// <returns>true if successfully skipped</returns>
    public static bool SkipAccountingExport()
    {
      string pSql = "";
      bool pSuccess = false;

      try
      {
        using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
        {
          // Only the row with AccountingExportID 1 is stamped, using the current local time.
          // Success is set once the reader opens, whether or not that row exists.
          pSql = @"UPDATE SdlAccountingExports SET DateExported=@DatePosted WHERE AccountingExportID=1 ";
          db.CreateCommand(pSql, null);
          db.AddParameter("@DatePosted", System.Data.DbType.DateTime, System.DateTime.Now, System.Data.ParameterDirection.Input);
          using (System.Data.Common.DbDataReader oReader = db.ExecuteReader())
          {
            pSuccess = true;
          }
        }
      }
      catch (System.Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
      }

      return pSuccess;
    }

    /// <summary>
    /// Returns the accounting export data with the given export date
    /// </summary>
    /// <returns></returns>
    public static Structs.AccountingExportStruct GetAccountingExportData(int pReconID, Structs.AccountingExportBalances pBalances, System.DateTime pDateExported)
    {
      // The out JSON from the other overload is discarded. Only ExportDate on the returned struct
      // is replaced with pDateExported; every other value comes from that overload.
      var result = GetAccountingExportData(pReconID, pBalances, out Newtonsoft.Json.Linq.JObject pJson);
      result.ExportDate = pDateExported;
      return result;
    }
    /// <summary>
    /// The no show reservations not yet checked out
    /// </summary>
    /// <param name="pExportDate">The export date to check for export date arrivals</param>
    /// <returns>The count</returns>
    public static int CountNoshowReservations(System.DateTime pExportDate)
    {
      // Counts active no-show reservations departing on or before pExportDate whose status is
      // neither cancelled nor checked out, with the date passed as the @Date parameter.
      return SBase.Utils.CountRows(@"SdReservations", pExportDate, @"WHERE DateDepart <= @Date AND NoShow=" + DatabaseHandler.SQLBoolean(true) + 
        @"  AND ReservationStatusID<>" + Convert.ToInt32(Enums.ReservationStatusType.Cancelled).ToString() + 
        @"  AND ReservationStatusID<>" + Convert.ToInt32(Enums.ReservationStatusType.CheckedOut).ToString() + @" AND IsActive = " + DatabaseHandler.SQLBoolean(true), "@Date");
    }
    /// <summary>
    /// Returns 0 only when CountGlCodesNotPosted does. The two configuration failures, supplier
    /// GRVs not excluded without a purchases tax item code and an empty mappings table, both return
    /// 1, the same value a single unmapped row would give.
    /// </summary>
    public static int CheckZeroIDsOnProducts()
    {
      if (!GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs && string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelPurchasesTaxItemCode))
      {
        return 1;
      }

      if (SBase.Utils.CountRows("SdlPastelMappings") <= 0)
      {
        return 1;
      }

      // A mapping counts as unmapped when it has a GLAccount but no guid (null or the empty guid),
      // no InternalCode and no Pastel_InternalID. Example: three such rows return 3 before the
      // GL-code check is reached.
      int pUnmappedCount = SBase.Utils.CountRows("SdlPastelMappings", @" WHERE GLAccount IS NOT NULL AND (((InternalGuID IS NULL) OR(InternalGuID = '" + Guid.Empty.ToString() + @"')) AND (InternalCode IS NULL) AND (Pastel_InternalID IS NULL))");
      if (pUnmappedCount > 0)
      {
        return pUnmappedCount;
      }

      return CountGlCodesNotPosted();
    }
    /// <summary>
    /// The  since checked in reservations not yet checked out
    /// </summary>
    /// <param name="pExportDate">The export date to check for export date arrivals</param>
    /// <returns>The count</returns>
    public static int CountCheckedInReservations(System.DateTime pExportDate)
    {
      // Counts active reservations departing on or before pExportDate in any status other than
      // cancelled, checked out or forecast, so every status outside those three is included.
      return SBase.Utils.CountRows("SdReservations", pExportDate, "WHERE DateDepart <= @Date AND ReservationStatusID NOT IN (" +
                Convert.ToInt32(Enums.ReservationStatusType.Cancelled).ToString() + "," +
                Convert.ToInt32(Enums.ReservationStatusType.CheckedOut).ToString() + "," +
                Convert.ToInt32(Enums.ReservationStatusType.Forecast).ToString() + ")  AND IsActive = " +
                DatabaseHandler.SQLBoolean(true), "@Date");
    }
  }
}
