/*
 * Builds a customer document from a Word template through Word interop, fills it with reservation
 * and transaction data, and then saves it as PDF, emails it, or shows it in Word. The constructor
 * does all the work in order: it picks the contact, loads the transaction layout, chooses the
 * template by document type, and copies and opens it with Open. It then loads the merge variables
 * and runs the text, image and bookmark passes, bolds the headings, and may protect the document
 * before the output step. The Word instance, the opened document, the merge list and the report
 * product ID are shared fields that the helper methods read. The find helpers rely on the document
 * already being open in mWordApp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Diagnostics;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;

namespace DorraVan
{
    /// <summary>
    /// Holds the Word session and the data for one generated document; every step runs from the
    /// constructor, so an instance is used once.
    /// </summary>
    public class FennolioVer6WordClass
    {
        private SdlVenueInfo mActiveVenue;
        private bool mIsGuest;
        private string mDocName = "";
        /// <summary>
        /// The temporary copy of the template opened by Open; the find, bold and picture methods
        /// search its whole range.
        /// </summary>
        private Document mOutput;
        /// <summary>
        /// Set to null once output is handed off, so the instance keeps no hold on a Word window
        /// left open for the user.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application mWordApp;
        /// <summary>
        /// Placeholder name and value pairs; string values replace text and Bitmap values become
        /// pictures.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        private int mInvoiceID;
        private List<SdhTransaction.sTransDispInfo> mTrans;
        private SdhReservation mRes;
        private List<SdhReservation> mReses;
        /// <summary>
        /// Stays -1 until the constructor sets it; it selects the report folder that holds the
        /// template and the Temp folder.
        /// </summary>
        private int mReportProductID = -1;
        private HTMLDocType mHTMLDocType;
        private bool mUseGroupPax = true;
        private string mRoomName = "";
        private string mPosTableName = "";

        /// <summary>
        /// Runs the whole export, so an exception thrown here means no document was produced and
        /// Word has been closed.
        /// </summary>
        public FennolioVer6WordClass(HTMLDocType pHTMLDocType, int pInvoiceID, SdhReservation pRes, List<SdhReservation> pReses, List<SdhTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest,
            bool pUseGroupPax, bool pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
            // With no active database the constructor returns before any field is set and nothing
            // is exported.
            if (!SdlDB.Active)
                return;

            try
            {
                mActiveVenue = SdlDB.DBServer.GetActiveVenue();

                // Casual link documents load their reservation from the server and ignore pRes;
                // all later steps use mRes.
                if (pHTMLDocType == HTMLDocType.ProformaCasualLink || pHTMLDocType == HTMLDocType.InvoiceCasualLink)
                    mRes = SdlDB.DBServer.LoadReservation();
                else
                    mRes = pRes;

                if (pAccount != null && pAccount.accountID > 0)
                {
                    if (pContact == null)
                        pContact = SdlDB.DBServer.LoadContact(-1);

                    // The order matters because one account can match more than one role. If the
                    // account is both OtherAccID and AgentID and PaymentContactID > 0, the payment
                    // contact wins. Otherwise OtherAccID gives the booked-by contact, AgentID
                    // gives the payment contact, and any other account gives its default contact.
                    if (mRes.OtherAccID == pAccount.accountID && mRes.OtherAccID == mRes.AgentID && mRes.PaymentContactID > 0)
                        pContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                    else if (mRes.OtherAccID == pAccount.accountID)
                        pContact = SdlDB.DBServer.LoadContact(mRes.BookedByContactID);
                    else if (mRes.AgentID == pAccount.accountID)
                        pContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                    else
                        pContact = SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
                }

                mReses = pReses;

                mIsGuest = pIsGuest;
                mInvoiceID = pInvoiceID;
                mHTMLDocType = pHTMLDocType;
                mUseGroupPax = pUseGroupPax;
                mRoomName = pRoomName;

                // Conference reservations use their first venue product, so the template comes
                // from that product's report folder.
                if (mRes.IsConference)
                    mReportProductID = SdlDB.DBServer.GetFirstVenueProductIDFromConference(mRes.ReservationID);
                else
                    mReportProductID = mRes.ProductID;

                // The Conference app has its own layout. Otherwise newLevyDisplay chooses between
                // the PDF layout and the standard layout; all three give the rows used for merging
                // and bookmarks.
                if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
                {
                    ConfTransactionLayout objLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.ShowZeroValueLines, mRes, pTrans, pHTMLDocType, pDoSort);
                    mTrans = objLayout.Transactions;
                }
                else
                    if (newLevyDisplay() == true)
                {
                    SdhTransactionLayout objLayout = SdlDB.DBServer.LoadTransactionLayoutForPDF(TransactionViewConsts.ShowZeroValueLines, mRes, pTrans, pHTMLDocType, pDoSort);
                    mTrans = objLayout.Transactions;
                }
                else
                {
                    SdhTransactionLayout objLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.ShowZeroValueLines, mRes, pTrans, pHTMLDocType, pDoSort);
                    mTrans = objLayout.Transactions;
                }


                mPosTableName = pPosTableName;


                // Check for wordTemplates
                mDocName = "Template1.doc";
                // Template settings 1 to 6 map to TemplateN.doc, and any other value keeps
                // Template1.doc; each test calls getWordTemplate again and gets the same value.
                if (getWordTemplate() == 1)
                    mDocName = "Template1.doc";
                else if (getWordTemplate() == 2)
                    mDocName = "Template2.doc";
                else if (getWordTemplate() == 3)
                    mDocName = "Template3.doc";
                else if (getWordTemplate() == 4)
                    mDocName = "Template4.doc";
                else if (getWordTemplate() == 5)
                    mDocName = "Template5.doc";
                else if (getWordTemplate() == 6)
                    mDocName = "Template6.doc";

                // A missing template shows a warning and stops before the cursor changes or Word
                // starts, so nothing needs undoing.
                if (!File.Exists(SdlCache.GetReportPath(mReportProductID) + mDocName))
                {
                    MessageBox.Show(null, string.Format(SdlResources.getValue("strCustFileNotLoc2"), SdlCache.GetReportPath(mReportProductID), mDocName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return;
                }

                Cursor Old = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                // A field is still null inside the constructor, so each export starts a new Word
                // instance.
                if (mWordApp == null)
                    mWordApp = new Microsoft.Office.Interop.Word.Application();

                // Word stays hidden while the document is filled, and only the show-in-Word
                // branches make it visible.
                mWordApp.Visible = false;

                // The path returned is the temporary copy, and it is the email attachment when no
                // PDF is made.
                string docPath = Open(pContact);
                mOutput.Activate();
                // Selecting the whole document lets the Selection-based replace in
                // findAndReplaceSelection cover the full body.
                mWordApp.ActiveDocument.Select();

                BookmarkClass bookmarkClass = new BookmarkClass();

                VariableClass objVariableClass = new VariableClass();
                mWordArray = objVariableClass.LoadVer6WordVariables(pContact, pAccount, mRes, mInvoiceID, mReses, mTrans, mHTMLDocType, mPosTableName, mRoomName, mUseGroupPax);

                // Text placeholders are replaced before the bookmark pass, so bookmark content is
                // not searched for placeholders.
                FindAndReplaceAll();

                // The contact passed to the bookmark loader falls back from the chosen contact to
                // the ContactID of the pRes argument, and then to -1.
                int contactNo = -1;

                if (pContact != null && pContact.ContactID > 0)
                    contactNo = pContact.ContactID;
                else if (pRes != null && pRes.ContactID > 0)
                    contactNo = pRes.ContactID;

                // The bookmark loader returns the Word application, and later steps use the
                // returned instance.
                mWordApp = bookmarkClass.LoadVer6WordBookMarks(mWordApp, mTrans, mDocName, mReportProductID, mRes, mHTMLDocType, pAccount == null ? -1 : pAccount.accountID, contactNo);

                FindAndBold("Banking Details");
                FindAndBold("Cancellation Policy");
                FindAndBold("Package Details");

                object oWdStory = WdUnits.wdStory;
                object oWdMove = WdMovementType.wdMove;
                // Moves the cursor to the start so the document does not open scrolled to the last
                // match.
                mWordApp.Selection.HomeKey(ref oWdStory, ref oWdMove);
                      
                // Only deposit, proforma and invoice types can be locked read-only, with the
                // password from getSuperPassword, and only when the venue asks for it. A failed
                // protect is ignored and the export goes on unprotected.
                if (pHTMLDocType == HTMLDocType.InvoiceDeposit || pHTMLDocType == HTMLDocType.ProformaCasualLink || pHTMLDocType == HTMLDocType.InvoiceCasualLink || pHTMLDocType == HTMLDocType.Invoice || pHTMLDocType == HTMLDocType.Proforma)
                {
                    if (mActiveVenue.ProtectInvoices)
                    {
                        try
                        {
                            object missing = Type.Missing;
                            object tmp = SdlDB.getSuperPassword();
                            ((Microsoft.Office.Interop.Word._Document)mWordApp.ActiveDocument).Protect(Microsoft.Office.Interop.Word.WdProtectionType.wdAllowOnlyReading, ref missing, ref tmp, ref missing, ref missing);
                        }
                        catch
                        {
                        }
                    }
                }

                // An email with no contact address falls back to local output: the PDF opens, or
                // Word is shown.
                if (pIsEmail)
                {
                    if (pContact == null || pContact.EmailAddress == null || pContact.EmailAddress == "")
                    {
                        if (mActiveVenue.ConvertCustomDocsPDF)
                        {
                            string tmpPath = "";
                            Save2PDF(out tmpPath, true);
                        }
                        else
                        {
                            mWordApp.Visible = true;
                            mWordApp.Activate();
                        }
                    }
                    else
                    {
                        // With PDF conversion docPath becomes the PDF path; otherwise the .doc is
                        // saved and Word is closed before the file is attached.
                        if (mActiveVenue.ConvertCustomDocsPDF)
                            Save2PDF(out docPath, false);
                        else
                        {
                            mWordApp.ActiveDocument.Save();
                            mWordApp.ActiveDocument.Saved = true;
                            closeWord();
                            mWordApp = null;
                        }

                        // The greeting uses the contact's display name, and the only attachment is
                        // the one file at docPath.
                        string message = "Dear " + SdlCache.DisplayName(pContact) + ",\n\nPlease review the attached file(s).";
                        string[] recipients = { pContact.EmailAddress };
                        string[] attachments = { docPath };
                        SdlMapiEmail objSdlMapiEmail = new SdlMapiEmail();

                        if (!objSdlMapiEmail.sendClient(message, recipients, null, null, attachments))
                        {
                        }
                    }
                }
                else
                {
                    // Local output either opens the PDF in its default program, since Save2PDF
                    // closes Word, or leaves Word visible for editing.
                    if (mActiveVenue.ConvertCustomDocsPDF)
                    {
                        string tmpPath = "";
                        Save2PDF(out tmpPath, true);
                    }
                    else
                    {
                        if (mDocName == "Template6.doc")
                            mWordApp.ActiveWindow.View.Type = WdViewType.wdPrintView;

                        // Saving writes the filled content to the temporary copy, never to the
                        // template.
                        if (mWordApp.ActiveDocument.Saved == false)
                            mWordApp.ActiveDocument.Save();

                        mWordApp.Visible = true;
                        mWordApp.Activate();
                    }
                }

                mWordApp = null;
                Cursor.Current = Old;
            }
            catch (System.Exception exc)
            {
                // Word is closed before the error is rethrown, and the original exception is kept
                // as the inner exception.
                closeWord();
                throw new System.Exception("Could not export to Microsoft Word", exc);
            }
        }

        /// <summary>
        /// Returns true when the document type's format setting is 4, or when the format is 2 and
        /// that type's Word template setting is 4. Email is always true, and types with no case
        /// return false. For example, a Proforma with ProformaFormat 2 and WordProformaTemplate 4
        /// returns true.
        /// </summary>
        private bool newLevyDisplay()
        {
            switch (mHTMLDocType)
            {
                // Deposits check the deposit Word template.
                case HTMLDocType.InvoiceDeposit:
                    if (mActiveVenue.DepositFormat == 4)
                        return true;
                    else if (mActiveVenue.DepositFormat == 2 && mActiveVenue.WordDepositTemplate == 4)
                        return true;
                    break;

                case HTMLDocType.Proforma:
                case HTMLDocType.ProformaCasualLink:
                    if (mActiveVenue.ProformaFormat == 4)
                        return true;
                    else if (mActiveVenue.ProformaFormat == 2 && mActiveVenue.WordProformaTemplate == 4)
                        return true;
                    break;

                case HTMLDocType.Email:
                    return true;

                case HTMLDocType.Quotation:
                    if (mActiveVenue.QuotationFormat == 4)
                        return true;
                    else if (mActiveVenue.QuotationFormat == 2 && mActiveVenue.WordQuotationTemplate == 4)
                        return true;
                    break;

                case HTMLDocType.Invoice:
                case HTMLDocType.InvoiceCasualLink:
                    if (mActiveVenue.InvoiceFormat == 4)
                        return true;
                    else if (mActiveVenue.InvoiceFormat == 2 && mActiveVenue.WordInvoiceTemplate == 4)
                        return true;
                    break;

                case HTMLDocType.Waitlist:
                    if (mActiveVenue.WaitlistFormat == 4)
                        return true;
                    else if (mActiveVenue.WaitlistFormat == 2 && mActiveVenue.WordWaitlistTemplate == 4)
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Runs after the text pass, which skips Bitmap entries, so their placeholder text is still
        /// in the document here.
        /// </summary>
        private void FindAndReplaceImages()
        {
            for (int i = 0; i <= mWordArray.Count - 1; i++)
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

        #region Private methods

        /// <summary>
        /// Starts from the invoice template, so types not listed, such as DebtorInvoice, use it;
        /// Email shares the quotation template.
        /// </summary>
        private int getWordTemplate()
        {
            int templateid = mActiveVenue.WordInvoiceTemplate;

            if (mHTMLDocType == HTMLDocType.ProformaCasualLink || mHTMLDocType == HTMLDocType.Proforma)
                templateid = mActiveVenue.WordProformaTemplate;
            else if (mHTMLDocType == HTMLDocType.InvoiceCasualLink || mHTMLDocType == HTMLDocType.Invoice)
                templateid = mActiveVenue.WordInvoiceTemplate;
            else if (mHTMLDocType == HTMLDocType.InvoiceDeposit)
                templateid = mActiveVenue.WordDepositTemplate;
            else if (mHTMLDocType == HTMLDocType.Quotation || mHTMLDocType == HTMLDocType.Email)
                templateid = mActiveVenue.WordQuotationTemplate;
            else if (mHTMLDocType == HTMLDocType.Waitlist)
                templateid = mActiveVenue.WordWaitlistTemplate;

            return templateid;
        }

        /// <summary>
        /// Copies the template into the Temp folder under a new name and opens the copy, so the
        /// template itself is never edited. The name is the template name without its last four
        /// characters, then _reservationID_day_month_year_hour_minute_second.doc, with no zero
        /// padding.
        /// </summary>
        private string Open(SdlContact pContact)
        {
            object missing = Type.Missing;

            object fileName = SdlCache.GetReportPath(mReportProductID) + "Temp\\" + mDocName.Substring(0, mDocName.Trim().Length - 4) + "_";
            fileName += mRes.ReservationID.ToString() + "_";
            fileName += System.DateTime.Now.Day.ToString() + "_";
            fileName += System.DateTime.Now.Month.ToString() + "_";
            fileName += System.DateTime.Now.Year.ToString() + "_";
            fileName += System.DateTime.Now.Hour.ToString() + "_";
            fileName += System.DateTime.Now.Minute.ToString() + "_";
            fileName += System.DateTime.Now.Second.ToString();
            fileName += ".doc";

            if (!Directory.Exists(SdlCache.GetReportPath(mReportProductID) + "Temp\\"))
                Directory.CreateDirectory(SdlCache.GetReportPath(mReportProductID) + "Temp\\");

            // With no contact the template prefix and its underscore are removed, so the name
            // starts with the reservation ID. With a contact, TemplateN becomes "account_contact",
            // or just the contact when there is no account.
            if (pContact == null)
            {
                fileName = fileName.ToString().Replace("Template1_", "");
                fileName = fileName.ToString().Replace("Template2_", "");
                fileName = fileName.ToString().Replace("Template3_", "");
            }
            else
            {
                String accName = "";

                if (pContact.accountID > 0)
                    accName = SdlDB.DBServer.GetAccountName(pContact.accountID) + "_";

                String conName = accName + SdlCache.DisplayName(pContact);
                // Path separators become "&" and other characters Windows forbids in file names
                // are removed; for example "A/B: C" becomes "A&B C".
                conName = conName.Replace("\\", "&");
                conName = conName.Replace("/", "&");
                conName = conName.Replace(":", ""); 
                conName = conName.Replace("*", ""); 
                conName = conName.Replace("?", ""); 
                conName = conName.Replace("\"", ""); 
                conName = conName.Replace("<", ""); 
                conName = conName.Replace(">", ""); 
                conName = conName.Replace("|", ""); 
                
                fileName = fileName.ToString().Replace("Template1", conName);
                fileName = fileName.ToString().Replace("Template2", conName);
                fileName = fileName.ToString().Replace("Template3", conName);
                fileName = fileName.ToString().Replace("Template4", conName);
                fileName = fileName.ToString().Replace("Template5", conName);
                fileName = fileName.ToString().Replace("Template6", conName);
            }

            // A second export of the same reservation within the same second gets the same name,
            // so the old copy is deleted first.
            if (File.Exists(fileName.ToString()))
                File.Delete(fileName.ToString());

            // The template's read-only flag is cleared before the copy.
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath(mReportProductID) + mDocName);
            File.Copy(SdlCache.GetReportPath(mReportProductID) + mDocName, fileName.ToString());

            // The Open overload is chosen from the exact Word version string, and any version not
            // listed uses OpenOld.
            if (mWordApp.Version == "9.0")
                mOutput = mWordApp.Documents.Open2000(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            else if (mWordApp.Version == "10.0")
                mOutput = mWordApp.Documents.Open2002(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            else if (mWordApp.Version == "11.0")
                mOutput = mWordApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            else
                mOutput = mWordApp.Documents.OpenOld(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

            try
            {
                // Print view is only a display preference, so a failure to set it is ignored.
                mWordApp.ActiveWindow.View.Type = WdViewType.wdPrintView;
            }
            catch
            {
            }

            return fileName.ToString();
        }

        /// <summary>
        /// Writes the active document as a PDF beside it, swapping ".doc" for ".pdf" in its full
        /// name. It returns false with an empty path on failure, and closes Word in every case, so
        /// no Word calls can follow it.
        /// </summary>
        private bool Save2PDF(out string pPath, bool pOpenfile)
        {
            bool savePdf = false;

            try
            {
                object missing = Type.Missing;
                object wdFormat = WdSaveFormat.wdFormatPDF;
                object path = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                pPath = path.ToString();

                ((Microsoft.Office.Interop.Word._Document)mWordApp.ActiveDocument).SaveAs(ref path, ref wdFormat, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                if (pOpenfile == true)
                    Process.Start(pPath);

                savePdf = true;
            }
            catch
            {
                pPath = "";
            }

            closeWord();

            return savePdf;
        }

        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Closes all open documents and quits Word. Errors are swallowed so cleanup cannot hide
        /// the exception already being handled.
        /// </summary>
        private void closeWord()
        {
            try
            {
                if (mWordApp != null)
                {
                    object missing = Type.Missing;
                    mWordApp.Documents.Close(ref missing, ref missing, ref missing);
                    mWordApp.Quit(ref missing, ref missing, ref missing);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The order matters: text replacement must run before the image pass, because text entries
        /// never match Bitmap entries.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
            FindAndReplaceImages();
        }

        /// <summary>
        /// Replaces each placeholder across the whole document with its value in one replace-all,
        /// matching whole words without case. Entries with a null value are never searched, so
        /// their placeholders stay.
        /// </summary>
        private void findAndReplaceSelection()
        {
            bool valueAtMax = false;
            string tmpStr = "";
            object findText = "";
            object replaceText = "";
            object wrap = 2;
            object falseValue = false;
            object trueValue = true;
            object replaceAll = 2;

            // A read-only document cannot be changed, so the pass is skipped.
            if (mOutput.ReadOnly)
                return;

            if (mWordArray == null)
                return;

            for (int i = 0; i <= mWordArray.Count - 1; i++)
            {
                if (mWordArray[i].valueObject != null)
                {
                    if (mWordArray[i].valueObject.GetType() == typeof(Bitmap))
                        continue;
                }

                if (mWordArray[i].valueObject == null)
                    replaceText = "";
                else
                {
                    // Line feeds become carriage returns because Word uses carriage returns as
                    // paragraph marks.
                    replaceText = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();

                    findText = mWordArray[i].nameString.Trim();

                    tmpStr = "";
                    // Values over 200 characters are inserted in parts. The first 197 characters
                    // go in with a "#|#" marker, and each later pass replaces the marker with the
                    // next 197 characters plus a new marker. The last part replaces the marker
                    // once the rest is 200 characters or fewer. For 450 characters the parts are
                    // 197, 197 and 56.
                    valueAtMax = replaceText.ToString().Length > 200;

                    if (valueAtMax)
                    {
                        tmpStr = replaceText.ToString().Substring(197, replaceText.ToString().Length - 197);
                        replaceText = replaceText.ToString().Substring(0, 197) + "#|#";
                    }

                    if (mWordApp.Selection.Find.Execute(ref findText, ref falseValue, ref trueValue, ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue, ref replaceText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue, ref falseValue))
                    {
                        // Continuation passes run only if the first replace found the placeholder;
                        // otherwise the rest of the value is dropped.
                        if (valueAtMax)
                        {
                            findText = "#|#";
                            while (tmpStr.Length > 0)
                            {
                                if (tmpStr.Length > 200)
                                {
                                    replaceText = tmpStr.ToString().Substring(0, 197) + "#|#";
                                    mWordApp.Selection.Find.Execute(ref findText, ref falseValue, ref trueValue, ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue, ref replaceText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue, ref falseValue);
                                    tmpStr = tmpStr.Substring(197, tmpStr.Length - 197);
                                }
                                else
                                {
                                    replaceText = tmpStr.ToString();
                                    mWordApp.Selection.Find.Execute(ref findText, ref falseValue, ref trueValue, ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue, ref replaceText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue, ref falseValue);
                                    tmpStr = "";
                                }
                            }
                        }
                    }
                }
            }

            object oWdStory = WdUnits.wdStory;
            object oWdMove = WdMovementType.wdMove;
            // Returns the cursor to the start so later steps begin from a known position.
            mWordApp.Selection.HomeKey(ref oWdStory, ref oWdMove);
        }

        private void findAndReplaceHeaderFooter()
        {
         
        }

        /// <summary>
        /// Replaces each match of pReplaceText in the document with the bitmap as an inline
        /// picture.
        /// </summary>
        public void InsertAPicture(string pReplaceText, Bitmap pImage)
        {
            if (string.IsNullOrEmpty(pReplaceText) || pImage == null)
                return;

            pReplaceText.Replace("[", "").Replace("]", "");
            // Every picture shares one temporary file path. Each call overwrites it, and the
            // picture is embedded in the document from that file.
            string tmpFileName = SdlCache.GetReportPath(mReportProductID) + "Temp\\tmpImage.bmp";

            if (File.Exists(tmpFileName))
                File.Delete(tmpFileName);

            using (FileStream fs = new FileStream(tmpFileName, FileMode.Create))
            {
                pImage.Save(fs, ImageFormat.Bmp);
            }

            object start = 0;
            // The search range covers the whole document, from character 0 to the current
            // character count.
            object end = mOutput.Characters.Count;

            object missing = Type.Missing;

            Microsoft.Office.Interop.Word.Range range = mOutput.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find find = range.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;

            ExecuteFind(find, missing, missing);

            // After each hit, Find narrows range to the matched text. Clearing it and anchoring
            // the picture there puts the picture where the placeholder was, and the next Execute
            // continues after it.
            while (find.Found)
            {
                range.Text = string.Empty;
                object linkToFile = false;
                // This combination embeds the temporary bitmap in the document instead of linking
                // to it.
                object saveWithDocument = true;
                object anchor = range;
                mWordApp.Selection.InlineShapes.AddPicture(tmpFileName, ref linkToFile, ref saveWithDocument, ref anchor);
                ExecuteFind(find, missing, missing);
            }
        }

        /// <summary>
        /// Makes every exact match of findValue in the document bold, using the same
        /// range-narrowing search loop as InsertAPicture.
        /// </summary>
        private void FindAndBold(string findValue)
        {
            object start = 0;
            object end = mOutput.Characters.Count;

            object missing = Type.Missing;

            Microsoft.Office.Interop.Word.Range range = mOutput.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find find = range.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = findValue;

            ExecuteFind(find, missing, missing);

            while (find.Found)
            {
                range.Font.Bold = 600;
                ExecuteFind(find, missing, missing);
            }
        }

        /// <summary>
        /// Passes only forward and wrap; every other argument is Type.Missing, so the text and
        /// options already set on find apply. Callers loop on find.Found rather than on the return
        /// value.
        /// </summary>
        private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, object wrapFind, object forwardFind)
        {
            object missing = Type.Missing;

            object forward = forwardFind;
            object wrap = wrapFind;
            return find.Execute(ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref forward, ref wrap, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Formats with the venue currency symbol first, thousands separators and two decimals;
        /// with "$", 1234.5 gives "$1,234.50".
        /// </summary>
        private string getAmountString(decimal pAmount)
        {
            return pAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "#,##0.00");
        }

        /// <summary>
        /// True when the venue enables banking details for this document type. ProformaCasualLink
        /// is enabled by either ProFormaBanking or CasualProformaBanking.
        /// </summary>
        private bool mayShowBankingDetails()
        {
            if ((mHTMLDocType == HTMLDocType.InvoiceDeposit && mActiveVenue.DepositBanking) ||
                (mHTMLDocType == HTMLDocType.Proforma && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == HTMLDocType.ProformaCasualLink && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationBanking) ||
                (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceBanking) ||
                (mHTMLDocType == HTMLDocType.InvoiceCasualLink && mActiveVenue.CasualInvoiceBanking) ||
                (mHTMLDocType == HTMLDocType.ProformaCasualLink && mActiveVenue.CasualProformaBanking) ||
                (mHTMLDocType == HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaBanking) ||
                (mHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking) ||
                (mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the venue enables the cancellation policy for this document type;
        /// ProformaCasualLink passes if either of its two flags is set.
        /// </summary>
        private bool mayShowCancellationPolicy()
        {
            if ((mHTMLDocType == HTMLDocType.InvoiceDeposit && mActiveVenue.DepositCancel) ||
                (mHTMLDocType == HTMLDocType.Proforma && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == HTMLDocType.ProformaCasualLink && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationCancel) ||
                (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceCancel) ||
                (mHTMLDocType == HTMLDocType.InvoiceCasualLink && mActiveVenue.CasualInvoiceCancel) ||
                (mHTMLDocType == HTMLDocType.ProformaCasualLink && mActiveVenue.CasualProformaCancel) ||
                (mHTMLDocType == HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaCancel) ||
                (mHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel) ||
                (mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the venue enables package details for this document type; ProformaCasualLink
        /// passes if either of its two flags is set.
        /// </summary>
        private bool mayShowPackageDetails()
        {
            if ((mHTMLDocType == HTMLDocType.InvoiceDeposit && mActiveVenue.DepositPackage) ||
                (mHTMLDocType == HTMLDocType.Proforma && mActiveVenue.ProFormaPackage) ||
                (mHTMLDocType == HTMLDocType.ProformaCasualLink && mActiveVenue.ProFormaPackage) ||
                (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationPackage) ||
                (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoicePackage) ||
                (mHTMLDocType == HTMLDocType.InvoiceCasualLink && mActiveVenue.CasualInvoicePackage) ||
                (mHTMLDocType == HTMLDocType.ProformaCasualLink && mActiveVenue.CasualProformaPackage) ||
                (mHTMLDocType == HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaPackage) ||
                (mHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoicePackage) ||
                (mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistPackage))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds lines of guest and stay details separated by "\n", with no newline after the last
        /// line. It returns an empty string if the reservation or its main contact is missing.
        /// </summary>
        private string getResInfo(SdhReservation pRes)
        {
            if (pRes == null)
                return "";

            SdlContact objContact = SdlCache.GetReservationMainContact(pRes);

            if (objContact == null)
                return "";

            string tmpStr = "";

            // The two labelled lines appear only when the venue has set their labels, and each
            // line starts with the label.
            if (!string.IsNullOrEmpty(mActiveVenue.ReservationText2))
                tmpStr += mActiveVenue.ReservationText2 + ": " + pRes.UserText1 + "\n";
            if (!string.IsNullOrEmpty(mActiveVenue.ReservationText3))
                tmpStr += mActiveVenue.ReservationText3 + ": " + SdlCache.GetReservationText3Name(pRes.ReservationText3ID) + "\n";
            if (!objContact.AddressPostalCntry.ToUpper().Contains("UNSPECIFIED")) // Check for unspecified becu's of on online enquiries
                tmpStr += "Nationality: " + SdlCache.CountryGet(objContact.CountryID).Name + "\n";
            if (objContact.birthDateKnown == true)
                tmpStr += "Date of Birth: " + objContact.Birthdate.ToString("dd MMMM yyyy") + "\n";

            // Nights counts whole days between arrival and departure, so arrival on the 10th and
            // departure on the 13th gives 3.
            tmpStr += "Accommodation: " + SdlCache.GetProductDescription(pRes.ProductID) + "\nArrival Date: " + pRes.DateArrival.ToString("dddd dd MMMM yyyy") + "\nDeparture Date: " + pRes.DateDeparture.ToString("dddd dd MMMM yyyy") + "\nNights: " + (pRes.DateDeparture - pRes.DateArrival).Days.ToString();

            return tmpStr;
        }

        #endregion
    }
}
