/*
 * Builds the HTML table markup that lists a booking's transactions on invoice-style documents, in
 * two forms: one with a tax column and one without. getTransactions walks the same transaction
 * list three times. It emits accommodation charges, then other charges and levies, then payments
 * and expenses, and sums running totals that feed one footer row. getTransactionsWithoutTax walks
 * the list once in its given order and totals the raw amounts. Both repeat the same
 * package-description logic, which depends on venue invoice settings, on mayShowPackageDetails for
 * the document type, on SdhMonthRates loaded per package, and on the rate names cached in
 * SdlCache.
 */
using System.Collections.Generic;
using DatabaseHandlers;
using LanteLio;
using System.Linq;
using SBase;
using BaseClasses;
using System.Net.Mail;
using NightsbridgePosApi;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography;
using CurrencyCodes;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using Zapper.QRCode;
using LANREVO;

namespace BelraBex
{
    public partial class BookmarkClass
    {

        #region getTransactions

        /// <summary>
        /// Returns one complete table string with six columns: date, description, quantity, unit
        /// price, tax and total. A null list still yields the header row and a footer showing zero
        /// totals. A row is drawn only when its IDs pass one section's test: a product ID above
        /// zero for accommodation, a product or levy ID above zero for other charges, or a payment
        /// or expense ID above zero for payments. A row with none of these is neither drawn nor
        /// counted in any total.
        /// </summary>
        private string getTransactions(Enums.HTMLDocType pHTMLDocType, List<SdhTransaction.sTransDispInfo> pTrans)
        {

            // One colour string serves as both the background and the text colour of the header
            // and footer cells, so changing it here changes all of them together.
            string strColor = "##000000";

            string strReturn = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/ width:100%\">";

            strReturn = strReturn + "<tbody>";
            strReturn = strReturn + "<tr>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:14%\"><span style=\"color:" + strColor + "\">Date</span></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:36%\"><span style=\"color:" + strColor + "\">Description</span></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; width:5%\"><span style=\"color:" + strColor + "\">Qty</span></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + strColor + "\">Unit Price</span></th>";
            // The tax column title comes from SdlCache.GetDefaultTaxName, so the heading follows
            // the venue's configured tax name rather than fixed text.
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:13%\"><span style=\"color:" + strColor + "\">" + SdlCache.GetDefaultTaxName() + "</span></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + strColor + "\">Total</span></th>";
            strReturn = strReturn + "</tr>";

            // Running totals. Charge rows add to dTotTax, dTotAmnt, dSubTotal and the levy totals,
            // and expense and payment rows add to their own net and tax totals. Only the
            // combination worked out after the loops reaches the footer.
            decimal dTotTax = 0;
            decimal dTotAmnt = 0;
            decimal dTotQty = 0;
            decimal dTotNet = 0;
            decimal dTotPaymentAmnt = 0;
            decimal dTotPaymentNet = 0;
            decimal dTotPaymentTax = 0;
            decimal dTotExpNet = 0;
            decimal dTotExpTax = 0;

            decimal dTotExpenseAmnt = 0;
            decimal dSubTotal = 0;
            decimal dGrandTotal = 0;

            decimal dTotLeviesAmnt = 0;
            decimal dTotLeviesTax = 0;

            // Set by every row that is drawn. After the two charge passes it decides whether a
            // blank separator row goes in before the payments section.
            bool bAnyRoomEntries = false;
            // True only when an invoice setup exists and its ConfPackagesSummariseBy is negative.
            // A null setup gives false rather than an error.
            bool bShowPackageDetailsBySummary = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0;
            // When the venue does not summarise packages, every package row gets its per-product
            // package description instead of the package-level text.
            bool bPkgDetailsForAll = !mActiveVenue.InvoiceSummarisePackages;
            // Accumulates each charge row's levies net of levy tax. It is added into the footer
            // grand total below.
            decimal TotLevies = 0;

            if (pTrans != null)
            {
                // This single SdhMonthRates instance is shared by all three passes and holds the
                // rates of the last package loaded. While mRateVals is null, the next package row
                // triggers a load.
                SdhMonthRates p = new SdhMonthRates();
                // First pass. Only rows whose product SdlCache reports as accommodation are drawn
                // here, so room charges lead the table wherever they sit in the list.
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    //# rooms
                    if (T.mProductID > 0 && SdlCache.IsAccommodation(T.mProductID))
                    {
                        if (T.mProductID > 0 || T.mLevyID > 0)
                        {
                            strReturn = strReturn + "<tr>";
                            strReturn = strReturn + getTableData(T.mDateEffectiveShort, true, "left", 1);

                            string strDescription = "";

                            // Per-product package text is used when the package ID is negative, or
                            // when either venue flag asks for details. Otherwise the else branch
                            // looks up package-level text by rate name. For example, a row with
                            // package ID 0 and both flags false goes to the else branch.
                            if (T.mPackageID < 0 || bPkgDetailsForAll || bShowPackageDetailsBySummary == true)
                            {
                                if (T.mPackageID > 0)
                                {
                                    int nTransProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                    // Rates are reloaded only when the first loaded entry's rate
                                    // name differs from this row's package. The month and year
                                    // come from the row that triggers the load, and later rows of
                                    // the same package reuse that load.
                                    if (p.mRateVals == null || p.mRateVals[0].mRateNameID != T.mPackageID)
                                    {
                                        p.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                    }

                                    string strProductPkgDescription = "";

                                    // Package text is looked up only for package IDs above 1, when
                                    // the document type allows details, for non-levy rows, and
                                    // once rates are loaded. In any other case
                                    // strProductPkgDescription stays empty and the plain
                                    // description is used.
                                    if (T.mPackageID > 1 && mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && p.mRateVals != null)
                                    {
                                        // Non-accommodation products are matched on their own
                                        // product ID. Other products are matched on product type,
                                        // so every product of one type shares a single package
                                        // description.
                                        if (SdlCache.IsTypeNonAccommodation(nTransProductTypeID))
                                        {
                                            strProductPkgDescription = p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductID == T.mProductID).mInvoiceDescription;
                                        }
                                        else
                                        {
                                            strProductPkgDescription = p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductTypeID == nTransProductTypeID).mInvoiceDescription;
                                        }
                                    }

                                    // With package text, the row's own description is shown in
                                    // bold followed by a line break and the package text. Without
                                    // it, only the plain description appears.
                                    if (!string.IsNullOrEmpty(strProductPkgDescription))
                                    {
                                        strDescription = strDescription + "<b>" + T.mDescription + "</b><br>";
                                        strDescription = strDescription + strProductPkgDescription;
                                    }
                                    else
                                    {
                                        strDescription = strDescription + T.mDescription;
                                    }

                                }
                                else
                                {
                                    strDescription = strDescription + T.mDescription;
                                }
                            }
                            //#This ELSE Condition is applicable only for Packages that are made up of various products(accom,non accom ,etc).If these are stored in Rates tab take infoo from SRateName.PackageDetails
                            else
                            {
                                // Used for package rows whose details are summarised. The text
                                // comes from the package's rate name rather than from the monthly
                                // rates.
                                string strPackageDetails = "";
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                {
                                    if (SdlCache.RateNames != null)
                                    {
                                        foreach (SdhRateName ri in SdlCache.RateNames)
                                        {
                                            // The first cached rate name that matches the row's
                                            // mRateNameID, is a package and has non-empty
                                            // PackageDetails wins. The break stops the search
                                            // there.
                                            if (ri.RateNameID == T.mRateNameID && ri.IsPackage && !string.IsNullOrEmpty(ri.PackageDetails))
                                            {
                                                strPackageDetails = ri.PackageDetails;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (strPackageDetails.Length > 0)
                                {
                                    strDescription = strDescription + "<b>" + T.mDescription + "</b><br>";
                                    strDescription = strDescription + strPackageDetails;
                                }
                                else
                                {

                                    strDescription = strDescription + T.mDescription;
                                }
                            }
                            // Levies are gathered net of levy tax, whatever the summary setting.
                            // This keeps the footer from counting levy tax twice, since that tax
                            // goes into dTotLeviesTax.
                            TotLevies += T.mLevies - T.mLevyTaxes;
                            strReturn = strReturn + getTableData(strDescription, true, "left", 1);
                            // In standard-summary mode the quantity and unit price cells of
                            // accommodation rows are left blank. Every row in this pass is
                            // accommodation, so here the flag alone decides.
                            if (mActiveVenue.InvoiceStandardSummary && SdlCache.IsAccommodation(T.mProductID))
                            {
                                strReturn = strReturn + getTableData("", true, "center", 1);
                            }
                            else
                            {
                                strReturn = strReturn + getTableData(T.mQuantity.ToString(""), true, "center", 1);
                            }
                            if (mActiveVenue.InvoiceStandardSummary && SdlCache.IsAccommodation(T.mProductID))
                            {
                                strReturn = strReturn + getTableData("", true, "center", 1);
                            }
                            else
                            {
                                strReturn = strReturn + getTableData(T.mUnitPrice.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }
                            //#Here Overall Tax Level is taken care
                            if (!SdlCache.ActiveVenue.InvoiceStandardSummary)
                            {
                                // Without standard summary the tax cell shows only the row's own
                                // tax. With it, levy tax is folded in, so a tax of 15 with a levy
                                // tax of 2 shows 17.
                                strReturn = strReturn + getTableData(T.mTax.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }
                            else
                            {
                                strReturn = strReturn + getTableData((T.mTax + T.mLevyTaxes).CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }
                            if (!SdlCache.ActiveVenue.InvoiceStandardSummary)
                            {
                                strReturn = strReturn + getTableData(T.mAmount.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }
                            else
                            {
                                // In summary mode the total cell also includes the levies, so an
                                // amount of 115 with levies of 10 shows 125. The running totals
                                // below still use the separate parts.
                                strReturn = strReturn + getTableData((T.mAmount + T.mLevies).CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }

                            // Totals take the row's own tax and amount, not the levy-inclusive
                            // values shown. The levy parts go to their own totals, so nothing is
                            // counted twice.
                            dTotTax = dTotTax + T.mTax;
                            dTotAmnt = dTotAmnt + T.mAmount;
                            dSubTotal = dSubTotal + T.mAmount - T.mTax;

                            dTotLeviesAmnt = dTotLeviesAmnt + (T.mLevies - T.mLevyTaxes);
                            // dTotLeviesTax takes both the row tax and the levy tax, so after the
                            // charge passes it holds all charge-side tax. The footer tax figure is
                            // built from it.
                            dTotLeviesTax = dTotLeviesTax + (T.mTax + T.mLevyTaxes);

                            bAnyRoomEntries = true;

                            strReturn = strReturn + "</tr>";
                        }
                    }
                }

                // Second pass: every row whose product is not accommodation, drawn only when it
                // has a product or levy ID above zero. This covers other charges and stand-alone
                // levy rows.
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    //# non packages
                    if (!SdlCache.IsAccommodation(T.mProductID))
                    {
                        if (T.mProductID > 0 || T.mLevyID > 0)
                        {
                            strReturn = strReturn + "<tr>";
                            strReturn = strReturn + getTableData(T.mDateEffectiveShort, true, "left", 1);
                            string strDescription = "";
                            if (T.mPackageID < 0 || bPkgDetailsForAll || bShowPackageDetailsBySummary == true)
                            {
                                if (T.mPackageID > 0)
                                {
                                    int nTransProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                    // Shares the rate cache with the first pass, so a package
                                    // loaded there is reused without another load.
                                    if (p.mRateVals == null || p.mRateVals[0].mRateNameID != T.mPackageID)
                                    {
                                        p.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                    }

                                    string strProductPkgDescription = "";

                                    if (T.mPackageID > 1 && mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && p.mRateVals != null)
                                    {
                                        if (SdlCache.IsTypeNonAccommodation(nTransProductTypeID))
                                        {
                                            strProductPkgDescription = p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductID == T.mProductID).mInvoiceDescription;
                                        }
                                        else
                                        {
                                            strProductPkgDescription = p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductTypeID == nTransProductTypeID).mInvoiceDescription;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(strProductPkgDescription))
                                    {
                                        strDescription = strDescription + "<b>" + T.mDescription + "</b><br>";
                                        strDescription = strDescription + strProductPkgDescription;
                                    }
                                    else
                                    {
                                        strDescription = strDescription + T.mDescription;
                                    }
                                }
                                else
                                {
                                    strDescription = strDescription + T.mDescription;
                                }
                            }
                            //#This ELSE Condition is applicable only for Packages that are made up of various products(accom,non accom ,etc).If these are stored in Rates tab take infoo from SRateName.PackageDetails
                            else
                            {
                                string strPackageDetails = "";
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                {
                                    if (SdlCache.RateNames != null)
                                    {
                                        foreach (SdhRateName ri in SdlCache.RateNames)
                                        {
                                            if (ri.RateNameID == T.mRateNameID && ri.IsPackage && !string.IsNullOrEmpty(ri.PackageDetails))
                                            {
                                                strPackageDetails = ri.PackageDetails;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (strPackageDetails.Length > 0)
                                {
                                    strDescription = strDescription + "<b>" + T.mDescription + "</b><br>";
                                    strDescription = strDescription + strPackageDetails;
                                }
                                else
                                {

                                    strDescription = strDescription + T.mDescription;
                                }
                            }
                            TotLevies += T.mLevies - T.mLevyTaxes;
                            strReturn = strReturn + getTableData(strDescription, true, "left", 1);
                            // Unlike the first pass, quantity and unit price are always shown
                            // here, even in standard-summary mode.
                            strReturn = strReturn + getTableData(T.mQuantity.ToString(""), true, "center", 1);
                            strReturn = strReturn + getTableData(T.mUnitPrice.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);

                            //#Here Overall Tax Level is taken care
                            if (!SdlCache.ActiveVenue.InvoiceStandardSummary)
                            {
                                strReturn = strReturn + getTableData(T.mTax.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }
                            else
                            {
                                strReturn = strReturn + getTableData((T.mTax + T.mLevyTaxes).CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }

                            // Package rows, and every row in summary mode, show their amount plus
                            // levies. For example, an amount of 40 with levies of 5 shows 45,
                            // while other rows show 40.
                            if (T.mPackageID > 0 || SdlCache.ActiveVenue.InvoiceStandardSummary)
                            {
                                strReturn = strReturn + getTableData((T.mAmount + T.mLevies).CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }
                            else
                            {
                                strReturn = strReturn + getTableData(T.mAmount.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                            }

                            // Accumulated exactly as in the first pass, so both charge sections
                            // feed the same subtotal, tax and levy totals.
                            dTotTax = dTotTax + T.mTax;
                            dTotAmnt = dTotAmnt + T.mAmount;
                            dSubTotal = dSubTotal + T.mAmount - T.mTax;

                            dTotLeviesAmnt = dTotLeviesAmnt + (T.mLevies - T.mLevyTaxes);
                            dTotLeviesTax = dTotLeviesTax + (T.mTax + T.mLevyTaxes);

                            // Rows from this pass also set the flag, so the separator appears
                            // whenever any charge or levy row was drawn.
                            bAnyRoomEntries = true;

                            strReturn = strReturn + "</tr>";
                        }
                    }
                }

                //# separator

                if (bAnyRoomEntries)
                {
                    // The separator goes after both charge sections and before any payment or
                    // expense row.
                    strReturn = strReturn + "<tr>";//#########Row with No border
                    // The last argument is 6 here, matching the six header columns, where every
                    // other cell in this table passes 1.
                    strReturn = strReturn + getTableData("&nbsp;", false, "left", 6);
                    strReturn = strReturn + "</tr>";
                }
                //# payments
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    // Third pass: rows carrying a payment type or an expense type. They appear
                    // after all charges.
                    if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                    {
                        strReturn = strReturn + "<tr>";

                        // Payment rows are dated by their bank date, and expense rows by their
                        // effective date.
                        if (T.mPaymentTypeID > 0)
                            strReturn = strReturn + getTableData(T.mBankDateShort, true, "left", 1);
                        else
                            strReturn = strReturn + getTableData(T.mDateEffectiveShort, true, "left", 1);


                        string strDescription = "";
                        if (T.mPackageID < 0 || bPkgDetailsForAll || bShowPackageDetailsBySummary == true)
                        {
                            if (T.mPackageID > 0)
                            {
                                int nTransProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                if (p.mRateVals == null || p.mRateVals[0].mRateNameID != T.mPackageID)
                                {
                                    p.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                }

                                string strProductPkgDescription = "";

                                // Unlike the charge passes, this test has no package-ID-above-1
                                // condition, so any package ID above zero can pick up package text
                                // here.
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && p.mRateVals != null)
                                {
                                    if (SdlCache.IsTypeNonAccommodation(nTransProductTypeID))
                                    {
                                        strProductPkgDescription = p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductID == T.mProductID).mInvoiceDescription;
                                    }
                                    else
                                    {
                                        strProductPkgDescription = p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductTypeID == nTransProductTypeID).mInvoiceDescription;
                                    }
                                }

                                if (!string.IsNullOrEmpty(strProductPkgDescription))
                                {
                                    strDescription = strDescription + "<b>" + T.mDescription + "</b><br>";
                                    strDescription = strDescription + strProductPkgDescription;
                                }
                                else
                                {
                                    strDescription = strDescription + T.mDescription;
                                }
                            }
                            else
                            {
                                strDescription = strDescription + T.mDescription;
                            }
                        }
                        else
                        {
                            string strPackageDetails = "";
                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                            {
                                if (SdlCache.RateNames != null)
                                {
                                    foreach (SdhRateName ri in SdlCache.RateNames)
                                    {
                                        if (ri.RateNameID == T.mRateNameID && ri.IsPackage && !string.IsNullOrEmpty(ri.PackageDetails))
                                        {
                                            strPackageDetails = ri.PackageDetails;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (strPackageDetails.Length > 0)
                            {
                                strDescription = strDescription + "<b>" + T.mDescription + "</b><br>";
                                strDescription = strDescription + strPackageDetails;
                            }
                            else
                            {

                                strDescription = strDescription + T.mDescription;
                            }
                        }

                        // Payment and expense cells show the row's raw quantity, unit price, tax
                        // and amount, with no levies folded in and no summary blanking.
                        strReturn = strReturn + getTableData(strDescription, true, "left", 1);
                        strReturn = strReturn + getTableData(T.mQuantity.ToString(""), true, "center", 1);
                        strReturn = strReturn + getTableData(T.mUnitPrice.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                        strReturn = strReturn + getTableData(T.mTax.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                        strReturn = strReturn + getTableData(T.mAmount.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                        // This amount adds to dTotAmnt, which is not used in the footer. The
                        // footer takes expenses from dTotExpenseAmnt (net) plus dTotExpTax, and
                        // payments from dTotPaymentNet plus dTotPaymentTax.
                        dTotAmnt = dTotAmnt + T.mAmount;

                        // The expense test comes first, so a row with both an expense type and a
                        // payment type is totalled as an expense only.
                        if (T.mExpenseTypeID > 0)
                        {
                            dTotExpNet = dTotExpNet + T.mAmount - T.mTax;
                            dTotExpTax = dTotExpTax + T.mTax;
                            dTotAmnt = dTotAmnt + T.mAmount;
                            dTotExpenseAmnt = dTotExpenseAmnt + T.mAmount - T.mTax;
                        }
                        else if (T.mPaymentTypeID > 0)
                        {
                            // Payments are split into net and tax. The net part enters the footer
                            // grand total, and the tax part is folded into the expense tax below.
                            dTotPaymentNet = dTotPaymentNet + T.mAmount - T.mTax;
                            dTotPaymentTax = dTotPaymentTax + T.mTax;
                            dTotPaymentAmnt = dTotPaymentAmnt + T.mAmount;
                        }

                        // Setting the flag here has no effect on the separator, which has already
                        // been decided before this pass.
                        bAnyRoomEntries = true;

                        strReturn = strReturn + "</tr>";
                    }
                }
            }


            // Payment tax is merged into the expense tax so that a single figure carries all
            // non-charge tax into the footer.
            dTotExpTax = dTotExpTax + dTotPaymentTax;

            // dGrandTotal is the footer's tax-column figure: charge tax plus levy tax plus expense
            // tax plus payment tax.
            dGrandTotal = dTotLeviesTax + dTotExpTax;
            // Adds the net charges, net expenses and net levies to all tax. For example, one
            // charge of 115 with tax 15 gives a subtotal of 100 and a tax total of 15, so dTotNet
            // is 115. Adding a payment row of -115 with no tax then brings the footer total to 0.
            dTotNet = dSubTotal + dTotExpenseAmnt + TotLevies + dGrandTotal;

            // Despite its name, dTotQty holds the footer grand total: net charges and expenses
            // plus all tax plus the net payment amounts. It is never a count of quantities.
            dTotQty = dTotNet + dTotPaymentNet;

            // The footer leaves the first three columns empty, then shows the Total label under
            // unit price, the tax figure under tax and the grand total under total.
            strReturn = strReturn + "<tr>";
            strReturn = strReturn + "<th colspan=\"3\" style=\"background-color:" + strColor + "\"></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;\"><span style=\"color:" + strColor + "\">Total:</span></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;\"><span style=\"color:" + strColor + "\">" + dGrandTotal.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            strReturn = strReturn + "<th style=\"background-color:" + strColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;\"><span style=\"color:" + strColor + "\">" + dTotQty.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            strReturn = strReturn + "</tr>";

            strReturn = strReturn + "</tbody>";
            strReturn = strReturn + "</table>";

            return strReturn;

        }
        #endregion
        #region getTransactionsWithoutTax

        /// <summary>
        /// Returns a five-column table (date, description, quantity, unit price, total) with no tax
        /// column and no sections. Every row of the list is drawn in its given order, with no
        /// filtering by product, levy, payment or expense. A null list gives the header, a blank
        /// row and a zero total.
        /// </summary>
        private string getTransactionsWithoutTax(Enums.HTMLDocType pHTMLDocType, List<SdhTransaction.sTransDispInfo> pTrans)
        {
            // The header cells here carry no colour styling, unlike the taxed table, so they take
            // the document's default colours.
            string strReturn = "<table cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/  width:100%\">";

            strReturn = strReturn + "<tbody>";
            strReturn = strReturn + "<tr>";
            strReturn = strReturn + "<th style=\"font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:14%\">Date</th>";
            strReturn = strReturn + "<th style=\"font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:36%\">Description</th>";
            strReturn = strReturn + "<th style=\"font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; width:15%\">Qty</th>";
            strReturn = strReturn + "<th style=\"font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:15%\">Unit Price</th>";
            strReturn = strReturn + "<th style=\"font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:20%\">Total</th>";
            strReturn = strReturn + "</tr>";

            // Same venue flags as in the taxed table. They decide whether a package row shows
            // per-product text or package-level text.
            bool bShowPackageDetailsBySummary = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0;
            bool bPkgDetailsForAll = !mActiveVenue.InvoiceSummarisePackages;
            decimal dTotQty = 0;

            // Declared outside the loop, but every branch below assigns it in full, so no text
            // carries over from one row to the next.
            string strDescription = "";
            if (pTrans != null)
            {
                // A separate rate cache for this method. It is reloaded when the package changes,
                // using the month and year of the row that triggers the load.
                SdhMonthRates p = new SdhMonthRates();
                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                {
                    if (T.mPackageID < 0 || bPkgDetailsForAll || bShowPackageDetailsBySummary == true)
                    {
                        if (T.mPackageID > 0)
                        {
                            int nTransProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                            if (p.mRateVals == null || p.mRateVals[0].mRateNameID != T.mPackageID)
                            {
                                p.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                            }

                            var v = "";
                            // There is no package-ID-above-1 condition here. A null mRateVals is
                            // handled inline and yields empty text, which falls back to the plain
                            // description.
                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                            {
                                if (SdlCache.IsTypeNonAccommodation(nTransProductTypeID))
                                {
                                    v = p.mRateVals == null ? 
                                        "" : 
                                        p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductID == T.mProductID).mInvoiceDescription;
                                }
                                else
                                {
                                    v = p.mRateVals == null ? 
                                        "" : 
                                        p.mRateVals.FirstOrDefault(sPkg => sPkg.mProductTypeID == nTransProductTypeID).mInvoiceDescription;
                                }
                            }

                            if (!string.IsNullOrEmpty(v))
                            {
                                // With package text, the bold description and the text replace
                                // strDescription rather than appending to it.
                                strDescription = "<b>" + T.mDescription + "</b><br>" + v;
                            }
                            else
                            {
                                strDescription = T.mDescription;
                            }
                        }
                        else
                        {
                            strDescription = T.mDescription;
                        }
                    }
                    else
                    {
                        string strPackageDetails = "";
                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                        {
                            if (SdlCache.RateNames != null)
                            {
                                foreach (SdhRateName ri in SdlCache.RateNames)
                                {
                                    // The first matching package rate name with non-empty details
                                    // wins, as in the taxed table.
                                    if (ri.RateNameID == T.mRateNameID && ri.IsPackage && !string.IsNullOrEmpty(ri.PackageDetails))
                                    {
                                        strPackageDetails = ri.PackageDetails;
                                        break;
                                    }
                                }
                            }
                        }

                        if (strPackageDetails.Length > 0)
                        {
                            strDescription = "<b>" + T.mDescription + "</b><br>" + strPackageDetails;
                        }
                        else
                        {
                            strDescription = T.mDescription;
                        }

                    }


                    // Each row gets date, description, quantity, derived unit price and amount.
                    // Levies and tax are never shown separately here.
                    strReturn = strReturn + "<tr>";
                    strReturn = strReturn + getTableData(T.mDateEffectiveShort, true, "left", 1);
                    strReturn = strReturn + getTableData(strDescription, true, "left", 1);

                    strReturn = strReturn + getTableData(T.mQuantity.ToString(""), true, "center", 1);
                    // The unit price here is derived as amount divided by quantity, not taken from
                    // mUnitPrice. For example, 300 over 3 gives 100. A row whose quantity is zero
                    // shows mUnitPrice instead.
                    strReturn = strReturn + getTableData((T.mQuantity != 0 ? T.mAmount / T.mQuantity : T.mUnitPrice).CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                    strReturn = strReturn + getTableData(T.mAmount.CurrenceyFormat(mActiveVenue.CurrencySymbol), true, "right", 1);
                    strReturn = strReturn + "</tr>";

                    // The total adds every row's amount, payments and expenses included, in
                    // whatever sign the data carries.
                    dTotQty = dTotQty + T.mAmount;
                }
            }
            // A blank row spanning all five columns separates the rows from the footer.
            strReturn = strReturn + "<tr>";
            strReturn = strReturn + getTableData("", true, "left", 5);
            strReturn = strReturn + "</tr>";

            strReturn = strReturn + "<tr>";
            strReturn = strReturn + "<th colspan=\"3\"></th>";
            // The label is built through getTableData with bold text, while the total figure sits
            // in a header cell aligned right under the Total column.
            strReturn = strReturn + getTableData("<b>Total:</b>", true, "right", 1);
            strReturn = strReturn + "<th style=\"text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle\">" + dTotQty.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</th>";
            strReturn = strReturn + "</tr>";

            strReturn = strReturn + "</tbody>";
            strReturn = strReturn + "</table>";

            return strReturn;
        }
        #endregion

    }
}
