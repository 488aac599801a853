/*
 * Builds a purchase order document by automating Microsoft Word. The constructor makes sure the
 * PurchaseOrder.doc template sits in the report folder, reads the order header from
 * SdlPurchaseOrderHeader, and calls generateDocument. generateDocument copies the template to a
 * timestamped file in Temp, opens it in a hidden Word instance, fills bookmarks through
 * BookmarkClass and merge fields through Word's find-and-replace, and then emails, prints or shows
 * the result, optionally as PDF. mWordApp and mOutput hold the Word instance and the open copy
 * shared by all steps. Header fields loaded first feed both the bookmarks and the merge variables.
 */
using Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace DorraVan
{
    public class PurchaseOrderWordClass
    {
        /// <summary>
        /// The opened Temp copy; set by Open and used for the read-only check and the picture
        /// search.
        /// </summary>
        private Document mOutput;
        /// <summary>
        /// Hidden Word instance; set to null when generateDocument finishes, whether Word was quit
        /// or left open for the user.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application mWordApp;
        private List<PurchaseOrderDetailsStruct> mProductDetailsList;

        private SdlVenueInfo mActiveVenue;

        /// <summary>
        /// When both flags are set, email wins and nothing is printed.
        /// </summary>
        private bool mEmail;
        private bool mPrint;

        private readonly string mDocName = "PurchaseOrder.doc";

        private string mOrderNo;
        private string mInternalOrderNo;
        private string mSupplierName;
        private int mSupplierContactID;
        private int mSupplierID;
        /// <summary>
        /// Tax rate as a whole percentage, such as 15 for 15 percent; the default tax rate is used
        /// until a header row overrides it.
        /// </summary>
        private decimal mTaxPercentage;
        /// <summary>
        /// Delivery and discount amounts without tax; the two tax fields below hold the tax split
        /// off them, or zero when the stored value had no tax.
        /// </summary>
        private decimal mDeliveryAmount;
        private decimal mDiscountAmount;
        private decimal mDiscountTaxAmount;
        private decimal mDeliveryTaxAmount;
        private DateTime mDeliveryDateTime;
        /// <summary>
        /// Merge placeholder names and values; replaced with the list from VariableClass on each
        /// findAndReplaceSelection call.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();

        /// <summary>
        /// All work happens in the constructor. It returns early without a document when the
        /// database is inactive or the template cannot be found or copied; a failure inside
        /// generateDocument reaches the caller as an Exception.
        /// </summary>
        public PurchaseOrderWordClass(string pOrderNo, bool pEmail, bool pPrint)
        {
            this.mOrderNo = pOrderNo;
            this.mEmail = pEmail;
            this.mPrint = pPrint;

            if (!SdlDB.Active)
                return;

            // The template is copied from the Templates subfolder only when no copy exists in the
            // report folder, so an existing customised copy is kept.
            if (!File.Exists(JalvaVel.SdlCache.GetReportPath() + this.mDocName))
            {
                try
                {
                    File.Copy(JalvaVel.SdlCache.GetReportPath() + "Templates\\" + this.mDocName, JalvaVel.SdlCache.GetReportPath() + this.mDocName);
                }
                catch
                {
                    if (MessageBox.Show("The file named \"" + this.mDocName + "\" does not exist in the required location.\n\nWould you like to open the required location?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        Process.Start(JalvaVel.SdlCache.GetReportPath());
                    return;
                }
            }
            Cursor current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            this.mActiveVenue = SdlDB.DBServer.GetActiveVenue();

            // Header values must be loaded before generateDocument, which passes them to the
            // bookmarks and merge variables.
            this.getHeaderInfo();

            this.generateDocument();

            Cursor.Current = current;
        }

        private void generateDocument()
        {
            try
            {

                // An existing Word instance is reused, and it is kept hidden while the document is
                // filled.
                if (this.mWordApp == null)
                {
                    this.mWordApp = new Microsoft.Office.Interop.Word.Application();
                }

                this.mWordApp.Visible = false;
                // path holds the Temp copy; it becomes the email attachment unless PDF conversion
                // replaces it.
                string path = this.Open(this.mDocName);
                // The copy is activated and fully selected because later steps work through
                // ActiveDocument and Selection.
                this.mOutput.Activate();
                this.mWordApp.ActiveDocument.Select();

                BookmarkClass bookmarkClass = new BookmarkClass();

                // BookmarkClass returns the Application it worked on, which replaces the field.
                this.mWordApp = bookmarkClass.LoadPurchaseOrderBookMarks(this.mWordApp, this.mProductDetailsList, this.mTaxPercentage, this.mDeliveryTaxAmount, this.mDiscountTaxAmount, this.mDiscountAmount, this.mDeliveryAmount, this.mOrderNo);
                this.FindAndReplaceAll();
                if (this.mEmail)
                {
                    // With PDF conversion, path becomes the PDF path, or "" if conversion fails,
                    // and Word is closed. Otherwise the .doc is saved, marked saved and Word is
                    // closed. In both branches Word is shut down before the mail client is called.
                    if (mActiveVenue.ConvertCustomDocsPDF)
                    {
                        this.convertToPDF(out path, false);
                    }
                    else
                    {
                        this.mWordApp.ActiveDocument.Save();
                        this.mWordApp.ActiveDocument.Saved = true;
                        this.closeWord();
                        this.mWordApp = null;
                    }

                    // Recipient address, not a reply address. A contact takes precedence over the
                    // supplier account; with neither, it stays a single space.
                    string replyEmailAddress = " ";

                    string sendToString = string.Empty;

                    if (this.mSupplierContactID > 0)
                    {
                        SdlContact contact = SdlCache.GetContact(mSupplierContactID);
                        replyEmailAddress = contact.EmailAddress;
                        // Greeting name is the contact's looked-up title plus last name, for
                        // example "Dear <title> <lastname>,".
                        sendToString = SdlCache.Search(contact.TitleID, SdlCache.LuLookupTitles.list) + " " + contact.Lastname;
                    }
                    else if (this.mSupplierID > 0)
                    {
                        SdlAccount account = SdlDB.DBServer.LoadAccount(this.mSupplierID);
                        replyEmailAddress = account.emailAddress;
                        // The account's company name is preferred; its plain name is used only
                        // when the company name is empty.
                        sendToString = string.IsNullOrEmpty(account.CompanyName) ? account.name : account.CompanyName;
                    }

                    if (string.IsNullOrEmpty(replyEmailAddress)) replyEmailAddress = " ";
                    // Without a name the body opens with "To whom it may concern,".
                    string body = (string.IsNullOrEmpty(sendToString) ? "To whom it may concern" : "Dear " + sendToString) + ",\n\nPlease review the attached file(s).";

                    string[] sendTo = {replyEmailAddress};
                    string[] attachments = {path};

                    SdlMapiEmail SdlMapiEmail = new SdlMapiEmail();

                    // The result of sendClient is not acted on.
                    if (!SdlMapiEmail.sendClient(body, sendTo, null, null, attachments))
                    {
                    }
                }
                else if (mPrint)
                {
                    // Alerts are switched off only for the print call and restored after.
                    // PrintOutOld gets false for Background, Append and PrintToFile, so printing
                    // runs in the foreground to the current printer. The document is then closed
                    // without saving and Word waits, polling every 250 ms, until background
                    // printing reports zero before quitting.
                    object missing = Type.Missing;
                    object falseValue = false;
                    WdAlertLevel displayAlerts = mWordApp.DisplayAlerts;
                    mWordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;
                    ((_Document)this.mWordApp.ActiveDocument).PrintOutOld(ref falseValue, ref falseValue, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref falseValue, ref missing, ref missing, ref missing);
                    mWordApp.DisplayAlerts = displayAlerts;
                    ((_Document)this.mWordApp.ActiveDocument).Close(ref falseValue, ref missing, ref missing);
                    while (mWordApp.BackgroundPrintingStatus > 0)
                    {
                        Thread.Sleep(250);
                    }

                    ((_Application)this.mWordApp).Quit(ref missing, ref missing, ref missing);
                }
                else
                {
                    // Without PDF conversion, Word is made visible and handed to the user; the
                    // field is cleared afterwards but Word stays open.
                    if (mActiveVenue.ConvertCustomDocsPDF)
                    {
                        string outputPath = "";
                        this.convertToPDF(out outputPath, true);
                    }
                    else
                    {
                        mWordApp.Visible = true;
                        mWordApp.Activate();
                    }
                }
                this.mWordApp = null;
            }
            catch (Exception ex)
            {
                // Word is closed before rethrowing so a failed run does not leave a hidden Word
                // process holding the copy.
                SdlDB.WriteLog(ex, SdlDB.LogType.FullLogging);
                this.closeWord();
                throw new Exception("Could not export to Microsoft Word", ex);
            }
        }

        /// <summary>
        /// Copies the named template into Temp and opens the copy, returning its path. Example:
        /// "PurchaseOrder.doc" with order "PO/12" becomes
        /// Temp\PurchaseOrder_PO-12_day_month_year_hour_minute_second.doc, since cleanFileName
        /// turns "/" into "-". An existing file with that name is deleted first.
        /// </summary>
        private string Open(string strFileName)
        {
            object Missing = Type.Missing;
            object tmpFileName = (JalvaVel.SdlCache.GetReportPath() + @"Temp\" + strFileName.Substring(0, strFileName.Trim().Length - 4) + "_" + this.cleanFileName(this.mOrderNo) + "_") + (object)DateTime.Now.Day.ToString() + (object)"_" + (object)DateTime.Now.Month.ToString() + (object)"_" + (object)DateTime.Now.Year.ToString() + (object)"_" + (object)DateTime.Now.Hour.ToString() + (object)"_" + (object)DateTime.Now.Minute.ToString() + (object)"_" + (object)DateTime.Now.Second.ToString() + ".doc";
            if (!Directory.Exists(JalvaVel.SdlCache.GetReportPath() + @"Temp\"))
                Directory.CreateDirectory(JalvaVel.SdlCache.GetReportPath() + @"Temp\");
            if (File.Exists(tmpFileName.ToString()))
                File.Delete(tmpFileName.ToString());
            SdlDB.SetFileReadonlyFalse(JalvaVel.SdlCache.GetReportPath() + strFileName);
            File.Copy(JalvaVel.SdlCache.GetReportPath() + strFileName, tmpFileName.ToString());
            // Versions 9.0, 10.0 and 11.0 are Word 2000, 2002 and 2003, each opened through its
            // matching interop method; any other version uses OpenOld.
            if (this.mWordApp.Version == "9.0")
                this.mOutput = this.mWordApp.Documents.Open2000(ref tmpFileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            else if (this.mWordApp.Version == "10.0")
                this.mOutput = this.mWordApp.Documents.Open2002(ref tmpFileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            else if (this.mWordApp.Version == "11.0")
                this.mOutput = this.mWordApp.Documents.Open(ref tmpFileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            else
                this.mOutput = this.mWordApp.Documents.OpenOld(ref tmpFileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            // Switching to print layout is best effort; a failure, such as no active window, is
            // ignored.
            try
            {
                mWordApp.ActiveWindow.View.Type = WdViewType.wdPrintView;
            }
            catch
            {
            }
            return tmpFileName.ToString();
        }

        private void FindAndReplaceAll()
        {
            this.findAndReplaceSelection();
            this.findAndReplaceHeaderFooter();
        }

        /// <summary>
        /// Inserts a picture for each merge entry whose value is exactly a Bitmap, not a subclass,
        /// at every occurrence of its name.
        /// </summary>
        private void FindAndReplaceImages()
        {
            for (int index = 0; index < this.mWordArray.Count; ++index)
            {
                if (this.mWordArray[index].valueObject != null && this.mWordArray[index].valueObject.GetType() == typeof(Bitmap))
                    this.InsertAPicture(this.mWordArray[index].nameString, (Bitmap)this.mWordArray[index].valueObject);
            }
        }

        /// <summary>
        /// Skips empty names or null images. The image is written to Temp\tmpImage.bmp, replacing
        /// the file on each call, and inserted as a linked picture that is not stored in the
        /// document. The search covers the whole document. After a hit, Find narrows searchRange to
        /// the matched text, which is cleared and used as the picture's anchor; the search then
        /// runs again until nothing more is found.
        /// </summary>
        public void InsertAPicture(string pReplaceText, Bitmap pImage)
        {
            if (string.IsNullOrEmpty(pReplaceText) || pImage == null)
            {
                return;
            }

            string imagepath = JalvaVel.SdlCache.GetReportPath()+@"Temp\tmpImage.bmp";

            if (File.Exists(imagepath))
                File.Delete(imagepath);

            using (FileStream fileStream = new FileStream(imagepath, FileMode.Create))
                pImage.Save(fileStream, ImageFormat.Bmp);

            object start = 0;
            object end = mOutput.Characters.Count;
            object missing = Type.Missing;
            Range searchRange = mOutput.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find find = searchRange.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = pReplaceText;
            ExecuteFind(find, missing, missing);

            while (find.Found)
            {
                searchRange.Text = string.Empty;
                object linktofile = true;
                object savewithdocument = false;
                object anchor = searchRange;
                mWordApp.Selection.InlineShapes.AddPicture(imagepath, ref linktofile, ref savewithdocument, ref anchor);
                this.ExecuteFind(find, missing, missing);
            }
        }

        /// <summary>
        /// Only Forward and Wrap are passed through; Type.Missing for either leaves the Find
        /// object's own setting in place, such as the Forward = true set by InsertAPicture.
        /// </summary>
        private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, object wrapFind, object forwardFind)
        {
            object missing = Type.Missing;
            object forwardSearch = forwardFind;
            object findWrap = wrapFind;
            return find.Execute(ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref forwardSearch, ref findWrap, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
        }

        /// <summary>
        /// Replaces each merge placeholder in the document body with its value, as whole words,
        /// case-insensitive, all occurrences. A null value only resets replaceWithText; no search
        /// runs, so that placeholder stays. Values over 200 characters are split because Word's
        /// replacement text is limited to 255 characters.
        /// </summary>
        private void findAndReplaceSelection()
        {
            VariableClass.PurchaseOrderVariableDetails vd = new VariableClass.PurchaseOrderVariableDetails();
            vd.OrderNo = this.mOrderNo;
            vd.InternalOrderNo = this.mInternalOrderNo;
            vd.SupplierName = this.mSupplierName;
            vd.DeliveryDateTime = mDeliveryDateTime;

            VariableClass variableClass = new VariableClass();
            this.mWordArray = variableClass.LoadPurchaseOrderVariables(vd);
            bool valueAtMax = false;
            string remainder = "";
            object findText = "";
            object replaceWithText = "";
            object wrap = (int)Microsoft.Office.Interop.Word.WdFindWrap.wdFindAsk;
            object falseValue = false;
            object trueValue = true;
            object replaceAll = (int)(Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);

            // The variable list is assigned before this check, so it is replaced even when nothing
            // gets written.
            if (this.mOutput.ReadOnly || this.mWordArray == null)
                return;
            for (int index = 0; index < this.mWordArray.Count; ++index)
            {
                if (this.mWordArray[index].valueObject == null)
                    replaceWithText = "";
                else
                {
                    replaceWithText = this.mWordArray[index].valueObject.ToString().Trim();
                    findText = this.mWordArray[index].nameString.Trim();
                    remainder = "";
                    // Example with a 450-character value: the first replace writes characters 0 to
                    // 196 plus the marker "#|#", leaving 253. Since 253 > 200, the marker becomes
                    // the next 197 characters plus a new marker, leaving 56, which then replaces
                    // the last marker.
                    valueAtMax = replaceWithText.ToString().Length > 200;
                    if (valueAtMax)
                    {
                        remainder = replaceWithText.ToString().Substring(197, replaceWithText.ToString().Length - 197);
                        replaceWithText = replaceWithText.ToString().Substring(0, 197) + "#|#";
                    }
                    // The single & runs Execute in every case; the chunk loop runs only when the
                    // placeholder was found and the value was split.
                    if (this.mWordApp.Selection.Find.Execute(ref findText, ref falseValue, ref trueValue, ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue, ref replaceWithText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue, ref falseValue) & valueAtMax)
                    {
                        findText = "#|#";
                        while (remainder.Length > 0)
                        {
                            if (remainder.Length > 200)
                            {
                                replaceWithText = remainder.ToString().Substring(0, 197) + "#|#";
                                this.mWordApp.Selection.Find.Execute(ref findText, ref falseValue, ref trueValue, ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue, ref replaceWithText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue, ref falseValue);
                                remainder = remainder.Substring(197, remainder.Length - 197);
                            }
                            else
                            {
                                replaceWithText = remainder.ToString();
                                this.mWordApp.Selection.Find.Execute(ref findText, ref falseValue, ref trueValue, ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue, ref replaceWithText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue, ref falseValue);
                                remainder = "";
                            }
                        }
                    }
                }
            }
            // Collapses the selection and moves the cursor to the start of the document after all
            // replacements.
            object units = WdUnits.wdStory;
            object extend = WdMovementType.wdMove;
            this.mWordApp.Selection.HomeKey(ref units, ref extend);
        }

        private void findAndReplaceHeaderFooter()
        {
        }

        /// <summary>
        /// Saves the active document as PDF next to it, replacing every ".doc" in the full path
        /// with ".pdf", and opens the PDF when pOpenfile is set. Word is closed whether or not the
        /// save worked. On failure pPath is "" and false is returned.
        /// </summary>
        private bool convertToPDF(out string pPath, bool pOpenfile)
        {
            bool converted = false;
            try
            {
                object missing = Type.Missing;
                object fileFormat = WdSaveFormat.wdFormatPDF;
                object fileName = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                pPath = fileName.ToString();
                ((_Document)this.mWordApp.ActiveDocument).SaveAs(ref fileName, ref fileFormat, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                if(pOpenfile)
                    Process.Start(pPath);

                converted = true;
            }
            catch
            {
                pPath = "";
            }
            this.closeWord();
            return converted;
        }

        /// <summary>
        /// Closes all open documents and quits Word. Errors are only logged, so calling this from
        /// the catch block in generateDocument does not replace the original exception.
        /// </summary>
        private void closeWord()
        {
            try
            {
                if (this.mWordApp != null)
                {
                    object save = Type.Missing;
                    mWordApp.Documents.Close(ref save, ref save, ref save);
                    ((_Application)this.mWordApp).Quit(ref save, ref save, ref save);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.FullLogging);
            }
        }

        /// <summary>
        /// Defaults are set before the query so they remain when the order has no header row: no
        /// contact, default tax rate, and the current time as delivery date. Columns are read by
        /// position, so the SELECT order must match the row indexes below. Only the first row is
        /// used.
        /// </summary>
        private void getHeaderInfo()
        {
            this.mSupplierContactID = -1;
            this.mTaxPercentage = Convert.ToDecimal(JalvaVel.SdlCache.GetTaxInfo(JalvaVel.SdlCache.GetDefaultTaxID()).mPercentage);
            this.mDeliveryDateTime = DateTime.Now;

            string sqlString = string.Empty;

            sqlString = "SELECT SupplierContactID,TaxPercent,DeliveryDateTime,DiscountAmount,DiscountInclTax,SupplierID,"
                        + "DeliveryCost,DeliveryCostInclTax,InternalOrderNumber FROM SdlPurchaseOrderHeader "
                        + "WHERE OrderNumber=" + SdlDB.SQLString(this.mOrderNo, false);

            DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlString));

            if (table.Rows.Count <= 0)
            {
                return;
            }

            foreach (DataRow row in table.Rows)
            {
                mSupplierContactID = SdlDB.SQLGetId(row[0]);
                mTaxPercentage = SdlDB.SQLGetDecimal(row[1]);
                mDeliveryDateTime = SdlDB.SQLGetDateTime(row[2]);

                decimal discountAmt = SdlDB.SQLGetDecimal(row[3]);
                // Flag read from DiscountInclTax; when set, the stored discount is treated as
                // tax-inclusive and split. Example at 15 percent: 115 gives tax 15 and amount 100.
                bool excTax = SdlDB.SQLGetBoolean(row[4]);
                mSupplierName = SdlCache.GetAccountName(SdlDB.SQLGetId(row[5]));
                mSupplierID = SdlDB.SQLGetId(row[5]);

                decimal deliveryCost = SdlDB.SQLGetDecimal(row[6]);
                bool deliveryCostIncTax = SdlDB.SQLGetBoolean(row[7]);
                mInternalOrderNo = SdlDB.SQLGetString(row[8]);

                if (excTax)
                {
                    mDiscountAmount = removeTax(this.mTaxPercentage, discountAmt);
                    this.mDiscountTaxAmount = getTaxAmount(this.mTaxPercentage, discountAmt);
                }
                else
                {
                    this.mDiscountAmount = discountAmt;
                    this.mDiscountTaxAmount = 0;
                }

                // Delivery cost is split the same way when DeliveryCostInclTax is set; otherwise
                // it is kept as stored with zero tax.
                if (deliveryCostIncTax)
                {
                    this.mDeliveryAmount = removeTax(this.mTaxPercentage, deliveryCost);
                    this.mDeliveryTaxAmount = getTaxAmount(this.mTaxPercentage, deliveryCost);
                }
                else
                {
                    this.mDeliveryAmount = deliveryCost;
                    this.mDeliveryTaxAmount = 0M;
                }

                return;
            }
        }

        /// <summary>
        /// Adds tax to an amount without it: 100 at 15 percent gives 115.
        /// </summary>
        private static double addTax(double pTaxPercentage, double pAmountExcl)
        {
            return pAmountExcl * (1.0 + pTaxPercentage / 100.0);
        }

        private static decimal removeTax(decimal pTaxPercentage, decimal pAmountInc)
        {
            return pAmountInc - getTaxAmount(pTaxPercentage, pAmountInc);
        }

        /// <summary>
        /// Tax contained in a tax-inclusive amount: 115 - 115 / 1.15 = 15 at 15 percent.
        /// </summary>
        private static decimal getTaxAmount(decimal pTaxPercentage, decimal pAmountIncl)
        {
            return pAmountIncl - pAmountIncl / (1 + pTaxPercentage / 100M);
        }

        /// <summary>
        /// Reads the order's detail lines by position from SdlPurchaseOrderDetail; an order without
        /// lines gives an empty list.
        /// </summary>
        private List<PurchaseOrderDetailsStruct> getProductsList()
        {
            List<PurchaseOrderDetailsStruct> productsList = new List<PurchaseOrderDetailsStruct>();
            string sqlString = string.Empty;

            sqlString = "SELECT ProductID,Remarks,UnitsOrdered,PriceIncl,ExcludeVat FROM SdlPurchaseOrderDetail "
                        + "WHERE OrderNumber=" + SdlDB.SQLString(this.mOrderNo, false);

            DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlString));

            if (table.Rows.Count <= 0)
            {
                return productsList;
            }

            foreach (DataRow row in table.Rows)
            {
                PurchaseOrderDetailsStruct poDetails = new PurchaseOrderDetailsStruct();
                poDetails.ProductID = SdlDB.SQLGetId(row[0]);
                poDetails.Remarks = SdlDB.SQLGetString(row[1]);
                poDetails.UnitsOrdered = SdlDB.SQLGetDecimal(row[2]);
                poDetails.PriceIncl = SdlDB.SQLGetDecimal(row[3]);
                poDetails.ExcludeTax = SdlDB.SQLGetBoolean(row[4]);
                productsList.Add(poDetails);
            }
            return productsList;
        }

        private void applicationEvents_Event_Quit()
        {
            this.mWordApp = null;
        }

        /// <summary>
        /// Each character that is invalid in a file name or path is replaced by "-", so an order
        /// number can be used in the Temp file name.
        /// </summary>
        public string cleanFileName(string pFileName)
        {
            string str = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            Regex regex = new Regex(string.Format("[{0}]", (object)Regex.Escape(str)));
            return regex.Replace(pFileName, "-");
        }
    }

}
