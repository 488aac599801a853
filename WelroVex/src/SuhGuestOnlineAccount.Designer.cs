namespace WelroVex
{
	partial class SuhGuestOnlineAccount
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.selectAllEmailBtn = new System.Windows.Forms.Button();
            this.selectAllSmsBtn = new System.Windows.Forms.Button();
            this.deSelectAllEmailBtn = new System.Windows.Forms.Button();
            this.deSelectAllSmsBtn = new System.Windows.Forms.Button();
            this.pActivateSelectedBtn = new System.Windows.Forms.Button();
            this.hdrResID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrRoom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrGuestName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrCell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSendEmail = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrSendSms = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrLinkActive = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(641, 328);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrResID,
            this.hdrRoom,
            this.hdrGuestName,
            this.hdrEmail,
            this.hdrCell,
            this.hdrSendEmail,
            this.hdrSendSms,
            this.hdrLinkActive});
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridView.Location = new System.Drawing.Point(12, 12);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new System.Drawing.Size(704, 281);
            this.dataGridView.TabIndex = 1;
            // 
            // selectAllEmailBtn
            // 
            this.selectAllEmailBtn.Location = new System.Drawing.Point(12, 299);
            this.selectAllEmailBtn.Name = "selectAllEmailBtn";
            this.selectAllEmailBtn.Size = new System.Drawing.Size(100, 23);
            this.selectAllEmailBtn.TabIndex = 2;
            this.selectAllEmailBtn.Text = "Select All Email";
            this.selectAllEmailBtn.UseVisualStyleBackColor = true;
            this.selectAllEmailBtn.Click += new System.EventHandler(this.selectAllEmailBtn_Click);
            // 
            // selectAllSmsBtn
            // 
            this.selectAllSmsBtn.Location = new System.Drawing.Point(12, 328);
            this.selectAllSmsBtn.Name = "selectAllSmsBtn";
            this.selectAllSmsBtn.Size = new System.Drawing.Size(100, 23);
            this.selectAllSmsBtn.TabIndex = 3;
            this.selectAllSmsBtn.Text = "Select All SMS";
            this.selectAllSmsBtn.UseVisualStyleBackColor = true;
            this.selectAllSmsBtn.Click += new System.EventHandler(this.selectAllSmsBtn_Click);
            // 
            // deSelectAllEmailBtn
            // 
            this.deSelectAllEmailBtn.Location = new System.Drawing.Point(118, 299);
            this.deSelectAllEmailBtn.Name = "deSelectAllEmailBtn";
            this.deSelectAllEmailBtn.Size = new System.Drawing.Size(113, 23);
            this.deSelectAllEmailBtn.TabIndex = 4;
            this.deSelectAllEmailBtn.Text = "De-Select All Email";
            this.deSelectAllEmailBtn.UseVisualStyleBackColor = true;
            this.deSelectAllEmailBtn.Click += new System.EventHandler(this.deSelectAllEmailBtn_Click);
            // 
            // deSelectAllSmsBtn
            // 
            this.deSelectAllSmsBtn.Location = new System.Drawing.Point(118, 328);
            this.deSelectAllSmsBtn.Name = "deSelectAllSmsBtn";
            this.deSelectAllSmsBtn.Size = new System.Drawing.Size(113, 23);
            this.deSelectAllSmsBtn.TabIndex = 5;
            this.deSelectAllSmsBtn.Text = "De-Select All SMS";
            this.deSelectAllSmsBtn.UseVisualStyleBackColor = true;
            this.deSelectAllSmsBtn.Click += new System.EventHandler(this.deSelectAllSmsBtn_Click);
            // 
            // pActivateSelectedBtn
            // 
            this.pActivateSelectedBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pActivateSelectedBtn.Location = new System.Drawing.Point(237, 299);
            this.pActivateSelectedBtn.Name = "pActivateSelectedBtn";
            this.pActivateSelectedBtn.Size = new System.Drawing.Size(75, 52);
            this.pActivateSelectedBtn.TabIndex = 6;
            this.pActivateSelectedBtn.Text = "Activate Selected";
            this.pActivateSelectedBtn.UseVisualStyleBackColor = true;
            this.pActivateSelectedBtn.Click += new System.EventHandler(this.pActivateSelectedBtn_Click);
            // 
            // hdrResID
            // 
            this.hdrResID.HeaderText = "Folio";
            this.hdrResID.Name = "hdrResID";
            this.hdrResID.ReadOnly = true;
            this.hdrResID.Width = 60;
            // 
            // hdrRoom
            // 
            this.hdrRoom.HeaderText = "Room";
            this.hdrRoom.Name = "hdrRoom";
            this.hdrRoom.ReadOnly = true;
            // 
            // hdrGuestName
            // 
            this.hdrGuestName.HeaderText = "Guest Name";
            this.hdrGuestName.Name = "hdrGuestName";
            this.hdrGuestName.ReadOnly = true;
            // 
            // hdrEmail
            // 
            this.hdrEmail.HeaderText = "Email";
            this.hdrEmail.Name = "hdrEmail";
            this.hdrEmail.ReadOnly = true;
            // 
            // hdrCell
            // 
            this.hdrCell.HeaderText = "Cell";
            this.hdrCell.Name = "hdrCell";
            this.hdrCell.ReadOnly = true;
            // 
            // hdrSendEmail
            // 
            this.hdrSendEmail.HeaderText = "Email";
            this.hdrSendEmail.Name = "hdrSendEmail";
            this.hdrSendEmail.Width = 50;
            // 
            // hdrSendSms
            // 
            this.hdrSendSms.HeaderText = "SMS";
            this.hdrSendSms.Name = "hdrSendSms";
            this.hdrSendSms.Width = 50;
            // 
            // hdrLinkActive
            // 
            this.hdrLinkActive.HeaderText = "Link Active";
            this.hdrLinkActive.Name = "hdrLinkActive";
            this.hdrLinkActive.ReadOnly = true;
            // 
            // SuhGuestOnlineAccount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(728, 363);
            this.Controls.Add(this.pActivateSelectedBtn);
            this.Controls.Add(this.deSelectAllSmsBtn);
            this.Controls.Add(this.deSelectAllEmailBtn);
            this.Controls.Add(this.selectAllSmsBtn);
            this.Controls.Add(this.selectAllEmailBtn);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(736, 394);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(736, 394);
            this.Name = "SuhGuestOnlineAccount";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Guest Online Service Activation";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

		#endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.Button selectAllEmailBtn;
        private System.Windows.Forms.Button selectAllSmsBtn;
        private System.Windows.Forms.Button deSelectAllEmailBtn;
        private System.Windows.Forms.Button deSelectAllSmsBtn;
        private System.Windows.Forms.Button pActivateSelectedBtn;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrResID;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrRoom;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrGuestName;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrCell;
        private System.Windows.Forms.DataGridViewCheckBoxColumn hdrSendEmail;
        private System.Windows.Forms.DataGridViewCheckBoxColumn hdrSendSms;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrLinkActive;
	}
}
