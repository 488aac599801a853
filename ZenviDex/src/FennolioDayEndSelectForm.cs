/*
 * Dialog that collects the day-end date and time, an accommodation cut-off (the chosen day or the
 * day before) and whether to close stock. The caller reads DayEndDate, DoDayEnd, DoClosingStock
 * and IncludeAccom after the form closes. DoDayEnd becomes true only after the Continue checks
 * pass in order: the time is not in the future, it is later than the last recorded day end, no
 * open tables exist up to that time, the stock choice is confirmed, and the final warning is
 * accepted. Changing the picker or the checkbox refreshes the radio labels and re-runs the
 * back-dating stock check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlTypes;
using JalvaVel;
using DorraVan;

/*
description:
   Gets the date/time of the day end and performs the logic to set the posting
   dates of unposted receipts/new data.
*/

namespace ZenviDex {
   /// <summary>
   /// Summary description for FennolioDayEndSelectForm.
   /// </summary>
   public class FennolioDayEndSelectForm : FormTemplate {
      /// <summary>
      /// Results for the caller: set only inside GenerateButton_Click, and both stay false if the
      /// dialog is cancelled.
      /// </summary>
      private bool mDoDayEnd = false;
      private bool mDoClosingStock = false;
      /// <summary>
      /// Once set, this stops the back-dating stock prompt from appearing again until a later check
      /// with the box unchecked or today's date resets it.
      /// </summary>
      private bool mAllowStockClose = false;
      private DateTimePicker DayEndDateTimePicker;
      private Label label2;
      private Label label1;
      private Button CloseButton;
      private Button GenerateButton;
      private RadioButton radioButtonInclude;
      private RadioButton radioButtonExclude;
      private CheckBox checkBoxCloseStock;
      private IContainer components;

      public DateTime DayEndDate {
         get { return DayEndDateTimePicker.Value; }
      }// DayEndDate

      public bool DoDayEnd {
         get { return mDoDayEnd; }
      } // DoDayEnd

      public bool DoClosingStock {
         get { return mDoClosingStock; }
      } // DoClosingStock

      public bool IncludeAccom {
         get { return radioButtonInclude.Checked; }
      } // IncludeAccom

      public FennolioDayEndSelectForm() {
         InitializeComponent();

         DayEndDateTimePicker.Value = DateTime.Now;

         // Closing stock can be chosen only when this permission check passes. Otherwise the
         // Continue path skips the stock prompt and DoClosingStock stays false.
         checkBoxCloseStock.Enabled = JalvaVel.SdlDB.DBServer.MayExecuteApp(2048);

         doText();
      }

      private void CloseButton_Click(object sender, System.EventArgs e) {
         Close();
      }

      private void DayEndDateTimePicker_ValueChanged(object sender, System.EventArgs e) {
         doText();
         checkStockClose();
      }

