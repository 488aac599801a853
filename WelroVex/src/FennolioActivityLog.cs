/*
 * Shows activity log entries fetched from SdlDB.DBServer.GetActivities. The server filters them by
 * date range, reservation ID or table name, and this form then filters them by user and category
 * and groups them by category in a details ListView. Load fills the filter combos, clears
 * mIgnoreEvents and runs the first search. After that, each combo change or Search click calls
 * packListView again, which replaces mActivities. The report button filters that cached list again
 * instead of refetching, and double-clicking a row uses the ListViewTag stored on it to open the
 * related record through the static events or a dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public partial class FennolioActivityLog : FormTemplate
	{
		/// <summary>
		/// Combo box entry pairing an ID with display text; ToString returns Name, which is what
		/// the combo shows. An ID of -1 marks the "All" entry in both combos.
		/// </summary>
		public struct ComboStruct
		{
			public int ID;
			public String Name;

			public override String ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// Stored boxed in each ListViewItem.Tag so the double-click handler can recover the record
		/// ID and the category that decides which screen opens.
		/// </summary>
		public struct ListViewTag
		{
			public int Tag;
			public int Category;
		}

		/// <summary>
		/// Category codes compared against ActivityDetails.Category and used as combo IDs;
		/// packListView and the double-click handler switch on them.
		/// </summary>
		private static class LogCategory
		{
			public const int RESERVATION = 1;
			public const int SYSTEM = 2;
			public const int TRANSACTION = 3;
			public const int CONTACT = 4;
			public const int INVOICE = 5;
			public const int POS = 6;
			public const int CONFERENCE = 7;
			public const int STOCK = 8;
			public const int RATES = 9;
			public const int ACCOUNT = 10;
			public const int REVIEWS = 11;
			public const int HOUSEKEEPING = 12;
			public const int AUTOCORRESPONCENCE = 13;
		}

        /// <summary>
        /// Offset of the date check box inside the group box, captured when ManageCheckGroupBox
        /// first lifts it out of the group box and reused on every later call to place it over the
        /// group box again.
        /// </summary>
        private int mCheckBoxStartX;
        private int mCheckBoxStartY;
        /// <summary>
        /// Reservation ID passed to the constructor; Load only uses it to prefill the text box,
        /// because packListView resets it to -1 and reparses the text box on every search.
        /// </summary>
        private int mResID = -1;

		/// <summary>
		/// Stays true until Load has filled both combos, so the SelectedIndexChanged events raised
		/// while loadAll sets SelectedItem don't call packListView. At that point the category
		/// combo has no selection yet, and unboxing its null SelectedItem to ComboStruct would
		/// throw.
		/// </summary>
		private bool mIgnoreEvents = true;

		/// <summary>
		/// Result of the last GetActivities call, not yet filtered by user or category; the report
		/// button reads it.
		/// </summary>
		private List<ActivityDetails> mActivities = new List<ActivityDetails>();

		/// <summary>
		/// Static events raised on double-click with the row's Tag value as the record ID; nothing
		/// opens if no handler is subscribed.
		/// </summary>
		public delegate void openRes(int pReservationID);
		public static event openRes openResFunc;
		public delegate void openTrans(int pReservationID);
		public static event openTrans openTransFunc;
		public delegate void openConf(int pReservationID);
		public static event openConf openConfFunc;

		/// <summary>
		/// Constructor
		/// </summary>
		public FennolioActivityLog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Opens the log focused on one reservation: a value above zero is written into the
		/// reservation ID box on Load and so becomes the search filter.
		/// </summary>
		public FennolioActivityLog( int pResID )
		{
			mResID = pResID;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Re-places the date check box on every resize so it follows the group box if the group
		/// box's position changed, since the check box is now a child of the form rather than of
		/// the group box.
		/// </summary>
		private void FormSizeChanged( object sender, EventArgs e )
		{
			ManageCheckGroupBox( checkBoxInclDates, groupBoxSearchOnDates );
		}

		private void FennolioActivityLog_Load(object sender, System.EventArgs e)
		{
			// Moves the check box out of the group box and sets the group box's Enabled state from
			// it before any search runs.
			ManageCheckGroupBox( checkBoxInclDates, groupBoxSearchOnDates );

			//if there was a resid sent then set the textbox
			if (mResID > 0)
			{
				//set the textbox
				this.textBoxResID.Text = mResID.ToString();
			}
			else
			{
				// Without a reservation ID the search is date-bounded by default; setting Checked
				// raises CheckedChanged, which enables the date group box. With a reservation ID
				// the check box keeps its designer state.
				checkBoxInclDates.Checked = true;
			}
			// Must run before mIgnoreEvents is cleared and before packListView, which casts both
			// combos' SelectedItem and reads the pickers.
			loadAll();

			mIgnoreEvents = false;

			packListView();
		}

		/// <summary>
		/// Resets both date pickers to today at midnight and rebuilds the user and category combos,
		/// each starting with a selected "All" entry whose ID is -1.
		/// </summary>
		private void loadAll()
		{
			ComboStruct lComboStruct;

			//set up the dates
			DateTime startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			// Start and end are both today, so checkDates sees equal dates and leaves them as they
			// are.
			DateTime endDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			dateTimePickerSearchStart.Value = startDate;
			dateTimePickerSearchEnd.Value = endDate;

			//load all of the combo stuff
			comboBoxUsername.BeginUpdate();
			comboBoxUsername.Items.Clear();

			lComboStruct = new ComboStruct();
			lComboStruct.ID = -1;
			lComboStruct.Name = "All";
			comboBoxUsername.Items.Add(lComboStruct);
			// Selection finds the entry because Items holds a boxed copy of the struct and
			// value-type Equals compares the ID and Name fields.
			comboBoxUsername.SelectedItem = lComboStruct;

			//now do all of the users
			foreach( SdlUser lUser in SdlCache.Users )
			{
				// Inactive users get no entry, so their activities can only be seen through "All".
				if ( lUser.IsActive )
				{
					lComboStruct = new ComboStruct();
					lComboStruct.ID = lUser.UserID;
					lComboStruct.Name = SdlCache.DisplayName(lUser.UserID);
					comboBoxUsername.Items.Add(lComboStruct);
				}
			}

			comboBoxUsername.EndUpdate();

			comboBoxCategory.BeginUpdate();
			comboBoxCategory.Items.Clear();

			lComboStruct = new ComboStruct();
			lComboStruct.ID = -1;
			lComboStruct.Name = "All";
			comboBoxCategory.Items.Add(lComboStruct);
			comboBoxCategory.SelectedItem = lComboStruct;

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.POS;
			lComboStruct.Name = "POS";
			comboBoxCategory.Items.Add(lComboStruct);

			// The Semper3 application gets no Conference or Reservation filter entries; rows of
			// those categories still appear under "All", which adds every group.
			if ( SdlDB.CurrentApp != SdlDB.SdlApps.Semper3 )
			{
				lComboStruct = new ComboStruct();
				lComboStruct.ID = LogCategory.CONFERENCE;
				lComboStruct.Name = "Conference";
				comboBoxCategory.Items.Add(lComboStruct);

				lComboStruct = new ComboStruct();
				lComboStruct.ID = LogCategory.RESERVATION;
				lComboStruct.Name = "Reservation";
				comboBoxCategory.Items.Add(lComboStruct);
			}

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.SYSTEM;
			lComboStruct.Name = "System";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.TRANSACTION;
			lComboStruct.Name = "Transaction";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.CONTACT;
			lComboStruct.Name = "Contact";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.INVOICE;
			lComboStruct.Name = "Invoice";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.STOCK;
			lComboStruct.Name = "Stock";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.RATES;
			lComboStruct.Name = "Rates";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.ACCOUNT;
			lComboStruct.Name = "Account";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.REVIEWS;
			lComboStruct.Name = "Reviews";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.HOUSEKEEPING;
			lComboStruct.Name = "Housekeeping";
			comboBoxCategory.Items.Add(lComboStruct);

			lComboStruct = new ComboStruct();
			lComboStruct.ID = LogCategory.AUTOCORRESPONCENCE;
			lComboStruct.Name = "Automated Correspondence";
			comboBoxCategory.Items.Add(lComboStruct);

			comboBoxCategory.EndUpdate();
		}

		/// <summary>
		/// Refetches activities and rebuilds the list. A non-empty reservation ID box wins and
		/// clears the table name box; otherwise a non-empty table name is used and the ID box is
		/// cleared. For example "abc" in the ID box makes Convert.ToInt32 throw, the empty catch
		/// swallows it, mResID stays -1, the table name box is untouched and resTableName stays
		/// empty.
		/// </summary>
		private void packListView()
		{
            mResID = -1;
            string resTableName = "";

            try
            {
                if (!string.IsNullOrEmpty(textBoxResID.Text))
                {
                    mResID = Convert.ToInt32(textBoxResID.Text);
                    TableNameTextBox.Text = "";
                }
                else if (!string.IsNullOrEmpty(TableNameTextBox.Text))
                {
                    resTableName = TableNameTextBox.Text;
                    textBoxResID.Text = "";
                }
            }
            catch { }
             
			
			ListViewTag lLvTag;
			// Both casts need a selected item in each combo, which loadAll guarantees by selecting
			// "All".
			int lCatID = ((ComboStruct)comboBoxCategory.SelectedItem).ID;
			int lUserID = ((ComboStruct)comboBoxUsername.SelectedItem).ID;

			//get the activities from the db
            mActivities = SdlDB.DBServer.GetActivities(dateTimePickerSearchStart.Value, dateTimePickerSearchEnd.Value, mResID, resTableName, checkBoxInclDates.Checked);

			//load all of the activities
			listViewActivities.BeginUpdate();

			// Groups and items from the previous search are removed before the new result is
			// added.
			listViewActivities.Groups.Clear();
			listViewActivities.Items.Clear();

			// A null result leaves the list empty, and because mActivities is then null the report
			// button does nothing.
			if ( mActivities != null )
			{
				ListViewItem lLvi;

				//add the appropriate groups
				ListViewGroup invoiceGroup = new ListViewGroup("Invoice");
				ListViewGroup contactGroup = new ListViewGroup("Contact");
				ListViewGroup resGroup = new ListViewGroup("Reservation");
				ListViewGroup posGroup = new ListViewGroup("POS");
				ListViewGroup systemGroup = new ListViewGroup("System");
				ListViewGroup transGroup = new ListViewGroup("Transaction");
				ListViewGroup conferenceGroup = new ListViewGroup("Conference");
				ListViewGroup stockGroup = new ListViewGroup("Stock");
				ListViewGroup rateGroup = new ListViewGroup("Rates");
				ListViewGroup accountGroup = new ListViewGroup("Account");
				ListViewGroup reviewGroup = new ListViewGroup("Reviews");
				ListViewGroup housekeepingGroup = new ListViewGroup("Housekeeping");
				ListViewGroup autoCorGroup = new ListViewGroup("Automated Correspondence");
			
				//keep it down
				switch( lCatID )
				{
					// A specific category adds only its own group, so the list shows just that
					// header; the default branch, reached by the "All" ID of -1, adds all thirteen
					// groups.
					case LogCategory.INVOICE:
					{
						listViewActivities.Groups.Add(invoiceGroup);
						break;
					}
					case LogCategory.CONTACT:
					{
						listViewActivities.Groups.Add(contactGroup);
						break;
					}
					case LogCategory.POS:
					{
						listViewActivities.Groups.Add(posGroup);
						break;
					}
					case LogCategory.RESERVATION:
					{
						listViewActivities.Groups.Add(resGroup);
						break;
					}
					case LogCategory.SYSTEM:
					{
						listViewActivities.Groups.Add(systemGroup);
						break;
					}
					case LogCategory.TRANSACTION:
					{
						listViewActivities.Groups.Add(transGroup);
						break;
					}
					case LogCategory.CONFERENCE:
					{
						listViewActivities.Groups.Add(conferenceGroup);
						break;
					}
					case LogCategory.STOCK:
					{
						listViewActivities.Groups.Add(stockGroup);
						break;
					}
					case LogCategory.RATES:
					{
						listViewActivities.Groups.Add(rateGroup);
						break;
					}
					case LogCategory.ACCOUNT:
					{
						listViewActivities.Groups.Add(accountGroup);
						break;
					}
					case LogCategory.REVIEWS:
					{
						listViewActivities.Groups.Add(reviewGroup);
						break;
					}
					case LogCategory.HOUSEKEEPING:
					{
						listViewActivities.Groups.Add(housekeepingGroup);
						break;
					}
					case LogCategory.AUTOCORRESPONCENCE:
					{
						listViewActivities.Groups.Add(autoCorGroup);
						break;
					}
					default:
					{
						listViewActivities.Groups.Add(invoiceGroup);
						listViewActivities.Groups.Add(contactGroup);
						listViewActivities.Groups.Add(posGroup);
						listViewActivities.Groups.Add(resGroup);
						listViewActivities.Groups.Add(conferenceGroup);
						listViewActivities.Groups.Add(systemGroup);
						listViewActivities.Groups.Add(transGroup);
						listViewActivities.Groups.Add(stockGroup);
						listViewActivities.Groups.Add(rateGroup);
						listViewActivities.Groups.Add(accountGroup);
						listViewActivities.Groups.Add(reviewGroup);
						listViewActivities.Groups.Add(housekeepingGroup);
						listViewActivities.Groups.Add(autoCorGroup);
						break;
					}
				}

				//loop thru all of the activities
				foreach( ActivityDetails lAS in mActivities )
				{
					// A user ID of -1 ("All") passes every row, and a negative category ID passes
					// every category. For example user 7 with category 3 keeps only user 7's
					// Transaction rows.
					if ( lAS.UserID == lUserID || lUserID <= 0 )
					{
						if ( lAS.Category == lCatID || lCatID < 0 )
						{
							//add a new list view item with the activity name
							lLvi = new ListViewItem(lAS.UserName);

							//add the sub items
							lLvi.SubItems.Add(lAS.ActionDate.ToString());
							// The tag column is blank for zero or negative tags, the same rows for
							// which double-click does nothing.
							lLvi.SubItems.Add((lAS.Tag > 0) ? lAS.Tag.ToString() : "");

							//set the group
							switch( lAS.Category )
							{
								// Rows reaching this switch have the selected category or pass
								// under "All", so each row with a known category is put into a
								// group that was added above; an unknown category leaves the row
								// without a group.
								case(LogCategory.INVOICE):
								{
									lLvi.Group = invoiceGroup;
									break;
								}
								case(LogCategory.CONTACT):
								{
									lLvi.Group = contactGroup;
									break;
								}
								case(LogCategory.POS):
								{
									lLvi.Group = posGroup;
									break;
								}								
								case(LogCategory.RESERVATION):
								{
									lLvi.Group = resGroup;
									break;
								}								
								case(LogCategory.SYSTEM):
								{
									lLvi.Group = systemGroup;
									break;
								}								
								case(LogCategory.TRANSACTION):
								{
									lLvi.Group = transGroup;
									break;
								}
								case(LogCategory.CONFERENCE):
								{
									lLvi.Group = conferenceGroup;
									break;
								}
								case(LogCategory.STOCK):
								{
									lLvi.Group = stockGroup;
									break;
								}
								case(LogCategory.RATES):
								{
									lLvi.Group = rateGroup;
									break;
								}
								case(LogCategory.ACCOUNT):
								{
									lLvi.Group = accountGroup;
									break;
								}
								case(LogCategory.REVIEWS):
								{
									lLvi.Group = reviewGroup;
									break;
								}
								case(LogCategory.HOUSEKEEPING):
								{
									lLvi.Group = housekeepingGroup;
									break;
								}
								case(LogCategory.AUTOCORRESPONCENCE):
								{
									lLvi.Group = autoCorGroup;
									break;
								}
							}
				
							//set the category
							if ( lAS.Category == LogCategory.POS )
							{
								// Sub-items are appended in column order (user, date, tag,
								// category, description), so this category text fills the fourth
								// column.
								lLvi.SubItems.Add("POS");
							}
							else if ( lAS.Category == LogCategory.RESERVATION )
							{
								lLvi.SubItems.Add("Reservation");
							}
							else if ( lAS.Category == LogCategory.SYSTEM )
							{
								lLvi.SubItems.Add("System");
							}
							else if ( lAS.Category == LogCategory.TRANSACTION )
							{
								lLvi.SubItems.Add("Transaction");
							}
							else if ( lAS.Category == LogCategory.CONTACT )
							{
								lLvi.SubItems.Add("Contact");
							}
							else if ( lAS.Category == LogCategory.INVOICE )
							{
								lLvi.SubItems.Add("Invoice");
							}
							else if ( lAS.Category == LogCategory.CONFERENCE )
							{
								lLvi.SubItems.Add("Conference");
							}
							else if ( lAS.Category == LogCategory.STOCK )
							{
								lLvi.SubItems.Add("Stock");
							}
							else if ( lAS.Category == LogCategory.RATES )
							{
								lLvi.SubItems.Add("Rates");
							}
							else if ( lAS.Category == LogCategory.ACCOUNT )
							{
								lLvi.SubItems.Add("Account");
							}
							else if ( lAS.Category == LogCategory.REVIEWS )
							{
								lLvi.SubItems.Add("Reviews");
							}
							else if ( lAS.Category == LogCategory.HOUSEKEEPING )
							{
								lLvi.SubItems.Add("Housekeeping");
							}
							else if ( lAS.Category == LogCategory.AUTOCORRESPONCENCE )
							{
								lLvi.SubItems.Add("Automated Correspondence");
							}
				
							//add the desc
							lLvi.SubItems.Add(lAS.Description);

							//set the tag
							lLvTag.Category = lAS.Category;
							lLvTag.Tag = lAS.Tag;
							// The struct is boxed into Tag here; listViewActivities_DoubleClick
							// unboxes it.
							lLvi.Tag = lLvTag;

							//finally add the item
							listViewActivities.Items.Add(lLvi);
						}
					}
				}
			}
			
			listViewActivities.EndUpdate();
		}

		/// <summary>
		/// Sorts through the shared sorter with a type chosen per column: column 1 (date) as dates,
		/// column 2 (tag) as numbers, all others as text.
		/// </summary>
		private void listViewActivities_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			SharedUtils.FennolioListViewSorterClass.dataType lType = SharedUtils.FennolioListViewSorterClass.dataType.datatypeChar;

			if ( e.Column == 1 )
			{
				lType = SharedUtils.FennolioListViewSorterClass.dataType.datatypeDate;
			}
			else if ( e.Column == 2 )
			{
				lType = SharedUtils.FennolioListViewSorterClass.dataType.datatypeNumber;
			}

			SharedUtils.FennolioListViewSorterClass.SortListView(sender, e.Column, lType);
		}

		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			packListView();
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void combox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( mIgnoreEvents )
			{
				return;
			}

			packListView();
		}

		/// <summary>
		/// Opens the record behind the first selected row, chosen by its category. Rows with a tag
		/// of zero or less, and rows in the POS, System, Stock, Rates, Housekeeping and Automated
		/// Correspondence categories, do nothing.
		/// </summary>
		private void listViewActivities_DoubleClick(object sender, System.EventArgs e)
		{
			if ( listViewActivities.SelectedItems == null || listViewActivities.SelectedItems.Count <= 0 )
			{
				return;
			}
		
			//get the selected reservation this appointment is in
			ListViewTag lLvTag = (ListViewTag)listViewActivities.SelectedItems[0].Tag;

			if ( lLvTag.Tag > 0 )
			{
				int lTag = lLvTag.Tag;
				if ( lLvTag.Category == LogCategory.RESERVATION )	
				{
                    // A Reservation row may refer to a conference reservation, which only the
                    // Conference application opens; other applications show a warning instead.
                    if (SdlDB.DBServer.IsConferenceReservation(lTag))
					{
						//conference reservation
						if ( SdlDB.CurrentApp == SdlDB.SdlApps.Conference )
						{
							//open the conference
							if ( openConfFunc != null )
							{
								openConfFunc(lTag);
							}
						}
						else
						{
							MessageBox.Show(this, SdlResources.getValue("strActLogNotConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}
					else
					{
						//hotel reservation
						if ( openResFunc != null )
						{
							openResFunc(lTag);
						}
					}
				}
				else if ( lLvTag.Category == LogCategory.CONFERENCE )
				{
					if ( SdlDB.CurrentApp == SdlDB.SdlApps.Conference )
					{
						//open the conference
						if ( openConfFunc != null )
						{
							openConfFunc(lTag);
						}
					}
					else
					{
						MessageBox.Show(this, SdlResources.getValue("strActLogNotConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
				else if ( lLvTag.Category == LogCategory.CONTACT )
				{
					//need to show the wait cursor
					Cursor.Current = Cursors.WaitCursor;

					//open the contact
					SuhContact lContacts = new SuhContact(lTag);
					// The contact dialog is modal and owned by this form; the wait cursor set
					// before construction is restored only after the dialog closes.
					lContacts.ShowDialog(this);

					//need to set the cursor back
					Cursor.Current = Cursors.Default;
				}
				else if ( lLvTag.Category == LogCategory.TRANSACTION )
				{
					if ( openTransFunc != null )
					{
						openTransFunc(lTag);
					}
				}
				else if ( lLvTag.Category == LogCategory.INVOICE )
				{
					//need to show the wait cursor
					Cursor.Current = Cursors.WaitCursor;

					//open the invoice
					SuhInvoiceSearch lInvoice = new SuhInvoiceSearch(lTag);
					lInvoice.ShowDialog(this);

					//need to set the cursor back
					Cursor.Current = Cursors.Default;
				}
				else if ( lLvTag.Category == LogCategory.ACCOUNT )
				{
					//need to show the wait cursor
					Cursor.Current = Cursors.WaitCursor;

					//show the account
					SuhAccount account = new SuhAccount(lTag);
					// Shown modally without an owner, unlike the contact and invoice dialogs.
					account.ShowDialog();

					//need to set the cursor back
					Cursor.Current = Cursors.Default;
				}
				else if ( lLvTag.Category == LogCategory.REVIEWS )
				{
					//need to show the wait cursor
					Cursor.Current = Cursors.WaitCursor;

					//show the reivew
					FennolioReviewForm reviewForm = new FennolioReviewForm(lTag);
					// The review form is constructed first and shown only if DoShow is true;
					// otherwise it is closed without being shown.
					if ( reviewForm.DoShow )
					{
						reviewForm.ShowDialog();
					}
					else
					{
						reviewForm.Close();
					}

					//need to set the cursor back
					Cursor.Current = Cursors.Default;
				}
			}
		}

		private void dateTimePickerSearchEnd_ValueChanged(object sender, System.EventArgs e)
		{
			checkDates();
		}

		private void dateTimePickerSearchStart_ValueChanged(object sender, System.EventArgs e)
		{
			checkDates();
		}

		/// <summary>
		/// Keeps the range ordered by comparing date parts only. For example start on the 10th and
		/// end on the 8th sets end to start's value; that assignment raises ValueChanged again,
		/// which finds the dates equal and stops.
		/// </summary>
		private void checkDates()
		{
			//check the dates to make sure the end date isn't before the start date
			if ( dateTimePickerSearchStart.Value.Date > dateTimePickerSearchEnd.Value.Date )
			{
				dateTimePickerSearchEnd.Value = dateTimePickerSearchStart.Value;
			}
		}

		/// <summary>
		/// Builds the report from the last fetched mActivities using the current user and category
		/// choices and the same tests as packListView. Date, ID and table name edits made since the
		/// last search take effect only after Search is clicked.
		/// </summary>
		private void buttonGenerateReport_Click(object sender, EventArgs e)
		{
			//valid mActivities?
			if ( mActivities == null )
			{
				return;
			}

			List<ActivityDetails> reportActivities = new List<ActivityDetails>();
			int lUserID = ((ComboStruct)comboBoxUsername.SelectedItem).ID;
			int lCatID = ((ComboStruct)comboBoxCategory.SelectedItem).ID;

			//loop thru all of the activities
			foreach( ActivityDetails lAS in mActivities )
			{
				if ( lAS.UserID == lUserID || lUserID <= 0 )
				{
					if ( lAS.Category == lCatID || lCatID < 0 )
					{
						reportActivities.Add(lAS);
					}
				}
			}

			//any to generate reports for?
			if ( reportActivities.Count > 0 )
			{
				// Reached only when at least one activity passed the filter.
				ZenviDex.FennolioActivityLog lActLog = new ZenviDex.FennolioActivityLog(false);
				lActLog.GenerateReport(reportActivities);
			}
		}

		private void checkBoxInclDates_CheckedChanged( object sender, EventArgs e )
		{
			ManageCheckGroupBox( checkBoxInclDates, groupBoxSearchOnDates );
		}

		/// <summary>
		/// On the first call, lifts the check box out of the group box into the group box's parent
		/// and records its offset inside the group box. It then places the check box at the group
		/// box's position plus that offset so it sits over the group box. Keeping it outside means
		/// disabling the group box, which disables its child controls, does not disable the check
		/// box that turns it back on.
		/// </summary>
		private void ManageCheckGroupBox( CheckBox pCheckBox, GroupBox pGroupBox )
		{
			if ( pCheckBox.Parent == pGroupBox )
			{
				pGroupBox.Parent.Controls.Add( pCheckBox );
				mCheckBoxStartX = pCheckBox.Left;
				mCheckBoxStartY = pCheckBox.Top;
			}

			// On later calls the Parent test fails, so only this repositioning and the Enabled
			// update run; BringToFront keeps the check box drawn above the group box.
			pCheckBox.Location = new Point( mCheckBoxStartX + pGroupBox.Left, mCheckBoxStartY + pGroupBox.Top );
			pCheckBox.BringToFront();

			pGroupBox.Enabled = pCheckBox.Checked;
		}
	}
}
