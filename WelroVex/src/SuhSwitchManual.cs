using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// Manual card entry for the bank switch (card not swiped): the card number, expiry date (MMYY) and CVV are put on
    /// the switch form (PanNum, ExpDate, CVV), which then sends a manual transaction. Cancel leaves them empty.
    /// </summary>
    public class SuhSwitchManual : FormTemplate
    {
        private readonly SuhBankSwitch mSwitchForm;
        private TextBox textBoxPan;
        private TextBox textBoxExpDate;
        private TextBox textBoxCVV;

        public SuhSwitchManual(SuhBankSwitch pSwitchForm)
        {
            mSwitchForm = pSwitchForm;
            // Clearing the three values first means a dialog closed by Cancel or the title bar
            // leaves the switch form with no card data rather than the previous card's.
            mSwitchForm.PanNum = mSwitchForm.ExpDate = mSwitchForm.CVV = "";
            Controls.Add(new Label { Text = "Card number:", Location = new Point(12, 15), Size = new Size(90, 18) });
            // MaxLength counts any spaces typed, so grouped input leaves room for fewer than 19
            // digits.
            textBoxPan = new TextBox { Name = "textBoxPan", MaxLength = 19, Location = new Point(110, 12), Size = new Size(160, 20) };
            Controls.Add(new Label { Text = "Expiry (MMYY):", Location = new Point(12, 41), Size = new Size(90, 18) });
            textBoxExpDate = new TextBox { Name = "textBoxExpDate", MaxLength = 4, Location = new Point(110, 38), Size = new Size(60, 20) };
            Controls.Add(new Label { Text = "CVV:", Location = new Point(12, 67), Size = new Size(90, 18) });
            textBoxCVV = new TextBox { Name = "textBoxCVV", MaxLength = 4, UseSystemPasswordChar = true, Location = new Point(110, 64), Size = new Size(60, 20) };
            Button lOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(114, 96), Size = new Size(75, 23) };
            lOK.Click += buttonOK_Click;
            Button lCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 96), Size = new Size(75, 23) };
            Controls.AddRange(new Control[] { textBoxPan, textBoxExpDate, textBoxCVV, lOK, lCancel });
            AcceptButton = lOK;
            CancelButton = lCancel;
            ClientSize = new Size(282, 128);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SuhSwitchManual";
            Text = "Manual Card Entry";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Spaces are stripped so grouped input such as "4111 1111 1111 1111" passes the digit
            // check and is stored as 16 digits.
            string lPan = textBoxPan.Text.Replace(" ", "");
            // Card number needs at least 12 digits, expiry exactly 4 digits and CVV 3 or 4 digits.
            // Any failure keeps the dialog open and writes nothing.
            if (lPan.Length < 12 || !lPan.All(char.IsDigit) || textBoxExpDate.Text.Length != 4 || !textBoxExpDate.Text.All(char.IsDigit)
                || textBoxCVV.Text.Length < 3 || !textBoxCVV.Text.All(char.IsDigit))
            {
                MessageBox.Show(this, "Please enter the card number, the expiry date as MMYY and the CVV.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The switch form's values are written only on this path, after every check has
            // passed.
            mSwitchForm.PanNum = lPan;
            mSwitchForm.ExpDate = textBoxExpDate.Text;
            mSwitchForm.CVV = textBoxCVV.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
