using System;
using System.Windows.Forms;

namespace WelroVex
{
    /// <summary>
    /// A DataGridView column whose cells hold a time of day and are edited with TimeEditingControl.
    /// </summary>
    public class FennolioDatGridTimePicker : DataGridViewColumn
    {
        public FennolioDatGridTimePicker() : base(new TimeCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                if (value != null && !value.GetType().IsAssignableFrom(typeof(TimeCell)))
                    throw new InvalidCastException("Must be a TimeCell");
                base.CellTemplate = value;
            }
        }

        /// <summary>A cell shown as short time text and edited with TimeEditingControl.</summary>
        public class TimeCell : DataGridViewTextBoxCell
        {
            public TimeCell()
            {
                Style.Format = "t";
            }

            public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                TimeEditingControl lCtl = DataGridView.EditingControl as TimeEditingControl;
                lCtl.Value = (Value == null || Value == DBNull.Value) ? (DateTime)DefaultNewRowValue : Convert.ToDateTime(Value);
            }

            public override Type EditType
            {
                get { return typeof(TimeEditingControl); }
            }

            public override Type ValueType
            {
                get { return typeof(DateTime); }
            }

            public override object DefaultNewRowValue
            {
                get { return DateTime.Today.AddHours(12); }
            }
        }
    }

    /// <summary>
    /// The date-picker column of the DataGrid forms (effective dates): FennolioDataGridTimePickerColumn,
    /// whose picker shows the short date, without colour rules.
    /// </summary>
    public class FennolioDataGridDatePickerColumn : FennolioDataGridTimePickerColumn
    {
        public FennolioDataGridDatePickerColumn() : base((FennolioDataGridColumnBase)null)
        {
        }
    }
}
