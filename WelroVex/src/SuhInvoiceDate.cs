/*
 * Shows a small dialog that lets the user pick an invoice date and, when a close date is passed
 * in, accepts only days after it. Both constructors set the result date to a "no date" marker,
 * build the controls, then wire up the OK and Cancel handlers. OK checks the picked day and, if it
 * passes, stores it and closes with Result set to OK. Cancel resets the marker and closes with
 * Result set to Cancel. Callers read Result and NewDate after the form closes.
 */
using System;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;

namespace WelroVex
{
    public class SuhInvoiceDate : FormTemplate
    {
        /// <summary>
        /// Holds the accepted day at midnight, or the earliest SQL Server datetime value when no
        /// day was accepted.
        /// </summary>
        private DateTime mNewDate;
        /// <summary>
        /// Last closed date; DateTime.MinValue turns the check in validateInvoiceDate off.
        /// </summary>
        private DateTime mSelectedDate;
        /// <summary>
        /// Stays at its default, DialogResult.None, if the form closes without either handler
        /// running.
        /// </summary>
        public DialogResult Result;

        public DateTime NewDate
        {
            get
            {
                return mNewDate;
            }
        }

        private System.Windows.Forms.DateTimePicker dateTimePicker;
        private System.Windows.Forms.Label label1;

		private System.ComponentModel.Container components = null;

        private FennolioOkCancel fennolioOkCancel1;

        public SuhInvoiceDate()
		{
			mNewDate = SqlDateTime.MinValue.Value;
			InitializeComponent();
            // Passing DateTime.MinValue means there is no close date, so any day is accepted.
            initialise(DateTime.MinValue);
        }

        public SuhInvoiceDate(DateTime pSelectedDate)
        {
            mNewDate = SqlDateTime.MinValue.Value;
            InitializeComponent();
            initialise(pSelectedDate);
        }

        private void initialise(DateTime pSelectedDate)
        {
            // The OK and Cancel handlers are hooked up after InitializeComponent, because
            // fennolioOkCancel1 is only created there.
            fennolioOkCancel1.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(fennolioOkCancel1_mOKFunc);
            fennolioOkCancel1.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(fennolioOkCancel1_mCancelFunc);
            fennolioOkCancel1.Changed = false;
            mSelectedDate = pSelectedDate;
            // With these set, Enter and Escape press the OK and Cancel buttons.
            AcceptButton = fennolioOkCancel1.OKButton;
            CancelButton = fennolioOkCancel1.CancelButton;
        }

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceDate));
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.fennolioOkCancel1 = new WelroVex.FennolioOkCancel();
            this.SuspendLayout();
            // 
            // dateTimePicker
            // 
            resources.ApplyResources(this.dateTimePicker, "dateTimePicker");
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker.Name = "dateTimePicker";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // fennolioOkCancel1
            // 
            this.fennolioOkCancel1.Changed = false;
            resources.ApplyResources(this.fennolioOkCancel1, "fennolioOkCancel1");
            this.fennolioOkCancel1.Name = "fennolioOkCancel1";
            // 
            // SuhInvoiceDate
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.fennolioOkCancel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dateTimePicker);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SuhInvoiceDate";
            this.ResumeLayout(false);

        }

        #endregion


        private void fennolioOkCancel1_mOKFunc()
        {
            // If the check fails, the form stays open so the user can pick again.
            if (validateInvoiceDate())
            {
                mNewDate = dateTimePicker.Value.Date;
                Result = DialogResult.OK;
                this.Close();
            }
        }

        private void fennolioOkCancel1_mCancelFunc()
        {
            mNewDate = SqlDateTime.MinValue.Value;
            Result = DialogResult.Cancel;
            this.Close();
        }



        private bool validateInvoiceDate()
        {
            if (mSelectedDate != DateTime.MinValue)
            {
                // The comparison uses the day only, so the close date itself is rejected. For
                // example, with a close on 31/03 00:00, a pick of 31/03 14:00 is also rejected.
                if (dateTimePicker.Value.Date <= mSelectedDate.Date)
                {
                    MessageBox.Show(this, "The date you selected falls in a period that has already been closed in your accounting system.\n\n" +
                                "Please select a date that falls after the last \"Close\" date.\n\n" +
                                "Please refer to the Accounting Close & Post screen where you will find your last closing period.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Resets the picker to the current date, so the rejected day is no longer
                    // shown.
                    dateTimePicker.Value = DateTime.Now;
                    return false;
                }
            }
            return true;
        }
    }
}
