/*
 * Builds the accounting summary export for a day end or a close-and-post run as one ordered list
 * of printable rows. AccountingSummaryExportPrintReport first fills the header labels from the
 * balances. When there are transactions or GRV invoices, it then walks the revenue centres and
 * builds sales, levy, return, expense and credit-note blocks for each, followed by payment blocks,
 * a CloseAndPost-only Other section with a grand total, and supplier GRV lines. Helpers such as
 * getSalesBalances, getBalances, getPaymentBalances and getGRVBalances total one GL code per tax
 * pair, and formatStringForDayEnd formats every figure. Rows are appended strictly in print order,
 * so moving a block changes the layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        /// <summary>
        /// Returns a model that holds the labels, the ordered rows, the input data and the Totals.
        /// pReconID decides which records count outside CloseAndPost. AccountingType switches
        /// between the CloseAndPost rules and the rules for other modes. pDisplayRevCentres splits
        /// the revenue part per revenue centre, with headings and per-centre totals. With no
        /// transactions and no GRV invoices, the model carries only labels, an empty row list and a
        /// Totals object whose fields were never assigned.
        /// </summary>
        public static AccountingSummaryExportModel AccountingSummaryExportPrintReport(Structs.AccountingExportStruct ReportData,
            int pReconID, Enums.ReportAccountingType AccountingType, bool pDisplayRevCentres)
        {

            // The catch block only rethrows, so a failure anywhere below reaches the caller and no
            // partially built model is returned.
            try
            {
                // Every block below appends to Rows in the order it runs, so the order of the code
                // blocks is the printed layout.
                var Rows = new List<AccountingSummaryExportRow>();
                // Only some Totals fields are assigned, each in one specific section below; a
                // field whose section produces no rows keeps its default value.
                var Totals = new AccountingSummaryExportTotals();
                var Labels = new AccountingSummaryExportLabel();
                // Opening and closing balances go through the same formatter as every amount
                // column; the close date uses a two-digit day, an abbreviated month name and a
                // four-digit year under the current culture.
                Labels.OpenBalanceLabel = formatStringForDayEnd(ReportData.Balances.OpeningBalance);
                Labels.CloseBalanceLabel = formatStringForDayEnd(ReportData.Balances.ClosingBalance);
                Labels.CloseDateLabel = ReportData.Balances.CloseDate.ToString("dd MMM yyyy");
                // Only the printed close number is adjusted; every filter below still compares
                // against pReconID as passed in.
                int ReconIDToUse = pReconID;
                // In DayEnd mode a pReconID of -2 prints as 0. For example, -2 gives CloseNoLabel
                // "0", while transaction filters still look for ReconID -2.
                if (AccountingType == Enums.ReportAccountingType.DayEnd && ReconIDToUse == -2)
                {
                    ReconIDToUse = 0;
                }
                Labels.CloseNoLabel = ReconIDToUse.ToString();

                // Everything after the labels depends on this check. With GRV invoices but no
                // transactions, the filtered sets below are empty and the transaction sections add
                // no detail rows, but Total Revenue and its spacer still print.
                if (((ReportData.Transactions != null) && (ReportData.Transactions.Count > 0)) ||
                    ((ReportData.GRVInvoices != null) && (ReportData.GRVInvoices.Count > 0)))
                {

                    // Read once here. The deposit pass reads it again if it is still null, and
                    // uses its PastelDepositCode as the debtor of deposit rows.
                    var Venue = GarletorCache.ActiveVenue;
                    // Holds each distinct TaxID/TaxPercentage pair found in the transactions;
                    // every section below asks for one balance per entry in this list.
                    var TaxPercentageList = new List<KeyValuePair<int, double>>();
                    var CloseAndPostInvoiceNosList = new List<int>();
                    if ((ReportData.Transactions != null) && (ReportData.Transactions.Count > 0))
                    {
                        for (int TransCount = 0; TransCount < ReportData.Transactions.Count; ++TransCount)
                        {
                            // The key is the whole pair, kept in first-seen order. For
                            // transactions tagged (1, 15), (1, 15), (1, 0) and (2, 15), the list
                            // becomes [(1, 15), (1, 0), (2, 15)].
                            if (!TaxPercentageList.Any(K => K.Key == ReportData.Transactions[TransCount].TaxID &&
                                K.Value == ReportData.Transactions[TransCount].TaxPercentage))
                                TaxPercentageList.Add(new KeyValuePair<int, double>(ReportData.Transactions[TransCount].TaxID, ReportData.Transactions[TransCount].TaxPercentage));

                            // In CloseAndPost mode, each positive InvoiceID is recorded once; zero
                            // and negative IDs are left out.
                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                ReportData.Transactions[TransCount].InvoiceID > 0 &&
                                !CloseAndPostInvoiceNosList.Contains(ReportData.Transactions[TransCount].InvoiceID))
                                CloseAndPostInvoiceNosList.Add(ReportData.Transactions[TransCount].InvoiceID);
                        }
                    }


                    // Ensures at least one pair exists, so every per-tax loop below runs once even
                    // when no transaction supplied a pair. The added pair is ID 0 at 0 percent.
                    if (TaxPercentageList.Count <= 0)
                        TaxPercentageList.Add(new KeyValuePair<int, double>(0, 0.00D));

                    // The list always starts with "Unspecified" at ID -1, so the centre loop makes
                    // at least one pass. Without pDisplayRevCentres this single pass covers every
                    // transaction, because each PosRevenueID check below is guarded by
                    // pDisplayRevCentres.
                    var RevenueCenters = new List<SdlLookupElement>
                    {
                        new SdlLookupElement()
                        {
                            ID = -1,
                            name = "Unspecified"
                        }
                    };
                    if (pDisplayRevCentres)
                    {
                        // Appends the cached revenue centres after "Unspecified"; centre blocks
                        // are printed in this list order.
                        RevenueCenters.AddRange(GarletorCache.LuLookupPOSRevenueIDs.list);
                    }

                    // These lists are recreated at the top of each centre pass, so no row carries
                    // over from one revenue centre into the next.
                    var RevenueRows = new List<AccountingSummaryExportRow>();
                    var NoneLevyRows = new List<AccountingSummaryExportRow>();
                    var ReturnRows = new List<AccountingSummaryExportRow>();
                    List<AccountingSummaryExportRow> LevyRows = new List<AccountingSummaryExportRow>();
                    List<AccountingSummaryExportRow> ExpenseRows = new List<AccountingSummaryExportRow>();
                    List<AccountingSummaryExportRow> CreditNoteRows = new List<AccountingSummaryExportRow>();
                    List<AccountingSummaryExportRow> PaymentsRows = new List<AccountingSummaryExportRow>();



                    // Report-wide totals across all centre passes. TotalAllRevenueExcl actually
                    // sums the per-centre inclusive totals, and the excl figure printed later is
                    // derived by subtracting TotalAllRevenueTax.
                    decimal TotalAllRevenueExcl = 0.00M;
                    decimal TotalAllRevenueTax = 0.00M;
                    // PaymentsBalance feeds the CloseAndPost Grand Total. Revenue is added first,
                    // then collections, then, in CloseAndPost only, payments made and Other.
                    decimal PaymentsBalance = 0.00M;
                    decimal CreditNoteBalance = 0.00M;
                    //gets the transactions for Revenue
                    var ReportData3 = new Structs.AccountingExportStruct()
                    {
                        Balances = ReportData.Balances,
                        Transactions = ReportData.Transactions != null && ReportData.Transactions.Count > 0 ?
                            ReportData.Transactions.Where(T => isSales(T, pReconID, AccountingType)).ToList() : new List<Structs.AccountingTransStruct>(),
                    };
                    //gets the transactions for Levies
                    var ReportData4 = new Structs.AccountingExportStruct()
                    {
                        Balances = ReportData.Balances,
                        Transactions = ReportData.Transactions != null && ReportData.Transactions.Count > 0 ?
                            ReportData.Transactions.Where(T => T.LevyID > 0).ToList() : new List<Structs.AccountingTransStruct>(),
                    };
                    //gets the transactions for Expenses
                    var ReportData5 = new Structs.AccountingExportStruct()
                    {
                        Balances = ReportData.Balances,
                        Transactions = ReportData.Transactions != null && ReportData.Transactions.Count > 0 ?
                            ReportData.Transactions.Where(T => isExpense(T, AccountingType, pReconID)).ToList() : new List<Structs.AccountingTransStruct>(),
                    };
                    //gets the transactions for Creditnote
                    var ReportData6 = new Structs.AccountingExportStruct()
                    {
                        Balances = ReportData.Balances,
                        Transactions = ReportData.Transactions != null && ReportData.Transactions.Count > 0 ?
                            ReportData.Transactions.Where(T => T.CreditNoteID > 0).ToList() : new List<Structs.AccountingTransStruct>(),
                    };

                    // Dedupe list of GL codes already handled. Each section recreates it, so a
                    // code handled in one section can still be handled again in the next.
                    var CheckTransaction1List = new List<string>();
                    // Declared outside the centre loop but zeroed at the top of each pass, so they
                    // hold only the current centre's credit notes.
                    decimal CreditNoteExcl = 0.00M;
                    decimal CreditNoteTax = 0.00M;
                    // One pass per revenue centre. Each pass fills the revenue, expense, return,
                    // levy and credit-note lists for that centre, appends them to Rows with
                    // headings and totals, then adds the centre's totals to the report-wide
                    // revenue totals.
                    foreach (SdlLookupElement RevenueCenter in RevenueCenters)
                    {
                        // Resets the per-centre state before any section runs; without this, rows
                        // and credit-note sums from the previous centre would print again.
                        CreditNoteExcl = 0.00M;
                        CreditNoteTax = 0.00M;
                        RevenueRows = new List<AccountingSummaryExportRow>();
                        NoneLevyRows = new List<AccountingSummaryExportRow>();
                        ReturnRows = new List<AccountingSummaryExportRow>();
                        LevyRows = new List<AccountingSummaryExportRow>();
                        ExpenseRows = new List<AccountingSummaryExportRow>();
                        CreditNoteRows = new List<AccountingSummaryExportRow>();
                        CheckTransaction1List = new List<string>();

                        // Per-centre accumulators. SalesExpclTax, SalesReturnsExcl, LevyTotalExcl
                        // and ExpenseTotalExcl all receive inclusive amounts; each excl figure
                        // shown later is that sum minus the matching tax total.
                        decimal SalesExpclTax = 0.00M;
                        decimal SalesTax = 0.00M;
                        decimal SalesReturnsExcl = 0.00M;
                        decimal SalesReturnsTax = 0.00M;
                        decimal LevyTotalExcl = 0.00M;
                        decimal LevyTotalTax = 0.00M;
                        decimal ExpenseExcl = 0.00M;
                        decimal ExpenseTax = 0.00M;
                        decimal ExpenseTotalExcl = 0.00M;
                        decimal ExpenseTotalTax = 0.00M;

                        // Sales section, working on the transactions that isSales selected for
                        // this reconciliation and accounting type.
                        if (ReportData3.Transactions != null && ReportData3.Transactions.Count > 0)//revenue transactions
                        {
                            CheckTransaction1List = new List<string>();
                            foreach (var Transaction in ReportData3.Transactions)
                            {
                                //only include those lines that have the same id or when not displaying these categories
                                if (pDisplayRevCentres && !(Transaction.PosRevenueID == RevenueCenter.ID)) continue;

                                // Keeps only records for which isDateMinValue accepts the
                                // ReturnedDate; the returns section below takes the records this
                                // check rejects.
                                if (!isDateMinValue(Transaction.ReturnedDate))
                                    continue;
                                // Only the first transaction of each GL code triggers work, and
                                // getSalesBalances then totals that code across all of
                                // ReportData3. For example, if GL 4000 appears on three sales
                                // lines, one row per tax pair is built from the first line. That
                                // first line alone decides the sign flip and whether the row goes
                                // to RevenueRows or NoneLevyRows.
                                if (CheckTransaction1List.Contains(Transaction.GLCode)) continue;

                                CheckTransaction1List.Add(Transaction.GLCode);

                                // One balance request per tax pair; when getSalesBalances returns
                                // false for a pair, no row is made for it.
                                for (int TaxCount = 0; TaxCount < TaxPercentageList.Count; ++TaxCount)
                                {
                                    decimal TempAmountIncl = 0.00M;
                                    decimal TempAmountTax = 0.00M;

                                    // Passes the whole sales set, the centre ID and
                                    // pDisplayRevCentres, so the helper does its own centre
                                    // filtering. The returns section makes the same call with true
                                    // instead of false in the sixth argument.
                                    if (getSalesBalances(Transaction.GLCode,
                                                 TaxPercentageList[TaxCount], out TempAmountIncl,
                                                 out TempAmountTax, ReportData3, false, RevenueCenter.ID, pDisplayRevCentres))
                                    {
                                        // In CloseAndPost mode, a transaction flagged
                                        // AdjustNegativeAmount has both amounts negated: 115.00
                                        // and 15.00 become -115.00 and -15.00. In other modes the
                                        // flag is ignored here.
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                            Transaction.AdjustNegativeAmount)
                                        {
                                            TempAmountIncl *= -1.00M;
                                            TempAmountTax *= -1.00M;
                                        }

                                        // SalesExpclTax collects the inclusive amount; the Sales
                                        // Total row prints it as InclTax and derives ExclTax by
                                        // subtracting SalesTax.
                                        SalesExpclTax += TempAmountIncl;
                                        SalesTax += TempAmountTax;

                                        var Line = new AccountingSummaryExportRow();
                                        Line.Debtor = ReportData3.Balances.Debtor;

                                        // The tag records the centre, tax pair and GL code behind
                                        // the row, plus section flags; IsSalesSection marks rows
                                        // from this section.
                                        Line.Tag = new TagStruct()
                                        {
                                            PosRevenueID = RevenueCenter.ID,
                                            TaxPercentage = TaxPercentageList[TaxCount].Value,
                                            TaxID = TaxPercentageList[TaxCount].Key,
                                            ExcludeOthers = true,
                                            IsExpense = Transaction.ExpenseTypeID > 0,
                                            GLCode = Transaction.GLCode,
                                            IsSalesSection = true,
                                        };

                                        Line.GLCode = Transaction.GLCode;
                                        Line.GLDescription = Transaction.GLDescription;
                                        // Folio and the date columns stay empty on summary lines,
                                        // here and in every section below.
                                        Line.Folio = string.Empty;
                                        Line.EffectiveDate = string.Empty;
                                        Line.BankDate = string.Empty;
                                        Line.CaptureDate = string.Empty;

                                        // Excl is derived from the two returned figures. An
                                        // inclusive 115.00 with 15.00 tax prints ExclTax 100.00,
                                        // Tax 15.00 and InclTax 115.00.
                                        Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                        Line.Tax = formatStringForDayEnd(TempAmountTax);
                                        Line.InclTax = formatStringForDayEnd(TempAmountIncl);

                                        // The double percentage is converted to decimal before
                                        // formatting, so a pair value of 15.0 is formatted as the
                                        // decimal 15.
                                        Line.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(TaxPercentageList[TaxCount].Value));
                                        Line.FontBold = false;
                                        // A ProductID of zero or less, or one for which
                                        // GarletorCache.IsNonAccommodation returns true, sends the
                                        // row to NoneLevyRows. All other rows go to RevenueRows,
                                        // which print first under the Sales heading.
                                        if (Transaction.ProductID <= 0 || GarletorCache.IsNonAccommodation(Transaction.ProductID))
                                        {
                                            NoneLevyRows.Add(Line);
                                        }
                                        else
                                        {
                                            RevenueRows.Add(Line);
                                        }
                                    }
                                }


                            }
                        }



                        // Expense section over the isExpense selection. Unlike the sales and
                        // returns sections, it does not look at ReturnedDate.
                        if (ReportData5.Transactions != null && ReportData5.Transactions.Count > 0)//expense transactions
                        {
                            CheckTransaction1List = new List<string>();
                            foreach (var Transaction in ReportData5.Transactions)
                            {
                                //only include those lines that have the same id or when not displaying these categories
                                if (pDisplayRevCentres && !(Transaction.PosRevenueID == RevenueCenter.ID)) continue;

                                // Deduplicates by GL code as in the sales section; each request
                                // below makes getExpenseBalances total the whole ReportData5 set.
                                if (CheckTransaction1List.Contains(Transaction.GLCode)) continue;

                                CheckTransaction1List.Add(Transaction.GLCode);

                                for (int TaxCount = 0; TaxCount < TaxPercentageList.Count; ++TaxCount)
                                {
                                    decimal TempAmountIncl = 0.00M;
                                    decimal TempAmountTax = 0.00M;
                                    var ListTransList = new List<BalanceStruct>();
                                    // Outside CloseAndPost, expense type 13 is split into two
                                    // requests with CheckDeposits on, one with IsDeposit false and
                                    // one with IsDeposit true. This lets the same GL code and tax
                                    // pair produce two rows. Every other case, including type 13
                                    // in CloseAndPost, sends a single request with both flags off.
                                    if (AccountingType != Enums.ReportAccountingType.CloseAndPost &&
                                        Transaction.ExpenseTypeID == 13)
                                    {
                                        ListTransList.Add(new BalanceStruct()
                                        {
                                            GLCode = Transaction.GLCode,
                                            Tax = TaxPercentageList[TaxCount],
                                            Transactions = ReportData5.Transactions,
                                            AccountingType = AccountingType,
                                            ReconID = pReconID,
                                            IsDeposit = false,
                                            CheckDeposits = true,
                                            CloseDate = ReportData5.Balances.CloseDate,
                                            PosRevenueID = RevenueCenter.ID
                                        });
                                        ListTransList.Add(new BalanceStruct()
                                        {
                                            GLCode = Transaction.GLCode,
                                            Tax = TaxPercentageList[TaxCount],
                                            Transactions = ReportData5.Transactions,
                                            AccountingType = AccountingType,
                                            ReconID = pReconID,
                                            IsDeposit = true,
                                            CheckDeposits = true,
                                            CloseDate = ReportData5.Balances.CloseDate,
                                            PosRevenueID = RevenueCenter.ID
                                        });
                                    }
                                    else
                                    {
                                        ListTransList.Add(new BalanceStruct()
                                        {
                                            GLCode = Transaction.GLCode,
                                            Tax = TaxPercentageList[TaxCount],
                                            Transactions = ReportData5.Transactions,
                                            AccountingType = AccountingType,
                                            ReconID = pReconID,
                                            IsDeposit = false,
                                            CheckDeposits = false,
                                            CloseDate = ReportData5.Balances.CloseDate,
                                            PosRevenueID = RevenueCenter.ID
                                        });
                                    }

                                    // Each request that getExpenseBalances answers with true
                                    // becomes its own row, tagged with that request's IsDeposit
                                    // value.
                                    foreach (BalanceStruct TransList in ListTransList)
                                    {
                                        if (getExpenseBalances(TransList,
                                               out TempAmountIncl,
                                               out TempAmountTax, pDisplayRevCentres))
                                        {
                                            // Applies the same CloseAndPost AdjustNegativeAmount
                                            // sign rule as the sales section.
                                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                                Transaction.AdjustNegativeAmount)
                                            {
                                                TempAmountIncl *= -1.00M;
                                                TempAmountTax *= -1.00M;
                                            }

                                            // ExpenseTotalExcl and ExpenseTotalTax feed Total
                                            // Expenses and the centre total.
                                            ExpenseTotalExcl += TempAmountIncl;
                                            ExpenseTotalTax += TempAmountTax;

                                            ExpenseExcl += TempAmountIncl;
                                            ExpenseTax += TempAmountTax;

                                            var Line = new AccountingSummaryExportRow();
                                            Line.Debtor = ReportData5.Balances.Debtor;

                                            // IsExpenseSection marks these rows, and IsDeposit
                                            // tells apart the two halves of a split type 13
                                            // request.
                                            Line.Tag = new TagStruct()
                                            {
                                                GLCode = Transaction.GLCode,
                                                PosRevenueID = RevenueCenter.ID,
                                                ExcludeOthers = true,
                                                IsExpense = Transaction.ExpenseTypeID > 0,
                                                IsDeposit = TransList.IsDeposit,
                                                IsExpenseSection = true,
                                                TaxPercentage = TaxPercentageList[TaxCount].Value,
                                                TaxID = TaxPercentageList[TaxCount].Key,
                                            };

                                            Line.GLCode = Transaction.GLCode;
                                            Line.GLDescription = Transaction.GLDescription;
                                            Line.Folio = string.Empty;
                                            Line.EffectiveDate = string.Empty;
                                            Line.BankDate = string.Empty;
                                            Line.CaptureDate = string.Empty;

                                            Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                            Line.Tax = formatStringForDayEnd(TempAmountTax);
                                            Line.InclTax = formatStringForDayEnd(TempAmountIncl);

                                            Line.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(TaxPercentageList[TaxCount].Value));
                                            Line.FontBold = false;

                                            ExpenseRows.Add(Line);
                                        }
                                    }
                                }
                            }
                        }



                        // Returns section. It uses the same ReportData3 set as sales but keeps
                        // only records whose ReturnedDate is rejected by isDateMinValue.
                        if (ReportData3.Transactions != null && ReportData3.Transactions.Count > 0)//returns
                        {
                            CheckTransaction1List = new List<string>();
                            foreach (var Transaction in ReportData3.Transactions)
                            {
                                //only include those lines that have the same id or when not displaying these categories
                                if (pDisplayRevCentres && !(Transaction.PosRevenueID == RevenueCenter.ID)) continue;

                                if (isDateMinValue(Transaction.ReturnedDate))
                                    continue;
                                if (CheckTransaction1List.Contains(Transaction.GLCode)) continue;

                                CheckTransaction1List.Add(Transaction.GLCode);

                                for (int TaxCount = 0; TaxCount < TaxPercentageList.Count; ++TaxCount)
                                {
                                    decimal TempAmountIncl = 0.00M;
                                    decimal TempAmountTax = 0.00M;

                                    // Same call as in the sales section, with true as the sixth
                                    // argument. The results are added to the returns totals as
                                    // returned, so their sign comes from getSalesBalances and the
                                    // AdjustNegativeAmount rule.
                                    if (getSalesBalances(Transaction.GLCode,
                                                 TaxPercentageList[TaxCount], out TempAmountIncl,
                                                 out TempAmountTax, ReportData3, true, RevenueCenter.ID, pDisplayRevCentres))
                                    {
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                            Transaction.AdjustNegativeAmount)
                                        {
                                            TempAmountIncl *= -1.00M;
                                            TempAmountTax *= -1.00M;
                                        }

                                        SalesReturnsExcl += TempAmountIncl;
                                        SalesReturnsTax += TempAmountTax;

                                        var Line = new AccountingSummaryExportRow();
                                        Line.Debtor = ReportData3.Balances.Debtor;
                                        // These rows are tagged IsReturned instead of
                                        // IsSalesSection, and all of them go to ReturnRows without
                                        // the ProductID split.
                                        Line.Tag = new TagStruct()
                                        {
                                            PosRevenueID = RevenueCenter.ID,
                                            TaxPercentage = TaxPercentageList[TaxCount].Value,
                                            TaxID = TaxPercentageList[TaxCount].Key,
                                            ExcludeOthers = true,
                                            IsExpense = Transaction.ExpenseTypeID > 0,
                                            GLCode = Transaction.GLCode,
                                            IsReturned = true,
                                        };

                                        Line.GLCode = Transaction.GLCode;
                                        Line.GLDescription = Transaction.GLDescription;
                                        Line.Folio = string.Empty;
                                        Line.EffectiveDate = string.Empty;
                                        Line.BankDate = string.Empty;
                                        Line.CaptureDate = string.Empty;

                                        Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                        Line.Tax = formatStringForDayEnd(TempAmountTax);
                                        Line.InclTax = formatStringForDayEnd(TempAmountIncl);

                                        Line.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(TaxPercentageList[TaxCount].Value));
                                        Line.FontBold = false;

                                        ReturnRows.Add(Line);
                                    }
                                }
                            }
                        }

                        // Levy section over the records with a LevyID above zero. It does no
                        // PosRevenueID check of its own; the centre ID and pDisplayRevCentres are
                        // passed to getBalances instead.
                        if (ReportData4.Transactions != null && ReportData4.Transactions.Count > 0)//levies
                        {

                            CheckTransaction1List = new List<string>();
                            foreach (var Transaction in ReportData4.Transactions)
                            {
                                // Outside CloseAndPost, a record counts only when it belongs to
                                // pReconID or is a reversal; in CloseAndPost every record passes
                                // this check.
                                if (!(AccountingType == Enums.ReportAccountingType.CloseAndPost ||
                                      Transaction.ReconID == pReconID ||
                                      Transaction.IsReversal))
                                    continue;
                                // Returned records, and records with a positive PaymentTypeID, are
                                // kept out of levies.
                                if (!isDateMinValue(Transaction.ReturnedDate) || Transaction.PaymentTypeID > 0)
                                    continue;
                                // Expense records are skipped in both modes, and CloseAndPost also
                                // skips GL codes ending in " (Credit Note)". After this check and
                                // the next one, ExpenseTypeID > 0 is false for every record that
                                // continues.
                                if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                    (Transaction.ExpenseTypeID > 0 || Transaction.GLCode.EndsWith(" (Credit Note)")))
                                    continue;
                                if (AccountingType != Enums.ReportAccountingType.CloseAndPost &&
                                    (Transaction.ExpenseTypeID > 0))
                                    continue;
                                // Repeats the LevyID filter that built ReportData4, so every
                                // record there passes it.
                                if (!(Transaction.LevyID > 0))
                                    continue;
                                if (CheckTransaction1List.Contains(Transaction.GLCode)) continue;

                                CheckTransaction1List.Add(Transaction.GLCode);

                                for (int TaxCount = 0; TaxCount < TaxPercentageList.Count; ++TaxCount)
                                {
                                    decimal TempAmountIncl = 0.00M;
                                    decimal TempAmountTax = 0.00M;
                                    // Because expense records were skipped above, the fifth
                                    // argument, Transaction.ExpenseTypeID > 0, is false on every
                                    // call. The boolean flags sit in different positions from
                                    // those in the credit-note call below.
                                    if (getBalances(Transaction.GLCode,
                                                TaxPercentageList[TaxCount],
                                                out TempAmountIncl, out TempAmountTax,
                                                Transaction.ExpenseTypeID > 0, true, true,
                                                ReportData4, AccountingType, pReconID, false, RevenueCenter.ID, pDisplayRevCentres))
                                    {
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                            Transaction.AdjustNegativeAmount)
                                        {
                                            TempAmountIncl *= -1.00M;
                                            TempAmountTax *= -1.00M;
                                        }
                                        // Levy totals hold inclusive sums; the Levies Total row
                                        // derives excl by subtracting LevyTotalTax.
                                        LevyTotalExcl += TempAmountIncl;
                                        LevyTotalTax += TempAmountTax;
                                        var Line = new AccountingSummaryExportRow();
                                        Line.Debtor = ReportData4.Balances.Debtor;

                                        // Levy tags carry the centre, tax pair and GL code but no
                                        // section flag.
                                        Line.Tag = new TagStruct()
                                        {
                                            PosRevenueID = RevenueCenter.ID,
                                            TaxPercentage = TaxPercentageList[TaxCount].Value,
                                            TaxID = TaxPercentageList[TaxCount].Key,
                                            GLCode = Transaction.GLCode,
                                            ExcludeOthers = true,
                                            IsExpense = Transaction.ExpenseTypeID > 0
                                        };

                                        Line.GLCode = Transaction.GLCode;
                                        Line.GLDescription = Transaction.GLDescription;
                                        Line.Folio = string.Empty;
                                        Line.EffectiveDate = string.Empty;
                                        Line.BankDate = string.Empty;
                                        Line.CaptureDate = string.Empty;

                                        Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                        Line.Tax = formatStringForDayEnd(TempAmountTax);
                                        Line.InclTax = formatStringForDayEnd(TempAmountIncl);

                                        Line.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(TaxPercentageList[TaxCount].Value));
                                        Line.FontBold = false;

                                        LevyRows.Add(Line);
                                    }
                                }
                            }
                        }


                        // Credit-note section over the records with a CreditNoteID above zero.
                        // Like the levy section, it leaves centre filtering to getBalances.
                        if (ReportData6.Transactions != null && ReportData6.Transactions.Count > 0)//Credit Note transactions
                        {
                            CheckTransaction1List = new List<string>();
                            foreach (var Transaction in ReportData6.Transactions)
                            {
                                // Repeats the CreditNoteID filter that built ReportData6.
                                if (!(Transaction.CreditNoteID > 0))
                                    continue;
                                if (CheckTransaction1List.Contains(Transaction.GLCode)) continue;

                                CheckTransaction1List.Add(Transaction.GLCode);

                                for (int TaxCount = 0; TaxCount < TaxPercentageList.Count; ++TaxCount)
                                {
                                    decimal TempAmountIncl = 0.00M;
                                    decimal TempAmountTax = 0.00M;
                                    if (getBalances(Transaction.GLCode,
                                           TaxPercentageList[TaxCount],
                                           out TempAmountIncl,
                                           out TempAmountTax, true, true, false,
                                           ReportData6, AccountingType, pReconID, true, RevenueCenter.ID, pDisplayRevCentres))
                                    {
                                        // Credit-note sign rule: in CloseAndPost the amounts are
                                        // negated only when AdjustNegativeAmount is set, and in
                                        // every other mode they are always negated. For example,
                                        // 230.00 with 30.00 tax becomes -230.00 and -30.00 in
                                        // DayEnd mode, but stays positive in CloseAndPost when the
                                        // flag is not set.
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                            Transaction.AdjustNegativeAmount)
                                        {
                                            TempAmountIncl *= -1.00M;
                                            TempAmountTax *= -1.00M;
                                        }
                                        else if (AccountingType != Enums.ReportAccountingType.CloseAndPost)
                                        {
                                            TempAmountIncl *= -1.00M;
                                            TempAmountTax *= -1.00M;
                                        }

                                        CreditNoteExcl += TempAmountIncl;
                                        CreditNoteTax += TempAmountTax;

                                        var Line = new AccountingSummaryExportRow();
                                        Line.Debtor = ReportData6.Balances.Debtor;

                                        // Credit-note tags carry IsCreditNote and the tax pair,
                                        // with no PosRevenueID.
                                        Line.Tag = new TagStruct()
                                        {
                                            GLCode = Transaction.GLCode,
                                            TaxPercentage = TaxPercentageList[TaxCount].Value,
                                            TaxID = TaxPercentageList[TaxCount].Key,
                                            IsCreditNote = true
                                        };

                                        Line.GLCode = Transaction.GLCode;
                                        Line.GLDescription = Transaction.GLDescription;
                                        Line.Folio = string.Empty;
                                        Line.EffectiveDate = string.Empty;
                                        Line.BankDate = string.Empty;
                                        Line.CaptureDate = string.Empty;

                                        Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                        Line.Tax = formatStringForDayEnd(TempAmountTax);
                                        Line.InclTax = formatStringForDayEnd(TempAmountIncl);

                                        Line.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(TaxPercentageList[TaxCount].Value));
                                        Line.FontBold = false;

                                        CreditNoteRows.Add(Line);
                                    }
                                }
                            }
                        }


                        // A centre heading is emitted only when the centre produced at least one
                        // detail row in some section, pDisplayRevCentres is on, and the centre
                        // name is not empty.
                        if (NoneLevyRows.Count > 0 || RevenueRows.Count > 0 || ReturnRows.Count > 0 ||
                            LevyRows.Count > 0 || ReturnRows.Count > 0 || ExpenseRows.Count > 0 ||
                            CreditNoteRows.Count > 0)
                        {
                            if (pDisplayRevCentres && !string.IsNullOrEmpty(RevenueCenter.name))
                            {

                                // A bold blank spacer separates this heading from earlier output,
                                // except at the very top of the report.
                                if (Rows.Count > 0)
                                {
                                    Rows.Add(new AccountingSummaryExportRow()
                                    {
                                        Debtor = "",
                                        Tag = new TagStruct() { GLCode = "" },
                                        FontBold = true
                                    });
                                }

                                // RevCentreHeader marks this row as the centre's heading, with the
                                // centre name in the Debtor column.
                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = RevenueCenter.name,
                                    Tag = new TagStruct() { GLCode = "" },
                                    FontBold = true,
                                    RevCentreHeader = true
                                });

                            }
                        }
                        // The sales, levy and return blocks sit inside this check. A centre with
                        // only expenses or credit notes goes straight to the Total Sales check.
                        if (NoneLevyRows.Count > 0 || RevenueRows.Count > 0 || LevyRows.Count > 0 || ReturnRows.Count > 0)
                        {
                            // The Sales heading appears when either sales list has rows.
                            // RevenueRows print first, then NoneLevyRows, each sorted by GL code.
                            if ((NoneLevyRows.Count > 0 || RevenueRows.Count > 0))
                            {
                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Sales",
                                    Tag = new TagStruct() { GLCode = "Sales" },
                                    FontBold = true
                                });
                            }

                            if (RevenueRows.Count > 0)
                            {
                                // Sorting uses the default string comparison on GL codes, so "10"
                                // sorts before "9".
                                RevenueRows = RevenueRows.OrderBy(I => I.GLCode).ToList();
                                for (int GarletorCount = 0; GarletorCount < RevenueRows.Count; ++GarletorCount)
                                {
                                    Rows.Add(RevenueRows[GarletorCount]);
                                }
                            }

                            if (NoneLevyRows.Count > 0)
                            {
                                NoneLevyRows = NoneLevyRows.OrderBy(I => I.GLCode).ToList();
                                for (int GarletorCount = 0; GarletorCount < NoneLevyRows.Count; ++GarletorCount)
                                {
                                    Rows.Add(NoneLevyRows[GarletorCount]);
                                }
                            }
                            // Sales Total: SalesExpclTax 345.00 with SalesTax 45.00 prints ExclTax
                            // 300.00, Tax 45.00 and InclTax 345.00.
                            if ((NoneLevyRows.Count > 0 || RevenueRows.Count > 0))
                            {
                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Total",
                                    Tag = new TagStruct() { GLCode = "Total" },
                                    FontBold = true,

                                    GLCode = "",
                                    GLDescription = "",
                                    Folio = "",
                                    EffectiveDate = "",
                                    BankDate = "",
                                    CaptureDate = "",
                                    ExclTax = formatStringForDayEnd(SalesExpclTax - SalesTax),
                                    Tax = formatStringForDayEnd(SalesTax),
                                    InclTax = formatStringForDayEnd(SalesExpclTax),
                                    TaxPercentage = "",
                                    TotalCredit = "",
                                });
                            }

                            // Levies get their own heading, rows sorted by GL code, and a Total
                            // row built the same way as the sales total.
                            if (LevyRows.Count > 0)
                            {
                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Levies",
                                    Tag = new TagStruct() { GLCode = "Levies" },
                                    FontBold = true
                                });

                                LevyRows = LevyRows.OrderBy(I => I.GLCode).ToList();
                                for (int GarletorCount = 0; GarletorCount < LevyRows.Count; ++GarletorCount)
                                {
                                    Rows.Add(LevyRows[GarletorCount]);
                                }

                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Total",
                                    Tag = new TagStruct() { GLCode = "Total" },
                                    FontBold = true,

                                    GLCode = "",
                                    GLDescription = "",
                                    Folio = "",
                                    EffectiveDate = "",
                                    BankDate = "",
                                    CaptureDate = "",
                                    ExclTax = formatStringForDayEnd(LevyTotalExcl - LevyTotalTax),
                                    Tax = formatStringForDayEnd(LevyTotalTax),
                                    InclTax = formatStringForDayEnd(LevyTotalExcl),
                                    TaxPercentage = "",
                                    TotalCredit = "",
                                });
                            }
                            // Returns get a heading, sorted rows, a "Returns Total" row whose
                            // TotalCredit is 0.00, and a blank spacer.
                            if ((ReturnRows.Count > 0))
                            {
                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Returns",
                                    Tag = new TagStruct() { GLCode = "Returns" },
                                    FontBold = true
                                });

                                ReturnRows = ReturnRows.OrderBy(I => I.GLCode).ToList();
                                for (int GarletorCount = 0; GarletorCount < ReturnRows.Count; ++GarletorCount)
                                {
                                    Rows.Add(ReturnRows[GarletorCount]);
                                }

                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Returns Total",
                                    Tag = new TagStruct() { GLCode = "Returns Total" },
                                    FontBold = true,

                                    GLCode = "",
                                    GLDescription = "",
                                    Folio = "",
                                    EffectiveDate = "",
                                    BankDate = "",
                                    CaptureDate = "",
                                    ExclTax = formatStringForDayEnd(SalesReturnsExcl - SalesReturnsTax),
                                    Tax = formatStringForDayEnd(SalesReturnsTax),
                                    InclTax = formatStringForDayEnd(SalesReturnsExcl),
                                    TaxPercentage = "",
                                    TotalCredit = formatStringForDayEnd(0.00M),
                                });


                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "",
                                    Tag = new TagStruct() { GLCode = "" },
                                    FontBold = true
                                });
                            }


                            // Net Sales appears only when sales plus levies is non-zero and
                            // returns are non-zero, and it adds all three. For example, sales
                            // 345.00, levies 0 and returns -115.00 give InclTax 230.00. Returns
                            // are added, not subtracted, so their sign sets the direction.
                            if (SalesExpclTax + LevyTotalExcl != 0.00M && SalesReturnsExcl != 0.00M)
                            {
                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "Net Sales",
                                    Tag = new TagStruct() { GLCode = "Net Sales" },
                                    FontBold = true,
                                    GLCode = "",
                                    GLDescription = "",
                                    Folio = "",
                                    EffectiveDate = "",
                                    BankDate = "",
                                    CaptureDate = "",
                                    ExclTax = formatStringForDayEnd((SalesExpclTax - SalesTax) + (LevyTotalExcl - LevyTotalTax) + (SalesReturnsExcl - SalesReturnsTax)),
                                    Tax = formatStringForDayEnd(SalesTax + LevyTotalTax + SalesReturnsTax),
                                    InclTax = formatStringForDayEnd(SalesExpclTax + LevyTotalExcl + SalesReturnsExcl),
                                    TaxPercentage = "",
                                    TotalCredit = formatStringForDayEnd(0.00M),
                                });


                                Rows.Add(new AccountingSummaryExportRow()
                                {
                                    Debtor = "",
                                    Tag = new TagStruct() { GLCode = "" },
                                    FontBold = true
                                });
                            }
                        }

                        // Total Sales covers sales and levies only, and it sits outside the block
                        // above, so it prints whenever their inclusive sum is non-zero. For
                        // example, 345.00 in sales plus 20.00 in levies shows InclTax 365.00, with
                        // returns left out.
                        if (SalesExpclTax + LevyTotalExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Total Sales",
                                Tag = new TagStruct() { GLCode = "Total Sales" },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = formatStringForDayEnd(SalesExpclTax + LevyTotalExcl - (SalesTax + LevyTotalTax)),
                                Tax = formatStringForDayEnd(SalesTax + LevyTotalTax),
                                InclTax = formatStringForDayEnd(SalesExpclTax + LevyTotalExcl),
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(CreditNoteBalance),
                            });


                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "",
                                Tag = new TagStruct() { GLCode = "" },
                                FontBold = true
                            });


                        }


                        // Expenses are listed under a heading and sorted by GL code, with no total
                        // of their own; their amounts appear in Total Expenses below.
                        if ((ExpenseRows.Count > 0))
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Expenses",
                                Tag = new TagStruct() { GLCode = "Expenses" },
                                FontBold = true
                            });

                            ExpenseRows = ExpenseRows.OrderBy(I => I.GLCode).ToList();
                            for (int GarletorCount = 0; GarletorCount < ExpenseRows.Count; ++GarletorCount)
                            {
                                Rows.Add(ExpenseRows[GarletorCount]);
                            }
                        }

                        // Credit notes print under "C/N" in the order they were found, without
                        // sorting, followed by a Total C/N row.
                        if ((CreditNoteRows.Count > 0))
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "C/N",
                                Tag = new TagStruct() { GLCode = "Credit Notes" },
                                FontBold = true
                            });

                            for (int GarletorCount = 0; GarletorCount < CreditNoteRows.Count; ++GarletorCount)
                            {
                                Rows.Add(CreditNoteRows[GarletorCount]);
                            }

                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Total C/N",
                                Tag = new TagStruct() { GLCode = "Total C/N" },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = formatStringForDayEnd(CreditNoteExcl - CreditNoteTax),
                                Tax = formatStringForDayEnd(CreditNoteTax),
                                InclTax = formatStringForDayEnd(CreditNoteExcl)
                            });
                        }
                        // Total Expenses joins the expense and credit-note totals. Expenses of
                        // 57.50 incl (7.50 tax) plus credit notes of -115.00 (-15.00 tax) give
                        // InclTax -57.50, Tax -7.50 and ExclTax -50.00.
                        if (ExpenseTotalExcl + CreditNoteExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Total Expenses",
                                Tag = new TagStruct() { GLCode = "Total Expenses" },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = formatStringForDayEnd(ExpenseTotalExcl + CreditNoteExcl - ExpenseTotalTax - CreditNoteTax),
                                Tax = formatStringForDayEnd(ExpenseTotalTax + CreditNoteTax),
                                InclTax = formatStringForDayEnd(ExpenseTotalExcl + CreditNoteExcl)
                            });
                        }

                        // The centre total sums all five buckets, including returns and credit
                        // notes, so it can differ from Total Sales plus Total Expenses by the
                        // returns amount.
                        decimal TotalExcl = SalesExpclTax + SalesReturnsExcl + LevyTotalExcl + ExpenseTotalExcl + CreditNoteExcl;
                        decimal TotalTax = SalesTax + SalesReturnsTax + LevyTotalTax + ExpenseTotalTax + CreditNoteTax;

                        // The centre total row and its spacer print only when centres are
                        // displayed and the total is non-zero; the amounts still reach the report
                        // totals either way.
                        if (pDisplayRevCentres && TotalExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Total " + RevenueCenter.name,
                                Tag = new TagStruct() { GLCode = "Total " + RevenueCenter.name },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = formatStringForDayEnd(TotalExcl - TotalTax),
                                Tax = formatStringForDayEnd(TotalTax),
                                InclTax = formatStringForDayEnd(TotalExcl),
                                TaxPercentage = "",
                                TotalCredit = "",
                            });


                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "",
                                FontBold = true,
                                Tag = new TagStruct() { GLCode = "" }
                            });
                        }
                        // Adds this centre's figures to the report-wide revenue totals that Total
                        // Revenue prints.
                        TotalAllRevenueExcl += TotalExcl;
                        TotalAllRevenueTax += TotalTax;

                    }

                    // Total Revenue prints whenever the transaction-or-GRV check passed, even when
                    // it is 0.00.
                    Rows.Add(new AccountingSummaryExportRow()
                    {
                        Debtor = "Total Revenue",
                        Tag = new TagStruct() { GLCode = "Total Revenue" },
                        FontBold = true,

                        GLCode = "",
                        GLDescription = "",
                        Folio = "",
                        EffectiveDate = "",
                        BankDate = "",
                        CaptureDate = "",
                        ExclTax = formatStringForDayEnd(TotalAllRevenueExcl - TotalAllRevenueTax),
                        Tax = formatStringForDayEnd(TotalAllRevenueTax),
                        InclTax = formatStringForDayEnd(TotalAllRevenueExcl)
                    });

                    // Totals.RevenueTotal receives the inclusive figure.
                    Totals.RevenueTotal = TotalAllRevenueExcl;
                    // PaymentsBalance starts from revenue; the payment sections below add to it.
                    PaymentsBalance += TotalAllRevenueExcl;


                    Rows.Add(new AccountingSummaryExportRow()
                    {
                        Debtor = "",
                        FontBold = true,
                        Tag = new TagStruct() { GLCode = "" }
                    });

                    // CollectionsExcl gathers deposits and other payments for Total Payments.
                    // CollectionsCheckIncl is the running total of whichever payment section is
                    // being built, and it is reset between sections.
                    decimal CollectionsExcl = 0.00M;
                    CheckTransaction1List = new List<string>();
                    decimal CollectionsCheckIncl = 0.00M;

                    //gets the transactions for payments
                    var ReportData7 = new Structs.AccountingExportStruct()
                    {
                        Balances = ReportData.Balances,
                        Transactions = ReportData.Transactions != null && ReportData.Transactions.Count > 0 ?
                        ReportData.Transactions.Where(T =>
                    (T.PaymentTypeID > 0 || T.IsReFund)).ToList() : new List<Structs.AccountingTransStruct>(),
                    };

                    // Deposit pass over ReportData7, which holds the records with a PaymentTypeID
                    // above zero or IsReFund set.
                    if (ReportData7.Transactions != null && ReportData7.Transactions.Count > 0)//positive (deposits) transactions
                    {
                        for (int Index = 0; Index < ReportData7.Transactions.Count; Index++)
                        {
                            // Outside CloseAndPost only records of pReconID or reversals count; in
                            // CloseAndPost all records do.
                            if ((AccountingType == Enums.ReportAccountingType.CloseAndPost) ||
                              (ReportData7.Transactions[Index].ReconID == pReconID) ||
                              (ReportData7.Transactions[Index].IsReversal))
                            {
                                // A record becomes a deposit line when isDeposit returns true for
                                // it against the close date and its payment type is not 20, so
                                // payment type 20 never appears here. Each GL code is handled
                                // once, on its first qualifying record.
                                if ((ReportData7.Transactions[Index].PaymentTypeID > 0 || ReportData7.Transactions[Index].IsReFund) &&
                                     ReportData7.Transactions[Index].PaymentTypeID != 20 &&
                                    isDeposit(ReportData7.Transactions[Index],ReportData7.Balances.CloseDate) &&
                                    (!CheckTransaction1List.Contains(ReportData7.Transactions[Index].GLCode)))
                                {
                                    // The Debtor column defaults to the balances' debtor, but is
                                    // replaced by the venue's PastelDepositCode when a venue is
                                    // available and that code is not empty.
                                    string CurrentDebtor = ReportData7.Balances.Debtor;
                                    if (Venue == null) Venue = GarletorCache.ActiveVenue;
                                    if (Venue != null)
                                    {
                                        if (!string.IsNullOrEmpty(Venue.PastelDepositCode))
                                        {
                                            CurrentDebtor = Venue.PastelDepositCode;
                                        }
                                    }


                                    // The code is marked as handled before the balance request, so
                                    // a GL code whose request returns false is not retried on
                                    // later records; every section here follows this order.
                                    CheckTransaction1List.Add(ReportData7.Transactions[Index].GLCode);
                                    decimal TempAmountIncl = 0.00M;
                                    // This getBalances overload returns only an inclusive amount
                                    // for the GL code over ReportData7.
                                    if (getBalances(ReportData7.Transactions[Index].GLCode,
                                            ReportData7, AccountingType,
                                            pReconID, out TempAmountIncl, true, true))
                                    {

                                        // Applies the CloseAndPost AdjustNegativeAmount rule;
                                        // payment rows carry no tax figure to negate.
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                            ReportData7.Transactions[Index].AdjustNegativeAmount)
                                        {
                                            TempAmountIncl *= -1.00M;
                                        }

                                        CollectionsCheckIncl += TempAmountIncl;


                                        var Line = new AccountingSummaryExportRow();
                                        Line.Debtor = CurrentDebtor;
                                        // Deposit rows are tagged IsDeposit and IsPayment, with a
                                        // TaxID of -1.
                                        Line.Tag = new TagStruct()
                                        {
                                            GLCode = ReportData7.Transactions[Index].GLCode,
                                            ExcludeOthers = true,
                                            IsDeposit = true,
                                            IsPayment = true,
                                            TaxID = -1
                                        };

                                        Line.GLCode = ReportData7.Transactions[Index].GLCode;
                                        Line.GLDescription = ReportData7.Transactions[Index].GLDescription;
                                        Line.Folio = string.Empty;
                                        Line.EffectiveDate = string.Empty;
                                        Line.BankDate = string.Empty;
                                        Line.CaptureDate = string.Empty;

                                        // Payment rows leave the tax columns empty and show the
                                        // amount in TotalCredit.
                                        Line.ExclTax = string.Empty;
                                        Line.Tax = string.Empty;
                                        Line.InclTax = string.Empty;
                                        Line.TaxPercentage = string.Empty;
                                        Line.TotalCredit = formatStringForDayEnd(TempAmountIncl);
                                        Line.FontBold = false;

                                        PaymentsRows.Add(Line);
                                    }
                                }
                            }
                        }

                    }

                    // After the deposit pass, CollectionsExcl equals the deposits total.
                    CollectionsExcl += CollectionsCheckIncl;

                    // FontShow ensures the "Payments" heading is added at most once, before either
                    // deposits or other payments. The heading depends on the running
                    // CollectionsExcl being non-zero, not on row counts, so deposits that sum to
                    // 0.00 leave it out while the Deposits heading still prints.
                    bool FontShow = false;
                    if (CollectionsExcl != 0.00M && !FontShow)
                    {
                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Payments",
                            Tag = new TagStruct() { GLCode = "Payments" },
                            FontBold = true
                        });

                        FontShow = true;
                    }

                    // Deposits are sorted by GL code before the count check; the Deposits heading,
                    // rows, Total and spacer follow.
                    PaymentsRows = PaymentsRows.OrderBy(I => I.GLCode).ToList();

                    if (PaymentsRows.Count > 0)
                    {
                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Deposits",
                            Tag = new TagStruct() { GLCode = "Deposits Received" },
                            FontBold = true
                        });

                        for (int GarletorCount = 0; GarletorCount < PaymentsRows.Count; ++GarletorCount)
                        {
                            Rows.Add(PaymentsRows[GarletorCount]);
                        }

                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Total",
                            Tag = new TagStruct() { GLCode = "Total Deposits" },
                            FontBold = true,

                            GLCode = "",
                            GLDescription = "",
                            Folio = "",
                            EffectiveDate = "",
                            BankDate = "",
                            CaptureDate = "",
                            ExclTax = "",
                            Tax = "",
                            InclTax = "",
                            TaxPercentage = "",
                            TotalCredit = formatStringForDayEnd(CollectionsCheckIncl)
                        });

                        // Totals.DepositsTotal is set only when deposit rows exist.
                        Totals.DepositsTotal = CollectionsCheckIncl;

                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "",
                            FontBold = true,
                            Tag = new TagStruct() { GLCode = "" }
                        });
                    }
                    // Cleared so that the other-payments pass starts with no rows.
                    PaymentsRows = new List<AccountingSummaryExportRow>();


                    // A fresh dedupe list lets a GL code that already produced a deposit row also
                    // produce an other-payment row.
                    CheckTransaction1List = new List<string>();
                    CollectionsCheckIncl = 0.00M;

                    if (ReportData7.Transactions != null && ReportData7.Transactions.Count > 0)//ALL other positive lines
                    {
                        for (int Index = 0; Index < ReportData7.Transactions.Count; Index++)
                        {
                            if ((AccountingType == Enums.ReportAccountingType.CloseAndPost) ||
                              (ReportData7.Transactions[Index].ReconID == pReconID) ||
                              (ReportData7.Transactions[Index].IsReversal))
                            {
                                // Payment type 20 records without a positive InvoiceID belong to
                                // Payments Made and are skipped here; type 20 records that have an
                                // invoice can still appear as other payments.
                                if (ReportData7.Transactions[Index].PaymentTypeID == 20 && ReportData7.Transactions[Index].InvoiceID <= 0)
                                    continue;


                                // Other payments are the records that isDeposit rejects, taking
                                // the first record for each GL code.
                                if ((ReportData7.Transactions[Index].PaymentTypeID > 0 || ReportData7.Transactions[Index].IsReFund) &&
                                    !isDeposit(ReportData7.Transactions[Index], ReportData7.Balances.CloseDate) &&
                                    (!CheckTransaction1List.Contains(ReportData7.Transactions[Index].GLCode)))
                                {

                                    CheckTransaction1List.Add(ReportData7.Transactions[Index].GLCode);
                                    decimal TempAmountIncl = 0.00M;
                                    decimal TempAmountTax = 0.00M;
                                    // getPaymentBalances receives the (0, 0) tax pair, because
                                    // payments are not split by tax; only the inclusive output is
                                    // used for these rows.
                                    if (getPaymentBalances(ReportData7.Transactions[Index].GLCode,
                                          new KeyValuePair<int, double>(0, 0.00D),
                                          out TempAmountIncl,
                                          out TempAmountTax, false, true, true, ReportData7,
                                           AccountingType, pReconID))
                                    {
                                        // Only the inclusive amount is negated; the tax output is
                                        // not used in this section.
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                            ReportData7.Transactions[Index].AdjustNegativeAmount)
                                        {
                                            TempAmountIncl *= -1.00M;
                                        }

                                        CollectionsCheckIncl += TempAmountIncl;



                                        var Line = new AccountingSummaryExportRow();
                                        Line.Debtor = ReportData7.Balances.Debtor;
                                        // Tagged IsInvoiced and not IsPaymentMade, which
                                        // distinguishes these rows from the Payments Made rows
                                        // below.
                                        Line.Tag = new TagStruct()
                                        {
                                            GLCode = ReportData7.Transactions[Index].GLCode,
                                            IsPayment = true,
                                            IsInvoiced = true,
                                            IsPaymentMade = false,
                                            ExcludeOthers = true,
                                            TaxID = -1
                                        };

                                        Line.GLCode = ReportData7.Transactions[Index].GLCode;
                                        Line.GLDescription = ReportData7.Transactions[Index].GLDescription;
                                        Line.Folio = string.Empty;
                                        Line.EffectiveDate = string.Empty;
                                        Line.BankDate = string.Empty;
                                        Line.CaptureDate = string.Empty;

                                        Line.ExclTax = string.Empty;
                                        Line.Tax = string.Empty;
                                        Line.InclTax = string.Empty;
                                        Line.TaxPercentage = string.Empty;
                                        Line.TotalCredit = formatStringForDayEnd(TempAmountIncl);
                                        Line.FontBold = false;

                                        PaymentsRows.Add(Line);
                                    }
                                }
                            }
                        }
                    }

                    // After this, CollectionsExcl holds deposits plus other payments: 500.00 +
                    // 200.00 = 700.00.
                    CollectionsExcl += CollectionsCheckIncl;

                    // Adds the Payments heading here only if the deposit pass did not already add
                    // it.
                    if (CollectionsExcl != 0.00M && !FontShow)
                    {
                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Payments",
                            Tag = new TagStruct() { GLCode = "Payments" },
                            FontBold = true
                        });

                        FontShow = true;
                    }


                    if (PaymentsRows.Count > 0)
                    {
                        // Other payments are sorted by GL code and printed under their own
                        // heading, followed by a Total row in TotalCredit and a spacer.
                        PaymentsRows = PaymentsRows.OrderBy(I => I.GLCode).ToList();

                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Other Payments",
                            Tag = new TagStruct() { GLCode = "Other Payments Received" },
                            FontBold = true
                        });

                        for (int GarletorCount = 0; GarletorCount < PaymentsRows.Count; ++GarletorCount)
                        {
                            Rows.Add(PaymentsRows[GarletorCount]);
                        }

                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Total",
                            Tag = new TagStruct() { GLCode = "Total Other Payments" },
                            FontBold = true,

                            GLCode = "",
                            GLDescription = "",
                            Folio = "",
                            EffectiveDate = "",
                            BankDate = "",
                            CaptureDate = "",
                            ExclTax = "",
                            Tax = "",
                            InclTax = "",
                            TaxPercentage = "",
                            TotalCredit = formatStringForDayEnd(CollectionsCheckIncl)
                        });

                        // Totals.PaymentsTotal holds only the other payments, not the deposits.
                        Totals.PaymentsTotal = CollectionsCheckIncl;



                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "",
                            FontBold = true,
                            Tag = new TagStruct() { GLCode = "" }
                        });
                    }
                    // Cleared so that the Payments Made section starts empty.
                    PaymentsRows = new List<AccountingSummaryExportRow>();

                    // Total Payments shows deposits plus other payments in TotalCredit, and only
                    // when that sum is non-zero.
                    if (CollectionsExcl != 0.00M)
                    {
                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Total Payments",
                            Tag = new TagStruct() { GLCode = "Total Payments" },
                            FontBold = true,

                            GLCode = "",
                            GLDescription = "",
                            Folio = "",
                            EffectiveDate = "",
                            BankDate = "",
                            CaptureDate = "",
                            ExclTax = "",
                            Tax = "",
                            InclTax = "",
                            TaxPercentage = "",
                            TotalCredit = formatStringForDayEnd(CollectionsExcl)

                        });


                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "",
                            FontBold = true,
                            Tag = new TagStruct() { GLCode = "" }
                        });
                    }


                    // Collections are added to PaymentsBalance in every mode, though only
                    // CloseAndPost prints the Grand Total.
                    PaymentsBalance += CollectionsExcl;


                    // Both branches build Payments Made from payment type 20 records without a
                    // positive InvoiceID. They differ in which records count, in sorting, in the
                    // total row, and in where the sum ends up.
                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost)
                    {
                        CheckTransaction1List = new List<string>();
                        CollectionsCheckIncl = 0.00M;
                        if (ReportData7.Transactions != null && ReportData7.Transactions.Count > 0)//payment made
                        {
                            for (int Index = 0; Index < ReportData7.Transactions.Count; Index++)
                            {
                                // Inside this branch AccountingType is CloseAndPost, so this check
                                // passes for every record.
                                if ((AccountingType == Enums.ReportAccountingType.CloseAndPost) ||
                                  (ReportData7.Transactions[Index].ReconID == pReconID) ||
                                  (ReportData7.Transactions[Index].IsReversal))
                                {
                                    if (ReportData7.Transactions[Index].PaymentTypeID == 20 &&
                                        ReportData7.Transactions[Index].InvoiceID <= 0 &&
                                        (!CheckTransaction1List.Contains(ReportData7.Transactions[Index].GLCode)))
                                    {
                                        CheckTransaction1List.Add(ReportData7.Transactions[Index].GLCode);
                                        decimal TempAmountIncl = 0.00M;
                                        decimal TempAmountTax = 0.00M;
                                        // Uses the same (0, 0) tax pair as other payments, with
                                        // the boolean flags set differently.
                                        if (getPaymentBalances(ReportData7.Transactions[Index].GLCode,
                                                new KeyValuePair<int, double>(0, 0.00D),
                                                out TempAmountIncl,
                                                out TempAmountTax, true, false, false,
                                                ReportData7, AccountingType, pReconID))
                                        {
                                            // The sign follows AdjustNegativeAmount. ExclTax shows
                                            // the inclusive amount minus the tax output, and the
                                            // tax output is not negated.
                                            if (ReportData7.Transactions[Index].AdjustNegativeAmount)
                                            {
                                                TempAmountIncl *= -1.00M;
                                            }

                                            CollectionsCheckIncl += TempAmountIncl;



                                            var Line = new AccountingSummaryExportRow();
                                            Line.Debtor = ReportData7.Balances.Debtor;
                                            Line.Tag = new TagStruct()
                                            {
                                                GLCode = ReportData7.Transactions[Index].GLCode,
                                                IsPayment = true,
                                                IsInvoiced = false,
                                                IsPaymentMade = true,
                                                TaxID = -1
                                            };

                                            Line.GLCode = ReportData7.Transactions[Index].GLCode;
                                            Line.GLDescription = ReportData7.Transactions[Index].GLDescription;
                                            Line.Folio = string.Empty;
                                            Line.EffectiveDate = string.Empty;
                                            Line.BankDate = string.Empty;
                                            Line.CaptureDate = string.Empty;

                                            Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                            Line.Tax = formatStringForDayEnd(TempAmountTax);
                                            Line.InclTax = formatStringForDayEnd(TempAmountIncl);
                                            Line.TaxPercentage = formatStringForDayEnd(0.00M);
                                            Line.FontBold = false;

                                            PaymentsRows.Add(Line);
                                        }
                                    }
                                }
                            }
                        }

                        // In CloseAndPost the payments-made total joins PaymentsBalance, and so
                        // the Grand Total, even when no rows were made.
                        PaymentsBalance += CollectionsCheckIncl;


                        if (PaymentsRows.Count > 0)
                        {

                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Payments Made",
                                Tag = new TagStruct() { GLCode = "Payments Made" },
                                FontBold = true
                            });

                            // Sorted by GL code, followed by a Total row that shows the sum in
                            // InclTax.
                            PaymentsRows = PaymentsRows.OrderBy(I => I.GLCode).ToList();

                            for (int GarletorCount = 0; GarletorCount < PaymentsRows.Count; ++GarletorCount)
                            {
                                Rows.Add(PaymentsRows[GarletorCount]);
                            }
                            // Cleared right after copying, so the Other section can reuse
                            // PaymentsRows.
                            PaymentsRows = new List<AccountingSummaryExportRow>();

                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Total",
                                Tag = new TagStruct() { GLCode = "Total Payments Made" },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = "",
                                InclTax = formatStringForDayEnd(CollectionsCheckIncl),

                            });


                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "",
                                FontBold = true,
                                Tag = new TagStruct() { GLCode = "" }
                            });
                        }
                    }
                    else
                    {

                        // Branch for modes other than CloseAndPost: only records of pReconID or
                        // reversals count.
                        CheckTransaction1List = new List<string>();
                        CollectionsCheckIncl = 0.00M;
                        if (ReportData7.Transactions != null && ReportData7.Transactions.Count > 0)//payment made
                        {
                            for (int Index = 0; Index < ReportData7.Transactions.Count; Index++)
                            {
                                if ((ReportData7.Transactions[Index].ReconID == pReconID) || (ReportData7.Transactions[Index].IsReversal))
                                {
                                    if (ReportData7.Transactions[Index].PaymentTypeID == 20 &&
                                        ReportData7.Transactions[Index].InvoiceID <= 0 &&
                                        (!CheckTransaction1List.Contains(ReportData7.Transactions[Index].GLCode)))
                                    {
                                        CheckTransaction1List.Add(ReportData7.Transactions[Index].GLCode);
                                        decimal TempAmountIncl = 0.00M;
                                        decimal TempAmountTax = 0.00M;
                                        if (getPaymentBalances(ReportData7.Transactions[Index].GLCode,
                                                new KeyValuePair<int, double>(0, 0.00D),
                                                out TempAmountIncl,
                                                out TempAmountTax, true, false, false,
                                                ReportData7, AccountingType, pReconID))
                                        {
                                            // Here too the sign follows AdjustNegativeAmount
                                            // alone, since this branch has no CloseAndPost check.
                                            if (ReportData7.Transactions[Index].AdjustNegativeAmount)
                                            {
                                                TempAmountIncl *= -1.00M;
                                            }

                                            CollectionsCheckIncl += TempAmountIncl;



                                            var Line = new AccountingSummaryExportRow();
                                            Line.Debtor = ReportData7.Balances.Debtor;
                                            Line.Tag = new TagStruct()
                                            {
                                                GLCode = ReportData7.Transactions[Index].GLCode,
                                                IsPayment = true,
                                                IsInvoiced = false,
                                                IsPaymentMade = true,
                                                TaxID = -1
                                            };

                                            Line.GLCode = ReportData7.Transactions[Index].GLCode;
                                            Line.GLDescription = ReportData7.Transactions[Index].GLDescription;
                                            Line.Folio = string.Empty;
                                            Line.EffectiveDate = string.Empty;
                                            Line.BankDate = string.Empty;
                                            Line.CaptureDate = string.Empty;

                                            Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                            Line.Tax = formatStringForDayEnd(TempAmountTax);
                                            Line.InclTax = formatStringForDayEnd(TempAmountIncl);
                                            Line.TaxPercentage = formatStringForDayEnd(0.00M);
                                            Line.FontBold = false;

                                            PaymentsRows.Add(Line);
                                        }
                                    }
                                }
                            }
                        }
                        // Rows print in record order, with no sort and no total row. The sum goes
                        // to Totals.PaymentsMadeTotal and is not added to PaymentsBalance.
                        if (PaymentsRows.Count > 0)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Payments Made",
                                Tag = new TagStruct() { GLCode = "Payments Made" },
                                FontBold = true
                            });

                            for (int GarletorCount = 0; GarletorCount < PaymentsRows.Count; ++GarletorCount)
                            {
                                Rows.Add(PaymentsRows[GarletorCount]);
                            }
                            PaymentsRows = new List<AccountingSummaryExportRow>();


                            // Set only when payments-made rows exist; otherwise the field keeps
                            // its default.
                            Totals.PaymentsMadeTotal = CollectionsCheckIncl;

                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "",
                                FontBold = true,
                                Tag = new TagStruct() { GLCode = "" }
                            });
                        }
                    }

                    // The Other section and the Grand Total exist only in CloseAndPost.
                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost)
                    {
                        // ReportData5 is rebuilt from all expense records not marked
                        // ExcludeFromOthers, replacing the isExpense selection used by the
                        // per-centre expense section.
                        ReportData5 = new Structs.AccountingExportStruct()
                        {
                            Balances = ReportData.Balances,
                            Transactions = ReportData.Transactions != null && ReportData.Transactions.Count > 0 ?
                            ReportData.Transactions.Where(T => T.ExpenseTypeID > 0 && !T.ExcludeFromOthers).ToList() : new List<Structs.AccountingTransStruct>(),
                        };

                        CheckTransaction1List = new List<string>();
                        decimal OtherExclTotal = 0.00M;
                        decimal OtherTaxTotal = 0.00M;
                        if (ReportData5.Transactions != null && ReportData5.Transactions.Count > 0)//expense transactions
                        {
                            for (int Index = 0; Index < ReportData5.Transactions.Count; ++Index)
                            {
                                // Always true in this branch. The ExpenseTypeID and
                                // ExcludeFromOthers tests repeat the selection filter, which
                                // leaves the GL code dedupe as the check that actually filters.
                                if ((AccountingType == Enums.ReportAccountingType.CloseAndPost) ||
                           (ReportData5.Transactions[Index].ReconID == pReconID) ||
                           (ReportData5.Transactions[Index].IsReversal))
                                {
                                    if (ReportData5.Transactions[Index].ExpenseTypeID > 0 && !ReportData5.Transactions[Index].ExcludeFromOthers
                                        && (!CheckTransaction1List.Contains(ReportData5.Transactions[Index].GLCode)))
                                    {
                                        CheckTransaction1List.Add(ReportData5.Transactions[Index].GLCode);
                                        for (int TaxCount = 0; TaxCount < TaxPercentageList.Count; ++TaxCount)
                                        {
                                            decimal TempAmountIncl = 0.00M;
                                            decimal TempAmountTax = 0.00M;

                                            var ListTransList = new List<BalanceStruct>();
                                            // Refunds (IsReFund set, or GarletorCache.IsRefund
                                            // true for the expense type) and expense type 13 are
                                            // split into non-deposit and deposit requests, as in
                                            // the expense section; here the split applies in
                                            // CloseAndPost as well.
                                            if (ReportData5.Transactions[Index].IsReFund || GarletorCache.IsRefund(ReportData5.Transactions[Index].ExpenseTypeID) ||
                                                ReportData5.Transactions[Index].ExpenseTypeID == 13)
                                            {
                                                ListTransList.Add(new BalanceStruct()
                                                {
                                                    GLCode = ReportData5.Transactions[Index].GLCode,
                                                    Tax = TaxPercentageList[TaxCount],
                                                    Transactions = ReportData5.Transactions,
                                                    AccountingType = AccountingType,
                                                    ReconID = pReconID,
                                                    IsDeposit = false,
                                                    CheckDeposits = true,
                                                    CloseDate = ReportData5.Balances.CloseDate,
                                                    IsExpense = ReportData5.Transactions[Index].ExpenseTypeID > 0,
                                                    IsLevies = false,
                                                    OnlyCreditNote = false,
                                                    ExludeOthers = false
                                                });
                                                ListTransList.Add(new BalanceStruct()
                                                {
                                                    GLCode = ReportData5.Transactions[Index].GLCode,
                                                    Tax = TaxPercentageList[TaxCount],
                                                    Transactions = ReportData5.Transactions,
                                                    AccountingType = AccountingType,
                                                    ReconID = pReconID,
                                                    IsDeposit = true,
                                                    CheckDeposits = true,
                                                    CloseDate = ReportData5.Balances.CloseDate,
                                                    IsExpense = ReportData5.Transactions[Index].ExpenseTypeID > 0,
                                                    IsLevies = false,
                                                    OnlyCreditNote = false,
                                                    ExludeOthers = false
                                                });
                                            }
                                            else
                                            {
                                                ListTransList.Add(new BalanceStruct()
                                                {
                                                    GLCode = ReportData5.Transactions[Index].GLCode,
                                                    Tax = TaxPercentageList[TaxCount],
                                                    Transactions = ReportData5.Transactions,
                                                    AccountingType = AccountingType,
                                                    ReconID = pReconID,
                                                    IsDeposit = false,
                                                    CheckDeposits = false,
                                                    CloseDate = ReportData5.Balances.CloseDate,
                                                    IsExpense = ReportData5.Transactions[Index].ExpenseTypeID > 0,
                                                    IsLevies = false,
                                                    OnlyCreditNote = false,
                                                    ExludeOthers = false
                                                });
                                            }

                                            foreach (BalanceStruct TransList in ListTransList)
                                            {
                                                // This getBalances overload takes the whole request,
                                                // and each true answer becomes a row.
                                                if (getBalances(TransList, out TempAmountIncl, out TempAmountTax))
                                                {
                                                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost &&
                                                        ReportData5.Transactions[Index].AdjustNegativeAmount)
                                                    {
                                                        TempAmountIncl *= -1.00M;
                                                        TempAmountTax *= -1.00M;
                                                    }

                                                    OtherExclTotal += TempAmountIncl;
                                                    OtherTaxTotal += TempAmountTax;

                                                    var Line = new AccountingSummaryExportRow();
                                                    Line.Debtor = ReportData5.Balances.Debtor;

                                                    // ExcludeOthers comes from the request, which sets
                                                    // it to false in all three request shapes above.
                                                    Line.Tag = new TagStruct()
                                                    {
                                                        GLCode = ReportData5.Transactions[Index].GLCode,
                                                        ExcludeOthers = TransList.ExludeOthers,
                                                        IsExpense = ReportData5.Transactions[Index].ExpenseTypeID > 0,
                                                        IsDeposit = TransList.IsDeposit,
                                                        TaxPercentage = TaxPercentageList[TaxCount].Value,
                                                        TaxID = TaxPercentageList[TaxCount].Key,
                                                    };

                                                    Line.GLCode = ReportData5.Transactions[Index].GLCode;
                                                    Line.GLDescription = ReportData5.Transactions[Index].GLDescription;
                                                    Line.Folio = string.Empty;
                                                    Line.EffectiveDate = string.Empty;
                                                    Line.BankDate = string.Empty;
                                                    Line.CaptureDate = string.Empty;

                                                    Line.ExclTax = formatStringForDayEnd(TempAmountIncl - TempAmountTax);
                                                    Line.Tax = formatStringForDayEnd(TempAmountTax);
                                                    Line.InclTax = formatStringForDayEnd(TempAmountIncl);

                                                    Line.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(TaxPercentageList[TaxCount].Value));
                                                    Line.FontBold = false;

                                                    // Other rows go into PaymentsRows, which was emptied
                                                    // after Payments Made, and they print unsorted.
                                                    PaymentsRows.Add(Line);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        // Other gets a heading, its rows, a Total Other row and a spacer only when
                        // at least one row exists.
                        if (PaymentsRows.Count > 0)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Other",
                                Tag = new TagStruct() { GLCode = "Other" },
                                FontBold = true
                            });

                            for (int GarletorCount = 0; GarletorCount < PaymentsRows.Count; ++GarletorCount)
                            {
                                Rows.Add(PaymentsRows[GarletorCount]);
                            }

                            PaymentsRows = new List<AccountingSummaryExportRow>();


                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Total Other",
                                Tag = new TagStruct() { GLCode = "Total Other" },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = formatStringForDayEnd(OtherExclTotal - OtherTaxTotal),
                                Tax = formatStringForDayEnd(OtherTaxTotal),
                                InclTax = formatStringForDayEnd(OtherExclTotal),
                            });

                            // Totals.OtherTotal receives the inclusive Other total.
                            Totals.OtherTotal = OtherExclTotal;


                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "",
                                FontBold = true,
                                Tag = new TagStruct() { GLCode = "" }
                            });
                        }


                        // OtherExclTotal grows only when a row is made, so with no rows this adds
                        // 0.
                        PaymentsBalance += OtherExclTotal;


                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "",
                            FontBold = true,
                            Tag = new TagStruct() { GLCode = "" }
                        });

                        // Grand Total adds revenue, collections, payments made and Other, all
                        // inclusive. For example, 1150.00 + 700.00 + 50.00 + 20.00 prints 1920.00
                        // in InclTax.
                        Rows.Add(new AccountingSummaryExportRow()
                        {
                            Debtor = "Grand Total",
                            FontBold = true,
                            Tag = new TagStruct() { GLCode = "Grand Total" },

                            GLCode = "",
                            GLDescription = "",
                            Folio = "",
                            EffectiveDate = "",
                            BankDate = "",
                            CaptureDate = "",
                            ExclTax = "",
                            Tax = "",
                            InclTax = formatStringForDayEnd(PaymentsBalance)
                        });
                    }




                    // A bold spacer comes before the GRV block in every mode.
                    Rows.Add(new AccountingSummaryExportRow()
                    {
                        Debtor = "",
                        FontBold = true,
                        Tag = new TagStruct() { GLCode = "" }
                    });

                    //Grv's
                    decimal GRVExcl = 0.00M;
                    // GRV figures start at zero and stay zero when there are no GRV invoices, so
                    // none of the supplier rows print.
                    decimal GRVTax = 0.00M;
                    decimal OtherGRVsExcl = 0.00M;
                    decimal OtherGRVsTax = 0.00M;
                    decimal COSExcl = 0.00M;
                    decimal COSTax = 0.00M;
                    decimal DeliveryExcl = 0.00M;
                    decimal DeliveryTax = 0.00M;
                    decimal DiscountExcl = 0.00M;
                    decimal DiscountTax = 0.00M;
                    // Five getGRVBalances calls split the GRV invoices into figures. The first
                    // three use one overload whose first and fifth flags choose the bucket; the
                    // last two use another overload for fees and discount.
                    if (ReportData.GRVInvoices != null && ReportData.GRVInvoices.Count > 0)
                    {
                        //COS
                        getGRVBalances(false, ReportData,
                            AccountingType, pReconID, false, string.Empty, out COSExcl, out COSTax);

                        // Same as the COS call but with the fifth flag true; only the excl part,
                        // GRVExcl minus GRVTax, is summed and printed.
                        getGRVBalances(false, ReportData,
                            AccountingType, pReconID, true, string.Empty, out GRVExcl, out GRVTax);

                        // The first flag set to true gives the figures printed as General
                        // Expenses.
                        getGRVBalances(true, ReportData,
                            AccountingType, pReconID, false, string.Empty, out OtherGRVsExcl, out OtherGRVsTax);

                        //Fee's
                        getGRVBalances(true, false,
                            string.Empty, ReportData, out DeliveryExcl, out DeliveryTax);

                        //Discount
                        getGRVBalances(false, true,
                            string.Empty, ReportData, out DiscountExcl, out DiscountTax);

                        // The supplier balance sums the five parts, using GRVExcl net of its tax.
                        // For example, COS 115.00 and GRV 230.00 with 30.00 tax, with the other
                        // parts at 0, give 315.00.
                        decimal ExclBalance = COSExcl + (GRVExcl - GRVTax) + OtherGRVsExcl +
                            DeliveryExcl + DiscountExcl;
                        // The supplier heading row, keyed by mSuppliersGLCode, shows the balance
                        // in TotalCredit and prints only when the balance is non-zero.
                        if (ExclBalance != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = mSuppliersGLCode,
                                Tag = new TagStruct() { GLCode = mSuppliersGLCode, SupplierName = string.Empty },
                                FontBold = true,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = "",
                                InclTax = "",
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(ExclBalance)
                            });
                        }
                        // Each part prints as its own non-bold row only when non-zero, and all are
                        // tagged with mSuppliersGLCode and an empty supplier name.
                        if (COSExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "C.O.S. (Incl.)",
                                Tag = new TagStruct() { GLCode = mSuppliersGLCode, SupplierName = string.Empty },
                                FontBold = false,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = formatStringForDayEnd(COSTax),
                                InclTax = "",
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(COSExcl)
                            });
                        }

                        // Shows Tax as a fixed "0.00" and TotalCredit as GRVExcl minus GRVTax,
                        // matching how this part enters the balance.
                        if (GRVExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "C.O.S. (Excl.)",
                                Tag = new TagStruct() { GLCode = mSuppliersGLCode, SupplierName = string.Empty },
                                FontBold = false,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = "0.00",
                                InclTax = "",
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(GRVExcl - GRVTax)
                            });
                        }

                        if (OtherGRVsExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "General Expenses",
                                Tag = new TagStruct() { GLCode = mSuppliersGLCode, SupplierName = string.Empty },
                                FontBold = false,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = formatStringForDayEnd(OtherGRVsTax),
                                InclTax = "",
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(OtherGRVsExcl)
                            });
                        }

                        if (DeliveryExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Delivery Fee",
                                Tag = new TagStruct() { GLCode = mSuppliersGLCode, SupplierName = string.Empty },
                                FontBold = false,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = formatStringForDayEnd(DeliveryTax),
                                InclTax = "",
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(DeliveryExcl)
                            });
                        }

                        if (DiscountExcl != 0.00M)
                        {
                            Rows.Add(new AccountingSummaryExportRow()
                            {
                                Debtor = "Discount",
                                Tag = new TagStruct() { GLCode = mSuppliersGLCode, SupplierName = string.Empty },
                                FontBold = false,

                                GLCode = "",
                                GLDescription = "",
                                Folio = "",
                                EffectiveDate = "",
                                BankDate = "",
                                CaptureDate = "",
                                ExclTax = "",
                                Tax = formatStringForDayEnd(DiscountTax),
                                InclTax = "",
                                TaxPercentage = "",
                                TotalCredit = formatStringForDayEnd(DiscountExcl)
                            });
                        }



                    }
                }

                // Also reached with empty rows when the transaction-or-GRV check failed;
                // ReportData is passed back as it was given.
                return new AccountingSummaryExportModel() { Labels = Labels, Rows = Rows, ReportData = ReportData, Totals = Totals };
            }
            catch (Exception ex)
            {
                // Rethrows the caught exception, so the caller sees the failure and receives no
                // model.
                throw ex;
            }
        }

    }
}
