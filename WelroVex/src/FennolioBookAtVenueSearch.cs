/*
 * Searches online for venues with rooms free between an arrival and a departure date, filtered by
 * country, province or city text and venue type, and lets staff book at a chosen venue or open its
 * website. The constructor binds the cached country list, and each country or province change
 * refills the lists below it. A search downloads a byte array and deserializes it, through a
 * binder that limits the allowed types, into AvailVenue records that fill the list view. The list
 * view's column order is shared state: bookVenue, buttonWebsite_Click and the column sorter all
 * read sub-items by fixed index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;

using LANREVO;
using SharedUtils;

namespace WelroVex
{
    using SdlDB = JalvaVel.SdlDB;
	/// <summary>
	/// Summary description for FennolioBookAtVenueSearch.
	/// </summary>
	public class FennolioBookAtVenueSearch : FormTemplate
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DateTimePicker dateTimePickerArrival;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DateTimePicker dateTimePickerDeparture;
		private System.Windows.Forms.Button buttonSearchVenues;
		private System.Windows.Forms.Button buttonBookVenue;
		/// <summary>
		/// Columns run province, city, name, type, singles price, sharing price, website, which
		/// gives sub-item indexes 0 to 6.
		/// </summary>
		private System.Windows.Forms.ListView listViewVenues;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderSingles;
		private System.Windows.Forms.ColumnHeader columnHeaderSharing;
		private System.Windows.Forms.ComboBox CountrycomboBox;
		private System.Windows.Forms.ComboBox ProvincecomboBox;
		private System.Windows.Forms.ComboBox CitycomboBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label ProvLabel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ColumnHeader columnHeaderProvince;
		private System.Windows.Forms.ColumnHeader columnHeaderCity;
		private System.Windows.Forms.Button buttonWebsite;
		/// <summary>
		/// Its width is 0, so the website column is hidden, but buttonWebsite_Click still reads its
		/// text.
		/// </summary>
		private System.Windows.Forms.ColumnHeader columnHeaderWebsite;
		private System.Windows.Forms.Label labelVenueType;
		/// <summary>
		/// Items are matched by position: index 0 means no type filter, and any other item's text
		/// is sent as the venue type.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxVenueType;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FennolioBookAtVenueSearch()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Without an active database the combo boxes are left unbound and empty, but the date
            // pickers still get their defaults.
            if (!SdlDB.Active) return;

			// The country list is bound here, but its ValueMember is set only a few lines later,
			// so SelectedValue below depends on that assignment having run first.
			CountrycomboBox.DataSource = SdlCache.Countries;
			ProvincecomboBox.ValueMember = "Name";
			ProvincecomboBox.DisplayMember = "Name";

			CountrycomboBox.ValueMember = "ID";
			CountrycomboBox.DisplayMember = "Name";

			// DropDown style lets staff type a town or region that is not in the list, and the
			// typed Text is what gets sent to the search.
			CitycomboBox.DropDownStyle = ComboBoxStyle.DropDown; 
			ProvincecomboBox.DropDownStyle = ComboBoxStyle.DropDown; 

			// Index 0 is "Undefined", which loadVenues sends as an empty string, so the search
			// starts with no venue type filter.
			comboBoxVenueType.SelectedIndex = 0;

			// Selects through the ID ValueMember set above, so this picks the country whose ID is
			// 0 if the list has one.
			CountrycomboBox.SelectedValue = 0;

			// These defaults give a one-night stay, which matches the rule the two CloseUp
			// handlers keep.
			dateTimePickerArrival.Value = DateTime.Today.Date;
			dateTimePickerDeparture.Value = DateTime.Today.AddDays(1).Date;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit dispose, while the base form is disposed
			// in either case.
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
            this.label1 = new System.Windows.Forms.Label();
            this.dateTimePickerArrival = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.dateTimePickerDeparture = new System.Windows.Forms.DateTimePicker();
            this.buttonSearchVenues = new System.Windows.Forms.Button();
            this.buttonBookVenue = new System.Windows.Forms.Button();
            this.listViewVenues = new System.Windows.Forms.ListView();
            this.columnHeaderProvince = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCity = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSingles = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSharing = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWebsite = new System.Windows.Forms.ColumnHeader();
            this.buttonClose = new System.Windows.Forms.Button();
            this.CountrycomboBox = new System.Windows.Forms.ComboBox();
            this.ProvincecomboBox = new System.Windows.Forms.ComboBox();
            this.CitycomboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ProvLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonWebsite = new System.Windows.Forms.Button();
            this.labelVenueType = new System.Windows.Forms.Label();
            this.comboBoxVenueType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Arrival Date :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dateTimePickerArrival
            // 
            this.dateTimePickerArrival.Location = new System.Drawing.Point(92, 13);
            this.dateTimePickerArrival.Name = "dateTimePickerArrival";
            this.dateTimePickerArrival.Size = new System.Drawing.Size(140, 20);
            this.dateTimePickerArrival.TabIndex = 0;
            this.dateTimePickerArrival.CloseUp += new System.EventHandler(this.dateTimePickerArrival_CloseUp);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Departure Date :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dateTimePickerDeparture
            // 
            this.dateTimePickerDeparture.Location = new System.Drawing.Point(92, 39);
            this.dateTimePickerDeparture.Name = "dateTimePickerDeparture";
            this.dateTimePickerDeparture.Size = new System.Drawing.Size(140, 20);
            this.dateTimePickerDeparture.TabIndex = 1;
            this.dateTimePickerDeparture.CloseUp += new System.EventHandler(this.dateTimePickerDeparture_CloseUp);
            // 
            // buttonSearchVenues
            // 
            this.buttonSearchVenues.Location = new System.Drawing.Point(618, 65);
            this.buttonSearchVenues.Name = "buttonSearchVenues";
            this.buttonSearchVenues.Size = new System.Drawing.Size(80, 25);
            this.buttonSearchVenues.TabIndex = 6;
            this.buttonSearchVenues.Text = "Search";
            this.buttonSearchVenues.UseVisualStyleBackColor = true;
            this.buttonSearchVenues.Click += new System.EventHandler(this.buttonSearchVenues_Click);
            // 
            // buttonBookVenue
            // 
            this.buttonBookVenue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBookVenue.Enabled = false;
            this.buttonBookVenue.Location = new System.Drawing.Point(433, 433);
            this.buttonBookVenue.Name = "buttonBookVenue";
            this.buttonBookVenue.Size = new System.Drawing.Size(80, 25);
            this.buttonBookVenue.TabIndex = 8;
            this.buttonBookVenue.Text = "Book";
            this.buttonBookVenue.UseVisualStyleBackColor = true;
            this.buttonBookVenue.Click += new System.EventHandler(this.buttonBookVenue_Click);
            // 
            // listViewVenues
            // 
            this.listViewVenues.AllowColumnReorder = true;
            this.listViewVenues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewVenues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderProvince,
            this.columnHeaderCity,
            this.columnHeaderName,
            this.columnHeaderType,
            this.columnHeaderSingles,
            this.columnHeaderSharing,
            this.columnHeaderWebsite});
            this.listViewVenues.FullRowSelect = true;
            this.listViewVenues.GridLines = true;
            this.listViewVenues.Location = new System.Drawing.Point(12, 96);
            this.listViewVenues.MultiSelect = false;
            this.listViewVenues.Name = "listViewVenues";
            this.listViewVenues.Size = new System.Drawing.Size(693, 331);
            this.listViewVenues.TabIndex = 7;
            this.listViewVenues.UseCompatibleStateImageBehavior = false;
            this.listViewVenues.View = System.Windows.Forms.View.Details;
            this.listViewVenues.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewVenues_ColumnClick);
            this.listViewVenues.SelectedIndexChanged += new System.EventHandler(this.listViewVenues_SelectedIndexChanged);
            this.listViewVenues.DoubleClick += new System.EventHandler(this.listViewVenues_DoubleClick);
            // 
            // columnHeaderProvince
            // 
            this.columnHeaderProvince.Text = "Province / State";
            this.columnHeaderProvince.Width = 90;
            // 
            // columnHeaderCity
            // 
            this.columnHeaderCity.Text = "City / Town";
            this.columnHeaderCity.Width = 90;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Venue Name";
            this.columnHeaderName.Width = 226;
            // 
            // columnHeaderType
            // 
            this.columnHeaderType.Text = "Venue Type";
            this.columnHeaderType.Width = 90;
            // 
            // columnHeaderSingles
            // 
            this.columnHeaderSingles.Text = "Singles From";
            this.columnHeaderSingles.Width = 90;
            // 
            // columnHeaderSharing
            // 
            this.columnHeaderSharing.Text = "Sharing From";
            this.columnHeaderSharing.Width = 90;
            // 
            // columnHeaderWebsite
            // 
            this.columnHeaderWebsite.Text = "Website";
            this.columnHeaderWebsite.Width = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.Location = new System.Drawing.Point(625, 433);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 10;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // CountrycomboBox
            // 
            this.CountrycomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.CountrycomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.CountrycomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CountrycomboBox.Location = new System.Drawing.Point(559, 12);
            this.CountrycomboBox.Name = "CountrycomboBox";
            this.CountrycomboBox.Size = new System.Drawing.Size(140, 21);
            this.CountrycomboBox.TabIndex = 4;
            this.CountrycomboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxCountry_SelectedIndexChanged);
            // 
            // ProvincecomboBox
            // 
            this.ProvincecomboBox.FormattingEnabled = true;
            this.ProvincecomboBox.Location = new System.Drawing.Point(336, 11);
            this.ProvincecomboBox.Name = "ProvincecomboBox";
            this.ProvincecomboBox.Size = new System.Drawing.Size(128, 21);
            this.ProvincecomboBox.TabIndex = 2;
            this.ProvincecomboBox.SelectedIndexChanged += new System.EventHandler(this.ProvincecomboBox_SelectedIndexChanged);
            // 
            // CitycomboBox
            // 
            this.CitycomboBox.FormattingEnabled = true;
            this.CitycomboBox.Location = new System.Drawing.Point(336, 37);
            this.CitycomboBox.Name = "CitycomboBox";
            this.CitycomboBox.Size = new System.Drawing.Size(128, 21);
            this.CitycomboBox.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(504, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "Country :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProvLabel
            // 
            this.ProvLabel.AutoSize = true;
            this.ProvLabel.Location = new System.Drawing.Point(239, 15);
            this.ProvLabel.Name = "ProvLabel";
            this.ProvLabel.Size = new System.Drawing.Size(91, 13);
            this.ProvLabel.TabIndex = 27;
            this.ProvLabel.Text = "Province / State :";
            this.ProvLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(262, 40);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(68, 13);
            this.label5.TabIndex = 28;
            this.label5.Text = "City / Town :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonWebsite
            // 
            this.buttonWebsite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWebsite.Enabled = false;
            this.buttonWebsite.Location = new System.Drawing.Point(519, 433);
            this.buttonWebsite.Name = "buttonWebsite";
            this.buttonWebsite.Size = new System.Drawing.Size(100, 25);
            this.buttonWebsite.TabIndex = 9;
            this.buttonWebsite.Text = "Open Website";
            this.buttonWebsite.UseVisualStyleBackColor = true;
            this.buttonWebsite.Click += new System.EventHandler(this.buttonWebsite_Click);
            // 
            // labelVenueType
            // 
            this.labelVenueType.AutoSize = true;
            this.labelVenueType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelVenueType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelVenueType.Location = new System.Drawing.Point(470, 41);
            this.labelVenueType.Name = "labelVenueType";
            this.labelVenueType.Size = new System.Drawing.Size(83, 13);
            this.labelVenueType.TabIndex = 181;
            this.labelVenueType.Text = "Type of Venue :";
            this.labelVenueType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxVenueType
            // 
            this.comboBoxVenueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVenueType.FormattingEnabled = true;
            this.comboBoxVenueType.Items.AddRange(new object[] {
            "Undefined",
            "Activities",
            "B&B",
            "Guest House",
            "Game Lodge",
            "Boutique Hotel",
            "Hotel",
            "Backpacker",
            "Caravan Park",
            "Self Catering",
            "Resort"});
            this.comboBoxVenueType.Location = new System.Drawing.Point(559, 38);
            this.comboBoxVenueType.Name = "comboBoxVenueType";
            this.comboBoxVenueType.Size = new System.Drawing.Size(139, 21);
            this.comboBoxVenueType.TabIndex = 5;
            // 
            // FennolioBookAtVenueSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(717, 470);
            this.Controls.Add(this.labelVenueType);
            this.Controls.Add(this.comboBoxVenueType);
            this.Controls.Add(this.buttonWebsite);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.ProvLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.CitycomboBox);
            this.Controls.Add(this.ProvincecomboBox);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.CountrycomboBox);
            this.Controls.Add(this.listViewVenues);
            this.Controls.Add(this.dateTimePickerDeparture);
            this.Controls.Add(this.buttonBookVenue);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dateTimePickerArrival);
            this.Controls.Add(this.buttonSearchVenues);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(725, 260);
            this.Name = "FennolioBookAtVenueSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Book At Other Venue";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Each search replaces the previous results instead of adding to them.
		/// </summary>
		private void buttonSearchVenues_Click(object sender, EventArgs e)
		{
			loadVenues(); 
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void listViewVenues_SelectedIndexChanged(object sender, EventArgs e)
		{
			// MultiSelect is off, so the count is 0 or 1, and the buttons are on only while a row
			// is selected.
			doEnable(listViewVenues.SelectedItems.Count == 1);
		}

		private void buttonBookVenue_Click(object sender, EventArgs e)
		{
			bookVenue();
		}

		private void listViewVenues_DoubleClick(object sender, EventArgs e)
		{
			bookVenue();
		}

		/// <summary>
		/// The Book button and a double-click both come here, and the guard stops a double-click on
		/// an empty list from doing anything.
		/// </summary>
		private void bookVenue()
		{
			if (listViewVenues.SelectedItems.Count == 1)
			{
				// Tag holds the VenueID set in loadVenues. The sub-item indexes follow the column
				// order: 2 is name, 3 is type and 6 is website.
				int venueId = (int)listViewVenues.FocusedItem.Tag;

				// Venues of type "Activities" open the activity page instead of the room booking
				// page.
				bool isBookNow = listViewVenues.FocusedItem.SubItems[3].Text != "Activities";

				FennolioBookAtVenue frmAcceptAccRes = new FennolioBookAtVenue(venueId, dateTimePickerArrival.Value, dateTimePickerDeparture.Value, isBookNow);
				// Show is modeless, so this search form stays open and usable while the booking
				// form is up.
				frmAcceptAccRes.Show();
				SdlDB.DBServer.AddActivity("User created a new booking at " + listViewVenues.FocusedItem.SubItems[2].Text.Trim(), BelraBex.Enums.ActivityCategory.search, -1, SdlCache.ActiveUserID);
			}
		}

		private void listViewVenues_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Columns other than the two prices keep the string comparison.
			SharedUtils.FennolioListViewSorterClass.dataType colType = FennolioListViewSorterClass.dataType.dtString;
			// Columns 4 and 5 hold prices formatted as "0.00" text, so they are sorted as
			// decimals. Otherwise "100.00" would sort before "20.00".
			if (e.Column == 4 || e.Column == 5)
			{
				colType = FennolioListViewSorterClass.dataType.dtDecimal;
			}
			SharedUtils.FennolioListViewSorterClass.SortListView(sender, e.Column, colType);
		}

		/// <summary>
		/// Runs only when the calendar drop-down closes, not on each value change.
		/// </summary>
		private void dateTimePickerArrival_CloseUp(object sender, EventArgs e)
		{
			// Keeps departure at least one day after arrival. For example, arrival and departure
			// both on the 10th moves departure to the 11th.
			if (dateTimePickerArrival.Value.Date >= dateTimePickerDeparture.Value.Date)
			{
				dateTimePickerDeparture.Value = dateTimePickerArrival.Value.Date.AddDays(1);
			}
		}

		private void dateTimePickerDeparture_CloseUp(object sender, EventArgs e)
		{
			// Moves arrival back instead, so the departure date the user just picked stays as
			// chosen.
			if (dateTimePickerArrival.Value.Date >= dateTimePickerDeparture.Value.Date)
			{
				dateTimePickerArrival.Value = dateTimePickerDeparture.Value.Date.AddDays(-1);
			}
		}

		private void loadVenues()
		{
			// Stops before the list is cleared, so the last results stay on screen when there is
			// no connection.
			if (!SdlDB.IsConnectedToInternet())
			{
				MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			// The list is cleared next, so nothing stays selected and the book and website buttons
			// must be off.
			doEnable(false);
			listViewVenues.BeginUpdate();
			listViewVenues.Items.Clear();

			try
			{
				
				ListViewItem listItem;

				// Filled by the download call. It is read only when that call returns true; on
				// false the list simply stays empty.
				byte[] vns = null;
				{
					// Province and city are sent as typed text, and the venue type is sent as ""
					// when "Undefined" is selected.
					if (SdlDB.PMS2WEB.DownloadAvailableVenues(dateTimePickerArrival.Value, dateTimePickerDeparture.Value,
								Convert.ToInt32(CountrycomboBox.SelectedValue), ProvincecomboBox.Text,
								CitycomboBox.Text, comboBoxVenueType.SelectedIndex > 0 ? comboBoxVenueType.SelectedItem.ToString() : "", out vns))
					{

						System.IO.MemoryStream ms = new System.IO.MemoryStream(vns);
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						// The binder limits which types the downloaded bytes may create. Any other
						// type throws, and the catch below then leaves the list empty.
						formatter.Binder = new AvailVenueBinder();
						// The root object must be an AvailVenue array. Any other root type fails
						// the cast, and that exception is caught below.
						LANREVO.SdlVenues.AvailVenue[] vnsx = (LANREVO.SdlVenues.AvailVenue[])formatter.Deserialize(ms);

						ms.Close();

						if (vnsx != null)
						{
							foreach (LANREVO.SdlVenues.AvailVenue av in vnsx)
							{
								// The province becomes the item text, which is column 0, and each
								// SubItems.Add fills the next column in order.
								listItem = new ListViewItem(av.Province);
								listItem.SubItems.Add(av.City);
								listItem.SubItems.Add(av.Name);
								listItem.SubItems.Add(av.VenueType);
								// Prices are shown with two decimals, so 450 becomes "450.00". The
								// column sorter parses this text back when it sorts these columns.
								listItem.SubItems.Add(av.SinglesFrom.ToString("0.00"));
								listItem.SubItems.Add(av.SharingFrom.ToString("0.00"));
								listItem.SubItems.Add(av.Website);

								// The boxed int stored here is what bookVenue unboxes with its
								// (int) cast.
								listItem.Tag = av.VenueID;
								listViewVenues.Items.Add(listItem);
							}
						}
					}
				}
			}
			catch
			{
			}
			// This runs after the catch as well, so a failed download or parse still ends the
			// update and shows whatever items were added.
			listViewVenues.EndUpdate();
		}

		/// <summary>
		/// Changing country clears the province and city values and lists, so no region from the
		/// previous country can be sent.
		/// </summary>
		private void comboBoxCountry_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Resets the label, since the previous country may have renamed it.
			ProvLabel.Text = "Province / State:";
			ProvincecomboBox.Text = "";
			CitycomboBox.Text = "";
			ProvincecomboBox.Items.Clear();
			CitycomboBox.Items.Clear();

			// The items come from SdlCache.Countries, so the selected item is cast to SdlCountry.
			// It is null when nothing is selected, and then both lists stay empty.
			BelraBex.SdlCountry country = (BelraBex.SdlCountry)CountrycomboBox.SelectedItem;

			if (country != null)
			{
				if (country.HasDivisions)
				{
					// A custom term such as "Region" gives the label "Region / State :". An empty
					// term keeps the default label.
					if (country.ProvStateStr != "")
						ProvLabel.Text = country.ProvStateStr + " / State :";
					// The province items are SdlDivision objects, not strings, and the cast in
					// ProvincecomboBox_SelectedIndexChanged relies on this.
					foreach (BelraBex.SdlDivision div in country.divisions)
						ProvincecomboBox.Items.Add(div);
				}
				else
				{
					// For countries without divisions, cities are listed directly and the province
					// stays empty.
					foreach (BelraBex.SdlCity city in country.cities)
					{
						CitycomboBox.Items.Add(city.Name);
					}
				}
			}
		}

		/// <summary>
		/// Fills the city list only when a listed division is chosen. The city text is cleared in
		/// every case.
		/// </summary>
		private void ProvincecomboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CitycomboBox.Text = "";

			BelraBex.SdlDivision div = (BelraBex.SdlDivision)ProvincecomboBox.SelectedItem;
			if (div != null)
			{
				// Typed province text gives no SelectedItem, so the city list is kept as it was.
				CitycomboBox.Items.Clear();
				foreach (BelraBex.SdlCity city in div.cities)
				{
					CitycomboBox.Items.Add(city.Name);
				}
			}		
		}

		/// <summary>
		/// Book and Open Website depend on the same single-row selection, so they are always
		/// switched together.
		/// </summary>
		private void doEnable(bool pEnabled)
		{
			buttonBookVenue.Enabled = pEnabled;
			buttonWebsite.Enabled = pEnabled;
		}

		private void buttonWebsite_Click(object sender, EventArgs e)
		{
            try
            {

                // Both an empty selection and an empty website show the same message.
                if (listViewVenues.SelectedItems.Count != 1)
                {
                    MessageBox.Show(this, "No website specified !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Index 6 is the hidden website column filled in loadVenues.
                string website = listViewVenues.FocusedItem.SubItems[6].Text;

                if (string.IsNullOrEmpty(website))
                {
                    MessageBox.Show(this, "No website specified !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!website.StartsWith("http://") && !website.StartsWith("https://"))
                    website = "http://" + website;

                // Hands the address to the shell, which opens it in the default browser. Any
                // failure is caught and ignored with no message.
                System.Diagnostics.Process.Start(website);
            }
            catch { }
		}

		/// <summary>
		/// Restricts deserialization of downloaded venue data to the venue types and simple system types.
		/// </summary>
		private sealed class AvailVenueBinder : System.Runtime.Serialization.SerializationBinder
		{
			/// <summary>
			/// The formatter calls this for each type named in the stream, so a single rejected
			/// type ends the whole deserialization.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				System.Reflection.Assembly venueAssembly = typeof(LANREVO.SdlVenues.AvailVenue).Assembly;
				System.Reflection.Assembly systemAssembly = typeof(object).Assembly;
				// Only the simple assembly name is compared, so a different version or culture in
				// the stream still matches.
				string simpleName = new System.Reflection.AssemblyName(assemblyName).Name;

				Type type = null;
				if (simpleName == venueAssembly.GetName().Name)
				{
					// Any type in the venue assembly is accepted by its full name. An unknown name
					// returns null and is rejected below.
					type = venueAssembly.GetType(typeName);
				}
				else if (simpleName == systemAssembly.GetName().Name)
				{
					Type systemType = systemAssembly.GetType(typeName);
					// Only primitives, string, decimal and DateTime are taken from the core
					// library. Every other core type is rejected.
					if (systemType != null && (systemType.IsPrimitive || systemType == typeof(string) || systemType == typeof(decimal) || systemType == typeof(DateTime)))
						type = systemType;
				}

				// Throwing here, rather than returning null, makes sure an unmatched type is
				// refused and not resolved by the formatter's own lookup.
				if (type == null)
					throw new System.Runtime.Serialization.SerializationException("Unexpected type in venue data: " + typeName);

				return type;
			}
		}
	}
}
