/*
 * Modal picker for an account type. The constructor fills the list from SdlCache.LuAccountTypes,
 * skips entries not marked for display or with ID 1 or lower, and preselects the entry that
 * matches the passed ID. OK stores the selected entry's ID and closes with DialogResult.OK, while
 * Cancel restores the starting ID. Callers read the result through getAccountTypeID after the
 * dialog closes.
 */
using JalvaVel;
using BelraBex;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhAccountType : FormTemplate
	{
		private FennolioOkCancel FennolioOkCancel;

		private ListBox listBox;

		private Container components;

		/// <summary>
		/// Holds the starting ID so Cancel_Clicked can restore mAccountTypeID.
		/// </summary>
		private int mHoldAccountTypeID = -1;

		private int mAccountTypeID = -1;

		public SuhAccountType(int accountTypeID)
		{
			this.mAccountTypeID = this.mHoldAccountTypeID = accountTypeID;
			this.InitializeComponent();
			this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
			this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
			this.FennolioOkCancel.Changed = false;
			// OK starts disabled and is enabled by listBox_SelectedIndexChanged when the selection
			// changes.
			this.FennolioOkCancel.OKButton.Enabled = false;
			base.AcceptButton = this.FennolioOkCancel.OKButton;
			base.CancelButton = this.FennolioOkCancel.CancelButton;
			foreach (SdlAccountType luAccountType in SdlCache.LuAccountTypes)
			{
				if (!luAccountType.mustDisplay || luAccountType.AccountTypeID <= 1)
				{
					continue;
				}
				this.listBox.Items.Add(luAccountType);
				if (luAccountType.AccountTypeID != this.mAccountTypeID)
				{
					continue;
				}
				// The matching item was just added, so it is the last one, at index Count - 1.
				this.listBox.SelectedItem = this.listBox.Items[this.listBox.Items.Count - 1];
			}
			this.listBox.DisplayMember = "Name";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.FennolioOkCancel = new FennolioOkCancel();
			this.listBox = new ListBox();
			base.SuspendLayout();
			this.FennolioOkCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Location = new Point(20, 223);
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			this.FennolioOkCancel.Size = new Size(170, 25);
			this.FennolioOkCancel.TabIndex = 1;
			this.listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listBox.Location = new Point(5, 5);
			this.listBox.Name = "listBox";
			this.listBox.Size = new Size(185, 212);
			this.listBox.TabIndex = 0;
			this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.ClientSize = new Size(194, 260);
			base.ControlBox = false;
			base.Controls.Add(this.listBox);
			base.Controls.Add(this.FennolioOkCancel);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "SuhAccountType";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Account Types";
			base.ResumeLayout(false);
		}

		private void OK_Clicked()
		{
			// With nothing selected, OK does nothing and the form stays open.
			if (this.listBox.SelectedItem != null)
			{
				this.mAccountTypeID = ((SdlAccountType)this.listBox.SelectedItem).AccountTypeID;
				base.DialogResult = DialogResult.OK;
				base.Close();
			}
		}

		public int getAccountTypeID()
		{
			return this.mAccountTypeID;
		}

		private void Cancel_Clicked()
		{
			base.DialogResult = DialogResult.Cancel;
			this.mAccountTypeID = this.mHoldAccountTypeID;
			base.Close();
		}

		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.FennolioOkCancel.OKButton.Enabled = true;
		}
	}
}
