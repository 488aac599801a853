using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// A message with three answers named by the caller (e.g. Ignore / Continue / Cancel). Result is the text of the
    /// button pressed, the third when the dialog is closed otherwise.
    /// </summary>
    public class SemperMessageBox : FormTemplate
    {
        public string Result { get; private set; }

        public SemperMessageBox(string pMessage, string pCaption, string pButton1, string pButton2, string pButton3)
        {
            Label lMessage = new Label { Name = "labelMessage", Text = pMessage, Location = new Point(12, 12), Size = new Size(420, 90) };
            Controls.Add(lMessage);
            string[] lButtons = { pButton1, pButton2, pButton3 };
            for (int i = 0; i < lButtons.Length; i++)
            {
                string lText = lButtons[i];
                Button lButton = new Button { Name = "button" + (i + 1), Text = lText, Location = new Point(195 + i * 81, 110), Size = new Size(75, 23) };
                lButton.Click += (s, e) => { Result = lText; DialogResult = DialogResult.OK; };
                Controls.Add(lButton);
                if (i == 2)
                    CancelButton = lButton;
            }
            Result = pButton3;
            ClientSize = new Size(444, 145);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SemperMessageBox";
            Text = pCaption;
        }
    }
}
