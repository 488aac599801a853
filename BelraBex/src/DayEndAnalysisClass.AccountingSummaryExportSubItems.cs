/*
 * Expands one summary row of an accounting export into its detail sub-rows and returns them as a
 * list. The parent row's tag and tax percentage decide which records qualify. For CloseAndPost,
 * GetCloseAndPostAccountingSummarySubItems loads the export data from the balances it is given and
 * passes it on; every other accounting type has AccountingSummaryExportPrintReportSubItems load
 * its own data. When the parent tag's GL code is not mSuppliersGLCode, transactions are filtered
 * and turned into invoice, payment, expense or charge rows. Otherwise GRV invoices become one row
 * per supplier. The getBalances and getGRVBalances overloads do the summing, and the deposit test
 * compares a transaction's effective date with the close date.
 */
using System;
using System.Collections.Generic;
using Base;
using System.Data.SqlTypes;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        /// <summary>
        /// Treats both the SQL Server minimum date and DateTime.MinValue as an unset date, so a
        /// ReturnedDate coming from either source reads as "not returned" in the sales-section
        /// filter below.
        /// </summary>
        private static bool isDateMinValue(DateTime pDate)
        {
            return pDate == SqlDateTime.MinValue.Value || pDate == DateTime.MinValue;
        }

        /// <summary>
        /// Packs the five balance arguments into one AccountingExportBalances, loads the recon's
        /// export data with them and delegates with CloseAndPost. For that type the loaded data is
        /// used as given and not fetched a second time.
        /// </summary>
        public static List<AccountingSummaryExportRow> GetCloseAndPostAccountingSummarySubItems(DayEndAnalysisClass.AccountingSummaryExportRow pItem, int pReconID, DateTime pCloseDate, decimal pClosingBalance, string pDebtor, decimal pOpeningBalance, DateTime pPrevCloseDate, DateTime pDateExported, bool pDisplayRevCentres)
        {
            AccountingExportBalances _Bal = new AccountingExportBalances();
            _Bal.CloseDate = pCloseDate;
            _Bal.ClosingBalance = pClosingBalance;
            _Bal.Debtor = pDebtor;
            _Bal.OpeningBalance = pOpeningBalance;
            _Bal.PrevCloseDate = pPrevCloseDate;

            AccountingExportStruct dt = SdlAccountingExports.GetAccountingExportData(pReconID, _Bal, pDateExported);

            Enums.ReportAccountingType _AccountingType = Enums.ReportAccountingType.CloseAndPost;

            return AccountingSummaryExportPrintReportSubItems(pItem, pReconID, _AccountingType, pDisplayRevCentres, dt);
        }

        /// <summary>
        /// Returns the sub-rows for pItem. The list is created before the try block, so the caller
        /// gets an empty list rather than null when nothing matches. If an exception occurs, it
        /// gets the rows built up to that point.
        /// </summary>
        public static List<AccountingSummaryExportRow> AccountingSummaryExportPrintReportSubItems(DayEndAnalysisClass.AccountingSummaryExportRow pItem, int pReconID, Enums.ReportAccountingType AccountingType, bool pDisplayRevCentres, AccountingExportStruct pReportData = new AccountingExportStruct())
        {
            // pReportData is read only for CloseAndPost. Every other type fetches its data from
            // SdlMonthEnds, so any data passed in for those types is ignored, and the default
            // empty struct is harmless.
            AccountingExportStruct reportdata = !(AccountingType == Enums.ReportAccountingType.CloseAndPost) ? SdlMonthEnds.GetAcountingSummaryData(AccountingType, pReconID) : pReportData;

            // Reassigned for each row from the transaction's ReservationID, so a folio from an
            // earlier row never carries over.
            string pFolio = string.Empty;

            var dt = new List<AccountingSummaryExportRow>();

            try
            {
                AccountingSummaryExportRow R;

                // The parent row's tag drives every filter below: GL code, section flags, deposit
                // and payment flags, tax rate and tax ID.
                var pTag = pItem.Tag;
                TagStruct tag;

                // _InvoicedInvoices holds the invoice IDs that already have a row, so an invoice
                // shared by several transactions produces at most one row. _Invoices holds the
                // distinct positive invoice IDs found in the data.
                var _InvoicedInvoices = new List<int>();
                var _Invoices = new List<int>();
                // Fetched from GarletorCache on the first deposit payment row and reused while it
                // is non-null.
                SdlVenueInfo _Venue = null;

                // The parent's tax percentage arrives as text. A blank or unparsable value leaves
                // the rate at 0 because the conversion error is swallowed; "15" becomes 15.
                double _Tax = 0;
                try { if (!string.IsNullOrEmpty(pItem.TaxPercentage)) _Tax = Convert.ToDouble(pItem.TaxPercentage); }
                catch { }

                // Pre-pass that fills _Invoices, and only for CloseAndPost. For example,
                // transactions with InvoiceIDs 7, 7, 0 and 9 give {7, 9}.
                if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                {
                    for (int a = 0; a < reportdata.Transactions.Count; a++)
                    {
                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost)
                        {
                            if (reportdata.Transactions[a].InvoiceID > 0 && !_Invoices.Contains(reportdata.Transactions[a].InvoiceID))
                            {
                                _Invoices.Add(reportdata.Transactions[a].InvoiceID);
                            }
                        }
                    }
                }

                // The suppliers GL code switches the output from transaction rows to per-supplier
                // GRV rows built from reportdata.GRVInvoices.
                if (pTag.GLCode != mSuppliersGLCode)
                {
                    if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                    {
                        for (int a = 0; a < reportdata.Transactions.Count; a++)
                        {
                            // && binds tighter than ||. CloseAndPost admits every transaction. For
                            // other types, a credit-note parent admits only transactions with
                            // CreditNoteID > 0. A non-credit-note parent admits transactions of
                            // this recon, or reversals, that carry no credit note.
                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost || pTag.IsCreditNote && reportdata.Transactions[a].CreditNoteID > 0 || !pTag.IsCreditNote && (reportdata.Transactions[a].ReconID == pReconID || reportdata.Transactions[a].IsReversal) && reportdata.Transactions[a].CreditNoteID <= 0)
                            {
                                // All clauses must hold: the GL code matches. Sales classification
                                // agrees unless the parent is a credit note or the transaction is
                                // returned. The revenue centre must match only for sales or
                                // expense sections with pDisplayRevCentres on. Sales sections need
                                // an unset ReturnedDate. Expense classification agrees. The
                                // deposit flag agrees for expense sections, and for CloseAndPost
                                // unless ExcludeOthers. The payment flag matches "PaymentTypeID >
                                // 0 or refund".
                                if (reportdata.Transactions[a].GLCode == pTag.GLCode
                                    && (pTag.IsCreditNote || reportdata.Transactions[a].IsReturned || pTag.IsSalesSection == isSales(reportdata.Transactions[a], pReconID, AccountingType))
                                    && ((!pTag.IsSalesSection && !pTag.IsExpenseSection) || !pDisplayRevCentres || reportdata.Transactions[a].PosRevenueID == pTag.PosRevenueID)
                                    && (isDateMinValue(reportdata.Transactions[a].ReturnedDate) || !pTag.IsSalesSection)
                                    && (pTag.IsExpenseSection == isExpense(reportdata.Transactions[a], AccountingType, pReconID))
                                    && (!pTag.IsExpenseSection || pTag.IsDeposit == isDeposit(reportdata.Transactions[a], reportdata.Balances.CloseDate))
                                    && (AccountingType != Enums.ReportAccountingType.CloseAndPost || pTag.ExcludeOthers || pTag.IsDeposit == isDeposit(reportdata.Transactions[a], reportdata.Balances.CloseDate))
                                    && (pTag.IsPayment == (reportdata.Transactions[a].PaymentTypeID > 0 || reportdata.Transactions[a].IsReFund)))
                                {
                                    // Tax-inclusive total and tax total of one invoice, filled by
                                    // getBalances.
                                    decimal _Bal, _TaxBal;

                                    // Under CloseAndPost, an invoiced transaction is collapsed
                                    // into one row per invoice. If the conditions inside fail or
                                    // the invoice already has a row, the transaction adds nothing
                                    // and does not fall through to the per-transaction branches.
                                    if (reportdata.Transactions[a].InvoiceID > 0 && AccountingType == Enums.ReportAccountingType.CloseAndPost)
                                    {
                                        // Payment-made parents never get invoice rows. Payment
                                        // parents also need their deposit status to agree, and an
                                        // invoice that already has a row is skipped.
                                        if (!pTag.IsPaymentMade && _Invoices != null && _Invoices.Count > 0
                                            && _Invoices.Contains(reportdata.Transactions[a].InvoiceID)
                                            && (!pTag.IsPayment || pTag.IsDeposit == isDeposit(reportdata.Transactions[a], reportdata.Balances.CloseDate))
                                            && !_InvoicedInvoices.Contains(reportdata.Transactions[a].InvoiceID))
                                        {
                                            // Recorded before the balance is summed, so an invoice
                                            // whose total is zero is still marked done and later
                                            // transactions of that invoice do not try again.
                                            _InvoicedInvoices.Add(reportdata.Transactions[a].InvoiceID);

                                            _Bal = 0;
                                            _TaxBal = 0;
                                            getBalances(reportdata.Transactions[a].GLCode, reportdata.Transactions[a].InvoiceID, pTag, new KeyValuePair<int, double>(pTag.TaxID, _Tax), reportdata, AccountingType, pReconID, out _Bal, out _TaxBal);

                                            // A zero invoice total produces no row.
                                            if (_Bal != decimal.Zero)
                                            {
                                                // The AdjustNegativeAmount flag of the transaction
                                                // that triggered this invoice flips the whole
                                                // invoice total, for example 345 to -345 and 45 to
                                                // -45.
                                                if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[a].AdjustNegativeAmount)
                                                {
                                                    _Bal = _Bal * decimal.MinusOne;
                                                    _TaxBal = _TaxBal * decimal.MinusOne;
                                                }

                                                R = new AccountingSummaryExportRow();
                                                // The two leading spaces indent the label under its
                                                // parent, followed by the invoice ID and the invoice
                                                // date in the current culture's short format.
                                                R.Debtor = "  " + reportdata.Transactions[a].InvoiceID.ToString() + " - " + reportdata.Transactions[a].InvoiceDate.ToShortDateString();

                                                tag = new TagStruct();

                                                tag.GLCode = pTag.GLCode;
                                                tag.InvoiceID = reportdata.Transactions[a].InvoiceID;

                                                // Payment flags are copied only when the triggering
                                                // transaction is a payment; otherwise they keep
                                                // their struct defaults.
                                                if (reportdata.Transactions[a].PaymentTypeID > 0)
                                                {
                                                    tag.IsPayment = true;
                                                    tag.IsDeposit = pTag.IsDeposit;
                                                    tag.IsPaymentMade = pTag.IsPaymentMade;
                                                    tag.IsInvoiced = pTag.IsInvoiced;
                                                }

                                                tag.ExcludeOthers = pTag.ExcludeOthers;
                                                tag.IsExpense = pTag.IsExpense;
                                                tag.TaxPercentage = _Tax;
                                                tag.TaxID = pTag.TaxID;

                                                R.Tag = tag;

                                                R.GLCode = reportdata.Transactions[a].GLCode.ToString();
                                                R.GLDescription = reportdata.Transactions[a].GLDescription.ToString();
                                                R.Folio = string.Empty;
                                                R.EffectiveDate = string.Empty;
                                                R.BankDate = string.Empty;
                                                R.CaptureDate = string.Empty;
                                                // The exclusive amount is derived as total minus
                                                // tax, for example 345 − 45 = 300.
                                                R.ExclTax = formatStringForDayEnd(_Bal - _TaxBal);
                                                R.Tax = formatStringForDayEnd(_TaxBal);
                                                R.InclTax = formatStringForDayEnd(_Bal);
                                                R.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(_Tax));

                                                // The row type is chosen in precedence order:
                                                // payment, then expense, then charge.
                                                if (reportdata.Transactions[a].PaymentTypeID > 0)
                                                {
                                                    R.TransTypeID = tranType.payments;
                                                }
                                                else if (reportdata.Transactions[a].ExpenseTypeID > 0)
                                                {
                                                    R.TransTypeID = tranType.expenses;
                                                }
                                                else
                                                {
                                                    R.TransTypeID = tranType.charges;
                                                }

                                                R.SubRowDropDownName = R.Tag.Description;

                                                dt.Add(R);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Per-transaction rows: payments go first, then expenses.
                                        // Any other transaction becomes a charge row only when its
                                        // tax rate and tax ID match the parent's tag.
                                        if (reportdata.Transactions[a].PaymentTypeID > 0)
                                        {
                                            // A payment counts as a deposit when its effective
                                            // date is after the close date. Its deposit status
                                            // must match the parent's.
                                            if (pTag.IsPayment && (pTag.IsDeposit == isDeposit(reportdata.Transactions[a], reportdata.Balances.CloseDate)))
                                            {
                                                // PaymentTypeID 20 divides the transactions between
                                                // parents. A payment-made parent keeps only type-20
                                                // transactions without an invoice, and any other
                                                // payment parent drops exactly those. Under
                                                // CloseAndPost, invoiced transactions already went
                                                // to the invoice branch.
                                                if (pTag.IsPaymentMade)
                                                {
                                                    if (reportdata.Transactions[a].InvoiceID > 0 || (reportdata.Transactions[a].PaymentTypeID != 20 && reportdata.Transactions[a].PaymentTypeID != 20))
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    if ((reportdata.Transactions[a].PaymentTypeID == 20 || reportdata.Transactions[a].PaymentTypeID == 20) && reportdata.Transactions[a].InvoiceID <= 0)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                // The raw amount is shown as a total credit with
                                                // blank tax columns. Only CloseAndPost with
                                                // AdjustNegativeAmount flips its sign.
                                                decimal _TranBal = reportdata.Transactions[a].Amount;

                                                if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[a].AdjustNegativeAmount)
                                                {
                                                    _TranBal = _TranBal * decimal.MinusOne;
                                                }

                                                pFolio = string.Empty;
                                                // The folio is the reservation ID as text when it is
                                                // positive, and blank otherwise.
                                                if (reportdata.Transactions[a].ReservationID > 0) pFolio = reportdata.Transactions[a].ReservationID.ToString();

                                                // Payment rows are labelled with the export
                                                // balances' debtor. Deposit parents use the active
                                                // venue's PastelDepositCode instead when that code
                                                // is non-empty.
                                                var _GLDebtor = reportdata.Balances.Debtor;

                                                if (pTag.IsDeposit)
                                                {
                                                    if (_Venue == null) _Venue = GarletorCache.ActiveVenue;

                                                    if (_Venue != null && !string.IsNullOrEmpty(_Venue.PastelDepositCode))
                                                    {
                                                        _GLDebtor = _Venue.PastelDepositCode;
                                                    }
                                                }

                                                R = new AccountingSummaryExportRow();

                                                R.Debtor = "  " + _GLDebtor;

                                                tag = new TagStruct();

                                                tag.GLCode = pTag.GLCode;
                                                tag.TransactionID = reportdata.Transactions[a].TransactionID;
                                                tag.ReservationID = reportdata.Transactions[a].ReservationID;
                                                tag.AccountID = reportdata.Transactions[a].AccountID;
                                                tag.IsPayment = true;
                                                // Recomputed from the transaction; it equals the
                                                // parent's deposit flag because the check above
                                                // already required that.
                                                tag.IsDeposit = isDeposit(reportdata.Transactions[a], reportdata.Balances.CloseDate);
                                                tag.IsPaymentMade = pTag.IsPaymentMade;
                                                tag.IsInvoiced = pTag.IsInvoiced;

                                                R.Tag = tag;

                                                R.GLCode = reportdata.Transactions[a].GLCode;
                                                R.GLDescription = reportdata.Transactions[a].Description;
                                                R.Folio = pFolio;
                                                R.EffectiveDate = reportdata.Transactions[a].EffectiveDate.ToShortDateString();
                                                R.BankDate = reportdata.Transactions[a].BankDate.ToShortDateString();
                                                R.CaptureDate = reportdata.Transactions[a].CreatedDate.ToShortDateString();
                                                R.ExclTax = string.Empty;
                                                R.Tax = string.Empty;
                                                R.InclTax = string.Empty;
                                                R.TaxPercentage = string.Empty;
                                                // Payment amounts go in TotalCredit only; the tax
                                                // split columns stay blank.
                                                R.TotalCredit = formatStringForDayEnd(_TranBal);

                                                R.TransTypeID = tranType.payments;
                                                R.SubRowDropDownName = R.Tag.Description;

                                                dt.Add(R);
                                            }
                                        }
                                        else if (reportdata.Transactions[a].ExpenseTypeID > 0)
                                        {
                                            // Under CloseAndPost, the transaction's
                                            // ExcludeFromOthers must equal the parent's
                                            // ExcludeOthers. Other types accept expenses
                                            // regardless.
                                            if (AccountingType != Enums.ReportAccountingType.CloseAndPost || pTag.ExcludeOthers == reportdata.Transactions[a].ExcludeFromOthers)
                                            {
                                                pFolio = string.Empty;
                                                if (reportdata.Transactions[a].ReservationID > 0) pFolio = reportdata.Transactions[a].ReservationID.ToString();
                                                // A parent without a tax percentage gets a plain row
                                                // carrying the full amount as TotalCredit. A parent
                                                // with a tax percentage takes only transactions
                                                // whose tax rate and tax ID both match its tag, and
                                                // those rows are split into exclusive, tax and
                                                // inclusive amounts.
                                                if (string.IsNullOrEmpty(pItem.TaxPercentage))
                                                {
                                                    decimal _TranBal = reportdata.Transactions[a].Amount;
                                                    // The sign rules are exclusive. CloseAndPost flips
                                                    // on AdjustNegativeAmount, while other types flip
                                                    // for credit-note parents, so a credit-note expense
                                                    // of 50 shows as -50.
                                                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[a].AdjustNegativeAmount)
                                                    {
                                                        _TranBal = _TranBal * decimal.MinusOne;
                                                    }
                                                    else if (pTag.IsCreditNote && AccountingType != Enums.ReportAccountingType.CloseAndPost)
                                                    {
                                                        _TranBal = _TranBal * decimal.MinusOne;
                                                    }

                                                    R = new AccountingSummaryExportRow();

                                                    R.Debtor = "  " + reportdata.Balances.Debtor;

                                                    tag = new TagStruct();

                                                    tag.GLCode = pTag.GLCode;
                                                    tag.TransactionID = reportdata.Transactions[a].TransactionID;
                                                    tag.ReservationID = reportdata.Transactions[a].ReservationID;
                                                    tag.AccountID = reportdata.Transactions[a].AccountID;
                                                    tag.ExcludeOthers = pTag.ExcludeOthers;
                                                    tag.IsExpense = pTag.IsExpense;
                                                    // The tag carries the transaction's own tax rate,
                                                    // whereas invoice rows carry the parent's parsed
                                                    // _Tax.
                                                    tag.TaxPercentage = reportdata.Transactions[a].TaxPercentage;

                                                    R.Tag = tag;

                                                    R.GLCode = reportdata.Transactions[a].GLCode;
                                                    R.GLDescription = reportdata.Transactions[a].Description;
                                                    R.Folio = pFolio;
                                                    R.EffectiveDate = reportdata.Transactions[a].EffectiveDate.ToShortDateString();
                                                    R.BankDate = string.Empty;
                                                    R.CaptureDate = reportdata.Transactions[a].CreatedDate.ToShortDateString();
                                                    R.ExclTax = string.Empty;
                                                    R.Tax = string.Empty;
                                                    R.TotalCredit = formatStringForDayEnd(_TranBal);

                                                    R.TransTypeID = tranType.expenses;
                                                    R.SubRowDropDownName = R.Tag.Description;

                                                    dt.Add(R);
                                                }
                                                else if (reportdata.Transactions[a].TaxPercentage == pTag.TaxPercentage && reportdata.Transactions[a].TaxID == pTag.TaxID)
                                                {
                                                    // Same sign rules as above, applied to both the
                                                    // amount and its tax so that the exclusive value
                                                    // keeps a consistent sign.
                                                    decimal _TranBal = reportdata.Transactions[a].Amount;
                                                    decimal _TranTaxBal = reportdata.Transactions[a].TaxAmount;
                                                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[a].AdjustNegativeAmount)
                                                    {
                                                        _TranBal = _TranBal * decimal.MinusOne;
                                                        _TranTaxBal = _TranTaxBal * decimal.MinusOne;
                                                    }
                                                    else if (pTag.IsCreditNote && AccountingType != Enums.ReportAccountingType.CloseAndPost)
                                                    {
                                                        _TranBal = _TranBal * decimal.MinusOne;
                                                        _TranTaxBal = _TranTaxBal * decimal.MinusOne;
                                                    }

                                                    R = new AccountingSummaryExportRow();

                                                    R.Debtor = "  " + reportdata.Balances.Debtor;

                                                    tag = new TagStruct();

                                                    tag.GLCode = pTag.GLCode;
                                                    tag.TransactionID = reportdata.Transactions[a].TransactionID;
                                                    tag.ReservationID = reportdata.Transactions[a].ReservationID;
                                                    tag.AccountID = reportdata.Transactions[a].AccountID;
                                                    tag.TaxPercentage = reportdata.Transactions[a].TaxPercentage;
                                                    tag.TaxID = reportdata.Transactions[a].TaxID;

                                                    R.Tag = tag;

                                                    R.GLCode = reportdata.Transactions[a].GLCode;
                                                    R.GLDescription = reportdata.Transactions[a].Description;
                                                    R.Folio = pFolio;
                                                    R.EffectiveDate = reportdata.Transactions[a].EffectiveDate.ToShortDateString();
                                                    R.BankDate = string.Empty;
                                                    R.CaptureDate = reportdata.Transactions[a].CreatedDate.ToShortDateString();
                                                    // Amount is taken as tax-inclusive, so Amount 115
                                                    // with TaxAmount 15 shows 100 exclusive.
                                                    R.ExclTax = formatStringForDayEnd(_TranBal - _TranTaxBal);
                                                    R.Tax = formatStringForDayEnd(_TranTaxBal);
                                                    R.InclTax = formatStringForDayEnd(_TranBal);
                                                    R.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(reportdata.Transactions[a].TaxPercentage));
                                                    R.TransTypeID = tranType.expenses;

                                                    R.SubRowDropDownName = R.Tag.Description;

                                                    dt.Add(R);
                                                }
                                            }
                                        }
                                        else if (reportdata.Transactions[a].TaxPercentage == pTag.TaxPercentage && reportdata.Transactions[a].TaxID == pTag.TaxID)
                                        {
                                            // Charge rows reach here only when the transaction's
                                            // tax rate and tax ID equal the parent's tag.
                                            // Otherwise the transaction is dropped.
                                            pFolio = string.Empty;
                                            if (reportdata.Transactions[a].ReservationID > 0) pFolio = reportdata.Transactions[a].ReservationID.ToString();

                                            decimal _TranBal = reportdata.Transactions[a].Amount;
                                            decimal _TranTaxBal = reportdata.Transactions[a].TaxAmount;

                                            // The same sign handling as the expense rows:
                                            // AdjustNegativeAmount under CloseAndPost, or a
                                            // credit-note parent under other types.
                                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost && reportdata.Transactions[a].AdjustNegativeAmount)
                                            {
                                                _TranBal = _TranBal * decimal.MinusOne;
                                                _TranTaxBal = _TranTaxBal * decimal.MinusOne;
                                            }
                                            else if (pTag.IsCreditNote && AccountingType != Enums.ReportAccountingType.CloseAndPost)
                                            {
                                                _TranBal = _TranBal * decimal.MinusOne;
                                                _TranTaxBal = _TranTaxBal * decimal.MinusOne;
                                            }

                                            R = new AccountingSummaryExportRow();

                                            R.Debtor = "  " + reportdata.Balances.Debtor;

                                            tag = new TagStruct();

                                            tag.GLCode = pTag.GLCode;
                                            tag.TransactionID = reportdata.Transactions[a].TransactionID;
                                            tag.ReservationID = reportdata.Transactions[a].ReservationID;
                                            tag.AccountID = reportdata.Transactions[a].AccountID;
                                            tag.TaxPercentage = reportdata.Transactions[a].TaxPercentage;
                                            tag.TaxID = reportdata.Transactions[a].TaxID;

                                            R.Tag = tag;

                                            R.GLCode = reportdata.Transactions[a].GLCode;
                                            R.GLDescription = reportdata.Transactions[a].Description;
                                            R.Folio = pFolio;
                                            R.EffectiveDate = reportdata.Transactions[a].EffectiveDate.ToShortDateString();
                                            R.BankDate = string.Empty;
                                            R.CaptureDate = reportdata.Transactions[a].CreatedDate.ToShortDateString();
                                            // For example, Amount 230 and TaxAmount 30 give
                                            // ExclTax 200, Tax 30 and InclTax 230.
                                            R.ExclTax = formatStringForDayEnd(_TranBal - _TranTaxBal);
                                            R.Tax = formatStringForDayEnd(_TranTaxBal);
                                            R.InclTax = formatStringForDayEnd(_TranBal);
                                            R.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(reportdata.Transactions[a].TaxPercentage));
                                            R.TransTypeID = tranType.charges;

                                            R.SubRowDropDownName = R.Tag.Description;

                                            dt.Add(R);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Supplier names that already have a row. Each supplier appears once, and its
                    // total covers all of its GRV invoices because the balance helpers filter by
                    // name.
                    List<string> _draw = new List<string>();

                    if (reportdata.GRVInvoices != null && reportdata.GRVInvoices.Count > 0)
                    {
                        for (int a = 0; a < reportdata.GRVInvoices.Count; a++)
                        {
                            if (!_draw.Contains(reportdata.GRVInvoices[a].SupplierName))
                            {
                                _draw.Add(reportdata.GRVInvoices[a].SupplierName);

                                decimal _D, _T;
                                _D = 0;
                                _T = 0;

                                // The parent's label text picks the sum, and the first match wins.
                                // "General Expenses" selects general-expense product lines.
                                // "C.O.S." selects the other lines, zero-rated exclusive when the
                                // label contains "EXCL" in any case, otherwise taxed lines
                                // inclusive. "Delivery Fee" and "Discount" select invoice-header
                                // amounts. Any other label leaves the total at zero and produces
                                // no row.
                                if (pItem.Debtor.Contains("General Expenses"))
                                {
                                    // This overload takes reportdata last and sums detail lines.
                                    // The delivery-fee and discount calls below put reportdata
                                    // before the outs, which selects the header-level overload.
                                    getGRVBalances(true, false, reportdata.GRVInvoices[a].SupplierName, out _D, out _T, reportdata);
                                }
                                else if (pItem.Debtor.Contains("C.O.S."))
                                {
                                    getGRVBalances(false, pItem.Debtor.ToUpper().Contains("EXCL"), reportdata.GRVInvoices[a].SupplierName, out _D, out _T, reportdata);
                                }
                                else if (pItem.Debtor.Contains("Delivery Fee"))
                                {
                                    getGRVBalances(true, false, reportdata.GRVInvoices[a].SupplierName, reportdata, out _D, out _T);
                                }
                                else if (pItem.Debtor.Contains("Discount"))
                                {
                                    getGRVBalances(false, true, reportdata.GRVInvoices[a].SupplierName, reportdata, out _D, out _T);
                                }

                                // Only suppliers with a nonzero total get a row. The total goes in
                                // TotalCredit and the tax in the Tax column.
                                if (_D != decimal.Zero)
                                {
                                    R = new AccountingSummaryExportRow();

                                    R.Debtor = string.Empty;

                                    tag = new TagStruct();

                                    tag.GLCode = mSuppliersGLCode;
                                    tag.SupplierName = reportdata.GRVInvoices[a].SupplierName;
                                    // The tag keeps the supplier name and the parent's label
                                    // alongside the suppliers GL code.
                                    tag.Parent = pItem.Debtor;

                                    R.Tag = tag;

                                    R.GLCode = string.Empty;
                                    R.GLDescription = reportdata.GRVInvoices[a].SupplierName;
                                    R.Folio = string.Empty;
                                    R.EffectiveDate = string.Empty;
                                    R.BankDate = string.Empty;
                                    R.CaptureDate = string.Empty;
                                    R.ExclTax = string.Empty;
                                    R.Tax = formatStringForDayEnd(_T);
                                    R.InclTax = string.Empty;
                                    R.TaxPercentage = string.Empty;
                                    R.TotalCredit = formatStringForDayEnd(_D);
                                    R.SubRowDropDownName = R.Tag.Description;

                                    dt.Add(R);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller receives the rows added before
                // the failure.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
            }

            return dt;
        }

        /// <summary>
        /// The comparison is strict: a transaction effective on the close date itself is not a
        /// deposit.
        /// </summary>
        private static bool isDeposit(AccountingTransStruct pTran, DateTime pCloseDate)
        {
            return pCloseDate < pTran.EffectiveDate;
        }

        /// <summary>
        /// Sums Amount and TaxAmount for one GL code, invoice ID and tax percentage. Deposit status
        /// must match only when pIsPayment is set, and ExcludeFromOthers must equal pExludeOthers
        /// only when pIsExpenseType is set. An exception is logged, and the outs keep whatever was
        /// summed before it.
        /// </summary>
        private static void getBalances(string pSelectedGLCode, int pInvoiceID, bool pIsPayment, bool pIsDeposit, double pTax, out decimal balance, out decimal taxBalance, bool pIsExpenseType, bool pExludeOthers, AccountingExportStruct reportData)
        {
            balance = decimal.Zero;
            taxBalance = decimal.Zero;

            try
            {
                if (reportData.Transactions != null && reportData.Transactions.Count > 0)
                {
                    for (int a = 0; a < reportData.Transactions.Count; a++)
                    {
                        // Non-payment callers skip the deposit test entirely.
                        if (!pIsPayment || pIsDeposit == isDeposit(reportData.Transactions[a], reportData.Balances.CloseDate))
                        {
                            if (pSelectedGLCode == reportData.Transactions[a].GLCode && pInvoiceID == reportData.Transactions[a].InvoiceID && pTax == reportData.Transactions[a].TaxPercentage)
                            {
                                // The two ExcludeFromOthers alternatives together amount to
                                // requiring that the flag equals pExludeOthers.
                                if (!pIsExpenseType || (pExludeOthers && reportData.Transactions[a].ExcludeFromOthers) || (!pExludeOthers && !reportData.Transactions[a].ExcludeFromOthers))
                                {
                                    balance = balance + reportData.Transactions[a].Amount;
                                    taxBalance = taxBalance + reportData.Transactions[a].TaxAmount;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
            }
        }

        /// <summary>
        /// Used by the invoice rows above. For types other than CloseAndPost, only transactions of
        /// this recon or reversals count. The GL code, the invoice and both parts of pTax must
        /// match. Payment parents also filter by deposit status and PaymentTypeID 20, and expense
        /// parents require matching ExcludeFromOthers.
        /// </summary>
        private static void getBalances(string pSelectedGLCode, int pInvoiceID, TagStruct pTag, KeyValuePair<int, double> pTax, AccountingExportStruct ReportData, Enums.ReportAccountingType AccountingType, int pReconID, out decimal balance, out decimal taxBalance)
        {
            balance = decimal.Zero;
            taxBalance = decimal.Zero;

            try
            {
                if (ReportData.Transactions != null && ReportData.Transactions.Count > 0)
                {
                    for (int a = 0; a < ReportData.Transactions.Count; a++)
                    {
                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost || ReportData.Transactions[a].ReconID == pReconID || ReportData.Transactions[a].IsReversal)
                        {
                            // pTax pairs the tax ID (Key) with the rate (Value). The invoice
                            // caller passes the parent's TaxID and parsed _Tax, so lines at
                            // another rate or tax ID are left out.
                            if (pSelectedGLCode == ReportData.Transactions[a].GLCode && pInvoiceID == ReportData.Transactions[a].InvoiceID && pTax.Value == ReportData.Transactions[a].TaxPercentage && pTax.Key == ReportData.Transactions[a].TaxID)
                            {
                                if (pTag.IsPayment)
                                {
                                    if (pTag.IsDeposit != isDeposit(ReportData.Transactions[a], ReportData.Balances.CloseDate)) continue;

                                    // Under CloseAndPost, a payment-made parent drops invoiced
                                    // type-20 payments, and other payment parents drop uninvoiced
                                    // ones.
                                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost)
                                    {
                                        if (pTag.IsPaymentMade)
                                        {
                                            if (ReportData.Transactions[a].PaymentTypeID == 20 && ReportData.Transactions[a].InvoiceID > 0) continue;
                                        }
                                        else
                                        {
                                            if (ReportData.Transactions[a].PaymentTypeID == 20 && ReportData.Transactions[a].InvoiceID <= 0) continue;
                                        }
                                    }
                                }

                                if (!pTag.IsExpense || pTag.ExcludeOthers == ReportData.Transactions[a].ExcludeFromOthers)
                                {
                                    balance = balance + ReportData.Transactions[a].Amount;
                                    taxBalance = taxBalance + ReportData.Transactions[a].TaxAmount;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
            }
        }

        /// <summary>
        /// Sums non-payment transactions of this recon, or reversals, for one GL code and tax rate.
        /// pIsExpenseType selects expense or non-expense transactions by ExpenseTypeID.
        /// Non-negative amounts also accumulate in pCR and negative amounts in pDR, so amounts 100
        /// and -30 give a balance of 70, pCR 100 and pDR -30.
        /// </summary>
        private static void getBalances(string pSelectedGLCode, double pTax, out decimal balance, out decimal taxBalance, bool pIsExpenseType, bool pExludeOthers, out decimal pCR, out decimal pDR, AccountingExportStruct reportdata, int pReconID)
        {
            pCR = decimal.Zero;
            pDR = decimal.Zero;
            balance = decimal.Zero;
            taxBalance = decimal.Zero;

            try
            {
                if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                {
                    for (int a = 0; a < reportdata.Transactions.Count; a++)
                    {
                        if (reportdata.Transactions[a].ReconID == pReconID || reportdata.Transactions[a].IsReversal)
                        {
                            if (reportdata.Transactions[a].PaymentTypeID <= 0 && pSelectedGLCode == reportdata.Transactions[a].GLCode && pTax == reportdata.Transactions[a].TaxPercentage)
                            {
                                if ((pIsExpenseType && reportdata.Transactions[a].ExpenseTypeID > 0) || (!pIsExpenseType && reportdata.Transactions[a].ExpenseTypeID <= 0))
                                {
                                    balance = balance + reportdata.Transactions[a].Amount;
                                    taxBalance = taxBalance + reportdata.Transactions[a].TaxAmount;

                                    if (reportdata.Transactions[a].Amount >= decimal.Zero)
                                    {
                                        pCR = pCR + reportdata.Transactions[a].Amount;
                                    }
                                    else
                                    {
                                        pDR = pDR + reportdata.Transactions[a].Amount;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
            }
        }

        /// <summary>
        /// Sums every transaction in the list without filtering and splits the amounts by sign as
        /// the overload above does. A null or empty list leaves all four outs at zero.
        /// </summary>
        private static void getBalances(List<Structs.AccountingTransStruct> pTrans, out decimal balance, out decimal taxBalance, out decimal pCR, out decimal pDR)
        {
            pCR = decimal.Zero;
            pDR = decimal.Zero;
            balance = decimal.Zero;
            taxBalance = decimal.Zero;

            if (pTrans != null && pTrans.Count > 0)
            {
                for (int a = 0; a < pTrans.Count; a++)
                {
                    balance = balance + pTrans[a].Amount;
                    taxBalance = taxBalance + pTrans[a].TaxAmount;

                    if (pTrans[a].Amount >= decimal.Zero)
                    {
                        pCR = pCR + pTrans[a].Amount;
                    }
                    else
                    {
                        pDR = pDR + pTrans[a].Amount;
                    }
                }
            }
        }

        /// <summary>
        /// Sums GRV invoice header amounts for one supplier, or for all suppliers when the name is
        /// null or empty. pDeliveryFee takes precedence over pDiscount, and when both are false the
        /// invoice Amount is summed. An exception is logged, and the outs keep the partial totals.
        /// </summary>
        private static void getGRVBalances(bool pDeliveryFee, bool pDiscount, string pSupplierName, AccountingExportStruct reportdata, out decimal pBalance, out decimal pTaxBalance)
        {
            // The chained assignment zeroes both outs before any summing.
            pTaxBalance = pBalance = decimal.Zero;

            try
            {
                if (reportdata.GRVInvoices != null && reportdata.GRVInvoices.Count > 0)
                {
                    for (int a = 0; a < reportdata.GRVInvoices.Count; a++)
                    {
                        if (string.IsNullOrEmpty(pSupplierName) || pSupplierName == reportdata.GRVInvoices[a].SupplierName)
                        {
                            if (pDeliveryFee)
                            {
                                pBalance = pBalance + reportdata.GRVInvoices[a].DeliveryFee;
                                pTaxBalance = pTaxBalance + reportdata.GRVInvoices[a].DeliveryFeeTax;
                            }
                            else if (pDiscount)
                            {
                                pBalance = pBalance + reportdata.GRVInvoices[a].Discount;
                                // Discount tax is added only for invoices flagged DiscountIncTax,
                                // computed with GarletorCache.CalcTax from the discount and the
                                // invoice's TaxPerc. Other discounts add no tax.
                                if (reportdata.GRVInvoices[a].DiscountIncTax)
                                {
                                    pTaxBalance = pTaxBalance + GarletorCache.CalcTax(reportdata.GRVInvoices[a].Discount, reportdata.GRVInvoices[a].TaxPerc);
                                }
                            }
                            else
                            {
                                pBalance = pBalance + reportdata.GRVInvoices[a].Amount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
            }
        }

        /// <summary>
        /// Sums GRV detail lines for one supplier, or for all suppliers when the name is blank, and
        /// splits them by whether the product is a general expense. The outs are zeroed first and
        /// keep their partial totals if an exception is caught.
        /// </summary>
        private static void getGRVBalances(bool pGeneralExpense, bool pExclTax, string pSupplierName, out decimal pBalance, out decimal pTaxBalance, AccountingExportStruct reportdata)
        {
            decimal _Bal = 0;
            decimal _TaxBal;

            pBalance = 0;
            pTaxBalance = 0;

            try
            {
                if (reportdata.GRVInvoices != null && reportdata.GRVInvoices.Count > 0)
                {
                    for (int a = 0; a < reportdata.GRVInvoices.Count; a++)
                    {
                        if (string.IsNullOrEmpty(pSupplierName) || pSupplierName == reportdata.GRVInvoices[a].SupplierName)
                        {
                            for (int b = 0; b < reportdata.GRVInvoices[a].Details.Count; b++)
                            {
                                // The exclusive line value is the unit price times net units plus
                                // the discount; UnitPrice 10, received 3, returned 1 and Discount
                                // 0 give 20.
                                _Bal = (reportdata.GRVInvoices[a].Details[b].UnitPrice * (reportdata.GRVInvoices[a].Details[b].UnitsReceived - reportdata.GRVInvoices[a].Details[b].UnitsReturned)) + reportdata.GRVInvoices[a].Details[b].Discount;
                                // Despite its name, _TaxBal holds the line value scaled by the
                                // line's tax factor, that is the inclusive value. Its excess over
                                // _Bal is what accumulates as tax.
                                _TaxBal = _Bal * Convert.ToDecimal((100 + reportdata.GRVInvoices[a].Details[b].TaxPercentage) / 100);
                                bool _isGeneralExpense = GarletorCache.IsGeneralExpense(reportdata.GRVInvoices[a].Details[b].ProductID);

                                // General-expense products count only for the general-expense
                                // total, always inclusive, and pExclTax is ignored for them. Other
                                // products count only when pGeneralExpense is false. With
                                // pExclTax, only zero-rated lines are added, at their exclusive
                                // value and with no tax. Without it, only taxed lines are added,
                                // inclusive and with their tax.
                                if (pGeneralExpense && _isGeneralExpense)
                                {
                                    pBalance = pBalance + _TaxBal;
                                    pTaxBalance = pTaxBalance + (_TaxBal - _Bal);
                                }
                                else if (!pGeneralExpense && !_isGeneralExpense)
                                {
                                    if (pExclTax)
                                    {
                                        if (reportdata.GRVInvoices[a].Details[b].TaxPercentage == 0)
                                        {
                                            pBalance = pBalance + _Bal;
                                        }
                                    }
                                    else
                                    {
                                        if (reportdata.GRVInvoices[a].Details[b].TaxPercentage != 0)
                                        {
                                            pBalance = pBalance + _TaxBal;
                                            pTaxBalance = pTaxBalance + (_TaxBal - _Bal);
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
                // The error is logged and swallowed, so the caller uses whatever totals were
                // reached.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
            }
        }
    }
}
