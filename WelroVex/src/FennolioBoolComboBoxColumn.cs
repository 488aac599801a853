/*
 * Edits and draws a boolean grid cell through one hidden combo box holding two labels, where item
 * 0 means true and item 1 means false. Edit loads the cell's value and, for a visible cell, places
 * the combo over the cell and hooks its selection-change and focus-loss events. Either event calls
 * Commit with the source and row that Edit saved, and Commit writes back true only when the combo
 * text equals item 0. Abort hides the combo and unhooks the events without writing. Paint draws
 * only the item labels, and SetDataGridInColumn moves the combo into whichever grid holds the
 * column.
 */
using System.Windows.Forms;
using SW = SuhVingCardInterface.stripeWriter;
using JalvaVel;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
namespace WelroVex
{
    /// <summary>
    ///     A drop down menu for a boolean column to display mTrue and mFalse values
    /// </summary>
    public class FennolioBoolComboBoxColumn : FennolioDataGridColumnBaseRO
    {
        /// <summary>
        /// Created once and reused for every edited row, so the item order alone fixes the meaning
        /// of each label.
        /// </summary>
        private ComboBox myCombo;
        /// <summary>
        /// Set by the first Edit and cleared by Commit or Abort; Commit writes nothing unless it is
        /// set, and further Edit calls do not reload the value over the user's choice.
        /// </summary>
        private bool isEditing = false;
        /// <summary>
        /// Saved by Edit because the combo's event handlers get no row information and must pass
        /// these to Commit.
        /// </summary>
        private CurrencyManager mDataSource;
        private int mRowNum;
        /// <summary>
        /// strTrue is added first so that index 0 is the true label, which Commit, Edit and Paint
        /// all rely on.
        /// </summary>
        public FennolioBoolComboBoxColumn(FennolioDataGridColumnBase other, string strTrue, string strFalse) : base(other)
        {
            myCombo = new ComboBox();
            myCombo.Items.Add(strTrue);
            myCombo.Items.Add(strFalse);
            myCombo.Visible = false;
        }

        protected override void Abort(int rowNum)
        {
            isEditing = false;
            myCombo.Visible = false;
            // Unhooking stops a later selection change or focus loss on the reused combo from
            // committing to a row that is no longer being edited.
            myCombo.SelectedIndexChanged -= new EventHandler(ComboBoxValueChanged);
            myCombo.LostFocus -= new EventHandler(comboLeave);
            this.Invalidate();
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            if (!isEditing)
                return true;

            // Handlers are removed and isEditing is cleared before hiding, so a focus loss caused
            // by hiding cannot re-enter Commit and write twice.
            myCombo.Bounds = Rectangle.Empty;
            myCombo.SelectedIndexChanged -= new EventHandler(ComboBoxValueChanged);
            myCombo.LostFocus -= new EventHandler(comboLeave);

            isEditing = false;
            myCombo.Visible = false;
            try
            {
                bool bValue;
                // Example: with labels "Yes" and "No", text "Yes" writes true, while "No" or an
                // empty text writes false.
                bValue = (myCombo.Text == myCombo.Items[0].ToString());
                SetColumnValueAtRow(dataSource, rowNum, bValue);
            }
            catch (System.Exception)
            {
                Trace.WriteLine("Exception 342464yvb");
                // A failed write leaves the combo hidden and unhooked, and the false result tells
                // the grid the commit did not succeed.
                Abort(rowNum);
                return false;
            }

            // Pairs with the BeginUpdate at the start of Edit.
            this.EndUpdate();
            this.Invalidate();
            return true;
        }

