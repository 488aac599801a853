/*
 * Turns a flat list of cell records and style records into one HTML table page, writes it to a
 * uniquely named file under the report path's Temp folder and opens it in Internet Explorer. The
 * constructor builds the whole page string at once. getHTMLTable emits one table row per distinct
 * row ID, insertRow pads each row out to the widest column and emits its cells in column order,
 * and format gathers the inline styles that match each cell. Nothing is written to disk until
 * showHTMLReport is called after construction.
 */
using System;



namespace DorraVan
{
    public class FennolioHTMLClass
    {
         
        public enum formatting { unspecified, bold, underline, fontcolor, backcolor, fontsize };
        public enum formattype { unspecified, row, column, cell };
        
        
        /// <summary>
        /// One cell record. rowID and colID locate the cell, and dataValue holds raw text that
        /// parseData HTML-encodes only at output time.
        /// </summary>
        public struct dataRows
        {

            public int colID;
            public int rowID;
            public string dataValue;


        }

        public struct tableData
        {
            public dataRows[] rowData;
            public cellFormatting[] cellFormat;

        }

        /// <summary>
        /// One style record. A value of -1 in rowID or colID is a wildcard, so (-1, 3) styles all
        /// of column 3 and (2, -1) styles all of row 2. formatValue is a CSS declaration pasted
        /// into the cell's style attribute.
        /// </summary>
        public struct cellFormatting
        {
            public int colID;
            public int rowID;
            public string formatValue;

        }

        private tableData mTableData;

        /// <summary>
        /// The page is built from the constructor argument, not from this property, so setting it
        /// afterwards does not change what showHTMLReport writes.
        /// </summary>
        public tableData TableData
        {
            get { return mTableData; }
            set { mTableData = value; }
        }

        private string mHTML = string.Empty;
        private string mReportName = string.Empty;

        /// <summary>
        /// Builds the entire document eagerly. The title is HTML-encoded so that characters in the
        /// report name are shown as text rather than read as markup.
        /// </summary>
        public FennolioHTMLClass(String reportName, tableData data)
        {
            mReportName = reportName;
            mHTML = "<html>" +  "\n" +  insertTab() + "<head>" + "\n" ;
            
            mHTML = mHTML + insertTab(2) + "<title>" + System.Net.WebUtility.HtmlEncode(reportName) + "</title>" + "\n" ;

            mHTML = mHTML + insertTab() + "</head>" + "\n";
            mHTML = mHTML + insertTab() + "<body style=\"font-family: Arial; font-size: 10px; background-color: #FFFFFF;\">" + "\n";
            mHTML = mHTML + getHTMLTable(data);
            mHTML = mHTML + insertTab() + "</body>" + "\n";
            mHTML = mHTML + "</html>";

        }


        public static dataRows initDataRow()
        {
            dataRows sdrow;
            sdrow.rowID = 0;
            sdrow.colID = 0;
            sdrow.dataValue = string.Empty;
            return sdrow;
        }

        public static tableData initTableData()
        {
            tableData sdrow;
            sdrow.rowData = null;
            sdrow.cellFormat = null;
            return sdrow;
        }

        /// <summary>
        /// Both IDs start at -1, so a new entry matches no cell with positive IDs until a caller
        /// sets at least one of them.
        /// </summary>
        public static  cellFormatting initFormatting()
        {
            cellFormatting sdrow;
            sdrow.rowID = -1;
            sdrow.colID= -1;
            sdrow.formatValue = string.Empty;
            return sdrow;
        }


        public struct tmpRow
        {
            public int id;
            public string val;
        }

        private tmpRow initTmpRow()
        {
            tmpRow sdrow;
            sdrow.id = -1;
            sdrow.val = string.Empty;
            return sdrow;
        }

        /// <summary>
        /// A quantity of zero or less still yields one tab.
        /// </summary>
        private string insertTab(int quantity)
        {
            string tmpStr = string.Empty;

            if (quantity > 0)
                for (int i = 0; i < quantity; i++)
                {
                    tmpStr = tmpStr + "\t";
                }
            else
                tmpStr = "\t";
            
            return tmpStr;
        }

