// Stand-in for sharpPDF (the old sharpPDF library, not served): pdfDocument, pdfPage, pdfTable... with only
// the members the code calls -- LANREVO (new pdfDocument(title, author), addPage(), createPDF) and
// DorraVan's FennolioPDFApplication (pages with text, paragraphs, lines, images and tables). The
// document is collected as a list of pages with their items in sharpPDF's coordinates (points, origin at
// the bottom left), and createPDF draws them with PDFsharp 6.2.4. Fonts: the TrueType files added by
// addTrueTypeFont; the predefined Helvetica/Courier are drawn with a sans/mono TrueType font found on the
// machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using sharpPDF.Enumerators;
using sharpPDF.Fonts;
using sharpPDF.Tables;

namespace sharpPDF.Enumerators
{
    public enum predefinedAlignment { AlignLeft, AlignRight, AlignCenter }
    public enum predefinedVerticalAlignment { VAlignTop, VAlignMiddle, VAlignBottom }
    public enum predefinedFont { Courier, Courier_Bold, Helvetica, Helvetica_Bold, Times_Roman, Times_Bold }
    public enum predefinedPageSize { A4, Letter }
}

namespace sharpPDF.Fonts
{
    /// <summary>A font of the document: its name, and the TrueType file drawn for it.</summary>
    public abstract class pdfAbstractFont
    {
        internal string mName;
        internal string mFile;
        internal bool mBold;
    }

    internal class pdfFont : pdfAbstractFont { }
}

namespace sharpPDF
{
    public class pdfColor
    {
        internal readonly int r, g, b;
        public pdfColor(int red, int green, int blue) { r = red; g = green; b = blue; }
        internal XColor ToX() { return XColor.FromArgb(r, g, b); }
    }

    public class pdfImageReference
    {
        internal readonly string mFile;
        internal pdfImageReference(string file) { mFile = file; }
    }

    public class pdfDocument
    {
        private readonly string mTitle, mAuthor;
        internal readonly List<pdfPage> mPages = new List<pdfPage>();
        private readonly Dictionary<string, pdfAbstractFont> mFonts = new Dictionary<string, pdfAbstractFont>();
        private readonly Dictionary<string, pdfImageReference> mImages = new Dictionary<string, pdfImageReference>();

        public pdfDocument(string title, string author) { mTitle = title; mAuthor = author; }

        /// <summary>An A4 page, as sharpPDF's default.</summary>
        public pdfPage addPage()
        {
            return addPage(predefinedPageSize.A4);
        }

        public pdfPage addPage(predefinedPageSize size)
        {
            return size == predefinedPageSize.Letter ? addPage(792, 612) : addPage(842, 595);
        }

        public pdfPage addPage(int height, int width)
        {
            pdfPage page = new pdfPage(height, width);
            mPages.Add(page);
            return page;
        }

        public void addTrueTypeFont(string fontFile, string fontName)
        {
            mFonts[fontName] = new pdfFont { mName = fontName, mFile = fontFile };
        }

        public pdfAbstractFont getFontReference(string fontName)
        {
            return mFonts[fontName];
        }

        public pdfAbstractFont getFontReference(predefinedFont font)
        {
            string name = font.ToString();
            if (!mFonts.ContainsKey(name))
            {
                // Each predefined font is drawn from a TrueType file found on the machine, so
                // Times_Roman and Times_Bold come out in the sans face, and Find throws
                // FileNotFoundException when none of its listed files exists. sharpPDF instead
                // writes the standard PDF base fonts by name, which need no file on disk.
                bool mono = name.StartsWith("Courier");
                mFonts[name] = new pdfFont { mName = name, mBold = name.EndsWith("_Bold"), mFile = FontFiles.Find(mono, name.EndsWith("_Bold")) };
            }
            return mFonts[name];
        }

        public void addImageReference(string imageFile, string imageName) { mImages[imageName] = new pdfImageReference(imageFile); }
        public pdfImageReference getImageReference(string imageName) { return mImages[imageName]; }

        public void createPDF(string outputFile)
        {
            if (mFonts.Count > 0) FontFiles.Install();
            using (PdfDocument doc = new PdfDocument())
            {
                doc.Info.Title = mTitle ?? "";
                doc.Info.Author = mAuthor ?? "";
                foreach (pdfPage page in mPages)
                {
                    PdfPage pp = doc.AddPage();
                    pp.Width = XUnit.FromPoint(page.width);
                    pp.Height = XUnit.FromPoint(page.height);
                    using (XGraphics gfx = XGraphics.FromPdfPage(pp))
                        foreach (Action<XGraphics, double> draw in page.mItems) draw(gfx, page.height);
                }
                doc.Save(outputFile);
            }
        }
    }

