/*
 * Builds the debtor ledger block of the day-end analysis for one reconciliation as a fixed
 * sequence of numbered report rows. DebtorprintReport walks the reconciliation's transaction list
 * several times. Each pass uses helper predicates to pick one category: deposits applied, guest
 * ledger sales, expenses, payments and refunds, then their current day-end counterparts. Each
 * amount goes to a CR sum when zero or positive and to a DR sum when negative. Section totals feed
 * running grand totals, and the sum of those is the movement, which is returned through an out
 * parameter and added to the opening balance to give the closing balance. transferredToDebtorsAR
 * is the predicate that picks payments for the current day-end block.
 */
using System;
using System.Collections.Generic;
using BaseClasses;
using System.Data.SqlClient;
using DatabaseHandlers;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        /// <summary>
        /// Returns a model holding the label, the rows and an error message. pMovement is zeroed
        /// first, so it stays 0 whenever the ledger is not built. DR sums hold negative amounts and
        /// CR sums positive ones, so the net change is found by adding the two, never by
        /// subtracting one from the other.
        /// </summary>
        public static DebtorLedgerModel DebtorprintReport(Structs.AccountingReconStruct pReportData, int pReconID, out decimal pMovement, bool pCheckMinReconID = true)
        {
            pMovement = 0;
            List<DebtorLedgerRow> rowList = new List<DebtorLedgerRow>();
            // level the label variable
            DebtorLedgerRow row;
            // A recon ID of -2 is shown as 0 in the label. Any other value, including -1, is shown
            // as it is.
            DebtorLedgerLabel labelRow = new DebtorLedgerLabel() { GuestLabel = (pReconID == -2 ? 0 : pReconID).ToString(), Date = pReportData.ReconDate.ToShortDateString() };
            // && binds tighter than ||, so passing pCheckMinReconID as false builds the ledger for
            // any ID, including -1. With the check on, MinReconID 40 and pReconID 39 fall to the
            // else branch, while any pReconID of 40 or more builds the rows.
            if (pReportData.MinReconID <= pReconID && pReconID != -1 
                || !pCheckMinReconID)
            {
                #region DebtorLedger Data
                // Running totals across the three sections. Each section's DR and CR are added
                // here once its Total row has been written.
                decimal grandTotDR = 0; decimal grandTotCR = 0;
                row = new DebtorLedgerRow { Header = "Opening Balance", RowNumber = 1, Description = "Opening Balance", FontBold = true, Tag = new TagStruct { Description = "Opening Balance" }, Folio = string.Empty, EffectiveDate = string.Empty };
                // The opening balance goes in the CR column only when strictly positive. Zero and
                // negative balances go to DR, unlike Movement and Closing Balance below, which put
                // zero in CR.
                if (pReportData.DebtorLedgerOpening > 0) { row.DR = string.Empty; row.CR = formatStringForDayEnd(pReportData.DebtorLedgerOpening); }
                else { row.DR = formatStringForDayEnd(pReportData.DebtorLedgerOpening); row.CR = string.Empty; }
                rowList.Add(row);
                // Rows 2, 7, 16, 25, 27 and 29 carry only a number and the bold flag and separate
                // the blocks of the report.
                rowList.Add(new DebtorLedgerRow { RowNumber = 2, FontBold = true });
                #region Deposits Ledger Data INC/DEC
                //Transferred From Deposit Ledger
                rowList.Add(new DebtorLedgerRow { RowNumber = 3, Header = "Transferred from Deposit Ledger", Description = "Transferred from deposit Ledger", Tag = new TagStruct { Description = "Transferred from Deposit Ledger" }, FontBold = true, });
                // The fromDepositsLedger pair is later reused as the section total for the guest
                // ledger and current day-end blocks. The depositsLedger pair is reused as a
                // per-category sum. Each reset before reuse keeps sums from leaking between
                // categories.
                decimal fromDepositsLedgerTotDR = 0; decimal fromDepositsLedgerTotCR = 0;
                Decimal depositsLedgerDR = 0; Decimal depositsLedgerCR = 0;
                // A null or empty transaction list skips every pass. All sums then stay zero, but
                // every row is still added with zero amounts.
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Only payment lines (PaymentTypeID above zero) from an earlier recon than
                        // the one reported qualify. The deposits ledger test also receives the
                        // previous and current recon dates, in that order.
                        if (pReportData.Transactions[i].PaymentTypeID > 0 && pReportData.Transactions[i].ReconID < pReconID 
                            && IsFromDepositsLedger(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
                        {
                            // The sign decides the column. For example, -150 goes to the DR sum,
                            // and 20 goes to the CR sum, which later shows as an adjustment.
                            if (pReportData.Transactions[i].Amount >= 0)
                                fromDepositsLedgerTotCR += pReportData.Transactions[i].Amount;
                            else
                                fromDepositsLedgerTotDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                //DEPOSITS
                //must be reversed
                row = new DebtorLedgerRow { RowNumber = 4, Header = "Deposits Applied", Description = "Deposits Applied", Tag = new TagStruct { Description = "Deposits Applied", IsReversal = true }, Folio = string.Empty, EffectiveDate = string.Empty,  DR = formatStringForDayEnd(fromDepositsLedgerTotDR), FontBold = false };
                // Deposits Applied shows only the DR (negative) sum and is tagged as a reversal.
                // The positive sum appears separately in the adjustment row.
                rowList.Add(row);
                depositsLedgerDR += fromDepositsLedgerTotDR;
                // add the adjustments
                if (fromDepositsLedgerTotCR != 0)
                {
                    // This row is added only when positive deposit lines exist. When it is
                    // skipped, RowNumber 5 is simply absent; later rows keep their fixed numbers.
                    row = new DebtorLedgerRow { RowNumber = 5, Header = "Deposits Applied Adjustments", Description = "Deposits Applied Adjustments", Tag = new TagStruct { Description = "Deposits Applied Adjustments", IsReversal = false }, FontBold = false, Folio = string.Empty, EffectiveDate = string.Empty, DR = string.Empty, CR = formatStringForDayEnd(fromDepositsLedgerTotCR) };
                    rowList.Add(row);
                    depositsLedgerCR += fromDepositsLedgerTotCR;
                }
                // Cleared because the same variables become the guest ledger section total. Their
                // values have already been copied into depositsLedgerDR and depositsLedgerCR.
                fromDepositsLedgerTotDR = 0; fromDepositsLedgerTotCR = 0;
                // The section total shows both columns, even when no adjustment row was added.
                row = new DebtorLedgerRow { RowNumber = 6, Header = "Total", Description = "Total", Tag = new TagStruct() { Description = "Total" }, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(depositsLedgerDR), CR = formatStringForDayEnd(depositsLedgerCR), FontBold = true };
                rowList.Add(row);
                // The section total joins the grand totals. For example, DR -500 and CR 20 add
                // -500 to grandTotDR and 20 to grandTotCR.
                grandTotDR += depositsLedgerDR;
                grandTotCR += depositsLedgerCR;
                rowList.Add(new DebtorLedgerRow { RowNumber = 7, FontBold = true });
                #endregion
                #region Guest Ledger data

                //Transferred from Guest Ledger
                rowList.Add(new DebtorLedgerRow { Header = "Transferred from Guest Ledger", RowNumber = 8, Description = "Transferred from Guest Ledger", Tag = new TagStruct { Description = "Transferred from Guest Ledger" }, FontBold = true });
                // Reset so the pair can act as the per-category sum for guest ledger sales.
                depositsLedgerDR = 0; depositsLedgerCR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // A sales line counts when the guest ledger test passes for this recon and
                        // its date window. Unlike the deposit pass, there is no ReconID comparison
                        // in the condition here.
                        if (transIsSales(pReportData.Transactions[i]) && IsFromGuestLedger(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                depositsLedgerCR += pReportData.Transactions[i].Amount;
                            else
                                depositsLedgerDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                //sales
                row = new DebtorLedgerRow { Header = "Sales", RowNumber = 9, Description = "Sales", FontBold = false, Tag = new TagStruct { Description = "Sales" }, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(depositsLedgerDR), CR = formatStringForDayEnd(depositsLedgerCR) };
                rowList.Add(row);
                // The sales sums start the guest ledger section total, which expenses, payments
                // and refunds add to below.
                fromDepositsLedgerTotCR += depositsLedgerCR;
                fromDepositsLedgerTotDR += depositsLedgerDR;
                // expences
                decimal expenseCR = 0; decimal expenseDR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Refunded expense lines are left to the refunds pass so they are not
                        // counted twice. In this block TransIsDebtor is called with false; the
                        // current day-end block calls it with true.
                        if (isExpenses(pReportData.Transactions[i]) 
                            && !pReportData.Transactions[i].IsReFund
                            && TransIsDebtor(pReportData.Transactions[i], false, pReconID))
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                expenseCR += pReportData.Transactions[i].Amount;
                            else
                                expenseDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                row = new DebtorLedgerRow { Header = "Expenses", RowNumber = 10, Description = "Expenses", Tag = new TagStruct() { Description = "Expenses", IsExpense = true }, FontBold = false, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(expenseDR), CR = formatStringForDayEnd(expenseCR) };
                rowList.Add(row);
                fromDepositsLedgerTotCR += expenseCR;
                fromDepositsLedgerTotDR += expenseDR;
                // Reset before the payments pass, because the sales sums are already held in the
                // section total.
                depositsLedgerDR = 0; depositsLedgerCR = 0;
                // payments
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Payments use the same guest ledger test as sales, but they select any
                        // line with a positive payment type rather than sales lines.
                        if (pReportData.Transactions[i].PaymentTypeID > 0 
                            && IsFromGuestLedger(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                depositsLedgerCR += pReportData.Transactions[i].Amount;
                            else
                                depositsLedgerDR += pReportData.Transactions[i].Amount;

                        }
                    }
                }
                // As with deposits, negative payments show in Payments, tagged as a reversal.
                // Positive ones show only in the adjustment row that follows.
                row = new DebtorLedgerRow { Header = "Payments", RowNumber = 11, Description = "Payments", Tag = new TagStruct { Description = "Payments", IsReversal = true }, FontBold = false, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(depositsLedgerDR) };
                rowList.Add(row);
                fromDepositsLedgerTotDR += depositsLedgerDR;
                // The adjustment row is added only when positive payment lines exist, so RowNumber
                // 12 may be missing.
                if (depositsLedgerCR != 0)
                {
                    row = new DebtorLedgerRow { RowNumber = 12, Header = "Payments Adjustments", Description = "Payments Adjustments", Tag = new TagStruct { Description = "Payments Adjustments", IsReversal = false }, FontBold = false, Folio = string.Empty, EffectiveDate = string.Empty, DR = string.Empty, CR = formatStringForDayEnd(depositsLedgerCR) };
                    rowList.Add(row);
                    fromDepositsLedgerTotCR += depositsLedgerCR;
                }
                /////refunds
                depositsLedgerDR = 0; depositsLedgerCR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Refunds belonging to the day-end being reported are excluded here. The
                        // current day-end refund pass picks them up, since it has no ReconID
                        // exclusion.
                        if (pReportData.Transactions[i].IsReFund
                            && pReportData.Transactions[i].ReconID != pReconID 
                            && TransIsDebtor(pReportData.Transactions[i], false, pReconID)) 
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                depositsLedgerCR += pReportData.Transactions[i].Amount;
                            else
                                depositsLedgerDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                // The Refunds row carries the positive sum. A negative sum produces the extra
                // adjustments row below, and that value is added to the section's DR total.
                row = new DebtorLedgerRow { Header = "Refunds", RowNumber = 13, Description = "Refunds", Tag = new TagStruct { Description = "Refunds", IsExpense = true }, FontBold = false, Folio = string.Empty, EffectiveDate = string.Empty, DR = string.Empty, CR = formatStringForDayEnd(depositsLedgerCR) };
                rowList.Add(row);
                fromDepositsLedgerTotCR += depositsLedgerCR;
                if (depositsLedgerDR != 0)
                {
                    row = new DebtorLedgerRow { RowNumber = 14, Header = "Refunds Adjustments", Description = "Refunds Adjustments", Tag = new TagStruct { Description = "Refunds Adjustments", IsExpense = true }, FontBold = false, Folio = string.Empty, EffectiveDate = string.Empty, DR = string.Empty, CR = formatStringForDayEnd(depositsLedgerDR) };
                    rowList.Add(row);
                    fromDepositsLedgerTotDR += depositsLedgerDR;
                }
                // The section total covers sales, expenses, payments, refunds and any adjustments
                // gathered in this block.
                row = new DebtorLedgerRow { RowNumber = 15, Header = "Total", Description = "Total", Tag = new TagStruct { Description = "Total" }, FontBold = true, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(fromDepositsLedgerTotDR), CR = formatStringForDayEnd(fromDepositsLedgerTotCR) };
                rowList.Add(row);

                grandTotDR += fromDepositsLedgerTotDR;
                grandTotCR += fromDepositsLedgerTotCR;
                rowList.Add(new DebtorLedgerRow { RowNumber = 16, FontBold = true });
                #endregion // Guest Ledger Data
                #region Transferred to Debtors

                // Rows in this block carry pReconID in their tag. The earlier blocks leave the
                // tag's ReconID unset.
                rowList.Add(new DebtorLedgerRow { RowNumber = 17, Header = "Transferred to Debtors (AR) from current Day-end", Description = "Transferred to Debtors (AR) from current Day-end", Tag = new TagStruct { Description = "Transferred to Debtors (AR)", ReconID = pReconID }, FontBold = true });
                // Both pairs are cleared: fromDepositsLedger becomes this block's section total,
                // and depositsLedger becomes the per-category sum.
                fromDepositsLedgerTotDR = 0; fromDepositsLedgerTotCR = 0;
                depositsLedgerDR = 0; depositsLedgerCR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Sales lines tested as debtor with the flag set to true, the counterpart
                        // of the guest ledger sales pass.
                        if (transIsSales(pReportData.Transactions[i]) && TransIsDebtor(pReportData.Transactions[i], true, pReconID) ) 
                        {
                            if(pReportData.Transactions[i].Amount >= 0)
                                fromDepositsLedgerTotCR += pReportData.Transactions[i].Amount;
                            else
                                fromDepositsLedgerTotDR += pReportData.Transactions[i].Amount;

                        }
                    }
                }
                row = new DebtorLedgerRow { Header = "Sales", RowNumber = 18, Description = "Sales", FontBold = false, Tag = new TagStruct { Description = "Sales", ReconID = pReconID }, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(fromDepositsLedgerTotDR), CR = formatStringForDayEnd(fromDepositsLedgerTotCR) };
                rowList.Add(row);
                fromDepositsLedgerTotCR += depositsLedgerCR;
                fromDepositsLedgerTotDR += depositsLedgerDR;
                // The expense sums are reused from the guest ledger block, so they must start from
                // zero again.
                expenseCR = 0; expenseDR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (isExpenses(pReportData.Transactions[i])
                            && TransIsDebtor(pReportData.Transactions[i], true, pReconID)
                            // only include if not a refund, otherwise the Total Debtor column on the day-end analysis report will be out by 2x that of the expenses refunds
                            && !pReportData.Transactions[i].IsReFund  
                            )
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                expenseCR += pReportData.Transactions[i].Amount;
                            else
                                expenseDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                // Expenses are tagged IsExpense and carry the recon ID, and both signed sums are
                // shown on one row.
                row = new DebtorLedgerRow { Header = "Expenses", RowNumber = 19, Description = "Expenses", FontBold = false, Tag = new TagStruct { Description = "Expenses", IsExpense = true, ReconID = pReconID }, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(expenseDR), CR = formatStringForDayEnd(expenseCR) };
                rowList.Add(row);
                fromDepositsLedgerTotCR += expenseCR;
                fromDepositsLedgerTotDR += expenseDR;
                // Reset before the payments pass, whose selection rules live in
                // transferredToDebtorsAR.
                depositsLedgerDR = 0; depositsLedgerCR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Deposit-related payments are excluded inside the predicate, so they
                        // appear only in the deposit block above.
                        if (transferredToDebtorsAR(pReportData.Transactions[i], pReconID, pReportData))
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                depositsLedgerCR += pReportData.Transactions[i].Amount;
                            else
                                depositsLedgerDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                // Here Payments is tagged IsReversal false and its adjustment row true, the
                // reverse of the tags in the guest ledger block.
                row = new DebtorLedgerRow { RowNumber = 20, Header = "Payments", Description = "Payments", FontBold = false, Tag = new TagStruct { Description = "Payments", ReconID = pReconID, IsReversal = false }, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(depositsLedgerDR) };
                rowList.Add(row);
                fromDepositsLedgerTotDR += depositsLedgerDR;
                // The adjustment row is added only for a non-zero positive payment sum, so
                // RowNumber 21 may be absent.
                if (depositsLedgerCR != 0)
                {
                    row = new DebtorLedgerRow { RowNumber = 21, Header = "Payments Adjustments", Description = "Payments Adjustments", FontBold = false, Tag = new TagStruct { Description = "Payments Adjustments", ReconID = pReconID, IsReversal = true }, Folio = string.Empty, EffectiveDate = string.Empty, DR = string.Empty, CR = formatStringForDayEnd(depositsLedgerCR) };
                    rowList.Add(row);
                    fromDepositsLedgerTotCR += depositsLedgerCR;
                }
                // Reset before the refund pass for the current day-end.
                depositsLedgerDR = 0; depositsLedgerCR = 0;
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // changed so that refunds for the current day get updated as a debtor - for transer to credit cards.
                        if (pReportData.Transactions[i].IsReFund
                            && TransIsDebtor(pReportData.Transactions[i], true, pReconID))
                        {
                            if (pReportData.Transactions[i].Amount >= 0)
                                depositsLedgerCR += pReportData.Transactions[i].Amount;
                            else
                                depositsLedgerDR += pReportData.Transactions[i].Amount;
                        }
                    }
                }
                // The Refunds row shows the positive sum in CR. A negative sum is shown in DR by
                // the adjustment row below, which is tagged as a reversal.
                row = new DebtorLedgerRow { RowNumber = 22, Header = "Refunds", Description = "Refunds", FontBold = false, Tag = new TagStruct { Description = "Refunds", IsExpense = true, IsReversal = false, ReconID = pReconID }, Folio = string.Empty, EffectiveDate = string.Empty, DR = string.Empty, CR = formatStringForDayEnd(depositsLedgerCR) };
                rowList.Add(row);
                fromDepositsLedgerTotCR += depositsLedgerCR;
                if (depositsLedgerDR != 0)
                {
                    row = new DebtorLedgerRow { RowNumber = 23, Header = "Refunds Adjustments", Description = "Refunds Adjustments", FontBold = false, Tag = new TagStruct { Description = "Refunds Adjustments", IsExpense = true, IsReversal = true, ReconID = pReconID }, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(depositsLedgerDR) };
                    rowList.Add(row);
                    fromDepositsLedgerTotDR += depositsLedgerDR;
                }
                // This section total feeds the grand totals in the same way as the two earlier
                // blocks.
                row = new DebtorLedgerRow { Header = "Total", RowNumber = 24, Description = "Total", Tag = new TagStruct { Description = "Total", ReconID = pReconID }, FontBold = true, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(fromDepositsLedgerTotDR), CR = formatStringForDayEnd(fromDepositsLedgerTotCR) };
                rowList.Add(row);
                grandTotDR += fromDepositsLedgerTotDR;
                grandTotCR += fromDepositsLedgerTotCR;
                rowList.Add(new DebtorLedgerRow { RowNumber = 25, FontBold = true });

                #endregion //Transferred to Debtors

                // Journal store procedure should round these up so they will match the journal fine.
                grandTotDR = Math.Round(grandTotDR, 2, MidpointRounding.AwayFromZero);
                // AwayFromZero rounds a midpoint outward for either sign: 12.345 becomes 12.35 and
                // -12.345 becomes -12.35, whereas the default banker's rounding would give 12.34.
                // Only the grand totals are rounded; the section totals keep full precision.
                grandTotCR = Math.Round(grandTotCR, 2, MidpointRounding.AwayFromZero);
                // The Grand Total row has no tag, unlike the section rows.
                row = new DebtorLedgerRow { RowNumber = 26, Header = "Grand Total", Description = "Grand Total", FontBold = true, Folio = string.Empty, EffectiveDate = string.Empty, DR = formatStringForDayEnd(grandTotDR), CR = formatStringForDayEnd(grandTotCR) };
                rowList.Add(row);
                rowList.Add(new DebtorLedgerRow { RowNumber = 27, FontBold = true });

                #endregion
                row = new DebtorLedgerRow { RowNumber = 28, Header = "Movement", Description = "Movement", FontBold = true, Folio = string.Empty, EffectiveDate = string.Empty };
                // Movement is the net of the rounded grand totals. DR -800 and CR 1,000 give 200
                // in CR, DR -1,000 and CR 200 give -800 in DR, and zero goes to CR.
                if ((grandTotDR + grandTotCR) >= 0)
                {
                    row.DR = string.Empty; row.CR = formatStringForDayEnd(grandTotDR + grandTotCR);
                }
                else { row.DR = formatStringForDayEnd(grandTotDR + grandTotCR); row.CR = string.Empty; }
                rowList.Add(row);
                rowList.Add(new DebtorLedgerRow { RowNumber = 29, FontBold = true });
                row = new DebtorLedgerRow { RowNumber = 30, Header = "Closing Balance", Description = "Closing Balance", FontBold = true, Folio = string.Empty, EffectiveDate = string.Empty };
                // The closing balance is the opening balance plus the movement. For example, an
                // opening of 500 plus a movement of -800 gives -300, shown in DR.
                if ((pReportData.DebtorLedgerOpening + grandTotDR + grandTotCR) >= 0)
                {
                    row.DR = string.Empty; row.CR = formatStringForDayEnd(pReportData.DebtorLedgerOpening + grandTotDR + grandTotCR);
                }
                else { row.DR = formatStringForDayEnd(pReportData.DebtorLedgerOpening + grandTotDR + grandTotCR); row.CR = string.Empty; }

                // The out value uses the rounded totals, so it matches the Movement row rather
                // than the unrounded section sums.
                pMovement = (grandTotDR + grandTotCR);
                rowList.Add(row);
            }
            else
            {
                // Reached only with the check on, when pReconID is below MinReconID or equals -1.
                // A positive MinReconID takes precedence, so -1 with MinReconID 5 reports the
                // starting day-end rather than a missing opening balance.
                if (pReportData.MinReconID > 0)
                    return new DebtorLedgerModel() { Labels = labelRow, Rows = rowList, ErrorMessage = "No information for this day-end. opening balances start on day-end number" + pReportData.MinReconID.ToString() };
                else if (pReconID == -1)
                    return new DebtorLedgerModel() { Labels = labelRow, Rows = rowList, ErrorMessage = "No opening balance is set" };
                
            }
            // Also reached when the else branch matches neither case, for example pReconID -3 with
            // MinReconID 0. The result is then an empty row list with an empty error message, and
            // pMovement stays 0.
            return new DebtorLedgerModel() { Labels = labelRow, Rows = rowList, ErrorMessage = string.Empty };
        }

        /// <summary>
        /// Chooses payment lines for the current day-end Payments rows. A line must have a positive
        /// payment type and fail all three deposit tests. It must then either be debtor under the
        /// true flag, or be a reversal that is debtor under the false flag. The checks run in
        /// order, and the first exclusion returns false.
        /// </summary>
        private static bool transferredToDebtorsAR(Structs.AccountingTransStruct pTran, int pReconID, Structs.AccountingReconStruct pReportData)
        {
            if (pTran.PaymentTypeID <= 0)
                return false;
            if (IsFromDepositsLedger(pTran, pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
                return false;
            // These two deposit tests receive ReconDate before PrevReconDate, the reverse of the
            // order passed to IsFromDepositsLedger. Check each callee's parameter order before
            // editing these calls.
            if (TransIsDepositApplied(pTran, pReconID, pReportData.ReconDate, pReportData.PrevReconDate))
                return false;
            if (TransIsDepositReceived(pTran, pReconID, pReportData.ReconDate, pReportData.PrevReconDate))
                return false;
            // A reversal can qualify through the false-flag debtor test even when the true-flag
            // test fails. A line that is not a reversal needs the true-flag test.
            if (TransIsDebtor(pTran, true, pReconID) 
                || (pTran.IsReversal && TransIsDebtor(pTran, false, pReconID)))
                return true;
            return false;
        }
    } // end of DayEndAnalysisClass
} //namespace BelraBex
