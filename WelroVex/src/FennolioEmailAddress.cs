using System;
using System.Windows.Forms;

namespace WelroVex
{
    /// <summary>
    /// An e-mail address box with a send button beside it (SuhContact's general tab): EmailTextBox is bound to the
    /// contact's address by initialise; the button (hidden by ShowSendButt = false) opens a new mail to the address in
    /// the PC's mail program. (The control was missing from the first commit.)
    /// </summary>
    public class FennolioEmailAddress : UserControl
    {
        public TextBox EmailTextBox;
        private Button SendButton;
        private string mFromEmailAddress = "";

        public FennolioEmailAddress()
        {
            EmailTextBox = new TextBox { Name = "EmailTextBox", Location = new System.Drawing.Point(0, 0), Size = new System.Drawing.Size(200, 20),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            SendButton = new Button { Name = "SendButton", Text = "...", Location = new System.Drawing.Point(203, 0), Size = new System.Drawing.Size(25, 20),
                Anchor = AnchorStyles.Top | AnchorStyles.Right };
            SendButton.Click += new EventHandler(SendButton_Click);
            Size = new System.Drawing.Size(228, 21);
            Controls.Add(EmailTextBox);
            Controls.Add(SendButton);
        }

        public string EmailAddress
        {
            get { return EmailTextBox.Text; }
            set { EmailTextBox.Text = value; }
        }

        public string FromEmailAddress
        {
            get { return mFromEmailAddress; }
            set { mFromEmailAddress = value ?? ""; }
        }

        public bool ShowSendButt
        {
            get { return SendButton.Visible; }
            set
            {
                SendButton.Visible = value;
                EmailTextBox.Width = value ? Width - SendButton.Width - 3 : Width;
            }
        }

        /// <summary>Binds the address box to pDataMember of pDataSource (the contact's EmailAddress).</summary>
        public void initialise(object pDataSource, string pDataMember)
        {
            EmailTextBox.DataBindings.Clear();
            EmailTextBox.DataBindings.Add("Text", pDataSource, pDataMember);
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            if (EmailTextBox.Text.Trim().Length == 0)
                return;
            try
            {
                System.Diagnostics.Process.Start("mailto:" + EmailTextBox.Text.Trim());
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
