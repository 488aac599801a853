/*
 * Edits the import settings held in a PosInfo record. These are a file type chosen by three radio
 * buttons, a directory, a delimiter, a port and a product, plus a start column and a length for
 * each of nine fields, each picked from 0 to 100. The constructor fills the controls from the
 * PosInfo passed in. The radio CheckedChanged handlers call CheckVals, which stores the file type
 * code in mFileType and enables only the controls that type uses. SaveButton_Click copies the
 * control values back onto the same PosInfo instance, calls its SaveInfo and closes the form,
 * while CloseButton closes without saving.
 */
using System;
using System.Windows.Forms;

namespace ObvoTec
{
    using System.IO;
    using JalvaVel;
    using PMSAPI;
    public partial class SuhPosSetupForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Type code written to PosInfo.FileTypeID on save, set to 1, 2 or 3 by CheckVals. It
        /// starts at 2, matching the radio button the designer checks by default.
        /// </summary>
        private int mFileType = 2;

        /// <summary>
        /// Product list entry: ToString supplies the text the ComboBox shows, while mProdID is the
        /// value that gets saved.
        /// </summary>
        private struct ProductStruct
        {
            public string mDesc;
            public int mProdID;
            public override string ToString()
            {
                return this.mDesc;
            }
        }

        /// <summary>
        /// Delimiter list entry pairing the stored delimiter string with its displayed description.
        /// As a struct it compares equal by field values, which lets PopulateBoxes select an item
        /// by assigning a fresh copy to SelectedItem.
        /// </summary>
        private struct DelimiterStruct
        {
            public string mDelimiter;
            public string mDescription;
            public override string ToString()
            {
                return this.mDescription;
            }
        }

        /// <summary>
        /// The record being edited; SaveButton_Click changes it in place, so the caller holding the
        /// same instance sees the new values.
        /// </summary>
        private PosInfo mPosInfo;

        public SuhPosSetupForm(PosInfo pPosInfo)
        {
            this.InitializeComponent();
            // When SdlDB is not active the form keeps only its designer state: mPosInfo stays null
            // and no stored values are loaded.
            if (!SdlDB.Active)
            {
                return;
            }
            this.mPosInfo = pPosInfo;
            // CheckVals runs first so the enabled controls match the designer's default radio.
            // PopulateBoxes may then switch radios, which runs CheckVals again through the
            // CheckedChanged handlers.
            this.CheckVals();
            this.ClearBoxes();
            this.PopulateBoxes();
        }

        /// <summary>
        /// Removes the items the designer loaded from resources into the eighteen column and length
        /// lists, so that PopulateBoxes can refill them with its own range.
        /// </summary>
        private void ClearBoxes()
        {
            this.DateFColComboBox.Items.Clear();
            this.DateLColComboBox.Items.Clear();
            this.AccFColComboBox.Items.Clear();
            this.AccLColComboBox.Items.Clear();
            this.SplitLColComboBox.Items.Clear();
            this.SplitFColComboBox.Items.Clear();
            this.RoomLColComboBox.Items.Clear();
            this.RoomFColComboBox.Items.Clear();
            this.TermFColComboBox.Items.Clear();
            this.TermLColComboBox.Items.Clear();
            this.TipFColComboBox.Items.Clear();
            this.TipLColComboBox.Items.Clear();
            this.VatFColComboBox.Items.Clear();
            this.VatLColComboBox.Items.Clear();
            this.ExcLColComboBox.Items.Clear();
            this.ExcFColComboBox.Items.Clear();
            this.RecLColComboBox.Items.Clear();
            this.RecFColComboBox.Items.Clear();
        }

