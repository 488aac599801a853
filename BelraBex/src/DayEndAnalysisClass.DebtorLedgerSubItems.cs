/*
 * Expands one summary row of the debtor ledger day-end report into detail rows, one per matching
 * transaction, for a reconciliation. The method loads the report data for pReconID and keeps only
 * the transactions that fit the category named by the parent row's tag Description. Each kept
 * transaction becomes a DebtorLedgerRow whose tag, folio, date and debit or credit column come
 * from that transaction. Helpers such as transIsSales, TransIsDebtor, IsFromGuestLedger,
 * IsFromDepositsLedger and transferredToDebtorsAR decide whether a transaction belongs to a
 * category. Whichever of PaymentTypeID or ExpenseTypeID is positive sets the row's type.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.ComponentModel;
using BaseClasses;
using static BelraBex.Structs;
using NightsbridgePosApi;

namespace BelraBex{
    public partial class DayEndAnalysisClass{ 

        /// <summary>
        /// Returns a new list, and an empty one rather than null when nothing matches. pItem
        /// supplies the category through Tag.Description and the parent reconciliation through
        /// Tag.ReconID. pReconID selects which reconciliation's data is loaded and is compared
        /// against both the tag and each transaction.
        /// </summary>
        public static List<DebtorLedgerRow> DebtorLedgerPrintReportSubItems (DebtorLedgerRow pItem, int pReconID){
            // Holds the detail rows; each matching transaction adds at most one row.
            List<DebtorLedgerRow> total = new List<DebtorLedgerRow>();
            DebtorLedgerRow x;

            // lTag drives every category test and is the source of the Description and ReconID
            // copied into each sub-row tag.
            TagStruct lTag = pItem.Tag;

            // The report data is fetched on every call, so expanding several summary rows makes
            // this call once for each. Transactions, PrevReconDate and ReconDate from this result
            // are the only report values the filters use.
            AccountingReconStruct lReportData = SdlMonthEnds.GetDebtorLedgerReportData(pReconID, true);

            // lTagItem is read from the same pItem.Tag as lTag, so the two hold the same
            // Description and ReconID in the checks below.
            TagStruct lTagItem = pItem.Tag;

            if (lTagItem.Description == lTag.Description) {


                // ReconID values fall into two groups: positive or -2, and every other value of
                // zero or below. The scan runs only when both tags fall in the same group.
                if (((lTag.ReconID > 0 || lTag.ReconID == -2) && (lTagItem.ReconID > 0 || lTagItem.ReconID == -2))
                    || (lTag.ReconID <= 0 && lTag.ReconID != -2 && lTagItem.ReconID <= 0 && lTagItem.ReconID != -2)) {



                    // A null or empty transaction list skips the scan, and the method returns an
                    // empty list.
                    if (lReportData.Transactions != null && lReportData.Transactions.Count > 0) {

                        for (int i = 0; i < lReportData.Transactions.Count; i++) {

                            // Each clause pairs one category name with its own test, so only
                            // clauses for lTag.Description can pass. Base categories require
                            // IsReversal false and their Adjustments counterparts require it true,
                            // so a payment lands under Payments or Payments Adjustments, never
                            // both. Payments accept guest-ledger transactions, or transactions
                            // outside the deposits ledger that transferredToDebtorsAR approves.
                            // Deposit categories also need EffectiveDate no later than ReconDate.
                            // Sales, Expenses and Refunds call TransIsDebtor, passing whether the
                            // parent tag's ReconID equals pReconID.
                            if ((lTag.Description == "Sales" && transIsSales(lReportData.Transactions[i]) && TransIsDebtor(lReportData.Transactions[i], lTag.ReconID == pReconID, pReconID))
                                ||  (lTag.Description == "Expenses" && lReportData.Transactions[i].IsReFund == false && isExpenses(lReportData.Transactions[i]) && TransIsDebtor(lReportData.Transactions[i], lTag.ReconID == pReconID, pReconID))
                                ||  (lTag.Description == "Payments" && lReportData.Transactions[i].IsReversal == false && IsFromDepositsLedger(lReportData.Transactions[i], pReconID, lReportData.PrevReconDate, lReportData.ReconDate) == false && lReportData.Transactions[i].PaymentTypeID > 0 && transferredToDebtorsAR(lReportData.Transactions[i], pReconID, lReportData))
                                ||  (lTag.Description == "Payments" && lReportData.Transactions[i].IsReversal == false && IsFromGuestLedger(lReportData.Transactions[i], pReconID, lReportData.PrevReconDate, lReportData.ReconDate) && lReportData.Transactions[i].PaymentTypeID > 0)
                                ||  (lTag.Description == "Payments Adjustments" && lReportData.Transactions[i].IsReversal && lReportData.Transactions[i].PaymentTypeID > 0 && IsFromGuestLedger(lReportData.Transactions[i], pReconID, lReportData.PrevReconDate, lReportData.ReconDate))
                                ||  (lTag.Description == "Payments Adjustments" && IsFromDepositsLedger(lReportData.Transactions[i], pReconID, lReportData.PrevReconDate, lReportData.ReconDate) == false && lReportData.Transactions[i].IsReversal && lReportData.Transactions[i].PaymentTypeID > 0 && transferredToDebtorsAR(lReportData.Transactions[i], pReconID, lReportData))
                                ||  (lTag.Description == "Deposits Applied" && lReportData.Transactions[i].IsReversal == false && IsFromDepositsLedger(lReportData.Transactions[i], pReconID, lReportData.PrevReconDate, lReportData.ReconDate) && lReportData.Transactions[i].EffectiveDate <= lReportData.ReconDate)
                                ||  (lTag.Description == "Deposits Applied Adjustments" && lReportData.Transactions[i].IsReversal && IsFromDepositsLedger(lReportData.Transactions[i], pReconID, lReportData.PrevReconDate, lReportData.ReconDate) && lReportData.Transactions[i].EffectiveDate <= lReportData.ReconDate)
                                || (lTag.Description == "Refunds" && lReportData.Transactions[i].IsReFund && TransIsDebtor(lReportData.Transactions[i], lTag.ReconID == pReconID, pReconID) && lReportData.Transactions[i].IsReversal == false)
                                || (lTag.Description == "Refunds Adjustments" && lReportData.Transactions[i].IsReFund && TransIsDebtor(lReportData.Transactions[i], lTag.ReconID == pReconID, pReconID) && lReportData.Transactions[i].IsReversal)) {



                                // PaymentTypeID is checked first, so a transaction with both type
                                // IDs positive becomes a payment row.
                                if (lReportData.Transactions[i].PaymentTypeID > 0) {

                                    // Only payment rows get this extra reconciliation filter. A
                                    // parent tag with ReconID zero or below takes payments from
                                    // earlier reconciliations, and a tag equal to pReconID takes
                                    // this reconciliation's payments plus any reversal. For
                                    // example, with pReconID 50 and tag ReconID 0, a payment in
                                    // recon 48 is listed and one in recon 50 is not. A positive
                                    // tag ReconID other than pReconID lists no payments.
                                    if ((lTag.ReconID <= 0 && lReportData.Transactions[i].ReconID < pReconID) || (lTag.ReconID == pReconID && (lReportData.Transactions[i].ReconID == pReconID || lReportData.Transactions[i].IsReversal))) {

                                        // All three branches build their rows the same way and
                                        // differ only in TransTypeID and, for payments, the filter
                                        // above.
                                        x = new DebtorLedgerRow();
                                        x.Header = "  " + lReportData.Transactions[i].Description;
                                        x.Description = "  " + lReportData.Transactions[i].Description;

                                        TagStruct lSubTag;
                                        lSubTag = new TagStruct();
                                        // Joins the category and the transaction ID; transaction
                                        // 1234 under Payments gives "Payments - 1234".
                                        lSubTag.Description = (lTag.Description + " - " + (lReportData.Transactions[i].TransactionID).ToString());
                                        lSubTag.ReservationID = lReportData.Transactions[i].ReservationID;
                                        lSubTag.AccountID = lReportData.Transactions[i].AccountID;
                                        // The sub-row keeps the parent's ReconID rather than the
                                        // transaction's, so it falls in the same ReconID group as
                                        // its summary row.
                                        lSubTag.ReconID = lTag.ReconID;
                                        x.Tag = lSubTag;

                                        // Folio stays empty when ReservationID is zero or
                                        // negative.
                                        String lFolio = String.Empty;
                                        if (lReportData.Transactions[i].ReservationID > 0) {
                                            lFolio = lReportData.Transactions[i].ReservationID.ToString();
                                        }
                                        x.Folio = lFolio;

                                        // ToShortDateString uses the current culture's short date
                                        // pattern.
                                        x.EffectiveDate = lReportData.Transactions[i].EffectiveDate.ToShortDateString();

                                        // Positive amounts go to CR and all others, zero included,
                                        // to DR. An amount of 150 shows under CR, while -150 or 0
                                        // shows under DR, passed to formatStringForDayEnd as it
                                        // stands with its sign.
                                        if (lReportData.Transactions[i].Amount > 0) {
                                            x.DR = string.Empty;
                                            x.CR = formatStringForDayEnd(lReportData.Transactions[i].Amount);
                                        }
                                        else {
                                            x.DR = formatStringForDayEnd(lReportData.Transactions[i].Amount);
                                            x.CR = string.Empty;
                                        }
                                        x.TransTypeID = tranType.payments;

                                        // Records the parent row's category on each sub-row it
                                        // produces.
                                        x.SubRowDropDownName = pItem.Tag.Description;
                                        total.Add(x);

                                    }
                                }
                                else if (lReportData.Transactions[i].ExpenseTypeID > 0) {

                                    // Expense rows are added for every transaction that passes the
                                    // category filter, with no reconciliation check.
                                    x = new DebtorLedgerRow();
                                    x.Header = "  " + lReportData.Transactions[i].Description;
                                    x.Description = "  " + lReportData.Transactions[i].Description;

                                    TagStruct lSubTag;
                                    lSubTag = new TagStruct();
                                    lSubTag.Description = (lTag.Description + " - " + (lReportData.Transactions[i].TransactionID).ToString());
                                    lSubTag.ReservationID = lReportData.Transactions[i].ReservationID;
                                    lSubTag.AccountID = lReportData.Transactions[i].AccountID;
                                    lSubTag.ReconID = lTag.ReconID;
                                    x.Tag = lSubTag;

                                    String lFolio = String.Empty;
                                    if (lReportData.Transactions[i].ReservationID > 0) {
                                        lFolio = lReportData.Transactions[i].ReservationID.ToString();
                                    }
                                    x.Folio = lFolio;

                                    x.EffectiveDate = lReportData.Transactions[i].EffectiveDate.ToShortDateString();

                                    // Uses the same sign rule as payments: positive to CR, zero or
                                    // negative to DR.
                                    if (lReportData.Transactions[i].Amount > 0) {
                                        x.DR = string.Empty;
                                        x.CR = formatStringForDayEnd(lReportData.Transactions[i].Amount);
                                    }

                                    else {
                                        x.DR = formatStringForDayEnd(lReportData.Transactions[i].Amount);
                                        x.CR = string.Empty;
                                    }
                                    x.TransTypeID = tranType.expenses;

                                    x.SubRowDropDownName = pItem.Tag.Description;
                                    total.Add(x);
                                }
                                else {
                                    // Transactions with neither type ID positive become charge
                                    // rows, also without a reconciliation check.
                                    x = new DebtorLedgerRow();
                                    x.Header = "  " + lReportData.Transactions[i].Description;
                                    x.Description = "  " + lReportData.Transactions[i].Description;

                                    TagStruct lSubTag;
                                    lSubTag = new TagStruct();
                                    lSubTag.Description = (lTag.Description + " - " + (lReportData.Transactions[i].TransactionID).ToString());
                                    lSubTag.ReservationID = lReportData.Transactions[i].ReservationID;
                                    lSubTag.AccountID = lReportData.Transactions[i].AccountID;
                                    lSubTag.ReconID = lTag.ReconID;
                                    x.Tag = lSubTag;

                                    String lFolio = String.Empty;
                                    if (lReportData.Transactions[i].ReservationID > 0) {
                                        lFolio = lReportData.Transactions[i].ReservationID.ToString();
                                    }
                                    x.Folio = lFolio;

                                    x.EffectiveDate = lReportData.Transactions[i].EffectiveDate.ToShortDateString();

                                    if (lReportData.Transactions[i].Amount > 0) {
                                        x.DR = string.Empty;
                                        x.CR = formatStringForDayEnd(lReportData.Transactions[i].Amount);
                                    }

                                    else {
                                        x.DR = formatStringForDayEnd(lReportData.Transactions[i].Amount);
                                        x.CR = string.Empty;
                                    }
                                    x.TransTypeID = tranType.charges;

                                    x.SubRowDropDownName = pItem.Tag.Description;
                                    total.Add(x);
                                }
                            }
                        }
                    }


                }
            }

            // Rows keep the order of Transactions in the report data. A Description matching none
            // of the named categories yields an empty list.
            return total;
       }
    }
}
