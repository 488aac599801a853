/*
 * Produces conference booking documents in Microsoft Word by copying a template, filling its
 * placeholders and bookmarks with data for one reservation, and then showing the result. The
 * constructor does all the work. It loads the contact and the transaction layout, collects the
 * venue and accommodation reservations, builds the merge list through VariableClass, and then
 * calls doWordAppMerge. That method picks the template for the report kind and checks that it
 * exists under the product's report path. It then opens a time-stamped copy in a Temp folder,
 * replaces placeholders in the body, hands the Word application to BookmarkClass, and makes Word
 * visible with the cursor at the start. Word state is shared through mWordApp and mOutput, so Open
 * must run before any find, replace or picture insertion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using DorraVan;

namespace DorraVan
    {
    public class FennolioConferenceReports
        {
        /// <summary>
        /// Selects the template. Each member except custom maps to a fixed .doc file name in
        /// doWordAppMerge, while custom uses the file name passed to the constructor.
        /// </summary>
        public enum ConfReports
            {
            custom,
            funcSheet,
            directions,
            confEnquiry,
            confConfirmation,
            confProvisionalReservation,
            }
        
        /// <summary>
        /// Template name used only for the custom report kind.
        /// </summary>
        private string mFileName = "";
        /// <summary>
        /// Merge entries built by VariableClass. Each pairs a placeholder text (nameString) with
        /// the value (valueObject) that replaces it.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray=new List<VariableClass.mergeStruct>();
        /// <summary>
        /// Product whose report folder holds the templates and the Temp copies. It stays -1 if the
        /// constructor returns early.
        /// </summary>
        private int mReportProductID = -1;
        
        private SdhReservation mRes;
        
        private SdhReservation[] mVenues;
        
        private SdhReservation[] mAccom;
        
        private List<SdhTransaction.sTransDispInfo> mTrans;
        
        /// <summary>
        /// Venue reservations followed by accommodation reservations, in that order, as handed to
        /// VariableClass.
        /// </summary>
        private List<SdhReservation> mReses;
        
        private SdlContact mContact;
        
        private ConfReports mRep;
        
        /// <summary>
        /// The Temp copy of the template opened in Word, set by Open. All later edits go to this
        /// document and never to the template file.
        /// </summary>
        private Microsoft.Office.Interop.Word.Document mOutput;
        
        /// <summary>
        /// Word instance reused across merges while not null. After the bookmark step it is
        /// replaced by the reference that BookmarkClass returns.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application mWordApp;
        
        private SdlVenueInfo mActiveVenue;
        
        /// <summary>
        /// Setup types filled by getConferenceSetupTypes and passed to BookmarkClass.
        /// </summary>
        private List<ConferenceSetupTypeStruct> mConferenceSetupTypes;

        /// <summary>
        /// One row of SdlConferenceSetupTypes. ToString returns Name, so the struct shows its name
        /// wherever it is converted to text.
        /// </summary>
        public struct ConferenceSetupTypeStruct
            {
            public int ConferenceSetupTypeID;
            
            public String Name;
            
            public int DisplaySequence;
            
            public override String ToString()
                {
                return Name;
                }
            }

        /// <summary>
        /// Returns without doing anything when the database is inactive or pRes is null, so no
        /// document is produced. Otherwise the whole export runs inside the constructor, and any
        /// exception from doWordAppMerge leaves it.
        /// </summary>
        public FennolioConferenceReports(string pFileName, ConfReports pRep, SdhReservation pRes, SdhReservation[] pVenues, SdhReservation[] pAccom, List<SdhTransaction> pTrans)
            {
            if (!SdlDB.Active)
                {
                return;
                }

            if (pRes == null)
                {
                return;
                }

            this.mActiveVenue = SdlDB.DBServer.GetActiveVenue();
            this.mFileName = pFileName;
            this.mRep = pRep;
            this.mRes = pRes;
            this.mVenues = pVenues;
            this.mAccom = pAccom;

            // The contact is loaded from the reservation's contact id and only used as input to
            // VariableClass.
            mContact = SdlDB.DBServer.LoadContact(mRes.ContactID);

            // The Conference application and other applications use different layout loaders. Both
            // take pTrans and yield the display rows kept in mTrans for merging and bookmarks.
            if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
                {
                var cout = SdlDB.DBServer.LoadConfTransactionLayout(BelraBex.Enums.TransactionViewConsts.ConfBookingTransactions, mRes, pTrans, BelraBex.Enums.HTMLDocType.Print, true);
                this.mTrans = cout.Transactions;
                }
            else
                {
                var cout = SdlDB.DBServer.LoadTransactionLayout(BelraBex.Enums.TransactionViewConsts.ConfBookingTransactions, mRes, pTrans, BelraBex.Enums.HTMLDocType.Print, true);
                this.mTrans = cout.Transactions;
                }

            mReses = new List<SdhReservation>();
            
            if (mVenues != null)
                {
                for (int i = 0; i < mVenues.Length; i++)
                    {
                    mReses.Add(mVenues[i]);
                    }
                }
            
            if (mAccom != null)
                {
                for (int j = 0; j < mAccom.Length; j++)
                    {
                    mReses.Add(mAccom[j]);
                    }
                }

            // For a conference booking, the report folder follows the first venue product of the
            // conference; otherwise it follows the reservation's own product. For example, a plain
            // reservation with ProductID 7 reads its templates from the report path of product 7.
            mReportProductID = mRes.IsConference ? SdlDB.DBServer.GetFirstVenueProductIDFromConference(mRes.ReservationID): mRes.ProductID;
            
            //There are merge strings flagged in the Word Doc which show up as [somewords]
            //these merge string line up with strings derived from the Variable list in this class
            //the Loop below replaces the derived strings with the merge strings and generates the Letters
            VariableClass VarClass = new VariableClass();
            // Must run before doWordAppMerge, which reads mWordArray during the replace step.
            mWordArray = VarClass.LoadConferenceVariables(mRes, mReses, mContact, mTrans);
            doWordAppMerge();
            }

 
        /// <summary>
        /// Copies the report template, merges the booking data into it and shows it in MS Word
        /// </summary>
        private void doWordAppMerge()
            {
            try
                {
                string strFileName = "";
                switch (mRep)
                    {
                    case ConfReports.confConfirmation:
                        strFileName = "Conference Confirmation.doc";
                        break;
                    
                    case ConfReports.directions:
                        strFileName = "General_Directions.doc";
                        break;
                    
                    case ConfReports.confEnquiry:
                        strFileName = "Conference Enquiry.doc";
                        break;
                    
                    case ConfReports.confProvisionalReservation:
                        strFileName = "Conference Provisional Reservation.doc";
                        break;
                    
                    case ConfReports.funcSheet:
                        strFileName = "funcSheet.doc";
                        break;
                    
                    case ConfReports.custom:
                        strFileName = mFileName;
                        break;
                    }

                // Both branches check the same path under the product's report folder and differ
                // only in the resource message shown. When the template is missing, the method
                // returns before Word is started, so no instance is created.
                if (mRep != ConfReports.custom)
                    {
                    if (!System.IO.File.Exists(SdlCache.GetReportPath(this.mReportProductID) + strFileName))
                        {
                        MessageBox.Show(String.Format(SdlResources.getValue("strFileNotLoc"), SdlCache.GetReportPath(this.mReportProductID), strFileName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                        }
                    }
                else
                    {
                    if (!System.IO.File.Exists(SdlCache.GetReportPath(this.mReportProductID)+ strFileName))
                        {
                        MessageBox.Show(String.Format(SdlResources.getValue("strCustFileNotLoc"), SdlCache.GetReportPath(this.mReportProductID), strFileName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                        }
                    }

                //Create an instance of Word.exe	
                if (mWordApp == null)
                    {
                    // Created only when no instance is held, so repeated merges on this object
                    // reuse one Word process.
                    mWordApp = new Microsoft.Office.Interop.Word.Application();
                    }

                //Make this instance of word invisible (Can still see it in the taskmgr).
                mWordApp.Visible = false;
                // Open sets mOutput. Activate and Select then make the whole document the
                // Selection that findAndReplaceSelection searches.
                Open(strFileName);
                this.mOutput.Activate();
                mWordApp.ActiveDocument.Select();

                // Placeholders are replaced before bookmarks are filled, so text inserted at
                // bookmarks is not scanned for placeholders.
                FindAndReplaceAll();
                BookmarkClass bookClass = new BookmarkClass();
                // The returned application reference replaces mWordApp, so every later step uses
                // whatever BookmarkClass hands back.
                mWordApp = bookClass.LoadConferenceBookMarks(mWordApp, mTrans, mVenues, mRep, mAccom, mActiveVenue, mConferenceSetupTypes, mRes);

                //Put the cursor in upper left corner.  Helps limit confusion when more
                //than one doc is open.
                object unit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                object extend = Microsoft.Office.Interop.Word.WdMovementType.wdMove; //NO extend
                mWordApp.Selection.HomeKey(ref unit, ref extend);

                // Word is shown only after all edits are made, so the user never sees a
                // half-merged document.
                mWordApp.Visible = true;
                mWordApp.Activate();
                }
            catch (Exception exc)
                {
                // Any failure quits the whole Word instance, not just this document, then rethrows
                // with the original error as the inner exception.
                this.closeWord();
                throw new Exception("Could not export to Microsoft Word", exc);
                }
            }

        //event handlers
        private void applicationEvents_Event_Quit()
            {
            // Clearing the reference after Word quits makes doWordAppMerge create a new instance
            // next time instead of using a closed one.
            mWordApp = null;
            }

        /// <summary>
        /// Closes the MS Word Document within the wordApp
        /// </summary>
        private void closeWord()
            {
            if (mWordApp != null)
                {
                // Missing fills the SaveChanges, OriginalFormat and RouteDocument arguments,
                // leaving Word's defaults. The cast to _Application selects the Quit method rather
                // than the Quit event of the same name.
                object missing = System.Reflection.Missing.Value;
                ((Microsoft.Office.Interop.Word._Application)mWordApp).Quit(ref missing, ref missing, ref missing);
                }
            }

        /// <summary>
        /// Opens the MS Word Document specified
        /// </summary>
        /// <param name="strFileName">Name of the Doc</param>
        private void Open(string strFileName)
            {
            object missing = System.Reflection.Missing.Value;
            // Builds a unique copy name. The trimmed template name loses its last four characters
            // (its .doc extension) and then gets the conference reservation id plus the current
            // day, month, year, hour, minute and second. For example, funcSheet.doc with ConfResID
            // 512 becomes funcSheet_512_<day>_<month>_<year>_<hour>_<minute>_<second>.doc. A
            // trimmed name shorter than four characters makes Substring throw.
            object replaceFile = SdlCache.GetReportPath(this.mReportProductID) + "Temp\\" + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_" + this.mRes.ConfResID.ToString() + "_" + System.DateTime.Now.Day.ToString()+"_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Hour.ToString() + "_" + System.DateTime.Now.Minute.ToString() + "_" + System.DateTime.Now.Second.ToString() + ".doc";

            // The Temp folder is created on demand. InsertAPicture also writes its image file
            // there.
            if (!System.IO.Directory.Exists(SdlCache.GetReportPath(this.mReportProductID) + "Temp\\"))
                {
                System.IO.Directory.CreateDirectory(SdlCache.GetReportPath(this.mReportProductID) + "Temp\\");
                }

            // Two exports within the same second produce the same name, so an older copy is
            // removed before copying.
            if (System.IO.File.Exists(replaceFile.ToString()))
                {
                System.IO.File.Delete(replaceFile.ToString());
                }

            // Word opens the copy, which leaves the template untouched for the next export.
            System.IO.File.Copy(SdlCache.GetReportPath(this.mReportProductID) + strFileName, replaceFile.ToString());
            // The version string decides which Documents open method is called, each with the
            // argument count that method takes. Versions 9.0, 10.0 and 11.0 have their own calls,
            // and every other version uses OpenOld.
            if (mWordApp.Version == "9.0")
                { //Word 2000
                mOutput = mWordApp.Documents.Open2000(ref replaceFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
            else if (mWordApp.Version == "10.0")
                {
                mOutput = mWordApp.Documents.Open2002(ref replaceFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
            else if (mWordApp.Version == "11.0")
                {
                mOutput = mWordApp.Documents.Open(ref replaceFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
            else
                {
                mOutput = mWordApp.Documents.OpenOld(ref replaceFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
            // Switching to print view may fail. The empty catch lets opening succeed regardless.
            try
                {
                mWordApp.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView; //needed for protected docs
                }
            catch
                {
                
                }
            }

        /// <summary>
        /// General function which finds and replaces in the selection and the header/footer of a doc using WordArray structure
        /// </summary>
        private void FindAndReplaceAll()
            {
            // Body first, then headers and footers.
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
            }


        /// <summary>
        /// Very similar to FindAndReplaceAll but looks for images instead
        /// </summary>
        private void FindAndReplaceImages()
            {
            // Only entries whose value is exactly a Bitmap become pictures, with the entry's
            // placeholder text used as the search text. Every other entry is skipped here.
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


        /// <summary>
        /// Inserts a picture into the word document.
        /// </summary>
        /// <param name="pReplaceText">The text in the word document to be replaces with the image.</param>
        /// <param name="pImage">The image to be inserted onto the word document.</param>
        public void InsertAPicture(string pReplaceText, Bitmap pImage)
            {
            //if either input parameter is empty there is nothing to insert
            if (string.IsNullOrEmpty(pReplaceText) || pImage == null)
                {
                // The image could not be inserted into the document.
                return;
                }

            pReplaceText.Replace("[","").Replace("]","");
            
            //write the image to temp file
            String tempFullFileName = SdlCache.GetReportPath(this.mReportProductID) + "Temp\\tmpImage.bmp";
            
            //if the temp file exists, then delete it first
            if (File.Exists(tempFullFileName))
                {
                // tmpImage.bmp is one shared file name, so each call overwrites the previous
                // image. The Temp folder must already exist, which Open ensures.
                File.Delete(tempFullFileName);
                }
            
            //this will create the new temporary image of the item passed in (value of type Drawing.Bitmap)
            using (FileStream fs = new FileStream(tempFullFileName, FileMode.Create))
                {
                // The bitmap is written to disk as BMP because AddPicture takes a file name.
                pImage.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
                }
            
            //Use the find feature of the word application to find the Text
            //Once found, remove the find word
            //Then use the insertPicture to insert the found file
            object start = 0;
            // The range runs from character 0 to the document's character count, so the search
            // covers the main text regardless of the Selection.
            object end = mOutput.Characters.Count;
            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Word.Range rng = mOutput.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find find = rng.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;

            // A successful Execute on a Range moves that Range onto the found text, so rng then
            // marks the placeholder to clear.
            ExecuteFind(find, missing, missing);

            // Each pass clears one match, anchors the picture at the emptied range and searches
            // again. Every occurrence therefore receives a copy of the image, and the loop ends
            // when Found is false.
            while (find.Found)
                {
                //Clear the text
                rng.Text = string.Empty;

                // Add the picture in place of the found text.
                object linkToFile = false;
                // The picture is stored in the document rather than linked to the temporary file.
                object saveWithDoc = true;
                object anchor = rng;
                // saveWithDoc embeds the picture, so the temporary file can be overwritten by the
                // next call.
                mWordApp.Selection.InlineShapes.AddPicture(tempFullFileName, ref linkToFile, ref saveWithDoc, ref anchor);
                ExecuteFind(find, missing, missing);
                }

            }

        /// <summary>
        /// ExecuteFind - Execute Word Document Find Method
        /// </summary>
        /// <param name="find">Find object of Word document</param>
        /// <param name="wrapFind">Wrap object object for find method</param>
        /// <param name="forwardFind">Forward object for find method</param>
        private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, object wrapFind, object forwardFind)
            {
            object missing = System.Reflection.Missing.Value;

            // Only Forward and Wrap come from the arguments. Every other parameter is Missing, so
            // Word uses its defaults. Returns true when a match was found.
            return find.Execute(ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref forwardFind,
                ref wrapFind, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            }

        /// <summary>
        /// Finds and replaces matching strings in any form - Date, number, string
        /// </summary>
        private void findAndReplaceSelection()
            {
            bool blnFound;
            string mergeKey = "";
            object strToFindObj = "", replaceWithText = "";
            object replaceAll = 2, mFalse = false, mTrue = true, wrap = 2;
            // A read-only document cannot be edited, so nothing is replaced. The same holds when
            // there is no merge list.
            if (this.mOutput.ReadOnly)
                {
                return;
                }

            if (this.mWordArray == null)
                {
                return;
                }

            for (int i = 0; i < this.mWordArray.Count; i++)
                {
                // An entry with a null value skips the search entirely, so its placeholder text
                // stays in the document.
                if (mWordArray[i].valueObject == null)
                    {
                    replaceWithText = "";
                    }
                else
                    {
                    replaceWithText = mWordArray[i].valueObject.ToString();
                    // Word marks paragraphs with carriage returns, so line feeds in the value are
                    // turned into \r before trimming.
                    replaceWithText = replaceWithText.ToString().Replace("\n", "\r").Trim();
                    // The placeholder is matched case-insensitively and as a whole word. The
                    // search runs forward with wrap 2 (wdFindContinue), so it covers the whole
                    // document.
                    strToFindObj = mWordArray[i].nameString.Trim();
                    mergeKey = "";
                    //Word can only hold 200 characters in its memory to make changes per iteration
                    //This changes can accumulate if they add up to 200 chars
                    //Word doesnt allow you to make additional changes to the document until these changes are made
                    //to get around this issue , use the rest of the string later
                    blnFound = replaceWithText.ToString().Length > 200;
                    // Values longer than 200 characters are split. The first 197 characters plus
                    // the three-character marker #|# make exactly 200, and the rest is kept in
                    // mergeKey. For a 450-character value, the first replace writes characters 0
                    // to 196 and the marker, leaving 253. The loop then writes 197 more plus the
                    // marker, leaving 56, and a final replace swaps the marker for those 56. A
                    // value of exactly 200 characters is not split.
                    if (blnFound)
                        {
                        mergeKey = replaceWithText.ToString().Substring(197, replaceWithText.ToString().Length - 197);
                        replaceWithText = replaceWithText.ToString().Substring(0, 197) + "#|#";
                        }

                    // These arguments are positional. The object replaceAll sits in the
                    // Replace slot, and its value 2 is wdReplaceAll, so every occurrence of the
                    // placeholder is replaced. The leftover text is written only when this first
                    // replace found the placeholder, because otherwise no "#|#" marker exists to
                    // replace.
                    if (mWordApp.Selection.Find.Execute(ref strToFindObj, ref mFalse, ref mTrue,
                        ref mFalse, ref mFalse, ref mFalse, ref mTrue, ref wrap,
                        ref mFalse, ref replaceWithText, ref replaceAll, ref mFalse, ref mFalse, ref mFalse, ref mFalse)
                        && blnFound)
                        {
                        strToFindObj = "#|#";
                        // Each pass replaces the current marker with the next piece, which ends in
                        // a new marker while text remains. The pieces therefore join in order at
                        // the placeholder's position.
                        while (mergeKey.Length > 0)
                            {
                            if (mergeKey.Length > 200) //strict upper limit imposed by word
                                {
                                replaceWithText = mergeKey.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref strToFindObj, ref mFalse, ref mTrue,
                                    ref mFalse, ref mFalse, ref mFalse, ref mTrue, ref wrap,
                                    ref mFalse, ref replaceWithText, ref replaceAll, ref mFalse, ref mFalse, ref mFalse, ref mFalse);
                                mergeKey = mergeKey.Substring(197, mergeKey.Length - 197);
                                }
                            else
                                {
                                replaceWithText = mergeKey.ToString();
                                mWordApp.Selection.Find.Execute(ref strToFindObj, ref mFalse, ref mTrue,
                                    ref mFalse, ref mFalse, ref mFalse, ref mTrue, ref wrap,
                                    ref mFalse, ref replaceWithText, ref replaceAll, ref mFalse, ref mFalse, ref mFalse, ref mFalse);
                                // Emptying mergeKey ends the loop once the last piece, which has
                                // no marker, has been written.
                                mergeKey = "";
                                }
                            }
                        }
                    }
                }

            object unit;
            object extend;
            unit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            extend = Microsoft.Office.Interop.Word.WdMovementType.wdMove; //NO extend
            // Leaves the cursor at the start of the document after all replacements.
            mWordApp.Selection.HomeKey(ref unit, ref extend);
            }

        private void findAndReplaceHeaderFooter()
            {
            }

        /// <summary>
        /// Returns the SQL string used to refresh data for bookmarks
        /// </summary>
        private string getSQLString(int prodID, int pResID, int setupType)
            {
            // Returns rows for one venue. Setup type 1 (running order) selects start time,
            // description, the linked menu item name and the quantity of the linked setup row. Any
            // other type selects description and quantity. Rows tied to this reservation or to no
            // reservation are included, ordered by StartTime, and fillBookmark reads the columns
            // by position.
            string pSql = "SELECT";
            if (setupType == 1)
                {
                pSql += " StartTime,Description,(SELECT MI.Name FROM SdlConferenceMenuItems MI WHERE MI.ConferenceMenuItemID = SxConferenceSetup.RunningOrderMenuItemID),";
                pSql += "(SELECT CS.QTY FROM SxConferenceSetup CS WHERE CS.ConferenceSetupID = SxConferenceSetup.RunningOrderConferenceSetupID AND CS.Conf_ReservationID = ";
                pSql += this.mRes.ConfResID.ToString() + " AND CS.ProductID = " + prodID.ToString() + " AND (CS.ReservationID=" + pResID.ToString() + " OR CS.ReservationID IS NULL))";
                }
            else
                {
                pSql += " Description,QTY"; // Venue Setup
                }
            pSql += " FROM SxConferenceSetup WHERE Conf_ReservationID=";
            pSql += this.mRes.ConfResID.ToString() + " AND ProductID=" + prodID.ToString() + " AND (ReservationID=" + pResID.ToString() + " OR ReservationID IS NULL) AND ConferenceSetupTypeID=" + setupType.ToString() + " ORDER BY StartTime";
            return pSql;
            }

        /// <summary>
        /// Used to fill bookmarks 
        /// </summary>
        private void fillBookmark(Microsoft.Office.Interop.Word.Bookmark bkMark, string pName, int setupType)
            {
            // Writes the label after the bookmark, then adds one table row per setup row under a
            // heading per venue. forcedRow records that a row has already been written, so a later
            // venue's heading gets its own new row instead of sharing the current one.
            bool first = true;
            bool forcedRow = false;
            object count = 1;
            object moveUnitCell = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            object moveUnitLine = Microsoft.Office.Interop.Word.WdUnits.wdLine;
            object extend = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            string strSQLValue = "";
            string strAddString = "";
            if (this.mWordApp == null)
                {
                return;
                }

            bkMark.Select();

            this.mWordApp.Selection.InsertAfter(pName + " :");

            try
                {
                // When the method returns here because there are no venues, the label has already
                // been inserted.
                if (this.mVenues == null)
                    {
                    return;
                    }

                for (int x = 0; x < this.mVenues.Length; x++)
                    {
                    strSQLValue = this.getSQLString(this.mVenues[x].ProductID, this.mVenues[x].ReservationID, setupType);
                    first = true;
                    foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQLValue)).Rows)
                        {
                        // A venue with no rows writes nothing, not even its heading.
                        if (first)
                            {
                            if (forcedRow)
                                {
                                this.mWordApp.Selection.InsertRowsBelow(ref count);
                                this.mWordApp.Selection.HomeKey(ref moveUnitLine, ref extend);
                                }

                            this.mWordApp.Selection.MoveRight(ref moveUnitCell, ref count, ref extend);
                            this.mWordApp.Selection.InsertAfter(SdlCache.GetProductName(this.mVenues[x].ProductID) + " - Folio : " + this.mVenues[x].ReservationID.ToString() + " ");
                            first = false;
                            }

                        // Every setup row gets a fresh row below the current one. The cursor
                        // returns to the line start and moves one cell right before the text is
                        // inserted.
                        this.mWordApp.Selection.InsertRowsBelow(ref count);
                        this.mWordApp.Selection.HomeKey(ref moveUnitLine, ref extend);
                        this.mWordApp.Selection.MoveRight(ref moveUnitCell, ref count, ref extend);
                        strAddString = SdlDB.SQLGetString(dr[0]);
                        // For running-order rows, the text is the start time followed by " - menu
                        // (qty) - description" when a menu item is named, or " - description"
                        // otherwise. Nothing is appended when the description is empty. For
                        // example, menu Coffee, quantity 40 and description Arrival give "<start>
                        // - Coffee (40) - Arrival".
                        if (setupType == 1)
                            {
                            if (!string.IsNullOrEmpty(SdlDB.SQLGetString(dr[1])))
                                {
                                if (!string.IsNullOrEmpty(SdlDB.SQLGetString(dr[2])))
                                    {
                                    strAddString += " - " + SdlDB.SQLGetString(dr[2]) + " (" + SdlDB.SQLGetString(dr[3]) + ") - " + SdlDB.SQLGetString(dr[1]);
                                    }
                                else
                                    {
                                    strAddString += " - " + SdlDB.SQLGetString(dr[1]);
                                    }
                                }
                            }
                        else if (SdlDB.SQLGetId(dr[1]) != -1 && SdlDB.SQLGetId(dr[1]) > 1)
                            {
                            // Other setup types append the quantity only when it is above 1.
                            // Flipchart with QTY 3 becomes "Flipchart X 3", and with QTY 1 it
                            // stays "Flipchart".
                            strAddString += " X " + SdlDB.SQLGetId(dr[1]).ToString();
                            }

                        this.mWordApp.Selection.InsertAfter(strAddString + " ");
                        forcedRow = true;
                        }
                    }
                }
            catch (Exception exc)
                {
                // Failures are rethrown wrapped, with the original error as the inner exception.
                throw new Exception("Could not add data to bookmark", exc);
                }
            }

        private void getConferenceSetupTypes()
            {
            // Setup types are only loaded for the function sheet, and only once. A list that is
            // already set is kept as is.
            if (mRep == ConfReports.funcSheet)
                {
                if (mConferenceSetupTypes == null)
                    {
                    mConferenceSetupTypes = new List<ConferenceSetupTypeStruct>();
                    // Ordered by DisplaySequence, so the list follows display order.
                    string pSQLString = "SELECT ConferenceSetupTypeID,Name,DisplaySequence FROM SdlConferenceSetupTypes ORDER BY DisplaySequence";
                    DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQLString));
                    if (dt.Rows != null)
                        {
                        foreach (DataRow dr in dt.Rows)
                            {
                            var struc = new ConferenceSetupTypeStruct();
                            struc.ConferenceSetupTypeID = SdlDB.SQLGetId(dr[0]);
                            struc.Name = SdlDB.SQLGetString(dr[1]);
                            struc.DisplaySequence = SdlDB.SQLGetId(dr[2]);
                            mConferenceSetupTypes.Add(struc);
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Used to find and format text objects
            /// </summary>
        private void findAndFormatText(string pFindTextString, bool pBold, bool pUnderline, bool pItalicize)
            {
            // Nothing is done for empty search text or when no formatting is requested.
            if (string.IsNullOrEmpty(pFindTextString))
                {
                return;
                }

            if (!pBold && !pUnderline && !pItalicize)
                {
                return;
                }

            object find_text = pFindTextString;
            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Word.Document doc = mWordApp.ActiveDocument;
            // Each paragraph is searched separately with one Execute, so at most the first match
            // in each paragraph is formatted. A successful find narrows rng to the match before
            // the chosen styles are applied.
            foreach (Microsoft.Office.Interop.Word.Paragraph pgraph in mWordApp.ActiveDocument.Paragraphs)
                {
                Microsoft.Office.Interop.Word.Range rng = pgraph.Range;
                rng.Find.ClearFormatting();
                if (rng.Find.Execute(ref find_text, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing))
                    {
                    rng.Select();
                    if (pBold)
                        {
                        rng.Bold = 1;
                        }

                    if (pUnderline)
                        {
                        rng.Underline = Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineSingle;
                        }

                    if (pItalicize)
                        {
                        rng.Italic = 1;
                        }
                    }
                }
            }
        }
    }
