/*
 * Dialog that lists the active, not checked-out group master reservations of the active venue with
 * their group names and lets the user pick one. The constructor fills the list through loadmasters
 * when the database is active. OK or a double-click stores the chosen ID and trimmed name and
 * closes the dialog, while Close resets them and closes. Callers read GroupID and GroupName once
 * the dialog has closed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace WelroVex
{
	/// <summary>
	/// UI to get a master room ID.
	/// </summary>
	public class FennolioMasterRooms : JalvaVel.FormTemplate
	{
		private System.Windows.Forms.ListView GroupListView;
		private System.Windows.Forms.ColumnHeader FolioHeader;
		private System.Windows.Forms.ColumnHeader NameHeader;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CloseButton;

		/// <summary>
		/// -1 and an empty name mean no group was chosen; CloseButton_Click resets them to these
		/// values.
		/// </summary>
		private int mGroupID=-1;
		private string mGroupName="";

		private System.ComponentModel.Container components = null;

		public FennolioMasterRooms()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (!JalvaVel.SdlDB.Active)
				return;

			loadmasters();

			// OK stays disabled until a row is selected; GroupListView_SelectedIndexChanged keeps
			// it in step.
			OKButton.Enabled=GroupListView.SelectedItems.Count>0;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioMasterRooms));
			this.GroupListView = new System.Windows.Forms.ListView();
			this.FolioHeader = new System.Windows.Forms.ColumnHeader();
			this.NameHeader = new System.Windows.Forms.ColumnHeader();
			this.OKButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// GroupListView
			// 
			resources.ApplyResources(this.GroupListView, "GroupListView");
			this.GroupListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.FolioHeader,
																							this.NameHeader});
			this.GroupListView.FullRowSelect = true;
			this.GroupListView.GridLines = true;
			this.GroupListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.GroupListView.HideSelection = false;
			this.GroupListView.MultiSelect = false;
			this.GroupListView.Name = "GroupListView";
			this.GroupListView.UseCompatibleStateImageBehavior = false;
			this.GroupListView.View = System.Windows.Forms.View.Details;
			this.GroupListView.SelectedIndexChanged += new System.EventHandler(this.GroupListView_SelectedIndexChanged);
			this.GroupListView.DoubleClick += new System.EventHandler(this.GroupListView_DoubleClick);
			// 
			// FolioHeader
			// 
			resources.ApplyResources(this.FolioHeader, "FolioHeader");
			// 
			// NameHeader
			// 
			resources.ApplyResources(this.NameHeader, "NameHeader");
			// 
			// OKButton
			// 
			resources.ApplyResources(this.OKButton, "OKButton");
			this.OKButton.Name = "OKButton";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// FennolioMasterRooms
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.GroupListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FennolioMasterRooms";
			this.ResumeLayout(false);

		}
		#endregion

		#region Accessors
		public int GroupID
		{
			get{ return mGroupID; }
		}
		public string GroupName
		{
			get{ return mGroupName; }
		}
		#endregion

		/// <summary>
		/// Load the group master reservations into the list.
		/// </summary>
		private void loadmasters()
		{
			int count=0, g_resid=-1;

			if (!JalvaVel.SdlDB.Active)
				return;

		  // A master reservation is one whose ReservationID equals its own Group_ReservationID;
		  // inactive and checked-out reservations and those of other venues are excluded.
		  string select="SELECT Group_ReservationID,GroupName "
					+"FROM SdReservations "
            + "WHERE ReservationID=Group_ReservationID "
					+" AND VenueID  = "+JalvaVel.SdlCache.ActiveVenueID.ToString()
					+" AND IsActive="+JalvaVel.SdlDB.SQLBoolean(true)
					+" AND ReservationStatusID<>"+((int)BelraBex.Enums.ReservationStatusConsts.CheckedOut).ToString()
					;

			try
			{
                System.Data.DataTable dt = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(select));

				GroupListView.BeginUpdate();
				GroupListView.Items.Clear();

				foreach (System.Data.DataRow dr in dt.Rows)
				{
					g_resid = JalvaVel.SdlDB.SQLGetId(dr[0]);

					// The first column shows the group reservation ID, which is also kept in Tag
					// for setID to read back; count is passed as the image index.
					ListViewItem item = new ListViewItem(g_resid.ToString(),
						count);
                    item.SubItems.Add(JalvaVel.SdlDB.SQLGetString(dr[1]));

					item.Tag=g_resid;
					GroupListView.Items.Add(item);
					count++;
				}
				GroupListView.EndUpdate();
			}
			catch (Exception e)
			{
				// Any failure in the query or the list fill is rethrown with the original as the
				// inner exception.
				throw new Exception("Could not get folio numbers",e);
			}
		}

		/// <summary>
		/// Close room master form.
		/// </summary>
		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			mGroupID=-1;
			mGroupName="";
			this.Close();
		}

		private void setID()
		{
			// With nothing selected the dialog stays open and the previous values stand.
			if (GroupListView.SelectedItems.Count > 0)
			{
				mGroupID=(int)GroupListView.FocusedItem.Tag;
				mGroupName=GroupListView.FocusedItem.SubItems[1].Text.Trim();
				this.Close();
			}
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			setID();
		}

		private void GroupListView_DoubleClick(object sender, System.EventArgs e)
		{
			setID();
		}

		private void GroupListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OKButton.Enabled=GroupListView.SelectedItems.Count>0;
		}
	}
}
