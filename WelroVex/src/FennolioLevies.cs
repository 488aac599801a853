/*
 * Shows the active levies of the active venue in a grid whose editable Include column marks which
 * of them apply to a rate, and turns the ticked rows back into RateLevyInfo entries. The
 * constructor builds the table, style and view only when the database is active.
 * initialise(rateNameID) fetches the rate's levies and hands them to initialise(list), which picks
 * the levy rate type and calls refreshGrid to rebuild the rows, using checkID to set the ticks.
 * getChecked reads the Include column back, and save passes that list to PutLevies, so both rely
 * on the table the constructor created.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JalvaVel;
using static BelraBex.Structs;

namespace WelroVex
{
	public class FennolioLevies : System.Windows.Forms.UserControl
	{
		private System.Data.DataView mDataView;
		private System.Data.DataTable mLevyTable;
		private System.Windows.Forms.DataGridTableStyle mLevyTableStyle;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Rate type written into every entry getChecked returns; initialise sets it from the
		/// loaded levies, and the property lets a host override it.
		/// </summary>
		private BelraBex.Enums.LevyRateTypeEnum mLevyRateTypeEnum = BelraBex.Enums.LevyRateTypeEnum.Nightly;
		public BelraBex.Enums.LevyRateTypeEnum LevyRateTypeEnum
		{
			get{ return mLevyRateTypeEnum; }
			set{ mLevyRateTypeEnum=value; }
		}

		public FennolioLevies()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// In this case the table, style and view stay null; both initialise overloads return
			// early on the same check.
			if (!JalvaVel.SdlDB.Active)
			{	// Design time only - otherwise SdlDB is null.
				return;
			}
			
			createGridColumns();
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			dataGrid = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid
			// 
			dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			dataGrid.CaptionVisible = false;
			dataGrid.DataMember = "";
			dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			dataGrid.Location = new System.Drawing.Point(0, 0);
			dataGrid.Name = "dataGrid";
			dataGrid.Size = new System.Drawing.Size(432, 144);
			dataGrid.TabIndex = 1;
			// 
			// FennolioLevies
			// 
			this.Controls.Add(dataGrid);
			this.Name = "FennolioLevies";
			this.Size = new System.Drawing.Size(432, 144);
			((System.ComponentModel.ISupportInitialize)(dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Create grid columns.
		/// </summary>
		private void createGridColumns()
		{
			// Column order matters: later code reads the levy ID at index 0 and the Include flag
			// at index 1 by position.
			mLevyTable = new System.Data.DataTable();
			mLevyTableStyle = new System.Windows.Forms.DataGridTableStyle();
			dataGrid.DataSource=mLevyTable;

			mLevyTableStyle.MappingName = mLevyTable.TableName;

			mLevyTable.Columns.Add(new System.Data.DataColumn("LevyID", typeof(int)));
			mLevyTable.Columns.Add(new System.Data.DataColumn("Include",
				typeof(bool)));
			mLevyTable.Columns.Add(new System.Data.DataColumn("Name", typeof(string)));
			mLevyTable.Columns.Add(new System.Data.DataColumn("Description",
				typeof(string)));
			mLevyTable.Columns.Add(new System.Data.DataColumn("Amount", typeof(string)));
			mLevyTable.Columns.Add(new System.Data.DataColumn("Type", typeof(string)));

			dataGrid.TableStyles.Add(mLevyTableStyle);


			// Column styles are indexed in the order the columns were added; width 0 hides LevyID
			// while keeping it in the row, and only Include (index 1) is editable.
			mLevyTableStyle.GridColumnStyles[0].Width = 0;
			mLevyTableStyle.GridColumnStyles[0].ReadOnly = true;
			mLevyTableStyle.GridColumnStyles[1].Width = 50;
			mLevyTableStyle.GridColumnStyles[1].ReadOnly = false;

			mLevyTableStyle.GridColumnStyles[2].Width = 60;
			mLevyTableStyle.GridColumnStyles[2].ReadOnly = true;
		
			mLevyTableStyle.GridColumnStyles[3].Width = 140;
			mLevyTableStyle.GridColumnStyles[3].ReadOnly = true;

			mLevyTableStyle.GridColumnStyles[4].Width = 60;
			mLevyTableStyle.GridColumnStyles[4].ReadOnly = true;
			mLevyTableStyle.GridColumnStyles[4].Alignment = HorizontalAlignment.Center;

			mLevyTableStyle.GridColumnStyles[5].Width = 80;
			mLevyTableStyle.GridColumnStyles[5].ReadOnly = true;
			mLevyTableStyle.GridColumnStyles[5].Alignment = HorizontalAlignment.Center;

			// The view forbids adding or deleting rows, so users can only toggle Include;
			// refreshGrid binds the grid to this view.
			mDataView = new DataView(mLevyTable);
			mDataView.AllowDelete = false;
			mDataView.AllowNew = false;
		}

        private void refreshGrid(List<BelraBex.Structs.RateLevyInfo> levies)
		{
            // The grid is detached while the rows are cleared and refilled, then bound to the view
            // at the end.
            dataGrid.DataSource = null;

			mLevyTable.Rows.Clear();

            // Adds each cached levy that is active and belongs to the active venue, ticking
            // Include when checkID finds its ID in levies; Amount is stored as text with two
            // decimals, e.g. 12.5 becomes "12.50".
            foreach (BelraBex.Structs.LevyInfo levy in JalvaVel.SdlCache.Levies)
            {
                if (levy.mIsActive && levy.mVenueID == SdlCache.ActiveVenueID)
                {
                    mLevyTable.Rows.Add(new object[] { levy.mLevyID,
                       checkID(levy.mLevyID, levies), levy.mName, 
                       levy.mDescription, levy.mAmount.ToString("0.00"),
                       levy.mAmountType.ToString()
                        });
                }
            }

			dataGrid.DataSource = mLevyTable;
			dataGrid.SetDataBinding(mDataView, "");
		}

        /// <summary>
        /// Linear search of levies for levyID; a null list yields false, so every row comes out
        /// unticked.
        /// </summary>
        private bool checkID(int levyID, List<BelraBex.Structs.RateLevyInfo> levies)
		{
			if (levies!=null)
				for (int count=0; count<levies.Count; count++)
					if (levyID == levies[count].mLevyInfo.mLevyID)
						return true;
			
			return false;
		}

		/// <summary>
		/// Loads the levies saved for rateNameID from the database server and shows them through
		/// the list overload.
		/// </summary>
		public void initialise(int rateNameID)
		{
			if (!SdlDB.Active)
				return;
	
            List<RateLevyInfo> rateLevyInfos = SdlDB.DBServer.GetLevies(rateNameID);
			
			initialise(rateLevyInfos);
		}

        public void initialise(List<BelraBex.Structs.RateLevyInfo> levyInfos)
		{
			if (!SdlDB.Active)
				return;

			if (levyInfos!=null)
			{
				for (int count=0; count<mLevyTable.Rows.Count; count++)
				{
					int levyID = Convert.ToInt32(mLevyTable.Rows[count].ItemArray[0]);

					if (checkID(levyID, levyInfos))
					{
						mLevyTable.Rows[count].ItemArray[1]=true;
					}
					else
						mLevyTable.Rows[count].ItemArray[1]=false;
				}
			}

            // Only the first entry's mLevyRateType decides the rate type: 1 is Nightly, 2 Inhouse
            // and 3 Restaurant; any other code keeps the current value, while a null or empty list
            // resets it to Nightly.
            if (levyInfos != null && levyInfos.Count > 0)
            {
                switch (levyInfos[0].mLevyRateType)
                {
                    case 1: mLevyRateTypeEnum = BelraBex.Enums.LevyRateTypeEnum.Nightly;
                        break;
                    case 2: mLevyRateTypeEnum = BelraBex.Enums.LevyRateTypeEnum.Inhouse;
                        break;
                    case 3: mLevyRateTypeEnum = BelraBex.Enums.LevyRateTypeEnum.Restaurant;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                mLevyRateTypeEnum = BelraBex.Enums.LevyRateTypeEnum.Nightly;
            }

            refreshGrid(levyInfos);
		}

		/// <summary>
		/// Returns PutLevies' result for rateNameID, sending the ticked levies from getChecked,
		/// which may be an empty list.
		/// </summary>
		public bool save(int rateNameID)
		{
			return SdlDB.DBServer.PutLevies(rateNameID, getChecked());
		}

        /// <summary>
        /// Collects the ticked rows in grid order as RateLevyInfo entries that hold only the levy
        /// ID and the current rate type; with no rows or nothing ticked it returns an empty list.
        /// </summary>
        public List<BelraBex.Structs.RateLevyInfo> getChecked()
		{
			bool dummy=true;

            List<BelraBex.Structs.RateLevyInfo> rateLevyInfos = new List<BelraBex.Structs.RateLevyInfo>();

			if (mLevyTable.Rows.Count>0)
			{
				int levcount, repeated=0;
                for (levcount = 0; levcount < mLevyTable.Rows.Count; levcount++)
                {
                    // Rows whose Include value is not a bool, for example DBNull, are neither
                    // counted nor returned.
                    if (mLevyTable.Rows[levcount].ItemArray[1].GetType() == dummy.GetType())
                    {
                        if ((bool)mLevyTable.Rows[levcount].ItemArray[1])
                            repeated++;
                    }
                }

				if (repeated<=0)
					return rateLevyInfos;

				rateLevyInfos = new List<BelraBex.Structs.RateLevyInfo>();

				int repeatedcount=new int(), checkcount=new int();
				for (repeatedcount=0; repeatedcount < mLevyTable.Rows.Count; repeatedcount++)
				{
					if (mLevyTable.Rows[repeatedcount].ItemArray[1].GetType()
						== dummy.GetType())
					{
						if ((bool)mLevyTable.Rows[repeatedcount].ItemArray[1])
						{
                            // Only mLevyID comes from the row; the rest of the LevyInfo keeps
                            // initialiseLevyInfo's defaults.
                            BelraBex.Structs.LevyInfo info = initialiseLevyInfo();
                            info.mLevyID=Convert.ToInt32(mLevyTable.Rows[repeatedcount].ItemArray[0]);

                            BelraBex.Structs.RateLevyInfo rateLevyInfo = new BelraBex.Structs.RateLevyInfo();

                            rateLevyInfo.mLevyInfo = info;
                            rateLevyInfo.mLevyRateType = (int)mLevyRateTypeEnum;

                            rateLevyInfos.Add(rateLevyInfo);
							checkcount++;
						}
					}
				}

				
			}
            return rateLevyInfos;
		}

        /// <summary>
        /// Default LevyInfo with IDs of -1, inactive, and a Fixed amount type of zero, used as the
        /// base for each entry getChecked builds.
        /// </summary>
        private BelraBex.Structs.LevyInfo initialiseLevyInfo()
		{
            return new BelraBex.Structs.LevyInfo() { 
                mLevyID = -1, 
                mVenueID = -1,
                mName = "",
                mDescription = "",
                mIsActive = false,
                mAccomOnly = false,
                mAmount = 0.00,
                mAmountType = BelraBex.Enums.LevyAmountTypes.Fixed
            };
		}
	}
}
