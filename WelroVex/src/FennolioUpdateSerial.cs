using System;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// The login's serial label (left click): shows the venue's serial number (SdlVenueInfo.ExpireValue, shown as "s/n")
    /// and saves the one the user types in (as issued by support) on the venue; the server reads and checks it as before.
    /// (The form was missing from the first commit.)
    /// </summary>
    public class FennolioUpdateSerial : JalvaVel.FormTemplate
    {
        private Label SerialLabel;
        private TextBox SerialTextBox;
        private Button OKButton;
        private Button CancelButton1;

        public FennolioUpdateSerial()
        {
            InitializeComponent();
            if (!SdlDB.Active)
                return;
            SerialTextBox.Text = SdlDB.DBServer.GetActiveVenue().ExpireValue;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (SerialTextBox.Text.Trim().Length == 0)
                return;
            SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();
            if (lVenue.ExpireValue != SerialTextBox.Text.Trim())
            {
                lVenue.ExpireValue = SerialTextBox.Text.Trim();
                if (!SdlDB.DBServer.SaveVenueInfo(ref lVenue))
                {
                    MessageBox.Show(this, "The serial number could not be saved !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                SdlDB.DBServer.AddActivity("Serial number updated", ActivityCategory.Venue, -1, SdlCache.ActiveUserID);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButton1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.SerialLabel = new Label();
            this.SerialTextBox = new TextBox();
            this.OKButton = new Button();
            this.CancelButton1 = new Button();
            this.SuspendLayout();
            this.SerialLabel.Location = new Point(12, 15);
            this.SerialLabel.Size = new Size(90, 20);
            this.SerialLabel.Text = "Serial number";
            this.SerialTextBox.Location = new Point(108, 12);
            this.SerialTextBox.Size = new Size(314, 20);
            this.OKButton.Location = new Point(266, 46);
            this.OKButton.Size = new Size(75, 25);
            this.OKButton.Text = "OK";
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CancelButton1.Location = new Point(347, 46);
            this.CancelButton1.Size = new Size(75, 25);
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.Click += new EventHandler(this.CancelButton1_Click);
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new Size(434, 83);
            this.Controls.AddRange(new Control[] { this.SerialLabel, this.SerialTextBox, this.OKButton, this.CancelButton1 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Serial number";
            this.ResumeLayout(false);
        }
    }
}