        private void PopulateBoxes()
        {
            // Each list gets the strings "0" through "100", 101 items in all; a value loaded later
            // in this method can only match an item within that range.
            for (int i = 0; i < 101; i++)
            {
                this.DateFColComboBox.Items.Add(i.ToString());
                this.DateLColComboBox.Items.Add(i.ToString());
                this.AccFColComboBox.Items.Add(i.ToString());
                this.AccLColComboBox.Items.Add(i.ToString());
                this.SplitLColComboBox.Items.Add(i.ToString());
                this.SplitFColComboBox.Items.Add(i.ToString());
                this.RoomLColComboBox.Items.Add(i.ToString());
                this.RoomFColComboBox.Items.Add(i.ToString());
                this.TermFColComboBox.Items.Add(i.ToString());
                this.TermLColComboBox.Items.Add(i.ToString());
                this.TipFColComboBox.Items.Add(i.ToString());
                this.TipLColComboBox.Items.Add(i.ToString());
                this.VatFColComboBox.Items.Add(i.ToString());
                this.VatLColComboBox.Items.Add(i.ToString());
                this.ExcLColComboBox.Items.Add(i.ToString());
                this.ExcFColComboBox.Items.Add(i.ToString());
                this.RecLColComboBox.Items.Add(i.ToString());
                this.RecFColComboBox.Items.Add(i.ToString());
            }
            // Defaults of 0 and port 1600, which are overwritten from mPosInfo further down in
            // this method.
            this.DateFColComboBox.Text = "0";
            this.DateLColComboBox.Text = "0";
            this.AccFColComboBox.Text = "0";
            this.AccLColComboBox.Text = "0";
            this.SplitLColComboBox.Text = "0";
            this.SplitFColComboBox.Text = "0";
            this.RoomLColComboBox.Text = "0";
            this.RoomFColComboBox.Text = "0";
            this.TermFColComboBox.Text = "0";
            this.TermLColComboBox.Text = "0";
            this.TipFColComboBox.Text = "0";
            this.TipLColComboBox.Text = "0";
            this.VatFColComboBox.Text = "0";
            this.VatLColComboBox.Text = "0";
            this.ExcLColComboBox.Text = "0";
            this.ExcFColComboBox.Text = "0";
            this.RecLColComboBox.Text = "0";
            this.RecFColComboBox.Text = "0";
            this.PortTextBox.Text = "1600";
            DelimiterStruct tStruct = new DelimiterStruct
                                          {
                                              mDelimiter = ".",
                                              mDescription = "Fullstop (.)"
                                          };
            // Items.Add boxes a copy of tStruct, so reusing and changing tStruct for the next
            // entry leaves the added items as they were. Selection matches by value: a stored
            // Delimiter of ";" selects the third entry, "Semi-colon (;)".
            this.DelComboBox.Items.Add(tStruct);
            if (this.mPosInfo.Delimiter == tStruct.mDelimiter)
            {
                this.DelComboBox.SelectedItem = tStruct;
            }
            tStruct.mDelimiter = ",";
            tStruct.mDescription = "Comma (,)";
            this.DelComboBox.Items.Add(tStruct);
            if (this.mPosInfo.Delimiter == tStruct.mDelimiter)
            {
                this.DelComboBox.SelectedItem = tStruct;
            }
            tStruct.mDelimiter = ";";
            tStruct.mDescription = "Semi-colon (;)";
            this.DelComboBox.Items.Add(tStruct);
            if (this.mPosInfo.Delimiter == tStruct.mDelimiter)
            {
                this.DelComboBox.SelectedItem = tStruct;
            }
            tStruct.mDelimiter = "|";
            tStruct.mDescription = "Seperator (|)";
            this.DelComboBox.Items.Add(tStruct);
            if (this.mPosInfo.Delimiter == tStruct.mDelimiter)
            {
                this.DelComboBox.SelectedItem = tStruct;
            }
            // If the stored delimiter matches none of the four entries, index 1 (the comma entry)
            // is chosen, so the list always ends with a selection here.
            if (this.DelComboBox.SelectedItem == null)
            {
                this.DelComboBox.SelectedIndex = 1;
            }
            ProductStruct tProdStruct;
            // Lists only products for which both IsAccommodation and IsConference return false,
            // with BeginUpdate/EndUpdate holding off redraws during the rebuild. If the stored
            // ProductID is not among them, nothing is selected and a later save writes -1.
            this.ProductComboBox.BeginUpdate();
            this.ProductComboBox.Items.Clear();
            foreach (BelraBex.SdhProduct tProduct in SdlCache.Products)
            {
                if (!SdlCache.IsAccommodation(tProduct.ProductID) && !SdlCache.IsConference(tProduct.ProductID))
                {
                    tProdStruct.mDesc = tProduct.Description;
                    tProdStruct.mProdID = tProduct.ProductID;
                    this.ProductComboBox.Items.Add(tProdStruct);
                    if (tProduct.ProductID == this.mPosInfo.ProductID)
                    {
                        this.ProductComboBox.SelectedItem = tProdStruct;
                    }
                }
            }
            this.ProductComboBox.EndUpdate();
            // Setting a radio's Checked fires CheckedChanged and so CheckVals, which rewrites
            // mFileType. A stored code of 2 targets the radio that is already checked, so no event
            // fires. A code outside 1 to 3 matches no case, leaving the radios alone and mFileType
            // at the stored value.
            this.mFileType = this.mPosInfo.FileTypeID;
            switch (this.mFileType.ToString())
            {
                case "1":
                    this.SockRadioButton.Checked = true;
                    break;
                case "2":
                    this.TxtDelRadioButton.Checked = true;
                    break;
                case "3":
                    this.TxtNonRadioButton.Checked = true;
                    break;
            }
            // DirectoryTextBox is read-only, so apart from this load only BrowseFButton_Click
            // changes its text.
            this.DirectoryTextBox.Text = this.mPosInfo.Directory;
            // On these DropDownList boxes, setting Text selects the item with that text; stored
            // values from 0 to 100 have a matching item.
            this.DateFColComboBox.Text = this.mPosInfo.DateCol.ToString();
            this.DateLColComboBox.Text = this.mPosInfo.DateLen.ToString();
            this.AccFColComboBox.Text = this.mPosInfo.AccountCol.ToString();
            this.AccLColComboBox.Text = this.mPosInfo.AccountLen.ToString();
            this.SplitLColComboBox.Text = this.mPosInfo.SplitLen.ToString();
            this.SplitFColComboBox.Text = this.mPosInfo.SplitCol.ToString();
            this.RoomLColComboBox.Text = this.mPosInfo.RoomLen.ToString();
            this.RoomFColComboBox.Text = this.mPosInfo.RoomCol.ToString();
            this.TermFColComboBox.Text = this.mPosInfo.TermCol.ToString();
            this.TermLColComboBox.Text = this.mPosInfo.TermLen.ToString();
            this.TipFColComboBox.Text = this.mPosInfo.TipCol.ToString();
            this.TipLColComboBox.Text = this.mPosInfo.TipLen.ToString();
            this.VatFColComboBox.Text = this.mPosInfo.VatCol.ToString();
            this.VatLColComboBox.Text = this.mPosInfo.VatLen.ToString();
            this.ExcLColComboBox.Text = this.mPosInfo.ExcLen.ToString();
            this.ExcFColComboBox.Text = this.mPosInfo.ExcCol.ToString();
            this.RecLColComboBox.Text = this.mPosInfo.RecLen.ToString();
            this.RecFColComboBox.Text = this.mPosInfo.RecCol.ToString();
            this.PortTextBox.Text = this.mPosInfo.Port.ToString();
        }

