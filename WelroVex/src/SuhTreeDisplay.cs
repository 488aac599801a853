using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex
{
	/// <summary>
	/// FennolioTreeDisplay is a composite control that inherits from the UserControl object.
	/// It is used to flexibly display products in the products tree structure, known
	/// here as the "hierarchy".
	/// The side application sets the UserControl by instantiating FennolioTreeDisplay in
	/// the Windows designer, passing in the necessary parameters/State of Execution
	/// variables and subscribing to the control's delegate callbacks.
	/// </summary>
	public class SuhTreeDisplay : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Delegate prototype used to double-click products within the FennolioTreeDisplay
		/// user control
		/// </summary>
		/// <param name="nde">SdhTreeNodes.NodeInfo object representing the node double-clicked</param>

		public delegate void treeDoubleClickFunc1(SdhTreeNodes.NodeInfo nde);
		/// <summary>
		/// Delegate prototype used to double-click products within the FennolioTreeDisplay
		/// user control
		/// </summary>
		/// <param name="nde">TreeNode object representing the node double-clicked</param>
		public delegate void treeDoubleClickFunc2(TreeNode nde);
		/// <summary>
		/// Callback delegate to return to the side-application when a node (or product
		/// item) is double-clicked.  Returns the object in the FennolioTreeDisplay as a
		/// <i>SdhTreeNodes.NodeInfo</i> object.
		/// </summary>
		public event treeDoubleClickFunc1 mDoubleClickFunc1;
		/// <summary>
		/// Callback delegate to return to the side-application when a node (or product
		/// item) is double-clicked.  Returns the object in the FennolioTreeDisplay as a
		/// <i>TreeNode</i> object.
		/// </summary>
		public event treeDoubleClickFunc2 mDoubleClickFunc2;

		public SdhTreeNodes mTreeNodes;

		/// <summary>
		/// Stays true until Initialise runs, so rate-change events and loadAllRates do nothing
		/// before the control is set up.
		/// </summary>
		private bool mIgnoreEvents=true;

		/// <summary>
		/// The rate plan ID that is currently selected
		/// </summary>
		private int mRateNameID=-1;
		/// <summary>
		/// Set only by showPrices, so LoadTreeview skips a reload only for the rate whose prices
		/// are already shown.
		/// </summary>
		private int mTreeViewLoadedWithRateNameID=-1;
		private int mRoomID=-1;

		private bool mInitialised=false;

		private bool mStripAccom=true;
		private bool mStripPackages=false;
		private bool mStripNone;
        private int mStripExceptProductID=-1;

		public FennolioRateNames mFennolioRateNames;
		public System.Windows.Forms.TreeView mTreeView;
		private Button ShowButton;
		private Button NewProductButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Instantiates FennolioTreeDisplay
		/// </summary>
		public SuhTreeDisplay()
		{
			InitializeComponent();

	
			// With no database (for example in the designer) the rate handler is not attached.
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}
			
			mFennolioRateNames.mChangeFunc	+=new FennolioRateNames.FennolioRateNamesSelectionChangedFunc(selectRate);

			// Called before Initialise, so this call always returns early; the rate list loads
			// only when loadAllRates is called again later.
			loadAllRates(false);

		}
		/// <summary>Initialises the control</summary>
		/// <param name="stripNone">TRUE/FALSE indicated stripping nodes</param>
		/// <param name="stripAccom">TRUE/FALSE indicated stripping accom</param>
		/// <param name="stripPackages">TRUE/FALSE indicated stripping packages</param>
		/// <param name="pRoomID"> ID of Room</param>
		public void Initialise(bool stripNone, bool stripAccom, bool stripPackages, int pRoomID)
		{
			Initialise(stripNone, stripAccom, stripPackages, pRoomID, -1);
		}

        /// <summary>Initialises the control</summary>
        /// <param name="stripNone">TRUE/FALSE indicated stripping nodes</param>
        /// <param name="stripAccom">TRUE/FALSE indicated stripping accom</param>
        /// <param name="stripPackages">TRUE/FALSE indicated stripping packages</param>
		/// <param name="pRoomID"> ID of Room</param>
        /// <param name="pStripExceptProductID"> ProductID to not strip FROM THE TREE ONLY</param>
        public void Initialise(bool stripNone, bool stripAccom, bool stripPackages, int pRoomID, int pStripExceptProductID)
		{
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}

			mRoomID=pRoomID;

			mStripAccom = stripAccom;
			mStripPackages= stripPackages;
			mStripNone= stripNone;
            // The product is stripped even when mStripNone is true; -1 or 0 turns this off.
            mStripExceptProductID = pStripExceptProductID;

            mInitialised=true;
			mIgnoreEvents=false;
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mTreeView = new System.Windows.Forms.TreeView();
			this.ShowButton = new System.Windows.Forms.Button();
			this.NewProductButton = new System.Windows.Forms.Button();
			this.mFennolioRateNames = new FennolioRateNames();
			this.SuspendLayout();
			// 
			// mTreeView
			// 
			this.mTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mTreeView.FullRowSelect = true;
			this.mTreeView.Indent = 19;
			this.mTreeView.ItemHeight = 20;
			this.mTreeView.Location = new System.Drawing.Point(0, 0);
			this.mTreeView.Name = "mTreeView";
			this.mTreeView.Size = new System.Drawing.Size(294, 376);
			this.mTreeView.TabIndex = 0;
			this.mTreeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
			// 
			// ShowButton
			// 
			this.ShowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ShowButton.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ShowButton.Location = new System.Drawing.Point(213, 412);
			this.ShowButton.Name = "ShowButton";
			this.ShowButton.Size = new System.Drawing.Size(80, 25);
			this.ShowButton.TabIndex = 3;
			this.ShowButton.Text = "Show Prices";
			this.ShowButton.UseVisualStyleBackColor = false;
			this.ShowButton.Visible = false;
			this.ShowButton.Click += new System.EventHandler(this.SowButton_Click);
			// 
			// NewProductButton
			// 
			this.NewProductButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NewProductButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.NewProductButton.Location = new System.Drawing.Point(-1, 412);
			this.NewProductButton.Name = "NewProductButton";
			this.NewProductButton.Size = new System.Drawing.Size(110, 25);
			this.NewProductButton.TabIndex = 2;
			this.NewProductButton.Text = "Add New Product";
			this.NewProductButton.Click += new System.EventHandler(this.NewProductButton_Click);
			// 
			// mFennolioRateNames
			// 
			this.mFennolioRateNames.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mFennolioRateNames.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mFennolioRateNames.Location = new System.Drawing.Point(0, 382);
			this.mFennolioRateNames.Name = "mFennolioRateNames";
			this.mFennolioRateNames.RateNameEnabled = true;
			this.mFennolioRateNames.Size = new System.Drawing.Size(294, 24);
			this.mFennolioRateNames.TabIndex = 1;
			// 
			// SuhTreeDisplay
			// 
			this.Controls.Add(this.NewProductButton);
			this.Controls.Add(this.ShowButton);
			this.Controls.Add(this.mTreeView);
			this.Controls.Add(this.mFennolioRateNames);
			this.Name = "SuhTreeDisplay";
			this.Size = new System.Drawing.Size(296, 440);
			this.Load += new System.EventHandler(this.SuhTreeDisplay_Load);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Reload the tree
        /// </summary>
		public void LoadTreeview(int rateNameID)
		{
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}
			if(mInitialised==false)
			{
				return;
			}
			// A repeat request for the rate whose prices are shown does nothing, which keeps the
			// prices that are displayed.
			if(mTreeViewLoadedWithRateNameID==rateNameID) 
			{
				return;
			}
			mRateNameID = rateNameID;
	
			// A new SdhTreeNodes is built each time, so the strips must be applied again after
			// every load.
			mTreeNodes = new SdhTreeNodes(mTreeView);
			mTreeNodes.LoadNew(mRoomID);

			doAllStrips();
		}
		private void doAllStrips()
		{
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}
			// mStripNone overrides the accommodation and package flags but not
			// mStripExceptProductID.
			if(mStripNone==false)
			{
				if(mStripAccom==true)
				{
					mTreeNodes.stripFromTree(mStripAccom);
				}
				if(mStripPackages==true)
				{
					mTreeNodes.stripPackagesFromTree();
				} 
			}

			if (mStripExceptProductID > 0)
			{
				mTreeNodes.stripFromTree(true, mStripExceptProductID);
			}


		}
        /// <summary>
        /// Displays the prices of the given rate in the tree
        /// </summary>
        /// <param name="rateNameID">The ID of the rate that we are to display prices for, usually the current rate plan</param>
		private void showPrices(int rateNameID)
		{
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}
           this.Cursor=Cursors.WaitCursor;

            mTreeNodes.displayAdditionalInfo(rateNameID, DateTime.Now, true);
            // Records mRateNameID, not the rateNameID argument; the two match only when called
            // from the Show button.
            mTreeViewLoadedWithRateNameID = mRateNameID;
            this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Load rate on construction
		/// </summary>
		/// <param name="accomOnly"></param>
		public void loadAllRates(bool accomOnly)
		{
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}
			if(mInitialised==false)
			{
				return;
			}

			// Rates load only after Initialise, because mIgnoreEvents is cleared there.
			if(mIgnoreEvents==true) 
			{
				return;
			}


			// Resets to the venue default rate, dropping any rate the user had picked.
			mRateNameID=SdlCache.ActiveVenueDefaultRateNameID;
			mFennolioRateNames.LoadAllRates(false);
			mFennolioRateNames.SetActiveRateNameID(mRateNameID);
			LoadTreeview(mRateNameID );
		}

		public void setActiveRateNameID(int rateNameID)
		{
			if(mInitialised==false)
			{
				return;
			}
			mRateNameID=rateNameID;
			mFennolioRateNames.SetActiveRateNameID(mRateNameID);
			LoadTreeview(mRateNameID);

		}

		public int GetActiveRateNameID()
		{
			return mRateNameID;
		}
		

		private void selectRate()
		{
			if(JalvaVel.SdlDB.Active == false)
			{
				return;
			}
			if(mIgnoreEvents==true) 
			{
				return;
			}

			// A new rate reloads the tree without prices, so the Show button is enabled to load
			// them for that rate.
			int rateID=mFennolioRateNames.getActiveRateNameID();
			if(rateID!=mRateNameID)
			{
				mRateNameID = rateID;
				LoadTreeview(mRateNameID);
				ShowButton.Enabled=true;
			}
		}

	

		private void treeView_DoubleClick(object sender, System.EventArgs e)
		{
			if(mInitialised==false)
			{
				return;
			}
			if(mTreeView.SelectedNode==null)
			{	
				return;
			}
			
			// Back to Side App code for Packages/Products List
			if(mDoubleClickFunc1 != null)
			{
				// The cast assumes every tree node's Tag holds a NodeInfo; a null Tag is passed on
				// as null.
				SdhTreeNodes.NodeInfo nde = (SdhTreeNodes.NodeInfo)mTreeView.SelectedNode.Tag;
				mDoubleClickFunc1(nde);				
			}

			if(mDoubleClickFunc2 != null)
			{
				mDoubleClickFunc2(mTreeView.SelectedNode);
			}
			
		}

		private void SowButton_Click(object sender, System.EventArgs e)
		{
			ShowButton.Enabled=false;
			showPrices(GetActiveRateNameID());
		}

		private void NewProductButton_Click(object sender, System.EventArgs e)
		{
			// Permission is checked before anything else, so an unauthorised user never sees the
			// selection prompts.
			if(SdlCache.ActiveUserMayExecute(917, this)==false)
			{
				return;
			}
	
			if(mInitialised==false)
			{
				return;
			}

			if( mTreeView.SelectedNode!=null)
			{	
				if(mTreeView.SelectedNode.Tag!=null)
				{
					SdhTreeNodes.NodeInfo nde = (SdhTreeNodes.NodeInfo)mTreeView.SelectedNode.Tag;

					// Only nodes with a product type above zero open the product dialog; other
					// tagged nodes do nothing and show no message.
					if(nde.ProductTypeID > 0)
					{
						SuhProduct dlg =new SuhProduct(nde.ProductTypeID, -1);
						dlg.ShowDialog(this);

						// The tree is rebuilt after the dialog so a new product appears, with the
						// same strips applied as in LoadTreeview.
						mTreeNodes = new SdhTreeNodes(mTreeView);
						mTreeNodes.LoadNew(mRoomID);
						doAllStrips();
						
					}
				}
				else
				{
					MessageBox.Show(this, SdlResources.getValue("strErrHighlightCat"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			else
			{
				MessageBox.Show(this, SdlResources.getValue("strErrHighlightCat"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
		}

		private void SuhTreeDisplay_Load(object sender, System.EventArgs e)
		{
			
		}
	}
}
