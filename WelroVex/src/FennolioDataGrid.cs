/*
 * Supplies WinForms DataGrid column styles that paint each cell's text with a foreground brush
 * picked from another column's integer or boolean value, and that edit cells through a
 * DateTimePicker or lookup combo laid over the cell. FennolioDataGridColumnBase holds the
 * value-to-brush table and paints plain text. The read-only subclass turns editing off. In the
 * picker and combo subclasses, SetDataGridInColumn parents the control to the grid. Edit then
 * reads the cell, positions and shows the control and hooks its events, and those events call
 * Commit, which writes the value back through SetColumnValueAtRow and hides the control; Abort
 * ends an edit without writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WelroVex
{
    /// <summary>
    /// Provides a control like the MS DataGrid.
    /// </summary>
    public class FennolioDataGrid : DataGrid
    {
        #region Constructors

        /// <summary>
        /// Adds nothing to DataGrid; the custom behaviour lives in the column styles that follow.
        /// </summary>
        public FennolioDataGrid() { }

        #endregion
    }

    /// <summary>
    /// Text column whose foreground brush is chosen per row: the value in the column style named
    /// mColName is matched against mVals, and the brush at the same index in mCols is used, falling
    /// back to mDefaultBrush.
    /// </summary>
    public class FennolioDataGridColumnBase : DataGridTextBoxColumn
    {
        /// <summary>
        /// Keys to match; each index x pairs with mCols[x].
        /// </summary>
        private int[] mVals;
        private Brush[] mCols;
        /// <summary>
        /// Name of the grid column style whose value picks the brush; null turns colouring off and
        /// leaves the caller's brushes untouched.
        /// </summary>
        private String mColName;
        private Brush mDefaultBrush;

        /// <summary>
        /// Copies references, so the new column shares the same arrays and brushes as other; a null
        /// other leaves every field null, which disables colouring.
        /// </summary>
        public FennolioDataGridColumnBase(FennolioDataGridColumnBase other)
        {
            if (other != null)
            {
                mVals = other.mVals;
                mCols = other.mCols;
                mColName = other.mColName;
                mDefaultBrush = other.mDefaultBrush;
            }
        }

        public FennolioDataGridColumnBase(string colName, int[] vals, Brush[] cols, Brush defaultBrush)
        {
            mVals = vals;
            mCols = cols;
            mColName = colName;
            mDefaultBrush = defaultBrush;
        }

        /// <summary>
        /// Only foreBrush is ever replaced; backBrush is passed by ref but left as given. Example:
        /// with mVals {0,1} and mCols {Green,Red}, a true bool in the named column gives intVal 1,
        /// so foreBrush becomes Red; DBNull or an unmatched value leaves mDefaultBrush.
        /// </summary>
        public void getBrushes(ref Brush foreBrush, ref Brush backBrush, CurrencyManager source, int rowNum)
        {
            if (mColName != null)
            {
                // Set before the lookup so a null, unmatched or failing value still ends on the
                // default brush.
                foreBrush = mDefaultBrush;
                try
                {

                    //Find brush based on our database column foreground property - don't
                    //ask me - I wish I didn't either, but because they're not serialisable
                    //it all kind of happens this way!:

                    Object val;
                    int intVal;

                    // The named style is cast to this base type, so it must be one of these
                    // columns; a missing name or another style type throws and is caught below.
                    val =
                        ((FennolioDataGridColumnBase)this.
                            DataGridTableStyle.GridColumnStyles[mColName]).
                            GetColumnValueAtRow(source, rowNum);

                    if (!Convert.IsDBNull(val))
                    {
                        // Booleans map to 1 or 0 so they match the same int keys; any value that
                        // is not a bool or a boxed int throws on the unboxing cast.
                        if (val is bool)
                            intVal = (bool)val ? 1 : 0;
                        else
                            intVal = (int)val;

                        // Linear scan over the array's bounds; if mVals holds duplicates, the
                        // first match wins.
                        for (int x = mVals.GetLowerBound(0); x <= mVals.GetUpperBound(0); x++)
                        {
                            if (mVals[x] == intVal)
                            {
                                foreBrush = mCols[x];
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // A failure is only traced, so painting goes on with whatever brush was set by
                    // then.
                    Trace.WriteLine("Exception abc");
                }
            }
        }

        //Like the normal char based text box columsn, this column draws itself from
        //a match on text:
        protected override void Paint(
            Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // Brushes are resolved before drawing so the per-row foreground overrides the one the
            // grid passed in.
            getBrushes(ref foreBrush, ref backBrush, source, rowNum);

            String str;

            try
            {
                // Any exception while reading or converting the value falls back to empty text.
                str = this.GetColumnValueAtRow(source, rowNum).ToString();
            }
            catch
            {
                str = "";
                Trace.WriteLine("Exception aGF");
            }

            //Simply draw the text... with the appropriate brushes
            //(in an appropriate rectangle - leaving some padding around):

            Rectangle r = bounds;
            // The whole cell is filled with backBrush first, clearing what was drawn there before.
            g.FillRectangle(backBrush, r);

            // Offset and shrink the rectangle...
            r.Offset(0, 2);
            // The text moves down 2 pixels and loses 2 pixels of height, so its bottom edge stays
            // on the cell's: bounds at Y 10 with height 20 give text at Y 12 with height 18.
            r.Height -= 2;
            // DrawString wraps and clips inside r, using the owning grid's font.
            g.DrawString(str, this.DataGridTableStyle.DataGrid.Font, foreBrush, r);
            // Note the rectangle decides our text boundaries.
        }
    }
    
    /// <summary>
    /// Same colouring and painting as the base column, but Edit does nothing, so no edit control
    /// ever appears.
    /// </summary>
    public class FennolioDataGridColumnBaseRO : FennolioDataGridColumnBase
    {
        #region constructors

        public FennolioDataGridColumnBaseRO(FennolioDataGridColumnBase other) : base(other) { }
        public FennolioDataGridColumnBaseRO(string colName, int[] vals, Brush[] cols, Brush defaultBrush)
            : base(colName, vals, cols, defaultBrush) { }

        #endregion

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        { //do not show edit combo box
        }
    }

    /// <summary>
    /// Date column that paints the value as a short date and edits it with a DateTimePicker hosted
    /// on the grid; the edit is committed when the picker's drop-down closes.
    /// </summary>
    public class FennolioDataGridTimePickerColumn : FennolioDataGridColumnBase
    {
        private DateTimePicker myDateTimePicker;
        /// <summary>
        /// True between Edit and Commit or Abort; Commit writes nothing while it is false.
        /// </summary>
        private bool isEditing;
        /// <summary>
        /// Source and row saved by Edit so the CloseUp handler, whose arguments carry neither, can
        /// commit the right cell.
        /// </summary>
        private CurrencyManager mDataSource;
        private int mRowNum;

        /// <summary>
        /// This is the only constructor, so colour settings come from an existing base column; the
        /// picker stays hidden until Edit shows it.
        /// </summary>
        public FennolioDataGridTimePickerColumn(FennolioDataGridColumnBase other) : base(other)
        {
            myDateTimePicker = new DateTimePicker();
            myDateTimePicker.Visible = false;
        }


        /// <summary>
        /// Hides the picker and unhooks CloseUp without writing anything; Commit also calls this
        /// when writing fails.
        /// </summary>
        protected override void Abort(int rowNum)
        {
            isEditing = false;
            myDateTimePicker.Bounds = Rectangle.Empty;
            myDateTimePicker.Visible = false;

            // Removing a newly created delegate works because delegates for the same method on the
            // same instance compare equal.
            myDateTimePicker.CloseUp -= new EventHandler(TimePickerValueChanged);
            Invalidate();
        }

        /// <summary>
        /// The picker is collapsed and CloseUp unhooked before the isEditing check, so even a call
        /// with no edit in progress detaches it.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            myDateTimePicker.Bounds = Rectangle.Empty;
            myDateTimePicker.CloseUp -= new EventHandler(TimePickerValueChanged);

            if (!isEditing)
                return true;

            this.isEditing = false;

            try
            {
                // The picker's Value is written to the given row; if that throws, Abort tidies up
                // and false is returned.
                DateTime val = myDateTimePicker.Value;
                //Set back to SPMS:
                SetColumnValueAtRow(dataSource, rowNum, val);
            }
            catch (Exception)
            {
                Trace.WriteLine("Exception 287364");

                Abort(rowNum);
                return false;
            }

            // EndUpdate pairs with the BeginUpdate in Edit and resumes painting for the column
            // before it is redrawn.
            EndUpdate();
            Invalidate();

            return true;
        }

        protected override void Edit(
        CurrencyManager source, int rowNum, Rectangle bounds,
            bool readOnly, string instantText, bool cellIsVisible)
        {
            // Painting is suspended until Commit calls EndUpdate; isEditing is set here so a later
            // Commit will write back.
            BeginUpdate();
            isEditing = true;
            mDataSource = source;  //Attach our picker's "on change"
            mRowNum = rowNum;      //event with the table & row position...

            DateTime intVal;

            try
            {
                // A DBNull or non-date value fails the cast, and the picker starts at the current
                // time instead.
                intVal = (DateTime)GetColumnValueAtRow(source, rowNum);
            }
            catch
            {
                Trace.WriteLine("Exception IEUGFVHY");

                intVal = DateTime.Now;
            }
            #region if visible

            if (cellIsVisible)
            {
                // Inset by 2 pixels on every side: a cell at (40,10) sized 100x20 gives a picker
                // at (42,12) sized 96x16.
                myDateTimePicker.Bounds = new Rectangle(
                    bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);

                myDateTimePicker.Format = DateTimePickerFormat.Short;

                myDateTimePicker.Value = intVal;
                myDateTimePicker.Visible = true;

                // CloseUp triggers the commit, so a date picked from the calendar is saved as soon
                // as the drop-down closes.
                myDateTimePicker.CloseUp += new EventHandler(TimePickerValueChanged);
            }
            else
            {
                // Off-screen cells still load the value into the hidden picker, so a later Commit
                // writes that value.
                myDateTimePicker.Value = intVal;
                myDateTimePicker.Visible = false;
            }
            #endregion

            // The cell area is only redrawn when the picker was actually shown.
            if (myDateTimePicker.Visible)
                DataGridTableStyle.DataGrid.Invalidate(bounds);
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            // Width is fixed at 100; the extra 4 pixels of height match the 2-pixel inset Edit
            // leaves above and below the picker.
            return new Size(100, myDateTimePicker.PreferredHeight + 4);
        }

        protected override int GetMinimumHeight()
        {
            return myDateTimePicker.PreferredHeight + 4;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            return myDateTimePicker.PreferredHeight + 4;
        }

        protected override void Paint(
            Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(
            Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, bool alignToRight)
        {
            // The shorter Paint overloads funnel into the full one with a red background and blue
            // text, which getBrushes may then override.
            Paint(g, bounds, source, rowNum,
                Brushes.Red, Brushes.Blue, alignToRight);
        }

        protected override void Paint(
                    Graphics g, Rectangle bounds, CurrencyManager source,
                    int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // Starts empty so a DBNull value or a failed cast draws nothing.
            String str = "";

            getBrushes(ref foreBrush, ref backBrush, source, rowNum);

            try
            {
                Object val = GetColumnValueAtRow(source, rowNum);
                if (!Convert.IsDBNull(val))
                {
                    // Format "d" is the current culture's short date pattern, matching the
                    // picker's Short format.
                    str = ((DateTime)val).ToString("d");
                }
            }
            catch
            {
                Trace.WriteLine("Exception WEQF");
            }

            //Simply draw the text... with the appropriate brushes
            //(in an appropriate rectangle - leaving some padding around):

            Rectangle r = bounds;
            g.FillRectangle(backBrush, r);

            // Offset and shrink the rectangle...
            r.Offset(0, 2);
            r.Height -= 2;
            g.DrawString(str, DataGridTableStyle.DataGrid.Font, foreBrush, r);
            // Note the rectangle decides our text boundaries.
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            // Moves the picker into the new grid's Controls so it can sit over the cells; it is
            // removed from any earlier parent first, and a null grid only removes it.
            base.SetDataGridInColumn(value);
            if (myDateTimePicker.Parent != null)
            {
                myDateTimePicker.Parent.Controls.Remove(myDateTimePicker);
            }
            if (value != null)
            {
                value.Controls.Add(myDateTimePicker);
            }
        }

        private void InitializeComponent()
        {
        }

        private void TimePickerValueChanged(object sender, EventArgs e)
        {
            // Once the edit has ended, Commit writes nothing, so a repeated CloseUp has no further
            // effect on the row.
            Commit(mDataSource, mRowNum);
        }
    }
    
    /// <summary>
    /// Integer lookup column: cells store a key, paint its display text through the combo's
    /// findVal, and edit through that combo, writing back findKey of the chosen text.
    /// </summary>
    public class FennolioDataGridComboBoxColumn : FennolioDataGridColumnBase
    {
        // - NOTE: This class is actually now somewhat misnamed. It was originally implemented
        //         for a lookup drop-down, but could be adapted for anything I'm sure...

        //These variables are set in the constructor:
        #region declarations
        private FennolioDataHashedCombo myCombo;
        /// <summary>
        /// Also guards Edit: while it is true, further Edit calls only refresh the saved source and
        /// row.
        /// </summary>
        private bool isEditing;

        //Needed in delegate event handler:
        private CurrencyManager mDataSource;
        private int mRowNum;
        #endregion

        //Basic constructor:
        //  - eg, new FennolioDataGridComboBoxColumn (cols[1], "Place_s", "PlaceID", "PLAName", "");
        public FennolioDataGridComboBoxColumn(FennolioDataGridColumnBase other, string luTable, string luIDField, string luDisplayField, string pSQLWhere)
            : base(other)
        {
            // The trace records which lookup table and fields this column was built with.
            Trace.WriteLine("Table(" + luTable + ")  Col(" + luIDField + ")    Disp(" + luDisplayField + ")");
            // - n.b., allow sqlWHERE clause for things (eg, user login) where only certain values are allowed:
            myCombo = new FennolioDataHashedCombo(luTable, luIDField, luDisplayField, pSQLWhere);
            myCombo.Visible = false;
        }

        public FennolioDataGridComboBoxColumn(FennolioDataGridColumnBase other, string luTable, string luIDField, string luDisplayField, string pSQLWhere, bool mayEdit)
            : base(other)
        {
            Trace.WriteLine("Table(" + luTable + ")  Col(" + luIDField + ")    Disp(" + luDisplayField + ")");
            // - n.b., allow sqlWHERE clause for things (eg, user login) where only certain values are allowed:
            myCombo = new FennolioDataHashedCombo(luTable, luIDField, luDisplayField, pSQLWhere, mayEdit);
            myCombo.Visible = false;
        }
        
        //Alternative constructor using a list of combo box items instead
        //of populating from a database...:
        public FennolioDataGridComboBoxColumn(FennolioDataGridColumnBase other, List<JalvaVel.SdlCache.ComboStruct> pComboboxItems, bool mayEdit) : base(other)
        {
            // Items come from the given list rather than from a table query.
            myCombo = new FennolioDataHashedCombo(pComboboxItems, mayEdit);
            myCombo.Visible = false;
        }

        /// <summary>
        /// Hides the combo and detaches both commit handlers without writing; Commit also calls
        /// this when writing fails.
        /// </summary>
        protected override void Abort(int rowNum)           //Required by base override!...
        {
            isEditing = false;
            myCombo.Visible = false;

            myCombo.SelectedIndexChanged -= new EventHandler(ComboBoxValueChanged);
            myCombo.LostFocus -= new EventHandler(comboLeave);
            Invalidate();
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            // With no edit active, nothing is detached here, because Edit attaches the handlers
            // only after setting isEditing.
            if (!isEditing)
                return true;

            // - change back to invisible (also this is used to indicate we're not busy...)
            myCombo.Bounds = Rectangle.Empty;
            // Handlers are detached and isEditing cleared before the combo is hidden, so focus
            // moving away as it hides does not start a second commit.
            myCombo.SelectedIndexChanged -= new EventHandler(ComboBoxValueChanged);
            myCombo.LostFocus -= new EventHandler(comboLeave);

            this.isEditing = false;
            myCombo.Visible = false;

            try
            {
                // The displayed text is mapped back to its key; whatever findKey returns is
                // written, and if it or the write throws, the edit is aborted.
                int val = myCombo.findKey(myCombo.Text);

                //Set back to SPMS:
                SetColumnValueAtRow(dataSource, rowNum, val);

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception aG=FWQWQE" + ex.Message);

                Abort(rowNum);
                return false;
            }

            // EndUpdate pairs with the BeginUpdate in Edit.
            EndUpdate();
            Invalidate();

            return true;
        }

        protected override void Edit(
            CurrencyManager source, int rowNum, Rectangle bounds,
            bool readOnly, string instantText, bool cellIsVisible)
        {
            // BeginUpdate and the saved source and row run on every call, even while an edit is
            // already active.
            BeginUpdate();
            mDataSource = source;  //Attach our combobox's "on change"
            mRowNum = rowNum;      //event with the table & row position...

            #region PA Check
            // Repeat Edit calls during an active edit skip reloading, so the user's current choice
            // in the combo is kept.
            if (!isEditing)
            {
                isEditing = true;

                int intVal;
                String strVal;

                try
                {
                    // A DBNull or non-int value fails the cast, and the combo opens with no
                    // selection (key -1, empty text).
                    intVal = (int)GetColumnValueAtRow(source, rowNum);

                    //Set the entry text:
                    strVal = myCombo.findVal(intVal);
                }
                catch
                {
                    Trace.WriteLine("Exception w136g5");

                    intVal = -1;
                    strVal = "";
                }

                //If we can see it, show our combo:
                if (cellIsVisible)
                {
                    myCombo.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);

                    // Selection is set before the handlers are attached so this change does not
                    // fire SelectedIndexChanged into Commit; FindStringExact returns -1 for text
                    // not in the list, which clears the selection.
                    myCombo.SelectedIndex = myCombo.FindStringExact(strVal);
                    myCombo.Visible = true;
                    // Focus is needed so that leaving the combo raises LostFocus and commits the
                    // edit.
                    myCombo.Focus();

                    // Either choosing an item or moving focus away commits the edit.
                    myCombo.SelectedIndexChanged += new EventHandler(ComboBoxValueChanged);
                    myCombo.LostFocus += new EventHandler(comboLeave);
                }
                else
                {
                    //Just persist the value:
                    myCombo.Text = strVal;
                    myCombo.Visible = false;
                }

                if (myCombo.Visible)
                    DataGridTableStyle.DataGrid.Invalidate(bounds);
            }
            #endregion
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            // Width is fixed at 100; the extra 4 pixels of height match the 2-pixel inset around
            // the combo.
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

        protected override void Paint(
            Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        { Paint(g, bounds, source, rowNum, false); }

        protected override void Paint(
            Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, bool alignToRight)
        {
            // Defaults are a red background and blue text, which getBrushes may replace.
            Paint(g, bounds, source, rowNum,
                Brushes.Red, Brushes.Blue, alignToRight);
        }

        protected override void Paint(
                    Graphics g, Rectangle bounds, CurrencyManager source,
                    int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            getBrushes(ref foreBrush, ref backBrush, source, rowNum);
            
            String str;
            try
            {
                Object val = GetColumnValueAtRow(source, rowNum);
                if (!Convert.IsDBNull(val))
                {
                    // The stored key is shown as its display text; DBNull, or any failure while
                    // reading or looking up, shows "(null)".
                    str = myCombo.findVal((int)val);
                }
                else
                    str = "(null)";
            }
            catch
            {
                Trace.WriteLine("Exception 4t6362");

                str = "(null)";
            }
            //Simply draw the text... with the appropriate brushes
            //(in an appropriate rectangle - leaving some padding around):

            Rectangle r = bounds;
            // The cell is filled and the text drawn 2 pixels lower with its height trimmed to
            // match, as in the base column.
            g.FillRectangle(backBrush, r);

            // Offset and shrink the rectangle...
            r.Offset(0, 2);
            r.Height -= 2;
            g.DrawString(str, DataGridTableStyle.DataGrid.Font, foreBrush, r);
            // Note the rectangle decides our text boundaries.
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            // Moves the combo into the new grid's Controls so it can sit over the cells; it is
            // removed from any earlier parent first, and a null grid only removes it.
            base.SetDataGridInColumn(value);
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
            // Fires when an item is picked; the LostFocus that may follow finds isEditing false
            // and writes nothing.
            Commit(mDataSource, mRowNum);
        }

        private void comboLeave(object sender, EventArgs e)
        {
            // Leaving the combo without changing the selection still commits, writing the key of
            // its current text.
            Commit(mDataSource, mRowNum);
        }
    }
}
