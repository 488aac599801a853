/*
 * Lets the user pick a status for one product from the active statuses held in SdlCache. The
 * constructor records the product ID and fills the list. Selecting exactly one row enables OK. OK,
 * or a double-click, writes the chosen status ID into the cached product, saves it through
 * SdlDB.DBServer and reloads the product cache. However the form closes, it raises the static
 * callerRefreshProductStatus event so that subscribers can refresh.
 */
using JalvaVel;
using BelraBex;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelroVex;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhProductStatuses : JalvaVel.FormTemplate
	{
		#region Variables
		/// <summary>
		/// The product whose status is changed; OK_Clicked matches it against ProductID in
		/// SdlCache.Products.
		/// </summary>
		private int mProductID;

		public delegate void SuhProductStatusRefresh();
		/// <summary>
		/// Static, so the subscribers are shared by every instance and stay attached after a form
		/// closes; the event fires on every close, Cancel included.
		/// </summary>
		public static event SuhProductStatusRefresh callerRefreshProductStatus;
		#endregion

		#region Windows Form Designer generated fields
		private System.Windows.Forms.ColumnHeader ProdName;
		private System.Windows.Forms.ColumnHeader ProdDescription;
		private WelroVex.FennolioOkCancel FennolioOkCancel;
		private System.Windows.Forms.ListView ProductStatusesListView;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructors

		public SuhProductStatuses(int pProductID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// With no active database the handlers, product ID and list are all left unset, so the
			// form opens empty.
			if (!SdlDB.Active)
				return;
			FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
			FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
			FennolioOkCancel.Changed = false;
			mProductID = pProductID;
			// OK stays disabled until SelectedIndexChanged sees exactly one selected row.
			this.FennolioOkCancel.OKButton.Enabled = false;
			// Setup the layout of the table
			loadProductStatuses();
		}
		#endregion

		#region Dispose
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
		#endregion

		#region Designer generated form editor
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhProductStatuses));
			this.ProductStatusesListView = new System.Windows.Forms.ListView();
			this.ProdName = new System.Windows.Forms.ColumnHeader();
			this.ProdDescription = new System.Windows.Forms.ColumnHeader();
			this.FennolioOkCancel = new FennolioOkCancel();
			this.SuspendLayout();
			// 
			// ProductStatusesListView
			// 
			this.ProductStatusesListView.AllowColumnReorder = true;
			resources.ApplyResources(this.ProductStatusesListView, "ProductStatusesListView");
			this.ProductStatusesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									  this.ProdName,
																									  this.ProdDescription});
			this.ProductStatusesListView.FullRowSelect = true;
			this.ProductStatusesListView.GridLines = true;
			this.ProductStatusesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ProductStatusesListView.MultiSelect = false;
			this.ProductStatusesListView.Name = "ProductStatusesListView";
			this.ProductStatusesListView.UseCompatibleStateImageBehavior = false;
			this.ProductStatusesListView.View = System.Windows.Forms.View.Details;
			this.ProductStatusesListView.SelectedIndexChanged += new System.EventHandler(this.ProductStatusesListView_SelectedIndexChanged);
			this.ProductStatusesListView.DoubleClick += new System.EventHandler(this.ProductStatusesListView_DoubleClick);
			// 
			// ProdName
			// 
			resources.ApplyResources(this.ProdName, "ProdName");
			// 
			// ProdDescription
			// 
			resources.ApplyResources(this.ProdDescription, "ProdDescription");
			// 
			// FennolioOkCancel
			// 
			resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			// 
			// SuhProductStatuses
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.FennolioOkCancel);
			this.Controls.Add(this.ProductStatusesListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "SuhProductStatuses";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SuhProductStatuses_FormClosing);
			this.Load += new System.EventHandler(this.SuhProductStatuses_Load);
			this.ResumeLayout(false);
		}
		#endregion

		#region FennolioOkCancel events
		private void OK_Clicked()
		{
			// With nothing selected, for example after a double-click on empty space, the form
			// just closes without saving.
			if (this.ProductStatusesListView.SelectedItems.Count > 0)
			{
				if (SdlCache.Products != null)
				{
					foreach (SdhProduct ltProduct in SdlCache.Products)
					{
						if (ltProduct.ProductID == mProductID)
						{
							// Each row's Tag holds the ProductStatusID set in loadProductStatuses,
							// so casting it to int recovers that ID.
							ltProduct.ProductStatusID =
								(int)this.ProductStatusesListView.FocusedItem.Tag;

							// Copied to a local because a foreach iteration variable cannot be
							// passed by ref.
							SdhProduct lprod = ltProduct;
							SdlDB.DBServer.SaveProduct(ref lprod);
							break;
						}
					}
					// The cache is reloaded even when no product matched mProductID, and the whole
					// cached list is replaced by the server's copy.
					SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
				}
			}
			// Closing raises FormClosing, which fires the refresh event.
			Close();
		}

		private void Cancel_Clicked()
		{
			Close();
		}
		#endregion

		/// <summary>
		/// Rebuilds the rows from SdlCache.ProductStatuses, skipping inactive entries; each row
		/// shows the name and description in the status's own RGB fore and back colours. If the
		/// cache is null, the current rows are left as they are.
		/// </summary>
		public void loadProductStatuses()
		{
			if (SdlCache.ProductStatuses == null)
				return;

			// Load the setup of the table
			this.ProductStatusesListView.BeginUpdate();
			this.ProductStatusesListView.Items.Clear();

			// The image index i is the position in the full cached list, inactive entries
			// included, so it can skip numbers between rows.
			for (int i = 0; i < SdlCache.ProductStatuses.Count; i++)
			{
				if (SdlCache.ProductStatuses[i].IsActive)
				{
					ListViewItem lItem =
						new ListViewItem(SdlCache.ProductStatuses[i].Name, i);
					lItem.SubItems.Add(SdlCache.ProductStatuses[i].Description);
					lItem.Tag = SdlCache.ProductStatuses[i].ProductStatusID;
					lItem.ForeColor = Color.FromArgb(SdlCache.ProductStatuses[i].ForeColorR,
						SdlCache.ProductStatuses[i].ForeColorG,
						SdlCache.ProductStatuses[i].ForeColorB);
					lItem.BackColor = Color.FromArgb(SdlCache.ProductStatuses[i].BackColorR,
						SdlCache.ProductStatuses[i].BackColorG,
						SdlCache.ProductStatuses[i].BackColorB);
					this.ProductStatusesListView.Items.Add(lItem);
				}
			}

			this.ProductStatusesListView.EndUpdate();
		}

		private void ProductStatusesListView_DoubleClick(object sender, System.EventArgs e)
		{
			OK_Clicked();
		}

		private void ProductStatusesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.FennolioOkCancel.OKButton.Enabled = (this.ProductStatusesListView.SelectedItems.Count == 1);
		}

		private void SuhProductStatuses_Load(object sender, System.EventArgs e)
		{
		
		}

		private void SuhProductStatuses_FormClosing(object sender, FormClosingEventArgs e)
		{
			RefreshProductStatus();		
		}

		/// <summary>
		/// Public and static, so other code can trigger the same refresh without holding a form
		/// instance.
		/// </summary>
		public static void RefreshProductStatus()
		{
			if (callerRefreshProductStatus != null)
			{
				callerRefreshProductStatus();
			}
		}
	
	}
}
