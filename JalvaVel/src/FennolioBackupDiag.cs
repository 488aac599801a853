/*
 * Builds a fixed-size restore dialog in code. It holds a list of backup file names, a text box
 * with the name to restore, a check box for downloading from the internet, and OK and Cancel
 * buttons. Selecting a list item copies its name into the text box, so the user can pick a listed
 * backup or type another name. Only when the form closes with OK are the text and check state
 * copied into BackupName and FromInternet; otherwise BackupName stays empty and FromInternet
 * false.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// Lets the user pick the database backup to restore (SdlDB.DataBaseRestore): the venue's backups the server lists, or
    /// a name to fetch from the internet. BackupName is "" when the dialog is cancelled.
    /// </summary>
    public class FennolioBackupDiag : Form
    {
        private readonly ListBox mBackupsListBox;
        private readonly TextBox mNameTextBox;
        private readonly CheckBox mFromInternetCheckBox;

        public FennolioBackupDiag(int pVenueID, List<FileInfo> pBackups)
        {
            // The venue id is appended to the title only when it is positive.
            Text = "Restore Database" + (pVenueID > 0 ? " (LO " + pVenueID + ")" : "");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 330);
            BackupName = "";

            mBackupsListBox = new ListBox { Location = new Point(10, 10), Size = new Size(400, 210) };
            if (pBackups != null)
            {
                foreach (FileInfo lBackup in pBackups)
                {
                    mBackupsListBox.Items.Add(lBackup.Name);
                }
            }
            // The handler uses mNameTextBox, which is assigned a few lines later; that works
            // because the handler cannot run until the constructor has finished.
            mBackupsListBox.SelectedIndexChanged += (s, e) => { if (mBackupsListBox.SelectedItem != null) mNameTextBox.Text = mBackupsListBox.SelectedItem.ToString(); };

            mNameTextBox = new TextBox { Location = new Point(10, 230), Size = new Size(400, 20) };
            mFromInternetCheckBox = new CheckBox { Location = new Point(10, 260), Size = new Size(400, 20), Text = "Download the backup from the internet" };

            Button lOkButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 295) };
            Button lCancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, 295) };
            // Enter and Escape press these buttons, and their DialogResult values close the dialog
            // when it is shown modally.
            AcceptButton = lOkButton;
            CancelButton = lCancelButton;
            // The values are captured at close, so the properties keep them after the controls are
            // gone.
            FormClosed += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                {
                    BackupName = mNameTextBox.Text;
                    FromInternet = mFromInternetCheckBox.Checked;
                }
            };

            Controls.AddRange(new Control[] { mBackupsListBox, mNameTextBox, mFromInternetCheckBox, lOkButton, lCancelButton });
        }

        public string BackupName { get; private set; }

        public bool FromInternet { get; private set; }
    }
}
