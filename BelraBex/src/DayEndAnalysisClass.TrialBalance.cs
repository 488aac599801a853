using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        /// <summary>
        /// Returns the rows and labels of the trial balance for pReconID and reports the signed
        /// ledger movements of the deposit, guest and AR ledgers plus whether grand credits equal
        /// negated grand debits. AccountingType switches credit notes off and sign-flips some
        /// payment totals when it is CloseAndPost. Exceptions raised while building rows reach the
        /// caller.
        /// </summary>
        public static TrailBalanceModel TrailBalanceReport(Structs.AccountingExportStruct reportdata, int pReconID, Enums.ReportAccountingType AccountingType, out decimal depMovement, out decimal inhMovement, out decimal debMovement, out bool pBalancing)
        {
           
              // The out values are set before anything else so they already hold defined values if
              // the transaction check fails or an exception leaves the method early.
              pBalancing = false;
              depMovement = inhMovement = debMovement = 0;
            var report = new List<TrailBalanceRow>();
            TrailBalanceLabel pLabels = new TrailBalanceLabel();
            // ToShortDateString uses the current culture, so the label's date format follows the
            // thread culture of the caller.
            pLabels.Date = reportdata.Balances.CloseDate.ToShortDateString();
            // A recon ID of -2 is shown as close number "0"; any other value, including other
            // negatives, is printed unchanged.
            pLabels.CloseNumber = (pReconID == -2 ? 0 : pReconID).ToString();
            try
            {
                    // With no transactions the whole build is skipped: the row list stays empty,
                    // pBalancing is set true in the else branch, and the model returned at the end
                    // carries the "No data to display" message.
                    if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                    {
                        // grandDr and grandCr collect the DR and CR totals of the sales, expense,
                        // deposit and other payment sections; totalDr and totalCr hold the running
                        // total of the section being built and are reset after each one is added
                        // to the grand figures.
                        decimal grandDr = 0;
                        decimal grandCr = 0;
                        decimal totalDr = 0;
                        decimal totalCr = 0;

                        // rates holds each distinct TaxPercentage once, in order of first
                        // appearance; every per-GL-code section loops over it so amounts at
                        // different tax rates get separate rows.
                        var rates = new List<double>();
                        // Invoice IDs are gathered only in CloseAndPost mode and only when
                        // positive; duplicates are skipped with a linear Contains check.
                        var invoices = new List<int>();

                        // The active venue is read once; its PastelDepositCode, when non-empty,
                        // replaces the debtor label on deposit rows.
                        var venue = GarletorCache.ActiveVenue;

                        //Only transactions up to the selected recon are shown.
                        reportdata.Transactions.RemoveAll(T => T.ReconID > pReconID);

                        // The list is checked again because the RemoveAll above can leave it empty
                        // when every transaction belongs to a later recon.
                        if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                        {
                            // Example: tax percentages 15, 0, 15 in that order give rates [15, 0];
                            // rate comparison is exact double equality, so 15.0 and 14.999 would
                            // count as two rates.
                            for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                            {
                                if (!rates.Contains(reportdata.Transactions[iT].TaxPercentage))
                                {
                                    rates.Add(reportdata.Transactions[iT].TaxPercentage);
                                }
                                if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[iT].InvoiceID > 0 &&
                                    !invoices.Contains(reportdata.Transactions[iT].InvoiceID))
                                {
                                    invoices.Add(reportdata.Transactions[iT].InvoiceID);
                                }
                            }
                        }

                        // Guarantees one rate so the per-rate loops below run at least once; after
                        // the RemoveAll this applies when the filtered list is empty.
                        if (rates.Count <= 0)
                        {
                            rates.Add(0);
                        }

                        // newReport is a staging list that is appended to report only when it
                        // holds more than a set number of rows and is cleared after each section.
                        var newReport = new List<TrailBalanceRow>();


                        // lineItems stages a section heading, its detail rows and sometimes a
                        // total; the block is copied to report only when it holds more than the
                        // heading (or heading plus total), so empty sections disappear.
                        var lineItems = new List<TrailBalanceRow>();

                        // A bold row with an empty GL code acts as a blank spacer; the same
                        // pattern separates sections further down.
                        TrailBalanceRow pRow = new TrailBalanceRow();

                        pRow.GLCode = string.Empty;
                        pRow.Tag=new TagStruct();
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // revenueAmount and revenueTax gather tax-inclusive amounts and tax from
                        // sales, levies, expenses and credit notes; they drive the Total Revenue
                        // and Totals rows.
                        decimal revenueAmount = 0;
                        decimal revenueTax = 0;
                        decimal grandAmount = 0;

                        //Sales

                        pRow = new TrailBalanceRow();
                        // Section headings put their caption in Debtor and the same or a similar
                        // caption in Tag.GLCode, leaving the money columns unset.
                        pRow.Debtor = "Sales";
                        pRow.Tag=new TagStruct(){GLCode="Sales"};
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // codes makes each GL code produce rows once per section even when many
                        // transactions share it; it is rebuilt empty before each section.
                        var codes = new List<string>();

                        // Despite the names, creditTotal sums tax-inclusive amounts and debitTotal
                        // sums tax amounts for the section; the DR/CR columns are carried
                        // separately in totalDr and totalCr.
                        decimal creditTotal = 0;
                        decimal debitTotal = 0;
                        // paymentTotal sums the tax-inclusive payment amounts of the deposit and
                        // other payment sections after any CloseAndPost sign flip.
                        decimal paymentTotal = 0;

                        if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                        {
                            for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                            {
                                // The first transaction seen for a GL code triggers the work for
                                // that code; later transactions with the same code are skipped
                                // because getProductTransactions already gathers them all for the
                                // code and rate.
                                if (!codes.Contains(reportdata.Transactions[iT].GLCode))
                                {
                                    codes.Add(reportdata.Transactions[iT].GLCode);

                                    // Example: with rates [15, 0] and codes A and B, up to four
                                    // sales rows can result: A@15, A@0, B@15, B@0, each only when
                                    // it has a non-zero figure.
                                    for (int iR = 0; iR < rates.Count; iR++)
                                    {

                                        // Selects the sales transactions for this GL code and tax
                                        // rate within the recon; the full export data is passed so
                                        // the filter can look beyond the current transaction.
                                        var trans = getProductTransactions(reportdata.Transactions[iT].GLCode, rates[iR], reportdata,pReconID);

                                        decimal balance = 0;
                                        decimal debit = 0;

                                        decimal totalAmount = 0;
                                        decimal totalTaxAmount = 0;

                                        // getBalances reduces the selected transactions to a
                                        // tax-inclusive total, its tax part, and the CR (balance)
                                        // and DR (debit) figures shown in the trial balance
                                        // columns.
                                        getBalances(trans, out totalAmount, out totalTaxAmount, out balance, out debit);

                                        // A code and rate pair with all three figures zero
                                        // produces no row; a non-zero tax amount alone does not
                                        // make a row appear.
                                        if (totalAmount != 0 || balance != 0 || debit != 0)
                                        {
                                            creditTotal = creditTotal + totalAmount;
                                            debitTotal = debitTotal + totalTaxAmount;

                                            pRow = new TrailBalanceRow();
                                            pRow.Debtor =reportdata.Balances.Debtor;
                                            // The tag records rate and GL code so the row can be
                                            // matched back to the transactions behind it;
                                            // IsExpense is false for every sales row.
                                            pRow.Tag = new TagStruct() { TaxPercentage = rates[iR], ExcludeOthers = true, IsExpense = false, GLCode = reportdata.Transactions[iT].GLCode };
                                            pRow.FontBold = false;
                                            pRow.GLCode = reportdata.Transactions[iT].GLCode;
                                            pRow.GLDescription = reportdata.Transactions[iT].GLDescription;
                                            pRow.Folio = string.Empty;
                                            pRow.EffectiveDate = string.Empty;
                                            pRow.BankDate = string.Empty;
                                            pRow.CaptureDate = string.Empty;
                                            // ExclTax is derived rather than read: an inclusive
                                            // total of 115.00 with 15.00 tax shows 100.00.
                                            pRow.ExclTax = formatStringForDayEnd(totalAmount - totalTaxAmount);
                                            pRow.Tax = formatStringForDayEnd(totalTaxAmount);
                                            pRow.InclTax = formatStringForDayEnd(totalAmount);
                                            // Rates are stored as double and converted to decimal
                                            // for formatting; Convert.ToDecimal throws
                                            // OverflowException for values outside the decimal
                                            // range.
                                            pRow.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(rates[iR]));
                                            pRow.TrailBalanceDR = formatStringForDayEnd(debit);
                                            pRow.TrailBalanceCR = formatStringForDayEnd(balance);

                                            // Both DR and CR are added as signed figures from
                                            // getBalances, so the section totals net rather than
                                            // sum absolute values.
                                            totalCr += balance;
                                            totalDr += debit;
                                            report.Add(pRow);
                                        }
                                    }
                                }
                            }
                        }


                        // This check needs more than two staged rows; the levy and expense checks
                        // further down use different thresholds.
                        if (newReport.Count > 2)
                        {
                            for (int iL = 0; iL < newReport.Count; iL++)
                            {
                                report.Add(newReport[iL]);
                            }
                        }

                        newReport.Clear();

                        //Levies
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Levies";
                        pRow.Tag = new TagStruct() { GLCode = "Levies" };
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // A fresh code list lets every GL code be visited again for levies, since
                        // the sales pass has already marked them all as seen.
                        codes = new List<string>();

                        if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                        {
                            for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                            {
                                if (!codes.Contains(reportdata.Transactions[iT].GLCode))
                                {
                                    codes.Add(reportdata.Transactions[iT].GLCode);

                                    for (int iR = 0; iR < rates.Count; iR++)
                                    {

                                        // Same shape as the sales pass, but transactions are
                                        // selected by getLevyTransactions.
                                        var trans = getLevyTransactions(reportdata.Transactions[iT].GLCode, rates[iR], reportdata,pReconID);

                                        decimal balance = 0;
                                        decimal debit = 0;

                                        decimal totalAmount = 0;
                                        decimal totalTaxAmount = 0;
                                        getBalances(trans, out totalAmount, out totalTaxAmount, out balance, out debit);

                                        // Levy rows require a non-zero tax-inclusive total; unlike
                                        // sales, a code with only DR or CR movement and a zero
                                        // total is left out.
                                        if (totalAmount != 0)
                                        {
                                            // creditTotal, debitTotal, totalDr and totalCr are not
                                            // reset after the sales pass, so levies accumulate
                                            // into the same figures and the following Total row
                                            // covers sales and levies together.
                                            creditTotal = creditTotal + totalAmount;
                                            debitTotal = debitTotal + totalTaxAmount;

                                            pRow = new TrailBalanceRow();
                                            pRow.Debtor = reportdata.Balances.Debtor;
                                            pRow.Tag = new TagStruct() { TaxPercentage = rates[iR], GLCode = reportdata.Transactions[iT].GLCode, ExcludeOthers = true, IsExpense = false };
                                            pRow.FontBold = false;
                                            pRow.GLCode = reportdata.Transactions[iT].GLCode;
                                            pRow.GLDescription = reportdata.Transactions[iT].GLDescription;
                                            pRow.Folio = string.Empty;
                                            pRow.EffectiveDate = string.Empty;
                                            pRow.BankDate = string.Empty;
                                            pRow.CaptureDate = string.Empty;
                                            pRow.ExclTax = formatStringForDayEnd(totalAmount - totalTaxAmount);
                                            pRow.Tax = formatStringForDayEnd(totalTaxAmount);
                                            pRow.InclTax = formatStringForDayEnd(totalAmount);
                                            pRow.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(rates[iR]));
                                            pRow.TrailBalanceDR = formatStringForDayEnd(debit);
                                            pRow.TrailBalanceCR = formatStringForDayEnd(balance);

                                            totalCr += balance;
                                            totalDr += debit;
                                            report.Add(pRow);
                                        }
                                    }
                                }
                            }
                        }


                        // Sales and levy totals are added to revenue once, after both passes, so
                        // each amount is counted a single time.
                        revenueAmount += creditTotal;
                        revenueTax += debitTotal;

                        if (newReport.Count > 1)
                        {
                            for (int iL = 0; iL < newReport.Count; iL++)
                            {
                                report.Add(newReport[iL]);
                            }
                        }

                        newReport.Clear();

                        // The total row is omitted only when the tax-inclusive sum, DR and CR are
                        // all zero; a section whose rows cancel out to zero in every figure gets
                        // no total.
                        if (creditTotal != 0 || totalDr != 0 || totalCr != 0)
                        {
                            pRow = new TrailBalanceRow();
                            pRow.Debtor = "Total";
                            pRow.Tag = new TagStruct() { GLCode = "Total Sales" };
                            pRow.FontBold = true;
                            pRow.GLCode = string.Empty;
                            pRow.GLDescription = string.Empty;
                            pRow.Folio = string.Empty;
                            pRow.EffectiveDate = string.Empty;
                            pRow.BankDate = string.Empty;
                            pRow.CaptureDate = string.Empty;
                            // Example: creditTotal 1150.00 and debitTotal 150.00 give ExclTax
                            // 1000.00, Tax 150.00 and InclTax 1150.00.
                            pRow.ExclTax = formatStringForDayEnd(creditTotal - debitTotal);
                            pRow.Tax = formatStringForDayEnd(debitTotal);
                            pRow.InclTax = formatStringForDayEnd(creditTotal);
                            pRow.TaxPercentage = string.Empty;
                            pRow.TrailBalanceDR = formatStringForDayEnd(totalDr);
                            pRow.TrailBalanceCR = formatStringForDayEnd(totalCr);
                            report.Add(pRow);
                        }

                        // The sales DR/CR move into the grand totals and the section totals are
                        // cleared so expenses start from zero; reversing this order would carry
                        // sales into the expense total.
                        grandDr = grandDr + totalDr;
                        grandCr = grandCr + totalCr;

                        totalCr = 0;
                        totalDr = 0;

                        pRow = new TrailBalanceRow();
                        pRow.GLCode = string.Empty;
                        pRow.FontBold = true;
                        report.Add(pRow);

                        //Expenses
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Expenses";
                        pRow.Tag = new TagStruct() { GLCode = "Expenses" };
                        pRow.FontBold = true;
                        report.Add(pRow);

                        codes = new List<string>();

                        // Clearing here means Total Expenses and the revenue addition below cover
                        // only expenses and credit notes.
                        creditTotal = 0;
                        debitTotal = 0;

                        if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                        {
                            for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                            {
                                if (!codes.Contains(reportdata.Transactions[iT].GLCode))
                                {
                                    codes.Add(reportdata.Transactions[iT].GLCode);

                                    for (int iR = 0; iR < rates.Count; iR++)
                                    {

                                        // Same per-code, per-rate pass as sales, with transactions
                                        // chosen by getExpenseTransactions.
                                        var trans = getExpenseTransactions(reportdata.Transactions[iT].GLCode, rates[iR], reportdata,pReconID);

                                        decimal balance = 0;
                                        decimal debit = 0;

                                        decimal totalAmount = 0;
                                        decimal totalTaxAmount = 0;
                                        getBalances(trans, out totalAmount, out totalTaxAmount, out balance, out debit);

                                        if (totalAmount != 0 || balance != 0 || debit != 0)
                                        {
                                            creditTotal = creditTotal + totalAmount;
                                            debitTotal = debitTotal + totalTaxAmount;

                                            pRow = new TrailBalanceRow();
                                            pRow.Debtor = reportdata.Balances.Debtor;
                                            pRow.FontBold = false;
                                            // IsExpense is true only when the GL code's first
                                            // transaction has a positive ExpenseTypeID, so the
                                            // flag follows the first transaction that introduced
                                            // that code.
                                            pRow.Tag = new TagStruct() { GLCode = reportdata.Transactions[iT].GLCode, ExcludeOthers = true, IsExpense = (reportdata.Transactions[iT].ExpenseTypeID > 0), TaxPercentage = rates[iR] };                                         
                                            pRow.GLCode = reportdata.Transactions[iT].GLCode;
                                            pRow.GLDescription = reportdata.Transactions[iT].GLDescription;
                                            pRow.Folio = string.Empty;
                                            pRow.EffectiveDate = string.Empty;
                                            pRow.BankDate = string.Empty;
                                            pRow.CaptureDate = string.Empty;
                                            pRow.ExclTax = formatStringForDayEnd(totalAmount - totalTaxAmount);
                                            pRow.Tax = formatStringForDayEnd(totalTaxAmount);
                                            pRow.InclTax = formatStringForDayEnd(totalAmount);
                                            pRow.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(rates[iR]));
                                            pRow.TrailBalanceDR = formatStringForDayEnd(debit);
                                            pRow.TrailBalanceCR = formatStringForDayEnd(balance);

                                            totalDr += debit;
                                            totalCr += balance;
                                            report.Add(pRow);
                                        }
                                    }
                                }
                            }
                        }


                        // Credit notes are left out in CloseAndPost mode; otherwise they are
                        // staged in lineItems under their own heading inside the expense section.
                        if (AccountingType != Enums.ReportAccountingType.CloseAndPost)
                        {
                            pRow = new TrailBalanceRow();
                            pRow.Debtor = "C/N";
                            pRow.Tag = new TagStruct() { GLCode = "Credit Notes" };
                            pRow.FontBold = true;
                            lineItems.Add(pRow);

                            codes = new List<string>();

                            if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                            {
                                for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                                {
                                    // A transaction qualifies when it belongs to exactly this
                                    // recon or is a reversal, has ExpenseTypeID 24, and its GL
                                    // code has not yet been handled here; codes only records
                                    // qualifying codes, so a later qualifying transaction with the
                                    // same code can still start the pass.
                                    if ((reportdata.Transactions[iT].ReconID == pReconID || reportdata.Transactions[iT].IsReversal) &&
                                        reportdata.Transactions[iT].ExpenseTypeID == 24 && !codes.Contains(reportdata.Transactions[iT].GLCode))
                                    {
                                        codes.Add(reportdata.Transactions[iT].GLCode);

                                        for (int iR = 0; iR < rates.Count; iR++)
                                        {
                                            decimal debit = 0;
                                            decimal balance = 0;
                                            decimal totalAmount = 0;
                                            decimal totalTaxAmount = 0;

                                            // This getBalances overload takes the GL code and rate
                                            // directly, with two true flags, and does its own
                                            // selection from reportdata instead of receiving a
                                            // prepared transaction list.
                                            getBalances(reportdata.Transactions[iT].GLCode, rates[iR], out totalAmount, out totalTaxAmount, true, true, out balance, out debit, reportdata, pReconID);

                                            if (totalAmount != 0 || balance != 0 || debit != 0)
                                            {
                                                // Credit note figures go into the expense running
                                                // totals, so Total Expenses, revenue and the grand
                                                // DR/CR include them.
                                                creditTotal = creditTotal + totalAmount;
                                                debitTotal = debitTotal + totalTaxAmount;

                                                pRow = new TrailBalanceRow();
                                                pRow.Debtor = reportdata.Balances.Debtor;
                                                pRow.FontBold = false;
                                                // Credit note tags carry no ExcludeOthers or
                                                // IsExpense values, unlike the other sections'
                                                // detail rows.
                                                pRow.Tag = new TagStruct() { GLCode = reportdata.Transactions[iT].GLCode, TaxPercentage = rates[iR] };
                                                pRow.GLCode = reportdata.Transactions[iT].GLCode;
                                                pRow.GLDescription = reportdata.Transactions[iT].GLDescription;
                                                pRow.Folio = string.Empty;
                                                pRow.EffectiveDate = string.Empty;
                                                pRow.BankDate = string.Empty;
                                                pRow.CaptureDate = string.Empty;
                                                pRow.ExclTax = formatStringForDayEnd(totalAmount - totalTaxAmount);
                                                pRow.Tax = formatStringForDayEnd(totalTaxAmount);
                                                pRow.InclTax = formatStringForDayEnd(totalAmount);
                                                pRow.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(rates[iR]));
                                                pRow.TrailBalanceDR = formatStringForDayEnd(debit);
                                                pRow.TrailBalanceCR = formatStringForDayEnd(balance);

                                                totalDr += debit;
                                                totalCr += balance;
                                                lineItems.Add(pRow);
                                            }
                                        }
                                    }
                                }
                            }
                            

                            // More than one item means at least one credit note row exists beside
                            // the heading; a heading with nothing under it is dropped.
                            if (lineItems.Count > 1)
                            {
                                for (int iL = 0; iL < lineItems.Count; iL++)
                                {
                                    report.Add(lineItems[iL]);
                                }
                            }

                            // lineItems is reused by the deposit and other payment sections, so it
                            // must be empty before they stage their rows.
                            lineItems.Clear();

                        }
                        if (newReport.Count > 2)
                        {
                            for (int iL = 0; iL < newReport.Count; iL++)
                            {
                                report.Add(newReport[iL]);
                            }
                        }

                        newReport.Clear();

                        // Expense and credit note totals are added to the same revenue figures as
                        // sales, so Total Revenue is the signed sum of all these sections.
                        revenueAmount += creditTotal;
                        revenueTax += debitTotal;

                        if (creditTotal != 0 || totalDr != 0 || totalCr != 0)
                        {
                            pRow = new TrailBalanceRow();
                            pRow.Debtor = "Total";
                            pRow.Tag = new TagStruct() { GLCode = "Total Expenses" };
                            pRow.FontBold = true;
                            pRow.GLCode = string.Empty;
                            pRow.GLDescription = string.Empty;
                            pRow.Folio = string.Empty;
                            pRow.EffectiveDate = string.Empty;
                            pRow.BankDate = string.Empty;
                            pRow.CaptureDate = string.Empty;
                            pRow.ExclTax = formatStringForDayEnd(creditTotal - debitTotal);
                            pRow.Tax = formatStringForDayEnd(debitTotal);
                            pRow.InclTax = formatStringForDayEnd(creditTotal);
                            pRow.TaxPercentage = string.Empty;
                            pRow.TrailBalanceDR = formatStringForDayEnd(totalDr);
                            pRow.TrailBalanceCR = formatStringForDayEnd(totalCr);
                            report.Add(pRow);
                        }

                        // Expense DR/CR move into the grand totals and are cleared so the payment
                        // sections start from zero.
                        grandDr = grandDr + totalDr;
                        grandCr = grandCr + totalCr;

                        totalCr = 0;
                        totalDr = 0;

                        pRow = new TrailBalanceRow();
                        pRow.GLCode = string.Empty;
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // At this point grandDr and grandCr cover sales, levies, expenses and
                        // credit notes only; payments are added later.
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Total Revenue";
                        pRow.Tag = new TagStruct() { GLCode = "Total Revenue" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = formatStringForDayEnd(revenueAmount - revenueTax);
                        pRow.Tax = formatStringForDayEnd(revenueTax);
                        pRow.InclTax = formatStringForDayEnd(revenueAmount);
                        pRow.TaxPercentage = string.Empty;
                        pRow.TrailBalanceDR = formatStringForDayEnd(grandDr);
                        pRow.TrailBalanceCR = formatStringForDayEnd(grandCr);
                        report.Add(pRow);

                        // grandAmount gathers tax-inclusive revenue here and payment totals later
                        // for the Grand Total row's InclTax column.
                        grandAmount = grandAmount + revenueAmount;

                        pRow = new TrailBalanceRow();
                        pRow.GLCode = string.Empty;
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // paymentsAmount collects paymentTotal from both the deposit and the other
                        // payment sections.
                        decimal paymentsAmount = 0;

                        //Payments
                        pRow = new TrailBalanceRow();
                        pRow.FontBold = true;
                        pRow.Debtor = "Payments";
                        pRow.Tag = new TagStruct() { GLCode = "Payments" };
                        report.Add(pRow);

                        // depts and deptsCr hold the combined DR and CR of deposits and other
                        // payments for the Total Payments row, apart from grandDr and grandCr.
                        decimal deptsCr = 0;
                        decimal depts = 0;

                        //Dep

                        pRow = new TrailBalanceRow();
                        // Deposit rows are staged in lineItems under this heading and copied to
                        // report only when at least one detail row was produced.
                        pRow.Debtor = "Deposits";
                        pRow.Tag = new TagStruct() { GLCode = "Deposits Received" };
                        pRow.FontBold = true;
                        lineItems.Add(pRow);

                        codes = new List<string>();

                        creditTotal = 0;
                        debitTotal = 0;
                        paymentTotal = 0;

                        if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                        {
                            for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                            {
                                if (!codes.Contains(reportdata.Transactions[iT].GLCode))
                                {
                                    // The debtor label falls back to the export's debtor when no
                                    // venue is active or the venue has no deposit code.
                                    var debtor = reportdata.Balances.Debtor;
                                    if (venue != null && !string.IsNullOrEmpty(venue.PastelDepositCode))
                                    {
                                        debtor = venue.PastelDepositCode;
                                    }

                                    codes.Add(reportdata.Transactions[iT].GLCode);

                                    // The true flag selects deposit payments for the GL code; the
                                    // zero key pair is passed as given and the rate is not used
                                    // for payments.
                                    var trans = getPaymentTransactions(reportdata.Transactions[iT].GLCode, true, new KeyValuePair<int, double>(0, 0), reportdata,pReconID);
                                    
                                    decimal _balance = 0;
                                    decimal _debit = 0;

                                    decimal _totalAmount = 0;
                                    decimal _totalTaxAmount = 0;

                                    getBalances(trans, out _totalAmount, out _totalTaxAmount, out _balance, out _debit);

                                    if (_totalAmount != 0 || _balance != 0 || _debit != 0)
                                        {

                                            // In CloseAndPost mode a negative-adjusted transaction
                                            // flips the sign of its tax-inclusive total; this
                                            // affects only paymentTotal and the grand amount, not
                                            // the DR/CR columns.
                                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[iT].AdjustNegativeAmount)
                                            {
                                                _totalAmount = _totalAmount * -1;
                                            }

                                            paymentTotal = paymentTotal + _totalAmount;

                                            pRow = new TrailBalanceRow();
                                            pRow.Debtor = debtor;
                                            pRow.FontBold = false;
                                            // The tag marks the row as both deposit and payment
                                            // and keeps the GL code, which remains the row's only
                                            // link to its code.
                                            pRow.Tag = new TagStruct() { GLCode = reportdata.Transactions[iT].GLCode, IsDeposit = true,IsPayment=true };                                           
                                            pRow.GLCode = reportdata.Transactions[iT].GLCode;
                                            pRow.GLDescription = reportdata.Transactions[iT].GLDescription;
                                            // These assignments follow the ones above and leave
                                            // the GL code and description columns of deposit rows
                                            // empty.
                                            pRow.GLCode = string.Empty;
                                            pRow.GLDescription = string.Empty;
                                            pRow.Folio = string.Empty;
                                            pRow.EffectiveDate = string.Empty;
                                            pRow.BankDate = string.Empty;
                                            pRow.CaptureDate = string.Empty;
                                            pRow.ExclTax = string.Empty;
                                            pRow.Tax = string.Empty;
                                            pRow.InclTax = string.Empty;
                                            pRow.TaxPercentage = string.Empty;
                                            // Payment rows show only DR and CR; the tax columns
                                            // stay empty because tax has no meaning for these rows
                                            // in this report.
                                            pRow.TrailBalanceDR = formatStringForDayEnd(_debit);
                                            pRow.TrailBalanceCR = formatStringForDayEnd(_balance);

                                            totalDr += _debit;
                                            totalCr += _balance;
                                            lineItems.Add(pRow);
                                        }
                                    
                                }
                            }
                        }

                        // The deposit total is staged even when zero, so lineItems always holds at
                        // least the heading and this total.
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Total";
                        pRow.Tag = new TagStruct() { GLCode = "Total Deposits" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = string.Empty;
                        pRow.Tax = string.Empty;
                        pRow.InclTax = string.Empty;
                        pRow.TaxPercentage = string.Empty;
                        pRow.TrailBalanceDR = formatStringForDayEnd(totalDr);
                        pRow.TrailBalanceCR = formatStringForDayEnd(totalCr);
                        lineItems.Add(pRow);

                        // Deposit DR/CR go into the grand totals and also into the payments
                        // subtotal before the section totals are cleared.
                        grandDr += totalDr;
                        grandCr += totalCr;

                        //Update deposits balances
                        depts += totalDr;
                        deptsCr += totalCr;

                        totalCr = 0;
                        totalDr = 0;
                        paymentsAmount += paymentTotal;

                        // More than two items means at least one deposit row exists; heading plus
                        // total alone (two items) is dropped, so zero deposits print nothing.
                        if (lineItems.Count > 2)
                        {
                            for (int iL = 0; iL < lineItems.Count; iL++)
                            {
                                report.Add(lineItems[iL]);
                            }
                        }

                        lineItems.Clear();

                        //Other Payments

                        pRow = new TrailBalanceRow();
                        // Other payments reuse lineItems with the same heading, detail and total
                        // layout as deposits.
                        pRow.Debtor = "Other Payments";
                        pRow.Tag = new TagStruct() { GLCode = "Other Payments Received" };
                        pRow.FontBold = true;
                        lineItems.Add(pRow);

                        codes = new List<string>();
                        creditTotal = 0;
                        debitTotal = 0;
                        paymentTotal = 0;

                        if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                        {
                            for (int iT = 0; iT < reportdata.Transactions.Count; iT++)
                            {
                                if (!codes.Contains(reportdata.Transactions[iT].GLCode))
                                {
                                    codes.Add(reportdata.Transactions[iT].GLCode);

                                    // The false flag selects non-deposit payments for the GL code.
                                    var trans = getPaymentTransactions(reportdata.Transactions[iT].GLCode, false, new KeyValuePair<int, double>(0, 0), reportdata,pReconID);

                                    decimal balance = 0;
                                    decimal debit = 0;

                                    decimal totalAmount = 0;
                                    decimal totalTaxAmount = 0;

                                    getBalances(trans, out totalAmount, out totalTaxAmount, out balance, out debit);

                                    if (totalAmount != 0 || balance != 0 || debit != 0)
                                    {
                                        // Same CloseAndPost sign flip as for deposits, applied
                                        // only to the tax-inclusive payment total.
                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[iT].AdjustNegativeAmount)
                                        {
                                            totalAmount = totalAmount * -1;
                                        }

                                        paymentTotal = paymentTotal + totalAmount;

                                        pRow = new TrailBalanceRow();
                                        // Unlike deposit rows, other payment rows always use the
                                        // export's debtor and keep their GL code and description.
                                        pRow.Debtor = reportdata.Balances.Debtor;
                                        pRow.FontBold = false;
                                        pRow.Tag = new TagStruct() { GLCode = reportdata.Transactions[iT].GLCode, IsDeposit = false, IsPayment = true };
                                        pRow.GLCode = reportdata.Transactions[iT].GLCode;
                                        pRow.GLDescription = reportdata.Transactions[iT].GLDescription;
                                        pRow.Folio = string.Empty;
                                        pRow.EffectiveDate = string.Empty;
                                        pRow.BankDate = string.Empty;
                                        pRow.CaptureDate = string.Empty;
                                        pRow.ExclTax = string.Empty;
                                        pRow.Tax = string.Empty;
                                        pRow.InclTax = string.Empty;                                       
                                        pRow.TaxPercentage = string.Empty;

                                        pRow.TrailBalanceDR = formatStringForDayEnd(debit);
                                        pRow.TrailBalanceCR = formatStringForDayEnd(balance);

                                        totalDr += debit;
                                        totalCr += balance;
                                        lineItems.Add(pRow);
                                    }

                                }

                            }

                        }

                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Total";
                        pRow.Tag = new TagStruct() { GLCode = "Total Other Payments" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = string.Empty;
                        pRow.Tax = string.Empty;
                        pRow.InclTax = string.Empty;
                        pRow.TaxPercentage = string.Empty;
                        pRow.TrailBalanceDR = formatStringForDayEnd(totalDr);
                        pRow.TrailBalanceCR = formatStringForDayEnd(totalCr);
                        lineItems.Add(pRow);

                        // Other payment DR/CR also feed both the grand totals and the payments
                        // subtotal.
                        grandDr = grandDr + totalDr;
                        grandCr = grandCr + totalCr;

                        //Update payments balances
                        depts = depts + totalDr;
                        deptsCr = deptsCr + totalCr;

                        totalCr = 0;
                        totalDr = 0;
                        paymentsAmount = paymentsAmount + paymentTotal;

                        // As with deposits, the block appears only when at least one detail row
                        // sits between the heading and the total.
                        if (lineItems.Count > 2)
                        {

                            // A spacer row is put before the other payments block only when
                            // newReport holds more than one row.
                            if (newReport.Count > 1)
                            {
                                pRow = new TrailBalanceRow();
                                pRow.GLCode = string.Empty;
                                pRow.FontBold = true;
                                report.Add(pRow);
                            }

                            for (int iL = 0; iL < lineItems.Count; iL++)
                            {
                                report.Add(lineItems[iL]);
                            }

                        }

                        lineItems.Clear();

                        // Total Payments is always added, even when neither payment block was
                        // printed, so a zero payment total still shows.
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Total Payments";
                        pRow.Tag = new TagStruct() { GLCode = "Total Payments" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = string.Empty;
                        pRow.Tax = string.Empty;
                        pRow.InclTax = string.Empty;
                        pRow.TaxPercentage = string.Empty;
                        // Example: deposits DR -300 and CR 0 plus other payments DR -50 and CR 20
                        // give depts -350 and deptsCr 20.
                        pRow.TrailBalanceDR = formatStringForDayEnd(depts);
                        pRow.TrailBalanceCR = formatStringForDayEnd(deptsCr);
                        report.Add(pRow);

                        // grandAmount now holds tax-inclusive revenue plus the signed payment
                        // total.
                        grandAmount = grandAmount + paymentsAmount;

                        if (newReport.Count > 2)
                        {
                            for (int iL = 0; iL < newReport.Count; iL++)
                            {
                                report.Add(newReport[iL]);
                            }
                        }

                        newReport.Clear();

                        pRow = new TrailBalanceRow();
                        pRow.GLCode = string.Empty;
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // Totals repeats the revenue tax columns but shows grand DR/CR across
                        // sales, expenses, deposits and other payments.
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Totals";
                        pRow.Tag = new TagStruct() { GLCode = "Totals" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = formatStringForDayEnd(revenueAmount - revenueTax);
                        pRow.Tax = formatStringForDayEnd(revenueTax);
                        pRow.InclTax = formatStringForDayEnd(revenueAmount);
                        pRow.TaxPercentage = string.Empty;
                        pRow.TrailBalanceDR = formatStringForDayEnd(grandDr);
                        pRow.TrailBalanceCR = formatStringForDayEnd(grandCr);
                        report.Add(pRow);

                        pRow = new TrailBalanceRow();
                        pRow.GLCode = string.Empty;
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // The ledger movement section starts its own DR/CR totals; grandDr and
                        // grandCr keep the section figures for the Grand Total row.
                        totalCr = 0;
                        totalDr = 0;

                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Ledger Movement";
                        pRow.Tag = new TagStruct() { GLCode = "Ledger Movement" };
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // In the ledger blocks creditTotal and debitTotal again hold tax-inclusive
                        // amount and tax, netted per ledger.
                        creditTotal = 0;
                        debitTotal = 0;

                        //Deposit Ledger

                        for (var t = 0; t < reportdata.Transactions.Count; t++)
                        {

                            // Only records with a positive recon ID, or the -2 recon ID, take part
                            // in the deposit ledger.
                            var record = reportdata.Transactions[t];
                            if (record.ReconID > 0 || record.ReconID == -2)
                            {
                                // Only payment transactions, those with a positive PaymentTypeID,
                                // can move the deposit ledger.
                                if (record.PaymentTypeID > 0)
                                {
                                    // The applied test is checked first, so a transaction that is
                                    // both applied and received counts as applied.
                                    if (TransIsDepositApplied(record,pReconID,reportdata.Balances.CloseDate,reportdata.Balances.PrevCloseDate))
                                    {
                                        // An applied deposit reduces the ledger unless it is a
                                        // reversal: a non-reversed 200.00 adds -200.00, a reversed
                                        // one adds +200.00.
                                        creditTotal = creditTotal + ((record.IsReversal == false ? -1 : 1) * record.Amount);
                                        debitTotal = debitTotal + ((record.IsReversal == false ? -1 : 1) * record.TaxAmount);
                                    }
                                    else if (TransIsDepositReceived(record, pReconID, reportdata.Balances.CloseDate, reportdata.Balances.PrevCloseDate))
                                    {
                                        // A received deposit adds its amount with the sign it
                                        // already carries.
                                        creditTotal = creditTotal + record.Amount;
                                        debitTotal = debitTotal + record.TaxAmount;
                                    }
                                    
                                }
                            }
                        }

                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Deposit Ledger";
                        pRow.Tag = new TagStruct() { GLCode = "Deposit Ledger" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = formatStringForDayEnd(creditTotal-debitTotal);
                        pRow.Tax = formatStringForDayEnd(debitTotal);
                        pRow.InclTax = formatStringForDayEnd(creditTotal);
                        pRow.TaxPercentage = string.Empty;

                        // A net of zero or below is shown as a positive credit and added to
                        // totalCr; a positive net is negated and shown in DR, so debit figures in
                        // this section are held as negative numbers.
                        if (creditTotal <= 0)
                        {
                            pRow.TrailBalanceDR = string.Empty;

                          // Example: net -200.00 becomes 200.00, shown in CR and added to totalCr;
                          // depMovement is then 200.00.
                          creditTotal = -1 * creditTotal;
                          totalCr = totalCr + creditTotal;

                          pRow.TrailBalanceCR = formatStringForDayEnd(creditTotal);
                        }
                        else {
                            
                          // Example: net 300.00 becomes -300.00, shown in DR and added to totalDr;
                          // depMovement is then -300.00.
                          creditTotal= -1 * creditTotal;
                          totalDr = totalDr + creditTotal;
                          pRow.TrailBalanceDR = formatStringForDayEnd(creditTotal);
                        }
                        report.Add(pRow);
                        // The returned movement is the sign-flipped net, matching the figure shown
                        // on the row.
                        depMovement = creditTotal;

                        // Reset so the guest ledger sums start from zero; skipping this would
                        // carry the deposit net into the guest ledger.
                        creditTotal = 0;
                        debitTotal = 0;

                        //Guest Ledger
                        for (var t = 0; t < reportdata.Transactions.Count; t++)
                        {

                            var record = reportdata.Transactions[t];

                            // Records that pass TransIsDebtor with the true flag are left out
                            // here; the rest count only when they are not from the deposits ledger
                            // or when TransIsDebtor with the false flag holds.
                            if (TransIsDebtor(record,true,pReconID) == false )
                            {
                                if((IsFromDepositsLedger(record,pReconID,reportdata.Balances.PrevCloseDate,reportdata.Balances.CloseDate)==false ||
                                   TransIsDebtor(record,false,pReconID))){

                                // The branches are tried in order and the first match wins, so a
                                // record is counted at most once in the guest ledger.
                                if (transTransfToDebtorsAR(record, pReconID, reportdata.Balances.PrevCloseDate, reportdata.Balances.CloseDate))
                                {
                                    // A transfer to AR moves the amount out of the guest ledger,
                                    // so it is added with its sign reversed.
                                    creditTotal = creditTotal + (-1 * record.Amount);
                                    debitTotal = debitTotal + (-1 * record.TaxAmount);
                                }
                                else if (transIsSales(record) && TransIsInHouse(record, pReconID, reportdata.Balances.PrevCloseDate, reportdata.Balances.CloseDate))
                                {
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;
                                }
                                else if (isExpenses(record) && TransIsRefund(record, pReconID, reportdata.Balances.PrevCloseDate, reportdata.Balances.CloseDate) == false &&
                                    TransIsInHouse(record,pReconID,reportdata.Balances.PrevCloseDate,reportdata.Balances.CloseDate))
                                {
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;
                                  
                                }
                                else if (TransIsDepositApplied(record, pReconID, reportdata.Balances.CloseDate, reportdata.Balances.PrevCloseDate) &&
                                        IsFromDepositsLedger(record, pReconID, reportdata.Balances.PrevCloseDate, reportdata.Balances.CloseDate)==false &&
                                        transTransfToDebtorsAR(record, pReconID, reportdata.Balances.PrevCloseDate, reportdata.Balances.CloseDate)==false &&
                                        record.IsReversal == false)
                                {
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;

                                }
                                else if (CheckPayment(record, false, pReconID, reportdata.Balances.CloseDate, reportdata.Balances.PrevCloseDate))
                                {
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;

                                }else if( TransIsRefund(record,pReconID,reportdata.Balances.PrevCloseDate,reportdata.Balances.CloseDate))
                                {
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;

                                }

                            }

                            }
                        }

                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Guest Ledger";
                        pRow.Tag = new TagStruct() { GLCode = "Guest Ledger" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = formatStringForDayEnd(creditTotal - debitTotal);
                        pRow.Tax = formatStringForDayEnd(debitTotal);
                        pRow.InclTax = formatStringForDayEnd(creditTotal);
                        pRow.TaxPercentage = string.Empty;

                        // Same sign rule as the deposit ledger: zero or below goes to CR as a
                        // positive figure, above zero goes to DR as a negative one.
                        if (creditTotal <= 0)
                        {
                            pRow.TrailBalanceDR = string.Empty;

                            creditTotal = -1 * creditTotal;
                            totalCr = totalCr + creditTotal;
                            pRow.TrailBalanceCR = formatStringForDayEnd(creditTotal);
                        }
                        else {

                            creditTotal = -1 * creditTotal;
                            totalDr = totalDr + creditTotal;

                            pRow.TrailBalanceDR = formatStringForDayEnd(creditTotal);
                        }

                        report.Add(pRow);
                        // inhMovement takes the sign-flipped guest ledger net, the same figure as
                        // on the row.
                        inhMovement = creditTotal;


                        // Reset so the AR ledger sums start from zero.
                        creditTotal = 0;
                        debitTotal = 0;

                        //AR Ledger

                        for (var t = 0; t < reportdata.Transactions.Count; t++)
                        {

                            var record = reportdata.Transactions[t];

                            if (record.ReconID <= pReconID)
                            {

                                // The first matching branch counts the record: TransIsDebtor with
                                // the false flag, then TransIsDebtor with the true flag when not a
                                // received deposit, then deposits-ledger records, then reversed
                                // payments.
                                if (TransIsDebtor(record, false,pReconID))
                                {

                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;
                                }
                                else if (TransIsDebtor(record, true, pReconID) && TransIsDepositReceived(record, pReconID, reportdata.Balances.CloseDate, reportdata.Balances.PrevCloseDate) == false)
                                {
                                    // A record matching TransIsDebtor with the true flag is
                                    // excluded here when it is also a received deposit, so that
                                    // amount stays out of the AR ledger.
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;
                                }
                                else if (IsFromDepositsLedger(record, pReconID, reportdata.Balances.PrevCloseDate, reportdata.Balances.CloseDate))
                                {
                                    creditTotal += record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;
                                }
                                else if (record.PaymentTypeID > 0 && record.IsReversal &&
                                         TransIsDepositApplied(record, pReconID, reportdata.Balances.CloseDate, reportdata.Balances.PrevCloseDate) == false 
                                         && TransIsDebtor(record,false,pReconID))
                                {
                                    creditTotal = creditTotal + record.Amount;
                                    debitTotal = debitTotal + record.TaxAmount;
                                }
                            }

                        }

                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "AR Ledger";
                        pRow.Tag = new TagStruct() { GLCode = "AR Ledger" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = formatStringForDayEnd(creditTotal - debitTotal);
                        pRow.Tax = formatStringForDayEnd(debitTotal);
                        pRow.InclTax = formatStringForDayEnd(creditTotal);
                        pRow.TaxPercentage = string.Empty;

                        // Same sign rule as the other ledgers; AR movement is returned through
                        // debMovement after the flip.
                        if (creditTotal <= 0)
                        {
                            pRow.TrailBalanceDR = string.Empty;

                            creditTotal = -1 * creditTotal;
                            totalCr = totalCr + creditTotal;
                            pRow.TrailBalanceCR = formatStringForDayEnd(creditTotal);
                        }
                        else {
                            
                            creditTotal = -1 * creditTotal;
                            totalDr = totalDr + creditTotal;
                            pRow.TrailBalanceDR = formatStringForDayEnd(creditTotal);
                        }

                        report.Add(pRow);
                        debMovement = creditTotal;

                        // This Total sums only the three ledger movement rows, using totalDr for
                        // the negated debit figures and totalCr for the credits.
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Total";
                        pRow.Tag = new TagStruct() { GLCode = "Total" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = string.Empty;
                        pRow.Tax = string.Empty;
                        pRow.InclTax = string.Empty;
                        pRow.TaxPercentage = string.Empty;
                        pRow.TrailBalanceDR = formatStringForDayEnd(totalDr);
                        pRow.TrailBalanceCR = formatStringForDayEnd(totalCr);
                        report.Add(pRow);

                        pRow = new TrailBalanceRow();
                        pRow.GLCode = string.Empty;
                        pRow.FontBold = true;
                        report.Add(pRow);

                        // Grand Total adds the ledger movement DR/CR to the section grand totals;
                        // its InclTax column shows grandAmount.
                        pRow = new TrailBalanceRow();
                        pRow.Debtor = "Grand Total";
                        pRow.Tag = new TagStruct() { GLCode = "Grand Total" };
                        pRow.FontBold = true;
                        pRow.GLCode = string.Empty;
                        pRow.GLDescription = string.Empty;
                        pRow.Folio = string.Empty;
                        pRow.EffectiveDate = string.Empty;
                        pRow.BankDate = string.Empty;
                        pRow.CaptureDate = string.Empty;
                        pRow.ExclTax = string.Empty;
                        pRow.Tax = string.Empty;
                        pRow.InclTax = formatStringForDayEnd(grandAmount);
                        pRow.TaxPercentage = string.Empty;
                        pRow.TrailBalanceDR = formatStringForDayEnd(totalDr + grandDr);
                        pRow.TrailBalanceCR = formatStringForDayEnd(totalCr + grandCr);
                        report.Add(pRow);


                        // Debits are held as negative numbers, so balance means credits equal
                        // negated debits; example: CR 700 + 300 = 1000 and DR -1000 balance
                        // because 1000 == -(-1000).
                        pBalancing = ((totalCr + grandCr) == (-1* (totalDr + grandDr)));

                    }
                    else
                    {
                       // An empty transaction list counts as balanced.
                       pBalancing = true;
                    }
            }
            catch (Exception e)
            {
                // Any exception is sent on to the caller, so no model is returned in that case.
                throw e;
            }


            // When transactions were present the heading and spacer rows are always added, so the
            // error message is set only on the empty-input path.
            if (report.Count > 0)
            {
                return new TrailBalanceModel()
                {
                    Labels = pLabels,
                    Rows = report,
                    Reportdata=reportdata
                };
            }
            else {

                // The empty model still carries the labels and the export data so the caller can
                // show the date and close number beside the message.
                return new TrailBalanceModel()
                {
                    Labels = pLabels,
                    Rows = report,
                    Reportdata = reportdata,
                    ErrorMessage="No data to display"
                };
            }
        }
    }
}
