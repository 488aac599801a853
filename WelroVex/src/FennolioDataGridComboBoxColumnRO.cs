/*
 * Loads lookup data with a SELECT of an ID column and a display column, built from the given table
 * name, field names and, for the bound combo, a trailing clause. FennolioDataBoundCombo binds the
 * query result directly to the combo. FennolioDataGridComboBoxColumnRO loads the result once into
 * a hashtable of integer ID to text and paints the text for each cell's ID. The other two
 * read-only columns paint a short date or one of two labels for a boolean. Each of the three grid
 * columns fills the cell with the brush chosen by getBrushes, then draws its text 2 pixels lower
 * in the grid's font.
 */
using System.Windows.Forms;
using SW = SuhVingCardInterface.stripeWriter;
using JalvaVel;
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Drawing;
using System.Diagnostics;
namespace WelroVex
{
    public class FennolioDataBoundCombo : ComboBox
    {
        public FennolioDataBoundCombo()
        {
        }
        public FennolioDataBoundCombo(string luTable, string luIDField, string luDisplayField, string luFilter)
        {
            initialize(luTable, luIDField, luDisplayField, luFilter);
        }

        public bool initialize(string luTable, string luIDField, string luDisplayField, string luFilter)
        {
            DataTable llTable;
            // The filter is appended after a space, so it must be a whole clause;
            // ("T","A","B","WHERE A>0") gives "SELECT A,B FROM T WHERE A>0".
            llTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT " + luIDField + "," + luDisplayField + " FROM " + luTable + " " + luFilter));

            // DataSource is set before ValueMember and DisplayMember, which name columns of this
            // table; the method always returns true.
            DataSource = llTable;
            ValueMember = luIDField;
            DisplayMember = luDisplayField;
            return true;
        }
    }

    /// <summary>
    /// Read only lookup column that shows the display value for an ID.
    /// </summary>
    public class FennolioDataGridComboBoxColumnRO : FennolioDataGridColumnBaseRO
    {
        /// <summary>
        /// Maps integer ID to display text; it is filled by initialize and read by Paint.
        /// </summary>
        private Hashtable mHashtable;
        private string mLuTable;
        private string mLuIDField;
        private string mLuDisplayField;

        public FennolioDataGridComboBoxColumnRO(FennolioDataGridColumnBase other, string luTable, string luIDField, string luDisplayField) : base(other)
        {
            mLuTable = luTable;
            mLuIDField = luIDField;
            mLuDisplayField = luDisplayField;
            mHashtable = new Hashtable();

            // Runs the query while the column is being constructed, so the lookup table is read
            // then and not at paint time.
            initialize(luTable, luIDField, luDisplayField);
        }

        public void initialize(string luTable, string luIDField, string luDisplayField)
        {
            DataTable llTable;

            llTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT " + luIDField + "," + luDisplayField + " FROM " + luTable));

            // Clearing first lets initialize reload the data, but Hashtable.Add throws on a
            // duplicate ID, which stops the load partway through.
            mHashtable.Clear();
            foreach (DataRow i in llTable.Rows)
            {
                int id;
                string val;
                // Column 0 is the ID and column 1 the display text, matching the order of the
                // SELECT list.
                id = Convert.ToInt32(i[0]);
                val = SdlDB.SQLGetString(i[1]);

                mHashtable.Add(id, val);
            }
        }

        protected override void Paint
            (
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum,
            Brush backBrush,
            Brush foreBrush,
            bool alignToRight
            )
        {
            string s = "";
            getBrushes(ref foreBrush, ref backBrush, source, rowNum);
            int v;
            try
            {
                object o = GetColumnValueAtRow(source, rowNum);
                if (!Convert.IsDBNull(o))
                {
                    // The unboxing cast needs exactly an int, so another numeric type throws and
                    // the catch leaves s empty; an ID missing from the table gives null from the
                    // indexer.
                    v = (int)o;
                    s = (string)mHashtable[v];
                }
                else
                {
                    // DBNull is shown as the text "(null)" and not as an empty cell.
                    s = "(null)";
                }
            }
            catch
            {
                Trace.WriteLine("Exception erger");
            }
            Rectangle bx = bounds;
            g.FillRectangle(backBrush, bx);
            bx.Offset(0, 2);
            bx.Height -= 2;
            g.DrawString
                (
                    s,
                    DataGridTableStyle.DataGrid.Font,
                    foreBrush,
                    bx);
        }
    }

    /// <summary>
    /// Read Only TimePikcerColumn
    /// </summary>
    public class FennolioDataGridTimePickerColumnRO : FennolioDataGridColumnBaseRO
    {
        public FennolioDataGridTimePickerColumnRO(FennolioDataGridColumnBase other) : base(other)
        {
        }

        protected override void Paint
            (
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum,
            Brush backBrush,
            Brush foreBrush,
            bool alignToRight
            )
        {
            string s = "";
            getBrushes(ref foreBrush, ref backBrush, source, rowNum);

            try
            {
                object o = GetColumnValueAtRow(source, rowNum);
                if (!Convert.IsDBNull(o))
                {
                    DateTime dv;
                    dv = (DateTime)o;
                    // "d" is the short date pattern of the current culture; DBNull, or a value
                    // that is not a DateTime, leaves the cell blank.
                    s = dv.ToString("d");
                }
            }
            catch
            {
                Trace.WriteLine("Exception 325tt");
            }
            Rectangle bx = bounds;
            g.FillRectangle(backBrush, bx);
            bx.Offset(0, 2);
            bx.Height -= 2;
            g.DrawString
                (
                    s,
                    DataGridTableStyle.DataGrid.Font,
                    foreBrush,
                    bx);
        }
    }

    /// <summary>
    /// Read Only picker for woboth column
    /// </summary>
    public class FennolioBoolComboBoxColumnRO : FennolioDataGridColumnBaseRO
    {
        string mTrueVal;
        string mFalseVal;
        public FennolioBoolComboBoxColumnRO(FennolioDataGridColumnBase other, string strTrue, string strFalse) : base(other)
        {
            // Only the two labels are stored, because this column paints text and never shows a
            // combo.
            mTrueVal = strTrue;
            mFalseVal = strFalse;
        }

        protected override void Paint
            (
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum,
            Brush backBrush,
            Brush foreBrush,
            bool alignToRight
            )
        {
            getBrushes(ref foreBrush, ref backBrush, source, rowNum);
            string s;
            try
            {
                // DBNull or a non-bool value fails the cast and is drawn as "(null)".
                if ((bool)GetColumnValueAtRow(source, rowNum))
                {
                    s = mTrueVal;
                }
                else
                {
                    s = mFalseVal;
                }
            }
            catch
            {
                Trace.WriteLine("Exception bdfg");
                s = "(null)";
            }
            Rectangle bx = bounds;
            g.FillRectangle(backBrush, bx);
            bx.Offset(0, 2);
            bx.Height -= 2;
            g.DrawString
                (
                    s,
                    DataGridTableStyle.DataGrid.Font,
                    foreBrush,
                    bx);
        }
    }
}
