// Stands in for sharpPDF's pdfDocument (the sharpPDF library is not to be had): a document with a
// title and author, pages added with addPage and written to a file with createPDF. Handed on to PDFsharp.
using PdfSharp.Pdf;

namespace sharpPDF
{
    public class pdfDocument
    {
        private readonly PdfDocument mDocument = new PdfDocument();

        public pdfDocument(string pTitle, string pAuthor)
        {
            mDocument.Info.Title = pTitle;
            mDocument.Info.Author = pAuthor;
        }

        public void addPage()
        {
            mDocument.AddPage();
        }

        public void createPDF(string pFileName)
        {
            mDocument.Save(pFileName);
        }
    }
}