        private string insertTab()
        {
            return "\t";
        }




        #region HTML Table Code
        /// <summary>
        /// Rows come out in the order their row ID first appears in rowData, not in sorted order:
        /// entries for rows 3, 1, 3, 2 give row order 3, 1, 2. colHeaders holds the row IDs already
        /// written. Later cells of a row are skipped here because insertRow already gathered all of
        /// them. A null rowData gives the no-data message instead of a table.
        /// </summary>
        private string getHTMLTable(tableData data)
        {
            int[] colHeaders = null;
            string tmpStr = string.Empty;
            bool colExists = false;

            if (data.rowData != null)
            {
                tmpStr = insertTab() + "<table border=\"1\" width=\"100%\" cellpadding=\"2\">";

                for (int i = 0; i < data.rowData.Length; i++)
                {
                    colExists = false;

                    if (colHeaders == null)
                    {
                        tmpStr = tmpStr + "<tr>" + "\n";
                        tmpStr = tmpStr + insertRow(data.rowData[i].rowID, data);
                        tmpStr = tmpStr + "</tr>";
                        
                        addID(data.rowData[i].rowID, ref colHeaders);
                    }
                    else
                    {
                        //ensure that this row hasn't already been added.
                        for (int a = 0; a < colHeaders.Length; a++)
                        {
                            if (data.rowData[i].rowID == colHeaders[a])
                            {
                                colExists = true;
                                break;
                            }
                        }
                        
                        //create a new row
                        if (!colExists)
                        {
                            tmpStr = tmpStr + "<tr>" + "\n";
                            tmpStr = tmpStr + insertRow(data.rowData[i].rowID, data);
                            tmpStr = tmpStr + "</tr>";

                            addID(data.rowData[i].rowID, ref colHeaders);
                        }
                    }
                }

                tmpStr = tmpStr + "</table>";
            }
            else
            {
                tmpStr = insertTab() + "<b>NO DATA WAS RETURNED</b>" + "\n";
            }
            return tmpStr;
        }

        
        /// <summary>
        /// Example: a row with cells at columns 1 and 3, where the widest column in the data is 4.
        /// The row starts with ids [1,3], filler is added for 2 and 4 to give [1,3,2,4], and the
        /// output order becomes 1, 2, 3, 4.
        /// </summary>
        private string insertRow(int rowID, tableData data)
        {
            
            System.Collections.Generic.List<tmpRow> tmpRow = buildRow(rowID, data);
            System.Collections.Generic.List<int> tmpIDs = buildRowIDs(rowID, data);
            
            int max = 0;
            int x = 0;
            int y = 0;
            int colID = 1;
            string tbHTML = string.Empty;
            tmpRow frow = initTmpRow();

            if (tmpRow != null)
            {
                max = getMaxCols(data);

                // Only the first pass of the outer loop adds anything. Later passes find every ID
                // already in tmpIDs.
                for (x = 0; x < tmpRow.Count; x++)
                {
                    for (y = 0; y < max; y++)
                    {
                        if (!tmpIDs.Contains((y + 1)))
                        {
                            tmpIDs.Add(y + 1);
                            frow = initTmpRow();
                            frow.id = (y + 1);
                            frow.val = insertEmpty();
                            tmpRow.Add(frow);
                        }
                    }
                }
                    
                // Emits cells strictly in column order 1, 2, 3 and so on by searching for the next
                // expected ID on each pass. IDs of zero or below are never emitted. For a column
                // with several entries, only the first is emitted.
                for (y = 0; y < tmpRow.Count; y++)
                {
                     
                    for (x = 0; x < tmpRow.Count; x++)
                    {
                        if (tmpRow[x].id == colID)
                        {
                            // The cell markup is trimmed and used whole. The &nbsp; branch applies
                            // only if the markup itself is blank.
                            tbHTML = tbHTML + ((tmpRow[x].val.Trim() != string.Empty) ? tmpRow[x].val.Trim() : "&nbsp;");
                            colID++;
                            break;
                        }
                    }
                     
                }

            }
            return tbHTML;
        }

