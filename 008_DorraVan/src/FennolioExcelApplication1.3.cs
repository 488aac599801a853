using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;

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
            AddedProducts = new List<JalvaVel.SemperWCF.SdhProduct>();
        }
        #endregion

        public List<JalvaVel.SemperWCF.SdhProduct> AddedProducts
        {
            get;
            set;
        }
    }
}
