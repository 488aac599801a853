/*
 * Dialog for choosing which package rate name and icon a package tree node uses. It reads the
 * node's SdlTreeNode from its Tag, keeps the starting value in mHoldTreeNodeData for Cancel, and
 * updates mTreeNodeData as the rate-name list and icon picker change. Callers read the result
 * through TreeNodeData after the dialog closes. The name and description boxes are read-only and
 * mirror the selected rate name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhTreeViewPackagesForm.
	/// </summary>
	public class SuhTreeViewPackagesForm : JalvaVel.FormTemplate
	{
		private BelraBex.SdlTreeNode mTreeNodeData;
		/// <summary>
		/// Value taken at construction. Cancel_Clicked puts it back into mTreeNodeData, and
		/// FennolioRateNames_ChangeFunc compares against its package ID.
		/// </summary>
		private BelraBex.SdlTreeNode mHoldTreeNodeData;


		public BelraBex.SdlTreeNode TreeNodeData
		{
			get{ return mTreeNodeData; }
		}


		private FennolioOkCancel FennolioOkCancel;
		private System.Windows.Forms.Button IconButton;
		private System.Windows.Forms.Label DescriptionLabl;
		private System.Windows.Forms.TextBox DescriptionText;
		private System.Windows.Forms.TextBox NameText;
		private System.Windows.Forms.Label NameLabl;
		private System.Windows.Forms.Label PackageLabel;
		private FennolioRateNames FennolioRateNames;
		private System.ComponentModel.Container components = null;

		public SuhTreeViewPackagesForm(System.Windows.Forms.TreeNode pTreeNode, bool enabled)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// With no active database the form keeps only its designer state: no tag is read and
			// no handlers are wired.
			if( !SdlDB.Active ) return;
			
			mHoldTreeNodeData = mTreeNodeData = (BelraBex.SdlTreeNode)pTreeNode.Tag;
			IconButton.ImageList = SdlCache.ImageList;
			IconButton.ImageIndex = (int)mTreeNodeData.mImageIndex;
			
			FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
			FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
			FennolioOkCancel.Changed = false;
			FennolioRateNames.LoadAllPackages(false);
			// The change handler is attached before the initial selection below, so any change
			// event raised by that selection already updates mTreeNodeData.
			FennolioRateNames.mChangeFunc += new FennolioRateNames.FennolioRateNamesSelectionChangedFunc(this.FennolioRateNames_ChangeFunc);
			setSelectedPackageDetails();
			
			// Read-only mode: OK and the package list are disabled, while Cancel stays usable.
			if( enabled == false )
			{
				FennolioOkCancel.OKButton.Enabled = false;
				FennolioRateNames.Enabled = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}	
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhTreeViewPackagesForm));
			this.FennolioOkCancel = new FennolioOkCancel();
			this.IconButton = new System.Windows.Forms.Button();
			this.DescriptionLabl = new System.Windows.Forms.Label();
			this.DescriptionText = new System.Windows.Forms.TextBox();
			this.NameText = new System.Windows.Forms.TextBox();
			this.NameLabl = new System.Windows.Forms.Label();
			this.PackageLabel = new System.Windows.Forms.Label();
			this.FennolioRateNames = new FennolioRateNames();
			this.SuspendLayout();
			// 
			// FennolioOkCancel
			// 
			resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			// 
			// IconButton
			// 
			resources.ApplyResources(this.IconButton, "IconButton");
			this.IconButton.Name = "IconButton";
			this.IconButton.Click += new System.EventHandler(this.IconButton_Click);
			// 
			// DescriptionLabl
			// 
			resources.ApplyResources(this.DescriptionLabl, "DescriptionLabl");
			this.DescriptionLabl.Name = "DescriptionLabl";
			// 
			// DescriptionText
			// 
			resources.ApplyResources(this.DescriptionText, "DescriptionText");
			this.DescriptionText.Name = "DescriptionText";
			this.DescriptionText.ReadOnly = true;
			// 
			// NameText
			// 
			resources.ApplyResources(this.NameText, "NameText");
			this.NameText.Name = "NameText";
			this.NameText.ReadOnly = true;
			// 
			// NameLabl
			// 
			resources.ApplyResources(this.NameLabl, "NameLabl");
			this.NameLabl.Name = "NameLabl";
			// 
			// PackageLabel
			// 
			resources.ApplyResources(this.PackageLabel, "PackageLabel");
			this.PackageLabel.Name = "PackageLabel";
			// 
			// FennolioRateNames
			// 
			resources.ApplyResources(this.FennolioRateNames, "FennolioRateNames");
			this.FennolioRateNames.Name = "FennolioRateNames";
			this.FennolioRateNames.RateNameEnabled = true;
			// 
			// SuhTreeViewPackagesForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.PackageLabel);
			this.Controls.Add(this.FennolioOkCancel);
			this.Controls.Add(this.FennolioRateNames);
			this.Controls.Add(this.DescriptionLabl);
			this.Controls.Add(this.DescriptionText);
			this.Controls.Add(this.NameText);
			this.Controls.Add(this.NameLabl);
			this.Controls.Add(this.IconButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "SuhTreeViewPackagesForm";
			this.Load += new System.EventHandler(this.SuhTreeViewPackagesForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void OK_Clicked()
		{
			Close();
		}		
		private void Cancel_Clicked()
		{
			mTreeNodeData = mHoldTreeNodeData;
			Close();
		}		
		private void setRateNameDescrip()
		{
			// Both boxes are cleared first, so an ID with no cached rate name leaves them blank
			// while mName and mDescription keep their old values.
			NameText.Text = DescriptionText.Text = "";

			foreach( SdhRateName p in SdlCache.RateNames )
			{
				if( p.RateNameID == mTreeNodeData.mPackageRateNameID )
				{
					NameText.Text = mTreeNodeData.mName = p.Name;
					DescriptionText.Text = mTreeNodeData.mDescription = p.Description;
					break;
				}
			}

		}
		private void setSelectedPackageDetails()
		{
			FennolioRateNames.SetActiveRateNameID( mTreeNodeData.mPackageRateNameID );
			// Copies the button's current icon back, so mImageIndex holds a short matching what is
			// shown.
			mTreeNodeData.mImageIndex = System.Convert.ToInt16( IconButton.ImageIndex );
			setRateNameDescrip();
		}
		private void FennolioRateNames_ChangeFunc()
		{
			mTreeNodeData.mPackageRateNameID = FennolioRateNames.getActiveRateNameID();
			// Picking a package other than the original resets the icon to index 0; returning to
			// the original does not restore the earlier icon.
			if( mTreeNodeData.mPackageRateNameID != mHoldTreeNodeData.mPackageRateNameID )
			{
				IconButton.ImageIndex = (int)(mTreeNodeData.mImageIndex = System.Convert.ToInt16(0));
			}
			setRateNameDescrip();
		}

		private void IconButton_Click(object sender, System.EventArgs e)
		{
			// The picker opens on the current icon, and its SelectedIconIndex is applied to both
			// the button and the node data after it closes.
			SdImages.SuhTreeViewIconsForm pTreeViewIconsForm = new SdImages.SuhTreeViewIconsForm( (int)mTreeNodeData.mImageIndex );
			pTreeViewIconsForm.ShowDialog();
			IconButton.ImageIndex = (int)pTreeViewIconsForm.SelectedIconIndex;
			mTreeNodeData.mImageIndex = (short)IconButton.ImageIndex;
		}

		private void SuhTreeViewPackagesForm_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
