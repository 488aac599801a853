using System;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// A message box with up to three buttons labelled by the caller; an empty label leaves that button out.
    /// Result holds the label of the button pressed, or an empty string when the box is closed without a choice.
    /// </summary>
    public class LordaliaMessageBox : Form
    {
        public string Result = string.Empty;
        // the three buttons, left to right (callers compare Result with their Text)
        public Button btn1 = new Button(), btn2 = new Button(), btn3 = new Button();

        public LordaliaMessageBox(string pMessage, string pCaption, string pButton1, string pButton2, string pButton3)
        {
            Text = pCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            Width = 420;
            Height = 200;
            Label lLabel = new Label();
            lLabel.Text = pMessage;
            lLabel.Dock = DockStyle.Fill;
            lLabel.Padding = new Padding(10);
            FlowLayoutPanel lButtons = new FlowLayoutPanel();
            lButtons.Dock = DockStyle.Bottom;
            lButtons.FlowDirection = FlowDirection.RightToLeft;
            lButtons.Height = 40;
            btn1.Text = pButton1;
            btn2.Text = pButton2;
            btn3.Text = pButton3;
            foreach (Button lButton in new[] { btn3, btn2, btn1 })
            {
                if (string.IsNullOrEmpty(lButton.Text))
                    continue;
                lButton.Click += (s, e) => { Result = ((Button)s).Text; Close(); };
                lButtons.Controls.Add(lButton);
            }
            Controls.Add(lLabel);
            Controls.Add(lButtons);
        }
    }
}