        private void addEmptyRow(int id, ref tmpRow[] rows)
        {
            tmpRow frow = initTmpRow();
            frow.id = id;
            frow.val = insertEmpty();
            addTmpRow(frow, ref rows);
        }

        /// <summary>
        /// Finds the widest column ID across all rows, so every row is padded to the same width.
        /// With a maximum of 0, no filler is added.
        /// </summary>
        private int getMaxCols(tableData rows)
        {
            int max = 0;

            if (rows.rowData != null)
                for (int i = 0; i < rows.rowData.Length; i++)
                {
                    if (rows.rowData[i].colID > max)
                    {
                        max = rows.rowData[i].colID;
                    }
                }

            return max;
        }
      
        
        /// <summary>
        /// Builds the markup for every cell of the row, in rowData order. Contains compares the
        /// whole struct, both id and markup, so only an exact duplicate is dropped. Two different
        /// values for one column both stay, and insertRow emits the first.
        /// </summary>
        private System.Collections.Generic.List<tmpRow> buildRow(int rowID, tableData data)
        {           
      
            System.Collections.Generic.List<tmpRow> agridRow = new System.Collections.Generic.List<tmpRow>();           
            tmpRow frow;            

            int i = 0;

            if (data.rowData != null)
                for (i = 0; i < data.rowData.Length; i++)
                {
                    if (data.rowData[i].rowID == rowID)
                    {
                        
                        frow = initTmpRow();
                        
                        if (agridRow.Count == 0)
                        {
                            frow.val += "<td nowrap style=\"" + format(data.rowData[i].rowID, data.rowData[i].colID, data) + "\">" + "\n";
                            frow.val += parseData(data.rowData[i].dataValue) + "\n";
                            frow.val += "</td>" + "\n";
                            frow.id = data.rowData[i].colID;

                            agridRow.Add(frow);
                        }
                        else
                        {
                            frow.val += "<td nowrap style=\"" + format(data.rowData[i].rowID, data.rowData[i].colID, data) + "\">" + "\n";
                            frow.val += parseData(data.rowData[i].dataValue) + "\n";
                            frow.val += "</td>" + "\n";
                            frow.id = data.rowData[i].colID;
        
                            if (!agridRow.Contains(frow))
                            {
                                agridRow.Add(frow);
                            }                               
                        }                                                                            
                    }
                }

            return agridRow;
        }

        
        /// <summary>
        /// Lists the distinct column IDs present in the row, in first-seen order. insertRow uses
        /// this list to know which columns still need filler.
        /// </summary>
        private System.Collections.Generic.List<int> buildRowIDs(int rowID, tableData data)
        {
            System.Collections.Generic.List<int> colIDs =  new System.Collections.Generic.List<int>();

            if (data.rowData != null)
                for (int i = 0; i < data.rowData.Length; i++)
                {
                    if (data.rowData[i].rowID == rowID)
                    {                      
                        
                        if (colIDs.Count == 0)
                        {
                            colIDs.Add(data.rowData[i].colID);
                        }
                        else
                        {
                            if (!colIDs.Contains(data.rowData[i].colID))
                            {
                                colIDs.Add(data.rowData[i].colID);
                            }
                            
                        }
                      
                    }
                }

            return colIDs;

        }
        
        
        /// <summary>
        /// Grows the array by one and copies it in full on each call, so n calls cost on the order
        /// of n² copies. The ref parameter lets a caller's null array be replaced by the new one.
        /// </summary>
        private void addID(int id, ref int[] colIDs)
        {
            
            if (colIDs == null)
            {

                    colIDs = new int[1];
                    colIDs[0] = id;
            }
            else
            {
                int[] tmpIDs = new int[colIDs.Length + 1];

                for (int i = 0; i < colIDs.Length; i++)
                {
                    tmpIDs[i] = colIDs[i];
                }

                tmpIDs[colIDs.Length] = id;

                colIDs = tmpIDs;
               
            }
            
            
        }

        /// <summary>
        /// Uses the same grow-by-one copy as addID, and a null array likewise becomes a new
        /// one-element array.
        /// </summary>
        private void addTmpRow(tmpRow row, ref tmpRow[] rows)
        {            
            if (rows == null)
            {
                rows = new tmpRow[1];
                rows[0] = row;

            }
            else
            {
                tmpRow[] tmp = new tmpRow[rows.Length + 1];
                
                for (int i = 0; i < rows.Length; i++)
                {
                    tmp[i] = rows[i];
                }

                tmp[rows.Length] = row;

                rows = tmp;
            }
                  

        }

