/*
 * Each public method answers one operation of the WCF contract by calling the BelraBex method that
 * does the work, either static or on the object the client sent, and returning its result. Where
 * the shapes differ, the method fills fixed arguments (-1, true, false or an empty string), moves
 * the server's out values into the contract's ref parameters, or reads only the fields it needs
 * from a passed entity. Cache operations set SdlCache properties to null. The accounting export
 * calls turn their JObject lists into JSON texts through JsonTexts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using BelraBex;
using Newtonsoft.Json.Linq;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ShSERVER
{
    /// <summary>
    /// Operations whose server method has another name or shape than the contract's: the BelraBex method that does
    /// the job, the server's cache, or the lookup tables the cache reads.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>The accounting export's JSON objects as texts (JObject does not travel over WCF).</summary>
        private static List<string> JsonTexts(List<JObject> pObjects)
        {
            // A null list gives an empty list rather than null, so the reply can always be
            // iterated. Each object is written without indentation or line breaks, e.g. a JObject
            // holding a=1 becomes the text {"a":1}.
            return pObjects == null ? new List<string>() : pObjects.Select(o => o.ToString(Newtonsoft.Json.Formatting.None)).ToList();
        }

        public void AddActivity(string p1, ActivityCategory p2)
        {
            // The activity is always logged with -1 for both trailing arguments of
            // SdlActivityLog.AddActivity; the contract carries no values for them.
            SdlActivityLog.AddActivity(p1, p2, -1, -1);
        }

        public SdlVenueInfo GetActiveVenue()
        {
            return SdlCache.ActiveVenue;
        }

        /// <summary>
        /// GetReversalsSQL, GetChargesSQL, GetExpensesSQL, GetLeviesSQL and GetPaymentsSQL each ask
        /// the export object the client passed for its WHERE text. The variants named with a
        /// trailing 1 take two ints instead and call the static GarletorPastelExport methods, so no
        /// export object is needed for them.
        /// </summary>
        public string GetReversalsSQL(SdlPastelExport p1)
        {
            return p1.GetReversalsSQLWhere();
        }

        public List<SdhReservation> GetGroupReservations(int p1)
        {
            return SdhGroupReservation.GetGroupResers(p1);
        }

        public List<SdhTransaction> GetReservationGroupTransactions(SdhTransaction p1, int p2, bool p3)
        {
            return SdhTransaction.GetResGroupTrans(p2, p3);
        }

        public string GetChargesSQL(SdlPastelExport p1)
        {
            return p1.GetChargesSQLWhere();
        }

        public string GetContactTitleSurname(int p1)
        {
            return SdlContact.GetTitleSurname(p1);
        }

        public string GetContactNameSurname(int p1)
        {
            return SdlContact.GetNameSurname(p1);
        }

        public decimal GetProductBalanceInStorageArea(int p1, int p2)
        {
            return SdhProducts.GetCurrentBalanceInStorageArea(p1, p2);
        }

        public void WriteLog(Exception p1)
        {
            // The client's exception is written to the server's log through SBase.Utils.WriteLog,
            // so it lands where the server's own failures go.
            SBase.Utils.WriteLog(p1);
        }

        public string GetExpensesSQL(SdlPastelExport p1)
        {
            return p1.GetExpensesSQLWhere();
        }

        public string GetLeviesSQL(SdlPastelExport p1)
        {
            return p1.GetLeviesSQLWhere();
        }

        public string GetPaymentsSQL(SdlPastelExport p1)
        {
            return p1.GetPaymentsSQLWhere();
        }

        public List<AccountsStruct> LoadAllAccounts()
        {
            return GarletorAccount.GetAccountsStruct();
        }

        public bool SaveNote(ref SdlNote p1, int p2)
        {
            // Save runs on the note the client sent; through ref, the client gets the object back
            // as Save left it.
            return p1.Save(p2);
        }

        public void LoadInstances(int p1, ref List<SdlProfiles.profileInstance> p2)
        {
            // The server method fills p2 through its own ref, and WCF carries the filled list back
            // to the caller; LoadProfileClasses works the same way with p1.
            SdlProfiles.LoadInstances(p1, ref p2);
        }

        public void LoadProfileClasses(ref List<SdlProfiles.profileClass> p1)
        {
            SdlProfiles.LoadClasses(ref p1);
        }

        public bool EmptyGLCodesExist()
        {
            return GarletorGLCode.EmptyCodesExist();
        }

        public string GetContactTitleNameSurname(int p1)
        {
            return SdlContact.GetTitleNameSurname(p1);
        }

        public int GetnextValueSequence(string p1)
        {
            // The next value comes from the sequence named by p1; each call advances it.
            return SdlSequence.GetNextValue(p1);
        }

        public decimal GetProductCurrentCostPrice(SdhProduct p1)
        {
            return SdhProduct.GetProductCurrentCostPrice(p1, 1);
        }

        public bool SaveAccount(ref SdlAccount p1, int p2)
        {
            object lError;
            // The error object that Save reports is dropped here, so the client sees only whether
            // the account saved, not why it failed.
            return p1.Save(p2, out lError);
        }

        public bool SaveGoodsReceivedDetails(List<DetailsStruct> p1)
        {
            return GoodsReceived.GoodsReceivedDetails.Save(p1);
        }

        public SdlVenueInfo UpdateVenueInfo(ref SdlVenueInfo p1)
        {
            // Save changes p1 in place; returning it as well gives the client the saved venue both
            // as the reply and through ref.
            p1.Save();
            return p1;
        }

        public AutomateTransConsts AutomateVenueTransactions(SdhReservation p1)
        {
            // The reservation is automated against the venue in the server's cache, not against a
            // venue the client supplies.
            return SdlCache.ActiveVenue.AutomateTransactions(p1);
        }

        public void FilterTransactionArray(List<SdhTransaction> p1, ref List<SdhTransaction> p2, SdhReservation p3, bool p4, int p5, int p6)
        {
            // Only the reservation's ID is read from p3. The filtered list replaces p2 outright,
            // so whatever the client put in p2 is not read.
            p2 = SdhTransactionLayout.FilterTransArray(p1, p3.ReservationID, p4, p5, p6);
        }

        public bool InsertAccountRates(ref SdhAccountRates p1, AccountRatesInfo p2)
        {
            return p1.InsertRate(p2);
        }

        public bool IsReservationTransactionInvoiced(SdhReservation p1)
        {
            // The invoice check uses three fields of p1: the reservation ID, the group reservation
            // folio and the conference reservation ID.
            return SdhInvoice.IsResTransInvoiced(p1.ReservationID, p1.GroupReservationFolio, p1.ConfResID);
        }

        public SdhAccountRates LoadAllAccountRates(int p1)
        {
            // Constructing SdhAccountRates with the ID produces the object that is returned;
            // LoadAllDebtors and LoadAllMonthRates1 follow the same constructor pattern.
            return new SdhAccountRates(p1);
        }

        public SdhDebtor LoadAllDebtors(int p1, DateTime p2)
        {
            return new SdhDebtor(p1, p2);
        }

        public bool AttachmentExist(int p1, int p2, int p3)
        {
            return SdlAttachment.Exist(p1, p2, p3);
        }

        public void CancelReservationInvoice(SdhInvoice p1, int p2, int p3)
        {
            p1.CancelResInvoices(p2, p3);
        }

        public void ExportPastel(SdlPastelExport p1, bool p2, bool p3, ref string p4, bool p5)
        {
            // The export writes its text into p4 through ref, and that value travels back to the
            // client.
            p1.Export(p2, p3, ref p4, p5);
        }

        public object GetDefaultGLAccount(int p1)
        {
            return GarletorGLCode.GetDefaultAccount(p1);
        }

        public decimal GetProductBalanceInAllStorageAreas(int p1)
        {
            return SdhProducts.GetCurrentBalanceInAllStorageAreas(p1);
        }

        public List<InvoiceLayoutInfo> LoadAllInvoiceLayouts()
        {
            // The layouts come from the InvoiceLayout held in the server cache. After
            // ReloadInvoiceLayout clears it, this call reads it afresh.
            return SdlCache.InvoiceLayout.InvoiceLayouts;
        }

        public SdhMonthRates LoadAllMonthRates1(int p1, int p2, int p3)
        {
            return new SdhMonthRates(p1, p2, p3);
        }

        /// <summary>
        /// This overload passes -1 and false for the last two arguments of saveInterface. The
        /// six-argument overload lets the client choose both, and SaveInterface1 forwards all eight
        /// unchanged.
        /// </summary>
        public bool SaveInterface(ref SdhTransaction p1, int p2, int p3, int p4)
        {
            return p1.saveInterface(p2, p3, p4, -1, false);
        }

        public bool SaveInterface(ref SdhTransaction p1, int p2, int p3, int p4, int p5, bool p6)
        {
            return p1.saveInterface(p2, p3, p4, p5, p6);
        }

        public bool SaveInterface1(ref SdhTransaction p1, int p2, int p3, int p4, int p5, int p6, int p7, bool p8, int p9)
        {
            return p1.saveInterface(p2, p3, p4, p5, p6, p7, p8, p9);
        }

        public bool SaveProductType(ref SdhProductType p1)
        {
            return p1.Save();
        }

        public void UpdateStockOnHand(int p1, int p2, decimal p3, bool p4, int p5, int p6, string p7)
        {
            // The quantity is also the sales quantity, as the server's own stock issues pass it.
            SdhProduct.UpdateStockOnHand(p1, p2, p3, p3, p4, p5, p6, p7);
        }

        public decimal CalculatePaymentsOnReservation(int p1, bool p2, bool p3)
        {
            return SdhTransaction.CalcPaymentsOnReservation(p1, p2, p3);
        }

        public void DeleteCustomRate(int p1)
        {
            SdhCustomRate.Delete(p1);
        }

        public void FilterTransactionArray1(List<SdhTransaction> p1, ref List<SdhTransaction> p2, SdhReservation p3, InvoiceType p4, int p5, int p6)
        {
            // This works like FilterTransactionArray, but it takes an InvoiceType instead of the
            // bool, so the other overload of FilterTransArray is chosen. Again, only the
            // reservation ID is read from p3.
            p2 = SdhTransactionLayout.FilterTransArray(p1, p3.ReservationID, p4, p5, p6);
        }

        public List<AvailableProductType> GetAvailableProductTypes(DateTime p1, DateTime p2)
        {
            // The period is checked against the venue in the server's cache.
            return SdlCache.ActiveVenue.GetAvailProductTypes(p1, p2);
        }

        public string GetChargesSQL1(int p1, int p2)
        {
            return GarletorPastelExport.GetChargesSQLWhere(p1, p2);
        }

        public string GetExpensesSQL1(int p1, int p2)
        {
            return GarletorPastelExport.GetExpensesSQLWhere(p1, p2);
        }

        public string GetPaymentsSQL1(int p1, int p2)
        {
            return GarletorPastelExport.GetPaymentsSQLWhere(p1, p2);
        }

        public int GetPOSProductIDProduct()
        {
            return SdhProduct.GetPOSProductID();
        }

        public int GetReservationProductID(int p1)
        {
            List<int> lProductIDs = SdhReservation.GetProductID(p1, false);
            // The server returns every product ID of the reservation, but the contract wants one.
            // The first ID is taken, and -1 is returned when the list is empty; e.g. IDs 12 and 15
            // give 12.
            return lProductIDs.Count > 0 ? lProductIDs[0] : -1;
        }

        public string GetReversalsSQL1(int p1, int p2)
        {
            return GarletorPastelExport.GetReversalsSQLWhere(p1, p2);
        }

        public bool IsRoomLocked(int p1)
        {
            return SdhReservation.IsRoomsLocked(p1);
        }

        public SdlReportFavorites LoadReportFavourites(int p1)
        {
            return new SdlReportFavorites(p1);
        }

        public bool MayDeactivateProduct(ref SdhProduct p1)
        {
            return p1.MayDeactivate();
        }

        public bool MustRefundReservation(int p1, bool p2)
        {
            return SdhTransaction.MustRefundReservation(p1, p2);
        }

        public bool ReloadProducts()
        {
            // Products is cleared and then read straight back, so the list is fetched now rather
            // than on a later request. The reply is true when that read produced a list.
            SdlCache.Products = null;
            return SdlCache.Products != null;
        }

        public void UpdateID(SdhTransaction.UpdateType p1, int p2, int p3, int p4)
        {
            SdhTransaction.UpdateID(p1, p2, p3, p4);
        }

        public decimal CalculateReservationBalance(int p1)
        {
            return SdhTransaction.CalcReservationBalance(p1);
        }

        public void ChangeReservationGroupAllocation(int p1, bool p2)
        {
            SdhGroupReservation.ChangeGroupAllocation(p1, p2);
        }

        public bool CheckSQLConnection(string p1)
        {
            // The connection string is tried from the server machine, so the answer tells whether
            // the server can reach that database, not whether the client can.
            return SBase.Utils.CheckSQLConnection(p1);
        }

        public bool CompleteStockTakeSchedule(int p1, int p2)
        {
            // This overload returns the bool from CompleteStockTake. CompleteStockTakeSchedule1
            // passes a date as the third argument to another overload and returns nothing.
            return StockTakeSchedule.CompleteStockTake(p1, p2);
        }

        public bool ContactIsRedFlag(int p1)
        {
            return SdlContact.IsRedFlag(p1);
        }

        public int CountReservationsForContact(int p1)
        {
            return SdlContact.CountReservations(p1);
        }

        public string GetAccountTableName()
        {
            // The table name comes from SdlCache.GetSharedTableName instead of the fixed text, so
            // SQL built by the client uses the name the server resolves; GetContactTableName does
            // the same for SdContacts.
            return SdlCache.GetSharedTableName("SdAccounts");
        }

        public List<SdhReservation> GetConferenceReservations(int p1)
        {
            // The true argument is fixed for every call; the contract gives the client no way to
            // change it.
            return SdhReservation.GetConfResers(p1, true);
        }

        public List<SdhTransaction> GetConferenceTransactions(int p1)
        {
            return SdhTransaction.GetConfTrans(p1);
        }

        public string GetConferenceTypeName(int p1)
        {
            return SdlConferenceType.GetName(p1);
        }

        public string GetContactTableName()
        {
            return SdlCache.GetSharedTableName("SdContacts");
        }

        public Dictionary<int, ProductCostPrices> GetCostPricesForProductInStorageArea(List<int> p1, int p2)
        {
            return GoodsOnHand.GetCostPricesForProducts(p1, p2);
        }

        public int GetInvoicePrintCount(int p1)
        {
            return SdhInvoice.GetPrintCount(p1);
        }

        /// <summary>
        /// This gives the same result as GetProductBalanceInAllStorageAreas, since both call
        /// SdhProducts.GetCurrentBalanceInAllStorageAreas with the product ID.
        /// </summary>
        public decimal GetProductBalance(int p1)
        {
            return SdhProducts.GetCurrentBalanceInAllStorageAreas(p1);
        }

        public List<AvailableProductType> GetReservationsOnAllProducts(DateTime p1, DateTime p2, string p3, string p4, int p5)
        {
            // The client's five arguments pass straight through, and an empty string fills the
            // server method's sixth.
            return SdlCache.ActiveVenue.GetReservationsOnAllProducts(p1, p2, p3, p4, p5, "");
        }

        public List<SdlReservationType> LoadAllResTypes()
        {
            return SdlReservationTypes.LoadAll();
        }

        public SdlDisplayValue LoadDisplayValues(int p1, string p2)
        {
            return new SdlDisplayValue(p1, p2);
        }

        public List<SdlGLCode> LoadGLCodes()
        {
            // The GL codes are read by a new GarletorGLCode with an empty text passed to loadall.
            return new GarletorGLCode().loadall("");
        }

        public GoodsReceived.GoodsReceivedHeader LoadGoodsReceivedHeader()
        {
            return new GoodsReceived.GoodsReceivedHeader();
        }

        public List<SdlModifierRules> LoadProductModifierRules(int p1, bool p2)
        {
            return SdlModifierRules.LoadAll(p1, p2);
        }

        public bool NoteExist(int p1, NoteEntity p2)
        {
            return GarletorNote.Exist(p1, p2);
        }

        public void ResetProductCache()
        {
            // Products and product types are cleared together here. ReloadProducts clears only
            // products and reads them back at once, and ReloadProductTypes clears only the types.
            SdlCache.Products = null;
            SdlCache.ProductTypes = null;
        }

        public void SaveAllReportFavorites(ref SdlReportFavorites p1, int p2)
        {
            p1.SaveAll(p2);
        }

        public void SaveGoodsReceivedHeader(ref GoodsReceived.GoodsReceivedHeader p1, string p2)
        {
            p1.Save(p2);
        }

        public SdhProduct ShallowCloseProduct(ref SdhProduct p1)
        {
            // The client gets the copy that ShallowClone makes of the product it sent.
            return p1.ShallowClone();
        }

        public bool ShareContactDataBase()
        {
            return SdlCache.ActiveVenue.ShareContactDatabase();
        }

        public ReturnMessage SignOff(ref SdhBankSwitch p1, bool p2)
        {
            // The client signs off (false) and then reads the terminal's reply (true).
            return p2 ? p1.SignOffResponse() : p1.SignOff();
        }

        public void TransferTransactions(int p1, int p2, int p3)
        {
            SdhTransaction.TransferTrans(p1, p2, p3);
        }

        public bool AccommodationChargeExist2(int p1, DateTime p2, bool p3)
        {
            return SdhTransaction.AccomChargeExist(p1, p2, p3);
        }

        public void AddReport(ref ReportStruct p1, int p2)
        {
            p1.AddReport(p2);
        }

        public void AddReportHeader(ref SdlReportFavorites p1, int p2)
        {
            p1.AddHeader(p2);
        }

        public decimal CalculateBalanceOnGroup(int p1)
        {
            return SdhTransaction.CalcBalanceOnGroup(p1);
        }

        public decimal CalculateChargesOnConference(int p1)
        {
            return SdhReservation.CalcChargesOnConference(p1);
        }

        public decimal CalculateDepositOnReservation(int p1, int p2, int p3)
        {
            return SdhTransaction.CalcDepositsOnReservation(p1, p2, p3);
        }

        public decimal CalculateReservationContactAccountBalance(int p1, int p2, int p3, bool p4)
        {
            return SdhTransaction.CalcReservationContactAccountBalance(p1, p2, p3, p4);
        }

        public bool CancelAllTransactions(int p1, bool p2, string p3, int p4, bool p5)
        {
            return SdhTransaction.CancelAllTransactions(p1, p2, p3, p4, p5);
        }

        public void CancelPurchaseOrder(string p1, int p2)
        {
            PurchaseOrderDetails.Cancel(p1, p2);
        }

        public void ChargeReservation(ref SdhTransactionGenerate p1, ChargeInfo p2, int p3)
        {
            // As the server's own day-end charges: existing charges are checked, long-stay rates apply.
            p1.ChargeReservation(p2, p3, true, false);
        }

        public bool CheckXeroIDsOnProducts()
        {
            // The accounting IDs are complete when no product, payment or expense is left without one.
            return SdlAccountingExports.CheckZeroIDsOnProducts() == 0;
        }

        public void ClearLastAccountingExport()
        {
            SdlAccountingExports.ClearLastExport();
        }

        public SdhReservation CloneSdlReservation(SdhReservation p1)
        {
            return p1.Clone();
        }

        public int CommissionInvoiced(SdhReservation p1)
        {
            // The commission check uses three fields of p1: the other account ID, the rate name ID
            // and the reservation ID.
            return SdhInvoice.CommissionInvoiced(p1.OtherAccID, p1.RateNameID, p1.ReservationID);
        }

        public void CompleteStockTakeSchedule1(int p1, int p2, DateTime p3)
        {
            // This overload discards any result CompleteStockTake may give; the client learns of a
            // failure only from a fault.
            StockTakeSchedule.CompleteStockTake(p1, p2, p3);
        }

        public bool CreateAccountingExport(DateTime p1, int p2)
        {
            return SdlAccountingExports.Create(p1, p2);
        }

        public bool DeleteAttachment(int p1, int p2, string p3, int p4)
        {
            return SdlAttachment.Delete(p1, p2, p3, p4);
        }

        public void DeleteCurrency(SdhCurrency p1)
        {
            // The contract carries no user: the deletion is logged without one.
            p1.Delete(-1);
        }

        public bool DeleteStockTakeSchedule(int p1)
        {
            return StockTakeSchedule.DeleteSchedule(p1);
        }

        public bool DoCashup(ref int p1, int p2, decimal p3)
        {
            // Cashup.DoCashUp writes its out value straight into the ref p1, so whatever the
            // client sent in p1 is replaced by the server's result, and the bool reports the
            // cash-up itself.
            return Cashup.DoCashUp(p2, p3, out p1);
        }

        public List<DateTime> GetAccommodationSavedDates(int p1)
        {
            return SdhMonthRates.GetAccomSavedDates(p1);
        }

        public DateTime GetClosedAccountingDate(int p1)
        {
            // The client (Debtor Balances) asks for the date of an accounting close-and-post export.
            return SdlAccountingExports.GetClosedAccountingDate(p1, (int)ReportAccountingType.CloseAndPost);
        }

        public IList<DebtorAgeing> GetDebtorBalances(bool p1, DateTime p2, bool p3, bool p4, bool p5, bool p6, int p7)
        {
            // The server's ageing takes the guests switch, the date and the last close to include.
            return SdhDebtor.GetDebtorBalances(p1, p2, p7);
        }

        public List<int> GetGroupTransactionIDs(int p1)
        {
            // Only the TransactionID of each transaction the group query returns goes back, in the
            // order the server gives them. True is fixed as the second argument.
            return SdhTransaction.GetResGroupTrans(p1, true).Select(t => t.TransactionID).ToList();
        }

        public List<UnitsInStorageAreaStruct> GetGRVProductUnitsInAllStorageAreas(int p1, string p2, decimal p3)
        {
            return SdhProducts.GetGRVProductUnitsInAllStorageAreas(p1, p2, p3);
        }

        public Dashboard.IncomeAnalysisModel GetIncomeAnalysisDashboardData(int p1, DateTime p2, DateTime p3, bool p4)
        {
            return Dashboard.GetIncomeAnalysisData(p1, p2, p3, p4);
        }

        public DateTime GetLastClosedAccountingDate()
        {
            return SdlAccountingExports.GetLastClosedAccountingDate();
        }

        public SdlLookupList GetLookupBankAccountTypes()
        {
            // Each lookup list is built fresh per call from the table name GetSharedTableName
            // gives, with the ID column as key, Name shown and rows ordered by Name. The POS
            // revenue, relationship type and title lists are taken from SdlCache properties
            // instead of being built here.
            return new SdlLookupList(SdlCache.GetSharedTableName("SdlBankAccountTypes"), "BankAccountTypeID", "Name", "", "ORDER BY Name");
        }

        public SdlLookupList GetLookupCCardTypes()
        {
            return new SdlLookupList(SdlCache.GetSharedTableName("SdlCCardTypes"), "CCardTypeID", "Name", "", "ORDER BY Name");
        }

        public SdlLookupList GetLookupEthnicities()
        {
            return new SdlLookupList(SdlCache.GetSharedTableName("SdlEthnicities"), "EthnicityID", "Name", "", "ORDER BY Name");
        }

        public SdlLookupList GetLookupLanguages()
        {
            return new SdlLookupList(SdlCache.GetSharedTableName("SdlLanguages"), "LanguageID", "Name", "", "ORDER BY Name");
        }

        public SdlLookupList GetLookupPOSRevenueIDs()
        {
            // This list is held in the server cache, so the same object answers each call until
            // the cache lets it go.
            return SdlCache.LuLookupPOSRevenueIDs;
        }

        public SdlLookupList GetLookupRelationshipTypes()
        {
            return SdlCache.LuLookupRelationshipTypes;
        }

        public SdlLookupList GetLookupReligions()
        {
            return new SdlLookupList(SdlCache.GetSharedTableName("SdlReligions"), "ReligionID", "Name", "", "ORDER BY Name");
        }

        public SdlLookupList GetLookupStatuses()
        {
            return new SdlLookupList(SdlCache.GetSharedTableName("SlStatus"), "StatusID", "Name", "", "ORDER BY Name");
        }

        public SdlLookupList GetLookupTitles()
        {
            return SdlCache.LuLookupTitles;
        }

        public SdlLookupList GetLookupTitlesActive()
        {
            return SdlCache.LuLookupTitlesActive;
        }

        public List<SdhTransaction> GetReservationGroupTransactions1(int p1, bool p2, bool p3)
        {
            return SdhTransaction.GetResGroupTrans(p1, p2, p3);
        }

        public List<ReservationProductDetails> GetReservationsUnProcessedProducts(int p1, int p2, int p3)
        {
            return SdhPosTab.GetResUnProcessedProducts(p1, p2, p3);
        }

        public List<int> GetReservationTransactions(int p1)
        {
            // none on the folio: null, as the forms expect (LoadTransactions answers null for no rows)
            return SdhTransaction.GetSingleResTrans(p1)?.Select(t => t.TransactionID).ToList();
        }

        public List<string> GetSerialPortNames()
        {
            // These are the serial ports of the server machine, not of the client that asks.
            return new List<string>(System.IO.Ports.SerialPort.GetPortNames());
        }

        public Version GetServerVersion()
        {
            // This is the version of the assembly that holds LordaliaServer, read through
            // reflection at each call.
            return typeof(LordaliaServer).Assembly.GetName().Version;
        }

        public void GetSlidingPrice(ref SdhTransactionGenerate p1, int p2, int p3, DateTime p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11)
        {
            // The contract carries p6, p7 and p8 as int, but the server method takes short. In the
            // default unchecked context a value above 32767 wraps, e.g. 40000 becomes -25536.
            p1.GetSlidingPrice(p2, p3, p4, p5, (short)p6, (short)p7, (short)p8, p9, p10, p11);
        }

        public DataTable GetStockTakesDataTable(bool p1)
        {
            return StockTakeSchedule.LoadStockTakes(p1);
        }

        public List<bool> GetUserSecurityValues(int p1)
        {
            // The user's security values travel as a list of bools, both here and in
            // PutUserSecurityValues, which writes the list the client sends.
            return SdhUserSecurity.GetUsersSecurityValues(p1);
        }

        public int GetVenueId()
        {
            // The venue ID is read from the cached venue.
            return SdlCache.ActiveVenue.VenueID;
        }

        public ReturnMessage InitialiseBankSwitch(ref SdhBankSwitch p1)
        {
            return p1.Initialise();
        }

        public Criteria InitialiseCriteria()
        {
            return SdhInvoiceSearch.InitCriteria();
        }

        public void InitialiseReservation(ref SdhReservation p1)
        {
            // Initialise runs on the reservation the client sent, and through ref the initialised
            // object travels back.
            p1.Initialise();
        }

        public bool InvoiceAllHistoryTransactions(DateTime p1, int p2)
        {
            string lMessage;
            // InvoiceAllHistory reports a message through out, which is dropped here; only the
            // bool reaches the client.
            return SdhReservation.InvoiceAllHistory(p1, p2, out lMessage);
        }

        /// <summary>Writes the issue rows only: the desk's issue form lowers each product's stock on hand itself.</summary>
        public void IssueStock(int p1, List<IssueStockStruct> p2, int p3, string p4)
        {
            // The final false is passed for every call through this contract.
            BelraBex.IssueStock.StockIssue(p1, p2, p3, p4, false);
        }

        public bool IsUserLoggedOn(int p1, ShAppTypes p2)
        {
            return SdlUserLogin.IsLoggedOn(p1, p2);
        }

        public List<AppSecurityInfo> LoadAllAppSecurities()
        {
            return SdhUserSecurity.LoadAll();
        }

        public List<SdlCashDenominations> LoadAllCashDemoninations(bool p1)
        {
            return SdlCashDenominations.GetAllCashDenominations(p1);
        }

        public List<CurrencyCodes.CurrencyCode> LoadAllCurrencyCodes()
        {
            // The currency codes are the list held by the cached CurrencyCodes object.
            return SdlCache.CurrencyCodes.CurrCodes;
        }

        public List<Devices.DeviceInfo> LoadAllDevices()
        {
            return Devices.LoadAll();
        }

        public List<SdlPOSRateRules> LoadAllPOSRateRules(bool p1, string p2)
        {
            // All products: the include-inactive switch and the terminal.
            return SdlPOSRateRules.LoadAll(-1, false, p1, p2);
        }

        public List<SdlReservationTextThree> LoadAllReservationText3s()
        {
            return SdlReservationTextThrees.LoadAll();
        }

        public List<StockTakeSchedule> LoadAllStockTakeSchedules()
        {
            // True is the fixed argument to StockTakeSchedule.LoadAll.
            return StockTakeSchedule.LoadAll(true);
        }

        public List<AutomateEntry> LoadAutomateEntries()
        {
            return AutomateCorrespondence.LoadAutomateEntries();
        }

        public SdlContactType LoadContactType()
        {
            return new SdlContactType();
        }

        public List<DebtorInvoice> LoadDebtorInvoices1(int p1, int p2, DateTime p3)
        {
            return SdhDebtor.LoadInvoices(p1, p2, p3);
        }

        public SdhPosTab LoadPosTab2(int p1)
        {
            // The tab is created empty and then filled by Load with the ID, so the reply is the
            // object as Load left it.
            SdhPosTab lPosTab = new SdhPosTab();
            lPosTab.Load(p1);
            return lPosTab;
        }

        public int MakeCopyTransaction(int p1, int p2)
        {
            return SdhTransaction.MakeCopy(p1, p2);
        }

        public bool MayDeactivateProductStatus(int p1)
        {
            return SdhProductStatus.MayDeactivate(p1);
        }

        public bool MoveReservationToWithDates(ref string p1, ref string p2, ref SdhReservation p3, DateTime p4, DateTime p5, int p6, bool p7, bool p8, int p9, bool p10)
        {
            // The server's two out texts land in the contract's ref p1 and p2. The reservation
            // goes by ref, so the moved reservation travels back in p3. The argument order differs
            // from the contract's, so a change to either signature needs this mapping checked.
            return SdhReservation.MoveReservationTo(ref p3, p4, p5, p6, p7, out p1, out p2, p8, p9, p10);
        }

        public bool PostToSummary(ref string p1, AccountingPostData p2)
        {
            // The client shows p1 when the post fails: the server's message.
            string lAccData = "";
            string lMessage;
            // lAccData starts empty and is filled by the post through ref. p1 carries it only when
            // the post succeeds; otherwise p1 gets lMessage.
            bool lPosted = SdlAccountingExports.PostToSummary(p2, ref lAccData, out lMessage);
            p1 = lPosted ? lAccData : lMessage;
            return lPosted;
        }

        public bool ProductExistCustomRate(SdhCustomRate p1, int p2)
        {
            return p1.ProductExist(p2);
        }

        public void PutUserSecurityValues(int p1, List<bool> p2)
        {
            SdhUserSecurity.PutUsersSecurityValues(p1, p2);
        }

        public bool RecalcAccountingBalances()
        {
            return SdlAccountingExports.RecalcBalances();
        }

        public void ReloadAccount()
        {
            // Only the accounts list is cleared here; ResetCache clears it along with the other
            // cached values.
            SdlCache.Accounts = null;
        }

        public void ReloadInvoiceLayout()
        {
            SdlCache.InvoiceLayout = null;
        }

        public void ReloadProductTypes()
        {
            SdlCache.ProductTypes = null;
        }

        public bool RemoveAccountRate(ref SdhAccountRates p1, int p2)
        {
            return p1.RemoveRate(p2);
        }

        public void RemoveDeviceInfo(string p1, int p2)
        {
            Devices.Remove(p1, p2);
        }

        public void RemoveMonthRate(int p1, int p2, int p3)
        {
            // A new SdhMonthRates with no arguments performs the removal. UpdateProductMonthRate
            // and AddProductMonthRate use the same pattern for adding rows.
            new SdhMonthRates().RemoveMonthRates(p1, p2, p3);
        }

        public void RemoveReportHeader(ref SdlReportFavorites p1, int p2, int p3)
        {
            p1.RemoveHeader(p2, p3);
        }

        public void RenameReportHeader(ref SdlReportFavorites p1, int p2, string p3, int p4)
        {
            p1.RenameHeader(p2, p3, p4);
        }

        public void ResetCache()
        {
            // The next read of each cached list loads it again from the database.
            SdlCache.ActiveVenue = null;
            SdlCache.Interfaces = null;
            SdlCache.Products = null;
            SdlCache.ProductTypes = null;
            SdlCache.Accounts = null;
            SdlCache.Users = null;
            SdlCache.RateNames = null;
            SdlCache.InvoiceLayout = null;
        }

        public bool ReverseAccommodation(SdhReservation p1, string p2, int p3)
        {
            return SdhTransaction.ReverseAccom(p1, p2, p3);
        }

        public void ReverseAccommodation1(ref List<string> p1, SdhReservation p2, string p3, int p4)
        {
            // ReverseAccom's out list replaces p1, and false is always the last argument.
            // ReverseAccommodation calls another overload and returns only a bool.
            SdhTransaction.ReverseAccom(p2, out p1, p3, p4, false);
        }

        public bool SaveAccountingExport(DateTime p1, int p2)
        {
            // Saving the export closes the batch up to the date.
            return SdlAccountingExports.Close(p1, p2);
        }

        public void SaveAllGLCodes(ref List<SdlGLCode> p1)
        {
            GarletorGLCode.SaveAll(ref p1);
        }

        public bool SaveAutoCancelReservationsData(AutoCancelReservations p1)
        {
            return p1.Save();
        }

        public bool SaveCurrency(ref SdhCurrency p1)
        {
            // As in DeleteCurrency, -1 goes to Save because the contract carries no user.
            return p1.Save(-1);
        }

        public Devices.DeviceExecuteInfo SaveDeviceInfo(Devices.DeviceInfo p1)
        {
            return Devices.Save(p1);
        }

        public bool SaveExpenseType(ref SdlExpenseType p1)
        {
            return p1.Save();
        }

        public bool SaveGoodsReturnedDetails(List<GoodsReturnDetailsStruct> p1, int p2)
        {
            return GoodsReceived.GoodsReturnedDetails.Save(p1, p2);
        }

        public void SaveInvoiceLayout()
        {
            // This saves the InvoiceLayout held in the server cache; no layout travels with the
            // call.
            SdlCache.InvoiceLayout.Save();
        }

        public void SaveReservationDepositValues(ReservationDepositValues p1)
        {
            SdhReservation.SaveDepositValues(p1);
        }

        public void SaveStockTakeList(int p1, int p2, int p3)
        {
            StockTakeSchedule.SaveStockList(p1, p2, p3);
        }

        public void SetConfirmationDocumentSent(int p1)
        {
            ReservationDocuments.SetConfirmationSent(p1);
        }

        public bool UpdatePurchaseOrderSupplierRef(string p1, string p2)
        {
            return GarletorPurchaseOrderHeader.UpdateSupplierRef(p1, p2);
        }

        public void UpdateReconBalances(int p1, string p2, decimal p3)
        {
            // The opening balance comes as the text the client's dialog holds.
            SdlMonthEnds.UpdateReconBalances(p1, Convert.ToDecimal(p2), p3);
        }

        public List<CashupManagement.CashupManagementUsers> LoadCashUpManagement(CashupManagement.CashUpManagementData p1)
        {
            return CashupManagement.loadCashUpManagement(p1);
        }

        public List<CashupManagement.CashupManagementUsers> LoadSummarizedCashUps(CashupManagement.CashUpManagementData p1)
        {
            return CashupManagement.loadSummarizedCashUps(p1);
        }

        public List<CashupManagement.ManagementUsersData> LoadPerUserCashUp(int p1, string p2, DateTime p3, List<int> p4)
        {
            return CashupManagement.LoadPerUserCashUp(p1, p2, p3, p4);
        }

        public List<CashupManagement.ManagementUsersData> LoadSummarizedUserCashUps(int p1, string p2, DateTime p3, DateTime p4, List<int> p5)
        {
            return CashupManagement.LoadSummarizedUserCashUps(p1, p2, p3, p4, p5);
        }

        public bool SaveStockTakeSchedule(StockTakeSchedule p1)
        {
            return p1.SaveStockSchedule();
        }

        public List<SdlContact> GetAccountContacts(int p1)
        {
            // The account is constructed by ID with true as its second argument, and only its
            // contact list is returned.
            return new GarletorAccount(p1, true).AccountContacts;
        }

        public decimal GetRecipeProductQuantity(int p1, int p2, DateTime p3)
        {
            return Recipes.GetRecipeProductQty(p1, p2, p3);
        }

        public void SaveStockLoss(int p1, int p2, int p3, int p4, int p5, decimal p6, string p7)
        {
            StockLoss.Save(p1, p2, p3, p4, p5, p6, p7);
        }

        public List<StockCloseOnHandDetailsStockCloseProduct> GetStockCloseReportData(int p1)
        {
            return StockCloseOnHandDetails.Load(p1);
        }

        public List<StockPlannerProduct> LoadStockPlannerProducts(string p1)
        {
            return StockPlanner.LoadProducts(p1);
        }

        public void SaveAllCreditNotes(ref SdhCreditNote p1, int p2, int p3, DateTime p4, int p5, int p6, string p7, List<int> p8, int p9)
        {
            // All eight values after the credit note go to its Save in the same order, and the
            // note travels back through ref.
            p1.Save(p2, p3, p4, p5, p6, p7, p8, p9);
        }

        public bool StockTakeVarianceUpdateStock(UpdateStockVairanceData p1)
        {
            return StockTakeVariance.UpdateStock(p1);
        }

        public decimal GetDebtorAgeingDebtorBalance(int p1)
        {
            // The account's ageing rows (uninvoiced items included): their balances together.
            return SdhDebtor.GetDebtorAgeingDebtor(p1).Sum(d => d.balance);
        }

        public bool RemoveRecipeHeader(int p1)
        {
            // The recipe product is set inactive (Recipes.DeactivateRecipe: "Could not delete the recipe").
            return Recipes.DeactivateRecipe(p1);
        }

        public SdhTransactionLayout LoadTransactionLayoutForPDF(TransactionViewConsts p1, SdhReservation p2, List<SdhTransaction> p3, HTMLDocType p4, bool p5)
        {
            // For a PDF the levies are left out of the package amounts, as the server's invoice layout does.
            return new SdhTransactionLayout(p1, p2, p3, p4, p5, false, true);
        }

        public List<SdhPosTab> GetPosTablesWeb(bool p1)
        {
            return SdhPosTab.LoadPosTables(p1);
        }

        public List<SdhTransaction> GetPosTableTransactionsWeb(int p1)
        {
            return SdhTransaction.LoadPosTableTransactions(p1);
        }

        public List<APIInfo> GetESPGuests(DateTime p1)
        {
            // The ESP guest list is the contacts' API view (SdlContact, beside SaveESPGuests).
            return SdlContact.GetContacts(p1);
        }

        /// <summary>
        /// The search passes the client's APIInfo straight to SdlContact.SearchContacts, the
        /// counterpart of GetESPGuests.
        /// </summary>
        public List<APIInfo> SearchESPGuests(APIInfo p1)
        {
            return SdlContact.SearchContacts(p1);
        }

        public ConfTransactionLayout LoadConfTransactionLayout(TransactionViewConsts p1, SdhReservation p2, List<SdhTransaction> p3, HTMLDocType p4, bool p5)
        {
            // LoadTransactionLayout uses the five-argument SdhTransactionLayout constructor, while
            // LoadTransactionLayoutForPDF adds false and true as its last two arguments.
            return new ConfTransactionLayout(p1, p2, p3, p4, p5);
        }

        public SdhTransactionLayout LoadTransactionLayout(TransactionViewConsts p1, SdhReservation p2, List<SdhTransaction> p3, HTMLDocType p4, bool p5)
        {
            return new SdhTransactionLayout(p1, p2, p3, p4, p5);
        }

        public string SQLStringTables(string p1, string p2, string p3, bool p4)
        {
            return Tables.SQLString(p1, p2, p3, p4);
        }

        public void UpdateProductMonthRate(int p1, int p2, int p3, int p4, decimal p5)
        {
            // The rows of the product (or room type) for pMonths months from this month, at the price.
            new SdhMonthRates().AddNewProductRates(p1, p2, p3, p4, p5);
        }

        public void AddProductMonthRate(int p1, int p2, int p3)
        {
            // This overload of AddNewProductRates takes three values and no price, unlike the
            // five-value call in UpdateProductMonthRate.
            new SdhMonthRates().AddNewProductRates(p1, p2, p3);
        }

        public void GetExportedCreditNotes(ref List<string> p1, ref List<string> p2, bool p3, int p4, int p5, int p6)
        {
            List<JObject> lObjects = new List<JObject>();
            List<JObject> lPayObjects = new List<JObject>();
            string lMessage;
            // Both lists start empty and the export fills them through ref. The false first
            // argument is the same one GetExportedTaxInvoices passes. lMessage is not returned to
            // the client.
            SdlAccountingExports.CreditNotes(false, ref lObjects, ref lPayObjects, p3, p4, p5, out lMessage, p6);
            p1 = JsonTexts(lObjects);
            p2 = JsonTexts(lPayObjects);
        }

        public void GetExportedDebtorPayments(ref List<string> p1, int p2, int p3, int p4)
        {
            List<JObject> lObjects = new List<JObject>();
            string lMessage;
            // This follows the same pattern as GetExportedCreditNotes, with a single list. The
            // other GetExported methods do likewise for their exports.
            SdlAccountingExports.Payments(false, ref lObjects, p2, p3, out lMessage, p4);
            p1 = JsonTexts(lObjects);
        }

        public void GetExportedExpenseAllocations(ref List<string> p1, int p2, int p3, int p4)
        {
            List<JObject> lObjects = new List<JObject>();
            string lMessage;
            SdlAccountingExports.ExpenseAllocations(false, ref lObjects, p2, p3, out lMessage, p4);
            p1 = JsonTexts(lObjects);
        }

        public void GetExportedTaxInvoices(ref List<string> p1, bool p2, int p3, int p4, int p5)
        {
            // The export's lines as the accounting post would send them (no post), one JSON text each.
            List<JObject> lObjects = new List<JObject>();
            string lMessage;
            SdlAccountingExports.TaxInvoices(false, ref lObjects, p2, p3, p4, out lMessage, p5);
            p1 = JsonTexts(lObjects);
        }

        public void GetExportedRetainedCredits(ref List<string> p1, int p2, int p3, int p4)
        {
            List<JObject> lObjects = new List<JObject>();
            string lMessage;
            SdlAccountingExports.RetainedCredits(false, ref lObjects, p2, p3, out lMessage, p4);
            p1 = JsonTexts(lObjects);
        }

        public void GetExportedSupplierInvoices(ref List<string> p1, int p2, int p3, int p4)
        {
            List<JObject> lObjects = new List<JObject>();
            string lMessage;
            SdlAccountingExports.SupplierInvoices(false, ref lObjects, p2, p3, out lMessage, p4);
            p1 = JsonTexts(lObjects);
        }

        public void GetExportedPaymentAllocations(ref List<string> p1, int p2, int p3, int p4)
        {
            List<JObject> lObjects = new List<JObject>();
            string lMessage;
            SdlAccountingExports.PaymentAllocations(false, ref lObjects, p2, p3, out lMessage, p4);
            p1 = JsonTexts(lObjects);
        }

        public bool TransactionInvoicedOnBillAccount(int p1, int p2, int p3)
        {
            // A transaction of the reservation on this bill account (account, contact) that sits on an invoice that is not cancelled;
            // the filters of SdhInvoice.IsAllTransactionsInvoiced.
            string lSQL = "SELECT COUNT(*) FROM SdTransactions INNER JOIN SxInvoiceTransaction ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID" +
                " WHERE SdTransactions.ReservationID=@ResID AND SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
            // A p2 or p3 of 0 or less drops that filter. E.g. p2=0 and p3=5 count the
            // reservation's transactions for contact 5 on any account.
            if (p2 > 0)
                lSQL += " AND SdTransactions.AccountID=@AccID";
            if (p3 > 0)
                lSQL += " AND SdTransactions.ContactID=@ContactID";
            using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand(lSQL, null);
                lDB.AddParameter("@ResID", DbType.Int32, p1, ParameterDirection.Input);
                // All three parameters are added whatever filters the SQL holds; the IDs go in as
                // parameters rather than as text in the SQL.
                lDB.AddParameter("@AccID", DbType.Int32, p2, ParameterDirection.Input);
                lDB.AddParameter("@ContactID", DbType.Int32, p3, ParameterDirection.Input);
                // ExecuteScalar returns the COUNT, and any value above 0 means at least one
                // matching transaction is on an invoice that is not cancelled. The using block
                // disposes the handler when the method returns.
                return Convert.ToInt32(lDB.ExecuteScalar()) > 0;
            }
        }

        public void InitialiseTransaction(ref SdhTransaction p1, TransactionTypes p2)
        {
            p1.Initialise(p2);
        }

        public decimal CalculateTax(ref bool p1, decimal p2, int p3, int p4, DateTime p5, int p6, ref string p7, short p8)
        {
            // The client's rate name (p6) selects the long-stay rule.
            return SdlCache.CalculateTax(out p1, p2, p3, p4, p5, ref p7, p8, false, p6);
        }

        public bool SavePurchaseOrderHeader(ref GarletorPurchaseOrderHeader p1, string p2)
        {
            return p1.Save(p2);
        }

        public bool SavePurchaseOrderDetails(List<PurchaseOrderDetailsStruct> p1)
        {
            return PurchaseOrderDetails.Save(p1);
        }

        public PurchaseOrderInfo GetExistingPurchaseOrderInfo(string p1, bool p2)
        {
            return GarletorPurchaseOrderHeader.GetExistingPurchaseOrderInfo(p1, p2);
        }

        public ResponseStruct GetAllowCheckOutMsg(int p1, bool p2, bool p3)
        {
            return AllowCheckOut.GetAllowCheckOutMsg(p1, p2, p3);
        }

        public GoodsReceived.GoodsReceivedHeader GetGRVHeaderDetails(string p1, bool p2)
        {
            return GoodsReceived.GoodsReceivedHeader.GetGRVHeaderDetails(p1, p2);
        }

        public bool SaveGoodsOnHand(int p1, List<GoodsOnHand> p2)
        {
            return GoodsOnHand.Save(p1, p2);
        }

        public string SaveStockTransferInfoList(List<StockTransferInfo> p1, int p2, DateTime p3, int p4)
        {
            return GoodsOnHand.SaveStockTransferInfoList(p1, p2, p3, p4);
        }

        public List<PurchaseOrderTableInfo> GetExistingPurchaseOrderTableInfo(string p1, bool p2, decimal p3)
        {
            return PurchaseOrderDetails.GetExistingPurchaseOrderTableInfo(p1, p2, p3);
        }
    }
}