        /// <summary>
        /// Checking one radio unchecks the others in FileTypeGroupBox, so one click can raise
        /// CheckedChanged on two buttons. CheckVals reads the final Checked states, so calling it
        /// twice gives the same result.
        /// </summary>
        private void SockRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckVals();
        }

        private void TxtDelRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckVals();
        }

        private void TxtNonRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckVals();
        }

        /// <summary>
        /// Disables everything, then enables by checked radio. Code 2 enables the delimiter list,
        /// column group and browse button but leaves the length group off; code 3 enables columns,
        /// lengths and browse; code 1 enables only the port box. LenghtGroupBox sits inside
        /// ColumnGroupBox, so it is unusable whenever ColumnGroupBox is disabled. With no radio
        /// checked, everything stays disabled and mFileType is unchanged.
        /// </summary>
        private void CheckVals()
        {
            this.ColumnGroupBox.Enabled = false;
            this.BrowseDButton.Enabled = false;
            this.LenghtGroupBox.Enabled = false;
            this.DelComboBox.Enabled = false;
            this.PortTextBox.Enabled = false;
            if (this.TxtDelRadioButton.Checked)
            {
                this.mFileType = 2;
                this.DelComboBox.Enabled = true;
                this.ColumnGroupBox.Enabled = true;
                this.BrowseDButton.Enabled = true;
            }
            else if (this.TxtNonRadioButton.Checked)
            {
                this.mFileType = 3;
                this.ColumnGroupBox.Enabled = true;
                this.LenghtGroupBox.Enabled = true;
                this.BrowseDButton.Enabled = true;
            }
            else if (this.SockRadioButton.Checked)
            {
                this.mFileType = 1;
                this.PortTextBox.Enabled = true;
            }
        }

        private void BrowseFButton_Click(object sender, EventArgs e)
        {
            // The dialog's result is not checked; any non-empty SelectedPath left on the dialog is
            // taken, and a trailing backslash is appended, so D:\Import becomes D:\Import\.
            this.FolderBrowserDialog.ShowDialog();
            if (this.FolderBrowserDialog.SelectedPath != "")
            {
                this.DirectoryTextBox.Text = this.FolderBrowserDialog.SelectedPath + "\\";

            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // The delimiter is saved further down whatever the file type; this check applies only
            // while the delimited text radio is checked.
            if (this.TxtDelRadioButton.Checked && this.DelComboBox.SelectedItem == null)
            {
                MessageBox.Show(SdlResources.getValue("strSelDelimiter"), "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return;
            }
            // Fields are written to mPosInfo one by one before the port is checked. If the port
            // check returns early, these values stay on the in-memory PosInfo but SaveInfo is not
            // called. Disabled controls are read too, so their loaded values are written back
            // unchanged.
            this.mPosInfo.FileTypeID = this.mFileType;
            this.mPosInfo.Directory = this.DirectoryTextBox.Text.Trim();
            this.mPosInfo.DateCol = Convert.ToInt32(this.DateFColComboBox.Text.Trim());
            this.mPosInfo.DateLen = Convert.ToInt32(this.DateLColComboBox.Text.Trim());
            this.mPosInfo.AccountCol = Convert.ToInt32(this.AccFColComboBox.Text.Trim());
            this.mPosInfo.AccountLen = Convert.ToInt32(this.AccLColComboBox.Text.Trim());
            this.mPosInfo.SplitLen = Convert.ToInt32(this.SplitLColComboBox.Text.Trim());
            this.mPosInfo.SplitCol = Convert.ToInt32(this.SplitFColComboBox.Text.Trim());
            this.mPosInfo.RoomLen = Convert.ToInt32(this.RoomLColComboBox.Text.Trim());
            this.mPosInfo.RoomCol = Convert.ToInt32(this.RoomFColComboBox.Text.Trim());
            this.mPosInfo.TermCol = Convert.ToInt32(this.TermFColComboBox.Text.Trim());
            this.mPosInfo.TermLen = Convert.ToInt32(this.TermLColComboBox.Text.Trim());
            this.mPosInfo.TipCol = Convert.ToInt32(this.TipFColComboBox.Text.Trim());
            this.mPosInfo.TipLen = Convert.ToInt32(this.TipLColComboBox.Text.Trim());
            this.mPosInfo.VatCol = Convert.ToInt32(this.VatFColComboBox.Text.Trim());
            this.mPosInfo.VatLen = Convert.ToInt32(this.VatLColComboBox.Text.Trim());
            this.mPosInfo.ExcLen = Convert.ToInt32(this.ExcLColComboBox.Text.Trim());
            this.mPosInfo.ExcCol = Convert.ToInt32(this.ExcFColComboBox.Text.Trim());
            this.mPosInfo.RecLen = Convert.ToInt32(this.RecLColComboBox.Text.Trim());
            this.mPosInfo.RecCol = Convert.ToInt32(this.RecFColComboBox.Text.Trim());
            // An empty port reverts to 1600, the same default PopulateBoxes shows. Non-numeric
            // or out of range text shows a message and nothing is saved.
            if (this.PortTextBox.Text.Trim() == "") { this.PortTextBox.Text = "1600"; }
            int tPort;
            if (!int.TryParse(this.PortTextBox.Text.Trim(), out tPort))
            {
                MessageBox.Show("Please enter a valid port number.", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return;
            }
            this.mPosInfo.Port = tPort;
            // -1 is saved when no product is selected; otherwise the mProdID of the selected entry
            // replaces it.
            this.mPosInfo.ProductID = -1;
            if (this.ProductComboBox.SelectedItem != null)
            {
                ProductStruct tProdStruct = (ProductStruct)this.ProductComboBox.SelectedItem;
                this.mPosInfo.ProductID = tProdStruct.mProdID;
            }
            DelimiterStruct delimiterSrtuct = (DelimiterStruct) this.DelComboBox.SelectedItem;
            this.mPosInfo.Delimiter = delimiterSrtuct.mDelimiter;
            // SaveInfo persists the updated record, and the form closes only after it returns.
            this.mPosInfo.SaveInfo();
            this.Close();
        }

        private void TerminalsButton_Click(object sender, EventArgs e)
        {
            // Opens the terminals form as a modal dialog owned by this form; nothing from it is
            // read back here.
            SharedUtils.SuhTerminalsForm tTerminalsForm = new SharedUtils.SuhTerminalsForm();
            tTerminalsForm.ShowDialog(this);
        }

    }
}
