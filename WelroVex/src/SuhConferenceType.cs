/*
 * Windows Forms dialog for creating or editing one conference type record. Both constructors call
 * initialise, which builds the controls and then either loads a fresh record with defaults
 * (negative id) or searches the full list of loaded types for the matching id. The record is
 * data-bound to the name box and active check box, so edits are written into mConfType, and the
 * OK/Cancel control's callbacks then save it or close the form. If the database is inactive or no
 * record is found, no bindings or callbacks are attached.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    // window where conference type can be maintained
    public class SuhConferenceType : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Bound record; null until initialise finds or creates one, and passed by ref to the save
        /// call, so the server may replace it.
        /// </summary>
        private SdlConferenceType mConfType;
        private FennolioOkCancel FennolioOkCancel;
        private TextBox NameTextBox;
        private CheckBox IsActiveCheckBox;
        private Label NameLabel;
        private System.ComponentModel.Container components;

        #region Constructor and Destructor, Windows Form generated code
        // constructor called interactively
        public SuhConferenceType()
		{
            // -1 selects the new-record branch in initialise.
            initialise(-1);
        }

        // user wants to edit existing conference type
        public SuhConferenceType(int tmp, int ConfTypeID)
        {
            // Any ConfTypeID of zero or more selects the edit branch, which looks the id up in the
            // loaded list.
            initialise(ConfTypeID);
        }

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
            //Style related Stuff
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhConferenceType));
            FennolioOkCancel = new FennolioOkCancel();
            NameTextBox = new System.Windows.Forms.TextBox();
            IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            NameTextBox.Name = "NameTextBox";
            // 
            // IsActiveCheckbox
            // 
            resources.ApplyResources(this.IsActiveCheckBox, "IsActiveCheckBox");
            IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            IsActiveCheckBox.Name = "IsActiveCheckBox";
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // Form stuff (MaximizeBox, etc ...)
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(NameTextBox);
            this.Controls.Add(IsActiveCheckBox);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhConferenceType";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Private methods
        // initialise form
        void initialise(int ConfTypeID)
        {
            InitializeComponent();

            // With no active database the form still shows, but with empty controls and no
            // OK/Cancel handlers wired.
            if (!SdlDB.Active)
                return;

            // no conference type selected
            if (ConfTypeID < 0)
            {
                // load new conference type
                mConfType = SdlDB.DBServer.LoadConferenceType();
                // set values for new conference type
                mConfType.ConferenceTypeID = -1;
                // New types start active and belong to the currently active venue.
                mConfType.IsActive = true;
                mConfType.Name = "";
                mConfType.VenueID = SdlCache.ActiveVenueID;
            }
            // edit_existing conference type
            else
            {
                // load all conference types
                SdlConferenceTypes ConfTypes = SdlDB.DBServer.LoadConferenceTypes();
                // get index for conference type selected
                if (ConfTypes.ConferenceTypes != null)
                {
                    // If no loaded type matches ConfTypeID, mConfType stays null and the form opens
                    // unbound.
                    for (int i = 0; i < ConfTypes.ConferenceTypes.Count; i++)
                    {
                        if (ConfTypes.ConferenceTypes[i].ConferenceTypeID == ConfTypeID)
                        {
                            mConfType = ConfTypes.ConferenceTypes[i];
                            break;
                        }
                    }
                }
            }

            // Everything below is skipped without a record, so neither binding nor button handlers
            // exist.
            if (mConfType == null)
                return;

            // bind controls to data
            NameTextBox.DataBindings.Add("Text", mConfType, "Name");
            // Bindings push control values into mConfType when the controls validate, before
            // OK_Clicked saves it.
            IsActiveCheckBox.DataBindings.Add("Checked", mConfType, "IsActive");

            // set maximim field lengths according to schema
            FennolioValidateText.initialise(this.NameTextBox, SdlCache.UIColumnLength("SdlConferenceTypes", "Name"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(OK_Clicked);
            this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(Cancel_Clicked);
            // Reset after binding filled the controls, so the initial load is not counted as a
            // user change.
            this.FennolioOkCancel.Changed = false;
            NameTextBox.Focus();
        }
        #endregion
        #region Callback Methods
        // user has clicked on OK button
        private void OK_Clicked()
        {
            // valid conference type name entered
            if (NameTextBox.Text.Length > 0)
            {
                // The form closes only on a successful save; on failure it stays open for another
                // try.
                if (SdlDB.DBServer.SaveConferenceType(ref mConfType))
                {
                    this.Close();
                }
                // The activity is logged whether or not the save succeeded.
                SdlDB.DBServer.AddActivity("User added/changed a type of conference (e.g. Wedding/Business) - " + mConfType.Name, BelraBex.Enums.ActivityCategory.System_Update, -1, SdlCache.ActiveUserID);
            }
            // name for conference type is not valid
            else
            {
                // An empty name blocks the save; title and message come from localized resources.
                MessageBox.Show(this, SdlResources.getValue("strSpecifyName"), SdlResources.getValue("strHConfType"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // set focus to textbox for name of conference type
                NameTextBox.Focus();
            }
        }

        // user has clicked on cancel button
        private void Cancel_Clicked()
        {
            // Closes without saving, though bound edits may already sit in mConfType.
            this.Close();
        }
        #endregion
    }
}
