/*
 * A control with a start and an end date picker, either of which can be hidden. Every change in
 * either picker runs CheckDates, which keeps the end later than the start. Callers read the values
 * through StartDate and EndDate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

using JalvaVel;

namespace ZenviDex
{
    public class FennolioStartEndDate : UserControl
    {
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.Label EndDateLabel;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public DateTime StartDate
        {
            get
            {
                return StartDateTimePicker.Value;
            }
        }
        public DateTime EndDate
        {
            get
            {
                return EndDateTimePicker.Value;
            }
        }

        public FennolioStartEndDate(bool showStartDate, bool showEndDate)
        {
            InitializeComponent();
            // Without an active database the pickers keep their designer values and both stay
            // visible.
            if (!SdlDB.Active) return;

            // The range defaults to today through tomorrow, so it already satisfies CheckDates.
            StartDateTimePicker.Value = DateTime.Today;
            EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
            
            // With the start hidden, the end controls move into the start's place and the control
            // shrinks to one row.
            if (!showStartDate)
            {
                this.Height = 30;
                StartDateLabel.Visible = false;
                StartDateTimePicker.Visible = false;
                EndDateLabel.Top = StartDateLabel.Top;
                EndDateTimePicker.Top = StartDateTimePicker.Top;
            }

            if (!showEndDate)
            {
                this.Height = 30;
                EndDateLabel.Visible = false;
                EndDateTimePicker.Visible = false;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioStartEndDate));
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Checked = false;
            resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // StartDateLabel
            // 
            resources.ApplyResources(this.StartDateLabel, "StartDateLabel");
            this.StartDateLabel.Name = "StartDateLabel";
            // 
            // EndDateLabel
            // 
            resources.ApplyResources(this.EndDateLabel, "EndDateLabel");
            this.EndDateLabel.Name = "EndDateLabel";
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Checked = false;
            resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // FennolioStartEndDate
            // 
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.StartDateTimePicker);
            this.Name = "FennolioStartEndDate";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            CheckDates();
        }

        /// <summary>
        /// When the end is not after the start, the end is reset to one day after the start,
        /// whichever picker changed. For example, if the start is day 5 and the user sets the end
        /// to day 3, the end becomes day 6. Setting Value raises ValueChanged, which calls this
        /// method again; by then the dates are in order, so the call chain ends.
        /// </summary>
        public void CheckDates()
        {
            if (StartDateTimePicker.Value >= EndDateTimePicker.Value)
            {
                EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
            }
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
            {
                StartDateTimePicker.Value = EndDateTimePicker.Value.AddDays(-1);
            }
        }

        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            CheckDates();
        }
    }
}
