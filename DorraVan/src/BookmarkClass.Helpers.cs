/*
 * Fills a Word document's placeholder words with payment links, guest links, long replacement text
 * and conference setup rows, and supplies the rules for what statements and documents show.
 * Placeholders are found with Word's Find, starting each search at the document start.
 * addHyperlinks and insertGOSHyperlink turn the found text into hyperlinks, and insertText does
 * the text replacement they rely on. Payment URLs combine the cached banking address, a reference
 * from getReference and an amount in invariant format. The show/hide helpers read the venue loaded
 * into mActiveVenue. fillBookmark writes rows queried through getSQLString into a Word table at a
 * bookmark.
 */
using Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static JalvaVel.SdlDB;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        #region Hyperlink Insertos
        /// <summary>
        /// Runs on the active document: first the two guest-link placeholders, then "PayDeposit"
        /// and "PayAccount". The deposit link takes its account, contact and amount from the
        /// reservation. The account link takes them from pAccID, pCntID and pSelectedBalance.
        /// </summary>
        private void addHyperlinks(Microsoft.Office.Interop.Word.Application pWordApp, SdhReservation pRes, decimal pSelectedBalance, int pAccID, int pCntID)
        {
            object FindText = "";
            object ReplaceText = "";
            // ReplaceText stays an empty string, so the replace call below removes the matched
            // placeholder.
            object ReplaceType = 2;

            object oTrue = true;
            object oFalse = false;
            object wrap = 2;

            Microsoft.Office.Interop.Word.Hyperlinks myLinks;
            Microsoft.Office.Interop.Word.Range myRange;

            myLinks = pWordApp.ActiveDocument.Hyperlinks;

            object first = 0;
            object last = 0;
            // An empty range at position 0; a successful Find moves the range onto the match, so
            // it is rebuilt before each new search.
            myRange = pWordApp.ActiveDocument.Range(ref first, ref last);

            if (pRes != null)
            {
                // Guest links are only attempted for a real reservation; each call either fills
                // its placeholder or removes it.
                insertGOSHyperlink(pWordApp, myLinks, myRange, pRes, "eGuestAccLink", false);
                insertGOSHyperlink(pWordApp, myLinks, myRange, pRes, "eGuestRegLink", true);
            }
            else
            {
                // A blank reservation lets the deposit and account links below read properties
                // without null checks.
                pRes = new SdhReservation();
            }

            object missing = System.Type.Missing;
            first = 0;
            last = 0;
            myRange = pWordApp.ActiveDocument.Range(ref first, ref last);

            // On success myRange now covers the "PayDeposit" text, which becomes the hyperlink
            // anchor.
            if (myRange.Find.Execute(FindText: "PayDeposit") == true)
            {
                myRange.Select();
                // With no deposit due, the placeholder is replaced by the empty string instead of
                // a link.
                if (pRes.DepositAmount <= 0)
                {
                    FindText = "PayDeposit";
                    myRange.Find.Execute(FindText: ref FindText, MatchCase: ref oFalse,
                        MatchWholeWord: ref oTrue, MatchWildcards: ref oFalse, MatchSoundsLike: ref oFalse,
                        MatchAllWordForms: ref oFalse, Forward: ref oTrue, Wrap: ref wrap, Format: ref oFalse,
                        ReplaceWith: ref ReplaceText, Replace: ref ReplaceType, MatchKashida: ref oFalse,
                        MatchDiacritics: ref oFalse, MatchAlefHamza: ref oFalse, MatchControl: ref oFalse);
                }
                else
                {
                    // When an agent is set, cntid is sent as -1 and the contact is left out;
                    // otherwise cntid carries the reservation's contact.
                    string test = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Deposit", pRes.ReservationID) +

                        "&resid=" + pRes.ReservationID.ToString() +

                        "&accid=" + pRes.AgentID.ToString() +

                        "&cntid=" + (pRes.AgentID > 0 ? -1 : pRes.ContactID).ToString() +
                        "&download=false" +
                        "&venueid=" + SdlCache.ActiveVenueID.ToString();
                    // Only spaces are encoded; the description from getReference contains spaces,
                    // e.g. "Deposit - Folio 4512 - ...".
                    test = test.ToString().Replace(" ", "%20");

                    // Invariant culture keeps a dot as decimal separator whatever the machine's
                    // locale: 1234.5 becomes "amount=1234.50".
                    object address = test?.ToString() + "&amount=" + pRes.DepositAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    object subAddress = "Click Here";

                    // Anchoring on the found range puts the link, shown as "Click Here", where the
                    // placeholder text was.
                    myLinks.Add(
                         Anchor: myRange, Address: ref address,
                         SubAddress: missing, ScreenTip: missing,
                         TextToDisplay: ref subAddress,
                         Target: ref missing);

                    // Adds a line break after the current selection so text that follows does not
                    // run on from the link.
                    pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                }
            }

            // Resets the search to the document start, as the deposit search may have moved
            // myRange.
            first = 0;
            last = 0;
            myRange = pWordApp.ActiveDocument.Range(ref first, ref last);

            if (myRange.Find.Execute(FindText: "PayAccount") == true)
            {
                myRange.Select();

                // Same query layout as the deposit link, but account and contact come from the
                // parameters; cntid is -1 whenever pAccID is positive.
                object address = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Payment", pRes.ReservationID) +
                    "&resid=" + pRes.ReservationID.ToString() +
                    "&accid=" + pAccID.ToString() +
                    "&cntid=" + (pAccID > 0 ? -1 : pCntID).ToString() +
                    "&download=false" +
                    "&venueid=" + SdlCache.ActiveVenueID.ToString();

                // A zero or negative balance is sent as "0.00" rather than a negative amount.
                address = address.ToString().Replace(" ", "%20") + "&amount=" + (pSelectedBalance <= 0 ? "0.00" : pSelectedBalance.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));

                object subAddress = "Click Here";

                myLinks.Add(
                     Anchor: myRange, Address: ref address,
                     SubAddress: missing, ScreenTip: missing,
                     TextToDisplay: ref subAddress,
                     Target: ref missing);
                pWordApp.ActiveWindow.Selection.InsertAfter("\n");
            }
        }

        /// <summary>
        /// Replaces the placeholder pString either with the venue's activation text followed by a
        /// hyperlink, or with nothing when any check below fails. pIsRegForm is passed through to
        /// the database lookup that returns the text and link.
        /// </summary>
        private void insertGOSHyperlink(Microsoft.Office.Interop.Word.Application pWordApp,
            Microsoft.Office.Interop.Word.Hyperlinks myLinks,
            Microsoft.Office.Interop.Word.Range myRange,
            SdhReservation pRes, string pString, bool pIsRegForm)
        {
            bool showData = true;
            // Each check only clears showData, so the link is shown only when every condition
            // passes.
            if (!SdlCache.ActiveVenueAllowGOA)
            {
                showData = false;
            }

            if (pRes == null ||
                pRes.ReservationID <= 0 ||
                pRes.IsConference ||
                pRes.IsConfRoom)
            {
                showData = false;
            }

            if (pRes.Contacts.Count <= 0)
            {
                showData = false;
            }

            // Reservations with status ID 3 get no guest link.
            if (pRes.ReservationStatusID == 3)
            {
                showData = false;
            }

            SdlContact mMainContact = SdlCache.GetReservationMainContact(pRes);

            if (mMainContact == null ||
                mMainContact.ContactID <= 0)
            {
                showData = false;
            }

            // Removing the placeholder keeps the raw tag out of the finished document.
            if (!showData)
            {
                insertText(pWordApp, pString, "");
                return;
            }

            // Needs a valid main contact ID, which the checks above have ensured.
            GOSWebLinkData pData = DBServer.GetGOSWebLinkData(pRes.ReservationID, mMainContact.ContactID, pIsRegForm);

            // CRLF is converted first so it becomes a single "\r" rather than two; Word marks
            // paragraph ends with "\r".
            pData.VenueActivationText = pData.VenueActivationText
                            .Replace("\r\n", "\r").Replace("\n", "\r");

            // The placeholder is first replaced with the text, which ends in this unique marker.
            // The marker is then found again and anchored as the hyperlink.
            string UrlReplaceString = @"#|GOSLink|#";
            // The marker is placed on its own paragraph after the text.
            pData.VenueActivationText += "\r" + UrlReplaceString;

            insertText(pWordApp, pString, pData.VenueActivationText);

            object first = 0;
            object last = 0;
            // The placeholder has just been replaced, so the search starts again from the document
            // start.
            myRange = pWordApp.ActiveDocument.Range(ref first, ref last);

            // The object variable first is reused to carry the marker text for Find.
            first = UrlReplaceString;

            if (myRange.Find.Execute(FindText: ref first) == true)
            {
                myRange.Select();

                object address = pData.WebLink;
                object subAddress = "Click here to view";

                // Anchoring on the marker's range replaces the marker with the "Click here to
                // view" link.
                myLinks.Add(
                     Anchor: myRange, Address: ref address,
                     SubAddress: System.Type.Missing, ScreenTip: System.Type.Missing,
                     TextToDisplay: ref subAddress,
                     Target: System.Type.Missing);

                pWordApp.ActiveWindow.Selection.InsertAfter("\n");
            }
        }

        /// <summary>
        /// Replaces the first match of pFindValue (whole word, any case) with pReplaceValue. Long
        /// values are written in pieces of at most 200 characters, staying under the length Word
        /// accepts in a ReplaceWith string. An empty pReplaceValue simply deletes the placeholder.
        /// </summary>
        private void insertText(Microsoft.Office.Interop.Word.Application pWordApp, string pFindValue, string pReplaceValue)
        {
            object FindText = pFindValue;
            object ReplaceText = pReplaceValue;
            object ReplaceType = 2;

            object oTrue = true;
            object oFalse = false;
            object wrap = 2;

            Microsoft.Office.Interop.Word.Range myRange;

            object first = 0;
            object last = 0;
            myRange = pWordApp.ActiveDocument.Range(ref first, ref last);

            // Nothing is written if the placeholder is missing.
            if (myRange.Find.Execute(FindText: ref FindText) == true)
            {
                myRange.Select();

                string Str = "";

                // Values longer than 200 characters are split: 197 characters plus the 3-character
                // marker "#|#" make a 200-character piece.
                bool hasBreakLinks = ReplaceText.ToString().Length > 200;
                if (hasBreakLinks)
                {
                    // Str keeps everything after the first 197 characters for the loop below.
                    Str = ReplaceText.ToString().Substring(197, (ReplaceText.ToString().Length - 197));
                    ReplaceText = ReplaceText.ToString().Substring(0, 197) + @"#|#";
                }

                // Swaps the placeholder for the first piece, which ends in "#|#" when the text was
                // split.
                myRange.Find.Execute(FindText: ref FindText, MatchCase: ref oFalse,
                    MatchWholeWord: ref oTrue, MatchWildcards: ref oFalse, MatchSoundsLike: ref oFalse,
                    MatchAllWordForms: ref oFalse, Forward: ref oTrue, Wrap: ref wrap, Format: ref oFalse,
                    ReplaceWith: ref ReplaceText, Replace: ref ReplaceType, MatchKashida: ref oFalse,
                    MatchDiacritics: ref oFalse, MatchAlefHamza: ref oFalse, MatchControl: ref oFalse);

                if (hasBreakLinks)
                {
                    FindText = @"#|#";
                    // Each pass replaces the trailing marker with the next piece. For a
                    // 450-character text, the pieces are 197 characters plus marker, then 197 more
                    // plus marker, then the last 56, restoring all 450.
                    while (Str.Length > 0)
                    {
                        // While more than 200 characters remain, each piece ends with a fresh
                        // marker so the next pass can find its place.
                        if (Str.Length > 200)
                        {
                            ReplaceText = Str.ToString().Substring(0, 197) + @"#|#";
                            pWordApp.ActiveWindow.Selection.Find.Execute(
                               FindText: ref FindText, MatchCase: ref oFalse,
                               MatchWholeWord: ref oTrue, MatchWildcards: ref oFalse, MatchSoundsLike: ref oFalse,
                               MatchAllWordForms: ref oFalse, Forward: ref oTrue, Wrap: ref wrap, Format: ref oFalse,
                               ReplaceWith: ref ReplaceText, Replace: ref ReplaceType, MatchKashida: ref oFalse,
                               MatchDiacritics: ref oFalse, MatchAlefHamza: ref oFalse, MatchControl: ref oFalse);
                            Str = Str.Substring(197, (Str.Length - 197));
                        }
                        else
                        {
                            // The remainder fits in one piece, so it is written without a marker
                            // and the loop ends.
                            ReplaceText = Str.ToString();

                            pWordApp.ActiveWindow.Selection.Find.Execute(
                              FindText: ref FindText, MatchCase: ref oFalse,
                              MatchWholeWord: ref oTrue, MatchWildcards: ref oFalse, MatchSoundsLike: ref oFalse,
                              MatchAllWordForms: ref oFalse, Forward: ref oTrue, Wrap: ref wrap, Format: ref oFalse,
                              ReplaceWith: ref ReplaceText, Replace: ref ReplaceType, MatchKashida: ref oFalse,
                              MatchDiacritics: ref oFalse, MatchAlefHamza: ref oFalse, MatchControl: ref oFalse);

                            Str = "";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the payment description that ends up in the banking URL.
        /// </summary>
        private string getReference(string pType, int pReservationID)
        {
            if (pReservationID > 0)
            {
                // Venue ID and time are joined with no separator: type "Payment", reservation
                // 4512, venue 7 at 14:03:09 gives "Payment - Folio 4512 - 7140309". A reservation
                // ID of zero or less drops the folio part.
                return $"{pType} - Folio {pReservationID} - " + mActiveVenue.VenueID + DateTime.Now.ToString("HHmmss");
            }
            else
            {
                return $"{pType} - " + mActiveVenue.VenueID + DateTime.Now.ToString("HHmmss");
            }
        }

        #endregion
        /// <summary>
        /// Set by the field initializer from DBServer.GetActiveVenue each time a BookmarkClass is
        /// created; the reference and show/hide methods read its flags.
        /// </summary>
        SdlVenueInfo mActiveVenue = DBServer.GetActiveVenue();
        #region Methods

        /// <summary>
        /// Returns true when a statement line should be hidden. Custom statements hide dates
        /// outside the start-to-end range, comparing dates only with both ends included. Current
        /// statements hide future dates and paid credit notes. Any other statement type shows every
        /// line.
        /// </summary>
        public bool mayNotShow(DateTime pDate, DateTime pStartDate, DateTime pEndDate, bool pCreditNotePaid,
            FennolioWordStatementClass.StatementType pStatementType)
        {
            if (pStatementType == FennolioWordStatementClass.StatementType.Custom)
            {
                if (pDate.Date > pEndDate.Date || pDate.Date < pStartDate.Date)
                {
                    return true;
                }
            }
            else if (pStatementType == FennolioWordStatementClass.StatementType.Current)
            {
                // The date part is compared with the current time, so today's date (midnight) is
                // shown and tomorrow's is hidden.
                if (pDate.Date > DateTime.Now)
                {
                    return true;
                }
                if (pCreditNotePaid)
                {
                    return true;
                }
            }
            return false;
        }

        private bool mayNotShow(decimal pAmount, FennolioWordStatementClass.StatementType pStatementType)
        {
            // Banker's rounding applies: 0.004 and 0.005 both round to 0.00 and are hidden on
            // Current statements, while 0.015 rounds to 0.02 and stays.
            return pStatementType == FennolioWordStatementClass.StatementType.Current && decimal.Round(pAmount, 2) == 0;
        }

        public string getAmountString(decimal mAmount)
        {
            // The currency symbol comes before a custom pattern with grouping and two decimals in
            // the current culture; with symbol "R", 1234.5 formats as "R1,234.50".
            return mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
        }

        /// <summary>
        /// Loads the detail lines of one purchase order; an order with no lines gives an empty
        /// list.
        /// </summary>
        private List<PurchaseOrderDetailsStruct> getProductsList(string pOrderNo)
        {
            List<PurchaseOrderDetailsStruct> List = new List<PurchaseOrderDetailsStruct>();

            string mSQLQuery = string.Empty;
            mSQLQuery = "SELECT ProductID,Remarks,UnitsOrdered,PriceIncl,ExcludeVat FROM SdlPurchaseOrderDetail WHERE OrderNumber="
                + SQLString(pOrderNo, false);
            // Columns are read below by position, so their order must match the SELECT list.
            DataTable table = GetDataSetTable(DBServer.GetDataSet1(mSQLQuery));

            if (table.Rows.Count > 0)
            {
                foreach (DataRow selectedDataRow in table.Rows)
                {
                    PurchaseOrderDetailsStruct Data;
                    Data = new PurchaseOrderDetailsStruct();
                    Data.ProductID = SQLGetId(selectedDataRow[0]);
                    Data.Remarks = SQLGetString(selectedDataRow[1]);
                    Data.UnitsOrdered = SQLGetDecimal(selectedDataRow[2]);
                    Data.PriceIncl = SQLGetDecimal(selectedDataRow[3]);
                    // The ExcludeVat column fills ExcludeTax.
                    Data.ExcludeTax = SQLGetBoolean(selectedDataRow[4]);

                    List.Add(Data);
                }
            }
            return List;
        }

        /// <summary>
        /// Each document type maps to the venue's package flag. CasualProforma shows when either
        /// the pro-forma or the casual pro-forma flag is set. Types not listed return false.
        /// </summary>
        public bool mayShowPackageDetails(HTMLDocType pMayShowPackageDetails)
        {
            if ((pMayShowPackageDetails == HTMLDocType.Deposit && mActiveVenue.DepositPackage)
                    || (pMayShowPackageDetails == HTMLDocType.Spec && mActiveVenue.ProFormaPackage)
                    || (pMayShowPackageDetails == HTMLDocType.CasualProforma && mActiveVenue.ProFormaPackage)
                    || (pMayShowPackageDetails == HTMLDocType.Quotation && mActiveVenue.QuotationPackage)
                    || (pMayShowPackageDetails == HTMLDocType.Invoice && mActiveVenue.InvoicePackage)
                    || (pMayShowPackageDetails == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoicePackage)
                    || (pMayShowPackageDetails == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaPackage)
                    || (pMayShowPackageDetails == HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaPackage)
                    || (pMayShowPackageDetails == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoicePackage)
                    || (pMayShowPackageDetails == HTMLDocType.Waitlist && mActiveVenue.WaitlistPackage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same mapping as mayShowPackageDetails, using the venue's banking flags.
        /// </summary>
        public bool mayShowBankingDetails(HTMLDocType pHTMLDocType)
        {
            if ((pHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositBanking)
                    || (pHTMLDocType == HTMLDocType.Spec && mActiveVenue.ProFormaBanking)
                    || (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaBanking)
                    || (pHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationBanking)
                    || (pHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceBanking)
                    || (pHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceBanking)
                    || (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaBanking)
                    || (pHTMLDocType == HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaBanking)
                    || (pHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking)
                    || (pHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same mapping as mayShowPackageDetails, using the venue's cancellation-policy flags.
        /// </summary>
        public bool mayShowCancellationPolicy(HTMLDocType pHTMLDocType)
        {
            if ((pHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositCancel)
                    || (pHTMLDocType == HTMLDocType.Spec && mActiveVenue.ProFormaCancel)
                    || (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaCancel)
                    || (pHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationCancel)
                    || (pHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceCancel)
                    || (pHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceCancel)
                    || (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaCancel)
                    || (pHTMLDocType == HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaCancel)
                    || (pHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel)
                    || (pHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the caller's list only for function sheets and only while it is still null. A
        /// later call with the loaded list does nothing, so the query runs once per list.
        /// </summary>
        private void getConferenceSetupTypes(FennolioConferenceReports.ConfReports pRep, ref List<FennolioConferenceReports.ConferenceSetupTypeStruct> pConferenceSetupTypes)
        {
            if (pRep == FennolioConferenceReports.ConfReports.funcSheet && pConferenceSetupTypes == null)
            {
                pConferenceSetupTypes = new List<FennolioConferenceReports.ConferenceSetupTypeStruct>();
                // Ordered by DisplaySequence so the list keeps display order.
                string msSQL = "SELECT ConferenceSetupTypeID,Name,DisplaySequence FROM SdlConferenceSetupTypes (NOLOCK) ORDER BY DisplaySequence";
                DataTable dt = GetDataSetTable(DBServer.GetDataSet1(msSQL));
                if (dt.Rows != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        FennolioConferenceReports.ConferenceSetupTypeStruct typeStruct = new FennolioConferenceReports.ConferenceSetupTypeStruct();
                        typeStruct.ConferenceSetupTypeID = SQLGetId(dr[0]);
                        typeStruct.Name = SQLGetString(dr[1]);
                        typeStruct.DisplaySequence = SQLGetId(dr[2]);
                        pConferenceSetupTypes.Add(typeStruct);
                    }
                }
            }
        }

        /// <summary>
        /// Writes "pName :" at the bookmark, then one table row per setup record of each
        /// reservation in pVenues. Each reservation with records gets a header row with its product
        /// name and folio. InsertRowsBelow and cell moves only work when the selection is inside a
        /// Word table.
        /// </summary>
        private void fillBookmark(Microsoft.Office.Interop.Word.Bookmark bkMark, string pName, int setupType, Microsoft.Office.Interop.Word.Application pWordApp, SdhReservation[] pVenues)
        {
            bool notFirst = true;
            bool addRow = false;
            object count = 1;
            object wdUnitName = WdUnits.wdCell;
            object extend = WdUnits.wdLine;
            object move = WdMovementType.wdMove;
            string strSQLQuery = "";
            string reference = "";

            if (pWordApp == null)
                return;

            bkMark.Select();

            // The label is written before the null check below, so it appears even when pVenues is
            // null.
            pWordApp.Selection.InsertAfter(pName + " :");

            try
            {
                if (pVenues == null)
                    return;

                for (int j = 0; j < pVenues.Length; j++)
                {
                    // Query columns: StartTime, Description, menu item name and quantity for setup
                    // type 1; Description and QTY otherwise.
                    strSQLQuery = getSQLString(pVenues[j].ProductID, pVenues[j].ReservationID, setupType, mRes);
                    notFirst = true;
                    foreach (DataRow setupRow in GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(strSQLQuery)).Rows)
                    {
                        // The header is written only before a reservation's first record, so a
                        // reservation with no records gets no header.
                        if (notFirst)
                        {
                            // The first header goes into the bookmark's row; later headers get a
                            // new row only after some data row has been written.
                            if (addRow)
                            {
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.HomeKey(ref extend, ref move);
                            }
                            pWordApp.Selection.MoveRight(ref wdUnitName, ref count, ref move);
                            pWordApp.Selection.InsertAfter(SdlCache.GetProductName(pVenues[j].ProductID) + " - Folio : " + pVenues[j].ReservationID.ToString() + " ");
                            notFirst = false;
                        }
                        // Each record gets its own new row; HomeKey moves to the row start and
                        // MoveRight to the next cell.
                        pWordApp.Selection.InsertRowsBelow(ref count);
                        pWordApp.Selection.HomeKey(ref extend, ref move);
                        pWordApp.Selection.MoveRight(ref wdUnitName, ref count, ref move);
                        // Column 0 is StartTime for type 1 and Description otherwise.
                        reference = SQLGetString(setupRow[0]);
                        // For type 1, a non-empty menu item name gives "time - menu (qty) -
                        // description"; without one the result is "time - description".
                        if (setupType == 1)
                        {
                            if (!string.IsNullOrEmpty(SQLGetString(setupRow[1])))
                            {
                                if (!string.IsNullOrEmpty(SQLGetString(setupRow[2])))
                                {
                                    reference += " - " + SQLGetString(setupRow[2]) + " (" + SQLGetString(setupRow[3]) + ") - " + SQLGetString(setupRow[1]);
                                }
                                else
                                {
                                    reference += " - " + SQLGetString(setupRow[1]);
                                }
                            }
                        }
                        else
                        {
                            // A quantity above 1 is appended, e.g. "Projector X 2"; a quantity of
                            // 1 is left off.
                            if (SQLGetId(setupRow[1]) != -1 && SQLGetId(setupRow[1]) > 1)
                            {
                                reference += " X " + SQLGetId(setupRow[1]);
                            }
                        }
                        pWordApp.Selection.InsertAfter(reference + " ");
                        addRow = true;
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // Wraps any Word or database failure, keeping the original as the inner exception.
                throw new Exception("Could not add data to bookmark", ex);
            }
        }

        /// <summary>
        /// Applies the requested bold, underline or italic to the first match of the text in each
        /// paragraph. Empty text or no requested format leaves the document unchanged.
        /// </summary>
        private void findAndFormatText(string pFindTextString, bool pBold, bool pUnderline, bool pItalicize, Microsoft.Office.Interop.Word.Application pWordApp)
        {
            if (string.IsNullOrEmpty(pFindTextString))
                return;

            if (!pBold && !pUnderline && !pItalicize)
                return;

            object FindText = pFindTextString; //Text to find
            object missing = System.Type.Missing;

            // Searching paragraph by paragraph formats up to one match in each paragraph, not
            // every match.
            foreach (Microsoft.Office.Interop.Word.Paragraph paragraph in pWordApp.ActiveDocument.Paragraphs)
            {
                Microsoft.Office.Interop.Word.Range range2 = paragraph.Range;
                // Clears formatting criteria left on the Find object, so only the text decides a
                // match.
                range2.Find.ClearFormatting();

                // On success range2 shrinks to the match, so only the found text is formatted, not
                // the whole paragraph.
                if (range2.Find.Execute(
                ref FindText, ref missing, ref missing, ref missing, ref missing,
                           ref missing, ref missing, ref missing, ref missing, ref missing,
                           ref missing, ref missing, ref missing, ref missing, ref missing))
                {
                    range2.Select();

                    if (pBold)
                    {
                        range2.Bold = 1;
                    }

                    if (pUnderline)
                    {
                        range2.Underline = WdUnderline.wdUnderlineSingle;
                    }

                    if (pItalicize)
                    {
                        range2.Italic = 1;
                    }
                }
            }
        }

        /// <summary>
        /// The column order produced here is what fillBookmark reads by index. pRes supplies the
        /// conference reservation ID.
        /// </summary>
        private string getSQLString(int prodID, int pResID, int pSetupType, SdhReservation pRes)
        {
            string strSQLQuery = "SELECT";

            if (pSetupType == 1)
            {
                // The two subqueries look up the running-order menu item's name and the quantity
                // of the linked setup row, limited to the same conference reservation and product.
                strSQLQuery += " StartTime," +
                    "Description," +
                    "(SELECT MI.Name FROM SdlConferenceMenuItems MI WHERE MI.ConferenceMenuItemID = SxConferenceSetup.RunningOrderMenuItemID)," +
                    "(SELECT CS.QTY FROM SxConferenceSetup CS WHERE CS.ConferenceSetupID = SxConferenceSetup.RunningOrderConferenceSetupID AND CS.Conf_ReservationID = " + pRes.ConfResID.ToString() + " AND CS.ProductID = " + prodID.ToString() + " AND (CS.ReservationID=" + pResID.ToString() + " OR CS.ReservationID IS NULL))";
            }
            else
            {
                strSQLQuery += " Description,QTY";
            }

            // Includes rows for this reservation and rows with no reservation, in start-time
            // order.
            strSQLQuery += " FROM SxConferenceSetup WHERE Conf_ReservationID=" + pRes.ConfResID.ToString() +
                                " AND ProductID=" + prodID.ToString() +
                                " AND (ReservationID=" + pResID.ToString() + " OR ReservationID IS NULL)" +
                                " AND ConferenceSetupTypeID=" + pSetupType.ToString() +
                                " ORDER BY StartTime";

            return strSQLQuery;
        }

        #endregion Methods
    }
}
