/*
 * Modal dialog that asks for a password. OK compares the trimmed input with
 * SdlDB.getLordaliaPassword(), ignoring case. A match sets passwordAccepted and closes the dialog.
 * A mismatch clears the box, refocuses it and shows an error.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;

namespace WelroVex
{
	public class FennolioSuperPassword : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Stays false unless the typed password matched, so closing or pressing Escape reads as
		/// rejected.
		/// </summary>
		private bool mResult;
		private System.Windows.Forms.Label InputLabel;
		private System.Windows.Forms.TextBox InputTextBox;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Label CommentLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public bool passwordAccepted
		{
			get { return mResult; }
		}

		public FennolioSuperPassword()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioSuperPassword));
			this.InputLabel = new System.Windows.Forms.Label();
			this.InputTextBox = new System.Windows.Forms.TextBox();
			this.CloseButton = new System.Windows.Forms.Button();
			this.OKButton = new System.Windows.Forms.Button();
			this.CommentLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// InputLabel
			// 
			resources.ApplyResources(this.InputLabel, "InputLabel");
			this.InputLabel.Name = "InputLabel";
			// 
			// InputTextBox
			// 
			resources.ApplyResources(this.InputTextBox, "InputTextBox");
			this.InputTextBox.Name = "InputTextBox";
			// 
			// CloseButton
			// 
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// OKButton
			// 
			resources.ApplyResources(this.OKButton, "OKButton");
			this.OKButton.Name = "OKButton";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// CommentLabel
			// 
			resources.ApplyResources(this.CommentLabel, "CommentLabel");
			this.CommentLabel.Name = "CommentLabel";
			// 
			// FennolioSuperPassword
			// 
			this.AcceptButton = this.OKButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.CloseButton;
			this.Controls.Add(this.CommentLabel);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.InputTextBox);
			this.Controls.Add(this.InputLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FennolioSuperPassword";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OKButton_Click(object sender, System.EventArgs e)
		{
				// The comparison ignores case and surrounding spaces, so " abc " matches "ABC".
				if(String.Compare(InputTextBox.Text.Trim(), SdlDB.getLordaliaPassword(), true) == 0)
			{
				mResult = true;
				Close();
			}
			else
			{
				InputTextBox.Text = "";
				InputTextBox.Focus();
				MessageBox.Show(this, SdlResources.getValue("strErrPassword"), "Semper",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			// Closes without setting mResult, and the button's Cancel DialogResult is returned.
			Close();
		}
	}
}
