/*
 * A fixed-size dialog asks for an order number and a receiving user. The constructor builds the
 * controls, adds character and length checks to the order-number box, then fills the user
 * drop-down, preselecting the current user when that user is listed. InitializeComponent wires
 * Copy and Cancel to click handlers, and Cancel just closes the form. OrderNumber and
 * ReceivingUserID are public properties for the caller.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex
{
    public partial class GetOrderNumber : FormTemplate
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox OrderNoTextBox;
        private System.Windows.Forms.Label OrderNumberLabel;
        private System.Windows.Forms.Button CopyButton;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Label ReceivingUserLabel;
        private System.Windows.Forms.ComboBox ReceivingUserComboBox;

        public string OrderNumber { get; set; }
        public int ReceivingUserID { get; set; }

        public GetOrderNumber()
        {
            // This must run first, because the validation setup and loadUsers both use controls
            // that are created here.
            InitializeComponent();
            // Input is limited to the stored OrderNumber column length and the listed characters.
            FennolioValidateText.initialise(OrderNoTextBox, SdlCache.UIColumnLength("SdlGoodsReceivedHeader", "OrderNumber"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            loadUsers();
        }

        private void loadUsers()
        {
            SdlCache.EmployeeInfo empinfo;

            // The loop replaces this with a new instance for each user, so every combo item is its
            // own object.
            empinfo = default(SdlCache.EmployeeInfo);
            // Clearing first means a repeat call replaces the list instead of appending to it, and
            // BeginUpdate holds off repainting until EndUpdate.
            ReceivingUserComboBox.BeginUpdate();
            ReceivingUserComboBox.Items.Clear();
            // Only active users allowed to execute right 903 are offered as the receiving
            // employee.
            foreach (BelraBex.SdlUser user in SdlCache.Users.Where(U => U.IsActive && SdlCache.UserMayExecute(U, 903)))
            {
                empinfo = new SdlCache.EmployeeInfo()
                {
                    mName = SdlCache.GetUserFirstLastName(user.UserID),
                    mUserID = user.UserID
                };
                ReceivingUserComboBox.Items.Add(empinfo);
            }
            ReceivingUserComboBox.EndUpdate();
            // Sorted is set only after the items are in, so the list is sorted once after
            // EndUpdate rather than per added item.
            ReceivingUserComboBox.Sorted = true;
            // With a DropDownList style, setting Text selects the matching item by display text;
            // if the current user is not among the allowed active users, no item is selected.
            ReceivingUserComboBox.Text = SdlCache.GetUserFirstLastName(SdlCache.ActiveUserID);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when something has assigned it, and the base call then
            // releases the form's own controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab order starts at the order-number box (1), then Copy (3), Cancel (4) and the user
        /// drop-down (6).
        /// </summary>
        private void InitializeComponent()
        {
            this.OrderNoTextBox = new System.Windows.Forms.TextBox();
            this.OrderNumberLabel = new System.Windows.Forms.Label();
            this.CopyButton = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ReceivingUserLabel = new System.Windows.Forms.Label();
            this.ReceivingUserComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // OrderNoTextBox
            // 
            this.OrderNoTextBox.Location = new System.Drawing.Point(94, 15);
            this.OrderNoTextBox.Name = "OrderNoTextBox";
            this.OrderNoTextBox.Size = new System.Drawing.Size(127, 20);
            this.OrderNoTextBox.TabIndex = 1;
            // 
            // OrderNumberLabel
            // 
            this.OrderNumberLabel.AutoSize = true;
            this.OrderNumberLabel.Location = new System.Drawing.Point(9, 18);
            this.OrderNumberLabel.Name = "OrderNumberLabel";
            this.OrderNumberLabel.Size = new System.Drawing.Size(79, 13);
            this.OrderNumberLabel.TabIndex = 2;
            this.OrderNumberLabel.Text = "Order Number :";
            // 
            // CopyButton
            // 
            this.CopyButton.Location = new System.Drawing.Point(12, 71);
            this.CopyButton.Name = "CopyButton";
            this.CopyButton.Size = new System.Drawing.Size(80, 25);
            this.CopyButton.TabIndex = 3;
            this.CopyButton.Text = "Copy";
            this.CopyButton.UseVisualStyleBackColor = true;
            this.CopyButton.Click += new System.EventHandler(this.CopyButton_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(141, 71);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(80, 25);
            this.ButtonCancel.TabIndex = 4;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ReceivingUserLabel
            // 
            this.ReceivingUserLabel.AutoSize = true;
            this.ReceivingUserLabel.Location = new System.Drawing.Point(2, 44);
            this.ReceivingUserLabel.Name = "ReceivingUserLabel";
            this.ReceivingUserLabel.Size = new System.Drawing.Size(86, 13);
            this.ReceivingUserLabel.TabIndex = 5;
            this.ReceivingUserLabel.Text = "Receiving User :";
            // 
            // ReceivingUserComboBox
            // 
            this.ReceivingUserComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReceivingUserComboBox.FormattingEnabled = true;
            this.ReceivingUserComboBox.Location = new System.Drawing.Point(94, 41);
            this.ReceivingUserComboBox.Name = "ReceivingUserComboBox";
            this.ReceivingUserComboBox.Size = new System.Drawing.Size(127, 21);
            this.ReceivingUserComboBox.TabIndex = 6;
            // 
            // GetOrderNumber
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(242, 114);
            this.Controls.Add(this.ReceivingUserComboBox);
            this.Controls.Add(this.ReceivingUserLabel);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.CopyButton);
            this.Controls.Add(this.OrderNumberLabel);
            this.Controls.Add(this.OrderNoTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetOrderNumber";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Order Number";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
