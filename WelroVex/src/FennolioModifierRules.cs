/*
 * Lets a user attach modifier rules to a single product. The upper list holds rule templates
 * loaded from the database, and the lower list holds the product's rules, either active or
 * deactivated. Picking one template calls doButtonsEnable, which clears the inputs and enables
 * only the fields whose placeholder tokens appear in the template text. Add checks those inputs,
 * builds a new rule, expands its description with setDescription, and saves it only if
 * checkRuleExist finds no active rule that clashes. Remove and Re-Instate flip IsActive on the
 * selected saved rules and then reload the lower list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioModifierRules : FormTemplate
    {
        /// <summary>
        /// The product being edited. Its ProductID filters the lower list and is stamped onto every
        /// new rule, so it must be set before any call to populateListView.
        /// </summary>
        private SdhProduct mProduct;
        /// <summary>
        /// Created and wired in InitializeComponent like the other controls. When ticked, it
        /// disables both time pickers and stops Add from storing a time window.
        /// </summary>
        private CheckBox EntireDayCheckBox;

        /// <summary>
        /// InitializeComponent must run first because initialize reads the controls. mProduct must
        /// be assigned before initialize, which loads the product's rules.
        /// </summary>
        public FennolioModifierRules(SdhProduct pProduct)
        {
            InitializeComponent();

            mProduct = pProduct;

            initialize();
        }

        private void initialize()
        {
            // Loads the template list once and shows only active rules in the lower list. Later
            // refreshes reload just the lower list.
            populateListView(true, true);

            // Makes each list's single column span the full list width.
            ModifierRules.Width = ModifierRulesListView.Width;
            ActiveRules.Width = ActiveRulesListView.Width;

            FromDateTimePicker.Value = ToDateTimePicker.Value = DateTime.Now;

            FennolioValidateText.initialise(ReplaceValueXTextBox, 10, "0-9", true);
            FennolioValidateText.initialise(ReplaceValueYTextBox, 10, "0-9", true);

            // With no template selected yet, this leaves every input and Add disabled.
            doButtonsEnable();
        }

        /// <summary>
        /// Runs on every template selection change. It wipes whatever was typed before enabling
        /// anything, so switching templates never carries values over.
        /// </summary>
        private void doButtonsEnable()
        {
            AddRuleButton.Enabled = ModifierRulesListView.SelectedItems.Count == 1;

            ReplaceValueXTextBox.Text = string.Empty;
            ReplaceValueYTextBox.Text = string.Empty;

            FromDateTimePicker.Value = ToDateTimePicker.Value = DateTime.Now;

            doCheckBoxSelect(false);

            // Unticking Full day here fires its handler, which enables the pickers. The branch
            // below then overrides that, so the template's tokens decide the final state.
            EntireDayCheckBox.Checked = false;            

            // Example: a template text "Add (x) between (From) and (To)" enables X, both pickers
            // and Full day, but leaves Y disabled.
            if (ModifierRulesListView.SelectedItems.Count == 1)
            {
                AddRuleButton.Enabled = true;

                ReplaceValueXTextBox.Enabled = ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(x)");
                // Matching either "(y" or "y)" catches every Y token form that setDescription
                // expands, including "(y%)", "(R y)" and the currency-symbol form.
                ReplaceValueYTextBox.Enabled = ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(y") || ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("y)");

                FromDateTimePicker.Enabled = ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(From)");
                ToDateTimePicker.Enabled = ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(To)");

                // Full day is only offered when the template has a time placeholder.
                EntireDayCheckBox.Enabled = FromDateTimePicker.Enabled || ToDateTimePicker.Enabled;
                
                MonCheckBox.Enabled = TueCheckBox.Enabled = WedCheckBox.Enabled = ThurCheckBox.Enabled = FriCheckBox.Enabled = SatCheckBox.Enabled = SunCheckBox.Enabled = true;
                SelectAllButton.Enabled = DeSelectAllButton.Enabled = true;
            }
            else
            {
                AddRuleButton.Enabled = false;

                ReplaceValueXTextBox.Enabled = false;
                ReplaceValueYTextBox.Enabled = false;

                FromDateTimePicker.Enabled = false;
                ToDateTimePicker.Enabled = false;

                EntireDayCheckBox.Enabled = false;

                MonCheckBox.Enabled = TueCheckBox.Enabled = WedCheckBox.Enabled = ThurCheckBox.Enabled = FriCheckBox.Enabled = SatCheckBox.Enabled = SunCheckBox.Enabled = false;
                SelectAllButton.Enabled = DeSelectAllButton.Enabled = false;
            }

            // A grey background marks the boxes that cannot be edited.
            ReplaceValueXTextBox.BackColor = ReplaceValueXTextBox.Enabled ? Color.White : Color.LightGray;
            ReplaceValueYTextBox.BackColor = ReplaceValueYTextBox.Enabled ? Color.White : Color.LightGray;
        }

        /// <summary>
        /// pActive picks active rows or deactivated rows for the lower list. pModifierRuleList
        /// additionally reloads the template list. Each list has its own try block, so a failure
        /// loading templates still lets the product rules refresh.
        /// </summary>
        private void populateListView(Boolean pActive, Boolean pModifierRuleList = false)
        {
            if (pModifierRuleList)
            {             
                try
                {
                    ModifierRulesListView.BeginUpdate();
                    ModifierRulesListView.Items.Clear();

                    // The "as" cast gives null if the result is not a List, and the list is then
                    // left empty.
                    List<SdlModifierRules> _rules = SdlDB.DBServer.LoadModifierRules() as List<SdlModifierRules>;
                    if (_rules != null && _rules.Count > 0)
                    {
                        for (int i = 0; i < _rules.Count; i++)
                        {
                            String _desc = _rules[i].Description;
                            // Any "(R" in template text is replaced with "(" plus the trimmed
                            // venue currency symbol. For example, with symbol "$", "(R y)" becomes
                            // "($ y)".
                            if (!String.IsNullOrEmpty(SdlCache.ActiveVenueCurrencySymbol))
                                _desc = _desc.Replace("(R", "(" + SdlCache.ActiveVenueCurrencySymbol.Trim());

                            // Tag keeps the template's ModifierRuleID, which AddRuleButton_Click
                            // casts back to int.
                            ModifierRulesListView.Items.Add(new ListViewItem(_desc) { Tag = _rules[i].ModifierRuleID });
                        }
                    }

                    ModifierRulesListView.EndUpdate();
                }
                catch (Exception _ex)
                {
                    SdlDB.WriteLog(_ex, SdlDB.LogType.Error);
                }
            }
            try
            {
                ActiveRulesListView.BeginUpdate();
                ActiveRulesListView.Items.Clear();

                // Rows are filtered again by IsActive below, so only rows matching the requested
                // state are listed.
                List<SdlModifierRules> _rules = SdlDB.DBServer.LoadProductModifierRules(mProduct.ProductID, !pActive) as List<SdlModifierRules>;
                if (_rules != null && _rules.Count > 0)
                {
                    for (int i = 0; i < _rules.Count; i++)
                    {
                        String _desc = setDescription(_rules[i]);
                        if ((_rules[i].IsActive && pActive) || (!_rules[i].IsActive && !pActive))
                            ActiveRulesListView.Items.Add(new ListViewItem(_desc) { Tag = _rules[i].ActiveRuleID, ForeColor = pActive ? Color.Black : Color.Red});
                    }
                }

                ActiveRulesListView.EndUpdate();
            }
            catch (Exception _ex)
            {
                SdlDB.WriteLog(_ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Expands a rule's placeholder text into the readable form that is both displayed and
        /// saved. Example: "Discount (R y) on (x) between (From) and (To)" with symbol "$", X "2",
        /// Y "5", 08:00–10:00 and WeekDays "0,1,0,1,0,0,0" becomes "Discount $5 on 2 between 08:00
        /// and 10:00 applied to Mon,Wed".
        /// </summary>
        private String setDescription(SdlModifierRules pActiveRule)
        {
            String _desc = pActiveRule.Description;

            // A rule with no description of its own falls back to the selected template text.
            if (string.IsNullOrEmpty(_desc) && ModifierRulesListView.SelectedItems.Count == 1)
                _desc = ModifierRulesListView.SelectedItems[0].SubItems[0].Text;

            _desc = _desc.Replace("(x)", pActiveRule.ReplaceValueX);

            String _currency = !String.IsNullOrEmpty(SdlCache.ActiveVenueCurrencySymbol) ? SdlCache.ActiveVenueCurrencySymbol.Trim() : "";
            _desc = _desc.Replace("(R y)", _currency + pActiveRule.ReplaceValueY.ToString());
            // Covers template text whose "(R" was already swapped for the currency symbol when the
            // list was filled.
            _desc = _desc.Replace("(" + _currency + " y)", _currency + pActiveRule.ReplaceValueY.ToString());

            _desc = _desc.Replace("(y%)", pActiveRule.ReplaceValueY.ToString() + "%");

            if (!string.IsNullOrEmpty(pActiveRule.ValueFrom) && !string.IsNullOrEmpty(pActiveRule.ValueFrom))
            {
                _desc = _desc.Replace("(From)", pActiveRule.ValueFrom);
                _desc = _desc.Replace("(To)", pActiveRule.ValueTo);
            }
            else
                _desc = _desc.Replace("between (From) and (To)", "entire day");

            // WeekDays holds seven comma-separated 0/1 flags, Sunday first, which matches
            // DayOfWeek numbering where Sunday is 0.
            if (!string.IsNullOrEmpty(pActiveRule.WeekDays) && pActiveRule.WeekDays.Length > 0)
            {
                var _weekDays = pActiveRule.WeekDays.Split(new char[] { ',' });

                for (int i = 0; i < _weekDays.Length; i++)
                {
                    // The flag index is cast to DayOfWeek and cut to three letters. For example,
                    // "1,0,0,0,0,0,1" yields "Sun,Sat".
                    if (_weekDays[i] == "1")
                        _weekDays[i] = ((DayOfWeek)i).ToString().Substring(0, 3);
                    else
                        _weekDays[i] = String.Empty;
                }

                _desc = _desc + " applied to " + string.Join(",", _weekDays.Where(W => !String.IsNullOrEmpty(W)).ToArray());
            }

            return _desc;
        }

        /// <summary>
        /// Checks run in a fixed order: X value, Y value, time order, then weekdays. The first
        /// failure shows a message and stops.
        /// </summary>
        private void AddRuleButton_Click(object sender, EventArgs e)
        {
            if (ModifierRulesListView.SelectedItems.Count != 1)
                return;

            if (ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(x)") && string.IsNullOrEmpty(ReplaceValueXTextBox.Text))
            {
                MessageBox.Show("Please enter a replacement value", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReplaceValueXTextBox.Text = string.Empty;
                ReplaceValueXTextBox.Focus();
                return;
            }

            if (ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(y") || ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("y)"))
            {
                if (string.IsNullOrEmpty(ReplaceValueYTextBox.Text))
                {
                    MessageBox.Show("Please enter a replacement value", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReplaceValueYTextBox.Text = string.Empty;
                    ReplaceValueYTextBox.Focus();
                    return;
                }
            }

            if (ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(From)") && ModifierRulesListView.SelectedItems[0].SubItems[0].Text.Contains("(To)"))
            {
                // The check applies only when the template has both time tokens and Full day is
                // off. Both pickers started from the same DateTime.Now and show only HH:mm, so the
                // comparison is on time of day. Equal times are rejected, and so is a window that
                // crosses midnight, such as 22:00–02:00.
                if (!EntireDayCheckBox.Checked && FromDateTimePicker.Value >= ToDateTimePicker.Value)
                {
                    MessageBox.Show("Please select valid time values", "", MessageBoxButtons.OK, MessageBoxIcon.Error);                    
                    return;
                }
            }

            if (!MonCheckBox.Checked && !TueCheckBox.Checked && !WedCheckBox.Checked && !ThurCheckBox.Checked && !FriCheckBox.Checked && !SatCheckBox.Checked && !SunCheckBox.Checked)
            {
                MessageBox.Show("Please select week day(s) rule should apply to", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The object returned for id -1 is filled in and saved as the new rule.
            SdlModifierRules _rule = SdlDB.DBServer.LoadModifierRule(-1);

            _rule.ModifierRuleID = (int)ModifierRulesListView.SelectedItems[0].Tag;
            _rule.ProductID = mProduct.ProductID;
            // The time window is stored only when the template has a time token and Full day is
            // unticked. Otherwise ValueFrom and ValueTo keep the values the load returned.
            if (!EntireDayCheckBox.Checked && EntireDayCheckBox.Enabled)
            {
                _rule.ValueFrom = FromDateTimePicker.Value.ToString("HH:mm");
                _rule.ValueTo = ToDateTimePicker.Value.ToString("HH:mm");
            }
            if (!string.IsNullOrEmpty(ReplaceValueXTextBox.Text))
                _rule.ReplaceValueX = ReplaceValueXTextBox.Text;

            if (!string.IsNullOrEmpty(ReplaceValueYTextBox.Text))
                _rule.ReplaceValueY = ReplaceValueYTextBox.Text;

            // Builds the same Sunday-first layout that setDescription and checkRuleExist read. For
            // example, Mon plus Fri gives "0,1,0,0,0,1,0".
            _rule.WeekDays = String.Empty;

            if (SunCheckBox.Checked)
                _rule.WeekDays += "1,";
            else
                _rule.WeekDays += "0,";
             
            if (MonCheckBox.Checked)
                _rule.WeekDays += "1,";
            else
                _rule.WeekDays += "0,";
              
            if (TueCheckBox.Checked)
                _rule.WeekDays += "1,";
            else
                _rule.WeekDays += "0,";
             
            if (WedCheckBox.Checked)
                _rule.WeekDays += "1,";
            else
                _rule.WeekDays += "0,";

            if (ThurCheckBox.Checked)
                _rule.WeekDays += "1,";
            else
                _rule.WeekDays += "0,";

            if (FriCheckBox.Checked)
                _rule.WeekDays += "1,";
            else
                _rule.WeekDays += "0,";

            if (SatCheckBox.Checked)
                _rule.WeekDays += "1";
            else
                _rule.WeekDays += "0";

            _rule.Description = setDescription(_rule);

            // checkRuleExist shows its own warning, so a clash just abandons the save.
            if (checkRuleExist(_rule))
                return;

            if (SdlDB.DBServer.SaveModifierRule(ref _rule, SdlCache.ActiveUserID))
            {
                // Only the lower list is refreshed, in whichever view is currently shown.
                populateListView(!ViewDeletedCheckBox.Checked);
            }
        }

        /// <summary>
        /// Counts rows in SxModifierRules that would clash with pRule: the same template, active,
        /// not pRule itself, an overlapping time, at least one shared weekday, and the same
        /// product. Returns true if any row matches.
        /// </summary>
        private Boolean checkRuleExist(SdlModifierRules pRule)
        {
            try
            {
                StringBuilder _param = new StringBuilder();
                _param.Append("WHERE ModifierRuleID=" + pRule.ModifierRuleID.ToString());
                _param.Append(" AND IsActive=" + SdlDB.SQLBoolean(true));

                if (pRule.ActiveRuleID > 0)
                {
                    _param.Append(" AND LinkID <> " + pRule.ActiveRuleID.ToString());
                }

                // An existing row clashes if it has no time window, or if existingFrom < newTo and
                // existingTo > newFrom. Each HH:mm value gets today's date prefixed via CONVERT
                // style 100, so the values compare as datetimes. For example, existing 09:00–11:00
                // clashes with new 10:30–12:00, but not with new 11:00–12:00, because touching
                // windows pass. A new rule with no window adds no time condition.
                if (!string.IsNullOrEmpty(pRule.ValueFrom) && !string.IsNullOrEmpty(pRule.ValueTo))
                {
                    _param.Append(" AND ((ValueFrom IS NULL) OR (ValueTo IS NULL) OR");
                    _param.Append(" ((ValueFrom IS NOT NULL) AND (ValueTo IS NOT NULL)");
                    _param.Append(" AND (CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueFrom, 100) < CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + '" + pRule.ValueTo.Replace("'", "''") + "', 100)");
                    _param.Append(" AND CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueTo, 100) > CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + '" + pRule.ValueFrom.Replace("'", "''") + "', 100))))");
                }

                string[] wDays = pRule.WeekDays.Split(new char[] { ',' });

                _param.Append(" AND (");
                Boolean _chk = false;
                for (int i = 0; i < wDays.Length; i++)
                {
                    if (wDays[i] == "1")
                    {
                        if (_chk)
                            _param.Append(" OR ");

                        // The flag for day i sits at 1-based character i*2+1 of the stored string,
                        // so Tuesday (i=2) is read at position 5. The day conditions are OR'd, so
                        // sharing any one day counts as a clash.
                        _param.Append("(SUBSTRING(WeekDays," + (i * 2 + 1).ToString() + ",1) = '1')");
                        _chk = true;
                    }
                }
                _param.Append(")");

                // Product filtering is skipped when ProductID is not positive.
                if (pRule.ProductID > 0)
                {
                    _param.Append(" AND ProductID =" + pRule.ProductID.ToString());
                }

                if (SdlDB.DBServer.CountRows("SxModifierRules", _param.ToString()) > 0)
                {
                    // ValueFrom and ValueTo are empty for a rule with no time window, so the
                    // period text is blank then.
                    String _message = "Rule has already been applied for period " + pRule.ValueFrom + " to " + pRule.ValueTo;
                    if (pRule.ProductID > 0)
                        _message += " for " + SdlCache.GetProductName(pRule.ProductID);

                    MessageBox.Show(_message + ". The same rule cannot be applied twice with the same replacement values.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    // Rule already exists
                    return true;
                }
            }
            catch (Exception _ex)
            {
                SdlDB.WriteLog(_ex, SdlDB.LogType.Error);

                // assume true
                return true;
            }

            return false;
        }

        private void ModifierRulesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            doButtonsEnable();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The selection is copied into an array because removeAllActiveRules ends by clearing and
        /// reloading this list.
        /// </summary>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (ActiveRulesListView.SelectedItems.Count > 0)
                {
                    var _rules = new ListViewItem[ActiveRulesListView.SelectedItems.Count];
                    ActiveRulesListView.SelectedItems.CopyTo(_rules, 0);

                    if (_rules == null || _rules.Length == 0)
                        return;

                    removeAllActiveRules(_rules);

                }
            }
            catch (Exception _ex)
            {
                SdlDB.WriteLog(_ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Acts on every row in the current view. This button is disabled while deactivated rows
        /// are shown.
        /// </summary>
        private void RemoveAllButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (ActiveRulesListView.Items.Count > 0)
                {
                    var _rules = new ListViewItem[ActiveRulesListView.Items.Count];
                    ActiveRulesListView.Items.CopyTo(_rules, 0);

                    if (_rules == null || _rules.Length == 0)
                        return;

                    removeAllActiveRules(_rules);
                }
            }
            catch (Exception _ex)
            {
                SdlDB.WriteLog(_ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Sets IsActive to match View Deleted: off deactivates the rules, on reinstates them. The
        /// list is reloaded only if every rule was saved. After a skip or a failure,
        /// already-changed rows stay on screen until the next refresh.
        /// </summary>
        private void removeAllActiveRules(ListViewItem[] pRules)
        {
            try
            {
                Boolean _present = false;

                for (int i = 0; i < pRules.Length; i++)
                {
                    if (pRules[i].Tag != null)
                    {
                        SdlModifierRules _rule = SdlDB.DBServer.LoadModifierRule((int)pRules[i].Tag);

                        _rule.IsActive = ViewDeletedCheckBox.Checked;
                        _rule.Description = setDescription(_rule);

                        if (_rule.IsActive)
                        {
                            // Only reinstatement is checked, so a restored rule cannot duplicate
                            // one that is already active. A clashing rule is skipped and the rest
                            // are still processed.
                            if (checkRuleExist(_rule))
                            {
                                _present = true;
                                continue;
                            }
                        }

                        // A failed save stops the loop, so later rules are left unchanged.
                        if (!SdlDB.DBServer.SaveModifierRule(ref _rule, SdlCache.ActiveUserID))
                        {
                            _present = true;
                            MessageBox.Show("Error removing rule", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                    }
                }

                if (!_present)
                    populateListView(!ViewDeletedCheckBox.Checked);
            }
            catch (Exception _ex)
            {
                SdlDB.WriteLog(_ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// In the deleted view, Remove becomes Re-Instate and Remove All is disabled, so
        /// reinstatement can only be done row by row.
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

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            doCheckBoxSelect(true);
        }

        private void DeSelectAllButton_Click(object sender, EventArgs e)
        {
            doCheckBoxSelect(false);
        }

        private void doCheckBoxSelect(Boolean pChecked)
        {
            MonCheckBox.Checked = TueCheckBox.Checked = WedCheckBox.Checked = ThurCheckBox.Checked = FriCheckBox.Checked = SatCheckBox.Checked = SunCheckBox.Checked = pChecked;
        }

        /// <summary>
        /// Full day and the time pickers are mutually exclusive; ticking it hides the time window
        /// from Add.
        /// </summary>
        private void EntireDayCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            FromDateTimePicker.Enabled = ToDateTimePicker.Enabled = !EntireDayCheckBox.Checked;
        }
    }
}
