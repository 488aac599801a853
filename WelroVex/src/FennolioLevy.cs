/*
 * Shows the levies attached to a month rate and how they are applied to the rate price, and lets
 * the user save them. Construction picks the rate. A positive ID is shown alone in a disabled
 * combo box with Save and Close hidden; otherwise the combo box lists active month rates and
 * preselects the venue default. The embedded FennolioLevies control loads levies from a supplied
 * list or from the rate ID, and three radio buttons mirror its LevyRateTypeEnum. Reading or saving
 * copies the radio choice back into that control first, so the control and the radios stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class FennolioLevy : FormTemplate
    {
        /// <summary>
        /// One combo box entry, pairing a rate name ID with the text shown for it.
        /// </summary>
        public struct comboBoxItem
        {
            public int mID;
            public string mDesc;

            /// <summary>
            /// The combo box displays whatever ToString returns, so the shown text is the
            /// description without leading or trailing spaces.
            /// </summary>
            public override string ToString() { return mDesc.Trim(); }
        }

        /// <summary>
        /// Starts at -1 and stays there if the database is inactive, because both constructors
        /// return before assigning it.
        /// </summary>
        private int mRateNameID = -1;

        /// <summary>
        /// Builds the form around a levy list that the caller already holds, rather than loading it
        /// from the rate.
        /// </summary>
        public FennolioLevy(List<RateLevyInfo> pLevies, int pRateNameID)
        {
            InitializeComponent();
            // With no active database the form keeps only the designer state: no rate listed, no
            // levies loaded, and the radio for deducting the levy from the rate checked.
            if (!SdlDB.Active) return;

            if (pRateNameID > 0)
            {
                mRateNameID = pRateNameID;
                comboBoxItem cboItem = new comboBoxItem();
                cboItem.mID = mRateNameID;
                cboItem.mDesc = SdlCache.GetRateName(mRateNameID);
                this.RateNamesComboBox.Items.Add(cboItem);
                // Setting SelectedItem here fires SelectedIndexChanged, which reloads FennolioLevies
                // from the rate ID; the call to initialise below then replaces those levies with
                // pLevies.
                this.RateNamesComboBox.SelectedItem = cboItem;
                this.buttonSaveClose.Visible = this.RateNamesComboBox.Enabled = false;
            }
            else
            {
                // Falls back to the venue default so that loadRateNames can preselect it in the
                // list.
                mRateNameID = SdlCache.ActiveVenueDefaultRateNameID;
                loadRateNames();
            }

            FennolioLevies.initialise(pLevies);

            // Runs after initialise so the radios show the calculation type the levy control now
            // holds.
            setLevyCalulationType();
        }

        /// <summary>
        /// Builds the form for a rate alone, so the levies are loaded for that rate ID.
        /// </summary>
        public FennolioLevy(int pRateNameID)
        {
            InitializeComponent();
            if (!SdlDB.Active) return;

            if (pRateNameID > 0)
            {
                mRateNameID = pRateNameID;
                comboBoxItem cboItem = new comboBoxItem();
                cboItem.mID = mRateNameID;
                cboItem.mDesc = SdlCache.GetRateName(mRateNameID);
                this.RateNamesComboBox.Items.Add(cboItem);
                this.RateNamesComboBox.SelectedItem = cboItem;
                this.buttonSaveClose.Visible = this.RateNamesComboBox.Enabled = false;
            }
            else
            {
                mRateNameID = SdlCache.ActiveVenueDefaultRateNameID;
                loadRateNames();
            }

            // Loads for mRateNameID even when it matched no listed rate and the combo box shows
            // nothing selected.
            FennolioLevies.initialise(mRateNameID);

            setLevyCalulationType();
        }


        /// <summary>
        /// Any type other than AddToRate or DeductAllFromRate checks the radio for deducting the
        /// levy from the rate, so unknown values fall back to that choice.
        /// </summary>
        private void setLevyCalulationType()
        {
            LevyRateTypeEnum lType = FennolioLevies.LevyRateTypeEnum;
            switch (lType)
            {
                case LevyRateTypeEnum.AddToRate:
                    DeductLevyFromRatePriceRadioButton.Checked = false;
                    DeductAllFromRatePriceRadioButton.Checked = false;
                    AddToRatePriceRadioButton.Checked = true;
                    break;
                case LevyRateTypeEnum.DeductAllFromRate:
                    DeductLevyFromRatePriceRadioButton.Checked = false;
                    DeductAllFromRatePriceRadioButton.Checked = true;
                    AddToRatePriceRadioButton.Checked = false;
                    break;
                default:
                    DeductLevyFromRatePriceRadioButton.Checked = true;
                    DeductAllFromRatePriceRadioButton.Checked = false;
                    AddToRatePriceRadioButton.Checked = false;
                    break;
            }
        }

        private void loadRateNames()
        {
            RateNamesComboBox.BeginUpdate();
            RateNamesComboBox.Items.Clear();
            // comboBoxItem is a struct, so each Add boxes a copy and reusing this one variable
            // across iterations is sound.
            comboBoxItem cboItem = new comboBoxItem();
            if (SdlCache.RateNames != null)
            {
                foreach (SdhRateName r in SdlCache.RateNames)
                {
                    if (r.IsActive && r.IsMonthRate)
                    {
                        cboItem.mID = r.RateNameID;
                        // For example, an active package month rate named "Weekly" is listed as
                        // "Weekly (Package)".
                        cboItem.mDesc = r.Name + (r.IsPackage ? " (Package)" : "");
                        RateNamesComboBox.Items.Add(cboItem);
                        // If the current ID is not an active month rate, nothing is selected and
                        // saving is refused until a rate is chosen.
                        if (r.RateNameID == this.mRateNameID)
                        {
                            // Selecting fires SelectedIndexChanged, which updates mRateNameID and
                            // reloads the levies and radios for this rate.
                            RateNamesComboBox.SelectedItem = cboItem;
                        }
                    }
                }
                RateNamesComboBox.EndUpdate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resources supply the texts and layout. The levy control starts as DeductLevyFromRate
        /// with the matching radio checked, so both agree before any rate loads.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioLevy));
            this.CloseButton = new System.Windows.Forms.Button();
            this.FennolioLevies = new WelroVex.FennolioLevies();
            this.groupBoxLevyCalculation = new System.Windows.Forms.GroupBox();
            this.AddToRatePriceRadioButton = new System.Windows.Forms.RadioButton();
            this.DeductAllFromRatePriceRadioButton = new System.Windows.Forms.RadioButton();
            this.DeductLevyFromRatePriceRadioButton = new System.Windows.Forms.RadioButton();
            this.RateLabel = new System.Windows.Forms.Label();
            this.RateNamesComboBox = new System.Windows.Forms.ComboBox();
            this.buttonSaveClose = new System.Windows.Forms.Button();
            this.groupBoxLevyCalculation.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // FennolioLevies
            // 
            this.FennolioLevies.LevyRateTypeEnum = BelraBex.Enums.LevyRateTypeEnum.DeductLevyFromRate;
            resources.ApplyResources(this.FennolioLevies, "FennolioLevies");
            this.FennolioLevies.Name = "FennolioLevies";
            // 
            // groupBoxLevyCalculation
            // 
            this.groupBoxLevyCalculation.Controls.Add(this.AddToRatePriceRadioButton);
            this.groupBoxLevyCalculation.Controls.Add(this.DeductAllFromRatePriceRadioButton);
            this.groupBoxLevyCalculation.Controls.Add(this.DeductLevyFromRatePriceRadioButton);
            resources.ApplyResources(this.groupBoxLevyCalculation, "groupBoxLevyCalculation");
            this.groupBoxLevyCalculation.Name = "groupBoxLevyCalculation";
            this.groupBoxLevyCalculation.TabStop = false;
            // 
            // AddToRatePriceRadioButton
            // 
            resources.ApplyResources(this.AddToRatePriceRadioButton, "AddToRatePriceRadioButton");
            this.AddToRatePriceRadioButton.Name = "AddToRatePriceRadioButton";
            // 
            // DeductAllFromRatePriceRadioButton
            // 
            resources.ApplyResources(this.DeductAllFromRatePriceRadioButton, "DeductAllFromRatePriceRadioButton");
            this.DeductAllFromRatePriceRadioButton.Name = "DeductAllFromRatePriceRadioButton";
            // 
            // DeductLevyFromRatePriceRadioButton
            // 
            this.DeductLevyFromRatePriceRadioButton.Checked = true;
            resources.ApplyResources(this.DeductLevyFromRatePriceRadioButton, "DeductLevyFromRatePriceRadioButton");
            this.DeductLevyFromRatePriceRadioButton.Name = "DeductLevyFromRatePriceRadioButton";
            this.DeductLevyFromRatePriceRadioButton.TabStop = true;
            // 
            // RateLabel
            // 
            resources.ApplyResources(this.RateLabel, "RateLabel");
            this.RateLabel.Name = "RateLabel";
            // 
            // RateNamesComboBox
            // 
            this.RateNamesComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.RateNamesComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.RateNamesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RateNamesComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.RateNamesComboBox, "RateNamesComboBox");
            this.RateNamesComboBox.Name = "RateNamesComboBox";
            this.RateNamesComboBox.SelectedIndexChanged += new System.EventHandler(this.RateNamesComboBox_SelectedIndexChanged);
            // 
            // buttonSaveClose
            // 
            resources.ApplyResources(this.buttonSaveClose, "buttonSaveClose");
            this.buttonSaveClose.Name = "buttonSaveClose";
            this.buttonSaveClose.Click += new System.EventHandler(this.buttonSaveClose_Click);
            // 
            // FennolioLevy
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxLevyCalculation);
            this.Controls.Add(this.buttonSaveClose);
            this.Controls.Add(this.RateNamesComboBox);
            this.Controls.Add(this.RateLabel);
            this.Controls.Add(this.FennolioLevies);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioLevy";
            this.Load += new System.EventHandler(this.FennolioLevy_Load);
            this.groupBoxLevyCalculation.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Button CloseButton;
        private WelroVex.FennolioLevies FennolioLevies;
        private GroupBox groupBoxLevyCalculation;
        private RadioButton AddToRatePriceRadioButton;
        private RadioButton DeductAllFromRatePriceRadioButton;
        private RadioButton DeductLevyFromRatePriceRadioButton;
        private Label RateLabel;
        private ComboBox RateNamesComboBox;
        private Button buttonSaveClose;
        /// <summary>
        /// Stays null unless components are added, and Dispose only disposes it when it is set.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Gives the caller the checked levies after copying the radio choice into FennolioLevies, so
        /// the calculation type goes with them.
        /// </summary>
        public List<RateLevyInfo> getCheckedLevyInfo()
        {
            if (this.FennolioLevies != null)
            {
                // The default when neither of the other two radios is checked, matching the
                // fallback in setLevyCalulationType.
                LevyRateTypeEnum lType = LevyRateTypeEnum.DeductLevyFromRate;
                if (this.DeductAllFromRatePriceRadioButton.Checked)
                {
                    lType = LevyRateTypeEnum.DeductAllFromRate;
                }
                else if (this.AddToRatePriceRadioButton.Checked)
                {
                    lType = LevyRateTypeEnum.AddToRate;
                }
                this.FennolioLevies.LevyRateTypeEnum = lType;

                return this.FennolioLevies.getChecked();
            }
            return null;
        }

        private void CloseButton_Click(object sender, EventArgs e) { this.Close(); }

        private void RateNamesComboBox_SelectedIndexChanged(object sender, EventArgs e) 
        {
            // Unboxes the selected entry, so its ID becomes the current rate before the levies and
            // radios are reloaded for it.
            mRateNameID = ((comboBoxItem)RateNamesComboBox.SelectedItem).mID;
            FennolioLevies.initialise(mRateNameID);

            setLevyCalulationType();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            save();
        }

        private void buttonSaveClose_Click(object sender, EventArgs e)
        {
            if (save())
            {
                this.Close();
            }
        }

        /// <summary>
        /// The radio choice is copied into FennolioLevies first, because FennolioLevies.save stores the type
        /// together with the levies. Returns false on failure so Save and Close keeps the form
        /// open.
        /// </summary>
        private bool save()
        {
            // A null selection happens when loadRateNames found no active month rate matching the
            // current ID.
            if (RateNamesComboBox.SelectedItem == null)
            {
                MessageBox.Show(this, "Please select a rate before saving.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            LevyRateTypeEnum lType = LevyRateTypeEnum.DeductLevyFromRate;
            if (DeductAllFromRatePriceRadioButton.Checked)
            {
                lType = LevyRateTypeEnum.DeductAllFromRate;
            }
            else if (AddToRatePriceRadioButton.Checked)
            {
                lType = LevyRateTypeEnum.AddToRate;
            }
            this.FennolioLevies.LevyRateTypeEnum = lType;

            // Saves against the ID of the selected entry, which the selection handler has also
            // copied into mRateNameID.
            if (this.FennolioLevies.save(((comboBoxItem)RateNamesComboBox.SelectedItem).mID))
            {
                // The activity is recorded only after a successful save, before the user is told
                // the result.
                SdlDB.DBServer.AddActivity("User updated levies settings", ActivityCategory.VenueMaintenance, -1, SdlCache.ActiveUserID);
                MessageBox.Show(this, "Levies were saved successfully!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show(this, "Levies were not saved successfully!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // Reaching here means the levy control reported success, so Save and Close may shut
            // the form.
            return true;
        }

        private void FennolioLevy_Load(object sender, EventArgs e)
        {

        }
    }
}
