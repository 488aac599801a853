/*
 * Builds a folio PDF (deposit, invoice, pro forma, quotation, waitlist, casual sale or a narrow
 * POS slip) with sharpPDF, saves it in the report path's Temp folder, then opens it, emails it or
 * just keeps it. The constructor does all the work: it gathers currency info, the reservation, the
 * contact and the transaction lines, names the file, sets up the document, page and fonts, and
 * then calls addInvoiceText or addInvoiceTextESDFormat before writing. Those layout methods share
 * the vertical cursor mRow, which nextRow and addTable move down the page. addTable splits whole
 * tables across pages, repeating the header and drawing separator lines from DrawLine markers.
 * getAmountString and getExchangeValue format and convert the amounts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using sharpPDF;
using sharpPDF.Tables;

namespace DorraVan
{
    /// <summary>
    /// Constructing an instance produces, saves and then shows or emails one PDF. The constructor
    /// is the only public member. The fields hold the state that the private layout helpers share
    /// during that single build.
    /// </summary>
    public class FennolioPDFApplication
    {
        /// <summary>
        /// Venue settings loaded in the constructor. They supply document headers, footer messages,
        /// the logo, the banking and cancellation flags, the summary and sub-total switches, and
        /// the template numbers read by getLayout.
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue;

        /// <summary>
        /// Right-hand x coordinate, in points, where full-width separator lines end on A4 pages.
        /// When mSavePOSSlip is set, drawTableLines and addTable end their lines at 280 instead.
        /// </summary>
        private int mMaxRight = 570;

        /// <summary>
        /// Vertical cursor in points. Lowering it moves down the page. createNewPage resets it to
        /// 800, and checkPage and addTable treat any value below 30 as the bottom margin that
        /// forces a new page.
        /// </summary>
        private int mRow;

        /// <summary>
        /// Document under construction. It is set to null straight after createPDF, so no layout
        /// helper may run once the file has been written.
        /// </summary>
        private pdfDocument mDoc;

        /// <summary>
        /// Page currently receiving text, tables and lines. createNewPage replaces it, and earlier
        /// pages stay in mDoc.
        /// </summary>
        private pdfPage mPage;

        /// <summary>
        /// Regular font used for body text and as the header style of newTable. The constructor
        /// loads it from NotoSans-Regular.ttf when the Fonts folder exists, and uses predefined
        /// Helvetica when the folder is absent.
        /// </summary>
        private sharpPDF.Fonts.pdfAbstractFont mFont;

        /// <summary>
        /// Bold counterpart of mFont, used for labels, headings and totals. It is loaded the same
        /// way, from NotoSans-Bold.ttf or predefined Helvetica_Bold.
        /// </summary>
        private sharpPDF.Fonts.pdfAbstractFont mFontBold;

        /// <summary>
        /// When positive, the issue date is taken from this invoice and printed, Invoice documents
        /// show "Invoice No." with it, and a POS slip is named "Tax Invoice-" followed by it.
        /// </summary>
        private int mInvoiceID;

        private bool mIsGuest;

        /// <summary>
        /// Display lines to render. The layout loops pick entries by field: mProductID &gt; 0 for
        /// sale rows, mLevyID &gt; 0 for stand-alone levy rows, and mPaymentTypeID or
        /// mExpenseTypeID &gt; 0 for payment and expense rows.
        /// </summary>
        private List<BelraBex.SdhTransaction.sTransDispInfo> mTrans;

        /// <summary>
        /// Reservation the document describes. After the constructor's fallback to LoadReservation
        /// it is never null, which the layout code relies on when it reads ExcludeLocalPricePDF,
        /// GroupName, dates and pax.
        /// </summary>
        private BelraBex.SdhReservation mRes;

        /// <summary>
        /// False only when the venue's foreign currency is active and the reservation excludes
        /// local prices. When false, label text moves into the price column, local amounts are left
        /// blank, and the " @ symbol" part of descriptions is cut off.
        /// </summary>
        private bool mShowLocalRates = true;

        /// <summary>
        /// Taken from the reservation alone. Every use also checks
        /// ActiveVenueActivateForeignCurrency before it writes a foreign amount or column header.
        /// </summary>
        private bool mShowForeignRates = true;

        /// <summary>
        /// Receives the non-conference transaction lines after "Table (" rows have had their levies
        /// taken out of mAmount. It then becomes mTrans.
        /// </summary>
        private List<BelraBex.SdhTransaction.sTransDispInfo> mfilteredTran = new List<BelraBex.SdhTransaction.sTransDispInfo>();

        /// <summary>
        /// Other reservations in the group. They drive the room count, the adult and child totals,
        /// and the arrival-to-departure span in addInvoiceText. When null, the reservation's own
        /// figures are shown.
        /// </summary>
        private List<BelraBex.SdhReservation> mReses;

        private BelraBex.Enums.HTMLDocType mHTMLDocType;

        /// <summary>
        /// Exchange currency info for the reservation. It is loaded only when the venue's foreign
        /// currency is active. Otherwise it stays null, and getExchangeValue then leaves amounts
        /// unconverted.
        /// </summary>
        private BelraBex.Structs.ResExchangeCurrencyInfo mResCurrencyInfo;

        /// <summary>
        /// Column template. addInvoiceTextESDFormat sets it to 5, and addInvoiceText takes it from
        /// getLayout. getTranHeader and the row code branch on 1, 2, 3 and 5, and getAmountString
        /// treats 3 differently when it picks a currency symbol.
        /// </summary>
        private int mLayout;

        /// <summary>
        /// When false, a group master folio shows its own adults and children instead of totals
        /// summed over mReses.
        /// </summary>
        private bool mUseGroupPax = true;

        /// <summary>
        /// Counts the sale rows written by addInvoiceText.
        /// </summary>
        private int levyRowsCount;

        /// <summary>
        /// Offset back from the last table row, used to place the right-hand Tel, Email, Fax and
        /// Cell values in the customer block. Each missing value raises it by one, so the next
        /// value present lands in the row the missing one would have used. Example: if Email is
        /// empty, the offset becomes 2 and Fax fills the city row instead of the province row.
        /// </summary>
        private int mLastRowWithData = 1;

        /// <summary>
        /// Holds the table row count recorded after the most recent sale row.
        /// </summary>
        private int levysStartRow;

        /// <summary>
        /// True when any transaction has a nonzero mLevies. In layout 1 a false value sets the levy
        /// column width to zero.
        /// </summary>
        private bool mLevyMoreThanZero = true;

        /// <summary>
        /// Selects the POS slip route. It gives a custom 825 by 226 page, the
        /// addInvoiceTextESDFormat layout, amounts without currency symbols, lines ending at x 280,
        /// and no automatic opening of the saved file.
        /// </summary>
        private bool mSavePOSSlip;

        /// <summary>
        /// Does the whole job: it resolves currency info, reservation, contact and transactions,
        /// picks the title and the file name, creates the document, the first page and the fonts,
        /// renders one of the two layouts, writes the file and shows or emails it. Apart from the
        /// exchange info lookup, every step sits inside the try, and any failure there is logged to
        /// the journal and shown in a message box instead of being thrown. The caller therefore
        /// cannot tell from the constructor whether a file was produced.
        /// </summary>
        public FennolioPDFApplication(BelraBex.Enums.HTMLDocType pHTMLDocType, int pInvoiceID, BelraBex.SdhReservation pRes, List<BelraBex.SdhReservation> pReses, List<BelraBex.SdhTransaction> pTrans, BelraBex.SdlContact pContact, JalvaVel.LordaliaWCF.SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pUseGroupPax, bool pDoSort = true, bool pSavePOSSlip = false, int pPosTabID = -1, string pTableName = "")
        {
            // This lookup runs before the try block, so a failure here reaches the caller rather
            // than the message box.
            if (JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
            {
                // Waitlists, quotations and casual sales are fetched with -1 instead of a
                // reservation ID. Other types use pRes's ID, or -1 when pRes is null.
                if (pHTMLDocType == BelraBex.Enums.HTMLDocType.Waitlist || pHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation || pHTMLDocType == BelraBex.Enums.HTMLDocType.CasualSale)
                {
                    mResCurrencyInfo = JalvaVel.SdlDB.DBServer.GetExchangeCurrencyInfo(-1);
                }
                else
                {
                    mResCurrencyInfo = JalvaVel.SdlDB.DBServer.GetExchangeCurrencyInfo((pRes != null) ? pRes.ReservationID : (-1));
                }
            }
            try
            {
                mSavePOSSlip = pSavePOSSlip;
                mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
                // Casual invoices and casual pro formas ignore pRes. They fall through to the
                // empty reservation from LoadReservation, so reservation-based rows and flags come
                // from that default object.
                if (pHTMLDocType != BelraBex.Enums.HTMLDocType.CasualInvoice && pHTMLDocType != BelraBex.Enums.HTMLDocType.CasualProForma)
                {
                    mRes = pRes;
                }
                if (mRes == null)
                {
                    mRes = JalvaVel.SdlDB.DBServer.LoadReservation();
                }
                // Example: with foreign currency active and ExcludeLocalPricePDF set, local rates
                // are hidden. With foreign currency off, they show whatever the reservation says.
                mShowLocalRates = !JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency || !mRes.ExcludeLocalPricePDF;
                mShowForeignRates = !mRes.ExcludeForeignPricePDF;
                if (pHTMLDocType != BelraBex.Enums.HTMLDocType.CasualSale)
                {
                    // The contact is only resolved again when a saved account is given. Each of
                    // the four branches below replaces pContact, in this order of precedence: a
                    // payment contact when the account is both the other account and the agent;
                    // the booked-by contact when it is only the other account; the payment contact
                    // when it is the agent; and the account's default contact otherwise.
                    if (pAccount != null && pAccount.accountID > 0)
                    {
                        if (pContact == null)
                        {
                            pContact = JalvaVel.SdlDB.DBServer.LoadContact(-1);
                        }
                        if (mRes.OtherAccID == pAccount.accountID && mRes.OtherAccID == mRes.AgentID && mRes.PaymentContactID > 0)
                        {
                            pContact = JalvaVel.SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                        }
                        else if (mRes.OtherAccID == pAccount.accountID)
                        {
                            pContact = JalvaVel.SdlDB.DBServer.LoadContact(mRes.BookedByContactID);
                        }
                        else if (mRes.AgentID == pAccount.accountID)
                        {
                            pContact = JalvaVel.SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                        }
                        else
                        {
                            pContact = JalvaVel.SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
                        }
                    }
                }
                else
                {
                    // Casual sale lines may have no stored IDs. Each line without one gets its
                    // 1-based position, so that levy lines can point to the line they were charged
                    // on.
                    for (int i = 0; i < pTrans.Count; i++)
                    {
                        if (pTrans[i].TransactionID <= 0)
                        {
                            pTrans[i].TransactionID = i + 1;
                        }
                        // Lines with LevyID >= 0 are not treated as sources. For every source
                        // line, each levy line (LevyID > 0) from the same original reservation is
                        // linked to position i + 1. A later source from that reservation
                        // overwrites an earlier link. The link is the position, which equals
                        // TransactionID only for lines that had none.
                        if (pTrans[i].LevyID >= 0)
                        {
                            continue;
                        }
                        for (int j = 0; j < pTrans.Count; j++)
                        {
                            if (pTrans[j].OriginalReservationID == pTrans[i].OriginalReservationID && pTrans[j].LevyID > 0)
                            {
                                pTrans[j].LevySource_TransactionID = i + 1;
                            }
                        }
                    }
                }
                mIsGuest = pIsGuest;
                mReses = pReses;
                mInvoiceID = pInvoiceID;
                mHTMLDocType = pHTMLDocType;
                mUseGroupPax = pUseGroupPax;
                // In the conference app, a null transaction list from the layout becomes an empty
                // list. The non-conference path also ends with a non-null list, because
                // mfilteredTran starts empty.
                if (JalvaVel.SdlDB.CurrentApp == JalvaVel.SdlDB.SdlApps.Conference)
                {
                    mTrans = JalvaVel.SdlDB.DBServer.LoadConfTransactionLayout(BelraBex.Enums.TransactionViewConsts.TransactionViewConst_Folio, mRes, pTrans, pHTMLDocType, pDoSort).Transactions ?? new List<BelraBex.SdhTransaction.sTransDispInfo>();
                }
                else
                {
                    BelraBex.SdhTransactionLayout transactionLayout = JalvaVel.SdlDB.DBServer.LoadTransactionLayoutForPDF(BelraBex.Enums.TransactionViewConsts.TransactionViewConst_Folio, mRes, pTrans, pHTMLDocType, pDoSort);
                    if (transactionLayout.Transactions != null)
                    {
                        BelraBex.SdhTransaction.sTransDispInfo displayInfo;
                        foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in transactionLayout.Transactions)
                        {
                            displayInfo = default(BelraBex.SdhTransaction.sTransDispInfo);
                            // For "Table (" lines, the levies are taken out of mAmount because the
                            // rendering code prints mAmount + mLevies. Example: mAmount 115 with
                            // mLevies 5 is stored as 110 and still prints as 115.
                            if (transaction.mName.Contains("Table ("))
                            {
                                displayInfo = transaction;
                                if (transaction.mLevies > decimal.Zero)
                                {
                                    displayInfo.mAmount = transaction.mAmount - transaction.mLevies;
                                }
                                mfilteredTran.Add(displayInfo);
                            }
                            else
                            {
                                displayInfo = transaction;
                                mfilteredTran.Add(displayInfo);
                            }
                        }
                    }
                    mTrans = mfilteredTran;
                }
                // Each document type takes its heading from the venue. A casual sale uses the
                // fixed word "Quotation", and any other type keeps an empty title.
                string title = string.Empty;
                switch (mHTMLDocType)
                {
                    case BelraBex.Enums.HTMLDocType.Deposit:
                        title = mActiveVenue.DepositHeader;
                        break;
                    case BelraBex.Enums.HTMLDocType.Invoice:
                    case BelraBex.Enums.HTMLDocType.CasualInvoice:
                        title = mActiveVenue.InvoiceHeader;
                        break;
                    case BelraBex.Enums.HTMLDocType.ProForma:
                    case BelraBex.Enums.HTMLDocType.CasualProForma:
                        title = mActiveVenue.ProFormaHeader;
                        break;
                    case BelraBex.Enums.HTMLDocType.Waitlist:
                        title = mActiveVenue.WaitlistHeader;
                        break;
                    case BelraBex.Enums.HTMLDocType.Quotation:
                        title = mActiveVenue.QuotationHeader;
                        break;
                    case BelraBex.Enums.HTMLDocType.CasualSale:
                        title = "Quotation";
                        break;
                }
                // The Temp folder under the report path holds both the generated PDF and the logo
                // bitmap saved by the layout methods, so it must exist before either is written.
                if (!Directory.Exists(JalvaVel.SdlCache.GetReportPath() + "Temp"))
                {
                    Directory.CreateDirectory(JalvaVel.SdlCache.GetReportPath() + "Temp");
                }
                // The file name base is the account name, when the contact has an account, plus
                // the contact's display name. Backslash and slash become "&", and the other
                // characters Windows rejects in file names are removed. Example: "A/B: Co" becomes
                // "A&B Co".
                string path = "";
                if (pContact != null)
                {
                    if (pContact.accountID > 0)
                    {
                        path = JalvaVel.SdlDB.DBServer.GetAccountName(pContact.accountID) + "_";
                    }
                    path += JalvaVel.SdlCache.DisplayName(pContact);
                    path = path.Replace("\\", "&");
                    path = path.Replace("/", "&");
                    path = path.Replace(":", "");
                    path = path.Replace("*", "");
                    path = path.Replace("?", "");
                    path = path.Replace("\"", "");
                    path = path.Replace("<", "");
                    path = path.Replace(">", "");
                    path = path.Replace("|", "");
                }
                else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice)
                {
                    path = "Casual Sale";
                }
                else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualSale)
                {
                    path = "Quotation";
                }
                else
                {
                    path = "Unknown";
                }
                // A POS slip for a known invoice ignores the contact-based name and uses "Tax
                // Invoice-" plus the invoice ID.
                if (mSavePOSSlip && pInvoiceID > 0)
                {
                    path = "Tax Invoice-" + pInvoiceID;
                }
                // The full name is Temp\<base>_[reservationID_]D_M_YYYY_H_M_S.pdf, with the
                // reservation part only when the ID is positive. The components are not
                // zero-padded. Two documents with the same base created within one second would
                // get the same path.
                string fileName = JalvaVel.SdlCache.GetReportPath() + "Temp\\";
                fileName = fileName + path + "_";
                fileName = ((mRes.ReservationID <= 0) ? (fileName + DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second) : (fileName + mRes.ReservationID + "_" + DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second));
                path = fileName + ".pdf";
                // The first page has to exist before the layout starts, and the fonts have to be
                // set before newTable runs, because newTable passes mFont into the table style.
                mDoc = new pdfDocument(title, "Semper");
                createNewPage();
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // On a development PC the base directory is cut back to end at "trunk", so that
                // the Fonts folder is looked up there rather than beside the build output.
                if (JalvaVel.SdlCache.IsLordaliaDevelopmentPC())
                {
                    baseDirectory = baseDirectory.Substring(0, baseDirectory.IndexOf("trunk") + "trunk".Length);
                }
                string fontDirectory = baseDirectory + "\\Fonts";
                // The TrueType files are registered under the names "Regular_ttf" and "Bold_ttf"
                // and then fetched as font references. A font whose file is absent is left unset,
                // even though the folder exists.
                if (Directory.Exists(fontDirectory))
                {
                    string regularFontPath = fontDirectory + "\\NotoSans-Regular.ttf";
                    string boldFontPath = fontDirectory + "\\NotoSans-Bold.ttf";
                    if (File.Exists(regularFontPath))
                    {
                        mDoc.addTrueTypeFont(regularFontPath, "Regular_ttf");
                        mFont = mDoc.getFontReference("Regular_ttf");
                    }
                    if (File.Exists(boldFontPath))
                    {
                        mDoc.addTrueTypeFont(boldFontPath, "Bold_ttf");
                        mFontBold = mDoc.getFontReference("Bold_ttf");
                    }
                }
                else
                {
                    mFont = mDoc.getFontReference(sharpPDF.Enumerators.predefinedFont.Helvetica);
                    mFontBold = mDoc.getFontReference(sharpPDF.Enumerators.predefinedFont.Helvetica_Bold);
                }
                // The POS slip route uses the narrow layout keyed to the POS tab. Everything else
                // uses the A4 layout with the contact and account block.
                if (mSavePOSSlip)
                {
                    addInvoiceTextESDFormat(title, pPosTabID, pTableName);
                }
                else
                {
                    addInvoiceText(title, pContact, pAccount);
                }
                // The PDF is written to disk here. The page and document references are dropped
                // straight afterwards.
                mDoc.createPDF(path);
                mPage = null;
                mDoc = null;
                if (File.Exists(path))
                {
                    // For email, a contact without an address falls back to opening the file.
                    // Otherwise a client message is sent with the PDF attached. A POS slip that is
                    // not emailed is only saved.
                    if (pIsEmail)
                    {
                        BelraBex.SdlContact emailContact = pContact;
                        if (emailContact == null || emailContact.EmailAddress == null || emailContact.EmailAddress == "")
                        {
                            Process.Start(path);
                        }
                        else
                        {
                            string message = "Dear " + JalvaVel.SdlCache.DisplayName(emailContact) + ",\n\nPlease review the attached file(s).";
                            string[] emailTo = new string[1] { emailContact.EmailAddress };
                            string[] attachments = new string[1] { path };
                            new JalvaVel.SdlMapiEmail().sendClient(message, emailTo, null, null, attachments);
                        }
                    }
                    else if (!pSavePOSSlip)
                    {
                        Process.Start(path);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Journal);
                MessageBox.Show("Could not create PDF Document !\n\nException Details :\n" + ex.Message + "\n" + ex.StackTrace, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Moves the cursor back up by one default 15-point row.
        /// </summary>
        private void removeRow()
        {
            removeRow(15);
        }

        private void removeRow(int pRowHeight)
        {
            mRow += pRowHeight;
        }

        /// <summary>
        /// Moves the cursor down by one default 15-point row and returns the new position.
        /// </summary>
        private int nextRow()
        {
            return nextRow(15);
        }

        /// <summary>
        /// Moves the cursor down by the given height and returns the new mRow. Callers use it with
        /// 7 or 8 for small-print spacing and with 15 for standard rows.
        /// </summary>
        private int nextRow(int pRowHeight)
        {
            return mRow -= pRowHeight;
        }

        private void addText(string pText, int pX, sharpPDF.Fonts.pdfAbstractFont pFont, int pFontSize)
        {
            addText(pText, pX, pFont, pFontSize, getPDFColor(Color.Black));
        }

        /// <summary>
        /// Draws text at the cursor after removing tabs and carriage returns and trimming it. A
        /// multi-line string is split on newline, and each line after the first goes one font size
        /// lower. Every line calls checkPage first, so long text can move onto a new page. The
        /// cursor is left on the last line drawn, so callers advance it themselves.
        /// </summary>
        private void addText(string pText, int pX, sharpPDF.Fonts.pdfAbstractFont pFont, int pFontSize, pdfColor pColor)
        {
            pText = pText.Replace("\t", "");
            pText = pText.Replace("\r", "").Trim();
            if (pText.Contains("\n"))
            {
                string[] lines = pText.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0)
                    {
                        nextRow(pFontSize);
                    }
                    checkPage();
                    mPage.addText(lines[i], pX, mRow, pFont, pFontSize, pColor);
                }
            }
            else
            {
                checkPage();
                mPage.addText(pText, pX, mRow, pFont, pFontSize, pColor);
            }
        }

        /// <summary>
        /// Renders the narrow POS slip layout: the logo or the venue details, the document title
        /// and invoice number, the POS tab's table name, operator and open/close times, the item
        /// table with optional foreign prices, an optional summary of sales, expenses, levies, tax,
        /// sub-total, payments and balance, and the invoice message. Totals are accumulated while
        /// rows are added, so the summary rows must come after the item and payment loops.
        /// </summary>
        private void addInvoiceTextESDFormat(string pDocName, int pPosTabID, string pTableName)
        {
            int left = 5;
            int headerHeight = 80;
            int fontSize = 10;
            int messageFontSize = 8;
            int width = mPage.width;
            List<DrawLine> drawLines = new List<DrawLine>();
            bool firstPaymentRow = true;
            bool hasSales = false;
            decimal leviesExcl = default(decimal);
            decimal taxTotal = default(decimal);
            decimal salesExcl = default(decimal);
            decimal expensesExcl = default(decimal);
            decimal payments = default(decimal);
            int logoWidth = 0;
            int logoHeight = 0;
            // The gutter, price and foreign column widths feed the description width formula
            // below. The foreign column is zero unless the venue currency and the reservation both
            // allow it.
            int gutterWidth = 60;
            int priceColumnWidth = 70;
            int foreignColumnWidth = ((JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency && mShowForeignRates) ? 70 : 0);
            // The POS tab supplies TableTypeID, Closed, PosTabID and DateCreated for the tab
            // details block.
            BelraBex.SdhPosTab posTab = JalvaVel.SdlDB.DBServer.LoadPosTab2(pPosTabID);
            // The logo is scaled by getImageSize and saved as Temp\Logo.bmp. The ShowCustomHeader
            // branch below reads that file back. If the image is null, logoHeight stays 0.
            if (mActiveVenue.LogoImageID > 0 && Directory.Exists(JalvaVel.SdlCache.GetReportPath() + "Temp"))
            {
                BelraBex.SdlImage logo = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                if (logo.Image != null)
                {
                    logoWidth = logo.Image.Width;
                    logoHeight = logo.Image.Height;
                    getImageSize(ref logoHeight, ref logoWidth);
                    logo.Image.Save(JalvaVel.SdlCache.GetReportPath() + "Temp\\Logo.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
                }
            }
            // An empty 80-point row reserves the header band. Since addTable also adds one extra
            // gap of the last row's height, the cursor ends up 160 points lower.
            pdfTable table = newTable();
            pdfTableRow row = table.createRow();
            row.rowHeight = headerHeight;
            table.addRow(row);
            addTable(table, left);
            // With a custom header, the cursor drops by the logo height less 10 and the logo is
            // placed there. The rule under it runs from the left margin to x 285.
            if (mActiveVenue.LogoImageID > 0 && mActiveVenue.ShowCustomHeader)
            {
                mRow -= logoHeight - 10;
                mDoc.addImageReference(JalvaVel.SdlCache.GetReportPath() + "Temp\\Logo.bmp", "ex");
                mPage.addImage(mDoc.getImageReference("ex"), left + 5, mRow, logoHeight, logoWidth);
                mPage.drawLine(left, mRow, 285, mRow);
            }
            else
            {
                // Without a custom header, the venue name is written as a 221-wide bold paragraph
                // and followed by a two-column label/value table of registration number, tax
                // number, phone, email and the postal address lines.
                checkPage();
                mPage.addParagraph(JalvaVel.SdlCache.ActiveVenueName, left, mRow, mFontBold, 14, 14, 221);
                nextRow();
                nextRow();
                table = newTable();
                table.tableHeader.addColumn(45, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(181, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Reg :", mFontBold, fontSize);
                row[1].addText(mActiveVenue.CompanyRegNumber, mFont, fontSize);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText(JalvaVel.SdlCache.GetDefaultTaxName() + " :", mFontBold, fontSize);
                row[1].addText(mActiveVenue.VATRegNo, mFont, fontSize);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Tel :", mFontBold, fontSize);
                row[1].addText(mActiveVenue.TelBusiness, mFont, fontSize);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Email :", mFontBold, fontSize);
                row[1].addText(mActiveVenue.EmailManager, mFont, fontSize, getPDFColor(Color.Blue));
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Postal :", mFontBold, fontSize);
                row[1].addText(mActiveVenue.AddressPostalAddress, mFont, fontSize);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("", mFontBold, fontSize);
                row[1].addText(mActiveVenue.AddressPostalCity, mFont, fontSize);
                table.addRow(row);
                addTable(table, left);
                nextRow();
                mPage.drawLine(left, mRow, 221, mRow);
                nextRow();
            }
            // The title table spans the page width less 25 and is drawn 67 points in from the left
            // margin.
            table = newTable();
            table.tableHeader.addColumn(width - 25, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
            row = table.createRow();
            row.rowHeight = 15;
            row[0].addText(pDocName, mFontBold, 12);
            table.addRow(row);
            // Only invoices show a number. It gets the "Copy - " prefix once the invoice's print
            // count is above zero.
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice)
            {
                row = table.createRow();
                row.rowHeight = 15;
                int printCount = JalvaVel.SdlDB.DBServer.GetInvoicePrintCount(mInvoiceID);
                row[0].addText((printCount > 0 ? "Copy - " : "") + "Invoice No. " + mInvoiceID, mFontBold, fontSize);
                table.addRow(row);
            }
            addTable(table, left + 67);
            // LoadInvoice creates the object and LoadInvoice1 fills it for mInvoiceID. The issue
            // date is then printed with the time of day.
            BelraBex.SdhInvoice invoice = null;
            if (mInvoiceID > 0)
            {
                invoice = JalvaVel.SdlDB.DBServer.LoadInvoice();
                JalvaVel.SdlDB.DBServer.LoadInvoice1(ref invoice, mInvoiceID);
                addText(invoice.IssueDate.ToString("dddd dd MMMM yyyy HH:mm:ss"), left, mFontBold, fontSize);
                nextRow();
            }
            // Casual documents have no POS tab details. For the rest, the tab's display name is
            // reworded according to TableTypeID.
            if (mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualProForma && mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualInvoice && mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualSale)
            {
                table = newTable();
                table.tableHeader.addColumn(200, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                row = table.createRow();
                row.rowHeight = 15;
                // Example for TableTypeID 3: "Table : Take Out 12 Covers 2" becomes "Take Out : 12
                // Covers 2" and is then cut before the last "Covers", leaving "Take Out : 12 ".
                // Type 2 does the same with "Sale". Type 4 uses "Delivery" and cuts at the first
                // comma if there is one. Any other type just turns "Table" into "Sit Down".
                if (posTab.TableTypeID == 3)
                {
                    pTableName = pTableName.Replace("Table :", "").Replace("Take Out", "Take Out :").Trim();
                    if (pTableName.Contains("Covers"))
                    {
                        pTableName = pTableName.Substring(0, pTableName.LastIndexOf("Covers"));
                    }
                }
                else if (posTab.TableTypeID == 2)
                {
                    pTableName = pTableName.Replace("Table :", "").Replace("Sale", "Sale :").Trim();
                    if (pTableName.Contains("Covers"))
                    {
                        pTableName = pTableName.Substring(0, pTableName.LastIndexOf("Covers"));
                    }
                }
                else if (posTab.TableTypeID == 4)
                {
                    pTableName = pTableName.Replace("Table :", "").Replace("Delivery", "Delivery :").Trim();
                    if (pTableName.Contains(","))
                    {
                        pTableName = pTableName.Substring(0, pTableName.IndexOf(","));
                    }
                    else if (pTableName.Contains("Covers"))
                    {
                        pTableName = pTableName.Substring(0, pTableName.LastIndexOf("Covers"));
                    }
                }
                else
                {
                    pTableName = pTableName.Replace("Table", "Sit Down").Trim();
                }
                row[0].addText(pTableName, mFont, fontSize);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                // For a closed tab or an invoiced one, the closing user and date are read from
                // SdPosTabs. If several rows come back, the last one wins. With no row, the
                // operator lookup gets -1 and closedOn stays at DateTime.MinValue.
                DateTime closedOn = DateTime.MinValue;
                if (posTab.Closed || mInvoiceID > 0)
                {
                    int closedUserID = -1;
                    DataTable closedTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1("SELECT Closed_UserID, Closed_Date FROM SdPosTabs WHERE PosTabID = " + posTab.PosTabID));
                    if (closedTable.Rows != null)
                    {
                        foreach (DataRow dataRow in closedTable.Rows)
                        {
                            closedUserID = JalvaVel.SdlDB.SQLGetId(dataRow[0]);
                            DateTime closedDate = JalvaVel.SdlDB.SQLGetDateTime(dataRow[1]);
                            // The date is formatted and parsed back, which drops anything below
                            // one second. A failed parse also leaves closedOn at MinValue.
                            DateTime.TryParse(closedDate.ToString(), out closedOn);
                        }
                    }
                    row[0].addText("Operator : " + JalvaVel.SdlCache.GetUserFirstLastName(closedUserID).ToString(), mFont, fontSize);
                }
                else if (!posTab.Closed)
                {
                    row[0].addText("Operator : " + JalvaVel.SdlCache.GetUserFirstLastName(JalvaVel.SdlCache.ActiveUserID), mFont, fontSize);
                }
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                row[0].addText("Opened On : " + posTab.DateCreated.ToString("ddd dd/MM/yyyy HH:mm:ss"), mFont, fontSize);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                // When no close date is known, the "Closed On" row is still added, but left blank.
                if (!closedOn.Equals(DateTime.MinValue))
                {
                    row[0].addText("Closed On : " + closedOn.ToString("ddd dd/MM/yyyy HH:mm:ss"), mFont, fontSize);
                }
                table.addRow(row);
                addTable(table, left);
            }
            // mLayout is set to 5 before any amount is formatted, so getAmountString uses the
            // venue symbol rule here. FormatToCurrencyString then drops the symbol because this is
            // a POS slip.
            table = newTable();
            mLayout = 5;
            if (mTrans == null)
            {
                int descriptionWidth = width - (15 + gutterWidth + priceColumnWidth + (mShowForeignRates ? foreignColumnWidth : 0));
                table.tableHeader.addColumn(50, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(descriptionWidth, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(priceColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                if (mShowForeignRates)
                {
                    table.tableHeader.addColumn(foreignColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                }
                table.addRow(getTranHeaderESDFormat(table));
            }
            else
            {
                // Stops at the first line with nonzero levies. On this slip the flag does not
                // change any column width.
                mLevyMoreThanZero = false;
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    mLevyMoreThanZero = transaction.mLevies != decimal.Zero;
                    if (mLevyMoreThanZero)
                    {
                        break;
                    }
                }
                // The description column gets what is left after a 15-point margin, the gutter,
                // the price column and the foreign column. With the foreign column shown, that is
                // the page width less 215.
                int descriptionWidth = width - (15 + gutterWidth + priceColumnWidth + (mShowForeignRates ? foreignColumnWidth : 0));
                table.tableHeader.addColumn(25, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(descriptionWidth, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(priceColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                if (mShowForeignRates)
                {
                    table.tableHeader.addColumn(foreignColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                }
                table.addRow(getTranHeaderESDFormat(table));
                // Only lines with a product are printed as items. Each row shows quantity,
                // description and the levy-inclusive price in local and/or converted form.
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    if (transaction.mProductID <= 0)
                    {
                        continue;
                    }
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText(transaction.mQuantity.ToString(), mFont, fontSize);
                    string description = transaction.mDescription.Replace("\n", "").Replace("\r", "");
                    // When local rates are hidden, the description is cut at " @ " followed by the
                    // venue currency symbol, so that no local unit price shows through in the
                    // text.
                    if (!mShowLocalRates && transaction.mDescription.Contains(" @ " + JalvaVel.SdlCache.ActiveVenueCurrencySymbol))
                    {
                        description = transaction.mDescription.Substring(0, transaction.mDescription.IndexOf(" @ " + JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
                    }
                    row[1].addText(description, mFont, fontSize);
                    if (mShowLocalRates)
                    {
                        row[2].addText(getAmountString(transaction.mAmount + transaction.mLevies, pIncludeSymbol: false), mFont, fontSize);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[3].addText(getExchangeValue(transaction.mAmount + transaction.mLevies), mFont, fontSize);
                    }
                    table.addRow(row);
                    levysStartRow = table.rowsCount;
                    // Running totals split each line into parts. Example: mAmount 115, mTax 15,
                    // mLevies 10, mLevyTaxes 1.3 prints 125 and adds 100 to salesExcl, 16.3 to
                    // taxTotal and 8.7 to leviesExcl, which again sum to 125.
                    salesExcl += transaction.mAmount - transaction.mTax;
                    taxTotal += transaction.mTax + transaction.mLevyTaxes;
                    leviesExcl += transaction.mLevies - transaction.mLevyTaxes;
                    hasSales = true;
                }
                // Payments and expenses follow the items. One blank spacer row is inserted before
                // the first of them, but only when items were printed.
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    if (transaction.mPaymentTypeID <= 0 && transaction.mExpenseTypeID <= 0)
                    {
                        continue;
                    }
                    if (hasSales && firstPaymentRow)
                    {
                        firstPaymentRow = false;
                        row = table.createRow();
                        row.rowHeight = 15;
                        table.addRow(row);
                    }
                    row = table.createRow();
                    row.rowHeight = 15;
                    // Payments add their raw mAmount to payments. Expenses add mAmount less tax to
                    // expensesExcl. Both add their tax to taxTotal.
                    if (transaction.mPaymentTypeID > 0)
                    {
                        payments += transaction.mAmount;
                        row[0].addText(transaction.mQuantity.ToString(), mFont, fontSize);
                    }
                    else
                    {
                        expensesExcl += transaction.mAmount - transaction.mTax;
                        row[0].addText(transaction.mQuantity.ToString(), mFont, fontSize);
                    }
                    row[1].addText(transaction.mDescription, mFont, fontSize);
                    if (mShowLocalRates)
                    {
                        row[2].addText(getAmountString(transaction.mAmount), mFont, fontSize);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[3].addText(getExchangeValue(transaction.mAmount), mFont, fontSize);
                    }
                    table.addRow(row);
                    taxTotal += transaction.mTax + transaction.mLevyTaxes;
                }
            }
            // Each DrawLine marks the table row index above which a rule is drawn. Two markers are
            // placed at the same index here, where the line items end.
            DrawLine drawLine = default(DrawLine);
            drawLine.Row = table.rowsCount;
            drawLine.Start = 30;
            drawLines.Add(drawLine);
            // Once a page break happens at or after this row index, addTable stops repeating the
            // column header.
            int startTotals = table.rowsCount;
            drawLine = default(DrawLine);
            drawLine.Row = table.rowsCount;
            drawLine.Start = 30;
            drawLines.Add(drawLine);
            // The summary block is optional. Without it the table ends after the line items, and a
            // single rule is drawn below it.
            if (mActiveVenue.ShowSummary)
            {
                row = table.createRow();
                row.rowHeight = 15;
                // When local rates are hidden, the label moves into the price column so that it
                // sits beside the foreign figure.
                if (mShowLocalRates)
                {
                    row[1].addText("Sales Excl", mFontBold, fontSize);
                    row[2].addText(getAmountString(salesExcl), mFontBold, fontSize);
                }
                else
                {
                    row[2].addText("Sales Excl", mFontBold, fontSize);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[3].addText(getExchangeValue(salesExcl), mFontBold, fontSize);
                }
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    row[1].addText("Expenses", mFontBold, fontSize);
                    row[2].addText(getAmountString(expensesExcl), mFontBold, fontSize);
                }
                else
                {
                    row[2].addText("Expenses", mFontBold, fontSize);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[3].addText(getExchangeValue(expensesExcl), mFontBold, fontSize);
                }
                table.addRow(row);
                // Levy totals come from two sources. The standard-summary list takes each levy ID
                // the first time it appears on a line's mLevyIDs, using that whole line's mLevies
                // less mLevyTaxes. The transaction list sums Amount less Tax1 over every transact
                // carrying that LevyID. Only positive totals are kept from either source.
                if (mTrans != null)
                {
                    List<Levy> levies = new List<Levy>();
                    List<int> levyIDs = new List<int>();
                    List<Levy> invoiceSummaryLevies = new List<Levy>();
                    List<int> summaryLevyIDs = new List<int>();
                    List<Levy> combinedLevies = new List<Levy>();
                    if (JalvaVel.SdlCache.ActiveVenueInvoiceStandardSummary)
                    {
                        foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                        {
                            // Lines whose mLevyIDs is null or renders as an empty string are
                            // skipped, and so are "Table (" lines, whose levies were already taken
                            // out of mAmount in the constructor.
                            if (string.IsNullOrEmpty(object.ReferenceEquals(transaction.mLevyIDs, null) ? "" : transaction.mLevyIDs.ToString()) || transaction.mName.Contains("Table ("))
                            {
                                continue;
                            }
                            foreach (int levyID in transaction.mLevyIDs)
                            {
                                // An ID is recorded even when its amount is not positive, so later
                                // lines cannot add it again.
                                if (!summaryLevyIDs.Contains(levyID))
                                {
                                    Levy summaryLevy = default(Levy);
                                    summaryLevy.LevyID = levyID;
                                    summaryLevyIDs.Add(levyID);
                                    summaryLevy.Amount += transaction.mLevies;
                                    summaryLevy.Amount -= transaction.mLevyTaxes;
                                    if (summaryLevy.Amount > decimal.Zero)
                                    {
                                        invoiceSummaryLevies.Add(summaryLevy);
                                    }
                                }
                            }
                        }
                    }
                    // Each levy ID is totalled once over all transacts of all lines, and levyIDs
                    // keeps later transacts from starting a second total for it.
                    foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                    {
                        foreach (BelraBex.SdhTransaction transact in transaction.mTransacts)
                        {
                            if (transact.LevyID <= 0 || levyIDs.Contains(transact.LevyID))
                            {
                                continue;
                            }
                            Levy levy = default(Levy);
                            levy.LevyID = transact.LevyID;
                            levyIDs.Add(transact.LevyID);
                            foreach (BelraBex.SdhTransaction.sTransDispInfo otherTransaction in mTrans)
                            {
                                foreach (BelraBex.SdhTransaction otherTransact in otherTransaction.mTransacts)
                                {
                                    if (otherTransact.LevyID == transact.LevyID)
                                    {
                                        levy.Amount += otherTransact.Amount;
                                        levy.Amount -= otherTransact.Tax1;
                                    }
                                }
                            }
                            if (levy.Amount > decimal.Zero)
                            {
                                levies.Add(levy);
                            }
                        }
                    }
                    // When both sources have levies, IDs found in only one source are listed as
                    // they are, and IDs found in both get the sum of the two amounts. Example:
                    // summary {7: 10} and transactions {7: 5, 9: 3} give rows for 9 at 3 and then
                    // 7 at 15.
                    if (levies.Count > 0 && invoiceSummaryLevies.Count > 0)
                    {
                        IEnumerable<Levy> matching = invoiceSummaryLevies.Where((Levy p) => levies.Any((Levy p2) => p2.LevyID == p.LevyID));
                        IEnumerable<Levy> summaryOnly = invoiceSummaryLevies.Where((Levy p) => levies.All((Levy p2) => p2.LevyID != p.LevyID));
                        IEnumerable<Levy> transactionOnly = levies.Where((Levy p) => invoiceSummaryLevies.All((Levy p2) => p2.LevyID != p.LevyID));
                        if (summaryOnly != null)
                        {
                            combinedLevies.AddRange(summaryOnly);
                        }
                        if (transactionOnly != null)
                        {
                            combinedLevies.AddRange(transactionOnly);
                        }
                        // Matched totals are appended in the order of the transaction list, after
                        // the single-source entries.
                        foreach (Levy levy in levies)
                        {
                            Levy combined = default(Levy);
                            foreach (Levy match in matching)
                            {
                                if (levy.LevyID == match.LevyID)
                                {
                                    combined.LevyID = levy.LevyID;
                                    combined.Amount = match.Amount + levy.Amount;
                                }
                            }
                            if (combined.Amount > decimal.Zero)
                            {
                                combinedLevies.Add(combined);
                            }
                        }
                        foreach (Levy levy in combinedLevies)
                        {
                            if (levy.Amount <= decimal.Zero)
                            {
                                continue;
                            }
                            row = table.createRow();
                            row.rowHeight = 15;
                            if (mShowLocalRates)
                            {
                                row[1].addText(JalvaVel.SdlCache.GetLevyName(levy.LevyID), mFontBold, fontSize);
                                row[2].addText(getAmountString(levy.Amount), mFontBold, fontSize);
                            }
                            else
                            {
                                row[2].addText(JalvaVel.SdlCache.GetLevyName(levy.LevyID), mFontBold, fontSize);
                            }
                            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                            {
                                row[3].addText(getExchangeValue(levy.Amount), mFontBold, fontSize);
                            }
                            table.addRow(row);
                        }
                    }
                    else if (levies.Count > 0)
                    {
                        foreach (Levy levy in levies)
                        {
                            if (levy.Amount <= decimal.Zero)
                            {
                                continue;
                            }
                            row = table.createRow();
                            row.rowHeight = 15;
                            if (mShowLocalRates)
                            {
                                row[1].addText(JalvaVel.SdlCache.GetLevyName(levy.LevyID), mFontBold, fontSize);
                                row[2].addText(getAmountString(levy.Amount), mFontBold, fontSize);
                            }
                            else
                            {
                                row[2].addText(JalvaVel.SdlCache.GetLevyName(levy.LevyID), mFontBold, fontSize);
                            }
                            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                            {
                                row[3].addText(getExchangeValue(levy.Amount), mFontBold, fontSize);
                            }
                            table.addRow(row);
                        }
                    }
                    else if (invoiceSummaryLevies.Count > 0)
                    {
                        foreach (Levy invoiceSummaryLevy in invoiceSummaryLevies)
                        {
                            if (invoiceSummaryLevy.Amount <= decimal.Zero)
                            {
                                continue;
                            }
                            row = table.createRow();
                            row.rowHeight = 15;
                            if (mShowLocalRates)
                            {
                                row[1].addText(JalvaVel.SdlCache.GetLevyName(invoiceSummaryLevy.LevyID), mFontBold, fontSize);
                                row[2].addText(getAmountString(invoiceSummaryLevy.Amount), mFontBold, fontSize);
                            }
                            else
                            {
                                row[2].addText(JalvaVel.SdlCache.GetLevyName(invoiceSummaryLevy.LevyID), mFontBold, fontSize);
                            }
                            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                            {
                                row[3].addText(getExchangeValue(invoiceSummaryLevy.Amount), mFontBold, fontSize);
                            }
                            table.addRow(row);
                        }
                    }
                }
                // The tax row is left out when the accumulated tax is exactly zero, and it carries
                // the currency symbol when shown.
                if (taxTotal != decimal.Zero)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (mShowLocalRates)
                    {
                        row[1].addText(JalvaVel.SdlCache.GetDefaultTaxName(), mFontBold, fontSize);
                        row[2].addText(getAmountString(taxTotal, pIncludeSymbol: true), mFontBold, fontSize);
                    }
                    else
                    {
                        row[2].addText(JalvaVel.SdlCache.GetDefaultTaxName(), mFontBold, fontSize);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[3].addText(getExchangeValue(taxTotal, pIncludeSymbol: true), mFontBold, fontSize);
                    }
                    table.addRow(row);
                }
                // A rule goes above the sub-total. The label reads "Total" instead of "Sub -
                // Total" when the reservation excludes either price set.
                drawLine = default(DrawLine);
                drawLine.Row = table.rowsCount;
                drawLine.Start = 30;
                drawLines.Add(drawLine);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    row[1].addText(mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF ? "Total" : "Sub - Total", mFontBold, fontSize);
                    // Sub-total is sales excl + levies excl + tax + expenses excl. Payments are
                    // not part of it.
                    row[2].addText(getAmountString(salesExcl + leviesExcl + taxTotal + expensesExcl, pIncludeSymbol: true), mFontBold, fontSize);
                }
                else
                {
                    row[2].addText(mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF ? "Total" : "Sub - Total", mFontBold, fontSize);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[3].addText(getExchangeValue(salesExcl + leviesExcl + taxTotal + expensesExcl, pIncludeSymbol: true), mFontBold, fontSize);
                }
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    row[1].addText("Payments", mFontBold, fontSize);
                    row[2].addText(getAmountString(payments), mFontBold, fontSize);
                }
                else
                {
                    row[2].addText("Payments", mFontBold, fontSize);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[3].addText(getExchangeValue(payments), mFontBold, fontSize);
                }
                table.addRow(row);
                drawLine = default(DrawLine);
                drawLine.Row = table.rowsCount;
                drawLine.Start = 30;
                drawLines.Add(drawLine);
                // Balance is the sub-total plus the payments total as stored.
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    row[1].addText("Balance", mFontBold, fontSize);
                    row[2].addText(getAmountString(salesExcl + leviesExcl + taxTotal + payments + expensesExcl), mFontBold, fontSize);
                }
                else
                {
                    row[2].addText("Balance", mFontBold, fontSize);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    // The balance is rounded to 2 decimals before it is converted, while the local
                    // figure is formatted unrounded.
                    decimal balance = salesExcl + leviesExcl + taxTotal + payments + expensesExcl;
                    row[3].addText(getExchangeValue(Math.Round(balance, 2)), mFontBold, fontSize);
                }
                table.addRow(row);
            }
            // The whole table, with its markers, is handed to addTable, which may spread it over
            // several pages.
            addTable(table, left, addTableLines: true, pHasHeader: true, pDrawLines: drawLines, pStartTotals: startTotals);
            // With no summary, one closing rule is drawn relative to the cursor that addTable
            // leaves behind.
            if (!mActiveVenue.ShowSummary)
            {
                mPage.drawLine(left, mRow + 28, mMaxRight, mRow + 28);
            }
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice)
            {
                if (!string.IsNullOrEmpty(mActiveVenue.InvoiceMessage))
                {
                    nextRow(messageFontSize);
                    addText(mActiveVenue.InvoiceMessage, left, mFont, messageFontSize);
                }
            }
        }

        /// <summary>
        /// Renders the A4 layout: the venue header or logo, the title and reference lines, the
        /// date, the customer block, the stay details, the transaction table with optional
        /// sub-totals, balance and summary, and then footer text chosen by document type. The
        /// running totals are filled in by the transaction loops, so the balance and summary rows
        /// must come after them.
        /// </summary>
        private void addInvoiceText(string docName, BelraBex.SdlContact contact, JalvaVel.LordaliaWCF.SdlAccount account)
        {
            // x position of the value column in the ESD and banking footer blocks.
            int valueX = 110;
            int tableWidth = mPage.width - 65;
            pdfTableRow row;
            pdfTable table;
            List<DrawLine> drawLines = new List<DrawLine>();
            bool firstPaymentRow = true;
            bool hasSales = false;
            bool hasPayments = false;
            string address = string.Empty;
            decimal salesSubTotal = default(decimal);
            decimal balanceLevies = default(decimal);
            decimal balanceTax = default(decimal);
            decimal balanceExcl = default(decimal);
            decimal sectionLevies = default(decimal);
            decimal sectionTax = default(decimal);
            decimal sectionExcl = default(decimal);
            decimal salesExcl = default(decimal);
            decimal expensesExcl = default(decimal);
            decimal chargesTax = default(decimal);
            decimal payments = default(decimal);
            int logoWidth = 0;
            int logoHeight = 0;
            int priceColumnWidth = 60;
            int levyColumnWidth = 60;
            int taxColumnWidth = 60;
            int totalColumnWidth = 60;
            // The foreign column is 65 wide only when the venue currency and the reservation both
            // allow foreign prices.
            int foreignColumnWidth = ((JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency && mShowForeignRates) ? 65 : 0);
            // x where the totals rules start. Example: with both local and foreign columns shown
            // it is 570 − 195 = 375; otherwise it is 570 − 130 = 440.
            int totalsLineStart = 195;
            if (!mShowLocalRates || foreignColumnWidth <= 0)
            {
                totalsLineStart = 130;
            }
            totalsLineStart = mMaxRight - totalsLineStart;
            if (mActiveVenue.LogoImageID > 0 && Directory.Exists(JalvaVel.SdlCache.GetReportPath() + "Temp"))
            {
                BelraBex.SdlImage logo = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                if (logo.Image != null)
                {
                    logoWidth = logo.Image.Width;
                    logoHeight = logo.Image.Height;
                    getImageSize(ref logoHeight, ref logoWidth);
                    logo.Image.Save(JalvaVel.SdlCache.GetReportPath() + "Temp\\Logo.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
                }
            }
            // The logo is centred between x 30 and mMaxRight. Example: a logo 540 wide gives (570
            // − 540 + 30) / 2 = 30.
            if (mActiveVenue.LogoImageID > 0 && mActiveVenue.ShowCustomHeader)
            {
                mRow -= logoHeight - 10;
                mDoc.addImageReference(JalvaVel.SdlCache.GetReportPath() + "Temp\\Logo.bmp", "ex");
                mPage.addImage(mDoc.getImageReference("ex"), (mMaxRight - logoWidth + 30) / 2, mRow, logoHeight, logoWidth);
            }
            else
            {
                // Without a logo header, the venue work address is flattened to one
                // comma-separated line and shown right-aligned beside the registration, tax,
                // phone, fax and email rows.
                address = mActiveVenue.AddressWorkAddress;
                address = address.Replace("\n", ", ").Trim();
                address = address.Replace("\r", "").Trim();
                addText(JalvaVel.SdlCache.ActiveVenueName, 30, mFontBold, 14);
                nextRow();
                table = newTable();
                table.tableHeader.addColumn(30, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(160, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(350, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Reg :", mFontBold, 8);
                row[1].addText(mActiveVenue.CompanyRegNumber, mFont, 8);
                row[2].addText(address, mFont, 8);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText(JalvaVel.SdlCache.GetDefaultTaxName() + " :", mFontBold, 8);
                row[1].addText(mActiveVenue.VATRegNo, mFont, 8);
                row[2].addText(mActiveVenue.AddressWorkCity, mFont, 8);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Tel :", mFontBold, 8);
                row[1].addText(mActiveVenue.TelBusiness, mFont, 8);
                // The country name stands alone when no province is set. Otherwise it follows
                // "province, ".
                if (string.IsNullOrEmpty(mActiveVenue.AddressWorkProv))
                {
                    row[2].addText(JalvaVel.SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name, mFont, 8);
                }
                else
                {
                    row[2].addText(mActiveVenue.AddressWorkProv + ", " + JalvaVel.SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name, mFont, 8);
                }
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Fax :", mFontBold, 8);
                row[1].addText(mActiveVenue.TelFax, mFont, 8);
                row[2].addText(mActiveVenue.AddressWorkCode, mFont, 8);
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 13;
                row[0].addText("Email :", mFontBold, 8);
                row[1].addText(mActiveVenue.EmailManager, mFont, 8, getPDFColor(Color.Blue));
                row[2].addText(mActiveVenue.WebSite, mFont, 8, getPDFColor(Color.Blue));
                table.addRow(row);
                addTable(table, 30);
                nextRow();
                mPage.drawLine(30, mRow, mMaxRight, mRow);
            }
            // The title is centred over the table width. Casual invoices and pro formas show "Cash
            // Sale" as their reference, and every other type except a casual sale shows the
            // reservation ID.
            table = newTable();
            table.tableHeader.addColumn(tableWidth, sharpPDF.Enumerators.predefinedAlignment.AlignCenter, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
            row = table.createRow();
            row.rowHeight = 15;
            row[0].addText(docName, mFontBold, 12);
            table.addRow(row);
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice)
            {
                row = table.createRow();
                row.rowHeight = 15;
                row[0].addText("Reference : Cash Sale", mFontBold, 8);
                table.addRow(row);
            }
            else if (mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualSale)
            {
                row = table.createRow();
                row.rowHeight = 15;
                row[0].addText("Reference No. " + mRes.ReservationID, mFontBold, 8);
                table.addRow(row);
            }
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice)
            {
                row = table.createRow();
                row.rowHeight = 15;
                int printCount = JalvaVel.SdlDB.DBServer.GetInvoicePrintCount(mInvoiceID);
                row[0].addText((printCount > 0 ? "Copy - " : "") + "Invoice No. " + mInvoiceID, mFontBold, 8);
                table.addRow(row);
            }
            addTable(table, 30);
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualSale)
            {
                addText("To whom it may concern", 30, mFont, 8);
                nextRow();
            }
            // The printed date is the invoice issue date when there is an invoice, and today
            // otherwise.
            BelraBex.SdhInvoice invoice = null;
            if (mInvoiceID > 0)
            {
                invoice = JalvaVel.SdlDB.DBServer.LoadInvoice();
                JalvaVel.SdlDB.DBServer.LoadInvoice1(ref invoice, mInvoiceID);
                addText(invoice.IssueDate.ToString("dddd dd MMMM yyyy"), 30, mFontBold, 8);
                nextRow();
            }
            else
            {
                addText(DateTime.Now.ToString("dddd dd MMMM yyyy"), 30, mFontBold, 8);
                nextRow();
            }
            // The customer block appears for every type except casual documents and casual sales.
            // A casual sale only gets one blank row here.
            if (mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualProForma && mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualInvoice)
            {
                if (mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualSale)
                {
                    address = string.Empty;
                    // Missing contacts and accounts are replaced by empty loaded objects. An
                    // unsaved contact (ID ≤ 0) borrows the account's phone, fax and email numbers.
                    if (contact == null)
                    {
                        contact = JalvaVel.SdlDB.DBServer.LoadContact(-1);
                    }
                    if (account == null)
                    {
                        account = JalvaVel.SdlDB.DBServer.LoadAccount(-1);
                    }
                    if (contact.ContactID <= 0)
                    {
                        contact.TelNumberCell = account.cellNo;
                        contact.TelNumberWork = account.telNo;
                        contact.FaxNumberWork = account.faxNo;
                        contact.EmailAddress = account.emailAddress;
                    }
                    // The address comes from the account when it is saved, and from the contact
                    // otherwise. The city, province and code rows below make the same choice.
                    if (account.accountID > 0)
                    {
                        address = account.AddressPostalAddress;
                    }
                    else
                    {
                        address = contact.AddressPostalAddress;
                    }
                    address = address.Replace("\n", ", ").Trim();
                    address = address.Replace("\r", "").Trim();
                    nextRow();
                    // Four columns: label and value on the left, and on the right a second
                    // label/value pair for tax number, voucher and the contact numbers.
                    table = newTable();
                    table.tableHeader.addColumn(80, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                    table.tableHeader.addColumn(270, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                    table.tableHeader.addColumn(50, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                    table.tableHeader.addColumn(155, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText("Attention :", mFontBold, 8);
                    // A named contact shows its title, name and surname from the database.
                    // Otherwise the account name is used.
                    if (!string.IsNullOrEmpty(contact.Firstname) || !string.IsNullOrEmpty(contact.Lastname))
                    {
                        row[1].addText(JalvaVel.SdlDB.DBServer.GetContactTitleNameSurname(contact.ContactID), mFont, 8);
                    }
                    else
                    {
                        row[1].addText(string.IsNullOrEmpty(account.name) ? "" : account.name, mFont, 8);
                    }
                    // The tax number shows only for a saved, taxed account with a registration
                    // number. The label reads "VAT No." for the two venue IDs listed and "Tax No."
                    // for all others.
                    if (account.accountID > 0 && account.Taxed && !string.IsNullOrEmpty(account.VATRegNumber))
                    {
                        if (mActiveVenue.VenueID == 16795 || mActiveVenue.VenueID == 16796)
                        {
                            row[2].addText("VAT No. :", mFontBold, 8);
                        }
                        else
                        {
                            row[2].addText("Tax No. :", mFontBold, 8);
                        }
                        row[3].addText(account.VATRegNumber, mFont, 8);
                    }
                    table.addRow(row);
                    row = table.createRow();
                    row.rowHeight = 15;
                    // The account name appears here only when the contact is named, because
                    // otherwise it is already on the Attention row.
                    if (!string.IsNullOrEmpty(contact.Firstname) || !string.IsNullOrEmpty(contact.Lastname))
                    {
                        row[1].addText(string.IsNullOrEmpty(account.name) ? "" : account.name, mFont, 8);
                    }
                    if (!string.IsNullOrEmpty(mRes.Voucher))
                    {
                        row[2].addText("Voucher :", mFontBold, 8);
                        row[3].addText(mRes.Voucher, mFont, 8);
                    }
                    table.addRow(row);
                    // Conference reservations show the group name. Account bookings show the
                    // guest's name instead.
                    if (mRes.IsConference)
                    {
                        row = table.createRow();
                        row.rowHeight = 15;
                        row[0].addText("Conference for :", mFontBold, 8);
                        row[1].addText(mRes.GroupName, mFont, 8);
                        table.addRow(row);
                    }
                    else if (account.accountID > 0)
                    {
                        row = table.createRow();
                        row.rowHeight = 15;
                        row[0].addText("Guest :", mFontBold, 8);
                        row[1].addText(JalvaVel.SdlDB.DBServer.GetContactTitleNameSurname(mRes.ContactID), mFont, 8);
                        table.addRow(row);
                    }
                    if (!string.IsNullOrEmpty(address))
                    {
                        row = table.createRow();
                        row.rowHeight = 15;
                        row[0].addText("Address :", mFontBold, 8);
                        row[1].addText(address, mFont, 8);
                        table.addRow(row);
                    }
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (!string.IsNullOrEmpty(address))
                    {
                        if (account.accountID > 0)
                        {
                            row[1].addText(account.AddressPostalCity, mFont, 8);
                        }
                        else
                        {
                            row[1].addText(contact.AddressPostalCity, mFont, 8);
                        }
                    }
                    // Tel is written into the last row already added, not into the city row being
                    // built. Example: with Attention, name, guest and address rows present, Tel
                    // lands on the address row.
                    if (!string.IsNullOrEmpty(contact.TelNumberWork))
                    {
                        table[table.rowsCount - mLastRowWithData][2].addText("Tel :", mFontBold, 8);
                        table[table.rowsCount - mLastRowWithData][3].addText(contact.TelNumberWork, mFont, 8);
                    }
                    else
                    {
                        // A missing Tel raises the offset, so Email then takes the row Tel would
                        // have used.
                        mLastRowWithData++;
                    }
                    table.addRow(row);
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (!string.IsNullOrEmpty(address))
                    {
                        if (account.accountID > 0)
                        {
                            if (string.IsNullOrEmpty(account.AddressPostalProv))
                            {
                                row[1].addText(account.AddressPostalCntry, mFont, 8);
                            }
                            else
                            {
                                row[1].addText(account.AddressPostalProv + ", " + account.AddressPostalCntry, mFont, 8);
                            }
                        }
                        else if (string.IsNullOrEmpty(contact.AddressPostalProv))
                        {
                            row[1].addText(contact.AddressPostalCntry, mFont, 8);
                        }
                        else
                        {
                            row[1].addText(contact.AddressPostalProv + ", " + contact.AddressPostalCntry, mFont, 8);
                        }
                    }
                    if (!string.IsNullOrEmpty(contact.EmailAddress))
                    {
                        table[table.rowsCount - mLastRowWithData][2].addText("Email :", mFontBold, 8);
                        table[table.rowsCount - mLastRowWithData][3].addText(contact.EmailAddress, mFont, 8, getPDFColor(Color.Blue));
                    }
                    else
                    {
                        mLastRowWithData++;
                    }
                    table.addRow(row);
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (!string.IsNullOrEmpty(address))
                    {
                        if (account.accountID > 0)
                        {
                            row[1].addText(account.AddressPostalCode, mFont, 8);
                        }
                        else
                        {
                            row[1].addText(contact.AddressPostalCode, mFont, 8);
                        }
                    }
                    if (!string.IsNullOrEmpty(contact.FaxNumberWork))
                    {
                        table[table.rowsCount - mLastRowWithData][2].addText("Fax :", mFontBold, 8);
                        table[table.rowsCount - mLastRowWithData][3].addText(contact.FaxNumberWork, mFont, 8);
                    }
                    else
                    {
                        mLastRowWithData++;
                    }
                    table.addRow(row);
                    // Cell is placed after the postal code row has been added, so with no gaps it
                    // sits on that last row.
                    if (!string.IsNullOrEmpty(contact.TelNumberCell))
                    {
                        table[table.rowsCount - mLastRowWithData][2].addText("Cell :", mFontBold, 8);
                        table[table.rowsCount - mLastRowWithData][3].addText(contact.TelNumberCell, mFont, 8);
                    }
                    addTable(table, 30);
                }
                else
                {
                    nextRow();
                }
                // The stay table has six columns in three label/value pairs: dates, rooms and
                // nights, adults and children.
                table = newTable();
                table.tableHeader.addColumn(80, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(140, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(80, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(50, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(80, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(110, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                if (mRes.GroupReservationFolio > 0)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText("Group Name : ", mFontBold, 8);
                    row[1].addText(mRes.GroupName, mFont, 8);
                    table.addRow(row);
                }
                // The rate name sits in the right-hand pair, leaving the rest of its row blank.
                if (mActiveVenue.ShowRatePDF)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[4].addText("Rate : ", mFontBold, 8);
                    row[5].addText(JalvaVel.SdlCache.GetRateName(mRes.RateNameID), mFont, 8);
                    table.addRow(row);
                }
                if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText("Status : ", mFontBold, 8);
                    row[1].addText(JalvaVel.SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description, mFont, 8);
                    table.addRow(row);
                }
                row = table.createRow();
                row.rowHeight = 15;
                // Conference reservations show start and end dates only, without room and pax
                // counts.
                if (mRes.IsConference)
                {
                    row[0].addText("Start Date :", mFontBold, 8);
                    row[1].addText(mRes.DateArrival.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    table.addRow(row);
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText("End Date :", mFontBold, 8);
                    row[1].addText(mRes.DateDeparture.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    table.addRow(row);
                }
                else
                {
                    DateTime dateArrival = mRes.DateArrival;
                    DateTime dateDeparture = mRes.DateDeparture;
                    // Room count. For deposits, pro formas and invoices, a charge-master group
                    // folio shows the number of reservations in mReses and any other reservation
                    // shows 1. Casual sales and quotations always show the count. Other types with
                    // mReses show nothing, and without mReses the value is 1.
                    row[2].addText("No of Rooms :", mFontBold, 8);
                    if (mReses != null)
                    {
                        if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit || mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice)
                        {
                            if (mRes.ChargeMaster && mRes.ReservationID == mRes.GroupReservationFolio)
                            {
                                row[3].addText(mReses.Count.ToString(), mFont, 8);
                            }
                            else
                            {
                                row[3].addText("1", mFont, 8);
                            }
                        }
                        else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualSale || mHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation)
                        {
                            row[3].addText(mReses.Count.ToString(), mFont, 8);
                        }
                    }
                    else
                    {
                        row[3].addText("1", mFont, 8);
                    }
                    row[4].addText("No of Adults :", mFontBold, 8);
                    int adults = 0;
                    if (mReses != null)
                    {
                        if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit || mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice)
                        {
                            // For a charge-master folio using group pax, the dates widen to span
                            // every reservation in mReses. A split reservation contributes only
                            // when it is the master, and then its adults replace the running sum.
                            // Example: [2 unsplit, 3 split master, 1 unsplit] gives 2, then 3,
                            // then 4.
                            if (mRes.ChargeMaster && mRes.ReservationID == mRes.GroupReservationFolio && mUseGroupPax)
                            {
                                foreach (BelraBex.SdhReservation reservation in mReses)
                                {
                                    if (reservation.DateArrival < dateArrival)
                                    {
                                        dateArrival = reservation.DateArrival;
                                    }
                                    if (reservation.DateDeparture > dateDeparture)
                                    {
                                        dateDeparture = reservation.DateDeparture;
                                    }
                                    if (reservation.Split_ReservationID > 0)
                                    {
                                        if (reservation.ReservationID == mRes.GroupReservationFolio)
                                        {
                                            adults = reservation.Adults;
                                        }
                                    }
                                    else
                                    {
                                        adults += reservation.Adults;
                                    }
                                }
                                row[5].addText(adults.ToString(), mFont, 8);
                            }
                            else
                            {
                                row[5].addText(mRes.Adults.ToString(), mFont, 8);
                            }
                        }
                        else
                        {
                            // For other document types, only split reservations widen the dates,
                            // and adults follow the same replace-or-add rule.
                            foreach (BelraBex.SdhReservation reservation in mReses)
                            {
                                if (reservation.Split_ReservationID > 0)
                                {
                                    if (reservation.DateArrival < dateArrival)
                                    {
                                        dateArrival = reservation.DateArrival;
                                    }
                                    if (reservation.DateDeparture > dateDeparture)
                                    {
                                        dateDeparture = reservation.DateDeparture;
                                    }
                                    if (reservation.ReservationID == mRes.GroupReservationFolio)
                                    {
                                        adults = reservation.Adults;
                                    }
                                }
                                else
                                {
                                    adults += reservation.Adults;
                                }
                            }
                            row[5].addText(adults.ToString(), mFont, 8);
                        }
                    }
                    else
                    {
                        row[5].addText(mRes.Adults.ToString(), mFont, 8);
                    }
                    row[0].addText("Arrival Date :", mFontBold, 8);
                    row[1].addText(dateArrival.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    table.addRow(row);
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText("Departure Date :", mFontBold, 8);
                    row[1].addText(dateDeparture.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    row[2].addText("Nights :", mFontBold, 8);
                    // Nights are the whole days between the possibly widened arrival and departure
                    // dates.
                    row[3].addText((dateDeparture - dateArrival).Days.ToString(), mFont, 8);
                    row[4].addText("No of Children :", mFontBold, 8);
                    if (mReses != null)
                    {
                        int children = 0;
                        if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit || mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice)
                        {
                            // Children follow the adult rule, except that reaching the split
                            // master stops the loop. Example: [1 unsplit, 2 split master, 1
                            // unsplit] gives 2.
                            if (mRes.ChargeMaster && mRes.ReservationID == mRes.GroupReservationFolio && mUseGroupPax)
                            {
                                foreach (BelraBex.SdhReservation reservation in mReses)
                                {
                                    if (reservation.Split_ReservationID > 0)
                                    {
                                        if (reservation.ReservationID == mRes.GroupReservationFolio)
                                        {
                                            children = reservation.Child1 + reservation.Child2 + reservation.Child3;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        children += reservation.Child1 + reservation.Child2 + reservation.Child3;
                                    }
                                }
                                row[5].addText(children.ToString(), mFont, 8);
                            }
                            else
                            {
                                row[5].addText((mRes.Child1 + mRes.Child2 + mRes.Child3).ToString(), mFont, 8);
                            }
                        }
                        else
                        {
                            foreach (BelraBex.SdhReservation reservation in mReses)
                            {
                                if (reservation.Split_ReservationID > 0)
                                {
                                    if (reservation.ReservationID == mRes.GroupReservationFolio)
                                    {
                                        children = reservation.Child1 + reservation.Child2 + reservation.Child3;
                                        break;
                                    }
                                }
                                else
                                {
                                    children += reservation.Child1 + reservation.Child2 + reservation.Child3;
                                }
                            }
                            row[5].addText(children.ToString(), mFont, 8);
                        }
                    }
                    else
                    {
                        row[5].addText((mRes.Child1 + mRes.Child2 + mRes.Child3).ToString(), mFont, 8);
                    }
                    table.addRow(row);
                }
                addTable(table, 30);
            }
            // mLayout is resolved before any header or amount is produced, because getTranHeader,
            // getAmountString and the row code all read it.
            table = newTable();
            mLayout = getLayout();
            if (mTrans == null)
            {
                // With every column present, the description gets the table width less 50 for the
                // date column, 240 for the four 60-point amount columns and the foreign column
                // width.
                int descriptionWidth = tableWidth - (50 + priceColumnWidth + levyColumnWidth + taxColumnWidth + totalColumnWidth + foreignColumnWidth);
                table.tableHeader.addColumn(50, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(descriptionWidth, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(priceColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(levyColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(taxColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(totalColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(foreignColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.addRow(getTranHeader(table));
            }
            else
            {
                // The section totals start at zero for the sales section and are reset again
                // before payments.
                sectionLevies = default(decimal);
                sectionTax = default(decimal);
                sectionExcl = default(decimal);
                mLevyMoreThanZero = false;
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    mLevyMoreThanZero = transaction.mLevies != decimal.Zero;
                    if (mLevyMoreThanZero)
                    {
                        break;
                    }
                }
                // Layout 3 never shows the levy column, and layout 1 drops it when no line has
                // levies.
                if ((mLayout == 1 && !mLevyMoreThanZero) || mLayout == 3)
                {
                    levyColumnWidth = 0;
                }
                int descriptionWidth = tableWidth - (40 + priceColumnWidth + levyColumnWidth + taxColumnWidth + totalColumnWidth + foreignColumnWidth);
                // Layout 3 with a price exclusion widens the date column to 60.
                table.tableHeader.addColumn(((mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF) && mLayout == 3) ? 60 : 50, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(descriptionWidth, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                // This extra 30-point column appears when local prices are excluded, or when
                // foreign prices are excluded in layout 3. It shifts the later columns one index
                // to the right, so the layout 3 rows put the quantity in cell 2 and the unit price
                // in cell 3.
                if (mRes.ExcludeLocalPricePDF || (mRes.ExcludeForeignPricePDF && mLayout == 3))
                {
                    table.tableHeader.addColumn(30, sharpPDF.Enumerators.predefinedAlignment.AlignLeft, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                }
                table.tableHeader.addColumn(priceColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(levyColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(taxColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(totalColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.tableHeader.addColumn(foreignColumnWidth, sharpPDF.Enumerators.predefinedAlignment.AlignRight, sharpPDF.Enumerators.predefinedVerticalAlignment.VAlignMiddle);
                table.addRow(getTranHeader(table));
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    if (transaction.mProductID <= 0)
                    {
                        continue;
                    }
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText(transaction.mDateEffectiveShort, mFont, 8);
                    string description = transaction.mDescription.Replace("\n", "").Replace("\r", "");
                    if (!mShowLocalRates && transaction.mDescription.Contains(" @ " + JalvaVel.SdlCache.ActiveVenueCurrencySymbol))
                    {
                        description = transaction.mDescription.Substring(0, transaction.mDescription.IndexOf(" @ " + JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
                    }
                    row[1].addText(description, mFont, 8);
                    // Layout 3 prints a unit price of (amount + levies) / quantity, with a
                    // quantity of zero or less treated as 1. Example: 200 + 10 over 3 gives 70.
                    if (mLayout == 3)
                    {
                        if (mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF)
                        {
                            row[2].addText(transaction.mQuantity.ToString(), mFont, 8);
                            if (mShowLocalRates)
                            {
                                row[3].addText(getAmountString((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                            }
                            else
                            {
                                row[3].addText(getExchangeValue((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                            }
                        }
                        else if (mShowLocalRates)
                        {
                            row[2].addText(getAmountString((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                        }
                        else
                        {
                            row[2].addText(getExchangeValue((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                        }
                    }
                    if (mShowLocalRates)
                    {
                        // Layout 1 splits each row into price excl, levy excl, and tax including
                        // levy tax. Layout 2 shows only the price excl, in cell 4. The
                        // levy-inclusive total always goes in cell 5.
                        if (mLayout == 1)
                        {
                            row[2].addText(getAmountString(transaction.mAmount - transaction.mTax), mFont, 8);
                            row[3].addText(getAmountString(transaction.mLevies - transaction.mLevyTaxes), mFont, 8);
                            row[4].addText(getAmountString(transaction.mTax + transaction.mLevyTaxes), mFont, 8);
                        }
                        else if (mLayout == 2)
                        {
                            row[4].addText(getAmountString(transaction.mAmount - transaction.mTax), mFont, 8);
                        }
                        row[5].addText(getAmountString(transaction.mAmount + transaction.mLevies), mFont, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(transaction.mAmount + transaction.mLevies), mFont, 8);
                    }
                    table.addRow(row);
                    levysStartRow = table.rowsCount;
                    // Each item line adds to the grand totals (salesExcl, balance*), to the sales
                    // section totals and to chargesTax, using the same amount, tax and levy split
                    // as the ESD layout.
                    salesExcl += transaction.mAmount - transaction.mTax;
                    balanceExcl += transaction.mAmount - transaction.mTax;
                    balanceLevies += transaction.mLevies - transaction.mLevyTaxes;
                    balanceTax += transaction.mTax + transaction.mLevyTaxes;
                    sectionLevies += transaction.mLevies - transaction.mLevyTaxes;
                    sectionExcl += transaction.mAmount - transaction.mTax;
                    sectionTax += transaction.mTax + transaction.mLevyTaxes;
                    chargesTax += transaction.mTax + transaction.mLevyTaxes;
                    levyRowsCount++;
                    hasSales = true;
                }
                // A levy line gets its own row only when none of its transacts'
                // LevySource_TransactionID matches a TransactionID among the displayed transacts.
                // The loops stop at the first match, so such a line is skipped once any of its
                // sources is shown.
                foreach (BelraBex.SdhTransaction.sTransDispInfo levyTransaction in mTrans)
                {
                    if (levyTransaction.mLevyID <= 0)
                    {
                        continue;
                    }
                    bool sourceFound = false;
                    foreach (BelraBex.SdhTransaction levyTransact in levyTransaction.mTransacts)
                    {
                        foreach (BelraBex.SdhTransaction.sTransDispInfo otherTransaction in mTrans)
                        {
                            foreach (BelraBex.SdhTransaction otherTransact in otherTransaction.mTransacts)
                            {
                                if (otherTransact.TransactionID == levyTransact.LevySource_TransactionID)
                                {
                                    sourceFound = true;
                                    break;
                                }
                            }
                            if (sourceFound)
                            {
                                break;
                            }
                        }
                        if (sourceFound)
                        {
                            break;
                        }
                    }
                    if (sourceFound)
                    {
                        continue;
                    }
                    row = table.createRow();
                    row.rowHeight = 15;
                    row[0].addText(levyTransaction.mDateEffectiveShort, mFont, 8);
                    string levyDescription = levyTransaction.mDescription.Replace("\n", "").Replace("\r", "");
                    if (!mShowLocalRates && levyTransaction.mDescription.Contains(" @ " + JalvaVel.SdlCache.ActiveVenueCurrencySymbol))
                    {
                        levyDescription = levyTransaction.mDescription.Substring(0, levyTransaction.mDescription.IndexOf(" @ " + JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
                    }
                    row[1].addText(levyDescription, mFont, 8);
                    if (mLayout == 3)
                    {
                        if (mShowLocalRates)
                        {
                            row[2].addText(getAmountString((levyTransaction.mAmount + levyTransaction.mLevies) / (levyTransaction.mQuantity > 0 ? levyTransaction.mQuantity : 1)), mFont, 8);
                        }
                        else
                        {
                            row[2].addText(getExchangeValue((levyTransaction.mAmount + levyTransaction.mLevies) / (levyTransaction.mQuantity > 0 ? levyTransaction.mQuantity : 1)), mFont, 8);
                        }
                    }
                    // In this loop every layout other than 1 writes the price excl into cell 4,
                    // unlike the item loop, where only layout 2 does.
                    if (mShowLocalRates)
                    {
                        if (mLayout == 1)
                        {
                            row[2].addText(getAmountString(levyTransaction.mAmount - levyTransaction.mTax), mFont, 8);
                            row[3].addText(getAmountString(levyTransaction.mLevies - levyTransaction.mLevyTaxes), mFont, 8);
                            row[4].addText(getAmountString(levyTransaction.mTax + levyTransaction.mLevyTaxes), mFont, 8);
                        }
                        else
                        {
                            row[4].addText(getAmountString(levyTransaction.mAmount - levyTransaction.mTax), mFont, 8);
                        }
                        row[5].addText(getAmountString(levyTransaction.mAmount + levyTransaction.mLevies), mFont, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(levyTransaction.mAmount + levyTransaction.mLevies), mFont, 8);
                    }
                    table.addRow(row);
                    salesExcl += levyTransaction.mAmount - levyTransaction.mTax;
                    balanceExcl += levyTransaction.mAmount - levyTransaction.mTax;
                    balanceLevies += levyTransaction.mLevies - levyTransaction.mLevyTaxes;
                    balanceTax += levyTransaction.mTax + levyTransaction.mLevyTaxes;
                    sectionExcl += levyTransaction.mAmount - levyTransaction.mTax;
                    sectionLevies += levyTransaction.mLevies - levyTransaction.mLevyTaxes;
                    sectionTax += levyTransaction.mTax + levyTransaction.mLevyTaxes;
                    chargesTax += levyTransaction.mTax + levyTransaction.mLevyTaxes;
                }
                // The sales section total is kept before the reset, because the layout 3 exclusion
                // sub-total further down prints it.
                salesSubTotal = sectionExcl + sectionLevies + sectionTax;
                // The sales sub-total needs at least one item, the venue's ShowSubTotals, and
                // neither price exclusion. Its label column depends on the layout: 1 uses cell 1,
                // 2 uses cell 3 and 3 uses cell 4.
                if (hasSales && mActiveVenue.ShowSubTotals && !mRes.ExcludeLocalPricePDF && !mRes.ExcludeForeignPricePDF)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (mShowLocalRates)
                    {
                        switch (mLayout)
                        {
                            case 1:
                                row[1].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                                row[1].addText("Sub-Total", mFontBold, 8);
                                break;
                            case 2:
                                row[3].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                                row[3].addText("Sub-Total", mFontBold, 8);
                                break;
                            case 3:
                                row[4].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                                row[4].addText("Sub-Total", mFontBold, 8);
                                break;
                        }
                        if (mLayout == 1)
                        {
                            row[2].addText(getAmountString(sectionExcl), mFontBold, 8);
                            row[3].addText(getAmountString(sectionLevies), mFontBold, 8);
                            row[4].addText(getAmountString(sectionTax), mFontBold, 8);
                        }
                        else if (mLayout == 2)
                        {
                            row[4].addText(getAmountString(sectionExcl), mFontBold, 8);
                        }
                        row[5].addText(getAmountString(sectionExcl + sectionLevies + sectionTax), mFontBold, 8);
                    }
                    else
                    {
                        row[5].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                        row[5].addText("Sub-Total", mFontBold, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(sectionExcl + sectionLevies + sectionTax), mFontBold, 8);
                    }
                    table.addRow(row);
                }
                sectionLevies = default(decimal);
                sectionTax = default(decimal);
                sectionExcl = default(decimal);
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    if (transaction.mPaymentTypeID <= 0 && transaction.mExpenseTypeID <= 0)
                    {
                        continue;
                    }
                    // As in the ESD layout, a single blank row separates payments and expenses
                    // from items, and only when items exist.
                    if (hasSales && firstPaymentRow)
                    {
                        firstPaymentRow = false;
                        row = table.createRow();
                        row.rowHeight = 15;
                        table.addRow(row);
                    }
                    row = table.createRow();
                    row.rowHeight = 15;
                    // Payments show their bank date and add to the payments total. Expenses show
                    // their effective date and add their excl amount and tax to expensesExcl and
                    // chargesTax. Both kinds also add to the balance and section totals.
                    if (transaction.mPaymentTypeID > 0)
                    {
                        payments += transaction.mAmount;
                        row[0].addText(transaction.mBankDateShort, mFont, 8);
                    }
                    else
                    {
                        expensesExcl += transaction.mAmount - transaction.mTax;
                        chargesTax += transaction.mTax;
                        row[0].addText(transaction.mDateEffectiveShort, mFont, 8);
                    }
                    row[1].addText(transaction.mDescription, mFont, 8);
                    if (mLayout == 3)
                    {
                        if (mShowLocalRates)
                        {
                            if (mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF)
                            {
                                row[3].addText(getAmountString((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                            }
                            else
                            {
                                row[2].addText(getAmountString((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                            }
                        }
                        else if (mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF)
                        {
                            row[3].addText(getExchangeValue((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                        }
                        else
                        {
                            row[2].addText(getExchangeValue((transaction.mAmount + transaction.mLevies) / (transaction.mQuantity > 0 ? transaction.mQuantity : 1)), mFont, 8);
                        }
                    }
                    if (mShowLocalRates)
                    {
                        if (mLayout == 1)
                        {
                            row[2].addText(getAmountString(transaction.mAmount - transaction.mTax), mFont, 8);
                            row[4].addText(getAmountString(transaction.mTax), mFont, 8);
                        }
                        else if (mLayout == 2)
                        {
                            row[4].addText(getAmountString(transaction.mAmount - transaction.mTax), mFont, 8);
                        }
                        row[5].addText(getAmountString(transaction.mAmount), mFont, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(transaction.mAmount), mFont, 8);
                    }
                    table.addRow(row);
                    balanceExcl += transaction.mAmount - transaction.mTax;
                    balanceTax += transaction.mTax + transaction.mLevyTaxes;
                    sectionExcl += transaction.mAmount - transaction.mTax;
                    sectionTax += transaction.mTax + transaction.mLevyTaxes;
                    hasPayments = true;
                }
                // The payments sub-total is section excl + section tax, with no levy part, and
                // follows the same conditions as the sales sub-total.
                if (hasPayments && mActiveVenue.ShowSubTotals && !mRes.ExcludeLocalPricePDF && !mRes.ExcludeForeignPricePDF)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (mShowLocalRates)
                    {
                        switch (mLayout)
                        {
                            case 1:
                                row[1].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                                row[1].addText("Sub-Total", mFontBold, 8);
                                break;
                            case 2:
                                row[3].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                                row[3].addText("Sub-Total", mFontBold, 8);
                                break;
                            case 3:
                                row[4].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                                row[4].addText("Sub-Total", mFontBold, 8);
                                break;
                        }
                        if (mLayout == 1)
                        {
                            row[2].addText(getAmountString(sectionExcl), mFontBold, 8);
                            row[4].addText(getAmountString(sectionTax), mFontBold, 8);
                        }
                        else if (mLayout == 2)
                        {
                            row[4].addText(getAmountString(sectionExcl), mFontBold, 8);
                        }
                        row[5].addText(getAmountString(sectionExcl + sectionTax), mFontBold, 8);
                    }
                    else
                    {
                        row[5].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                        row[5].addText("Sub-Total", mFontBold, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(sectionExcl + sectionTax), mFontBold, 8);
                    }
                    table.addRow(row);
                }
                // When a price set is excluded in layout 3, the separate sub-totals are replaced
                // by a single row holding the sales section total.
                if (mActiveVenue.ShowSubTotals && (mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF) && mLayout == 3)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (mShowLocalRates)
                    {
                        row[4].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                        row[4].addText("Sub-Total", mFontBold, 8);
                        row[5].addText(getAmountString(salesSubTotal), mFontBold, 8);
                    }
                    else
                    {
                        row[5].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
                        row[5].addText("Sub-Total", mFontBold, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(salesSubTotal), mFontBold, 8);
                    }
                    table.addRow(row);
                }
            }
            // The balance row is always added. A rule at x 30 goes above it, and a shorter totals
            // rule goes below it, starting at totalsLineStart.
            DrawLine drawLine = default(DrawLine);
            drawLine.Row = table.rowsCount;
            drawLine.Start = 30;
            drawLines.Add(drawLine);
            int startTotals = table.rowsCount;
            row = table.createRow();
            row.rowHeight = 15;
            // Cell 4 is right-aligned so the "Balance" label sits against the amount column.
            row[4].columnAlign = sharpPDF.Enumerators.predefinedAlignment.AlignRight;
            if (mShowLocalRates)
            {
                row[4].addText("Balance", mFontBold, 8);
                row[5].addText(getAmountString(balanceExcl + balanceLevies + balanceTax), mFontBold, 8);
            }
            else
            {
                row[5].addText("Balance", mFontBold, 8);
            }
            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
            {
                row[6].addText(getExchangeValue(Math.Round(balanceExcl + balanceLevies + balanceTax, 2)), mFontBold, 8);
            }
            table.addRow(row);
            drawLine = default(DrawLine);
            drawLine.Row = table.rowsCount;
            drawLine.Start = totalsLineStart;
            drawLines.Add(drawLine);
            // The summary repeats the figures in parts and ends with a second Balance row. Sales
            // Excl is salesExcl less the total of the levy rows listed below it.
            if (mActiveVenue.ShowSummary)
            {
                row = table.createRow();
                row.rowHeight = 15;
                decimal leviesAmount = getLeviesAmount();
                if (mShowLocalRates)
                {
                    row[4].addText("Sales Excl", mFontBold, 8);
                    row[5].addText(getAmountString(salesExcl - leviesAmount), mFontBold, 8);
                }
                else
                {
                    row[5].addText("Sales Excl", mFontBold, 8);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[6].addText(getExchangeValue(salesExcl - leviesAmount), mFontBold, 8);
                }
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    // Layout 1 labels the row "Expenses Excl" and the other layouts "Expenses".
                    // The figure is the same either way.
                    if (mLayout == 1)
                    {
                        row[4].addText("Expenses Excl", mFontBold, 8);
                    }
                    else
                    {
                        row[4].addText("Expenses", mFontBold, 8);
                    }
                    row[5].addText(getAmountString(expensesExcl), mFontBold, 8);
                }
                else if (mLayout == 1)
                {
                    row[5].addText("Expenses Excl", mFontBold, 8);
                }
                else
                {
                    row[5].addText("Expenses", mFontBold, 8);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[6].addText(getExchangeValue(expensesExcl), mFontBold, 8);
                }
                table.addRow(row);
                if (mTrans != null)
                {
                    // The levy rows come from getLeviesForSummarySection, the same list whose
                    // total was subtracted from Sales Excl above.
                    List<Levy> leviesForSummarySection = getLeviesForSummarySection();
                    if (leviesForSummarySection != null && leviesForSummarySection.Count > 0)
                    {
                        foreach (Levy levy in leviesForSummarySection)
                        {
                            if (levy.Amount <= decimal.Zero)
                            {
                                continue;
                            }
                            row = table.createRow();
                            row.rowHeight = 15;
                            if (mShowLocalRates)
                            {
                                row[4].addText(JalvaVel.SdlCache.GetLevyName(levy.LevyID), mFontBold, 8);
                                row[5].addText(getAmountString(levy.Amount), mFontBold, 8);
                            }
                            else
                            {
                                row[5].addText(JalvaVel.SdlCache.GetLevyName(levy.LevyID), mFontBold, 8);
                            }
                            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                            {
                                row[6].addText(getExchangeValue(levy.Amount), mFontBold, 8);
                            }
                            table.addRow(row);
                        }
                    }
                }
                if (balanceTax != decimal.Zero)
                {
                    row = table.createRow();
                    row.rowHeight = 15;
                    if (mShowLocalRates)
                    {
                        row[4].addText(JalvaVel.SdlCache.GetDefaultTaxName(), mFontBold, 8);
                        row[5].addText(getAmountString(balanceTax, pIncludeSymbol: true), mFontBold, 8);
                    }
                    else
                    {
                        row[5].addText(JalvaVel.SdlCache.GetDefaultTaxName(), mFontBold, 8);
                    }
                    if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                    {
                        row[6].addText(getExchangeValue(balanceTax, pIncludeSymbol: true), mFontBold, 8);
                    }
                    table.addRow(row);
                }
                drawLine = default(DrawLine);
                drawLine.Row = table.rowsCount;
                drawLine.Start = totalsLineStart;
                drawLines.Add(drawLine);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    // Sub-total here is sales excl + expenses excl + chargesTax + balance levies.
                    // It is labelled "Total" when a price set is excluded.
                    row[4].addText((mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF) ? "Total" : "Sub - Total", mFontBold, 8);
                    row[5].addText(getAmountString(salesExcl + expensesExcl + chargesTax + balanceLevies, pIncludeSymbol: true), mFontBold, 8);
                }
                else
                {
                    row[5].addText((mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF) ? "Total" : "Sub - Total", mFontBold, 8);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[6].addText(getExchangeValue(salesExcl + expensesExcl + chargesTax + balanceLevies, pIncludeSymbol: true), mFontBold, 8);
                }
                table.addRow(row);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    row[4].addText("Payments", mFontBold, 8);
                    row[5].addText(getAmountString(payments), mFontBold, 8);
                }
                else
                {
                    row[5].addText("Payments", mFontBold, 8);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[6].addText(getExchangeValue(payments), mFontBold, 8);
                }
                table.addRow(row);
                drawLine = default(DrawLine);
                drawLine.Row = table.rowsCount;
                drawLine.Start = totalsLineStart;
                drawLines.Add(drawLine);
                row = table.createRow();
                row.rowHeight = 15;
                if (mShowLocalRates)
                {
                    // This second Balance row repeats the figure printed above the summary.
                    row[4].addText("Balance", mFontBold, 8);
                    row[5].addText(getAmountString(balanceExcl + balanceLevies + balanceTax), mFontBold, 8);
                }
                else
                {
                    row[5].addText("Balance", mFontBold, 8);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    row[6].addText(getExchangeValue(Math.Round(balanceExcl + balanceLevies + balanceTax, 2)), mFontBold, 8);
                }
                table.addRow(row);
            }
            // startTotals keeps addTable from repeating the column header on pages that begin
            // inside the balance and summary rows.
            addTable(table, 30, addTableLines: true, pHasHeader: true, pDrawLines: drawLines, pStartTotals: startTotals);
            if (!mActiveVenue.ShowSummary)
            {
                mPage.drawLine(30, mRow + 28, mMaxRight, mRow + 28);
            }
            // Footer texts are chosen by document type and printed in 7-point text after a 7-point
            // gap.
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualSale)
            {
                nextRow(7);
                addText("This is a quote only. Please contact us if you wish to make a booking.", 30, mFont, 7);
            }
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice)
            {
                if (!string.IsNullOrEmpty(mActiveVenue.InvoiceMessage))
                {
                    nextRow(7);
                    addText(mActiveVenue.InvoiceMessage, 30, mFont, 7);
                }
            }
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma)
            {
                if (!string.IsNullOrEmpty(mActiveVenue.ProFormaMessage))
                {
                    nextRow(7);
                    addText(mActiveVenue.ProFormaMessage, 30, mFont, 7);
                }
            }
            // The deposit message replaces #amount# with the deposit formatted as "<symbol> 0.00"
            // and #date# with the long deposit date. Example: with symbol "$", 1500 becomes "$
            // 1500.00".
            if (mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualProForma && mHTMLDocType != BelraBex.Enums.HTMLDocType.CasualInvoice && mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit && !string.IsNullOrEmpty(mActiveVenue.DepositMessage))
            {
                decimal depositAmount = mRes.DepositAmount;
                DateTime depositDate = mRes.DepositDate;
                string depositMessage = mActiveVenue.DepositMessage;
                depositMessage = depositMessage.Replace("#amount#", depositAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + " 0.00"));
                depositMessage = depositMessage.Replace("#date#", depositDate.ToString("dddd dd MMMM yyyy"));
                nextRow(7);
                addText(depositMessage, 30, mFont, 7);
            }
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Waitlist && !string.IsNullOrEmpty(mActiveVenue.WaitlistMessage))
            {
                nextRow(7);
                addText(mActiveVenue.WaitlistMessage, 30, mFont, 7);
            }
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation && !string.IsNullOrEmpty(mActiveVenue.QuotationMessage))
            {
                nextRow(7);
                addText(mActiveVenue.QuotationMessage, 30, mFont, 7);
            }
            // The ESD and buyer details block prints only when the ESD interface is active with
            // device ID 2 and an invoice was loaded. Its labels are at x 30 and its values at x
            // 110.
            if (JalvaVel.SdlCache.Interfaces.ESDActive && JalvaVel.SdlCache.Interfaces.ESDDeviceID == 2 && invoice != null)
            {
                nextRow();
                nextRow(7);
                addText("ESD Information", 30, mFontBold, 7);
                nextRow(7);
                addText("Terminal ID :", 30, mFont, 7);
                addText(JalvaVel.SdlCache.Interfaces.ESDTerminalID, valueX, mFont, 7);
                nextRow(7);
                addText("Invoice Code :", 30, mFont, 7);
                addText(invoice.ESDInvoiceCode, valueX, mFont, 7);
                nextRow(7);
                addText("Invoice Num :", 30, mFont, 7);
                addText(invoice.ESDInvoiceNumber, valueX, mFont, 7);
                nextRow(7);
                addText("Fiscal Code :", 30, mFont, 7);
                addText(invoice.FiscalCode, valueX, mFont, 7);
                nextRow();
                nextRow(7);
                addText("Buyer Details", 30, mFontBold, 7);
                nextRow(7);
                addText("Buyer Address :", 30, mFont, 7);
                addText(invoice.BuyerAddress, valueX, mFont, 7);
                nextRow(7);
                addText("Buyer LPO Number :", 30, mFont, 7);
                addText(invoice.BuyerLPONumber, valueX, mFont, 7);
                nextRow(7);
                addText("Buyer Reg Name :", 30, mFont, 7);
                addText(invoice.BuyerRegName, valueX, mFont, 7);
                nextRow(7);
                addText("Buyer Tax Acc Name :", 30, mFont, 7);
                addText(invoice.BuyerTaxAccName, valueX, mFont, 7);
                nextRow(7);
                addText("Buyer TPIN :", 30, mFont, 7);
                addText(invoice.BuyerTPIN, valueX, mFont, 7);
            }
            // The banking block is printed when mayShowBankingDetails allows it for this document
            // type.
            if (mayShowBankingDetails())
            {
                nextRow();
                nextRow(7);
                addText("Banking Details", 30, mFontBold, 7);
                nextRow(7);
                addText("Account Holder :", 30, mFont, 7);
                addText(mActiveVenue.BankAccountHolder, valueX, mFont, 7);
                nextRow(7);
                addText("Bank Name :", 30, mFont, 7);
                addText(mActiveVenue.BankName, valueX, mFont, 7);
                nextRow(7);
                addText("Branch :", 30, mFont, 7);
                addText(mActiveVenue.BankBranchName, valueX, mFont, 7);
                nextRow(7);
                addText("Branch Code :", 30, mFont, 7);
                addText(mActiveVenue.BankBranchCode, valueX, mFont, 7);
                nextRow(7);
                addText("Account Number :", 30, mFont, 7);
                addText(mActiveVenue.BankAccountNumber, valueX, mFont, 7);
                nextRow(7);
                addText("Swift Code :", 30, mFont, 7);
                addText(mActiveVenue.BankSwiftCode, valueX, mFont, 7);
            }
            if (mayShowCancellationPolicy())
            {
                // The conference app prints the conference policy. Other apps print the general
                // one. Either way, nothing is printed when that text is empty.
                if (JalvaVel.SdlDB.CurrentApp == JalvaVel.SdlDB.SdlApps.Conference)
                {
                    if (!string.IsNullOrEmpty(mActiveVenue.CancellationPolicyConference))
                    {
                        nextRow();
                        nextRow(7);
                        addText("Cancellation Policy", 30, mFontBold, 7);
                        nextRow(7);
                        addText(mActiveVenue.CancellationPolicyConference, 30, mFont, 7);
                    }
                }
                else if (!string.IsNullOrEmpty(mActiveVenue.CancellationPolicy))
                {
                    nextRow();
                    nextRow(7);
                    addText("Cancellation Policy", 30, mFontBold, 7);
                    nextRow(7);
                    addText(mActiveVenue.CancellationPolicy, 30, mFont, 7);
                }
            }
            // Quotations end with "Regards" and the active user's display name.
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation)
            {
                nextRow();
                nextRow();
                addText("Regards", 30, mFontBold, 8);
                nextRow();
                addText(JalvaVel.SdlCache.DisplayName(JalvaVel.SdlCache.ActiveUser.UserID), 30, mFont, 8);
            }
        }

        /// <summary>
        /// Returns the total of the summary levy rows, or zero when there are none. The list is
        /// rebuilt on each call.
        /// </summary>
        private decimal getLeviesAmount()
        {
            List<Levy> leviesForSummarySection = getLeviesForSummarySection();
            if (leviesForSummarySection == null || leviesForSummarySection.Count <= 0)
            {
                return decimal.Zero;
            }
            return leviesForSummarySection.Select((Levy T) => T.Amount).Sum();
        }

        /// <summary>
        /// Builds the levy summary list with the same two sources and the same merge rules as the
        /// inline code in addInvoiceTextESDFormat. Both-source IDs get the summed amount, and
        /// single-source IDs keep their own. It never returns null, and it returns an empty list
        /// when neither source has positive amounts.
        /// </summary>
        private List<Levy> getLeviesForSummarySection()
        {
            List<Levy> levies = new List<Levy>();
            List<Levy> invoiceSummaryLevies = new List<Levy>();
            Levy levy;
            if (JalvaVel.SdlCache.ActiveVenueInvoiceStandardSummary)
            {
                List<int> summaryLevyIDs = new List<int>();
                foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
                {
                    if (string.IsNullOrEmpty(object.ReferenceEquals(transaction.mLevyIDs, null) ? "" : transaction.mLevyIDs.ToString()) || transaction.mName.Contains("Table ("))
                    {
                        continue;
                    }
                    foreach (int levyID in transaction.mLevyIDs)
                    {
                        if (!summaryLevyIDs.Contains(levyID))
                        {
                            Levy summaryLevy = default(Levy);
                            summaryLevy.LevyID = levyID;
                            summaryLevyIDs.Add(levyID);
                            summaryLevy.Amount += transaction.mLevies;
                            summaryLevy.Amount -= transaction.mLevyTaxes;
                            if (summaryLevy.Amount > decimal.Zero)
                            {
                                invoiceSummaryLevies.Add(summaryLevy);
                            }
                        }
                    }
                }
            }
            List<int> levyIDs = new List<int>();
            foreach (BelraBex.SdhTransaction.sTransDispInfo transaction in mTrans)
            {
                // Takes the levy IDs of the line's transacts. IDs of zero or less and IDs already
                // totalled are skipped.
                foreach (int levyID in (from T in transaction.mTransacts select T.LevyID).ToList())
                {
                    if (levyID <= 0 || levyIDs.Contains(levyID))
                    {
                        continue;
                    }
                    levy = default(Levy);
                    levy.LevyID = levyID;
                    levyIDs.Add(levyID);
                    foreach (BelraBex.SdhTransaction.sTransDispInfo otherTransaction in mTrans)
                    {
                        foreach (BelraBex.SdhTransaction transact in otherTransaction.mTransacts)
                        {
                            if (transact.LevyID == levyID)
                            {
                                levy.Amount += transact.Amount;
                                levy.Amount -= transact.Tax1;
                            }
                        }
                    }
                    if (levy.Amount > decimal.Zero)
                    {
                        levies.Add(levy);
                    }
                }
            }
            // When both sources have entries, the result lists summary-only IDs, then
            // transaction-only IDs, then the summed matches.
            if (levies.Count > 0 && invoiceSummaryLevies.Count > 0)
            {
                List<Levy> combinedLevies = new List<Levy>();
                IEnumerable<Levy> matching = invoiceSummaryLevies.Where((Levy p) => levies.Any((Levy p2) => p2.LevyID == p.LevyID));
                IEnumerable<Levy> summaryOnly = invoiceSummaryLevies.Where((Levy p) => levies.All((Levy p2) => p2.LevyID != p.LevyID));
                IEnumerable<Levy> transactionOnly = levies.Where((Levy p) => invoiceSummaryLevies.All((Levy p2) => p2.LevyID != p.LevyID));
                if (summaryOnly != null)
                {
                    combinedLevies.AddRange(summaryOnly);
                }
                if (transactionOnly != null)
                {
                    combinedLevies.AddRange(transactionOnly);
                }
                foreach (Levy transactionLevy in levies)
                {
                    levy = default(Levy);
                    foreach (Levy match in matching)
                    {
                        if (transactionLevy.LevyID == match.LevyID)
                        {
                            levy.LevyID = transactionLevy.LevyID;
                            levy.Amount = match.Amount + transactionLevy.Amount;
                        }
                    }
                    if (levy.Amount > decimal.Zero)
                    {
                        combinedLevies.Add(levy);
                    }
                }
                return combinedLevies;
            }
            if (levies.Count > 0)
            {
                return levies;
            }
            if (invoiceSummaryLevies.Count > 0)
            {
                return invoiceSummaryLevies;
            }
            return new List<Levy>();
        }

        /// <summary>
        /// Starts from the venue's InvoiceFormat and switches to the per-type template number for
        /// pro formas, invoices, deposits, quotations, casual sales and waitlists. Debtor documents
        /// and any other type keep InvoiceFormat.
        /// </summary>
        private int getLayout()
        {
            int result = mActiveVenue.InvoiceFormat;
            if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma || mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma)
            {
                result = mActiveVenue.WordProformaTemplate;
            }
            else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice || mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice)
            {
                result = mActiveVenue.WordInvoiceTemplate;
            }
            else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit)
            {
                result = mActiveVenue.WordDepositTemplate;
            }
            else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation || mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualSale)
            {
                result = mActiveVenue.WordQuotationTemplate;
            }
            else if (mHTMLDocType == BelraBex.Enums.HTMLDocType.Waitlist)
            {
                result = mActiveVenue.WordWaitlistTemplate;
            }
            return result;
        }

        /// <summary>
        /// Scales the image to a height of 130, keeping its aspect ratio, and then caps the width
        /// at 540 without rescaling the height. Example: 400×260 becomes 200×130, and 1200×200
        /// becomes 780×130 and is then capped to 540×130.
        /// </summary>
        private void getImageSize(ref int height, ref int width)
        {
            int maxWidth = 540;
            int targetHeight = 130;
            if (height != targetHeight)
            {
                double ratio = Convert.ToDouble(height) / Convert.ToDouble(targetHeight);
                height = Convert.ToInt32(height / ratio);
                width = Convert.ToInt32(width / ratio);
            }
            if (width > maxWidth)
            {
                width = maxWidth;
            }
        }

        /// <summary>
        /// Checks the venue's banking flag for the current document type. A casual pro forma
        /// qualifies through either ProFormaBanking or CasualProformaBanking.
        /// </summary>
        private bool mayShowBankingDetails()
        {
            if ((mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit && mActiveVenue.DepositBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma && mActiveVenue.ProFormaBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma && mActiveVenue.ProFormaBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation && mActiveVenue.QuotationBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice && mActiveVenue.InvoiceBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma && mActiveVenue.CasualProformaBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same per-type check as the banking one, using the cancel flags. A casual pro forma again
        /// accepts either of its two flags.
        /// </summary>
        private bool mayShowCancellationPolicy()
        {
            if ((mHTMLDocType == BelraBex.Enums.HTMLDocType.Deposit && mActiveVenue.DepositCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.ProForma && mActiveVenue.ProFormaCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma && mActiveVenue.ProFormaCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.Quotation && mActiveVenue.QuotationCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.Invoice && mActiveVenue.InvoiceCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.CasualProForma && mActiveVenue.CasualProformaCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel) || (mHTMLDocType == BelraBex.Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a System.Drawing colour to a sharpPDF colour using its red, green and blue
        /// parts.
        /// </summary>
        private pdfColor getPDFColor(Color pColor)
        {
            return new pdfColor(pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Resets the cursor to 800 and adds a page. POS slips use the custom 825 by 226 size, and
        /// everything else uses A4.
        /// </summary>
        private void createNewPage()
        {
            mRow = 800;
            if (mSavePOSSlip)
            {
                mPage = mDoc.addPage(825, 226);
            }
            else
            {
                mPage = mDoc.addPage(sharpPDF.Enumerators.predefinedPageSize.A4);
            }
        }

        /// <summary>
        /// Creates a borderless, unpadded table on white. The header style uses mFont and the row
        /// style uses Courier, both 8-point black on white, but cells here set their own font when
        /// text is added.
        /// </summary>
        private sharpPDF.Tables.pdfTable newTable()
        {
            return new sharpPDF.Tables.pdfTable(mDoc, 0, getPDFColor(Color.White), 0, new sharpPDF.Tables.pdfTableStyle(mFont, 8, getPDFColor(Color.Black), getPDFColor(Color.White)), new sharpPDF.Tables.pdfTableStyle(mDoc.getFontReference(sharpPDF.Enumerators.predefinedFont.Courier), 8, getPDFColor(Color.Black), getPDFColor(Color.White)));
        }

        /// <summary>
        /// Header row for the POS slip item table: Qty, Description, Price (Incl) when local rates
        /// show, and the foreign currency code when foreign prices show. The code is blank when the
        /// lookup returns null.
        /// </summary>
        private sharpPDF.Tables.pdfTableRow getTranHeaderESDFormat(sharpPDF.Tables.pdfTable pTable)
        {
            sharpPDF.Tables.pdfTableRow headerRow = pTable.createRow();
            headerRow.rowHeight = 15;
            headerRow[0].addText("Qty", mFontBold, 9);
            headerRow[1].addText("Description", mFontBold, 9);
            if (mShowLocalRates)
            {
                headerRow[2].addText("Price (Incl)", mFontBold, 9);
            }
            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
            {
                string currencyCode = JalvaVel.SdlCache.GetCurrencyCode(mResCurrencyInfo.CurrencyNumber)?.Code ?? "";
                headerRow[3].addText(currencyCode, mFontBold, 9);
            }
            return headerRow;
        }

        /// <summary>
        /// Header row for the A4 item table. Its cells match the column indexes the row code writes
        /// to for each layout. Layout 3 returns early with Unit/Price or Price and Line Total.
        /// Layouts 1, 2 and 5 label their local columns. The foreign column shows the currency
        /// code, or "Line Total" in layout 3 when local rates are hidden.
        /// </summary>
        private sharpPDF.Tables.pdfTableRow getTranHeader(sharpPDF.Tables.pdfTable pTable)
        {
            sharpPDF.Tables.pdfTableRow headerRow = pTable.createRow();
            headerRow.rowHeight = 15;
            headerRow[0].addText("Date", mFontBold, 9);
            headerRow[1].addText("Description", mFontBold, 9);
            if (mLayout == 3)
            {
                if (mRes.ExcludeLocalPricePDF || mRes.ExcludeForeignPricePDF)
                {
                    headerRow[2].addText("Unit", mFontBold, 9);
                    headerRow[3].addText("Price", mFontBold, 9);
                }
                else
                {
                    headerRow[2].addText("Price", mFontBold, 9);
                }
                if (mShowLocalRates)
                {
                    headerRow[5].addText("Line Total", mFontBold, 9);
                }
                if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
                {
                    if (!mShowLocalRates)
                    {
                        headerRow[6].addText("Line Total", mFontBold, 9);
                    }
                    else
                    {
                        string currencyCode = JalvaVel.SdlCache.GetCurrencyCode(mResCurrencyInfo.CurrencyNumber)?.Code ?? "";
                        headerRow[6].addText(currencyCode, mFontBold, 9);
                    }
                }
                return headerRow;
            }
            if (mShowLocalRates)
            {
                switch (mLayout)
                {
                    case 1:
                        headerRow[2].addText("Price (Excl)", mFontBold, 9);
                        headerRow[3].addText(mActiveVenue.LevyHeading + " (Excl)", mFontBold, 9);
                        headerRow[4].addText("VAT", mFontBold, 9);
                        headerRow[5].addText("Total Price", mFontBold, 9);
                        break;
                    case 2:
                        headerRow[4].addText("Price (Excl)", mFontBold, 9);
                        headerRow[5].addText("Price (Incl)", mFontBold, 9);
                        break;
                    case 5:
                        headerRow[5].addText("Price (Incl)", mFontBold, 9);
                        break;
                }
            }
            if (mShowForeignRates && JalvaVel.SdlCache.ActiveVenueActivateForeignCurrency)
            {
                string foreignCurrencyCode = JalvaVel.SdlCache.GetCurrencyCode(mResCurrencyInfo.CurrencyNumber)?.Code ?? "";
                headerRow[6].addText(foreignCurrencyCode, mFontBold, 9);
            }
            return headerRow;
        }

        /// <summary>
        /// Makes an empty table with the same styles, border, padding and column definitions as the
        /// given one. addTable fills one of these per page.
        /// </summary>
        private sharpPDF.Tables.pdfTable createTempTable(sharpPDF.Tables.pdfTable pTable)
        {
            sharpPDF.Tables.pdfTable tempTable = new sharpPDF.Tables.pdfTable(mDoc, pTable.borderSize, pTable.borderColor, pTable.cellpadding, ((sharpPDF.Tables.pdfTableRow)pTable.tableHeader).rowStyle, pTable.rowStyle);
            for (int i = 0; i < ((sharpPDF.Tables.pdfTableRow)pTable.tableHeader).columnsCount; i++)
            {
                tempTable.tableHeader.addColumn(((sharpPDF.Tables.pdfTableRow)pTable.tableHeader)[i].columnWidth, ((sharpPDF.Tables.pdfTableRow)pTable.tableHeader)[i].columnAlign, ((sharpPDF.Tables.pdfTableRow)pTable.tableHeader)[i].columnVerticalAlign);
            }
            return tempTable;
        }

        private void addTable(sharpPDF.Tables.pdfTable pTable, int pX)
        {
            addTable(pTable, pX, addTableLines: false, pHasHeader: false, pDrawLines: null);
        }

        /// <summary>
        /// Places a prepared table at x pX, splitting it across pages. Rows are taken in order
        /// while remainingRow tracks the space left. Once a row would bring it below 30, the rows
        /// so far are drawn, a new page starts, and the header is repeated there if the table has
        /// one and the break comes before pStartTotals. Example: with mRow 100 and 15-point rows,
        /// the fifth row triggers the break, so four rows stay on the first page.
        /// </summary>
        private void addTable(sharpPDF.Tables.pdfTable pTable, int pX, bool addTableLines, bool pHasHeader, List<DrawLine> pDrawLines, int pStartTotals = -1)
        {
            sharpPDF.Tables.pdfTable pageTable = createTempTable(pTable);
            int remainingRow = mRow;
            bool headerRepeated = false;
            for (int i = 0; i < pTable.rowsCount; i++)
            {
                remainingRow -= pTable[i].rowHeight;
                if (remainingRow < 30)
                {
                    pageTable.coordX = pX;
                    pageTable.coordY = mRow;
                    mPage.addTable(pageTable);
                    if (addTableLines)
                    {
                        // Markers that fall within the page just drawn are turned into rules. The
                        // rest are rebased for the next page, adding one when a header will be put
                        // in front of them. A rule is also drawn 17 points below the drawn table's
                        // top coordinate.
                        pDrawLines = drawTableLines(pDrawLines, pageTable, pHasHeader && (pStartTotals <= 0 || pStartTotals > i));
                        mPage.drawLine(pX, mRow - 17, mMaxRight, mRow - 17);
                    }
                    createNewPage();
                    remainingRow = mRow;
                    pageTable = createTempTable(pTable);
                    if (pHasHeader && (pStartTotals <= 0 || pStartTotals > i))
                    {
                        headerRepeated = true;
                        pageTable.addRow(getTranHeader(pageTable));
                    }
                }
                // The row that triggered the break becomes the first data row on the new page.
                pageTable.addRow(pTable[i]);
            }
            pageTable.coordX = pX;
            pageTable.coordY = mRow;
            mPage.addTable(pageTable);
            if (addTableLines)
            {
                pDrawLines = drawTableLines(pDrawLines, pageTable, pAddHeaderLine: false);
                // When the header was repeated, a rule goes under it on the last page too. Its
                // right end is 280 for slips and mMaxRight otherwise.
                if (headerRepeated)
                {
                    mPage.drawLine(pX, mRow - 17, mSavePOSSlip ? 280 : mMaxRight, mRow - 17);
                }
            }
            // The cursor moves past only the rows on the last page, since it was reset on each new
            // page, and then one more gap equal to the last row's height.
            int rowHeight = 0;
            for (int j = 0; j < pageTable.rowsCount; j++)
            {
                rowHeight = pageTable[j].rowHeight;
                nextRow(rowHeight);
            }
            nextRow(rowHeight);
        }

        /// <summary>
        /// For each marker whose row index falls within this table, a rule is drawn at mRow less
        /// the heights of the rows before that index, and the marker is removed. The index is
        /// stepped back so the element shifted into its slot is checked too. Remaining markers are
        /// rebased. Example: a marker at row 40, after a 30-row page with a header to come, becomes
        /// 40 − 30 + 1 = 11.
        /// </summary>
        private List<DrawLine> drawTableLines(List<DrawLine> pDrawLines, sharpPDF.Tables.pdfTable pMyTable, bool pAddHeaderLine)
        {
            if (!JalvaVel.SdlCache.ListIsNullOrEmpty(pDrawLines))
            {
                for (int i = 0; i < pDrawLines.Count; i++)
                {
                    if (pDrawLines[i].Row <= pMyTable.rowsCount)
                    {
                        int offset = 0;
                        for (int j = 0; j < pDrawLines[i].Row; j++)
                        {
                            offset += pMyTable[j].rowHeight;
                        }
                        mPage.drawLine(pDrawLines[i].Start, mRow - offset, mSavePOSSlip ? 280 : mMaxRight, mRow - offset);
                        pDrawLines.Remove(pDrawLines[i]);
                        i--;
                        continue;
                    }
                    DrawLine drawLine = pDrawLines[i];
                    drawLine.Row -= pMyTable.rowsCount;
                    if (pAddHeaderLine)
                    {
                        drawLine.Row++;
                    }
                    pDrawLines[i] = drawLine;
                }
            }
            return pDrawLines;
        }

        /// <summary>
        /// Starts a new page when the cursor is below the 30-point margin. Only addText and the
        /// logo-less ESD header call this directly, while tables paginate inside addTable.
        /// </summary>
        private void checkPage()
        {
            if (mRow < 30)
            {
                createNewPage();
            }
        }

        /// <summary>
        /// Formats with "N" under en-US, which gives thousands separators and two decimals.
        /// Example: 1234.5 becomes "1,234.50", prefixed with "symbol " unless this is a POS slip.
        /// </summary>
        private string FormatToCurrencyString(decimal pInput, string pSymbol)
        {
            IFormatProvider provider = new CultureInfo("en-US");
            string formatted = pInput.ToString("N", provider);
            if (!string.IsNullOrEmpty(pSymbol))
            {
                if (!mSavePOSSlip)
                {
                    return pSymbol + " " + formatted;
                }
                return formatted;
            }
            return formatted;
        }

        /// <summary>
        /// Chooses the symbol. In layout 3, a currency code is added only when pIncludeSymbol is
        /// set: the reservation's code for alternate-currency amounts with a CurrencyNumber of at
        /// least 0, and the venue's otherwise. Other layouts always use the venue symbol, or the
        /// reservation's symbol for alternate amounts, whatever pIncludeSymbol says.
        /// </summary>
        private string getAmountString(decimal pAmount, bool pIncludeSymbol = false, bool pIsAltCurr = false)
        {
            string symbol = "";
            try
            {
                if (mLayout == 3)
                {
                    if (pIncludeSymbol)
                    {
                        int currencyNumber = JalvaVel.SdlCache.ActiveVenueCurrencyNumber;
                        if (pIsAltCurr && mResCurrencyInfo != null && mResCurrencyInfo.CurrencyNumber >= 0)
                        {
                            currencyNumber = mResCurrencyInfo.CurrencyNumber;
                        }
                        symbol = JalvaVel.SdlCache.GetCurrencyCode(currencyNumber).Code;
                    }
                }
                else
                {
                    symbol = JalvaVel.SdlCache.ActiveVenueCurrencySymbol;
                    if (pIsAltCurr && mResCurrencyInfo != null && !string.IsNullOrEmpty(mResCurrencyInfo.CurrencySymbol))
                    {
                        symbol = mResCurrencyInfo.CurrencySymbol;
                    }
                }
                return FormatToCurrencyString(pAmount, symbol);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Converts an amount by the reservation's CurrencyRate when the info exists and the rate
        /// is positive. Otherwise the amount stays unconverted but is still formatted as an
        /// alternate-currency value. Example: 100 at rate 0.055 gives "5.50" with the reservation's
        /// symbol.
        /// </summary>
        private string getExchangeValue(decimal pAmmDecimal, bool pIncludeSymbol = false)
        {
            decimal rate = default(decimal);
            if (mResCurrencyInfo != null)
            {
                rate = mResCurrencyInfo.CurrencyRate;
            }
            if (pAmmDecimal != decimal.Zero && rate > decimal.Zero)
            {
                pAmmDecimal *= rate;
            }
            return getAmountString(pAmmDecimal, pIncludeSymbol, pIsAltCurr: true);
        }

        /// <summary>
        /// Rule marker for addTable: Row is the table row index above which the line goes, and
        /// Start is its left x.
        /// </summary>
        private struct DrawLine
        {
            public int Row;

            public int Start;
        }

        /// <summary>
        /// Levy summary entry pairing a levy ID with its positive excl amount, as built by the levy
        /// merge code.
        /// </summary>
        private struct Levy
        {
            public int LevyID;

            public decimal Amount;

            public decimal LevyTax;
        }
    }
}
