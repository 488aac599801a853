namespace WelroVex
{
    partial class SuhEmployeeGroup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.panelEmployeeGroup = new System.Windows.Forms.Panel();
            this.fennolioUsersComboBoxUsers = new FennolioUsersComboBox();
            this.labelRespEmployee = new System.Windows.Forms.Label();
            this.checkBoxIsActive = new System.Windows.Forms.CheckBox();
            this.listViewEmployees = new System.Windows.Forms.ListView();
            this.EmployeeName = new System.Windows.Forms.ColumnHeader();
            this.DisplayName = new System.Windows.Forms.ColumnHeader();
            this.AuthPMS = new System.Windows.Forms.ColumnHeader();
            this.AuthCMS = new System.Windows.Forms.ColumnHeader();
            this.AuthPOS = new System.Windows.Forms.ColumnHeader();
            this.AuthCSS = new System.Windows.Forms.ColumnHeader();
            this.IsSuperUser = new System.Windows.Forms.ColumnHeader();
            this.textBoxGroupName = new System.Windows.Forms.TextBox();
            this.labelGroupName = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSaveClose = new System.Windows.Forms.Button();
            this.panelEmployeeGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEmployeeGroup
            // 
            this.panelEmployeeGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelEmployeeGroup.Controls.Add(this.fennolioUsersComboBoxUsers);
            this.panelEmployeeGroup.Controls.Add(this.labelRespEmployee);
            this.panelEmployeeGroup.Controls.Add(this.checkBoxIsActive);
            this.panelEmployeeGroup.Controls.Add(this.listViewEmployees);
            this.panelEmployeeGroup.Controls.Add(this.textBoxGroupName);
            this.panelEmployeeGroup.Controls.Add(this.labelGroupName);
            this.panelEmployeeGroup.Location = new System.Drawing.Point(13, 13);
            this.panelEmployeeGroup.Name = "panelEmployeeGroup";
            this.panelEmployeeGroup.Size = new System.Drawing.Size(694, 496);
            this.panelEmployeeGroup.TabIndex = 1;
            // 
            // fennolioUsersComboBoxUsers
            // 
            this.fennolioUsersComboBoxUsers.Location = new System.Drawing.Point(368, 9);
            this.fennolioUsersComboBoxUsers.Name = "fennolioUsersComboBoxUsers";
            this.fennolioUsersComboBoxUsers.NoUserSelectedText = "Every One";
            this.fennolioUsersComboBoxUsers.Size = new System.Drawing.Size(173, 21);
            this.fennolioUsersComboBoxUsers.TabIndex = 15;
            // 
            // labelRespEmployee
            // 
            this.labelRespEmployee.AutoSize = true;
            this.labelRespEmployee.Location = new System.Drawing.Point(245, 13);
            this.labelRespEmployee.Name = "labelRespEmployee";
            this.labelRespEmployee.Size = new System.Drawing.Size(120, 13);
            this.labelRespEmployee.TabIndex = 14;
            this.labelRespEmployee.Text = "Responsible Employee :";
            // 
            // checkBoxIsActive
            // 
            this.checkBoxIsActive.AutoSize = true;
            this.checkBoxIsActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIsActive.ForeColor = System.Drawing.Color.Red;
            this.checkBoxIsActive.Location = new System.Drawing.Point(547, 12);
            this.checkBoxIsActive.Name = "checkBoxIsActive";
            this.checkBoxIsActive.Size = new System.Drawing.Size(76, 17);
            this.checkBoxIsActive.TabIndex = 13;
            this.checkBoxIsActive.Text = "Is Active";
            this.checkBoxIsActive.UseVisualStyleBackColor = true;
            // 
            // listViewEmployees
            // 
            this.listViewEmployees.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
            this.listViewEmployees.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewEmployees.CheckBoxes = true;
            this.listViewEmployees.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.EmployeeName,
            this.DisplayName,
            this.AuthPMS,
            this.AuthCMS,
            this.AuthPOS,
            this.AuthCSS,
            this.IsSuperUser});
            this.listViewEmployees.FullRowSelect = true;
            this.listViewEmployees.GridLines = true;
            this.listViewEmployees.HideSelection = false;
            this.listViewEmployees.Location = new System.Drawing.Point(3, 43);
            this.listViewEmployees.MultiSelect = false;
            this.listViewEmployees.Name = "listViewEmployees";
            this.listViewEmployees.Size = new System.Drawing.Size(688, 450);
            this.listViewEmployees.TabIndex = 2;
            this.listViewEmployees.UseCompatibleStateImageBehavior = false;
            this.listViewEmployees.View = System.Windows.Forms.View.Details;
            // 
            // EmployeeName
            // 
            this.EmployeeName.Text = "Employee";
            this.EmployeeName.Width = 120;
            // 
            // DisplayName
            // 
            this.DisplayName.Text = "Display Name";
            this.DisplayName.Width = 100;
            // 
            // AuthPMS
            // 
            this.AuthPMS.Text = "Accomodation";
            this.AuthPMS.Width = 80;
            // 
            // AuthCMS
            // 
            this.AuthCMS.Text = "Conference Management";
            this.AuthCMS.Width = 98;
            // 
            // AuthPOS
            // 
            this.AuthPOS.Text = "POS";
            this.AuthPOS.Width = 80;
            // 
            // AuthCSS
            // 
            this.AuthCSS.Text = "CSS";
            this.AuthCSS.Width = 80;
            // 
            // IsSuperUser
            // 
            this.IsSuperUser.Text = "Super User";
            this.IsSuperUser.Width = 80;
            // 
            // textBoxGroupName
            // 
            this.textBoxGroupName.Location = new System.Drawing.Point(84, 10);
            this.textBoxGroupName.Name = "textBoxGroupName";
            this.textBoxGroupName.Size = new System.Drawing.Size(155, 20);
            this.textBoxGroupName.TabIndex = 1;
            // 
            // labelGroupName
            // 
            this.labelGroupName.AutoSize = true;
            this.labelGroupName.Location = new System.Drawing.Point(5, 13);
            this.labelGroupName.Name = "labelGroupName";
            this.labelGroupName.Size = new System.Drawing.Size(73, 13);
            this.labelGroupName.TabIndex = 0;
            this.labelGroupName.Text = "Group Name :";
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.Location = new System.Drawing.Point(598, 515);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(86, 25);
            this.buttonClose.TabIndex = 12;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSaveClose
            // 
            this.buttonSaveClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSaveClose.Location = new System.Drawing.Point(506, 515);
            this.buttonSaveClose.Name = "buttonSaveClose";
            this.buttonSaveClose.Size = new System.Drawing.Size(86, 25);
            this.buttonSaveClose.TabIndex = 14;
            this.buttonSaveClose.Text = "Save && Close";
            this.buttonSaveClose.UseVisualStyleBackColor = true;
            this.buttonSaveClose.Click += new System.EventHandler(this.buttonSaveClose_Click);
            // 
            // SuhEmployeeGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(719, 550);
            this.Controls.Add(this.buttonSaveClose);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.panelEmployeeGroup);
            this.MinimumSize = new System.Drawing.Size(663, 517);
            this.Name = "SuhEmployeeGroup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Employee Group";
            this.panelEmployeeGroup.ResumeLayout(false);
            this.panelEmployeeGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelEmployeeGroup;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSaveClose;
        private System.Windows.Forms.TextBox textBoxGroupName;
        private System.Windows.Forms.Label labelGroupName;
        private System.Windows.Forms.ListView listViewEmployees;
        private System.Windows.Forms.ColumnHeader EmployeeName;
        private System.Windows.Forms.ColumnHeader DisplayName;
        private System.Windows.Forms.ColumnHeader AuthPMS;
        private System.Windows.Forms.ColumnHeader AuthCMS;
        private System.Windows.Forms.ColumnHeader AuthPOS;
        private System.Windows.Forms.ColumnHeader AuthCSS;
        private System.Windows.Forms.ColumnHeader IsSuperUser;
        private System.Windows.Forms.CheckBox checkBoxIsActive;
		private System.Windows.Forms.Label labelRespEmployee;
		private FennolioUsersComboBox fennolioUsersComboBoxUsers;
    }
}
