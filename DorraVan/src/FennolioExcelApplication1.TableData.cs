/*
 * Gathers the cell values and styles an HTML report is built from, and holds the CSV report's
 * state. In HTML mode, setCellValue and the formatting setters reach addDataToStruct or
 * addFormattingToArray, which append a record to an array in mTableData. showExcel later passes
 * mTableData to the HTML report class. The CSV fields are set up by the constructor and used by
 * showExcel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace DorraVan
{
    public partial class FennolioExcelApplication1
    {
        /// <summary>
        /// Set only by the constructor's HTML branch; its arrays grow by one record per call.
        /// </summary>
        private FennolioHTMLClass.tableData mTableData;
        private string mReportName = "";

        /////////////////// CSV Start ///////////////////
        private System.Collections.Generic.List<System.Collections.Generic.List<string>> mCSVReportData;
        /// <summary>
        /// Opened in append mode by the constructor for CSV output, and closed by showExcel after
        /// the buffered rows are written.
        /// </summary>
        private System.IO.FileStream mFileStream = null;
        private System.IO.StreamWriter mStreamWriter = null;
        private string mFileName;
        /////////////////// CSV End ///////////////////

        #region FUNCTIONS

        private void addDataToStruct(int rowID, int colID, Object data)
        {
            FennolioHTMLClass.dataRows oRow = FennolioHTMLClass.initDataRow();
            oRow.rowID = rowID;
            oRow.colID = colID;
            // Values are stored as text, so data must not be null here.
            oRow.dataValue = data.ToString();
            addToArray(oRow);
        }

        private void addToArray(FennolioHTMLClass.dataRows row)
        {
            if (mTableData.rowData == null)
            {
                mTableData.rowData = new FennolioHTMLClass.dataRows[1];
                mTableData.rowData[0] = row;
            }
            else
            {
                // Each append copies every record into an array one slot longer, so adding a
                // fourth record copies three; records keep the order the calls came in.
                FennolioHTMLClass.dataRows[] newArray = new FennolioHTMLClass.dataRows[mTableData.rowData.Length + 1];
                for (int i = 0; i < mTableData.rowData.Length; i++)
                {
                    newArray[i] = mTableData.rowData[i];
                }

                newArray[mTableData.rowData.Length] = row;
                mTableData.rowData = newArray;
            }
        }

        private void addFormattingToStruct(int rowID, int colID, string style)
        {
            FennolioHTMLClass.cellFormatting oFormat = FennolioHTMLClass.initFormatting();
            oFormat.rowID = rowID;
            oFormat.colID = colID;
            oFormat.formatValue = style;
            addFormattingToArray(oFormat);
        }

        /// <summary>
        /// The row and column setters call this directly, passing -1 as colID for a whole row or as
        /// rowID for a whole column.
        /// </summary>
        private void addFormattingToArray(FennolioHTMLClass.cellFormatting format)
        {
            if (mTableData.cellFormat == null)
            {
                mTableData.cellFormat = new FennolioHTMLClass.cellFormatting[1];
                mTableData.cellFormat[0] = format;
            }
            else
            {
                FennolioHTMLClass.cellFormatting[] newArray = new FennolioHTMLClass.cellFormatting[mTableData.cellFormat.Length + 1];
                for (int i = 0; i < mTableData.cellFormat.Length; i++)
                {
                    newArray[i] = mTableData.cellFormat[i];
                }

                newArray[mTableData.cellFormat.Length] = format;
                mTableData.cellFormat = newArray;
            }
        }

        #endregion
    }
}