      private DateTime getLastDayEndDate() {
         // Falls back to the smallest SQL date when SdSalesRecon has no rows, so any past time
         // then passes the "later than last day end" check.
         DateTime dtLastDayEnd = SqlDateTime.MinValue.Value;
         try {
            // Sorted by descending SalesReconID, so row 0 is the most recent reconciliation.
            string sSql = "SELECT SalesReconDate FROM SdSalesRecon ORDER BY SalesReconID DESC";
            System.Data.DataTable dtDayEnd = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sSql));
            if (dtDayEnd.Rows.Count > 0) {
               dtLastDayEnd = SdlDB.SQLGetDateTime(dtDayEnd.Rows[0].ItemArray[0]);
            }
         } catch (Exception e) {
            throw new Exception("Could not load Month End Date", e);
         }
         return dtLastDayEnd;
      }

      /// <summary>
      /// Both labels use the same wording and differ only in the date. For example, a picker set to
      /// 15 March gives "up to 15 March" and "up to 14 March".
      /// </summary>
      private void doText() {
         radioButtonInclude.Text = "Include accommodation up to " + DayEndDateTimePicker.Value.ToString("dd MMMM");
         radioButtonExclude.Text = "Include accommodation up to " + DayEndDateTimePicker.Value.AddDays(-1).ToString("dd MMMM");
      }

      private void GenerateButton_Click(object sender, System.EventArgs e) {
         DateTime dtCheck = getLastDayEndDate();

         // A positive tick difference means the picker is later than the current time.
         if ((DayEndDateTimePicker.Value.Ticks - System.DateTime.Now.Ticks) > 0) {
            MessageBox.Show(this, "Day-ends cannot be process for future dates and/or times. \nSelected date and/or time is in the future. \nPlease select the correct date and/or time and try again.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
         }
         if (DayEndDateTimePicker.Value <= dtCheck) {
            MessageBox.Show(this, "Please select a date greater than (" + dtCheck.ToString("dd MMMM yyyy HH:mm:ss") + ").", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            // Resetting the picker raises ValueChanged, which refreshes the labels and re-runs the
            // stock check.
            DayEndDateTimePicker.Value = DateTime.Now;
            return;
         }

         // Blocks the day end while any SdPosTabs row is still unclosed and was created at or
         // before the chosen time.
         if (JalvaVel.SdlDB.DBServer.CountRows1("SdPosTabs", DayEndDateTimePicker.Value, "WHERE Closed=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND DateCreated <= @Date", "@Date") > 0) {
            MessageBox.Show(this, "Please close all open tables before the day-end can be performed.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
         }

         if (checkBoxCloseStock.Enabled) {
            if (checkBoxCloseStock.Checked == false) {
               LordaliaMessageBox smb = new LordaliaMessageBox("You have selected NOT to close your stock balances. \nIf this is correct then please select continue.", "Closing Stock", string.Empty, "Continue", "Cancel");
               smb.ShowDialog();
               // An empty result (dialog dismissed without a choice) is treated the same as
               // Cancel.
               if (smb.Result == "Cancel" || smb.Result == string.Empty) {
                  return;
               }
            } else {
               mDoClosingStock = true;
            }
         }

         string m_Message = "You have selected all transactions up to " + DayEndDateTimePicker.Value.ToString("dd MMMM yyyy HH:mm:ss") +
                                    "\nand all accommodation up to and including " + (radioButtonExclude.Checked ? DayEndDateTimePicker.Value.AddDays(-1) : DayEndDateTimePicker.Value).ToString("dd MMMM yyyy") +
                                    ".\n\nNOTE: Once selected this cannot be reversed !\n\n Continue ?";
         if (MessageBox.Show(this, m_Message, "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
            mDoDayEnd = true;
            Close();
         } else {
            // Declining the final confirmation clears the stock flag, so a later Cancel does not
            // report closing stock.
            mDoClosingStock = false;
         }
      }

      private void checkBoxCloseStock_CheckedChanged(object sender, EventArgs e) {
         checkStockClose();
      }

      private void checkStockClose() {
         if (checkBoxCloseStock.Checked == true) {
            // The prompt appears only when stock closing is ticked and the chosen date falls
            // before today.
            if (DayEndDateTimePicker.Value.Date < DateTime.Now.Date) {
               if (mAllowStockClose == false) {
                  string m_Message = "You have selected to close stock while back dating a day end,"
                  + "\n this will close all stock for today's date. \n\n Continue ?";
                  if (MessageBox.Show(this, m_Message, "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) {
                     checkBoxCloseStock.Checked = false;
                     mAllowStockClose = false;
                  }
                  mAllowStockClose = true;
               }
            } else {
               mAllowStockClose = false;
            }
         } else {
            mAllowStockClose = false;
         }
      }

      protected override void Dispose(bool disposing) {
         if (disposing) {
            if (components != null) {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// The radio texts set here are placeholders that doText replaces in the constructor. The
      /// include option starts checked, Enter triggers Continue, and the form has no title-bar
      /// control box.
      /// </summary>
      private void InitializeComponent() {
            this.DayEndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.radioButtonInclude = new System.Windows.Forms.RadioButton();
            this.radioButtonExclude = new System.Windows.Forms.RadioButton();
            this.checkBoxCloseStock = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // DayEndDateTimePicker
            // 
            this.DayEndDateTimePicker.Checked = false;
            this.DayEndDateTimePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
            this.DayEndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DayEndDateTimePicker.Location = new System.Drawing.Point(15, 30);
            this.DayEndDateTimePicker.Name = "DayEndDateTimePicker";
            this.DayEndDateTimePicker.Size = new System.Drawing.Size(176, 20);
            this.DayEndDateTimePicker.TabIndex = 0;
            this.DayEndDateTimePicker.ValueChanged += new System.EventHandler(this.DayEndDateTimePicker_ValueChanged);
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(13, 100);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(234, 45);
            this.label2.TabIndex = 7;
            this.label2.Text = "This day-end will include all transactions up to and including the date and time " +
                "selected here";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(176, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "Select Day-End date and time";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(167, 175);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 4;
            this.CloseButton.Text = "Cancel";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(12, 175);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 3;
            this.GenerateButton.Text = "Continue";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // radioButtonInclude
            // 
            this.radioButtonInclude.AutoSize = true;
            this.radioButtonInclude.Checked = true;
            this.radioButtonInclude.Location = new System.Drawing.Point(15, 56);
            this.radioButtonInclude.Name = "radioButtonInclude";
            this.radioButtonInclude.Size = new System.Drawing.Size(219, 17);
            this.radioButtonInclude.TabIndex = 1;
            this.radioButtonInclude.TabStop = true;
            this.radioButtonInclude.Text = "Include accommodation up to dd MMMM";
            this.radioButtonInclude.UseVisualStyleBackColor = true;
            // 
            // radioButtonExclude
            // 
            this.radioButtonExclude.AutoSize = true;
            this.radioButtonExclude.Location = new System.Drawing.Point(15, 80);
            this.radioButtonExclude.Name = "radioButtonExclude";
            this.radioButtonExclude.Size = new System.Drawing.Size(219, 17);
            this.radioButtonExclude.TabIndex = 2;
            this.radioButtonExclude.Text = "Include accommodation up to dd MMMM";
            this.radioButtonExclude.UseVisualStyleBackColor = true;
            // 
            // checkBoxCloseStock
            // 
            this.checkBoxCloseStock.AutoSize = true;
            this.checkBoxCloseStock.Location = new System.Drawing.Point(16, 148);
            this.checkBoxCloseStock.Name = "checkBoxCloseStock";
            this.checkBoxCloseStock.Size = new System.Drawing.Size(83, 17);
            this.checkBoxCloseStock.TabIndex = 22;
            this.checkBoxCloseStock.Text = "Close Stock";
            this.checkBoxCloseStock.UseVisualStyleBackColor = true;
            this.checkBoxCloseStock.CheckedChanged += new System.EventHandler(this.checkBoxCloseStock_CheckedChanged);
            // 
            // FennolioDayEndSelectForm
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(259, 211);
            this.ControlBox = false;
            this.Controls.Add(this.checkBoxCloseStock);
            this.Controls.Add(this.radioButtonExclude);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioButtonInclude);
            this.Controls.Add(this.DayEndDateTimePicker);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.GenerateButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximumSize = new System.Drawing.Size(265, 240);
            this.MinimumSize = new System.Drawing.Size(265, 213);
            this.Name = "FennolioDayEndSelectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Day-End";
            this.ResumeLayout(false);
            this.PerformLayout();

      }
   }
}
