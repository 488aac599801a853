/*
 * Pair of OK and Cancel buttons that forward clicks to the host through the mOKFunc and
 * mCancelFunc events. When Changed is true, Cancel first shows a Yes/No prompt built from the two
 * discard label texts and raises mCancelFunc only on Yes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelroVex
{
	/// <summary>
	/// User control to encapuslate Ok & Cancel button, with changes propmpt.
	/// </summary>
	public class FennolioOkCancel : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Button OKButton;
		public System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Label Discard2Label;
		private System.Windows.Forms.Label Discard1Label;
		
		/// <summary>
		/// Set by the host when edits are pending; it decides whether Cancel asks before
		/// discarding.
		/// </summary>
		private bool mChanged=false;
		public event FennolioOkCancelClickFunc mOKFunc;
		public delegate void FennolioOkCancelClickFunc();	// Prototype for function called by client.
		public event FennolioOkCancelClickFunc mCancelFunc;

		private System.ComponentModel.Container components = null;

		public bool Changed
		{
			get{ return mChanged; }
			set{ mChanged=value; }
		}

		public FennolioOkCancel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FennolioOkCancel));
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.Discard2Label = new System.Windows.Forms.Label();
			this.Discard1Label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// OKButton
			// 
			this.OKButton.AccessibleDescription = resources.GetString("OKButton.AccessibleDescription");
			this.OKButton.AccessibleName = resources.GetString("OKButton.AccessibleName");
			this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("OKButton.Anchor")));
			this.OKButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("OKButton.BackgroundImage")));
			this.OKButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("OKButton.Dock")));
			this.OKButton.Enabled = ((bool)(resources.GetObject("OKButton.Enabled")));
			this.OKButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("OKButton.FlatStyle")));
			this.OKButton.Font = ((System.Drawing.Font)(resources.GetObject("OKButton.Font")));
			this.OKButton.Image = ((System.Drawing.Image)(resources.GetObject("OKButton.Image")));
			this.OKButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("OKButton.ImageAlign")));
			this.OKButton.ImageIndex = ((int)(resources.GetObject("OKButton.ImageIndex")));
			this.OKButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("OKButton.ImeMode")));
			this.OKButton.Location = ((System.Drawing.Point)(resources.GetObject("OKButton.Location")));
			this.OKButton.Name = "OKButton";
			this.OKButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("OKButton.RightToLeft")));
			this.OKButton.Size = ((System.Drawing.Size)(resources.GetObject("OKButton.Size")));
			this.OKButton.TabIndex = ((int)(resources.GetObject("OKButton.TabIndex")));
			this.OKButton.Text = resources.GetString("OKButton.Text");
			this.OKButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("OKButton.TextAlign")));
			this.OKButton.Visible = ((bool)(resources.GetObject("OKButton.Visible")));
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// CancelButton
			// 
			this.CancelButton.AccessibleDescription = resources.GetString("CancelButton.AccessibleDescription");
			this.CancelButton.AccessibleName = resources.GetString("CancelButton.AccessibleName");
			this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("CancelButton.Anchor")));
			this.CancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CancelButton.BackgroundImage")));
			this.CancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("CancelButton.Dock")));
			this.CancelButton.Enabled = ((bool)(resources.GetObject("CancelButton.Enabled")));
			this.CancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("CancelButton.FlatStyle")));
			this.CancelButton.Font = ((System.Drawing.Font)(resources.GetObject("CancelButton.Font")));
			this.CancelButton.Image = ((System.Drawing.Image)(resources.GetObject("CancelButton.Image")));
			this.CancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CancelButton.ImageAlign")));
			this.CancelButton.ImageIndex = ((int)(resources.GetObject("CancelButton.ImageIndex")));
			this.CancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("CancelButton.ImeMode")));
			this.CancelButton.Location = ((System.Drawing.Point)(resources.GetObject("CancelButton.Location")));
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("CancelButton.RightToLeft")));
			this.CancelButton.Size = ((System.Drawing.Size)(resources.GetObject("CancelButton.Size")));
			this.CancelButton.TabIndex = ((int)(resources.GetObject("CancelButton.TabIndex")));
			this.CancelButton.Text = resources.GetString("CancelButton.Text");
			this.CancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CancelButton.TextAlign")));
			this.CancelButton.Visible = ((bool)(resources.GetObject("CancelButton.Visible")));
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// Discard2Label
			// 
			this.Discard2Label.AccessibleDescription = resources.GetString("Discard2Label.AccessibleDescription");
			this.Discard2Label.AccessibleName = resources.GetString("Discard2Label.AccessibleName");
			this.Discard2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("Discard2Label.Anchor")));
			this.Discard2Label.AutoSize = ((bool)(resources.GetObject("Discard2Label.AutoSize")));
			this.Discard2Label.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("Discard2Label.Dock")));
			this.Discard2Label.Enabled = ((bool)(resources.GetObject("Discard2Label.Enabled")));
			this.Discard2Label.Font = ((System.Drawing.Font)(resources.GetObject("Discard2Label.Font")));
			this.Discard2Label.Image = ((System.Drawing.Image)(resources.GetObject("Discard2Label.Image")));
			this.Discard2Label.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Discard2Label.ImageAlign")));
			this.Discard2Label.ImageIndex = ((int)(resources.GetObject("Discard2Label.ImageIndex")));
			this.Discard2Label.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("Discard2Label.ImeMode")));
			this.Discard2Label.Location = ((System.Drawing.Point)(resources.GetObject("Discard2Label.Location")));
			this.Discard2Label.Name = "Discard2Label";
			this.Discard2Label.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("Discard2Label.RightToLeft")));
			this.Discard2Label.Size = ((System.Drawing.Size)(resources.GetObject("Discard2Label.Size")));
			this.Discard2Label.TabIndex = ((int)(resources.GetObject("Discard2Label.TabIndex")));
			this.Discard2Label.Text = resources.GetString("Discard2Label.Text");
			this.Discard2Label.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Discard2Label.TextAlign")));
			this.Discard2Label.Visible = ((bool)(resources.GetObject("Discard2Label.Visible")));
			// 
			// Discard1Label
			// 
			this.Discard1Label.AccessibleDescription = resources.GetString("Discard1Label.AccessibleDescription");
			this.Discard1Label.AccessibleName = resources.GetString("Discard1Label.AccessibleName");
			this.Discard1Label.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("Discard1Label.Anchor")));
			this.Discard1Label.AutoSize = ((bool)(resources.GetObject("Discard1Label.AutoSize")));
			this.Discard1Label.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("Discard1Label.Dock")));
			this.Discard1Label.Enabled = ((bool)(resources.GetObject("Discard1Label.Enabled")));
			this.Discard1Label.Font = ((System.Drawing.Font)(resources.GetObject("Discard1Label.Font")));
			this.Discard1Label.Image = ((System.Drawing.Image)(resources.GetObject("Discard1Label.Image")));
			this.Discard1Label.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Discard1Label.ImageAlign")));
			this.Discard1Label.ImageIndex = ((int)(resources.GetObject("Discard1Label.ImageIndex")));
			this.Discard1Label.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("Discard1Label.ImeMode")));
			this.Discard1Label.Location = ((System.Drawing.Point)(resources.GetObject("Discard1Label.Location")));
			this.Discard1Label.Name = "Discard1Label";
			this.Discard1Label.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("Discard1Label.RightToLeft")));
			this.Discard1Label.Size = ((System.Drawing.Size)(resources.GetObject("Discard1Label.Size")));
			this.Discard1Label.TabIndex = ((int)(resources.GetObject("Discard1Label.TabIndex")));
			this.Discard1Label.Text = resources.GetString("Discard1Label.Text");
			this.Discard1Label.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Discard1Label.TextAlign")));
			this.Discard1Label.Visible = ((bool)(resources.GetObject("Discard1Label.Visible")));
			// 
			// FennolioOkCancel
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.Discard2Label);
			this.Controls.Add(this.Discard1Label);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "FennolioOkCancel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			if (mOKFunc!=null)
				mOKFunc();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			bool acceptCancel = true;

			if (mChanged)
			{
				DialogResult result;

                result = System.Windows.Forms.MessageBox.Show(this,
					Discard1Label.Text + "\n" + Discard2Label.Text,
					"",
					MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

				// Answering No skips mCancelFunc and leaves everything as it is; Yes, or no
				// pending change, raises it.
				if (result==DialogResult.No)
					acceptCancel=false;
			}

			if (acceptCancel && mCancelFunc!=null)
				mCancelFunc();
		}
	}
}
