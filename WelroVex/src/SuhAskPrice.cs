/*
 * Asks the user for a price for one product, showing the product's name and description and
 * limiting what the amount box accepts. The shared OK/Cancel control calls OKClicked or
 * exitDialog. After the form closes, the caller reads OK and, when it is true, Amount.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex {
    /// <summary>
    /// Summary description for SuhAskPrice.
    /// </summary>
    public class SuhAskPrice : FormTemplate {
        /// <summary>
        /// Stays 0 until OKClicked accepts an amount.
        /// </summary>
        private decimal mAmount;
        /// <summary>
        /// Set to true only by OKClicked after a valid amount; cancel sets it back to false.
        /// </summary>
        private Boolean mOK = false;

        private System.Windows.Forms.Label DescLabel;
        private System.Windows.Forms.TextBox ProductNameTextBox;
        private System.Windows.Forms.TextBox ProductDescTextBox;
        private System.Windows.Forms.TextBox amountTextBox;
        private FennolioOkCancel FennolioOkCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public decimal Amount { get { return mAmount; } }
        public bool OK { get { return mOK; } }

        public SuhAskPrice(int productID) {
            InitializeComponent();
            if (!SdlDB.Active) {
                return;
            }
            // A productID of 0 or less leaves the name and description boxes empty.
            if (productID > 0) {
                ProductNameTextBox.Text = SdlCache.GetProductName(productID);
                ProductDescTextBox.Text = SdlCache.GetProductDescription(productID);
            }

            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(OKClicked);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(exitDialog);
            FennolioOkCancel.Changed = false;

            // The amount box is set up with the SdTransactions Amount column's UI length and the
            // characters digits, comma and period.
            FennolioValidateText.initialise(amountTextBox, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
            amountTextBox.BackColor = FennolioValidateText.BackcolorEnforced;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAskPrice));
            this.DescLabel = new System.Windows.Forms.Label();
            this.ProductNameTextBox = new System.Windows.Forms.TextBox();
            this.ProductDescTextBox = new System.Windows.Forms.TextBox();
            this.amountTextBox = new System.Windows.Forms.TextBox();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.SuspendLayout();
            // 
            // DescLabel
            // 
            resources.ApplyResources(this.DescLabel, "DescLabel");
            this.DescLabel.Name = "DescLabel";
            // 
            // ProductNameTextBox
            // 
            resources.ApplyResources(this.ProductNameTextBox, "ProductNameTextBox");
            this.ProductNameTextBox.Name = "ProductNameTextBox";
            // 
            // ProductDescTextBox
            // 
            resources.ApplyResources(this.ProductDescTextBox, "ProductDescTextBox");
            this.ProductDescTextBox.Name = "ProductDescTextBox";
            // 
            // amountTextBox
            // 
            resources.ApplyResources(this.amountTextBox, "amountTextBox");
            this.amountTextBox.Name = "amountTextBox";
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // SuhAskPrice
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.amountTextBox);
            this.Controls.Add(this.ProductDescTextBox);
            this.Controls.Add(this.ProductNameTextBox);
            this.Controls.Add(this.DescLabel);
            this.Name = "SuhAskPrice";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Cancel path: closes without an amount, so callers see OK as false.
        /// </summary>
        private void exitDialog() {
            mOK = false;
            Close();
        }

        /// <summary>
        /// Empty or negative amounts keep the dialog open with a warning; zero is accepted. Text
        /// that is not a valid number also keeps the dialog open with a warning.
        /// </summary>
        private void OKClicked() {
            if (amountTextBox.Text != "") {
                decimal parsedAmount;
                // TryParse uses the current culture with thousands separators allowed, so under a
                // culture where comma groups digits "1,000" parses as 1000.
                if (decimal.TryParse(amountTextBox.Text, out parsedAmount) && parsedAmount >= 0) {
                    mOK = true;
                    mAmount = parsedAmount;
                }
                else {
                    MessageBox.Show(this,SdlResources.getValue("strEnterAmtFree"),SdlResources.getValue("strHEnterPrice"),MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    amountTextBox.Focus();
                    return;
                }
            }
            else {
                MessageBox.Show(this,SdlResources.getValue("strEnterAmtFree"),SdlResources.getValue("strHEnterPrice"),MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                amountTextBox.Focus();
                return;
            }
            // Reached only after an amount has been accepted.
            Close();
        }
    }
}
