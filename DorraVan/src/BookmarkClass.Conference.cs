/*
 * Fills the bookmarks of the active Word document with one conference reservation's data and
 * returns the same Word application it was given. When pRep is the function sheet, it writes
 * contact and booking details as label/value cell pairs, lists venues and accommodation one per
 * table row, and fills the numbered setup sections through fillBookmark. It then passes each
 * venue's product name to findAndFormatText. For any other report, it writes priced rows for
 * venues, accommodation and levies, plus tab-separated transaction listings. It then makes a
 * second pass to write the accumulated grand total into the "tot" bookmark. All writing goes
 * through Word's Selection: select a bookmark, insert text, then move cell by cell.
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

        // mRes is declared once, in BookmarkClass.cs.

        public Application LoadConferenceBookMarks(Application pWordApp, List<SdhTransaction.sTransDispInfo> pTrans, SdhReservation[] pVenues, FennolioConferenceReports.ConfReports pRep, SdhReservation[] pAccom, SdlVenueInfo pActiveVenue, List<FennolioConferenceReports.ConferenceSetupTypeStruct> pConferenceSetupTypes, SdhReservation pRes)
        {

            // Assigned before any helper below is called, so any member of this class that reads
            // mRes during this run sees the reservation being printed.
            mRes = pRes;
            // Reset to true at the start of each list section, so the first item goes into the
            // cell beside the label and every later item gets a new row.
            Boolean fFirst = true;
            // The Word interop methods take their optional arguments as ref object, so the count
            // and units are boxed into object locals once and passed by reference on every call.
            object count = 1;
            // With count 1 and wdMove, MoveRight with this unit steps the collapsed selection into
            // the next table cell; it is the cell-to-cell step used throughout.
            object mAddress = WdUnits.wdCell;
            // Used with HomeKey to send the cursor to the start of the line in a newly inserted
            // row, so the following MoveRight lands in that row's second cell.
            object Row = WdUnits.wdLine;
            object Bookmark = WdMovementType.wdMove;
            // Reused for each priced row and for the levy line; it is set back to 0 before each
            // sum so one row's amount never carries into the next.
            decimal lTotal;

            lTotal = 0;

            // The function sheet only lays out details and has no money columns. Every other pRep
            // value takes the costing branch, which sums amounts and writes a total.
            if (pRep == FennolioConferenceReports.ConfReports.funcSheet)
            {
                FennolioConferenceReports.ConferenceSetupTypeStruct lSeqDetails = new FennolioConferenceReports.ConferenceSetupTypeStruct();

                // When the caller passes no setup types, they are loaded through the ref
                // parameter, because every seqN case below queries pConferenceSetupTypes.
                if (pConferenceSetupTypes == null)
                {
                    getConferenceSetupTypes(pRep, ref pConferenceSetupTypes);
                }

                // The mai cases read lContact's properties without a null check. A cache miss
                // therefore falls back to the database call with -1 instead of leaving lContact
                // null.
                SdlContact lContact = SdlCache.GetContact(pRes.ContactID);
                if (lContact == null)
                {
                    lContact = SdlDB.DBServer.LoadContact(-1);
                }

                // Each bookmark is matched by name; names not listed in the switch are left
                // untouched. The order of the cases does not matter, only the order of the
                // bookmarks in the document.
                foreach (Bookmark mark in pWordApp.ActiveDocument.Bookmarks)
                {
                    switch (mark.Name)
                    {
                        // Selecting the bookmark and calling InsertAfter puts the text after the
                        // bookmark's range and extends the selection to include it.
                        case "cname":
                            mark.Select();
                            pWordApp.Selection.InsertAfter(SdlCache.ActiveVenueName + " - FUNCTION SHEET");

                            break;

                        // The mai1 to mai7 cases expect their bookmark in the first cell of a
                        // four-cell row. Each writes label, value, label, value, moving one cell
                        // right between them, so a row with fewer cells would push text into the
                        // next row.
                        case "mai1":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Function Name:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            
                            pWordApp.Selection.InsertAfter(pRes.GroupName);

                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Company Name:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // The company name comes from a database lookup on pRes.OtherAccID at
                            // the moment the sheet is built, not from the cache.
                            pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetAccountName(pRes.OtherAccID));

                            break;

                        case "mai2":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Function Date:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // Formatted as a two-digit day, full month name and four-digit year,
                            // independent of the short date format used in the list sections.
                            pWordApp.Selection.InsertAfter(pRes.DateArrival.ToString("dd MMMM yyyy"));
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Contact Person:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // The display name is built from the resolved lContact, so the
                            // fallback contact's name appears when the cache lookup failed.
                            pWordApp.Selection.InsertAfter(SdlCache.DisplayName(lContact));

                            break;

                        case "mai3":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Function Type:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetConferenceTypeName(pRes.ConferenceTypeID));
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Telephone No:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(lContact.TelNumberWork);


                            break;

                        case "mai4":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Start Time:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // StartTime is inserted as it stands, with no formatting applied here.
                            pWordApp.Selection.InsertAfter(pRes.StartTime);
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Cell No:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(lContact.TelNumberCell);

                            break;

                        case "mai5":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Pax:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // Only Adults is shown as Pax on the function sheet. The accommodation
                            // rows in the costing branch add the three child counts as well.
                            pWordApp.Selection.InsertAfter(pRes.Adults.ToString());
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Fax No:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(lContact.FaxNumberWork);

                            break;

                        case "mai6":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Ref No:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // The reference printed is ConfResID, not the ReservationID shown as
                            // the folio in the venue lists.
                            pWordApp.Selection.InsertAfter(pRes.ConfResID.ToString());
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Email:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(lContact.EmailAddress);

                            break;

                        case "mai7":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Co-ordinator:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // This DisplayName call takes the reservation's UserID, not a contact,
                            // and fills the coordinator cell.
                            pWordApp.Selection.InsertAfter(SdlCache.DisplayName(pRes.UserID));
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);

                            pWordApp.Selection.InsertAfter("Address:");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            // The three postal parts are joined with single spaces, so an empty
                            // part leaves a doubled space in the cell.
                            pWordApp.Selection.InsertAfter(lContact.AddressPostalAddress + " " + lContact.AddressPostalCity + " " + lContact.AddressPostalCode);

                            break;

                        case "venues":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Venues :");
                            // If pVenues is null or empty, only the "Venues :" label is written
                            // and no rows are added.
                            fFirst = true;

                            if (pVenues != null)
                            {
                                for (Int32 i = 0; i < pVenues.Length; i++)
                                {
                                    if (fFirst)
                                    {
                                        // The first venue goes into the cell to the right of the
                                        // label, in the bookmark's own row.
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                        fFirst = false;
                                    }
                                    else
                                    {
                                        // Each later venue gets a fresh row under the current one.
                                        // HomeKey returns to the start of that row and MoveRight
                                        // skips its first cell, so with three venues the second
                                        // and third land in the second cells of two new rows.
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.HomeKey(ref Row, ref Bookmark);
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    }
                                    // One line per venue: arrival date, product name from the
                                    // cache, and the reservation ID labelled as the folio.
                                    pWordApp.Selection.InsertAfter(pVenues[i].DateArrival.ToShortDateString() + " - " + SdlCache.GetProductName(pVenues[i].ProductID) + " - Folio : " + pVenues[i].ReservationID.ToString() + " ");
                                }
                            }

                            break;

                        // Same row layout as "venues", but each line shows the product description
                        // with both arrival and departure dates and no folio number.
                        case "venues2":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Venues :");
                            fFirst = true;

                            if (pVenues != null)
                            {
                                for (Int32 i = 0; i < pVenues.Length; i++)
                                {
                                    if (fFirst)
                                    {
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                        fFirst = false;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.HomeKey(ref Row, ref Bookmark);
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    }
                                    pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(pVenues[i].ProductID) + " - " + pVenues[i].DateArrival.ToShortDateString() + " - " + pVenues[i].DateDeparture.ToShortDateString() + " ");
                                }
                            }

                            break;

                        // Same row-per-item layout as the venue lists, applied to pAccom. Each
                        // line also carries the guest's title and surname, fetched from the
                        // database once per row.
                        case "accom":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Accommodation :");
                            fFirst = true;

                            if (pAccom != null)
                            {
                                for (Int32 i = 0; i < pAccom.Length; i++)
                                {
                                    if (fFirst)
                                    {
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                        fFirst = false;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.HomeKey(ref Row, ref Bookmark);
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    }
                                    pWordApp.Selection.InsertAfter(pAccom[i].DateArrival.ToShortDateString() + " - " + SdlCache.GetProductName(pAccom[i].ProductID) + " - Folio : " + pAccom[i].ReservationID.ToString() + " - " + SdlDB.DBServer.GetContactTitleSurname(pAccom[i].ContactID) + " ");
                                }
                            }

                            break;

                        case "seq1":
                            // Each seqN bookmark takes the setup type whose DisplaySequence equals
                            // N. If several share that sequence number, FirstOrDefault keeps the
                            // first in list order, and its name and ID are handed to fillBookmark
                            // together with the venues.
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 1).FirstOrDefault();
                            fillBookmark(mark, lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq2":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 2).FirstOrDefault();                            
                            fillBookmark(mark,  lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq3":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 3).FirstOrDefault();                            
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq4":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 4).FirstOrDefault();                            
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq5":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 5).FirstOrDefault();                            
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq6":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 6).FirstOrDefault();
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq7":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 7).FirstOrDefault();
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq8":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 8).FirstOrDefault();
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq9":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 9).FirstOrDefault();
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq10":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 10).FirstOrDefault();
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;
                        case "seq11":
                            lSeqDetails = pConferenceSetupTypes.Where(T => T.DisplaySequence == 11).FirstOrDefault();
                            fillBookmark(mark,lSeqDetails.Name, lSeqDetails.ConferenceSetupTypeID, pWordApp, pVenues);
                            break;

                    }
                }
                // This runs only after the bookmark loop has finished, so the venue names it
                // searches for have already been written into the document.
                if (pVenues != null)
                {
                    for (int i = 0; i < pVenues.Length; i++)
                    {
                        findAndFormatText(SdlCache.GetProductName(pVenues[i].ProductID) , true, true, false, pWordApp);
                    }
                }
            }
            else
            {
                // Only the ven, acc and levy cases add to this total. The sections written by
                // fillBookmark and the fixed deposit line do not change it, and it is printed only
                // by the later "tot" pass.
                decimal lGrandTotal;
                lGrandTotal = 0;
                foreach (Bookmark mark in pWordApp.ActiveDocument.Bookmarks)
                {
                    switch (mark.Name)
                    {
                        case "ven": // Venue Hire  

                            mark.Select();
                            pWordApp.Selection.InsertAfter("Venue Hire");
                            fFirst = true;

                            if (pVenues != null)
                            {
                                // Each venue row has four cells: description, quantity, unit, and
                                // total. The unit cell shows only the currency symbol. The total
                                // cell sums the amounts of every transaction whose product matches
                                // this venue's product, on the first row with that product only;
                                // later rows with the same product show 0.00. For example, two
                                // transactions of 500.00 and 250.00 print "750.00" after the symbol.
                                for (Int32 i = 0; i < pVenues.Length; i++)
                                {
                                    // Rows are added exactly as in the function sheet's lists, but
                                    // here each row then fills four cells instead of one.
                                    if (fFirst)
                                    {
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                        fFirst = false;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.HomeKey(ref Row, ref Bookmark);
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    }
                                    //Hire
                                    pWordApp.Selection.InsertAfter(pVenues[i].DateArrival.ToShortDateString() + " - " + SdlCache.GetProductName(pVenues[i].ProductID) + " ");
                                    pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    //Qty
                                    pWordApp.Selection.InsertAfter(pVenues[i].Adults.ToString() + " ");
                                    pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    //Unit Amount
                                    pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                                    pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    //Total
                                    lTotal = 0;
                                    // Take(i) checks only the earlier rows. When a product
                                    // repeats, its later rows print 0.00 and add nothing, so
                                    // lGrandTotal counts those transactions once rather than once
                                    // per row.
                                    if (pTrans != null && !pVenues.Take(i).Any(V => V.ProductID == pVenues[i].ProductID))
                                    {
                                        foreach (SdhTransaction.sTransDispInfo T in pTrans)
                                        {
                                            if (T.mProductID == pVenues[i].ProductID)
                                            {
                                                lTotal = lTotal + T.mAmount;
                                            }
                                        }
                                    }
                                    // In a custom numeric format, the symbol's characters that are
                                    // not format specifiers are copied literally before "0.00". So
                                    // 750 prints as the symbol followed by 750.00, always with two
                                    // decimals.
                                    pWordApp.Selection.InsertAfter(lTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                    lGrandTotal = lGrandTotal + lTotal;
                                }
                            }
                            break;

                        case "tec":
                            fillBookmark(mark, "Technical", 3, pWordApp, pVenues);
                            break;

                        case "cat":
                            fillBookmark(mark, "Catering", 7, pWordApp, pVenues);
                            break;

                        case "flo":
                            fillBookmark(mark, "Flowers", 4, pWordApp, pVenues);
                            break;

                        case "lin":
                            fillBookmark(mark, "Linen", 6, pWordApp, pVenues);
                            break;

                        case "oth":
                            fillBookmark(mark, "Other", 10, pWordApp, pVenues);
                            break;

                        case "diet":
                            fillBookmark(mark, "Dietary Requirements", 11, pWordApp, pVenues);
                            break;

                        case "runo":
                            fillBookmark(mark, "Running Order", 1, pWordApp, pVenues);
                            break;

                        case "set":
                            fillBookmark(mark, "Setup", 2, pWordApp, pVenues);
                            break;

                        case "spec":
                            fillBookmark(mark, "Spec. Instructions", 9, pWordApp, pVenues);
                            break;

                        // Accommodation rows use the same four-cell layout as the venue rows. The
                        // first cell uses the product description rather than the name.
                        case "acc":// Accommodation

                            mark.Select();
                            pWordApp.Selection.InsertAfter("Accommodation");
                            fFirst = true;

                            if (pAccom != null)
                            {
                                for (Int32 i = 0; i < pAccom.Length; i++)
                                {
                                    if (fFirst)
                                    {
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                        fFirst = false;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.HomeKey(ref Row, ref Bookmark);
                                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    }
                                    //Hire
                                    pWordApp.Selection.InsertAfter(pAccom[i].DateArrival.ToShortDateString() + " - " + SdlCache.GetProductDescription(pAccom[i].ProductID) + " ");
                                    pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    //Qty
                                    pWordApp.Selection.InsertAfter((pAccom[i].Adults + pAccom[i].Child1 + pAccom[i].Child2 + pAccom[i].Child3).ToString() + " ");
                                    pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    //Unit Amount
                                    pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                                    pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                                    //Total
                                    lTotal = 0;
                                    // Each accommodation row sums every transaction whose product
                                    // matches its own, and that sum is added to the grand total.
                                    if (pTrans != null)
                                    {
                                        foreach (SdhTransaction.sTransDispInfo T in pTrans)
                                        {
                                            if (T.mProductID == pAccom[i].ProductID)
                                            {
                                                lTotal = lTotal + T.mAmount;
                                            }
                                        }
                                    }
                                    pWordApp.Selection.InsertAfter(lTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                    lGrandTotal = lGrandTotal + lTotal;
                                }
                            }
                            break;

                        case "bar":
                            fillBookmark(mark, "Bar", 8, pWordApp, pVenues);
                            break;

                        case "sta":
                            fillBookmark(mark, "Staff", 5, pWordApp, pVenues);
                            break;

                        // Writes a single row: label, symbol cell, then the sum of every
                        // transaction with a positive mLevyID, whatever its product.
                        case "levy":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Levies");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            lTotal = 0;
                            if (pTrans != null)
                            {
                                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                                {
                                    // Only positive levy IDs count, so transactions with mLevyID 0
                                    // or below are left out of the levy line.
                                    if (T.mLevyID > 0)
                                    {
                                        lTotal = lTotal + T.mAmount;
                                    }
                                }
                            }
                            pWordApp.Selection.InsertAfter(lTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                            lGrandTotal = lGrandTotal + lTotal;
                            break;

                        // The deposit amount is a fixed "0.00" and is not added to lGrandTotal.
                        case "depos":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Deposit Due");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                            pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                            pWordApp.Selection.InsertAfter("0.00 ");
                            break;

                        // The transaction header is a single line, with Convert.ToChar(9) (a tab)
                        // between columns, so it lines up with tab stops in the template rather
                        // than with table cells.
                        case "TRan_Hd":
                            mark.Select();
                            pWordApp.Selection.InsertAfter("Date");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Description");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Qty");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Unit Price");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            // The tax column header takes its wording from the default tax name,
                            // so it matches the tax configured for the venue.
                            pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Total");

                            break;

                        // Each transaction becomes one tab-separated line ending in
                        // Convert.ToChar(13), which Word treats as a paragraph break. The six
                        // fields match the six columns of "TRan_Hd".
                        case "TRans":
                            mark.Select();
                            if (pTrans != null)
                            {
                                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                                {
                                    // Only transactions on the reservation's agent account or its
                                    // contact are listed. The > 0 guards keep a zero ID on a
                                    // transaction from matching a zero AgentID or ContactID.
                                    if ((T.mAccountID > 0 && T.mAccountID == pRes.AgentID) || (T.mContactID > 0 && T.mContactID == pRes.ContactID))
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        // The unit price is amount divided by quantity, so 300.00
                                        // over 3 prints 100.00. A quantity of 0 prints the whole
                                        // amount instead of dividing by zero.
                                        pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? T.mAmount / T.mQuantity : T.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                }
                            }

                            break;

                        // Lists every transaction, unfiltered, in the same line format as "TRans".
                        // The two tabs in a row leave the tax column empty, matching the empty
                        // column in "TRan_Hd2".
                        case "TRans2":
                            mark.Select();
                            if (pTrans != null)
                            {
                                foreach (SdhTransaction.sTransDispInfo T in pTrans)
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? T.mAmount / T.mQuantity : T.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }

                            break;

                        // Unlike "TRan_Hd", this header is written only when pTrans is not null,
                        // and it has no tax caption between its two adjacent tabs.
                        case "TRan_Hd2":
                            mark.Select();
                            if (pTrans != null)
                            {
                                pWordApp.Selection.InsertAfter("Date");
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Description");
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Qty");
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Unit price");
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Total");
                            }
                            break;

                        default:
                            break;

                    }
                }

                // A separate pass after the first loop has finished, so lGrandTotal already holds
                // the ven, acc and levy sums whatever position "tot" has among the bookmarks.
                foreach (Bookmark mark in pWordApp.ActiveDocument.Bookmarks)
                {
                    if (mark.Name == "tot")// Total Due
                    {
                        mark.Select();
                        pWordApp.Selection.InsertAfter("Total Due");
                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                        pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                        pWordApp.Selection.MoveRight(ref mAddress, ref count, ref Bookmark);
                        // Formatted with plain "0.00" because the currency symbol is already in
                        // the previous cell. A grand total of 1250.5 prints "1250.50".
                        pWordApp.Selection.InsertAfter(lGrandTotal.ToString("0.00") + " ");
                    }
                }
            }

            // The same Application passed in is returned, with its active document now filled in.
            return pWordApp;
        }

    }
}
