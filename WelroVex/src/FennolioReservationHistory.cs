/*
 * Shows a contact's reservations at the active venue, one list row per reservation. refreshList
 * builds one SQL query that joins reservations to the shared reservation-contacts table, sums each
 * reservation's product transactions for that contact, and fills the list in arrival order. Each
 * row's Tag holds the reservation ID. A double-click passes that ID to the static callerClickFunc,
 * so subscribers are shared by every instance of the control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using JalvaVel;

namespace WelroVex
{
	public class FennolioReservationHistory : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView HistoryListView;
		private System.Windows.Forms.ColumnHeader FolioColumnHeader;
		private System.Windows.Forms.ColumnHeader RoomColumnHeader;
		private System.Windows.Forms.ColumnHeader DinColumnHeader;
		private System.Windows.Forms.ColumnHeader DoutColumnHeader;
		private System.Windows.Forms.ColumnHeader AmountSpendColumnHeader;
		private System.Windows.Forms.ColumnHeader RemarksColumnHeader;
		private System.ComponentModel.Container components = null;

		public FennolioReservationHistory()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			if (! SdlDB.Active)
			{
				return;
			}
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
	
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.HistoryListView = new System.Windows.Forms.ListView();
            this.FolioColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RoomColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DinColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DoutColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.AmountSpendColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RemarksColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // HistoryListView
            // 
            this.HistoryListView.AllowColumnReorder = true;
            this.HistoryListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FolioColumnHeader,
            this.RoomColumnHeader,
            this.DinColumnHeader,
            this.DoutColumnHeader,
            this.AmountSpendColumnHeader,
            this.RemarksColumnHeader});
            this.HistoryListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryListView.FullRowSelect = true;
            this.HistoryListView.GridLines = true;
            this.HistoryListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.HistoryListView.Location = new System.Drawing.Point(0, 0);
            this.HistoryListView.MultiSelect = false;
            this.HistoryListView.Name = "HistoryListView";
            this.HistoryListView.Size = new System.Drawing.Size(735, 400);
            this.HistoryListView.TabIndex = 2;
            this.HistoryListView.UseCompatibleStateImageBehavior = false;
            this.HistoryListView.View = System.Windows.Forms.View.Details;
            this.HistoryListView.DoubleClick += new System.EventHandler(this.HistoryListView_DoubleClick);
            // 
            // FolioColumnHeader
            // 
            this.FolioColumnHeader.Text = "Folio No.";
            this.FolioColumnHeader.Width = 55;
            // 
            // RoomColumnHeader
            // 
            this.RoomColumnHeader.Text = "Product";
            this.RoomColumnHeader.Width = 100;
            // 
            // DinColumnHeader
            // 
            this.DinColumnHeader.Text = "Arrival Date";
            this.DinColumnHeader.Width = 100;
            // 
            // DoutColumnHeader
            // 
            this.DoutColumnHeader.Text = "Departure Date";
            this.DoutColumnHeader.Width = 100;
            // 
            // AmountSpendColumnHeader
            // 
            this.AmountSpendColumnHeader.Text = "Amount Spent";
            this.AmountSpendColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AmountSpendColumnHeader.Width = 80;
            // 
            // RemarksColumnHeader
            // 
            this.RemarksColumnHeader.Text = "Remarks";
            this.RemarksColumnHeader.Width = 258;
            // 
            // FennolioReservationHistory
            // 
            this.Controls.Add(this.HistoryListView);
            this.Name = "FennolioReservationHistory";
            this.Size = new System.Drawing.Size(735, 400);
            this.ResumeLayout(false);

		}
		#endregion

		/// <param name="pContactID">
		/// Contact ID of the individual for whom the Reservations
		/// are to be displayed 
		/// </param>
		public void refreshList(int pContactID)
		{

			var i = 0;
			var resId = -1;
			string prodName = "";
			string remark = "";
			string q;
			var isActive = false;
			var isNoShow = false;

			if (! SdlDB.Active)
			{
				return;
			}

			// A contact ID of zero or less only clears the list.
			if (pContactID <= 0)
			{
				HistoryListView.BeginUpdate();
				HistoryListView.Items.Clear();
				HistoryListView.EndUpdate();
				return;
			}

			// Result columns by index: 0 reservation ID, 1 product ID, 2 arrival, 3 departure, 4
			// summed amount, 5 remarks, 6 IsActive, 7 NoShow. The sum counts only this venue's
			// transactions for this contact that have a product and no cancelling transaction.
			q = "SELECT " +
				"SdReservations.ReservationID, " +                 //0
				"ProductID, " +
				"DateArrival, " +
				"DateDepart, " +
				"(SELECT SUM(Amount) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID " +
				"AND VenueID=" + SdlCache.ActiveVenueID + " " +
				"AND ProductID IS NOT NULL " +
				"AND Cancel_TransactionID IS NULL " +
				"AND ContactID = " + pContactID + "), " +
				"Remarks, " +
				"IsActive, " +
				"NoShow " +
			    "FROM SdReservations " +
			    "INNER JOIN " + SdlCache.GetSharedTableName("SxReservationContacts") + " RC ON RC.ReservationID=SdReservations.ReservationID " +
				"WHERE RC.ContactID = " + pContactID + " " +
				"AND VenueID=" + SdlCache.ActiveVenueID + " " +
				"ORDER BY DateArrival,DateDepart";
			try
			{
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(q));

				HistoryListView.BeginUpdate();
				HistoryListView.Items.Clear();

				foreach (DataRow r in dt.Rows)
				{
					resId = SdlDB.SQLGetId(r[0]);
					var itm = new ListViewItem(resId.ToString(), i);

					prodName = SdlCache.GetProductName(SdlDB.SQLGetId(r[1]));

					itm.SubItems.Add(prodName);
					itm.SubItems.Add(SdlDB.SQLGetDateTime(r[2]).ToShortDateString());
					itm.SubItems.Add(SdlDB.SQLGetDateTime(r[3]).ToShortDateString());
					// The amount is shown with two decimals, for example 12.5 as "12.50".
					itm.SubItems.Add(SdlDB.SQLGetDecimal(r[4]) == 0 ? "0.00" : SdlDB.SQLGetDecimal(r[4]).ToString("0.00"));

					remark = SdlDB.SQLGetString(r[5]);
					isActive = Convert.ToBoolean(r[6]);
					isNoShow = Convert.ToBoolean(r[7]);

					// Status words are put before the remark. An inactive reservation with remark
					// "Late" becomes "Cancelled - Late", or "Cancelled, No Show - Late" when it
					// was also a no-show. An empty remark leaves the status alone, such as "No
					// Show".
					if (! isActive)
					{
						if (isNoShow)
						{
							remark = remark == "" ? "Cancelled, No Show" : "Cancelled, No Show - " + remark;
						}
						else
						{
							remark = remark == "" ? "Cancelled" : "Cancelled - " + remark;
						}
					}
					else if (isNoShow)
					{
						remark = remark == "" ? "No Show" : "No Show - " + remark;
					}

					itm.SubItems.Add(remark);
					itm.Tag = resId;
					HistoryListView.Items.Add(itm);

					i++;
				}
				HistoryListView.EndUpdate();
			}
			catch (Exception e)
			{
				// Any failure in the query or while filling the list is rethrown with the original
				// exception inside it.
				throw new Exception("Could not get information", e);
			}
		}

		public delegate void doubleClickFunc(int reservationID);
		/// <summary>
		/// Static, so a handler added from any instance receives double-clicks from all instances.
		/// </summary>
		public static event doubleClickFunc callerClickFunc;

		private void HistoryListView_DoubleClick(object sender, System.EventArgs e)
		{
			if (callerClickFunc == null)
			{
				return;
			}

			if (HistoryListView.SelectedItems != null && HistoryListView.SelectedItems.Count > 0)
			{
				int resID = (int)HistoryListView.SelectedItems[0].Tag;
				// Only positive reservation IDs are passed on.
				if (resID > 0)
				{
					callerClickFunc(resID);
				}
			}
		}
	}
}
