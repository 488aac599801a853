/*
 * Builds a venue-branded HTML document for a reservation or a cash sale, saves it as a file in a
 * Temp folder under the report path, and then either emails it or opens it in Internet Explorer.
 * The document can be a deposit, invoice, pro forma, waitlist or quotation document. All of the
 * work happens in the constructor: it picks the reservation and the contact, loads the ordered
 * transaction lines, chooses the heading, and calls getInvoiceText to render the body.
 * getInvoiceText reads the fields the constructor sets, so they must be assigned before that call.
 * It asks the three mayShow methods which optional sections the venue has switched on for the
 * current type, and it passes customer and transaction text through htmlText before adding it to
 * the markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using System.Windows.Forms;
using System.Drawing.Imaging;
using static JalvaVel.SdlDB;
using sTransDispInfo = BelraBex.SdhTransaction.sTransDispInfo;

namespace DorraVan
{
    /// <summary>
    /// Used once per document: constructing an instance builds, writes and shows or sends the file.
    /// The constructor is the only non-private member, so nothing can be called on the object
    /// afterwards.
    /// </summary>
    public class FennolioHTMLDocumentClass
    {
        #region -- instance variables --

        /// <summary>
        /// Invoice number of the document. When it is above zero, getInvoiceText loads that invoice
        /// and prints its issue date; otherwise it prints the current date. For Invoice and
        /// CasualInvoice the number is printed as it stands, even when it is zero.
        /// </summary>
        int mInvoiceID;
        bool mIsGuest;
        /// <summary>
        /// Display rows returned by the layout loader, in the order the loader gives them. When
        /// this is null, both row loops are skipped and the totals row shows zero tax and zero
        /// amount.
        /// </summary>
        List<sTransDispInfo> mTrans;

        /// <summary>
        /// Reservation the document describes. For the two casual types it comes from
        /// DBServer.LoadReservation() instead of the caller. Every non-casual document reads its
        /// ID, voucher, dates, group folio and counts, so it must not be null for those types.
        /// </summary>
        SdhReservation mRes;
        /// <summary>
        /// Rooms covered by the document. When it is non-null, the room count is its Count and
        /// adults and children are summed over it. When it is null, the document shows one room and
        /// the single reservation's figures.
        /// </summary>
        List<SdhReservation> mReses;
        /// <summary>
        /// Selects the heading, the invoice-number line, the closing message, and which of the
        /// banking, cancellation and package sections may appear.
        /// </summary>
        Enums.HTMLDocType mHTMLDocType;
        /// <summary>
        /// Venue loaded at the start of the constructor. It supplies the letterhead, headings,
        /// messages, banking details and the per-type switches read by the mayShow methods.
        /// </summary>
        SdlVenueInfo mActiveVenue;
        #endregion

        /// <summary>
        /// pContact and pAccount pick the addressee. pIsEmail chooses emailing over opening a
        /// browser. pDoSort is passed on to the layout loader. pRes is ignored for the casual
        /// types, which load their own reservation.
        /// </summary>
        public FennolioHTMLDocumentClass(Enums.HTMLDocType pHTMLDocType, int pInvoiceID, SdhReservation pRes, List<SdhReservation> pReses, List<SdhTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pDoSort = true)
        {
            string name;
            string description;
            ConfTransactionLayout x;
            SdhTransactionLayout trl;

            // Loaded first because the header switch, getInvoiceText and the mayShow methods all
            // read it.
            mActiveVenue = DBServer.GetActiveVenue();
            // Casual documents use a reservation from LoadReservation() called with no arguments,
            // so any pRes passed for them is dropped.
            if (pHTMLDocType == Enums.HTMLDocType.CasualProforma || pHTMLDocType == Enums.HTMLDocType.CasualInvoice)
            {
                mRes = DBServer.LoadReservation();
            }
            else
            {
                mRes = pRes;
            }

            // The contact is chosen from the account only when a real account (ID above zero) is
            // given. In that case the pContact passed in is always replaced below.
            if (pAccount != null && pAccount.accountID > 0)
            {
                if (pContact == null)
                {
                    // Every branch after this assigns pContact again, so this contact is never the
                    // final addressee.
                    pContact = DBServer.LoadContact(-1);
                }
                if (mRes !=  null)
                {                    
                    // The account's role on the reservation decides who is addressed. If it is the
                    // other account, the booker is addressed; if it is the agent, the payment
                    // contact is addressed. In any other case the account's default contact is
                    // used.
                    if (mRes.OtherAccID == pAccount.accountID)
                    {
                        pContact = DBServer.LoadContact(mRes.BookedByContactID);
                    }
                    else if (mRes.AgentID == pAccount.accountID)
                    {
                        pContact = DBServer.LoadContact(mRes.PaymentContactID);
                    }
                    else
                    {
                        pContact = DBServer.LoadContact(pAccount.defaultContactID);
                    }
                }
                else
                {
                    // With no reservation, only the account's default contact can be used.
                    pContact = DBServer.LoadContact(pAccount.defaultContactID);
                }                
            }

            // These fields must be set before getInvoiceText runs at the body step below, because
            // that method reads them rather than taking them as arguments.
            mIsGuest = pIsGuest;
            mReses = pReses;
            mInvoiceID = pInvoiceID;
            mHTMLDocType = pHTMLDocType;

            // Two layout loaders fill mTrans, chosen by whether CurrentApp cast to int equals 128.
            // Both get the same arguments and both expose a Transactions list.
            if ((int)SdlDB.CurrentApp == 128)
            {
                x = DBServer.LoadConfTransactionLayout(Enums.TransactionViewConsts.ALL_TRANSACTIONS, mRes, pTrans, pHTMLDocType, pDoSort);
                mTrans = x.Transactions;
            }
            else
            {
                trl = DBServer.LoadTransactionLayout(Enums.TransactionViewConsts.ALL_TRANSACTIONS, mRes, pTrans, pHTMLDocType, pDoSort);
                mTrans = trl.Transactions;

            }
                        
            // Document types that no case below matches, such as the debtor types, keep this empty
            // heading.
            name = string.Empty;

            switch (mHTMLDocType)
            {
                case Enums.HTMLDocType.Deposit:
                    name = mActiveVenue.DepositHeader;
                    break;

                case Enums.HTMLDocType.Invoice:
                case Enums.HTMLDocType.CasualInvoice:
                    name = mActiveVenue.InvoiceHeader;
                    break;

                case Enums.HTMLDocType.Proforma:
                case Enums.HTMLDocType.CasualProforma:
                    name = mActiveVenue.ProFormaHeader;
                    break;
               
                case Enums.HTMLDocType.Waitlisting:
                    name = mActiveVenue.WaitlistHeader;
                    break;

                case Enums.HTMLDocType.Quotation:
                    name = mActiveVenue.QuotationHeader;
                    break;
            }
           
            // The title element is left empty. The page is the fixed shell plus the body text
            // returned by getInvoiceText.
            description = "<html style=\"margin:30px\">\n<head>\n<title>\n";
            description += "</title>\n";
            description += "</head>\n<body>\n";
            // This runs before the Temp folder is created below, which affects whether
            // getInvoiceText can save the logo on the first run.
            description += (getInvoiceText(name,pContact,pAccount)); 
            description += "</body>\n</html>";

            if(description != string.Empty)
            {
                // The file name is built from local day, month, year, hour, minute and second
                // without padding. A numeric suffix keeps documents made in the same second apart.
                string fileName = SdlCache.GetReportPath() + @"Temp\" + System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Hour.ToString() + "_" + System.DateTime.Now.Minute.ToString() + "_" + System.DateTime.Now.Second.ToString();
                // The stem is kept so each retry adds its suffix to the stem rather than to the
                // previous attempt. If "X.html" exists, the next names tried are "X_1.html", then
                // "X_2.html", never "X_1_2.html".
                string baseFileName = fileName;
                fileName = baseFileName + ".html";
                // The loop ends at the first free name. copyNo therefore counts how many
                // same-second documents already exist.
                for (int copyNo = 1; System.IO.File.Exists(fileName); copyNo++)
                    fileName = baseFileName + "_" + copyNo.ToString() + ".html";
                // The name chosen above does not exist yet, so the file is written here.
                if (!System.IO.File.Exists(fileName))
                {
                    // The folder is created only when missing. Later runs reuse it, and files
                    // written there are not removed by this class.
                    if (!System.IO.Directory.Exists(SdlCache.GetReportPath() + "Temp"))
                        System.IO.Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp");
                    // The using block closes the writer, so the file is complete on disk before it
                    // is attached to an email or opened.
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(fileName))
                    {                            
                        sw.WriteLine(description);
                    }
                    // The email path only replaces the browser when a usable address exists.
                    // Otherwise control falls through to opening the file, just like the non-email
                    // path.
                    if(pIsEmail == true)
                    {
                        SdlContact sdlContact = pContact;
                        if (sdlContact != null)
                        {
                            // Both null and empty addresses fall through to the browser, so a
                            // missing address never stops the document from being shown.
                            if (sdlContact.EmailAddress != null && sdlContact.EmailAddress != "")
                            {
                                // The greeting uses the cache's display name for the resolved
                                // contact, not the name printed under Attention in the document.
                                string txt = "Dear " + SdlCache.DisplayName(sdlContact) + ",\n\nPlease review the attached file(s).";
                                string[] sendTo = new string[] { sdlContact.EmailAddress };
                                string[] sendAttachements = new string[] { fileName };
                                SdlMapiEmail sme = new SdlMapiEmail();
                                // The only recipient is the contact's address. The two null
                                // arguments leave the other recipient lists empty, and the saved
                                // HTML file is the only attachment.
                                sme.sendClient( txt, sendTo, null, null, sendAttachements);
                                // Returning here means an emailed document is not also opened in
                                // the browser.
                                return;
                            }
                        }
                        System.Diagnostics.Process.Start("iexplore.exe", fileName);        
                    }
                    else
                    {
                        System.Diagnostics.Process.Start("iexplore.exe", fileName);        
                    }
                }   
            }
        }

        /// <summary>
        /// Returns the complete body markup. The sections come in this order: the venue letterhead,
        /// the heading and reference, the customer block (non-casual only), the line items in two
        /// passes, the totals row, the type's closing message, then banking details and
        /// cancellation policy when enabled. docName is the heading chosen by the constructor, and
        /// contact and account may be null.
        /// </summary>
        private string getInvoiceText(string docName,SdlContact contact,SdlAccount account)
        {
            // Starts true and is cleared after the first payment or expense row, so the blank
            // separator row is written at most once.
            bool completeTransactions = true;
            // Set once any product or levy row has been written. The separator before payments
            // appears only when charges came first.
            bool firstLoop = false;
            string allData = string.Empty;
            string guestName = string.Empty;
            string ReservationID = string.Empty;
            // Both totals add every printed row from both passes, exactly as stored. Any sign
            // difference between charges and payments comes from the row data, not from this
            // method.
            decimal totalTax = 0;
            decimal totalAmount = 0;

            // The Temp folder is created by the constructor only after this method returns. On a
            // run where it does not yet exist, no logo file is written here, although the image
            // tag below still points at it.
            if (mActiveVenue.LogoImageID > 0)
            {
                if (System.IO.Directory.Exists(SdlCache.GetReportPath() + @"Temp"))                
                {
                    // The file name is fixed, so each document overwrites the logo written for the
                    // previous one.
                    DBServer.LoadImage(mActiveVenue.LogoImageID).Image.Save(SdlCache.GetReportPath() + @"Temp\Logo.bmp", ImageFormat.Bmp); 
                }
            }

            // The address is flattened to one line. "a\r\nb" first becomes "a\r, b" after the
            // newline step, then "a, b" once the carriage return is removed.
            string SysAddress = mActiveVenue.AddressWorkAddress;
            SysAddress = SysAddress.Replace("\n", ", ").Trim();
            SysAddress = SysAddress.Replace("\r", "").Trim();

            // Letterhead table. The left column holds the venue name and labelled Reg, tax, Tel,
            // Fax and Email rows. The middle column holds the logo. The right column holds the
            // address, city, province with country, postal code and website.
            allData = "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += @"<tr>";
            allData += "<td width=30%><b><big><big>" + mActiveVenue.Name + @"</big></big></b></td>";
            // The logo cell spans the six letterhead rows built below, so the left and right cells
            // of each later row sit beside it.
            allData += @"<td width=40% rowspan=6>";

            if (mActiveVenue.LogoImageID > 0)
            {
                // The image source is a local file path, so the logo shows only where that path
                // can be read, such as when the file is opened on the same machine.
                allData += @"<IMG SRC=""" + SdlCache.GetReportPath() + @"Temp\Logo.bmp"" WIDTH=265 HEIGHT=130 ALT=""Logo"">";
            }
            allData += @"</td>";

            allData += "<td width=30%, valign=\"bottom\", align=\"right\"><small>" + SysAddress + "</small></td>";
            allData += @"</tr>";
            allData += @"<tr>";
            allData += "<td>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += @"<tr>";
            allData += "<td width=30%><small>Reg :</small></td>";
            allData += "<td width=70%><small>" + mActiveVenue.CompanyRegNumber + "</small></td>";
            allData += @"</tr>";
            allData += "</table>";
            allData += "</td>";
            allData += "<td align=right><small>" + mActiveVenue.AddressWorkCity + "</small></td>";
            allData += @"</tr>";
            allData += @"<tr>";
            allData += "<td>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += "<tr>";
            // The label uses the default tax name from the cache. The same name heads the tax
            // column of the line items.
            allData += "<td width=30%><small>" + SdlCache.GetDefaultTaxName() + " :</small></small></td>";
            allData += "<td width=70%><small>" + mActiveVenue.VATRegNo + "</small></td>";
            allData += "</tr>";
            allData += "</table>";
            allData += "</td>";
            // The country comes from a cache lookup by ID, and its Name is read directly.
            allData += "<td align=\"right\"><small>" + mActiveVenue.AddressWorkProv + ", " + SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name + "</small></td>";
            allData += "</tr>";
            allData += @"<tr>";
            allData += "<td>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += @"<tr>";
            allData += "<td width=30%><small>Tel :</small></td>";
            allData += "<td width=70%><small>" + mActiveVenue.TelBusiness + "</small></td>";
            allData += @"</tr>";
            allData += "</table>";
            allData += "</td>";
            allData += "<td align=\"right\"><small>" + mActiveVenue.AddressWorkCode + "</small></td>";
            allData += @"</tr>";
            allData += @"<tr>";
            allData += "<td>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += @"<tr>";
            allData += "<td width=30%><small>Fax :</small></td>";
            allData += "<td width=70%><small>" + mActiveVenue.TelFax + "</small></td>";
            allData += @"</tr>";
            allData += "</table>";
            allData += "</td>";
            allData += "<td align=\"right\"><small>&nbsp</small></td>";
            allData += @"</tr>";  
            allData += @"<tr>";
            allData += "<td>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += @"<tr>";
            allData += "<td width=30%><small>Email :</small></td>";
            allData += "<td width=70%><small>" + mActiveVenue.EmailManager + "</small></td>";
            allData += @"</tr>";
            allData += "</table>";
            allData += "</td>";
            allData += "<td align=\"right\"><small>" + mActiveVenue.WebSite + "</small></td>";
            allData += @"</tr>";   
            allData += "</table>";
            allData += "<hr>";

            // docName is added as it stands. It is empty for types the constructor's switch does
            // not match.
            allData += "<b><center><big><big>" + docName + "</big></big></center></b>";

            // Casual documents have no reservation reference and are labelled as cash sales. Every
            // other type prints the reservation ID, so mRes must be loaded for them.
            if (mHTMLDocType == Enums.HTMLDocType.CasualProforma || mHTMLDocType == Enums.HTMLDocType.CasualInvoice)
                allData += "<center>Reference : Cash Sale</center>";
            else
                allData += "<center>Reference No. " + mRes.ReservationID.ToString() + "</center>";

            // Only the two invoice types show an invoice number. Deposits, pro formas, waitlists
            // and quotations do not.
            if (mHTMLDocType == Enums.HTMLDocType.Invoice || mHTMLDocType == Enums.HTMLDocType.CasualInvoice)
            {
                allData += "<center>Invoice No. " + mInvoiceID.ToString() + "</center>";
            }

            if (mInvoiceID > 0)
            {
                // The invoice object is created first and then filled by ID through the ref call.
                // The issue date printed comes from that filled object.
                SdhInvoice inv = DBServer.LoadInvoice();
                DBServer.LoadInvoice1(ref inv,  mInvoiceID);
                // The pattern gives the weekday name, a two-digit day, the month name and a
                // four-digit year, in the current culture.
                allData += "<br>" + inv.IssueDate.ToString("dddd dd MMMM yyyy") + "<br><br>";
            }
            else
                allData += "<br>" + DateTime.Now.ToString("dddd dd MMMM yyyy") + "<br><br>";

            //------------------------------------------------- quote, proforma
            if (mHTMLDocType != Enums.HTMLDocType.CasualProforma && mHTMLDocType != Enums.HTMLDocType.CasualInvoice)
            {
                // The customer block covers every non-casual type. It lays out a three-column
                // table: addressee details on the left, an empty spacer, and tax number, voucher
                // and contact numbers on the right.
                string address = string.Empty;

                // Placeholder records stand in for a missing contact or account, so the block
                // below can read their fields without null checks.
                if (contact == null)
                    contact = DBServer.LoadContact(-1);

                if (account == null)
                    account = DBServer.LoadAccount(-1);

                // A contact without a real ID takes its cell, work phone, fax and email from the
                // account. The right-hand Tel, Fax, Cell and Email rows then show the account's
                // details.
                if (contact.ContactID <= 0)
                {
                    contact.TelNumberCell = account.cellNo;
                    contact.TelNumberWork = account.telNo;
                    contact.FaxNumberWork = account.faxNo;
                    contact.EmailAddress = account.emailAddress;
                }

                // An account with a real ID supplies the postal address, and also the city,
                // province, country and code rows further down. Otherwise all of these come from
                // the contact.
                if (account.accountID > 0)
                    address = account.AddressPostalAddress;
                else
                    address = contact.AddressPostalAddress;
                // This uses the same flattening as the venue address, so multi-line postal
                // addresses print on one line.
                address = address.Replace("\n", ", ").Trim();
                address = address.Replace("\r", "").Trim();

                allData += "<table border=0, width=100%, align=center, cellspacing=0>";

                allData += "<tr>";
                allData += "<td width=30%><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Attention :</small></td>";
                // The Attention line is looked up by the contact's ID, so a placeholder contact
                // prints whatever the lookup returns for that ID.
                allData += "<td width=70%><small>" + htmlText(DBServer.GetContactTitleSurname(contact.ContactID)) + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td width=45%></td>";

                allData += "<td width=25%><table border=0, width=100%, align=center, cellspacing=0>";                
                allData += "<tr>";
                // The tax number row is filled only for a real account. Otherwise the cells stay
                // empty so the row keeps its shape.
                if (account.accountID > 0)
                {
                    allData += "<td width=30%><small>Tax No. :</small></td>";
                    allData += "<td width=70%><small>" + htmlText(account.VATRegNumber) + "</small></td>";
                }
                else
                {
                    allData += "<td width=30%></td>";
                    allData += "<td width=70%></td>";
                }
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%></td>";
                // An empty account name prints nothing. Any other name is escaped.
                allData += "<td width=70%><small>" + (account.name == "" ? "" : htmlText(account.name)) + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                
                allData += "<td></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Voucher :</small></td>";
                // The voucher is read from the reservation for every non-casual type.
                allData += "<td width=70%><small>" + htmlText(mRes.Voucher) + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                // For an account document, the guest is named separately from the addressee, using
                // the reservation's own contact.
                if (account.accountID >  0)
                {
                    allData += "<td width=30%><small>Guest :</small></td>";
                    allData += "<td width=70%><small>" + htmlText(DBServer.GetContactTitleSurname(mRes.ContactID)) + "</small></td>";
                }
                else
                {
                    allData += "<td width=30%></td>";
                    allData += "<td width=70%></td>";
                }
                allData += "</tr>";
                allData += "</table></td>";
                allData += "<td></td>";    
                allData += "<td></td>";  
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Address :</small></td>";
                allData += "<td width=70%><small>"+ htmlText(address) +"</small></td>";
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Tel :</small></td>";
                allData += "<td width=70%><small>"+ htmlText(contact.TelNumberWork) +"</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%></td>";
                // When the flattened address is empty, the city, province and code rows print a
                // non-breaking space instead of their values. This keeps the table height the
                // same.
                if (address == "")
                    allData += "<td width=70%><small>&nbsp</small></td>";
                else
                {
                    if (account.accountID > 0)
                        allData += "<td width=70%><small>" + htmlText(account.AddressPostalCity) + "</small></td>";
                    else
                        allData += "<td width=70%><small>" + htmlText(contact.AddressPostalCity) + "</small></td>";
                }
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Fax :</small></td>";
                allData += "<td width=70%><small>" + htmlText(contact.FaxNumberWork) +"</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%></td>";
                if (address == "")
                    allData += "<td width=70%><small>&nbsp</small></td>";
                else
                {
                    // Province and country are joined with a comma. If either is empty, a stray
                    // comma remains.
                    if (account.accountID > 0)
                        allData += "<td width=70%><small>" + htmlText(account.AddressPostalProv) + ", " + htmlText(account.AddressPostalCntry) + "</small></td>";
                    else
                        allData += "<td width=70%><small>" + htmlText(contact.AddressPostalProv) + ", " + htmlText(contact.AddressPostalCntry) + "</small></td>";
                }
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Cell :</small></td>";
                allData += "<td width=70%><small>" + htmlText(contact.TelNumberCell) + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";               
                allData += "<tr>";
                allData += "<td width=30%></td>";
                if (address == "")
                    allData += "<td width=70%><small>&nbsp</small></td>";
                else
                {
                    if (account.accountID > 0)
                        allData += "<td width=70%><small>" + htmlText(account.AddressPostalCode) + "</small></td>";
                    else
                        allData += "<td width=70%><small>" + htmlText(contact.AddressPostalCode) + "</small></td>";
                }
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=30%><small>Email :</small></td>";
                allData += "<td width=70%><small>" + htmlText(contact.EmailAddress) + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "</table>";                

                allData += "<br>";

                // The group name appears only when the reservation belongs to a group folio.
                if (mRes.GroupReservationFolio > 0)
                {
                    allData += "Group Name : " + htmlText(mRes.GroupName) + "<br>";
                }
                // The reservation status line is printed only on deposit documents.
                if (mHTMLDocType == Enums.HTMLDocType.Deposit)
                {
                    allData += "Status : " + SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description + "<br>";
                }
                allData += "<br>";

                allData += "<table border=0, width=100%, align=center, cellspacing=0>";

                allData += "<tr>";
                allData += "<td width=50%><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=40%><small>Arrival Date :</small></td>";
                // When the lookup returns a list, the stay shown covers the whole group. The
                // arrival is the earliest arrival and the departure is the latest departure among
                // its reservations.
                List<SdhReservation> groupReservation = DBServer.GetGroupReservations(mRes.GroupReservationFolio);
                DateTime arrivalDate = mRes.DateArrival;
                if (groupReservation != null)
                    arrivalDate = groupReservation.OrderBy(a => a.DateArrival).First().DateArrival;
                DateTime depDate = mRes.DateDeparture;
                if (groupReservation != null)
                    depDate = groupReservation.OrderByDescending(a => a.DateDeparture).First().DateDeparture;
                allData += "<td width=60%><small>" + arrivalDate.ToString("dddd dd MMMM yyyy") + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td width=25%><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=70%><small>No of Nights :</small></td>";
                // Nights are whole days between the two dates. An arrival on the 3rd and a
                // departure on the 6th gives 3, and any part of a day is dropped by Days.
                allData += "<td width=30%><small>" + (depDate - arrivalDate).Days.ToString() + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td width=25%><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=70%><small>No of Adults :</small></td>";
                // Adults are summed over all rooms in mReses. Without that list, only the single
                // reservation's adults are shown.
                if (mReses != null)
                {
                    int adults = 0;
                    foreach (SdhReservation reservation in mReses)
                    {
                        adults += reservation.Adults;
                    }
                    allData += "<td width=30%><small>" + adults.ToString() + "</small></td>";
                }
                else
                    allData += "<td width=30%><small>" + mRes.Adults.ToString() + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "<tr>";
                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=40%><small>Departure Date :</small></td>";
                allData += "<td width=60%><small>" + depDate.ToString("dddd dd MMMM yyyy") + "</small></td>";
                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=70%><small>No of Rooms :</small></td>";
                // Rooms are the number of reservations in mReses, or 1 when there is no list.
                if (mReses != null)
                    allData += "<td width=30%><small>" + mReses.Count.ToString()+ "</small></td>";
                else
                    allData += "<td width=30%><small>1</small></td>";

                allData += "</tr>";
                allData += "</table></td>";

                allData += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=70%><small>No of Children :</small></td>";
                if (mReses != null)
                {
                    int children = 0;
                    foreach (SdhReservation reservation in mReses)
                    {
                        // Each reservation's three child fields are added together. For example, 2
                        // + 1 + 0 in one room and 1 + 0 + 0 in another gives 4.
                        children += reservation.Child1 + reservation.Child2 + reservation.Child3;
                    }
                    allData += "<td width=30%><small>" + children.ToString() + "</small></td>";
                }
                else
                    allData += "<td width=30%><small>" + (mRes.Child1 + mRes.Child2 + mRes.Child3).ToString() + "</small></td>";

                allData += "</tr>";
                allData += "</table></td>";
                allData += "</tr>";

                allData += "</table>";
            }

            // The column headings form their own table. Their widths of 10, 30, 20, 10, 10, 10 and
            // 10 percent match every body row, so the columns line up across the separate tables.
            allData += "<br>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += "<thead>";
            allData += "<tr>";
            allData += "<td width=10% valign=middle><b><small>Date</small></b></td>";
            allData += "<td width=30% valign=middle><b><small>Description</small></b></td>";

            if (mHTMLDocType != Enums.HTMLDocType.CasualProforma && mHTMLDocType != Enums.HTMLDocType.CasualInvoice)
            {
                // The third column is headed Guest Details only for group reservations, because
                // only then do body rows fill it with a reservation number and guest name.
                if (mRes.GroupReservationFolio > 0)
                    allData += "<td width=20% valign=middle><b><small>Guest Details</small></b></td>";
                else
                    allData += "<td width=20% valign=middle><b><small>&nbsp</small></b></td>";
            }
            else
                allData += "<td width=20% valign=middle><b><small>&nbsp</small></b></td>";

            allData += "<td width=10% valign=\"middle\", align=\"center\"><b><small>Quantity</small></b></td>";
            allData += "<td width=10% valign=\"middle\", align=\"right\"><b><small>Unit Price</small></b></td>";
            allData += "<td width=10% valign=\"middle\", align=\"right\"><b><small>" + SdlCache.GetDefaultTaxName() + "</small></b></td>";

            allData += "<td width=10% valign=\"middle\", align=\"right\"><b><small>Amount</small></b></td>";
            allData += "</tr>";
            allData += "</thead>";
            allData += "</table>";
            allData += "<hr>";
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";

            // Rows are written in two passes over the same list. All product and levy rows come
            // first, then all payment and expense rows. Rows that match neither test are left out.
            if (mTrans != null)
            {
                // Once true, no later product row gets package details. It is set from the venue's
                // summarise-by-day switch when a row shows package details.
                bool packageSummarised = false;

                #region - distribute data -
                // First pass: charges, meaning rows with a product or a levy.
                foreach (sTransDispInfo dispInfo in mTrans)
                {
                    // Packages, rooms, conference, levies etc.
                    if (dispInfo.mProductID > 0 || dispInfo.mLevyID > 0)
                    {
                        allData += "<tbody>";
                        allData += "<tr>";
                        allData += "<td width =10% valign=top><small>" + dispInfo.mDateEffectiveShort + "</small></td>";

                        // Package details need all of the following: the per-type package switch
                        // from mayShowPackageDetails, a package ID of zero or more, the venue's
                        // summarise setting switched on, and no earlier row having ended
                        // summarising. With summarising off, every row shows only its description.
                        if (mayShowPackageDetails() && dispInfo.mPackageID >= 0 && !(mActiveVenue.InvoiceSummarisePackages & packageSummarised) && mActiveVenue.InvoiceSummarisePackages)
                        {
                            string packageDetails = "";
                            // If summarise-by-day is off, this stays false, and every later
                            // package row may also show its details.
                            packageSummarised = mActiveVenue.InvoiceSummarisePackagesByDay;

                            // The first cached rate name that matches this row's rate, is a
                            // package and has non-empty details supplies the text. If none
                            // matches, only the description is shown.
                            if (SdlCache.RateNames != null)
                            {
                                foreach (SdhRateName rateName in SdlCache.RateNames)
                                {
                                    if (rateName.RateNameID == dispInfo.mRateNameID && rateName.IsPackage && !string.IsNullOrEmpty(rateName.PackageDetails))
                                    {
                                        packageDetails = rateName.PackageDetails;
                                        break;
                                    }
                                }
                            }

                            if (packageDetails.Length > 0)
                            {
                                // The package text follows the escaped description inside the same
                                // cell.
                                allData += "<td width=30% valign=middle><small>" + htmlText(dispInfo.mDescription) + "</small><p>" + packageDetails + "<p/></td>";
                            }
                            else
                            {
                                allData += "<td width=30% valign=middle><small>" + htmlText(dispInfo.mDescription) + "</small></td>";
                            }
                        }
                        else
                        {
                            allData += "<td width=30% valign=middle><small>" + htmlText(dispInfo.mDescription) + "</small></td>";
                        }

                        if (mHTMLDocType != Enums.HTMLDocType.CasualProforma && mHTMLDocType != Enums.HTMLDocType.CasualInvoice)
                        {
                            if (mRes.GroupReservationFolio > 0)
                            {
                                // For group reservations, an original reservation ID above zero
                                // takes priority over the row's own reservation ID. Both the
                                // printed number and the guest lookup use the chosen ID.
                                if (dispInfo.mOriginalReservationID > 0)
                                {
                                    guestName = DBServer.GetGuestName(dispInfo.mOriginalReservationID);
                                    ReservationID = dispInfo.mOriginalReservationID.ToString();
                                }
                                else
                                {
                                    guestName = DBServer.GetGuestName(dispInfo.mReservationID);
                                    ReservationID = dispInfo.mReservationID.ToString();
                                }

                                allData += "<td width=20% valign=top><small>" + ReservationID + " - " + htmlText(guestName) + "</small></td>";
                            }
                            else
                            {
                                allData += "<td width=20% valign=top><small>&nbsp</small></td>";
                            }
                        }
                        else
                            allData += "<td width=20% valign=top><small>&nbsp</small></td>";


                        // Quantity, unit price, tax and amount fill the last four columns in the
                        // same order as the headings.
                        allData += "<td width=10% valign=\"top\", align=\"center\"><small>" + dispInfo.mQuantity.ToString("") + "</small></td>";
                        // Unit price, tax, amount and the totals all use the same pattern: the
                        // venue currency symbol followed by the grouped amount with two decimals.
                        allData += "<td width=10% valign=\"top\", align=\"right\"><small>" + dispInfo.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        allData += "<td width=10% valign=\"top\", align=\"right\"><small>" + dispInfo.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        allData += "<td width=10% valign=\"top\", align=\"right\"><small>" + dispInfo.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        allData += "</tr>";
                        allData += "</tbody>";

                        // Charges count toward the totals as stored.
                        totalTax += dispInfo.mTax;
                        totalAmount += dispInfo.mAmount;

                        // Records that at least one charge row was written, for the separator
                        // check in the second pass.
                        firstLoop = true;
                    }
                }

                // Second pass: rows with a payment type or an expense type.
                foreach (sTransDispInfo dispInfo in mTrans)
                {
                    // Payments and expenses
                    if (dispInfo.mPaymentTypeID > 0 || dispInfo.mExpenseTypeID > 0)
                    {
                        // The blank row separates charges from payments. It is written only before
                        // the first payment or expense, and only if any charge was printed.
                        if (firstLoop)
                        {
                            if (completeTransactions)
                            {
                                completeTransactions = false;

                                allData += "<tr>";
                                allData += "<td width=10% valign=middle><small>&nbsp</small></td>";
                                allData += "<td width=30% valign=middle><small>&nbsp</small></td>";
                                allData += "<td width=20% valign=middle><small>&nbsp</small></td>";
                                allData += "<td width=10% valign=\"middle\", align=\"center\"><small>&nbsp</small></td>";
                                allData += "<td width=10% valign=\"middle\", align=\"right\"><small>&nbsp</small></td>";
                                allData += "<td width=10% valign=\"middle\", align=\"right\"><small>&nbsp</small></td>";
                                allData += "<td width=10% valign=\"middle\", align=\"right\"><small>&nbsp</small></td>";
                                allData += "</tr>";
                            }
                        }

                        allData += "<tr>";
                        // Payments are dated by their bank date, and expenses by their effective
                        // date.
                        if (dispInfo.mPaymentTypeID > 0)
                            allData += "<td width=10% valign=middle><small>" + dispInfo.mBankDateShort + "</small></td>";
                        else
                            allData += "<td width=10% valign=middle><small>" + dispInfo.mDateEffectiveShort + "</small></td>";

                        allData += "<td width=30% valign=middle><small>" + htmlText(dispInfo.mDescription) + "</small></td>";

                        if (mHTMLDocType != Enums.HTMLDocType.CasualProforma && mHTMLDocType != Enums.HTMLDocType.CasualInvoice)
                        {
                            // The guest column follows the same rule as in the charge pass: it is
                            // filled only for group reservations, preferring the original
                            // reservation ID.
                            if (mRes.GroupReservationFolio > 0)
                            {
                                if (dispInfo.mOriginalReservationID > 0)
                                {
                                    guestName = DBServer.GetGuestName(dispInfo.mOriginalReservationID);
                                    ReservationID = dispInfo.mOriginalReservationID.ToString();
                                }
                                else
                                {
                                    guestName = DBServer.GetGuestName(dispInfo.mReservationID);
                                    ReservationID = dispInfo.mReservationID.ToString();
                                }

                                allData += "<td width=20% valign=middle><small>" + ReservationID + " - " + htmlText(guestName) + "</small></td>";
                            }
                            else
                                allData += "<td width=20% valign=middle><small>&nbsp</small></td>";
                        }
                        else
                            allData += "<td width=20% valign=middle><small>&nbsp</small></td>";

                        allData += "<td width=10% valign=\"middle\", align=\"center\"><small>" + dispInfo.mQuantity.ToString("") + "</small></td>";
                        allData += "<td width=10% valign=\"middle\", align=\"right\"><small>" + dispInfo.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        allData += "<td width=10% valign=\"middle\", align=\"right\"><small>" + dispInfo.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";

                        allData += "<td width=10% valign=\"middle\", align=\"right\"><small>" + dispInfo.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        allData += "</tr>";

                        // Payments and expenses are added to the same totals as the charges.
                        totalTax += dispInfo.mTax;
                        totalAmount += dispInfo.mAmount;
                    }
                }
                #endregion
            }
            allData += "</table>";
            allData += "<hr>";


            // The totals row uses the same seven column widths. Only the tax and amount cells hold
            // values.
            allData += "<table border=0, width=100%, align=center, cellspacing=0>";
            allData += "<tr>";
            allData += "<td width=10% valign=middle><b><small>Total Due</small></b></td>";
            allData += "<td width=30% valign=middle>&nbsp</td>";
            allData += "<td width=20% valign=middle>&nbsp</td>";
            allData += "<td width=10% valign=\"middle\", align=\"center\"><small>&nbsp</small></td>";
            allData += "<td width=10% valign=\"middle\", align=\"right\"><b><small>&nbsp</small></b></td>";
            allData += "<td width=10% valign=\"middle\", align=\"right\"><b><small>" + totalTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></b></td>";
            allData += "<td width=10% valign=\"middle\", align=\"right\"><b><small>" + totalAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></b></td>";
            allData += "</tr>";
            allData += "</table>";

            // Each document type may end with its own venue message, and a null message adds
            // nothing. Newlines become line breaks so multi-line messages keep their shape.
            if (mHTMLDocType == Enums.HTMLDocType.Invoice || mHTMLDocType == Enums.HTMLDocType.CasualInvoice)
            {
                if (mActiveVenue.InvoiceMessage != null)
                    allData += "<br><br><small>" + mActiveVenue.InvoiceMessage.Replace("\n", "<br>") + "</small>";
            }

            if (mHTMLDocType == Enums.HTMLDocType.Proforma || mHTMLDocType == Enums.HTMLDocType.CasualProforma)
            {
                if (mActiveVenue.ProFormaMessage != null)
                    allData += "<br><br><small>" + mActiveVenue.ProFormaMessage.Replace("\n", "<br>") + "</small>";
            }

            // Only deposit documents reach this block, and only when the venue has a deposit
            // message.
            if (mHTMLDocType != Enums.HTMLDocType.CasualProforma && mHTMLDocType != Enums.HTMLDocType.CasualInvoice && mHTMLDocType == Enums.HTMLDocType.Deposit && mActiveVenue.DepositMessage != null)
            {
                decimal depAmount = mRes.DepositAmount;
                DateTime depDate = mRes.DepositDate;
                // A deposit date on or after departure is replaced by the arrival date. If
                // departure is the 10th and the stored deposit date is the 12th, the message shows
                // the arrival date.
                if (mRes.DepositDate >= mRes.DateDeparture)
                    depDate = mRes.DateArrival;
                string msg = mActiveVenue.DepositMessage;
                // The #amount# token becomes the venue symbol, a space, and the amount with two
                // decimals and no grouping. A deposit of 1500 ends in "1500.00".
                msg = msg.Replace("#amount#", depAmount.ToString(mActiveVenue.CurrencySymbol + " 0.00"));
                // The #date# token uses the same long date pattern as the rest of the document.
                msg = msg.Replace("#date#", depDate.ToString("dddd dd MMMM yyyy"));

                allData += "<br><br><small>" + msg.Replace("\n", "<br>") + "</small>";
            }

            if (mHTMLDocType == Enums.HTMLDocType.Waitlisting && mActiveVenue.WaitlistMessage != null)
                allData += "<br><br><small>" + mActiveVenue.WaitlistMessage.Replace("\n", "<br>") + "</small>";

            if (mHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationMessage != null)
                allData += "<br><br><small>" + mActiveVenue.QuotationMessage.Replace("\n", "<br>") + "</small>";

            // Banking details are printed from the venue record as they stand, in a two-column
            // table, when the current type enables them.
            if (mayShowBankingDetails())
            {
                allData += "<br><br><table border=0, width=100%, align=center, cellspacing=0>";
                allData += "<tr>";
                allData += "<td width=20%><b>Banking Details</b></td>";
                allData += "<td width=70%></td>";
                allData += "</tr>";
                allData += "<tr>";
                allData += "<td><small>Account Holder :</small></td>";
                allData += "<td><small>" + mActiveVenue.BankAccountHolder + "</small></td>";
                allData += "</tr>";
                allData += "<tr>";
                allData += "<td><small>Bank Name :</small></td>";
                allData += "<td><small>" + mActiveVenue.BankName + "</small></td>";
                allData += "</tr>";
                allData += "<tr>";
                allData += "<td><small>Branch :</small></td>";
                allData += "<td><small>" + mActiveVenue.BankBranchName + "</small></td>";
                allData += "</tr>";
                allData += "<tr>";
                allData += "<td><small>Branch Code :</small></td>";
                allData += "<td><small>" + mActiveVenue.BankBranchCode + "</small></td>";
                allData += "</tr>";
                allData += "<tr>";
                allData += "<td><small>Account Number :</small></td>";
                allData += "<td><small>" + mActiveVenue.BankAccountNumber + "</small></td>";
                allData += "</tr>";
                allData += "<tr>";
                allData += "<td><small>Swift Code :</small></td>";
                allData += "<td><small>" + mActiveVenue.BankSwiftCode + "</small></td>";
                allData += "</tr>";
                allData += "</table>";
            }

            if (mayShowCancellationPolicy())
            {

                // The conference cancellation policy is used when CurrentApp cast to int equals
                // 128, and the general policy otherwise. A null policy prints nothing, including
                // the heading.
                if ((int)SdlDB.CurrentApp == 128)
                {
                    if (mActiveVenue.CancellationPolicyConference != null)
                        allData += "<br><b>Cancellation Policy</b><br><small>" + mActiveVenue.CancellationPolicyConference.Replace("\n", "<br>") + "</small>";
                }
                else
                {
                    if (mActiveVenue.CancellationPolicy != null)
                        allData += "<br><b>Cancellation Policy</b><br><small>" + mActiveVenue.CancellationPolicy.Replace("\n", "<br>") + "</small>";
                }
            }

            return allData;
        }

        /// <summary>
        /// Turns any value into escaped HTML text. A null value gives an empty string through
        /// Convert.ToString, and characters such as &lt;, &gt;, &amp; and quotes become entities,
        /// so customer data cannot break the table markup.
        /// </summary>
        private static string htmlText(object value)
        {
            return System.Net.WebUtility.HtmlEncode(Convert.ToString(value));
        }

        #region -- may show --

        /// <summary>
        /// Returns true when the venue's banking switch for the current document type is on.
        /// CasualProforma checks both the pro forma and the casual pro forma switch, and either one
        /// enables the section. Types not listed return false.
        /// </summary>
        private bool mayShowBankingDetails()
        {
            if ((mHTMLDocType == Enums.HTMLDocType.Deposit && mActiveVenue.DepositBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.Proforma && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.CasualProforma && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.Invoice && mActiveVenue.InvoiceBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceBanking)||
                (mHTMLDocType == Enums.HTMLDocType.CasualProforma && mActiveVenue.CasualProformaBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking) ||
                (mHTMLDocType == Enums.HTMLDocType.Waitlisting && mActiveVenue.WaitlistBanking))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same pattern for the cancellation policy section: the switch for the current type
        /// decides. CasualProforma is enabled by either the pro forma or the casual pro forma
        /// switch, and unlisted types return false.
        /// </summary>
        private bool mayShowCancellationPolicy()
        {
            if ((mHTMLDocType == Enums.HTMLDocType.Deposit && mActiveVenue.DepositCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.Proforma && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.CasualProforma && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.Invoice && mActiveVenue.InvoiceCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceCancel)||
                (mHTMLDocType == Enums.HTMLDocType.CasualProforma && mActiveVenue.CasualProformaCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel) ||
                (mHTMLDocType == Enums.HTMLDocType.Waitlisting && mActiveVenue.WaitlistCancel))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same pattern for package details. This result is only the first of several conditions
        /// getInvoiceText checks before adding package text to a charge row.
        /// </summary>
        private bool mayShowPackageDetails()
        {
            if ((mHTMLDocType == Enums.HTMLDocType.Deposit && mActiveVenue.DepositPackage) ||
                (mHTMLDocType == Enums.HTMLDocType.Proforma && mActiveVenue.ProFormaPackage) ||
                (mHTMLDocType == Enums.HTMLDocType.CasualProforma && mActiveVenue.ProFormaPackage) ||
                (mHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationPackage) ||
                (mHTMLDocType == Enums.HTMLDocType.Invoice && mActiveVenue.InvoicePackage) ||
                (mHTMLDocType == Enums.HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoicePackage)||
                (mHTMLDocType == Enums.HTMLDocType.CasualProforma && mActiveVenue.CasualProformaPackage) ||
                (mHTMLDocType == Enums.HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaPackage) ||
                (mHTMLDocType == Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoicePackage) ||
                (mHTMLDocType == Enums.HTMLDocType.Waitlisting && mActiveVenue.WaitlistPackage))
                return true;
            else
                return false;
        }

        #endregion
    }
}
