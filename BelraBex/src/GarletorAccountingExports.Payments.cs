/*
 * Turns one export's accounting line items into JSON receipt and payment objects, and can post
 * them to the accounting service. Line items are sorted into six groups: customer payments,
 * supplier payments, refunds, returned credits, gratuities and commissions. Each group is matched
 * to its GL mappings and built into objects in that order, all added to one shared list. When
 * posting is on and the venue does not use Xero, each object whose ID is not positive is sent. The
 * returned ID is then linked back to every transaction ID the object carries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseHandlers;
using Newtonsoft.Json.Linq;
using SBase;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
	    /// <summary>
	    /// Returns true when every object was built and, if posting ran, every post and link
	    /// worked. Returns false on a venue exclusion, a failed post, a failed link or any
	    /// exception; pMessage then holds the reason, empty for the exclusion. pObjList always gets
	    /// a new list, so the caller sees only this run's objects even when it returns false. With
	    /// pDoPost false, or for Xero venues, the objects are only built and returned.
	    /// </summary>
	    public static bool PaymentsNew(AccountingPostData pData, List<PastelMapping> pMappings, ref List<JObject> pObjList, out string pMessage, bool pDoPost = true)
        {
			// Reused by the refund, returned-credit, gratuity and commission loops; each loop sets
			// it from its own mapping before reading it.
			int pExpenseType = -1;
			pMessage = "";
	        JObject newObj = new JObject();
			// Replaced before the exclusion check, so an excluded venue still hands back an empty
			// list rather than the caller's old contents.
			pObjList = new List<JObject>();

			if (GarletorCache.ActiveVenue.PastelExcludePayments)
			{
				return false;
			}

	        try
	        {
				// Ordinary customer payments: items with no expense type, flagged as payments, not
				// supplier payments, whose GL code has at least one mapping with a positive
				// PaymentTypeID. A line item that passes more than one of these filters produces
				// one object for each group it falls in.
				List<AccountingLineItem> items = pData.LineItems.Where(L => L.ExpenseTypeID <= 0 && L.IsPayment && pMappings.Any(M => M.GLAccount == L.GLCode && M.PaymentTypeID > 0) && !L.IsSupplierPayment).ToList();
				List<AccountingLineItem> supplierPayments = pData.LineItems.Where(L => L.IsPayment && !L.IsRefund && pMappings.Any(M => M.GLAccount == L.GLCode && M.PaymentTypeID > 0) && L.IsSupplierPayment).ToList();
				// Refunds must not also be payments, and their GL code needs a mapping with a
				// positive expense type. That expense type must be outside the listed IDs and
				// accepted by GarletorCache.IsRefund. Expense types 6, 13, 17, 18 and 19 are left
				// out here and handled by their own groups below.
				List<AccountingLineItem> refunds = pData.LineItems.Where(L => L.IsRefund && !L.IsPayment && pMappings.Any(M => M.GLAccount == L.GLCode && M.ExpenseTypeID > 0 && M.ExpenseTypeID != 24 && M.ExpenseTypeID != 17 && M.ExpenseTypeID != 19 && M.ExpenseTypeID != 18 && M.ExpenseTypeID != 14 && M.ExpenseTypeID != 6 && M.ExpenseTypeID != 13 && GarletorCache.IsRefund(M.ExpenseTypeID))).ToList();
		        // True only when the venue's system is neither Pastel nor Xero; it decides whether
		        // returned credits are gathered at all.
		        var countThisGo = GarletorCache.ActiveVenue.AccountingSystem != AccountingSystemTypes.Pastel && GarletorCache.ActiveVenue.AccountingSystem != AccountingSystemTypes.Xero;

				// Unlike the other groups, returned credits are picked only by a GL mapping with
				// expense type 13, with no payment or refund flag checked.
				var retCredits = !countThisGo ? new List<AccountingLineItem>() : pData.LineItems.Where(L => pMappings.Any(M => M.GLAccount == L.GLCode && M.ExpenseTypeID == 13)).ToList();
				List<AccountingLineItem> gratuities = pData.LineItems.Where(L => L.IsPayment && pMappings.Any(M => M.GLAccount == L.GLCode && M.ExpenseTypeID > 0 && (M.ExpenseTypeID == 17 || M.ExpenseTypeID == 19 || M.ExpenseTypeID == 18))).ToList();
				List<AccountingLineItem> commissions = pData.LineItems.Where(L => L.IsPayment && L.ExpenseTypeID > 0 && L.ExpenseTypeID == 6 && pMappings.Any(M => M.GLAccount == L.GLCode && M.ExpenseTypeID > 0 && M.ExpenseTypeID == 6)).ToList();
				// Mapping lists keyed by fixed PaymentTypeID or ExpenseTypeID values; their first
				// entry supplies the default or overriding bank account in the loops below. An
				// empty list falls back to ID -1 and Guid.Empty.
				List<PastelMapping> mapCreditCard = pMappings.Where(M => M.PaymentTypeID == 1).ToList();
				List<PastelMapping> mapEFT = pMappings.Where(M => M.PaymentTypeID == 2).ToList();
				List<PastelMapping> mapOther = pMappings.Where(M => M.PaymentTypeID == 4).ToList();
				List<PastelMapping> mapCommissions = pMappings.Where(M => M.ExpenseTypeID == 6).ToList();

				for (int i = 0; i < items.Count; i++)
				{
					// Uses the first mapping for this GL code in pMappings order. This may differ
					// from the mapping that let the item through the filter above.
					List<PastelMapping> mapping = pMappings.Where(M => M.GLAccount == items[i].GLCode.ToString()).ToList();
					if (mapping != null && mapping.Count > 0)
					{
						int paymentTypeID = mapping[0].PaymentTypeID;
						newObj = new JObject();

						newObj["TransactionIDs"] = ConvertJsonToString(items[i].TransIds);
						newObj["PostSupplierPayment"] = false;
						// Payouts (IsPaymentMade) take their bank account from the first
						// PaymentTypeID 1 mapping; all other payments use the bank account of
						// their own GL mapping.
						if (items[i].IsPaymentMade)
						{
							newObj["BankAccountId"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].InternalGuid : Guid.Empty;
						}
						else
						{
							newObj["BankAccountId"] = mapping[0].Pastel_InternalID;
							newObj["BankAccountGuid"] = mapping[0].InternalGuid;
						}
						newObj["Reference"] = items[i].GLDescription;
						newObj["Total"] = items[i].Amount;
						newObj["Date"] = pData.ExportDate;
						newObj["PaymentTypeID"] = paymentTypeID;
						newObj["ExpenseTypeID"] = -1;
						newObj["Discount"] = 0;
						newObj["Reconciled"] = false;
						newObj["InvoiceID"] = pData.ExportID;
						newObj["InvoiceGuid"] = getInternalGuid(pData.ExportID.ToString(), "InvoiceID");
						newObj["GLCode"] = items[i].GLCode;
						// An empty GL code or description becomes the text "Undefined".
						// Description and the reference built below copy the value after this
						// fallback.
						if (string.IsNullOrEmpty(newObj["GLCode"].ToString()))
						{
							newObj["GLCode"] = "Undefined";
						}

						newObj["GLDesc"] = items[i].GLDescription;
						if (string.IsNullOrEmpty(newObj["GLDesc"].ToString()))
						{
							newObj["GLDesc"] = "Undefined";
						}

						newObj["Description"] = newObj["GLDesc"];

						newObj["Comments"] = items[i].Debtor;
						newObj["IsDeposit"] = items[i].IsDepositPayment;
						newObj["IsPayOut"] = items[i].IsPaymentMade;
						// Deposit is checked before payout, so an item flagged as both gets only "
						// (Deposit)". Example: GLDesc "Card", deposit, ExportID 42 gives
						// XeroReference "Card (Deposit) - 42".
						string paymentRef = newObj["GLDesc"].ToString();
						if (items[i].IsDepositPayment)
						{
							paymentRef = paymentRef + " (Deposit)";
						}
						else if (items[i].IsPaymentMade)
						{
							paymentRef = paymentRef + " (PayOut)";
						}

						newObj["XeroReference"] = paymentRef + " - " + pData.ExportID.ToString();
						// Turns the mapping's PaymentTypeID into one of the PaymentMethods values.
						// Any ID not listed here, such as 6, keeps the Cash default.
						PaymentMethods method = PaymentMethods.Cash;
						if (paymentTypeID == 4)
						{ // EFT
							method = PaymentMethods.EFT;
						}
						else if (paymentTypeID == 1)
						{ // CASH
							method = PaymentMethods.Cash;
						}
						else if (paymentTypeID == 3)
						{ // CHEQUE
							method = PaymentMethods.Cheque;
						}
						else if (paymentTypeID == 2)
						{ // CREDIT CARD
							method = PaymentMethods.CreditCard;
						}
						else if (paymentTypeID == 7)
						{ // MOBILE
							method = PaymentMethods.CreditCard;
						}
						else if (paymentTypeID == 14)
						{ // Prepaid Room
							method = PaymentMethods.Cash;
						}
						else if (paymentTypeID == 15)
						{ // Bank cheque
							method = PaymentMethods.Cheque;
						}
						else if (paymentTypeID == 12)
						{ // Bank Credit Card
							method = PaymentMethods.CreditCard;
						}
						else if (paymentTypeID == 8)
						{ // Vox
							method = PaymentMethods.EFT;
						}
						else if (paymentTypeID == 17)
						{ // Credit Card Gratuity
							method = PaymentMethods.CreditCard;
						}
						else if (paymentTypeID == 13)
						{ // Bank EFT
							method = PaymentMethods.EFT;
						}
						else if (paymentTypeID == 5)
						{ // CURRENT ACCOUNT
							method = PaymentMethods.Cheque;
						}
						else if (paymentTypeID == 9)
						{ // Invoice
							method = PaymentMethods.EFT;
						}
						else if (paymentTypeID == 20)
						{ // Cash Gratuity
							method = PaymentMethods.Cash;
						}

						newObj["PaymentMethod"] = (int)method;

						// Deposits go to the venue's deposit customer, everything else to the
						// guest control customer. Only Pastel venues also switch the Debtor code
						// for deposits; other systems always use the debtor control account.
						newObj["CustomerId"] = items[i].IsDepositPayment ? GarletorCache.ActiveVenue.PastelDepositID : GarletorCache.ActiveVenue.PastelGuestControlID;
						if (GarletorCache.ActiveVenue.AccountingSystem == AccountingSystemTypes.Pastel)
						{
							newObj["Debtor"] = items[i].IsDepositPayment ? GarletorCache.ActiveVenue.PastelDepositCode : GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}
						else
						{
							newObj["Debtor"] = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}

						newObj["CustomerGuid"] = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
						newObj["DepositAccount"] = GarletorCache.ActiveVenue.PastelDepositCode;

						newObj["ID"] = getSageID(items[i].TransIds, "TransactionID", pData.ExportID);
						// The last argument is true for payment-type objects and false for the
						// expense-type groups below. For customer payments the deposit flag is
						// also passed through.
						newObj["InternalGuid"] = getInternalGUID(newObj["GLCode"].ToString(), paymentTypeID, pData.ExportID, items[i].IsDepositPayment, true);

						pObjList.Add(newObj);
					}
				}

				JObject supp = new JObject();
				// The supplier object is fetched once and shared by every supplier payment in this
				// run. The first argument is true when the venue has no positive payout supplier
				// account ID. Any message miscSupplier writes stays in pMessage unless a later
				// step overwrites it, even on a true return.
				if (!GarletorCache.ListIsNullOrEmpty(supplierPayments))
				{
					miscSupplier(GarletorCache.ActiveVenue.PastelPayoutSuppAccountID <= 0, pData.ExportID, out pMessage, out supp);
				}

				// Supplier payments are always marked as neither deposit nor payout in the object.
				// Their payment method is fixed at Cash whatever the mapping's payment type.
				for (int i = 0; i < supplierPayments.Count; i++)
				{
					List<PastelMapping> mapping = pMappings.Where(M => M.GLAccount == supplierPayments[i].GLCode.ToString()).ToList();
					if (mapping != null && mapping.Count > 0)
					{
						int paymentTypeID = mapping[0].PaymentTypeID;
						newObj = new JObject();

						newObj["TransactionIDs"] = ConvertJsonToString(supplierPayments[i].TransIds);
						// This flag later sends the object to SupplierPayment/Save instead of
						// CustomerReceipt/Save.
						newObj["PostSupplierPayment"] = true;
						newObj["SupplierId"] = GarletorCache.ActiveVenue.PastelPayoutSuppAccountID;
						newObj["BankAccountId"] = mapping[0].Pastel_InternalID;
						newObj["BankAccountGuid"] = mapping[0].InternalGuid;
						newObj["Reference"] = supplierPayments[i].GLDescription;
						newObj["Total"] = supplierPayments[i].Amount;
						newObj["Date"] = pData.ExportDate;
						newObj["PaymentTypeID"] = paymentTypeID;
						newObj["ExpenseTypeID"] = -1;
						newObj["Discount"] = 0;
						newObj["Reconciled"] = false;
						newObj["InvoiceID"] = pData.ExportID;
						newObj["InvoiceGuid"] = getInternalGuid(pData.ExportID.ToString(), "InvoiceID");
						newObj["IsDeposit"] = false;
						newObj["IsPayOut"] = false;

						newObj["GLCode"] = supplierPayments[i].GLCode;
						if (string.IsNullOrEmpty(newObj["GLCode"].ToString()))
						{
							newObj["GLCode"] = "Undefined";
						}

						newObj["GLDesc"] = supplierPayments[i].GLDescription;
						if (string.IsNullOrEmpty(newObj["GLDesc"].ToString()))
						{
							newObj["GLDesc"] = "Undefined";
						}

						newObj["Description"] = newObj["GLDesc"];

						newObj["Comments"] = supplierPayments[i].Debtor;
						string paymentRef = newObj["GLDesc"].ToString();
						if (supplierPayments[i].IsDepositPayment)
						{
							paymentRef = paymentRef + " (Deposit)";
						}
						else if (supplierPayments[i].IsPaymentMade)
						{
							paymentRef = paymentRef + " (PayOut)";
						}

						newObj["XeroReference"] = paymentRef + " - " + pData.ExportID.ToString();

						PaymentMethods method = PaymentMethods.Cash;
						newObj["PaymentMethod"] = (int)method;

						newObj["CustomerId"] = GarletorCache.ActiveVenue.PastelGuestControlID;
						newObj["Debtor"] = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						newObj["CustomerGuid"] = GarletorCache.ActiveVenue.PastelDebtorControlGuid;

						newObj["ID"] = getSageID(supplierPayments[i].TransIds, "TransactionID", pData.ExportID);
						newObj["InternalGuid"] = getInternalGUID(newObj["GLCode"].ToString(), paymentTypeID, pData.ExportID, false, true);

						// Nested bank account object for supplier payments: the GL code serves as
						// name, Xero code and bank name, with the mapping's internal ID attached.
						JObject account = new JObject();
						account["Name"] = newObj["GLCode"];
						account["XeroCode"] = account["Name"];
						account["Description"] = newObj["GLDesc"];
						account["BankName"] = account["Name"];
						account["Active"] = true;
						account["Default"] = false;
						account["ID"] = mapping[0].Pastel_InternalID;
						newObj["BankAccount"] = account;

						newObj["Supplier"] = supp;

						pObjList.Add(newObj);
					}
				}

				for (int i = 0; i < refunds.Count; i++)
				{
					List<PastelMapping> mapping = pMappings.Where(M => M.GLAccount == refunds[i].GLCode.ToString()).ToList();
					if (mapping != null && mapping.Count > 0)
					{
						pExpenseType = mapping[0].ExpenseTypeID;
						newObj = new JObject();

						newObj["TransactionIDs"] = ConvertJsonToString(refunds[i].TransIds);
						newObj["PostSupplierPayment"] = false;
						// Default bank account for a refund. Expense types 11 and 12 replace it
						// further down.
						newObj["BankAccountId"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].Pastel_InternalID : -1;
						newObj["BankAccountGuid"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].InternalGuid : Guid.Empty;
						// Xero refund references add the effective date, or the export date when
						// the effective date is the minimum value, plus the transaction ID text.
						// Square brackets in that text become parentheses, so "[5,6]" ends up as
						// "(5,6)".
						if (GarletorCache.ActiveVenue.AccountingSystem == AccountingSystemTypes.Xero)
						{
							string refStr = refunds[i].GLDescription + " " + ((!isDateMinValue(refunds[i].EffectiveDate)) ? refunds[i].EffectiveDate : pData.ExportDate).ToString() + newObj["TransactionIDs"].ToString().Replace('[', '(').Replace(']', ')');
							newObj["Reference"] = refStr;
						}
						else
						{
							newObj["Reference"] = refunds[i].GLDescription;
						}
						// Uses the line item's EffectiveDate unless it is the minimum DateTime
						// value, in which case it falls back to the export date.
						newObj["Date"] = !isDateMinValue(refunds[i].EffectiveDate) ? refunds[i].EffectiveDate : pData.ExportDate;
						newObj["Total"] = refunds[i].Amount;
						// Refunds and the groups after them carry -1 as PaymentTypeID and identify
						// themselves by ExpenseTypeID instead.
						newObj["PaymentTypeID"] = -1;
						newObj["ExpenseTypeID"] = pExpenseType;
						newObj["Discount"] = 0;
						newObj["Reconciled"] = false;
						newObj["InvoiceID"] = pData.ExportID;
						newObj["IsDeposit"] = refunds[i].IsDepositPayment;
						newObj["IsPayOut"] = false;
						newObj["IsRefund"] = true;

						newObj["GLCode"] = refunds[i].GLCode;
						if (string.IsNullOrEmpty(newObj["GLCode"].ToString()))
						{
							newObj["GLCode"] = "Undefined";
						}

						newObj["GLDesc"] = refunds[i].GLDescription;
						if (string.IsNullOrEmpty(newObj["GLDesc"].ToString()))
						{
							newObj["GLDesc"] = "Undefined";
						}

						newObj["Description"] = newObj["GLDesc"];

						newObj["Comments"] = refunds[i].Debtor;
						string paymentRef = newObj["GLDesc"].ToString();
						if (refunds[i].IsDepositPayment)
						{
							paymentRef = paymentRef + " (Deposit)";
						}
						else if (refunds[i].IsPaymentMade)
						{
							paymentRef = paymentRef + " (PayOut)";
						}

						newObj["XeroReference"] = paymentRef + " - " + pData.ExportID.ToString();

						PaymentMethods method = PaymentMethods.Cash;
						// Expense type 11 takes the first PaymentTypeID 2 mapping's bank and the
						// CreditCard method. Expense type 12 takes the first PaymentTypeID 4
						// mapping's bank and EFT. Any other refund type keeps the PaymentTypeID 1
						// bank and Cash.
						if (pExpenseType == 11)
						{
							newObj["BankAccountId"] = mapEFT != null && mapEFT.Count > 0 ? mapEFT[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapEFT != null && mapEFT.Count > 0 ? mapEFT[0].InternalGuid : Guid.Empty;
							method = PaymentMethods.CreditCard;
						}
						else if (pExpenseType == 12)
						{
							newObj["BankAccountId"] = mapOther != null && mapOther.Count > 0 ? mapOther[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapOther != null && mapOther.Count > 0 ? mapOther[0].InternalGuid : Guid.Empty;
							method = PaymentMethods.EFT;
						}

						newObj["PaymentMethod"] = (int)method;

						newObj["CustomerId"] = GarletorCache.ActiveVenue.PastelGuestControlID;

						// Handle deposit & POS debtor accounts - depends on accounting system!
						if (GarletorCache.ActiveVenue.AccountingSystem == AccountingSystemTypes.Pastel)
						{
							newObj["Debtor"] = refunds[i].IsDepositPayment ? GarletorCache.ActiveVenue.PastelDepositCode : GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}
						else
						{
							newObj["Debtor"] = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}

						newObj["CustomerGuid"] = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
						newObj["DepositAccount"] = GarletorCache.ActiveVenue.PastelDepositCode;

						newObj["ID"] = getSageID(refunds[i].TransIds, "TransactionID", pData.ExportID);
						newObj["InternalGuid"] = getInternalGUID(newObj["GLCode"].ToString(), pExpenseType, pData.ExportID, false, false);

						pObjList.Add(newObj);

					}
				}

				// Built the same way as refunds, except IsRefund is false, the reference is always
				// the plain GL description, and the list is empty for Pastel and Xero venues.
				for (int i = 0; i < retCredits.Count; i++)
				{
					List<PastelMapping> mapping = pMappings.Where(M => M.GLAccount == retCredits[i].GLCode.ToString()).ToList();
					if (mapping != null && mapping.Count > 0)
					{
						pExpenseType = mapping[0].ExpenseTypeID;
						newObj = new JObject();

						newObj["TransactionIDs"] = ConvertJsonToString(retCredits[i].TransIds);
						newObj["PostSupplierPayment"] = false;
						newObj["BankAccountId"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].Pastel_InternalID : -1;
						newObj["BankAccountGuid"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].InternalGuid : Guid.Empty;
						newObj["Reference"] = retCredits[i].GLDescription;
						newObj["Total"] = retCredits[i].Amount;
						newObj["Date"] = !isDateMinValue(retCredits[i].EffectiveDate) ? retCredits[i].EffectiveDate : pData.ExportDate;
						newObj["PaymentTypeID"] = -1;
						newObj["ExpenseTypeID"] = pExpenseType;
						newObj["Discount"] = 0;
						newObj["Reconciled"] = false;
						newObj["InvoiceID"] = pData.ExportID;
						newObj["IsDeposit"] = retCredits[i].IsDepositPayment;
						newObj["IsPayOut"] = false;
						newObj["IsRefund"] = false;

						newObj["GLCode"] = retCredits[i].GLCode;
						if (string.IsNullOrEmpty(newObj["GLCode"].ToString()))
						{
							newObj["GLCode"] = "Undefined";
						}

						newObj["GLDesc"] = retCredits[i].GLDescription;
						if (string.IsNullOrEmpty(newObj["GLDesc"].ToString()))
						{
							newObj["GLDesc"] = "Undefined";
						}

						newObj["Description"] = newObj["GLDesc"];

						newObj["Comments"] = retCredits[i].Debtor;
						string paymentRef = newObj["GLDesc"].ToString();
						if (retCredits[i].IsDepositPayment)
						{
							paymentRef = paymentRef + " (Deposit)";
						}
						else if (retCredits[i].IsPaymentMade)
						{
							paymentRef = paymentRef + " (PayOut)";
						}

						newObj["XeroReference"] = paymentRef + " - " + pData.ExportID.ToString();

						PaymentMethods method = PaymentMethods.Cash;
						// Same bank and method override as for refunds: 11 selects the
						// PaymentTypeID 2 mapping with CreditCard, 12 the PaymentTypeID 4 mapping
						// with EFT.
						if (pExpenseType == 11)
						{
							newObj["BankAccountId"] = mapEFT != null && mapEFT.Count > 0 ? mapEFT[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapEFT != null && mapEFT.Count > 0 ? mapEFT[0].InternalGuid : Guid.Empty;
							method = PaymentMethods.CreditCard;
						}
						else if (pExpenseType == 12)
						{
							newObj["BankAccountId"] = mapOther != null && mapOther.Count > 0 ? mapOther[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapOther != null && mapOther.Count > 0 ? mapOther[0].InternalGuid : Guid.Empty;
							method = PaymentMethods.EFT;
						}

						newObj["PaymentMethod"] = (int)method;

						newObj["CustomerId"] = GarletorCache.ActiveVenue.PastelGuestControlID;

						// Handle deposit & POS debtor accounts - depends on accounting system!
						if (GarletorCache.ActiveVenue.AccountingSystem == AccountingSystemTypes.Pastel)
						{
							newObj["Debtor"] = retCredits[i].IsDepositPayment ? GarletorCache.ActiveVenue.PastelDepositCode : GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}
						else
						{
							newObj["Debtor"] = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}

						newObj["CustomerGuid"] = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
						newObj["DepositAccount"] = GarletorCache.ActiveVenue.PastelDepositCode;

						newObj["ID"] = getSageID(retCredits[i].TransIds, "TransactionID", pData.ExportID);
						newObj["InternalGuid"] = getInternalGUID(newObj["GLCode"].ToString(), pExpenseType, pData.ExportID, false, false);

						pObjList.Add(newObj);
					}
				}
				// Gratuities compare the GL code directly instead of through ToString, and always
				// use the export date.
				for (int i = 0; i < gratuities.Count; i++)
				{
					List<PastelMapping> mapping = pMappings.Where(M => M.GLAccount == gratuities[i].GLCode).ToList();
					if (mapping != null && mapping.Count > 0)
					{
						newObj = new JObject();

						newObj["TransactionIDs"] = ConvertJsonToString(gratuities[i].TransIds);
						newObj["PostSupplierPayment"] = false;
						newObj["Reference"] = gratuities[i].GLDescription;
						newObj["Total"] = gratuities[i].Amount;
						newObj["Date"] = pData.ExportDate;
						pExpenseType = mapping[0].ExpenseTypeID;
						newObj["PaymentTypeID"] = -1;
						newObj["ExpenseTypeID"] = pExpenseType;
						newObj["Discount"] = 0;
						newObj["Reconciled"] = false;
						newObj["InvoiceID"] = pData.ExportID;
						newObj["IsDeposit"] = gratuities[i].IsDepositPayment;
						newObj["IsPayOut"] = false;
						newObj["BankAccountId"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].Pastel_InternalID : -1;
						newObj["BankAccountGuid"] = mapCreditCard != null && mapCreditCard.Count > 0 ? mapCreditCard[0].InternalGuid : Guid.Empty;

						newObj["GLCode"] = gratuities[i].GLCode;
						if (string.IsNullOrEmpty(newObj["GLCode"].ToString()))
						{
							newObj["GLCode"] = "Undefined";
						}

						newObj["GLDesc"] = gratuities[i].GLDescription;
						if (string.IsNullOrEmpty(newObj["GLDesc"].ToString()))
						{
							newObj["GLDesc"] = "Undefined";
						}

						newObj["Description"] = newObj["GLDesc"];

						newObj["Comments"] = gratuities[i].Debtor;
						string paymentRef = newObj["GLDesc"].ToString();
						if (gratuities[i].IsDepositPayment)
						{
							paymentRef = paymentRef + " (Deposit)";
						}
						else if (gratuities[i].IsPaymentMade)
						{
							paymentRef = paymentRef + " (PayOut)";
						}

						newObj["XeroReference"] = paymentRef + " - " + pData.ExportID.ToString();

						PaymentMethods method = PaymentMethods.Cash;
						// Expense type 18 switches to the PaymentTypeID 2 bank with CreditCard,
						// and 19 to the PaymentTypeID 4 bank with EFT. Type 17 keeps the
						// PaymentTypeID 1 bank set above and Cash.
						if (pExpenseType == 18)
						{
							newObj["BankAccountId"] = mapEFT != null && mapEFT.Count > 0 ? mapEFT[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapEFT != null && mapEFT.Count > 0 ? mapEFT[0].InternalGuid : Guid.Empty;
							method = PaymentMethods.CreditCard;
						}
						else if (pExpenseType == 19)
						{
							newObj["BankAccountId"] = mapOther != null && mapOther.Count > 0 ? mapOther[0].Pastel_InternalID : -1;
							newObj["BankAccountGuid"] = mapOther != null && mapOther.Count > 0 ? mapOther[0].InternalGuid : Guid.Empty;
							method = PaymentMethods.EFT;
						}
						newObj["PaymentMethod"] = (int)method;

						newObj["CustomerId"] = GarletorCache.ActiveVenue.PastelGuestControlID;

						// Handle deposit & POS debtor accounts - depends on accounting system!
						if (GarletorCache.ActiveVenue.AccountingSystem == AccountingSystemTypes.Pastel)
						{
							newObj["Debtor"] = gratuities[i].IsDepositPayment ? GarletorCache.ActiveVenue.PastelDepositCode : GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}
						else
						{
							newObj["Debtor"] = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}

						newObj["CustomerGuid"] = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
						newObj["DepositAccount"] = GarletorCache.ActiveVenue.PastelDepositCode;

						newObj["ID"] = getSageID(gratuities[i].TransIds, "TransactionID", pData.ExportID);
						newObj["InternalGuid"] = getInternalGUID(newObj["GLCode"].ToString(), pExpenseType, pData.ExportID, false, false);

						pObjList.Add(newObj);
					}
				}

				for (int i = 0; i < commissions.Count; i++)
				{
					List<PastelMapping> mapping = pMappings.Where(M => M.GLAccount == commissions[i].GLCode).ToList();
					if (mapping != null && mapping.Count > 0)
					{
						newObj = new JObject();

						newObj["TransactionIDs"] = ConvertJsonToString(commissions[i].TransIds);
						newObj["PostSupplierPayment"] = false;
						newObj["Reference"] = commissions[i].GLDescription;
						newObj["Total"] = commissions[i].Amount;
						newObj["Date"] = pData.ExportDate;
						pExpenseType = mapping[0].ExpenseTypeID;
						newObj["PaymentTypeID"] = -1;
						newObj["ExpenseTypeID"] = pExpenseType;
						newObj["Discount"] = 0;
						newObj["Reconciled"] = false;
						newObj["InvoiceID"] = pData.ExportID;
						newObj["IsDeposit"] = commissions[i].IsDepositPayment;
						newObj["IsPayOut"] = false;
						// Commissions take their bank account from the first ExpenseTypeID 6
						// mapping rather than from a payment-type mapping.
						newObj["BankAccountId"] = mapCommissions != null && mapCommissions.Count > 0 ? mapCommissions[0].Pastel_InternalID : -1;
						newObj["BankAccountGuid"] = mapCommissions != null && mapCommissions.Count > 0 ? mapCommissions[0].InternalGuid : Guid.Empty;

						newObj["GLCode"] = commissions[i].GLCode;
						if (string.IsNullOrEmpty(newObj["GLCode"].ToString()))
						{
							newObj["GLCode"] = "Undefined";
						}

						newObj["GLDesc"] = commissions[i].GLDescription;
						if (string.IsNullOrEmpty(newObj["GLDesc"].ToString()))
						{
							newObj["GLDesc"] = "Undefined";
						}

						newObj["Description"] = newObj["GLDesc"];

						newObj["Comments"] = commissions[i].Debtor;

						string paymentRef = newObj["GLDesc"].ToString();
						if (commissions[i].IsDepositPayment)
						{
							paymentRef = paymentRef + " (Deposit)";
						}
						else if (commissions[i].IsPaymentMade)
						{
							paymentRef = paymentRef + " (PayOut)";
						}

						newObj["XeroReference"] = paymentRef + " - " + pData.ExportID.ToString();

						// Set as the literal 4 rather than through the PaymentMethods mapping used
						// by the other groups.
						newObj["PaymentMethod"] = 4;

						newObj["CustomerId"] = GarletorCache.ActiveVenue.PastelGuestControlID;

						// Handle deposit & POS debtor accounts - depends on accounting system!
						if (GarletorCache.ActiveVenue.AccountingSystem == AccountingSystemTypes.Pastel)
						{
							newObj["Debtor"] = commissions[i].IsDepositPayment ? GarletorCache.ActiveVenue.PastelDepositCode : GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}
						else
						{
							newObj["Debtor"] = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
						}

						newObj["CustomerGuid"] = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
						newObj["DepositAccount"] = GarletorCache.ActiveVenue.PastelDepositCode;

						newObj["ID"] = getSageID(commissions[i].TransIds, "TransactionID", pData.ExportID);
						newObj["InternalGuid"] = getInternalGUID(newObj["GLCode"].ToString(), pExpenseType, pData.ExportID, false, false);

						pObjList.Add(newObj);
					}
				}

				// Posting happens only after every object is built, and is skipped for Xero
				// venues. Only objects whose ID is zero or negative are sent.
				if (pDoPost && GarletorCache.ActiveVenue.AccountingSystem != AccountingSystemTypes.Xero)
				{
					foreach (JObject obj in pObjList)
					{
						// The cast throws if ID holds no integer; the catch below turns that into
						// a false return.
						if ((int)obj["ID"] <= 0)
						{
							string message = "";
							// The PostSupplierPayment flag picks the endpoint. A failed call
							// returns at once with the response message, and objects posted
							// earlier in this loop are not undone here.
							if (!getWebResponse(((obj["PostSupplierPayment"] != null) && Convert.ToBoolean(obj["PostSupplierPayment"])) ? "SupplierPayment/Save" : "CustomerReceipt/Save", obj, ref message, pData.ExportID, false))
							{
								pMessage = message;
								return false;
							}
							// The service's response is parsed as JSON, and its ID becomes the
							// Pastel_InternalID linked to each transaction.
							newObj = JObject.Parse(message);
							if (!obj["TransactionIDs"].IsNullOrEmpty() && !string.IsNullOrEmpty(obj["TransactionIDs"].ToString()))
							{
								// The transaction ID string is read back as a JSON array; each ID
								// gets one link row tied to the returned ID and this export.
								JArray ids = (JArray)ConvertStringToJson(obj["TransactionIDs"].ToString());
								if (!ids.IsNullOrEmpty())
								{
									bool allGood = true;
									for (int i = 0; i < ids.Count; i++)
									{
										AddLinkStruct lnk = initStruct();
										lnk.UpdateFieldName = "Pastel_InternalID";
										lnk.Pastel_InternalID = (int)newObj["ID"];
										lnk.TransactionID = (int)ids[i];
										lnk.CloseID = pData.ExportID;
										if (!addLink(lnk))
										{
											// A failed link does not stop the loop, so every ID is
											// still attempted. After the loop, any failure ends
											// the whole run with false, and objects not yet posted
											// are skipped.
											allGood = false;
										}
									}
									if (!allGood)
									{
										pMessage = "Could not map object";
										return false;
									}
								}
							}
						}
					}
				}
	        }
	        catch (Exception ex)
	        {
				// Any exception during grouping, building or posting is logged and reported
				// through pMessage, and the method returns false.
				pMessage = ex.Message;
		        SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
		        return false;
	        }
			// Reached when the venue is not excluded and nothing failed. This includes runs where
			// nothing was posted because pDoPost was false or the venue uses Xero.
			return true;
        }
    }
}