        protected override void Edit
            (
            CurrencyManager source,
            int rowNum,
            Rectangle bounds,
            bool readOnly,
            string instantText,
            bool cellIsVisible
            )
        {
            this.BeginUpdate();
            mDataSource = source;
            // The row is updated on every call, even when an edit is already open.
            mRowNum = rowNum;
            if (!isEditing)
            {
                isEditing = true;
                string sel;
                try
                {
                    // The cast throws for DBNull or a non-bool value, and then sel stays empty, so
                    // FindStringExact finds no item.
                    if ((bool)GetColumnValueAtRow(source, rowNum))
                    {
                        sel = myCombo.Items[0].ToString();
                    }
                    else
                    {
                        sel = myCombo.Items[1].ToString();
                    }
                }
                catch
                {
                    Trace.WriteLine("Exception aerg432");
                    sel = "";
                }
                if (cellIsVisible)
                {
                    // Insets the combo 2 pixels on each side; bounds (10,5,100,20) give
                    // (12,7,96,16).
                    myCombo.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);

                    myCombo.SelectedIndex = myCombo.FindStringExact(sel);
                    myCombo.Visible = true;
                    myCombo.Focus();
                    // Handlers are attached after SelectedIndex is set, so setting the starting
                    // selection does not trigger an immediate Commit.
                    myCombo.SelectedIndexChanged += new EventHandler(ComboBoxValueChanged);
                    myCombo.LostFocus += new EventHandler(comboLeave);
                }
                else
                {
                    // For a cell that is off screen, only the text is stored and no handlers are
                    // hooked, so nothing commits until the grid calls Commit itself.
                    myCombo.Text = sel;
                    myCombo.Visible = false;
                }

                if (myCombo.Visible)
                    DataGridTableStyle.DataGrid.Invalidate(bounds);
            }
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            // The extra 4 pixels leave room for the 2-pixel inset that Edit applies on each side;
            // the width is fixed at 100.
            return new Size(100, myCombo.PreferredHeight + 4);
        }

        protected override int GetMinimumHeight()
        {
            return myCombo.PreferredHeight + 4;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            return myCombo.PreferredHeight + 4;
        }

        protected override void Paint
            (
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum
            )
        {
            // The CurrencyManager identifies the dataset that contains
            // the value to paint.
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint
            (
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum,
            bool alignToRight
            )
        {
            // Red and blue are only the defaults, because the full overload passes the brushes to
            // getBrushes by ref, which can replace them.
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }

        /// <summary>
        /// Paint.  Needed to paint the row.  Uses the value of the column at that row.
        ///     Casts it to a string so Combo can display it.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="bounds"></param>
        /// <param name="source"></param>
        /// <param name="rowNum"></param>
        /// <param name="backBrush"></param>
        /// <param name="foreBrush"></param>
        /// <param name="alignToRight"></param>
        protected override void Paint
            (
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum,
            Brush backBrush,
            Brush foreBrush,
            bool alignToRight)
        {
            getBrushes(ref foreBrush, ref backBrush, source, rowNum);
            string s;
            try
            {
                // DBNull or a non-bool value fails the cast and is drawn as "(null)".
                if ((bool)GetColumnValueAtRow(source, rowNum))
                {
                    s = myCombo.Items[0].ToString();
                }
                else
                {
                    s = myCombo.Items[1].ToString();
                }
            }
            catch
            {
                Trace.WriteLine("Exception erge");
                s = "(null)";
            }
            Rectangle bx = bounds;
            g.FillRectangle(backBrush, bx);
            // The text is drawn 2 pixels below the top of the filled cell, and the height is
            // reduced so the text rectangle keeps the same bottom edge.
            bx.Offset(0, 2);
            bx.Height -= 2;
            g.DrawString
                (
                    s,
                    DataGridTableStyle.DataGrid.Font,
                    foreBrush,
                    bx);
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
            // The combo is removed from its old parent so it belongs to one grid at a time, and a
            // null grid leaves it detached.
            if (myCombo.Parent != null)
            {
                myCombo.Parent.Controls.Remove(myCombo);
            }
            if (value != null)
            {
                value.Controls.Add(myCombo);
            }
        }

        private void InitializeComponent()
        {

        }

        private void ComboBoxValueChanged(object sender, EventArgs e)
        {
            // Selecting a different label commits at once, using the row saved by Edit.
            Commit(mDataSource, mRowNum);
        }

        private void comboLeave(object sender, EventArgs e)
        {
            Commit(mDataSource, mRowNum);
        }

    }
}
