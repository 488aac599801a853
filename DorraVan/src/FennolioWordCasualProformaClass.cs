/*
 * Produces a casual proforma in the format set by the active venue's ProformaFormat. Each
 * constructor hands the transactions to the HTML, PDF or Ver6Word document class with -1 as
 * invoice id, or runs a Word merge itself. The Word path works in five steps. It loads merge
 * values for a text reference and copies CasualProforma.doc from the report path into Temp under a
 * name built from the cleaned reference and the time. It then opens that copy in a hidden Word
 * instance, replaces each placeholder with its value, lets the bookmark loader add the
 * transactions, and finally shows Word.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;


using HTMLDocs;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using Word = Microsoft.Office.Interop.Word;
#endregion

namespace DorraVan
{
    /// <summary>
    /// An instance does its work in the constructor; only the Word path stores anything in these
    /// fields.
    /// </summary>
    public class FennolioWordCasualProformaClass
    {
        #region Fields
        /// <summary>
        /// Temp copy set by Open and edited by the replace and picture methods, so Open must run
        /// before them.
        /// </summary>
        private Word.Document mOutput;
        /// <summary>
        /// Word instance for the merge; created when null and cleared after Word is shown.
        /// </summary>
        private Word.Application mWordApp;
        /// <summary>
        /// Reference used to load the merge values and, once cleaned of file-name characters, in
        /// the temp file name.
        /// </summary>
        private String mReference;
        /// <summary>
        /// Transactions for the bookmark loader; the variable loader here takes only the reference.
        /// </summary>
        private List<SdhTransaction> mTrans;
        /// <summary>
        /// Starts empty so loops over it do nothing until LoadCasualProVariables assigns the merge
        /// pairs.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        #endregion

        #region Constructors
        /// <summary>
        /// Returns at once without an active database, and does nothing for a format outside the
        /// four cases. The document objects built for the other formats are locals that are not
        /// kept.
        /// </summary>
        public FennolioWordCasualProformaClass(String pRef, List<SdhTransaction> pTrans, Boolean pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
            if (!SdlDB.Active) return;

            Int32 fmt = SdlDB.DBServer.GetActiveVenue().ProformaFormat;
            switch (fmt)
            {
                case (Int32)SdhVenue.FormatType.HTML:
                    // The constructor has no invoice id, so -1 is passed, with null reservation,
                    // guest and company.
                    DorraVan.FennolioHTMLDocumentClass htmlDoc = new DorraVan.FennolioHTMLDocumentClass(HTMLDocType.CasualPerforma, -1, null, null, pTrans, null, null, false, false, pDoSort);
                    break;
                case (Int32)SdhVenue.FormatType.Word:
                    // Word format
                    mReference = pRef;
                    mTrans = pTrans;
                    VariableClass myVariableClass = new VariableClass();
                    // Merge values must be in place before the replace pass inside doWordAppMerge
                    // walks them.
                    mWordArray = myVariableClass.LoadCasualProVariables(mReference);
                    doWordAppMerge("CasualProforma.doc");    
                    break;
                case (Int32)SdhVenue.FormatType.PDF:
                    DorraVan.FennolioPDFApplication pdfDoc = new DorraVan.FennolioPDFApplication(HTMLDocType.CasualPerforma, -1, null, null, pTrans, null, null, false, false, true, pDoSort, false, -1, "");
                    break;
                case (Int32)SdhVenue.FormatType.Ver6Word:
                    // The room and table names are passed on only in this branch.
                    FennolioVer6WordClass ver6Doc = new FennolioVer6WordClass(HTMLDocType.CasualPerforma, -1, null, null, pTrans, null, null, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Reservation variant: a non-positive reservation id ends construction before any lookup,
        /// and the non-Word document type becomes CheckOut.
        /// </summary>
        public FennolioWordCasualProformaClass(Int32 pResID, String pRef, List<SdhTransaction> pTrans, Boolean pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
            if (!SdlDB.Active) return;
            if (pResID <= 0) return;

            SdhReservation res = SdlDB.DBServer.LoadReservation1(pResID);
            SdlContact guest = SdlCache.GetContact(res.ContactID);
            // The account is the agent when AgentID is positive, otherwise OtherAccID; for example
            // AgentID 12 loads account 12 whatever OtherAccID holds.
            SdlAccount company = SdlDB.DBServer.LoadAccount((res.AgentID > 0) ? res.AgentID : res.OtherAccID);

            Int32 fmt = SdlDB.DBServer.GetActiveVenue().ProformaFormat;
            switch (fmt)
            {
                case (Int32)SdhVenue.FormatType.HTML:
                    DorraVan.FennolioHTMLDocumentClass htmlDoc = new DorraVan.FennolioHTMLDocumentClass(HTMLDocType.CheckOut, -1, res, null, pTrans, guest, company, false, false, pDoSort);
                    break;
                case (Int32)SdhVenue.FormatType.Word:
                    // Word format
                    mReference = pRef;
                    mTrans = pTrans;
                    VariableClass myVariableClass = new VariableClass();
                    // The Word branch uses only the reference and transactions; res, guest and
                    // company play no part.
                    mWordArray = myVariableClass.LoadCasualProVariables(mReference);
                    doWordAppMerge("CasualProforma.doc");    
                    break;
                case (Int32)SdhVenue.FormatType.PDF:
                    DorraVan.FennolioPDFApplication pdfDoc = new DorraVan.FennolioPDFApplication(HTMLDocType.CheckOut, -1, res, null, pTrans, guest, company, false, false, true, pDoSort, false, -1, "");
                    break;
                case (Int32)SdhVenue.FormatType.Ver6Word:
                    FennolioVer6WordClass ver6Doc = new FennolioVer6WordClass(HTMLDocType.CheckOut, -1, res, null, pTrans, guest, company, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region Word Merge
        /// <summary>
        /// A blank name or a template missing from the report path is reported in a message box and
        /// returns before Word starts, with no exception.
        /// </summary>
        private void doWordAppMerge(string docName)
        {
            try
            {
                if (docName.Trim() == "")
                {
                    MessageBox.Show(SdlResources.getValue("strErrFileName"), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }

                if ((File.Exists(SdlCache.GetReportPath() + docName) == false))
                {
                    MessageBox.Show(string.Format(SdlResources.getValue("strCustFileNotLoc"), SdlCache.GetReportPath(), docName), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }

                // The current cursor is kept so it can be restored once Word is visible.
                System.Windows.Forms.Cursor cur = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // A held instance is reused; otherwise a new Word application is started.
                if (this.mWordApp == null)
                    this.mWordApp = new Word.Application();

                this.mWordApp.Visible = false;
                // Open sets mOutput, which Activate and the replace pass depend on.
                this.Open(docName);

                this.mOutput.Activate();

                // Selecting the whole active document gives the replace pass its Selection.
                this.mWordApp.ActiveDocument.Select();
                this.FindAndReplaceAll();

                BookmarkClass bkmrkClass = new BookmarkClass();
                // The application returned by the bookmark loader replaces the stored reference.
                this.mWordApp = bkmrkClass.LoadCasualProfBookMarks(this.mWordApp, mTrans);
                this.mWordApp.Visible = true;
                this.mWordApp.Activate();

                System.Windows.Forms.Cursor.Current = cur;
                // Clearing the field means this object no longer holds the visible Word instance,
                // and closeWord will not quit it.
                this.mWordApp = null;
            }
            catch (Exception ex)
            {
                // A failure quits the held Word instance, then rethrows with the original error as
                // the inner exception.
                closeWord();
                throw new Exception("Could not export to Microsoft Word", ex);
            }
        }

        /// <summary>
        /// Clears the reference without quitting Word.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Quits Word with all optional arguments missing; nothing happens when mWordApp is null.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                Object missing = System.Type.Missing;
                mWordApp.Quit(ref missing, ref missing, ref missing);
            }
        }

        /// <summary>
        /// Copies the template to a temp file and opens the copy, so the template itself stays
        /// unchanged.
        /// </summary>
        private void Open(string strFileName)
        {
            // Removes characters that Windows does not allow in file names, so PF/12:3 becomes
            // PF123; a null mReference makes the first Replace throw.
            String tmpRef = mReference;
            tmpRef = tmpRef.Replace("\\", "");
            tmpRef = tmpRef.Replace("/", "");
            tmpRef = tmpRef.Replace(":", "");
            tmpRef = tmpRef.Replace("*", "");
            tmpRef = tmpRef.Replace("?", "");
            tmpRef = tmpRef.Replace("\"", "");
            tmpRef = tmpRef.Replace("<", "");
            tmpRef = tmpRef.Replace(">", "");
            tmpRef = tmpRef.Replace("|", "");

            Object missing = System.Type.Missing;
            // The name is the trimmed template name minus its last four characters, then the
            // cleaned reference and the unpadded day, month, year, hour, minute and second. For
            // example, CasualProforma.doc with reference PF123 gives
            // Temp\CasualProforma_PF123_d_m_yyyy_h_m_s.doc.
            Object strDocPath = SdlCache.GetReportPath() + "Temp\\" + strFileName.Trim().Substring(0, (strFileName.Trim().Length)-4) + "_";

            strDocPath = strDocPath.ToString() + tmpRef + "_";
            strDocPath = strDocPath.ToString() + DateTime.Now.Day.ToString() + "_";
            strDocPath = strDocPath.ToString() + DateTime.Now.Month.ToString() + "_";
            strDocPath = strDocPath.ToString() + DateTime.Now.Year.ToString() + "_";
            strDocPath = strDocPath.ToString() + DateTime.Now.Hour.ToString() + "_";
            strDocPath = strDocPath.ToString() + DateTime.Now.Minute.ToString() + "_";
            strDocPath = strDocPath.ToString() + DateTime.Now.Second.ToString();
            strDocPath = strDocPath.ToString() + ".doc";

            //Ensure that a templates directory exists in the report path for temp files
            if (!System.IO.Directory.Exists(SdlCache.GetReportPath() + "Temp\\"))
            {
                // The folder is needed for this copy and for the image file written by
                // InsertAPicture.
                System.IO.Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp\\");
            }

            // documents are open, need to duplicate them
            if (File.Exists(strDocPath.ToString()))
            {
                // A same-named file from a merge in the same second is deleted because File.Copy
                // without overwrite throws when the target exists.
                File.Delete(strDocPath.ToString());
            }
            JalvaVel.SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);
            File.Copy(SdlCache.GetReportPath() + strFileName, strDocPath.ToString());
            // See what version of Word is being used and use the appropriate Open method
            // Depending on the version, some parameters are not necessary but need to 
            // be specified so the method gets called properly.
            if (mWordApp.Version == "9.0") //Word 2000 and Office 2000
            {
                this.mOutput = mWordApp.Documents.Open2000(ref strDocPath,  //The only argument we really care about is the filename…

                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            }
            else if (mWordApp.Version == "10.0") //Word 2002 and Office XP
            {
                this.mOutput = mWordApp.Documents.Open2002(ref strDocPath,  //The only argument we really care about is the filename…

                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing);
            }
            else if(mWordApp.Version == "11.0")  //Word 2003 and Office 2003
            {
                this.mOutput = mWordApp.Documents.Open(ref strDocPath,  //The only argument we really care about is the filename…

                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing);
            }
            else
            {//Unknown Version, just try to use the same method as what was working for the other one
                // Any Version string not matched exactly falls through to OpenOld; each branch
                // passes only the path.
                this.mOutput = mWordApp.Documents.OpenOld(ref strDocPath,  //The only argument we really care about is the filename…

                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing);
            }

            // Print layout is optional; any exception from setting it is swallowed.
            try { mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView; }
            catch { ; }
            
        }

        #region Find And Replace

        /// <summary>
        /// Runs the body replace pass, then the header and footer step.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }


        /// <summary>
        /// Sends each value whose exact type is Bitmap, with its name, to InsertAPicture; null and
        /// other values are skipped.
        /// </summary>
        private void FindAndReplaceImages()
        {
            // This goes through each item in wordArry, and replaces any images with the correct picture
            for (Int32 i = 0; i < mWordArray.Count; i++)
            {
                if (mWordArray[i].valueObject != null)
                {
                    if (mWordArray[i].valueObject.GetType() == typeof(System.Drawing.Bitmap))
                    {
                        InsertAPicture(mWordArray[i].nameString, (Bitmap)mWordArray[i].valueObject);
                    }
                }
            }
        }

        /// <summary>
        /// Use to insert a picture into a word doc, from a bitmap
        /// </summary>
        /// <param name="pReplaceText">Text contained in the document to be replaced, such as [Map1]</param>
        /// <param name="pImage">The image to insert in place of the text</param>
        public void InsertAPicture(String pReplaceText, System.Drawing.Bitmap pImage)
        {
            // Null or empty text, or a null image, does nothing.
            if (string.IsNullOrEmpty(pReplaceText) || (pImage == null))
                return;

            pReplaceText.Replace("[", "").Replace("]", "");

            // One fixed file is deleted and rewritten on each call, so it holds only the latest
            // image.
            String tmpFile = SdlCache.GetReportPath() + "Temp\\tmpImage.bmp";

            if (File.Exists(tmpFile))
                File.Delete(tmpFile);

            using (FileStream fs = new FileStream(tmpFile, FileMode.Create))
            {
                pImage.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
            }

            object start = 0;
            // The search spans character 0 through the document's character count.
            object end = mOutput.Characters.Count;
            Object missingObj = System.Type.Missing;
            Word.Range searchRange = mOutput.Range(ref start, ref end);  
            Word.Find find = searchRange.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;

            // A successful Find on a Range moves that Range onto the match, which is what the loop
            // clears and anchors to.
            this.ExecuteFind(find, missingObj, missingObj);

            // Each match is cleared and a picture from the temporary file is stored at the
            // Selection, with searchRange as the anchor.
            while (find.Found)
            {
                searchRange.Text = string.Empty; //This removes the text

                //Inserts the picture where the text previously was 
                Object linkToFile = false;
                Object saveWithDoc = true;
                Object anchor = searchRange;
                mWordApp.Selection.InlineShapes.AddPicture(tmpFile, ref linkToFile, ref saveWithDoc, ref anchor);

                this.ExecuteFind(find, missingObj, missingObj);
            }
        }

        /// <summary>
        /// Only the Forward and Wrap slots come from the arguments; Missing for both keeps the Find
        /// object's own settings.
        /// </summary>
        private bool ExecuteFind(Word.Find find, object wrapFind, object forwardFind)
        {
            Object missingObj = System.Type.Missing;
            Object forwardFindObj = forwardFind;
            Object wrapFindObj = wrapFind;

            return find.Execute(ref missingObj, ref missingObj,
                ref missingObj, ref missingObj,
                ref missingObj, ref missingObj,
                ref forwardFindObj, ref wrapFindObj, ref missingObj, ref missingObj,
                ref missingObj, ref missingObj, ref missingObj, ref missingObj, ref missingObj);
        }

        /// <summary>
        /// Replaces each placeholder name with its value through the Selection's Find, using
        /// whole-word, case-insensitive, forward matching. A read-only document or a null list
        /// skips the pass.
        /// </summary>
        private void findAndReplaceSelection()
        {
            bool longPhrase = false;
            string leftOver = "";
            Object refStr = "";
            Object refString = "";
            object what = Word.WdUnits.wdStory;
            object which = Word.WdMovementType.wdMove;
            Object wrap = 2;
            Object falseValue = false;
            Object trueValue = true;
            Object replace = 2;

            if (mOutput.ReadOnly)
            {
                return;
            }

            if (mWordArray == null)
            {
                return;
            }

            // cycle through each of the replaceable fields
            for (Int32 i = 0; i < mWordArray.Count; i++)
            {
                // A null value leaves its placeholder in place, since no search runs for it.
                if (mWordArray[i].valueObject == null)
                {
                    refString = "";
                }
                else
                {
                    // Newlines become carriage returns so Word starts new paragraphs.
                    refString = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim(); ;
                    refStr = mWordArray[i].nameString.Trim();
                    leftOver = "";

                    #region Long Phrase replace

                    // Values of 200 characters or fewer, including exactly 200, are replaced in
                    // one step.
                    longPhrase = refString.ToString().Length > 200;
                    //The replace phrase is enitially limited to 200 chars
                    if (longPhrase)
                    {
                        // Splitting at 197 makes the first piece plus the three-character #|#
                        // marker exactly 200 characters.
                        leftOver = refString.ToString().Substring(197, refString.ToString().Length - 197);
                        refString = refString.ToString().Substring(0, 197) + "#|#";
                    }

                    // The remaining pieces are chained in only when this replace found the
                    // placeholder and the value was long; otherwise the remainder is not written.
                    if (mWordApp.Selection.Find.Execute(ref refStr, ref falseValue, ref trueValue,
                                                ref falseValue, ref falseValue, ref falseValue,
                                                ref trueValue, ref wrap, ref falseValue,
                                                ref refString, ref replace,
                                                ref falseValue, ref falseValue, ref falseValue, ref falseValue)
                        //If it succeeds, then go on against if another replacement is needed
                        && longPhrase
                )
                    {
                        // Each later piece replaces the marker left by the one before. With 230
                        // characters, the first write is 197 plus the marker, leaving 33, and
                        // those 33 then replace the marker.
                        refStr = "#|#";
                        while (leftOver.Length > 0)
                        {
                            if (leftOver.Length > 200)
                            {
                                refString = leftOver.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref refStr, ref falseValue, ref trueValue,
                                                                    ref falseValue, ref falseValue, ref falseValue,
                                                                    ref trueValue, ref wrap, ref falseValue,
                                                                    ref refString, ref replace,
                                                                    ref falseValue, ref falseValue, ref falseValue, ref falseValue);
                                leftOver = leftOver.Substring(197, leftOver.Length - 197);
                            }
                            else
                            {
                                refString = leftOver.ToString();
                                mWordApp.Selection.Find.Execute(ref refStr, ref falseValue, ref trueValue,
                                                                    ref falseValue, ref falseValue, ref falseValue,
                                                                    ref trueValue, ref wrap, ref falseValue,
                                                                    ref refString, ref replace,
                                                                    ref falseValue, ref falseValue, ref falseValue, ref falseValue);
                                leftOver = "";
                            }
                        }
                    }
                    #endregion

                }
            }

            // Moves the selection to the start of the document before the bookmark step.
            mWordApp.Selection.HomeKey(ref what, ref which);
        }

        private void findAndReplaceHeaderFooter()
        {
        }

        #endregion
        #endregion
    }
}
