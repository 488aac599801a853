/*
 * Fills a purchase order Word template by walking the active document's bookmarks and, at a
 * bookmark named "Details" or "Details2", typing one table row per product line, then writing
 * summary totals into cells reached by fixed numbers of cell moves. The Word selection is the
 * shared cursor: each value is inserted at it and the cursor then moves one cell right, so the
 * template's column order and summary cell positions must match the move counts here. Tax is
 * backed out of tax-inclusive prices using pTaxPercentage, inline for "Details" and through
 * removeTax and getTaxAmount for "Details2". getBalance separately sums transaction amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Word = Microsoft.Office.Interop.Word;
using System.Data;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Adds up mAmount over the transactions; a null or empty list gives 0, and amounts 10 and
        /// -3 give 7.
        /// </summary>
        private decimal getBalance(List<BelraBex.SdhTransaction.sTransDispInfo> pTrans)
        {
            decimal lBalance = 0;

            if (pTrans != null)
                foreach (BelraBex.SdhTransaction.sTransDispInfo tran in pTrans)
                    lBalance = lBalance + tran.mAmount;

            return lBalance;
        }

        /// <summary>
        /// Edits the active document in place and returns the same application object. The
        /// pProductDetailsList argument is overwritten before use, so the rows come from
        /// getProductsList(pOrderNo).
        /// </summary>
        public Word.Application LoadPurchaseOrderBookMarks(Word.Application pWordApp, List<BelraBex.Structs.PurchaseOrderDetailsStruct> pProductDetailsList, decimal pTaxPercentage, decimal pDeliveryTaxAmount, decimal pDiscountTaxAmount, decimal pDiscountAmount, decimal pDeliveryAmount, string pOrderNo)
        {
            // These are boxed as objects because the Word interop methods take them by ref: move
            // one cell, with wdMove collapsing the selection, and insert one row at a time.
            object unit = 1;
            object rows = 1;
            object objUnitCell = Word.WdUnits.wdCell;
            object objTypeMove = Word.WdMovementType.wdMove;

            foreach (Word.Bookmark book in pWordApp.ActiveDocument.Bookmarks)
            {
                // The list is fetched again for every bookmark in the document, including
                // bookmarks that match neither case.
                pProductDetailsList = this.getProductsList(pOrderNo);

                switch (book.Name)
                {
                    case "Details":
                        {
                            decimal totalNetAmount = 0;
                            decimal totalAmount = 0;
                            decimal grossAmount = 0;
                            decimal netAmount = 0;
                            // Selecting the bookmark puts the cursor in the first cell where
                            // product rows start.
                            book.Select();

                            foreach (BelraBex.Structs.PurchaseOrderDetailsStruct item in pProductDetailsList)
                            {
                                // Despite its name, this holds the tax portion of the inclusive
                                // price: 115 at 15% gives 115 - 115/1.15 = 15. Lines marked
                                // ExcludeTax carry no tax.
                                netAmount = item.ExcludeTax == true ? 0 : item.PriceIncl - (item.PriceIncl / (1 + (pTaxPercentage / 100)));

                                // Each product row fills five cells in order: name, description,
                                // units ordered, tax, price including tax.
                                pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetProductName(item.ProductID));
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetProductDescription(item.ProductID));
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(item.UnitsOrdered.ToString());
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                // The currency symbol is joined as literal text in front of the
                                // custom format, so 1234.5 with symbol "$" prints "$1,234.50".
                                pWordApp.Selection.InsertAfter(netAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(item.PriceIncl.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                // A non-empty remark gets a row of its own, and the cursor is
                                // moved two cells before the remark is written with a " ** "
                                // prefix.
                                if (item.Remarks != String.Empty)
                                {
                                    pWordApp.Selection.InsertRowsBelow(ref rows);

                                    pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);
                                    pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                    pWordApp.Selection.InsertAfter(" ** " + item.Remarks);
                                }
                                // A blank row is added and entered so the next product, or the
                                // summary moves, start from it.
                                pWordApp.Selection.InsertRowsBelow(ref rows);
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                totalAmount += item.PriceIncl;
                                totalNetAmount += netAmount;
                            }

                            // The tax-exclusive subtotal: inclusive 115 minus tax 15 gives 100.
                            grossAmount = totalAmount - totalNetAmount;

                            // Delivery and discount tax adjust the tax total, and their amounts
                            // adjust the grand total; with delivery 10 (tax 1.30) and discount 5
                            // (tax 0.65), tax 15 becomes 15.65 and total 115 becomes 120.
                            totalNetAmount += pDeliveryTaxAmount - pDiscountTaxAmount;
                            totalAmount += pDeliveryAmount - pDiscountAmount;

                            // Thirteen cell moves lead from the last blank row to the subtotal
                            // cell; this count depends on the template layout.
                            for (int i = 0; i < 13; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(grossAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            // Each gap of four moves equals one less than the five cells written
                            // per product row; the values follow as subtotal, delivery, discount
                            // shown negative, tax, total.
                            for (int i = 0; i < 4; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(pDeliveryAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 4; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter((-pDiscountAmount).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 4; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(totalNetAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 4; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(totalAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            break;
                        }

                    // Rows here have six cells: name, units ordered, unit of measure, price
                    // including tax, tax, price excluding tax.
                    case "Details2":
                        {
                            decimal totalNetAmount = 0, totalGrossAmount = 0, totalAmount = 0;
                            book.Select();

                            foreach (BelraBex.Structs.PurchaseOrderDetailsStruct P in pProductDetailsList)
                            {
                                // Relies on each ordered product being present in the cached
                                // Products list.
                                int ProductUOM = JalvaVel.SdlCache.Products.Find(PP => PP.ProductID == P.ProductID).MeasurementID;
                                string productMeasurements = "";
                                decimal strPriceExclTax = removeTax(pTaxPercentage, P.PriceIncl);
                                // The exclusive price is rounded to two decimals by formatting and
                                // parsing, and tax is what remains: 10 at 15% gives 8.6956...,
                                // rounded to 8.70, so tax is 1.30.
                                decimal mNetAmount = Convert.ToDecimal(strPriceExclTax.ToString("0.00"));
                                decimal grossAmount = P.ExcludeTax == true ? 0 : P.PriceIncl - mNetAmount;

                                // A measurement ID of 0, or a cached name of "Unspecified", falls
                                // back to "Litre" or "Kilogram"; other measurement types print
                                // "Units".
                                switch (JalvaVel.SdlCache.GetProductMeasurementType(P.ProductID))
                                {
                                    case BelraBex.Enums.MeasurementTypes.Volumes:
                                        productMeasurements = ProductUOM > 0 ? JalvaVel.SdlCache.ProductVolumes.Find(V => V.VolumeID == ProductUOM).Name.ToString() : "Litre";
                                        if (productMeasurements == "Unspecified")
                                        {
                                            productMeasurements = "Litre";
                                        }
                                        break;
                                    case BelraBex.Enums.MeasurementTypes.Weights:
                                        productMeasurements = ProductUOM > 0 ? JalvaVel.SdlCache.ProductWeights.Find(W => W.WeightID == ProductUOM).Name.ToString() : "Kilogram";
                                        if (productMeasurements == "Unspecified")
                                        {
                                            productMeasurements = "Kilogram";
                                        }
                                        break;
                                    default:
                                        productMeasurements = "Units";
                                        break;
                                }

                                pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetProductName(P.ProductID));
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(P.UnitsOrdered.ToString());
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(productMeasurements.ToString());
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(P.PriceIncl.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                pWordApp.Selection.InsertAfter(grossAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                // With no tax on the line, the exclusive price equals PriceIncl.
                                pWordApp.Selection.InsertAfter((P.PriceIncl - grossAmount).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.InsertRowsBelow(ref rows);
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                                // The names run crosswise: totalGrossAmount sums exclusive prices
                                // and totalNetAmount sums tax.
                                totalGrossAmount += (P.PriceIncl - grossAmount);
                                totalNetAmount += grossAmount;
                            }

                            totalNetAmount += pDeliveryTaxAmount - pDiscountTaxAmount;
                            // Grand total equals exclusive subtotal plus all tax plus delivery
                            // minus discount; 8.70 + 1.30 + (10 - 5) + (1.30 - 0.65) gives 15.65.
                            decimal grossAmountTotal = totalGrossAmount + totalNetAmount + (pDeliveryAmount - pDiscountAmount);

                            // Sixteen moves reach the first summary cell, and the gaps of five
                            // match the six cells of each product row; both depend on the
                            // template.
                            for (int i = 0; i < 16; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(totalGrossAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 5; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(pDeliveryAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 5; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter((-pDiscountAmount).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 5; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter((totalNetAmount).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            for (int i = 0; i < 5; i++)
                                pWordApp.Selection.MoveRight(ref objUnitCell, ref unit, ref objTypeMove);

                            pWordApp.Selection.InsertAfter(grossAmountTotal.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            break;
                        }
                }
            }

            // Every matching bookmark has already been filled in the active document.
            return pWordApp;
        }

        /// <summary>
        /// Gives the amount without tax, amount / (1 + p/100): 115 at 15% gives 100.
        /// </summary>
        private static decimal removeTax(decimal pTaxPercentage, decimal pAmountInc)
        {
            return (pAmountInc - getTaxAmount(pTaxPercentage, pAmountInc)); ;
        }

        /// <summary>
        /// The local first holds the exclusive price and is then reused for the tax, so 115 at 15%
        /// goes 100 then 15. A percentage of -100 makes the divisor zero, and decimal division then
        /// throws DivideByZeroException.
        /// </summary>
        private static decimal getTaxAmount(decimal pTaxPercentage, decimal pAmountIncl)
        {
            decimal lPriceExTax = 0;
            lPriceExTax = pAmountIncl / (1 + (pTaxPercentage / 100));
            lPriceExTax = pAmountIncl - lPriceExTax;
            return lPriceExTax;
        }
    }
}
