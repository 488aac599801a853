using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using System.Drawing;
using Microsoft.Office.Interop.Excel;

namespace DorraVan
{
    public partial class FennolioExcelApplication1
    {
        private enum ExcelVersion
        {
            v95 = 7,
            v97 = 8,
            v2000 = 9,
            v2002 = 10,
            v2003 = 11,
            v2007 = 12,
            v2010 = 14,
            v2013 = 15,
        }

        private struct RevenueStruct
        {
            public int RevenueID;
            public DateTime RevenueDate;
            public decimal[] ConfirmedAmounts;
            public decimal[] ProvisionalAmounts;
        }

        /// <summary>
        /// The type of report that is being used.
        /// Uses enum "ReportFormatTypes" to determine what report creation functions to use.        
        /// </summary>
        public static ReportFormatTypes mReportFormatType = ReportFormatTypes.MSExcel;
        private int mLastCol = 0;
        public int LastCol
        {
            get { return mLastCol; }
        }
        private int mLastRow = 0;
        public int LastRow {
            get { return mLastRow; }
        }

        /// <summary>
        /// Reads the major version from the running application's version string, e.g. "14.0" gives
        /// 14 and "15" gives 15. Any failure, such as a non-numeric part, falls back to 7, so
        /// version-gated callers take their oldest path rather than throwing.
        /// </summary>
        private int getVersion()
        {
            int version = (int)ExcelVersion.v95;
            try
            {
                string excel_version = mExcelApplication.Version;
                if (excel_version.Contains("."))
                {
                    // Only the part before the first dot is kept, because int.Parse would reject
                    // "14.0".
                    excel_version = excel_version.Substring(0, excel_version.IndexOf("."));
                }
                version = int.Parse(excel_version);
            }
            catch (Exception)
            {
                // Falls back to the lowest listed version, so Sort does nothing and
                // getDivideString builds a formula instead of reading cells.
                version = (int)ExcelVersion.v95;
            }
            return version;
        }

        /// <summary>
        /// Sorts a given range of cells within a worksheet.
        /// </summary>
        /// <param name="pRow1">The first row of the sort range.</param>
        /// <param name="pCol1">The first (left-most) column of the sort range.</param>
        /// <param name="pRow2">The last row of the sort range.</param>
        /// <param name="pCol2">The last (right-most) column of the sort range.</param>
        /// <param name="pSortCol">The one-based index, within the range, of the column that will be sorted.</param>
        /// <param name="pAscending">A boolean value indicating whether the sort should be ascending (true) or descending (false).</param>
        public void Sort(int pRow1, int pCol1, int pRow2, int pCol2, int pSortCol, bool pAscending) {
            // A zero or negative coordinate on any corner skips the sort entirely instead of
            // letting the interop call fail.
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // Before version 10 the sort is skipped silently and the range keeps its current
                // order; callers get no signal that nothing happened.
                if (getVersion() < (int)ExcelVersion.v2002) return;

                // The range spans both corners, so pRow1/pCol1 and pRow2/pCol2 may be given in
                // either order.
                var range = (Range)mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                // pSortCol is relative to the range, not to the sheet: with pCol1 = 3 and pSortCol
                // = 2, the sort key is sheet column 4. The same order is passed for all three key
                // slots, but only the first key is given. xlNo means the first row is treated as
                // data, so a header row inside the range gets sorted with the rest.
                range.Sort(range.Columns[pSortCol], pAscending ? XlSortOrder.xlAscending : XlSortOrder.xlDescending, Type.Missing, Type.Missing, pAscending ? XlSortOrder.xlAscending : XlSortOrder.xlDescending, Type.Missing, pAscending ? XlSortOrder.xlAscending : XlSortOrder.xlDescending, XlYesNoGuess.xlNo, Type.Missing, Type.Missing, XlSortOrientation.xlSortColumns, XlSortMethod.xlStroke, XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal);
            }
        }

        /// <summary>
        /// Fits the whole sheet onto one printed page. These margins are assigned as raw numbers
        /// with no centimetre conversion, unlike SetMargins.
        /// </summary>
        public void FitToPage()
        {
            try
            {
                mExcelWorksheet.PageSetup.TopMargin = 2;
                mExcelWorksheet.PageSetup.BottomMargin = 2;
                mExcelWorksheet.PageSetup.LeftMargin = 0.64;
                mExcelWorksheet.PageSetup.RightMargin = 0.64;
                // Zoom must be turned off, or the FitToPages settings below are ignored when
                // printing.
                mExcelWorksheet.PageSetup.Zoom = false;
                // Wide and tall are both 1, so long reports are shrunk onto a single page rather
                // than split.
                mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                mExcelWorksheet.PageSetup.FitToPagesTall = 1;
            }
            catch (Exception e)
            {
                // Page setup can fail, for example when no printer is available. The error is
                // logged and the sheet keeps whatever layout it already had.
                SdlDB.WriteLog(e, SdlDB.LogType.ERROR);
            }
        }

