/*
 * Lets the user pick a rule template from the upper list, fill in the values its placeholder
 * tokens ask for, and save the result as an active rule shown in the lower list, which can also
 * show deleted rules and switch rules between active and deleted. The constructor loads cached
 * product data, fills the combo boxes and both lists, then calls doButtonsEnable. Each template
 * selection calls doButtonsEnable, which clears every input and enables only the controls whose
 * token, such as "(Rate)" or "(From)", appears in the template text. AddRuleButton_Click validates
 * those inputs, builds a rule, formats its text with setDescription, rejects conflicts through
 * checkRuleExist, saves it and refreshes the lower list. The rate, product, category and terminal
 * choices are held in the m-prefixed fields between events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using System.Drawing;
using System.Text;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioPosRateRules : FormTemplate
    {
        /// <summary>
        /// Rate, product and category IDs start at -1 for nothing chosen; AddRuleButton_Click
        /// treats any value &lt;= 0 as missing when the template needs that token.
        /// </summary>
        private int mRateNameID = -1;
        private int mProductID = -1;
        private int mProductTypeID = -1;
        /// <summary>
        /// Empty means no specific terminal, which AddRuleButton_Click stores as a null TerminalNo,
        /// meaning the rule applies to all terminals.
        /// </summary>
        private string mTerminalNo = "";

        /// <summary>
        /// Only ticket-type product types; loadCatogaryComboBox later replaces this list with a
        /// copy sorted by name.
        /// </summary>
        List<SdhProductType> mProductTypes;
        /// <summary>
        /// Products whose type is in mProductTypes, filtered once in the constructor.
        /// </summary>
        List<SdhProduct> mProducts;
        public FennolioPosRateRules()
        {
            InitializeComponent();

            PosRateRules.Width = PosRateRulesListView.Width;
            // The Active Rules column takes the list width minus the Terminal column, so the two
            // columns fill the row together.
            ActiveRules.Width = ActiveRulesListView.Width - Terminal.Width;

            Size = MinimumSize;

            // Set current dates and times
            FromDateTimePicker.Value = ToDateTimePicker.Value = DateTime.Now;

            //Set text validation on the replacement value fields
            FennolioValidateText.initialise(ReplaceValue1TextBox, 10, "0-9", true);
            // ReplaceValue1 and 2 get the character set "0-9", while 3 and 4 also allow comma and
            // period; this matches AddRuleButton_Click parsing the first two as int and the last
            // two as decimal.
            FennolioValidateText.initialise(ReplaceValue2TextBox, 10, "0-9", true);
            FennolioValidateText.initialise(ReplaceValue3TextBox, 10, "0-9,.", true);
            FennolioValidateText.initialise(ReplaceValue4TextBox, 10, "0-9,.", true);
            
            //get NON accomadation product types only.
            mProductTypes = SdlCache.ProductTypes.Where(P => P.ProductTypeType == ProductTypeTypes.TicketType).ToList();
            // Must run after mProductTypes is set, because isNonAccomadation reads that list for
            // each product.
            mProducts = SdlCache.Products.Where(P => isNonAccomadation(P.ProductTypeID)).ToList(); //only non accomadation products

            // Combo boxes are filled before doButtonsEnable, which sets SelectedIndex to 0 on each
            // of them and so needs the "< ALL >" entry each loader puts at index 0.
            loadComboBoxes();

            // The first load fills both the template list and the active-rule list.
            populateListView(true, true);
            doButtonsEnable();
        }

        /// <summary>
        /// Returns true when at least one ticket-type product type in mProductTypes has this ID.
        /// </summary>
        private bool isNonAccomadation(int pProductTypeID)
        {
            List<SdhProductType> tProductTypes = mProductTypes.Where(P => P.ProductTypeID == pProductTypeID).ToList();

            return tProductTypes != null && tProductTypes.Count > 0;
        }

        /// <summary>
        /// pActive picks active (true) or deleted (false) rules for the lower list;
        /// pPosRateRuleList also reloads the template list. Each list loads in its own try block,
        /// so a failure on the templates still lets the lower list load.
        /// </summary>
        private void populateListView(bool pActive, bool pPosRateRuleList = false)
        {
            List<ListViewItem> tRules = new List<ListViewItem>();

            if (pPosRateRuleList)
            {
                try
                {
                    List<SdlPOSRateRules> rules = SdlDB.DBServer.LoadPOSRateRules();

                    if (rules != null && rules.Count > 0)
                    {
                        for (int i = 0; i < rules.Count; i++)
                        {
                            // The tag text is stripped from the shown description; this matters
                            // because the rest of the form reads the template's behaviour from
                            // this visible text. The Tag keeps POSRateRuleID, which
                            // AddRuleButton_Click copies into new rules.
                            if (rules[i].Description.Contains("(SubCategory)"))
                                rules[i].Description = rules[i].Description.Replace(" (SubCategory)", "");
                            tRules.Add(new ListViewItem(rules[i].Description) { Tag = rules[i].POSRateRuleID});
                        }
                    }

                    PosRateRulesListView.BeginUpdate();
                    PosRateRulesListView.Items.Clear();
                    PosRateRulesListView.Items.AddRange(tRules.ToArray());
                    PosRateRulesListView.EndUpdate();
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
                }
            }

            try
            {
                // The loop below also keeps only rows whose IsActive equals pActive, so the shown
                // list holds only one state whatever the load call returns.
                List<SdlPOSRateRules> activeRules = SdlDB.DBServer.LoadAllPOSRateRules(!pActive, string.Empty);
                tRules = new List<ListViewItem>();

                if (activeRules != null && activeRules.Count > 0)
                {
                    for (int i = 0; i < activeRules.Count; i++)
                    {
                        if (activeRules[i].IsActive != pActive)
                            continue;
                        // Deleted rules are drawn in red. The Tag holds ActiveRuleID, which
                        // removeAllActiveRules passes to LoadPOSRateRule.
                        tRules.Add(new ListViewItem(setDescription(activeRules[i])) { Tag = activeRules[i].ActiveRuleID, ForeColor = pActive ? Color.Black : Color.Red });

                        // Shows "All" when the rule has no TerminalNo or when no named cached
                        // terminal has a trimmed TermNo equal to it.
                        string terminal = "All";

                        if (!string.IsNullOrEmpty(activeRules[i].TerminalNo))
                        {
                            List<SdhTerminal> t = SdlCache.Terminals.Where(R => !string.IsNullOrEmpty(R.TermName) && R.TermNo.Trim() == activeRules[i].TerminalNo).ToList();
                            if (t != null && t.Count > 0)
                                terminal = t[0].TermName;
                        }

                        // Adds the Terminal column text to the item appended just above.
                        tRules[tRules.Count - 1].SubItems.Add(terminal);
                    }
                }

                ActiveRulesListView.BeginUpdate();
                ActiveRulesListView.Items.Clear();
                ActiveRulesListView.Items.AddRange(tRules.ToArray());
                ActiveRulesListView.EndUpdate();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        /// <summary>
        /// Fills each token in the rule's description with the rule's values. With no stored
        /// description, it falls back to the selected template text. Example: template "Charge
        /// (ReplaceValue3)% between (From) and (To)", ReplaceValue3 12.5, ValueFrom "09:00",
        /// ValueTo "17:00" and WeekDays "0,1,1,0,0,0,0" give "Charge 12.50% between 09:00 and 17:00
        /// applied to Mon,Tue".
        /// </summary>
        private string setDescription(SdlPOSRateRules pActiveRule)
        {
            string description = pActiveRule.Description;

            if (string.IsNullOrEmpty(description) && PosRateRulesListView.SelectedItems.Count == 1)
                description = PosRateRulesListView.SelectedItems[0].SubItems[0].Text;

            description = description.Replace("(Rate)", pActiveRule.RateID.ToString());
            description = description.Replace("(Product)", pActiveRule.ProductName);
            description = description.Replace("(Category)", pActiveRule.CategoryName);
            description = description.Replace("(ReplaceValue1)", pActiveRule.ReplaceValue1);
            description = description.Replace("(ReplaceValue2)", pActiveRule.ReplaceValue2);

            string currencySymbol = !string.IsNullOrEmpty(SdlCache.ActiveVenueCurrencySymbol) ? SdlCache.ActiveVenueCurrencySymbol.Trim() : string.Empty;

            // A token followed by "%" is read as a percentage: two decimals and no currency
            // symbol. Otherwise the venue currency symbol is put in front of the default
            // formatting. ReplaceValue4 always gets the symbol and two decimals.
            if (description.Contains("(ReplaceValue3)%"))
                description = description.Replace("(ReplaceValue3)", pActiveRule.ReplaceValue3.ToString("0.00"));
            else if (description.Contains("(ReplaceValue3)"))
                description = description.Replace("(ReplaceValue3)", currencySymbol + pActiveRule.ReplaceValue3.ToString());
            description = description.Replace("(ReplaceValue4)", currencySymbol + pActiveRule.ReplaceValue4.ToString("0.00"));

            // When ValueFrom has text, the (From) and (To) tokens are filled. Otherwise the exact
            // phrase "between (From) and (To)" becomes "entire day"; any other wording of the
            // template keeps its tokens.
            if (!string.IsNullOrEmpty(pActiveRule.ValueFrom) && !string.IsNullOrEmpty(pActiveRule.ValueFrom))
            {
                description = description.Replace("(From)", pActiveRule.ValueFrom);
                description = description.Replace("(To)", pActiveRule.ValueTo);
            }
            else
                description = description.Replace("between (From) and (To)", "entire day");

            // WeekDays holds seven comma-separated flags starting with Sunday, as built in
            // AddRuleButton_Click. Index i is cast to DayOfWeek, where 0 is Sunday, and cut to
            // three letters, such as "Mon".
            if (!string.IsNullOrEmpty(pActiveRule.WeekDays) && pActiveRule.WeekDays.Length > 0)
            {
                string[] tDays = pActiveRule.WeekDays.Split(',');

                for (int i = 0; i < tDays.Length; i++)
                    if (tDays[i] == "1")
                        tDays[i] = ((DayOfWeek)i).ToString().Substring(0, 3);
                    else
                        tDays[i] = string.Empty;

                // Flags other than "1" were blanked above and are dropped here, so only the chosen
                // days are joined.
                description = description + " applied to " + string.Join(",", tDays.Where(W => !string.IsNullOrEmpty(W)).ToArray());
            }

            return description;
        }

        /// <summary>
        /// Called at startup and on every template selection. It first clears all inputs, so
        /// changing the template discards anything already entered. It then enables each control
        /// only if its token appears in the selected template text. With no single selection, every
        /// input is disabled.
        /// </summary>
        private void doButtonsEnable()
        {
            ReplaceValue1TextBox.Text = string.Empty;
            ReplaceValue2TextBox.Text = string.Empty;
            ReplaceValue3TextBox.Text = string.Empty;
            ReplaceValue4TextBox.Text = string.Empty;
            FromDateTimePicker.Value =  ToDateTimePicker.Value = DateTime.Now;
            EntireDayCheckBox.Checked = false;
            RateComboBox.SelectedIndex = 0;
            CategoryComboBox.SelectedIndex = 0;
            ProductComboBox.SelectedIndex = 0;
            TerminalComboBox.SelectedIndex = 0;
            // Unticks all seven weekday boxes, so days must be chosen again after each template
            // change.
            doCheckBoxSelect(false);

            if (PosRateRulesListView.SelectedItems.Count == 1)
            {
                AddRuleButton.Enabled = true;

                //only enable replacement values to be entered if contaim in selected box description
                ReplaceValue1TextBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue1)");
                ReplaceValue2TextBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue2)");
                ReplaceValue3TextBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue3)");
                ReplaceValue4TextBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue4)");

                FromDateTimePicker.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(From)");
                ToDateTimePicker.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(To)");
                // The Full day box is usable only when at least one time picker is.
                EntireDayCheckBox.Enabled = FromDateTimePicker.Enabled || ToDateTimePicker.Enabled;

                MonCheckBox.Enabled = TueCheckBox.Enabled = WedCheckBox.Enabled = ThurCheckBox.Enabled = FriCheckBox.Enabled = SatCheckBox.Enabled = SunCheckBox.Enabled = true;

                RateComboBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Rate)");
                // Category and product boxes stay disabled while a positive mProductTypeID or
                // mProductID is already held, even when the template has the token.
                CategoryComboBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Category)") && !(mProductTypeID > 0);
                ProductComboBox.Enabled = PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Product)") && !(mProductID > 0);
                TerminalComboBox.Enabled = true;

                SelectAllButton.Enabled = DeSelectAllButton.Enabled = true;
            }
            else
            {
                AddRuleButton.Enabled = false;
                ReplaceValue1TextBox.Enabled = false;
                ReplaceValue2TextBox.Enabled = false;
                ReplaceValue3TextBox.Enabled = false;
                ReplaceValue4TextBox.Enabled = false;
                FromDateTimePicker.Enabled = false;
                ToDateTimePicker.Enabled = false;
                EntireDayCheckBox.Enabled = false;
                MonCheckBox.Enabled = TueCheckBox.Enabled = WedCheckBox.Enabled = ThurCheckBox.Enabled = FriCheckBox.Enabled = SatCheckBox.Enabled = SunCheckBox.Enabled = false;
                RateComboBox.Enabled = false;
                CategoryComboBox.Enabled = false;
                ProductComboBox.Enabled = false;
                TerminalComboBox.Enabled = false;
                SelectAllButton.Enabled = DeSelectAllButton.Enabled = false;
            }
         
            // The grey background follows the Enabled state set above, so disabled replacement
            // boxes look inactive.
            ReplaceValue1TextBox.BackColor = ReplaceValue1TextBox.Enabled ? Color.White : Color.LightGray;
            ReplaceValue2TextBox.BackColor = ReplaceValue2TextBox.Enabled ? Color.White : Color.LightGray;
            ReplaceValue3TextBox.BackColor = ReplaceValue3TextBox.Enabled ? Color.White : Color.LightGray;
            ReplaceValue4TextBox.BackColor = ReplaceValue4TextBox.Enabled ? Color.White : Color.LightGray;
        }

        private void PosRateRulesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            doButtonsEnable();
        }

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            doCheckBoxSelect(true);
        }

        private void DeSelectAllButton_Click(object sender, EventArgs e)
        {
            doCheckBoxSelect(false);
        }

        private void doCheckBoxSelect(bool pChecked)
        {
            // One assignment sets all seven weekday boxes to the same state.
            SunCheckBox.Checked = SatCheckBox.Checked = FriCheckBox.Checked = ThurCheckBox.Checked = WedCheckBox.Checked = TueCheckBox.Checked = MonCheckBox.Checked = pChecked;
        }

        #region ComboBox Loading

        //load all the available ticket types, products, rates, terminals from here
        private void loadComboBoxes()
        {
            loadRateComboBox();
            loadProductComboBox();
            loadCatogaryComboBox();
            loadTerminalComboBox();
        }

        /// <summary>
        /// Lists active terminals sorted by name. It leaves out those with a null TermNo or a
        /// trimmed TermNo of "POSAdmin", "Conf" or "Acc". The chosen entry is later matched by its
        /// text in TerminalComboBox_SelectedIndexChanged, not by mID.
        /// </summary>
        private void loadTerminalComboBox()
        {
            try
            {
                SdlCache.ComboStruct tCB = new SdlCache.ComboStruct();
                List<object> tComboBox = new List<object>();

                tCB.mID = -1;
                tCB.mDesc = "< ALL >";
                tComboBox.Insert(0, tCB);

                int count = 1;
                foreach (var item in SdlCache.Terminals.OrderBy(R => R.TermName).ToList())
                    if (item.IsActive && item.TermNo != null && item.TermNo.Trim() != "POSAdmin" && item.TermNo.Trim() != "Conf" && item.TermNo.Trim() != "Acc")
                    {
                        tCB.mID = count;
                        tCB.mDesc = item.TermName.Trim();

                        tComboBox.Add(tCB);
                    }

                TerminalComboBox.BeginUpdate();
                TerminalComboBox.Items.Clear();
                TerminalComboBox.Items.AddRange(tComboBox.ToArray());
                TerminalComboBox.EndUpdate();

                // After Items.Clear the index is -1, so setting it to 0 raises
                // SelectedIndexChanged. Here "< ALL >" matches no terminal name, which leaves
                // mTerminalNo empty.
                TerminalComboBox.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        /// <summary>
        /// Lists active, non-package rates sorted by name, with mID set to RateNameID. It skips IDs
        /// &lt;= 0 and ID 1, the rate the inline comment calls complimentary.
        /// </summary>
        private void loadRateComboBox()
        {
            try
            {
                SdlCache.ComboStruct tCB = new SdlCache.ComboStruct();

                RateComboBox.BeginUpdate();
                RateComboBox.Items.Clear();

                tCB.mID = -1;
                tCB.mDesc = "< ALL >";
                RateComboBox.Items.Insert(0, tCB);

                int count = 1;

                foreach (var item in SdlCache.RateNames.OrderBy(R => R.Name).ToList())
                    if (item.IsActive && !item.IsPackage && item.RateNameID > 0 && item.RateNameID != 1) //exclude complimentary rate
                    {
                        tCB.mID = item.RateNameID;
                        tCB.mDesc = item.Name;

                        RateComboBox.Items.Insert(count++, tCB);
                    }

                RateComboBox.EndUpdate();

                RateComboBox.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        /// <summary>
        /// Lists active products from mProducts that are not marked NeverSold, sorted by name. When
        /// mProductTypeID is positive, only products of that type are kept; during construction it
        /// is -1, so every qualifying product is listed.
        /// </summary>
        private void loadProductComboBox()
        {
            try
            {
                SdlCache.ComboStruct tCB = new SdlCache.ComboStruct();

                ProductComboBox.BeginUpdate();
                ProductComboBox.Items.Clear();

                tCB.mID = -1;
                tCB.mDesc = "< ALL >";
                ProductComboBox.Items.Insert(0, tCB);

                int count = 1;
                foreach (var item in mProducts.OrderBy(P => P.Name).ToList())
                    if (item.IsActive && (mProductTypeID <= 0 || item.ProductTypeID == mProductTypeID)) 
                    {
                        if (!item.NeverSold)
                        {
                            tCB.mID = item.ProductID;
                            tCB.mDesc = item.Name;

                            ProductComboBox.Items.Insert(count++, tCB);
                        }
                    }

                ProductComboBox.EndUpdate();

                ProductComboBox.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        private void loadCatogaryComboBox()
        {
            try
            {
                SdlCache.ComboStruct tCB = new SdlCache.ComboStruct();

                CategoryComboBox.BeginUpdate();
                CategoryComboBox.Items.Clear();

                tCB.mID = -1;
                tCB.mDesc = "< ALL >";
                CategoryComboBox.Items.Insert(0, tCB);

                int count = 1;

                // Sorting is stored back into mProductTypes, so later readers also see name order.
                mProductTypes = mProductTypes.OrderBy(P => P.Name).ToList();

                foreach (var item in mProductTypes)
                    if (item.IsActive)
                    {
                        tCB.mID = item.ProductTypeID;
                        tCB.mDesc = item.Name;

                        CategoryComboBox.Items.Insert(count++, tCB);
                    }
                 
                CategoryComboBox.EndUpdate();

                CategoryComboBox.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        #endregion

        /// <summary>
        /// In the deleted view, the Remove button re-activates rules, as removeAllActiveRules saves
        /// IsActive equal to this box, and Remove All is disabled. The lower list is reloaded in
        /// the matching state, while the template list is left as it is.
        /// </summary>
        private void ViewDeletedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (ViewDeletedCheckBox.Checked)
            {
                RemoveAllButton.Enabled = false;
                RemoveButton.Text = "Re-Instate";
            }
            else
            {
                RemoveAllButton.Enabled = true;
                RemoveButton.Text = "Remove";
            }

            populateListView(!ViewDeletedCheckBox.Checked);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: replacement values, time
        /// span, weekdays, rate, category, product. Only then is the rule built, its description
        /// formatted and its conflicts checked before saving.
        /// </summary>
        private void AddRuleButton_Click(object sender, EventArgs e)
        {
            if (PosRateRulesListView.SelectedItems.Count != 1) //return if no rule selected.
                return;
            
            #region check replacement values are correct - ReplacementValue1, ReplacementValue2, ReplacementValue3

            // Each replacement value is checked only when the template has its token. Empty text,
            // unparsable text or zero is rejected, and the box is cleared and focused.
            int tReplacementValue = 0;
            decimal tReplacementValueD = 0;

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue1)"))
                if (string.IsNullOrEmpty(ReplaceValue1TextBox.Text) || !int.TryParse(ReplaceValue1TextBox.Text, out tReplacementValue) || tReplacementValue == 0)
                {
                    MessageBox.Show("Please enter a valid replacement value", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReplaceValue1TextBox.Text = string.Empty; ReplaceValue1TextBox.Focus();
                    return;
                }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue2)"))
                if (string.IsNullOrEmpty(ReplaceValue2TextBox.Text) || !int.TryParse(ReplaceValue2TextBox.Text, out tReplacementValue) || tReplacementValue == 0)
                {
                    MessageBox.Show("Please enter a valid replacement value", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReplaceValue2TextBox.Text = string.Empty; ReplaceValue2TextBox.Focus();
                    return;
                }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue3)"))
                if (string.IsNullOrEmpty(ReplaceValue3TextBox.Text) || !decimal.TryParse(ReplaceValue3TextBox.Text, out tReplacementValueD) || tReplacementValueD == 0)
                {
                    MessageBox.Show("Please enter a valid replacement value", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReplaceValue3TextBox.Text = string.Empty; ReplaceValue3TextBox.Focus();
                    return;
                }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(ReplaceValue4)"))
                if (string.IsNullOrEmpty(ReplaceValue4TextBox.Text) || !decimal.TryParse(ReplaceValue4TextBox.Text, out tReplacementValueD) || tReplacementValueD == 0)
                {
                    MessageBox.Show("Please enter a valid replacement value", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReplaceValue4TextBox.Text = string.Empty; ReplaceValue4TextBox.Focus();
                    return;
                }
            #endregion

            // Only checked when the template has both time tokens and Full day is unticked. Both
            // pickers come from the same DateTime.Now, so only the chosen times differ. Equal
            // times such as 09:00 to 09:00 are rejected, and so is a span past midnight such as
            // 22:00 to 02:00.
            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(From)") && PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(To)") && !EntireDayCheckBox.Checked)
                if (FromDateTimePicker.Value >= ToDateTimePicker.Value)
                {
                    MessageBox.Show("Please select valid time values", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
          
            // At least one weekday is required; checkRuleExist builds its day clause from the
            // ticked days.
            if (!MonCheckBox.Checked && !TueCheckBox.Checked && !WedCheckBox.Checked && !ThurCheckBox.Checked && !FriCheckBox.Checked && !SatCheckBox.Checked && !SunCheckBox.Checked)
            {
                MessageBox.Show("Please select weekdays rule should apply", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Rate)") && mRateNameID <= 0)
            {
                MessageBox.Show("Please select a Rate", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                RateComboBox.Focus();
                return;
            }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Category)") && mProductTypeID <= 0)
            {
                MessageBox.Show("Please select a Category", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CategoryComboBox.Focus();
                return;
            }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Product)") && mProductID <= 0)
            {
                MessageBox.Show("Please select a Product", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProductComboBox.Focus();
                return;
            }

            // The rule object is loaded with ID -1 and then filled here; POSRateRuleID links it to
            // the selected template through the Tag set in populateListView.
            SdlPOSRateRules tRule = SdlDB.DBServer.LoadPOSRateRule(-1);
            tRule.POSRateRuleID = (int)PosRateRulesListView.SelectedItems[0].Tag;

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Product)"))
            {
                tRule.ProductID = mProductID;
                tRule.ProductName = SdlCache.GetProductName(tRule.ProductID);
            }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Category)"))
            {
                tRule.ProductTypeID = mProductTypeID;
                tRule.CategoryName = SdlCache.GetProductTypesName(tRule.ProductTypeID);
            }

            if (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(Rate)"))
                tRule.RateID = mRateNameID;

            // Times are stored as "HH:mm" only for a timed rule. On a Full day rule they are left
            // as loaded, and when empty setDescription treats the rule as covering the entire day.
            if (!EntireDayCheckBox.Checked && (PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(From)") || PosRateRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(To)")))
            {
                tRule.ValueFrom = FromDateTimePicker.Value.ToString("HH:mm");
                tRule.ValueTo = ToDateTimePicker.Value.ToString("HH:mm");
            }

            // Boxes for tokens the template lacks are cleared and disabled by doButtonsEnable, so
            // only the template's values normally reach the rule. ReplaceValue3 and 4 were already
            // parsed as decimals above whenever their token is present.
            if (!string.IsNullOrEmpty(ReplaceValue1TextBox.Text)) 
                tRule.ReplaceValue1 = ReplaceValue1TextBox.Text;

            if (!string.IsNullOrEmpty(ReplaceValue2TextBox.Text)) 
                tRule.ReplaceValue2 = ReplaceValue2TextBox.Text;

            if (!string.IsNullOrEmpty(ReplaceValue3TextBox.Text)) 
                tRule.ReplaceValue3 = Convert.ToDecimal(ReplaceValue3TextBox.Text);

            if (!string.IsNullOrEmpty(ReplaceValue4TextBox.Text))
                tRule.ReplaceValue4 = Convert.ToDecimal(ReplaceValue4TextBox.Text);

            tRule.WeekDays = string.Empty;
            // Null TerminalNo marks a rule for all terminals; the "< ALL >" text is also treated
            // as no terminal.
            tRule.TerminalNo = string.IsNullOrEmpty(mTerminalNo) || mTerminalNo.Trim() == "< ALL >" ? null : mTerminalNo.Trim();

            // Flags go from Sunday to Saturday, e.g. Mon and Fri ticked give "0,1,0,0,0,1,0":
            // seven flags, six commas, with flag i at 1-based position 2i+1. This is the layout
            // that setDescription and checkRuleExist read.
            if (SunCheckBox.Checked)
                tRule.WeekDays += "1,";
            else
                tRule.WeekDays += "0,";

            if (MonCheckBox.Checked)
                tRule.WeekDays += "1,";
            else
                tRule.WeekDays += "0,";

            if (TueCheckBox.Checked)
                tRule.WeekDays += "1,";
            else
                tRule.WeekDays += "0,";

            if (WedCheckBox.Checked)
                tRule.WeekDays += "1,";
            else
                tRule.WeekDays += "0,";

            if (ThurCheckBox.Checked)
                tRule.WeekDays += "1,";
            else
                tRule.WeekDays += "0,";

            if (FriCheckBox.Checked)
                tRule.WeekDays += "1,";
            else
                tRule.WeekDays += "0,";

            if (SatCheckBox.Checked)
                tRule.WeekDays += "1";
            else
                tRule.WeekDays += "0";

            // The description is formatted before the conflict check so that the saved rule
            // carries its final text.
            tRule.Description = setDescription(tRule);

            // Because of short-circuiting, nothing is saved when a conflict is found, and the list
            // is refreshed only after a successful save.
            if (!checkRuleExist(tRule) && SdlDB.DBServer.SavePOSRateRule(ref tRule, SdlCache.ActiveUserID))
                populateListView(!ViewDeletedCheckBox.Checked);
        }

        /// <summary>
        /// check to see if a rule has already been added
        /// </summary>
        /// <param name="pRule"></param>
        /// <returns></returns>
        private bool checkRuleExist(SdlPOSRateRules pRule)
        {
            // Builds a WHERE clause for SxPOSRateRules and counts matches, giving true when an
            // active rule from the same template collides. It also gives true when an exception
            // occurs, so callers skip the save in that case too.
            try
            {
                StringBuilder sb = new StringBuilder();
                // Only active rules from the same template are compared; a rule's own row is
                // excluded by its LinkID so that re-instating it does not match itself.
                sb.Append("WHERE POSRateRuleID=" + pRule.POSRateRuleID.ToString());
                sb.Append(" AND IsActive=" + SdlDB.SQLBoolean(true));

                //not this "PosRateRuleLink.ActiveRuleID" value when trying to find out in the "PosRateRules" table for existing rules
                if (pRule.ActiveRuleID > 0)
                    sb.Append(" AND LinkID <> " + pRule.ActiveRuleID.ToString());

                // A timed rule collides with any untimed rule, and with any timed rule where
                // existingFrom < newTo and existingTo > newFrom. Both sides are prefixed with
                // today's date so the SQL compares times. Example: 09:00-12:00 and new 11:00-14:00
                // overlap, while new 12:00-14:00 does not, because 12:00 > 12:00 is false. A new
                // untimed rule adds no time clause, so any rule sharing a day collides.
                if (!string.IsNullOrEmpty(pRule.ValueFrom) && !string.IsNullOrEmpty(pRule.ValueTo))
                {
                    /*
                     *  The idea is for checking any overlaps / crashes:
                     *  Any new value (strDate1_Min, strDate1_Max) and any existing value (strDate2_Min, strDate2_Max), they will be crash only if:
                         strDate1_Min < strDate2_Max && strDate1_Max > strDate2_Min
                    */

                    //this is for entire day rule, cannot have two entire day rule for the same rate, product and argument
                    sb.Append(" AND ((ValueFrom IS NULL) OR (ValueTo IS NULL) OR");

                    //for custom times persiod rules, cannot have rule overlap.
                    sb.Append(" ((ValueFrom IS NOT NULL) AND (ValueTo IS NOT NULL)");
                    sb.Append(" AND (CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueFrom, 100) < CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + " + SdlDB.SQLString(pRule.ValueTo, true) + ", 100)");
                    sb.Append(" AND CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueTo, 100) > CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + " + SdlDB.SQLString(pRule.ValueFrom, true) + ", 100))))");
                } 

                // Each ticked day i adds a test of SQL position 2i+1 in WeekDays: Sunday is 1,
                // Monday 3 and Saturday 13. The tests are ORed, so sharing any single day counts
                // as a collision.
                string[] tDays = pRule.WeekDays.Split(',');

                sb.Append(" AND ("); 
                
                bool tOrNeeded = false;
                for (int i = 0; i < tDays.Length; i++)
                    if (tDays[i] == "1")
                    {
                        if (tOrNeeded) 
                            sb.Append(" OR ");

                        sb.Append("(SUBSTRING(WeekDays," + ((i * 2) + 1).ToString() + ",1) = '1')");
                        tOrNeeded = true;
                    }

                sb.Append(")");

                // Product and category narrow the match only when positive; otherwise rules for
                // any product or category are compared.
                if (pRule.ProductID > 0)
                    sb.Append(" AND ProductID =" + pRule.ProductID.ToString());

                if (pRule.ProductTypeID > 0) //either OR
                    sb.Append(" AND ProductTypeID =" + pRule.ProductTypeID.ToString());

                // A rule for one terminal collides with all-terminal rules, stored as null or '',
                // and with rules for the same terminal. An all-terminal rule adds no clause, so it
                // collides with rules on every terminal.
                if (!string.IsNullOrEmpty(pRule.TerminalNo))
                    sb.Append(" AND (TerminalNo IS NULL OR TerminalNo = '' OR TerminalNo = " + SdlDB.SQLString(pRule.TerminalNo.Trim(), true) + ")");

                if (SdlDB.DBServer.CountRows("SxPOSRateRules", sb.ToString()) > 0)
                {
                    string tMessage = "Rule has already been applied for period " + pRule.ValueFrom + " to " + pRule.ValueTo;
                    // The product and category are named in the warning only when both IDs are
                    // positive.
                    if (pRule.ProductID > 0 && pRule.ProductTypeID > 0)
                        tMessage += " for " + pRule.ProductName + " in " + pRule.CategoryName;

                    MessageBox.Show(tMessage + ". The same rule cannot be applied twice with the same replacement values.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
                return true;
            }
        }

        /// <summary>
        /// Finds the terminal whose TermName equals the shown text and keeps its trimmed TermNo.
        /// "&lt; ALL &gt;" or an unmatched name leaves it empty; exceptions are ignored and the
        /// previous value is kept.
        /// </summary>
        private void TerminalComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ComboBox tBox = (ComboBox)sender;

                List<SdhTerminal> id = SdlCache.Terminals.Where(T => tBox.Text == T.TermName).ToList();

                mTerminalNo = id != null && id.Count > 0 ? id[0].TermNo : string.Empty;

                if (mTerminalNo != null)
                    mTerminalNo = mTerminalNo.Trim();
            }
            catch
            { }
        }
       
        #region Remove rules

        /// <summary>
        /// Selected items are copied to an array before use, because the list is cleared and
        /// refilled once they are processed.
        /// </summary>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (ActiveRulesListView.SelectedItems.Count > 0)
                {
                    ListViewItem[] lvItem = new ListViewItem[ActiveRulesListView.SelectedItems.Count];
                    ActiveRulesListView.SelectedItems.CopyTo(lvItem, 0);

                    if (lvItem != null && lvItem.Length != 0)
                        removeAllActiveRules(lvItem);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        /// <summary>
        /// Acts on every listed item; it is disabled in the deleted view, so it only ever
        /// deactivates rules.
        /// </summary>
        private void RemoveAllButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (ActiveRulesListView.Items.Count > 0)
                {
                    ListViewItem[] lvItem = new ListViewItem[ActiveRulesListView.Items.Count];
                    ActiveRulesListView.Items.CopyTo(lvItem, 0);

                    if (lvItem != null && lvItem.Length != 0)
                        removeAllActiveRules(lvItem);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }

        /// <summary>
        /// Sets each rule's IsActive to the View Deleted state: the active view deactivates rules
        /// and the deleted view re-instates them. Re-instating first runs checkRuleExist and stops
        /// at the first conflict. A failed save also stops the loop, and rules already saved stay
        /// changed. The list is refreshed only when every item succeeds.
        /// </summary>
        private void removeAllActiveRules(ListViewItem[] pRules)
        {
            try
            {
                bool ErrorFlag = false;
                for (int i=0;i<pRules.Length;i++)
                    if (pRules[i].Tag != null)
                    {
                        SdlPOSRateRules tRule = SdlDB.DBServer.LoadPOSRateRule((int)pRules[i].Tag);
                        tRule.IsActive = ViewDeletedCheckBox.Checked;
                        // The description is regenerated from the stored rule; if it has none,
                        // setDescription uses the template selected at that moment.
                        tRule.Description = setDescription(tRule);

                        if (tRule.IsActive && checkRuleExist(tRule))
                        {
                            ErrorFlag = true;
                            break;
                        }
                        else if (!SdlDB.DBServer.SavePOSRateRule(ref tRule, SdlCache.ActiveUserID))
                        {
                            ErrorFlag = true;
                            MessageBox.Show("Error removing rule", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                    }

                if (!ErrorFlag)
                    populateListView(!ViewDeletedCheckBox.Checked);

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Exception);
            }
        }
        #endregion
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void EntireDayCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking Full day disables both time pickers. Unticking enables both, whichever time
            // tokens the template holds.
            FromDateTimePicker.Enabled = ToDateTimePicker.Enabled = !EntireDayCheckBox.Checked;
        }
    }
}
