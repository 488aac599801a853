using System.Windows.Forms;
using SW = SuhVingCardInterface.stripeWriter;
using JalvaVel;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms.PropertyGridInternal;


namespace WelroVex
{
    /// <summary>
    /// Selection RadioButton Col for svGrid.  Used to select one row from a grid.
    /// </summary>
    public class FennolioRadioButtonColumn : DataGridColumnStyle
    {
        private string m_MappingName;
        Size m_controlSize;

        /// <summary>
        /// Used to identify the control that raises the event.
        /// </summary>
        public int ColumnNumber;

        /// <summary>
        /// Defines the event handler for the RadioButtonClick event.
        /// </summary>
        public delegate void RadioButtonColumnClickHandler(RadioButtonColumnEventArgs e);

        /// <summary>
        /// Defines the event which is raised when a cell is clicked.
        /// </summary>
        public event RadioButtonColumnClickHandler Click;

        /// <summary>
        /// Contructor to define the size or initialize the default.
        /// </summary>/
        public FennolioRadioButtonColumn()
        {
            // Width comes from GetPreferredSize, which ignores its arguments and always returns
            // 75, so passing nulls is fine. ControlSize is stored but not used for layout here.
            ControlSize = new Size(80, 24);
            this.Width = GetPreferredSize(null, null).Width;
        }

        /// <summary>
        /// Property for the Mapping name
        /// </summary>
        public string MappingName
        {
            set
            {
                // The base property is set as well because the grid binds through
                // DataGridColumnStyle.MappingName. A read through a base-typed reference reaches
                // that property, not this one.
                base.MappingName = value;
                this.m_MappingName = value;
            }

            get
            {
                return this.m_MappingName;
            }
        }

        /// <summary>
        /// Property to determine the size of the control
        /// </summary>
        public virtual Size ControlSize
        {
            set
            {
                this.m_controlSize = value;
            }

            get
            {
                return this.m_controlSize;
            }
        }

        /// <summary>
        /// Abstract method implementation for abort editing.
        /// </summary>
        /// <param name="RowNum"></param>
        protected override void Abort(int RowNum)
        {
        }

        /// <summary>
        /// Abstract method implementation for commit editing.
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        protected override bool Commit(CurrencyManager DataSource, int RowNum)
        {
            // There is no edit state to write back. A selection is reported through Click and
            // never stored by this column.
            return true;
        }

        /// <summary>
        /// Abstract method implementation for edit mode.
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="Rownum"></param>
        /// <param name="Bounds"></param>
        /// <param name="ReadOnly"></param>
        /// <param name="InstantText"></param>
        /// <param name="CellIsVisible"></param>
        protected override void Edit
            (
            CurrencyManager Source,
            int Rownum,
            Rectangle Bounds,
            bool ReadOnly,
            string InstantText,
            bool CellIsVisible
            )
        {
        }

        /// <summary>
        /// Abstract method implementation for minimum height of the cell.
        /// </summary>
        /// <returns></returns>
        protected override int GetMinimumHeight()
        {
            // This is a fixed row height that matches the 12-pixel glyph drawn 5 pixels down from
            // the cell top.
            return 16;
        }

        /// <summary>
        /// Abstract method implementation for preferred height of the cell.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        protected override int GetPreferredHeight(Graphics g, object Value)
        {
            return 16;
        }

        /// <summary>
        /// Abstract method implementation for preferred size of the cell.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        protected override Size GetPreferredSize(Graphics g, object Value)
        {
            return new Size(75, 16);
        }