        /// <summary>
        /// Sets the various page margins on an Excel worksheet, each value in cm's. (e.g. SetMargins(0.64, 0.64, 2, 2) sets a 0.64 cm margin on both the left and right sides, and 2cm margin on the top and bottom sides of the page).
        /// </summary>
        /// <param name="left">Amount of margin on the left side, in cm's.</param>
        /// <param name="right">Amount of margin on the right side, in cm's.</param>
        /// <param name="top">Amount of margin on the top side, in cm's.</param>
        /// <param name="bottom">Amount of margin on the bottom side, in cm's.</param>
        public void SetMargins(double left, double right, double top, double bottom)
        {
            try
            {
                // Negative inputs are clamped to 0 before conversion. The application converts
                // centimetres to points, so 2 cm becomes roughly 56.7 points.
                mExcelWorksheet.PageSetup.TopMargin = mExcelApplication.CentimetersToPoints((top < 0) ? 0 : top);
                mExcelWorksheet.PageSetup.BottomMargin = mExcelApplication.CentimetersToPoints((bottom < 0) ? 0 : bottom);
                mExcelWorksheet.PageSetup.LeftMargin = mExcelApplication.CentimetersToPoints((left < 0) ? 0 : left);
                mExcelWorksheet.PageSetup.RightMargin = mExcelApplication.CentimetersToPoints((right < 0) ? 0 : right);
                // Paper size is always forced to A4 here, whatever the caller wants for margins.
                mExcelWorksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
                // Like FitToPage, this squeezes the sheet onto one page, but Zoom is not cleared
                // here, so the fit depends on Zoom already being off.
                mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                mExcelWorksheet.PageSetup.FitToPagesTall = 1;
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, SdlDB.LogType.ERROR);
            }
        }

        /// <summary>
        /// Converts a given object into a string
        /// </summary>
        /// <param name="pObject">Object containing the string</param>
        /// <returns>String of the object</returns>
        private string getValue(object pObject)
        {
            // Null becomes an empty string, never null, so callers can concatenate the result
            // without checks.
            if (pObject == null) return "";
            return pObject.ToString();
        }

        /// <summary>
        /// Converts a given object into a DateTime. Returns DateTime.MinValue if object is null
        /// </summary>
        /// <param name="pObject">Object containing a DateTime-formatted string</param>
        /// <returns>DateTime object</returns>
        private DateTime getDateValue(object pObject)
        {
            // Null maps to DateTime.MinValue, which callers can test as "no date".
            if (pObject == null) return DateTime.MinValue;

            // Expects a fixed day-month-year layout with 2, 2 and 4 digits and one separator in
            // between. For example, "25/12/2023" gives day 25, month 12, year 2023. Strings
            // shorter than 10 characters, or with other digit widths, throw.
            string vDateVal = pObject.ToString();
            int vDay = Convert.ToInt32(vDateVal.Substring(0, 2));
            int vMonth = Convert.ToInt32(vDateVal.Substring(3, 2));
            return new DateTime(Convert.ToInt32(vDateVal.Substring(6, 4)), vMonth, vDay);
        }       

        /// <summary>
        /// Creates a chart in a MS Excel worksheet at a given location and of a given height and width, using a single column of data. 
        /// </summary>
        /// <param name="pLeft">Number of points from the left side of the worksheet.</param>
        /// <param name="pTop">Number of points from the top of the worksheet.</param>
        /// <param name="pWidth">Width of the chart in points.</param>
        /// <param name="pHeight">Height of the chart in points.</param>
        /// <param name="pStartRow">Start point for the row of data.</param>
        /// <param name="pEndRow">End point for the row of data.</param>
        /// <param name="pFirstCol">Column name of the desired data column.</param>
        /// <param name="pSecondCol">Column name of the data first letter.</param>
        /// <param name="pGraphTitle">Title of the chart.</param>
        /// <param name="pChartType">Type of chart to create</param>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, string pStartRow, string pEndRow, string pFirstCol, string pSecondCol, string pGraphTitle, ChartTypes pChartType)
        {
            // An empty third column makes the overload below chart only pFirstCol and pSecondCol.
            CreateChart(pLeft, pTop, pWidth, pHeight, pStartRow, pEndRow, pFirstCol, pSecondCol, "", pGraphTitle, pChartType);
        }

        /// <summary>
        /// Creates a chart in a MS Excel worksheet at a given location and of a given height and width, using a single column of data. 
        /// </summary>
        /// <param name="pLeft">Number of points from the left side of the worksheet.</param>
        /// <param name="pTop">Number of points from the top of the worksheet.</param>
        /// <param name="pWidth">Width of the chart in points.</param>
        /// <param name="pHeight">Height of the chart in points.</param>
        /// <param name="pStartRow">Start point for the row of data.</param>
        /// <param name="pEndRow">End point for the row of data.</param>
        /// <param name="pFirstCol">Column name of the desired data column.</param>
        /// <param name="pSecondCol">(Optional) Column name of the data first letter. Required if there is more than one column.</param>
        /// <param name="pThirdCol">(Optional) Column name of the data first letter.</param>
        /// <param name="pGraphTitle">Title of the chart.</param>
        /// <param name="pChartType">Type of chart to create</param>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, string pStartRow, string pEndRow, string pFirstCol, string pSecondCol, string pThirdCol, string pGraphTitle, ChartTypes pChartType)
        {
            // Builds the chart source from column letters and row numbers given as text. For
            // example, "B" + "5" and "B" + "20" give B5:B20.
            Range vChartRange = null;
            Range vChartRange1 = null;
            Range vFinalChartRange = null;

            // With a third column, the second range covers every column from pSecondCol to
            // pThirdCol, e.g. C5:E20. Without one, it covers pSecondCol alone.
            if (pThirdCol != "")
            {
                vChartRange = mExcelApplication.get_Range(pFirstCol + pStartRow, pFirstCol + pEndRow);
                vChartRange1 = mExcelApplication.get_Range(pSecondCol + pStartRow, pThirdCol + pEndRow);
            }
            else
            {
                vChartRange = mExcelApplication.get_Range(pFirstCol + pStartRow, pFirstCol + pEndRow);
                vChartRange1 = mExcelApplication.get_Range(pSecondCol + pStartRow, pSecondCol + pEndRow);
            }

            // Union combines the first column with the second block into one, possibly
            // non-contiguous, source range. The remaining optional arguments of the interop
            // signature must be filled with Type.Missing.
            vFinalChartRange = mExcelApplication.Union(vChartRange, vChartRange1, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            CreateChart(pLeft, pTop, pWidth, pHeight, vFinalChartRange, pGraphTitle, pChartType);
        }

        /// <summary>
        /// Creates a chart in a MS Excel worksheet at a given location and of a given height and width, using a single column of data. 
        /// </summary>
        /// <param name="pLeft">Number of points from the left side of the worksheet.</param>
        /// <param name="pTop">Number of points from the top of the worksheet.</param>
        /// <param name="pWidth">Width of the chart in points.</param>
        /// <param name="pHeight">Height of the chart in points.</param>
        /// <param name="pChartRange">Range to create the chart.</param>
        /// <param name="pGraphTitle">Title of the chart.</param>
        /// <param name="pChartType">Type of chart to create</param>
        private void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, Range pChartRange, string pGraphTitle, ChartTypes pChartType)
        {
            // The chart is placed at pLeft/pTop, in points, on the current worksheet, not on a
            // separate chart sheet.
            Microsoft.Office.Interop.Excel.Chart chart = (Microsoft.Office.Interop.Excel.Chart)((Microsoft.Office.Interop.Excel.ChartObjects)mExcelWorksheet.ChartObjects(Type.Missing)).Add(pLeft, pTop, pWidth, pHeight).Chart;
            // The source data is set before the chart type, so the type change below applies to
            // the series built from this range.
            chart.SetSourceData(pChartRange, Type.Missing);
            switch (pChartType)
            {
                // Pie requests are drawn as a 3D pie with no legend, so slice labels come from the
                // data labels applied next.
                case ChartTypes.xlPie:
                    chart.ChartType = Microsoft.Office.Interop.Excel.XlChartType.xl3DPie;
                    chart.HasLegend = false;
                    chart.ApplyDataLabels(Microsoft.Office.Interop.Excel.XlDataLabelsType.xlDataLabelsShowLabel, Type.Missing, true, true, false, true, false, true, true);
                    break;
                default:
                    // Of the other types, only xlLineStacked100 changes the chart type; any other
                    // value keeps the application's default chart type.
                    if (pChartType == ChartTypes.xlLineStacked100)
                    {
                        chart.ChartType = Microsoft.Office.Interop.Excel.XlChartType.xlLineStacked100;
                        chart.HasLegend = false;
                    }
                    break;
            }

            Microsoft.Office.Interop.Excel.SeriesCollection seriesCollection = ((Microsoft.Office.Interop.Excel.SeriesCollection)chart.SeriesCollection(Type.Missing));
            seriesCollection.Item(seriesCollection.Count);
            // The title is always shown, even when pGraphTitle is empty.
            chart.HasTitle = true;
            chart.ChartTitle.Text = pGraphTitle;
        }

        /// <summary>
        /// Makes a string usable as a worksheet name. Sheet names cannot contain : \ / ? * [ ] and
        /// are limited to 31 characters. For example, "Sales: 2023/24 [draft]" becomes "Sales
        /// 2023-24 (draft)".
        /// </summary>
        private string doReplace(string pStr)
        {
            string vResult = pStr;
            vResult = vResult.Replace(":", "");
            vResult = vResult.Replace("\\", "-");
            vResult = vResult.Replace("/", "-");
            vResult = vResult.Replace("?", "");
            vResult = vResult.Replace("*", "");
            vResult = vResult.Replace("[", "(");
            vResult = vResult.Replace("]", ")");
            // Trimming happens before the cut so leading spaces do not use up the 31 characters.
            // It happens again after the cut because the cut can leave a trailing space.
            vResult = vResult.Trim();

            if (vResult.Length > 31)
            {
                vResult = vResult.Substring(0, 31);
            }
            return vResult.Trim();
        }

        /// <summary>
        /// Sets the value of a specified cell.
        /// </summary>
        /// <param name="pRow">The desired row of the cell.</param>
        /// <param name="pCol">The desired column of the cell.</param>
        /// <param name="pCellValue">The value to place in the cell.</param>
        public void setCellValue(int pRow, int pCol, object pCellValue)
        {
            // Writes a value into whichever output is active. Excel writes straight to the sheet,
            // HTML queues a data entry, and CSV stores text in the in-memory grid.
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // A null value leaves the Excel cell untouched; it does not clear it.
                    if (pCellValue == null) return;

                    if (pRow > 0 && pCol > 0)
                    {
                        Range vCell = mExcelWorksheet.Cells[pRow, pCol];
                        // The cell's existing number format decides how the value is written, so
                        // any date format must be set before the value.
                        string vFormat = vCell.NumberFormat;

                        // Only formats containing dd, mm and yyyy are treated as dates.
                        if (vFormat.Contains("dd") && vFormat.Contains("mm") && vFormat.Contains("yyyy"))
                        {
                            try
                            {
                                // The sheet's month code "mm" means minutes in .NET, so it is
                                // changed to "MM". For example, "dd/mm/yyyy" becomes "dd/MM/yyyy",
                                // which .NET then parses with the current culture.
                                vFormat = vFormat.Replace("mm", "MM");
                                DateTime vTempDate = DateTime.ParseExact(pCellValue.ToString(), vFormat, null);
                                // Writing a real DateTime keeps the cell sortable and formattable
                                // as a date instead of as text.
                                vCell.Value = vTempDate;
                            }
                            catch
                            {
                                // If the text does not match the date format, it is stored as
                                // plain text rather than raising an error.
                                vCell.Value = pCellValue.ToString();
                            }
                        }
                        else
                            vCell.Value = pCellValue.ToString();

                        mExcelWorksheet.Cells[pRow, pCol] = vCell;

                        // LastCol and LastRow only grow, and only through valid Excel writes.
                        // Formulas and HTML or CSV writes do not move them.
                        if (pCol > mLastCol) mLastCol = pCol;
                        if (pRow > mLastRow) mLastRow = pRow;
                    }

                    break;
                case ReportFormatTypes.HTML:
                    addDataToStruct(pRow, pCol, pCellValue);
                    break;
                case ReportFormatTypes.CSV:
                    // CSV rows are one-based for callers but stored zero-based. Missing rows are
                    // added as empty lists, so writing row 3 into an empty grid creates rows 1 to
                    // 3.
                    if (pRow > mCSVReportData.Count)
                    {
                        for (int i = mCSVReportData.Count; i < pRow; i++)
                        {
                            mCSVReportData.Add(new List<string>());
                        }
                    }

                    // The target row is padded with empty strings up to pCol. Columns skipped by
                    // the caller therefore appear as empty CSV fields, not missing ones.
                    if (pCol > mCSVReportData[pRow - 1].Count)
                    {
                        for (int i = mCSVReportData[pRow - 1].Count; i < pCol; i++)
                        {
                            mCSVReportData[pRow - 1].Add("");
                        }
                    }

                    mCSVReportData[pRow - 1][pCol - 1] = getValue(pCellValue);
                    break;
            }
        }

        /// <summary>
        /// Returns the cell's value as text, or an empty string for a non-positive row or column or
        /// a cell with no value (whose Value is null).
        /// </summary>
        public string getCellValue(int pRow, int pCol)
        {
            string vValue = "";
            if (pRow > 0 && pCol > 0)
            {
                Range vCell = mExcelWorksheet.Cells[pRow, pCol];
                if (vCell.Value != null)
                    vValue = vCell.Value.ToString();
            }
            return vValue;
        }

        /// <summary>
        /// Sets the formatting of a cell to a specified formula
        /// </summary>
        /// <param name="pRow">Number of the row to insert formula into.</param>
        /// <param name="pCol">Number of the column to insert formula into.</param>
        /// <param name="pRow1">Reference cell row number</param>
        /// <param name="pCol1">Reference cell column number</param>
        /// <param name="pFormula">The formatting required (e.g. "+"</param>
        /// <param name="pRow2">Second reference cell row number</param>
        /// <param name="pCol2">Second reference cell column number</param>
        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2)
        {
            // Formulas are only written in Excel mode. HTML and CSV output gets nothing for these
            // cells.
            if ((int)mReportFormatType != (int)ReportFormatTypes.MSExcel) return;
            if (pRow > 0 && pCol > 0 && pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // Builds a two-operand formula in parentheses. For example, cells (2,1) and (2,3)
                // with pFormula "+" give "=(A2+C2)".
                mExcelWorksheet.Cells[pRow, pCol] = "=(" + getCellName(pRow1, pCol1) + pFormula + getCellName(pRow2, pCol2) + ")";
            }
        }

        /// <summary>
        /// Sets the formula of a cell to SUM a range of cells.
        /// </summary>
        /// <param name="pRow">Row number of cell in which to place SUM formula.</param>
        /// <param name="pCol">Column number of cell in which to place SUM formula.</param>
        /// <param name="pRow1">Row number of first cell for SUM formula.</param>
        /// <param name="pCol1">Column number of first cell for SUM formula.</param>
        /// <param name="pRow2">Row number of last cell for SUM formula.</param>
        /// <param name="pCol2">Column number of last cell for SUM formula.</param>
        public void setCellSumFormula(int pRow, int pCol, int pRow1, int pCol1, int pRow2, int pCol2)
        {
            if ((int)mReportFormatType != (int)ReportFormatTypes.MSExcel) return;
            if (pRow > 0 && pCol > 0 && pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // For example, rows 2 to 10 of column 4 give "=SUM(D2:D10)".
                mExcelWorksheet.Cells[pRow, pCol] = "=SUM(" + getCellName(pRow1, pCol1) + ":" + getCellName(pRow2, pCol2) + ")";
            }
        }

        /// <summary>
        /// Sets the programmatic formulae of a cell. 
        /// </summary>
        /// <param name="pRow">Number of the desired row of the cell</param>
        /// <param name="pCol">Number of the desired column of the cell</param>
        /// <param name="pFormula">How the formula should be formatted</param>
        public void setCellFormula1(int pRow, int pCol, string pFormula)
        {
            if ((int)mReportFormatType != (int)ReportFormatTypes.MSExcel) return;
            if (pRow > 0 && pCol > 0)
            {
                // pFormula is written as given, so it must include the leading "=" to be evaluated
                // as a formula.
                mExcelWorksheet.Cells[pRow, pCol] = pFormula;
            }
        }

        /// <summary>
        /// numerator and denominator are cell addresses such as "B5". On version 9 or earlier the
        /// result is a formula text. Later versions read both cells now and return the quotient as
        /// text with four decimals.
        /// </summary>
        public string getDivideString(string numerator, string denominator)
        {
            double vNumeratorDec = 0;
            double vDenominatorDec = 0;

            string vStr;
            try
            {
                if (getVersion() <= (int)ExcelVersion.v2000)
                {
                    // For example, "B5" over "C5" gives =IF(C5=0,"0",B5/C5). When the divisor is
                    // zero, the result is the text "0", not a number.
                    vStr = "=IF(" + denominator + "=0,\"0\"," + numerator + "/" + denominator + ")";
                }
                else
                {
                    // A range built from the same address twice is a single cell, so Cells.Value
                    // gives that one cell's value.
                    Range vCellRange = mExcelWorksheet.Range[denominator, denominator];
                    vDenominatorDec = Convert.ToDouble(vCellRange.Cells.Value);

                    vCellRange = mExcelWorksheet.Range[numerator, numerator];
                    vNumeratorDec = Convert.ToDouble(vCellRange.Cells.Value);

                    // A zero or negative denominator is treated as 1, so the numerator is returned
                    // as it stands.
                    if (vDenominatorDec <= 0)
                    {
                        vDenominatorDec = 1;
                    }
                    // Any zero or negative numerator gives "0", whatever the denominator.
                    if (vNumeratorDec <= 0)
                    {
                        vStr = "0";
                    }
                    else
                    {
                        // For example, 3 over 4 gives "0.7500". This is a fixed result, so later
                        // edits to the source cells will not update it.
                        vStr = (vNumeratorDec / vDenominatorDec).ToString("0.0000");
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog("numerator - " + numerator, SdlDB.LogType.ERROR);
                SdlDB.WriteLog("denominator - " + denominator, SdlDB.LogType.ERROR);
                SdlDB.WriteLog("numeratorDec - " + vNumeratorDec.ToString(), SdlDB.LogType.ERROR);
                SdlDB.WriteLog("denominatorDec - " + vDenominatorDec.ToString(), SdlDB.LogType.ERROR);
                SdlDB.WriteLog((vNumeratorDec / vDenominatorDec).ToString(), SdlDB.LogType.ERROR);
                SdlDB.WriteLog(e, SdlDB.LogType.ERROR);
                // Any failure, such as a non-numeric cell, is logged and gives "0" so the report
                // can carry on.
                vStr = "0";
            }
            return vStr;
        }

        /// <summary>
        /// Returns the string value of a cell, using the letter-based naming convention.
        /// </summary>
        /// <param name="pRow">Row number of the cell</param>
        /// <param name="pCol">Column number of the cell</param>
        /// <returns>String value of the cell.</returns>
        public string getCellName(int pRow, int pCol)
        {
            string vCell = "";
            string vCell2 = "";
            if (pRow > 0 && pCol > 0)
            {
                // Columns 1 to 26 map to a single letter: 64 + col is its ASCII code, so 1 gives
                // "A" and 26 gives "Z".
                if (pCol <= (1 + (int)'Z' - (int)'A')) vCell = ((System.Char)(64 + pCol)).ToString();
                else if (pCol - (pCol / 26) * 26 <= 0)
                {
                    vCell = ((System.Char)(64 + (pCol - 1) / 26)).ToString();
                    vCell2 = "Z";
                }
                else
                {
                    // Other columns take the quotient as the first letter and the remainder as the
                    // second. For example, col 28 gives "A" and "B", making "AB".
                    vCell = ((System.Char)(64 + pCol / 26)).ToString();
                    vCell2 = ((System.Char)(64 + (pCol - (pCol / 26) * 26))).ToString();
                }
            }
            // For a non-positive row or column, no letters are produced and only the row number is
            // returned.
            return vCell + vCell2 + pRow.ToString();
        }

        public string getCurrencyFormat()
        {
            // Uses the active venue's currency symbol from the cache.
            return getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol);
        }

        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string vSymbol = "";
            string vValue;
            // Venue 15964 gets a plain "0.00" with the symbol written directly in front. All other
            // venues get the bracketed symbol form and space-grouped thousands.
            if (SdlCache.ActiveVenueID == 15964)
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                {
                    vSymbol = pCurrencySymbol;
                }
                vValue = "0.00";
            }
            else
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                {
                    // The [$x] form makes the application show x as a literal currency symbol.
                    vSymbol = "[$" + pCurrencySymbol + "] ";
                }
                vValue = "# ### ### ##0.00";
            }

            // The positive and negative sections are separated by ";". For example, symbol "R"
            // gives "[$R] # ### ### ##0.00;[$R] -# ### ### ##0.00".
            return vSymbol + vValue + ";" + vSymbol + "-" + vValue;
        }

        /// <summary>
        /// The whole-number version of getCurrencyFormat, with no symbol. It uses the same venue
        /// split.
        /// </summary>
        public string getCurrencyFormatCommaNoDecimals()
        {
            if (SdlCache.ActiveVenueID == 15964)
            {
                return "0";
            }
            else
            {
                return "# ### ### ##0";
            }
        }

        /// <summary>
        /// Sets the name of the active sheet in the workbook.
        /// </summary>
        /// <param name="pName">New name of the sheet.</param>
        public void setActiveSheetName(string pName)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // The name is cleaned first, because the application rejects the characters
                    // and lengths removed by doReplace.
                    mExcelWorksheet.Name = doReplace(pName);
                    break;
            }
        }

        /// <summary>
        /// Returns the name of the currently active sheet in the workbook.
        /// </summary>
        /// <returns>Name of the sheet.</returns>
        public string getActiveSheetName()
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Outside Excel mode there is no sheet, so an empty string is returned.
                    return mExcelWorksheet.Name;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Groups (indents) a range of rows to shorten the worksheet view.
        /// </summary>
        /// <param name="pRow1">First row of the range to group.</param>
        /// <param name="pRow2">Last row of the range to group.</param>
        public void group(int pRow1, int pRow2)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pRow2 > 0)
                    {
                        // Groups whole rows with the "first:last" syntax, e.g. "5:12". The order
                        // of the two numbers does not matter.
                        Range vRange = (Range)mExcelWorksheet.Rows[string.Format("{0}:{1}", pRow1, pRow2)];
                        vRange.Group();
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes a number indicating the level of outline on the worksheet to be displayed.
        /// Outliner shows levels starting from the outer-most level and stops at Stop (within 1-8).
        /// If Stop is a value outside this range then the outliner displays all available levels.
        /// If a range has no outline for a local level, it remains unchanged.
        /// </summary>
        /// <param name="pLevel">Number specifying the desired level of outline</param>
        public void showOutlineLevel(int pLevel)
        {
            if (mExcelWorksheet == null) return;
            // Collapses or expands the row outline to pLevel. The column levels argument is left
            // missing, so column outlines are not changed.
            mExcelWorksheet.Outline.ShowLevels(pLevel, Type.Missing);
        }

        /// <summary>
        /// Sets a border around a range of cells on an Excel sheet.
        /// </summary>
        /// <param name="pRow1">The row number of the upper-left cell.</param>
        /// <param name="pCol1">The column number of the upper-left cell.</param>
        /// <param name="pRow2">The row number of the lower-right cell.</param>
        /// <param name="pCol2">The column number of the lower-right cell.</param>
        /// <param name="pColor">The colour of the border.</param>
        public void setBorders(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        // Sets all edges of the range, including the inner lines between cells.
                        Range vChartRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        vChartRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        // The R and B channels are swapped because the application's colour
                        // integers keep red in the low byte. For example, pure red (255,0,0) is
                        // written as 0x0000FF with alpha in the top byte.
                        vChartRange.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders.Weight = XlBorderWeight.xlMedium;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets a hairline border around a range of cells on an Excel sheet.
        /// </summary>
        /// <param name="pRow1">The row number of the upper-left cell.</param>
        /// <param name="pCol1">The column number of the upper-left cell.</param>
        /// <param name="pRow2">The row number of the lower-right cell.</param>
        /// <param name="pCol2">The column number of the lower-right cell.</param>
        /// <param name="pColor">The colour of the border.</param>
        public void setBordersThin(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range vChartRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        vChartRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        vChartRange.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders.Weight = XlBorderWeight.xlThin;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Draws thin left and right edges only. Top, bottom and inner horizontal lines are
        /// removed, which gives column dividers across a block.
        /// </summary>
        public void setBorderVerticalThin(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range vChartRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        // Chained assignments give both edges the same value.
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].Color = vChartRange.Borders[XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
                        vChartRange.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlLineStyleNone;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Draws a medium border around the outside of the block only. Inner cell lines keep
        /// whatever they had.
        /// </summary>
        public void setBorderOutside(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range vChartRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].Color = vChartRange.Borders[XlBordersIndex.xlEdgeRight].Color = vChartRange.Borders[XlBordersIndex.xlEdgeTop].Color = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeRight].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeTop].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// The thin-line version of setBorderOutside.
        /// </summary>
        public void setBorderOutsideThin(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range vChartRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].Color = vChartRange.Borders[XlBordersIndex.xlEdgeRight].Color = vChartRange.Borders[XlBordersIndex.xlEdgeTop].Color = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeRight].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeTop].Weight = vChartRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets a border around a single cell in an Excel sheet.
        /// </summary>
        /// <param name="pRow">The row number of the cell.</param>
        /// <param name="pCol">The column number of the cell.</param>
        /// <param name="pColor">The colour of the border.</param>
        public void setCellBorders(int pRow, int pCol, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        // A single cell's Borders collection covers all four of its edges.
                        Range vChartRange = mExcelWorksheet.Cells[pRow, pCol];
                        vChartRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        vChartRange.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders.Weight = XlBorderWeight.xlMedium;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets a hairline border around a single cell in an Excel sheet.
        /// </summary>
        /// <param name="pRow">The row number of the cell.</param>
        /// <param name="pCol">The column number of the cell.</param>
        /// <param name="pColor">The colour of the border.</param>
        public void setCellBordersThin(int pRow, int pCol, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        Range vChartRange = mExcelWorksheet.Cells[pRow, pCol];
                        vChartRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        vChartRange.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        vChartRange.Borders.Weight = XlBorderWeight.xlThin;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets an Excel sheet's orientation to landscape.
        /// </summary>
        /// <param name="pIsLandscape">Boolean indicating whether to align the sheet to landscape.</param>
        public void setPageOrientation(bool pIsLandscape)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    try
                    {
                        // Layout failures, for example when no printer is available, are ignored,
                        // and the sheet keeps its previous orientation.
                        if (pIsLandscape)
                        {
                            mExcelWorksheet.PageSetup.Orientation = XlPageOrientation.xlLandscape;
                        }
                        else
                        {
                            mExcelWorksheet.PageSetup.Orientation = XlPageOrientation.xlPortrait;
                        }
                    }
                    catch { }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets a report to only print no more than 1 page wide
        /// </summary>
        public void FitToPagesWide()
        {
            try
            {
                switch (mReportFormatType)
                {
                    case ReportFormatTypes.MSExcel:
                        // Zoom must be off for the fit settings to apply. FitToPagesTall = false
                        // removes the height limit, so the report is one page wide but can run to
                        // as many pages tall as needed.
                        mExcelWorksheet.PageSetup.Zoom = false;
                        mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                        mExcelWorksheet.PageSetup.FitToPagesTall = false;
                        break;
                    case ReportFormatTypes.HTML:
                        break;
                    case ReportFormatTypes.CSV:
                        break;
                };
            }
            catch (Exception)
            {
                // If page setup fails, the window is switched to normal view instead. The fit
                // settings are not retried.
                mExcelApplication.ActiveWindow.View = XlWindowView.xlNormalView;
            }
        }

        /// <summary>
        /// Removes any page breaks that have been added manually
        /// </summary>
        public void RemovePageBreaks()
        {
            try
            {
                switch (mReportFormatType)
                {
                    case ReportFormatTypes.MSExcel:
                        // Clears manual page breaks so that automatic breaks, or the fit settings,
                        // decide pagination.
                        mExcelWorksheet.ResetAllPageBreaks();
                        break;
                    case ReportFormatTypes.HTML:
                        break;
                    case ReportFormatTypes.CSV:
                        break;
                };
            }
            catch (Exception)
            {
                // As in FitToPagesWide, failure only switches the window to normal view.
                mExcelApplication.ActiveWindow.View = XlWindowView.xlNormalView;
            }
        }

        /// <summary>
        /// Sets the font size of a row.
        /// </summary>
        /// <param name="pRow">The row number for which to set the font size.</param>
        /// <param name="pFontSize">The font size for the row.</param>
        public void setRowFontSize(int pRow, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        mExcelWorksheet.Rows[pRow, Type.Missing].Font.Size = pFontSize;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = pRow;
                        // In the HTML formatting entries, -1 in colID marks a style for the whole
                        // row, and -1 in rowID marks one for the whole column.
                        vFormat.colID = -1;
                        // The size is written without a CSS unit, e.g. "font-size: 10;".
                        vFormat.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font size of a cell.
        /// </summary>
        /// <param name="pRow">Row number of the cell.</param>
        /// <param name="pCol">Column number of the cell.</param>
        /// <param name="pFontSize">The font size of the cell.</param>
        public void setCellFontSize(int pRow, int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        Range vRange = mExcelWorksheet.Cells[pRow, pCol];
                        vRange.Font.Size = pFontSize;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    // Only the row is checked here, so a non-positive pCol is still queued as an
                    // HTML entry.
                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = pRow;
                        vFormat.colID = pCol;
                        vFormat.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font size of a column.
        /// </summary>
        /// <param name="pCol">The column number for which to set the font size.</param>
        /// <param name="pFontSize">The font size for the column.</param>
        public void setColFontSize(int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        mExcelWorksheet.Columns[pCol, Type.Missing].Font.Size = pFontSize;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = -1;
                        vFormat.colID = pCol;
                        vFormat.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font of a whole row to bold.
        /// </summary>
        /// <param name="pRow">The row number for which to set bold font.</param>
        public void setRowFontBold(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        mExcelWorksheet.Rows[pRow, Type.Missing].Font.Bold = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = pRow;
                        vFormat.colID = -1;
                        vFormat.formatValue = "font-weight: bold;";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font of a whole column to bold.
        /// </summary>
        /// <param name="pCol">The column number for which to set bold font.</param>
        public void setColFontBold(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        mExcelWorksheet.Columns[pCol, Type.Missing].Font.Bold = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = -1;
                        vFormat.colID = pCol;
                        vFormat.formatValue = "font-weight: bold;";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font of a cell to bold.
        /// </summary>
        /// <param name="pRow">The row number of the cell.</param>
        /// <param name="pCol">The column number of the cell.</param>
        public void setCellFontBold(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        Range vRange = mExcelWorksheet.Cells[pRow, pCol];
                        vRange.Font.Bold = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    // No HTML formatting is queued for a single bold cell, so it only shows in
                    // Excel output.
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font of a whole row to underline.
        /// </summary>
        /// <param name="pRow">The ID number of the row to set underline font to.</param>
        public void setRowFontUnderline(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        mExcelWorksheet.Rows[pRow, Type.Missing].Font.Underline = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = pRow;
                        vFormat.colID = -1;
                        vFormat.formatValue = "text-decoration: underline;";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the text of a row to wrap text.
        /// </summary>
        /// <param name="pRow">The ID number of the row to set text to wrap.</param>
        public void setRowWrapText(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        mExcelWorksheet.Rows[pRow, Type.Missing].WrapText = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the cell text to wrap text.
        /// </summary>
        /// <param name="pRow">The ID number of the row of the cell to set text to wrap.</param>
        /// <param name="pCol">The ID number of the column of the cell to set text to wrap.</param>
        public void setCellWrapText(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        mExcelWorksheet.Cells[pRow, pCol].WrapText = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font of a whole column to un
        /// derline.
        /// </summary>
        /// <param name="pCol">The column number for which to set underline font.</param>
        public void setColFontUnderline(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        mExcelWorksheet.Columns[pCol, Type.Missing].Font.Underline = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = -1;
                        vFormat.colID = pCol;
                        vFormat.formatValue = "text-decoration: underline;";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the colour of the font of a specific row in an Excel sheet.
        /// </summary>
        /// <param name="pRow">The row number for which to set the font colour.</param>
        /// <param name="pColor">The colour of the font.</param>
        public void setRowFontColor(int pRow, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        // The same channel swap as in setBorders, keeping the incoming alpha.
                        mExcelWorksheet.Rows[pRow, Type.Missing].Font.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = pRow;
                        vFormat.colID = -1;
                        // The HTML colour is the known-colour name, so colours built from raw RGB
                        // values produce a non-CSS name.
                        vFormat.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                        this.addFormattingToArray(vFormat);
                    }

                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the colour of the font of a specific column in an Excel sheet.
        /// </summary>
        /// <param name="pCol">The column number for which to set the font colour.</param>
        /// <param name="pColor">The colour of the font.</param>
        public void setColFontColor(int pCol, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        mExcelWorksheet.Columns[pCol, Type.Missing].Font.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                        vFormat.rowID = -1;
                        vFormat.colID = pCol;
                        vFormat.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                        this.addFormattingToArray(vFormat);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the height of a given row in a worksheet
        /// </summary>
        /// <param name="pRow">The row number to set the height to.</param>
        /// <param name="pHeight">The height of the row.</param>
        public void setRowHeight(int pRow, int pHeight)
        {
            setRowHeight(pRow, (double)pHeight);
        }

        /// <summary>
        /// Sets the height of a given row in a worksheet
        /// </summary>
        /// <param name="pRow">The row number to set the height to.</param>
        /// <param name="pHeight">The height of the row.</param>
        public void setRowHeight(int pRow, double pHeight)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        // Row height is in points.
                        mExcelWorksheet.Rows[pRow, Type.Missing].RowHeight = pHeight;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Set the width of an entire hidden column.
        /// </summary>
        /// <param name="pCol">The open column reference number for the column.</param>
        public void setColWidthHidden(int pCol)
        {
            // Hides the column by making it very narrow instead of setting Hidden, so it can still
            // be found and widened by hand.
            setColWidth(pCol, 0.09);
        }

        /// <summary>
        /// Sets the width of an entire column. Excel determines the width using the "normal font". Each integer added to the width value sets one character added to the width. E.g. a value of 5 = 5 characters.
        /// </summary>
        /// <param name="pCol">The open column reference number for the column.</param>
        /// <param name="pWidth">Number of characters width the column.</param>
        public void setColWidth(int pCol, int pWidth)
        {
            setColWidth(pCol, (double)pWidth);
        }

        /// <summary>
        /// Sets the width of an entire column. Excel determines the width using the "normal font". Each integer added to the width value sets one character added to the width. E.g. a value of 5 = 5 characters.
        /// </summary>
        /// <param name="pCol">The open column reference number for the column.</param>
        /// <param name="pWidth">Number of characters width the column.</param>
        public void setColWidth(int pCol, double pWidth)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        // The width is measured in characters of the workbook's standard font,
                        // e.g. 12 fits about 12 digits.
                        mExcelWorksheet.Columns[pCol, Type.Missing].ColumnWidth = pWidth;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets a column to be hidden in the worksheet view.
        /// </summary>
        /// <param name="pCol">The open column reference number for the column.</param>
        public void setColHidden(int pCol)
        {
            // This acts on the sheet in every mode, so it needs an Excel worksheet even when the
            // output is HTML or CSV.
            if (pCol > 0)
            {
                mExcelWorksheet.Columns[pCol, Type.Missing].Hidden = true;
            }
        }

        /// <summary>
        /// Sets the colour of a cell.
        /// </summary>
        /// <param name="pRow">The ID number of the cell row.</param>
        /// <param name="pCol">The ID number of the cell column.</param>
        /// <param name="pColor">The colour to set the cell..</param>
        public void setCellColor(int pRow, int pCol, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // No positive-coordinate check is made here, unlike most cell setters.
                    Range vCell = mExcelWorksheet.Cells[pRow, pCol];
                    // The fill is only applied while the cell is still white (0xFFFFFF). A cell
                    // that is already coloured keeps its first colour, so later calls cannot
                    // override it.
                    if (Convert.ToInt32(vCell.Interior.Color) == 0xFFFFFF)
                    {
                        // The channel swap matches the application's red-low colour order.
                        vCell.Interior.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;
                case ReportFormatTypes.HTML:
                    FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                    vFormat.rowID = pRow;
                    vFormat.colID = pCol;
                    vFormat.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    this.addFormattingToArray(vFormat);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets the font colour of a cell.
        /// </summary>
        /// <param name="pRow">The ID number of the cell row.</param>
        /// <param name="pCol">The ID number of the cell column.</param>
        /// <param name="pColor">The colour to set the font.</param>
        public void setCellFontColor(int pRow, int pCol, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Cells[pRow, pCol];
                    // Alpha is forced to 0, so the result is exactly 0x00BBGGRR. For example, blue
                    // (0,0,255) is written as 0xFF0000.
                    vCell.Font.Color = System.Drawing.Color.FromArgb(0, pColor.B, pColor.G, pColor.R).ToArgb();
                    break;
                case ReportFormatTypes.HTML:
                    FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                    vFormat.rowID = pRow;
                    vFormat.colID = pCol;
                    vFormat.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                    this.addFormattingToArray(vFormat);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Merges and centers a range of cells in the center of the field.
        /// </summary>
        /// <param name="pRow1">The row number of the top left cell of the range.</param>
        /// <param name="pCol1">The column number of the top left cell of the range.</param>
        /// <param name="pRow2">The row number of the bottom right cell of the range.</param>
        /// <param name="pCol2">The column number of the bottom right cell of the range.</param>
        public void mergeAndCenter(int pRow1, int pCol1, int pRow2, int pCol2)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range vRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        // Merge(true) first merges each row across on its own; Merge(false) then
                        // merges the whole block into one cell.
                        vRange.Merge(true);
                        vRange.Merge(false);
                        // Centred both ways, so titles over merged blocks sit in the middle of the
                        // block.
                        vRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        vRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setRowColor(int pRow, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // This colours the whole sheet row, not just the used cells, and it replaces
                    // any fill without the white check in setCellColor.
                    mExcelWorksheet.Rows[pRow, Type.Missing].Interior.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    break;
                case ReportFormatTypes.HTML:
                    FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                    vFormat.rowID = pRow;
                    vFormat.colID = -1;
                    vFormat.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    this.addFormattingToArray(vFormat);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setColColor(int pCol, System.Drawing.Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Columns[pCol, Type.Missing].Interior.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    break;
                case ReportFormatTypes.HTML:
                    FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                    vFormat.rowID = -1;
                    vFormat.colID = pCol;
                    vFormat.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    this.addFormattingToArray(vFormat);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setColAlignment(int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Values outside Left, Right and Center leave the alignment unchanged. In HTML
                    // mode, such a value still queues an entry with the default format text.
                    Range vCell = mExcelWorksheet.Columns[pCol, Type.Missing];
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                    vFormat.rowID = -1;
                    vFormat.colID = pCol;
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        vFormat.formatValue = "text-align: left;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        vFormat.formatValue = "text-align: right;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        vFormat.formatValue = "text-align: center;";
                    }
                    this.addFormattingToArray(vFormat);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setColAlignmentVertical(int pCol, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Columns[pCol, Type.Missing];
                    if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Center)
                    {
                        vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    }
                    else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Top)
                    {
                        vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom)
                    {
                        vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Each ContentAlignment sets both axes: the column of the name gives the horizontal
        /// alignment, and its row gives the vertical one.
        /// </summary>
        public void setColContentAlignment(int pCol, System.Drawing.ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Columns[pCol, Type.Missing];
                    if (pAlign == System.Drawing.ContentAlignment.BottomLeft
                        || pAlign == System.Drawing.ContentAlignment.MiddleLeft
                        || pAlign == System.Drawing.ContentAlignment.TopLeft)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                        if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    else if (pAlign == System.Drawing.ContentAlignment.BottomRight
                        || pAlign == System.Drawing.ContentAlignment.MiddleRight
                        || pAlign == System.Drawing.ContentAlignment.TopRight)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;

                        if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    else if (pAlign == System.Drawing.ContentAlignment.BottomCenter
                        || pAlign == System.Drawing.ContentAlignment.MiddleCenter
                        || pAlign == System.Drawing.ContentAlignment.TopCenter)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                        if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setRowContentAlignment(int pRow, System.Drawing.ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Rows[pRow, Type.Missing];
                    if (pAlign == System.Drawing.ContentAlignment.BottomLeft
                        || pAlign == System.Drawing.ContentAlignment.MiddleLeft
                        || pAlign == System.Drawing.ContentAlignment.TopLeft)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                        if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    else if (pAlign == System.Drawing.ContentAlignment.BottomRight
                        || pAlign == System.Drawing.ContentAlignment.MiddleRight
                        || pAlign == System.Drawing.ContentAlignment.TopRight)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;

                        if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    else if (pAlign == System.Drawing.ContentAlignment.BottomCenter
                        || pAlign == System.Drawing.ContentAlignment.MiddleCenter
                        || pAlign == System.Drawing.ContentAlignment.TopCenter)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                        if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setRowAlignment(int pRow, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Rows[pRow, Type.Missing];
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setCellAlignment(int pRow, int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Cells[pRow, pCol];
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    FennolioHTMLClass.cellFormatting vFormat = FennolioHTMLClass.initFormatting();
                    vFormat.rowID = pRow;
                    vFormat.colID = pCol;
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        vFormat.formatValue = "text-align: left;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        vFormat.formatValue = "text-align: right;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        vFormat.formatValue = "text-align: center;";
                    }
                    this.addFormattingToArray(vFormat);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setCellContentAlignment(int pRow, int pCol, System.Drawing.ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vCell = mExcelWorksheet.Cells[pRow, pCol];
                    if (pAlign == System.Drawing.ContentAlignment.BottomLeft
                        || pAlign == System.Drawing.ContentAlignment.MiddleLeft
                        || pAlign == System.Drawing.ContentAlignment.TopLeft)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                        if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    else if (pAlign == System.Drawing.ContentAlignment.BottomRight
                        || pAlign == System.Drawing.ContentAlignment.MiddleRight
                        || pAlign == System.Drawing.ContentAlignment.TopRight)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;

                        if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    else if (pAlign == System.Drawing.ContentAlignment.BottomCenter
                        || pAlign == System.Drawing.ContentAlignment.MiddleCenter
                        || pAlign == System.Drawing.ContentAlignment.TopCenter)
                    {
                        vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                        if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        }
                        else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                        {
                            vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Applies to every cell on the sheet and ignores the report mode, so it needs a worksheet
        /// even for HTML or CSV output.
        /// </summary>
        public void setAllContentAlignment(System.Drawing.ContentAlignment pAlign)
        {            
            Microsoft.Office.Interop.Excel.Range vCell = mExcelWorksheet.Cells;
            if (pAlign == System.Drawing.ContentAlignment.BottomLeft
                || pAlign == System.Drawing.ContentAlignment.MiddleLeft
                || pAlign == System.Drawing.ContentAlignment.TopLeft)
            {
                vCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                }
                else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }
                else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomRight
                || pAlign == System.Drawing.ContentAlignment.MiddleRight
                || pAlign == System.Drawing.ContentAlignment.TopRight)
            {
                vCell.HorizontalAlignment = XlHAlign.xlHAlignRight;

                if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                }
                else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }
                else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomCenter
                || pAlign == System.Drawing.ContentAlignment.MiddleCenter
                || pAlign == System.Drawing.ContentAlignment.TopCenter)
            {
                vCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignBottom;
                }
                else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }
                else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                {
                    vCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
            }
            
        }

        /// <summary>
        /// "@" is mapped to General here, so a text format can only be set through
        /// setCellFormatText. Callers passing "@" get General, not Text.
        /// </summary>
        public void setCellFormat(int pRow, int pCol, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Cells[pRow, pCol].NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setCellFormatText(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Text format must be set before the value, or numbers and dates written
                    // afterwards are still converted by the application.
                    mExcelWorksheet.Cells[pRow, pCol].NumberFormat = "@";
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setRowFormat(int pRow, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Rows[pRow, Type.Missing].NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setRowFormatText(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Rows[pRow, Type.Missing].NumberFormat = "@";
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setColFormat(int pCol, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Columns[pCol, Type.Missing].NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Deleting shifts the following columns left, so column numbers held by the caller for
        /// later columns drop by one.
        /// </summary>
        public void DeleteCol(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Columns[pCol, Type.Missing].Delete();
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        public void setColFormatText(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Columns[pCol, Type.Missing].NumberFormat = "@";
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Sets format, width, font size and horizontal alignment of one column in a single call.
        /// As in setCellFormat, "@" becomes General.
        /// </summary>
        public void setColProperties(int pCol, int pWidth, int pFontSize, string pFormat, System.Windows.Forms.HorizontalAlignment pAlignment)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range vRange = mExcelWorksheet.Columns[pCol, Type.Missing];
                    vRange.NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    vRange.ColumnWidth = pWidth;
                    vRange.Font.Size = pFontSize;

                    if (pAlignment == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        vRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlignment == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        vRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlignment == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        vRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            };
        }

        /// <summary>
        /// Writes the standard header: venue name in row 1, the description or sheet name in row 3,
        /// and the generation time in row 4. Returns the first free row for data: 6 in Excel mode,
        /// 1 otherwise.
        /// </summary>
        public int setHeader(String pDescription = "")
        {
            int vReturn = 1;
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    this.setCellValue(1, 1, SdlCache.ActiveVenueName);
                    this.setRowFontSize(1, 10);
                    this.setRowFontBold(1);

                    // An empty description falls back to the sheet name, so setActiveSheetName
                    // should be called first if that name matters.
                    this.setCellValue(3, 1, (String.IsNullOrEmpty(pDescription) ? mExcelWorksheet.Name : pDescription));
                    this.setRowFontSize(3, 10);
                    this.setRowFontBold(3);

                    this.setRowFontBold(4);
                    // The timestamp uses a fixed day/month/year pattern with two spaces before the
                    // time. Because it is passed through setCellValue, it lands as text unless the
                    // cell already has a date format.
                    this.setCellValue(4, 1, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                    this.setCellAlignment(4, 1, System.Windows.Forms.HorizontalAlignment.Left);
                    vReturn = 6;
                    break;
            };
            return vReturn;
        }
    }
}
