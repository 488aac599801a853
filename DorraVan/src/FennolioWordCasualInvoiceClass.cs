/*
 * Produces a casual invoice in the format set by the active venue's InvoiceFormat. Each
 * constructor hands the transactions to the HTML, PDF or Ver6Word document class, or runs a Word
 * merge itself. The Word path works in five steps. It loads placeholder name/value pairs into
 * mWordArray and copies the CasualInvoice.doc template from the report path into a Temp folder
 * under a time-stamped name. It then opens that copy in a hidden Word instance, replaces each
 * placeholder with its value, lets the bookmark loader add the transactions, and finally shows
 * Word. SaveCasualInvoicePDF is a static route that goes straight to the PDF class without
 * checking the venue format.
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
    /// An instance does its work in the constructor; the fields below hold state for a single Word
    /// merge and are used only on the Word path.
    /// </summary>
    public class FennolioWordCasualInvoiceClass
    {
        #region Fields
        /// <summary>
        /// The temp copy opened by Open; the replace and picture methods read and edit it, so Open
        /// must run before them.
        /// </summary>
        private Word.Document mOutput;
        /// <summary>
        /// Word instance for the merge; doWordAppMerge creates it when null and clears it again
        /// once Word is shown.
        /// </summary>
        private Word.Application mWordApp;
        /// <summary>
        /// Invoice number used to load the merge values and placed in the temp file name.
        /// </summary>
        private int mInvoiceID;
        /// <summary>
        /// Transactions passed to both the variable loader and the bookmark loader.
        /// </summary>
        private List<SdhTransaction> mTrans;
        /// <summary>
        /// Starts as an empty list so loops over it run zero times until LoadCasualInvoiceVariables
        /// assigns the real pairs.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        #endregion

        #region Constructors
        /// <summary>
        /// Nothing happens when the database is inactive, and a format outside the four cases
        /// leaves the instance empty. The HTML, PDF and Ver6Word objects are locals that are not
        /// kept, so only the Word path stores state here.
        /// </summary>
        public FennolioWordCasualInvoiceClass(Int32 pInvoiceID, List<SdhTransaction> pTrans, Boolean pDoSort = true , string pRoomName = "", string pPosTableName = "")
        {
            if (!SdlDB.Active) return;

            Int32 fmt = SdlDB.DBServer.GetActiveVenue().InvoiceFormat;
            switch (fmt)
            {
                case (Int32)SdhVenue.FormatType.HTML:
                    // Only the invoice number and transactions are supplied; the reservation,
                    // guest and company arguments are null.
                    DorraVan.FennolioHTMLDocumentClass htmlDoc = new DorraVan.FennolioHTMLDocumentClass(HTMLDocType.CasualInvoice, pInvoiceID, null, null, pTrans, null, null, false, false, pDoSort);
                    break;
                case (Int32)SdhVenue.FormatType.Word:
                    // Word format
                    mInvoiceID = pInvoiceID;
                    mTrans = pTrans;
                    VariableClass myVariableClass = new VariableClass();
                    // The merge values must be loaded before doWordAppMerge, whose replace pass
                    // walks mWordArray.
                    mWordArray = myVariableClass.LoadCasualInvoiceVariables(mTrans, mInvoiceID);
                    doWordAppMerge("CasualInvoice.doc");       
                    break;
                case (Int32)SdhVenue.FormatType.PDF:
                    DorraVan.FennolioPDFApplication pdfDoc = new DorraVan.FennolioPDFApplication(HTMLDocType.CasualInvoice, pInvoiceID, null, null, pTrans, null, null, false, false, true, pDoSort, false, -1, "");
                    break;
                case (Int32)SdhVenue.FormatType.Ver6Word:
                    // The room and table names are passed on only in this branch.
                    FennolioVer6WordClass ver6Doc = new FennolioVer6WordClass(HTMLDocType.CasualInvoice, pInvoiceID, null, null, pTrans, null, null, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
                default:
                    return;
            }            
        }

        /// <summary>
        /// Reservation variant: a non-positive reservation id returns before any lookup, and the
        /// non-Word document type becomes CheckOutReg instead of CasualInvoice.
        /// </summary>
        public FennolioWordCasualInvoiceClass(Int32 pResID, Int32 pInvoiceID, List<SdhTransaction> pTrans, Boolean pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
            if (!SdlDB.Active) return;
            if (pResID <= 0) return;
            
            SdhReservation res = SdlDB.DBServer.LoadReservation1(pResID);
            SdlContact guest = SdlCache.GetContact(res.ContactID);
            // The account is the agent when AgentID is positive, otherwise OtherAccID; for example
            // AgentID 0 and OtherAccID 57 loads account 57.
            SdlAccount company = SdlDB.DBServer.LoadAccount(res.AgentID > 0 ? res.AgentID : res.OtherAccID);
            
            Int32 fmt = SdlDB.DBServer.GetActiveVenue().InvoiceFormat;
            switch (fmt)
            {
                case (Int32)SdhVenue.FormatType.HTML:
                    DorraVan.FennolioHTMLDocumentClass htmlDoc = new DorraVan.FennolioHTMLDocumentClass(HTMLDocType.CheckOutReg, pInvoiceID, res, null, pTrans, guest, company, false, false, pDoSort);
                    break;
                case (Int32)SdhVenue.FormatType.Word:
                    // Word format
                    mInvoiceID = pInvoiceID;
                    mTrans = pTrans;
                    VariableClass myVariableClass = new VariableClass();
                    // The Word branch ignores res, guest and company and merges exactly as the
                    // first constructor does.
                    mWordArray = myVariableClass.LoadCasualInvoiceVariables(mTrans, mInvoiceID);
                    doWordAppMerge("CasualInvoice.doc");       
                    break;
                case (Int32)SdhVenue.FormatType.PDF:
                    DorraVan.FennolioPDFApplication pdfDoc = new DorraVan.FennolioPDFApplication(HTMLDocType.CheckOutReg, pInvoiceID, res, null, pTrans, guest, company, false, false, true, pDoSort, false, -1, "");
                    break;
                case (Int32)SdhVenue.FormatType.Ver6Word:
                    FennolioVer6WordClass ver6Doc = new FennolioVer6WordClass(HTMLDocType.CheckOutReg, pInvoiceID, res, null, pTrans, guest, company, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Static PDF route that skips the venue format check; a non-positive invoice id returns
        /// early. A non-positive reservation id leaves res, guest and company null, and those nulls
        /// are passed on. Unlike the constructors' PDF calls, it passes true in the flag before the
        /// tab id and supplies the POS tab id and table name instead of -1 and an empty string.
        /// </summary>
        public static void SaveCasualInvoicePDF(Int32 pResID, Int32 pInvoiceID, List<SdhTransaction> pTrans, int pPosTabID, string pTableName, Boolean pDoSort = true)
        {
            if (!SdlDB.Active) return;
            if (pInvoiceID <= 0) return;

            SdhReservation res = null;
            SdlContact guest = null;
            SdlAccount company = null;
            if (pResID > 0)
            {
                res = SdlDB.DBServer.LoadReservation1(pResID);
                guest = SdlCache.GetContact(res.ContactID);
                company = SdlDB.DBServer.LoadAccount(res.AgentID > 0 ? res.AgentID : res.OtherAccID);
            }
            
            DorraVan.FennolioPDFApplication pdfDoc = new DorraVan.FennolioPDFApplication(HTMLDocType.CheckOutReg, pInvoiceID, res, null, pTrans, guest, company, false, false, true, pDoSort, true, pPosTabID, pTableName);
        }
        #endregion

        #region Word Merge
        /// <summary>
        /// Both checks report through a message box and return before Word is started, so a blank
        /// name or a template missing from the report path yields no document and no exception.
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

                // The current cursor is saved so it can be restored after Word is shown.
                System.Windows.Forms.Cursor cur = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // An instance still held is reused; otherwise a new Word application is started.
                if (this.mWordApp == null)
                    this.mWordApp = new Word.Application();

                // Word stays hidden while the copy is opened and edited.
                this.mWordApp.Visible = false;
                // Open sets mOutput, which the Activate call and the replace pass depend on.
                this.Open(docName);

                this.mOutput.Activate();

                // Selecting the whole active document gives findAndReplaceSelection a Selection to
                // search.
                this.mWordApp.ActiveDocument.Select();
                this.FindAndReplaceAll();

                BookmarkClass bkmrkClass = new BookmarkClass();
                // The bookmark loader receives the application and returns it, and the returned
                // reference replaces mWordApp.
                this.mWordApp = bkmrkClass.LoadCasualInvoiceBookMarks(this.mWordApp, mTrans);
                this.mWordApp.Visible = true;
                this.mWordApp.Activate();

                System.Windows.Forms.Cursor.Current = cur;
                // Clearing the field once Word is visible means this object no longer holds that
                // instance, and closeWord will not quit it.
                this.mWordApp = null;

            }
            catch (Exception ex)
            {
                // A failure while Word is held quits it, then rethrows with the original error as
                // the inner exception.
                closeWord();
                throw new Exception("Could not export to Microsoft Word", ex);
            }
        }

        /// <summary>
        /// Clears the stored reference without quitting Word.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Quits the held instance with all optional arguments left missing; it does nothing when
        /// mWordApp is null.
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
        /// Copies the template to a temp file and opens that copy, so the template itself is not
        /// edited. The name drops the last four characters of the trimmed file name, then appends
        /// the invoice id and the unpadded day, month, year, hour, minute and second. For example,
        /// CasualInvoice.doc with invoice 1234 gives Temp\CasualInvoice_1234_d_m_yyyy_h_m_s.doc. A
        /// name shorter than four characters makes Substring throw.
        /// </summary>
        private void Open(string strFileName)
        {
            Object missing = System.Type.Missing;
            Object strDocPath = SdlCache.GetReportPath() + "Temp\\" + strFileName.Trim().Substring(0, (strFileName.Trim().Length)-4) + "_" ;

            strDocPath = strDocPath.ToString() + mInvoiceID.ToString() + "_";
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
                // This folder also receives the fixed image file written by InsertAPicture.
                System.IO.Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp\\");
            }

            // documents are open, need to duplicate them
            if (File.Exists(strDocPath.ToString()))
            {
                // A file of the same name, from a merge in the same second, is removed first
                // because File.Copy without overwrite throws when the target exists.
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
                // Any Version string that does not match exactly falls through to OpenOld; every
                // branch passes only the path.
                this.mOutput = mWordApp.Documents.OpenOld(ref strDocPath,  //The only argument we really care about is the filename…

                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing);
            }
            // Switching to print layout is optional; any exception it throws is swallowed so the
            // open still counts as done.
            try { mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView; }
            catch { ; }
        }

        #region Find And Replace

        /// <summary>
        /// Runs the body replace pass over the selection, then the header and footer step.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }


        /// <summary>
        /// Passes each Bitmap value in mWordArray, with its name, to InsertAPicture. Null values
        /// and values of any other type are skipped. The check compares exact types, so a class
        /// derived from Bitmap does not match.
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

            // Every call deletes and rewrites this one file, so it holds only the latest image;
            // Open creates the Temp folder it needs.
            String tmpFile = SdlCache.GetReportPath() + "Temp\\tmpImage.bmp";

            if (File.Exists(tmpFile))
                File.Delete(tmpFile);

            using (FileStream fs = new FileStream(tmpFile, FileMode.Create))
            {
                pImage.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
            }

            object start = 0;
            // The search covers character 0 through the document's character count.
            object end = mOutput.Characters.Count;
            Object missingObj = System.Type.Missing;
            Word.Range searchRange = mOutput.Range(ref start, ref end);
            Word.Find find = searchRange.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;

            // When Find.Execute matches on a Range, Word moves that Range onto the match, so
            // searchRange now covers the found text.
            this.ExecuteFind(find, missingObj, missingObj);

            // Each match is cleared, a picture is added with searchRange as anchor and the search
            // repeats, until Found is false.
            while (find.Found)
            {
                searchRange.Text = string.Empty; //This removes the text

                //Inserts the picture where the text previously was 
                Object linkToFile = false;
                // The picture is saved with the document and not linked to the temporary file.
                Object saveWithDoc = true;
                Object anchor = searchRange;
                mWordApp.Selection.InlineShapes.AddPicture(tmpFile, ref linkToFile, ref saveWithDoc, ref anchor);

                this.ExecuteFind(find, missingObj, missingObj);
            }
        }

        /// <summary>
        /// Runs Find.Execute with only the Forward and Wrap slots taken from the arguments. Passing
        /// Missing for both, as InsertAPicture does, keeps the settings already on the Find object.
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
        /// Replaces each placeholder name in mWordArray with its value through the Selection's
        /// Find, matching whole words, ignoring case and searching forward. A read-only document or
        /// a null list skips the whole pass. Values longer than 200 characters are written in
        /// pieces linked by a #|# marker.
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
                // A null value leaves its placeholder in the document, since no search runs for
                // that entry.
                if (mWordArray[i].valueObject == null)
                {
                    refString = "";
                }
                else
                {
                    // Newlines become carriage returns, which Word treats as paragraph breaks.
                    refString = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim(); ;
                    refStr = mWordArray[i].nameString.Trim();
                    leftOver = "";

                    #region Long Phrase replace

                    // Values of up to 200 characters, including exactly 200, go in one replace.
                    longPhrase = refString.ToString().Length > 200;
                    //The replace phrase is enitially limited to 200 chars
                    if (longPhrase)
                    {
                        // The split is at 197 so the first piece plus the three-character marker
                        // totals 200 characters.
                        leftOver = refString.ToString().Substring(197, refString.ToString().Length - 197);
                        refString = refString.ToString().Substring(0, 197) + "#|#";
                    }

                    // Execute returns true when the placeholder was found; only then, and only for
                    // a long value, are the remaining pieces chained in. If the placeholder is
                    // absent, the remainder is not written.
                    if (mWordApp.Selection.Find.Execute(ref refStr, ref falseValue, ref trueValue,
                                                ref falseValue, ref falseValue, ref falseValue,
                                                ref trueValue, ref wrap, ref falseValue,
                                                ref refString, ref replace,
                                                ref falseValue, ref falseValue, ref falseValue, ref falseValue)
                        //If it succeeds, then go on against if another replacement is needed
                        && longPhrase
                )
                    {
                        // The marker left by the previous piece is now the search text. With 450
                        // characters, the first write is 197 plus the marker, leaving 253. The
                        // next write is 197 plus the marker, leaving 56, and those 56 replace the
                        // marker: 197 + 197 + 56 = 450.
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

            // Moves the selection to the start of the document before the bookmark step runs.
            mWordApp.Selection.HomeKey(ref what, ref which);
        }

        private void findAndReplaceHeaderFooter()
        {
        }

        #endregion
        #endregion
    }
}
