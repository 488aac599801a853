/*
 * Fills a Word template through the Open XML SDK instead of running Word: the constructor copies
 * the template from the product's report folder into its Temp subfolder under a timestamped name
 * and opens that copy for editing. FindAndReplace then rewrites the copy's main document XML,
 * SaveWord persists it, and ShowWord saves and launches the copy. The three methods share
 * mWordprocessingDocument, so they need a successful constructor first. Every failure is logged
 * and leaves that field null.
 */
using JalvaVel;
using System;
using System.IO;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace DorraVan
{
    public class ClosedXMLWord
    {
        /// <summary>
        /// Template file name relative to the report folder; its last four characters are taken as
        /// the extension.
        /// </summary>
        private string mFileName;
        /// <summary>
        /// Full path of the working copy in Temp that is actually edited and shown.
        /// </summary>
        private string mTempFileName;
        /// <summary>
        /// Open handle on the working copy; null after any constructor, save or show failure.
        /// </summary>
        private WordprocessingDocument mWordprocessingDocument;

        /// <summary>
        /// pReportProductID selects the report folder and pResID is put into the working copy's
        /// name.
        /// </summary>
        public ClosedXMLWord(string pFileName, int pReportProductID, int pResID)
        {
            try
            {

                // The Temp folder is created before any checks so later copies into it cannot fail
                // for a missing directory.
                if (!Directory.Exists(JalvaVel.SdlCache.GetReportPath(pReportProductID) + @"Temp\"))
                {
                    Directory.CreateDirectory(JalvaVel.SdlCache.GetReportPath(pReportProductID) + @"Temp\");
                }


                mFileName = pFileName;

                // A blank name shows a message and returns with the document still null.
                if (mFileName.Trim() == "")
                {
                    MessageBox.Show((IWin32Window)null, SdlResources.getValue("strErrFileName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (!File.Exists(JalvaVel.SdlCache.GetReportPath(pReportProductID) + mFileName))
                {
                    MessageBox.Show((IWin32Window)null, string.Format(SdlResources.getValue("strCustFileNotLoc"), SdlCache.GetReportPath(pReportProductID), mFileName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                object missing = Type.Missing;

                // Example: template "Quote.doc", pResID 12 gives
                // Temp\Quote_12_day_month_year_hour_minute_second.doc, with no zero padding. Two
                // calls in the same second produce the same name, so an existing file with that
                // name is deleted first.
                object res = (JalvaVel.SdlCache.GetReportPath(pReportProductID) + @"Temp\" + this.mFileName.Trim().Substring(0, this.mFileName.Trim().Length - 4) + "_") + (object)pResID.ToString() + (object)"_" + (object)DateTime.Now.Day.ToString() + (object)"_" + (object)DateTime.Now.Month.ToString() + (object)"_" + (object)DateTime.Now.Year.ToString() + (object)"_" + (object)DateTime.Now.Hour.ToString() + (object)"_" + (object)DateTime.Now.Minute.ToString() + (object)"_" + (object)DateTime.Now.Second.ToString() + ".doc";
                if (File.Exists(res.ToString()))
                    File.Delete(res.ToString());
                // The read-only flag is cleared on the template so the copy made from it can be
                // opened for writing.
                SdlDB.SetFileReadonlyFalse(JalvaVel.SdlCache.GetReportPath(pReportProductID) + this.mFileName);
                File.Copy(JalvaVel.SdlCache.GetReportPath(pReportProductID) + this.mFileName, res.ToString());
                mTempFileName = res.ToString();
                mWordprocessingDocument = WordprocessingDocument.Open(res.ToString(), true);
            }
            catch (Exception ex)
            {
                // Any failure here, including a missing report path, is only logged; unlike the
                // blank-name and missing-file cases, no message is shown.
                mWordprocessingDocument = null;
                SdlDB.WriteLog(ex, SdlDB.LogType.FullLogging);
            }
        }

        /// <summary>
        /// The main part is read as raw XML text and pFindValue is used as a regex pattern on it,
        /// so regex metacharacters must be escaped by the caller. A placeholder that Word has split
        /// across runs is not matched by a literal pattern. pReplaceValue follows Regex
        /// substitution syntax, so "$1" and similar are expanded.
        /// </summary>
        public void FindAndReplace(string pFindValue, string pReplaceValue)
        {
            string docText = null;
            using (StreamReader sr = new StreamReader(mWordprocessingDocument.MainDocumentPart.GetStream()))
            {
                docText = sr.ReadToEnd();
            }

            Regex regexText = new Regex(pFindValue);

            docText = regexText.Replace(docText, pReplaceValue);

            // FileMode.Create truncates the part before the new text is written, so no tail of the
            // longer old XML survives.
            using (StreamWriter sw = new StreamWriter(mWordprocessingDocument.MainDocumentPart.GetStream(FileMode.Create)))
            {
                sw.Write(docText);
            }

            return;
        }

        public void Protect()
        {
            return;
        }

        /// <summary>
        /// The document is saved first, then the working copy is launched through the shell's
        /// default handler for .doc files.
        /// </summary>
        public void ShowWord()
        {
            try
            {
                this.SaveWord();
                // The merged copy in Temp is opened, not the template.
                if (File.Exists(this.mTempFileName))
                    Process.Start(this.mTempFileName);
            }
            catch (Exception ex)
            {
                mWordprocessingDocument = null;
                string noWord = @"There was a problem while opening the file.";
                SdlDB.WriteLog(@"There was a problem while opening the file." + "\t\t" + ex, SdlDB.LogType.FullLogging);
                MessageBox.Show(noWord, @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Saves the loaded Document object of the main part. A failure drops the handle, logs, and
        /// shows a message, so later calls on this instance fail.
        /// </summary>
        public void SaveWord()
        {
            try
            {
                this.mWordprocessingDocument.MainDocumentPart.Document.Save();
            }
            catch (Exception ex)
            {
                mWordprocessingDocument = null;
                string noWord = @"There was a problem while saving the file.";
                SdlDB.WriteLog(@"There was a problem while saving the file." + "\t\t" + ex, SdlDB.LogType.FullLogging);
                MessageBox.Show(noWord, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public void DoBookmarks()
        {
            return;
        }
    }
}
