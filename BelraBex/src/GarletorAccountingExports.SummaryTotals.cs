/*
 * Turns a set of transactions into accounting line items for either an export or a close-and-post
 * run. It does this in a series of passes over pReportData.Transactions, each collapsing matching
 * rows by GL code and, in most passes, also by distinct tax pair and by POS revenue bucket.
 * Amounts come either from the balance helpers (getSalesBalances, getBalances, getExpenseBalances,
 * getPaymentBalances), each handed a BalanceStruct describing the filter, or straight from a
 * single row. pAccountingType decides which passes run, which rows qualify and whether amounts are
 * negated. The venue flags MapRevCentres and PostPaymentsSummary switch revenue-centre splitting
 * and payment summarising. The tax pairs and revenue list built first are shared by every pass,
 * while the GL-code list is reset between passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static BelraBex.Structs;
using SBase;

namespace BelraBex
{
    public partial class SdlAccountingExports    
    {
        /// <summary>
        /// Builds the summary lines for an export or a close-and-post run from
        /// pReportData.Transactions, in this fixed order: sales, levies, returns, expenses, credit
        /// notes (export only), single-row expense lines, deposits, payments, payment-type-20 rows
        /// without an invoice, and the other expense lines (close-and-post only). Any exception is
        /// logged and rethrown, so a caller never gets a partial list.
        /// </summary>
        public static List<AccountingLineItem> DoSummaryTotals(AccountingExportStruct pReportData, Enums.ReportAccountingType pAccountingType, int pReconID)
        {
            // Collects the lines of every pass in the order the passes run. Nothing merges or
            // sorts them afterwards, so a GL code matched by two passes gets a separate line from
            // each.
            List<AccountingLineItem> LineItemList = new List<AccountingLineItem>();

            try
            {
                // Distinct (TaxID, TaxPercentage) pairs across all transactions, in first-seen
                // order. Most passes loop over these pairs, so each GL code is split into one line
                // per tax treatment that yields a nonzero total.
                List<KeyValuePair<int, double>> TaxIDs = new List<KeyValuePair<int, double>>();
                List<int> InvoiceIds = new List<int>();
                // Each pass repeats this null-and-empty guard, so a missing or empty transaction
                // list yields no lines from any pass and an empty returned list.
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // A pair is new only if no stored pair matches both its ID and its rate.
                        // So the same TaxID at two rates gives two entries: rows with (3, 15), (3,
                        // 15) and (3, 0) leave TaxIDs as [(3, 15), (3, 0)]. The Any scan costs
                        // rows times distinct pairs.
                        if (!TaxIDs.Any(K => K.Key == pReportData.Transactions[i].TaxID && K.Value == pReportData.Transactions[i].TaxPercentage))
                        {
                            TaxIDs.Add(new KeyValuePair<int, double>(pReportData.Transactions[i].TaxID, pReportData.Transactions[i].TaxPercentage));
                        }
                        if (pAccountingType == Enums.ReportAccountingType.CloseAndPost && pReportData.Transactions[i].InvoiceID > 0 && !InvoiceIds.Contains(pReportData.Transactions[i].InvoiceID))
                        {
                            InvoiceIds.Add(pReportData.Transactions[i].InvoiceID);
                        }
                    }
                }
                // Ensures TaxIDs holds at least one pair, so every per-tax loop below iterates at
                // least once.
                if (TaxIDs.Count <= 0)
                {
                    TaxIDs.Add(new KeyValuePair<int, double>(0, 0.00));
                }
                //Sales

                List<SdlLookupElement> RevList = new List<SdlLookupElement>()
                {
                    new SdlLookupElement() { ID = -1, name = "Unspecified" }
                };

                // The -1 Unspecified bucket comes first, followed by the cached POS revenue
                // entries. When MapRevCentres is on, sales, levies, returns and non-payment
                // expenses are balanced once per bucket. For example, cached IDs 4 and 7 give
                // buckets -1, 4 and 7, so up to three lines per GL code and tax pair.
                RevList.AddRange(GarletorCache.LuLookupPOSRevenueIDs.list);
                

                // Records GL codes already handled in the current pass, so each code is balanced
                // once. The first matching row in list order supplies the description, write-off
                // and refund flags, and IsExpenseType for every line of that code.
                List<string> GLCodes = new List<string>();
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Takes sales rows whose ReturnedDate is still the minimum value, meaning
                        // not returned. Returned sales go to the returns pass, which applies the
                        // opposite date test, so a sale feeds only one of the two.
                        if (isSales(pReportData.Transactions[i], pAccountingType, pReconID) && isDateMinValue(pReportData.Transactions[i].ReturnedDate) && !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                        {
                            
                            // The code is claimed before balancing, so later rows with this GL
                            // code are skipped even if every bucket for it totals zero.
                            GLCodes.Add(pReportData.Transactions[i].GLCode);
                            for (int j = 0; j < TaxIDs.Count; j++)
                            {
                                decimal TranAmount = 0;
                                decimal TaxAmt = 0;
                                List<BalanceStruct> bs = new List<BalanceStruct>();
                                // Builds one filter per revenue bucket when mapping is on.
                                // Otherwise it builds a single filter with PosRevenueID -1, the
                                // same ID the Unspecified bucket uses.
                                if (GarletorCache.ActiveVenue.MapRevCentres)
                                {
                                    foreach (SdlLookupElement re in RevList)
                                    {
                                        // ExcludeOthers is true and IsReturns false here, the
                                        // combination that tells getSalesBalances to total
                                        // unreturned sales for this GL code, tax pair and bucket.
                                        bs.Add(new BalanceStruct()
                                        {
                                            Transactions = pReportData.Transactions,
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                            ExcludeOthers = true,
                                            ReconID = pReconID,
                                            AccountingType = pAccountingType,
                                            Tax = TaxIDs[j],
                                            IsReturns = false,
                                            PosRevenueID = re.ID
                                        });
                                    }
                                }
                                else
                                {
                                    bs.Add(new BalanceStruct()
                                    {
                                        Transactions = pReportData.Transactions,
                                        GLCode = pReportData.Transactions[i].GLCode,
                                        IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                        ExcludeOthers = true,
                                        ReconID = pReconID,
                                        AccountingType = pAccountingType,
                                        Tax = TaxIDs[j],
                                        IsReturns = false,
                                        PosRevenueID = -1
                                    });
                                }
                                foreach (BalanceStruct b in bs)
                                {
                                    // getSalesBalances receives the whole transaction list plus
                                    // b's GL code, tax pair, bucket, recon ID and accounting type.
                                    // It hands back a gross amount and its tax, so the totals can
                                    // cover more rows than row i.
                                    getSalesBalances(b, out TranAmount, out TaxAmt);

                                    // Buckets or tax pairs with a zero total add no line. A GL
                                    // code seen at three rates but sold at only one therefore
                                    // yields one line, not three.
                                    if (TranAmount != 0)
                                    {

                                        // AmountExl is gross minus tax: an Amount of 115 with
                                        // TaxAmt 15 gives 100. TaxPerc and TaxID come from the
                                        // pair being looped, not from row i, and Debtor is the
                                        // same report-wide value on every line.
                                        LineItemList.Add(new AccountingLineItem()
                                        {
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            GLDescription = pReportData.Transactions[i].GLDescription,
                                            Debtor = pReportData.Balances.Debtor,
                                            IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                            IsRefund = false,
                                            IsReturns = false,
                                            IsCreditNote = false,
                                            TransIds = new List<int>(),
                                            Amount = TranAmount,
                                            AmountExl = TranAmount - TaxAmt,
                                            TaxAmount = TaxAmt,
                                            TaxPerc = TaxIDs[j].Value,
                                            TaxID = TaxIDs[j].Key,
                                            PosRevenueID = b.PosRevenueID
                                        });
                                    }
                                }
                            }

                        }
                    }
                }

                // A fresh list for the levies pass, so a GL code already claimed as sales can
                // still be balanced as a levy.
                GLCodes = new List<string>();

                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Close-and-post considers every row. An export only considers rows
                        // reconciled under pReconID or flagged as reversals, and the same gate
                        // recurs in later passes.
                        if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                        {
                            // Levies come only from unreturned rows that carry no payment type.
                            if (isDateMinValue(pReportData.Transactions[i].ReturnedDate) && pReportData.Transactions[i].PaymentTypeID <= 0)
                            {
                                // In close-and-post, rows pass only if they are non-expense or of
                                // expense type 26, and only if their GL code does not end in "
                                // (Credit Note)". Those credit-note codes are left to the final
                                // pass. Exports skip this test.
                                if (pAccountingType != Enums.ReportAccountingType.CloseAndPost || ((pReportData.Transactions[i].ExpenseTypeID <= 0 || pReportData.Transactions[i].ExpenseTypeID == 26) && !pReportData.Transactions[i].GLCode.EndsWith(" (Credit Note)")))
                                {
                                    // Exports keep only non-expense rows here; close-and-post rows
                                    // were already narrowed by the previous test.
                                    if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ExpenseTypeID <= 0)
                                    {
                                        if (pReportData.Transactions[i].LevyID > 0)
                                        {
                                            // The GL code is claimed only after the LevyID test,
                                            // so a code carried by non-levy rows is not blocked
                                            // from a later levy row.
                                            if (!GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                            {
                                                GLCodes.Add(pReportData.Transactions[i].GLCode);
                                                for (int j = 0; j < TaxIDs.Count; j++)
                                                {
                                                    decimal TranAmount = 0;
                                                    decimal TaxAmt = 0;
                                                    List<BalanceStruct> bs = new List<BalanceStruct>();
                                                    // Splitting by revenue bucket works as in the sales
                                                    // pass, but the filter sets IsLevies instead of
                                                    // IsReturns.
                                                    if (GarletorCache.ActiveVenue.MapRevCentres)
                                                    {
                                                        foreach (SdlLookupElement re in RevList)
                                                        {
                                                            bs.Add(new BalanceStruct()
                                                            {
                                                                Transactions = pReportData.Transactions,
                                                                GLCode = pReportData.Transactions[i].GLCode,
                                                                IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                                                ExcludeOthers = true,
                                                                ReconID = pReconID,
                                                                AccountingType = pAccountingType,
                                                                Tax = TaxIDs[j],
                                                                IsLevies = true,
                                                                IsCreditNotes = false,
                                                                PosRevenueID = re.ID
                                                            });
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bs.Add(new BalanceStruct()
                                                        {
                                                            Transactions = pReportData.Transactions,
                                                            GLCode = pReportData.Transactions[i].GLCode,
                                                            IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                                            ExcludeOthers = true,
                                                            ReconID = pReconID,
                                                            AccountingType = pAccountingType,
                                                            Tax = TaxIDs[j],
                                                            IsLevies = true,
                                                            IsCreditNotes = false,
                                                            PosRevenueID = -1
                                                        });
                                                    }
                                                    foreach (BalanceStruct b in bs)
                                                    {

                                                        List<int> TransIDs;
                                                        // Passing MapRevCentres lets getBalances know
                                                        // whether bucket IDs apply. The IDs it returns in
                                                        // TransIDs are not copied onto the line, whose
                                                        // TransIds starts as a new empty list.
                                                        getBalances(b, out TranAmount, out TaxAmt, out TransIDs, GarletorCache.ActiveVenue.MapRevCentres);

                                                        if (TranAmount != 0)
                                                        {

                                                            // IsRefund is copied from the row that claimed the
                                                            // GL code, unlike the sales and returns lines, which
                                                            // always set it false.
                                                            LineItemList.Add(new AccountingLineItem()
                                                            {
                                                                GLCode = pReportData.Transactions[i].GLCode,
                                                                GLDescription = pReportData.Transactions[i].GLDescription,
                                                                Debtor = pReportData.Balances.Debtor,
                                                                IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                                                IsRefund = pReportData.Transactions[i].IsReFund,
                                                                IsCreditNote = false,
                                                                TransIds = new List<int>(),
                                                                Amount = TranAmount,
                                                                AmountExl = TranAmount - TaxAmt,
                                                                TaxAmount = TaxAmt,
                                                                TaxPerc = TaxIDs[j].Value,
                                                                TaxID = TaxIDs[j].Key,
                                                                PosRevenueID = b.PosRevenueID
                                                            });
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

                // A fresh list for the returns pass, so codes claimed as sales can be balanced
                // again for their returned rows.
                GLCodes = new List<string>();

                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // A ReturnedDate other than the minimum value marks a returned sale. Apart
                        // from that test, the filtering matches the sales pass exactly.
                        if (isSales(pReportData.Transactions[i], pAccountingType, pReconID) && !isDateMinValue(pReportData.Transactions[i].ReturnedDate) && !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                        {
                            GLCodes.Add(pReportData.Transactions[i].GLCode);
                            for (int j = 0; j < TaxIDs.Count; j++)
                            {
                                decimal TranAmount = 0;
                                decimal TaxAmt = 0;
                                List<BalanceStruct> bs = new List<BalanceStruct>();
                                if (GarletorCache.ActiveVenue.MapRevCentres)
                                {
                                    foreach (SdlLookupElement re in RevList)
                                    {
                                        // IsReturns true asks getSalesBalances for the returned
                                        // portion of the GL code, tax pair and bucket.
                                        bs.Add(new BalanceStruct()
                                        {
                                            Transactions = pReportData.Transactions,
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                            ExcludeOthers = true,
                                            ReconID = pReconID,
                                            AccountingType = pAccountingType,
                                            Tax = TaxIDs[j],
                                            IsReturns = true,
                                            PosRevenueID = re.ID
                                        });
                                    }
                                }
                                else
                                {
                                    bs.Add(new BalanceStruct()
                                    {
                                        Transactions = pReportData.Transactions,
                                        GLCode = pReportData.Transactions[i].GLCode,
                                        IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                        ExcludeOthers = true,
                                        ReconID = pReconID,
                                        AccountingType = pAccountingType,
                                        Tax = TaxIDs[j],
                                        IsReturns = true,
                                        PosRevenueID = -1
                                    });
                                }
                                foreach (BalanceStruct b in bs)
                                {
                                    // The helper's sign is kept as returned; this pass negates
                                    // nothing, in either accounting type.
                                    getSalesBalances(b, out TranAmount, out TaxAmt);

                                    if (TranAmount != 0)
                                    {

                                        // Lines are flagged IsReturns so consumers can tell them
                                        // apart from the sales lines of the same GL code and tax
                                        // pair.
                                        LineItemList.Add(new AccountingLineItem()
                                        {
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            GLDescription = pReportData.Transactions[i].GLDescription,
                                            Debtor = pReportData.Balances.Debtor,
                                            IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                            IsRefund = false,
                                            IsReturns = true,
                                            IsCreditNote = false,
                                            TransIds = new List<int>(),
                                            Amount = TranAmount,
                                            AmountExl = TranAmount - TaxAmt,
                                            TaxAmount = TaxAmt,
                                            TaxPerc = TaxIDs[j].Value,
                                            TaxID = TaxIDs[j].Key,
                                            PosRevenueID = b.PosRevenueID
                                        });
                                    }
                                }
                            }

                        }
                    }
                }
                //Expenses

                GLCodes = new List<string>();

                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Takes isExpense rows other than type 13 and refunds. Those rows get one
                        // line each in the single-row pass further down.
                        if (isExpense(pReportData.Transactions[i], pAccountingType, pReconID) && pReportData.Transactions[i].ExpenseTypeID != 13 && !pReportData.Transactions[i].IsReFund && !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                        {
                            GLCodes.Add(pReportData.Transactions[i].GLCode);
                            // Expense types 6, 17, 18 and 19 count as payments in this pass. They
                            // skip revenue-bucket splitting and are negated in exports.
                            bool IsPayment = pReportData.Transactions[i].ExpenseTypeID == 6 || pReportData.Transactions[i].ExpenseTypeID == 19 || pReportData.Transactions[i].ExpenseTypeID == 17 || pReportData.Transactions[i].ExpenseTypeID == 18;
                            
                            for (int j = 0; j < TaxIDs.Count; j++)
                            {
                                decimal TranAmount = 0;
                                decimal TaxAmt = 0;
                                List<BalanceStruct> bs = new List<BalanceStruct>();
                                // Payments are never split by revenue bucket, even when
                                // MapRevCentres is on.
                                if (GarletorCache.ActiveVenue.MapRevCentres && !IsPayment)
                                {
                                    foreach (SdlLookupElement re in RevList)
                                    {
                                        bs.Add(new BalanceStruct()
                                        {
                                            Transactions = pReportData.Transactions,
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                            ExcludeOthers = true,
                                            ReconID = pReconID,
                                            AccountingType = pAccountingType,
                                            Tax = TaxIDs[j],
                                            IsReturns = false,
                                            PosRevenueID = re.ID
                                        });
                                    }
                                }
                                else
                                {
                                    // This single filter carries IsPayment for getExpenseBalances.
                                    // It sets no PosRevenueID, so the line gets whatever the
                                    // struct holds by default rather than -1.
                                    bs.Add(new BalanceStruct()
                                    {
                                        Transactions = pReportData.Transactions,
                                        GLCode = pReportData.Transactions[i].GLCode,
                                        IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                        ExcludeOthers = true,
                                        ReconID = pReconID,
                                        AccountingType = pAccountingType,
                                        Tax = TaxIDs[j],
                                        IsPayment = IsPayment
                                    });
                                }
                                foreach (BalanceStruct b in bs)
                                {
                                    // getExpenseBalances totals the GL code for this tax pair and,
                                    // when split, this bucket, giving gross and tax.
                                    getExpenseBalances(b, out TranAmount, out TaxAmt);

                                    // Same test as != 0: only nonzero totals produce a line.
                                    if (TranAmount < 0 || TranAmount > 0)
                                    {
                                        // Exports negate payment-type totals: 50 with tax 5
                                        // becomes -50 and -5, so AmountExl is -45. Close-and-post
                                        // keeps the helper's sign.
                                        if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
                                        {
                                            if (IsPayment || pReportData.Transactions[i].IsReFund)
                                            {
                                                TranAmount = (-1) * TranAmount;
                                                TaxAmt = (-1) * TaxAmt;
                                            }
                                        }
                                        

                                        // ExpenseTypeID and IsPayment are carried on the line so
                                        // later steps can distinguish payment expenses from
                                        // ordinary ones under the same structure.
                                        LineItemList.Add(new AccountingLineItem()
                                        {
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            GLDescription = pReportData.Transactions[i].GLDescription,
                                            Debtor = pReportData.Balances.Debtor,
                                            IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                            IsPayment = IsPayment,
                                            ExpenseTypeID = pReportData.Transactions[i].ExpenseTypeID,
                                            IsRefund = pReportData.Transactions[i].IsReFund,
                                            IsCreditNote = false,
                                            TransIds = new List<int>(),
                                            Amount = TranAmount,
                                            AmountExl = TranAmount - TaxAmt,
                                            TaxAmount = TaxAmt,
                                            TaxPerc = TaxIDs[j].Value,
                                            TaxID = TaxIDs[j].Key,
                                            PosRevenueID = b.PosRevenueID
                                        });
                                    }
                                }
                            }

                        }
                    }
                }

                // Credit-note lines are built here only for exports; close-and-post picks credit
                // notes up in its final pass instead.
                if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
                {
                    GLCodes = new List<string>();

                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                            {
                                // Rows of expense type 24 are grouped by GL code, one set of
                                // balances per code and tax pair.
                                if (pReportData.Transactions[i].ExpenseTypeID == 24 && !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                {
                                    GLCodes.Add(pReportData.Transactions[i].GLCode);
                                    for (int j = 0; j < TaxIDs.Count; j++)
                                    {
                                        decimal TranAmount = 0;
                                        decimal TaxAmt = 0;
                                        


                                        List<BalanceStruct> bs = new List<BalanceStruct>();
                                        
                                        // IsExpenseType is forced true and IsCreditNotes set, with
                                        // IsLevies false. No revenue bucket is given.
                                        bs.Add(new BalanceStruct()
                                        {
                                            Transactions = pReportData.Transactions,
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            IsExpenseType = true,
                                            ExcludeOthers = true,
                                            ReconID = pReconID,
                                            AccountingType = pAccountingType,
                                            Tax = TaxIDs[j],
                                            IsLevies = false,
                                            IsCreditNotes = true
                                        });

                                        foreach (BalanceStruct b in bs)
                                        {

                                            List<int> SnapshotTransIDs;
                                            // Mapping is disabled with false, so each GL code and
                                            // tax pair gives at most one credit-note line.
                                            getBalances(b, out TranAmount, out TaxAmt, out SnapshotTransIDs, false);

                                            if (TranAmount != 0)
                                            {

                                                // IsWriteOff and IsRefund are forced false whatever
                                                // the row's flags; only IsCreditNote is set.
                                                AccountingLineItem CreditNoteItem = new AccountingLineItem()
                                                {
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    GLDescription = pReportData.Transactions[i].GLDescription,
                                                    Debtor = pReportData.Balances.Debtor,
                                                    IsWriteOff = false,
                                                    IsRefund = false,
                                                    IsCreditNote = true,
                                                    TransIds = new List<int>(),
                                                    Amount = TranAmount,
                                                    AmountExl = TranAmount - TaxAmt,
                                                    TaxAmount = TaxAmt,
                                                    TaxPerc = TaxIDs[j].Value,
                                                    TaxID = TaxIDs[j].Key
                                                };
                                                // getCreditNoteTransactions gets both the filter and
                                                // the new item. The IDs it returns are appended to
                                                // the item's empty TransIds before the item is
                                                // stored.
                                                CreditNoteItem.TransIds.AddRange(getCreditNoteTransactions(b, CreditNoteItem));
                                                LineItemList.Add(CreditNoteItem);

                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                GLCodes = new List<string>();

                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    // This pass emits one line per qualifying transaction rather than per GL code,
                    // and does not loop over tax pairs.
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                        {
                            if (pReportData.Transactions[i].ExpenseTypeID > 0)
                            {
                                bool IsPayment = pReportData.Transactions[i].ExpenseTypeID == 6 || pReportData.Transactions[i].ExpenseTypeID == 19 || pReportData.Transactions[i].ExpenseTypeID == 17 || pReportData.Transactions[i].ExpenseTypeID == 18;
                                // Takes rows of type 13, or refunds, that are neither credit notes
                                // (type 24) nor payment types. Their amounts bypass the balance
                                // helpers and come straight from the row.
                                if (pReportData.Transactions[i].ExpenseTypeID != 24 && !IsPayment && (pReportData.Transactions[i].ExpenseTypeID == 13 || pReportData.Transactions[i].IsReFund))
                                {
                                    decimal TranAmount = 0;
                                    decimal TaxAmt = 0;
                                    List<int> tIDs = new List<int>();
                                    TranAmount = pReportData.Transactions[i].Amount;
                                    TaxAmt = pReportData.Transactions[i].TaxAmount;
                                    // The line's TransIds holds exactly this row's transaction ID.
                                    tIDs.Add(pReportData.Transactions[i].TransactionID);
                                    if (TranAmount != 0)
                                    {

                                        // In exports, refunds are negated: Amount 20 with
                                        // TaxAmount 2 becomes -20 and -2, giving AmountExl -18.
                                        // Type 13 rows that are not refunds keep their sign, and
                                        // close-and-post keeps every sign.
                                        if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
                                        {
                                            if (pReportData.Transactions[i].ExpenseTypeID == 6 || pReportData.Transactions[i].ExpenseTypeID == 19 || pReportData.Transactions[i].ExpenseTypeID == 17 || pReportData.Transactions[i].ExpenseTypeID == 18 || pReportData.Transactions[i].IsReFund)
                                            {
                                                TranAmount = (-1) * TranAmount;
                                                TaxAmt = (-1) * TaxAmt;

                                            }
                                        }
                                        

                                        // IsRefund is false for type 13 even when the row is a
                                        // refund. IsDepositPayment marks rows effective after
                                        // Balances.CloseDate. Tax and dates are the row's own, not
                                        // a TaxIDs pair.
                                        LineItemList.Add(new AccountingLineItem()
                                        {
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            GLDescription = pReportData.Transactions[i].GLDescription,
                                            Debtor = pReportData.Balances.Debtor,
                                            IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                            IsPayment = false,
                                            IsRefund = !(pReportData.Transactions[i].ExpenseTypeID == 13) && pReportData.Transactions[i].IsReFund,
                                            IsCreditNote = false,
                                            IsDepositPayment = pReportData.Transactions[i].EffectiveDate > pReportData.Balances.CloseDate,
                                            TransIds = tIDs,
                                            Amount = TranAmount,
                                            AmountExl = TranAmount - TaxAmt,
                                            TaxAmount = TaxAmt,
                                            TaxPerc = pReportData.Transactions[i].TaxPercentage,
                                            TaxID = pReportData.Transactions[i].TaxID,
                                            EffectiveDate = pReportData.Transactions[i].EffectiveDate,
                                            DateCreated = pReportData.Transactions[i].CreatedDate
                                        });
                                    }
                                }
                            }


                        }
                    }
                }

                // A fresh list for the deposit pass. In summary mode it stops a GL code from being
                // balanced twice.
                GLCodes = new List<string>();

                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                        {
                            // Takes any row with a payment type. Type 20 rows count only when
                            // linked to an invoice; unlinked ones are handled by the type-20
                            // passes near the end.
                            if (pReportData.Transactions[i].PaymentTypeID > 0)
                            {
                                if (pReportData.Transactions[i].PaymentTypeID != 20 || pReportData.Transactions[i].InvoiceID > 0)
                                {
                                    

                                    // Deposits are payments effective after Balances.CloseDate;
                                    // the next pass takes the rest. With identical gates
                                    // otherwise, each qualifying payment row falls into exactly
                                    // one of the two.
                                    if (pReportData.Transactions[i].EffectiveDate > pReportData.Balances.CloseDate)
                                    {

                                        // With PostPaymentsSummary off, the GL-code check is
                                        // bypassed and every row gets its own line. With it on,
                                        // each GL code gets one line.
                                        if (!GarletorCache.ActiveVenue.PostPaymentsSummary || !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                        {
                                            GLCodes.Add(pReportData.Transactions[i].GLCode);

                                            decimal TranAmount = 0;
                                            List<int> tIDs = new List<int>();

                                            if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                            {
                                                // This getBalances overload returns an amount and
                                                // IDs but no tax, so deposit lines carry no tax
                                                // split. It is given the GL code, CloseDate and
                                                // IsDeposit.
                                                getBalances(new BalanceStruct()
                                                {
                                                    Transactions = pReportData.Transactions,
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    IsDeposit = true,
                                                    ReconID = pReconID,
                                                    AccountingType = pAccountingType,
                                                    CloseDate = pReportData.Balances.CloseDate,
                                                    IsLevies = false
                                                }, out TranAmount, out tIDs);
                                            }
                                            else
                                            {
                                                // Without summaries, the row's own amount and ID are
                                                // used.
                                                TranAmount = pReportData.Transactions[i].Amount;
                                                tIDs.Add(pReportData.Transactions[i].TransactionID);
                                            }

                                            if (TranAmount != 0)
                                            {

                                                if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
                                                {
                                                    // Exports negate deposits, so 200 becomes -200.
                                                    // Close-and-post keeps the sign.
                                                    TranAmount *= (-1);
                                                }
                                                // Only Amount is set, so AmountExl, TaxAmount and
                                                // tax fields keep their defaults. IsPaymentMade
                                                // marks type 20 rows, which in this pass are always
                                                // invoiced ones.
                                                LineItemList.Add(new AccountingLineItem()
                                                {
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    GLDescription = pReportData.Transactions[i].GLDescription,
                                                    Debtor = pReportData.Balances.Debtor,
                                                    IsWriteOff = false,
                                                    IsRefund = false,
                                                    IsCreditNote = false,
                                                    TransIds = tIDs,
                                                    Amount = TranAmount,
                                                    IsDepositPayment = true,
                                                    IsPaymentMade = pReportData.Transactions[i].PaymentTypeID == 20,
                                                    IsPayment = true
                                                });
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                GLCodes = new List<string>();
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                        {
                            if (pReportData.Transactions[i].PaymentTypeID > 0)
                            {
                                if (pReportData.Transactions[i].PaymentTypeID != 20 || pReportData.Transactions[i].InvoiceID > 0)
                                {
                                    // Takes payments effective on or before the close date,
                                    // including the close date itself.
                                    if (!(pReportData.Transactions[i].EffectiveDate > pReportData.Balances.CloseDate))
                                    {
                                        // Same summary rule as the deposit pass: one line per GL
                                        // code in summary mode, otherwise one line per row.
                                        if (!GarletorCache.ActiveVenue.PostPaymentsSummary || !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                        {
                                            GLCodes.Add(pReportData.Transactions[i].GLCode);
                                            decimal TranAmount = 0;
                                            decimal TaxAmt = 0;
                                            List<int> tIDs = new List<int>();
                                            if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                            {
                                                // No tax pair is passed and AllTaxes is true, so
                                                // summary mode makes one call per GL code rather
                                                // than one per pair. PaymentsMade and Invoiced are
                                                // false.
                                                getPaymentBalances(new BalanceStruct()
                                                {
                                                    Transactions = pReportData.Transactions,
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    IsDeposit = false,
                                                    ReconID = pReconID,
                                                    AccountingType = pAccountingType,
                                                    CloseDate = pReportData.Balances.CloseDate,
                                                    PaymentsMade = false,
                                                    AllTaxes = true,
                                                    Invoiced = false,
                                                }, out TranAmount, out TaxAmt, out tIDs);
                                            }
                                            else
                                            {
                                                // Without summaries, the row supplies the amount,
                                                // tax and its single transaction ID.
                                                TranAmount = pReportData.Transactions[i].Amount;
                                                TaxAmt = pReportData.Transactions[i].TaxAmount;
                                                tIDs.Add(pReportData.Transactions[i].TransactionID);
                                            }

                                            if (TranAmount != 0)
                                            {
                                                if (pAccountingType != Enums.ReportAccountingType.CloseAndPost)
                                                {
                                                    // Exports negate only the amount. The line carries
                                                    // Amount alone, without AmountExl or TaxAmount.
                                                    TranAmount = (-1) * TranAmount;
                                                }

                                                LineItemList.Add(new AccountingLineItem()
                                                {
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    GLDescription = pReportData.Transactions[i].GLDescription,
                                                    Debtor = pReportData.Balances.Debtor,
                                                    IsWriteOff = false,
                                                    IsRefund = false,
                                                    IsCreditNote = false,
                                                    TransIds = tIDs,
                                                    Amount = TranAmount,
                                                    IsPaymentMade = pReportData.Transactions[i].PaymentTypeID == 20,
                                                    IsPayment = true
                                                });
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }


                // Type 20 payments with no invoice, skipped by the two passes above, are handled
                // here. Close-and-post and export each have their own branch, which differ in row
                // gating and sign.
                if (pAccountingType == Enums.ReportAccountingType.CloseAndPost)
                {
                    GLCodes = new List<string>();

                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            // Close-and-post applies no recon or reversal gate here, so every
                            // unlinked type 20 row is considered.
                            if (pReportData.Transactions[i].PaymentTypeID == 20 && pReportData.Transactions[i].InvoiceID <= 0)
                            {
                                if (!GarletorCache.ActiveVenue.PostPaymentsSummary || !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                {
                                    GLCodes.Add(pReportData.Transactions[i].GLCode);
                                    // In both modes the loop runs once per tax pair, so these
                                    // lines keep a tax breakdown.
                                    for (int j = 0; j < TaxIDs.Count; j++)
                                    {
                                        decimal TranAmount = 0;
                                        decimal TaxAmt = 0;
                                        List<int> tIDs = new List<int>();
                                        if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                        {
                                            // With PaymentsMade true, AllTaxes false and a Tax
                                            // pair supplied, there is one balance per GL code and
                                            // tax pair.
                                            getPaymentBalances(new BalanceStruct()
                                            {
                                                Transactions = pReportData.Transactions,
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                IsExpenseType = false,
                                                ExcludeOthers = true,
                                                ReconID = pReconID,
                                                AccountingType = pAccountingType,
                                                CloseDate = pReportData.Balances.CloseDate,
                                                Tax = TaxIDs[j],
                                                PaymentsMade = true,
                                                AllTaxes = false,
                                                Invoiced = false
                                            }, out TranAmount, out TaxAmt, out tIDs);
                                        }
                                        else
                                        {
                                            // Without summaries, only the tax pair equal to the
                                            // row's own (TaxID, TaxPercentage) continues. Since
                                            // every row's pair was collected into TaxIDs, exactly
                                            // one iteration matches; a row with (3, 15) is used
                                            // only on that entry.
                                            if (TaxIDs[j].Key != pReportData.Transactions[i].TaxID || TaxIDs[j].Value != pReportData.Transactions[i].TaxPercentage)
                                            {
                                                continue;
                                            }
                                            TranAmount = pReportData.Transactions[i].Amount;
                                            TaxAmt = pReportData.Transactions[i].TaxAmount;
                                            tIDs.Add(pReportData.Transactions[i].TransactionID);
                                        }

                                        if (TranAmount != 0)
                                        {


                                            // Close-and-post keeps the sign. Every line here is
                                            // flagged IsPaymentMade and IsPayment, with TaxPerc
                                            // from the pair.
                                            LineItemList.Add(new AccountingLineItem()
                                            {
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                GLDescription = pReportData.Transactions[i].GLDescription,
                                                Debtor = pReportData.Balances.Debtor,
                                                IsWriteOff = false,
                                                IsRefund = false,
                                                IsCreditNote = false,
                                                TransIds = tIDs,
                                                Amount = TranAmount,
                                                AmountExl = TranAmount - TaxAmt,
                                                TaxAmount = TaxAmt,
                                                TaxPerc = TaxIDs[j].Value,
                                                IsPaymentMade = true,
                                                IsPayment = true
                                            });
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // Payments able to match on Recon On
                    GLCodes = new List<string>();

                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            // Exports gate these rows on recon ID or reversal, like the other
                            // export passes.
                            if (pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                            {
                                if (pReportData.Transactions[i].PaymentTypeID == 20 && pReportData.Transactions[i].InvoiceID <= 0)
                                {
                                    if (!GarletorCache.ActiveVenue.PostPaymentsSummary || !GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                    {
                                        GLCodes.Add(pReportData.Transactions[i].GLCode);
                                        for (int j = 0; j < TaxIDs.Count; j++)
                                        {
                                            decimal TranAmount = 0;
                                            decimal TaxAmt = 0;
                                            List<int> tIDs = new List<int>();
                                            if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                            {
                                                getPaymentBalances(new BalanceStruct()
                                                {
                                                    Transactions = pReportData.Transactions,
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    IsExpenseType = false,
                                                    ExcludeOthers = true,
                                                    ReconID = pReconID,
                                                    AccountingType = pAccountingType,
                                                    CloseDate = pReportData.Balances.CloseDate,
                                                    Tax = TaxIDs[j],
                                                    PaymentsMade = true,
                                                    AllTaxes = false,
                                                    Invoiced = false
                                                }, out TranAmount, out TaxAmt, out tIDs);
                                            }
                                            else
                                            {
                                                // Same one-pair matching as the close-and-post
                                                // branch when summaries are off.
                                                if (TaxIDs[j].Key != pReportData.Transactions[i].TaxID || TaxIDs[j].Value != pReportData.Transactions[i].TaxPercentage)
                                                {
                                                    continue;
                                                }
                                                TranAmount = pReportData.Transactions[i].Amount;
                                                TaxAmt = pReportData.Transactions[i].TaxAmount;
                                                tIDs.Add(pReportData.Transactions[i].TransactionID);
                                            }

                                            if (TranAmount != 0)
                                            {

                                                // This branch only runs for exports, so amount and
                                                // tax are both always negated: 80 with tax 8 becomes
                                                // -80 and -8, and AmountExl -72.
                                                TranAmount = (-1) * TranAmount;
                                                TaxAmt = (-1) * TaxAmt;

                                                LineItemList.Add(new AccountingLineItem()
                                                {
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    GLDescription = pReportData.Transactions[i].GLDescription,
                                                    Debtor = pReportData.Balances.Debtor,
                                                    IsWriteOff = false,
                                                    IsRefund = false,
                                                    IsCreditNote = false,
                                                    TransIds = tIDs,
                                                    Amount = TranAmount,
                                                    AmountExl = TranAmount - TaxAmt,
                                                    TaxAmount = TaxAmt,
                                                    TaxPerc = TaxIDs[j].Value,
                                                    IsPaymentMade = true,
                                                    IsPayment = true
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }



                // The final pass runs only in close-and-post and collects the remaining expense
                // lines, including credit notes and refund-style payments.
                if (pAccountingType == Enums.ReportAccountingType.CloseAndPost)
                {
                    GLCodes = new List<string>();

                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            if (pAccountingType == Enums.ReportAccountingType.CloseAndPost || pReportData.Transactions[i].ReconID == pReconID || pReportData.Transactions[i].IsReversal)
                            {
                                // Takes expense rows not marked ExcludeFromOthers, other than type
                                // 13, which the single-row pass handled.
                                if (pReportData.Transactions[i].ExpenseTypeID > 0 && !pReportData.Transactions[i].ExcludeFromOthers && pReportData.Transactions[i].ExpenseTypeID != 13)
                                {
                                    // Non-refunds always pass. Refunds pass only when they are
                                    // credit notes, by type 24 or a GL code ending in " (Credit
                                    // Note)".
                                    if (!pReportData.Transactions[i].IsReFund || (pReportData.Transactions[i].ExpenseTypeID == 24 || pReportData.Transactions[i].GLCode.EndsWith(" (Credit Note)")))
                                    {
                                        if (!GLCodes.Contains(pReportData.Transactions[i].GLCode))
                                        {
                                            // Here payment types also include refunds and any type
                                            // that GarletorCache.IsRefund accepts.
                                            bool IsPayment = pReportData.Transactions[i].IsReFund || pReportData.Transactions[i].ExpenseTypeID == 17 || pReportData.Transactions[i].ExpenseTypeID == 19 || pReportData.Transactions[i].ExpenseTypeID == 18 || pReportData.Transactions[i].ExpenseTypeID == 18 || pReportData.Transactions[i].ExpenseTypeID == 6 || GarletorCache.IsRefund(pReportData.Transactions[i].ExpenseTypeID);
                                            // Non-payment codes, and any code in summary mode, are
                                            // claimed once. Payment rows outside summary mode
                                            // leave the code unclaimed, so each such row yields
                                            // its own line.
                                            if (!IsPayment || GarletorCache.ActiveVenue.PostPaymentsSummary)
                                            {
                                                GLCodes.Add(pReportData.Transactions[i].GLCode);
                                            }
                                            for (int j = 0; j < TaxIDs.Count; j++)
                                            {
                                                decimal TranAmount = 0;
                                                decimal TaxAmt = 0;
                                                List<int> tIDs = new List<int>();
                                                // Declared outside the branch so it stays in scope
                                                // for the getCreditNoteTransactions call below.
                                                BalanceStruct b = new BalanceStruct();
                                                if (!IsPayment || GarletorCache.ActiveVenue.PostPaymentsSummary)
                                                {
                                                    // ExcludeOthers is false here, unlike the earlier
                                                    // passes, and IsCreditNotes is false. No revenue
                                                    // bucket is set.
                                                    b = new BalanceStruct()
                                                    {
                                                        Transactions = pReportData.Transactions,
                                                        GLCode = pReportData.Transactions[i].GLCode,
                                                        IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                                        ExcludeOthers = false,
                                                        ReconID = pReconID,
                                                        AccountingType = pAccountingType,
                                                        Tax = TaxIDs[j],
                                                        IsCreditNotes = false
                                                    };
                                                    // Mapping is passed as false, so there is no
                                                    // revenue-bucket split.
                                                    getBalances(b, out TranAmount, out TaxAmt, out tIDs, false);
                                                }
                                                else
                                                {
                                                    // Outside summary mode, payment rows use only their
                                                    // own tax pair, as in the type-20 passes.
                                                    if (TaxIDs[j].Key != pReportData.Transactions[i].TaxID || TaxIDs[j].Value != pReportData.Transactions[i].TaxPercentage)
                                                    {
                                                        continue;
                                                    }
                                                    TranAmount = pReportData.Transactions[i].Amount;
                                                    TaxAmt = pReportData.Transactions[i].TaxAmount;
                                                    tIDs.Add(pReportData.Transactions[i].TransactionID);
                                                }
                                                if (TranAmount != 0)
                                                {

                                                    // IsCreditNote is true for type 24 or any GL code
                                                    // containing " (Credit Note)". IsAllocation is
                                                    // always false in this pass.
                                                    AccountingLineItem CreditNoteItem = new AccountingLineItem()
                                                    {
                                                        GLCode = pReportData.Transactions[i].GLCode,
                                                        GLDescription = pReportData.Transactions[i].GLDescription,
                                                        Debtor = pReportData.Balances.Debtor,
                                                        IsWriteOff = false,
                                                        IsRefund = pReportData.Transactions[i].IsReFund,
                                                        IsCreditNote = pReportData.Transactions[i].ExpenseTypeID == 24 || pReportData.Transactions[i].GLCode.Contains(" (Credit Note)"),
                                                        TransIds = new List<int>(),
                                                        Amount = TranAmount,
                                                        AmountExl = TranAmount - TaxAmt,
                                                        TaxAmount = TaxAmt,
                                                        TaxPerc = TaxIDs[j].Value,
                                                        ExpenseTypeID = pReportData.Transactions[i].ExpenseTypeID,
                                                        TaxID = TaxIDs[j].Key,
                                                        IsAllocation = false
                                                    };
                                                    // IsPayment uses the broader payment test from this
                                                    // pass, which includes refunds and any type
                                                    // GarletorCache.IsRefund accepts.
                                                    CreditNoteItem.IsPayment = IsPayment;
                                                    // The source of TransIds depends on the line's kind.
                                                    // Credit notes take IDs from
                                                    // getCreditNoteTransactions, even when also
                                                    // payments; other payments take the IDs from the
                                                    // balance or the row; everything else keeps an empty
                                                    // list.
                                                    if (CreditNoteItem.IsCreditNote)
                                                    {
                                                        CreditNoteItem.TransIds.AddRange(getCreditNoteTransactions(b, CreditNoteItem));
                                                    }
                                                    else if (CreditNoteItem.IsPayment)
                                                    {
                                                        CreditNoteItem.TransIds = tIDs;
                                                    }
                                                    // The item returned by adjustAmountNegative for this
                                                    // accounting type replaces the one built above, and
                                                    // that returned item is what gets stored.
                                                    CreditNoteItem = adjustAmountNegative(pAccountingType, CreditNoteItem);
                                                    LineItemList.Add(CreditNoteItem);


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
                // Logged at error level before leaving; the lines built so far are discarded with
                // the local list.
                Utils.WriteLog(ex, Utils.LogType.ERROR);
                // A bare throw rethrows the same exception with its original stack trace intact.
                throw;
            }

            // On success, the lines built are returned. The list is never null.
            return LineItemList;
        }
    }
}
