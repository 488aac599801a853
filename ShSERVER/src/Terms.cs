/*
 * Shows a terms-and-conditions dialog and reports the user's choice through DialogResult: Yes from
 * the accept button, No from the cancel button. The constructor can preset No and load the terms
 * document before the dialog is shown. A caller can then use alreadyAccepted to lock out
 * declining, and read DialogResult once the form closes.
 */
extern alias JalvaVelClient;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using JalvaVelClient::JalvaVel;


namespace ShSERVER 
{
  public class Terms : FormTemplate
  {
		private System.Windows.Forms.Label TermsLabel;
		private System.Windows.Forms.Button CancelTermsButton;
		private System.Windows.Forms.Button AcceptTermsButton;
		/// <summary>
		/// Read-only; it holds the loaded terms document, a load error message, or the text from
		/// the designer resources.
		/// </summary>
		private System.Windows.Forms.RichTextBox TermsRichTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
    private System.ComponentModel.Container components = null;

    public Terms()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // The No default and the document load happen only when SdlDB.Active is true; otherwise the
      // box keeps its designer text.
      if(SdlDB.Active == true)
      {
        DialogResult = DialogResult.No;

        try
        {
          // The relative path resolves against the process's current directory.
          this.TermsRichTextBox.LoadFile("Help\\SwInternetTermsConditions.rtf");
        }
        catch(Exception ex)
        {
          // Any load failure shows its message in place of the terms.
          this.TermsRichTextBox.Text = ex.Message;
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
			if(disposing && components != null)
      {
				components.Dispose();
			}
      base.Dispose(disposing);
    }


		#region Windows Form Designer generated code
		/// <summary>
		/// InitializeComponent Method - you should not modify this method!!
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Terms));
            this.CancelTermsButton = new System.Windows.Forms.Button();
            this.AcceptTermsButton = new System.Windows.Forms.Button();
            this.TermsLabel = new System.Windows.Forms.Label();
            this.TermsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // CancelTermsButton
            // 
            this.CancelTermsButton.AccessibleDescription = resources.GetString("CancelTermsButton.AccessibleDescription");
            this.CancelTermsButton.AccessibleName = resources.GetString("CancelTermsButton.AccessibleName");
            this.CancelTermsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("CancelTermsButton.Anchor")));
            this.CancelTermsButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CancelTermsButton.BackgroundImage")));
            this.CancelTermsButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("CancelTermsButton.Dock")));
            this.CancelTermsButton.Enabled = ((bool)(resources.GetObject("CancelTermsButton.Enabled")));
            this.CancelTermsButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("CancelTermsButton.FlatStyle")));
            this.CancelTermsButton.Font = ((System.Drawing.Font)(resources.GetObject("CancelTermsButton.Font")));
            this.CancelTermsButton.Image = ((System.Drawing.Image)(resources.GetObject("CancelTermsButton.Image")));
            this.CancelTermsButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CancelTermsButton.ImageAlign")));
            this.CancelTermsButton.ImageIndex = ((int)(resources.GetObject("CancelTermsButton.ImageIndex")));
            this.CancelTermsButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("CancelTermsButton.ImeMode")));
            this.CancelTermsButton.Location = ((System.Drawing.Point)(resources.GetObject("CancelTermsButton.Location")));
            this.CancelTermsButton.Name = "CancelTermsButton";
            this.CancelTermsButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("CancelTermsButton.RightToLeft")));
            this.CancelTermsButton.Size = ((System.Drawing.Size)(resources.GetObject("CancelTermsButton.Size")));
            this.CancelTermsButton.TabIndex = ((int)(resources.GetObject("CancelTermsButton.TabIndex")));
            this.CancelTermsButton.Text = resources.GetString("CancelTermsButton.Text");
            this.CancelTermsButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CancelTermsButton.TextAlign")));
            this.CancelTermsButton.Visible = ((bool)(resources.GetObject("CancelTermsButton.Visible")));
            this.CancelTermsButton.Click += new System.EventHandler(this.CancelTermsButton_Click);
            // 
            // AcceptTermsButton
            // 
            this.AcceptTermsButton.AccessibleDescription = resources.GetString("AcceptTermsButton.AccessibleDescription");
            this.AcceptTermsButton.AccessibleName = resources.GetString("AcceptTermsButton.AccessibleName");
            this.AcceptTermsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("AcceptTermsButton.Anchor")));
            this.AcceptTermsButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("AcceptTermsButton.BackgroundImage")));
            this.AcceptTermsButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("AcceptTermsButton.Dock")));
            this.AcceptTermsButton.Enabled = ((bool)(resources.GetObject("AcceptTermsButton.Enabled")));
            this.AcceptTermsButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("AcceptTermsButton.FlatStyle")));
            this.AcceptTermsButton.Font = ((System.Drawing.Font)(resources.GetObject("AcceptTermsButton.Font")));
            this.AcceptTermsButton.Image = ((System.Drawing.Image)(resources.GetObject("AcceptTermsButton.Image")));
            this.AcceptTermsButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("AcceptTermsButton.ImageAlign")));
            this.AcceptTermsButton.ImageIndex = ((int)(resources.GetObject("AcceptTermsButton.ImageIndex")));
            this.AcceptTermsButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("AcceptTermsButton.ImeMode")));
            this.AcceptTermsButton.Location = ((System.Drawing.Point)(resources.GetObject("AcceptTermsButton.Location")));
            this.AcceptTermsButton.Name = "AcceptTermsButton";
            this.AcceptTermsButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("AcceptTermsButton.RightToLeft")));
            this.AcceptTermsButton.Size = ((System.Drawing.Size)(resources.GetObject("AcceptTermsButton.Size")));
            this.AcceptTermsButton.TabIndex = ((int)(resources.GetObject("AcceptTermsButton.TabIndex")));
            this.AcceptTermsButton.Text = resources.GetString("AcceptTermsButton.Text");
            this.AcceptTermsButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("AcceptTermsButton.TextAlign")));
            this.AcceptTermsButton.Visible = ((bool)(resources.GetObject("AcceptTermsButton.Visible")));
            this.AcceptTermsButton.Click += new System.EventHandler(this.AcceptTermsButton_Click);
            // 
            // TermsLabel
            // 
            this.TermsLabel.AccessibleDescription = resources.GetString("TermsLabel.AccessibleDescription");
            this.TermsLabel.AccessibleName = resources.GetString("TermsLabel.AccessibleName");
            this.TermsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("TermsLabel.Anchor")));
            this.TermsLabel.AutoSize = ((bool)(resources.GetObject("TermsLabel.AutoSize")));
            this.TermsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("TermsLabel.Dock")));
            this.TermsLabel.Enabled = ((bool)(resources.GetObject("TermsLabel.Enabled")));
            this.TermsLabel.Font = ((System.Drawing.Font)(resources.GetObject("TermsLabel.Font")));
            this.TermsLabel.Image = ((System.Drawing.Image)(resources.GetObject("TermsLabel.Image")));
            this.TermsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("TermsLabel.ImageAlign")));
            this.TermsLabel.ImageIndex = ((int)(resources.GetObject("TermsLabel.ImageIndex")));
            this.TermsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("TermsLabel.ImeMode")));
            this.TermsLabel.Location = ((System.Drawing.Point)(resources.GetObject("TermsLabel.Location")));
            this.TermsLabel.Name = "TermsLabel";
            this.TermsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("TermsLabel.RightToLeft")));
            this.TermsLabel.Size = ((System.Drawing.Size)(resources.GetObject("TermsLabel.Size")));
            this.TermsLabel.TabIndex = ((int)(resources.GetObject("TermsLabel.TabIndex")));
            this.TermsLabel.Text = resources.GetString("TermsLabel.Text");
            this.TermsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("TermsLabel.TextAlign")));
            this.TermsLabel.Visible = ((bool)(resources.GetObject("TermsLabel.Visible")));
            // 
            // TermsRichTextBox
            // 
            this.TermsRichTextBox.AccessibleDescription = resources.GetString("TermsRichTextBox.AccessibleDescription");
            this.TermsRichTextBox.AccessibleName = resources.GetString("TermsRichTextBox.AccessibleName");
            this.TermsRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("TermsRichTextBox.Anchor")));
            this.TermsRichTextBox.AutoSize = ((bool)(resources.GetObject("TermsRichTextBox.AutoSize")));
            this.TermsRichTextBox.BackColor = System.Drawing.Color.White;
            this.TermsRichTextBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TermsRichTextBox.BackgroundImage")));
            this.TermsRichTextBox.BulletIndent = ((int)(resources.GetObject("TermsRichTextBox.BulletIndent")));
            this.TermsRichTextBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("TermsRichTextBox.Dock")));
            this.TermsRichTextBox.Enabled = ((bool)(resources.GetObject("TermsRichTextBox.Enabled")));
            this.TermsRichTextBox.Font = ((System.Drawing.Font)(resources.GetObject("TermsRichTextBox.Font")));
            this.TermsRichTextBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("TermsRichTextBox.ImeMode")));
            this.TermsRichTextBox.Location = ((System.Drawing.Point)(resources.GetObject("TermsRichTextBox.Location")));
            this.TermsRichTextBox.MaxLength = ((int)(resources.GetObject("TermsRichTextBox.MaxLength")));
            this.TermsRichTextBox.Multiline = ((bool)(resources.GetObject("TermsRichTextBox.Multiline")));
            this.TermsRichTextBox.Name = "TermsRichTextBox";
            this.TermsRichTextBox.ReadOnly = true;
            this.TermsRichTextBox.RightMargin = ((int)(resources.GetObject("TermsRichTextBox.RightMargin")));
            this.TermsRichTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("TermsRichTextBox.RightToLeft")));
            this.TermsRichTextBox.ScrollBars = ((System.Windows.Forms.RichTextBoxScrollBars)(resources.GetObject("TermsRichTextBox.ScrollBars")));
            this.TermsRichTextBox.Size = ((System.Drawing.Size)(resources.GetObject("TermsRichTextBox.Size")));
            this.TermsRichTextBox.TabIndex = ((int)(resources.GetObject("TermsRichTextBox.TabIndex")));
            this.TermsRichTextBox.Text = resources.GetString("TermsRichTextBox.Text");
            this.TermsRichTextBox.Visible = ((bool)(resources.GetObject("TermsRichTextBox.Visible")));
            this.TermsRichTextBox.WordWrap = ((bool)(resources.GetObject("TermsRichTextBox.WordWrap")));
            this.TermsRichTextBox.ZoomFactor = ((float)(resources.GetObject("TermsRichTextBox.ZoomFactor")));
            // 
            // Terms
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.TermsRichTextBox);
            this.Controls.Add(this.TermsLabel);
            this.Controls.Add(this.AcceptTermsButton);
            this.Controls.Add(this.CancelTermsButton);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximizeBox = false;
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "Terms";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);
        }
		#endregion

    #region Custom Subroutines

    /// <summary>
    /// Only disables declining; passing false never re-enables it.
    /// </summary>
    public void alreadyAccepted(bool didAccept)
    {
      if(didAccept)
      {
        // Only the decline button is disabled, so accepting stays available to a user who has
        // already agreed.
        this.CancelTermsButton.Enabled = false;
      }
    }

    #endregion

    #region Button Events
    private void AcceptTermsButton_Click(object sender, System.EventArgs e)
    {
      // Set before Close so the caller receives the choice.
      DialogResult = DialogResult.Yes;
      this.Close();
    }

    private void CancelTermsButton_Click(object sender, System.EventArgs e)
    {
      // Mirrors the accept handler. No is also the constructor's preset when SdlDB.Active is true.
      DialogResult = DialogResult.No;
      this.Close();
    }
    #endregion
  }
}
