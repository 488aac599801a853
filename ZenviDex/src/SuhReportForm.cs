/*
 * Shows the report catalogue as a tree, runs the report that the user double-clicks, and under the
 * All filter lets an operator keep named favourite groups of reports for any active user. The
 * constructor calls initialize, which picks the filter and fills the trees through loadReports,
 * then loadUsers and the combo box selection. Report nodes carry their ReportInfo in Tag, and
 * favourite header nodes carry a group ID. The catalogue sits in a static list filled from the
 * server when it is empty, while mReportFavorites holds the groups being edited. Each favourite
 * edit calls the server, after which loadFavorites rebuilds CustomTreeView, and runReport maps a
 * report ID to a report dialog after setting the shared output format.
 */
using System ;
using System.Drawing ;
using System.Collections.Generic ;
using System.ComponentModel ;
using System.Windows.Forms ;

using JalvaVel ;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;


using Newtonsoft.Json ;
using DorraVan;



namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// Report menu dialog. In the All filter it shows the full report tree with editable favourite
    /// groups for a chosen user; any other filter shows one read-only tree of reports or
    /// favourites.
    /// </summary>
    public class SuhReportForm : FormTemplate
    {
      
        /// <summary>
        /// Static, so the report list is fetched from the server once and shared by every instance
        /// of this form for the rest of the process. createReports appends to it, so it is only
        /// called while the list is empty.
        /// </summary>
        private static List<BelraBex.Structs.ReportInfo> mReportsArray = new List<BelraBex.Structs.ReportInfo>();
        /// <summary>
        /// Chooses which reports are listed and whether the favourite editing controls are shown.
        /// It is set once per form in initialize.
        /// </summary>
        ReportFilter mFilter;
        /// <summary>
        /// Favourite groups of the user picked in UsersComboBox, or of the active user in the
        /// Favourites filter. The Add, Remove and header buttons edit this object and then save it.
        /// </summary>
        SdlReportFavorites mReportFavorites = new SdlReportFavorites();
        /// <summary>
        /// Text of the favourite header to select again after loadFavorites rebuilds the tree.
        /// Empty means no header is restored.
        /// </summary>
        String mLastSelected = string.Empty;
        /// <summary>
        /// Venue returned by GetActiveVenue when initialize runs. It keeps its default value when
        /// the database is inactive, because the constructor then returns before initialize.
        /// </summary>
        SdlVenueInfo mActiveVenue;
       
        /// <summary>
        /// User entry for UsersComboBox. ToString gives the display text, which the Sorted combo
        /// box also uses for ordering.
        /// </summary>
        private struct ComboStruct
        {
            /// <summary>
            /// User ID sent to the server when this entry's favourites are loaded or saved.
            /// </summary>
            public int mID;
            /// <summary>
            /// Display name from SdlCache.DisplayName. Along with mID, it takes part in the
            /// by-value match that initialize uses to select the active user.
            /// </summary>
            public string mDesc;
            /// <summary>
            /// The combo box displays and sorts by this text.
            /// </summary>
            public override string ToString()
            {
                return this.mDesc;
            }
        }

        private System.Windows.Forms.Button CloseButton;
         private System.Windows.Forms.Button RemoveHeaderButton;
         private System.Windows.Forms.Button AddHeaderButton;
         private System.Windows.Forms.Button RemoveButton;
         private System.Windows.Forms.Button AddButton;
         private System.Windows.Forms.GroupBox DescriptionGroupBox;
         /// <summary>
         /// Browser, CSV and Excel together pick the output format that runReport writes to the
         /// shared FennolioExcelApplication1 field. Excel starts checked, so it is the format used
         /// until the user changes it.
         /// </summary>
         private System.Windows.Forms.RadioButton BrowserRadioButton;
         private System.Windows.Forms.RadioButton ExcelRadioButton;
         /// <summary>
         /// Full catalogue grouped by header. Only the All filter uses it; initialize hides it
         /// under every other filter.
         /// </summary>
         private System.Windows.Forms.TreeView ReportTreeView;
         /// <summary>
         /// Holds a user's favourite groups under the All and Favourites filters, and the filtered
         /// catalogue under the other filters, so the meaning of its nodes depends on mFilter.
         /// </summary>
         private System.Windows.Forms.TreeView CustomTreeView;
         /// <summary>
         /// Lists active users only. Its selection decides whose favourites are loaded, and every
         /// save or header edit goes to the selected user's ID.
         /// </summary>
         private System.Windows.Forms.ComboBox UsersComboBox;
         private System.Windows.Forms.Label UserLabel;
         /// <summary>
         /// Read-only pane that showDescription fills with either the selected report's description
         /// or the default help text.
         /// </summary>
         private System.Windows.Forms.RichTextBox DescriptionRichTextBox;
         private System.ComponentModel.Container components = null;
         private Button RenameHeaderButton;
        private RadioButton CSVRadioButton;

        /// <summary>
        /// If the database is not active, the form opens with empty trees, because the filter and
        /// the report list are never loaded.
        /// </summary>
        public SuhReportForm(BelraBex.Enums.ReportFilter filter)
        {
            // Builds the controls before the database check, so the dialog can still be shown,
            // with empty trees, when the database is inactive.
            InitializeComponent();
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }            
            
            // Reached only with an active database. It loads the trees, and under All it also
            // loads the users and the favourites.
            initialize(filter);
        }



        /// <summary>
        /// Order matters here. The description is reset first, and mFilter must be set before
        /// loadReports, which branches on it.
        /// </summary>
        private void initialize(BelraBex.Enums.ReportFilter filter)
        {
            // Fetched first, before any tree is built, and kept in mActiveVenue for the life of
            // the form.
            mActiveVenue = SdlDB.DBServer.GetActiveVenue();        
            
            // Puts the default help text in the description pane, because no node is selected yet.
            removeObjects();
            
            mFilter = filter;

            if (mFilter == BelraBex.Enums.ReportFilter.All)
            {
                // Loads the full tree before the users. Selecting the user below raises
                // SelectedIndexChanged, which loads that user's favourites into CustomTreeView.
                loadReports();
                // The combo box is Sorted, so users appear by display name rather than in the
                // order of the cached user list.
                loadUsers();

                // Builds a value equal to the entry loadUsers created for the active user, so that
                // assigning it to SelectedItem can find that entry.
                ComboStruct cs = new ComboStruct();
                cs.mID = SdlCache.ActiveUser.UserID;
                cs.mDesc = SdlCache.DisplayName(SdlCache.ActiveUser.UserID);
                // ComboStruct is a struct, so the match is by value. It selects the item whose ID
                // and display name both equal the active user's. If no active entry matches,
                // nothing is selected and no favourites are loaded.
                UsersComboBox.SelectedItem = cs;
            }
            else
            {
                // Outside the All filter, favourites cannot be edited. Only CustomTreeView stays
                // visible, and loadReports fills it with either the filtered reports or the active
                // user's favourites.
                AddButton.Visible = false;
                RemoveButton.Visible = false;
                ReportTreeView.Visible = false;
                AddHeaderButton.Visible = false;
                RemoveHeaderButton.Visible = false;
                RenameHeaderButton.Visible = false;
                UsersComboBox.Visible = false;
                UserLabel.Visible = false;
                // Stretches the remaining tree and narrows the form to fill the space left by the
                // hidden controls.
                CustomTreeView.Height = 360;
                this.Width = 375;

                // mFilter is not All here, so loadReports fills CustomTreeView with the filtered
                // catalogue, or with the active user's groups for the Favourites filter.
                loadReports();
            }
        }



        /// <summary>
        /// Designer-generated disposal of the component container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
           
            base.Dispose(disposing);
        }



        /// <summary>
        /// Designer layout: text, sizes and positions come from the form's resources, and the
        /// button, tree and combo box handlers are attached here. HideSelection is off on both
        /// trees, so the selected node stays highlighted while a button has focus, which matters
        /// because Add reads a selection in each tree. The combo box is a DropDownList, so only
        /// listed users can be chosen.
        /// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhReportForm));
            this.CloseButton = new System.Windows.Forms.Button();
            this.RemoveHeaderButton = new System.Windows.Forms.Button();
            this.AddHeaderButton = new System.Windows.Forms.Button();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.DescriptionGroupBox = new System.Windows.Forms.GroupBox();
            this.CSVRadioButton = new System.Windows.Forms.RadioButton();
            this.DescriptionRichTextBox = new System.Windows.Forms.RichTextBox();
            this.BrowserRadioButton = new System.Windows.Forms.RadioButton();
            this.ExcelRadioButton = new System.Windows.Forms.RadioButton();
            this.ReportTreeView = new System.Windows.Forms.TreeView();
            this.CustomTreeView = new System.Windows.Forms.TreeView();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.UserLabel = new System.Windows.Forms.Label();
            this.RenameHeaderButton = new System.Windows.Forms.Button();
            this.DescriptionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // RemoveHeaderButton
            // 
            resources.ApplyResources(this.RemoveHeaderButton, "RemoveHeaderButton");
            this.RemoveHeaderButton.Name = "RemoveHeaderButton";
            this.RemoveHeaderButton.Click += new System.EventHandler(this.RemoveHeaderButton_Click);
            // 
            // AddHeaderButton
            // 
            resources.ApplyResources(this.AddHeaderButton, "AddHeaderButton");
            this.AddHeaderButton.Name = "AddHeaderButton";
            this.AddHeaderButton.Click += new System.EventHandler(this.AddHeaderButton_Click);
            // 
            // RemoveButton
            // 
            resources.ApplyResources(this.RemoveButton, "RemoveButton");
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddButton
            // 
            resources.ApplyResources(this.AddButton, "AddButton");
            this.AddButton.Name = "AddButton";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // DescriptionGroupBox
            // 
            resources.ApplyResources(this.DescriptionGroupBox, "DescriptionGroupBox");
            this.DescriptionGroupBox.Controls.Add(this.CSVRadioButton);
            this.DescriptionGroupBox.Controls.Add(this.DescriptionRichTextBox);
            this.DescriptionGroupBox.Controls.Add(this.BrowserRadioButton);
            this.DescriptionGroupBox.Controls.Add(this.ExcelRadioButton);
            this.DescriptionGroupBox.Name = "DescriptionGroupBox";
            this.DescriptionGroupBox.TabStop = false;
            // 
            // CSVRadioButton
            // 
            resources.ApplyResources(this.CSVRadioButton, "CSVRadioButton");
            this.CSVRadioButton.Name = "CSVRadioButton";
            // 
            // DescriptionRichTextBox
            // 
            resources.ApplyResources(this.DescriptionRichTextBox, "DescriptionRichTextBox");
            this.DescriptionRichTextBox.BackColor = System.Drawing.Color.White;
            this.DescriptionRichTextBox.Name = "DescriptionRichTextBox";
            this.DescriptionRichTextBox.ReadOnly = true;
            // 
            // BrowserRadioButton
            // 
            resources.ApplyResources(this.BrowserRadioButton, "BrowserRadioButton");
            this.BrowserRadioButton.Name = "BrowserRadioButton";
            // 
            // ExcelRadioButton
            // 
            this.ExcelRadioButton.Checked = true;
            resources.ApplyResources(this.ExcelRadioButton, "ExcelRadioButton");
            this.ExcelRadioButton.Name = "ExcelRadioButton";
            this.ExcelRadioButton.TabStop = true;
            // 
            // ReportTreeView
            // 
            this.ReportTreeView.HideSelection = false;
            resources.ApplyResources(this.ReportTreeView, "ReportTreeView");
            this.ReportTreeView.ItemHeight = 16;
            this.ReportTreeView.Name = "ReportTreeView";
            this.ReportTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ReportTreeView_AfterSelect);
            this.ReportTreeView.DoubleClick += new System.EventHandler(this.ReportTreeView_DoubleClick);
            // 
            // CustomTreeView
            // 
            this.CustomTreeView.HideSelection = false;
            resources.ApplyResources(this.CustomTreeView, "CustomTreeView");
            this.CustomTreeView.ItemHeight = 16;
            this.CustomTreeView.Name = "CustomTreeView";
            this.CustomTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.CustomTreeView_AfterSelect);
            this.CustomTreeView.DoubleClick += new System.EventHandler(this.CustomTreeView_DoubleClick);
            // 
            // UsersComboBox
            // 
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.UsersComboBox, "UsersComboBox");
            this.UsersComboBox.Name = "UsersComboBox";
            this.UsersComboBox.Sorted = true;
            this.UsersComboBox.SelectedIndexChanged += new System.EventHandler(this.UsersComboBox_SelectedIndexChanged);
            // 
            // UserLabel
            // 
            resources.ApplyResources(this.UserLabel, "UserLabel");
            this.UserLabel.Name = "UserLabel";
            // 
            // RenameHeaderButton
            // 
            resources.ApplyResources(this.RenameHeaderButton, "RenameHeaderButton");
            this.RenameHeaderButton.Name = "RenameHeaderButton";
            this.RenameHeaderButton.Click += new System.EventHandler(this.RenameHeaderButton_Click);
            // 
            // SuhReportForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.RenameHeaderButton);
            this.Controls.Add(this.UsersComboBox);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.RemoveHeaderButton);
            this.Controls.Add(this.AddHeaderButton);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.CustomTreeView);
            this.Controls.Add(this.DescriptionGroupBox);
            this.Controls.Add(this.ReportTreeView);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhReportForm";
            this.DescriptionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }



        /// <summary>
        /// Adds only active users. The same struct variable is reused; Items.Add stores a boxed
        /// copy of each value, so the entries stay distinct.
        /// </summary>
        private void loadUsers()
        {
            ComboStruct cs = new ComboStruct();
            SdlUsers Users = new SdlUsers();


            // Walks the cached user list by index. Inactive users are skipped, so their favourites
            // cannot be picked or edited from this form.
            for (int xcount = 0; xcount < SdlCache.Users.Count; xcount++)
            {
                if (SdlCache.Users[xcount].IsActive)
                {
                    cs.mID = SdlCache.Users[xcount].UserID;
                    // The name is looked up by ID. Two users with the same display name therefore
                    // give two entries with the same text, and only mID tells them apart.
                    cs.mDesc = SdlCache.DisplayName(SdlCache.Users[xcount].UserID);

                    UsersComboBox.Items.Add(cs);
                }
            }
        }



        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            // Closing the form leaves the static catalogue filled, so the next instance of this
            // form reuses it without another server call.
            this.Close();
        }



        /// <summary>
        /// Shows a default help text when the description is blank or only whitespace. pDescription
        /// must not be null, because Trim is called on it.
        /// </summary>
        private void showDescription(String pDescription)
        {
            // For example "   " trims to empty and shows the help text, while " Daily totals " is
            // shown as "Daily totals".
            if (pDescription.Trim() == "")
            {
                DescriptionRichTextBox.Text = "Reports can be customised. If you need help with this, \nplease contact your Semper support person or the Semper support office for more information.";
            }
            else
            {
                DescriptionRichTextBox.Text = pDescription.Trim();
            }
        }



        /// <summary>
        /// Appends the server's report list to the shared static list. Calling it while the list is
        /// not empty would add duplicate entries.
        /// </summary>
        private void createReports()
        {            
            // The false argument is passed through to the server call unchanged. The list is
            // appended in the order the server returns it, and loadReports groups reports by
            // header in that order.
            List<ReportInfo> lReports = SdlDB.DBServer.GetReportsList(false);

            mReportsArray.AddRange(lReports);
        }



        /// <summary>
        /// Fills a tree from the report list. Under the All filter it fills ReportTreeView; under
        /// any other filter it fills CustomTreeView. The Favourites filter takes a separate path.
        /// </summary>
        private void loadReports()
        {
            // The Favourites filter never builds the catalogue tree, so the report path check, the
            // folder creation and the header grouping below are all skipped for it.
            if (mFilter == ReportFilter.Favourites)
            {
                // Favourites are always read for the logged-in user and never for a combo box
                // choice, because the combo box is hidden in this mode.
                mReportFavorites = SdlDB.DBServer.LoadReportFavourites(SdlCache.ActiveUser.UserID);                
                
                // Fills CustomTreeView from the groups just read. The getReportStruct calls inside
                // still fetch the catalogue if the static list is empty, so favourites get names
                // even on first use.
                loadFavorites();

                return;
            }

            // With no report path configured, the tree is left as it was and the buttons are not
            // re-enabled.
            if (SdlCache.GetReportPath() == "")
            {
                return;
            }

            // The catalogue is fetched only while the static list is empty. Later forms reuse the
            // list, so reports added on the server afterwards are not picked up by it.
            if (mReportsArray.Count == 0)
            {
                createReports();
            }

            // Makes sure the configured report folder exists before any report runs.
            if (!System.IO.Directory.Exists(SdlCache.GetReportPath()))
            {
                // CreateDirectory also creates any missing parent folders of the configured path.
                System.IO.Directory.CreateDirectory(SdlCache.GetReportPath());
            }

            // Either ReportTreeView or CustomTreeView, chosen below from mFilter. The rest of the
            // method works through this variable only.
            TreeView lCurrentTreeView;
            // Number of header nodes added so far. The newest header is always at index
            // lParentNodes - 1.
            int lParentNodes = 0;
            // Header of the last report placed in the tree, compared with each new report's header
            // to decide whether a new header node is needed.
            String lCurrentHeader = "";
            String lNewHeader = "";

            if (mFilter == ReportFilter.All)
            {
                // Under All the catalogue goes in the left tree, which leaves CustomTreeView free
                // for the selected user's favourite groups.
                lCurrentTreeView = ReportTreeView;
            }
            else
            {
                lCurrentTreeView = CustomTreeView;
            }




            //
            // Create report tree
            //
            List<int> reportIds = new List<int>();
            // BeginUpdate and EndUpdate hold back repainting while the whole tree is rebuilt.
            lCurrentTreeView.BeginUpdate();

            // Clearing first makes every call a full rebuild, so calling loadReports again does
            // not stack duplicate nodes.
            lCurrentTreeView.Nodes.Clear();
            // Reports are visited in the static list's order. Any filter that rejects a report
            // skips it with continue before it reaches the node-building code.
            foreach (ReportInfo reportInfo in mReportsArray)
            {
                // Reports 124 and 250 and any report without a header never appear in the tree.
                // Report 250 can still be run through a favourite, because runReport handles it.
                if (reportInfo.mReportID != 124 &&
                    reportInfo.mReportID != 250 && 
                    reportInfo.mHeader != null)
                {
                    // In the POS application this check replaces the filter checks. Only the
                    // listed headers are shown, and the report IDs collected below are hidden even
                    // under those headers.
                    if (SdlDB.CurrentApp == SdlDB.SdlApps.Pos)
                    {
                        if (reportInfo.mHeader != "Debtors" &&
                            reportInfo.mHeader != "Invoices" &&
                            reportInfo.mHeader != "Revenue" &&
                            reportInfo.mHeader != "POS & Stock Control" &&
                            reportInfo.mHeader != "System" &&
                            reportInfo.mHeader != "Transactions" &&
                            reportInfo.mHeader != "Month-end")
                        {
                            continue;
                        }
                        else
                        {
                            // These IDs are added to reportIds for every report under an allowed
                            // header. The Contains check below then skips a report whose ID is
                            // among them.
                            reportIds.Add(14);
                            reportIds.Add(57);
                            reportIds.Add(67);
                            reportIds.Add(68);
                            reportIds.Add(69);
                            reportIds.Add(70);
                            reportIds.Add(78);
                            reportIds.Add(81);
                            reportIds.Add(118);
                            reportIds.Add(119);
                            reportIds.Add(52);
                            reportIds.Add(202);
                            reportIds.Add(141);
                            reportIds.Add(40);
                            reportIds.Add(41);
                            reportIds.Add(164);
                            reportIds.Add(18);
                            reportIds.Add(19);
                            reportIds.Add(21);
                            reportIds.Add(129);
                            reportIds.Add(131);
                            reportIds.Add(115);
                            reportIds.Add(83);
                            reportIds.Add(144);
                            reportIds.Add(148);

                            // For example, report 14 under Revenue is skipped here, while report
                            // 20 under Transactions is not in the list and stays in the tree.
                            if (reportIds.Contains(reportInfo.mReportID))
                            {
                                continue;
                            }
                        }
                    }
                    else if (mFilter == ReportFilter.Reservations)
                    {
                        // Reservations, FrontDesk and MonthEnds compare headers by exact,
                        // case-sensitive text, so a header with extra words does not match.
                        if (reportInfo.mHeader != "Reservations")
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.FrontDesk)
                    {
                        if (reportInfo.mHeader != "Front Desk")
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.Debtors)
                    {
                        // Debtors, Deposits, CompanyReport, R and StockControl match any header
                        // that contains the text. The other filters need an exact header match.
                        if (reportInfo.mHeader.Contains("Debtors") == false)
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.Deposits)
                    {
                        if (reportInfo.mHeader.Contains("Deposits") == false)
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.CompanyReport)
                    {
                        if (reportInfo.mHeader.Contains("Company Reports") == false)
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.MonthEnds)
                    {                        
                        if (reportInfo.mHeader != "Month-end")
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.MgmtReports)
                    {
                        // MgmtReports accepts any of these nine headers by exact text. A header
                        // whose text differs on the server drops its reports from this view.
                        if (reportInfo.mHeader != "Debtors" &&
                            reportInfo.mHeader != "Patron and Employee Account Reports" &&
                            reportInfo.mHeader != "Company Reports (Travel Agents, Tour Operators and Corporate)" &&
                            reportInfo.mHeader != "Deposits" &&
                            reportInfo.mHeader != "Invoices" &&
                            reportInfo.mHeader != "Revenue" &&
                            reportInfo.mHeader != "Month-end" &&
                            reportInfo.mHeader != "Transactions" &&
                            reportInfo.mHeader != "Revenue Projections")
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.R)
                    {
                        // R keeps a report whose header contains either text, so both the company
                        // report headers and any header mentioning Debtors are shown.
                        if (reportInfo.mHeader.Contains("Company Reports") == false &&
                            reportInfo.mHeader.Contains("Debtors") == false)
                        {
                            continue;
                        }
                    }
                    else if (mFilter == ReportFilter.StockControl)
                    {
                        // The StockControl filter matches any header containing the text, whatever
                        // words come before or after it.
                        if (reportInfo.mHeader.Contains("Stock Control") == false)
                        {
                            continue;
                        }
                    }

                    // Reaching here means the report passed its filter. Outside the POS
                    // application the All filter matches no branch above, so every report with a
                    // header and an ID other than 124 or 250 arrives here.
                    lNewHeader = reportInfo.mHeader;

                    // A new header node is started only when the header changes from the previous
                    // report. The list is therefore expected to be ordered by header; a header
                    // that appears again later gets a second node with the same name.
                    if (lNewHeader != lCurrentHeader)
                    {
                        lCurrentHeader = lNewHeader;

                        lCurrentTreeView.Nodes.Add(lNewHeader);
                        // Header nodes carry a null Tag. Double-click and the Add button use this
                        // to tell headers apart from reports.
                        lCurrentTreeView.Nodes[lParentNodes].Tag = null;
                        // lParentNodes counts the header nodes added so far. With headers A, A, B
                        // in that order, the first two reports go under node 0 and the third opens
                        // node 1.
                        lParentNodes++;
                    }

                    // The report goes under the newest header node, with the report name as the
                    // node text.
                    lCurrentTreeView.Nodes[lParentNodes - 1].Nodes.Add(reportInfo.mName);
                    // Each report node carries its ReportInfo in Tag, which runReport and the
                    // description box read.
                    lCurrentTreeView.Nodes[lParentNodes - 1].Nodes[lCurrentTreeView.Nodes[lParentNodes - 1].Nodes.Count - 1].Tag = reportInfo;
                }
            }

            // Sorting runs after grouping, so headers and the reports inside them are alphabetical
            // regardless of the server order.
            lCurrentTreeView.Sort();
            // EndUpdate repaints the tree once with the sorted nodes, instead of once per added
            // node.
            lCurrentTreeView.EndUpdate();

            // A single category is expanded straight away, since there is nothing else to choose
            // between.
            if (lCurrentTreeView.Nodes.Count == 1)
            {
                lCurrentTreeView.ExpandAll();
            }

            if (lCurrentTreeView.Nodes.Count > 0)
            {
                // Scrolls the first header into view after the rebuild.
                lCurrentTreeView.Nodes[0].EnsureVisible();
            }

            // Button states are refreshed because the rebuild replaced the nodes that any earlier
            // selection pointed to.
            doEnables();
        }



        /// <summary>
        /// Clears the description pane back to the default help text.
        /// </summary>
        private void removeObjects()
        {
            showDescription("");
        }



        /// <summary>
        /// Opens the report chosen by its ID. An ID that is not listed here does nothing.
        /// </summary>
        private void runReport(ReportInfo reportInfo)
        {
            Cursor lCurrent = Cursor.Current;
            // The wait cursor stays on while the report dialog is open, and the previous cursor is
            // put back at the end.
            Cursor.Current = Cursors.WaitCursor;

            // The output format is set on a shared static field before any report dialog opens, so
            // the report reads the choice made in this form. Excel is the default when neither
            // Browser nor CSV is checked.
            if (BrowserRadioButton.Checked)
            {
                DorraVan.FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Web;
            }
            else if (CSVRadioButton.Checked)
            {
                FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
            }
            else
            {
                DorraVan.FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Excel;
            }

            // Each case builds the dialog for one report ID, and most show it modally with this
            // form as owner, so the report menu stays blocked until that dialog closes. Most cases
            // differ only in the form class and the report name or type passed to it.
            switch (reportInfo.mReportID)
            {
                case 154:
                    FennolioRemindersForm lRemindersForm = new FennolioRemindersForm();
                    lRemindersForm.ShowDialog(this);
                    break;
                // IDs 153 and 165 open the same bookings form. The boolean passed to its
                // constructor is the only difference between them.
                case 153:
                    FennolioBookingsForm lBookingsFormConf = new FennolioBookingsForm(true);
                    lBookingsFormConf.ShowDialog(this);
                    break;
                case 165:
                    FennolioBookingsForm lBookingsForm = new FennolioBookingsForm(false);
                    lBookingsForm.ShowDialog(this);
                    break;
                // IDs 152, 151 and 157 open the outstanding balances form, with the
                // InHouseOutstandingCreditOnly, InHouseOutstandingDebitOnly and InHouseOutstanding
                // report types respectively.
                case 152:
                    FennolioOutStandingBalancesForm lOutStandingBalancesFormAll = new FennolioOutStandingBalancesForm(ReportType.InHouseOutstandingCreditOnly);
                    lOutStandingBalancesFormAll.ShowDialog(this);
                    break;
                case 151:
                    FennolioOutStandingBalancesForm lOutStandingBalancesFormAllDebit = new FennolioOutStandingBalancesForm(ReportType.InHouseOutstandingDebitOnly);
                    lOutStandingBalancesFormAllDebit.ShowDialog(this);
                    break;
                case 157:
                    FennolioOutStandingBalancesForm lOutStandingBalancesForm = new FennolioOutStandingBalancesForm(ReportType.InHouseOutstanding);
                    lOutStandingBalancesForm.ShowDialog(this);
                    break;
                // IDs 166, 134 to 137, 145, 146, 177, 178 and 244 all open SuhMonthEnds, and each
                // passes its own ReportName value.
                case 166:
                    SuhMonthEnds lmonthEnds = new SuhMonthEnds(ReportName.MonthEndSummary);
                    lmonthEnds.ShowDialog(this);
                    break;
                case 134:
                    SuhMonthEnds lmonthEnds2 = new SuhMonthEnds(ReportName.VelroraMonthEnd);
                    lmonthEnds2.ShowDialog(this);
                    break;
                case 135:
                    SuhMonthEnds lmonthEnds3 = new SuhMonthEnds(ReportName.RoomAvailable);
                    lmonthEnds3.ShowDialog(this);
                    break;
                case 136:
                    SuhMonthEnds lmonthEnds4 = new SuhMonthEnds(ReportName.RoomStatistics);
                    lmonthEnds4.ShowDialog(this);
                    break;
                case 137:
                    SuhMonthEnds lmonthEnds5 = new SuhMonthEnds(ReportName.RoomByRoomStats);
                    lmonthEnds5.ShowDialog(this);
                    break;
                case 145:
                    SuhMonthEnds lmonthEnds6 = new SuhMonthEnds(ReportName.HouseStats);
                    lmonthEnds6.ShowDialog(this);
                    break;
                case 146:
                    SuhMonthEnds lmonthEnds7 = new SuhMonthEnds(ReportName.Transactions);
                    lmonthEnds7.ShowDialog(this);
                    break;
                case 177:
                    SuhMonthEnds lmonthEnds8 = new SuhMonthEnds(ReportName.MonthEndGenericTotals);
                    lmonthEnds8.ShowDialog(this);
                    break;
                case 178:
                    SuhMonthEnds lmonthEnds10 = new SuhMonthEnds(ReportName.Debtors);
                    lmonthEnds10.ShowDialog(this);
                    break;
                case 244:
                    SuhMonthEnds lmonthEnds11 = new SuhMonthEnds(ReportName.DepositsHeld);
                    lmonthEnds11.ShowDialog(this);
                    break;
                // Report 190 calls RunReport on the object it creates, instead of showing a modal
                // dialog owned by this form.
                case 190:
                    FennolioAllUnallocatedDebtors lUnallocated = new FennolioAllUnallocatedDebtors();
                    lUnallocated.RunReport();
                    break;
                // SuhInvoices serves IDs 147, 10, 11, 38, 39, 47, 48, 52, 63 to 66, 104, 116, 118
                // to 120 and 202, and the ReportName argument picks the invoice report.
                case 147:
                    SuhInvoices lInvoices = new SuhInvoices(SuhInvoices.ReportName.TaxReturn);
                    lInvoices.ShowDialog(this);
                    break;
                // SuhExcelForm serves many IDs in this switch, and the ReportName argument picks
                // which report the shared form produces.
                case 21:
                    SuhExcelForm lTurnOverForm = new SuhExcelForm(SuhExcelForm.ReportName.TurnOver);
                    lTurnOverForm.ShowDialog(this);
                    break;
                case 12:
                    SuhExcelForm lExcelFormCheckBox = new SuhExcelForm(SuhExcelForm.ReportName.KeyStatisticsCheckBox);
                    lExcelFormCheckBox.ShowDialog(this);
                    break;
                case 13:
                    SuhExcelForm lExcelFormYearly = new SuhExcelForm(SuhExcelForm.ReportName.KeyStatisticsYearly);
                    lExcelFormYearly.ShowDialog(this);
                    break;
                // SuhHouseList is used by IDs 9, 26, 27, 29, 30, 132, 208, 209, 212, 247 and 251,
                // each with its own ReportName.
                case 9:
                    SuhHouseList lHouseListForm = new SuhHouseList(SuhHouseList.ReportName.HouseList);
                    lHouseListForm.ShowDialog(this);
                    break;
                case 208:
                    SuhHouseList lHouseListCustOneForm = new SuhHouseList(SuhHouseList.ReportName.HouseListCustomOne);
                    lHouseListCustOneForm.ShowDialog(this);
                    break;
                case 212:
                    SuhHouseList lHouseListCustTwoForm = new SuhHouseList(SuhHouseList.ReportName.HouseListCustomTwo);
                    lHouseListCustTwoForm.ShowDialog(this);
                    break;
                case 173:
                    SuhReservationTextPax textPax = new SuhReservationTextPax();
                    textPax.ShowDialog(this);
                    break;
                case 5:
                    SuhExcelForm lExcelFormDepartmentalSumByProd = new SuhExcelForm(SuhExcelForm.ReportName.DepartmentalSumByProd);
                    lExcelFormDepartmentalSumByProd.ShowDialog(this);
                    break;
                case 11:
                    SuhInvoices lInvoicesActiveDetailedForm = new SuhInvoices(SuhInvoices.ReportName.ActiveInvoicesDetailed);
                    lInvoicesActiveDetailedForm.ShowDialog(this);
                    break;
                case 10:
                    SuhInvoices lInvoicesCancelledDetailedForm = new SuhInvoices(SuhInvoices.ReportName.CancelledInvoicesDetailed);
                    lInvoicesCancelledDetailedForm.ShowDialog(this);
                    break;
                // SuhAgeAnalysis is used by IDs 1, 2, 23 and 78 to 81. The optional second
                // argument true sets 23, 80 and 81 apart from the plain Aged, Staff and Patron
                // reports of IDs 1, 2 and 78.
                case 1:
                    SuhAgeAnalysis lAgeAnalysisAgedForm = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Aged);
                    lAgeAnalysisAgedForm.ShowDialog(this);
                    break;
                case 2:
                    SuhAgeAnalysis lAgeAnalysisStaffForm = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Staff);
                    lAgeAnalysisStaffForm.ShowDialog(this);
                    break;
                case 7:
                    SuhExcelForm lExcelFormDepositStats = new SuhExcelForm(SuhExcelForm.ReportName.DepositsAppliedReceived);
                    lExcelFormDepositStats.ShowDialog(this);
                    break;
                case 8:
                    SuhExcelForm lExcelFormDepositsOutstanding = new SuhExcelForm(SuhExcelForm.ReportName.DepositsOutstanding);
                    lExcelFormDepositsOutstanding.ShowDialog(this);
                    break;
                case 20:
                    SuhExcelForm lTransactions = new SuhExcelForm(SuhExcelForm.ReportName.Transactions);
                    lTransactions.ShowDialog(this);
                    break;
                case 18:
                    SuhExcelForm lExcelFormCasualSales = new SuhExcelForm(SuhExcelForm.ReportName.CasualSales);
                    lExcelFormCasualSales.ShowDialog(this);
                    break;
                // FennolioTransaction is used by IDs 130, 160, 174, 222, 229 and 241, each with a
                // different FennolioTransactionReportName.
                case 130:
                    FennolioTransaction lAverageRate = new FennolioTransaction(FennolioTransactionReportName.AverageRate);
                    lAverageRate.ShowDialog(this);
                    break;
                case 160:
                    FennolioTransaction lRoomTotals = new FennolioTransaction(FennolioTransactionReportName.RoomTotals);
                    lRoomTotals.ShowDialog(this);
                    break;
                case 131:
                    SuhMonthEndReport lMonthEndReport = new SuhMonthEndReport();
                    lMonthEndReport.ShowDialog(this);
                    break;
                case 168:
                    FennolioGratuitiesReport lGratuitiesReport = new FennolioGratuitiesReport();
                    lGratuitiesReport.ShowDialog(this);
                    break;
                case 19:
                    SuhExcelForm lTransactionsForm = new SuhExcelForm(SuhExcelForm.ReportName.ReversedTransactions);
                    lTransactionsForm.ShowDialog(this);
                    break;
                case 6:
                    SuhExcelForm lExcelFormDepartmentalSumByProdType = new SuhExcelForm(SuhExcelForm.ReportName.DepartmentalSumByProdType);
                    lExcelFormDepartmentalSumByProdType.ShowDialog(this);
                    break;
                // SuhReservations takes a repType value, and the same form backs many reservation
                // report IDs further down.
                case 17:
                    SuhReservations lReservationsConfirmList = new SuhReservations(repType.ConfListing);
                    lReservationsConfirmList.ShowDialog(this);
                    break;
                case 150:
                    SuhReservations lReservationsListOriginal = new SuhReservations(repType.AccListingOriginalRates);
                    lReservationsListOriginal.ShowDialog(this);
                    break;
                case 15:
                    SuhReservations lReservationsList = new SuhReservations(repType.AccListing);
                    lReservationsList.ShowDialog(this);
                    break;
                case 16:
                    SuhReservations lReservationsListDay = new SuhReservations(repType.ReservationsListDaily);
                    lReservationsListDay.ShowDialog(this);
                    break;
                // Report 14 opens SuhRates with the agent rates type. It is one of the IDs hidden
                // from the tree in the POS application, so there it is reached only through a
                // favourite.
                case 14:
                    SuhRates lRates = new SuhRates(SuhRates.repType.agentRates);
                    lRates.ShowDialog(this);
                    break;
                case 3:
                    SuhExcelForm lExcelFormDepartmentalPerDayByProduct = new SuhExcelForm(SuhExcelForm.ReportName.DepartmentalPerDayByProduct);
                    lExcelFormDepartmentalPerDayByProduct.ShowDialog(this);
                    break;
                case 4:
                    SuhExcelForm lExcelFormDepartmentalPerDayByProductType = new SuhExcelForm(SuhExcelForm.ReportName.DepartmentalPerDayByProductType);
                    lExcelFormDepartmentalPerDayByProductType.ShowDialog(this);
                    break;
                case 22:
                    SuhOccupancy suhOccupancy3 = new SuhOccupancy();
                    suhOccupancy3.ShowDialog(this);
                    break;
                case 23:
                    SuhAgeAnalysis lAgeAnalysis = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Aged, true);
                    lAgeAnalysis.ShowDialog(this);
                    break;
                case 26:
                    SuhHouseList lArrivalsDepartures = new SuhHouseList(SuhHouseList.ReportName.ArrivalsDepartures);
                    lArrivalsDepartures.ShowDialog(this);
                    break;
                case 27:
                    SuhHouseList lGroupArrivalsDepartures = new SuhHouseList(SuhHouseList.ReportName.GroupArrivalsDepartures);
                    lGroupArrivalsDepartures.ShowDialog(this);
                    break;
                case 28:
                    SuhUserTracking suhUserTracking2 = new SuhUserTracking(SuhUserTracking.ReportName.UserTracking);
                    suhUserTracking2.ShowDialog(this);
                    break;
                case 29:
                    SuhHouseList lHouseKeepingDetailed = new SuhHouseList(SuhHouseList.ReportName.HousekeepingDetailed);
                    lHouseKeepingDetailed.ShowDialog(this);
                    break;
                case 132:
                    SuhHouseList lHouseKeepingDetailedRemarks = new SuhHouseList(SuhHouseList.ReportName.HousekeepingDetailedRemarks);
                    lHouseKeepingDetailedRemarks.ShowDialog(this);
                    break;
                case 30:
                    SuhHouseList lHouseKeepingSummarised = new SuhHouseList(SuhHouseList.ReportName.HousekeepingSummarised);
                    lHouseKeepingSummarised.ShowDialog(this);
                    break;
                // IDs 31 to 35 open SuhCRM task lists by status, and 36 and 37 open its campaign
                // lists.
                case 31:
                    SuhCRM lCrmTasksAll = new SuhCRM(SuhCRM.ReportName.TasksAll);
                    lCrmTasksAll.ShowDialog(this);
                    break;
                case 32:
                    SuhCRM lCrmTasksPending = new SuhCRM(SuhCRM.ReportName.TasksPending);
                    lCrmTasksPending.ShowDialog(this);
                    break;
                case 33:
                    SuhCRM lCrmTasksCompleted = new SuhCRM(SuhCRM.ReportName.TasksCompleted);
                    lCrmTasksCompleted.ShowDialog(this);
                    break;
                case 34:
                    SuhCRM lCrmTasksCancelled = new SuhCRM(SuhCRM.ReportName.TasksCancelled);
                    lCrmTasksCancelled.ShowDialog(this);
                    break;
                case 35:
                    SuhCRM lCrmTasksOutstanding = new SuhCRM(SuhCRM.ReportName.TasksOutstanding);
                    lCrmTasksOutstanding.ShowDialog(this);
                    break;
                case 36:
                    SuhCRM lCrmCampaignList = new SuhCRM(SuhCRM.ReportName.CampaignList);
                    lCrmCampaignList.ShowDialog(this);
                    break;
                case 37:
                    SuhCRM lCrmCampaignDetailed = new SuhCRM(SuhCRM.ReportName.CampaignDetailedList);
                    lCrmCampaignDetailed.ShowDialog(this);
                    break;
                case 38:
                    SuhInvoices lInvoicesDailyDetailedProd = new SuhInvoices(SuhInvoices.ReportName.DailyActiveInvoicesProd);
                    lInvoicesDailyDetailedProd.ShowDialog(this);
                    break;
                case 39:
                    SuhInvoices lInvoicesDailyDetailedDept = new SuhInvoices(SuhInvoices.ReportName.DailyActiveInvoicesProdType);
                    lInvoicesDailyDetailedDept.ShowDialog(this);
                    break;
                case 144:
                    SuhExcelForm lExcelFormIncomeComparisonByProd = new SuhExcelForm(SuhExcelForm.ReportName.IncomeComparisonByProd);
                    lExcelFormIncomeComparisonByProd.ShowDialog(this);
                    break;
                case 148:
                    SuhExcelForm lExcelFormIncomeComparisonByProdType = new SuhExcelForm(SuhExcelForm.ReportName.IncomeComparisonByProdType);
                    lExcelFormIncomeComparisonByProdType.ShowDialog(this);
                    break;
                case 141:
                    SuhReservations lReservationsOccupancyTimeline = new SuhReservations(repType.OccupacyTimeline);
                    lReservationsOccupancyTimeline.ShowDialog(this);
                    break;
                case 142:
                    SuhReservations lReservationsMonthlyBookingsByRoom = new SuhReservations(repType.MonthlyBookingsByRoom);
                    lReservationsMonthlyBookingsByRoom.ShowDialog(this);
                    break;
                case 175:
                    SuhExcelForm lExcelFormIncomeComparisonByProdTypeYearly = new SuhExcelForm(SuhExcelForm.ReportName.IncomeComparisonByProdTypeYearly);
                    lExcelFormIncomeComparisonByProdTypeYearly.ShowDialog(this);
                    break;
                case 40:
                    SuhExcelForm lExcelFormAccomIncomePerProduct = new SuhExcelForm(SuhExcelForm.ReportName.AccomIncomePerProduct);
                    lExcelFormAccomIncomePerProduct.ShowDialog(this);
                    break;
                case 41:
                    SuhExcelForm lExcelFormAccomIncomePerProductSum = new SuhExcelForm(SuhExcelForm.ReportName.AccomIncomePerProductSum);
                    lExcelFormAccomIncomePerProductSum.ShowDialog(this);
                    break;
                case 164:
                    SuhRevenueForecast revenueReport = new SuhRevenueForecast();
                    revenueReport.ShowDialog(this);
                    break;
                // IDs 170, 171 and 172 open FennolioReservationStats with the Arrival, Booking and
                // Period types, and 201 opens it further down with RejoinedbyMonth.
                case 170:
                    FennolioReservationStats lReservationStatsArrival = new FennolioReservationStats(ReservationStatsReportType.Arrival);
                    lReservationStatsArrival.ShowDialog(this);
                    break;
                case 171:
                    FennolioReservationStats lReservationStatsBooking = new FennolioReservationStats(ReservationStatsReportType.Booking);
                    lReservationStatsBooking.ShowDialog(this);
                    break;
                case 172:
                    FennolioReservationStats lReservationStatsBookingPeriod = new FennolioReservationStats(ReservationStatsReportType.Period);
                    lReservationStatsBookingPeriod.ShowDialog(this);
                    break;
                case 42:
                    SuhReservations lReservationsToBoughtIn = new SuhReservations(repType.Bought_In);
                    lReservationsToBoughtIn.ShowDialog(this);
                    break;
                case 43:
                    SuhCompanies lCompaniesPayResponsibility = new SuhCompanies(SuhCompanies.ReportName.PayResponsibility);
                    lCompaniesPayResponsibility.ShowDialog(this);
                    break;
                case 240:
                    SuhReservations lReservationsInhouseResTvGuests = new SuhReservations(repType.InhouseReservationsandTVGuests);
                    lReservationsInhouseResTvGuests.ShowDialog(this);
                    break;
                case 44:
                    SuhReservations lReservationsAverageDay = new SuhReservations(repType.AverageDay);
                    lReservationsAverageDay.ShowDialog(this);
                    break;
                case 213:
                    SuhReservations lReservationsListByCountry = new SuhReservations(repType.ListByCountry);
                    lReservationsListByCountry.ShowDialog(this);
                    break;
                case 169:
                    SuhReservations lReservationsRoomOccupancy = new SuhReservations(repType.RoomOccupancy);
                    lReservationsRoomOccupancy.ShowDialog(this);
                    break;
                // Reports 45 and 117 both open DraleZoReports, each with its own ReportName.
                case 45:
                    DraleZoReports draleZoReports = new DraleZoReports(DraleZoReports.ReportName.SalesRevenue24H);
                    draleZoReports.ShowDialog(this);
                    break;
                case 46:
                    SuhExcelForm lExcelFormMonthlyDeposits = new SuhExcelForm(SuhExcelForm.ReportName.MonthlyDeposits);
                    lExcelFormMonthlyDeposits.ShowDialog(this);
                    break;
                case 149:
                    SuhExcelForm lExcelFormMonthlyDepositsNoRefunds = new SuhExcelForm(SuhExcelForm.ReportName.MonthlyDepositsNoRefunds);
                    lExcelFormMonthlyDepositsNoRefunds.ShowDialog(this);
                    break;
                case 47:
                    SuhInvoices lAgedAnalInvoices = new SuhInvoices(SuhInvoices.ReportName.AgedAnalInvoices);
                    lAgedAnalInvoices.ShowDialog(this);
                    break;
                case 48:
                    SuhInvoices lAllInvoices = new SuhInvoices(SuhInvoices.ReportName.Invoices);
                    lAllInvoices.ShowDialog(this);
                    break;
                case 52:
                    SuhInvoices lDepartmentalInvoices = new SuhInvoices(SuhInvoices.ReportName.InvDepartmental);
                    lDepartmentalInvoices.ShowDialog(this);
                    break;
                case 57:
                    SuhExcelForm lExcelFormAccountPaymentsReceived = new SuhExcelForm(SuhExcelForm.ReportName.AccountsPaymentsReceived);
                    lExcelFormAccountPaymentsReceived.ShowDialog(this);
                    break;
                case 58:
                    SuhExcelForm lExcelFormCompanyPaymentsReceived = new SuhExcelForm(SuhExcelForm.ReportName.CompaniesPaymentsReceived);
                    lExcelFormCompanyPaymentsReceived.ShowDialog(this);
                    break;
                case 63:
                    SuhInvoices lInvoicesDetailedActiveAccount = new SuhInvoices(SuhInvoices.ReportName.DetailedActiveAccountInvoices);
                    lInvoicesDetailedActiveAccount.ShowDialog(this);
                    break;
                case 64:
                    SuhInvoices lInvoicesDetailedCancelledAccount = new SuhInvoices(SuhInvoices.ReportName.DetailedCancelledAccountInvoices);
                    lInvoicesDetailedCancelledAccount.ShowDialog(this);
                    break;
                case 65:
                    SuhInvoices lInvoicesDetailedActiveCompany = new SuhInvoices(SuhInvoices.ReportName.DetailedActiveCompanyInvoices);
                    lInvoicesDetailedActiveCompany.ShowDialog(this);
                    break;
                case 66:
                    SuhInvoices lInvoicesDetailedCancelledCompany = new SuhInvoices(SuhInvoices.ReportName.DetailedCancelledCompanyInvoices);
                    lInvoicesDetailedCancelledCompany.ShowDialog(this);
                    break;
                case 67:
                    SuhExcelForm lExcelFormAccountDepositReceived = new SuhExcelForm(SuhExcelForm.ReportName.AccountDepositReceived);
                    lExcelFormAccountDepositReceived.ShowDialog(this);
                    break;
                case 68:
                    SuhExcelForm lExcelFormCompanyDepositReceived = new SuhExcelForm(SuhExcelForm.ReportName.CompanyDepositReceived);
                    lExcelFormCompanyDepositReceived.ShowDialog(this);
                    break;
                case 69:
                    SuhExcelForm lExcelFormAccountDepositApplied = new SuhExcelForm(SuhExcelForm.ReportName.AccountDepositApplied);
                    lExcelFormAccountDepositApplied.ShowDialog(this);
                    break;
                case 70:
                    SuhExcelForm lExcelFormCompanyDepositApplied = new SuhExcelForm(SuhExcelForm.ReportName.CompanyDepositApplied);
                    lExcelFormCompanyDepositApplied.ShowDialog(this);
                    break;
                // IDs 71 to 76 each open SuhCMS with a different ReportName.
                case 71:
                    SuhCMS lCmsDaily = new SuhCMS(SuhCMS.ReportName.Daily);
                    lCmsDaily.ShowDialog(this);
                    break;
                case 72:
                    SuhCMS lCmsStatus = new SuhCMS(SuhCMS.ReportName.Status);
                    lCmsStatus.ShowDialog(this);
                    break;
                case 73:
                    SuhCMS lCmsForecast = new SuhCMS(SuhCMS.ReportName.Forecast);
                    lCmsForecast.ShowDialog(this);
                    break;
                case 74:
                    SuhCMS lCmsCoOrdinator = new SuhCMS(SuhCMS.ReportName.CoOrdinator);
                    lCmsCoOrdinator.ShowDialog(this);
                    break;
                case 75:
                    SuhCMS lCmsCancelled = new SuhCMS(SuhCMS.ReportName.Cancelled);
                    lCmsCancelled.ShowDialog(this);
                    break;
                case 76:
                    SuhCMS lCmsFuncSheet = new SuhCMS(SuhCMS.ReportName.FuncSheet);
                    lCmsFuncSheet.ShowDialog(this);
                    break;
                case 77:
                    SuhContacts lContactsDetails = new SuhContacts(SuhContacts.ReportName.Contacts);
                    lContactsDetails.ShowDialog(this);
                    break;
                case 78:
                    SuhAgeAnalysis lAgedAnalysisPatron = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Patron);
                    lAgedAnalysisPatron.ShowDialog(this);
                    break;
                case 79:
                    SuhAgeAnalysis lRefunds = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Refunds);
                    lRefunds.ShowDialog(this);
                    break;
                case 80:
                    SuhAgeAnalysis lStaffRefunds = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Staff,true);
                    lStaffRefunds.ShowDialog(this);
                    break;
                case 81:
                    SuhAgeAnalysis lPatronRefunds = new SuhAgeAnalysis(SuhAgeAnalysis.ReportName.Patron, true);
                    lPatronRefunds.ShowDialog(this);
                    break;
                case 82:
                    SuhExcelForm lExcelFormUninvoicedTransAll = new SuhExcelForm(SuhExcelForm.ReportName.UninvoicedTransAll);
                    lExcelFormUninvoicedTransAll.ShowDialog(this);
                    break;
                case 83:
                    SuhExcelForm lExcelFormUninvoicedTransGuest = new SuhExcelForm(SuhExcelForm.ReportName.UninvoicedTransGuest);
                    lExcelFormUninvoicedTransGuest.ShowDialog(this);
                    break;
                case 84:
                    SuhExcelForm lExcelFormUninvoicedTransAccount = new SuhExcelForm(SuhExcelForm.ReportName.UninvoicedTransAccount);
                    lExcelFormUninvoicedTransAccount.ShowDialog(this);
                    break;
                case 85:
                    SuhExcelForm lExcelFormUninvoicedTransCompany = new SuhExcelForm(SuhExcelForm.ReportName.UninvoicedTransCompany);
                    lExcelFormUninvoicedTransCompany.ShowDialog(this);
                    break;
                case 259:
                    SuhExcelForm top2Toes = new SuhExcelForm(SuhExcelForm.ReportName.TopTourOperators);
                    top2Toes.ShowDialog(this);
                    break;
                // IDs 86, 87 and 91 open SuhCommissions for outstanding, general and paid
                // commissions.
                case 86:
                    SuhCommissions lCommissionsOutstanding = new SuhCommissions(SuhCommissions.ReportName.CommissionsOutstanding);
                    lCommissionsOutstanding.ShowDialog(this);
                    break;
                case 87:
                    SuhCommissions lCommissions = new SuhCommissions(SuhCommissions.ReportName.Commission);
                    lCommissions.ShowDialog(this);
                    break;
                case 91:
                    SuhCommissions lCommissionsPaid = new SuhCommissions(SuhCommissions.ReportName.CommissionsPaid);
                    lCommissionsPaid.ShowDialog(this);
                    break;
                case 100:
                    SuhOccupancyGraph lOccupancyGraph = new SuhOccupancyGraph(SuhOccupancyGraph.ReportName.OccupancyGraph);
                    lOccupancyGraph.ShowDialog(this);
                    break;
                case 101:
                    SuhMarketing lMarketsingBookedBy = new SuhMarketing(SuhMarketing.ReportName.BookedBy);
                    lMarketsingBookedBy.ShowDialog(this);
                    break;
                case 174:
                    FennolioTransaction lAddToResBalance = new FennolioTransaction(FennolioTransactionReportName.AddToResBalance);
                    lAddToResBalance.ShowDialog(this);
                    break;
                case 167:
                    SuhMarketing lMarketingTourOperator = new SuhMarketing(SuhMarketing.ReportName.IntTourOperator);
                    lMarketingTourOperator.ShowDialog(this);
                    break;
                case 102:
                    SuhContacts lContactsAccounts = new SuhContacts(SuhContacts.ReportName.Accounts);
                    lContactsAccounts.ShowDialog(this);
                    break;
                case 103:
                    SuhExcelForm lExcelFormTransByGLCode = new SuhExcelForm(SuhExcelForm.ReportName.TransByGLCode);
                    lExcelFormTransByGLCode.ShowDialog(this);
                    break;
                case 104:
                    SuhInvoices lInvoices1 = new SuhInvoices(SuhInvoices.ReportName.InvoiceByGLCode);
                    lInvoices1.ShowDialog(this);
                    break;
                case 105:
                    SuhExcelForm lExcelFormDepositsHeld = new SuhExcelForm(SuhExcelForm.ReportName.DepositsHeld);
                    lExcelFormDepositsHeld.ShowDialog(this);
                    break;
                // SuhCompanies backs a large set of IDs in this switch, and each case passes a
                // different ReportName to the same form.
                case 106:
                    SuhCompanies lCompaniesUserDefined = new SuhCompanies(SuhCompanies.ReportName.UserDefined);
                    lCompaniesUserDefined.ShowDialog(this);
                    break;
                case 107:
                    SuhCompanies lCompaniesNationality = new SuhCompanies(SuhCompanies.ReportName.Nationality);
                    lCompaniesNationality.ShowDialog(this);
                    break;
                case 108:
                    SuhCompanies lCompaniesBusinessSource = new SuhCompanies(SuhCompanies.ReportName.BusinessSource);
                    lCompaniesBusinessSource.ShowDialog(this);
                    break;
                case 109:
                    SuhCompanies lCompaniesBookedBy = new SuhCompanies(SuhCompanies.ReportName.BookedBy);
                    lCompaniesBookedBy.ShowDialog(this);
                    break;
                case 110:
                    SuhCompanies lCompaniesReservationType = new SuhCompanies(SuhCompanies.ReportName.ReservationType);
                    lCompaniesReservationType.ShowDialog(this);
                    break;
                case 243:
                    SuhCompanies lCompaniesOwnWebsite = new SuhCompanies(SuhCompanies.ReportName.OwnWebsite);
                    lCompaniesOwnWebsite.ShowDialog(this);
                    break;
                case 111:
                    SuhCompanies lCompaniesReservationStatuses = new SuhCompanies(SuhCompanies.ReportName.ReservationStatuses);
                    lCompaniesReservationStatuses.ShowDialog(this);
                    break;
                case 158:
                    SuhCompanies lCompaniesRevenueList = new SuhCompanies(SuhCompanies.ReportName.RevenueList);
                    lCompaniesRevenueList.ShowDialog(this);
                    break;
                // Reports 245 and 250 both open SuhRevenueVSBudget, with the budget comparison and
                // the daily comparison names respectively.
                case 245:
                    SuhRevenueVSBudget lRevenueVSBudget = new SuhRevenueVSBudget(SuhRevenueVSBudget.ReportName.RevenueCompareBudget);
                    lRevenueVSBudget.ShowDialog(this);
                    break;
                case 161:
                    SuhCompanies lCompaniesRevenueListCustom = new SuhCompanies(SuhCompanies.ReportName.RevenueListCustom);
                    lCompaniesRevenueListCustom.ShowDialog(this);
                    break;
                case 138:
                    SuhCompanies lCompaniesRevenueListCMS = new SuhCompanies(SuhCompanies.ReportName.RevenueListCMS);
                    lCompaniesRevenueListCMS.ShowDialog(this);
                    break;
                case 139:
                    SuhCompanies lCompaniesRevenueListCMSCustom = new SuhCompanies(SuhCompanies.ReportName.RevenueListCMSCustom);
                    lCompaniesRevenueListCMSCustom.ShowDialog(this);
                    break;
                case 113:
                    SuhCompanies lCompaniesReservationList = new SuhCompanies(SuhCompanies.ReportName.ReservationList);
                    lCompaniesReservationList.ShowDialog(this);
                    break;
                case 155:
                    SuhCompanies lCompaniesRoom = new SuhCompanies(SuhCompanies.ReportName.Room);
                    lCompaniesRoom.ShowDialog(this);
                    break;
                case 156:
                    SuhCompanies lCompaniesRoomType = new SuhCompanies(SuhCompanies.ReportName.RoomType);
                    lCompaniesRoomType.ShowDialog(this);
                    break;
                case 242:
                    SuhExcelForm lExcelFormManagementStatistics = new SuhExcelForm(SuhExcelForm.ReportName.ManagementStatistics);
                    lExcelFormManagementStatistics.ShowDialog(this);
                    break;
                case 114:
                    SuhExcelForm lExcelFormKeyStatisticsOption = new SuhExcelForm(SuhExcelForm.ReportName.KeyStatisticsOption);
                    lExcelFormKeyStatisticsOption.ShowDialog(this);
                    break;
                case 176:
                    SuhExcelForm lExcelFormKeyStatisticsYearlyPerMonth  = new SuhExcelForm(SuhExcelForm.ReportName.KeyStatisticsYearlyPerMonth);
                    lExcelFormKeyStatisticsYearlyPerMonth.ShowDialog(this);
                    break;
                case 115:
                    SuhExcelForm lExcelFormActiveOut = new SuhExcelForm(SuhExcelForm.ReportName.ActiveOutUninvoicedTransactions);
                    lExcelFormActiveOut.ShowDialog(this);
                    break;
                case 117:
                    DraleZoReports lCastleReportsBrareZaReservations = new DraleZoReports(DraleZoReports.ReportName.BrareZa_Reservations);
                    lCastleReportsBrareZaReservations.ShowDialog(this);
                    break;
                case 118:
                    SuhInvoices lInvoicesDetailedSummInvoicesActive = new SuhInvoices(SuhInvoices.ReportName.DetailedSumInvoicesActive);
                    lInvoicesDetailedSummInvoicesActive.ShowDialog(this);
                    break;
                case 119:
                    SuhInvoices lInvoicesDetailedSumInvoicesCanc = new SuhInvoices(SuhInvoices.ReportName.DetailedSumInvoicesCanc);
                    lInvoicesDetailedSumInvoicesCanc.ShowDialog(this);
                    break;
                case 120:
                    SuhInvoices lInvoicesConference = new SuhInvoices(SuhInvoices.ReportName.ConferenceInvoices);
                    lInvoicesConference.ShowDialog(this);
                    break;
                case 116:
                    SuhInvoices lInvoicesReservation = new SuhInvoices(SuhInvoices.ReportName.ReservationInvoices);
                    lInvoicesReservation.ShowDialog(this);
                    break;
                case 121:
                    SuhReservations lReservationsBug26891 = new SuhReservations(repType.Bug26891);
                    lReservationsBug26891.ShowDialog(this);
                    break;
                case 122:
                    SuhReservations lReservationsDetailedArrivals = new SuhReservations(repType.DetailedArrivals);
                    lReservationsDetailedArrivals.ShowDialog(this);
                    break;
                case 123:
                    SuhCompanies lCompaniesRate = new SuhCompanies(SuhCompanies.ReportName.Rate);
                    lCompaniesRate.ShowDialog(this);
                    break;
                case 159:
                    SuhCompanies lCompaniesEmployee = new SuhCompanies(SuhCompanies.ReportName.Employee);
                    lCompaniesEmployee.ShowDialog(this);
                    break;
                case 214:
                    SuhCompanies lCompaniesVoucher = new SuhCompanies(SuhCompanies.ReportName.Voucher);
                    lCompaniesVoucher.ShowDialog(this);
                    break;
                case 125:
                    SuhExcelForm lExcelFormRevenueByProd = new SuhExcelForm(SuhExcelForm.ReportName.RevenueByProd);
                    lExcelFormRevenueByProd.ShowDialog(this);
                    break;
                case 126:
                    SuhExcelForm lExcelFormRevenueByProdType = new SuhExcelForm(SuhExcelForm.ReportName.RevenueByProdType);
                    lExcelFormRevenueByProdType.ShowDialog(this);
                    break;
                case 127:
                    // These two reports open only when the active venue ID is 9098; for any other
                    // venue the double-click does nothing.
                    if (SdlCache.ActiveVenueID == 9098)
                    {
                        SuhExcelForm lExcelFormResersTrial = new SuhExcelForm(SuhExcelForm.ReportName.ResersTrial);
                        lExcelFormResersTrial.ShowDialog(this);
                    }
                    break;
                // Same venue check as report 127.
                case 128:
                    if (SdlCache.ActiveVenueID == 9098)
                    {
                        SuhExcelForm lResersTrialReportByDept = new SuhExcelForm(SuhExcelForm.ReportName.ResersTrailDept);
                        lResersTrialReportByDept.ShowDialog(this);
                    }
                    break;
                case 129:
                    SuhExcelForm lExcelFormInhouseDebitDetailedReport = new SuhExcelForm(SuhExcelForm.ReportName.InhouseDebDetailed);
                    lExcelFormInhouseDebitDetailedReport.ShowDialog(this);
                    break;
                case 162:
                    SuReservationsAnalysis lReservationsAnalysis = new SuReservationsAnalysis();
                    lReservationsAnalysis.ShowDialog(this);
                    break;
                case 163:
                    FennolioActivityLog lActivityLog = new FennolioActivityLog(true);
                    lActivityLog.ShowDialog(this);
                    break;
                case 179:
                    StorageAreaVariance storageAreaVariance = new StorageAreaVariance();
                    storageAreaVariance.ShowDialog(this);
                    break;
                // IDs 180 to 189 and 191 open the shared StockControl form, each passing an empty
                // string as the second argument.
                case 180:
                    SharedUtils.StockControl variance0 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockAvailability, "");
                    variance0.ShowDialog(this);
                    break;
                case 181:
                    SharedUtils.StockControl variance1 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockPeriodUsage, "");
                    variance1.ShowDialog(this);
                    break;
                case 182:
                    SharedUtils.StockControl variance2 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockVarianceMovements, "");
                    variance2.ShowDialog(this);
                    break;
                case 183:
                    SharedUtils.StockControl variance3 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockHistory, "");
                    variance3.ShowDialog(this);
                    break;
                case 184:
                    SharedUtils.StockControl variance4 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockMovementHistory, "");
                    variance4.ShowDialog(this);
                    break;
                case 185:
                    SharedUtils.StockControl variance5 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockMovementSummary, "");
                    variance5.ShowDialog(this);
                    break;
                case 186:
                    SharedUtils.StockControl variance7 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockTransactions, "");
                    variance7.ShowDialog(this);
                    break;
                case 187:
                    SharedUtils.StockControl variance11 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockRemaining, "");
                    variance11.ShowDialog(this);
                    break;
                case 188:
                    SharedUtils.StockControl variance13 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockStoreRemaining, "");
                    variance13.ShowDialog(this);
                    break;
                case 189:
                    SharedUtils.StockControl variance12 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockRemainingSummary, "");
                    variance12.ShowDialog(this);
                    break;
                case 191:
                    SharedUtils.StockControl variance14 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockVarianceSummary, "");
                    variance14.ShowDialog(this);
                    break;
                case 192:
                    // Report 192 calls a static method on A_GLReport and opens no dialog from this
                    // form.
                    A_GLReport.RunGLCodeReport();
                    break;
                case 193:
                    SuhCompanies suhCompaniesProvince = new SuhCompanies(SuhCompanies.ReportName.ProvinceState);
                    suhCompaniesProvince.ShowDialog(this);
                    break;
                case 194:
                    SuhCompanies suhCompaniesReservationReason = new SuhCompanies(SuhCompanies.ReportName.ReservationReason);
                    suhCompaniesReservationReason.ShowDialog(this);
                    break;
                case 195:
                    SharedUtils.StockControl lStockControl = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockLineItemMovement, "");
                    lStockControl.ShowDialog(this);
                    break;
                case 196:
                    SharedUtils.StockControl specificLineItemReport = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockSpecificLineItemMovement, "");
                    specificLineItemReport.ShowDialog(this);
                    break;
                case 197:
                    SuhHospitality hospitalityReport = new SuhHospitality();
                    hospitalityReport.ShowDialog(this);
                    break;

                case 198:
                    SuhCRSTransactions crsTransactions = new SuhCRSTransactions();
                    crsTransactions.ShowDialog(this);
                    break;

                case 200:
                    SuhReservations lReservationsRejoinedResScreen = new SuhReservations(repType.RejoinedResScreen);
                    lReservationsRejoinedResScreen.ShowDialog(this);
                    break;
                case 201:
                    FennolioReservationStats lResRejoinedbyMonth = new FennolioReservationStats(ReservationStatsReportType.RejoinedbyMonth);
                    lResRejoinedbyMonth.ShowDialog(this);
                    break;
                case 202:
                    SuhInvoices ohShuga = new SuhInvoices(SuhInvoices.ReportName.CreditNotes);
                    ohShuga.ShowDialog(this);
                    break;
                case 203:
                    SharedUtils.StockControl costChange = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockCostChange, "");
                    costChange.ShowDialog(this);
                    break;
                case 204:
                    SharedUtils.StockControl costAdjust = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockCostAdjustment, "");
                    costAdjust.ShowDialog(this);
                    break;
                case 205:
                    // Report 205 is the only StockControl case in this switch that passes a third
                    // argument, true.
                    SharedUtils.StockControl ms_restricted = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockMovementSummaryRestricted, "", true);
                    ms_restricted.ShowDialog(this);
                    break;
                case 206:
                    SharedUtils.StockControl autoOrder = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockAutoOrder, "");
                    autoOrder.ShowDialog(this);
                    break;
                case 207:
                    SuhReservations lReservationsActivityAccounting = new SuhReservations(repType.ReservationActivityAccounting);
                    lReservationsActivityAccounting.ShowDialog(this);
                    break;

                case 209:
                    SuhHouseList lHouseListSpecificRateForm = new SuhHouseList(SuhHouseList.ReportName.HousekeepingCustom);
                    lHouseListSpecificRateForm.ShowDialog(this);
                    break;
                case 210:
                    SuhReservations lReservationsSponsor = new SuhReservations(repType.ReservationSponsor);
                    lReservationsSponsor.ShowDialog(this);
                    break;
                case 211:
                    SuhExcelForm suhExternalPostings = new SuhExcelForm(SuhExcelForm.ReportName.PostedToReservations);
                    suhExternalPostings.ShowDialog(this);
                    break;
                case 215:
                    SharedUtils.StockControl nlcManualInsert1 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.ManualInsertNLCReport, "");
                    nlcManualInsert1.ShowDialog(this);
                    break;
                case 216:
                    SuhExcelForm lExcelAverageCovers = new SuhExcelForm(SuhExcelForm.ReportName.Covers);
                    lExcelAverageCovers.ShowDialog(this);
                    break;
                case 217:
                    SharedUtils.StockControl specificLineItemRestrictedReport = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockLineItemMovementRestricted, "");
                    specificLineItemRestrictedReport.ShowDialog(this);
                    break;
                case 218:
                    new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockPendingDirectCreditReport);
                    break;
                case 219:
                    // From ID 219 on, several StockControl cases use the one-argument constructor
                    // with no string.
                    SharedUtils.StockControl stockAuditReport = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockAudit);
                    stockAuditReport.ShowDialog(this);
                    break;
                case 220:
                    SharedUtils.StockControl stockJournal = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockJournal);
                    stockJournal.ShowDialog(this);
                    break;
                case 221:
                    SharedUtils.StockControl stockJournal2 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockJournal2);
                    stockJournal2.ShowDialog(this);
                    break;
                case 222:
                    FennolioTransaction lBookingSourceSales = new FennolioTransaction(FennolioTransactionReportName.PropertySales);
                    lBookingSourceSales.ShowDialog(this);
                    break;
                // IDs 223 to 227 map in order to the five custom reservation report types.
                case 223:
                    SuhReservations lReservationsCustom1 = new SuhReservations(repType.ReservationsCustom1);
                    lReservationsCustom1.ShowDialog(this);
                    break;
                case 224:
                    SuhReservations lReservationsCustom2 = new SuhReservations(repType.ReservationsCustom2);
                    lReservationsCustom2.ShowDialog(this);
                    break;
                case 225:
                    SuhReservations lReservationsCustom3 = new SuhReservations(repType.ReservationsCustom3);
                    lReservationsCustom3.ShowDialog(this);
                    break;
                case 226:
                    SuhReservations lReservationsCustom4 = new SuhReservations(repType.ReservationsCustom4);
                    lReservationsCustom4.ShowDialog(this);
                    break;
                case 227:
                    SuhReservations lReservationsCustom5 = new SuhReservations(repType.ReservationsCustom5);
                    lReservationsCustom5.ShowDialog(this);
                    break;
                case 228:
                    SuhExcelForm lExcelFormPostedToAccounts = new SuhExcelForm(SuhExcelForm.ReportName.PostedToAccounts);
                    lExcelFormPostedToAccounts.ShowDialog(this);
                    break;
                case 229:
                    FennolioTransaction emp5Meals = new FennolioTransaction(BelraBex.Enums.FennolioTransactionReportName.EmployeeMeals);
                    emp5Meals.ShowDialog(this);
                    break;
                case 230:
                    SuhSMSs lRequisitions = new SuhSMSs();
                    lRequisitions.ShowDialog(this);
                    break;
                case 231:
                    SharedUtils.StockControl GuestMovementSumm = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockGuestMovementsSummary);
                    GuestMovementSumm.ShowDialog(this);
                    break;
                case 232:
                    // The stock close list is fetched from the server each time report 232 or 236
                    // runs, so a close processed meanwhile is seen straight away.
                    List<StockCloseStockCloseListItem> stocklist = SdlDB.DBServer.GetClosingStockList();
                    // Both valuation reports need at least one processed stock close, so the user
                    // is told to run one first when there are none.
                    if (stocklist == null || stocklist.Count <= 0)
                    {
                        MessageBox.Show(this, "No Stock Closes have been processed before. \nFirst process a stock close and try again.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // Returning here leaves runReport without showing the valuation dialog.
                        return;
                    }
                    SharedUtils.SalesStockAnalysis consumedValuation1 = new SharedUtils.SalesStockAnalysis(SharedUtils.SalesStockAnalysis.reportType.kConsumedStockValuation);
                    consumedValuation1.ShowDialog(this);
                    break;
                case 236:
                    // Report 236 repeats the same stock close check before the stock valuation
                    // form opens.
                    List<StockCloseStockCloseListItem> stocklist2 = SdlDB.DBServer.GetClosingStockList();
                    if (stocklist2 == null || stocklist2.Count <= 0)
                    {
                        MessageBox.Show(this, "No Stock Closes have been processed before. \nFirst process a stock close and try again.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    SharedUtils.SalesStockAnalysis consumedValuation2 = new SharedUtils.SalesStockAnalysis(SharedUtils.SalesStockAnalysis.reportType.kStockValuation);
                    consumedValuation2.ShowDialog(this);
                    break;
                case 237:
                    SharedUtils.StockControl lStockCustomReport1 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockCustomReport1);
                    lStockCustomReport1.ShowDialog(this);
                    break;
                case 238:
                    SharedUtils.StockControl suhGiftVoucherReport = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.GiftVoucherReport);
                    suhGiftVoucherReport.ShowDialog(this);
                    break;
                case 239:
                    SharedUtils.StockControl usage = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockUsage);
                    usage.ShowDialog(this);
                    break;
                case 241:
                    FennolioTransaction empMealsDetail = new FennolioTransaction(BelraBex.Enums.FennolioTransactionReportName.EmployeeMealsDetail);
                    empMealsDetail.ShowDialog(this);
                    break;
                case 246:
                    SharedUtils.StockControl lStockCustomReport2 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockCustomReport2);
                    lStockCustomReport2.ShowDialog(this);
                    break;
                case 247:
                    SuhHouseList lHouseListSummarised = new SuhHouseList(SuhHouseList.ReportName.HouseListSummarised);
                    lHouseListSummarised.ShowDialog(this);
                    break;
                case 248:
                    SharedUtils.StockControl lStockCustomReport3 = new SharedUtils.StockControl(SharedUtils.StockControl.reportType.StockCustomReport3);
                    lStockCustomReport3.ShowDialog(this);
                    break;
                case 250:
                    SuhRevenueVSBudget lRevenueBudget = new SuhRevenueVSBudget(SuhRevenueVSBudget.ReportName.DailyRevenueVSBudget);
                    lRevenueBudget.ShowDialog(this);
                    break;
                case 251:
                    SuhHouseList lArrivalsDeparturesCustom = new SuhHouseList(SuhHouseList.ReportName.ArrivalsDeparturesCustom);
                    lArrivalsDeparturesCustom.ShowDialog(this);
                    break;

                case 252:
                    SuhExcelForm lIncomeComparisonByProdMonthly = new SuhExcelForm(SuhExcelForm.ReportName.IncomeComparisonByProdMonthly);
                    lIncomeComparisonByProdMonthly.ShowDialog(this);
                    break;
                case 253:
                    SuhExcelForm lIncomeComparisonByProdTypeMonthly = new SuhExcelForm(SuhExcelForm.ReportName.IncomeComparisonByProdTypeMonthly);
                    lIncomeComparisonByProdTypeMonthly.ShowDialog(this);
                    break;
                case 254:
                    SuhReservations reportAveragePerGuestPerNight = new SuhReservations(repType.AveragePerGuestPerNight);
                    reportAveragePerGuestPerNight.ShowDialog(this);
                    break;
                // IDs 255 to 257 open SuhBalancesReports for in-house guest, debtor credit and
                // functions credit balances.
                case 255:
                    SuhBalancesReports InHouse = new SuhBalancesReports(SuhBalancesReports.ReportName.InHouseGuestBalance);
                    InHouse.ShowDialog(this);
                    break;
                case 256:
                    SuhBalancesReports DebCr = new SuhBalancesReports(SuhBalancesReports.ReportName.DebtorCreditBalance);
                    DebCr.ShowDialog(this);
                    break;
                case 257:
                    SuhBalancesReports Functions = new SuhBalancesReports(SuhBalancesReports.ReportName.FunctionsCreditBalance);
                    Functions.ShowDialog(this);
                    break;
                case 258:
                    DebtorsByTransactions DebTrans = new DebtorsByTransactions();
                    DebTrans.ShowDialog();
                    break;
                case 261:
                    SuhExcelForm lRevenueReport = new SuhExcelForm(SuhExcelForm.ReportName.ReservationsRevenue);
                    lRevenueReport.ShowDialog(this);
                    break;
                case 262:
                    SuhExcelForm lActivitySchedule = new SuhExcelForm(SuhExcelForm.ReportName.ActivitySchedule);
                    lActivitySchedule.ShowDialog(this);
                    break;
                case 263:
                    SuhExcelForm lCRM = new SuhExcelForm(SuhExcelForm.ReportName.CRM);
                    lCRM.ShowDialog(this);
                    break;

                case 264:
                    SuhStockMovementAnalysis movementReport = new SuhStockMovementAnalysis();
                    movementReport.ShowDialog(this);
                    break;

                case 265:
                    SuhReservations resrev = new SuhReservations(repType.ReservationRevenue);
                    resrev.ShowDialog(this);
                    break;
                case 266:
                    SuhPosPostings posbook = new SuhPosPostings();
                    posbook.ShowDialog(this);
                    break;
                case 267:
                    SuhPosReturns Posreturns = new SuhPosReturns();
                    Posreturns.ShowDialog(this);
                    break;

                case 268:
                    SuhExcelForm lRetainedCredits = new SuhExcelForm(SuhExcelForm.ReportName.RetainedCredits);
                    lRetainedCredits.ShowDialog(this);
                    break;

                case 269:                    
                    SuhRefunds rep = new SuhRefunds();
                    rep.ShowDialog(this);
                    break;
            }

            // An ID with no case falls out of the switch, so for it the method only sets the
            // output format and restores the cursor.
            Cursor.Current = lCurrent;
        }



        /// <summary>
        /// Refreshes the buttons and description for the current selection. Header nodes and nodes
        /// without a Tag leave the default help text in place.
        /// </summary>
        private void updateReportInfo(TreeView currentTreeView)
        {
            // Resets the pane and the buttons first, so a header, a node without a Tag or no
            // selection leaves the default text and freshly computed enables.
            removeObjects();
            doEnables();

            if (currentTreeView.SelectedNode == null)
            {
                return;
            }

            // Only child nodes can hold a ReportInfo, because top-level nodes in either tree are
            // headers.
            if (currentTreeView.SelectedNode.Parent != null)
            {
                if (currentTreeView.SelectedNode.Tag == null)
                {
                    return;
                }

                // In CustomTreeView, child Tags are also ReportInfo values, set by loadFavorites
                // or by loadReports depending on the filter.
                ReportInfo reportInfo = (ReportInfo)currentTreeView.SelectedNode.Tag;
                
                showDescription(reportInfo.mDescription);
            }
        }



        /// <summary>
        /// Add needs a report selected on the left and a favourite header selected on the right.
        /// Remove needs a report inside a favourite group. Rename and Remove Header need a header
        /// node.
        /// </summary>
        private void doEnables()
        {
            // For example, with a report selected on the left and a favourite header selected on
            // the right, Add is enabled; selecting a report inside that header instead disables
            // it.
            if (CustomTreeView.SelectedNode != null && ReportTreeView.SelectedNode != null)
            {
                if (CustomTreeView.SelectedNode.Parent == null &&
                    ReportTreeView.SelectedNode.Parent != null)
                {
                    AddButton.Enabled = true;
                }
                else
                {
                    AddButton.Enabled = false;
                }
            }
            else
            {
                AddButton.Enabled = false;
            }

            if (CustomTreeView.SelectedNode != null)
            {
                if (CustomTreeView.SelectedNode.Parent != null)
                {
                    RemoveButton.Enabled = true;
                }
                else
                {
                    RemoveButton.Enabled = false;
                }

                if (CustomTreeView.SelectedNode.Parent == null)
                {
                    // The chained assignment gives Rename and Remove Header the same enabled
                    // state.
                    RenameHeaderButton.Enabled = RemoveHeaderButton.Enabled = true;
                }
                else
                {
                    RenameHeaderButton.Enabled = RemoveHeaderButton.Enabled = false;
                }
            }
            else
            {
                // With nothing selected in CustomTreeView, Remove and both header buttons turn
                // off, and Add was already disabled above.
                RemoveButton.Enabled = RenameHeaderButton.Enabled = RemoveHeaderButton.Enabled = false;
            }
        }



        /// <summary>
        /// Only report nodes with a ReportInfo Tag run; header nodes are skipped.
        /// </summary>
        private void ReportTreeView_DoubleClick(object sender, System.EventArgs e)
        {
            if (ReportTreeView.SelectedNode == null)
            {
                return;
            }

            // Header nodes also have a null Tag, but the Parent test rejects them first.
            if (ReportTreeView.SelectedNode.Parent == null)
            {
                return;
            }

            if (ReportTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            // The Tag was set to a ReportInfo in loadReports, so this cast matches every node that
            // gets past the three checks.
            ReportInfo reportInfo = (ReportInfo)ReportTreeView.SelectedNode.Tag;
            
            this.runReport(reportInfo);
        }



        /// <summary>
        /// In CustomTreeView, header Tags hold favourite group IDs, so the Parent check comes
        /// before the ReportInfo cast.
        /// </summary>
        private void CustomTreeView_DoubleClick(object sender, System.EventArgs e)
        {
            if (CustomTreeView.SelectedNode == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Parent == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            // In CustomTreeView, child nodes hold ReportInfo both for favourites and for the
            // filtered catalogue, so the same cast works under every filter.
            ReportInfo reportInfo = (ReportInfo)CustomTreeView.SelectedNode.Tag;
            
            runReport(reportInfo);
        }



        private void ReportTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Both trees call updateReportInfo, so the description and buttons follow whichever
            // tree changed its selection last.
            updateReportInfo(ReportTreeView);
        }



        private void CustomTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            updateReportInfo(CustomTreeView);
        }



        /// <summary>
        /// Returns an empty string when no report has the given ID.
        /// </summary>
        private String getReportName(int reportID)
        {
            // Loads the catalogue on demand, so the lookup works even if loadReports has not run
            // in this process.
            if (mReportsArray.Count == 0)
            {
                createReports();
            }

            // Linear search that returns the name of the first entry with a matching ID.
            foreach (BelraBex.Structs.ReportInfo reportInfo in mReportsArray)
            {
                if (reportInfo.mReportID == reportID)
                {
                    return reportInfo.mName;
                }
            }

            return "";
        }



        /// <summary>
        /// Returns a copy with mReportID -1 and empty strings when the ID is not in the list.
        /// Callers test mReportID &gt; 0 to tell whether it was found.
        /// </summary>
        private ReportInfo getReportStruct(int reportID)
        {
            ReportInfo rInfo = new ReportInfo();
            rInfo.mName = "";
            rInfo.mDescription = "";
            rInfo.mHeader = "";
            rInfo.mReportID = -1;

            // Like getReportName, fills the static list on first use, which loadFavorites depends
            // on under the Favourites filter.
            if (mReportsArray.Count == 0)
            {
                createReports();
            }

            foreach (ReportInfo reportInfo in mReportsArray)
            {
                if (reportInfo.mReportID == reportID)
                {
                    // The matching entry replaces the default value, and break keeps the first
                    // match.
                    rInfo = reportInfo;

                    break;
                }
            }            

            return rInfo;
        }



        /// <summary>
        /// Rebuilds CustomTreeView from mReportFavorites already in memory; it does not read from
        /// the server. Header nodes carry the favourite group ID as Tag, and child nodes carry
        /// ReportInfo.
        /// </summary>
        private void loadFavorites()
        {
            // Clearing before the null checks means a missing favourites object leaves the tree
            // empty rather than showing an earlier user's groups.
            CustomTreeView.Nodes.Clear();

            if (mReportFavorites == null)
            {
                return;
            }

            if (mReportFavorites.ReportFavorites == null)
            {
                return;
            }

            CustomTreeView.BeginUpdate();

            TreeNode lTreeNode;
            ReportInfo lRI;
            foreach (BelraBex.Structs.ReportStruct reportStruct in mReportFavorites.ReportFavorites)
            {
                lTreeNode = new TreeNode(reportStruct.mName);
                // The group ID stored here is what Add, Remove Header and Rename read back with
                // Convert.ToInt32.
                lTreeNode.Tag = reportStruct.mReportFavoriteID;

                // A group with no reports still gets a header node, so empty groups stay visible
                // and can receive reports.
                if (reportStruct.mReports != null)
                {
                    if (reportStruct.mReports.Count > 0)
                    {
                        foreach (int i in reportStruct.mReports)
                        {
                            // Each stored report ID is looked up in the catalogue to get its name
                            // and description for the child node.
                            lRI = getReportStruct(i);

                            // Favourite entries whose report ID is no longer in the report list
                            // are left out of the tree. They stay in the stored group.
                            if (lRI.mReportID > 0)
                            {
                                lTreeNode.Nodes.Add(lRI.mName);
                                lTreeNode.Nodes[lTreeNode.Nodes.Count - 1].Tag = lRI;
                            }
                        }
                    }
                }

                // Header nodes are added in stored order and then reordered by Sort below.
                this.CustomTreeView.Nodes.Add(lTreeNode);
            }

            // Sort orders the headers, and the reports inside each header, by their text.
            CustomTreeView.Sort();
            CustomTreeView.EndUpdate();

            // Selects the first header whose text equals mLastSelected. If several headers share a
            // name, only the first one is restored.
            if (mLastSelected != String.Empty)
            {
                for (int Nodeloop = 0; Nodeloop < CustomTreeView.Nodes.Count; Nodeloop++)
                {
                    if (CustomTreeView.Nodes[Nodeloop].Text == mLastSelected)
                    {
                        CustomTreeView.SelectedNode = CustomTreeView.Nodes[Nodeloop];
                        break;
                    }
                }
            }

            // Runs after the selection is restored, so Add, Remove and the header buttons match
            // the header that is now selected.
            doEnables();

            // Expands the restored header, or otherwise the first header, so a group is visible
            // after each rebuild.
            if (CustomTreeView.SelectedNode != null)
            {
                CustomTreeView.SelectedNode.ExpandAll();
                CustomTreeView.SelectedNode.EnsureVisible();
            }
            else
            {
                if (CustomTreeView.Nodes.Count > 0)
                {
                    CustomTreeView.Nodes[0].ExpandAll();
                    CustomTreeView.Nodes[0].EnsureVisible();
                }
            }
        }



        /// <summary>
        /// Adds the selected report to the selected favourite group and saves it for the user
        /// chosen in the combo box.
        /// </summary>
        private void AddButton_Click(object sender, System.EventArgs e)
        {
            // Cleared first, so an early return when nothing is selected leaves no header to
            // restore on the next rebuild.
            mLastSelected = String.Empty;

            if (CustomTreeView.SelectedNode == null)
            {
                return;
            }
            
            // Recorded before the remaining checks, so the same header is selected again after the
            // tree reloads.
            mLastSelected = CustomTreeView.SelectedNode.Text;

            if (CustomTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Parent != null)
            {
                return;
            }

            if (ReportTreeView.SelectedNode == null)
            {
                return;
            }

            if (ReportTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            // The header node's Tag is the favourite group ID set in loadFavorites.
            int headerID = Convert.ToInt32(CustomTreeView.SelectedNode.Tag);
            // The left tree's selected child carries the ReportInfo whose ID is added to the
            // group.
            ReportInfo lRI = (ReportInfo)ReportTreeView.SelectedNode.Tag;


            if (mReportFavorites.ReportFavorites != null)
            {
                if (mReportFavorites.ReportFavorites.Count > 0)
                {
                    for (int count = 0; count < mReportFavorites.ReportFavorites.Count; count ++)
                    {
                        // For example, with groups 5 and 8 and the header of group 8 selected,
                        // only the second entry is updated and saved.
                        if (mReportFavorites.ReportFavorites[count].mReportFavoriteID == headerID)
                        {
                            // ReportStruct is passed by ref, so the updated copy must be written
                            // back into the list before the save call.
                            ReportStruct reportStruct = this.mReportFavorites.ReportFavorites[count];
                            JalvaVel.SdlDB.DBServer.AddReport(ref reportStruct, lRI.mReportID);
                            mReportFavorites.ReportFavorites[count] = reportStruct;
                            
                            // All groups are saved together under the combo box user's ID, not
                            // only the changed one.
                            JalvaVel.SdlDB.DBServer.SaveAllReportFavorites(ref mReportFavorites, ((ComboStruct)this.UsersComboBox.SelectedItem).mID);

                            JalvaVel.SdlDB.DBServer.LoadReportFavourites(JalvaVel.SdlCache.ActiveUser.UserID);
                            // Rebuilds the tree from the in-memory favourites, which now hold the
                            // added report.
                            loadFavorites();

                            // Stops at the first group with a matching ID, so one Add changes one
                            // group.
                            break;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Removes the selected report from the favourite group it is shown under, then saves all
        /// groups for the chosen user.
        /// </summary>
        private void RemoveButton_Click(object sender, System.EventArgs e)
        {
            if (CustomTreeView.SelectedNode == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Parent == null)
            {
                return;
            }

            ReportInfo reportInfo = (ReportInfo)CustomTreeView.SelectedNode.Tag;
            // The report's group is found through its parent header, whose Tag is the group ID, so
            // the same report in another group is left alone.
            int headerID = Convert.ToInt32(CustomTreeView.SelectedNode.Parent.Tag);

            if (mReportFavorites.ReportFavorites != null)
            {
                if (mReportFavorites.ReportFavorites.Count > 0)
                {
                    for (int count = 0; count < mReportFavorites.ReportFavorites.Count; count ++)
                    {
                        if (mReportFavorites.ReportFavorites[count].mReportFavoriteID == headerID &&
                            mReportFavorites.ReportFavorites[count].mReports != null)
                        {
                            if (mReportFavorites.ReportFavorites[count].mReports.Count > 0)
                            {
                                // Scans the matched group's report IDs for the selected report.
                                foreach (int reportID in mReportFavorites.ReportFavorites[count].mReports)
                                {
                                    if (reportID == reportInfo.mReportID)
                                    {
                                        // The updated copy is written back into the list before
                                        // saving, as in AddButton_Click.
                                        ReportStruct reportStruct = mReportFavorites.ReportFavorites[count];
                                        JalvaVel.SdlDB.DBServer.RemoveReport(ref reportStruct, reportInfo.mReportID);
                                        mReportFavorites.ReportFavorites[count] = reportStruct;

                                        JalvaVel.SdlDB.DBServer.SaveAllReportFavorites(ref mReportFavorites, ((ComboStruct)this.UsersComboBox.SelectedItem).mID);

                                        // mLastSelected is left as the last Add set it, so that
                                        // header, if present, is selected again after the rebuild.
                                        loadFavorites();
                                        // Leaves the inner scan after the first match; the outer
                                        // loop then goes on over the remaining groups.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Adds a header through the server for the chosen user. Without a selected user, only a
        /// message is shown.
        /// </summary>
        private void AddHeaderButton_Click(object sender, System.EventArgs e)
        {
            // An index of -1 means no user is chosen, so there is no user ID to add the header
            // under.
            if (UsersComboBox.SelectedIndex != -1)
            {
                // The server call takes mReportFavorites by ref, so it can replace it with the
                // updated groups, which loadFavorites then shows.
                JalvaVel.SdlDB.DBServer.AddReportHeader(ref mReportFavorites, ((ComboStruct)this.UsersComboBox.SelectedItem).mID);

                this.loadFavorites();
            }
            else
            {
                MessageBox.Show("Please select a user first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }



        /// <summary>
        /// Only header nodes can be removed here; their Tag holds the group ID.
        /// </summary>
        private void RemoveHeaderButton_Click(object sender, System.EventArgs e)
        {
            if (CustomTreeView.SelectedNode == null)
            {
                return;
            }
            
            if (CustomTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Parent != null)
            {
                return;
            }

            // Group ID read from the header Tag that loadFavorites set.
            int headerID = Convert.ToInt32(CustomTreeView.SelectedNode.Tag);

            // The favourites object is passed by ref with the group and user IDs, and the tree is
            // then rebuilt from whatever it holds afterwards.
            JalvaVel.SdlDB.DBServer.RemoveReportHeader(ref mReportFavorites, headerID, ((ComboStruct)this.UsersComboBox.SelectedItem).mID);

            this.loadFavorites();
        }



        private void RenameHeaderButton_Click(object sender, System.EventArgs e)
        {
            if (CustomTreeView.SelectedNode == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Tag == null)
            {
                return;
            }

            if (CustomTreeView.SelectedNode.Parent != null)
            {
                return;
            }

            // The dialog is modal, so HeaderName is read only after the user closes it.
            FennolioRenameReportHeader lFennolioRenameReportHeader = new FennolioRenameReportHeader();
            lFennolioRenameReportHeader.ShowDialog(this);
            // An empty name from the dialog is treated as cancel, so nothing is renamed.
            if (lFennolioRenameReportHeader.HeaderName == "")
            {
                return;
            }

            int headerID = Convert.ToInt32(CustomTreeView.SelectedNode.Tag);

            // Sends the group ID, the new name and the combo box user to the server. mLastSelected
            // is not changed here, so the header selected after the rebuild depends on its earlier
            // value.
            JalvaVel.SdlDB.DBServer.RenameReportHeader(ref mReportFavorites, headerID, lFennolioRenameReportHeader.HeaderName, ((ComboStruct)this.UsersComboBox.SelectedItem).mID);

            this.loadFavorites();
        }



        /// <summary>
        /// Switching users replaces the favourites in memory, so all later add, remove and header
        /// edits apply to the newly selected user.
        /// </summary>
        private void UsersComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedItem is unboxed to the ComboStruct copy that loadUsers added for this user.
            ComboStruct cs = ((ComboStruct)this.UsersComboBox.SelectedItem);

            // Reads the chosen user's groups from the server and replaces the previous user's
            // groups in memory.
            mReportFavorites = JalvaVel.SdlDB.DBServer.LoadReportFavourites(cs.mID);

            // Rebuilds CustomTreeView for the new user, and restores the header named in
            // mLastSelected if one exists.
            loadFavorites();
        }
    }
}
