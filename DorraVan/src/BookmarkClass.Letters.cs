/*
 * Fills the named bookmarks of the active Word document with captions, tab-separated rows or table
 * cells built from transactions, reservations and venue settings, then calls addHyperlinks.
 * LoadWordAppBookMarks visits each bookmark, selects it and picks what to write by the bookmark's
 * exact name, all through the application's single shared Selection. Values come from the caller's
 * lists, from the venue held in mActiveVenue, and from the static SdlCache and SdlDB lookups;
 * several of those lookups call SdlDB.DBServer once per written row. addHyperlinks runs only after
 * the bookmark loop has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Returns the same Application instance it was given, after writing into its
        /// ActiveDocument. pTrans feeds every transaction bookmark and pReses the guest-list
        /// bookmarks; pRes and pContactID are only passed on to addHyperlinks. A null pTrans or
        /// pReses makes the matching row bookmarks write nothing. Header bookmarks that don't test
        /// for null still get their captions. Each case leaves the selection wherever its last
        /// insert ended, and the next bookmark's Select moves it elsewhere.
        /// </summary>
        public Microsoft.Office.Interop.Word.Application LoadWordAppBookMarks(Microsoft.Office.Interop.Word.Application pWordApp, List<SdhTransaction.sTransDispInfo> pTrans, List<SdhReservation> pReses, SdhReservation pRes, int pContactID)
        {
            // The Word interop movement calls take their arguments by ref as object, so the step
            // size, units and movement type are boxed once here and reused by every case. count
            // and rowCount are both 1, meaning one cell, one line or one row per call.
            object count = 1;
            object unitCell = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            object moveType = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            object rowCount = 1;
            object unitLine = Microsoft.Office.Interop.Word.WdUnits.wdLine;
            // row holds the folio text built for TR_001v* rows. Both branches that build it assign
            // it before use, so a value from an earlier line never carries into a later one.
            string row = string.Empty;

            // lSummarise is true only when the venue does not summarise packages on invoices and
            // the running app is not Cashbook. Only the Transactions case reads it, where it sends
            // packaged lines to the invoice-description lookup.
            bool lSummarise = !mActiveVenue.InvoiceSummarisePackages && SdlDB.CurrentApp != SdlDB.SdlApps.Cashbook;
            // lSeperateRow needs a non-null ConfInvoiceSetup, a negative ConfPackagesSummariseBy
            // and the Cashbook app. lSummarise requires a non-Cashbook app and this flag requires
            // Cashbook, so at most one of the two is ever true.
            bool lSeperateRow = mActiveVenue.ConfInvoiceSetup != null &&
                                mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0 &&
                                SdlDB.CurrentApp == SdlDB.SdlApps.Cashbook;

            // Bookmark names are unique within a Word document, so each case below fires at most
            // once per call.
            foreach (Microsoft.Office.Interop.Word.Bookmark lBM in pWordApp.ActiveDocument.Bookmarks)
            {
                string tableID = lBM.Name;

                // The match is exact and case-sensitive. A bookmark whose name equals no case
                // label is left with its existing text.
                switch (tableID)
                {
                    case "TR_Hd":
                        // Selecting the bookmark puts the Selection on its range. Each InsertAfter
                        // appends at the end of the selection and extends it over the new text, so
                        // consecutive calls lay their pieces down left to right. Char 9 is a tab
                        // and char 13 a paragraph mark.
                        lBM.Select();

                        // Two tabs follow Date, so the header has the same field positions as
                        // TR_001 and TR_002 rows, which also put two tabs between date and
                        // description. The tax caption is whatever SdlCache.GetDefaultTaxName
                        // returns.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "TR_001":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // Writes one paragraph per transaction: date, two tabs,
                                // description, tax and amount. The currency symbol is placed as
                                // literal text ahead of the 0.00 pattern, so with "$" a tax of 15
                                // and an amount of 115 print as "$15.00" and "$115.00". Every
                                // transaction is listed, whatever its kind.
                                pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mDescription);
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                // The paragraph mark ends each line, so N transactions produce N
                                // paragraphs after the bookmark.
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                            }
                        }

                        break;

                    case "TR_002":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // Uses the same row layout as TR_001, but skips any line whose
                                // product SdlCache.IsAccommodation reports as accommodation.
                                if (!SdlCache.IsAccommodation(t.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    case "GR_Hd":
                        lBM.Select();

                        // Writes five captions, each followed by a tab, matching the five
                        // tab-terminated fields of each GR_List row.
                        pWordApp.Selection.InsertAfter("Product");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Product Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Guest Name");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Adults");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Children");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "GR_List":
                        lBM.Select();

                        if (pReses != null)
                        {
                            foreach (var t in pReses)
                            {
                                // For each reservation, writes the product name, the product
                                // description, and the contact's title and surname fetched from
                                // SdlDB.DBServer (one server call per row). Adults and the
                                // children total follow, each field ending in a tab, and a
                                // paragraph mark closes the row.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductName(t.ProductID));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(t.ProductID));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(t.ContactID));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.Adults.ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                // The children figure is the sum of the three child counts; Child1
                                // = 1, Child2 = 0 and Child3 = 2 print "3".
                                pWordApp.Selection.InsertAfter((t.Child1 + t.Child2 + t.Child3).ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                            }
                        }

                        break;

                    case "GR_List2":
                        lBM.Select();

                        if (pReses != null)
                        {
                            foreach (var t in pReses)
                            {
                                // GR_List2 fills a Word table rather than tabbed text. Each value
                                // goes into the current cell, and MoveRight by one wdCell with
                                // wdMove steps to the next cell. The dd/MM/yyyy pattern gives a
                                // two-digit day and month and a four-digit year, with "/" replaced
                                // by the current culture's date separator.
                                pWordApp.Selection.InsertAfter(t.DateArrival.ToString("dd/MM/yyyy"));
                                pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                pWordApp.Selection.InsertAfter(t.DateDeparture.ToString("dd/MM/yyyy"));
                                pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                // The type description takes two lookups: product id to product
                                // type id, then type id to its description.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductTypeDescription(SdlCache.GetProductTypeID(t.ProductID)));
                                pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(t.ContactID));
                                pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                pWordApp.Selection.InsertAfter(t.Adults.ToString());
                                pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                pWordApp.Selection.InsertAfter((t.Child1 + t.Child2 + t.Child3).ToString());
                                // The six values fill six consecutive cells. InsertRowsBelow then
                                // adds one row (rowCount is 1), and the selection moves one cell
                                // on, which is where the next reservation's arrival date is
                                // written.
                                pWordApp.Selection.InsertRowsBelow(ref rowCount);
                                pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                            }
                        }

                        break;

                    case "BankDetails":
                        lBM.Select();

                        // Builds one block with "\n" between lines and "\t" between each label and
                        // its value; Branch gets two tabs where the other labels get one. The
                        // venue fields are concatenated as they stand, and C# concatenation turns
                        // a null field into nothing.
                        pWordApp.Selection.InsertAfter("Banking Details" +
                                                        "\n" + "Account Holder :" + "\t" + mActiveVenue.BankAccountHolder +
                                                        "\n" + "Bank Name :" + "\t" + mActiveVenue.BankName +
                                                        "\n" + "Branch :" + "\t\t" + mActiveVenue.BankBranchName +
                                                        "\n" + "Branch Code :" + "\t" + mActiveVenue.BankBranchCode +
                                                        "\n" + "Account Number :" + "\t" + mActiveVenue.BankAccountNumber +
                                                        "\n" + "Swift Code :" + "\t" + mActiveVenue.BankSwiftCode);

                        break;

                    case "TRan_Hd":
                        lBM.Select();

                        // Writes six captions with tabs between them and none after Total,
                        // matching the six fields of each TRans or TRans2 row.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Qty");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Unit Price");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Total");

                        break;

                    case "TRans":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mDescription);
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                // Quantity is followed by a unit price derived as amount divided
                                // by quantity. When quantity is 0, the amount itself is used, so
                                // no division is attempted. With a "$" symbol, amount 300 and
                                // quantity 3 give "$100.00", and amount 50 with quantity 0 gives
                                // "$50.00".
                                pWordApp.Selection.InsertAfter(t.mQuantity.ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter((t.mQuantity != 0 ? t.mAmount / t.mQuantity : t.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                            }
                        }

                        break;

                    case "TRans2":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // TRans2 writes the same row as TRans, but leaves out the tax
                                // value. The two adjacent tabs keep an empty tax field, so the
                                // amount stays in the last position.
                                pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mDescription);
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mQuantity.ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter((t.mQuantity != 0 ? t.mAmount / t.mQuantity : t.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                            }
                        }

                        break;

                    case "TRan_Hd2":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            // Unlike the other headers, this one is written only when pTrans is
                            // not null. It leaves an empty field between Unit price and Total,
                            // matching the blank tax field of TRans2 rows.
                            pWordApp.Selection.InsertAfter("Date");
                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Description");
                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Qty");
                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Unit price");
                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Total");
                        }

                        break;

                    case "Extras":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                if (SdlCache.IsNonAccommodation(t.mProductID))
                                {
                                    // Writes table cells like GR_List2, but only for transactions
                                    // that SdlCache.IsNonAccommodation accepts. Date, description,
                                    // quantity and amount go into four consecutive cells.
                                    pWordApp.Selection.InsertAfter(t.mDateEffective.ToString("dd/MM/yyyy"));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                    pWordApp.Selection.InsertAfter(t.mQuantity.ToString());
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    // A row is added only after an accepted line, so skipped lines
                                    // add no rows to the table.
                                    pWordApp.Selection.InsertRowsBelow(ref rowCount);
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                }
                            }
                        }

                        break;

                    case "TR_Hdv2":
                    case "TR_Hdv3":
                    case "TR_Hdv5":
                        lBM.Select();

                        // One header serves three bookmarks. All three get Date, Description,
                        // Folio, Quantity and Amount, and only TR_Hdv5 adds the tax caption
                        // between Quantity and Amount, matching the rows that TR_001v5 writes for
                        // product and levy lines.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Folio");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        //Tax
                        if (lBM.Name == "TR_Hdv5")
                        {
                            pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        }

                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "TR_001v2":
                    case "TR_001v3":
                    case "TR_001v5":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // Product and levy lines are written in full. The else branch
                                // takes only lines whose product, levy, expense and payment ids
                                // are all zero or less. Lines with a positive payment or expense
                                // id and no product or levy are skipped here; the TRPay row
                                // bookmarks write those.
                                if (t.mProductID > 0 || t.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    // The description is cut to at most 43 characters; shorter
                                    // text, such as a 20-character description, is kept whole.
                                    pWordApp.Selection.InsertAfter(t.mDescription.Substring(0, t.mDescription.Length > 43 ? 43 : t.mDescription.Length));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    // The folio field shows a reservation number and guest name.
                                    // It uses the original reservation when its id is positive,
                                    // and otherwise the line's own reservation; GetGuestName is
                                    // one server call per line. The result is cut to 30
                                    // characters, so "1234 - " followed by a 30-character name
                                    // keeps only the first 23 characters of the name.
                                    if (t.mOriginalReservationID > 0)
                                    {
                                        row = t.mOriginalReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(t.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        row = t.mReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(t.mReservationID);
                                    }
                                    pWordApp.Selection.InsertAfter(row.Substring(0, row.Length > 30 ? 30 : row.Length));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    //Tax
                                    if (lBM.Name == "TR_001v5")
                                    {
                                        // Amounts in these layouts use plain "0.00" with no
                                        // currency symbol, so 115 prints "115.00". The tax field
                                        // is written only under TR_001v5.
                                        pWordApp.Selection.InsertAfter(t.mTax.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    }

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                                else if (t.mProductID <= 0 && t.mLevyID <= 0 && t.mExpenseTypeID <= 0 && t.mPaymentTypeID <= 0)
                                {
                                    // Lines with no product, levy, expense or payment id print the
                                    // date and the full, uncut description. Two blank fields
                                    // follow, then the amount. This branch writes no tax field for
                                    // any of the three bookmarks.
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    case "TRPay_Hdv2":
                        lBM.Select();

                        // Four tabs come before Amount, matching TRPay_001v2 rows, which put one
                        // tab after the date and three after the description.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "TRPay_001v2":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // Payment and expense lines are treated alike: date, description,
                                // three tabs, and the amount in plain "0.00".
                                if (t.mPaymentTypeID > 0 || t.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    //Spacer
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    //TR_002v2 (Outside Services) : Plain
                    case "TR_002v2":
                        // TR_002v2 and TR_002v3 write identical rows: lines that IsAccommodation
                        // rejects, with date, description, two empty fields and a plain amount.
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(t.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    case "TRPay_Hdv3":
                        lBM.Select();

                        // Three tabs come before Amount, matching TRPay_001v3 rows, which put two
                        // tabs after the description.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "TRPay_001v3":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // The payment and expense branches write the same text. Because
                                // the payment test comes first, a line with both ids positive is
                                // written only once.
                                if (t.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    //Spacer
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                                else if (t.mExpenseTypeID > 0)
                                {

                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    //Spacer
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    //TR_002v3 (Outside Services) : Plain with no tax
                    case "TR_002v3":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(t.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    case "TR_Hdv4":
                        lBM.Select();

                        // The empty field after Date matches the blank field that TR_001v4 and
                        // TRPay_001v4 rows leave between date and description.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "TR_001v4":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // Uses the same line filter as TR_001v2, but each row is date, an
                                // empty field, description, tax and amount, with both money values
                                // prefixed by the currency symbol. Here the else branch also
                                // writes tax, so every row written under TR_001v4 has five fields.
                                if (t.mProductID > 0 || t.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    //Tax
                                    pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                                else if (t.mProductID <= 0 && t.mLevyID <= 0 && t.mExpenseTypeID <= 0 && t.mPaymentTypeID <= 0)
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    //Tax
                                    pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    case "TRPay_Hdv4":
                        lBM.Select();

                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                        break;

                    case "TRPay_001v4":
                        lBM.Select();

                        if (pTrans != null)
                        {
                            foreach (var t in pTrans)
                            {
                                // Writes payment and expense lines in the same five-field v4
                                // layout, tax included, with the currency symbol on both money
                                // values.
                                if (t.mPaymentTypeID > 0 || t.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mDescription);
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    //Tax
                                    pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());

                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                }
                            }
                        }

                        break;

                    case "Transactions":
                        lBM.Select();

                        // Totals accumulate in the first pass only. Payment and expense lines add
                        // their tax and amount, and payments also add to lTotPayments. Other lines
                        // with a positive product id add their levies, tax, amount, and amount
                        // minus tax. A product line with amount 115 and tax 15 adds 100 to
                        // lTotTrans and 15 to both lTotTax and lTotExp.
                        decimal lTotAmnt = 0;
                        decimal lTotTax = 0;
                        decimal lTotPayments = 0;
                        decimal lTotLevies = 0;
                        decimal lTotTrans = 0;
                        decimal lTotExp = 0;
                        // lFilledRow records that at least one table row has been filled. Every
                        // later row must then first add a row below instead of writing over the
                        // current one.
                        bool lFilledRow = false;

                        if (pTrans != null)
                        {
                            // lMRates holds one package's month rates and is shared by both
                            // passes. The reload test treats a null mRateVals as needing a load.
                            var lMRates = new SdhMonthRates();

                            foreach (SdhTransaction.sTransDispInfo t in pTrans)
                            {
                                if (t.mPaymentTypeID > 0 || t.mExpenseTypeID > 0)
                                {
                                    lTotTax += t.mTax;
                                    lTotAmnt += t.mAmount;

                                    if (t.mPaymentTypeID > 0)
                                    {
                                        lTotPayments += t.mAmount;
                                    }
                                }
                                else if (t.mProductID > 0)
                                {
                                    lTotLevies += t.mLevies;
                                    lTotTax += t.mTax;
                                    lTotAmnt += t.mAmount;
                                    lTotTrans += (t.mAmount - t.mTax);
                                    lTotExp += t.mTax;
                                }

                                // This first pass turns only product and levy lines into rows.
                                // Payments and expenses are written in the second pass, so they
                                // always follow all charge rows in the table.
                                if (t.mProductID > 0 || t.mLevyID > 0)
                                {
                                    // Every row after the first begins by adding a row below and
                                    // stepping one cell. The first row writes straight into the
                                    // cell the bookmark selected. Top vertical alignment is
                                    // applied to the current cell before each value is written.
                                    if (lFilledRow == true)
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertRowsBelow(ref rowCount);
                                        pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                    }

                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    // | binds tighter than ||, so this reads (mPackageID < 0 |
                                    // lSummarise) || lSeperateRow, with both operands of |
                                    // evaluated. A negative package id or either flag lands here.
                                    // The inner mPackageID > 0 test can only pass when a flag is
                                    // set, and every other line prints the bare description.
                                    if (t.mPackageID < 0 | lSummarise || lSeperateRow)
                                    {
                                        if (t.mPackageID > 0)
                                        {
                                            int transProductTypeID = SdlCache.GetProductTypeID(t.mProductID);
                                            // Rates are reloaded only when nothing is cached or
                                            // the first cached entry's rate name differs from this
                                            // line's package, so consecutive lines of one package
                                            // share a single load. The load uses the month and
                                            // year of this line's effective date.
                                            if (lMRates.mRateVals == null || lMRates.mRateVals[0].mRateNameID != t.mPackageID)
                                            {
                                                SdlDB.DBServer.LoadMonthRates(ref lMRates, t.mPackageID, t.mDateEffective.Month, t.mDateEffective.Year);
                                            }

                                            String lPackageName = "";
                                            // Package id 1 and levy lines get no package name. For
                                            // any other package, the invoice description comes
                                            // from the first rate entry that matches this line.
                                            if (t.mPackageID > 1 && t.mLevyID <= 0)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                {
                                                    lPackageName = lMRates.mRateVals.FirstOrDefault(p => p.mProductID == t.mProductID).mInvoiceDescription;
                                                }
                                                else
                                                {
                                                    // For types that IsTypeNonAccommodation rejects, the
                                                    // match is on product type id rather than product
                                                    // id. Any product of the same type therefore picks
                                                    // up the same invoice description.
                                                    lPackageName = lMRates.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeID).mInvoiceDescription;
                                                }
                                            }

                                            // With a package name, the cell holds the description
                                            // and the package name on two lines, with bold
                                            // switched between them; Word interop uses 0 for bold
                                            // off and -1 for on. Without a name, only the
                                            // description is written, not bold.
                                            if (!string.IsNullOrEmpty(lPackageName))
                                            {
                                                pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(t.mDescription + "\n");

                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(lPackageName);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(t.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(t.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the package id is zero or more and neither
                                        // flag is set. The details text comes from the first entry
                                        // in SdlCache.RateNames whose id equals the line's rate
                                        // name id and which is a package with non-empty details.
                                        // Levy lines and a null RateNames skip the search
                                        // entirely.
                                        string packageDetails = "";

                                        bool lInvoiceSummarisePackagesByDay = mActiveVenue.InvoiceSummarisePackagesByDay;

                                        if (t.mLevyID <= 0 && SdlCache.RateNames != null)
                                        {
                                            foreach (SdhRateName lRateName in SdlCache.RateNames)
                                            {
                                                if (lRateName.RateNameID == t.mRateNameID)
                                                {
                                                    if (lRateName.IsPackage && !String.IsNullOrEmpty(lRateName.PackageDetails))
                                                    {
                                                        packageDetails = lRateName.PackageDetails;

                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // Details appear only when such a package rate name was
                                        // found. A plain rate, or a levy line, falls to the else
                                        // branch and writes the description alone.
                                        if (packageDetails.Length > 0)
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(t.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;

                                            // After the bold description and its line break, the
                                            // selection moves down one line, the package details
                                            // are inserted there, and bold is then set back to 0.
                                            pWordApp.Selection.MoveDown(ref unitLine, ref count, ref moveType);

                                            pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(packageDetails);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(t.mDescription);
                                        }
                                    }

                                    // The remaining four cells are quantity, unit price, tax and
                                    // total. Quantity uses the empty format string, which means
                                    // default formatting.
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Qty
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Unit Price
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    // The unit price is taken from mUnitPrice, not derived from
                                    // amount and quantity as in TRans. Money values carry the
                                    // currency symbol and a group separator, so 1234.5 prints as
                                    // "$1,234.50" with a "$" symbol under a culture that groups
                                    // with commas.
                                    pWordApp.Selection.InsertAfter(t.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Tax
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Total
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                    lFilledRow = true;
                                }
                            }

                            // After all charge rows, one row is added below the last filled row
                            // before payments are written. With no charge rows, nothing is added
                            // and the second pass starts in the bookmark's own cell.
                            if (lFilledRow == true)
                            {
                                pWordApp.Selection.InsertRowsBelow(ref rowCount);
                            }

                            // The second pass writes payment and expense lines in the same
                            // six-cell layout as charges, continuing the same table.
                            foreach (SdhTransaction.sTransDispInfo t in pTrans)
                            {
                                if (t.mPaymentTypeID > 0 || t.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;

                                    if (lFilledRow == true)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref rowCount);
                                        pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);
                                    }

                                    // Payments show mBankDateShort in the date cell; expenses show
                                    // mDateEffectiveShort.
                                    if (t.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(t.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(t.mDateEffectiveShort);
                                    }
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    // Uses the same branching as the first pass, with two
                                    // differences: the package-name lookup excludes only levy
                                    // lines, not package id 1, and vertical alignment is set once
                                    // before either description branch.
                                    if (t.mPackageID < 0 | lSummarise || lSeperateRow)
                                    {
                                        if (t.mPackageID > 0)
                                        {
                                            int transProductTypeID = SdlCache.GetProductTypeID(t.mProductID);
                                            if (lMRates.mRateVals == null || lMRates.mRateVals[0].mRateNameID != t.mPackageID)
                                            {
                                                SdlDB.DBServer.LoadMonthRates(ref lMRates, t.mPackageID, t.mDateEffective.Month, t.mDateEffective.Year);
                                            }

                                            String lPackageName = "";
                                            if (t.mLevyID <= 0)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                {
                                                    lPackageName = lMRates.mRateVals.FirstOrDefault(p => p.mProductID == t.mProductID).mInvoiceDescription;
                                                }
                                                else
                                                {
                                                    lPackageName = lMRates.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeID).mInvoiceDescription;
                                                }
                                            }

                                            pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            if (!string.IsNullOrEmpty(lPackageName))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(t.mDescription + "\n");

                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(lPackageName);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(t.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(t.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        string packageDetails = "";

                                        bool lInvoiceSummarisePackagesByDay = mActiveVenue.InvoiceSummarisePackagesByDay;

                                        if (t.mLevyID <= 0 && SdlCache.RateNames != null)
                                        {
                                            foreach (SdhRateName lRateName in SdlCache.RateNames)
                                            {
                                                if (lRateName.RateNameID == t.mRateNameID)
                                                {
                                                    if (lRateName.IsPackage && !String.IsNullOrEmpty(lRateName.PackageDetails))
                                                    {
                                                        packageDetails = lRateName.PackageDetails;

                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        if (packageDetails.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(t.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;

                                            pWordApp.Selection.MoveDown(ref unitLine, ref count, ref moveType);
                                            pWordApp.Selection.InsertAfter(packageDetails);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(t.mDescription);
                                        }
                                    }

                                    // Quantity, mUnitPrice, tax and amount follow in the same
                                    // formats as the charge rows.
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Qty
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Unit Price
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Tax
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref unitCell, ref count, ref moveType);

                                    //Total
                                    pWordApp.Selection.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(t.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                    // Once this is set, each later payment or expense begins by
                                    // adding its own row below.
                                    lFilledRow = true;
                                }
                            }
                        }

                        break;
                } // switch
            } // foreach

            // Runs once after every bookmark has been handled. It passes the reservation, the
            // contact id, -1, and the value getBalance computes from pTrans, which may be null
            // here.
            addHyperlinks(pWordApp, pRes, getBalance(pTrans), -1, pContactID);

            // Returns the caller's own instance, so the caller keeps working with the same Word
            // application and its now-filled active document.
            return pWordApp;
        }
    }
}
