using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    /// <summary>
    /// Represents a Microsoft Excel 2007 workbook.
    /// </summary>    
    public partial class FennolioExcelApplication1
    {
        #region MEMBER_VARIABLES
        /// <summary>
        /// The Excel application this project should use.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application mExcelApplication = null;
        /// <summary>
        /// The Excel worksheet in this workbook.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Worksheet mExcelWorksheet;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Initialises a new instance of the FennolioExcelApplication1 class.
        /// </summary>
        public FennolioExcelApplication1()
        {
            // Starts with an empty list, so AddedProducts is never null unless a caller assigns
            // null.
            AddedProducts = new List<BelraBex.SdhProduct>();
        }

        /// <summary>
        /// Initialises a workbook for the report in the format of mReportFormatType: an Excel
        /// sheet named after the report, the HTML table, or a CSV file under the reports folder.
        /// </summary>
        public FennolioExcelApplication1(string pReportName) : this()
        {
            if (JalvaVel.SdlDB.Active == false)
                return;

            // A "/" would act as a path separator in the CSV file name.
            if (pReportName.Contains("/"))
                pReportName = pReportName.Replace('/', '-');
            mReportName = pReportName;

            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelApplication = new Microsoft.Office.Interop.Excel.Application();
                    mExcelApplication.Workbooks.Add(System.Type.Missing);
                    mExcelWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)mExcelApplication.ActiveSheet;
                    setActiveSheetName(pReportName);
                    break;
                case ReportFormatTypes.HTML:
                    mTableData = FennolioHTMLClass.initTableData();
                    break;
                case ReportFormatTypes.CSV:
                    mCSVReportData = new List<List<string>>();
                    // The report name, then day_month_year_hour_minute_second, e.g.
                    // "Marketing_3_2_2024_9_5_7.csv".
                    mFileName = JalvaVel.SdlDB.DefaultReportsPath + "Custom\\Temp\\" + pReportName + "_"
                        + System.DateTime.Now.Day + "_" + System.DateTime.Now.Month + "_" + System.DateTime.Now.Year + "_"
                        + System.DateTime.Now.Hour + "_" + System.DateTime.Now.Minute + "_" + System.DateTime.Now.Second + ".csv";
                    if (System.IO.File.Exists(mFileName))
                        System.IO.File.Delete(mFileName);
                    mFileStream = new System.IO.FileStream(mFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    mStreamWriter = new System.IO.StreamWriter(mFileStream);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Hands the finished report to the user: the Excel workbook is shown, the HTML table opens
        /// in the browser, and the CSV rows are written (comma-separated) and the file opened.
        /// </summary>
        public void showExcel()
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (mExcelApplication != null)
                        mExcelApplication.Visible = true;
                    break;
                case ReportFormatTypes.HTML:
                    new FennolioHTMLClass(mReportName, mTableData).showHTMLReport();
                    break;
                case ReportFormatTypes.CSV:
                    if (mCSVReportData != null)
                    {
                        foreach (List<string> rowData in mCSVReportData)
                        {
                            if (rowData != null)
                                mStreamWriter.WriteLine(string.Join(",", rowData));
                        }
                        mStreamWriter.Close();
                        mFileStream.Close();
                        // With no program to open it (Mono's shell-execute opens no file), the file stays written.
                        try
                        {
                            System.Diagnostics.Process.Start(mFileName);
                        }
                        catch (System.ComponentModel.Win32Exception ex)
                        {
                            JalvaVel.SdlDB.WriteLog(ex);
                        }
                    }
                    break;
            }
        }

        public List<BelraBex.SdhProduct> AddedProducts
        {
            get;
            set;
        }
    }
}
