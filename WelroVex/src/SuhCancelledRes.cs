/*
 * A Windows Forms dialog that lists cancelled reservations or cancelled conferences from the
 * database and lets the user restore or open one. The constructor flag decides which of two list
 * views is shown and which loader fills it, and that flag is kept in mIsConf so the date checkbox
 * reloads the same list. Both loaders build SQL that compares the departure date with the current
 * time through a parameter and store each row's id in the item's Tag. Selection handlers enable
 * the buttons, and Restore and Open read the focused item's Tag. Opening a reservation goes
 * through the static callerClickFunc event, so nothing happens unless something has subscribed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using System.Data;
using System.Collections.Generic;
using static BelraBex.Enums;
using SharedUtils;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using static BelraBex.Structs;
using Enums = BelraBex.Enums;

namespace WelroVex
{
	public class SuhCancelledRes : FormTemplate
	{
		/// <summary>
		/// Set only by the bool constructor; the parameterless constructor leaves it false, so the
		/// date checkbox then reloads the reservation list.
		/// </summary>
		private bool mIsConf;

		private ListView ResListView;
		private Button CloseButton;
		private Button RestoreButton;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader7;
		private ListView ConfListView;
		private ColumnHeader columnHeader8;
		private ColumnHeader columnHeader9;
		private ColumnHeader columnHeader10;
		private ColumnHeader columnHeader11;
		private ColumnHeader columnHeader12;
		private Button OpenButton;
		private  CheckBox DateCheckBox;
		private ColumnHeader columnHeader13;
		private  ColumnHeader columnHeader14;
		private   ColumnHeader columnHeader15;
		private  ColumnHeader columnHeader16;
		private ColumnHeader columnHeader17;
		private ColumnHeader columnHeader18;
		

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;

		/// <summary>
		/// Static, so one subscriber list is shared by every instance of this form; openRes passes
		/// it the selected reservation id and does nothing while it has no subscribers.
		/// </summary>
		public static event doubleClickFunc callerClickFunc;
		public delegate void doubleClickFunc(int reservationID);

		public SuhCancelledRes()
		{
			InitializeComponent();
			ResListView.Visible = true;
			ConfListView.Visible = false;
			this.Text = "Cancelled Reservations";
			loadRes();
		}

		/// <summary>
		/// In conference mode the Open button is hidden, and the checkbox and Restore button are
		/// moved left into the space it leaves.
		/// </summary>
		public SuhCancelledRes(bool isConf)
		{
			InitializeComponent();
			this.ClientSize = new Size(700,400);
			if(!isConf)
			{
				ResListView.Visible = true;
				ConfListView.Visible = false;
				this.Text = "Cancelled Reservations";
				loadRes();
			}
			else
			{
				ResListView.Visible = false;
				ConfListView.Visible = true;
				this.Text = "Cancelled Conferences";
				loadConf();
				OpenButton.Visible = false;
				DateCheckBox.Left = OpenButton.Left;
				RestoreButton.Left = this.DateCheckBox.Right;
			}
			mIsConf = isConf;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCancelledRes));
			this.ResListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader18 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
			this.CloseButton = new System.Windows.Forms.Button();
			this.RestoreButton = new System.Windows.Forms.Button();
			this.ConfListView = new System.Windows.Forms.ListView();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader17 = new System.Windows.Forms.ColumnHeader();
			this.OpenButton = new System.Windows.Forms.Button();
			this.DateCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// ResListView
			// 
			this.ResListView.AllowColumnReorder = true;
			resources.ApplyResources(this.ResListView, "ResListView");
			this.ResListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader1,
																						   this.columnHeader18,
																						   this.columnHeader2,
																						   this.columnHeader7,
																						   this.columnHeader3,
																						   this.columnHeader4,
																						   this.columnHeader5,
																						   this.columnHeader6,
																						   this.columnHeader13,
																						   this.columnHeader14});
			this.ResListView.FullRowSelect = true;
			this.ResListView.GridLines = true;
			this.ResListView.HideSelection = false;
			this.ResListView.MultiSelect = false;
			this.ResListView.Name = "ResListView";
			this.ResListView.UseCompatibleStateImageBehavior = false;
			this.ResListView.View = System.Windows.Forms.View.Details;
			this.ResListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ResListView_ColumnClick);
			this.ResListView.SelectedIndexChanged += new System.EventHandler(this.ResListView_SelectedIndexChanged);
			this.ResListView.DoubleClick += new System.EventHandler(this.ResListView_DoubleClick);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader18
			// 
			resources.ApplyResources(this.columnHeader18, "columnHeader18");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// columnHeader7
			// 
			resources.ApplyResources(this.columnHeader7, "columnHeader7");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// columnHeader4
			// 
			resources.ApplyResources(this.columnHeader4, "columnHeader4");
			// 
			// columnHeader5
			// 
			resources.ApplyResources(this.columnHeader5, "columnHeader5");
			// 
			// columnHeader6
			// 
			resources.ApplyResources(this.columnHeader6, "columnHeader6");
			// 
			// columnHeader13
			// 
			resources.ApplyResources(this.columnHeader13, "columnHeader13");
			// 
			// columnHeader14
			// 
			resources.ApplyResources(this.columnHeader14, "columnHeader14");
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// RestoreButton
			// 
			resources.ApplyResources(this.RestoreButton, "RestoreButton");
			this.RestoreButton.Name = "RestoreButton";
			this.RestoreButton.Click += new System.EventHandler(this.RestoreButton_Click);
			// 
			// ConfListView
			// 
			this.ConfListView.AllowColumnReorder = true;
			resources.ApplyResources(this.ConfListView, "ConfListView");
			this.ConfListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeader8,
																							this.columnHeader9,
																							this.columnHeader10,
																							this.columnHeader11,
																							this.columnHeader12,
																							this.columnHeader15,
																							this.columnHeader16,
																							this.columnHeader17});
			this.ConfListView.FullRowSelect = true;
			this.ConfListView.GridLines = true;
			this.ConfListView.HideSelection = false;
			this.ConfListView.MultiSelect = false;
			this.ConfListView.Name = "ConfListView";
			this.ConfListView.UseCompatibleStateImageBehavior = false;
			this.ConfListView.View = System.Windows.Forms.View.Details;
			this.ConfListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ConfListView_ColumnClick);
			this.ConfListView.SelectedIndexChanged += new System.EventHandler(this.ConfListView_SelectedIndexChanged);
			// 
			// columnHeader8
			// 
			resources.ApplyResources(this.columnHeader8, "columnHeader8");
			// 
			// columnHeader9
			// 
			resources.ApplyResources(this.columnHeader9, "columnHeader9");
			// 
			// columnHeader10
			// 
			resources.ApplyResources(this.columnHeader10, "columnHeader10");
			// 
			// columnHeader11
			// 
			resources.ApplyResources(this.columnHeader11, "columnHeader11");
			// 
			// columnHeader12
			// 
			resources.ApplyResources(this.columnHeader12, "columnHeader12");
			// 
			// columnHeader15
			// 
			resources.ApplyResources(this.columnHeader15, "columnHeader15");
			// 
			// columnHeader16
			// 
			resources.ApplyResources(this.columnHeader16, "columnHeader16");
			// 
			// columnHeader17
			// 
			resources.ApplyResources(this.columnHeader17, "columnHeader17");
			// 
			// OpenButton
			// 
			resources.ApplyResources(this.OpenButton, "OpenButton");
			this.OpenButton.Name = "OpenButton";
			this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
			// 
			// DateCheckBox
			// 
			resources.ApplyResources(this.DateCheckBox, "DateCheckBox");
			this.DateCheckBox.Checked = true;
			this.DateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.DateCheckBox.Name = "DateCheckBox";
			this.DateCheckBox.CheckedChanged += new System.EventHandler(this.DateCheckBox_CheckedChanged);
			// 
			// SuhCancelledRes
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DateCheckBox);
			this.Controls.Add(this.OpenButton);
			this.Controls.Add(this.RestoreButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.ResListView);
			this.Controls.Add(this.ConfListView);
			this.Name = "SuhCancelledRes";
			this.Load += new System.EventHandler(this.SuhCancelledRes_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills ResListView with inactive reservations, leaving out conference sub-reservations,
		/// ones cancelled by the wizard and ones still incomplete. The row indices used below
		/// follow the SELECT column order, so adding or reordering columns means updating every
		/// row[n].
		/// </summary>
		private void loadRes()
		{
			string sql;
			int rowCtr = 0;

			try
			{
				sql = "SELECT ReservationID,Restored_ReservationID,Firstname,Lastname,GroupName,Adults,Child1,Child2,Child3,DateArrival,"
					+ "DateDepart,CancelDate,CancelReason,Cancel_UserID FROM SdReservations "
					+ "INNER JOIN " + SdlCache.GetSharedTableName("SdContacts")
					+ " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts")
					+ ".ContactID WHERE SdReservations.IsActive="
					+ SdlDB.SQLBoolean(false)
					+ " AND Conf_ReservationID IS NULL AND "
					+ "SdReservations.CancelReason NOT LIKE '%Wizard was cancelled%' AND "
					+ "SdReservations.ReservationStatusID <> "
					+ (int)Enums.ReservationStatus.ResInComplete;

				// Checked shows cancellations whose departure is at or after the current date and
				// time; unchecked shows those that departed before it. The parameter includes the
				// time of day, not just the date.
				if(this.DateCheckBox.Checked)
				{
					sql += " AND DateDepart>=@DateDepart";
				}
				else
				{
					sql += " AND DateDepart<@DateDepart";
				}

				// create params list with new entries added
				List<DBParam> plist = new List<DBParam>();
				DBParam param = new DBParam();
				param.Name = "@DateDepart";
				param.DBType = DbType.DateTime;
				param.Value = DateTime.Now;
				plist.Add(param);
				DataTable dtable = SdlDB.GetDataSetTable(
					SdlDB.DBServer.GetDataSet2(sql,plist));
				ResListView.BeginUpdate();
				ResListView.Items.Clear();
				foreach (DataRow row in dtable.Rows)
				{
					int i = SdlDB.SQLGetId(row[0]);
					ListViewItem lvItem = new ListViewItem(i.ToString());
					// Restored id column: shown only when positive, otherwise blank. Whether it is
					// blank decides the row colour here and whether Restore is enabled on
					// selection.
					lvItem.SubItems.Add(SdlDB.SQLGetId(row[1]) > 0 ? SdlDB.SQLGetId(row[1]).ToString() : "");
					lvItem.SubItems.Add(SdlDB.SQLGetString(row[2])+" "+SdlDB.SQLGetString(row[3]));
					lvItem.SubItems.Add(SdlDB.SQLGetString(row[4]));
					// Guest count is adults plus the three child columns, e.g. 2, 1, 0, 0 gives
					// "3".
					lvItem.SubItems.Add((Convert.ToInt16(row[5]) + Convert.ToInt16(row[6])
						+ Convert.ToInt16(row[7]) + Convert.ToInt16(row[8])).ToString());
					lvItem.SubItems.Add((SdlDB.SQLGetDateTime(row[9])).ToShortDateString());
					lvItem.SubItems.Add((SdlDB.SQLGetDateTime(row[10])).ToShortDateString());
					// A cancel date that reads back as SqlDateTime.MinValue is treated as missing
					// and today's date is shown instead.
					lvItem.SubItems.Add((
						SdlDB.SQLGetDateTime(row[11]) != SqlDateTime.MinValue ?
						SdlDB.SQLGetDateTime(row[11]) : DateTime.Now).ToShortDateString());
					lvItem.SubItems.Add(SdlDB.SQLGetString(row[12]));
					lvItem.SubItems.Add(SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(row[13])));
					// The id is stored as a boxed int; RestoreButton_Click and openRes cast it
					// straight back with (int).
					lvItem.Tag = SdlDB.SQLGetId(row[0]);
					// Rows that already have a restored id are shaded so they stand apart from
					// ones that can still be restored.
					if (lvItem.SubItems[1].Text.Trim() != "")
						lvItem.BackColor = Color.LightSteelBlue;
					ResListView.Items.Add(lvItem);
					rowCtr++;
				}
				ResListView.EndUpdate();
			}
			catch (Exception e)
			{
				throw new Exception("Could not load cancelled reservations", e);
			}
		}

		/// <summary>
		/// Fills ConfListView with inactive conference reservations, using the same departure-date
		/// filter as loadRes. Account and contact names are fetched with a separate DBServer call
		/// for each row.
		/// </summary>
		private void loadConf()
		{
			string sql;
			int rowCtr = 0;

			try
			{
				sql = "SELECT Conf_ReservationID,GroupName,DateArrival,Other_AccountID,Account_ContactID,"
					+ "CancelDate,CancelReason,Cancel_UserID FROM SdReservations "
					+ "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(false)
					+ " AND IsConference=" + SdlDB.SQLBoolean(true);
					
				if(this.DateCheckBox.Checked)
				{
					sql += " AND DateDepart>=@DateDepart";
				}
				else
				{
					sql += " AND DateDepart<@DateDepart";
				}

				// create params list with new entries added
				List<DBParam> plist = new List<DBParam>();
				DBParam param = new DBParam();
				param.Name = "@DateDepart";
				param.DBType = DbType.DateTime;
				param.Value = DateTime.Now;
				plist.Add(param);
				DataTable dtable = SdlDB.GetDataSetTable(
					SdlDB.DBServer.GetDataSet2(sql,plist));
				ConfListView.BeginUpdate();
				ConfListView.Items.Clear();
				foreach (DataRow row in dtable.Rows)
				{
					ListViewItem lvItem = new ListViewItem(
						SdlDB.SQLGetId(row[0]).ToString(), rowCtr);
					lvItem.SubItems.Add(SdlDB.SQLGetString(row[1]));
					lvItem.SubItems.Add(SdlDB.SQLGetDateTime(row[2]).ToString("dd MMMM yy"));
					lvItem.SubItems.Add(SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(row[3])));
					lvItem.SubItems.Add(SdlDB.DBServer.GetContactTitleSurname(SdlDB.SQLGetId(row[4])));
					lvItem.SubItems.Add(
						SdlDB.SQLGetDateTime(row[5]) != SqlDateTime.MinValue ?
						SdlDB.SQLGetDateTime(row[5]).ToShortDateString() : DateTime.Now.ToShortDateString());
					lvItem.SubItems.Add(SdlDB.SQLGetString(row[6]));
					lvItem.SubItems.Add(SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(row[7])));
					lvItem.Tag = SdlDB.SQLGetId(row[0]);
					ConfListView.Items.Add(lvItem);
					rowCtr++;
				}
				ConfListView.EndUpdate();
			}
			catch (Exception e)
			{
				throw new Exception("Could not load cancelled conferences", e);
			}
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Columns 0 and 1 (ids) sort as numbers, 5 to 7 (arrival, departure, cancel date) as
		/// dates; the rest are passed as the enum's zero value.
		/// </summary>
		private void ResListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			SharedUtils.FennolioListViewSorterClass.dataType type = 0;
			if(e.Column == 0 || e.Column == 1)
				type = SharedUtils.FennolioListViewSorterClass.dataType.dtNumeric;
			if(e.Column == 5 || e.Column == 6 || e.Column == 7)
				type = SharedUtils.FennolioListViewSorterClass.dataType.dtDateTime;
			FennolioListViewSorterClass.SortListView((ListView) sender, e.Column, type);
		}

		/// <summary>
		/// The reservation list is checked first, so a selection there takes precedence over any in
		/// the conference list. Both branches act on FocusedItem.
		/// </summary>
		private void RestoreButton_Click(object sender, System.EventArgs e)
		{
			if (ResListView.SelectedItems.Count > 0)
			{
				if(ResListView.FocusedItem.Tag != null)
				{
					// A reservation with a pending refund is refused with an error and nothing is
					// reloaded or logged.
					if(SdlDB.DBServer.CheckRefund((int)(ResListView.FocusedItem.Tag)))
					{
						MessageBox.Show(this, SdlResources.getValue("strProcessRefund"),
							SdlResources.getValue("strRestore"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					int resID = (int)ResListView.FocusedItem.Tag;
					SuhRestoreReservation res = new SuhRestoreReservation((int)(ResListView.FocusedItem.Tag));
					res.ShowDialog(this);
					// The list is reloaded and the activity logged after the dialog closes,
					// whatever the user did in it.
					loadRes();
					SdlDB.DBServer.AddActivity("User re-instated reservation",
						ActivityCategory.Reservation, (int)resID, SdlCache.ActiveUserID);
				}
			}
			else if (ConfListView.SelectedItems.Count > 0)
			{
				if(ConfListView.FocusedItem.Tag != null)
				{
					SdlDB.DBServer.LoadReservation1(-1);
					// A non-null result holds product ids that could not be restored; each is
					// listed by name and description in one error message.
					List<int> resList = SdlDB.DBServer.RestoreConference(
						(int)(ConfListView.FocusedItem.Tag),
						SdlCache.ActiveUserID);
					if (resList != null)
					{ // display products that could not be restored
						string problemProductStr = "The following products in this conference could not be restored:\r\n";
						foreach(int resp in resList)
						{
							problemProductStr += SdlCache.GetProductName(resp)
								+ " - " + SdlCache.GetProductDescription(resp) + "\r\n";
						}
						MessageBox.Show(this,problemProductStr, "Restore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					loadConf();
					// Logged with -1 as the record id, not the conference id.
					SdlDB.DBServer.AddActivity("User re-instated a cancelled conference",
						ActivityCategory.Conferencing, -1, SdlCache.ActiveUserID);
				}
			}
			// Reloading clears the selection, so both buttons are disabled until the user selects
			// a row again.
			RestoreButton.Enabled = false;
			OpenButton.Enabled = false;
		}

		/// <summary>
		/// Column 0 (conference id) sorts as a number, 2 (arrival) and 5 (cancel date) as dates,
		/// others with the zero value.
		/// </summary>
		private void ConfListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			SharedUtils.FennolioListViewSorterClass.dataType type = 0;
			if(e.Column == 0)
				type = SharedUtils.FennolioListViewSorterClass.dataType.dtNumeric;
			else if (e.Column == 2 || e.Column == 5)
				type = SharedUtils.FennolioListViewSorterClass.dataType.dtDateTime;
			FennolioListViewSorterClass.SortListView((ListView) sender, e.Column, type);
		}

		private void OpenButton_Click(object sender, System.EventArgs e)
		{
			this.openRes();
		}

		/// <summary>
		/// Works only on the reservation list and only for a positive id; a selection in the
		/// conference list is ignored here.
		/// </summary>
		private void openRes()
		{
			if(callerClickFunc == null)
				return;
			
			if (ResListView.SelectedItems.Count > 0)
			{
				if(ResListView.FocusedItem.Tag != null)
				{
					int resID = (int)(ResListView.FocusedItem.Tag);
					if(resID > 0)
					{
						callerClickFunc(resID);
						return;
					}
				}
			}
		}

		private void ConfListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ConfListView.SelectedItems.Count > 0)
			{
				RestoreButton.Enabled = true;
				OpenButton.Enabled = true;
			}
			else
			{
				RestoreButton.Enabled = false;
				OpenButton.Enabled = false;
			}
		}

		private void ResListView_DoubleClick(object sender, System.EventArgs e)
		{
			this.openRes();
		}

		private void ResListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ResListView.SelectedItems.Count > 0)
			{
				OpenButton.Enabled = true;
				// Restore is enabled only for rows with a blank restored-id column, i.e. not yet
				// restored; Open is enabled for any selected row.
				if(ResListView.SelectedItems[0].SubItems[1].Text.Trim() == "")
					RestoreButton.Enabled = true;
			}
			else
			{
				RestoreButton.Enabled = false;
				OpenButton.Enabled = false;
			}
		}

		/// <summary>
		/// Restore is hidden while past departures are shown, then whichever list this form is in
		/// is reloaded under the new filter.
		/// </summary>
		private void DateCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.DateCheckBox.Checked)
			{
				RestoreButton.Visible = true;
			}
			else
			{
				RestoreButton.Visible = false;
			}
			if(this.mIsConf)
				this.loadConf();
			else
				this.loadRes();
		}

		private void SuhCancelledRes_Load(object sender, System.EventArgs e)
		{
			// Checked on Load rather than in the constructor, so the list query has already run
			// before a user without the permission sees the form close.
			if(!SdlCache.ActiveUserMayExecute((int)Enums.Actions.WS_Initiation_CanRes, this))
				this.Close();
		}
	}
}
