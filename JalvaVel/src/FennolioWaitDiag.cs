using System.Drawing;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// A small window showing a message while a long task runs: shown when made, its message changed with changeLabel
    /// and closed with kill.
    /// </summary>
    public class FennolioWaitDiag : Form
    {
        private readonly Label mLabel;

        public FennolioWaitDiag(string pMessage, string pTitle)
        {
            Text = pTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(360, 80);
            mLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = pMessage };
            Controls.Add(mLabel);
            Show();
            Refresh();
        }

        /// <summary>The message shown now.</summary>
        public string PromptLabelText
        {
            get { return mLabel.Text; }
        }

        public void changeLabel(string pMessage)
        {
            mLabel.Text = pMessage;
            Refresh();
        }

        public void kill()
        {
            Close();
            Dispose();
        }
    }
}
