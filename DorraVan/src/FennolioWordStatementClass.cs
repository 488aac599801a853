/*
 * Builds a customer statement in Microsoft Word from a template in the report folder and then
 * shows it, exports it to PDF, emails it or prints it silently. Each constructor runs the whole
 * job through doWordAppMerge, which first copies the template to a timestamped file under Temp and
 * opens it with Open. calcAgeing then fills the balance and ageing fields. BookmarkClass and
 * VariableClass turn those fields into bookmarks and merge pairs, and findAndReplaceSelection
 * writes the merge pairs into the document body. The Word application and open document are held
 * in fields shared by these steps, so Open must run before any find/replace, and calcAgeing must
 * run before the Load calls that read its totals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DorraVan
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using global::ClosedXML.Excel;
    using JalvaVel;
    using System.Threading;
    using JalvaVel.LordaliaWCF;
    using Microsoft.Office.Interop.Word;
    using System.Diagnostics;

    /// <summary>
    /// Runs the statement job as a side effect of construction; the instance keeps no useful state
    /// once a constructor returns.
    /// </summary>
    public class FennolioWordStatementClass
    {

        #region Enumeration

        /// <summary>
        /// Selects which transactions count towards the totals; the rules are applied in the two
        /// mayNotShow overloads.
        /// </summary>
        public enum StatementType
        {
            /// <summary>
            /// No filtering: every invoice, payment and expense is counted.
            /// </summary>
            All = 0,
            /// <summary>
            /// Only items dated within mStartDate..mEndDate (by date, inclusive) are counted.
            /// </summary>
            Custom = 1,
            /// <summary>
            /// Hides future-dated items and items whose amount rounds to 0.00.
            /// </summary>
            Current = 2
        }

        #endregion

        #region Variables

        /// <summary>
        /// Name/value merge pairs produced by VariableClass.LoadStatementVariables; each nameString
        /// is searched for in the document and replaced by its value.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        private StatementType mStatementType;
        /// <summary>
        /// The opened temp copy of the template, set by Open and read by the find/replace and
        /// picture methods.
        /// </summary>
        private Document mOutput;
        private Microsoft.Office.Interop.Word.Application mWordApp;
        /// <summary>
        /// Running balance of every counted invoice, plus the unallocated part of counted payments
        /// and expenses; calcAgeing adds to it.
        /// </summary>
        private decimal mBalance;
        private decimal mCurrentTotal;
        private decimal mDays7Total;
        private decimal mDays14Total;
        private decimal mDays21Total;
        private decimal mDays28Total;
        private decimal mDays30Total;
        private decimal mDays60Total;
        private decimal mDays90Total;
        /// <summary>
        /// Invoice balances dated within the last month; this overlaps the day buckets rather than
        /// being one of them.
        /// </summary>
        private decimal mDays30Less;
        /// <summary>
        /// Invoice balances dated 28 or more days ago by calendar date; this also overlaps the
        /// buckets.
        /// </summary>
        private decimal mDays28Plus;
        /// <summary>
        /// Sum of payment and expense amounts left after subtracting their matching allocations.
        /// </summary>
        private decimal mUnAllocated;
        private SdlContact mContact;
        private SdlAccount mAcc;
        private SdhDebtor mDebtor;
        private DateTime mEndDate;
        private DateTime mStartDate;
        private bool mEmail;
        #endregion

        #region Constructor

        /// <summary>
        /// Nothing happens when the database is not active. Both dates are set to now, so they only
        /// matter to BookmarkClass; the date filter in mayNotShow ignores them unless the type is
        /// Custom.
        /// </summary>
        public FennolioWordStatementClass(SdlAccount pAccount, SdhDebtor pDebtor, SdlContact pContact, bool pShowWord, bool pEmail, StatementType pStatementType, SdhReservation pRes, bool pAutosend = false)
        {
            if (!SdlDB.Active)
            {
                return;
            }

            doWordAppMerge(pAccount, pDebtor, pContact, DateTime.Now, DateTime.Now, pShowWord, pEmail, pStatementType, pRes, pAutosend);
        }

        /// <summary>
        /// Same as the overload above but with no reservation, which is passed on as null.
        /// </summary>
        public FennolioWordStatementClass(SdlAccount pAccount, SdhDebtor pDebtor, SdlContact pContact, bool pShowWord, bool pEmail, StatementType pStatementType, bool pAutosend = false)
        {
            if (!SdlDB.Active)
            {
                return;
            }

            doWordAppMerge(pAccount, pDebtor, pContact, DateTime.Now, DateTime.Now, pShowWord, pEmail, pStatementType, null, pAutosend);
        }

        /// <summary>
        /// Forces a Custom statement over the given date range and never sends automatically.
        /// </summary>
        public FennolioWordStatementClass(SdlAccount pAccount, SdhDebtor pDebtor, SdlContact pContact, DateTime pStartDate, DateTime pEndDate, bool pShowWord, bool pEmail, SdhReservation pRes)
        {
            if (!SdlDB.Active)
            {
                return;
            }

            doWordAppMerge(pAccount, pDebtor, pContact, pStartDate, pEndDate, pShowWord, pEmail, StatementType.Custom, pRes, false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the whole job: choose and open the template, calculate ageing, load bookmarks and
        /// merge values, replace placeholders, then deliver. When pShowWord is false the document
        /// is printed and Word quits. Any exception closes Word and is rethrown wrapped in a
        /// general export error.
        /// </summary>
        private void doWordAppMerge(SdlAccount pAccount, SdhDebtor pDebtor, SdlContact pContact, DateTime pStartDate, DateTime pEndDate, bool pShowWord, bool pEmail, StatementType pStatementType, SdhReservation pRes, bool pAutosend = false)
        {
            try
            {
                // With no account there is nothing to build, so the method returns before Word is
                // started.
                if (pAccount == null)
                {
                    return;
                }
                mAcc = pAccount;
                mDebtor = pDebtor;
                mContact = pContact;
                mStartDate = pStartDate;
                mEndDate = pEndDate;
                mEmail = pEmail;
                mStatementType = pStatementType;

                // An accountID of zero or below means a guest with no account, and guests get
                // their own template.
                string TemplateName = mAcc.accountID <= 0 ? "GuestStatement.doc" : "Statement.doc";

                if (TemplateName.Trim() == "")
                {
                    MessageBox.Show(null, SdlResources.getValue("strErrFileName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // If the template is missing, the user is warned and the method returns before any
                // Word instance is created.
                if (!File.Exists(SdlCache.GetReportPath() + TemplateName))
                {
                    MessageBox.Show(null, string.Format(SdlResources.getValue("strCustFileNotLoc"), SdlCache.GetReportPath(), TemplateName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The current cursor is saved so it can be restored once delivery is done.
                Cursor lCurCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
              
                

                // For a new instance the field is still null at this point, so a new Word process
                // is started.
                if (mWordApp == null)
                {
                    mWordApp = new Microsoft.Office.Interop.Word.Application();
                }

                // Word is kept hidden while placeholders are replaced; it is made visible only on
                // the branches that show it.
                mWordApp.Visible = false;

                // newFileName holds the temp .doc path; it becomes the email attachment unless it
                // is replaced by the PDF path.
                string newFileName = Open(TemplateName);
                mOutput.Activate();
                // findAndReplaceSelection works through Selection.Find, so the whole document is
                // selected before the merge.
                mWordApp.ActiveDocument.Select();

                // Must run before the two Load calls below, which take the totals it computes.
                calcAgeing();

                BookmarkClass lBook = new BookmarkClass();
                VariableClass lVar = new VariableClass();
               

                // A missing contact is passed to the bookmark loader as contact ID 0.
                mWordApp = lBook.LoadStatementBookMarks(mWordApp, mBalance, mUnAllocated, mDebtor, mStatementType, mStartDate, mEndDate, pRes, mAcc.accountID, mContact == null ? 0 : mContact.ContactID);
                mWordArray = lVar.LoadStatementVariables(mContact, mAcc, mCurrentTotal, mUnAllocated, mDays7Total, mDays14Total, mDays21Total,
                                                         mDays28Total, mDays30Total, mDays60Total, mDays90Total, mDays30Less, mDays28Plus,
                                                         mBalance, pRes);

              
                
                

                FindAndReplaceAll();
                if (pShowWord)
                {
                    SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();

                    // Email is attempted only when the contact has an address; otherwise the
                    // document is shown as if email had not been requested.
                    if (mEmail)
                    {
                        if ((mContact == null) || (mContact.EmailAddress == null) || mContact.EmailAddress == "")
                        {
                            if (lVenue.ConvertCustomDocsPDF)
                            {
                                string Path;
                                // With pOpenfile true, the PDF is opened in its default viewer;
                                // Save2PDF has also closed Word by the time it returns.
                                Save2PDF(out Path, true);
                            }
                            else
                            {
                                mWordApp.Visible = true;
                                mWordApp.Activate();
                            }
                        }
                        else
                        {
                            if (lVenue.ConvertCustomDocsPDF)
                            {
                                // Overwrites newFileName with the PDF path so the PDF is attached.
                                // The field is cleared before throwing, so closeWord in the catch
                                // block does nothing after Save2PDF has already closed Word.
                                if (!Save2PDF(out newFileName, false))
                                {
                                    mWordApp = null;
                                    throw new Exception("Could not export to PDF");
                                }
                            }
                            else
                            {
                                // The merged .doc is saved in place in the temp folder and Word is
                                // closed, so the file is no longer open in Word when it is
                                // attached.
                                mWordApp.ActiveDocument.Save();
                                mWordApp.ActiveDocument.Saved = true;
                                closeWord();
                                mWordApp = null;
                            }

                            string lMessage = "Dear " + SdlCache.DisplayName(mContact) + ",\n\nPlease review the attached file(s).";
                            // mContact is known to be non-null here because of the address check
                            // above.
                            string[] lToaddresses = { mContact.EmailAddress };
                            string[] lattachments = { newFileName };
                            SdlMapiEmail lEmailClass = new SdlMapiEmail();
                            // Autosend passes only the first address to sendDirectOutlook;
                            // otherwise the address array goes to sendClient.
                            if (pAutosend)
                            {
                                lEmailClass.sendDirectOutlook(lMessage, lToaddresses[0], null, null, lattachments);
                            }
                            else
                            {
                                lEmailClass.sendClient(lMessage, lToaddresses, null, null, lattachments);
                            }
                        }
                    }
                    else
                    {
                        if (lVenue.ConvertCustomDocsPDF)
                        {
                            string Path;
                            Save2PDF(out Path, true);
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
                    object lFalse = false;
                    object lMissing = System.Reflection.Missing.Value;


                    WdAlertLevel lOldAlert = mWordApp.DisplayAlerts;
                    // Alerts are turned off so the print does not stop on a dialog while Word is
                    // hidden; the old level is restored afterwards.
                    mWordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;

                    // The first argument, Background, is false, so Word prints in the foreground;
                    // Append and PrintToFile are also false.
                    mWordApp.ActiveDocument.PrintOutOld(ref lFalse, ref lFalse, ref lMissing, ref lMissing, ref lMissing, ref lMissing
                                                        , ref lMissing, ref lMissing, ref lMissing, ref lMissing, ref lFalse, ref lMissing
                                                        , ref lMissing, ref lMissing);

                    mWordApp.DisplayAlerts = lOldAlert;

                    object lNoSave = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    // The merged copy is closed without saving changes; the temp file on disk
                    // still holds the unmerged template copy.
                    mWordApp.ActiveDocument.Close(ref lNoSave, ref lMissing, ref lMissing);
                    // Polls every 250 ms until Word reports no background print jobs, so Quit does
                    // not cancel a print still spooling.
                    while (mWordApp.BackgroundPrintingStatus > 0)
                    {
                        Thread.Sleep(250);
                    }
                    mWordApp.Quit(ref lMissing, ref lMissing, ref lMissing);
                }

                
                Cursor.Current = lCurCursor;
                // Drops the COM reference; on the show branches Word stays running and visible to
                // the user.
                mWordApp = null;
            }
            catch (Exception ex)
            {
                // Closes every open document and quits Word before the error is passed up.
                closeWord();
                throw new Exception("Could not export to Microsoft Word", ex);
            }
        }
        /// <summary>
        /// Clears the Word reference; with it null, closeWord does nothing.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Closes all documents and quits Word, but leaves the field set; callers that need it
        /// cleared do that themselves.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                Object missingObj = System.Reflection.Missing.Value;
                mWordApp.Documents.Close(ref missingObj, ref missingObj, ref missingObj);
                mWordApp.Quit(ref missingObj, ref missingObj, ref missingObj);
            }
        }

        /// <summary>
        /// Copies the template into Temp under the name
        /// TemplateNameWithoutLast4Chars_ID_day_month_year_hour_minute_second.doc, opens it and
        /// returns that path. The ID is the account ID, or the contact ID for a guest, so guests
        /// need a non-null contact. Numbers are not zero-padded, so minute 7 gives "_7_".
        /// </summary>
        private string Open(string strFileName)
        {
            Object miss = System.Reflection.Missing.Value;
            Object filename;

            // Dropping the last four characters assumes the template name ends in ".doc"; for
            // example "Statement.doc" gives "Statement_".
            filename = SdlCache.GetReportPath() + "Temp\\" + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";
            filename = filename + (mAcc.accountID <= 0 ? mContact.ContactID.ToString() + "_" : mAcc.accountID.ToString() + "_");
            filename = filename + DateTime.Now.Day.ToString() + "_";
            filename = filename + DateTime.Now.Month.ToString() + "_";
            filename = filename + DateTime.Now.Year.ToString() + "_";
            filename = filename + DateTime.Now.Hour.ToString() + "_";
            filename = filename + DateTime.Now.Minute.ToString() + "_";
            filename = filename + DateTime.Now.Second.ToString();
            filename = filename + ".doc";

            if (!Directory.Exists(SdlCache.GetReportPath() + "Temp\\"))
            {
                Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp\\");
            }
            // Two statements for the same ID in the same second produce the same name; the older
            // file is deleted and the copy takes its place.
            if (File.Exists(filename.ToString()))
            {
                File.Delete(filename.ToString());
            }

            // File.Copy keeps file attributes, so a read-only template would give a read-only
            // copy; findAndReplaceSelection returns without doing anything on a read-only
            // document.
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);

            File.Copy(SdlCache.GetReportPath() + strFileName, filename.ToString());

            // Word's version string selects which Open overload is called; any version other than
            // the three listed uses OpenOld.
            if (mWordApp.Version == "9.0")
            {
                mOutput = mWordApp.Documents.Open2000(ref filename,
                                                         ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);
                
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref filename,
                                                       ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref filename,
                                                   ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);

            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(ref filename,
                                                      ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);
                
            }

            // Switching to print layout is cosmetic, and any failure here is ignored so it cannot
            // stop the merge.
            try
            {
                mWordApp.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;

            }
            catch
            {
            }

            return filename.ToString();
        }

        /// <summary>
        /// Saves the active document as PDF next to it and returns true on success. If anything
        /// fails, pPath is empty and the result is false. Word is closed either way, so mWordApp
        /// must not be used after this call.
        /// </summary>
        private bool Save2PDF(out string pPath, bool pOpenfile)
        {
            bool lResult = false;
            try
            {

                object mMissing = System.Reflection.Missing.Value;
                object mFileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;
                // Every ".doc" in the full path is replaced, so "...\\Temp\\Statement_42_....doc"
                // becomes the matching ".pdf" path.
                object newFileName = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                
                pPath = newFileName.ToString();
                mWordApp.ActiveDocument.SaveAs(ref newFileName, ref mFileFormat, ref mMissing, ref mMissing,
                   ref mMissing, ref mMissing, ref mMissing, ref mMissing, ref mMissing, ref mMissing,
                   ref mMissing, ref mMissing, ref mMissing, ref mMissing, ref mMissing, ref mMissing);

                if (pOpenfile)
                {
                    // Opens the PDF through the shell with its associated application.
                    Process.Start(pPath);
                }
                lResult = true;
            }
            catch
            {
                pPath = "";
            }


            closeWord();

            return lResult;
        }

        /// <summary>
        /// Body placeholders are replaced first; the header/footer pass is a no-op.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }

        /// <summary>
        /// For each merge pair whose value is a Bitmap, the placeholder text is replaced with that
        /// picture; pairs of any other type are left to findAndReplaceSelection.
        /// </summary>
        private void FindAndReplaceImages()
        {
            for (int lRow = 0; lRow < mWordArray.Count; lRow++)
            {
                if (mWordArray[lRow].valueObject != null)
                {
                    if (mWordArray[lRow].valueObject.GetType() == typeof(Bitmap))
                    {
                        InsertAPicture(mWordArray[lRow].nameString, (Bitmap)mWordArray[lRow].valueObject);
                    }
                }
            }
        }
        /// <summary>
        /// Saves the bitmap to Temp\\tmpImage.bmp, overwriting any earlier one, then replaces each
        /// match of pReplaceText in the whole document with an inline copy of that picture. Null or
        /// empty input returns without changes.
        /// </summary>
        public void InsertAPicture(string pReplaceText, Bitmap pImage)
        {
            if (string.IsNullOrEmpty(pReplaceText) || pImage == null)
            {
                return;
            }
            pReplaceText.Replace("[", "").Replace("]", "");
            string TempPath = SdlCache.GetReportPath() + "Temp\\tmpImage.bmp";

            if (File.Exists(TempPath))
            {
                File.Delete(TempPath);
            }

            using (FileStream s = new FileStream(TempPath, FileMode.Create))
            {
                pImage.Save(s, ImageFormat.Bmp);
            }

            object start = 0;
            // The range runs from the first to the last character, so the search covers the whole
            // main text.
            object end = mOutput.Characters.Count;
            object miss = Missing.Value;

            Microsoft.Office.Interop.Word.Range range = mOutput.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find find = range.Find;

            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;

            ExecuteFind(find, miss, miss);

            while (find.Found)
            {
                // Clearing the matched range and inserting the picture there replaces the
                // placeholder; the picture is stored in the document rather than linked to the
                // temp bitmap file.
                range.Text = string.Empty;

                object linkToFile = false;
                object saveWithDocument = true;
                object oRange = range;
                mWordApp.Selection.InlineShapes.AddPicture(TempPath, ref linkToFile, ref saveWithDocument, ref oRange);

                ExecuteFind(find, miss, miss);
            }
        }
        /// <summary>
        /// Runs a Find with only Forward and Wrap supplied. The callers shown pass Missing for
        /// both, so Word's defaults apply, and they read find.Found rather than the returned value.
        /// </summary>
        private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, Object wrapFind, Object forwardFind)
        {
            Object missingObj = Missing.Value;
            Object wrap = wrapFind; ;
            Object forward = forwardFind;

            return find.Execute(ref missingObj, ref missingObj, ref missingObj,
                                 ref missingObj, ref missingObj, ref missingObj,
                                 ref forward, ref wrap, ref missingObj, ref missingObj,
                                 ref missingObj, ref missingObj, ref missingObj,
                                 ref missingObj, ref missingObj);
        }

        /// <summary>
        /// For each merge pair with a non-null value, replaces every match of its trimmed name with
        /// the value. Newlines become Word paragraph marks. Pairs with a null value are skipped, so
        /// their placeholder stays in the document.
        /// </summary>
        private void findAndReplaceSelection()
        {
            bool lResize = false;
            string lText = "";
            object lFind = "";
            object lReplace = "";
            // lFindFormat is passed as Wrap and lDocFormat as Replace; lMissing (false) is passed
            // as MatchCase and Format, and lMatch (true) as MatchWholeWord and Forward.
            object lFindFormat = 2;
            object lMissing = false;
            object lMatch = true;
            object lDocFormat = 2;

            if (mOutput.ReadOnly == true)
            { return; }
            if (mWordArray == null)
            { return; }

            for (int lRow = 0; lRow < mWordArray.Count; lRow++)
            {
                if (mWordArray[lRow].valueObject == null)
                {
                    lReplace = "";
                }
                else
                {
                    lReplace = mWordArray[lRow].valueObject.ToString().Replace("\n", "\r").Trim();
                    lFind = mWordArray[lRow].nameString.Trim();
                    lText = "";
                    // Word rejects long replacement text, so values over 200 characters are
                    // written in 197-character pieces. Each piece except the last ends with the
                    // marker "#|#", and the next piece replaces that marker.
                    lResize = (lReplace.ToString().Length > 200);
                    if (lResize)
                    {
                        // Worked example: a 450-character value writes the first 197 characters
                        // plus the marker and leaves 253 in lText. The next pass writes 197 plus
                        // the marker and leaves 56. The last pass replaces the marker with those
                        // 56 characters, giving 197+197+56 = 450.
                        lText = lReplace.ToString().Substring(197, lReplace.ToString().Length - 197);
                        lReplace = lReplace.ToString().Substring(0, 197) + "#|#";
                    }
                    // The follow-up chunks are written only if the first replacement found the
                    // placeholder; otherwise the remainder is dropped.
                    if (mWordApp.Selection.Find.Execute(ref lFind, ref lMissing, ref lMatch, ref lMissing, ref lMissing, ref lMissing, ref lMatch, ref lFindFormat, ref lMissing, ref lReplace, ref lDocFormat, ref lMissing, ref lMissing, ref lMissing, ref lMissing))
                    {
                        if (lResize)
                        {
                            lFind = "#|#";
                            while (lText.Length > 0)
                            {
                                if (lText.Length > 200)
                                {
                                    lReplace = lText.ToString().Substring(0, 197) + "#|#";
                                    mWordApp.Selection.Find.Execute(ref lFind, ref lMissing, ref lMatch, ref lMissing, ref lMissing, ref lMissing, ref lMatch, ref lFindFormat, ref lMissing, ref lReplace, ref lDocFormat, ref lMissing, ref lMissing, ref lMissing, ref lMissing);
                                    lText = lText.Substring(197, lText.Length - 197);
                                }
                                else
                                {
                                    lReplace = lText.ToString();
                                    mWordApp.Selection.Find.Execute(ref lFind, ref lMissing, ref lMatch, ref lMissing, ref lMissing, ref lMissing, ref lMatch, ref lFindFormat, ref lMissing, ref lReplace, ref lDocFormat, ref lMissing, ref lMissing, ref lMissing, ref lMissing);
                                    lText = "";
                                }
                            }
                        }
                    }
                }
            }

            Object lUnit = WdUnits.wdStory;
            Object lExtend = WdMovementType.wdMove;

            // Moves to the start of the document and collapses the whole-document selection made
            // before the merge.
            mWordApp.Selection.HomeKey(ref lUnit, ref lExtend);
        }

        private void findAndReplaceHeaderFooter()
        {
        }
        /// <summary>
        /// Returns true when a dated item should be left out. Custom drops items outside the
        /// inclusive start..end dates. Current drops items whose date at midnight is after the
        /// current time, so anything dated today is kept. All keeps everything.
        /// </summary>
        private bool mayNotShow(DateTime pDate)
        {
            if (mStatementType == StatementType.Custom)
            {
                if (pDate.Date > mEndDate.Date || pDate.Date < mStartDate.Date)
                {
                    return true;
                }
            }
            if (mStatementType == StatementType.Current)
            {
                if (pDate.Date > DateTime.Now)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only Current hides amounts, and only those that round to 0.00. decimal.Round rounds half
        /// to even, so 0.005 becomes 0.00 and is hidden, while 0.015 becomes 0.02 and is kept.
        /// </summary>
        private bool mayNotShow(decimal pAmount)
        {
            return (mStatementType == StatementType.Current && (decimal.Round(pAmount, 2) == 0 == true));
        }

        /// <summary>
        /// Zeroes the ageing totals and recalculates them from the debtor's invoices, payments and
        /// expenses, skipping items that mayNotShow rejects. mBalance is added to, not reset. With
        /// no debtor every total stays zero.
        /// </summary>
        private void calcAgeing()
        {
            mCurrentTotal = 0;
            mDays7Total = 0;
            mDays14Total = 0;
            mDays21Total = 0;
            mDays28Total = 0;
            mDays30Total = 0;
            mDays60Total = 0;
            mDays90Total = 0;
            mDays30Less = 0;
            mDays28Plus = 0;
            mUnAllocated = 0;
            decimal allocatedamt = 0;

            if (mDebtor != null)
            {
                if (mDebtor.DebtorInvoices != null)
                {
                    for (int i = 0; i < mDebtor.DebtorInvoices.Count; i++)
                    {
                        var inv = mDebtor.DebtorInvoices[i];
                        if (!mayNotShow(inv.balance) && !mayNotShow(inv.mDate))
                        {
                            // Every counted invoice adds to the balance, but only invoices with
                            // mInvoiceID above zero are placed in ageing buckets.
                            mBalance += inv.balance;
                            if (inv.mInvoiceID > 0)
                            {
                                // Buckets compare full timestamps against now. An invoice exactly
                                // 7 days old goes to mDays7Total, not to current. A future-dated
                                // invoice matches no bucket.
                                if (inv.mDate <= DateTime.Now && inv.mDate > DateTime.Now.AddDays(-7))
                                {
                                    mCurrentTotal = mCurrentTotal + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddDays(-7) && inv.mDate > DateTime.Now.AddDays(-14))
                                {
                                    mDays7Total = mDays7Total + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddDays(-14) && inv.mDate > DateTime.Now.AddDays(-21))
                                {
                                    mDays14Total = mDays14Total + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddDays(-21) && inv.mDate > DateTime.Now.AddDays(-28))
                                {
                                    mDays21Total = mDays21Total + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddDays(-28) && inv.mDate > DateTime.Now.AddMonths(-1))
                                {
                                    mDays28Total = mDays28Total + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddMonths(-1) && inv.mDate > DateTime.Now.AddMonths(-2))
                                {
                                    mDays30Total = mDays30Total + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddMonths(-2) && inv.mDate > DateTime.Now.AddMonths(-3))
                                {
                                    mDays60Total = mDays60Total + inv.balance;
                                }
                                else if (inv.mDate <= DateTime.Now.AddMonths(-3))
                                {
                                    mDays90Total = mDays90Total + inv.balance;
                                }
                                // These two totals are calculated separately from the chain above,
                                // so one invoice can add to a bucket and to either or both of
                                // them.
                                if (inv.mDate <= DateTime.Now && inv.mDate > DateTime.Now.AddMonths(-1))
                                {
                                    mDays30Less = mDays30Less + inv.balance;
                                }
                                // Unlike the buckets, this compares calendar dates, so the time of
                                // day does not matter at the 28-day boundary.
                                if (inv.mDate.Date <= DateTime.Now.AddDays(-28).Date)
                                {
                                    mDays28Plus = mDays28Plus + inv.balance;
                                }
                            }
                        }
                    }
                }
                if (mDebtor.DebtorPayments != null)
                {
                    for (int i = 0; i < mDebtor.DebtorPayments.Count; i++)
                    {
                        var pay = mDebtor.DebtorPayments[i];
                        if (!mayNotShow(pay.mAmount) && !mayNotShow(pay.mDate))
                        {
                            // Only the unallocated part of a payment counts. Allocations are
                            // matched by mTransactionID, and their sum is taken off the payment: a
                            // payment of 100 with matching allocations of 40 and 20 adds 40 to
                            // both mBalance and mUnAllocated.
                            allocatedamt = 0;
                            if (mDebtor.PaymentAllocations != null)
                            {
                                for (int j = 0; j < mDebtor.PaymentAllocations.Count; j++)
                                {
                                    if (mDebtor.PaymentAllocations[j].mTransactionID == pay.mTransactionID)
                                    {
                                        allocatedamt += mDebtor.PaymentAllocations[j].mAmount;
                                    }
                                }
                            }
                            mBalance += pay.mAmount + (allocatedamt * -1);
                            mUnAllocated += pay.mAmount + (allocatedamt * -1);
                        }
                    }
                }
                if (mDebtor.DebtorExpenses != null)
                {
                    for (int i = 0; i < mDebtor.DebtorExpenses.Count; i++)
                    {
                        var exp = mDebtor.DebtorExpenses[i];
                        if (!mayNotShow(exp.mAmount) && !mayNotShow(exp.mDate))
                        {
                            // Expenses are handled the same way as payments, by netting out
                            // allocations that share their transaction ID.
                            allocatedamt = 0;

                            if (mDebtor.PaymentAllocations != null)
                            {
                                for (int j = 0; j < mDebtor.PaymentAllocations.Count; j++)
                                {
                                    if (mDebtor.PaymentAllocations[j].mTransactionID == exp.mTransactionID)
                                    {
                                        allocatedamt += mDebtor.PaymentAllocations[j].mAmount;
                                    }
                                }
                            }
                            mBalance += exp.mAmount + (allocatedamt * -1);
                            mUnAllocated += exp.mAmount + (allocatedamt * -1);
                        }
                    }
                }
            }

        }
        #endregion


    }
}
