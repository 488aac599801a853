/*
 * Most operations here forward one call to a member of a similar name: a method on the object the
 * client sends, a static method, or an object held in SdlCache (ActiveVenue, InvoiceLayout,
 * Interfaces). Load* operations build or fetch an object and return it, and Save* operations
 * mostly call Save on the object passed in. A ref parameter hands the object back to the caller
 * after the inner call may have changed or replaced it; where the inner method takes that argument
 * as out, whatever the caller sent in is overwritten. Argument order often differs from the inner
 * call, so that mapping must be kept when editing. A few operations reshape results: ID lists, a
 * single stock figure, a swapped-in saved transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using BelraBex;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ShSERVER
{
    /// <summary>
    /// Operations that call the BelraBex method of the same name (on the object the client sends, on the server's
    /// cache or static), and the Load*/Save* wrappers over the BelraBex classes.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// Static logging call; the four arguments pass through in the same order, and nothing is
        /// returned to the caller.
        /// </summary>
        public void AddActivity(string p1, ActivityCategory p2, int p3, int p4)
        {
            SdlActivityLog.AddActivity(p1, p2, p3, p4);
        }

        /// <summary>
        /// AddContact runs on the reservation the client sent; because p1 is ref, the caller gets
        /// back that reservation with whatever AddContact changed on it.
        /// </summary>
        public void AddContact(ref SdhReservation p1, int p2)
        {
            p1.AddContact(p2);
        }

        /// <summary>
        /// Same as AddContact but calls the two-argument overload of SdhReservation.AddContact,
        /// passing the flag p3 through.
        /// </summary>
        public void AddContact1(ref SdhReservation p1, int p2, bool p3)
        {
            p1.AddContact(p2, p3);
        }

        /// <summary>
        /// Changes the invoice layout held in SdlCache, not a stored row; every later call reading
        /// SdlCache.InvoiceLayout, including LoadInvoiceLayout, sees the added product ID until it
        /// is removed again.
        /// </summary>
        public void AddNewProductID(int p1)
        {
            SdlCache.InvoiceLayout.AddNewProductID(p1);
        }

        /// <summary>
        /// Same shared cached layout as AddNewProductID; the product type ID stays on it until
        /// RemoveProductTypeID takes it off.
        /// </summary>
        public void AddNewProductTypeID(int p1)
        {
            SdlCache.InvoiceLayout.AddNewProductTypeID(p1);
        }

        public void AddProductToStockList(int p1, int p2, int p3)
        {
            StockTakeSchedule.AddProductToStockList(p1, p2, p3);
        }

        /// <summary>
        /// p1 is not ref, so changes CancelTransaction makes to the transaction object stay on the
        /// server's copy; the caller learns the outcome only through the returned bool.
        /// </summary>
        public bool CancelTransaction(SdhTransaction p1, string p2, int p3)
        {
            return p1.CancelTransaction(p2, p3);
        }

        /// <summary>
        /// The inner method takes the type and ID first and fills the message through out, so p1's
        /// incoming text is discarded and replaced.
        /// </summary>
        public bool CanExport(ref string p1, ReportAccountingType p2, int p3)
        {
            return SdlMonthEnds.CanExport(p2, p3, out p1);
        }

        public bool CanReportToBookingCom(SdhReservation p1, BookingComReportType p2, DateTime p3)
        {
            return SdhReservation.CanReportToBookingCom(p1, p2, p3);
        }

        /// <summary>
        /// The reservation travels by ref, so the caller receives it as ChangeContact left it; the
        /// three ints pass through in order.
        /// </summary>
        public void ChangeContact(ref SdhReservation p1, int p2, int p3, int p4)
        {
            p1.ChangeContact(p2, p3, p4);
        }

        public void ChangeGroupNoShow(int p1, int p2, bool p3)
        {
            SdhGroupReservation.ChangeGroupNoShow(p1, p2, p3);
        }

        public void ChangeGroupVals(int p1, int p2, string p3, int p4, bool p5)
        {
            SdhGroupReservation.ChangeGroupVals(p1, p2, p3, p4, p5);
        }

        /// <summary>
        /// Static call keyed by ID; nothing on a client-held reservation object is touched here.
        /// </summary>
        public void ChangeRateTotal(int p1, decimal p2)
        {
            SdhReservation.ChangeRateTotal(p1, p2);
        }

        /// <summary>
        /// Arguments are reordered: ref p1, then p3, p4, p5, then out p2, then p6, p7, p8. The
        /// message p2 is overwritten, and because p1 is passed on by ref the inner method may
        /// replace the reservation object the caller gets back.
        /// </summary>
        public bool ChangeReservationStatus(ref SdhReservation p1, ref string p2, int p3, bool p4, bool p5, bool p6, StatusChangeAllowed p7, int p8)
        {
            return SdhReservation.ChangeReservationStatus(ref p1, p3, p4, p5, out p2, p6, p7, p8);
        }

        /// <summary>
        /// Charging runs on the generator the client sent; ref returns that generator in whatever
        /// state the charge left it, alongside the list of created transactions.
        /// </summary>
        public List<SdhTransaction> ChargeGroupReservations(ref SdhTransactionGenerate p1, int p2, bool p3, int p4, DateTime p5)
        {
            return p1.ChargeGroupReservations(p2, p3, p4, p5);
        }

        /// <summary>
        /// As ChargeGroupReservations, the generator comes back by ref; p2 is the reservation and
        /// p3 the bill account, passed in that order.
        /// </summary>
        public List<SdhTransaction> ChargeReservationForInvoice(ref SdhTransactionGenerate p1, SdhReservation p2, BillAccount p3, int p4, DateTime p5)
        {
            return p1.ChargeReservationForInvoice(p2, p3, p4, p5);
        }

        public bool CheckESDStatus(out string p1)
        {
            // The venue form saves its settings first; the device is asked with the saved interface settings.
            SdlCache.Interfaces = null;
            // The clear must stay before this call, which reads SdlCache.Interfaces; the status
            // message comes back through p1 as out.
            return GarletorInterfaces.CheckESDStatus(SdlCache.Interfaces, out p1, -1);
        }

        /// <summary>
        /// Both messages are out parameters of the inner call and follow p3, p4, p5 there, so their
        /// incoming values are ignored.
        /// </summary>
        public bool CheckInvoiceDates(out string p1, out string p2, int p3, DateTime p4, DateTime p5)
        {
            return SdhReservation.CheckInvoiceDates(p3, p4, p5, out p1, out p2);
        }

        public bool CheckPastelIDsOnProducts()
        {
            return SdlAccountingExports.CheckPastelIDsOnProducts();
        }

        /// <summary>
        /// Static lookup by ID; the bool is returned unchanged.
        /// </summary>
        public bool CheckRefund(int p1)
        {
            return SdhReservation.CheckRefund(p1);
        }

        /// <summary>
        /// The inner method assigns the list through out, so the list the client passed is replaced
        /// rather than added to; the reservation comes first in the inner call, then p3 and p4.
        /// </summary>
        public void CheckTransactionDates(ref List<string> p1, SdhReservation p2, int p3, DateTime p4)
        {
            SdhTransaction.CheckTransactionDates(p2, out p1, p3, p4);
        }

        /// <summary>
        /// Profile class maintenance through SdlProfiles; p1 identifies the class and p2 is passed
        /// through unchanged.
        /// </summary>
        public void Class_ChangeMulti(int p1, bool p2)
        {
            SdlProfiles.Class_ChangeMulti(p1, p2);
        }

        public void Class_Delete(int p1)
        {
            SdlProfiles.Class_Delete(p1);
        }

        /// <summary>
        /// Rename and delete of classes and instances share SdlProfiles, keyed by the int ID in p1.
        /// </summary>
        public void Class_Rename(int p1, string p2)
        {
            SdlProfiles.Class_Rename(p1, p2);
        }

        public void ClearMBO()
        {
            SdlAccountingExports.ClearMBO();
        }

        /// <summary>
        /// Returns CloseStock's bool as is.
        /// </summary>
        public bool CloseStock(int p1)
        {
            return StockClose.CloseStock(p1);
        }

        /// <summary>
        /// The bank switch calls all run on the SdhBankSwitch object the caller holds and sends by
        /// ref; this server class keeps no field for it, so any state the switch builds up between
        /// calls returns to the caller in that object.
        /// </summary>
        public ReturnMessage ConfirmationResponse(ref SdhBankSwitch p1)
        {
            return p1.ConfirmationResponse();
        }

        /// <summary>
        /// Connecting changes the switch object, which goes back to the caller by ref for the next
        /// call such as SendTransaction.
        /// </summary>
        public ReturnMessage ConnectToMerchant(ref SdhBankSwitch p1)
        {
            return p1.ConnectToMerchant();
        }

        /// <summary>
        /// Copies from p1 to p2 in the order given; the bool comes straight from CopyUsers.
        /// </summary>
        public bool CopyUsers(int p1, int p2)
        {
            return SdhUserSecurity.CopyUsers(p1, p2);
        }

        public List<int> CountReservationsOnAllProducts(DateTime p1, DateTime p2, string p3, string p4, int p5)
        {
            // Counts come from the venue cached in SdlCache.ActiveVenue, not from a venue the
            // client sends.
            return SdlCache.ActiveVenue.CountReservationsOnAllProducts(p1, p2, p3, p4, p5);
        }

        public List<int> CountReservationsOnAllProducts1(DateTime p1, DateTime p2, string p3, string p4, int p5, string p6)
        {
            // The extra string p6 selects the six-argument overload; otherwise the same
            // cached-venue count as CountReservationsOnAllProducts.
            return SdlCache.ActiveVenue.CountReservationsOnAllProducts(p1, p2, p3, p4, p5, p6);
        }

        public int CountReservationsOnProduct(DateTime p1, DateTime p2, string p3, string p4, int p5)
        {
            // Single-product count on the cached active venue; the result is one int rather than a
            // list.
            return SdlCache.ActiveVenue.CountReservationsOnProduct(p1, p2, p3, p4, p5);
        }

        public int CountReservationsOnProduct1(DateTime p1, DateTime p2, string p3, string p4, int p5, int p6)
        {
            // The extra int p6 selects the six-argument overload of CountReservationsOnProduct.
            return SdlCache.ActiveVenue.CountReservationsOnProduct(p1, p2, p3, p4, p5, p6);
        }

        /// <summary>
        /// The list of IDs, the int and the name pass through in order to the static group method.
        /// </summary>
        public bool CreateNewSplitGroup(List<int> p1, int p2, string p3)
        {
            return SdhGroupReservation.CreateNewSplitGroup(p1, p2, p3);
        }

        public bool DeleteAllRatesFromAccount(int p1)
        {
            return SdhAccountRates.DeleteAllRatesFromAccount(p1);
        }

        public void DeleteGalleryImages()
        {
            SdlImage.DeleteGalleryImages();
        }

        /// <summary>
        /// Deletes through the SdlImage instance the client sent; p1 is not ref, so nothing about
        /// the deleted object comes back.
        /// </summary>
        public void DeleteImage(SdlImage p1)
        {
            p1.Delete();
        }

        /// <summary>
        /// Ends the bank switch session; the object still goes back by ref in case Disconnect
        /// changed it.
        /// </summary>
        public ReturnMessage Disconnect(ref SdhBankSwitch p1)
        {
            return p1.Disconnect();
        }

        /// <summary>
        /// The scripts object is ref so the caller sees any state DoMetaUpdate leaves on it.
        /// </summary>
        public void DoMetaUpdate(ref SdlDBScripts p1)
        {
            p1.DoMetaUpdate();
        }

        /// <summary>
        /// EditTransaction runs on the caller's transaction and ref returns it as edited.
        /// </summary>
        public void EditTransaction(ref SdhTransaction p1, string p2, int p3)
        {
            p1.EditTransaction(p2, p3);
        }

        /// <summary>
        /// Adds the flag p4 by calling the three-argument overload of EditTransaction.
        /// </summary>
        public void EditTransaction3(ref SdhTransaction p1, string p2, int p3, bool p4)
        {
            p1.EditTransaction(p2, p3, p4);
        }

        /// <summary>
        /// Runs scripts held on the object the caller sent, returned by ref afterwards; the bool
        /// comes from ExecuteScripts.
        /// </summary>
        public bool ExecuteScripts(ref SdlDBScripts p1, int p2)
        {
            return p1.ExecuteScripts(p2);
        }

        public string GenerateNewInternalOrderNumber()
        {
            // Static call on the nested GoodsReceivedHeader type; no order object is involved.
            return GoodsReceived.GoodsReceivedHeader.GenerateNewInternalOrderNumber();
        }

        public List<int> GetAccommodationProducts(int p1, DateTime p2, DateTime p3)
        {
            return SdhRateNames.GetAccommodationProducts(p1, p2, p3);
        }

        public string GetAccountName(int p1)
        {
            // The name comes through SdlCache rather than GarletorAccount, unlike GetAccountNumber
            // below.
            return SdlCache.GetAccountName(p1);
        }

        public string GetAccountNumber(int p1)
        {
            return GarletorAccount.GetAccountNumber(p1);
        }

        public AccountingExportStruct GetAcountingSummaryData(ReportAccountingType p1, int p2)
        {
            return SdlMonthEnds.GetAcountingSummaryData(p1, p2);
        }

        /// <summary>
        /// All five filters pass through in order; the list is returned as built by SdlActivityLog.
        /// </summary>
        public List<ActivityDetails> GetActivities(DateTime p1, DateTime p2, int p3, string p4, bool p5)
        {
            return SdlActivityLog.GetActivities(p1, p2, p3, p4, p5);
        }

        public Bitmap GetBitmap(int p1)
        {
            return SdlImage.GetBitmap(p1);
        }

        public List<StockCloseStockCloseListItem> GetClosingStockList()
        {
            return StockClose.GetClosingStockList();
        }

        public string GetConferenceName(int p1)
        {
            return SdhReservation.GetConferenceName(p1);
        }

        public int GetContactID(int p1)
        {
            return SdhReservation.GetContactID(p1);
        }

        public List<GuestInfo> GetContactsArray(int p1)
        {
            return SdhReservation.GetContactsArray(p1);
        }

        public List<DebtorAgeing> GetDebtorAgeingAnalysis(bool p1, DateTime p2, bool p3, bool p4, bool p5)
        {
            return SdhDebtor.GetDebtorAgeingAnalysis(p1, p2, p3, p4, p5);
        }

        public List<DebtorAgeing> GetDebtorAgeingDebtors()
        {
            return SdhDebtor.GetDebtorAgeingDebtors();
        }

        public AccountingReconStruct GetDebtorLedgerReportData(int p1)
        {
            return SdlMonthEnds.GetDebtorLedgerReportData(p1);
        }

        public int GetDefaultReservationRateNameID(int p1)
        {
            return GarletorAccount.GetDefaultReservationRateNameID(p1);
        }

        public AccountingReconStruct GetDepositLedgerReportData(int p1)
        {
            return SdlMonthEnds.GetDepositLedgerReportData(p1);
        }

        public List<string> GetDuplicateAccNumbers()
        {
            return GarletorAccount.GetDuplicateAccNumbers();
        }

        public int GetEmployeeID(string p1)
        {
            return SdlUsers.GetEmployeeID(p1);
        }

        public ResExchangeCurrencyInfo GetExchangeCurrencyInfo(int p1)
        {
            return ApplyExchangeRate.GetExchangeCurrencyInfo(p1);
        }

        /// <summary>
        /// The rate comes from the custom-rate object the client sent; p1 is not ref, so it is not
        /// returned.
        /// </summary>
        public decimal GetExtraProductRate(SdhCustomRate p1, int p2)
        {
            return p1.GetExtraProductRate(p2);
        }

        public int GetFirstVenueProductIDFromConference(int p1)
        {
            return SdhReservation.GetFirstVenueProductIDFromConference(p1);
        }

        /// <summary>
        /// The date comes from the cached active venue.
        /// </summary>
        public DateTime GetForexDate()
        {
            return SdlCache.ActiveVenue.GetForexDate();
        }

        /// <summary>
        /// Returns object as GetGLAccount produces it; the caller must cast.
        /// </summary>
        public object GetGLAccount(int p1)
        {
            return GarletorGLCode.GetGLAccount(p1);
        }

        public object GetGLAccountDescription(int p1)
        {
            return GarletorGLCode.GetGLAccountDescription(p1);
        }

        /// <summary>
        /// Four IDs pass through in order to GetGLCodeID.
        /// </summary>
        public int GetGLCodeID(int p1, int p2, int p3, int p4)
        {
            return GarletorGLCode.GetGLCodeID(p1, p2, p3, p4);
        }

        public List<int> GetGroupProducts(int p1)
        {
            return SdhGroupReservation.GetGroupProducts(p1);
        }

        public decimal GetGRVProductBalanceInAllStorageAreas(int p1, string p2)
        {
            return SdhProducts.GetGRVProductBalanceInAllStorageAreas(p1, p2);
        }

        public string GetGuestDisplayName(int p1)
        {
            return SdhQuote.GetGuestDisplayName(p1);
        }

        public AccountingReconStruct GetGuestLedgerReportData(int p1)
        {
            return SdlMonthEnds.GetGuestLedgerReportData(p1);
        }

        public string GetGuestName(int p1)
        {
            return SdhReservation.GetGuestName(p1);
        }

        public List<string> GetInValidPastelAccounts(int p1, bool p2)
        {
            return GarletorAccount.GetInValidPastelAccounts(p1, p2);
        }

        public int GetInvoiceIDOnReservation(int p1, bool p2)
        {
            return SdhInvoice.GetInvoiceIDOnReservation(p1, p2);
        }

        public int GetInvoiceReservationID(int p1)
        {
            return SdhInvoice.GetInvoiceReservationID(p1);
        }

        public List<RateLevyInfo> GetLevies(int p1)
        {
            return SdhLevies.GetLevies(p1);
        }

        public string GetLeviesSQL1(int p1, int p2)
        {
            // The server name has a 1 suffix, but the inner call is
            // GarletorPastelExport.GetLeviesSQL with the same two ints.
            return GarletorPastelExport.GetLeviesSQL(p1, p2);
        }

        public List<TaxInfo> GetLevyTaxInfos(int p1)
        {
            return SdhTaxes.GetLevyTaxInfos(p1);
        }

        public string GetNextScaleProdID()
        {
            return SdhProduct.GetNextScaleProdID();
        }

        public List<ResInfo> GetOtherReservations(int p1, bool p2)
        {
            return SdhGroupReservation.GetOtherReservations(p1, p2);
        }

        public List<OutstandingBalanceReportData> GetOutstandingBalanceReportData(DateTime p1, DateTime p2, int p3)
        {
            return SdhReservation.GetOutstandingBalanceReportData(p1, p2, p3);
        }

        /// <summary>
        /// Pricing runs on the generator the client sent; ref carries the computed state back,
        /// since the method itself returns nothing. The three shorts pass through unchanged.
        /// </summary>
        public void GetPerPersonPrice(ref SdhTransactionGenerate p1, int p2, int p3, DateTime p4, int p5, short p6, short p7, short p8, int p9, int p10, bool p11)
        {
            p1.GetPerPersonPrice(p2, p3, p4, p5, p6, p7, p8, p9, p10, p11);
        }

        /// <summary>
        /// As GetPerPersonPrice, the result is whatever GetPerUnitPrice leaves on the generator
        /// returned by ref.
        /// </summary>
        public void GetPerUnitPrice(ref SdhTransactionGenerate p1, int p2, int p3, DateTime p4, int p5, int p6, bool p7)
        {
            p1.GetPerUnitPrice(p2, p3, p4, p5, p6, p7);
        }

        public string GetPOSDirectory()
        {
            return SdhProduct.GetPOSDirectory();
        }

        public int GetPOSProductType()
        {
            return SdhProductTypes.GetPOSProductType();
        }

        /// <summary>
        /// Static call given the product object, a decimal and an int, in that order.
        /// </summary>
        public decimal GetProductCurrentCostPrice(SdhProduct p1, decimal p2, int p3)
        {
            return SdhProduct.GetProductCurrentCostPrice(p1, p2, p3);
        }

        public decimal GetProductLastPrice(int p1)
        {
            return SdhProduct.GetProductLastPrice(p1);
        }

        public int GetProductTaxID(int p1)
        {
            return SdhTaxes.GetProductTaxID(p1);
        }

        public int GetProductTypeTaxIDNumber(int p1)
        {
            return SdhTaxes.GetProductTypeTaxIDNumber(p1);
        }

        public List<SdhTransaction> GetProFormaTransactions(int p1, SdhReservation p2, List<SdhTransaction> p3, BillAccount p4, int p5, DateTime p6)
        {
            // The list p3 is passed to the static method as is; the method returns a separate
            // list.
            return SdhTransaction.GetProFormaTransactions(p1, p2, p3, p4, p5, p6);
        }

        public List<SdhTransaction> GetProFormaTransactions1(ref bool p1, int p2, SdhReservation p3, List<SdhTransaction> p4, BillAccount p5, int p6, DateTime p7)
        {
            // The flag comes back through out, placed fourth in the inner call, so p1's incoming
            // value is ignored.
            return SdhTransaction.GetProFormaTransactions(p2, p3, p4, out p1, p5, p6, p7);
        }

        public List<SdhTransaction> GetQuoteTransactions(int p1)
        {
            return SdhTransaction.GetQuoteTransactions(p1);
        }

        public List<int> GetRateNames(int p1, int p2, RateConsts p3, bool p4, bool p5, ShAppTypes p6)
        {
            // The client lists the rate names by ID.
            return SdhRateNames.GetRateNames(p1, p2, p3, p4, p5, p6).Select(r => r.RateNameID).ToList();
        }

        public List<int> GetRateNames1(int p1, int p2, RateConsts p3, bool p4, bool p5, ShAppTypes p6, DateTime p7, DateTime p8)
        {
            // The two dates p7 and p8 select the eight-argument overload; the result is reduced to
            // IDs the same way as GetRateNames.
            return SdhRateNames.GetRateNames(p1, p2, p3, p4, p5, p6, p7, p8).Select(r => r.RateNameID).ToList();
        }

        public RateTypeConsts GetRateType(int p1, int p2, DateTime p3)
        {
            return SdhMonthRates.GetRateType(p1, p2, p3);
        }

        public List<int> GetRecipeProducts(int p1, DateTime p2)
        {
            // The client counts and lists the products of the recipe by ID.
            return Recipes.GetRecipeProducts(p1, p2).Select(r => r.ProductId).ToList();
        }

        /// <summary>
        /// The amount comes from the generator the client sent, returned by ref in case the call
        /// changed it.
        /// </summary>
        public decimal GetReservationRateAmount(ref SdhTransactionGenerate p1, SdhReservation p2)
        {
            return p1.GetReservationRateAmount(p2);
        }

        public int GetReservationStatusID(int p1)
        {
            return SdhReservation.GetReservationStatusID(p1);
        }

        public List<int> GetReservationTaxIDs(int p1)
        {
            return SdhTaxes.GetReservationTaxIDs(p1);
        }

        public List<SdlGLCode> GetRevCentreGLCodes()
        {
            return GarletorGLCode.GetRevCentreGLCodes();
        }

        public object GetReverseAccount(int p1)
        {
            return GarletorGLCode.GetReverseAccount(p1);
        }

        public decimal GetStockOnHandForProductForDate(int p1, int p2, DateTime p3, int p4)
        {
            // {balance, average cost}: the client asks for the balance.
            return GoodsOnHand.GetStockOnHandForProductForDate(p1, p2, p3, p4)[0];
        }

        public List<SuspenseDetails> GetSuspenseDetails(int p1)
        {
            return GarletorMonthlySuspense.GetSuspenseDetails(p1);
        }

        public List<int> GetTaxIDs(int p1)
        {
            return SdhTaxes.GetTaxIDs(p1);
        }

        public List<TaxInfo> GetTaxInfos(int p1, int p2)
        {
            return SdhTaxes.GetTaxInfos(p1, p2);
        }

        public int GetTELProductID()
        {
            // Static product lookup with no input; the ID is returned unchanged.
            return SdhProduct.GetTELProductID();
        }

        public List<DebtorsUnallocatedStruct> GetUnallocatedPaymentsOrExpenses()
        {
            return SdlMonthEnds.GetUnallocatedPaymentsOrExpenses();
        }

        /// <summary>
        /// Profile class insert through SdlProfiles; p1 is the text passed through.
        /// </summary>
        public void InsertClass(string p1)
        {
            SdlProfiles.InsertClass(p1);
        }

        /// <summary>
        /// Inserts an instance; the text p1 and the int p2 go through in order.
        /// </summary>
        public void InsertInstance(string p1, int p2)
        {
            SdlProfiles.InsertInstance(p1, p2);
        }

        public void Instance_Delete(int p1)
        {
            SdlProfiles.Instance_Delete(p1);
        }

        public void Instance_Rename(int p1, string p2)
        {
            SdlProfiles.Instance_Rename(p1, p2);
        }

        public bool InvoiceAllHistoryCancellationFees(DateTime p1, int p2)
        {
            // Static call over the date p1 and the int p2; the bool is returned as is.
            return SdhReservation.InvoiceAllHistoryCancellationFees(p1, p2);
        }

        public bool IsConferenceReservation(int p1)
        {
            return SdhReservation.IsConferenceReservation(p1);
        }

        public bool IsDatesLockedFromConferences(int p1)
        {
            return SdhReservation.IsDatesLockedFromConferences(p1);
        }

        public bool IsDisableCancelRooms(int p1)
        {
            return SdhReservation.IsDisableCancelRooms(p1);
        }

        public bool IsDisableRemoveFromGroup(int p1)
        {
            return SdhReservation.IsDisableRemoveFromGroup(p1);
        }

        /// <summary>
        /// Returns an int, not a bool, exactly as SdhReservation.IsGroupBooking gives it.
        /// </summary>
        public int IsGroupBooking(int p1)
        {
            return SdhReservation.IsGroupBooking(p1);
        }

        public bool IsInvoiced(int p1)
        {
            return SdhTransaction.IsInvoiced(p1);
        }

        public bool IsNegativeAmount(int p1)
        {
            return SdhAccReceivable.IsNegativeAmount(p1);
        }

        public bool IsPackage(int p1)
        {
            return SdhRateNames.IsPackage(p1);
        }

        public bool IsStockTakeCompleted(int p1)
        {
            return StockTakeSchedule.IsStockTakeCompleted(p1);
        }

        public bool IsValidInvoiceDate(DateTime p1)
        {
            return SdhInvoice.IsValidInvoiceDate(p1);
        }

        public bool IsVenueSuspended(ref string p1)
        {
            // The inner method sets the reason through out, so p1's incoming value is overwritten.
            return SdlCache.ActiveVenue.IsVenueSuspended(out p1);
        }

        public SdlAccount LoadAccount(int p1)
        {
            // Builds a GarletorAccount from the ID and returns it as SdlAccount.
            return new GarletorAccount(p1);
        }

        public void LoadAccount2(ref SdlAccount p1, int p2, bool p3)
        {
            // Loads into the account object the caller sent; ref returns it filled, unlike
            // LoadAccount, which creates a new one.
            p1.Load(p2, p3);
        }

        public SdlAccountType LoadAccountType()
        {
            // A new GarletorAccountType is returned as SdlAccountType.
            return new GarletorAccountType();
        }

        public List<SdlAccountType> LoadAllAccountTypes()
        {
            return GarletorAccountTypes.LoadAll();
        }

        public List<SdlContactText1> LoadAllContactText1s()
        {
            return SdlContactText1s.LoadAll();
        }

        public List<SdlContactText2> LoadAllContactText2s()
        {
            return SdlContactText2s.LoadAll();
        }

        public List<SdlContactType> LoadAllContactTypes()
        {
            return SdlContactTypes.LoadAll();
        }

        public List<SdhCurrency> LoadAllCurrencies()
        {
            return SdhCurrencies.LoadAll();
        }

        public List<DashboardItem> LoadAllDashboardItems()
        {
            return Dashboard.LoadAllDashboardItems();
        }

        public List<SdlEmployeeGroup> LoadAllEmployeeGroups(bool p1)
        {
            return SdlEmployeeGroups.LoadAll(p1);
        }

        public List<SdlExpenseType> LoadAllExpenseTypes()
        {
            return SdlExpenseTypes.LoadAll();
        }

        public List<string> LoadAllIssueReasons()
        {
            return IssueReasons.LoadAll();
        }

        public List<LevyInfo> LoadAllLevies()
        {
            return SdhLevies.LoadAll();
        }

        public List<SdlMarketCategory> LoadAllMarketCategories()
        {
            return SdlMarketCategories.LoadAll();
        }

        public List<SdlMealCategory> LoadAllMealCategory()
        {
            return SdlMealCategories.LoadAll();
        }

        public List<SdlNote> LoadAllNotes(int p1, bool p2, bool p3, NoteEntity p4, int p5)
        {
            // Five filters pass through in order to GarletorNote.LoadAll.
            return GarletorNote.LoadAll(p1, p2, p3, p4, p5);
        }

        public List<SdlPaymentDevices> LoadAllPaymentDevices()
        {
            return SdlPaymentDevices.LoadAll();
        }

        public List<SdlPaymentType> LoadAllPaymentTypes()
        {
            return SdlPaymentTypes.LoadAll();
        }

        public List<PredefinedTable> LoadAllPredefinedTables()
        {
            return PredefinedTables.LoadAll();
        }

        public List<SdhProduct> LoadAllProducts()
        {
            return SdhProducts.LoadAll();
        }

        public List<SdhProductStatus> LoadAllProductStatuses()
        {
            return SdhProductStatuses.LoadAll();
        }

        public List<SdhProductType> LoadAllProductTypes1()
        {
            return SdhProductTypes.LoadAll();
        }

        public List<ProductVolume> LoadAllProductVolumes()
        {
            return ProductVolume.LoadAll();
        }

        public List<SdhRateName> LoadAllRateNames()
        {
            return SdhRateNames.LoadAll();
        }

        public List<SdlReferal> LoadAllReferals1()
        {
            return SdlReferals.LoadAll();
        }

        public List<SdlReservationReason> LoadAllReservationReasons()
        {
            return SdlReservationReasons.LoadAll();
        }

        public List<SdlReservationStatus> LoadAllReservationStatuses()
        {
            return SdlReservationStatuses.LoadAll();
        }

        public List<SellingOptions> LoadAllSellingOptions()
        {
            return SellingOptions.LoadAll();
        }

        public List<StorageArea> LoadAllStorageAreas()
        {
            return StorageAreas.LoadAll();
        }

        public List<SubCategory> LoadAllSubCategories()
        {
            return SubCategories.LoadAll();
        }

        public List<TaxInfo> LoadAllTaxes()
        {
            return SdhTaxes.LoadAll();
        }

        public List<SdlUser> LoadAllUsers()
        {
            return SdlUsers.LoadAll();
        }

        public SdlAttachment LoadAttachment(int p1)
        {
            // Creates the attachment from its ID through the constructor.
            return new SdlAttachment(p1);
        }

        public IEnumerable<SdlAttachment> LoadAttachments(int p1, int p2, int p3)
        {
            // Returns the sequence from LoadAttachments as is; the three ints are passed in order.
            return SdlAttachment.LoadAttachments(p1, p2, p3);
        }

        public AutoCancelReservations LoadAutoCancelReservationsData()
        {
            // Uses the static loader rather than a constructor.
            return AutoCancelReservations.StaticLoad();
        }

        public SdhBankSwitch LoadBankSwitch()
        {
            // A new switch object for the caller to pass back into the bank switch operations.
            return new SdhBankSwitch();
        }

        public List<UserCashupPayments> LoadCashupManagementPayments(List<int> p1)
        {
            return CashupPayments.LoadCashupManagementPayments(p1);
        }

        public SdlConferenceType LoadConferenceType()
        {
            // The new conference type starts with Name set to an empty string.
            return new SdlConferenceType { Name = "" };
        }

        public SdlConferenceTypes LoadConferenceTypes()
        {
            return new SdlConferenceTypes();
        }

        public SdlContact LoadContact(int p1)
        {
            return new SdlContact(p1);
        }

        public SdlCountries LoadCountries()
        {
            return new SdlCountries();
        }

        public SdlCountry LoadCountry(int p1, string p2, int p3, string p4, bool p5)
        {
            // All five values go straight into the SdlCountry constructor in the same order.
            return new SdlCountry(p1, p2, p3, p4, p5);
        }

        public SdhCreditNote LoadCreditNote()
        {
            return new SdhCreditNote();
        }

        public SdhCurrency LoadCurrency()
        {
            return new SdhCurrency();
        }

        public SdhCustomRate LoadCustomRates(int p1)
        {
            return new SdhCustomRate(p1);
        }

        public SdlDBScripts LoadDBScripts()
        {
            return new SdlDBScripts();
        }

        public SdlDivision LoadDivision()
        {
            return new SdlDivision();
        }

        public SdlEmployeeGroup LoadEmployeeGroup(int p1)
        {
            return new SdlEmployeeGroup(p1);
        }

        public SdlExpenseType LoadExpenseType()
        {
            return new SdlExpenseType();
        }

        public List<SdlImage> LoadGalleryImages()
        {
            return SdlImage.LoadGalleryImages();
        }

        public SdlGLCode LoadGLCode1()
        {
            // A new GarletorGLCode is returned typed as SdlGLCode.
            return new GarletorGLCode();
        }

        public List<DetailsStruct> LoadGoodsReceivedDetails(List<string> p1)
        {
            return GoodsReceived.GoodsReceivedDetails.LoadGoodsReceivedDetails(p1);
        }

        public void LoadGuestDebtorDetailsForReservation(int p1, int p2, int p3, ref ReservationAllocateDetails p4)
        {
            // p4 is passed on by ref, so the details the inner method fills reach the caller.
            SdhDebtor.LoadGuestDebtorDetailsForReservation(p1, p2, p3, ref p4);
        }

        public SdlImage LoadImage(int p1)
        {
            return new SdlImage(p1);
        }

        public void LoadInstanceValues(int p1, ref List<int> p2)
        {
            // The list is passed on by ref, so the caller sees what LoadInstanceValues puts in or
            // assigns to it.
            SdlProfiles.LoadInstanceValues(p1, ref p2);
        }

        public SdlInterfaces LoadInterfaces()
        {
            // Loads through GarletorInterfaces; this does not touch SdlCache.Interfaces here.
            return GarletorInterfaces.Load();
        }

        public SdhInvoice LoadInvoice()
        {
            return new SdhInvoice();
        }

        public void LoadInvoice1(ref SdhInvoice p1, int p2)
        {
            // LoadInvoice1 answers the loaded invoice (it does not fill the one it is called on)
            p1 = p1.LoadInvoice1(p2);
        }

        public SdhInvoiceLayout LoadInvoiceLayout()
        {
            // The layout the client edits lives in the server's cache until SaveInvoiceLayout.
            return SdlCache.InvoiceLayout;
        }

        public ReturnMessage LoadMerchantDetails(ref SdhBankSwitch p1)
        {
            return p1.LoadMerchantDetails();
        }

        public SdlModifierRules LoadModifierRule(int p1)
        {
            return SdlModifierRules.Load(p1);
        }

        public List<SdlModifierRules> LoadModifierRules()
        {
            return SdlModifierRules.Load();
        }

        public bool LoadMonthRates(ref SdhMonthRates p1, int p2, int p3, int p4)
        {
            // Load fills the month rates object the caller sent; ref returns it and Load's bool is
            // passed on.
            return p1.Load(p2, p3, p4);
        }

        public SdlNote LoadNote(int p1)
        {
            return new GarletorNote(p1);
        }

        public SdlPastelExport LoadPastelExport(int p1, DateTime p2, bool p3)
        {
            // The three values go straight into the GarletorPastelExport constructor.
            return new GarletorPastelExport(p1, p2, p3);
        }

        public SdlPaymentType LoadPaymentType()
        {
            return new SdlPaymentType();
        }

        public SdlPOSRateRules LoadPOSRateRule(int p1)
        {
            return SdlPOSRateRules.Load(p1);
        }

        public List<SdlPOSRateRules> LoadPOSRateRules()
        {
            return SdlPOSRateRules.Load();
        }

        public void LoadPosTab1(ref SdhPosTab p1, int p2)
        {
            // Loads into the caller's tab object, returned by ref.
            p1.Load(p2);
        }

        public SdhProduct LoadProduct(int p1)
        {
            return new SdhProduct(p1);
        }

        public SdhProduct LoadProduct1(int p1, int p2)
        {
            // The two-argument constructor; LoadProduct uses the one-argument form and
            // LoadProduct2 the empty one.
            return new SdhProduct(p1, p2);
        }

        public SdhProduct LoadProduct2()
        {
            return new SdhProduct();
        }

        public SdhProductStatus LoadProductStatus()
        {
            return new SdhProductStatus();
        }

        public SdhProductType LoadProductType()
        {
            return new SdhProductType();
        }

        public SdhQuote LoadQuote(int p1, ShAppTypes p2)
        {
            // The quote is built from its ID and the app type.
            return new SdhQuote(p1, p2);
        }

        public SdhRateName LoadRateName()
        {
            return new SdhRateName();
        }

        public RecipeStruct LoadRecipe(int p1, DateTime p2)
        {
            return Recipes.Load(p1, p2);
        }

        public List<SdhProduct> LoadRecipeProductsContainingProduct(int p1, DateTime p2)
        {
            return Recipes.LoadRecipeProductsContainingProduct(p1, p2);
        }

        public List<RecipeStruct> LoadRecipes(bool p1, DateTime p2)
        {
            return Recipes.LoadAll(p1, p2);
        }

        public SdhReservation LoadReservation()
        {
            return new SdhReservation();
        }

        public SdhReservation LoadReservation1(int p1)
        {
            // Builds a new reservation from the ID, unlike LoadReservation3, which fills one the
            // caller sent.
            return new SdhReservation(p1);
        }

        public bool LoadReservation3(ref SdhReservation p1, int p2)
        {
            // Load's bool is returned and the filled reservation goes back by ref.
            return p1.Load(p2);
        }

        public SdlReservationReason LoadReservationReason()
        {
            return new SdlReservationReason();
        }

        public SdlReservationReasons LoadReservationReasons()
        {
            return new SdlReservationReasons();
        }

        public SdlReservationType LoadReservationType()
        {
            return new SdlReservationType();
        }

        public List<RoomStatusStruct> LoadRoomStatuses()
        {
            return SdhProductStatuses.LoadRoomStatuses();
        }

        public int LoadScripts(ref SdlDBScripts p1)
        {
            // Returns LoadScripts' int, and the scripts object goes back by ref.
            return p1.LoadScripts();
        }

        public StorageArea LoadStorageArea()
        {
            return new StorageArea();
        }

        public SubCategory LoadSubCategory()
        {
            return new SubCategory();
        }

        public SdhTerminal LoadTerminal(int p1)
        {
            // Fetched through the static SdhTerminals.Load, not a constructor.
            return SdhTerminals.Load(p1);
        }

        public SdhTransaction LoadTransaction(TransactionTypes p1)
        {
            // A new transaction of the given type.
            return new SdhTransaction(p1);
        }

        public void LoadTransaction(ref SdhTransaction p1, int p2)
        {
            // No null check here, unlike LoadTransaction1; the caller must send a transaction
            // object.
            p1.Load(p2);
        }

        public bool LoadTransaction1(ref SdhTransaction p1, int p2)
        {
            // the desk may hand in no transaction to be filled (SuhInvoiceProforma)
            if (p1 == null) p1 = new SdhTransaction();
            // The new or sent transaction is filled and returned by ref; Load's bool tells whether
            // it succeeded.
            return p1.Load(p2);
        }

        public SdhTransactionGenerate LoadTransactionGenerate(string p1)
        {
            return new SdhTransactionGenerate(p1);
        }

        public SdhTransactionGenerate LoadTransactionGenerate1(bool p1)
        {
            return new SdhTransactionGenerate(p1);
        }

        public List<SdhTransaction> LoadTransactions(SdhTransaction p1, string p2)
        {
            // Runs on the transaction sent; the string p2 is passed through.
            return p1.LoadTransactions(p2);
        }

        public SdlUser LoadUser(int p1)
        {
            return new SdlUser(p1);
        }

        public List<UserCashupPayments> LoadUserCashPayments(int p1, bool p2)
        {
            return CashupPayments.LoadUserCashPayments(p1, p2);
        }

        public void LogIn(int p1, ShAppTypes p2)
        {
            // Records the login through SdlUserLogin; nothing is returned.
            SdlUserLogin.LogIn(p1, p2);
        }

        public bool MayExecuteApp(int p1)
        {
            return Devices.MayExecuteApp(p1);
        }

        public void MoveInvoice(int p1, int p2)
        {
            SdhInvoice.MoveInvoice(p1, p2);
        }

        public bool MoveReservationTo(ref string p1, ref string p2, ref SdhReservation p3, int p4, bool p5, bool p6, int p7)
        {
            // Arguments are reordered: ref p3, p4, p5, then out p1 and out p2, then p6 and p7;
            // both messages are overwritten and the reservation may be replaced.
            return SdhReservation.MoveReservationTo(ref p3, p4, p5, out p1, out p2, p6, p7);
        }

        public bool MustPerformDayEnd()
        {
            return SdlMonthEnds.MustPerformDayEnd();
        }

        public bool PostToSage(ref string p1, int p2)
        {
            // The message comes back through out after p2, so p1's incoming value is ignored.
            return SdlAccountingExports.PostToSage(p2, out p1);
        }

        public void ProcessCancellation(ProcessCancellationStruct p1)
        {
            SdhTransaction.ProcessCancellation(p1);
        }

        public bool PutLevies(int p1, List<RateLevyInfo> p2)
        {
            // The levy list is passed through unchanged to SdhLevies.PutLevies for the ID p1.
            return SdhLevies.PutLevies(p1, p2);
        }

        public bool PutTaxes(int p1, List<int> p2)
        {
            // The tax ID list is passed through unchanged for the ID p1.
            return SdhTaxes.PutTaxes(p1, p2);
        }

        public bool RateOnAccount(SdhAccountRates p1, int p2)
        {
            return p1.RateOnAccount(p2);
        }

        public bool RemoveProductFromStockList(int p1, int p2)
        {
            return StockTakeSchedule.RemoveProductFromStockList(p1, p2);
        }

        /// <summary>
        /// Takes the ID off the cached layout that AddNewProductID adds to.
        /// </summary>
        public void RemoveProductID(int p1)
        {
            SdlCache.InvoiceLayout.RemoveProductID(p1);
        }

        /// <summary>
        /// Takes the type ID off the cached layout that AddNewProductTypeID adds to.
        /// </summary>
        public void RemoveProductTypeID(int p1)
        {
            SdlCache.InvoiceLayout.RemoveProductTypeID(p1);
        }

        public void RemoveReport(ref ReportStruct p1, int p2)
        {
            // The report struct is ref, so the caller gets it back with the report removed by
            // RemoveReport.
            p1.RemoveReport(p2);
        }

        public void ReportToBookingCom(SdhReservation p1, BookingComReportType p2, bool p3)
        {
            // p1 is not ref; the caller gets nothing back from the report.
            p1.ReportToBookingCom(p2, p3);
        }

        public void ResendSRSReservations()
        {
            SRSInterface.ResendSRSReservations();
        }

        public bool ReservationHasInHouseTables(SdhReservation p1)
        {
            return SdhReservation.ReservationHasInHouseTables(p1);
        }

        public void ResetProduct(SdhProduct p1)
        {
            SdhProducts.ResetProduct(p1);
        }

        public List<int> RestoreConference(int p1, int p2)
        {
            return SdhReservation.RestoreConference(p1, p2);
        }

        public bool RetrieveBDCGRPropertyScores(out string p1)
        {
            // The message comes back through out.
            return SdlContact.RetrieveBDCGRPropertyScores(out p1);
        }

        public bool RetrieveBDCGuestReviews(out string p1)
        {
            return SdlContact.RetrieveBDCGuestReviews(out p1);
        }

        public bool ReversePaymentAllocation(int p1, int p2)
        {
            return SdhInvoice.ReversePaymentAllocation(p1, p2);
        }

        public bool SaveAccountRates(ref SdhAccountRates p1)
        {
            // The Save* operations that take a ref object return it to the caller after Save, so
            // fields Save sets on it reach the client.
            return p1.Save();
        }

        public bool SaveAttachment(ref SdlAttachment p1)
        {
            return p1.Save();
        }

        public bool SaveAutomateEntries(List<AutomateEntry> p1)
        {
            return AutomateCorrespondence.SaveAutomateEntries(p1);
        }

        public void SaveCashupPayments(int p1, List<UserCashupPayments> p2)
        {
            CashupPayments.SaveCashupPayments(p1, p2);
        }

        public bool SaveConferenceType(ref SdlConferenceType p1)
        {
            return p1.Save();
        }

        public bool SaveContact(ref SdlContact p1, int p2)
        {
            // The int p2 is passed to Save.
            return p1.Save(p2);
        }

        public bool SaveCustomRates(ref SdhCustomRate p1)
        {
            return p1.Save();
        }

        public bool SaveEmployeeGroup(ref SdlEmployeeGroup p1)
        {
            return p1.Save();
        }

        public bool SaveESPGuests(List<APIInfo> p1)
        {
            return SdlContact.SaveESPGuests(p1);
        }

        public void SaveGL(List<SuspenseDetails> p1, int p2)
        {
            // The suspense list and the int pass through to GarletorMonthlySuspense.SaveGL.
            GarletorMonthlySuspense.SaveGL(p1, p2);
        }

        public void SaveImage(ref SdlImage p1)
        {
            p1.Save();
        }

        public void SaveInstanceValues(int p1, List<int> p2, List<int> p3)
        {
            // Both ID lists pass through in order for the instance p1.
            SdlProfiles.SaveInstanceValues(p1, p2, p3);
        }

        public void SaveInterfaces(ref SdlInterfaces p1, int p2, bool p3)
        {
            // The interfaces object is passed to the static save by value, though the operation
            // takes it by ref.
            GarletorInterfaces.Save(p1, p2, p3);
        }

        public bool SaveInvoice(ref SdhInvoice p1, ref string p2, int p3)
        {
            // The message comes back through out after p3, so p2's incoming value is ignored.
            return p1.SaveInvoice(p3, out p2);
        }

        public bool SaveModifierRule(ref SdlModifierRules p1, int p2)
        {
            return p1.Save(p2);
        }

        public void SaveMonthRates(ref SdhMonthRates p1, bool p2, int p3)
        {
            // Save returns nothing here; the caller gets only the object back by ref.
            p1.Save(p2, p3);
        }

        public bool SaveNewTransaction(ref SdhTransaction p1, int p2, int p3, int p4, int p5, bool p6, int p7)
        {
            // The saved transaction (null when the save failed) goes back to the client.
            SdhTransaction lTran = SdhTransaction.SaveNewTransaction(p1, p2, p3, p4, p5, p6, p7);
            // Only a successful save replaces the client's transaction; on failure the caller's
            // object comes back as it was sent.
            if (lTran != null)
            {
                p1 = lTran;
            }
            // The bool mirrors the null test above: true exactly when a saved transaction was
            // returned.
            return lTran != null;
        }

        public bool SavePaymentAllocation(int p1, int p2, decimal p3, DateTime p4)
        {
            // Static allocation with the two IDs, amount and date in order.
            return SdhAccReceivable.SavePaymentAllocation(p1, p2, p3, p4);
        }

        public bool SavePaymentType(ref SdlPaymentType p1)
        {
            return p1.Save();
        }

        public bool SavePOSRateRule(ref SdlPOSRateRules p1, int p2)
        {
            return p1.Save(p2);
        }

        public bool SaveProduct(ref SdhProduct p1)
        {
            return p1.Save();
        }

        public void SaveProductStatus(ref SdhProductStatus p1)
        {
            p1.Save();
        }

        public bool SaveQuote(ref SdhQuote p1)
        {
            return p1.Save();
        }

        public bool SaveRateName(ref SdhRateName p1)
        {
            return p1.Save();
        }

        public void SaveRecipe(RecipeStruct p1)
        {
            // The recipe struct is passed by value; nothing comes back to the caller.
            Recipes.SaveRecipe(p1);
        }

        public bool SaveReservation(ref SdhReservation p1, int p2)
        {
            return p1.Save(p2);
        }

        public bool SaveReservationReason(ref SdlReservationReason p1)
        {
            return p1.Save();
        }

        public bool SaveReservationTaxes(int p1, List<int> p2)
        {
            return SdhTaxes.SaveReservationTaxes(p1, p2);
        }

        public bool SaveReservationTransaction(ref SdhTransaction p1, int p2)
        {
            // Passes the ref through, so SaveReservationTransaction may replace the caller's
            // transaction object.
            return SdhTransaction.SaveReservationTransaction(ref p1, p2);
        }

        public bool SaveReservationType(ref SdlReservationType p1)
        {
            return p1.Save();
        }

        public bool SaveStockTakeRecording(int p1, int p2, int p3, DateTime p4, decimal p5, int p6)
        {
            return StockTakeSchedule.SaveStockTakeRecording(p1, p2, p3, p4, p5, p6);
        }

        public bool SaveStorageArea(ref StorageArea p1)
        {
            return p1.Save();
        }

        public bool SaveSubCategory(ref SubCategory p1)
        {
            return p1.Save();
        }

        public bool SaveTerminal(ref SdhTerminal p1)
        {
            // SdhTerminals.Save takes the terminal by ref, so it may replace the object sent back.
            return SdhTerminals.Save(ref p1);
        }

        public bool SaveUser(ref SdlUser p1)
        {
            return p1.Save();
        }

        public bool SaveVenueInfo(ref SdlVenueInfo p1)
        {
            return p1.Save();
        }

        public List<SdhInvoice> SearchCasualInvoices(DateTime p1, DateTime p2)
        {
            // Search between the two dates; the list is returned as built.
            return SdhInvoiceSearch.SearchCasualInvoices(p1, p2);
        }

        public List<SdhInvoice> SearchInvoices(Criteria p1)
        {
            return SdhInvoiceSearch.SearchInvoices(p1);
        }

        public ReturnMessage SendConfirmation(ref SdhBankSwitch p1)
        {
            return p1.SendConfirmation();
        }

        public ReturnMessage SendManualTransaction(ref SdhBankSwitch p1, int p2, decimal p3, string p4, string p5, string p6)
        {
            // Manual send on the caller's switch object; the five extra values pass through in
            // order.
            return p1.SendManualTransaction(p2, p3, p4, p5, p6);
        }

        public ReturnMessage SendTransaction(ref SdhBankSwitch p1, int p2, decimal p3)
        {
            // Sends with the int and amount; the switch goes back by ref for TransactionResponse.
            return p1.SendTransaction(p2, p3);
        }

        public void SetWebChecked(int p1)
        {
            SdhReservation.SetWebChecked(p1);
        }

        public bool StorageAreaHasStock(int p1)
        {
            return GoodsOnHand.StorageAreaHasStock(p1);
        }

        public bool SyncDatabaseInfo()
        {
            return SdlSharedDatabase.SyncDatabaseInfo();
        }

        public List<Column> TableColumns(string p1)
        {
            return Tables.TableColumns(p1);
        }

        public ReturnMessage TransactionResponse(ref SdhBankSwitch p1)
        {
            // Reads the response on the caller's switch object, which goes back by ref.
            return p1.TransactionResponse();
        }

        public bool UnallocatedPaymentsOrExpensesExist(out string p1, DateTime p2)
        {
            // The message comes back through out after the date, so p1's incoming value is
            // ignored.
            return SdlMonthEnds.UnallocatedPaymentsOrExpensesExist(p2, out p1);
        }

        public void UpdateAccountID(ref SdhTransaction p1, int p2, int p3)
        {
            // UpdateAccountID runs on the caller's transaction and ref returns it.
            p1.UpdateAccountID(p2, p3);
        }

        public void UpdateBalances(int p1)
        {
            // The client passes a reservation (SuhInvoiceTransView): the reservation's balances.
            SdhTransaction.UpdateBalances(p1);
        }

        public void UpdateContactRemarks(SdlContact p1, string p2)
        {
            // p1 is not ref, so any change to the contact object is not returned.
            SdhReservation.UpdateContactRemarks(p1, p2);
        }

        public void UpdateCRSActive(ref SdlVenueInfo p1, bool p2)
        {
            // The CRS updates each run on the venue info the caller sent, which goes back by ref.
            p1.UpdateCRSActive(p2);
        }

        public void UpdateCRSAddress(ref SdlVenueInfo p1, string p2)
        {
            p1.UpdateCRSAddress(p2);
        }

        public void UpdateCRSTimer(ref SdlVenueInfo p1, int p2)
        {
            p1.UpdateCRSTimer(p2);
        }

        public bool UpdateDateExported(ReportAccountingType p1, int p2)
        {
            // Static call with the report type and int; the bool is returned as is.
            return SdlMonthEnds.UpdateDateExported(p1, p2);
        }

        public void UpdateDayEndID(int p1, bool p2, DateTime p3, int p4, bool p5)
        {
            // All five values pass through in order to UpdateDayEndID.
            SdlMonthEnds.UpdateDayEndID(p1, p2, p3, p4, p5);
        }

        public void UpdateGoodsOnHandForPosOrders()
        {
            SdhPosTab.UpdateGoodsOnHandForPosOrders();
        }

        public void UpdateInvoice(ref SdhInvoice p1)
        {
            // UpdateInvoice runs on the caller's invoice, returned by ref.
            p1.UpdateInvoice();
        }

        public void UpdateMonthEndID(int p1, DateTime p2, SdlUser p3)
        {
            // The user object is passed by value to UpdateMonthEndID.
            SdlMonthEnds.UpdateMonthEndID(p1, p2, p3);
        }

        public bool UpdateOrderTotals(string p1, double p2, double p3)
        {
            // The two totals arrive as double and pass through as double.
            return GoodsReceived.GoodsReceivedHeader.UpdateOrderTotals(p1, p2, p3);
        }

        public void UpdateRecipeCost(int p1, decimal p2)
        {
            Recipes.UpdateRecipeCost(p1, p2);
        }

        public bool UpdateReservationExchangeRate(ref SdhReservation p1, bool p2, decimal p3)
        {
            // Passes the reservation on by ref, so the caller may get a replaced object.
            return ApplyExchangeRate.UpdateReservationExchangeRate(ref p1, p2, p3);
        }

        public void UpdateReservationID(ref SdhTransaction p1, int p2, int p3, int p4)
        {
            // Three ints pass through in order; the transaction goes back by ref.
            p1.UpdateReservationID(p2, p3, p4);
        }

        public void UpdateVenueSupport(ref SdlVenueInfo p1, string p2)
        {
            p1.UpdateVenueSupport(p2);
        }

        public bool ValidateAccountData(ref string p1)
        {
            // The message comes back through out, so p1's incoming value is ignored.
            return SdlAccountingExports.ValidateAccountData(out p1);
        }

        public bool ValidateGLCodes(ref string p1, int p2, int p3)
        {
            // out p1 comes first in the inner call, followed by p2 and p3.
            return SdlAccountingExports.ValidateGLCodes(out p1, p2, p3);
        }

        public bool VoidInvoice(SdhInvoice p1, int p2, string p3, int p4, bool p5)
        {
            // p1 is not ref; only the bool reaches the caller.
            return p1.VoidInvoice(p2, p3, p4, p5);
        }
    }
}
