// Stand-in for Microsoft.Office.Interop.Word: the interfaces and enums of Word's COM automation that
// DorraVan calls, and nothing more. They are marked [ComImport] like the real interop types only
// so that the C# compiler lets callers omit `ref` and optional arguments, as it does for Word; the
// objects behind them are the plain managed classes in Document.cs (no COM is involved).
// Documents.Open/Open2002/OpenOld take one optional argument more than Word's, because two callers
// (the casual invoice and pro forma) pass one more.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public enum WdUnits { wdCharacter = 1, wdWord = 2, wdSentence = 3, wdParagraph = 4, wdLine = 5, wdStory = 6, wdRow = 10, wdCell = 12 }
    public enum WdMovementType { wdMove = 0, wdExtend = 1 }
    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop = 0, wdCellAlignVerticalCenter = 1, wdCellAlignVerticalBottom = 3 }
    public enum WdViewType { wdNormalView = 1, wdOutlineView = 2, wdPrintView = 3 }
    /// <summary>
    /// Word has many more save formats, such as the .docx one; this enum lists only three, so code
    /// that names any other format does not compile against the stub.
    /// </summary>
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatText = 2, wdFormatPDF = 17 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdPromptToSaveChanges = -2, wdSaveChanges = -1 }
    public enum WdAlertLevel { wdAlertsNone = 0, wdAlertsMessageBox = -2, wdAlertsAll = -1 }
    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1, wdFindAsk = 2 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdUnderline { wdUnderlineNone = 0, wdUnderlineSingle = 1 }
    public enum WdProtectionType { wdNoProtection = -1, wdAllowOnlyRevisions = 0, wdAllowOnlyComments = 1, wdAllowOnlyFormFields = 2, wdAllowOnlyReading = 3 }
    public enum WdStatistic { wdStatisticWords = 0, wdStatisticLines = 1, wdStatisticPages = 2, wdStatisticCharacters = 3, wdStatisticParagraphs = 4 }

    [ComImport, Guid("00020970-0000-0000-C000-000000000046")]
    public interface _Application
    {
        Selection Selection { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        bool Visible { get; set; }
        string Version { get; }
        WdAlertLevel DisplayAlerts { get; set; }
        int BackgroundPrintingStatus { get; }
        void Activate();
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("00020970-0000-0000-C000-000000000047"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application { }

    [ComImport, Guid("0002096C-0000-0000-C000-000000000046")]
    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document Open(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible,
            [Optional] ref object OpenAndRepair, [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog, [Optional] ref object XMLTransform,
            [Optional] ref object Reserved);
        Document Open2000(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible);
        Document Open2002(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible,
            [Optional] ref object OpenAndRepair, [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog,
            [Optional] ref object Reserved);
        Document OpenOld(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Reserved);
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface _Document
    {
        Bookmarks Bookmarks { get; }
        Paragraphs Paragraphs { get; }
        Hyperlinks Hyperlinks { get; }
        Characters Characters { get; }
        string FullName { get; }
        bool ReadOnly { get; }
        bool Saved { get; set; }
        Range Range([Optional] ref object Start, [Optional] ref object End);
        void Activate();
        void Select();
        void Save();
        void SaveAs([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments, [Optional] ref object Password,
            [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword, [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts,
            [Optional] ref object SaveNativePictureFormat, [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding, [Optional] ref object AddBiDiMarks);
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        void PrintOutOld([Optional] ref object Background, [Optional] ref object Append, [Optional] ref object Range, [Optional] ref object OutputFileName,
            [Optional] ref object From, [Optional] ref object To, [Optional] ref object Item, [Optional] ref object Copies, [Optional] ref object Pages,
            [Optional] ref object PageType, [Optional] ref object PrintToFile, [Optional] ref object Collate, [Optional] ref object ActivePrinterMacGX,
            [Optional] ref object ManualDuplexPrint);
        void Protect(WdProtectionType Type, [Optional] ref object NoReset, [Optional] ref object Password, [Optional] ref object UseIRM, [Optional] ref object EnforceStyleLock);
        int ComputeStatistics(WdStatistic Statistic, [Optional] ref object IncludeFootnotesAndEndnotes);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000047")]
    public interface Document : _Document { }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046")]
    public interface Selection
    {
        Find Find { get; }
        Font Font { get; }
        Cells Cells { get; }
        InlineShapes InlineShapes { get; }
        int Start { get; }
        int End { get; }
        string Text { get; }
        void InsertAfter(string Text);
        void TypeText(string Text);
        int MoveRight([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
        int MoveLeft([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
        int MoveDown([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
        int HomeKey([Optional] ref object Unit, [Optional] ref object Extend);
        void InsertRowsBelow([Optional] ref object NumRows);
    }

    [ComImport, Guid("0002095E-0000-0000-C000-000000000046")]
    public interface Range
    {
        int Start { get; }
        int End { get; }
        string Text { get; set; }
        Find Find { get; }
        int Bold { get; set; }
        int Italic { get; set; }
        WdUnderline Underline { get; set; }
        Font Font { get; }
        void Select();
    }

    [ComImport, Guid("000209B0-0000-0000-C000-000000000046")]
    public interface Find
    {
        string Text { get; set; }
        bool Forward { get; set; }
        bool Found { get; }
        void ClearFormatting();
        bool Execute([Optional] ref object FindText, [Optional] ref object MatchCase, [Optional] ref object MatchWholeWord, [Optional] ref object MatchWildcards,
            [Optional] ref object MatchSoundsLike, [Optional] ref object MatchAllWordForms, [Optional] ref object Forward, [Optional] ref object Wrap,
            [Optional] ref object Format, [Optional] ref object ReplaceWith, [Optional] ref object Replace, [Optional] ref object MatchKashida,
            [Optional] ref object MatchDiacritics, [Optional] ref object MatchAlefHamza, [Optional] ref object MatchControl);
    }

    [ComImport, Guid("00020968-0000-0000-C000-000000000046")]
    public interface Bookmarks : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("00020968-0000-0000-C000-000000000047")]
    public interface Bookmark
    {
        string Name { get; }
        Range Range { get; }
        void Select();
    }

    [ComImport, Guid("00020958-0000-0000-C000-000000000046")]
    public interface Paragraphs : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("00020957-0000-0000-C000-000000000046")]
    public interface Paragraph
    {
        Range Range { get; }
    }

    [ComImport, Guid("0002099C-0000-0000-C000-000000000046")]
    public interface Hyperlinks : IEnumerable
    {
        int Count { get; }
        Hyperlink Add(object Anchor, [Optional] ref object Address, [Optional] ref object SubAddress, [Optional] ref object ScreenTip,
            [Optional] ref object TextToDisplay, [Optional] ref object Target);
    }

    [ComImport, Guid("0002099D-0000-0000-C000-000000000046")]
    public interface Hyperlink
    {
        string Address { get; }
        string TextToDisplay { get; }
    }

    [ComImport, Guid("00020978-0000-0000-C000-000000000046")]
    public interface Characters
    {
        int Count { get; }
    }

    [ComImport, Guid("0002094A-0000-0000-C000-000000000046")]
    public interface Cells
    {
        WdCellVerticalAlignment VerticalAlignment { get; set; }
    }

    [ComImport, Guid("00020952-0000-0000-C000-000000000046")]
    public interface Font
    {
        int Bold { get; set; }
    }

    [ComImport, Guid("000209A9-0000-0000-C000-000000000046")]
    public interface InlineShapes
    {
        InlineShape AddPicture(string FileName, [Optional] ref object LinkToFile, [Optional] ref object SaveWithDocument, [Optional] ref object Range);
    }

    [ComImport, Guid("000209A8-0000-0000-C000-000000000046")]
    public interface InlineShape
    {
        string SourceFullName { get; }
    }

    [ComImport, Guid("00020962-0000-0000-C000-000000000046")]
    public interface Window
    {
        View View { get; }
        Selection Selection { get; }
    }

    [ComImport, Guid("00020965-0000-0000-C000-000000000046")]
    public interface View
    {
        WdViewType Type { get; set; }
    }
}
