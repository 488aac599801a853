/*
 * Rebuilds the ASEListView grid of an accounting summary from mReportData, then decides whether
 * the form should be displayed. printReport first gathers the distinct tax rates, then walks the
 * transactions once per section: sales, levies, returns, expenses with credit notes, payments, and
 * for PastelSage an Other block with a grand total. It ends with the supplier GRV figures. Each
 * section is staged in a scratch ListView and copied into ASEListView only when it holds more than
 * its fixed header rows. Running totals carry from one section to the next, so the order of the
 * sections matters to the totals.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class AccountingSummaryExport : FormTemplate
    {
        /// <summary>
        /// Clears and refills the list on every call. It reads mReportData, mAccountingType,
        /// mReconID and the font fields, and writes mTaxPercentages, mInvoices, DoDisplay and
        /// possibly DoRefreshList and mActiveVenue. Any exception inside the build is logged and
        /// swallowed, so callers see the outcome only through DoDisplay and DoRefreshList.
        /// </summary>
        public void printReport()
        {
            // Separates "nothing to show" from "the build threw". Only the first case may reach
            // the export-date update at the end.
            bool buildFailed = false;
            try
            {
                // BeginUpdate suspends repainting while rows are added one by one. The matching
                // EndUpdate call is the last statement of the try block.
                ASEListView.BeginUpdate();
                ASEListView.Items.Clear();
                // Both lists are recreated on each call, so rates or invoice IDs from an earlier
                // report never carry over into this one.
                mTaxPercentages = new List<double>();
                mInvoices = new List<int>();
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        // Rates are compared as doubles with exact equality, so 15.0 and 15.000001
                        // would count as two rates and each would get its own rows. The order in
                        // which rates first appear also sets the order of the per-rate rows in
                        // every section.
                        if (!mTaxPercentages.Contains(mReportData.Transactions[i].TaxPercentage))
                            mTaxPercentages.Add(mReportData.Transactions[i].TaxPercentage);

                        // Distinct invoice IDs are collected only for PastelSage. IDs of zero or
                        // below are ignored.
                        if (mAccountingType == Enums.ReportAccountingType.PastelSage)
                        {
                            if (mReportData.Transactions[i].InvoiceID > 0)
                            {
                                if (!mInvoices.Contains(mReportData.Transactions[i].InvoiceID))
                                    mInvoices.Add(mReportData.Transactions[i].InvoiceID);
                            }
                        }
                    }
                }

                // Guarantees the rate list is never empty, so every per-rate loop below has at
                // least one rate to run with.
                if (mTaxPercentages.Count <= 0)
                    mTaxPercentages.Add(0.0);

                // Scratch lists let a section be built in full and then dropped whole if it turns
                // out empty. sectionList holds one section. subSectionList holds a nested block
                // (credit notes, deposits, other payments or payments made) until that block is
                // merged into sectionList.
                ListView sectionList = new ListView();
                ListView subSectionList = new ListView();
                ListViewItem item;
                TagStruct tag;
                List<string> glCodes;
                // revenueIncl and revenueTax sum the sales-plus-levies block and the expenses
                // block. grandTotal adds payments and, for PastelSage, Other. sectionIncl and
                // sectionTax are reused by several sections and go back to zero only where the
                // code resets them, so Sales and Levies share one running total.
                decimal revenueIncl = 0;
                decimal revenueTax = 0;
                decimal grandTotal = 0;
                decimal sectionIncl = 0;
                decimal sectionTax = 0;
                decimal sectionPayments = 0;
                decimal returnsIncl = 0;
                decimal returnsTax = 0;
                decimal paymentsTotal = 0;
                decimal amount;
                decimal tax;

                // Sales
                item = new ListViewItem(string.Empty);
                // A blank spacer row and the bold Sales header open the section. These two fixed
                // rows are why the copy test after the loop is Count > 2.
                tag = new TagStruct();
                tag.GLCode = string.Empty;
                item.Tag = tag;
                sectionList.Items.Add(item);

                item = new ListViewItem("Sales");
                tag = new TagStruct();
                tag.GLCode = "Sales";
                item.Tag = tag;
                item.Font = mFontBold;
                sectionList.Items.Add(item);

                // glCodes makes each GL code appear once per section. The first qualifying
                // transaction with a code triggers the balance lookups, and later transactions
                // with the same code are skipped.
                glCodes = new List<string>();
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        var trans = mReportData.Transactions[i];
                        // Sales rows come from sales transactions whose ReturnedDate is still at
                        // its minimum value. Sales transactions with a ReturnedDate are handled by
                        // the Returns section instead.
                        if (!isSales(trans) || !isDateMinValue(trans.ReturnedDate) || glCodes.Contains(trans.GLCode))
                            continue;

                        glCodes.Add(trans.GLCode);
                        for (int t = 0; t < mTaxPercentages.Count; t++)
                        {
                            // The figures come from getSalesBalances for this GL code and rate,
                            // not from trans. trans supplies only the code, the description and
                            // the flags. The false argument is the one the Returns section passes
                            // as true.
                            getSalesBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, false);
                            // A code with no amount at a rate produces no row for that rate. With
                            // rates 0 and 15, one code can produce zero, one or two rows.
                            if (amount == 0)
                                continue;

                            // For PastelSage, a transaction flagged AdjustNegativeAmount flips the
                            // sign of both amount and tax before they are totalled and displayed.
                            if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.AdjustNegativeAmount)
                            {
                                amount *= -1;
                                tax *= -1;
                            }
                            sectionIncl += amount;
                            sectionTax += tax;

                            // Row layout shared by all per-rate rows: the text, then GL code,
                            // description, four blanks, and then excl, tax, incl and rate. The
                            // helper's amount includes tax, so an amount of 115.00 with 15.00 tax
                            // at 15% shows 100.00, 15.00, 115.00 and 15.00.
                            item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                            tag = new TagStruct();
                            // The tag carries the GL code, rate and section flags along with the
                            // row, next to the text that is displayed. Only sales rows set
                            // IsSalesSection.
                            tag.TaxPercentage = mTaxPercentages[t];
                            tag.ExcludeOthers = true;
                            tag.IsExpense = trans.ExpenseTypeID > 0;
                            tag.GLCode = trans.GLCode;
                            tag.IsSalesSection = true;
                            item.Tag = tag;
                            item.Font = mFont;
                            item.SubItems.Add(trans.GLCode);
                            item.SubItems.Add(trans.GLDescription);
                            // The four blanks place excl, tax and incl in subitems 7 to 9, the
                            // same columns the Total rows use after their six blanks.
                            for (int k = 0; k < 4; k++)
                                item.SubItems.Add(string.Empty);
                            item.SubItems.Add((amount - tax).ToString("0.00"));
                            item.SubItems.Add(tax.ToString("0.00"));
                            item.SubItems.Add(amount.ToString("0.00"));
                            item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                            sectionList.Items.Add(item);
                        }
                    }
                }

                // Clone is needed because a ListViewItem can belong to only one ListView at a
                // time, and adding the staged item itself would throw. The section is copied only
                // if it has at least one data row beyond the spacer and header.
                if (sectionList.Items.Count > 2)
                {
                    for (int k = 0; k < sectionList.Items.Count; k++)
                        ASEListView.Items.Add((ListViewItem)sectionList.Items[k].Clone());
                }
                // Clearing the scratch list lets the next section reuse it.
                sectionList.Items.Clear();

                // Levies
                item = new ListViewItem("Levies");
                tag = new TagStruct();
                tag.GLCode = "Levies";
                item.Tag = tag;
                item.Font = mFontBold;
                sectionList.Items.Add(item);

                glCodes = new List<string>();
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        var trans = mReportData.Transactions[i];
                        // Outside PastelSage, only transactions in the current reconciliation, or
                        // reversals, are counted. PastelSage takes every transaction in the report
                        // data.
                        if (mAccountingType != Enums.ReportAccountingType.PastelSage && trans.ReconID != mReconID && !trans.IsReversal)
                            continue;
                        // Levies skip returned transactions, payments and expense transactions. In
                        // PastelSage they also skip GL codes ending in the credit-note suffix.
                        // Only transactions with a positive LevyID remain.
                        if (!isDateMinValue(trans.ReturnedDate) || trans.PaymentTypeID > 0)
                            continue;
                        if (trans.ExpenseTypeID > 0)
                            continue;
                        if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.GLCode.EndsWith(" (Credit Note)"))
                            continue;
                        if (trans.LevyID <= 0 || glCodes.Contains(trans.GLCode))
                            continue;

                        glCodes.Add(trans.GLCode);
                        for (int t = 0; t < mTaxPercentages.Count; t++)
                        {
                            // Because expense transactions were skipped above, both the expense
                            // argument and IsExpense are false for every levy row.
                            getBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, trans.ExpenseTypeID > 0, true);
                            if (amount == 0)
                                continue;

                            if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.AdjustNegativeAmount)
                            {
                                amount *= -1;
                                tax *= -1;
                            }
                            // Levies add to the same sectionIncl and sectionTax as Sales, which
                            // were not reset. The Total row below therefore covers both sections.
                            sectionIncl += amount;
                            sectionTax += tax;

                            item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                            tag = new TagStruct();
                            tag.TaxPercentage = mTaxPercentages[t];
                            tag.GLCode = trans.GLCode;
                            tag.ExcludeOthers = true;
                            tag.IsExpense = trans.ExpenseTypeID > 0;
                            item.Tag = tag;
                            item.Font = mFont;
                            item.SubItems.Add(trans.GLCode);
                            item.SubItems.Add(trans.GLDescription);
                            for (int k = 0; k < 4; k++)
                                item.SubItems.Add(string.Empty);
                            item.SubItems.Add((amount - tax).ToString("0.00"));
                            item.SubItems.Add(tax.ToString("0.00"));
                            item.SubItems.Add(amount.ToString("0.00"));
                            item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                            sectionList.Items.Add(item);
                        }
                    }
                }

                // revenue now holds sales plus levies.
                revenueIncl += sectionIncl;
                revenueTax += sectionTax;

                // Levies stage only a header row, so a single levy row is enough for the section
                // to be copied.
                if (sectionList.Items.Count > 1)
                {
                    for (int k = 0; k < sectionList.Items.Count; k++)
                        ASEListView.Items.Add((ListViewItem)sectionList.Items[k].Clone());
                }
                sectionList.Items.Clear();

                // The Total row, tagged Total Sales, appears only when sales plus levies are
                // nonzero. It carries six blanks, then excl, tax and incl, a blank, and
                // sectionPayments in subitem 11. sectionPayments has not been assigned yet at this
                // point, so that column prints 0.00.
                if (sectionIncl != 0)
                {
                    item = new ListViewItem("Total");
                    tag = new TagStruct();
                    tag.GLCode = "Total Sales";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    for (int k = 0; k < 6; k++)
                        item.SubItems.Add(string.Empty);
                    item.SubItems.Add((sectionIncl - sectionTax).ToString("0.00"));
                    item.SubItems.Add(sectionTax.ToString("0.00"));
                    item.SubItems.Add(sectionIncl.ToString("0.00"));
                    item.SubItems.Add(string.Empty);
                    item.SubItems.Add(sectionPayments.ToString("0.00"));
                    ASEListView.Items.Add(item);
                }

                // Returns
                item = new ListViewItem("Returns");
                tag = new TagStruct();
                tag.GLCode = "Returns";
                item.Tag = tag;
                item.Font = mFontBold;
                sectionList.Items.Add(item);

                glCodes = new List<string>();
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        var trans = mReportData.Transactions[i];
                        // Returns are sales transactions that have a ReturnedDate. glCodes is a
                        // fresh list, so a code already listed under Sales can appear again here.
                        if (!isSales(trans) || isDateMinValue(trans.ReturnedDate) || glCodes.Contains(trans.GLCode))
                            continue;

                        glCodes.Add(trans.GLCode);
                        for (int t = 0; t < mTaxPercentages.Count; t++)
                        {
                            // Passing true asks getSalesBalances for the returned side of the same
                            // GL code and rate.
                            getSalesBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, true);
                            if (amount == 0)
                                continue;

                            if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.AdjustNegativeAmount)
                            {
                                amount *= -1;
                                tax *= -1;
                            }
                            // Returns accumulate in their own totals and are not added to
                            // revenueIncl. They feed only the Total Net Sales row.
                            returnsIncl += amount;
                            returnsTax += tax;

                            item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                            tag = new TagStruct();
                            tag.TaxPercentage = mTaxPercentages[t];
                            tag.ExcludeOthers = true;
                            tag.IsExpense = trans.ExpenseTypeID > 0;
                            tag.GLCode = trans.GLCode;
                            tag.IsReturnsSection = true;
                            item.Tag = tag;
                            item.Font = mFont;
                            item.SubItems.Add(trans.GLCode);
                            item.SubItems.Add(trans.GLDescription);
                            for (int k = 0; k < 4; k++)
                                item.SubItems.Add(string.Empty);
                            item.SubItems.Add((amount - tax).ToString("0.00"));
                            item.SubItems.Add(tax.ToString("0.00"));
                            item.SubItems.Add(amount.ToString("0.00"));
                            item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                            sectionList.Items.Add(item);
                        }
                    }
                }

                if (sectionList.Items.Count > 1)
                {
                    for (int k = 0; k < sectionList.Items.Count; k++)
                        ASEListView.Items.Add((ListViewItem)sectionList.Items[k].Clone());
                }
                sectionList.Items.Clear();

                // Net sales appear only when both blocks are nonzero. sectionIncl still holds
                // sales plus levies here. For example, sales of 1150.00 incl with 150.00 tax and
                // returns of -230.00 with -30.00 tax give a row of 800.00, 120.00 and 920.00.
                if (sectionIncl != 0 && returnsIncl != 0)
                {
                    item = new ListViewItem("Total Net Sales");
                    tag = new TagStruct();
                    tag.GLCode = "Total Net Sales";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    for (int k = 0; k < 6; k++)
                        item.SubItems.Add(string.Empty);
                    item.SubItems.Add((sectionIncl - sectionTax + returnsIncl - returnsTax).ToString("0.00"));
                    item.SubItems.Add((sectionTax + returnsTax).ToString("0.00"));
                    item.SubItems.Add((sectionIncl + returnsIncl).ToString("0.00"));
                    item.SubItems.Add(string.Empty);
                    item.SubItems.Add(sectionPayments.ToString("0.00"));
                    ASEListView.Items.Add(item);
                }

                // Expenses
                item = new ListViewItem(string.Empty);
                tag = new TagStruct();
                tag.GLCode = string.Empty;
                item.Tag = tag;
                sectionList.Items.Add(item);

                item = new ListViewItem("Expenses");
                tag = new TagStruct();
                tag.GLCode = "Expenses";
                item.Tag = tag;
                item.Font = mFontBold;
                sectionList.Items.Add(item);

                // Expenses start from fresh section totals, because the sales-plus-levies figures
                // have already been folded into revenueIncl.
                glCodes = new List<string>();
                sectionIncl = 0;
                sectionTax = 0;
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        var trans = mReportData.Transactions[i];
                        // isExpense selects the transactions, and getExpenseBalances supplies the
                        // per-rate amounts for each new GL code.
                        if (!isExpense(trans) || glCodes.Contains(trans.GLCode))
                            continue;

                        glCodes.Add(trans.GLCode);
                        for (int t = 0; t < mTaxPercentages.Count; t++)
                        {
                            getExpenseBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax);
                            if (amount == 0)
                                continue;

                            if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.AdjustNegativeAmount)
                            {
                                amount *= -1;
                                tax *= -1;
                            }
                            sectionIncl += amount;
                            sectionTax += tax;

                            item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                            item.Font = mFont;
                            tag = new TagStruct();
                            tag.GLCode = trans.GLCode;
                            tag.ExcludeOthers = true;
                            tag.IsExpense = trans.ExpenseTypeID > 0;
                            tag.IsExpenseSection = true;
                            tag.TaxPercentage = mTaxPercentages[t];
                            item.Tag = tag;
                            item.SubItems.Add(trans.GLCode);
                            item.SubItems.Add(trans.GLDescription);
                            for (int k = 0; k < 4; k++)
                                item.SubItems.Add(string.Empty);
                            item.SubItems.Add((amount - tax).ToString("0.00"));
                            item.SubItems.Add(tax.ToString("0.00"));
                            item.SubItems.Add(amount.ToString("0.00"));
                            item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                            sectionList.Items.Add(item);
                        }
                    }
                }

                // Credit notes
                if (mAccountingType != Enums.ReportAccountingType.PastelSage)
                {
                    // Outside PastelSage, credit notes form a C/N sub-block. They are added to the
                    // expense totals, so both the Total Expenses row and revenueIncl include them.
                    // PastelSage skips this block entirely.
                    item = new ListViewItem("C/N");
                    tag = new TagStruct();
                    tag.GLCode = "Credit Notes";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    subSectionList.Items.Add(item);

                    glCodes = new List<string>();
                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < mReportData.Transactions.Count; i++)
                        {
                            var trans = mReportData.Transactions[i];
                            // Only transactions in the current reconciliation, or reversals, are
                            // taken. The accounting-type check is not needed here because this
                            // block already excludes PastelSage.
                            if (trans.ReconID != mReconID && !trans.IsReversal)
                                continue;
                            // Expense type 24 (CreditNoteSales) picks the credit note rows.
                            if (trans.ExpenseTypeID != (int)ExpenseTypeConsts.CreditNoteSales || glCodes.Contains(trans.GLCode))
                                continue;

                            glCodes.Add(trans.GLCode);
                            for (int t = 0; t < mTaxPercentages.Count; t++)
                            {
                                // Both flags are true in this call, unlike the Levies call. Credit
                                // note amounts are added without the AdjustNegativeAmount sign
                                // flip that the other sections apply.
                                getBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, true, true);
                                if (amount == 0)
                                    continue;

                                sectionIncl += amount;
                                sectionTax += tax;

                                item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                item.Font = mFont;
                                tag = new TagStruct();
                                tag.GLCode = trans.GLCode;
                                tag.TaxPercentage = mTaxPercentages[t];
                                tag.IsCreditNote = true;
                                item.Tag = tag;
                                item.SubItems.Add(trans.GLCode);
                                item.SubItems.Add(trans.GLDescription);
                                for (int k = 0; k < 4; k++)
                                    item.SubItems.Add(string.Empty);
                                item.SubItems.Add((amount - tax).ToString("0.00"));
                                item.SubItems.Add(tax.ToString("0.00"));
                                item.SubItems.Add(amount.ToString("0.00"));
                                item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                                subSectionList.Items.Add(item);
                            }
                        }
                    }

                    // A C/N header with no rows beneath it is dropped. Otherwise the whole
                    // sub-block is appended after the expense rows in sectionList.
                    if (subSectionList.Items.Count > 1)
                    {
                        for (int k = 0; k < subSectionList.Items.Count; k++)
                            sectionList.Items.Add((ListViewItem)subSectionList.Items[k].Clone());
                    }
                    subSectionList.Items.Clear();
                }

                // Expenses stage a spacer and a header, so Count > 2 means at least one expense or
                // credit note row exists.
                if (sectionList.Items.Count > 2)
                {
                    for (int k = 0; k < sectionList.Items.Count; k++)
                        ASEListView.Items.Add((ListViewItem)sectionList.Items[k].Clone());
                }
                sectionList.Items.Clear();

                // revenueIncl now holds sales, levies, expenses and credit notes. Returns are not
                // part of it.
                revenueIncl += sectionIncl;
                revenueTax += sectionTax;

                // Unlike the sales Total row, this row ends at the incl column and has no payments
                // column.
                if (sectionIncl != 0)
                {
                    item = new ListViewItem("Total");
                    tag = new TagStruct();
                    tag.GLCode = "Total Expenses";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    for (int k = 0; k < 6; k++)
                        item.SubItems.Add(string.Empty);
                    item.SubItems.Add((sectionIncl - sectionTax).ToString("0.00"));
                    item.SubItems.Add(sectionTax.ToString("0.00"));
                    item.SubItems.Add(sectionIncl.ToString("0.00"));
                    ASEListView.Items.Add(item);
                }

                // This spacer and the Total Revenue row go straight into ASEListView. They appear
                // whenever the build gets this far, even if every section above was dropped.
                item = new ListViewItem(string.Empty);
                tag = new TagStruct();
                tag.GLCode = string.Empty;
                item.Tag = tag;
                ASEListView.Items.Add(item);

                // Total revenue
                item = new ListViewItem("Total Revenue");
                // Total Revenue is always emitted, even when it is 0.00, and it becomes the
                // starting value of grandTotal.
                tag = new TagStruct();
                tag.GLCode = "Total Revenue";
                item.Tag = tag;
                item.Font = mFontBold;
                for (int k = 0; k < 6; k++)
                    item.SubItems.Add(string.Empty);
                item.SubItems.Add((revenueIncl - revenueTax).ToString("0.00"));
                item.SubItems.Add(revenueTax.ToString("0.00"));
                item.SubItems.Add(revenueIncl.ToString("0.00"));
                ASEListView.Items.Add(item);
                grandTotal += revenueIncl;

                item = new ListViewItem(string.Empty);
                tag = new TagStruct();
                tag.GLCode = string.Empty;
                item.Tag = tag;
                ASEListView.Items.Add(item);

                // Payments
                paymentsTotal = 0;
                // The Payments header goes to sectionList and the Deposits header to
                // subSectionList. Each payment sub-block is built in subSectionList and merged
                // into sectionList only when it has data.
                item = new ListViewItem("Payments");
                tag = new TagStruct();
                tag.GLCode = "Payments";
                item.Tag = tag;
                item.Font = mFontBold;
                sectionList.Items.Add(item);

                item = new ListViewItem("Deposits");
                tag = new TagStruct();
                tag.GLCode = "Deposits Received";
                item.Tag = tag;
                item.Font = mFontBold;
                subSectionList.Items.Add(item);

                glCodes = new List<string>();
                sectionIncl = 0;
                sectionTax = 0;
                sectionPayments = 0;
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        var trans = mReportData.Transactions[i];
                        // Uses the same reconciliation filter as Levies, so PastelSage takes every
                        // transaction.
                        if (mAccountingType != Enums.ReportAccountingType.PastelSage && trans.ReconID != mReconID && !trans.IsReversal)
                            continue;
                        // A deposit needs a positive PaymentTypeID that is not PayOut and that
                        // isDeposit accepts.
                        if (trans.PaymentTypeID <= 0 || trans.PaymentTypeID == (int)PaymentTypeConsts.PayOut || !isDeposit(trans))
                            continue;
                        if (glCodes.Contains(trans.GLCode))
                            continue;

                        // The row label is normally the report's debtor, but the venue's
                        // PastelDepositCode replaces it when one is set. The active venue is
                        // fetched from the database once and cached in mActiveVenue. If that
                        // lookup returns null, it is tried again on the next deposit.
                        string debtor = mReportData.Balances.Debtor;
                        if (mActiveVenue == null)
                            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
                        if (mActiveVenue != null && !string.IsNullOrEmpty(mActiveVenue.PastelDepositCode))
                            debtor = mActiveVenue.PastelDepositCode;

                        // The code is recorded before the zero check, so a GL code whose balance
                        // is zero is not looked up again for later transactions with the same
                        // code.
                        glCodes.Add(trans.GLCode);
                        // This overload returns a single total with no rate or tax split, so each
                        // deposit row carries just one amount.
                        getBalances(trans.GLCode, out amount, true, true);
                        if (amount == 0)
                            continue;

                        if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.AdjustNegativeAmount)
                            amount *= -1;
                        sectionPayments += amount;

                        // Payment rows put the amount in subitem 11, after the GL code, the
                        // description and eight blanks. This is the same column that holds
                        // payments in the sales Total row.
                        item = new ListViewItem("+ " + debtor);
                        item.Font = mFont;
                        tag = new TagStruct();
                        tag.GLCode = trans.GLCode;
                        tag.IsDeposit = true;
                        tag.IsPayment = true;
                        item.Tag = tag;
                        item.SubItems.Add(trans.GLCode);
                        item.SubItems.Add(trans.GLDescription);
                        for (int k = 0; k < 8; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(amount.ToString("0.00"));
                        subSectionList.Items.Add(item);
                    }
                }

                // The Total Deposits row is always staged, so an empty block still holds its
                // header and total. That is why the merge test below is Count > 2.
                item = new ListViewItem("Total");
                tag = new TagStruct();
                tag.GLCode = "Total Deposits";
                item.Tag = tag;
                item.Font = mFontBold;
                for (int k = 0; k < 10; k++)
                    item.SubItems.Add(string.Empty);
                item.SubItems.Add(sectionPayments.ToString("0.00"));
                subSectionList.Items.Add(item);
                // paymentsTotal collects deposits here and other payments below, and later feeds
                // the Total Payments row and grandTotal.
                paymentsTotal += sectionPayments;

                if (subSectionList.Items.Count > 2)
                {
                    for (int k = 0; k < subSectionList.Items.Count; k++)
                        sectionList.Items.Add((ListViewItem)subSectionList.Items[k].Clone());
                }
                subSectionList.Items.Clear();

                // Other payments
                item = new ListViewItem("Other Payments");
                tag = new TagStruct();
                tag.GLCode = "Other Payments Received";
                item.Tag = tag;
                item.Font = mFontBold;
                subSectionList.Items.Add(item);

                // The running totals are reset so the other-payments figures don't mix with the
                // deposits.
                glCodes = new List<string>();
                sectionIncl = 0;
                sectionTax = 0;
                sectionPayments = 0;
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        var trans = mReportData.Transactions[i];
                        if (mAccountingType != Enums.ReportAccountingType.PastelSage && trans.ReconID != mReconID && !trans.IsReversal)
                            continue;
                        if (trans.PaymentTypeID <= 0)
                            continue;
                        // In PastelSage, payouts without an invoice are left for the Payments Made
                        // block, while invoiced payouts stay in this block.
                        if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.PaymentTypeID == (int)PaymentTypeConsts.PayOut && trans.InvoiceID <= 0)
                            continue;
                        // Transactions with an EffectiveDate later than the balances' CloseDate
                        // are left out.
                        if (trans.EffectiveDate > mReportData.Balances.CloseDate || glCodes.Contains(trans.GLCode))
                            continue;

                        glCodes.Add(trans.GLCode);
                        // Rate 0.0 is passed because these rows are not split by tax rate. The tax
                        // out value is filled by the helper but never shown for other payments.
                        getPaymentBalances(trans.GLCode, 0.0, out amount, out tax, false, true, true);
                        if (amount == 0)
                            continue;

                        if (mAccountingType == Enums.ReportAccountingType.PastelSage && trans.AdjustNegativeAmount)
                            amount *= -1;
                        sectionPayments += amount;

                        item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                        item.Font = mFont;
                        tag = new TagStruct();
                        tag.GLCode = trans.GLCode;
                        tag.IsDeposit = false;
                        tag.IsPayment = true;
                        tag.IsInvoiced = true;
                        tag.IsPaymentMade = false;
                        item.Tag = tag;
                        item.SubItems.Add(trans.GLCode);
                        item.SubItems.Add(trans.GLDescription);
                        for (int k = 0; k < 8; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(amount.ToString("0.00"));
                        subSectionList.Items.Add(item);
                    }
                }

                item = new ListViewItem("Total");
                tag = new TagStruct();
                tag.GLCode = "Total Other Payments";
                item.Tag = tag;
                item.Font = mFontBold;
                for (int k = 0; k < 10; k++)
                    item.SubItems.Add(string.Empty);
                item.SubItems.Add(sectionPayments.ToString("0.00"));
                subSectionList.Items.Add(item);
                paymentsTotal += sectionPayments;

                // The block is merged only when a row sits between its header and its total. If
                // deposits were already merged (sectionList holds more than its Payments header),
                // a blank spacer goes in first.
                if (subSectionList.Items.Count > 2)
                {
                    if (sectionList.Items.Count > 1)
                    {
                        item = new ListViewItem(string.Empty);
                        tag = new TagStruct();
                        tag.GLCode = string.Empty;
                        item.Tag = tag;
                        sectionList.Items.Add(item);
                    }
                    for (int k = 0; k < subSectionList.Items.Count; k++)
                        sectionList.Items.Add((ListViewItem)subSectionList.Items[k].Clone());
                }
                subSectionList.Items.Clear();

                // Total Payments is always appended to sectionList and added to grandTotal, even
                // when it is 0.00.
                item = new ListViewItem("Total Payments");
                tag = new TagStruct();
                tag.GLCode = "Total Payments";
                item.Tag = tag;
                item.Font = mFontBold;
                for (int k = 0; k < 10; k++)
                    item.SubItems.Add(string.Empty);
                item.SubItems.Add(paymentsTotal.ToString("0.00"));
                sectionList.Items.Add(item);
                grandTotal += paymentsTotal;

                // Payments made
                if (mAccountingType == Enums.ReportAccountingType.PastelSage)
                {
                    // sectionList holds at least the Payments header and the Total Payments row by
                    // now, so this spacer is always added. The merge test further down therefore
                    // needs more than three rows: spacer, header, total and at least one payout.
                    if (sectionList.Items.Count > 1)
                    {
                        item = new ListViewItem(string.Empty);
                        tag = new TagStruct();
                        tag.GLCode = string.Empty;
                        item.Tag = tag;
                        subSectionList.Items.Add(item);
                    }

                    item = new ListViewItem("Payments Made");
                    tag = new TagStruct();
                    tag.GLCode = "Payments Made";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    subSectionList.Items.Add(item);

                    glCodes = new List<string>();
                    sectionIncl = 0;
                    sectionTax = 0;
                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < mReportData.Transactions.Count; i++)
                        {
                            var trans = mReportData.Transactions[i];
                            // Payments made are PayOut transactions without an invoice. This
                            // PastelSage branch applies no reconciliation filter.
                            if (trans.PaymentTypeID != (int)PaymentTypeConsts.PayOut || trans.InvoiceID > 0 || glCodes.Contains(trans.GLCode))
                                continue;

                            glCodes.Add(trans.GLCode);
                            for (int t = 0; t < mTaxPercentages.Count; t++)
                            {
                                // These rows are split per rate like the sales rows, but only the
                                // amount is summed into sectionIncl.
                                getPaymentBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, true, false, false);
                                if (amount == 0)
                                    continue;

                                if (trans.AdjustNegativeAmount)
                                    amount *= -1;
                                sectionIncl += amount;

                                item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                item.Font = mFont;
                                tag = new TagStruct();
                                tag.GLCode = trans.GLCode;
                                tag.IsPayment = true;
                                tag.IsInvoiced = false;
                                tag.IsPaymentMade = true;
                                item.Tag = tag;
                                item.SubItems.Add(trans.GLCode);
                                item.SubItems.Add(trans.GLDescription);
                                for (int k = 0; k < 4; k++)
                                    item.SubItems.Add(string.Empty);
                                item.SubItems.Add((amount - tax).ToString("0.00"));
                                item.SubItems.Add(tax.ToString("0.00"));
                                item.SubItems.Add(amount.ToString("0.00"));
                                item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                                subSectionList.Items.Add(item);
                            }
                        }
                    }

                    // Total Payments Made puts its figure in subitem 9, the incl column. It is not
                    // added to paymentsTotal or grandTotal.
                    item = new ListViewItem("Total");
                    tag = new TagStruct();
                    tag.GLCode = "Total Payments Made";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    for (int k = 0; k < 8; k++)
                        item.SubItems.Add(string.Empty);
                    item.SubItems.Add(sectionIncl.ToString("0.00"));
                    subSectionList.Items.Add(item);

                    // The && binds tighter than the ||, so each clause pairs a sectionList size
                    // with the matching number of fixed rows in subSectionList.
                    if (sectionList.Items.Count > 1 && subSectionList.Items.Count > 3 || sectionList.Items.Count <= 1 && subSectionList.Items.Count > 2)
                    {
                        for (int k = 0; k < subSectionList.Items.Count; k++)
                            sectionList.Items.Add((ListViewItem)subSectionList.Items[k].Clone());
                    }
                    subSectionList.Items.Clear();
                }
                else
                {
                    // Outside PastelSage, this block is limited to the current reconciliation or
                    // reversals and has no total row. One payout row (Count > 1) is therefore
                    // enough to merge it.
                    item = new ListViewItem("Payments Made");
                    tag = new TagStruct();
                    tag.GLCode = "Payments Made";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    subSectionList.Items.Add(item);

                    glCodes = new List<string>();
                    sectionIncl = 0;
                    sectionTax = 0;
                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < mReportData.Transactions.Count; i++)
                        {
                            var trans = mReportData.Transactions[i];
                            if (trans.ReconID != mReconID && !trans.IsReversal)
                                continue;
                            if (trans.PaymentTypeID != (int)PaymentTypeConsts.PayOut || trans.InvoiceID > 0 || glCodes.Contains(trans.GLCode))
                                continue;

                            glCodes.Add(trans.GLCode);
                            for (int t = 0; t < mTaxPercentages.Count; t++)
                            {
                                getPaymentBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, true, false, false);
                                if (amount == 0)
                                    continue;

                                if (trans.AdjustNegativeAmount)
                                    amount *= -1;
                                sectionIncl += amount;

                                item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                item.Font = mFont;
                                tag = new TagStruct();
                                tag.GLCode = trans.GLCode;
                                tag.IsPayment = true;
                                tag.IsInvoiced = false;
                                tag.IsPaymentMade = true;
                                item.Tag = tag;
                                item.SubItems.Add(trans.GLCode);
                                item.SubItems.Add(trans.GLDescription);
                                for (int k = 0; k < 4; k++)
                                    item.SubItems.Add(string.Empty);
                                item.SubItems.Add((amount - tax).ToString("0.00"));
                                item.SubItems.Add(tax.ToString("0.00"));
                                item.SubItems.Add(amount.ToString("0.00"));
                                item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                                subSectionList.Items.Add(item);
                            }
                        }
                    }

                    if (subSectionList.Items.Count > 1)
                    {
                        if (sectionList.Items.Count > 1)
                        {
                            item = new ListViewItem(string.Empty);
                            tag = new TagStruct();
                            tag.GLCode = string.Empty;
                            item.Tag = tag;
                            sectionList.Items.Add(item);
                        }
                        for (int k = 0; k < subSectionList.Items.Count; k++)
                            sectionList.Items.Add((ListViewItem)subSectionList.Items[k].Clone());
                    }
                    subSectionList.Items.Clear();
                }

                // sectionList always holds at least the Payments header and Total Payments here.
                // The Payments section is shown only when a sub-block was merged into it.
                if (sectionList.Items.Count > 2)
                {
                    for (int k = 0; k < sectionList.Items.Count; k++)
                        ASEListView.Items.Add((ListViewItem)sectionList.Items[k].Clone());
                }
                sectionList.Items.Clear();

                // Other
                if (mAccountingType == Enums.ReportAccountingType.PastelSage)
                {
                    // PastelSage only: an Other section lists every expense-typed transaction not
                    // flagged ExcludeFromOthers, and is followed by a Grand Total row.
                    item = new ListViewItem(string.Empty);
                    tag = new TagStruct();
                    tag.GLCode = string.Empty;
                    item.Tag = tag;
                    sectionList.Items.Add(item);

                    item = new ListViewItem("Other");
                    tag = new TagStruct();
                    tag.GLCode = "Other";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    sectionList.Items.Add(item);

                    glCodes = new List<string>();
                    sectionIncl = 0;
                    sectionTax = 0;
                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < mReportData.Transactions.Count; i++)
                        {
                            var trans = mReportData.Transactions[i];
                            // ExcludeFromOthers keeps a transaction out of this block. Rows here
                            // are tagged ExcludeOthers = false, unlike the rows of the Sales,
                            // Levies, Returns and Expenses sections.
                            if (trans.ExpenseTypeID <= 0 || trans.ExcludeFromOthers || glCodes.Contains(trans.GLCode))
                                continue;

                            glCodes.Add(trans.GLCode);
                            for (int t = 0; t < mTaxPercentages.Count; t++)
                            {
                                // The expense argument is always true here, because ExpenseTypeID
                                // > 0 was required above. The last flag is false, unlike the
                                // Levies and credit note calls.
                                getBalances(trans.GLCode, mTaxPercentages[t], out amount, out tax, trans.ExpenseTypeID > 0, false);
                                if (amount == 0)
                                    continue;

                                // The sign flip needs no accounting-type check, because this whole
                                // block runs only for PastelSage.
                                if (trans.AdjustNegativeAmount)
                                {
                                    amount *= -1;
                                    tax *= -1;
                                }
                                sectionIncl += amount;
                                sectionTax += tax;

                                item = new ListViewItem("+ " + mReportData.Balances.Debtor);
                                item.Font = mFont;
                                tag = new TagStruct();
                                tag.GLCode = trans.GLCode;
                                tag.ExcludeOthers = false;
                                tag.IsExpense = trans.ExpenseTypeID > 0;
                                tag.TaxPercentage = mTaxPercentages[t];
                                item.Tag = tag;
                                item.SubItems.Add(trans.GLCode);
                                item.SubItems.Add(trans.GLDescription);
                                for (int k = 0; k < 4; k++)
                                    item.SubItems.Add(string.Empty);
                                item.SubItems.Add((amount - tax).ToString("0.00"));
                                item.SubItems.Add(tax.ToString("0.00"));
                                item.SubItems.Add(amount.ToString("0.00"));
                                item.SubItems.Add(mTaxPercentages[t].ToString("0.00"));
                                sectionList.Items.Add(item);
                            }
                        }
                    }

                    item = new ListViewItem("Total Other");
                    tag = new TagStruct();
                    tag.GLCode = "Total Other";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    for (int k = 0; k < 6; k++)
                        item.SubItems.Add(string.Empty);
                    item.SubItems.Add((sectionIncl - sectionTax).ToString("0.00"));
                    item.SubItems.Add(sectionTax.ToString("0.00"));
                    item.SubItems.Add(sectionIncl.ToString("0.00"));
                    sectionList.Items.Add(item);
                    // Other is added to grandTotal whether or not the section ends up being shown.
                    grandTotal += sectionIncl;

                    // The spacer, header and total are always staged, so Count > 3 means at least
                    // one data row exists.
                    if (sectionList.Items.Count > 3)
                    {
                        for (int k = 0; k < sectionList.Items.Count; k++)
                            ASEListView.Items.Add((ListViewItem)sectionList.Items[k].Clone());
                    }
                    sectionList.Items.Clear();

                    item = new ListViewItem(string.Empty);
                    tag = new TagStruct();
                    tag.GLCode = string.Empty;
                    item.Tag = tag;
                    ASEListView.Items.Add(item);

                    // Grand Total is revenueIncl plus paymentsTotal plus Other, placed in subitem
                    // 9. For example, revenue 1500.00, payments 400.00 and other 100.00 give
                    // 2000.00.
                    item = new ListViewItem("Grand Total");
                    tag = new TagStruct();
                    tag.GLCode = "Grand Total";
                    item.Tag = tag;
                    item.Font = mFontBold;
                    for (int k = 0; k < 8; k++)
                        item.SubItems.Add(string.Empty);
                    item.SubItems.Add(grandTotal.ToString("0.00"));
                    ASEListView.Items.Add(item);
                }

                // This spacer separates the supplier figures and is added in every accounting
                // type.
                item = new ListViewItem(string.Empty);
                tag = new TagStruct();
                tag.GLCode = string.Empty;
                item.Tag = tag;
                ASEListView.Items.Add(item);

                // Suppliers
                decimal cosInclAmount, cosInclTax;
                decimal cosExclAmount, cosExclTax;
                decimal generalAmount, generalTax;
                decimal deliveryAmount, deliveryTax;
                decimal discountAmount, discountTax;
                // Five GRV lookups, each with an empty string as its name argument. Three use the
                // overload whose string comes last, and two use the overload whose string comes
                // first, with the two flags selecting which figure is returned.
                getGRVBalances(false, false, string.Empty, out cosInclAmount, out cosInclTax);
                getGRVBalances(false, true, string.Empty, out cosExclAmount, out cosExclTax);
                getGRVBalances(true, false, string.Empty, out generalAmount, out generalTax);
                getGRVBalances(string.Empty, true, false, out deliveryAmount, out deliveryTax);
                getGRVBalances(string.Empty, false, true, out discountAmount, out discountTax);
                // Only cosExcl enters the total net of its tax; every other figure is used as
                // returned. For example, cosIncl 115.00, cosExcl 230.00 with 30.00 tax, general
                // 50.00, delivery 10.00 and discount -5.00 give 115 + 200 + 50 + 10 - 5 = 370.00.
                decimal suppliersTotal = cosInclAmount + (cosExclAmount - cosExclTax) + generalAmount + deliveryAmount + discountAmount;

                // Supplier rows appear only when GRVInvoices has entries. The header also needs a
                // nonzero total, and each sub-row needs its own nonzero amount.
                if (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0)
                {
                    if (suppliersTotal != 0)
                    {
                        item = new ListViewItem("Suppliers");
                        tag = new TagStruct();
                        tag.GLCode = mSuppliersGLCode;
                        tag.SupplierName = string.Empty;
                        item.Tag = tag;
                        item.Font = mFontBold;
                        for (int k = 0; k < 10; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(suppliersTotal.ToString("0.00"));
                        ASEListView.Items.Add(item);
                    }

                    // Sub-rows put the tax in subitem 8 and the amount in subitem 11, the column
                    // where the Suppliers header shows its total.
                    if (cosInclAmount != 0)
                    {
                        item = new ListViewItem("+ C.O.S. (Incl.)");
                        tag = new TagStruct();
                        tag.GLCode = mSuppliersGLCode;
                        tag.SupplierName = string.Empty;
                        item.Tag = tag;
                        item.Font = mFont;
                        for (int k = 0; k < 7; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(cosInclTax.ToString("0.00"));
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(cosInclAmount.ToString("0.00"));
                        ASEListView.Items.Add(item);
                    }

                    if (cosExclAmount != 0)
                    {
                        item = new ListViewItem("+ C.O.S. (Excl.)");
                        tag = new TagStruct();
                        tag.GLCode = mSuppliersGLCode;
                        tag.SupplierName = string.Empty;
                        item.Tag = tag;
                        item.Font = mFont;
                        for (int k = 0; k < 7; k++)
                            item.SubItems.Add(string.Empty);
                        // The Excl. row shows 0.00 tax and the amount net of cosExclTax, which is
                        // how that figure enters suppliersTotal.
                        item.SubItems.Add("0.00");
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add((cosExclAmount - cosExclTax).ToString("0.00"));
                        ASEListView.Items.Add(item);
                    }

                    if (generalAmount != 0)
                    {
                        item = new ListViewItem("+ General Expenses");
                        tag = new TagStruct();
                        tag.GLCode = mSuppliersGLCode;
                        tag.SupplierName = string.Empty;
                        item.Tag = tag;
                        item.Font = mFont;
                        for (int k = 0; k < 7; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(generalTax.ToString("0.00"));
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(generalAmount.ToString("0.00"));
                        ASEListView.Items.Add(item);
                    }

                    if (deliveryAmount != 0)
                    {
                        item = new ListViewItem("+ Delivery Fee");
                        tag = new TagStruct();
                        tag.GLCode = mSuppliersGLCode;
                        tag.SupplierName = string.Empty;
                        item.Tag = tag;
                        item.Font = mFont;
                        for (int k = 0; k < 7; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(deliveryTax.ToString("0.00"));
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(deliveryAmount.ToString("0.00"));
                        ASEListView.Items.Add(item);
                    }

                    if (discountAmount != 0)
                    {
                        item = new ListViewItem("+ Discount");
                        tag = new TagStruct();
                        tag.GLCode = mSuppliersGLCode;
                        tag.SupplierName = string.Empty;
                        item.Tag = tag;
                        item.Font = mFont;
                        for (int k = 0; k < 7; k++)
                            item.SubItems.Add(string.Empty);
                        item.SubItems.Add(discountTax.ToString("0.00"));
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(string.Empty);
                        item.SubItems.Add(discountAmount.ToString("0.00"));
                        ASEListView.Items.Add(item);
                    }
                }

                // EndUpdate lets the list repaint with all the added rows.
                ASEListView.EndUpdate();
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown. Rows added before the failure stay in the
                // list.
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                buildFailed = true;
            }

            // DoDisplay reflects whatever rows exist, including a partial list left by a failed
            // build.
            DoDisplay = ASEListView.Items.Count > 0;

            // The export date is updated only for an empty list from a build that did not fail,
            // and only when ExportDate is at or below SQL Server's smallest datetime value.
            // DoRefreshList then takes the result of UpdateDateExported for this accounting type
            // and reconciliation.
            if (!DoDisplay && !buildFailed)
            {
                if (mReportData.ExportDate <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    DoRefreshList = SdlDB.DBServer.UpdateDateExported(mAccountingType, mReconID);
            }
        }
    }
}
