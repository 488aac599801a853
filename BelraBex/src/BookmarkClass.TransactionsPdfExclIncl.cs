/*
 * Builds, as one HTML string, the transaction table for a PDF statement: a charges section, then
 * expenses followed by payments, a balance row and, when the venue enables it, a summary block
 * with levies, tax, sub-total, payments and a final balance. Before any row is written, the method
 * sets instance state that later steps read: mPDFLayout, mResCurrencyInfo for the foreign-currency
 * column, and the mShowLocalRates and mShowForeignRates switches. Each section walks pTrans on its
 * own, picks rows by a positive product, expense-type or payment-type ID, and keeps running
 * decimal totals that the later summary rows combine. Rows that carry figures emit cells to match
 * the header: five columns in the local-rates layout and four without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraBex {
    public partial class BookmarkClass {
        /// <summary>
        /// Returns a complete table element. pHTMLDocType decides where the exchange rate comes
        /// from and is passed to mayShowPackageDetails. pTrans may be null: both transaction
        /// sections are then skipped, every total stays 0, and the balance rows still print 0. pRes
        /// may be null: the currency lookup then uses -1, both price exclusions count as false, and
        /// the package check gets -1 IDs.
        /// </summary>
        private string getTransactionsPdfExclIncl(Enums.HTMLDocType pHTMLDocType,
            List<SdhTransaction.sTransDispInfo> pTrans,SdhReservation pRes) {
            // mPDFLayout holds 2 while the table is being built and is set back to 0 just before
            // the return. Nothing here restores it if a call in between throws, so after an
            // exception the field keeps 2.
            mPDFLayout = 2;

            // Every header and total cell below uses this one value for both the cell background
            // and the span text colour, so changing it changes both together.
            var l_Background = "##000000";

            // The exchange info is fetched only when the venue has foreign currency on. Every
            // place in this method that shows a foreign figure, the currency code header included,
            // checks the same flag first, so mResCurrencyInfo is read only after this call has set
            // it.
            if (mActiveVenue.ActivateForeignCurrency)
            {
                switch (pHTMLDocType)
                {
                    // Debit, Credit and QuickQuote fall through together and pass -1, so their
                    // rate is not tied to a reservation. Every other document type passes the
                    // reservation's ID, or -1 when pRes is null.
                    case Enums.HTMLDocType.Debit:
                    case Enums.HTMLDocType.Credit:
                    case Enums.HTMLDocType.QuickQuote:
                        mResCurrencyInfo = ApplyExchangeRate.GetExchangeCurrencyInfo(-1);
                        break;
                    default:
                        mResCurrencyInfo = ApplyExchangeRate.GetExchangeCurrencyInfo(pRes?.ReservationID ?? -1);
                        break;
                }
            }

            foreach (SdhTransaction.sTransDispInfo T in pTrans ?? new List<SdhTransaction.sTransDispInfo>()) {
                if (T.mLevies != 0)
                    break;
            }

            foreach (SdhTransaction.sTransDispInfo T in pTrans ?? new List<SdhTransaction.sTransDispInfo>()) {
                if (T.mTax != 0)
                    break;
            }

            // Local prices are hidden only when foreign currency is on and the reservation asks to
            // leave local prices out. For example, with foreign currency off the result is always
            // true, whatever pRes says, and with no reservation the result is true as well.
            this.mShowLocalRates = !mActiveVenue.ActivateForeignCurrency || !(pRes?.ExcludeLocalPricePDF ?? false);
            // This switch alone does not add a column. Each foreign cell below also needs
            // mActiveVenue.ActivateForeignCurrency, so with foreign currency off the column stays
            // at zero width even when this is true.
            this.mShowForeignRates = !(pRes?.ExcludeForeignPricePDF ?? false);

            String str = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/  width:100%\">";

            str += "<tbody>";
            str += "<tr>";

            // The local layout has Date, Description, Price(Excl) and Price (Incl) at 12/40/20/20
            // percent. The other layout drops the two price columns, widens Description to 60
            // percent and adds an 18 percent blank column. Data rows below fill the same slots in
            // the same order, so the two branches must change together.
            if (mShowLocalRates)
            {
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + l_Background + "\">Date</span></th>";
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:40%\"><span style=\"color:" + l_Background + "\">Description</span></th>";
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:20%\"><span style=\"color:" + l_Background + "\">Price(Excl)</span></th>";
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:20%\"><span style=\"color:" + l_Background + "\">Price (Incl)</span></th>";
            }
            else
            {
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + l_Background + "\">Date</span></th>";
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:60%\"><span style=\"color:" + l_Background + "\">Description</span></th>";
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:18%\"><span style=\"color:" + l_Background + "\">&nbsp</span></th>";
            }
            // With foreign prices shown, the last header shows the currency code for
            // mResCurrencyInfo.CurrencyNumber. Otherwise a zero-width empty header keeps the
            // column count equal, which is why every row below still adds an empty last cell in
            // that case.
            if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
            {
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:20%\"><span style=\"color:" + l_Background + "\">" + SdlCache.CurrencyCodes.GetCode(mResCurrencyInfo.CurrencyNumber) + "</span></th>";

            }
            else
            {
                str += "<th style=\"background-color:" + l_Background + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:0%\"><span style=\"color:" + l_Background + "\"></span></th>";

            }
            str += "</tr>";

            decimal l_AmtChrgs = 0;     //Charges To Date
            decimal l_LvyChrgs = 0;     // LEVIES
            decimal l_TaxChrgs = 0;     // VAT
            decimal l_ChrgsTotal = 0;   // Total

            decimal l_AmtPyts = 0;      // Expenses and Payments excl VAT
            decimal l_TaxPyts = 0;      // Levies VAT
            decimal l_PytsTotal = 0;    // Expenses and Payments Total
            decimal l_PackageValue = 0; // Expenses Total

            decimal l_TotAmt = 0;       // Grand Total
            decimal l_TotTax = 0;       // Expenses VAT

            decimal l_SubAmt = 0;       // Expenses excl VAT
            decimal l_SubTax = 0;       // Expenses VAT
            decimal l_SubBal = 0;       // Balance

            decimal l_SubAmtPy = 0;     // SubTotal Of Payments
            decimal l_SubRevPy = 0;     //  SubTotal of payments VAT
            decimal l_SubBalPy = 0;     // SubTotal of Payment Total

            decimal l_SubTaxPckg = 0;   // VAT Total
            decimal l_SubBalPckg = 0;   // Sub-Total

            // Adds up (mAmount - mTax) over expense rows only, like l_SubAmt. It is kept apart
            // because the summary prints it as Expenses Excl and adds it into the package
            // sub-total.
            decimal l_ShowExpensesExcl = 0;
            // Adds up each charge row's levies net of their levy tax. Its value decides later
            // whether the levy rows' totals must also go into the sub-total.
            decimal l_OutOfPkgPy = 0;

            // Set when at least one charge row is printed. It gates the charges sub-total and the
            // spacer row after the charges section.
            bool l_ShowAfterCharge = false;
            bool l_ShowAfterPayment = false;

            // True only when an invoice setup exists and its ConfPackagesSummariseBy is negative.
            // Together with the next flag, this sends package transactions down the per-line
            // description path instead of the rate-name package details path.
            bool l_ExcludeSummarisePackage = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0;
            bool l_ExcludeInvoiceSummarisePackages = !mActiveVenue.InvoiceSummarisePackages;

            #region Charges Section
            // A null pTrans skips the whole charges section, the empty row in the else branch
            // included, so the table goes straight from the header to the balance row.
            if (pTrans != null)
            {
                // Caches one package's month rates across charge rows. It starts empty, so the
                // first package row always loads.
                SdhMonthRates chargeMonthRates = new SdhMonthRates();
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    // Any transaction with a positive product ID is a charge row. The expense and
                    // payment loops test other IDs, so one transaction that has more than one of
                    // these IDs set is listed in each matching section.
                    if (T.mProductID > 0)
                    {
                        str += "<tr>";
                        str += getTableData(T.mDateEffectiveShort, true, "left", 1);
                        String descr = "";
                        // The first branch runs when the transaction has a negative package ID or
                        // the venue does not summarise packages. In that branch, only a positive
                        // package ID leads to a month-rate lookup, and package IDs of 0 or below
                        // print the plain description. The else branch runs for positive or zero
                        // package IDs on summarising venues and uses the rate name's package
                        // details instead.
                        if (T.mPackageID < 0 || l_ExcludeInvoiceSummarisePackages || l_ExcludeSummarisePackage)
                        {
                            if (T.mPackageID > 0)
                            {
                                var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                // The rates are reloaded only when nothing is loaded yet or the
                                // first loaded rate belongs to another rate name. The cache key is
                                // the package ID alone: a later row with the same package in
                                // another month reuses the rates loaded for the first row's month
                                // and year.
                                if (chargeMonthRates.mRateVals == null || chargeMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                    chargeMonthRates.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

                                String l_Package = "";

                                // In charges, package text is looked up only for package IDs above
                                // 1, and only when mayShowPackageDetails allows it for this
                                // document type. A package ID of exactly 1 therefore prints the
                                // plain description.
                                if (T.mPackageID > 1 && mayShowPackageDetails(pHTMLDocType))
                                {
                                    // Non-accommodation products match a rate by exact product ID.
                                    // Accommodation matches by product type, so every room of the
                                    // same type shares the first matching rate's invoice
                                    // description.
                                    if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                    {
                                        l_Package = chargeMonthRates.mRateVals
                                                        .FirstOrDefault(p => p.mProductID == T.mProductID)
                                                        .mInvoiceDescription;
                                    }
                                    else
                                    {
                                        l_Package = chargeMonthRates.mRateVals
                                                        .FirstOrDefault(p => p.mProductTypeID == transProductTypeID)
                                                        .mInvoiceDescription;
                                    }
                                }
                                // When package text was found, the transaction description is
                                // printed in bold followed by a line break and the package text.
                                // When it is empty or null, only the description is printed.
                                if (!String.IsNullOrEmpty(l_Package))
                                {
                                    descr += "<b>" + T.mDescription + "</b><br>";
                                    descr += l_Package;
                                }
                                else
                                    descr += T.mDescription;
                            }
                            else
                                descr += T.mDescription;


                        }
                        else
                        {
                            // Searches the cached rate names for the first one that has this row's
                            // rate name ID, is a package and has non-empty details. When no match
                            // is found, or mayShowPackageDetails says no, or the cache is null,
                            // the string stays empty and the plain description is used.
                            String l_PackageDetails = "";
                            if (mayShowPackageDetails(pHTMLDocType)
                                && SdlCache.RateNames != null)
                            {
                                foreach (var lTransRateName in SdlCache.RateNames)
                                {
                                    if (lTransRateName.RateNameID == T.mRateNameID
                                        && lTransRateName.IsPackage
                                        && !string.IsNullOrEmpty(lTransRateName.PackageDetails))
                                    {
                                        l_PackageDetails = lTransRateName.PackageDetails;
                                        break;
                                    }
                                }
                            }


                            if (l_PackageDetails.Length > 0)
                            {
                                descr += "<b>" + T.mDescription + "</b><br>";
                                descr += l_PackageDetails;
                            }
                            else
                                descr += T.mDescription;
                        }


                        // Charge cells: Excl is amount minus tax and Incl is amount plus levies.
                        // For example, with mAmount 115, mTax 15 and mLevies 5, the row shows
                        // 100.00 and 120.00. This implies mAmount already includes tax but not
                        // levies.
                        if (mShowLocalRates)
                        {
                            str += getTableData(descr, true, "left", 1);
                            str += getTableData(SdlCache.FormatToCurrencyString(T.mAmount - T.mTax), true, "right", 1);
                            str += getTableData(SdlCache.FormatToCurrencyString(T.mAmount + T.mLevies), true, "right", 1);
                        }
                        else
                        {
                            str += getTableData(descr, true, "left", 1);
                            // Without local prices the description is followed by the 18 percent
                            // blank column, matching the second header layout.
                            str += getTableData("&nbsp;", false, "left", 1);
                        }
                        // The foreign figure converts the Incl amount (amount plus levies, 120 in
                        // the example above), not the Excl amount.
                        if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                            str += getTableData(getExchangeValue((T.mAmount + T.mLevies), false), true, "right", 1);
                        else
                            str += getTableData("", false, "right", 1);

                        // Running charge totals. With the example row and mLevyTaxes 0.65,
                        // l_AmtChrgs grows by 100, l_TaxChrgs by 15.65 (tax plus levy tax) and
                        // l_ChrgsTotal by 120.
                        l_AmtChrgs = (l_AmtChrgs + T.mAmount - T.mTax);
                        l_TaxChrgs = (l_TaxChrgs + T.mTax + T.mLevyTaxes);
                        l_ChrgsTotal = (l_ChrgsTotal + T.mAmount + T.mLevies);

                       // With the same row this adds 5 - 0.65 = 4.35, the levy amount without its
                       // tax.
                       l_OutOfPkgPy = (l_OutOfPkgPy + T.mLevies - T.mLevyTaxes);

                        l_ShowAfterCharge = true;
                        str += "</tr>";
                    }
                }

                // The charges sub-total row has one blank cell, the label, Excl and Incl totals,
                // then the foreign total: five cells, matching the local layout. Without local
                // prices a two-column blank and the label keep four cells.
                if (l_ShowAfterCharge && mActiveVenue.ShowSubTotals)
                {
                    str += "<tr>";
                    if (mShowLocalRates)
                    {
                        str += "<th colspan=\"1\" style=\"background-color:" + l_Background + "\"></th>";
                        str += "<th style=\"text-align:right; background-color:" + l_Background + "\">Sub-Total</th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_AmtChrgs) + "</span></th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_ChrgsTotal) + "</span></th>";
                    }
                    else
                    {
                        str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                        str += "<th style=\"text-align:right; background-color:" + l_Background + "\">Sub-Total</th>";
                    }
                    if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                    {
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_ChrgsTotal, false) + "</span></th>";
                    }
                    else
                        str += "<th style=\"background-color:" + l_Background + "\"></th>";

                    str += "</tr>";
                }
                else
                {
                    // When there are no charge rows or the venue hides sub-totals, an empty row is
                    // written in place of the sub-total row.
                    str += "<tr>";
                    str += "</tr>";
                }
            }
            // The spacer row appears only when at least one charge row was printed, separating
            // charges from expenses and payments.
            if (l_ShowAfterCharge)
            {
                str += "<tr>";
                str += getTableData("&nbsp;", false, "left", 5);
                str += "</tr>";
            }
            #endregion

            #region Payments Calculation

            if (pTrans != null)
            {
                // One month-rate cache serves both the expense loop and the payment loop, so a
                // package loaded for an expense row is reused by a payment row with the same
                // package ID.
                SdhMonthRates monthRates = new SdhMonthRates();
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    // Expense rows are transactions with a positive expense type ID. They are all
                    // written before any payment row because payments have their own loop below.
                    if (T.mExpenseTypeID > 0)
                    {
                        str += "<tr>";

                        if (T.mExpenseTypeID > 0)
                        {
                            // Expense rows are dated by the effective date, like charges.
                            str += getTableData(T.mDateEffectiveShort, true, "left", 1);
                        }
                        String description = "";

                        // The package branching is the same as for charges, with two differences:
                        // package text needs mLevyID of 0 or below, and any positive package ID
                        // qualifies, not only IDs above 1.
                        if (T.mPackageID < 0
                            || l_ExcludeInvoiceSummarisePackages
                            || l_ExcludeSummarisePackage)
                        {
                            if (T.mPackageID > 0)
                            {
                                var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                if (monthRates.mRateVals == null || monthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                    monthRates.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

                                String l_Package = "";

                                // Levy transactions (positive mLevyID) never get package text
                                // here, so they always show their plain description.
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                {
                                    if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                    {
                                        l_Package = monthRates.mRateVals
                                                        .FirstOrDefault(p => p.mProductID == T.mProductID)
                                                        .mInvoiceDescription;
                                    }
                                    else
                                    {
                                        l_Package = monthRates.mRateVals
                                                        .FirstOrDefault(p => p.mProductTypeID == transProductTypeID)
                                                        .mInvoiceDescription;
                                    }

                                }
                                if (!String.IsNullOrEmpty(l_Package))
                                {
                                    description += "<b>" + T.mDescription + "</b><br>";
                                    description += l_Package;
                                }
                                else
                                    description += T.mDescription;
                            }
                            else
                                description += T.mDescription;
                        }
                        else
                        {
                            // The rate-name lookup also requires mLevyID of 0 or below, so levy
                            // lines skip package details in this branch too.
                            String l_PackageDetails = "";
                            if (mayShowPackageDetails(pHTMLDocType)
                                && T.mLevyID <= 0
                                && SdlCache.RateNames != null)
                            {
                                foreach (var lTransRateName in SdlCache.RateNames)
                                {
                                    if (lTransRateName.RateNameID == T.mRateNameID
                                        && lTransRateName.IsPackage
                                        && !string.IsNullOrEmpty(lTransRateName.PackageDetails))
                                    {
                                        l_PackageDetails = lTransRateName.PackageDetails;
                                        break;
                                    }
                                }
                            }


                            if (l_PackageDetails.Length > 0)
                            {
                                description += "<b>" + T.mDescription + "</b><br>";
                                description += l_PackageDetails;
                            }
                            else
                                description += T.mDescription;
                        }
                        // For expenses the Incl column is mAmount as stored, with no levies added.
                        // For example, mAmount 46.50 and mTax 6.50 show 40.00 and 46.50.
                        if (mShowLocalRates)
                        {
                            str += getTableData(description, true, "left", 1);
                            str += getTableData(SdlCache.FormatToCurrencyString(T.mAmount - T.mTax), true, "right", 1);
                            str += getTableData(SdlCache.FormatToCurrencyString(T.mAmount), true, "right", 1);
                        }
                        else
                        {
                            str += getTableData(description, true, "left", 1);
                            str += getTableData("&nbsp;", false, "left", 1);
                        }
                        // The foreign cell converts the same mAmount that the Incl column shows.
                        if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                            str += getTableData(getExchangeValue(T.mAmount, false), true, "right", 1);
                        else
                            str += getTableData("", false, "right", 1);

                        // With the example expense, l_SubAmt and l_ShowExpensesExcl each grow by
                        // 40, l_SubTax by 6.50 and l_PackageValue by 46.50.
                        l_SubAmt = l_SubAmt + (T.mAmount - T.mTax);
                        l_SubTax = l_SubTax + T.mTax;
                        l_PackageValue = l_PackageValue + T.mAmount;

                        l_ShowExpensesExcl = l_ShowExpensesExcl + (T.mAmount - T.mTax);

                        l_ShowAfterPayment = true;
                        str += "</tr>";
                    }
                }


                // The second pass over pTrans puts every payment after every expense, whatever
                // their order in the list.
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    // Payment rows are transactions with a positive payment type ID.
                    if (T.mPaymentTypeID > 0)
                    {
                        str += "<tr>";
                        if (T.mPaymentTypeID > 0)
                        {
                            // Payment rows are dated by the bank date, not the effective date used
                            // everywhere else.
                            str += getTableData(T.mBankDateShort, true, "left", 1);
                        }
                        else
                        {
                            str += getTableData(T.mDateEffectiveShort, true, "left", 1);
                        }

                        String descr = "";
                        // Same package branching as the expense loop, with the same levy
                        // exclusion.
                        if (T.mPackageID < 0
                            || l_ExcludeInvoiceSummarisePackages
                            || l_ExcludeSummarisePackage)
                        {
                            if (T.mPackageID > 0)
                            {
                                // This lookup shares monthRates with the expense loop, so it
                                // reloads only when the package ID differs from the first loaded
                                // rate's rate name ID.
                                int transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                if (monthRates.mRateVals == null || monthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                    monthRates.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

                                String l_Package = "";

                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                {
                                    if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                    {
                                        l_Package = monthRates.mRateVals
                                                        .FirstOrDefault(p => p.mProductID == T.mProductID)
                                                        .mInvoiceDescription;
                                    }
                                    else
                                    {
                                        l_Package = monthRates.mRateVals
                                                        .FirstOrDefault(p => p.mProductTypeID == transProductTypeID)
                                                        .mInvoiceDescription;
                                    }
                                }
                                if (!String.IsNullOrEmpty(l_Package))
                                {
                                    descr += "<b>" + T.mDescription + "</b><br>";
                                    descr += l_Package;
                                }
                                else
                                    descr += T.mDescription;
                            }
                            else
                                descr += T.mDescription;
                        }
                        else
                        {
                            String l_PackageDetails = "";
                            if (mayShowPackageDetails(pHTMLDocType)
                                && T.mLevyID <= 0
                                && SdlCache.RateNames != null)
                            {
                                foreach (var lTransRateName in SdlCache.RateNames)
                                {
                                    if (lTransRateName.RateNameID == T.mRateNameID
                                        && lTransRateName.IsPackage
                                        && !string.IsNullOrEmpty(lTransRateName.PackageDetails))
                                    {
                                        l_PackageDetails = lTransRateName.PackageDetails;
                                        break;
                                    }
                                }
                            }


                            if (l_PackageDetails.Length > 0)
                            {
                                descr += "<b>" + T.mDescription + "</b><br>";
                                descr += l_PackageDetails;
                            }
                            else
                                descr += T.mDescription;
                        }
                        // Payment cells follow the expense pattern: Excl is amount minus tax and
                        // Incl is mAmount as stored.
                        if (mShowLocalRates)
                        {
                            str += getTableData(descr, true, "left", 1);
                            str += getTableData(SdlCache.FormatToCurrencyString(T.mAmount - T.mTax), true, "right", 1);
                            str += getTableData(SdlCache.FormatToCurrencyString(T.mAmount), true, "right", 1);
                        }
                        else
                        {
                            str += getTableData(descr, true, "left", 1);
                            str += getTableData("&nbsp;", false, "left", 1);
                        }
                        if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                            str += getTableData(getExchangeValue(T.mAmount, false), true, "right", 1);
                        else
                            str += getTableData("", false, "right", 1);

                        // Payment totals are kept apart from expense totals. l_SubBalPy later
                        // becomes the Payments row of the summary.
                        l_SubAmtPy = l_SubAmtPy + (T.mAmount - T.mTax);
                        l_SubRevPy = l_SubRevPy + T.mTax;
                        l_SubBalPy = l_SubBalPy + T.mAmount;

                        l_ShowAfterPayment = true;
                        str += "</tr>";
                    }
                }


                // The expenses-and-payments sub-total merges both groups. For example, expenses
                // excl 40 and payments excl 30 give l_AmtPyts 70, and totals of 46.50 and 30 give
                // l_PytsTotal 76.50. Only expense tax goes into l_TotTax.
                l_AmtPyts = (l_SubAmt + l_SubAmtPy);
                l_TotTax = l_SubTax;
                l_PytsTotal = (l_SubBalPy + l_PackageValue);

                // Same cell layout as the charges sub-total: five cells with local prices, four
                // without.
                if (l_ShowAfterPayment && mActiveVenue.ShowSubTotals)
                {
                    str += "<tr>";
                    if (mShowLocalRates)
                    {
                        str += "<th colspan=\"1\" style=\"background-color:" + l_Background + "\"></th>";
                        str += "<th colspan=\"1\" style=\"font-style: bold; text-align:right; background-color:" + l_Background + "\">Sub-Total</th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_AmtPyts) + "</span></th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_PytsTotal) + "</span></th>";
                    }
                    else
                    {
                        str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                        str += "<th style=\"font-style: bold; text-align:right; background-color:" + l_Background + "\">Sub-Total</th>";
                    }


                    if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                    {
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_PytsTotal, false) + "</span></th>";
                    }
                    else
                        str += "<th style=\"background-color:" + l_Background + "\"></th>";
                    str += "</tr>";
                }
                else
                {
                    str += "<tr>";
                    str += "</tr>";
                }
            }

            #endregion

            #region Balance Section
            // A plain sum, so the sign stored in each transaction's amount carries straight
            // through. For example, charges 120 plus l_PytsTotal 76.50 gives a balance of 196.50.
            // When pTrans is null, this row still prints 0.
            l_TotAmt = l_ChrgsTotal + l_PytsTotal;
            // This balance row is written whatever ShowSummary says. The summary block below adds
            // a second, itemised balance.
            str += "<tr>";
            if (mShowLocalRates)
            {
                str += "<th colspan=\"2\" style=\"border-top:solid; background-color:" + l_Background + "\"></th>";
                str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + l_Background + "\">Balance</span></th>";
                str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_TotAmt) + "</span></th>";
            }
            else
            {
                str += "<th colspan=\"2\" style=\"border-top:solid; background-color:" + l_Background + "\"></th>";
                str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + l_Background + "\">Balance</span></th>";
            }
            if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
            {
                str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_TotAmt, false) + "</span></th>";
            }
            else
                str += "<th style=\"background-color:" + l_Background + "\"></th>";

            str += "</tr>";

            // Everything from here to the end of the block, including levies, tax, sub-total,
            // payments and balance, appears only when the venue's ShowSummary is on.
            if (mActiveVenue.ShowSummary) {
                str += "<tr>";
                if (mShowLocalRates)
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">Sales Excl</span></th>";
                    // Sales Excl is the charges Excl total, l_AmtChrgs, so it leaves out tax and
                    // levies.
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_AmtChrgs) + "</span></th>";
                }
                else
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">Sales Excl</span></th>";
                }
                if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                {
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_AmtChrgs, false) + "</span></th>";
                }
                else
                    str += "<th style=\"background-color:" + l_Background + "\"></th>";
                str += "</tr>";
                // Expenses Excl prints l_ShowExpensesExcl. In the local layout the label spans two
                // columns after a one-column blank, which still gives five cells with the foreign
                // cell.
                str += "<tr>";
                if (mShowLocalRates)
                {
                    str += "<th colspan=\"1\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">Expenses Excl</span></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_ShowExpensesExcl) + "</span></th>";
                }
                else
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">Expenses Excl</span></th>";
                }
                if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                {
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_ShowExpensesExcl, false) + "</span></th>";
                }
                else
                    str += "<th style=\"background-color:" + l_Background + "\"></th>";
                str += "</tr>";


                #region Levies

                // With a null pTrans no levy rows are written, and the levy totals used below stay
                // 0.
                if (pTrans != null)
                {
                    // levies gets one entry per distinct levy ID found in the inner transactions,
                    // holding that levy's net amount and tax across the whole pTrans.
                    List<Levy> levies = new List<Levy>();
                    List<Levy> invoiceSummaryLevies = new List<Levy>();
                    List<int> l_DistinctLevyList = new List<int>();
                    // Levies are found by walking each display row's mTransacts, not the display
                    // rows' own levy fields.
                    foreach (SdhTransaction.sTransDispInfo T in pTrans)
                    {
                        foreach (SdhTransaction t in T.mTransacts)
                        {
                            // l_DistinctLevyList makes sure each levy ID is summed only once, the
                            // first time it is seen. Inner transactions with LevyID 0 or below are
                            // ignored.
                            if (t.LevyID > 0 && !l_DistinctLevyList.Contains(t.LevyID))
                            {
                                Levy l = new Levy();
                                l.LevyID = t.LevyID;
                                l_DistinctLevyList.Add(t.LevyID);
                                // A full rescan adds every matching inner transaction. For
                                // example, two entries for one levy with Amount 10 and 5 and Tax1
                                // 1.30 and 0.65 give Amount 15 - 1.95 = 13.05 and LevyTax 1.95.
                                foreach (SdhTransaction.sTransDispInfo T1 in pTrans)
                                {
                                    foreach (SdhTransaction t1 in T1.mTransacts)
                                    {
                                        if (t1.LevyID == t.LevyID)
                                        {
                                            l.Amount = l.Amount + t1.Amount;
                                            l.Amount = l.Amount - t1.Tax1;
                                            l.LevyTax = l.LevyTax + t1.Tax1;
                                        }
                                    }
                                }
                                // A levy whose net amount is 0 or negative is left out of the
                                // list, so it gets no row and adds nothing to the levy totals.
                                if (l.Amount > 0)
                                    levies.Add(l);
                            }
                        }
                    }
                    List<Levy> l_mergedlevylist = new List<Levy>();
                    if (levies.Count > 0 && invoiceSummaryLevies.Count > 0)
                    {
                        var matchingLevyIDs = invoiceSummaryLevies.Where(p => levies.Any(p2 => p2.LevyID == p.LevyID));


                        var leftOutLevies = invoiceSummaryLevies.Where(p => levies.All(p2 => p2.LevyID != p.LevyID));
                        var leftOutLevies2 = levies.Where(p => invoiceSummaryLevies.All(p2 => p2.LevyID != p.LevyID));

                        if (leftOutLevies != null)
                            l_mergedlevylist.AddRange(leftOutLevies);
                        if (leftOutLevies2 != null)
                            l_mergedlevylist.AddRange(leftOutLevies2);

                        foreach (var item in levies)
                        {
                            Levy l = new Levy();

                            foreach (var matchingLevy in matchingLevyIDs)
                            {
                                if (item.LevyID == matchingLevy.LevyID)
                                {
                                    l.LevyID = item.LevyID;
                                    l.Amount = matchingLevy.Amount + item.Amount;
                                    l.LevyTax = matchingLevy.LevyTax + item.LevyTax;
                                }

                            }

                            if (l.Amount > 0)
                                l_mergedlevylist.Add(l);
                        }

                        foreach (var item in l_mergedlevylist)
                        {
                            str += "<tr style=\"font-weight: bold;\">";
                            if (mShowLocalRates)
                            {
                                str += getTableData("&nbsp;", false, "right", 1);
                                str += getTableData2(SdhLevies.GetLevyName(item.LevyID), false, "right", 2);
                                decimal l_TaxAmount = item.LevyTax;
                                getTableData(l_TaxAmount.ToString(""), false, "right", 1);
                                str += getTableData(SdlCache.FormatToCurrencyString(item.Amount), true, "right", 1);
                            }
                            else
                            {
                                str += getTableData2("&nbsp;", false, "right", 2);
                                str += getTableData(SdhLevies.GetLevyName(item.LevyID), false, "right", 1);
                                decimal l_TaxAmount = item.LevyTax;
                                getTableData(l_TaxAmount.ToString(""), false, "right", 1);
                            }
                            if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                            {
                                str += getTableData(getExchangeValue(item.Amount, false), true, "right", 1);
                            }
                            else
                                str += getTableData("", false, "right", 1);
                            l_LvyChrgs += item.Amount;
                            l_TaxPyts += item.LevyTax;
                            l_ShowAfterCharge = true;
                            str += "</tr>";
                        }


                    }
                    else if (levies.Count > 0)
                    {
                        // Each levy row, in the local layout, is a blank cell, the levy name over
                        // two columns and the net amount, then the foreign cell. Without local
                        // prices it is a two-column blank, the name, and the foreign cell. The
                        // layouts have five and four cells.
                        foreach (var item in levies)
                        {
                            str += "<tr style=\"font-weight: bold;\">";
                            if (mShowLocalRates)
                            {
                                str += getTableData("&nbsp;", false, "right", 1);
                                str += getTableData2(SdhLevies.GetLevyName(item.LevyID), false, "right", 2);
                                decimal l_TaxAmount = item.LevyTax;
                                getTableData(l_TaxAmount.ToString(""), false, "right", 1);
                                str += getTableData(SdlCache.FormatToCurrencyString(item.Amount), true, "right", 1);
                            }
                            else
                            {
                                str += getTableData2("&nbsp;", false, "right", 2);
                                str += getTableData(SdhLevies.GetLevyName(item.LevyID), false, "right", 1);
                                decimal l_TaxAmount = item.LevyTax;
                                getTableData(l_TaxAmount.ToString(""), false, "right", 1);
                            }
                            if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                            {
                                str += getTableData(getExchangeValue(item.Amount, false), true, "right", 1);
                            }
                            else
                                str += getTableData("", false, "right", 1);
                            // The levy rows' net amounts and taxes add up here. They reach the
                            // sub-total only through the check below.
                            l_LvyChrgs += item.Amount;
                            l_TaxPyts += item.LevyTax;
                            l_ShowAfterCharge = true;
                            str += "</tr>";
                        }
                    }
                    else if (invoiceSummaryLevies.Count > 0)
                    {
                        foreach (var item in invoiceSummaryLevies)
                        {
                            str += "<tr style=\"font-weight: bold;\">";
                            if (mShowLocalRates)
                            {
                                str += getTableData("&nbsp;", false, "right", 1);
                                str += getTableData2(SdhLevies.GetLevyName(item.LevyID), false, "right", 2);
                                decimal l_TaxAmount = item.LevyTax;
                                getTableData(l_TaxAmount.ToString(""), false, "right", 1);
                                str += getTableData(SdlCache.FormatToCurrencyString(item.Amount), true, "right", 1);
                            }
                            else
                            {
                                str += getTableData2("&nbsp;", false, "right", 2);
                                str += getTableData(SdhLevies.GetLevyName(item.LevyID), false, "right", 1);
                                decimal l_TaxAmount = item.LevyTax;
                                getTableData(l_TaxAmount.ToString(""), false, "right", 1);
                            }
                            if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                            {
                                str += getTableData(getExchangeValue(item.Amount, false), true, "right", 1);
                            }
                            else
                                str += getTableData("", false, "right", 1);
                            l_LvyChrgs += item.Amount;
                            l_TaxPyts += item.LevyTax;
                            l_ShowAfterCharge = true;
                            str += "</tr>";
                        }
                    }
                }

                #endregion

                // Both stay 0 unless the levy rows' totals must be added separately to the tax and
                // sub-total figures.
                decimal l_ExclTaxTot = 0;
                decimal l_ExclTotalPckg = 0;

                // The rate name together with the custom rate decides whether the reservation is
                // on a package. Without a reservation it is not.
                int l_RateNameID = pRes?.RateNameID ?? -1;
                int l_CustomRateID = pRes?.CustomRateID ?? -1;
                // A reservation counts as on a package only as decided by SdhRateNames.IsPackage
                // for these two IDs. With no reservation both IDs are -1.
                bool l_IsPackage = SdhRateNames.IsPackage(l_RateNameID, l_CustomRateID);
                // Levies count as inside the package only when the venue summarises packages and
                // does not leave levies out of them. This reads SdlCache.ActiveVenue, not
                // mActiveVenue.
                bool l_LevyInPackage = SdlCache.ActiveVenue.InvoiceSummarisePackages && !SdlCache.ActiveVenue.InvoiceExclLevyFromPackage;

                // The levy rows' totals are added only when levies are not inside a package and
                // l_OutOfPkgPy is 0. A non-zero l_OutOfPkgPy means charge lines already carried
                // levies, so adding the levy rows would count them twice. For example, with 4.35
                // from charge lines, both extras stay 0.
                if (!l_LevyInPackage || !l_IsPackage)
                {
                    if (l_OutOfPkgPy == 0)
                    {
                        l_ExclTaxTot = l_LvyChrgs;
                        l_ExclTotalPckg = l_TaxPyts;
                    }
                }

                // With the example values — charge tax 16.30, expense tax 7.50, and no
                // extra levy tax — the tax row shows 23.80.
                l_SubTaxPckg = (l_TaxChrgs + l_TotTax + l_ExclTotalPckg);
                // For example, charges excl 100, expenses excl 40, out-of-package levies 4.35 and
                // tax 22.15, with no extra levy total, give a sub-total of 166.50.
                l_SubBalPckg = (l_AmtChrgs + l_ShowExpensesExcl + l_OutOfPkgPy + l_SubTaxPckg + l_ExclTaxTot);
                // The final balance is the sub-total plus l_SubBalPy. For example, 166.50 with
                // payments of 30 gives 196.50.
                l_SubBal = (l_SubBalPckg + l_SubBalPy);

                // The tax row is written only when the combined tax is above 0. Zero or negative
                // tax gives an empty row instead. The label comes from SdlCache.GetDefaultTaxName.
                if (l_SubTaxPckg > 0)
                {
                    str += "<tr>";
                    if (mShowLocalRates)
                    {
                        str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.GetDefaultTaxName() + "</span></th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_SubTaxPckg) + "</span></th>";
                    }
                    else
                    {
                        str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + SdlCache.GetDefaultTaxName() + "</span></th>";
                    }
                    if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                    {
                        str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_SubTaxPckg, false) + "</span></th>";
                    }
                    else
                        str += "<th style=\"background-color:" + l_Background + "\"></th>";
                    str += "</tr>";
                }
                else
                {
                    str += "<tr>";
                    str += "</tr>";
                }

                // SUB TOTAL
                str += "<tr>";
                // The sub-total row shows l_SubBalPckg, which includes tax and levies. It is not
                // the Excl sub-totals shown earlier in the table.
                if (mShowLocalRates)
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + l_Background + "\">Sub-Total </ span ></ th > ";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_SubBalPckg) + "</span></th>";
                }
                else
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + l_Background + "\">Sub-Total </ span ></ th > ";
                }
                if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                {
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_SubBalPckg, false) + "</span></th>";
                }
                else
                    str += "<th style=\"background-color:" + l_Background + "\"></th>";
                str += "</tr>";


                // Payments shows l_SubBalPy only. Expenses are already inside the sub-total above,
                // so they are not repeated here.
                str += "<tr>";
                if (mShowLocalRates)
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">Payments</ span ></ th > ";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_SubBalPy) + "</span></th>";
                }
                else
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">Payments</ span ></ th > ";
                }
                if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                {
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_SubBalPy, false) + "</span></th>";
                }
                else
                    str += "<th style=\"background-color:" + l_Background + "\"></th>";
                str += "</tr>";

                // This balance is l_SubBal, built from the itemised parts. It can differ from the
                // first balance row, which is a plain sum of the charge and payment section
                // totals.
                str += "<tr>";
                if (mShowLocalRates)
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">Balance</span></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">" + SdlCache.FormatToCurrencyString(l_SubBal) + "</span></th>";
                }
                else
                {
                    str += "<th colspan=\"2\" style=\"background-color:" + l_Background + "\"></th>";
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">Balance</span></th>";
                }
                if (mActiveVenue.ActivateForeignCurrency && this.mShowForeignRates)
                {
                    str += "<th style=\"background-color:" + l_Background + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + l_Background + "\">" + getExchangeValue(l_SubBal, false) + "</span></th>";
                }
                else
                    str += "<th style=\"background-color:" + l_Background + "\"></th>";
                str += "</tr>";
            }

            #endregion
            // The table is closed whether or not any section produced rows, so an empty pTrans
            // still gives a valid table with a header and a zero balance.
            str += "</tbody>";
            str += "</table>";

            // Reset here so that code running after this build sees 0, not the 2 set at the start.
            mPDFLayout = 0;

            return str;
        }

    }
}
