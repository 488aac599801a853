/*
 * Shows rate names in a single-column, single-select list and lets a parent read or set the chosen
 * one. Every public load method passes its product, account and conference filters to
 * loadRateNames, which fills the list, or to getRateNameIDsOnProduct, which only returns the IDs.
 * The database server supplies the IDs. The list text comes from the cached rate names, and each
 * item's Tag holds its rate name ID as an int. getActiveRateNameID and setActiveRateNameID read
 * that ID back. doCheck falls back to the venue's default rate and selects it, and each selection
 * change raises mChangeFunc.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class FennolioRateNamesList : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.ListView mRatesListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		public delegate void FennolioRateNamesSelectionChangedFunc();
		/// <summary>
		/// Raised from the list's SelectedIndexChanged handler, and only while the database is
		/// active, so programmatic selections in loadRateNames, doCheck and setActiveRateNameID
		/// raise it too.
		/// </summary>
		public event FennolioRateNamesSelectionChangedFunc mChangeFunc;

		private bool mRateNameEnabled = true;

		public bool RateNameEnabled
		{
			get
			{
				return mRateNameEnabled;
			}
			set
			{
				// loadRateNames and doCheck also set mRatesListView.Enabled directly, so after a
				// load the list's enabled state can differ from this stored flag.
				mRateNameEnabled = value;
				if (mRatesListView != null)
				{
					mRatesListView.Enabled = mRateNameEnabled;
				}
			}
		}
		public FennolioRateNamesList()
		{
			InitializeComponent();

			// When the database is not active, the constructor stops once the controls are built.
			if (! SdlDB.Active)
			{
				return;
			}

			RateNameEnabled = true;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// These functions load all those rates necessary for a conference.
		/// The CRS has different rates for accomodation and conference business
		/// </summary>
		public bool loadConfAccountRateNames(bool pAccommOnly, DateTime pStartDate, DateTime pEndDate, int pAccountID)
		{
			// Passes -1 for the product, so no product is set.
			return loadRateNames(-1, pAccountID,  RateConsts.RateConferenceOnly, pAccommOnly, true, pStartDate, pEndDate);
		}

		public bool loadAllConferenceRateNames(bool pAccommOnly, DateTime pStartDate, DateTime pEndDate)
		{
			// Passes -1 for both the product and the account.
			return loadRateNames(-1, -1,  RateConsts.RateConferenceOnly, pAccommOnly, true, pStartDate, pEndDate);
		}

		public List<int> loadConfAccountRateNameIDs(bool pAccommOnly, DateTime pStartDate, DateTime pEndDate, int pAccountID)
		{
			return getRateNameIDsOnProduct(-1, pAccountID,  RateConsts.RateConferenceOnly, pAccommOnly, true, pStartDate, pEndDate);
		}

		public List<int> loadAllConferenceRateNameIDs(bool pAccommOnly, DateTime pStartDate, DateTime pEndDate)
		{
			return getRateNameIDsOnProduct(-1, -1,  RateConsts.RateConferenceOnly, pAccommOnly, true, pStartDate, pEndDate);
		}

		public bool loadAccountRateNames(int accountID,  RateConsts pRate, bool pAccommOnly, DateTime pStartDate, DateTime pEndDate)
		{
			return loadRateNames(-1, accountID, pRate, pAccommOnly, false, pStartDate, pEndDate);
		}


		public bool loadProductAccountRateNames(int productID, int accountID,  RateConsts pRate, bool pAccommOnly, DateTime pStartDate, DateTime pEndDate)
		{
			return loadRateNames(productID, accountID, pRate, pAccommOnly, false, pStartDate, pEndDate);

		}

		/// <summary>
		/// This function loads the rate name IDs for a product and account.
		/// </summary>
		/// <param name="productID">
		/// -1 when no product is set
		/// </param>
		public List<int> loadProductAccountRateNameIDs(int productID, int accountID,  RateConsts pRate, bool pAccommOnly, DateTime pStartDate, DateTime pEndDate)
		{
			return getRateNameIDsOnProduct(productID, accountID, pRate, pAccommOnly, false, pStartDate, pEndDate);
		}

		/// <summary>
		/// This function loads the rate names for a product and account into the list.
		/// It is always called indirectly through the functions above
		/// </summary>
		/// <param name="productID">
		/// -1 when no product is set
		/// </param>
		private bool loadRateNames(int productID, int accountID, RateConsts pRate, bool pAccommOnly, bool pForConference, DateTime pStartDate, DateTime pEndDate)
		{
			if (! SdlDB.Active)
			{
				return false;
			}
			
			List<int> ratenameIds = null;

			// The list stays disabled during the reload. doCheck then sets the final enabled state
			// from the item count.
			mRatesListView.Enabled = false;
			mRatesListView.BeginUpdate();
			mRatesListView.Items.Clear();

			// Without cached names no text can be shown, so the list is left empty and disabled,
			// and false is returned.
			if (SdlCache.RateNames == null)
			{
				mRatesListView.EndUpdate();
				return false;
			}

			ratenameIds = getRateNameIDsOnProduct(productID, accountID, pRate, pAccommOnly, pForConference, pStartDate, pEndDate);

			if (ratenameIds != null)
			{
				// Items follow the order of the returned IDs, and the break adds at most one item
				// per ID. For example, IDs [1, 5, 7] with names cached for 1 and 5 add only 5: ID
				// 1 is excluded and 7 has no cached name.
				for (int x = 0; x < ratenameIds.Count; x++)
				{
					foreach (SdhRateName aRateName in SdlCache.RateNames)
					{
						if (ratenameIds[x] == aRateName.RateNameID &&
							aRateName.RateNameID != 1)   // Rack Rate
						{
							var itm = new ListViewItem(aRateName.Name);

							itm.Tag = aRateName.RateNameID;
							mRatesListView.Items.Add(itm);
							break;
						}
					} // foreach
				}
			}

			// Runs inside the update block, so the fallback default rate is added and selected
			// before painting resumes.
			doCheck();
			
			mRatesListView.EndUpdate();
			// Ascending sorting orders the list by name, so item 0 below is the alphabetically
			// first rate.
			mRatesListView.Sorting = SortOrder.Ascending;

			// Applies only when doCheck found no default rate to select.
			if (mRatesListView.SelectedItems.Count == 0 && mRatesListView.Items.Count >= 1)
			{
				mRatesListView.Items[0].Selected = true;
				mRatesListView.Items[0].Focused = true;
			}
			// The fallback default rate added by doCheck also counts, so this can be true even
			// when the server returned no IDs.
			return (mRatesListView.Items.Count > 0);
		}

		private List<int> getRateNameIDsOnProduct(int productID, int accountID, RateConsts pRate, bool pAccommOnly, bool pForConference, DateTime pStartDate, DateTime pEndDate)
		{
			List<int> ratenameIds = null;
			// Only the accommodation-only query takes the date range. The other query ignores
			// pStartDate and pEndDate. The result may be null, which loadRateNames checks for.
			if (! pAccommOnly)
			{
				ratenameIds = SdlDB.DBServer.GetRateNames(productID, accountID, pRate, pAccommOnly, pForConference, SdlDB.CurrentApp);
			}
			else
			{
				ratenameIds = SdlDB.DBServer.GetRateNames1(productID, accountID, pRate, pAccommOnly, pForConference, SdlDB.CurrentApp, pStartDate, pEndDate);
			}
			return ratenameIds;
		}
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.mRatesListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // mRatesListView
            // 
            this.mRatesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.mRatesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.mRatesListView.FullRowSelect = true;
            this.mRatesListView.GridLines = true;
            this.mRatesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.mRatesListView.HideSelection = false;
            this.mRatesListView.Location = new System.Drawing.Point(0, 0);
            this.mRatesListView.MultiSelect = false;
            this.mRatesListView.Name = "mRatesListView";
            this.mRatesListView.Size = new System.Drawing.Size(155, 260);
            this.mRatesListView.TabIndex = 0;
            this.mRatesListView.UseCompatibleStateImageBehavior = false;
            this.mRatesListView.View = System.Windows.Forms.View.Details;
            this.mRatesListView.SelectedIndexChanged += new System.EventHandler(this.mRatesListView_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 150;
            // 
            // FennolioRateNamesList
            // 
            this.Controls.Add(this.mRatesListView);
            this.Name = "FennolioRateNamesList";
            this.Size = new System.Drawing.Size(155, 260);
            this.Load += new System.EventHandler(this.FennolioRateNamesList_Load);
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Adds the venue's default rate when the list is empty, then selects it if it is present.
		/// Finally the list is enabled only when it offers more than one choice.
		/// </summary>
		private void doCheck()
		{
			if (! SdlDB.Active)
			{
				return;
			}

			if (mRatesListView.Items.Count <= 0)
			{
				if (SdlCache.RateNames == null)
				{
					return;
				}

				foreach (var aRateName in SdlCache.RateNames)
				{
					if (SdlCache.ActiveVenueDefaultRateNameID == aRateName.RateNameID)
					{
						var itm = new ListViewItem(aRateName.Name);
						itm.Tag = aRateName.RateNameID;
						mRatesListView.Items.Add(itm);
						break;
					}
				}
			}

			if (mRatesListView.Items.Count >= 1)
			{
				for (var x = 0; x < mRatesListView.Items.Count; x++)
				{
					// Tags are cast back to int, so every item must carry an int rate name ID.
					if ((int)mRatesListView.Items[x].Tag == SdlCache.ActiveVenueDefaultRateNameID)
					{
						mRatesListView.Items[x].Selected = true;
						mRatesListView.Items[x].Focused = true;
						break;
					}
				}
			}
			mRatesListView.Enabled = (mRatesListView.Items.Count > 1);
		}
	
		/// <summary>
		/// Returns -1 when the database is inactive or nothing is selected.
		/// </summary>
		public int getActiveRateNameID()
		{
			if (! SdlDB.Active)
			{
				return -1;
			}

			if (mRatesListView.SelectedItems.Count > 0)
			{
				return (int)mRatesListView.SelectedItems[0].Tag;
			}
			return -1;
		}

		/// <summary>
		/// Function to set Rate Name
		/// </summary>
		public bool setActiveRateNameID(int rateNameID)
		{
			if (! SdlDB.Active)
			{
				return false;
			}

			var isFound = false;

			for (var x = 0; x < mRatesListView.Items.Count; x++)
			{
				if ((int)mRatesListView.Items[x].Tag == rateNameID)
				{
					mRatesListView.Items[x].Selected = true;
					mRatesListView.Items[x].Focused = true;
					isFound = true;
					break;
				}
			}

			if (! isFound)
			{
				doCheck();
			}

			return isFound;
		}

		private void mRatesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (! SdlDB.Active)
			{
				return;
			}

			if (mChangeFunc != null)
			{
				mChangeFunc();
			}
            //parent propagate event to upper components
		}

		private void FennolioRateNamesList_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
