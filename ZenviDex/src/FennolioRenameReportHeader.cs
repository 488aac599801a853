/*
 * A fixed-size dialog with one 100-character text box. OK, or Enter, stores the trimmed text in
 * HeaderName and sets DialogResult.OK; Cancel, or Escape, gives DialogResult.Cancel and leaves
 * HeaderName untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;

namespace ZenviDex
{
    /// <summary>
    /// Asks for the new name of a favourites header (SuhReportForm). HeaderName holds the name typed when
    /// OK is pressed, and stays empty when the dialog is cancelled, which the caller takes as cancel.
    /// </summary>
    public class FennolioRenameReportHeader : FormTemplate
    {
        public string HeaderName = "";
        private Label NameLabel;
        private TextBox NameTextBox;
        private Button OKButton;
        private Button CancelBtn;

        public FennolioRenameReportHeader()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.NameLabel = new Label();
            this.NameTextBox = new TextBox();
            this.OKButton = new Button();
            this.CancelBtn = new Button();
            this.SuspendLayout();
            this.NameLabel.Location = new Point(12, 15);
            this.NameLabel.Size = new Size(80, 20);
            this.NameLabel.Text = "Header Name :";
            this.NameLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NameTextBox.Location = new Point(95, 15);
            this.NameTextBox.Size = new Size(200, 20);
            this.NameTextBox.MaxLength = 100;
            this.OKButton.Location = new Point(139, 50);
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.Text = "OK";
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Location = new Point(220, 50);
            this.CancelBtn.Size = new Size(75, 23);
            this.CancelBtn.Text = "Cancel";
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new Size(307, 85);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Rename Header";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Because of the trim, an all-blank entry also leaves HeaderName empty after OK.
            HeaderName = NameTextBox.Text.Trim();
            DialogResult = DialogResult.OK;
        }
    }
}
