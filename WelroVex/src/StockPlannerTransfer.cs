/*
 * Dialog that moves units of one planner product from one of its storage areas to another on an
 * effective date. The constructor fills both area lists from the product's StorageAreas in the
 * same order, so an index in the From list is also an index into StorageAreas.
 * FromComboBox_SelectedIndexChanged uses that to cap the units at the area's stock on hand.
 * TransferButton_Click sends a single StockTransferInfo to the server, shows any message it
 * returns and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// The stock planner's Transfer button (StockPlanner.cs): moves units of one product from one of its storage areas
    /// to another on a date, as the stock transfer form does (GoodsOnHand.SaveStockTransferInfoList through the server).
    /// At most the stock on hand of the area it comes from is moved. (The form was missing from the first commit.)
    /// </summary>
    public class StockPlannerTransfer : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Its StorageAreas order matches the items of both combo boxes.
        /// </summary>
        private StockPlannerProduct mProduct;
        private Label ProductLabel;
        private Label FromLabel;
        private ComboBox FromComboBox;
        private Label ToLabel;
        private ComboBox ToComboBox;
        private Label UnitsLabel;
        private NumericUpDown UnitsNumericUpDown;
        private Label DateLabel;
        private DateTimePicker EffectiveDateTimePicker;
        private Button TransferButton;
        private Button CancelButton1;

        public StockPlannerTransfer(StockPlannerProduct pProduct)
        {
            InitializeComponent();
            mProduct = pProduct;
            // The measurement is added in brackets when present, for example "Flour (kg)".
            ProductLabel.Text = pProduct.ProductName + (string.IsNullOrEmpty(pProduct.MeasurementString) ? "" : " (" + pProduct.MeasurementString + ")");
            // With no storage areas both lists stay empty and Transfer does nothing.
            if (pProduct.StorageAreas == null)
                return;
            foreach (StockPlannerStorageAreaInfo lArea in pProduct.StorageAreas)
            {
                // From items show the stock on hand in brackets, to at most two decimals.
                FromComboBox.Items.Add(new SdlCache.ComboStruct { mID = lArea.StorageAreaID, mDesc = lArea.StorageAreaName + "  [" + lArea.StockOnHand.ToString("0.##") + "]" });
                ToComboBox.Items.Add(new SdlCache.ComboStruct { mID = lArea.StorageAreaID, mDesc = lArea.StorageAreaName });
            }
            // Selecting index 0 raises SelectedIndexChanged, which sets the units maximum for the
            // first area.
            if (FromComboBox.Items.Count > 0)
                FromComboBox.SelectedIndex = 0;
            // The To list starts on the second area so the two lists differ by default; with only
            // one area nothing is selected there.
            if (ToComboBox.Items.Count > 1)
                ToComboBox.SelectedIndex = 1;
        }

        private void FromComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // the units are limited to what the area holds
            decimal lOnHand = FromComboBox.SelectedIndex < 0 ? 0M : mProduct.StorageAreas[FromComboBox.SelectedIndex].StockOnHand;
            // A stock on hand of zero or less sets the maximum to 0, so no units can be entered.
            UnitsNumericUpDown.Maximum = lOnHand > 0M ? lOnHand : 0M;
        }

        private void TransferButton_Click(object sender, EventArgs e)
        {
            // Nothing happens unless both areas are chosen and the units are positive.
            if (FromComboBox.SelectedIndex < 0 || ToComboBox.SelectedIndex < 0 || UnitsNumericUpDown.Value <= 0M)
                return;
            int lFromAreaID = ((SdlCache.ComboStruct)FromComboBox.SelectedItem).mID;
            int lToAreaID = ((SdlCache.ComboStruct)ToComboBox.SelectedItem).mID;
            if (lFromAreaID == lToAreaID)
            {
                MessageBox.Show(this, "Choose another storage area to transfer to.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            List<StockTransferInfo> lTransfers = new List<StockTransferInfo>();
            lTransfers.Add(new StockTransferInfo { UserID = SdlCache.ActiveUserID, ProductID = mProduct.ProductID, Units = UnitsNumericUpDown.Value,
                FromStorageAreaID = lFromAreaID, ToStorageAreaID = lToAreaID, TransferDate = EffectiveDateTimePicker.Value });
            // The destination area and date are passed again beside the list; a non-empty returned
            // string is shown, and the dialog still closes with OK.
            string lMessage = SdlDB.DBServer.SaveStockTransferInfoList(lTransfers, lToAreaID, EffectiveDateTimePicker.Value, SdlCache.ActiveUserID);
            if (!string.IsNullOrEmpty(lMessage))
                MessageBox.Show(this, lMessage, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButton1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The From handler is wired here, before the constructor fills the lists, so the first
        /// selection already sets the units maximum.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProductLabel = new Label();
            this.FromLabel = new Label();
            this.FromComboBox = new ComboBox();
            this.ToLabel = new Label();
            this.ToComboBox = new ComboBox();
            this.UnitsLabel = new Label();
            this.UnitsNumericUpDown = new NumericUpDown();
            this.DateLabel = new Label();
            this.EffectiveDateTimePicker = new DateTimePicker();
            this.TransferButton = new Button();
            this.CancelButton1 = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.UnitsNumericUpDown)).BeginInit();
            this.SuspendLayout();
            this.ProductLabel.Location = new Point(12, 12);
            this.ProductLabel.Size = new Size(330, 20);
            this.ProductLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.FromLabel.Location = new Point(12, 44);
            this.FromLabel.Size = new Size(100, 20);
            this.FromLabel.Text = "From";
            this.FromComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.FromComboBox.Location = new Point(118, 41);
            this.FromComboBox.Size = new Size(224, 21);
            this.FromComboBox.SelectedIndexChanged += new EventHandler(this.FromComboBox_SelectedIndexChanged);
            this.ToLabel.Location = new Point(12, 74);
            this.ToLabel.Size = new Size(100, 20);
            this.ToLabel.Text = "To";
            this.ToComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ToComboBox.Location = new Point(118, 71);
            this.ToComboBox.Size = new Size(224, 21);
            this.UnitsLabel.Location = new Point(12, 104);
            this.UnitsLabel.Size = new Size(100, 20);
            this.UnitsLabel.Text = "Units";
            this.UnitsNumericUpDown.DecimalPlaces = 2;
            this.UnitsNumericUpDown.Location = new Point(118, 101);
            this.UnitsNumericUpDown.Size = new Size(100, 20);
            this.DateLabel.Location = new Point(12, 134);
            this.DateLabel.Size = new Size(100, 20);
            this.DateLabel.Text = "Effective date";
            this.EffectiveDateTimePicker.Location = new Point(118, 131);
            this.EffectiveDateTimePicker.Size = new Size(224, 20);
            this.TransferButton.Location = new Point(186, 168);
            this.TransferButton.Size = new Size(75, 25);
            this.TransferButton.Text = "Transfer";
            this.TransferButton.Click += new EventHandler(this.TransferButton_Click);
            this.CancelButton1.Location = new Point(267, 168);
            this.CancelButton1.Size = new Size(75, 25);
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.Click += new EventHandler(this.CancelButton1_Click);
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new Size(354, 205);
            this.Controls.AddRange(new Control[] { this.ProductLabel, this.FromLabel, this.FromComboBox, this.ToLabel, this.ToComboBox,
                this.UnitsLabel, this.UnitsNumericUpDown, this.DateLabel, this.EffectiveDateTimePicker, this.TransferButton, this.CancelButton1 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Stock transfer";
            ((System.ComponentModel.ISupportInitialize)(this.UnitsNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
