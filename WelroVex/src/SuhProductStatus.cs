/*
 * Edits one product status and saves it: its name, description, active flag, check-in and
 * check-out flags, and foreground and background colours. A negative prodStatusID takes a fresh
 * record from LoadProductStatus; otherwise the matching object is taken from
 * SdlCache.ProductStatuses. Name, description and active flag are data-bound to that object, while
 * the check-in/out flags and colours go through the checkboxes and ColorLabel and are copied back
 * only in OK_Clicked. OK and Cancel both reload the status cache.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SharedUtils;
using JalvaVel;
using static BelraBex.Structs;
using static BelraBex.Enums;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Summary description for SuhProductStatus.
    /// </summary>
    public partial class SuhProductStatus : JalvaVel.FormTemplate
    {
        private BelraBex.SdhProductStatus mProductStatus;



        /// <summary>
        /// If the database is inactive or no cached status has prodStatusID, the constructor
        /// returns early: mProductStatus stays null and no OK/Cancel handlers are attached.
        /// </summary>
        public SuhProductStatus(int typeID, int prodStatusID)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            if (!JalvaVel.SdlDB.Active) return;

            if (prodStatusID < 0) mProductStatus = JalvaVel.SdlDB.DBServer.LoadProductStatus();
            else if (JalvaVel.SdlCache.ProductStatuses != null)
            {
                foreach (BelraBex.SdhProductStatus ps in JalvaVel.SdlCache.ProductStatuses)
                {
                    if (ps.ProductStatusID == prodStatusID)
                    {
                        mProductStatus = ps;
                        break;
                    }
                }
            }
            if (mProductStatus == null) return;
            // For an existing status the bound object is the cached instance, so edits reach the
            // cache before OK. This is why Cancel_Clicked reloads the cache.
            DescTextBox.DataBindings.Add("Text", mProductStatus, "Description");
            NameTextBox.DataBindings.Add("Text", mProductStatus, "Name");
            IsActiveCheckBox.DataBindings.Add("Checked", mProductStatus, "IsActive");
            // These are copied, not bound, and written back only in OK_Clicked.
            CheckInCheckBox.Checked = mProductStatus.OnCheckIn;
            CheckOutCheckBox.Checked = mProductStatus.OnCheckOut;
            
            
            // Maximum lengths come from column sizes of SdlProductStatuses. The name box uses the
            // Code column's length, and each box gets its own list of allowed characters.
            JalvaVel.FennolioValidateText.initialise(NameTextBox, SdlCache.UIColumnLength("SdlProductStatuses", "Code"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            JalvaVel.FennolioValidateText.initialise(DescTextBox, SdlCache.UIColumnLength("SdlProductStatuses", "Description"),
                "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);

            // A new status starts with a black foreground; its background stays as
            // LoadProductStatus returned it.
            if (prodStatusID < 0) { mProductStatus.ForeColorR = Color.Black.R; mProductStatus.ForeColorG = Color.Black.G; mProductStatus.ForeColorB = Color.Black.B; }
            ColorLabel.ForeColor = Color.FromArgb(mProductStatus.ForeColorR, mProductStatus.ForeColorG, mProductStatus.ForeColorB);
            ColorLabel.BackColor = Color.FromArgb(mProductStatus.BackColorR, mProductStatus.BackColorG, mProductStatus.BackColorB);

            this.FennolioOkCancel.mOKFunc += OK_Clicked;
            this.FennolioOkCancel.mCancelFunc += Cancel_Clicked;
            // Reset after the bindings and checkbox setup, so the dialog opens marked as
            // unchanged.
            this.FennolioOkCancel.Changed = false;
            this.AcceptButton = this.FennolioOkCancel.OKButton;
            this.CancelButton = this.FennolioOkCancel.CancelButton;
        }

        #region Event handlers & other methods

        /// <summary>
        /// The duplicate-name check runs only for new statuses (ID &lt; 0) and compares trimmed
        /// names case-insensitively, so " Clean" matches "clean ". On a match a message is shown
        /// and the form stays open. The colours are copied into mProductStatus before that check,
        /// so they are set even when nothing is saved.
        /// </summary>
        private void OK_Clicked()
        {
            if (!inputOK()) return;
            bool found = false;

            mProductStatus.ForeColorR = ColorLabel.ForeColor.R; mProductStatus.ForeColorG = ColorLabel.ForeColor.G; mProductStatus.ForeColorB = ColorLabel.ForeColor.B;
            mProductStatus.BackColorR = ColorLabel.BackColor.R; mProductStatus.BackColorG = ColorLabel.BackColor.G; mProductStatus.BackColorB = ColorLabel.BackColor.B;
            if (mProductStatus.ProductStatusID < 0 && JalvaVel.SdlCache.ProductStatuses != null)
            {
                foreach (BelraBex.SdhProductStatus ps in JalvaVel.SdlCache.ProductStatuses)
                {
                    if (string.Compare(ps.Name.Trim(), mProductStatus.Name.Trim(), true) == 0)
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                mProductStatus.OnCheckIn = CheckInCheckBox.Checked;
                mProductStatus.OnCheckOut = CheckOutCheckBox.Checked;
                JalvaVel.SdlDB.DBServer.SaveProductStatus(ref mProductStatus);
                // Reloaded after saving so the cache holds the stored record.
                JalvaVel.SdlCache.ProductStatuses = JalvaVel.SdlDB.DBServer.LoadAllProductStatuses();
                this.Close();
            }
            else MessageBox.Show(this, SBase.SdlResources.getValue("strProdStatExists"), "Semper");
        }
        private void Cancel_Clicked()
        {
            JalvaVel.SdlCache.ProductStatuses = JalvaVel.SdlDB.DBServer.LoadAllProductStatuses();
            this.Close();
        }

        private void FGColorButton_Click(object sender, System.EventArgs e)
        {
            GetColor(true);
        }

        private void BGColorButton_Click(object sender, System.EventArgs e)
        {
            GetColor(false);
        }

        /// <summary>
        /// The dialog opens on the label's current colour. Cancelling leaves the label unchanged,
        /// and the colour is stored only by OK_Clicked.
        /// </summary>
        private void GetColor(bool front)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.ShowHelp = true;
            if (front) dlg.Color = ColorLabel.ForeColor;
            else dlg.Color = ColorLabel.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (front) ColorLabel.ForeColor = dlg.Color;
                else ColorLabel.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// Checks run in order: name present, description present, name characters, then
        /// description characters. The first failure shows a message, focuses and selects that box,
        /// and returns false. IsName sets result through the ref argument.
        /// </summary>
        private bool inputOK()
        {
            bool result = false;
            if (NameTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strErrNameSpecify"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return result;
            }
            if (DescTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strErrDescSpecify"), "Semper",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                DescTextBox.Focus();
                DescTextBox.SelectAll();
                return result;
            }

            SharedUtils.FennolioValidate.mFennolioValidate.IsName(NameTextBox, ref result);
            if (!result)
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strErrInvCharEmpty"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return result;
            }

            SharedUtils.FennolioValidate.mFennolioValidate.IsName(DescTextBox, ref result);
            if (!result)
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strInvalidChar"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DescTextBox.Focus();
                DescTextBox.SelectAll();
                return result;
            }
            return true;
        }

        /// <summary>
        /// Only unticking is checked. If the server refuses, the box is ticked again,
        /// mProductStatus.IsActive is forced back to true and the box is disabled for the rest of
        /// the dialog. Re-ticking raises this handler again, but with Checked true, so it does
        /// nothing more.
        /// </summary>
        private void IsActiveCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (IsActiveCheckBox.Checked == false)
            {
                if (!JalvaVel.SdlDB.DBServer.MayDeactivateProductStatus(mProductStatus.ProductStatusID))
                {
                    IsActiveCheckBox.Checked = mProductStatus.IsActive = true;
                    MessageBox.Show(this, "May not deactivate this Product Status because active Products exist on it...", mProductStatus.Name + " - " + mProductStatus.Description,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    IsActiveCheckBox.Enabled = false;
                }
            }
        }

        private void SuhProductStatus_Load(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
