// Stand-in for Microsoft.Office.Interop.Excel: only the members DorraVan's FennolioExcelApplication1
// calls. The workbook is a ClosedXML 0.95.4 XLWorkbook; values, formulas, fonts, colours, borders,
// alignment, widths, outline groups and page setup go to it. Members that Excel types as object are
// `dynamic` here, as the embedded interop types are, so callers can assign and read them freely.
// Making the application visible saves the workbook as an .xlsx under the temp folder and opens it.
// Charts are kept as objects only: ClosedXML writes no charts.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138, xlThick = 4 }
    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12 }
    public enum XlChartType { xlPie = 5, xlLineStacked100 = 65, xl3DPie = -4102 }
    public enum XlDataLabelsType { xlDataLabelsShowLabel = 4 }
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131, xlHAlignRight = -4152 }
    public enum XlVAlign { xlVAlignBottom = -4107, xlVAlignCenter = -4108, xlVAlignTop = -4160 }
    public enum XlLineStyle { xlContinuous = 1, xlLineStyleNone = -4142 }
    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }
    public enum XlPaperSize { xlPaperA4 = 9 }
    public enum XlSortDataOption { xlSortNormal = 0 }
    public enum XlSortMethod { xlStroke = 2 }
    public enum XlSortOrder { xlAscending = 1, xlDescending = 2 }
    public enum XlSortOrientation { xlSortColumns = 1 }
    public enum XlWindowView { xlNormalView = 1 }
    public enum XlYesNoGuess { xlNo = 2 }

    public class Application
    {
        private readonly Window mWindow = new Window();
        private readonly Workbooks mWorkbooks;
        private bool mVisible;

        public Application() { mWorkbooks = new Workbooks(this); }

        /// <summary>
        /// Always "16.0", whatever is installed; Excel reports the version it is running.
        /// </summary>
        public string Version { get { return "16.0"; } }
        public Workbooks Workbooks { get { return mWorkbooks; } }
        public dynamic ActiveSheet { get { return mWorkbooks.mActive?.mSheet; } }
        public Window ActiveWindow { get { return mWindow; } }

        /// <summary>Making Excel visible hands the workbook to the user: it is saved and opened.</summary>
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                if (value && mWorkbooks.mActive != null)
                {
                    string file = Path.Combine(Path.GetTempPath(), "Book_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".xlsx");
                    // Excel itself saves nothing on becoming visible; here each set to true writes
                    // another timestamped file, and setting false does nothing more.
                    mWorkbooks.mActive.mBook.SaveAs(file);
                    SavedFileName = file;
                    try { Process.Start(file); } catch (Exception) { }
                }
            }
        }

        /// <summary>Where the workbook was saved when the application was made visible.</summary>
        public string SavedFileName { get; private set; }

        public double CentimetersToPoints(double Centimeters) { return Centimeters * 72.0 / 2.54; }

        public Range get_Range(object Cell1, object Cell2)
        {
            return (Range)((Worksheet)ActiveSheet).Range[Cell1, Cell2];
        }

        /// <summary>The ranges together (for chart sources); cell operations use the first.</summary>
        public Range Union(Range Arg1, Range Arg2, params object[] More)
        {
            Range union = new Range(Arg1.mSheet, Arg1.mR1, Arg1.mC1, Arg1.mR2, Arg1.mC2, Range.Kind.Area);
            union.mAreas.Add(Arg1);
            union.mAreas.Add(Arg2);
            union.mAreas.AddRange(More.OfType<Range>());
            return union;
        }
    }

    /// <summary>
    /// View is only stored; in Excel, setting it switches the window's view.
    /// </summary>
    public class Window { public XlWindowView View { get; set; } = XlWindowView.xlNormalView; }

    public class Workbooks
    {
        private readonly Application mApp;
        internal Workbook mActive;
        internal Workbooks(Application app) { mApp = app; }

        public Workbook Add(object Template)
        {
            // Template is ignored and the new workbook replaces the active one, where Excel keeps
            // each added workbook in the collection and can build one from a template.
            mActive = new Workbook();
            return mActive;
        }
    }

    public class Workbook
    {
        internal readonly XLWorkbook mBook = new XLWorkbook();
        internal readonly Worksheet mSheet;
        internal Workbook() { mSheet = new Worksheet(mBook.AddWorksheet("Sheet1")); }

        public void SaveAs(string FileName) { mBook.SaveAs(FileName); }
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet mWs;
        private readonly PageSetup mPageSetup;
        private readonly Outline mOutline;
        private readonly List<ChartObject> mCharts = new List<ChartObject>();

        internal Worksheet(IXLWorksheet ws)
        {
            mWs = ws;
            mPageSetup = new PageSetup(ws);
            mOutline = new Outline(ws);
        }

        /// <summary>The workbook in ClosedXML, for saving.</summary>
        public XLWorkbook Workbook { get { return mWs.Workbook; } }

        public string Name { get { return mWs.Name; } set { mWs.Name = value; } }
        public Range Cells { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, Range.Kind.Sheet); } }
        public Range Range { get { return Cells; } }
        public Range Rows { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, Range.Kind.Rows); } }
        public Range Columns { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, Range.Kind.Columns); } }
        public PageSetup PageSetup { get { return mPageSetup; } }
        public Outline Outline { get { return mOutline; } }

        public void ResetAllPageBreaks()
        {
            mWs.PageSetup.RowBreaks.Clear();
            mWs.PageSetup.ColumnBreaks.Clear();
        }

        /// <summary>
        /// Index is ignored and a collection is always returned; Excel returns a single ChartObject
        /// when Index is given.
        /// </summary>
        public dynamic ChartObjects(object Index) { return new ChartObjects(mCharts); }
    }

    public class PageSetup
    {
        private readonly IXLWorksheet mWs;
        internal PageSetup(IXLWorksheet ws) { mWs = ws; }

        // Excel's margins are points; ClosedXML's are inches.
        public double TopMargin { get { return mWs.PageSetup.Margins.Top * 72; } set { mWs.PageSetup.Margins.Top = value / 72; } }
        public double BottomMargin { get { return mWs.PageSetup.Margins.Bottom * 72; } set { mWs.PageSetup.Margins.Bottom = value / 72; } }
        public double LeftMargin { get { return mWs.PageSetup.Margins.Left * 72; } set { mWs.PageSetup.Margins.Left = value / 72; } }
        public double RightMargin { get { return mWs.PageSetup.Margins.Right * 72; } set { mWs.PageSetup.Margins.Right = value / 72; } }

        /// <summary>false switches scaling off (the fit-to-pages settings apply); a number is the scale in percent.</summary>
        public dynamic Zoom
        {
            get { return mWs.PageSetup.Scale; }
            set { if (!(value is bool)) mWs.PageSetup.Scale = Convert.ToInt32(value); }
        }
        public dynamic FitToPagesWide
        {
            get { return mWs.PageSetup.PagesWide; }
            set { mWs.PageSetup.PagesWide = value is bool ? 0 : Convert.ToInt32(value); }
        }
        public dynamic FitToPagesTall
        {
            get { return mWs.PageSetup.PagesTall; }
            set { mWs.PageSetup.PagesTall = value is bool ? 0 : Convert.ToInt32(value); }
        }
        public XlPageOrientation Orientation
        {
            get { return mWs.PageSetup.PageOrientation == XLPageOrientation.Landscape ? XlPageOrientation.xlLandscape : XlPageOrientation.xlPortrait; }
            set { mWs.PageSetup.PageOrientation = value == XlPageOrientation.xlLandscape ? XLPageOrientation.Landscape : XLPageOrientation.Portrait; }
        }
        public XlPaperSize PaperSize
        {
            get { return XlPaperSize.xlPaperA4; }
            // The value set is ignored and the getter always reports A4, unlike Excel, which keeps
            // whatever paper size is set.
            set { mWs.PageSetup.PaperSize = XLPaperSize.A4Paper; }
        }
    }

    public class Outline
    {
        private readonly IXLWorksheet mWs;
        internal Outline(IXLWorksheet ws) { mWs = ws; }

        /// <summary>Shows row outline levels up to RowLevels: deeper groups are collapsed.</summary>
        public void ShowLevels(object RowLevels, object ColumnLevels)
        {
            // ColumnLevels is ignored, unlike Excel, which applies it to the column outline.
            if (RowLevels is System.Reflection.Missing || RowLevels == null) return;
            int level = Convert.ToInt32(RowLevels);
            if (level >= 1 && level <= 8) mWs.CollapseRows(level);
            else mWs.ExpandRows();
        }
    }

    /// <summary>
    /// A block of cells (rows r1..r2, columns c1..c2), or whole rows or columns. Its indexers follow
    /// Excel's: Cells[row, col], Range[cell1, cell2] (cells or "A1" addresses), Rows[n] / Rows["5:12"],
    /// Columns[n].
    /// </summary>
    public class Range
    {
        public enum Kind { Area, Sheet, Rows, Columns, WholeRows, WholeColumns }

        internal readonly Worksheet mSheet;
        internal readonly int mR1, mC1, mR2, mC2;
        internal readonly Kind mKind;
        internal readonly List<Range> mAreas = new List<Range>();

        internal Range(Worksheet sheet, int r1, int c1, int r2, int c2, Kind kind)
        {
            mSheet = sheet;
            mR1 = Math.Min(r1, r2); mR2 = Math.Max(r1, r2);
            mC1 = Math.Min(c1, c2); mC2 = Math.Max(c1, c2);
            mKind = kind;
        }

        private IXLWorksheet Ws { get { return mSheet.mWs; } }

        /// <summary>The ClosedXML cells this range stands for (whole rows and columns as such).</summary>
        internal IXLRangeBase Target
        {
            get
            {
                switch (mKind)
                {
                    case Kind.WholeRows: return Ws.Range(mR1, 1, mR2, XLHelper.MaxColumnNumber);
                    case Kind.WholeColumns: return Ws.Range(1, mC1, XLHelper.MaxRowNumber, mC2);
                    default: return Ws.Range(mR1, mC1, mR2, mC2);
                }
            }
        }

        private IXLStyle Style
        {
            get
            {
                if (mKind == Kind.Sheet) return Ws.Style;
                if (mKind == Kind.WholeRows) return mR1 == mR2 ? Ws.Row(mR1).Style : Ws.Rows(mR1, mR2).Style;
                if (mKind == Kind.WholeColumns) return mC1 == mC2 ? Ws.Column(mC1).Style : Ws.Columns(mC1, mC2).Style;
                return Target.Style;
            }
        }

        private static bool Missing(object o) { return o == null || o is System.Reflection.Missing; }

        private static int ColumnOf(string letters)
        {
            return XLHelper.GetColumnNumberFromLetter(letters.Trim().ToUpperInvariant());
        }

        private Range Address(string a1)
        {
            IXLAddress address = Ws.Cell(a1.Trim()).Address;
            return new Range(mSheet, address.RowNumber, address.ColumnNumber, address.RowNumber, address.ColumnNumber, Kind.Area);
        }

        private Range At(object a, object b)
        {
            if (mKind == Kind.Rows)
            {
                string s = a as string;
                if (s != null && s.Contains(":"))
                {
                    string[] parts = s.Split(':');
                    return new Range(mSheet, int.Parse(parts[0]), 1, int.Parse(parts[1]), XLHelper.MaxColumnNumber, Kind.WholeRows);
                }
                int row = Convert.ToInt32(a);
                return new Range(mSheet, row, 1, row, XLHelper.MaxColumnNumber, Kind.WholeRows);
            }
            if (mKind == Kind.Columns)
            {
                // On the sheet a whole column; on a block of cells its i-th column.
                int col = a is string ? ColumnOf((string)a) : mC1 + Convert.ToInt32(a) - 1;
                bool whole = mR1 == 1 && mR2 == XLHelper.MaxRowNumber;
                return new Range(mSheet, mR1, col, mR2, col, whole ? Kind.WholeColumns : Kind.Area);
            }
            if (a is Range || a is string)
            {
                Range first = a as Range ?? Address((string)a);
                Range last = Missing(b) ? first : (b as Range ?? Address((string)b));
                return new Range(mSheet, Math.Min(first.mR1, last.mR1), Math.Min(first.mC1, last.mC1), Math.Max(first.mR2, last.mR2), Math.Max(first.mC2, last.mC2), Kind.Area);
            }
            // Row and column numbers count from the range's top-left cell.
            int r = mR1 + Convert.ToInt32(a) - 1;
            int c = mC1 + (Missing(b) ? 1 : Convert.ToInt32(b)) - 1;
            return new Range(mSheet, r, c, r, c, Kind.Area);
        }

        public dynamic this[object RowIndex] { get { return At(RowIndex, null); } }

        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get { return At(RowIndex, ColumnIndex); }
            set { ((Range)At(RowIndex, ColumnIndex)).Value = value is Range ? ((Range)value).Value : value; }
        }

        public Range Cells { get { return this; } }

        /// <summary>The columns of this range: Columns[i] is its i-th column.</summary>
        public Range Columns { get { return new Range(mSheet, mR1, mC1, mR2, mC2, Kind.Columns); } }

        /// <summary>The first cell's value; a text starting with "=" is written as a formula.</summary>
        public dynamic Value
        {
            get
            {
                IXLCell cell = Ws.Cell(mR1, mC1);
                // Excel gives a 2-D array of values for a range of several cells; this returns
                // only the top-left cell's.
                return cell.HasFormula ? cell.Value : (cell.IsEmpty() ? null : cell.Value);
            }
            set
            {
                foreach (IXLCell cell in Target.Cells())
                {
                    string text = value as string;
                    if (text != null && text.StartsWith("=")) cell.FormulaA1 = text.Substring(1);
                    else cell.Value = value;
                }
            }
        }

        public dynamic NumberFormat
        {
            get { string f = Ws.Cell(mR1, mC1).Style.NumberFormat.Format; return string.IsNullOrEmpty(f) ? "General" : f; }
            set { Style.NumberFormat.Format = (string)value; }
        }

        public dynamic HorizontalAlignment
        {
            // Always left, whatever was set; Excel returns the range's actual alignment.
            get { return XlHAlign.xlHAlignLeft; }
            set
            {
                XlHAlign a = (XlHAlign)Convert.ToInt32(value);
                Style.Alignment.Horizontal = a == XlHAlign.xlHAlignCenter ? XLAlignmentHorizontalValues.Center
                    : a == XlHAlign.xlHAlignRight ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.Left;
            }
        }

        public dynamic VerticalAlignment
        {
            // Always bottom, whatever was set; Excel returns the range's actual alignment.
            get { return XlVAlign.xlVAlignBottom; }
            set
            {
                XlVAlign a = (XlVAlign)Convert.ToInt32(value);
                Style.Alignment.Vertical = a == XlVAlign.xlVAlignCenter ? XLAlignmentVerticalValues.Center
                    : a == XlVAlign.xlVAlignTop ? XLAlignmentVerticalValues.Top : XLAlignmentVerticalValues.Bottom;
            }
        }

        public dynamic WrapText { get { return Style.Alignment.WrapText; } set { Style.Alignment.WrapText = Convert.ToBoolean(value); } }

        public dynamic ColumnWidth
        {
            get { return Ws.Column(mC1).Width; }
            // On the whole sheet only the first column gets the width because the loop breaks,
            // where Excel sets every column.
            set { for (int c = mC1; c <= Math.Min(mC2, XLHelper.MaxColumnNumber); c++) { Ws.Column(c).Width = Convert.ToDouble(value); if (mKind == Kind.Sheet) break; } }
        }

        public dynamic RowHeight
        {
            get { return Ws.Row(mR1).Height; }
            // On the whole sheet only the first row gets the height, where Excel sets every row.
            set { for (int r = mR1; r <= mR2; r++) { Ws.Row(r).Height = Convert.ToDouble(value); if (mKind == Kind.Sheet) break; } }
        }

        public dynamic Hidden
        {
            get { return mKind == Kind.WholeColumns ? Ws.Column(mC1).IsHidden : Ws.Row(mR1).IsHidden; }
            set
            {
                bool hide = Convert.ToBoolean(value);
                if (mKind == Kind.WholeColumns) { if (hide) Ws.Columns(mC1, mC2).Hide(); else Ws.Columns(mC1, mC2).Unhide(); }
                else { if (hide) Ws.Rows(mR1, mR2).Hide(); else Ws.Rows(mR1, mR2).Unhide(); }
            }
        }

        public Font Font { get { return new Font(Style); } }
        public Interior Interior { get { return new Interior(Style); } }
        public Borders Borders { get { return new Borders(this); } }

        /// <summary>
        /// Across is ignored, so the whole block becomes one merged cell, where Excel with Across
        /// true merges each row separately.
        /// </summary>
        public void Merge(object Across) { Target.AsRange().Merge(); }

        public void Delete()
        {
            // A block of cells always shifts up; with no Shift argument Excel picks the direction
            // from the range's shape.
            if (mKind == Kind.WholeColumns) Ws.Columns(mC1, mC2).Delete();
            else if (mKind == Kind.WholeRows) Ws.Rows(mR1, mR2).Delete();
            else Target.AsRange().Delete(XLShiftDeletedCells.ShiftCellsUp);
        }

        /// <summary>Groups the rows of the range into one outline level.</summary>
        public void Group()
        {
            Ws.Rows(mR1, mR2).Group();
        }

        /// <summary>Sorts the rows of the range on Key1 (a column of it); the other keys are not used by the callers.</summary>
        public void Sort(object Key1, object Order1, object Key2, object Type, object Order2, object Key3, object Order3, object Header,
            object OrderCustom, object MatchCase, object Orientation, object SortMethod, object DataOption1, object DataOption2, object DataOption3)
        {
            // Header, MatchCase, Orientation and the other arguments are ignored, as are Key2 and
            // Key3, which Excel uses as further sort keys.
            Range key = Key1 as Range;
            int column = key == null ? 1 : key.mC1 - mC1 + 1;
            bool descending = !Missing(Order1) && Convert.ToInt32(Order1) == (int)XlSortOrder.xlDescending;
            Target.AsRange().Sort(column, descending ? XLSortOrder.Descending : XLSortOrder.Ascending);
        }
    }

    public class Font
    {
        private readonly IXLStyle mStyle;
        internal Font(IXLStyle style) { mStyle = style; }
        public dynamic Bold { get { return mStyle.Font.Bold; } set { mStyle.Font.Bold = Convert.ToBoolean(value); } }
        public dynamic Size { get { return mStyle.Font.FontSize; } set { mStyle.Font.FontSize = Convert.ToDouble(value); } }
        public dynamic Underline
        {
            // Reads as true or false, where Excel returns an underline style constant.
            get { return mStyle.Font.Underline != XLFontUnderlineValues.None; }
            set { mStyle.Font.Underline = (value is bool ? (bool)value : Convert.ToInt32(value) > 0) ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None; }
        }
        /// <summary>
        /// Reading gives 0 whatever colour was set; Excel returns the colour.
        /// </summary>
        public dynamic Color { get { return 0; } set { mStyle.Font.FontColor = Colour.From(value); } }
    }

    public class Interior
    {
        private readonly IXLStyle mStyle;
        internal Interior(IXLStyle style) { mStyle = style; }
        /// <summary>
        /// Reading gives 0 whatever fill was set; Excel returns the fill colour.
        /// </summary>
        public dynamic Color { get { return 0; } set { mStyle.Fill.BackgroundColor = Colour.From(value); } }
    }

    internal static class Colour
    {
        /// <summary>Excel colours are 0x00BBGGRR numbers (callers build them with Color.FromArgb(A, B, G, R).ToArgb()).</summary>
        internal static XLColor From(object value)
        {
            int ole = Convert.ToInt32(value);
            return XLColor.FromArgb(ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
        }
    }

    /// <summary>The borders of a range: all of them, or one side by index.</summary>
    public class Borders
    {
        private readonly Range mRange;
        internal Borders(Range range) { mRange = range; }

        public Border this[XlBordersIndex Index] { get { return new Border(mRange, new[] { Index }); } }

        private Border All { get { return new Border(mRange, new[] { XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlEdgeRight, XlBordersIndex.xlInsideVertical, XlBordersIndex.xlInsideHorizontal }); } }
        public dynamic LineStyle { get { return All.LineStyle; } set { All.LineStyle = value; } }
        public dynamic Weight { get { return All.Weight; } set { All.Weight = value; } }
        public dynamic Color { get { return All.Color; } set { All.Color = value; } }
    }

    public class Border
    {
        private readonly Range mRange;
        private readonly XlBordersIndex[] mSides;
        internal Border(Range range, XlBordersIndex[] sides) { mRange = range; mSides = sides; }

        private void Apply(Action<IXLBorder, XlBordersIndex> set)
        {
            IXLBorder border = mRange.Target.Style.Border;
            foreach (XlBordersIndex side in mSides) set(border, side);
        }

        private static void SetStyle(IXLBorder b, XlBordersIndex side, XLBorderStyleValues style)
        {
            switch (side)
            {
                case XlBordersIndex.xlEdgeLeft: b.LeftBorder = style; break;
                case XlBordersIndex.xlEdgeRight: b.RightBorder = style; break;
                case XlBordersIndex.xlEdgeTop: b.TopBorder = style; break;
                case XlBordersIndex.xlEdgeBottom: b.BottomBorder = style; break;
                // Both inside indexes map to ClosedXML's single InsideBorder, so setting
                // xlInsideVertical also sets the horizontal inner lines; Excel keeps the two
                // apart.
                default: b.InsideBorder = style; break;
            }
        }

        private static void SetColour(IXLBorder b, XlBordersIndex side, XLColor colour)
        {
            switch (side)
            {
                case XlBordersIndex.xlEdgeLeft: b.LeftBorderColor = colour; break;
                case XlBordersIndex.xlEdgeRight: b.RightBorderColor = colour; break;
                case XlBordersIndex.xlEdgeTop: b.TopBorderColor = colour; break;
                case XlBordersIndex.xlEdgeBottom: b.BottomBorderColor = colour; break;
                default: b.InsideBorderColor = colour; break;
            }
        }

        /// <summary>xlLineStyleNone removes the line; a continuous line is drawn thin until a weight is set.</summary>
        public dynamic LineStyle
        {
            // LineStyle, Weight and Color read back fixed values, not what was set, unlike Excel.
            get { return XlLineStyle.xlContinuous; }
            set { XLBorderStyleValues style = Convert.ToInt32(value) == (int)XlLineStyle.xlLineStyleNone ? XLBorderStyleValues.None : XLBorderStyleValues.Thin; Apply((b, s) => SetStyle(b, s, style)); }
        }

        public dynamic Weight
        {
            get { return XlBorderWeight.xlThin; }
            set
            {
                XlBorderWeight w = (XlBorderWeight)Convert.ToInt32(value);
                XLBorderStyleValues style = w == XlBorderWeight.xlMedium ? XLBorderStyleValues.Medium : w == XlBorderWeight.xlThick ? XLBorderStyleValues.Thick
                    : w == XlBorderWeight.xlHairline ? XLBorderStyleValues.Hair : XLBorderStyleValues.Thin;
                Apply((b, s) => SetStyle(b, s, style));
            }
        }

        public dynamic Color { get { return 0; } set { XLColor colour = Colour.From(value); Apply((b, s) => SetColour(b, s, colour)); } }
    }

    public class ChartObjects
    {
        private readonly List<ChartObject> mCharts;
        internal ChartObjects(List<ChartObject> charts) { mCharts = charts; }
        public ChartObject Add(double Left, double Top, double Width, double Height)
        {
            // Left, Top, Width and Height are ignored and nothing reaches the saved file; Excel
            // places and draws the chart.
            ChartObject chart = new ChartObject();
            mCharts.Add(chart);
            return chart;
        }
    }

    public class ChartObject { public Chart Chart { get; } = new Chart(); }

    /// <summary>A chart's settings; not drawn (ClosedXML writes no charts).</summary>
    public class Chart
    {
        public Range Source { get; private set; }
        public XlChartType ChartType { get; set; } = XlChartType.xlPie;
        public bool HasLegend { get; set; } = true;
        public bool HasTitle { get; set; }
        public ChartTitle ChartTitle { get; } = new ChartTitle();
        public void SetSourceData(Range Source, object PlotBy) { this.Source = Source; }
        /// <summary>
        /// Does nothing; Excel adds data labels to the chart's series.
        /// </summary>
        public void ApplyDataLabels(XlDataLabelsType Type, object LegendKey, object AutoText, object HasLeaderLines, object ShowSeriesName,
            object ShowCategoryName, object ShowValue, object ShowPercentage, object ShowBubbleSize) { }
        /// <summary>
        /// Index is ignored, where Excel returns one Series for a given index; the count is the
        /// source areas minus one, at least 1, so a union of 3 areas gives 2, and 0 with no source.
        /// </summary>
        public dynamic SeriesCollection(object Index) { return new SeriesCollection(Source == null ? 0 : Math.Max(1, Source.mAreas.Count - 1)); }
    }

    public class ChartTitle { public string Text { get; set; } }

    public class SeriesCollection
    {
        private readonly int mCount;
        internal SeriesCollection(int count) { mCount = count; }
        public int Count { get { return mCount; } }
        /// <summary>
        /// Returns the index itself, where Excel returns the Series at that index.
        /// </summary>
        public object Item(object Index) { return Index; }
    }
}
