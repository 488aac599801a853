/*
 * Builds the HTML body of a debtor statement as one table string, with Date, Invoice #,
 * Description, Amount and Balance columns. Rows come from the debtor's invoices, payments,
 * expenses, payment allocations and paid commissions, in up to five sections. Invoices come first,
 * each followed by its allocations. Unallocated payments and uninvoiced expenses follow, and one
 * running balance carries through all three of these sections. For statement types other than
 * Current, the table then lists invoices with their allocated payments and expenses, and paid
 * commissions. Every candidate row first passes through mayNotShow, and a heading row is written
 * only before a section's first visible row.
 */
using DatabaseHandlers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

namespace BelraBex {
    public partial class BookmarkClass {

        #region BookMarks

        private string getStatementTransactions(Enums.HTMLDocType pHTMLDocType, List<SdhTransaction.sTransDispInfo> pTrans, Decimal pBalance, Decimal pUnAllocated, SdhDebtor pDebtor, DateTime pStartDate, DateTime pEndDate, SdhHTMLDoc.StatementType pStatementType) {
            string vColor = "##000000";
            // The table uses a fixed layout, and the header widths of 20, 14, 34, 16 and 16
            // percent add up to 100% across the five columns.
            string vTrans = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed;  width:100%\">";
            vTrans += "<tbody>";
            vTrans += "<tr style=\"border-bottom: 2px\">";
            vTrans += "<th style=\"background-color:" + vColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:20%\"><span style=\"color:" + vColor + "\">Date</span></th>";
            vTrans += "<th style=\"background-color:" + vColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:14%\"><span style=\"color:" + vColor + "\">Invoice #</span></th>";
            vTrans += "<th style=\"background-color:" + vColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:34%\"><span style=\"color:" + vColor + "\">Description</span></th>";
            vTrans += "<th style=\"background-color:" + vColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + vColor + "\">Amount</span></th>";
            vTrans += "<th style=\"background-color:" + vColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + vColor + "\">Balance</span></th>";
            vTrans += "</tr>";

            // Both totals restart at zero, so any values passed in are discarded. They are rebuilt
            // from the invoices, payments and expenses that pass the filters below.
            pBalance = 0;
            pUnAllocated = 0;

            // Reused for each payment or expense to hold the sum of the allocations that match it,
            // and reset before each sum.
            Decimal vRemainder = 0;

            // With a null debtor, only the header row and the closing tags are produced.
            if(pDebtor != null) {
                //* Invoices
                List<int> vInvoiceIDs = new List<int>();
                // Section-heading flag, reset before each section so that section's heading is
                // written at most once, just before its first visible row.
                Boolean vBlnCommentHeaderDone = false;
                // Running total for the Balance column. It carries on through the invoice,
                // unallocated-payment and uninvoiced-expense sections without being reset, so each
                // section continues from the last value.
                Decimal vBalance = 0;

                Structs.DebtorInvoice _vDebtorInvoice;
                if(pDebtor.DebtorInvoices != null) {
                    for(int vIndexInv = 0; vIndexInv < pDebtor.DebtorInvoices.Count; vIndexInv++) {
                        _vDebtorInvoice = pDebtor.DebtorInvoices[vIndexInv];
                        // Only account debtors (AccountID above zero, no ReservationID) are
                        // filtered here by the invoice's outstanding balance. Reservation debtors
                        // skip this check and are filtered by date alone.
                        if(pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0) {
                            if(mayNotShow(_vDebtorInvoice.balance, pStatementType)) {
                                continue;
                            }
                        }

                        // The date filter applies to every debtor and runs after the balance
                        // check, using the statement's start and end dates.
                        if(mayNotShow(_vDebtorInvoice.mDate, pStartDate, pEndDate, pStatementType)) {
                            continue;
                        }

                        // Invoices with an ID of zero or less produce no rows and add nothing to
                        // pBalance.
                        if(0 < _vDebtorInvoice.mInvoiceID) {
                            // Sums every allocation linked to this invoice, whatever payment or
                            // expense it came from.
                            Decimal vAllocations = 0;
                            if(pDebtor.PaymentAllocations != null) {
                                foreach(Structs.DebtorTrans _vPaymentAlloc in pDebtor.PaymentAllocations) {
                                    if(_vPaymentAlloc.mInvoiceID == _vDebtorInvoice.mInvoiceID) {
                                        vAllocations += _vPaymentAlloc.mAmount;
                                    }
                                }
                            }

                            Decimal vAmount = _vDebtorInvoice.mTotal;
                            // For account debtors the Amount shown is the invoice total net of its
                            // allocations. Example: a 500.00 total with 200.00 allocated shows
                            // 300.00, and vBalance grows by 300.00. Reservation debtors show and
                            // add the full 500.00.
                            if(pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0) {
                                vAmount -= vAllocations;
                            }
                            vBalance += vAmount;

                            // Caption row naming the invoice, written before its detail row.
                            vTrans += "<tr>";
                            vTrans += getTableData("Invoice " + _vDebtorInvoice.mInvoiceID.ToString(), true, "left", 1);
                            vTrans += "</tr>";

                            vTrans += "<tr>";
                            // SqlDateTime.MinValue marks an unset date and leaves the cell blank.
                            // Other dates show as day, full month name and two-digit year.
                            vTrans += getTableData((_vDebtorInvoice.mDate != SqlDateTime.MinValue.Value) ? _vDebtorInvoice.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                            vTrans += getTableData(_vDebtorInvoice.mInvoiceID.ToString(), true, "center", 1);
                            // A voucher, when present, is appended to the description in
                            // parentheses.
                            vTrans += getTableData(_vDebtorInvoice.mDescription + (string.IsNullOrEmpty(_vDebtorInvoice.mVoucher) ? "" : " (" + _vDebtorInvoice.mVoucher + ")"), true, "left", 1);
                            vTrans += getTableData(vAmount.ToString("0.00"), true, "right", 1);
                            vTrans += getTableData(vBalance.ToString("0.00"), true, "right", 1);
                            vTrans += "</tr>";

                            // Each allocation for this invoice gets its own row in list order, and
                            // its amount is added to the running balance before that row is
                            // printed.
                            if(pDebtor.PaymentAllocations != null) {
                                foreach(Structs.DebtorTrans _vPayment in pDebtor.PaymentAllocations) {
                                    if(_vPayment.mInvoiceID == _vDebtorInvoice.mInvoiceID) {
                                        vBalance += _vPayment.mAmount;

                                        vTrans += "<tr>";
                                        vTrans += getTableData((_vPayment.mDate != SqlDateTime.MinValue.Value) ? _vPayment.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                        vTrans += getTableData("", true, "center", 1);
                                        vTrans += getTableData(_vPayment.mDescription, true, "left", 1);
                                        vTrans += getTableData(_vPayment.mAmount.ToString("0.00"), true, "right", 1);
                                        vTrans += getTableData(vBalance.ToString("0.00"), true, "right", 1);
                                        vTrans += "</tr>";
                                    }
                                }
                            }
                            // pBalance adds the invoice's own balance field, not the displayed
                            // vAmount. The statement total and the Balance column are built from
                            // different values.
                            pBalance += _vDebtorInvoice.balance;
                        }
                    }
                }

                vBlnCommentHeaderDone = false;


                // The section runs if either list exists. The payment and expense parts below each
                // check their own list.
                if(pDebtor.DebtorPayments != null || pDebtor.DebtorExpenses != null) {
                    //* Unallocated Payments & Expenses
                    if(pDebtor.DebtorPayments != null) {
                        // A blank five-cell spacer row separates this section from the invoices.
                        // It is written whenever both lists exist, even if no payment rows follow.
                        if(pDebtor.DebtorInvoices != null) {
                            vTrans += "<tr>";
                            vTrans += "<td></td>";
                            vTrans += "<td></td>";
                            vTrans += "<td></td>";
                            vTrans += "<td></td>";
                            vTrans += "<td></td>";
                            vTrans += "</tr>";
                        }

                        Structs.DebtorTrans _vPayment;
                        for(int vIndexP1 = 0; vIndexP1 < pDebtor.DebtorPayments.Count; vIndexP1++) {
                            _vPayment = pDebtor.DebtorPayments[vIndexP1];

                            // Sums this payment's allocations across all invoices, matched by
                            // transaction ID.
                            vRemainder = 0;
                            if(pDebtor.PaymentAllocations != null) {
                                for(int vIndexP2 = 0; vIndexP2 < pDebtor.PaymentAllocations.Count; vIndexP2++) {
                                    if(pDebtor.PaymentAllocations[vIndexP2].mTransactionID == _vPayment.mTransactionID) {
                                        vRemainder += pDebtor.PaymentAllocations[vIndexP2].mAmount;
                                    }
                                }
                            }

                            // A payment whose allocations sum exactly to its amount is skipped.
                            // Any other sum, including one larger than the amount, leaves the
                            // difference to be shown.
                            if(vRemainder == _vPayment.mAmount) {
                                continue;
                            }

                            // The fully-allocated check runs before the date filter. Either one
                            // can drop the payment.
                            if(mayNotShow(_vPayment.mDate, pStartDate, pEndDate, pStatementType)) {
                                continue;
                            }

                            // The heading is written just before the first payment that survives
                            // both checks. If none survive, no heading appears.
                            if(!vBlnCommentHeaderDone) {
                                vBlnCommentHeaderDone = true;
                                vTrans += "<tr>";
                                vTrans += getTableData("Unallocated Payments", true, "left", 1);
                                vTrans += "</tr>";
                            }

                            // vBalance gains only the unallocated part of the payment. Example:
                            // a 100.00 payment with 40.00 allocated shows 60.00, and vBalance
                            // grows by 60.00.
                            vBalance += _vPayment.mAmount - vRemainder;

                            vTrans += "<tr>";
                            // The Amount cell shows only the unallocated remainder, not the
                            // payment's full amount.
                            vTrans += getTableData((_vPayment.mDate != SqlDateTime.MinValue.Value) ? _vPayment.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                            vTrans += getTableData("", true, "center", 1);
                            vTrans += getTableData(_vPayment.mDescription, true, "left", 1);
                            vTrans += getTableData((_vPayment.mAmount - vRemainder).ToString("0.00"), true, "right", 1);
                            vTrans += getTableData(vBalance.ToString("0.00"), true, "right", 1);
                            vTrans += "</tr>";
                            // Both totals gain the same unallocated remainder, so pUnAllocated
                            // tracks only payments and expenses, while pBalance also holds invoice
                            // balances.
                            pBalance += _vPayment.mAmount - vRemainder;
                            pUnAllocated += _vPayment.mAmount - vRemainder;
                        }
                    }

                    // Reset so the expense section gets its own heading.
                    vBlnCommentHeaderDone = false;

                    if(pDebtor.DebtorExpenses != null) {
                        // This spacer row is written whenever the expense list exists, whether or
                        // not any expense is shown.
                        vTrans += "<tr>";
                        vTrans += "<td></td>";
                        vTrans += "<td></td>";
                        vTrans += "<td></td>";
                        vTrans += "<td></td>";
                        vTrans += "<td></td>";
                        vTrans += "</tr>";
                        Structs.DebtorTrans _vExpense;
                        for(int vIndexE1 = 0; vIndexE1 < pDebtor.DebtorExpenses.Count; vIndexE1++) {
                            _vExpense = pDebtor.DebtorExpenses[vIndexE1];

                            // Sums this expense's allocations across all invoices by transaction
                            // ID, the same way as for payments.
                            vRemainder = 0;
                            if(pDebtor.PaymentAllocations != null) {
                                for(int vIndexE2 = 0; vIndexE2 < pDebtor.PaymentAllocations.Count; vIndexE2++) {
                                    if(pDebtor.PaymentAllocations[vIndexE2].mTransactionID == _vExpense.mTransactionID) {
                                        vRemainder += pDebtor.PaymentAllocations[vIndexE2].mAmount;
                                    }
                                }
                            }

                            // Exact equality skips a fully allocated expense. Unallocated and
                            // partly allocated expenses go on to the date filter.
                            if(vRemainder == _vExpense.mAmount) {
                                continue;
                            }

                            if(mayNotShow(_vExpense.mDate, pStartDate, pEndDate, pStatementType)) {
                                continue;
                            }

                            // Writes the "Uninvoiced Expenses" heading once, before the first
                            // expense that survives both checks.
                            if(!vBlnCommentHeaderDone) {
                                vBlnCommentHeaderDone = true;
                                vTrans += "<tr>";
                                vTrans += getTableData("Uninvoiced Expenses", true, "left", 1);
                                vTrans += "</tr>";
                            }

                            // As with payments, only the unallocated part of the expense is
                            // added to vBalance.
                            vBalance += _vExpense.mAmount - vRemainder;

                            vTrans += "<tr>";
                            // A blank date cell again stands for SqlDateTime.MinValue.
                            vTrans += getTableData((_vExpense.mDate != SqlDateTime.MinValue.Value) ? _vExpense.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                            vTrans += getTableData("", true, "center", 1);
                            vTrans += getTableData(_vExpense.mDescription, true, "left", 1);
                            // Shows only the remainder, matching what was added to vBalance.
                            vTrans += getTableData((_vExpense.mAmount - vRemainder).ToString("0.00"), true, "right", 1);
                            vTrans += getTableData(vBalance.ToString("0.00"), true, "right", 1);
                            vTrans += "</tr>";
                            // The expense remainder feeds both totals, just as payments do.
                            pBalance += _vExpense.mAmount - vRemainder;
                            pUnAllocated += _vExpense.mAmount - vRemainder;
                        }
                    }  //* Expenses

                }  //* Unallocated Payments & Expenses

                //* Allocated Payments & Expenses
                if(pStatementType != SdhHTMLDoc.StatementType.Current) {
                    // This reset belongs to the allocated section, which runs only for statement
                    // types other than Current. Invoices here are not filtered by balance or date;
                    // only each payment and expense is.
                    vBlnCommentHeaderDone = false;
                    if(pDebtor.DebtorInvoices != null) {      //* pDebtor.DebtorInvoices
                        Structs.DebtorInvoice _vInvoice;
                        for(int vIndexInv = 0; vIndexInv < pDebtor.DebtorInvoices.Count; vIndexInv++) {
                            _vInvoice = pDebtor.DebtorInvoices[vIndexInv];

                            // Set when this invoice's row is first written. It is shared by the
                            // payment loop and the expense loop, so an invoice row appears once,
                            // before its first qualifying payment or expense. An invoice with no
                            // shown allocations gets no row here.
                            Boolean vBlnInvoiceAdded = false;
                            if(pDebtor.DebtorPayments != null) {    //* pDebtor.DebtorPayments
                                for(int vPaymentIndex = 0; vPaymentIndex < pDebtor.DebtorPayments.Count; vPaymentIndex++) {
                                    Structs.DebtorTrans _vPayment = pDebtor.DebtorPayments[vPaymentIndex];

                                    // Holds only the allocations that match both this payment and
                                    // this invoice. Example: a payment allocated 40.00 to invoice
                                    // 3 and 60.00 to invoice 4 gives 40.00 while invoice 3 is
                                    // processed.
                                    vRemainder = 0;
                                    if(pDebtor.PaymentAllocations != null) {
                                        for(int vIndexInvPay = 0; vIndexInvPay < pDebtor.PaymentAllocations.Count; vIndexInvPay++) {
                                            if(pDebtor.PaymentAllocations[vIndexInvPay].mTransactionID == _vPayment.mTransactionID && _vInvoice.mInvoiceID == pDebtor.PaymentAllocations[vIndexInvPay].mInvoiceID) {
                                                vRemainder += pDebtor.PaymentAllocations[vIndexInvPay].mAmount;
                                            }
                                        }
                                    }

                                    // A zero sum means this payment has no allocation to this
                                    // invoice, so it is skipped here. That also covers allocations
                                    // that cancel out to zero.
                                    if(vRemainder == 0) {
                                        continue;
                                    }

                                    // The date filter runs on the payment's date, not the
                                    // invoice's date.
                                    if(mayNotShow(_vPayment.mDate, pStartDate, pEndDate, pStatementType)) {
                                        continue;
                                    }

                                    // Both the payment loop and the expense loop write the same
                                    // heading text. The shared flag keeps it to a single row.
                                    if(!vBlnCommentHeaderDone) {
                                        vBlnCommentHeaderDone = true;
                                        vTrans += "<tr>";
                                        vTrans += getTableData("Invoices with allocated Payments or Expenses", true, "left", 1);
                                        vTrans += "</tr>";
                                    }

                                    // Records each invoice ID once, however many payments or
                                    // expenses it has.
                                    if(!vInvoiceIDs.Contains(_vInvoice.mInvoiceID)) {
                                        vInvoiceIDs.Add(_vInvoice.mInvoiceID);
                                    }

                                    if(!vBlnInvoiceAdded) {
                                        vBlnInvoiceAdded = true;

                                        vTrans += "<tr>";
                                        vTrans += getTableData((_vInvoice.mDate != SqlDateTime.MinValue.Value) ? _vInvoice.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                        vTrans += getTableData(_vInvoice.mInvoiceID.ToString(), true, "center", 1);
                                        vTrans += getTableData(_vInvoice.mDescription + (string.IsNullOrEmpty(_vInvoice.mVoucher) ? "" : " (" + _vInvoice.mVoucher + ")"), true, "left", 1);
                                        // The invoice row shows the full invoice total and leaves
                                        // the Balance cell empty. Nothing in this section changes
                                        // vBalance, pBalance or pUnAllocated.
                                        vTrans += getTableData(_vInvoice.mTotal.ToString("0.00"), true, "right", 1);
                                        vTrans += getTableData("", true, "right", 1);
                                        vTrans += "</tr>";
                                    }

                                    vTrans += "<tr>";
                                    vTrans += getTableData((_vPayment.mDate != SqlDateTime.MinValue.Value) ? _vPayment.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                    vTrans += getTableData("", true, "center", 1);
                                    vTrans += getTableData(_vPayment.mDescription, true, "left", 1);
                                    // Shows the payment's full amount even when only part of it
                                    // went to this invoice. The allocation rows below show the
                                    // part that did.
                                    vTrans += getTableData(_vPayment.mAmount.ToString("0.00"), true, "right", 1);
                                    vTrans += getTableData("", true, "right", 1);
                                    vTrans += "</tr>";

                                    // Writes one row per matching allocation, with its amount
                                    // negated. Example: an allocation of 40.00 prints as -40.00
                                    // under the payment.
                                    if(pDebtor.PaymentAllocations != null) {
                                        for(int vIndexInvPay = 0; vIndexInvPay < pDebtor.PaymentAllocations.Count; vIndexInvPay++) {
                                            if(pDebtor.PaymentAllocations[vIndexInvPay].mTransactionID == _vPayment.mTransactionID && _vInvoice.mInvoiceID == pDebtor.PaymentAllocations[vIndexInvPay].mInvoiceID) {
                                                vTrans += "<tr>";
                                                vTrans += getTableData("", true, "left", 1);
                                                vTrans += getTableData("", true, "center", 1);
                                                vTrans += getTableData("Allocated to Invoice " + pDebtor.PaymentAllocations[vIndexInvPay].mInvoiceID.ToString(), true, "left", 1);
                                                vTrans += getTableData((pDebtor.PaymentAllocations[vIndexInvPay].mAmount * -1).ToString("0.00"), true, "right", 1);
                                                vTrans += getTableData("", true, "right", 1);
                                                vTrans += "</tr>";
                                            }
                                        }
                                    }
                                }
                            }

                            // Expenses get the same treatment as payments. Reusing
                            // vBlnInvoiceAdded stops the invoice row from repeating when a payment
                            // has already written it.
                            if(pDebtor.DebtorExpenses != null) {   //* pDebtor.DebtorExpenses
                                for(int vExpenseIndex = 0; vExpenseIndex < pDebtor.DebtorExpenses.Count; vExpenseIndex++) {
                                    Structs.DebtorTrans _vExpense = pDebtor.DebtorExpenses[vExpenseIndex];

                                    vRemainder = 0;
                                    if(pDebtor.PaymentAllocations != null) {
                                        for(int vTransAllocationIndexExp = 0; vTransAllocationIndexExp < pDebtor.PaymentAllocations.Count; vTransAllocationIndexExp++) {
                                            // Matches on both the expense's transaction ID and the
                                            // current invoice ID.
                                            if(pDebtor.PaymentAllocations[vTransAllocationIndexExp].mTransactionID == _vExpense.mTransactionID && _vInvoice.mInvoiceID == pDebtor.PaymentAllocations[vTransAllocationIndexExp].mInvoiceID) {
                                                vRemainder += pDebtor.PaymentAllocations[vTransAllocationIndexExp].mAmount;
                                            }
                                        }
                                    }

                                    // Skips expenses with no net allocation to this invoice.
                                    if(vRemainder == 0) {
                                        continue;
                                    }

                                    // Expenses are date-filtered on their own date.
                                    if(mayNotShow(_vExpense.mDate, pStartDate, pEndDate, pStatementType)) {
                                        continue;
                                    }

                                    if(!vBlnCommentHeaderDone) {
                                        vBlnCommentHeaderDone = true;
                                        vTrans += "<tr>";
                                        vTrans += getTableData("Invoices with allocated Payments or Expenses", true, "left", 1);
                                        vTrans += "</tr>";
                                    }

                                    if(!vInvoiceIDs.Contains(_vInvoice.mInvoiceID)) {
                                        vInvoiceIDs.Add(_vInvoice.mInvoiceID);
                                    }

                                    // Writes the invoice row only if no payment or earlier expense
                                    // has done so.
                                    if(!vBlnInvoiceAdded) {
                                        vBlnInvoiceAdded = true;

                                        vTrans += "<tr>";
                                        vTrans += getTableData((_vInvoice.mDate != SqlDateTime.MinValue.Value) ? _vInvoice.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                        vTrans += getTableData(_vInvoice.mInvoiceID.ToString(), true, "center", 1);
                                        vTrans += getTableData(_vInvoice.mDescription + (string.IsNullOrEmpty(_vInvoice.mVoucher) ? "" : " (" + _vInvoice.mVoucher + ")"), true, "left", 1);
                                        vTrans += getTableData(_vInvoice.mTotal.ToString("0.00"), true, "right", 1);
                                        vTrans += getTableData("", true, "right", 1);
                                        vTrans += "</tr>";
                                    }

                                    vTrans += "<tr>";
                                    vTrans += getTableData((_vExpense.mDate != SqlDateTime.MinValue.Value) ? _vExpense.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                    vTrans += getTableData("", true, "center", 1);
                                    vTrans += getTableData(_vExpense.mDescription, true, "left", 1);
                                    // The full expense amount is shown, and the allocation rows
                                    // below break it down for this invoice.
                                    vTrans += getTableData(_vExpense.mAmount.ToString("0.00"), true, "right", 1);
                                    vTrans += getTableData("", true, "right", 1);
                                    vTrans += "</tr>";

                                    if(pDebtor.PaymentAllocations != null) {
                                        for(int vIndexInvPay = 0; vIndexInvPay < pDebtor.PaymentAllocations.Count; vIndexInvPay++) {
                                            // Each matching allocation is printed negated under
                                            // the expense, just as under payments.
                                            if(pDebtor.PaymentAllocations[vIndexInvPay].mTransactionID == _vExpense.mTransactionID && _vInvoice.mInvoiceID == pDebtor.PaymentAllocations[vIndexInvPay].mInvoiceID) {
                                                vTrans += "<tr>";
                                                vTrans += getTableData("", true, "left", 1);
                                                vTrans += getTableData("", true, "center", 1);
                                                vTrans += getTableData("Allocated to Invoice " + pDebtor.PaymentAllocations[vIndexInvPay].mInvoiceID.ToString(), true, "left", 1);
                                                vTrans += getTableData((pDebtor.PaymentAllocations[vIndexInvPay].mAmount * -1).ToString("0.00"), true, "right", 1);
                                                vTrans += getTableData("", true, "right", 1);
                                                vTrans += "</tr>";
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }  //* Allocated Payments & Expenses

                    // Reset so the commission heading appears once, before the first paid
                    // commission shown.
                    vBlnCommentHeaderDone = false;
                    if(pDebtor.DebtorCommisionsPaid != null) {  //* pDebtor.DebtorCommisions
                        Structs.DebtorCommTrans vCommTransaction;
                        for(int vIndexP = 0; vIndexP < pDebtor.DebtorCommisionsPaid.Count; vIndexP++) {
                            vCommTransaction = pDebtor.DebtorCommisionsPaid[vIndexP];
                            // Only commissions marked paid are considered. The filter uses
                            // mDatePaid, while the row displays mDate.
                            if(vCommTransaction.mIsPaid) {
                                if(mayNotShow(vCommTransaction.mDatePaid, pStartDate, pEndDate, pStatementType)) {
                                    continue;
                                }

                                // Writes the "Commission Transactions Paid" heading before the
                                // first paid commission that passes the date filter.
                                if(!vBlnCommentHeaderDone) {
                                    vBlnCommentHeaderDone = true;
                                    vTrans += "<tr>";
                                    vTrans += getTableData("Commission Transactions Paid", true, "left", 1);
                                    vTrans += "</tr>";
                                }

                                vTrans += "<tr>";
                                vTrans += getTableData((vCommTransaction.mDate != SqlDateTime.MinValue.Value) ? vCommTransaction.mDate.ToString("dd MMMM yy") : "", true, "left", 1);
                                vTrans += getTableData("", true, "center", 1);
                                vTrans += getTableData(vCommTransaction.mDescription, true, "left", 1);
                                // Commission amounts are printed as given and left out of vBalance
                                // and both totals.
                                vTrans += getTableData(vCommTransaction.mAmount.ToString("0.00"), true, "left", 1);
                                vTrans += getTableData("", true, "left", 1);
                                vTrans += "</tr>";
                            }
                        }
                    }  //* pDebtor.DebtorCommisions
                }
            }  //* pDebtor

            // The closing tags are appended on every path, including a null debtor.
            vTrans += "</tbody>";
            vTrans += "</table>";

            // Returns the finished table markup to the caller, which inserts it as the statement's
            // transaction block.
            return vTrans;

        }
        #endregion
    }
}
