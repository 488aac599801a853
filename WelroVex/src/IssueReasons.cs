/*
 * The constructor builds the controls in code, loads the reason list from the database server and
 * preselects the first entry when there is one. OK trims the combo text and refuses blank input
 * with a message, leaving the dialog open. Otherwise it stores the trimmed text and sets
 * DialogResult.OK, which closes a modal dialog. Cancel relies on its button's own DialogResult, so
 * ReasonString is not set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// Asks why stock is issued: one of the venue's issue reasons (SdlIssueReasons) or a reason typed in.
    /// ReasonString is the reason chosen, null when the dialog is cancelled.
    /// </summary>
    public class IssueReasons : FormTemplate
    {
        private ComboBox comboBoxReason;
        private Button buttonOK;
        private Button buttonCancel;

        public string ReasonString { get; private set; }

        public IssueReasons()
        {
            // DropDown style lets the user type a reason that is not in the loaded list.
            comboBoxReason = new ComboBox { Name = "comboBoxReason", DropDownStyle = ComboBoxStyle.DropDown, Location = new Point(12, 12), Size = new Size(300, 21) };
            foreach (string lReason in SdlDB.DBServer.LoadAllIssueReasons())
                comboBoxReason.Items.Add(lReason);
            if (comboBoxReason.Items.Count > 0)
                comboBoxReason.SelectedIndex = 0;
            buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(156, 44), Size = new Size(75, 23) };
            buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 44), Size = new Size(75, 23) };
            buttonOK.Click += (s, e) =>
            {
                // Text that is only whitespace counts as blank, for example "  " trims to length
                // 0.
                if (comboBoxReason.Text.Trim().Length == 0)
                {
                    MessageBox.Show(this, "Please give the reason.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                ReasonString = comboBoxReason.Text.Trim();
                DialogResult = DialogResult.OK;
            };
            Controls.AddRange(new Control[] { comboBoxReason, buttonOK, buttonCancel });
            // Enter runs the same blank check through AcceptButton, and Escape maps to
            // buttonCancel.
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(324, 76);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "IssueReasons";
            Text = "Issue Reason";
        }
    }
}
