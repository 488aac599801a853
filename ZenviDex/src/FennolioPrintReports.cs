using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel;
    using ClosedXML = DorraVan.ClosedXML;

    /// <summary>
    /// Reports whose rows a stored procedure gives: the procedure is run through the server with the parameters
    /// and every table of its result is written under the title and subtitle, one row of column names first.
    /// </summary>
    public static class FennolioPrintReports
    {
        public static void SalesReportSingle(int pReportType, BelraBex.Enums.SdlEnums.SdhReportStoreProcedure pProcedure, string pTitle, string pSubTitle, string pReportName, params SqlParameter[] pParams)
        {
            List<DBParam> lParams = new List<DBParam>();
            foreach (SqlParameter lParam in pParams)
                lParams.Add(new DBParam { Name = lParam.ParameterName, DBType = lParam.DbType, Value = lParam.Value });
            DataSet lData = SdlDB.DBServer.GetDataSetStoredProcedure2(pProcedure.ToString(), lParams);

            ClosedXML lExcel = new ClosedXML(pReportName);
            lExcel.setCellValue(1, 1, pTitle);
            lExcel.setCellValue(2, 1, pSubTitle);
            lExcel.setRowFontBold(1);
            int lRow = 4;
            foreach (DataTable lTable in lData.Tables)
            {
                for (int c = 0; c < lTable.Columns.Count; c++)
                    lExcel.setCellValue(lRow, c + 1, lTable.Columns[c].ColumnName);
                lExcel.setRowFontBold(lRow++);
                foreach (DataRow lDataRow in lTable.Rows)
                {
                    for (int c = 0; c < lTable.Columns.Count; c++)
                        lExcel.setCellValue(lRow, c + 1, lDataRow[c] == System.DBNull.Value ? "" : lDataRow[c]);
                    lRow++;
                }
                lRow++;
            }
            lExcel.adjustToContents();
            lExcel.showExcel();
        }
    }
}
