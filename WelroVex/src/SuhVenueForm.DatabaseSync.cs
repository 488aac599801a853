/*
 * Handles a venue settings form's controls for protected accounting and day-end values, foreign
 * currency, the CRS web server address and timer, database sync and the replication grid.
 * Protected groups are unlocked through the FennolioSuperPassword dialog. doACCEnabled and the
 * accounting system combo handler together decide which accounting fields can be edited, and the
 * mIgnore flag makes the combo handler return early while the invoice-control checkbox handler is
 * changing controls. Values come from mActiveVenue and SdlCache.Interfaces and are written back
 * through SdlDB.DBServer. The replication grid is built once by createReplicationGridColumns,
 * filled by refreshReplication, and edited one row at a time through the radio column click
 * handler.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    #region Form handlers & Functions
    public partial class SuhVenueForm : FormTemplate
    {
        /// <summary>
        /// Only shows a warning and changes no state, so the checkbox keeps the value the user
        /// clicked to in both branches.
        /// </summary>
        private void SMSCheckBox_Click(object sender, EventArgs e)
        {
            if (SMSCheckBox.Checked)
            {
                MessageBox.Show(this, SdlResources.getValue("strWarning") + "\n\n"
                + SdlResources.getValue("strSmsMsg") + "\n\n"
                        + SdlResources.getValue("strNoAction"), SdlResources.getValue("strSmsStatus"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show(this, SdlResources.getValue("strNotifySemp") + "\n\n"
                    + SdlResources.getValue("strLiableAmt"), SdlResources.getValue("strSmsStatus"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void radioButtonAutomateTransactionsAlways_CheckedChanged(object sender, EventArgs e)
        {
            // The "all days" option only applies to the day-end mode, and it is cleared on every
            // change of this radio button, so switching back and forth never leaves it ticked.
            checkBoxGenerateAllDays.Enabled = radioButtonAutomateTransactionsAtDayEnd.Checked;
            checkBoxGenerateAllDays.Checked = false;

            // The two confirmation automations are only offered in the "always" mode; leaving that
            // mode also unticks them, so a hidden choice cannot stay saved.
            if (radioButtonAutomateTransactionsAlways.Checked)
            {
                checkBoxAutomateConfAccom.Enabled = true;
                checkBoxAutomateConfVenue.Enabled = true;
            }
            else
            {
                checkBoxAutomateConfAccom.Enabled = false;
                checkBoxAutomateConfAccom.Checked = false;
                checkBoxAutomateConfVenue.Enabled = false;
                checkBoxAutomateConfVenue.Checked = false;
            }
        }

        /// <summary>
        /// Uses the group box's Enabled state as the lock flag: disabled means locked, so clicking
        /// asks for the super password, and enabled means unlocked, so clicking locks again with no
        /// password.
        /// </summary>
        private void buttonEditDayEnd_Click(object sender, EventArgs e)
        {
            if (!this.groupBoxAccountingProtectedValues.Enabled)
            {
                FennolioSuperPassword lSP = new FennolioSuperPassword();
                lSP.ShowDialog(this);
                if (lSP.passwordAccepted == true)
                {
                    this.buttonEditDayEnd.Text = "Lock Protected Values";
                    this.groupBoxAccountingProtectedValues.Enabled = true;
                    // The button is made slightly wider (123 instead of 119) to fit the longer
                    // "Lock" caption.
                    this.buttonEditDayEnd.Size = new Size(123, 23);
                }
            }
            else
            {
                this.buttonEditDayEnd.Text = "Edit Protected Values";
                this.groupBoxAccountingProtectedValues.Enabled = false;
                this.buttonEditDayEnd.Size = new Size(119, 23);
            }

            // Runs after both branches and after a rejected password, so these four controls
            // always end up with the same Enabled state as the protected group box.
            ForceDayEndDaysCombo.Enabled = this.groupBoxAccountingProtectedValues.Enabled;
            checkBoxForceCashUp.Enabled = this.groupBoxAccountingProtectedValues.Enabled;
            PermitActiveOutDayEndCheckBox.Enabled = this.groupBoxAccountingProtectedValues.Enabled;
            CheckBoxPermitInHouseCheckedOutOnly.Enabled = this.groupBoxAccountingProtectedValues.Enabled;
        }

        private void ManageByInvoiceControlCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // mIgnore stays true while the checkboxes below change; the accounting system combo
            // handler in this file returns at once while it is set.
            mIgnore = true;

			// With invoice control on, checking out without an invoice is unticked and locked, and
			// checking out with a balance is forced on and locked.
			if (ManageByInvoiceControlCheckBox.Checked)
			{
				CheckOutWithoutInvoiceCheckBox.Checked 
					= CheckOutWithoutInvoiceCheckBox.Enabled 
					= CheckOutWithoutPaymentCheckBox.Enabled = false;
				CheckOutWithoutPaymentCheckBox.Checked = true;
			}
			else
			{
				CheckOutWithoutPaymentCheckBox.Enabled 
					= CheckOutWithoutInvoiceCheckBox.Enabled = true;
                // Turning invoice control off restores both checkboxes from the values saved on
                // the active venue, not from what was on screen before.
                CheckOutWithoutPaymentCheckBox.Checked = mActiveVenue.AllowCheckOutWithBalance;
                CheckOutWithoutInvoiceCheckBox.Checked = mActiveVenue.AllowCheckOutWithoutInvoice;
            }

            mIgnore = false;
        }

        /// <summary>
        /// Sets which accounting fields can be edited for the chosen system. The index is the
        /// venue's Enums.AccountingSystem: 0 Other, 1 Sage One, 2 Xero, 3 Sage 200, 4 Pastel; for each
        /// index the company name, company ID, credential and account-mode controls are switched on or off.
        /// </summary>
        private void AccountingSystemComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the whole update while another handler has set mIgnore, so controls changed by
            // that handler are not reset here.
            if (mIgnore == true)
            {
                return;
            }

            // The default caption is restored before the switch, so only index 3 ends up with a
            // different caption.
            TaxGroupBox.Text = "Pastel Settings";
            // Every change of accounting system ticks both exclusion checkboxes again, whatever
            // the user had set.
            checkBoxExcludePayments.Checked = ExcludeSuppliersGRVsCheckBox.Checked = true;
            switch (AccountingSystemComboBox.SelectedIndex)
            {
                // Other
                case 0:
					this.textBoxSagePassword.Enabled = this.textBoxSageUserName.Enabled = this.PastelCompanyIDTextBox.Enabled = false;
                    TaxGroupBox.Enabled = true;
                    PastelCompanyIDTextBox.Text = "";

                    AcctgCompanyNametextBox.Enabled = false;
                    AcctgCompanyNametextBox.Text = "";

                    radioButtonNewAcc.Enabled = radioButtonSingleGuestAcc.Enabled = radioButtonTotals.Enabled = false;

                    break;
                case 1:
                    // Chained assignment sets all four to true. Ticking the invoice-control box
                    // also fires its own handler, which locks the two check-out checkboxes.
                    this.ManageByInvoiceControlCheckBox.Checked = this.PastelCompanyIDTextBox.Enabled = this.textBoxSagePassword.Enabled = this.textBoxSageUserName.Enabled = true;
                    AcctgCompanyNametextBox.Enabled = false;
                    AcctgCompanyNametextBox.Text = "";
                    TaxGroupBox.Enabled = false;
                    // A negative stored company ID is shown as an empty box; for example -1 gives
                    // "" and 12 gives "12".
                    PastelCompanyIDTextBox.Text = mActiveVenue.PastelCompanyID < 0 ? "" : mActiveVenue.PastelCompanyID.ToString();

                    // doACCEnabled(true) is only called while the combo itself is enabled, which
                    // means the protected accounting values are already unlocked.
                    if (AccountingSystemComboBox.Enabled)
                    {
                        doACCEnabled(true);
                    }
                    // Set after doACCEnabled, so for index 1 the account-mode radio buttons are
                    // enabled even if the combo was locked.
                    radioButtonNewAcc.Enabled = radioButtonSingleGuestAcc.Enabled = radioButtonTotals.Enabled = true;
                    break;

                //Xero
                case 2:
					this.textBoxSagePassword.Enabled = this.textBoxSageUserName.Enabled = this.PastelCompanyIDTextBox.Enabled = false;
                    TaxGroupBox.Enabled = false;
                    PastelCompanyIDTextBox.Text = "";
                    AcctgCompanyNametextBox.Enabled = true;

                    if (AccountingSystemComboBox.Enabled)
                    {
                        doACCEnabled(true);
                    }
                    // doACCEnabled(true) above has already disabled these for any index other than
                    // 1; this line also covers the case where the combo was locked.
                    radioButtonNewAcc.Enabled = radioButtonSingleGuestAcc.Enabled = radioButtonTotals.Enabled = false;
                    // With Xero, the account mode is fixed to totals and the user cannot change it.
                    radioButtonTotals.Checked = true;
                    break;

                case 3:
					this.textBoxSagePassword.Enabled = this.textBoxSageUserName.Enabled = this.PastelCompanyIDTextBox.Enabled = false;
                    TaxGroupBox.Enabled = true;
                    PastelCompanyIDTextBox.Text = "";
                    AcctgCompanyNametextBox.Enabled = false;
                    AcctgCompanyNametextBox.Text = "";

                    radioButtonNewAcc.Enabled = radioButtonSingleGuestAcc.Enabled = radioButtonTotals.Enabled = false;
                    // Index 3 disables the category and character combos, while index 4 enables
                    // them again; the other indices leave them as they were.
                    PastelCategoryComboBox.Enabled = comboBoxGDCCharacter.Enabled = false;
                    TaxGroupBox.Text = "Sage 200 Settings";

                    break;

                case 4:
					this.textBoxSagePassword.Enabled = this.textBoxSageUserName.Enabled = this.PastelCompanyIDTextBox.Enabled = false;
                    TaxGroupBox.Enabled = true;
                    PastelCompanyIDTextBox.Text = "";
                    AcctgCompanyNametextBox.Enabled = false;
                    AcctgCompanyNametextBox.Text = "";

                    radioButtonNewAcc.Enabled = radioButtonSingleGuestAcc.Enabled = radioButtonTotals.Enabled = false;
                    PastelCategoryComboBox.Enabled = comboBoxGDCCharacter.Enabled = true;
                    break;
            }
        }

        private void checkBoxExcludePayments_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The Enabled state of ExcludeSuppliersGRVsCheckBox serves as the lock flag for the
        /// accounting values: disabled asks for the password, enabled locks them again.
        /// </summary>
        private void buttonAccValues_Click(object sender, EventArgs e)
        {
            if (!this.ExcludeSuppliersGRVsCheckBox.Enabled)
            {
                FennolioSuperPassword lSP = new FennolioSuperPassword();
                lSP.ShowDialog(this);
                if (lSP.passwordAccepted == true)
                {
					doACCEnabled(true);
                }
            }
            else
            {
                doACCEnabled(false);
            }
        }

        /// <summary>
        /// Unlocks or locks the protected accounting controls and sets the toggle button's caption
        /// and width to match.
        /// </summary>
        private void doACCEnabled(bool pEnabled)
        {
            if (pEnabled)
            {
                this.buttonAccValues.Text = "Lock Protected Values";
                this.buttonAccValues.Size = new System.Drawing.Size(123, 23);
                // When unlocking, the company name box and the exclusion checkboxes are enabled
                // for every accounting system index.
                this.ExcludeSuppliersGRVsCheckBox.Enabled = this.checkBoxExcludePayments.Enabled = this.AccountingSystemComboBox.Enabled = this.AcctgCompanyNametextBox.Enabled = true;
				// Credentials, company ID and the account-mode radio buttons are chained off one
				// another, so all of them are enabled only when index 1 is selected; for example,
				// with index 2 all of them stay disabled.
				textBoxSagePassword.Enabled = this.textBoxSageUserName.Enabled =  AccountingSystemComboBox.SelectedIndex == 1; 
				this.PastelCompanyIDTextBox.Enabled = this.textBoxSagePassword.Enabled;
				this.radioButtonTotals.Enabled = this.radioButtonSingleGuestAcc.Enabled = this.radioButtonNewAcc.Enabled = this.PastelCompanyIDTextBox.Enabled;
            }
            else
            {
                this.buttonAccValues.Text = "Edit Protected Values";
                this.buttonAccValues.Size = new System.Drawing.Size(119, 23);
				// Locking disables every protected accounting control in one chained assignment,
				// whatever system is selected.
				this.radioButtonNewAcc.Enabled = this.radioButtonSingleGuestAcc.Enabled = this.radioButtonTotals.Enabled 
					= this.checkBoxExcludePayments.Enabled = this.AccountingSystemComboBox.Enabled 
					= this.PastelCompanyIDTextBox.Enabled = this.AcctgCompanyNametextBox.Enabled = this.textBoxSagePassword.Enabled 
					= this.textBoxSageUserName.Enabled = this.ExcludeSuppliersGRVsCheckBox.Enabled = false;
            }
        }

        private void checkBoxActivateForeignCurrency_CheckedChanged(object sender, EventArgs e)
        {
            // The currency combo follows the checkbox. The checks below only decide whether a
            // selection is made in it.
            this.AltCurrencyCodesCombo.Enabled = this.checkBoxActivateForeignCurrency.Checked;

            // Nothing is selected when the feature is turned off or the combo has no items to pick
            // from.
            if (!checkBoxActivateForeignCurrency.Checked || AltCurrencyCodesCombo.Items == null || AltCurrencyCodesCombo.Items.Count <= 0)
            {
                return;
            }

            if (mActiveVenue.ForeignCurrencyID <= 0)
            {
                return;
            }

            // The ID check above makes a null here mean that the lookup in the cached currency
            // list found nothing.
            SdhCurrency lVenueCurrency = getVenueForeignCurrency();

            if (lVenueCurrency == null)
            {
                // When the lookup finds nothing, the first item is selected instead.
                AltCurrencyCodesCombo.SelectedIndex = 0;
                return;
            }

            // Items are matched on mID against the currency's CurrencyNumber, not against the
            // venue's ForeignCurrencyID. If no item matches, the current selection is left as it
            // is.
            foreach (SdlCache.ComboStruct s in AltCurrencyCodesCombo.Items)
            {
                if (s.mID == lVenueCurrency.CurrencyNumber)
                {
                    AltCurrencyCodesCombo.SelectedItem = s;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the cached currency for the active venue, or null when the venue's foreign
        /// currency ID is zero or negative.
        /// </summary>
        private SdhCurrency getVenueForeignCurrency()
        {
            //If the venue doesn't have a foreign currency, return null
            if (mActiveVenue.ForeignCurrencyID <= 0)
            {
                return null;
            }

            //Else return the foreign currency for the active venue
            return SdlCache.GetCurrency(mActiveVenue.ForeignCurrencyID, mCurrencies);
        }

        private void buttonWebServerChange_Click(object sender, EventArgs e)
        {
            // The selected timer item is read before anything is saved, so both the address and
            // the interval below come from the screen as it stands. With no selection, the stored
            // interval is kept.
            object lSelectedTimer = CRSTimerSpeedComboBox.SelectedItem;
            // The venue record is updated with the new address and interval in memory, and is then
            // saved in one call.
            JalvaVel.SdlDB.DBServer.UpdateCRSAddress(ref mActiveVenue, textBoxCRSWebServer.Text);
            if (lSelectedTimer != null)
            {
                JalvaVel.SdlDB.DBServer.UpdateCRSTimer(ref mActiveVenue, ((TimerSpeedStruct)lSelectedTimer).mInterval);
            }
            JalvaVel.SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue);
            // The same address is also written into the cached interfaces settings, which are
            // saved separately for the active venue.
            SdlInterfaces lInterfaces = SdlCache.Interfaces;
            lInterfaces.CRSAddress = textBoxCRSWebServer.Text;
            JalvaVel.SdlDB.DBServer.SaveInterfaces(ref lInterfaces, SdlCache.ActiveVenueID, false);
            // The service URL is read from SdlCache.Interfaces before that cache entry is set to
            // null on the next line, so these two lines must stay in this order.
            JalvaVel.SdlDB.PMS2WEB.Url = SdlCache.Interfaces.CRSAddress;
            SdlCache.Interfaces = null;

            MessageBox.Show(this, SdlResources.getValue("strUpdateSucc"), SdlResources.getValue("strResult"));
        }

        /// <summary>
        /// The timer combo is enabled only when the super password is accepted; a rejected password
        /// disables it again.
        /// </summary>
        private void buttonChange_Click(object sender, EventArgs e)
        {
            FennolioSuperPassword lSP = new FennolioSuperPassword();
            lSP.ShowDialog(this);
            this.CRSTimerSpeedComboBox.Enabled = lSP.passwordAccepted;
        }

        /// <summary>
        /// Fills the timer combo with intervals of 1 to 10 minutes and selects the one equal to the
        /// stored CRSTimerSpeed. If the stored value is outside that range, for example 0 or 15,
        /// nothing is selected, and buttonWebServerChange_Click then keeps the stored interval.
        /// </summary>
        private void loadCRSTimerInfo()
        {
            TimerSpeedStruct s = new TimerSpeedStruct();

            s.mInterval = 1;
            s.mDescription = "1 Minute";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 2;
            s.mDescription = "2 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 3;
            s.mDescription = "3 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 4;
            s.mDescription = "4 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 5;
            s.mDescription = "5 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 6;
            s.mDescription = "6 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 7;
            s.mDescription = "7 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 8;
            s.mDescription = "8 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }

            s.mInterval = 9;
            s.mDescription = "9 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }


            s.mInterval = 10;
            s.mDescription = "10 Minutes";
            CRSTimerSpeedComboBox.Items.Add(s);

            if (s.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
            {
                CRSTimerSpeedComboBox.SelectedItem = s;
            }
        }

        private void buttonSyncDatabases_Click(object sender, EventArgs e)
        {
            int lServerNo = -1;

            // Server number 1 is the master database, as the replication label also shows, so only
            // numbers 2 and above pass; for example, "1", "0" and "-3" are rejected, and so is
            // "abc", which fails to parse.
            if (!int.TryParse(ServerNoTextBox.Text, out lServerNo))
            {
                MessageBox.Show(this, "Please provide a valid Server number.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (lServerNo <= 1)
            {
                MessageBox.Show(this, "Can't sync the master database.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // OK_Clicked runs before the connection check and both prompts, so it takes effect
            // even if the user later answers No.
            OK_Clicked();

            // The shared contact database connection is only tested when contact database sharing
            // is turned on.
            if (JalvaVel.SdlDB.DBServer.ShareContactDataBase() && !JalvaVel.SdlDB.DBServer.CheckSQLConnection(mActiveVenue.ContactDatabaseName))
            {
                MessageBox.Show(this, "Error connecting to shared database !\n\nPlease verify whether details are correct.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string lMessage = "This will Sync all Contact and Account Information and may take a while.\n \n"
                                + "Please ensure your Servers are on the same version as different server versions may result in data loss.\n"
                                + "Merging your accounts and contacts beforehand is also advised.\n"
                                + " \nSynchronize Database Information?";
            if (MessageBox.Show(this, lMessage, "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                bool lBackedUp = false;
                FennolioWaitDiag lWaitDiag;
                string lFileName = null;
                string lFilePath = null;
                if (MessageBox.Show(this, "It is advised that you create a local backup before Database Sync,\n Create local backup?",
                    "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    bool lContinue = true;

                    // Retries the backup until it succeeds or the user chooses anything other than
                    // Retry; the sync below runs in both cases.
                    do
                    {
                        lWaitDiag = new FennolioWaitDiag("Creating backup file.\n\nPlease wait...", "Creating Database Backup");
                        lBackedUp = JalvaVel.SdlDB.DBServer.DataBaseBackup(out lFileName, out lFilePath, SdlCache.ActiveVenueID);
                        lWaitDiag.kill();

                        if (lBackedUp)
                        {
                            MessageBox.Show(this, "Database Backup Successful.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            lContinue = false;
                        }
                        else
                        {
                            if (MessageBox.Show(this, "Database Backup unsuccessful.", "Semper", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Retry)
                            {
                                lContinue = false;
                            }
                        }
                    } while (lContinue);
                }

                // lBackedUp is reused to hold the sync result, so it is reset here so that a
                // successful backup cannot count as a successful sync.
                lBackedUp = false;
                lWaitDiag = new FennolioWaitDiag("Syncing Database Information", "Synchronization");

                try
                {
                    // Any exception from the sync is caught and discarded, which leaves lBackedUp
                    // false and leads to the failure message. The finally block closes the wait
                    // dialog in every case.
                    lBackedUp = JalvaVel.SdlDB.DBServer.SyncDatabaseInfo();
                }
                catch
                { }
                finally
                {
                    lWaitDiag.kill();
                }

                if (lBackedUp)
                {
                    MessageBox.Show(this, "Database Synchronization Successful!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // After a successful sync, the contact database name is locked, the server
                    // cache is reset, a new SdlCache is built for the active venue, and the
                    // caller's refresh callback is run if one was given.
                    ContactDatabaseNameTextBox.Enabled = false;
                    JalvaVel.SdlDB.DBServer.ResetCache();
                    new SdlCache(false, SdlCache.ActiveVenueID);

                    if (callerRefreshFunc != null)
                    {
                        callerRefreshFunc();
                    }
                }
                else
                {
                    MessageBox.Show(this, "Unable to Synchronize Database Info! \nPlease Restore a backup! \nSee system logs for more Information.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The sync button is enabled for any non-empty database name, including one made only of
        /// spaces.
        /// </summary>
        private void enableDatabaseSync()
        {
            if (!string.IsNullOrEmpty(ContactDatabaseNameTextBox.Text) && ContactDatabaseNameTextBox.Text.Length > 0)
            {
                buttonSyncDatabases.Enabled = true;
            }
            else
            {
                buttonSyncDatabases.Enabled = false;
            }
        }

        private void ContactDatabaseNameTextBox_TextChanged(object sender, EventArgs e)
        {
            enableDatabaseSync();
        }

        private void createReplicationGridColumns()
        {
            // A non-empty column list means the grid was already built, so the columns, styles and
            // click handlers are added only once per table.
            if (mReplicationDataTable.Columns.Count > 0)
            {
                return;
            }

            //populate label
            labelReplicationType.Text = "Current Setup : ";

            // The label follows the venue's IDPrefix: zero or less gives "None", 1 gives "Master
            // (1)", and for example 3 gives "Slave (3)".
            if (mActiveVenue.IDPrefix <= 0)
                labelReplicationType.Text += "None";
            else if (mActiveVenue.IDPrefix == 1)
                labelReplicationType.Text += "Master (1)";
            else
                labelReplicationType.Text += "Slave (" + mActiveVenue.IDPrefix + ")";

            mReplicationDataTable.Columns.Add(new System.Data.DataColumn("ID", typeof(System.Int32)));
            mReplicationDataTable.Columns.Add(new System.Data.DataColumn("Function", typeof(System.String)));
            mReplicationDataTable.Columns.Add(new System.Data.DataColumn("Master (1)", typeof(System.Boolean)));
            mReplicationDataTable.Columns.Add(new System.Data.DataColumn("Slave (2)", typeof(System.Boolean)));
            mReplicationDataTable.Columns.Add(new System.Data.DataColumn("Slave (3)", typeof(System.Boolean)));

            DataGridTextBoxColumn lDataGridTextBoxColumnStyle = null;
            String lColumnName = null;

            lColumnName = "ID";
            lDataGridTextBoxColumnStyle = new DataGridTextBoxColumn();
            if (lDataGridTextBoxColumnStyle != null)
            {
                lDataGridTextBoxColumnStyle.HeaderText = lDataGridTextBoxColumnStyle.MappingName = lColumnName;
                lDataGridTextBoxColumnStyle.ReadOnly = true;
                // Width 0 hides the ID column while keeping it in the bound data.
                lDataGridTextBoxColumnStyle.Width = 0;
                mReplicationTableStyle.GridColumnStyles.Add(lDataGridTextBoxColumnStyle);
            }

            lColumnName = "Function";
            lDataGridTextBoxColumnStyle = new DataGridTextBoxColumn();
            if (lDataGridTextBoxColumnStyle != null)
            {
                lDataGridTextBoxColumnStyle.HeaderText = lDataGridTextBoxColumnStyle.MappingName = lColumnName;
                lDataGridTextBoxColumnStyle.ReadOnly = true;
                lDataGridTextBoxColumnStyle.Width = 180;
                mReplicationTableStyle.GridColumnStyles.Add(lDataGridTextBoxColumnStyle);
            }

            FennolioRadioButtonColumn lFennolioRadioButtonColumnStyle = null;

            lColumnName = "Master (1)";
            lFennolioRadioButtonColumnStyle = new FennolioRadioButtonColumn();
            if (lFennolioRadioButtonColumnStyle != null)
            {
                lFennolioRadioButtonColumnStyle.HeaderText = lFennolioRadioButtonColumnStyle.MappingName = lColumnName;
                lFennolioRadioButtonColumnStyle.ReadOnly = false;
                lFennolioRadioButtonColumnStyle.Width = 80;
                lFennolioRadioButtonColumnStyle.Alignment = HorizontalAlignment.Center;
                // ColumnNumber must equal the column's index in mReplicationDataTable (2, 3 and
                // 4), because the click handler writes into ItemArray at that index.
                lFennolioRadioButtonColumnStyle.ColumnNumber = 2;
                lFennolioRadioButtonColumnStyle.Click += new FennolioRadioButtonColumn.RadioButtonColumnClickHandler(DefaultRadioColumnStyle_Click);
                mReplicationTableStyle.GridColumnStyles.Add(lFennolioRadioButtonColumnStyle);
            }

            lColumnName = "Slave (2)";
            lFennolioRadioButtonColumnStyle = new FennolioRadioButtonColumn();
            if (lFennolioRadioButtonColumnStyle != null)
            {
                lFennolioRadioButtonColumnStyle.HeaderText = lFennolioRadioButtonColumnStyle.MappingName = lColumnName;
                lFennolioRadioButtonColumnStyle.ReadOnly = false;
                lFennolioRadioButtonColumnStyle.Width = 80;
                lFennolioRadioButtonColumnStyle.Alignment = HorizontalAlignment.Center;
                lFennolioRadioButtonColumnStyle.ColumnNumber = 3;
                lFennolioRadioButtonColumnStyle.Click += new FennolioRadioButtonColumn.RadioButtonColumnClickHandler(DefaultRadioColumnStyle_Click);
                mReplicationTableStyle.GridColumnStyles.Add(lFennolioRadioButtonColumnStyle);
            }

            lColumnName = "Slave (3)";
            lFennolioRadioButtonColumnStyle = new FennolioRadioButtonColumn();
            if (lFennolioRadioButtonColumnStyle != null)
            {
                lFennolioRadioButtonColumnStyle.HeaderText = lFennolioRadioButtonColumnStyle.MappingName = lColumnName;
                lFennolioRadioButtonColumnStyle.ReadOnly = false;
                lFennolioRadioButtonColumnStyle.Width = 80;
                lFennolioRadioButtonColumnStyle.Alignment = HorizontalAlignment.Center;
                lFennolioRadioButtonColumnStyle.ColumnNumber = 4;
                lFennolioRadioButtonColumnStyle.Click += new FennolioRadioButtonColumn.RadioButtonColumnClickHandler(DefaultRadioColumnStyle_Click);
                mReplicationTableStyle.GridColumnStyles.Add(lFennolioRadioButtonColumnStyle);
            }

            // The data view blocks adding and deleting rows, so the grid always holds exactly the
            // rows refreshReplication adds.
            this.DataGridReplication.TableStyles.Add(mReplicationTableStyle);
            mReplicationDataView = new DataView(mReplicationDataTable);

            mReplicationDataView.AllowDelete = false;
            mReplicationDataView.AllowNew = false;
            DataGridReplication.AllowSorting = false;

            this.refreshReplication();
        }

        /// <summary>
        /// Rebuilds the six replication rows from the active venue's option values, one row per
        /// option area.
        /// </summary>
        private void refreshReplication()
        {
            object[] lReplicationInfo = null;
            // The data source is detached before the rows are cleared, and bound again once all
            // rows have been added.
            this.DataGridReplication.DataSource = null;
            mReplicationDataTable.Rows.Clear();

            //Semper Core
            lReplicationInfo = new object[5];
            lReplicationInfo[0] = (int)ReplicateOptions.SETUP;
            lReplicationInfo[1] = "Setup & Admin";
            // Columns 2 to 4 hold the venue's master, first-slave and second-slave option values,
            // so ReplicateOptionsSlave1 appears under "Slave (2)" and ReplicateOptionsSlave2 under
            // "Slave (3)".
            lReplicationInfo[2] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsMaster, ReplicateOptions.SETUP);
            lReplicationInfo[3] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave1, ReplicateOptions.SETUP);
            lReplicationInfo[4] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave2, ReplicateOptions.SETUP);
            fillReplicationGrid(lReplicationInfo);

            //Front Desk
            lReplicationInfo = new object[5];
            lReplicationInfo[0] = (int)ReplicateOptions.FRONT_DESK;
            lReplicationInfo[1] = "Front Desk";
            lReplicationInfo[2] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsMaster, ReplicateOptions.FRONT_DESK);
            lReplicationInfo[3] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave1, ReplicateOptions.FRONT_DESK);
            lReplicationInfo[4] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave2, ReplicateOptions.FRONT_DESK);
            fillReplicationGrid(lReplicationInfo);

            //Sales
            lReplicationInfo = new object[5];
            lReplicationInfo[0] = (int)ReplicateOptions.SALES;
            lReplicationInfo[1] = "Reservations";
            lReplicationInfo[2] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsMaster, ReplicateOptions.SALES);
            lReplicationInfo[3] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave1, ReplicateOptions.SALES);
            lReplicationInfo[4] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave2, ReplicateOptions.SALES);
            fillReplicationGrid(lReplicationInfo);

            //Stock Control
            lReplicationInfo = new object[5];
            lReplicationInfo[0] = (int)ReplicateOptions.STOCK_CONTROL;
            lReplicationInfo[1] = "Stock Control";
            lReplicationInfo[2] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsMaster, ReplicateOptions.STOCK_CONTROL);
            lReplicationInfo[3] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave1, ReplicateOptions.STOCK_CONTROL);
            lReplicationInfo[4] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave2, ReplicateOptions.STOCK_CONTROL);
            fillReplicationGrid(lReplicationInfo);

            //Accounting
            lReplicationInfo = new object[5];
            lReplicationInfo[0] = (int)ReplicateOptions.ACCOUNTING;
            lReplicationInfo[1] = "Accounting";
            lReplicationInfo[2] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsMaster, ReplicateOptions.ACCOUNTING);
            lReplicationInfo[3] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave1, ReplicateOptions.ACCOUNTING);
            lReplicationInfo[4] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave2, ReplicateOptions.ACCOUNTING);
            fillReplicationGrid(lReplicationInfo);

            //Day End
            lReplicationInfo = new object[5];
            lReplicationInfo[0] = (int)ReplicateOptions.DAY_END;
            lReplicationInfo[1] = "Day End";
            lReplicationInfo[2] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsMaster, ReplicateOptions.DAY_END);
            lReplicationInfo[3] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave1, ReplicateOptions.DAY_END);
            lReplicationInfo[4] = SdlCache.MayExecuteOption(mActiveVenue.ReplicateOptionsSlave2, ReplicateOptions.DAY_END);
            fillReplicationGrid(lReplicationInfo);

            this.DataGridReplication.DataSource = mReplicationDataTable;
            this.DataGridReplication.SetDataBinding(mReplicationDataView, "");
        }

        /// <summary>
        /// Clearing the row first and then setting only the clicked column leaves exactly one of
        /// the three server columns true in that row. Rows loaded by refreshReplication can still
        /// have more than one true until a cell in them is clicked.
        /// </summary>
        private void DefaultRadioColumnStyle_Click(RadioButtonColumnEventArgs e)
        {
            deselectAll(e.RowIndex);
            // DataRow.ItemArray returns a new array, so changes to it only take effect once the
            // array is assigned back to the row, as on the last line.
            object[] lNewItemArray = mReplicationDataTable.Rows[e.RowIndex].ItemArray;

            lNewItemArray[e.ColIndex] = true;

            mReplicationDataTable.Rows[e.RowIndex].ItemArray = lNewItemArray;
        }

        private void deselectAll(int pRow)
        {
            object[] lNewItemArray = mReplicationDataTable.Rows[pRow].ItemArray;

            // Indexes 2 to 4 are the three server columns; ID and Function at 0 and 1 are left
            // unchanged.
            lNewItemArray[2] = false;
            lNewItemArray[3] = false;
            lNewItemArray[4] = false;

            mReplicationDataTable.Rows[pRow].ItemArray = lNewItemArray;
        }

        private void fillReplicationGrid(object[] pReplicationInfo)
        {
            // Values are placed by position, so the array order must match the column order set up
            // in createReplicationGridColumns; the function name is trimmed before it is stored.
            mReplicationDataTable.Rows.Add(new object[] {
                                                            pReplicationInfo[0],
                                                            pReplicationInfo[1].ToString().Trim(), 
                                                            pReplicationInfo[2], 
                                                            pReplicationInfo[3], 
                                                            pReplicationInfo[4] });
        }
    }
    #endregion
}
