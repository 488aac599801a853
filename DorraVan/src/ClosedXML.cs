/*
 * Wraps a ClosedXML workbook for two jobs: building report spreadsheets cell by cell, and reading
 * spreadsheets into the application's database. For a report, the constructor creates the
 * workbook, a first sheet and a timestamped temp path. The value, formula and formatting methods
 * then act on mWorkSheet, the current sheet, which addSheet and setActiveSheet switch, and
 * showExcel or SaveExcel protect and save the file, with showExcel also opening it. Each import
 * method loads a file into mWorkBook and mWorkSheet, turns part of its first sheet into a
 * DataTable of strings through import, reads rows by column position, saves through SdlDB.DBServer
 * and reloads SdlCache lists. Because reports and imports share mWorkBook and mWorkSheet, an
 * import on an instance replaces any report being built on it. Many cell, row and column methods
 * do nothing for a non-positive row or column, while others pass the numbers straight to
 * ClosedXML.
 */
using ClosedXML.Excel;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
namespace DorraVan
{
    public partial class ClosedXML
    {
        /// <summary>
        /// Only setCellValue raises this. Both counters start at 0 and are never lowered, not even
        /// by DeleteRow, DeleteCol or row insertions, so after a deletion they can point past the
        /// real content.
        /// </summary>
        private int mLastCol;
        /// <summary>
        /// Raised by setCellValue and setRow. A report that writes nothing through this class keeps
        /// it at 0.
        /// </summary>
        private int mLastRow;
        /// <summary>
        /// Full path of the report file, set once in the constructor. showExcel rewrites it after
        /// an .xlsx-to-.xls rename. The import methods never read it.
        /// </summary>
        private string mFileName;
        /// <summary>
        /// Null after a constructor or save failure, so every later call on the instance fails.
        /// Each import method replaces it with the workbook it loads, which discards any report in
        /// progress.
        /// </summary>
        private XLWorkbook mWorkBook;
        /// <summary>
        /// The sheet that every value, formula and formatting call writes to. It is set by
        /// addSheet, setActiveSheet and each import (to sheet 1). ImportRevenueProjections sets it
        /// to null once the rows are parsed.
        /// </summary>
        private IXLWorksheet mWorkSheet;

        public int LastCol
        {
            get { return mLastCol; }
        }

        public int LastRow
        {
            get { return mLastRow; }
        }

        /// <summary>
        /// Filled only by ImportProducts, which replaces the list at the start of each call, so it
        /// holds the products saved by the most recent import. Each entry was saved with a positive
        /// ProductID.
        /// </summary>
        public List<SdhProduct> AddedProducts { get; set; }

        /// <summary>
        /// Also reset by each ImportProducts call. It holds the objects built from the sheet rows
        /// whose names matched a cached product, not the cached products themselves, so their
        /// fields are whatever the row and the blank product supplied.
        /// </summary>
        public List<SdhProduct> ExistingProducts { get; set; }

        /// <summary>
        /// The aliases share numeric values with Bottom and All. So a switch over this enum takes
        /// one case per value, and the eight cases in applyBorders (Top, Bottom, Left, Right, All,
        /// inside, outside, bsNone) cover every member, aliases included.
        /// </summary>
        public enum BorderSide
        {
            Top = 0,
            Bottom = 1,
            Right = 2,
            Left = 3,
            All = 4,
            // the names the report callers use: Excel's edge names, the inside or outside lines of a range,
            // no lines, and the weights (the weight comes from setBorders/setBordersThin, so these mean all sides)
            bottom = Bottom,
            EdgeBottom = Bottom,
            /// <summary>
            /// Maps to ClosedXML's InsideBorder: only the lines between cells of the range, with
            /// the outer edge untouched.
            /// </summary>
            inside = 5,
            outside = 6,
            /// <summary>
            /// Clears both the outside and the inside lines. The colour and the style weight passed
            /// in are ignored for this value.
            /// </summary>
            bsNone = 7,
            Medium = All,
            Thin = All,
        }

        /// <summary>
        /// The text number format ("@"), for setRowFormat/setColFormat.
        /// </summary>
        public string mTextFormat = "@";

        /// <summary>
        /// One parsed row of a revenue projection sheet. Rows are held in memory until the whole
        /// sheet has parsed. Array index 0 to 11 is written to columns ConfirmedAmount1 to 12 and
        /// ProvisionalAmount1 to 12, one position higher.
        /// </summary>
        private struct RevenueStruct
        {
            public int RevenueID;
            public DateTime RevenueDate;
            public decimal[] ConfirmedAmounts;
            public decimal[] ProvisionalAmounts;
        }

