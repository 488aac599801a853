/*
 * Builds a picker of conference reservations from one parameterised query, run once from the
 * constructor so the list is full before the form shows. Each row becomes a four-column item whose
 * Tag holds the reservation ID. The Add button and a double-click both go to addGroupToConf, which
 * copies the selected Tag into mConfID, records an activity and closes, leaving the caller to read
 * mConfID afterwards.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Lists active conference bookings departing today or later; selecting one sets mConfID and
	/// closes the dialog. mConfID stays -1 when the dialog is closed without a choice.
	/// </summary>
	public class FennolioConfList : FormTemplate
	{
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// the selected conference ID
		/// </summary>
		public int mConfID = -1;

		private System.Windows.Forms.ListView listViewConferences;
		private System.Windows.Forms.ColumnHeader columnHeaderFolio;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderArrival;
		private System.Windows.Forms.ColumnHeader columnHeaderDeparture;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button Close_Button;

		public FennolioConfList()
		{
			InitializeComponent();

			loadConferences();
		}

		private void loadConferences()
		{
			// Holds the current row's ID so the list item's text and Tag are the same value.
			int tRowVal = -1;

			// Redraw is suspended while the list is cleared and refilled; the matching EndUpdate
			// follows the loop.
			listViewConferences.BeginUpdate();
			listViewConferences.Items.Clear();
			
			//load the reservations
			string Sql = "SELECT ReservationID,GroupName,DateArrival,DateDepart FROM SdReservations "
				+ "WHERE IsConference=" + SdlDB.SQLBoolean(true) + " AND IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND Isactive=" + SdlDB.SQLBoolean(true) + " AND DateDepart>=@DateDepart";
			/* FOR WCF */
			try
			{
				List<DBParam> parameters = new List<DBParam>();
				parameters.Add(new DBParam { Name = "@DateDepart", DBType = DbType.DateTime, Value = DateTime.Today });
				// Only today's date is bound, so a conference departing today still appears in the
				// list.
				foreach (DataRow tRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Sql, parameters)).Rows)
				{
					// Column 0 is ReservationID, matching the SELECT order; columns 1 to 3 are the
					// group name, arrival and departure.
					tRowVal = SdlDB.SQLGetId(tRow[0]);
					ListViewItem Item = new ListViewItem(tRowVal.ToString());                                                     
					Item.SubItems.Add(SdlDB.SQLGetString(tRow[1]));
					// Dates show a two-digit day, the full month name and a four-digit year.
					Item.SubItems.Add(SdlDB.SQLGetDateTime(tRow[2]).ToString("dd MMMM yyyy"));											
					Item.SubItems.Add(SdlDB.SQLGetDateTime(tRow[3]).ToString("dd MMMM yyyy"));											
					// The ID is kept in Tag so the selection can be read back without parsing the
					// displayed text.
					Item.Tag = tRowVal;
					listViewConferences.Items.Add(Item);
				}
				listViewConferences.EndUpdate();
			}
			catch (Exception e)
			{
				// The caller receives a new plain Exception carrying only the original message.
				throw new Exception(e.Message);
			}
		}

		private void Close_Button_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void AddButton_Click(object sender, EventArgs e)
		{
			addGroupToConf();
		}
		private void listViewConferences_DoubleClick(object sender, EventArgs e)
		{
			addGroupToConf();
		}

		/// <summary>
		/// Does nothing when no row is selected, so the dialog stays open. Button and double-click
		/// share this path.
		/// </summary>
		private void addGroupToConf()
		{
			if (listViewConferences.SelectedItems.Count > 0)
			{
				// mConfID is set before logging and closing, so the caller reads it after the
				// dialog closes.
				mConfID = Convert.ToInt32(listViewConferences.SelectedItems[0].Tag);
				// The logged number comes from the focused item, while mConfID comes from the
				// selected item.
				SdlDB.DBServer.AddActivity(
					 "User added group #" + listViewConferences.FocusedItem.SubItems[0].Text + " to conference",
					 ActivityCategory.Conference, -1, SdlCache.ActiveUserID);
				
				this.Close();
			}
		}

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
		/// <summary>
		/// The list is anchored on all sides so it grows with the form, while both buttons stay
		/// pinned bottom-right.
		/// </summary>
		private void InitializeComponent()
        {
            this.listViewConferences = new System.Windows.Forms.ListView();
            this.columnHeaderFolio = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderArrival = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDeparture = new System.Windows.Forms.ColumnHeader();
            this.AddButton = new System.Windows.Forms.Button();
            this.Close_Button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewConferences
            // 
            this.listViewConferences.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewConferences.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFolio,
            this.columnHeaderName,
            this.columnHeaderArrival,
            this.columnHeaderDeparture});
            this.listViewConferences.FullRowSelect = true;
            this.listViewConferences.GridLines = true;
            this.listViewConferences.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewConferences.Location = new System.Drawing.Point(13, 13);
            this.listViewConferences.Name = "listViewConferences";
            this.listViewConferences.Size = new System.Drawing.Size(405, 202);
            this.listViewConferences.TabIndex = 0;
            this.listViewConferences.UseCompatibleStateImageBehavior = false;
            this.listViewConferences.View = System.Windows.Forms.View.Details;
            this.listViewConferences.DoubleClick += new System.EventHandler(this.listViewConferences_DoubleClick);
            // 
            // columnHeaderFolio
            // 
            this.columnHeaderFolio.Text = "Folio";
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            this.columnHeaderName.Width = 150;
            // 
            // columnHeaderArrival
            // 
            this.columnHeaderArrival.Text = "Arrival Date";
            this.columnHeaderArrival.Width = 90;
            // 
            // columnHeaderDeparture
            // 
            this.columnHeaderDeparture.Text = "Departure Date";
            this.columnHeaderDeparture.Width = 90;
            // 
            // AddButton
            // 
            this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AddButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.AddButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddButton.Location = new System.Drawing.Point(223, 221);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(110, 25);
            this.AddButton.TabIndex = 1;
            this.AddButton.Text = "Add to Conference";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // Close_Button
            // 
            this.Close_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Close_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.Close_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Close_Button.Location = new System.Drawing.Point(338, 221);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(80, 25);
            this.Close_Button.TabIndex = 2;
            this.Close_Button.Text = "Close";
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // FennolioConfList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 258);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.Close_Button);
            this.Controls.Add(this.listViewConferences);
            this.MinimumSize = new System.Drawing.Size(436, 190);
            this.Name = "FennolioConfList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Conferences";
            this.ResumeLayout(false);

        }
	}
}
