/*
 * Copies the stock planner grid into a new spreadsheet named "Stock Planner". The header texts of
 * the visible columns go on row 1 in bold. Each visible grid row follows from row 2, one cell per
 * visible column. The columns are then sized to their contents and the workbook is shown.
 */
using System.Windows.Forms;

namespace DorraVan
{
    /// <summary>
    /// The stock planner's export: the planner grid as it is shown (its visible columns and rows) in a spreadsheet.
    /// </summary>
    public class StockPlannerReport
    {
        private DataGridView mGrid;

        public StockPlannerReport(DataGridView pGrid)
        {
            mGrid = pGrid;
        }

        public void GenerateReport()
        {
            ClosedXML lExcel = new ClosedXML("Stock Planner");
            // lCol counts sheet columns and moves on only for visible grid columns, so hidden
            // columns leave no gaps.
            int lCol = 1;
            foreach (DataGridViewColumn lColumn in mGrid.Columns)
                if (lColumn.Visible)
                    lExcel.setCellValue(1, lCol++, lColumn.HeaderText);
            lExcel.setRowFontBold(1);

            int lRow = 2;
            foreach (DataGridViewRow lGridRow in mGrid.Rows)
            {
                // The grid's empty new-row placeholder is left out, along with hidden rows.
                if (!lGridRow.Visible || lGridRow.IsNewRow)
                    continue;
                lCol = 1;
                foreach (DataGridViewColumn lColumn in mGrid.Columns)
                    if (lColumn.Visible)
                        lExcel.setCellValue(lRow, lCol++, lGridRow.Cells[lColumn.Index].FormattedValue);
                lRow++;
            }
            lExcel.adjustToContents();
            lExcel.showExcel();
        }
    }
}