    public class pdfPage
    {
        private readonly int mHeight, mWidth;
        internal readonly List<Action<XGraphics, double>> mItems = new List<Action<XGraphics, double>>();

        internal pdfPage(int height, int width) { mHeight = height; mWidth = width; }
        public int height { get { return mHeight; } }
        public int width { get { return mWidth; } }

        internal static XFont XFontOf(pdfAbstractFont font, int size)
        {
            return new XFont(FontFiles.Family(font), size, font.mBold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
        }

        /// <summary>Text with its baseline at (x, y), y counted up from the bottom of the page.</summary>
        public void addText(string text, int x, int y, pdfAbstractFont font, int fontSize, pdfColor color)
        {
            mItems.Add((g, h) => g.DrawString(text ?? "", XFontOf(font, fontSize), new XSolidBrush(color.ToX()), x, h - y));
        }

        public void addText(string text, int x, int y, pdfAbstractFont font, int fontSize)
        {
            addText(text, x, y, font, fontSize, new pdfColor(0, 0, 0));
        }

        /// <summary>Text wrapped at word ends to the width, one line every lineHeight points downwards from y.</summary>
        public void addParagraph(string text, int x, int y, pdfAbstractFont font, int fontSize, int lineHeight, int parWidth)
        {
            mItems.Add((g, h) =>
            {
                XFont xf = XFontOf(font, fontSize);
                int line = 0;
                foreach (string para in (text ?? "").Replace("\r", "").Split('\n'))
                {
                    string current = "";
                    foreach (string word in para.Split(' '))
                    {
                        string next = current.Length == 0 ? word : current + " " + word;
                        if (current.Length > 0 && g.MeasureString(next, xf).Width > parWidth)
                        {
                            g.DrawString(current, xf, XBrushes.Black, x, h - y + line++ * lineHeight);
                            current = word;
                        }
                        else current = next;
                    }
                    g.DrawString(current, xf, XBrushes.Black, x, h - y + line++ * lineHeight);
                }
            });
        }

        public void drawLine(int x1, int y1, int x2, int y2)
        {
            mItems.Add((g, h) => g.DrawLine(XPens.Black, x1, h - y1, x2, h - y2));
        }

        /// <summary>An image whose bottom-left corner is at (x, y).</summary>
        public void addImage(pdfImageReference image, int x, int y, int height, int width)
        {
            mItems.Add((g, h) => { using (XImage img = XImage.FromFile(image.mFile)) g.DrawImage(img, x, h - y - height, width, height); });
        }

        /// <summary>Rows go down from the table's (coordX, coordY), each rowHeight points high.</summary>
        public void addTable(pdfTable table)
        {
            mItems.Add((g, h) => table.Draw(g, h));
        }
    }
}

namespace sharpPDF.Tables
{
    public class pdfTableStyle
    {
        internal readonly pdfAbstractFont mFont;
        internal readonly int mFontSize;
        internal readonly pdfColor mFontColor, mBgColor;
        public pdfTableStyle(pdfAbstractFont font, int fontSize, pdfColor fontColor, pdfColor bgColor)
        {
            mFont = font; mFontSize = fontSize; mFontColor = fontColor; mBgColor = bgColor;
        }
    }

    public class pdfTableColumn
    {
        internal string mText;
        internal pdfAbstractFont mFont;
        internal int mFontSize;
        internal pdfColor mColor;
        public int columnWidth { get; set; }
        public predefinedAlignment columnAlign { get; set; }
        public predefinedVerticalAlignment columnVerticalAlign { get; set; }

        public void addText(string text) { mText = text; }
        public void addText(string text, pdfAbstractFont font, int fontSize) { mText = text; mFont = font; mFontSize = fontSize; }
        public void addText(string text, pdfAbstractFont font, int fontSize, pdfColor color) { addText(text, font, fontSize); mColor = color; }
    }

    public class pdfTableRow
    {
        internal readonly List<pdfTableColumn> mColumns = new List<pdfTableColumn>();
        public int rowHeight { get; set; }
        public pdfTableStyle rowStyle { get; set; }
        public int columnsCount { get { return mColumns.Count; } }
        public pdfTableColumn this[int index] { get { return mColumns[index]; } }
    }

    public class pdfTableHeader : pdfTableRow
    {
        public void addColumn(int width, predefinedAlignment align, predefinedVerticalAlignment vAlign)
        {
            mColumns.Add(new pdfTableColumn { columnWidth = width, columnAlign = align, columnVerticalAlign = vAlign });
        }
    }

    public class pdfTable
    {
        private readonly List<pdfTableRow> mRows = new List<pdfTableRow>();
        private readonly pdfTableHeader mHeader = new pdfTableHeader();

