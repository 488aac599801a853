/*
 * Runs a fixed dialog that splits a reservation by moving its later nights to another
 * accommodation product. The constructor shows the reservation's product and dates and builds a
 * seven-column table of other active, visible accommodation products in the active venue. It binds
 * that table to the grid through a view that forbids adding or deleting rows. The user ticks one
 * row, which clears the others, and may edit its arrival. The Move button runs doSplit, which
 * checks the rows, saves a cloned reservation for the ticked room, shortens the original to end on
 * the new arrival, groups the two and re-points transactions through doTrans.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhSplitRoom.
	/// </summary>
	public class SuhSplitRoom : FormTemplate
	{
		/// <summary>
		/// Backing store for the grid; columns 0 to 6 are Book, ProductID, Type, Name, Description,
		/// Arrival and Departure, and every helper reads them by these positions.
		/// </summary>
		private DataTable mDataTable     = new DataTable();
		private DataView mDataView;

		private DataGridTableStyle mTableStyle = new DataGridTableStyle();
		/// <summary>
		/// The reservation being split; doSplit changes its dates, rate, tax flag and group fields
		/// and saves it.
		/// </summary>
		SdhReservation mRes;
		private System.Windows.Forms.Button MoveButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.DataGrid ReservationsDataGrid;
		private System.Windows.Forms.TextBox PTNameTextBox;
		private System.Windows.Forms.TextBox PNameTextBox;
		private System.Windows.Forms.TextBox PDescTextBox;
		private System.Windows.Forms.TextBox ArrivalDateTextBox;
		private System.Windows.Forms.TextBox DepartDateTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Id, dates and product of a reservation created by a split, kept so doTrans can tell
		/// which charges fall inside its stay.
		/// </summary>
		private struct NewResDetails
		{
			public int ResID;
			public DateTime DateArrival;
			public DateTime DateDeparture;
			public int ProductID;
		}
		/// <summary>
		/// Filled by doSplit with one entry per saved new reservation; doTrans matches transaction
		/// dates against it.
		/// </summary>
		System.Collections.Generic.List<NewResDetails> mNewResers = new System.Collections.Generic.List<NewResDetails>();
		/// <summary>
		/// createGridColumns must run before loadAll, because loadAll binds mDataView, which
		/// createGridColumns creates.
		/// </summary>
		public SuhSplitRoom(SdhReservation pRes)
		{
			InitializeComponent();
			mRes = pRes;
			SdhProduct lProduct = SdlCache.GetProduct(mRes.ProductID);
			PTNameTextBox.Text    = SdlCache.GetProductTypeNameFromProductTypeID(lProduct.ProductTypeID);
			PNameTextBox.Text     = lProduct.Name;
			PDescTextBox.Text     = lProduct.Description;
			ArrivalDateTextBox.Text = mRes.DateArrival.ToLongDateString();
			DepartDateTextBox.Text  = mRes.DateDeparture.ToLongDateString();
			createGridColumns();
			// Attached here rather than in the designer code; the handler makes the Book column a
			// single choice.
			ReservationsDataGrid.CurrentCellChanged += new EventHandler(ReservationsDataGrid_CurrentCellChanged);
				loadAll();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout: positions, sizes and captions come from the form's resources, and the
		/// Move and Close buttons are wired to their click handlers.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhSplitRoom));
			this.MoveButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.ReservationsDataGrid = new System.Windows.Forms.DataGrid();
			this.PTNameTextBox = new System.Windows.Forms.TextBox();
			this.PNameTextBox = new System.Windows.Forms.TextBox();
			this.PDescTextBox = new System.Windows.Forms.TextBox();
			this.ArrivalDateTextBox = new System.Windows.Forms.TextBox();
			this.DepartDateTextBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.ReservationsDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// MoveButton
			// 
			resources.ApplyResources(this.MoveButton, "MoveButton");
			this.MoveButton.Name = "MoveButton";
			this.MoveButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// ReservationsDataGrid
			// 
			resources.ApplyResources(this.ReservationsDataGrid, "ReservationsDataGrid");
			this.ReservationsDataGrid.CaptionVisible = false;
			this.ReservationsDataGrid.DataMember = "";
			this.ReservationsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ReservationsDataGrid.Name = "ReservationsDataGrid";
			// 
			// PTNameTextBox
			// 
			resources.ApplyResources(this.PTNameTextBox, "PTNameTextBox");
			this.PTNameTextBox.Name = "PTNameTextBox";
			this.PTNameTextBox.ReadOnly = true;
			// 
			// PNameTextBox
			// 
			resources.ApplyResources(this.PNameTextBox, "PNameTextBox");
			this.PNameTextBox.Name = "PNameTextBox";
			this.PNameTextBox.ReadOnly = true;
			// 
			// PDescTextBox
			// 
			resources.ApplyResources(this.PDescTextBox, "PDescTextBox");
			this.PDescTextBox.Name = "PDescTextBox";
			this.PDescTextBox.ReadOnly = true;
			// 
			// ArrivalDateTextBox
			// 
			resources.ApplyResources(this.ArrivalDateTextBox, "ArrivalDateTextBox");
			this.ArrivalDateTextBox.Name = "ArrivalDateTextBox";
			this.ArrivalDateTextBox.ReadOnly = true;
			// 
			// DepartDateTextBox
			// 
			resources.ApplyResources(this.DepartDateTextBox, "DepartDateTextBox");
			this.DepartDateTextBox.Name = "DepartDateTextBox";
			this.DepartDateTextBox.ReadOnly = true;
			// 
			// SuhSplitRoom
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DepartDateTextBox);
			this.Controls.Add(this.ArrivalDateTextBox);
			this.Controls.Add(this.PDescTextBox);
			this.Controls.Add(this.PNameTextBox);
			this.Controls.Add(this.PTNameTextBox);
			this.Controls.Add(this.ReservationsDataGrid);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.MoveButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SuhSplitRoom";
			this.Load += new System.EventHandler(this.SuhSplitRoom_Load);
			((System.ComponentModel.ISupportInitialize)(this.ReservationsDataGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		// Creates the columns for the Datagrid
		private void createGridColumns()
		{
			// The guard keeps a repeated call from adding the columns and the table style a second
			// time.
			if(mDataTable.Columns.Count > 0)
				return;

			// The order of these columns fixes the indexes 0 to 6 used by every ItemArray access
			// in this form.
			mDataTable.Columns.Add(new DataColumn("Book", typeof(bool)));
			mDataTable.Columns.Add(new DataColumn("ProductID", typeof(System.Int32)));
			mDataTable.Columns.Add(new DataColumn("Type", typeof(string)));
			mDataTable.Columns.Add(new DataColumn("Name", typeof(string)));
			mDataTable.Columns.Add(new DataColumn("Description", typeof(string)));
			mDataTable.Columns.Add(new DataColumn("Arrival", typeof(DateTime)));
			mDataTable.Columns.Add(new DataColumn("Departure", typeof(DateTime)));
      
			string lStrName          = null;
			DataGridColumnStyle lGcs = null;
      
			lStrName = "Book";
			lGcs = new DataGridBoolColumn();
			if(lGcs != null)
			{
				// The MappingName must equal the DataColumn name for the style to attach to that
				// column.
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = false;
				lGcs.Width = 40;
				mTableStyle.GridColumnStyles.Add(lGcs);
			}

			lStrName = "ProductID";
			lGcs = new DataGridTextBoxColumn();
			if(lGcs != null)
			{
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = true;
				// Width 0 keeps the product id out of view, while the cell handler can still read
				// it as grid column 1.
				lGcs.Width = 0;
				mTableStyle.GridColumnStyles.Add(lGcs);
			}

			lStrName = "Type";
			lGcs = new DataGridTextBoxColumn();
			if(lGcs != null)
			{
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = true;
				lGcs.Width = 135;
				lGcs.NullText = "Firstname";
				mTableStyle.GridColumnStyles.Add(lGcs);
			}

			lStrName = "Name";
			lGcs = new DataGridTextBoxColumn();
			if(lGcs != null)
			{
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = true;
				lGcs.Width = 135;
				lGcs.NullText = "Lastname";
				mTableStyle.GridColumnStyles.Add(lGcs);
			}
			
			lStrName = "Description";
			lGcs = new DataGridTextBoxColumn();
			if(lGcs != null)
			{
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = true;
				lGcs.Width = 135;
				lGcs.NullText = "Lastname";
				mTableStyle.GridColumnStyles.Add(lGcs);
			}

			lStrName = "Arrival";
			// Arrival is the only editable date and uses a date-picker style; Departure stays
			// read-only text.
			lGcs = new FennolioDataGridDatePickerColumn();
			if(lGcs != null)
			{
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = false;
				lGcs.Width = 100;
				mTableStyle.GridColumnStyles.Add(lGcs);
			}

			lStrName = "Departure";
			lGcs = new DataGridTextBoxColumn();
			if(lGcs != null)
			{
				lGcs.HeaderText = lGcs.MappingName = lStrName;
				lGcs.ReadOnly = true;
				lGcs.Width = 100;
				mTableStyle.GridColumnStyles.Add(lGcs);
			}

			ReservationsDataGrid.TableStyles.Add(mTableStyle);
			mDataView = new DataView(mDataTable);
			mDataView.AllowDelete = false;
			mDataView.AllowNew = false;
		}

		/// <summary>
		/// Rebuilds all rows from the cache. A product qualifies when it is active, not hidden, in
		/// the active venue, of an accommodation product type, and not the room the reservation
		/// already holds. The break after a match gives each product one row.
		/// </summary>
		private void loadAll()
		{
			object[] lArrRowContents = null;
			ReservationsDataGrid.DataSource = null;
			mDataTable.Rows.Clear();

			// When either cache list is null the table stays empty, and doSplit then only shows
			// the select-room message.
			if(SdlCache.Products != null && SdlCache.ProductTypes != null)
				foreach(SdhProduct lProduct in SdlCache.Products)
					if(lProduct.IsActive == true &&
						lProduct.IsHidden == false &&
						lProduct.VenueID == SdlCache.ActiveVenueID)
						foreach(SdhProductType lProductType in SdlCache.ProductTypes)
							if(lProductType.ProductTypeID == lProduct.ProductTypeID &&
								lProductType.ProductTypeType == Enums.ProductTypeTypes.Accommodation &&
								mRes.ProductID != lProduct.ProductID)
							{
								lArrRowContents    = new object[7];
								lArrRowContents[0] = false;
								lArrRowContents[1] = lProduct.ProductID;
								lArrRowContents[2] = lProductType.Name;
								lArrRowContents[3] = lProduct.Name;
								lArrRowContents[4] = lProduct.Description;
								// The default split point is the day after the original arrival,
								// with the time dropped, and the departure is the original one.
								// For example, a stay from day 10 to day 14 gives a row from day
								// 11 to day 14.
								lArrRowContents[5] = mRes.DateArrival.AddDays(1).Date;
								lArrRowContents[6] = mRes.DateDeparture.ToShortDateString();
								fillGrid(lArrRowContents);
								break;
							} 

			ReservationsDataGrid.DataSource = mDataTable;
			// SetDataBinding replaces the DataSource set just above, so the grid ends up bound to
			// mDataView.
			ReservationsDataGrid.SetDataBinding(mDataView,"");
		}

		/// <summary>
		/// Trims the three text fields and the departure, which arrives as short-date text, before
		/// adding the row.
		/// </summary>
		private void fillGrid(object[] pInfo)
		{
			mDataTable.Rows.Add(new object[]{pInfo[0],pInfo[1],pInfo[2].ToString().Trim(),pInfo[3].ToString().Trim(),pInfo[4].ToString().Trim(),pInfo[5],pInfo[6].ToString().Trim()});
		}

		/// <summary>
		/// Acts only when the current cell is in the Book column. It reads the product id of the
		/// current grid row and rewrites every table row. The matching row's Book flips, and a null
		/// becomes false. All other rows become false. Ticking room B while room A is ticked
		/// therefore leaves only B ticked.
		/// </summary>
		private void ReservationsDataGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			object[] lArrRowContents = new object[7];
			if (ReservationsDataGrid.CurrentCell.ColumnNumber != 0) return;
			if (mDataTable.Rows.Count > 0)
			{

				// The row is found again in the table by its product id, so the grid's row order
				// need not match the table's.
				int lProductID = Convert.ToInt32(this.ReservationsDataGrid[this.ReservationsDataGrid.CurrentRowIndex,1].ToString());
				for(int i = 0; i < mDataTable.Rows.Count; i++)
				{
					if (lProductID == Convert.ToInt32(mDataTable.Rows[i].ItemArray[1]))
					{
						if (mDataTable.Rows[i].ItemArray[0] == System.DBNull.Value)
						{
							lArrRowContents[0] = false;
						}
						else
						{
							if ((bool)(mDataTable.Rows[i].ItemArray[0]))
							{
								lArrRowContents[0] = false;
							}
							else
							{
								if (!(bool)(mDataTable.Rows[i].ItemArray[0]))
								{
									lArrRowContents[0] = true;
								}
								else
								{
									lArrRowContents[0] = mDataTable.Rows[i].ItemArray[0];
								}
							}
						}
						lArrRowContents[1] = mDataTable.Rows[i].ItemArray[1];
						lArrRowContents[2] = mDataTable.Rows[i].ItemArray[2];
						lArrRowContents[3] = mDataTable.Rows[i].ItemArray[3];
						lArrRowContents[4] = mDataTable.Rows[i].ItemArray[4];
						lArrRowContents[5] = mDataTable.Rows[i].ItemArray[5];
						lArrRowContents[6] = mDataTable.Rows[i].ItemArray[6];
						// Each row is written back whole through ItemArray. The same buffer can be
						// reused for every row because the setter copies the values into the row.
						mDataTable.Rows[i].ItemArray = lArrRowContents;
					}
					else
					{
						lArrRowContents[0] = false;
						lArrRowContents[1] = mDataTable.Rows[i].ItemArray[1];
						lArrRowContents[2] = mDataTable.Rows[i].ItemArray[2];
						lArrRowContents[3] = mDataTable.Rows[i].ItemArray[3];
						lArrRowContents[4] = mDataTable.Rows[i].ItemArray[4];
						lArrRowContents[5] = mDataTable.Rows[i].ItemArray[5];
						lArrRowContents[6] = mDataTable.Rows[i].ItemArray[6];
						mDataTable.Rows[i].ItemArray = lArrRowContents;
					}
				}
			}
		}

		/// <summary>
		/// Splits on the first ticked row and returns true only after a new reservation has been
		/// saved. Order matters: checkDates turns null Book values into false, and the (bool) casts
		/// in doChecks, CheckAvail, checkInvoices and the loop rely on that. Each early exit shows
		/// a message and leaves the dialog open.
		/// </summary>
		private bool doSplit()
		{
			bool lSuccess    = false;
			
			if(mDataTable.Rows.Count > 0)
			{
				checkDates();
				if(doChecks() == false)
					return false;

				if (CheckAvail() == false)
				{
					MessageBox.Show(this,SdlResources.getValue("strRoomsNotAvail")+"\n"+SdlResources.getValue("strDispUp"),"Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					return false;
				}

				if (checkInvoices() == true)
					return false;

				// Only the first tax entry is consulted. When it is active and the stay is longer
				// than its rule days, for example 10 nights against 7, the user decides whether to
				// force the long-stay rule. Otherwise the flag stays false.
				System.Collections.Generic.List<BelraBex.Structs.TaxInfo> lTaxInfos = SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(mRes.ProductID), mRes.ReservationID);
				mRes.ForceLongStayRule = false;

				if(lTaxInfos != null)
					for (int i = 0; (i < lTaxInfos.Count); i++)
						if (i == 0)
							if (lTaxInfos[i].mIsActive)
								if (((mRes.DateDeparture - mRes.DateArrival).Days > lTaxInfos[i].mRuleDays))
									mRes.ForceLongStayRule = MessageBox.Show(this,"Would you like to force long stay tax ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

				SdhTransactionGenerate lSTG = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);
				NewResDetails lNewResDetails = new NewResDetails();
				System.Collections.Generic.List<int> lResList = new System.Collections.Generic.List<int>();
				SdhReservation lRes = null;
								
				// Read before the loop, because the original's group fields are overwritten after
				// the split.
				bool isOriginalGroup  = mRes.GroupReservationFolio > 0;
				// A checked-out original keeps that status on the new reservation; any other
				// status becomes Active.
				int lOriginalStatus = (mRes.ReservationStatusID == (int)Enums.ReservationStatus.Checked_out ? mRes.ReservationStatusID : (int)Enums.ReservationStatus.Active);
				// Only the first ticked row is handled, because both branches end in a break.
				for (int i=0;i<mDataTable.Rows.Count;i++)
				{
					if ((bool)(mDataTable.Rows[i].ItemArray[0]) == true)
					{
						lRes = SdlDB.DBServer.CloneSdlReservation(mRes);
						lRes.ReservationStatusID      = lOriginalStatus;
						lRes.ProductID                = Convert.ToInt32(mDataTable.Rows[i].ItemArray[1]);
						lRes.DateArrival              = Convert.ToDateTime(mDataTable.Rows[i].ItemArray[5]);
						lRes.DateDeparture            = Convert.ToDateTime(mDataTable.Rows[i].ItemArray[6]);

						if (lRes.DateArrival.Date > mRes.DateArrival.Date)
						{
							if(mRes.GroupReservationFolio > 0)
							{
								lRes.GroupName                = mRes.GroupName;
								lRes.GroupReservationFolio    = mRes.GroupReservationFolio;
								lRes.ChargeMaster             = mRes.ChargeMaster;
							}

							// The clone is linked back to the original and its own ids are reset
							// to -1 before saving. The id read afterwards is the one
							// SaveReservation returns through its ref argument.
							lRes.Split_ReservationID      = mRes.ReservationID;
							lRes.ReservationID            = -1;
							lRes.CRSFolio                 = -1;
							// A failed save leaves lSuccess false, so the select-room message
							// follows.
							if (SdlDB.DBServer.SaveReservation(ref lRes, SdlCache.ActiveUserID) == false)
								break;

							lResList.Add(lRes.ReservationID);
							lNewResDetails                = new NewResDetails();
							lNewResDetails.ResID          = lRes.ReservationID;
							lNewResDetails.DateArrival    = lRes.DateArrival;
							lNewResDetails.DateDeparture  = lRes.DateDeparture;
							lNewResDetails.ProductID      = lRes.ProductID;
							mNewResers.Add(lNewResDetails);
							SdlDB.DBServer.ChangeRateTotal(lRes.ReservationID, SdlDB.DBServer.GetReservationRateAmount(ref lSTG, lRes));
							
							// The original now ends on the new reservation's arrival, and its rate
							// total is recomputed for the shorter stay. A stay from day 10 to day
							// 14 split at day 12 becomes days 10 to 12 on the old room and days 12
							// to 14 on the new one.
							if (!lSuccess)
							{
								mRes.DateDeparture        = lRes.DateArrival;
								mRes.RateTotal            = SdlDB.DBServer.GetReservationRateAmount(ref lSTG, mRes);
							}

							lSuccess                 = true;
							break;
						}
						else
							break;
					}
				}

				if(lSuccess)
				{
					SdlDB.DBServer.AddActivity("User split the reservation", Enums.ActivityCategory.Reservation, mRes.ReservationID, SdlCache.ActiveUserID);
					if(lResList.Count > 0)
					{
						// A group keeps its folio and name. A single reservation gets a new group
						// whose folio is the new reservation's id and whose name is the contact's
						// last name, with the original as charge master.
						int    lResFolio     = isOriginalGroup ? mRes.GroupReservationFolio : lResList[lResList.Count-1] ;
						string lSplitGroupName = isOriginalGroup ? mRes.GroupName : SdlCache.GetContact(mRes.ContactID).Lastname ;

						if(SdlDB.DBServer.CreateNewSplitGroup(lResList, lResFolio, lSplitGroupName))
						{
							mRes.GroupName             = lSplitGroupName;
							mRes.GroupReservationFolio = lResFolio;
							mRes.ChargeMaster          = isOriginalGroup ? mRes.ChargeMaster : true;
							// The original records the new reservation's id, and doTrans runs only
							// if this save succeeds.
							mRes.Split_ReservationID   = lRes.ReservationID;
							if(SdlDB.DBServer.SaveReservation(ref mRes, SdlCache.ActiveUserID))
								doTrans(isOriginalGroup);
						}
					}

					// OK is returned once a reservation has been saved, whether or not the
					// grouping and the final save succeed.
					DialogResult = DialogResult.OK;
					return true;
				}
			}
			
			// Reached when there are no rows, no ticked row, a failed save, or a ticked arrival
			// not later than the original arrival.
			MessageBox.Show(this,SdlResources.getValue("strPlsSelRoom"),"Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			return false;
		}

		/// <summary>
		/// Returns true to stop the split when the original's transactions are invoiced. It
		/// compares the night counts of the first ticked row and the original against the product's
		/// tax rule days. The rule counts as crossed when one count is within the limit and the
		/// other above it, for example rule 7 with 10 old nights and 3 new nights. With no crossing
		/// and more new nights than old, the invoice check is skipped. When the rule is crossed and
		/// nothing is invoiced, accommodation is reversed with the reason "Tax was changed".
		/// </summary>
		private bool checkInvoices()
		{
			bool lbRespond = false, hasback = false;
			DateTime lNewArr = DateTime.Now,lNewDep = DateTime.Now;
			for(int i = 0; i < mDataTable.Rows.Count;i++)
			{
				if(((bool)(mDataTable.Rows[i].ItemArray[0]) == true))
				{
					lNewArr = Convert.ToDateTime(mDataTable.Rows[i].ItemArray[5]);
					lNewDep = Convert.ToDateTime(mDataTable.Rows[i].ItemArray[6]);
					lbRespond = true;
					break;
				}
			}

			if (lbRespond)
			{
				int lNewNo  = (lNewDep - lNewArr).Days;
				int lOldNo  = (mRes.DateDeparture - mRes.DateArrival).Days;

				int lRuleDays  = SdlCache.GetRuleDays(SdlDB.DBServer.GetProductTaxID(mRes.ProductID));

				bool hasTaxRule = false;
				if(lRuleDays > 0)
				{
					if (lOldNo <= lRuleDays && lNewNo > lRuleDays)
						hasTaxRule = true;
					else if(lOldNo > lRuleDays && lNewNo <= lRuleDays)
						hasTaxRule = true;
				}


				if(!hasTaxRule && lNewNo > lOldNo)
					return false;

				if(SdlDB.DBServer.IsReservationTransactionInvoiced(mRes))
				{
					MessageBox.Show(this,SdlResources.getValue("strTransInvSplit"), SdlResources.getValue("strSplitRoom"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return true;
				}

				if (hasTaxRule)
				{
					System.Collections.Generic.List<string> emails = null;
					SdlDB.DBServer.ReverseAccommodation1(ref emails, mRes, "Tax was changed", SdlCache.ActiveUserID);
				}
			}

			return false;
		}

		/// <summary>
		/// Re-points the original's transactions after the split. An accommodation charge dated in
		/// a new reservation's stay (arrival inclusive, departure exclusive) and outside the
		/// shortened original moves to that reservation and its product. Levies raised from a moved
		/// charge follow it. Other charges go to the group folio when the original is charge master
		/// but is not the folio itself.
		/// </summary>
		private void doTrans(bool pIsGroup)
		{
			System.Collections.Generic.List<SdhTransaction> lTransList = null;
			SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Primary);
			bool lbForceRate = false;
			lTransList = SdlDB.DBServer.GetReservationGroupTransactions1(mRes.ReservationID,false, true);
			if (lTransList != null)
			{
				foreach (SdhTransaction lTrans in lTransList)
				{
					if ((lTrans.ReservationID == mRes.ReservationID) || (lTrans.OriginalReservationID == mRes.ReservationID))
					{
						if (SdlCache.IsAccommodation(lTrans.ProductID))
						{
							foreach(NewResDetails lNewResDetails in mNewResers)
							{
								if ((lTrans.DateEffective.Date >= lNewResDetails.DateArrival.Date) &&
									(lTrans.DateEffective.Date < lNewResDetails.DateDeparture.Date))
								{
									// Charges dated inside the shortened original keep their
									// product and original id. In a group whose original is not
									// charge master, they are left untouched.
									if ((lTrans.DateEffective.Date < mRes.DateArrival.Date) || (lTrans.DateEffective.Date >= mRes.DateDeparture.Date))
									{
										lTrans.OriginalReservationID  = lNewResDetails.ResID;

										if(lTrans.ProductID > 0)
										{
											lTrans.ProductID              = lNewResDetails.ProductID;
											lTrans.Comments               = SdlCache.GetProductDescription(lNewResDetails.ProductID);
											SdlDB.DBServer.UpdateID(SdhTransaction.UpdateType.Product, lTrans.TransactionID, lTrans.ProductID,lTrans.OriginalReservationID);
										}
									}
									else
									{
										if(pIsGroup && !mRes.ChargeMaster)
											continue;
									}

									// In a group with the original as charge master, the charge
									// goes to the group folio; otherwise it goes to the new
									// reservation's id.
									lTrans.ReservationID               = pIsGroup ? (mRes.ChargeMaster ? mRes.GroupReservationFolio : lNewResDetails.ResID) : lNewResDetails.ResID;
									SdlDB.DBServer.UpdateID(SdhTransaction.UpdateType.Folio, lTrans.TransactionID, lTrans.ReservationID ,lTrans.OriginalReservationID);

									//Update levies as well
									if(lTrans.ProductID > 0)
										foreach(SdhTransaction lLev in lTransList)
										{
											// Levies are found through LevySource_TransactionID.
											// Each takes the charge's folio and original id, with
											// a comment naming the levy and the charge's product.
											if (lLev.LevySource_TransactionID == lTrans.TransactionID)
											{
												SdhTransaction lLevTrans           = lLev;
												lLevTrans.ReservationID            = lTrans.ReservationID;
												lLevTrans.OriginalReservationID    = lTrans.OriginalReservationID;
												lLevTrans.Comments                 = SdlCache.GetLevyDescription(lLev.LevyID) + " (" + SdlCache.GetProductName(lTrans.ProductID) + ")";
												SdlDB.DBServer.EditTransaction(ref lLevTrans, "Room was split", SdlCache.ActiveUserID);
											}
										}

									// Set by the last matched charge; it is true when the original
									// product's type differs from the new product's type.
									lbForceRate = (SdlCache.GetProductTypeID(mRes.ProductID) != SdlCache.GetProductTypeID(lNewResDetails.ProductID));
									break;
								}
							}
						}
						else
						{
							if(mRes.ChargeMaster && mRes.ReservationID != mRes.GroupReservationFolio && 
								lTrans.ReservationID != mRes.GroupReservationFolio)
							{
								lTrans.OriginalReservationID = lTrans.ReservationID;
								lTrans.ReservationID         = mRes.GroupReservationFolio;
								SdlDB.DBServer.UpdateID(SdhTransaction.UpdateType.Folio, lTrans.TransactionID, lTrans.ReservationID ,lTrans.OriginalReservationID);
							}
						}
					}
				}
			}

			// The rate question is asked whenever the types differ. Charges are redone only for
			// grouped reservations in a venue whose automation mode is Avatar, and only if the
			// user agrees. Accommodation is then reversed and the group recharged from the
			// original's arrival. For reservations that are not short, each zero-amount charge is
			// listed as having no rate defined.
			if(lbForceRate)
			{
				bool ApplyRoomRate = MessageBox.Show(SdlResources.getValue("strRateDiffer")+"\n\n"+SdlResources.getValue("strApplyRoomRate"),
					SdlResources.getValue("strMoveBooking"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

				if(SdlDB.DBServer.AutomateVenueTransactions(mRes) == Enums.AutomateTransConsts.Avatar && mRes.GroupReservationFolio > 0)
				{
					SdhTransactionGenerate lSTG = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);
					if(ApplyRoomRate)
					{
						if(SdlDB.DBServer.ReverseAccommodation(mRes, "Room was split", SdlCache.ActiveUserID))
							lTransList = SdlDB.DBServer.ChargeGroupReservations(ref lSTG, mRes.GroupReservationFolio, mRes.ChargeMaster, SdlCache.ActiveUserID, mRes.DateArrival);

							if (mRes.ResTypeID != (int)Enums.ReservationTypes.@short)
							{
								if(lTransList != null)
								{
									bool IsRatesNotDefined = false;
									string lStrMessage = "No rate has been defined for the following:\n";
									for(int b = 0;b < lTransList.Count;b++)
									{
										if (lTransList[b].Amount == 0)
										{
											IsRatesNotDefined = true;
											lStrMessage += "\n" + lTransList[b].DateEffective.ToString("dd MMMM yyyy") + " - "+SdlCache.GetProductName(lTransList[b].ProductID)+" - "+SdlCache.GetProductDescription(lTransList[b].ProductID);
										}
									}
									if (IsRatesNotDefined)
										MessageBox.Show(this,lStrMessage,"Rates",MessageBoxButtons.OK,MessageBoxIcon.Warning);
								}
							}

					}
				}
			}
		}

		/// <summary>
		/// Asks the server how many reservations occupy each ticked row's product for its dates and
		/// the original's ETA and ETD. A non-zero count unticks that row and makes the result
		/// false, so the user must pick again.
		/// </summary>
		private bool CheckAvail()
		{
			bool lbRespond            = true;
			object[] lArrRowContents  = new object[7];
			if(mDataTable.Rows.Count > 0)
				for(int i = 0; i < mDataTable.Rows.Count;i++)
					if((bool)(mDataTable.Rows[i].ItemArray[0]) && SdlDB.DBServer.CountReservationsOnProduct(Convert.ToDateTime(mDataTable.Rows[i].ItemArray[5]), Convert.ToDateTime(mDataTable.Rows[i].ItemArray[6]), mRes.ETA, mRes.ETD, Convert.ToInt32(mDataTable.Rows[i].ItemArray[1])) != 0)
					{
						lArrRowContents[0] = false;
						lArrRowContents[1] = mDataTable.Rows[i].ItemArray[1];
						lArrRowContents[2] = mDataTable.Rows[i].ItemArray[2];
						lArrRowContents[3] = mDataTable.Rows[i].ItemArray[3];
						lArrRowContents[4] = mDataTable.Rows[i].ItemArray[4];
						lArrRowContents[5] = mDataTable.Rows[i].ItemArray[5];
						lArrRowContents[6] = mDataTable.Rows[i].ItemArray[6];
						mDataTable.Rows[i].ItemArray = lArrRowContents;
						lbRespond = false;
					}

			return lbRespond;
		}

		/// <summary>
		/// Accepts a ticked row only when its arrival date lies strictly after the original arrival
		/// and strictly before the original departure. For a stay from day 10 to day 14, arrivals
		/// on day 10 or day 14 are rejected and day 12 passes. The first failing row stops the
		/// check with a message.
		/// </summary>
		private bool doChecks()
		{
			if(mDataTable.Rows.Count > 0)
				for(int i = 0; i < mDataTable.Rows.Count;i++)
					if((bool)(mDataTable.Rows[i].ItemArray[0]) == true)
						if( 
							Convert.ToDateTime(mDataTable.Rows[i].ItemArray[5]).Date <= mRes.DateArrival.Date ||
							Convert.ToDateTime(mDataTable.Rows[i].ItemArray[5]).Date > mRes.DateDeparture.Date ||
							Convert.ToDateTime(mDataTable.Rows[i].ItemArray[5]).Date == mRes.DateDeparture.Date
							)
						{
							MessageBox.Show(this,SdlResources.getValue("strArrDate"),"Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
							return false;
						}

			return true;
		}

		/// <summary>
		/// Prepares the rows for the checks that follow. A null Book becomes false. A row whose
		/// arrival is on or after its departure is silently reset to loadAll's defaults, so arrival
		/// 15 and departure 14 on a stay from day 10 to day 14 become 11 and 14.
		/// </summary>
		private void checkDates()
		{
			object[] lArrRowContents = new object[7];
			if(mDataTable.Rows.Count > 0)
				foreach(DataRow row in mDataTable.Rows)
				{
					if (row.ItemArray[0] == System.DBNull.Value)
					{
						lArrRowContents[0] = false;
						lArrRowContents[1] = row.ItemArray[1];
						lArrRowContents[2] = row.ItemArray[2];
						lArrRowContents[3] = row.ItemArray[3];
						lArrRowContents[4] = row.ItemArray[4];
						lArrRowContents[5] = row.ItemArray[5];
						lArrRowContents[6] = row.ItemArray[6];
						row.ItemArray = lArrRowContents;
					}

					// Reads the row again after the write above, so a Book just set to false is
					// kept.
					if (Convert.ToDateTime(row.ItemArray[5]) >= Convert.ToDateTime(row.ItemArray[6]))
					{
						lArrRowContents[0] = row.ItemArray[0];
						lArrRowContents[1] = row.ItemArray[1];
						lArrRowContents[2] = row.ItemArray[2];
						lArrRowContents[3] = row.ItemArray[3];
						lArrRowContents[4] = row.ItemArray[4];
						lArrRowContents[5] = mRes.DateArrival.AddDays(1).Date;
						lArrRowContents[6] = mRes.DateDeparture.ToShortDateString();
						row.ItemArray = lArrRowContents;
					}
				}
		}

		/// <summary>
		/// After a failed split the dialog stays open so the user can choose another row.
		/// </summary>
		private void MoveButton_Click(object sender, EventArgs e)
		{
			if(doSplit()==true)
				Close();
		}

		/// <summary>
		/// No tells the caller that nothing was split.
		/// </summary>
		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.No;
			Close();
		}

		private void SuhSplitRoom_Load(object sender, EventArgs e)
		{
		}
	}
}
