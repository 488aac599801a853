/*
 * Lets the user enter a storage area name and its active state, then saves it through
 * SdlDB.DBServer. The constructor takes the area from SdlCache or loads a new one from the server.
 * It then binds the name box and the active box to that object, so edits go straight into
 * mStorageArea. Save & Close checks the name, asks SdlCache.MayDeactivateStorageArea before an
 * active area is switched off, and copies the bound fields onto a fresh object to save. A
 * successful save reloads SdlCache.StorageAreas, logs an activity and closes the form, and Close
 * also reloads that list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Edits an existing storage area when given a positive ID, otherwise creates a new one. The
    /// name is checked for entry and duplicates, and the active state can be changed.
    /// </summary>
    public class StorageAreaSetup : FormTemplate
    {
        /// <summary>
        /// The object the controls are bound to: either the area from SdlCache or a new one from
        /// LoadStorageArea. inputOK, doSave and the log text all read it.
        /// </summary>
        readonly StorageArea mStorageArea;

        /// <summary>
        /// Remembers the active state at opening, so the deactivation check runs only when an
        /// active area is being switched off.
        /// </summary>
        readonly bool mWasActive;

        #region Designer

        private System.ComponentModel.IContainer components;
        private TextBox NameTextBox;
        private Label NameLabel;
        private CheckBox IsActiveCheckBox;
        private Button SaveCloseButton;
        private Button CloseButton;

        #endregion

        /// <summary>
        /// pID is not read here. A pStorageAreaID of 0 or less opens the form for a new area.
        /// </summary>
        public StorageAreaSetup(int pID, int pStorageAreaID)
        {
            InitializeComponent();

            if (pStorageAreaID > 0)
            {
                mStorageArea = SdlCache.GetStorageArea(pStorageAreaID);
                mWasActive = mStorageArea.IsActive;
                loadStorageArea();
            }
            else
            {
                // mWasActive stays false on this path, so a new area never goes through the
                // deactivation check.
                mStorageArea = SdlDB.DBServer.LoadStorageArea();
                // New areas always start active. The box is hidden and the name field widened to
                // 202 to take its space.
                IsActiveCheckBox.Checked = true;
                IsActiveCheckBox.Visible = false;

                NameTextBox.Width = 202;

                loadStorageArea();
            }

            // Areas with an ID from 1 to 999 keep the active box disabled, so their active state
            // cannot be changed here.
            if (pStorageAreaID < 1000 && pStorageAreaID > 0)
                IsActiveCheckBox.Enabled = false;
        }

        private void loadStorageArea()
        {
            NameTextBox.Text = mStorageArea.Name;
            // The bindings write the name and active edits back into mStorageArea, which doSave
            // and the checks read.
            NameTextBox.DataBindings.Add("Text", mStorageArea, "Name");
            IsActiveCheckBox.DataBindings.Add("Checked", mStorageArea, "IsActive");

            doEnforcing();
        }

        private void doEnforcing()
        {
            // The maximum length is read from SdlCache for the Name column of SdlSalesDepartments.
            // The string lists the accepted characters, separated by commas.
            FennolioValidateText.initialise(NameTextBox, SdlCache.UIColumnLength("SdlSalesDepartments", "Name"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
        }

        bool inputOK()
        {
            // Only an empty box is refused here, so a name made of spaces gets past this check.
            if(string.IsNullOrEmpty(NameTextBox.Text))
            {
                MessageBox.Show("Please enter a name for the storage area !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The comparison ignores case, so "Bar" matches "BAR". The area being edited is not
            // compared with itself.
            foreach(StorageArea sa in SdlCache.StorageAreas)
            {
                if (sa.Name.ToUpper() == NameTextBox.Text.ToUpper() && sa.AreaID != mStorageArea.AreaID)
                {

                    MessageBox.Show("The storage area name already exist.\nPlease choose another name.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            

            return true;
        }

        bool doSave()
        {
            // Only name, ID and active state are copied onto a freshly loaded object before
            // saving. On success the cached list is reloaded.
            StorageArea oriStorageArea = SdlDB.DBServer.LoadStorageArea();

            oriStorageArea.Name = mStorageArea.Name;
            oriStorageArea.AreaID = mStorageArea.AreaID;
            oriStorageArea.IsActive = mStorageArea.IsActive;

            // The object is passed by ref, but only the boolean result is used, and a failed save
            // leaves the form open.
            if (SdlDB.DBServer.SaveStorageArea(ref oriStorageArea))
            {
                SdlCache.StorageAreas = SdlDB.DBServer.LoadAllStorageAreas();
                return true;
            }

            return false;
        }


        #region Events


        private void SaveCloseButton_Click(object sender, EventArgs e)
        {
            if (!inputOK())
                return;

            // Runs only when the area was active at opening and the box is now cleared. If
            // MayDeactivateStorageArea refuses, nothing is saved and the form stays open.
            if (mWasActive && !mStorageArea.IsActive)
            {
                if (!SdlCache.MayDeactivateStorageArea(mStorageArea.AreaID))
                    return;
            }
            

            if (doSave())
            {
                // The logged name comes from mStorageArea, which holds the bound name that was
                // just saved.
                SdlDB.DBServer.AddActivity("User added/edited storage area named " + mStorageArea.Name, ActivityCategory.Configuration, -1, SdlCache.ActiveUserID);
                this.Close();
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Reloads the cached list even when nothing was saved.
            SdlCache.StorageAreas = SdlDB.DBServer.LoadAllStorageAreas();
            this.Close();
        }
        #endregion

        #region Designer generated

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout with a name box, its label, an active box that starts checked and two
        /// buttons whose Click events go to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.SaveCloseButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // NameTextBox
            // 
            this.NameTextBox.Location = new System.Drawing.Point(67, 12);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(117, 20);
            this.NameTextBox.TabIndex = 1;
            // 
            // NameLabel
            // 
            this.NameLabel.Location = new System.Drawing.Point(11, 10);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(50, 23);
            this.NameLabel.TabIndex = 2;
            this.NameLabel.Text = "Name :";
            this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // IsActiveCheckBox
            // 
            this.IsActiveCheckBox.AutoSize = true;
            this.IsActiveCheckBox.Checked = true;
            this.IsActiveCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IsActiveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.Location = new System.Drawing.Point(190, 14);
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.Size = new System.Drawing.Size(76, 17);
            this.IsActiveCheckBox.TabIndex = 3;
            this.IsActiveCheckBox.Text = "Is Active";
            this.IsActiveCheckBox.UseVisualStyleBackColor = true;
            // 
            // SaveCloseButton
            // 
            this.SaveCloseButton.Location = new System.Drawing.Point(99, 38);
            this.SaveCloseButton.Name = "SaveCloseButton";
            this.SaveCloseButton.Size = new System.Drawing.Size(85, 25);
            this.SaveCloseButton.TabIndex = 4;
            this.SaveCloseButton.Text = "Save && Close";
            this.SaveCloseButton.UseVisualStyleBackColor = true;
            this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(190, 38);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 5;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // StorageAreaSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 73);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SaveCloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StorageAreaSetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Storage Area Properties";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        


    }
}
