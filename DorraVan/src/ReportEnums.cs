namespace DorraVan
{
    /// <summary>
    /// The output FennolioExcelApplication1.mReportFormatType selects: MSExcel/Excel a spreadsheet, HTML/Browser/Web a page,
    /// CSV/Export comma-separated text; Full/Summarised, PortraitA4 and SingleDecimal are the layouts the report callers set.
    /// </summary>
    public enum ReportFormatTypes
    {
        MSExcel,
        HTML,
        CSV,
        Excel,
        Browser,
        Export,
        Web,
        Full,
        Summarised,
        PortraitA4,
        SingleDecimal
    }

    /// <summary>
    /// The chart kinds CreateChart draws: pie, line, 100% stacked line and area.
    /// </summary>
    public enum ChartTypes
    {
        xlPie,
        xlLine,
        xlLineStacked100,
        AreaChart
    }
}
