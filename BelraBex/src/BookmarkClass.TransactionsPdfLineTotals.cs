/*
 * Builds the HTML table of transaction lines, sub-totals and summary figures for a PDF document of
 * the given type, and returns it as one string. The header is built first from the venue's
 * foreign-currency setting and the reservation's price exclusions. The transaction list is then
 * walked three times: product rows as sales, then expense rows, then payment rows, each pass
 * writing its rows and adding to running totals held in local variables. Those totals feed a
 * Balance row and, when the venue shows a summary, rows for amounts excluding tax, levies, tax,
 * total, payments and a closing balance. mShowLocalRates and mShowForeignRates, and
 * mResCurrencyInfo when foreign currency is active, are set near the start, read while the table
 * is built, and keep their values after the method returns. Column alignment depends on every row
 * adding the optional Unit cell whenever the header added it.
 */
using BaseClasses;
using Base;
using Newtonsoft.Json;
using NightsbridgePosApi;
using LANREVO;
using BelraBex;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;
using TCPClient;

namespace BelraBex
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Returns the finished table markup, and pTrans and pRes may each be null. The three
        /// passes test mProductID, mExpenseTypeID and mPaymentTypeID independently. A transaction
        /// with more than one of these above zero is therefore written in more than one section and
        /// counted in each of those sections' totals.
        /// </summary>
        private string getTransactionsPdfLineTotals(Enums.HTMLDocType pHTMLDocType, List<SdhTransaction.sTransDispInfo> pTrans, SdhReservation pRes)
        {
            // The field holds 3 only while this table is being built and is put back to 0 just
            // before the method returns.
            mPDFLayout = 3;
            // This one value is used as both the background colour and the text colour of the
            // header and summary cells below, so changing it changes both at once.
            string color = "##000000";

            // When foreign currency is off, mResCurrencyInfo is not assigned here and keeps
            // whatever value the field already held.
            if (mActiveVenue.ActivateForeignCurrency)
            {
                if (pHTMLDocType == Enums.HTMLDocType.Foreign || pHTMLDocType == Enums.HTMLDocType.Split || pHTMLDocType == Enums.HTMLDocType.QuickQuote)
                {
                    // Foreign, Split and QuickQuote documents always use the exchange info for -1
                    // (no reservation), even when a reservation is passed.
                    mResCurrencyInfo = ApplyExchangeRate.GetExchangeCurrencyInfo(-1);
                }
                else
                {
                    // Other document types use the reservation's own exchange info. A null
                    // reservation falls back to -1, the same as the foreign documents.
                    mResCurrencyInfo = ApplyExchangeRate.GetExchangeCurrencyInfo(pRes != null ? pRes.ReservationID : -1);
                }
            }

            // A document without a reservation excludes no prices, as an empty reservation does.
            pRes = pRes ?? new SdhReservation();

            // The local-price column is hidden only when the venue has foreign currency active and
            // the reservation excludes local prices. With foreign currency off, local prices
            // always show.
            mShowLocalRates = !(mActiveVenue.ActivateForeignCurrency && pRes.ExcludeLocalPricePDF);
            // This flag ignores the venue setting, so every foreign-column check below also tests
            // ActivateForeignCurrency.
            mShowForeignRates = !(pRes.ExcludeForeignPricePDF);

            // From the left, the columns are Date, Description, an optional Unit, a narrow spacer,
            // Price, an optional local Line Total and an optional foreign column. Row, sub-total
            // and summary code all write their cells in this order.
            string trhh = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/ width:100%\">";
            trhh += "<tbody>";
            trhh += "<tr>";
            // Each transaction row begins with a date cell in this column. Sales and expenses use
            // the effective date, and payments use the bank date.
            trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + color + "\">Date</span></th>";

            // If either price is excluded, an extra Unit column is added. Every row below must
            // then add one matching cell (the quantity for sales, a blank for expenses and
            // payments) so the columns stay aligned.
            if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
            {
                trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:30%\"><span style=\"color:" + color + "\">Description</span></th>";
                trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:10%\"><span style=\"color:" + color + "\">Unit</span></th>";
            }
            else
            {
                trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:30%\"><span style=\"color:" + color + "\">Description</span></th>";
            }

            // The spacer column has an empty heading. Each transaction row fills it with a
            // non-breaking-space cell so that its Price cell lands under the Price heading.
            trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:5%\"><span style=\"color:" + color + "\">&nbsp</span></th>";
            // Price shows a per-unit amount. It is in local currency when local prices show, and
            // converted into the foreign currency otherwise.
            trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:18%\"><span style=\"color:" + color + "\">Price</span></th>";
            if (mShowLocalRates)
            {
                trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:18%\"><span style=\"color:" + color + "\">Line Total</span></th>";
            }

            // Example column counts: with foreign currency active and nothing excluded, the
            // columns are Date, Description, spacer, Price, Line Total and the currency code, six
            // in all. With local prices excluded they are Date, Description, Unit, spacer, Price
            // and a foreign Line Total, also six.
            if (mShowForeignRates && SdlCache.ActiveVenue.ActivateForeignCurrency)
            {
                // When local prices are hidden, the foreign column takes the "Line Total" heading.
                // Otherwise it is headed by the reservation currency's code.
                if (!mShowLocalRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:18%\"><span style=\"color:" + color + "\">Line Total</span></th>";
                }
                else
                {
                    // The heading is the code looked up for the currency number in
                    // mResCurrencyInfo, so it reflects the exchange info chosen at the top of the
                    // method.
                    trhh += "<th style=\"background-color:" + color + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:18%\"><span style=\"color:" + color + "\">" + SdlCache.CurrencyCodes.GetCode(mResCurrencyInfo.CurrencyNumber) + "</span></th>";
                }
            }

            // These are per-section running totals. Each section keeps its amount excluding tax,
            // its tax and its amount including tax, and only the matching pass below fills them.
            decimal transSalesExcl = 0, transSalesTax = 0, transSalesIncl = 0;
            decimal transExpenseExcl = 0, transExpenseTax = 0, transExpenseIncl = 0;
            decimal transPaymentExcl = 0, transPaymentTax = 0, transPaymentIncl = 0;
            // Holds expense amounts excluding tax. It receives the same additions as
            // transExpenseExcl, but it feeds the Expenses Excl summary row and the summary total,
            // while transExpenseExcl is combined with payments.
            decimal transExpenseExclSub = 0;
            // Sales sub-total assembled after the sales pass. It is printed only when sub-totals
            // are on and a price column is excluded.
            decimal SubTotalSales = 0;
            // Sums over the levy rows printed in the summary. They join the totals only under the
            // condition tested further down.
            decimal levyAmounts = 0, levyTaxes = 0;
            // Summary figures, derived from the section totals once all passes have run.
            decimal totSalesExcl = 0, totTax = 0, totSales = 0;
            decimal totExpenseTax = 0;
            decimal totPaymentsExcl = 0;
            // totBal drives the first Balance row, and finalBal drives the closing Balance row in
            // the summary.
            decimal totBal = 0, finalBal = 0;
            // These flags record whether any sales row, or any expense or payment row, was
            // written. They decide whether sub-total and spacer rows appear.
            bool salesRows = false, paymentRows = false;
            // A negative ConfPackagesSummariseBy forces package lines to be shown in detail. A
            // missing ConfInvoiceSetup counts as false.
            bool ShowForeignPackages = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0;
            // This holds the inverse of the venue flag. It is true when the venue does not
            // summarise packages.
            bool InvoiceSummarisePackages = !mActiveVenue.InvoiceSummarisePackages;
            // Levy amounts net of levy tax, summed from sales rows only. A value of zero later
            // lets the summary levies be counted instead.
            decimal totLevies = 0;
            // Sum of per-unit sales prices, shown in the sales Sub-Total row under Price.
            decimal lineTotal = 0;
            // Sum of per-unit prices over both expense and payment rows, shown in their shared
            // Sub-Total row.
            decimal paymentLineTotal = 0;

            // With a null transaction list, no rows or running totals are built. The balance and
            // summary rows still render with zero amounts.
            if (pTrans != null)
            {
                // This rate cache is created once per pass and shared by all rows in that pass.
                SdhMonthRates lRateInfo = new SdhMonthRates();

                // First pass, sales. The list is walked in its given order, so sales rows appear
                // in the same order as in pTrans.
                foreach (var T in pTrans)
                {
                    // Only rows with a product are sales. Expenses and payments are picked out in
                    // later passes by their own type IDs.
                    if (T.mProductID > 0)
                    {
                        // Built from the transaction's description, plus package details when any
                        // are found.
                        string desc = "";

                        // Rows take this branch when they have no package, when the venue does not
                        // summarise packages, or when foreign package display is forced. The other
                        // branch reads package details from the cached rate names instead.
                        if (T.mPackageID < 0 || InvoiceSummarisePackages || ShowForeignPackages)
                        {
                            // Inside this branch, only a positive package ID loads rates. A zero
                            // or negative ID uses the description alone, trimmed when local prices
                            // are hidden. A package ID of exactly zero with neither flag set never
                            // reaches here and goes to the rate-name lookup further down.
                            if (T.mPackageID > 0)
                            {
                                // The product's type decides below whether package details are
                                // matched on the product itself or on its type.
                                int productTypeId = SdlCache.GetProductTypeID(T.mProductID);
                                // Rates are reloaded only when the package differs from the one
                                // cached. The cache is keyed on package alone, so a later row of
                                // the same package in another month reuses the month first loaded.
                                if (lRateInfo.mRateVals == null || lRateInfo.mRateVals[0].mRateNameID != T.mPackageID)
                                {
                                    // Rates load for the month and year of this row's effective
                                    // date.
                                    lRateInfo.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                }

                                // This stays empty when package details may not be shown for this
                                // document type, or when the package ID is 1. Either way the row
                                // falls back to the plain description.
                                string strRateNPD = "";
                                // Sales rows need a package ID above 1 to show package details.
                                // Expense and payment rows instead need no levy.
                                if (T.mPackageID > 1 && mayShowPackageDetails(pHTMLDocType))
                                {
                                    // Either lookup takes the first rate value that matches and
                                    // reads its invoice description.
                                    if (SdlCache.IsTypeNonAccommodation(productTypeId))
                                    {
                                        // Non-accommodation items are matched by product.
                                        // Accommodation items are matched by product type.
                                        strRateNPD = lRateInfo.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID).mInvoiceDescription;
                                    }
                                    else
                                    {
                                        strRateNPD = lRateInfo.mRateVals.FirstOrDefault(p => p.mProductTypeID == productTypeId).mInvoiceDescription;
                                    }
                                }

                                // A null or empty invoice description falls through to the
                                // plain-description paths below.
                                if (!String.IsNullOrEmpty(strRateNPD))
                                {
                                    string headerDesc = "";
                                    if (!mShowLocalRates)
                                    {
                                        // With local prices hidden, any " @ <currency symbol>…"
                                        // suffix is cut off so the local price does not leak into
                                        // the description. For example, with "$" as the symbol,
                                        // "Room @ $120" becomes "Room".
                                        if (T.mDescription.Contains(" @ " + mActiveVenue.CurrencySymbol))
                                        {
                                            // IndexOf finds the first " @ " followed by the
                                            // venue's currency symbol. Everything from that point
                                            // to the end of the description is dropped, including
                                            // any later text.
                                            headerDesc += T.mDescription.Substring(0, T.mDescription.IndexOf(" @ " + mActiveVenue.CurrencySymbol));
                                        }
                                        else
                                        {
                                            headerDesc += T.mDescription;
                                        }
                                    }
                                    else
                                    {
                                        headerDesc += T.mDescription;
                                    }
                                    // When package details exist, the description is printed in
                                    // bold and followed by the details on a new line.
                                    desc += "<b>" + headerDesc + "</b><br>";
                                    // The package details are appended unchanged after the line
                                    // break.
                                    desc += strRateNPD;
                                }
                                else if (!mShowLocalRates)
                                {
                                    // Package row with no details: the same trimming applies. This
                                    // trimming appears five times in the sales pass, and expense
                                    // and payment rows never trim their descriptions.
                                    if (T.mDescription.Contains(" @ " + mActiveVenue.CurrencySymbol))
                                    {
                                        desc += T.mDescription.Substring(0, T.mDescription.IndexOf(" @ " + mActiveVenue.CurrencySymbol));
                                    }
                                    else
                                    {
                                        desc += T.mDescription;
                                    }
                                }
                                else
                                {
                                    desc += T.mDescription;
                                }
                            }
                            else if (!mShowLocalRates)
                            {
                                // Row without a package: the description is trimmed the same way
                                // when local prices are hidden.
                                if (T.mDescription.Contains(" @ " + mActiveVenue.CurrencySymbol))
                                {
                                    desc += T.mDescription.Substring(0, T.mDescription.IndexOf(" @ " + mActiveVenue.CurrencySymbol));
                                }
                                else
                                {
                                    desc += T.mDescription;
                                }
                            }
                            else
                            {
                                desc += T.mDescription;
                            }
                        }
                        else
                        {
                            // This branch matches the row's rate name ID against the cached rate
                            // names, not its package ID.
                            string rateNPD = "";
                            if (mayShowPackageDetails(pHTMLDocType) && SdlCache.RateNames != null)
                            {
                                // The first package rate name with this ID and non-empty details
                                // wins. Later matches are ignored.
                                foreach (var R in SdlCache.RateNames)
                                {
                                    // A rate name qualifies only if it is a package and its
                                    // details are non-empty.
                                    if (R.RateNameID == T.mRateNameID && R.IsPackage && !String.IsNullOrEmpty(R.PackageDetails))
                                    {
                                        rateNPD = R.PackageDetails;
                                        break;
                                    }
                                }
                            }

                            // rateNPD starts as an empty string and is replaced only by non-empty
                            // details, so a length check is enough here.
                            if (rateNPD.Length > 0)
                            {
                                string headerDesc = "";
                                if (!mShowLocalRates)
                                {
                                    if (T.mDescription.Contains(" @ " + mActiveVenue.CurrencySymbol))
                                    {
                                        headerDesc += T.mDescription.Substring(0, T.mDescription.IndexOf(" @ " + mActiveVenue.CurrencySymbol));
                                    }
                                    else
                                    {
                                        headerDesc += T.mDescription;
                                    }
                                }
                                else
                                {
                                    headerDesc += T.mDescription;
                                }
                                desc += "<b>" + headerDesc + "</b><br>";
                                desc += rateNPD;
                            }
                            else if (!mShowLocalRates)
                            {
                                if (T.mDescription.Contains(" @ " + mActiveVenue.CurrencySymbol))
                                {
                                    desc += T.mDescription.Substring(0, T.mDescription.IndexOf(" @ " + mActiveVenue.CurrencySymbol));
                                }
                                else
                                {
                                    desc += T.mDescription;
                                }
                            }
                            else
                            {
                                desc += T.mDescription;
                            }
                        }

                        // Each sales row writes the date, the description, the optional quantity,
                        // the spacer, the unit price, and then the local and foreign line totals,
                        // in the header's column order.
                        trhh += "<tr>";
                        trhh += getTableData(T.mDateEffectiveShort, true, "left");
                        trhh += getTableData(desc, true, "left");
                        if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                        {
                            // The quantity fills the Unit column, which exists only when a price
                            // is excluded.
                            trhh += getTableData(T.mQuantity.ToString(), true, "right");
                        }
                        trhh += getTableData("&nbsp;", false, "left");
                        if (mShowLocalRates)
                        {
                            // The unit price includes levies. A quantity of zero or less is
                            // treated as 1, so there is no division by zero. For example, amount
                            // 300, levies 30 and quantity 3 give 110.
                            trhh += getTableData(getAmountString((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1)), true, "right");
                        }
                        else
                        {
                            // With local prices hidden, the unit price is shown converted into the
                            // foreign currency.
                            trhh += getTableData(getExchangeValue((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1)), true, "right");
                        }
                        if (mShowLocalRates)
                        {
                            // The local Line Total is amount plus levies, so levy charges show in
                            // the row's total.
                            trhh += getTableData(getAmountString(T.mAmount + T.mLevies), true, "right");
                        }
                        if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                        {
                            // The foreign column converts the same amount-plus-levies value.
                            trhh += getTableData(getExchangeValue(T.mAmount + T.mLevies), true, "right");
                        }
                        trhh += "</tr>";

                        // Sales tax includes the tax charged on levies. Levies themselves are
                        // accumulated net of that tax.
                        transSalesExcl += T.mAmount - T.mTax;
                        transSalesTax += T.mTax + T.mLevyTaxes;
                        // The tax-inclusive sales total includes levies. It is the figure printed
                        // under Line Total in the sales Sub-Total row and added into the first
                        // Balance.
                        transSalesIncl += T.mAmount + T.mLevies;

                        // Example: levies 22 with levy tax 2 add 20 here, while the 2 goes to
                        // transSalesTax. With no levies on any sales row, this stays 0.
                        totLevies += T.mLevies - T.mLevyTaxes;

                        // This adds up unit prices, not line totals. It feeds only the sales
                        // Sub-Total row under the Price column.
                        lineTotal += ((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1));

                        // Set by any product row, even one with a zero amount.
                        salesRows = true;
                    }
                }

                // The three parts add back to amount plus levies. For example, amount 115 with tax
                // 15, plus levies 11 with levy tax 1, gives 100 + 10 + 16 = 126.
                SubTotalSales = transSalesExcl + totLevies + transSalesTax;
                // This per-section sub-total appears only when neither price is excluded.
                // Otherwise the sales sub-total is printed after the payments section.
                if (salesRows && mActiveVenue.ShowSubTotals && !(pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                {
                    // In this row the label sits in the spacer column, the unit-price sum under
                    // Price, and the tax-inclusive sales total under Line Total. For example, two
                    // rows with unit prices 110 and 50 and line totals 330 and 50 show 160 under
                    // Price and 380 under Line Total.
                    trhh += "<tr>";
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    trhh += "<th style=\"text-align:right; background-color:" + color + "\">Sub-Total</th>";
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(lineTotal) + "</span></th>";
                    if (mShowLocalRates)
                    {
                        trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(transSalesIncl) + "</span></th>";
                    }
                    if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                    {
                        // The foreign figure converts the same tax-inclusive sales total.
                        trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getExchangeValue(transSalesIncl) + "</span></th>";
                    }

                    trhh += "</tr>";
                }
                else
                {
                    // An empty row keeps the row sequence the same whether or not a sub-total is
                    // printed.
                    trhh += "<tr></tr>";
                }

                // A blank spacer row separates sales from expenses. It is added only when sales
                // rows were printed.
                if (salesRows)
                {
                    trhh += "<tr>";
                    trhh += getTableData("&nbsp;", false, "left", 5);
                    trhh += "</tr>";
                }
            }

            // Runs only when there is a transaction list. Expenses are written before payments,
            // each in list order.
            if (pTrans != null)
            {
                // The expense and payment passes share this rate cache, independent of the one
                // used for sales.
                SdhMonthRates lRateInfo = new SdhMonthRates();

                //Expenses
                foreach (var T in pTrans)
                {
                    // A transaction counts as an expense when its expense type ID is positive,
                    // whatever its product or payment IDs.
                    if (T.mExpenseTypeID > 0)
                    {
                        string desc = "";

                        // The branch is chosen as for sales, but expense descriptions are used as
                        // they are, without trimming the currency suffix.
                        if (T.mPackageID < 0 || InvoiceSummarisePackages || ShowForeignPackages)
                        {
                            if (T.mPackageID > 0)
                            {
                                int productTypeId = SdlCache.GetProductTypeID(T.mProductID);
                                // Expenses and payments share this cache, so a payment with the
                                // same package as the last loaded expense reuses those rates.
                                if (lRateInfo.mRateVals == null || lRateInfo.mRateVals[0].mRateNameID != T.mPackageID)
                                {
                                    lRateInfo.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                }

                                string strRateNPD = "";
                                // Details are skipped for levy rows. The package ID only has to be
                                // positive, where sales need it to be above 1.
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                {

                                    if (SdlCache.IsTypeNonAccommodation(productTypeId))
                                    {
                                        strRateNPD = lRateInfo.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID).mInvoiceDescription;
                                    }
                                    else
                                    {
                                        strRateNPD = lRateInfo.mRateVals.FirstOrDefault(p => p.mProductTypeID == productTypeId).mInvoiceDescription;
                                    }

                                }

                                if (!String.IsNullOrEmpty(strRateNPD))
                                {
                                    // The bold header and details are written as for sales, but
                                    // from the untrimmed description.
                                    desc += "<b>" + T.mDescription + "</b><br>";
                                    desc += strRateNPD;
                                }
                                else
                                {
                                    desc += T.mDescription;
                                }
                            }
                            else
                            {
                                desc += T.mDescription;
                            }
                        }
                        else
                        {
                            string rateNPD = "";
                            // Besides the document-type check, this needs no levy and a non-null
                            // RateNames list.
                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && SdlCache.RateNames != null)
                            {
                                foreach (SdhRateName R in SdlCache.RateNames)
                                {
                                    if (R.RateNameID == T.mRateNameID && R.IsPackage)
                                    {
                                        if (!String.IsNullOrEmpty(R.PackageDetails))
                                        {
                                            rateNPD = R.PackageDetails;
                                            break;
                                        }
                                    }
                                }
                            }


                            if (rateNPD.Length > 0)
                            {
                                desc += "<b>" + T.mDescription + "</b><br>";
                                desc += rateNPD;
                            }
                            else
                            {
                                desc += T.mDescription;
                            }
                        }

                        // Expense rows write the same cells as sales rows, except that a blank
                        // takes the place of the quantity in the Unit column.
                        trhh += "<tr>";
                        trhh += getTableData(T.mDateEffectiveShort, true, "left");
                        trhh += getTableData(desc, true, "left");
                        if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                        {
                            trhh += getTableData("&nbsp;", false, "left");
                        }
                        trhh += getTableData("&nbsp;", false, "left");
                        if (mShowLocalRates)
                        {
                            // The unit price uses the same zero-quantity guard as sales.
                            trhh += getTableData(getAmountString((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1)), true, "right");
                        }
                        else
                        {
                            trhh += getTableData(getExchangeValue((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1)), true, "right");
                        }
                        if (mShowLocalRates)
                        {
                            // The local Line Total shows amount plus levies, as for sales.
                            trhh += getTableData(getAmountString(T.mAmount + T.mLevies), true, "right");
                        }
                        if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                        {
                            trhh += getTableData(getExchangeValue(T.mAmount + T.mLevies), true, "right");
                        }
                        trhh += "</tr>";

                        // Expense totals use the amount without levies, while the row itself
                        // displays amount plus levies.
                        transExpenseExcl += T.mAmount - T.mTax;
                        // Example: amount 50, tax 5 and levies 2 show 52 on the row, but add 45 to
                        // transExpenseExcl, 5 to transExpenseTax and 50 to transExpenseIncl.
                        transExpenseTax += T.mTax;
                        transExpenseIncl += T.mAmount;

                        // Adds the same value as transExpenseExcl. This copy is used by the
                        // summary.
                        transExpenseExclSub += T.mAmount - T.mTax;

                        // Expense unit prices are added to the payment line total, so the payments
                        // Sub-Total covers both expenses and payments.
                        paymentLineTotal += ((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1));

                        // Expenses and payments share paymentRows, so a single expense is enough
                        // to show their Sub-Total row.
                        paymentRows = true;
                    }
                }

                //Payments
                foreach (var T in pTrans)
                {
                    // A transaction counts as a payment when its payment type ID is positive. Its
                    // description follows the same rules as expenses.
                    if (T.mPaymentTypeID > 0)
                    {
                        string desc = "";

                        if (T.mPackageID < 0 || InvoiceSummarisePackages || ShowForeignPackages)
                        {
                            if (T.mPackageID > 0)
                            {
                                int productTypeId = SdlCache.GetProductTypeID(T.mProductID);
                                // The cache may still hold the rates loaded during the expense
                                // pass.
                                if (lRateInfo.mRateVals == null || lRateInfo.mRateVals[0].mRateNameID != T.mPackageID)
                                {
                                    lRateInfo.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                }

                                string strRateNPD = "";
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                {
                                    if (SdlCache.IsTypeNonAccommodation(productTypeId))
                                    {
                                        strRateNPD = lRateInfo.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID).mInvoiceDescription;
                                    }
                                    else
                                    {
                                        strRateNPD = lRateInfo.mRateVals.FirstOrDefault(p => p.mProductTypeID == productTypeId).mInvoiceDescription;
                                    }
                                }

                                if (!String.IsNullOrEmpty(strRateNPD))
                                {
                                    desc += "<b>" + T.mDescription + "</b><br>";
                                    desc += strRateNPD;
                                }
                                else
                                {
                                    desc += T.mDescription;
                                }
                            }
                            else
                            {
                                desc += T.mDescription;
                            }
                        }
                        else
                        {
                            string rateNPD = "";
                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && SdlCache.RateNames != null)
                            {
                                foreach (SdhRateName R in SdlCache.RateNames)
                                {
                                    if (R.RateNameID == T.mRateNameID && R.IsPackage)
                                    {
                                        if (!String.IsNullOrEmpty(R.PackageDetails))
                                        {
                                            rateNPD = R.PackageDetails;
                                            break;
                                        }
                                    }
                                }
                            }


                            if (rateNPD.Length > 0)
                            {
                                desc += "<b>" + T.mDescription + "</b><br>";
                                desc += rateNPD;
                            }
                            else
                            {
                                desc += T.mDescription;
                            }
                        }
                        // Payment rows write the same cells as expense rows, but with a different
                        // date and local Line Total.
                        trhh += "<tr>";
                        // This test is always true inside the payment loop, so payments always
                        // show their bank date.
                        if (T.mPaymentTypeID > 0)
                        {
                            trhh += getTableData(T.mBankDateShort, true, "left");
                        }
                        else
                        {
                            trhh += getTableData(T.mDateEffectiveShort, true, "left");
                        }
                        trhh += getTableData(desc, true, "left");
                        if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                        {
                            trhh += getTableData("&nbsp;", false, "left");
                        }
                        trhh += getTableData("&nbsp;", false, "left");
                        if (mShowLocalRates)
                        {
                            trhh += getTableData(getAmountString((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1)), true, "right");
                        }
                        else
                        {
                            trhh += getTableData(getExchangeValue((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1)), true, "right");
                        }
                        if (mShowLocalRates)
                        {
                            // A payment's local Line Total is amount less tax, while the foreign
                            // cell below converts amount plus levies. For example, amount 200, tax
                            // 10 and no levies show 190 locally and the converted value of 200.
                            trhh += getTableData(getAmountString(T.mAmount - T.mTax), true, "right");
                        }
                        if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                        {
                            trhh += getTableData(getExchangeValue(T.mAmount + T.mLevies), true, "right");
                        }
                        trhh += "</tr>";

                        // Payment totals are kept as for expenses, without levies.
                        transPaymentExcl += T.mAmount - T.mTax;
                        transPaymentTax += T.mTax;
                        transPaymentIncl += T.mAmount;

                        // Payment unit prices join the expense unit prices already in this sum.
                        paymentLineTotal += ((T.mAmount + T.mLevies) / (T.mQuantity > 0 ? T.mQuantity : 1));

                        paymentRows = true;
                    }
                }

                // Despite their names, these combine the expense and payment figures, but for
                // the tax, which is the expenses' alone. totPaymentsExcl holds their
                // tax-inclusive amounts.
                totSalesExcl += transExpenseExcl + transPaymentExcl;
                totExpenseTax += transExpenseTax;
                totPaymentsExcl += transPaymentIncl + transExpenseIncl;

                // The combined Sub-Total row is written only when an expense or payment row
                // exists, the venue shows sub-totals, and neither price is excluded.
                if (paymentRows && mActiveVenue.ShowSubTotals && !(pRes.ExcludeLocalPricePDF || pRes.ExcludeForeignPricePDF))
                {

                    trhh += "<tr>";
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                    {
                        trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    }
                    trhh += "<th style=\"text-align:right; background-color:" + color + "\">Sub-Total</th>";
                    // This row shows the unit-price sum under Price, the combined amount excluding
                    // tax under Line Total, and the combined amount including tax in the foreign
                    // column. For example, an expense of 50 with tax 5 and a payment of 200 with
                    // no tax give 245 locally and the converted value of 250.
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(paymentLineTotal) + "</span></th>";
                    if (mShowLocalRates)
                    {
                        trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(totSalesExcl) + "</span></th>";
                    }

                    if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                    {
                        trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getExchangeValue(totPaymentsExcl) + "</span></th>";
                    }

                    trhh += "</tr>";
                }
                else
                {
                    // As in the sales section, an empty row stands in for the sub-total.
                    trhh += "<tr></tr>";
                }

                // When either price is excluded, the sales sub-total appears here, after expenses
                // and payments. It is padded with four blank cells to reach the amount column.
                if (mActiveVenue.ShowSubTotals)
                {
                    if ((pRes.ExcludeLocalPricePDF || pRes.ExcludeForeignPricePDF))
                    {
                        trhh += "<tr>";
                        trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                        trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                        trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                        trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";

                        trhh += "<th style=\"text-align:right; background-color:" + color + "\">Sub-Total</th>";
                        if (mShowLocalRates)
                        {
                            // SubTotalSales has the same value as transSalesIncl, since its tax
                            // and levy parts add back to amount plus levies.
                            trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(SubTotalSales) + "</span></th>";
                        }

                        if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                        {
                            trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getExchangeValue(SubTotalSales) + "</span></th>";
                        }

                        trhh += "</tr>";
                    }
                }
            }

            // The first Balance row adds tax-inclusive sales (with levies) to the combined expense
            // and payment amounts.
            totBal += transSalesIncl + totPaymentsExcl;

            // The Balance row does not depend on ShowSummary or on sub-totals.
            trhh += "<tr style=\"border-top:solid;\">";
            trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
            trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
            if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
            {
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
            }
            trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";

            // The label sits in the Price column, one column to the right of the section sub-total
            // labels. The amounts go under the Line Total and foreign columns.
            trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;\">Balance</th>";
            if (mShowLocalRates)
            {
                // Example: sales of 126 including tax and levies, an expense of 50 and a payment
                // of 200 give 126 + 250 = 376.
                trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + color + "\">" + getAmountString(totBal) + "</span></th>";
            }

            if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
            {
                trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + color + "\">" + getExchangeValue(totBal) + "</span></th>";
            }

            trhh += "</tr>";

            //Summary Start
            if (mActiveVenue.ShowSummary)
            {
                // Each summary row has blank cells up to a label in the Price column, followed by
                // its amounts.
                trhh += "<tr>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                {
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                }
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";

                // Sales Excl leaves out both tax and levies.
                trhh += "<th style=\"text-align:right; background-color:" + color + "\">Sales Excl</th>";
                if (mShowLocalRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(transSalesExcl) + "</span></th>";
                }

                if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getExchangeValue(transSalesExcl) + "</span></th>";
                }

                trhh += "</tr>";

                trhh += "<tr>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                {
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                }
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";

                // Expenses Excl comes from transExpenseExclSub, which holds no payments.
                trhh += "<th style=\"text-align:right; background-color:" + color + "\">Expenses Excl</th>";
                if (mShowLocalRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(transExpenseExclSub) + "</span></th>";
                }

                if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getExchangeValue(transExpenseExclSub) + "</span></th>";
                }

                trhh += "</tr>";

                if (pTrans != null)
                {
                    // Levy rows are built from the underlying transactions, grouped by levy ID.
                    List<Levy> levies = new List<Levy>();
                    // Reused for each new levy ID.
                    Levy levy;
                    List<int> lIdList = new List<int>();
                    foreach (var T in pTrans)
                    {
                        // Levies are read from the underlying transacts of every line, whichever
                        // section, if any, that line was written in.
                        foreach (var trans in T.mTransacts)
                        {
                            if (trans.LevyID > 0)
                            {
                                // lIdList makes each levy ID count once. On its first sighting,
                                // the whole list is rescanned to total that levy, so the cost
                                // grows with the square of the transaction count.
                                if (!lIdList.Contains(trans.LevyID))
                                {
                                    // One Levy is created per distinct levy ID. Its ID is recorded
                                    // in lIdList before its totals are known.
                                    levy = new Levy();
                                    levy.LevyID = trans.LevyID;
                                    lIdList.Add(trans.LevyID);
                                    foreach (var sTTI in pTrans)
                                    {
                                        foreach (var transact in sTTI.mTransacts)
                                        {
                                            if (transact.LevyID == trans.LevyID)
                                            {
                                                // Levy amounts are stored net of Tax1, and Tax1 is
                                                // kept separately as the levy's tax.
                                                levy.Amount += transact.Amount;
                                                // Example: two transacts with levy ID 7, amounts 11
                                                // and 22 and Tax1 of 1 and 2, give Amount 30 and
                                                // LevyTax 3.
                                                levy.Amount -= transact.Tax1;
                                                levy.LevyTax += transact.Tax1;
                                            }
                                        }
                                    }

                                    // Levies whose net total is zero or negative are dropped and
                                    // get no row.
                                    if (levy.Amount > 0)
                                    {
                                        // A dropped levy's ID stays in lIdList, so it is not
                                        // totalled again when seen later.
                                        levies.Add(levy);
                                    }
                                }
                            }
                        }
                    }

                    // Levy rows appear in the order their IDs were first met.
                    if (levies.Count > 0)
                    {
                        foreach (var sTL in levies)
                        {
                            trhh += "<tr style=\"font-weight: bold;\">";
                            trhh += getTableData("&nbsp;", false, "right");
                            trhh += getTableData("&nbsp;", false, "right");
                            if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                            {
                                trhh += getTableData("&nbsp;", false, "right");
                            }
                            trhh += getTableData("&nbsp;", true, "right");
                            // The levy name takes the label position used by the other summary
                            // rows.
                            trhh += getTableData(SdhLevies.GetLevyName(sTL.LevyID), false, "right");
                            if (mShowLocalRates)
                            {
                                trhh += getTableData(getAmountString(sTL.Amount), true, "right");
                            }

                            if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                            {
                                trhh += getTableData(getExchangeValue(sTL.Amount), true, "right");
                            }

                            trhh += "</tr>";

                            // Only levies that got a row add to these sums.
                            levyAmounts += sTL.Amount;
                            levyTaxes += sTL.LevyTax;
                        }
                    }
                }

                decimal montLevy = 0, montLevyTax = 0;
                // The result of this check is stored under the name monthly. It is used below to
                // decide whether the summary levies join the totals.
                bool monthly = SdhRateNames.IsPackage(pRes.RateNameID, pRes.CustomRateID);
                // Summary levies are added to the totals only when totLevies is zero, so levies
                // already counted through the sales lines are not counted again. The package
                // setting can also block them.
                if ((!(SdlCache.ActiveVenue.InvoiceSummarisePackages && !SdlCache.ActiveVenue.InvoiceExclLevyFromPackage) || !monthly) && totLevies == 0)
                {
                    // The package test blocks summary levies only when all three hold: the venue
                    // summarises packages, it does not exclude levies from packages, and the
                    // reservation's rate is a package. For example, a non-package reservation with
                    // no sales levies takes levyAmounts and levyTaxes here.
                    montLevy = levyAmounts; montLevyTax = levyTaxes;
                }

                // Total tax covers sales tax (including levy tax), expense tax, and any summary
                // levy tax added above. Payment tax stays out: the payments are added below with
                // their tax.
                totTax += transSalesTax + totExpenseTax + montLevyTax;
                // Levies are added here at most once in practice: totLevies from sales lines, or
                // montLevy only when totLevies is 0.
                totSales += transSalesExcl + transExpenseExclSub + totLevies + totTax + montLevy;
                // The final balance adds the payments' tax-inclusive amounts to the total sales.
                finalBal += totSales + transPaymentIncl;

                // The tax row is printed only for positive tax. Otherwise an empty row takes its
                // place.
                if (totTax > 0)
                {
                    // The label is the default tax name. Example: sales tax 16 and expense tax 5
                    // give 21, plus any summary levy tax added above.
                    trhh += "<tr>";
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                    {
                        trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    }
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                    trhh += "<th style=\"text-align:right; background-color:" + color + "\">" + SdlCache.GetDefaultTaxName() + "</th>";
                    if (mShowLocalRates)
                    {
                        trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getAmountString(totTax, true, false) + "</span></th>";
                    }

                    if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                    {
                        trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + color + "\">" + getExchangeValue(totTax, true) + "</span></th>";
                    }

                    trhh += "</tr>";
                }
                else
                {
                    trhh += "<tr>";
                    trhh += "</tr>";
                }

                // Example with no summary levies: sales excluding tax 100, expenses excluding tax
                // 45, sales levies 10 and tax 21 give a total of 176.
                trhh += "<tr>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                {
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                }
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                // The label reads "Total" when either price column is excluded, and "Sub - Total"
                // otherwise.
                trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;\">" + (pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF ? "Total" : "Sub - Total") + "</th>";
                if (mShowLocalRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + color + "\">" + getAmountString(totSales, true, false) + "</span></th>";
                }

                if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + color + "\">" + getExchangeValue(totSales, true) + "</span></th>";
                }

                trhh += "</tr>";

                trhh += "<tr>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                {
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                }
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                // The Payments row shows payments alone, including their tax, and leaves out
                // expenses.
                trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;\">Payments</th>";
                if (mShowLocalRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + color + "\">" + getAmountString(transPaymentIncl, false, false) + "</span></th>";
                }

                if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + color + "\">" + getExchangeValue(transPaymentIncl, false) + "</span></th>";
                }

                trhh += "</tr>";

                trhh += "<tr>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                if ((pRes.ExcludeForeignPricePDF || pRes.ExcludeLocalPricePDF))
                {
                    trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                }
                trhh += "<th colspan=\"1\" style=\"background-color:" + color + "\"></th>";
                // finalBal is totSales plus payments, so 176 + 200 = 376 in the running example.
                // Without summary levies it matches the first Balance, because both reduce to the
                // amounts plus sales levies. Added summary levies raise it by their amount and
                // their tax.
                trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid; \">Balance</th>";
                if (mShowLocalRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + color + "\">" + getAmountString(finalBal, false, false) + "</span></th>";
                }

                if (mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
                {
                    trhh += "<th style=\"background-color:" + color + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + color + "\">" + getExchangeValue(finalBal, false) + "</span></th>";
                }

                trhh += "</tr>";
            }

            trhh += "</tbody>";
            trhh += "</table>";

            // An exception thrown earlier in the method skips this reset and leaves the field at
            // 3.
            mPDFLayout = 0;
            return trhh;
        }
    }
}
