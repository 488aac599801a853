/*
 * A modal sign-in dialog that lets a super user approve an action. OK looks up the typed name and
 * password through SdlCache.UserExist, loads that user, and grants the request only when the user
 * is a super user. On success it records the id, sets DialogResult to OK and closes. On failure it
 * shows a warning and stays open for another try.
 */
using System;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    /// <summary>
    /// Supervisor override: a super user signs in with login name and password. Allow is true only for an active
    /// super user whose password matches; AllowUserID is that user's id (-1 otherwise).
    /// </summary>
    public class SuhSuperVisorForm : FormTemplate
    {
        public bool Allow = false;
        /// <summary>
        /// Assigned only on a successful OK, so it stays -1 after Cancel or after failed attempts.
        /// </summary>
        public int AllowUserID = -1;
        private readonly TextBox UserTextBox = new TextBox();
        private readonly TextBox PasswordTextBox = new TextBox();

        public SuhSuperVisorForm()
        {
            Text = "Supervisor";
            Width = 320;
            Height = 170;
            StartPosition = FormStartPosition.CenterParent;
            TableLayoutPanel lPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            PasswordTextBox.UseSystemPasswordChar = true;
            Button lOK = new Button { Text = "OK" };
            // Cancel closes the dialog through its DialogResult without running the check, so
            // Allow and AllowUserID keep their defaults.
            Button lCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            lOK.Click += OKButton_Click;
            lPanel.Controls.Add(new Label { Text = "User" }, 0, 0);
            lPanel.Controls.Add(UserTextBox, 1, 0);
            lPanel.Controls.Add(new Label { Text = "Password" }, 0, 1);
            lPanel.Controls.Add(PasswordTextBox, 1, 1);
            lPanel.Controls.Add(lOK, 0, 2);
            lPanel.Controls.Add(lCancel, 1, 2);
            Controls.Add(lPanel);
            // Pressing Enter runs the same check as clicking OK, and Escape acts as Cancel.
            AcceptButton = lOK;
            CancelButton = lCancel;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            int lUserID = SdlCache.UserExist(UserTextBox.Text, PasswordTextBox.Text);
            // A non-positive id from UserExist counts as no match, so no user is loaded and Allow
            // ends up false.
            BelraBex.SdlUser lUser = lUserID > 0 ? SdlCache.GetUserFromUserID(lUserID) : null;
            Allow = lUser != null && lUser.IsSuperUser;
            if (!Allow)
            {
                MessageBox.Show(this, "This user may not authorise the action.", "Supervisor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning without setting DialogResult keeps the dialog open, so the user can
                // try again.
                return;
            }
            AllowUserID = lUserID;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
