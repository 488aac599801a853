/*
 * Loads a TelInfo record into a setup dialog and writes the user's edits back to it. The record
 * covers the input file type, file name, delimiter, the column position and length values, the
 * product, blocked extensions and room-blocking options. The constructor fills the controls only
 * when JalvaVel.SdlDB is active: PopulateBoxes builds the lists and selects the stored values, and
 * CheckVals keeps mFileType and the enabled controls in step with the three radio buttons.
 * SaveButton_Click checks the required choices, copies every control back into the same TelInfo
 * and calls SaveInfo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObvoTec
{
    public partial class SuhTelSetupForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Stays null if the database is inactive at construction, which is why Extbutton_Click
        /// checks it before reloading.
        /// </summary>
        TelInfo mTelInfo = null;

        /// <summary>
        /// List entry for ProductComboBox: ToString supplies the displayed text, and mProdID is
        /// read back on save. As a struct it compares by field values, so a fresh copy assigned to
        /// SelectedItem finds the matching entry already in the list.
        /// </summary>
        private struct ProductStruct
        {
            public string mDesc;
            public int mProdID;
            public override string ToString()
            {
                return mDesc;
            }
        }

        /// <summary>
        /// List entry for DelComboBox pairing the stored delimiter string with its display text; it
        /// is matched by value in the same way as ProductStruct.
        /// </summary>
        private struct DelimiterStruct
        {
            public string mDelimiter;
            public string mDescription;
            public override string ToString()
            {
                return mDescription;
            }
        }

        /// <summary>
        /// File type code: 1 selects DbfRadioButton, 2 TxtDelRadioButton and 3 TxtNonRadioButton.
        /// The default of 2 matches the designer, which starts with TxtDelRadioButton checked.
        /// </summary>
        int mFileType = 2;

        public SuhTelSetupForm(TelInfo pTelInfo)
        {
            InitializeComponent();
            // With no active database, the form shows only the designer defaults and mTelInfo
            // remains null.
            if (JalvaVel.SdlDB.Active == false)
                return;
            mTelInfo = pTelInfo;
            CheckVals();
            ClearBoxes();
            PopulateBoxes();
        }

        /// <summary>
        /// Removes the designer's resource items from the twelve column lists so that PopulateBoxes
        /// can refill them; the delimiter and product lists are not touched here.
        /// </summary>
        private void ClearBoxes()
        {
            DateFColComboBox.Items.Clear();
            NumberFColComboBox.Items.Clear();
            DurationFColComboBox.Items.Clear();
            CostFColComboBox.Items.Clear();
            ExtFColComboBox.Items.Clear();
            TypeFColComboBox.Items.Clear();
            TypeLColComboBox.Items.Clear();
            ExtLColComboBox.Items.Clear();
            CostLColComboBox.Items.Clear();
            DurationLColComboBox.Items.Clear();
            NumberLColComboBox.Items.Clear();
            DateLColComboBox.Items.Clear();
        }

        private void PopulateBoxes()
        {
            // Each column list receives 101 entries, "0" through "100", so a stored value in that
            // range matches an entry when it is assigned below.
            for (int loop1 = 0; loop1 <= 100; loop1++)
            {
                DateFColComboBox.Items.Add(loop1.ToString());
                NumberFColComboBox.Items.Add(loop1.ToString());
                DurationFColComboBox.Items.Add(loop1.ToString());
                CostFColComboBox.Items.Add(loop1.ToString());
                ExtFColComboBox.Items.Add(loop1.ToString());
                TypeFColComboBox.Items.Add(loop1.ToString());
                TypeLColComboBox.Items.Add(loop1.ToString());
                ExtLColComboBox.Items.Add(loop1.ToString());
                CostLColComboBox.Items.Add(loop1.ToString());
                DurationLColComboBox.Items.Add(loop1.ToString());
                NumberLColComboBox.Items.Add(loop1.ToString());
                DateLColComboBox.Items.Add(loop1.ToString());
            }
            DateFColComboBox.Text = "0";
            NumberFColComboBox.Text = "0";
            DurationFColComboBox.Text = "0";
            CostFColComboBox.Text = "0";
            ExtFColComboBox.Text = "0";
            TypeFColComboBox.Text = "0";
            TypeLColComboBox.Text = "0";
            ExtLColComboBox.Text = "0";
            CostLColComboBox.Text = "0";
            DurationLColComboBox.Text = "0";
            NumberLColComboBox.Text = "0";
            DateLColComboBox.Text = "0";

            DelimiterStruct ds;
            ds.mDelimiter = ".";
            ds.mDescription = "Fullstop (.)";
            DelComboBox.Items.Add(ds);
            if (mTelInfo.Delimiter == ds.mDelimiter)
                DelComboBox.SelectedItem = ds;

            ds.mDelimiter = ",";
            ds.mDescription = "Comma (,)";
            DelComboBox.Items.Add(ds);
            if (mTelInfo.Delimiter == ds.mDelimiter)
                DelComboBox.SelectedItem = ds;

            ds.mDelimiter = ";";
            ds.mDescription = "Semi-colon (;)";
            DelComboBox.Items.Add(ds);
            if (mTelInfo.Delimiter == ds.mDelimiter)
                DelComboBox.SelectedItem = ds;

            ds.mDelimiter = "|";
            ds.mDescription = "Seperator (|)";
            DelComboBox.Items.Add(ds);
            if (mTelInfo.Delimiter == ds.mDelimiter)
                DelComboBox.SelectedItem = ds;

            // When the stored delimiter matches none of the four, index 1 is selected, which is
            // the comma. A delimiter is therefore always selected, and SaveButton_Click stores it
            // for every file type.
            if (DelComboBox.SelectedItem == null)
                DelComboBox.SelectedIndex = 1;

            ProductComboBox.BeginUpdate();
            ProductComboBox.Items.Clear();
            foreach (BelraBex.SdhProduct lProduct in JalvaVel.SdlCache.Products)
            {
                ProductStruct lS;
                lS.mDesc = lProduct.Description;
                lS.mProdID = lProduct.ProductID;
                ProductComboBox.Items.Add(lS);
                if (lProduct.ProductID == mTelInfo.ProductID)
                    ProductComboBox.SelectedItem = lS;

            }
            ProductComboBox.EndUpdate();

            mFileType = mTelInfo.FileTypeID;
            // A FileTypeID other than 1, 2 or 3 checks no radio button here, and the designer's
            // TxtDelRadioButton selection stays in place.
            switch (mFileType.ToString())
            {
                case "1":
                    DbfRadioButton.Checked = true;
                    break;
                case "2":
                    TxtDelRadioButton.Checked = true;
                    break;
                case "3":
                    TxtNonRadioButton.Checked = true;
                    break;
            }
            // Checking a radio button above also raises CheckedChanged, which runs CheckVals;
            // calling it here makes mFileType follow the button that ended up checked, even when
            // no case matched.
            CheckVals();

            NameTextBox.Text = mTelInfo.FileName;
            OutTextBox.Text = mTelInfo.DialType;
            DateFColComboBox.Text = mTelInfo.DateCol.ToString();
            NumberFColComboBox.Text = mTelInfo.NumberCol.ToString();
            DurationFColComboBox.Text = mTelInfo.DurationCol.ToString();
            CostFColComboBox.Text = mTelInfo.CostCol.ToString();
            ExtFColComboBox.Text = mTelInfo.ExtentionCol.ToString();
            TypeFColComboBox.Text = mTelInfo.TypeCol.ToString();

            DateLColComboBox.Text = mTelInfo.DateLen.ToString();
            NumberLColComboBox.Text = mTelInfo.NumberLen.ToString();
            DurationLColComboBox.Text = mTelInfo.DurationLen.ToString();
            CostLColComboBox.Text = mTelInfo.CostLen.ToString();
            ExtLColComboBox.Text = mTelInfo.ExtentionLen.ToString();
            TypeLColComboBox.Text = mTelInfo.TypeLen.ToString();

            BlockExtTextBox.Text = mTelInfo.UnUsedExts;

            checkBoxEnableBlockRooms.Checked = mTelInfo.EnableRoomBlocking;
            // SelectedIndex only accepts -1 up to Items.Count - 1. The designer loads a single
            // item into this list, so the stored ID is used directly as an index into it.
            comboBoxTellephoneTypes.SelectedIndex = mTelInfo.TellephoneTypeID;
            textBoxBlockedRoomsFilePath.Text = mTelInfo.BlockedFilePath;
        }

        private void DbfRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CheckVals();
        }

        private void TxtDelRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CheckVals();
        }

        private void TxtNonRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CheckVals();
        }

        /// <summary>
        /// Order matters: the first branch either enables the delimiter list or disables both
        /// groups, and the later checks then override it. For example, with TxtNonRadioButton
        /// checked, the else branch disables both, and the next check sets mFileType to 3 and
        /// re-enables LenghtGroupBox. A radio switch raises CheckedChanged on both buttons, so this
        /// runs twice with the same result.
        /// </summary>
        private void CheckVals()
        {
            if (TxtDelRadioButton.Checked == true)
            {
                mFileType = 2;
                LenghtGroupBox.Enabled = false;
                DelComboBox.Enabled = true;
            }
            else
            {
                LenghtGroupBox.Enabled = false;
                DelComboBox.Enabled = false;
            }

            if (TxtNonRadioButton.Checked == true)
            {
                mFileType = 3;
                LenghtGroupBox.Enabled = true;
            }
            if (DbfRadioButton.Checked == true)
            {
                mFileType = 1;
                LenghtGroupBox.Enabled = false;
                DelComboBox.Enabled = false;
            }
        }//CheckVals

        private void BrowseFButton_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves FileName as the last file picked. The same dialog is
            // shared with buttonBrowse, so only a confirmed choice is copied here.
            if (OpenFileDialog.ShowDialog() == DialogResult.OK && OpenFileDialog.FileName != "")
                NameTextBox.Text = OpenFileDialog.FileName;
        }//BrowseFButton_Click

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }//CloseButton_Click

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // A product and, for delimited text, a delimiter must be chosen before anything is
            // written to mTelInfo; a failed check leaves the record unchanged and the form open.
            if (ProductComboBox.SelectedItem == null)
            {
                MessageBox.Show(SBase.SdlResources.getValue("strProdChargeTo"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (TxtDelRadioButton.Checked == true)
            {
                if (DelComboBox.SelectedItem == null)
                {
                    MessageBox.Show(SBase.SdlResources.getValue("strSelDelimiter"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }


            mTelInfo.FileTypeID = mFileType;
            mTelInfo.FileName = NameTextBox.Text.Trim();
            mTelInfo.DialType = OutTextBox.Text.Trim();
            // Each column value is parsed from the combo text, which PopulateBoxes sets from the
            // "0" to "100" entries.
            mTelInfo.DateCol = Convert.ToInt32(DateFColComboBox.Text.Trim());
            mTelInfo.NumberCol = Convert.ToInt32(NumberFColComboBox.Text.Trim());
            mTelInfo.DurationCol = Convert.ToInt32(DurationFColComboBox.Text.Trim());
            mTelInfo.CostCol = Convert.ToInt32(CostFColComboBox.Text.Trim());
            mTelInfo.ExtentionCol = Convert.ToInt32(ExtFColComboBox.Text.Trim());
            mTelInfo.TypeCol = Convert.ToInt32(TypeFColComboBox.Text.Trim());
            mTelInfo.DateLen = Convert.ToInt32(DateLColComboBox.Text.Trim());
            mTelInfo.NumberLen = Convert.ToInt32(NumberLColComboBox.Text.Trim());
            mTelInfo.DurationLen = Convert.ToInt32(DurationLColComboBox.Text.Trim());
            mTelInfo.CostLen = Convert.ToInt32(CostLColComboBox.Text.Trim());
            mTelInfo.ExtentionLen = Convert.ToInt32(ExtLColComboBox.Text.Trim());
            mTelInfo.TypeLen = Convert.ToInt32(TypeLColComboBox.Text.Trim());
            mTelInfo.UnUsedExts = BlockExtTextBox.Text.Trim();


            mTelInfo.EnableRoomBlocking = checkBoxEnableBlockRooms.Checked;
            mTelInfo.TellephoneTypeID = comboBoxTellephoneTypes.SelectedIndex;
            mTelInfo.BlockedFilePath = textBoxBlockedRoomsFilePath.Text;

            // The selected entries are unboxed from the list to recover the product ID and the raw
            // delimiter string behind the displayed text.
            ProductStruct lItem = (ProductStruct)ProductComboBox.SelectedItem;
            mTelInfo.ProductID = lItem.mProdID;
            DelimiterStruct ds = (DelimiterStruct)DelComboBox.SelectedItem;
            mTelInfo.Delimiter = ds.mDelimiter;
            mTelInfo.SaveInfo();
            this.Close();
        }

        private void Extbutton_Click(object sender, EventArgs e)
        {
            SuhExtSetupForm lF = new SuhExtSetupForm();
            lF.ShowDialog();
            // ShowDialog blocks until SuhExtSetupForm closes, so LoadAll runs only afterwards and
            // refreshes mTelInfo with whatever that dialog saved.
            if (mTelInfo != null)
                mTelInfo.LoadAll();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // Uses the same OpenFileDialog as BrowseFButton_Click, so only a confirmed choice
            // replaces the blocked-rooms path.
            if (OpenFileDialog.ShowDialog() == DialogResult.OK && OpenFileDialog.FileName != "")
                textBoxBlockedRoomsFilePath.Text = OpenFileDialog.FileName;
        }
    }
}
