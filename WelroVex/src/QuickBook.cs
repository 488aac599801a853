/*
 * Shows the rooms that are free for the chosen arrival and departure dates and lets the user pick
 * them, either one by one or as a quantity per room type, each with an occupancy. It prices the
 * picks and saves them as a quote, as provisional reservations or as a proforma document.
 * loadAvailableRooms builds mAvailRooms, the per-room list that holds selection, occupancy, price
 * and transactions. packDataGrid turns that list into a fresh table and grid style for the current
 * view mode, and updateTotals reads grid edits back into mAvailRooms and reprices each selected
 * room through getRoomPrice. Each rate or view-mode change repacks the grid and then calls
 * updateTotals, and every save or document action calls updateTotals first, so what is saved
 * matches the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using DorraVan;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	#region QuickBook

	public partial class QuickBook : FormTemplate
	{
		/// <summary>
		/// Static event raised with the new quote's ID after a quote saves; being static, one
		/// handler serves every instance of the form.
		/// </summary>
		public delegate void OpenQuoteForm(int pQuoteID);
		public static event OpenQuoteForm openQuoteForm = null;
		/// <summary>
		/// Raised after a booking saves: with the reservation ID and false for a single room, or
		/// with the group folio ID and true for a group.
		/// </summary>
		public delegate void openResFunc(int reservationID, bool pGroup);
		public static event openResFunc callerOpenResFunc = null;
		/// <summary>
		/// One free room. This is a value type, so every change is made on a copy taken from
		/// mAvailRooms and then stored back at the same index, as updateProductsOnRate and
		/// updateTotals do.
		/// </summary>
		public struct RoomVals
		{
			public int ProductID;
			public int ProductTypeID;
			public string ProductName;
			public string ProductTypeName;
			public string Description;
			/// <summary>
			/// Transactions from the last pricing of this room; the proforma handler sends these
			/// on.
			/// </summary>
			public List<SdhTransaction> Trans;
			public int Adults, Child1, Child2, Child3;
			/// <summary>
			/// True when the room is picked; in type view updateTotals sets it on the first Qty
			/// rooms of each type.
			/// </summary>
			public bool Selected;
			/// <summary>
			/// Set by getRoomPrice and reset to 0 whenever the room is deselected.
			/// </summary>
			public decimal Total;
			/// <summary>
			/// False when the current rate has no price for the room's type; such rows are hidden
			/// by the view filter and cannot be picked.
			/// </summary>
			public bool OnRate;
		}

		/// <summary>
		/// Entry of the "New" account menu; ToString gives the name that becomes the menu text and
		/// is matched again in ContextMenuClicked.
		/// </summary>
		private struct ContextMenuItems
		{
			public int mAccountTypeID;
			public string mName;
			public override string ToString()
			{
				return mName;
			}
		}

		/// <summary>
		/// -1 while booking for a guest; a value above 0 is copied to OtherAccID on quotes and
		/// reservations.
		/// </summary>
		private int mAccountID = -1;
		private List<MenuItem> mContextMenuItem;
		private List<ContextMenuItems> mMenuItems;
		/// <summary>
		/// Loaded once in the constructor and passed by ref to every pricing call.
		/// </summary>
		private SdhTransactionGenerate mGenTrans = null;
		/// <summary>
		/// Replaced with a new table on every repack, so no code should keep a reference to an
		/// older one.
		/// </summary>
		private System.Data.DataTable mDataTable = new DataTable();
		private System.Windows.Forms.DataGridTableStyle mTableStyle = new System.Windows.Forms.DataGridTableStyle();

		/// <summary>
		/// The view the grid is actually bound to, filtered to OnRate=true; grid row numbers are
		/// positions in this view, not in mDataTable.
		/// </summary>
		private DataView mDataView = null;
		/// <summary>
		/// One entry per free room; the grid is built from it and updateTotals writes edits back
		/// into it.
		/// </summary>
		private List<RoomVals> mAvailRooms = null;
		/// <summary>
		/// The value 1 stands for the custom rate: every room counts as on rate, prices use
		/// mCustomRateID and the rate box shows "Custom Rate".
		/// </summary>
		private int mRateNameID = 1;
		/// <summary>
		/// -1 when no custom rate exists; otherwise it is deleted on exit or when a new rate
		/// replaces it.
		/// </summary>
		private int mCustomRateID = -1;

		private bool allowEvents = false;
		#region WindowsDesigner
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelNights;
		private System.Windows.Forms.ComboBox comboBoxNights;
		private System.Windows.Forms.DateTimePicker dateTimePickerDepartureDate;
		private System.Windows.Forms.Label labelDeparture;
		private System.Windows.Forms.DateTimePicker dateTimePickerArrivalDate;
		private System.Windows.Forms.Label labelArrival;

		private System.Windows.Forms.CheckBox checkBoxIsType;
		private System.Windows.Forms.Button buttonExit;
		private System.Windows.Forms.Button buttonBook;

		private System.Windows.Forms.Label labelTotal;
		private System.Windows.Forms.TextBox textBoxTotal;
		private System.Windows.Forms.DataGrid AvailDatagrid;
		private System.Windows.Forms.Button buttonCustom;
		private FennolioEmailDisplayButton FennolioProformaEmailDisplayButton;
		private System.Windows.Forms.Button buttonQuote;
		private System.Windows.Forms.Button buttonChangeRate;
		private System.Windows.Forms.Label RateLabel;
		private System.Windows.Forms.TextBox RateTextBox;
		private System.Windows.Forms.Button buttonRefresh;
		private System.Windows.Forms.Label BookedByLabel;
		private System.Windows.Forms.TextBox BookByTextBox;
		private Button BookByAddButton;
		private Button BookByChangeButton;
		private Button BookByMoreButton;
		private ContextMenu AccTypeContextMenu;
		private Label NoProductsLabel;
		#endregion

		public QuickBook()
		{
			InitializeComponent();
			// Fetched before any pricing, since getRoomPrice passes it by ref to the server.
			mGenTrans = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);

			this.dateTimePickerArrivalDate.Value = DateTime.Now.Date;
			this.dateTimePickerDepartureDate.Value = DateTime.Now.Date.AddDays(1);
			this.BookByTextBox.Text = "<Guest>";

			this.comboBoxNights.BeginUpdate();
			this.comboBoxNights.Items.Clear();
			// Fills the nights list with 1 to 31 and selects 1, matching the one-night gap between
			// the default dates.
			for (int x = 1; x <= 31; x++)
			{
				SdlCache.ComboStruct vals = new SdlCache.ComboStruct();
				vals.mID = x;
				vals.mDesc = x.ToString();
				this.comboBoxNights.Items.Add(vals);
				if (vals.mID == 1)
					this.comboBoxNights.SelectedItem = vals;
			}
			this.comboBoxNights.EndUpdate();

			this.AvailDatagrid.Click += new System.EventHandler(this.AvailDatagrid_Click);

			this.allowEvents = true;

			// mRateNameID must be set before loading, because packDataGrid uses it to decide which
			// rooms are on rate.
			this.mRateNameID = SdlCache.ActiveVenueDefaultReservationRateNameID;

			this.loadAvailableRooms();

			this.updateMenu();
		}
		/// <summary>
		/// Grid edits only reach mAvailRooms and the prices when updateTotals runs, so this button
		/// applies typed changes.
		/// </summary>
		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			this.updateTotals();
		}

		/// <summary>
		/// Rebuilds mAvailRooms for the chosen dates and then repacks and reprices the grid. Picks
		/// and occupancy already in mAvailRooms are kept for rooms that are still free.
		/// </summary>
		private void loadAvailableRooms()
		{
			Cursor = System.Windows.Forms.Cursors.WaitCursor;

			RoomVals vals;
			List<RoomVals> valsList = new List<RoomVals>();
			bool editedRoom = false;
			List<int> availProducts = null;

			//get all products, that are in use, for the selected date range
			availProducts = SdlDB.DBServer.CountReservationsOnAllProducts(this.dateTimePickerArrivalDate.Value.Date, this.dateTimePickerDepartureDate.Value.Date, SdlCache.ActiveVenueTimeArrive, SdlCache.ActiveVenueTimeDepart, -1);
			// Entry i counts reservations on SdlCache.Products[i]; a count of 0 means the product
			// is free for the dates. A null result leaves mAvailRooms as an empty list.
			if (availProducts != null)
			{
				SdhProduct prod;
				for (int i = 0; i < availProducts.Count;i++)
				{
					// Counts beyond the cached product list are skipped.
					if (i < SdlCache.Products.Count && availProducts[i] == 0)
					{
						prod = SdlCache.Products[i];
						//only need active, non-hidden, rooms
						if (prod.IsActive && !prod.IsHidden)
						{
							// Looks up the product's type; only the first 24-hour type with the
							// product's type ID decides.
							foreach (SdhProductType prodType in SdlCache.ProductTypes)
							{
								// only want rooms
								if (prodType.Is24Hours && prodType.ProductTypeID == prod.ProductTypeID)
								{
									// A matching type that is not a room type of the active venue
									// drops the product.
									if (prodType.ProductTypeType != Enums.ProductTypeTypes.Rooms || prodType.VenueID != SdlCache.ActiveVenueID)
										break;

									editedRoom = false;
									vals = new RoomVals();
									vals.ProductID = prod.ProductID;
									vals.ProductName = prod.Name;
									vals.ProductTypeID = prodType.ProductTypeID;
									vals.ProductTypeName = prodType.Name;
									vals.Description = prod.Description;
									vals.Total = 0;

									// Copies occupancy and pick from the earlier list; if the same
									// ProductID appeared twice there, the last one wins.
									if (this.mAvailRooms != null)
									{
										foreach (RoomVals curRoom in this.mAvailRooms)
										{
											if (curRoom.ProductID == vals.ProductID)
											{
												editedRoom = true;
												vals.Adults = curRoom.Adults;
												vals.Child1 = curRoom.Child1;
												vals.Child2 = curRoom.Child2;
												vals.Child3 = curRoom.Child3;
												vals.Selected = curRoom.Selected;
											}
										}
									}
									// A room seen for the first time starts unpicked with 2 adults
									// and no children.
									if (!editedRoom)
									{
										vals.Selected = false;
										vals.Adults = 2;
										vals.Child1 = 0;
										vals.Child2 = 0;
										vals.Child3 = 0;
									}

									valsList.Add(vals);
									// Stops after the first matching type, so each product adds at
									// most one entry.
									break;
								}
							}
						}
					}
				}
			}
			this.mAvailRooms = valsList;

			Cursor = Cursors.Default;

			this.packDataGrid();
			this.updateTotals();
		}

		/// <summary>
		/// Builds a new table, style and view for the current mode from mAvailRooms and binds the
		/// grid to the view. Price cells show each room's stored Total; updateTotals must run
		/// afterwards to reprice.
		/// </summary>
		private void packDataGrid()
		{
			Cursor = Cursors.WaitCursor;

			// Runs first so the OnRate value written into each row is current.
			this.updateProductsOnRate();
			this.AvailDatagrid.DataSource = null;
			this.AvailDatagrid.DataBindings.Clear();
			this.mDataView = new DataView();
			// A fresh table has no columns, so the create methods always add columns and styles
			// here. Their early returns only apply to a table that is reused.
			// Each layout is a table of its own name with its style mapped to it: Mono's grid keeps showing the style it
			// shows while the new one maps the same name, so the room layout kept the type layout's columns.
			this.mDataTable = new DataTable(this.checkBoxIsType.Checked ? "Types" : "Rooms");
			this.mTableStyle = new System.Windows.Forms.DataGridTableStyle { MappingName = this.mDataTable.TableName };
			// The create methods also add the grid styles and create mDataView over the new table
			// with its filter.
			if (this.checkBoxIsType.Checked)
				this.createRoomTypeGridColumns();
			else
				this.createRoomGridColumns();

			int total = 0, available = 0;
			List<int> prodTypeIDs = new List<int>();
			foreach (RoomVals rVal in this.mAvailRooms)
			{
				total = 0;
				available = 0;
				if (this.checkBoxIsType.Checked)
				{
					// Rooms of one type share a single row; the first room of that type in
					// mAvailRooms gives the row its ID, name, description and occupancy.
					if (!prodTypeIDs.Contains(rVal.ProductTypeID))
					{
						prodTypeIDs.Add(rVal.ProductTypeID);

						foreach (RoomVals rVal1 in this.mAvailRooms)
						{
							if (rVal1.ProductTypeID == rVal.ProductTypeID)
							{
								// total counts the free rooms of the type and available counts
								// those already picked; for 4 free rooms with 1 picked the row
								// shows Available 4 and Qty 1.
								total++;
								if (rVal1.Selected)
									available++;
							}
						}
						if (available > total)
							available = total;

						this.mDataTable.Rows.Add(new object[]
						{
							  rVal.ProductTypeID
							, rVal.ProductTypeName
							, rVal.Description
							, rVal.Adults
							, rVal.Child1
							, rVal.Child2
							, rVal.Child3
							, total
							, available
							, SdlCache.ActiveVenueCurrencySymbol + " " + rVal.Total.ToString("0.00")
							, rVal.OnRate
						});
					}
				}
				else
				{
					// Room rows follow createRoomGridColumns order, with Selected at index 8.
					this.mDataTable.Rows.Add(new object[]
					{
						  rVal.ProductID
						, rVal.ProductName
						, rVal.ProductTypeName
						, rVal.Description
						, rVal.Adults
						, rVal.Child1
						, rVal.Child2
						, rVal.Child3
						, rVal.Selected
						, SdlCache.ActiveVenueCurrencySymbol + " " + rVal.Total.ToString("0.00")
						, rVal.OnRate
					});
				}
			}
			// An empty list means no free rooms, so the label is shown.
			if (mDataTable.Rows == null || mDataTable.Rows.Count <= 0)
				NoProductsLabel.Visible = true;
			else
			{
				bool HidePanel = true;
				foreach (object row in mDataTable.Rows)
				{
					// Index 10 is OnRate in both layouts; when no row is on rate the view filter
					// hides every row, so the label is shown.
					if (Convert.ToBoolean(((DataRow)row).ItemArray[10]))
					{
						HidePanel = false;
						break;
					}
				}
				NoProductsLabel.Visible = HidePanel;
			}
			this.AvailDatagrid.DataSource = this.mDataTable;
			// Binding to the view applies the OnRate filter; the style maps to the table's name.
			this.AvailDatagrid.SetDataBinding(this.mDataView, "");

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Sets OnRate on every room. For a named rate it loads that rate's prices for the arrival
		/// month only and marks a room on rate when any entry has the room's type ID. The custom
		/// rate (ID 1) puts every room on rate.
		/// </summary>
		private void updateProductsOnRate()
		{
			if (this.mRateNameID != 1)
			{
				SdhMonthRates monthRates = SdlDB.DBServer.LoadAllMonthRates1(this.dateTimePickerArrivalDate.Value.Month, this.dateTimePickerArrivalDate.Value.Year, this.mRateNameID);
				bool onRate = false;
				for (int i = 0; i < this.mAvailRooms.Count; i++)
				{
					RoomVals rVal = this.mAvailRooms[i];
					onRate = false;
					if (monthRates.mRateVals != null)
					{
						foreach (SdhMonthRates.kRateVals rateVals in monthRates.mRateVals)
						{
							if (rateVals.mProductTypeID == rVal.ProductTypeID)
							{
								onRate = true;
								break;
							}
						}
					}
					rVal.OnRate = onRate;
					this.mAvailRooms[i] = rVal;
				}
			}
			else
			{
				for (int i = 0; i < this.mAvailRooms.Count; i++)
				{
					RoomVals rVal = this.mAvailRooms[i];
					rVal.OnRate = true;
					this.mAvailRooms[i] = rVal;
				}
			}
		}

		/// <summary>
		/// Prices one room by building an unsaved reservation from the form's dates, rate and the
		/// room's occupancy and charging it through the server. It stores the transactions and
		/// their summed Amount in pVal, which is why pVal is passed by ref, and returns that sum;
		/// no transactions give 0.
		/// </summary>
		private decimal getRoomPrice(ref RoomVals pVal)
		{
			decimal resTotal = 0;

			SdhReservation res = SdlDB.DBServer.LoadReservation();
			res.AgentID = -1;
			res.ReservationID = pVal.ProductID;
			res.ProductID = pVal.ProductID;
			res.CustomRateID = this.mCustomRateID;
			res.RateNameID = this.mRateNameID;
			res.Adults = (short)pVal.Adults;
			res.Child1 = (short)pVal.Child1;
			res.Child2 = (short)pVal.Child2;
			res.Child3 = (short)pVal.Child3;
			res.ConfResID = -1;
			res.DateArrival = this.dateTimePickerArrivalDate.Value;
			res.DateDeparture = this.dateTimePickerDepartureDate.Value;
			res.IsConfRoom = false;
			res.IsTempStorage = false;
			res.ForceLongStayRule = false;

			// An empty BillAccount is passed and the posting date is the arrival date.
			pVal.Trans = SdlDB.DBServer.ChargeReservationForInvoice(ref this.mGenTrans, res, new Structs.BillAccount(), SdlCache.ActiveUserID, res.DateArrival);
			if (pVal.Trans != null)
			{
				for (int i = 0; i < pVal.Trans.Count; i++)
				{
					// Each transaction's ReservationID is set to -1 as it is summed.
					pVal.Trans[i].ReservationID = -1;
					resTotal += pVal.Trans[i].Amount;
				}
			}
			pVal.Total = resTotal;
			return resTotal;
		}

		/// <summary>
		/// The column order is fixed, and other methods read rows by index: 0 ProductID, 4 to 7
		/// occupancy, 8 Selected, 9 Price text, 10 OnRate.
		/// </summary>
		private void createRoomGridColumns()
		{
			//create the Room columns
			if (this.mDataTable.Columns.Count > 0)
				return;
			this.mDataTable.Columns.Add(new DataColumn("ProductID", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Name", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("Type", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("Description", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("Adults", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Child1", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Child2", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Child3", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Selected", typeof(bool)));
			this.mDataTable.Columns.Add(new DataColumn("Price", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("OnRate", typeof(System.Boolean)));
			// New rows start unpicked and on rate.
			this.mDataTable.Columns["Selected"].DefaultValue = false;
			this.mDataTable.Columns["OnRate"].DefaultValue = true;

			this.addRoomStyles();
		}

		/// <summary>
		/// Adds the room-view grid columns and makes this style the grid's only one. ProductID and
		/// OnRate get no style, so they are not shown, which makes grid column 7 the Selected
		/// checkbox; AvailDatagrid_Click depends on that position.
		/// </summary>
		private void addRoomStyles()
		{
			if (this.mTableStyle.GridColumnStyles.Count > 0)
				return;

			DataGridTextBoxColumn sColumn = null;
			DataGridBoolColumn bColumn = null;

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Name";
			sColumn.HeaderText = "Name";
			sColumn.Width = 100;
			sColumn.ReadOnly = true;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
			sColumn.NullText = "Unspecified";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Type";
			sColumn.HeaderText = "Type";
			sColumn.Width = 120;
			sColumn.ReadOnly = true;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
			sColumn.NullText = "Unspecified";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Description";
			sColumn.HeaderText = "Description";
			sColumn.Width = 130;
			sColumn.ReadOnly = true;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
			sColumn.NullText = "Unspecified";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Adults";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = "Adults";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			// Each occupancy cell's editor is set up with FennolioValidateText before the column
			// is added.
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Child1";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = SdlCache.ActiveVenueChild1Text;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Child2";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = SdlCache.ActiveVenueChild2Text;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Child3";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = SdlCache.ActiveVenueChild3Text;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			bColumn = new System.Windows.Forms.DataGridBoolColumn();
			bColumn.HeaderText = bColumn.MappingName = "Selected";
			bColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			bColumn.ReadOnly = false;
			bColumn.Width = 60;
			this.mTableStyle.GridColumnStyles.Add(bColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Price";
			sColumn.HeaderText = "Total Price";
			sColumn.Width = 90;
			sColumn.ReadOnly = true;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = SdlCache.ActiveVenueCurrencySymbol + " 0";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			this.mTableStyle.AllowSorting = false;
			// Clears the grid's styles so that only this one applies; updateTotals reads it as
			// TableStyles[0].
			this.AvailDatagrid.TableStyles.Clear();
			this.AvailDatagrid.TableStyles.Add(mTableStyle);
			// Creates the filtered view that packDataGrid binds; rows cannot be added or deleted
			// through it.
			this.mDataView = new DataView(this.mDataTable);
			this.mDataView.RowFilter = "OnRate=true";
			this.mDataView.AllowDelete = false;
			this.mDataView.AllowNew = false;
		}

		/// <summary>
		/// Type-view columns, read by index elsewhere: 0 ProductTypeID, 3 to 6 occupancy, 7
		/// Available, 8 Qty, 9 Price text, 10 OnRate.
		/// </summary>
		private void createRoomTypeGridColumns()
		{
			//create the Room Type columns
			if (this.mDataTable.Columns.Count > 0)
				return;

			this.mDataTable.Columns.Add(new DataColumn("ProductTypeID", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Type", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("Description", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("Adults", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Child1", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Child2", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Child3", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Available", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Qty", typeof(Int32)));
			this.mDataTable.Columns.Add(new DataColumn("Price", typeof(System.String)));
			this.mDataTable.Columns.Add(new DataColumn("OnRate", typeof(System.Boolean)));
			this.mDataTable.Columns["Available"].DefaultValue = 0;
			this.mDataTable.Columns["Qty"].DefaultValue = 0;
			this.mDataTable.Columns["OnRate"].DefaultValue = true;

			this.addRoomTypeStyles();
		}

		/// <summary>
		/// Adds the type-view grid columns. Available and Price are read-only and Qty is editable;
		/// ProductTypeID and OnRate are not shown.
		/// </summary>
		private void addRoomTypeStyles()
		{
			if (this.mTableStyle.GridColumnStyles.Count > 0)
				return;

			DataGridTextBoxColumn sColumn = null;

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Type";
			sColumn.Width = 130;
			sColumn.ReadOnly = true;
			sColumn.HeaderText = "Room Type";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
			sColumn.NullText = "Unspecified";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Description";
			sColumn.Width = 150;
			sColumn.ReadOnly = true;
			sColumn.HeaderText = "Description";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
			sColumn.NullText = "Unspecified";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Adults";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = "Adults";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);


			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Child1";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = SdlCache.ActiveVenueChild1Text;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Child2";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = SdlCache.ActiveVenueChild2Text;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Child3";
			sColumn.Width = 60;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = SdlCache.ActiveVenueChild3Text;
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Available";
			sColumn.Width = 70;
			sColumn.ReadOnly = true;
			sColumn.HeaderText = "Available";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Qty";
			sColumn.Width = 70;
			sColumn.ReadOnly = false;
			sColumn.HeaderText = "Qty";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			JalvaVel.FennolioValidateText.initialise(sColumn.TextBox, 4, "0-9", true);
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			sColumn = new DataGridTextBoxColumn();
			sColumn.MappingName = "Price";
			sColumn.Width = 80;
			sColumn.ReadOnly = true;
			sColumn.HeaderText = "Total Price";
			sColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			sColumn.NullText = "0";
			this.mTableStyle.GridColumnStyles.Add(sColumn);

			this.mTableStyle.AllowSorting = false;
			this.AvailDatagrid.TableStyles.Clear();
			this.AvailDatagrid.TableStyles.Add(mTableStyle);
			this.mDataView = new DataView(this.mDataTable);
			this.mDataView.RowFilter = "OnRate=true";
			this.mDataView.AllowDelete = false;
			this.mDataView.AllowNew = false;
		}

		/// <summary>
		/// Deletes any custom rate before closing. The quote and booking paths close without this
		/// step, so a custom rate they used stays in place.
		/// </summary>
		private void buttonExit_Click(object sender, EventArgs e)
		{
			if (this.mCustomRateID >= 0)
			{
				SdlDB.DBServer.DeleteCustomRate(this.mCustomRateID);
				this.mCustomRateID = -1;
			}

			this.Close();
		}

		/// <summary>
		/// Builds one quote product per picked room and saves them as a new quote for a contact
		/// chosen in a search dialog. If nothing is picked the button does nothing.
		/// </summary>
		private void buttonQuote_Click(object sender, EventArgs e)
		{
			int prodID, qty;

			// Commits grid edits and clamps Qty before the rows are read, so the quote holds the
			// rooms that were priced.
			this.updateTotals();
			//make sure Active Invoice is loaded
			SdlDB.DBServer.LoadInvoice();

			List<SdhQuote.SdhQuoteProduct> quoteAccProds = new List<SdhQuote.SdhQuoteProduct>();
			SdhQuote.SdhQuoteProduct qAccProd = new SdhQuote.SdhQuoteProduct();
			if (this.checkBoxIsType.Checked)
			{
				int ii = 0;
				// Takes the first Qty rooms of each type in mAvailRooms order, the same rooms
				// updateTotals picked and priced.
				foreach (DataRow dr in this.mDataTable.Rows)
				{
					prodID = Convert.ToInt32(dr.ItemArray[0]);
					qty = this.getQTY(dr.ItemArray[8]);
					ii = 0;
					foreach (RoomVals rVal in this.mAvailRooms)
					{
						if (ii >= qty)
							break;

						if (prodID == rVal.ProductTypeID)
						{
							qAccProd = new SdhQuote.SdhQuoteProduct();
							qAccProd.ArrivalDate = this.dateTimePickerArrivalDate.Value;
							qAccProd.DepartureDate = this.dateTimePickerDepartureDate.Value;
							qAccProd.CustomRateNameID = this.mCustomRateID;
							qAccProd.RateNameID = this.mRateNameID;
							qAccProd.Adults = (short)rVal.Adults;
							qAccProd.Child1 = (short)rVal.Child1;
							qAccProd.Child2 = (short)rVal.Child2;
							qAccProd.Child3 = (short)rVal.Child3;
							qAccProd.ProductID = rVal.ProductID;
							quoteAccProds.Add(qAccProd);
							ii++;
						}
					}
				}
			}
			else
			{
				foreach (DataRow dr in this.mDataTable.Rows)
				{
					// Off-rate rows never count here because updateTotals has already cleared
					// their Selected cell.
					if (dr.ItemArray[8] != DBNull.Value && Convert.ToBoolean(dr.ItemArray[8]))
					{
						prodID = Convert.ToInt32(dr.ItemArray[0]);
						foreach (RoomVals rVal in this.mAvailRooms)
						{
							if (prodID == rVal.ProductID)
							{
								qAccProd = new SdhQuote.SdhQuoteProduct();
								qAccProd.ArrivalDate = this.dateTimePickerArrivalDate.Value;
								qAccProd.DepartureDate = this.dateTimePickerDepartureDate.Value;
								qAccProd.CustomRateNameID = this.mCustomRateID;
								qAccProd.RateNameID = this.mRateNameID;
								qAccProd.Adults = (short)rVal.Adults;
								qAccProd.Child1 = (short)rVal.Child1;
								qAccProd.Child2 = (short)rVal.Child2;
								qAccProd.Child3 = (short)rVal.Child3;
								qAccProd.ProductID = rVal.ProductID;
								quoteAccProds.Add(qAccProd);
								break;
							}
						}
					}
				}
			}
			if (quoteAccProds.Count > 0)
			{
				SuhSearchContactForm custForm = new SuhSearchContactForm("", "");
				custForm.ShowDialog(this);
				// A CustID of 0 or less means no contact was chosen and the save is refused; a
				// flagged contact needs a Yes to go on.
				if (custForm.CustID > 0)
				{
					if (SdlDB.DBServer.ContactIsRedFlag(custForm.CustID))
					{
						if (MessageBox.Show(this, SdlResources.getValue("strGuestBlack") + "\n\n" + SdlResources.getValue("strWishToCont"), SdlResources.getValue("strBlackList"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
							return;
					}
				}
				else
				{
					MessageBox.Show(this, "A contact must be specified !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				//load the contact
				SdlContact contact = SdlDB.DBServer.LoadContact(custForm.CustID);

				//set the new Quote
				SdhQuote quote = SdlDB.DBServer.LoadQuote(-1, SdlDB.CurrentApp);
				quote.CustomRateID = this.mCustomRateID;
				quote.RateNameID = this.mRateNameID;
				quote.IsActive = true;
				quote.ContactID = contact.ContactID;
				quote.UserID = SdlCache.ActiveUserID;
				quote.DateCreated = DateTime.Now;
				// For the Accommodation app the accommodation dates are filled as well as the
				// quote dates.
				if (SdlDB.CurrentApp == Enums.ShAppTypes.Accommodation)
				{
					quote.AccomArrivalDateTime = quote.DateArrival = this.dateTimePickerArrivalDate.Value;
					quote.AccomDepartureDateTime = quote.DateDeparture = this.dateTimePickerDepartureDate.Value;
				}
				else
				{
					quote.DateArrival = this.dateTimePickerArrivalDate.Value;
					quote.DateDeparture = this.dateTimePickerDepartureDate.Value;
				}
				quote.AccProducts = quoteAccProds;
				// A quote with more than one room is named after the contact's last name.
				if (quote.AccProducts.Count > 1)
					quote.GroupName = contact.Lastname;
				if (this.mAccountID > 0)
					quote.OtherAccID = this.mAccountID;
				// On success the quote ID is shown, openQuoteForm is raised and the form closes;
				// on failure the form stays open.
				if (SdlDB.DBServer.SaveQuote(ref quote))
				{
					MessageBox.Show(this, "Quote (ID " + quote.QuoteID.ToString() + ") was saved successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
					if (openQuoteForm != null)
						openQuoteForm(quote.QuoteID);
					this.Close();
				}
				else
				{
					MessageBox.Show(this, "Quote could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Saves one provisional reservation per picked room for a chosen contact. One room is
		/// saved alone; several rooms are saved as a group that shares a folio and are then charged
		/// together.
		/// </summary>
		private void buttonBook_Click(object sender, EventArgs e)
		{
			this.updateTotals();

			//make sure Active Invoice is loaded
			SdlDB.DBServer.LoadInvoice();

			// This variable is reused for every reservation built below, so after the loops it
			// holds the last one, whose arrival date is used for the group charge.
			SdhReservation res = SdlDB.DBServer.LoadReservation();

			List<SdhReservation> resAccProds = new List<SdhReservation>();

			int prodID, qty;
			if (this.checkBoxIsType.Checked)
			{
				int ii = 0;
				foreach (DataRow dr in this.mDataTable.Rows)
				{
					prodID = Convert.ToInt32(dr.ItemArray[0]);
					qty = this.getQTY(dr.ItemArray[8]);
					ii = 0;
					foreach (RoomVals rVal in this.mAvailRooms)
					{
						if (ii >= qty)
							break;

						if (prodID == rVal.ProductTypeID)
						{
							res = SdlDB.DBServer.LoadReservation();
							res.CustomRateID = this.mCustomRateID;
							res.RateNameID = this.mRateNameID;
							res.VenueID = SdlCache.ActiveVenueID;
							res.ProductID = rVal.ProductID;
							// Reservations take date-only values, while quotes keep the full
							// picker values.
							res.DateArrival = this.dateTimePickerArrivalDate.Value.Date;
							res.DateDeparture = this.dateTimePickerDepartureDate.Value.Date;
							res.Adults = (short)rVal.Adults;
							res.Child1 = (short)rVal.Child1;
							res.Child2 = (short)rVal.Child2;
							res.Child3 = (short)rVal.Child3;
							res.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.Provisional;
							if (this.mAccountID > 0)
								res.OtherAccID = this.mAccountID;
							res.UserID = SdlCache.ActiveUserID;
							resAccProds.Add(res);
							ii++;
						}
					}
				}
			}
			else
			{
				foreach (DataRow dr in this.mDataTable.Rows)
				{
					if (dr.ItemArray[8] != DBNull.Value && Convert.ToBoolean(dr.ItemArray[8]))
					{
						prodID = Convert.ToInt32(dr.ItemArray[0]);
						foreach (RoomVals rVal in this.mAvailRooms)
						{
							if (prodID == rVal.ProductID)
							{
								res = SdlDB.DBServer.LoadReservation();
								res.CustomRateID = this.mCustomRateID;
								res.RateNameID = this.mRateNameID;
								res.VenueID = SdlCache.ActiveVenueID;
								res.ProductID = rVal.ProductID;
								res.DateArrival = this.dateTimePickerArrivalDate.Value.Date;
								res.DateDeparture = this.dateTimePickerDepartureDate.Value.Date;
								res.Adults = (short)rVal.Adults;
								res.Child1 = (short)rVal.Child1;
								res.Child2 = (short)rVal.Child2;
								res.Child3 = (short)rVal.Child3;
								res.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.Provisional;
								if (this.mAccountID > 0)
									res.OtherAccID = this.mAccountID;
								res.UserID = SdlCache.ActiveUserID;
								resAccProds.Add(res);
								break;
							}
						}
					}
				}
			}
			if (resAccProds.Count > 0)
			{
				// Same contact choice and flag check as the quote path; cancelling here saves
				// nothing.
				SuhSearchContactForm custForm = new SuhSearchContactForm("", "");
				custForm.ShowDialog(this);
				if (custForm.CustID > 0)
				{
					if (SdlDB.DBServer.ContactIsRedFlag(custForm.CustID))
					{
						if (MessageBox.Show(this, SdlResources.getValue("strGuestBlack") + "\n\n" + SdlResources.getValue("strWishToCont"), SdlResources.getValue("strBlackList"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
							return;
					}
				}
				else
				{
					MessageBox.Show(this, "A contact must be specified !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				//load the contact
				SdlContact contact = SdlDB.DBServer.LoadContact(custForm.CustID);

				// groupFolio stays -1 until the first reservation is saved.
				int groupFolio = -1;
				bool allOK = true;
				foreach (SdhReservation vals in resAccProds)
				{
					SdhReservation vals1 = vals;
					vals1.Contacts = null;
					if (resAccProds.Count > 1)
					{
						// The first reservation is saved once to get its ID, which becomes the
						// folio; it then falls through and is saved again with the group fields.
						// If that first save fails, nothing is saved.
						if (groupFolio <= 0)
						{
							//save this to get the GroupFolio
							vals1.ContactID = contact.ContactID;
							if (!SdlDB.DBServer.SaveReservation(ref vals1, SdlCache.ActiveUserID))
							{
								MessageBox.Show(this, "Reservation could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							}
							groupFolio = vals1.ReservationID;
						}
						else
						{
							// Unless the venue uses one contact per group, each later room gets
							// its contact ID reset to -1 before SaveContact and takes whatever ID
							// the contact then carries.
							if (!SdlCache.ActiveVenueSingleGroupContact)
							{
								contact.ContactID = -1;
								SdlDB.DBServer.SaveContact(ref contact, SdlCache.ActiveUserID);
							}
							vals1.ContactID = contact.ContactID;
						}
						vals1.ChargeMaster = true;
						vals1.GroupReservationFolio = groupFolio;
						vals1.GroupName = contact.Lastname;
						// A failure here does not stop the loop; it is reported once all rooms are
						// tried.
						if (!SdlDB.DBServer.SaveReservation(ref vals1, SdlCache.ActiveUserID))
							allOK = false;
					}
					else
					{
						// The single-room path saves, raises callerOpenResFunc with false and
						// closes.
						vals1.ContactID = contact.ContactID;
						if (!SdlDB.DBServer.SaveReservation(ref vals1, SdlCache.ActiveUserID))
						{
							MessageBox.Show(this, "Reservation could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}
						else
						{
							MessageBox.Show(this, "Reservation saved successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						if (callerOpenResFunc != null)
							callerOpenResFunc(vals1.ReservationID, false);
						this.Close();
						return;
					}
				}
				if (resAccProds.Count > 1)
				{
					// If any group save failed, the group is neither charged nor opened, and the
					// form stays open.
					if (!allOK)
						MessageBox.Show(this, "One or more reservations could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					else
					{
						// A new transaction generator is loaded for the group charge rather than
						// reusing mGenTrans.
						SdhTransactionGenerate genTrans = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);
						SdlDB.DBServer.ChargeGroupReservations(ref genTrans, groupFolio, true, SdlCache.ActiveUserID, res.DateArrival);
						MessageBox.Show(this, "Group saved successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
						if (callerOpenResFunc != null)
							callerOpenResFunc(groupFolio, true);
						this.Close();
					}
				}
			}
		}

		/// <summary>
		/// Reads a grid cell as an int and gives 0 for anything that cannot convert: "3" gives 3,
		/// while DBNull, empty or "abc" give 0.
		/// </summary>
		private int getQTY(object gridVal)
		{
			int ret = 0;
			try
			{
				ret = Convert.ToInt32(gridVal);
			}
			catch
			{
			}
			return ret;

		}

		/// <summary>
		/// Applies grid edits to mAvailRooms, reprices every picked room and writes the prices back
		/// into the rows and the total box. In type view it also clamps each Qty to what is
		/// available and moves the pick onto the first Qty rooms of the type.
		/// </summary>
		private void updateTotals()
		{
			Cursor = System.Windows.Forms.Cursors.WaitCursor;

			// Ends editing on every column of the current row so typed values reach the table
			// before it is read.
			foreach (DataGridColumnStyle cDGCS in this.AvailDatagrid.TableStyles[0].GridColumnStyles)
			{
				this.AvailDatagrid.EndEdit(cDGCS, this.AvailDatagrid.CurrentRowIndex, false);
			}

			RoomVals rVal = new RoomVals();
			decimal tPrice = 0, rPrice = 0;

			if (this.checkBoxIsType.Checked)
			{
				int prodTypeID, available, qty;
				int ssH = 0;
				decimal totPrice;
				totPrice = 0;
				for (int i = 0; i < this.mDataTable.Rows.Count; i++)
				{
					object[] oArray = this.mDataTable.Rows[i].ItemArray;
					prodTypeID = Convert.ToInt32(oArray[0]);
					available = this.getQTY(oArray[7]);
					qty = this.getQTY(oArray[8]);

					//should not select more than available - first pass though
					if (qty > available)
						qty = available;
					// A type that is off rate gets no rooms, whatever Qty was typed.
					if (!Convert.ToBoolean(oArray[10]))
						qty = 0;

					ssH = 0;
					totPrice = 0;
					// Picks the first qty rooms of the type in list order and gives each one the
					// row's occupancy; the rest are unpicked with a zero total.
					for (int j = 0; j < this.mAvailRooms.Count; j++)
					{
						if (prodTypeID == this.mAvailRooms[j].ProductTypeID)
						{
							rVal = this.mAvailRooms[j];
							if (ssH < qty)
							{
								rVal.Selected = true;
								rVal.Adults = this.getQTY(oArray[3]);
								rVal.Child1 = this.getQTY(oArray[4]);
								rVal.Child2 = this.getQTY(oArray[5]);
								rVal.Child3 = this.getQTY(oArray[6]);
								totPrice += this.getRoomPrice(ref rVal);
								ssH++;
							}
							else
							{
								rVal.Selected = false;
								rVal.Total = 0;
							}
							this.mAvailRooms[j] = rVal;
						}
					}
					tPrice += totPrice;
					//only want to select the amount that we have
					oArray[8] = qty;
					oArray[9] = SdlCache.ActiveVenueCurrencySymbol + " " + totPrice.ToString("0.00");
					this.mDataTable.Rows[i].ItemArray = oArray;
				}
			}
			else
			{
				int prodID;
				for (int i = 0; i < this.mDataTable.Rows.Count; i++)
				{
					object[] oArray = this.mDataTable.Rows[i].ItemArray;
					prodID = Convert.ToInt32(oArray[0]);
					for (int j = 0; j < this.mAvailRooms.Count; j++)
					{
						if (prodID == this.mAvailRooms[j].ProductID)
						{
							rVal = this.mAvailRooms[j];
							rVal.Adults = this.getQTY(oArray[4]);
							rVal.Child1 = this.getQTY(oArray[5]);
							rVal.Child2 = this.getQTY(oArray[6]);
							rVal.Child3 = this.getQTY(oArray[7]);
							// A room is priced only when its Selected cell is true and it is on
							// rate; otherwise it is unpicked and its checkbox cleared.
							if (oArray[8] != DBNull.Value && Convert.ToBoolean(oArray[8]) && Convert.ToBoolean(oArray[10]))
							{
								rVal.Selected = true;
								tPrice += this.getRoomPrice(ref rVal);
							}
							else
							{
								rVal.Selected = false;
								rVal.Total = 0;
								oArray[8] = false;
							}
							this.mAvailRooms[j] = rVal;
							// In room view each row shows its own room's Total, which is 0 when
							// unpicked.
							oArray[9] = SdlCache.ActiveVenueCurrencySymbol + " " + rVal.Total.ToString("0.00");
							this.mDataTable.Rows[i].ItemArray = oArray;
							break;
						}
					}
				}
			}
			if (this.mRateNameID != 1)
			{
				this.RateTextBox.Text = SdlCache.GetRateName(this.mRateNameID);
			}
			else
			{
				this.RateTextBox.Text = "Custom Rate";
			}
			// The total covers every picked room in both views.
			this.textBoxTotal.Text = SdlCache.ActiveVenueCurrencySymbol + " " + tPrice.ToString("0.00");
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Lets the user create or edit a custom rate and switches the form to it by setting the
		/// rate ID to 1. It stops early when ActiveUserMayExecute refuses or the dialog is
		/// cancelled.
		/// </summary>
		private void buttonCustom_Click(object sender, EventArgs e)
		{
			if (!SdlCache.ActiveUserMayExecute(502, this))
				return;

			SuhCustomRate customRate = new SuhCustomRate(this.mCustomRateID, true, false);
			customRate.ShowDialog(this);
			if (customRate.DialogResult == DialogResult.Cancel)
				return;

			this.mCustomRateID = customRate.CustomRateID;
			this.mRateNameID = 1;
			this.packDataGrid();
			this.updateTotals();
		}

		/// <summary>
		/// In room view, a click on the Selected column flips that row's pick in the table and
		/// reprices at once. Type view uses Qty instead, so clicks there are ignored.
		/// </summary>
		private void AvailDatagrid_Click(object sender, EventArgs e)
		{
			if (this.checkBoxIsType.Checked)
				return;

			DataGrid dg = (DataGrid)sender;

			// The grid row number is a position in the filtered view, so the row is looked up
			// through the view to find its index in the table.
			int vi = this.mDataTable.Rows.IndexOf(this.mDataView[dg.CurrentCell.RowNumber].Row);
			int ci = dg.CurrentCell.ColumnNumber;

			// Grid column 7 is the Selected checkbox in the room layout.
			if (ci != 7)
				return;

			object[] oArray = this.mDataTable.Rows[vi].ItemArray;

			// An empty cell becomes false, true becomes false and false becomes true.
			if (this.mDataTable.Rows[vi].ItemArray[8] == DBNull.Value)
			{
				oArray[8] = false;
			}
			else
			{
				if ((bool)this.mDataTable.Rows[vi].ItemArray[8])
					oArray[8] = false;
				else
				{
					if (!(bool)this.mDataTable.Rows[vi].ItemArray[8])
						oArray[8] = true;
					else
						oArray[8] = this.mDataTable.Rows[vi].ItemArray[8];
				}
			}
			foreach (DataGridColumnStyle cDGCS in this.AvailDatagrid.TableStyles[0].GridColumnStyles)
			{
				this.AvailDatagrid.EndEdit(cDGCS, this.AvailDatagrid.CurrentRowIndex, false);
			}
			this.mDataTable.Rows[vi].ItemArray = oArray;
			this.updateTotals();
		}

		/// <summary>
		/// Reprices, then builds an unsaved provisional reservation for each picked room with
		/// transactions and hands all of them, with their transactions, to FennolioPDFApplication
		/// as a proforma. The first reservation is passed as the main one, and the flag from the
		/// button chooses email or display. Nothing happens when no room is picked.
		/// </summary>
		private void FennolioProformaEmailDisplayButton_evButtonClick(bool email)
		{
			this.updateTotals();

			SdhReservation res = SdlDB.DBServer.LoadReservation();

			List<SdhReservation> reservations = new List<SdhReservation>();
			List<SdhTransaction> transactions = new List<SdhTransaction>();
			foreach (RoomVals rVal in mAvailRooms)
			{
				if (rVal.Selected && rVal.Trans != null && rVal.Trans.Count > 0)
				{
					res = SdlDB.DBServer.LoadReservation();
					res.VenueID = SdlCache.ActiveVenueID;
					res.ProductID = rVal.ProductID;
					res.DateArrival = dateTimePickerArrivalDate.Value.Date;
					res.DateDeparture = dateTimePickerDepartureDate.Value.Date;
					res.Adults = (short)rVal.Adults;
					res.Child1 = (short)rVal.Child1;
					res.Child2 = (short)rVal.Child2;
					res.Child3 = (short)rVal.Child3;
					res.CustomRateID = mCustomRateID;
					res.RateNameID = mRateNameID;
					res.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.Provisional;
					res.UserID = SdlCache.ActiveUserID;

					transactions.AddRange(rVal.Trans);
					reservations.Add(res);
				}
			}

			if (reservations.Count > 0 && transactions != null && transactions.Count > 0 && reservations.Count > 0)
			{
				new FennolioPDFApplication(Enums.HTMLDocType.ProformaInvoice, -1, reservations[0], reservations, transactions, null, null, email, true, true, true, false, -1, "");

			}
		}

		/// <summary>
		/// Lets the user pick a named rate for the account and dates; a returned ID above 0
		/// replaces the current rate, deletes any custom rate and repacks the grid.
		/// </summary>
		private void buttonChangeRate_Click(object sender, EventArgs e)
		{
			SuhAccountRates rates = new SuhAccountRates(this.mAccountID, this.mRateNameID, this.dateTimePickerArrivalDate.Value, this.dateTimePickerDepartureDate.Value);
			rates.ShowDialog(this);

			if (rates.RateNameID > 0)
			{
				this.mRateNameID = rates.RateNameID;
				if (this.mCustomRateID >= 0)
				{
					SdlDB.DBServer.DeleteCustomRate(this.mCustomRateID);
					this.mCustomRateID = -1;
				}
				this.packDataGrid();
				this.updateTotals();
			}
		}

		/// <summary>
		/// Switching layouts keeps picks in mAvailRooms: in type view a type's Qty starts at the
		/// number of its rooms already picked.
		/// </summary>
		private void checkBoxIsType_CheckedChanged(object sender, EventArgs e)
		{
			this.packDataGrid();
			updateTotals();
		}

		/// <summary>
		/// Chooses the booking account; no account shows "&lt;Guest&gt;". When a rate is set and
		/// differs from the account's default rate, the form switches to the default, deletes any
		/// custom rate and repacks.
		/// </summary>
		private void BookByChangeButton_Click(object sender, EventArgs e)
		{
			SuhAccountContacts suhAccCont = new SuhAccountContacts();
			suhAccCont.ShowDialog(this);
			this.mAccountID = suhAccCont.AccountID;
			if (this.mAccountID > 0)
				this.BookByTextBox.Text = SdlDB.DBServer.GetAccountName(mAccountID);
			else
				this.BookByTextBox.Text = "<Guest>";

			int def = SdlDB.DBServer.GetDefaultReservationRateNameID(this.mAccountID);
			if (this.mRateNameID > 0 && this.mRateNameID != def)
			{
				this.mRateNameID = def;
				if (this.mCustomRateID >= 0)
				{
					SdlDB.DBServer.DeleteCustomRate(this.mCustomRateID);
					this.mCustomRateID = -1;
				}
				this.packDataGrid();
				this.updateTotals();
			}
		}

		/// <summary>
		/// Opens the chosen account for editing and then refreshes its name. It moves to the
		/// account's default rate, as BookByChangeButton_Click does, but keeps mCustomRateID.
		/// </summary>
		private void BookByMoreButton_Click(object sender, EventArgs e)
		{
			if (this.mAccountID > 0)
			{
				SuhAccount suhAcc = new SuhAccount(this.mAccountID);
				suhAcc.ShowDialog(this);
				this.BookByTextBox.Text = SdlDB.DBServer.GetAccountName(mAccountID);
				int def = SdlDB.DBServer.GetDefaultReservationRateNameID(this.mAccountID);
				if (this.mRateNameID > 0 && this.mRateNameID != def)
				{
					this.mRateNameID = def;
					this.packDataGrid();
					this.updateTotals();
				}
			}
		}

		private void BookByAddButton_Click(object sender, EventArgs e)
		{
			// The negative X offset opens the menu to the left of the button.
			this.AccTypeContextMenu.Show(this.BookByAddButton, new Point(-230, 0));
		}

		/// <summary>
		/// Adds one menu item per entry from getMenuItems, in list order, all handled by
		/// ContextMenuClicked.
		/// </summary>
		private void updateMenu()
		{
			this.getMenuItems();
			if (this.mMenuItems != null)
			{
				this.mContextMenuItem = new List<MenuItem>();

				MenuItem ContextPopupbtn;
				for (int ii = 0; ii < this.mMenuItems.Count; ii++)
				{
					ContextPopupbtn = new MenuItem(this.mMenuItems[ii].ToString());
					ContextPopupbtn.Click += new System.EventHandler(this.ContextMenuClicked);
					this.AccTypeContextMenu.MenuItems.Add(ii, ContextPopupbtn);
				}
			}
		}

		private void getMenuItems()
		{
			this.mMenuItems = new List<ContextMenuItems>();
			ContextMenuItems val;
			foreach (SdlAccountType AccTyp in SdlCache.LuAccountTypes)
			{
				// Account types with IDs below 2 are left out of the menu.
				if (AccTyp.AccountTypeID < 2)
					continue;

				val = new ContextMenuItems();
				val.mAccountTypeID = AccTyp.AccountTypeID;
				val.mName = AccTyp.Name;
				this.mMenuItems.Add(val);
			}
		}

		/// <summary>
		/// Finds the clicked entry by its text, so with two types of the same name the first one
		/// wins. It creates a new account of that type and, if one was created, makes it the
		/// booking account and moves to its default rate when that differs from a set rate.
		/// </summary>
		private void ContextMenuClicked(object sender, EventArgs e)
		{
			MenuItem MenuItem = (MenuItem)sender;
			if (this.mMenuItems != null)
			{
				for (int ii = 0; ii < this.mMenuItems.Count; ii++)
				{
					if (MenuItem.Text == this.mMenuItems[ii].ToString())
					{
						SuhAccountNew accForm = new SuhAccountNew(this.mMenuItems[ii].mAccountTypeID);
						accForm.ShowDialog(this);
						// A result of 0 or less means no account was created, so nothing changes.
						if (accForm.AccountID <= 0)
							break;
						this.mAccountID = accForm.AccountID;
						this.BookByTextBox.Text = accForm.AccountName;
						int def = SdlDB.DBServer.GetDefaultReservationRateNameID(this.mAccountID);
						if (this.mRateNameID <= 0 || this.mRateNameID == def)
							break;
						this.mRateNameID = def;
						this.packDataGrid();
						this.updateTotals();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// Designer components are disposed only on an explicit dispose; the base form is
			// disposed in both cases.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelNights = new System.Windows.Forms.Label();
			this.comboBoxNights = new System.Windows.Forms.ComboBox();
			this.dateTimePickerDepartureDate = new System.Windows.Forms.DateTimePicker();
			this.labelDeparture = new System.Windows.Forms.Label();
			this.dateTimePickerArrivalDate = new System.Windows.Forms.DateTimePicker();
			this.labelArrival = new System.Windows.Forms.Label();
			this.checkBoxIsType = new System.Windows.Forms.CheckBox();
			this.buttonExit = new System.Windows.Forms.Button();
			this.buttonBook = new System.Windows.Forms.Button();
			this.labelTotal = new System.Windows.Forms.Label();
			this.textBoxTotal = new System.Windows.Forms.TextBox();
			this.AvailDatagrid = new System.Windows.Forms.DataGrid();
			this.buttonCustom = new System.Windows.Forms.Button();
			this.FennolioProformaEmailDisplayButton = new FennolioEmailDisplayButton();
			this.buttonQuote = new System.Windows.Forms.Button();
			this.buttonChangeRate = new System.Windows.Forms.Button();
			this.RateLabel = new System.Windows.Forms.Label();
			this.RateTextBox = new System.Windows.Forms.TextBox();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.BookedByLabel = new System.Windows.Forms.Label();
			this.BookByTextBox = new System.Windows.Forms.TextBox();
			this.BookByAddButton = new System.Windows.Forms.Button();
			this.BookByChangeButton = new System.Windows.Forms.Button();
			this.BookByMoreButton = new System.Windows.Forms.Button();
			this.AccTypeContextMenu = new System.Windows.Forms.ContextMenu();
			this.NoProductsLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.AvailDatagrid)).BeginInit();
			this.SuspendLayout();
			// 
			// labelNights
			// 
			this.labelNights.AutoSize = true;
			this.labelNights.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelNights.Location = new System.Drawing.Point(216, 38);
			this.labelNights.Name = "labelNights";
			this.labelNights.Size = new System.Drawing.Size(43, 13);
			this.labelNights.TabIndex = 29;
			this.labelNights.Text = "Nights :";
			// 
			// comboBoxNights
			// 
			this.comboBoxNights.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxNights.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.comboBoxNights.FormattingEnabled = true;
			this.comboBoxNights.Location = new System.Drawing.Point(265, 35);
			this.comboBoxNights.Name = "comboBoxNights";
			this.comboBoxNights.Size = new System.Drawing.Size(50, 21);
			this.comboBoxNights.TabIndex = 28;
			this.comboBoxNights.SelectedIndexChanged += new System.EventHandler(this.comboBoxNights_SelectedIndexChanged);
			// 
			// dateTimePickerDepartureDate
			// 
			this.dateTimePickerDepartureDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dateTimePickerDepartureDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerDepartureDate.Location = new System.Drawing.Point(77, 35);
			this.dateTimePickerDepartureDate.Name = "dateTimePickerDepartureDate";
			this.dateTimePickerDepartureDate.Size = new System.Drawing.Size(133, 20);
			this.dateTimePickerDepartureDate.TabIndex = 27;
			this.dateTimePickerDepartureDate.ValueChanged += new System.EventHandler(this.dateTimePickerDepartureDate_ValueChanged);
			// 
			// labelDeparture
			// 
			this.labelDeparture.AutoSize = true;
			this.labelDeparture.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDeparture.Location = new System.Drawing.Point(11, 38);
			this.labelDeparture.Name = "labelDeparture";
			this.labelDeparture.Size = new System.Drawing.Size(60, 13);
			this.labelDeparture.TabIndex = 26;
			this.labelDeparture.Text = "Departure :";
			this.labelDeparture.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dateTimePickerArrivalDate
			// 
			this.dateTimePickerArrivalDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dateTimePickerArrivalDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerArrivalDate.Location = new System.Drawing.Point(77, 9);
			this.dateTimePickerArrivalDate.Name = "dateTimePickerArrivalDate";
			this.dateTimePickerArrivalDate.Size = new System.Drawing.Size(133, 20);
			this.dateTimePickerArrivalDate.TabIndex = 25;
			this.dateTimePickerArrivalDate.ValueChanged += new System.EventHandler(this.dateTimePickerArrivalDate_ValueChanged);
			// 
			// labelArrival
			// 
			this.labelArrival.AutoSize = true;
			this.labelArrival.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelArrival.Location = new System.Drawing.Point(29, 11);
			this.labelArrival.Name = "labelArrival";
			this.labelArrival.Size = new System.Drawing.Size(42, 13);
			this.labelArrival.TabIndex = 24;
			this.labelArrival.Text = "Arrival :";
			this.labelArrival.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxIsType
			// 
			this.checkBoxIsType.AutoSize = true;
			this.checkBoxIsType.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxIsType.Checked = true;
			this.checkBoxIsType.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIsType.Location = new System.Drawing.Point(229, 12);
			this.checkBoxIsType.Name = "checkBoxIsType";
			this.checkBoxIsType.Size = new System.Drawing.Size(86, 17);
			this.checkBoxIsType.TabIndex = 40;
			this.checkBoxIsType.Text = "View by type";
			this.checkBoxIsType.UseVisualStyleBackColor = true;
			this.checkBoxIsType.CheckedChanged += new System.EventHandler(this.checkBoxIsType_CheckedChanged);
			// 
			// buttonExit
			// 
			this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonExit.Location = new System.Drawing.Point(726, 555);
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.Size = new System.Drawing.Size(76, 25);
			this.buttonExit.TabIndex = 42;
			this.buttonExit.Text = "Close";
			this.buttonExit.UseVisualStyleBackColor = true;
			this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
			// 
			// buttonBook
			// 
			this.buttonBook.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonBook.Location = new System.Drawing.Point(12, 555);
			this.buttonBook.Name = "buttonBook";
			this.buttonBook.Size = new System.Drawing.Size(110, 25);
			this.buttonBook.TabIndex = 44;
			this.buttonBook.Text = "Save Reservation";
			this.buttonBook.UseVisualStyleBackColor = true;
			this.buttonBook.Click += new System.EventHandler(this.buttonBook_Click);
			// 
			// labelTotal
			// 
			this.labelTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTotal.AutoSize = true;
			this.labelTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTotal.Location = new System.Drawing.Point(643, 530);
			this.labelTotal.Name = "labelTotal";
			this.labelTotal.Size = new System.Drawing.Size(37, 13);
			this.labelTotal.TabIndex = 48;
			this.labelTotal.Text = "Total :";
			this.labelTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTotal
			// 
			this.textBoxTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTotal.Location = new System.Drawing.Point(686, 527);
			this.textBoxTotal.MaxLength = 2;
			this.textBoxTotal.Name = "textBoxTotal";
			this.textBoxTotal.ReadOnly = true;
			this.textBoxTotal.Size = new System.Drawing.Size(116, 20);
			this.textBoxTotal.TabIndex = 49;
			this.textBoxTotal.Text = "0";
			this.textBoxTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// AvailDatagrid
			// 
			this.AvailDatagrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.AvailDatagrid.CaptionVisible = false;
			this.AvailDatagrid.DataMember = "";
			this.AvailDatagrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.AvailDatagrid.Location = new System.Drawing.Point(12, 68);
			this.AvailDatagrid.Name = "AvailDatagrid";
			this.AvailDatagrid.Size = new System.Drawing.Size(790, 450);
			this.AvailDatagrid.TabIndex = 354;
			// 
			// buttonCustom
			// 
			this.buttonCustom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCustom.Location = new System.Drawing.Point(723, 34);
			this.buttonCustom.Name = "buttonCustom";
			this.buttonCustom.Size = new System.Drawing.Size(52, 25);
			this.buttonCustom.TabIndex = 355;
			this.buttonCustom.Text = "Custom";
			this.buttonCustom.UseVisualStyleBackColor = true;
			this.buttonCustom.Click += new System.EventHandler(this.buttonCustom_Click);
			// 
			// FennolioProformaEmailDisplayButton
			// 
			this.FennolioProformaEmailDisplayButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.FennolioProformaEmailDisplayButton.BackColor = System.Drawing.SystemColors.Control;
			this.FennolioProformaEmailDisplayButton.ButtonEnabled = true;
			this.FennolioProformaEmailDisplayButton.ButtonText = "Generate Quote";
			this.FennolioProformaEmailDisplayButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FennolioProformaEmailDisplayButton.ForeColor = System.Drawing.Color.Black;
			this.FennolioProformaEmailDisplayButton.Location = new System.Drawing.Point(128, 524);
			this.FennolioProformaEmailDisplayButton.MinimumSize = new System.Drawing.Size(130, 40);
			this.FennolioProformaEmailDisplayButton.Name = "FennolioProformaEmailDisplayButton";
			this.FennolioProformaEmailDisplayButton.RadioButton1Text = "Email";
			this.FennolioProformaEmailDisplayButton.RadioButton2Text = "Display";
			this.FennolioProformaEmailDisplayButton.Size = new System.Drawing.Size(140, 40);
			this.FennolioProformaEmailDisplayButton.TabIndex = 357;
			this.FennolioProformaEmailDisplayButton.evButtonClick += new FennolioEmailDisplayButton.delButtonClick(this.FennolioProformaEmailDisplayButton_evButtonClick);
			// 
			// buttonQuote
			// 
			this.buttonQuote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonQuote.Location = new System.Drawing.Point(12, 524);
			this.buttonQuote.Name = "buttonQuote";
			this.buttonQuote.Size = new System.Drawing.Size(110, 25);
			this.buttonQuote.TabIndex = 358;
			this.buttonQuote.Text = "Save Quote";
			this.buttonQuote.UseVisualStyleBackColor = true;
			this.buttonQuote.Click += new System.EventHandler(this.buttonQuote_Click);
			// 
			// buttonChangeRate
			// 
			this.buttonChangeRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonChangeRate.Location = new System.Drawing.Point(672, 34);
			this.buttonChangeRate.Name = "buttonChangeRate";
			this.buttonChangeRate.Size = new System.Drawing.Size(52, 25);
			this.buttonChangeRate.TabIndex = 359;
			this.buttonChangeRate.Text = "Change";
			this.buttonChangeRate.UseVisualStyleBackColor = true;
			this.buttonChangeRate.Click += new System.EventHandler(this.buttonChangeRate_Click);
			// 
			// RateLabel
			// 
			this.RateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.RateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.RateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RateLabel.Location = new System.Drawing.Point(468, 40);
			this.RateLabel.Name = "RateLabel";
			this.RateLabel.Size = new System.Drawing.Size(42, 13);
			this.RateLabel.TabIndex = 360;
			this.RateLabel.Text = "Rate :";
			this.RateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// RateTextBox
			// 
			this.RateTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.RateTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RateTextBox.Location = new System.Drawing.Point(516, 37);
			this.RateTextBox.Name = "RateTextBox";
			this.RateTextBox.ReadOnly = true;
			this.RateTextBox.Size = new System.Drawing.Size(150, 20);
			this.RateTextBox.TabIndex = 361;
			this.RateTextBox.TabStop = false;
			// 
			// buttonRefresh
			// 
			this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRefresh.Location = new System.Drawing.Point(532, 524);
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.Size = new System.Drawing.Size(105, 25);
			this.buttonRefresh.TabIndex = 362;
			this.buttonRefresh.Text = "Refresh Totals";
			this.buttonRefresh.UseVisualStyleBackColor = true;
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			// 
			// BookedByLabel
			// 
			this.BookedByLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BookedByLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.BookedByLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.BookedByLabel.Location = new System.Drawing.Point(436, 14);
			this.BookedByLabel.Name = "BookedByLabel";
			this.BookedByLabel.Size = new System.Drawing.Size(76, 13);
			this.BookedByLabel.TabIndex = 363;
			this.BookedByLabel.Text = "Booked By :";
			this.BookedByLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BookByTextBox
			// 
			this.BookByTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BookByTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.BookByTextBox.Location = new System.Drawing.Point(516, 11);
			this.BookByTextBox.Name = "BookByTextBox";
			this.BookByTextBox.ReadOnly = true;
			this.BookByTextBox.Size = new System.Drawing.Size(150, 20);
			this.BookByTextBox.TabIndex = 367;
			this.BookByTextBox.TabStop = false;
			// 
			// BookByAddButton
			// 
			this.BookByAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BookByAddButton.BackColor = System.Drawing.SystemColors.Control;
			this.BookByAddButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.BookByAddButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.BookByAddButton.Location = new System.Drawing.Point(762, 8);
			this.BookByAddButton.Name = "BookByAddButton";
			this.BookByAddButton.Size = new System.Drawing.Size(40, 25);
			this.BookByAddButton.TabIndex = 366;
			this.BookByAddButton.TabStop = false;
			this.BookByAddButton.Text = "New";
			this.BookByAddButton.UseVisualStyleBackColor = false;
			this.BookByAddButton.Click += new System.EventHandler(this.BookByAddButton_Click);
			// 
			// BookByChangeButton
			// 
			this.BookByChangeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BookByChangeButton.BackColor = System.Drawing.SystemColors.Control;
			this.BookByChangeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.BookByChangeButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.BookByChangeButton.Location = new System.Drawing.Point(672, 8);
			this.BookByChangeButton.Name = "BookByChangeButton";
			this.BookByChangeButton.Size = new System.Drawing.Size(52, 25);
			this.BookByChangeButton.TabIndex = 364;
			this.BookByChangeButton.Text = "Change";
			this.BookByChangeButton.UseVisualStyleBackColor = false;
			this.BookByChangeButton.Click += new System.EventHandler(this.BookByChangeButton_Click);
			// 
			// BookByMoreButton
			// 
			this.BookByMoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BookByMoreButton.BackColor = System.Drawing.SystemColors.Control;
			this.BookByMoreButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.BookByMoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.BookByMoreButton.Location = new System.Drawing.Point(723, 8);
			this.BookByMoreButton.Name = "BookByMoreButton";
			this.BookByMoreButton.Size = new System.Drawing.Size(40, 25);
			this.BookByMoreButton.TabIndex = 365;
			this.BookByMoreButton.TabStop = false;
			this.BookByMoreButton.Text = "More";
			this.BookByMoreButton.UseVisualStyleBackColor = false;
			this.BookByMoreButton.Click += new System.EventHandler(this.BookByMoreButton_Click);
			// 
			// NoProductsLabel
			// 
			this.NoProductsLabel.AutoSize = true;
			this.NoProductsLabel.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.NoProductsLabel.Location = new System.Drawing.Point(267, 282);
			this.NoProductsLabel.Name = "NoProductsLabel";
			this.NoProductsLabel.Size = new System.Drawing.Size(270, 13);
			this.NoProductsLabel.TabIndex = 368;
			this.NoProductsLabel.Text = "There are no available rooms for selected dates or rate !";
			this.NoProductsLabel.Visible = false;
			// 
			// QuickBook
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(824, 601);
			this.Controls.Add(this.NoProductsLabel);
			this.Controls.Add(this.AvailDatagrid);
			this.Controls.Add(this.BookByTextBox);
			this.Controls.Add(this.BookedByLabel);
			this.Controls.Add(this.BookByAddButton);
			this.Controls.Add(this.buttonQuote);
			this.Controls.Add(this.BookByChangeButton);
			this.Controls.Add(this.buttonRefresh);
			this.Controls.Add(this.FennolioProformaEmailDisplayButton);
			this.Controls.Add(this.BookByMoreButton);
			this.Controls.Add(this.dateTimePickerDepartureDate);
			this.Controls.Add(this.RateLabel);
			this.Controls.Add(this.RateTextBox);
			this.Controls.Add(this.textBoxTotal);
			this.Controls.Add(this.buttonChangeRate);
			this.Controls.Add(this.buttonExit);
			this.Controls.Add(this.labelDeparture);
			this.Controls.Add(this.labelTotal);
			this.Controls.Add(this.comboBoxNights);
			this.Controls.Add(this.labelArrival);
			this.Controls.Add(this.checkBoxIsType);
			this.Controls.Add(this.buttonBook);
			this.Controls.Add(this.dateTimePickerArrivalDate);
			this.Controls.Add(this.buttonCustom);
			this.Controls.Add(this.labelNights);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(820, 620);
			this.Name = "QuickBook";
			this.ShowInTaskbar = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Quick Quote";
			((System.ComponentModel.ISupportInitialize)(this.AvailDatagrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
	#endregion
}
