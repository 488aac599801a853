/*
 * Builds the lists of merge fields for the Word documents. Each public Load... method starts a new
 * mList, calls the private add... helpers in a fixed order to append bracketed names with their
 * values, and returns that list. The helpers write only to mList, so they are meaningful only
 * after a Load method has reset it. LoadCustomWordClassVariables relies on this: it calls
 * LoadWordClassVariables and then appends the logo to the list left behind. Amounts carry the
 * active venue's currency symbol. Dates become day-month-year text, and DateTime.MinValue becomes
 * an empty string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    /// <summary>
    /// The merge fields of the Word documents. A template marks each field as [FieldName]; every
    /// Load... method returns the fields of one kind of document, each with the text (or, for a
    /// logo, the Bitmap) that replaces it. A value that is not known is an empty string, so its
    /// field is removed from the document.
    /// </summary>
    public class VariableClass
    {
        /// <summary>
        /// One field: nameString is the bracketed name as it appears in the template, valueObject
        /// is a string or, for the logo, a Bitmap.
        /// </summary>
        public struct mergeStruct
        {
            public string nameString;
            public object valueObject;
        }

        /// <summary>The purchase order's header values, as PurchaseOrderWordClass knows them.</summary>
        public class PurchaseOrderVariableDetails
        {
            public string OrderNo;
            public string InternalOrderNo;
            public string SupplierName;
            public DateTime DeliveryDateTime;
        }

        /// <summary>
        /// The list being filled; each Load call assigns a new list, so lists returned by earlier
        /// calls are not changed by later ones.
        /// </summary>
        private List<mergeStruct> mList;

        /// <summary>
        /// The brackets are added here, so callers pass the bare name; a null value is stored as an
        /// empty string so the field is still listed.
        /// </summary>
        private void add(string pName, object pValue)
        {
            mList.Add(new mergeStruct { nameString = "[" + pName + "]", valueObject = pValue ?? string.Empty });
        }

        /// <summary>
        /// The symbol is placed as literal text before a grouped two-decimal number in the current
        /// culture, e.g. 1234.5 with symbol "R" gives "R1,234.50"; a negative amount gets its minus
        /// sign in front of the symbol.
        /// </summary>
        private static string amount(decimal pAmount)
        {
            return pAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
        }

        /// <summary>
        /// MinValue stands for "no date" and gives an empty field; other dates show a two-digit
        /// day, the full month name and a four-digit year.
        /// </summary>
        private static string date(DateTime pDate)
        {
            return pDate == DateTime.MinValue ? string.Empty : pDate.ToString("dd MMMM yyyy");
        }

        /// <summary>The venue's name, address, numbers and the date of the document.</summary>
        private void addVenue()
        {
            SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();
            // Date is added before the venue check, so every document gets it even when no active
            // venue is returned.
            add("Date", date(DateTime.Today));
            if (lVenue == null) return;
            add("VenueName", lVenue.Name);
            add("VenueAddress", joinAddress(lVenue.AddressWorkAddress, lVenue.AddressWorkCity, lVenue.AddressWorkProv, lVenue.AddressWorkCode));
            add("VenuePostalAddress", joinAddress(lVenue.AddressPostalAddress, lVenue.AddressPostalCity, lVenue.AddressPostalProv, lVenue.AddressPostalCode));
            add("VenueTel", lVenue.TelBusiness);
            add("VenueFax", lVenue.TelFax);
            add("VenueEmail", lVenue.EmailManager);
            add("VenueRegNo", lVenue.CompanyRegNumber);
            add("VenueVATNo", lVenue.VATRegNo);
            add("TaxName", SdlCache.GetDefaultTaxName());
        }

        /// <summary>
        /// Null or blank parts are dropped and the rest trimmed and joined by newlines, e.g. ("a",
        /// "", " b ") gives "a\nb"; all blank gives an empty string.
        /// </summary>
        private static string joinAddress(params string[] pParts)
        {
            return string.Join("\n", pParts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }

        private void addContact(SdlContact pContact)
        {
            // With no contact, none of the contact fields is added at all, unlike addAccount,
            // which adds them empty.
            if (pContact == null) return;
            add("ContactName", SdlCache.DisplayName(pContact));
            add("ContactTitleSurname", SdlDB.DBServer.GetContactTitleSurname(pContact.ContactID));
            add("ContactFirstname", pContact.Firstname);
            add("ContactSurname", pContact.Lastname);
            add("ContactCompany", pContact.CompanyName);
            add("ContactAddress", joinAddress(pContact.AddressPostalAddress, pContact.AddressPostalCity, pContact.AddressPostalProv, pContact.AddressPostalCode));
            add("ContactEmail", pContact.EmailAddress);
            add("ContactTel", pContact.TelNumberWork);
            add("ContactCell", pContact.TelNumberCell);
        }

        private void addAccount(SdlAccount pAccount)
        {
            // All four account fields are always added, empty when there is no account.
            add("AccountName", pAccount == null ? string.Empty : pAccount.name);
            add("AccountNumber", pAccount == null ? string.Empty : pAccount.AccountNumber);
            add("AccountVATNo", pAccount == null ? string.Empty : pAccount.VATRegNumber);
            add("AccountAddress", pAccount == null ? string.Empty : joinAddress(pAccount.AddressPostalAddress, pAccount.AddressPostalCity, pAccount.AddressPostalProv, pAccount.AddressPostalCode));
        }

        /// <summary>The reservation's number, stay and guests; a group adds its reservations' pax.</summary>
        private void addReservation(SdhReservation pRes, List<SdhReservation> pReses, bool pUseGroupPax = true)
        {
            // With no reservation, no reservation fields are added.
            if (pRes == null) return;
            // Pax and room counts come from the group list only when pUseGroupPax is set and the
            // list has entries; otherwise they come from the one reservation. E.g. two
            // reservations with 2 and 1 adults give Adults "3" and Rooms "2".
            List<SdhReservation> lReses = (pUseGroupPax && pReses != null && pReses.Count > 0) ? pReses : new List<SdhReservation> { pRes };
            add("ReservationNo", pRes.ReservationID.ToString());
            add("GroupName", pRes.GroupName);
            add("Voucher", pRes.Voucher);
            add("GuestName", pRes.ContactID > 0 ? SdlDB.DBServer.GetContactTitleSurname(pRes.ContactID) : string.Empty);
            add("ArrivalDate", date(pRes.DateArrival));
            add("DepartureDate", date(pRes.DateDeparture));
            // Only the date parts are compared, so times of day are ignored; a departure before
            // arrival gives 0 rather than a negative count.
            add("Nights", Math.Max(0, (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days).ToString());
            add("Adults", lReses.Sum(r => (int)r.Adults).ToString());
            add("Children", lReses.Sum(r => (int)r.Child1 + r.Child2 + r.Child3).ToString());
            add("Rooms", lReses.Count.ToString());
            // A ProductID of zero or less leaves the room type empty instead of looking it up.
            add("RoomType", pRes.ProductID > 0 ? SdlCache.GetProductName(pRes.ProductID) : string.Empty);
            add("DepositAmount", amount(pRes.DepositAmount));
            add("DepositDate", date(pRes.DepositDate));
            add("Remarks", pRes.Remarks);
        }

        /// <summary>Charges (products and levies), their tax, payments (negative) and the balance.</summary>
        private void addTotals(IEnumerable<SdhTransaction.sTransDispInfo> pTrans)
        {
            // A null list is treated as empty, so every total is then zero.
            List<SdhTransaction.sTransDispInfo> lTrans = pTrans == null ? new List<SdhTransaction.sTransDispInfo>() : pTrans.ToList();
            // Charges are the transactions carrying a product or a levy; their tax is summed over
            // that same set.
            decimal lCharges = lTrans.Where(t => t.mProductID > 0 || t.mLevyID > 0).Sum(t => t.mAmount);
            decimal lTax = lTrans.Where(t => t.mProductID > 0 || t.mLevyID > 0).Sum(t => t.mTax);
            decimal lPayments = lTrans.Where(t => t.mPaymentTypeID > 0).Sum(t => t.mAmount);
            decimal lExpenses = lTrans.Where(t => t.mExpenseTypeID > 0).Sum(t => t.mAmount);
            add("TotalCharges", amount(lCharges));
            add("TotalExclTax", amount(lCharges - lTax));
            add("TotalTax", amount(lTax));
            add("TotalPayments", amount(lPayments));
            // Payments are negative, so adding them reduces the balance: charges 1000 with tax 130
            // and a payment of -600 give TotalExclTax 870, TotalPayments -600 and Balance 400;
            // expenses are added on top.
            add("Balance", amount(lCharges + lPayments + lExpenses));
        }

        private void addInvoiceNo(int pInvoiceID)
        {
            // Zero or negative means there is no invoice, so the field is left empty.
            add("InvoiceNo", pInvoiceID > 0 ? pInvoiceID.ToString() : string.Empty);
        }

        private void addLogo()
        {
            SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();
            // The logo is added only when the venue has a positive LogoImageID and the loaded
            // image is not null; otherwise no Logo field is listed.
            if (lVenue != null && lVenue.LogoImageID > 0)
            {
                Image lImage = SdlDB.DBServer.LoadImage(lVenue.LogoImageID).Image;
                // The value is a new Bitmap built from the loaded image.
                if (lImage != null) add("Logo", new Bitmap(lImage));
            }
        }

        /// <summary>Reservation letters, invoices and pro formas.</summary>
        public List<mergeStruct> LoadWordClassVariables(SdhReservation pRes, SdlAccount pAccount, SdlContact pContact, int pInvoiceID, List<SdhTransaction.sTransDispInfo> pTrans, List<SdhReservation> pReses)
        {
            mList = new List<mergeStruct>();
            addVenue();
            addContact(pContact);
            addAccount(pAccount);
            // The default pUseGroupPax of true applies here, so a non-empty group list sets the
            // pax and room counts.
            addReservation(pRes, pReses);
            addInvoiceNo(pInvoiceID);
            addTotals(pTrans);
            return mList;
        }

        /// <summary>The custom documents of the letters dialog: the same fields, with the logo.</summary>
        public List<mergeStruct> LoadCustomWordClassVariables(SdhReservation pRes, SdlAccount pAccount, SdlContact pContact, int pInvoiceID, List<SdhTransaction.sTransDispInfo> pTrans, List<SdhReservation> pReses)
        {
            // The list returned by this call is the one now in mList, which is why the logo can
            // simply be appended to it.
            LoadWordClassVariables(pRes, pAccount, pContact, pInvoiceID, pTrans, pReses);
            addLogo();
            return mList;
        }

        /// <summary>Conference function sheets.</summary>
        public List<mergeStruct> LoadConferenceVariables(SdhReservation pRes, List<SdhReservation> pReses, SdlContact pContact, List<SdhTransaction.sTransDispInfo> pTrans)
        {
            // Conference sheets have no account or invoice-number fields.
            mList = new List<mergeStruct>();
            addVenue();
            addContact(pContact);
            addReservation(pRes, pReses);
            addTotals(pTrans);
            return mList;
        }

        /// <summary>The "Ver6" invoice layouts, which add the till's table and room names.</summary>
        public List<mergeStruct> LoadVer6WordVariables(SdlContact pContact, SdlAccount pAccount, SdhReservation pRes, int pInvoiceID, List<SdhReservation> pReses, List<SdhTransaction.sTransDispInfo> pTrans, BelraBex.Enums.HTMLDocType pHTMLDocType, string pPosTableName, string pRoomName, bool pUseGroupPax)
        {
            mList = new List<mergeStruct>();
            addVenue();
            addContact(pContact);
            addAccount(pAccount);
            // The caller decides whether the group's reservations or only pRes give the pax and
            // room counts.
            addReservation(pRes, pReses, pUseGroupPax);
            addInvoiceNo(pInvoiceID);
            addTotals(pTrans);
            // The document type is written as the enum member's name.
            add("DocumentType", pHTMLDocType.ToString());
            add("TableName", pPosTableName);
            add("RoomName", pRoomName);
            return mList;
        }

        /// <summary>A till (casual) invoice: its number and the sale's totals.</summary>
        public List<mergeStruct> LoadCasualInvoiceVariables(List<SdhTransaction> pTrans, int pInvoiceID)
        {
            mList = new List<mergeStruct>();
            addVenue();
            addInvoiceNo(pInvoiceID);
            // Till sales use SdhTransaction rather than the display records, so their totals come
            // from addCasualTotals.
            addCasualTotals(pTrans);
            return mList;
        }

        /// <summary>A till (casual) pro forma, known by its reference.</summary>
        public List<mergeStruct> LoadCasualProVariables(string pReference)
        {
            mList = new List<mergeStruct>();
            addVenue();
            add("Reference", pReference);
            return mList;
        }

        /// <summary>
        /// The same totals as addTotals, computed from SdhTransaction fields with Tax1 as the tax;
        /// no expenses enter the balance, so it is charges plus the (negative) payments.
        /// </summary>
        private void addCasualTotals(List<SdhTransaction> pTrans)
        {
            List<SdhTransaction> lTrans = pTrans ?? new List<SdhTransaction>();
            decimal lCharges = lTrans.Where(t => t.ProductID > 0 || t.LevyID > 0).Sum(t => t.Amount);
            decimal lTax = lTrans.Where(t => t.ProductID > 0 || t.LevyID > 0).Sum(t => t.Tax1);
            decimal lPayments = lTrans.Where(t => t.PaymentTypeID > 0).Sum(t => t.Amount);
            add("TotalCharges", amount(lCharges));
            add("TotalExclTax", amount(lCharges - lTax));
            add("TotalTax", amount(lTax));
            add("TotalPayments", amount(lPayments));
            add("Balance", amount(lCharges + lPayments));
        }

        /// <summary>A payment receipt: who paid, when, how much and how.</summary>
        public List<mergeStruct> LoadPaymentReceiptVariables(SdhTransaction pTran)
        {
            mList = new List<mergeStruct>();
            addVenue();
            // Without a transaction, the receipt has only the venue fields.
            if (pTran == null) return mList;
            // The contact is loaded only for a positive ContactID; otherwise the contact fields
            // are absent.
            if (pTran.ContactID > 0) addContact(SdlDB.DBServer.LoadContact(pTran.ContactID));
            add("ReceiptNo", pTran.TransactionID.ToString());
            add("ReservationNo", pTran.ReservationID > 0 ? pTran.ReservationID.ToString() : string.Empty);
            add("PaymentDate", date(pTran.DateEffective));
            // Payments are stored as negative amounts; the receipt shows what was paid.
            add("PaymentAmount", amount(Math.Abs(pTran.Amount)));
            // The payment type's description comes from the cached payment types; an unknown type
            // yields null, which add stores as an empty string.
            add("PaymentType", SdlCache.Payments == null ? string.Empty : SdlCache.Payments.Where(p => p.PaymentTypeID == pTran.PaymentTypeID).Select(p => p.Description).FirstOrDefault());
            add("PaymentReference", pTran.Comments);
            return mList;
        }

        /// <summary>A guest or company statement with its ageing.</summary>
        public List<mergeStruct> LoadStatementVariables(SdlContact pContact, SdlAccount pAccount, decimal pCurrentTotal, decimal pUnAllocated,
            decimal pDays7Total, decimal pDays14Total, decimal pDays21Total, decimal pDays28Total, decimal pDays30Total, decimal pDays60Total,
            decimal pDays90Total, decimal pDays30Less, decimal pDays28Plus, decimal pBalance, SdhReservation pRes)
        {
            mList = new List<mergeStruct>();
            addVenue();
            addContact(pContact);
            addAccount(pAccount);
            // Passing no group list makes the pax and room counts those of pRes alone.
            addReservation(pRes, null);
            // The ageing totals are computed by the caller and only formatted here.
            add("Current", amount(pCurrentTotal));
            add("UnAllocated", amount(pUnAllocated));
            add("Days7", amount(pDays7Total));
            add("Days14", amount(pDays14Total));
            add("Days21", amount(pDays21Total));
            add("Days28", amount(pDays28Total));
            add("Days30", amount(pDays30Total));
            add("Days60", amount(pDays60Total));
            add("Days90", amount(pDays90Total));
            add("Days30Less", amount(pDays30Less));
            add("Days28Plus", amount(pDays28Plus));
            add("Balance", amount(pBalance));
            return mList;
        }

        /// <summary>A purchase order's header.</summary>
        public List<mergeStruct> LoadPurchaseOrderVariables(PurchaseOrderVariableDetails pDetails)
        {
            mList = new List<mergeStruct>();
            addVenue();
            add("OrderNo", pDetails.OrderNo);
            add("InternalOrderNo", pDetails.InternalOrderNo);
            add("SupplierName", pDetails.SupplierName);
            // A DeliveryDateTime left at its default (MinValue) gives an empty DeliveryDate.
            add("DeliveryDate", date(pDetails.DeliveryDateTime));
            return mList;
        }
    }
}
