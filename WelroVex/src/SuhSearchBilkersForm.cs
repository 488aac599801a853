/*
 * Collects search criteria for undesirables, runs a remote search that returns a serialized byte
 * array, and lists the decoded records in a details list view. Each row keeps its contact ID in
 * the row's Tag. Double-clicking a row or pressing More Info reads that ID and opens a modal info
 * dialog for it. Every constructor must run InitializeComponent and then Initialize before any
 * field is set. Clear All resets every criterion to the same state Initialize leaves it in and
 * empties the result list.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

using LANREVO;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using SdlCountry = BelraBex.SdlCountry;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Form to search for undesirables.
	/// </summary>
	public class SuhSearchBilkersForm : JalvaVel.FormTemplate
	{
		#region Variables
		/// <summary>
		/// Criteria fields hold a copy of the control values taken at the start of each search;
		/// only buttonSearch_Click reads or writes them.
		/// </summary>
		private string FirstName;
		private string LastName;
		private string IDNumber;
		private string PassportNumber;
		private string Nationality;
		private string offenceDescription;
        
        private string Category;
        private string CaseNumber;
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox OffenceDescription;
        private System.Windows.Forms.GroupBox SearchGroupBox;
        private System.Windows.Forms.TextBox FirstnameTxt;
        private System.Windows.Forms.TextBox SurnameTxt;
        private System.Windows.Forms.Label GDFirstNamelabel;
        private System.Windows.Forms.Label GDSurnamelabel;
        private System.Windows.Forms.TextBox PassportTextBox;
        private System.Windows.Forms.TextBox IDTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox ComboBoxCountry;
        private System.Windows.Forms.Label NationalityLabel;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label IDLabel;
        private System.Windows.Forms.Button Closebutton;
        private System.Windows.Forms.ComboBox comboBoxOffenceCategory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.GroupBox groupBoxSearchResults;
        private System.Windows.Forms.ListView BilkerListView;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderSurname;
        private System.Windows.Forms.ColumnHeader columnHeaderAlias1;
        private System.Windows.Forms.ColumnHeader columnHeaderAlias2;
        private System.Windows.Forms.ColumnHeader columnHeaderAlias3;
        private System.Windows.Forms.ColumnHeader columnHeaderAlias4;
        private System.Windows.Forms.ColumnHeader columnHeaderAlias5;
        private System.Windows.Forms.ColumnHeader columnHeaderCategory;
        private System.Windows.Forms.ColumnHeader columnHeaderOffence;
        private System.Windows.Forms.ColumnHeader columnHeaderVenueReporting;
        private System.Windows.Forms.ColumnHeader columnHeaderDateReported;
        private System.Windows.Forms.Label labelCaseNumber;
        private System.Windows.Forms.TextBox textBoxCaseNumber;
        private System.Windows.Forms.ColumnHeader columnHeaderCaseNumber;
        private System.Windows.Forms.ToolTip toolTipImage;
        private Label label2;
        private Button buttonMoreInfo;
        private Button buttonClear;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SuhSearchBilkersForm()
		{
			// InitializeComponent must come first because Initialize configures the combo boxes it
			// creates.
			InitializeComponent();

			Initialize();
		}

        /// <summary>
        /// Constructor with arguments
        /// </summary>
        /// <param name="pFirstName"></param>
        /// <param name="pLastName"></param>
        /// <param name="pIDNumber"></param>
        /// <param name="pPassportNumber"></param>
        /// <param name="pSelectedCountryID"></param>
        public SuhSearchBilkersForm(
            string pFirstName,
            string pLastName,
            string pIDNumber,
            string pPassportNumber,
            int pSelectedCountryID)
        {
            InitializeComponent();

            Initialize();

            // Prefilling has to follow Initialize, which resets the country selection to index 0
            // and would otherwise overwrite the value passed in.
            FirstnameTxt.Text = pFirstName;
            SurnameTxt.Text = pLastName;
            IDTextBox.Text = pIDNumber;
            PassportTextBox.Text = pPassportNumber;
            // The country is matched by ID because Initialize sets the combo's ValueMember to
            // "ID".
            ComboBoxCountry.SelectedValue = pSelectedCountryID;
            // Gives the Search button focus so the user can start the prefilled search straight
            // away.
            buttonSearch.Select();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize controls
        /// </summary>
        private void Initialize()
        {
            // Index 0 of the category list is "All".
            comboBoxOffenceCategory.SelectedIndex = 0;
            ComboBoxCountry.DataSource = SdlCache.Countries;
            // With ID as the value member, SelectedValue is the country ID, which the search casts
            // to int and the second constructor sets directly.
            ComboBoxCountry.ValueMember = "ID";
            ComboBoxCountry.DisplayMember = "Name";
            ComboBoxCountry.SelectedIndex = 0;
        }
        #endregion
        
        #region Search Events
		/// <summary>
		/// Builds the criteria, calls the server, and replaces the result list with the
		/// deserialized records. Any exception on the way is caught below and reported with a
		/// generic message.
		/// </summary>
		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Check if has internet access
				if (!SdlDB.IsConnectedToInternet())
				{
					MessageBox.Show(this, 
						SdlResources.getValue("strConnectInt"), 
						SdlResources.getValue("strNoIntCon"), 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Error);
					// Returning here leaves the previous results in the list and the cursor
					// unchanged.
					return;
				}

				// Set wait cursor
				Cursor.Current = Cursors.WaitCursor; 
			
				FirstName = FirstnameTxt.Text;
				LastName = SurnameTxt.Text;
				IDNumber = IDTextBox.Text;
				PassportNumber = PassportTextBox.Text;

                // The selected ID is turned back into a country so that its Name, not its ID, is
                // sent as the nationality.
                SdlCountry country = SdlCache.CountryGet((int)ComboBoxCountry.SelectedValue);
				Nationality = country.Name;
                
				offenceDescription = OffenceDescription.Text;            
				// The category is sent as the display text, for example "All" or "Runner".
				Category = comboBoxOffenceCategory.SelectedItem.ToString();
                CaseNumber = textBoxCaseNumber.Text;

				MemoryStream stream = null;
				// The list is cleared before the call, so a search that returns false leaves it
				// empty rather than showing stale rows.
				BilkerListView.BeginUpdate();
				BilkerListView.Items.Clear();

				Byte[] bytes = null;

				// The server returns success as a bool and the payload through the out parameter;
				// rows are added only when it returns true.
				if(SdlDB.PMS2WEB.SearchBilkers(FirstName,LastName,IDNumber,PassportNumber,Nationality,offenceDescription,Category,CaseNumber, out bytes))
				{
					SdlBilkers[] Bilker = null;
					stream = new MemoryStream(bytes);

					BinaryFormatter formatter = new BinaryFormatter();
					// The binder is assigned before Deserialize, so type resolution for the
					// payload goes through it.
					formatter.Binder = new LanteLio.ServiceBufferBinder();
					Bilker = (SdlBilkers[])formatter.Deserialize(stream);

					stream.Close();

					// Display found undesirables
					if (Bilker != null)
					{
						ListViewItem lvi;
						// Sub-items are added in the same order as the twelve column headers:
						// name, surname, five aliases, category, offence, venue, date and case
						// number. Reordering either side misaligns the columns.
						foreach(SdlBilkers b in Bilker)
						{
							lvi = new ListViewItem(b.FirstName);
							lvi.SubItems.Add(b.LastName);
							lvi.SubItems.Add(b.Alias1);
							lvi.SubItems.Add(b.Alias2);
							lvi.SubItems.Add(b.Alias3);
							lvi.SubItems.Add(b.Alias4);
							lvi.SubItems.Add(b.Alias5);
							lvi.SubItems.Add(b.Category);
							lvi.SubItems.Add(b.Offence);
							lvi.SubItems.Add(b.VenueName);
							lvi.SubItems.Add(b.DateCreated.ToShortDateString());
							lvi.SubItems.Add(b.CaseNumber);
                            // showMoreInfo reads this Tag back as an int contact ID.
                            lvi.Tag = b.Row_ContactID;
							BilkerListView.Items.Add(lvi);
						}
					}
				}

				// Paired with the BeginUpdate above; without it the list stops repainting.
				BilkerListView.EndUpdate();

				// Restore default cursor
				Cursor.Current = Cursors.Default;
			}
			catch
			{
				// Reached by failures anywhere in the try block. It restores list drawing and the
				// cursor before showing the error.
				BilkerListView.EndUpdate();

				// Restore default cursor
				Cursor.Current = Cursors.Default;

				MessageBox.Show(this, 
					SdlResources.getValue("strErrComServer"), 
					SdlResources.getValue("strErr"), 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Error); 
			}
		}    
        #endregion

        #region Show More Info
        private void BilkerListView_DoubleClick(object sender, EventArgs e)
        {
            showMoreInfo();
        }

        private void buttonMoreInfo_Click(object sender, EventArgs e)
        {
            showMoreInfo();
        }

        /// <summary>
        /// Shows more infomation on selected undersirable
        /// </summary>
        private void showMoreInfo()
        {
            // Check if has list items
            if (BilkerListView.SelectedItems.Count <= 0)
                return;

            // Check if has a contact id
            if (BilkerListView.SelectedItems[0].Tag == null)
                return;

            // Check if has valid contact id
            if ((int)BilkerListView.SelectedItems[0].Tag <= 0)
                return;

            // Display more info for selected contact
            int contactID = (int)BilkerListView.SelectedItems[0].Tag;
            // ShowDialog is modal and owned by this form, so control returns here only after the
            // info dialog closes.
            SuhBilkerInfo frm = new SuhBilkerInfo(contactID);
            frm.ShowDialog(this);
        }
        #endregion

        private void buttonClear_Click(object sender, EventArgs e)
        {
            clearAll();
        }

        private void clearAll()
        {
            FirstnameTxt.Text = "";
            SurnameTxt.Text = "";
            // Matches the state Initialize sets: the first country and the "All" category.
            ComboBoxCountry.SelectedIndex = 0;
            IDTextBox.Text = "";
            PassportTextBox.Text = "";
            comboBoxOffenceCategory.SelectedIndex = 0;
            textBoxCaseNumber.Text = "";
            OffenceDescription.Text = "";

            // The clear is wrapped in Begin/EndUpdate so the list redraws once.
            BilkerListView.BeginUpdate();
            BilkerListView.Items.Clear();
            BilkerListView.EndUpdate();
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Managed components such as the tooltip are released only on explicit disposal, not
			// from a finalizer.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OffenceDescription = new System.Windows.Forms.TextBox();
            this.SearchGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonClear = new System.Windows.Forms.Button();
            this.labelCaseNumber = new System.Windows.Forms.Label();
            this.textBoxCaseNumber = new System.Windows.Forms.TextBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.FirstnameTxt = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SurnameTxt = new System.Windows.Forms.TextBox();
            this.comboBoxOffenceCategory = new System.Windows.Forms.ComboBox();
            this.GDFirstNamelabel = new System.Windows.Forms.Label();
            this.GDSurnamelabel = new System.Windows.Forms.Label();
            this.NationalityLabel = new System.Windows.Forms.Label();
            this.PassportTextBox = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.ComboBoxCountry = new System.Windows.Forms.ComboBox();
            this.IDTextBox = new System.Windows.Forms.TextBox();
            this.IDLabel = new System.Windows.Forms.Label();
            this.Closebutton = new System.Windows.Forms.Button();
            this.groupBoxSearchResults = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.BilkerListView = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSurname = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAlias1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAlias2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAlias3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAlias4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAlias5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderOffence = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderVenueReporting = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDateReported = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCaseNumber = new System.Windows.Forms.ColumnHeader();
            this.toolTipImage = new System.Windows.Forms.ToolTip(this.components);
            this.buttonMoreInfo = new System.Windows.Forms.Button();
            this.SearchGroupBox.SuspendLayout();
            this.groupBoxSearchResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // OffenceDescription
            // 
            this.OffenceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.OffenceDescription.Location = new System.Drawing.Point(408, 70);
            this.OffenceDescription.Multiline = true;
            this.OffenceDescription.Name = "OffenceDescription";
            this.OffenceDescription.Size = new System.Drawing.Size(208, 46);
            this.OffenceDescription.TabIndex = 8;
            // 
            // SearchGroupBox
            // 
            this.SearchGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.SearchGroupBox.Controls.Add(this.buttonClear);
            this.SearchGroupBox.Controls.Add(this.labelCaseNumber);
            this.SearchGroupBox.Controls.Add(this.textBoxCaseNumber);
            this.SearchGroupBox.Controls.Add(this.buttonSearch);
            this.SearchGroupBox.Controls.Add(this.FirstnameTxt);
            this.SearchGroupBox.Controls.Add(this.OffenceDescription);
            this.SearchGroupBox.Controls.Add(this.label3);
            this.SearchGroupBox.Controls.Add(this.label1);
            this.SearchGroupBox.Controls.Add(this.SurnameTxt);
            this.SearchGroupBox.Controls.Add(this.comboBoxOffenceCategory);
            this.SearchGroupBox.Controls.Add(this.GDFirstNamelabel);
            this.SearchGroupBox.Controls.Add(this.GDSurnamelabel);
            this.SearchGroupBox.Controls.Add(this.NationalityLabel);
            this.SearchGroupBox.Controls.Add(this.PassportTextBox);
            this.SearchGroupBox.Controls.Add(this.label13);
            this.SearchGroupBox.Controls.Add(this.ComboBoxCountry);
            this.SearchGroupBox.Controls.Add(this.IDTextBox);
            this.SearchGroupBox.Controls.Add(this.IDLabel);
            this.SearchGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.SearchGroupBox.Location = new System.Drawing.Point(106, 12);
            this.SearchGroupBox.Name = "SearchGroupBox";
            this.SearchGroupBox.Size = new System.Drawing.Size(622, 152);
            this.SearchGroupBox.TabIndex = 0;
            this.SearchGroupBox.TabStop = false;
            this.SearchGroupBox.Text = "Search";
            // 
            // buttonClear
            // 
            this.buttonClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonClear.Location = new System.Drawing.Point(521, 122);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(95, 25);
            this.buttonClear.TabIndex = 9;
            this.buttonClear.Text = "Clear All";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // labelCaseNumber
            // 
            this.labelCaseNumber.AutoSize = true;
            this.labelCaseNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelCaseNumber.Location = new System.Drawing.Point(325, 46);
            this.labelCaseNumber.Name = "labelCaseNumber";
            this.labelCaseNumber.Size = new System.Drawing.Size(77, 13);
            this.labelCaseNumber.TabIndex = 407;
            this.labelCaseNumber.Text = "Case Number :";
            // 
            // textBoxCaseNumber
            // 
            this.textBoxCaseNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxCaseNumber.Location = new System.Drawing.Point(408, 43);
            this.textBoxCaseNumber.Name = "textBoxCaseNumber";
            this.textBoxCaseNumber.Size = new System.Drawing.Size(208, 20);
            this.textBoxCaseNumber.TabIndex = 7;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonSearch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonSearch.Location = new System.Drawing.Point(408, 122);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(95, 25);
            this.buttonSearch.TabIndex = 10;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // FirstnameTxt
            // 
            this.FirstnameTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.FirstnameTxt.Location = new System.Drawing.Point(83, 17);
            this.FirstnameTxt.Name = "FirstnameTxt";
            this.FirstnameTxt.Size = new System.Drawing.Size(205, 20);
            this.FirstnameTxt.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(294, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 33);
            this.label3.TabIndex = 397;
            this.label3.Text = "Offence Description :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(294, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 20);
            this.label1.TabIndex = 404;
            this.label1.Text = "Offence Category :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SurnameTxt
            // 
            this.SurnameTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.SurnameTxt.Location = new System.Drawing.Point(83, 43);
            this.SurnameTxt.Name = "SurnameTxt";
            this.SurnameTxt.Size = new System.Drawing.Size(205, 20);
            this.SurnameTxt.TabIndex = 2;
            // 
            // comboBoxOffenceCategory
            // 
            this.comboBoxOffenceCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOffenceCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.comboBoxOffenceCategory.ItemHeight = 13;
            this.comboBoxOffenceCategory.Items.AddRange(new object[] {
            "All",
            "Criminal",
            "Runner",
            "Undesirable"});
            this.comboBoxOffenceCategory.Location = new System.Drawing.Point(408, 17);
            this.comboBoxOffenceCategory.Name = "comboBoxOffenceCategory";
            this.comboBoxOffenceCategory.Size = new System.Drawing.Size(120, 21);
            this.comboBoxOffenceCategory.TabIndex = 6;
            // 
            // GDFirstNamelabel
            // 
            this.GDFirstNamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.GDFirstNamelabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GDFirstNamelabel.Location = new System.Drawing.Point(6, 16);
            this.GDFirstNamelabel.Name = "GDFirstNamelabel";
            this.GDFirstNamelabel.Size = new System.Drawing.Size(71, 20);
            this.GDFirstNamelabel.TabIndex = 188;
            this.GDFirstNamelabel.Text = "First Name :";
            this.GDFirstNamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GDSurnamelabel
            // 
            this.GDSurnamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.GDSurnamelabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GDSurnamelabel.Location = new System.Drawing.Point(9, 42);
            this.GDSurnamelabel.Name = "GDSurnamelabel";
            this.GDSurnamelabel.Size = new System.Drawing.Size(68, 20);
            this.GDSurnamelabel.TabIndex = 189;
            this.GDSurnamelabel.Text = "Last Name :";
            this.GDSurnamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NationalityLabel
            // 
            this.NationalityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.NationalityLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NationalityLabel.Location = new System.Drawing.Point(6, 68);
            this.NationalityLabel.Name = "NationalityLabel";
            this.NationalityLabel.Size = new System.Drawing.Size(71, 20);
            this.NationalityLabel.TabIndex = 395;
            this.NationalityLabel.Text = "Nationality :";
            this.NationalityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PassportTextBox
            // 
            this.PassportTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.PassportTextBox.Location = new System.Drawing.Point(83, 122);
            this.PassportTextBox.Name = "PassportTextBox";
            this.PassportTextBox.Size = new System.Drawing.Size(205, 20);
            this.PassportTextBox.TabIndex = 5;
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label13.Location = new System.Drawing.Point(6, 121);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(74, 20);
            this.label13.TabIndex = 398;
            this.label13.Text = "Passport No :";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ComboBoxCountry
            // 
            this.ComboBoxCountry.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ComboBoxCountry.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ComboBoxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxCountry.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ComboBoxCountry.ItemHeight = 13;
            this.ComboBoxCountry.Location = new System.Drawing.Point(83, 69);
            this.ComboBoxCountry.Name = "ComboBoxCountry";
            this.ComboBoxCountry.Size = new System.Drawing.Size(205, 21);
            this.ComboBoxCountry.TabIndex = 3;
            // 
            // IDTextBox
            // 
            this.IDTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.IDTextBox.Location = new System.Drawing.Point(83, 96);
            this.IDTextBox.Name = "IDTextBox";
            this.IDTextBox.Size = new System.Drawing.Size(205, 20);
            this.IDTextBox.TabIndex = 4;
            // 
            // IDLabel
            // 
            this.IDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.IDLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.IDLabel.Location = new System.Drawing.Point(6, 94);
            this.IDLabel.Name = "IDLabel";
            this.IDLabel.Size = new System.Drawing.Size(71, 20);
            this.IDLabel.TabIndex = 396;
            this.IDLabel.Text = "Identity No :";
            this.IDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Closebutton
            // 
            this.Closebutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Closebutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Closebutton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.Closebutton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Closebutton.Location = new System.Drawing.Point(727, 536);
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Size = new System.Drawing.Size(95, 25);
            this.Closebutton.TabIndex = 3;
            this.Closebutton.Text = "Close";
            // 
            // groupBoxSearchResults
            // 
            this.groupBoxSearchResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSearchResults.Controls.Add(this.label2);
            this.groupBoxSearchResults.Controls.Add(this.BilkerListView);
            this.groupBoxSearchResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxSearchResults.Location = new System.Drawing.Point(12, 170);
            this.groupBoxSearchResults.Name = "groupBoxSearchResults";
            this.groupBoxSearchResults.Size = new System.Drawing.Size(810, 360);
            this.groupBoxSearchResults.TabIndex = 1;
            this.groupBoxSearchResults.TabStop = false;
            this.groupBoxSearchResults.Text = "Search Results";
            this.toolTipImage.SetToolTip(this.groupBoxSearchResults, "Double-click on undesirable to view photo\'s.");
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(96, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(242, 13);
            this.label2.TabIndex = 394;
            this.label2.Text = "(Double-click on undesirable for more information.)";
            // 
            // BilkerListView
            // 
            this.BilkerListView.AllowColumnReorder = true;
            this.BilkerListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BilkerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSurname,
            this.columnHeaderAlias1,
            this.columnHeaderAlias2,
            this.columnHeaderAlias3,
            this.columnHeaderAlias4,
            this.columnHeaderAlias5,
            this.columnHeaderCategory,
            this.columnHeaderOffence,
            this.columnHeaderVenueReporting,
            this.columnHeaderDateReported,
            this.columnHeaderCaseNumber});
            this.BilkerListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.BilkerListView.FullRowSelect = true;
            this.BilkerListView.GridLines = true;
            this.BilkerListView.HideSelection = false;
            this.BilkerListView.Location = new System.Drawing.Point(6, 19);
            this.BilkerListView.MultiSelect = false;
            this.BilkerListView.Name = "BilkerListView";
            this.BilkerListView.Size = new System.Drawing.Size(798, 335);
            this.BilkerListView.TabIndex = 0;
            this.toolTipImage.SetToolTip(this.BilkerListView, "Double-click on undesirable to view photo\'s.");
            this.BilkerListView.UseCompatibleStateImageBehavior = false;
            this.BilkerListView.View = System.Windows.Forms.View.Details;
            this.BilkerListView.DoubleClick += new System.EventHandler(this.BilkerListView_DoubleClick);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            this.columnHeaderName.Width = 90;
            // 
            // columnHeaderSurname
            // 
            this.columnHeaderSurname.Text = "Surname";
            this.columnHeaderSurname.Width = 120;
            // 
            // columnHeaderAlias1
            // 
            this.columnHeaderAlias1.Text = "Alias 1";
            this.columnHeaderAlias1.Width = 90;
            // 
            // columnHeaderAlias2
            // 
            this.columnHeaderAlias2.Text = "Alias 2";
            this.columnHeaderAlias2.Width = 90;
            // 
            // columnHeaderAlias3
            // 
            this.columnHeaderAlias3.Text = "Alias 3";
            this.columnHeaderAlias3.Width = 90;
            // 
            // columnHeaderAlias4
            // 
            this.columnHeaderAlias4.Text = "Alias 4";
            this.columnHeaderAlias4.Width = 90;
            // 
            // columnHeaderAlias5
            // 
            this.columnHeaderAlias5.Text = "Alias 5";
            this.columnHeaderAlias5.Width = 90;
            // 
            // columnHeaderCategory
            // 
            this.columnHeaderCategory.Text = "Category";
            this.columnHeaderCategory.Width = 90;
            // 
            // columnHeaderOffence
            // 
            this.columnHeaderOffence.Text = "Offence";
            this.columnHeaderOffence.Width = 150;
            // 
            // columnHeaderVenueReporting
            // 
            this.columnHeaderVenueReporting.Text = "Venue Reporting";
            this.columnHeaderVenueReporting.Width = 120;
            // 
            // columnHeaderDateReported
            // 
            this.columnHeaderDateReported.Text = "Date Reported";
            this.columnHeaderDateReported.Width = 90;
            // 
            // columnHeaderCaseNumber
            // 
            this.columnHeaderCaseNumber.Text = "Case Number";
            this.columnHeaderCaseNumber.Width = 90;
            // 
            // buttonMoreInfo
            // 
            this.buttonMoreInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMoreInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonMoreInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonMoreInfo.Location = new System.Drawing.Point(626, 536);
            this.buttonMoreInfo.Name = "buttonMoreInfo";
            this.buttonMoreInfo.Size = new System.Drawing.Size(95, 25);
            this.buttonMoreInfo.TabIndex = 2;
            this.buttonMoreInfo.Text = "More Info";
            this.buttonMoreInfo.Click += new System.EventHandler(this.buttonMoreInfo_Click);
            // 
            // SuhSearchBilkersForm
            // 
            this.AcceptButton = this.buttonSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 573);
            this.Controls.Add(this.Closebutton);
            this.Controls.Add(this.buttonMoreInfo);
            this.Controls.Add(this.groupBoxSearchResults);
            this.Controls.Add(this.SearchGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new System.Drawing.Size(800, 561);
            this.Name = "SuhSearchBilkersForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Search Undesirables";
            this.SearchGroupBox.ResumeLayout(false);
            this.SearchGroupBox.PerformLayout();
            this.groupBoxSearchResults.ResumeLayout(false);
            this.groupBoxSearchResults.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