        public pdfTable(pdfDocument doc, int border, pdfColor borderColor, int cellpadding, pdfTableStyle headerStyle, pdfTableStyle rowStyle)
        {
            borderSize = border; this.borderColor = borderColor; this.cellpadding = cellpadding;
            mHeader.rowStyle = headerStyle; this.rowStyle = rowStyle;
        }

        public int borderSize { get; set; }
        public pdfColor borderColor { get; set; }
        public int cellpadding { get; set; }
        public pdfTableStyle rowStyle { get; set; }
        public int coordX { get; set; }
        public int coordY { get; set; }
        public pdfTableHeader tableHeader { get { return mHeader; } }
        public int rowsCount { get { return mRows.Count; } }
        public pdfTableRow this[int index] { get { return mRows[index]; } }

        /// <summary>A row with the header's columns (width and alignment) and the table's row style.</summary>
        public pdfTableRow createRow()
        {
            pdfTableRow row = new pdfTableRow { rowStyle = rowStyle, rowHeight = (rowStyle != null ? rowStyle.mFontSize : 8) + 2 * cellpadding + 2 };
            foreach (pdfTableColumn c in mHeader.mColumns)
                row.mColumns.Add(new pdfTableColumn { columnWidth = c.columnWidth, columnAlign = c.columnAlign, columnVerticalAlign = c.columnVerticalAlign });
            return row;
        }

        public void addRow(pdfTableRow row) { mRows.Add(row); }

        internal void Draw(XGraphics g, double pageHeight)
        {
            double top = pageHeight - coordY;
            foreach (pdfTableRow row in mRows)
            {
                double x = coordX;
                foreach (pdfTableColumn col in row.mColumns)
                {
                    pdfTableStyle style = row.rowStyle ?? rowStyle;
                    if (borderSize > 0 && borderColor != null)
                        g.DrawRectangle(new XPen(borderColor.ToX(), borderSize), x, top, col.columnWidth, row.rowHeight);
                    if (!string.IsNullOrEmpty(col.mText))
                    {
                        pdfAbstractFont font = col.mFont ?? style?.mFont;
                        int size = col.mFont != null ? col.mFontSize : (style?.mFontSize ?? 8);
                        XColor color = (col.mColor ?? style?.mFontColor ?? new pdfColor(0, 0, 0)).ToX();
                        XStringFormat format = new XStringFormat
                        {
                            Alignment = col.columnAlign == predefinedAlignment.AlignRight ? XStringAlignment.Far
                                      : col.columnAlign == predefinedAlignment.AlignCenter ? XStringAlignment.Center : XStringAlignment.Near,
                            LineAlignment = col.columnVerticalAlign == predefinedVerticalAlignment.VAlignTop ? XLineAlignment.Near
                                      : col.columnVerticalAlign == predefinedVerticalAlignment.VAlignBottom ? XLineAlignment.Far : XLineAlignment.Center
                        };
                        XRect cell = new XRect(x + cellpadding, top + cellpadding, Math.Max(1, col.columnWidth - 2 * cellpadding), Math.Max(1, row.rowHeight - 2 * cellpadding));
                        g.DrawString(col.mText, pdfPage.XFontOf(font, size), new XSolidBrush(color), cell, format);
                    }
                    x += col.columnWidth;
                }
                top += row.rowHeight;
            }
        }
    }
}

namespace sharpPDF
{
    /// <summary>Finds the TrueType files drawn for the fonts, and hands them to PDFsharp by file name.</summary>
    internal class FontFiles : IFontResolver
    {
        private static readonly string[] Dirs = { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };

        internal static string Find(bool mono, bool bold)
        {
            string[] names = mono
                ? (bold ? new[] { "DejaVuSansMono-Bold.ttf", "LiberationMono-Bold.ttf", "courbd.ttf" } : new[] { "DejaVuSansMono.ttf", "LiberationMono-Regular.ttf", "cour.ttf" })
                : (bold ? new[] { "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf", "arialbd.ttf" } : new[] { "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "arial.ttf" });
            foreach (string name in names)
                foreach (string dir in Dirs.Where(d => !string.IsNullOrEmpty(d) && Directory.Exists(d)))
                {
                    string hit = Directory.EnumerateFiles(dir, name, SearchOption.AllDirectories).FirstOrDefault();
                    if (hit != null) return hit;
                }
            throw new FileNotFoundException("No TrueType font for " + (mono ? "Courier" : "Helvetica") + " was found in " + string.Join(", ", Dirs));
        }

        /// <summary>The family name PDFsharp is asked for: the font file itself.</summary>
        internal static string Family(pdfAbstractFont font) { return font.mFile; }

        internal static void Install()
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new FontFiles();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) { return new FontResolverInfo(familyName); }
        public byte[] GetFont(string faceName) { return File.ReadAllBytes(faceName.Replace('\\', Path.DirectorySeparatorChar)); }
    }
}
