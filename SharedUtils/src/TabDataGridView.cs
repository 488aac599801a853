/*
 * Makes Tab move through the grid's visible, editable cells and wrap to the first such cell after
 * the last one, instead of leaving the grid. Both key hooks send Tab to processTabKey. That method
 * lets the base grid advance one cell, then uses the bounds from getMaxMinIndexes. With them it
 * either wraps through setCurrentCellToStart or keeps advancing past hidden or read-only cells.
 */
using System;
using System.Windows.Forms;

namespace SharedUtils
{
    // control for the tabstop to go through all rows and cells that are visible
    public class TabDataGridView : System.Windows.Forms.DataGridView
    {
        public TabDataGridView()
        {
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning true marks Tab as handled, so the base class does not also move focus to
            // the next control.
            if (keyData == (Keys.Tab))
            {
                processTabKey();

                return true; 
            }
            return base.ProcessDialogKey(keyData);
        }
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Tab))
            {
                processTabKey();

                return true;
            }

            return base.ProcessDataGridViewKey(e);
        }

        protected void processTabKey()
        {
            // The base grid advances one cell first, and its result feeds the wrap check below.
            bool theMoved = this.ProcessTabKey(Keys.Tab);

            if (!this.Enabled)
                return; // control is disabled

            // check if the current cell is visible
            int theMinRowIndex = -1;
            int theMaxRowIndex = 0;
            int theMinColIndex = -1;
            int theMaxColIndex = 0;

            if(!getMaxMinIndexes(ref theMinRowIndex, ref theMaxRowIndex, ref theMinColIndex, ref theMaxColIndex))
                return; // no visible cols and rows

            // no cell after the last one: wrap to the start
            if(!theMoved && this.CurrentCell.RowIndex >= theMaxRowIndex && this.CurrentCell.ColumnIndex >= theMaxColIndex)
            {
                // Reached when the base grid did not move and the current cell is at or past the
                // last editable row and column.
                setCurrentCellToStart();
                return;
            }

            // Keeps stepping forward until the cell is visible and editable. Reaching the last
            // editable row and column wraps to the start, which also ends the loop.
            while(!CurrentCell.Visible || CurrentCell.ReadOnly)
            {
                if(this.CurrentCell.RowIndex >= theMaxRowIndex && this.CurrentCell.ColumnIndex >= theMaxColIndex)
                {
                    setCurrentCellToStart();
                    return;
                }

                this.ProcessTabKey(Keys.Tab);
            }
        }

        /// <summary>
        /// Reports the first and largest indexes of rows and columns that are visible and not
        /// read-only. For example, editable visible columns 1 and 3 give a minimum of 1 and a
        /// maximum of 3. Returns false when no row or no column qualifies.
        /// </summary>
        private bool getMaxMinIndexes(ref int pMinRowIndex, ref int pMaxRowIndex, ref int pMinColIndex, ref int pMaxColIndex)
        {
            pMinRowIndex = -1;
            pMaxRowIndex = -1;
            pMinColIndex = -1;
            pMaxColIndex = -1;

            for(int theRow = 0; theRow < Rows.Count; theRow++)
            {
                if(Rows[theRow].Visible && !Rows[theRow].ReadOnly)
                {
                    if(pMinRowIndex == -1)
                        pMinRowIndex = Rows[theRow].Index;

                    if(Rows[theRow].Index > pMaxRowIndex)
                        pMaxRowIndex = Rows[theRow].Index;
                }
            }

            for(int theCol = 0; theCol < Columns.Count; theCol++)
            {
                if(Columns[theCol].Visible && !Columns[theCol].ReadOnly)
                {
                    if(pMinColIndex == -1)
                        pMinColIndex = Columns[theCol].Index;

                    if(Columns[theCol].Index > pMaxColIndex)
                        pMaxColIndex = Columns[theCol].Index;
                }
            }

            return (pMinRowIndex != -1 && pMaxRowIndex != -1 && pMinColIndex != -1 && pMaxColIndex != -1);
        }

        private void setCurrentCellToStart()
        {
            // Picks the first visible, non-read-only cell of the first such row that has one. If
            // no cell qualifies, the current cell stays as it is.
            for(int theRow = 0; theRow < Rows.Count; theRow++)
            {
                if(Rows[theRow].Visible && !Rows[theRow].ReadOnly)
                {
                    for(int theCol = 0; theCol < Rows[theRow].Cells.Count; theCol++)
                    {
                        if(Rows[theRow].Cells[theCol].Visible && !Rows[theRow].Cells[theCol].ReadOnly)
                        {
                            this.CurrentCell = Rows[theRow].Cells[theCol];
                            return;
                        }
                    }
                }
            }
        }
    }
}
