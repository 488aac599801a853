/*
 * Asks for the number of adults and of three child categories, starting from the counts passed to
 * the constructor. The child labels are taken from the active venue's texts. Every text box raises
 * the same change handler, which re-reads all four boxes into the fields shown by the public
 * properties. Add closes the form and keeps those values, while Cancel resets all four values to
 * zero before closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;


namespace WelroVex
{
    public class FennolioAskPaxPrice : JalvaVel.FormTemplate
    {
        #region VARIABLES

        /// <summary>
        /// Hold the counts last parsed from the text boxes. They stay 0 when the database is not
        /// active, because the constructor returns early.
        /// </summary>
        int mAdults;
        short mChild1;
        short mChild2;
        short mChild3;

        private System.Windows.Forms.Label AdultsLabel;
        private System.Windows.Forms.Label Child3Label;
        private System.Windows.Forms.Label Child2Label;
        private System.Windows.Forms.Label Child1Label;
        private System.Windows.Forms.TextBox AdultsPaxTextBox;
        private System.Windows.Forms.Label PaxLabel;
        private System.Windows.Forms.TextBox Child1PaxTextBox;
        private System.Windows.Forms.TextBox Child2PaxTextBox;
        private System.Windows.Forms.TextBox Child3PaxTextBox;
        private System.Windows.Forms.Button CloseTranButton;
        private System.Windows.Forms.Button AddTranButton;
        private System.ComponentModel.Container components = null;

        public int Adults
        {
            get { return mAdults; }
        }
        public short Child1
        {
            get { return mChild1; }
        }
        public short Child2
        {
            get { return mChild2; }
        }
        public short Child3
        {
            get { return mChild3; }
        }
   
        #endregion


        #region PROCEDURES
        
        public FennolioAskPaxPrice(int pProductID, int pRateNameID, int pAdults, short pChild1, short pChild2, short pChild3)
        {
            InitializeComponent();
            if (!SdlDB.Active) { return; }

            Child1Label.Text = SdlCache.ActiveVenueChild1Text + " :";
            Child2Label.Text = SdlCache.ActiveVenueChild2Text + " :";
            Child3Label.Text = SdlCache.ActiveVenueChild3Text + " :";
            // The handler is already wired, so each assignment that changes a box's text refreshes
            // the fields. For example, pAdults = 2 changes "0" to "2" and sets mAdults to 2. A
            // value of 0 raises no event, but the field is already 0.
            AdultsPaxTextBox.Text = pAdults.ToString();
            Child1PaxTextBox.Text = pChild1.ToString();
            Child2PaxTextBox.Text = pChild2.ToString();
            Child3PaxTextBox.Text = pChild3.ToString();
            // Each box is limited to digits and to the length of the matching SdReservations
            // column.
            JalvaVel.FennolioValidateText.initialise(AdultsPaxTextBox, SdlCache.UIColumnLength("SdReservations", "Adults"), "0-9", true);
            JalvaVel.FennolioValidateText.initialise(Child1PaxTextBox, SdlCache.UIColumnLength("SdReservations", "Child1"), "0-9", true);
            JalvaVel.FennolioValidateText.initialise(Child2PaxTextBox, SdlCache.UIColumnLength("SdReservations", "Child2"), "0-9", true);
            JalvaVel.FennolioValidateText.initialise(Child3PaxTextBox, SdlCache.UIColumnLength("SdReservations", "Child3"), "0-9", true);
        }

        #endregion


        #region EVENTS
        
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
            this.AdultsLabel = new System.Windows.Forms.Label();
            this.Child3Label = new System.Windows.Forms.Label();
            this.Child2Label = new System.Windows.Forms.Label();
            this.Child1Label = new System.Windows.Forms.Label();
            this.AdultsPaxTextBox = new System.Windows.Forms.TextBox();
            this.PaxLabel = new System.Windows.Forms.Label();
            this.Child1PaxTextBox = new System.Windows.Forms.TextBox();
            this.Child2PaxTextBox = new System.Windows.Forms.TextBox();
            this.Child3PaxTextBox = new System.Windows.Forms.TextBox();
            this.CloseTranButton = new System.Windows.Forms.Button();
            this.AddTranButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AdultsLabel
            // 
            this.AdultsLabel.Location = new System.Drawing.Point(12, 38);
            this.AdultsLabel.Name = "AdultsLabel";
            this.AdultsLabel.Size = new System.Drawing.Size(140, 20);
            this.AdultsLabel.TabIndex = 1;
            this.AdultsLabel.Text = "Adults :";
            this.AdultsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Child3Label
            // 
            this.Child3Label.Location = new System.Drawing.Point(12, 128);
            this.Child3Label.Name = "Child3Label";
            this.Child3Label.Size = new System.Drawing.Size(140, 20);
            this.Child3Label.TabIndex = 2;
            this.Child3Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Child2Label
            // 
            this.Child2Label.Location = new System.Drawing.Point(12, 98);
            this.Child2Label.Name = "Child2Label";
            this.Child2Label.Size = new System.Drawing.Size(140, 20);
            this.Child2Label.TabIndex = 3;
            this.Child2Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Child1Label
            // 
            this.Child1Label.Location = new System.Drawing.Point(12, 68);
            this.Child1Label.Name = "Child1Label";
            this.Child1Label.Size = new System.Drawing.Size(140, 20);
            this.Child1Label.TabIndex = 4;
            this.Child1Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AdultsPaxTextBox
            // 
            this.AdultsPaxTextBox.Location = new System.Drawing.Point(157, 39);
            this.AdultsPaxTextBox.Name = "AdultsPaxTextBox";
            this.AdultsPaxTextBox.Size = new System.Drawing.Size(67, 20);
            this.AdultsPaxTextBox.TabIndex = 0;
            this.AdultsPaxTextBox.Text = "0";
            this.AdultsPaxTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AdultsPaxTextBox.TextChanged += new System.EventHandler(this.Child3PaxTextBox_TextChanged);
            // 
            // PaxLabel
            // 
            this.PaxLabel.Location = new System.Drawing.Point(157, 16);
            this.PaxLabel.Name = "PaxLabel";
            this.PaxLabel.Size = new System.Drawing.Size(67, 20);
            this.PaxLabel.TabIndex = 6;
            this.PaxLabel.Text = "Pax :";
            this.PaxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Child1PaxTextBox
            // 
            this.Child1PaxTextBox.Location = new System.Drawing.Point(157, 69);
            this.Child1PaxTextBox.Name = "Child1PaxTextBox";
            this.Child1PaxTextBox.Size = new System.Drawing.Size(67, 20);
            this.Child1PaxTextBox.TabIndex = 1;
            this.Child1PaxTextBox.Text = "0";
            this.Child1PaxTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Child1PaxTextBox.TextChanged += new System.EventHandler(this.Child3PaxTextBox_TextChanged);
            // 
            // Child2PaxTextBox
            // 
            this.Child2PaxTextBox.Location = new System.Drawing.Point(157, 99);
            this.Child2PaxTextBox.Name = "Child2PaxTextBox";
            this.Child2PaxTextBox.Size = new System.Drawing.Size(67, 20);
            this.Child2PaxTextBox.TabIndex = 2;
            this.Child2PaxTextBox.Text = "0";
            this.Child2PaxTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Child2PaxTextBox.TextChanged += new System.EventHandler(this.Child3PaxTextBox_TextChanged);
            // 
            // Child3PaxTextBox
            // 
            this.Child3PaxTextBox.Location = new System.Drawing.Point(157, 129);
            this.Child3PaxTextBox.Name = "Child3PaxTextBox";
            this.Child3PaxTextBox.Size = new System.Drawing.Size(67, 20);
            this.Child3PaxTextBox.TabIndex = 3;
            this.Child3PaxTextBox.Text = "0";
            this.Child3PaxTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Child3PaxTextBox.TextChanged += new System.EventHandler(this.Child3PaxTextBox_TextChanged);
            // 
            // CloseTranButton
            // 
            this.CloseTranButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseTranButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CloseTranButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseTranButton.Location = new System.Drawing.Point(134, 154);
            this.CloseTranButton.Name = "CloseTranButton";
            this.CloseTranButton.Size = new System.Drawing.Size(90, 25);
            this.CloseTranButton.TabIndex = 5;
            this.CloseTranButton.Text = "Cancel";
            this.CloseTranButton.Click += new System.EventHandler(this.CloseTranButton_Click);
            // 
            // AddTranButton
            // 
            this.AddTranButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddTranButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.AddTranButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddTranButton.Location = new System.Drawing.Point(12, 154);
            this.AddTranButton.Name = "AddTranButton";
            this.AddTranButton.Size = new System.Drawing.Size(90, 25);
            this.AddTranButton.TabIndex = 4;
            this.AddTranButton.Text = "Add";
            this.AddTranButton.Click += new System.EventHandler(this.AddTranButton_Click);
            // 
            // FennolioAskPaxPrice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(236, 191);
            this.ControlBox = false;
            this.Controls.Add(this.CloseTranButton);
            this.Controls.Add(this.AddTranButton);
            this.Controls.Add(this.Child3PaxTextBox);
            this.Controls.Add(this.Child2PaxTextBox);
            this.Controls.Add(this.Child1PaxTextBox);
            this.Controls.Add(this.AdultsPaxTextBox);
            this.Controls.Add(this.PaxLabel);
            this.Controls.Add(this.Child1Label);
            this.Controls.Add(this.Child2Label);
            this.Controls.Add(this.Child3Label);
            this.Controls.Add(this.AdultsLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FennolioAskPaxPrice";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enter number of people";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void CloseTranButton_Click(object sender, EventArgs e)
        {
            // Zeroes all counts, so a caller reading the properties after Cancel sees no people.
            mAdults = 0;
            mChild1 = 0;
            mChild2 = 0;
            mChild3 = 0;
            this.Close();
        }

        private void AddTranButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// All four boxes are parsed on each change, not only the box that raised the event. An
        /// empty or blank box gives 0. Child values are converted to short to match their fields.
        /// </summary>
        private void Child3PaxTextBox_TextChanged(object sender, EventArgs e)
        {
            mAdults = 0;
            if (AdultsPaxTextBox.Text != "" && AdultsPaxTextBox.Text.Trim().Length > 0 && (Convert.ToInt32(AdultsPaxTextBox.Text) >= 0))
                 mAdults = Convert.ToInt32(AdultsPaxTextBox.Text);
            mChild1 = 0;
            if (Child1PaxTextBox.Text != "" && Child1PaxTextBox.Text.Trim().Length > 0 && (Convert.ToInt32(Child1PaxTextBox.Text) >= 0))
                 mChild1 = Convert.ToInt16(Child1PaxTextBox.Text);
            mChild2 = 0;
            if (Child2PaxTextBox.Text != "" && Child2PaxTextBox.Text.Trim().Length > 0 && (Convert.ToInt32(Child2PaxTextBox.Text) >= 0))
                mChild2 = Convert.ToInt16(Child2PaxTextBox.Text);
            mChild3 = 0;
            if (Child3PaxTextBox.Text != "" && Child3PaxTextBox.Text.Trim().Length > 0 && (Convert.ToInt32(Child3PaxTextBox.Text) >= 0))
                mChild3 = Convert.ToInt16(Child3PaxTextBox.Text);
        }

        #endregion
    }
}
