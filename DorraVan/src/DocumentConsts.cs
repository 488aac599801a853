namespace DorraVan
{
    /// <summary>
    /// The venue's document format (SdlVenueInfo.InvoiceFormat/ProformaFormat/DepositFormat), numbered as
    /// FennolioWordInvoiceClass reads them: 1 a Word merge, 2 the Ver6 Word templates, 3 HTML, 4 PDF.
    /// </summary>
    public static class SdhVenue
    {
        public enum FormatType
        {
            Word = 1,
            Ver6Word,
            HTML,
            PDF
        }
    }

    /// <summary>
    /// The user rights (security ids) of the document list: editing and deleting report documents.
    /// </summary>
    public enum UserAccess
    {
        eEditReportDocs = 305,
        eDelReportDocs = 306
    }
}
