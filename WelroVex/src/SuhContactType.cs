/*
 * Shows a fixed-size modal picker of contact types taken from SdlCache.LuContactTypes and
 * preselects the one whose ID was passed in. OK stores the selected type's ID and closes with
 * DialogResult.OK. Cancel restores the original ID and closes with DialogResult.Cancel. Callers
 * read the result through getContactTypeID once the form closes.
 */
namespace WelroVex
{
    using System;
    using System.Windows.Forms;
    using JalvaVel;

    public class SuhContactType : JalvaVel.FormTemplate
    {

		private System.ComponentModel.IContainer components;
		private WelroVex.FennolioOkCancel FennolioOkCancel;
		private System.Windows.Forms.ListBox listBox;
		/// <summary>
		/// Holds the ID passed to the constructor so Cancel can put it back into mContactTypeID.
		/// </summary>
		int mHoldContactTypeID = -1;
		int mContactTypeID = -1;


		public SuhContactType(int contactTypeID)
		{
			InitializeComponent();
			mContactTypeID = mHoldContactTypeID = contactTypeID;
			FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
			FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
			FennolioOkCancel.Changed = false;
			// OK stays disabled until a selection change enables it; the preselect below sets
			// SelectedItem, which raises that event.
			FennolioOkCancel.OKButton.Enabled = false;
			AcceptButton = FennolioOkCancel.OKButton;
			CancelButton = FennolioOkCancel.CancelButton;
			TopMost = true;
			BringToFront();
			
			foreach(BelraBex.SdlContactType contactType in SdlCache.LuContactTypes)
			{
				// Types without mustDisplay are never listed, so an ID belonging to one leaves
				// nothing preselected.
				if(contactType.mustDisplay)
				{
					listBox.Items.Add(contactType);
					if(contactType.ContactTypeID == mContactTypeID)
					{
						listBox.SelectedItem = listBox.Items[listBox.Items.Count-1];
					}
				}
			}
			listBox.DisplayMember = "ContactTypeName";
		}

		private void OK_Clicked()
		{
			// With nothing selected the click is ignored and the dialog stays open.
			if (listBox.SelectedItem != null)
			{
				BelraBex.SdlContactType contactType = (BelraBex.SdlContactType)listBox.SelectedItem;
				mContactTypeID = contactType.ContactTypeID;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void Cancel_Clicked()
		{
			DialogResult = DialogResult.Cancel;
			mContactTypeID = mHoldContactTypeID;
			Close();
		}

		public int getContactTypeID()
		{
			return mContactTypeID;
		}

	
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.listBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(140, 226);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 2;
            // 
            // listBox
            // 
            this.listBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox.Location = new System.Drawing.Point(5, 5);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(305, 212);
            this.listBox.TabIndex = 3;
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            // 
            // SuhContactType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 263);
            this.ControlBox = false;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhContactType";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Contact Type";
            this.ResumeLayout(false);

		}
		#endregion

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            FennolioOkCancel.OKButton.Enabled = true;
        }
    };
}
