/*
 * Fills the bookmarks of the active Word document with invoice text built from transaction and
 * reservation lists. The method walks every bookmark in the active document and switches on its
 * name. Header bookmarks get fixed column titles. Row bookmarks get one line per matching
 * transaction or reservation. Most cases select the bookmark and append text with repeated
 * Selection.InsertAfter calls, using tabs between columns and a carriage return after each row;
 * the "Transactions" bookmark instead moves cell by cell through a Word table and inserts rows as
 * it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Word = Microsoft.Office.Interop.Word;
using JalvaVel;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Only bookmarks whose names match a case below are touched; any other bookmark is left as
        /// it is, so a template can use any subset of these names. Header cases need neither list.
        /// Row cases check their own list for null and, if it is null, only select the bookmark.
        /// The same application object is returned for the caller to keep using.
        /// </summary>
        public Word.Application LoadWordInvoiceBookMarks(Word.Application pWordApp, List<BelraBex.SdhTransaction.sTransDispInfo> pTrans, List<BelraBex.SdhReservation> pReses)
        {

            // count, unit and move are held as object because the interop MoveRight call takes
            // them by reference. Together they mean "move one table cell, collapsing rather than
            // extending the selection". Only the "Transactions" case uses them.
            object count = 1;
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            object move = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            // resname is reused across rows in the v2/v3/v5 row cases and is overwritten for every
            // item before it is written.
            string resname = string.Empty;


            // The foreach runs over the live Bookmarks collection of whichever document is active
            // when the method is called, so the caller must open or activate the target template
            // first.
            foreach (Word.Bookmark WordBook in pWordApp.ActiveDocument.Bookmarks)
            {
                // Names are compared exactly and are case-sensitive, so a bookmark spelled "tr_hd"
                // matches no case and is skipped.
                switch (WordBook.Name)
                {
                    // Column titles for the TR_001 rows: Date, an empty column, Description, the
                    // tax column, then Amount. The two tabs after "Date" line up with the two tabs
                    // each TR_001 row writes after its date.
                    case "TR_Hd":
                        WordBook.Select();
                        // Selection.InsertAfter extends the selection to cover the text it
                        // inserts, so each later call appends after the previous one and the
                        // header reads left to right in call order.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        // The tax column title comes from SdlCache.GetDefaultTaxName rather than a
                        // fixed string, so it follows whatever name that cache returns.
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Amount");
                        // The header ends with a tab, not a carriage return, so it adds no
                        // paragraph break after itself.
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;


                    // Charge rows. An item is listed if it has a product or a levy. Otherwise it
                    // is listed only when it has no product, levy, expense type or payment type at
                    // all. Items that carry only a payment or expense ID are left out here and
                    // appear under TRPay_001 instead.
                    case "TR_001":
                        WordBook.Select();
                        // With a null list the bookmark is still selected but nothing is inserted.
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // An item with a product or levy and also a payment or expense ID
                                // passes this test. It is written here and again by the TRPay_001
                                // case if that bookmark is also present.
                                if (item.mProductID > 0 || item.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // The "0.00" format always gives two decimals with no currency
                                    // symbol, for example 12.5 becomes "12.50" and 7 becomes
                                    // "7.00".
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    // Character 13 ends the paragraph in Word, so each transaction
                                    // becomes its own line under the bookmark.
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                                else
                                {
                                    // This branch only runs when the product and levy IDs are both
                                    // zero or less. Only items with all four IDs at zero or below
                                    // are written, for example an adjustment line with no type
                                    // attached.
                                    if (item.mProductID <= 0 && item.mLevyID <= 0 && item.mExpenseTypeID <= 0 && item.mPaymentTypeID <= 0)
                                    {
                                        pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mTax.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                    }

                                }
                            }
                        }
                        break;

                    // The payments header has the same columns as TR_Hd, so payment rows line up
                    // under the same titles.
                    case "TRPay_Hd":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;


                    // Payment and expense rows. These are the items with a payment or expense type
                    // ID above zero, written in the same Date/blank/Description/tax/Amount layout
                    // as TR_001.
                    case "TRPay_001":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // Product and levy IDs are not checked, so an item with both a
                                // product and a payment ID is written here as well as in the
                                // charge list.
                                if (item.mPaymentTypeID > 0 || item.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;

                    // Writes every item that SdlCache.IsAccommodation reports as not
                    // accommodation, using the same columns as TR_001. Which items pass, including
                    // payments or items with no product, is decided entirely by that cache call.
                    case "TR_002":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // The product ID is passed as is, even when it is zero or
                                // negative. The answer for those values depends on the cache.
                                if (!SdlCache.IsAccommodation(item.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;

                    // One header shared by three layouts. v2 and v3 give Date, Description, Folio,
                    // Quantity, Amount, and v5 adds the tax column before Amount. The bookmark
                    // name is checked again inside the case to tell them apart.
                    case "TR_Hdv2":
                    case "TR_Hdv3":
                    case "TR_Hdv5":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Folio");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        // Only TR_Hdv5 gets the tax column. Rows written by the matching TR_001v5
                        // case add their tax value at the same position.
                        if (WordBook.Name == "TR_Hdv5")
                        {
                            pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        }
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // Same filter as TR_001, but each product or levy row also carries a folio
                    // column and a quantity column. The description is cut to 43 characters and
                    // the folio text to 30, which keeps long values from pushing later columns
                    // past their tab stops.
                    case "TR_001v2":
                    case "TR_001v3":
                    case "TR_001v5":

                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (item.mProductID > 0 || item.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // Truncation, for example: a 50-character description keeps
                                    // its first 43 characters, and a 20-character one is written
                                    // whole. The length check prevents Substring from running past
                                    // the end of the string.
                                    pWordApp.Selection.InsertAfter(item.mDescription.Substring(0, (item.mDescription.Length > 43 ? 43 : item.mDescription.Length)));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // The folio column shows the original reservation when the
                                    // item has one above zero, and otherwise the item's own
                                    // reservation. Either way the text is the ID, " - ", then the
                                    // name returned by GetGuestName. For example, ID 1024 with
                                    // name "Smith" gives "1024 - Smith".
                                    if (item.mOriginalReservationID > 0)
                                    {
                                        resname = item.mOriginalReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(item.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        resname = item.mReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(item.mReservationID);
                                    }

                                    // resname is cut to 30 characters. With a long guest name,
                                    // "1024 - " uses 7 of them and the name gets the other 23.
                                    pWordApp.Selection.InsertAfter(resname.Substring(0, (resname.Length > 30 ? 30 : resname.Length)));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // Quantity uses the type's default ToString, with no fixed
                                    // decimals or currency.
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // The tax value is written only for the v5 layout, to match
                                    // the extra header column from TR_Hdv5.
                                    if (WordBook.Name == "TR_001v5")
                                    {
                                        pWordApp.Selection.InsertAfter(item.mTax.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    }
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                                else
                                {
                                    // Items with no product, levy, expense or payment are written
                                    // with the description in full, then three tabs and the
                                    // amount. No folio, quantity or tax values are written,
                                    // whichever of the three bookmark names matched.
                                    if (item.mProductID <= 0 && item.mLevyID <= 0 && item.mExpenseTypeID <= 0 && item.mPaymentTypeID <= 0)
                                    {
                                        pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        // Together with the tab after the description, these tabs
                                        // move the amount past the folio and quantity columns.
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                    }

                                }
                            }
                        }
                        break;

                    // Payment header for the v2 layout. The three tabs after Description skip the
                    // folio and quantity columns of the TR_Hdv2 table, so Amount sits in the same
                    // column as the charge amounts.
                    case "TRPay_Hdv2":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // Payment and expense rows in the v2 layout: date, description, three tabs,
                    // then the amount. No folio, quantity or tax is written.
                    case "TRPay_001v2":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // Same test as TRPay_001, so charge items that also carry a
                                // payment or expense ID appear here too.
                                if (item.mPaymentTypeID > 0 || item.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;

                    // Non-accommodation items in the v2 layout, with the same tab pattern as
                    // TRPay_001v2 and no tax column.
                    case "TR_002v2":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // As in TR_002, the choice of which items pass rests entirely on
                                // SdlCache.IsAccommodation.
                                if (!SdlCache.IsAccommodation(item.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;

                    // Payment header for the v3 layout: Date, Description, an empty column, then
                    // Amount, with two tabs between Description and Amount.
                    case "TRPay_Hdv3":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // Payment and expense rows for the v3 layout. Items with a payment type take
                    // the first branch. Items with only an expense type take the second. Both
                    // branches write the same columns with two tabs before the amount, matching
                    // TRPay_Hdv3.
                    case "TRPay_001v3":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // An item with both a payment and an expense ID takes this branch
                                // only, so it is written once.
                                if (item.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                                else if (item.mExpenseTypeID > 0)
                                {
                                    // Expense-only rows use the same date field and layout as
                                    // payment rows in this layout.
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }

                        }
                        break;

                    // Non-accommodation rows for the v3 layout, with three tabs between the
                    // description and the amount.
                    case "TR_002v3":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(item.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;

                    // The v4 header has the same columns as TR_Hd. The v4 row cases differ only in
                    // adding the currency symbol to their amounts.
                    case "TR_Hdv4":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // Same item filter and column order as TR_001, but the tax and amount carry
                    // the active venue's currency symbol.
                    case "TR_001v4":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (item.mProductID > 0 || item.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // Adding SdlCache.ActiveVenueCurrencySymbol to the format
                                    // string puts the symbol in front of the number. With symbol
                                    // "$", a tax of 4.5 is written as "$4.50".
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                                else
                                {
                                    // Same all-IDs-zero fallback as in TR_001, also written with
                                    // currency-prefixed values.
                                    if (item.mProductID <= 0 && item.mLevyID <= 0 && item.mExpenseTypeID <= 0 && item.mPaymentTypeID <= 0)
                                    {
                                        pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                        pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                    }

                                }
                            }
                        }
                        break;

                    // Payment header for the v4 layout, with the same columns as TR_Hdv4.
                    case "TRPay_Hdv4":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // Payment and expense rows in the v4 layout, using the same ID test as
                    // TRPay_001 and currency-prefixed tax and amount.
                    case "TRPay_001v4":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (item.mPaymentTypeID > 0 || item.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;

                    // Header for the reservation list: Product, Product Description, Guest Name,
                    // Adults, Children.
                    case "GR_Hd":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Product");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Product Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Guest Name");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Adults");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Children");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // One line per reservation from pReses, not from the transaction list. Each
                    // line gives the product name and description from the cache, the contact's
                    // title and surname, the adult count and the total child count.
                    case "GR_List":
                        WordBook.Select();
                        if (pReses != null)
                        {
                            foreach (BelraBex.SdhReservation item in pReses)
                            {
                                // Name and description are both looked up by the reservation's
                                // ProductID through SdlCache.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductName(item.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(item.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                // The guest column uses the reservation's ContactID, so it shows
                                // the booking contact's title and surname as returned by
                                // GetContactTitleSurname.
                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(item.ContactID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                pWordApp.Selection.InsertAfter(item.Adults.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                // The Children column adds the three child counts together. For
                                // example, Child1 = 1, Child2 = 2 and Child3 = 0 give "3".
                                pWordApp.Selection.InsertAfter((item.Child1 + item.Child2 + item.Child3).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                // Each reservation line ends with a tab and then a carriage
                                // return, matching the trailing tab after the last header title.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                            }
                        }
                        break;

                    // Header for the grouped transaction list: Date, Description, Receipt,
                    // Quantity, Price P/N, Total.
                    case "GRP_TransHd":
                        WordBook.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Receipt");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Price P/N");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                        pWordApp.Selection.InsertAfter("Total");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab

                        break;

                    // Writes the transactions in four passes over the same list, so rows appear
                    // grouped in the order products, levies, expenses, payments, with the list's
                    // own order kept inside each group. An item whose IDs match more than one
                    // group is written once per matching pass.
                    case "GRP_Trans":
                        WordBook.Select();
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // Product pass. Each row gives the date, description, receipt,
                                // quantity, a unit price for accommodation only, and the
                                // currency-prefixed total.
                                if (item.mProductID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // The per-night price is filled in only when
                                    // SdlCache.IsAccommodation says the product is accommodation.
                                    // Other products get an empty column so the total still lands
                                    // under Total.
                                    if (SdlCache.IsAccommodation(item.mProductID))
                                    {
                                        // The per-night price is the total divided by the
                                        // quantity. For example, an amount of 300 for a quantity
                                        // of 3 gives 100, written as "$100.00" when the symbol is
                                        // "$".
                                        pWordApp.Selection.InsertAfter((item.mAmount / item.mQuantity).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    }
                                    else
                                    {
                                        // Inserting an empty string adds nothing. The tab that
                                        // follows keeps the price column empty.
                                        pWordApp.Selection.InsertAfter("");
                                    }
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }

                            // Levy pass. The rows have the same columns, but the price column is
                            // always blank.
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // Only the levy ID is checked. A product item that also has a levy
                                // ID is written here a second time.
                                if (item.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    // Levy, expense and payment rows leave Price P/N blank in
                                    // every case.
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                            // Expense pass. It comes after levies and before payments, in the same
                            // column layout.
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (item.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                            // Payment pass. It is written last, so payments follow all charges
                            // under the bookmark.
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (item.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //tab
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString()); //cr
                                }
                            }
                        }
                        break;


                    // Writes into a Word table rather than tab-separated text. The selection is
                    // expected to start in a table cell, and each value goes into the next cell to
                    // the right. Product and levy rows are written first and payment or expense
                    // rows after them. Running totals are built up in the same loop.
                    case "Transactions":
                        // The totals are local to this case and start at zero each time a
                        // "Transactions" bookmark is found.
                        decimal _paymentTotal = 0;
                        decimal _levyTotal = 0;
                        decimal _taxTotal = 0;
                        decimal _amountTotal = 0;
                        // Net total means amount minus tax, counted for product items only.
                        decimal _netTotal = 0;
                        decimal _taxonNetTotal = 0;
                        // rowCount is an object for the same by-reference interop reason as count:
                        // InsertRowsBelow adds one row each time it is called.
                        object rowCount = 1;
                        // tabline records that at least one row has already been written. The
                        // payment pass uses it to decide whether it needs a new row before
                        // writing.
                        bool tabline = false;

                        WordBook.Select();
                        if (pTrans != null)
                        {
                            // First pass: it updates the totals for every item, then writes a
                            // table row for each product or levy item.
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                // Payments and expenses add to the tax and amount totals, and
                                // payments also add to the payment total. Since this check runs
                                // first, an item with both a payment and a product ID is counted
                                // here and not in the product branch.
                                if (item.mPaymentTypeID > 0 || item.mExpenseTypeID > 0)
                                {
                                    _taxTotal += item.mTax;
                                    _amountTotal += item.mAmount;
                                    // An expense-only item adds to the tax and amount totals but
                                    // not to the payment total.
                                    if (item.mPaymentTypeID > 0)
                                    {
                                        _paymentTotal += item.mAmount;
                                    }
                                }
                                else if (item.mProductID > 0)
                                {
                                    // Product items add their levies, tax and amount. For example,
                                    // amount 110 and tax 10 add 100 to the net total and 10 to the
                                    // tax-on-net total.
                                    _levyTotal += item.mLevies;
                                    _taxTotal += item.mTax;
                                    _amountTotal += item.mAmount;
                                    // The net total is the amount minus the tax, so amounts are
                                    // treated as tax-inclusive here.
                                    _netTotal += item.mAmount - item.mTax;
                                    _taxonNetTotal += item.mTax;
                                }

                                // Items with a product or levy become table rows, which includes
                                // levy-only items that added nothing to the totals above.
                                if (item.mProductID > 0 || item.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    // Each MoveRight steps one cell to the right, so the values
                                    // fill six cells in order: date, description, quantity, unit
                                    // price, tax, amount.
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    // An empty format string gives the default numeric format, for
                                    // example a quantity of 3 becomes "3".
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    // "##,###0.00" adds group separators and two decimals. For
                                    // example, 1234.5 becomes "1,234.50" in a culture that uses
                                    // commas and points, with the venue currency symbol in front.
                                    pWordApp.Selection.InsertAfter(item.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // After the amount cell, a row is added below and the
                                    // selection moves one cell to the right, ready for the next
                                    // item's date.
                                    pWordApp.Selection.InsertRowsBelow(ref rowCount);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    // Set after every product or levy row, so the payment pass
                                    // knows rows came before it.
                                    tabline = true;
                                }
                            }


                            // Second pass: payment and expense rows are written after all charge
                            // rows, using the same six cells.
                            foreach (BelraBex.SdhTransaction.sTransDispInfo item in pTrans)
                            {
                                if (item.mPaymentTypeID > 0 || item.mExpenseTypeID > 0)
                                {
                                    // When rows have already been written, each payment or expense
                                    // gets a new row before its values. If no row has been written
                                    // yet, the first one goes into the current cell position.
                                    if (tabline)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref rowCount);
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    }
                                    // Payments show their bank date. Expenses show the effective
                                    // date like the charge rows.
                                    if (item.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(item.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(item.mDateEffectiveShort);
                                    }
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mDescription);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(item.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                    // Once the first payment or expense row is written, tabline
                                    // stays true, so every later one also gets a new row inserted
                                    // first.
                                    tabline = true;
                                }
                            }
                        }
                        break;


                }
            }

            // The same application instance that was passed in is returned, now with its active
            // document filled in.
            return pWordApp;

        }
    }
}
