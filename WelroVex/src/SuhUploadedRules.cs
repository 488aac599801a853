/*
 * Shows the rate rules stored on the remote rate service for one venue, channel and public rate,
 * and lets the user remove one listed rule or all of them. The rules are downloaded once and
 * cached in mRateRules. Each reload filters the cache by the room type chosen in the combo box and
 * by the "View Deleted" state. The constructor fills the combo and its name-to-ID map before
 * loading rules, because filtering looks up the combo text in that map. Deletes go through
 * deleteRateRules, which for online channels also uploads zero-valued counterpart rules, then
 * clears the cache so the next load fetches fresh data. Button enabled state is recomputed after
 * every list refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlTypes;
using JalvaVel;
using LANREVO;
using BelraBex;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SdlDB = JalvaVel.SdlDB;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class SuhUploadedRules : FormTemplate
    {
        #region Variables

        /// <summary>
        /// Maps each listed product type name to its ID. LoadRoomTypes fills it, and loadRateRules
        /// and the delete handlers read it through cmbRoomTypes.Text. Dictionary.Add throws if two
        /// active accommodation types share a name.
        /// </summary>
        private Dictionary<string, int> ProductTypeMap;
        private int mChannelID;
        private int mVenueID;
        private int mPublicRateID;
        /// <summary>
        /// Holds the combo index captured when the combo is clicked. The constructor starts it at
        /// 1.
        /// </summary>
        private int PreviousRoomTypeSelection;
        private SdlVenueInfo mActiveVenue;
        private bool mIsOwnWebsite;

        /// <summary>
        /// Cache of every rule returned for this venue, channel and public rate, across all room
        /// types and both active states. Null or empty makes the next loadRateRules fetch from the
        /// service again.
        /// </summary>
        RateRule.Rule[] mRateRules = null;
        #endregion

        #region Constructor

        public SuhUploadedRules(int pChannelID, int pVenueID, int pPublicRateID, string pProductTypeName, bool pIsOwnWebsite)
        {
            // The active venue is fetched first because UpdateCRSAddress takes it by ref.
            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
            InitializeComponent();
            mIsOwnWebsite = pIsOwnWebsite;
            // When no service address is cached, a default address is stored through the active
            // venue. This happens before the proxy URL is read back from the cache.
            if (SdlCache.Interfaces.CRSAddress == null || SdlCache.Interfaces.CRSAddress.Length <= 0)
            {
                SdlDB.DBServer.UpdateCRSAddress(ref mActiveVenue, "https://services.crs.example/crs/pms2web.asmx");
            }
            SdlDB.PMS2WEB.Url = SdlCache.Interfaces.CRSAddress;
            mVenueID = pVenueID;
            mChannelID = pChannelID;
            mPublicRateID = pPublicRateID;
            ProductTypeMap = new Dictionary<string, int>();
            PreviousRoomTypeSelection = 1;
            // InitializeComponent has already wired SelectedIndexChanged. So when LoadRoomTypes
            // changes the selected index, rules are loaded from that event first, and the call
            // below then reuses the cache.
            LoadRoomTypes(pProductTypeName);
            loadRateRules();
        }

        #endregion

        /// <summary>
        /// Fills the combo with active accommodation types in cache order and selects the requested
        /// one.
        /// </summary>
        private void LoadRoomTypes(string pProductTypeName)
        {
            this.SuspendLayout();
            foreach (SdhProductType aProductType in SdlCache.ProductTypes)
            {
                if (aProductType.IsAccommodation && aProductType.IsActive)
                {
                    cmbRoomTypes.Items.Add(aProductType.Name);
                    ProductTypeMap.Add(aProductType.Name, aProductType.ProductTypeID);

                }
            }
            // An empty name selects the first entry. An unknown name gives IndexOf -1, leaving
            // nothing selected, so loadRateRules shows an empty list. If no types were added,
            // setting index 0 throws ArgumentOutOfRangeException.
            cmbRoomTypes.SelectedIndex = string.IsNullOrEmpty(pProductTypeName) ? 0 : cmbRoomTypes.Items.IndexOf(pProductTypeName);
            cmbRoomTypes.Refresh();
            this.ResumeLayout();
        }

        /// <summary>
        /// pIsActive true lists active rules in black; false lists deleted rules in red.
        /// </summary>
        private void loadRateRules(bool pIsActive = true)
        {
            List<ListViewItem> lItems = new List<ListViewItem>();
            // The service is only called when the cache is empty. It reports success as a bool and
            // fills the byte array by ref.
            if (mRateRules == null || mRateRules.Length == 0)
            {
                byte[] _rules = null;
                if (SdlDB.PMS2WEB.GetVenueChannelRateRules(mVenueID, mChannelID, mPublicRateID, ref _rules))
                {
                    MemoryStream ms = new MemoryStream(_rules);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new LanteLio.ServiceBufferBinder();
                    // The byte array is deserialized into the rule array, with the binder
                    // consulted to resolve types.
                    mRateRules = (RateRule.Rule[])bf.Deserialize(ms);
                    ms.Close();
                }
            }
            // A failed or empty fetch clears the list, which also refreshes the buttons.
            if (mRateRules == null || mRateRules.Length == 0)
            {
                updateListview(new List<ListViewItem>());
                return;
            }
            int productTypeID;
            // When no room type is selected, the map lookup fails and the list is cleared.
            if (!ProductTypeMap.TryGetValue(cmbRoomTypes.Text, out productTypeID))
            {
                updateListview(new List<ListViewItem>());
                return;
            }
            List<LANREVO.RateRule.Rule> ListOfRules = new List<LANREVO.RateRule.Rule>();
            foreach (LANREVO.RateRule.Rule _rule in mRateRules)
            {
                if (_rule.ProductTypeID == productTypeID && _rule.IsActive == pIsActive)
                {
                    ListOfRules.Add(_rule);
                }
            }

            if (ListOfRules != null && ListOfRules.Count > 0)
            {
                // Rows are shown oldest first by creation date.
                ListOfRules = ListOfRules.OrderBy(R => R.DateCreated).ToList();
                foreach (LANREVO.RateRule.Rule _rule in ListOfRules)
                {
                    ListViewItem item = new ListViewItem(getRuleType(_rule.RuleType));
                    // The Tag holds the RateRuleID, which the delete handlers use to find the rule
                    // in the cache.
                    item.Tag = _rule.RateRuleID;
                    string itemText = string.Empty;
                    // Closed-style rules show "Yes" only for value 1; any other value, such as 0
                    // or 2, shows "No".
                    if (_rule.RuleType == 0 || _rule.RuleType == (int)LANREVO.SdlDB.RateRuleType.ClosedOnArrival || _rule.RuleType == (int)LANREVO.SdlDB.RateRuleType.ClosedOnDeparture)
                    {
                        itemText = (_rule.RuleValue == 1 ? "Yes" : "No");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(_rule.OffsetType))
                        {
                            // For example, value 3 with offset "D" shows "3 Days".
                            itemText = string.Concat(_rule.RuleValue, " ", getOffsetTypeString(_rule.OffsetType));
                        }
                        else
                        {
                            itemText = string.Concat(_rule.RuleValue);
                        }
                    }
                    item.SubItems.Add(itemText);
                    // Column order is rule, value, from, to, created, public rate, company rate.
                    // The delete handlers read the cells back by these indexes. SQL minimum and
                    // maximum sentinel dates show as blank.
                    item.SubItems.Add(_rule.FromDate.Date == SqlDateTime.MinValue.Value.Date ? "" : _rule.FromDate.ToShortDateString());
                    item.SubItems.Add(_rule.ToDate.Date == SqlDateTime.MaxValue.Value.Date ? "" : _rule.ToDate.ToShortDateString());
                    item.SubItems.Add((_rule.DateCreated.Date == SqlDateTime.MaxValue.Value.Date) ? string.Empty : _rule.DateCreated.ToShortDateString());
                    item.SubItems.Add(_rule.PublicRateID.ToString());
                    item.SubItems.Add(_rule.CompanyRateID.ToString());
                    // Deleted rules are shown in red.
                    item.ForeColor = pIsActive == false ? Color.Red : Color.Black;
                    lItems.Add(item);
                }
            }
            updateListview(lItems);
        }

        /// <summary>
        /// Replaces every row in one batch, so the list never shows stale rows from another room
        /// type, then recomputes the buttons.
        /// </summary>
        private void updateListview(List<ListViewItem> pItems)
        {
            rateRuleListView.BeginUpdate();
            rateRuleListView.Items.Clear();
            rateRuleListView.Items.AddRange(pItems.ToArray());
            rateRuleListView.EndUpdate();
            doButtonEnabled();
        }

        /// <summary>
        /// Expands one-letter offset codes; any other code is returned unchanged.
        /// </summary>
        private string getOffsetTypeString(string pOffsetType)
        {
            switch (pOffsetType)
            {
                case "H":
                    return "Hours";
                case "D":
                    return "Days";
                case "M":
                    return "Months";
                case "Y":
                    return "Years";
                default:
                    return pOffsetType;
            }
        }

        /// <summary>
        /// Unknown rule types get an empty label. getRuleTypeInt maps these labels back, except the
        /// two Advance labels, which come back as -1.
        /// </summary>
        private string getRuleType(int pRuleTypeID)
        {
            switch (pRuleTypeID)
            {
                case 0:
                    return "Closed";
                case (int)LANREVO.SdlDB.RateRuleType.ClosedOnArrival:
                    return "Closed On Arrival";
                case (int)LANREVO.SdlDB.RateRuleType.ClosedOnDeparture:
                    return "Closed On Departure";
                case (int)LANREVO.SdlDB.RateRuleType.MaximumStay:
                    return "Max LOS";
                case (int)LANREVO.SdlDB.RateRuleType.MinimumStay:
                    return "Min LOS";
                case (int)LANREVO.SdlDB.RateRuleType.MaxAdvance:
                    return "Max Advance";
                case (int)LANREVO.SdlDB.RateRuleType.MinAdvance:
                    return "Min Advance";
                default:
                    return string.Empty;
            }
        }

        private void cmbRoomTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An unchecked box means active rules are listed.
            loadRateRules(!ViewDeletedCheckBox.Checked);
        }

        private void cmbRoomTypes_Click(object sender, EventArgs e)
        {
            PreviousRoomTypeSelection = cmbRoomTypes.SelectedIndex;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The form is disposed right after closing, so it cannot be shown again.
            Close();
            Dispose();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Removal is refused while deleted rules are shown or when nothing is cached, and the
            // button is turned off.
            if (ViewDeletedCheckBox.Checked || mRateRules == null || mRateRules.Length == 0)
            {
                buttonDelete.Enabled = false;
                return;
            }
            if (rateRuleListView.SelectedItems != null && rateRuleListView.SelectedItems.Count > 0)
            {
                List<RateRule.Rule> lRule = new List<RateRule.Rule>();
                //Get from known rules.
                List<RateRule.Rule> lstKnownRule = mRateRules.Where(R => R.RateRuleID == (int)rateRuleListView.SelectedItems[0].Tag).ToList();
                // A cached rule whose ID matches the selected row's Tag is used when one exists;
                // with several matches, the first is taken.
                if (!SdlCache.ListIsNullOrEmpty(lstKnownRule))
                {
                    lRule.Add(lstKnownRule[0]);
                }
                else///This ensure that even non-downloaded rules can be deleted from sever
                {
                    // Otherwise the rule is rebuilt from the row's cell text, using the current
                    // room type and this form's channel and venue.
                    RateRule.Rule _rule = new RateRule.Rule();
                    _rule.ChannelID = mChannelID;
                    _rule.VenueID = mVenueID;
                    _rule.ProductTypeID = ProductTypeMap[cmbRoomTypes.Text];
                    _rule.FromDate = DateTime.Parse(rateRuleListView.SelectedItems[0].SubItems[2].Text);
                    _rule.ToDate = DateTime.Parse(rateRuleListView.SelectedItems[0].SubItems[3].Text);
                    _rule.RuleType = getRuleTypeInt(rateRuleListView.SelectedItems[0].SubItems[0].Text);
                    _rule.PublicRateID = Convert.ToInt32(rateRuleListView.SelectedItems[0].SubItems[5].Text);
                    _rule.CompanyRateID = Convert.ToInt32(rateRuleListView.SelectedItems[0].SubItems[6].Text);
                    // A label getRuleTypeInt cannot map gives -1, and that row is not deleted.
                    if (_rule.RuleType >= 0)
                    {
                        string ruleValue = rateRuleListView.SelectedItems[0].SubItems[1].Text;
                        if (_rule.RuleType == 0 || _rule.RuleType == (int)LANREVO.SdlDB.RateRuleType.ClosedOnArrival || _rule.RuleType == (int)LANREVO.SdlDB.RateRuleType.ClosedOnDeparture)
                        {
                            // "Yes" maps back to 1 and anything else to 0, the reverse of the
                            // display rule.
                            _rule.RuleValue = ruleValue == "Yes" ? 1 : 0;
                        }
                        else
                        {
                            _rule.RuleValue = Convert.ToInt32(ruleValue);
                        }
                        lRule.Add(_rule);
                    }
                }
                if (!SdlCache.ListIsNullOrEmpty(lRule))
                {
                    deleteRateRules(lRule);
                }
            }
        }

        /// <summary>
        /// Deletes the given rules on the service and, for online channels, uploads zero-valued
        /// copies afterwards. It then reloads the list.
        /// </summary>
        private void deleteRateRules(List<RateRule.Rule> pRules)
        {
            List<RateRule> lNewRules = new List<RateRule>();
            // For online channels, each rule with value 1 or more gets a copy with value 0,
            // Updated false and ID -1, which is uploaded after the delete.
            if (LANREVO.SdlDB.IsOnlineChannel(mChannelID))
            {
                for (int i = 0; i < pRules.Count; i++)///convert rules into correct format
                {
                    RateRule _rule = new RateRule();
                    if (pRules[i].RuleValue >= 1)
                    {
                        _rule = convertRule(pRules[i]);
                        _rule.Value = 0;
                        _rule.Updated = false;
                        _rule.RateRuleID = -1;
                        lNewRules.Add(_rule);
                    }
                    else
                    {
                        // Rules with value below 1 that were never uploaded are dropped.
                        // Decrementing i keeps the loop on the element that moved into the removed
                        // slot. For example, with [A(0,not updated), B(2)], A is removed at i=0, i
                        // becomes -1, and the loop then processes B at index 0.
                        if (pRules[i].Updated == false)///rule is deleted and not uploaded, therefore not needed to change anything on the site
                        {
                            pRules.Remove(pRules[i]);
                            i--;
                        }
                    }
                }
                // Confirmation is asked only when there are both rules to delete and copies to
                // upload. Answering No stops before anything is sent.
                if (!SdlCache.ListIsNullOrEmpty(lNewRules) && !SdlCache.ListIsNullOrEmpty(pRules))
                {
                    if (MessageBox.Show("This will create new rate rule(s) that will upload to selected channel in order to remove existing rules.\n\nContinue?",
                        "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }
            }

            byte[] rulesData = null;
            // If every rule was dropped above, rulesData stays null.
            if (!SdlCache.ListIsNullOrEmpty(pRules))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(ms, pRules);
                    ms.Close();
                    rulesData = ms.ToArray();
                }
            }
            SdlDB.WriteLog("deleteRateRules 1", SdlDB.LogType.BCS_HTTP_REQUEST_PARSE);
            // An empty pRules skips the service delete but still uploads any copies and reloads. A
            // false result from DeleteRateRules skips the upload and leaves the cache and list as
            // they were.
            if (SdlCache.ListIsNullOrEmpty(pRules) || SdlDB.PMS2WEB.DeleteRateRules(rulesData, mIsOwnWebsite))
            {
                SdlDB.WriteLog("deleteRateRules 2", SdlDB.LogType.BCS_HTTP_REQUEST_PARSE);
                // The zero-valued copies are serialized as a separate list and uploaded.
                if (!SdlCache.ListIsNullOrEmpty(lNewRules))///upload rules to inverse
                {
                    rulesData = null;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(ms, lNewRules);
                        rulesData = ms.ToArray();
                    }
                    SdlDB.WriteLog("deleteRateRules 3", SdlDB.LogType.BCS_HTTP_REQUEST_PARSE);
                    SdlDB.PMS2WEB.UploadRateRules(rulesData);
                }
                SdlDB.WriteLog("deleteRateRules 4", SdlDB.LogType.BCS_HTTP_REQUEST_PARSE);
                // Clearing the cache forces a fresh fetch. The reload shows active rules, which is
                // the view deletes are allowed from.
                mRateRules = null;
                loadRateRules();
            }
        }

        /// <summary>
        /// Copies a cached rule into the upload type field by field, casting the int rule type to
        /// the enum.
        /// </summary>
        private static LANREVO.RateRule convertRule(LANREVO.RateRule.Rule pRule)
        {
            return new RateRule()
            {
                ChannelID = pRule.ChannelID,
                CompanyRateID = pRule.CompanyRateID,
                DateUpdated = pRule.DateUpdated,
                FromDate = pRule.FromDate,
                IsActive = pRule.IsActive,
                OffsetType = pRule.OffsetType,
                ProductTypeID = pRule.ProductTypeID,
                PublicRateID = pRule.PublicRateID,
                RateRuleID = pRule.RateRuleID,
                ToDate = pRule.ToDate,
                Type = (LANREVO.SdlDB.RateRuleType)pRule.RuleType,
                Updated = pRule.Updated,
                Value = pRule.RuleValue,
                VenueID = pRule.VenueID
            };
        }

        /// <summary>
        /// Reverses getRuleType for five labels; any other text gives -1.
        /// </summary>
        private int getRuleTypeInt(string pRuleText)
        {
            switch (pRuleText)
            {
                case "Closed":
                    return 0;
                case "Closed On Arrival":
                    return (int)LANREVO.SdlDB.RateRuleType.ClosedOnArrival;
                case "Closed On Departure":
                    return (int)LANREVO.SdlDB.RateRuleType.ClosedOnDeparture;
                case "Max LOS":
                    return (int)LANREVO.SdlDB.RateRuleType.MaximumStay;
                case "Min LOS":
                    return (int)LANREVO.SdlDB.RateRuleType.MinimumStay;
                default:
                    return -1;
            }
        }

        private void buttonDeleteAll_Click(object sender, EventArgs e)
        {
            // Uses the same guard as single removal.
            if (ViewDeletedCheckBox.Checked || mRateRules == null || mRateRules.Length == 0)
            {
                buttonDeleteAll.Enabled = false;
                return;
            }
            if (rateRuleListView.Items != null && rateRuleListView.Items.Count > 0)
            {
                List<RateRule.Rule> lRule = new List<RateRule.Rule>();
                // Only rows currently shown are collected, that is, the selected room type's
                // active rules. Each row is resolved like a single removal.
                foreach (ListViewItem item in rateRuleListView.Items)
                {
                    //Get from known rules.
                    List<RateRule.Rule> lstKnownRule = mRateRules.Where(R => R.RateRuleID == (int)item.Tag).ToList();
                    if (!SdlCache.ListIsNullOrEmpty(lstKnownRule))
                    {
                        lRule.Add(lstKnownRule[0]);
                    }
                    else///This ensure that even non-downloaded rules can be deleted from sever
                    {
                        RateRule.Rule _rule = new RateRule.Rule();
                        _rule.ChannelID = mChannelID;
                        _rule.VenueID = mVenueID;
                        _rule.ProductTypeID = ProductTypeMap[cmbRoomTypes.Text];
                        _rule.FromDate = DateTime.Parse(item.SubItems[2].Text);
                        _rule.ToDate = DateTime.Parse(item.SubItems[3].Text);
                        _rule.RuleType = getRuleTypeInt(item.SubItems[0].Text);
                        _rule.PublicRateID = Convert.ToInt32(item.SubItems[5].Text);
                        _rule.CompanyRateID = Convert.ToInt32(item.SubItems[6].Text);
                        // Rows whose label maps to -1 are skipped.
                        if (_rule.RuleType >= 0)
                        {
                            string ruleValue = item.SubItems[1].Text;
                            if (_rule.RuleType == 0 || _rule.RuleType == (int)LANREVO.SdlDB.RateRuleType.ClosedOnArrival || _rule.RuleType == (int)LANREVO.SdlDB.RateRuleType.ClosedOnDeparture)
                            {
                                _rule.RuleValue = ruleValue == "Yes" ? 1 : 0;
                            }
                            else
                            {
                                _rule.RuleValue = Convert.ToInt32(ruleValue);
                            }
                            lRule.Add(_rule);
                        }
                    }
                }
                if (!SdlCache.ListIsNullOrEmpty(lRule))
                {
                    deleteRateRules(lRule);
                }
            }
        }

        private void rateRuleListView_Click(object sender, EventArgs e)
        {
            doButtonEnabled();
        }

        private void ViewDeletedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            loadRateRules(!ViewDeletedCheckBox.Checked);
        }

        /// <summary>
        /// The deleted view disables both buttons. Otherwise Remove selected needs exactly one
        /// selected row and Remove all needs at least one row.
        /// </summary>
        private void doButtonEnabled()
        {
            if (ViewDeletedCheckBox.Checked)
            {
                buttonDelete.Enabled = buttonDeleteAll.Enabled = false;
                return;
            }
            // MultiSelect is off, so the selected count is only ever 0 or 1.
            buttonDelete.Enabled = rateRuleListView.SelectedItems.Count == 1 ? true : false;
            buttonDeleteAll.Enabled = rateRuleListView.Items.Count > 0 ? true : false;
        }

        #region Designer

        /// <summary>
        /// Container for designer components, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ComboBox cmbRoomTypes;
        private Button btnClose;
        private Label lblRoomTypes;
        private Panel pnlModifier;
        private ListView rateRuleListView;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        /// <summary>
        /// Columns 6 and 7 have width 0, so they are hidden while still holding the rate IDs that
        /// the delete handlers read back.
        /// </summary>
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private Button buttonDeleteAll;
        private Button buttonDelete;
        private CheckBox ViewDeletedCheckBox;

        /// <summary>
        /// Releases the designer container when disposing, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size layout and wires the event handlers. The constructor runs this
        /// before LoadRoomTypes, so the first selection already raises SelectedIndexChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbRoomTypes = new ComboBox();
            this.lblRoomTypes = new Label();
            this.pnlModifier = new Panel();
            this.ViewDeletedCheckBox = new CheckBox();
            this.buttonDeleteAll = new Button();
            this.buttonDelete = new Button();
            this.rateRuleListView = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.btnClose = new Button();
            this.pnlModifier.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbRoomTypes
            // 
            this.cmbRoomTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbRoomTypes.FormattingEnabled = true;
            this.cmbRoomTypes.Location = new Point(12, 26);
            this.cmbRoomTypes.Name = "cmbRoomTypes";
            this.cmbRoomTypes.Size = new Size(155, 21);
            this.cmbRoomTypes.TabIndex = 1;
            this.cmbRoomTypes.SelectedIndexChanged += new EventHandler(this.cmbRoomTypes_SelectedIndexChanged);
            this.cmbRoomTypes.Click += new EventHandler(this.cmbRoomTypes_Click);
            // 
            // lblRoomTypes
            // 
            this.lblRoomTypes.AutoSize = true;
            this.lblRoomTypes.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblRoomTypes.Location = new Point(9, 7);
            this.lblRoomTypes.Name = "lblRoomTypes";
            this.lblRoomTypes.Size = new Size(127, 15);
            this.lblRoomTypes.TabIndex = 0;
            this.lblRoomTypes.Text = "Select Room Type:";
            // 
            // pnlModifier
            // 
            this.pnlModifier.Controls.Add(this.ViewDeletedCheckBox);
            this.pnlModifier.Controls.Add(this.buttonDeleteAll);
            this.pnlModifier.Controls.Add(this.buttonDelete);
            this.pnlModifier.Controls.Add(this.rateRuleListView);
            this.pnlModifier.Controls.Add(this.btnClose);
            this.pnlModifier.Controls.Add(this.cmbRoomTypes);
            this.pnlModifier.Controls.Add(this.lblRoomTypes);
            this.pnlModifier.Dock = DockStyle.Fill;
            this.pnlModifier.Location = new Point(0, 0);
            this.pnlModifier.MaximumSize = new Size(592, 471);
            this.pnlModifier.MinimumSize = new Size(592, 471);
            this.pnlModifier.Name = "pnlModifier";
            this.pnlModifier.Size = new Size(592, 471);
            this.pnlModifier.TabIndex = 6;
            // 
            // ViewDeletedCheckBox
            // 
            this.ViewDeletedCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.ViewDeletedCheckBox.AutoSize = true;
            this.ViewDeletedCheckBox.ForeColor = Color.Red;
            this.ViewDeletedCheckBox.ImeMode = ImeMode.NoControl;
            this.ViewDeletedCheckBox.Location = new Point(272, 440);
            this.ViewDeletedCheckBox.Name = "ViewDeletedCheckBox";
            this.ViewDeletedCheckBox.Size = new Size(89, 17);
            this.ViewDeletedCheckBox.TabIndex = 7;
            this.ViewDeletedCheckBox.Text = "View Deleted";
            this.ViewDeletedCheckBox.UseVisualStyleBackColor = true;
            this.ViewDeletedCheckBox.CheckedChanged += new EventHandler(this.ViewDeletedCheckBox_CheckedChanged);
            // 
            // buttonDeleteAll
            // 
            this.buttonDeleteAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonDeleteAll.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonDeleteAll.Location = new Point(142, 436);
            this.buttonDeleteAll.Name = "buttonDeleteAll";
            this.buttonDeleteAll.Size = new Size(124, 23);
            this.buttonDeleteAll.TabIndex = 6;
            this.buttonDeleteAll.Text = "Remove all";
            this.buttonDeleteAll.UseVisualStyleBackColor = true;
            this.buttonDeleteAll.Click += new EventHandler(this.buttonDeleteAll_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonDelete.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonDelete.Location = new Point(12, 436);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(124, 23);
            this.buttonDelete.TabIndex = 5;
            this.buttonDelete.Text = "Remove selected";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            // 
            // rateRuleListView
            // 
            this.rateRuleListView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7});
            this.rateRuleListView.FullRowSelect = true;
            this.rateRuleListView.GridLines = true;
            this.rateRuleListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.rateRuleListView.HideSelection = false;
            this.rateRuleListView.Location = new Point(12, 57);
            this.rateRuleListView.MultiSelect = false;
            this.rateRuleListView.Name = "rateRuleListView";
            this.rateRuleListView.Size = new Size(568, 373);
            this.rateRuleListView.TabIndex = 2;
            this.rateRuleListView.UseCompatibleStateImageBehavior = false;
            this.rateRuleListView.View = View.Details;
            this.rateRuleListView.Click += new EventHandler(this.rateRuleListView_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Rule";
            this.columnHeader1.Width = 80;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 70;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "From Date";
            this.columnHeader3.Width = 100;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "To Date";
            this.columnHeader4.Width = 100;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Date Created";
            this.columnHeader5.Width = 100;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Public Rate ID";
            this.columnHeader6.Width = 0;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "CompanyRateID";
            this.columnHeader7.Width = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnClose.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new Point(505, 436);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // SuhUploadedRules
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(592, 470);
            this.Controls.Add(this.pnlModifier);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(600, 501);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(600, 501);
            this.Name = "SuhUploadedRules";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Uploaded Rules";
            this.pnlModifier.ResumeLayout(false);
            this.pnlModifier.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
