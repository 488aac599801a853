/*
 * Declares the client's side of one WCF contract with the server. None of it runs here: each
 * method's wire name, its parameter names and order, and its data-contract types are the whole
 * agreement with the server. Each SOAP action is built from the tempuri namespace, the contract
 * name and the operation name, so renaming a method, or changing a Name value where one is set,
 * breaks the match with the server. Client endpoint configuration finds this contract by its
 * ConfigurationName, LordaliaWCF.ILordaliaServer, not by the interface's full CLR name. The
 * aliases above put GarletorNote and GarletorPastelExport behind SdlNote and SdlPastelExport, so
 * operations written with those names carry the Garletor data contracts.
 */
namespace JalvaVel.LordaliaWCF
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.ServiceModel;
    using BelraBex;
    using static BelraBex.Structs;
    using static BelraBex.Enums;
    using SdlNote = BelraBex.GarletorNote;
    using SdlPastelExport = BelraBex.GarletorPastelExport;

    /// <summary>
    /// The server's WCF service contract (BasicHttpBinding at http://host:8000/LordaliaServer), as the client calls it
    /// through SdlDB.DBServer: every operation the suite calls and no other. Data contracts are the proxy types of this
    /// namespace, else the server's BelraBex types (data-contract namespace http://schemas.datacontract.org/2004/07/BelraBex).
    /// A name used with two arities is one operation per arity; the second has its arity appended to its name.
    /// </summary>
    [ServiceContract(Name = "ILordaliaServer", Namespace = "http://tempuri.org/", ConfigurationName = "LordaliaWCF.ILordaliaServer")]
    public interface ILordaliaServer
    {
        /// <summary>
        /// A numeral inside a plain method name, as here, belongs to the wire name itself, since no
        /// Name attribute sets it. The server must expose an operation with exactly this spelling,
        /// and the suffix is not tied to the parameter count.
        /// </summary>
        [OperationContract]
        bool AccommodationChargeExist2(int p1, DateTime p2, bool p3);
        /// <summary>
        /// This is one of two AddActivity methods in C#. WCF needs a unique name for each operation
        /// in a contract, so this one keeps the default name AddActivity and the four-argument form
        /// below goes out as AddActivity4. Without that Name, building the proxy or the host
        /// throws.
        /// </summary>
        [OperationContract]
        void AddActivity(string p1, ActivityCategory p2);
        /// <summary>
        /// Because of the Name, this request's action ends in /ILordaliaServer/AddActivity4. The
        /// server must publish its four-argument operation under that same name, or the request
        /// finds no matching operation.
        /// </summary>
        [OperationContract(Name = "AddActivity4")]
        void AddActivity(string p1, ActivityCategory p2, int p3, int p4);
        /// <summary>
        /// The reservation goes to the server in the request, and the server's version comes back
        /// in the reply, where the proxy assigns it to the caller's variable. Other variables or
        /// fields that held the old object are not updated, so code that keeps one must read the
        /// new value from p1 after the call.
        /// </summary>
        [OperationContract]
        void AddContact(ref SdhReservation p1, int p2);
        /// <summary>
        /// AddContact1 is a separate operation, not an overload of AddContact. It takes the same
        /// first two arguments plus a trailing bool, and its wire name includes the 1.
        /// </summary>
        [OperationContract]
        void AddContact1(ref SdhReservation p1, int p2, bool p3);
        /// <summary>
        /// In the wrapped request, parameters are matched by element name and order. Renaming p1,
        /// or reordering the parameters of any operation in this contract, changes the message the
        /// server expects to read.
        /// </summary>
        [OperationContract]
        void AddImagesMap(SdlImageMap p1);
        /// <summary>
        /// Only the invoice is passed by ref. The id list travels one way, so nothing the server
        /// does to its copy of the list reaches the caller.
        /// </summary>
        [OperationContract]
        void AddInvoiceTransactions(ref SdhInvoice p1, List<int> p2);
        /// <summary>
        /// No operation here sets IsOneWay, so a void call like this one still waits for the
        /// server's reply. Any exception thrown on the server comes back as a fault, which the
        /// proxy throws at the caller.
        /// </summary>
        [OperationContract]
        void AddNewProductID(int p1);
        [OperationContract]
        void AddNewProductTypeID(int p1);
        [OperationContract]
        void AddProductMonthRate(int p1, int p2, int p3);
        [OperationContract]
        void AddProductToStockList(int p1, int p2, int p3);
        /// <summary>
        /// The ReportStruct passed in is replaced by the reply's copy when the call returns. The
        /// int travels one way.
        /// </summary>
        [OperationContract]
        void AddReport(ref ReportStruct p1, int p2);
        [OperationContract]
        void AddReportHeader(ref SdlReportFavorites p1, int p2);
        [OperationContract]
        bool AttachmentExist(int p1, int p2, int p3);
        /// <summary>
        /// The argument is sent by value, so changes the server makes to this reservation do not
        /// return. Only the AutomateTransConsts result comes back.
        /// </summary>
        [OperationContract]
        AutomateTransConsts AutomateVenueTransactions(SdhReservation p1);
        [OperationContract]
        decimal CalculateBalanceOnGroup(int p1);
        [OperationContract]
        decimal CalculateChargesOnConference(int p1);
        /// <summary>
        /// The three ints are sent in order and matched by name. The caller gets back only the
        /// decimal, and decimal values cross the wire without any rounding to binary floating
        /// point.
        /// </summary>
        [OperationContract]
        decimal CalculateDepositOnReservation(int p1, int p2, int p3);
        /// <summary>
        /// One call returns three values: the decimal result, plus the reply's copies of p1 and p7,
        /// which overwrite the caller's bool and string. This is the longest parameter list among
        /// the calculation operations, so any change to it must be made on the server in the same
        /// way.
        /// </summary>
        [OperationContract]
        decimal CalculateTax(ref bool p1, decimal p2, int p3, int p4, DateTime p5, int p6, ref string p7, short p8);
        [OperationContract]
        decimal CalculatePaymentsOnReservation(int p1, bool p2, bool p3);
        [OperationContract]
        decimal CalculateReservationBalance(int p1);
        [OperationContract]
        decimal CalculateReservationContactAccountBalance(int p1, int p2, int p3, bool p4);
        [OperationContract]
        bool CancelAllTransactions(int p1, bool p2, string p3, int p4, bool p5);
        /// <summary>
        /// Apart from a fault, the only value that comes back is the ref string. A caller that
        /// wants the server's text reads p1 once the call has returned.
        /// </summary>
        [OperationContract]
        void CancelChannelReservation(ref string p1, CancelChannelRes p2);
        [OperationContract]
        void CancelPurchaseOrder(string p1, int p2);
        /// <summary>
        /// The invoice goes out by value, unlike the ref SdhInvoice in SaveInvoice and
        /// UpdateInvoice. The caller's invoice is therefore left as it was, whatever the server
        /// changes.
        /// </summary>
        [OperationContract]
        void CancelReservationInvoice(SdhInvoice p1, int p2, int p3);
        [OperationContract]
        bool CancelTransaction(SdhTransaction p1, string p2, int p3);
        [OperationContract]
        bool CanExport(ref string p1, ReportAccountingType p2, int p3);
        [OperationContract]
        bool CanReportToBookingCom(SdhReservation p1, BookingComReportType p2, DateTime p3);
        [OperationContract]
        void ChangeContact(ref SdhReservation p1, int p2, int p3, int p4);
        [OperationContract]
        void ChangeGroupNoShow(int p1, int p2, bool p3);
        [OperationContract]
        void ChangeGroupVals(int p1, int p2, string p3, int p4, bool p5);
        [OperationContract]
        void ChangeRateTotal(int p1, decimal p2);
        [OperationContract]
        void ChangeReservationGroupAllocation(int p1, bool p2);
        /// <summary>
        /// Two ref arguments come back here: p1, the reservation, and p2, a string. The bool result
        /// arrives in the same reply, so all three are set together once the call completes.
        /// </summary>
        [OperationContract]
        bool ChangeReservationStatus(ref SdhReservation p1, ref string p2, int p3, bool p4, bool p5, bool p6, StatusChangeAllowed p7, int p8);
        /// <summary>
        /// The ref generate object is replaced from the reply, and a separate transaction list is
        /// returned. The DateTime p5 travels with its Kind, as every DateTime in this contract
        /// does.
        /// </summary>
        [OperationContract]
        List<SdhTransaction> ChargeGroupReservations(ref SdhTransactionGenerate p1, int p2, bool p3, int p4, DateTime p5);
        [OperationContract]
        void ChargeReservation(ref SdhTransactionGenerate p1, ChargeInfo p2, int p3);
        [OperationContract]
        List<SdhTransaction> ChargeReservationForInvoice(ref SdhTransactionGenerate p1, SdhReservation p2, BillAccount p3, int p4, DateTime p5);
        /// <summary>
        /// p1 is left out of the request. The caller's variable receives whatever string the reply
        /// holds, which may be null. It is assigned only when the call returns without a fault.
        /// </summary>
        [OperationContract]
        bool CheckESDStatus(out string p1);
        /// <summary>
        /// The request carries only p3, p4 and p5. Both out strings and the bool result come back
        /// together in the reply.
        /// </summary>
        [OperationContract]
        bool CheckInvoiceDates(out string p1, out string p2, int p3, DateTime p4, DateTime p5);
        [OperationContract]
        bool CheckPastelIDsOnProducts();
        [OperationContract]
        bool CheckRefund(int p1);
        [OperationContract]
        bool CheckSQLConnection(string p1);
        /// <summary>
        /// The whole list is serialized to the server, including any items the caller put in before
        /// the call. A newly built list comes back and is assigned to p1, so the caller's earlier
        /// list object is no longer the one p1 points to.
        /// </summary>
        [OperationContract]
        void CheckTransactionDates(ref List<string> p1, SdhReservation p2, int p3, DateTime p4);
        [OperationContract]
        bool CheckXeroIDsOnProducts();
        [OperationContract]
        void Class_ChangeMulti(int p1, bool p2);
        [OperationContract]
        void Class_Delete(int p1);
        [OperationContract]
        void Class_Rename(int p1, string p2);
        [OperationContract]
        void ClearLastAccountingExport();
        [OperationContract]
        void ClearMBO();
        /// <summary>
        /// The result is deserialized from the reply, so it is always a different object from p1,
        /// unless the reply holds null.
        /// </summary>
        [OperationContract]
        SdhReservation CloneSdlReservation(SdhReservation p1);
        [OperationContract]
        bool CloseStock(int p1);
        [OperationContract]
        int CommissionInvoiced(SdhReservation p1);
        [OperationContract]
        bool CompleteStockTakeSchedule(int p1, int p2);
        /// <summary>
        /// This one has a different name and return type from CompleteStockTakeSchedule. The two
        /// are separate operations: this one returns nothing and takes an extra DateTime.
        /// </summary>
        [OperationContract]
        void CompleteStockTakeSchedule1(int p1, int p2, DateTime p3);
        /// <summary>
        /// This operation and the other operations that take ref SdhBankSwitch each return a
        /// ReturnMessage and also a new copy of the switch object. Changes the server makes to the
        /// switch reach the caller only through that copy. A caller that goes on using an earlier
        /// SdhBankSwitch instance keeps the earlier data.
        /// </summary>
        [OperationContract]
        ReturnMessage ConfirmationResponse(ref SdhBankSwitch p1);
        [OperationContract]
        ReturnMessage ConnectToMerchant(ref SdhBankSwitch p1);
        [OperationContract]
        bool ContactIsRedFlag(int p1);
        [OperationContract]
        bool CopyUsers(int p1, int p2);
        [OperationContract]
        int CountReservationsForContact(int p1);
        /// <summary>
        /// The list of counts is returned in one reply. Its order is whatever the server writes,
        /// since a List is serialized element by element in sequence.
        /// </summary>
        [OperationContract]
        List<int> CountReservationsOnAllProducts(DateTime p1, DateTime p2, string p3, string p4, int p5);
        /// <summary>
        /// This differs from CountReservationsOnAllProducts only by its trailing string. The two
        /// are separate wire names, so a change to one message leaves the other unchanged.
        /// </summary>
        [OperationContract]
        List<int> CountReservationsOnAllProducts1(DateTime p1, DateTime p2, string p3, string p4, int p5, string p6);
        [OperationContract]
        int CountReservationsOnProduct(DateTime p1, DateTime p2, string p3, string p4, int p5);
        [OperationContract]
        int CountReservationsOnProduct1(DateTime p1, DateTime p2, string p3, string p4, int p5, int p6);
        /// <summary>
        /// CountRows, CountRows1 and CountRows2 are three separate operations with two, four and
        /// six parameters. Each returns a single int.
        /// </summary>
        [OperationContract]
        int CountRows(string p1, string p2);
        [OperationContract]
        int CountRows1(string p1, DateTime p2, string p3, string p4);
        [OperationContract]
        int CountRows2(string p1, DateTime p2, DateTime p3, string p4, string p5, string p6);
        [OperationContract]
        bool CreateAccountingExport(DateTime p1, int p2);
        [OperationContract]
        bool CreateNewSplitGroup(List<int> p1, int p2, string p3);
        /// <summary>
        /// The two outs come first in the C# list but are not in the request, which carries only
        /// p3. The reply holds the bool plus both strings.
        /// </summary>
        [OperationContract]
        bool DataBaseBackup(out string p1, out string p2, int p3);
        [OperationContract]
        bool DeleteAllRatesFromAccount(int p1);
        [OperationContract]
        void DeleteAllWebsiteRates(int p1);
        [OperationContract]
        bool DeleteAttachment(int p1, int p2, string p3, int p4);
        [OperationContract]
        void DeleteCurrency(SdhCurrency p1);
        [OperationContract]
        void DeleteCustomRate(int p1);
        [OperationContract]
        void DeleteGalleryImages();
        [OperationContract]
        void DeleteImage(SdlImage p1);
        [OperationContract]
        bool DeleteStockTakeSchedule(int p1);
        [OperationContract]
        ReturnMessage Disconnect(ref SdhBankSwitch p1);
        /// <summary>
        /// The int p1 is sent and then replaced by the server's value. After a true or a false
        /// result, the caller may therefore hold a different number in p1.
        /// </summary>
        [OperationContract]
        bool DoCashup(ref int p1, int p2, decimal p3);
        /// <summary>
        /// The scripts object makes a round trip. Whatever state the server leaves on it is what
        /// the caller sees afterwards in p1.
        /// </summary>
        [OperationContract]
        void DoMetaUpdate(ref SdlDBScripts p1);
        /// <summary>
        /// EditTransaction and EditTransaction3 are separate operations. The second adds a bool,
        /// and its 3 is part of its name.
        /// </summary>
        [OperationContract]
        void EditTransaction(ref SdhTransaction p1, string p2, int p3);
        [OperationContract]
        void EditTransaction3(ref SdhTransaction p1, string p2, int p3, bool p4);
        [OperationContract]
        bool EmptyGLCodesExist();
        [OperationContract]
        bool ExecuteScripts(ref SdlDBScripts p1, int p2);
        /// <summary>
        /// SdlPastelExport is the alias for GarletorPastelExport, so the message carries that
        /// type's data contract. p4 is the only value returned, apart from a fault.
        /// </summary>
        [OperationContract]
        void ExportPastel(SdlPastelExport p1, bool p2, bool p3, ref string p4, bool p5);
        /// <summary>
        /// p1 travels one way and p2 by ref. Only the second list comes back, and it is assigned to
        /// the caller's p2.
        /// </summary>
        [OperationContract]
        void FilterTransactionArray(List<SdhTransaction> p1, ref List<SdhTransaction> p2, SdhReservation p3, bool p4, int p5, int p6);
        /// <summary>
        /// This has the same shape as FilterTransactionArray, but p4 is an InvoiceType in place of
        /// a bool. It has its own wire name.
        /// </summary>
        [OperationContract]
        void FilterTransactionArray1(List<SdhTransaction> p1, ref List<SdhTransaction> p2, SdhReservation p3, InvoiceType p4, int p5, int p6);
        /// <summary>
        /// The transaction list is sent in full and replaced from the reply. A large list doubles
        /// the data on the wire, once in the request and once in the reply.
        /// </summary>
        [OperationContract]
        void FixTransactionTax(ref List<SdhTransaction> p1, int p2);
        /// <summary>
        /// The report comes back as one byte array inside the reply. Its whole size counts against
        /// the binding's received message size and array length limits.
        /// </summary>
        [OperationContract]
        byte[] GenerateManageByDepartmentReport(DateTime p1, DateTime p2, bool p3);
        [OperationContract]
        string GenerateNewInternalOrderNumber();
        [OperationContract]
        byte[] GenerateProductMovementAnalysisReport(int p1, int p2, int p3, int p4, int p5);
        /// <summary>
        /// A collection that is null on the server arrives as null rather than as an empty list. A
        /// caller of this or any other list-returning operation needs to handle both cases.
        /// </summary>
        [OperationContract]
        List<int> GetAccommodationProducts(int p1, DateTime p2, DateTime p3);
        [OperationContract]
        List<DateTime> GetAccommodationSavedDates(int p1);
        [OperationContract]
        List<SdlContact> GetAccountContacts(int p1);
        [OperationContract]
        string GetAccountName(int p1);
        [OperationContract]
        string GetAccountNumber(int p1);
        [OperationContract]
        string GetAccountTableName();
        [OperationContract]
        AccountingExportStruct GetAcountingSummaryData(ReportAccountingType p1, int p2);
        [OperationContract]
        SdlVenueInfo GetActiveVenue();
        [OperationContract]
        List<ActivityDetails> GetActivities(DateTime p1, DateTime p2, int p3, string p4, bool p5);
        [OperationContract]
        List<AirbnbCancelReason> GetAirbnbCancelReasons(int p1, int p2, string p3);
        /// <summary>
        /// The array elements are LANREVO.SdlProduct, a separate type from the SdhProduct used by
        /// LoadAllProducts and SaveProduct. UpdateProduct is the only other operation that uses
        /// LANREVO.SdlProduct.
        /// </summary>
        [OperationContract]
        LANREVO.SdlProduct[] GetAllProducts();
        [OperationContract]
        List<AvailableProductType> GetAvailableProductTypes(DateTime p1, DateTime p2);
        /// <summary>
        /// FileInfo, Bitmap, DataSet, DataTable, Version and Exception are framework types, not
        /// data contracts. They cross the wire through their own serialization support.
        /// </summary>
        [OperationContract]
        List<FileInfo> GetBackups(int p1);
        [OperationContract]
        Bitmap GetBitmap(int p1);
        /// <summary>
        /// GetChargesSQL and GetChargesSQL1 are separate operations with the same string result.
        /// The first takes the aliased pastel export object and the second takes two ints. The
        /// Expenses, Levies, Payments and Reversals SQL operations below follow the same pattern.
        /// </summary>
        [OperationContract]
        string GetChargesSQL(SdlPastelExport p1);
        [OperationContract]
        string GetChargesSQL1(int p1, int p2);
        [OperationContract]
        TimeAndAttendance GetClockInOutPerUser(int p1);
        [OperationContract]
        DateTime GetClosedAccountingDate(int p1);
        [OperationContract]
        List<StockCloseStockCloseListItem> GetClosingStockList();
        [OperationContract]
        bool GetCommissionDeducted(int p1, int p2);
        [OperationContract]
        double GetCommissionPercentage(int p1, int p2);
        [OperationContract]
        string GetConferenceName(int p1);
        [OperationContract]
        List<SdhReservation> GetConferenceReservations(int p1);
        [OperationContract]
        List<SdhTransaction> GetConferenceTransactions(int p1);
        [OperationContract]
        string GetConferenceTypeName(int p1);
        [OperationContract]
        int GetContactID(int p1);
        [OperationContract]
        string GetContactNameSurname(int p1);
        [OperationContract]
        List<GuestInfo> GetContactsArray(int p1);
        [OperationContract]
        string GetContactTableName();
        [OperationContract]
        string GetContactTitleNameSurname(int p1);
        [OperationContract]
        string GetContactTitleSurname(int p1);
        /// <summary>
        /// The dictionary travels as a sequence of key and value entries and is rebuilt on the
        /// caller's side, so its keys stay unique. The id list p1 travels one way.
        /// </summary>
        [OperationContract]
        Dictionary<int, ProductCostPrices> GetCostPricesForProductInStorageArea(List<int> p1, int p2);
        /// <summary>
        /// A DataSet reply carries its schema along with its rows, so the caller gets typed
        /// columns. A wide query makes the message large.
        /// </summary>
        [OperationContract]
        DataSet GetDataSet1(string p1);
        /// <summary>
        /// The DBParam list is sent by value, and nothing in it returns to the caller. Only the
        /// DataSet comes back.
        /// </summary>
        [OperationContract]
        DataSet GetDataSet2(string p1, List<DBParam> p2);
        [OperationContract]
        DataSet GetDataSetStoredProcedure2(string p1, List<DBParam> p2);
        [OperationContract]
        List<DebtorAgeing> GetDebtorAgeingAnalysis(bool p1, DateTime p2, bool p3, bool p4, bool p5);
        [OperationContract]
        decimal GetDebtorAgeingDebtorBalance(int p1);
        [OperationContract]
        List<DebtorAgeing> GetDebtorAgeingDebtors();
        [OperationContract]
        string GetDebtorAllocationsSQL(bool p1, string p2, string p3, string p4);
        /// <summary>
        /// This is declared as IList rather than List, so the caller should rely only on the IList
        /// members of whatever collection it receives.
        /// </summary>
        [OperationContract]
        IList<DebtorAgeing> GetDebtorBalances(bool p1, DateTime p2, bool p3, bool p4, bool p5, bool p6, int p7);
        [OperationContract]
        AccountingReconStruct GetDebtorLedgerReportData(int p1);
        /// <summary>
        /// Because the declared return type is object, the reply records the runtime type of the
        /// value. Primitive values such as an int or a string deserialize directly. Other types
        /// must be known to the serializer on the caller's side, or reading the reply fails.
        /// </summary>
        [OperationContract]
        object GetDefaultGLAccount(int p1);
        [OperationContract]
        int GetDefaultReservationRateNameID(int p1);
        [OperationContract]
        AccountingReconStruct GetDepositLedgerReportData(int p1);
        [OperationContract]
        List<string> GetDuplicateAccNumbers();
        [OperationContract]
        int GetEmployeeID(string p1);
        /// <summary>
        /// A DateTime crosses the wire with its Kind. A Local value is written with its offset and
        /// read back as the receiver's local time, so a caller and a server in different time zones
        /// see different clock values for the same instant.
        /// </summary>
        [OperationContract]
        List<APIInfo> GetESPGuests(DateTime p1);
        [OperationContract]
        ResExchangeCurrencyInfo GetExchangeCurrencyInfo(int p1);
        [OperationContract]
        string GetExpensesSQL(SdlPastelExport p1);
        [OperationContract]
        string GetExpensesSQL1(int p1, int p2);
        /// <summary>
        /// Both string lists are sent to the server and replaced from the reply. p3 and the three
        /// ints travel one way.
        /// </summary>
        [OperationContract]
        void GetExportedCreditNotes(ref List<string> p1, ref List<string> p2, bool p3, int p4, int p5, int p6);
        [OperationContract]
        void GetExportedDebtorPayments(ref List<string> p1, int p2, int p3, int p4);
        [OperationContract]
        void GetExportedExpenseAllocations(ref List<string> p1, int p2, int p3, int p4);
        [OperationContract]
        void GetExportedPaymentAllocations(ref List<string> p1, int p2, int p3, int p4);
        [OperationContract]
        void GetExportedRetainedCredits(ref List<string> p1, int p2, int p3, int p4);
        [OperationContract]
        void GetExportedSupplierInvoices(ref List<string> p1, int p2, int p3, int p4);
        [OperationContract]
        string GetExportedTaxInvoiceNumber(int p1, int p2);
        [OperationContract]
        void GetExportedTaxInvoices(ref List<string> p1, bool p2, int p3, int p4, int p5);
        [OperationContract]
        decimal GetExtraProductRate(SdhCustomRate p1, int p2);
        [OperationContract]
        int GetFirstVenueProductIDFromConference(int p1);
        [OperationContract]
        DateTime GetForexDate();
        [OperationContract]
        object GetGLAccount(int p1);
        [OperationContract]
        object GetGLAccountDescription(int p1);
        [OperationContract]
        int GetGLCodeID(int p1, int p2, int p3, int p4);
        [OperationContract]
        GOSWebLinkData GetGOSWebLinkData(int p1, int p2, bool p3);
        [OperationContract]
        List<int> GetGroupProducts(int p1);
        [OperationContract]
        List<SdhReservation> GetGroupReservations(int p1);
        [OperationContract]
        List<int> GetGroupTransactionIDs(int p1);
        [OperationContract]
        decimal GetGRVProductBalanceInAllStorageAreas(int p1, string p2);
        [OperationContract]
        List<UnitsInStorageAreaStruct> GetGRVProductUnitsInAllStorageAreas(int p1, string p2, decimal p3);
        [OperationContract]
        string GetGuestDisplayName(int p1);
        [OperationContract]
        AccountingReconStruct GetGuestLedgerReportData(int p1);
        [OperationContract]
        string GetGuestName(int p1);
        [OperationContract]
        SdlImage GetImage(string p1, int p2, int p3);
        /// <summary>
        /// The return type is a nested type of Dashboard, and it is carried as that type's own data
        /// contract.
        /// </summary>
        [OperationContract]
        Dashboard.IncomeAnalysisModel GetIncomeAnalysisDashboardData(int p1, DateTime p2, DateTime p3, bool p4);
        [OperationContract]
        List<string> GetInValidPastelAccounts(int p1, bool p2);
        [OperationContract]
        int GetInvoiceIDOnReservation(int p1, bool p2);
        [OperationContract]
        int GetInvoicePrintCount(int p1);
        [OperationContract]
        int GetInvoiceReservationID(int p1);
        [OperationContract]
        DateTime GetLastClosedAccountingDate();
        [OperationContract]
        List<RateLevyInfo> GetLevies(int p1);
        [OperationContract]
        string GetLeviesSQL(SdlPastelExport p1);
        [OperationContract]
        string GetLeviesSQL1(int p1, int p2);
        [OperationContract]
        List<TaxInfo> GetLevyTaxInfos(int p1);
        /// <summary>
        /// The ten parameterless GetLookup operations all return SdlLookupList, each as its own
        /// operation. An empty request goes out and only the list comes back.
        /// </summary>
        [OperationContract]
        SdlLookupList GetLookupBankAccountTypes();
        [OperationContract]
        SdlLookupList GetLookupCCardTypes();
        [OperationContract]
        SdlLookupList GetLookupEthnicities();
        [OperationContract]
        SdlLookupList GetLookupLanguages();
        [OperationContract]
        SdlLookupList GetLookupPOSRevenueIDs();
        [OperationContract]
        SdlLookupList GetLookupRelationshipTypes();
        [OperationContract]
        SdlLookupList GetLookupReligions();
        [OperationContract]
        SdlLookupList GetLookupStatuses();
        [OperationContract]
        SdlLookupList GetLookupTitles();
        [OperationContract]
        SdlLookupList GetLookupTitlesActive();
        [OperationContract]
        byte[] GetManageByDepartmentReportDayEnd(int p1, int p2, bool p3);
        [OperationContract]
        string GetNextScaleProdID();
        /// <summary>
        /// Wire names are case-sensitive, so the lowercase n in this method name is part of the
        /// action the server must match.
        /// </summary>
        [OperationContract]
        int GetnextValueSequence(string p1);
        [OperationContract]
        List<ResInfo> GetOtherReservations(int p1, bool p2);
        [OperationContract]
        List<OutstandingBalanceReportData> GetOutstandingBalanceReportData(DateTime p1, DateTime p2, int p3);
        [OperationContract]
        string GetPaymentResponsibilityName(int p1);
        [OperationContract]
        string GetPaymentsSQL(SdlPastelExport p1);
        [OperationContract]
        string GetPaymentsSQL1(int p1, int p2);
        /// <summary>
        /// Eleven arguments of mixed types go out, including three shorts. Only the ref generate
        /// object comes back, replaced from the reply.
        /// </summary>
        [OperationContract]
        void GetPerPersonPrice(ref SdhTransactionGenerate p1, int p2, int p3, DateTime p4, int p5, short p6, short p7, short p8, int p9, int p10, bool p11);
        [OperationContract]
        void GetPerUnitPrice(ref SdhTransactionGenerate p1, int p2, int p3, DateTime p4, int p5, int p6, bool p7);
        [OperationContract]
        string GetPOSDirectory();
        [OperationContract]
        int GetPOSProductIDProduct();
        [OperationContract]
        int GetPOSProductType();
        [OperationContract]
        List<SdhPosTab> GetPosTablesWeb(bool p1);
        [OperationContract]
        List<SdhTransaction> GetPosTableTransactionsWeb(int p1);
        [OperationContract]
        decimal GetProductBalance(int p1);
        [OperationContract]
        decimal GetProductBalanceInAllStorageAreas(int p1);
        [OperationContract]
        decimal GetProductBalanceInStorageArea(int p1, int p2);
        /// <summary>
        /// GetProductCurrentCostPrice has two C# overloads. This one keeps the plain wire name, and
        /// the one below goes out as GetProductCurrentCostPrice3.
        /// </summary>
        [OperationContract]
        decimal GetProductCurrentCostPrice(SdhProduct p1);
        /// <summary>
        /// The wire name is GetProductCurrentCostPrice3. The product object in p1 travels one way
        /// in both overloads.
        /// </summary>
        [OperationContract(Name = "GetProductCurrentCostPrice3")]
        decimal GetProductCurrentCostPrice(SdhProduct p1, decimal p2, int p3);
        [OperationContract]
        decimal GetProductLastPrice(int p1);
        [OperationContract]
        decimal GetProductPriceWeb(int p1, int p2);
        [OperationContract]
        int GetProductTaxID(int p1);
        [OperationContract]
        int GetProductTypeTaxIDNumber(int p1);
        [OperationContract]
        List<SdhTransaction> GetProFormaTransactions(int p1, SdhReservation p2, List<SdhTransaction> p3, BillAccount p4, int p5, DateTime p6);
        /// <summary>
        /// Unlike GetProFormaTransactions, this operation takes a leading ref bool that the reply
        /// overwrites. It has seven parameters and is its own wire operation.
        /// </summary>
        [OperationContract]
        List<SdhTransaction> GetProFormaTransactions1(ref bool p1, int p2, SdhReservation p3, List<SdhTransaction> p4, BillAccount p5, int p6, DateTime p7);
        [OperationContract]
        List<SdhTransaction> GetQuoteTransactions(int p1);
        [OperationContract]
        List<int> GetRateNames(int p1, int p2, RateConsts p3, bool p4, bool p5, ShAppTypes p6);
        /// <summary>
        /// This is GetRateNames with a trailing date range, as a separate wire operation.
        /// </summary>
        [OperationContract]
        List<int> GetRateNames1(int p1, int p2, RateConsts p3, bool p4, bool p5, ShAppTypes p6, DateTime p7, DateTime p8);
        [OperationContract]
        RateTypeConsts GetRateType(int p1, int p2, DateTime p3);
        [OperationContract]
        decimal GetRecipeProductQuantity(int p1, int p2, DateTime p3);
        [OperationContract]
        List<int> GetRecipeProducts(int p1, DateTime p2);
        [OperationContract]
        List<ReportInfo> GetReportsList(bool p1);
        [OperationContract]
        List<SdhTransaction> GetReservationGroupTransactions(SdhTransaction p1, int p2, bool p3);
        [OperationContract]
        List<SdhTransaction> GetReservationGroupTransactions1(int p1, bool p2, bool p3);
        [OperationContract]
        int GetReservationProductID(int p1);
        [OperationContract]
        decimal GetReservationRateAmount(ref SdhTransactionGenerate p1, SdhReservation p2);
        [OperationContract]
        List<AvailableProductType> GetReservationsOnAllProducts(DateTime p1, DateTime p2, string p3, string p4, int p5);
        [OperationContract]
        int GetReservationStatusID(int p1);
        [OperationContract]
        List<ReservationProductDetails> GetReservationsUnProcessedProducts(int p1, int p2, int p3);
        [OperationContract]
        List<int> GetReservationTaxIDs(int p1);
        [OperationContract]
        List<int> GetReservationTransactions(int p1);
        [OperationContract]
        List<SdlGLCode> GetRevCentreGLCodes();
        [OperationContract]
        string GetReversalsSQL(SdlPastelExport p1);
        [OperationContract]
        string GetReversalsSQL1(int p1, int p2);
        [OperationContract]
        object GetReverseAccount(int p1);
        [OperationContract]
        List<string> GetSerialPortNames();
        /// <summary>
        /// A System.Version crosses the wire as a serialized framework type, and the caller can
        /// compare it with its own Version values.
        /// </summary>
        [OperationContract]
        Version GetServerVersion();
        [OperationContract]
        void GetSlidingPrice(ref SdhTransactionGenerate p1, int p2, int p3, DateTime p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11);
        [OperationContract]
        List<StockCloseOnHandDetailsStockCloseProduct> GetStockCloseReportData(int p1);
        [OperationContract]
        decimal GetStockOnHandForProductForDate(int p1, int p2, DateTime p3, int p4);
        /// <summary>
        /// The DataContractSerializer cannot serialize a DataTable that has no table name, so the
        /// server must set one for this reply to be written.
        /// </summary>
        [OperationContract]
        DataTable GetStockTakesDataTable(bool p1);
        [OperationContract]
        List<SuspenseDetails> GetSuspenseDetails(int p1);
        [OperationContract]
        List<int> GetTaxIDs(int p1);
        [OperationContract]
        List<TaxInfo> GetTaxInfos(int p1, int p2);
        [OperationContract]
        int GetTELProductID();
        [OperationContract]
        List<SdhTransaction> GetTransactionTax();
        [OperationContract]
        List<DebtorsUnallocatedStruct> GetUnallocatedPaymentsOrExpenses();
        [OperationContract]
        List<bool> GetUserSecurityValues(int p1);
        [OperationContract]
        int GetVenueId();
        [OperationContract]
        List<WebRoomType> GetWebRoomTypes(int p1, int p2);
        [OperationContract]
        List<ComboStruct> GetZapperCurrencies();
        [OperationContract]
        ReturnMessage InitialiseBankSwitch(ref SdhBankSwitch p1);
        /// <summary>
        /// It returns a Criteria, which is the same type SearchInvoices takes as its only argument.
        /// </summary>
        [OperationContract]
        Criteria InitialiseCriteria();
        /// <summary>
        /// An object goes out and the server's version of it comes back into the caller's variable.
        /// Nothing else is returned.
        /// </summary>
        [OperationContract]
        void InitialiseReservation(ref SdhReservation p1);
        [OperationContract]
        void InitialiseTransaction(ref SdhTransaction p1, TransactionTypes p2);
        [OperationContract]
        bool InsertAccountRates(ref SdhAccountRates p1, AccountRatesInfo p2);
        [OperationContract]
        void InsertClass(string p1);
        [OperationContract]
        void InsertInstance(string p1, int p2);
        [OperationContract]
        void Instance_Delete(int p1);
        [OperationContract]
        void Instance_Rename(int p1, string p2);
        [OperationContract]
        bool InvoiceAllHistoryCancellationFees(DateTime p1, int p2);
        [OperationContract]
        bool InvoiceAllHistoryTransactions(DateTime p1, int p2);
        [OperationContract]
        bool IsConferenceReservation(int p1);
        [OperationContract]
        bool IsDatesLockedFromConferences(int p1);
        [OperationContract]
        bool IsDisableCancelRooms(int p1);
        [OperationContract]
        bool IsDisableRemoveFromGroup(int p1);
        [OperationContract]
        int IsGroupBooking(int p1);
        [OperationContract]
        bool IsInvoiced(int p1);
        [OperationContract]
        bool IsLordaliaBpayClient(int p1);
        [OperationContract]
        bool IsNegativeAmount(int p1);
        [OperationContract]
        bool IsPackage(int p1);
        [OperationContract]
        bool IsReservationTransactionInvoiced(SdhReservation p1);
        [OperationContract]
        bool IsRoomLocked(int p1);
        [OperationContract]
        bool IsStockTakeCompleted(int p1);
        [OperationContract]
        void IssueStock(int p1, List<IssueStockStruct> p2, int p3, string p4);
        [OperationContract]
        bool IsUserLoggedOn(int p1, ShAppTypes p2);
        [OperationContract]
        bool IsValidInvoiceDate(DateTime p1);
        /// <summary>
        /// The bool result and the ref string are returned together. The string the caller passes
        /// in is also sent to the server.
        /// </summary>
        [OperationContract]
        bool IsVenueSuspended(ref string p1);
        [OperationContract]
        SdlAccount LoadAccount(int p1);
        /// <summary>
        /// LoadAccount2 and LoadAccount are separate operations. This one fills a ref SdlAccount
        /// and takes three parameters in all, while LoadAccount returns a new SdlAccount from one
        /// int.
        /// </summary>
        [OperationContract]
        void LoadAccount2(ref SdlAccount p1, int p2, bool p3);
        [OperationContract]
        SdlAccountType LoadAccountType();
        [OperationContract]
        SdhAccountRates LoadAllAccountRates(int p1);
        [OperationContract]
        List<AccountsStruct> LoadAllAccounts();
        [OperationContract]
        List<SdlAccountType> LoadAllAccountTypes();
        [OperationContract]
        List<AppSecurityInfo> LoadAllAppSecurities();
        [OperationContract]
        List<SdhBudget> LoadAllBudgets();
        [OperationContract]
        List<SdlCashDenominations> LoadAllCashDemoninations(bool p1);
        [OperationContract]
        List<TimeAndAttendance> LoadAllClockedInUsers(DateTime p1, DateTime p2);
        [OperationContract]
        List<SdlContactText1> LoadAllContactText1s();
        [OperationContract]
        List<SdlContactText2> LoadAllContactText2s();
        [OperationContract]
        List<SdlContactType> LoadAllContactTypes();
        [OperationContract]
        List<SdhCurrency> LoadAllCurrencies();
        [OperationContract]
        List<CurrencyCodes.CurrencyCode> LoadAllCurrencyCodes();
        [OperationContract]
        List<DashboardItem> LoadAllDashboardItems();
        [OperationContract]
        SdhDebtor LoadAllDebtors(int p1, DateTime p2);
        [OperationContract]
        List<Devices.DeviceInfo> LoadAllDevices();
        [OperationContract]
        List<SdlEmployeeGroup> LoadAllEmployeeGroups(bool p1);
        [OperationContract]
        List<SdlExpenseType> LoadAllExpenseTypes();
        [OperationContract]
        List<InvoiceLayoutInfo> LoadAllInvoiceLayouts();
        [OperationContract]
        List<string> LoadAllIssueReasons();
        [OperationContract]
        List<LevyInfo> LoadAllLevies();
        [OperationContract]
        List<SdlMarketCategory> LoadAllMarketCategories();
        [OperationContract]
        List<SdlMealCategory> LoadAllMealCategory();
        [OperationContract]
        SdhMonthRates LoadAllMonthRates1(int p1, int p2, int p3);
        /// <summary>
        /// The list elements are SdlNote, the alias for GarletorNote, so they are carried as that
        /// type's data contract. LoadNote and SaveNote use the same type.
        /// </summary>
        [OperationContract]
        List<SdlNote> LoadAllNotes(int p1, bool p2, bool p3, NoteEntity p4, int p5);
        [OperationContract]
        List<SdlPaymentDevices> LoadAllPaymentDevices();
        [OperationContract]
        List<SdlPaymentType> LoadAllPaymentTypes();
        [OperationContract]
        List<SdlPOSRateRules> LoadAllPOSRateRules(bool p1, string p2);
        [OperationContract]
        List<PredefinedTable> LoadAllPredefinedTables();
        [OperationContract]
        List<SdhProduct> LoadAllProducts();
        [OperationContract]
        List<SdhProductStatus> LoadAllProductStatuses();
        [OperationContract]
        List<SdhProductType> LoadAllProductTypes1();
        [OperationContract]
        List<ProductVolume> LoadAllProductVolumes();
        [OperationContract]
        List<SdhRateName> LoadAllRateNames();
        [OperationContract]
        List<SdlReferal> LoadAllReferals1();
        [OperationContract]
        List<SdlReservationReason> LoadAllReservationReasons();
        [OperationContract]
        List<SdlReservationStatus> LoadAllReservationStatuses();
        [OperationContract]
        List<SdlReservationTextThree> LoadAllReservationText3s();
        [OperationContract]
        List<SdlReservationType> LoadAllResTypes();
        [OperationContract]
        List<SellingOptions> LoadAllSellingOptions();
        [OperationContract]
        List<StockTakeSchedule> LoadAllStockTakeSchedules();
        [OperationContract]
        List<StorageArea> LoadAllStorageAreas();
        [OperationContract]
        List<SubCategory> LoadAllSubCategories();
        [OperationContract]
        List<TaxInfo> LoadAllTaxes();
        [OperationContract]
        List<SdlUser> LoadAllUsers();
        [OperationContract]
        SdlAttachment LoadAttachment(int p1);
        /// <summary>
        /// The sequence is enumerated in full on the server while the reply is serialized. The
        /// caller receives an already materialized collection, not a deferred query.
        /// </summary>
        [OperationContract]
        IEnumerable<SdlAttachment> LoadAttachments(int p1, int p2, int p3);
        [OperationContract]
        AutoCancelReservations LoadAutoCancelReservationsData();
        [OperationContract]
        List<AutomateEntry> LoadAutomateEntries();
        [OperationContract]
        SdhBankSwitch LoadBankSwitch();
        /// <summary>
        /// The argument and result types are nested in CashupManagement. LoadSummarizedCashUps
        /// takes and returns the same two types.
        /// </summary>
        [OperationContract]
        List<CashupManagement.CashupManagementUsers> LoadCashUpManagement(CashupManagement.CashUpManagementData p1);
        [OperationContract]
        List<UserCashupPayments> LoadCashupManagementPayments(List<int> p1);
        [OperationContract]
        SdlConferenceType LoadConferenceType();
        [OperationContract]
        SdlConferenceTypes LoadConferenceTypes();
        /// <summary>
        /// LoadTransactionLayout and LoadTransactionLayoutForPDF take the same five parameters as
        /// this operation. They differ from it in wire name and in returning SdhTransactionLayout
        /// instead of ConfTransactionLayout.
        /// </summary>
        [OperationContract]
        ConfTransactionLayout LoadConfTransactionLayout(TransactionViewConsts p1, SdhReservation p2, List<SdhTransaction> p3, HTMLDocType p4, bool p5);
        [OperationContract]
        SdlContact LoadContact(int p1);
        [OperationContract]
        SdlContactType LoadContactType();
        [OperationContract]
        SdlCountries LoadCountries();
        [OperationContract]
        SdlCountry LoadCountry(int p1, string p2, int p3, string p4, bool p5);
        [OperationContract]
        SdhCreditNote LoadCreditNote();
        [OperationContract]
        SdhCurrency LoadCurrency();
        [OperationContract]
        SdhCustomRate LoadCustomRates(int p1);
        [OperationContract]
        SdlDBScripts LoadDBScripts();
        [OperationContract]
        List<DebtorInvoice> LoadDebtorInvoices1(int p1, int p2, DateTime p3);
        [OperationContract]
        SdlDisplayValue LoadDisplayValues(int p1, string p2);
        [OperationContract]
        SdlDivision LoadDivision();
        [OperationContract]
        SdlEmployeeGroup LoadEmployeeGroup(int p1);
        [OperationContract]
        SdlExpenseType LoadExpenseType();
        [OperationContract]
        List<SdlImage> LoadGalleryImages();
        [OperationContract]
        SdlGLCode LoadGLCode1();
        [OperationContract]
        List<SdlGLCode> LoadGLCodes();
        [OperationContract]
        List<DetailsStruct> LoadGoodsReceivedDetails(List<string> p1);
        [OperationContract]
        GoodsReceived.GoodsReceivedHeader LoadGoodsReceivedHeader();
        [OperationContract]
        void LoadGuestDebtorDetailsForReservation(int p1, int p2, int p3, ref ReservationAllocateDetails p4);
        [OperationContract]
        List<SdhHTMLDoc> LoadHTMLDocs(bool p1);
        [OperationContract]
        SdlImage LoadImage(int p1);
        /// <summary>
        /// The profileInstance list is sent by ref and replaced from the reply. LoadProfileClasses
        /// handles its profileClass list the same way.
        /// </summary>
        [OperationContract]
        void LoadInstances(int p1, ref List<SdlProfiles.profileInstance> p2);
        [OperationContract]
        void LoadInstanceValues(int p1, ref List<int> p2);
        [OperationContract]
        SdlInterfaces LoadInterfaces();
        [OperationContract]
        SdhInvoice LoadInvoice();
        [OperationContract]
        void LoadInvoice1(ref SdhInvoice p1, int p2);
        [OperationContract]
        SdhInvoiceLayout LoadInvoiceLayout();
        [OperationContract]
        ReturnMessage LoadMerchantDetails(ref SdhBankSwitch p1);
        [OperationContract]
        SdlModifierRules LoadModifierRule(int p1);
        [OperationContract]
        List<SdlModifierRules> LoadModifierRules();
        /// <summary>
        /// The month rates object is replaced from the reply, and a bool result comes back with it.
        /// SaveMonthRates takes the same type by ref.
        /// </summary>
        [OperationContract]
        bool LoadMonthRates(ref SdhMonthRates p1, int p2, int p3, int p4);
        [OperationContract]
        SdlNote LoadNote(int p1);
        [OperationContract]
        SdlPastelExport LoadPastelExport(int p1, DateTime p2, bool p3);
        [OperationContract]
        SdlPaymentType LoadPaymentType();
        [OperationContract]
        SdlPOSRateRules LoadPOSRateRule(int p1);
        [OperationContract]
        List<SdlPOSRateRules> LoadPOSRateRules();
        /// <summary>
        /// LoadPosTab1 fills a ref SdhPosTab, while LoadPosTab2 returns a new one from an id. They
        /// are two operations over the same type.
        /// </summary>
        [OperationContract]
        void LoadPosTab1(ref SdhPosTab p1, int p2);
        [OperationContract]
        SdhPosTab LoadPosTab2(int p1);
        /// <summary>
        /// LoadProduct, LoadProduct1 and LoadProduct2 take one, two and no ints respectively, and
        /// each returns an SdhProduct. Each has its own wire name.
        /// </summary>
        [OperationContract]
        SdhProduct LoadProduct(int p1);
        [OperationContract]
        SdhProduct LoadProduct1(int p1, int p2);
        [OperationContract]
        SdhProduct LoadProduct2();
        [OperationContract]
        List<SdlModifierRules> LoadProductModifierRules(int p1, bool p2);
        [OperationContract]
        SdhProductStatus LoadProductStatus();
        [OperationContract]
        SdhProductType LoadProductType();
        [OperationContract]
        void LoadProfileClasses(ref List<SdlProfiles.profileClass> p1);
        [OperationContract]
        SdhQuote LoadQuote(int p1, ShAppTypes p2);
        [OperationContract]
        SdhRateName LoadRateName();
        [OperationContract]
        RecipeStruct LoadRecipe(int p1, DateTime p2);
        [OperationContract]
        List<SdhProduct> LoadRecipeProductsContainingProduct(int p1, DateTime p2);
        [OperationContract]
        List<RecipeStruct> LoadRecipes(bool p1, DateTime p2);
        [OperationContract]
        SdlReportFavorites LoadReportFavourites(int p1);
        [OperationContract]
        SdhReservation LoadReservation();
        [OperationContract]
        SdhReservation LoadReservation1(int p1);
        /// <summary>
        /// This returns a bool and also replaces the ref reservation. LoadReservation and
        /// LoadReservation1 instead return the reservation directly.
        /// </summary>
        [OperationContract]
        bool LoadReservation3(ref SdhReservation p1, int p2);
        [OperationContract]
        SdlReservationReason LoadReservationReason();
        [OperationContract]
        SdlReservationReasons LoadReservationReasons();
        [OperationContract]
        SdlReservationType LoadReservationType();
        [OperationContract]
        List<RoomStatusStruct> LoadRoomStatuses();
        [OperationContract]
        int LoadScripts(ref SdlDBScripts p1);
        [OperationContract]
        List<StockPlannerProduct> LoadStockPlannerProducts(string p1);
        [OperationContract]
        StorageArea LoadStorageArea();
        [OperationContract]
        SubCategory LoadSubCategory();
        [OperationContract]
        SdhTerminal LoadTerminal(int p1);
        /// <summary>
        /// LoadTransaction has two C# overloads. This one, which takes a TransactionTypes value and
        /// returns a transaction, keeps the plain wire name.
        /// </summary>
        [OperationContract]
        SdhTransaction LoadTransaction(TransactionTypes p1);
        /// <summary>
        /// This overload goes out as LoadTransaction2. It has the same parameter list as
        /// LoadTransaction1 below, but returns nothing, while LoadTransaction1 returns a bool. The
        /// two are separate operations on the server.
        /// </summary>
        [OperationContract(Name = "LoadTransaction2")]
        void LoadTransaction(ref SdhTransaction p1, int p2);
        [OperationContract]
        bool LoadTransaction1(ref SdhTransaction p1, int p2);
        [OperationContract]
        SdhTransactionGenerate LoadTransactionGenerate(string p1);
        [OperationContract]
        SdhTransactionGenerate LoadTransactionGenerate1(bool p1);
        [OperationContract]
        SdhTransactionLayout LoadTransactionLayout(TransactionViewConsts p1, SdhReservation p2, List<SdhTransaction> p3, HTMLDocType p4, bool p5);
        [OperationContract]
        SdhTransactionLayout LoadTransactionLayoutForPDF(TransactionViewConsts p1, SdhReservation p2, List<SdhTransaction> p3, HTMLDocType p4, bool p5);
        /// <summary>
        /// The SdhTransaction argument travels one way. The result is a new list of transactions
        /// built from the reply.
        /// </summary>
        [OperationContract]
        List<SdhTransaction> LoadTransactions(SdhTransaction p1, string p2);
        [OperationContract]
        SdlUser LoadUser(int p1);
        [OperationContract]
        List<UserCashupPayments> LoadUserCashPayments(int p1, bool p2);
        [OperationContract]
        List<CashupManagement.ManagementUsersData> LoadPerUserCashUp(int p1, string p2, DateTime p3, List<int> p4);
        [OperationContract]
        List<CashupManagement.CashupManagementUsers> LoadSummarizedCashUps(CashupManagement.CashUpManagementData p1);
        [OperationContract]
        List<CashupManagement.ManagementUsersData> LoadSummarizedUserCashUps(int p1, string p2, DateTime p3, DateTime p4, List<int> p5);
        [OperationContract]
        void LogIn(int p1, ShAppTypes p2);
        [OperationContract]
        int MakeCopyTransaction(int p1, int p2);
        [OperationContract]
        bool MayDeactivateProduct(ref SdhProduct p1);
        [OperationContract]
        bool MayDeactivateProductStatus(int p1);
        [OperationContract]
        bool MayExecuteApp(int p1);
        [OperationContract]
        void MoveInvoice(int p1, int p2);
        /// <summary>
        /// Three values travel by ref here: two strings and the reservation. They are replaced
        /// together with the bool result when the reply arrives.
        /// </summary>
        [OperationContract]
        bool MoveReservationTo(ref string p1, ref string p2, ref SdhReservation p3, int p4, bool p5, bool p6, int p7);
        /// <summary>
        /// This has the same ref trio as MoveReservationTo, plus a date range and three more flags.
        /// It has ten parameters in all and is a separate wire operation.
        /// </summary>
        [OperationContract]
        bool MoveReservationToWithDates(ref string p1, ref string p2, ref SdhReservation p3, DateTime p4, DateTime p5, int p6, bool p7, bool p8, int p9, bool p10);
        [OperationContract]
        bool MustPerformDayEnd();
        [OperationContract]
        bool MustRefundReservation(int p1, bool p2);
        [OperationContract]
        bool NoteExist(int p1, NoteEntity p2);
        /// <summary>
        /// This void operation has eleven parameters, including a long and a transaction list. The
        /// caller still waits for the reply even though nothing comes back.
        /// </summary>
        [OperationContract]
        void PosPrintTransDetailDocket(List<SdhTransaction> p1, SdhTerminal p2, string p3, bool p4, string p5, string p6, int p7, long p8, bool p9, int p10, int p11);
        [OperationContract]
        bool PostToPastel(int p1);
        [OperationContract]
        bool PostToSage(ref string p1, int p2);
        [OperationContract]
        bool PostToSummary(ref string p1, AccountingPostData p2);
        [OperationContract]
        bool PrintPosCashUp(SdhTerminal p1, List<string> p2);
        [OperationContract]
        void ProcessCancellation(ProcessCancellationStruct p1);
        [OperationContract]
        bool ProductExistCustomRate(SdhCustomRate p1, int p2);
        [OperationContract]
        bool PutLevies(int p1, List<RateLevyInfo> p2);
        [OperationContract]
        bool PutTaxes(int p1, List<int> p2);
        /// <summary>
        /// The flags travel as a plain list of bools, so each value is identified only by its
        /// position. GetUserSecurityValues returns a list of the same shape.
        /// </summary>
        [OperationContract]
        void PutUserSecurityValues(int p1, List<bool> p2);
        [OperationContract]
        bool RateOnAccount(SdhAccountRates p1, int p2);
        [OperationContract]
        bool RecalcAccountingBalances();
        [OperationContract]
        void ReloadAccount();
        [OperationContract]
        void ReloadInvoiceLayout();
        [OperationContract]
        bool ReloadProducts();
        [OperationContract]
        void ReloadProductTypes();
        [OperationContract]
        bool RemoveAccountRate(ref SdhAccountRates p1, int p2);
        [OperationContract]
        void RemoveDeviceInfo(string p1, int p2);
        [OperationContract]
        void RemoveMonthRate(int p1, int p2, int p3);
        [OperationContract]
        bool RemoveProductFromStockList(int p1, int p2);
        [OperationContract]
        void RemoveProductID(int p1);
        [OperationContract]
        void RemoveProductTypeID(int p1);
        [OperationContract]
        bool RemoveRecipeHeader(int p1);
        [OperationContract]
        void RemoveReport(ref ReportStruct p1, int p2);
        [OperationContract]
        void RemoveReportHeader(ref SdlReportFavorites p1, int p2, int p3);
        [OperationContract]
        void RenameReportHeader(ref SdlReportFavorites p1, int p2, string p3, int p4);
        [OperationContract]
        void ReportToBookingCom(SdhReservation p1, BookingComReportType p2, bool p3);
        [OperationContract]
        void ResendSRSReservations();
        [OperationContract]
        bool ReservationHasInHouseTables(SdhReservation p1);
        [OperationContract]
        void ResetCache();
        [OperationContract]
        void ResetProduct(SdhProduct p1);
        [OperationContract]
        void ResetProductCache();
        [OperationContract]
        List<int> RestoreConference(int p1, int p2);
        /// <summary>
        /// The out bool is not in the request. The reply returns it together with a string result.
        /// </summary>
        [OperationContract]
        string RestoreDatabase(out bool p1, string p2, bool p3);
        [OperationContract]
        bool RetrieveBDCGRPropertyScores(out string p1);
        [OperationContract]
        bool RetrieveBDCGuestReviews(out string p1);
        [OperationContract]
        bool ReverseAccommodation(SdhReservation p1, string p2, int p3);
        [OperationContract]
        void ReverseAccommodation1(ref List<string> p1, SdhReservation p2, string p3, int p4);
        [OperationContract]
        bool ReversePaymentAllocation(int p1, int p2);
        [OperationContract]
        bool SaveAccount(ref SdlAccount p1, int p2);
        [OperationContract]
        bool SaveAccountingExport(DateTime p1, int p2);
        [OperationContract]
        bool SaveAccountRates(ref SdhAccountRates p1);
        /// <summary>
        /// The credit note is replaced from the reply. The other eight arguments, including the int
        /// list p8, travel one way.
        /// </summary>
        [OperationContract]
        void SaveAllCreditNotes(ref SdhCreditNote p1, int p2, int p3, DateTime p4, int p5, int p6, string p7, List<int> p8, int p9);
        [OperationContract]
        void SaveAllGLCodes(ref List<SdlGLCode> p1);
        [OperationContract]
        void SaveAllReportFavorites(ref SdlReportFavorites p1, int p2);
        [OperationContract]
        bool SaveAttachment(ref SdlAttachment p1);
        [OperationContract]
        bool SaveAutoCancelReservationsData(AutoCancelReservations p1);
        [OperationContract]
        bool SaveAutomateEntries(List<AutomateEntry> p1);
        [OperationContract]
        void SaveCashupPayments(int p1, List<UserCashupPayments> p2);
        [OperationContract]
        bool SaveConferenceType(ref SdlConferenceType p1);
        [OperationContract]
        bool SaveContact(ref SdlContact p1, int p2);
        [OperationContract]
        bool SaveCurrency(ref SdhCurrency p1);
        [OperationContract]
        bool SaveCustomRates(ref SdhCustomRate p1);
        [OperationContract]
        Devices.DeviceExecuteInfo SaveDeviceInfo(Devices.DeviceInfo p1);
        [OperationContract]
        bool SaveEmployeeGroup(ref SdlEmployeeGroup p1);
        [OperationContract]
        bool SaveESPGuests(List<APIInfo> p1);
        [OperationContract]
        bool SaveExpenseType(ref SdlExpenseType p1);
        [OperationContract]
        void SaveGL(List<SuspenseDetails> p1, int p2);
        [OperationContract]
        bool SaveGoodsReceivedDetails(List<DetailsStruct> p1);
        [OperationContract]
        void SaveGoodsReceivedHeader(ref GoodsReceived.GoodsReceivedHeader p1, string p2);
        [OperationContract]
        bool SaveGoodsReturnedDetails(List<GoodsReturnDetailsStruct> p1, int p2);
        [OperationContract]
        void SaveImage(ref SdlImage p1);
        [OperationContract]
        void SaveInstanceValues(int p1, List<int> p2, List<int> p3);
        /// <summary>
        /// SaveInterface has two C# overloads. This one keeps the plain wire name, and the
        /// six-argument form below goes out as SaveInterface6.
        /// </summary>
        [OperationContract]
        bool SaveInterface(ref SdhTransaction p1, int p2, int p3, int p4);
        /// <summary>
        /// The wire name is SaveInterface6. The nine-argument SaveInterface1 below is a separate
        /// method name, so the two do not clash.
        /// </summary>
        [OperationContract(Name = "SaveInterface6")]
        bool SaveInterface(ref SdhTransaction p1, int p2, int p3, int p4, int p5, bool p6);
        [OperationContract]
        bool SaveInterface1(ref SdhTransaction p1, int p2, int p3, int p4, int p5, int p6, int p7, bool p8, int p9);
        [OperationContract]
        void SaveInterfaces(ref SdlInterfaces p1, int p2, bool p3);
        [OperationContract]
        bool SaveInvoice(ref SdhInvoice p1, ref string p2, int p3);
        [OperationContract]
        void SaveInvoiceLayout();
        [OperationContract]
        bool SaveModifierRule(ref SdlModifierRules p1, int p2);
        [OperationContract]
        void SaveMonthRates(ref SdhMonthRates p1, bool p2, int p3);
        /// <summary>
        /// The transaction is replaced from the reply along with the bool result. The six other
        /// arguments travel one way.
        /// </summary>
        [OperationContract]
        bool SaveNewTransaction(ref SdhTransaction p1, int p2, int p3, int p4, int p5, bool p6, int p7);
        [OperationContract]
        bool SaveNote(ref SdlNote p1, int p2);
        [OperationContract]
        bool SavePaymentAllocation(int p1, int p2, decimal p3, DateTime p4);
        [OperationContract]
        bool SavePaymentType(ref SdlPaymentType p1);
        [OperationContract]
        bool SavePOSRateRule(ref SdlPOSRateRules p1, int p2);
        [OperationContract]
        bool SaveProduct(ref SdhProduct p1);
        [OperationContract]
        void SaveProductStatus(ref SdhProductStatus p1);
        [OperationContract]
        bool SaveProductType(ref SdhProductType p1);
        [OperationContract]
        bool SaveQuote(ref SdhQuote p1);
        [OperationContract]
        bool SaveRateName(ref SdhRateName p1);
        [OperationContract]
        void SaveRecipe(RecipeStruct p1);
        [OperationContract]
        bool SaveReservation(ref SdhReservation p1, int p2);
        [OperationContract]
        void SaveReservationDepositValues(ReservationDepositValues p1);
        [OperationContract]
        bool SaveReservationReason(ref SdlReservationReason p1);
        [OperationContract]
        bool SaveReservationTaxes(int p1, List<int> p2);
        [OperationContract]
        bool SaveReservationTransaction(ref SdhTransaction p1, int p2);
        [OperationContract]
        bool SaveReservationType(ref SdlReservationType p1);
        [OperationContract]
        bool SaveStockTakeSchedule(StockTakeSchedule p1);
        [OperationContract]
        void SaveStockLoss(int p1, int p2, int p3, int p4, int p5, decimal p6, string p7);
        [OperationContract]
        void SaveStockTakeList(int p1, int p2, int p3);
        [OperationContract]
        bool SaveStockTakeRecording(int p1, int p2, int p3, DateTime p4, decimal p5, int p6);
        [OperationContract]
        bool SaveStorageArea(ref StorageArea p1);
        [OperationContract]
        bool SaveSubCategory(ref SubCategory p1);
        [OperationContract]
        bool SaveTerminal(ref SdhTerminal p1);
        [OperationContract]
        bool SaveUser(ref SdlUser p1);
        /// <summary>
        /// SaveUserTimeAndAttendance has two C# overloads with different return types. This void
        /// one keeps the plain wire name.
        /// </summary>
        [OperationContract]
        void SaveUserTimeAndAttendance(TimeAndAttendance p1);
        /// <summary>
        /// This overload goes out as SaveUserTimeAndAttendance2 and adds a bool argument and a bool
        /// result.
        /// </summary>
        [OperationContract(Name = "SaveUserTimeAndAttendance2")]
        bool SaveUserTimeAndAttendance(TimeAndAttendance p1, bool p2);
        [OperationContract]
        bool SaveVenueInfo(ref SdlVenueInfo p1);
        [OperationContract]
        List<SdhInvoice> SearchCasualInvoices(DateTime p1, DateTime p2);
        [OperationContract]
        List<APIInfo> SearchESPGuests(APIInfo p1);
        [OperationContract]
        List<SdhInvoice> SearchInvoices(Criteria p1);
        [OperationContract]
        ReturnMessage SendConfirmation(ref SdhBankSwitch p1);
        /// <summary>
        /// The argument type is nested two levels deep under LANREVO. The ref string p1 comes back
        /// alongside the bool result.
        /// </summary>
        [OperationContract]
        bool SendGOANotification(ref string p1, LANREVO.GuestOnlineAccount.GuestsStruct p2, bool p3, int p4, bool p5);
        [OperationContract]
        ReturnMessage SendManualTransaction(ref SdhBankSwitch p1, int p2, decimal p3, string p4, string p5, string p6);
        [OperationContract]
        ReturnMessage SendTransaction(ref SdhBankSwitch p1, int p2, decimal p3);
        [OperationContract]
        void SetConfirmationDocumentSent(int p1);
        /// <summary>
        /// SetDataSet1 returns an int, while SetDataSet2 and SetDataSetStoredProcedure1 return
        /// nothing. They are three separate operations.
        /// </summary>
        [OperationContract]
        int SetDataSet1(string p1);
        [OperationContract]
        void SetDataSet2(string p1, List<DBParam> p2);
        [OperationContract]
        void SetDataSetStoredProcedure1(string p1);
        [OperationContract]
        void SetWebChecked(int p1);
        /// <summary>
        /// Both the ref p1 and the returned product are deserialized separately from the reply, so
        /// they are two distinct objects, even if the server returns the very object it received.
        /// </summary>
        [OperationContract]
        SdhProduct ShallowCloseProduct(ref SdhProduct p1);
        [OperationContract]
        bool ShareContactDataBase();
        [OperationContract]
        ReturnMessage SignOff(ref SdhBankSwitch p1, bool p2);
        [OperationContract]
        string SQLStringTables(string p1, string p2, string p3, bool p4);
        [OperationContract]
        bool StockTakeVarianceUpdateStock(UpdateStockVairanceData p1);
        [OperationContract]
        bool StorageAreaHasStock(int p1);
        [OperationContract]
        bool SyncDatabaseInfo();
        /// <summary>
        /// This returns a Column list for the table named by the one string argument.
        /// </summary>
        [OperationContract]
        List<Column> TableColumns(string p1);
        [OperationContract]
        bool TransactionInvoicedOnBillAccount(int p1, int p2, int p3);
        [OperationContract]
        ReturnMessage TransactionResponse(ref SdhBankSwitch p1);
        [OperationContract]
        void TransferTransactions(int p1, int p2, int p3);
        [OperationContract]
        bool TransferTransactionToPOS(List<int> p1, int p2, int p3);
        /// <summary>
        /// The reply returns the out string with the bool. Only the DateTime is sent.
        /// </summary>
        [OperationContract]
        bool UnallocatedPaymentsOrExpensesExist(out string p1, DateTime p2);
        [OperationContract]
        void UpdateAccountID(ref SdhTransaction p1, int p2, int p3);
        [OperationContract]
        void UpdateBalances(int p1);
        [OperationContract]
        void UpdateContactRemarks(SdlContact p1, string p2);
        [OperationContract]
        void UpdateCRSActive(ref SdlVenueInfo p1, bool p2);
        [OperationContract]
        void UpdateCRSAddress(ref SdlVenueInfo p1, string p2);
        [OperationContract]
        void UpdateCRSTimer(ref SdlVenueInfo p1, int p2);
        [OperationContract]
        bool UpdateDateExported(ReportAccountingType p1, int p2);
        [OperationContract]
        void UpdateDayEndID(int p1, bool p2, DateTime p3, int p4, bool p5);
        [OperationContract]
        bool UpdateGLMapping(out string p1, int p2);
        [OperationContract]
        void UpdateGoodsOnHandForPosOrders();
        /// <summary>
        /// The first argument's type is nested inside SdhTransaction and is carried under that
        /// nested type's contract.
        /// </summary>
        [OperationContract]
        void UpdateID(SdhTransaction.UpdateType p1, int p2, int p3, int p4);
        [OperationContract]
        void UpdateInvoice(ref SdhInvoice p1);
        [OperationContract]
        void UpdateMonthEndID(int p1, DateTime p2, SdlUser p3);
        [OperationContract]
        bool UpdateOrderTotals(string p1, double p2, double p3);
        /// <summary>
        /// This takes and returns LANREVO.SdlProduct. The argument travels by value, so the caller
        /// must use the returned product to see what the server changed.
        /// </summary>
        [OperationContract]
        LANREVO.SdlProduct UpdateProduct(LANREVO.SdlProduct p1);
        [OperationContract]
        void UpdateProductMonthRate(int p1, int p2, int p3, int p4, decimal p5);
        [OperationContract]
        bool UpdatePurchaseOrderSupplierRef(string p1, string p2);
        // the desktop forms' (WelroVex) purchase orders: the server's GarletorPurchaseOrderHeader.Save(p2 = old order
        // number), PurchaseOrderDetails.Save, GarletorPurchaseOrderHeader.GetExistingPurchaseOrderInfo and
        // PurchaseOrderDetails.GetExistingPurchaseOrderTableInfo
        [OperationContract]
        bool SavePurchaseOrderHeader(ref GarletorPurchaseOrderHeader p1, string p2);
        /// <summary>
        /// The details list travels one way, and only the bool comes back.
        /// </summary>
        [OperationContract]
        bool SavePurchaseOrderDetails(List<PurchaseOrderDetailsStruct> p1);
        /// <summary>
        /// The string identifies the order and is sent along with the bool flag. The result is a
        /// single PurchaseOrderInfo.
        /// </summary>
        [OperationContract]
        PurchaseOrderInfo GetExistingPurchaseOrderInfo(string p1, bool p2);
        /// <summary>
        /// Three arguments go out, including a decimal. The reply is a list of
        /// PurchaseOrderTableInfo entries.
        /// </summary>
        [OperationContract]
        List<PurchaseOrderTableInfo> GetExistingPurchaseOrderTableInfo(string p1, bool p2, decimal p3);
        // the desktop forms' (WelroVex) check-out check: BelraBex.AllowCheckOut.GetAllowCheckOutMsg(p1 reservation or group id, p2 entire group, p3 conference)
        [OperationContract]
        ResponseStruct GetAllowCheckOutMsg(int p1, bool p2, bool p3);
        // the desktop forms' (WelroVex) goods received: BelraBex.GoodsReceived.GoodsReceivedHeader.GetGRVHeaderDetails(p1 order number, p2 copy)
        // and GoodsOnHand.Save(p1 old number of units, p2)
        [OperationContract]
        GoodsReceived.GoodsReceivedHeader GetGRVHeaderDetails(string p1, bool p2);
        /// <summary>
        /// The GoodsOnHand list travels one way, so the caller's list is left as it was.
        /// </summary>
        [OperationContract]
        bool SaveGoodsOnHand(int p1, List<GoodsOnHand> p2);
        // the desktop forms' (WelroVex) stock transfer: GoodsOnHand.SaveStockTransferInfoList(p1, p2 to storage area, p3 effective date, p4 user)
        [OperationContract]
        string SaveStockTransferInfoList(List<StockTransferInfo> p1, int p2, DateTime p3, int p4);
        /// <summary>
        /// The decimal cost crosses the wire exactly, without any conversion to floating point.
        /// </summary>
        [OperationContract]
        void UpdateRecipeCost(int p1, decimal p2);
        [OperationContract]
        void UpdateReconBalances(int p1, string p2, decimal p3);
        /// <summary>
        /// The reservation is replaced from the reply, and the bool result arrives with it. The
        /// decimal p3 is sent exactly.
        /// </summary>
        [OperationContract]
        bool UpdateReservationExchangeRate(ref SdhReservation p1, bool p2, decimal p3);
        [OperationContract]
        void UpdateReservationID(ref SdhTransaction p1, int p2, int p3, int p4);
        [OperationContract]
        void UpdateStockOnHand(int p1, int p2, decimal p3, bool p4, int p5, int p6, string p7);
        /// <summary>
        /// The venue info comes back twice, as the ref p1 and as the result. These are two separate
        /// deserialized objects.
        /// </summary>
        [OperationContract]
        SdlVenueInfo UpdateVenueInfo(ref SdlVenueInfo p1);
        [OperationContract]
        void UpdateVenueSupport(ref SdlVenueInfo p1, string p2);
        /// <summary>
        /// The image bytes go in the request, so their size counts against the server's received
        /// message and array length limits.
        /// </summary>
        [OperationContract]
        int UploadImageToCRS(int p1, int p2, int p3, int p4, SdlConstants.ImageSendType p5, byte[] p6);
        /// <summary>
        /// WebRoomType is the element type that GetWebRoomTypes returns. Here one such value is
        /// sent, and an out string comes back with the bool.
        /// </summary>
        [OperationContract]
        bool UploadRoomTypeInfo(out string p1, WebRoomType p2, int p3);
        [OperationContract]
        bool ValidateAccountData(ref string p1);
        [OperationContract]
        bool ValidateGLCodes(ref string p1, int p2, int p3);
        /// <summary>
        /// The invoice goes out by value, so any change the server makes to it is not seen by the
        /// caller.
        /// </summary>
        [OperationContract]
        bool VoidInvoice(SdhInvoice p1, int p2, string p3, int p4, bool p5);
        /// <summary>
        /// The exception is serialized through its ISerializable data. If the runtime type is a
        /// derived type, the receiving side must be able to deserialize that type, or the call
        /// fails.
        /// </summary>
        [OperationContract]
        void WriteLog(Exception p1);
    }
}
