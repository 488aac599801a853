/*
 * Copies an existing reservation to a new one for a room and date range the user picks. The
 * constructor gets the source reservation, either loaded by ID or passed in. Load sets the dates
 * to today and tomorrow and fills the list with rooms free over that span. Editing arrival,
 * departure or nights keeps the dates consistent and refreshes the list through the departure and
 * arrival handlers. OK builds the copy from the source's guest, agent, rate and contact fields,
 * saves it, logs an activity and raises callerOpenResFunc with the new ID before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class FennolioCopyRes : FormTemplate
	{
		public delegate void openResFunc(int reservationID);
		/// <summary>
		/// Static, so every subscriber hears copies made from any instance; it is raised only after
		/// the copy saves, and only when someone has subscribed.
		/// </summary>
		public static event openResFunc	callerOpenResFunc;

		private BelraBex.SdhReservation mRes;
		/// <summary>
		/// Set while Load assigns the pickers and nights text, so the change handlers return at
		/// once instead of running CheckDates, changeNights and loadRooms against half-set values.
		/// </summary>
		private bool mIgnore;
		private System.ComponentModel.IContainer components;

		private FennolioOkCancel CopyResFennolioOkCancel;
		private System.Windows.Forms.DateTimePicker DepTimePicker;
		private System.Windows.Forms.DateTimePicker ArrTimePicker;
		private System.Windows.Forms.Label NightsLabel;
		private System.Windows.Forms.Label DepLabel;
		private System.Windows.Forms.TextBox NightsTextBox;
		private System.Windows.Forms.Label ArrLabel;
		private System.Windows.Forms.ListView AvailProductsListView;
		private System.Windows.Forms.ColumnHeader columnProducts;
		private System.Windows.Forms.GroupBox RoomsGroupBox;

		public FennolioCopyRes(int pResID, BelraBex.SdhReservation pRes)
		{
			InitializeComponent();

			CopyResFennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(CopyResFennolioOkCancel_mOKFunc);
			CopyResFennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(CopyResFennolioOkCancel_mCancelFunc);

			// Only a positive ID loads from the database; otherwise pRes is used as given, and a
			// null result makes Load close the form.
			if(pResID > 0)
				this.mRes = SdlDB.DBServer.LoadReservation1(pResID);
			else
				this.mRes = pRes;

		}
		
		private void CopyResFennolioOkCancel_mCancelFunc()
		{
			this.Close();
		}

		private void CopyResFennolioOkCancel_mOKFunc()
		{
			// With no selection, OK does nothing; the "no rooms" placeholder cannot be chosen
			// because loadRooms disables the list when it adds it.
			if(this.AvailProductsListView.SelectedItems != null && this.AvailProductsListView.SelectedItems.Count > 0)
			{
				SdhReservation tRes = SdlDB.DBServer.LoadReservation();
				// The Tag is the ProductID that loadRooms stored on each room item.
				tRes.ProductID = (int)this.AvailProductsListView.SelectedItems[0].Tag;
				tRes.DateArrival = this.ArrTimePicker.Value;
				tRes.DateDeparture = this.DepTimePicker.Value;
				tRes.ETA = mRes.ETA;
				tRes.ETD = mRes.ETD;
				tRes.Adults = mRes.Adults;
				tRes.Child1 = mRes.Child1;
				tRes.Child2 = mRes.Child2;
				tRes.Child3 = mRes.Child3;
				tRes.ResTypeID = mRes.ResTypeID;
				tRes.ResReasonID = mRes.ResReasonID;
				tRes.ReferalID = mRes.ReferalID;
				tRes.IsTentative = mRes.IsTentative;
				tRes.Voucher = mRes.Voucher;
				tRes.ContactID = mRes.ContactID;
				tRes.OtherAccID = mRes.OtherAccID;
				tRes.BookedByContactID = mRes.BookedByContactID;
				tRes.AgentID = mRes.AgentID;
				tRes.AgentID2 = mRes.AgentID2;
				tRes.AgentAsked = mRes.AgentAsked;
				tRes.PaymentContactID = mRes.PaymentContactID;
				tRes.MarketCatID = mRes.MarketCatID;
				tRes.UserText1 = mRes.UserText1;
				tRes.ReservationText3ID = mRes.ReservationText3ID;
				tRes.UserText3 = mRes.UserText3;
				tRes.IntTourOperatorID = mRes.IntTourOperatorID;
				tRes.InterNationalGroundHandler = mRes.InterNationalGroundHandler;
                tRes.Remarks = mRes.Remarks;

                // Each source contact is attached to the copy by ref, keeping its ContactID and
                // HaveAccount flag.
                foreach (BelraBex.SdlContact tContact in mRes.Contacts)
					SdlDB.DBServer.AddContact1(ref tRes, tContact.ContactID, tContact.HaveAccount);
    
				tRes.RateNameID = mRes.RateNameID;
                tRes.CRSFolio = -1;

                // The question is asked only when the source has a group folio and ConfResID is
                // not positive; answering Yes joins the copy to that group. An in-house source
                // yields a Provisional copy, and rate name 1 reuses the source's CustomRateID.
                if (mRes.GroupReservationFolio > 0 && mRes.ConfResID <= 0
                    && MessageBox.Show(this, "Would you like to add this reservation to the same group?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    tRes.GroupReservationFolio = mRes.GroupReservationFolio;
                    tRes.GroupName = mRes.GroupName;
                    tRes.ChargeMaster = mRes.ChargeMaster;
                    if (mRes.ReservationStatusID == (int)ReservationStatusConsts.InHouse)
                        tRes.ReservationStatusID = (int)ReservationStatusConsts.Provisional;
                    else
                        tRes.ReservationStatusID = mRes.ReservationStatusID;

                    if (tRes.RateNameID == 1)
                        tRes.CustomRateID = mRes.CustomRateID;
                }
                else if (SdlDB.DBServer.SaveReservation(ref tRes, SdlCache.ActiveUserID) && tRes.RateNameID == 1)
                { 
                    SdhCustomRate tRate = SdlDB.DBServer.LoadCustomRates(mRes.CustomRateID);
                    tRate.CustomRateID = -1;
                    SdlDB.DBServer.SaveCustomRates(ref tRate);
                    tRes.CustomRateID = tRate.CustomRateID;
                }

				// This save stores what the branch above set. On failure the form stays open so
				// the user can retry.
				if(SdlDB.DBServer.SaveReservation(ref tRes, SdlCache.ActiveUserID))
				{
					SdlDB.DBServer.AddActivity("User copied from reservation folio(" + mRes.ReservationID.ToString() + ") to reservation folio(" + tRes.ReservationID.ToString() + ")", 
						ActivityCategory.Reservation, tRes.ReservationID, SdlCache.ActiveUserID);

					if(callerOpenResFunc != null)
						callerOpenResFunc(tRes.ReservationID);
					this.Close();
				}
				else
				{
					MessageBox.Show(this, "Reservation could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// The server list is read in step with SdlCache.Products, and a 0 entry means no bookings
		/// over the dates. A product is listed only if it is active, not hidden, of a 24-hour type,
		/// and that type is a Room at the active venue. A null list leaves the view untouched. It
		/// returns true unless it throws, and exceptions are logged and rethrown.
		/// </summary>
		private bool loadRooms()
		{
			int i;
			int tProduct = -1;
			bool tReturn = true;

			try
			{
				List<int> tList;
				/* WCF */
				if ((tList = SdlDB.DBServer.CountReservationsOnAllProducts(ArrTimePicker.Value,DepTimePicker.Value,"","",-1)) != null)
				{
					AvailProductsListView.BeginUpdate();
					AvailProductsListView.Items.Clear();

					for(i=0;i<tList.Count;++i)
					{
						// The index check stops at the end of the cache when the server returns
						// more counts than there are cached products.
						if ((i < SdlCache.Products.Count) && (tList[i] == 0) && (SdlCache.Products[i].IsActive == true) && (SdlCache.Products[i].IsHidden == false) && SdlCache.GetProductType(SdlCache.Products[i].ProductTypeID).Is24Hours == true)
						{
							tProduct = SdlCache.Products[i].ProductID;

							for(int x=0;x<SdlCache.ProductTypes.Count;++x)
							{
								if (SdlCache.ProductTypes[x].ProductTypeID == SdlCache.Products[i].ProductTypeID)
								{
									if((SdlCache.ProductTypes[x].ProductTypeType == ProductTypeTypes.Room) && (SdlCache.ProductTypes[x].VenueID == SdlCache.ActiveVenueID))
									{
										ListViewItem tItem = new ListViewItem(SdlCache.GetProductName(tProduct) + " - " + SdlCache.GetProductDescription(tProduct));
										tItem.Tag = tProduct;
										AvailProductsListView.Items.Add(tItem);
									}
									// Product type IDs are matched once, so the search ends at the
									// first match whether or not the room was added.
									break;
								}
							}
						}
					}
					if(AvailProductsListView.Items.Count == 0)
					{
						AvailProductsListView.Enabled = false;
						AvailProductsListView.Items.Add("There are no rooms available for the selected dates !");
					}
					else
					{
						AvailProductsListView.Enabled = true;
					}
					AvailProductsListView.EndUpdate();
				}
			}
			catch(Exception tException)
			{
				SdlDB.WriteLog(tException, SdlDB.LogType.ReservationsScreen);
				throw tException;
			} 
			return tReturn;
		}

		/// <summary>
		/// If arrival is on or after departure, departure becomes arrival plus one day. For
		/// example, arrival 10 May and departure 8 May gives departure 11 May. Setting the value
		/// raises DepTimePicker_ValueChanged, so the list can reload twice for one edit.
		/// </summary>
		public void CheckDates()
		{
			if(this.ArrTimePicker.Value >= this.DepTimePicker.Value)
			{
				this.DepTimePicker.Value = this.ArrTimePicker.Value.AddDays(1);				
			}
			if(this.DepTimePicker.Value <= this.ArrTimePicker.Value)
			{
				this.ArrTimePicker.Value = this.DepTimePicker.Value.AddDays(-1);
			}
		}

		private void ArrTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (mIgnore) 
				return;
		 
			CheckDates();
			NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
			loadRooms();
		}

		private void DepTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (mIgnore) 
				return;

			CheckDates();
			NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
			loadRooms();
		}

		private void NightsTextBox_TextChanged(object sender, EventArgs e)
		{
			if (mIgnore) 
				return;

			// Empty text counts as numeric and goes to changeNights, which refills it.
			// Char.IsNumber also passes non-ASCII numerals, which int.TryParse then rejects.
			bool tNumeric = true;

			foreach (char tKey in NightsTextBox.Text.ToCharArray())
			{
				if (!Char.IsNumber(tKey))
				{
					tNumeric = false;
					break;
				}
			}

			if(tNumeric == true)
				changeNights();
		}

		/// <summary>
		/// Blank, unparsable, negative or too-large input, past the departure picker's MaxDate, is
		/// replaced by the current span. Departure is then set to arrival plus nights. Entering 0
		/// sets departure equal to arrival, and CheckDates in the departure handler pushes it to
		/// the next day, so the field shows 1.
		/// </summary>
		private void changeNights()
		{
			int tNights = 0;

			if (NightsTextBox.Text.Trim() == "")
			{
				tNights = (DepTimePicker.Value - ArrTimePicker.Value).Days;
				NightsTextBox.Text = tNights.ToString();
			}
			else
			{
				int tParsed;
				if (!int.TryParse(NightsTextBox.Text.Trim(), out tParsed) || tParsed < 0 || tParsed > (DepTimePicker.MaxDate - ArrTimePicker.Value).Days)
				{
					tNights = (DepTimePicker.Value - ArrTimePicker.Value).Days;
					NightsTextBox.Text = tNights.ToString();
				}
			}

			DepTimePicker.Value = ArrTimePicker.Value.AddDays(Convert.ToDouble(NightsTextBox.Text));
		}


		private void FennolioCopyRes_Load(object sender, EventArgs e)
		{
			if(SdlCache.ActiveUserMayExecute(517, this) == false)
				this.Close();

			if (this.mRes == null)
				this.Close();

			// The nights text is set under the flag too; otherwise its TextChanged would run
			// changeNights and loadRooms before setup ends, and loadRooms then runs once below.
			this.mIgnore = true;
			ArrTimePicker.Value = DateTime.Today;
			DepTimePicker.Value = DateTime.Today.AddDays(1);
			NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
			this.mIgnore = false;
			loadRooms();		
		}
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The designer dates here are replaced in Load. The ValueChanged and TextChanged handlers
        /// are wired here, so they are active before Load runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.CopyResFennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.DepTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ArrTimePicker = new System.Windows.Forms.DateTimePicker();
            this.NightsLabel = new System.Windows.Forms.Label();
            this.DepLabel = new System.Windows.Forms.Label();
            this.NightsTextBox = new System.Windows.Forms.TextBox();
            this.ArrLabel = new System.Windows.Forms.Label();
            this.AvailProductsListView = new System.Windows.Forms.ListView();
            this.columnProducts = new System.Windows.Forms.ColumnHeader();
            this.RoomsGroupBox = new System.Windows.Forms.GroupBox();
            this.RoomsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CopyResFennolioOkCancel
            // 
            this.CopyResFennolioOkCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CopyResFennolioOkCancel.Changed = false;
            this.CopyResFennolioOkCancel.Location = new System.Drawing.Point(319, 557);
            this.CopyResFennolioOkCancel.Name = "CopyResFennolioOkCancel";
            this.CopyResFennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.CopyResFennolioOkCancel.TabIndex = 5;
            // 
            // DepTimePicker
            // 
            this.DepTimePicker.CustomFormat = "dd MMMM yy";
            this.DepTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DepTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DepTimePicker.Location = new System.Drawing.Point(106, 46);
            this.DepTimePicker.Name = "DepTimePicker";
            this.DepTimePicker.Size = new System.Drawing.Size(118, 20);
            this.DepTimePicker.TabIndex = 3;
            this.DepTimePicker.Value = new System.DateTime(2004, 5, 1, 0, 0, 0, 0);
            this.DepTimePicker.ValueChanged += new System.EventHandler(this.DepTimePicker_ValueChanged);
            // 
            // ArrTimePicker
            // 
            this.ArrTimePicker.CustomFormat = "dd MMMM yy";
            this.ArrTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ArrTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ArrTimePicker.Location = new System.Drawing.Point(106, 20);
            this.ArrTimePicker.Name = "ArrTimePicker";
            this.ArrTimePicker.Size = new System.Drawing.Size(118, 20);
            this.ArrTimePicker.TabIndex = 1;
            this.ArrTimePicker.Value = new System.DateTime(2004, 4, 30, 0, 0, 0, 0);
            this.ArrTimePicker.ValueChanged += new System.EventHandler(this.ArrTimePicker_ValueChanged);
            // 
            // NightsLabel
            // 
            this.NightsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.NightsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NightsLabel.Location = new System.Drawing.Point(244, 19);
            this.NightsLabel.Name = "NightsLabel";
            this.NightsLabel.Size = new System.Drawing.Size(50, 20);
            this.NightsLabel.TabIndex = 231;
            this.NightsLabel.Text = "Nights :";
            this.NightsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DepLabel
            // 
            this.DepLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DepLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DepLabel.Location = new System.Drawing.Point(10, 46);
            this.DepLabel.Name = "DepLabel";
            this.DepLabel.Size = new System.Drawing.Size(90, 20);
            this.DepLabel.TabIndex = 230;
            this.DepLabel.Text = "Departure Date :";
            this.DepLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NightsTextBox
            // 
            this.NightsTextBox.Location = new System.Drawing.Point(300, 20);
            this.NightsTextBox.Name = "NightsTextBox";
            this.NightsTextBox.Size = new System.Drawing.Size(55, 20);
            this.NightsTextBox.TabIndex = 2;
            this.NightsTextBox.TextChanged += new System.EventHandler(this.NightsTextBox_TextChanged);
            // 
            // ArrLabel
            // 
            this.ArrLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ArrLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ArrLabel.Location = new System.Drawing.Point(10, 20);
            this.ArrLabel.Name = "ArrLabel";
            this.ArrLabel.Size = new System.Drawing.Size(90, 20);
            this.ArrLabel.TabIndex = 229;
            this.ArrLabel.Text = "Arrival Date :";
            this.ArrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AvailProductsListView
            // 
            this.AvailProductsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.AvailProductsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnProducts});
            this.AvailProductsListView.FullRowSelect = true;
            this.AvailProductsListView.Location = new System.Drawing.Point(13, 70);
            this.AvailProductsListView.MultiSelect = false;
            this.AvailProductsListView.Name = "AvailProductsListView";
            this.AvailProductsListView.Size = new System.Drawing.Size(452, 456);
            this.AvailProductsListView.TabIndex = 4;
            this.AvailProductsListView.UseCompatibleStateImageBehavior = false;
            this.AvailProductsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnProducts
            // 
            this.columnProducts.Text = "Available Products";
            this.columnProducts.Width = 408;
            // 
            // RoomsGroupBox
            // 
            this.RoomsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.RoomsGroupBox.Controls.Add(this.AvailProductsListView);
            this.RoomsGroupBox.Controls.Add(this.ArrLabel);
            this.RoomsGroupBox.Controls.Add(this.NightsTextBox);
            this.RoomsGroupBox.Controls.Add(this.DepLabel);
            this.RoomsGroupBox.Controls.Add(this.NightsLabel);
            this.RoomsGroupBox.Controls.Add(this.ArrTimePicker);
            this.RoomsGroupBox.Controls.Add(this.DepTimePicker);
            this.RoomsGroupBox.Location = new System.Drawing.Point(12, 12);
            this.RoomsGroupBox.Name = "RoomsGroupBox";
            this.RoomsGroupBox.Size = new System.Drawing.Size(477, 539);
            this.RoomsGroupBox.TabIndex = 0;
            this.RoomsGroupBox.TabStop = false;
            this.RoomsGroupBox.Text = "Select the dates and room(s)";
            // 
            // FennolioCopyRes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(501, 594);
            this.Controls.Add(this.RoomsGroupBox);
            this.Controls.Add(this.CopyResFennolioOkCancel);
            this.MinimumSize = new System.Drawing.Size(407, 263);
            this.Name = "FennolioCopyRes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Copy Reservation";
            this.Load += new System.EventHandler(this.FennolioCopyRes_Load);
            this.RoomsGroupBox.ResumeLayout(false);
            this.RoomsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
	}
}
