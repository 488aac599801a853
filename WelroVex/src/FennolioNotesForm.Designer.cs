namespace WelroVex
{
    partial class FennolioNotesForm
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
            this.buttonAddNote = new System.Windows.Forms.Button();
            this.listViewNotes = new System.Windows.Forms.ListView();
            this.columnHeaderNoteID = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderDescription = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderUserName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderEntity = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderDueDate = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderCreatedByName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label1 = new System.Windows.Forms.Label();
            this.buttonChangeNote = new System.Windows.Forms.Button();
            this.buttonComplete = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.checkBoxCompleted = new System.Windows.Forms.CheckBox();
            this.fennolioUsersComboBoxUsers = new WelroVex.FennolioUsersComboBox();
            this.buttonGroups = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonAddNote
            // 
            this.buttonAddNote.Location = new System.Drawing.Point(12, 234);
            this.buttonAddNote.Name = "buttonAddNote";
            this.buttonAddNote.Size = new System.Drawing.Size(80, 25);
            this.buttonAddNote.TabIndex = 1;
            this.buttonAddNote.Text = "Add Note";
            this.buttonAddNote.UseVisualStyleBackColor = true;
            this.buttonAddNote.Click += new System.EventHandler(this.buttonAddNote_Click);
            // 
            // listViewNotes
            // 
            this.listViewNotes.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
            this.listViewNotes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderNoteID,
            this.columnHeaderDescription,
            this.columnHeaderUserName,
            this.columnHeaderEntity,
            this.columnHeaderDueDate, this.columnHeaderCreatedByName });
            this.listViewNotes.FullRowSelect = true;
            this.listViewNotes.GridLines = true;
            this.listViewNotes.HideSelection = false;
            this.listViewNotes.Location = new System.Drawing.Point(12, 13);
            this.listViewNotes.Name = "listViewNotes";
            this.listViewNotes.Size = new System.Drawing.Size(769, 215);
            this.listViewNotes.TabIndex = 0;
            this.listViewNotes.UseCompatibleStateImageBehavior = false;
            this.listViewNotes.View = System.Windows.Forms.View.Details;
            this.listViewNotes.SelectedIndexChanged += new System.EventHandler(this.listViewNotes_SelectedIndexChanged);
            this.listViewNotes.DoubleClick += new System.EventHandler(this.listViewNotes_DoubleClick);
            // 
            // columnHeaderNoteID
            // 
            this.columnHeaderNoteID.Text = "Note No";
            this.columnHeaderNoteID.Width = 55;
            // 
            // columnHeaderDescription
            // 
            this.columnHeaderDescription.Text = "Description";
            this.columnHeaderDescription.Width = 226;
            // 
            // columnHeaderUserName
            // 
            this.columnHeaderUserName.Text = "Assigned To";
            this.columnHeaderUserName.Width = 100;
            // 
            // columnHeaderEntity
            // 
            this.columnHeaderEntity.Text = "Entity";
            this.columnHeaderEntity.Width = 183;
            // 
            // columnHeaderDueDate
            // 
            this.columnHeaderDueDate.Text = "Due Date";
            this.columnHeaderDueDate.Width = 100;
            // 
            // columnHeaderCreatedByName
            // 
            this.columnHeaderCreatedByName.Text = "Created By";
            this.columnHeaderCreatedByName.Width = 100;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(485, 240);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "User:";
            // 
            // buttonChangeNote
            // 
            this.buttonChangeNote.Enabled = false;
            this.buttonChangeNote.Location = new System.Drawing.Point(98, 234);
            this.buttonChangeNote.Name = "buttonChangeNote";
            this.buttonChangeNote.Size = new System.Drawing.Size(80, 25);
            this.buttonChangeNote.TabIndex = 2;
            this.buttonChangeNote.Text = "Change Note";
            this.buttonChangeNote.UseVisualStyleBackColor = true;
            this.buttonChangeNote.Click += new System.EventHandler(this.buttonChangeNote_Click);
            // 
            // buttonComplete
            // 
            this.buttonComplete.Enabled = false;
            this.buttonComplete.Location = new System.Drawing.Point(184, 234);
            this.buttonComplete.Name = "buttonComplete";
            this.buttonComplete.Size = new System.Drawing.Size(80, 25);
            this.buttonComplete.TabIndex = 3;
            this.buttonComplete.Text = "Complete";
            this.buttonComplete.UseVisualStyleBackColor = true;
            this.buttonComplete.Click += new System.EventHandler(this.buttonComplete_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.Location = new System.Drawing.Point(701, 234);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // checkBoxCompleted
            // 
            this.checkBoxCompleted.AutoSize = true;
            this.checkBoxCompleted.Location = new System.Drawing.Point(373, 239);
            this.checkBoxCompleted.Name = "checkBoxCompleted";
            this.checkBoxCompleted.Size = new System.Drawing.Size(106, 17);
            this.checkBoxCompleted.TabIndex = 4;
            this.checkBoxCompleted.Text = "Show Completed";
            this.checkBoxCompleted.UseVisualStyleBackColor = true;
            this.checkBoxCompleted.CheckedChanged += new System.EventHandler(this.checkBoxCompleted_CheckedChanged);
            // 
            // fennolioUsersComboBoxUsers
            // 
            this.fennolioUsersComboBoxUsers.Location = new System.Drawing.Point(523, 236);
            this.fennolioUsersComboBoxUsers.Name = "fennolioUsersComboBoxUsers";
            this.fennolioUsersComboBoxUsers.Size = new System.Drawing.Size(172, 21);
            this.fennolioUsersComboBoxUsers.TabIndex = 5;
            // 
            // buttonGroups
            // 
            this.buttonGroups.Location = new System.Drawing.Point(270, 234);
            this.buttonGroups.Name = "buttonGroups";
            this.buttonGroups.Size = new System.Drawing.Size(80, 25);
            this.buttonGroups.TabIndex = 7;
            this.buttonGroups.Text = "Groups";
            this.buttonGroups.UseVisualStyleBackColor = true;
            this.buttonGroups.Click += new System.EventHandler(this.buttonGroups_Click);
            // 
            // FennolioNotesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 268);
            this.Controls.Add(this.buttonGroups);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonComplete);
            this.Controls.Add(this.checkBoxCompleted);
            this.Controls.Add(this.fennolioUsersComboBoxUsers);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonChangeNote);
            this.Controls.Add(this.listViewNotes);
            this.Controls.Add(this.buttonAddNote);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 297);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 297);
            this.Name = "FennolioNotesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Notes";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonAddNote;
        private System.Windows.Forms.ListView listViewNotes;
        private System.Windows.Forms.ColumnHeader columnHeaderNoteID;
        private System.Windows.Forms.ColumnHeader columnHeaderDescription;
        private System.Windows.Forms.ColumnHeader columnHeaderUserName;
        private System.Windows.Forms.ColumnHeader columnHeaderEntity;
        private System.Windows.Forms.ColumnHeader columnHeaderDueDate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonChangeNote;
        private FennolioUsersComboBox fennolioUsersComboBoxUsers;
        private System.Windows.Forms.Button buttonComplete;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.CheckBox checkBoxCompleted;
        private System.Windows.Forms.ColumnHeader columnHeaderCreatedByName;
        private System.Windows.Forms.Button buttonGroups;

    }
}
