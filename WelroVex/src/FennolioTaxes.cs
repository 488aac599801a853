/*
 * Shows the active venue's active taxes as a checkable list and moves the ticked tax IDs between
 * that list and the database. Rows are filled once at construction, and only when SdlDB.Active is
 * true, from SdlCache.Taxes; each row's Tag carries its tax ID. The initialise methods load the
 * stored IDs for a product type or reservation and tick the matching rows through setChecked. The
 * save methods read the ticks back through getChecked. Whenever one row is ticked, the ItemCheck
 * handler unticks every other row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using static BelraBex.Structs;

namespace WelroVex
{
	/// <summary>
	/// Summary for FennolioTaxes.
	/// </summary>
	public class FennolioTaxes : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader NameHeader;
		private System.Windows.Forms.ColumnHeader DescHeader;
		private System.Windows.Forms.ColumnHeader PercHeader;
		private System.Windows.Forms.ColumnHeader RefHeader;
		// ReSharper disable once InconsistentNaming
		private System.ComponentModel.Container components;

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
			this.listView = new System.Windows.Forms.ListView();
			this.NameHeader = new System.Windows.Forms.ColumnHeader();
			this.DescHeader = new System.Windows.Forms.ColumnHeader();
			this.PercHeader = new System.Windows.Forms.ColumnHeader();
			this.RefHeader = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.listView.CheckBoxes = true;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameHeader,
            this.DescHeader,
            this.PercHeader,
            this.RefHeader});
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(304, 176);
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_ItemCheck);
			// 
			// NameHeader
			// 
			this.NameHeader.Text = "Name";
			this.NameHeader.Width = 80;
			// 
			// DescHeader
			// 
			this.DescHeader.Text = "Description";
			this.DescHeader.Width = 140;
			// 
			// PercHeader
			// 
			this.PercHeader.Text = "Percentage";
			this.PercHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// RefHeader
			// 
			this.RefHeader.Text = "Tax Number";
			this.RefHeader.Width = 100;
			// 
			// FennolioTaxes
			// 
			this.Controls.Add(this.listView);
			this.Name = "FennolioTaxes";
			this.Size = new System.Drawing.Size(304, 176);
			this.ResumeLayout(false);
		}
		#endregion

		public FennolioTaxes()
		{
			// Required by the designer
			InitializeComponent();

			// Without an active database the list stays empty, so setChecked and getChecked have
			// no rows to work on.
			if(SdlDB.Active)
			{
				doPaint();
			}
		}	
		
		private void doPaint()
		{	
			string[] cells = new string[] {"", "", "", ""};

			// BeginUpdate and EndUpdate batch the redraw, and Clear stops a repeated call from
			// adding duplicate rows.
			listView.BeginUpdate();   
			listView.Items.Clear();
			foreach(TaxInfo item in SdlCache.Taxes)
			{
				// only show active taxes for this venue
				if(item.mIsActive && item.mVenueID == SdlCache.ActiveVenueID)
				{
					cells[0] = item.mName;
					cells[1] = item.mDescription;
					// Formats with one decimal place, so 20 becomes "20.0" and 17.5 stays "17.5".
					cells[2] = item.mPercentage.ToString("0.0");
					cells[3] = item.mTaxNumber;
					ListViewItem line = new ListViewItem(cells);
					// The tax ID stored here is cast back to int by setChecked and getChecked.
					line.Tag = item.mTaxID;
					listView.Items.Add(line);
				}
			}
			listView.EndUpdate();
		}

		private bool checkID(int taxID, List<int> taxes)
		{
			for(int i=0; i < taxes.Count; i++)
			{
				if(taxID == (int)taxes[i])
				{
					return true;
				}
			}
			return false;
		}

		public void setChecked(List<int> checkIDs)
		{
			// A null list leaves every tick as it was; otherwise each row is ticked exactly when
			// its ID appears in the list.
			if (checkIDs != null) 
			{
				for(int i=0; i < listView.Items.Count; i++)
				{
					// is this tax ID in checkIDs
					if(checkID((int)listView.Items[i].Tag, checkIDs))
					{
						listView.Items[i].Checked = true;
					}
					else
					{
						listView.Items[i].Checked = false;
					}
				}
			}
		}
		
		public void initialise(int pProductTypeID)
		{
			initialise(pProductTypeID, false);
		}

		public void initialise(int pProductTypeID, bool pIsOnReservation)
		{
			if (!SdlDB.Active)
			{
				return;
			}

			List<int> taxIDs = null;
			if (pIsOnReservation)
			{
				taxIDs = SdlDB.DBServer.GetReservationTaxIDs(pProductTypeID);
			}
			else
			{
				taxIDs = SdlDB.DBServer.GetTaxIDs(pProductTypeID);
			}

			// If the server returns null, the current ticks are kept.
			if(taxIDs != null)
			{
				setChecked(taxIDs);
			}
		}

		public void checkAll()
		{
			for(int i=0; i < listView.Items.Count; i++)
			{
				listView.Items[i].Checked = true;
			}
		}

		public bool save(int productTypeID)
		{
			List<int> taxIDs = getChecked();
			return SdlDB.DBServer.PutTaxes(productTypeID, taxIDs);
		}
		
		/// <summary>
		/// Applies this control's ticked taxes to each reservation returned for the group folio.
		/// One failure makes the result false, but the remaining reservations are still saved.
		/// </summary>
		public bool SaveGroupReservationTaxes(int pGroupFolio)
		{
			bool res = true;
			List<ResInfo> reservations = SdlDB.DBServer.GetOtherReservations(pGroupFolio, true);
			foreach(ResInfo aRes in reservations)
			{
				if(!SaveReservationTaxes(aRes.ResID))
				{
					res = false;
				}
			}
			return res;
		}
		public bool SaveReservationTaxes(int pReserID)
		{
			List<int> taxIDs = getChecked();
			return SdlDB.DBServer.SaveReservationTaxes(pReserID, taxIDs);
		}


		public List<int> getChecked()
		{
			// Returns null rather than an empty list when nothing is ticked, and save passes that
			// null on unchanged.
			if (listView.CheckedItems.Count <= 0)
			{
				return null;
			}
			List<int> taxIDs = new List<int>();
			for(int i=0; i < listView.CheckedItems.Count; i++)
			{
				taxIDs.Add((int)listView.CheckedItems[i].Tag);
			}
			return taxIDs;
		}

		/// <summary>
		/// ItemCheck fires before the new state takes effect. Unticking the other rows raises it
		/// again with Unchecked, which this handler ignores.
		/// </summary>
		private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (listView.Items == null || listView.Items.Count <= 0)
			{
				return;
			}

			// A check box has been ticked, 
			if (e.NewValue == CheckState.Checked)
			{
				// Make sure that all the other check boxes are unticked
				for (int i=0; i< listView.Items.Count; i++)
				{
					// Comparing with e.Index skips the row that is being ticked.
					if (listView.Items[i] != null && listView.Items[i].Index != e.Index)
					{
						listView.Items[i].Checked = false;
					}
				}
			}
		}
	}
}
