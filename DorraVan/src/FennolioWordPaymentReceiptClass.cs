/*
 * Fills a Word payment-receipt template with values for one transaction, then prints it, shows it,
 * or saves and emails it. The constructor hands off to doWordAppMerge, which checks for the
 * template, starts a hidden Word instance and calls Open. Open copies the template into a Temp
 * folder and sets mOutput. The merge variables are then loaded and FindAndReplaceAll substitutes
 * the placeholders through Word's selection. The fields carry the Word instance, the open
 * document, the contact and the variable list between these steps. Any exception closes Word and
 * is rethrown wrapped, with the original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace DorraVan
{
    public class FennolioWordPaymentReceiptClass 
    {
        /// <summary>
        /// The merged temporary copy opened by Open; InsertAPicture and findAndReplaceSelection
        /// read it, so Open must run first.
        /// </summary>
        Microsoft.Office.Interop.Word.Document mOutput;
        /// <summary>
        /// Created on first use in doWordAppMerge and set to null once this class has finished with
        /// the instance, so a later closeWord does not touch it again.
        /// </summary>
        Microsoft.Office.Interop.Word.Application mWordApp = null;
        BelraBex.SdlContact mContact;
        BelraBex.SdhTransaction mTran;
        bool mEmail;
        /// <summary>
        /// Pairs of placeholder text (nameString) and replacement value (valueObject);
        /// doWordAppMerge replaces this initial empty list with the loaded variables.
        /// </summary>
        List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        
        /// <summary>
        /// All the work happens during construction; when JalvaVel.SdlDB.Active is false nothing is
        /// done, and merge failures surface as exceptions from the constructor.
        /// </summary>
        public FennolioWordPaymentReceiptClass(BelraBex.SdhTransaction pTran, bool pShowWord, bool pEmail, BelraBex.SdlContact pContact)
        {
            if (!JalvaVel.SdlDB.Active)
                return;

            doWordAppMerge(pTran, pShowWord, pEmail, pContact);
        }

        /// <summary>
        /// Branches: pShowWord false prints silently and quits Word; pShowWord true without email,
        /// or with email but no contact address, either exports and opens a PDF or shows Word; with
        /// an address the result is saved as .doc or PDF and sent as an attachment.
        /// </summary>
        private void doWordAppMerge(BelraBex.SdhTransaction pTran, bool pShowWord, bool pEmail, BelraBex.SdlContact pContact)
        {
            try
            {
                mContact = pContact;
                mTran = pTran;
                mEmail = pEmail;
                string strFileName = "PaymentReceipt.doc";
                if (strFileName.Trim() == "")
                {
                    System.Windows.Forms.MessageBox.Show(null, SBase.SdlResources.getValue("strErrFileName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // A missing template gives a warning and returns before any Word instance is
                // started.
                if (!System.IO.File.Exists(JalvaVel.SdlCache.GetReportPath() + strFileName))
                {
                    System.Windows.Forms.MessageBox.Show(null, string.Format(SBase.SdlResources.getValue("strCustFileNotLoc"), JalvaVel.SdlCache.GetReportPath(), strFileName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor SvdCsr = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                if (mWordApp == null)
                    mWordApp = new Microsoft.Office.Interop.Word.Application();
                // Word stays hidden during the merge and is only shown in the display branches.
                mWordApp.Visible = false;
                // Open also sets mOutput and needs mContact, so the fields must be assigned before
                // this call. A null contact leaves the contact ID out of the temporary copy's
                // name.
                string pPath = Open(strFileName);
                // findAndReplaceSelection works on mWordApp.Selection, so the copy must be the
                // active document and Select makes the selection span its whole text.
                mOutput.Activate();
                mWordApp.ActiveDocument.Select();
                VariableClass SmvVar = new VariableClass();
                mWordArray = SmvVar.LoadPaymentReceiptVariables(mTran);
                FindAndReplaceAll();
                if (pShowWord)
                {
                    BelraBex.SdlVenueInfo venueInfo = JalvaVel.SdlDB.DBServer.GetActiveVenue();
                    if (mEmail)
                    {
                        // Without a usable address the email branch behaves the same as the plain
                        // display branch below.
                        if (mContact == null || mContact.EmailAddress == null || mContact.EmailAddress == "")
                        {
                            if (venueInfo.ConvertCustomDocsPDF)
                            {
                                string pdfName = "";
                                // The PDF path is not needed here; Save2PDF closes Word and opens
                                // the PDF with the system's default handler.
                                Save2PDF(out pdfName, true);
                            }
                            else
                            {
                                mWordApp.Visible = true;
                                mWordApp.Activate();
                            }
                        }
                        else
                        {
                            if (venueInfo.ConvertCustomDocsPDF)
                                Save2PDF(out pPath, false);
                            else
                            {
                                // Saves the merged content into the temporary .doc copy named by
                                // pPath, then quits Word before the mail is sent.
                                mWordApp.ActiveDocument.Save();
                                mWordApp.ActiveDocument.Saved = true;
                                closeWord();
                                mWordApp = null;
                            }
                            string strBody;
                            strBody = "Dear " + JalvaVel.SdlCache.DisplayName(mContact) + ",\n\n";
                            strBody = strBody + "Please review the attached file(s).";

                            string[] strRecipient = new string[] { mContact.EmailAddress };
                            string[] strPathFile = new string[] { pPath };
                            new JalvaVel.SdlMapiEmail().sendClient(strBody, strRecipient, null, null, strPathFile);
                            Cursor.Current = SvdCsr;
                        }
                    }
                    else
                    {
                        if (venueInfo.ConvertCustomDocsPDF)
                        {
                            string pdfName = "";
                            Save2PDF(out pdfName, true);
                        }
                        else
                        {
                            mWordApp.Visible = true;
                            mWordApp.Activate();
                        }
                    }
                }
                else
                {
                    // Despite its name, Copies holds false and goes to PrintOutOld's Background,
                    // Append and PrintToFile positions, so printing runs in the foreground
                    // straight to the printer.
                    object Copies = false;
                    object Missing = System.Type.Missing;
                    Microsoft.Office.Interop.Word.WdAlertLevel iAlertLevel;
                    // Alerts are switched off only for the print call and then restored to the
                    // saved level.
                    iAlertLevel = mWordApp.DisplayAlerts;
                    mWordApp.DisplayAlerts = Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsNone;
                    mWordApp.ActiveDocument.PrintOutOld(
                        ref Copies, ref Copies, ref Missing, ref Missing, ref Missing,
                                                ref Missing, ref Missing, ref Missing,
                                                ref Missing, ref Missing, ref Copies, ref Missing,
                                                ref Missing, ref Missing);
                    mWordApp.DisplayAlerts = iAlertLevel;
                    mWordApp.ActiveDocument.Close(ref Missing, ref Missing, ref Missing);
                    // Polls every 250 ms until Word reports no background printing, so Quit does
                    // not run while a job is still spooling.
                    while (mWordApp.BackgroundPrintingStatus > 0)
                        System.Threading.Thread.Sleep(250);
                    mWordApp.Quit(ref Missing, ref Missing, ref Missing);
                }
                Cursor.Current = SvdCsr;
                // In the display branches Word is left running for the user; only the reference is
                // dropped.
                mWordApp = null;

            }
            catch (Exception mex)
            {
                // Quits Word if the field is still set, so a failed merge does not leave a hidden
                // instance running.
                this.closeWord();
                throw new Exception("Could not export to Microsoft Word", mex);
            }
        }
        /// <summary>
        /// Clearing the reference makes closeWord a no-op once Word has quit.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }
        /// <summary>
        /// Closes every document in the instance, then quits it; the field itself is not cleared
        /// here.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                object Missing = System.Type.Missing;
                mWordApp.Documents.Close(ref Missing, ref Missing, ref Missing);
                mWordApp.Quit(ref Missing, ref Missing, ref Missing);
            }
        }
        /// <summary>
        /// Opens a temporary copy of a file in Word and then returns the copy's file name as a string
        /// </summary>
        /// <param name="strFileName">File Name</param>
        private string Open(string strFileName)
        {
            // The name drops the last four characters of the template name, assuming a
            // four-character extension such as ".doc". It then appends the contact ID and the
            // unpadded day, month, year, hour, minute and second, each joined by underscores. For
            // contact 42 this gives "PaymentReceipt_42_" followed by those parts; a null contact
            // gives "PaymentReceipt__".
            object Missing = System.Type.Missing;
            object FileName =
                (JalvaVel.SdlCache.GetReportPath() + "Temp\\" + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_")
                + (mContact == null ? "" : mContact.ContactID.ToString()) + "_"
                + System.DateTime.Now.Day.ToString() + "_"
                + System.DateTime.Now.Month.ToString() + "_"
                + System.DateTime.Now.Year.ToString() + "_"
                + System.DateTime.Now.Hour.ToString() + "_"
                + System.DateTime.Now.Minute.ToString() + "_"
                + System.DateTime.Now.Second.ToString()
                + ".doc";
            if (!System.IO.Directory.Exists(JalvaVel.SdlCache.GetReportPath() + "Temp\\"))
                System.IO.Directory.CreateDirectory(JalvaVel.SdlCache.GetReportPath() + "Temp\\");

            // Two merges for the same contact within the same second map to the same name, so an
            // existing copy is deleted first.
            if (System.IO.File.Exists(FileName.ToString()))
                System.IO.File.Delete(FileName.ToString());

            // Clears the read-only flag on the template before copying; a read-only document makes
            // findAndReplaceSelection skip all replacements.
            JalvaVel.SdlDB.SetFileReadonlyFalse(JalvaVel.SdlCache.GetReportPath() + strFileName);
            System.IO.File.Copy(JalvaVel.SdlCache.GetReportPath() + strFileName, FileName.ToString());

            // Version strings 9.0, 10.0 and 11.0 are Word 2000, 2002 and 2003; each gets the
            // interop Open overload whose argument count it accepts, and every other version uses
            // OpenOld.
            if (mWordApp.Version == "9.0")
                mOutput = mWordApp.Documents.Open2000(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing);
            else if (mWordApp.Version == "10.0")
                mOutput = mWordApp.Documents.Open2002(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing);
            else if (mWordApp.Version == "11.0")
                mOutput = mWordApp.Documents.Open(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing, ref Missing,
                    ref Missing, ref Missing, ref Missing);
            else
                mOutput = mWordApp.Documents.OpenOld(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);

            try
            {
                // Switching to print layout is optional; any failure is ignored so the merge
                // continues.
                this.mWordApp.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView; 
            }
            catch { }
                return FileName.ToString();

        }
        /// <summary>
        /// Saves the active document as PDF beside it by replacing ".doc" with ".pdf" in its full
        /// name, optionally opens it, and always closes Word afterwards. It returns true only when
        /// saving (and opening, if asked) succeeded; on failure pPath is an empty string.
        /// </summary>
        private bool Save2PDF(out string pPath, bool pOpenfile )
        {
            bool ret = false;
            try
            {
                object Missing = System.Type.Missing;
                object FileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;
                object FileName = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                pPath = FileName.ToString();
                mWordApp.ActiveDocument.SaveAs(ref FileName, ref FileFormat
                                         , ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing
                                         , ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing
                                         , ref Missing, ref Missing);
                if (pOpenfile)
                System.Diagnostics.Process.Start(pPath);
                ret = true;
            }
            catch
            {
                pPath = "";
            }

            closeWord();
            return ret;
        }
        #region Word Export

        /// <summary>
        /// Text placeholders are replaced through the selection prepared in doWordAppMerge; the
        /// header and footer step follows.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }
        private void FindAndReplaceImages()
        {
            for (int iLoop = 0; iLoop < mWordArray.Count; iLoop++)
            {
                if (mWordArray[iLoop].valueObject != null)
                {
                    // The type must be exactly Bitmap; a subclass would not match this equality
                    // test.
                    if (mWordArray[iLoop].valueObject.GetType() == typeof(System.Drawing.Bitmap))
                    {
                        InsertAPicture(mWordArray[iLoop].nameString, (System.Drawing.Bitmap)mWordArray[iLoop].valueObject);
                    }
                }
            }
        }
        /// <summary>
        /// finds text in the document and replaces it with an image
        /// </summary>
        /// <param name="pReplaceText"></param>
        /// <param name="pImage"></param>
        public void InsertAPicture(string pReplaceText, System.Drawing.Bitmap pImage)
        {
            // A null or empty placeholder or a null image inserts nothing.
            if (string.IsNullOrEmpty(pReplaceText) || pImage == null)
            {
                return;
            }
            pReplaceText.Replace("[", "").Replace("]", "");

            // All images share this one temporary bitmap file, which is overwritten on every call.
            // Each picture is saved with the document, so it does not rely on this file.
            string tempPath = JalvaVel.SdlCache.GetReportPath() + "Temp\\tmpImage.bmp";
            if (System.IO.File.Exists(tempPath))
            {
                System.IO.File.Delete(tempPath);
            }
            // Relies on the Temp folder that Open creates when it copies the template.
            using (var memoryStream = new System.IO.FileStream(tempPath, System.IO.FileMode.Create))
            {
                pImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
            }

            // The range spans the main document text, from the first character to
            // Characters.Count.
            object start = 0;
            object end = this.mOutput.Characters.Count;
            object oMissing = Type.Missing;
            Microsoft.Office.Interop.Word.Range wordvarRange = this.mOutput.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find wordvarFind = wordvarRange.Find;

            wordvarFind.ClearFormatting();
            wordvarFind.Forward = true;
            wordvarFind.Text = pReplaceText;
            // Passing Missing for Wrap and Forward leaves Word's defaults; a successful Execute
            // moves wordvarRange onto the matched text.
            ExecuteFind(wordvarFind, oMissing, oMissing);

            while (wordvarFind.Found)
            {
                // The placeholder text is removed and the picture is inserted at that range,
                // embedded in the document rather than linked to the temporary file.
                wordvarRange.Text = string.Empty;
                object linkToFile = false;
                object saveWithDocument = true;
                object range = wordvarRange;
                mWordApp.Selection.InlineShapes.AddPicture(tempPath, ref linkToFile, ref saveWithDocument, ref range);

                // Searches again, and the loop ends when Find reports no further match.
                ExecuteFind(wordvarFind, oMissing, oMissing);
            }
        }


        /// <summary>
        /// Only Forward and Wrap, the seventh and eighth Execute arguments, are set; every other
        /// option stays Missing, and the result is Execute's found flag.
        /// </summary>
        private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, object wrapFind, object forwardFind)
        {            
            object Missing = System.Type.Missing;
            object Forward = forwardFind;
            object Wrap = wrapFind;
            return find.Execute(ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Forward,
            ref Wrap, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
           
        }
        /// <summary>
        /// Execute takes its arguments by position: moveLeft (true) fills MatchWholeWord and
        /// Forward, Replace goes to Wrap, and objWrap goes to Replace. Since 2 there is
        /// wdReplaceAll, every whole-word occurrence of a placeholder is replaced. Case, wildcards
        /// and formatting matching are all off.
        /// </summary>
        private void findAndReplaceSelection()
        {
            bool blnSplit = false;
            string strRest = "";
            object strFind = "";
            object strReplace = "";
            object objWrap = 2;
            object objReplace = false;
            object moveLeft = true;
            object Replace = 2;
            // Block Valdiation if File is ReadOnly
            if (mOutput.ReadOnly)
                return;

            // Block Valdiation if mWordArray object variable not set
            if (mWordArray == null) return;
            for (int ii = 0; ii < mWordArray.Count; ii++)
            {
                // An entry with a null value runs no Execute, so its placeholder text stays in the
                // document.
                if (mWordArray[ii].valueObject == null)
                    strReplace = "";
                else
                {
                    // Line feeds become carriage returns, which Word treats as paragraph breaks.
                    strReplace = mWordArray[ii].valueObject.ToString().Replace("\n", "\r").Trim();
                    strFind = mWordArray[ii].nameString.Trim();
                    strRest = "";
                    // Word limits replacement text to 255 characters. A value over 200 characters
                    // is sent as its first 197 characters plus the "#|#" marker. Each later pass
                    // replaces the marker with the next 197-character chunk and a new marker, and
                    // the last chunk goes in without a marker. For 450 characters the pieces are
                    // 197, 197 and 56.
                    blnSplit = (strReplace.ToString().Length > 200);
                    if (blnSplit)
                    {
                        strRest = strReplace.ToString().Substring(197, strReplace.ToString().Length - 197);
                        strReplace = strReplace.ToString().Substring(0, 197) + "#|#";
                    }
                    // The remaining chunks are inserted only if the first Execute found the
                    // placeholder.
                    if (this.mWordApp.Selection.Find.Execute(ref strFind, ref objReplace, ref moveLeft, ref objReplace, ref objReplace, ref objReplace, ref moveLeft, ref Replace, ref objReplace, ref strReplace, ref objWrap, ref objReplace, ref objReplace, ref objReplace, ref objReplace) && blnSplit)
                    {
                        strFind = "#|#";
                        while (strRest.Length > 0)
                        {
                            if (strRest.Length > 200)
                            {
                                strReplace = strRest.ToString().Substring(0, 197) + "#|#";
                                this.mWordApp.Selection.Find.Execute(ref strFind, ref objReplace, ref moveLeft, ref objReplace, ref objReplace, ref objReplace, ref moveLeft, ref Replace, ref objReplace, ref strReplace, ref objWrap, ref objReplace, ref objReplace, ref objReplace, ref objReplace);
                                strRest = strRest.Substring(197, strRest.Length - 197);
                            }
                            else
                            {
                                strReplace = strRest.ToString();
                                this.mWordApp.Selection.Find.Execute(ref strFind, ref objReplace, ref moveLeft, ref objReplace, ref objReplace, ref objReplace, ref moveLeft, ref Replace, ref objReplace, ref strReplace, ref objWrap, ref objReplace, ref objReplace, ref objReplace, ref objReplace);
                                strRest = "";
                            }
                        }
                    }
                }
            }
            // Reset Word to beginning of selected word
            object objUnit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object objMovement = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            // Collapses the whole-document selection set in doWordAppMerge to an insertion point
            // at the start of the story.
            this.mWordApp.Selection.HomeKey(ref objUnit, ref objMovement);
        }
        private void findAndReplaceHeaderFooter()
        {
        }
        #endregion // Word
    }
}
