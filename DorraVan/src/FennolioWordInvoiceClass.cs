/*
 * Produces a guest, reservation, account or group invoice, pro forma or deposit request for a
 * reservation or account, plus a quick quote from a bare list of transactions. The main
 * constructor starts a thread that runs initialise; it loads the venue, contact and transactions,
 * then picks the output format from the venue's settings. Format 1 fills a Word template here, and
 * formats 2, 3 and 4 are handed to other document classes. In the Word path, doWordAppMerge copies
 * the template with Open, replaces placeholders and bookmarks in it, then shows, converts or
 * emails it. Open must run first, because every later step works on mOutput and on the Word
 * selection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace DorraVan
{
    public class FennolioWordInvoiceClass
    {
        /// <summary>
        /// The copy of the template that Open opens in Word. Find, replace and picture insertion
        /// all act on it, so it is only valid after Open has run.
        /// </summary>
        private Microsoft.Office.Interop.Word.Document mOutput;
        /// <summary>
        /// Created in doWordAppMerge only if it is still null. It is replaced by the value the
        /// bookmark loader returns and is set to null at the end of each merge, so a later merge
        /// starts a new Word instance.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application mWordApp;
        private SdlVenueInfo mActiveVenue;
        private int mInvoiceID;
        private bool mIsEmail;
        private SdhReservation mRes;
        private SdlAccount mAccount;
        /// <summary>
        /// Display rows from the transaction layout loader. They feed both the merge variables and
        /// the bookmark loader.
        /// </summary>
        private List<SdhTransaction.sTransDispInfo> mTrans;
        private SdlContact mContact;
        private List<SdhReservation> mReses;
        /// <summary>
        /// Pairs of placeholder text (nameString) and value (valueObject). findAndReplaceSelection
        /// searches for each nameString and puts the value in its place.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        /// <summary>
        /// Starts true and stays true for the Guest and GroupGuest invoice types. When it is false,
        /// an email goes to the reservation's payment contact if one is set, and the value is also
        /// passed on to the HTML and PDF generators.
        /// </summary>
        private bool mIsGuest = true;
        /// <summary>
        /// Passed to SdlCache.GetReportPath to choose the folder that holds the templates and the
        /// Temp copies. It stays -1 unless initialise sets it in the Word branch, which includes
        /// the whole quick quote path.
        /// </summary>
        private int mReportProductID = -1;

        public FennolioWordInvoiceClass(int pInvoiceID, bool pIsProForma, bool pIsDepositRequest, SdhReservation pRes, 
        int pContactID, SdlAccount pAccount, List<SdhTransaction> pTrans, List<SdhReservation> pReses,
        InvoiceTypeConsts pInvoiceType, bool pIsEmail, bool pUseGroupPax)
        {
            // The whole build runs on a background thread, so the constructor returns before the
            // document exists. Any exception thrown in initialise is reported on that thread and is
            // not seen by the caller.
            System.Threading.Thread t = new System.Threading.Thread( ()=>
            {
                try
                {
                    initialise(pInvoiceID, pIsProForma, pIsDepositRequest, pRes, pContactID, pAccount, pTrans, pReses, pInvoiceType, pIsEmail, pUseGroupPax);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(null, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            } );
            // The thread is never joined. New threads are foreground by default, so the process
            // keeps running until the document build finishes.
            t.Start();
        }

        /// <summary>
        /// Builds the quick quote synchronously on the caller's thread. It returns without doing
        /// anything when pTrans is null, and pResers must hold at least one reservation because the
        /// first one becomes mRes.
        /// </summary>
        public FennolioWordInvoiceClass(List<SdhReservation> pResers, List<SdhTransaction> pTrans, bool pIsEmail)
        {
            if (pTrans == null) return;

            // The venue is needed later in doWordAppMerge to read ConvertCustomDocsPDF.
            mActiveVenue = SdlDB.DBServer.GetActiveVenue();

            BillAccount tempBill = new BillAccount();
            tempBill.AccountID = -1;
            tempBill.ContactID = -1;
            tempBill.DisplayText = "";

            // Gives each unsaved transaction (ID zero or below) its 1-based position as its ID.
            // For example, the entry at index 2 with ID 0 becomes ID 3, so every row passed to the
            // layout loader has a positive ID.
            for (int i=0; i<pTrans.Count; i++)
                if (pTrans[i].TransactionID <= 0)
                    pTrans[i].TransactionID = i + 1;

            mIsGuest = true;
            mIsEmail = pIsEmail;
            mRes = pResers[0];
            mReses = pResers;
            // Loads the contact with ID -1 rather than a chosen one. doWordAppMerge loads the same
            // ID again when it builds the quick quote email.
            mContact = SdlDB.DBServer.LoadContact(-1);

            // Conference installs use the conference layout and all others use the standard one.
            // Both produce the same row type for mTrans.
            if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
            {
                ConfTransactionLayout mConfTransDetails = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Reservation, mRes, pTrans, HTMLDocType.Invoice, true);
                mTrans = mConfTransDetails.Transactions;
            }
            else
            {
                SdhTransactionLayout mTransDetails = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Reservation, mRes, pTrans, HTMLDocType.Invoice, true);
                mTrans = mTransDetails.Transactions;
            }
            
            VariableClass wordClass = new VariableClass();
            // This constructor never sets mAccount or mInvoiceID, so the variables are built with
            // a null account and invoice ID 0.
            mWordArray = wordClass.LoadWordClassVariables(mRes, mAccount, mContact, mInvoiceID, mTrans, mReses);
            // The template name QuickQuote.doc is what doWordAppMerge checks to choose the blank
            // recipient and generic greeting.
            doWordAppMerge("QuickQuote.doc");
        }

        /// <summary>
        /// Runs on the constructor's thread. Each early return produces no document and shows no
        /// message, and any exception goes to that thread's message box.
        /// </summary>
        private void initialise(int pInvoiceID, bool pIsProForma, bool pIsDepositRequest, SdhReservation pRes, 
            int pContactID, SdlAccount pAccount, List<SdhTransaction> pTrans, List<SdhReservation> pReses,
            InvoiceTypeConsts pInvoiceType, bool pIsEmail, bool pUseGroupPax)
        {
            // Stops at once when the database connection is not active.
            if(!SdlDB.Active) return;
            
            // At least one of reservation or account is needed. An account document with no
            // reservation works on a blank one, as the desk passes for account invoices.
            if (pRes == null && pAccount == null)
                return;
            if (pRes == null)
                pRes = SdlDB.DBServer.LoadReservation();

            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
            // Without a contact nothing is built, even for account documents.
            mContact = SdlDB.DBServer.LoadContact(pContactID);
            if (mContact == null) return;

            mIsEmail = pIsEmail;

            // The bill target is the account when one is given, with ContactID -1. Otherwise it is
            // the contact, with AccountID -1. It is passed to the pro forma transaction lookup
            // below.
            BillAccount tempBill = new BillAccount();
            tempBill.AccountID = pAccount == null ? -1 : pAccount.accountID;
            tempBill.ContactID = pAccount == null ? pContactID : -1;
            tempBill.DisplayText = "";

            // custom app logic, could have been generated form the printing of pro formas from a custom form
            if (pInvoiceID <= 0)
                pTrans = SdlDB.DBServer.GetProFormaTransactions(pInvoiceID, pRes, pTrans, tempBill, SdlCache.ActiveUserID, pRes.DateArrival);

            // tempTrans is simply pTrans, and a null list stays null all the way to the layout
            // loaders and document classes.
            List<SdhTransaction> tempTrans = null;

            if (pTrans != null)
                    tempTrans = pTrans;

            if (tempTrans != null)
            {
                // Same renumbering as in the quick quote constructor: unsaved rows take their
                // 1-based list position as their ID.
                for (int i = 0; i < tempTrans.Count; i++)
                {
                    if(tempTrans[i].TransactionID <= 0) tempTrans[i].TransactionID = i+1;
                }
            }

            // Only three types clear mIsGuest. Guest and GroupGuest, and any other value, keep the
            // default true.
            switch (pInvoiceType)
            {
                case InvoiceTypeConsts.Account:
                    mIsGuest = false;
                    break;
                case InvoiceTypeConsts.Reservation:
                    mIsGuest = false;
                    break;
                case InvoiceTypeConsts.GroupResponsible:
                    mIsGuest = false;
                    break;
            }

            // The deposit flag takes priority over the pro forma flag, which takes priority over a
            // plain invoice. With both flags true, DepositFormat is used. A format value other
            // than 1 to 4 produces no document.
            int DocFormat = pIsDepositRequest ? mActiveVenue.DepositFormat : pIsProForma ? mActiveVenue.ProformaFormat : mActiveVenue.InvoiceFormat;

            switch (DocFormat)
            {
                // These fields are set only in the Word branch because only doWordAppMerge and its
                // helpers read them.
                case 1://Word Document
                    mInvoiceID = pInvoiceID;
                    mRes = pRes;
                    mReses = pReses;
                    mAccount = pAccount;
                    // for now just conferences vs standards - seems to be all that teams need
                    mReportProductID = mRes.IsConference ? SdlDB.DBServer.GetFirstVenueProductIDFromConference(mRes.ReservationID) : mRes.ProductID;

                    // The conference or standard layout is chosen the same way as in the quick
                    // quote constructor, but here it is built from the possibly renumbered
                    // tempTrans.
                    if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
                    {
                        ConfTransactionLayout mConfTransDetails = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Reservation, mRes, tempTrans, HTMLDocType.Invoice, true);
                        mTrans = mConfTransDetails.Transactions;
                    }
                    else
                    {
                        SdhTransactionLayout mTransDetails = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Reservation, mRes, tempTrans, HTMLDocType.Invoice, true);
                        mTrans = mTransDetails.Transactions;
                    }

                    VariableClass wordClass = new VariableClass();
                    // pRes is the same object as mRes here, so the variables and the bookmarks
                    // describe the same reservation.
                    mWordArray = wordClass.LoadWordClassVariables(pRes, pAccount, mContact, pInvoiceID, mTrans, mReses);
                    
                    // The template depends on the invoice type and the flags. The deposit flag
                    // only changes the template for Guest and Reservation. Any other invoice type
                    // opens no Word document.
                    switch (pInvoiceType)
                    {
                        case InvoiceTypeConsts.Guest:
                            if (pIsProForma)
                            {
                                if (pIsDepositRequest) doWordAppMerge("DepositProFormaGuest.doc");
                                else doWordAppMerge("ProFormaGuest.doc");
                            }
                            else
                            {
                                doWordAppMerge("InvoiceGuest.doc");
                            }
                            break;
                        case InvoiceTypeConsts.Reservation:
                            if (pIsProForma)
                            {
                                if (pIsDepositRequest) doWordAppMerge("DepositProFormaResponsible.doc");
                                else doWordAppMerge("ProFormaResponsible.doc");
                            }
                            else
                            {
                                 doWordAppMerge("InvoiceResponsible.doc");
                            }
                            break;
                        case InvoiceTypeConsts.Account:
                            if (pIsProForma)
                            {
                                doWordAppMerge("ProFormaAccount.doc");
                            }
                            else
                            {
                                doWordAppMerge("InvoiceAccount.doc");
                            }
                            break;
                        case InvoiceTypeConsts.GroupGuest:
                            if (pIsProForma)
                            {
                                doWordAppMerge("GroupGuestProforma.doc");
                            }
                            else
                            {
                                doWordAppMerge("GroupGuestInvoice.doc");
                            }
                            break;
                        case InvoiceTypeConsts.GroupResponsible:
                            if (pIsProForma)
                            {
                                doWordAppMerge("GroupResponsibleProforma.doc");
                            }
                            else
                            {
                                doWordAppMerge("GroupResponsibleInvoice.doc");
                            }
                            break;
                    }
                    break;
                case 4://PDF generated from HTML
                    // The starting ProForma value is always overwritten. Deposit request wins,
                    // then pro forma, then cash sale or invoice depending on IsCashSale.
                    HTMLDocType mDocType = HTMLDocType.ProForma;

                    if (pIsDepositRequest)
                        mDocType = HTMLDocType.DepositRequest;
                    else if (pIsProForma)
                        mDocType = HTMLDocType.ProForma;
                    else
                        mDocType = IsCashSale(pInvoiceID) ? HTMLDocType.CashSale : HTMLDocType.Invoice;
                    
                    // This format also receives pUseGroupPax and a fixed set of extra arguments.
                    // The created object is not kept by this class.
                    new FennolioPDFApplication(mDocType, pInvoiceID, pRes, pReses, tempTrans, mContact, pAccount,
                        pIsEmail, mIsGuest, pUseGroupPax, true, false, -1, "");
                    break;
                case 3://HTML document
                    // The document type is worked out the same way as in the HTML-to-PDF branch.
                    // The HTML class does not receive pUseGroupPax.
                    HTMLDocType mDocType1 = HTMLDocType.ProForma;

                    if (pIsDepositRequest)
                        mDocType1 = HTMLDocType.DepositRequest;
                    else if (pIsProForma)
                        mDocType1 = HTMLDocType.ProForma;
                    else
                        mDocType1 = IsCashSale(pInvoiceID) ? HTMLDocType.CashSale : HTMLDocType.Invoice;

                    new FennolioHTMLDocumentClass(mDocType1, pInvoiceID, pRes, pReses, tempTrans, mContact, pAccount,
                        pIsEmail, mIsGuest, true);
                    break;
                case 2://PDF
                    // The document type is again worked out as above, and the PDF is produced by
                    // FennolioVer6WordClass with empty trailing string arguments.
                    HTMLDocType mDocType2 = HTMLDocType.ProForma;

                    if (pIsDepositRequest)
                        mDocType2 = HTMLDocType.DepositRequest;
                    else if (pIsProForma)
                        mDocType2 = HTMLDocType.ProForma;
                    else
                        mDocType2 = IsCashSale(pInvoiceID) ? HTMLDocType.CashSale : HTMLDocType.Invoice;

                    new FennolioVer6WordClass(mDocType2, pInvoiceID, pRes, pReses, tempTrans, mContact, pAccount,
                        pIsEmail, mIsGuest, pUseGroupPax, true, "", "");
                    break;
                
            }
        }

        /// <summary>
        /// Counts rows in SdInvoices with this invoice ID and neither a reservation nor an account.
        /// Any match counts as a cash sale, so invoice 57 stored with both columns null returns
        /// true.
        /// </summary>
        private bool IsCashSale(int pInvoiceID)
        {
            return SdlDB.DBServer.CountRows("SdInvoices", "WHERE InvoiceID = " + pInvoiceID + " AND ReservationID IS NULL AND AccountID IS NULL") > 0;
        }

        /*Method to merge to Microsoft Word.*/
        private void doWordAppMerge(string docName)
        {
            // The steps run in order: check the template name, check the file exists, open a copy,
            // select it all, replace placeholders, fill bookmarks, then output. Any exception
            // closes Word and is rethrown wrapped.
            try
            {
                if (docName.Trim() == "")
                {
                    MessageBox.Show(null, SdlResources.getValue("strErrFileName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The report path is joined directly to the file name, so GetReportPath is
                // expected to end with a separator. A missing template shows a message and returns
                // instead of throwing.
                if (!System.IO.File.Exists(SdlCache.GetReportPath(mReportProductID) + docName)) 
                {
                    MessageBox.Show(null, string.Format(SdlResources.getValue("strCustFileNotLoc"), SdlCache.GetReportPath(mReportProductID), docName),"Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Keeps the current cursor so it can be restored once the merge completes.
                Cursor tmpCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                
                if (mWordApp == null)
                {
                    mWordApp = new Microsoft.Office.Interop.Word.Application();
                }

                // Word stays hidden while the placeholders are replaced. It is only made visible
                // in the branches that hand the document to the user.
                mWordApp.Visible = false;

                // path is the Temp copy of the .doc file. It becomes the email attachment unless
                // Save2PDF replaces it with the PDF path.
                string path = Open(docName);
                mOutput.Activate();
                // findAndReplaceSelection runs Find on mWordApp.Selection, so the whole document
                // has to be selected first.
                mWordApp.ActiveDocument.Select();

                FindAndReplaceAll();

                 BookmarkClass mbookmarkClass = new BookmarkClass();
                 // The loader returns the Word application, and that return value replaces the
                 // reference held here.
                 mWordApp = mbookmarkClass.LoadWordInvoiceBookMarks(mWordApp, mTrans, mReses);

                // By default the email goes to the loaded contact. A document that is not for a
                // guest goes to the reservation's payment contact when one is set.
                if (mIsEmail)
                {
                    SdlContact mEmailContact = mContact;
                    if (mIsGuest == false && mRes.PaymentContactID > 0)
                        mEmailContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);

                    // quick fix
                    if (docName == "QuickQuote.doc")
                    {
                        mEmailContact = SdlDB.DBServer.LoadContact(-1);
                        mEmailContact.EmailAddress = "";
                    }
                    else if (mEmailContact == null || mEmailContact.EmailAddress == null || mEmailContact.EmailAddress == "")
                    {
                        if (mActiveVenue.ConvertCustomDocsPDF)
                        {
                            string savedPath = "";
                            Save2PDF(out savedPath, true);
                        }
                        else
                        {
                            mWordApp.Visible = true;
                            mWordApp.Activate();
                        }
                    }
                    else if (mActiveVenue.ConvertCustomDocsPDF)
                        Save2PDF(out path, false);
                    else
                    {
                        // Saves the merged copy over the Temp .doc file, then closes Word so the
                        // file is no longer held open when the mail client attaches it.
                        mWordApp.ActiveDocument.Save();
                        mWordApp.ActiveDocument.Saved = true;
                        closeWord();
                        mWordApp = null;
                    }

                    if (mEmailContact != null)
                    {
                        // For an example contact the message reads "Dear <display name>,\n\nPlease
                        // review the attached file(s).", while a quick quote opens with "To whom
                        // it may concern,".
                        string mMessage = (docName == "QuickQuote.doc" ? "To whom it may concern" : "Dear " + SdlCache.DisplayName(mEmailContact)) + ",\n\nPlease review the attached file(s).";
                        string[] recipients = { mEmailContact.EmailAddress };
                        string[] attachments = { path };
                        SdlMapiEmail mapiObject = new SdlMapiEmail();
                        mapiObject.sendClient(mMessage, recipients, null, null, attachments);
                    }
                }
                else
                {
                    // When not emailing, the venue setting decides between converting to PDF and
                    // opening it in the default viewer, or showing the Word window.
                    if (mActiveVenue.ConvertCustomDocsPDF)
                    {
                        string savedPath = "";
                        Save2PDF(out savedPath, true);
                    }
                    else
                    {
                        mWordApp.Visible = true;
                        mWordApp.Activate();
                    }
                }

                // The reference is dropped even when Word was left open for the user, so the next
                // merge starts a separate instance.
                mWordApp = null;
                Cursor.Current = tmpCursor;
            }
            catch (Exception ex)
            {
                // Word is closed before rethrowing so no hidden instance is left running. The
                // original exception stays available as InnerException.
                closeWord();
                throw new Exception("Could not export to Microsoft Word", ex);
            }
        }


        /// <summary>
        /// Clears the reference when Word quits, so a later merge creates a new Word instance
        /// instead of using a closed one.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Does nothing when no Word instance is held. Otherwise it closes every open document and
        /// then quits Word.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                object mNothing = System.Type.Missing;
                mWordApp.Documents.Close(ref mNothing, ref mNothing, ref mNothing);
                ((Microsoft.Office.Interop.Word._Application) mWordApp).Quit(ref mNothing, ref mNothing, ref mNothing);
            }
        }

        /*Method to open a copy of the original file and save in the current reservation folder and set to open for viewing.*/
        private string Open(string strFileName)
        {
            object missing = Type.Missing;
            // The copy is named from the template name without its last four characters, the
            // reservation ID, and the day, month, year, hour, minute and second, with no zero
            // padding. For example, InvoiceGuest.doc for reservation 1234 becomes
            // Temp\InvoiceGuest_1234_<day>_..._<second>.doc. A name shorter than four characters
            // makes Substring throw.
            object mPathFile = SdlCache.GetReportPath(mReportProductID) + "Temp\\" + strFileName.Trim().Substring(0, (strFileName.Trim().Length - 4)) + "_";
            mPathFile = mPathFile + mRes.ReservationID.ToString() + "_";
            mPathFile = mPathFile + DateTime.Now.Day.ToString() + "_";
            mPathFile = mPathFile + DateTime.Now.Month.ToString() + "_";
            mPathFile = mPathFile + DateTime.Now.Year.ToString() + "_";
            mPathFile = mPathFile + DateTime.Now.Hour.ToString() + "_";
            mPathFile = mPathFile + DateTime.Now.Minute.ToString() + "_";
            mPathFile = mPathFile + DateTime.Now.Second.ToString();
            mPathFile = mPathFile + ".doc";

            // The Temp folder is created the first time it is needed.
            if (!Directory.Exists(SdlCache.GetReportPath(mReportProductID) + "Temp\\"))
            {
                Directory.CreateDirectory(SdlCache.GetReportPath(mReportProductID) + "Temp\\");
            }
            // A second merge of the same template and reservation within the same second deletes
            // the earlier copy before copying again.
            if (File.Exists(mPathFile.ToString()))
            {
                File.Delete(mPathFile.ToString());
            }
            //Set the file flags to be Normal
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath(mReportProductID) + strFileName);
            // File.Copy carries the file attributes over, which is why the template's read-only
            // flag is cleared first. findAndReplaceSelection returns early on a read-only
            // document.
            File.Copy(SdlCache.GetReportPath(mReportProductID) + strFileName, mPathFile.ToString());
            // The Version string chooses the Open overload: 9.0 uses Open2000, 10.0 uses Open2002,
            // 11.0 uses Open, and any other version uses OpenOld. Each one passes only the file
            // name and leaves the other arguments as Missing.
            if (mWordApp.Version == "9.0")
            {
                mOutput = mWordApp.Documents.Open2000(ref mPathFile, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref  missing, ref missing, ref missing, ref missing);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref mPathFile, ref missing, ref missing,  ref missing, ref missing,  
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref mPathFile, ref missing, ref missing,  ref missing,  ref missing,
                    ref missing,  ref missing, ref missing,  ref missing, ref missing, ref missing,  ref missing,
                    ref missing, ref missing, ref missing, ref missing);
            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(ref mPathFile, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing,  ref missing);
            }
            
            // Switching to print layout is best effort, and any failure is ignored so it never
            // stops the merge.
            try
            {
                mWordApp.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
            }
            catch { }
            
            return mPathFile.ToString();
        }

        /// <summary>
        /// Saves the active document as PDF next to the .doc file, opens it with the default
        /// program if asked, and reports success. Word is closed in every case, so the active
        /// document cannot be used after this call.
        /// </summary>
        private bool Save2PDF(out string pPath, bool pOpenfile)
        {
            bool retVal = false;
            try
            {

                object missing = System.Type.Missing;
                object mFileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;
                // The PDF name comes from replacing ".doc" in the full path, so
                // InvoiceGuest_1234_..._9.doc becomes InvoiceGuest_1234_..._9.pdf.
                object mFileName = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");

                pPath = mFileName.ToString();

                mWordApp.ActiveDocument.SaveAs(ref mFileName, ref  mFileFormat, ref missing, ref missing, ref missing, 
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing);

                if(pOpenfile) System.Diagnostics.Process.Start(pPath);
                retVal = true;
            }
            catch(Exception ex)
            {
                // On failure the caller gets an empty path and a false return value.
                pPath = "";
            }
            closeWord();
            return retVal;
        }

        private void FindAndReplaceAll()
        {
            // The body replacement runs before the header and footer step. Both work on the
            // document that Open opened.
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }

        // not used anymore
        private void FindAndReplaceImages()
        {
            // Goes through the merge variables and passes each Bitmap value, together with its
            // placeholder text, to InsertAPicture.
            for (int i = 0; i < mWordArray.Count; i++)
            {
                if (mWordArray[i].valueObject != null)
                {
                    if (mWordArray[i].valueObject.GetType() == typeof(Bitmap))
                    {
                        InsertAPicture(mWordArray[i].nameString, (Bitmap)mWordArray[i].valueObject);
                    }
                }
            }
        }

        // not used yet
        public void InsertAPicture(String pReplaceText, Bitmap pImage)
        {
            if (String.IsNullOrEmpty(pReplaceText) || pImage == null)
            {
                return;
            }
            pReplaceText.Replace("[", "").Replace("]", "");
            // The bitmap is written to one fixed file in the Temp folder, which each call deletes
            // and overwrites.
            string tempFileName = SdlCache.GetReportPath(mReportProductID) + "Temp\\tmpImage.bmp";
            if (File.Exists(tempFileName))
            {
                File.Delete(tempFileName);
            }
            using (var ms = new FileStream(tempFileName, FileMode.Create))
            {
                pImage.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            // The search range covers the whole document, from character 0 to the document's
            // character count.
            object start = 0, end = mOutput.Characters.Count;
            object missing = System.Type.Missing;
            Microsoft.Office.Interop.Word.Range tempRange = ((Microsoft.Office.Interop.Word._Document)mOutput).Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find find = tempRange.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;
            ExecuteFind(find, missing, missing);
            // Each match has its text cleared and the picture inserted at that range, then the
            // search runs again, until no further match is found.
            while (find.Found)
            {
                tempRange.Text = string.Empty;
                object linkToFile = false;
                object saveWithDocument = true;
                object range = tempRange;
                mWordApp.Selection.InlineShapes.AddPicture(tempFileName, ref linkToFile, ref saveWithDocument, ref range);
                ExecuteFind(find, missing, missing);
            }
        }

        private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, object wrapFind, object forwardFind)
        {
            object missing = System.Type.Missing;
            // Only the Forward (7th) and Wrap (8th) arguments are passed through. The other
            // arguments are Missing, so Find uses the Text and settings already set on it.
            return find.Execute(
              ref missing, 
              ref missing, 
              ref missing, 
              ref missing, 
              ref missing, 
              ref missing, 
              ref forwardFind,
              ref wrapFind, 
              ref missing, 
              ref missing, 
              ref missing, 
              ref missing, 
              ref missing,
              ref missing, 
              ref missing);
        }

        /// <summary>
        /// Replaces every placeholder in the selected document. Here nothingobj holds the text to
        /// find (the placeholder name) and findTextobj the text that replaces it. Entries with a
        /// null value are not searched for at all.
        /// </summary>
        private void findAndReplaceSelection()
        {
            bool RemainingInfo = false;
            string RemainingString = "";
            object nothingobj = "";
            object findTextobj = "";
            object mWrap = Microsoft.Office.Interop.Word.WdFindWrap.wdFindAsk;
            object mFalse = false;
            object mTrue = true;
            object ReplaceAll = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;

            // A read-only document is left untouched.
            if (mOutput.ReadOnly)
            {
                return;
            }

            if (mWordArray == null)
            {
                return;
            }

            for (int i = 0; i < mWordArray.Count; i++)
            {
                bool isImage = mWordArray[i].valueObject != null && mWordArray[i].valueObject.GetType() == typeof(Image);
                if (mWordArray[i].valueObject == null)
                {
                    findTextobj = "";
                }
                else
                {

                    if (isImage)
                      findTextobj = mWordArray[i].valueObject;
                    else
                       findTextobj = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();

                    nothingobj = mWordArray[i].nameString.Trim();
                    RemainingString = "";
                    // Word's replacement text is limited to 255 characters, so values over 200
                    // characters are split up. The first 197 characters are inserted followed by
                    // the marker "#|#", and each later pass replaces that marker with the next
                    // part.
                    RemainingInfo = !isImage && findTextobj.ToString().Length > 200;
                    if (RemainingInfo)
                    {
                        RemainingString = findTextobj.ToString().Substring(197, findTextobj.ToString().Length - 197);
                        findTextobj = findTextobj.ToString().Substring(0, 197) + "#|#";
                    }
                    // The arguments, in order, are: find the placeholder, not case sensitive,
                    // whole words only, no wildcards, sounds-like or word forms, search forward,
                    // wrap set to ask, no formatting, replace all. Later parts are only filled in
                    // if this first replacement found a match.
                    if (mWordApp.Selection.Find.Execute(ref nothingobj, ref mFalse, ref mTrue, ref mFalse, ref mFalse, ref mFalse, ref mTrue, ref mWrap, ref mFalse, ref findTextobj, ref ReplaceAll, ref mFalse, ref mFalse, ref mFalse, ref mFalse) == true && RemainingInfo)
                    {
                        nothingobj = "#|#";
                        // For a 450-character value, the first pass puts 197 characters and the
                        // marker. The 253 characters left are more than 200, so 197 more go in
                        // with a new marker. The last 56 characters then replace the marker with
                        // no new marker after them.
                        while (RemainingString.Length > 0)
                        {
                            if (RemainingString.Length > 200)
                            {
                                findTextobj = RemainingString.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref nothingobj, ref mFalse, ref mTrue, ref mFalse, ref mFalse, ref mFalse, ref mTrue,
                                    ref mWrap, ref mFalse, ref findTextobj, ref ReplaceAll, ref mFalse, ref mFalse, ref mFalse, ref mFalse);
                                RemainingString = RemainingString.Substring(197, RemainingString.Length - 197);
                            }
                            else
                            {
                                findTextobj = RemainingString.ToString();
                                mWordApp.Selection.Find.Execute(ref nothingobj, ref mFalse, ref mTrue, ref mFalse, ref mFalse, ref mFalse, ref mTrue,
                                    ref mWrap, ref mFalse, ref findTextobj, ref ReplaceAll, ref mFalse, ref mFalse, ref mFalse, ref mFalse);
                                RemainingString = "";
                            }
                        }
                    }
                   
                }
            }
            // Once all replacements are done, the selection is collapsed and moved to the start of
            // the main text.
            object howFar = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object mMove = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            mWordApp.Selection.HomeKey(ref howFar, ref mMove);
        }

        private void findAndReplaceHeaderFooter()
        {
            return;
        }

    }
// end class
}
// end namespace
