/*
 * Edits point-of-sale terminals in one dialog. The list box holds the terminals
 * SdlPosTerminals.LoadAll returns, and selecting one reloads it and fills the fields and the
 * category grid through ShowTerminal, which also makes it the current mTerminal that Save and
 * Delete act on. Saving first stores the terminal's own fields through SdlPosTerminal.Save. Only
 * when that succeeds does it load the server's record for that id, rebuild the record's
 * category-to-storage-area links from the grid and write it back with SaveTerminal. Save and
 * Delete both end by reloading the list, which reselects the saved terminal or falls back to a
 * blank new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace SharedUtils
{
    /// <summary>
    /// The POS terminals of the interface (SdPosTerminals), opened by the Terminals button of SuhPosSetupForm:
    /// the list of terminals, and the name, number, revenue centre and active flag of the selected one,
    /// saved and deleted through SdlPosTerminal, and the storage area each category sells from at the terminal
    /// (SxCategoryStorageArea, saved with the terminal by the server's SdhTerminals.Save); the product trees show
    /// a category only where this machine's terminal has it. (Missing from SharedUtils; ObvoTec is its only caller.)
    /// </summary>
    public class SuhTerminalsForm : JalvaVel.FormTemplate
    {
        private ListBox TerminalsListBox;
        private Label NameLabel;
        private TextBox NameTextBox;
        private Label NumberLabel;
        private TextBox NumberTextBox;
        private Label RevenueLabel;
        private ComboBox RevenueComboBox;
        private CheckBox ActiveCheckBox;
        private Button NewButton;
        private Button SaveButton;
        private Button DeleteButton;
        private Button CloseButton;
        private DataGridView CategoriesGrid;
        private DataGridViewComboBoxColumn StorageAreaColumn;
        /// <summary>
        /// The terminal the fields show and the buttons act on; ShowTerminal replaces it whenever a
        /// terminal is selected or a new one is started.
        /// </summary>
        private SdlPosTerminal mTerminal;

        public SuhTerminalsForm()
        {
            InitializeComponent();
            mTerminal.Initialise();
            // Without an active database the lists and grid stay empty and no terminal is loaded.
            if (!JalvaVel.SdlDB.Active)
                return;
            foreach (SdlPosTerminals.POSItem lItem in SdlPosTerminals.LoadPOSRevenues())
                RevenueComboBox.Items.Add(lItem);
            // The empty first entry lets a category row show, and be set to, no storage area; only
            // the names of active areas follow it.
            StorageAreaColumn.Items.Add("");
            StorageAreaColumn.Items.AddRange(JalvaVel.SdlCache.StorageAreas.Where(A => A.IsActive).Select(A => A.Name).ToArray());
            foreach (SdhProductType lType in JalvaVel.SdlCache.ProductTypes.Where(T => T.IsActive && !T.IsAccommodation && !T.IsConference))
                CategoriesGrid.Rows[CategoriesGrid.Rows.Add(lType.Name)].Tag = lType.ProductTypeID;
            LoadTerminals(-1);
        }

        /// <summary>Reloads the list and selects the terminal with this id (none: a new terminal).</summary>
        private void LoadTerminals(int pSelectID)
        {
            SdlPosTerminals lTerminals = new SdlPosTerminals();
            lTerminals.LoadAll();
            TerminalsListBox.Items.Clear();
            if (lTerminals.PosTerminals != null)
            {
                foreach (SdlPosTerminal lTerminal in lTerminals.PosTerminals)
                {
                    int lIndex = TerminalsListBox.Items.Add(new TerminalItem(lTerminal));
                    // Setting SelectedIndex raises SelectedIndexChanged, so the handler reloads
                    // and shows the matched terminal.
                    if (lTerminal.PosTerminalID == pSelectID)
                        TerminalsListBox.SelectedIndex = lIndex;
                }
            }
            // With -1, or with an id no longer in the list (as after a delete), nothing is
            // selected and a blank new terminal is shown instead.
            if (TerminalsListBox.SelectedIndex < 0)
                ShowTerminal(NewTerminal());
        }

        private static SdlPosTerminal NewTerminal()
        {
            SdlPosTerminal lTerminal = new SdlPosTerminal();
            lTerminal.Initialise();
            return lTerminal;
        }

        private void ShowTerminal(SdlPosTerminal pTerminal)
        {
            mTerminal = pTerminal;
            NameTextBox.Text = pTerminal.TermName;
            NumberTextBox.Text = pTerminal.TermNo;
            ActiveCheckBox.Checked = pTerminal.IsActive;
            RevenueComboBox.SelectedIndex = -1;
            for (int i = 0; i < RevenueComboBox.Items.Count; i++)
            {
                if (((SdlPosTerminals.POSItem)RevenueComboBox.Items[i]).ID == pTerminal.RevGroup)
                    RevenueComboBox.SelectedIndex = i;
            }
            // Only a terminal with a positive id counts as stored; DeleteButton_Click checks the
            // same bound.
            DeleteButton.Enabled = pTerminal.PosTerminalID > 0;
            // A record whose link list is null gives an empty list here, so the rows are then
            // filled from no links.
            List<CategoryStoragePrinter> lLinks = JalvaVel.SdlDB.DBServer.LoadTerminal(pTerminal.PosTerminalID).CategoryStoragePrinterList ?? new List<CategoryStoragePrinter>();
            foreach (DataGridViewRow lRow in CategoriesGrid.Rows)
                lRow.Cells[1].Value = JalvaVel.SdlCache.GetStorageAreaName(lLinks.LastOrDefault(L => L.CategoryID == (int)lRow.Tag).StorageAreaID);
        }

        private void TerminalsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TerminalsListBox.SelectedItem is TerminalItem lItem)
            {
                // The full row is loaded again, so that saving keeps what is stored now.
                SdlPosTerminal lTerminal = lItem.Terminal;
                lTerminal.Load(lTerminal.PosTerminalID);
                ShowTerminal(lTerminal);
            }
        }

        private void NewButton_Click(object sender, EventArgs e)
        {
            // Clearing the selection raises SelectedIndexChanged with no item, which the handler
            // ignores, so the blank terminal shown next is not overwritten.
            TerminalsListBox.SelectedIndex = -1;
            ShowTerminal(NewTerminal());
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            mTerminal.TermName = NameTextBox.Text.Trim();
            mTerminal.TermNo = NumberTextBox.Text.Trim();
            mTerminal.IsActive = ActiveCheckBox.Checked;
            // With no revenue centre chosen, the terminal keeps the RevGroup it already had.
            if (RevenueComboBox.SelectedItem != null)
                mTerminal.RevGroup = ((SdlPosTerminals.POSItem)RevenueComboBox.SelectedItem).ID;
            // The links are written only after the terminal itself is stored, because they are
            // read and saved through the server record loaded by mTerminal.PosTerminalID.
            if (mTerminal.Save())
            {
                // the categories' storage areas: the rows of the grid replace the terminal's links of those categories
                CategoriesGrid.EndEdit();
                // EndEdit above commits a cell still being edited, so its chosen area is the one
                // read below.
                SdhTerminal lTerminal = JalvaVel.SdlDB.DBServer.LoadTerminal(mTerminal.PosTerminalID);
                List<int> lShown = CategoriesGrid.Rows.Cast<DataGridViewRow>().Select(R => (int)R.Tag).ToList();
                // Links of categories that have no row in the grid (inactive, accommodation or
                // conference types) are carried over unchanged.
                List<CategoryStoragePrinter> lLinks = lTerminal.CategoryStoragePrinterList.Where(L => !lShown.Contains(L.CategoryID)).ToList();
                foreach (DataGridViewRow lRow in CategoriesGrid.Rows)
                {
                    // Starting from the category's last link keeps its other fields; only its
                    // category and storage area are set from the row.
                    CategoryStoragePrinter lLink = lTerminal.CategoryStoragePrinterList.LastOrDefault(L => L.CategoryID == (int)lRow.Tag);
                    lLink.CategoryID = (int)lRow.Tag;
                    lLink.StorageAreaID = JalvaVel.SdlCache.GetStorageAreaID(lRow.Cells[1].Value as string);
                    // A row whose area maps to an id of zero or less adds no link, so that
                    // category loses its link on this terminal.
                    if (lLink.StorageAreaID > 0)
                        lLinks.Add(lLink);
                }
                lTerminal.CategoryStoragePrinterList = lLinks;
                JalvaVel.SdlDB.DBServer.SaveTerminal(ref lTerminal);
                // The cached terminal list no longer matches what was just stored, so it is
                // emptied.
                JalvaVel.SdlCache.Terminals = null;
                // Reselecting the saved id makes the handler reload it and its links from storage.
                LoadTerminals(mTerminal.PosTerminalID);
            }
            else
                MessageBox.Show(this, "The terminal was not saved: it needs a name and a number.", "Terminals", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (mTerminal.PosTerminalID <= 0)
                return;
            if (MessageBox.Show(this, "Delete terminal " + mTerminal.TermName + " ?", "Terminals", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            mTerminal.Delete();
            // The deleted id is no longer listed, so the form falls back to a blank new terminal.
            LoadTerminals(-1);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>A terminal in the list, shown by name and number.</summary>
        private class TerminalItem
        {
            public SdlPosTerminal Terminal;
            public TerminalItem(SdlPosTerminal pTerminal) { Terminal = pTerminal; }
            /// <summary>
            /// The list box shows this text, for example Bar (2) for the name Bar and the number 2.
            /// </summary>
            public override string ToString() { return Terminal.TermName + " (" + Terminal.TermNo + ")"; }
        }

        /// <summary>
        /// Column 0 is the read-only category name and column 1 the storage area combo, the index
        /// the other methods read. Users cannot add or delete rows, so every row keeps the Tag that
        /// the constructor set.
        /// </summary>
        private void InitializeComponent()
        {
            this.TerminalsListBox = new ListBox();
            this.NameLabel = new Label();
            this.NameTextBox = new TextBox();
            this.NumberLabel = new Label();
            this.NumberTextBox = new TextBox();
            this.RevenueLabel = new Label();
            this.RevenueComboBox = new ComboBox();
            this.ActiveCheckBox = new CheckBox();
            this.NewButton = new Button();
            this.SaveButton = new Button();
            this.DeleteButton = new Button();
            this.CloseButton = new Button();
            this.CategoriesGrid = new DataGridView();
            this.StorageAreaColumn = new DataGridViewComboBoxColumn();
            this.SuspendLayout();
            this.TerminalsListBox.Location = new System.Drawing.Point(12, 12);
            this.TerminalsListBox.Size = new System.Drawing.Size(200, 200);
            this.TerminalsListBox.Name = "TerminalsListBox";
            this.TerminalsListBox.SelectedIndexChanged += new EventHandler(this.TerminalsListBox_SelectedIndexChanged);
            this.NameLabel.Location = new System.Drawing.Point(225, 15);
            this.NameLabel.Size = new System.Drawing.Size(90, 20);
            this.NameLabel.Text = "Name";
            this.NameTextBox.Location = new System.Drawing.Point(320, 12);
            this.NameTextBox.Size = new System.Drawing.Size(160, 20);
            this.NameTextBox.Name = "NameTextBox";
            this.NumberLabel.Location = new System.Drawing.Point(225, 45);
            this.NumberLabel.Size = new System.Drawing.Size(90, 20);
            this.NumberLabel.Text = "Number";
            this.NumberTextBox.Location = new System.Drawing.Point(320, 42);
            this.NumberTextBox.Size = new System.Drawing.Size(160, 20);
            this.NumberTextBox.Name = "NumberTextBox";
            this.RevenueLabel.Location = new System.Drawing.Point(225, 75);
            this.RevenueLabel.Size = new System.Drawing.Size(90, 20);
            this.RevenueLabel.Text = "Revenue centre";
            this.RevenueComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.RevenueComboBox.Location = new System.Drawing.Point(320, 72);
            this.RevenueComboBox.Size = new System.Drawing.Size(160, 21);
            this.RevenueComboBox.Name = "RevenueComboBox";
            this.ActiveCheckBox.Location = new System.Drawing.Point(320, 102);
            this.ActiveCheckBox.Size = new System.Drawing.Size(160, 20);
            this.ActiveCheckBox.Text = "Active";
            this.ActiveCheckBox.Name = "ActiveCheckBox";
            this.NewButton.Location = new System.Drawing.Point(225, 190);
            this.NewButton.Size = new System.Drawing.Size(60, 23);
            this.NewButton.Text = "New";
            this.NewButton.Click += new EventHandler(this.NewButton_Click);
            this.SaveButton.Location = new System.Drawing.Point(290, 190);
            this.SaveButton.Size = new System.Drawing.Size(60, 23);
            this.SaveButton.Text = "Save";
            this.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            this.DeleteButton.Location = new System.Drawing.Point(355, 190);
            this.DeleteButton.Size = new System.Drawing.Size(60, 23);
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.Click += new EventHandler(this.DeleteButton_Click);
            this.CloseButton.Location = new System.Drawing.Point(420, 190);
            this.CloseButton.Size = new System.Drawing.Size(60, 23);
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            this.CategoriesGrid.Location = new System.Drawing.Point(12, 225);
            this.CategoriesGrid.Size = new System.Drawing.Size(468, 160);
            this.CategoriesGrid.Name = "CategoriesGrid";
            this.CategoriesGrid.AllowUserToAddRows = false;
            this.CategoriesGrid.AllowUserToDeleteRows = false;
            this.CategoriesGrid.RowHeadersVisible = false;
            this.CategoriesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.CategoriesGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Category", ReadOnly = true });
            this.StorageAreaColumn.HeaderText = "Storage area";
            this.CategoriesGrid.Columns.Add(this.StorageAreaColumn);
            this.ClientSize = new System.Drawing.Size(494, 397);
            this.Controls.AddRange(new Control[] { TerminalsListBox, NameLabel, NameTextBox, NumberLabel, NumberTextBox, RevenueLabel, RevenueComboBox, ActiveCheckBox, NewButton, SaveButton, DeleteButton, CloseButton, CategoriesGrid });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SuhTerminalsForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "POS Terminals";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
