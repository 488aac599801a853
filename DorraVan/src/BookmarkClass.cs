/*
 * Writes a debtor statement into the bookmarks of the active Word document and returns the same
 * Word application. Each bookmark is visited in turn. One named "Heading" gets five tab-separated
 * column titles, and one named "Details" gets the statement body built from the debtor's invoices,
 * payment allocations, payments, expenses and paid commissions. All text is appended to the
 * current selection with InsertAfter, so the order of the calls is the order of the printed rows.
 * A running balance carries from the invoice rows through the unallocated payments and uninvoiced
 * expenses, whether an item is shown is largely decided by the mayNotShow overloads, and the
 * summed balance is handed to addHyperlinks at the end.
 */
namespace DorraVan
{
    public partial class BookmarkClass
    {
        private BelraBex.SdhReservation mRes;
        /// <summary>
        /// Needs an open ActiveDocument on pWordApp. When pStartDate equals pEndDate, allocations
        /// are counted whatever their date; when they differ, only allocations dated inside the
        /// range, both ends included, are counted under invoices. A null pDebtor leaves the Details
        /// bookmark selected but empty. Besides being passed to mayNotShow, pStatementType decides
        /// whether the allocated-invoice and commission sections are written.
        /// </summary>
        public Microsoft.Office.Interop.Word.Application LoadStatementBookMarks(Microsoft.Office.Interop.Word.Application pWordApp, decimal pBalance, decimal pUnAllocated, BelraBex.SdhDebtor pDebtor, FennolioWordStatementClass.StatementType pStatementType, System.DateTime pStartDate, System.DateTime pEndDate, BelraBex.SdhReservation pRes, int pAccountID, int pContactID)
        {
            // Both totals are reset here, so any values the caller passes in are discarded.
            // pBalance is then built from invoice balances plus the unallocated parts of payments
            // and expenses, and pUnAllocated from those unallocated parts alone.
            pBalance = default(decimal);
            pUnAllocated = default(decimal);
            // Scratch total reused by each payment and expense loop below; every loop sets it back
            // to zero before summing allocations into it.
            decimal Allocated;
            Allocated = default(decimal);
            // Shared by the four sections below: it is set back to false before each one, so a
            // section's heading is written once, and only if that section prints at least one row.
            bool first;
            // Bookmarks with names other than "Heading" or "Details" are passed over untouched.
            foreach (Microsoft.Office.Interop.Word.Bookmark bookmark in pWordApp.ActiveDocument.Bookmarks)
            {
                switch (bookmark.Name)
                {
                    case "Heading":
                        bookmark.Select();
                        // After InsertAfter the selection grows to cover the inserted text, so
                        // each further call lands after the previous one and the titles come out
                        // in this order; invoice rows in Details use the same five tab-separated
                        // columns.
                        pWordApp.Selection.InsertAfter("Date");
                        // Character 9 is a tab, which separates the columns.
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Invoice #");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Balance");
                        break;
                    case "Details":
                        // Selecting the bookmark fixes where the whole body is appended; every
                        // later InsertAfter in this case extends this one selection.
                        bookmark.Select();
                        // With no debtor nothing is written here and pBalance stays zero.
                        if (!(pDebtor == null))
                        {
                            // Receives, once each, the ID of every invoice that is printed in the
                            // allocated-invoice section further down.
                            System.Collections.Generic.List<int> invoicesWithAllocatedTrans = new System.Collections.Generic.List<int>();
                            decimal runningBalance;
                            // Starts at zero and is not reset between the invoice,
                            // unallocated-payment and uninvoiced-expense sections, so each row's
                            // balance includes all rows printed above it. The allocated-invoice
                            // and commission rows neither read nor change it.
                            runningBalance = default(decimal);
                            BelraBex.Structs.DebtorInvoice DInv;
                            int pos;
                            decimal allocatedSoFar;
                            decimal invoiceNetInv;
                            if (!(pDebtor.DebtorInvoices == null))
                            {
                                // Replaces the debtor's own list with one ordered by invoice ID,
                                // so the allocated-invoice section later walks invoices in this
                                // order too; OrderBy is stable, so equal IDs keep their former
                                // order.
                                pDebtor.DebtorInvoices = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(pDebtor.DebtorInvoices, I => I.mInvoiceID));
                                for (pos = 0; pos < pDebtor.DebtorInvoices.Count; pos++)
                                {
                                    DInv = pDebtor.DebtorInvoices[pos];
                                    // The invoice's balance is passed to mayNotShow only for an
                                    // account-only debtor (account ID above zero, reservation ID
                                    // zero or below), and a true result drops the invoice;
                                    // reservation debtors skip this test.
                                    if (!(pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0 && mayNotShow(DInv.balance, pStatementType)))
                                    {
                                        // An invoice is also dropped when the date-based
                                        // mayNotShow returns true or its ID is zero or negative; a
                                        // dropped invoice adds nothing to runningBalance or
                                        // pBalance.
                                        if (!(mayNotShow(DInv.mDate, pStartDate, pEndDate, false, pStatementType) || DInv.mInvoiceID <= 0))
                                        {
                                            // Sums this invoice's allocations from the period, so
                                            // the invoice line below can be shown as it stood
                                            // before them.
                                            allocatedSoFar = default(decimal);
                                            if (!(pDebtor.PaymentAllocations == null))
                                            {
                                                // Allocations belong to an invoice through
                                                // mInvoiceID; the same list is scanned again below
                                                // to print them.
                                                foreach (BelraBex.Structs.DebtorTrans DTran in pDebtor.PaymentAllocations)
                                                {
                                                    if (DTran.mInvoiceID == DInv.mInvoiceID)
                                                    {
                                                        // When the start and end dates differ, an allocation
                                                        // dated outside them (ends included) is left out;
                                                        // when they are equal no date test is applied and
                                                        // every allocation for the invoice counts.
                                                        if (!(pStartDate != pEndDate && (DTran.mDate > pEndDate || DTran.mDate < pStartDate)))
                                                        {
                                                            allocatedSoFar = allocatedSoFar + DTran.mAmount;
                                                        }
                                                    }
                                                }
                                            }
                                            invoiceNetInv = DInv.mTotal;
                                            // An account-only debtor's total already counts its
                                            // allocations (stored negative, like the payments), so
                                            // taking off those of the period shows the invoice
                                            // before them: a total of 300.00 after -200.00
                                            // allocated shows 500.00. A reservation debtor's total
                                            // leaves allocations out and is shown as it is.
                                            if (pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0)
                                            {
                                                invoiceNetInv = invoiceNetInv - allocatedSoFar;
                                            }
                                            // Example: with 100.00 brought forward and an invoice
                                            // shown as 500.00, the balance becomes 600.00, and a
                                            // -200.00 allocation printed under it then takes it to
                                            // 400.00.
                                            runningBalance = runningBalance + invoiceNetInv;
                                            // Character 13 ends a paragraph in Word, so the
                                            // "Invoice N" caption sits on a line of its own above
                                            // the invoice row.
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            pWordApp.Selection.InsertAfter("Invoice " + DInv.mInvoiceID);
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            // A date equal to the SQL Server minimum date is
                                            // treated as no date and printed blank; other dates
                                            // print as two-digit day, full month name and
                                            // two-digit year.
                                            pWordApp.Selection.InsertAfter(DInv.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DInv.mDate.ToString("dd MMMM yy") : "");
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            // Padding keeps the column width: invoice 1234 becomes
                                            // "1234" followed by four spaces; IDs of eight or more
                                            // digits are not cut.
                                            pWordApp.Selection.InsertAfter(DInv.mInvoiceID.ToString().PadRight(8, ' '));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            // The voucher is added in brackets only when it is
                                            // non-empty, so "Deposit" with voucher "V7" prints
                                            // "Deposit (V7)".
                                            pWordApp.Selection.InsertAfter(DInv.mDescription + (string.IsNullOrEmpty(DInv.mVoucher) ? "" : " (" + DInv.mVoucher + ")"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            // The "0.00" format gives two decimals, no thousands
                                            // separator and a leading minus for negative amounts,
                                            // so 1234.5 prints as 1234.50.
                                            pWordApp.Selection.InsertAfter(invoiceNetInv.ToString("0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(runningBalance.ToString("0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            if (!(pDebtor.PaymentAllocations == null))
                                            {
                                                foreach (BelraBex.Structs.DebtorTrans DTran in pDebtor.PaymentAllocations)
                                                {
                                                    if (DTran.mInvoiceID == DInv.mInvoiceID)
                                                    {
                                                        // This must stay the same test as the one that built
                                                        // allocatedSoFar above. If the two differ, an
                                                        // account-only debtor's invoice row and its
                                                        // allocation rows no longer add up to the invoice
                                                        // total.
                                                        if (!(pStartDate != pEndDate && (DTran.mDate > pEndDate || DTran.mDate < pStartDate)))
                                                        {
                                                            // The invoice line shows the amount before these
                                                            // allocations, so each one (negative, as stored)
                                                            // brings the running balance down once.
                                                            runningBalance = runningBalance + DTran.mAmount;
                                                            pWordApp.Selection.InsertAfter(DTran.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DTran.mDate.ToString("dd MMMM yy") : "");
                                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                            // Eight spaces stand in for the invoice number, so
                                                            // the allocation row lines up with the padded
                                                            // invoice row above it.
                                                            pWordApp.Selection.InsertAfter("".PadRight(8, ' '));
                                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                            pWordApp.Selection.InsertAfter(DTran.mDescription);
                                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                            // The allocation amount is printed with its stored
                                                            // sign.
                                                            pWordApp.Selection.InsertAfter(DTran.mAmount.ToString("0.00"));
                                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                            pWordApp.Selection.InsertAfter(runningBalance.ToString("0.00"));
                                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                        }
                                                    }
                                                }
                                            }
                                            // pBalance takes the invoice's own balance field, not
                                            // the amount printed above or its allocations.
                                            pBalance = pBalance + DInv.balance;
                                        }
                                    }
                                }
                            }
                            // Set back before the unallocated-payment section so its heading can
                            // be written.
                            first = false;
                            // The block runs when either list exists; each list is checked for
                            // null again below.
                            if (!(pDebtor.DebtorPayments == null && pDebtor.DebtorExpenses == null))
                            {
                                if (!(pDebtor.DebtorPayments == null))
                                {
                                    BelraBex.Structs.DebtorTrans DPayment;
                                    int i = 0;
                                    for (; i < pDebtor.DebtorPayments.Count; i++)
                                    {
                                        DPayment = pDebtor.DebtorPayments[i];
                                        // Sums every allocation made from this payment, to any
                                        // invoice and with no date test, so the row below shows
                                        // only what is still unallocated.
                                        Allocated = default(decimal);
                                        if (!(pDebtor.PaymentAllocations == null))
                                        {
                                            for (int j = 0; j < pDebtor.PaymentAllocations.Count; j++)
                                            {
                                                // Matching is on transaction ID alone, so an
                                                // allocation split over several invoices counts in
                                                // full against this payment.
                                                if (pDebtor.PaymentAllocations[j].mTransactionID == DPayment.mTransactionID)
                                                {
                                                    Allocated = Allocated + pDebtor.PaymentAllocations[j].mAmount;
                                                }
                                            }
                                        }
                                        // A payment is skipped when its allocations equal its
                                        // amount exactly, or when mayNotShow rejects its date; a
                                        // payment with no allocations is shown in full.
                                        if (!(Allocated == DPayment.mAmount || mayNotShow(DPayment.mDate, pStartDate, pEndDate, false, pStatementType)))
                                        {
                                            if (!first)
                                            {
                                                first = true;
                                                // A blank paragraph before the heading separates it
                                                // from the last invoice row.
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                pWordApp.Selection.InsertAfter("Unallocated Payments");
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            }
                                            // Example: a payment of -500.00 with -300.00 allocated
                                            // adds a remainder of -200.00 to the running balance,
                                            // and -200.00 is printed.
                                            runningBalance = runningBalance + (DPayment.mAmount - Allocated);
                                            pWordApp.Selection.InsertAfter(DPayment.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DPayment.mDate.ToString("dd MMMM yy") : "");
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter("");
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(DPayment.mDescription);
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter((DPayment.mAmount - Allocated).ToString("0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(runningBalance.ToString("0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            // Adding the amount and the negated allocations gives
                                            // the same remainder as above, e.g. -500.00 + 300.00 =
                                            // -200.00, so both totals move by what was printed.
                                            pBalance = pBalance + DPayment.mAmount + Allocated * -1;
                                            pUnAllocated = pUnAllocated + DPayment.mAmount + Allocated * -1;
                                        }
                                    }
                                }
                                // Set back so the expense section writes its own heading.
                                first = false;
                                if (!(pDebtor.DebtorExpenses == null))
                                {
                                    BelraBex.Structs.DebtorTrans DExpense;
                                    int i = 0;
                                    for (; i < pDebtor.DebtorExpenses.Count; i++)
                                    {
                                        DExpense = pDebtor.DebtorExpenses[i];
                                        // Same sum as for payments, but over allocations made from
                                        // this expense.
                                        Allocated = default(decimal);
                                        if (!(pDebtor.PaymentAllocations == null))
                                        {
                                            for (int j = 0; j < pDebtor.PaymentAllocations.Count; j++)
                                            {
                                                if (pDebtor.PaymentAllocations[j].mTransactionID == DExpense.mTransactionID)
                                                {
                                                    Allocated = Allocated + pDebtor.PaymentAllocations[j].mAmount;
                                                }
                                            }
                                        }
                                        // Unlike payments, the expense's mCreditNotePaid flag is
                                        // passed to mayNotShow in place of false, so its date test
                                        // can come out differently; fully allocated expenses are
                                        // skipped the same way.
                                        if (!(Allocated == DExpense.mAmount || mayNotShow(DExpense.mDate, pStartDate, pEndDate, DExpense.mCreditNotePaid, pStatementType)))
                                        {
                                            if (!first)
                                            {
                                                first = true;
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                pWordApp.Selection.InsertAfter("Uninvoiced Expenses");
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            }
                                            // The remainder joins the running balance as payments
                                            // do, continuing from the last payment row.
                                            runningBalance = runningBalance + (DExpense.mAmount - Allocated);
                                            pWordApp.Selection.InsertAfter(DExpense.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DExpense.mDate.ToString("dd MMMM yy") : "");
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter("");
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(DExpense.mDescription);
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter((DExpense.mAmount - Allocated).ToString("0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(runningBalance.ToString("0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            // As with payments, both totals take only the
                                            // unallocated remainder.
                                            pBalance = pBalance + DExpense.mAmount + Allocated * -1;
                                            pUnAllocated = pUnAllocated + DExpense.mAmount + Allocated * -1;
                                        }
                                    }
                                }
                            }
                            // The allocated-invoice and commission sections are written for every
                            // statement type except Current.
                            if (!(pStatementType == FennolioWordStatementClass.StatementType.Current))
                            {
                                first = false;
                                if (!(pDebtor.DebtorInvoices == null))
                                {
                                    bool allocationsFound;
                                    int i = 0;
                                    // Walks the invoice list as sorted above but without the first
                                    // section's filters, so an invoice dropped there, including
                                    // one with ID zero or below, still appears here if an
                                    // allocation links it to a shown payment or expense.
                                    for (; i < pDebtor.DebtorInvoices.Count; i++)
                                    {
                                        DInv = pDebtor.DebtorInvoices[i];
                                        // Shared by this invoice's payment and expense loops, so
                                        // the invoice row is written once, before the first
                                        // payment or expense linked to it.
                                        allocationsFound = false;
                                        if (!(pDebtor.DebtorPayments == null))
                                        {
                                            BelraBex.Structs.DebtorTrans DPayment;
                                            int j = 0;
                                            for (; j < pDebtor.DebtorPayments.Count; j++)
                                            {
                                                DPayment = pDebtor.DebtorPayments[j];
                                                // Sums only the allocations that both come from this
                                                // payment and go to this invoice.
                                                Allocated = default(decimal);
                                                if (!(pDebtor.PaymentAllocations == null))
                                                {
                                                    for (int k = 0; k < pDebtor.PaymentAllocations.Count; k++)
                                                    {
                                                        if (pDebtor.PaymentAllocations[k].mTransactionID == DPayment.mTransactionID)
                                                        {
                                                            if (DInv.mInvoiceID == pDebtor.PaymentAllocations[k].mInvoiceID)
                                                            {
                                                                Allocated = Allocated + pDebtor.PaymentAllocations[k].mAmount;
                                                            }
                                                        }
                                                    }
                                                }
                                                // The pair is skipped when that sum is exactly zero,
                                                // which also covers allocations that cancel each
                                                // other out, or when mayNotShow rejects the
                                                // payment's date.
                                                if (!(Allocated == 0m || mayNotShow(DPayment.mDate, pStartDate, pEndDate, false, pStatementType)))
                                                {
                                                    if (!first)
                                                    {
                                                        first = true;
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                        // The payment and expense loops print this same
                                                        // heading, guarded by the shared first flag, so it
                                                        // appears once for the section.
                                                        pWordApp.Selection.InsertAfter("Invoices with allocated Payments or Expenses");
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    }
                                                    // The Contains check keeps each ID once, even when
                                                    // several payments or expenses link to the same
                                                    // invoice.
                                                    if (!invoicesWithAllocatedTrans.Contains(DInv.mInvoiceID))
                                                    {
                                                        invoicesWithAllocatedTrans.Add(DInv.mInvoiceID);
                                                    }
                                                    if (!allocationsFound)
                                                    {
                                                        allocationsFound = true;
                                                        // The invoice row uses the same date, padded number
                                                        // and voucher layout as in the first section.
                                                        pWordApp.Selection.InsertAfter(DInv.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DInv.mDate.ToString("dd MMMM yy") : "");
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter(DInv.mInvoiceID.ToString().PadRight(8, ' '));
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter(DInv.mDescription + (string.IsNullOrEmpty(DInv.mVoucher) ? "" : " (" + DInv.mVoucher + ")"));
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        // Here the invoice shows its stored total without
                                                        // the adjustment made in the first section, and the
                                                        // balance column is left empty.
                                                        pWordApp.Selection.InsertAfter(DInv.mTotal.ToString("0.00"));
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter("");
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    }
                                                    // The payment row follows its invoice row, its date
                                                    // blanked for the SQL minimum date as elsewhere.
                                                    pWordApp.Selection.InsertAfter(DPayment.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DPayment.mDate.ToString("dd MMMM yy") : "");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter("");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(DPayment.mDescription);
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    // The payment's full amount is printed, not just the
                                                    // part allocated to this invoice; that part follows
                                                    // on the allocation rows.
                                                    pWordApp.Selection.InsertAfter(DPayment.mAmount.ToString("0.00"));
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter("");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    if (!(pDebtor.PaymentAllocations == null))
                                                    {
                                                        BelraBex.Structs.DebtorTrans Alloc;
                                                        int k = 0;
                                                        // Each allocation joining this payment to this
                                                        // invoice gets its own row, with no date test on the
                                                        // allocation itself.
                                                        for (; k < pDebtor.PaymentAllocations.Count; k++)
                                                        {
                                                            Alloc = pDebtor.PaymentAllocations[k];
                                                            if (Alloc.mTransactionID == DPayment.mTransactionID && DInv.mInvoiceID == Alloc.mInvoiceID)
                                                            {
                                                                // The allocation row leaves the date and number
                                                                // columns empty and names the target invoice in the
                                                                // description.
                                                                pWordApp.Selection.InsertAfter("");
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter("");
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter("Allocated to Invoice " + Alloc.mInvoiceID);
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                // The sign is flipped for display, so a stored
                                                                // -200.00 prints as 200.00.
                                                                pWordApp.Selection.InsertAfter((Alloc.mAmount * -1).ToString("0.00"));
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter("");
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Mirrors the payment loop for expenses and reuses
                                        // allocationsFound, so an invoice already written for a
                                        // payment is not written again.
                                        if (!(pDebtor.DebtorExpenses == null))
                                        {
                                            BelraBex.Structs.DebtorTrans DExpense;
                                            int j = 0;
                                            for (; j < pDebtor.DebtorExpenses.Count; j++)
                                            {
                                                DExpense = pDebtor.DebtorExpenses[j];
                                                Allocated = default(decimal);
                                                if (!(pDebtor.PaymentAllocations == null))
                                                {
                                                    for (int k = 0; k < pDebtor.PaymentAllocations.Count; k++)
                                                    {
                                                        if (pDebtor.PaymentAllocations[k].mTransactionID == DExpense.mTransactionID)
                                                        {
                                                            if (DInv.mInvoiceID == pDebtor.PaymentAllocations[k].mInvoiceID)
                                                            {
                                                                Allocated = Allocated + pDebtor.PaymentAllocations[k].mAmount;
                                                            }
                                                        }
                                                    }
                                                }
                                                // As in the uninvoiced-expense section,
                                                // mCreditNotePaid is passed to mayNotShow for the
                                                // date test.
                                                if (!(Allocated == 0m || mayNotShow(DExpense.mDate, pStartDate, pEndDate, DExpense.mCreditNotePaid, pStatementType)))
                                                {
                                                    if (!first)
                                                    {
                                                        first = true;
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                        pWordApp.Selection.InsertAfter("Invoices with allocated Payments or Expenses");
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    }
                                                    if (!invoicesWithAllocatedTrans.Contains(DInv.mInvoiceID))
                                                    {
                                                        invoicesWithAllocatedTrans.Add(DInv.mInvoiceID);
                                                    }
                                                    if (!allocationsFound)
                                                    {
                                                        allocationsFound = true;
                                                        pWordApp.Selection.InsertAfter(DInv.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DInv.mDate.ToString("dd MMMM yy") : "");
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter(DInv.mInvoiceID.ToString().PadRight(8, ' '));
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter(DInv.mDescription + (string.IsNullOrEmpty(DInv.mVoucher) ? "" : " (" + DInv.mVoucher + ")"));
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter(DInv.mTotal.ToString("0.00"));
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                        pWordApp.Selection.InsertAfter("");
                                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    }
                                                    pWordApp.Selection.InsertAfter(DExpense.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DExpense.mDate.ToString("dd MMMM yy") : "");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter("");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(DExpense.mDescription);
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    // The expense's full amount is printed; the part
                                                    // allocated to this invoice follows on the
                                                    // allocation rows.
                                                    pWordApp.Selection.InsertAfter(DExpense.mAmount.ToString("0.00"));
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter("");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    if (!(pDebtor.PaymentAllocations == null))
                                                    {
                                                        BelraBex.Structs.DebtorTrans Alloc;
                                                        int k = 0;
                                                        for (; k < pDebtor.PaymentAllocations.Count; k++)
                                                        {
                                                            Alloc = pDebtor.PaymentAllocations[k];
                                                            if (Alloc.mTransactionID == DExpense.mTransactionID && DInv.mInvoiceID == Alloc.mInvoiceID)
                                                            {
                                                                pWordApp.Selection.InsertAfter("");
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter("");
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter("Allocated to Invoice " + Alloc.mInvoiceID);
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter((Alloc.mAmount * -1).ToString("0.00"));
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                                pWordApp.Selection.InsertAfter("");
                                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Set back so the commission section, also limited to non-Current
                                // statements, writes its own heading.
                                first = false;
                                if (!(pDebtor.DebtorCommisionsPaid == null))
                                {
                                    BelraBex.Structs.DebtorCommTrans DComm;
                                    int j = 0;
                                    for (; j < pDebtor.DebtorCommisionsPaid.Count; j++)
                                    {
                                        DComm = pDebtor.DebtorCommisionsPaid[j];
                                        // Unpaid commissions are never listed; for paid ones the
                                        // date test uses the paid date, while the row shows the
                                        // commission's own date.
                                        if (DComm.mIsPaid)
                                        {
                                            if (!mayNotShow(DComm.mDatePaid, pStartDate, pEndDate, false, pStatementType))
                                            {
                                                if (!first)
                                                {
                                                    first = true;
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                    pWordApp.Selection.InsertAfter("Commission Transactions Paid");
                                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                                }
                                                pWordApp.Selection.InsertAfter(DComm.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? DComm.mDate.ToString("dd MMMM yy") : "");
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter("");
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter(DComm.mDescription);
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                // The commission amount is printed as stored and the
                                                // balance column left empty; neither runningBalance
                                                // nor pBalance changes.
                                                pWordApp.Selection.InsertAfter(DComm.mAmount.ToString("0.00"));
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter("");
                                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            // Runs once, after every bookmark has been handled, with pBalance as summed in
            // Details, or zero when there is no Details bookmark or no debtor.
            addHyperlinks(pWordApp, pRes, pBalance, pAccountID, pContactID);
            // Returns the same application object that was passed in, now with its active document
            // filled.
            return pWordApp;
        }
    }
}
