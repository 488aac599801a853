/*
 * Lists upcoming reservations with the deposit due, the deposit received and the outstanding
 * balance, and shows totals in three labels below the list. getOutstandingDepositDetails does the
 * loading: it builds SQL from the radio-button state, refills the ListView and labels, and is
 * called again after a filter change, a payment, a double-click or a recalculation. Each row's Tag
 * holds the reservation ID, and the double-click and payment handlers read it back. The static
 * callerClickFunc event passes a double-clicked reservation to its subscriber, and the
 * recalculation button reruns the deposit calculation for the matching reservations before
 * reloading.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using SharedUtils;
using ZenviDex;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhAccountTrack : FormTemplate
	{
		public delegate void doubleClickFunc(int reservationID, string pFormName);
		/// <summary>
		/// Static, so a subscriber receives double-clicks from every open instance of this form; it
		/// is given the reservation ID and the form's Name.
		/// </summary>
		public static event SuhAccountTrack.doubleClickFunc callerClickFunc;
		private ListView DetailsListView;

		private Button CloseButton;

		private GroupBox groupBox1;

		private Button ReportsButton;

		private Button PaymentButton;

		private RadioButton CurrentRadioButton;

		private RadioButton AllRadioButton;

		private Label DepositLabel;

		private Label RecievedLabel;

		private Label OutstandingLabel;

		private Button RecalcButton;

		private GroupBox groupBox2;

		private RadioButton radioButtonResDeposits;

		private RadioButton radioButtonConfDeposits;

		private Container components;

		public SuhAccountTrack()
		{
			this.InitializeComponent();
			// Columns are created before any load so that the subitem order written in
			// getOutstandingDepositDetails lines up with these headers.
			this.addColumns();
			// When CurrentApp equals 128, checking the conference button raises
			// radioButtonConfDeposits_CheckedChanged, and that handler does the first load with
			// IsConference true; otherwise the list is loaded here directly for reservation
			// deposits.
			if ((int)SdlDB.CurrentApp == 128)
			{
				this.radioButtonConfDeposits.Checked = true;
				return;
			}
			this.getOutstandingDepositDetails();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SuhAccountTrack));
			this.DetailsListView = new ListView();
			this.CloseButton = new Button();
			this.groupBox1 = new GroupBox();
			this.AllRadioButton = new RadioButton();
			this.CurrentRadioButton = new RadioButton();
			this.ReportsButton = new Button();
			this.PaymentButton = new Button();
			this.DepositLabel = new Label();
			this.RecievedLabel = new Label();
			this.OutstandingLabel = new Label();
			this.RecalcButton = new Button();
			this.groupBox2 = new GroupBox();
			this.radioButtonResDeposits = new RadioButton();
			this.radioButtonConfDeposits = new RadioButton();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			base.SuspendLayout();
			this.DetailsListView.AllowColumnReorder = true;
			resources.ApplyResources(this.DetailsListView, "DetailsListView");
			this.DetailsListView.FullRowSelect = true;
			this.DetailsListView.GridLines = true;
			this.DetailsListView.MultiSelect = false;
			this.DetailsListView.Name = "DetailsListView";
			this.DetailsListView.UseCompatibleStateImageBehavior = false;
			this.DetailsListView.View = View.Details;
			this.DetailsListView.ColumnClick += new ColumnClickEventHandler(this.DetailsListView_ColumnClick);
			this.DetailsListView.SelectedIndexChanged += new System.EventHandler(this.DetailsListView_SelectedIndexChanged);
			this.DetailsListView.DoubleClick += new System.EventHandler(this.DetailsListView_Click);
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.DialogResult = DialogResult.Cancel;
			this.CloseButton.Name = "CloseButton";
			this.groupBox1.Controls.Add(this.AllRadioButton);
			this.groupBox1.Controls.Add(this.CurrentRadioButton);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			resources.ApplyResources(this.AllRadioButton, "AllRadioButton");
			this.AllRadioButton.Checked = true;
			this.AllRadioButton.Name = "AllRadioButton";
			this.AllRadioButton.TabStop = true;
			this.AllRadioButton.CheckedChanged += new System.EventHandler(this.AllRadioButton_CheckedChanged);
			resources.ApplyResources(this.CurrentRadioButton, "CurrentRadioButton");
			this.CurrentRadioButton.Name = "CurrentRadioButton";
			this.CurrentRadioButton.CheckedChanged += new System.EventHandler(this.AllRadioButton_CheckedChanged);
			resources.ApplyResources(this.ReportsButton, "ReportsButton");
			this.ReportsButton.Name = "ReportsButton";
			this.ReportsButton.Click += new System.EventHandler(this.ReportsButton_Click);
			resources.ApplyResources(this.PaymentButton, "PaymentButton");
			this.PaymentButton.Name = "PaymentButton";
			this.PaymentButton.Click += new System.EventHandler(this.PaymentButton_Click);
			resources.ApplyResources(this.DepositLabel, "DepositLabel");
			this.DepositLabel.Name = "DepositLabel";
			resources.ApplyResources(this.RecievedLabel, "RecievedLabel");
			this.RecievedLabel.Name = "RecievedLabel";
			resources.ApplyResources(this.OutstandingLabel, "OutstandingLabel");
			this.OutstandingLabel.Name = "OutstandingLabel";
			resources.ApplyResources(this.RecalcButton, "RecalcButton");
			this.RecalcButton.Name = "RecalcButton";
			this.RecalcButton.Click += new System.EventHandler(this.RecalcButton_Click);
			this.groupBox2.Controls.Add(this.radioButtonResDeposits);
			this.groupBox2.Controls.Add(this.radioButtonConfDeposits);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			resources.ApplyResources(this.radioButtonResDeposits, "radioButtonResDeposits");
			this.radioButtonResDeposits.Checked = true;
			this.radioButtonResDeposits.Name = "radioButtonResDeposits";
			this.radioButtonResDeposits.TabStop = true;
			this.radioButtonResDeposits.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.radioButtonConfDeposits, "radioButtonConfDeposits");
			this.radioButtonConfDeposits.Name = "radioButtonConfDeposits";
			this.radioButtonConfDeposits.UseVisualStyleBackColor = true;
			this.radioButtonConfDeposits.CheckedChanged += new System.EventHandler(this.radioButtonConfDeposits_CheckedChanged);
			resources.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.RecalcButton);
			base.Controls.Add(this.OutstandingLabel);
			base.Controls.Add(this.RecievedLabel);
			base.Controls.Add(this.DepositLabel);
			base.Controls.Add(this.PaymentButton);
			base.Controls.Add(this.ReportsButton);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.CloseButton);
			base.Controls.Add(this.DetailsListView);
			base.MinimizeBox = false;
			base.Name = "SuhAccountTrack";
			this.Load += new System.EventHandler(this.SuhAccountTrack_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Rebuilds the list and totals from one query. A reservation qualifies when it is active,
		/// arrives today or later, has status 0, is not a conference room and matches the
		/// conference/reservation radio choice. Group rows pass only when the row is its own group
		/// master with ChargeMaster set, is ungrouped, or is grouped with ChargeMaster unset.
		/// </summary>
		private void getOutstandingDepositDetails()
		{
			int reservationID;
			string paymentResp;
			string guestName;
			string groupName;
			DateTime arrival;
			DateTime departure;
			DateTime dueDate;
			decimal received;
			decimal depositDue;
			decimal outstanding;
			decimal totalDeposits = 0m;
			decimal totalReceived = 0m;
			decimal totalOutstanding = 0m;
			ListViewItem listViewItem;
			Cursor savedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// Result columns by position: 0 reservation ID, 1 agent account name, 2 contact
				// first and last name, 3 group name, 4 arrival, 5 departure, 6 creation date, 7
				// sum of non-cancelled deposit payments, 8 deposit amount, 9 deposit date.
				string sql = string.Concat("SELECT  SdReservations.ReservationID,(SELECT ", SdlCache.GetSharedTableName("SdAccounts"), ".Name FROM  ", SdlCache.GetSharedTableName("SdAccounts"), " WHERE  ", SdlCache.GetSharedTableName("SdAccounts"), ".AccountID = SdReservations.Agent_AccountID),(SELECT (", SdlCache.GetSharedTableName("SdContacts"), ".Firstname + ' ' + ", SdlCache.GetSharedTableName("SdContacts"), ".Lastname) FROM ", SdlCache.GetSharedTableName("SdContacts"), " WHERE ", SdlCache.GetSharedTableName("SdContacts"), ".ContactID = SdReservations.ContactID),SdReservations.GroupName,SdReservations.DateArrival,SdReservations.DateDepart,SdReservations.DateCreated,(SELECT SUM(SdTransactions.Amount) FROM SdTransactions ", " WHERE ", SdlCache.GetIsDepositString("SdTransactions"), " AND PaymentTypeID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID),SdReservations.DepositAmount,SdReservations.DepositDate FROM SdReservations ", " WHERE SdReservations.IsActive=", SdlDB.SQLBoolean(true), " AND SdReservations.DateArrival>=@DateArrival AND SdReservations.ReservationStatusID=", 0.ToString(), " AND SdReservations.IsConfRoom=", SdlDB.SQLBoolean(false), " AND ((SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.Group_ReservationID=SdReservations.ReservationID AND ChargeMaster=", SdlDB.SQLBoolean(true), ") OR (SdReservations.Group_ReservationID IS NULL) OR  (SdReservations.Group_ReservationID IS NOT NULL AND ChargeMaster=", SdlDB.SQLBoolean(false), ")) AND SdReservations.IsConference=", SdlDB.SQLBoolean(this.radioButtonConfDeposits.Checked));
				// The Current option keeps only reservations whose deposit date is before today.
				if (this.CurrentRadioButton.Checked)
				{
					sql = string.Concat(sql, " AND SdReservations.DepositDate<@DepositDate");
				}
				sql = string.Concat(sql, " ORDER BY SdReservations.DateArrival");
				System.Collections.Generic.List<DBParam> dBParams = new System.Collections.Generic.List<DBParam>()
				{
					new DBParam()
					{
						Name = "@DateArrival",
						DBType = DbType.DateTime,
						Value = DateTime.Today.Date
					}
				};
				// @DepositDate is added under the same condition as its SQL clause, so the
				// parameter list matches the placeholders in the text.
				if (this.CurrentRadioButton.Checked)
				{
					dBParams.Add(new DBParam()
					{
						Name = "@DepositDate",
						DBType = DbType.DateTime,
						Value = DateTime.Today.Date
					});
				}
				DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, dBParams));
				this.DetailsListView.BeginUpdate();
				this.DetailsListView.Items.Clear();
				foreach (DataRow row in table.Rows)
				{
					reservationID = SdlDB.SQLGetId(row[0]);
					// An empty agent name shows as "Guest", and an empty contact name shows as
					// "Unknown".
					if (SdlDB.SQLGetString(row[1]) == "")
					{
						paymentResp = "Guest";
					}
					else
					{
						paymentResp = SdlDB.SQLGetString(row[1]).Trim();
					}
					if (SdlDB.SQLGetString(row[2]) == "")
					{
						guestName = "Unknown";
					}
					else
					{
						guestName = SdlDB.SQLGetString(row[2]).Trim();
					}
					groupName = SdlDB.SQLGetString(row[3]).Trim();
					arrival = SdlDB.SQLGetDateTime(row[4]);
					departure = SdlDB.SQLGetDateTime(row[5]);
					SdlDB.SQLGetDateTime(row[6]);
					received = SdlDB.SQLGetDecimal(row[7]);
					depositDue = SdlDB.SQLGetDecimal(row[8]);
					dueDate = SdlDB.SQLGetDateTime(row[9]);
					// Outstanding is the due amount plus the received sum, e.g. 500.00 due with a
					// received sum of -200.00 shows 300.00; the sign of received comes from the
					// stored transaction amounts.
					outstanding = depositDue + received;
					listViewItem = new ListViewItem(reservationID.ToString());
					listViewItem.SubItems.Add(paymentResp);
					listViewItem.SubItems.Add(guestName);
					listViewItem.SubItems.Add(groupName);
					// A deposit date later than arrival is shown as the arrival date and the row
					// turns red, e.g. a due date three days after arrival displays the arrival
					// date instead.
					if (dueDate > arrival)
					{
						dueDate = arrival;
						listViewItem.ForeColor = Color.Red;
					}
					listViewItem.SubItems.Add(arrival.ToShortDateString());
					listViewItem.SubItems.Add(dueDate.ToShortDateString());
					listViewItem.SubItems.Add(depositDue.ToString("0.00"));
					listViewItem.SubItems.Add(received.ToString("0.00"));
					listViewItem.SubItems.Add(outstanding.ToString("0.00"));
					listViewItem.SubItems.Add(departure.ToShortDateString());
					// The ID is stored in Tag as a boxed int, and DetailsListView_Click and
					// PaymentButton_Click unbox it with (int).
					listViewItem.Tag = reservationID;
					// Rows whose due date has passed also turn red, so red marks both overdue
					// deposits and deposits that were due after arrival.
					if (dueDate < DateTime.Now)
					{
						listViewItem.ForeColor = Color.Red;
					}
					this.DetailsListView.Items.Add(listViewItem);
					// Totals add up every listed row, so they follow the All/Current and
					// conference filters.
					totalDeposits = totalDeposits + depositDue;
					totalReceived = totalReceived + received;
					totalOutstanding = totalOutstanding + outstanding;
				}
				this.DepositLabel.Text = string.Concat("Total Deposits : ", totalDeposits.ToString("0.00"));
				this.RecievedLabel.Text = string.Concat("Total Received : ", totalReceived.ToString("0.00"));
				this.OutstandingLabel.Text = string.Concat("Total Outstanding : ", totalOutstanding.ToString("0.00"));
				this.DetailsListView.EndUpdate();
			}
			catch (Exception exception)
			{
				throw new Exception(exception.Message, exception);
			}
			Cursor.Current = savedCursor;
		}

		/// <summary>
		/// Wired to DoubleClick. It acts only when a row is selected, its Tag ID is positive and
		/// the event has a subscriber, then reloads so changes made by the subscriber appear.
		/// </summary>
		private void DetailsListView_Click(object sender, EventArgs e)
		{
			if (this.DetailsListView.SelectedItems.Count > 0 && (int)this.DetailsListView.FocusedItem.Tag > 0 && SuhAccountTrack.callerClickFunc != null)
			{
				SuhAccountTrack.callerClickFunc((int)this.DetailsListView.FocusedItem.Tag, base.Name);
				this.getOutstandingDepositDetails();
			}
		}

		public void RefreshListView()
		{
			this.getOutstandingDepositDetails();
		}

		/// <summary>
		/// ListView.Clear removes columns as well as items, which is why addColumns calls it before
		/// adding headers.
		/// </summary>
		private void clearColumns()
		{
			this.DetailsListView.Clear();
		}

		/// <summary>
		/// The column order here must match the subitem order in getOutstandingDepositDetails and
		/// the index sets in DetailsListView_ColumnClick.
		/// </summary>
		private void addColumns()
		{
			this.clearColumns();
			this.DetailsListView.Columns.Add("Folio", 50, HorizontalAlignment.Left);
			this.DetailsListView.Columns.Add("Payment Resp.", 110, HorizontalAlignment.Left);
			this.DetailsListView.Columns.Add("Guest", 130, HorizontalAlignment.Left);
			this.DetailsListView.Columns.Add("Group Name", 70, HorizontalAlignment.Left);
			this.DetailsListView.Columns.Add("Arrival", 70, HorizontalAlignment.Left);
			this.DetailsListView.Columns.Add("Due Date", 70, HorizontalAlignment.Left);
			this.DetailsListView.Columns.Add("Deposit Due", 80, HorizontalAlignment.Right);
			this.DetailsListView.Columns.Add("Received", 80, HorizontalAlignment.Right);
			this.DetailsListView.Columns.Add("Outstanding", 80, HorizontalAlignment.Right);
			this.DetailsListView.Columns.Add("Departure", 70, HorizontalAlignment.Left);
		}

		/// <summary>
		/// Chooses the comparison type by column index: the ID and the three amounts compare as
		/// numbers, arrival, due date and departure as dates, and the rest as text. The shared
		/// sorter class then does the sorting.
		/// </summary>
		private void DetailsListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			SharedUtils.FennolioListViewSorterClass.dataType sortType = SharedUtils.FennolioListViewSorterClass.dataType.String;
			if (e.Column == 0 || e.Column == 6 || e.Column == 7 || e.Column == 8)
			{
				sortType = SharedUtils.FennolioListViewSorterClass.dataType.Numeric;
			}
			if (e.Column == 4 || e.Column == 5 || e.Column == 9)
			{
				sortType = SharedUtils.FennolioListViewSorterClass.dataType.DateTime;
			}
			SharedUtils.FennolioListViewSorterClass.SortListView(sender, e.Column, sortType);
		}

		private void ReportsButton_Click(object sender, EventArgs e)
		{
			SuhReportForm suhReportForm = new SuhReportForm(ReportFilter.Reports_APPS_AccountTrack);
			suhReportForm.ShowDialog(this);
		}

		/// <summary>
		/// Opens the payment dialog for the focused reservation with its agent ID and deposit
		/// amount. After the dialog closes, it loads the reservation's group transactions, reruns
		/// the deposit calculation, saves it and refreshes the list.
		/// </summary>
		private void PaymentButton_Click(object sender, EventArgs e)
		{
			if (this.DetailsListView.SelectedItems.Count > 0)
			{
				int reservationID = (int)this.DetailsListView.FocusedItem.Tag;
				if (reservationID > 0)
				{
					SdhReservation sdhReservation = SdlDB.DBServer.LoadReservation1(reservationID);
					SuhPay suhPay = new SuhPay(sdhReservation, sdhReservation.AgentID, sdhReservation.DepositAmount);
					suhPay.ShowDialog(this);
					// The ANY transaction object is what GetReservationGroupTransactions is given
					// to fetch the reservation's transactions.
					SdhTransaction sdhTransaction = SdlDB.DBServer.LoadTransaction(TransactionTypes.ANY);
					List<SdhTransaction> list = SdlDB.DBServer.GetReservationGroupTransactions(sdhTransaction, sdhReservation.ReservationID, false);
					SuhDepositReCalc suhDepositReCalc = new SuhDepositReCalc(sdhReservation, list);
					sdhReservation = suhDepositReCalc.Res;
					suhDepositReCalc.SaveDepositValues();
					this.getOutstandingDepositDetails();
				}
			}
		}

		/// <summary>
		/// Closes the form during load if the active user may not execute permission 604.
		/// </summary>
		private void SuhAccountTrack_Load(object sender, EventArgs e)
		{
			if (!SdlCache.ActiveUserMayExecute(604, this))
			{
				base.Close();
			}
		}

		/// <summary>
		/// Shared by the All and Current buttons; a switch raises CheckedChanged on both of them,
		/// so the list reloads once for each.
		/// </summary>
		private void AllRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			this.getOutstandingDepositDetails();
		}

		/// <summary>
		/// After a Yes answer, recalculates and saves deposits for each active reservation that
		/// arrives today or later, has status 0, and is ungrouped or its group's master. This query
		/// does not filter on conference flags or ChargeMaster the way the list query does.
		/// </summary>
		private void RecalcButton_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(this, string.Concat(SdlResources.getValue("strRecalcDep"), "\n\n", SdlResources.getValue("strContinue")), SdlResources.getValue("strHRecalcDep"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			{
				return;
			}
			Cursor savedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// count is the 1-based position shown in the wait dialog, e.g. "3 of 40" for the third
			// of 40 rows.
			int count = 1;
			try
			{
				FennolioWaitDiag fennolioWaitDiag = new FennolioWaitDiag("Recalculating Reservation Deposits", "");
				string sql = string.Concat("SELECT ReservationID FROM SdReservations ", " WHERE SdReservations.IsActive=", SdlDB.SQLBoolean(true), " AND SdReservations.DateArrival>=@DateArrival AND SdReservations.ReservationStatusID=", 0.ToString(), " AND (Group_reservationID IS NULL OR SdReservations.ReservationID = Group_reservationID)");
				this.RecalcButton.Enabled = false;
				List<DBParam> dBParams = new List<DBParam>()
				{
					new DBParam()
					{
						Name = "@DateArrival",
						DBType = DbType.DateTime,
						Value = DateTime.Today.Date
					}
				};
				DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, dBParams));
				SdhTransaction sdhTransaction = SdlDB.DBServer.LoadTransaction(TransactionTypes.ANY);
				foreach (DataRow row in table.Rows)
				{
					int reservationID = SdlDB.SQLGetId(row[0]);
					object[] labelParts = new object[] { "Recalculating Reservation Deposit\n", count, " of ", table.Rows.Count };
					fennolioWaitDiag.changeLabel(string.Concat(labelParts));
					count++;
					SdhReservation sdhReservation = SdlDB.DBServer.LoadReservation1(reservationID);
					// A custom deposit is switched off and its percentage replaced by the value
					// from SdlCache.GetDepositPerc, so the recalculation uses the cached
					// percentage.
					if (sdhReservation.CustomDeposit)
					{
						sdhReservation.CustomDeposit = false;
						sdhReservation.DepositPercentage = SdlCache.GetDepositPerc(sdhReservation);
					}
					List<SdhTransaction> list = SdlDB.DBServer.GetReservationGroupTransactions(sdhTransaction, sdhReservation.ReservationID, false);
					SuhDepositReCalc suhDepositReCalc = new SuhDepositReCalc(sdhReservation, list);
					suhDepositReCalc.SaveDepositValues();
				}
				// The wait dialog closes and the button is re-enabled after the loop, and then the
				// list reloads to show the saved values.
				fennolioWaitDiag.kill();
				this.RecalcButton.Enabled = true;
				this.getOutstandingDepositDetails();
			}
			catch (Exception exception)
			{
				throw new Exception(exception.Message, exception);
			}
			Cursor.Current = savedCursor;
		}

		/// <summary>
		/// Payment acts on the focused row, so the button is enabled only while a row is selected.
		/// </summary>
		private void DetailsListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.DetailsListView.SelectedItems.Count <= 0)
			{
				this.PaymentButton.Enabled = false;
				return;
			}
			this.PaymentButton.Enabled = true;
		}

		/// <summary>
		/// Only the conference button has this handler. Both deposit buttons sit in one group box,
		/// so a switch in either direction changes this button's state and triggers one reload.
		/// </summary>
		private void radioButtonConfDeposits_CheckedChanged(object sender, EventArgs e)
		{
			this.getOutstandingDepositDetails();
		}
	}
}
