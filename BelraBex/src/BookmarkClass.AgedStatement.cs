/*
 * Builds an HTML table for an aged debtor statement from a debtor's invoices, payments, expenses,
 * payment allocations and paid commissions. getAgedStatementTransactions walks these lists in a
 * fixed order. Invoices come first, with their allocated amounts and a running total, followed by
 * payments and expenses that are not fully allocated. For statement types other than Current, it
 * then adds invoices paired with the payments and expenses allocated to them, and finally paid
 * commissions. The two mayNotShow overloads decide which entries are hidden by amount or date for
 * the chosen statement type, and getTableData wraps each value in a styled cell. getReference
 * builds a reference string from a type, an optional reservation number, the active venue and the
 * current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlTypes;
using System.Net;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Returns the statement table as one HTML string. Each row is appended to lTransSummary in
        /// the order the sections appear below, so moving a section moves it in the output.
        /// </summary>
        private string getAgedStatementTransactions(Enums.HTMLDocType pHTMLDocType, List<SdhTransaction.sTransDispInfo> pTrans, decimal pBalance, decimal pUnAllocated, SdhDebtor pDebtor, DateTime pStartDate, DateTime pEndDate, SdhHTMLDoc.StatementType pStatementType)
        {
            string lCellColor = "##000000";
            // Fixed layout with six header columns whose widths add up to 100 percent (20, 14, 30,
            // 14, 14, 8). Data rows use the same column order: date, invoice number, description,
            // amount, outstanding, days old.
            string lTransSummary = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed;  width:100%\">";
            lTransSummary += "<tbody>";
            lTransSummary += "<tr style=\"border-bottom: 2px\">";
            lTransSummary += "<th style=\"background-color:" + lCellColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:20%\"><span style=\"color:" + lCellColor + "\">Date</span></th>";
            lTransSummary += "<th style=\"background-color:" + lCellColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:14%\"><span style=\"color:" + lCellColor + "\">Invoice #</span></th>";
            lTransSummary += "<th style=\"background-color:" + lCellColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:30%\"><span style=\"color:" + lCellColor + "\">Description</span></th>";
            lTransSummary += "<th style=\"background-color:" + lCellColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:14%\"><span style=\"color:" + lCellColor + "\">Amount</span></th>";
            lTransSummary += "<th style=\"background-color:" + lCellColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:14%\"><span style=\"color:" + lCellColor + "\">Outstanding</span></th>";
            lTransSummary += "<th style=\"background-color:" + lCellColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:8%\"><span style=\"color:" + lCellColor + "\">Days Old</span></th>";
            lTransSummary += "</tr>";

            // Both totals start from zero whatever the caller passed. Invoices add their balance
            // field, and shown payments and expenses add their unallocated part.
            pBalance = 0;
            pUnAllocated = 0;

            decimal lPayment;

            lPayment = 0;
            // Every data section and the closing tbody and table tags sit inside this check, so a
            // null debtor gives back only the opening table and the header row.
            if (pDebtor != null)
            {
                Boolean lDidShowTitle;
                List<int> mInvoices = new List<int>();
                // Carried across invoices, their allocations, unallocated payments and uninvoiced
                // expenses, in that order. The allocated-pairing and commission sections further
                // down do not change it.
                decimal lRunningTotal;
                lRunningTotal = 0;
                Int32 i;
                decimal lInvoicedAmount, lAllocatedAmount;


                /* Invoices */
                if (pDebtor.DebtorInvoices != null)
                {
                    for (i = 0; i < pDebtor.DebtorInvoices.Count; i++)
                    {
                        Structs.DebtorInvoice debtInv;
                        debtInv = pDebtor.DebtorInvoices[i];

                        // Debtors without an account, or tied to a reservation, list every
                        // invoice. Other debtors skip an invoice whose balance rounds to zero on a
                        // Current statement: a balance of 0.004 is hidden on Current but shown on
                        // Custom.
                        if ((pDebtor.AccountID <= 0 || pDebtor.ReservationID > 0) || (!mayNotShow(debtInv.balance, pStatementType)))
                        {
                            // The invoice date must also pass the date filter for the statement
                            // type, and the invoice id must be positive.
                            if ((!mayNotShow(debtInv.mDate, pStartDate, pEndDate, pStatementType)) && (debtInv.mInvoiceID > 0))
                            {
                                lAllocatedAmount = 0;
                                // Sums every allocation pointing at this invoice, whichever
                                // payment or expense it came from.
                                if ((pDebtor.PaymentAllocations != null))
                                {
                                    foreach (Structs.DebtorTrans allo in pDebtor.PaymentAllocations)
                                    {
                                        if (allo.mInvoiceID == debtInv.mInvoiceID)
                                        {
                                            lAllocatedAmount += allo.mAmount;
                                        }
                                    }
                                }
                                lInvoicedAmount = debtInv.mTotal;
                                // For account debtors without a reservation, the amount shown is
                                // the invoice total less its allocations: a total of 100 with
                                // allocations of 30 and 20 shows 50. Other debtors see the full
                                // total.
                                if ((pDebtor.AccountID > 0) && (pDebtor.ReservationID <= 0))
                                {
                                    lInvoicedAmount -= lAllocatedAmount;
                                }

                                lRunningTotal += lInvoicedAmount;

                                lTransSummary += "<tr>";
                                // The title row has a single cell of colspan 1, so the label sits
                                // in the date column.
                                lTransSummary += getTableData("Invoice " + debtInv.mInvoiceID.ToString(), true, "left", 1);
                                lTransSummary += "</tr>";

                                lTransSummary += "<tr>";
                                // A date equal to SqlDateTime.MinValue prints as an empty cell
                                // rather than a formatted date.
                                lTransSummary += getTableData(debtInv.mDate != SqlDateTime.MinValue.Value ? debtInv.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                lTransSummary += getTableData(debtInv.mInvoiceID.ToString(), true, "center", 1);
                                // The voucher is appended in brackets when present. The whole text
                                // is HTML-encoded because getTableData inserts values exactly as
                                // given.
                                lTransSummary += getTableData(WebUtility.HtmlEncode(debtInv.mDescription + (string.IsNullOrEmpty(debtInv.mVoucher) ? "" : " (" + debtInv.mVoucher + ")")), true, "left", 1);
                                lTransSummary += getTableData(lInvoicedAmount.ToString("0.00"), true, "right", 1);
                                // Outstanding and days-old cells go on the invoice row only when
                                // no allocation refers to this invoice. Otherwise they are left
                                // off here, and the allocation row written below carries them.
                                if ((pDebtor.PaymentAllocations == null) || (pDebtor.PaymentAllocations.Count <= 0) || (pDebtor.PaymentAllocations.All(D => D.mInvoiceID != debtInv.mInvoiceID)))
                                {
                                    lTransSummary += getTableData(lRunningTotal.ToString("0.00"), true, "right", 1);
                                    // Counts whole days from the invoice date to the current clock
                                    // time. An invoice dated yesterday at 15:00 shows 0 at 09:00
                                    // today, since only 18 hours have passed.
                                    lTransSummary += getTableData((DateTime.Now.Subtract(debtInv.mDate)).Days.ToString(), true, "center", 1);
                                }
                                lTransSummary += "</tr>";

                                // Holds one entry per allocation to this invoice, in the order the
                                // allocations appear in PaymentAllocations.
                                List<string[]> mPaymentData = new List<string[]>();
                                if ((pDebtor.PaymentAllocations != null))
                                {
                                    for (int ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                    {
                                        if (pDebtor.PaymentAllocations[ii].mInvoiceID == debtInv.mInvoiceID)
                                        {
                                            // Each allocation is added to the running total before
                                            // it is packed, so position 5 holds the total after
                                            // that allocation. Continuing the example of 50,
                                            // allocations of 30 then 20 give 80 and then 100.
                                            lRunningTotal += pDebtor.PaymentAllocations[ii].mAmount;
                                            // Each allocation is packed as seven fields:
                                            // "<tr>", date, empty invoice cell,
                                            // description, amount, running total, "</tr>". The
                                            // code below reads them back by position 0 to 6.
                                            mPaymentData.Add(new string[] { "<tr>",
                                                                (pDebtor.PaymentAllocations[ii].mDate != SqlDateTime.MinValue.Value ? pDebtor.PaymentAllocations[ii].mDate.ToString("dd MMMM yy") : ""), "",
                                                                WebUtility.HtmlEncode(pDebtor.PaymentAllocations[ii].mDescription),
                                                                pDebtor.PaymentAllocations[ii].mAmount.ToString("0.00"),
                                                                lRunningTotal.ToString("0.00"),
                                                              "</tr>" });
                                        }
                                    }
                                }

                                if ( mPaymentData.Count > 0 )
                                {
                                    for (Int32 ii = 0; ii  < mPaymentData.Count; ii++ )
                                    {
                                        // Only the last packed entry is written out. The invoice
                                        // therefore gets a single follow-up row with that
                                        // allocation's date, description and amount, the running
                                        // total after all its allocations, and the invoice's days
                                        // old.
                                        if (ii == mPaymentData.Count - 1)
                                        {
                                            string[] lValues = mPaymentData[ii];
                                            lTransSummary += lValues[0];
                                            lTransSummary += getTableData(lValues[1], true, "left", 1);
                                            lTransSummary += getTableData(lValues[2], true, "center", 1);
                                            lTransSummary += getTableData(lValues[3], true, "left", 1);
                                            lTransSummary += getTableData(lValues[4], true, "right", 1);
                                            lTransSummary += getTableData(lValues[5], true, "right", 1);
                                            lTransSummary += getTableData((DateTime.Now.Subtract(debtInv.mDate)).Days.ToString(), true, "center", 1);
                                            lTransSummary += lValues[6];
                                        }
                                    }
                                }

                                // Adds the invoice's own balance field, not lInvoicedAmount or the
                                // running total.
                                pBalance += debtInv.balance;
                            }

                        }

                    }
                }

                /* Payments */
                lDidShowTitle = false;

                if ((pDebtor.DebtorPayments != null) || (pDebtor.DebtorExpenses != null))
                {
                    if (pDebtor.DebtorPayments != null)
                    {
                        if (pDebtor.DebtorInvoices != null)
                        {
                            // A row of empty cells separates the invoice rows from the payment
                            // rows. It is added only when an invoice list exists.
                            lTransSummary += "<tr>";
                            lTransSummary += "<td></td>";
                            lTransSummary += "<td></td>";
                            lTransSummary += "<td></td>";
                            lTransSummary += "<td></td>";
                            lTransSummary += "<td></td>";
                            lTransSummary += "</tr>";
                        }

                        foreach (Structs.DebtorTrans pay in pDebtor.DebtorPayments)
                        {
                            // Reset for each payment, then summed over the allocations made from
                            // it, matched by transaction id across all invoices.
                            lPayment = 0;
                            if ((pDebtor.PaymentAllocations != null))
                            {
                                for (int ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                {
                                    if (pDebtor.PaymentAllocations[ii].mTransactionID == pay.mTransactionID)
                                    {
                                        lPayment += pDebtor.PaymentAllocations[ii].mAmount;
                                    }
                                }
                            }

                            // A payment appears only when its allocations do not add up exactly to
                            // its amount and its date passes the filter. With an amount of 500,
                            // 300 allocated shows 200.00, 500 allocated is left out, and none
                            // allocated shows the full 500.
                            if ((lPayment != pay.mAmount) && (!mayNotShow(pay.mDate, pStartDate, pEndDate, pStatementType)))
                                {
                                    // The heading goes before the first shown payment only; if no
                                    // payment is shown, no heading appears.
                                    if (lDidShowTitle == false)
                                    {
                                        lDidShowTitle = true;
                                        lTransSummary += "<tr>";
                                        lTransSummary += getTableData("Unallocated Payments", true, "left", 1);
                                        lTransSummary += "</tr>";
                                    }
                                // The running total takes only the unallocated part, the amount
                                // shown in the outstanding cell.
                                lRunningTotal += pay.mAmount - lPayment;

                                    lTransSummary += "<tr>";
                                    lTransSummary += getTableData(pay.mDate != SqlDateTime.MinValue.Value ? pay.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                    lTransSummary += getTableData("", true, "center", 1);
                                    lTransSummary += getTableData(WebUtility.HtmlEncode(pay.mDescription), true, "left", 1);
                                    lTransSummary += getTableData((pay.mAmount - lPayment).ToString("0.00"), true, "right", 1);
                                    lTransSummary += getTableData(lRunningTotal.ToString("0.00"), true, "right", 1);
                                    lTransSummary += "</tr>";

                                // The same unallocated difference as the amount cell is added to
                                // both the balance and the unallocated total, so 200 goes to each
                                // in the example above.
                                pBalance += pay.mAmount + lPayment * -1;
                                    pUnAllocated += pay.mAmount + lPayment * -1;
                                }
                        }
                    }

                    /* Expense */
                    lDidShowTitle = false;

                    // Expenses follow the same rules as payments: a heading before the first shown
                    // entry, and the unallocated part added to the running total, balance and
                    // unallocated total. Here the spacer row does not depend on the invoice list.
                    if (pDebtor.DebtorExpenses != null)
                    {

                        lTransSummary += "<tr>";
                        lTransSummary += "<td></td>";
                        lTransSummary += "<td></td>";
                        lTransSummary += "<td></td>";
                        lTransSummary += "<td></td>";
                        lTransSummary += "<td></td>";
                        lTransSummary += "</tr>";

                        foreach (Structs.DebtorTrans exp in pDebtor.DebtorExpenses)
                        {
                            lPayment = 0;
                            if ((pDebtor.PaymentAllocations != null))
                            {
                                for (int ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                {
                                    if (pDebtor.PaymentAllocations[ii].mTransactionID == exp.mTransactionID)
                                    {
                                        lPayment += pDebtor.PaymentAllocations[ii].mAmount;
                                    }
                                }
                            }

                            // An expense of 80 with 80 allocated is left out; with 50 allocated it
                            // shows 30.00.
                            if ((lPayment != exp.mAmount) && (!mayNotShow(exp.mDate, pStartDate, pEndDate, pStatementType)))
                            {
                                if (lDidShowTitle == false)
                                {
                                    lDidShowTitle = true;
                                    lTransSummary += "<tr>";
                                    lTransSummary += getTableData("Uninvoiced Expenses", true, "left", 1);
                                    lTransSummary += "</tr>";
                                }
                                lRunningTotal += exp.mAmount - lPayment;

                                lTransSummary += "<tr>";
                                lTransSummary += getTableData(exp.mDate != SqlDateTime.MinValue.Value ? exp.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                lTransSummary += getTableData("", true, "center", 1);
                                lTransSummary += getTableData(WebUtility.HtmlEncode(exp.mDescription), true, "left", 1);
                                lTransSummary += getTableData((exp.mAmount - lPayment).ToString("0.00"), true, "right", 1);
                                lTransSummary += getTableData(lRunningTotal.ToString("0.00"), true, "right", 1);
                                lTransSummary += "</tr>";

                                pBalance += exp.mAmount + lPayment * -1;
                                pUnAllocated += exp.mAmount + lPayment * -1;
                            }
                        }
                    }
                }

                // Current statements end after the unallocated sections. The allocated pairings
                // and paid commissions appear only for other statement types.
                if (pStatementType != SdhHTMLDoc.StatementType.Current)
                {
                    /* Allocated Payments */
                    lDidShowTitle = false;

                    // For each invoice, lists every payment and then every expense with
                    // allocations to it. These rows are for display only and change neither the
                    // running total nor the two balances.
                    if (pDebtor.DebtorInvoices != null)
                    {
                        bool lDidInvoice;
                        foreach (DebtorInvoice inv in pDebtor.DebtorInvoices)
                        {
                            // Reset per invoice so that its header row is written once, before its
                            // first paired payment or expense, however many there are.
                            lDidInvoice = false;
                            if (pDebtor.DebtorPayments != null)
                            {
                                foreach (Structs.DebtorTrans pay in pDebtor.DebtorPayments)
                                {
                                    lPayment = 0;
                                    if ((pDebtor.PaymentAllocations != null))
                                    {
                                        for (Int32 ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                        {
                                            // Matches on both the payment's transaction id and
                                            // this invoice's id, so a payment split over several
                                            // invoices appears under each with only its share.
                                            if (pDebtor.PaymentAllocations[ii].mTransactionID == pay.mTransactionID && inv.mInvoiceID == pDebtor.PaymentAllocations[ii].mInvoiceID)
                                            {
                                                lPayment += pDebtor.PaymentAllocations[ii].mAmount;
                                            }
                                        }
                                    }
                                    // A pair is shown when its matched allocations sum to a
                                    // nonzero amount; allocations that cancel out hide it. The
                                    // date test uses the payment date, not the invoice date.
                                    if ((lPayment != 0) && (!mayNotShow(pay.mDate, pStartDate, pEndDate, pStatementType)))
                                    {
                                        if (lDidShowTitle == false)
                                        {
                                            lDidShowTitle = true;
                                            lTransSummary += "<tr>";
                                            lTransSummary += getTableData("Invoices with allocated Payments or Expenses", true, "left", 1);
                                            lTransSummary += "</tr>";
                                        }

                                        // Keeps each invoice id once, however many payments or
                                        // expenses are paired with it.
                                        if (!mInvoices.Contains(inv.mInvoiceID))
                                        {
                                            mInvoices.Add(inv.mInvoiceID);
                                        }

                                        if (lDidInvoice == false)
                                        {
                                            lDidInvoice = true;
                                            lTransSummary += "<tr>";
                                            lTransSummary += getTableData(inv.mDate != SqlDateTime.MinValue.Value ? inv.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                            lTransSummary += getTableData(inv.mInvoiceID.ToString(), true, "center", 1);
                                            lTransSummary += getTableData(WebUtility.HtmlEncode(inv.mDescription + (string.IsNullOrEmpty(inv.mVoucher) ? "" : " (" + inv.mVoucher + ")")), true, "left", 1);
                                            // The invoice row shows the full total, not net of
                                            // allocations, and leaves the outstanding cell empty.
                                            lTransSummary += getTableData(inv.mTotal.ToString("0.00"), true, "right", 1);
                                            lTransSummary += getTableData("", true, "right", 1);
                                            lTransSummary += "</tr>";
                                        }

                                        lTransSummary += "<tr>";
                                        lTransSummary += getTableData(pay.mDate != SqlDateTime.MinValue.Value ? pay.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                        lTransSummary += getTableData("", true, "center", 1);
                                        lTransSummary += getTableData(WebUtility.HtmlEncode(pay.mDescription), true, "left", 1);
                                        // The payment row shows the payment's full amount; the
                                        // allocation rows below show the part that went to this
                                        // invoice.
                                        lTransSummary += getTableData(pay.mAmount.ToString("0.00"), true, "right", 1);
                                        lTransSummary += getTableData("", true, "right", 1);
                                        lTransSummary += "</tr>";

                                        if (pDebtor.PaymentAllocations != null)
                                        {
                                            // Writes one row per matching allocation with the sign
                                            // flipped, so an allocation of 200.00 prints as
                                            // -200.00.
                                            for (Int32 ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                            {
                                                if (pDebtor.PaymentAllocations[ii].mTransactionID == pay.mTransactionID && inv.mInvoiceID == pDebtor.PaymentAllocations[ii].mInvoiceID)
                                                {
                                                    lTransSummary += "<tr>";
                                                    lTransSummary += getTableData("", true, "left", 1);
                                                    lTransSummary += getTableData("", true, "center", 1);
                                                    lTransSummary += getTableData("Allocated to Invoice " + pDebtor.PaymentAllocations[ii].mInvoiceID.ToString(), true, "left", 1);
                                                    lTransSummary += getTableData((pDebtor.PaymentAllocations[ii].mAmount * -1).ToString("0.00"), true, "right", 1);
                                                    lTransSummary += getTableData("", true, "right", 1);
                                                    lTransSummary += "</tr>";
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (pDebtor.DebtorExpenses != null)
                            {

                                // Expenses are paired in the same way and share the same heading
                                // flag and lDidInvoice, so payments and expenses on one invoice
                                // sit under one heading and one invoice row.
                                foreach (Structs.DebtorTrans exp in pDebtor.DebtorExpenses)
                                {
                                    lPayment = 0;
                                    if ((pDebtor.PaymentAllocations != null))
                                    {
                                        for (Int32 ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                        {
                                            if (pDebtor.PaymentAllocations[ii].mTransactionID == exp.mTransactionID && inv.mInvoiceID == pDebtor.PaymentAllocations[ii].mInvoiceID)
                                            {
                                                lPayment += pDebtor.PaymentAllocations[ii].mAmount;
                                            }
                                        }
                                    }
                                    // The date test here uses the expense date.
                                    if ((lPayment != 0) && (!mayNotShow(exp.mDate, pStartDate, pEndDate, pStatementType)))
                                    {
                                        if (lDidShowTitle == false)
                                        {
                                            lDidShowTitle = true;
                                            lTransSummary += "<tr>";
                                            lTransSummary += getTableData("Invoices with allocated Payments or Expenses", true, "left", 1);
                                            lTransSummary += "</tr>";
                                        }

                                        if (!mInvoices.Contains(inv.mInvoiceID))
                                        {
                                            mInvoices.Add(inv.mInvoiceID);
                                        }

                                        if (lDidInvoice == false)
                                        {
                                            lDidInvoice = true;
                                            lTransSummary += "<tr>";
                                            lTransSummary += getTableData(inv.mDate != SqlDateTime.MinValue.Value ? inv.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                            lTransSummary += getTableData(inv.mInvoiceID.ToString(), true, "center", 1);
                                            lTransSummary += getTableData(WebUtility.HtmlEncode(inv.mDescription + (string.IsNullOrEmpty(inv.mVoucher) ? "" : " (" + inv.mVoucher + ")")), true, "left", 1);
                                            lTransSummary += getTableData(inv.mTotal.ToString("0.00"), true, "right", 1);
                                            lTransSummary += getTableData("", true, "right", 1);
                                            lTransSummary += "</tr>";
                                        }

                                        lTransSummary += "<tr>";
                                        lTransSummary += getTableData(exp.mDate != SqlDateTime.MinValue.Value ? exp.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                        lTransSummary += getTableData("", true, "center", 1);
                                        lTransSummary += getTableData(WebUtility.HtmlEncode(exp.mDescription), true, "left", 1);
                                        lTransSummary += getTableData(exp.mAmount.ToString("0.00"), true, "right", 1);
                                        lTransSummary += getTableData("", true, "right", 1);
                                        lTransSummary += "</tr>";

                                        if (pDebtor.PaymentAllocations != null)
                                        {
                                            for (Int32 ii = 0; ii < pDebtor.PaymentAllocations.Count; ii++)
                                            {
                                                if (pDebtor.PaymentAllocations[ii].mTransactionID == exp.mTransactionID && inv.mInvoiceID == pDebtor.PaymentAllocations[ii].mInvoiceID)
                                                {
                                                    lTransSummary += "<tr>";
                                                    lTransSummary += getTableData("", true, "left", 1);
                                                    lTransSummary += getTableData("", true, "center", 1);
                                                    lTransSummary += getTableData("Allocated to Invoice " + pDebtor.PaymentAllocations[ii].mInvoiceID.ToString(), true, "left", 1);
                                                    lTransSummary += getTableData((pDebtor.PaymentAllocations[ii].mAmount * -1).ToString("0.00"), true, "right", 1);
                                                    lTransSummary += getTableData("", true, "right", 1);
                                                    lTransSummary += "</tr>";
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }

                    /* Commissions Paid */
                    lDidShowTitle = false;

                    // Only commissions marked as paid are listed. The date filter uses the date
                    // paid, while the row prints cash.mDate.
                    if (pDebtor.DebtorCommisionsPaid != null)
                    {
                        foreach (DebtorCommTrans cash in pDebtor.DebtorCommisionsPaid)
                        {
                            if (cash.mIsPaid == true && (!mayNotShow(cash.mDatePaid, pStartDate, pEndDate, pStatementType)))
                            {
                                if (lDidShowTitle == false)
                                {
                                    lDidShowTitle = true;
                                    lTransSummary += "<tr>";
                                    lTransSummary += getTableData("Commission Transactions Paid", true, "left", 1);
                                    lTransSummary += "</tr>";
                                }
                                lTransSummary += "<tr>";
                                lTransSummary += getTableData(cash.mDate != SqlDateTime.MinValue.Value ? cash.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                lTransSummary += getTableData("", true, "center", 1);
                                lTransSummary += getTableData(WebUtility.HtmlEncode(cash.mDescription), true, "left", 1);
                                lTransSummary += getTableData(cash.mAmount.ToString("0.00"), true, "left", 1);
                                lTransSummary += getTableData("", true, "left", 1);
                                lTransSummary += "</tr>";
                            }
                        }
                    }
                }
                lTransSummary += "</tbody>";
                lTransSummary += "</table>";
            }
            return lTransSummary;
        }

        /// <summary>
        /// Hides an amount only on a Current statement, and only when it rounds to zero at two
        /// decimals. Math.Round on decimal rounds half to even, so 0.004 and 0.005 both give 0.00
        /// and are hidden, while 0.006 gives 0.01 and is shown.
        /// </summary>
        private bool mayNotShow(decimal pAmount, SdhHTMLDoc.StatementType pStatementType)
        {
            if ((pStatementType == SdhHTMLDoc.StatementType.Current) && (Math.Round(pAmount, 2) == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Custom hides dates outside the start-to-end range, both ends inclusive, comparing date
        /// parts only. Current hides dates after now, so anything up to today shows and tomorrow is
        /// hidden. Other statement types never hide by date.
        /// </summary>
        public bool mayNotShow(DateTime pDate, DateTime pStartDate, DateTime pEndDate, SdhHTMLDoc.StatementType pStatementType)
        {
            // On a Custom statement running from the 1st to the 31st, an entry at 23:00 on the
            // 31st is shown because only its date part is compared.
            if ((pStatementType == SdhHTMLDoc.StatementType.Custom) && ((pDate.Date > pEndDate.Date) || (pDate.Date < pStartDate.Date)))
            {
                return true;
            }
            else if ((pStatementType == SdhHTMLDoc.StatementType.Current) && ((pDate.Date > DateTime.Now)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a reference from the type, an optional folio number, the venue id of mActiveVenue
        /// and the current time as HHmmss, with no separator between the last two. "Statement" with
        /// reservation 42 at venue 7 at 14:05:09 gives "Statement - Folio 42 - 7140509"; with
        /// reservation 0 it gives "Statement - 7140509".
        /// </summary>
        private string getReference(string pType, int pReservationID)
        {
            if (pReservationID > 0)
            {
                return pType + " - Folio " + pReservationID.ToString() + " - " + mActiveVenue.VenueID.ToString() + DateTime.Now.ToString("HHmmss");
            }
            return pType + " - " + mActiveVenue.VenueID.ToString() + DateTime.Now.ToString("HHmmss");
        }

        /// <summary>
        /// Wraps pValue in one td with the given alignment lowercased and the given colspan. pValue
        /// is inserted without encoding, which is why callers HTML-encode free text before passing
        /// it.
        /// </summary>
        private string getTableData(string pValue, Boolean pShowBorder, string pAlign, Int32 colspan = 1)
        {

            return "<td colspan=\"" + colspan.ToString() + "\" style=\"vertical-align:top; font-family: Arial, Helvetica, sans-serif; word-wrap: break-all; white-space: normal; text-align:" + pAlign.ToLower() + ";\">" + pValue + "</td>";
        }

        /// <summary>
        /// Produces the same cell markup as getTableData, but colspan defaults to 2 when the caller
        /// omits it.
        /// </summary>
        private string getTableData2(string pValue, Boolean pShowBorder, string pAlign, Int32 colspan = 2)
        {

            return "<td colspan=\"" + colspan.ToString() + "\" style=\"vertical-align:top; font-family: Arial, Helvetica, sans-serif; word-wrap: break-all; white-space: normal; text-align:" + pAlign.ToLower() + ";\">" + pValue + "</td>";
        }

    }
}
