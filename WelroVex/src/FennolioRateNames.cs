/*
 * A drop-down of rate names for other forms. Each public Load method calls LoadRateNames with -1
 * for product and account and a RateConsts filter. LoadRateNames asks DBServer for matching rate
 * name IDs and adds the cached SdhRateName objects that have those IDs. doCheck then falls back to
 * the active venue's default rate name when nothing matched, selects that default when it is
 * listed, and sets Enabled from the item count. Callers read or set the selection by ID and
 * subscribe to mChangeFunc for changes; while SdlDB.Active is false, the loads, lookups and change
 * notification return at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data.SqlClient;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.SdlProfiles;
using static JalvaVel.SdlDB;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class FennolioRateNames : System.Windows.Forms.UserControl
	{
		#region Private Member Variables
		public System.Windows.Forms.ComboBox mRateComboBox;
		private bool mRateNameEnabled = true;
		#endregion

		#region Public Member Variables
		/// <summary>
		/// Gets or Sets the option of whether or not selecting a rate name is allowed
		/// </summary>
		public bool RateNameEnabled
		{
			get
			{
				return mRateNameEnabled;
			}
			// Updates the combo box at once when it exists; LoadRateNames and doCheck later set
			// Enabled by their own rules.
			set
			{
				mRateNameEnabled = value;
				if(mRateComboBox != null)
				{
					mRateComboBox.Enabled = mRateNameEnabled;
				}
			}
		}
		#endregion
		#region Constructors
		public FennolioRateNames()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			if(SdlDB.Active)
				RateNameEnabled = true;
		}
		#endregion
		#region Disposal Methods
		protected override void Dispose( bool disposing )
		{
			base.Dispose (disposing);
		}
		#endregion
		#region FennolioRateNames Methods
		public bool LoadAllRateNames(bool pAccommOnly)
		{
			return LoadRateNames(-1,-1,RateConsts.ALLRATES,pAccommOnly,false);
		}

		public bool LoadAllConferenceRateNames(bool pAccommOnly, DateTime pStartDate, DateTime pEndDate)
		{
			return LoadRateNames(-1,-1,RateConsts.ALLRATES,pAccommOnly,true,pStartDate, pEndDate);
		}
		public bool LoadAllRates(bool pAccommOnly)
		{
			return LoadRateNames(-1,-1,RateConsts.JUST_RATES,pAccommOnly,false);
		}

		public bool LoadAllConferenceRates(bool pAccommOnly)
		{
			return LoadRateNames(-1,-1,RateConsts.JUST_RATES,pAccommOnly,true);
		}
		public bool LoadAllPackages(bool pAccommOnly)
		{
			return LoadRateNames(-1,-1,RateConsts.JUST_PACKAGES,pAccommOnly,false);
		}
		public void ClearItems()
		{
			mRateComboBox.Items.Clear();
			mRateComboBox.Enabled = false;
		}
		#endregion
		#region Load RateNames
		private bool LoadRateNames(int productID, int accountID, RateConsts pRate, bool pAccommOnly, bool pForConference)
		{
			return LoadRateNames(productID, accountID, pRate, pAccommOnly, pForConference, DateTime.MinValue,DateTime.MinValue);
		}

		/// <summary>
		/// Returns true when the combo box ends with at least one item, which can be the fallback
		/// default added by doCheck. The date range reaches the database only on the pAccommOnly
		/// branch, through GetRateNames1.
		/// </summary>
		private bool LoadRateNames(int productID, int accountID, RateConsts pRate, bool pAccommOnly, bool pForConference, DateTime pStartDate, DateTime pEndDate)
		{
			if(SdlDB.Active == false)
				return false;

			System.Collections.Generic.List<int> mL = null;
			mRateComboBox.Enabled = false;
			mRateComboBox.BeginUpdate();
			mRateComboBox.DisplayMember = "Name";
			mRateComboBox.Items.Clear();
			// With no rate name cache there is nothing to match the IDs against, so the box is
			// left empty and disabled; Sorted is set only on this early return.
			if ( SdlCache.RateNames == null )
			{
				mRateComboBox.EndUpdate();
				mRateComboBox.Sorted = true;
				return false;
			}

			if(pAccommOnly == false)
			{
				mL = DBServer.GetRateNames(productID, accountID, pRate, pAccommOnly, pForConference, SdlDB.CurrentApp);
			}
			else
			{
				mL = DBServer.GetRateNames1(productID, accountID, pRate,pAccommOnly,pForConference, SdlDB.CurrentApp, pStartDate, pEndDate);
			}
					
			if(mL != null)
			{
				// Keeps the order of the IDs from the database: each ID is looked up in the cache,
				// its first match is added, and ID 1 is never added. Example: IDs [1,5,9] with 5
				// and 9 cached give two items, 5 then 9.
				for(int i=0; i < mL.Count; i++)
				{
					foreach(SdhRateName pRn in SdlCache.RateNames)
					{
						if(mL[i] == pRn.RateNameID && pRn.RateNameID != 1)
						{
							mRateComboBox.Items.Add(pRn);
							break;
						}
					}
				}
			}
			doCheck();
			mRateComboBox.EndUpdate();

			if(mRateComboBox.Items.Count >= 1)
				mRateComboBox.SelectedIndex = 0;

			return (mRateComboBox.Items.Count > 0);
		}
		#endregion
		#region Form Designer
		private void InitializeComponent()
		{
			this.mRateComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// mRateComboBox
			// 
			this.mRateComboBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.mRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mRateComboBox.Location = new System.Drawing.Point(0, 0);
			this.mRateComboBox.Name = "mRateComboBox";
			this.mRateComboBox.Size = new System.Drawing.Size(155, 21);
			this.mRateComboBox.TabIndex = 0;
			this.mRateComboBox.SelectedIndexChanged += new System.EventHandler(this.RateComboBox_SelectedIndexChanged);
			this.mRateComboBox.SelectedValueChanged += new System.EventHandler(this.mRateComboBox_SelectedValueChanged);
			// 
			// FennolioRateNames
			// 
			this.Controls.Add(this.mRateComboBox);
			this.Name = "FennolioRateNames";
			this.Size = new System.Drawing.Size(155, 20);
			this.Load += new System.EventHandler(this.FennolioRateNames_Load);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Adds the venue default rate name when the list is empty, selects it when it is listed,
		/// and enables the box only for two or more items, so a single item leaves it disabled.
		/// </summary>
		private void doCheck()
		{
			if(SdlDB.Active == false)
				return;

			if(mRateComboBox.Items.Count <= 0)
			{
				if ( SdlCache.RateNames == null )
				{
					return;
				}

				foreach(SdhRateName pRn in SdlCache.RateNames)
				{
					if(SdlCache.ActiveVenueDefaultRateNameID == pRn.RateNameID )
					{
						mRateComboBox.Items.Add(pRn);
						break;
					}
				}
			}

			if(mRateComboBox.Items.Count >= 1)
			{
				for(int i=0; i<mRateComboBox.Items.Count; i++)
				{
					if((((SdhRateName) mRateComboBox.Items[i]).RateNameID == SdlCache.ActiveVenueDefaultRateNameID))
					{
						mRateComboBox.SelectedIndex = i;
						break;
					}
				}
			}

			mRateComboBox.Enabled = (mRateComboBox.Items.Count > 1);
		}
		/// <summary>
		/// Returns -1 when the database is inactive or nothing is selected, otherwise the selected
		/// item's RateNameID.
		/// </summary>
		public int getActiveRateNameID()
		{
			if(SdlDB.Active == false)
				return -1;

			if((mRateComboBox.Items.Count > 0) && (mRateComboBox.SelectedIndex >= 0))
			{				
				return ((SdhRateName)mRateComboBox.Items[mRateComboBox.SelectedIndex]).RateNameID;
			}
			return -1;
		}

		/// <summary>
		/// Returns false when the ID is not listed, even though doCheck may then select the venue
		/// default.
		/// </summary>
		public bool SetActiveRateNameID(int rateNameID)
		{
			if(SdlDB.Active == false)
				return false;

			bool found = false;
			for(int i=0; (i<mRateComboBox.Items.Count); i++)
			{
				if((((SdhRateName)mRateComboBox.Items[i]).RateNameID == rateNameID))
				{
					mRateComboBox.SelectedIndex = i;
					found = true;
					break;
				}
			}

			if(!found)
			{
				doCheck();
			}

			return found;
		}

		/// <summary>
		/// Passes each index change, including those made by the load and set methods, on to the
		/// mChangeFunc subscribers.
		/// </summary>
		private void RateComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(SdlDB.Active == false)
				return;

			if(mChangeFunc != null)
				mChangeFunc();
		}

		#region Function Declarations
		public delegate void FennolioRateNamesSelectionChangedFunc();
		public event FennolioRateNamesSelectionChangedFunc mChangeFunc;
		#endregion

		private void mRateComboBox_SelectedValueChanged(object sender, System.EventArgs e)
		{
		}

		private void FennolioRateNames_Load(object sender, System.EventArgs e)
		{
		}
	}
}
