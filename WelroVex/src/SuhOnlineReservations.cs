/*
 * Lists web reservations that carry a WebResNumber and have IntChecked false, with one checkbox
 * per row. Double-clicking a row or pressing Open passes the reservation ID to whoever subscribed
 * to the static callerClickFunc event. Mark and Unmark tick or clear every row. Save calls
 * SetWebChecked for each ticked reservation, logs one activity and reloads the list. The enabled
 * state of the buttons follows the selection and the number of checked rows, and the form closes
 * on load if ActiveUserMayExecute refuses.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JalvaVel;
using static BelraBex.Enums;

namespace WelroVex {
	public class SuhOnlineReservations : JalvaVel.FormTemplate {
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.ListView OnlineListView;
		private System.Windows.Forms.ColumnHeader FolioColumnHeader;
		private System.Windows.Forms.ColumnHeader ArriveColumnHeader;
		private System.Windows.Forms.ColumnHeader DepartColumnHeader;
		private System.Windows.Forms.ColumnHeader GuestColumnHeader;
		private System.Windows.Forms.Button OpenButton;
		private System.Windows.Forms.ColumnHeader WebNoColumnHeader;
		private System.Windows.Forms.Button MarkButton;
		private System.Windows.Forms.Button UnMarkButton;
		private System.Windows.Forms.Button SaveButton;
		private System.Windows.Forms.ColumnHeader BookedBycolumnHeader;
		private System.Windows.Forms.ColumnHeader ChannelIDcolumnHeader;
		private System.Windows.Forms.ColumnHeader AdultscolumnHeader;
		private System.Windows.Forms.ColumnHeader ChildrenColumnHeader;
		private System.Windows.Forms.ColumnHeader TotalcolumnHeader;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Static, so it is shared by every instance of the form. Without a subscriber, opening a
		/// reservation does nothing.
		/// </summary>
		public static event doubleClickFunc callerClickFunc;

		public SuhOnlineReservations() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if (!JalvaVel.SdlDB.Active) return;
			loadReservations();
			// Button states are set once here after the first load, then kept current by the list
			// events.
			OpenButton.Enabled = (OnlineListView.SelectedItems.Count>0);
			SaveButton.Enabled = (OnlineListView.CheckedItems.Count>0);
			MarkButton.Enabled = (OnlineListView.CheckedItems.Count<OnlineListView.Items.Count);
			UnMarkButton.Enabled = (OnlineListView.CheckedItems.Count>0);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhOnlineReservations));
			this.CloseButton = new System.Windows.Forms.Button();
			this.OnlineListView = new System.Windows.Forms.ListView();
			this.WebNoColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.FolioColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.ArriveColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.DepartColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.GuestColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.BookedBycolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.ChannelIDcolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.AdultscolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.ChildrenColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.TotalcolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.OpenButton = new System.Windows.Forms.Button();
			this.MarkButton = new System.Windows.Forms.Button();
			this.UnMarkButton = new System.Windows.Forms.Button();
			this.SaveButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// OnlineListView
			// 
			resources.ApplyResources(this.OnlineListView, "OnlineListView");
			this.OnlineListView.CheckBoxes = true;
			this.OnlineListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.FolioColumnHeader,
																							  this.WebNoColumnHeader,
																							  this.ArriveColumnHeader,
																							  this.DepartColumnHeader,
																							  this.GuestColumnHeader,
																							  this.BookedBycolumnHeader,
																							  this.ChannelIDcolumnHeader,
																							  this.AdultscolumnHeader,
																							  this.ChildrenColumnHeader,
																							  this.TotalcolumnHeader});
			this.OnlineListView.FullRowSelect = true;
			this.OnlineListView.GridLines = true;
			this.OnlineListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.OnlineListView.HideSelection = false;
			this.OnlineListView.MultiSelect = false;
			this.OnlineListView.Name = "OnlineListView";
			this.OnlineListView.UseCompatibleStateImageBehavior = false;
			this.OnlineListView.View = System.Windows.Forms.View.Details;
			this.OnlineListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnlineListView_ItemCheck);
			this.OnlineListView.SelectedIndexChanged += new System.EventHandler(this.OnlineListView_SelectedIndexChanged);
			this.OnlineListView.DoubleClick += new System.EventHandler(this.OnlineListView_DoubleClick);
			// 
			// FolioColumnHeader
			// 
			resources.ApplyResources(this.FolioColumnHeader, "FolioColumnHeader");
			// 
			// WebNoColumnHeader
			// 
			resources.ApplyResources(this.WebNoColumnHeader, "WebNoColumnHeader");
			// 
			// ArriveColumnHeader
			// 
			resources.ApplyResources(this.ArriveColumnHeader, "ArriveColumnHeader");
			// 
			// DepartColumnHeader
			// 
			resources.ApplyResources(this.DepartColumnHeader, "DepartColumnHeader");
			// 
			// GuestColumnHeader
			// 
			resources.ApplyResources(this.GuestColumnHeader, "GuestColumnHeader");
			// 
			// BookedBycolumnHeader
			// 
			resources.ApplyResources(this.BookedBycolumnHeader, "BookedBycolumnHeader");
			// 
			// ChannelIDcolumnHeader
			// 
			resources.ApplyResources(this.ChannelIDcolumnHeader, "ChannelIDcolumnHeader");
			// 
			// AdultscolumnHeader
			// 
			resources.ApplyResources(this.AdultscolumnHeader, "AdultscolumnHeader");
			// 
			// ChildrenColumnHeader
			// 
			resources.ApplyResources(this.ChildrenColumnHeader, "ChildrenColumnHeader");
			// 
			// TotalcolumnHeader
			// 
			resources.ApplyResources(this.TotalcolumnHeader, "TotalcolumnHeader");
			// 
			// OpenButton
			// 
			resources.ApplyResources(this.OpenButton, "OpenButton");
			this.OpenButton.Name = "OpenButton";
			this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
			// 
			// MarkButton
			// 
			resources.ApplyResources(this.MarkButton, "MarkButton");
			this.MarkButton.Name = "MarkButton";
			this.MarkButton.Click += new System.EventHandler(this.MarkButton_Click);
			// 
			// UnMarkButton
			// 
			resources.ApplyResources(this.UnMarkButton, "UnMarkButton");
			this.UnMarkButton.Name = "UnMarkButton";
			this.UnMarkButton.Click += new System.EventHandler(this.UnMarkButton_Click);
			// 
			// SaveButton
			// 
			resources.ApplyResources(this.SaveButton, "SaveButton");
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// SuhOnlineReservations
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.UnMarkButton);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.MarkButton);
			this.Controls.Add(this.OpenButton);
			this.Controls.Add(this.OnlineListView);
			this.Controls.Add(this.CloseButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhOnlineReservations";
			this.Load += new System.EventHandler(this.SuhOnlineReservations_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills one row per reservation, with subitems in column order: folio ID, web number,
		/// arrival, departure, guest, booked by, a blank channel, adults, children and total. The
		/// Tag holds the reservation ID. Failures are rethrown wrapped.
		/// </summary>
		private void loadReservations() {
			int resID = -1;
			string bookedBy = "";
			int bookingID = 0;

			string sqlStr;
			System.Data.DataTable dt;
			ListViewItem lst;

			if (!SdlDB.Active) return;
			try {
				// The children count is the SQL sum of three columns and reaches the row as the
				// eighth field.
				sqlStr = "SELECT ReservationID,WebResNumber,DateArrival,DateDepart,ContactID,Other_AccountID,Adults,(Child1 + Child2 + Child3),AccomodationTotal FROM SdReservations " +
					"WHERE WebResNumber IS NOT NULL AND IntChecked="+SdlDB.SQLBoolean(false);
				dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr));
				OnlineListView.BeginUpdate();
				OnlineListView.Items.Clear();
				foreach (DataRow dtRow in dt.Rows) {
					resID = SdlDB.SQLGetId(dtRow[0]);
					lst = new ListViewItem(resID.ToString());
					lst.SubItems.Add(SdlDB.SQLGetString(dtRow[1]));
					lst.SubItems.Add(SdlDB.SQLGetDateTime(dtRow[2]).ToShortDateString());
					lst.SubItems.Add(SdlDB.SQLGetDateTime(dtRow[3]).ToShortDateString());
					lst.SubItems.Add(SdlDB.DBServer.GetContactNameSurname(SdlDB.SQLGetId(dtRow[4])));
					bookingID = SdlDB.SQLGetId(dtRow[5]);
					bookedBy = SdlDB.DBServer.GetAccountName(bookingID);
					lst.SubItems.Add(bookedBy);
					lst.SubItems.Add(" ");
					// When SQLGetId yields -1 for the adult or child field, the count is shown as
					// 0.
					lst.SubItems.Add((SdlDB.SQLGetId(dtRow[6]) == -1 ? "0" : Convert.ToInt16(dtRow[6]).ToString()));
					lst.SubItems.Add((SdlDB.SQLGetId(dtRow[7])==-1 ? "0" : Convert.ToInt16(dtRow[7]).ToString()));
					// The total is shown with two decimals, so 1234.5 shows as 1234.50 and zero as
					// 0.00.
					lst.SubItems.Add((SdlDB.SQLGetDecimal(dtRow[8]) == System.Decimal.Zero ? "0.00" : SdlDB.SQLGetDecimal(dtRow[8]).ToString("0.00")));
					lst.Tag = resID;
					OnlineListView.Items.Add(lst);
				}
				OnlineListView.EndUpdate();
			}catch (Exception ex) {
				throw new Exception("Could not load Reservations", ex);
			}
		}

		private void CloseButton_Click(object sender, System.EventArgs e) {
			Close();
		}

		private void OnlineListView_SelectedIndexChanged(object sender, System.EventArgs e) {
			OpenButton.Enabled = (OnlineListView.SelectedItems.Count>0);
			SaveButton.Enabled = (OnlineListView.CheckedItems.Count>0);
			MarkButton.Enabled = (OnlineListView.CheckedItems.Count<OnlineListView.Items.Count);
			UnMarkButton.Enabled = (OnlineListView.CheckedItems.Count>0);
		}

		private void OnlineListView_DoubleClick(object sender, System.EventArgs e) {
			openRes();
		}

		private void OpenButton_Click(object sender, System.EventArgs e) {
			openRes();
		}

		/// <summary>
		/// Reads the ID from FocusedItem, and MultiSelect is off. Only positive IDs reach the
		/// subscriber.
		/// </summary>
		private void openRes() {
			int resID = 0;

			if (callerClickFunc == null) return;
			if (OnlineListView.SelectedItems.Count > 0) {
				resID = (int)OnlineListView.FocusedItem.Tag;
				if (resID > 0) callerClickFunc(resID);
			}
		}

		/// <summary>
		/// Each Checked change raises ItemCheck, and that handler keeps the buttons in step.
		/// </summary>
		private void doMark(bool check) {
			if (OnlineListView.Items.Count>0) {
				for (int i = 0;i<OnlineListView.Items.Count;i++) {
					OnlineListView.Items[i].Checked = check;
				}
			}
		}

		private void MarkButton_Click(object sender, System.EventArgs e) {
			doMark(true);
		}

		private void UnMarkButton_Click(object sender, System.EventArgs e) {
			doMark(false);
		}

		/// <summary>
		/// Writes one SetWebChecked per ticked reservation but one activity entry for the whole
		/// batch. The list is reloaded even when nothing was ticked.
		/// </summary>
		private void SaveButton_Click(object sender, System.EventArgs e) {
			int resID = 0;

			if (OnlineListView.CheckedItems.Count>0) {
				for (int i=0;i<OnlineListView.CheckedItems.Count;i++) {
					resID = (int)(OnlineListView.CheckedItems[i]).Tag;
					if (resID > 0) SdlDB.DBServer.SetWebChecked(resID);
				}
				SdlDB.DBServer.AddActivity("User removed online reservation(s)", ActivityCategory.Reservations, -1, SdlCache.ActiveUserID);
			}
			loadReservations();
		}

		/// <summary>
		/// ItemCheck fires before the state changes, so CheckedItems still holds the old count and
		/// is corrected by one. For example, with 3 items and 2 checked, ticking the third gives 3,
		/// which disables Mark while Save and Unmark stay enabled.
		/// </summary>
		private void OnlineListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e) {
			int count = OnlineListView.CheckedItems.Count;

			if (e.CurrentValue == CheckState.Checked) count--; else count++;
			SaveButton.Enabled = (count>0);
			MarkButton.Enabled = (count<OnlineListView.Items.Count);
			UnMarkButton.Enabled = (count>0);
		}

		private void SuhOnlineReservations_Load(object sender, EventArgs e) {
		    if (SdlCache.ActiveUserMayExecute(607, this) == false) Close();
		}

		/// <summary>
		/// Signature that callerClickFunc subscribers implement, receiving the chosen reservation
		/// ID.
		/// </summary>
		public delegate void doubleClickFunc(int reservationID);

	}
}
