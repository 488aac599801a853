/*
 * Collects the venue settings form's values and saves them. OK_Clicked validates the input first,
 * then copies control values onto mActiveVenue and SdlCache.Interfaces. It also stores changed
 * images and the foreign currency record, saves the venue and interface settings, and finally
 * deletes images the venue no longer references. The currency helpers share the mCurrencies list,
 * which doForeignCurrencyChecks reloads before saveForeignCurrency reads it. The remaining
 * handlers keep the sign of the deposit day counts in step with the chosen date type. They also
 * record which picture box a context menu targets, so the image menu items know which bitmap field
 * to change, and cap deposit percentages at 100. The last handler locks and unlocks the protected
 * values behind a super password.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhVenueForm : FormTemplate
    {
        /// <summary>
        /// Saves the settings and closes the form, the same as calling OK_Clicked(true).
        /// </summary>
        private void OK_Clicked()
        {
            OK_Clicked(true);
        }

        /// <summary>
        /// Validates, then saves; passing false for pDoClose keeps the form open after saving. Each
        /// failed check returns before the activity entry is written or any field is changed, so a
        /// rejected save leaves mActiveVenue and the cache untouched.
        /// </summary>
        private void OK_Clicked(bool pDoClose)
        {
            if (mActiveVenue == null)
            {
                // With no venue loaded there is nothing to save, so the method returns without any
                // message.
                return;
            }

            // The connection to the venue's named contact database is tested only when the contact
            // database is shared; if the test fails, the save stops before anything is written.
            if (SdlDB.DBServer.ShareContactDataBase() &&
                !SdlDB.DBServer.CheckSQLConnection(mActiveVenue.ContactDatabaseName))
            {
                MessageBox.Show(this, "Error connecting to shared contacts database !\n\nPlease verify whether details are correct.",
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Accounting system index 1 needs a company ID and index 2 needs a company name. On a
            // miss, the user is taken to the settings tab with the empty box focused.
            if (AccountingSystemComboBox.SelectedIndex == 1 &&
                string.IsNullOrEmpty(PastelCompanyIDTextBox.Text))
            {
                MessageBox.Show(this, "Please enter the Company ID.", "Semper", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                VenueTabControl.SelectedTab = TabSettings2;
                PastelCompanyIDTextBox.Focus();
                return;
            }

            if (AccountingSystemComboBox.SelectedIndex == 2 &&
                string.IsNullOrEmpty(AcctgCompanyNametextBox.Text))
            {
                MessageBox.Show(this, "Please enter the Company Name.", "Semper", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                VenueTabControl.SelectedTab = TabSettings2;
                AcctgCompanyNametextBox.Focus();
                return;
            }

            // Besides validating, this call reloads mCurrencies, which saveForeignCurrency later
            // searches, so it must run before that method.
            if (!doForeignCurrencyChecks())
                return;

            // Logged once all validation has passed and before any field is written, so the entry
            // exists even if a later step throws.
            SdlDB.DBServer.AddActivity("User updated venue settings", Enums.ActivityCategory.SettingsProtected, -1,
                SdlCache.ActiveUserID);

            // The skin type is set to a fixed value whatever the form shows.
            mActiveVenue.SkinType = Enums.SkinTypes.Van;
            mActiveVenue.ExportPath = ExportTextBox.Text.Trim();
            // Combo indexes start at zero while these stored values start at one: selecting the
            // first item (index 0) stores 1.
            mActiveVenue.YearEnd = YearEndComboBox.SelectedIndex + 1;
            mActiveVenue.PastelCategory = PastelCategoryComboBox.SelectedIndex;
            mActiveVenue.PrimaryTaxCode = comboBoxPrimaryTaxCode.SelectedIndex;
            mActiveVenue.LongStayTaxCode = comboBoxLongStayTaxCode.SelectedIndex;
            mActiveVenue.ZeroRatedTaxCode = comboBoxZeroRatedTaxCode.SelectedIndex;
            mActiveVenue.StandardAccommodationTaxCode = comboBoxSTDAccomTaxCode.SelectedIndex;
            mActiveVenue.BadDebtTaxCode = comboBoxBadDebtTaxCode.SelectedIndex;
            mActiveVenue.GDCCharacter = comboBoxGDCCharacter.SelectedItem.ToString();
            mActiveVenue.WordProformaTemplate = WordProformaTemplateComboBox.SelectedIndex + 1;
            mActiveVenue.WordInvoiceTemplate = WordInvoiceTemplateComboBox.SelectedIndex + 1;
            mActiveVenue.WordDepositTemplate = WordDepositTemplateComboBox.SelectedIndex + 1;
            mActiveVenue.WordQuotationTemplate = WordQuotationTemplateComboBox.SelectedIndex + 1;
            mActiveVenue.WordWaitlistTemplate = WordWaitlistTemplateComboBox.SelectedIndex + 1;
            mActiveVenue.ProformaFormat = comboBoxProformaFormat.SelectedIndex + 1;
            mActiveVenue.InvoiceFormat = comboBoxInvoiceFormat.SelectedIndex + 1;
            mActiveVenue.DepositFormat = comboBoxDepositFormat.SelectedIndex + 1;
            mActiveVenue.QuotationFormat = comboBoxQuotationFormat.SelectedIndex + 1;
            mActiveVenue.WaitlistFormat = comboBoxWaitlistFormat.SelectedIndex + 1;
            mActiveVenue.AccountingSystem = AccountingSystemComboBox.SelectedIndex;
            // An empty box stores -1. Non-numeric text makes Convert.ToInt32 throw, which leaves
            // the fields above already changed on mActiveVenue.
            mActiveVenue.PastelCompanyID = string.IsNullOrEmpty(PastelCompanyIDTextBox.Text)
                ? -1
                : Convert.ToInt32(PastelCompanyIDTextBox.Text);
            mActiveVenue.AccountingCompanyName = AcctgCompanyNametextBox.Text;

            // The Zapper IDs follow the same rule, -1 for an empty box, but are parsed as 64-bit
            // values.
            mActiveVenue.ZapperMerchantID = string.IsNullOrEmpty(textBoxZapperMerchantID.Text)
                ? Convert.ToInt64(-1)
                : Convert.ToInt64(textBoxZapperMerchantID.Text);
            mActiveVenue.ZapperSiteID = string.IsNullOrEmpty(textBoxZapperSiteID.Text)
                ? Convert.ToInt64(-1)
                : Convert.ToInt64(textBoxZapperSiteID.Text);
            mActiveVenue.ZapperIP = textBoxZapperIP.Text;
            mActiveVenue.ZapperPort = string.IsNullOrEmpty(textBoxZapperPort.Text)
                ? Convert.ToInt32(-1)
                : Convert.ToInt32(textBoxZapperPort.Text);

            // The previous ESD state and, below, the previous CRS state are captured before being
            // overwritten, so only real changes are logged further down.
            bool wasActive = SdlCache.Interfaces.ESDActive;
            // Fiscal combo index 0 means inactive, and the index itself is stored as the device
            // ID: index 2 gives ESDActive true and ESDDeviceID 2.
            SdlCache.Interfaces.ESDActive = FiscalComboBox.SelectedIndex > 0;
            SdlCache.Interfaces.ESDDeviceID = FiscalComboBox.SelectedIndex;
            bool wasActiveCRS = SdlCache.Interfaces.CRSSync; 
            // The connection details apply only above index 1. For index 0 or 1 they are cleared
            // and the port is set to -1, while ESDStartDate keeps its previous value.
            if (FiscalComboBox.SelectedIndex > 1)
            {
                SdlCache.Interfaces.ESDPosSerialNumber = textBoxESDPosSerialNumber.Text;
                SdlCache.Interfaces.ESDPosVendor = textBoxESDPosVendor.Text;
                SdlCache.Interfaces.ESDHostName = textBoxESDIP.Text;
                SdlCache.Interfaces.ESDPort = string.IsNullOrEmpty(textBoxESDPort.Text)
                    ? Convert.ToInt32(-1)
                    : Convert.ToInt32(textBoxESDPort.Text);
                SdlCache.Interfaces.ESDStartDate = ESDStartDatePicker.Value;
            }
            else
            {
                SdlCache.Interfaces.ESDPosSerialNumber = string.Empty;
                SdlCache.Interfaces.ESDPosVendor = string.Empty;
                SdlCache.Interfaces.ESDHostName = string.Empty;
                SdlCache.Interfaces.ESDPort = -1;
            }

            SdlCache.Interfaces.SurveyEmailAddress = SurveyEmailTextBox.Text;
            SdlCache.Interfaces.RevinateUsername = RevinateUsernameTextBox.Text;
            SdlCache.Interfaces.RevinatePassword = RevinatePasswordTextBox.Text;
            SdlCache.Interfaces.ActiveCampaignAPIKey = textBoxActCampAPIKey.Text;
            SdlCache.Interfaces.ActiveCampaignAccName = textBoxActiveCampAccName.Text;
            SdlCache.Interfaces.EverlyticUserName = EverlyticUserNameTextBox.Text;
            SdlCache.Interfaces.EverlyticAPIKey = EverlyticAPIKeyTextBox.Text;
            SdlCache.Interfaces.AutoMoveTempBookings = AutoMoveTempStorage.Checked;
            SdlCache.Interfaces.CRSSync = CRSCheckBox.Checked;
            // An activity naming the user and the direction of the change is written only when the
            // CRS setting actually changed.
            if(wasActiveCRS != CRSCheckBox.Checked)
            {
                if(CRSCheckBox.Checked)
                {
                    SdlDB.DBServer.AddActivity(SdlCache.DisplayName(SdlCache.ActiveUserID) + " selected the Central Reservations Active setting on the venue settings", Enums.ActivityCategory.SettingsProtected, -1,
                SdlCache.ActiveUserID);
                }
                else
                {
                    SdlDB.DBServer.AddActivity(SdlCache.DisplayName(SdlCache.ActiveUserID) + " deselected the Central Reservations Active setting on the venue settings", Enums.ActivityCategory.SettingsProtected, -1,
                SdlCache.ActiveUserID);
                }
            }
            // Index 0 of the ESD device combo means no port, and it is stored as an empty string.
            SdlCache.Interfaces.ESDPortName = comboBoxESDDevice.SelectedIndex > 0
                ? comboBoxESDDevice.SelectedItem.ToString()
                : "";
            
            // The prefix "De-" is added when ESD was turned off, so the entry reads "User
            // Activated ESD Printer" or "User De-Activated ESD Printer".
            if (wasActive != SdlCache.Interfaces.ESDActive)
            {
                SdlDB.DBServer.AddActivity("User " + (SdlCache.Interfaces.ESDActive ? "" : "De-") + "Activated ESD Printer",
                    Enums.ActivityCategory.SettingsProtected, -1, SdlCache.ActiveUserID);
            }
            // Invalid GUID text does not stop the save. The token falls back to Guid.Empty and the
            // parse error is logged inside a wrapping exception; the key below is handled the same
            // way.
            try
            {
                mActiveVenue.ZapperToken = string.IsNullOrEmpty(textBoxZapperPosToken.Text)
                    ? Guid.Empty
                    : new Guid(textBoxZapperPosToken.Text);
            }
            catch (Exception ex)
            {
                mActiveVenue.ZapperToken = Guid.Empty;
                SdlDB.WriteLog(new Exception("Error parsing Zapper pos token", ex));
            }
            try
            {
                mActiveVenue.ZapperKey = string.IsNullOrEmpty(textBoxZapperPosKey.Text)
                    ? Guid.Empty
                    : new Guid(textBoxZapperPosKey.Text);
            }
            catch (Exception ex)
            {
                mActiveVenue.ZapperKey = Guid.Empty;
                SdlDB.WriteLog(new Exception("Error parsing Zapper pos key", ex));
            }
            
            try
            {
                // The currency ID changes only when something is selected and the Zapper currency
                // list has entries; otherwise the previous ZapperCurrencyID stays. Any exception
                // raised during the lookup is logged and also leaves the previous value.
                if (comboBoxZapperCurrencY.SelectedItem != null && !mZapperCurrencies.ListIsNullOrEmpty())
                {
                    var zapperCurrency =
                        mZapperCurrencies.Find(C => C.Text == comboBoxZapperCurrencY.SelectedItem.ToString());
                    mActiveVenue.ZapperCurrencyID = zapperCurrency.ID;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }

            SdlCache.Interfaces.AutoMoveTempBookings = AutoMoveTempStorage.Checked;


            // These hold the IDs of images to delete after the save, with -1 meaning none. They
            // are deleted only once the saved venue record no longer points at them.
            int logoImageID = -1;
            int mapImageID = -1;
            int brochureImageID = -1;
            int watermarkImageID = -1;
            SdlImage sdlImage;

            // When a bitmap is held, it is written into the venue's current image record, loaded
            // by its existing ID. The ID returned through the ref argument of SaveImage is then
            // stored back. With no bitmap but an existing ID, the image is marked for deletion:
            // LogoImageID 12 becomes -1 and record 12 is deleted after the venue is saved.
            if (mLogoImage != null)
            {
                sdlImage = SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                sdlImage.Image = mLogoImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.LogoImageID = sdlImage.ImageID;
            }
            else if (mActiveVenue.LogoImageID > 0)
            {
                logoImageID = mActiveVenue.LogoImageID;
                mActiveVenue.LogoImageID = -1;
            }

            // The map image follows the same save-or-mark-for-deletion rule as the logo.
            if (mMapImage != null)
            {
                sdlImage = SdlDB.DBServer.LoadImage(mActiveVenue.MapImageID);
                sdlImage.Image = mMapImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.MapImageID = sdlImage.ImageID;
            }
            else if (mActiveVenue.MapImageID > 0)
            {
                mapImageID = mActiveVenue.MapImageID;
                mActiveVenue.MapImageID = -1;
            }

            // The brochure image follows the same save-or-mark-for-deletion rule as the logo.
            if (mBrochureImage != null)
            {
                sdlImage = SdlDB.DBServer.LoadImage(mActiveVenue.BrochureImageID);
                sdlImage.Image = mBrochureImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.BrochureImageID = sdlImage.ImageID;
            }
            else if (mActiveVenue.BrochureImageID > 0)
            {
                brochureImageID = mActiveVenue.BrochureImageID;
                mActiveVenue.BrochureImageID = -1;
            }

            // The watermark image follows the same save-or-mark-for-deletion rule as the logo.
            if (mWatermarkImage != null)
            {
                sdlImage = SdlDB.DBServer.LoadImage(mActiveVenue.WatermarkImageID);
                sdlImage.Image = mWatermarkImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.WatermarkImageID = sdlImage.ImageID;
            }
            else if (mActiveVenue.WatermarkImageID > 0)
            {
                watermarkImageID = mActiveVenue.WatermarkImageID;
                mActiveVenue.WatermarkImageID = -1;
            }

            // interfaces
            if (InterfaceComboBox.SelectedItem != null)
            {
                // The combo items are UserStruct values and only their mID is stored; with no
                // selection the previous interface user stays.
                var user = (UserStruct) InterfaceComboBox.SelectedItem;
                mActiveVenue.InterfaceUserID = user.mID;
            }
            
            // The review user is saved with the interface settings, not with the venue record, and
            // is left unchanged when nothing is selected.
            if(comboBoxBDCReviewuser.SelectedItem != null)
            {
                var user = (UserStruct)comboBoxBDCReviewuser.SelectedItem;
                SdlCache.Interfaces.BDCReviewUserID = user.mID;
            }

            mActiveVenue.AllowTransReverseAny = TransReverseAnyCheckBox.Checked;
            mActiveVenue.AllowTransEditAny = TransEditAnyCheckBox.Checked;
            mActiveVenue.AllowInvoiceCancel = AllowInviceCancelcheckBox.Checked;
            mActiveVenue.CancelReservationWithPayments = AllowCancelPayCheckBox.Checked;
            mActiveVenue.AllowCheckOutWithoutInvoice = CheckOutWithoutInvoiceCheckBox.Checked;
            mActiveVenue.AllowCheckOutWithBalance = CheckOutWithoutPaymentCheckBox.Checked;
            mActiveVenue.ManageByInvoiceControl = ManageByInvoiceControlCheckBox.Checked;
            // The day counts are stored as typed, sign included; the deposit radio handlers below
            // set the sign according to the chosen date type. Non-numeric text throws here.
            mActiveVenue.DepositDue = Convert.ToInt32(DaysTextBox.Text);
            mActiveVenue.ConfDepositDue = Convert.ToInt32(ConfDaysTextBox.Text);
            // An empty box or "0" is stored as -1: "0" gives -1 and "1234" gives 1234. The survey
            // user ID follows the same rule.
            SdlCache.Interfaces.EstID = eGuestEstIDtextBox.Text == "" || eGuestEstIDtextBox.Text == "0" ? -1 : Convert.ToInt32(eGuestEstIDtextBox.Text);
            SdlCache.Interfaces.eGuestSurvUID = eGuestUserIDtextBox.Text == "" || eGuestUserIDtextBox.Text == "0" ? -1 : Convert.ToInt32(eGuestUserIDtextBox.Text);
            SdlCache.Interfaces.eGuestSurvPDW = eGuestPasswordtextBox.Text;
            mActiveVenue.SagePassword = textBoxSagePassword.Text;
            mActiveVenue.SageUserName = textBoxSageUserName.Text;

            //calendar automate transactions
            mActiveVenue.ManageRESGratuities = resGratuityRadio.Checked;
            mActiveVenue.ManagePOSGratuities = posGratuityRadio.Checked;

            // Checked in order Always, then AtDayEnd; if neither button is checked, Never is
            // stored.
            if (radioButtonAutomateTransactionsAlways.Checked)
            {
                mActiveVenue.AutomateTrans = Enums.AutomateTransConsts.Always;
            }
            else if (radioButtonAutomateTransactionsAtDayEnd.Checked)
            {
                mActiveVenue.AutomateTrans = Enums.AutomateTransConsts.AtDayEnd;
            }
            else
            {
                mActiveVenue.AutomateTrans = Enums.AutomateTransConsts.Never;
            }
            
            //reservation schedule
            if (radioButtonCMSDayView.Checked)
            {
                mActiveVenue.DefaultCMSCalenderView = 2;    //day
            }
            else if (radioButtonCMSWeekView.Checked)
            {
                mActiveVenue.DefaultCMSCalenderView = 1;    //week
            }
            else
            {
                mActiveVenue.DefaultCMSCalenderView = 0;    //month
            }

            mActiveVenue.GenerateAllDays = !checkBoxGenerateAllDays.Checked;  //note:option is reversed - this option is 'dont generate all days' 
            mActiveVenue.CMSAutomateAccomChg = !checkBoxAutomateConfAccom.Checked; //note:option is reversed
            mActiveVenue.CMSAutomateConfChg = !checkBoxAutomateConfVenue.Checked; // note:option is reversed

            if (comboBoxVenueType != null && comboBoxVenueType.SelectedItem != null)
            {
                mActiveVenue.VenueType = comboBoxVenueType.SelectedItem.ToString();
            }
            else
            {
                mActiveVenue.VenueType = "Hotel";//if the drop down is empty default to Hotel
            }

            mActiveVenue.PastelExcludePayments = checkBoxExcludePayments.Checked;
            mActiveVenue.PastelExludeSuppliersGRVs = ExcludeSuppliersGRVsCheckBox.Checked;
            mActiveVenue.PostSummary = radioButtonSingleGuestAcc.Checked;
            mActiveVenue.PostSummaryTotals = radioButtonTotals.Checked;
            // Empty boxes store -1. The PayGate company ID is parsed from the token box as a
            // 64-bit value.
            mActiveVenue.PayNowID = string.IsNullOrEmpty(PayNowIDTextBox.Text)
                ? -1
                : Convert.ToInt32(PayNowIDTextBox.Text);
            mActiveVenue.PayGateCompanyID = string.IsNullOrEmpty(PayGateTokenTextBox.Text)
                ? -1
                : Convert.ToInt64(PayGateTokenTextBox.Text);
            mActiveVenue.PayGatePassword = PayGatePasswordTextBox.Text;
            mActiveVenue.PermitInHouseCheckedOutOnly = CheckBoxPermitInHouseCheckedOutOnly.Checked;
            mActiveVenue.ForceDayEndDays = ForceDayEndDaysCombo.SelectedIndex;
            // Falls back to the ZAR code when no local currency is selected.
            mActiveVenue.CurrencyNumber = getLocalCurrencyNumber();
            // May delete and insert currency records before the venue itself is saved. The result
            // is -1 when the foreign currency is inactive or could not be saved, and -1 also
            // forces ActivateForeignCurrency to false.
            mActiveVenue.ForeignCurrencyID = saveForeignCurrency();
            mActiveVenue.ActivateForeignCurrency = mActiveVenue.ForeignCurrencyID > 0
                ? checkBoxActivateForeignCurrency.Checked
                : false;

            mActiveVenue.ReportServers = getReportServers();

            mActiveVenue.GOAText = GOARichTextBox.Text.Trim();
            // A cell number is kept only if the SMS web service is allowed. Answering No clears
            // the number; answering Yes shows the resource-based warning and enables the service.
            if (!string.IsNullOrEmpty(mActiveVenue.GOSMsgCellNo) && !mActiveVenue.AllowSMSWebservice)
            {
                var result = MessageBox.Show("The sms can only be sent if sms account has been activated.\nMust it be activated now?",
                    "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                if (result == DialogResult.No)
                {
                    mActiveVenue.GOSMsgCellNo = string.Empty;
                }
                if (result == DialogResult.Yes)
                {
                    MessageBox.Show(this, SdlResources.getValue("strWarning") + "\n\n" +
                        SdlResources.getValue("strSmsMsg") + "\n\n" +
                        SdlResources.getValue("strNoAction"), SdlResources.getValue("strSmsStatus"),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    mActiveVenue.AllowSMSWebservice = true;
                }
            }
            // TryParse leaves ipPort at 0 for empty or invalid text, so port 0 is stored instead
            // of an exception being thrown.
            int ipPort;
            int.TryParse(POSRemoteResIPPortTextBox.Text, out ipPort);
            mActiveVenue.POSRemoteRes = new BelraBex.Structs.POSRemoteRes()
            {
                IPAddressString = POSRemoteResIPAddrTextBox.Text,
                IPPort = ipPort,
                PostCasualSales = POSRemoteResPostCasualSalesCbx.Checked
            };

            mActiveVenue.NightsBridgeBBID = NightsBridgeBBIDTxb.Text.Trim();

            mActiveVenue.POSRemoteRes = new BelraBex.Structs.POSRemoteRes()
            {
                IPAddressString = POSRemoteResIPAddrTextBox.Text,
                IPPort = ipPort,
                PostCasualSales = POSRemoteResPostCasualSalesCbx.Checked
            };

            //Auto cancel reservations
            mActiveVenue.AutoCancelReservations = autoCancelReservationsSetup.AutoCancelReservationsEnabled;
            // The auto-cancel setup saves its own settings here, before the venue record is saved.
            autoCancelReservationsSetup.Save();

            //Staff to post with supervisor
            mActiveVenue.AllocateSupervisorPaymentsToWaiter = checkBoxAllocatePayToWaiter.Checked;

            //Save venue settings and interface settings
            SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue);
            // The venue was passed by ref, so the save call can replace mActiveVenue; the cached
            // venue is then reset.
            SdlCache.ResetVenue();
            // A property cannot be passed by ref in C#, so the interfaces are copied to a local
            // first and the cached value is cleared after saving.
            var interfaces = SdlCache.Interfaces;
            SdlDB.DBServer.SaveInterfaces(ref interfaces,SdlCache.ActiveVenueID,true);
            SdlCache.Interfaces = null;

            // Old images are deleted only now that the saved venue record no longer references
            // their IDs.
            if (logoImageID > 0)
            {
                sdlImage = SdlDB.DBServer.LoadImage(logoImageID);
                SdlDB.DBServer.DeleteImage(sdlImage);
            }
            if (mapImageID > 0)
            {
                sdlImage = SdlDB.DBServer.LoadImage(mapImageID);
                SdlDB.DBServer.DeleteImage(sdlImage);
            }
            if (brochureImageID > 0)
            {
                sdlImage = SdlDB.DBServer.LoadImage(brochureImageID);
                SdlDB.DBServer.DeleteImage(sdlImage);
            }
            if (watermarkImageID > 0)
            {
                sdlImage = SdlDB.DBServer.LoadImage(watermarkImageID);
                SdlDB.DBServer.DeleteImage(sdlImage);
            }

            // Close only when asked, so callers passing false stay on the form.
            if (pDoClose)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns the selected local currency number, taken from the ComboStruct mID. It falls
        /// back to the ZAR enum value when the combo is missing or has no selection.
        /// </summary>
        private int getLocalCurrencyNumber()
        {
            if (LocalCurrencyCodesCombo == null ||
                LocalCurrencyCodesCombo.SelectedItem == null)
            {
                return (int) Enums.FENNOLIOCurrencyCodes.ZAR;
            }

            return Convert.ToInt32(((SdlCache.ComboStruct) LocalCurrencyCodesCombo.SelectedItem).mID);
        }

        /// <summary>
        /// Returns the ID of the venue's foreign currency record, or -1 when the feature is off or
        /// nothing is selected. With no existing record, a new one is inserted. If the selected
        /// code differs from the existing record, that record is deleted and a new one inserted:
        /// existing USD record 5 with EUR chosen deletes record 5 and returns the new record's ID.
        /// Otherwise the existing ID is reused.
        /// </summary>
        private int saveForeignCurrency()
        {
            if (!checkBoxActivateForeignCurrency.Checked ||
                AltCurrencyCodesCombo.SelectedItem == null)
            {
                return -1;
            }

            var currencyCode = (SdlCache.ComboStruct) AltCurrencyCodesCombo.SelectedItem;
            
            var currency = SdlCache.GetVenueAltCurrency();
            if (currency == null)
            {
                return insertNewCurrency(currencyCode.mID);
            }

            //remove current currency if different currency selected (also remove children (FX trans))
            if (currencyCode.mID != currency.CurrencyNumber)
            {
                // The record to delete is taken from mCurrencies, which doForeignCurrencyChecks
                // reloaded, matched by CurrencyID. If none matches, nothing is deleted but the new
                // record is still inserted.
                foreach (SdhCurrency c in mCurrencies)
                {
                    if (c.CurrencyID == currency.CurrencyID)
                    {
                        SdlDB.DBServer.DeleteCurrency(c);
                        break;
                    }
                }

                return insertNewCurrency(currencyCode.mID);
            }

            return currency.CurrencyID;
        }

        /// <summary>
        /// Builds a new currency record from the cached code's name and symbol, with an exchange
        /// rate of 1.00 and CurrencyID -1. On a successful ref save, mCurrencies is reloaded so
        /// later lookups see the new record, and the ID set by the save is returned; otherwise -1
        /// is returned.
        /// </summary>
        private int insertNewCurrency(int pCurrencyCodeNumber)
        {
            var currencyCode = SdlCache.GetCurrencyCode(pCurrencyCodeNumber);
            SdhCurrency c = SdlDB.DBServer.LoadCurrency();

            c.CurrencyID = -1;
            c.CurrencyNumber = pCurrencyCodeNumber;
            c.Name = currencyCode.Name;
            c.Symbol = currencyCode.Symbol;
            c.ExchangeRate = (decimal)1.00;

            if (SdlDB.DBServer.SaveCurrency(ref c))
            {
                mCurrencies = SdlDB.DBServer.LoadAllCurrencies();
                return c.CurrencyID;
            }

            return -1;
        }

        /// <summary>
        /// Always returns true when the foreign currency is not activated. Otherwise a selection is
        /// required, and no currency record other than the venue's current one may already use the
        /// selected number. Example: the venue uses record 5 (EUR) and record 7 is also EUR;
        /// choosing EUR fails because of record 7, while record 5 is skipped.
        /// </summary>
        private bool doForeignCurrencyChecks()
        {
            if (checkBoxActivateForeignCurrency.Checked)
            {
                if (AltCurrencyCodesCombo.SelectedItem == null)
                {
                    MessageBox.Show(this, "Please select the Alternative Currency.", "Semper", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    VenueTabControl.SelectedTab = TabSystem;
                    AltCurrencyCodesCombo.Focus();
                    return false;
                }

                int currencyNumber = ((SdlCache.ComboStruct)AltCurrencyCodesCombo.SelectedItem).mID;
                mCurrencies = SdlDB.DBServer.LoadAllCurrencies();
                if (mCurrencies != null && mCurrencies.Count > 0)
                {
                    foreach (SdhCurrency c in mCurrencies)
                    {
                        if (mActiveVenue.ForeignCurrencyID > 0 && c.CurrencyID == mActiveVenue.ForeignCurrencyID)
                        {
                            continue;
                        }

                        if (c.CurrencyNumber == currencyNumber)
                        {
                            MessageBox.Show(this, "Currency is already used. First delete the same currency entry in the Foreign Exchange function (under the Front Desk tab) and then try again.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            VenueTabControl.SelectedTab = TabSystem;
                            AltCurrencyCodesCombo.Focus();
                            return false;    
                        }
                    }
                }
            }

            return true;
        }

        private void Cancel_Clicked()
        {
            Close();
        }

        private void Txt_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The dialog result is not checked, so any non-empty SelectedPath, including one left from
        /// an earlier pick, is written with a trailing backslash.
        /// </summary>
        private void BrowseDirButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog.ShowDialog();

            if (FolderBrowserDialog.SelectedPath != "")
            {
                ExportTextBox.Text = FolderBrowserDialog.SelectedPath + @"\";
            }
        }

        /// <summary>
        /// Fires on both check and uncheck but acts only when checked. A due date counted from
        /// arrival is stored as negative: 7 becomes -7, and DepositDateType is set to 0.
        /// Non-numeric text in the box throws.
        /// </summary>
        private void DepositArrivalRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            int days;

            int daysInt = 0;
            days = Convert.ToInt32(DaysTextBox.Text);

            if (DepositArrivalRadioButton.Checked)
            {
                if (days > 0)
                {
                    daysInt = days * -1;
                    DaysTextBox.Text = daysInt.ToString();
                    mActiveVenue.DepositDue = daysInt;
                }

                mActiveVenue.DepositDateType = 0;
            }
        }

        /// <summary>
        /// A due date counted from creation is stored as positive: -7 becomes 7, and
        /// DepositDateType is set to 1.
        /// </summary>
        private void DepositCreateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            int days;

            int daysInt = 0;
            days = Convert.ToInt32(DaysTextBox.Text);

            if (DepositCreateRadioButton.Checked)
            {
                if (days < 0)
                {
                    daysInt = days * -1;
                    DaysTextBox.Text = daysInt.ToString();
                    mActiveVenue.DepositDue = daysInt;
                }

                mActiveVenue.DepositDateType = 1;
            }
        }

        /// <summary>
        /// A positive count is enforced only while the button is checked, but DepositDateType is
        /// set to 2 every time this handler runs.
        /// </summary>
        private void rdoFirstTransCap_CheckedChanged(object sender, EventArgs e)
        {
            int days;

            int daysInt = 0;
            days = Convert.ToInt32(DaysTextBox.Text);

            if (rdoFirstTransCap.Checked && days < 0)
            {
                daysInt = days * -1;
                DaysTextBox.Text = daysInt.ToString();
                mActiveVenue.DepositDue = daysInt;
            }

            mActiveVenue.DepositDateType = 2;
        }

        /// <summary>
        /// The conference deposit uses the same rule, negative counted from arrival, but no date
        /// type is stored for it.
        /// </summary>
        private void ConfDepositArrivalRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            int days;

            int daysInt = 0;
            days = Convert.ToInt32(ConfDaysTextBox.Text);

            if (ConfDepositArrivalRadioButton.Checked && days > 0)
            {
                daysInt = days * -1;
                ConfDaysTextBox.Text = daysInt.ToString();
                mActiveVenue.ConfDepositDue = daysInt;
            }
        }

        /// <summary>
        /// A conference deposit counted from creation is kept positive: -3 becomes 3.
        /// </summary>
        private void ConfDepositCreateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            int days;

            int daysInt = 0;
            days = Convert.ToInt32(ConfDaysTextBox.Text);

            if (ConfDepositCreateRadioButton.Checked && days < 0)
            {
                daysInt = days * -1;
                ConfDaysTextBox.Text = daysInt.ToString();
                mActiveVenue.ConfDepositDue = daysInt;
            }
        }

        /// <summary>
        /// Only configures and shows the dialog; the chosen file is handled in
        /// OpenFileDialog_FileOk.
        /// </summary>
        private void AddMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog.Multiselect = false;
            OpenFileDialog.Title = "Select an image file.";
            OpenFileDialog.Filter = "All Image Files (*.bmp;*.jpg;*.png;*.gif)|*.bmp;*.jpg;*.png;*.gif";
            OpenFileDialog.ShowDialog(this);
        }

        /// <summary>
        /// Clears the picture and the pending bitmap for the image type set by
        /// PictureContextMenu_Popup. With that field null, OK_Clicked marks the stored image for
        /// deletion.
        /// </summary>
        private void RemoveMenuItem_Click(object sender, EventArgs e)
        {
            mPictureBox.Image = null;
            switch (mImageType)
            {
                case imageType.logo:
                    mLogoImage = null;
                    break;
                case imageType.map:
                    mMapImage = null;
                    break;
                case imageType.brochure:
                    mBrochureImage = null;
                    break;
                case imageType.watermark:
                    mWatermarkImage = null;
                    break;
            }
        }

        /// <summary>
        /// Does nothing when either the picture box or the bitmap is null.
        /// </summary>
        private void addImage(PictureBox pPictureBox, Bitmap pBitmap)
        {
            if (pPictureBox == null)
            {
                return;
            }

            if (pBitmap == null)
            {
                return;
            }

            pPictureBox.Image = pBitmap;
        }

        /// <summary>
        /// Loads the chosen file, shows it in the targeted box and stores it in the field matching
        /// mImageType, so that OK_Clicked saves it.
        /// </summary>
        private void OpenFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Bitmap bitmap;

            bitmap = new Bitmap(OpenFileDialog.FileName);

            if (mPictureBox == null)
            {
                return;
            }

            if (bitmap == null)
            {
                return;
            }

            addImage(mPictureBox, bitmap);

            switch (mImageType)
            {
                case imageType.logo:
                    mLogoImage = bitmap;
                    break;
                case imageType.map:
                    mMapImage = bitmap;
                    break;
                case imageType.brochure:
                    mBrochureImage = bitmap;
                    break;
                case imageType.watermark:
                    mWatermarkImage = bitmap;
                    break;
            }
        }

        /// <summary>
        /// Runs before the menu items are used. The target is the first control of the parent of
        /// the control that opened the menu, and mImageType is set by comparing it with the four
        /// boxes. If none matches, the previous mImageType stays.
        /// </summary>
        private void PictureContextMenu_Popup(object sender, EventArgs e)
        {
            var cm = (ContextMenu) sender;
            mPictureBox = (PictureBox) cm.SourceControl.Parent.Controls[0];

            if (mPictureBox == LogoPictureBox)
            {
                mImageType = imageType.logo;
            }
            else if (mPictureBox == MapPictureBox)
            {
                mImageType = imageType.map;
            }
            else if (mPictureBox == BrochurePictureBox)
            {
                mImageType = imageType.brochure;
            }
            else if (mPictureBox == WatermarkPictureBox)
            {
                mImageType = imageType.watermark;
            }
        }

        /// <summary>
        /// When leaving the box, values above 100 are capped in both the box and the venue, so
        /// "150" becomes "100". Lower or unparsable text is left unchanged here.
        /// </summary>
        private void ConfPercTextBox_Leave(object sender, EventArgs e)
        {
            float confPerc;
            if (float.TryParse(ConfPercTextBox.Text, out confPerc) && confPerc > 100)
            {
                ConfPercTextBox.Text = "100";
                mActiveVenue.ConfDepositPercentage = 100;
            }
        }

        /// <summary>
        /// The deposit percentage is capped at 100 the same way; any other text is left unchanged.
        /// </summary>
        private void PercTextBox_Leave(object sender, EventArgs e)
        {
            float perc;
            if (float.TryParse(PercTextBox.Text, out perc) && perc > 100)
            {
                PercTextBox.Text = "100";
                mActiveVenue.DepositPercentage = 100;
            }
        }

        /// <summary>
        /// When the group is locked, the super password dialog must accept before it is enabled.
        /// The contact database name stays editable only while it is empty. When the group is
        /// unlocked, clicking locks it again without asking for a password.
        /// </summary>
        private void EnableButton_Click(object sender, EventArgs e)
        {
            if (!ActivateGroupBox.Enabled)
            {
                var superPassword = new FennolioSuperPassword();
                superPassword.ShowDialog(this);

                if (superPassword.passwordAccepted)
                {
                    EnableButton.Text = "Lock Protected Values";
                    ActivateGroupBox.Enabled = true;
                    ContactDatabaseNameTextBox.Enabled = string.IsNullOrEmpty(ContactDatabaseNameTextBox.Text);
                }
            }
            else
            {
                EnableButton.Text = "Edit Protected Values";
                ActivateGroupBox.Enabled = false;
            }
        }
    }
}
