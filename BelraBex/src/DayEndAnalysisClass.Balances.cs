/*
 * Computes ledger balances for day-end and month-end accounting reports, and checks that
 * consecutive day ends reconcile with each other. The private balance helpers each walk the
 * transactions or GRV invoices of an AccountingExportStruct or BalanceStruct. They apply a chain
 * of filters such as reconciliation ID, GL code, tax pair, revenue centre and deposit status, then
 * sum Amount and TaxAmount into out parameters. isSales and isExpense classify a single
 * transaction by the same kind of rules. The two public Verify methods walk the list from
 * SdlMonthEnds.ListDayEnds in order, carry running closing totals from one day end into the next
 * day's opening, and stop at the first pair of figures that Compare finds more than 0.1 apart.
 */
using System;
using System.Collections.Generic;
using static BelraBex.Structs;
using SBase;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {

        /// <summary>
        /// Decides whether one transaction counts as a sale. It must pass the reconciliation test
        /// and carry no payment type, expense type or levy. In CloseAndPost mode the reconciliation
        /// test is skipped, but GL codes ending in " (Credit Note)" are rejected as well. Example:
        /// a transaction with PaymentTypeID 3 returns false in every mode, while one with all three
        /// IDs at zero from another reconciliation returns true only in CloseAndPost mode.
        /// </summary>
        private static bool isSales(Structs.AccountingTransStruct pTran, int pReconID, Enums.ReportAccountingType pAccountingType)
        {
            // Outside CloseAndPost, only transactions of the given reconciliation, or reversals
            // from any reconciliation, can qualify; CloseAndPost takes transactions from every
            // reconciliation.
            if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
            {
                if (pTran.ReconID != pReconID && !pTran.IsReversal)
                {
                    return false;
                }
            }
            if (pTran.PaymentTypeID > 0)
            {
                return false;
            }

            // Taken with the next block, expense transactions are rejected in both modes; only
            // CloseAndPost adds the credit-note GL code test.
            if (pAccountingType == Enums.ReportAccountingType.CloseAndPost)
            {
                if (pTran.ExpenseTypeID > 0 || pTran.GLCode.EndsWith(" (Credit Note)"))
                {
                    return false;
                }
            }
            if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
            {
                if (pTran.ExpenseTypeID > 0)
                {
                    return false;
                }
            }

            if (pTran.LevyID > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sums Amount and TaxAmount of the transactions posted to one GL code at one tax ID and
        /// percentage, kept either to normal sales or to returns. Unlike the getBalances overloads,
        /// it applies no reconciliation or CloseAndPost test. Returns true when at least one row
        /// was added, so true with a zero balance means the matched amounts cancelled out; false
        /// means nothing matched or the list was null or empty.
        /// </summary>
        private static bool getSalesBalances(string pSelectedGLCode, KeyValuePair<int, double> pTax, out decimal balance, out decimal taxBalance, Structs.AccountingExportStruct ReportData,
                                                         bool pIsReturns, int pPosRevenueID, bool pDisplayRevCentres)
        {
            bool _result = false;
            balance = 0; taxBalance = 0;
            try
            {
                if (ReportData.Transactions != null && ReportData.Transactions.Count > 0)
                {
                    for (var i = 0; i < ReportData.Transactions.Count; i++)
                    {
                        // Rows with both Amount and TaxAmount at zero are skipped, so they never
                        // set the result to true.
                        if (ReportData.Transactions[i].Amount != 0 || ReportData.Transactions[i].TaxAmount != 0)
                        {
                            // When revenue centres are not displayed every centre is included;
                            // otherwise only rows of the requested PosRevenueID count.
                            if (!pDisplayRevCentres || ReportData.Transactions[i].PosRevenueID == pPosRevenueID)
                            {
                                // Because && binds tighter than ||, this keeps rows with no return
                                // date (isDateMinValue true) for sales, and rows that have one for
                                // returns.
                                if (!pIsReturns && isDateMinValue(ReportData.Transactions[i].ReturnedDate) || pIsReturns && !isDateMinValue(ReportData.Transactions[i].ReturnedDate))
                                {
                                    if (pSelectedGLCode == ReportData.Transactions[i].GLCode)
                                    {
                                        // Both the tax ID (Key) and the percentage (Value) must
                                        // match exactly, so a row at the same rate under another
                                        // tax ID is not counted.
                                        if (pTax.Value == ReportData.Transactions[i].TaxPercentage && pTax.Key == ReportData.Transactions[i].TaxID)
                                        {
                                            balance += ReportData.Transactions[i].Amount;
                                            taxBalance += ReportData.Transactions[i].TaxAmount;
                                            _result = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the error is logged, and the sums and result gathered up to that
                // row are what the caller receives.
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }

        /// <summary>
        /// BalanceStruct form of the GL and tax balance lookup. It uses the same filter chain as
        /// the string-argument overload, except that it can split deposits from other rows through
        /// CheckDeposits and IsDeposit, and it has no revenue-centre filter. Returns true when at
        /// least one nonzero row was summed.
        /// </summary>
        private static bool getBalances(BalanceStruct pBalanceStruct, out decimal balance, out decimal taxBalance)
        {
            bool _result = false;
            balance = 0; taxBalance = 0;
            try
            {
                if (pBalanceStruct.Transactions != null && pBalanceStruct.Transactions.Count > 0)
                {
                    for (var i = 0; i < pBalanceStruct.Transactions.Count; i++)
                    {
                        if (pBalanceStruct.Transactions[i].Amount != 0 || pBalanceStruct.Transactions[i].TaxAmount != 0)
                        {
                            // A row passes this first gate when only credit notes are wanted, when
                            // the mode is CloseAndPost, when it belongs to the reconciliation, or
                            // when it is a reversal.
                            if (pBalanceStruct.OnlyCreditNote || pBalanceStruct.AccountingType == Enums.ReportAccountingType.CloseAndPost || pBalanceStruct.Transactions[i].ReconID == pBalanceStruct.ReconID || pBalanceStruct.Transactions[i].IsReversal)
                            {
                                // Operator precedence makes this read as OnlyCreditNote, or
                                // CloseAndPost with a credit-note GL code, or IsLevies == (LevyID
                                // > 0). So with IsLevies false, levy rows are dropped unless one
                                // of the first two holds, and with IsLevies true only levy rows
                                // pass that last test.
                                if (pBalanceStruct.OnlyCreditNote || (pBalanceStruct.AccountingType == Enums.ReportAccountingType.CloseAndPost && pBalanceStruct.Transactions[i].GLCode.EndsWith(" (Credit Note)") || pBalanceStruct.IsLevies == pBalanceStruct.Transactions[i].LevyID > 0))
                                {
                                    // When only credit notes are wanted, the row must also carry a
                                    // CreditNoteID above zero.
                                    if (!pBalanceStruct.OnlyCreditNote || pBalanceStruct.Transactions[i].CreditNoteID > 0)
                                    {
                                        // With CheckDeposits off, deposit status is ignored. With
                                        // it on, isDeposit against CloseDate must equal IsDeposit,
                                        // so one call collects deposits and another collects the
                                        // rest.
                                        if (!pBalanceStruct.CheckDeposits || isDeposit(pBalanceStruct.Transactions[i], pBalanceStruct.CloseDate) == pBalanceStruct.IsDeposit)
                                        {
                                            if (pBalanceStruct.GLCode == pBalanceStruct.Transactions[i].GLCode)
                                            {
                                                if (pBalanceStruct.Tax.Value == pBalanceStruct.Transactions[i].TaxPercentage && pBalanceStruct.Tax.Key == pBalanceStruct.Transactions[i].TaxID)
                                                {
                                                    // The ExludeOthers match applies only to expense
                                                    // lookups in CloseAndPost mode; any other mode, or a
                                                    // lookup that is not for expenses, accepts the row.
                                                    if (pBalanceStruct.AccountingType != Enums.ReportAccountingType.CloseAndPost || (!pBalanceStruct.IsExpense || pBalanceStruct.ExludeOthers == pBalanceStruct.Transactions[i].ExcludeFromOthers))
                                                    {
                                                        balance += pBalanceStruct.Transactions[i].Amount;
                                                        taxBalance += pBalanceStruct.Transactions[i].TaxAmount;
                                                        _result = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }


        /// <summary>
        /// Parameter-list form of the GL and tax balance lookup, reading transactions from
        /// ReportData. It keeps the same gates as the BalanceStruct overload but filters by revenue
        /// centre instead of deposit status. Example: with pOnlyCreditNote true, AccountingType
        /// DayEnd and a row from another reconciliation with CreditNoteID 5, the first two gates
        /// pass on pOnlyCreditNote, and the row is summed if its GL code and tax pair match.
        /// </summary>
        private static bool getBalances(string pSelectedGLCode, KeyValuePair<int, double> pTax, out decimal balance, out decimal taxBalance, bool pIsExpenseType, bool pExludeOthers, bool pIsLevies,
                                                         Structs.AccountingExportStruct ReportData, Enums.ReportAccountingType AccountingType, int pReconID, bool pOnlyCreditNote, int pPosRevenueID, bool pDisplayRevCentres)
        {
            bool _result = false;
            balance = 0; taxBalance = 0;
            try
            {
                if (ReportData.Transactions != null && ReportData.Transactions.Count > 0)
                {
                    for (var i = 0; i < ReportData.Transactions.Count; i++)
                    {
                        if (ReportData.Transactions[i].Amount != 0 || ReportData.Transactions[i].TaxAmount != 0)
                        {
                            if (pOnlyCreditNote || AccountingType == Enums.ReportAccountingType.CloseAndPost || ReportData.Transactions[i].ReconID == pReconID || ReportData.Transactions[i].IsReversal)
                            {
                                // As in the BalanceStruct overload, the last term compares
                                // pIsLevies with the bool LevyID > 0.
                                if (pOnlyCreditNote || (AccountingType == Enums.ReportAccountingType.CloseAndPost && ReportData.Transactions[i].GLCode.EndsWith(" (Credit Note)") || pIsLevies == ReportData.Transactions[i].LevyID > 0))
                                {
                                    if (!pOnlyCreditNote || ReportData.Transactions[i].CreditNoteID > 0)
                                    {
                                        // pPosRevenueID matters only when pDisplayRevCentres is
                                        // true.
                                        if (!pDisplayRevCentres || pPosRevenueID == ReportData.Transactions[i].PosRevenueID)
                                        {
                                            if (pSelectedGLCode == ReportData.Transactions[i].GLCode)
                                            {
                                                if (pTax.Value == ReportData.Transactions[i].TaxPercentage && pTax.Key == ReportData.Transactions[i].TaxID)
                                                {
                                                    // Only expense lookups in CloseAndPost mode must
                                                    // match the row's ExcludeFromOthers flag.
                                                    if (AccountingType != Enums.ReportAccountingType.CloseAndPost || (!pIsExpenseType || pExludeOthers == ReportData.Transactions[i].ExcludeFromOthers))
                                                    {
                                                        balance += ReportData.Transactions[i].Amount;
                                                        taxBalance += ReportData.Transactions[i].TaxAmount;
                                                        _result = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }

        /// <summary>
        /// Sums Amount only for one GL code; TaxAmount is neither summed nor matched on tax. A row
        /// with Amount zero but a nonzero TaxAmount still passes the first test, so it sets the
        /// result to true while adding nothing. With pIsPayment true, rows are split on isDeposit
        /// against ReportData.Balances.CloseDate: deposits are kept when pIsDeposit is true and the
        /// rest otherwise. With pIsPayment false, pIsDeposit has no effect.
        /// </summary>
        private static bool getBalances(string pSelectedGLCode, Structs.AccountingExportStruct ReportData, Enums.ReportAccountingType AccountingType, int pReconID,
                                                    out decimal balance, bool pIsPayment = false, bool pIsDeposit = false)
        {
            bool _result = false;
            balance = 0;
            try
            {
                if (ReportData.Transactions != null && ReportData.Transactions.Count > 0)
                {
                    for (var i = 0; i < ReportData.Transactions.Count; i++)
                    {
                        if (ReportData.Transactions[i].Amount != 0 || ReportData.Transactions[i].TaxAmount != 0)
                        {
                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost || ReportData.Transactions[i].ReconID == pReconID || ReportData.Transactions[i].IsReversal)
                            {
                                if (!pIsPayment || (pIsDeposit == isDeposit(ReportData.Transactions[i], ReportData.Balances.CloseDate)))
                                {
                                    if (pSelectedGLCode == ReportData.Transactions[i].GLCode)
                                    {
                                        balance += ReportData.Transactions[i].Amount;
                                        _result = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }

        /// <summary>
        /// Totals one invoice-level figure across the GRV invoices of one supplier, or of all
        /// suppliers when pSupplierName is null or empty. Exactly one field is summed per call:
        /// DeliveryFee when pDeliveryFee is true, otherwise Discount when pDiscount is true,
        /// otherwise Amount, so passing both flags as true yields delivery fees. Returns zero for a
        /// null or empty list; after an exception the total so far is returned.
        /// </summary>
        private static decimal getGRVBalances(bool pDeliveryFee, bool pDiscount, string pSupplierName, Structs.AccountingExportStruct ReportData, Enums.ReportAccountingType AccountingType, int pReconID)
        {
            decimal _result = 0;
            try
            {
                if (ReportData.GRVInvoices != null && ReportData.GRVInvoices.Count > 0)
                {
                    for (var i = 0; i < ReportData.GRVInvoices.Count; i++)
                    {
                        if (string.IsNullOrEmpty(pSupplierName) || pSupplierName == ReportData.GRVInvoices[i].SupplierName)
                        {
                            if (pDeliveryFee)
                            {
                                _result += ReportData.GRVInvoices[i].DeliveryFee;
                            }
                            else if (pDiscount)
                            {
                                _result += ReportData.GRVInvoices[i].Discount;
                            }
                            else
                            {
                                _result += ReportData.GRVInvoices[i].Amount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }

        /// <summary>
        /// Totals the GRV detail lines of one supplier, or of all suppliers when pSupplierName is
        /// null or empty, into a gross balance and its tax portion. Each line's net value is
        /// UnitPrice times units received less units returned, plus Discount; for example,
        /// UnitPrice 10 with 5 received, 1 returned and Discount 0 gives 40. Lines fall into three
        /// disjoint sets: general-expense lines when pGeneralExpense is true; otherwise non-general
        /// lines that are either zero-rated (pExclTax true, net only) or taxed (pExclTax false,
        /// gross plus tax).
        /// </summary>
        private static void getGRVBalances(bool pGeneralExpense, Structs.AccountingExportStruct ReportData, Enums.ReportAccountingType AccountingType, int pReconID, bool pExclTax, 
                                                           string pSupplierName, out decimal pBalance, out decimal pTaxBalance)
        {
            decimal _tot = 0, _totTax = 0;
            pBalance = 0; pTaxBalance = 0;

            try
            {
                if (ReportData.GRVInvoices != null && ReportData.GRVInvoices.Count > 0)
                {
                    for (var i = 0; i < ReportData.GRVInvoices.Count; i++)
                    {
                        if (string.IsNullOrEmpty(pSupplierName) || pSupplierName == ReportData.GRVInvoices[i].SupplierName)
                        {
                            for (var j = 0; j < ReportData.GRVInvoices[i].Details.Count; j++)
                            {
                                // Both locals are overwritten for every line; only the out
                                // parameters accumulate across lines and invoices.
                                _tot = (ReportData.GRVInvoices[i].Details[j].UnitPrice * (ReportData.GRVInvoices[i].Details[j].UnitsReceived - ReportData.GRVInvoices[i].Details[j].UnitsReturned) + ReportData.GRVInvoices[i].Details[j].Discount);
                                // The gross value scales the net by (100 + TaxPercentage) / 100,
                                // so the tax portion added below is the gross minus the net.
                                _totTax = _tot * (decimal)((100 + ReportData.GRVInvoices[i].Details[j].TaxPercentage) / 100);

                                if (pGeneralExpense && ReportData.GRVInvoices[i].Details[j].IsGeneralExpense)
                                {
                                    pBalance += _totTax;
                                    pTaxBalance += (_totTax - _tot);
                                }
                                else if (!pGeneralExpense && !ReportData.GRVInvoices[i].Details[j].IsGeneralExpense)
                                {
                                    if (pExclTax)
                                    {
                                        // Excluding tax here means counting zero-rated lines only,
                                        // where gross equals net, so pTaxBalance is left
                                        // untouched.
                                        if (ReportData.GRVInvoices[i].Details[j].TaxPercentage == 0)
                                        {
                                            pBalance += _tot;
                                        }
                                    }
                                    else
                                    {
                                        // Taxed lines only; zero-rated lines belong to the
                                        // pExclTax call, so the two calls never count the same
                                        // line.
                                        if (ReportData.GRVInvoices[i].Details[j].TaxPercentage != 0)
                                        {
                                            pBalance += _totTax;
                                            pTaxBalance += (_totTax - _tot);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and the out totals keep whatever was added before it.
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
        }

        /// <summary>
        /// Decides whether one transaction counts as an expense. It needs an expense type above
        /// zero, no payment type and no refund flag, and it must not be expense type 24. Outside
        /// CloseAndPost it must also belong to the reconciliation or be a reversal. In CloseAndPost
        /// it must instead be flagged ExcludeFromOthers, must not use a credit-note GL code, and
        /// must not be expense type 6.
        /// </summary>
        private static bool isExpense(Structs.AccountingTransStruct pTran, Enums.ReportAccountingType AccountingType, int pReconID)
        {
            if (AccountingType != Enums.ReportAccountingType.CloseAndPost)
            {
                if (pTran.ReconID != pReconID && !pTran.IsReversal)
                {
                    return false;
                }
            }
            // A payment type disqualifies the row even when it also carries an expense type.
            if (pTran.ExpenseTypeID <= 0 || pTran.PaymentTypeID > 0) //expenses only
            {
                return false;
            }
            if (pTran.IsReFund)
            {
                return false;
            }
            if (AccountingType == Enums.ReportAccountingType.CloseAndPost)
            {
                if (pTran.GLCode.EndsWith(" (Credit Note)") || !pTran.ExcludeFromOthers || pTran.IsReFund || pTran.ExpenseTypeID == 6)
                {
                    return false;
                }
            }
            // Expense type 24 is rejected in every mode, not only in CloseAndPost.
            if (pTran.ExpenseTypeID == 24)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums Amount and TaxAmount for one GL code and tax pair from a BalanceStruct, with
        /// optional revenue-centre and deposit filters. It applies no reconciliation, levy,
        /// credit-note or CloseAndPost test, so the Transactions list passed in decides which rows
        /// are in scope. Returns true when at least one nonzero row was added.
        /// </summary>
        private static bool getExpenseBalances(BalanceStruct pBalanceStruct, out decimal balance, out decimal taxBalance, bool pDisplayRevCentres)
        {
            bool _result = false;
            balance = 0; taxBalance = 0;
            try
            {
                if (pBalanceStruct.Transactions != null && pBalanceStruct.Transactions.Count > 0)
                {
                    for (var i = 0; i < pBalanceStruct.Transactions.Count; i++)
                    {
                        if (pBalanceStruct.Transactions[i].Amount != 0 || pBalanceStruct.Transactions[i].TaxAmount != 0)
                        {
                            if (!pDisplayRevCentres || pBalanceStruct.Transactions[i].PosRevenueID == pBalanceStruct.PosRevenueID)
                            {
                                if (!pBalanceStruct.CheckDeposits || isDeposit(pBalanceStruct.Transactions[i], pBalanceStruct.CloseDate) == pBalanceStruct.IsDeposit)
                                {
                                    if (pBalanceStruct.GLCode == pBalanceStruct.Transactions[i].GLCode)
                                    {
                                        if (pBalanceStruct.Tax.Value == pBalanceStruct.Transactions[i].TaxPercentage && pBalanceStruct.Tax.Key == pBalanceStruct.Transactions[i].TaxID)
                                        {
                                            balance += pBalanceStruct.Transactions[i].Amount;
                                            taxBalance += pBalanceStruct.Transactions[i].TaxAmount;
                                            _result = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }

        /// <summary>
        /// Sums payment and refund transactions for one GL code. pAllTaxes skips the tax test;
        /// otherwise a row passes when either its percentage or its tax ID matches, unlike the
        /// other lookups, which need both. pPaymentsMade selects between two disjoint sets. When
        /// true, it keeps only rows with PaymentTypeID 20 and no invoice (InvoiceID at or below
        /// zero). When false, it drops those rows and also drops deposits found by isDeposit
        /// against ReportData.Balances.CloseDate.
        /// </summary>
        private static bool getPaymentBalances(string pSelectedGLCode, KeyValuePair<int, double> pTax, out decimal balance, out decimal taxBalance, bool pPaymentsMade, bool pAllTaxes, bool pInvoiced,
                                                         Structs.AccountingExportStruct ReportData, Enums.ReportAccountingType AccountingType, int pReconID)
        {
            bool _result = false;
            balance = 0; taxBalance = 0;
            try
            {
                if (ReportData.Transactions != null && ReportData.Transactions.Count > 0)
                {
                    for (var i = 0; i < ReportData.Transactions.Count; i++)
                    {
                        if (ReportData.Transactions[i].Amount != 0 || ReportData.Transactions[i].TaxAmount != 0)
                        {
                            // Outside CloseAndPost, only rows of this reconciliation or reversals
                            // are considered.
                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost || ReportData.Transactions[i].ReconID == pReconID || ReportData.Transactions[i].IsReversal)
                            {
                                // Refunds qualify here even without a payment type.
                                if (ReportData.Transactions[i].PaymentTypeID > 0 || ReportData.Transactions[i].IsReFund)
                                {
                                    if (pSelectedGLCode == ReportData.Transactions[i].GLCode)
                                    {
                                        if (pAllTaxes || (pTax.Value == ReportData.Transactions[i].TaxPercentage || pTax.Key == ReportData.Transactions[i].TaxID))
                                        {
                                            if (pPaymentsMade)
                                            {
                                                // Rows with an invoice are skipped first, then any
                                                // remaining row not of type 20, leaving only
                                                // un-invoiced type 20 rows.
                                                if (ReportData.Transactions[i].InvoiceID > 0)
                                                {
                                                    continue;
                                                }
                                                else if (ReportData.Transactions[i].PaymentTypeID != 20)
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                // Since && binds tighter than ||, this skips
                                                // un-invoiced type 20 rows, which the pPaymentsMade
                                                // call counts, and also skips any deposit.
                                                if (ReportData.Transactions[i].PaymentTypeID == 20 && ReportData.Transactions[i].InvoiceID <= 0
                                                    || isDeposit(ReportData.Transactions[i], ReportData.Balances.CloseDate))
                                                {
                                                    continue;
                                                }
                                            }

                                            balance += ReportData.Transactions[i].Amount;
                                            taxBalance += ReportData.Transactions[i].TaxAmount;
                                            _result = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return _result;
        }

        /// <summary>
        /// Walks every day end from SdlMonthEnds.ListDayEnds in list order and checks that the
        /// deposit, guest and debtor ledgers chain correctly. Each ledger's opening must match the
        /// running closing total carried from earlier day ends, the closing balances must add up to
        /// that total, and the trial balance must mirror the day's movements. Running totals start
        /// at zero, so the first day end's openings must lie within 0.1 of zero. On the first
        /// mismatch the method returns without reporting it and skips all later day ends.
        /// </summary>
        public static void VerifyDayEndLedgers()
        {
            decimal _previousClosingTotal, _dayEndTotal, _debtorClosingTotal, _ledgerTot;
            decimal _depositTot, _guestTot, _debtorTot;
            bool _accountBalanceBF;
            Structs.AccountingReconStruct _stataccount;
            Structs.AccountingExportStruct _exportData;
            List<SdlMonthEnds.DayEndModel> _DayEnds = SdlMonthEnds.ListDayEnds();

            _previousClosingTotal = 0;
            _dayEndTotal = 0;
            _debtorClosingTotal = 0;

            #region Check Ledgers and DayEnd Totals first
            foreach (SdlMonthEnds.DayEndModel _dayend in _DayEnds)
            {
                #region DepositLedgerReport

                // The day end's No serves as the reconciliation number for every lookup in this
                // loop.
                _stataccount = SdlMonthEnds.GetDepositLedgerReportData(_dayend.No, true);

                // Both sides are rounded to two places away from zero before Compare; for example
                // 12.345 becomes 12.35. Any remaining gap above 0.1 then fails.
                if (!Compare(Math.Round(_stataccount.DepositLedgerOpening, 2, MidpointRounding.AwayFromZero),
                             Math.Round(_previousClosingTotal, 2, MidpointRounding.AwayFromZero)))
                {
                    return;
                }

                // The report call yields this day's deposit movement in _depositTot. Adding it
                // turns the running total into the closing figure that the next day's opening must
                // match.
                DepositLedgerPrintReport(_stataccount, _dayend.No, out _depositTot, true);

                _previousClosingTotal += _depositTot;

                #endregion

                #region OnHandBalances

                // The summary data is loaded once per day end and reused by the on-hand check and
                // the trial balance below.
                _exportData = SdlMonthEnds.GetAcountingSummaryData(Enums.ReportAccountingType.DayEnd, _dayend.No);

                decimal _onHandAllTotal;

                AccountingSummaryDeposits(_exportData, DayEndAnalysisClass.AccountingSummaryDepositsReportType.OnHandAll, Enums.ReportAccountingType.DayEnd, _dayend.No, out _onHandAllTotal);

                // A zero on-hand total skips the check, so a day with no on-hand figure does not
                // fail against a nonzero running deposit total.
                if (_onHandAllTotal != 0 && !Compare(Math.Round(_onHandAllTotal, 2, MidpointRounding.AwayFromZero), Math.Round(_previousClosingTotal, 2, MidpointRounding.AwayFromZero)))
                {
                    return;
                }

                #endregion

                #region GuestLedgerReport

                _stataccount = SdlMonthEnds.GetGuestLedgerReportData(_dayend.No, true);

                // The guest ledger is compared at one decimal place, unlike the two places used
                // for deposits and debtors; for example 12.35 and 12.41 both round to 12.4.
                if (!Compare(Math.Round(_stataccount.InHouseLedgerOpening, 1, MidpointRounding.AwayFromZero),
                             Math.Round(_dayEndTotal, 1, MidpointRounding.AwayFromZero)))
                {
                    return;
                }

                GuestLedgerPrintReport(_stataccount, _dayend.No, out _guestTot, true);

                _dayEndTotal += _guestTot;

                #endregion

                #region GuestBalances

                // The nonzero account balances, guest balances and closing balance from the
                // in-house report must add up to the running guest total; this comparison uses
                // unrounded values.
                _ledgerTot = 0;

                decimal _balance = 0, _totalAccBalances = 0, _totalGuestBalances = 0;

                Structs.AccountingReconStruct _gstats = SdhDebtors.InHouseClosingBalance.GetReportData(_dayend.No);

                for (int a = 0; a < _gstats.Accounts.Count; a++)
                {
                    _balance = _gstats.Accounts[a].Balance;

                    if (!GarletorCache.IsZero(_balance))
                    {
                        _totalAccBalances += _balance;
                    }
                }

                _ledgerTot += _totalAccBalances;

                for (int a = 0; a < _gstats.Guests.Count; a++)
                {
                    _balance = _gstats.Guests[a].Balance;

                    if (!GarletorCache.IsZero(_balance))
                    {
                        _totalGuestBalances += _balance;
                    }
                }

                _ledgerTot += _totalGuestBalances;

                _balance = _gstats.ClosingBalance;

                if (!GarletorCache.IsZero(_balance))
                {
                    _ledgerTot += _balance;
                }

                if (!Compare(_ledgerTot, _dayEndTotal))
                {
                    return;
                }

                #endregion

                #region Debtors

                _stataccount = SdlMonthEnds.GetDebtorLedgerReportData(_dayend.No, true);

                // The debtor opening must match the running debtor total carried from earlier day
                // ends, at two decimal places.
                if (!Compare(Math.Round(_stataccount.DebtorLedgerOpening, 2, MidpointRounding.AwayFromZero),
                            Math.Round(_debtorClosingTotal, 2, MidpointRounding.AwayFromZero)))
                {
                    return;
                }

                DebtorprintReport(_stataccount, _dayend.No, out _debtorTot, true);

                _debtorClosingTotal += _debtorTot;

                #endregion

                #region DebtorBalances

                // The same three-part sum is built for debtors and checked against the running
                // debtor total. The counters are reset first because they still hold the guest
                // figures.
                _ledgerTot = 0;

                _gstats = SdhDebtors.DebtorsClosingBalance.GetReportData(_dayend.No);

                _totalGuestBalances = _totalAccBalances = _balance = 0;

                for (int a = 0; a < _gstats.Accounts.Count; a++)
                {
                    _balance = _gstats.Accounts[a].Balance;

                    if (!GarletorCache.IsZero(_balance))
                    {
                        _totalAccBalances += _balance;
                    }
                }

                _ledgerTot += _totalAccBalances;

                for (int a = 0; a < _gstats.Guests.Count; a++)
                {
                    _balance = _gstats.Guests[a].Balance;

                    if (!GarletorCache.IsZero(_balance))
                    {
                        _totalGuestBalances += _balance;
                    }
                }

                _ledgerTot += _totalGuestBalances;

                _balance = _gstats.ClosingBalance;

                if (!GarletorCache.IsZero(_balance))
                {
                    _ledgerTot += _balance;
                }

                if (!Compare(_ledgerTot, _debtorClosingTotal))
                {
                    return;
                }

                #endregion

                #region TrialBalance

                decimal _summaryTotal, _dtotal, _gtotal;

                // The day's trial balance gives a summary, a guest and a debtor total, and each
                // must be the negative of the matching movement. For example, a deposit movement
                // of 150 needs a summary total of -150 within 0.1, and _accountBalanceBF must also
                // be true.
                TrailBalanceReport(_exportData, _dayend.No, Enums.ReportAccountingType.DayEnd, out _summaryTotal, out _gtotal, out _dtotal, out _accountBalanceBF);

                if (!_accountBalanceBF || !Compare(_summaryTotal, -1 * _depositTot) || !Compare(_gtotal, -1 * _guestTot) || !Compare(_dtotal, -1 * _debtorTot))
                {
                    return;
                }

                // Finally, the day end's stored DayEndTotal must equal the three ledger movements
                // added together.
                if (!Compare(_dayend.DayEndTotal, _depositTot + _guestTot + _debtorTot))
                {
                    return;
                }

                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Checks that accounting summaries chain from one day end to the next, for DayEnd or
        /// MonthEnd reporting. For each entry in list order it builds the summary report and checks
        /// the opening balance against the running total. It then adds the revenue, deposits,
        /// payments, payments made and other totals, and checks the result against the closing
        /// balance. Any other report type throws NotImplementedException after the day-end list has
        /// been loaded; a mismatch returns at once without reporting.
        /// </summary>
        public static void VerifyDayEndSummary(Enums.ReportAccountingType pReportAccountingType)
        {
            Structs.AccountingExportStruct _exportData;
            List<SdlMonthEnds.DayEndModel> _DayEnds = SdlMonthEnds.ListDayEnds();
            Enums.ReportAccountingType _reportType = Enums.ReportAccountingType.DayEnd;

            switch (pReportAccountingType)
            {
                case Enums.ReportAccountingType.MonthEnd:
                    _reportType = Enums.ReportAccountingType.MonthEnd;
                    break;
                case Enums.ReportAccountingType.DayEnd:
                    _reportType = Enums.ReportAccountingType.DayEnd;
                    break;
                default:
                    throw new NotImplementedException();
            }

            decimal _previousClosingTotal = 0;

            #region Check Ledgers and DayEnd Totals first
            foreach (SdlMonthEnds.DayEndModel _dayend in _DayEnds)
            {
                // The day end's No is passed as the reconciliation number whether the report type
                // is DayEnd or MonthEnd.
                _exportData = SdlMonthEnds.GetAcountingSummaryData(_reportType, _dayend.No);

                AccountingSummaryExportModel _result = AccountingSummaryExportPrintReport(_exportData, _dayend.No, _reportType,
                    true);
                
                //check opening
                if (_exportData.Balances.OpeningBalance == 0)
                {
                    // A zero opening resets the running total to zero, so that day's opening check
                    // passes and its movements start a new chain.
                    _previousClosingTotal = _exportData.Balances.OpeningBalance;
                }

                if (!Compare(_previousClosingTotal, _exportData.Balances.OpeningBalance))
                {
                    return;
                }
                
                // Example: an opening of 1000 with revenue 200, deposits 50, payments -180 and the
                // other totals zero gives 1070, which must lie within 0.1 of ClosingBalance.
                _previousClosingTotal += (_result.Totals.RevenueTotal + _result.Totals.DepositsTotal + _result.Totals.PaymentsTotal + _result.Totals.PaymentsMadeTotal + _result.Totals.OtherTotal);

                if (!Compare(_previousClosingTotal, _exportData.Balances.ClosingBalance))
                {
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// True when the two values differ by at most 0.1 either way, boundaries included. Example:
        /// 100.10 against 100 gives a difference of 0.10, which is not above 0.1, so the result is
        /// true; 100.11 gives false. Callers decide whether to round first, so this tolerance sits
        /// on top of any rounding they apply.
        /// </summary>
        private static bool Compare(decimal pVal1, decimal pVal2)
        {
            if ((pVal1 - pVal2) > (decimal)0.1)
            {
                return false;
            }
            else if ((pVal1 - pVal2) < (decimal)-0.1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Convenience overload that runs the full trial balance and returns only its model,
        /// discarding the summary, guest and debtor totals and the balance-brought-forward flag.
        /// </summary>
        public static TrailBalanceModel TrailBalanceReport(Structs.AccountingExportStruct reportdata, int pReconID, Enums.ReportAccountingType AccountingType)
        {
            decimal _summaryTotal, _guestBF, _debtorTotal;
            bool _accountBalanceBF;
            return TrailBalanceReport(reportdata, pReconID, AccountingType, out _summaryTotal, out _guestBF, out _debtorTotal, out _accountBalanceBF);
        }
    }
}
