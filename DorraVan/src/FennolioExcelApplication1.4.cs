using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    /// <summary>
    /// Represents a Microsoft Excel 2007 workbook.
    /// </summary>    
    public partial class FennolioExcelApplication1
    {
    }
}
