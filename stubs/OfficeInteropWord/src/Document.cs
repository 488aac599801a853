// Stand-in for Microsoft.Office.Interop.Word: the objects behind the interfaces in Interfaces.cs.
// A document is plain text. A template file is read as UTF-8 text in which "{bookmark:Name}" marks a
// bookmark (the marker is removed and its place remembered). In the text '\r' ends a paragraph and a
// table row, '\t' ends a table cell, '\n' is a line break inside a paragraph or cell and '\f' a page
// break. Save/SaveAs write the text (wdFormatPDF: the text as a one-font PDF); PrintOut writes it to
// "<document>.printed.txt"; made visible, Word shows its documents: each is written to "<document>.shown.txt".
// Formatting (bold, alignment, view) is remembered but not written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    internal static class Args
    {
        internal static bool Given(object o) { return o != null && !(o is System.Reflection.Missing); }
        internal static int Int(object o, int dflt) { return Given(o) ? Convert.ToInt32(o, CultureInfo.InvariantCulture) : dflt; }
        internal static bool Bool(object o, bool dflt) { return Given(o) ? Convert.ToBoolean(o, CultureInfo.InvariantCulture) : dflt; }
    }

    public class ApplicationClass : Application
    {
        private readonly DocumentsClass mDocuments;
        private readonly WindowClass mWindow;
        internal DocumentClass mActive;

        public ApplicationClass()
        {
            mDocuments = new DocumentsClass(this);
            mWindow = new WindowClass(this);
            DisplayAlerts = WdAlertLevel.wdAlertsAll;
        }

        public Selection Selection { get { return ActiveDoc().mSelection; } }
        public Documents Documents { get { return mDocuments; } }
        public Document ActiveDocument { get { return ActiveDoc(); } }
        public Window ActiveWindow { get { return mWindow; } }
        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; if (value) foreach (DocumentClass doc in mDocuments.mList) doc.Show(); }
        }
        private bool mVisible;
        public string Version { get { return "16.0"; } }
        public WdAlertLevel DisplayAlerts { get; set; }
        public int BackgroundPrintingStatus { get { return 0; } }
        public void Activate() { }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            mDocuments.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
        }

        internal DocumentClass ActiveDoc()
        {
            if (mActive == null) throw new InvalidOperationException("This command is not available because no document is open.");
            return mActive;
        }
    }

    internal class DocumentsClass : Documents
    {
        private readonly ApplicationClass mApp;
        internal readonly List<DocumentClass> mList = new List<DocumentClass>();
        internal DocumentsClass(ApplicationClass app) { mApp = app; }

        public int Count { get { return mList.Count; } }
        public IEnumerator GetEnumerator() { return mList.ToList().GetEnumerator(); }

        private Document DoOpen(object fileName, object readOnly)
        {
            DocumentClass doc = new DocumentClass(mApp, Path.GetFullPath(fileName.ToString()), Args.Bool(readOnly, false));
            mList.Add(doc);
            mApp.mActive = doc;
            return doc;
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format,
            ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform, ref object Reserved)
        { return DoOpen(FileName, ReadOnly); }

        public Document Open2000(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format,
            ref object Encoding, ref object Visible)
        { return DoOpen(FileName, ReadOnly); }

        public Document Open2002(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format,
            ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object Reserved)
        { return DoOpen(FileName, ReadOnly); }

        public Document OpenOld(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Reserved)
        { return DoOpen(FileName, ReadOnly); }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (DocumentClass doc in mList.ToList())
                doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
        }

        internal void Remove(DocumentClass doc)
        {
            mList.Remove(doc);
            if (mApp.mActive == doc) mApp.mActive = mList.LastOrDefault();
        }
    }

    internal class DocumentClass : Document
    {
        internal readonly ApplicationClass mApp;
        internal readonly StringBuilder mText = new StringBuilder();
        internal readonly List<BookmarkClass> mBookmarks = new List<BookmarkClass>();
        internal readonly List<HyperlinkClass> mHyperlinks = new List<HyperlinkClass>();
        internal readonly List<WeakReference> mRanges = new List<WeakReference>();
        internal readonly SelectionClass mSelection;
        private string mFullName;
        private readonly bool mReadOnly;

        internal DocumentClass(ApplicationClass app, string fullName, bool readOnly)
        {
            mApp = app;
            mFullName = fullName;
            // A file that is read-only on disk opens read-only, as in Word.
            mReadOnly = readOnly || (new FileInfo(fullName).Attributes & FileAttributes.ReadOnly) != 0;
            string text = File.ReadAllText(fullName).Replace("\r\n", "\r").Replace("\n", "\r");
            const string marker = "{bookmark:";
            int at;
            while ((at = text.IndexOf(marker, StringComparison.Ordinal)) >= 0)
            {
                int close = text.IndexOf('}', at);
                if (close < 0) break;
                BookmarkClass bm = new BookmarkClass(this, text.Substring(at + marker.Length, close - at - marker.Length), at);
                mBookmarks.Add(bm);
                text = text.Remove(at, close - at + 1);
            }
            mText.Append(text);
            mSelection = new SelectionClass(this);
            Saved = true;
        }

        internal int Length { get { return mText.Length; } }
        internal string Slice(int start, int end) { return mText.ToString(start, Math.Max(0, end - start)); }

        internal void Track(RangeClass r) { mRanges.Add(new WeakReference(r)); }

        /// <summary>Replaces [start, end) by text and moves every tracked position after it.</summary>
        internal void Edit(int start, int end, string text)
        {
            mText.Remove(start, end - start);
            mText.Insert(start, text);
            int delta = text.Length - (end - start);
            Func<int, bool, int> map = (pos, isEnd) =>
                pos <= start ? pos : pos >= end ? pos + delta : (isEnd ? start + text.Length : start);
            mRanges.RemoveAll(w => !w.IsAlive);
            foreach (WeakReference w in mRanges)
            {
                RangeClass r = (RangeClass)w.Target;
                if (r == null) continue;
                int s = map(r.mStart, false), e = map(r.mEnd, true);
                r.mStart = s; r.mEnd = Math.Max(s, e);
            }
            Saved = false;
        }

        public Bookmarks Bookmarks { get { return new CollectionClass<BookmarkClass>(mBookmarks); } }
        public Paragraphs Paragraphs
        {
            get
            {
                List<ParagraphClass> list = new List<ParagraphClass>();
                int from = 0;
                for (int i = 0; i <= mText.Length; i++)
                {
                    if (i == mText.Length || mText[i] == '\r' || mText[i] == '\n')
                    {
                        if (i < mText.Length || i > from) list.Add(new ParagraphClass(new RangeClass(this, from, Math.Min(i + 1, mText.Length))));
                        from = i + 1;
                    }
                }
                return new CollectionClass<ParagraphClass>(list);
            }
        }
        public Hyperlinks Hyperlinks { get { return new HyperlinksClass(this); } }
        public Characters Characters { get { return new CharactersClass(this); } }
        public string FullName { get { return mFullName; } }
        public bool ReadOnly { get { return mReadOnly; } }
        public bool Saved { get; set; }
        public WdProtectionType ProtectionType { get; private set; } = WdProtectionType.wdNoProtection;

        public Range Range(ref object Start, ref object End)
        {
            int s = Math.Min(Math.Max(Args.Int(Start, 0), 0), Length);
            return new RangeClass(this, s, Math.Min(Math.Max(Args.Int(End, Length), s), Length));
        }

        public void Activate() { mApp.mActive = this; }
        public void Select() { mSelection.Set(0, Length); }
        public void Save() { Write(mFullName, WdSaveFormat.wdFormatDocument); Saved = true; }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks)
        {
            string name = Args.Given(FileName) ? Path.GetFullPath(FileName.ToString()) : mFullName;
            Write(name, (WdSaveFormat)Args.Int(FileFormat, (int)WdSaveFormat.wdFormatDocument));
            mFullName = name;
            Saved = true;
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // wdSaveChanges is -1; a missing argument would prompt in Word, which here means no save.
            if (Args.Int(SaveChanges, 0) == -1 && !Saved) Save();
            ((DocumentsClass)mApp.Documents).Remove(this);
        }

        public void PrintOutOld(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From, ref object To,
            ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile, ref object Collate,
            ref object ActivePrinterMacGX, ref object ManualDuplexPrint)
        {
            Write(mFullName + ".printed.txt", WdSaveFormat.wdFormatText);
        }

        public void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock)
        {
            ProtectionType = Type;
        }

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes)
        {
            string text = mText.ToString();
            switch (Statistic)
            {
                case WdStatistic.wdStatisticPages: return 1 + text.Count(c => c == '\f');
                case WdStatistic.wdStatisticCharacters: return text.Count(c => !char.IsWhiteSpace(c));
                case WdStatistic.wdStatisticParagraphs: return text.Count(c => c == '\r') + 1;
                case WdStatistic.wdStatisticLines: return text.Count(c => c == '\r' || c == '\n') + 1;
                default: return text.Split(new[] { ' ', '\t', '\r', '\n', '\f' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
        }

        /// <summary>The text as written to a file: paragraph marks and line breaks become new lines.</summary>
        internal string PlainText()
        {
            return mText.ToString().Replace("\r", Environment.NewLine).Replace("\n", Environment.NewLine);
        }

        internal void Show() { File.WriteAllText(mFullName + ".shown.txt", PlainText()); }

        private void Write(string fileName, WdSaveFormat format)
        {
            if (format == WdSaveFormat.wdFormatPDF) TextPdf.Write(fileName, mText.ToString());
            else File.WriteAllText(fileName, PlainText());
        }
    }

    internal class RangeClass : Range
    {
        internal readonly DocumentClass mDoc;
        internal int mStart, mEnd;
        private FindClass mFind;

        internal RangeClass(DocumentClass doc, int start, int end)
        {
            mDoc = doc; mStart = start; mEnd = end;
            doc.Track(this);
        }

        internal void Set(int start, int end) { mStart = start; mEnd = Math.Max(start, end); }
        public int Start { get { return mStart; } }
        public int End { get { return mEnd; } }
        public string Text
        {
            get { return mDoc.Slice(mStart, mEnd); }
            set { int s = mStart; mDoc.Edit(mStart, mEnd, value ?? ""); Set(s, s + (value ?? "").Length); }
        }
        public Find Find { get { return mFind ?? (mFind = new FindClass(this)); } }
        public int Bold { get; set; }
        public int Italic { get; set; }
        public WdUnderline Underline { get; set; }
        public Font Font { get { return mFontOf ?? (mFontOf = new FontClass()); } }
        private FontClass mFontOf;
        public void Select() { mDoc.mSelection.Set(mStart, mEnd); }
    }

    internal class SelectionClass : RangeClass, Selection
    {
        private readonly FontClass mFont = new FontClass();
        private readonly CellsClass mCells = new CellsClass();
        // Set by InsertRowsBelow: the new row is selected, and the next cell move lands in its first cell.
        private bool mRowSelected;

        internal SelectionClass(DocumentClass doc) : base(doc, 0, 0) { }

        internal new void Set(int start, int end) { base.Set(start, end); mRowSelected = false; }
        public Font Font { get { return mFont; } }
        public Cells Cells { get { return mCells; } }
        public InlineShapes InlineShapes { get { return new InlineShapesClass(this); } }
        public new string Text { get { return base.Text; } }

        public void InsertAfter(string Text)
        {
            int s = mStart, at = mEnd;
            mDoc.Edit(at, at, Text ?? "");
            Set(s, at + (Text ?? "").Length);
        }

        public void TypeText(string Text)
        {
            int s = mStart;
            mDoc.Edit(mStart, mEnd, Text ?? "");
            Set(s + (Text ?? "").Length, s + (Text ?? "").Length);
        }

        private static bool IsCellEnd(char c) { return c == '\t' || c == '\r'; }
        private string All { get { return mDoc.mText.ToString(); } }

        private int NextCellEnd(int from)
        {
            string t = All;
            for (int i = from; i < t.Length; i++) if (IsCellEnd(t[i])) return i;
            return -1;
        }

        public int MoveRight(ref object Unit, ref object Count, ref object Extend)
        {
            int count = Args.Int(Count, 1), moved = 0;
            int unit = Args.Int(Unit, (int)WdUnits.wdCharacter);
            for (int n = 0; n < count; n++)
            {
                if (unit == (int)WdUnits.wdCell)
                {
                    if (mRowSelected)
                    {
                        // The row that InsertRowsBelow selected: its first cell.
                        int first = NextCellEnd(mStart);
                        Set(mStart, first < 0 ? mDoc.Length : first);
                    }
                    else
                    {
                        // The cell holding the end of the selection ends at the next '\t' or '\r';
                        // the next cell runs from there to the following one.
                        int end = NextCellEnd(mEnd);
                        if (end < 0) break;
                        int next = NextCellEnd(end + 1);
                        Set(end + 1, next < 0 ? mDoc.Length : next);
                    }
                }
                else
                {
                    if (mEnd >= mDoc.Length) break;
                    Set(mEnd + 1, mEnd + 1);
                }
                moved++;
            }
            return moved;
        }

        public int MoveLeft(ref object Unit, ref object Count, ref object Extend)
        {
            int count = Args.Int(Count, 1), moved = 0;
            int unit = Args.Int(Unit, (int)WdUnits.wdCharacter);
            string t = All;
            for (int n = 0; n < count; n++)
            {
                if (unit == (int)WdUnits.wdCell)
                {
                    // The previous cell ends at the last '\t' or '\r' before the selection.
                    int end = -1;
                    for (int i = Math.Min(mStart, t.Length) - 1; i >= 0; i--) if (IsCellEnd(t[i])) { end = i; break; }
                    if (end < 0) break;
                    int begin = 0;
                    for (int i = end - 1; i >= 0; i--) if (IsCellEnd(t[i])) { begin = i + 1; break; }
                    Set(begin, end);
                }
                else
                {
                    if (mStart <= 0) break;
                    Set(mStart - 1, mStart - 1);
                }
                moved++;
            }
            return moved;
        }

        public int MoveDown(ref object Unit, ref object Count, ref object Extend)
        {
            int count = Args.Int(Count, 1), moved = 0;
            string t = All;
            int pos = mEnd;
            for (int n = 0; n < count; n++)
            {
                // Text just inserted that ends in a line break leaves the end of the selection at
                // the start of the next line already; otherwise move past the next line end.
                if (n == 0 && mEnd > mStart && pos > 0 && (t[pos - 1] == '\n' || t[pos - 1] == '\r')) { moved++; continue; }
                int i = pos;
                while (i < t.Length && t[i] != '\r' && t[i] != '\n') i++;
                if (i >= t.Length) break;
                pos = i + 1;
                moved++;
            }
            Set(pos, pos);
            return moved;
        }

        public int HomeKey(ref object Unit, ref object Extend)
        {
            int unit = Args.Int(Unit, (int)WdUnits.wdLine);
            int pos = 0;
            if (unit != (int)WdUnits.wdStory)
            {
                string t = All;
                pos = Math.Min(mStart, t.Length);
                while (pos > 0 && t[pos - 1] != '\r' && t[pos - 1] != '\n') pos--;
            }
            Set(pos, pos);
            return 1;
        }

        public void InsertRowsBelow(ref object NumRows)
        {
            int rows = Args.Int(NumRows, 1);
            string t = All;
            int rowStart = mStart;
            while (rowStart > 0 && t[rowStart - 1] != '\r') rowStart--;
            int rowEnd = t.IndexOf('\r', Math.Min(mStart, t.Length));
            if (rowEnd < 0)
            {
                mDoc.Edit(t.Length, t.Length, "\r");
                rowEnd = t.Length;
                t = All;
            }
            int tabs = t.Substring(rowStart, rowEnd - rowStart).Count(c => c == '\t');
            string row = new string('\t', tabs) + "\r";
            string insert = string.Concat(Enumerable.Repeat(row, Math.Max(1, rows)));
            mDoc.Edit(rowEnd + 1, rowEnd + 1, insert);
            Set(rowEnd + 1, rowEnd + insert.Length);
            mRowSelected = true;
        }
    }

    internal class FindClass : Find
    {
        private readonly RangeClass mOwner;
        internal FindClass(RangeClass owner) { mOwner = owner; Forward = true; }

        public string Text { get; set; }
        public bool Forward { get; set; }
        public bool Found { get; private set; }
        public void ClearFormatting() { }

        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            string what = Args.Given(FindText) ? FindText.ToString() : (Text ?? "");
            if (Args.Given(FindText)) Text = what;
            Found = false;
            if (what.Length == 0) return false;
            bool matchCase = Args.Bool(MatchCase, false), wholeWord = Args.Bool(MatchWholeWord, false);
            int replace = Args.Int(Replace, (int)WdReplace.wdReplaceNone);
            string with = Args.Given(ReplaceWith) ? ReplaceWith.ToString() : null;
            DocumentClass doc = mOwner.mDoc;
            // A search that wraps (wdFindContinue, or wdFindAsk, where Word asks whether to go on and the
            // stand-in goes on) covers the whole document; otherwise a range with text is searched within,
            // a collapsed one from its place to the end of the document.
            bool wraps = Args.Int(Wrap, 0) == (int)WdFindWrap.wdFindContinue || Args.Int(Wrap, 0) == (int)WdFindWrap.wdFindAsk;
            bool within = !wraps && mOwner.mEnd > mOwner.mStart;
            int from = within ? mOwner.mStart : (wraps ? 0 : mOwner.mStart);
            int to = within ? mOwner.mEnd : doc.Length;
            StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            if (replace == (int)WdReplace.wdReplaceAll && with != null)
            {
                int pos = from, count = 0;
                while ((pos = IndexOf(doc, what, pos, to, cmp, wholeWord)) >= 0)
                {
                    doc.Edit(pos, pos + what.Length, with);
                    to += with.Length - what.Length;
                    pos += with.Length;
                    count++;
                }
                Found = count > 0;
                return Found;
            }

            int at = IndexOf(doc, what, from, to, cmp, wholeWord);
            if (at < 0) return false;
            Found = true;
            if (replace == (int)WdReplace.wdReplaceOne && with != null)
            {
                doc.Edit(at, at + what.Length, with);
                Move(at, at + with.Length);
            }
            else Move(at, at + what.Length);
            return true;
        }

        private void Move(int start, int end)
        {
            if (mOwner is SelectionClass sel) sel.Set(start, end); else mOwner.Set(start, end);
        }

        private static int IndexOf(DocumentClass doc, string what, int from, int to, StringComparison cmp, bool wholeWord)
        {
            string t = doc.mText.ToString();
            while (from <= to - what.Length)
            {
                int at = t.IndexOf(what, from, to - from, cmp);
                if (at < 0) return -1;
                bool ok = !wholeWord || ((at == 0 || !char.IsLetterOrDigit(t[at - 1])) &&
                                         (at + what.Length >= t.Length || !char.IsLetterOrDigit(t[at + what.Length])));
                if (ok) return at;
                from = at + 1;
            }
            return -1;
        }
    }

    internal class BookmarkClass : RangeClass, Bookmark
    {
        private readonly string mName;
        internal BookmarkClass(DocumentClass doc, string name, int at) : base(doc, at, at) { mName = name; }
        public string Name { get { return mName; } }
        public Range Range { get { return new RangeClass(mDoc, mStart, mEnd); } }
        public new void Select() { mDoc.mSelection.Set(mStart, mEnd); }
    }

    internal class CollectionClass<T> : Bookmarks, Paragraphs
    {
        private readonly List<T> mItems;
        internal CollectionClass(List<T> items) { mItems = items; }
        public int Count { get { return mItems.Count; } }
        // A copy is enumerated, so callers may edit the document while they walk it.
        public IEnumerator GetEnumerator() { return mItems.ToList().GetEnumerator(); }
    }

    internal class ParagraphClass : Paragraph
    {
        private readonly RangeClass mRange;
        internal ParagraphClass(RangeClass range) { mRange = range; }
        public Range Range { get { return mRange; } }
    }

    internal class HyperlinkClass : Hyperlink
    {
        public string Address { get; internal set; }
        public string TextToDisplay { get; internal set; }
    }

    internal class HyperlinksClass : Hyperlinks
    {
        private readonly DocumentClass mDoc;
        internal HyperlinksClass(DocumentClass doc) { mDoc = doc; }
        public int Count { get { return mDoc.mHyperlinks.Count; } }
        public IEnumerator GetEnumerator() { return mDoc.mHyperlinks.ToList().GetEnumerator(); }

        /// <summary>The anchor's text becomes the text to display (or the address); the link is kept in the list.</summary>
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            HyperlinkClass link = new HyperlinkClass
            {
                Address = Args.Given(Address) ? Address.ToString() : "",
                TextToDisplay = Args.Given(TextToDisplay) ? TextToDisplay.ToString() : (Args.Given(Address) ? Address.ToString() : "")
            };
            if (Anchor is RangeClass range) range.Text = link.TextToDisplay;
            mDoc.mHyperlinks.Add(link);
            return link;
        }
    }

    internal class CharactersClass : Characters
    {
        private readonly DocumentClass mDoc;
        internal CharactersClass(DocumentClass doc) { mDoc = doc; }
        public int Count { get { return mDoc.Length; } }
    }

    internal class CellsClass : Cells { public WdCellVerticalAlignment VerticalAlignment { get; set; } }
    internal class FontClass : Font { public int Bold { get; set; } }

    internal class InlineShapeClass : InlineShape { public string SourceFullName { get; internal set; } }

    internal class InlineShapesClass : InlineShapes
    {
        private readonly SelectionClass mSelection;
        internal InlineShapesClass(SelectionClass selection) { mSelection = selection; }

        /// <summary>The picture goes in as the text "{picture:file}" in place of the given range (or the selection).</summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            RangeClass where = Range as RangeClass ?? mSelection;
            where.Text = "{picture:" + Path.GetFileName(FileName) + "}";
            return new InlineShapeClass { SourceFullName = FileName };
        }
    }

    internal class WindowClass : Window
    {
        private readonly ApplicationClass mApp;
        private readonly ViewClass mView = new ViewClass();
        internal WindowClass(ApplicationClass app) { mApp = app; }
        public View View { get { return mView; } }
        public Selection Selection { get { return mApp.Selection; } }
    }

    internal class ViewClass : View { public WdViewType Type { get; set; } = WdViewType.wdPrintView; }

    /// <summary>Writes text as a PDF of A4 pages in Helvetica (one of the 14 standard PDF fonts, so nothing is embedded).</summary>
    internal static class TextPdf
    {
        internal static void Write(string fileName, string text)
        {
            List<string> lines = new List<string>();
            foreach (string page in text.Split('\f'))
            {
                List<string> pageLines = page.Replace("\t", "    ").Split('\r', '\n').ToList();
                for (int i = 0; i < pageLines.Count; i += 60) lines.Add(string.Join("\n", pageLines.Skip(i).Take(60)));
            }
            List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            List<int> pageIds = new List<int>();
            foreach (string page in lines)
            {
                StringBuilder content = new StringBuilder("BT /F1 10 Tf 12 TL 50 800 Td\n");
                foreach (string line in page.Split('\n'))
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Length " + Encoding.GetEncoding(28591).GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objects.Count + " 0 R >>");
                pageIds.Add(objects.Count);
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", pageIds.Select(id => id + " 0 R")) + "] /Count " + pageIds.Count + " >>";
            Encoding enc = Encoding.GetEncoding(28591);
            using (MemoryStream ms = new MemoryStream())
            {
                Action<string> put = s => { byte[] b = enc.GetBytes(s); ms.Write(b, 0, b.Length); };
                put("%PDF-1.4\n");
                List<long> offsets = new List<long>();
                for (int i = 0; i < objects.Count; i++) { offsets.Add(ms.Position); put((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n"); }
                long xref = ms.Position;
                put("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (long o in offsets) put(o.ToString("D10") + " 00000 n \n");
                put("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                File.WriteAllBytes(fileName, ms.ToArray());
            }
        }
    }
}