        /// <summary>
        /// The filler cell has no style attribute, so row and column formatting never reaches
        /// padded positions.
        /// </summary>
        private string insertEmpty()
        {
            return  "<td nowrap>&nbsp;</td>";
        }

        #region formatting
        /// <summary>
        /// Collects whole-row, whole-column and exact-cell entries in array order, each padded with
        /// spaces. Inline CSS takes the last declaration of a property, so a later call wins over
        /// an earlier one whatever its kind. For example, a row set to bold followed by a red cell
        /// gives " font-weight: bold;  color: Red; ".
        /// </summary>
        private string format(int rowID, int colID, tableData data)
        {
            string format = string.Empty;
            
            if (data.cellFormat != null)
            {
                for (int i = 0; i < data.cellFormat.Length; i++)
                {
                    if (data.cellFormat[i].rowID == rowID && data.cellFormat[i].colID == -1)
                    {
                        format = format + " " + data.cellFormat[i].formatValue + " ";
                    }
                    else if (data.cellFormat[i].colID == colID && data.cellFormat[i].rowID == -1)
                    {
                        format = format + " " + data.cellFormat[i].formatValue + " ";
                    }
                    else if (data.cellFormat[i].colID == colID && data.cellFormat[i].rowID == rowID )
                    {
                        format = format + " " + data.cellFormat[i].formatValue + " ";
                    }
                    
                }
            }

            return format;

        }

        #endregion
        #endregion


        /// <summary>
        /// This method will write the string to a temp file and open it in the web browser.
        /// </summary>
        public void showHTMLReport()
        {
            if (mHTML != string.Empty)
            {                
                string absolutePath = string.Empty;

                absolutePath = JalvaVel.SdlCache.GetReportPath();

                if (!System.IO.Directory.Exists(absolutePath + "Temp"))
                {
                    System.IO.Directory.CreateDirectory(absolutePath + "Temp");
                }

                // The file name is the report name followed directly by the unpadded day, month,
                // year, hour, minute and second, joined with underscores, with no separator after
                // the name.
                absolutePath = absolutePath + "Temp\\" + mReportName;
                absolutePath = absolutePath + System.DateTime.Now.Day.ToString() + "_";
                absolutePath = absolutePath + System.DateTime.Now.Month.ToString() + "_";
                absolutePath = absolutePath + System.DateTime.Now.Year.ToString() + "_";
                absolutePath = absolutePath + System.DateTime.Now.Hour.ToString() + "_";
                absolutePath = absolutePath + System.DateTime.Now.Minute.ToString() + "_";
                absolutePath = absolutePath + System.DateTime.Now.Second.ToString();                    
                string basePath = absolutePath;
                absolutePath = basePath + ".html";
                // A numeric suffix keeps reports made in the same second apart.
                for (int copyNo = 1; System.IO.File.Exists(absolutePath); copyNo++)
                    absolutePath = basePath + "_" + copyNo.ToString() + ".html";
                
                // After the loop the path does not exist, so this check fails only if something
                // else creates the file in between.
                if (!System.IO.File.Exists(absolutePath))
                {
                    
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(absolutePath))
                    {
                        sw.WriteLine(mHTML);
                    }
                    // Starts Internet Explorer by its executable name, with the file path as its
                    // argument.
                    System.Diagnostics.Process.Start("iexplore.exe", absolutePath);
                }
            }
        }

        /// <summary>
        /// Null or empty input gives an empty string, so such a cell contains only newlines. Other
        /// text is HTML-encoded so that characters such as &lt;, &amp; and quotes display
        /// literally.
        /// </summary>
        private string parseData(string val)
        {

            string parsedVal = string.Empty;

            if (val != null && val != string.Empty)
            {
                parsedVal = System.Net.WebUtility.HtmlEncode(val);
            }
            
   
            return parsedVal;


        }

    }
}
