using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace DorraVan
{
    /// <summary>
    /// Front end that collects cells and formatting and then renders them as either HTML or CSV.
    /// The mode comes from a static field shared by every instance, so changing it between
    /// construction and showExcel leaves one mode's storage uninitialised.
    /// </summary>
    public class FennolioHTMLApplication
    {
      
        private int mLastCol;
        #region Attributes

      
        /// <summary>
        /// This is static, so the format chosen applies to every report built after it is set, not
        /// to one instance.
        /// </summary>
        public static ReportFormatTypes mReportFormatType = ReportFormatTypes.CSV;

        #region Private Attributes

        
        private FennolioHTMLClass.tableData mTableData;

       //reserve for CSV 
       private List<List<string>> mCSVReportData;
       private System.IO.FileStream mFileStream;
       private System.IO.StreamWriter mStreamWriter;
       private string mFileName;

       #endregion Private Attributes
       #region Public Attributes
       public int LastCol
       {
           get { return mLastCol; }
       }
       
       private int mLastRow;
       public int LastRow
       {
           get { return mLastRow; }
       }
        #endregion Public

       #endregion Attributes

        #region Properties
        private string mReportName = string.Empty;
        #endregion Properties

        #region PublicMethods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pReportName">The name of the report</param>
        public FennolioHTMLApplication(string pReportName)
        {
            // When the database is inactive, the constructor returns early and no CSV buffers or
            // file are set up. In CSV mode, setCellValue and showExcel then find null fields.
            if (JalvaVel.SdlDB.Active == false)
                return;

            // A "/" would act as a path separator in the file name that is built below.
            if (pReportName.Contains("/"))
                pReportName = pReportName.Replace('/', '-');

            mReportName = pReportName;

            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    mTableData = FennolioHTMLClass.initTableData();
                    // set up the HTML stuff
                    break;
                case ReportFormatTypes.CSV:
                    
                    mCSVReportData = new List<List<string>>();
                    // The file name is the report name, an underscore, then
                    // day_month_year_hour_minute_second with no zero padding. For example,
                    // "Sales_3_2_2024_9_5_7.csv".
                    mFileName = JalvaVel.SdlDB.DefaultReportsPath + "Custom\\Temp\\" + pReportName + "_";

                    //Generate a unique filename with a datetime sequence
                    mFileName = mFileName + System.DateTime.Now.Day.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Month.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Year.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Hour.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Minute.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Second.ToString();

                    mFileName = mFileName + ".csv";

                    // Removes any file from the same second, so that Append mode starts from empty
                    // and rows from an earlier run are not appended.
                    if (System.IO.File.Exists(mFileName) == true)
                        System.IO.File.Delete(mFileName);

                    //define the common variables and set up the preliminary filestrem to open the CSV file.
                    mFileStream = new System.IO.FileStream(mFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);                    
                    mStreamWriter = new System.IO.StreamWriter(mFileStream);
                    break;

            }
            
        }



        // The getValue will convert a database item to a string.
        private string getValue(object pObject)
        {
            if (pObject != null)
                return pObject.ToString();
            else
                return "";
        }

        /// <summary>
        /// Reverse the month and the date that the database has returned.
        /// </summary>
        /// <param name="pObject">The object to parse.</param>
        /// <returns>The corrected object parsed into DateTime format.</returns>
        private DateTime getDateValue(object pObject)
        {
            // Expects text laid out as dd?MM?yyyy. Day comes from characters 0-1, month from 3-4
            // and year from 6-9. For example, "25/12/2023" gives 25 December 2023. Shorter text
            // throws.
            if (pObject == null)
                return DateTime.MinValue;


            string v = pObject.ToString();
            int day = Convert.ToInt32(v.Substring(0, 2));
            int month = Convert.ToInt32(v.Substring(3, 2));
            DateTime vDate = new DateTime(Convert.ToInt32(v.Substring(6, 4)), month, day);

            return vDate;
        }

        // doReplace is really redundant now. Was used to replace \ and : in the database named TAB names. 
        private string doReplace(string pStr)
        {
            // Strips the characters \ / ? * [ ] : and cuts the result to 31 characters. For
            // example, "Q1/Q2: [Draft]" becomes "Q1-Q2 (Draft)".
            string valStr = pStr;
            valStr = valStr.Replace(":", "");
            valStr = valStr.Replace("\\", "-");
            valStr = valStr.Replace("/", "-");
            valStr = valStr.Replace("?", "");
            valStr = valStr.Replace("*", "");
            valStr = valStr.Replace("[", "(");
            valStr = valStr.Replace("]", ")");
            valStr = valStr.Trim();
            if (valStr.Length > 31)
                valStr = valStr.Substring(0, 31);

            return valStr.Trim();
        }

        /// <summary>
        /// This method will load the report to the web browser.
        /// </summary>
        public void showExcel()
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    // mReportName is set in the constructor and gives both the title and the
                    // file name.
                    FennolioHTMLClass fennolioHTML = new FennolioHTMLClass(mReportName, this.mTableData);
                    fennolioHTML.showHTMLReport();
                    break;
                case ReportFormatTypes.CSV:
                    //generate the CSV File

                    if (mCSVReportData != null)
                    {


                        foreach (List<string> RowData in mCSVReportData)
                        {

                            if (RowData != null)
                            {
                                string STR = "";

                                // Values are joined with commas. A value that has a comma, a quote
                                // or a newline in it is wrapped in quotes, with its quotes doubled.
                                foreach (string strValue in RowData)
                                {
                                    string strCell = strValue ?? "";
                                    if (strCell.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                                        strCell = "\"" + strCell.Replace("\"", "\"\"") + "\"";
                                    STR += "," + strCell;
                                }

                                // Removes the leading comma that the loop adds. An empty row is
                                // written as a blank line, so row numbers stay in line.
                                if (STR.Length > 0)
                                    STR = STR.Substring(1);

                                mStreamWriter.WriteLine(STR);

                                
                            }
                        }

                        // The writer is closed before the file is opened, so the data is flushed
                        // and the lock is released before the default application reads it.
                        mStreamWriter.Close();
                        mFileStream.Close();

                        //Open the file with its default application.
                        System.Diagnostics.Process.Start(mFileName);

                    }

                    break;
            }
            
        }

        /// <summary>
        /// This method will save data to the relevant report type.
        /// </summary>
        /// <param name="pRow">The row position of the data.</param>
        /// <param name="pCol">The colum position of the data.</param>
        /// <param name="pCellValue">The actual data value to save.</param>
        public void setCellValue(int pRow, int pCol, object pCellValue)
        {

            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    addDataToStruct(pRow, pCol, pCellValue);
                
                    break;
                case ReportFormatTypes.CSV:
                    
                     // mCSVReportData will commence with a row with no entries inside it that will be in position [0].
                     //if we require row 5.
                     //we need entries in position 0, 1, 2, 3, and 4 as only position 4 going to be filled in.
                     //If we don't do this, we won't be able to set the appropriate data in the right place.


                     if (pRow > this.mCSVReportData.Count)
                        for (int rw = mCSVReportData.Count; rw < pRow; rw++)
                            mCSVReportData.Add(new List<string>());
                    
                    //if we need column 5.
                    //we need entries in position 0, 1, 2, 3, and 4 as only position 4 going to be filled in.

                    if (pCol > mCSVReportData[pRow - 1].Count)
                        for (int col = mCSVReportData[pRow-1].Count; col < pCol; col++)
                            mCSVReportData[pRow - 1].Add("");

                    //Now in the knowledge that we'll be operating on one that is built, we can safely set the appropriate value in the right place.
                    this.mCSVReportData[pRow - 1][pCol - 1] = getValue(pCellValue);
                
                    break;

            }
            
        }

        
        /// <summary>
        /// This method will return the name of the cell based on the pRow +pCol value.
        /// </summary>
        /// <param name="pRow">The row value</param>
        /// <param name="pCol">The column value.</param>
        /// <returns>The name of the cell i.e "A1" or "AB10"</returns>
        public string getCellName(int pRow, int pCol)
        {
            string cellAlpha = "";
            string cellAlpha2 = "";

            if (pRow > 0 && pCol > 0)
            {
                // Columns 1-26 map to A-Z. Above that, the first letter is pCol/26 and the second
                // is the remainder, where a remainder of 0 becomes Z taken from the group before.
                // For example, 27 gives "AA", 52 gives "AZ" and 53 gives "BA". There are only two
                // letters, so columns past 702 go beyond Z.
                if (pCol <= 26)
                {
                    cellAlpha = ((char)(64 + pCol)).ToString();
                }
                else
                {
                    if ((pCol - (pCol / 26) * 26) <= 0)
                    {
                        cellAlpha = ((char)(64 + ((pCol - 1) / 26))).ToString();
                        cellAlpha2 = "Z";
                    }
                    else
                    {
                        cellAlpha = ((char)(64 + (pCol / 26))).ToString();
                        cellAlpha2 = ((char)(64 + (pCol - (pCol / 26) * 26))).ToString();
                    }
                }
            }

            // When the row or column is below 1, only the row number comes back, such as "0".
            return cellAlpha + cellAlpha2 + pRow.ToString();
        }

        /// <summary>
        /// Get Currency format based on current 
        /// </summary>
        public string getCurrencyFormat()
        {
            return getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol);
        }

        /// <summary>
        /// Returns a standard currency formatting based on the currency symbol passed in, including handling multi-currency-symbols
        /// </summary>
        /// <param name="pCurrencySymbol"></param>
        /// <returns></returns>
        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string currencyFormat = "";
            if (!string.IsNullOrEmpty(pCurrencySymbol))
            {
                // The result is a number format with a positive section and a negative section,
                // split by ';'. For example, with "R" it becomes "[$R] # ### ### ##0.00;[$R] -#
                // ### ### ##0.00".
                currencyFormat = "[$" + pCurrencySymbol + "] ";
            }
            string numericFormat = "# ### ### ##0.00";
            return currencyFormat + numericFormat + ";" + currencyFormat + "-" + numericFormat;
        }


        
        /// <summary>
        /// Returns a standard numeric formatting with no decimals, where rounding is applied
        /// </summary>
        /// <returns></returns>
        public string getCurrencyFormatCommaNoDecimals()
        {
           return "# ### ### ##0";
        }
        #region SetFontMethods
       
        /// <summary>
        /// Set the font size of a particular Row.
        /// </summary>
        /// <param name="pRow">The row you want to set the font size of.</param>
        /// <param name="pFontSize">The font size of the row.</param>
        public void setRowFontSize(int pRow, int pFontSize)
        {

            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = pRow;
                        sFormat.colID = -1;
                        // A bare number is given with no CSS unit, for example "font-size: 12;".
                        sFormat.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(sFormat);

                    }
                    break;

            }
            
        }

        public void setColFontSize(int pCol, int pFontSize)
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pCol > 0)
                    {

                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = -1;
                        sFormat.colID = pCol;
                        sFormat.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(sFormat);

                    }
                    break;

            }


        }

        public void setRowFontBold(int pRow)
        {

            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = pRow;
                        sFormat.colID = -1;
                        sFormat.formatValue = "font-weight: bold;";
                        addFormattingToArray(sFormat);
                    }
                    break;
             }
        }

        public void setColFontBold(int pCol)
        {

            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = -1;
                        sFormat.colID = pCol;
                        sFormat.formatValue = "font-weight: bold;";
                        addFormattingToArray(sFormat);
                    }
                    break;

            }

        }

        public void setRowFontUnderline(int pRow)
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = pRow;
                        sFormat.colID = -1;
                        sFormat.formatValue = "text-decoration: underline;";
                        addFormattingToArray(sFormat);
                    }
                    break;

            }

        }

        public void setColFontUnderline(int pCol)
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = -1;
                        sFormat.colID = pCol;
                        sFormat.formatValue = "text-decoration: underline;";
                        addFormattingToArray(sFormat);
                    }
                    break;

            }


        }

        public void setRowFontColor(int pRow, System.Drawing.Color pColor)
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = pRow;
                        sFormat.colID = -1;
                        // Sets the text colour, written as a colour name or as #RRGGBB.
                        sFormat.formatValue = "color: " + System.Drawing.ColorTranslator.ToHtml(pColor) + ";";
                        addFormattingToArray(sFormat);
                    }
                    break;
           

            }

        }

        public void setColFontColor(int pCol, System.Drawing.Color pColor)
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting sFormat = FennolioHTMLClass.initFormatting();
                        sFormat.rowID = -1;
                        sFormat.colID = pCol;
                        sFormat.formatValue = "color: " + System.Drawing.ColorTranslator.ToHtml(pColor) + ";";
                        addFormattingToArray(sFormat);
                    }
                    break;
           
            }

        }

        #endregion SetFont

        #region SetColumnWidths

        public void setColWidthHidden(int pCol)
        {
           
            setColWidth(pCol, 0.09);
        }

        public void setColWidth(int pCol, int pWidth)
        {
            setColWidth(pCol, (double)pWidth);
        }

        #endregion SetColumnWidths

        /// <summary>
        /// In HTML mode this does nothing and CSV has no case, so column widths never reach the
        /// output.
        /// </summary>
        private void setColWidth(int pCol, double pWidth)
        {
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    break;
           }


        }



        #region Cell Formatting
        /// <summary>
        /// This method will set the color of a particular cell.
        /// </summary>
        /// <param name="pRow">The row id of the cell to manupulate.</param>
        /// <param name="pCol">The column id of the cell to manupulate.</param>
        /// <param name="pColor">The color to turn the cell.</param>
        public void setCellColor(int pRow, int pCol, System.Drawing.Color pColor)
        {
            FennolioHTMLClass.cellFormatting sFormat;
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    sFormat = FennolioHTMLClass.initFormatting();
                    sFormat.rowID = pRow;
                    sFormat.colID = pCol;
                    sFormat.formatValue = "background-color: " + System.Drawing.ColorTranslator.ToHtml(pColor) + ";";
                    addFormattingToArray(sFormat);
                    break;


            }
            
        }

        /// <summary>
        /// This method will set the font color of a particular cell.
        /// </summary>
        /// <param name="pRow">The row id of the cell to manupulate.</param>
        /// <param name="pCol">The column id of the cell to manupulate.</param>
        /// <param name="pColor">The color of the font.</param>
        public void setCellFontColor(int pRow, int pCol, System.Drawing.Color pColor)
        {
            FennolioHTMLClass.cellFormatting sFormat;
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                     sFormat = FennolioHTMLClass.initFormatting();
                    sFormat.rowID = pRow;
                    sFormat.colID = pCol;
                    sFormat.formatValue = "color: " + System.Drawing.ColorTranslator.ToHtml(pColor) + ";";
                    addFormattingToArray(sFormat);
                    break;


            }
            
        }

        public void setRowColor(int pRow, System.Drawing.Color pColor)
        {
            FennolioHTMLClass.cellFormatting sFormat;
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    sFormat = FennolioHTMLClass.initFormatting();
                    sFormat.rowID = pRow;
                    sFormat.colID = -1;
                    sFormat.formatValue = "background-color: " + System.Drawing.ColorTranslator.ToHtml(pColor) + ";";
                    addFormattingToArray(sFormat);
                    break;


            }


        }

        public void setColColor(int pCol, System.Drawing.Color pColor)
        {
            FennolioHTMLClass.cellFormatting sFormat;
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    sFormat = FennolioHTMLClass.initFormatting();
                    sFormat.rowID = -1;
                    sFormat.colID = pCol;
                    sFormat.formatValue = "background-color: " + System.Drawing.ColorTranslator.ToHtml(pColor) + ";";
                    addFormattingToArray(sFormat);
                    break;
           

            }

        }

        #region CellAlignment

        public void setColAlignment (int pCol , System.Windows.Forms.HorizontalAlignment pAlign)
        {

            FennolioHTMLClass.cellFormatting sFormat;

            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:

                    sFormat = FennolioHTMLClass.initFormatting();
                    sFormat.rowID = -1;
                    sFormat.colID = pCol;
                    
                    // For any other alignment value, formatValue stays empty, so the entry adds
                    // only spaces to the style.
                    switch (pAlign)
                    {
                        case HorizontalAlignment.Left:

                            sFormat.formatValue = "text-align: left;";
                            break;
                        case HorizontalAlignment.Right:
                            sFormat.formatValue = "text-align: right;";
                            break;
                        case HorizontalAlignment.Center:
                            sFormat.formatValue = "text-align: center;";
                            break;
                    }
                   
                    addFormattingToArray(sFormat);
                    break;
              

            }           
            
        }

        public void setCellAlignment(int pRow, int pCol, HorizontalAlignment pAlign)
        {
            FennolioHTMLClass.cellFormatting sFormat;
            switch (FennolioHTMLApplication.mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    sFormat = FennolioHTMLClass.initFormatting();
                    sFormat.rowID = pRow;
                    sFormat.colID = pCol;
                   
                     switch (pAlign)
                    {
                        case HorizontalAlignment.Left:

                            sFormat.formatValue = "text-align: left;";
                            break;
                        case HorizontalAlignment.Right:
                            sFormat.formatValue = "text-align: right;";
                            break;
                        case HorizontalAlignment.Center:
                            sFormat.formatValue = "text-align: center;";
                            break;
                    }
                   
                    addFormattingToArray(sFormat);
                    break;
               

            }
            

        }
        #endregion CellAlignment
        
        #endregion Cell Formatting

        #endregion PublicMethods

        #region PrivateMethods
        private void addDataToStruct(int rowID, int colID, object data)
        {
            FennolioHTMLClass.dataRows sDataRows = FennolioHTMLClass.initDataRow();
            sDataRows.rowID = rowID;
            sDataRows.colID = colID;
            // If data is null, this throws.
            sDataRows.dataValue = data.ToString();
            addToArray(sDataRows);
        }

        /// <summary>
        /// Grows the array by one on every call, copying it each time, so adding n cells costs
        /// O(n²) copies. Insertion order is kept, and the table layout relies on it.
        /// </summary>
        private void addToArray(FennolioHTMLClass.dataRows row)
        {
            if (this.mTableData.rowData == null)
            {
                this.mTableData.rowData = new FennolioHTMLClass.dataRows[1];
                this.mTableData.rowData[0] = row;

            }
            else 
            {
                FennolioHTMLClass.dataRows[] temp = new FennolioHTMLClass.dataRows[this.mTableData.rowData.Length + 1];

                for (int i = 0; i < this.mTableData.rowData.Length; i++)
                {
                    temp[i] = this.mTableData.rowData[i];
                }

                temp[this.mTableData.rowData.Length] = row;

                this.mTableData.rowData = temp;
            }

            

        }

        private void addFormattingToStruct(int rowID, int colID, string style)
        {
            FennolioHTMLClass.cellFormatting cFormat = FennolioHTMLClass.initFormatting();
            cFormat.rowID = rowID;
            cFormat.colID = colID;
            cFormat.formatValue = style;
            addFormattingToArray(cFormat);

        }

        /// <summary>
        /// Appends to the end, and format() reads entries in this order, so for a repeated CSS
        /// property the style added last takes effect.
        /// </summary>
        private void addFormattingToArray(FennolioHTMLClass.cellFormatting format)
        {
            if (this.mTableData.cellFormat == null)
            {
                this.mTableData.cellFormat = new FennolioHTMLClass.cellFormatting[1];
                this.mTableData.cellFormat[0] = format;

            }
            else
            {
                FennolioHTMLClass.cellFormatting[] temp = new FennolioHTMLClass.cellFormatting[this.mTableData.cellFormat.Length + 1];

                for (int i = 0; i < this.mTableData.cellFormat.Length; i++)
                {
                    temp[i] = this.mTableData.cellFormat[i];
                }

                temp[this.mTableData.cellFormat.Length] = format;

                this.mTableData.cellFormat = temp;
            }

        }

        #endregion PrivateMethods


    }
}