        public ClosedXML(string pReportName)
        {
            // A '/' in the report name would be read as a folder separator in the path, so it is
            // replaced.
            if (pReportName.Contains("/"))
            {
                pReportName = pReportName.Replace('/', '-');
            }
            try
            {
                // The timestamp only goes down to the second, so two reports with the same name
                // made within one second share a file, and the older one is deleted first.
                mFileName = SdlDB.DefaultReportsPath + "Custom\\Temp\\" + pReportName + "_";
                // The date and time parts are not zero-padded, so day 5 and minute 7 appear as "5"
                // and "7". Different moments can therefore build the same name, and the delete
                // below handles a clash as well.
                mFileName = mFileName + DateTime.Now.Day.ToString() + "_";
                mFileName = mFileName + DateTime.Now.Month.ToString() + "_";
                mFileName = mFileName + DateTime.Now.Year.ToString() + "_";
                mFileName = mFileName + DateTime.Now.Hour.ToString() + "_";
                mFileName = mFileName + DateTime.Now.Minute.ToString() + "_";
                mFileName += DateTime.Now.Second.ToString();
                mFileName += ".xlsx";
                if (File.Exists(mFileName))
                {
                    File.Delete(mFileName);
                }
                // The default font size is set on the workbook before addSheet runs, so the first
                // sheet and any sheet added later start from size 8.
                mWorkBook = new XLWorkbook();
                mWorkBook.Style.Font.FontSize = 8d;
                // The report name also becomes the first sheet's name, after doReplace cleans and
                // shortens it to 31 characters.
                addSheet(pReportName);
            }
            catch (Exception ex)
            {
                // A failure here leaves the workbook null, and every later call on this instance
                // then throws.
                mWorkBook = null;
                mWorkSheet = null;
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Writes a ready-made workbook, given as bytes, to the same temp folder and with the same
        /// timestamp naming as the constructor, then opens it. It returns the path used: "" when
        /// pFileBytes is null, since nothing is written then, or the .xls name after a rename.
        /// </summary>
        public static string SaveAndOpenReportFromBytes(byte[] pFileBytes, string pReportName)
        {
            if (pReportName.Contains("/"))
            {
                pReportName = pReportName.Replace('/', '-');
            }
            // Starts empty so that a null byte array returns "", and so that the catch's
            // File.Exists check has a value even when the failure comes before the name is built.
            string fileName = "";
            try
            {
                if (pFileBytes != null)
                {
                    fileName = SdlDB.DefaultReportsPath + "Custom\\Temp\\" + pReportName + "_";
                    fileName = fileName + DateTime.Now.Day.ToString() + "_";
                    fileName = fileName + DateTime.Now.Month.ToString() + "_";
                    fileName = fileName + DateTime.Now.Year.ToString() + "_";
                    fileName = fileName + DateTime.Now.Hour.ToString() + "_";
                    fileName = fileName + DateTime.Now.Minute.ToString() + "_";
                    fileName += DateTime.Now.Second.ToString();
                    fileName += ".xlsx";
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        using (BinaryWriter writer = new BinaryWriter(fileStream))
                        {
                            // BinaryWriter.Write(byte[]) writes the bytes as they are, with no
                            // length prefix, so the file holds exactly pFileBytes.
                            writer.Write(pFileBytes);
                        }
                    }
                    try
                    {
                        if (File.Exists(fileName))
                        {
                            // Opens the file with whatever program is registered for its
                            // extension.
                            System.Diagnostics.Process.Start(fileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // When no program is registered for .xlsx, the file is renamed to .xls and
                        // opened again, and the returned name reflects the rename.
                        if (ex.ToString().Contains("%1 is not a valid Win32 application"))
                        {
                            // File.Move throws when an .xls of the same name already exists. That
                            // exception reaches the outer catch while fileName still ends in
                            // .xlsx, so the message then reports an open failure at the .xlsx
                            // path.
                            File.Move(fileName, fileName.Replace(".xlsx", ".xls"));
                            fileName = fileName.Replace(".xlsx", ".xls");
                            if (File.Exists(fileName))
                            {
                                System.Diagnostics.Process.Start(fileName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message reports an open failure when the file exists on disk, and a save
                // failure otherwise.
                string message = "There was a problem while " + (File.Exists(fileName) ? "Opening the file at: " + fileName : "Saving the file.");
                SdlDB.WriteLog(message + "\t\t" + ex.ToString());
                MessageBox.Show(message, "Semper Reports", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // After a failure reported in the catch, the returned path can still name a file that
            // was written but never opened.
            return fileName;
        }

        /// <summary>
        /// Runs protect, then select sheet 1, then save, then addCharts, then open, in that order.
        /// addCharts therefore runs only after the file is on disk. With a null workbook, the first
        /// member access throws, and the catch reports a save failure.
        /// </summary>
        public void showExcel()
        {
            try
            {
                // Any sheet already protected keeps its own password; only unprotected sheets get
                // the super password.
                if (SdlDB.DBServer.GetActiveVenue().ProtectReports)
                {
                    // Protection is applied to every sheet just before saving, so formatting calls
                    // made after showExcel would be acting on protected sheets.
                    foreach (IXLWorksheet worksheet in mWorkBook.Worksheets)
                    {
                        if (!worksheet.Protection.IsProtected)
                        {
                            worksheet.Protect(SdlDB.getSuperPassword());
                        }
                    }
                }
                // Selects the first sheet before saving, so later calls on this instance work on
                // sheet 1.
                setActiveSheet(1);
                mWorkBook.SaveAs(mFileName);
                addCharts();
                try
                {
                    if (File.Exists(mFileName))
                    {
                        System.Diagnostics.Process.Start(mFileName);
                    }
                }
                catch (Exception ex)
                {
                    if (ex.ToString().Contains("%1 is not a valid Win32 application"))
                    {
                        File.Move(mFileName, mFileName.Replace(".xlsx", ".xls"));
                        // mFileName is kept in step with the renamed file so that later saves and
                        // messages use the new name.
                        mFileName = mFileName.Replace(".xlsx", ".xls");
                        if (File.Exists(mFileName))
                        {
                            System.Diagnostics.Process.Start(mFileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while opening, leaves the instance without a
                // workbook, so showExcel or SaveExcel cannot be retried on it.
                mWorkBook = null;
                mWorkSheet = null;
                string message = "There was a problem while " + (File.Exists(mFileName) ? "Opening the file at: " + mFileName : "Saving the file.");
                SdlDB.WriteLog(message + "\t\t" + ex.ToString());
                MessageBox.Show(message, "Semper Reports", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Saves the same way as showExcel but does not open the file and has no .xls fallback. It
        /// returns the saved path for the caller to use.
        /// </summary>
        public string SaveExcel()
        {
            try
            {
                if (SdlDB.DBServer.GetActiveVenue().ProtectReports)
                {
                    foreach (IXLWorksheet worksheet in mWorkBook.Worksheets)
                    {
                        if (!worksheet.Protection.IsProtected)
                        {
                            worksheet.Protect(SdlDB.getSuperPassword());
                        }
                    }
                }
                setActiveSheet(1);
                mWorkBook.SaveAs(mFileName);
                // addCharts runs after SaveAs, the same order as in showExcel. Only then is the
                // file checked on disk and its path returned.
                addCharts();
                // Returns an empty string when the save did not produce a file, and also on any
                // exception.
                if (File.Exists(mFileName))
                {
                    return mFileName;
                }
            }
            catch (Exception ex)
            {
                mWorkBook = null;
                mWorkSheet = null;
                string message = "There was a problem while " + (File.Exists(mFileName) ? "Opening the file at: " + mFileName : "Saving the file.");
                SdlDB.WriteLog(message + "\t\t" + ex.ToString());
                MessageBox.Show(message, "Semper Reports", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts a worksheet range into a DataTable with one string column per range column and
        /// one row per range row. Every import method gets its data through this, and they read
        /// cells by index with getValue. It returns a table even for an empty range, never null.
        /// </summary>
        private DataTable import(IXLRange pRange)
        {
            DataTable dataTable = new DataTable();
            int column = 1;
            foreach (IXLRangeColumn rangeColumn in pRange.Columns())
            {
                // Columns are named "1", "2", and so on, in order; the import methods read them by
                // position only.
                dataTable.Columns.Add(column.ToString());
                column++;
            }
            foreach (IXLRangeRow rangeRow in pRange.Rows())
            {
                // Adds an empty row, and the loop below fills it in place by column index. Every
                // value is stored as text, so callers convert as needed.
                dataTable.Rows.Add(new object[0]);
                column = 0;
                foreach (IXLCell cell in rangeRow.Cells())
                {
                    dataTable.Rows[dataTable.Rows.Count - 1][column] = cell.Value.ToString();
                    column++;
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Returns the raw table for the caller to map, or null after showing a message when the
        /// file cannot be opened or read, so callers must check for null. It also replaces
        /// mWorkBook and mWorkSheet.
        /// </summary>
        public DataTable ImportGlCodes(string pFilePath)
        {
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets sheets = mWorkBook.Worksheets;
                mWorkSheet = sheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();
                // Reads a fixed 22 columns from row 1 down to the last used row, so any header row
                // is returned too. An empty sheet makes LastRowUsed null, and the catch reports
                // it.
                return import(mWorkSheet.Range(1, 1, lastRowUsed, 22));
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                SdlDB.WriteLog(ex);
            }
            return null;
        }

        public void ImportContacts(string pFilePath)
        {
            // The wait dialog is created before the file is opened. It is killed in the outer
            // catch and again at the end, so on an open failure kill runs twice.
            FennolioWaitDiag fennolioWaitDiag = new FennolioWaitDiag("Opening Document\n\nPlease wait...", "");
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets sheets = mWorkBook.Worksheets;
                mWorkSheet = sheets.Worksheet(1);

                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();
                // In 1-based columns: 1 first name, 2 last name, 3 cell, 4 home phone, 5 home fax,
                // 6 work phone, 7 work fax, 8 email, 9 comment, 10 postal address, 11–14 more
                // postal lines, 15 home address, 16–19 more home lines, 20 arrival, 21 departure,
                // 22 room name.
                DataTable dataTable = import(mWorkSheet.Range(1, 1, lastRowUsed, 22));

                if (dataTable != null)
                {
                    bool hasErrors = false;
                    // Every row counts, including the first, so a header row is imported as a
                    // contact unless its second cell is blank.
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        fennolioWaitDiag.changeLabel(string.Concat(new object[] { "Importing Contact ", i + 1, " of ", dataTable.Rows.Count, "\n\nPlease wait..." }));
                        try
                        {
                            // Last name in column 2 is required. Rows without it are logged and
                            // counted as errors, and nothing is saved for them.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[1])))
                            {
                                SdlDB.WriteLog(new Exception(string.Concat(new object[] { "Could not import contact ", i + 1, " of ", dataTable.Rows.Count, " -  No Last name specified" })));
                                hasErrors = true;
                                continue;
                            }
                            // Loading ID -1 gives a new, blank contact to fill, so every row
                            // creates a new contact, with no check for duplicates.
                            SdlContact sdlContact = SdlDB.DBServer.LoadContact(-1);
                            // Each field is set only when its cell is non-blank, so a blank cell
                            // keeps whatever value the freshly loaded contact already holds.
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[0])))
                            {
                                sdlContact.Firstname = getValue(dataTable.Rows[i].ItemArray[0]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[1])))
                            {
                                sdlContact.Lastname = getValue(dataTable.Rows[i].ItemArray[1]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[2])))
                            {
                                sdlContact.TelNumberCell = getValue(dataTable.Rows[i].ItemArray[2]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[3])))
                            {
                                sdlContact.TelNumberHome = getValue(dataTable.Rows[i].ItemArray[3]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[4])))
                            {
                                sdlContact.FaxNumberHome = getValue(dataTable.Rows[i].ItemArray[4]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[5])))
                            {
                                sdlContact.TelNumberWork = getValue(dataTable.Rows[i].ItemArray[5]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[6])))
                            {
                                sdlContact.FaxNumberWork = getValue(dataTable.Rows[i].ItemArray[6]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[7])))
                            {
                                sdlContact.EmailAddress = getValue(dataTable.Rows[i].ItemArray[7]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[8])))
                            {
                                sdlContact.Comment = getValue(dataTable.Rows[i].ItemArray[8]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[9])))
                            {
                                sdlContact.AddressPostalAddress = getValue(dataTable.Rows[i].ItemArray[9]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[10])))
                            {
                                // Columns 11–14 are appended to the postal address from column 10
                                // as extra lines separated by CRLF. Columns 16–19 do the same for
                                // the home address from column 15.
                                sdlContact.AddressPostalAddress = string.Concat(
                                    sdlContact.AddressPostalAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[10])
                                );
                            }
                            // Each extra line is appended even when column 10 was blank, so the
                            // stored address then starts with a CRLF after whatever the blank
                            // contact held.
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[11])))
                            {
                                sdlContact.AddressPostalAddress = string.Concat(
                                    sdlContact.AddressPostalAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[11])
                                );
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[12])))
                            {
                                sdlContact.AddressPostalAddress = string.Concat(
                                    sdlContact.AddressPostalAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[12])
                                );
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[13])))
                            {
                                sdlContact.AddressPostalAddress = string.Concat(
                                    sdlContact.AddressPostalAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[13])
                                );
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[14])))
                            {
                                sdlContact.AddressHomeAddress = getValue(dataTable.Rows[i].ItemArray[14]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[15])))
                            {
                                sdlContact.AddressHomeAddress = string.Concat(
                                    sdlContact.AddressHomeAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[15])
                                );
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[16])))
                            {
                                sdlContact.AddressHomeAddress = string.Concat(
                                    sdlContact.AddressHomeAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[16])
                                );
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[17])))
                            {
                                sdlContact.AddressHomeAddress = string.Concat(
                                    sdlContact.AddressHomeAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[17])
                                );
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[18])))
                            {
                                sdlContact.AddressHomeAddress = string.Concat(
                                    sdlContact.AddressHomeAddress,
                                    "\r\n",
                                    getValue(dataTable.Rows[i].ItemArray[18])
                                );
                            }
                            // sdlContact is passed by ref, and the ContactID it carries after the
                            // call is the one AddContact links the reservation to. A reservation
                            // is only tried once the contact has been saved.
                            if (SdlDB.DBServer.SaveContact(ref sdlContact, SdlCache.ActiveUserID))
                            {
                                //
                                // RESERVATION
                                // 
                                if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[19])) &&
                                    !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[20])) &&
                                    !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[21])))
                                {
                                    try
                                    {
                                        SdhReservation sdlReservation = SdlDB.DBServer.LoadReservation();
                                        // getDateValue expects day-first text such as
                                        // "05/11/2023". Other text goes to DateTime.Parse, and any
                                        // exception lands in the inner catch below.
                                        sdlReservation.DateArrival = getDateValue(dataTable.Rows[i].ItemArray[19]);
                                        sdlReservation.DateDeparture = getDateValue(dataTable.Rows[i].ItemArray[20]);

                                        // A stay must span at least one night; same-day or
                                        // reversed dates are rejected.
                                        if (sdlReservation.DateDeparture.Date <= sdlReservation.DateArrival.Date)
                                        {
                                            SdlDB.WriteLog(new Exception(string.Concat(new string[] { "Could not import contact ", sdlContact.Firstname, " ", sdlContact.Lastname, " - Incorrect date format " })));
                                            hasErrors = true;
                                            // By this point the contact is already saved, so
                                            // continue only drops the reservation and moves on to
                                            // the next row.
                                            continue;
                                        }
                                        string productString = getValue(dataTable.Rows[i].ItemArray[21]);

                                        // The room is found by the exact name from column 22
                                        // through SdlCache.GetProductID. A result of zero or less
                                        // means no match.
                                        sdlReservation.ProductID = SdlCache.GetProductID(productString);
                                        if (sdlReservation.ProductID <= 0)
                                        {
                                            SdlDB.WriteLog(new Exception("Could not import reservation for contact : " + sdlContact.Firstname + " " + sdlContact.Lastname + "\n could not find room :" + productString));
                                            // An unknown room is logged but, unlike the other
                                            // failures, not counted in hasErrors.
                                            continue;
                                        }

                                        // Overlapping bookings on the same room are still saved,
                                        // but marked IsTempStorage instead of being rejected.
                                        sdlReservation.IsTempStorage = SdlDB.DBServer.CountReservationsOnProduct1(sdlReservation.DateArrival, sdlReservation.DateDeparture, "", "", sdlReservation.ProductID, sdlReservation.ReservationID) > 0;

                                        // Each imported reservation gets one adult. No other
                                        // reservation field is taken from the sheet.
                                        sdlReservation.Adults = 1;
                                        SdlDB.DBServer.AddContact(ref sdlReservation, sdlContact.ContactID );
                                        if (!SdlDB.DBServer.SaveReservation(ref sdlReservation, SdlCache.ActiveUserID))
                                        {
                                            SdlDB.WriteLog(new Exception("Could not import reservation for contact : " + sdlContact.Firstname + " " + sdlContact.Lastname));
                                            hasErrors = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        SdlDB.WriteLog(ex);
                                    }
                                }
                            }
                            else
                            {
                                SdlDB.WriteLog(new Exception("Could not import contact : " + sdlContact.Firstname + " " + sdlContact.Lastname));
                                hasErrors = true;
                            }
                        }
                        catch (Exception ex2)
                        {
                            // The wait dialog is closed on the first failed row, but the loop
                            // keeps going, and changeLabel is still called on it for later rows.
                            fennolioWaitDiag.kill();
                            MessageBox.Show("There was a problem importing the Contact", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            SdlDB.WriteLog(ex2);
                        }
                    }

                    // One summary message is shown after all rows. Which rows failed is only
                    // recorded in the log.
                    if (hasErrors)
                    {
                        MessageBox.Show("There was a problem importing some contacts", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        MessageBox.Show("Contacts imported successfully", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex)
            {
                if (fennolioWaitDiag != null)
                {
                    fennolioWaitDiag.kill();
                }
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                SdlDB.WriteLog(ex);
            }
            fennolioWaitDiag.kill();
        }

        /// <summary>
        /// Records stock take counts for pStockTakeScheduleID from the first sheet, then completes
        /// that schedule. In 1-based columns: 1 product name, 4 main quantity, 5 small product
        /// name, 7 small quantity, and columns 3 to 6 decide whether a row has content. Problems
        /// are returned line by line in pErrorMessage.
        /// </summary>
        public void ImportStockTake(string pFilePath, int pStockTakeScheduleID, int pStorageAreaID, out string pErrorMessage)
        {
            pErrorMessage = "";
            FennolioWaitDiag fennolioWaitDiag = new FennolioWaitDiag("Opening Document\n\nPlease wait...", "");
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets sheets = mWorkBook.Worksheets;
                mWorkSheet = sheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();
                DataTable dataTable = import(mWorkSheet.Range(1, 1, lastRowUsed, 8));
                if (dataTable != null)
                {
                    // productCount is the total shown in the wait dialog and productNumber is the
                    // running position. The count is filled on the first pass of the loop.
                    int productCount = 0;
                    int productNumber = 0;
                    // For .csv input the whole line is assumed to land in the second column and is
                    // split on commas. ItemArray returns a copy, though, so these assignments do
                    // not change the rows.
                    if (Path.GetExtension(pFilePath) == ".csv")
                    {
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            string[] values = dataTable.Rows[i].ItemArray[1].ToString().Split(',');
                            for (int j = 0; j < values.Length; j++)
                            {
                                dataTable.Rows[i].ItemArray[j + 1] = values[j].Trim();
                            }
                        }
                    }
                    // Starts at index 2, so the first two rows are treated as headers, and it runs
                    // up to Rows.Count inclusive. On the last pass, Rows[Rows.Count] throws, and
                    // the catch below swallows it because product is still null.
                    for (int i = 2; i <= dataTable.Rows.Count; i++)
                    {
                        SdhProduct product = null;
                        // The total is counted once, on the first pass, for the progress label.
                        // The inner loop stops before the last row, so the shown total can be one
                        // short of the rows actually imported.
                        if (productCount == 0)
                        {
                            for (int j = 2; j < dataTable.Rows.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(getValue(dataTable.Rows[j].ItemArray[0])))
                                {
                                    if (!string.IsNullOrEmpty(getValue(dataTable.Rows[j].ItemArray[2])) ||
                                        !string.IsNullOrEmpty(getValue(dataTable.Rows[j].ItemArray[3])) ||
                                        !string.IsNullOrEmpty(getValue(dataTable.Rows[j].ItemArray[4])) ||
                                        !string.IsNullOrEmpty(getValue(dataTable.Rows[j].ItemArray[5])))
                                    {
                                        productCount++;
                                    }
                                }
                            }
                        }
                        try
                        {
                            // Rows with no product name are skipped silently, with no entry in
                            // pErrorMessage.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[0])))
                            {
                                continue;
                            }
                            // Rows whose columns 3 to 6 are all blank are also skipped silently,
                            // and the counting loop above leaves them out as well.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[2])) &&
                                string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[3])) &&
                                string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[4])) &&
                                string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[5])))
                            {
                                continue;
                            }
                            // The counter advances before the empty-quantity check, so rows
                            // rejected for an empty value still use a number in the progress
                            // label.
                            productNumber++;
                            fennolioWaitDiag.changeLabel("Importing product " + productNumber.ToString() + " of " + productCount.ToString() + "\n\nPlease wait...");
                            // A row is skipped when both the main quantity in column 4 and the
                            // small-unit quantity in column 7 are blank.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[3])) && string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[6])))
                            {
                                pErrorMessage = pErrorMessage + "\n" + getValue(dataTable.Rows[i].ItemArray[0]) + " (Value is empty)";
                                continue;
                            }
                            string productName = getValue(dataTable.Rows[i].ItemArray[0]);
                            // The match is exact and case-sensitive on the name, and takes the
                            // first cached product that is both active and a stock item. Inactive
                            // or non-stock products with the same name are passed over.
                            foreach (SdhProduct cachedProduct in SdlCache.Products)
                            {
                                if (cachedProduct.IsActive && cachedProduct.IsStockItem && cachedProduct.Name == productName)
                                {
                                    product = cachedProduct;
                                    break;
                                }
                            }
                            if (product == null)
                            {
                                pErrorMessage = pErrorMessage + "\n" + productName + " (Could not find product)";
                                continue;
                            }
                            decimal quantity = 0;
                            string quantityText = getValue(dataTable.Rows[i].ItemArray[3]);
                            if (!string.IsNullOrEmpty(quantityText))
                            {
                                // Convert.ToDecimal follows the current culture. Text that is not
                                // a number throws, the catch below removes the product from the
                                // stock list, and the message is added to pErrorMessage.
                                quantity = Convert.ToDecimal(quantityText);
                            }
                            // Measurement types other than the three cases leave the entered
                            // number as it is. Example for non-bulk weight: 3 entered with
                            // SalesQuantity 500 gives 1,500. A SalesQuantity of zero or less
                            // leaves 3.
                            switch ((MeasurementTypes)product.MeasurementTypeID)
                            {
                                case MeasurementTypes.Unit:
                                    // Unit products keep only the whole part, e.g. 3.7 is recorded
                                    // as 3.
                                    quantity = (decimal)(int)quantity;
                                    break;
                                case MeasurementTypes.Weight:
                                    if (product.IsBulkProduct)
                                    {
                                        // Bulk weight is entered in kilograms and stored as
                                        // milligrams, e.g. 2.5 gives 2,500,000. Non-bulk weight is
                                        // scaled by SalesQuantity instead.
                                        quantity *= 1000000m;
                                    }
                                    else if (product.SalesQuantity > decimal.Zero)
                                    {
                                        quantity *= product.SalesQuantity;
                                    }
                                    break;
                                case MeasurementTypes.Volume:
                                    if (product.IsBulkProduct)
                                    {
                                        // Bulk volume is entered in litres and stored as
                                        // millilitres, e.g. 0.75 gives 750.
                                        quantity *= 1000m;
                                    }
                                    else if (product.SalesQuantity > decimal.Zero)
                                    {
                                        quantity *= product.SalesQuantity;
                                    }
                                    break;
                            }
                            // Loose small units from column 5 (product name) and column 7 (count)
                            // are added on top of the main quantity, each scaled by its own
                            // SalesQuantity.
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[4])) && !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[6])))
                            {
                                // The small product is looked up separately: it must be an active
                                // product flagged IsSmallProduct, and it need not be a stock item.
                                // If none matches, nothing is added and nothing is reported.
                                SdhProduct smallProduct = null;
                                try
                                {
                                    string smallProductName = getValue(dataTable.Rows[i].ItemArray[4]);
                                    smallProduct = SdlCache.Products.FirstOrDefault(p => p.IsSmallProduct && p.IsActive && p.Name == smallProductName);
                                    if (smallProduct != null)
                                    {
                                        // Unlike the main quantity, the small count is not
                                        // truncated for Unit products, so 1.5 small items count as
                                        // 1.5 × SalesQuantity.
                                        decimal smallQuantity = Convert.ToDecimal(getValue(dataTable.Rows[i].ItemArray[6]));
                                        if (smallProduct.SalesQuantity > decimal.Zero)
                                        {
                                            // Example: 2 small items with SalesQuantity 330 add
                                            // 660 to the quantity already scaled above.
                                            quantity += smallQuantity * smallProduct.SalesQuantity;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (smallProduct != null)
                                    {
                                        pErrorMessage = pErrorMessage + "\n" + smallProduct.Name + " (" + ex.Message + ")";
                                    }
                                }
                            }
                            // Each recording is stamped with DateTime.Now at the moment of saving,
                            // so rows from one import carry slightly different times.
                            SdlDB.DBServer.SaveStockTakeRecording(pStockTakeScheduleID, product.ProductID, SdlCache.ActiveUserID, DateTime.Now, quantity, pStorageAreaID);
                        }
                        catch (Exception ex)
                        {
                            if (product != null)
                            {
                                // If anything fails while recording a product, that product is
                                // taken off the stock list and reported in pErrorMessage instead
                                // of being left half-recorded.
                                SdlDB.DBServer.RemoveProductFromStockList(pStockTakeScheduleID, product.ProductID);
                                pErrorMessage = pErrorMessage + "\n" + product.Name + " (" + ex.Message + ")";
                            }
                        }
                    }
                    // The schedule is completed even when some rows failed. Those failures are
                    // returned in pErrorMessage.
                    if (SdlDB.DBServer.CompleteStockTakeSchedule(pStockTakeScheduleID, SdlCache.ActiveUserID))
                    {
                        SdlDB.DBServer.AddActivity("User completed stock take #" + pStockTakeScheduleID.ToString(), ActivityCategory.Stock, -1, SdlCache.ActiveUserID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other imports, an open failure is only logged. No message box is
                // shown, so the caller sees nothing but an empty pErrorMessage.
                SdlDB.WriteLog(ex);
            }
            fennolioWaitDiag.kill();
        }

        /// <summary>
        /// Creates one account per row from the first 17 columns, reporting only a saved count. In
        /// 1-based columns: 1 name, 2 country, 3 account number, 4 VAT number, 5 phone, 6 fax, 7
        /// email, 8–12 postal country, province, city, address, code, and 13–17 the same for the
        /// work address.
        /// </summary>
        public void ImportCompanies(string pFilePath)
        {
            FennolioWaitDiag fennolioWaitDiag = new FennolioWaitDiag("Opening Document\n\nPlease wait...", "");
            int savedCount = 0;
            // rowCount is every row in the table, header and blank-name rows included, so those
            // rows count as not saved in the final "Saved n of m" message.
            int rowCount = 0;
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets sheets = mWorkBook.Worksheets;
                mWorkSheet = sheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();
                DataTable dataTable = import(mWorkSheet.Range(1, 1, lastRowUsed, 17));
                // Rows.Count is read before the null check; import never returns null, so the
                // check below never fails.
                rowCount = dataTable.Rows.Count;
                if (dataTable != null)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        fennolioWaitDiag.changeLabel(string.Concat(new object[] { "Importing Account ", i + 1, " of ", dataTable.Rows.Count, "\n\nPlease wait..." }));
                        try
                        {
                            // Rows with a blank name are skipped without a log entry.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[0])))
                            {
                                continue;
                            }
                            // LoadAccount(-1) gives a blank account, so each row creates a new
                            // account, with no check against existing accounts of the same name.
                            SdlAccount sdlAccount = SdlDB.DBServer.LoadAccount(-1);
                            // Every imported account gets type 3, and a filled VAT number in
                            // column 4 also marks it as taxed.
                            sdlAccount.accountTypeID = 3;
                            sdlAccount.name = getValue(dataTable.Rows[i].ItemArray[0]);
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[1])))
                            {
                                foreach (SdlCountry country in SdlCache.Countries)
                                {
                                    // Country names must match a cached name exactly, including
                                    // case. A name that does not match leaves the ID unchanged,
                                    // with no error.
                                    if (country.Name == getValue(dataTable.Rows[i].ItemArray[1]))
                                    {
                                        sdlAccount.countryID = country.ID;
                                        break;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[2])))
                            {
                                sdlAccount.AccountNumber = getValue(dataTable.Rows[i].ItemArray[2]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[3])))
                            {
                                sdlAccount.VATRegNumber = getValue(dataTable.Rows[i].ItemArray[3]);
                                sdlAccount.Taxed = true;
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[4])))
                            {
                                sdlAccount.telNo = getValue(dataTable.Rows[i].ItemArray[4]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[5])))
                            {
                                sdlAccount.faxNo = getValue(dataTable.Rows[i].ItemArray[5]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[6])))
                            {
                                sdlAccount.emailAddress = getValue(dataTable.Rows[i].ItemArray[6]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[7])))
                            {
                                foreach (SdlCountry country in SdlCache.Countries)
                                {
                                    if (country.Name == getValue(dataTable.Rows[i].ItemArray[7]))
                                    {
                                        sdlAccount.AddressPostalCntryID = country.ID;
                                        break;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[8])))
                            {
                                sdlAccount.AddressPostalProv = getValue(dataTable.Rows[i].ItemArray[8]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[9])))
                            {
                                sdlAccount.AddressPostalCity = getValue(dataTable.Rows[i].ItemArray[9]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[10])))
                            {
                                sdlAccount.AddressPostalAddress = getValue(dataTable.Rows[i].ItemArray[10]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[11])))
                            {
                                sdlAccount.AddressPostalCode = getValue(dataTable.Rows[i].ItemArray[11]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[12])))
                            {
                                foreach (SdlCountry country in SdlCache.Countries)
                                {
                                    if (country.Name == getValue(dataTable.Rows[i].ItemArray[12]))
                                    {
                                        sdlAccount.AddressWorkCntryID = country.ID;
                                        break;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[13])))
                            {
                                sdlAccount.AddressWorkProv = getValue(dataTable.Rows[i].ItemArray[13]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[14])))
                            {
                                sdlAccount.AddressWorkCity = getValue(dataTable.Rows[i].ItemArray[14]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[15])))
                            {
                                sdlAccount.AddressWorkAddress = getValue(dataTable.Rows[i].ItemArray[15]);
                            }
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[16])))
                            {
                                sdlAccount.AddressWorkCode = getValue(dataTable.Rows[i].ItemArray[16]);
                            }
                            // A failed save is not logged. It only shows in the count being lower.
                            if (SdlDB.DBServer.SaveAccount(ref sdlAccount, SdlCache.ActiveUserID))
                            {
                                savedCount++;
                            }
                            // Reloads all accounts after each row, even when the save failed, so
                            // the cache always matches the database. The cost grows with the size
                            // of the sheet.
                            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                        }
                        catch (Exception ex)
                        {
                            SdlDB.WriteLog(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                fennolioWaitDiag.kill();
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                SdlDB.WriteLog(ex);
            }
            fennolioWaitDiag.kill();
            // Also runs after a failure to open the file, and then reports "Saved 0 of 0".
            MessageBox.Show("Saved " + savedCount.ToString() + " of " + rowCount.ToString() + " rows", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Creates product types, subcategories and products from the first 15 columns, matched by
        /// name. New products go to AddedProducts, and names already in the cache go to
        /// ExistingProducts. Both lists are reset first, so they are empty if the file fails to
        /// open.
        /// </summary>
        public void ImportProducts(string pFilePath)
        {
            FennolioWaitDiag fennolioWaitDiag = new FennolioWaitDiag("Opening Document\n\nPlease wait...", "");
            AddedProducts = new List<SdhProduct>();
            ExistingProducts = new List<SdhProduct>();
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets sheets = mWorkBook.Worksheets;
                mWorkSheet = sheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();
                DataTable dataTable = import(mWorkSheet.Range(1, 1, lastRowUsed, 15));
                if (dataTable != null)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        fennolioWaitDiag.changeLabel(string.Concat(new object[] { "Importing Product ", i + 1, " of ", dataTable.Rows.Count, "\n\nPlease wait..." }));
                        try
                        {
                            // Rows with a blank product type (column 1) are skipped silently. So
                            // are rows with a blank product name (column 3), just below.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[0])))
                            {
                                continue;
                            }
                            // Columns are type, subcategory, name, description, price, cost price,
                            // then flag columns (sold, purchased, issued, stock, recipe, bulk),
                            // where any non-blank text counts as true, then measurement type,
                            // measurement name and barcode.
                            if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[2])))
                            {
                                continue;
                            }
                            // Fresh objects are loaded for every row. When column 2 is blank, the
                            // subcategory search is skipped and the product takes whatever
                            // SubCategoryID the freshly loaded SubCategory carries.
                            SubCategory subCategory = SdlDB.DBServer.LoadSubCategory();
                            SdhProduct product = SdlDB.DBServer.LoadProduct2();
                            SdhProductType productType = SdlDB.DBServer.LoadProductType();
                            if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[0])))
                            {
                                productType.Name = getValue(dataTable.Rows[i].ItemArray[0]);
                                productType.Description = productType.Name;
                                bool found = false;
                                if (SdlCache.ProductTypes != null)
                                {
                                    foreach (SdhProductType cachedType in SdlCache.ProductTypes)
                                    {
                                        // Product types, subcategories and products are matched by
                                        // trimmed, case-insensitive name, so "Drinks " and
                                        // "drinks" count as the same.
                                        if (string.Compare(cachedType.Name.Trim(), productType.Name.Trim(), true) == 0)
                                        {
                                            found = true;
                                            productType.ProductTypeID = cachedType.ProductTypeID;
                                            break;
                                        }
                                    }
                                }
                                if (!found)
                                {
                                    // An ID of -1 marks the type as new. productType is passed by
                                    // ref, and its ProductTypeID after the call is what the
                                    // subcategory and the product then use. Reloading the cache
                                    // lets later rows of the same sheet find this type.
                                    productType.ProductTypeID = -1;
                                    productType.VenueID = SdlCache.ActiveVenueID;
                                    if (SdlDB.DBServer.SaveProductType(ref productType))
                                    {
                                        SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
                                    }
                                    else
                                    {
                                        // If a new product type cannot be saved, the row is
                                        // skipped, since the product would have no valid type ID.
                                        continue;
                                    }
                                }
                                if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[1])))
                                {
                                    subCategory.Name = getValue(dataTable.Rows[i].ItemArray[1]);
                                    subCategory.Description = subCategory.Name;
                                    found = false;
                                    if (SdlCache.SubCategories != null)
                                    {
                                        foreach (SubCategory cachedSubCategory in SdlCache.SubCategories)
                                        {
                                            if (string.Compare(cachedSubCategory.Name.Trim(), subCategory.Name.Trim(), true) == 0)
                                            {
                                                found = true;
                                                // A subcategory with a matching name under a
                                                // different product type is not reused. The ID is
                                                // set to -1 and the search goes on, so a new
                                                // subcategory is created when no match under this
                                                // product type exists.
                                                if (cachedSubCategory.ProductTypeID == productType.ProductTypeID)
                                                {
                                                    subCategory.SubCategoryID = cachedSubCategory.SubCategoryID;
                                                    break;
                                                }
                                                subCategory.SubCategoryID = -1;
                                                found = false;
                                            }
                                        }
                                    }
                                    if (!found)
                                    {
                                        subCategory.SubCategoryID = -1;
                                        subCategory.ProductTypeID = productType.ProductTypeID;
                                        // The save result is not checked. The product gets
                                        // subCategory.SubCategoryID whatever the outcome, and the
                                        // cache is reloaded either way.
                                        SdlDB.DBServer.SaveSubCategory(ref subCategory);
                                        SdlCache.SubCategories = SdlDB.DBServer.LoadAllSubCategories();
                                    }
                                }
                                product.SubCategoryID = subCategory.SubCategoryID;
                                product.ProductTypeID = productType.ProductTypeID;
                                if (!string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[2])))
                                {
                                    product.Name = getValue(dataTable.Rows[i].ItemArray[2]);
                                    if (string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[3])))
                                    {
                                        product.Description = product.Name;
                                    }
                                    else
                                    {
                                        product.Description = getValue(dataTable.Rows[i].ItemArray[3]);
                                    }
                                    found = false;
                                    if (SdlCache.Products != null)
                                    {
                                        foreach (SdhProduct cachedProduct in SdlCache.Products)
                                        {
                                            // The existing-product test compares names only, so a
                                            // name already used under another type or subcategory
                                            // still counts as existing and is not added.
                                            if (string.Compare(cachedProduct.Name.Trim(), product.Name.Trim(), true) == 0)
                                            {
                                                found = true;
                                                break;
                                            }
                                        }
                                    }
                                    // Existing products are never updated, only listed in
                                    // ExistingProducts so the caller can report them.
                                    if (!found)
                                    {
                                        decimal price = 0;
                                        decimal costPrice = 0;
                                        // TryParse follows the current culture and sets 0 when the
                                        // text is not a number, so a blank or unreadable price is
                                        // stored as 0 and raises no error.
                                        decimal.TryParse(getValue(dataTable.Rows[i].ItemArray[4]), out price);
                                        decimal.TryParse(getValue(dataTable.Rows[i].ItemArray[5]), out costPrice);
                                        // getValue returns "" for a null cell, so Trim always has
                                        // a string. A cell holding only spaces counts as unset.
                                        bool isSold = !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[6]).Trim());
                                        bool isPurchased = !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[7]).Trim());
                                        bool isIssued = !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[8]).Trim());
                                        bool isStockItem = !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[9]).Trim());
                                        bool isRecipe = !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[10]).Trim());
                                        bool isBulk = !string.IsNullOrEmpty(getValue(dataTable.Rows[i].ItemArray[11]).Trim());
                                        string measurementType = getValue(dataTable.Rows[i].ItemArray[12]).Trim().ToUpper();
                                        string measurementName = getValue(dataTable.Rows[i].ItemArray[13]).Trim();
                                        string barCode = getValue(dataTable.Rows[i].ItemArray[14]);
                                        // The price is copied only for sold products, and the cost
                                        // price only for purchased ones. Otherwise both keep the
                                        // values of the freshly loaded product.
                                        product.NeverSold = !isSold;
                                        if (isSold)
                                        {
                                            product.Price = price;
                                        }
                                        if (isPurchased)
                                        {
                                            product.CanBePurchased = true;
                                            product.CostPrice = costPrice;
                                        }
                                        if (isIssued)
                                        {
                                            product.NeverIssued = false;
                                        }
                                        // Stock items start with a reorder level of 0 and are
                                        // forced to be non-recipes.
                                        if (isStockItem)
                                        {
                                            product.IsStockItem = true;
                                            product.ReOrderLevel = 0;
                                            product.IsRecipe = false;
                                        }
                                        // The stock flag wins over the recipe flag. A row marked
                                        // as both is treated as a stock item.
                                        if (isRecipe && !isStockItem)
                                        {
                                            product.IsRecipe = true;
                                            product.IsStockItem = false;
                                            product.CanBePurchased = false;
                                            product.IsBulkProduct = false;
                                        }
                                        // Bulk needs a measurement type and must be neither sold
                                        // nor a recipe. Otherwise the bulk flag is ignored.
                                        if (isBulk && !string.IsNullOrEmpty(measurementType) && !isSold && !isRecipe)
                                        {
                                            product.IsBulkProduct = true;
                                            product.CanBePurchased = true;
                                            product.NeverSold = true;
                                            // Example: a bulk row that is also a stock item gets
                                            // NeverIssued false. A bulk row that is not a stock
                                            // item gets NeverIssued true, overriding the issued
                                            // flag set above.
                                            product.NeverIssued = !isStockItem;
                                        }
                                        if (!string.IsNullOrEmpty(measurementType))
                                        {
                                            // -1 marks "not found" for both IDs. amount stays 0
                                            // until a measure matches and becomes the product's
                                            // SalesQuantity.
                                            int measurementTypeID = -1;
                                            int measurementID = -1;
                                            int amount = 0;
                                            // Any type text containing "V" counts as volume, and
                                            // otherwise any containing "W" counts as weight, e.g.
                                            // "VOLUME" or "WEIGHT". A type containing both letters
                                            // is treated as volume.
                                            if (measurementType.Contains("V"))
                                            {
                                                // measurementTypeID is 1 for volume here and 2 for
                                                // weight below. Measures are searched in cache
                                                // order, so "first cached measure" depends on how
                                                // SdlCache.ProductVolumes is ordered.
                                                measurementTypeID = 1;
                                                foreach (ProductVolume volume in SdlCache.ProductVolumes)
                                                {
                                                    // Bulk products always use the "Unspecified"
                                                    // measure. A non-bulk product with no measurement
                                                    // name takes the first cached measure.
                                                    if (isBulk && volume.Name == "Unspecified")
                                                    {
                                                        measurementID = volume.VolumeID;
                                                        amount = volume.AmountInML;
                                                        break;
                                                    }
                                                    // A measurement name that matches no cached measure
                                                    // leaves measurementID at -1, so the test below
                                                    // drops the measurement settings.
                                                    if (!isBulk)
                                                    {
                                                        if (string.IsNullOrEmpty(measurementName))
                                                        {
                                                            measurementID = volume.VolumeID;
                                                            amount = volume.AmountInML;
                                                            break;
                                                        }
                                                        if (volume.Name == measurementName)
                                                        {
                                                            measurementID = volume.VolumeID;
                                                            amount = volume.AmountInML;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (measurementType.Contains("W"))
                                            {
                                                measurementTypeID = 2;
                                                foreach (ProductWeight weight in SdlCache.ProductWeights)
                                                {
                                                    if (isBulk && weight.Name == "Unspecified")
                                                    {
                                                        measurementID = weight.WeightID;
                                                        amount = weight.AmountInMG;
                                                        break;
                                                    }
                                                    if (!isBulk)
                                                    {
                                                        if (string.IsNullOrEmpty(measurementName))
                                                        {
                                                            measurementID = weight.WeightID;
                                                            amount = weight.AmountInMG;
                                                            break;
                                                        }
                                                        if (weight.Name == measurementName)
                                                        {
                                                            measurementID = weight.WeightID;
                                                            amount = weight.AmountInMG;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // If no measure matched, the product is saved without
                                            // measurement settings instead of with a partial one.
                                            if (measurementTypeID > 0 && measurementID > 0)
                                            {
                                                // amount is in millilitres or milligrams. This
                                                // SalesQuantity is what ImportStockTake multiplies
                                                // non-bulk weight and volume counts by.
                                                product.SalesQuantity = amount;
                                                product.MeasurementTypeID = measurementTypeID;
                                                product.MeasurementID = measurementID;
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(barCode))
                                        {
                                            product.BarCode = barCode;
                                        }
                                        // Only a save that also yields a positive ID counts as
                                        // added. A failed save is neither added nor existing and
                                        // shows in neither list.
                                        if (SdlDB.DBServer.SaveProduct(ref product) && product.ProductID > 0)
                                        {
                                            if (!product.NeverSold)
                                            {
                                                if (SdlCache.RateNames != null)
                                                {
                                                    // Falls back to the first rate name when the venue
                                                    // default is not in the cache. An empty list makes
                                                    // First() throw, and the catch below reports it.
                                                    SdhRateName rateName = SdlCache.RateNames.Find(r => r.RateNameID == SdlCache.ActiveVenueDefaultRateNameID) ?? SdlCache.RateNames.First();
                                                    // The product is added to the rate name's product
                                                    // list only when missing, and the rate name is saved
                                                    // only then.
                                                    if (!rateName.ProductIDs.Contains(product.ProductID))
                                                    {
                                                        rateName.ProductIDs.Add(product.ProductID);
                                                        SdlDB.DBServer.SaveRateName(ref rateName);
                                                    }
                                                }
                                                // Sets the default rate for the product to the
                                                // imported price; 12 is passed through as given.
                                                SdlDB.DBServer.UpdateProductMonthRate(product.ProductID, -1, SdlCache.ActiveVenueDefaultRateNameID, 12, product.Price);
                                            }
                                            // Reloading the cache after each added product means a
                                            // second row with the same name later in the sheet is
                                            // found as existing.
                                            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
                                            AddedProducts.Add(product);
                                        }
                                    }
                                    else
                                    {
                                        ExistingProducts.Add(product);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The wait dialog is closed on the first failing row, but later rows
                            // still go on importing.
                            fennolioWaitDiag.kill();
                            MessageBox.Show("There was a problem importing the products", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            SdlDB.WriteLog(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                fennolioWaitDiag.kill();
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                SdlDB.WriteLog(ex);
            }
            fennolioWaitDiag.kill();
        }

        public void ImportRevenueProjections(string pFilePath)
        {
            // Collects every parsed row first, so the inserts below run only after the whole sheet
            // has parsed.
            List<RevenueStruct> revenues = new List<RevenueStruct>();
            // IDs are assigned from 1000 upward within this import only, so a second import reuses
            // the same IDs. After the loop, nextRevenueID is one past the last ID used, and the
            // sequence table is set to it.
            int nextRevenueID = 1000;
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets sheets = mWorkBook.Worksheets;
                mWorkSheet = sheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();
                // Reading starts at row 2, which skips the header row. The columns are the date,
                // then 12 confirmed amounts, then 12 provisional amounts, 25 in total.
                DataTable dataTable = import(mWorkSheet.Range(2, 1, lastRowUsed, 25));
                // import never returns null, so an empty sheet still reaches the success message.
                if (dataTable != null)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        RevenueStruct revenue = new RevenueStruct();
                        revenue.ConfirmedAmounts = new decimal[12];
                        revenue.ProvisionalAmounts = new decimal[12];
                        // Post-increment: the row takes the current value, and the counter then
                        // points at the next free ID.
                        revenue.RevenueID = nextRevenueID++;
                        // Dates must be day/month/year split on '/', e.g. "31/12/2023" gives year
                        // 2023, month 12, day 31. A date cell read back in another format throws,
                        // and the catch below rethrows.
                        string[] dateParts = getValue(dataTable.Rows[i].ItemArray[0]).Split('/');
                        revenue.RevenueDate = new DateTime(Convert.ToInt32(dateParts[2]), Convert.ToInt32(dateParts[1]), Convert.ToInt32(dateParts[0]));
                        for (int month = 0; month < 12; month++)
                        {
                            // Amount cells go through Convert.ToDecimal. A blank cell gives "",
                            // which throws a FormatException and aborts the whole import through
                            // the catch.
                            revenue.ConfirmedAmounts[month] = Convert.ToDecimal(getValue(dataTable.Rows[i].ItemArray[month + 1]));
                        }
                        for (int month = 0; month < 12; month++)
                        {
                            revenue.ProvisionalAmounts[month] = Convert.ToDecimal(getValue(dataTable.Rows[i].ItemArray[month + 13]));
                        }
                        revenues.Add(revenue);
                    }
                    // Every row is parsed before any insert runs, so a bad cell anywhere aborts
                    // the import with no rows written. An insert that fails partway, though,
                    // leaves the earlier rows in place.
                    mWorkSheet = null;
                    string sql = "INSERT INTO SdlRevenue (RevenueID, RevenueDate, ConfirmedAmount1, ConfirmedAmount2, ConfirmedAmount3, ConfirmedAmount4, ConfirmedAmount5, ConfirmedAmount6, ConfirmedAmount7, ConfirmedAmount8, ConfirmedAmount9, ConfirmedAmount10, ConfirmedAmount11, ConfirmedAmount12, ProvisionalAmount1, ProvisionalAmount2, ProvisionalAmount3, ProvisionalAmount4, ProvisionalAmount5, ProvisionalAmount6, ProvisionalAmount7, ProvisionalAmount8, ProvisionalAmount9, ProvisionalAmount10, ProvisionalAmount11, ProvisionalAmount12) VALUES (@RevenueID, @Date, @ConfirmedAmount1, @ConfirmedAmount2, @ConfirmedAmount3, @ConfirmedAmount4, @ConfirmedAmount5, @ConfirmedAmount6, @ConfirmedAmount7, @ConfirmedAmount8, @ConfirmedAmount9, @ConfirmedAmount10, @ConfirmedAmount11, @ConfirmedAmount12, @ProvisionalAmount1, @ProvisionalAmount2, @ProvisionalAmount3, @ProvisionalAmount4, @ProvisionalAmount5, @ProvisionalAmount6, @ProvisionalAmount7, @ProvisionalAmount8, @ProvisionalAmount9, @ProvisionalAmount10, @ProvisionalAmount11, @ProvisionalAmount12)";
                    List<DBParam> parameters;
                    foreach (RevenueStruct revenue in revenues)
                    {
                        parameters = new List<DBParam>();
                        // The parameter names must match the placeholders in sql. The date
                        // placeholder is @Date, not @RevenueDate.
                        parameters.Add(newParam("@RevenueID", DbType.Int32, revenue.RevenueID));
                        parameters.Add(newParam("@Date", DbType.DateTime, revenue.RevenueDate));
                        for (int month = 0; month < 12; month++)
                        {
                            parameters.Add(newParam("@ConfirmedAmount" + (month + 1).ToString(), DbType.Decimal, revenue.ConfirmedAmounts[month]));
                        }
                        for (int month = 0; month < 12; month++)
                        {
                            parameters.Add(newParam("@ProvisionalAmount" + (month + 1).ToString(), DbType.Decimal, revenue.ProvisionalAmounts[month]));
                        }
                        SdlDB.DBServer.SetDataSet2(sql, parameters);
                    }
                    parameters = new List<DBParam>();
                    // Example: three rows take IDs 1000, 1001 and 1002, leaving nextRevenueID at
                    // 1003, which is written as NextValue.
                    parameters.Add(newParam("@RevID", DbType.Int32, nextRevenueID));
                    // Moves the stored sequence for SdlRevenue past the IDs just inserted, so IDs
                    // handed out later do not collide with them.
                    SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue=@RevID WHERE TableName='SdlRevenue'", parameters);
                    MessageBox.Show("Revenue projections successfully imported into Semper !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show("No revenue projections were found !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                if (mWorkSheet != null)
                {
                    mWorkSheet = null;
                }
                // Unlike the other imports, failures here are rethrown to the caller instead of
                // shown in a message box.
                throw new Exception("Could not import the Revenue projections...", ex);
            }
        }

        /// <summary>
        /// Builds one named, typed parameter for SetDataSet2. The value is stored as an object, so
        /// value types such as decimal and DateTime are boxed.
        /// </summary>
        private static DBParam newParam(string pName, DbType pType, object pValue)
        {
            DBParam param = new DBParam();
            param.Name = pName;
            param.DBType = pType;
            param.Value = pValue;
            return param;
        }

        public void Sort(int pRow1, int pCol1, int pRow2, int pCol2, int pSortCol, bool pAscending)
        {
            // Only the range corners are checked. pSortCol and the order flag are passed to
            // ClosedXML as given.
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // Sorts with case-insensitive comparison and with blank cells placed last.
                mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2).Sort(pSortCol, pAscending ? XLSortOrder.Ascending : XLSortOrder.Descending, false, true);
            }
        }

        public void FitToPage()
        {
            try
            {
                // ClosedXML page margins are in inches, so the top and bottom margins here are 2
                // inches and the sides 0.64.
                mWorkSheet.PageSetup.Margins.Top = 2d;
                mWorkSheet.PageSetup.Margins.Bottom = 2d;
                mWorkSheet.PageSetup.Margins.Left = 0.64;
                mWorkSheet.PageSetup.Margins.Right = 0.64;
                mWorkSheet.PageSetup.PaperSize = XLPaperSize.A4Paper;
                // Scales the whole sheet to print on one A4 page.
                mWorkSheet.PageSetup.FitToPages(1, 1);
            }
            catch (Exception ex)
            {
                // Any failure, including a null sheet, is logged and otherwise ignored, so the
                // report carries on without the page setup.
                SdlDB.WriteLog(ex);
            }
        }

        public void SetMargins(double left, double right, double top, double bottom)
        {
            try
            {
                // Negative margins are clamped to 0.
                mWorkSheet.PageSetup.Margins.Top = top < 0d ? 0d : top;
                mWorkSheet.PageSetup.Margins.Bottom = bottom < 0d ? 0d : bottom;
                mWorkSheet.PageSetup.Margins.Left = left < 0d ? 0d : left;
                mWorkSheet.PageSetup.Margins.Right = right < 0d ? 0d : right;
                mWorkSheet.PageSetup.PaperSize = XLPaperSize.A4Paper;
                mWorkSheet.PageSetup.FitToPages(1, 1);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        public int getLastRowUsed()
        {
            // LastRowUsed returns null on a sheet with no used cells, so on an empty sheet this
            // throws.
            return mWorkSheet.LastRowUsed().RowNumber();
        }

        public object getRow(int pRow)
        {
            // For a positive row it returns the IXLRow as an object. Otherwise it returns a plain
            // new object, which setRow cannot use.
            object row = new object();
            if (pRow > 0)
            {
                row = mWorkSheet.Row(pRow);
            }
            return row;
        }

        public void setRow(int pRow, object value, bool pDeleteExisting)
        {
            if (pRow <= 0)
            {
                return;
            }
            // Only mLastRow is raised; mLastCol is left as it is, even if the copied row is wider.
            if (pRow > mLastRow)
            {
                mLastRow = pRow;
            }
            // value must be an IXLRow, such as one returned by getRow. getRow returns a plain
            // object for a non-positive row, and that object fails this cast.
            IXLRow row = (IXLRow)value;
            // Assigning a range to a cell's Value makes ClosedXML copy the source row's cells,
            // starting at column 1 of pRow.
            mWorkSheet.Cell(pRow, 1).Value = row.AsRange();
            if (pDeleteExisting)
            {
                // The source row is deleted after its content is copied, so a copy to a row below
                // the source ends up one row higher than pRow.
                DeleteRow(row.RowNumber());
            }
        }

        public string getCellValue(int pRow, int pCol)
        {
            string value = "";
            if (pRow > 0 && pCol > 0)
            {
                // Cell.ToString is not the same as Value.ToString, which getCellText uses; the two
                // can give different text for the same cell.
                value = mWorkSheet.Cell(pRow, pCol).ToString();
            }
            return value;
        }

        public string getCellText(int pRow, int pCol)
        {
            string text = "";
            if (pRow > 0 && pCol > 0)
            {
                text = mWorkSheet.Cell(pRow, pCol).Value.ToString();
            }
            return text;
        }

        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2)
        {
            // Nothing is written unless all six positions are positive. pFormula is inserted as
            // given, so it can be any operator text.
            if (pRow > 0 && pCol > 0 && pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // Builds, for example, "=(B3+C3)" from the two cells and an operator passed as
                // pFormula.
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=(" + getCellName(pRow1, pCol1) + pFormula + getCellName(pRow2, pCol2) + ")";
            }
        }

        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2, string mFormula, int pRow3, int pCol3)
        {
            if (pRow > 0 && pCol > 0 && pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0 && pRow3 > 0 && pCol3 > 0)
            {
                // All three operands sit inside one pair of brackets, so Excel's own precedence
                // applies. For example, "+" and then "*" on B3, C3 and D3 give "=(B3+C3*D3)",
                // which multiplies first.
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=(" + getCellName(pRow1, pCol1) + pFormula + getCellName(pRow2, pCol2) + mFormula + getCellName(pRow3, pCol3) + ")";
            }
        }

        public void setCellFormula1(int pRow, int pCol, string pFormula)
        {
            if (pRow > 0 && pCol > 0)
            {
                // The text is stored unchanged as the A1 formula. setCellSumFormula1 does exactly
                // the same.
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = pFormula;
            }
        }

        public void setCellFormulaR1C1(int pRow, int pCol, string pFormula)
        {
            if (pRow > 0 && pCol > 0)
            {
                // R1C1 text is relative to the target cell, e.g. "=R[-1]C" refers to the cell
                // directly above.
                mWorkSheet.Cell(pRow, pCol).FormulaR1C1 = pFormula;
            }
        }

        public void setCellFormulaWithVar(int pRow, int pCol, int pRow1, int pCol1, string pFormula, decimal pVar)
        {
            if (pRow > 0 && pCol > 0 && pRow1 > 0 && pCol1 > 0)
            {
                // Example: row 2, column 3, "*" and 1.15 give "=(C2*1.15)". pVar is written with
                // decimal.ToString in the current culture.
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=(" + getCellName(pRow1, pCol1) + pFormula + pVar.ToString() + ")";
            }
        }

        public void setCellSumFormula(int pRow, int pCol, int pRow1, int pCol1, int pRow2, int pCol2, int pDevide = 0)
        {
            if (pRow > 0 && pCol > 0 && pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // A pDevide of 0 or less falls through to the plain SUM below.
                if (pDevide > 0)
                {
                    // Example: 3, 2, 7, 2 with pDevide 5 gives "=SUM(B3:B7) / 5"; an average over
                    // a count the caller supplies.
                    mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=SUM(" + getCellName(pRow1, pCol1) + ":" + getCellName(pRow2, pCol2) + ") / " + pDevide.ToString();
                    return;
                }
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=SUM(" + getCellName(pRow1, pCol1) + ":" + getCellName(pRow2, pCol2) + ")";
            }
        }

        public void setCellSumFormula1(int pRow, int pCol, string pFormula)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = pFormula;
            }
        }

        /// <summary>
        /// Unlike getDivideString, the numerator is a number given as text, not a cell address;
        /// only the denominator is read from the sheet.
        /// </summary>
        public string getDivideStringMonth(string numerator, string denominator)
        {
            double denominatorDec = 0d;
            double numeratorDec = 0d;
            try
            {
                // The denominator is a cell address such as "C5", read through Cell(string). A
                // value that cannot be converted throws, and the catch logs the inputs and returns
                // "0".
                denominatorDec = Convert.ToDouble(mWorkSheet.Cell(denominator).Value);
                numeratorDec = Convert.ToDouble(numerator);
                // A zero or negative denominator is treated as 1, so the result is the numerator
                // itself, e.g. 50 over 0 gives "50".
                if (denominatorDec <= 0d)
                {
                    denominatorDec = 1d;
                }
                // A zero or negative numerator always gives "0".
                if (numeratorDec <= 0d)
                {
                    return "0";
                }
                // Example: numerator "10" with 4 in the denominator cell gives "2.5", written with
                // double.ToString in the current culture.
                return (numeratorDec / denominatorDec).ToString();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("numerator - " + numerator);
                SdlDB.WriteLog("denominator - " + denominator);
                SdlDB.WriteLog("numeratorDec - " + numeratorDec.ToString());
                SdlDB.WriteLog("denominatorDec - " + denominatorDec.ToString());
                SdlDB.WriteLog((numeratorDec / denominatorDec).ToString());
                SdlDB.WriteLog(ex);
                return "0";
            }
        }

        public string getDivideString(string numerator, string denominator)
        {
            double denominatorDec = 0d;
            double numeratorDec = 0d;
            try
            {
                // Both arguments are cell addresses, e.g. "B5" and "C5". The same rules apply: a
                // denominator of 0 or less is read as 1, and a numerator of 0 or less gives "0".
                denominatorDec = Convert.ToDouble(mWorkSheet.Cell(denominator).Value);
                numeratorDec = Convert.ToDouble(mWorkSheet.Cell(numerator).Value);
                if (denominatorDec <= 0d)
                {
                    denominatorDec = 1d;
                }
                if (numeratorDec <= 0d)
                {
                    return "0";
                }
                return (numeratorDec / denominatorDec).ToString();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("numerator - " + numerator);
                SdlDB.WriteLog("denominator - " + denominator);
                SdlDB.WriteLog("numeratorDec - " + numeratorDec.ToString());
                SdlDB.WriteLog("denominatorDec - " + denominatorDec.ToString());
                SdlDB.WriteLog((numeratorDec / denominatorDec).ToString());
                SdlDB.WriteLog(ex);
                return "0";
            }
        }

        public void group(int pRow1, int pRow2)
        {
            if (pRow1 > 0 && pRow2 > 0)
            {
                // pRow1 and pRow2 are passed as given. collapseRows then hides every grouped row
                // on the sheet, not only one group.
                mWorkSheet.Rows(pRow1, pRow2).Group();
            }
        }

        public void collapseRows()
        {
            mWorkSheet.CollapseRows();
        }

        private static XLColor toXLColor(Color pColor)
        {
            // Keeps the colour's own alpha, unlike setCellFontColor, which sets alpha to 0.
            return XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
        }

        private void applyBorders(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor, BorderSide pSide, XLBorderStyleValues pStyle)
        {
            // setBorders and setBordersThin both come here. They differ only in pStyle (Medium or
            // Thin), and nothing is drawn unless all four corners are positive.
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                XLColor color = toXLColor(pColor);
                switch (pSide)
                {
                    // Setting edge borders through the range style sets them on each cell of the
                    // range, so All draws a full grid, while outside below draws only the outer
                    // frame.
                    case BorderSide.All:
                        range.Style.Border.BottomBorder = pStyle;
                        range.Style.Border.RightBorder = pStyle;
                        range.Style.Border.LeftBorder = pStyle;
                        range.Style.Border.TopBorder = pStyle;
                        range.Style.Border.BottomBorderColor = color;
                        range.Style.Border.RightBorderColor = color;
                        range.Style.Border.LeftBorderColor = color;
                        range.Style.Border.TopBorderColor = color;
                        break;
                    case BorderSide.Top:
                        range.Style.Border.TopBorder = pStyle;
                        range.Style.Border.TopBorderColor = color;
                        break;
                    case BorderSide.Bottom:
                        range.Style.Border.BottomBorder = pStyle;
                        range.Style.Border.BottomBorderColor = color;
                        break;
                    case BorderSide.Left:
                        range.Style.Border.LeftBorder = pStyle;
                        range.Style.Border.LeftBorderColor = color;
                        break;
                    case BorderSide.Right:
                        range.Style.Border.RightBorder = pStyle;
                        range.Style.Border.RightBorderColor = color;
                        break;
                    case BorderSide.inside:
                        range.Style.Border.InsideBorder = pStyle;
                        range.Style.Border.InsideBorderColor = color;
                        break;
                    case BorderSide.outside:
                        range.Style.Border.OutsideBorder = pStyle;
                        range.Style.Border.OutsideBorderColor = color;
                        break;
                    case BorderSide.bsNone:
                        range.Style.Border.OutsideBorder = XLBorderStyleValues.None;
                        range.Style.Border.InsideBorder = XLBorderStyleValues.None;
                        break;
                }
            }
        }

        public void setBorders(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor, BorderSide pSide = BorderSide.All)
        {
            applyBorders(pRow1, pCol1, pRow2, pCol2, pColor, pSide, XLBorderStyleValues.Medium);
        }

        public void setBordersThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor, BorderSide pSide = BorderSide.All)
        {
            applyBorders(pRow1, pCol1, pRow2, pCol2, pColor, pSide, XLBorderStyleValues.Thin);
        }

        public void setBorderVerticalThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                // Left and right lines are set first, and the top, bottom and inside lines are
                // cleared after them, in that order.
                range.Style.Border.LeftBorder = range.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                range.Style.Border.LeftBorderColor = range.Style.Border.RightBorderColor = toXLColor(pColor);
                range.Style.Border.TopBorder = range.Style.Border.BottomBorder = range.Style.Border.InsideBorder = XLBorderStyleValues.None;
            }
        }

        public void setBorderOutside(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                // Only the range's outer frame gets a Medium line. Inside lines are left as they
                // were.
                range.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                range.Style.Border.OutsideBorderColor = toXLColor(pColor);
            }
        }

        public void setBorderOutsideThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                range.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                range.Style.Border.OutsideBorderColor = toXLColor(pColor);
            }
        }

        public void setCellBorders(int pRow, int pCol, Color pColor)
        {
            if (pRow > 0 && pCol > 0)
            {
                IXLCell cell = mWorkSheet.Cell(pRow, pCol);
                // For a single cell, the outside border is the cell's own four edges.
                cell.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                cell.Style.Border.OutsideBorderColor = toXLColor(pColor);
            }
        }

        public void setCellFontBold(int pRow, int pCol)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Font.Bold = true;
            }
        }

        public void setCellWrapText(int pRow, int pCol)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Alignment.WrapText = true;
            }
        }

        public void setCellBordersThin(int pRow, int pCol, Color pColor)
        {
            if (pRow > 0 && pCol > 0)
            {
                IXLCell cell = mWorkSheet.Cell(pRow, pCol);
                cell.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                cell.Style.Border.OutsideBorderColor = toXLColor(pColor);
            }
        }

        public void setPageOrientation(bool pIsLandscape)
        {
            try
            {
                // Any failure, such as a null sheet, is swallowed with no log entry.
                if (pIsLandscape)
                {
                    mWorkSheet.PageSetup.PageOrientation = XLPageOrientation.Landscape;
                }
                else
                {
                    mWorkSheet.PageSetup.PageOrientation = XLPageOrientation.Portrait;
                }
            }
            catch
            {
            }
        }

        public void FitToPagesWide()
        {
            try
            {
                mWorkSheet.PageSetup.PaperSize = XLPaperSize.A4Paper;
                // Limits the width to one page and keeps the current page-height setting.
                mWorkSheet.PageSetup.FitToPages(1, mWorkSheet.PageSetup.PagesTall);
            }
            catch (Exception)
            {
            }
        }

        private string getValue(object pObject)
        {
            // Used for every DataTable cell in the imports. null becomes "", and DBNull also gives
            // "" through its ToString.
            if (pObject != null)
            {
                return pObject.ToString();
            }
            return "";
        }

        private DateTime getDateValue(object pObject)
        {
            if (pObject == null)
            {
                return DateTime.MinValue;
            }
            string text = pObject.ToString();
            // Expects day-first text with a two-digit day and month and a four-digit year, e.g.
            // "05/11/2023" or "05-11-2023" gives 5 November 2023. Any other shape falls through to
            // DateTime.Parse, which follows the current culture. Text shorter than three
            // characters throws here, and the caller's catch logs it.
            if (text.Substring(2, 1) == "/" || text.Substring(2, 1) == "-")
            {
                // Day and month are read from fixed positions, so "5/11/2023" does not match this
                // branch and goes to DateTime.Parse instead.
                int day = Convert.ToInt32(text.Substring(0, 2));
                int month = Convert.ToInt32(text.Substring(3, 2));
                // The year is read from positions 6 to 9, so text such as "05/11/23" matches the
                // branch but is too short and throws. The exception reaches the caller's catch.
                return new DateTime(Convert.ToInt32(text.Substring(6, 4)), month, day);
            }
            // A DateTime cell value arrives as its culture-formatted ToString, so the result
            // depends on the machine's regional settings.
            return DateTime.Parse(text);
        }

        /// <summary>
        /// The new sheet becomes the current sheet, so later calls write to it. The name passes
        /// through doReplace, and the default "SheetN" name is used only for a null or empty pName.
        /// </summary>
        public void addSheet(string pName)
        {
            if (string.IsNullOrEmpty(pName))
            {
                // The default name counts existing sheets, so the third sheet added this way is
                // "Sheet3". A name already in use makes Worksheets.Add throw.
                pName = "Sheet" + (mWorkBook.Worksheets.Count + 1).ToString();
            }
            mWorkSheet = mWorkBook.Worksheets.Add(doReplace(pName));
            // Places outline summary rows above their detail rows, so rows grouped by group()
            // collapse under the row above them.
            mWorkSheet.Outline.SummaryVLocation = XLOutlineSummaryVLocation.Top;
        }

        public void setCellValue(int pRow, string pColName, object value)
        {
            // Example: "AB" becomes column 28 through getColNum. An empty name throws there
            // instead of reaching setCellValue.
            int col = getColNum(pColName);
            setCellValue(pRow, col, value);
        }

        public void setCellValue(int pRow, int pCol, object value)
        {
            if (pRow <= 0 || pCol <= 0)
            {
                return;
            }
            // LastCol and LastRow record the furthest cell written through this class, not the
            // sheet's used range.
            if (pCol > mLastCol)
            {
                mLastCol = pCol;
            }
            if (pRow > mLastRow)
            {
                mLastRow = pRow;
            }
            // The cell is addressed by its A1 name from getCellName rather than by row and column
            // numbers.
            mWorkSheet.Cell(getCellName(pRow, pCol)).Value = value;
        }

        public void InsertRowsBelow(int pRow, int pNumRows = 1)
        {
            // mLastRow is not moved by inserted rows, so it can then lag behind the real content.
            mWorkSheet.Row(pRow).InsertRowsBelow(pNumRows);
        }

        public void InsertRowsAbove(int pRow, int pNumRows = 1)
        {
            mWorkSheet.Row(pRow).InsertRowsAbove(pNumRows);
        }

        public string getCellName(int pRow, int pCol)
        {
            string columnName = string.Empty;
            if (pRow > 0 && pCol > 0)
            {
                // Converts a 1-based column number to base-26 letters with no zero digit. For
                // example, 28 gives modulo 1, so "B", then remaining becomes (28-1)/26 = 1, which
                // gives "A", for "AB" in total; 26 gives "Z" and then remaining becomes 1... which
                // gives "AZ".
                int remaining = pCol;
                while (remaining > 0)
                {
                    // Trace for 52: modulo 25 gives "Z", remaining (52-25)/26 = 1, then modulo 0
                    // gives "A", for "AZ". For 26, remaining becomes (26-25)/26 = 0 after "Z", so
                    // the result is just "Z".
                    int modulo = (remaining - 1) % 26;
                    columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                    // Subtracting modulo rather than modulo + 1 leaves one extra unit in remaining
                    // whenever the column is a multiple of 26, so this line decides the letters
                    // for Z, AZ and so on.
                    remaining = (remaining - modulo) / 26;
                }
            }
            // If the row or column is not positive, the column letters are left empty and only the
            // row number is returned, e.g. "0" or "5".
            return columnName + pRow.ToString();
        }

        public void setActiveSheetName(string pName)
        {
            mWorkSheet.Name = doReplace(pName);
        }

        public string getActiveSheetName()
        {
            return mWorkSheet.Name;
        }

        public void setActiveSheet(int pNum)
        {
            // pNum is the 1-based position of the sheet in the workbook. A position with no sheet
            // makes ClosedXML throw.
            mWorkSheet = mWorkBook.Worksheet(pNum);
        }

        private string doReplace(string pStr)
        {
            string result = pStr;
            // Trace: "Sales: Jan/Feb [draft]" loses the colon, gets "-" for "/" and round brackets
            // for the square ones, giving "Sales Jan-Feb (draft)".
            result = result.Replace(":", "");
            result = result.Replace("\\", "-");
            result = result.Replace("/", "-");
            result = result.Replace("?", "");
            result = result.Replace("*", "");
            result = result.Replace("[", "(");
            result = result.Replace("]", ")");
            result = result.Trim();
            // Worksheet names are limited to 31 characters, and the characters stripped or swapped
            // above are not allowed in sheet names. The second Trim removes a space left at the
            // cut.
            if (result.Length > 31)
            {
                result = result.Substring(0, 31);
            }
            return result.Trim();
        }

        public void setRowFontBold(int pRow)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.Bold = true;
            }
        }

        public void setColWidth(int pCol, int pWidth)
        {
            setColWidth(pCol, (double)pWidth);
        }

        public void setColWidth(int pCol, double pWidth)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Width = pWidth;
            }
        }

        public string getCurrencyFormat()
        {
            // Uses the active venue's currency symbol, so formats built this way follow the venue
            // selected at the time of the call.
            return getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol);
        }

        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string symbol = "";
            string format;
            if (SdlCache.ActiveVenueID == 15964)
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                {
                    symbol = pCurrencySymbol;
                }
                // In this branch the symbol is put in front of the number as it is, with no
                // brackets or space, e.g. "R" gives "R0.00;R-0.00".
                format = "0.00";
            }
            else
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                {
                    // An empty symbol gives "# ### ### ##0.00;-# ### ### ##0.00": the same
                    // grouping with no prefix.
                    symbol = "[$" + pCurrencySymbol + "] ";
                }
                format = "# ### ### ##0.00";
            }
            // Positive and negative sections share the symbol, e.g. with "R": "[$R] # ### ###
            // ##0.00;[$R] -# ### ### ##0.00".
            return symbol + format + ";" + symbol + "-" + format;
        }

        public string getCurrencyFormatCommaNoDecimals()
        {
            // Venue 15964 gets plain formats with no digit grouping and no bracketed symbol; every
            // other venue gets space-grouped formats.
            string format = SdlCache.ActiveVenueID == 15964 ? "0" : "# ### ### ##0";
            // Both sections use the same digits and only the negative one adds a minus sign; no
            // currency symbol is included.
            return format + ";-" + format;
        }

        public void setCellFontSize(int pRow, int pCol, int pFontSize)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Font.FontSize = pFontSize;
            }
        }

        public void setRowFontSize(int pRow, int pFontSize)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.FontSize = pFontSize;
            }
        }

        public void setColFontSize(int pCol, int pFontSize)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.FontSize = pFontSize;
            }
        }

        public void setColFontBold(int pCol)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.Bold = true;
            }
        }

        public void setRowFontUnderline(int pRow)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.Underline = XLFontUnderlineValues.Single;
            }
        }

        public void setRowWrapText(int pRow)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Alignment.WrapText = true;
            }
        }

        public void setColFontUnderline(int pCol)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.Underline = XLFontUnderlineValues.Single;
            }
        }

        public void setRowFontColor(int pRow, Color pColor)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.FontColor = toXLColor(pColor);
            }
        }

        public void setColFontColor(int pCol, Color pColor)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.FontColor = toXLColor(pColor);
            }
        }

        public void setRowHeight(int pRow, int pHeight)
        {
            setRowHeight(pRow, (double)pHeight);
        }

        public void setRowHeight(int pRow, double pHeight)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Height = pHeight;
            }
        }

        /// <summary>
        /// Resizes every row and column of the current sheet to fit what it holds, so it belongs
        /// after the values are written.
        /// </summary>
        public void adjustToContents()
        {
            mWorkSheet.Rows().AdjustToContents();
            mWorkSheet.Columns().AdjustToContents();
        }

        public void adjustRangeRowToContents(int firstRow, int lastRow)
        {
            // Row 0 passes this check, although worksheet rows start at 1.
            if (firstRow >= 0 && lastRow >= 0)
            {
                mWorkSheet.Rows(firstRow, lastRow).AdjustToContents();
            }
        }

        public void setColWidthHidden(int pCol)
        {
            // A width of 0 hides the column visually but does not set it as hidden, unlike
            // setColHidden, which calls Hide.
            setColWidth(pCol, 0);
        }

        public void setColHidden(int pCol)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Hide();
            }
        }

        public void setCellColor(int pRow, int pCol, Color pColor)
        {
            // Fills the cell only when the current background packs to 16777215 (0x00FFFFFF, white
            // with zero alpha). A fill that was already set on purpose is therefore kept, so the
            // first colour applied wins.
            if (mWorkSheet.Cell(pRow, pCol).Style.Fill.BackgroundColor.Color.ToArgb() == 16777215)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Fill.BackgroundColor = toXLColor(pColor);
            }
        }

        public void setCellFontColor(int pRow, int pCol, Color pColor)
        {
            // Alpha is forced to 0 whatever pColor carries, unlike toXLColor, which keeps
            // pColor.A.
            mWorkSheet.Cell(pRow, pCol).Style.Font.FontColor = XLColor.FromArgb(0, pColor.R, pColor.G, pColor.B);
        }

        public void mergeAndCenter(int pRow1, int pCol1, int pRow2, int pCol2)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // Both alignments go on the top-left cell only.
                mWorkSheet.Cell(pRow1, pCol1).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                mWorkSheet.Cell(pRow1, pCol1).Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                // Alignment is set on the top-left cell before the merge, because the merged area
                // shows that cell's value and style.
                mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2).Merge(true);
            }
        }

        public void setRowColor(int pRow, Color pColor)
        {
            // None of the row, range and column colour methods check their positions, and unlike
            // setCellColor they replace any existing fill.
            mWorkSheet.Row(pRow).Style.Fill.BackgroundColor = toXLColor(pColor);
        }

        public void setRangeRowColor(int pRow, int pColStart, int pColEnd, Color pColor)
        {
            mWorkSheet.Range(pRow, pColStart, pRow, pColEnd).Style.Fill.BackgroundColor = toXLColor(pColor);
        }

        public void setRangeColColor(int pCol, int pRowStart, int pRowEnd, Color pColor)
        {
            mWorkSheet.Range(pRowStart, pCol, pRowEnd, pCol).Style.Fill.BackgroundColor = toXLColor(pColor);
        }

        public void setColColor(int pCol, Color pColor)
        {
            mWorkSheet.Column(pCol).Style.Fill.BackgroundColor = toXLColor(pColor);
        }

        private static void applyHorizontalAlignment(IXLStyle pStyle, HorizontalAlignment pAlign)
        {
            // HorizontalAlignment has only these three members, so every value maps to a ClosedXML
            // alignment.
            if (pAlign == HorizontalAlignment.Left)
            {
                pStyle.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }
            else if (pAlign == HorizontalAlignment.Right)
            {
                pStyle.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }
            else if (pAlign == HorizontalAlignment.Center)
            {
                pStyle.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            }
        }

        private static void applyVerticalAlignment(IXLStyle pStyle, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            // This VerticalAlignment has only Top, Center and Bottom, so every value is mapped.
            if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Center)
            {
                pStyle.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            }
            else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Top)
            {
                pStyle.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom)
            {
                pStyle.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
            }
        }

        private static void applyContentAlignment(IXLStyle pStyle, ContentAlignment pAlign)
        {
            // Horizontal is set first from the column part of the name, and vertical then from the
            // row part, e.g. MiddleRight gives right and centre.
            if (pAlign == ContentAlignment.BottomLeft || pAlign == ContentAlignment.MiddleLeft || pAlign == ContentAlignment.TopLeft)
            {
                pStyle.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }
            else if (pAlign == ContentAlignment.BottomRight || pAlign == ContentAlignment.MiddleRight || pAlign == ContentAlignment.TopRight)
            {
                pStyle.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }
            else if (pAlign == ContentAlignment.BottomCenter || pAlign == ContentAlignment.MiddleCenter || pAlign == ContentAlignment.TopCenter)
            {
                pStyle.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            }
            else
            {
                // An alignment outside the nine named positions changes nothing, neither
                // horizontal nor vertical.
                return;
            }

            if (pAlign == ContentAlignment.BottomLeft || pAlign == ContentAlignment.BottomRight || pAlign == ContentAlignment.BottomCenter)
            {
                pStyle.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
            }
            else if (pAlign == ContentAlignment.MiddleLeft || pAlign == ContentAlignment.MiddleRight || pAlign == ContentAlignment.MiddleCenter)
            {
                pStyle.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            }
            else if (pAlign == ContentAlignment.TopLeft || pAlign == ContentAlignment.TopRight || pAlign == ContentAlignment.TopCenter)
            {
                pStyle.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
        }

        public void setColAlignment(int pCol, HorizontalAlignment pAlign)
        {
            applyHorizontalAlignment(mWorkSheet.Column(pCol).Style, pAlign);
        }

        public void setColAlignmentVertical(int pCol, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            applyVerticalAlignment(mWorkSheet.Column(pCol).Style, pAlign);
        }

        public void setColContentAlignment(int pCol, ContentAlignment pAlign)
        {
            applyContentAlignment(mWorkSheet.Column(pCol).Style, pAlign);
        }

        public void setRowContentAlignment(int pRow, ContentAlignment pAlign)
        {
            applyContentAlignment(mWorkSheet.Row(pRow).Style, pAlign);
        }

        public void setRowAlignmentVertical(int pRow, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            applyVerticalAlignment(mWorkSheet.Row(pRow).Style, pAlign);
        }

        public void setRowAlignment(int pRow, HorizontalAlignment pAlign)
        {
            applyHorizontalAlignment(mWorkSheet.Row(pRow).Style, pAlign);
        }

        public void setCellAlignment(int pRow, int pCol, HorizontalAlignment pAlign)
        {
            applyHorizontalAlignment(mWorkSheet.Cell(pRow, pCol).Style, pAlign);
        }

        public void setAllContentAlignment(ContentAlignment pAlign)
        {
            // Applies to the whole current sheet's style, which cells without their own alignment
            // show.
            applyContentAlignment(mWorkSheet.Style, pAlign);
        }

        public void setCellContentAlignment(int pRow, int pCol, ContentAlignment pAlign)
        {
            applyContentAlignment(mWorkSheet.Cell(pRow, pCol).Style, pAlign);
        }

        public void setCellFormat(int pRow, int pCol, string pFormat)
        {
            // A request for "@" is turned into General here; only the ...FormatText methods set
            // the text format.
            mWorkSheet.Cell(pRow, pCol).Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
        }

        public void setCellFormatText(int pRow, int pCol)
        {
            mWorkSheet.Cell(pRow, pCol).Style.NumberFormat.Format = "@";
        }

        public void setRowFormat(int pRow, string pFormat)
        {
            mWorkSheet.Row(pRow).Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
        }

        public void setRowFormatText(int pRow)
        {
            mWorkSheet.Row(pRow).Style.NumberFormat.Format = "@";
        }

        public void setColFormat(int pCol, string pFormat)
        {
            mWorkSheet.Column(pCol).Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
        }

        public void DeleteCol(int pCol)
        {
            // Later columns shift left. mLastCol is not changed.
            mWorkSheet.Column(pCol).Delete();
        }

        public void DeleteRow(int pRow)
        {
            // Later rows shift up. mLastRow is not changed.
            mWorkSheet.Row(pRow).Delete();
        }

        public void setColFormatText(int pCol)
        {
            mWorkSheet.Column(pCol).Style.NumberFormat.Format = "@";
        }

        /// <summary>
        /// Removes the manual page breaks of the sheet, so the report pages by the print settings alone.
        /// </summary>
        public void RemovePageBreaks()
        {
            mWorkSheet.PageSetup.RowBreaks.Clear();
            mWorkSheet.PageSetup.ColumnBreaks.Clear();
        }

        public void setColProperties(int pCol, int pWidth, int pFontSize, string pFormat, HorizontalAlignment pAlignment)
        {
            IXLColumn column = mWorkSheet.Column(pCol);
            // Width is a whole number here. "@" becomes General, as in setColFormat, and the
            // alignment goes through the same mapping as setColAlignment.
            column.Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
            column.Width = pWidth;
            column.Style.Font.FontSize = pFontSize;
            applyHorizontalAlignment(column.Style, pAlignment);
        }

        public int setHeader(string pDescription = "")
        {
            // Row 1 gets the venue name, row 3 the description or the sheet name, and row 4 the
            // generation time. Rows 2 and 5 are left empty as spacing.
            setCellValue(1, 1, SdlCache.ActiveVenueName);
            setRowFontSize(1, 10);
            setRowFontBold(1);
            setCellValue(3, 1, string.IsNullOrEmpty(pDescription) ? mWorkSheet.Name : pDescription);
            setRowFontSize(3, 10);
            setRowFontBold(3);
            setRowFontBold(4);
            // The time uses a fixed day-first pattern with two spaces before the time, e.g.
            // "Generated on 05/11/2023  14:03:09".
            setCellValue(4, 1, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            setCellAlignment(4, 1, HorizontalAlignment.Left);
            // Rows 1, 3 and 4 hold the header, so the caller's content starts at row 6.
            return 6;
        }

        public void addComments(int pRow, int pCol, string pComments)
        {
            // AddText adds to any text the cell's comment already has, so calling this twice on
            // one cell gives both texts.
            mWorkSheet.Cell(pRow, pCol).Comment.AddText(pComments);
        }

        public int getColNum(string pColumnName)
        {
            if (string.IsNullOrEmpty(pColumnName))
            {
                // An empty name throws here instead of returning 0, which setCellValue would
                // otherwise silently skip.
                throw new ArgumentNullException("pColumnName");
            }
            int columnNumber = 0;
            // Lower-case names are upper-cased first, so "ab" also gives 28.
            pColumnName = pColumnName.ToUpperInvariant();
            // Works as the inverse of getCellName. For example, "AB" gives 1*26 + 2 = 28.
            // Characters outside A–Z are not rejected and give values that are not column numbers.
            for (int i = 0; i < pColumnName.Length; i++)
            {
                columnNumber *= 26;
                columnNumber += pColumnName[i] - 'A' + 1;
            }
            return columnNumber;
        }
    }
}