        /// <summary>
        /// Abstract method implementation to draw in the cell.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Bounds"></param>
        /// <param name="Source"></param>
        /// <param name="RowNum"></param>
        protected override void Paint
            (
            Graphics g,
            Rectangle Bounds,
            CurrencyManager Source,
            int RowNum
            )
        {
            // These overloads only clear the cell to white. The radio button is drawn only by the
            // overload that takes brushes.
            Brush backBrush = new SolidBrush(Color.White);
            g.FillRectangle(backBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
        }

        /// <summary>
        /// Abstract method implementation to draw in the cell.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Bounds"></param>
        /// <param name="Source"></param>
        /// <param name="RowNum"></param>
        /// <param name="AlignToRight"></param>
        protected override void Paint
            (
            Graphics g,
            Rectangle Bounds,
            CurrencyManager Source,
            int RowNum,
            bool AlignToRight
            )
        {
            Brush backBrush = new SolidBrush(Color.White);
            g.FillRectangle(backBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
        }

        /// <summary>
        /// Abstract method implementation to draw in the cell.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Bounds"></param>
        /// <param name="Source"></param>
        /// <param name="RowNum"></param>
        /// <param name="BackBrush"></param>
        /// <param name="ForeBrush"></param>
        /// <param name="AlignToRight"></param>
        protected override void Paint
            (
            Graphics g,
            Rectangle Bounds,
            CurrencyManager Source,
            int RowNum,
            Brush BackBrush,
            Brush ForeBrush,
            bool AlignToRight
            )
        {
            // Any failure while reading or drawing is swallowed, so the cell keeps whatever was
            // painted before the failure.
            try
            {
                // The base paint runs first so anything it draws ends up under the radio button.
                base.Paint(g, Bounds, Source, RowNum, BackBrush, ForeBrush, AlignToRight);
                object objSelect = GetColumnValueAtRow(Source, RowNum);
                bool bSelect;
                // Null or DBNull means not selected. Any other value goes through
                // Convert.ToBoolean, so 1 is checked and 0 is not, and a non-boolean string throws
                // into the catch.
                if (objSelect == null || objSelect == DBNull.Value)
                    bSelect = false;
                else
                    bSelect = Convert.ToBoolean(objSelect);

                if (bSelect)
                {
                    // The glyph is offset 2 pixels right and 5 down in a 30x12 box. A cell at
                    // (100,40) draws it at (102,45).
                    ControlPaint.DrawRadioButton(g, Bounds.X + 2, Bounds.Y + 5, 30, 12, ButtonState.Checked);
                }
                else
                {
                    ControlPaint.DrawRadioButton(g, Bounds.X + 2, Bounds.Y + 5, 30, 12, ButtonState.Normal);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Used to set the data grid to the column.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetDataGridInColumn(DataGrid value)
        {
            // The base call comes first so that DataGridTableStyle.DataGrid refers to the grid
            // being attached. Mono also calls this with no grid while the column joins a table style
            // that is not on a grid yet.
            base.SetDataGridInColumn(value);
            if (value != null) value.MouseDown += new MouseEventHandler(DataGrid_MouseDown);
        }
        void DataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            DataGrid.HitTestInfo HitTest = DataGridTableStyle.DataGrid.HitTest(e.X, e.Y);
            // ColumnNumber defaults to 0, so the owner must set it to this column's position or
            // clicks are matched against the first column.
            if (HitTest.Column != this.ColumnNumber) return;
            // Only left clicks on a data cell raise Click; headers and empty space do not. The
            // handler must update the bound data itself, because nothing here changes the value.
            if (e.Button == MouseButtons.Left && HitTest.Type == DataGrid.HitTestType.Cell)
            {
                if (Click != null)
                    Click(new RadioButtonColumnEventArgs(HitTest.Row, HitTest.Column));
            }
        }
    }
    /// <summary>
    /// This carries the row and column of the clicked cell, taken from the grid hit test.
    /// </summary>
    public class RadioButtonColumnEventArgs : EventArgs
    {
        int mRow;
        int mCol;
        public RadioButtonColumnEventArgs(int row, int col)
        {
            mRow = row;
            mCol = col;
        }
        public int RowIndex { get { return mRow; } }
        public int ColIndex { get { return mCol; } }
    }
}
