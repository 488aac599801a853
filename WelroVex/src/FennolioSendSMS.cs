using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// Sends one SMS text to the contacts added (a guest, a group's guests, a marketing list). "#Firstname" and
    /// "#Lastname" in the text are replaced per contact; contacts without a cell number are listed but skipped.
    /// The message goes out through LANREVO.SdlSMS (the SMS web service) in the venue's name.
    /// </summary>
    public class FennolioSendSMS : FormTemplate
    {
        public List<int> mContacts = new List<int>();
        private List<SdlContact> mLoaded = new List<SdlContact>();

        private ListView listViewContacts;
        private TextBox textBoxMessage;
        private Label labelCount;
        private Button buttonSend;
        private Button buttonCancel;

        public FennolioSendSMS()
        {
            InitializeComponent();
        }

        public FennolioSendSMS(int pContactID) : this(pContactID, "")
        {
            loadContacts();
        }

        /// <summary>A contact id of -1 adds none (contacts follow through AddContact).</summary>
        public FennolioSendSMS(int pContactID, string pMessage) : this()
        {
            AddContact(pContactID);
            textBoxMessage.Text = pMessage;
        }

        /// <summary>Every guest of the reservations (a group).</summary>
        public FennolioSendSMS(List<SdhReservation> pReservations) : this()
        {
            if (pReservations != null)
            {
                foreach (SdhReservation lRes in pReservations)
                    AddContact(lRes.ContactID);
            }
            loadContacts();
        }

        /// <summary>Adds a contact once; ids of 0 or less are ignored.</summary>
        public void AddContact(int pContactID)
        {
            if (pContactID > 0 && !mContacts.Contains(pContactID))
                mContacts.Add(pContactID);
        }

        /// <summary>Loads the added contacts and lists them with their cell numbers.</summary>
        public void loadContacts()
        {
            mLoaded.Clear();
            listViewContacts.Items.Clear();
            foreach (int lContactID in mContacts)
            {
                SdlContact lContact = SdlDB.DBServer.LoadContact(lContactID);
                if (lContact == null)
                    continue;
                mLoaded.Add(lContact);
                ListViewItem lItem = new ListViewItem((lContact.Firstname + " " + lContact.Lastname).Trim());
                lItem.SubItems.Add(lContact.TelNumberCell ?? "");
                lItem.Checked = !string.IsNullOrEmpty(lContact.TelNumberCell);
                lItem.Tag = lContact;
                listViewContacts.Items.Add(lItem);
            }
            labelCount.Text = listViewContacts.Items.Count + " contact(s)";
        }

        /// <summary>The text for one contact: the placeholders replaced by the contact's names.</summary>
        public static string MessageFor(string pText, SdlContact pContact)
        {
            return pText.Replace("#Firstname", pContact.Firstname ?? "").Replace("#Lastname", pContact.Lastname ?? "");
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            if (textBoxMessage.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please type the message.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            int lSent = 0, lFailed = 0;
            Cursor.Current = Cursors.WaitCursor;
            foreach (ListViewItem lItem in listViewContacts.Items)
            {
                SdlContact lContact = (SdlContact)lItem.Tag;
                if (!lItem.Checked || string.IsNullOrEmpty(lContact.TelNumberCell))
                    continue;
                if (LANREVO.SdlSMS.SendSMS(lItem.Text, lContact.TelNumberCell, SdlCache.ActiveVenueName, MessageFor(textBoxMessage.Text, lContact)))
                    lSent++;
                else
                    lFailed++;
            }
            Cursor.Current = Cursors.Default;

            MessageBox.Show(this, lSent + " SMS sent." + (lFailed > 0 ? "\n" + lFailed + " could not be sent." : ""), "Lordalia",
                MessageBoxButtons.OK, lFailed > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
            if (lFailed == 0)
                Close();
        }

        private void InitializeComponent()
        {
            listViewContacts = new ListView { Name = "listViewContacts", View = View.Details, CheckBoxes = true, FullRowSelect = true,
                Location = new Point(8, 8), Size = new Size(420, 150), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            listViewContacts.Columns.Add("Name", 250);
            listViewContacts.Columns.Add("Cell", 150);
            labelCount = new Label { Name = "labelCount", Location = new Point(8, 162), Size = new Size(300, 16) };
            textBoxMessage = new TextBox { Name = "textBoxMessage", Multiline = true, MaxLength = 160, Location = new Point(8, 182), Size = new Size(420, 80),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom };
            buttonSend = new Button { Name = "buttonSend", Text = "Send", Location = new Point(272, 270), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(353, 270), Size = new Size(75, 23),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonSend.Click += buttonSend_Click;
            ClientSize = new Size(436, 300);
            Controls.AddRange(new Control[] { listViewContacts, labelCount, textBoxMessage, buttonSend, buttonCancel });
            CancelButton = buttonCancel;
            Name = "FennolioSendSMS";
            Text = "Send SMS";
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
