/*
 * Declares the row, label and printing-data shapes for day-end and accounting reports (deposit,
 * guest and debtor ledgers, summary export, trial balance), plus a few static query helpers.
 * AccountingSummaryDeposits carries most of the logic. For on-hand deposits it filters the
 * transactions already loaded in the export data in memory. For the other modes it builds a SQL
 * query from a date window made with SQLSetDateNoTimeStr and a close-ID filter from
 * getExportIDString, and then appends a bold total row. GetXeroDepAllocatedAndOutstanding splits a
 * deposit total using a stored per-close figure, and GetDayEndForceDays reads one venue setting;
 * each method that opens a database handler disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;

using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

using SBase;

using Newtonsoft.Json;


namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        #region DayEndModel
        /// <summary>
        /// Every column is held as a string, so numbers and dates must already be formatted when
        /// assigned. Being a struct, a copy read out of a list is independent, and editing it does
        /// not change the list entry.
        /// </summary>
        public struct DayEndDataTableModel
        {
            public string ID { get; set; }
            public string DateClosed { get; set; }
            public string OpeningBalance { get; set; }
            public string totalsales { get; set; }
            public string totalexpenses { get; set; }
            public string totalpayments { get; set; }
            public string dayendtotal { get; set; }
            public string closingbalance { get; set; }
            public string CreatedUser { get; set; }
            public string dateCreated { get; set; }
            public string dateExported { get; set; }
            public string StockClosed { get; set; }
            public string TBOpeningBalance { get; set; }
            public string Revenue { get; set; }
            public string NonRevenue { get; set; }
            public string DepositActivity { get; set; }
            public string TBClosingBalance { get; set; }
        }
        #endregion

        #region DepositLedger

        /// <summary>
        /// Bundles a transaction list with a GL code, one tax pair (int key, double value), several
        /// boolean flags, the close date, the accounting type and the recon and revenue IDs. As a
        /// struct it is copied on assignment, so copies share the same Transactions list object but
        /// not the other fields.
        /// </summary>
        private struct BalanceStruct
        {
            public List<Structs.AccountingTransStruct> Transactions;
            public string GLCode;
            public KeyValuePair<int, double> Tax;
            public bool IsDeposit;
            public bool IsExpense;
            public bool IsLevies;
            public bool OnlyCreditNote;
            public bool ExludeOthers;
            public bool CheckDeposits;
            public DateTime CloseDate;
            public Enums.ReportAccountingType AccountingType;
            public int ReconID;
            public int PosRevenueID;
        }
        /// <summary>
        /// Rows and Labels are public fields while ErrorMessage is a property. A default instance
        /// has Rows null, so the list must be created before rows are added.
        /// </summary>
        public struct DepositLedgerModel
        {
            public List<DepositLedgerRow> Rows;
            public DepositLedgerLabel Labels;
            public string ErrorMessage { get; set; }
        }

        public struct DepositLedgerLabel
        {
            public string DpLabel { get; set; }
            public string Date { get; set; }
        }

        /// <summary>
        /// Amounts are kept as display strings, with the opening balance in its own DR/CR pair
        /// separate from the movement DR/CR columns.
        /// </summary>
        public struct DepositLedgerRow
        {
            public string DepLedgerLabel { get; set; }
            public string DateLabel { get; set; }
            public string Description { get; set; }
            public string OBHeader { get; set; }
            public TagStruct Tag { get; set; }
            public string Folio { get; set; }
            public string EffectiveDate { get; set; }
            public string CaptureDate { get; set; }
            public string DepositLedgerOpeningDR { get; set; }
            public string DepositLedgerOpeningCR { get; set; }
            public string DR { get; set; }
            public string CR { get; set; }

            /// <summary>
            /// An unset row reports charges, because that is the first tranType member and so the
            /// enum's zero value.
            /// </summary>
            public tranType TransTypeID { get; set; }
            public bool FontBold { get; set; }
            public string SubRowDropDownName { get; set; }
        }

        /// <summary>
        /// SubItemData is a list of row lists, one inner list per group of sub-rows. Nothing in
        /// this type links an inner list to a particular row of itemData.
        /// </summary>
        public struct DepositLedgerPrintingData
        {
            public DepositLedgerModel itemData;
            public List<List<DepositLedgerRow>> SubItemData;
        }
        #endregion

        #region GuestLedger
        /// <summary>
        /// Labels is a struct exposed through a property, so assigning a member through it
        /// (model.Labels.Date = ...) does not compile. Assign a whole new GuestLedgerLabel instead.
        /// Rows.Add works because the list itself is a reference.
        /// </summary>
        public struct GuestLedgerModel
        {
            public List<GuestLedgerRow> Rows { get; set; }
            public GuestLedgerLabel Labels { get; set; }
            public string ErrorMessage { get; set; }
        }

        public struct GuestLedgerLabel
        {
            public string GuestLabel { get; set; }
            public string Date { get; set; }
        }

        /// <summary>
        /// Uses explicit backing fields for each property; it behaves exactly like auto-properties.
        /// As a struct, rows taken from a list must be written back after changes.
        /// </summary>
        public struct GuestLedgerRow
        {

            private string _Description;
            private string _Header;
            private TagStruct _Tag;
            private string _Folio;
            private string _EffectiveDate;
            /// <summary>
            /// CaptureDate is a plain public field rather than a property. Reflection or binding
            /// code that enumerates only properties does not see it.
            /// </summary>
            public string CaptureDate;
            private string _DR;
            private string _CR;
            private tranType _TransTypeID;

            private int _RowNumber;
            private int _LoopRows;
            private bool _FontBold;
            private string _SubRowDropDownName;

            public string Description
            {
                get { return _Description; }
                set { _Description = value; }
            }

            public string Header
            {
                get { return _Header; }
                set { _Header = value; }
            }
            public TagStruct Tag
            {
                get { return _Tag; }
                set { _Tag = value; }
            }

            public string Folio
            {
                get { return _Folio; }
                set { _Folio = value; }
            }

            public string EffectiveDate
            {
                get { return _EffectiveDate; }
                set { _EffectiveDate = value; }
            }

            public string DR
            {
                get { return _DR; }
                set { _DR = value; }
            }

            public string CR
            {
                get { return _CR; }
                set { _CR = value; }
            }

            public tranType TransTypeID
            {
                get { return _TransTypeID; }
                set { _TransTypeID = value; }
            }

            public int RowNumber
            {
                get { return _RowNumber; }
                set { _RowNumber = value; }
            }

            public int LoopRows
            {
                get { return _LoopRows; }
                set { _LoopRows = value; }
            }

            public bool FontBold
            {
                get { return _FontBold; }
                set { _FontBold = value; }
            }

            public string SubRowDropDownName
            {
                get { return _SubRowDropDownName; }
                set { _SubRowDropDownName = value; }
            }
        }

        public struct GuestLedgerPrintingData
        {
            public GuestLedgerModel itemData;
            public List<List<GuestLedgerRow>> SubItemData;
        }
        #endregion

        #region DebtorLedger
        public struct DebtorLedgerModel
        {
            public List<DebtorLedgerRow> Rows { get; set; }
            public DebtorLedgerLabel Labels { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// Unlike the guest ledger types, the label and row types here are classes. A copied
        /// DebtorLedgerModel therefore shares the same Labels object, and a default model has
        /// Labels null.
        /// </summary>
        public class DebtorLedgerLabel
        {
            public string GuestLabel { get; set; }
            public string Date { get; set; }
        }

        /// <summary>
        /// Mirrors GuestLedgerRow but as a class. The same row object placed in Rows and in a
        /// SubItemData list is one instance, so an edit through either shows in both.
        /// </summary>
        public class DebtorLedgerRow
        {
            public string Description { get; set; }
            public string Header { get; set; }
            public TagStruct Tag { get; set; }
            public string Folio { get; set; }
            public string EffectiveDate { get; set; }
            public string CaptureDate;
            public string DR { get; set; }
            public string CR { get; set; }
            public tranType TransTypeID { get; set; }
            public int RowNumber { get; set; }
            public int LoopRows { get; set; }
            public bool FontBold { get; set; }
            public string SubRowDropDownName { get; set; }
        }

        public struct DebtorLedgerPrintingData
        {
            public DebtorLedgerModel itemData;
            public List<List<DebtorLedgerRow>> SubItemData;
        }
        public struct DebtorLedgerPrintReportSubItemsModel
        {
            //This is the item of the part that's still collapsed
            public DebtorLedgerRow Item;
            //This is the item that's been expanded
            public List<DebtorLedgerRow> Items;
        }
        #endregion

        #region Accounting Summary Export
        /// <summary>
        /// Carries the source ReportData alongside the formatted rows, labels and numeric totals,
        /// so a consumer can recompute from the raw data.
        /// </summary>
        public struct AccountingSummaryExportModel
        {
            public List<AccountingSummaryExportRow> Rows { get; set; }
            public AccountingSummaryExportLabel Labels { get; set; }
            public AccountingSummaryExportTotals Totals { get; set; }
            public Structs.AccountingExportStruct ReportData { get; set; }
        }

        public struct AccountingSummaryExportParams
        {
            public Structs.AccountingExportStruct ReportData { get; set; }
            public Enums.ReportAccountingType AccountingType { get; set; }
        }

        /// <summary>
        /// Marked for Json and binary serialization. SubRows nests rows of the same type to any
        /// depth, and Newtonsoft throws on a self-referencing loop by default, so a row must never
        /// appear in its own SubRows chain.
        /// </summary>
        [JsonObject, Serializable]
        public class AccountingSummaryExportRow
        {
            public string Debtor { get; set; }
            public string GLCode { get; set; }
            public string GLDescription { get; set; }
            public string Folio { get; set; }
            public string EffectiveDate { get; set; }
            public string BankDate { get; set; }
            public string CaptureDate { get; set; }
            public string ExclTax { get; set; }
            public string Tax { get; set; }
            public string InclTax { get; set; }
            public string TaxPercentage { get; set; }
            public string TotalCredit { get; set; }
            public TagStruct Tag { get; set; }
            public tranType TransTypeID { get; set; }
            public int RowNumber { get; set; }
            public int LoopRows { get; set; }
            public bool FontBold { get; set; }
            public bool RevCentreHeader { get; set; }
            public string SubRowDropDownName { get; set; }
            public List<AccountingSummaryExportRow> SubRows { get; set; }
        }

        [JsonObject, Serializable]
        public class AccountingSummaryExportLabel
        {
            public string OpenBalanceLabel { get; set; }
            public string CloseBalanceLabel { get; set; }
            public string CloseDateLabel { get; set; }
            public string CloseNoLabel { get; set; }
        }

        /// <summary>
        /// Totals are decimals, unlike the string amounts in the rows, so they can still be summed
        /// or compared after serialization.
        /// </summary>
        [JsonObject, Serializable]
        public class AccountingSummaryExportTotals
        {
            public decimal RevenueTotal { get; set; }
            public decimal DepositsTotal { get; set; }
            public decimal PaymentsTotal { get; set; }
            public decimal PaymentsMadeTotal { get; set; }
            public decimal OtherTotal { get; set; }
        }

        public struct AccountingSummaryExportPrintingData
        {
            public AccountingSummaryExportModel itemData;
        }


        #endregion

        #region Accounting Export Summary Deposits
        /// <summary>
        /// Selects the deposit set AccountingSummaryDeposits returns. OnHand is answered from data
        /// already in memory, while Applied and OnHandAll run a database query and also choose the
        /// close-ID comparison in getExportIDString.
        /// </summary>
        public enum AccountingSummaryDepositsReportType
        {
            Applied,
            OnHand,
            OnHandAll
        }

        /// <summary>
        /// Amount is the display text and AmountNumber the raw decimal. The total row leaves
        /// AmountNumber at 0, so summing AmountNumber over a returned list equals the out total.
        /// </summary>
        public struct AccountingSummaryDepositsModel
        {
            public string Folio;
            public string EffectiveDate;
            public string BankDate;
            public string CaptureDate;
            public string Tag;
            public string PaymentDescription;
            public string GuestName;
            public string CompanyName;
            public string Amount;
            public bool FontBold;
            public decimal AmountNumber;
        }

        /// <summary>
        /// Returns one row per matching deposit followed by a bold total row, and passes the sum
        /// back through total. Any exception is logged and swallowed. The caller then gets the rows
        /// added before the failure, and total covers whatever was summed by then.
        /// </summary>
        public static List<AccountingSummaryDepositsModel> AccountingSummaryDeposits(
            Structs.AccountingExportStruct ReportData,
            AccountingSummaryDepositsReportType pReportType,
            Enums.ReportAccountingType pAccountingType,
            int pReconID,
            out decimal total)
        {
            List<AccountingSummaryDepositsModel> items = new List<AccountingSummaryDepositsModel>();
            // An out parameter must be assigned on every path, so it is zeroed before the try. It
            // stays defined even if the first statement throws.
            total = 0;
            try
            {
                #region Data Checks

                // With no transactions loaded, even the database-backed modes return an empty list
                // and total 0, and no query runs.
                if (ReportData.Transactions != null && ReportData.Transactions.Count > 0)
                {
                    #region Get Deposits
                    //Get Deposits

                    AccountingSummaryDepositsModel deposit;

                    IDatabase dbDep = DatabaseHandler.GetDatabaseHandler(""); //use a different connection so that we can execute multiple readers at the same time

                    try
                    {
                        if (pReportType == AccountingSummaryDepositsReportType.OnHand)
                        {
                            // In-memory path: the loop walks every transaction in ReportData.
                            for (int iD = 0; iD < ReportData.Transactions.Count; iD++)
                            {
                                // For OnHand a payment row (PaymentTypeID > 0) qualifies when it
                                // was banked on or before the close date but becomes effective
                                // after it. Example: close on day 31, banked day 28, effective day
                                // 35 is included; effective day 31 is not. These are full DateTime
                                // comparisons, with time of day included, unlike the day-truncated
                                // SQL path.
                                if ((pReportType == AccountingSummaryDepositsReportType.OnHand &&
                                    ReportData.Transactions[iD].PaymentTypeID > 0 && ReportData.Transactions[iD].EffectiveDate > ReportData.Balances.CloseDate && ReportData.Transactions[iD].BankDate <= ReportData.Balances.CloseDate) ||
                                    (pReportType == AccountingSummaryDepositsReportType.Applied && ReportData.Transactions[iD].PaymentTypeID > 0 && ReportData.Transactions[iD].EffectiveDate <= ReportData.Balances.CloseDate && ReportData.Transactions[iD].BankDate < ReportData.Transactions[iD].EffectiveDate))
                                {
                                    // Accumulated here, before the row is built, so total always
                                    // matches the rows added in this loop.
                                    total += ReportData.Transactions[iD].Amount;
                                    string reservationNo = "";
                                    // A ReservationID of zero or less leaves Folio empty.
                                    if (ReportData.Transactions[iD].ReservationID > 0)
                                    {
                                        reservationNo = ReportData.Transactions[iD].ReservationID.ToString();
                                    }

                                    deposit = new AccountingSummaryDepositsModel();

                                    deposit.Folio = reservationNo;
                                    deposit.Tag = ReportData.Transactions[iD].TransactionID.ToString();
                                    deposit.EffectiveDate = ReportData.Transactions[iD].EffectiveDate.ToShortDateString();
                                    deposit.BankDate = ReportData.Transactions[iD].BankDate.ToShortDateString();
                                    deposit.CaptureDate = ReportData.Transactions[iD].CreatedDate.ToShortDateString();
                                    deposit.PaymentDescription = ReportData.Transactions[iD].Description;
                                    // Only one name is filled: the company when present, otherwise
                                    // the guest; the other field stays null.
                                    if (!string.IsNullOrEmpty(ReportData.Transactions[iD].CompanyName))
                                    {
                                        deposit.CompanyName = ReportData.Transactions[iD].CompanyName;
                                    }
                                    else
                                    {
                                        deposit.GuestName = ReportData.Transactions[iD].GuestName;
                                    }

                                    deposit.Amount = formatStringForDayEnd(ReportData.Transactions[iD].Amount);
                                    deposit.AmountNumber = ReportData.Transactions[iD].Amount;
                                    deposit.FontBold = false;
                                    items.Add(deposit);
                                }
                            }
                        }
                        else
                        {
                            #region SQL Select

                            // Columns are read back by ordinal 0 to 8 below, so any change in
                            // SELECT order must be matched in the reader loop. The account and
                            // contact sub-selects yield NULL when no row matches. The text ends in
                            // "AND " so that the date clause appended next completes the WHERE.
                            string sqlCommand =
                                " SELECT " +
                                "T.ReservationID," +
                                "T.TransactionID," +
                                "T.DateEffective," +
                                "T.BankDate," +
                                "T.DateCreated," +
                                "T.Comments," +
                                "(SELECT ISNULL(A.Name,'') FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A (NOLOCK) WHERE A.AccountID=T.AccountID)," +
                                "(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID=T.ContactID)," +
                                "T.Amount FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) " +
                                "WHERE T.PaymentTypeID IS NOT NULL AND ReservationID IS NOT NULL AND ";

                            //get normal deposit activity
                            if (pReportType == AccountingSummaryDepositsReportType.Applied)
                            {
                                // Applied keeps deposits whose effective day is after @StartDate's
                                // day and on or before @Date's day, so the window is (previous
                                // close, this close]. Example: previous close day 28, close day 31
                                // gives effective days 29 to 31. When @StartDate is NULL there is
                                // no lower bound. The OnHandAll branch instead keeps only
                                // effective days after the close day.
                                sqlCommand +=
                                    "((@StartDate IS NULL) OR ((@StartDate IS NOT NULL) AND " +
                                    "(" + SQLSetDateNoTimeStr("T.DateEffective") + ">" + SQLSetDateNoTimeStr("@StartDate") + "))) AND " +
                                    SQLSetDateNoTimeStr("T.DateEffective") + "<=" + SQLSetDateNoTimeStr("@Date");
                            }
                            else
                            {
                                //get on hand activity
                                sqlCommand += SQLSetDateNoTimeStr("T.DateEffective") + ">" + SQLSetDateNoTimeStr("@Date");
                            }

                            // Each accounting type filters on its own close-ID column. DayEnd and
                            // MonthEnd also drop transactions reversed at or before this close:
                            // with pReconID 50, a reversal ID of 49 or 50 is excluded, while 51 or
                            // NULL is kept. CloseAndPost has no reversal check, and any other type
                            // adds no close filter.
                            switch (pAccountingType)
                            {
                                case Enums.ReportAccountingType.DayEnd:
                                    // For Applied this adds "column < pReconID", and for OnHandAll
                                    // "column <= pReconID", each preceded by an IS NOT NULL test
                                    // on the same column.
                                    sqlCommand += getExportIDString("T.SalesReconID", pReportType, pReconID);
                                    sqlCommand += " AND ((T.Reversed_SalesReconID IS NULL) OR (T.Reversed_SalesReconID > " + pReconID.ToString() + "))";
                                    break;
                                case Enums.ReportAccountingType.MonthEnd:
                                    sqlCommand += getExportIDString("T.MonthEndID", pReportType, pReconID);
                                    sqlCommand += " AND ((T.Reversed_MonthEndID IS NULL) OR (T.Reversed_MonthEndID > " + pReconID.ToString() + "))";
                                    break;
                                case Enums.ReportAccountingType.CloseAndPost:
                                    sqlCommand += getExportIDString("T.Pastel_ExportID", pReportType, pReconID);
                                    break;
                            }

                            #endregion

                            if (pReportType == AccountingSummaryDepositsReportType.Applied)
                            {
                                // A known previous close date is bound directly. .Date strips the
                                // time so both parameters sit at midnight.
                                if (ReportData.Balances.PrevCloseDate > DateTime.MinValue)
                                {
                                    dbDep.CreateCommand(sqlCommand, null);
                                    dbDep.AddParameter("@StartDate", System.Data.DbType.DateTime, ReportData.Balances.PrevCloseDate.Date, System.Data.ParameterDirection.Input);
                                    dbDep.AddParameter("@Date", System.Data.DbType.DateTime, ReportData.Balances.CloseDate.Date, System.Data.ParameterDirection.Input);
                                }
                                else
                                {
                                    // Without a previous close date, the table and column names
                                    // for this accounting type are chosen so the SQL itself can
                                    // look up the last earlier close.
                                    string sqlDateClosed = string.Empty;
                                    string sqlReconID = string.Empty;
                                    string sqlTables = string.Empty;

                                    if (pAccountingType == Enums.ReportAccountingType.DayEnd)
                                    {
                                        sqlReconID = "SalesReconID";
                                        sqlDateClosed = "SalesReconDate";
                                        sqlTables = "SdSalesRecon";
                                    }

                                    if (pAccountingType == Enums.ReportAccountingType.MonthEnd)
                                    {
                                        sqlReconID = "MonthEndID";
                                        sqlDateClosed = "MonthEndDate";
                                        sqlTables = "SdlMonthEnds";
                                    }

                                    if (pAccountingType == Enums.ReportAccountingType.CloseAndPost)
                                    {
                                        sqlReconID = "AccountingExportID";
                                        sqlDateClosed = "DateClosed";
                                        sqlTables = "SdlAccountingExports";
                                    }

                                    //For the 2nd Deposit Ledger that doesn't have an opening balance, we need to go and find the last closedate
                                    sqlCommand = "DECLARE @StartDate AS DATETIME; SET @StartDate = (SELECT TOP 1(" + sqlDateClosed + ") FROM " + sqlTables + " (NOLOCK) WHERE " + sqlReconID + " < " + pReconID.ToString() + " ORDER BY " + sqlReconID + " DESC); " + sqlCommand;
                                    // The DECLARE prepended above makes @StartDate a local
                                    // variable holding the date of the highest-numbered earlier
                                    // close, so only @Date is bound. If no earlier close exists,
                                    // the SELECT yields NULL and the @StartDate IS NULL branch
                                    // drops the lower bound.
                                    dbDep.CreateCommand(sqlCommand, null);
                                    dbDep.AddParameter("@Date", System.Data.DbType.DateTime, ReportData.Balances.CloseDate.Date, System.Data.ParameterDirection.Input);
                                }
                            }
                            else
                            {
                                // OnHandAll uses only @Date, so no @StartDate is declared or
                                // bound.
                                dbDep.CreateCommand(sqlCommand, null);
                                dbDep.AddParameter("@Date", System.Data.DbType.DateTime, ReportData.Balances.CloseDate.Date, System.Data.ParameterDirection.Input);
                            }

                            // Each result row becomes one deposit row. Folio is left empty when
                            // column 0 does not give a positive ID, matching the in-memory path.
                            using (DbDataReader readerDep = dbDep.ExecuteReader())
                            {
                                while (readerDep.Read())
                                {
                                    int folioNum = dbDep.SQLGetId(readerDep, 0);
                                    deposit = new AccountingSummaryDepositsModel();
                                    deposit.Folio = folioNum > 0 ? folioNum.ToString() : "";
                                    deposit.Tag = dbDep.SQLGetId(readerDep, 1).ToString();
                                    deposit.EffectiveDate = dbDep.SQLGetDateTime(readerDep, 2).ToShortDateString();
                                    deposit.BankDate = dbDep.SQLGetDateTime(readerDep, 3).ToShortDateString();
                                    deposit.CaptureDate = dbDep.SQLGetDateTime(readerDep, 4).ToShortDateString();
                                    deposit.PaymentDescription = dbDep.SQLGetString(readerDep, 5);
                                    // The company name is preferred when non-empty, otherwise the
                                    // guest name, the same rule as the in-memory path.
                                    if (!string.IsNullOrEmpty(dbDep.SQLGetString(readerDep, 6)))
                                    {
                                        deposit.CompanyName = dbDep.SQLGetString(readerDep, 6);
                                    }
                                    else
                                    {
                                        deposit.GuestName = dbDep.SQLGetString(readerDep, 7);
                                    }

                                    deposit.Amount = formatStringForDayEnd(dbDep.SQLGetDecimal(readerDep, 8));
                                    deposit.AmountNumber = dbDep.SQLGetDecimal(readerDep, 8);
                                    deposit.FontBold = false;
                                    items.Add(deposit);

                                    // Summed from the same column that fills Amount and
                                    // AmountNumber, so the total row agrees with the listed rows.
                                    total += dbDep.SQLGetDecimal(readerDep, 8);
                                }
                            }
                        }

                        // The total row is appended after either path, even when nothing matched,
                        // in which case it shows a zero total.
                        deposit = new AccountingSummaryDepositsModel();
                        deposit.Folio = "Total";
                        deposit.Tag = "Total Sales";
                        deposit.FontBold = true;
                        deposit.EffectiveDate = string.Empty;
                        deposit.BankDate = string.Empty;
                        deposit.CaptureDate = string.Empty;
                        deposit.PaymentDescription = string.Empty;
                        deposit.CompanyName = string.Empty;
                        deposit.GuestName = string.Empty;
                        deposit.Amount = formatStringForDayEnd(total);
                        items.Add(deposit);
                    }
                    finally
                    {
                        // Runs whether the work succeeded or threw, so the second connection is
                        // always released before the catch logs.
                        if (dbDep != null)
                        {
                            dbDep.Dispose();
                        }
                    }

                    #endregion
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown; callers cannot tell a failed run from a partial
                // list.
                Utils.WriteLog(ex, Utils.LogType.Error);
            }

            return items;
        }

        /// <summary>
        /// AmountAllocated plus AmountOutstanding equals the absolute value of the total passed in.
        /// </summary>
        public struct DepAppliedAndOutstandingStruct
        {
            public decimal AmountAllocated;
            public decimal AmountOutstanding;
        }

        /// <summary>
        /// Returns zeros unless the active venue's AccountingSystem is 2. Otherwise it reads
        /// DepStillToAllocate for the close row matching pReconID in the table for the accounting
        /// type, and reports that value as outstanding and the rest of |pTotal| as allocated.
        /// Example: pTotal -1500 with a stored 400 gives allocated 1100 and outstanding 400. With
        /// no matching row, outstanding is 0 and allocated is |pTotal|.
        /// </summary>
        public static DepAppliedAndOutstandingStruct GetXeroDepAllocatedAndOutstanding(
           Enums.ReportAccountingType pAccountingType,
           int pReconID,
           decimal pTotal)
        {
            DepAppliedAndOutstandingStruct data = new DepAppliedAndOutstandingStruct() { AmountAllocated=0, AmountOutstanding=0 };
            if (SdlCache.ActiveVenue.AccountingSystem != 2)
            {
                return data;
            }

            string sql = "SELECT DepStillToAllocate FROM ";
            switch (pAccountingType)
            {
                case Enums.ReportAccountingType.MonthEnd:
                    sql += "SdlMonthEnds WITH (NOLOCK) WHERE MonthEndID=" + pReconID.ToString();
                    break;
                case Enums.ReportAccountingType.DayEnd:
                    sql += "SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=" + pReconID.ToString();
                    break;
                case Enums.ReportAccountingType.CloseAndPost:
                    sql += "SdlAccountingExports WITH (NOLOCK) WHERE AccountingExportID=" + pReconID.ToString();
                    break;
            }

            decimal totalDepStillToAllocate = 0;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
            {
                db.CreateCommand(sql, null);
                using (DbDataReader r = db.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // The values are summed over the rows read, so a missing row contributes 0
                        // rather than failing.
                        totalDepStillToAllocate += db.SQLGetDecimal(r, 0);
                    }
                }
            }

            // The sign is dropped, so a negative deposit total and a positive one split the same
            // way.
            if (pTotal < 0)
            {
                pTotal = -1 * pTotal;
            }

            data.AmountAllocated = pTotal - totalDepStillToAllocate;
            data.AmountOutstanding = totalDepStillToAllocate;
            return data;
        }

        /// <summary>
        /// Builds a clause appended to an already complete WHERE, hence the leading " AND ".
        /// Example: field T.SalesReconID with ID 50 in Applied gives " AND T.SalesReconID IS NOT
        /// NULL AND T.SalesReconID&lt;50". OnHandAll uses &lt;=. OnHand returns an empty string,
        /// dropping even the IS NOT NULL test.
        /// </summary>
        private static string getExportIDString(
            string pDBField,
            AccountingSummaryDepositsReportType pReportType,
            int pReconID)
        {
            string ret = string.Empty;
            ret += " AND " + pDBField + " IS NOT NULL";
            switch(pReportType)
            {
                case AccountingSummaryDepositsReportType.Applied:
                     ret += " AND " + pDBField + "<" + pReconID.ToString();
                    break;
                case AccountingSummaryDepositsReportType.OnHandAll:
                    ret += " AND " + pDBField + "<=" + pReconID.ToString();
                    break;
                default:
                    return string.Empty;
            }

            return ret;
        }

        #endregion

        #region Trail Balance Export
        /// <summary>
        /// Rows and Labels are properties here, and Reportdata keeps the source export data next to
        /// the rows.
        /// </summary>
        public struct TrailBalanceModel
        {
            public List<TrailBalanceRow> Rows { get; set; }
            public TrailBalanceLabel Labels { get; set; }
            public Structs.AccountingExportStruct Reportdata { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// Mixes public fields with property-wrapped private fields. The debit and credit amounts
        /// are display strings, and Tag carries the identifying data of the source transaction.
        /// </summary>
        public struct TrailBalanceRow
        {
            public string Debtor;
            public string GLCode;
            public string GLDescription;
            public TagStruct Tag;
            public string Folio;
            public string EffectiveDate;
            public string CaptureDate;
            public string BankDate;
            public string ExclTax;
            public string Tax;
            public string InclTax;
            public string TaxPercentage;
            public string TrailBalanceDR;
            public string TrailBalanceCR;
            private tranType _TransTypeID;
            public bool FontBold;
            public tranType TransTypeID
            {
                get { return _TransTypeID; }
                set { _TransTypeID = value; }
            }
            private string _SubRowDropDownName;
            public string SubRowDropDownName
            {
                get { return _SubRowDropDownName; }
                set { _SubRowDropDownName = value; }
            }
            private string _SubRowDropDownGLCode;
            public string SubRowDropDownGLCode
            {
                get { return _SubRowDropDownGLCode; }
                set { _SubRowDropDownGLCode = value; }
            }
        }

        public struct TrailBalanceLabel
        {
            public string Date { get; set; }
            public string CloseNumber { get; set; }
        }

        public struct ExportTrailBalancePrintingData
        {
            public TrailBalanceModel itemData;
            public List<List<TrailBalanceRow>> SubItemData;
        }
        #endregion

        #region QueryHelper

        /// <summary>
        /// A default instance has every flag false and DayEndDate set to DateTime.MinValue.
        /// </summary>
        public struct outputModel
        {
            public bool IncludeAccom;
            public bool doDayEnd;
            public bool DoClosingStock;
            public DateTime DayEndDate;
        }

        /// <summary>
        /// Attached to report rows to keep identifying and classifying data for the transaction
        /// behind a row. isPayment and IsPayment are separate fields, and setting one never changes
        /// the other.
        /// </summary>
        [JsonObject, Serializable]
        public struct TagStruct
        {
            public bool DepositsApplied;
            public bool DepositsReceived;
            public string Description;
            public int ReservationID;
            public int TransactionID;
            public int AccountID;
            public int PaymentTypeID;
            public bool IsExpense;
            public bool IsReversal;
            public bool IsDeposit;
            public bool isPayment;
            public int ReconID;
            public int PosRevenueID;
            public string GLCode;
            public double TaxPercentage;
            public int TaxID;
            public string SupplierName;
            public string Parent;
            public bool IsSalesSection;
            public int InvoiceID;
            public bool IsPaymentMade;
            public bool IsInvoiced;
            public bool IsExpenseSection;
            public bool IsCreditNote;
            public bool ExcludeOthers;
            public bool IsPayment;
            public bool IsReturned;
        }

        /// <summary>
        /// Members take values from 0 in declaration order, so charges is both 0 and the default.
        /// Newtonsoft writes enums as numbers unless configured otherwise, so reordering changes
        /// the serialized values.
        /// </summary>
        public enum tranType
        {
            charges,
            levies,
            payments,
            expenses,
            forex,
            alteredtransactions,
            totalgratuities,
            totalpayments,
            totalalteredtransactions,
            totalsales,
            totalexpenses
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns SQL text, not a value. The argument is inserted verbatim, so pass a column or
        /// parameter name. DATEDIFF counts whole days from day 0 and DATEADD adds them back,
        /// truncating the time to midnight on SQL Server; a value at 14:35 becomes 00:00 of the
        /// same day.
        /// </summary>
        public static string SQLSetDateNoTimeStr(string pDBField)
        {
            return "DATEADD(dd, DATEDIFF(dd, 0, " + pDBField + "), 0)";
        }

        /// <summary>
        /// Returns -1 when no venue row exists. Any failure is rethrown as a new exception with a
        /// fixed message, and the original is kept as InnerException.
        /// </summary>
        public static int GetDayEndForceDays(int pVenueID)
        {
            int ret = -1;
            string sql;
            try
            {
                sql = " SELECT ForceDayEndDays FROM SdVenues WHERE VenueID=" + pVenueID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql, null);
                    using (DbDataReader r = db.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // Only the first row is read, which is enough since the filter is on
                            // VenueID.
                            ret = db.SQLGetId(r, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Force Day-end days", ex);
            }

            return ret;
        }
        #endregion
    }
}
